/*
 * Shows one money event (kinds 1 to 4) as a scrolling list of reward rows and lets the player
 * claim each row's rewards in order. The static OpenUI either opens the page at once, if the
 * event's serial number is already known, or asks the server for the event data first; ReceiveData
 * stores that data in GData and then opens the page. OnLoadComplete binds two template rows from
 * the prefab, and GetEvtItem clones more rows below them as needed. When the page is shown, each
 * row is filled from the stored data and the player's current progress. A claim sends a request,
 * and ReceiveGetReward advances the clear mark and redraws the rows it affects.
 */
using System;
using UnityEngine;

public class UI_MoneyEvent : UISingleton<UI_MoneyEvent>
{
    #region var
    /// <summary>
    /// Condition kinds passed to GMissionMgr, indexed directly by mNowEvtKind; entry 0 only pads
    /// the array so that kinds 1 to 4 need no offset.
    /// </summary>
    private static readonly int[] COND_KIND = { 0, 62, 63, 65, 64 };

    /// <summary>
    /// Y position of the first template row; cloned rows are placed below it.
    /// </summary>
    private float cTopY;
    /// <summary>
    /// Vertical gap between rows, taken from the first two template rows, so row n sits at cTopY -
    /// cDisY * n. For example, if the templates sit at y 100 and 20, the gap is 80 and row 3 is
    /// placed at 100 - 240 = -140.
    /// </summary>
    private float cDisY;

    private BetterList<EventItem> mEvtItemList = new BetterList<EventItem>();

    private UILabel mLblTimeText;
    private UILabel mLblInfoText;

    private Transform mTransParent;

    private UIScrollView mScrollPanItem;
    #endregion

    #region static var
    /// <summary>
    /// Static so that it keeps its value across the page being destroyed and rebuilt, and so that
    /// the static OpenUI and ReceiveData can set and check it before an instance exists.
    /// </summary>
    private static int mNowEvtKind = 0;
    #endregion

    #region Function

    /// <summary>
    /// Returns the player's current progress for the active kind from the accumulated event data;
    /// any kind outside 1 to 4 gives 0.
    /// </summary>
    uint GetNowValByKind()
    {
        switch (mNowEvtKind)
        {
            case 1: return GData.mMoneyEvtAccuData.totalRefill;
            case 2: return GData.mMoneyEvtAccuData.refillDays;
            case 3: return GData.mMoneyEvtAccuData.totalUseGamePt;
            case 4: return GData.mMoneyEvtAccuData.dayUseGamePt;
        }

        return 0;
    }

    EventItem GetEvtItem(int itemIdx)
    {
        #region add eltItem
        // A row is created only when the index goes past the rows built so far. Rows are never
        // removed, so they are reused each time the page is shown.
        if (itemIdx >= mEvtItemList.Count)
        {
            EventItem aItem = new EventItem();

            #region clone new Item
            // Clones row 0, so the child objects carry row 1's names and are looked up by those
            // names below before they are renamed.
            aItem.itemObj = (GameObject)GameObject.Instantiate(mEvtItemList[0].itemObj);
            aItem.itemObj.transform.parent = mTransParent;
            aItem.itemObj.transform.localPosition = new Vector3(3f, cTopY - cDisY * itemIdx, 0f);
            aItem.itemObj.transform.localScale = Vector3.one;
            aItem.itemObj.name = "itemObj" + (itemIdx + 1);
            #endregion
            #region find Component
            aItem.lblInfo = aItem.itemObj.FindChildGameObjectByName("lblInfoText").GetComponent<UILabel>();
            aItem.lblNowVal = aItem.itemObj.FindChildGameObjectByName("lblValText").GetComponent<UILabel>();

            aItem.btnClearObj = aItem.itemObj.FindChildGameObjectByName("btnClearObj1");
            // The button and reward objects are renamed so that BtnClearClick reads the 1-based
            // row number from the name, matching the template naming.
            aItem.btnClearObj.name = "btnClearObj" + (itemIdx + 1);
            aItem.btnClearTrans = aItem.btnClearObj.transform;

            aItem.btnClear = aItem.btnClearObj.GetComponent<UIButton>();
            aItem.lblClear = aItem.btnClearObj.FindChildGameObjectByName("lblText").GetComponent<UILabel>();

            aItem.trBtnClear = aItem.btnClearObj.GetComponent<TweenRotation>();
            // The spin tween stays off until ShowItem finds this row claimable.
            aItem.trBtnClear.enabled = false;
            #endregion

            AddBtnEvent(aItem.btnClearObj.gameObject, "BtnClearClick");

            aItem.rewardObjAy[0] = aItem.itemObj.FindChildGameObjectByName("rewardObj1_1");
            aItem.rewardObjAy[0].name = "rewardObj" + (itemIdx + 1) + "_1";
            aItem.rewardObjAy[1] = aItem.itemObj.FindChildGameObjectByName("rewardObj1_2");
            aItem.rewardObjAy[1].name = "rewardObj" + (itemIdx + 1) + "_2";

            // New rows start hidden; ShowItem activates them once they are filled.
            GameObjectUtil.SetGobjActive(aItem.itemObj, false);

            mEvtItemList.Add(aItem);
        }
        #endregion

        return mEvtItemList[itemIdx];
    }

    string GetTitleByKind()
    {
        // Text id 10060 is also the fallback for kinds outside 1 to 4.
        int textId = 10060;
        switch (mNowEvtKind)
        {
            case 1: textId = 10060; break;
            case 2: textId = 10061; break;
            case 3: textId = 10062; break;
            case 4: textId = 10063; break;
        }

        string aStr = GFunction.GetCommStr(textId);

        return aStr;
    }

    void ShowTitleInfoText()
    {
        // Kind n uses array slot n - 1. When the kind has no slot, both header labels are cleared.
        if (GFunction.ChkIdxInAyRange<TMoneyEvent>(mNowEvtKind - 1, GData.mMoneyEvtDataAy))
        {
            DateTime aStartTime = GFunction.UnixTimeToSystemDateTime(GData.mMoneyEvtDataAy[mNowEvtKind - 1].startTimeUnix);
            DateTime aEndTime = GFunction.UnixTimeToSystemDateTime(GData.mMoneyEvtDataAy[mNowEvtKind - 1].endTimeUnix);

            // Prints both dates; the start date gets a fixed " 00:00" after it, and the end date
            // has no time.
            mLblTimeText.text = aStartTime.ToString("yyyy/MM/dd") + " 00:00 ~ " + aEndTime.ToString("yyyy/MM/dd");

            mLblInfoText.text = GetTitleByKind();
        }
        else
        {
            mLblTimeText.text = String.Empty;
            mLblInfoText.text = String.Empty;
        }
    }

    void UpdateUI()
    {
        if (GFunction.ChkIdxInAyRange<TMoneyEvent>(mNowEvtKind - 1, GData.mMoneyEvtDataAy))
        {
            // Fills one row for each item the server sent for this kind. Rows built beyond that
            // count are left as they are.
            for (int i=0; i<GData.mMoneyEvtDataAy[mNowEvtKind - 1].mItemList.Count; ++i)
            {
                ShowItem(i);
            }
        }
    }

    /// <summary>
    /// Fills row aIdx. clearMark counts how many rows from the top are already claimed, so rows
    /// below that mark show the cleared text. A row whose goal is not met shows "now/need". A row
    /// whose goal is met shows the claim button, which is enabled only when aIdx equals clearMark,
    /// so rows are claimed in order. For example, with clearMark 2, progress 500 and needs 100,
    /// 300, 500, 800: rows 0 and 1 show cleared, row 2 gets an enabled spinning button, and row 3
    /// shows "500/800".
    /// </summary>
    void ShowItem(int aIdx)
    {
        uint aNowVal = GetNowValByKind();
        string aCondStr = GMissionMgr.GetMissionCondKindStr(COND_KIND[mNowEvtKind]);

        EventItem aItem = GetEvtItem(aIdx);
        TMoneyEvtItemData aEvtItemData = GData.mMoneyEvtDataAy[mNowEvtKind - 1].mItemList[aIdx];

        // The condition text is a format string that takes the row's needed value.
        aItem.lblInfo.text = string.Format(aCondStr, aEvtItemData.needVal);

        {//reward
            // Each row has two reward slots. A prize with itemKind 0 is empty, and its slot is
            // hidden.
            for (int i=0; i<2; ++i)
            {
                if (aEvtItemData.PrizeAy[i].itemKind != 0)
                {
                    GFunction.SetReward(aItem.rewardObjAy[i], aEvtItemData.PrizeAy[i], false, false, false);
                    GameObjectUtil.SetGobjActive(aItem.rewardObjAy[i], true);
                }
                else
                {
                    GameObjectUtil.SetGobjActive(aItem.rewardObjAy[i], false);
                }
            }
        }
        {//accuMinVal
            if (aIdx < GData.mMoneyEvtDataAy[mNowEvtKind - 1].clearMark)
            {//already Clear
                aItem.lblNowVal.text = GFunction.GetCommStr(10064);

                GameObjectUtil.SetGobjActive(aItem.btnClearObj, false);
            }
            else if (aNowVal < aEvtItemData.needVal)
            {
                aItem.lblNowVal.text = aNowVal + "/" + aEvtItemData.needVal;

                GameObjectUtil.SetGobjActive(aItem.btnClearObj, false);
            }
            else
            {
                aItem.lblNowVal.text = String.Empty;

                GameObjectUtil.SetGobjActive(aItem.btnClearObj, true);

                EnableBtn(aItem.btnClear, aItem.lblClear, GData.mMoneyEvtDataAy[mNowEvtKind - 1].clearMark == aIdx);

                // The tween follows the enabled state that EnableBtn has just set, so only the
                // claimable button spins.
                if (aItem.btnClear.isEnabled)
                {
                    aItem.trBtnClear.enabled = true;
                }
                else
                {
                    aItem.trBtnClear.enabled = false;
                    // Puts the rotation back to zero so that a stopped tween does not leave the
                    // button tilted.
                    aItem.btnClearTrans.localRotation = Quaternion.Euler(Vector3.zero);
                }
            }
        }

        // Stores the data index so that a button click can send it back through GetReward.
        aItem.mIdx = (byte)aIdx;

        GameObjectUtil.SetGobjActive(aItem.itemObj, true);
    }

    void GetReward(int aIdx)
    {
        if (GFunction.ChkIdxInAyRange<TMoneyEvent>(mNowEvtKind - 1, GData.mMoneyEvtDataAy))
        {
            // The request carries the kind byte, the row byte and the event's serial number.
            // StartWaitServer is given the same message right after it is sent.
            PacketData aMsg = new PacketData();
            { //header
                aMsg.Push((byte)mNowEvtKind);
                aMsg.Push((byte)aIdx);

                {//enfOfData
                    aMsg.Push(GData.mMoneyEvtDataAy[mNowEvtKind - 1].evtSN);
                }

                aMsg.SendMsg(SODSocket.MID.EVENT, SODSocket.Event.RECV_EVT_GET_REWARD);
                GData.mSODSocket.StartWaitServer(SODSocket.MID.EVENT, SODSocket.Event.RECV_EVT_GET_REWARD, aMsg);
            }
        }
    }
    #endregion


    #region BtnFunc
    void BtnClearClick(GameObject gObj)
    {
        // The buttons are named "btnClearObj" + row, with no '_' before the number.
        int aIdx = Convert.ToInt32(gObj.name.Replace("btnClearObj", ""));

        if (GFunction.ChkIdxInBetterList<EventItem>(aIdx - 1, mEvtItemList))
            GetReward(mEvtItemList[aIdx - 1].mIdx);
    }
    #endregion



    protected override void OnLoadComplete()
    {
        {
            mLblTimeText = ComponentUtil.GetComponent<UILabel>(ResName + "lblTextTime");
            mLblInfoText = ComponentUtil.GetComponent<UILabel>(ResName + "lblTextInfo");
        }

        // The prefab holds two template rows, itemObj1 and itemObj2. Both are needed because the
        // row spacing is measured between them.
        for (int i=0; i<2; ++i)
        {
            EventItem aItem = new EventItem();
            aItem.itemObj            = base.gameObject.FindChildGameObjectByName("itemObj" + (i + 1));
            aItem.lblInfo            = aItem.itemObj.FindChildGameObjectByName("lblInfoText").GetComponent<UILabel>();
            aItem.lblNowVal          = aItem.itemObj.FindChildGameObjectByName("lblValText").GetComponent<UILabel>();

            aItem.btnClearObj        = aItem.itemObj.FindChildGameObjectByName("btnClearObj" + (i + 1));
            aItem.btnClearTrans      = aItem.btnClearObj.transform;

            aItem.btnClear = aItem.btnClearObj.GetComponent<UIButton>();
            aItem.lblClear = aItem.btnClearObj.FindChildGameObjectByName("lblText").GetComponent<UILabel>();

            aItem.trBtnClear = aItem.btnClearObj.GetComponent<TweenRotation>();
            aItem.trBtnClear.enabled = false;

            AddBtnEvent(aItem.btnClearObj.gameObject, "BtnClearClick");

            aItem.rewardObjAy[0]     = aItem.itemObj.FindChildGameObjectByName("rewardObj" + (i + 1) + "_1");
            aItem.rewardObjAy[1]     = aItem.itemObj.FindChildGameObjectByName("rewardObj" + (i + 1) + "_2");

            GameObjectUtil.SetGobjActive(aItem.itemObj, false);

            mEvtItemList.Add(aItem);
        }

        // Cloned rows are placed under the same parent as the templates, so they scroll with them.
        mTransParent = mEvtItemList[0].itemObj.transform.parent;

        cTopY = mEvtItemList[0].itemObj.transform.localPosition.y;
        cDisY = mEvtItemList[0].itemObj.transform.localPosition.y - mEvtItemList[1].itemObj.transform.localPosition.y;

        mScrollPanItem = ComponentUtil.GetComponent<UIScrollView>(ResName + "scrollPanItem");
    }



    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ShowTitleInfoText();

            // Scrolls back to the top before the rows are filled.
            mScrollPanItem.ResetPosition();

            UpdateUI();
        }
    }



    public static void OpenUI(int evtKind)
    {
        if (GFunction.ChkIdxInAyRange<TMoneyEvent>(evtKind - 1, GData.mMoneyEvtDataAy))
        {
            // A nonzero serial number means ReceiveData has already stored this kind, so the page
            // opens at once. Otherwise the data is requested, and ReceiveData opens the page when
            // the reply's kind matches mNowEvtKind.
            if (GData.mMoneyEvtDataAy[evtKind - 1].evtSN != 0)
            {
                MonoSingleton<UI_MoneyEvent>.Inst.OpenUI();
                mNowEvtKind = evtKind;
            }
            else
            {
                PacketData aMsg = new PacketData();
                { //header
                    aMsg.Push((byte)evtKind);

                    aMsg.SendMsg(SODSocket.MID.EVENT, SODSocket.Event.SEND_EVT_OPEN_MONEY);
                    GData.mSODSocket.StartWaitServer(SODSocket.MID.EVENT, SODSocket.Event.SEND_EVT_OPEN_MONEY, aMsg);

                    mNowEvtKind = evtKind;
                }
            }
        }
    }

    public void OpenUI()
    {
        // The first callback shows this page and the second one closes and destroys it, both
        // through the bottom menu's page handling.
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(
            EPage.MONEYEVENT,
            () =>
            {
                MonoSingleton<UI_MoneyEvent>.Inst.Show(true);
            },
            () =>
            {
                UISingleton<UI_MoneyEvent>.CloseAndDestroy();
            });
    }
    /// <summary>
    /// Reads, in this order: result byte, kind byte, serial ushort, clear mark byte, start and end
    /// Unix times, an item count byte, and then for each item a needed ushort and two prizes, each
    /// made of kind byte, rarity byte and two ints. The fields after the kind are read only when
    /// the kind has a slot.
    /// </summary>
    public static void ReceiveData(PacketData aMsg)
    {
        byte aResult = aMsg.Get<byte>();

        if (aResult == 1) //result
        {
            int aKindIdx = aMsg.Get<byte>() - 1;

            if (GFunction.ChkIdxInAyRange<TMoneyEvent>(aKindIdx, GData.mMoneyEvtDataAy))
            {
                GData.mMoneyEvtDataAy[aKindIdx].evtSN = aMsg.Get<ushort>();

                GData.mMoneyEvtDataAy[aKindIdx].clearMark = aMsg.Get<byte>();

                GData.mMoneyEvtDataAy[aKindIdx].startTimeUnix = aMsg.Get<uint>();
                GData.mMoneyEvtDataAy[aKindIdx].endTimeUnix = aMsg.Get<uint>();

                byte aAmount = aMsg.Get<byte>();

                for (int getIdx = 0; getIdx < aAmount; ++getIdx)
                {
                    TMoneyEvtItemData tItem = new TMoneyEvtItemData(true);

                    tItem.needVal = aMsg.Get<ushort>();

                    for (int i = 0; i < 2; ++i)
                    {
                        tItem.PrizeAy[i].itemKind = aMsg.Get<byte>();
                        tItem.PrizeAy[i].itemRarity = aMsg.Get<byte>();

                        for (int j = 0; j < 2; ++j)
                        {
                            tItem.PrizeAy[i].itemPraAy[j] = aMsg.Get<int>();
                        }
                    }

                    // Parsed items are appended to the kind's existing list.
                    GData.mMoneyEvtDataAy[aKindIdx].mItemList.Add(tItem);
                }
            }

            // Opens the page only when this reply is for the kind the player last asked for.
            if (mNowEvtKind == aKindIdx + 1)
            {
                MonoSingleton<UI_MoneyEvent>.Inst.OpenUI();
            }
        }
        else if (aResult == 2)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50098);
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110014);
        }
    }
    /// <summary>
    /// On success the reply gives the kind and the new clear mark. The claimed row is the mark
    /// minus one. For example, a mark of 3 means row 2 was claimed: its prizes are shown in the
    /// reward popup, row 2 is redrawn as cleared, and row 3 is redrawn so that its button can
    /// become enabled.
    /// </summary>
    public void ReceiveGetReward(PacketData aMsg)
    {
        if (aMsg.Get<byte>() == 1) //result
        {
            byte aKind = aMsg.Get<byte>();

            if (aKind == mNowEvtKind &&
                GFunction.ChkIdxInAyRange<TMoneyEvent>(aKind - 1, GData.mMoneyEvtDataAy))
            {
                byte aClearIdx = aMsg.Get<byte>();
                byte aItemIdx = (byte)(aClearIdx - 1);

                GData.mMoneyEvtDataAy[aKind - 1].clearMark = aClearIdx;

                TMoneyEvtItemData tItem = GData.mMoneyEvtDataAy[aKind - 1].mItemList[aItemIdx];

                UI_Reward.SetReward1(tItem.PrizeAy[0]);
                UI_Reward.SetReward2(tItem.PrizeAy[1]);

                MonoSingleton<UI_Reward>.Inst.Show(true);

                ShowItem(aItemIdx);

                // The next row is redrawn only if both a row object and a data item exist for it.
                if (GFunction.ChkIdxInBetterList<EventItem>(aClearIdx, mEvtItemList) &&
                    aClearIdx < GData.mMoneyEvtDataAy[aKind - 1].mItemList.Count)
                    ShowItem(aClearIdx);
            }
        }
    }


    #region struct
    /// <summary>
    /// Cached references for one list row, so that redraws do not have to search the hierarchy
    /// again.
    /// </summary>
    private class EventItem
    {
        public GameObject itemObj;

        public UILabel lblInfo;
        public UILabel lblNowVal;

        public GameObject btnClearObj;
        public Transform btnClearTrans;
        public UIButton btnClear;
        public UILabel lblClear;

        public TweenRotation trBtnClear;

        public GameObject[] rewardObjAy = new GameObject[2];

        /// <summary>
        /// Index of this row in the kind's item list.
        /// </summary>
        public byte mIdx;
    }
    #endregion
}
