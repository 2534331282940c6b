/*
 * Drives a guild menu screen with five pages (menu, create, search, check, apply). ShowUI switches
 * between them, records a back-stack and hands each page's setup to the title-bar callbacks of
 * UI_MainBottom. Requests go out as PacketData messages under one command byte. The public Recive
 * methods parse the answers into GData lists or a single guild record, then open the matching
 * page. SetList turns those lists into cloned guild boxes inside a clipped panel, and the check
 * page keeps only seven boxes that it recycles while dragging. OnLoadComplete has to run first: it
 * creates the collections, finds the child widgets, wires the buttons and starts preloading guild
 * pictures into a cache keyed by picture id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_GuildMenu : UISingleton<UI_GuildMenu>
{
    #region 常量定義
    // 公會基礎設施名稱字串ID
    private const int GUILD_BASE_STR_ID = 50105;
    private const int GUILD_ATKBASE_STR_ID = 50106;
    private const int GUILD_DEFBASE_STR_ID = 50107;
    private const int GUILD_ENERGYBASE_STR_ID = 50108;
    /// <summary>
    /// Text id of the member-count label, which SetGuildBox joins with the count, "/" and the
    /// maximum.
    /// </summary>
    private const int GUILD_MEMBER_STR_ID = 50126;

    // 畫面中列出幾個公會
    private const int SHOW_BOX_COUNT = 7;
    // 公會列表的起始Y值
    private const float SEARCH_BOX_START_Y = 170f;
    /// <summary>
    /// Check-list boxes start lower than search boxes; CreateBox places box idx at the start minus
    /// 200 per index, so check boxes sit at 460, 260, 60 and so on.
    /// </summary>
    private const float CHECK_BOX_START_Y = 460f;
    // 公會列表間的Y值 Y差
    private const float BOX_SPACING = 200;
    // 移到申請介面的Y位置
    private const float APPLY_BOX_Y = 380f;
    // 請求列表間距時間
    private const float GET_FRIENDCHECK_SPACING_TIME = 5;

    /// <summary>
    /// Prefix of the picture resource names built in GetGuildResName; ShowLog lines also start with
    /// it.
    /// </summary>
    private const string GUILD_PIC_STR = "G";
    private const string GUILD_ID_STR = "No.";
    private const string GUILD_MEMBER_STR = "/";
    /// <summary>
    /// NGUI color markup that SetBuild puts before the creation cost when the player's coins fall
    /// short, so the number shows in red.
    /// </summary>
    private const string RED_COLOR_STR = "[c][FF0000]";
    /// <summary>
    /// Shown after a facility name instead of its level once GFunction.ChkIsFacilityLvMax reports
    /// the top level.
    /// </summary>
    private const string BASE_LVMAX_STR = "MAX";
    #endregion

    // 是否顯示公會紀錄
    private bool mIsShowLog = false;
    // 確認列表是否是申請
    private bool mIsApply = false;
    // 顯示頁面
    private UIPage mShowPage;
    // 返回頁面
    private UIPage mBackPage;
    // 上一個頁面
    private Stack<UIPage> mBeforePage;

    // 主選單界面
    private GameObject mMenu;
    // 建立公會界面
    private GameObject mBuild;
    // 檢視申請界面
    private GameObject mApply;
    // 查詢界面
    private GameObject mSearch;

    // 快取公會數據
    private List<TGuildData> mCacheGuildData;
    // 公會盒List
    private List<TGuildBoxObj> mGuildBoxDic;
    // 公會ListBox
    private GameObject mSampleGuildBox;
    // 查詢鈕
    private GameObject mSearchBtn;
    // 底部遮罩
    private GameObject mBottomObj;
    // 上部遮罩
    private GameObject mTopObj;
    // 拖曳箱
    private GameObject mDragBox;
    // 列表面板
    private UIPanel mListPanel;
    // 查詢Input
    private UIInput mSearchInput;
    // 暫時列表物件
    private TGuildBoxObj mTempObj;
    // 拖曳前公會列表數量
    private int mBoxCount;
    // 拖曳index
    private int mBoxIdx;
    // 拖到下一個需要的間距
    private float mMoveSpacing;

    // 左鈕
    private GameObject mLeftBtn;
    // 右鈕
    private GameObject mRightBtn;
    // 建立公會鈕
    private GameObject mCreateGuildBtn;

    // 公會名稱Input
    private UIInput mGuildNameInput;
    //公會圖片
    private UITexture mGuildPic;
    // 花費款項
    private UILabel mCostMoneyL;
    // 快取公會圖片
    private Dictionary<ushort, Texture> mCachePicDic;
    // 圖片編號
    private ushort mGuildPicID;
    // 花費鑽數
    private int mCostMoney;

    // 申請按鈕
    private GameObject mApplyBtn;
    // 取消按鈕
    private GameObject mCancelBtn;
    // 申請公會盒
    private TGuildBoxObj mApplyGuildBox;

    // 公會申請訊息
    private UILabel mGuildApplyInfo;
    // 公會訊息
    private UILabel mGuildMessage;

    // 暫時公會數據
    private TGuildData mTempGuildData;
    // 公會盒ID
    private int mBoxGuildId = 0;
    // 請求公會列表
    public static bool mIsNeedGetServerGuildData = true;
    // 請求查詢伺服器
    public static bool mIsNeedGetServerSearchData = true;
    // 請求申請列表伺服器
    public static bool mIsNeedGetServerCheckData = true;

    // 列表面板大小
    private readonly Vector4 SEARCH_LIST_PANEL = new Vector4(465f, 610f, 930f, 1100f);
    /// <summary>
    /// NGUI clip regions given as center x, center y, width and height. SetList switches between
    /// them, and the check region is taller and centered lower than the search one.
    /// </summary>
    private readonly Vector4 CHECK_LIST_PANEL = new Vector4(465f, 1165f, 930f, 1280f);

    #region 公會動作控制

    /// <summary>
    /// 設定List
    /// </summary>
    private void SetList()
    {
        float guildBoxPosY = 0f;    // 公會盒Y
        int limitCount = 0;         // 限制數
        float guildTopPosY = 0f;    // 遮罩Y
        int dataCount = 0;          // 數據數
        // Old clones are destroyed before the lists are cleared, because RemoveGuildBoxList walks
        // mGuildBoxDic.
        RemoveGuildBoxList();
        mCacheGuildData.Clear();
        mGuildBoxDic.Clear();
        GameObjectUtil.SetGobjActive(mSampleGuildBox, false);
        // Panel position and clip offset are reset so a rebuilt list starts at its top and the
        // offset test in ListOnDragEvent starts from zero.
        mListPanel.gameObject.transform.localPosition = Vector3.zero;
        mListPanel.clipOffset = new Vector2(0f, 0f);

        // Search mode copies every search result and builds one box per entry, with no pooling and
        // no per-box drag handler.
        if (mShowPage == UIPage.SEARCH)
        {
            guildTopPosY = SEARCH_BOX_START_Y;
            guildBoxPosY = SEARCH_BOX_START_Y;
            mListPanel.baseClipRegion = SEARCH_LIST_PANEL;
            dataCount = GData.mSearchGuildDataList.Count;
            for (int i = 0; i < dataCount; i++)
                mCacheGuildData.Add(GData.mSearchGuildDataList[i]);

            for (int i = 0; i < dataCount; i++)
            {
                GameObject guildBoxObj = CreateBox(i, mCacheGuildData[i].guildID, mListPanel.gameObject);
                TGuildBoxObj newBoxObj = new TGuildBoxObj(guildBoxObj);
                mGuildBoxDic.Add(newBoxObj);
                AddBtnEvent(newBoxObj.guildBox, "B_GuildBox");
            }
            // Top and Bottom were reparented into the list panel in OnLoadComplete, so these y
            // values are panel-local.
            TransformUtil.SetLocalPositionY(mBottomObj.transform, guildBoxPosY);
            TransformUtil.SetLocalPositionY(mTopObj.transform, guildTopPosY);
        }
        else if (mShowPage == UIPage.CHECK)
        {
            guildTopPosY = CHECK_BOX_START_Y;
            mListPanel.baseClipRegion = CHECK_LIST_PANEL;
            dataCount = GData.mCheckGuildDataList.Count;
            // mBoxIdx counts how many times the pool has shifted down; it is reset together with
            // the panel so boxes and data indices start aligned.
            mBoxIdx = 0;
            mMoveSpacing = BOX_SPACING;
            mListPanel.clipOffset = new Vector2(0f, 0f);
            for (int i = 0; i < dataCount; i++)
                mCacheGuildData.Add(GData.mCheckGuildDataList[i]);

            // mBoxCount first holds the total number of entries, then the number beyond the seven
            // pooled boxes, which limits how far ListOnDragEvent may shift.
            mBoxCount = mCacheGuildData.Count;
            if (mBoxCount >= SHOW_BOX_COUNT)
            {
                // Worked case with 10 entries: the bottom marker goes to 460 - 200*10 + 100 =
                // -1440, seven boxes are built and mBoxCount becomes 3.
                guildBoxPosY = CHECK_BOX_START_Y - BOX_SPACING * mBoxCount + 100f;
                limitCount = SHOW_BOX_COUNT;
                mBoxCount -= SHOW_BOX_COUNT;
            }
            else
            {
                // With fewer than seven entries, for example 5, all five boxes are built and the
                // bottom marker stays at the list start, 460.
                guildBoxPosY = CHECK_BOX_START_Y;
                limitCount = mBoxCount;
            }

            for (int i = 0; i < limitCount; i++)    // 依限制數送公會數據
            {
                GameObject guildBoxObj = CreateBox(i, mCacheGuildData[i].guildID, mListPanel.gameObject);  // 生成公會盒
                TGuildBoxObj newBoxObj = new TGuildBoxObj(guildBoxObj); // 新公會盒物件
                mGuildBoxDic.Add(newBoxObj);
                // Indexing mGuildBoxDic[i] reaches the new box because it was just appended at
                // position i; its drag events feed the recycling handler.
                UIEventListener.Get(mGuildBoxDic[i].guildBox).onDrag = ListOnDragEvent;
                AddBtnEvent(newBoxObj.guildBox, "B_GuildBox");
            }
            TransformUtil.SetLocalPositionY(mBottomObj.transform, guildBoxPosY);
            TransformUtil.SetLocalPositionY(mTopObj.transform, guildTopPosY);
        }
        // 設置公會盒數據
        DoSetGuildBoxData();
    }

    /// <summary>
    /// 設置公會盒數據
    /// </summary>
    private void DoSetGuildBoxData()
    {
        // Fills box i with cached entry i. This relies on the box list never being longer than
        // mCacheGuildData, which SetList keeps by building at most one box per entry.
        var index = 0;
        foreach (var gBox in mGuildBoxDic)
        {
            gBox.SetGuildBox(mCacheGuildData[index]);
            gBox.SetGuildPic(GetGuildPic(mCacheGuildData[index].guildPicId));
            index++;
        }
    }

    /// <summary>
    /// 設置下一個公會盒數據
    /// </summary>
    /// <param name="nextObj">下一個物件</param>
    /// <param name="idx">DataIndex</param>
    private void DoPreSetGuildBoxData(TGuildBoxObj nextObj, int idx)
    {
        // Called by ListOnDragEvent after a box moves to the other end of the pool; idx is the
        // data entry that box now shows.
        nextObj.SetGuildBox(mCacheGuildData[idx]);
        nextObj.SetGuildPic(GetGuildPic(mCacheGuildData[idx].guildPicId));
    }

    /// <summary>
    /// 取得公會圖示
    /// </summary>
    /// <param name="picId">圖片編號</param>
    /// <returns></returns>
    private Texture GetGuildPic(ushort picId)
    {
        // A picture id not (yet) preloaded gives no texture, so the box shows no picture.
        if (mCachePicDic.ContainsKey(picId))
            return mCachePicDic[picId];
        return null;
    }

    /// <summary>
    /// 移除公會盒列表
    /// </summary>
    private void RemoveGuildBoxList()
    {
        // Only destroys the clone objects; SetList clears the list itself afterwards.
        foreach (var gObj in mGuildBoxDic)
            GameObject.Destroy(gObj.guildBox);
    }

    /// <summary>
    /// 送伺服器取得列表
    /// </summary>
    private void SendServerGetList(UIPage showPage)
    {
        // Only SEARCH and CHECK send anything, and other pages leave this a no-op. Each send is
        // followed by StartWaitServer with the same command and sub id.
        PacketData sData = new PacketData();
        if (showPage == UIPage.SEARCH)
        {
            sData.SendMsg(PacketCmd.GUILD, (byte)GuildEvent.SEARCH);
            GData.mSODSocket.StartWaitServer(PacketCmd.GUILD, (byte)GuildEvent.SEARCH);
        }
        else if (showPage == UIPage.CHECK)
        {
            sData.SendMsg(PacketCmd.GUILD, (byte)GuildEvent.FRIENDCHECK);
            GData.mSODSocket.StartWaitServer(PacketCmd.GUILD, (byte)GuildEvent.FRIENDCHECK);
        }
    }

    /// <summary>
    /// 等待列表等待
    /// </summary>
    private IEnumerator WaitListSpacingTime()
    {
        // For GET_FRIENDCHECK_SPACING_TIME seconds (5) this flag stays false, so B_MenuEvt reopens
        // the cached search list instead of asking the server again.
        mIsNeedGetServerSearchData = false;
        yield return new WaitForSeconds(GET_FRIENDCHECK_SPACING_TIME);
        mIsNeedGetServerSearchData = true;
    }

    /// <summary>
    /// 等待申請列表等待
    /// </summary>
    private IEnumerator WaitApplyListSpacingTime()
    {
        // The same five-second hold for the check list. The flags are static, so the hold is
        // shared by every instance of this menu.
        mIsNeedGetServerCheckData = false;
        yield return new WaitForSeconds(GET_FRIENDCHECK_SPACING_TIME);
        mIsNeedGetServerCheckData = true;
    }

    /// <summary>
    /// 生成箱子物件
    /// </summary>
    /// <param name="idx">箱子index</param>
    /// <param name="gId">公會ID</param>
    /// <param name="aParent">父物件</param>
    /// <returns>GameObject</returns>
    private GameObject CreateBox(int idx, int gId, GameObject aParent)
    {
        // The clone is named after the guild id so that B_GuildBox can parse it back, and it is
        // switched on below whatever the sample's active state is.
        var newObj = GameObject.Instantiate(mSampleGuildBox); // 複製物件
        TransformUtil.SetParent(newObj, aParent);  // 設置父物件
        newObj.name = gId.ToString();   // 設置名稱
        // Box idx lands at its page's start y minus 200 per index; other pages such as APPLY get
        // zero, and the caller moves the box.
        if (mShowPage == UIPage.SEARCH)
            newObj.transform.localPosition = new Vector3(0, SEARCH_BOX_START_Y - BOX_SPACING * idx, 0);   // 設置箱位置
        else if (mShowPage == UIPage.CHECK)
            newObj.transform.localPosition = new Vector3(0, CHECK_BOX_START_Y - BOX_SPACING * idx, 0);   // 設置箱位置
        else
            newObj.transform.localPosition = Vector3.zero;
        GameObjectUtil.SetGobjActive(newObj, true); // 物件顯示
        return newObj;
    }

    /// <summary>
    /// 開啟申請
    /// </summary>
    /// <param name="isApply">是否可申請</param>
    private void OpenApply(int gId, bool isApply)
    {
        // SetApply later reads the flag to pick the apply or cancel button, and B_Apply and
        // B_Canel read the stored id.
        mIsApply = isApply;
        GetGuildData(gId);
        mBoxGuildId = gId;
    }
    #endregion

    #region 公會申請
    /// <summary>
    /// 設定申請
    /// </summary>
    private void SetApply()
    {
        TGuildData gData = new TGuildData(true);
        // mApplyGuildBox starts as a default struct with a null box, so the first call clones one
        // under the apply section and later calls reuse it.
        if (mApplyGuildBox.guildBox == null)
        {
            GameObject aObj = CreateBox(0, mBoxGuildId, mApply);
            mApplyGuildBox = new TGuildBoxObj(aObj);
        }
        // The record shown is the one last filled by ReciveGuildData.
        gData = mTempGuildData;
        // CreateBox placed the box at zero, because mShowPage is already APPLY when ShowUI's
        // callback runs this, so it is moved to APPLY_BOX_Y here.
        TransformUtil.SetLocalPositionY(mApplyGuildBox.guildBox.transform, APPLY_BOX_Y);
        mGuildApplyInfo.text = string.Format(GFunction.GetCommStr(50121), gData.guildName);
        mApplyGuildBox.SetGuildBox(gData);
        mApplyGuildBox.SetGuildBak(false);
        mApplyGuildBox.SetGuildPic(GetGuildPic(gData.guildPicId));
        // An empty guild message falls back to a common string.
        if (gData.guildMessage == "")
            mGuildMessage.text = GFunction.GetCommStr(50178);
        else
            mGuildMessage.text = gData.guildMessage;
        // Cancel shows for a guild opened from the check list (mIsApply true); apply shows for one
        // opened from search or by typed id.
        GameObjectUtil.SetGobjActive(mCancelBtn, mIsApply);
        GameObjectUtil.SetGobjActive(mApplyBtn, !mIsApply);
    }

    /// <summary>
    /// 檢查公會數據
    /// </summary>
    /// <param name="guildID">公會ID</param>
    private void GetGuildData(int guildID)
    {
        PacketData sData = new PacketData();
        // The request carries only the guild id. ReciveGuildData is given that id separately,
        // because its reply body starts at the name.
        sData.Push(guildID);
        sData.SendMsg(PacketCmd.GUILD, (byte)GuildEvent.VIEW);
        GData.mSODSocket.StartWaitServer(PacketCmd.GUILD, (byte)GuildEvent.VIEW);
    }
    #endregion

    #region 公會建立

    /// <summary>
    /// 設定建造公會
    /// </summary>
    private void SetBuild()
    {
        string tempStr = string.Empty;
        mGuildNameInput.value = string.Empty;
        // Coins are widened to long before the comparison with the cost. If they fall short the
        // cost gets the red prefix, so 500 becomes "[c][FF0000]500".
        if ((long)GData.mRoleData.gameCoin >= GData.mGuildCreateMoney)
            tempStr = GData.mGuildCreateMoney.ToString();
        else
            tempStr = RED_COLOR_STR + GData.mGuildCreateMoney;

        mCostMoneyL.text = tempStr;
        mCostMoney = GData.mGuildCreateMoney;
        // Buttons and picture follow mGuildPicID, which keeps its value between visits; the
        // picture changes only when that id is in the cache.
        SetPicBtn();

        if (mCachePicDic.ContainsKey(mGuildPicID))
            mGuildPic.mainTexture = mCachePicDic[mGuildPicID];
    }

    /// <summary>
    /// 設置圖片按鈕
    /// </summary>
    private void SetPicBtn()
    {
        // Picture ids run from 1 to the cache count because PreLoadGuildPic stores consecutive
        // ids. With 12 cached pictures, id 1 hides the left button and id 12 hides the right one.
        if (mGuildPicID == 1)
        {
            GameObjectUtil.SetGobjActive(mLeftBtn, false);
            GameObjectUtil.SetGobjActive(mRightBtn, true);
        }
        else if (mGuildPicID == mCachePicDic.Count)
        {
            GameObjectUtil.SetGobjActive(mLeftBtn, true);
            GameObjectUtil.SetGobjActive(mRightBtn, false);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mLeftBtn, true);
            GameObjectUtil.SetGobjActive(mRightBtn, true);
        }
    }

    /// <summary>
    /// 送出建立公會
    /// </summary>
    private void SendCreateGuild()
    {
        PacketData sData = new PacketData();
        // Body order is the name string, then the picture id as a ushort.
        sData.Push(mGuildNameInput.value);
        sData.Push(mGuildPicID);
        sData.SendMsg(PacketCmd.GUILD, (byte)GuildEvent.CREATE);
        GData.mSODSocket.StartWaitServer(PacketCmd.GUILD, (byte)GuildEvent.CREATE);
    }

    #endregion

    #region 預載公會圖片
    private IEnumerator PreLoadGuildPic()
    {
        mCachePicDic.Clear();
        // Tries the resource names for ids 1 to 98 in turn and stops at the first one not found,
        // so the cache keys always run 1..n with no gaps.
        for (byte index = 1; index < 99; index++)
        {
            var picName = GetGuildResName(index);

            // The coroutine waits on the preload before checking, so ChkResObj runs only after
            // PreLoadObj has been given its turn.
            yield return RMSPreLoadMgr.PreLoadObj(picName);

            if (RMSPreLoadMgr.ChkResObj(picName))   // 如果檢查有這物件
            {
                // An object that is not a Texture is stored as null by the as-cast.
                var resTex = RMSPreLoadMgr.mCacheObjDic[picName] as Texture;   // 取出物件
                mCachePicDic.Add(index, resTex);    // 加入快取List
            }
            else
                yield break;
        }
    }
    /// <summary>
    /// 取得公會資源名
    /// </summary>
    /// <param name="picId"></param>
    /// <returns></returns>
    private string GetGuildResName(int picId)
    {
        return (GUILD_PIC_STR + StringUtil.PadLeftZero(picId, 3));
    }
    #endregion

    #region UI回到前頁
    /// <summary>
    /// UI回到前頁
    /// </summary>
    private void BackUI()
    {
        // Trace: going MENU, then SEARCH, then APPLY leaves MENU and SEARCH on the stack. Going
        // back pops SEARCH, and because mBackPage now equals SEARCH, ShowUI does not push again.
        // An empty stack falls back to MENU.
        if (mBeforePage.Count > 0)  // 如果有上頁
        {
            mBackPage = mBeforePage.Pop();  // 設置上頁為返回頁並移出記錄
        }
        else // 沒有上頁則回主選單
            mBackPage = UIPage.MENU;

        ShowLog(GUILD_PIC_STR + mBackPage);
        ShowUI(mBackPage);  // 返回顯示頁
    }

    /// <summary>
    /// 顯示UI
    /// </summary>
    /// <param name="showPage">顯示UIPage</param>
    private void ShowUI(UIPage showPage)
    {
        ShowLog(GUILD_PIC_STR + showPage);
        // The first page shown after load starts from NONE, so that state is recorded as MENU
        // before it may be pushed.
        if (mShowPage == UIPage.NONE)
            mShowPage = UIPage.MENU;
        // The current page is pushed only when this is not a step back to mBackPage and the target
        // is not already in the history, which keeps repeated visits from growing the stack.
        if (mBackPage != showPage && !mBeforePage.Contains(showPage))
            mBeforePage.Push(mShowPage);
        // mShowPage is set before the callbacks below, so SetList, SetApply and CreateBox see the
        // new page.
        mShowPage = showPage;

        UIPage TempPage = showPage;
        switch (TempPage)
        {
            case UIPage.NONE:
                break;
            case UIPage.MENU:
                // Each page gives changePageTitle a setup callback and a back callback. The menu's
                // back callback closes the level page through UI_MainBottom instead of calling
                // BackUI.
                MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50167), true, () => { SetUI(showPage); }, () =>
                {
                    MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
                });
                break;
            case UIPage.CREATE:
                // The create page refreshes its cost and picture through SetBuild after its
                // section is shown.
                MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50168), true, () => { SetUI(showPage); SetBuild(); }, () =>
                {
                    BackUI();
                });
                break;
            case UIPage.SEARCH:
                // Search and check pages rebuild their boxes from the GData lists each time they
                // are shown.
                MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50169), true, () => { SetUI(showPage); SetList(); }, () =>
                {
                    BackUI();
                });
                break;
            case UIPage.CHECK:
                MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50171), true, () => { SetUI(showPage); SetList(); }, () =>
                {
                    BackUI();
                });
                break;
            case UIPage.APPLY:
                MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50170), true, () => { SetUI(showPage); SetApply(); }, () =>
                {
                    BackUI();
                });
                break;
        }
    }
    /// <summary>
    /// 設置UI
    /// </summary>
    /// <param name="showPage"></param>
    private void SetUI(UIPage showPage)
    {
        // One section is active per page. The list panel serves both search and check, and CHECK
        // has no section of its own, so only the list shows there.
        GameObjectUtil.SetGobjActive(mMenu, showPage == UIPage.MENU);
        GameObjectUtil.SetGobjActive(mBuild, showPage == UIPage.CREATE);
        GameObjectUtil.SetGobjActive(mSearch, showPage == UIPage.SEARCH);
        GameObjectUtil.SetGobjActive(mApply, showPage == UIPage.APPLY);
        GameObjectUtil.SetGobjActive(mListPanel.gameObject, showPage == UIPage.SEARCH || showPage == UIPage.CHECK);
    }

    /// <summary>
    /// 顯示Log
    /// </summary>
    /// <param name="logStr">Log字串</param>
    private void ShowLog(string logStr)
    {
        // Logging is off because mIsShowLog starts false and nothing here sets it.
        if (mIsShowLog)
            Debug.Log(logStr);
    }
    #endregion

    #region 按鈕事件
    /// <summary>
    /// 主選單按鈕事件
    /// </summary>
    private void B_MenuEvt(GameObject aBtn)
    {
        // The three menu buttons share this handler, so it dispatches on the button name.
        string btnName = aBtn.name;
        switch (btnName)
        {
            case "B_Create":
                ShowUI(UIPage.CREATE);
                break;
            case "B_Search":
                // A request goes out only while the hold flag is set, and in that case this
                // handler does not open the page; otherwise the cached list opens directly.
                if (mIsNeedGetServerSearchData)
                    SendServerGetList(UIPage.SEARCH);
                else
                    ShowUI(UIPage.SEARCH);
                break;
            case "B_Check":
                if (mIsNeedGetServerCheckData)
                    SendServerGetList(UIPage.CHECK);
                else
                    ShowUI(UIPage.CHECK);
                break;
        }
    }

    /// <summary>
    /// 按鈕申請
    /// </summary>
    private void B_Apply()
    {
        // mBoxGuildId stays 0 until OpenApply has run, so the button does nothing before a guild
        // is opened.
        if (mBoxGuildId == 0)
            return;
        TGuildData checkGData = GFunction.GetSearchGuildData(mBoxGuildId);
        string tempStr = string.Format(GFunction.GetCommStr(50121), mTempGuildData.guildName);
        // The APPLY request, carrying mBoxGuildId, is sent only from the confirm callback of the
        // two-button box.
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(tempStr, (int[] i) => { PacketData sData = new PacketData(); sData.Push(mBoxGuildId); sData.SendMsg(PacketCmd.GUILD, (byte)GuildEvent.APPLY); GData.mSODSocket.StartWaitServer(PacketCmd.GUILD, (byte)GuildEvent.APPLY); }, null);
    }

    /// <summary>
    /// 按鈕取消
    /// </summary>
    private void B_Canel()
    {
        if (mBoxGuildId == 0)
            return;
        // The name comes from the check-list entry of the open guild, and confirming sends REJECT
        // with that id.
        TGuildData gData = GFunction.GetCheckGuildData(mBoxGuildId);
        string tempStr = string.Format(GFunction.GetCommStr(50120), gData.guildName);
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(tempStr, (int[] i) => { PacketData sData = new PacketData(); sData.Push(mBoxGuildId); sData.SendMsg(PacketCmd.GUILD, (byte)GuildEvent.REJECT); GData.mSODSocket.StartWaitServer(PacketCmd.GUILD, (byte)GuildEvent.REJECT); }, null);
    }

    /// <summary>
    /// 輸入公會名稱
    /// </summary>
    private void I_GuildNameInput()
    {
        if (mShowPage == UIPage.CREATE)
        {
            // Runs on submit. A name longer than 12 characters shows a message and is cut to its
            // first 12 characters when the message button is pressed.
            if (mGuildNameInput.value.Length > 12)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50112, (int[] i) => { mGuildNameInput.value = mGuildNameInput.value.Remove(12, mGuildNameInput.value.Length - 12); });
            }
        }
    }

    /// <summary>
    /// 切換公會圖標
    /// </summary>
    /// <param name="aBtn"></param>
    private void B_SwitchGuildPic(GameObject aBtn)
    {
        if (aBtn.name == "B_Left")
        {
            if (mGuildPicID >= 1)
                mGuildPicID--;
        }
        else if (aBtn.name == "B_Right")
        {
            if (mGuildPicID <= mCachePicDic.Count)
                mGuildPicID++;
        }
        // Whatever the new id is, the texture changes only when the cache holds it, and SetPicBtn
        // then refreshes which arrows show.
        if (mCachePicDic.ContainsKey(mGuildPicID))
            mGuildPic.mainTexture = mCachePicDic[mGuildPicID];
        SetPicBtn();
    }

    /// <summary>
    /// 建立公會
    /// </summary>
    private void B_CreateGuild()
    {
        string temp = string.Empty;
        // Checks run in order: name length from 2 to 12, dirty words, role level, then coins. Each
        // failure stops here, the level check without any message.
        if (mGuildNameInput.value.Length < 2)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50111);
            return;
        }
        if (mGuildNameInput.value.Length > 12)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50112);
            return;
        }
        if (GFunction.ContainsDirtyWord(mGuildNameInput.value, true))
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60027);
            return;
        }
        if (GData.mRoleData.roleLV < GData.mGuildCreateLv)
        {
            return;
        }
        temp = string.Format(GFunction.GetCommStr(50116), mCostMoney, mGuildNameInput.value);
        // GFunction.IsCoinEnough decides whether the confirm box appears, and only its confirm
        // button sends CREATE.
        if (GFunction.IsCoinEnough((uint)mCostMoney))
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(temp, (int[] i) => { SendCreateGuild(); }, null);
        }
    }

    /// <summary>
    /// 按鈕公會盒
    /// </summary>
    /// <param name="aObj">按下的gameObject</param>
    private void B_GuildBox(GameObject aObj)
    {
        int gId = 0;
        // Box names are guild ids set by CreateBox and SetGuildBox; a name that fails to parse or
        // parses to 0 is ignored. A tap from the check list opens the guild with the cancel
        // button.
        if (int.TryParse(aObj.name, out gId))
        {
            if (gId != 0)
                OpenApply(gId, mShowPage == UIPage.CHECK);
        }
    }

    /// <summary>
    /// List物件拖曳事件
    /// </summary>
    /// <param name="aObj">拖曳物件</param>
    /// <param name="mPos">拖曳向量</param>
    private void ListOnDragEvent(GameObject aObj, Vector2 mPos)
    {
        float dragY = mPos.y;
        Vector2 clipOffset = mListPanel.clipOffset;
        float offsetY = clipOffset.y;
        // Nothing is recycled while the cached list fits in the seven pooled boxes.
        if (mCacheGuildData.Count <= SHOW_BOX_COUNT)
            return;

        // The test divides the negative clip offset by the number of shifts done plus one. With
        // mBoxIdx 0 the first shift needs an offset of -200, with mBoxIdx 1 it needs -400, and at
        // most mBoxCount shifts happen.
        if (dragY > 0)
        {
            // 遮罩顯示偏移除以一次移動次數大於一個間格
            if (mBoxCount > mBoxIdx && -(offsetY / (mBoxIdx + 1)) >= mMoveSpacing)
            {
                // The top box moves to 200 below the current last box and, after the increment,
                // shows entry mBoxIdx + 6. With 10 entries the three allowed shifts fill entries
                // 7, 8 and 9.
                mTempObj = mGuildBoxDic[0];
                mGuildBoxDic.RemoveAt(0);
                TransformUtil.SetLocalPositionY(mTempObj.guildBox.transform, mGuildBoxDic[mGuildBoxDic.Count - 1].guildBox.transform.localPosition.y - BOX_SPACING);
                mGuildBoxDic.Insert(mGuildBoxDic.Count, mTempObj);
                mBoxIdx++;
                DoPreSetGuildBoxData(mTempObj, mBoxIdx + SHOW_BOX_COUNT - 1);
            }
        }
        else if (0 < mBoxIdx && -(offsetY / (mBoxIdx + 1)) <= mMoveSpacing)
        {
            // Dragging back undoes one shift once the offset rises to the previous step; mBoxIdx 1
            // needs -400 or higher. The bottom box moves 200 above the first box and, after the
            // decrement, shows entry mBoxIdx, here 0.
            mTempObj = mGuildBoxDic[mGuildBoxDic.Count - 1];
            mGuildBoxDic.RemoveAt(mGuildBoxDic.Count - 1);
            TransformUtil.SetLocalPositionY(mTempObj.guildBox.transform, mGuildBoxDic[0].guildBox.transform.localPosition.y + BOX_SPACING);
            mGuildBoxDic.Insert(0, mTempObj);
            mBoxIdx--;
            DoPreSetGuildBoxData(mTempObj, mBoxIdx);
        }
    }

    /// <summary>
    /// 按鈕查詢
    /// </summary>
    private void B_Search()
    {
        int searchId = 0;
        // Input shorter than six characters is refused. Otherwise it must parse as a nonzero int,
        // and that guild opens with the apply button.
        if (mSearchInput.value.Length < 6)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50181);
            return;
        }
        if (int.TryParse(mSearchInput.value, out searchId))
        {
            if (searchId != 0)
                OpenApply(searchId, false);
        }
    }

    /// <summary>
    /// 按鈕刷新
    /// </summary>
    private void B_Refresh()
    {
    }
    #endregion

    /// <summary>
    /// 當資料完整後要做的事
    /// </summary>
    protected override void OnLoadComplete()
    {
        // Every collection is created here, so members that use them depend on this having run
        // first.
        mCacheGuildData = new List<TGuildData>();
        mGuildBoxDic = new List<TGuildBoxObj>();
        mCachePicDic = new Dictionary<ushort, Texture>();
        mBeforePage = new Stack<UIPage>();
        mMenu = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Menu");
        mBuild = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Build");
        mApply = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Apply");
        mSearch = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Search");
        var bCreate = GameObjectUtil.FindChildGameObjectByName(mMenu, "B_Create");
        var bSearch = GameObjectUtil.FindChildGameObjectByName(mMenu, "B_Search");
        var bCheck = GameObjectUtil.FindChildGameObjectByName(mMenu, "B_Check");
        mSearchInput = ComponentUtil.GetChildComponentByName<UIInput>(mSearch, "Input");
        mListPanel = ComponentUtil.GetChildComponentByName<UIPanel>(base.gameObject, "ListPanel");
        mSampleGuildBox = GameObjectUtil.FindChildGameObjectByName(mListPanel.gameObject, "Sample");
        mBottomObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Bottom");
        mTopObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Top");
        mSearchBtn = GameObjectUtil.FindChildGameObjectByName(mSearch, "B_Search");
        mDragBox = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "DragBox");
        // Pointing the sample's drag-scroll view at the panel's UIScrollView carries that link
        // into each clone, so dragging any box scrolls the list.
        var gBoxDrag = mSampleGuildBox.GetComponent<UIDragScrollView>();
        gBoxDrag.scrollView = mListPanel.gameObject.GetComponent<UIScrollView>();
        // Top and Bottom move into the list panel so that their y values in SetList are
        // panel-local and scroll with the boxes.
        TransformUtil.SetParent(mTopObj, mListPanel.gameObject);
        TransformUtil.SetParent(mBottomObj, mListPanel.gameObject);
        // The drag box also feeds ListOnDragEvent.
        UIEventListener.Get(mDragBox).onDrag = ListOnDragEvent;
        AddBtnEvent(mSearchBtn, "B_Search");

        mLeftBtn = GameObjectUtil.FindChildGameObjectByName(mBuild, "B_Left");
        mRightBtn = GameObjectUtil.FindChildGameObjectByName(mBuild, "B_Right");
        mCreateGuildBtn = GameObjectUtil.FindChildGameObjectByName(mBuild, "B_Create");
        mGuildNameInput = ComponentUtil.GetChildComponentByName<UIInput>(mBuild, "Label");
        mGuildPic = ComponentUtil.GetChildComponentByName<UITexture>(mBuild, "GuildPic");
        mCostMoneyL = ComponentUtil.GetChildComponentByName<UILabel>(mBuild, "Num");

        // The preload runs as a coroutine, so the cache may still be filling when the first page
        // shows; until then GetGuildPic returns null for the ids not yet loaded.
        CoroutineManager.StartCoroutineEx(PreLoadGuildPic());

        AddBtnEvent(mLeftBtn, "B_SwitchGuildPic");
        AddBtnEvent(mRightBtn, "B_SwitchGuildPic");
        AddBtnEvent(mCreateGuildBtn, "B_CreateGuild");
        // The name length is checked when NGUI's onSubmit fires on the input.
        EventDelegate.Add(mGuildNameInput.onSubmit, I_GuildNameInput);

        mCancelBtn = GameObjectUtil.FindChildGameObjectByName(mApply, "B_Cancel");
        mApplyBtn = GameObjectUtil.FindChildGameObjectByName(mApply, "B_Ok");
        mGuildApplyInfo = ComponentUtil.GetChildComponentByName<UILabel>(mApply, "Num");
        mGuildMessage = ComponentUtil.GetChildComponentByName<UILabel>(mApply, "Message");

        AddBtnEvent(mCancelBtn, "B_Canel");
        AddBtnEvent(mApplyBtn, "B_Apply");
        AddBtnEvent(bCreate, "B_MenuEvt");
        AddBtnEvent(bSearch, "B_MenuEvt");
        AddBtnEvent(bCheck, "B_MenuEvt");
    }

    /// <summary>
    /// 當顯示狀態改變時
    /// </summary>
    /// <param name="isShow">是否顯示</param>
    protected override void OnShow(bool isShow)
    {
        // Each time the menu is shown, only the main-menu section is made visible.
        if (isShow)
            SetUI(UIPage.MENU);
    }

    /// <summary>
    /// 開啟公會主介面
    /// </summary>
    public void OpenGuildMenu()
    {
        this.Show();
    }

    /// <summary>
    /// 接收查詢List
    /// </summary>
    /// <param name="aMsg">封包資料</param>
    public void ReciveSearchList(PacketData aMsg)
    {
        GData.mSearchGuildDataList.Clear();
        // Reply layout: a byte count, then for each guild an int id, string name, ushort picture,
        // ushort member count, byte open flag and four ushort facility levels. The byte count caps
        // a list at 255.
        byte cnt = aMsg.Get<byte>();
        TGuildData tempGData;
        int idx = 0;
        while (idx < cnt)
        {
            tempGData = new TGuildData(true);
            tempGData.guildID = aMsg.Get<int>();
            tempGData.guildName = aMsg.Get<string>();
            tempGData.guildPicId = aMsg.Get<ushort>();
            tempGData.guildMemberCount = aMsg.Get<ushort>();
            tempGData.isOpenApply = aMsg.Get<byte>();
            tempGData.guildBaseLv = aMsg.Get<ushort>();
            tempGData.guildAtkBaseLv = aMsg.Get<ushort>();
            tempGData.guildDefBaseLv = aMsg.Get<ushort>();
            tempGData.guildEnergyBaseLv = aMsg.Get<ushort>();
            // The member cap is not sent; it is derived from the base facility level.
            tempGData.guildMemberMaxCount = GFunction.GetGuildFacilityValue((byte)GuildFacilityId.GuildBase, tempGData.guildBaseLv);
            GData.mSearchGuildDataList.Add(tempGData);
            idx++;
        }
        // The five-second hold starts before the page opens with the new list.
        CoroutineManager.StartCoroutineEx(WaitListSpacingTime());
        ShowUI(UIPage.SEARCH);
    }

    /// <summary>
    /// 接收檢查數據
    /// </summary>
    /// <param name="aMsg"></param>
    public void ReciveCheckList(PacketData aMsg)
    {
        GData.mCheckGuildDataList.Clear();
        // The same layout as the search reply, stored in the check list.
        byte cnt = aMsg.Get<byte>();
        TGuildData tempGData;
        int idx = 0;
        while (idx < cnt)
        {
            tempGData = new TGuildData(true);
            tempGData.guildID = aMsg.Get<int>();
            tempGData.guildName = aMsg.Get<string>();
            tempGData.guildPicId = aMsg.Get<ushort>();
            tempGData.guildMemberCount = aMsg.Get<ushort>();
            tempGData.isOpenApply = aMsg.Get<byte>();
            tempGData.guildBaseLv = aMsg.Get<ushort>();
            ushort guildAtkBaseLv = aMsg.Get<ushort>();
            tempGData.guildAtkBaseLv = guildAtkBaseLv;
            ushort guildDefBaseLv = aMsg.Get<ushort>();
            tempGData.guildDefBaseLv = guildDefBaseLv;
            ushort guildEnergyBaseLv = aMsg.Get<ushort>();
            tempGData.guildEnergyBaseLv = guildEnergyBaseLv;
            tempGData.guildMemberMaxCount = GFunction.GetGuildFacilityValue((byte)GuildFacilityId.GuildBase, tempGData.guildBaseLv);
            GData.mCheckGuildDataList.Add(tempGData);
            idx++;
        }
        CoroutineManager.StartCoroutineEx(WaitApplyListSpacingTime());
        ShowUI(UIPage.CHECK);
    }

    /// <summary>
    /// 接收公會檢視
    /// </summary>
    /// <param name="aMsg">封包資料</param>
    /// <param name="guildId"></param>
    public void ReciveGuildData(PacketData aMsg, int guildId)
    {
        // The layout matches one search entry without the id, plus a trailing message string; the
        // id comes from the caller. Opening APPLY then runs SetApply with this record.
        mTempGuildData = new TGuildData(true);
        mTempGuildData.guildID = guildId;
        mTempGuildData.guildName = aMsg.Get<string>();
        mTempGuildData.guildPicId = aMsg.Get<ushort>();
        mTempGuildData.guildMemberCount = aMsg.Get<ushort>();
        mTempGuildData.isOpenApply = aMsg.Get<byte>();
        mTempGuildData.guildBaseLv = aMsg.Get<ushort>();
        mTempGuildData.guildAtkBaseLv = aMsg.Get<ushort>();
        mTempGuildData.guildDefBaseLv = aMsg.Get<ushort>();
        mTempGuildData.guildEnergyBaseLv = aMsg.Get<ushort>();
        mTempGuildData.guildMessage = aMsg.Get<string>();
        mTempGuildData.guildMemberMaxCount = GFunction.GetGuildFacilityValue((byte)GuildFacilityId.GuildBase, mTempGuildData.guildBaseLv);
        ShowUI(UIPage.APPLY);
    }


    /// <summary>
    /// 接收建立公會
    /// </summary>
    /// <param name="aMsg">封包資料</param>
    public void ReciveCreateGuild(PacketData aMsg)
    {
        // The first byte is cast to GuildCreateStatus, and a value that matches no case shows
        // nothing.
        byte eventFlag = aMsg.Get<byte>();
        int eventSec = 0;
        string eventStr = String.Empty;
        switch ((GuildCreateStatus)eventFlag)
        {
            case GuildCreateStatus.YC_TIMER:
                eventSec = aMsg.Get<int>();
                // Wait time in seconds: above a day it shows whole days plus one (90000 s gives
                // 2), above an hour whole hours (7200 s gives 2), otherwise whole minutes (150 s
                // gives 2).
                if (eventSec > (60 * 60 * 24))
                {
                    var day = eventSec / (60 * 60 * 24);
                    eventStr = string.Format(GFunction.GetCommStr(50162), (day + 1), GFunction.GetCommStr(50089));
                }
                else if (eventSec > (60 * 60))
                {
                    var hour = eventSec / (60 * 60);
                    eventStr = string.Format(GFunction.GetCommStr(50162), hour, GFunction.GetCommStr(50090));
                }
                else
                {
                    var min = eventSec / 60;
                    eventStr = string.Format(GFunction.GetCommStr(50162), min, GFunction.GetCommStr(50091));
                }
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(eventStr);
                break;
            case GuildCreateStatus.CREATED:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50113);
                break;
            case GuildCreateStatus.NOT_ENOUGH_GOLD:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50109), mGuildNameInput.value));
                break;
            case GuildCreateStatus.BE_OK:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50114);
                break;
            case GuildCreateStatus.ERR_GC:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50125);
                break;
            case GuildCreateStatus.INVALID:
                // Confirming this message opens a level page through UI_MainBottom.openLvAPage,
                // with callbacks that show and close UI_Home.
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50110), mGuildNameInput.value), (int[] i) => { MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Friend, () => { MonoSingleton<UI_Home>.Inst.Show(); }, () => { UISingleton<UI_Home>.CloseAndDestroy(); }, GFunction.GetHometownNameByStageClear(), true, 1); });
                break;
            case GuildCreateStatus.NOT_ENOUGH_LV:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50124);
                break;
            case GuildCreateStatus.HAVE_IN_GUILD:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50208);
                break;
        }
    }

    /// <summary>
    /// 接收檢視申請狀態
    /// </summary>
    /// <param name="aMsg">封包資料</param>
    public void ReciveApply(PacketData aMsg)
    {
        byte eventFlag = aMsg.Get<byte>();
        // Only REQUEST returns to the previous page after its message; other results leave the
        // current page open.
        switch ((GuildApply)eventFlag)
        {
            case GuildApply.REQUEST:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50119), mTempGuildData.guildName), (int[] i) => { BackUI(); });
                break;
            case GuildApply.HAVE_APPLY:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50118);
                break;
            case GuildApply.GUILD_FULL:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50122);
                break;
            case GuildApply.NOT_GUILD:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50123);
                break;
            case GuildApply.NOT_ENOUGH_LV:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50124);
                break;
            case GuildApply.ERR_OP:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50208);
                break;
            case GuildApply.ALREADY_IN_GUILD:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50209);
                break;
            case GuildApply.NOT_OPEN:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50117);
                break;
        }
    }

    /// <summary>
    /// 接收取消申請
    /// </summary>
    /// <param name="aMsg">封包資料</param>
    public void ReciveCancelApply(PacketData aMsg)
    {
        TGuildData gData;
        byte resetFaction = 0;
        resetFaction = aMsg.Get<byte>();
        // Result 0 removes the open guild from the cached check list before the message, so going
        // back rebuilds the list without it. Result 1 only shows a message, and other values do
        // nothing.
        if (resetFaction == 0)
        {
            gData = GFunction.GetCheckGuildData(mBoxGuildId);
            GData.mCheckGuildDataList.Remove(gData);
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50160), gData.guildName), (int[] i) => { BackUI(); });
        }
        else if (resetFaction == 1)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50124);
        }
    }

    /// <summary>
    /// 更新建築介面
    /// </summary>
    public void UpdateBuildUI()
    {
    }

    /// <summary>
    /// 每幀更新
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// 公會盒物件
    /// </summary>
    private struct TGuildBoxObj
    {
        /// <summary>
        /// Struct copies share these widget references, so calls on a copy taken from mGuildBoxDic
        /// still update the same on-screen box.
        /// </summary>
        public GameObject guildBox;
        private UILabel guildIdL;
        private UILabel guildNameL;
        private UILabel guildRankL;
        private UILabel guildMemberL;
        private UILabel guildPointL;
        private UILabel guildBaseLvL;
        private UILabel guildAtkBaseLvL;
        private UILabel guildDefBaseLvL;
        private UILabel guildEnergyBaseLvL;
        private UITexture guildPic;
        private GameObject guildBak;

        /// <summary>
        /// Every child widget is looked up by name once, so refilling a recycled box needs no
        /// further searches.
        /// </summary>
        public TGuildBoxObj(GameObject aBox)
        {
            guildBox = aBox;
            guildIdL = ComponentUtil.GetChildComponentByName<UILabel>(guildBox, "GuildID");
            guildNameL = ComponentUtil.GetChildComponentByName<UILabel>(guildBox, "GuildName");
            guildRankL = ComponentUtil.GetChildComponentByName<UILabel>(guildBox, "Rank");
            guildMemberL = ComponentUtil.GetChildComponentByName<UILabel>(guildBox, "Member");
            guildPointL = ComponentUtil.GetChildComponentByName<UILabel>(guildBox, "Point");
            guildBaseLvL = ComponentUtil.GetChildComponentByName<UILabel>(guildBox, "BaseLv");
            guildAtkBaseLvL = ComponentUtil.GetChildComponentByName<UILabel>(guildBox, "AtkBaseLv");
            guildDefBaseLvL = ComponentUtil.GetChildComponentByName<UILabel>(guildBox, "DefBaseLv");
            guildEnergyBaseLvL = ComponentUtil.GetChildComponentByName<UILabel>(guildBox, "EnergyBaseLv");
            guildPic = ComponentUtil.GetChildComponentByName<UITexture>(guildBox, "GuildPic");
            guildBak = GameObjectUtil.FindChildGameObjectByName(guildBox, "Bak");
        }

        /// <summary>
        /// 設置公會盒
        /// </summary>
        /// <param name="gData">公會數據</param>
        public void SetGuildBox(TGuildData gData)
        {
            // Renaming the object to the guild id keeps B_GuildBox correct after a pooled box is
            // refilled with another guild; id 1234 shows "No.1234".
            guildBox.name = gData.guildID.ToString();
            guildIdL.text = GUILD_ID_STR + gData.guildID;
            guildNameL.text = gData.guildName;
            guildRankL.text = string.Empty;
            // Member line: with a count of 12 and a cap of 30 it reads the label text followed by
            // "12/30".
            guildMemberL.text = string.Concat(new object[] { GFunction.GetCommStr(GUILD_MEMBER_STR_ID), gData.guildMemberCount, GUILD_MEMBER_STR, gData.guildMemberMaxCount });
            guildPointL.text = string.Empty;
            SetFacilityData(gData);
        }

        /// <summary>
        /// 設置設施數據
        /// </summary>
        /// <param name="gData">公會數據</param>
        private void SetFacilityData(TGuildData gData)
        {
            // Each facility shows "MAX" after its name string once maxed, otherwise its level
            // number.
            if (GFunction.ChkIsFacilityLvMax((byte)GuildFacilityId.GuildBase, gData))
                guildBaseLvL.text = GFunction.GetCommStr(GUILD_BASE_STR_ID) + BASE_LVMAX_STR;
            else
                guildBaseLvL.text = GFunction.GetCommStr(GUILD_BASE_STR_ID) + gData.guildBaseLv;

            if (GFunction.ChkIsFacilityLvMax((byte)GuildFacilityId.WeaponFactory, gData))
                guildAtkBaseLvL.text = GFunction.GetCommStr(GUILD_ATKBASE_STR_ID) + BASE_LVMAX_STR;
            else
                guildAtkBaseLvL.text = GFunction.GetCommStr(GUILD_ATKBASE_STR_ID) + gData.guildAtkBaseLv;

            if (GFunction.ChkIsFacilityLvMax((byte)GuildFacilityId.AmorFactory, gData))
                guildDefBaseLvL.text = GFunction.GetCommStr(GUILD_DEFBASE_STR_ID) + BASE_LVMAX_STR;
            else
                guildDefBaseLvL.text = GFunction.GetCommStr(GUILD_DEFBASE_STR_ID) + gData.guildDefBaseLv;

            if (GFunction.ChkIsFacilityLvMax((byte)GuildFacilityId.MedicTruck, gData))
                guildEnergyBaseLvL.text = GFunction.GetCommStr(GUILD_ENERGYBASE_STR_ID) + BASE_LVMAX_STR;
            else
                guildEnergyBaseLvL.text = GFunction.GetCommStr(GUILD_ENERGYBASE_STR_ID) + gData.guildEnergyBaseLv;
        }

        /// <summary>
        /// 設置公會圖片
        /// </summary>
        /// <param name="gTex">圖片</param>
        public void SetGuildPic(Texture gTex)
        {
            guildPic.mainTexture = gTex;
        }

        /// <summary>
        /// 設置公會背景
        /// </summary>
        /// <param name="isOpen">是否顯示</param>
        public void SetGuildBak(bool isOpen)
        {
            GameObjectUtil.SetGobjActive(guildBak, isOpen);
        }
    }

    /// <summary>
    /// 介面頁面
    /// </summary>
    private enum UIPage
    {
        /// <summary>
        /// NONE is the starting page value, and ShowUI turns it into MENU.
        /// </summary>
        NONE = 0,
        MENU = 1,
        CREATE = 2,
        SEARCH = 3,
        CHECK = 4,
        APPLY = 5,
    }

    /// <summary>
    /// Main message kind of the guild requests.
    /// </summary>
    private static class PacketCmd
    {
        public const byte GUILD = 18;
    }

    /// <summary>
    /// Guild sub ids, each answered under the same id (SODProtocol NetMsg_018_xxx).
    /// </summary>
    private enum GuildEvent : byte
    {
        FRIENDCHECK = 0,
        REJECT = 1,
        SEARCH = 30,
        VIEW = 31,
        APPLY = 33,
        CREATE = 34,
    }

    /// <summary>
    /// Result byte of 18/34, in the order the reply is checked.
    /// </summary>
    private enum GuildCreateStatus : byte
    {
        /// <summary>
        /// Values count up from 0 in declaration order, which is how ReciveCreateGuild matches the
        /// received byte.
        /// </summary>
        YC_TIMER,
        CREATED,
        NOT_ENOUGH_GOLD,
        BE_OK,
        ERR_GC,
        INVALID,
        NOT_ENOUGH_LV,
        HAVE_IN_GUILD,
    }

    /// <summary>
    /// Result byte of 18/33, in the order the reply is checked.
    /// </summary>
    private enum GuildApply : byte
    {
        /// <summary>
        /// Values count up from 0 in declaration order, which is how ReciveApply matches the
        /// received byte.
        /// </summary>
        REQUEST,
        HAVE_APPLY,
        GUILD_FULL,
        NOT_GUILD,
        NOT_ENOUGH_LV,
        ERR_OP,
        ALREADY_IN_GUILD,
        NOT_OPEN,
    }
}
