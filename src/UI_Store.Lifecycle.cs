/*
 * Builds the store screen once its layout has loaded, then reacts to it being shown, hidden or
 * destroyed. OnLoadComplete finds named child objects, stores them or their components in fields,
 * attaches click handlers and hides most sub-panels so the screen opens in its base state. It then
 * sets up the helper icon list, reads the product ID and count arrays from GDefine, prepares sort
 * data for five store pages and starts two coroutines. Each time the screen is shown, OnShow calls
 * CheckRotary and AskProduct and closes an open UI_ApAdd. On hide it fades the Live2D model's
 * voice, and on destroy it runs CallBack.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Store : UISingleton<UI_Store>
{
    /// <summary>
    /// NoInlining stops the JIT from inlining this method, so it always runs as its own call frame.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	protected override void OnLoadComplete()
    {
        //商品按鈕
        mProductScrollView = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ProductScrollView").GetComponent<UIScrollView>();
        mProductBtnParent = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ProductBtnParent");
        mProductTable = mProductBtnParent.GetComponent<UITable>();

        mStoreBanner = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "StoreBanner").GetComponent<UITexture>();
        // The banner gets its handler first and is hidden after, so the handler is already
        // attached whenever the banner is turned on again.
        AddBtnEvent(mStoreBanner.gameObject, "B_LvPresent", 0);
        GameObjectUtil.SetGobjActive(mStoreBanner.gameObject, false);

        //按鈕開關
        mExchange = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Exchange");
        // Each button's handler is passed as a string, so renaming a B_ method means changing the
        // matching string here.
        AddClickEvent(mExchange, "B_Exchange");
        mBuyCoin = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyCoin");
        AddClickEvent(mBuyCoin, "B_BuyCoin");
        mBuyItem = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyItem");
        AddClickEvent(mBuyItem, "B_BuyItem");
        mBuySpace = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuySpace");
        AddClickEvent(mBuySpace, "B_BuySpace");
        mBuyWeapon = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyWeapon");
        AddClickEvent(mBuyWeapon, "B_BuyWeapon");
        mBuyArmor = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyArmor");
        AddClickEvent(mBuyArmor, "B_BuyArmor");
        mBuyFriendSpace = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyFriendSpace");
        AddClickEvent(mBuyFriendSpace, "B_BuyFriendSpace");
        mBuyAP = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyAP");
        AddClickEvent(mBuyAP, "B_BuyAP");
        mBuyCrystal = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyCrystal");
        AddClickEvent(mBuyCrystal, "B_BuyCrystal");

        //排序
        mSortBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "OnClickSortBtn");
        AddClickEvent(mSortBtn, "B_Sort");
        mSortLabel = ComponentUtil.GetChildComponentByName<UILabel>(mSortBtn, "Text");
        // The sort button and its label are cached even though the button starts hidden.
        mSortBtn.SetActive(false);

        mBackBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BackBtn");
        AddClickEvent(mBackBtn, "B_Back");
        // The back button also starts hidden.
        mBackBtn.SetActive(false);

        mBuyHelper = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyHelper");
        AddClickEvent(mBuyHelper, "B_BuyHelper");

        mTalkPanel = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "TalkPanel");
        mTalkPanelName = GameObjectUtil.FindChildGameObjectByName(mTalkPanel, "Name").GetComponent<UILabel>();
        mTalkPanelWord = GameObjectUtil.FindChildGameObjectByName(mTalkPanel, "Word").GetComponent<UILabel>();
        // Both talk labels are cached before the panel is hidden.
        GameObjectUtil.SetGobjActive(mTalkPanel, false);

        //商店Live2D
        mLive2DCamera = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Live2DCamera").GetComponent<Camera>();
        // The L2DRender is added at runtime to the camera found by name, not placed in the layout.
        mLive2DRender = mLive2DCamera.gameObject.AddComponent<L2DRender>();
        mLive2DRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "MainMenu").transform;

        // L2DTouch is added to the store object itself, so it sits on the same object as this UI.
        mTouch = base.gameObject.AddComponent<L2DTouch>();

        //桌布
        mBackgroundTexture = ComponentUtil.GetChildComponentByName<UITexture>(base.gameObject, "MainStoreBg");

        mExpandBtnParent = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ExpandBtnParent");
        mBuyCharSpace = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyCharSpace");
        AddClickEvent(mBuyCharSpace, "B_BuyCharSpace");
        mBuyWeaponSpace = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyWeaponSpace");
        AddClickEvent(mBuyWeaponSpace, "B_BuyWeaponSpace");
        mBuyEquipSpace = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BuyEquipSpace");
        AddClickEvent(mBuyEquipSpace, "B_BuyEquipSpace");
        // The three expansion buttons are wired first, and then their shared parent is hidden.
        mExpandBtnParent.SetActive(false);

        mProductParent = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ProductParent");

        //道具與裝備列表
        mItemParent = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ItemParent");
        mItemListParent = GameObjectUtil.FindChildGameObjectByName(mItemParent, "Panel");
        mItemTemplate = GameObjectUtil.FindChildGameObjectByName(mItemParent, "ItemTemplate");
        // Both page arrays hold two slots, and the loop fills them by index. For i = 1 it looks up
        // "Page1", registers "B_Page1", then finds "Text1" and "Up1" inside that button.
        mPageBtn = new GameObject[2];
        mPageLabel = new UILabel[2];
        mPageSprite = new UISprite[2];
        for (int i = 0; i < mPageBtn.Length; i++)
        {
            mPageBtn[i] = GameObjectUtil.FindChildGameObjectByName(mItemParent, "Page" + i);
            // This overload takes the target object and an extra empty string, unlike the
            // two-argument AddClickEvent calls.
            AddClickEvent(mPageBtn[i], this, "B_Page" + i, string.Empty);
            mPageLabel[i] = GameObjectUtil.FindChildGameObjectByName(mPageBtn[i], "Text" + i).GetComponent<UILabel>();
            mPageSprite[i] = GameObjectUtil.FindChildGameObjectByName(mPageBtn[i], "Up" + i).GetComponent<UISprite>();
        }
        mItemPanel = mItemListParent.GetComponent<UIPanel>();
        mItemScrollView = mItemListParent.GetComponent<UIScrollView>();
        // The item list is hidden only after its panel and scroll view have been read from the
        // Panel child.
        mItemParent.SetActive(false);

        // ProductParent stays in the hierarchy while inactive, which matters for the RotaryBtn
        // search below.
        mProductParent.SetActive(false);

        //兌換
        mGroupIDList = new List<byte>();
        mExchangeObjQueue = new Queue<GameObject>();
        mExchangeParent = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ExchangeParent");
        mExchangeListParent = GameObjectUtil.FindChildGameObjectByName(mExchangeParent, "Panel");
        mNextGroupBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "RightBtn");
        AddClickEvent(mNextGroupBtn, "B_NextGroup");
        mLastGroupBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "LeftBtn");
        AddClickEvent(mLastGroupBtn, "B_PreviousGroup");
        mExchangeTemplate = GameObjectUtil.FindChildGameObjectByName(mExchangeParent, "ItemTemplate");
        mExchangePanel = mExchangeListParent.GetComponent<UIPanel>();
        mExchangeScrollView = mExchangeListParent.GetComponent<UIScrollView>();
        mExchangeGroupLabel = GameObjectUtil.FindChildGameObjectByName(mExchangeParent, "LabGroup").GetComponent<UILabel>();

        mItemQuantity = new QuantitySelector(GameObjectUtil.FindChildGameObjectByName(base.gameObject, "UI_ItemPurchase"));
        mExchangeInfo = new ExchangeInfo(GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ExchangeInformation"));
        // Only the quantity selector is hidden here. The exchange info object is created but its
        // visibility is not changed.
        mItemQuantity.Show(false);

        mExchangeParent.SetActive(false);
        // SetGroupIDList runs after the exchange panel is hidden and after the group list exists.
        SetGroupIDList();

        //水晶購買
        mCrystalParent = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "CrystalParent");
        mCrystalTemplate = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "CrystalTemplate");
        // The "Panel" search starts at mCrystalParent, so it returns the crystal list's own
        // "Panel". The item and exchange lists also have
        // children named "Panel".
        mCrystalListParent = GameObjectUtil.FindChildGameObjectByName(mCrystalParent, "Panel");
        mCrystalPanel = mCrystalListParent.GetComponent<UIPanel>();
        mCrystalScrollView = mCrystalListParent.GetComponent<UIScrollView>();
        mCrystalParent.SetActive(false);

        // The search runs under ProductParent, so it finds that panel's RotaryBtn. Only its
        // BoxCollider is kept.
        mRotaryBtn = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ProductParent"), "RotaryBtn").GetComponent<BoxCollider>();
        AddClickEvent(mRotaryBtn.gameObject, "B_Rotary");

        //helper
        mHelperParent = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "HelperParent");
        mHelperLeftBtn = GameObjectUtil.FindChildGameObjectByName(mHelperParent, "LeftBtn");
        mHelperRightBtn = GameObjectUtil.FindChildGameObjectByName(mHelperParent, "RightBtn");
        mHelperIconScrollView = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mHelperParent, "HelperIconArea"), "UIScrollView").GetComponent<UIScrollView>();

        {
            // Only one icon object, HelperIconMask, is looked up, so this block leaves
            // mHelperIconObjectList with a single entry.
            GameObject item = GameObjectUtil.FindChildGameObjectByName(mHelperIconScrollView.gameObject, "HelperIconMask");
            mHelperIconObjectList = new List<HelperIcon>();
            {
                // Assigning onClick with '=' replaces any delegate already on that listener
                // instead of adding to it.
                UIEventListener.Get(item).onClick = OnClickHelperIcon;
                HelperIcon helperIconObj = default(HelperIcon);
                helperIconObj.iconObj = item;
                // The entry is built in a local and then added to the list.
                mHelperIconObjectList.Add(helperIconObj);
            }
        }

        mBuyHelperBtn = GameObjectUtil.FindChildGameObjectByName(mHelperParent, "BuyHelperBtn").GetComponent<BoxCollider>();
        mBuyPriceRoot = GameObjectUtil.FindChildGameObjectByName(mHelperParent, "PriceRoot");
        mBuyPriceText = GameObjectUtil.FindChildGameObjectByName(mBuyPriceRoot, "Price").GetComponent<UILabel>();
        // No helper Live2D model is loaded yet, so the current model name starts empty.
        mCurrentHelperLive2DModelName = string.Empty;

        mIsGreet = true;

        GameObjectUtil.SetGobjActive(mHelperParent, false);
        // As with the icon, '=' replaces any earlier click delegate on the buy button.
        UIEventListener.Get(mBuyHelperBtn.gameObject).onClick = OnClickBuyHelperEvent;
        AddClickEvent(mHelperLeftBtn, "B_HelperLeft");
        AddClickEvent(mHelperRightBtn, "B_HelperRight");

        // The title string is computed once here and cached for later use.
        mCurTitleStr = GetTitleStr();

        //商品按序列出
        mProductIDAy = GDefine.ProductID;
        mProductNumAy = GDefine.ProductNum;

        // Sort data is prepared for five pages in this order: Coin, Item, Armor, Weapon, Exchange.
        SetSortData(EStorePage.Coin);
        SetSortData(EStorePage.Item);
        SetSortData(EStorePage.Armor);
        SetSortData(EStorePage.Weapon);
        SetSortData(EStorePage.Exchange);
        // Both coroutines are started through CoroutineManager without waiting on each other. This
        // method does not fix which one finishes first.
        CoroutineManager.StartCoroutineEx(SetUpTalk(), false);
        // The shop character and the store's background (LoadStoreScene, which sets mInitailized).
        CoroutineManager.StartCoroutineEx(LoadStoreScene(), false);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void OnShow(bool isShow)
    {
        if(isShow)
        {
            // CheckRotary runs before AskProduct on every show, not only the first.
            CheckRotary();
            AskProduct();

            // A visible UI_ApAdd is closed and destroyed whenever the store is shown, so the two
            // are never open together.
            if (UISingleton<UI_ApAdd>.ExistAndVisible)
            {
                UISingleton<UI_ApAdd>.CloseAndDestroy();
            }
        }
        else
        {
            // Unity's bool conversion is false for a null or destroyed object, so the fade is
            // skipped when no model is loaded.
            if (mLive2DModel)
            {
                mLive2DModel.FadeVoice(0f, 0.5f);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void OnDestroy()
    {
        // When the store is destroyed, CallBack is the only thing run here.
        CallBack();
    }
}
