/*
 * Shows a sliding popup that lists the player's bag entries with item ids from 20000 to 24999, one
 * button per entry in ascending id order. Two scene buttons serve as row templates, and more rows
 * are cloned from the first one on demand. Clicking a row maps its index to a bag slot, slides the
 * panel away and then hides the popup and runs the action for that item's use type. The byte
 * mIsNeedReset decides whether the next show rebuilds the list, only updates counts or just
 * replays the open animation. OnLoadComplete must have run before any show, because every other
 * step uses the objects it finds.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_ItemGear : UISingleton<UI_ItemGear> {

    #region ClickEvent
    private void BtnCloseClick()
    {
        CloseTween(OnCloseTweenEnd);
    }

    private void BtnItemClick(GameObject gObj)
    {
        // The button name carries the row index, not the item id ("BtnItem_<index>"). Names that do
        // not split into exactly two parts or do not end in an integer are ignored.
        var s1 = gObj.name.Split('_');
        if (s1.Length != 2)
            return;
        int idx;
        if (!int.TryParse(s1[1], out idx))
            return;

        // idx is a position in the sorted row list, and UseItemByIdx turns it into a bag index.
        UseItemByIdx(idx);
    }
    #endregion

    #region 버튼 UI
    /// <summary>
    /// Pairs a row button with its count label. Because this is a struct, a copy edited locally
    /// changes nothing in mSelBtnObjList, so GetBtnObj fills both fields before adding it.
    /// </summary>
    struct BtnImgObj
    {
        public GameObject gObj;
        public UILabel lblCnt;
        public BtnImgObj(bool boolFlag)
        {
            gObj = null;
            lblCnt = null;
        }
    }
    //===============================================================================
    private float TOP_Y;
    /// <summary>
    /// Row spacing is measured from the two template buttons. For example, with BtnItem_0 at y=100
    /// and BtnItem_1 at y=-20, DIS_Y is 120 and row 3 is placed at 100-3*120=-260.
    /// </summary>
    private float DIS_Y;

    private List<BtnImgObj> mSelBtnObjList = new List<BtnImgObj>();
    private GameObject mCloneBtnObj;
    private Transform mCloneBtnTrans;
    private Transform mCloneParent;
    private UIPanel mPanList;
    private UIScrollView mScrollView;
    private Transform mMoveTrans;
    private UISprite mImgBlackBack;

    /// <summary>
    /// Requires BtnItem_0 and BtnItem_1 under ResName. Both start hidden, and SetUI activates only
    /// the rows that have data.
    /// </summary>
    protected override void OnLoadComplete()
    {
        //===============================================================================
        // 버튼객체 찾기
        BtnImgObj btnImgObj = new BtnImgObj(true);
        btnImgObj.gObj = GameObject.Find(ResName + "/BtnItem_0");
        btnImgObj.lblCnt = ComponentUtil.GetChildComponentByName<UILabel>(btnImgObj.gObj, "LBL_Num");
        mSelBtnObjList.Add(btnImgObj);
        btnImgObj = new BtnImgObj(true);
        btnImgObj.gObj = GameObject.Find(ResName + "/BtnItem_1");
        btnImgObj.lblCnt = ComponentUtil.GetChildComponentByName<UILabel>(btnImgObj.gObj, "LBL_Num");
        mSelBtnObjList.Add(btnImgObj);
        TOP_Y = mSelBtnObjList[0].gObj.transform.localPosition.y;
        DIS_Y = mSelBtnObjList[0].gObj.transform.localPosition.y - mSelBtnObjList[1].gObj.transform.localPosition.y;
        GameObjectUtil.SetGobjActive(mSelBtnObjList[0].gObj, false);
        GameObjectUtil.SetGobjActive(mSelBtnObjList[1].gObj, false);
        //===============================================================================
        // 복제용 버튼세팅
        mCloneBtnObj = mSelBtnObjList[0].gObj;
        mCloneBtnTrans = mSelBtnObjList[0].gObj.transform;
        mCloneParent = mSelBtnObjList[0].gObj.transform.parent;
        //===============================================================================
        mPanList = ComponentUtil.GetComponent<UIPanel>(ResName + "/ScrollView");
        mScrollView = ComponentUtil.GetComponent<UIScrollView>(ResName + "/ScrollView");
        mMoveTrans = GameObject.Find(ResName + "/BOARD_BG").transform;
        mImgBlackBack = ComponentUtil.GetComponent<UISprite>(ResName + "/IMG_Black");
        //===============================================================================
        // 클릭 이벤트 추가
        AddBtnEvent(ResName + "/BtnClose", "BtnCloseClick", 0);
        AddBtnEvent(mSelBtnObjList[0].gObj, "BtnItemClick", 0);
        AddBtnEvent(mSelBtnObjList[1].gObj, "BtnItemClick", 0);
    }
    #endregion

    /// <summary>
    /// Holds indices into GData.PlayerItemBag, sorted by that slot's item id, so row i shows bag
    /// slot mItemBagIdxList[i].
    /// </summary>
    private List<int> mItemBagIdxList = new List<int>();   // 보유 아이템 아이디
    /// <summary>
    /// 0 means rebuild, 1 means refresh counts and 2 means just reopen. The field starts at 0, so
    /// the first show always rebuilds.
    /// </summary>
    private byte mIsNeedReset;

    #region Data
    /// <summary>
    /// Keeps ids in the inclusive range 20000 to 24999. List.Sort is not stable, so slots that
    /// share an id may appear in any order relative to each other.
    /// </summary>
    private void SetData()
    {
        mItemBagIdxList.Clear();
        for (int i = 0; i < GData.PlayerItemBag.Count; i++)
        {
            TItemData bag = GData.PlayerItemBag[i];
            if (bag.ItemId < 20000)                 // 일반 아이템 스킵
                continue;
            if (bag.ItemId > 24999)                 // 특수 아이템 스킵
                continue;
            mItemBagIdxList.Add(i);
        }
        if (mItemBagIdxList.Count > 0)
        {
            mItemBagIdxList.Sort((aIdx, bIdx) =>
            {
                var aData = GData.PlayerItemBag[aIdx];
                return ((int)aData.ItemId).CompareTo((int)GData.PlayerItemBag[bIdx].ItemId);
            });
        }
    }
    #endregion

    #region UI update
    /// <summary>
    /// Fills rows 0 to Count-1 in order, which lets GetBtnObj grow the pool one row at a time. It
    /// then hides the surplus rows and scrolls back to the top.
    /// </summary>
    private void SetUI()
    {
        for (int i = 0; i < mItemBagIdxList.Count; i++)
        {
            int pIdx = mItemBagIdxList[i];
            BtnImgObj btnImgObj = GetBtnObj(i);
            GFunction.SetCard(btnImgObj.gObj, (int)GData.PlayerItemBag[pIdx].ItemId, GData.PlayerItemBag[pIdx].ItemCount);
            GameObjectUtil.SetGobjActive(btnImgObj.gObj, true);
        }
        HideUnuseBtnObj();
        mScrollView.ResetPosition();
        OpenTween();
    }

    /// <summary>
    /// Only rewrites count labels, so it assumes the bag index list still matches the bag. A count
    /// of 3 becomes "X3".
    /// </summary>
    private void RefreshUI()
    {
        for (int i = 0; i < mItemBagIdxList.Count; i++)
        {
            int pIdx = mItemBagIdxList[i];
            BtnImgObj btnImgObj = GetBtnObj(i);
            btnImgObj.lblCnt.text = "X" + GData.PlayerItemBag[pIdx].ItemCount.ToString();
        }
        OpenTween();
    }

    /// <summary>
    /// Callers request indices in ascending order from 0, so a missing index equals the pool size
    /// and the new clone lands at list position getIdx.
    /// </summary>
    private BtnImgObj GetBtnObj(int getIdx)
    {
        BtnImgObj btnImgObj;
        if (getIdx >= mSelBtnObjList.Count)
        {
            // 버튼이 없으면 복제한다
            btnImgObj = new BtnImgObj(true);
            btnImgObj.gObj = (GameObject)GameObject.Instantiate(mCloneBtnObj);
            Transform nowTr = btnImgObj.gObj.transform;
            btnImgObj.gObj.name = "BtnItem_" + getIdx.ToString();
            // The clone takes the template's parent, position and scale before only its y is
            // changed, so it lines up with the other rows.
            nowTr.parent = mCloneParent;
            nowTr.localPosition = mCloneBtnTrans.localPosition;
            nowTr.localScale = mCloneBtnTrans.localScale;
            TransformUtil.SetLocalPositionY(nowTr, TOP_Y - getIdx * DIS_Y);
            // The clone is named BtnItem_<index> and gets the same handler, so BtnItemClick can
            // parse its row.
            AddBtnEvent(btnImgObj.gObj, "BtnItemClick", 0);
            btnImgObj.lblCnt = ComponentUtil.GetChildComponentByName<UILabel>(btnImgObj.gObj, "LBL_Num");

            mSelBtnObjList.Add(btnImgObj);
        }
        else
        {
            btnImgObj = mSelBtnObjList[getIdx];
        }
        return btnImgObj;
    }
    #endregion

    #region Tween
    /// <summary>
    /// Slides the board to its local origin and fades the backdrop to 0.4 alpha over 0.2 seconds,
    /// then updates the list panel once the move ends.
    /// </summary>
    private void OpenTween()
    {
        DOTweentUtil.LocalMove(mMoveTrans, new Vector3(0.0f, 0.0f, 0.0f), 0.2f, Ease.OutSine, () => { mPanList.Update(); });
        DOTweentUtil.FadeAlpha(mImgBlackBack, 0.4f, 0.2f, 0.0f, Ease.Linear, null);
    }

    private void CloseTween(TweenCallback endFunc)
    {
        // endFunc is attached to the move tween, so hiding and any follow-up action wait until the
        // board has slid to x=800.
        DOTweentUtil.LocalMove(mMoveTrans, new Vector3(800.0f, 0.0f, 0.0f), 0.2f, Ease.InSine, endFunc);
        DOTweentUtil.FadeAlpha(mImgBlackBack, 0.0f, 0.2f, 0.0f, Ease.Linear, null);
    }

    /// <summary>
    /// Only the close button path calls UI_Explore's UnLock; the item-use paths skip it.
    /// </summary>
    private void OnCloseTweenEnd()
    {
        Show(false);
        MonoSingleton<UI_Explore>.Inst.UnLock();
    }
    
    // 사용불가 아이템 선택 후 트윈 종료
    private void OnUseType0TweenEnd()
    {
        Show(false);
    }

    // 파티교체아이템 사용 후 트윈 종료
    private void OnUseType1TweenEnd()
    {
        Show(false);
        MonoSingleton<UI_TeamChange>.Inst.OpenUI(1, mNowUseIdx);
    }

    // 힐 사용 후 트윈 종료
    private void OnUseType2TweenEnd()
    {
        Show(false);
        GStageAdvMgr.mInst.SendUseItem(mNowUseIdx);
    }
    #endregion

    /// <summary>
    /// Pooled rows are never destroyed. With 5 rows pooled and 3 items, rows 3 and 4 are
    /// deactivated.
    /// </summary>
    private void HideUnuseBtnObj()
    {
        if (mSelBtnObjList.Count <= mItemBagIdxList.Count)
            return;
        for (int i = mItemBagIdxList.Count; i < mSelBtnObjList.Count; i++)
        {
            BtnImgObj btnImgObj = mSelBtnObjList[i];
            GameObjectUtil.SetGobjActive(btnImgObj.gObj, false);
        }
    }

    #region 아이템 사용
    /// <summary>
    /// Returns 1 or 2 for the two handled effect-id groups and 0 for ids outside 20000-24999 or for
    /// any other effect.
    /// </summary>
    private int ItemUseType(int itemID)
    {
        int uType = 0;
        if (itemID < 20000)
        {
            uType = 0;
            return uType;
        }
        if (itemID > 24999)
        {
            uType = 0;
            return uType;
        }
        TSpItem spData = GFunction.GetSpItemData(itemID);
        ushort seff = spData.skillEffID;
        switch(seff)
        {
            case 2001:
                uType = 1;
                break;
            case 2002:
            case 2003:
                uType = 2;
                break;
            default:
                break;
        }
        return uType;
    }

    /// <summary>
    /// Stores the bag index, not the row index, because the tween callbacks that read it run after
    /// the close animation.
    /// </summary>
    private int mNowUseIdx;
    private void UseItemByIdx(int aIdx)
    {
        // Both indices are checked because the bag may have changed since SetData built the row
        // list.
        if (GFunction.ChkIdxInList<int>(aIdx, mItemBagIdxList) == false)
            return;
        // For example, clicking row 1 with a row list of {4,7} selects bag slot 7.
        int pIdx = mItemBagIdxList[aIdx];
        if (GFunction.ChkIdxInList<TItemData>(pIdx, GData.PlayerItemBag) == false)
            return;
        TItemData bagData = GData.PlayerItemBag[pIdx];
        mNowUseIdx = pIdx;
        int useType = ItemUseType((int)bagData.ItemId);
        switch(useType)
        {
            // Unusable items still close the popup; they just do nothing afterwards.
            case 0:                                 // 사용불가 아이템
                CloseTween(OnUseType0TweenEnd);
                break;
            case 1:                                 // 파티 교체
                CloseTween(OnUseType1TweenEnd);
                break;
            case 2:                                 // 힐
                CloseTween(OnUseType2TweenEnd);
                break;
        }
    }
    #endregion
    
    protected override void OnShow(bool isShow)
    {
        // Hiding needs no work here, because the close tweens already animated the panel out.
        if (!isShow)
            return;

        if (mIsNeedReset == 0)
        {
            SetData();
            SetUI();
            mIsNeedReset = 2;
        }
        else if (mIsNeedReset == 1)
        {
            RefreshUI();
            mIsNeedReset = 2;
        }
        else
        {
            OpenTween();
        }
    }

    // 데이터 리셋 플래그 설정
    public void SetResetFlag()
    {
        mIsNeedReset = 0;
    }
    // UI갱신 플래그 설정
    public void SetRefreshFlag()
    {
        mIsNeedReset = 1;
    }
}
