/*
 * Runs the battle's pause, hit-stop, win and lose flow, and the revive requests made after a loss.
 * pauseOn and pauseOff work as a pair: pauseOn sets mIsClickPause and freezes every model in
 * mMecaCtrlDic, and pauseOff resumes them and clears the flag. After a loss, a revive is asked of
 * the server either with revive potions (rebornWater) or by buying store item 12.
 * battleLoseContinue rebuilds the player's team and resumes the round, while
 * connectBattleSelfLoseEnd gives the battle up.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

using zlib;
using CodeStage.AntiCheat.ObscuredTypes;

//  戰鬥系統
public partial class BattleSys : MonoBehaviour
{
    #region function-連戰重播,戰鬥開始

    // 做BATTLE START演出前訊息提示
    public static void BattleStartContinue()
    {
        // isBoss stays false outside PvE mode, since only PvE waves can flag a boss.
        bool isBoss = false;
        List<ushort> members;
        TBattleWave battleWave;

        if (isPveMode)
        {
            // nowWave is 1-based, so wave 1 reads mBattleWave[0].
            battleWave = mBattleWave[(int)nowWave - 1];
            isBoss = (byte)battleWave.boss > 0;
        }

        // The last argument is 0 when my team starts and 1 otherwise.
        MonoSingleton<UI_Battle>.Inst.UIport_Start_Control(getWinKindStr(), isBoss, mMyTeamStart ? 0 : 1);

        // BATTLE START演出
        ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3687));

        // Picks one random member, and the Count check below covers an empty result.
        members = randGetTarget(getMemberList(false).ToArray(), 1, false);

        if (members.Count > 0)
            MonoSingleton<AudioSys>.Inst.PlayCharSound(getNpcID((byte)members[0]), ECharSound.BattleStart);

        ShowBattleLog("城主好厲害！神的真面目是黑暗的撒旦！");
    }

    #endregion

    #region function-戰鬥暫停

    public static void pauseOn()
    {
        // A byte counter from 0 up to ENEMY_MAX_PEOPLE covers my team's slots and the enemy slots,
        // which start at MAX_PEOPLE_NUM.
        byte modelIdx = 0;

        ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3762));
        // The flag is set before the models freeze, and pauseOff clears it only after they resume.
        mIsClickPause = true;
        MonoSingleton<UI_Battle>.Inst.UIport_TimeStopControl(false);

        for (; modelIdx < (byte)BattleConst.ENEMY_MAX_PEOPLE; modelIdx++)
        {
            // 正在使用此模型
            if (mMecaCtrlDic.ContainsKey(modelIdx))
                mMecaCtrlDic[modelIdx].Pause(true);
        }
    }

    public static void pauseOff()
    {
        byte modelIdx = 0;
        for (; modelIdx < (byte)BattleConst.ENEMY_MAX_PEOPLE; modelIdx++)
        {
            // 正在使用此模型
            if (mMecaCtrlDic.ContainsKey(modelIdx))
                mMecaCtrlDic[modelIdx].PauseOff(true);
        }

        MonoSingleton<UI_Battle>.Inst.UIport_TimeStopControl(true);
        mIsClickPause = false;
        ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3764));
    }

    /// <summary>
    /// Any hit-stop already running for this slot is stopped first, so one runs at a time. The new
    /// handle is stored in mCharBattleInfo so a later call can stop it.
    /// </summary>
    public static void pauseHit(byte idx, float time = 0.1f)
    {
        if (isCharExist(idx))
        {
            CoroutineManager.StopCustomCoroutineEx(mCharBattleInfo[modelToInfoIdx(idx)].pauseHit);
            mCharBattleInfo[modelToInfoIdx(idx)].pauseHit = CoroutineManager.StartCoroutineEx(pauseHitFunc(idx, time), false);
        }
    }

    static IEnumerator pauseHitFunc(byte idx, float time)
    {
        byte tmpIdx = idx;
        MecanimController tmpMecaCtrl = mMecaCtrlDic[idx];
        float delay = time;
        // Each step is a third of a 30 fps frame, about 0.0111 s, so the default 0.1 s runs about
        // 9 steps.
        float _10f = (1.0f / 30.0f) / 3;

        // The loop ends early if the slot's model is removed from mMecaCtrlDic.
        while (delay > 0f && mMecaCtrlDic.ContainsKey(tmpIdx))
        {
            // If the slot now holds a different controller, a real-time wait is added before the
            // normal step, so that pass takes off two steps.
            if (mMecaCtrlDic[tmpIdx] != tmpMecaCtrl)
            {
                delay -= _10f;
                yield return new WaitForSecondsRealtime(_10f);
            }

            delay -= _10f;
            // The wait is multiplied by timeScale. At timeScale 2 it waits 0.0222 game seconds,
            // which is still about 0.0111 real seconds.
            yield return new WaitForSeconds(_10f * Time.timeScale);
        }

        // Clears the handle so pauseHit has nothing stale to stop.
        mCharBattleInfo[modelToInfoIdx(tmpIdx)].pauseHit = null;
    }

    // 是否有單位在移動
    static bool isEnemyOnMove()
    {
        // Scans only the enemy slots. It returns false as soon as any existing enemy is moving or
        // playing an animation, and returns true only when none is.
        byte idx = (byte)BattleConst.MAX_PEOPLE_NUM;

        for (; idx < (byte)BattleConst.ENEMY_MAX_PEOPLE; idx++)
        {
            // 模型不存在則為空
            if (isCharExist(idx) == false)
                continue;

            if (mMecaCtrlDic[idx].IsOnMove)
                return false;

            // 檢查還在播啥動畫
            if (mMecaCtrlDic[idx].IsPlaying())
                return false;
        }

        return true;
    }
    #endregion

    #region function-戰鬥勝利/戰鬥失敗
    public static IEnumerator battleWin()
    {
        // The do-while waits at least once, in 2-second steps scaled by timeScale, while
        // BattleEnd() returns true.
        do
        {
            yield return new WaitForSeconds(2.0f * Time.timeScale);
        }
        while (MonoSingleton<UI_Battle>.Inst.BattleEnd() == true);

        FName ani = new FName(BattleConst.ANI_DEAD);
        int cur = 0;

        // 敵方死亡動畫
        for (byte idx = (byte)BattleConst.MAX_PEOPLE_NUM; idx < (byte)BattleConst.ENEMY_MAX_PEOPLE; idx++)
        {
            // 角色不存在
            if (isCharExist(idx) == false)
                continue;

            if (mMecaCtrlDic[idx].Play(ani, true))
            {
                // Each enemy whose death animation started gets a TCoroutineCall with an
                // increasing index cur (0, 1, 2…) and a callback that sets IsPause.
                mMecaCtrlDic[idx].delayCall = new TCoroutineCall(mMecaCtrlDic[idx],
                    new Func<MecanimController>(() => { return mMecaCtrlDic[idx]; }),
                    cur++, cb => { cb.IsPause = true; });
            }
        }

        MonoSingleton<UI_Battle>.Inst.UIport_ResultRoleHide();

        // Outside ConnectOut, waits one frame at a time until the Battle3 sound has finished.
        if (battleMode != EBattle.ConnectOut)
            while (MonoSingleton<AudioSys>.Inst.HasSound((int)EAudio.Battle3) == true) yield return null;

        // The win is then shown and reported.
        yield return battleWinEnd();
    }

    /// <summary>
    /// Returns true if any of my team's slots has isOnDown set.
    /// </summary>
    static bool isMyTeamActDown()
    {
        byte hideIdx = 0;
        for (; hideIdx < (byte)BattleConst.MAX_PEOPLE_NUM; hideIdx++)
        {
            if (mCharBattleInfo[modelToInfoIdx(hideIdx)].isOnDown)
                return true;
        }

        return false;
    }

    public static void battleLoseBtn()
    {
        // Does nothing while BattleState is 0.
        if (MonoSingleton<UI_Battle>.Inst.BattleState == 0)
            return;

        if (battleMode == EBattle.Connect)
        {
            // In Connect mode the room is left before the lose coroutine starts.
            mIsChangeWave = false;
            UI_TeamFightWaiting.sendLeaveRoom();
        }

        CoroutineManager.StartCoroutineEx(battleLose(false, true), false);
    }

    // 檢查是否仍然有戲可唱
    static void checkRebornWaterConnectBattle()
    {
        // With at least one potion, a request is sent. Otherwise message 111007 is shown, and its
        // button ends the battle through onRebornWaterLack.
        if (GData.mRoleData.rebornWater > 0u)
        {
            #region send
            PacketData sender = new PacketData();
            // The payload is a byte 1, then the battle ID, then the battle SN. useRebornWater
            // sends the same layout, and the sender is handed to StartWaitServer too.
            sender.Push<byte>(1);
            sender.Push<ushort>(battleData.battleID);
            sender.Push<uint>(mBattleSN);
            sender.SendMsg((byte)EMSG_TYPE.SOCIAL, (byte)EMSG_LOGIN_SOCIAL.REBORN_WATER, false);
            GData.mSODSocket.StartWaitServer((byte)EMSG_TYPE.SOCIAL, (byte)EMSG_LOGIN_SOCIAL.REBORN_WATER, sender);
            #endregion
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(111007, onRebornWaterLack);
        }
    }

    static void onRebornWaterLack(params int[] praAy)
    {
        connectBattleSelfLoseEnd();
    }

    static void useRebornWater()
    {
        #region send
        PacketData sender = new PacketData();
        sender.Push<byte>(1);
        sender.Push<ushort>(battleData.battleID);
        sender.Push<uint>(mBattleSN);
        sender.SendMsg((byte)EMSG_TYPE.SOCIAL, (byte)EMSG_LOGIN_SOCIAL.REBORN_WATER, false);
        GData.mSODSocket.StartWaitServer((byte)EMSG_TYPE.SOCIAL, (byte)EMSG_LOGIN_SOCIAL.REBORN_WATER, sender);
        #endregion
    }

    static void useRealMoney()
    {
        GFunction.CheckAskProduct(EProductType.BattleReborn, buyBattleReborn);
    }

    static void buyBattleReborn()
    {
        // Without store entry 12, it returns with no request and no lose end. If the price is
        // above realMoney, it shows a message and ends through connectBattleSelfLoseEnd.
        if (GData.mStoreSaveDic.ContainsKey(12))
        {
            if (GData.mRoleData.realMoney < GData.mStoreSaveDic[12].Price)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(15006), GFunction.GetCommStr(2)));
                connectBattleSelfLoseEnd();
                return;
            }
        }
        else
        {
            return;
        }

        #region send
        PacketData sender = new PacketData();
        // The payload is item 12, its price, the battle ID and the battle SN.
        sender.Push<ushort>(12);
        sender.Push<uint>(GData.mStoreSaveDic[12].Price);
        sender.Push<ushort>(battleData.battleID);
        sender.Push<uint>(mBattleSN);
        sender.SendMsg((byte)EMSG_TYPE.MALL, (byte)EMSG_LOGIN_MALL.BATTLE_REBORN, false);
        GData.mSODSocket.StartWaitServer((byte)EMSG_TYPE.MALL, (byte)EMSG_LOGIN_MALL.BATTLE_REBORN, sender);
        #endregion
    }

    public static void battleLoseContinue()
    {
        byte idx;

        // Only the Normal, Connect and ConnectOut modes can continue, and never in novice play.
        if (battleMode != EBattle.Normal &&
            battleMode != EBattle.Connect &&
            battleMode != EBattle.ConnectOut)
            return;

        if (GData.mIsNovice == true)
            return;

        // 單機判斷復活水
        if (battleMode == EBattle.Normal &&
            GFunction.ChkStoryStage(GStageMgr.StageID) == true &&
            rebornCount > 0)
            return;

        // The revive is counted before the team is rebuilt.
        mRebornCount++;

        MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(false);
        pauseOff();

        // winKind 2 restarts the turn count from zero.
        if (winKind == 2)
            mTotalTurnNum = 0;

        // 重複使用無法生成
        BattleTeam = new TCharacter_BattleData[(int)BattleConst.MAX_PEOPLE_NUM];
        // Fresh arrays are built, MAX_PEOPLE_NUM entries for the team and 4 for support.
        for (int i = 0; i < BattleTeam.Length; i++)
            BattleTeam[i] = new TCharacter_BattleData(true);

        SupTeam = new TCharacter_BattleData[4];
        for (int j = 0; j < SupTeam.Length; j++)
            SupTeam[j] = new TCharacter_BattleData(true);

        // 清除我方角色
        for (idx = 0; idx < (byte)BattleConst.MAX_PEOPLE_NUM; idx++)
            removeModel(idx);

        // Old models are removed before showMyTeam builds new ones. The revive effect then plays
        // only on slots that exist.
        showMyTeam(mTeamIdx);

        for (idx = 0; idx < (byte)BattleConst.MAX_PEOPLE_NUM; idx++)
        {
            // 沒角色則跳過
            if (isCharExist(idx) == false)
                continue;

            EffectManager.PlayEft("Eft_Reborn", mMecaCtrlDic[idx].HitTransform, Vector3.zero, true, 0);
        }

        // The action bar is refilled to its maximum.
        SetActBar(getMaxActPower(false));

        checkAllMask();
        setSystemMask();

        mIsChangeWave = false;
        MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(true);

        // 連線支援
        if (battleMode == EBattle.Connect)
        {
            // When OneWhoFirstRound is nonzero, turn end is sent once all members are done and it
            // hasn't been sent yet. Otherwise the attack buff is sent under the matching check.
            // Either way Connect mode returns, so only the other modes reach UIport_SetRoundStart.
            if (MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound != 0)
            {
                if (isAllMemberActDone(true) && (byte)ConnectBattle.mIsSendTurnEnd == 0)
                {
                    // 發送開始戰鬥訊息
                    ConnectBattle.sendTurnEnd(true);
                    return;
                }

                ShowBattleLog("battleLoseContinue");
            }
            else
            {
                if (isAllMemberActDone(false) && (bool)ConnectBattle.mIsSendAtkBuff == false)
                {
                    // 發送攻擊buff
                    ConnectBattle.sendAttackBuff();
                    return;
                }

                ShowBattleLog("battleLoseContinue");
            }

            return;
        }

        MonoSingleton<UI_Battle>.Inst.UIport_SetRoundStart(0);
    }

    static void connectBattleSelfLoseEnd()
    {
        // Connect mode reports my team's game over and resumes the models. Other modes run
        // battleLoseEnd(false, false).
        if (battleMode == EBattle.Connect)
        {
            // 發送我方投降
            ConnectBattle.sendMyTeamGameOver();
            pauseOff();
        }
        else
        {
            CoroutineManager.StartCoroutineEx(battleLoseEnd(false, false), false);
        }
    }

    public static IEnumerator battleLoseEnd(bool isWin, bool isRun = false)
    {
        // The exhausted panel opens only on a Normal loss with no potion that was not caused by
        // running away.
        if (battleMode == EBattle.Normal &&
            GData.mRoleData.rebornWater < 1u &&  // 無復活水
            isWin == false &&  // 未獲勝
            isRun == false)  // 非逃跑造成
        {
            // 可提示, 復活水不夠用
            TBattleData battleData = new TBattleData();
            // Wave is 1-based. The monster count shown is capped at 5, so a badguy of 7 shows 5.
            battleData = GData.mStorySetting.mBData[(int)MonoSingleton<UI_Battle>.Inst.Wave - 1];

            GData.mHUI.mBattleExhausted.doOpen(battleData.previewMonsterID, Mathf.Min(5, (int)battleData.badguy));
        }

        // Waits until onBattleLose has finished.
        yield return CoroutineManager.StartCoroutineEx(onBattleLose(isWin, isRun));
    }

    #endregion
}

/// <summary> Sound IDs waited on by name. </summary>
public enum EAudio
{
    Battle3 = 3
}

/// <summary> Main kinds of the revive requests. </summary>
public enum EMSG_TYPE : byte
{
    /// <summary>
    /// These are the main type bytes passed to SendMsg and StartWaitServer for the revive requests.
    /// </summary>
    SOCIAL = 2,
    MALL = 14
}

/// <summary> Revive with a revive potion: answered by SODProtocol.NetMsg_002_012. </summary>
public enum EMSG_LOGIN_SOCIAL : byte
{
    REBORN_WATER = 12
}

/// <summary> Revive bought in the store: answered by SODProtocol.NetMsg_014_014 (code 12). </summary>
public enum EMSG_LOGIN_MALL : byte
{
    BATTLE_REBORN = 14
}
