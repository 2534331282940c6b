/*
 * Turns skirt and leg touches into changes to the happy value, affection, SatisfyValue and each
 * area's touch history, then picks either a T2D expression or a pose action. Each handler takes a
 * base value from GetAddValue, scales it by GetSensorGroupCooldownFactor and applies it through
 * SetHappyValue before reading the mood back. AddTouchHistory runs before mSensorHistory[areaId]
 * is read, so the touch count includes the current touch. That count picks between a larger
 * periodic reaction and a lighter one. Reactions are banded at -20, 20 and 60, and the ninth
 * PlayAction argument follows the band as 6, 1, 2 and 5.
 */
using DG.Tweening;
using UnityEngine;

public partial class L2DCharacterizedModel : MonoBehaviour
{
	/// <summary>
	/// A flick throws the skirt up at SKIRT_UP_SPEED_MAX, from where UpdateSkirt lets it fall; the
	/// character reacts as to a skirt drag.
	/// </summary>
	private void OnFlickSkirt(int areaId)
	{
		// Clearing the drag flag and setting the speed come before the delegation, so a flick then
		// changes values and picks a reaction exactly as a drag on the same area would.
		this.mIsDragSkirt = false;
		this.mCurrentSpeed = -this.SKIRT_UP_SPEED_MAX;
		this.OnDragSkirt(areaId);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void OnDragSkirt(int areaId)
	{
		float addValue = this.GetAddValue(areaId, L2DCharacterizedModel.TouchType.Brush);
		// Brush values are negated so a skirt drag lowers what GetHappyValue() reads back. For example, a
		// GetAddValue of 5 with a cooldown factor of 0.4 adds -2.
		addValue = -addValue;
		float cooldownFactor = this.GetSensorGroupCooldownFactor(areaId, true);
		addValue *= cooldownFactor;
		// mLastAdd keeps the signed, scaled change.
		this.mLastAdd = addValue;
		this.SetHappyValue(this.GetHappyValue() + addValue);
		// Here the argument to SetAffection is a fixed 100, while the leg handlers add the absolute
		// change to GetAffection() instead.
		this.SetAffection(100f);
		// SatisfyValue takes the same negative change, so skirt drags lower it as well.
		this.SatisfyValue += addValue;
		this.AddTouchHistory(areaId, L2DCharacterizedModel.TouchType.Brush, addValue);
		// In T2D mode only the branch below runs, and it returns before the pose timer, mIsUpskirt
		// and the action tables are reached.
		if (this.mIsT2D)
		{
			if (this.hkf())
			{
				// Every mood test reads GetHappyValue() after this touch's change has been applied, so a
				// single large drag can move the reaction into another band.
				if (this.GetHappyValue() < -20f)
				{
					this.PlayExpression(L2DCharacterizedModel.T2DExpression.Angry);
				}
				else if (this.GetHappyValue() < 60f)
				{
					this.PlayExpression(L2DCharacterizedModel.T2DExpression.Scared);
					this.hkg();
				}
				else
				{
					this.PlayExpression(L2DCharacterizedModel.T2DExpression.Surprised);
				}
			}
			else
			{
				// When hkf() is false in T2D mode, this fixed action plays with the argument 6
				// that the lowest band uses, instead of an expression.
				this.PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 6, 1.5f, false, false);
			}
			return;
		}
		// The pose timer is reduced by the frame time on each non-T2D drag, so repeated drags
		// count it down.
		this.mPoseChangeTimer -= Time.deltaTime;
		this.CheckDefaultIdle();
		// mIsUpskirt is set for every non-T2D drag, whichever reaction is then chosen.
		this.mIsUpskirt = true;
		L2DCharacterizedModel.SensorRecord history = this.mSensorHistory[areaId];
		this.hkf();
		// The first touch and every fifth touch, for example counts 1, 5 and 10, reach the (4, 7)
		// table below. Counts 2, 3, 4 and 6 take the lighter reactions instead. A multiple of five
		// also calls hkg() before falling through.
		if (history.typeList.Count != 1)
		{
			if (history.typeList.Count % 5 != 0)
			{
				if (this.GetHappyValue() < -20f)
				{
					if (this.hkf())
					{
						this.PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 6, 1.5f, false, false);
					}
					else if (this.GetHappyValue() < -20f)
					{
						this.PlayExpression(L2DCharacterizedModel.T2DExpression.Angry);
					}
					else if (this.GetHappyValue() < 60f)
					{
						this.PlayExpression(L2DCharacterizedModel.T2DExpression.Scared);
						this.hkg();
					}
					else
					{
						this.PlayExpression(L2DCharacterizedModel.T2DExpression.Surprised);
					}
				}
				else if (this.GetHappyValue() < 20f)
				{
					this.PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 1, 1.5f, false, false);
				}
				else if (this.GetHappyValue() < 60f)
				{
					this.PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
				}
				else
				{
					this.PlayAction(0, 0, 0, 10, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
				}
				return;
			}
			this.hkg();
		}
		// A happy value of 35 picks the third branch and passes 2. A value of -30 picks the first
		// branch and passes 6.
		if (this.GetHappyValue() < -20f)
		{
			this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 6, 1.5f, false, false);
		}
		else if (this.GetHappyValue() < 20f)
		{
			this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 1, 1.5f, false, false);
		}
		else if (this.GetHappyValue() < 60f)
		{
			this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 2, 1.5f, false, false);
		}
		else
		{
			this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 5, 1.5f, false, false);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void OnBrushLeg(int areaId)
	{
		float num = this.GetAddValue(areaId, L2DCharacterizedModel.TouchType.Brush);
		// Unlike the skirt drag, a false hkf() here returns before any value is applied or
		// recorded. Only the (4, 7) action with 6 plays.
		if (!this.hkf())
		{
			this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 6, 1.5f, false, false);
			return;
		}
		num = -num;
		float cooldownFactor = this.GetSensorGroupCooldownFactor(areaId, true);
		num *= cooldownFactor;
		this.mLastAdd = num;
		this.SetHappyValue(this.GetHappyValue() + num);
		// Affection grows by the size of the change, so a change of -3 raises it by 3.
		this.SetAffection(this.GetAffection() + Mathf.Abs(num));
		this.SatisfyValue += num;
		// The loop repeats only through the continue below. Each pass calls AddTouchHistory again
		// with the same num, while the value changes above run once.
		while (true)
		{
			this.AddTouchHistory(areaId, L2DCharacterizedModel.TouchType.Brush, num);
			if (this.mIsT2D)
			{
				// The T2D table has three bands with no split at 20, and only the Surprised band
				// calls hkg().
				if (this.GetHappyValue() < -20f)
				{
					this.PlayExpression(L2DCharacterizedModel.T2DExpression.Angry);
				}
				else if (this.GetHappyValue() < 60f)
				{
					this.PlayExpression(L2DCharacterizedModel.T2DExpression.Scared);
				}
				else
				{
					this.PlayExpression(L2DCharacterizedModel.T2DExpression.Surprised);
					this.hkg();
				}
				return;
			}
			this.mPoseChangeTimer -= Time.deltaTime;
			this.CheckDefaultIdle();
			if (!this.hkf())
			{
				this.PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 1, 1.5f, false, false);
				return;
			}
			L2DCharacterizedModel.SensorRecord history = this.mSensorHistory[areaId];
			// The leg uses a period of 10, so counts 1, 10 and 20 reach the (4, 7) table, while
			// counts 2 to 9 take the lighter reactions.
			if (history.typeList.Count != 1)
			{
				if (history.typeList.Count % 10 != 0)
				{
					if (this.GetHappyValue() < -20f)
					{
						this.PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 6, 1.5f, false, false);
						if (this.hkg())
						{
							// The whole handler runs again for the same area, so a fresh value is
							// fetched, scaled and applied on top of this one.
							this.OnBrushLeg(areaId);
						}
					}
					else if (this.GetHappyValue() < 20f)
					{
						this.PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 1, 1.5f, false, false);
					}
					else if (this.GetHappyValue() < 60f)
					{
						this.PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
					}
					else
					{
						this.PlayAction(0, 0, 0, 10, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
					}
					return;
				}
				if (!this.hkf())
				{
					continue;
				}
			}
			if (this.GetHappyValue() < -20f)
			{
				this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 6, 1.5f, false, false);
			}
			else if (this.GetHappyValue() < 20f)
			{
				this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 1, 1.5f, false, false);
				this.hkf();
			}
			else if (this.GetHappyValue() < 60f)
			{
				this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 2, 1.5f, false, false);
			}
			else
			{
				this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 5, 1.5f, false, false);
			}
			return;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void OnTouchLeg(int areaId)
	{
		// Leg touches read the Touch value rather than Brush, but it is negated and scaled as in
		// the brush handlers.
		float num = this.GetAddValue(areaId, L2DCharacterizedModel.TouchType.Touch);
		num = -num;
		float cooldownFactor = this.GetSensorGroupCooldownFactor(areaId, true);
		num *= cooldownFactor;
		if (!this.hkf())
		{
			// The scaled num is dropped and the handler starts over, so nothing is applied on this
			// pass.
			this.OnTouchLeg(areaId);
			return;
		}
		this.mLastAdd = num;
		this.SetHappyValue(this.GetHappyValue() + num);
		this.SetAffection(this.GetAffection() + Mathf.Abs(num));
		this.SatisfyValue += num;
		this.AddTouchHistory(areaId, L2DCharacterizedModel.TouchType.Touch, num);
		// The two lower bands return at once. In the top band, Surprised plays again on each pass
		// while hkf() is false.
		while (this.mIsT2D)
		{
			if (this.GetHappyValue() < -20f)
			{
				this.PlayExpression(L2DCharacterizedModel.T2DExpression.Angry);
				return;
			}
			if (this.GetHappyValue() < 60f)
			{
				this.PlayExpression(L2DCharacterizedModel.T2DExpression.Scared);
				return;
			}
			this.PlayExpression(L2DCharacterizedModel.T2DExpression.Surprised);
			if (this.hkf())
			{
				return;
			}
		}
		// The timer is reduced before the hkf() check, so an early return still uses up this
		// frame's time.
		this.mPoseChangeTimer -= Time.deltaTime;
		if (!this.hkf())
		{
			return;
		}
		this.CheckDefaultIdle();
		L2DCharacterizedModel.SensorRecord history = this.mSensorHistory[areaId];
		// Count 3 takes the lighter reactions, while count 1 or 10 reaches the (4, 7) table below.
		if (history.typeList.Count != 1 && history.typeList.Count % 10 != 0)
		{
			if (this.GetHappyValue() < -20f)
			{
				this.PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 6, 1.5f, false, false);
			}
			else if (this.GetHappyValue() < 20f)
			{
				this.PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 1, 1.5f, false, false);
			}
			else if (this.GetHappyValue() < 60f)
			{
				this.PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
			}
			else
			{
				this.PlayAction(0, 0, 0, 10, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
			}
			return;
		}
		if (this.GetHappyValue() < -20f)
		{
			this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 6, 1.5f, false, false);
		}
		else if (this.GetHappyValue() < 20f)
		{
			// Only the band below 20 calls hkg(), and it does so before the action plays.
			this.hkg();
			this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 1, 1.5f, false, false);
		}
		else if (this.GetHappyValue() < 60f)
		{
			this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 2, 1.5f, false, false);
		}
		else
		{
			this.PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 5, 1.5f, false, false);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void OnBrushPositive(int areaId)
	{
		float num = this.GetAddValue(areaId, L2DCharacterizedModel.TouchType.Brush);
		// The cooldown factor is read with false here, while the negated handlers pass true.
		float cooldownFactor = this.GetSensorGroupCooldownFactor(areaId, false);
		while (true)
		{
			// This handler does not negate the value, so it raises GetHappyValue(). The multiply sits inside
			// the loop, so each repeated pass scales num again; two passes at a factor of 0.5 give
			// 0.25 of the original.
			num *= cooldownFactor;
			this.mLastAdd = num;
			this.SetHappyValue(this.GetHappyValue() + num);
			// The current affection is passed back unchanged, so this handler does not raise
			// affection the way the leg handlers do.
			this.SetAffection(this.GetAffection());
			// This returns after SetHappyValue has already applied the change but before SatisfyValue and
			// the history are updated, so only GetHappyValue() reflects this touch.
			if (!this.hkf())
			{
				this.PlayExpression(L2DCharacterizedModel.T2DExpression.LightBulb);
				return;
			}
			this.SatisfyValue += num;
			this.AddTouchHistory(areaId, L2DCharacterizedModel.TouchType.Brush, num);
			// The T2D expressions follow four bands: Shouganai, LightBulb, Happy and Like.
			if (this.mIsT2D)
			{
				if (this.GetHappyValue() < -20f)
				{
					this.PlayExpression(L2DCharacterizedModel.T2DExpression.Shouganai);
				}
				else if (this.GetHappyValue() < 20f)
				{
					this.PlayExpression(L2DCharacterizedModel.T2DExpression.LightBulb);
				}
				else if (this.GetHappyValue() < 60f)
				{
					this.PlayExpression(L2DCharacterizedModel.T2DExpression.Happy);
				}
				else
				{
					this.PlayExpression(L2DCharacterizedModel.T2DExpression.Like);
				}
				return;
			}
			this.CheckDefaultIdle();
			L2DCharacterizedModel.SensorRecord history = this.mSensorHistory[areaId];
			// The period is 15 here, so the first touch and counts 15 and 30 play the (1, 13)
			// action.
			if (history.typeList.Count == 1 || history.typeList.Count % 15 == 0)
			{
				// The -80 and -20 branches pass the same arguments, so any value below -20 gives
				// 6.
				if (this.GetHappyValue() < -80f)
				{
					this.PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 6, 1.5f, false, false);
				}
				else if (this.GetHappyValue() < -20f)
				{
					this.PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 6, 1.5f, false, false);
				}
				else if (this.GetHappyValue() < 20f)
				{
					this.PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 1, 1.5f, false, false);
				}
				else if (this.GetHappyValue() < 60f)
				{
					this.PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 2, 1.5f, false, false);
				}
				else
				{
					this.PlayAction(1, 13, 0, 0, 2f, 0, 0, 0, 5, 1.5f, false, false);
				}
				return;
			}
			if (this.GetHappyValue() < -80f)
			{
				this.PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
			}
			else if (this.GetHappyValue() < -20f)
			{
				this.PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 6, 1.5f, true, false);
			}
			else if (this.GetHappyValue() < 20f)
			{
				if (!this.hkf())
				{
					// Going back re-runs the update with the rescaled num, so the happy value,
					// mLastAdd, SatisfyValue and the history are all updated again.
					continue;
				}
				this.PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 1, 1.5f, true, false);
			}
			else if (this.GetHappyValue() < 60f)
			{
				this.PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 2, 1.5f, true, false);
			}
			else
			{
				this.PlayAction(0, 0, 0, 13, 1.5f, 0, 0, 0, 5, 1.5f, true, false);
			}
			return;
		}
	}
}
