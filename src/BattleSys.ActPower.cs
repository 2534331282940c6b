/*
 * Works out battle figures for one side: where a dashing character stands around its target, how
 * many attackers are mid-attack on a target, the action-power cap and its recovery per tick,
 * attack cooldown, and SP gains. Most methods read the shared static tables mCharBattleInfo,
 * BattleTeam and EnemyTeam through modelToInfoIdx or modelToTeamIdx. Player slots are indices
 * below MAX_PEOPLE_NUM and enemy slots run from there up to ENEMY_MAX_PEOPLE. Buff effects are
 * summed from both BuffState and hideBuffState, each copied into a new list first.
 * getActPowerRecovery scales by getMaxActPower, and getAtkCdTime changes state by advancing
 * cdCount.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class BattleSys : MonoBehaviour
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static ushort getDashStandIndex(byte targetIdx, byte mySelf)
	{
		// If this character already dashes at the same target, its earlier stand is reused, so it
		// does not hop to another spot.
		if ((byte)mCharBattleInfo[(int)modelToInfoIdx(mySelf)].dashTargetIdx == targetIdx)
		{
			return (ushort)mCharBattleInfo[(int)modelToInfoIdx(mySelf)].dashStand;
		}
		// One counter per stand position, sized by DIST_BETWEEN_ENEMY.
		ushort[] array = new ushort[BattleConst.DIST_BETWEEN_ENEMY.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = 0;
		}
		// Counts other existing characters in every slot below ENEMY_MAX_PEOPLE that dash at the
		// same target, per stand. The caller is never counted, because the check above already
		// found its dashTargetIdx differs.
		for (byte b = 0; b < (byte)BattleConst.ENEMY_MAX_PEOPLE; b += 1)
		{
			if (b == targetIdx)
			{
				continue;
			}
			if (!isCharExist(b))
			{
				continue;
			}
			if ((byte)mCharBattleInfo[(int)modelToInfoIdx(b)].dashTargetIdx != targetIdx)
			{
				continue;
			}
			array[(int)(ushort)mCharBattleInfo[(int)modelToInfoIdx(b)].dashStand]++;
		}
		ushort num = 0;
		// Picks the least-used stand, and the strict comparison sends ties to the lowest index.
		// For example, counts {1,0,0} give stand 1.
		for (ushort num2 = 1; num2 < array.Length; num2 += 1)
		{
			if (array[(int)num2] < array[(int)num])
			{
				num = num2;
			}
		}
		return num;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ushort getDownWaitCount(byte idx)
	{
		ushort num = 0;
		// Scans the opposite side: a player index scans enemy slots
		// MAX_PEOPLE_NUM..ENEMY_MAX_PEOPLE, and an enemy index scans slots 0..MAX_PEOPLE_NUM.
		byte b = (idx >= (byte)BattleConst.MAX_PEOPLE_NUM) ? (byte)0 : (byte)BattleConst.MAX_PEOPLE_NUM;
		byte b2 = (idx < (byte)BattleConst.MAX_PEOPLE_NUM) ? (byte)BattleConst.ENEMY_MAX_PEOPLE : (byte)BattleConst.MAX_PEOPLE_NUM;
		for (byte i = b; i < b2; i += 1)
		{
			if (!isCharExist(i))
			{
				continue;
			}
			// Only attackers whose command checkAtkCmdInfo matches against idx count, and only
			// while they are in one of the four attack states below.
			if (!checkAtkCmdInfo(i, idx))
			{
				continue;
			}
			bool flag = (bool)mCharBattleInfo[(int)modelToInfoIdx(i)].isOnAttack
				|| (bool)mCharBattleInfo[(int)modelToInfoIdx(i)].isOnThreeAtk
				|| (bool)mCharBattleInfo[(int)modelToInfoIdx(i)].isOnFatalSkill
				|| (bool)mCharBattleInfo[(int)modelToInfoIdx(i)].isOnSpecialSkill;
			if (flag)
			{
				num += 1;
			}
		}
		return num;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static uint getMaxActPower(bool isEnemy)
	{
		ushort level;
		if (isEnemy)
		{
			level = (ushort)mEnemyPlayerLv;
		}
		else
		{
			level = GData.mRoleData.roleLV;
		}
		// A level above the table size falls back to the entry keyed by the table count.
		ushort lvIdx = (ushort)Math.Min((int)level, GData.mPlayerLvDic.Count);
		TPlayerLvData tplayerLvData = GData.mPlayerLvDic[lvIdx];
		int num = tplayerLvData.bp;
		byte start = isEnemy ? (byte)BattleConst.MAX_PEOPLE_NUM : (byte)0;
		byte end = isEnemy ? (byte)BattleConst.ENEMY_MAX_PEOPLE : (byte)BattleConst.MAX_PEOPLE_NUM;
		for (byte i = start; i < end; i += 1)
		{
			if (!isCharExist(i))
			{
				continue;
			}
			List<TBuffInfo> list = isEnemy
				? new List<TBuffInfo>(EnemyTeam[(int)modelToTeamIdx(i)].BuffState)
				: new List<TBuffInfo>(BattleTeam[(int)i].BuffState);
			for (int j = 0; j < list.Count; j++)
			{
				TBuffInfo tbuffInfo = list[j];
				// Buff 18 raises the cap by buffVal1 and buff 44 lowers it, summed over every
				// existing member of the side.
				if ((ushort)tbuffInfo.buffID == 18)
				{
					num += (ushort)tbuffInfo.buffVal1;
				}
				if ((ushort)tbuffInfo.buffID == 44)
				{
					num -= (ushort)tbuffInfo.buffVal1;
				}
			}
			list = isEnemy
				? new List<TBuffInfo>(EnemyTeam[(int)modelToTeamIdx(i)].hideBuffState)
				: new List<TBuffInfo>(BattleTeam[(int)i].hideBuffState);
			for (int k = 0; k < list.Count; k++)
			{
				TBuffInfo tbuffInfo2 = list[k];
				if ((ushort)tbuffInfo2.buffID == 18)
				{
					num += (ushort)tbuffInfo2.buffVal1;
				}
				if ((ushort)tbuffInfo2.buffID == 44)
				{
					num -= (ushort)tbuffInfo2.buffVal1;
				}
			}
		}
		// The floor keeps the cap at least 1. For example, bp 100 with +20 and −150 gives −30,
		// which becomes 1.
		return (uint)Mathf.Max(num, 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static uint getActPowerRecovery(bool isEnemy)
	{
		int num = 0;
		uint maxActPower = getMaxActPower(isEnemy);
		byte start = isEnemy ? (byte)BattleConst.MAX_PEOPLE_NUM : (byte)0;
		byte end = isEnemy ? (byte)BattleConst.ENEMY_MAX_PEOPLE : (byte)BattleConst.MAX_PEOPLE_NUM;
		for (byte i = start; i < end; i += 1)
		{
			if (!isCharExist(i))
			{
				continue;
			}
			// Defenders start from DEF_POW_RECOVERY. Buffs 25 and 51 apply only while defending,
			// while 78 and 79 always apply.
			bool isDefend = (bool)mCharBattleInfo[(int)modelToInfoIdx(i)].isDefend;
			int recovery;
			if (isDefend)
			{
				recovery = (ushort)BattleConst.DEF_POW_RECOVERY;
			}
			else
			{
				recovery = (ushort)BattleConst.ACT_POW_RECOVERY;
			}
			List<TBuffInfo> list = isEnemy
				? new List<TBuffInfo>(EnemyTeam[(int)modelToTeamIdx(i)].BuffState)
				: new List<TBuffInfo>(BattleTeam[(int)i].BuffState);
			for (int j = 0; j < list.Count; j++)
			{
				TBuffInfo tbuffInfo = list[j];
				if (isDefend)
				{
					if ((ushort)tbuffInfo.buffID == 25)
					{
						recovery += (ushort)tbuffInfo.buffVal1;
					}
					if ((ushort)tbuffInfo.buffID == 51)
					{
						recovery -= (ushort)tbuffInfo.buffVal1;
					}
				}
				if ((ushort)tbuffInfo.buffID == 78)
				{
					recovery += (ushort)tbuffInfo.buffVal1;
				}
				if ((ushort)tbuffInfo.buffID == 79)
				{
					recovery -= (ushort)tbuffInfo.buffVal1;
				}
			}
			list = isEnemy
				? new List<TBuffInfo>(EnemyTeam[(int)modelToTeamIdx(i)].hideBuffState)
				: new List<TBuffInfo>(BattleTeam[(int)i].hideBuffState);
			for (int k = 0; k < list.Count; k++)
			{
				TBuffInfo tbuffInfo2 = list[k];
				if (isDefend)
				{
					if ((ushort)tbuffInfo2.buffID == 25)
					{
						recovery += (ushort)tbuffInfo2.buffVal1;
					}
					if ((ushort)tbuffInfo2.buffID == 51)
					{
						recovery -= (ushort)tbuffInfo2.buffVal1;
					}
				}
				if ((ushort)tbuffInfo2.buffID == 78)
				{
					recovery += (ushort)tbuffInfo2.buffVal1;
				}
				if ((ushort)tbuffInfo2.buffID == 79)
				{
					recovery -= (ushort)tbuffInfo2.buffVal1;
				}
			}
			// Recovery is read as parts per ten thousand of the cap, and a negative value counts
			// as 0. FLOAT_ERROR_RANGE is added before flooring so results sitting just under a
			// whole number aren't cut down. For example, recovery 500 with cap 200 gives
			// 500×0.0001×200 = 10.
			num += Mathf.FloorToInt(Mathf.Max(recovery, 0) * 0.0001f * (float)maxActPower + (float)BattleConst.FLOAT_ERROR_RANGE);
		}
		return (uint)Mathf.Max(num, 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static float getAtkCdTime(byte idx)
	{
		// cdCount advances on every call before any check. For occuType 4 this makes odd calls
		// return 0 and even calls return double the cooldown, so three calls give 0, 2×, 0.
		mCharBattleInfo[(int)modelToInfoIdx(idx)].cdCount++;
		TBattleCharData battleCharData = getBattleCharData(idx);
		byte occuType = (byte)battleCharData.occuType;
		if (occuType == 4 && (ushort)mCharBattleInfo[(int)modelToInfoIdx(idx)].cdCount % 2 == 1)
		{
			return 0f;
		}
		float num = (float)BattleConst.ATK_CD_TIME;
		List<TBuffInfo> list = (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
			? new List<TBuffInfo>(EnemyTeam[(int)modelToTeamIdx(idx)].BuffState)
			: new List<TBuffInfo>(BattleTeam[(int)idx].BuffState);
		for (int i = 0; i < list.Count; i++)
		{
			TBuffInfo tbuffInfo = list[i];
			if ((ushort)tbuffInfo.buffID == 28)
			{
				// Each unit of buffVal1 on buff 28 shortens the cooldown by 0.1, and buff 54
				// lengthens it by the same step.
				num -= (ushort)tbuffInfo.buffVal1 * 0.1f;
			}
			if ((ushort)tbuffInfo.buffID == 54)
			{
				num += (ushort)tbuffInfo.buffVal1 * 0.1f;
			}
		}
		list = (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
			? new List<TBuffInfo>(EnemyTeam[(int)modelToTeamIdx(idx)].hideBuffState)
			: new List<TBuffInfo>(BattleTeam[(int)idx].hideBuffState);
		for (int j = 0; j < list.Count; j++)
		{
			TBuffInfo tbuffInfo2 = list[j];
			if ((ushort)tbuffInfo2.buffID == 28)
			{
				num -= (ushort)tbuffInfo2.buffVal1 * 0.1f;
			}
			if ((ushort)tbuffInfo2.buffID == 54)
			{
				num += (ushort)tbuffInfo2.buffVal1 * 0.1f;
			}
		}
		if (occuType == 4 && (ushort)mCharBattleInfo[(int)modelToInfoIdx(idx)].cdCount % 2 == 0)
		{
			num *= 2f;
		}
		// The clamp keeps the result from going negative when reductions exceed the base.
		return Mathf.Max(num, 0f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static ushort getSpPlusAtk(byte idx, ushort skillID)
	{
		// The tutorial value overrides only when it is non-negative, and a negative value falls
		// through to the normal rules.
		if (GData.mIsNovice)
		{
			int num = UI_NoviceTeaching.GetNoviceAddSpAtk();
			if (num >= 0)
			{
				return Convert.ToUInt16(num);
			}
		}
		TBattleCharData battleCharData = getBattleCharData(idx);
		// occuType 2 gets a fixed gain whatever the skill.
		if ((byte)battleCharData.occuType == 2)
		{
			return (ushort)BattleConst.SP_PLUS_MAGICIAN_ATK;
		}
		// If any sub-skill's effect passes isAtkSkill, the attack amount is used, and otherwise
		// the other amount.
		List<int> skillList = getSkillList(skillID);
		for (int i = 0; i < skillList.Count; i++)
		{
			TSkill skillData = GFunction.GetSkillData(skillList[i]);
			if (isAtkSkill((ushort)skillData.skillEffID))
			{
				return (ushort)BattleConst.SP_PLUS_SKILL_ATK;
			}
		}
		return (ushort)BattleConst.SP_PLUS_SKILL_OTHER;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ushort getSpPlusHit(byte idx)
	{
		// Same tutorial override as for attacks: it applies only when non-negative.
		if (GData.mIsNovice)
		{
			int num = UI_NoviceTeaching.GetNoviceAddSpHit();
			if (num >= 0)
			{
				return Convert.ToUInt16(num);
			}
		}
		TBattleCharData battleCharData = getBattleCharData(idx);
		if ((byte)battleCharData.occuType == 2)
		{
			return (ushort)BattleConst.SP_PLUS_MAGICIAN_HIT;
		}
		return (ushort)BattleConst.SP_PLUS_OTHER_HIT;
	}
}
