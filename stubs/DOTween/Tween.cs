// Stand-in for DOTween's tween classes (DG.Tweening.Tween, Tweener, Sequence; DG.Tweening.Core.TweenerCore).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal float delay;
		internal Ease easeType = Ease.OutQuad;
		internal Func<float, float> easeCurve;
		internal TweenCallback onComplete;
		internal TweenCallback onUpdate;
		internal bool isPlaying = true;
		internal bool isActive = true;
		internal bool isComplete;
		internal bool startupDone;
		internal float elapsedDelay;
		internal float elapsed;

		// Reads the start values, when the tween first runs after its delay.
		internal virtual void Startup() { }

		// Sets the animated values for a position on the timeline (0..duration).
		internal abstract void ApplyAt(float position);

		// Advances by deltaTime; returns false once the tween is killed.
		internal bool Advance(float deltaTime)
		{
			if (!isActive) return false;
			if (!isPlaying || isComplete) return true;
			if (target is UnityEngine.Object uo && uo == null)
			{
				// The target was destroyed: the tween goes with it.
				TweenManager.Kill(this);
				return false;
			}
			if (elapsedDelay < delay)
			{
				elapsedDelay += deltaTime;
				if (elapsedDelay < delay) return true;
				deltaTime = elapsedDelay - delay;
			}
			try
			{
				if (!startupDone)
				{
					startupDone = true;
					Startup();
				}
				elapsed = Math.Min(elapsed + deltaTime, duration);
				ApplyAt(elapsed);
			}
			catch (Exception e)
			{
				// As DOTween's safe mode does: a tween whose target or ease fails is killed.
				UnityEngine.Debug.LogWarning("DOTween: a tween was killed after an error: " + e.Message);
				TweenManager.Kill(this);
				return false;
			}
			Callback(onUpdate);
			if (!isActive) return false;
			if (elapsed >= duration)
			{
				isComplete = true;
				isPlaying = false;
				Callback(onComplete);
				TweenManager.Kill(this);
				return false;
			}
			return true;
		}

		// Jumps to the end, as Kill(true) does.
		internal void Complete()
		{
			if (!isActive || isComplete) return;
			if (!startupDone)
			{
				startupDone = true;
				Startup();
			}
			elapsed = duration;
			ApplyAt(elapsed);
			isComplete = true;
			isPlaying = false;
			Callback(onUpdate);
			Callback(onComplete);
		}

		internal float EasedFactor(float position)
		{
			float t = duration > 0f ? position / duration : 1f;
			if (easeCurve != null) return easeCurve(t);
			return EaseMath.Evaluate(easeType, t);
		}

		// An error in a callback is logged and the other tweens go on.
		static void Callback(TweenCallback callback)
		{
			if (callback == null) return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("DOTween: an error inside a tween callback: " + e);
			}
		}
	}

	public abstract class Tweener : Tween
	{
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

		internal Sequence() { easeType = Ease.Linear; }

		// Places a tween at a time on the sequence's own timeline; the sequence drives it.
		internal void Insert(float atPosition, Tween t)
		{
			TweenManager.Remove(t);
			items.Add(new KeyValuePair<float, Tween>(atPosition, t));
			duration = Math.Max(duration, atPosition + t.delay + t.duration);
		}

		internal override void ApplyAt(float position)
		{
			float p = EasedFactor(position) * duration;
			foreach (KeyValuePair<float, Tween> item in items)
			{
				Tween t = item.Value;
				float local = p - item.Key - t.delay;
				if (local < 0f && !t.startupDone) continue;
				if (!t.startupDone)
				{
					t.startupDone = true;
					t.Startup();
				}
				t.ApplyAt(Math.Max(0f, Math.Min(local, t.duration)));
			}
		}
	}
}

namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		internal T2 startValue;
		internal T2 endValue;
		internal TPlugOptions plugOptions;
		internal DOGetter<T1> getter;
		internal DOSetter<T1> setter;
		// Computes the value between start and end for an eased factor.
		internal Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> evaluate;
		internal Func<T1, T2> toStart;

		internal TweenerCore() { }

		internal override void Startup()
		{
			startValue = toStart(getter());
		}

		internal override void ApplyAt(float position)
		{
			setter(evaluate(this, EasedFactor(position)));
		}
	}
}
