/*
 * Builds the store's item page and part of its exchange page from the shared data tables.
 * ResetItem takes the entries for the current page and page mark from GetItemList, filters them by
 * the page's saved filter, and sorts them by its saved sort setting. It rebuilds the pooled rows
 * through SetItemList and LoadItem only when the order changed or a reset is forced. On the
 * exchange side, UpdateExchangeTimer refreshes countdown labels and calls AskExchange once an item
 * runs out. AskExchange asks the server for fresh data when time-limited items exist, then
 * RefreshExchangeSave redraws the exchange page. State such as mStorePage, mSortDataDic and the
 * object queues is shared across these methods.
 */
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using UnityEngine;

/// <summary>
/// A class for UI_Store UI
/// </summary>
public partial class UI_Store : UISingleton<UI_Store>
{
    /// <summary>
    /// A method to reset items
    /// </summary>
    /// <param name="forceReset"></param>
    /// <returns></returns>
    bool ResetItem(bool forceReset = false)
    {
        int index;
        int diffCount = 0;
        int sortPara = 0;
        List<TStoreData> storeDataList = null;
        List<TStoreData> sortDataList = null;
        TSortFilterDataSave saveData;

        // GetItemList always returns a new list, so only the empty case needs handling here.
        storeDataList = GetItemList(mStorePage, mPageMark);

        // With nothing to show, the current rows stay as they are and the caller gets false.
        if (storeDataList.Count <= 0) { return false; }
        sortDataList = new List<TStoreData>();
        sortPara = 0;

        // Each entry gets a kind value from the first parameter of its reward item; on pages other
        // than the three below, sortPara stays 0.
        for (index = 0; index < storeDataList.Count; index++)
        {
            if (mStorePage == EStorePage.Weapon)
            {
                TWeapon weapon = GFunction.GetWeaponData(storeDataList[index].RewardItem.itemPraAy[0]);
                // The byte kind is divided as an integer, so kinds 20 to 29 all give 2 and the
                // weapon filter compares groups of ten.
                sortPara = (byte)weapon.weaponKind / 10;
            }
            else if (mStorePage == EStorePage.Armor)
            {
                TArmor armor = GFunction.GetArmorData(storeDataList[index].RewardItem.itemPraAy[0]);
                sortPara = (byte)armor.armorKind;
            }
            else if (mStorePage == EStorePage.Item)
            {
                TItemData itemData = GFunction.GetItemDatabyCardID((ushort)storeDataList[index].RewardItem.itemPraAy[0]);
                sortPara = itemData.KindItem;
            }

            saveData = mSortDataDic[mStorePage];
            // An empty filter keeps every entry.
            if (saveData.FilterData.Count <= 0)
            {
                sortDataList.Add(storeDataList[index]);
                continue;
            }

            // Only the first filter list is consulted, and an entry is kept when its kind appears
            // in it.
            if (saveData.FilterData[0].FindIndex(kind => kind == sortPara) < 0)
            {
                continue;
            }
            sortDataList.Add(storeDataList[index]);
        }

        // If the filter removes every entry, the whole unfiltered list is shown instead of an
        // empty page.
        if (sortDataList.Count == 0)
        {
            sortDataList = new List<TStoreData>(storeDataList);
        }

        saveData = mSortDataDic[mStorePage];
        // A sort kind other than these four leaves the filtered order unchanged; SortHS picks
        // high-to-low over low-to-high.
        if (saveData.SortKind == (byte)SortDivision.Normal)
        {
            // 一般
            sortDataList.Sort(StorePosLowToHigh);
        }
        else if (saveData.SortKind == (byte)SortDivision.Rarity)
        {
            // 稀有度
            if (saveData.SortHS)
            {
                sortDataList.Sort(StoreRarityHighToLow);
            }
            else
            {
                sortDataList.Sort(StoreRarityLowToHigh);
            }
        }
        else if (saveData.SortKind == (byte)SortDivision.ATK)
        {
            // 攻擊
            if (saveData.SortHS)
            {
                sortDataList.Sort(StoreATKHighToLow);
            }
            else
            {
                sortDataList.Sort(StoreATKLowToHigh);
            }
        }
        else if (saveData.SortKind == (byte)SortDivision.DEF)
        {
            // 防禦
            if (saveData.SortHS)
            {
                sortDataList.Sort(StoreDEFHighToLow);
            }
            else
            {
                sortDataList.Sort(StoreDEFLowToHigh);
            }
        }
        mSortLabel.text = GFunction.GetSortName(mSortDataDic[mStorePage].SortKind, mSortDataDic[mStorePage].SortHS);

        // Each product ID is compared with the name of the row object at the same position, so a
        // change in count always rebuilds. With equal counts and every name matching, the list is
        // left alone unless forceReset is set.
        if (sortDataList.Count > 0 && sortDataList.Count == mStoreItemList.Count)
        {
            for (index = 0; index < sortDataList.Count; index++)
            {
                if (sortDataList[index].ProductID.ToString() != mStoreItemList[index].StoreObj.name)
                {
                    diffCount++;
                }
            }

            if (diffCount == 0 && forceReset == false)
            {
                return false;
            }
        }

        // After a rebuild, the expand list, the quantity and exchange panels and the other page
        // parents are hidden, and only the item parent is shown.
        SetItemList(sortDataList);
        OpenExpandList(false);
        mItemQuantity.Show(false);
        mExchangeInfo.Show(false);

        // 商品
        mProductParent.SetActive(false);

        // 獎勵
        mExchangeParent.SetActive(false);

        // 水晶
        mCrystalParent.SetActive(false);

        mItemParent.SetActive(true);
        return true;
    }

    /// <summary>
    /// A method to load item
    /// </summary>
    /// <param name="storeData"></param>
    /// <param name="posIdx"></param>
    void LoadItem(TStoreData storeData, int posIdx)
    {
        StoreUnit storeItem = null;
        GameObject storeItemObj = null;
        DateTime nowData;

        // When the pool is empty, one object is made from the template under the list parent and
        // queued, so the Dequeue below always finds an object.
        if (mItemObjQueue.Count <= 0)
        {
            storeItemObj = (GameObject)GameObject.Instantiate(mItemTemplate);
            storeItemObj.transform.parent = mItemListParent.gameObject.transform;
            storeItemObj.transform.localScale = Vector3.one;
            storeItemObj.transform.localPosition = Vector3.one;
            storeItemObj.transform.localRotation = Quaternion.identity;
            mItemObjQueue.Enqueue(storeItemObj);
        }

        storeItemObj = mItemObjQueue.Dequeue();

        // A new StoreUnit wraps the pooled object on every load, and it receives the current local
        // time in ticks.
        storeItem = new StoreUnit(storeItemObj);
        nowData = DateTime.Now;
        storeItem.SetItem(storeData, nowData.Ticks, posIdx);

        // Rows are added in load order, so mStoreItemList positions match posIdx and the name
        // check in ResetItem.
        mStoreItemList.Add(storeItem);
    }

    /// <summary>
    /// A method to set item
    /// </summary>
    /// <param name="storeDataList"></param>
    void SetItemList(List<TStoreData> storeDataList)
    {
        // RecycleItem runs before any new row is loaded.
        RecycleItem();

        for (int index = 0; index < storeDataList.Count; index++)
        {
            LoadItem(storeDataList[index], index);
        }

        // With fewer than 5 rows, or a saved value of at most 0.05, the scroll goes back to 0. For
        // example, 3 rows give 0, while 10 rows with a saved 0.4 keep 0.4.
        if (storeDataList.Count < 5 || (storeDataList.Count >= 5 && mItemScrollValue <= 0.05f))
        {
            mItemScrollValue = 0;
        }

        // The panel's clip offset and position are reset before the saved scrollbar value is
        // applied and the scrollbars are updated.
        mItemPanel.clipOffset = Vector2.zero;
        mItemPanel.transform.localPosition = Vector3.zero;
        mItemScrollView.verticalScrollBar.value = mItemScrollValue;
        mItemScrollView.UpdateScrollbars();
        // The scrollbar is shown only when there are 5 or more rows.
        GameObjectUtil.SetGobjActive(mItemScrollView.verticalScrollBar.gameObject, storeDataList.Count >= 5);
    }

    /// <summary>
    /// A method to get consume ID
    /// </summary>
    /// <param name="storePage"></param>
    /// <param name="pageMark"></param>
    /// <returns></returns>
    int GetConsumeTypeID(EStorePage storePage, EExchange pageMark)
    {
        int consumeTypeID = 0;

        // Coin uses the page value alone, the three equipment and card pages add the page mark to
        // it, and any other page gets 0.
        if (storePage == EStorePage.Coin)
        {
            consumeTypeID = (int)storePage;
        }
        else if (storePage == EStorePage.Item)
        {
            // 卡片
            consumeTypeID = (int)storePage + (int)pageMark;
        }
        else if (storePage == EStorePage.Weapon)
        {
            // 武器
            consumeTypeID = (int)storePage + (int)pageMark;
        }
        else if (storePage == EStorePage.Armor)
        {
            // 防具
            consumeTypeID = (int)storePage + (int)pageMark;
        }

        return consumeTypeID;
    }

    /// <summary>
    /// A method to get item list
    /// </summary>
    /// <param name="storePage"></param>
    /// <param name="pageMark"></param>
    /// <returns></returns>
    List<TStoreData> GetItemList(EStorePage storePage, EExchange pageMark)
    {
        int consumeTypeID = 0;
        List<TStoreData> storeDataList = new List<TStoreData>();

        consumeTypeID = GetConsumeTypeID(storePage, pageMark);

        foreach (KeyValuePair<ushort, TStoreData> kvPair in GData.mStoreDataDic)
        {
            // Only entries whose TypeID equals the computed consume type are listed.
            if (kvPair.Value.TypeID != consumeTypeID) 
            { 
                continue; 
            }

            // An entry whose open date has a year of 0 or less is always listed.
            if (kvPair.Value.OpenDate.Year <= 0)
            {
                storeDataList.Add(kvPair.Value);
                continue;
            }

            // A dated entry is listed only if a product save exists for it and that save's Secs is
            // above 0.
            if (GFunction.HasProductSave(kvPair.Value.ProductID) == false)
            {
                continue;
            }

            TProductSave productSave = GFunction.GetProductSave(kvPair.Key);
            if (productSave.Secs <= 0) 
            { 
                continue; 
            }

            storeDataList.Add(kvPair.Value);
        }
        return storeDataList;
    }

    /// <summary>
    /// A method to get product price
    /// </summary>
    /// <param name="storeData"></param>
    /// <param name="countNum"></param>
    /// <returns></returns>
    uint GetStoreItemPrice(TStoreData storeData, int countNum)
    {
        uint price = 0;

        // A positive Discount replaces Price as the unit price. For example, Price 100, Discount
        // 80 and a count of 3 give 240.
        if (storeData.Discount > 0)
        {
            price = (uint)storeData.Discount * (uint)countNum;
        }
        else
        {
            price = (uint)storeData.Price * (uint)countNum;
        }
        return price;
    }

    /// <summary>
    /// A method to update exchange timer
    /// </summary>
    void UpdateExchangeTimer()
    {
        DateTime nowDt;
        TimeSpan ts;
        long nowTicks;

        // Entries are skipped when they are null, have no time limit, or have a missing or
        // inactive object or no time label.
        for (int index = 0; index < mExchangeItemList.Count; index++)
        {
            if (mExchangeItemList[index] == null)
            {
                continue;
            }

            if (mExchangeItemList[index].HasTimeLimit == false)
            {
                continue;
            }

            if (mExchangeItemList[index].ExchangeObj == null)
            {
                continue;
            }

            if (mExchangeItemList[index].ExchangeObj.activeSelf == false)
            {
                continue;
            }

            if (mExchangeItemList[index].TimeLabel == null)
            {
                continue;
            }

            nowDt = DateTime.Now;
            // Elapsed time is the current tick count minus the entry's StartTicks.
            nowTicks = nowDt.Ticks - mExchangeItemList[index].StartTicks;
            ts = new TimeSpan(nowTicks);

            // The remaining time is TimeSecs minus the elapsed seconds, cast to uint. For example,
            // 600 minus 125.4 shows 474 seconds.
            if (mExchangeItemList[index].TimeSecs > ts.TotalSeconds)
            {
                mExchangeItemList[index].TimeLabel.text = @GFunction.GetCommStr((int)ECommTextData.Exchange_Remain_Time) + @GFunction.GetExtraTime((uint)(mExchangeItemList[index].TimeSecs - ts.TotalSeconds));
            }
            else
            {
                mExchangeItemList[index].TimeLabel.text = @GFunction.GetCommStr((int)ECommTextData.Exchange_Remain_Time) + @GFunction.GetExtraTime(0);
                // Zeroing TimeSecs keeps later ticks in this branch, so AskExchange runs once, on
                // the update where the item runs out.
                if (mExchangeItemList[index].TimeSecs != 0)
                {
                    mExchangeItemList[index].TimeSecs = 0;
                    AskExchange();
                }
            }
        }
    }

    /// <summary>
    /// A method to set group ID list
    /// </summary>
    void SetGroupIDList()
    {
        foreach (KeyValuePair<ushort, TExchangeData> kv in GData.mExchangeDataDic)
        {
            // Contains keeps each GroupID in the list only once.
            if (mGroupIDList.Contains(kv.Value.GroupID) == true) 
            {
                continue; 
            }
            mGroupIDList.Add(kv.Value.GroupID);
        }
        // Group IDs are kept in ascending order so the group index walks them in order.
        mGroupIDList.Sort((groupID1, groupID2) => { return groupID1.CompareTo(groupID2); });
        if (mEntryType == EEntryType.Search)
        {
            // A Search entry starts on the last, highest group; on an empty list this index is -1.
            mCurGroupIdx = mGroupIDList.Count - 1;
        }
    }

    /// <summary>
    /// A method to recycle exchange
    /// </summary>
    void RecycleExchange()
    {
        // With no exchange rows, nothing is pooled or cleared.
        if (mExchangeItemList.Count <= 0) 
        { 
            return; 
        }

        foreach (ExchangeItemInfo exchangeItem in mExchangeItemList)
        {
            // Each row's object goes back to the queue and is deactivated, and the list is then
            // cleared so no row is tracked twice.
            mExchangeObjQueue.Enqueue(exchangeItem.ExchangeObj);
            exchangeItem.ExchangeObj.SetActive(false);
        }
        mExchangeItemList.Clear();
    }

    /// <summary>
    /// A method to ask exchange
    /// </summary>
    void AskExchange()
    {
        PacketData outData;

        // The page is set to Exchange before the time-limit check, which is made for that page.
        mStorePage = EStorePage.Exchange;
        if (HasTimeLimitItem(mStorePage) == true)
        {
            outData = new PacketData();
            // When time-limited items exist, a Store/LobbyDataExt request is sent and a coroutine
            // runs RefreshExchangeSave after the server answers.
            outData.SendMsg((byte)MainProtocol.Store, (byte)StoreSubID.LobbyDataExt, false);
            GData.mSODSocket.StartWaitServer((byte)MainProtocol.Store, (byte)StoreSubID.LobbyDataExt, outData, null);
            CoroutineManager.StartCoroutineEx(WaitForServerResponse(RefreshExchangeSave), false);
        }
        else
        {
            // Without time-limited items, the page is redrawn at once with no request.
            RefreshExchangeSave();
        }
    }

    /// <summary>
    /// A method to refresh exchange save
    /// </summary>
    void RefreshExchangeSave()
    {
        // LoadExchangeItem is called with true, the other panels and parents are hidden, and only
        // the exchange parent is left visible.
        SetPage(EStorePage.Exchange);
        LoadExchangeItem(true);
        OpenExpandList(false);
        mItemQuantity.Show(false);
        mExchangeInfo.Show(false);
        mProductParent.SetActive(false);
        mItemParent.SetActive(false);
        mCrystalParent.SetActive(false);
        mExchangeParent.SetActive(true);
    }

    /// <summary>
    /// A method to check reset group list
    /// </summary>
    /// <param name="listCount"></param>
    /// <param name="isNext"></param>
    /// <returns></returns>
    bool CheckResetGroupList(int listCount, bool isNext)
    {
        // A group that still has items is kept, and nothing changes.
        if (listCount != 0)
        {
            return false;
        }

        // The current group is removed from the list.
        mGroupIDList.RemoveAt(mCurGroupIdx);

        if (isNext == true)
        {
            // Going forward, the same index already points to the next group and wraps to 0 past
            // the end. For example, removing index 2 from [3,5,7] leaves [3,5] and the index
            // becomes 0.
            if (mCurGroupIdx >= mGroupIDList.Count)
            {
                mCurGroupIdx = 0;
            }
        }
        else
        {
            // Going back, the index steps down unless it is already 0. For example, removing index
            // 1 from [3,5,7] leaves [3,7] and the index becomes 0.
            if (mCurGroupIdx > 0)
            {
                mCurGroupIdx--;
            }
        }
        return true;
    }

    /// <summary>
    /// A method to get exchange rarity
    /// </summary>
    /// <param name="exchangeData"></param>
    /// <returns></returns>
    byte GetExchangeRarity(TExchangeData exchangeData)
    {
        byte rarity = 0;

        // Weapons, armor and characters look up their rarity using the first item parameter, items
        // and collect items ask GetItemRarity, and any other kind uses the rarity stored on the
        // item.
        if (exchangeData.ExchangeItem.itemKind == (byte)ECommItmKind.Weapon)
        {
            TWeapon weapon = GFunction.GetWeaponData(exchangeData.ExchangeItem.itemPraAy[0]);
            rarity = weapon.rareVal;
        }
        else if (exchangeData.ExchangeItem.itemKind == (byte)ECommItmKind.Armor)
        {
            TArmor armor = GFunction.GetArmorData(exchangeData.ExchangeItem.itemPraAy[0]);
            rarity = armor.rareVal;
        }
        else if (exchangeData.ExchangeItem.itemKind == (byte)ECommItmKind.Character)
        {
            TBattleCharData charData = GFunction.GetBattleCharData((ushort)exchangeData.ExchangeItem.itemPraAy[0]);
            rarity = (byte)charData.rareVal;
        }
        else if (exchangeData.ExchangeItem.itemKind == (byte)ECommItmKind.Item || exchangeData.ExchangeItem.itemKind == (byte)ECommItmKind.CollectItem)
        {
            rarity = GFunction.GetItemRarity(exchangeData.ExchangeItem.itemPraAy[0]);
        }
        else
        {
            rarity = exchangeData.ExchangeItem.itemRarity;
        }
        return rarity;
    }

    /// <summary>
    /// A method to sort exchange by exchange ID
    /// </summary>
    /// <param name="exchangeData1"></param>
    /// <param name="exchangeData2"></param>
    /// <returns></returns>
    int ExchangePosLowToHigh(TExchangeData exchangeData1, TExchangeData exchangeData2)
    {
        // Orders exchange entries by ascending ExchangeID.
        return exchangeData1.ExchangeID.CompareTo(exchangeData2.ExchangeID);
    }
}
