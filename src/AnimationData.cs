/*
 * Serializable value pairing an animation clip with its playback settings; the constructor ignores
 * its flag, setting speed 1 and a 0-to-1 clip range.
 */
using System;
using UnityEngine;

[Serializable]
public struct AnimationData
{
	public AnimationData(bool flag)
	{
		this.mAniClip = null;
		this.mAniSpeed = 1f;
		this.mClipStart = 0f;
		this.mClipEnd = 1f;
		this.mTimeSpan = 0f;
		this.mCurrentWrapMode = WrapMode.Default;
		this.mCurrentNormalizedTime = 0f;
	}

	/// <summary>
	/// Gives an empty string rather than null when no clip is assigned.
	/// </summary>
	public string ClipName
	{
		get
		{
			if (this.mAniClip != null)
			{
				return this.mAniClip.name;
			}
			return string.Empty;
		}
	}

	public AnimationClip mAniClip;

	public float mAniSpeed;

	public float mClipStart;

	public float mClipEnd;

	public float mTimeSpan;

	public WrapMode mCurrentWrapMode;

	public float mCurrentNormalizedTime;
}
