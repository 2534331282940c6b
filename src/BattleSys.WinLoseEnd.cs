/*
 * Runs the end-of-battle flow as static coroutines. battleWinEnd plays the victory sequence and
 * reports the result by battle mode. battleLose either goes straight to battleLoseEnd or opens a
 * revive prompt. Both check and then set mIsChangeWave, so whichever starts first claims the
 * ending and any later start stops after its first log line. Each stage polls a condition once per
 * frame with yield return null before going on, so the stages run strictly in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using X4vckRISblwYfhcLu1;

public partial class BattleSys : MonoBehaviour
{
	public static IEnumerator battleWinEnd()
	{
		if (GData.mIsNovice)
		{
			UI_NoviceTeaching.CheckNovice(205, 532, new object[0]);
		}
		BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100338));
		// The flag is tested before it is set, so a second start of either coroutine logs one
		// message and returns.
		if (BattleSys.mIsChangeWave)
		{
			yield break;
		}
		BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100362));
		BattleSys.mIsChangeWave = true;
		// Resets timeScale to 1 so the closing animations and dashes play at normal speed.
		UnityEngine.Time.timeScale = 1f;
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(false);
		// One frame passes before polling. The loop then waits until no member on either side is
		// actioning and no model phase change is running.
		yield return null;
		while (BattleSys.isAnyMemberActioning(false) || BattleSys.isAnyMemberActioning(true) || BattleSys.mIsChangeModelPhase)
		{
			yield return null;
		}
		BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100386));
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(false);
		MonoSingleton<UI_Battle>.Inst.UIport_CloseAllWindow();
		BattleSys.AllDashBack();
		yield return null;
		// Waits until every character on both sides reports idle after AllDashBack.
		while (!BattleSys.isAllCharIdle(false) || !BattleSys.isAllCharIdle(true))
		{
			yield return null;
		}
		BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100410));
		MonoSingleton<UI_Battle>.Inst.UIport_TimeStopControl(false);
		// Enemy slots run from MAX_PEOPLE_NUM up to ENEMY_MAX_PEOPLE minus one. Each existing
		// enemy dashes to its origin shifted by DIST_START_DASH on x, with setCharIdle as the
		// callback. For example, an origin of (2,0,0) and a distance of 5 give a target of
		// (7,0,0).
		for (byte enemy = (byte)BattleConst.MAX_PEOPLE_NUM; enemy < (byte)BattleConst.ENEMY_MAX_PEOPLE; enemy += 1)
		{
			if (BattleSys.isCharExist(enemy))
			{
				BattleSys.mMecaCtrlDic[enemy].SkillDashBack(new Action<byte>(BattleSys.setCharIdle), BattleSys.mOriginPos[(int)enemy] + new Vector3((float)(ushort)BattleConst.DIST_START_DASH, 0f, 0f), BattleSys.mOriginDepth[(int)enemy]);
			}
		}
		yield return null;
		// Continues only once BattleState is nonzero and isEnemyOnMove returns true.
		while (MonoSingleton<UI_Battle>.Inst.BattleState == 0 || !BattleSys.isEnemyOnMove())
		{
			yield return null;
		}
		BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100434));
		// Asks randGetTarget for one member of the own side. If the list comes back empty, no win
		// voice plays.
		List<ushort> winVoiceTarget = BattleSys.randGetTarget(BattleSys.getMemberList(false).ToArray(), 1, false);
		if (winVoiceTarget.Count > 0)
		{
			MonoSingleton<AudioSys>.Inst.PlayCharSound(BattleSys.getNpcID((byte)winVoiceTarget[0]), ECharSound.WinPowerLvUp, null);
		}
		MonoSingleton<AudioSys>.Inst.PlayMusic(20);
		// Own slots are 0 to MAX_PEOPLE_NUM minus one. Status effects are cleared before the Win
		// animation starts. The next loop waits for only the own side to go idle.
		for (byte member = 0; member < (byte)BattleConst.MAX_PEOPLE_NUM; member += 1)
		{
			if (BattleSys.isCharExist(member))
			{
				BattleHit.closeAllStatusEffect(member);
				BattleSys.mMecaCtrlDic[member].Play(ESkillAnimation.Win);
			}
		}
		yield return null;
		while (!BattleSys.isAllCharIdle(false))
		{
			yield return null;
		}
		BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100458));
		MonoSingleton<AudioSys>.Inst.PlaySound(22);
		if (BattleSys.battleMode == EBattle.Defence)
		{
			MonoSingleton<UI_Battle>.Inst.UIport_GameFinishView(3);
		}
		else
		{
			MonoSingleton<UI_Battle>.Inst.UIport_GameFinishView(1);
		}
		yield return null;
		while (!UI_Battle.mCheckFinish)
		{
			yield return null;
		}
		MonoSingleton<UI_Battle>.Inst.Show(false);
		QuickLoadingEff.LoadingStart();
		// The result is reported only while NowIsLogin is true. Modes not handled by the switch
		// report nothing and go on to cleanup.
		if (GData.mSODSocket.NowIsLogin)
		{
			switch (BattleSys.battleMode)
			{
			case EBattle.Normal:
				BattleSys.sendBattleEnd(true, BattleSys.isNoMember(false), BattleSys.getMyDeadMember().ToArray(), BattleSys.getUseItem().ToArray());
				break;
			case EBattle.Class:
				BattleSys.sendPvpEnd(true, BattleSys.getMemberNum(false), BattleSys.getMemberNum(true));
				break;
			case EBattle.Search:
				BattleSys.sendSearchEnd(true);
				break;
			case EBattle.Robbery:
				// During first-time teaching step 214, Robbery calls battleEnd and robBattleFinish
				// directly and exits. This path skips ClearUnusedObj and the battleEnd at the end.
				if (GData.mIsInFirstTime && UI_NoviceTeaching.CheckFirstTimeTeachStep(214, -1) > 0)
				{
					BattleSys.battleEnd(true);
					MonoSingleton<UI_Fight>.Inst.robBattleFinish(true, 40067);
					yield break;
				}
				BattleSys.sendRobberyEnd(true);
				break;
			case EBattle.Connect:
			case EBattle.ConnectOut:
				ConnectBattle.connectBattleReturn(true, BattleSys.battleMode == EBattle.ConnectOut);
				break;
			case EBattle.Defence:
				BattleSys.sendDefenceEnd((int)BattleSys.mEnemyLossTotalHP);
				break;
			}
		}
		// ClearUnusedObj is awaited before battleEnd(true).
		yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();
		BattleSys.battleEnd(true);
	}

	public static IEnumerator battleLose(bool isWin, bool isClickButton)
	{
		BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100482));
		if (BattleSys.mIsChangeWave)
		{
			yield break;
		}
		BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100508));
		BattleSys.mIsChangeWave = true;
		UnityEngine.Time.timeScale = 1f;
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(false);
		yield return null;
		// Unlike the win path, this waits for a nonzero BattleState, no model phase change, and
		// isMyTeamActDown returning false.
		while (MonoSingleton<UI_Battle>.Inst.BattleState == 0 || BattleSys.mIsChangeModelPhase || BattleSys.isMyTeamActDown())
		{
			yield return null;
		}
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(false);
		MonoSingleton<UI_Battle>.Inst.UIport_CloseAllWindow();
		BattleSys.pauseOn();
		// The revive prompt is skipped if reviving is not allowed, isWin is true, the game is in
		// novice mode, or the call came from a button. battleLoseEnd then runs nested and this
		// coroutine ends.
		if (!BattleSys.canReborn() || isWin || GData.mIsNovice || isClickButton)
		{
			yield return BattleSys.battleLoseEnd(isWin, isClickButton);
			yield break;
		}
		BattleSys.clickAIBtn(0);
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(true);
		// In Normal mode the prompt id comes from isTeamRevive: 11 or 12 when it is true, 1 or 2
		// otherwise. The lower id is used when rebornWater is above zero, the other shows
		// realMoney. Declining starts battleLoseEnd(isWin, false) as a separate coroutine, since a
		// delegate cannot yield.
		if (BattleSys.battleMode == EBattle.Normal)
		{
			if (BattleSys.isTeamRevive())
			{
				if (GData.mRoleData.rebornWater > 0u)
				{
					MonoSingleton<UI_Battle>.Inst.UIport_TipUseItemMsg_Open(11, GData.mRoleData.rebornWater, delegate()
					{
						BattleSys.useRebornWater();
					}, delegate()
					{
						CoroutineManager.StartCoroutineEx(BattleSys.battleLoseEnd(isWin, false), false);
					}, null);
				}
				else
				{
					MonoSingleton<UI_Battle>.Inst.UIport_TipUseItemMsg_Open(12, GData.mRoleData.realMoney, delegate()
					{
						BattleSys.useRealMoney();
					}, delegate()
					{
						CoroutineManager.StartCoroutineEx(BattleSys.battleLoseEnd(isWin, false), false);
					}, null);
				}
			}
			else if (GData.mRoleData.rebornWater > 0u)
			{
				MonoSingleton<UI_Battle>.Inst.UIport_TipUseItemMsg_Open(1, GData.mRoleData.rebornWater, delegate()
				{
					BattleSys.useRebornWater();
				}, delegate()
				{
					CoroutineManager.StartCoroutineEx(BattleSys.battleLoseEnd(isWin, false), false);
				}, null);
			}
			else
			{
				MonoSingleton<UI_Battle>.Inst.UIport_TipUseItemMsg_Open(2, GData.mRoleData.realMoney, delegate()
				{
					BattleSys.useRealMoney();
				}, delegate()
				{
					CoroutineManager.StartCoroutineEx(BattleSys.battleLoseEnd(isWin, false), false);
				}, null);
			}
		}
		else if (GData.mRoleData.rebornWater > 0u)
		{
			MonoSingleton<UI_Battle>.Inst.UIport_TipUseItemMsg_Open(21, GData.mRoleData.rebornWater, delegate()
			{
				BattleSys.useRebornWater();
			}, delegate()
			{
				BattleSys.connectBattleSelfLoseEnd();
			}, delegate()
			{
				BattleSys.connectBattleSelfLoseEnd();
			});
		}
		else
		{
			MonoSingleton<UI_Battle>.Inst.UIport_TipUseItemMsg_Open(22, GData.mRoleData.realMoney, delegate()
			{
				BattleSys.useRealMoney();
			}, delegate()
			{
				BattleSys.connectBattleSelfLoseEnd();
			}, delegate()
			{
				BattleSys.connectBattleSelfLoseEnd();
			});
		}
	}
}
