/*
 * Part of the store screen singleton. Each frame it advances countdowns for time-limited store
 * entries and exchange entries; only after initialization does it also drive touch, Live2D
 * expression, the talk box and the helper Live2D model. When an offer expires, AskProduct sends a
 * server request and then re-requests whatever data the current page shows through
 * RefreshProductSave. Before a purchase, CanBuyItem refuses with a message box and IsOverLimit
 * checks capacity for the chosen quantity. ConfirmBuyStoreItemQuantity then passes the product ID
 * and quantity through a two-button box to BuyStoreItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Store : UISingleton<UI_Store> {
    private const float MESSAGE_STEP_GAP = 0.08f;
    private const float TALK_DISPLAY_TIME = 10.5f;
    private const string BANNER_NAME = "SBANNER001";
    private GameObject mProductParent;
    private GameObject mProductBtnParent;
    private GameObject mBuyCrystal;
    private GameObject mBackBtn;
    private GameObject mSortBtn;
    private GameObject mExpandBtnParent;
    private GameObject mBuyCharSpace;
    private GameObject mBuyWeaponSpace;
    private GameObject mBuyEquipSpace;
    private GameObject mExchange;
    private GameObject mBuyCoin;
    private GameObject mBuyItem;
    private GameObject mBuySpace;
    private GameObject mBuyWeapon;
    private GameObject mBuyArmor;
    private GameObject mBuyFriendSpace;
    private GameObject mBuyAP;
    private GameObject mBuyHelper;
    private UITexture mStoreBanner;
    private UITable mProductTable;
    private UIScrollView mProductScrollView;
    private UITexture mBackgroundTexture;
    private float mL2DBlushTimer;
    private float mL2DForcePlayTime;
    private Camera mLive2DCamera;
    private Transform mLive2DRoot;
    private L2DRender mLive2DRender;
    private L2DModel mLive2DModel;
    private L2DTouch mTouch;
    private TTalkMessage mCurrentTalkMessage;
    private THometownData mHomeData;
    private THometownTalkData mTalkData;
    private string mTalkCharName;
    private GameObject mTalkPanel;
    private UILabel mTalkPanelName;
    private UILabel mTalkPanelWord;
    private float mVoice2Timer;
    private float mTalkDisplayTimer;
    private bool mIsSkipStepping;
    private float mStringStepTimer;
    private int mStringNowStartIndex;
    private int mStringNowShowIndex;
    private string mStringToShow;
    private EExchange mPageMark;
    private GameObject mItemParent;
    private GameObject mItemListParent;
    private GameObject mItemTemplate;
    private GameObject[] mPageBtn;
    private UILabel[] mPageLabel;
    private UISprite[] mPageSprite;
    private UIPanel mItemPanel;
    private UIScrollView mItemScrollView;
    /// <summary>
    /// Live store entries on the current page; UpdateStoreTimer walks this list every frame and
    /// RecycleItem empties it.
    /// </summary>
    private List<StoreUnit> mStoreItemList = new List<StoreUnit>();
    /// <summary>
    /// Pool of hidden store entry objects returned by RecycleItem, kept so entries can be reused
    /// instead of destroyed.
    /// </summary>
    private Queue<GameObject> mItemObjQueue = new Queue<GameObject>();
    private GameObject mCrystalParent;
    private GameObject mCrystalListParent;
    private GameObject mCrystalTemplate;
    private string[] mProductIDAy;
    private ushort[] mProductNumAy;
    private ushort[] mCrystalBonus;
    private UIPanel mCrystalPanel;
    private UIScrollView mCrystalScrollView;
    private List<CrystalItem> mCrystalItemList = new List<CrystalItem>();
    private Queue<GameObject> mCrystalObjQueue = new Queue<GameObject>();
    private int mCurGroupIdx;
    private GameObject mExchangeParent;
    private GameObject mExchangeListParent;
    private GameObject mExchangeTemplate;
    private GameObject mNextGroupBtn;
    private GameObject mLastGroupBtn;
    private UILabel mExchangeGroupLabel;
    private UIPanel mExchangePanel;
    private UIScrollView mExchangeScrollView;
    private ExchangeInfo mExchangeInfo;
    private QuantitySelector mItemQuantity;
    private List<byte> mGroupIDList;
    private List<ExchangeItemInfo> mExchangeItemList = new List<ExchangeItemInfo>();
    private Queue<GameObject> mExchangeObjQueue;
    private BoxCollider mRotaryBtn;
    private GameObject mHelperParent;
    private bool mIsLoadingHelper;
    private bool mIsHelperL2DneedReload;
    private L2DModel mHelperL2DModel;
    private List<SortingInfo> mHelperDisplayData;
    private GameObject mHelperLeftBtn;
    private GameObject mHelperRightBtn;
    private int mCurrentHelperDisplayIndex;
    private List<HelperIcon> mHelperIconObjectList;
    private UIScrollView mHelperIconScrollView;
    private BoxCollider mBuyHelperBtn;
    private GameObject mBuyPriceRoot;
    private UILabel mBuyPriceText;
    private float mHelperL2DForcePlayTime;
    private float mHelperVoice2Timer;
    private TTalkMessage mCurrentHelperTalkMessage;
    private string mCurrentHelperLive2DModelName;
    private THometownTalkData mHelperTalkData;
    private bool mIsGreet;

    public bool mIsInStore;
    public bool mIsOverLimit;
    private bool mInitailized;
    private bool mIsHideTitleEff;
    private float mItemScrollValue;
    private float mProductScrollValue;
    private string mCurTitleStr;
    private EEntryType mEntryType;
    private EStorePage mStorePage;
    private UILabel mSortLabel;
    /// <summary>
    /// Sort and filter settings kept per store page, so each page can hold its own choice.
    /// </summary>
    private Dictionary<EStorePage, TSortFilterDataSave> mSortDataDic = new Dictionary<EStorePage, TSortFilterDataSave>();

    private static Action mCallBack;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void Update() {
        // The two timer updates run before the initialization check, so countdowns keep advancing
        // and expiry still triggers a refresh even while the rest of the screen is not ready.
        UpdateStoreTimer();
        UpdateExchangeTimer();
        if (!mInitailized) {
            return;
        }
        UpdateTouch();
        UpdateLive2DExpression();
        UpdateTalkBox();
        UpdateHelperLive2D();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void AskProduct() {
        PacketData packetData = null;
        packetData = new PacketData();
        // The request carries a single ushort of zero as its payload.
        packetData.Push<ushort>(0);
        packetData.SendMsg(14, 13, false);
        // The wait is registered with the same pair of codes used to send, so the reply can be
        // matched to this request.
        GData.mSODSocket.StartWaitServer(14, 13, packetData, null);
        // RefreshProductSave is passed as the callback to the wait coroutine, so page data is
        // re-requested only after the product request's wait, not straight after sending.
        CoroutineManager.StartCoroutineEx(WaitForServerResponse(RefreshProductSave), false);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void RefreshProductSave() {
        EStorePage sorTb = mStorePage;
        switch (sorTb) {
            case EStorePage.Home:
                // The home page calls the overload with no page argument, while the four goods
                // pages below share one overload that takes the page.
                AskItem();
                break;
            case EStorePage.Coin:
            case EStorePage.Item:
            case EStorePage.Weapon:
            case EStorePage.Armor:
                AskItem(mStorePage);
                break;
            case EStorePage.Expand:
                // The expand page is refreshed by rerunning its own button handler rather than a
                // separate request.
                B_BuySpace();
                break;
            case EStorePage.Helper:
                AskHelper();
                break;
            case EStorePage.Exchange:
                AskExchange();
                break;
            case EStorePage.Crystal:
                AskBonus();
                break;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UpdateStoreTimer() {
        // Elapsed time is the local clock now minus the entry's StartTicks, so changing the device
        // clock shifts every countdown by the same amount.
        long ticks = 0;
        TimeSpan timeSpan = new TimeSpan();
        int itemN = 0;
        for (; itemN < mStoreItemList.Count; ++itemN) {
            if (mStoreItemList[itemN] != null) {
                if (mStoreItemList[itemN].HasTimeLimit) {
                    // Only visible entries with a time label are updated; hidden pooled objects
                    // and entries without a label are skipped.
                    if (mStoreItemList[itemN].StoreObj != null && mStoreItemList[itemN].StoreObj.activeSelf
                        && mStoreItemList[itemN].TimeLabel != null) {
                        DateTime dt = DateTime.Now;
                        ticks = dt.Ticks - mStoreItemList[itemN].StartTicks;
                        timeSpan = new TimeSpan(ticks);
                        // Example: TimeSecs 3600 with 600 seconds elapsed takes the else branch
                        // and shows 3000 seconds left; once 3600 or more have elapsed, the label
                        // shows zero.
                        if (mStoreItemList[itemN].TimeSecs <= timeSpan.TotalSeconds) {
                            mStoreItemList[itemN].TimeLabel.text = GFunction.GetCommStr(15017) + GFunction.GetSimpleTime(0U);
                            // TimeSecs is set to zero on expiry, so the product list is asked
                            // once, on the frame the offer runs out, not on every later frame.
                            if (mStoreItemList[itemN].TimeSecs != 0U) {
                                mStoreItemList[itemN].TimeSecs = 0U;
                                AskProduct();
                            }
                        }
                        else {
                            // The cast to uint is safe from going negative here, because this
                            // branch runs only while TimeSecs is still greater than the elapsed
                            // seconds.
                            mStoreItemList[itemN].TimeLabel.text = GFunction.GetCommStr(15017) +
                                        GFunction.GetSimpleTime((uint)(mStoreItemList[itemN].TimeSecs - timeSpan.TotalSeconds));
                        }
                    }
                }
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void RecycleItem() {
        if (mStoreItemList.Count > 0) {
            foreach (var item in mStoreItemList) {
                mItemObjQueue.Enqueue(item.StoreObj);
                item.StoreObj.SetActive(false);
            }
            mStoreItemList.Clear();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private bool CanBuyItem(TStoreData storeData) {
        TProductSave productSave = GFunction.GetProductSave(storeData.ProductID);
        // A LimitNum of zero means no purchase limit. Example: LimitNum 3 with Bought 3 is refused
        // before the kind checks run.
        if (storeData.LimitNum > 0 && productSave.Bought >= storeData.LimitNum) {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15028);
            return false;
        }
        switch (storeData.RewardItem.itemKind) {
            case 1:
                // For kind 1 the coin total is compared with its cap, and the purchase is refused
                // once coins reach 999999999.
                if (GData.mRoleData.gameCoin >= 999999999) {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15030);
                    return false;
                }
                break;
            case 5:
                if (GData.PlayerCharacterBag.Count >= GData.PlayerCharacterBagCountMax) {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60003);
                    return false;
                }
                break;
            case 6:
                TItemData itemData = GFunction.SearchItemInBagByItemID((ushort)storeData.RewardItem.itemPraAy[0]);
                // An ItemId of zero or less means the item is not in the bag yet, so it needs a
                // free bag slot. If it is already there, it stacks, and its count must still be
                // under 999.
                if ((int)itemData.ItemId <= 0) {
                    if (GData.PlayerItemBag.Count >= GData.PlayerItemBagCountMax) {
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15056);
                        return false;
                    }
                }
                else if ((ushort)itemData.ItemCount >= 999) {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15032);
                    return false;
                }
                break;
            case 14:
                if (GData.PlayerWeaponBag.Count >= GData.PlayerWeaponBagCountMax) {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60004);
                    return false;
                }
                break;
            case 15:
                if (GData.PlayerEquipmentBag.Count >= GData.PlayerEquipmentBagCountMax) {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60005);
                    return false;
                }
                break;
        }

        // Kinds not listed have no capacity check and are always allowed after the purchase-limit
        // test.
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private bool IsOverLimit(TStoreData storeData, int buyNum) {
        switch (storeData.RewardItem.itemKind) {
            case 5:
                // Example: 98 characters held, a cap of 100 and buyNum 3 give 101, which is over
                // the limit.
                if (GData.PlayerCharacterBag.Count + buyNum > GData.PlayerCharacterBagCountMax) {
                    return true;
                }
                break;
            case 6:
                TItemData itemData = GFunction.SearchItemInBagByItemID((ushort)storeData.RewardItem.itemPraAy[0]);
                if ((int)itemData.ItemId <= 0) {
                    // A new stackable item takes one slot whatever the quantity, so one is added
                    // here instead of buyNum.
                    if (GData.PlayerItemBag.Count + 1 > GData.PlayerItemBagCountMax) {
                        return true;
                    }
                }
                else if ((ushort)itemData.ItemCount + buyNum > 999) {
                    return true;
                }
                break;
            case 14:
                if (GData.PlayerWeaponBag.Count + buyNum > GData.PlayerWeaponBagCountMax) {
                    return true;
                }
                break;
            case 15:
                if (GData.PlayerEquipmentBag.Count + buyNum > GData.PlayerEquipmentBagCountMax) {
                    return true;
                }
                break;
        }
        return false;

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void ConfirmBuyStoreItemQuantity(ushort productID) {
        TStoreData storeData = GFunction.GetStoreData(productID);
        // Quantity comes from the on-screen selector, not from the store data.
        int tmpQuantity = mItemQuantity.count;
        // The result is stored in the public flag before the message is built, so the flag matches
        // the quantity being confirmed.
        mIsOverLimit = IsOverLimit(storeData, tmpQuantity);
        string msg = GetConfirmMessage(storeData, tmpQuantity);
        // Product ID and quantity travel with the message box as an int array and are handed to
        // BuyStoreItem when the player confirms.
        int[] tmpAy = new int[] { storeData.ProductID, tmpQuantity };
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(msg, BuyStoreItem, null, true, tmpAy);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private int GetBuyNum(TCommItemData commItem) {
        switch (commItem.itemKind) {
            case 5:
            case 8:
            case 14:
            case 15:
                return commItem.itemPraAy[1];
        }

        return 1;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private uint GetItemCount(TCommItemData commItem) {
        uint itemCount = 0;
        switch (commItem.itemKind) {
            case 1:
                itemCount = GData.mRoleData.gameCoin;
                break;
            case 2:
                itemCount = GData.mRoleData.realMoney;
                break;
            case 6:
                TItemData itemData = GFunction.SearchItemInBagByItemID((ushort)commItem.itemPraAy[0]);
                // The bag search result's count is used directly; the ItemId is not checked first,
                // unlike in CanBuyItem.
                itemCount = (ushort)itemData.ItemCount;
                break;
            case 14:
                // Weapons and equipment are counted one bag entry at a time. Example: three
                // weapons whose EquipmentID matches the first reward parameter give 3.
                foreach (var item in GData.PlayerWeaponBag) {
                    if ((ushort)item.EquipmentID == commItem.itemPraAy[0]) {
                        itemCount++;
                    }
                }
                break;
            case 15:
                foreach (var item in GData.PlayerEquipmentBag) {
                    if ((ushort)item.EquipmentID == commItem.itemPraAy[0]) {
                        itemCount++;
                    }
                }
                break;
            default:
                break;
        }
        return itemCount;
    }
}
