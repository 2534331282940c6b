/*
 * Drives a paged event window built from four pages: a main summary, a rank-reward list, a
 * point-reward list and a player-ranking list. ShowUI and BackUI move between pages through a back
 * stack, and UI_MainBottom's title bar runs the delegate that activates and fills each page. All
 * three list pages share one clipped panel and reuse a small fixed window of boxes: SetRank,
 * SetPoint and SetPlayerList destroy the old boxes, copy entries from GData and create the boxes.
 * The drag handlers then recycle boxes from one end of the window to the other, refilling each
 * moved box from the copied data. The player page is opened only after a ranking request goes to
 * the server and ReciveSeverPlayerData is called.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/**
 * @brief 封包（신규 이벤트(신연합) - 이벤트 팝업 리뉴얼1) 
 */
public partial class UI_Frontier : UISingleton<UI_Frontier>
{

    #region private const value
    private const int PLAYERRANK_TYPE_COUNT = 4;

    private const int NOWPOINT_STR_ID = 0;
    private const int NOWRANK_STR_ID  = 0;

    /// <summary>
    /// Font size of the current point and rank labels on the main page, and the larger size they
    /// take when moved onto a reward page.
    /// </summary>
    private const int MAIN_LABEL_SIZE       = 30;
    private const int RANK_POINT_LABEL_SIZE = 32;

    /// <summary>
    /// Number of boxes instantiated for each list; longer lists reuse this many boxes while
    /// dragging instead of creating one per entry.
    /// </summary>
    private const int RANK_OBJ_COUNT   = 6;
    private const int POINT_OBJ_COUNT  = 7;
    private const int PLAYER_OBJ_COUNT = 8;

    /// <summary>
    /// Vertical distance between the centres of neighbouring boxes; ClearList also uses it as the
    /// default drag threshold in mMoveSpacing.
    /// </summary>
    private const float BOX_SPACING         = 190.0f;
    /// <summary>
    /// Local y of the first box (index 0) in each list; later boxes sit BOX_SPACING lower each.
    /// </summary>
    private const float RANK_BOX_INIT_POS_Y = 225.0f;
    private const float POINT_BOX_INIT_POS_Y = 310.0f;
    private const float PLAYER_BOX_INIT_POS_Y = 370.0f;
    #endregion

    #region 전투력, 플레이어 레벨 표시 문자열 (신규 이벤트(랭킹)' : 랭커 조회 시스템에서 사용)
    /// <summary>
    /// Prefix and suffix glued onto the numbers shown in PlayerBox and RewardBox, e.g. level 35
    /// becomes "Lv.35" and 800 points becomes "800pt".
    /// </summary>
    private const string LV_STR = "Lv.";
    private const string POINT_STR = "pt";
    #endregion
    


    /// <summary>
    /// ShowLog prints only while this is true; it starts false.
    /// </summary>
    private bool     mIsShowLog;
    /// <summary>
    /// False while a list is being rebuilt and true once its boxes are filled; B_PointHide ignores
    /// clicks while it is false.
    /// </summary>
    private bool     mIsSetListDone;
    /// <summary>
    /// Page currently shown; it starts as NONE and ShowUI treats NONE as MAIN.
    /// </summary>
    private PageType mShowPage;
    /// <summary>
    /// Page last taken from the back stack; ShowUI does not push when asked to show this page, so
    /// going back does not push a new entry.
    /// </summary>
    private PageType mBackPage;
    /// <summary>
    /// Back stack of earlier pages; ShowUI pushes and BackUI pops.
    /// </summary>
    private Stack<PageType> mBeforePage = new Stack<PageType>();

    /// <summary>
    /// Each list pairs a copy of the entries with the boxes created for it; only one pair is filled
    /// at a time, depending on the page.
    /// </summary>
    private List<TFrontierReward>  mRewardListData = new List<TFrontierReward>();
    private List<RewardBox> mRewardObjList = new List<RewardBox>();
    private List<TFrontierPlayerRank>    mPlayerListData = new List<TFrontierPlayerRank>();
    private List<PlayerBox>       mPlayerObjList = new List<PlayerBox>();
    /// <summary>
    /// After a list is set up this is the number of entries that do not fit in the window, which is
    /// also the largest value mListIdx may reach while dragging.
    /// </summary>
    private int mDataCount;
    /// <summary>
    /// Number of boxes actually created: the window size, or the entry count when there are fewer
    /// entries.
    /// </summary>
    private int mObjCount;

    private GameObject mMain;
    private GameObject mRankReward;
    private GameObject mPointReward;
    private GameObject mRewardSample;
    private GameObject mPlayerSample;
    private UIPanel    mListPanel;
    private GameObject mRankBtn;
    private GameObject mPointBtn;
    private GameObject mPlayerRank;
    private UILabel    mActInfoA_L;
    private UILabel    mActInfoB_L;
    /// <summary>
    /// These two labels are shared between pages and are reparented by SetMain, SetRank and
    /// SetPoint, so each of those methods resets their size and position.
    /// </summary>
    private UILabel    mNowPointL;
    private UILabel    mNowRankL;
    private UITexture  mActPic;

    /// <summary>
    /// Copies of GData's current rank and point taken in SetMain; mNowPoint is also the threshold
    /// SetPoint uses when hiding claimed rewards.
    /// </summary>
    private int mSelfRankNum;
    private int mNowPoint;
    private int mActId;

    /// <summary>
    /// Holds the box being moved from one end of the window to the other during a drag.
    /// </summary>
    private RewardBox mTempRewardObj;
    private PlayerBox mTempPlayerObj;

    /// <summary>
    /// Data index of the entry shown in the topmost box; it starts at 0 and goes up or down by one
    /// per recycled box.
    /// </summary>
    private int          mListIdx;
    /// <summary>
    /// Ranking kind sent to the server: 1 from B_BestRank, 2 from B_AroundRank; ShowUI also uses it
    /// to pick the player page title.
    /// </summary>
    private byte         mRankListType;
    /// <summary>
    /// Drag threshold compared against the per-step scroll distance in the drag handlers; ClearList
    /// sets it to BOX_SPACING.
    /// </summary>
    private float        mMoveSpacing;

    private GameObject mBestPlayer;
    private GameObject mAroundPlayer;
    private GameObject mIsHideBtn;
    private UISprite   mIsHideChkIcon;


    /// <summary>
    /// Children of the list panel that mark the lower and upper ends of the list; each list setup
    /// moves them to fit its entry count.
    /// </summary>
    private GameObject mBottomObj;
    private GameObject mTopObj;

    /// <summary>
    /// NGUI clip regions (centre x, centre y, width, height) for the shared list panel; the two
    /// reward pages use the same region and the player page a slightly narrower, shorter one.
    /// </summary>
    private readonly Vector4 POINT_REWARD_PANEL_VALUE  = new Vector4(370f, 0f, 440f, 840f);
    private readonly Vector4 RANK_REWARD_PANEL_VALUE   = new Vector4(370f, 0f, 440f, 840f);
    private readonly Vector4 PLAYER_RANK_PANEL_VALUE   = new Vector4(370f, 0f, 430f, 740f);

    /// <summary>
    /// Label positions: the first two on the main page, the last one when a label sits on a reward
    /// page.
    /// </summary>
    private readonly Vector2 MAIN_RAMK_LABEL_POS  = new Vector2(72, 148);
    private readonly Vector2 MAIN_POINT_LABEL_POS = new Vector2(72, 189);
    private readonly Vector2 POINT_RANK_LABEL_POS = new Vector2(-85, -86);



    //랭킹 타입에 따른 서버에 데이터 요청
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SendServerPlayerRank(byte aKind)
    {
        // Sends the ranking kind and GData.mFrontierRankSN, then waits on the same two message ids
        // passed to SendMsg.
        PacketData aPData = new PacketData();

        aPData.Push(aKind, false);
        aPData.Push(GData.mFrontierRankSN, false);
        aPData.SendMsg(16, 21, false);
        GData.mSODSocket.StartWaitServer(16, 21);
    }

    //오브젝트 생성
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GameObject CreateObject(GameObject mObj, GameObject parentObj, int idx, float boxSpacing, float y)
    {
        // Clones the template under the parent, names it by its index and places it idx spacings
        // below y; e.g. idx 2 with y 225 and spacing 190 lands at y -155. The clone is activated
        // because OnShow hides the templates.
        GameObject tempObj = null;

        tempObj = Instantiate(mObj);
        TransformUtil.SetParent(tempObj, parentObj);
        tempObj.name = idx.ToString();
        tempObj.transform.localPosition = new Vector3(0, y - (boxSpacing * idx), 0);
        GameObjectUtil.SetGobjActive(tempObj, true);
        
        return tempObj;
    }

    //리스트 정보 삭제
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ClearList()
    {
        // Drops references only; the box GameObjects must have been destroyed by RemoveObjList
        // before this runs, or they could no longer be reached.
        mRewardListData.Clear();
        mRewardObjList.Clear();
        mPlayerListData.Clear();
        mPlayerObjList.Clear();
        mMoveSpacing = BOX_SPACING;
    }

    //리스트 오브젝트 삭제
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RemoveObjList()
    {
        // Destroys the reward boxes if there are any; otherwise it destroys the player boxes.
        if (mRewardObjList.Count > 0)
        {
            foreach (RewardBox rObj in mRewardObjList)
                Destroy(rObj.mObj);
        }
        else
        {
            if (mPlayerObjList.Count > 0)
            {
                foreach (PlayerBox pObj in mPlayerObjList)
                    Destroy(pObj.mObj);
            }
        }
    }

    //메인
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetMain()
    {
        // Fills the main page; it reparents both shared labels back under mPlayerRank and restores
        // their main-page size and position, undoing any move made by SetRank or SetPoint.
        mActInfoA_L.text = GFunction.GetActStr(401);
        mActInfoB_L.text = GFunction.GetActStr(402);
        TransformUtil.SetParent(mNowRankL.gameObject, mPlayerRank);
        // The picture is loaded in a coroutine, so it may appear after the rest of the page;
        // mActId must already be set, which OnShow does before calling this.
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mActPic, GFunction.GetActIconResName(mActId)));

        mNowPoint = GData.mFrontierNowPoint;    //대전공훈 수
        mSelfRankNum = GData.mFrontierNowRank; //대전공훈 순위

        TransformUtil.SetParent(mNowPointL.gameObject, mPlayerRank);
        mNowPointL.fontSize = MAIN_LABEL_SIZE;
        mNowPointL.transform.localPosition = MAIN_POINT_LABEL_POS;
        mNowPointL.transform.localScale = new Vector2(1f, 1f);
        mNowRankL.fontSize = MAIN_LABEL_SIZE;
        mNowRankL.transform.localPosition = MAIN_RAMK_LABEL_POS;
        mNowRankL.transform.localScale = new Vector2(1f, 1f);
        // The rank and point numbers are placed into format strings looked up by id.
        mNowRankL.text    = string.Format(GFunction.GetCommStr(130009), mSelfRankNum);
        mNowPointL.text   = string.Format(GFunction.GetCommStr(130008), mNowPoint);
    }

    //순위 보상
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetRank()
    {
        // Old boxes are destroyed before ClearList empties the lists that reference them; the flag
        // stays false until SetRewardData has filled the new boxes.
        mIsSetListDone = false;
        RemoveObjList();
        ClearList();

        GameObject aObj = null;
        RewardBox aBox;
        float value;

        // The panel and its clip offset go back to zero so the new list starts at the top,
        // whatever the last list was scrolled to.
        mListPanel.baseClipRegion = RANK_REWARD_PANEL_VALUE;

        mListPanel.gameObject.transform.localPosition = new Vector2(0, 0);
        mListPanel.clipOffset = new Vector2(0, 0);

        // Moves the shared rank label onto the rank page; SetMain moves it back.
        TransformUtil.SetParent(mNowRankL.gameObject, mRankReward);
        mNowRankL.fontSize = RANK_POINT_LABEL_SIZE;
        mNowRankL.transform.localPosition = POINT_RANK_LABEL_POS;
        mNowRankL.transform.localScale = new Vector2(1f, 1f);

        mListIdx = 0;

        // 순위 보상
        for (int i=0; i< GData.mFRankRewardList.Count; i++)
        {
            // Copies every rank reward, in GData's order, without filtering.
            mRewardListData.Add(GData.mFRankRewardList[i]);
        }

        mDataCount = mRewardListData.Count;

        // With 10 entries: value = 225 - 1900 + 95 = -1580, 6 boxes are made and mDataCount
        // becomes 4. The last entry's slot would be 225 - 190*9 = -1485, so Bottom sits 95 (half a
        // spacing) below it. With 3 entries, 3 boxes are made and Bottom stays at 320.
        if (mDataCount >= RANK_OBJ_COUNT)
        {
            value = RANK_BOX_INIT_POS_Y - (BOX_SPACING * mDataCount) + 95.0f;
            mObjCount = RANK_OBJ_COUNT;
            mDataCount -= RANK_OBJ_COUNT;
        }
        else
        {
            value = 320.0f;
            mObjCount = mDataCount;
        }

        //사이즈에 따라 오브젝트 생성
        for (int i = 0; i < mObjCount; i++)
        {
            // Each box is made to listen for drags, so dragging anywhere on a box scrolls and
            // recycles the list.
            aObj = CreateObject(mRewardSample, mListPanel.gameObject, i, BOX_SPACING, RANK_BOX_INIT_POS_Y);
            aBox = new RewardBox(aObj);
            mRewardObjList.Add(aBox);
            UIEventListener.Get(aBox.mObj).onDrag = RewardListOnDragEvent;
        }

        // Top sits 95 above the first box (225 + 95).
        TransformUtil.SetLocalPositionY(mBottomObj.transform, value);
        TransformUtil.SetLocalPositionY(mTopObj.transform, 320.0f);

        SetRewardData();
    }

    //포인트 보상
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetPoint()
    {
        // Same steps as SetRank, using the point-reward region, window size and positions, with
        // the shared point label moved onto this page.
        mIsSetListDone = false;
        RemoveObjList();
        ClearList();

        GameObject aObj = null;
        RewardBox nBox;
        float value;

        mListPanel.baseClipRegion = POINT_REWARD_PANEL_VALUE;

        mListPanel.gameObject.transform.localPosition = new Vector2(0, 0);
        mListPanel.clipOffset = new Vector2(0, 0);

        TransformUtil.SetParent(mNowPointL.gameObject, mPointReward);
        mNowPointL.fontSize = RANK_POINT_LABEL_SIZE;
        mNowPointL.transform.localPosition = POINT_RANK_LABEL_POS;
        mNowPointL.transform.localScale = new Vector2(1f, 1f);

        mListIdx = 0;

        // 포인트 보상
        TFrontierReward aData;
        for (int idx = 0; idx < GData.mFPointRewardList.Count; idx++)
        {
            // While the hide check mark is active, rewards already reached are left out: with
            // mNowPoint 500 and thresholds 300, 500 and 800, only 800 is listed.
            if (mIsHideChkIcon.gameObject.activeSelf)
            {
                aData = GData.mFPointRewardList[idx];

                //이미 보상 받은 애들은 리스트에서 제외한다.(서버와 약속)
                if (aData.rewardPoint <= mNowPoint)
                    continue;
            }

            mRewardListData.Add(GData.mFPointRewardList[idx]);
        }

        mDataCount = mRewardListData.Count;

        // With 12 entries: value = 310 - 2280 + 95 = -1875, 7 boxes are made and mDataCount
        // becomes 5. Both Top and Bottom sit 95 from the first and last slot, as on the rank page.
        if (mDataCount >= POINT_OBJ_COUNT)
        {
            value = POINT_BOX_INIT_POS_Y - (BOX_SPACING * mDataCount) + 95.0f;
            mObjCount = POINT_OBJ_COUNT;
            mDataCount -= POINT_OBJ_COUNT;
        }
        else
        {
            value = 405.0f;
            mObjCount = mDataCount;
        }

        //사이즈에 따라 오브젝트 생성
        for (int i = 0; i < mObjCount; i++)
        {
            aObj = CreateObject(mRewardSample, mListPanel.gameObject, i, BOX_SPACING, POINT_BOX_INIT_POS_Y);
            nBox = new RewardBox(aObj);
            mRewardObjList.Add(nBox);
            UIEventListener.Get(nBox.mObj).onDrag = RewardListOnDragEvent;
        }

        TransformUtil.SetLocalPositionY(mBottomObj.transform, value);
        // Top sits 95 above the first box (310 + 95).
        TransformUtil.SetLocalPositionY(mTopObj.transform, 405.0f);

        SetRewardData();
    }

    //Player 순위
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetPlayerList()
    {
        // Builds the player page from GData.mFPlayerRankList the same way as the reward lists,
        // with the player window size and no shared label moved.
        mIsSetListDone = false;
        RemoveObjList();
        ClearList();

        GameObject aObj = null;
        PlayerBox       aBox;
        float value;

        mListPanel.baseClipRegion = PLAYER_RANK_PANEL_VALUE;

        mListPanel.gameObject.transform.localPosition = new Vector2(0, 0);
        mListPanel.clipOffset = new Vector2(0, 0);

        mListIdx = 0;

        for (int i = 0; i < GData.mFPlayerRankList.Count; i++)
        {
            mPlayerListData.Add(GData.mFPlayerRankList[i]);
        }

        mDataCount = mPlayerListData.Count;

        if (mDataCount >= PLAYER_OBJ_COUNT)
        {
            // With 10 entries: value = 370 - 1900 + 85 = -1445, 8 boxes are made and mDataCount
            // becomes 2. The last slot is at 370 - 190*9 = -1340, so Bottom is 105 below it, while
            // Top sits 85 above the first box (455).
            value = PLAYER_BOX_INIT_POS_Y - (BOX_SPACING * mDataCount) + 95.0f - 10.0f;
            mObjCount = PLAYER_OBJ_COUNT;
            mDataCount -= PLAYER_OBJ_COUNT;
        }
        else
        {
            value = 465.0f;
            mObjCount = mDataCount;
        }

        for (int i = 0; i < mObjCount; i++)
        {
            aObj = CreateObject(mPlayerSample, mListPanel.gameObject, i, BOX_SPACING, PLAYER_BOX_INIT_POS_Y);
            aBox = new PlayerBox(aObj);
            mPlayerObjList.Add(aBox);
            UIEventListener.Get(aBox.mObj).onDrag = PlayerListOnDragEvent;
        }

        TransformUtil.SetLocalPositionY(mBottomObj.transform, value);
        TransformUtil.SetLocalPositionY(mTopObj.transform, 455.0f);

        SetPlayerData();
    }

    //Player 데이터
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetPlayerData()
    {
        int i;

        // Box i shows entry i; there are never more boxes than entries, so the index stays in
        // range.
        for (i = 0; i < mPlayerObjList.Count; i++)
        {
            mPlayerObjList[i].SetPlayerRankData(mPlayerListData[i]);
        }
        mIsSetListDone = true;
    }


    //Player 도중에 다른 Player 데이터
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PreSetPlayerData(PlayerBox aBox, int idx)
    {
        // Used by the drag handler to show entry idx in a box that has just been moved.
        aBox.SetPlayerRankData(mPlayerListData[idx]);
    }

    //순위 or 포인트 보상 데이터
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetRewardData()
    {
        int i;
        RewardBox aBox;

        // Same pairing as SetPlayerData: box i gets entry i, then the list is marked ready.
        for (i = 0; i < mRewardObjList.Count; i++)
        {
            aBox = mRewardObjList[i];
            aBox.SetRewardData(mRewardListData[i]);
        }

        mIsSetListDone = true;
    }

    //순위 or 포인트 보상 도중에 다른 보상 데이터
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PreSetRewardData(RewardBox aBox, int idx)
    {
        // Used by the drag handler to show entry idx in a box that has just been moved.
        aBox.SetRewardData(mRewardListData[idx]);
    }

    //리스트 새로고침
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ResetList()
    {
        mIsSetListDone = false;
        // Rebuilds the list of the current page; MAIN and NONE have no list and do nothing.
        switch (mShowPage)
        {
            default:
                break;

            case PageType.RANK_REWARD:
                {
                    SetRank();
                }
                break;

            case PageType.POINT_REWARD:
                {
                    SetPoint();
                }
                break;

            case PageType.PLAYER_RANK:
                {
                    SetPlayerList();
                }
                break;
        }
    }

    //뒤로가기
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void BackUI()
    {
        // Returns to the page on top of the back stack, or to MAIN when the stack is empty. The
        // popped page is stored in mBackPage so that ShowUI does not push it again.
        if (mBeforePage.Count > 0)
        {
            mBackPage = mBeforePage.Pop();
        }
        else
        {
            mBackPage = PageType.MAIN;
        }
        
        ShowLog("8-BackUI(MAIN To Lobby)  mBackPage => : " + mBackPage);
        ShowUI(mBackPage);
    }

    //페이지 전환
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowUI(PageType showPage)
    {
        // Trace: MAIN then RANK_REWARD pushes MAIN; opening the player page pushes RANK_REWARD.
        // Going back pops RANK_REWARD, which equals mBackPage, so nothing is pushed and the stack
        // is [MAIN]. Going back once more pops MAIN.
        if (mShowPage == PageType.NONE)
            mShowPage = PageType.MAIN;

        // A page already in the stack is not pushed again, so the stack holds each page at most
        // once.
        if (mBackPage != showPage && !mBeforePage.Contains(showPage))
        {
            mBeforePage.Push(mShowPage);
        }

        mShowPage = showPage;

        switch (showPage)
        {
            case PageType.MAIN:
                // Each page passes a title string id, a delegate that activates and builds the
                // page, and a back delegate. The page is built only inside that delegate. On MAIN,
                // back closes the window through UI_MainBottom; on the other pages it calls
                // BackUI.
                MonoSingleton<UI_MainBottom>.Inst.changePageTitle(
                    GFunction.GetCommStr(50186), 
                    true,
                    delegate { SetUI(showPage); SetMain(); }, 
                    delegate { MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1); });
                
                break;

            case PageType.RANK_REWARD:
                {
                    MonoSingleton<UI_MainBottom>.Inst.changePageTitle(
                        GFunction.GetCommStr(50187),
                        true,
                        delegate{ SetUI(showPage); SetRank();}, 
                        delegate {  BackUI(); });
                }
                break;

            case PageType.POINT_REWARD:
                {
                    MonoSingleton<UI_MainBottom>.Inst.changePageTitle(
                        GFunction.GetCommStr(50190),
                        true,
                        delegate { SetUI(showPage); SetPoint(); }, 
                        delegate { BackUI(); });
                }
                break;

            case PageType.PLAYER_RANK:
                {
                    int tempInt = 50188;
                    // The player page title depends on which ranking button sent the request.
                    if (mRankListType == 1)
                    {
                        tempInt = 50189;
                    }
                    else
                    {
                        tempInt = 50188;
                    }

                    MonoSingleton<UI_MainBottom>.Inst.changePageTitle(
                        GFunction.GetCommStr(tempInt),
                        true,
                         delegate { SetUI(showPage); SetPlayerList(); }, 
                         delegate { BackUI(); });
                }
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetUI(PageType showPage)
    {
        // One visibility switch for all pages; the shared list panel is shown on any of the three
        // list pages.
        GameObjectUtil.SetGobjActive(mMain,   showPage == PageType.MAIN);
        GameObjectUtil.SetGobjActive(mRankReward, showPage == PageType.RANK_REWARD);
        GameObjectUtil.SetGobjActive(mPointReward,  showPage == PageType.POINT_REWARD);
        GameObjectUtil.SetGobjActive(mListPanel.gameObject, showPage == PageType.PLAYER_RANK || showPage == PageType.POINT_REWARD || showPage == PageType.RANK_REWARD);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowLog(string logStr)
    {
            // Writes to the Unity console only when mIsShowLog is set.
            if (mIsShowLog)
                Debug.Log(logStr);
    }

    //순위/포인트보상 드래그 이벤드
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RewardListOnDragEvent(GameObject aObj, Vector2 mPos)
    {
        // Recycles one box per drag event when the scroll has gone far enough. Dragging up moves
        // the top box below the bottom one; dragging down moves the bottom box above the top one.
        // In both cases the moved box is refilled from the data list.
        float dragY = mPos.y;
        float moveSize = mListPanel.clipOffset.y;
        int reMoveIdx;
        // Average scroll distance per recycled step: with clipOffset.y -400 and mListIdx 0, nowPos
        // is 400, which is at least 190, so a box is recycled; at mListIdx 1 the same offset gives
        // 200 and another is recycled.
        float nowPos    = -(moveSize / (mListIdx + 1));

        // When every entry already has a box, nothing needs recycling.
        if (mRewardListData.Count <= mObjCount)
            return;

        // Recycling upward stops once mListIdx reaches mDataCount, the number of entries beyond
        // the window, so the bottom box then shows the last entry.
        if (dragY > 0f)
        {
            // 떙겨서 리스트 긁어올 때 
            if (mDataCount > mListIdx && nowPos >= mMoveSpacing)
            {
                mTempRewardObj = mRewardObjList[0];

                mRewardObjList.RemoveAt(0);
                // The box is placed one spacing below the current last box, read before it is
                // appended at the end.
                TransformUtil.SetLocalPositionY(mTempRewardObj.mObj.transform, mRewardObjList[mRewardObjList.Count - 1].mObj.transform.localPosition.y - BOX_SPACING);

                mRewardObjList.Insert(mRewardObjList.Count, mTempRewardObj);
                mListIdx++;
                // With 6 boxes, moving from mListIdx 0 to 1 fills the recycled bottom box with
                // entry 1 + 6 - 1 = 6.
                reMoveIdx = mListIdx + mObjCount - 1;
                PreSetRewardData(mTempRewardObj, reMoveIdx);
            }
        }
        else
        {
            // 땡겨서 리스트 긁어올 때 
            if (mListIdx > 0 && nowPos <= mMoveSpacing)
            {
                // Downward recycling needs mListIdx above 0, so it can never go past the first
                // entry.
                mTempRewardObj = mRewardObjList[mRewardObjList.Count - 1];

                mRewardObjList.RemoveAt(mRewardObjList.Count - 1);
                TransformUtil.SetLocalPositionY(mTempRewardObj.mObj.transform, mRewardObjList[0].mObj.transform.localPosition.y + BOX_SPACING);

                mRewardObjList.Insert(0, mTempRewardObj);
                mListIdx--;
                // The box moved to the top shows the new mListIdx entry, e.g. going from 1 back to
                // 0 shows entry 0.
                reMoveIdx = mListIdx;

                PreSetRewardData(mTempRewardObj, reMoveIdx);
            }
        }
    }
    
    //Player리스트 드래그
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PlayerListOnDragEvent(GameObject aObj, Vector2 mPos)
    {
        // Same recycling as RewardListOnDragEvent, applied to the player boxes and data.
        float dragY = mPos.y;
        float moveSize = mListPanel.clipOffset.y;
        int reMoveIdx;
        float nowPos = -(moveSize / (mListIdx + 1));

        if (mPlayerListData.Count <= mObjCount)
            return;

        if (dragY > 0f)
        {
            // 떙겨서 리스트 긁어올 때 
            if (mDataCount > mListIdx && nowPos >= mMoveSpacing)
            {
                mTempPlayerObj = mPlayerObjList[0];

                mPlayerObjList.RemoveAt(0);

                TransformUtil.SetLocalPositionY(mTempPlayerObj.mObj.transform, mPlayerObjList[mPlayerObjList.Count - 1].mObj.transform.localPosition.y - BOX_SPACING);

                mPlayerObjList.Insert(mPlayerObjList.Count, mTempPlayerObj);
                mListIdx++;
                reMoveIdx = mListIdx + mObjCount - 1;
                PreSetPlayerData(mTempPlayerObj, reMoveIdx);
            }
        }
        else
        {
            // 땡겨서 리스트 긁어올 때 
            if (mListIdx > 0 && nowPos <= mMoveSpacing)
            {
                mTempPlayerObj = mPlayerObjList[mPlayerObjList.Count - 1];

                mPlayerObjList.RemoveAt(mPlayerObjList.Count - 1);

                TransformUtil.SetLocalPositionY(mTempPlayerObj.mObj.transform, mPlayerObjList[0].mObj.transform.localPosition.y + BOX_SPACING);

                mPlayerObjList.Insert(0, mTempPlayerObj);
                mListIdx--;
                reMoveIdx = mListIdx;
                PreSetPlayerData(mTempPlayerObj, reMoveIdx);
            }
        }
    }

    /// <summary>
    /// @brief 버튼 이벤트
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void B_RankReward()
    {
        ShowUI(PageType.RANK_REWARD);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void B_PointReward()
    {
        ShowUI(PageType.POINT_REWARD);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void B_BestRank()
    {
        // The ranking kind is stored before sending so that ShowUI can pick the title when the
        // player page opens.
        mRankListType = 1;
        
        SendServerPlayerRank(mRankListType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void B_AroundRank()
    {
        mRankListType = 2;

        SendServerPlayerRank(mRankListType);
    }

    // The five buttons' one handler, as OnLoadComplete binds them: the button tells which it is.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void BtnClick(GameObject aBtn)
    {
        if (aBtn == mRankBtn)
            B_RankReward();
        else if (aBtn == mPointBtn)
            B_PointReward();
        else if (aBtn == mBestPlayer)
            B_BestRank();
        else if (aBtn == mAroundPlayer)
            B_AroundRank();
        else if (aBtn == mIsHideBtn)
            B_PointHide();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void B_PointHide()
    {
        // Clicks are ignored until the current list is fully built.
        if (!mIsSetListDone)
            return;

        if (!mIsHideChkIcon.gameObject.activeSelf)
        {
            // Turning the filter on: the icon is activated first, because SetPoint reads its
            // activeSelf to decide whether to filter. The list is rebuilt after a 0.08 s fade to
            // full alpha.
            GameObjectUtil.SetGobjActive(mIsHideChkIcon.gameObject, !mIsHideChkIcon.gameObject.activeSelf);
            DOTweentUtil.FadeAlpha(mIsHideChkIcon, 1f, 0.08f, 0.0f, Ease.Linear, delegate {
                ResetList();
                SetPoint();
            });
        }
        else
        {
            // Turning the filter off: the icon fades out first and is deactivated inside the
            // callback, before the list is rebuilt, so SetPoint sees it inactive and lists every
            // reward.
            DOTweentUtil.FadeAlpha(mIsHideChkIcon, 0f, 0.08f, 0.0f, Ease.Linear, delegate {
                GameObjectUtil.SetGobjActive(mIsHideChkIcon.gameObject, !mIsHideChkIcon.gameObject.activeSelf);
                ResetList();
                SetPoint();
            });
        }
    }

    //------------------------------------------------------------------------------
    // 기본 UI이벤트
    //------------------------------------------------------------------------------
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnLoadComplete()
    {
        //UI 바인딩
        mMain       = GameObjectUtil.FindChildGameObjectByName(gameObject, "InfoMain");
        // Lookups are ordered so that each parent (mMain, mListPanel, mRankReward, mPointReward,
        // mIsHideBtn) is bound before the children searched inside it.
        mNowPointL  = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "NowPoint");
        mNowRankL   = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "NowRank");
        mListPanel  = ComponentUtil.GetChildComponentByName<UIPanel>(gameObject, "PointRewardList");
        mRewardSample      = GameObjectUtil.FindChildGameObjectByName(gameObject, "RewardSample");
        mPlayerSample      = GameObjectUtil.FindChildGameObjectByName(gameObject, "PlayerSample");
        mBottomObj = GameObjectUtil.FindChildGameObjectByName(mListPanel.gameObject, "Bottom");
        mTopObj    = GameObjectUtil.FindChildGameObjectByName(mListPanel.gameObject, "Top");

        mRankBtn       = GameObjectUtil.FindChildGameObjectByName(mMain, "BtnRankReward");
        mPointBtn      = GameObjectUtil.FindChildGameObjectByName(mMain, "BtnPointReward");
        mRankReward    = GameObjectUtil.FindChildGameObjectByName(gameObject, "RankReward");
        mPointReward   = GameObjectUtil.FindChildGameObjectByName(gameObject, "PointReward");
        mBestPlayer    = GameObjectUtil.FindChildGameObjectByName(mRankReward,  "Bestplayer");
        mAroundPlayer  = GameObjectUtil.FindChildGameObjectByName(mRankReward, "AroundPlayer");
        mIsHideBtn     = GameObjectUtil.FindChildGameObjectByName(mPointReward, "IsHide");
        mActInfoA_L    = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "ActInfoA_L");
        mActInfoB_L    = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "ActInfoB_L");
        mPlayerRank    = GameObjectUtil.FindChildGameObjectByName(mMain, "PlayerRank");
        mActPic        = ComponentUtil.GetChildComponentByName<UITexture>(mMain, "ActPic");
        mIsHideChkIcon = ComponentUtil.GetChildComponentByName<UISprite>(mIsHideBtn, "HideChkIcon");

        // All five buttons route to the same method, named by string.
        AddBtnEvent(mRankBtn,      "BtnClick", 0);
        AddBtnEvent(mPointBtn,     "BtnClick", 0);
        AddBtnEvent(mBestPlayer,   "BtnClick", 0);
        AddBtnEvent(mAroundPlayer, "BtnClick", 0);
        AddBtnEvent(mIsHideBtn,    "BtnClick", 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // The act id is read before SetMain, which uses it to load the picture.
            mActId = GData.mFrontierActID;

            SetMain();
            SetUI(PageType.MAIN);

            // The templates are hidden so that only the clones made by CreateObject are shown. The
            // check icon is reset to inactive and transparent, so the point list starts unfiltered
            // and the fade-in starts from alpha 0.
            GameObjectUtil.SetGobjActive(mRewardSample, false);
            GameObjectUtil.SetGobjActive(mPlayerSample, false);
            GameObjectUtil.SetGobjActive(mIsHideChkIcon.gameObject, false);
            mIsHideChkIcon.alpha = 0f;
        }
    }

    #region Public (shared)
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenFrontierInfo()
    {
        // Public entry that shows the window.
        Show(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReciveSeverRankData()
    {
    }

    //Player Data
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReciveSeverPlayerData()
    {
        // Opens the player page; its list is read from GData.mFPlayerRankList and its title from
        // the ranking kind stored by the button.
        ShowUI(PageType.PLAYER_RANK);
    }
    #endregion

    /**
    @brief 리워드 
    */
    private struct RewardBox
    {
        /// <summary>
        /// A struct holding references to one reward box's widgets; copies share the same
        /// GameObjects and labels, so any copy can refill the box.
        /// </summary>
        public GameObject  mObj;

        public GameObject getHint;
        public GameObject cardObj;
        public UILabel    ptL;
        public UILabel    itemNameL;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RewardBox(GameObject aObj)
        {
            mObj = aObj;

            getHint = GameObjectUtil.FindChildGameObjectByName(aObj, "IsGet");
            cardObj = GameObjectUtil.FindChildGameObjectByName(aObj, "Item");
            ptL = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "NowPoint");
            itemNameL = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "ItemName");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRewardData(TFrontierReward rewardData)
        {
            TCommItemData aData;
            TPackage aPackage;

            //아이템 획득
            aPackage = GFunction.GetPackageData(rewardData.itemId);
            // The reward's item is looked up through its package id, and its card and name are
            // shown.
            aData = aPackage.item;

            GFunction.SetReward(cardObj, aData);
            itemNameL.text  = GFunction.GetRewardName(aData);

            //보상 수령
            if (rewardData.rewardKind != 1)
            {
                // Point rewards show their threshold, e.g. 800 shows "800pt", and get the claimed
                // marker if the current point total reaches it.
                ptL.text = rewardData.rewardPoint + POINT_STR;

                //보상 획득 체크
                SetGet(rewardData.rewardPoint);
            }
            else
            {
                // Rank rewards show one rank when both bounds are equal and a range otherwise;
                // they never show the claimed marker.
                if (rewardData.rewardRankParm1 == rewardData.rewardRankParm2)
                    ptL.text = string.Format(GFunction.GetCommStr(50184), rewardData.rewardRankParm1);
                else
                    ptL.text = string.Format(GFunction.GetCommStr(50185), rewardData.rewardRankParm1, rewardData.rewardRankParm2);

                GameObjectUtil.SetGobjActive(getHint, false);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetGet(int point)
        {
            // Reads the point total from GData directly; e.g. with 500 points, 300 and 500 show
            // the marker and 800 does not.
            if (point <= GData.mFrontierNowPoint)
                GameObjectUtil.SetGobjActive(getHint, true);
            else
                GameObjectUtil.SetGobjActive(getHint, false);
        }
    }

    /// <summary>
    /// @brief 플레이어 순위
    /// </summary>
    private partial class PlayerBox
    {
        /// <summary>
        /// Settings for the scrolling message: TWEEN_SPEED is passed to the move tween, and
        /// END_POS_X is the end x before the label width is subtracted.
        /// </summary>
        private const float TWEEN_SPEED  = 10.0f;
        private const float END_POS_X    = -130f;

        public GameObject mObj;
        public GameObject[] mRank;
        public UILabel playerNameL;
        public UILabel playerLvL;
        public UILabel playerPtL;
        public UILabel playerRank;
        public UIPanel playerMessagePanel;
        public UILabel playerMessageL;
        public UISprite cardRarityS;
        public UILabel  cardLvL;
        public UISprite cardProfessionS;
        public UITexture  cardT;
        private Tweener mMoveTween;
        private Vector3 mEndPos;
        /// <summary>
        /// The message starts and restarts each loop at this local position.
        /// </summary>
        private readonly Vector3 START_POS   = new Vector3(112, -2, 0);
        private readonly Vector3 RESTART_POS = new Vector3(112, -2, 0);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerBox(GameObject aObj)
        {
            // Looks up the children "Rank1" to "Rank4"; SetRank turns one of them on.
            mObj = aObj;

            // Markers for ranks 1, 2, 3 and one shared by rank 4 and above (see SetRank).
            mRank = new GameObject[4];
            for (int i = 0; i < mRank.Length; i++)
                mRank[i] = GameObjectUtil.FindChildGameObjectByName(aObj, "Rank" + (i + 1));

            // Child widgets are bound by name, once per box; later refills only change their
            // contents.
            playerNameL = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "PlayerName");
            playerLvL = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "PlayerLv");
            playerPtL = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "PlayerPoint");
            playerRank = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "PlayerRank");
            playerMessagePanel = ComponentUtil.GetChildComponentByName<UIPanel>(aObj, "MessagePanel");
            playerMessageL = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "Message");
            cardRarityS = ComponentUtil.GetChildComponentByName<UISprite>(aObj, "CardRarity");
            cardLvL = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "CardLv");
            cardProfessionS = ComponentUtil.GetChildComponentByName<UISprite>(aObj, "CardProfession");
            cardT = ComponentUtil.GetChildComponentByName<UITexture>(aObj, "CardTexture");

            // The message scrolls along the line it starts on; SetRunText sets only the x of the end point.
            mEndPos = START_POS;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPlayerRankData(TFrontierPlayerRank playerData)
        {
            // Fills every widget of the box from one entry; called again whenever the box is
            // recycled to show another entry.
            playerNameL.text = playerData.playerName;
            playerLvL.text = LV_STR + playerData.playerLv;

            playerPtL.text = playerData.playerPoint + POINT_STR;
            playerRank.text = string.Format(GFunction.GetCommStr(50184), playerData.playerRank);

            // An empty message is replaced with a default text looked up by id before it is shown.
            if (playerData.playerMessage == string.Empty)
                playerData.playerMessage = GFunction.GetCommStr(50028);

            if(playerMessageL != null)
                playerMessageL.text = playerData.playerMessage;

            cardRarityS.spriteName  = GFunction.GetCharacterRarityPic(playerData.cardId);
            cardProfessionS.spriteName   = GFunction.GetCharacterProfessionPic(playerData.cardId);
            cardLvL.text = string.Empty;
            GTextureSys.SetCharHeadTexEX(cardT, playerData.cardId);

            // The marker is set and the message scroll restarted each time, because a recycled box
            // may still show the previous entry's marker and tween.
            SetRank(playerData.playerRank);

            SetRunText();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRank(int playerRank)
        {
            int i;

            // All markers are turned off first, so only one is visible after the call.
            for (i = 0; i < mRank.Length; i++)
            {
                GameObjectUtil.SetGobjActive(mRank[i], false);
            }

            // The rank must be at least 1: rank 2 shows mRank[1], and rank 7 shows mRank[3].
            if (playerRank >= 4)
                GameObjectUtil.SetGobjActive(mRank[mRank.Length-1], true);
            else
                GameObjectUtil.SetGobjActive(mRank[playerRank - 1], true);
        }

        //텍스트 움직이기
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRunText()
        {
            // Resets the message and starts scrolling it only if it is wider than 430.
            UILabel txtLab = playerMessageL;

            // Stops any earlier scroll on this box before the label is moved back.
            mMoveTween.Kill(false);

            txtLab.transform.localPosition = START_POS;
            mEndPos.x = END_POS_X;

            Vector2 labelSize = txtLab.printedSize;

            // Messages up to 430 wide stay still at START_POS.
            if(labelSize.x <= 430)
                return;

            // A 600-wide message ends at x = -130 - 600 - 20 = -750, so it scrolls fully off
            // before restarting.
            mEndPos.x = mEndPos.x - txtLab.printedSize.x - 20.0f;

            MoveSkillText(1.0f, txtLab);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveSkillText(float delaySecs, UILabel moveLab)
        {
            // Starts the move after delaySecs. When the move completes, the label snaps back to
            // RESTART_POS and the next run starts with no delay, so the message loops until
            // SetRunText kills the tween.
            mMoveTween = DOTweentUtil.LocalMove(moveLab.transform, mEndPos, TWEEN_SPEED, delaySecs, Ease.Linear, 
                                                delegate
                                                {
                                                    moveLab.transform.localPosition = RESTART_POS;
                                                    this.MoveSkillText(0.0f, moveLab);
                                                });
        }
    }

    //화면 enum
    private enum PageType
    {
        /// <summary>
        /// NONE is the default value, so mShowPage and mBackPage start as NONE.
        /// </summary>
        NONE = 0,
        MAIN,
        RANK_REWARD,
        POINT_REWARD,
        PLAYER_RANK,

    }

}
