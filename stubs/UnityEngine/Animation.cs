// Stand-in for UnityEngine's animation types: Animator, Animation, clips and controllers as plain state holders.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationCurve
	{
		// The curves here come blank, with no keys, and a curve with no keys is 0 everywhere.
		public float Evaluate(float time) { return 0f; }
	}

	public sealed class AnimationClip : Object
	{
		// Seconds; the blank clips of the bundles have none.
		public float length { get { return 0f; } }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		private readonly Dictionary<string, AnimationClip> mClips = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimationClip this[string name]
		{
			get
			{
				AnimationClip clip;
				return mClips.TryGetValue(name, out clip) ? clip : null;
			}
			set { mClips[name] = value; }
		}
	}

	public struct AnimatorStateInfo
	{
		internal float mNormalizedTime;

		public float normalizedTime { get { return mNormalizedTime; } }
	}

	// Nothing is animated: the state stays where Play put it.
	public class Animator : Behaviour
	{
		private float mNormalizedTime;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public float speed { get; set; } = 1f;

		public void Play(int stateNameHash, int layer, float normalizedTime) { mNormalizedTime = normalizedTime; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.mNormalizedTime = mNormalizedTime;
			return info;
		}
	}

	public sealed class Animation : Behaviour
	{
		AnimationClip m_Clip;
		// On a placeholder the prefab's clip is a blank one.
		public AnimationClip clip { get { return m_Clip ?? (gameObject.m_Placeholder ? m_Clip = new AnimationClip() : null); } set { m_Clip = value; } }
	}
}
