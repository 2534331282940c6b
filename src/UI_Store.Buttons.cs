/*
 * Handles every button of the store screen, and most handlers only route to methods in other parts
 * of UI_Store. The exchange flow runs in order: B_ExchangeDetail fills mExchangeInfo,
 * B_OpenItemQuantity opens mItemQuantity from that data, and B_DoExchange sends the chosen count
 * and waits for the server before calling AskExchange. Buying a helper goes from
 * OnClickBuyHelperEvent through a two-button message and a crystal check to SendBuyHelperProtocol.
 * Shared fields carry state between clicks: mItemScrollValue, mCurGroupIdx, mPageMark, mIsGreet
 * and mCurrentHelperDisplayIndex.
 */
using UnityEngine;
using System;
using DG.Tweening;

/// <summary>
/// 상점을 담당 합니다.
/// </summary>
public partial class UI_Store : UISingleton<UI_Store>
{
    private void B_Back()
    {
        // Back stays inside the store when mEntryType still holds its default or mIsInStore is
        // set. Otherwise the store was entered from elsewhere, and back closes that page through
        // the bottom bar instead.
        if (mEntryType == default(EEntryType) || mIsInStore)
        {
            // All sub-panels are hidden and the item and exchange lists are recycled, so Home is
            // shown alone before AskItem runs last.
            SetPage(EStorePage.Home);
            OnBuyHelperClose();
            RecycleExchange();
            RecycleItem();
            OpenExpandList(false);
            mCrystalParent.SetActive(false);
            mItemParent.SetActive(false);
            mItemQuantity.Show(false);
            mExchangeInfo.Show(false);
            mExchangeParent.SetActive(false);
            GameObjectUtil.SetGobjActive(mHelperParent, false);
            AskItem();
        }
        else
        {
            MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
        }
    }

    private void B_Prepaid(GameObject gObj)
    {
        // The crystal list position is saved in mItemScrollValue before buying. B_DoExchange saves
        // the exchange list position in the same field.
        mItemScrollValue = mCrystalScrollView.verticalScrollBar.value;
        // The button's GameObject name is the product id handed to the store kit.
        GStoreKitManager.BuyProduct(gObj.name);
    }

    private void B_Exchange()
    {
        AskExchange();
    }

    private void B_BuyCoin()
    {
        AskItem(EStorePage.Coin);
    }

    private void B_BuyItem()
    {
        AskItem(EStorePage.Item);
    }

    private void B_BuyStoreItem(GameObject gObj)
    {
        ushort productId;
        // The button name must parse as a ushort product id. For example, "12" confirms product
        // 12, while a non-numeric name makes the click do nothing.
        if (ushort.TryParse(gObj.name, out productId))
        {
            ConfirmBuyStoreItem(productId);
        }
    }

    private void B_BuyStoreItemQuantity(GameObject gObj)
    {
        ConfirmBuyStoreItemQuantity(mItemQuantity.commDataID);
    }

    private void B_ExchangeDetail(GameObject gObj)
    {
        ushort exchangeId = 0;
        if (!ushort.TryParse(gObj.name, out exchangeId))
        {
            return;
        }

        TExchangeData exchangeData = GFunction.GetExchangeData(exchangeId);
        // Only a positive ExchangeID updates the detail panel. With 0, the panel keeps what it
        // showed before.
        if (exchangeData.ExchangeID > 0)
        {
            mExchangeInfo.SetExchangeInfo(exchangeData);
        }
    }

    private void B_CloseExchangeDetail(GameObject gObj)
    {
        mExchangeInfo.Show(false);
    }

    private void B_OpenItemQuantity(GameObject gObj)
    {
        // One unit must be affordable before the quantity picker opens. The picker is then filled
        // from the data B_ExchangeDetail stored in mExchangeInfo.
        if (!IsPossessEnough(1))
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10035, null, new int[0]);
            return;
        }

        TExchangeData exchangeData = mExchangeInfo.exchangeData;
        if (!CanExchange(exchangeData.ExchangeID))
        {
            return;
        }

        mItemQuantity.SetItemQuantity(mExchangeInfo.exchangeData);
    }

    private void B_AddQuantity(GameObject gObj)
    {
        mItemQuantity.Add();
    }

    private void B_ReduceQuantity(GameObject gObj)
    {
        mItemQuantity.Reduce();
    }

    private void B_CloseItemQuantity(GameObject gObj)
    {
        mItemQuantity.Show(false);
    }

    private void B_DoExchange(GameObject gObj)
    {
        // The check runs again with the chosen count, since Add may have raised it after the
        // picker opened.
        if (!IsPossessEnough(mItemQuantity.GetCount()))
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10035, null, new int[0]);
            return;
        }

        mItemScrollValue = mExchangeScrollView.verticalScrollBar.value;

        // The packet holds the data id as a ushort, then the count as a byte, then the item data.
        // The same 14/18 pair used to send it is passed to StartWaitServer, and after the wait
        // AskExchange refreshes the exchange page.
        PacketData packet = new PacketData();
        packet.Push<ushort>(mItemQuantity.GetCommDataID(), false);
        packet.Push<byte>(mItemQuantity.GetCount(), false);
        packet.Push<TCommItemData>(mItemQuantity.GetCommItemData(), false);
        packet.SendMsg(14, 18, false);

        GData.mSODSocket.StartWaitServer(14, 18, packet, null);
        CoroutineManager.StartCoroutineEx(WaitForServerResponse(AskExchange), false);
    }

    private void B_BuyFriendSpace()
    {
        // Each space button passes BuyExpand its own expand type (2 to 6), the current maximum for
        // that bag and a message id.
        ushort expandType = 6;
        BuyExpand(expandType, GFunction.GetFriendMaxCount(0), 30006);
    }

    private void B_BuyAP()
    {
        if (!CanRecoverAP())
        {
            return;
        }

        // Text 15024 is formatted with the argument 1 to build the recovery message.
        string message = string.Format(GFunction.GetCommStr(15024), 1);
        GFunction.BuyStoreProduct(EProductType.APRecover, message, null, null);
    }

    private void B_BuySpace()
    {
        SetPage(EStorePage.Expand);
        OpenExpandList(true);
    }

    private void B_BuyCharSpace()
    {
        ushort expandType = 2;
        BuyExpand(expandType, GData.PlayerCharacterBagCountMax, 20024);
    }

    private void B_BuyWeaponSpace()
    {
        ushort expandType = 3;
        BuyExpand(expandType, GData.PlayerWeaponBagCountMax, 20021);
    }

    private void B_BuyEquipSpace()
    {
        ushort expandType = 4;
        BuyExpand(expandType, GData.PlayerEquipmentBagCountMax, 20022);
    }

    private void B_BuyItemSpace()
    {
        ushort expandType = 5;
        BuyExpand(expandType, GData.PlayerItemBagCountMax, 20023);
    }

    private void B_BuyCrystal()
    {
        // When Is1758MyCard is true, the refill page opens instead of the bonus request.
        if (GFunction.Is1758MyCard())
        {
            GFunction.Open1758RefillPage();
        }
        else
        {
            AskBonus();
        }
    }

    private void B_NextGroup()
    {
        // The group index wraps around. With three groups it goes 2, then 3, then back to 0. This
        // call passes true to LoadExchangeItem; B_PreviousGroup passes false.
        mCurGroupIdx++;
        if (mCurGroupIdx >= mGroupIDList.Count)
        {
            mCurGroupIdx = 0;
        }

        LoadExchangeItem(true);
    }

    private void B_PreviousGroup()
    {
        // Stepping back from 0 wraps to the last group, Count - 1.
        mCurGroupIdx--;
        if (mCurGroupIdx < 0)
        {
            mCurGroupIdx = mGroupIDList.Count - 1;
        }

        LoadExchangeItem(false);
    }

    private void B_Page0()
    {
        // Clicking the active tab does nothing. mPageMark changes either way, but the tab's look
        // only follows when ResetItem returns true.
        if (mPageMark == EExchange.Coin)
        {
            return;
        }

        mPageMark = EExchange.Coin;
        if (ResetItem(false))
        {
            ActivePageBtn(mPageMark);
        }
    }

    private void B_Page1()
    {
        if (mPageMark == EExchange.Crystal)
        {
            return;
        }

        mPageMark = EExchange.Crystal;
        if (ResetItem(false))
        {
            ActivePageBtn(mPageMark);
        }
    }

    private void B_BuyWeapon()
    {
        AskItem(EStorePage.Weapon);
    }

    private void B_BuyArmor()
    {
        AskItem(EStorePage.Armor);
    }

    private void B_Sort()
    {
        // Sorting opens only for pages that have an entry in mSortDataDic, and that entry is
        // handed to the filter UI.
        if (!mSortDataDic.ContainsKey(mStorePage))
        {
            return;
        }

        ESortPage sortPage = GetSortPageByStorePage(mStorePage);
        MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(sortPage, mSortDataDic[mStorePage], false, OnSetFilter);
    }

    private void B_Rotary()
    {
        UI_RotaryTable.SendEnterRotaryProtocol();
    }

    private void B_BuyHelper()
    {
        // mIsGreet is set before every helper request or move.
        mIsGreet = true;
        AskHelper();
    }

    private void B_HelperLeft()
    {
        mIsGreet = true;
        SetCurrentDisplayHelperIndex(mCurrentHelperDisplayIndex - 1);
    }

    private void B_HelperRight()
    {
        mIsGreet = true;
        SetCurrentDisplayHelperIndex(mCurrentHelperDisplayIndex + 1);
    }

    private void B_LvPresent()
    {
        // The enter callback opens the page with the purchase flag and present stored in GData.
        // The leave callback closes and destroys it.
        MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.LvPresent, OnLvPresentPageEnter, OnLvPresentPageLeave, string.Empty);
    }

    private static void OnLvPresentPageEnter()
    {
        MonoSingleton<UI_LvPresent>.Inst.OpenLvPresent(GData.mIsBuyLvPresent, GData.mNowLvPresent);
    }

    private static void OnLvPresentPageLeave()
    {
        UISingleton<UI_LvPresent>.CloseAndDestroy();
    }

    private void OnClickBuyHelperEvent(GameObject obj)
    {
        // The purchase goes ahead only through the confirm callback of the two-button message.
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(60125, OnBuyHelperConfirmMsg, null, true, new int[0]);
    }

    private void OnBuyHelperConfirmMsg(params int[] praAy)
    {
        OnConfirmBuyHelper();
    }

    private void OnConfirmBuyHelper()
    {
        // The price comes from param3 of the shown helper's sell data. If crystals are short, the
        // method returns here, and the back or cancel callback handles what comes next.
        SortingInfo helperData = mHelperDisplayData[mCurrentHelperDisplayIndex];
        uint price = helperData.sellDataCache.param3;
        if (!GFunction.IsCrystalEnough(price, OnBuyHelperCrystalBack, OnBuyHelperCrystalCancel, EProductType.All, string.Empty))
        {
            return;
        }

        SendBuyHelperProtocol(mHelperDisplayData[mCurrentHelperDisplayIndex].sellDataCache);
    }

    // Back from the crystal page, the helper page is asked for again.
    private void OnBuyHelperCrystalBack()
    {
        AskHelper();
    }

    // Declined: the helper shown stays, with its talk.
    private void OnBuyHelperCrystalCancel()
    {
        SetCurrentDisplayHelperIndex(mCurrentHelperDisplayIndex);
    }
}
