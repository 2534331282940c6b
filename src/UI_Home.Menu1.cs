/*
 * Handles the home screen's first menu row. Each OnClickMenu1_N handler switches on the active
 * home scene and checks IsFacilityActive for slot N of that scene. When the check passes, it opens
 * a page through UI_MainBottom with matching open and close callbacks, sends a request, or opens
 * the store, and most page-opening branches also stop the current Live2D voice. OnCodeEnter tracks
 * progress through SECRET_CODE in mSecretCodeProgress, and ReloadRandomL2D chooses the Live2D
 * group and mode for the scene, fixing them when it is given the secret-code group. The remaining
 * methods fill the PvP class panel labels from GData.mPvpData and skip AP purchase and challenge
 * entry while a server wait is pending.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home>
{
    /// <summary>
    /// Primary action of the first menu slot. The three locals let the explore-team branch collect
    /// a blocking reason before it chooses between sending the search and showing a message.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnClickMenu1_0(GameObject iGO)
    {
        bool enableClick = true;
        int msgStr = 0;
        // searchType 0 starts a new search; it becomes 1 when ChkIsStartSearch reports a search
        // already running.
        int searchType = 0;

        switch (GetActiveScene())
        {
            case EHomeScene.ConquerWar:        // 쟁탈전 입장
                // Slot 0 of a facility is gated by IsFacilityActive(scene, 0) == 1; any other
                // return value leaves the click with no effect.
                if (IsFacilityActive(EHomeScene.ConquerWar, 0) == 1)
                {
                    // The first-time tutorial check runs before the voice is stopped and the page
                    // opens.
                    if (GData.mIsInFirstTime)
                        UI_NoviceTeaching.CheckFirstTimeTeach(214, 1402);

                    StopCurrentLive2DVoice();
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CONQUERWAR,
                        OpenFight,
                        CloseFight,
                        string.Empty, true, 1);
                }
                break;
            case EHomeScene.RankWar:           // 랭크전 입장
                // The rank war checks run in order: AP, then team life, then infirmary. Only the
                // first failing check produces a message.
                if (IsFacilityActive(EHomeScene.RankWar, 0) == 1)
                {
                    // AP부족
                    if (GData.mPvpData.classAP <= 0)
                    {
                        // When class AP is zero or negative, the player is offered an AP purchase
                        // instead of entering.
                        classApEmpty();
                    }
                    else if (GFunction.ChkBattleTeamLife(GData.mPvpData.atkTeamIdx, false) != true)
                    {
                        // The attack team failed the life check, so message 80023 is shown and
                        // nothing opens.
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(80023), null);
                    }
                    else if (GFunction.ChkBattleTeamInfirmary(GData.mPvpData.atkTeamIdx, false) == true)
                    {
                        // The challenge page opens only when ChkBattleTeamInfirmary returns true
                        // for the attack team; a false result falls through to message 80032.
                        openChallengePage();
                    }
                    else
                    {
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(80032), null);
                    }
                }
                break;
            // Unlike the other scenes here, explore team entry is not gated by IsFacilityActive. A
            // leader slot holding -1 leads to the team setup through the message box callback.
            case EHomeScene.ExploreTeam:       // 원정대 입장
                // 유효한 유닛 없음
                if (GData.mExploreBattleTeam.charIdx[GData.mExploreBattleTeam.leaderIdx] == -1)
                {
                    // Static battle-setting data is cleared before the message box whose callback
                    // is OpenExploreBattlePage.
                    UI_BattleSetting.ClearStaticData();
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50047, OpenExploreBattlePage);
                }
                else
                {
                    if (!GFunction.ChkExploreBattleTeamLife())
                    {
                        enableClick = false;
                        msgStr = 50068;
                    }

                    // The infirmary scan runs after the life check and overwrites its message. A
                    // team that fails the life check and also has a member in the infirmary gets
                    // 50077, not 50068.
                    for (int i = 0; i < GData.mExploreBattleTeam.charIdx.Length; i++)
                    {
                        if (GFunction.ChkIsInInfirmary(GData.mExploreBattleTeam.charIdx[i]))
                        {
                            enableClick = false;
                            msgStr = 50077;
                            // The first member found in the infirmary ends the scan, because one
                            // is enough to block the search.
                            break;
                        }
                    }

                    if (enableClick)
                    {
                        // 탐색이 이미 시작되어 있나 체크
                        if (GFunction.ChkIsStartSearch())
                            searchType = 1;

                        SendGoSearch(searchType);
                    }
                    else
                    {
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(msgStr, null);
                    }
                }
                break;
            case EHomeScene.BountyMission:        // 임관
                if (IsFacilityActive(EHomeScene.BountyMission, 0) == 1)
                {
                    // mClickConnectBattleBtn records which slot called sendConnectBattleInfo (0
                    // here, 1 in OnClickMenu1_1), and it is set before the send.
                    mClickConnectBattleBtn = 0;
                    sendConnectBattleInfo();
                }
                break;
        }
    }

    /// <summary>
    /// Second slot, which mostly opens the team setting page with scene-specific callbacks. The
    /// infirmary state is refreshed first, whatever the active scene.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnClickMenu1_1(GameObject iGO)
    {
        GFunction.CheckInfirmaryState();

        switch (GetActiveScene())
        {
            case EHomeScene.ConquerWar:        // 쟁탈전 입장
                if (IsFacilityActive(EHomeScene.ConquerWar, 1) == 1)
                {
                    // Static battle-setting data is cleared before each TEAM_SETTING page is
                    // opened.
                    UI_BattleSetting.ClearStaticData();
                    // 팀 설정화면으로 이동
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.TEAM_SETTING,
                        OpenFightBattleSetting,
                        CloseFightBattleSetting,
                        string.Empty, true, 1);
                    StopCurrentLive2DVoice();
                }
                break;
            case EHomeScene.RankWar:           // 랭크전 입장
                if (IsFacilityActive(EHomeScene.RankWar, 1) == 1)
                {
                    // Only the rank war branch of this slot runs the first-time tutorial check.
                    if (GData.mIsInFirstTime)
                        UI_NoviceTeaching.CheckFirstTimeTeach(215, 1504);

                    UI_BattleSetting.ClearStaticData();
                    // 팀 설정화면으로 이동
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.TEAM_SETTING,
                        OpenRankBattleSetting,
                        CloseRankBattleSetting,
                        string.Empty, true, 1);
                    StopCurrentLive2DVoice();
                }
                break;
            case EHomeScene.ExploreTeam:       // 원정대 입장
                if (IsFacilityActive(EHomeScene.ExploreTeam, 1) == 1)
                {
                    UI_BattleSetting.ClearStaticData();
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.TEAM_SETTING,
                        OpenExploreBattleSettingSecond,
                        CloseExploreBattleSettingSecond,
                        string.Empty, true, 1);
                    StopCurrentLive2DVoice();
                }
                break;
            case EHomeScene.BountyMission:        // 임관
                if (IsFacilityActive(EHomeScene.BountyMission, 1) == 1)
                {
                    // Same request as slot 0, distinguished only by the value 1 stored before
                    // sending.
                    mClickConnectBattleBtn = 1;
                    sendConnectBattleInfo();
                }
                break;
        }
    }

    /// <summary>
    /// Third slot, which opens report pages under EPage.STAGE_SELECT; BountyMission has no case, so
    /// the click does nothing there.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnClickMenu1_2(GameObject iGO)
    {
        switch (GetActiveScene())
        {
            case EHomeScene.ConquerWar:        // 쟁탈전 입장
                if (IsFacilityActive(EHomeScene.ConquerWar, 2) == 1)
                {
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.STAGE_SELECT,
                        OpenPvpReportPage3,
                        ClosePvpReportPage3,
                        string.Empty, true, 1);
                    StopCurrentLive2DVoice();
                }
                break;
            case EHomeScene.RankWar:           // 랭크전 입장
                if (IsFacilityActive(EHomeScene.RankWar, 2) == 1)
                {
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.STAGE_SELECT,
                        OpenPvpReportPage1,
                        ClosePvpReportPage1,
                        string.Empty, true, 1);
                    StopCurrentLive2DVoice();
                }
                break;
            case EHomeScene.ExploreTeam:       // 원정대 입장
                if (IsFacilityActive(EHomeScene.ExploreTeam, 2) == 1)
                {
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.STAGE_SELECT,
                        OpenPvpReportPage2Second,
                        ClosePvpReportPage2Second,
                        string.Empty, true, 1);
                    StopCurrentLive2DVoice();
                }
                break;
        }
    }

    /// <summary>
    /// Fourth slot. ConquerWar opens a help page under EPage.STORE, RankWar opens class rewards
    /// under RANKLIST, and ExploreTeam opens the store for the Search entry type without stopping
    /// the voice.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnClickMenu1_3(GameObject iGO)
    {
        switch (GetActiveScene())
        {
            case EHomeScene.ConquerWar:        // 쟁탈전 입장
                if (IsFacilityActive(EHomeScene.ConquerWar, 3) == 1)
                {
                    StopCurrentLive2DVoice();
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.STORE,
                        OpenFightHelp,
                        CloseFightHelp,
                        string.Empty, true, 1);
                }
                break;
            case EHomeScene.RankWar:           // 랭크전 입장
                if (IsFacilityActive(EHomeScene.RankWar, 3) == 1)
                {
                    StopCurrentLive2DVoice();
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.RANKLIST,
                        OpenPvpClassRewards,
                        ClosePvpClass,
                        string.Empty, true, 1);
                }
                break;
            case EHomeScene.ExploreTeam:       // 원정대 입장
                if (IsFacilityActive(EHomeScene.ExploreTeam, 3) == 1)
                {
                    UI_Store.OpenStore(EEntryType.Search, null);
                }
                break;
        }
    }

    /// <summary>
    /// Fifth slot. For ConquerWar it only stops the voice, and RankWar requests the rank board
    /// through UI_PvpClass.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnClickMenu1_4(GameObject iGO)
    {
        switch (GetActiveScene())
        {
            case EHomeScene.ConquerWar:        // 쟁탈전 입장
                if (IsFacilityActive(EHomeScene.ConquerWar, 4) == 1)
                {
                    StopCurrentLive2DVoice();
                }
                break;
            case EHomeScene.RankWar:           // 랭크전 입장
                if (IsFacilityActive(EHomeScene.RankWar, 4) == 1)
                {
                    StopCurrentLive2DVoice();
                    MonoSingleton<UI_PvpClass>.Inst.sendRankBoardInfo();
                }
                break;
            case EHomeScene.ExploreTeam:       // 원정대 입장
                if (IsFacilityActive(EHomeScene.ExploreTeam, 4) == 1)
                {
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.STORE,
                        OpenExploreTeamHelpSecond,
                        CloseExploreTeamHelpSecond,
                        string.Empty, true, 1);
                }
                break;
        }
    }

    /// <summary>
    /// Sixth slot, handled only for ConquerWar and RankWar; other scenes ignore it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnClickMenu1_5(GameObject iGO)
    {
        switch (GetActiveScene())
        {
            case EHomeScene.ConquerWar:        // 쟁탈전 입장
                if (IsFacilityActive(EHomeScene.ConquerWar, 5) == 1)
                {
                    StopCurrentLive2DVoice();
                }
                break;
            case EHomeScene.RankWar:           // 랭크전 입장
                if (IsFacilityActive(EHomeScene.RankWar, 5) == 1)
                {
                    StopCurrentLive2DVoice();
                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.STORE,
                        OpenRankHelp,
                        CloseRankHelp,
                        string.Empty, true, 1);
                }
                break;
        }
    }

    /// <summary>
    /// Matches incoming codes against SECRET_CODE one step at a time. Progress equal to
    /// SECRET_CODE.Length means the whole sequence was entered, and later codes other than 4 leave
    /// it there.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnCodeEnter(byte code)
    {
        // Code 4 clears progress whatever its current value.
        if (code == 4)
        {
            mSecretCodeProgress = 0;
            return;
        }

        // A negative value is clamped so it can safely index SECRET_CODE.
        if (mSecretCodeProgress < 0)
            mSecretCodeProgress = 0;

        if (mSecretCodeProgress < SECRET_CODE.Length)
        {
            if (code == SECRET_CODE[mSecretCodeProgress])   // 현재 필요한 코드와 일치하면
            {
                mSecretCodeProgress++;  // 다음 단계로
            }
            else
            {
                // A mismatch resets progress to 0 without retesting that code as the first
                // element. For example, after two matches, a wrong third code gives 0 even if it
                // equals SECRET_CODE[0].
                mSecretCodeProgress = 0;    // 틀림
            }
        }
    }

    /// <summary>
    /// Opens the chat page. Both callbacks look up UI_Chat on UI_MainBottom's current LvB page and
    /// do nothing if it is absent.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnClickChatBtn()
    {
        // 채팅 페이지를 연다
        MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.CHAT,
            () =>
            {
                // The component is fetched when the callback runs, so it targets whichever LvB
                // page UI_MainBottom holds at that moment.
                UI_Chat chat = MonoSingleton<UI_MainBottom>.Inst.LvB_CurPage.GetComponent<UI_Chat>();
                if (chat != null)
                {
                    chat.OpenPage();
                }
            },
            () =>
            {
                UI_Chat chat = MonoSingleton<UI_MainBottom>.Inst.LvB_CurPage.GetComponent<UI_Chat>();
                if (chat != null)
                {
                    chat.ClosePage();
                }
                
            }
        );
        return;
    }


    /// <summary>
    /// Coroutine that waits one frame, then loads a Live2D character into mLive02 for the current
    /// PvP class with a random group. A groupID equal to ESecretCode.NUM1 overrides the group, the
    /// data index and the mode.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    IEnumerator ReloadRandomL2D(ushort groupID = 0)
    {
        yield return null;
        const string ANIM_MOTION_NAME = "Stapp";
        const string ANIM_MODE_HOME = "HOME";
        const string ANIM_MODE_SECRET = "SECRET";

        ushort nowClass = (ushort)GData.mIsPvPClassOpen;
        ushort groupMax = (ushort)L2DBase.Inst.GetGroupMaxUnitCnt(nowClass);
        // The random group is drawn from 0 up to the value GetGroupMaxUnitCnt returns for the
        // class; both the class and the bound are cast to ushort.
        ushort randGroup = (ushort)GFunction.RandomRange(0, (int)groupMax);

        // 이 HomeScene에서는 씬의 전부분에서 공용 LIVE2D를 사용함
        // 차후 PveExploreMgr등에서 사용하는것과 같이 모드나 클래스별로 사용할 LIVE2D가 바뀌는 경우가 생기면
        // 적절하게 오브젝트를 사용/미사용 처리할 필요가 있을 수 있음
        string curAnimMotionName = ANIM_MOTION_NAME;
        // Scenes without a case below keep an empty mode, and mLive2DDataIdx keeps its previous
        // value for them.
        string curAnimModeName = string.Empty;

        if (groupID == (ushort)ESecretCode.NUM1)            // 비밀코드를 입력했으면 L2D id 고정
        {
            randGroup = (ushort)((ushort)GData.GROUPS_L2D.ORG - 1);   // 배열 첨자와 God Mode 사이에 그룹 하나 있으니 -1
            // In the secret branch the data index is the secret value itself, and mode SECRET
            // replaces HOME.
            mLive2DDataIdx = (ushort)groupID;
            curAnimModeName = ANIM_MODE_SECRET;
        }
        else
        {
            switch (mNowScene)
            {
                case EHomeScene.ConquerWar:
                case EHomeScene.RankWar:
                case EHomeScene.BountyMission:
                    // 비밀 코드가 입력되지 않았던 경우에는 씬에 전달된 매개변수로 그룹 지정
                    mLive2DDataIdx = groupID;
                    curAnimModeName = ANIM_MODE_HOME;
                    break;

                case EHomeScene.ExploreTeam:    // 원정 관련
                    // The explore and Morale scenes ignore groupID and use a scene value as the
                    // data index; Morale reuses the BountyMission value.
                    mLive2DDataIdx = (ushort)EHomeScene.ExploreTeam;
                    curAnimModeName = ANIM_MODE_HOME;
                    break;

                case EHomeScene.Morale:     // 임무 (CHALLENGE) 관련
                    mLive2DDataIdx = (ushort)EHomeScene.BountyMission;
                    curAnimModeName = ANIM_MODE_HOME;
                    break;
            }
        }

        // The character is built from the class, group and data index together with the motion and
        // mode names, and its cloth color is refreshed afterward on the same object.
        L2DHelper.SetNewChar(mLive02, nowClass, randGroup, (ushort)mLive2DDataIdx, curAnimMotionName, curAnimModeName);
        mLive02.UpdateClothColor();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void openCloseClassMain(bool isOpen)
    {
        // The class panel and its time display are shown or hidden together.
        GameObjectUtil.SetGobjActive(mClassMainObj, isOpen);
        GameObjectUtil.SetGobjActive(mClassTimeObj, isOpen);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void sendPvpClassInfo()
    {
        GFunction.AskClassInfo();
    }

    /// <summary>
    /// Refreshes the class panel and switches the home screen to the RankWar scene. It updates the
    /// selection indices, left menu, talk box, background, Live2D and extra menu, then the page
    /// title unless mIsSkipChangeTitle is set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetPvpClassInfo()
    {
        // 시간 활성화 관리
        mClassTimeTitleLabel.text = GFunction.GetCommStr(GData.mIsPvPClassOpen == 1 ? 80025 : 80026);
        // mClassOpenDate is shown as it is. The title above uses string 80025 only when
        // mIsPvPClassOpen is exactly 1, and 80026 otherwise.
        mClassTimeLabel.text = GData.mClassOpenDate;

        UpdateClass();

        // The selection fields are set before SetLeftMenu0Display, which receives
        // mCurrentSelection0.
        mCurrentSelection = 1;
        mCurrentSelection0 = 2;
        SetLeftMenu0Display(false, mCurrentSelection0);
        SetTalkBoxDisplay(false);
        // The scene is set before the calls below, which read GetActiveScene() and mNowScene.
        SetNowScene(EHomeScene.RankWar);

        // 배경이미지 설정
        SetHomeBg(GetActiveScene());
        SetLive2DChar(GetActiveScene());
        SetExtraMenuDisplay(mNowScene);

        if (!mIsSkipChangeTitle)
        {
            // 타이틀 라벨 설정
            MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GetFacilityName(GetActiveScene()));
        }

        // The skip flag covers a single call; it is cleared whether or not the title was skipped.
        mIsSkipChangeTitle = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateClass()
    {
        // Each label joins a common string, a colon and a number from GData.mPvpData.
        mClassTitleLabel.text = GFunction.GetCommStr(15065);
        UpdateClassAP();
        mClassRankLabel.text = GFunction.GetCommStr(80003) + ":" + GData.mPvpData.rank.ToString();
        mClassPointLabel.text = GFunction.GetCommStr(80004) + ":" + GData.mPvpData.point.ToString();
        mClassWinLabel.text = GFunction.GetCommStr(80005) + ":" + GData.mPvpData.winVal.ToString();
        // Losses are not stored; they are derived as playVal minus winVal. For example, 10 played
        // and 7 won shows 3.
        mClassLoseLabel.text = GFunction.GetCommStr(80006) + ":" + (GData.mPvpData.playVal - GData.mPvpData.winVal).ToString();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateClassAP()
    {
        mClassApLabel.text = GFunction.GetClassAPString();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void classApEmpty()
    {
        // Does nothing while IsWaitServer reports a pending response.
        if (GFunction.IsWaitServer())
            return;

        // Out of AP: offer the class AP product, as the class entrance does.
        GFunction.CheckAskProduct(EProductType.PvPAP, () =>
        {
            // The callback puts the PvPAP store price into message 80024 and passes the text to
            // BuyStoreProduct; it runs only if CheckAskProduct invokes it.
            string szPayDesc = string.Format(GFunction.GetCommStr(80024), GFunction.GetStoreSave(EProductType.PvPAP).Price);
            GFunction.BuyStoreProduct(EProductType.PvPAP, szPayDesc);
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void openChallengePage()
    {
        // Same pending-server guard as classApEmpty, applied before UI_PvpClass opens the
        // challenge.
        if (GFunction.IsWaitServer())
            return;

        MonoSingleton<UI_PvpClass>.Inst.clickOpenChallenge();
    }
}
