// Stand-in for DOTween's extension methods (DG.Tweening.TweenSettingsExtensions, TweenExtensions, ShortcutExtensions).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.easeType = ease;
			t.easeCurve = null;
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			t.easeCurve = f => animCurve.Evaluate(f);
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}

		public static Tweener SetOptions(this TweenerCore<string, string, StringOptions> t, bool richTextEnabled, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
		{
			t.plugOptions.richTextEnabled = richTextEnabled;
			t.plugOptions.scrambleMode = scrambleMode;
			t.plugOptions.scrambledChars = string.IsNullOrEmpty(scrambleChars) ? null : scrambleChars.ToCharArray();
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.isActive) return;
			if (complete) t.Complete();
			TweenManager.Kill(t);
		}

		public static bool IsPlaying(this Tween t)
		{
			return t != null && t.isActive && t.isPlaying;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (t != null && t.isActive) t.isPlaying = false;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && t.isActive && !t.isComplete) t.isPlaying = true;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Tween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, int axis)
		{
			TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.Create<Vector3, VectorOptions>(getter, setter, endValue, duration, (tw, f) =>
			{
				Vector3 v = tw.startValue + (tw.endValue - tw.startValue) * f;
				if (tw.plugOptions.axis == 0) return v;
				Vector3 r = tw.getter();
				if (tw.plugOptions.axis == 1) r.x = v.x;
				else if (tw.plugOptions.axis == 2) r.y = v.y;
				else r.z = v.z;
				return r;
			});
			t.plugOptions.axis = axis;
			t.target = target;
			return t;
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			// This stub ignores the snapping argument, here and in the other shortcuts that take
			// one; in DOTween, true rounds the tweened values to whole numbers.
			return Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, 0);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0f, endValue, 0f), duration, 2);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration, 0);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
		{
			return Vector3Tween(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, 0f, 0f), duration, 1);
		}

		public static Tweener DOFade(this Material target, float endValue, float duration)
		{
			TweenerCore<float, float, FloatOptions> t = DOTween.To(() => target.color.a, a =>
			{
				Color c = target.color;
				c.a = a;
				target.color = c;
			}, endValue, duration);
			t.target = target;
			return t;
		}

		// One tween on the jump's sequence: a straight move to the end, plus numJumps arcs of height jumpPower.
		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			if (numJumps < 1) numJumps = 1;
			TweenerCore<Vector3, Vector3, VectorOptions> move = DOTween.Create<Vector3, VectorOptions>(() => target.localPosition, v => target.localPosition = v, endValue, duration, (tw, f) =>
			{
				float u = f * numJumps;
				u -= (float)System.Math.Floor(u);
				if (f >= 1f) u = 0f;
				Vector3 v = tw.startValue + (tw.endValue - tw.startValue) * f;
				v.y += jumpPower * 4f * u * (1f - u);
				return v;
			});
			move.SetEase(Ease.Linear);
			Sequence s = new Sequence();
			s.target = target;
			TweenManager.Add(s);
			s.Insert(0f, move);
			return s;
		}
	}
}
