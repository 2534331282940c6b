/*
 * Head touches and brushes update mood, affection and satisfaction, then make the character react.
 * The gain for each contact is scaled by a sensor cooldown factor and written to the happy value,
 * to SatisfyValue and to the touch history. Affection grows only if the mood was at least -20
 * before the gain. In T2D mode the reaction is a floating expression effect. Otherwise the model
 * lowers its head and queues a motion/emotion pair chosen by mood band, with a follow-up pair kept
 * in the mNext fields.
 */
using System;
using System.Runtime.CompilerServices;
using live2d;
using UnityEngine;
using live2d.framework;

public partial class L2DCharacterizedModel : MonoBehaviour
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PlayExpression(T2DExpression exp)
	{
		// Effects are throttled. Each accepted request sets mExpTimer to 2, so the throttle is
		// used up even when the switch below returns at default.
		if (mExpTimer > 0f)
		{
			return;
		}
		mExpTimer = 2f;

		string effectName;
		switch (exp)
		{
		case T2DExpression.Surprised:
			effectName = "Effect/Eft_E_Question";
			break;
		case T2DExpression.Like:
			effectName = "Effect/Eft_E_Like";
			break;
		case T2DExpression.LightBulb:
			effectName = "Effect/Eft_E_Heart";
			break;
		case T2DExpression.Scared:
			effectName = "Effect/Eft_E_Exclamation";
			break;
		case T2DExpression.Irritated:
			effectName = "Effect/Eft_E_Shock";
			break;
		case T2DExpression.Shouganai:
			effectName = "Effect/Eft_E_Exclamation";
			break;
		case T2DExpression.Happy:
			effectName = "Effect/Eft_E_Exclamation";
			break;
		case T2DExpression.Question:
			effectName = "Effect/Eft_E_Question";
			break;
		case T2DExpression.Sleepy:
			effectName = "Effect/Eft_E_Heart";
			break;
		case T2DExpression.Angry:
			effectName = "Effect/Eft_E_Anger";
			break;
		default:
			return;
		}

		// The head position goes from the Live2D camera's world space to viewport space, then to
		// the 2D UI camera's world space, then into mExpEfParent's local space, so the 80/25
		// offsets are local units.
		Vector3 pos = mLive2DCamera.WorldToViewportPoint(mT2DModel.HeadPos);
		pos = NGUIUtil.CameraFor2DUI.ViewportToWorldPoint(pos);
		pos = mExpEfParent.transform.InverseTransformPoint(pos);
		EffectManager.PlayEft(effectName, mExpEfParent, pos.x + 80f, pos.y + 25f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetEmo()
	{
		if (mIsT2D)
		{
			return;
		}
		// Both bands below -20 give emo 6. Then [-20,20) gives 1, [20,60) gives 2, and 60 or more
		// gives 5. For example, mHappy 30 gives 2.
		if (mHappy < -80f)
		{
			mModel.PlayEmo(6);
		}
		else if (mHappy < -20f)
		{
			mModel.PlayEmo(6);
		}
		else if (mHappy < 20f)
		{
			mModel.PlayEmo(1);
		}
		else if (mHappy < 60f)
		{
			mModel.PlayEmo(2);
		}
		else
		{
			mModel.PlayEmo(5);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LookTo(Vector3 pos)
	{
		// Only the first call acts until mIsAlreadyLooked is cleared. Positive y is scaled by 2,
		// the rest by 1.5, so (0.4, 0.5) focuses at (0.6, 1.0).
		if (mIsAlreadyLooked)
		{
			return;
		}
		mIsAlreadyLooked = true;
		mLoockedToTimer = 0.2f;
		mModel.SetTrackingTime(200, 1000);
		mModel.SetTrakcing(true, true, true);
		mModel.FocusOn(pos.x * 1.5f, (!(pos.y > 0f)) ? (pos.y * 1.5f) : (pos.y * 2f));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CheckDefaultIdle()
	{
		if (mIsT2D)
		{
			return;
		}
		// Once the pose timer runs out, a random idle plays and the timer restarts at a random 2–5
		// seconds.
		if (mPoseChangeTimer <= 0f)
		{
			mModel.PlayRandomIdle();
			mPoseChangeStartTime = UnityEngine.Random.Range(2f, 5f);
			mPoseChangeTimer = mPoseChangeStartTime;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PlayAction(int act, int emo, int actA, int emoA, float time, bool isInteraptable = true, bool force = false)
	{
		// This overload queues no follow-up: all next ids are 0 and the next time is -1.
		PlayAction(act, emo, actA, emoA, time, 0, 0, 0, 0, -1f, isInteraptable, force);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PlayAction(int act, int emo, int actA, int emoA, float time, int nAct, int nEmo, int nActA, int nEmoA, float nTime, bool isInteraptable = true, bool force = false)
	{
		// A non-interruptible action blocks new ones unless force is set. An accepted call
		// replaces any pending follow-up and takes on the new interruptibility.
		if (!mIsInteraptable && !force)
		{
			return;
		}
		mActionTimer = time;
		mModel.PlayMotionQueue(act, emo, actA, emoA, 0);
		mNextAct = nAct;
		mNextEmo = nEmo;
		mNextActA = nActA;
		mNextEmoA = nEmoA;
		mNextActionTime = nTime;
		mIsInteraptable = isInteraptable;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void HeadDown()
	{
		// While the head is already down, a still-positive timer is re-armed to 0.15 and nothing
		// plays.
		if (mIsAlreadyHeadDown)
		{
			if (mHeadDownTimer > 0f)
			{
				mIsAlreadyHeadDown = true;
				mHeadDownTimer = 0.15f;
			}
			return;
		}
		if (mIsInteraptable)
		{
			mIsAlreadyHeadDown = true;
			mHeadDownTimer = 0.15f;
		}
		// This runs whether or not the flag was set. When accepted, it makes the action
		// non-interruptible for 1.5 seconds.
		PlayAction(5, 0, 0, 0, 1.5f, false, false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnBrushHead(int areaId)
	{
		// With base 10 and factor 0.5, 5 goes to happy, satisfaction and history, and to affection
		// only if happy was at least -20 before the gain.
		float addValue = GetAddValue(areaId, TouchType.Brush);
		bool moodAboveLimit = GetHappyValue() >= -20f;
		float cooldownFactor = GetSensorGroupCooldownFactor(areaId, false);
		addValue *= cooldownFactor;
		mLastAdd = addValue;
		SetHappyValue(GetHappyValue() + addValue);
		if (moodAboveLimit)
		{
			SetAffection(GetAffection() + addValue);
		}
		SatisfyValue += addValue;
		AddTouchHistory(areaId, TouchType.Brush, addValue);

		// T2D mode shows only an effect: Question below -20, Happy below 60, Like otherwise.
		if (mIsT2D)
		{
			if (mHappy < -20f)
			{
				PlayExpression(T2DExpression.Question);
			}
			else if (mHappy < 60f)
			{
				PlayExpression(T2DExpression.Happy);
			}
			else
			{
				PlayExpression(T2DExpression.Like);
			}
			return;
		}

		// Each brush call subtracts one frame's deltaTime, so steady brushing runs the pose timer
		// down toward a new idle.
		mPoseChangeTimer -= Time.deltaTime;
		CheckDefaultIdle();
		if (mHappy < -80f)
		{
			HeadDown();
			PlayAction(0, 0, 0, TouchArea_LowerArm_L, 1.5f, 0, 0, 0, 6, 1.5f);
		}
		else if (mHappy < -20f)
		{
			HeadDown();
			PlayAction(0, 0, 0, 1, 1.5f, 0, 0, 0, 6, 1.5f);
		}
		else if (mHappy < 20f)
		{
			HeadDown();
			PlayAction(0, 0, 0, 2, 1.5f, 0, 0, 0, 1, 1.5f);
		}
		else if (mHappy < 60f)
		{
			HeadDown();
			PlayAction(0, 0, 0, 5, 1.5f, 0, 0, 0, 2, 1.5f);
		}
		else
		{
			// The top band plays emotion 5 directly, with no queued action.
			HeadDown();
			mModel.PlayEmo(5);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTouchHead(int areaId)
	{
		float addValue = GetAddValue(areaId, TouchType.Touch);
		bool moodAboveLimit = GetHappyValue() >= -20f;
		float cooldownFactor = GetSensorGroupCooldownFactor(areaId, false);
		addValue *= cooldownFactor;
		mLastAdd = addValue;
		SetHappyValue(GetHappyValue() + addValue);
		if (moodAboveLimit)
		{
			SetAffection(GetAffection() + addValue);
		}
		SatisfyValue += addValue;
		AddTouchHistory(areaId, TouchType.Touch, addValue);

		if (mIsT2D)
		{
			if (mHappy < -20f)
			{
				PlayExpression(T2DExpression.Question);
			}
			else if (mHappy < 60f)
			{
				PlayExpression(T2DExpression.Happy);
			}
			else
			{
				PlayExpression(T2DExpression.Like);
			}
			return;
		}

		// Unlike brushing, touching does not run the pose timer down, and it calls HeadDown once
		// for every band.
		CheckDefaultIdle();
		HeadDown();
		if (mHappy < -80f)
		{
			PlayAction(0, 0, 0, TouchArea_LowerArm_L, 1.5f, 0, 0, 0, 6, 1.5f);
		}
		else if (mHappy < -20f)
		{
			PlayAction(0, 0, 0, 1, 1.5f, 0, 0, 0, 6, 1.5f);
		}
		else if (mHappy < 20f)
		{
			PlayAction(0, 0, 0, 2, 1.5f, 0, 0, 0, 1, 1.5f);
		}
		else if (mHappy < 60f)
		{
			PlayAction(0, 0, 0, 5, 1.5f, 0, 0, 0, 2, 1.5f);
		}
		else
		{
			mModel.PlayEmo(5);
		}
	}
}
