/*
 * Starts and ends the fatal and special skill actions of battle characters, and refreshes the
 * screen cues tied to them. FatalSkill and SpecialSkill follow the same path: drop any queued
 * attack command, reset first-hit state, find the skill, let charSkillPreSet pick a target stand,
 * then mark the caster's battle info and hand off to a coroutine or the mech's Play call. Indices
 * below MAX_PEOPLE_NUM are the player's side and higher ones are enemies, which get a lock target
 * first and never show tips. The end methods only start coroutines that run the wrap-up.
 */
using System;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class BattleSys : MonoBehaviour
{
	[method: MethodImpl(MethodImplOptions.NoInlining)]
	public static void FatalSkill(byte idx, bool autoClick, byte lockKind = 0)
	{
		// Only player-side casters are gated here: if the fatal skill is unavailable the call
		// stops, and if the character cannot attack at all its AI action is also marked done.
		if (idx < (byte)BattleConst.MAX_PEOPLE_NUM && !isCharCanFatal(idx, autoClick))
		{
			if (!isCharCanAtk(idx))
			{
				mMecaCtrlDic[idx].modAI.setAIActDone = true;
			}
			return;
		}
		deleteFromAtkCmdInfo(idx);
		resetFirstHit(idx);
		TFatalConsume fatalSkillID = getFatalSkillID(idx);
		TSkill skillData = GFunction.GetSkillData((ushort)fatalSkillID.skillID);
		short num;
		// Enemies choose a lock target before the preset, and the two member lists are passed to
		// charSkillPreSet in opposite order for the two sides.
		if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			mCharBattleInfo[(int)modelToInfoIdx(idx)].enemyTargetIdx = enemyGetLockTarget(lockKind, getMemberList(false).ToArray(), idx);
			num = charSkillPreSet(idx, (ushort)skillData.skillID, getMemberList(true).ToArray(), getMemberList(false).ToArray());
		}
		else
		{
			num = charSkillPreSet(idx, (ushort)skillData.skillID, getMemberList(false).ToArray(), getMemberList(true).ToArray());
		}
		// STAND_IDX_NULL means no target was found. Enemies just stop; a player caster whose
		// distance-checked skill has nobody in range gets its AI action marked done, and the tip
		// is shown only when AI is off.
		if (num == (byte)BattleConst.STAND_IDX_NULL)
		{
			if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
			{
				return;
			}
			if (isCheckDistSkill((ushort)mCharBattleInfo[(int)modelToInfoIdx(idx)].skill.skillID) && !isAnyInDistance(idx))
			{
				mMecaCtrlDic[idx].modAI.setAIActDone = true;
			}
			if (!mMecaCtrlDic[idx].modAI.isAiOn)
			{
				MonoSingleton<UI_Battle>.Inst.UIport_TipLable_Ptrint(1, (float)BattleConst.WORD_SHOW_TIME);
			}
			return;
		}
		// Caster state is reset before the skill runs, with the BF damage multiplier starting at 1
		// so it only changes in the BF branch below.
		mCharBattleInfo[(int)modelToInfoIdx(idx)].isDefend = false;
		mCharBattleInfo[(int)modelToInfoIdx(idx)].countTime = -1f;
		mCharBattleInfo[(int)modelToInfoIdx(idx)].hasAttack = true;
		mCharBattleInfo[(int)modelToInfoIdx(idx)].bfDamageUp = 1f;
		if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			SetMyTeamSkill(idx, 0);
			// Action power drops by the skill's cost, for example 5 with a cost of 3 leaves 2.
			SetActBar(nowActPower - (byte)fatalSkillID.consumeVal);
			checkAllMask();
			// Once bfMode is on, every later fatal skill on the player side keeps it on; enemies
			// can turn it on only outside PvE.
			if (bfMode || isBFCanOpen(false, idx))
			{
				setBFMode(true);
			}
		}
		else
		{
			SetEnemySkill(idx, 0);
			if (!isPveMode && (bfMode || isBFCanOpen(true, idx)))
			{
				setBFMode(true);
			}
		}
		// In BF mode, player casters and non-PvE enemies take the multiplier from getBFDamageUp
		// and add one to mBFCharNum, while PvE enemies keep 1.
		if (bfMode && (idx < (byte)BattleConst.MAX_PEOPLE_NUM || !isPveMode))
		{
			mCharBattleInfo[(int)modelToInfoIdx(idx)].bfDamageUp = getBFDamageUp();
			mBFCharNum++;
			ShowBattleLog("BF出動キャラNum = " + mBFCharNum + " BF攻撃力アップ倍率：" + mCharBattleInfo[(int)modelToInfoIdx(idx)].bfDamageUp);
		}
		mCharBattleInfo[(int)modelToInfoIdx(idx)].isOnFatalSkill = true;
		MonoSingleton<UI_Battle>.Inst.UIport_Switch_AttackCheck(true);
		setBossBar();
		mAtkLockCount = 0f;
		// The cutscene coroutine receives the chosen target stand along with the skill's cost
		// data.
		CoroutineManager.StartCoroutineEx(FatalSkillPic(idx, (byte)num, fatalSkillID), false);
		// Tutorial step 205047 is checked only for novices when neither of the two earlier steps
		// applies.
		if (GData.mIsNovice && !UI_NoviceTeaching.CheckNovice(201, 18, new object[0]) && !UI_NoviceTeaching.CheckNovice(205, 205045, new object[0]))
		{
			UI_NoviceTeaching.CheckNovice(205, 205047, new object[0]);
		}
	}

	[method: MethodImpl(MethodImplOptions.NoInlining)]
	private static void FatalSkillEnd(byte idx)
	{
		CoroutineManager.StartCoroutineEx(FatalSkillEndFunc(idx), false);
	}

	[method: MethodImpl(MethodImplOptions.NoInlining)]
	private static void BackgroundColorReturn(byte idx)
	{
		// The background stays dimmed at 0.5 while any other existing character is still in a
		// fatal skill, and returns to full brightness only when none is; the second argument tells
		// the UI which side idx is on.
		for (byte b = 0; b < (byte)BattleConst.ENEMY_MAX_PEOPLE; b = (byte)(b + 1))
		{
			if (!isCharExist(b))
			{
				continue;
			}
			if (b == idx)
			{
				continue;
			}
			if ((bool)mCharBattleInfo[(int)modelToInfoIdx(b)].isOnFatalSkill)
			{
				MonoSingleton<UI_Battle>.Inst.UIport_BackGroundDarkControl(0.5f, idx < (byte)BattleConst.MAX_PEOPLE_NUM, 0.2f);
				return;
			}
		}
		MonoSingleton<UI_Battle>.Inst.UIport_BackGroundDarkControl(1f, idx < (byte)BattleConst.MAX_PEOPLE_NUM, 0.2f);
	}

	[method: MethodImpl(MethodImplOptions.NoInlining)]
	public static void checkFatalEff()
	{
		byte i;
		// Only player slots are refreshed; empty slots have the max-skill highlight cleared.
		for (i = 0; i < (byte)BattleConst.MAX_PEOPLE_NUM; i = (byte)(i + 1))
		{
			if (isCharExist(i))
			{
				checkFatalEff(i);
			}
			else
			{
				MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxMaxSkill(i, false);
			}
		}
	}

	[method: MethodImpl(MethodImplOptions.NoInlining)]
	public static void checkFatalEff(byte idx)
	{
		if (isCharCanFatal(idx, false))
		{
			MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxMaxSkill(idx, true);
		}
		else
		{
			MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxMaxSkill(idx, false);
		}
	}

	[method: MethodImpl(MethodImplOptions.NoInlining)]
	public static void clickSpeciallSkill(byte idx, int skillKind)
	{
		// Only player slots not blocked by isOnLockButton can trigger a special skill by click.
		if (idx >= 0 && idx < (byte)BattleConst.MAX_PEOPLE_NUM && !isOnLockButton(idx, false, false))
		{
			SpecialSkill(idx, skillKind, false, 0);
		}
	}

	[method: MethodImpl(MethodImplOptions.NoInlining)]
	public static void SpecialSkill(byte idx, int skillKind, bool autoClick, byte lockKind = 0)
	{
		// Unlike FatalSkill, there is no availability check or action-power cost here; the skill
		// comes from otherSkill at index skillKind.
		deleteFromAtkCmdInfo(idx);
		resetFirstHit(idx);
		TBattleCharData battleCharData = getBattleCharData(idx);
		TSkill skillData = GFunction.GetSkillData((ushort)battleCharData.otherSkill[skillKind]);
		short num2;
		if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			mCharBattleInfo[(int)modelToInfoIdx(idx)].enemyTargetIdx = enemyGetLockTarget(lockKind, getMemberList(false).ToArray(), idx);
			num2 = charSkillPreSet(idx, (ushort)skillData.skillID, getMemberList(true).ToArray(), getMemberList(false).ToArray());
		}
		else
		{
			num2 = charSkillPreSet(idx, (ushort)skillData.skillID, getMemberList(false).ToArray(), getMemberList(true).ToArray());
		}
		if (num2 == (byte)BattleConst.STAND_IDX_NULL)
		{
			if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
			{
				return;
			}
			if (!mMecaCtrlDic[idx].modAI.isAiOn)
			{
				MonoSingleton<UI_Battle>.Inst.UIport_TipLable_Ptrint(1, (float)BattleConst.WORD_SHOW_TIME);
			}
			return;
		}
		mCharBattleInfo[(int)modelToInfoIdx(idx)].isDefend = false;
		mCharBattleInfo[(int)modelToInfoIdx(idx)].countTime = -1f;
		mCharBattleInfo[(int)modelToInfoIdx(idx)].hasAttack = true;
		mCharBattleInfo[(int)modelToInfoIdx(idx)].isOnSpecialSkill = true;
		MonoSingleton<UI_Battle>.Inst.UIport_Switch_AttackCheck(true);
		setBossBar();
		mAtkLockCount = 0f;
		int dashStand = -1;
		bool flag = false;
		byte dashPos;
		// dashPos 2 dashes to the target's stand, 3 to the center, and any other value means no
		// dash.
		if ((byte)skillData.dashPos == 2)
		{
			dashPos = (byte)num2;
		}
		else if ((byte)skillData.dashPos == 3)
		{
			dashPos = (byte)BattleConst.STAND_IDX_CENTER;
		}
		else
		{
			dashPos = (byte)BattleConst.STAND_IDX_NULL;
		}
		if (dashPos != (byte)BattleConst.STAND_IDX_NULL)
		{
			mCharBattleInfo[(int)modelToInfoIdx(idx)].dashStand = getDashStandIndex(dashPos, idx);
			mCharBattleInfo[(int)modelToInfoIdx(idx)].dashTargetIdx = dashPos;
			if (dashPos == (byte)BattleConst.STAND_IDX_CENTER)
			{
				flag = ChkDashCenter(idx);
			}
			else if (dashPos == idx)
			{
				flag = ChkDashable(idx, mOriginPos[idx]);
				mCharBattleInfo[(int)modelToInfoIdx(idx)].dashStand = (ushort)0;
			}
			else
			{
				// The dash point is the target's origin offset by the DIST_BETWEEN_ENEMY entry for
				// dashStand: x is added for a player-side target and subtracted for an enemy, y is
				// always added.
				Vector3 mOriginPo = mOriginPos[num2];
				if (num2 < (byte)BattleConst.MAX_PEOPLE_NUM)
				{
					mOriginPo.x += BattleConst.DIST_BETWEEN_ENEMY[(ushort)mCharBattleInfo[(int)modelToInfoIdx(idx)].dashStand].x;
				}
				else
				{
					mOriginPo.x -= BattleConst.DIST_BETWEEN_ENEMY[(ushort)mCharBattleInfo[(int)modelToInfoIdx(idx)].dashStand].x;
				}
				mOriginPo.y += BattleConst.DIST_BETWEEN_ENEMY[(ushort)mCharBattleInfo[(int)modelToInfoIdx(idx)].dashStand].y;
				flag = ChkDashable(idx, mOriginPo);
			}
			dashStand = (ushort)mCharBattleInfo[(int)modelToInfoIdx(idx)].dashStand;
		}
		ESkillAnimation skillAnimation = ESkillAnimation.Ability_1;
		// skillKind 0 and any value outside 1 to 4 play Ability_1.
		switch (skillKind)
		{
		case 1:
			skillAnimation = ESkillAnimation.Ability_2;
			break;
		case 2:
			skillAnimation = ESkillAnimation.Ability_3;
			break;
		case 3:
			skillAnimation = ESkillAnimation.Ability_4;
			break;
		case 4:
			skillAnimation = ESkillAnimation.Ability_5;
			break;
		}
		// SpecialSkillEnd is passed as the callback with idx, so it runs when the animation
		// finishes.
		mMecaCtrlDic[idx].Play(skillAnimation, dashPos, dashStand, mCharBattleInfo[(int)modelToInfoIdx(idx)].skillEff.ToArray(), new Action<byte>(SpecialSkillEnd), idx, true, flag);
	}

	[method: MethodImpl(MethodImplOptions.NoInlining)]
	private static void SpecialSkillEnd(byte idx)
	{
		CoroutineManager.StartCoroutineEx(SpecialSkillEndFunc(idx), false);
	}
}
