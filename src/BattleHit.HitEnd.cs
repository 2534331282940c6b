/*
 * Resolves what happens to a battle model after certain hits and skills, with indices below
 * MAX_PEOPLE_NUM reading BattleTeam and the rest mapped into EnemyTeam through modelToTeamIdx.
 * skillBombDashEnd finishes a bomb dash and then lets enemies be replaced through checkSplit.
 * skillChangeChar rebuilds an enemy with a new character or AI while keeping its progress.
 * checkHitEnd is a coroutine that waits for the model to settle, then ends the turn or wins the
 * battle, and finally clears onHitCheck.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BattleHit : MonoBehaviour
{
	/// <summary>
	/// Damages the stored bombTarget by buffVal1 of the first hidden buff with ID 65, if there is
	/// one. It then hides the attacker, returns it to its origin position and resets bombTarget to
	/// STAND_IDX_NULL.
	/// </summary>
	private static void skillBombDashEnd(byte idx)
	{
		List<TBuffInfo> list = new List<TBuffInfo>((idx >= BattleConst.MAX_PEOPLE_NUM) ? BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(idx)].hideBuffState : BattleSys.BattleTeam[idx].hideBuffState);
		List<TBuffInfo> bombBuffs = list.FindAll((TBuffInfo x) => x.buffID == 65);
		byte bombTarget = (byte)BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].bombTarget;
		EffectManager.PlayEft("", BattleSys.mMecaCtrlDic[bombTarget].HitTransform, Vector3.zero, Vector3.zero, Vector3.zero, bombTarget < BattleConst.MAX_PEOPLE_NUM, BattleSys.mMecaCtrlDic[bombTarget].Position.y, ERenderLayer.AtkEff);
		MonoSingleton<AudioSys>.Inst.PlaySound(117);
		if (bombBuffs.Count > 0)
		{
			onDamage(bombTarget, idx, (ushort)bombBuffs[0].buffVal1, false, 0, string.Empty, Vector3.zero, Vector3.zero, 0f);
		}
		BattleSys.mMecaCtrlDic[idx].Visible = false;
		BattleSys.mMecaCtrlDic[idx].Position = BattleSys.mOriginPos[idx];
		BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].bombTarget = BattleConst.STAND_IDX_NULL;
		if (BattleSys.mDropIdx == idx)
		{
			MonoSingleton<UI_Battle>.Inst.UIport_DropItemBox(idx, (byte)BattleSys.mPrize);
		}
		// Only enemy models go on to checkSplit.
		if (idx >= BattleConst.MAX_PEOPLE_NUM)
		{
			checkSplit(idx);
		}
	}

	/// <summary>
	/// A zero charID or aiID keeps the current value, and both zero does nothing.
	/// </summary>
	private static void skillChangeChar(byte targetIdx, ushort charID, ushort aiID)
	{
		if (charID == 0 && aiID == 0)
		{
			return;
		}
		byte team = BattleSys.modelToTeamIdx(targetIdx);
		if (charID == 0)
		{
			charID = (ushort)BattleSys.EnemyTeam[team].CardId;
		}
		if (aiID == 0)
		{
			aiID = (ushort)BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].aiID;
		}
		// HP, skill value, buffs, level and boss flag are saved before removeModel, because
		// setEnemyInitState rebuilds the model; they are restored afterwards.
		int hp = BattleSys.EnemyTeam[team].Hp_Now;
		int skill_Now = BattleSys.EnemyTeam[team].Skill_Now;
		List<TBuffInfo> buffState = new List<TBuffInfo>(BattleSys.EnemyTeam[team].BuffState);
		byte level = (byte)BattleSys.EnemyTeam[team].Level;
		bool isBoss = BattleSys.EnemyTeam[team].IsBoss;
		BattleSys.removeModel(targetIdx);
		BattleSys.setEnemyInitState(targetIdx, charID, aiID, level, isBoss, false);
		BattleSys.EnemyTeam[team].BuffState = new List<TBuffInfo>(buffState);
		BattleSys.EnemyTeam[team].Skill_Now = skill_Now;
		// Saved HP is clamped to the new maximum, so 900 HP against a new maximum of 600 becomes
		// 600.
		BattleSys.EnemyTeam[team].Hp_Now = Mathf.Min(hp, BattleSys.getCharMaxHp(targetIdx));
		// Idle is set only if the model is neither animating nor flying, so a running action is
		// not cut off.
		if (!BattleSys.mMecaCtrlDic[targetIdx].IsPlaying() && !BattleSys.mMecaCtrlDic[targetIdx].isOnFly)
		{
			BattleSys.setCharIdle(targetIdx);
		}
		if (MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound == 1)
		{
			BattleSys.mMecaCtrlDic[targetIdx].modAI.turnReset();
		}
	}

	/// <summary>
	/// The first hidden buff with ID 66 rebuilds the model as the character in buffVal1 with the AI
	/// in buffVal2. The level is kept, and the boss flag is kept for enemies only. The return after
	/// the first match allows at most one replacement.
	/// </summary>
	public static void checkSplit(byte idx)
	{
		List<TBuffInfo> list = new List<TBuffInfo>((idx >= BattleConst.MAX_PEOPLE_NUM) ? BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(idx)].hideBuffState : BattleSys.BattleTeam[idx].hideBuffState);
		for (int num = 0; num < list.Count; num++)
		{
			TBuffInfo tBuffInfo = list[num];
			if (tBuffInfo.buffID != 66)
			{
				continue;
			}
			byte lv = (byte)((idx >= BattleConst.MAX_PEOPLE_NUM) ? BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(idx)].Level : BattleSys.BattleTeam[idx].Level);
			bool isBoss = false;
			if (idx >= BattleConst.MAX_PEOPLE_NUM)
			{
				isBoss = BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(idx)].IsBoss;
			}
			MonoSingleton<AudioSys>.Inst.PlaySound(118);
			BattleSys.removeModel(idx);
			BattleSys.setEnemyInitState(idx, (ushort)tBuffInfo.buffVal1, (ushort)tBuffInfo.buffVal2, lv, isBoss, false);
			return;
		}
	}

	internal static IEnumerator checkHitEnd(byte idx)
	{
		// Waits at least one frame, then keeps waiting until the model stops animating and flying.
		do
		{
			yield return null;
		}
		while (BattleSys.mMecaCtrlDic[idx].IsPlaying() || BattleSys.mMecaCtrlDic[idx].isOnFly);
		BattleSys.ShowBattleLog(idx + "");
		BattleSys.setCharIdle(idx);
		if (idx < BattleConst.MAX_PEOPLE_NUM)
		{
			if (BattleSys.BattleTeam[idx].Hp_Now > 0)
			{
				yield return BattleSys.actCheckEndTurn(idx);
			}
		}
		else if (BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(idx)].Hp_Now > 0)
		{
			float hpRate = (float)BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(idx)].Hp_Now / (float)BattleSys.getCharMaxHp(idx);
			// Outside PvE, with winKind 6 on the last wave, the battle is won when this enemy is
			// the one named by winKindProp2 and its HP ratio falls below winKindProp percent. For
			// example, winKindProp 30 with 250 of 1000 HP gives 0.25, which is below 0.30.
			if (!BattleSys.isPveMode && BattleSys.winKind == 6 && BattleSys.nowWave >= BattleSys.maxWave && BattleSys.winKindProp2 == idx && hpRate < BattleSys.winKindProp * 0.01f)
			{
				BattleSys.mUiLockButton = true;
				yield return BattleSys.battleWin();
			}
			else
			{
				yield return BattleSys.actCheckEndTurn(idx);
			}
		}
		// Runs on every path, including for dead models, so the pending hit check is always
		// cleared.
		BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].onHitCheck = null;
	}
}
