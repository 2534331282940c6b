/*
 * Coroutines that run a character's fatal skill and then return it to its start point.
 * FatalSkillPic plays a voice line, pauses the battle and shows the big-attack banner. It waits
 * until the banner closes, works out where the caster dashes to, and starts the skill animation
 * with a completion callback. FatalSkillEndFunc and SpecialSkillEndFunc wait until the model is
 * idle, then either dash it back to its origin or call the matching dash-back handler at once. All
 * three read and write the shared static tables mMecaCtrlDic, mOriginPos, mOriginDepth and
 * mCharBattleInfo, keyed by model index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleSys : MonoBehaviour
{
	#region Fatal

	/// <summary>
	/// Yields one frame at a time while the model is animating, moving or flying, logging its index
	/// each frame. It then compares the model's position with its origin.
	/// </summary>
	static IEnumerator FatalSkillEndFunc(byte idx)
	{
		while (mMecaCtrlDic[idx].IsPlaying() || mMecaCtrlDic[idx].IsOnMove || mMecaCtrlDic[idx].isOnFly)
		{
			ShowBattleLogWarning(idx + "");
			yield return null;
		}

		// A gap larger than DIST_ERR_RANGE on x or on y means the model must dash home, with
		// OnFatalDashBack as the callback. A smaller gap calls the handler directly, skipping the
		// dash.
		if (Mathf.Abs(mMecaCtrlDic[idx].Position.x - mOriginPos[idx].x) > BattleConst.DIST_ERR_RANGE
			|| Mathf.Abs(mMecaCtrlDic[idx].Position.y - mOriginPos[idx].y) > BattleConst.DIST_ERR_RANGE)
		{
			// Both branches set the model's own index as its dash target before the handler runs.
			mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = idx;
			mMecaCtrlDic[idx].SkillDashBack(OnFatalDashBack, mOriginPos[idx], mOriginDepth[idx]);
		}
		else
		{
			mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = idx;
			OnFatalDashBack(idx);
		}
	}

	/// <summary>
	/// Same wait-and-return as FatalSkillEndFunc, but ends in OnSpecialDashBack.
	/// </summary>
	static IEnumerator SpecialSkillEndFunc(byte idx)
	{
		while (mMecaCtrlDic[idx].IsPlaying() || mMecaCtrlDic[idx].IsOnMove || mMecaCtrlDic[idx].isOnFly)
		{
			ShowBattleLogWarning(idx + "");
			yield return null;
		}

		if (Mathf.Abs(mMecaCtrlDic[idx].Position.x - mOriginPos[idx].x) > BattleConst.DIST_ERR_RANGE
			|| Mathf.Abs(mMecaCtrlDic[idx].Position.y - mOriginPos[idx].y) > BattleConst.DIST_ERR_RANGE)
		{
			mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = idx;
			mMecaCtrlDic[idx].SkillDashBack(OnSpecialDashBack, mOriginPos[idx], mOriginDepth[idx]);
		}
		else
		{
			mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = idx;
			OnSpecialDashBack(idx);
		}
	}

	public static IEnumerator FatalSkillPic(byte idx, byte target, TFatalConsume fatalSkillConsume)
	{
		// The caster is listed first, so in the fatalType 1 branches below it is never hidden and
		// is never touched by the restore callback.
		List<byte> failTargetIdx = new List<byte>();
		failTargetIdx.Add(idx);

		// Outside bfMode the plain fatal voice plays; in bfMode, CombineSkill2 plays when more
		// than one character joins, otherwise CombineSkill1.
		if (!bfMode)
		{
			MonoSingleton<AudioSys>.Inst.PlayCharSound(getNpcID(idx), ECharSound.FatalSkill, null);
		}
		else if (bfCharNum > 1)
		{
			MonoSingleton<AudioSys>.Inst.PlayCharSound(getNpcID(idx), ECharSound.CombineSkill2, null);
		}
		else
		{
			MonoSingleton<AudioSys>.Inst.PlayCharSound(getNpcID(idx), ECharSound.CombineSkill1, null);
		}
		pauseOn();
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(false);

		if (bfMode && bfCharNum > 1)
		{
			int comboCount = MonoSingleton<UI_Battle>.Inst.UIport_ComboCountGet();
			// A combo count at or above FATAL_FEVER picks banner style 2 with the fever table,
			// otherwise style 1 with the burst table. The level is bfCharNum - 1 capped by table
			// length, so with 3 characters it is Min(2, length).
			if (comboCount >= (byte)BattleConst.FATAL_FEVER)
			{
				MonoSingleton<UI_Battle>.Inst.UIport_PrintBigAttack(idx, 2, (byte)Mathf.Min(bfCharNum - 1, BattleConst.FEVER_DAMAGE_UP.Length));
			}
			else
			{
				MonoSingleton<UI_Battle>.Inst.UIport_PrintBigAttack(idx, 1, (byte)Mathf.Min(bfCharNum - 1, BattleConst.BURST_DAMAGE_UP.Length));
			}
			MonoSingleton<UI_Battle>.Inst.UIport_RushModeControl(true, idx < (byte)BattleConst.MAX_PEOPLE_NUM);
		}
		else
		{
			MonoSingleton<UI_Battle>.Inst.UIport_PrintBigAttack(idx, 0, 0);
		}

		// The background darkens to 0.5 except for fatalType 1, which keeps it at 0.
		MonoSingleton<UI_Battle>.Inst.UIport_BackGroundDarkControl((byte)fatalSkillConsume.fatalType != 1 ? 0.5f : 0f, idx < (byte)BattleConst.MAX_PEOPLE_NUM, 0.2f);
		if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			setSystemMask();
		}

		// For fatalType 1, every skill-effect target is collected without duplicates. Among
		// indices 0 to ENEMY_MAX_PEOPLE - 1 that have a model, listed ones are unpaused and all
		// others are hidden.
		if ((byte)fatalSkillConsume.fatalType == 1)
		{
			for (int i = 0; i < mCharBattleInfo[modelToInfoIdx(idx)].skillEff.Count; i++)
			{
				for (int j = 0; j < mCharBattleInfo[modelToInfoIdx(idx)].skillEff[i].target.Count; j++)
				{
					if (!failTargetIdx.Contains((byte)mCharBattleInfo[modelToInfoIdx(idx)].skillEff[i].target[j]))
					{
						failTargetIdx.Add((byte)mCharBattleInfo[modelToInfoIdx(idx)].skillEff[i].target[j]);
					}
				}
			}

			for (byte k = 0; k < (byte)BattleConst.ENEMY_MAX_PEOPLE; k++)
			{
				if (!mMecaCtrlDic.ContainsKey(k)) continue;

				if (failTargetIdx.Contains(k))
				{
					mMecaCtrlDic[k].PauseOff(true);
				}
				else
				{
					mMecaCtrlDic[k].Visible = false;
				}
			}
		}

		// A do-while always yields at least one frame before it reads the banner flag.
		do
		{
			yield return null;
		}
		while (MonoSingleton<UI_Battle>.Inst.BigAttack_Object_Active);

		// Type 0 restores touch and unpauses as soon as the banner ends; type 1 leaves this to the
		// onEnd callback.
		if ((byte)fatalSkillConsume.fatalType == 0)
		{
			MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(true);
			pauseOff();
			if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
			{
				checkAllMask();
			}
		}

		TSkill tSkillData = GFunction.GetSkillData((ushort)fatalSkillConsume.skillID);
		int dashStand = -1;
		bool bDashable = false;
		byte dashTarget;
		// dashPos 2 dashes to the given target, 3 to the stage centre, and any other value means
		// no dash, leaving dashStand at -1 and bDashable false.
		if ((byte)tSkillData.dashPos == 2)
		{
			dashTarget = target;
		}
		else if ((byte)tSkillData.dashPos == 3)
		{
			dashTarget = (byte)BattleConst.STAND_IDX_CENTER;
		}
		else
		{
			dashTarget = (byte)BattleConst.STAND_IDX_NULL;
		}

		if (dashTarget != (byte)BattleConst.STAND_IDX_NULL)
		{
			mCharBattleInfo[modelToInfoIdx(idx)].dashStand = (ushort)getDashStandIndex(dashTarget, idx);
			mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = dashTarget;

			if (dashTarget == (byte)BattleConst.STAND_IDX_CENTER)
			{
				bDashable = ChkDashCenter(idx);
			}
			else if (dashTarget == idx)
			{
				// Dashing to itself checks the way back to its own origin, with the stand slot
				// reset to 0.
				bDashable = ChkDashable(idx, mOriginPos[idx]);
				mCharBattleInfo[modelToInfoIdx(idx)].dashStand = (ushort)0;
			}
			else
			{
				// The stand point is the target's origin offset by DIST_BETWEEN_ENEMY[stand]. x is
				// added when the target index is below MAX_PEOPLE_NUM and subtracted otherwise,
				// and y is always added.
				Vector3 originPos = mOriginPos[target];
				if (target < (byte)BattleConst.MAX_PEOPLE_NUM)
				{
					originPos.x += BattleConst.DIST_BETWEEN_ENEMY[(ushort)mCharBattleInfo[modelToInfoIdx(idx)].dashStand].x;
				}
				else
				{
					originPos.x -= BattleConst.DIST_BETWEEN_ENEMY[(ushort)mCharBattleInfo[modelToInfoIdx(idx)].dashStand].x;
				}
				originPos.y += BattleConst.DIST_BETWEEN_ENEMY[(ushort)mCharBattleInfo[modelToInfoIdx(idx)].dashStand].y;
				bDashable = ChkDashable(idx, originPos);
			}
			dashStand = (ushort)mCharBattleInfo[modelToInfoIdx(idx)].dashStand;
		}

		Action<byte> onEnd = FatalSkillEnd;
		if ((byte)fatalSkillConsume.fatalType == 1)
		{
			// Undoes the hide and pause from the type 1 branch for every non-target model, then
			// reopens touch and unpauses before FatalSkillEnd. Masks are rechecked only for an
			// index below MAX_PEOPLE_NUM while isNoMember(true) is false.
			onEnd = (myIdx) =>
			{
				for (byte i = 0; i < (byte)BattleConst.ENEMY_MAX_PEOPLE; i++)
				{
					if (!mMecaCtrlDic.ContainsKey(i)) continue;
					if (failTargetIdx.Contains(i)) continue;

					mMecaCtrlDic[i].PauseOff(true);
					mMecaCtrlDic[i].Visible = true;
				}
				MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(true);
				pauseOff();
				FatalSkillEnd(myIdx);
				if (myIdx < (byte)BattleConst.MAX_PEOPLE_NUM && !isNoMember(true))
				{
					checkAllMask();
				}
			};
		}

		// The skill effects are passed as a new array built by ToArray, so later list changes do
		// not reach the animation.
		mMecaCtrlDic[idx].Play(ESkillAnimation.Skill_1, dashTarget, dashStand, mCharBattleInfo[modelToInfoIdx(idx)].skillEff.ToArray(), onEnd, idx, true, bDashable);

		if (GData.mIsNovice)
		{
			UI_NoviceTeaching.CheckNovice(205, 205046, new object[0]);
		}
	}

	#endregion
}
