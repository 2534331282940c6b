// Stand-in for NGUI's ActiveAnimation: plays an Animator in a direction, then runs the listeners added since that play and may hide the object.
// No clip is here, so an animation is over on the frame after it starts.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	Animator mAnimator;
	Direction mLastDirection = Direction.Toggle;
	Direction mDisableDirection = Direction.Toggle;
	bool mPlaying;

	public static ActiveAnimation Play(Animator anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		if (anim == null) return null;
		GameObject go = anim.gameObject;
		if (!go.activeInHierarchy)
		{
			if (enableBeforePlay != EnableCondition.EnableThenPlay) return null;
			go.SetActive(true);
		}
		ActiveAnimation aa = go.GetComponent<ActiveAnimation>();
		if (aa == null) aa = go.AddComponent<ActiveAnimation>();
		aa.mAnimator = anim;
		aa.onFinished.Clear();   // a play's listeners are added after it: each play starts with none
		if (playDirection == Direction.Toggle)
			playDirection = aa.mLastDirection == Direction.Forward ? Direction.Reverse : Direction.Forward;
		aa.mLastDirection = playDirection;
		aa.mDisableDirection = (Direction)(int)disableCondition;
		aa.mPlaying = true;
		aa.enabled = true;
		return aa;
	}

	void Update()
	{
		if (!mPlaying)
		{
			enabled = false;
			return;
		}
		mPlaying = false;
		enabled = false;
		EventDelegate.Execute(onFinished);
		if (mDisableDirection != Direction.Toggle && mLastDirection == mDisableDirection) gameObject.SetActive(false);
	}
}
