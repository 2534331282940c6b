/*
 * Runs one stage of play as a queue of steps built from the current step data: story, battle,
 * battle result, post-battle story, then either an exploration map or the stage end and all-clear
 * reward. Each entry point (EnterStage, the saved-stage prompt handlers) fills the shared static
 * stage fields, and DoProc/DoProcEvt then runs one queued step at a time, advancing
 * mNowProcEvtIdx. Battles, stage clears and PK go to the server as packets, and the Receive*
 * handlers feed the replies back into the same static state. Progress is written to a local save
 * file plus player prefs so an unfinished stage can be resumed.
 */
using System;
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GStageMgr
{
    static ObscuredInt mStageID = 0;
    static int mStageStep = 0;
    static uint mStageSN = 0;

    /// <summary>
    /// Cursor into mProcEvtList. It points at the step DoProcEvt runs next, and ClearProcEvtList
    /// resets it to 0.
    /// </summary>
    static int mNowProcEvtIdx = 0;
    static BetterList<TProcEvt> mProcEvtList = new BetterList<TProcEvt>();
    /// <summary>
    /// Set by ReceiveStageResult and read by OpenAllClearUI to decide whether the all-clear reward
    /// screen opens.
    /// </summary>
    static bool mIsGetAllClearReward = false;
    /// <summary>
    /// True only when ProcEnterStage finds a story stage with story stat 0 and story stage ID above
    /// 2. The first story, exploration map or battle load that reads it resets it, so only that one
    /// gets the chapter flag.
    /// </summary>
    static bool mNeedPlayChapter;

    public static TStageStepData mStageStepData;
    public static TStageData mStageData;
    public static int mBattleWinLose = 0;       //戰鬥勝負 0:未結束 / 1:Win / 2:Lose

    public static bool mNowInBattle = false;    //現在是否進入戰鬥流程
    public static bool mNowInAdvMap = false;    //現在是否進入探索圖
    public static bool mIsStageOver = false;    //關卡是否結束
    public static string mNowPKName = string.Empty; //對戰對手名稱
    public static ushort mNowGetPoint = 0;          //拿學習點使用
    public static int mTestMode = -1;               // negative: normal play, the map runs its events and saves

    #region STAGE_PROC
    static void ClearProcEvtList()
    {
        mProcEvtList.Clear();
        mNowProcEvtIdx = 0;
    }

    public GStageMgr() { }
    /// <summary>
    /// Resets the stage ID, the battle result, the resume prefs and the stored battle field. The
    /// step queue is left as it is.
    /// </summary>
    static void ClearStage()
    {
        mStageID = 0;
        mBattleWinLose = 0;

        GPlayerPrefs.UnFinishStageID = 0;
        GPlayerPrefs.UnFinishStageSN = 0;

        BattleMemory.deleteBattleFieldAndFriend();
    }

    /// <summary>
    /// Closes the main menu UI, sets the battlefield terrain, and rebuilds the step queue from
    /// entry 0 of mainEvtCompAy. In that entry, praValAy[0], [1] and [2] hold the story, the battle
    /// and the post-battle story, and a 0 skips that slot.
    /// </summary>
    static void ProcEnterStage()
    {
        TProcEvt procEvt;

        //關閉主菜單的前臺
        UISingleton<UI_ExploreSetting>.CloseAndDestroy();
        UISingleton<UI_Map_M>.CloseAndDestroy();
        UISingleton<UI_MainBottom>.CloseAndDestroy();
        UISingleton<UI_MainTop>.CloseAndDestroy();
        UISingleton<UI_CommonUI>.CloseAndDestroy();
        UISingleton<UI_CharacterInfomation>.CloseAndDestroy();
        UISingleton<UI_Home>.CloseAndDestroy();

        BattleSys.setBattleField(mStageStepData.terrianType, true);

        mNeedPlayChapter = GFunction.ChkStoryStage((int)mStageID)
            && (byte)GData.mNowStoryStageStat == 0
            && (int)GData.mNowStoryStageID > 2;

        ClearProcEvtList();

        procEvt = new TProcEvt(true);

        //劇情
        if (mStageStepData.mainEvtCompAy[0].praValAy[0] != 0)
        {
            // Example: praValAy {0, 12, 0} with advMapID 0 queues only battle 12 (type 3), its
            // result (4), the stage end (6) and the all-clear reward (1).
            procEvt.procType = 2;
            procEvt.procPra1 = mStageStepData.mainEvtCompAy[0].praValAy[0];
            mProcEvtList.Add(procEvt);
        }

        //戰鬥與戰鬥結果
        if (mStageStepData.mainEvtCompAy[0].praValAy[1] != 0)
        {
            // The result step (type 4) always follows a battle, so DoProcEvt can stop the queue on
            // a loss.
            procEvt.procType = 3;
            procEvt.procPra1 = mStageStepData.mainEvtCompAy[0].praValAy[1];
            mProcEvtList.Add(procEvt);

            procEvt.procType = 4;
            procEvt.procPra1 = 0;
            mProcEvtList.Add(procEvt);
        }

        //戰鬥後劇情
        if (mStageStepData.mainEvtCompAy[0].praValAy[2] != 0)
        {
            procEvt.procType = 2;
            procEvt.procPra1 = mStageStepData.mainEvtCompAy[0].praValAy[2];
            mProcEvtList.Add(procEvt);
        }

        // A stage with an exploration map ends inside that map, so the stage-end and reward steps
        // are queued only when there is none.
        if (mStageStepData.advMapID != 0)
        {
            //推送adv地圖與背景
            procEvt.procType = 5;
            procEvt.procPra1 = mStageStepData.advMapID;
            procEvt.procPra2 = mStageStepData.advBgID;
            mProcEvtList.Add(procEvt);
        }
        else
        {
            //關卡結束
            procEvt.procType = 6;
            procEvt.procPra1 = 0;
            mProcEvtList.Add(procEvt);

            //全破獎勵
            procEvt.procType = 1;
            procEvt.procPra1 = 0;
            mProcEvtList.Add(procEvt);
        }
    }
    #endregion

    #region PROC_EVENT_LIST
    /// <summary>
    /// Runs the step at mNowProcEvtIdx and moves the cursor on; an index outside the list does
    /// nothing. Steps that start coroutines or send messages return at once, and the next step runs
    /// when DoProc is called again.
    /// </summary>
    static void DoProcEvt()
    {
        if (!GFunction.ChkIdxInBetterList<TProcEvt>(mNowProcEvtIdx, mProcEvtList))
            return;

        TProcEvt procEvt = mProcEvtList[mNowProcEvtIdx];
        int procPra1 = procEvt.procPra1;
        int procPra2 = procEvt.procPra2;

        switch (procEvt.procType)
        {
            case 1: //全破獎勵
                if (!OpenAllClearUI())
                    CoroutineManager.StartCoroutineEx(OpenMapM(true), false);
                break;
            case 2: //劇情
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_AvgMode>.Inst.PlayAvg((ushort)procPra1, EAvgType.StageStory, mNeedPlayChapter), false);
                mNeedPlayChapter = false;
                break;
            case 3: //戰鬥
                SendBattleStart((ushort)procPra1);
                break;
            // A lost battle (2) opens the map and stops the queue. Otherwise it advances and runs
            // the next step straight away. It returns so the shared increment below does not skip
            // a step.
            case 4: //戰鬥結果
                if (mBattleWinLose == 2)
                {
                    CoroutineManager.StartCoroutineEx(OpenMapM(true), false);
                    break;
                }
                mNowProcEvtIdx++;
                DoProcEvt();
                return;
            case 5: //探索圖
                CoroutineManager.StartCoroutineEx(GStageAdvMgr.mInst.LoadAdv(procPra1, procPra2, mNeedPlayChapter), false);
                mNeedPlayChapter = false;
                break;
            case 6: //關卡結束
                QuickLoadingEff.LoadingEnd();
                if (mStageStepData.advMapID != 0)
                    GStageAdvMgr.mInst.ShowMap(true, false);
                SendStageClear();
                break;
        }

        // After a battle step (3), this leaves the cursor on its result step (4) for the next
        // DoProc call.
        mNowProcEvtIdx++;
    }
    #endregion

    #region REWARD_EXP
    /// <summary>
    /// Scales a resource quota by the level's resourceUp percent, rounded down. Example: 7 with
    /// resourceUp 15 gives floor(7 * 115 / 100) = floor(8.05) = 8.
    /// </summary>
    static int GetRealResMaxBonus(int resNum)
    {
        TPlayerLvData uLoadCost = GFunction.GetPlayerUpperLimitData(GData.mRoleData.roleLV);
        return Mathf.FloorToInt((float)resNum * (uLoadCost.resourceUp + 100f) / 100f);
    }
    #endregion

    #region FILE_OPERATE
    /// <summary>
    /// Writes the resume file and prefs. The header order (player ID, stage ID, step, serial
    /// number, friend card ID, state byte, event count, events) must match what ReadStageData reads
    /// back.
    /// </summary>
    static void SaveStageData()
    {
        bool isSaveProcList = false;
        PacketData rdata = new PacketData();

        rdata.Push(GData.mPlayerLoginInfo.playerID);
        rdata.Push(mStageData.stageID);
        rdata.Push(mStageStep);
        rdata.Push(mStageSN);
        rdata.Push(GData.mTeamUseFriendCardID);

        // Start is kept only when neither the exploration map nor a non-empty step queue applies.
        EStageSaveState tpState = EStageSaveState.Start;
        if (mNowInAdvMap)
        {
            if (mBattleWinLose != 0)
                tpState = EStageSaveState.AdvMapBattleEnd;
            else if (mNowInBattle && (int)BattleSys.battleMode == 0)
                tpState = EStageSaveState.AdvMapBattle;
            else
                tpState = EStageSaveState.AdvMap;
        }
        else if (mProcEvtList.Count > 0)
        {
            isSaveProcList = true;
            tpState = EStageSaveState.ProcList;

            // After a lost queued battle, the resume marker is cleared and nothing is written.
            if (mBattleWinLose == 2)
            {
                GPlayerPrefs.UnFinishStageID = 0;
                return;
            }

            // A battle is saved only when battleMode is 0. Otherwise the method returns without
            // writing the file.
            if (mNowInBattle)
            {
                if ((int)BattleSys.battleMode != 0)
                    return;
                tpState = EStageSaveState.Battle;
            }
        }

        rdata.Push((byte)tpState);

        if (isSaveProcList)
        {
            // Saves the steps from the cursor on. When the cursor is at or past the end, only the
            // last step is saved. Example: Count 3, index 3 gives startIdx 2 and saveCount 1, and
            // the loop writes exactly one step.
            int saveCount = mProcEvtList.Count - mNowProcEvtIdx;
            int startIdx = mNowProcEvtIdx;
            if (saveCount <= 0)
            {
                startIdx = mProcEvtList.Count - 1;
                saveCount = 1;
            }

            rdata.Push((ushort)saveCount);
            for (int i = startIdx; i < mProcEvtList.Count; i++)
            {
                rdata.Push(mProcEvtList[i].procType);
                rdata.Push(mProcEvtList[i].procPra1);
                rdata.Push(mProcEvtList[i].procPra2);
                rdata.Push(mProcEvtList[i].itemData);
            }
        }
        else
        {
            rdata.Push((ushort)0);
        }

        // The exploration map states also have the map manager store its own state.
        switch (tpState)
        {
            case EStageSaveState.AdvMap:
            case EStageSaveState.AdvMapBattle:
            case EStageSaveState.AdvMapBattleEnd:
                GStageAdvMgr.mInst.SaveStageAdv(tpState);
                break;
        }

        // The prefs are written after the file, and ReadStageData accepts the file only if its
        // header matches these three values.
        rdata.SaveToFile(RMSGlobal.GetDLFileSavePath("FightFileState.sav"), true);
        GPlayerPrefs.UnFinishStageID = mStageData.stageID;
        GPlayerPrefs.UnFinishStageStep = mStageStep;
        GPlayerPrefs.UnFinishStageSN = mStageSN;
    }

    /// <summary>
    /// Restores a stage from the resume file and returns false when it cannot be resumed. The file
    /// must belong to the logged-in player and name a valid stage, and its stage ID, step (at least
    /// 0) and serial number (non-zero) must equal the saved prefs.
    /// </summary>
    static bool ReadStageData()
    {
        PacketData rdata = new PacketData();
        rdata.ReadFromFile(RMSGlobal.GetDLFileSavePath("FightFileState.sav"), true);

        uint playerID = rdata.Get<uint>();
        int stageID = rdata.Get<int>();
        int stageStep = rdata.Get<int>();
        uint stageSN = rdata.Get<uint>();

        if (playerID != GData.mPlayerLoginInfo.playerID)
            return false;
        if (!GFunction.ChkStageID(stageID))
            return false;
        if (stageID != GPlayerPrefs.UnFinishStageID)
            return false;
        if (stageStep < 0 || stageStep != GPlayerPrefs.UnFinishStageStep)
            return false;
        if (stageSN == 0 || stageSN != GPlayerPrefs.UnFinishStageSN)
            return false;

        // The resume marker is cleared once validation passes, before any restoring, so a later
        // failure does not offer the same save again.
        GPlayerPrefs.UnFinishStageID = 0;
        mStageSN = stageSN;
        GData.mTeamUseFriendCardID = rdata.Get<ushort>();
        EStageSaveState tpState = (EStageSaveState)rdata.Get<byte>();
        BattleMemory.loadBattleFieldAndFriend();
        ClearProcEvtList();

        // ClearProcEvtList set the cursor to 0, so the restored steps run from their first entry.
        int evtCount = rdata.Get<ushort>();
        for (int i = 0; i < evtCount; i++)
        {
            TProcEvt procEvt = new TProcEvt(true);
            procEvt.procType = rdata.Get<int>();
            procEvt.procPra1 = rdata.Get<int>();
            procEvt.procPra2 = rdata.Get<int>();
            procEvt.itemData = rdata.Get<TCommItemData>(procEvt.itemData, false);
            mProcEvtList.Add(procEvt);
        }

        switch (tpState)
        {
            // A saved battle is restarted only if battle memory still holds a normal battle.
            case EStageSaveState.Battle:
                if (!BattleMemory.isSaveBattle(EBattle.Normal))
                    return false;
                mNowInBattle = true;
                BattleSys.BattleSysStart();
                BattleSys.SetBattleRestart();
                CoroutineManager.StartCoroutineEx(BattleSys.LoadBattle(false), false);
                return true;
            case EStageSaveState.AdvMap:
            case EStageSaveState.AdvMapBattle:
            case EStageSaveState.AdvMapBattleEnd:
                return GStageAdvMgr.mInst.ReadStageAdv();
            case EStageSaveState.Start:
                ProcEnterStage();
                DoProcEvt();
                return true;
            default:
                // For a saved step queue, the battle result is set to win first, so a restored
                // result step (4) carries on rather than ending the stage.
                if (mProcEvtList.Count > 0)
                {
                    mBattleWinLose = 1;
                    DoProcEvt();
                }
                return true;
        }
    }
    #endregion

    #region UI_CONTROLLER
    /// <summary>
    /// Abandons the stage: clears its state and resume marker and returns to the map. Its arguments
    /// are not read.
    /// </summary>
    static void ErrorBack(params int[] praAy)
    {
        ClearStage();
        GPlayerPrefs.UnFinishStageID = 0;
        CoroutineManager.StartCoroutineEx(OpenMapM(true), false);
    }
    #endregion

    #region BATTLE_CONTROL
    /// <summary>
    /// Marks the battle lost and continues the flow. Without an exploration map, the cursor is
    /// already on the result step, which then opens the map.
    /// </summary>
    static void SendBattleFail()
    {
        MonoSingleton<UI_Battle>.DestroyInst();
        SetBattleWin(false);
        DoProc();
    }
    #endregion

    #region MSGBOX_CONTROL
    /// <summary>
    /// Resumes the stage recorded in prefs. The true flag makes EnterStage restore from the file
    /// instead of building a new queue.
    /// </summary>
    static void EnterSavedStage(params int[] unUsed)
    {
        EnterStage(GPlayerPrefs.UnFinishStageID, GPlayerPrefs.UnFinishStageSN, true, GPlayerPrefs.UnFinishStageStep);
    }

    /// <summary>
    /// Drops the saved stage by clearing its marker, then opens the home page.
    /// </summary>
    static void GiveUpSavedStage(params int[] unUsed)
    {
        GPlayerPrefs.UnFinishStageID = 0;
        UI_MainBottom mInst = MonoSingleton<UI_MainBottom>.Inst;
        mInst.openLvAPage(EPage.Home, () => MonoSingleton<UI_Home>.Inst.Show(true), UISingleton<UI_Home>.CloseAndDestroy, GFunction.GetHometownNameByStageClear(), true, 1);
    }
    #endregion

    #region IMPORTANT
    /// <summary>
    /// Single continue point for finished steps: the exploration map manager takes over when a map
    /// is loaded, otherwise the next queued step runs.
    /// </summary>
    public static void DoProc()
    {
        if (GStageAdvMgr.mInst.HasAdvMap)
            GStageAdvMgr.mInst.DoProc();
        else
            DoProcEvt();
    }

    /// <summary>
    /// Checks the stage and picks its step. A negative forceStep uses the stored stage state, and
    /// any negative state, missing stage data or out-of-range step shows an error box that leads to
    /// ErrorBack.
    /// </summary>
    public static void EnterStage(int stageID, uint stageSN, bool isReEnter = false, int forceStep = -1)
    {
        int nowStageState = 0;

        mIsStageOver = false;

        if (!GFunction.ChkStageID(stageID))
            return;

        if (forceStep >= 0)
            nowStageState = forceStep;
        else
            nowStageState = GFunction.GetStageState(stageID);

        if (nowStageState < 0)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg("StageMgrEnterStageError", ErrorBack);
            return;
        }

        mStageID = stageID;
        mStageStep = nowStageState;
        mStageSN = stageSN;
        mStageData = GFunction.GetStageData((int)mStageID);

        if (mStageData.stageID <= 0)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg("StageMgrEnterStageError", ErrorBack);
            return;
        }

        // A stage never cleared always plays step 0, whatever the step value. Later steps are used
        // only after at least one clear.
        if (mStageData.clearTimes <= 0)
        {
            mStageStepData = mStageData.stageStepDataAy[0];
        }
        else
        {
            if (!GFunction.ChkIdxInAyRange<TStageStepData>(mStageStep, mStageData.stageStepDataAy))
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg("StageMgrEnterStageError", ErrorBack);
                return;
            }
            mStageStepData = mStageData.stageStepDataAy[mStageStep];
        }

        // The map resource amounts are set from the quotas, scaled by level, before the map loads
        // or a saved map is read.
        if (mStageStepData.advMapID != 0)
        {
            GStageAdvMgr.mInst.SetResNow(0, GetResMaxBonus(0));
            GStageAdvMgr.mInst.SetResNow(1, GetResMaxBonus(1));
            GStageAdvMgr.mInst.SetMoveCost(0, mStageStepData.mapMoveCostAy[0]);
            GStageAdvMgr.mInst.SetMoveCost(1, mStageStepData.mapMoveCostAy[1]);
        }

        // On re-entry a failed restore abandons the stage; a fresh entry builds the queue and runs
        // its first step.
        if (isReEnter)
        {
            if (!ReadStageData())
                ErrorBack();
        }
        else
        {
            ProcEnterStage();
            DoProcEvt();
        }
    }

    public static void AskLoadSavedStage()
    {
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(10069, EnterSavedStage, GiveUpSavedStage, true);
    }

    /// <summary>
    /// Checks once per frame and waits until the AP animation on the top bar ends, then plays a
    /// sound and enters the stage.
    /// </summary>
    public static IEnumerator WaitAPAndEnterStage(int stageID, uint stageSN)
    {
        while (MonoSingleton<UI_MainTop>.Inst.isAPAction)
        {
            yield return null;
        }

        MonoSingleton<AudioSys>.Inst.PlaySound(5);
        EnterStage(stageID, stageSN, false);
    }

    /// <summary>
    /// Ends any loading effect and may prompt to add the chosen helper as a friend, then waits
    /// while the friend UI is visible.
    /// </summary>
    public static IEnumerator WaitAddFriend()
    {
        ushort partnerID = 0;
        byte partnerStar = 0;
        ushort partnerLv = 0;

        GFunction.GetStagePartner((int)GStageMgr.mStageID, ref partnerID, ref partnerStar, ref partnerLv);

        if (QuickLoadingEff.NowIsLoading)
        {
            QuickLoadingEff.LoadingEnd();
        }

        // The prompt appears only for a chosen helper who is not yet a friend and only when the
        // stage has no partner of its own.
        if (UI_ExploreSetting.mChooseFriendId > 0u
            && !GFunction.ChkIsFriend(UI_ExploreSetting.mChooseFriendId)
            && partnerID == 0)
        {
            MonoSingleton<UI_Friend>.Inst.OpenFriend(UI_Friend.EFriendPage.ADD_PARNTER, UI_ExploreSetting.mChooseFriendId, 10, 100, false);
        }

        // One frame passes before the visibility check so the friend UI has a chance to open.
        yield return null;

        while (UISingleton<UI_Friend>.ExistAndVisible)
        {
            yield return null;
        }
    }

    /// <summary>
    /// A win stores 1 and a loss stores 2; either way the battle flag is cleared.
    /// </summary>
    public static void SetBattleWin(bool isWin)
    {
        switch ((uint)(isWin ? 0:1))
        {
            case 1:mBattleWinLose = 2; break;
            default: mBattleWinLose = 1; break;
        }

        mNowInBattle = false;
    }

    public static void ClearBattleWin()
    {
        mBattleWinLose = 0;
    }

    /// <summary>
    /// Reports the clear with the stage ID and serial number, plus any items gathered on the
    /// exploration map, and starts waiting for the server reply.
    /// </summary>
    public static void SendStageClear()
    {
        PacketData rdata = new PacketData();
        int sendNum = 0;

        rdata.Push((uint)(int)mStageID);
        rdata.Push(mStageSN);

        if (GStageAdvMgr.mInst.HasAdvMap)
        {
            sendNum = GStageAdvMgr.mInst.PushItemGotMsg(rdata);
        }

        rdata.SendMsg(7, 9);
        GData.mSODSocket.StartWaitServer(7, 9, rdata, null);

        if (UISingleton<UI_Explore>.ExistAndVisible)
        {
            MonoSingleton<UI_Explore>.Inst.EnableUpdate = false;
            MonoSingleton<UI_Explore>.Inst.Lock();
        }

        // The clear music plays only when there is something to show: gathered items, step rewards
        // or an exploration map.
        if (sendNum > 0 || mStageStepData.stepRewardAy.Length > 0 || mStageStepData.advMapID > 0)
        {
            MonoSingleton<AudioSys>.Inst.PlayMusic(23);
        }
    }

    /// <summary>
    /// The stage is saved before the request goes out, so a resume returns to the state before this
    /// battle. SendBattleFail is handed to the wait as its callback.
    /// </summary>
    public static void SendBattleStart(ushort battleID)
    {
        ChkSaveStage();
        PacketData rdata = new PacketData();
        rdata.Push(battleID);
        rdata.Push((byte)2);
        rdata.Push((uint)(int)mStageID);
        GStageAdvMgr.mInst.PushBuffMsg(rdata);
        rdata.SendMsg(7, 10);
        GData.mSODSocket.StartWaitServer(7, 10, rdata, new Action(SendBattleFail));
    }

    /// <summary>
    /// Sends a player PK request with the stage ID, a map position and the current buffs.
    /// </summary>
    public static void SendPlayerPK(byte posX, byte posY)
    {
        PacketData rdata = new PacketData();
        rdata.Push((uint)(int)mStageID);
        rdata.Push(posX);
        rdata.Push(posY);
        GStageAdvMgr.mInst.PushBuffMsg(rdata);

        rdata.SendMsg(8, 12);
        GData.mSODSocket.StartWaitServer(8, 12, rdata, null);
    }

    /// <summary>
    /// Takes the stage data and the step data of the stage being played.
    /// </summary>
    public static IEnumerator LoadChapMasterInfo()
    {
        // When mStageStep is out of range, mStageStepData is left unchanged.
        mStageData = GFunction.GetStageData((int)mStageID);
        if (GFunction.ChkIdxInAyRange<TStageStepData>(mStageStep, mStageData.stageStepDataAy))
            mStageStepData = mStageData.stageStepDataAy[mStageStep];
        yield break;
    }

    /// <summary>
    /// Closes the stage view and returns to the home page or the stage map. ClearStage runs last
    /// because OpenMap still reads mStageID.
    /// </summary>
    public static IEnumerator OpenMapM(bool isOpen = true)
    {
        // On this tutorial step, only the stage is cleared and no page is opened.
        if (UI_NoviceTeaching.CheckNovice(201, 20))
        {
            ClearStage();
            yield break;
        }

        // The friend prompt is skipped after a loss and when isOpen is false.
        if (mBattleWinLose < 2 && isOpen)
        {
            yield return WaitAddFriend();
        }

        // With no open level-A pages, the home page is opened; otherwise the map for this stage is
        // shown.
        if (UI_MainBottom.nowLvAPageCount == 0)
        {
            UI_MainBottom mInst = MonoSingleton<UI_MainBottom>.Inst;
            mInst.openLvAPage(EPage.Home, () => MonoSingleton<UI_Home>.Inst.Show(true), UISingleton<UI_Home>.CloseAndDestroy, GFunction.GetHometownNameByStageClear(), true, 1);
        }
        else
        {
            MonoSingleton<UI_Map_M>.Inst.OpenMap((int)mStageID);
        }

        ClearStage();
    }
    #endregion

    #region USER_INTERFACE_IMPLEMENTS

    public static void OpenClearUI()
    {
        MonoSingleton<UI_BattleFinish>.Inst.OpenStageClearFinishUI();
    }

    /// <summary>
    /// Returns true when an all-clear reward screen was opened. The caller in DoProcEvt opens the
    /// map itself on false.
    /// </summary>
    public static bool OpenAllClearUI()
    {
        bool rtVal = false;
        //All-Clear
        if (mIsGetAllClearReward)
        {
            MonoSingleton<AudioSys>.Inst.PlayMusic(23);
            // A reward with itemKind 10 opens the skill screen; any other kind opens the
            // exploration finish screen.
            switch ((uint)(mStageData.clearReward.itemKind==10?1:0))
            {
                default: MonoSingleton<UI_ExploreFinish>.Inst.OpenExploreFinish(mStageData.clearReward); break;
                case 1: MonoSingleton<UI_SkillGet>.Inst.OpenSkillGet(mStageData.clearReward); break;

            }
            rtVal = true;
        }
        else
        {
            mIsGetAllClearReward = false;
        }
        return rtVal;
    }

    /// <summary>
    /// Handles the server's battle start: the exploration map loads its own battle, otherwise the
    /// battle loads directly with the chapter flag.
    /// </summary>
    public static void ReceiveBattle()
    {
        if (GStageAdvMgr.mInst.HasAdvMap)
        {
            GStageAdvMgr.mInst.ReceiveBattle();
        }
        else
        {
            CoroutineManager.StartCoroutineEx(BattleSys.LoadBattle(mNeedPlayChapter), false);
        }
        mNeedPlayChapter = false;
        mNowInBattle = true;
    }

    /// <summary>
    /// Handles the stage result. The first byte is the clear value, and it decides the all-clear
    /// reward, story progress or free/activity stage stat, the finish UI and mission progress.
    /// </summary>
    public static void ReceiveStageResult(PacketData aMsg)
    {
        int isAllClear;

        mIsStageOver = true;
        isAllClear = aMsg.Get<byte>();

        // Road stages always grant the all-clear reward and update the current map point's stat.
        if (GFunction.ChkRoadStage((int)mStageID))
        {
            byte tMapId = GFunction.GetMapID((int)mStageID);
            ushort nowPointId = GData.mMapDic[tMapId].NowPointId;
            GData.ReNewMapStat(nowPointId, 1);
            mIsGetAllClearReward = true;
        }
        else
        {
            mIsGetAllClearReward = GFunction.ChkGetAllClearRrward((int)mStageID, isAllClear);
        }

        // On a story stage, an all-clear moves on to the next story stage with stat 0; otherwise
        // the received clear value becomes the stat.
        if (GFunction.ChkStoryStage((int)mStageID))
        {
            if (mIsGetAllClearReward)
            {
                GData.mNowStoryStageID++;
                GData.mNowStoryStageStat = (ObscuredByte)(byte)0;

                if (GData.mIsNovice && !UI_NoviceTeaching.CheckNovice(205, 205056))
                {
                    UI_NoviceTeaching.CheckNovice(206, 607);
                }
            }
            else
            {
                GData.mNowStoryStageStat = (ObscuredByte)(byte)isAllClear;
            }
        }
        else if (GFunction.ChkFreeStage((int)mStageID) || GFunction.ChkActivityStage((int)mStageID))
        {
            GData.ReNewStageStat((int)mStageID, (byte)isAllClear);
        }

        MonoSingleton<UI_BattleFinish>.Inst.SetStageClearData(0);

        // Mission progress counts the stage under type 2 with an exploration map and type 1
        // without.
        if (GStageAdvMgr.mInst.HasAdvMap)
        {
            GStageAdvMgr.mInst.StageClear();
            GMissionMgr.UpdateMissionCond(EMissionCond.FinStageType, 2, 1);
        }
        else
        {
            MonoSingleton<UI_BattleFinish>.Inst.SetStageExploreGetItem(null);
            OpenClearUI();
            GMissionMgr.UpdateMissionCond(EMissionCond.FinStageType, 1, 1);
        }

        GMissionMgr.UpdateMissionCond(EMissionCond.FinStageID, (uint)(int)mStageID, 1);
    }

    /// <summary>
    /// 取得最大值 position 為[0,1]
    /// </summary>
    public static int GetResMaxBonus(int resKind)
    {
        int rtVal;

        try
        {
            // Any exception, such as a resKind outside mapMoveQuotaAy, gives 0.
            rtVal = GetRealResMaxBonus(mStageStepData.mapMoveQuotaAy[resKind]);
        }
        catch { rtVal = 0; }

        return rtVal;
    }


    /// <summary>
    /// Saves only when IsNeedSave allows it.
    /// </summary>
    public static void ChkSaveStage()
    {
        if (IsNeedSave)
        {
            SaveStageData();
        }
    }
    #endregion

    public static int StageID
    {
        get { return mStageID; }
    }

    public static bool IsNeedSave
    {
        get
        {
            // No save is needed without a stage, after the stage is over, while story stage ID is
            // 2 or below, or during a loading effect.
            if ((int)mStageID == 0 || mIsStageOver || (int)GData.mNowStoryStageID <= 2)
                return false;

            return !QuickLoadingEff.NowIsLoading;
        }
    }
}
