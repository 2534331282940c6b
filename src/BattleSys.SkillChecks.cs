/*
 * Decides whether battle members may act and whether a side's turn activity has settled. Skill
 * effect IDs are also sorted into fixed numeric groups. isOnLockDefend refuses a defend command,
 * isAllMemberActDone waits on busy or still-able members and then on the opposing side, and
 * isCharCanAtk weighs action power, blocking effects and distance. All of them read the shared
 * static mMecaCtrlDic, keyed by model index, and mCharBattleInfo, reached through modelToInfoIdx;
 * player slots run from 0 below MAX_PEOPLE_NUM and enemy slots from MAX_PEOPLE_NUM below
 * ENEMY_MAX_PEOPLE.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class BattleSys : MonoBehaviour
{
	private const string ActionLogSeparator = "|";

	/// <summary>
	/// Returns true when a defend command for idx must be refused, testing conditions in order with
	/// the first match winning; only some branches also flag the member's AI action as done.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isOnLockDefend(byte idx, bool autoClick)
	{
		if ((bool)mIsLose)
		{
			return true;
		}
		if (!autoClick && (bool)ConnectBattle.mIsSendAtkBuff)
		{
			return true;
		}
		if (!isCharExist(idx))
		{
			return true;
		}
		if ((bool)mUiLockButton)
		{
			mMecaCtrlDic[idx].modAI.setAIActDone = true;
			return true;
		}
		if (isClickAI && !autoClick)
		{
			return true;
		}
		if ((bool)mCharBattleInfo[modelToInfoIdx(idx)].hasAttack)
		{
			return true;
		}
		if ((bool)mCharBattleInfo[modelToInfoIdx(idx)].isDefend)
		{
			mMecaCtrlDic[idx].modAI.setAIActDone = true;
			return true;
		}
		if (isSkillEffNow(idx, new ushort[] { 68, 59 }))
		{
			mMecaCtrlDic[idx].modAI.setAIActDone = true;
			if (!mMecaCtrlDic[idx].modAI.isAiOn)
			{
				// The sound plays only when the member's AI is off, so AI-driven members get no
				// audio feedback here.
				MonoSingleton<AudioSys>.Inst.PlaySound(4);
			}
			return true;
		}
		if (isNoMember(true))
		{
			mMecaCtrlDic[idx].modAI.setAIActDone = true;
			return true;
		}
		// Once every earlier check passes, defending is refused only during the mind or bomb
		// phase.
		return (bool)BattleHit.mIsMindPhase || (bool)BattleHit.mIsBombPhase;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isNoMember(bool isEnemy)
	{
		// ENEMY_MAX_PEOPLE serves as an exclusive end index, not a count, so enemies are scanned
		// from MAX_PEOPLE_NUM up to it; an empty range returns true.
		byte start = isEnemy ? (byte)BattleConst.MAX_PEOPLE_NUM : (byte)0;
		byte end = isEnemy ? (byte)BattleConst.ENEMY_MAX_PEOPLE : (byte)BattleConst.MAX_PEOPLE_NUM;
		for (byte i = start; i < end; i++)
		{
			if (isCharExist(i))
			{
				return false;
			}
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool isNoSupport()
	{
		// Returns true when SupTeam is empty or none of its slots exist.
		for (byte i = 0; i < SupTeam.Length; i++)
		{
			if (isSupExist(i))
			{
				return false;
			}
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isAtkSkill(ushort skillEftID)
	{
		switch (skillEftID)
		{
		case 1:
		case 31:
			return true;
		default:
			return false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isHealSkill(ushort skillEftID)
	{
		switch (skillEftID)
		{
		case 5:
		case 71:
			return true;
		default:
			return false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isBuffSkill(ushort skillEftID)
	{
		// All ranges are inclusive, so 16 and 42 fall outside while 17 and 41 are inside; 67 and
		// 68 also satisfy isOtherSkill, so an ID can belong to two groups.
		return (skillEftID >= 3 && skillEftID <= 4)
			|| (skillEftID >= 6 && skillEftID <= 15)
			|| (skillEftID >= 17 && skillEftID <= 19)
			|| skillEftID == 22
			|| (skillEftID >= 24 && skillEftID <= 25)
			|| (skillEftID >= 27 && skillEftID <= 30)
			|| (skillEftID >= 32 && skillEftID <= 41)
			|| (skillEftID >= 43 && skillEftID <= 45)
			|| skillEftID == 48
			|| (skillEftID >= 50 && skillEftID <= 51)
			|| (skillEftID >= 53 && skillEftID <= 55)
			|| (skillEftID >= 58 && skillEftID <= 64)
			|| (skillEftID >= 67 && skillEftID <= 68)
			|| skillEftID == 70
			|| (skillEftID >= 78 && skillEftID <= 79)
			|| (skillEftID >= 91 && skillEftID <= 93)
			|| (skillEftID >= 150 && skillEftID <= 160)
			|| (skillEftID >= 200 && skillEftID <= 210);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isOtherSkill(ushort skillEftID)
	{
		switch (skillEftID)
		{
		case 2:
		case 65:
		case 66:
		case 67:
		case 68:
		case 69:
		case 73:
		case 74:
		case 75:
		case 80:
		case 81:
		case 90:
		case 300:
			return true;
		default:
			return false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool isCheckDistSkill(ushort skillID)
	{
		TSkill data = GFunction.GetSkillData(skillID);
		byte effSubject = (byte)data.effSubject;
		// Effect 254 redirects to the skill whose ID sits in skillPar[0], and that skill's
		// effSubject is tested instead; only one level of redirection is followed.
		if ((ushort)data.skillEffID == 254)
		{
			TSkill subData = GFunction.GetSkillData((ushort)data.skillPar[0]);
			effSubject = (byte)subData.effSubject;
		}
		switch (effSubject)
		{
		case 76:
		case 77:
		case 78:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The member at except may be busy without failing the check, though it still passes through
	/// the AI tests below; the default 255 matches no slot.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isAllMemberActDone(bool isEnemy, byte except = byte.MaxValue)
	{
		byte start = isEnemy ? (byte)BattleConst.MAX_PEOPLE_NUM : (byte)0;
		byte end = isEnemy ? (byte)BattleConst.ENEMY_MAX_PEOPLE : (byte)BattleConst.MAX_PEOPLE_NUM;
		for (byte i = start; i < end; i++)
		{
			if (!isCharExist(i))
			{
				continue;
			}
			bool isBusy = mMecaCtrlDic[i].IsPlaying()
				|| mMecaCtrlDic[i].IsOnMove
				|| mMecaCtrlDic[i].isOnFly
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnAttack
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnThreeAtk
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnDash
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnFatalSkill
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnSpecialSkill
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnDown;
			if (isBusy && i != except)
			{
				return false;
			}
			AI mDef = mMecaCtrlDic[i].modAI;
			// For AI modes 0 and 1 the member is still awaited only when its AI is not done,
			// something is in range, it is not defending and neither effect 68 nor 59 is active.
			if (mDef.aiMode == 1 || mDef.aiMode == 0)
			{
				if (mDef.isAIActDone)
				{
					continue;
				}
				if (!isAnyInDistance(i))
				{
					continue;
				}
				if ((bool)mCharBattleInfo[modelToInfoIdx(i)].isDefend)
				{
					continue;
				}
				if (isSkillEffNow(i, new ushort[] { 68, 59 }))
				{
					continue;
				}
				return false;
			}
			// Other modes can still hold the turn only while prepare time remains above zero and
			// the member can attack or use a fatal skill.
			if (isSkillEffNow(i, new ushort[] { 68, 59 }))
			{
				continue;
			}
			if ((bool)mCharBattleInfo[modelToInfoIdx(i)].isDefend)
			{
				continue;
			}
			if (!(MonoSingleton<UI_Battle>.Inst.PrepareTime_Now > 0d))
			{
				continue;
			}
			if (isCharCanAtk(i))
			{
				return false;
			}
			if (isCharCanFatal(i, true))
			{
				return false;
			}
		}
		// Even when this side is settled, the result stays false while any member of the opposing
		// side is still actioning.
		return !isAnyMemberActioning(!isEnemy);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isAnyMemberActioning(bool isEnemy)
	{
		byte start = isEnemy ? (byte)BattleConst.MAX_PEOPLE_NUM : (byte)0;
		byte end = isEnemy ? (byte)BattleConst.ENEMY_MAX_PEOPLE : (byte)BattleConst.MAX_PEOPLE_NUM;
		for (byte i = start; i < end; i++)
		{
			// Presence in the dictionary is enough here, unlike isCharExist elsewhere, and
			// isOnDash is not part of the busy test below.
			if (!mMecaCtrlDic.ContainsKey(i))
			{
				continue;
			}
			bool isActioning = mMecaCtrlDic[i].IsPlaying()
				|| mMecaCtrlDic[i].IsOnMove
				|| mMecaCtrlDic[i].isOnFly
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnAttack
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnThreeAtk
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnFatalSkill
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnSpecialSkill
				|| (bool)mCharBattleInfo[modelToInfoIdx(i)].isOnDown;
			if (!isActioning)
			{
				continue;
			}
			// Only the first actioning member is logged, as its index followed by eight flags
			// joined by the separator.
			ShowBattleLog(string.Concat(new object[]
			{
				i,
				ActionLogSeparator,
				mMecaCtrlDic[i].IsPlaying(),
				ActionLogSeparator,
				mMecaCtrlDic[i].IsOnMove,
				ActionLogSeparator,
				mMecaCtrlDic[i].isOnFly,
				ActionLogSeparator,
				mCharBattleInfo[modelToInfoIdx(i)].isOnAttack,
				ActionLogSeparator,
				mCharBattleInfo[modelToInfoIdx(i)].isOnThreeAtk,
				ActionLogSeparator,
				mCharBattleInfo[modelToInfoIdx(i)].isOnFatalSkill,
				ActionLogSeparator,
				mCharBattleInfo[modelToInfoIdx(i)].isOnSpecialSkill,
				ActionLogSeparator,
				mCharBattleInfo[modelToInfoIdx(i)].isOnDown
			}));
			return true;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isCharCanAct(byte idx)
	{
		if (isCharCanAtk(idx))
		{
			return true;
		}
		if (isCharCanFatal(idx, true))
		{
			return true;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool isCharCanAtk(byte idx)
	{
		if (!isCharExist(idx))
		{
			return false;
		}
		// Enemy slots spend enemyActPower and player slots nowActPower; with 100 power and a
		// consumeVal of 120, the attack is refused.
		uint actPower = (idx >= (byte)BattleConst.MAX_PEOPLE_NUM) ? enemyActPower : nowActPower;
		if (actPower < (byte)mCharBattleInfo[modelToInfoIdx(idx)].skill.consumeVal)
		{
			return false;
		}
		if (isSkillEffNow(idx, new ushort[] { 59, 68 }))
		{
			return false;
		}
		// The distance requirement applies only to skills whose effect subject, after any
		// redirect, is 76, 77 or 78.
		if (isCheckDistSkill((ushort)mCharBattleInfo[modelToInfoIdx(idx)].skill.skillID) && !isAnyInDistance(idx))
		{
			return false;
		}
		return true;
	}
}
