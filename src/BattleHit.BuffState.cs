/*
 * Keeps a list of timed buffs for each battle character and applies their effects. A byte index
 * chooses the list: when on stage, indices below MAX_PEOPLE_NUM are BattleTeam slots and higher
 * ones are EnemyTeam slots mapped by modelToTeamIdx; when off stage, the index minus
 * MAX_PEOPLE_NUM is a SupTeam slot. Insert, delete and the turn tick each copy the chosen list,
 * edit the copy or the live list, then store the result and refresh the act bar, status visuals or
 * buff UI. minusBufState calls checkBufEffect on each entry before counting its turn down.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class BattleHit : MonoBehaviour
{
	/// <summary>
	/// Adds a buff or merges it with an existing entry of the same ID, and calls
	/// ConnectBattle.addHitBuff only when the new buff is actually stored.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	public static void insertBufState(TBuffInfo buff, byte targetIdx, bool isOnStage)
	{
		List<TBuffInfo> list;
		if (!isOnStage)
		{
			// A targetIdx equal to MAX_PEOPLE_NUM maps to SupTeam slot 0, the next index to slot
			// 1, and so on.
			list = new List<TBuffInfo>(BattleSys.SupTeam[(int)(targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM)].BuffState);
		}
		else if (targetIdx >= (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			list = new List<TBuffInfo>(BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(targetIdx)].BuffState);
		}
		else
		{
			list = new List<TBuffInfo>(BattleSys.BattleTeam[(int)targetIdx].BuffState);
		}
		// Stays true only when no existing entry matched, in which case the buff is appended at
		// the end.
		bool flag = true;
		for (int i = 0; i < list.Count; i++)
		{
			TBuffInfo tbuffInfo = list[i];
			// IDs 60 and 61 replace each other in the older entry's slot whatever their values or
			// turns.
			if (((ushort)tbuffInfo.buffID == 60 && (ushort)buff.buffID == 61) || ((ushort)tbuffInfo.buffID == 61 && (ushort)buff.buffID == 60))
			{
				ConnectBattle.addHitBuff(targetIdx, buff);
				list[i] = buff;
				flag = false;
				break;
			}
			// For the same ID, 70 and 91 compare turns only; other IDs keep the higher buffVal1
			// and break ties on turns. With an existing value of 100 and 2 turns, a new buff of
			// 100 and 3 turns replaces it, but 90 and 5 turns does not.
			if ((ushort)tbuffInfo.buffID == (ushort)buff.buffID)
			{
				if ((ushort)tbuffInfo.buffID == 70 || (ushort)tbuffInfo.buffID == 91)
				{
					if ((short)tbuffInfo.buffTurn < (short)buff.buffTurn)
					{
						ConnectBattle.addHitBuff(targetIdx, buff);
						list[i] = buff;
					}
				}
				else if ((ushort)tbuffInfo.buffVal1 < (ushort)buff.buffVal1 || ((ushort)tbuffInfo.buffVal1 == (ushort)buff.buffVal1 && (short)tbuffInfo.buffTurn < (short)buff.buffTurn))
				{
					ConnectBattle.addHitBuff(targetIdx, buff);
					list[i] = buff;
				}
				// A match ends the search even when the new buff loses, so a weaker duplicate is
				// dropped silently.
				flag = false;
				break;
			}
		}
		if (flag)
		{
			ConnectBattle.addHitBuff(targetIdx, buff);
			list.Add(buff);
		}
		// The store receives a fresh copy, so the working list is never shared with the team
		// entry.
		if (!isOnStage)
		{
			BattleSys.SupTeam[(int)(targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM)].BuffState = new List<TBuffInfo>(list);
			return;
		}
		if (targetIdx < (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			BattleSys.BattleTeam[(int)targetIdx].BuffState = new List<TBuffInfo>(list);
			// Only IDs 18 and 44 redraw an action bar when inserted, and only for a character on
			// stage.
			if ((ushort)buff.buffID == 18 || (ushort)buff.buffID == 44)
			{
				BattleSys.SetActBar(BattleSys.nowActPower);
			}
		}
		else
		{
			BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(targetIdx)].BuffState = new List<TBuffInfo>(list);
			if ((ushort)buff.buffID == 18 || (ushort)buff.buffID == 44)
			{
				BattleSys.SetEnemyAct(BattleSys.enemyActPower);
			}
		}
		if (BattleSys.isStatusBuffID((ushort)buff.buffID))
		{
			BattleSys.mMecaCtrlDic[targetIdx].ShowStatusEffect((ushort)buff.buffID, true);
		}
	}

	/// <summary>
	/// Removes every entry with the given ID, scanning a copy while removing from the live list so
	/// the loop index stays valid.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private static void deleteBufState(ushort buffID, byte idx, bool isOnStage)
	{
		List<TBuffInfo> list;
		if (!isOnStage)
		{
			list = new List<TBuffInfo>(BattleSys.SupTeam[(int)(idx - (byte)BattleConst.MAX_PEOPLE_NUM)].BuffState);
		}
		else if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			list = new List<TBuffInfo>(BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].BuffState);
		}
		else
		{
			list = new List<TBuffInfo>(BattleSys.BattleTeam[(int)idx].BuffState);
		}
		// Removing any of these IDs redraws an action bar; on the enemy side this only happens
		// outside PvE mode.
		bool isActBuff = buffID == 18 || buffID == 44 || buffID == 25 || buffID == 51 || buffID == 78 || buffID == 79;
		for (int num = 0; num < list.Count; num++)
		{
			TBuffInfo tbuffInfo = list[num];
			if ((ushort)tbuffInfo.buffID != buffID)
			{
				continue;
			}
			// Support-team removal changes only the list, with no status visual or bar update.
			if (!isOnStage)
			{
				BattleSys.SupTeam[(int)(idx - (byte)BattleConst.MAX_PEOPLE_NUM)].BuffState.Remove(list[num]);
			}
			else if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
			{
				BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].BuffState.Remove(list[num]);
				if (BattleSys.isStatusBuffID((ushort)list[num].buffID))
				{
					// closeOneStatusEffect receives the live list after the entry has already been
					// removed.
					closeOneStatusEffect(idx, (ushort)list[num].buffID, BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].BuffState);
				}
				if (!BattleSys.isPveMode && isActBuff)
				{
					BattleSys.SetEnemyAct(BattleSys.enemyActPower);
				}
			}
			else
			{
				BattleSys.BattleTeam[(int)idx].BuffState.Remove(list[num]);
				if (BattleSys.isStatusBuffID((ushort)list[num].buffID))
				{
					closeOneStatusEffect(idx, (ushort)list[num].buffID, BattleSys.BattleTeam[(int)idx].BuffState);
				}
				if (isActBuff)
				{
					BattleSys.SetActBar(BattleSys.nowActPower);
				}
			}
		}
	}

	/// <summary>
	/// Counts down every buff's turn by one, removes expired entries, then stores the working list
	/// and refreshes the matching UI.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	public static void minusBufState(byte idx, bool isCheckBuffEft)
	{
		List<TBuffInfo> list;
		if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			list = new List<TBuffInfo>(BattleSys.BattleTeam[(int)idx].BuffState);
		}
		else
		{
			list = new List<TBuffInfo>(BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].BuffState);
		}
		for (int num = 0; num < list.Count; num++)
		{
			if (isCheckBuffEft)
			{
				// The effect is applied before the decrement, so a buff with one turn left still
				// acts on its last tick.
				checkBufEffect(idx, list[num]);
			}
			TBuffInfo tbuffInfo = list[num];
			// Turn values at or above BUFF_INFINITY are never decremented. Because the entries are
			// structs, a rebuilt copy with turn minus one is written back into the slot.
			if ((short)tbuffInfo.buffTurn < (short)BattleConst.BUFF_INFINITY)
			{
				List<TBuffInfo> list2 = list;
				int index = num;
				TBuffInfo tbuffInfo2 = default(TBuffInfo);
				tbuffInfo2.buffID = list[num].buffID;
				tbuffInfo2.buffVal1 = list[num].buffVal1;
				tbuffInfo2.buffVal2 = list[num].buffVal2;
				tbuffInfo2.buffTurn = (short)((short)list[num].buffTurn - 1);
				list2[index] = tbuffInfo2;
			}
			TBuffInfo tbuffInfo3 = list[num];
			// A buff at 1 turn drops to 0 and is removed, while one at 2 turns stays with 1.
			// closeOneStatusEffect runs while the entry is still in the list, and num-- keeps the
			// next entry from being skipped.
			if ((short)tbuffInfo3.buffTurn <= 0)
			{
				if (BattleSys.isStatusBuffID((ushort)tbuffInfo3.buffID))
				{
					closeOneStatusEffect(idx, (ushort)list[num].buffID, list);
				}
				list.Remove(list[num]);
				num--;
			}
		}
		if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			// The working list itself is stored here rather than a copy.
			BattleSys.BattleTeam[(int)idx].BuffState = list;
			MonoSingleton<UI_Battle>.Inst.UIport_UpdateBuffState(idx);
		}
		else
		{
			BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].BuffState = list;
			MonoSingleton<UI_Battle>.Inst.Info_BossState_StateSet(idx, false);
		}
	}

	/// <summary>
	/// Applies one tick of a buff's per-turn effect and does nothing if the character does not
	/// exist. Percent values are buffVal1 times 0.0001 times max HP.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	public static void checkBufEffect(byte idx, TBuffInfo buffInfo)
	{
		if (!BattleSys.isCharExist(idx))
		{
			return;
		}
		int maxHp = BattleSys.getCharMaxHp(idx);
		ushort buffID = (ushort)buffInfo.buffID;
		int value;
		// Heal: a buffVal1 of 500 with a max HP of 2000 gives FloorToInt(100) = 100 added to
		// current HP.
		if (buffID == 4)
		{
			value = Mathf.FloorToInt((ushort)buffInfo.buffVal1 * 0.0001f * maxHp);
			if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
			{
				BattleSys.SetEnemyHPBar(idx, (int)BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].Hp_Now + value);
			}
			else
			{
				BattleSys.SetMyTeamHPBar(idx, (int)BattleSys.BattleTeam[(int)idx].Hp_Now + value);
			}
			MonoSingleton<UI_Battle>.Inst.UIport_DamageNumber_Control(idx, 2, value, 0);
		}
		else if (buffID == 22)
		{
			if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
			{
				BattleSys.SetEnemySkill(idx, (int)BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].Skill_Now + (ushort)buffInfo.buffVal1);
			}
			else
			{
				BattleSys.SetMyTeamSkill(idx, (int)BattleSys.BattleTeam[(int)idx].Skill_Now + (ushort)buffInfo.buffVal1);
			}
		}
		else if (buffID == 30)
		{
			bool isHit = playHit(idx);
			// Damage is at least 1: a buffVal1 of 1 with a max HP of 5000 gives 0.5, raised to 1.
			value = Mathf.FloorToInt(Mathf.Max((ushort)buffInfo.buffVal1 * 0.0001f * maxHp, 1f));
			if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
			{
				BattleSys.SetEnemyHPBar(idx, (int)BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].Hp_Now - value);
				// Knock-down starts only when HP reaches zero and playHit returned true; it clears
				// bombTarget and runs onDown as a coroutine.
				if ((int)BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].Hp_Now <= 0 && isHit)
				{
					BattleSys.mCharBattleInfo[(int)BattleSys.modelToInfoIdx(idx)].bombTarget = BattleConst.STAND_IDX_NULL;
					CoroutineManager.StartCoroutineEx(onDown(idx), false);
				}
			}
			else
			{
				BattleSys.SetMyTeamHPBar(idx, (int)BattleSys.BattleTeam[(int)idx].Hp_Now - value);
				if ((int)BattleSys.BattleTeam[(int)idx].Hp_Now <= 0 && isHit)
				{
					BattleSys.mCharBattleInfo[(int)BattleSys.modelToInfoIdx(idx)].bombTarget = BattleConst.STAND_IDX_NULL;
					CoroutineManager.StartCoroutineEx(onDown(idx), false);
				}
			}
			MonoSingleton<UI_Battle>.Inst.UIport_DamageNumber_Control(idx, 1, value, 0);
		}
		else if (buffID == 48)
		{
			if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
			{
				BattleSys.SetEnemySkill(idx, (int)BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].Skill_Now - (ushort)buffInfo.buffVal1);
			}
			else
			{
				BattleSys.SetMyTeamSkill(idx, (int)BattleSys.BattleTeam[(int)idx].Skill_Now - (ushort)buffInfo.buffVal1);
			}
		}
	}

    /// <summary>
    /// Off stage, only the SupTeam list is emptied. On stage, every status visual is closed before
    /// the list is cleared and the buff UI is refreshed.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
    private static void clearBufState(byte idx, bool isOnStage)
    {
	    if (!isOnStage)
	    {
		    BattleSys.SupTeam[(int)(idx - (byte)BattleConst.MAX_PEOPLE_NUM)].BuffState.Clear();
		    return;
	    }
	    closeAllStatusEffect(idx);
	    if (idx >= (byte)BattleConst.MAX_PEOPLE_NUM)
	    {
		    BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(idx)].BuffState.Clear();
		    MonoSingleton<UI_Battle>.Inst.Info_BossState_StateSet(idx, false);
	    }
	    else
	    {
		    BattleSys.BattleTeam[(int)idx].BuffState.Clear();
		    MonoSingleton<UI_Battle>.Inst.UIport_UpdateBuffState(idx);
	    }
    }
}
