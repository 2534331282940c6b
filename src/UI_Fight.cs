/*
 * Drives the PVP robbery screen: three tabs list robbery entries from GData.mRobberyDic by item
 * kind, filtered and sorted by saved settings, and each row shows the reward and up to six
 * required materials. Tapping a row opens a material window, and tapping a material fetches or
 * reuses a cached opponent list and shows it in the battle window, where picking an opponent
 * spends robbery AP and starts a battle through BattleSys. The OK button sends an exchange
 * request, and showExchangeItem, given the received item, plays a short loading bar before showing
 * the reward and rebuilding the current tab. After a battle, robBattleFinish reopens the screen
 * and a coroutine waits for OnShow to set mIsComplete before returning to the tab of the last
 * opened robbery entry. Opponent lists, the last item name and the last robbery id are static, so
 * they outlast a destroyed and recreated instance, and while GData.mIsInFirstTime is set, fixed
 * tutorial data replaces server data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

// PVP小遊戲
public class UI_Fight : UISingleton<UI_Fight> 
{
    /// <summary>
    /// Sprite names swapped onto a tab button's child "Sprite" by setPageObj; ON marks the active
    /// tab.
    /// </summary>
    private const string PAGE_SPRITE_ON = "UIbak_004a";
    private const string PAGE_SPRITE_OFF = "UIbak_004b";

    /// <summary>
    /// Vertical spacing between instantiated list rows: row i sits ITEM_HIGH * i below the
    /// template, so the third row (i = 2) is 420 units lower.
    /// </summary>
    private const int ITEM_HIGH = 210;
    /// <summary>
    /// Duration in seconds of the fill tween on the exchange loading bar; showLoadingEnd runs when
    /// it completes.
    /// </summary>
    private const float LOADING_TIME = 0.5f;

    /// <summary>
    /// Player ids below this value are treated as NPC opponents: the reply parser reads no name or
    /// level for them, and the battle list marks them with the NPC difficulty string.
    /// </summary>
    public const int NPC_PLAYER_ID = 10000;

    /// <summary>
    /// Age limit in seconds for a cached opponent list; clickEmptyMaterial reuses a list no older
    /// than this instead of asking the server again.
    /// </summary>
    private const double REFRESH_PLAYER_COUNT = 300.0;

    /// <summary>
    /// Local positions for material cards in the material window, indexed by material count minus
    /// one; three materials use row 2, giving x of -193, 0 and 193 at y -210, and six materials use
    /// two rows of three.
    /// </summary>
    private readonly Vector2[][] MAT_POS = new Vector2[][]
    {
        new Vector2[1] { new Vector2(0.0f, -210f) },
        new Vector2[2] { new Vector2(-159f, -210f), new Vector2(159f, -210f) },
        new Vector2[3] { new Vector2(-193f, -210f), new Vector2(0.0f, -210f), new Vector2(193f, -210f) },
        new Vector2[4] { new Vector2(-243f, -210f), new Vector2(-81f, -210f), new Vector2(81f, -210f), new Vector2(243f, -210f) },
        new Vector2[5] { new Vector2(-270f, -210f), new Vector2(-135f, -210f), new Vector2(0.0f, -210f), new Vector2(135f, -210f), new Vector2(270f, -210f) },
        new Vector2[6] { new Vector2(-270f, -142.5f), new Vector2(0.0f, -142.5f), new Vector2(270f, -142.5f), new Vector2(-270f, -277.5f), new Vector2(0.0f, -277.5f), new Vector2(270f, -277.5f) }
    };

    #region Member
    /// <summary>
    /// Tab buttons; their clicks switch tabs, and setAllPageObj swaps their sprites to show which
    /// is active.
    /// </summary>
    private GameObject mWeaponPageObj;
    private GameObject mArmorPageObj;
    private GameObject mOtherPageObj;

    private UILabel mSortSelectText;
    /// <summary>
    /// Per-tab filter and sort settings, loaded from UI_FilterSortCommon on load and reloaded when
    /// the sort dialog is confirmed.
    /// </summary>
    private TSortFilterDataSave mWeaponSortSelect;
    private TSortFilterDataSave mArmorSortSelect;
    private TSortFilterDataSave mOtherSortSelect;

    private UIScrollView mScrollView;
    private GameObject mNoItemTextObj;
    /// <summary>
    /// Hidden template row that showItemList clones for every list entry; it is never shown itself.
    /// </summary>
    private GameObject mItemObj;

    private GameObject mMatWindowObj;
    private UILabel mItemNameLabel;
    /// <summary>
    /// Material cards in the material window; slot 0 is the card found in the layout and acts as
    /// the clone source, the other five are created on demand by openMaterial and destroyed when
    /// unused.
    /// </summary>
    private GameObject[] mMatCardObj;
    private GameObject mOkBtn;
    private GameObject mMatWindowMask;
    private GameObject mLoadingObj;

    private GameObject mBattleWindowObj;
    private UILabel mEnergyLabel;
    /// <summary>
    /// Opponent slots Player1 to Player6 in the battle window; unused slots are hidden.
    /// </summary>
    private GameObject[] mPlayerObj;

    /// <summary>
    /// Currently shown tab; openWeapon, openArmor and openOther return early when it already
    /// matches, so callers set it to None first to force a rebuild.
    /// </summary>
    private ERobPage mPage;
    /// <summary>
    /// Unfiltered robbery ids of each tab, rebuilt from GData.mRobberyDic when a tab opens; the
    /// sort dialog only refilters these.
    /// </summary>
    private List<ushort> mWeaponList;
    private List<ushort> mArmorList;
    private List<ushort> mOtherList;
    /// <summary>
    /// Filtered and sorted ids of the active tab, the list showItemList turns into rows.
    /// </summary>
    private List<ushort> mItemList;
    /// <summary>
    /// Rows instantiated by showItemList, destroyed by clearObjList before every rebuild.
    /// </summary>
    private List<GameObject> mObjList = new List<GameObject>();

    /// <summary>
    /// Opponent lists cached by material id, each stamped with the time it was stored;
    /// startRobBattle removes the entry it used so the next tap refetches.
    /// </summary>
    private static Dictionary<ushort, TRobPlayerList> mRobPlayerList = new Dictionary<ushort, TRobPlayerList>();
    /// <summary>
    /// Name and robbery id of the last opened material window, kept so clickBattleEndOK and
    /// openLastPage can return to it after a battle.
    /// </summary>
    private static string mLastItemName = string.Empty;
    private static ushort mLastRobID = 0;

    /// <summary>
    /// Set by OnShow; openLastPage polls it so it only rebuilds the tab after the screen has been
    /// shown.
    /// </summary>
    private bool mIsComplete;

    private UILabel mMsgNumLabel;
    private GameObject mChatMsgObj;
    private GameObject mChatHintObj;

    private UILabel mAPTimeLabel;
    private UISprite mApSprite;
    #endregion

    #region Override
    /// <summary>
    /// Caches every UI reference and wires click handlers once the layout is loaded; the other
    /// methods assume these fields are filled, and several templates are hidden here so only their
    /// clones appear.
    /// </summary>
    protected override void OnLoadComplete()
    {
        GameObject pageObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "BG");
        mWeaponPageObj = GameObjectUtil.FindChildGameObjectByName(pageObj, "BtnWeapon");
        mArmorPageObj = GameObjectUtil.FindChildGameObjectByName(pageObj, "BtnArmor");
        mOtherPageObj = GameObjectUtil.FindChildGameObjectByName(pageObj, "BtnOther");
        UIEventListener.Get(mWeaponPageObj).onClick = openWeapon;
        UIEventListener.Get(mArmorPageObj).onClick = openArmor;
        UIEventListener.Get(mOtherPageObj).onClick = openOther;

        GameObject middleObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Middle");

        mSortSelectText = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Lefttop"), "ButtonText");
        mWeaponSortSelect = UI_FilterSortCommon.GetSortData(ESortPage.Rob_Weapon, default(TSortFilterDataSave));
        mArmorSortSelect = UI_FilterSortCommon.GetSortData(ESortPage.Rob_Armor, default(TSortFilterDataSave));
        mOtherSortSelect = UI_FilterSortCommon.GetSortData(ESortPage.Rob_Other, default(TSortFilterDataSave));
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(this.gameObject, "BtnSort")).onClick = clickSortSelectBtn;

        mScrollView = ComponentUtil.GetChildComponentByName<UIScrollView>(this.gameObject, "Middle/Panel");
        mNoItemTextObj = GameObjectUtil.FindChildGameObjectByName(middleObj, "NoItemCoverText");
        // The row template lives under Middle/Panel so clones parented beside it scroll with the
        // list.
        mItemObj = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Middle/Panel"), "Card");
        mItemObj.SetActive(false);

        mMatWindowObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "LevelStageMaterial");
        mItemNameLabel = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(this.mMatWindowObj, "IconArea_Name"), "Name");
        // Only slot 0 is taken from the layout; the others start null and openMaterial clones slot
        // 0 into them when an entry needs more cards.
        mMatCardObj = new GameObject[6];
        mMatCardObj[0] = GameObjectUtil.FindChildGameObjectByName(this.mMatWindowObj, "Card");
        for (int i = 1; i < mMatCardObj.Length; i++)
        {
            mMatCardObj[i] = null;
        }

        mOkBtn = GameObjectUtil.FindChildGameObjectByName(this.mMatWindowObj, "BtnArea");
        mMatWindowMask = GameObjectUtil.FindChildGameObjectByName(this.mMatWindowObj, "mask");
        mLoadingObj = GameObjectUtil.FindChildGameObjectByName(this.mMatWindowObj, "Loading");
        mLoadingObj.SetActive(false);
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(this.mMatWindowObj, "BtnClose")).onClick = closeMaterial;

        mBattleWindowObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "EnemyList");
        mEnergyLabel = ComponentUtil.GetChildComponentByName<UILabel>(this.mBattleWindowObj, "ApTime");
        mPlayerObj = new GameObject[6];
        for (int i = 0; i < mPlayerObj.Length; i++)
        {
            mPlayerObj[i] = GameObjectUtil.FindChildGameObjectByName(this.mBattleWindowObj, "Player" + (i + 1));
        }
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(this.mBattleWindowObj, "Exit")).onClick = closeBattleList;

        mChatHintObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "ChatHint");
        // The chat hint starts hidden; UpdateMsgNum decides later whether to show it.
        AddClickEvent(mChatHintObj, this, "ClickChatBtn", "");
        mChatMsgObj = GameObjectUtil.FindChildGameObjectByName(mChatHintObj, "ChatMsg");
        mMsgNumLabel = GameObjectUtil.FindChildGameObjectByName(mChatMsgObj, "text").GetComponent<UILabel>();
        mChatHintObj.SetActive(false);

        mAPTimeLabel = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Time/LoadingTime").GetComponent<UILabel>();
        mApSprite = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Time/LoadingSpr").GetComponent<UISprite>();

        AddBtnEvent(ResName + "/toplf_bg/Btn_03", "ClickHelp", 0);
        AddBtnEvent(ResName + "/toplf_bg/Btn_16", "ClickSetting", 0);
        AddBtnEvent(ResName + "/toplf_bg/Btn_26", "ClickReport", 0);
    }

    /// <summary>
    /// Each time the screen is shown it opens the weapon tab, marks loading complete for
    /// openLastPage, and refreshes the chat badge and AP display; hiding does nothing.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (!isShow)
        {
            return;
        }

        UI_NoviceTeaching.CheckFirstTimeTeachCompletion(214);
        // openWeapon returns early if the weapon tab is already the current page, so an existing
        // list is kept in that case.
        openWeapon(null);

        mIsComplete = true;

        UpdateMsgNum();
        updateRobberyEnergy();
    }

    /// <summary>
    /// Refreshes the AP labels every frame only while the screen is loaded and visible and AP is
    /// below its maximum, so the countdown text keeps ticking; at full AP the last text stays.
    /// </summary>
    private void Update()
    {
        if (!UISingleton<UI_Fight>.ExistAndVisible)
        {
            return;
        }

        if (!IsLoaded)
        {
            return;
        }

        if (GData.mPvpData.robAP >= GData.mPvpData.robMaxAP)
        {
            return;
        }

        updateRobberyEnergy();
    }

    /// <summary> 刷新分頁 </summary>
    public void refreshPage()
    {
        // Resets mPage to None before calling the matching open method so its early return is
        // skipped and the tab is rebuilt from current data; with no tab open the page is closed
        // through UI_MainBottom.
        switch (mPage)
        {
            case ERobPage.Weapon:
                mPage = ERobPage.None;
                openWeapon(null);
                break;
            case ERobPage.Armor:
                mPage = ERobPage.None;
                openArmor(null);
                break;
            case ERobPage.Other:
                mPage = ERobPage.None;
                openOther(null);
                break;
            default:
                MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
                break;
        }
    }

    /// <summary> 更新聊天訊息數字 </summary>
    public void UpdateMsgNum()
    {
        // In tutorial mode the whole chat hint is hidden; otherwise the hint shows and the count
        // badge is hidden while the chat page itself is visible.
        if (GData.mIsNovice)
        {
            GameObjectUtil.SetGobjActive(this.mChatHintObj, false);
            return;
        }

        GameObjectUtil.SetGobjActive(this.mChatHintObj, true);

        if (UISingleton<UI_Chat>.ExistAndVisible)
        {
            GameObjectUtil.SetGobjActive(this.mChatMsgObj, false);
            return;
        }
        
        int num = GFunction.GetMsgNum();

        // The badge caps at 50, so 73 messages display as "50"; a count of zero hides the badge.
        if(num > 50)
        {
            mMsgNumLabel.text = 50 + "";
        }
        else
        {
            mMsgNumLabel.text = num + "";
        }

        GameObjectUtil.SetGobjActive(this.mChatMsgObj, num != 0);
    }
    #endregion

    #region Network
    /// <summary>
    /// Requests opponents for one material of one robbery entry: two ushorts, robID then matID,
    /// sent as message (8, 20), and the same packet is registered with StartWaitServer.
    /// </summary>
    private void sendRobPlayer(ushort robID, ushort matID)
    {
        PacketData tmpMsg = new PacketData();
        tmpMsg.Push<ushort>(robID, false);
        tmpMsg.Push<ushort>(matID, false);
        tmpMsg.SendMsg(8, 20, false);

        GData.mSODSocket.StartWaitServer(8, 20, tmpMsg, null);
    }

    /// <summary>
    /// Parses an opponent list reply: a ushort material id, a byte count, then per opponent an int
    /// player id, a name string and ushort level only for ids at or above NPC_PLAYER_ID, and a
    /// ushort card id. The read order must match the server layout exactly.
    /// </summary>
    public void getRobPlayer(PacketData aMsg)
    {
        TRobPlayerList robPList = new TRobPlayerList(true);
        TRobPlayer robPlayer;
        ushort matID = aMsg.Get<ushort>(false);
        byte count;

        robPList.getTime = GFunction.GetRealTimeTotalSecs();
        count = aMsg.Get<byte>(false);

        for (int i = 0; i < count; i++)
        {
            robPlayer = new TRobPlayer(true);
            robPlayer.playerID = aMsg.Get<int>(false);

            // NPC entries carry no name or level on the wire; the name comes from the NPC team
            // string for the id and the level from the player's own attack team.
            if (robPlayer.playerID < NPC_PLAYER_ID)
            {
                robPlayer.name = GFunction.GetNpcTeamStr((byte)robPlayer.playerID);
                robPlayer.lv = (ushort)GFunction.GetTeamLv(GData.mPvpData.atkTeamIdx, false);
            }
            else
            {
                robPlayer.name = aMsg.Get<string>(false);
                robPlayer.lv = aMsg.Get<ushort>(false);
            }

            robPlayer.cardID = aMsg.Get<ushort>(false);
            robPList.pList.Add(robPlayer);
        }

        // A new reply always replaces any cached list for the material, resetting its age for the
        // REFRESH_PLAYER_COUNT check.
        if (mRobPlayerList.ContainsKey(matID))
        {
            mRobPlayerList[matID] = robPList;
        }
        else
        {
            mRobPlayerList.Add(matID, robPList);
        }

        // If the battle window is already open it is not rebuilt; the cached data is used the next
        // time it opens.
        if (mBattleWindowObj.activeSelf)
        {
            return;
        }

        openBattleList(matID);
    }

    /// <summary>
    /// Stores an empty, freshly stamped opponent list for the material, so openBattleList shows the
    /// no-opponent message and the empty result is reused for REFRESH_PLAYER_COUNT seconds.
    /// </summary>
    public void getRobPlayer(ushort matID)
    {
        TRobPlayerList robPList = new TRobPlayerList(true);

        robPList.getTime = GFunction.GetRealTimeTotalSecs();
        robPList.pList = new List<TRobPlayer>();

        if (mRobPlayerList.ContainsKey(matID))
        {
            mRobPlayerList[matID] = robPList;
        }
        else
        {
            mRobPlayerList.Add(matID, robPList);
        }

        if (mBattleWindowObj.activeSelf)
        {
            return;
        }

        openBattleList(matID);
    }

    /// <summary>
    /// Static request, message (8, 23), carrying a single zero byte.
    /// </summary>
    public static void sendToGetRobItem()
    {
        PacketData tmpMsg = new PacketData();
        tmpMsg.Push<byte>(0, false);
        tmpMsg.SendMsg(8, 23, false);

        GData.mSODSocket.StartWaitServer(8, 23, tmpMsg, null);
    }

    /// <summary>
    /// Sends an exchange request for a robbery entry as message (8, 26) with its id.
    /// </summary>
    private void sendRobItemExchange(ushort robID)
    {
        PacketData tmpMsg = new PacketData();
        tmpMsg.Push<ushort>(robID, false);
        tmpMsg.SendMsg(8, 26, false);

        GData.mSODSocket.StartWaitServer(8, 26, tmpMsg, null);
    }
    #endregion

    #region Event OP
    /// <summary>
    /// Switches to the weapon tab: hides both pop-up windows, highlights the tab, rewinds the
    /// scroll view, then rebuilds the base list and the filtered list, which in turn rebuilds the
    /// rows.
    /// </summary>
    private void openWeapon(GameObject obj)
    {
        if (mPage == ERobPage.Weapon)
        {
            return;
        }

        mPage = ERobPage.Weapon;

        mMatWindowObj.SetActive(false);
        mBattleWindowObj.SetActive(false);

        setAllPageObj(true, false, false);
        mScrollView.ResetPosition();

        setInitWeaponList();

        setSortSelectWeaponList();
    }

    /// <summary>
    /// Collects ids of weapon robbery entries that pass GFunction.isMaterialExist; in tutorial mode
    /// the result is replaced by an empty list.
    /// </summary>
    private void setInitWeaponList()
    {
        mWeaponList = new List<ushort>();

        foreach (KeyValuePair<ushort, TRobbery> tmp in GData.mRobberyDic)
        {
            if (tmp.Value.item.itemKind != (int)ECommItmKind.Weapon)
            {
                continue;
            }

            if (!GFunction.isMaterialExist(tmp.Key))
            {
                continue;
            }

            mWeaponList.Add(tmp.Key);
        }

        if (GData.mIsInFirstTime)
        {
            mWeaponList = new List<ushort>();
        }
    }

    /// <summary>
    /// Filters the weapon list by the first filter group, comparing each entry's weapon kind
    /// divided by 10 (weaponKind 23 gives 2); an empty or missing group lets every entry through.
    /// </summary>
    private void setSortSelectWeaponList()
    {
        mItemList = new List<ushort>();

        TRobbery data;

        for (int i = 0; i < mWeaponList.Count; i++)
        {
            data = GFunction.GetRobberyData(mWeaponList[i]);
            int kind = (byte)GFunction.GetWeaponData(data.item.itemPraAy[0]).weaponKind / 10;

            if (mWeaponSortSelect.FilterData.Count > 0 && mWeaponSortSelect.FilterData[0].Count > 0)
            {
                if (mWeaponSortSelect.FilterData[0].FindIndex(x => x == kind) < 0)
                {
                    continue;
                }
            }

            mItemList.Add(mWeaponList[i]);
        }

        // Only SortKind 2 sorts, by rarity in the direction SortHS picks; any other value keeps
        // the dictionary enumeration order and shows the default label.
        if (mWeaponSortSelect.SortKind == 2)
        {
            if (mWeaponSortSelect.SortHS)
            {
                mSortSelectText.text = GFunction.GetCommStr(20042);

                mItemList.Sort(sortRareHighToLow);
            }
            else
            {
                mSortSelectText.text = GFunction.GetCommStr(20043);

                mItemList.Sort(sortRareLowToHigh);
            }
        }
        else
        {
            mSortSelectText.text = GFunction.GetCommStr(20031);
        }

        showItemList();
    }

    /// <summary>
    /// Same flow as openWeapon for the armor tab.
    /// </summary>
    private void openArmor(GameObject obj)
    {
        if (mPage == ERobPage.Armor)
        {
            return;
        }

        mPage = ERobPage.Armor;

        mMatWindowObj.SetActive(false);
        mBattleWindowObj.SetActive(false);

        setAllPageObj(false, true, false);
        mScrollView.ResetPosition();

        setInitArmorList();

        setSortSelectArmorList();
    }

    /// <summary>
    /// Collects ids of armor robbery entries that pass GFunction.isMaterialExist; empty in tutorial
    /// mode.
    /// </summary>
    private void setInitArmorList()
    {
        mArmorList = new List<ushort>();

        foreach (KeyValuePair<ushort, TRobbery> tmp in GData.mRobberyDic)
        {
            if (tmp.Value.item.itemKind != (int)ECommItmKind.Armor)
            {
                continue;
            }

            if (!GFunction.isMaterialExist(tmp.Key))
            {
                continue;
            }

            mArmorList.Add(tmp.Key);
        }

        if (GData.mIsInFirstTime)
        {
            mArmorList = new List<ushort>();
        }
    }

    /// <summary>
    /// Filters by armorKind as is, without the division used for weapons, then sorts and rebuilds
    /// the rows like the weapon tab.
    /// </summary>
    private void setSortSelectArmorList()
    {
        mItemList = new List<ushort>();

        TRobbery data;

        for (int i = 0; i < mArmorList.Count; i++)
        {
            data = GFunction.GetRobberyData(mArmorList[i]);
            int kind = (byte)GFunction.GetArmorData(data.item.itemPraAy[0]).armorKind;

            if (mArmorSortSelect.FilterData.Count > 0 && mArmorSortSelect.FilterData[0].Count > 0)
            {
                if (mArmorSortSelect.FilterData[0].FindIndex(x => x == kind) < 0)
                {
                    continue;
                }
            }

            mItemList.Add(mArmorList[i]);
        }

        if (mArmorSortSelect.SortKind == 2)
        {
            if (mArmorSortSelect.SortHS)
            {
                mSortSelectText.text = GFunction.GetCommStr(20042);

                mItemList.Sort(sortRareHighToLow);
            }
            else
            {
                mSortSelectText.text = GFunction.GetCommStr(20043);

                mItemList.Sort(sortRareLowToHigh);
            }
        }
        else
        {
            mSortSelectText.text = GFunction.GetCommStr(20031);
        }

        showItemList();
    }

    /// <summary>
    /// Same flow as openWeapon for the other-items tab, and in tutorial mode it also advances
    /// tutorial 214 toward step 1405 after the list is built.
    /// </summary>
    private void openOther(GameObject obj)
    {
        if (mPage == ERobPage.Other)
        {
            return;
        }

        mPage = ERobPage.Other;

        mMatWindowObj.SetActive(false);
        mBattleWindowObj.SetActive(false);

        setAllPageObj(false, false, true);
        mScrollView.ResetPosition();

        setInitOtherList();

        setSortSelectOtherList();

        if (GData.mIsInFirstTime)
        {
            UI_NoviceTeaching.CheckFirstTimeTeach(214, 1405);
        }
    }

    /// <summary>
    /// Collects ids of item-kind robbery entries that pass GFunction.isMaterialExist. In tutorial
    /// mode the list becomes the single id 0 when the tutorial step is below 1415 or exactly
    /// 141101; setItem and openMaterial then substitute GetNoviceRobberyData for it.
    /// </summary>
    private void setInitOtherList()
    {
        mOtherList = new List<ushort>();

        foreach (KeyValuePair<ushort, TRobbery> tmp in GData.mRobberyDic)
        {
            if (tmp.Value.item.itemKind != (int)ECommItmKind.Item)
            {
                continue;
            }

            if (!GFunction.isMaterialExist(tmp.Key))
            {
                continue;
            }

            mOtherList.Add(tmp.Key);
        }

        if (GData.mIsInFirstTime)
        {
            if (UI_NoviceTeaching.mCurrentStep < 1415)
            {
                mOtherList = new List<ushort>();
                mOtherList.Add(0);
            }
            else if (UI_NoviceTeaching.mCurrentStep == 141101)
            {
                mOtherList = new List<ushort>();
                mOtherList.Add(0);
            }
        }
    }

    /// <summary>
    /// Filters by the KindItem of the item whose card id is the reward's first parameter, then
    /// sorts and rebuilds the rows like the other tabs.
    /// </summary>
    private void setSortSelectOtherList()
    {
        mItemList = new List<ushort>();

        TRobbery data;

        for (int i = 0; i < mOtherList.Count; i++)
        {
            data = GFunction.GetRobberyData(mOtherList[i]);
            int kind = GFunction.GetItemDatabyCardID((ushort)data.item.itemPraAy[0]).KindItem;

            if (mOtherSortSelect.FilterData.Count > 0 && mOtherSortSelect.FilterData[0].Count > 0)
            {
                if (mOtherSortSelect.FilterData[0].FindIndex(x => x == kind) < 0)
                {
                    continue;
                }
            }

            mItemList.Add(mOtherList[i]);
        }

        if (mOtherSortSelect.SortKind == 2)
        {
            if (mOtherSortSelect.SortHS)
            {
                mSortSelectText.text = GFunction.GetCommStr(20042);

                mItemList.Sort(sortRareHighToLow);
            }
            else
            {
                mSortSelectText.text = GFunction.GetCommStr(20043);

                mItemList.Sort(sortRareLowToHigh);
            }
        }
        else
        {
            mSortSelectText.text = GFunction.GetCommStr(20031);
        }

        showItemList();
    }

    /// <summary>
    /// Walks the row list from the end so removing an entry never shifts the ones still to visit,
    /// destroying each row object.
    /// </summary>
    private void clearObjList()
    {
        GameObject tmp;

        for (int i = mObjList.Count - 1; i >= 0; i--)
        {
            tmp = mObjList[i];
            mObjList.Remove(tmp);
            UnityEngine.Object.Destroy(tmp);
        }
    }

    /// <summary>
    /// Rebuilds the rows from mItemList by cloning the hidden template under the same parent,
    /// stacking them ITEM_HIGH apart; an empty list shows the no-item text instead.
    /// </summary>
    private void showItemList()
    {
        clearObjList();

        if (mItemList.Count > 0)
        {
            mNoItemTextObj.SetActive(false);

            Vector3 localPos = mItemObj.transform.localPosition;
            GameObject tmp;

            for (int i = 0; i < mItemList.Count; i++)
            {
                tmp = UnityEngine.Object.Instantiate(mItemObj);
                mObjList.Add(tmp);
                tmp.transform.parent = mItemObj.transform.parent;
                tmp.transform.localScale = Vector3.one;
                // Rows keep the template's x and z and step down in y, so row 0 sits exactly where
                // the template is.
                tmp.transform.localPosition = new Vector3(localPos.x, localPos.y - (i * ITEM_HIGH), localPos.z);
                setItem(tmp, mItemList[i]);
                tmp.SetActive(true);
            }
        }
        else
        {
            mNoItemTextObj.SetActive(true);
        }
    }

    /// <summary>
    /// Fills one row: reward display, material slots "0" to "5", and a click that opens the
    /// material window for this entry. A zero material id means no material in that slot, and the
    /// slot object is destroyed.
    /// </summary>
    private void setItem(GameObject obj, ushort robID)
    {
        GameObject tmpObj;
        GameObject matObjPar = GameObjectUtil.FindChildGameObjectByName(obj, "Material");
        GameObject[] matObj = new GameObject[6] {
            GameObjectUtil.FindChildGameObjectByName(matObjPar, "0"),
            GameObjectUtil.FindChildGameObjectByName(matObjPar, "1"),
            GameObjectUtil.FindChildGameObjectByName(matObjPar, "2"),
            GameObjectUtil.FindChildGameObjectByName(matObjPar, "3"),
            GameObjectUtil.FindChildGameObjectByName(matObjPar, "4"),
            GameObjectUtil.FindChildGameObjectByName(matObjPar, "5")
        };
        TRobbery robberyData = GFunction.GetRobberyData(robID);
        UILabel itemName;

        if (GData.mIsInFirstTime)
        {
            // In tutorial mode the fixed tutorial entry is shown whatever robID was passed.
            robberyData = GetNoviceRobberyData();
        }

        tmpObj = GameObjectUtil.FindChildGameObjectByName(obj, "Reward");
        // The label is captured by the click delegate below, so the material window title shows
        // whatever name SetReward wrote into it.
        itemName = ComponentUtil.GetChildComponentByName<UILabel>(tmpObj, "Name");

        if (tmpObj != null)
        {
            if (GData.mIsInFirstTime)
            {
                GFunction.SetReward(tmpObj, robberyData.item, true, false, false, false, false);
            }
            else
            {
                GFunction.SetReward(tmpObj, robberyData.item, true, false, true, false, false);
            }
        }

        for (int i = 0; i < matObj.Length; i++)
        {
            if (robberyData.material[i] == 0)
            {
                UnityEngine.Object.Destroy(matObj[i]);
                continue;
            }

            setMaterial(matObj[i], robberyData.material[i], robID);
        }

        UIEventListener.Get(obj).onClick = delegate(GameObject go)
        {
            openMaterial(itemName.text, robID);
        };
    }

    /// <summary>
    /// Fills one material card with rarity frame, icon and an owned count shown as "count/1", and
    /// for cards with a BoxCollider wires long-press to item details and tap to clickEmptyMaterial;
    /// list rows and window cards both go through here.
    /// </summary>
    private void setMaterial(GameObject obj, ushort matID, ushort robID)
    {
        GameObject itemObj = GameObjectUtil.FindChildGameObjectByName(obj, "Item");
        UISprite tmp = ComponentUtil.GetChildComponentByName<UISprite>(itemObj, "ItemRating");
        UITexture tex = ComponentUtil.GetChildComponentByName<UITexture>(itemObj, "ItemIcon");
        UILabel label = ComponentUtil.GetChildComponentByName<UILabel>(obj, "Num");
        Com_LongClick longClickScript;

        TRobItem robItemData = GFunction.GetRobItemData(matID);

        if (tmp != null)
        {
            tmp.spriteName = GFunction.GetRarityFrame((int)robItemData.rareVal, false);
        }

        if (tex != null)
        {
            GTextureSys.SetItemHeadTexEX(tex, matID);
        }

        if (label != null)
        {
            // Missing materials show a colored 0 ahead of the "/1" suffix, so an owned count of 1
            // reads "1/1".
            if (GData.mPlayerRobMatItem.ContainsKey(matID))
            {
                label.text = (GData.mPlayerRobMatItem[matID]) + "";
            }
            else
            {
                label.text = GConst.COLOR_AY[1] + 0 + "</color>";
            }

            label.text += "/1";

            // While tutorial 214 is active the count text is overridden by step: before 1412 only
            // material 40068 reads as owned, from 1412 through 1416 both read as owned, after that
            // both read as missing.
            if (GData.mIsInFirstTime && UI_NoviceTeaching.CheckFirstTimeTeachStep(214, -1) > 0)
            {
                if (UI_NoviceTeaching.mCurrentStep < 1412)
                {
                    if (matID == 40068)
                    {
                        label.text = "1/1";
                    }
                    else
                    {
                        label.text = GConst.COLOR_AY[1] + "0/1";
                    }
                }
                else if (UI_NoviceTeaching.mCurrentStep <= 1416)
                {
                    label.text = "1/1";
                }
                else
                {
                    label.text = GConst.COLOR_AY[1] + "0/1";
                }
            }
        }

        // Cards without a BoxCollider get no click or long-press handlers.
        if (obj.GetComponent<BoxCollider>() == null)
        {
            return;
        }

        longClickScript = G_EventLongClick.Get(obj);
        longClickScript.onLongClick = delegate(GameObject a)
        {
            MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_ID(EItemHintKind.Item, matID, null);
        };

        UIEventListener.Get(obj).onClick = delegate(GameObject go)
        {
            clickEmptyMaterial(robID, matID);
        };

        // The rest only applies during an active tutorial 214: long-press details are disabled,
        // and before step 1412 the tap on material 40067 is assigned again to the same
        // clickEmptyMaterial call.
        if (!GData.mIsInFirstTime)
        {
            return;
        }

        if (UI_NoviceTeaching.CheckFirstTimeTeachStep(214, -1) <= 0)
        {
            return;
        }

        G_EventLongClick.Get(obj).onLongClick = null;

        if (UI_NoviceTeaching.mCurrentStep < 1412 && matID == 40067)
        {
            UIEventListener.Get(obj).onClick = delegate(GameObject go)
            {
                clickEmptyMaterial(robID, matID);
            };
        }
    }

    /// <summary>
    /// Opens the material window for an entry, remembering its name and id in the static fields for
    /// the after-battle return. Cards are created or reused for every nonzero material, cloned
    /// cards for empty slots are destroyed, and the OK button is rebound to exchange this entry.
    /// </summary>
    private void openMaterial(string name, ushort robID)
    {
        mLastItemName = name;
        mLastRobID = robID;

        mItemNameLabel.text = name;

        TRobbery robberyData = GFunction.GetRobberyData(robID);

        if (GData.mIsInFirstTime)
        {
            robberyData = GetNoviceRobberyData();
        }

        int matNum = 0;
        for (int i = 0; i < robberyData.material.Length; i++)
        {
            if (robberyData.material[i] > 0)
            {
                matNum++;

                // Clones slot 0 on first need and keeps the clone for later windows; slot 0 is
                // never destroyed because the i > 0 check protects the clone source.
                if (mMatCardObj[i] == null)
                {
                    mMatCardObj[i] = UnityEngine.Object.Instantiate(mMatCardObj[0]);
                    mMatCardObj[i].transform.parent = mMatCardObj[0].transform.parent;
                    mMatCardObj[i].transform.localScale = Vector3.one;
                }

                setMaterial(mMatCardObj[i], robberyData.material[i], robID);
            }
            else if (mMatCardObj[i] != null && i > 0)
            {
                UnityEngine.Object.Destroy(mMatCardObj[i]);
                mMatCardObj[i] = null;
            }
        }

        if (matNum == 0)
        {
            UnityEngine.Debug.LogWarning(robID + " : " + "此掠奪素材數量為零，請通知企劃 !!!");
        }

        // Lays the cards out with the MAT_POS row for the counted materials; two materials place
        // cards 0 and 1 at x -159 and 159.
        for (int i = 0; i < matNum; i++)
        {
            mMatCardObj[i].transform.localPosition = MAT_POS[matNum - 1][i];
        }

        // The OK handler is replaced on every open, so it always exchanges the entry currently
        // shown.
        UIEventListener.Get(mOkBtn).onClick = delegate(GameObject go)
        {
            clickExchangeBtn(robID);
        };

        mMatWindowObj.SetActive(true);
        mBattleWindowObj.SetActive(false);

        if (GData.mIsInFirstTime)
        {
            UI_NoviceTeaching.CheckFirstTimeTeach(214, 1406);
        }
    }

    /// <summary>
    /// Hides both the material and battle windows, leaving only the tab list.
    /// </summary>
    private void closeMaterial(GameObject obj)
    {
        mMatWindowObj.SetActive(false);
        mBattleWindowObj.SetActive(false);
    }

    /// <summary>
    /// Exchange flow: in tutorial mode a true result from the step check consumes the click;
    /// otherwise the click is ignored while a server reply is pending, and without every material a
    /// message box is shown instead of sending.
    /// </summary>
    private void clickExchangeBtn(ushort robID)
    {
        if (GData.mIsInFirstTime)
        {
            if (UI_NoviceTeaching.CheckFirstTimeTeach(214, 1414))
            {
                return;
            }
        }

        if(GFunction.IsWaitServer())
        {
            return;
        }

        if (!GFunction.isAllMaterialExist(robID))
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(90016), null);
            return;
        }

        sendRobItemExchange(robID);
    }

    /// <summary>
    /// Shows the exchanged item: clears and refills UI_LuckyBag data, hides the window mask, and
    /// starts the loading animation whose end shows the bag.
    /// </summary>
    public void showExchangeItem(TCommItemData item)
    {
        UI_LuckyBag.ResetData();
        mMatWindowMask.SetActive(false);
        UI_LuckyBag.AddData(item);
        showLoading();
    }

    /// <summary> 顯示Loading條及數字 </summary>
    private void showLoading()
    {
        // The bar and the percentage label tween from 0 to full over the same half second; only
        // the bar's tween has a completion callback, so showLoadingEnd runs once.
        mLoadingObj.SetActive(true);
        UISprite tmp = ComponentUtil.GetChildComponentByName<UISprite>(this.mLoadingObj, "Bar");
        UILabel count = ComponentUtil.GetChildComponentByName<UILabel>(mLoadingObj, "Count");

        if (tmp != null)
        {
            tmp.fillAmount = 0;
            DOTweentUtil.UISpireFillRun(tmp, 0f, 1f, LOADING_TIME, showLoadingEnd, 0f, Ease.Linear);
        }
        if (count != null)
        {
            count.text = "0%";
            DOTweentUtil.LabelNumRun(count, 0f, 100f, 0.5f, null, 0f, Ease.Linear, "", "%");
        }
    }

    /// <summary>
    /// Restores the mask, opens UI_LuckyBag, and rebuilds the current tab so rows reflect current
    /// material data.
    /// </summary>
    private void showLoadingEnd()
    {
        mLoadingObj.SetActive(false);
        mMatWindowMask.SetActive(true);
        MonoSingleton<UI_LuckyBag>.Inst.Show(true);
        refreshPage();
    }
 
    /// <summary>
    /// Handles a tap on a material: tutorial mode jumps straight to the fixed opponent; a material
    /// already held does nothing; a cached list no older than REFRESH_PLAYER_COUNT is reused;
    /// otherwise a new request is sent unless one is pending.
    /// </summary>
    private void clickEmptyMaterial(ushort robID, ushort matID)
    {
        if (GData.mIsInFirstTime)
        {
            openBattleList(matID);
            UI_NoviceTeaching.CheckFirstTimeTeach(214, 1407);
            return;
        }

        if (GData.mPlayerRobMatItem.ContainsKey(matID))
        {
            return;
        }

        double time;
        TRobPlayerList data;

        if (mRobPlayerList.ContainsKey(matID))
        {
            time = GFunction.GetRealTimeTotalSecs();
            data = mRobPlayerList[matID];

            // Example: a list stored at 1000 s is reused on a tap at 1250 s (250 ≤ 300) but
            // refetched at 1301 s.
            if (time - data.getTime <= REFRESH_PLAYER_COUNT)
            {
                openBattleList(matID);
                return;
            }
        }

        if (GFunction.IsWaitServer())
        {
            return;
        }

        sendRobPlayer(robID, matID);
    }

    /// <summary>
    /// Fills the battle window from the cached opponents of a material, showing at most six and
    /// hiding the rest, then swaps the material window for the battle window. Without a cached
    /// list, or with an empty one, a message box is shown and the windows stay as they are.
    /// </summary>
    private void openBattleList(ushort matID)
    {
        TRobPlayerList robPList;
        TRobPlayer[] robPArray;
        int robPCount = 0;
        int i;

        if (GData.mIsInFirstTime)
        {
            // Tutorial mode shows one NPC opponent with fixed card 29941, NPC team 1 and level 1
            // in the first slot.
            setPlayerInfo(1, matID, mPlayerObj[0], 29941, GFunction.GetNpcTeamStr(1), 1, true);

            for (i = 1; i < mPlayerObj.Length; i++)
            {
                mPlayerObj[i].SetActive(false);
            }
        }
        else
        {
            if (!mRobPlayerList.ContainsKey(matID))
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(90019), null);
                return;
            }

            robPList = mRobPlayerList[matID];

            if (robPList.pList.Count <= 0)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(90019), null);
                return;
            }

            robPArray = robPList.pList.ToArray();
            robPCount = robPArray.Length;

            // Extra opponents beyond the six slots are ignored.
            for (i = 0; i < robPCount && i < mPlayerObj.Length; i++)
            {
                setPlayerInfo(robPArray[i].playerID, matID, mPlayerObj[i], robPArray[i].cardID, robPArray[i].name, robPArray[i].lv, (robPArray[i].playerID < NPC_PLAYER_ID));
            }

            for (i = robPCount; i < mPlayerObj.Length; i++)
            {
                mPlayerObj[i].SetActive(false);
            }
        }

        updateRobberyEnergy();

        mMatWindowObj.SetActive(false);
        mBattleWindowObj.SetActive(true);
    }

    /// <summary>
    /// Returns from the opponent list to the material window.
    /// </summary>
    private void closeBattleList(GameObject obj)
    {
        mMatWindowObj.SetActive(true);
        mBattleWindowObj.SetActive(false);
    }

    /// <summary>
    /// Writes AP as "label current/max" into the battle window label, adding the recovery countdown
    /// when below max; the top label gets "MAX" or the countdown. The fill ratio is current over
    /// max, so 3 of 5 gives 0.6, with max 0 treated as empty.
    /// </summary>
    public void updateRobberyEnergy()
    {
        // 更新 AP介面訊息
        mEnergyLabel.text = GFunction.GetCommStr(90011) + GConst.DIS_SYML + GData.mPvpData.robAP + @"/" + ((int)GData.mPvpData.robMaxAP);
        mAPTimeLabel.text = GFunction.GetCommStr(90011);
        if (GData.mPvpData.robAP >= GData.mPvpData.robMaxAP)
        {
            mAPTimeLabel.text += "MAX";
        }
        else
        {
            mEnergyLabel.text += GConst.TEXT_MARK_L + getRobApTime() + GConst.TEXT_MARK_R;
            mAPTimeLabel.text += getRobApTime();
        }

        // 迴圈體力條
        mApSprite.fillAmount = GData.mPvpData.robMaxAP > 0
            ? (float)GData.mPvpData.robAP / GData.mPvpData.robMaxAP
            : 0;
    }

    /// <summary>
    /// Formats seconds until the next AP recovery, floored to whole seconds; once the recovery time
    /// has passed it formats zero instead of a negative span.
    /// </summary>
    private string getRobApTime()
    {
        // 取得體力計時
        double time = GFunction.GetRealTimeTotalSecs();

        if (GData.mPvpData.robAPRecTime >= time)
        {
            return GFunction.GetSimpleTime((uint)System.Math.Floor(GData.mPvpData.robAPRecTime - time));
        }

        return GFunction.GetSimpleTime(0);
    }

    /// <summary>
    /// Opponent tap: tutorial mode starts the scripted battle without checks; otherwise zero AP
    /// offers to buy AP, and failed team checks show messages 80023 or 80032 before any battle
    /// starts.
    /// </summary>
    private void clickRobBtn(int playerID, ushort matID)
    {
        if (GData.mIsInFirstTime)
        {
            startRobBattle(playerID, matID);
            UI_NoviceTeaching.CheckFirstTimeTeach(214, 1411);
            return;
        }

        if (GData.mPvpData.robAP <= 0)
        {
            robApEmpty();
            return;
        }

        if (!GFunction.ChkBattleTeamLife(GData.mPvpData.atkTeamIdx, false))
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(80023), null);
            return;
        }

        if (!GFunction.ChkBattleTeamInfirmary(GData.mPvpData.atkTeamIdx, false))
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(80032), null);
            return;
        }

        startRobBattle(playerID, matID);
    }

    /// <summary>
    /// Offers the AP product via GFunction.CheckAskProduct, with BuyRobAP as the purchase callback;
    /// ignored while a server reply is pending.
    /// </summary>
    private void robApEmpty()
    {
        if (GFunction.IsWaitServer())
        {
            return;
        }

        GFunction.CheckAskProduct(EProductType.RobAP, BuyRobAP);
    }

    /// <summary>
    /// Builds the purchase prompt by formatting the AP product price from GData.mStoreSaveDic into
    /// string 90013, then starts the store purchase.
    /// </summary>
    private void BuyRobAP()
    {
        string msg = string.Format(GFunction.GetCommStr(90013), GData.mStoreSaveDic[(ushort)EProductType.RobAP].Price);

        GFunction.BuyStoreProduct(EProductType.RobAP, msg, null, null);
    }

    /// <summary> 
    /// 打倒敵房，進入戰鬥 
    /// </summary>
    private void startRobBattle(int playerID, ushort matID)
    {
        PacketData tmpMsg;

        // Tutorial battles run locally: a hand-built packet with a zero uint, card 29941, and the
        // values 1 and 1 is fed straight to BattleSys.getRobberyStart, then the battle scene
        // loads, without any server request.
        if (GData.mIsInFirstTime)
        {
            MonoSingleton<UI_MainBottom>.Inst.closeMain();
            BattleSys.BattleSysStart();

            tmpMsg = new PacketData();
            tmpMsg.Push<uint>(0, false);
            tmpMsg.Push<ushort>(29941, false);
            tmpMsg.Push<ushort>(1, false);
            tmpMsg.Push<byte>(1, false);

            BattleSys.getRobberyStart(tmpMsg);
            CoroutineManager.StartCoroutineEx(BattleSys.LoadBattle(false), false);
            return;
        }

        if (GFunction.IsWaitServer())
        {
            return;
        }

        // The used opponent list is dropped so the next tap on this material fetches a fresh one.
        mRobPlayerList.Remove(matID);

        // Spending from full AP starts the recovery timer one hour ahead; below full the existing
        // timer is kept. Example: 5 of 5 sets the timer to now + 3600 s and leaves 4.
        if (GData.mPvpData.robAP == GData.mPvpData.robMaxAP)
        {
            GData.mPvpData.robAPRecTime = GFunction.GetRealTimeTotalSecs() + 3600;
        }
        GData.mPvpData.robAP--;

        BattleSys.sendRobberyStart(playerID, matID);
    }

    /// <summary> 
    /// 設定敵房資訊
    /// </summary>
    private void setPlayerInfo(int playerID, ushort matID, GameObject obj, ushort cardID, string name, int lv, bool isNpc)
    {
        UISprite rarity;
        UISprite profession;
        UITexture tex;
        UILabel nameLabel;
        UILabel levelLabel;
        UILabel markLabel;
        GameObject clickArea;
        TBattleCharData battleChar;
        UI_Fight dummy;

        dummy = this;

        rarity = ComponentUtil.GetChildComponentByName<UISprite>(obj, "ItemRating");
        profession = ComponentUtil.GetChildComponentByName<UISprite>(obj, "Profession");
        tex = ComponentUtil.GetChildComponentByName<UITexture>(obj, "Photo");
        nameLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "Name");
        levelLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "Mark");
        markLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "Difficulty");
        clickArea = GameObjectUtil.FindChildGameObjectByName(obj, "ClickArea");
        battleChar = GFunction.GetBattleCharData(cardID);

        if (rarity != null)
        {
            rarity.spriteName = GFunction.GetRarityFrame((byte)battleChar.rareVal, true);
        }

        if (profession != null)
        {
            profession.spriteName = GFunction.GetProfessionPic((byte)battleChar.occuType);
        }

        if (tex != null)
        {
            GTextureSys.SetCharHeadTexEX(tex, cardID);
        }

        if (nameLabel != null)
        {
            nameLabel.text = name;
        }

        if (levelLabel != null)
        {
            levelLabel.text = GFunction.GetCommStr(90001) + GConst.DIS_SYML + lv;
        }

        if (markLabel != null)
        {
            markLabel.text = GFunction.GetCommStr(90002);

            if (isNpc)
            {
                markLabel.text += GFunction.GetCommStr(90010);
            }
            else
            {
                // Gap is opponent level minus own level: 16 or more, 10 to 15, 4 to 9, -3 to 3,
                // -10 to -4, -16 to -11, and below -16 each pick a string from 90003 to 90009.
                // Example: level 35 against own level 30 gives 5, so 90005.
                int lvNum = lv - GData.mRoleData.roleLV;
                if (lvNum >= 16)
                {
                    markLabel.text += GFunction.GetCommStr(90003);
                }
                else if (lvNum >= 10)
                {
                    markLabel.text += GFunction.GetCommStr(90004);
                }
                else if (lvNum >= 4)
                {
                    markLabel.text += GFunction.GetCommStr(90005);
                }
                else if (lvNum >= -3)
                {
                    markLabel.text += GFunction.GetCommStr(90006);
                }
                else if (lvNum >= -10)
                {
                    markLabel.text += GFunction.GetCommStr(90007);
                }
                else if (lvNum >= -16)
                {
                    markLabel.text += GFunction.GetCommStr(90008);
                }
                else
                {
                    markLabel.text += GFunction.GetCommStr(90009);
                }
            }
        }

        if (clickArea != null)
        {
            // The delegate captures playerID and matID per call, so each slot starts its own
            // battle.
            UIEventListener.Get(clickArea).onClick = delegate(GameObject go)
            {
                dummy.clickRobBtn(playerID, matID);
            };
        }

        obj.SetActive(true);
    }

    /// <summary>
    /// Called after a robbery battle: destroys the battle UI, reopens this page through
    /// UI_MainBottom with show and destroy callbacks, then starts the coroutine that returns to the
    /// last tab.
    /// </summary>
    public void robBattleFinish(bool isWin, ushort matID = 0)
    {
        MonoSingleton<UI_Battle>.DestroyInst();
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.PVP_ROBBERY,
            delegate
            {
                MonoSingleton<UI_Fight>.Inst.Show(true);
            }, delegate
            {
                MonoSingleton<UI_Fight>.DestroyInst();
            }, GFunction.getPageTitle(EPage.PVP_ROBBERY), false, 1);

        CoroutineManager.StartCoroutineEx(openLastPage(isWin, matID), false);
    }

    /// <summary>
    /// Waits frame by frame until mIsComplete is set, then reopens the tab matching the item kind
    /// of the last opened entry (the tutorial entry in tutorial mode) and shows a loss,
    /// material-gained or other-win message whose OK leads to clickBattleEndOK.
    /// </summary>
    private IEnumerator openLastPage(bool isWin, ushort matID)
    {
        TRobbery robData;
        string msg;

        while (!mIsComplete)
        {
            yield return null;
        }

        robData = GFunction.GetRobberyData(mLastRobID);

        if (GData.mIsInFirstTime)
        {
            robData = GetNoviceRobberyData();
        }

        switch ((ECommItmKind)robData.item.itemKind)
        {
            case ECommItmKind.Weapon:
                mPage = ERobPage.None;
                openWeapon(null);
                break;
            case ECommItmKind.Armor:
                mPage = ERobPage.None;
                openArmor(null);
                break;
            case ECommItmKind.Item:
                mPage = ERobPage.None;
                openOther(null);
                break;
        }

        msg = string.Empty;

        // A loss gives 90020; a win with a nonzero material id gives 90014; a win with material id
        // 0 gives 90015.
        if (!isWin)
        {
            msg = GFunction.GetCommStr(90020);
        }
        else if (matID > 0)
        {
            // 得到素材
            msg = GFunction.GetCommStr(90014);
        }
        else
        {
            msg = GFunction.GetCommStr(90015);
        }

        if (GData.mIsInFirstTime)
        {
            UI_NoviceTeaching.CheckFirstTimeTeach(214, 141101);
        }

        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(msg, clickBattleEndOK);
        QuickLoadingEff.LoadingEnd();
    }

    /// <summary>
    /// After the result message, reopens the last material window: in tutorial mode when the step
    /// check returns true, otherwise when isMaterialExist holds for the last robbery id.
    /// </summary>
    private void clickBattleEndOK(params int[] praAy)
    {
        if (GData.mIsInFirstTime)
        {
            if (UI_NoviceTeaching.CheckFirstTimeTeach(214, 1413))
            {
                openMaterial(mLastItemName, mLastRobID);
                return;
            }
        }

        if(GFunction.isMaterialExist(mLastRobID))
        {
            openMaterial(mLastItemName, mLastRobID);
        }
    }
    #endregion

    #region Click BtnEvent
    /// <summary>
    /// Opens chat as a level-B page; both the show and the close callbacks refresh the badge, since
    /// UpdateMsgNum hides it while chat is visible.
    /// </summary>
    private void ClickChatBtn()
    {
        MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.CHAT,
            delegate ()
            {
                MonoSingleton<UI_Chat>.Inst.Show(true);
                UpdateMsgNum();
            },
            delegate ()
            {
                UISingleton<UI_Chat>.CloseAndDestroy();
                UpdateMsgNum();
            }, "");
    }

    private void ClickHelp()
    {
        MonoSingleton<UI_Help>.Inst.OpenHelp(EHelpType.BATTLE, EHelpShowData.FIGHT);
    }

    /// <summary>
    /// Clears UI_BattleSetting's static data before opening the fight battle settings page.
    /// </summary>
    private void ClickSetting()
    {
        UI_BattleSetting.ClearStaticData();
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.SETTING,
            delegate
            {
                MonoSingleton<UI_BattleSetting>.Inst.OpenFightBattleSetting();
            }, delegate
            {
                MonoSingleton<UI_BattleSetting>.Inst.CloseBattleSetting();
            }, "", true, 1);
    }

    /// <summary>
    /// Opens the PVP report page with view 3 and destroys it on close.
    /// </summary>
    private void ClickReport()
    {
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.PVPREPORT,
            delegate
            {
                MonoSingleton<UI_PvpReport>.Inst.OpenPvpReport(3);
            }, delegate
            {
                UISingleton<UI_PvpReport>.CloseAndDestroy();
            }, "", true, 1);
    }
    #endregion

    #region Other OP
    /// <summary>
    /// Applies on or off sprites to all three tab buttons in one call, so exactly the flagged tab
    /// looks active.
    /// </summary>
    private void setAllPageObj(bool isWeaponOn, bool isArmorOn, bool isOtherOn)
    {
        setPageObj(mWeaponPageObj, isWeaponOn);
        setPageObj(mArmorPageObj, isArmorOn);
        setPageObj(mOtherPageObj, isOtherOn);
    }

    /// <summary>
    /// Buttons without a child "Sprite" are left unchanged.
    /// </summary>
    private void setPageObj(GameObject obj, bool isOn)
    {
        UISprite tmp = ComponentUtil.GetChildComponentByName<UISprite>(obj, "Sprite");

        if (tmp == null)
        {
            return;
        }

        tmp.spriteName = isOn == false 
            ? PAGE_SPRITE_OFF 
            : PAGE_SPRITE_ON;
    }
    #endregion

    #region Click SortSelect
    /// <summary>
    /// Opens the shared filter and sort dialog for the current tab with that tab's settings; with
    /// no tab open nothing happens.
    /// </summary>
    private void clickSortSelectBtn(GameObject obj)
    {
        switch (mPage)
        {
            case ERobPage.Weapon:
                MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(ESortPage.Rob_Weapon, mWeaponSortSelect, false, clickWeaponSortSelectOK);
                break;
            case ERobPage.Armor:
                MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(ESortPage.Rob_Armor, mArmorSortSelect, false, clickArmorSortSelectOK);
                break;
            case ERobPage.Other:
                MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(ESortPage.Rob_Other, mOtherSortSelect, false, clickOtherSortSelectOK);
                break;
        }
    }

    /// <summary>
    /// After the dialog confirms, rereads the saved settings and refilters the current base list
    /// without rereading the robbery dictionary.
    /// </summary>
    private void clickWeaponSortSelectOK()
    {
        mWeaponSortSelect = UI_FilterSortCommon.GetSortData(ESortPage.Rob_Weapon, default(TSortFilterDataSave));
        setSortSelectWeaponList();
    }

    private void clickArmorSortSelectOK()
    {
        mArmorSortSelect = UI_FilterSortCommon.GetSortData(ESortPage.Rob_Armor, default(TSortFilterDataSave));
        setSortSelectArmorList();
    }

    private void clickOtherSortSelectOK()
    {
        mOtherSortSelect = UI_FilterSortCommon.GetSortData(ESortPage.Rob_Other, default(TSortFilterDataSave));
        setSortSelectOtherList();
    }
    #endregion

    #region Qsort
    /// <summary>
    /// Comparer for List.Sort by reward rarity: positive when the first entry's rarity is greater,
    /// negative when smaller, zero when equal; List.Sort is unstable, so equal rarities may change
    /// order.
    /// </summary>
    private int sortRareHighToLow(ushort robID1, ushort robID2)
    {
        TRobbery data1 = GFunction.GetRobberyData(robID1);
        TRobbery data2 = GFunction.GetRobberyData(robID2);

        if (data1.item.itemRarity > data2.item.itemRarity)
        {
            return 1;
        }
        else if (data1.item.itemRarity == data2.item.itemRarity)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Comparer with the signs flipped: positive when the first entry's rarity is smaller, negative
    /// when greater, zero when equal.
    /// </summary>
    private int sortRareLowToHigh(ushort robID1, ushort robID2)
    {
        TRobbery data1 = GFunction.GetRobberyData(robID1);
        TRobbery data2 = GFunction.GetRobberyData(robID2);

        if (data1.item.itemRarity < data2.item.itemRarity)
        {
            return 1;
        }
        else if (data1.item.itemRarity == data2.item.itemRarity)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }
    #endregion

    #region Novice Robbery
    /// <summary>
    /// Builds the fixed tutorial robbery entry: id 0, an item-kind reward with rarity 1, and two
    /// materials, 40068 and 40067, in slots 0 and 1, which setMaterial and openMaterial treat
    /// specially during tutorial steps.
    /// </summary>
    private TRobbery GetNoviceRobberyData()
    {
        TRobbery tmp = new TRobbery(true);

        tmp.item.itemKind = (int)ECommItmKind.Item;
        tmp.item.itemPraAy[0] = 1;

        tmp.id = 0;
        tmp.item.itemRarity = 1;
        tmp.item.itemPraAy[1] = 1;
        tmp.material[0] = 40068;
        tmp.material[1] = 40067;

        return tmp;
    }
    #endregion
}
