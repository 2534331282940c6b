/*
 * Shows a scrolling list of level-up reward boxes for one purchasable product and lets the player
 * buy the product and claim rewards level by level. OpenLvPresent stores the purchase flag and the
 * last claimed level, then shows the panel; OnShow then runs InitUI for the price and buy button
 * and SetList to build the list. SetList sorts the level entries and fills a pool of at most six
 * box objects. ListOnDragEvent moves pooled boxes from one end of the pool to the other as the
 * panel scrolls. A claim sends a request to the server, and ReceiveGetReward or ReveiveBuy then
 * rebuilds the list from the updated state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_LvPresent : UISingleton<UI_LvPresent>
{

    protected override void OnLoadComplete()
    {
        // Looks up the scroll panel, the box template, the bottom spacer, the buy button and both
        // labels by child name, and registers the buy button's click handler.
        mListPanel = ComponentUtil.GetChildComponentByName<UIPanel>(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(48780));
        mBoxSample = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49082));
        mBottomObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(37688));
        mBuyBtn = ComponentUtil.GetChildComponentByName<UIButton>(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49116));
        AddBtnEvent(mBuyBtn.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49148), 0);
        mPriceL = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49130));
        mInfoL = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(18254));
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            InitUI();
            SetList();
        }
    }

    /// <summary>
    /// Both values must be set before Show, because OnShow reads them right away through InitUI and
    /// SetList.
    /// </summary>
    public void OpenLvPresent(bool isBuy, byte isGetLv)
    {
        mIsBuyedProduct = isBuy;
        mIsGetLv = isGetLv;
        Show(true); //오픈
    }

    /// <summary>
    /// 보상 상자 오브젝트 생성
    /// </summary>
    /// <returns></returns>
    GameObject CreateObject(GameObject mObj, GameObject parentObj, int idx, float boxSpacing)
    {
        GameObject obj = GameObject.Instantiate(mObj);
        GameObjectUtil.SetGobjActive(obj, true); //상자오브젝트 true
        TransformUtil.SetParent(obj, parentObj);
        // Boxes stack downward from BOX_INIT_POS_Y, so index 0 sits at y 210, index 1 at 0 and
        // index 2 at -210.
        obj.transform.localPosition = new Vector3(0, BOX_INIT_POS_Y - boxSpacing * idx, 0);
        // A temporary name; SetRewardData later renames the box to its level, which B_GetReward
        // reads back.
        obj.name = idx.ToString();
        return obj;
    }

    /// <summary>
    /// 레벨 보상 UI 정보 입력
    /// </summary>
    void InitUI()
    {
        // The price is the fifth dot-separated segment of the product id; int.Parse throws if
        // there are fewer segments or the segment is not numeric.
        string[] splitPid = mLvPresentPid.Split('.');
        int price = int.Parse(splitPid[4]);

        // The info text uses the level of the last entry in the type-1 list.
        TLvPresent mLastData = GData.mLvPresentDataDic[(byte)1][GData.mLvPresentDataDic[(byte)1].Count -1];
        int playerLv = mLastData.playerLv;
        mInfoL.text = string.Format(GFunction.GetCommStr(50206), playerLv);

        if (GFunction.Is1758MyCard()) // 1758 기기이면 구입버튼꺼준다.
        {
            GameObjectUtil.SetGobjActive(mBuyBtn.gameObject, false);
            GameObjectUtil.SetGobjActive(mPriceL.gameObject, false);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mBuyBtn.gameObject, !mIsBuyedProduct);
            GameObjectUtil.SetGobjActive(mPriceL.gameObject, !mIsBuyedProduct);
            mPriceL.text = GFunction.GetCommStr(50205) + price;
        }
    }

    void RemoveGuildBoxList()
    {
        foreach (var item in mRewardBoxList)
        {
            GameObject.Destroy(item.mObj);
        }
    }

    void ClearList()
    {
        mRewardBoxList.Clear();
        mRewardDataList.Clear();
    }

    void SetList()
    {
        int createCount = 0;
        float addSpacing = 0;
        // Destroys the old box objects before clearing both lists, so a rebuild starts from an
        // empty pool.
        RemoveGuildBoxList();
        ClearList();
        mBoxIdx = 0;
        mMoveSpacing = BOX_SPACING;
        mListPanel.gameObject.transform.localPosition = new Vector2(0, 0);
        mListPanel.clipOffset = new Vector2(0, 0);

        // Entries above the last claimed level go first and claimed ones after, each group keeping
        // dictionary order; with mIsGetLv 20 and levels 10, 20, 30, 40 the list becomes 30, 40,
        // 10, 20.
        foreach (var item in GData.mLvPresentDataDic[(byte)1])
        {
            if (mIsGetLv < item.playerLv)
            {
                mRewardDataList.Add(item);
            }
        }

        foreach (var item in GData.mLvPresentDataDic[(byte)1])
        {
            if (mIsGetLv >= item.playerLv)
            {
                mRewardDataList.Add(item);
            }
        }
        mBoxCount = mRewardDataList.Count;

        // For 8 entries: addSpacing = 210 - 1680 + 105 = -1365, six boxes are created, and
        // mBoxCount becomes 2, the most the pool can shift.
        if (mBoxCount >= SHOW_BOX_COUNT) //6개 이상일때 6개만 생성하고 나머지는 스크롤 시 셋팅
        {
            addSpacing = BOX_INIT_POS_Y - BOX_SPACING * mBoxCount + BOX_SPACING / 2;
            createCount = SHOW_BOX_COUNT;
            mBoxCount -= SHOW_BOX_COUNT;
        }
        else
        {
            addSpacing = BOX_INIT_POS_Y;
            createCount = mBoxCount;
        }

        if (mRewardBoxList.Count > 0)
        {
            for (int i = 0; i < mRewardBoxList.Count; i++)
            {
                UI_LvPresent.RewardBox mPu = mRewardBoxList[i];
                TransformUtil.SetLocalPositionY(mPu.mObj.transform, BOX_INIT_POS_Y - BOX_SPACING * i);
            }
        }
        else
        {
            for (int i = 0; i < createCount; i++) //상자 보여 줄 오브젝트 생성
            {
                UnityEngine.GameObject mObj = null;
                mObj = CreateObject(mBoxSample, mListPanel.gameObject, i, BOX_SPACING);
                RewardBox mPu = new RewardBox(mObj); //필요 정보 Struct에 담아준다.
                mRewardBoxList.Add(mPu);
                AddBtnEvent(mPu.getBtn.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49056), 0);
                UIEventListener.Get(mPu.getBtn.gameObject).onDrag = ListOnDragEvent;
                UIEventListener.Get(mPu.boxMask).onDrag = ListOnDragEvent;
            }
        }

        // The spacer at the far end gives the panel its full scroll length even though only six
        // boxes exist.
        TransformUtil.SetLocalPositionY(mBottomObj.transform, addSpacing); //하단 끊김 방지 오브젝트 위치
        // The template is hidden only after it has been cloned, so each clone is switched on
        // explicitly in CreateObject.
        GameObjectUtil.SetGobjActive(mBoxSample, false);
        SetRewardData();
    }

    /// <summary>
    /// 보상 정보 입력
    /// </summary>
    void SetRewardData()
    {
        for (int i = 0; i < mRewardBoxList.Count; i++)
        {
            UI_LvPresent.RewardBox mPu = mRewardBoxList[i];
            // Only list position 0 may show an active claim button; SetRewardData clears that flag
            // when the product is unbought or the level is already claimed.
            mPu.SetRewardData(mRewardDataList[i], mIsBuyedProduct, ChkLv(mRewardDataList[i].playerLv), i == 0);
        }
    }

    /// <summary>
    /// 드래그 하여 박스 움직일 시
    /// idx, 셋팅할 데이터 번호, nextObj, 다음 데이터 셋팅할 오브젝트
    /// </summary>
    void PreSetRewardData(RewardBox nextObj, int idx)
    {
        nextObj.SetRewardData(mRewardDataList[idx], mIsBuyedProduct, ChkLv(mRewardDataList[idx].playerLv), idx == 0);
    }

    /// <summary>
    /// Returns false whenever the product is unbought; otherwise returns true for levels at or
    /// below the last claimed level.
    /// </summary>
    bool ChkLv(int chkLv)
    {
        if (mIsBuyedProduct != true)
        {
            return mIsBuyedProduct;
        }
        else
        {
            if (chkLv <= mIsGetLv)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Returns the second itemPraAy value of the entry whose level matches, the last match if there
    /// are several, or 0 if none.
    /// </summary>
    int GetPresentRewardValue(int lv)
    {
        int rValue = 0;
        TLvPresent chkLv = new TLvPresent();
        for (int i = 0; i < mRewardDataList.Count; i++)
        {
            chkLv = mRewardDataList[i];
            if (chkLv.playerLv == lv)
            {
                rValue = chkLv.rewardData.itemPraAy[1];
            }
        }
        return rValue;
    }

    void ListOnDragEvent(GameObject aObj, Vector2 mPos)
    {
        float addPosY = mPos.y;
        Vector2 clipPos = mListPanel.clipOffset;
        float panelPosY = clipPos.y;

        // With six or fewer entries every entry already has its own box, so no recycling is
        // needed.
        if (mRewardDataList.Count <= 6)
        {
            return;
        }

        if (addPosY > 0) // ↑ 
        {
            if (mBoxCount <= mBoxIdx)
            {
                return;
            }
            // clipOffset.y goes negative as the list scrolls up; dividing by mBoxIdx + 1 gives the
            // average scroll per shift. For example, at mBoxIdx 0 an offset of -210 gives 210,
            // which triggers a shift.
            float boxGap = -(panelPosY / (mBoxIdx + 1));
            if (boxGap >= mMoveSpacing)
            {
                // The top box moves one spacing below the current bottom box, and the pool order
                // is rotated to match.
                mTempObj = mRewardBoxList[0];
                mRewardBoxList.RemoveAt(0);
                TransformUtil.SetLocalPositionY(mTempObj.mObj.transform,
                                                mRewardBoxList[mRewardBoxList.Count - 1].mObj.transform.localPosition.y - BOX_SPACING);
                mRewardBoxList.Insert(mRewardBoxList.Count, mTempObj);
                mBoxIdx++;
                // After the shift the recycled box shows data index mBoxIdx + 5; when mBoxIdx
                // becomes 1 this is index 6, the seventh entry.
                int playerLv = mBoxIdx + 6 - 1;
                PreSetRewardData(mTempObj, playerLv);
            }
        }
        else // ↓
        {
            if (0 >= mBoxIdx)
            {
                return;
            }
            float boxGap = -(panelPosY / (mBoxIdx + 1));
            // Scrolling back reverses the shift; the bottom box moves above the top one and takes
            // data index mBoxIdx.
            if (boxGap <= mMoveSpacing)
            {
                mTempObj = mRewardBoxList[mRewardBoxList.Count - 1];
                mRewardBoxList.RemoveAt(mRewardBoxList.Count - 1);
                TransformUtil.SetLocalPositionY(mTempObj.mObj.transform,
                                                mRewardBoxList[0].mObj.transform.localPosition.y + BOX_SPACING);
                mRewardBoxList.Insert(0, mTempObj);
                mBoxIdx--;
                PreSetRewardData(mTempObj, mBoxIdx);
            }
        }
    }

    void B_BuyProduct()
    {
        // A purchase starts only on Android or iPhone; on other platforms the button does nothing.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GStoreKitManager.BuyProduct(mLvPresentPid);
        }
    }

    void B_GetReward(GameObject obj)
    {
        if (GFunction.IsWaitServer())
        {
            return;
        }

        byte chk = 0;
        GameObject rewardObj;

        // The clicked button's parent is the box, whose name holds its level; a level that does
        // not fit in a byte fails TryParse and nothing is sent.
        rewardObj = obj.transform.parent.gameObject;
        MonoSingleton<AudioSys>.Inst.PlaySound(8);
        if (byte.TryParse(rewardObj.name, out chk))
        {
            mChooseNowLv = chk;
        }
        else
        {
            return;
        }

        PacketData mPacketData = new PacketData();

        mPacketData.Push(chk);

        // The claim request carries the level byte; the wait set up here holds off further claims
        // until the server replies.
        mPacketData.SendMsg(14, 6);
        GData.mSODSocket.StartWaitServer(14, 6);
    }

    //받았을때 작동하는 함수
    public void ReceiveGetReward(bool isSuccess)
    {
        if (isSuccess == true)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50204), GetPresentRewardValue(mChooseNowLv)));
            // The claimed level becomes the new threshold, so the rebuild moves that entry into
            // the claimed group.
            mIsGetLv = mChooseNowLv;
            SetList();
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50212);
        }
    }

    //구입했는지 확인하는 함수
    public void ReveiveBuy()
    {
        // Purchase results for other product ids are ignored.
        if (GStoreKitManager.mBuyPid == mLvPresentPid)
        {
            mIsBuyedProduct = true;
        }
        else
        {
            return;
        }
        InitUI();
        SetList();
    }

    /// <summary>
    /// A struct whose fields are references, so copies held in the list and in mTempObj point to
    /// the same scene objects.
    /// </summary>
    struct RewardBox
    {
        public GameObject mObj; //보상 상자 오브젝트
        public GameObject boxMask; //드래그 처리, 미획득시 마스킹에 붙일 처리
        public UIButton getBtn;
        UILabel getBtnL;
        UILabel mStateL; //미획득,이미 획득, 획득
        UILabel rewardInfoL;
        GameObject rewardObj;

        public RewardBox(GameObject aObj)
        {
            mObj = aObj;
            boxMask = GameObjectUtil.FindChildGameObjectByName(aObj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(13274));
            getBtn = ComponentUtil.GetChildComponentByName<UIButton>(aObj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49176));
            getBtnL = ComponentUtil.GetChildComponentByName<UILabel>(getBtn.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17082));
            mStateL = ComponentUtil.GetChildComponentByName<UILabel>(aObj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49194));
            rewardInfoL = ComponentUtil.GetChildComponentByName<UILabel>(aObj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49212));
            rewardObj = GameObjectUtil.FindChildGameObjectByName(aObj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8200));
        }

        public void SetRewardData(TLvPresent rData, bool isBuyed, bool isGet, bool isCanGet)
        {
            // A box can be offered for claiming only if the product is bought and the level is
            // unclaimed.
            if (!isBuyed || isGet)
            {
                isCanGet = false;
            }
            mObj.name = rData.playerLv.ToString();
            GameObjectUtil.SetGobjActive(boxMask, !isBuyed || isGet || !isCanGet);
            mStateL.text = string.Empty;
            rewardInfoL.text = string.Format(GFunction.GetCommStr(50207), rData.playerLv); ;
            GFunction.SetReward(rewardObj, rData.rewardData, false, true);

            if (isBuyed)
            {
                // Levels above the player's current role level stay masked, with the button hidden
                // and a status text shown instead.
                if (GData.mRoleData.roleLV < rData.playerLv)
                {
                    GameObjectUtil.SetGobjActive(boxMask, true);
                    GameObjectUtil.SetGobjActive(getBtn.gameObject, false);
                    getBtn.isEnabled = false;
                    mStateL.text = GFunction.GetCommStr(50202);
                }
                else
                {
                    if (isCanGet)
                    {
                        GameObjectUtil.SetGobjActive(getBtn.gameObject, true);

                        getBtnL.text = GFunction.GetCommStr(50211);
                        getBtn.isEnabled = true;
                    }
                    else if (isGet) //획득 했으면 이미 획득 표시
                    {
                        GameObjectUtil.SetGobjActive(getBtn.gameObject, true);
                        getBtn.isEnabled = false;
                        getBtnL.text = GFunction.GetCommStr(50203);
                    }
                    else
                    {
                        GameObjectUtil.SetGobjActive(getBtn.gameObject, false);
                        getBtn.isEnabled = false;
                        mStateL.text = GFunction.GetCommStr(50201);
                    }
                }
            }
            else
            {
                // Without the purchase every box is masked and none can be claimed.
                GameObjectUtil.SetGobjActive(boxMask, true);
                GameObjectUtil.SetGobjActive(getBtn.gameObject, false);
                getBtn.isEnabled = false;
            }
        }
    }

    private const float BOX_INIT_POS_Y = 210f;
    private const float BOX_SPACING = 210f;
    private const int SHOW_BOX_COUNT = 6;
    private const int SE_GET = 8;

    List<RewardBox> mRewardBoxList = new List<RewardBox>(); //보상 박스, 6개 생성
    List<TLvPresent> mRewardDataList = new List<TLvPresent>(); // 전체 보상 데이터

    GameObject mBoxSample;//gameObject 샘플
    UIButton mBuyBtn;
    UILabel mPriceL;
    UILabel mInfoL;
    GameObject mBottomObj;
    RewardBox mTempObj;
    UIPanel mListPanel;

    /// <summary>
    /// The number of entries beyond the six pooled boxes; mBoxIdx moves between 0 and this value
    /// while dragging.
    /// </summary>
    int mBoxCount;
    int mBoxIdx; //박스 스크롤 이벤트 처리

    int mChooseNowLv;
    /// <summary>
    /// The last level whose reward was claimed; SetList uses it to split entries into unclaimed and
    /// claimed groups.
    /// </summary>
    int mIsGetLv; //보상 받은 레벨

    float mMoveSpacing; //1박스의 이동간격

    bool mIsBuyedProduct; //구매 했는가

    string mLvPresentPid;
}
