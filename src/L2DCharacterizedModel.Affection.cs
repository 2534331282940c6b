/*
 * Reacts to touches on the model. Each touch handler gets a base gain for the touched area,
 * multiplies it by a cooldown factor and negates it for negative gestures. It then adds the result
 * to the mood, to the affection and to SatisfyValue, and passes it to AddTouchHistory. The updated
 * mood picks a reaction from four bands (below -20, below 20, below 60, and the rest). T2D models
 * play one expression for the band; other models play an action whose form depends on the area's
 * sensor record. OnNoReAct uses the same bands on mHappy but changes none of these values.
 */
using System.Collections.Generic;
using UnityEngine;
public partial class L2DCharacterizedModel : MonoBehaviour
{
	/// <summary>
	/// Per-area touch tally, looked up by area id in mSensorHistory; the handlers read only the
	/// size of typeList.
	/// </summary>
	private struct SensorRecord
	{
		public List<TouchType> typeList;

		public int touchCount;

		public float touchValue;

		public int tapCount;

		public int brushCount;

		public float brushValue;

		/// <summary>
		/// The flag is never read; it only allows an explicit constructor, because a default
		/// instance would leave typeList null.
		/// </summary>
		public SensorRecord(bool flag)
		{
			typeList = new List<TouchType>();
			touchCount = 0;
			touchValue = 0f;
			tapCount = 0;
			brushCount = 0;
			brushValue = 0f;
		}
	}

	// Mood, kept in mHappy.
	private float GetHappyValue()
	{
		return mHappiness;
	}

	private void SetHappyValue(float value)
	{
		mHappiness = value;
	}

	// Affection, kept in mShy; it shows as the Live2D model's blush.
	private float GetAffection()
	{
		return mShyness;
	}

	private void SetAffection(float value)
	{
		mShyness = value;
	}

	/// <summary>
	/// Affection after a touch: the last gain counts only while the mood, already updated by the
	/// touch, is at least -20, the limit the other touch handlers use.
	/// </summary>
	private float CalculateShyValue()
	{
		// Worked example: if the mood after the touch is 10, affection is 30 and mLastAdd is 5,
		// the result is 35. If the mood after the touch is -25, the result stays 30.
		if (GetHappyValue() >= -20f)
		{
			return GetAffection() + mLastAdd;
		}
		return GetAffection();
	}

	// The handlers' flow guards: hkf always holds and hkg never does. The handlers' loops end
	// only so (OnTouchChest's first-touch loop repeats a gesture that changes no mood until hkf
	// holds), and a discarded call changes nothing.
	private bool hkf()
	{
		return true;
	}

	private bool hkg()
	{
		return false;
	}

	private void OnTouchPositive(int areaId)
	{
		// The negative handlers follow the same steps but negate the base gain and pass true for
		// the cooldown flag. Example: a base of 4 with a factor of 0.5 gives a gain of 2.
		float num = GetAddValue(areaId, TouchType.Touch);
		float num2 = GetSensorGroupCooldownFactor(areaId, false);
		num *= num2;
		// This must be set, and the mood updated, before CalculateShyValue runs, because it reads
		// both values.
		mLastAdd = num;
		SetHappyValue(GetHappyValue() + num);
		SetAffection(CalculateShyValue());
		SatisfyValue += num;
		AddTouchHistory(areaId, TouchType.Touch, num);
		// T2D models only show an expression and return early, so they skip the CheckDefaultIdle
		// call and the sensor-record check below.
		if (mIsT2D)
		{
			if (GetHappyValue() < -20f)
			{
				PlayExpression(T2DExpression.Shouganai);
			}
			else if (GetHappyValue() < 20f)
			{
				PlayExpression(T2DExpression.LightBulb);
			}
			else if (GetHappyValue() < 60f)
			{
				PlayExpression(T2DExpression.Happy);
			}
			else
			{
				PlayExpression(T2DExpression.Like);
			}
			return;
		}
		CheckDefaultIdle();
		// The record is a struct copy, but typeList is a reference, so its count is current.
		SensorRecord value = mSensorHistory[areaId];
		// The first entry, and every multiple of 15 (15, 30, …), plays the first action form;
		// other counts play the second form, which has the flag set to true.
		if (value.typeList.Count == 1 || value.typeList.Count % 15 == 0)
		{
			// Worked example: a mood of 35 is not below 20 but is below 60, so the action receives
			// 2. A mood of exactly 60 falls to the last branch and receives 5.
			if (GetHappyValue() < -20f)
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 6, 1.5f, false, false);
			}
			else if (GetHappyValue() < 20f)
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 1, 1.5f, false, false);
			}
			else if (GetHappyValue() < 60f)
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 2, 1.5f, false, false);
			}
			else
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 5, 1.5f, false, false);
			}
		}
		else if (GetHappyValue() < -20f)
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
		}
		else if (GetHappyValue() < 20f)
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 1, 1.5f, true, false);
		}
		else if (GetHappyValue() < 60f)
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
		}
		else
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
		}
	}

	/// <summary>
	/// Same flow as OnTouchPositive, but with the Brush base gain, which is negated. Example: a
	/// base of 3 with a factor of 1 gives -3 to mood, affection and SatisfyValue.
	/// </summary>
	private void OnBrushNegative(int areaId)
	{
		// With the negated gain, affection drops only while the new mood is still at least -20.
		float num = GetAddValue(areaId, TouchType.Brush);
		num = -num;
		float num2 = GetSensorGroupCooldownFactor(areaId, true);
		num *= num2;
		mLastAdd = num;
		SetHappyValue(GetHappyValue() + num);
		SetAffection(CalculateShyValue());
		SatisfyValue += num;
		AddTouchHistory(areaId, TouchType.Brush, num);
		if (mIsT2D)
		{
			if (GetHappyValue() < -20f)
			{
				PlayExpression(T2DExpression.Shouganai);
			}
			else if (GetHappyValue() < 20f)
			{
				PlayExpression(T2DExpression.LightBulb);
			}
			else if (GetHappyValue() < 60f)
			{
				PlayExpression(T2DExpression.Happy);
			}
			else
			{
				PlayExpression(T2DExpression.Like);
			}
			return;
		}
		CheckDefaultIdle();
		SensorRecord value = mSensorHistory[areaId];
		if (value.typeList.Count == 1 || value.typeList.Count % 15 == 0)
		{
			if (GetHappyValue() < -20f)
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 6, 1.5f, false, false);
			}
			else if (GetHappyValue() < 20f)
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 1, 1.5f, false, false);
			}
			else if (GetHappyValue() < 60f)
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 2, 1.5f, false, false);
			}
			else
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 5, 1.5f, false, false);
			}
		}
		else if (GetHappyValue() < -20f)
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
		}
		else if (GetHappyValue() < 20f)
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 1, 1.5f, true, false);
		}
		else if (GetHappyValue() < 60f)
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
		}
		else
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
		}
	}

	/// <summary>
	/// Same flow as OnBrushNegative, but with the Touch base gain and recorded as a Touch.
	/// </summary>
	private void OnTouchNegative(int areaId)
	{
		float num = GetAddValue(areaId, TouchType.Touch);
		num = -num;
		float num2 = GetSensorGroupCooldownFactor(areaId, true);
		num *= num2;
		mLastAdd = num;
		SetHappyValue(GetHappyValue() + num);
		SetAffection(CalculateShyValue());
		SatisfyValue += num;
		AddTouchHistory(areaId, TouchType.Touch, num);
		if (mIsT2D)
		{
			if (GetHappyValue() < -20f)
			{
				PlayExpression(T2DExpression.Shouganai);
			}
			else if (GetHappyValue() < 20f)
			{
				PlayExpression(T2DExpression.LightBulb);
			}
			else if (GetHappyValue() < 60f)
			{
				PlayExpression(T2DExpression.Happy);
			}
			else
			{
				PlayExpression(T2DExpression.Like);
			}
			return;
		}
		CheckDefaultIdle();
		SensorRecord value = mSensorHistory[areaId];
		if (value.typeList.Count == 1 || value.typeList.Count % 15 == 0)
		{
			if (GetHappyValue() < -20f)
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 6, 1.5f, false, false);
			}
			else if (GetHappyValue() < 20f)
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 1, 1.5f, false, false);
			}
			else if (GetHappyValue() < 60f)
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 2, 1.5f, false, false);
			}
			else
			{
				PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 5, 1.5f, false, false);
			}
		}
		else if (GetHappyValue() < -20f)
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
		}
		else if (GetHappyValue() < 20f)
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 1, 1.5f, true, false);
		}
		else if (GetHappyValue() < 60f)
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
		}
		else
		{
			PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
		}
	}

	/// <summary>
	/// Changes no mood, affection or satisfy value. It reads mHappy and mShy directly instead of
	/// using the getters above.
	/// </summary>
	private void OnNoReAct()
	{
		if (mIsT2D)
		{
			if (mHappy < 20f)
			{
				PlayExpression(T2DExpression.Sleepy);
			}
			else
			{
				PlayExpression(T2DExpression.Question);
			}
			return;
		}
		// A new random idle starts only once the pose timer has run out. The chosen duration,
		// between 2 and 5, sets both the start value and the remaining time.
		if (mPoseChangeTimer <= 0f)
		{
			mModel.PlayRandomIdle();
			mPoseChangeStartTime = Random.Range(2f, 5f);
			mPoseChangeTimer = mPoseChangeStartTime;
		}
		// Affection is mapped to blush by scaling mShy by 0.01, so 50 gives 0.5.
		mModel.BlushVal = mShy * 0.01f;
		// This roughly even coin flip picks the action that passes 12 when it comes out below 0.5,
		// and the one that passes 9 otherwise. The same mood bands set the later argument in
		// either case.
		float num = Random.value;
		if (num < 0.5f)
		{
			if (mHappy < -20f)
			{
				PlayAction(0, 0, 0, 12, 2f, 0, 0, 0, 6, 1.5f, false, false);
			}
			else if (mHappy < 20f)
			{
				PlayAction(0, 0, 0, 12, 2f, 0, 0, 0, 1, 1.5f, false, false);
			}
			else if (mHappy < 60f)
			{
				PlayAction(0, 0, 0, 12, 2f, 0, 0, 0, 2, 1.5f, false, false);
			}
			else
			{
				PlayAction(0, 0, 0, 12, 2f, 0, 0, 0, 5, 1.5f, false, false);
			}
		}
		else if (mHappy < -20f)
		{
			PlayAction(0, 0, 0, 9, 2f, 0, 0, 0, 6, 1.5f, false, false);
		}
		else if (mHappy < 20f)
		{
			PlayAction(0, 0, 0, 9, 2f, 0, 0, 0, 1, 1.5f, false, false);
		}
		else if (mHappy < 60f)
		{
			PlayAction(0, 0, 0, 9, 2f, 0, 0, 0, 2, 1.5f, false, false);
		}
		else
		{
			PlayAction(0, 0, 0, 9, 2f, 0, 0, 0, 5, 1.5f, false, false);
		}
	}
}
