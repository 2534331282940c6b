/*
 * Runs the store screen's entry and its product-expansion purchases. OpenPage picks a page from
 * the entry type, then either refreshes a store already on screen or shows it. Static helpers run
 * the bag and friend-list expansion flow through message boxes. BuyProduct(EProductType) first
 * makes sure save data exists for the product and its _Max counterpart, stores the caller's action
 * in the static mCallBack, and hands off to BuyExpand, which picks a one-, two- or three-button
 * dialog from the purchase count. Each dialog exit ends in CallBack, which fires mCallBack at most
 * once, and OpenStore sets the same static field.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
public partial class UI_Store : UISingleton<UI_Store>
{
    private partial class StoreUnit
    {
        private const float INIT_Y = 275f;
        private const float ITEM_GAP = 210f;
        private UILabel NameLabel; //項目名稱
        private UILabel NumLabel; //數量
        private UILabel PriceLabel; //價錢
        private UILabel DiscountLabel; //折扣
        private UILabel InfoLabel; //簡易說明
        private UISprite HintSprite; //提示
        private UISprite CurrencySprite; //幣值圖示
        private BoxCollider BuyBtn; //購買按鈕
        private GameObject DeleteObj; //刪除線物件
        private GameObject MaskObj; //Mask
        public bool HasTimeLimit; //是否會有時間限定
        public uint TimeSecs; //遞減時間
        public long StartTicks; //開始時間Ticks
        public UILabel TimeLabel; //剩餘時間
        public GameObject CardObj;
        public GameObject StoreObj;

        /// <summary>
        /// Binds each widget by its child name under storeObj and takes the buy collider from
        /// storeObj itself, so the child names must match the object's hierarchy.
        /// </summary>
        public StoreUnit(GameObject storeObj)
        {
            StoreObj = storeObj;
            NameLabel = ComponentUtil.GetChildComponentByName<UILabel>(StoreObj, "Name");
            NumLabel = ComponentUtil.GetChildComponentByName<UILabel>(StoreObj, "Num");
            PriceLabel = ComponentUtil.GetChildComponentByName<UILabel>(StoreObj, "Price");
            DiscountLabel = ComponentUtil.GetChildComponentByName<UILabel>(StoreObj, "Discount");
            InfoLabel = ComponentUtil.GetChildComponentByName<UILabel>(StoreObj, "Info");
            TimeLabel = ComponentUtil.GetChildComponentByName<UILabel>(StoreObj, "Time");
            HintSprite = ComponentUtil.GetChildComponentByName<UISprite>(StoreObj, "Hint");
            CurrencySprite = ComponentUtil.GetChildComponentByName<UISprite>(StoreObj, "Currency");
            BuyBtn = StoreObj.GetComponent<BoxCollider>();
            DeleteObj = GameObjectUtil.FindChildGameObjectByName(StoreObj, "Delete");
            MaskObj = GameObjectUtil.FindChildGameObjectByName(StoreObj, "Mask");
            CardObj = GameObjectUtil.FindChildGameObjectByName(StoreObj, "Card");
        }
    }
    #region Func - UI外部呼叫 - BottomControl用-OpenShop
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenPage(EEntryType entryType, bool inStore = false)
    {
        ///[1] 修改 - mEntryType, mIsInStore
        mEntryType = entryType;
        mIsInStore = inStore;

        ///[2] 修改 - mStorePage
        switch(entryType)
        {
            case EEntryType.Menu:
            case EEntryType.Search: mStorePage = EStorePage.Exchange; break;
            default: mStorePage = (EStorePage)(byte)mEntryType; break;
        }
        mIsHideTitleEff = true;
        // A store already on screen only reloads its product data; otherwise Show(true) opens it
        // on the page chosen above.
        if(UISingleton<UI_Store>.ExistAndVisible)
        {
            RefreshProductSave();
        }
        else
        {
            Show(true);
        }
    }
    #endregion
    #region Func - 委派呼叫
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnResult()
    {
        // The exchange info panel is hidden only on the Exchange page; the quantity panel is
        // always closed before its item is passed on.
        if(mStorePage == EStorePage.Exchange)
        {
            mExchangeInfo.Show(false);
        }
        mItemQuantity.Show(false);
        // Meet takes a list, so the single chosen item is wrapped in a one-element list.
        List<TCommItemData> desc = new List<TCommItemData>();
        desc.Add(mItemQuantity.commItemData);
        MonoSingleton<UI_Meet>.Inst.Meet(EMeetType.Store, null, desc);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TweenBackBtn(bool isIn = true, float delaySecs = 0f)
    {
        // A hidden back button is left untouched.
        if(mBackBtn.activeSelf)
        {
            // Parks the button 127 units left of its resting x, at -450 (-323 - 127). With isIn
            // false it stays there; otherwise it slides back to (-323, 512) over 0.25 s after
            // delaySecs.
            TransformUtil.SetLocalPositionX(mBackBtn.transform, -323 - 127f);
            if(isIn)
                DOTweentUtil.LocalMove(mBackBtn.transform, new Vector3(-323f, 512f, 0f), 0.25f, delaySecs);
        }
    }
    #endregion
    #region Func - 標題
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetTitleStr()
    {
        // Each page maps to a common string ID; a page with no case gets an empty title.
        switch(mStorePage)
        {
            case EStorePage.Home: return GFunction.GetCommStr(30001);
            case EStorePage.Item: return GFunction.GetCommStr(15020);
            case EStorePage.Weapon: return GFunction.GetCommStr(20021);
            case EStorePage.Armor: return GFunction.GetCommStr(20022);
            case EStorePage.Coin: return GFunction.GetCommStr(1);
            case EStorePage.Expand: return GFunction.GetCommStr(15021);
            case EStorePage.Exchange: return GFunction.GetCommStr(30004);
            case EStorePage.Crystal: return GFunction.GetCommStr(2);
            case EStorePage.Helper: return GFunction.GetCommStr(60123);
            default: return string.Empty;
        }
    }
    #endregion

    #region Func - Crystal 商店
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshCrystalList(ushort[] bonusAy)
    {
        mCrystalBonus = bonusAy;
        SetPage(mStorePage);
        ResetCrystal();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AskBonus()
    {
        // Set before the request, so a later RefreshCrystalList, which rebuilds mStorePage, lands
        // on the crystal page.
        mStorePage = EStorePage.Crystal;
        PacketData lvPresentPacket = new PacketData();
        lvPresentPacket.SendMsg((byte)14, (byte)20, false);
        GData.mSODSocket.StartWaitServer((byte)14, (byte)20, lvPresentPacket, null);
    }
    #endregion

    #region Event New
    /// <summary>
    /// AddEvent 的升級版可以指定 Class內目標 Function
    /// </summary>
    /// <param name="targetObj"></param>
    /// <param name="funcName"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void AddClickEvent(GameObject targetObj, string funcName)
    {
        UIButton tempUIBtn = targetObj.GetComponent<UIButton>();
        // An object without a UIButton gets no handler, with no error.
        if (tempUIBtn)
        {
            // EventDelegate finds the method by name on target when clicked, so funcName must name
            // a method of this class. Adding the delegate before setting target and methodName
            // works because onClick holds this same instance.
            EventDelegate tempEvent = new EventDelegate();
            tempUIBtn.onClick.Add(tempEvent);
            tempEvent.target = this;
            tempEvent.methodName = funcName;
        }
    }
    #endregion

    #region 靜態函式
    /// <summary>
    /// 購買頁面上的擴充類別(Button上都有Array資料)
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void BuyExpand(ushort productID, int bagCount, int strID)
    {
        string msgStr = string.Empty;
        // Without save data for the product there is nothing to offer, so the stored callback runs
        // at once.
        if (!GData.mStoreSaveDic.ContainsKey(productID))
        {
            CallBack();
            return;
        }
        var tempSave = GData.mStoreSaveDic[productID];
        // When no purchases are left, a one-button notice names the category, and closing it runs
        // the callback.
        if (tempSave.MaxNum - tempSave.Bought <= 0)
        {
            msgStr = string.Format(GFunction.GetCommStr(15023), GFunction.GetCommStr(strID));
            UI_MsgBox.MsgBoxEvt func = new UI_MsgBox.MsgBoxEvt(CallBack);
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(msgStr, func);
            return;
        }
        var uiSave = GData.mStoreSaveDic[productID];
        // On a first purchase the buttons offer +5, expand straight to the maximum, or cancel. The
        // maximum is MaxNum * 5 slots, so MaxNum 4 gives 20. The price shown comes from the _Max
        // product.
        if (uiSave.Bought == 0)
        {
            //沒有購買過
            int maxNum = uiSave.MaxNum * 5;
            string useStr = string.Format(GFunction.GetCommStr(15116), 5);
            string buyStr = string.Format(GFunction.GetCommStr(15116), maxNum);

            var expandProductID = GetMaxExpandProductID(productID);
            var maxSave = GFunction.GetStoreSave(expandProductID);
            msgStr = string.Format(GFunction.GetCommStr(15114), 1, 5, GFunction.GetCommStr(strID), maxNum, GFunction.GetCommStr(strID), maxSave.Price, GFunction.GetCommStr(strID), bagCount);

            // This array goes to whichever button is pressed. ExpandToMax reads index 0 and
            // ConfirmNoMax reads all three, so the order productID, bagCount, strID matters.
            int[] celAy = new int[3] { productID, bagCount, strID };
            UI_MsgBox.MsgBoxEvt func = new UI_MsgBox.MsgBoxEvt(ExpandToMax);
            MonoSingleton<UI_MsgBox>.Inst.ShowThreeBtnMsg(msgStr, true, useStr, buyStr, GFunction.TmUNu_102, func, new UI_MsgBox.MsgBoxEvt(ConfirmNoMax), new UI_MsgBox.MsgBoxEvt(CallBack), true, celAy);
        }
        else
        {
            // Later purchases only offer +5, showing the current size bagCount and the result
            // bagCount + 5; BuyProduct needs only the product ID.
            msgStr = string.Format(GFunction.GetCommStr(15022), 1, 5,
                GFunction.GetCommStr(strID), GFunction.GetCommStr(strID) + GFunction.Gdcr022, bagCount, GFunction.NCR022, bagCount + 5);
            int[] celAy = new int[1] { productID };
            UI_MsgBox.MsgBoxEvt func = new UI_MsgBox.MsgBoxEvt(BuyProduct);
            MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(msgStr, func, new UI_MsgBox.MsgBoxEvt(CallBack), true, celAy);
        }


    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static ushort GetMaxExpandProductID(ushort productID)
    {
        //上限 + 5个
        switch((EProductType)productID)
        {
            case EProductType.CharExpand: return (byte)EProductType.CharExpand_Max;
            case EProductType.WeaponExpand: return (byte)EProductType.WeaponExpand_Max;
            case EProductType.EquipExpand: return (byte)EProductType.EquipExpand_Max;
            case EProductType.FriendExpand: return (byte)EProductType.FriendExpand_Max;
            default: return productID;
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ConfirmNoMax(params int[] praAy)
    {
        // Expects the three-element array from BuyExpand's first-purchase branch: [1] is the
        // current size and [2] the category string ID.
        string msgStr = string.Format(GFunction.GetCommStr(15115), GFunction.GetCommStr(praAy[2]), praAy[1]);
        msgStr += GFunction.Kcfzz115;
        msgStr += string.Format(GFunction.GetCommStr(15022), 1, 5,
            GFunction.GetCommStr(praAy[2]), GFunction.GetCommStr(praAy[2]) + GFunction.Gdcr022, praAy[1], GFunction.NCR022, praAy[1] + 5);

        // Confirming buys the ordinary +5 product still held in praAy[0].
        UI_MsgBox.MsgBoxEvt func = new UI_MsgBox.MsgBoxEvt(BuyProduct);
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(msgStr, true, GFunction.TmUNu_102, string.Format(GFunction.GetCommStr(15116), 5)
            , func, new UI_MsgBox.MsgBoxEvt(CallBack), true, praAy);
    }
    /// <summary>
    /// 擴充4種類別中的1種至Max
    /// </summary>
    /// <param name="praAy"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ExpandToMax(params int[] praAy)
    {
        // Overwrites index 0 in place, so BuyProduct gets the _Max product ID with the rest of the
        // array unchanged.
        praAy[0] = GetMaxExpandProductID((ushort)praAy[0]);
        BuyProduct(praAy);
    }
    /// <summary>
    /// 購買
    /// </summary>
    /// <param name="praAy"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void BuyProduct(params int[] praAy)
    {
        // Only index 0 is read, so both the one- and three-element arrays work here.
        int productID = praAy[0];
        string title = string.Empty;
        // Success and failure both end in CallBack, so the caller's action runs however the
        // purchase ends.
        GFunction.BuyStoreProduct((EProductType)productID, title, () => CallBack(), () => CallBack());
    }
    /// <summary>
    /// 回呼
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CallBack(params int[] praAy)
    {
        // Clearing after the call makes each stored action fire at most once, even when several
        // exits reach here.
        if (mCallBack != null)
        {
            mCallBack();
            mCallBack = null;
        }
    }
    #endregion

    #region 靜態 [區塊]
    #region BuyProduct
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void BuyProduct(EProductType Kind, System.Action callBack = null, System.Action cancelBack = null)
    {
        ushort productID = (ushort)Kind;
        ushort maxProductID = GetMaxExpandProductID(productID);
        // BuyExpand reads the _Max product's price, so both IDs need save data. If either is
        // missing, all products are requested and this method reruns with the same arguments.
        if (!GFunction.HasStoreSave(productID) || !GFunction.HasStoreSave(maxProductID))
        {
            GFunction.AskProduct(EProductType.All, () => BuyProduct(Kind, callBack, cancelBack));
            return;
        }
        // Stored before any dialog opens, so every exit of BuyExpand can reach it through
        // CallBack.
        mCallBack = callBack;
        switch (Kind)
        {
            // Each kind passes its current capacity and the category string ID used in the dialog
            // text.
            case EProductType.CharExpand:
                BuyExpand(productID, GData.PlayerCharacterBagCountMax, 20024);
                break;
            case EProductType.WeaponExpand:
                BuyExpand(productID, GData.PlayerWeaponBagCountMax, 20021);
                break;
            case EProductType.EquipExpand:
                BuyExpand(productID, GData.PlayerEquipmentBagCountMax, 20022);
                break;
            case EProductType.FriendExpand:
                BuyExpand(productID, GFunction.GetFriendMaxCount(0), 30006);
                break;
        }
    }
    #endregion
    #region OpenStore
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OpenStore(EEntryType entryType, System.Action callBack = null)
    {
        // For a Crystal entry when Is1758MyCard holds, the refill page opens and the store
        // instance is destroyed; callBack is not stored on this path.
        if (entryType == EEntryType.Crystal && GFunction.Is1758MyCard())
        {
            //直接開啟儲值頁面並毀掉UI_Store
            GFunction.Open1758RefillPage();
            MonoSingleton<UI_Store>.DestroyInst();
        }
        else
        {
            // On every other path the callback is stored for CallBack before the main bottom bar
            // opens the shop.
            mCallBack = callBack;
            MonoSingleton<UI_MainBottom>.Inst.OpenShop(entryType);
        }
    }
    #endregion
    #endregion
}
