/*
 * Handles target locking and the start of each turn in a battle. Player slots run from 0 up to
 * MAX_PEOPLE_NUM, and enemy slots from there up to ENEMY_MAX_PEOPLE. Per-character state lives in
 * mCharBattleInfo, reached through modelToInfoIdx. newTurnStart resets the shared turn flags, may
 * end the battle once the turn limit is passed, and otherwise hands off to myTeamTurnStart or
 * enemyTurnStart. A character under skill effect 58 can't be locked or auto-picked, and is made
 * transparent at the start of the player's turn.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Runtime.CompilerServices;

public partial class BattleSys : MonoBehaviour
{
	/// <summary>
	/// Points every player slot at the same enemy. In Connect mode the lock is sent to the other
	/// side once, after the local loop.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void lockEnemy(byte enemyID)
	{
		for (byte b = 0; (int) b < BattleConst.MAX_PEOPLE_NUM; b += 1)
		{
			BattleSys.lockEnemy(enemyID, b);
		}
		if (battleMode == EBattle.Connect)
		{
			ConnectBattle.sendConnectLock(enemyID);
		}
	}

	/// <summary>
	/// Sets one player slot's target and then refreshes its masks through checkAllMask. A target
	/// under effect 58 is refused with a battle log entry, and nothing changes.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void lockEnemy(byte enemyID, byte myTeamID)
	{
		if (isSkillEffNow(enemyID, new ushort[]
		{
			58
		}))
		{
			ShowBattleLog(enemyID + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1550));
			return;
		}
		byte targetIdx = enemyID;
		// Enemies in slots 3–5 or 9–11 (enemyID / 3 is 1 or 3) are redirected to the slot three
		// lower. This happens only when that character exists, has occuType 3 and is not under
		// effect 58; for example, enemyID 4 becomes 1.
		if (enemyID / 3 == 1 || enemyID / 3 == 3)
		{
			if (isCharExist((byte) (enemyID - 3))
				&& (byte) getBattleCharData((byte) (enemyID - 3)).occuType == 3
				&& !isSkillEffNow((byte) (enemyID - 3), new ushort[]
				{
					58
				}))
			{
				targetIdx = (byte) (enemyID - 3);
			}
		}
		mCharBattleInfo[(int) modelToInfoIdx(myTeamID)].enemyTargetIdx = (ObscuredByte) targetIdx;
		checkAllMask(myTeamID);
	}

	/// <summary>
	/// Picks the first enemy slot in index order that exists and is not under effect 58. With
	/// isCheckRange, that slot must also be in range of idx. If no slot qualifies, the target
	/// becomes STAND_IDX_NULL.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void autoLockEnemy(byte idx, bool isCheckRange)
	{
		for (byte b = (byte) BattleConst.MAX_PEOPLE_NUM; b < BattleConst.ENEMY_MAX_PEOPLE; b += 1 )
		{
			if (isCharExist(b) && !isSkillEffNow(b, new ushort[]
			{
				58
			}))
			{
				if (isCheckRange)
				{
					if (isInRange(idx, b))
					{
						mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx = b;
						return;
					}
				}
				else
				{
					mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx = b;
					return;
				}
			}
		}
		mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx = BattleConst.STAND_IDX_NULL;
	}

	/// <summary>
	/// Clears the attack, special skill, dash and fatal skill flags of every existing character on
	/// both sides.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void resetActionLock()
	{
		for (byte b = 0; b < BattleConst.ENEMY_MAX_PEOPLE; b += 1 )
		{
			if (isCharExist(b))
			{
				resetActionLock(b);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void resetActionLock(byte idx)
	{
		mCharBattleInfo[(int) modelToInfoIdx(idx)].isOnAttack = false;
		mCharBattleInfo[(int) modelToInfoIdx(idx)].isOnSpecialSkill = false;
		mCharBattleInfo[(int) modelToInfoIdx(idx)].isOnDash = false;
		mCharBattleInfo[(int) modelToInfoIdx(idx)].isOnFatalSkill = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void newTurnStart(bool isMyself)
	{
		CoroutineManager.StopAllCoroutineEx();
		MonoSingleton<RMS>.Inst.DoClearUnusedObj();
		MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_All();
		MonoSingleton<UI_Battle>.Inst.UIport_EnemyHpBarControl_All(true);
		mAtkCmdInfo.Clear();
		ConnectBattle.mHitInfo.Clear();
		ConnectBattle.mIsAtkBuffPhase = false;
		ConnectBattle.mIsSendTurnEnd = (byte) 0;
		ConnectBattle.mWaitTurnEndTime = 0d;
		AllDashBack();
		mIsClickPause = false;
		mAtkLockCount = -1f;
		mUiLockButton = false;
		mIsChangeModelPhase = false;
		mIsCheckEndTurn = false;
		BattleHit.mIsMindPhase = false;
		BattleHit.mIsBombPhase = false;
		BattleHit.mSkillExchangeCount = (byte) 0;
		ushort waveTime = getBattleWaveTime(isMyself);
		MonoSingleton<UI_Battle>.Inst.UIport_SetBattleTimeBar(waveTime, waveTime);
		setBossBar();
		setBFMode(false);
		MonoSingleton<UI_Battle>.Inst.UIport_ComboReStart();
		MonoSingleton<UI_Battle>.Inst.UIport_ComboRunChange(true);
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(true);
		if (isMyself)
		{
			// Damage taken during the enemy's turn is reported to missions and reset only when the
			// player's turn begins.
			if ((int) mEnemyTurnDamageHP > 0)
			{
				GMissionMgr.UpdateMissionCondDamage((int) mEnemyTurnDamageHP, (int) mBattleMode);
			}
			mEnemyTurnDamageHP = 0;
		}
		for (byte b = 0; b < BattleConst.ENEMY_MAX_PEOPLE; b += 1 )
		{
			if (isCharExist(b))
			{
				mMecaCtrlDic[b].PauseOff(false);
			}
		}
		// Both counters grow on each call, and the limit test below reads the total count.
		mTurnNum += 1U;
		mTotalTurnNum += 1U;
		// Past the limit, winKind 2 ends in a loss and winKind 3 in a win, through ConnectBattle
		// when online and through a coroutine when offline. Offline, winKind 5 wins on the
		// first-time flag or when getMemberNum(false) exceeds getMemberNum(true), and loses
		// otherwise. Online winKind 5, and any other winKind, continue into a normal turn start.
		if (totalTurnNum > (ushort) mWinKindProp)
		{
			bool isOnline = battleMode == EBattle.Connect || battleMode == EBattle.ConnectOut;
			switch (winKind)
			{
				case 2:
					if (isOnline)
					{
						ConnectBattle.waitForLose();
					}
					else
					{
						CoroutineManager.StartCoroutineEx(battleLose(false, false), false);
					}
					return;
				case 3:
					if (isOnline)
					{
						ConnectBattle.waitForWin();
					}
					else
					{
						CoroutineManager.StartCoroutineEx(battleWin(), false);
					}
					return;
				case 5:
					if (!isOnline)
					{
						if (GData.mIsInFirstTime || getMemberNum(false) > getMemberNum(true))
						{
							CoroutineManager.StartCoroutineEx(battleWin(), false);
						}
						else
						{
							CoroutineManager.StartCoroutineEx(battleLose(false, false), false);
						}
						return;
					}
					break;
			}
		}
		if (isMyself)
		{
			myTeamTurnStart();
			return;
		}
		enemyTurnStart();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void myTeamTurnStart()
	{
		// If the player's side is empty, the wave ends instead of a turn starting.
		if (isNoMember(true))
		{
			CoroutineManager.StartCoroutineEx(waveEnd(), false);
			return;
		}
		if (battleMode == EBattle.Connect)
		{
			ConnectBattle.mIsSendAtkBuff = false;
			ConnectBattle.resetPlayerAtkBuff();
			// In Connect mode, a lost battle sends the attack buff and skips the rest of the turn
			// start.
			if ((bool) mIsLose)
			{
				ConnectBattle.sendAttackBuff();
				return;
			}
		}
		// The first turn skips the per-turn resets, the buff countdown and action power recovery;
		// only the flag is cleared.
		if ((bool) mIsFirstTurn)
		{
			mIsFirstTurn = false;
		}
		else
		{
			// Player slots get their attack, cooldown and timer state cleared and their AI reset.
			// Buffs tick down on both sides, and support units recover.
			for (byte b = 0; b < BattleConst.ENEMY_MAX_PEOPLE; b += 1 )
			{
				if (isCharExist(b))
				{
					if (b < BattleConst.MAX_PEOPLE_NUM)
					{
						mCharBattleInfo[modelToInfoIdx(b)].hasAttack = false;
						mCharBattleInfo[modelToInfoIdx(b)].cdCount = (ushort) 0;
						mCharBattleInfo[modelToInfoIdx(b)].countTime = -1f;
						mMecaCtrlDic[b].modAI.turnReset();
						checkHealType(b);
						checkHideBuff(b);
					}
					BattleHit.minusBufState(b, b < BattleConst.MAX_PEOPLE_NUM);
				}
				if (isSupExist(b))
				{
					supTeamRecover(b);
				}
			}
			SetActBar(nowActPower + (uint) getActPowerRecovery(false));
			for (byte b2 = 0; b2 < BattleConst.ENEMY_MAX_PEOPLE; b2 += 1 )
			{
				if (isCharExist(b2))
				{
					if (b2 < BattleConst.MAX_PEOPLE_NUM)
					{
						mCharBattleInfo[modelToInfoIdx(b2)].isDefend = false;
						MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet(b2, 0);
					}
					// Transparency is set each turn from whether effect 58 is active.
					// waitUntilActEnd is then started for each existing character.
					mMecaCtrlDic[b2].Transparent = isSkillEffNow(b2, new ushort[]
					{
						58
					});
					CoroutineManager.StartCoroutineEx(waitUntilActEnd(b2), false);
				}
			}
		}
		// The turn start is saved before the turn effect coroutine begins.
		if (isNormalOrClassMode())
		{
			BattleMemory.saveTurnStart(true);
		}
		CoroutineManager.StartCoroutineEx(waitUntilTurnEffect(false), false);
	}
}
