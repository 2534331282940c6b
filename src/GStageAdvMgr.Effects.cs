/*
 * Runs a stage's scripted event queue (mProcEvtList) one entry at a time and plays the map
 * effects, NPC moves and reward animations those entries start. DoProcEvt reads the entry at
 * mNowProcEvtIdx, starts its action and advances the index. The action's completion callback,
 * usually through DelayDoProcEvt or a by-name Invoke delayed by the effect's length, then runs the
 * next entry. The effect helpers share mNowNpcIdx, mEvtNpcList, mPlayer and mStageMap with the
 * queue. They expect the current NPC index to have been set by a SetNowTrig entry or other code.
 */
using UnityEngine;
using System;
using DG.Tweening;

public partial class GStageAdvMgr : MonoBehaviour
{
    /// <summary>
    /// Handles one queue entry per call. Most cases start an action and break, so the shared
    /// increment at the end points the index at the next entry before a later callback runs. Cases
    /// that return early either advance the index themselves and continue at once, or leave it
    /// unchanged.
    /// </summary>
    void DoProcEvt()
    {
        TProcEvt procEvt;
        string keyStr;

        TPoint targetPos;
        int posX;
        int posY;

        // An index past the end means the queue is finished. The current event component is
        // cleared, the trigger is reset, and control passes to the other side's turn. An
        // mNowNpcIdx of -2 ends the chain with no NPC action.
        if (!GFunction.ChkIdxInBetterList(mNowProcEvtIdx, mProcEvtList))
        {
            RemoveNowEvtComp(-1, -1);
            mNowTrigType = EStageEvtCmpType.None;

            if (IsPlayerTurn)
                StartZombieTurn();
            else if (mNowNpcIdx != -2)
                NextNpcAction();
            return;
        }

        procEvt = mProcEvtList[mNowProcEvtIdx];
        keyStr = string.Empty;
        targetPos = new TPoint(true);
        posX = 0;
        posY = 0;

        switch ((ProcEvtType)procEvt.procType)
        {
            case ProcEvtType.PlayAvg:
            case ProcEvtType.NpcPlayAvg:
                ShowMap(false, true);
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_AvgMode>.Inst.PlayAvg((UInt16)procEvt.procPra1,
                    EAvgType.StageStory, false), false);
                break;
            case ProcEvtType.SelBattleStart:
            case ProcEvtType.NpcBattleStart:
                ShowMap(false, true);
                GStageMgr.SendBattleStart((UInt16)procEvt.procPra1);
                // The second novice check runs only when the first returns false.
                if (GData.mIsNovice && !UI_NoviceTeaching.CheckNovice(Define.ENoviceType.Cloth, 529))
                    UI_NoviceTeaching.CheckNovice(Define.ENoviceType.Cloth, 20504201);
                break;
            case ProcEvtType.BattleLoseChk:
                // A mBattleWinLose of 2 leaves the queue in DoBattleLose without advancing. Any
                // other value skips this entry and continues immediately.
                if (GStageMgr.mBattleWinLose == 2)
                {
                    DoBattleLose();
                    return;
                }
                mNowProcEvtIdx++;
                DelayDoProcEvt();
                return;
            case ProcEvtType.SetClear:
                QuickLoadingEff.LoadingEnd();
                if (HasAdvMap)
                    mInst.ShowMap(true, false);
                GStageMgr.SendStageClear();
                break;
            case ProcEvtType.ReturnToMap:
                mNowProcEvtIdx++;
                ShowMap(true, true);
                return;
            case ProcEvtType.ChanceEvt:
                // Item kind 7 becomes a temporary buff, and only when its first parameter is
                // nonzero. Every other kind is stored as a got item at the player's tile, and the
                // last argument is true only when procPra2 is 0.
                if (7 == procEvt.itemData.itemKind)
                {
                    if (0 != procEvt.itemData.itemPraAy[0])
                    {
                        SetTempBuff(procEvt.itemData.itemPraAy[0], -1);
                        mIsNeedRefreshBuff = true;
                    }
                }
                else
                {
                    AddGotItem((byte)mPlayer.NowPos.pX, (byte)mPlayer.NowPos.pY, procEvt.itemData, -1, -1, (0 == procEvt.procPra2));
                }
                MonoSingleton<UI_Explore>.Inst.OpenChanceEvt(procEvt.procPra1, procEvt.procPra2, procEvt.itemData);
                break;
            case ProcEvtType.PlayerMove:
                PlayerWalkTo(procEvt.procPra1, procEvt.procPra2, DelayDoProcEvt);
                break;
            case ProcEvtType.MainEvt:
                PlayMainEvtEff1();
                break;
            case ProcEvtType.NpcCome:
                PlayNpcEff(procEvt.procPra1, procEvt.procPra2);
                break;
            case ProcEvtType.RewardBox:
                PlayRewardBoxEff();
                break;
            case ProcEvtType.ChanceEff:
                PlayChanceEvtEff();
                break;
            case ProcEvtType.MoveNpcToPlayer:
                // If there is no valid current NPC, the step is skipped rather than stalling the
                // queue.
                if (GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList))
                    mEvtNpcList[mNowNpcIdx].WalkTo(procEvt.procPra1, procEvt.procPra2, DelayDoProcEvt);
                else
                    DelayDoProcEvt();
                break;
            case ProcEvtType.NpcBreakObs:
                PlayNpcBreakObs();
                break;
            case ProcEvtType.MoveToCompPos:
                mStageMap.MoveViewPos(procEvt.procPra1, procEvt.procPra2, DelayDoProcEvt);
                break;
            case ProcEvtType.PlayerTalkEvt:
                // A nonzero procPra1 names a component, looked up with a +100 offset. The same
                // offset is used by the Npc* cases below. With 0, the talk is shown at the
                // player's position.
                if (0 != procEvt.procPra1)
                    GetCompPosByID(procEvt.procPra1 + 100, ref targetPos);
                else
                    targetPos.SetPos(mPlayer.NowPos);

                mStageMap.PlayTalk((int)targetPos.pX, (int)targetPos.pY, procEvt.procPra2);
                break;
            case ProcEvtType.SelSureToStart:
                DoPlayerPKAsk();
                break;
            case ProcEvtType.SelWinLoseComState:
                // Chooses the result message from mBattleWinLose: 1 and 2 format the opponent name
                // and points, 3 uses a fixed string, and anything not 1 to 4 falls to 10034.
                if (GStageMgr.mBattleWinLose == 1)
                {
                    keyStr = GFunction.GetFormatCommStr(10031,
                        new object[] { GStageMgr.mNowPKName, GStageMgr.mNowGetPoint });
                }
                else if (GStageMgr.mBattleWinLose == 2)
                {
                    keyStr = GFunction.GetFormatCommStr(10032,
                        new object[] { GStageMgr.mNowPKName, GStageMgr.mNowGetPoint });
                }
                else if (GStageMgr.mBattleWinLose == 3)
                {
                    keyStr = GFunction.GetCommStr(10033);
                }
                else if (GStageMgr.mBattleWinLose == 4)
                {
                    // Result 4 shows no message. It returns without the shared increment and
                    // resumes through DelayDoProc after 0.3 s.
                    GData.mSearchTeamTimesChk = 1;
                    DelayDoProc(0.3f);
                    return;
                }
                else
                {
                    keyStr = GFunction.GetCommStr(10034);
                }

                // The queue continues only when the message box button calls PlayerPKResult.
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(keyStr, PlayerPKResult);
                ShowMap(true, true);
                break;
            case ProcEvtType.SelCloneReward:
                // The component is found by a key built from its two coordinates. If the entry is
                // missing, the selection UI is skipped and the queue moves on.
                keyStr = GFunction.GetKeyStr(procEvt.procPra1, procEvt.procPra2, 0);

                if (mEvtCompDic.ContainsKey(keyStr))
                    MonoSingleton<UI_Explore>.Inst.OpenSelChanceEvt(mEvtCompDic[keyStr].BlkEvt);
                else
                    DelayDoProcEvt();
                break;
            case ProcEvtType.ShowObsComp:
                mStageMap.ShowObsComp(procEvt.procPra1, procEvt.procPra2);
                mNowProcEvtIdx++;
                DelayDoProcEvt();
                return;
            case ProcEvtType.PlayerGoLastPos:
                PlayerGoLastPos();
                break;
            case ProcEvtType.SetNowTrig:
                mNowTrigType = (EStageEvtCmpType)procEvt.procPra1;

                // An Npc trigger takes its NPC index from procPra2, and any other nonzero type
                // clears it to -1. A type of 0 leaves mNowNpcIdx as it was.
                if (mNowTrigType == EStageEvtCmpType.Npc)
                    mNowNpcIdx = procEvt.procPra2;
                else if (0 != (int)mNowTrigType)
                    mNowNpcIdx = -1;

                mNowProcEvtIdx++;
                DelayDoProcEvt();
                return;
            case ProcEvtType.RemoveTrigComp:
                mNowTrigType = (EStageEvtCmpType)procEvt.procPra1;

                // Npc, MainEvt and 0 triggers remove nothing here. Other types decode procPra2
                // into a tile and remove the component there.
                if (mNowTrigType != EStageEvtCmpType.Npc
                    && mNowTrigType != EStageEvtCmpType.MainEvt
                    && 0 != (int)mNowTrigType)
                {
                    GFunction.GetPosFromNum(procEvt.procPra2, ref posX, ref posY);
                    RemoveNowEvtComp(posX, posY);
                }

                mNowProcEvtIdx++;
                DelayDoProcEvt();
                return;
            case ProcEvtType.NpcPlayEvtTalkAni:
                PlayAni(procEvt.procPra1 + 100, (ESkillAnimation)procEvt.procPra2);
                break;
            case ProcEvtType.NpcShowSelTalk:
                ShowCompByID(procEvt.procPra1 + 100, (0 != procEvt.procPra2), DelayDoProcEvt);
                break;
            case ProcEvtType.NpcAddReward:
                AddGotItem((byte)mPlayer.NowPos.pX, (byte)mPlayer.NowPos.pY, procEvt.itemData, procEvt.procPra1, -1, true);
                // The displayed amount is multiplied by mExploreBonus; for example, a count of 3
                // with a bonus of 2 shows 6. The queue resumes through DoProc when the reward
                // window calls back.
                UI_Reward.SetReward1(procEvt.itemData.itemKind, procEvt.itemData.itemRarity, procEvt.itemData.itemPraAy[0], procEvt.itemData.itemPraAy[1] * mExploreBonus);
                UI_Reward.SetCallBack(DoProc);
                MonoSingleton<UI_Reward>.Inst.Show(true);
                UI_NoviceTeaching.CheckNovice(Define.ENoviceType.Cloth, 525);
                break;
            case ProcEvtType.NpcTakeReward:
                NpcTakeRewardBox(procEvt.procPra1 + 100);
                break;
        }

        // Runs for every case that breaks, including values not listed above.
        mNowProcEvtIdx++;
    }

    /// <summary>
    /// Plays the effect for the next main event at the player's tile. The queue continues when the
    /// effect's reported length has elapsed.
    /// </summary>
    void PlayMainEvtEff1()
    {
        mStageMap.PlayEft((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY,
            GetNextMainEvtKind(), 1, OnPlayMainEvt1EffEnd);
    }

    /// <summary>
    /// Unity's Invoke calls the method named by the GData constant on this component after effTime
    /// seconds.
    /// </summary>
    void OnPlayMainEvt1EffEnd(float effTime)
    {
        Invoke(GData.FUNC_DELAY_DO_PROC_EVT_NAME, effTime);
    }

    void PlayMainEvtEff2()
    {
        MonoSingleton<AudioSys>.Inst.PlaySound(13);

        EffectManager.PlayEft(21, MonoSingleton<UI_Explore>.Inst.mGObj, 0, 0, OnPlayMainEvt2EffEnd);
    }

    void OnPlayMainEvt2EffEnd(float effTime)
    {
        Invoke(GData.FUNC_DELAY_DO_PROC_EVT_NAME, effTime);
    }

    /// <summary>
    /// Stores the target tile, then plays the monster effect variant 0 there.
    /// </summary>
    void PlayNpcEff(int posX, int posY)
    {
        mNpcEffTargetPos.SetPos(posX, posY);

        mStageMap.PlayEft(posX, posY, EStageEvtKind.Monster, 0, OnPlayNpcEffEnd);
    }

    void OnPlayNpcEffEnd(float effTime)
    {
        // A hidden current NPC first walks in through PlayNpcCome, which continues the queue when
        // the walk ends. A visible NPC, or no valid NPC, continues once the effect has finished.
        if (GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList))
        {
            if (mEvtNpcList[mNowNpcIdx].Visible == false)
                PlayNpcCome();
            else
                Invoke(GData.FUNC_DELAY_DO_PROC_EVT_NAME, effTime);
        }
        else
            Invoke(GData.FUNC_DELAY_DO_PROC_EVT_NAME, effTime);
    }

    void PlayNpcCome()
    {
        int targetX;

        TPoint pPos;
        Com_StageEvtChar npc;

        if (!GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList))
        {
            DelayDoProcEvt();
            return;
        }

        pPos = mPlayer.NowPos;
        // The NPC arrives two tiles to one side of the player, kept inside the map: from the left
        // edge always +2, near the right edge always -2, otherwise a random side.
        if ((int)pPos.pX < mStageMap.MapWidth - 2)
        {
            if ((int)pPos.pX > 1)
                targetX = (int)pPos.pX + (GData.mRandomSeed.Next(0, 2) != 0 ? 2 : -2);
            else
                targetX = (int)pPos.pX + 2;
        }
        else
        {
            targetX = (int)pPos.pX - 2;
        }

        // The NPC fades in first and then walks from its own position to targetX. It keeps its own
        // row, not the player's, so with a map width of 10 and the player at x 8 it walks to x 6.
        npc = mEvtNpcList[mNowNpcIdx];
        npc.FadeVisible(true, null);

        npc.WalkTo(targetX, (int)npc.NowPos.pY, (int)npc.NowPos.pX, (int)npc.NowPos.pY, OnNpcComeEnd);
    }

    void OnNpcComeEnd()
    {
        DelayDoProcEvt();
    }

    /// <summary>
    /// Closes the quick-loading overlay before the battle effect plays at the player's tile.
    /// </summary>
    void PlayBattleEff()
    {
        QuickLoadingEff.LoadingEnd();
        mStageMap.PlayEft((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY, EStageEvtKind.Monster, 1, OnPlayBattleEffEnd);
    }

    void OnPlayBattleEffEnd(float effTime)
    {
        // The battle transition starts 1.2 s before the effect ends; for example, an effect of 2.0
        // s triggers it after 0.8 s.
        Invoke(GData.FUNC_DELAY_DO_BATTLE_TRANS, (effTime - 1.2f));
    }

    void LoadBattle()
    {
        CoroutineManager.StartCoroutineEx(BattleSys.LoadBattle(false), false);
    }

    /// <summary>
    /// Variant 1 of the box effect is used when the component at the tile is not visible, and
    /// variant 0 otherwise.
    /// </summary>
    void PlayRewardBoxEff(int posX, int posY)
    {
        byte boxKind = 0;
        if (!IsEvtCompVisible(posX, posY))
            boxKind = 1;

        mStageMap.PlayEft(posX, posY, EStageEvtKind.RewardBox, boxKind, OnPlayRewardBoxEnd);
    }

    /// <summary>
    /// Same as the positioned overload, but uses the player's tile and the current event
    /// component's visibility.
    /// </summary>
    void PlayRewardBoxEff()
    {
        byte boxKind = 0;
        if (!IsNowEvtCompVisible())
            boxKind = 1;

        mStageMap.PlayEft((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY, EStageEvtKind.RewardBox, boxKind, OnPlayRewardBoxEnd);
    }

    /// <summary>
    /// For an effect of 2.5 s, the sound plays at 1.5 s and the queue continues at 2.0 s.
    /// </summary>
    void OnPlayRewardBoxEnd(float effTime)
    {
        // 효과음 재생
        Invoke(GData.FUNC_DELAY_BOX_OPEN_SOUND, (effTime - 1));
        // 다 열리고 연출 하나 이쁘게
        Invoke(GData.FUNC_DELAY_DO_PROC_EVT_NAME, (effTime - 0.5f));
    }

    void PlayBoxOpenSound()
    {
        MonoSingleton<AudioSys>.Inst.PlaySound(8);
    }

    /// <summary>
    /// The chance effect variant comes from praVal2 of the current component's block event,
    /// narrowed to a byte.
    /// </summary>
    void PlayChanceEvtEff()
    {
        TClientBlockEvt blockEvt = GetNowEvtCompBlockEvt();

        mStageMap.PlayEft((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY, EStageEvtKind.Chance, (byte)blockEvt.praVal2, OnPlayChanceEvtEffEnd);
    }

    void OnPlayChanceEvtEffEnd(float effTime)
    {
        Invoke(GData.FUNC_DELAY_DO_PROC_EVT_NAME, effTime);
    }

    /// <summary>
    /// Shows the obstacle at the current NPC's tile, then triggers the delayed break step 0.8 s
    /// later. Without a valid NPC, it continues the queue directly.
    /// </summary>
    void PlayNpcBreakObs()
    {
        if (GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList))
        {
            mStageMap.ShowObsComp((int)mEvtNpcList[mNowNpcIdx].NowPos.pX, (int)mEvtNpcList[mNowNpcIdx].NowPos.pY);
            Invoke(GData.FUNC_DELAY_DO_BREAK_OBJ_EFF, 0.8f);
        }
        else
        {
            DelayDoProcEvt();
        }
    }

    /// <summary>
    /// Unlike PlayNpcBreakObs, this does not check mNowNpcIdx, so it relies on the index still
    /// pointing into mEvtNpcList when called.
    /// </summary>
    void RemoveObs()
    {
        mStageMap.RemoveObsComp((int)mEvtNpcList[mNowNpcIdx].NowPos.pX, (int)mEvtNpcList[mNowNpcIdx].NowPos.pY);
        mEvtNpcList[mNowNpcIdx].mCharCtrl.Play(ESkillAnimation.Attack_1);
        // The queue waits for the attack animation's ActionTime before moving on.
        Invoke(GData.FUNC_DELAY_DO_PROC_EVT_NAME, mEvtNpcList[mNowNpcIdx].mCharCtrl.ActionTime);
    }
}
