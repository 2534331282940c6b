/*
 * Drives a seven-button quest entrance menu. OnLoadComplete finds buttons "SubmenuBtn0" to
 * "SubmenuBtn6", stores each button's child widgets in parallel arrays indexed by QuestKind, and
 * wires button i to handler "Bi". On each show, OnShow recomputes the unlock flags, starts the
 * AskServer coroutine that sends requests one at a time, and paints every button at once from data
 * already cached in GData. The public Set and Update methods repaint a single button from GData
 * fields, and Update keeps the robbery timer text ticking while rob AP is below its maximum.
 */
using System;
using System.Collections;
using UnityEngine;


public class UI_QuestEntrance : UISingleton<UI_QuestEntrance>
{
	/// <summary>
	/// Atlas sprite names written onto title sprites by SetTitleUnlock, SetClassInfo, SetFightInfo
	/// and SetFrontierInfo.
	/// </summary>
	private const string PERIOD_SPRITE_NAME = "UIw_28a";
	private const string OPEN_SPRITE_NAME = "UIw_28d";
	private const string NON_PERIOD_SPRITE_NAME = "UIw_28e";
	private const string CLOSE_SPRITE_NAME = "UIw_28f";

    /// <summary>
    /// Each value is also the index into the widget arrays and the digit in the button name
    /// "SubmenuBtnN" and handler "BN", so reordering values changes which button gets which logic.
    /// </summary>
    private enum QuestKind
    {
        Adventure = 0,
        Act,
        Fight,
        Rob,
        Class,
        Frontier,
        Defence,
    }

    private Color SPRITE_ENABLE_COLOR = Color.white;
    private Color SPRITE_DISABLE_COLOR = Color.gray;

    /// <summary>
    /// Recomputed by SetValiable on every show, then read by SetQuestList, AskServer and the button
    /// handlers.
    /// </summary>
    private bool mIsInfoCenterUnlock;
    private bool mIsRobUnlock;
    private bool mIsClassUnlock;

    private int mInfoCenterUnlockStageID;

    private GameObject mUIObj;
    private UILabel mFrontierTitleLabel;

    /// <summary>
    /// One slot per QuestKind. The load loop runs to mTitleSprite.Length, so all six arrays must
    /// stay the same size.
    /// </summary>
    private UILabel[] mAPTimeLabel = new UILabel[7];
    private UISprite[] mTitleSprite = new UISprite[7];
    private UISprite[] mApBarForeSprite = new UISprite[7];
    private UISprite[] mApBarBackSprite = new UISprite[7];
    private UITexture[] mMainTexture = new UITexture[7];
    private GameObject[] mQuestBtn = new GameObject[7];

    /// <summary>
    /// Refreshes only the timer text; the fill bar changes only through UpdateRobberyAPBar.
    /// </summary>
    private void Update()
    {
        if (GData.mPvpData.robAP < GData.mPvpData.robMaxAP)
        {
            UpdateRobberyTimeLabel();
        }
    }

    /// <summary>
    /// Info center unlock depends only on the first hometown entry with a positive infoCenterBg,
    /// because of the break. If no entry matches, the flag stays false and mInfoCenterUnlockStageID
    /// keeps its previous value. Rob and class unlock are read from param1 and param2 of facility
    /// level data 2 at the current InfoCenterLevel, and each is true only when the value is exactly
    /// 1.
    /// </summary>
    private void SetValiable()
    {
        mIsInfoCenterUnlock = false;
        mIsRobUnlock = false;
        mIsClassUnlock = false;

        for (int i = 0; i < GData.mHometownDataList.Count; i++)
        {
            THometownData hometownData = GData.mHometownDataList[i];
            if (hometownData.infoCenterBg > 0)
            {
                mInfoCenterUnlockStageID = System.Convert.ToInt32(hometownData.unlockStage);

                if (GFunction.ChkStageAllClear(mInfoCenterUnlockStageID))
                    mIsInfoCenterUnlock = true;

                break;
            }
        }

        TFacilityLevel facilityLevelData = GFunction.GetFacilityLevelData(2, GData.InfoCenterLevel);
        if (facilityLevelData.param1 == 1)
            mIsRobUnlock = true;
        else
            mIsRobUnlock = false;

        if (facilityLevelData.param2 == 1)
            mIsClassUnlock = true;
        else
            mIsClassUnlock = false;
    }

    /// <summary>
    /// idx is the enum value, which is the same slot in every widget array.
    /// </summary>
    private void SetQuestList(QuestKind questKind)
    {
        int idx = (int)questKind;
        switch (questKind)
        {
        // The title shows only when the current story stage ID, cast to ushort, is a key in
        // mStoryCityDic.
        case QuestKind.Adventure:
            SetApWidget(idx, false);
            SetWidgetColor(idx, true);
            SetTitleSprite(idx, GData.mStoryCityDic.ContainsKey((ushort)GData.mNowStoryStageID));
            break;
        // Act does not call SetApWidget, so its AP label and bar keep whatever active state they
        // have in the scene.
        case QuestKind.Act:
            SetWidgetColor(idx, true);
            SetTitleSprite(idx, false);
            break;
        // Fight and the next two kinds use SetTitleUnlock, so their title appears only while the
        // entry is locked.
        case QuestKind.Fight:
            SetApWidget(idx, false);
            SetWidgetColor(idx, mIsInfoCenterUnlock);
            SetTitleUnlock(idx, mIsInfoCenterUnlock);
            break;
        // Rob needs both the info center and the rob unlock. The fill bar and timer text are
        // refreshed here even when the entry is locked.
        case QuestKind.Rob:
            SetWidgetColor(idx, mIsInfoCenterUnlock && mIsRobUnlock);
            SetTitleUnlock(idx, mIsInfoCenterUnlock && mIsRobUnlock);
            UpdateRobberyAPBar();
            break;
        case QuestKind.Class:
            SetWidgetColor(idx, mIsInfoCenterUnlock && mIsClassUnlock);
            SetTitleUnlock(idx, mIsInfoCenterUnlock && mIsClassUnlock);
            UpdateClassAPLabel();
            break;
        // The same frontier check both tints the button and shows its title.
        case QuestKind.Frontier:
            SetWidgetColor(idx, GFunction.ChkFrontierBeforeData());
            SetTitleSprite(idx, GFunction.ChkFrontierBeforeData());
            break;
        case QuestKind.Defence:
            SetWidgetColor(idx, GFunction.ChkIsInGuild());
            SetTitleSprite(idx, false);
            break;
        }
    }

    /// <summary>
    /// Title, both AP bar sprites and logo are tinted together. Closed widgets use
    /// SPRITE_DISABLE_COLOR, an opaque gray.
    /// </summary>
    private void SetWidgetColor(int ayIdx, bool isOpen)
    {
        if (isOpen)
        {
            mTitleSprite[ayIdx].color = SPRITE_ENABLE_COLOR;
            mApBarForeSprite[ayIdx].color = SPRITE_ENABLE_COLOR;
            mApBarBackSprite[ayIdx].color = SPRITE_ENABLE_COLOR;
            mMainTexture[ayIdx].color = SPRITE_ENABLE_COLOR;
        }
        else
        {
            mTitleSprite[ayIdx].color = SPRITE_DISABLE_COLOR;
            mApBarForeSprite[ayIdx].color = SPRITE_DISABLE_COLOR;
            mApBarBackSprite[ayIdx].color = SPRITE_DISABLE_COLOR;
            mMainTexture[ayIdx].color = SPRITE_DISABLE_COLOR;
        }
    }

    /// <summary>
    /// Only Adventure and Fight call this, and both pass false, which hides the label and both bar
    /// sprites.
    /// </summary>
    private void SetApWidget(int ayIdx, bool isOpen)
    {
        GameObjectUtil.SetGobjActive(mAPTimeLabel[ayIdx].gameObject, isOpen);
        GameObjectUtil.SetGobjActive(mApBarForeSprite[ayIdx].gameObject, isOpen);
        GameObjectUtil.SetGobjActive(mApBarBackSprite[ayIdx].gameObject, isOpen);
    }

    private void SetTitleSprite(int ayIdx, bool isOpen)
    {
        if (GFunction.ChkIdxInAyRange(ayIdx, mTitleSprite))
        {
            GameObjectUtil.SetGobjActive(mTitleSprite[ayIdx].gameObject, isOpen);
        }
    }

    /// <summary>
    /// When locked, the title is switched to CLOSE_SPRITE_NAME and shown. When unlocked, it is
    /// hidden but keeps its last sprite name, so any later call that shows it again sets its own
    /// name first.
    /// </summary>
    private void SetTitleUnlock(int ayIdx, bool isUnlock)
    {
        if (GFunction.ChkIdxInAyRange(ayIdx, mTitleSprite))
        {
            if (!isUnlock)
                ChangeTitleSprite(ayIdx, CLOSE_SPRITE_NAME);

            GameObjectUtil.SetGobjActive(mTitleSprite[ayIdx].gameObject, !isUnlock);
        }
    }

    /// <summary>
    /// The null check covers only the array itself, and the index is not range-checked.
    /// </summary>
    private void ChangeTitleSprite(int ayIdx, string spriteName)
    {
        if (mTitleSprite != null)
        {
            mTitleSprite[ayIdx].spriteName = spriteName;
        }
    }

    /// <summary>
    /// After each request the coroutine yields while GFunction.IsWaitServer() is true, so no
    /// request is sent while an earlier one is pending. The bonus request is sent unconditionally
    /// when neither bonus ID is positive. When either ID is positive, it is sent only if
    /// CheckTimeSendStageBouns passes.
    /// </summary>
    private IEnumerator AskServer()
    {
        if (GData.mNowStageBounsId > 0 || GData.mNowStageItemBounsId > 0)
        {
            if (GFunction.CheckTimeSendStageBouns())
            {
                AskStageBouns();
            }
        }
        else
        {
            AskStageBouns();
        }

        while (GFunction.IsWaitServer())
        {
            yield return null;
        }

        if (mIsInfoCenterUnlock && mIsClassUnlock)
        {
            AskClassInfo();
        }

        while (GFunction.IsWaitServer())
        {
            yield return null;
        }

        AskFrontierInfo();

        while (GFunction.IsWaitServer())
        {
            yield return null;
        }

        // mIsFrontierOpen is read after the wait for the frontier info request has ended.
        if (GData.mIsFrontierOpen)
        {
            AskFrontierCloseDateTime();

            while (GFunction.IsWaitServer())
            {
                yield return null;
            }
        }

        // Unlike the bonus and frontier requests, this one is skipped entirely while the info
        // center is locked.
        if (mIsInfoCenterUnlock)
        {
            AskConnectBattlePeriod();
        }

        while (GFunction.IsWaitServer())
        {
            yield return null;
        }
    }

    private void AskStageBouns()
    {
        PacketData packetData = new PacketData();
        packetData.SendMsg(2, 36);

        GData.mSODSocket.StartWaitServer(2, 36);
    }

    private void AskFrontierInfo()
    {
        PacketData packetData = new PacketData();
        packetData.SendMsg(16, 20);

        GData.mSODSocket.StartWaitServer(16, 20, packetData);
    }

    private void AskFrontierCloseDateTime()
    {
        PacketData packetData = new PacketData();
        packetData.SendMsg(16, 23);

        GData.mSODSocket.StartWaitServer(16, 23, packetData);
    }

    private void AskClassInfo()
    {
        GFunction.AskClassInfo();
    }

    /// <summary>
    /// The connect-battle requests use mMFCSocket and PacketData(true), while the others use
    /// mSODSocket.
    /// </summary>
    private void AskConnectBattlePeriod()
    {
        PacketData packetData = new PacketData(true);
        packetData.SendMsg((byte)120, (byte)30);

        GData.mMFCSocket.StartWaitServer((byte)120, (byte)30, packetData);
    }

    /// <summary>
    /// B2 sends this only when the info center is unlocked. A single zero byte is pushed before
    /// sending.
    /// </summary>
    private void AskConnectBattleInfo()
    {
        PacketData packetData = new PacketData(true);
        packetData.Push((byte)0);
        packetData.SendMsg((byte)120, (byte)0);

        GData.mMFCSocket.StartWaitServer((byte)120, (byte)0, packetData);
    }

    private string GetRobApTime()
    {
        double num = GFunction.GetRealTimeTotalSecs();
        if (GData.mPvpData.robAPRecTime >= num)
        {
            return GFunction.GetSimpleTime((uint)Math.Floor(GData.mPvpData.robAPRecTime - num));
        }

        return GFunction.GetSimpleTime(0);
    }

    private void ShowUI(bool isShow)
    {
        GameObjectUtil.SetGobjActive(mUIObj, isShow);
    }

    /// <summary>
    /// Goes back to the first saved battle return page when that page is LOCAL, and otherwise opens
    /// the world map.
    /// </summary>
    void B0()
    {
        if (UI_MainBottom.BattleReturnPage[0].Page == EPage.LOCAL)
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(UI_MainBottom.BattleReturnPage[0].Page, UI_MainBottom.BattleReturnPage[0].OpenFunc, UI_MainBottom.BattleReturnPage[0].CloseFunc, UI_MainBottom.BattleReturnPage[0].TitleStr, true, 1);
        else
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.WORLD_MAP, () => { MonoSingleton<UI_WorldMap>.Inst.Show(true); }, () => { UISingleton<UI_WorldMap>.CloseAndDestroy(); }, string.Empty, true, 1);
    }

    /// <summary>
    /// Opens a fixed sub map, titled with that map's name from GetMapName.
    /// </summary>
    void B1()
    {
        byte mapIdx = GFunction.GetMapID(3011000);
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.WORLD_MAP_SUB, () => { MonoSingleton<UI_Map_M>.Inst.OpenMap(3011000); }, () => { MonoSingleton<UI_Map_M>.DestroyInst(); }, GFunction.GetMapName(mapIdx), true, 1);
    }

    /// <summary>
    /// B2 checks only the info center flag, which is also the condition used to tint the Fight
    /// button.
    /// </summary>
    void B2()
    {
        if (mIsInfoCenterUnlock)
        {
            AskConnectBattleInfo();
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60067);
        }
    }

    /// <summary>
    /// On a first-time session, the novice teaching check runs before the Fight page opens.
    /// </summary>
    void B3()
    {
        if (mIsRobUnlock)
        {
            if (GData.mIsInFirstTime)
            {
                UI_NoviceTeaching.CheckFirstTimeTeach(214, 1402);
            }

            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.FIGHT, () => { MonoSingleton<UI_Fight>.Inst.Show(true); }, () => { MonoSingleton<UI_Fight>.DestroyInst(); }, string.Empty, true, 1);
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60069);
        }
    }

    /// <summary>
    /// A tap is ignored while any server wait is pending, for example while AskServer is still
    /// running.
    /// </summary>
    void B4()
    {
        if (mIsClassUnlock)
        {
            if (!GFunction.IsWaitServer())
            {
                GFunction.AskClassRank();
            }
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60070);
        }
    }

    /// <summary>
    /// An open frontier leads to the frontier map. A closed one with ChkFrontierBeforeData true
    /// leads to the frontier info page. Otherwise a message box is shown.
    /// </summary>
    void B5()
    {
        if (GData.mIsFrontierOpen)
        {
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.FRONTIER_MAP, () => { MonoSingleton<UI_Map_M>.Inst.OpenFrontierMap(); }, () => { MonoSingleton<UI_Map_M>.DestroyInst(); }, GFunction.GetMapName(5), true, 1);
        }
        else if (GFunction.ChkFrontierBeforeData())
        {
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.FRONTIER_INFO, () => { MonoSingleton<UI_Frontier>.Inst.OpenFrontierInfo(); }, () => { UISingleton<UI_Frontier>.CloseAndDestroy(); }, GFunction.GetCommStr(50186), true, 1);
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50192));
        }
    }

    /// <summary>
    /// Guild members get the guild copy page, and everyone else gets a one-button message.
    /// </summary>
    void B6()
    {
        if (GFunction.ChkIsInGuild())
        {
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.GUILD_COPY, () => { UI_WorldMap.sendToGetDefenceIcon(); }, () => { MonoSingleton<UI_WorldMap>.DestroyInst(); }, string.Empty, true, 1);
        }
        else { MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15064); }
    }

    /// <summary>
    /// For each button, the AP bar fill starts at 0 and the AP text starts empty. Any button that
    /// has a "FrontierTime" child becomes mFrontierTitleLabel, and if several do, the last one
    /// wins.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mUIObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, ResName);

        for (int i = 0; i < mTitleSprite.Length; i++)
        {
            mQuestBtn[i] = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "SubmenuBtn" + i);

            UILabel childComponentByName = ComponentUtil.GetChildComponentByName<UILabel>(mQuestBtn[i], "FrontierTime");
            if (childComponentByName != null)
            {
                mFrontierTitleLabel = childComponentByName;
                mFrontierTitleLabel.text = string.Empty;
            }

            mTitleSprite[i] = ComponentUtil.GetChildComponentByName<UISprite>(mQuestBtn[i], "TitleSpr");
            mAPTimeLabel[i] = ComponentUtil.GetChildComponentByName<UILabel>(mQuestBtn[i], "Text");
            mApBarForeSprite[i] = ComponentUtil.GetChildComponentByName<UISprite>(mQuestBtn[i], "BarSpr");
            mApBarBackSprite[i] = ComponentUtil.GetChildComponentByName<UISprite>(mQuestBtn[i], "Bar");
            mApBarForeSprite[i].fillAmount = 0f;
            mMainTexture[i] = ComponentUtil.GetChildComponentByName<UITexture>(mQuestBtn[i], "Logo");
            mAPTimeLabel[i].text = string.Empty;

            // The name "B" plus i ties button i to the method Bi above.
            AddBtnEvent(mQuestBtn[i], "B" + i, 0);
        }
    }

    /// <summary>
    /// SetQuestList runs right after the coroutine starts, so the first paint uses cached data, and
    /// the public Set methods refine it later.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            SetValiable();

            CoroutineManager.StartCoroutineEx(AskServer());

            SetQuestList(QuestKind.Adventure);
            SetQuestList(QuestKind.Act);
            SetQuestList(QuestKind.Fight);
            SetQuestList(QuestKind.Rob);
            SetQuestList(QuestKind.Class);
            SetQuestList(QuestKind.Frontier);
            SetQuestList(QuestKind.Defence);

            if(GData.mIsInFirstTime){
                UI_NoviceTeaching.CheckFirstTimeTeach(214, 1418);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Clears the team fight search state before opening the team fight main page.
    /// </summary>
    public void GetConnectBattleInfo() { UI_TeamFightSearch.resetSearch(); MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.TEAM_FIGHT_MAIN, () => { MonoSingleton<UI_TeamFightSearch>.Inst.Show(true); }, () => { MonoSingleton<UI_TeamFightSearch>.DestroyInst(); }, string.Empty, true, 1); }

    /// <summary>
    /// Slot 4 is Class. The title shows OPEN_SPRITE_NAME when mIsPvPClassOpen is 1 and
    /// NON_PERIOD_SPRITE_NAME otherwise. Nothing happens while class is locked.
    /// </summary>
    public void SetClassInfo()
    {
        if (mIsClassUnlock)
        {
            ChangeTitleSprite(4, GData.mIsPvPClassOpen == 1 ? OPEN_SPRITE_NAME : NON_PERIOD_SPRITE_NAME);
            SetTitleSprite(4, true);
        }
    }

    /// <summary>
    /// Slot 2 is Fight. A hasPeriod other than 1 leaves the title as SetQuestList left it. Here
    /// spriteName is assigned directly, not through ChangeTitleSprite.
    /// </summary>
    public void SetFightInfo(byte hasPeriod)
    {
        if (hasPeriod == 1)
        {
            mTitleSprite[2].spriteName = PERIOD_SPRITE_NAME;
            SetTitleSprite(2, true);
        }
    }

    /// <summary>
    /// Slot 5 is Frontier. The NON_PERIOD title is shown only while the frontier is closed.
    /// </summary>
    public void SetFrontierInfo()
    {
        if (!GData.mIsFrontierOpen)
        {
            ChangeTitleSprite(5, NON_PERIOD_SPRITE_NAME);
            SetTitleSprite(5, true);
        }
    }

    /// <summary>
    /// Does nothing when no button had a "FrontierTime" child during loading.
    /// </summary>
    public void SetFrontierPeriod()
    {
        if (mFrontierTitleLabel != null)
        {
            mFrontierTitleLabel.text = GData.mFrontierDateTime;
        }
    }

    /// <summary>
    /// Slot 4 is Class, and its AP text comes from GetClassAPString.
    /// </summary>
    public void UpdateClassAPLabel()
    {
        if (mAPTimeLabel[4] != null)
        {
            mAPTimeLabel[4].text = GFunction.GetClassAPString();
        }
    }

    /// <summary>
    /// Slot 3 is Rob. The text is updated first, then the bar fill from GetRobberyAPFillAmount.
    /// </summary>
    public void UpdateRobberyAPBar()
    {
        UpdateRobberyTimeLabel();

        if (mApBarForeSprite[3] != null)
        {
            mApBarForeSprite[3].fillAmount = GFunction.GetRobberyAPFillAmount();
        }
    }

    /// <summary>
    /// Called every frame by Update while rob AP is below its maximum.
    /// </summary>
    public void UpdateRobberyTimeLabel()
    {
        if (mAPTimeLabel[3] != null)
        {
            mAPTimeLabel[3].text = GFunction.GetRobberyAPTimeString(false);
        }
    }
}
