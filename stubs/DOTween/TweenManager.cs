// Stand-in for DOTween's tween manager: a hidden DontDestroyOnLoad object whose Update advances every live tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	internal static class TweenManager
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static TweenDriver driver;

		internal static void Add(Tween t)
		{
			if (driver == null)
			{
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<TweenDriver>();
			}
			tweens.Add(t);
		}

		internal static void Remove(Tween t) { tweens.Remove(t); }

		internal static void Kill(Tween t)
		{
			t.isActive = false;
			t.isPlaying = false;
			tweens.Remove(t);
		}

		internal static int KillByTarget(object targetOrId, bool complete)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.isActive || !Equals(t.target, targetOrId)) continue;
				if (complete) t.Complete();
				Kill(t);
				n++;
			}
			return n;
		}

		// The tweens live with their driver: when it goes, they all die.
		internal static void Clear()
		{
			foreach (Tween t in tweens.ToArray()) Kill(t);
		}

		internal static void Update(float deltaTime)
		{
			foreach (Tween t in tweens.ToArray())
				t.Advance(deltaTime);
		}
	}

	internal sealed class TweenDriver : MonoBehaviour
	{
		void Update()
		{
			TweenManager.Update(Time.deltaTime);
		}

		void OnDestroy()
		{
			TweenManager.Clear();
		}
	}
}
