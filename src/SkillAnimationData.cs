/*
 * Serializable value describing a skill's animation playback; the constructor ignores its flag and
 * sets both target fields to -1.
 */
using System;
using UnityEngine;

[Serializable]
public struct SkillAnimationData
{
	public SkillAnimationData(bool iFlag)
	{
		this.mAnimationType = ESkillAnimation.None;
		this.mWrapMode = WrapMode.Default;
		this.mPrimaryTarget = -1;
		this.mTargetStandPos = -1;
	}

	public ESkillAnimation mAnimationType;

	public WrapMode mWrapMode;

	public int mPrimaryTarget;

	public int mTargetStandPos;
}
