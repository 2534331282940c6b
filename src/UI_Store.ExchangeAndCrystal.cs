/*
 * Builds the store's exchange list and crystal purchase list, and types text into the talk box one
 * step at a time. For exchanges, LoadExchangeItem takes the current group, GetExchangeList filters
 * the table by group and time-limited state, and SetExchangeList rebuilds rows through
 * LoadExchange and restores the scroll position. For crystals, ResetCrystal runs GetCrystalList,
 * SetCrystalView and LoadCrystalItem, then switches the visible panel. Both lists reuse row
 * objects through a queue of idle objects and a list of live items, and both scroll views read the
 * shared mItemScrollValue. SetTalkBoxMessage resets the reveal state that the SetUpTalk coroutine
 * then advances frame by frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// store 화면 관련 UI
public partial class UI_Store : UISingleton<UI_Store>
{
    // Rarity 기준 상점 정렬
    private int ExchangeRarityHighToLow(TExchangeData exchangeData1, TExchangeData exchangeData2)
    {
        // Comparator that puts higher rarity first and breaks ties by ascending ExchangeID, so the
        // order is fixed. Example: rarities 3 and 5 give 5.CompareTo(3) > 0, so the second item
        // sorts first.
        byte rarity1 = GetExchangeRarity(exchangeData1);
        byte rarity2 = GetExchangeRarity(exchangeData2);

        if (rarity1 == rarity2)
        {
            return exchangeData1.ExchangeID.CompareTo(exchangeData2.ExchangeID);
        }
        else
        {
            return rarity2.CompareTo(rarity1);
        }
    }

    private int ExchangeRarityLowToHigh(TExchangeData exchangeData1, TExchangeData exchangeData2)
    {
        // Mirror of the comparator above with rarity ascending; ties are still ordered by
        // ascending ExchangeID.
        byte rarity1 = GetExchangeRarity(exchangeData1);
        byte rarity2 = GetExchangeRarity(exchangeData2);

        if (rarity1 == rarity2)
        {
            return exchangeData1.ExchangeID.CompareTo(exchangeData2.ExchangeID);
        }
        else
        {
            return rarity1.CompareTo(rarity2);
        }
    }


    // Set ExchangeView 전체 리로드
    private void LoadExchangeItem(bool isNext = true)
    {
        // With no groups there is nothing to show, and indexing mGroupIDList below would fail.
        if (mGroupIDList.Count == 0)
        {
            return;
        }

        List<TExchangeData> exchangeDataList = GetExchangeList(mGroupIDList[mCurGroupIdx]);

        // When CheckResetGroupList asks for a reset, the group button is refreshed and the load
        // retries in the same direction. The recursion ends only once that check returns false.
        if (CheckResetGroupList(exchangeDataList.Count, isNext))
        {
            SetChangeGroupBtn();
            LoadExchangeItem(isNext);
            return;
        }

        // The sort label comes from the sort settings stored for the current store page.
        mSortLabel.text = GFunction.GetSortName(mSortDataDic[mStorePage].SortKind, mSortDataDic[mStorePage].SortHS);
        SetExchangeList(exchangeDataList);
        mExchangeGroupLabel.text = GFunction.GetExchangeGroupStr(mGroupIDList[mCurGroupIdx]);
    }

    // 교환뷰 리스트 요소 불러오기
    private void LoadExchange(TExchangeData exchangeData, int posIdx)
    {
        UnityEngine.GameObject exchangeObj;

        // Grows the pool by one new object under the list parent when it is empty, so the Dequeue
        // below always has an object to return.
        if (mExchangeObjQueue.Count <= 0)
        {
            exchangeObj = UnityEngine.Object.Instantiate(mExchangeTemplate);
            exchangeObj.transform.parent = mExchangeListParent.gameObject.transform;
            exchangeObj.transform.localScale = UnityEngine.Vector3.one;
            exchangeObj.transform.localPosition = UnityEngine.Vector3.one;
            exchangeObj.transform.localRotation = UnityEngine.Quaternion.identity;
            mExchangeObjQueue.Enqueue(exchangeObj);
        }

        exchangeObj = mExchangeObjQueue.Dequeue();

        UI_Store.ExchangeItemInfo exchangeItem = new UI_Store.ExchangeItemInfo(exchangeObj);

        // Passes the current time in ticks and the row index to the row.
        exchangeItem.SetExchange(exchangeData, System.DateTime.Now.Ticks, posIdx);

        mExchangeItemList.Add(exchangeItem);
    }

    private void SetExchangeList(List<TExchangeData> exchangeDataList)
    {
        RecycleExchange();

        // exchangeDataList와 각 아이템간 정렬은 같음. 즉 exchangeDataList가 ui에 그대로 보여짐
        for (int i = 0; i < exchangeDataList.Count; i++)
        {
            LoadExchange(exchangeDataList[i], i);
        }

        // Snaps the scroll to the top when there are fewer than 5 entries, or when there are 5 or
        // more and the saved value is within 0.05 of the top. Example: 3 entries gives 0, 8
        // entries at 0.03 gives 0, and 8 entries at 0.4 keeps 0.4.
        if (exchangeDataList.Count < 5 || (mExchangeItemList.Count >= 5 && mItemScrollValue <= 0.05f))
        {
            mItemScrollValue = 0;
        }

        mExchangePanel.clipOffset = UnityEngine.Vector2.zero;
        mExchangePanel.transform.localPosition = UnityEngine.Vector3.zero;
        mExchangeScrollView.verticalScrollBar.value = mItemScrollValue;
        mExchangeScrollView.UpdateScrollbars();

        // The scrollbar is shown only when the list has 5 or more entries, matching the threshold
        // above.
        GameObjectUtil.SetGobjActive(mExchangeScrollView.verticalScrollBar.gameObject, exchangeDataList.Count >= 5);
    }

    private List<TExchangeData> GetExchangeList(byte groupID)
    {
        List<TExchangeData> exchangeList = new List<TExchangeData>();

        foreach (KeyValuePair<ushort, TExchangeData> temp in GData.mExchangeDataDic)
        {
            if (temp.Value.GroupID != groupID)
            {
                continue;
            }

            // Entries with OpenYear > 0 are listed only when a save record exists and its Secs is
            // above 0. All other entries in the group are always listed.
            if (temp.Value.OpenYear > 0)
            {
                if (GFunction.HasExchangeSave(temp.Value.ExchangeID))
                {
                    TExchangeSave exchangeSave = GFunction.GetExchangeSave(temp.Key);

                    if (exchangeSave.Secs <= 0)
                    {
                        continue;
                    }

                    exchangeList.Add(temp.Value);
                }
            }
            else
            {
                exchangeList.Add(temp.Value);
            }
        }

        return exchangeList;
    }

    private bool CanExchange(ushort exchangeID)
    {
        // An ID of 0 is rejected at once, without a message.
        if (exchangeID == 0)
        {
            return false;
        }

        TExchangeData exchangeData = GFunction.GetExchangeData(exchangeID);
        TExchangeSave exchangeSave = GFunction.GetExchangeSave(exchangeID);

        // A LimitNum of 0 means no limit. Otherwise the exchange is refused once the saved count
        // reaches the limit. Each failed check shows its own message box before returning false.
        if (exchangeData.LimitNum > 0)
        {
            if (exchangeSave.ExchangeNum >= exchangeData.LimitNum)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15028);
                return false;
            }
        }

        // Checks depend on the reward's itemKind. Kind 1 fails when gameCoin is at 999999999 or
        // more. Kinds 6, 5, 14 and 15 check room in a bag, and any other kind passes.
        if (exchangeData.ExchangeItem.itemKind == 1)
        {
            if (GData.mRoleData.gameCoin >= 999999999u)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15030);
                return false;
            }
        }
        else if (exchangeData.ExchangeItem.itemKind == 6)
        {
            // Kind 6 looks up the reward by the first value in itemPraAy. If the item is absent
            // (ItemId <= 0), the bag needs a free slot. If it is present, its stack must be below
            // 999.
            TItemData itemData = GFunction.SearchItemInBagByItemID((ushort)exchangeData.ExchangeItem.itemPraAy[0]);

            if (itemData.ItemId <= 0)
            {
                if (GData.PlayerItemBag.Count >= GData.PlayerItemBagCountMax)
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15056);
                    return false;
                }
            }
            else
            {
                if (itemData.ItemCount >= 999)
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15032);
                    return false;
                }
            }
        }
        else if (exchangeData.ExchangeItem.itemKind == 5)
        {
            if (GData.PlayerCharacterBag.Count >= GData.PlayerCharacterBagCountMax)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60003);
                return false;
            }
        }
        else if (exchangeData.ExchangeItem.itemKind == 14)
        {
            if (GData.PlayerWeaponBag.Count >= GData.PlayerWeaponBagCountMax)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60004);
                return false;
            }
        }
        else if (exchangeData.ExchangeItem.itemKind == 15)
        {
            if (GData.PlayerEquipmentBag.Count >= GData.PlayerEquipmentBagCountMax)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60005);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks every required item against countNum and returns false at the first one short. An
    /// empty RequireItemAy returns true.
    /// </summary>
    private bool IsPossessEnough(int countNum = 1)
    {
        int i = 0;
        TExchangeData tempExData = mExchangeInfo.exchangeData;

        for (; i < tempExData.RequireItemAy.Length; i++)
        {
            if (!GFunction.CheckCommItemPossessEnough(tempExData.RequireItemAy[i], countNum))
            {
                return false;
            }
        }

        return true;
    }

    // 수정 리스트 요소 객체 재활용
    private void RecycleCrystal()
    {
        // Returns each live crystal object to the pool and hides it. The list is cleared only
        // afterwards, so no object is lost before LoadCrystalItem dequeues it again.
        foreach (UI_Store.CrystalItem item in mCrystalItemList)
        {
            mCrystalObjQueue.Enqueue(item.CrystalObj);
            item.CrystalObj.SetActive(false);
        }

        mCrystalItemList.Clear();
    }

    // 사라지는 창의 quantity ui 등을 비활성화
    // 등장하는 창의 활성화
    private void ResetCrystal()
    {
        List<TCrystalData> crystalList = GetCrystalList();

        // An empty crystal list leaves the current view and panels unchanged.
        if (crystalList.Count <= 0)
        {
            return;
        }

        SetCrystalView(crystalList);
        OpenExpandList(false);
        mExchangeInfo.Show(false);
        mItemQuantity.Show(false);

        // Leaves the crystal parent as the only active one of the four content parents.
        mProductParent.SetActive(false);
        mExchangeParent.SetActive(false);
        mItemParent.SetActive(false);
        mCrystalParent.SetActive(true);
    }

    private ushort GetCrystalPrice(string productId)
    {
        // Reads the price as the single character right after the GData.PRODUCT_HEAD prefix. A
        // character that is not a digit gives 0, and an id no longer than the prefix makes
        // Substring throw.
        string price = productId.Substring(GData.PRODUCT_HEAD.Length, 1);
        ushort outshort;

        if (!ushort.TryParse(price, out outshort))
        {
            return 0;
        }

        return outshort;
    }

    private byte GetCrystalRarityID(string productId)
    {
        return 0;
    }

    private List<TCrystalData> GetCrystalList()
    {
        List<TCrystalData> crystalList = new List<TCrystalData>();
        TCrystalData tempData;

        ushort[] tempPriceAy = new ushort[mProductIDAy.Length];

        // When treasureOpen is set and mOnDailyReturn is not, the first special product goes
        // first, with rarity ID mProductIDAy.Length (one past every regular index), a count of 0
        // and a bonus of 0.
        if (GData.mPlayerLoginInfo.treasureOpen && !GData.mOnDailyReturn)
        {
            tempData = new TCrystalData(GDefine.SpecialProductID[0], (byte)mProductIDAy.Length,
                0, GetCrystalPrice(GDefine.SpecialProductID[0]), 0, true);

            crystalList.Add(tempData);
        }

        // Each regular product's rarity ID is its index. Its price is kept in tempPriceAy for the
        // special-product matching below.
        for (byte i = 0; i < mProductIDAy.Length; i++)
        {
            tempPriceAy[i] = GetCrystalPrice(mProductIDAy[i]);
            tempData = new TCrystalData(mProductIDAy[i], i, mProductNumAy[i], tempPriceAy[i], mCrystalBonus[i]);
            crystalList.Add(tempData);
        }

        // When treasureOpen is not set, every special product is added. Its rarity ID is the
        // highest index whose regular price is at or below its own, found by scanning from the
        // top. Example: regular prices [1,2,5] and special price 3 give ID 1; a price below all of
        // them keeps 0.
        if (!GData.mPlayerLoginInfo.treasureOpen)
        {
            for (byte i = 0; i < GDefine.SpecialProductID.Length; i++)
            {
                byte tempCrystalRarityID = 0;
                ushort tempPrice = GetCrystalPrice(GDefine.SpecialProductID[i]);

                for (int j = tempPriceAy.Length - 1; j >= 0; j--)
                {
                    if (tempPrice >= tempPriceAy[j])
                    {
                        tempCrystalRarityID = (byte)j;
                        break;
                    }
                }

                tempData = new TCrystalData(GDefine.SpecialProductID[i], tempCrystalRarityID,
                    GDefine.SpecialProductNum[i], tempPrice, 0);

                crystalList.Add(tempData);
            }

            // Sorts descending by rarity ID, then price, bonus and count, with ties ordered by
            // ascending product ID. This sort runs only in this branch; otherwise the list keeps
            // the order it was built in.
            crystalList.Sort((a, b) =>
            {
                if (0 != a.mCrystalRarityID.CompareTo(b.mCrystalRarityID)) return 0 - a.mCrystalRarityID.CompareTo(b.mCrystalRarityID);
                if (0 != a.mProductPrice.CompareTo(b.mProductPrice)) return 0 - a.mProductPrice.CompareTo(b.mProductPrice);
                if (0 != a.mProductBonus.CompareTo(b.mProductBonus)) return 0 - a.mProductBonus.CompareTo(b.mProductBonus);
                if (0 != a.mProductNum.CompareTo(b.mProductNum))     return 0 - a.mProductNum.CompareTo(b.mProductNum);

                return a.mProductID.CompareTo(b.mProductID);
            });
        }

        return crystalList;
    }

    private void SetCrystalView(List<TCrystalData> crystalList)
    {
        RecycleCrystal();

        for (int i = 0; i < crystalList.Count; i++)
        {
            LoadCrystalItem(crystalList[i], i);
        }

        mCrystalPanel.clipOffset = UnityEngine.Vector2.zero;
        mCrystalPanel.transform.localPosition = UnityEngine.Vector3.zero;
        // Reuses the same mItemScrollValue as the exchange view, without the threshold adjustment
        // done there.
        mCrystalScrollView.verticalScrollBar.value = mItemScrollValue;
        mCrystalScrollView.UpdateScrollbars();
    }

    private void LoadCrystalItem(TCrystalData crystalData, int posIdx)
    {
        UnityEngine.GameObject crystalObj;

        // Same pool growth as LoadExchange: create one object only when the queue is empty, then
        // dequeue it.
        if (mCrystalObjQueue.Count <= 0)
        {
            crystalObj = UnityEngine.Object.Instantiate(mCrystalTemplate);
            crystalObj.transform.parent = mCrystalListParent.gameObject.transform;
            crystalObj.transform.localScale = UnityEngine.Vector3.one;
            crystalObj.transform.localPosition = UnityEngine.Vector3.one;
            crystalObj.transform.localRotation = UnityEngine.Quaternion.identity;
            mCrystalObjQueue.Enqueue(crystalObj);
        }

        crystalObj = mCrystalObjQueue.Dequeue();

        UI_Store.CrystalItem crystalItem = new UI_Store.CrystalItem(crystalObj);

        crystalItem.SetCrystal(crystalData, posIdx);

        mCrystalItemList.Add(crystalItem);
    }

    /// <summary>
    /// talk box 내용을 글자 단위로 나누어 표시한다.
    /// </summary>
    private System.Collections.IEnumerator SetUpTalk()
    {
        // Null or empty text ends the coroutine at once.
        if (string.IsNullOrEmpty(mStringToShow))
            yield break;

        int tempIdx1 = 0;
        int tempIdx2 = 0;
        float tempStopTime = 0f;

        while (true)
        {
            // The first loop handles "[m]n[/m]" pause tags only when the first "[m]" in the string
            // sits exactly at the current show index. Any other position ends the pause handling.
            if (mStringToShow.IndexOf("[m]", StringComparison.CurrentCulture) != mStringNowShowIndex)
                break;

            // An end tag that is missing or not after the start index ends the pause handling.
            tempIdx1 = mStringToShow.IndexOf("[/m]", mStringNowShowIndex);

            if (tempIdx1 <= mStringNowShowIndex)
                break;

            // Parses the text between the 3-character "[m]" and "[/m]". The whole tag is then
            // removed whether or not the parse worked. Example: "[m]500[/m]Hi" at index 0 leaves
            // "Hi" and waits 0.5 s.
            bool isParsed = int.TryParse(mStringToShow.Substring(mStringNowShowIndex + 3, tempIdx1 - mStringNowShowIndex - 3), out tempIdx2);

            mStringToShow = mStringToShow.Substring(0, mStringNowShowIndex) + mStringToShow.Substring(tempIdx1 + 4);

            if (isParsed)
            {
                tempStopTime = tempIdx2 / 1000f;

                // The pause can be cut short by mIsSkipStepping. Every wait ends the coroutine if
                // Main or UI_Store no longer exists.
                mIsSkipStepping = false;
                mStringStepTimer = tempStopTime;
                while (true)
                {
                    yield return null;

                    if (!Main.IsInst() || !UI_Store.IsExist)
                    {
                        yield break;
                    }

                    if (mIsSkipStepping)
                    {
                        break;
                    }

                    mStringStepTimer -= Time.deltaTime;

                    if (mStringStepTimer <= 0f)
                    {
                        break;
                    }
                }
            }

            yield return null;

            if (!Main.IsInst() || !UI_Store.IsExist)
            {
                yield break;
            }
        }

        // The reveal phase starts its step timer at MESSAGE_STEP_GAP.
        mIsSkipStepping = false;
        mStringNowStartIndex = 0;
        mStringStepTimer = MESSAGE_STEP_GAP;

        while (true)
        {
            // After the whole text is shown, the loop keeps yielding each frame until Main or
            // UI_Store is gone.
            if (mStringToShow.Length > mStringNowShowIndex)
            {
                yield return null;

                if (!Main.IsInst() || !UI_Store.IsExist)
                {
                    yield break;
                }

                // On skip, the start index moves to the point reached unless nothing has been
                // shown yet, and the show index jumps to the end of the text.
                if (mIsSkipStepping)
                {
                    if (mStringNowShowIndex != 0)
                    {
                        mStringNowStartIndex = mStringNowShowIndex;
                    }

                    mStringNowShowIndex = mStringToShow.Length;
                    mTalkPanelWord.text = mStringToShow.Substring(mStringNowStartIndex, mStringNowShowIndex - mStringNowStartIndex);
                }
                else
                {
                    mStringStepTimer -= Time.deltaTime;

                    if (mStringStepTimer <= 0f)
                    {
                        // Each time the timer expires, the reveal advances 1 character when
                        // GDefine.IsKorLang is set and 2 otherwise, clamped to the text length.
                        // Example: length 5 at index 4 with 2 per step gives 5.
                        mStringNowShowIndex = Math.Min(mStringNowShowIndex + (GDefine.IsKorLang ? 1 : 2), mStringToShow.Length);
                        mStringStepTimer = MESSAGE_STEP_GAP;
                    }

                    mTalkPanelWord.text = mStringToShow.Substring(mStringNowStartIndex, mStringNowShowIndex - mStringNowStartIndex);
                }
            }

            yield return null;

            if (!Main.IsInst() || !UI_Store.IsExist)
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// talk box의 매개변수를 가지고 이름과 내용을 설정한다.
    /// </summary>
    private void SetTalkBox(string speakerName, string msgContent)
    {
        // Sets the speaker name first, then resets and prepares the message.
        SetTalkBoxName(speakerName);
        SetTalkBoxMessage(msgContent);
    }

    /// <summary>
    /// talk box의 speaker 이름을 설정한다.
    /// </summary>
    private void SetTalkBoxName(string speakerName)
    {
        mTalkPanelName.text = speakerName;
    }

    private void SetTalkBoxMessage(string msgContent)
    {
        // Clears all reveal state so that a coroutine run on this message starts from empty text.
        mIsSkipStepping = false;
        mStringNowShowIndex = 0;
        mStringNowStartIndex = 0;
        mStringToShow = msgContent.Replace("{REPLACE_FROM}", "{REPLACE_TO}");
        mStringStepTimer = MESSAGE_STEP_GAP;
        mTalkPanelWord.text = string.Empty;

        // message 맨 앞의 tag에 적힌 값(ms)만큼 표시 시작을 늦춘다.
        if (mStringToShow.IndexOf("[l]", mStringNowShowIndex) != mStringNowShowIndex)
        {
            return;
        }

        // A leading "[l]" tag needs a matching "[/l]" after it; otherwise the text and timer stay
        // as they are.
        int tempTagEnd = mStringToShow.IndexOf("[/l]", mStringNowShowIndex);

        if (tempTagEnd <= mStringNowShowIndex)
        {
            return;
        }

        int tempDelay = 0;

        // A value that is not a number leaves the tag in the text and the timer at
        // MESSAGE_STEP_GAP.
        if (!int.TryParse(mStringToShow.Substring(mStringNowShowIndex + 3, tempTagEnd - mStringNowShowIndex - 3), out tempDelay))
        {
            return;
        }

        // Example: "[l]300[/l]Hello" sets the timer to 0.3 and leaves "Hello" in mStringToShow.
        mStringStepTimer = tempDelay / 1000f;
        mStringToShow = mStringToShow.Substring(0, mStringNowShowIndex) + mStringToShow.Substring(tempTagEnd + 4);
    }

    /// <summary>
    /// talk box 의 표시여부결정과 표시 시간관련 설정을 한다.
    /// </summary>
    private void SetTalkBoxDisplay(bool isShow, float timePlus = 0f)
    {
        // The store banner and the talk panel are toggled opposite each other, so only one of them
        // is visible.
        GameObjectUtil.SetGobjActive(mStoreBanner.gameObject, !isShow);
        GameObjectUtil.SetGobjActive(mTalkPanel, isShow);

        if (!isShow)
            return;

        // The display time is TALK_DISPLAY_TIME plus the extra seconds given. Hiding the panel
        // returns early and leaves the timer unchanged.
        mTalkDisplayTimer = TALK_DISPLAY_TIME + timePlus;
    }
}
