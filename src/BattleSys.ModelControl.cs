/*
 * Holds the shared battle helpers for reading explore buffs from a packet, mapping model stand
 * indices to team and info slots, and testing whether two indices share a row or a column. It also
 * clamps and stores HP, skill and action-power values, and places ally models at the start of a
 * battle. Indices below MAX_PEOPLE_NUM pass through every mapping unchanged. Enemy model indices 6
 * to 23 fold onto enemy team slots 0 to 5, so modelToTeamIdx is called before any EnemyTeam
 * access. Each setter clamps its value first and then refreshes the UI_Battle singleton.
 */
using UnityEngine;
using System.Collections;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour
{
	#region Common
	static void getExploreBuff(PacketData pData)
	{
		ushort buffCount;
		byte i;

		// Clearing first means each packet replaces the buff list rather than adding to it; the
		// count is read as one byte, so at most 255 ints follow, each stored as an ObscuredInt.
		mExploreBuff.Clear();

		buffCount = pData.Get<byte>();

		for(i = 0; i < buffCount; i++)
		{
			mExploreBuff.Add((ObscuredInt)pData.Get<int>());
		}
	}

	/// <summary>
	/// Case values 1, 2, 4, 8, 16 and 32 give 6 to 11, the other listed values give 12 to 23, and
	/// 5, 10 or any unlisted byte give STAND_IDX_NULL.
	/// </summary>
	static byte enemyByteToModIdx(byte idx)
	{
		switch(idx)
		{
		case 1 : return 6;
		case 2 : return 7;
		case 4 : return 8;
		case 8 : return 9;
		case 16 : return 10;
		case 32 : return 11;
		case 9 : return 12;
		case 18 : return 13;
		case 36 : return 14;
		case 3 : return 15;
		case 6 : return 16;
		case 24 : return 17;
		case 48 : return 18;
		case 7 : return 19;
		case 56 : return 20;
		case 27 : return 21;
		case 54 : return 22;
		case 63 : return 23;
		case 5 :
		case 10 :
		case 11 :
		case 12 :
		case 13 :
		case 14 :
		case 15 :
		case 17 :
		case 25 :
		case 26 : return (byte)BattleConst.STAND_IDX_NULL;

		default : return (byte)BattleConst.STAND_IDX_NULL;
		}
	}
	/// <summary>
	/// Several model indices share a slot: 6, 12, 15, 19, 21 and 23 all return 0. Enemy slot 0 is
	/// therefore reached from any of those six models.
	/// </summary>
	public static byte modelToTeamIdx(byte modIdx)
	{
		if(modIdx < (byte)BattleConst.MAX_PEOPLE_NUM) return modIdx;

		switch (modIdx)
		{
		case 6 : 
		case 12 :
		case 15 : 
		case 19 : 
		case 21 :
		case 23 : return 0;	//	0열 윗줄
		case 7 : 
		case 13 : 
		case 16 :
		case 22 : return 1;	//	0열 중간줄
		case 8 : 
		case 14 : return 2;	//	0열 아랫줄
		case 9  : 
		case 17 : 
		case 20 : return 3;	//	1열 윗줄
		case 10  : 
		case 18 : return 4;	//	1열 중간줄
		case 11  : return 5;	//	1열 아랫줄
		default : 
			return (byte)BattleConst.STAND_IDX_NULL;
		}
	}

	public static byte modelToInfoIdx(byte modIdx)
	{
		byte	idx;

		// Ally indices are their own info slot, while enemy slots are placed after them. Model 13
		// maps to team slot 1, so its info index is 1 + MAX_PEOPLE_NUM.
		if(modIdx < (byte)BattleConst.MAX_PEOPLE_NUM)
			return modIdx;

		idx = modelToTeamIdx(modIdx);

		if(idx == (byte)BattleConst.STAND_IDX_NULL)
			return (byte)BattleConst.STAND_IDX_NULL;

		return idx += (byte)BattleConst.MAX_PEOPLE_NUM;
	}

	/// <summary>
	/// Indices 12 to 23 appear in more than one of these row and column tables, so one index can
	/// pass several tests.
	/// </summary>
	public static bool isUpStand(byte idx)
	{
		switch (idx)
		{
		case 0 : 
		case 3 : 
		case 6 : 
		case 9 : 
		case 12 :
		case 15 : 
		case 17 : 
		case 19 : 
		case 20 :
		case 21 :
		case 23 : return true;
		}
		
		return false;
	}

	public static bool isMidStand(byte idx)
	{
		switch (idx)
		{
		case 1 : 
		case 4 : 
		case 7 :
		case 10 : 
		case 13 : 
		case 15 : 
		case 16 : 
		case 17 : 
		case 18 : 
		case 19 : 
		case 20 : 
		case 21 : 
		case 22 : 
		case 23 : return true;
		}

		return false;
	}

	public static bool isDownStand(byte idx)
	{
		switch (idx)
		{
		case 2 : 
		case 5 : 
		case 8 :
		case 11 : 
		case 14 : 
		case 16 : 
		case 18 : 
		case 19 : 
		case 20 : 
		case 22 : 
		case 23 : return true;
		}

		return	false;
	}

	public static bool isFrontStand(byte idx)
	{
		switch (idx)
		{
		case 0 : 
		case 1 : 
		case 2 : 
		case 6 : 
		case 7 : 
		case 8 : 
		case 12 :
		case 13 : 
		case 14 : 
		case 15 : 
		case 16 : 
		case 19 : 
		case 21 : 
		case 22 : 
		case 23 : return true;
		}
		
		return false;
	}

	public static bool isBackStand(byte idx)
	{
		switch (idx)
		{
		case 3 : 
		case 4 : 
		case 5 : 
		case 9 : 
		case 10 : 
		case 11 : 
		case 12 :
		case 13 : 
		case 14 : 
		case 17 :
		case 18 :
		case 20 :
		case 21 : 
		case 22 : 
		case 23 : return true;
		}
		
		return false;
	}
	
	static bool isSameRow(byte idx1, byte idx2)
	{
		// A multi-row index matches any index sharing one of its rows. Index 19 is up, mid and
		// down, so isSameRow(19, x) is true whenever x is in any row.
		if (isUpStand(idx1) && isUpStand(idx2)) return true;
		if (isMidStand(idx1) && isMidStand(idx2)) return true;
		if (isDownStand(idx1) && isDownStand(idx2)) return true;

		return false;
	}

	static bool isSameColumn(byte idx1, byte idx2)
	{
		if (isFrontStand(idx1) && isFrontStand(idx2)) 
			return	true;
		
		if (isBackStand(idx1) && isBackStand(idx2))
			return	true;

		return	false;
	}
	#endregion
	#region Char, Act HpBar
	public static void SetMyTeamHPBar(byte idx, int hpNow)
	{
		// HP is clamped to the range 0 to getCharMaxHp, so -30 is stored as 0 and any overshoot is
		// stored as the maximum.
		BattleTeam[idx].Hp_Now = Mathf.Min(Mathf.Max(hpNow, 0), getCharMaxHp(idx));

		UI_NoviceTeaching.CheckLockHp(idx);
		UI_NoviceTeaching.CheckLockHpFirstTime(idx);

		MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_One(idx);
		MonoSingleton<UI_Battle>.Inst.UIport_EnemyHpBarControl_One(idx);
	}
	
	public static void SetEnemyHPBar(byte idx, int hpNow)
	{
		byte	teamIdx;
		int		hpBefore;

		// idx is a model index, and the enemy team slot is derived from it through modelToTeamIdx.
		teamIdx = modelToTeamIdx(idx);
		hpBefore = (int)EnemyTeam[teamIdx].Hp_Now;
		EnemyTeam[teamIdx].Hp_Now = Mathf.Min(Mathf.Max(hpNow, 0), getCharMaxHp(idx));

		//연출 확인
		if(winKind == 8 && nowWave >= maxWave && EnemyTeam[teamIdx].IsBoss)
		{
			// On the last wave with winKind 8, a boss is kept at 1 HP instead of 0. This floor is
			// applied before the delta below, so the reported damage stops at 1 HP.
			if((int)EnemyTeam[teamIdx].Hp_Now <= 0) EnemyTeam[teamIdx].Hp_Now = 1;
		}

		// The reported delta is negative for damage: 500 falling to 320 passes -180 here and adds
		// 180 to mEnemyLossTotalHP. Healing is sent as a positive delta but is never counted as
		// loss.
		ConnectBattle.addHitHp(idx, (int)EnemyTeam[teamIdx].Hp_Now - hpBefore);

		if((int)EnemyTeam[teamIdx].Hp_Now < hpBefore)
		{
			mEnemyLossTotalHP += hpBefore - (int)EnemyTeam[teamIdx].Hp_Now;
		}

		UI_NoviceTeaching.CheckLockHp(idx);
		UI_NoviceTeaching.CheckLockHpFirstTime(idx);

		MonoSingleton<UI_Battle>.Inst.UIport_EnemyHpBarControl_One(idx);
		MonoSingleton<UI_Battle>.Inst.Info_BossState_BaseData(idx);
	}
	
	static void SetSupHPBar(byte idx, int hpNow)
	{
		// idx must be at least MAX_PEOPLE_NUM, since it is offset to a SupTeam slot. HP is capped
		// by the stored Hp_Max rather than by getCharMaxHp.
		SupTeam[idx - (byte)BattleConst.MAX_PEOPLE_NUM].Hp_Now = Mathf.Min(Mathf.Max(hpNow, 0), (int)SupTeam[idx - (byte)BattleConst.MAX_PEOPLE_NUM].Hp_Max);
	}
	#endregion
	#region Skill, Act Gauge
	public static void SetMyTeamSkill(byte idx, int spNow)
	{
		// The value is clamped to the range 0 to Skill_Max, and checkFatalEff runs after the UI
		// refresh so it sees the stored value.
		BattleTeam[idx].Skill_Now = Mathf.Max(Mathf.Min(spNow, (int)BattleTeam[idx].Skill_Max), 0);
		MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_One(idx);
		checkFatalEff(idx);
	}

	public static void SetMyTeamSkillMax(byte idx)
	{
		BattleTeam[idx].Skill_Now = BattleTeam[idx].Skill_Max; 
		MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_One(idx);
		checkFatalEff(idx);
	}
	
	public static void SetEnemySkill(byte idx, int spNow)
	{
		byte	tIdx;
		
		tIdx = modelToTeamIdx(idx);
		EnemyTeam[tIdx].Skill_Now = Mathf.Max(Mathf.Min(spNow, (int)EnemyTeam[tIdx].Skill_Max), 0);
	}

	public static void SetSupSkill(byte idx, int spNow)
	{
		SupTeam[idx - (byte)BattleConst.MAX_PEOPLE_NUM].Skill_Now = Mathf.Max(Mathf.Min(spNow, (int)SupTeam[idx - (byte)BattleConst.MAX_PEOPLE_NUM].Skill_Max), 0);
	}

	public static void SetActBar(uint newActPow)
	{
		uint	max;
		uint	next;

		max = getMaxActPower(false);

		mNowActPower = (uint)Mathf.Min(Mathf.Max((float)newActPow, 0), max);
		// next previews one recovery step, capped at max. With max 10, a new value of 7 and a
		// recovery of 5, the bar shows 7 now and 10 next.
		next = (uint)Mathf.Min(nowActPower + getActPowerRecovery(false), max);

		MonoSingleton<UI_Battle>.Inst.UIport_SetFirePower((float)nowActPower, (float)next, (float)max);
		checkFatalEff();
	}
	
	public static void SetEnemyAct(uint newActPow)
	{
		mEnemyNowAct = (uint)Mathf.Min(Mathf.Max((float)newActPow, 0), getMaxActPower(true));
	}
	
	public static void setMyTeamAtkBar(byte myTeamIdx, int nextAtk, int cost)
	{
		MonoSingleton<UI_Battle>.Inst.UIport_SetMemberComboCount(myTeamIdx, nextAtk, cost);
	}
	#endregion
	#region Model
	private static void setMyTeamInitState(byte battleIdx, byte bagTeamIdx)
	{
		ushort			cid;
		TCharacterData	charData;

		// The friend slot takes its card, weapon and attack order from mFriend rather than from
		// the bag.
		if(bagTeamIdx != GData.BattleTeam[mTeamIdx].friendIdx)
		{
			charData = GFunction.FindCharacterByIndex(GData.BattleTeam[mTeamIdx].charIdx[bagTeamIdx]);
			// A dead own character or an empty friend card returns early, so no model, battle info
			// or UI entry is set for that slot.
			if(charData.life <= 0) return;

			cid = charData.CardID;

			MonoSingleton<UI_Battle>.Inst.DeployModel(battleIdx, cid, GetWeaponID(cid, charData.EquipmentIndex[0]), GetWeaponAtkOrder(cid, charData.EquipmentIndex[0]), false);
		}
		else
		{
			if(mFriend.cardID == 0) return;

			cid = (ushort)mFriend.cardID;

			MonoSingleton<UI_Battle>.Inst.DeployModel(battleIdx, cid, (ushort)mFriend.weapon.cardID, GFunction.ObscuredByteAryToByteAry(mFriend.atkOrder), false);
		}

		setCharIdle(battleIdx);
		// A fresh TCharBattleInfo replaces the slot's entry, so the skill must be assigned after
		// this line or it would be lost.
		mCharBattleInfo[modelToInfoIdx(battleIdx)] = new TCharBattleInfo(true);

		BattleSet.SetBattleTeam(battleIdx, bagTeamIdx, GFunction.GetCharHeadPicName(cid));
		MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_One(battleIdx);

		mCharBattleInfo[modelToInfoIdx(battleIdx)].skill = getAtkID(battleIdx, 0);
		// The combo display starts at attack 1, with the cost of the first attack ID.
		setMyTeamAtkBar(battleIdx, 1, mCharBattleInfo[modelToInfoIdx(battleIdx)].skill.consumeVal);

		mMecaCtrlDic[battleIdx].modAI.setAIMode(2);

		ShowBattleLog(battleIdx + " member " + bagTeamIdx + "번 캐릭터 " + cid + "번 설정. 레벨 " + getCharLv(battleIdx) + ", 체력 " + getCharMaxHp(battleIdx) + ", 공격력 " + getCharAtk(battleIdx) + ", 방어력 " + getCharDef(battleIdx) + ", 힐량 " + getCharHeal(battleIdx));
	}

	/// <summary>
	/// After the attack buff cut-in every model that stands still goes back to its idle pose.
	/// </summary>
	public static IEnumerator BattleStartDefaultAnim()
	{
		for (byte idx = 0; idx < (byte)BattleConst.ENEMY_MAX_PEOPLE; idx++)
		{
			// Only models that are not animating, moving or flying are reset. The loop finishes
			// within one frame, and the yield then lets the coroutine end on the next frame.
			if (isCharExist(idx) && !mMecaCtrlDic[idx].IsPlaying() && !mMecaCtrlDic[idx].IsOnMove && !mMecaCtrlDic[idx].isOnFly)
				setCharIdle(idx);
		}
		yield return null;
	}

	/// <summary>
	/// Stands a model up again when its character is alive (its HP came back with the other
	/// players' data); a fallen one stays down.
	/// </summary>
	public static void StandModel(ref GameObject rootObj)
	{
		MecanimController ctrl = rootObj.GetComponent<MecanimController>();
		if (ctrl == null || !isCharExist(ctrl.StandPosIdx))
			return;
		// The box collider is switched back on before the idle pose is set again.
		ctrl.boxColliderSwitch = true;
		setCharIdle(ctrl.StandPosIdx);
	}
	#endregion
}
