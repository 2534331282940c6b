/*
 * Turns the stage events listed on a component state into queued game commands through AddProc,
 * and keeps the counter array those events read and change. ProcEvtIdx walks the state's event
 * indices and, for each event type, changes counters, toggles components, or queues camera moves,
 * panels, NPC moves and battles. PreProcBackAdv and PreProcWalk put a panel-close or path command
 * ahead of the event's own commands. mNeedBackAdv links them: Avg and Battle set it, and the next
 * PreProcBackAdv call queues CloseAvgPnl once and clears it. The PK methods ask the player through
 * a two-button message box and schedule DoProcEvt again after a short delay.
 */
using UnityEngine;

public partial class GStageAdvMgr : MonoBehaviour
{
    //----- method -----

    void ProcEvtIdx(Com_StageEvtComp procComp, int stateIdx) {
        var tmpEvtIdxAy = procComp.StateAy[stateIdx].blockEvtIdxAy;
        // tmpPos is one buffer reused by every position lookup in the loop. tmpIsMoveView is
        // declared outside the loop, so once a DoTalk sets it, later DoTalk events in the same
        // list also queue the move back.
        var tmpPos = new TPoint(true);
        var tmpIsMoveView = false;
        for (var i = 0; i < tmpEvtIdxAy.Length; ++i) {
            var tmpEvtIdx = tmpEvtIdxAy[i].evtIdx;
            // An event index outside the stage's event array is skipped without any command.
            if (!GFunction.ChkIdxInAyRange(tmpEvtIdx, GStageMgr.mStageStepData.stageEventAy)) { continue; }

            var tmpEvt = GStageMgr.mStageStepData.stageEventAy[tmpEvtIdx];
            var tmpEvtType = (EStageBasicEvtType)tmpEvt.evtType;

            switch (tmpEvtType) {
                case EStageBasicEvtType.AddCounterVal: {
                    AddCounterVal(tmpEvt.praValAy[0], tmpEvt.praValAy[1]);
                    break;
                }
                case EStageBasicEvtType.DelCounterVal: {
                    // Reuses AddCounterVal with the amount negated, so the result is clamped at 0
                    // there. For example, counter 3 minus 5 stores 0.
                    AddCounterVal(tmpEvt.praValAy[0], -tmpEvt.praValAy[1]);
                    break;
                }
                case EStageBasicEvtType.EnableComp: {
                    // Event parameters hold component IDs minus 100. Parameter 2 addresses
                    // component 102, and the GetCompPosByID calls below use the same offset.
                    EnableCompByID(tmpEvt.praValAy[0] + 100, tmpEvt.praValAy[1] != 0);
                    break;
                }
                case EStageBasicEvtType.EnableState: {
                    EnableCompStateByID(tmpEvt.praValAy[0] + 100, tmpEvt.praValAy[1], tmpEvt.praValAy[2] != 0);
                    break;
                }

                // The Go* events act only on an NPC's turn, when an NPC set off the event and
                // mNowNpcIdx is valid in mEvtNpcList. GoPlayer sends that NPC to the player's
                // current position.
                case EStageBasicEvtType.GoPlayer: {
                    if (IsPlayerTurn) { break; }
                    if (mNowTrigType != EStageEvtCmpType.Npc) { break; }
                    if (!GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList)) { break; }
                    PreProcBackAdv();
                    ProcNpcAutoMove(mPlayer.NowPos, mEvtNpcList[mNowNpcIdx]);
                    break;
                }
                case EStageBasicEvtType.GoBox: {
                    if (IsPlayerTurn) { break; }
                    if (mNowTrigType != EStageEvtCmpType.Npc) { break; }
                    if (!GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList)) { break; }
                    PreProcBackAdv();
                    GetCompPosByType(EStageEvtCmpType.RewardBox, ref tmpPos);
                    ProcNpcAutoMove(tmpPos, mEvtNpcList[mNowNpcIdx]);
                    break;
                }
                case EStageBasicEvtType.GoComp: {
                    if (IsPlayerTurn) { break; }
                    if (mNowTrigType != EStageEvtCmpType.Npc) { break; }
                    if (!GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList)) { break; }
                    PreProcBackAdv();
                    GetCompPosByID(tmpEvt.praValAy[0] + 100, ref tmpPos);
                    ProcNpcAutoMove(tmpPos, mEvtNpcList[mNowNpcIdx]);
                    break;
                }
                case EStageBasicEvtType.NpcTakeBox: {
                    PreProcBackAdv();
                    PreProcWalk(false);
                    AddProc(EStageGameCmd.NpcTakeBox, tmpEvt.praValAy[0], 0);
                    break;
                }

                // Avg does not close an earlier panel itself. It opens its panel and sets
                // mNeedBackAdv, so the next event that calls PreProcBackAdv closes it first.
                case EStageBasicEvtType.Avg: {
                    PreProcWalk(false);
                    AddProc(EStageGameCmd.OpenAvgPnl, tmpEvt.praValAy[0], 0);
                    mNeedBackAdv = true;
                    break;
                }
                case EStageBasicEvtType.RndTalkA:
                case EStageBasicEvtType.RndTalkB: {
                    PreProcBackAdv();
                    break;
                }
                case EStageBasicEvtType.DoTalk: {
                    PreProcBackAdv();
                    // Talker 0 on an NPC's turn centres the view on the player. Otherwise the view
                    // moves to the talker's component, unless the talker equals mNowNpcIdx or its
                    // component is not found. For example, with talker 3 and mNowNpcIdx 1, the
                    // view moves to component 103, the talk panel opens, and the view returns to
                    // mStageMap.ViewPos.
                    if (tmpEvt.praValAy[0] == 0 && !IsPlayerTurn) {
                        AddProc(EStageGameCmd.MoveMapView, (int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY);
                        tmpIsMoveView = true;
                    } else if (tmpEvt.praValAy[0] != mNowNpcIdx && GetCompPosByID(tmpEvt.praValAy[0] + 100, ref tmpPos)) {
                        AddProc(EStageGameCmd.MoveMapView, (int)tmpPos.pX, (int)tmpPos.pY);
                        tmpIsMoveView = true;
                    }
                    AddProc(EStageGameCmd.OpenTalkPnl, tmpEvt.praValAy[0], tmpEvt.praValAy[1]);
                    if (tmpIsMoveView) {
                        AddProc(EStageGameCmd.MoveMapView, (int)mStageMap.ViewPos.pX, (int)mStageMap.ViewPos.pY);
                    }
                    break;
                }

                case EStageBasicEvtType.ShowComp: {
                    PreProcBackAdv();
                    // If the component is not found, nothing is queued apart from a possible
                    // CloseAvgPnl.
                    if (!GetCompPosByID(tmpEvt.praValAy[0] + 100, ref tmpPos)) { break; }
                    AddProc(EStageGameCmd.MoveMapView, (int)tmpPos.pX, (int)tmpPos.pY);
                    AddProc(EStageGameCmd.ShowCompEff, tmpEvt.praValAy[0], tmpEvt.praValAy[1]);
                    AddProc(EStageGameCmd.MoveMapView, (int)mStageMap.ViewPos.pX, (int)mStageMap.ViewPos.pY);
                    break;
                }
                case EStageBasicEvtType.DoAni: {
                    if (mNowTrigType != EStageEvtCmpType.Npc) { break; }
                    if (!GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList)) { break; }
                    PreProcBackAdv();
                    AddProc(EStageGameCmd.NpcDoAni, tmpEvt.praValAy[0], tmpEvt.praValAy[1]);
                    break;
                }

                case EStageBasicEvtType.Battle: {
                    // Battle queues its path with the walk effect, then the battle start and a
                    // wait. Setting mNeedBackAdv makes the next PreProcBackAdv call queue
                    // CloseAvgPnl.
                    mPlayerTrigStop = true;
                    PreProcWalk(true);
                    AddProc(EStageGameCmd.StartBattle, tmpEvt.praValAy[0], 0);
                    AddProc(EStageGameCmd.WaitBattle, 0, 0);
                    mNeedBackAdv = true;
                    break;
                }
                // Stage success and fail queue nothing in this method.
                case EStageBasicEvtType.StageSuccess:
                case EStageBasicEvtType.StageFail: {
                    break;
                }

                case EStageBasicEvtType.GetCommItem: {
                    PreProcBackAdv();
                    // GetCommItem passes the event's own index along with its four parameters.
                    AddProc(EStageGameCmd.GetCommItem, tmpEvtIdx, 0, tmpEvt.praValAy[0], tmpEvt.praValAy[1], tmpEvt.praValAy[2], tmpEvt.praValAy[3]);
                    break;
                }
            }
        }
    }

    void PreProcWalk(bool isPlayNpcEff=false) {
        // Nothing is queued while the map is hidden. The walk effect is added only when
        // isPlayNpcEff is true, at the same target as the path.
        if (!mStageMap.Visible) { return; }
        if (IsPlayerTurn) {
            AddProc(EStageGameCmd.MapPathPlayer, (int)mPlayer.TargetPos.pX, (int)mPlayer.TargetPos.pY);
            if (!isPlayNpcEff) { return; }
            AddProc(EStageGameCmd.PlayWalkEff, (int)mPlayer.TargetPos.pX, (int)mPlayer.TargetPos.pY);
        } else {
            // On an NPC's turn the current NPC's target is used, and nothing is queued if its
            // index is invalid.
            if (!GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList)) { return; }
            AddProc(EStageGameCmd.MapPathNpc, (int)mEvtNpcList[mNowNpcIdx].TargetPos.pX, (int)mEvtNpcList[mNowNpcIdx].TargetPos.pY);
            if (!isPlayNpcEff) { return; }
            AddProc(EStageGameCmd.PlayWalkEff, (int)mEvtNpcList[mNowNpcIdx].TargetPos.pX, (int)mEvtNpcList[mNowNpcIdx].TargetPos.pY);
        }
    }

    void PreProcBackAdv() {
        if (mNeedBackAdv) {
            AddProc(EStageGameCmd.CloseAvgPnl, 0, 0);
            mNeedBackAdv = false;
        }
    }

    void ClearProcEvtList() {
        // The list and its cursor are reset together, so processing starts again at entry 0.
        mProcEvtList.Clear();
        mNowProcEvtIdx = 0;
    }

    bool ChkCounter(int chkIdx, int chkType, int chkVal) {
        // The counters live on the component stored under GLOBAL_EVT_KEY. An index out of
        // range counts as a failed check.
        if (!GFunction.ChkIdxInAyRange(chkIdx, mEvtCompDic[GLOBAL_EVT_KEY].mCounterValAy)) { return false; }
        var tmpVal = mEvtCompDic[GLOBAL_EVT_KEY].mCounterValAy[chkIdx];

        var tmpType = (ECounterChkType)chkType;
        switch (tmpType) {
            case ECounterChkType.Equal: { return tmpVal == chkVal; }
            case ECounterChkType.Greater: { return tmpVal > chkVal; }
            case ECounterChkType.GreaterEqual: { return tmpVal >= chkVal; }
            case ECounterChkType.Less: { return tmpVal < chkVal; }
            case ECounterChkType.LessEqual: { return tmpVal <= chkVal; }
            case ECounterChkType.NotEqual: { return tmpVal != chkVal; }
        }
        // An unknown check type also counts as a failed check.
        return false;
    }

    void AddCounterVal(int chkIdx, int addVal) {
        if (!GFunction.ChkIdxInAyRange(chkIdx, mEvtCompDic[GLOBAL_EVT_KEY].mCounterValAy)) { return; }

        // The sum is worked in int so that a negative result clamps to 0 before narrowing. For
        // example, 2 + (-5) = -3 stores 0.
        int tmpVal = mEvtCompDic[GLOBAL_EVT_KEY].mCounterValAy[chkIdx];
        tmpVal += addVal;
        if (tmpVal < 0) {
            mEvtCompDic[GLOBAL_EVT_KEY].mCounterValAy[chkIdx] = 0;
        } else {
            mEvtCompDic[GLOBAL_EVT_KEY].mCounterValAy[chkIdx] = (ushort)tmpVal;
        }
    }


    void DelayDoProcEvt() {
        // MonoBehaviour.Invoke finds DoProcEvt by its name string after 0.1 seconds, so renaming
        // that method stops this call from working without a compile error.
        Invoke("DoProcEvt", 0.1f);
    }


    void DoPlayerPKAsk() {
        UI_MsgBox.Inst.ShowTwoBtnMsg(10030, SurePlayerPK, CancelPlayerPK, true);
    }
    void SurePlayerPK(params int[] praAy) {
        // The player's current map position is narrowed to bytes before it is sent.
        GStageMgr.SendPlayerPK((byte)(int)mPlayer.NowPos.pX, (byte)(int)mPlayer.NowPos.pY);
    }
    void CancelPlayerPK(params int[] praAy) {
        // Cancelling moves mNowProcEvtIdx past the PK step before processing is rescheduled.
        // PlayerPKResult reschedules without advancing the index.
        mNowProcEvtIdx++;
        DelayDoProcEvt();
    }
    void PlayerPKResult(params int[] praAy) {
        DelayDoProcEvt();
    }

}
