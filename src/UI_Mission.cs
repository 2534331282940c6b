/*
 * Shows the player's mission list in a paged, scrollable panel and lets the player claim rewards
 * for finished missions. OpenUI asks the server for fresh mission data at most once per 10
 * seconds, and ShowUI opens the page through UI_MainBottom. On load, OnLoadComplete binds the four
 * tabs and the two template rows and measures the row spacing. Each Refresh hides every row, then
 * SetTempMissionList gathers the selected page's missions from GData and may sort them, and
 * UpdateMissionList fills rows from the top. Update refreshes the countdown labels every few
 * seconds, and a claim click checks the bags, then the mission, before sending the claim packet.
 */
using System;
using UnityEngine;

/// <summary>
/// UI_ Mission
/// </summary>
public partial class UI_Mission : UISingleton<UI_Mission>
{
    #region 常數設定
    const string IMG_DAILY_STR = "UIp_118a";
    const string IMG_TIME_STR = "UIp_118b";
    const string IMG_EVT_STR = "UIp_118c";

    /// <summary>
    /// Page numbers double as indexes into mTabAy and as the number at the end of each tab's object
    /// name, which TabClick parses back into mNowSelPage.
    /// </summary>
    const int PAGE_ALL = 0;
    const int PAGE_DAILY = 1;
    const int PAGE_TIME = 2;
    const int PAGE_NORMAL = 3;

    /// <summary>
    ///  更新時間顯示的間隔
    /// </summary>
    const int UPDATE_TIME_SEC = 3;

    /// <summary>
    /// 點擊按鈕鎖定時間
    /// </summary>
    const float CLICK_LOCK_TIME = 0.5f;
    #endregion

    #region 宣告
    /// <summary>
    /// 初始位置 Y
    /// </summary>
    private float cTopY = 0f;

    /// <summary>
    /// 任務之間的距離
    /// </summary>
    private float cDisY = 0f;

    /// <summary>
    /// 任務頁籤結構
    /// </summary>
    private TabData[] mTabAy = new TabData[4];
    /// <summary>
    /// 任務滾動容器
    /// </summary>
    UIScrollView mScrollPanMission;
    /// <summary>
    /// 任務容器的 Transform
    /// </summary>
    Transform mTransParent;
    /// <summary>
    /// 任務列表的容器
    /// </summary>
    BetterList<MissionItem> mMissionItemList = new BetterList<MissionItem>();
    /// <summary>
    /// 用來排序任務的
    /// </summary>
    BetterList<SortMission> mTempMissionList = new BetterList<SortMission>();
    /// <summary>
    /// 目前選擇的頁籤
    /// </summary>
    int mNowSelPage;

    /// <summary>
    /// 用來更新時間的經過秒數
    /// </summary>
    float mCountTime = 0;
    /// <summary>
    /// 按下領取獎勵的冷卻時間
    /// </summary>
    float mBtnNextLockTick = 0;

    /// <summary>
    /// 上次詢問任務的時間
    /// </summary>
    static uint mAskMissionDataTime = 0;
    #endregion

    #region Unity 內建
    /// <summary>
    /// 更新
    /// </summary>
    void Update() 
    {
        //冷卻時間減少
        if (mBtnNextLockTick > 0f)
        {
            // Counts the claim-button lock down in real frame time; while it is above zero,
            // BtnClearClick ignores clicks.
            mBtnNextLockTick -= Time.deltaTime;
            if (mBtnNextLockTick <= 0f)
            {
                mBtnNextLockTick = 0f;
            }
        }

        //每3秒更新一次時間
        if (GFunction.ChkTimeOut(ref mCountTime, Time.deltaTime, UPDATE_TIME_SEC))
        {
            // ChkTimeOut advances mCountTime by the frame time through the ref and reports when
            // UPDATE_TIME_SEC has passed, so the countdown labels change about every 3 seconds
            // rather than every frame.
            UpdateTime();
        }
    }

    /// <summary>
    /// 銷毀
    /// </summary>
    protected override void OnDestroy()
    {
        // Both lists are released before the base teardown runs.
        mTempMissionList.Release();
        mMissionItemList.Release();
        base.OnDestroy();
    }
    #endregion

    #region 更新畫面
    /// <summary>
    /// 更新頁面標籤
    /// </summary>
    private void UpdateTab()
    {
        for (int i = 0; i < mTabAy.Length; ++i)
        {
            // The selected tab gets one sprite and every other tab gets a second one, so exactly
            // one tab looks selected.
            if(mNowSelPage == i)
            {
                mTabAy[i].imgTab.spriteName = IMG_DAILY_STR;
            }
            else
            {
                mTabAy[i].imgTab.spriteName = IMG_EVT_STR;
            }
        }
    }

    /// <summary>
    /// 重置列表上的項目
    /// </summary>
    private void ResetMissionItemList()
    {
        // Scrolls back to the top and hides every pooled row, so rows left over from a longer
        // earlier list do not stay visible.
        mScrollPanMission.ResetPosition();
        //全部重置為關閉
        for (int i = 0; i < mMissionItemList.Count; ++i)
        {
            GameObjectUtil.SetGobjActive(mMissionItemList[i].itemObj, false);
        }
    }
    #endregion

    #region 任務的項目取得
    /// <summary>
    /// 取得任務項目
    /// </summary>
    /// <param name="itemIdx">想要取得項目的索引值</param>
    /// <returns></returns>
    private MissionItem GetMissionItemObj(int itemIdx)
    {
        //已經建立過的項目直接使用
        if (itemIdx < mMissionItemList.Count)
        {
            // Rows are requested in order 0, 1, 2, …, so an index past the pool is always exactly
            // Count, and the new row created below lands at that index.
            return mMissionItemList[itemIdx];
        }

        // New rows are cloned from row 0, so the template rows from OnLoadComplete must exist
        // first.
        MissionItem result = new MissionItem(true);
        //使用第一項來作為複製的來源
        result.itemObj = (GameObject)MonoBehaviour.Instantiate(mMissionItemList[0].itemObj);

        //重置相關內容
        result.itemObj.transform.parent = mTransParent;

        //重新定位
        result.itemObj.transform.localPosition = new Vector3(3f, cTopY - (cDisY * itemIdx), 0f);
        result.itemObj.transform.localScale = Vector3.one;

        //重新命名項目, 防止按鈕點擊的時候會出現問題
        result.itemObj.name = "Z_MissionItem" + (itemIdx + 1);

        //得到子物件
        result.imgNew = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "ImgNew").GetComponent<UISprite>();
        result.imgKind = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "ImgKind").GetComponent<UISprite>();
        result.lblInfo = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "Label_Info").GetComponent<UILabel>();
        result.lblNowVal = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "LblNowVal").GetComponent<UILabel>();
        result.lblTime = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "LblTime").GetComponent<UILabel>();

        // The clone still carries row 0's child names, so it looks up BtnClear1 and then renames
        // it to BtnClear{row}, which BtnClearClick turns back into a list index.
        result.btnClearObj = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "BtnClear1");
        result.btnClearObj.name = "BtnClear" + (itemIdx + 1);
        
        this.AddBtnEvent(result.btnClearObj.gameObject, "BtnClearClick", 0);

        // Reward slots are looked up under row 0's names too, then renamed to match this row.
        result.rewardObjAy[0] = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "Reward1_1");
        result.rewardObjAy[0].name = "Reward" + (itemIdx + 1) + "_1";
        result.rewardObjAy[1] = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "Reward1_2");
        result.rewardObjAy[1].name = "Reward" + (itemIdx + 1) + "_2";

        //隱藏相關內容
        GameObjectUtil.SetGobjActive(result.itemObj, false);

        //加入列表中
        mMissionItemList.Add(result);

        // Equals result here, because the new row was just appended at position itemIdx.
        return mMissionItemList[itemIdx];
    }
    #endregion

    #region 重新排序
    /// <summary>
    /// 設定任務暫存列表
    /// </summary>
    private void SetTempMissionList()
    {
        // Rebuilt from scratch each time; the mKind values set below (99 special, 3 daily, 2 time,
        // 1 normal) are the same codes ShowItem, CompareFunc and ClearMisison switch on.
        mTempMissionList.Clear();

        //每日任務
        if (mNowSelPage == PAGE_ALL || mNowSelPage == PAGE_DAILY)
        {
            //每日獎勵尚未領完時加入特別任務
            if (GData.mDailyClearNum < 128)
            {
                SortMission addMission = new SortMission(true);
                addMission.mKind = 99;
                //設定結束時間
                addMission.missionRoleData.endTimeUNIX = GData.mDailyEndTimeUNIX;
                mTempMissionList.Add(addMission);
            }

            for (int i = 0; i < GData.mDailyMissionAy.Length; ++i)
            {
                // An ID of 0 marks an empty slot in the role's mission array, so that slot is
                // skipped.
                if (GData.mDailyMissionAy[i].mID > 0)
                {
                    SortMission addMission = new SortMission(true);
                    addMission.mKind = 3;
                    addMission.mIdx = (byte)i;
                    addMission.missionRoleData = GData.mDailyMissionAy[i];
                    mTempMissionList.Add(addMission);
                    // Listing a mission on this page clears its NEW flag in GData.
                    GData.mDailyMissionAy[i].isNew = false;
                }
            }
        }

        //時間任務
        if (mNowSelPage == PAGE_ALL || mNowSelPage == PAGE_TIME)
        {
            for (int i = 0; i < GData.mTimeMissionAy.Length; ++i)
            {
                if (GData.mTimeMissionAy[i].mID > 0)
                {
                    SortMission addMission = new SortMission(true);
                    addMission.mKind = 2;
                    addMission.mIdx = (byte)i;
                    addMission.missionRoleData = GData.mTimeMissionAy[i];
                    mTempMissionList.Add(addMission);
                    GData.mTimeMissionAy[i].isNew = false;
                }
            }
        }

        //隨意任務
        if (mNowSelPage == PAGE_ALL || mNowSelPage == PAGE_NORMAL)
        {
            for (int i = 0; i < GData.mMissionAy.Length; ++i)
            {
                if (GData.mMissionAy[i].mID > 0)
                {
                    SortMission addMission = new SortMission(true);
                    addMission.mKind = 1;
                    addMission.mIdx = (byte)i;
                    addMission.missionRoleData = GData.mMissionAy[i];
                    mTempMissionList.Add(addMission);
                    GData.mMissionAy[i].isNew = false;
                }
            }
        }

        //有已完成的任務才需要排序
        if (mNowSelPage == PAGE_ALL)
        {
            // Sorting runs only when some mission is marked done in mHasMissionDone; on the all
            // page any set bit counts.
            if (GData.mHasMissionDone > 0)
            {
                mTempMissionList.Sort(CompareFunc);
            }
        }
        else if (mNowSelPage == PAGE_DAILY)
        {
            // On single pages the bit checked matches that page's mKind: bit 3 for daily, bit 2
            // for time and bit 1 for normal.
            if (GFunction.GetBit0_7(GData.mHasMissionDone, 3) >= 1)
            {
                mTempMissionList.Sort(CompareFunc);
            }
        }
        else if (mNowSelPage == PAGE_TIME)
        {
            if (GFunction.GetBit0_7(GData.mHasMissionDone, 2) >= 1)
            {
                mTempMissionList.Sort(CompareFunc);
            }
        }
        else if (mNowSelPage == PAGE_NORMAL)
        {
            if (GFunction.GetBit0_7(GData.mHasMissionDone, 1) >= 1)
            {
                mTempMissionList.Sort(CompareFunc);
            }
        }
    }


    /// <summary>
    /// 比較任務大小的
    ///  lItem 表排在左邊的項目
    ///  rItem 表排在右邊的項目
    /// </summary>
    private int CompareFunc(SortMission lItem, SortMission rItem)
    {
        // A return of 1 puts lItem after rItem. The keys, in order, are: finished missions first;
        // then higher mKind first (99, then 3, 2, 1); then lower array index first; then lower
        // mission ID first.
        bool chkLeft = GMissionMgr.ChkMissionDone(lItem.mKind, lItem.mIdx);     //左序任務是否完成的判定
        bool chkRight = GMissionMgr.ChkMissionDone(rItem.mKind, rItem.mIdx);    //右序任務是否完成的判定

        //已完成的任務排在前面
        if (!chkLeft && chkRight)
        {
            return 1;
        }
        else if (chkLeft && !chkRight)
        {
            return 0;
        }

        //任務類型
        if (rItem.mKind > lItem.mKind)
        {
            return 1;
        }
        else if (rItem.mKind < lItem.mKind)
        {
            return 0;
        }

        //任務索引值
        if (rItem.mIdx < lItem.mIdx)
        {
            return 1;
        }
        else if (rItem.mIdx > lItem.mIdx)
        {
            return 0;
        }

        //任務ID
        if (rItem.missionRoleData.mID < lItem.missionRoleData.mID)
        {
            return 1;
        }

        return 0;
    }
    #endregion

    #region 更新任務列表
    /// <summary>
    /// 更新任務列表
    /// </summary>
    private void UpdateMissionList()
    {
        //顯示任務
        int itemCnt = 0;
        // itemCnt only goes up when a row is actually shown, so shown rows fill positions 0, 1, 2…
        // with no gaps, which UpdateTime relies on.
        for (int i = 0; i < mTempMissionList.Count; ++i)
        {
            // Each shown mission takes the next row, so sorting decides the on-screen order and a
            // mission that is not shown leaves no gap.
            if (ShowItem(mTempMissionList[i].mKind, mTempMissionList[i].mIdx, mTempMissionList[i].missionRoleData, itemCnt))
            {
                ++itemCnt;
            }
        }

        //更新時間
        UpdateTime();
    }

    /// <summary>
    /// 顯示項目
    /// </summary>
    /// <param name="mKind">任務種類</param>
    /// <param name="mIdx">任務陣列的索引值</param>
    /// <param name="roleMission">目前角色的任務資訊</param>
    /// <param name="itemCnt">列表上的項目索引值</param>
    /// <returns>是否有顯示</returns>
    private bool ShowItem(int mKind, int mIdx, TMission roleMission, int itemCnt)
    {
        TMissionData missionData;
        MissionItem targetObj;
        uint nowVal;
        uint maxVal;

        //取得相關任務
        missionData = GMissionMgr.GetMissionData(roleMission.mID);

        //找不到任務資料且不是特別任務就不顯示
        if (missionData.ID == 0 && mKind != 99)
        {
            return false;
        }

        //顯示目標
        targetObj = GetMissionItemObj(itemCnt);
        targetObj.missionKind = (byte)mKind;
        targetObj.mIdx = (byte)mIdx;
        targetObj.mID = missionData.ID;
        // The time label is blanked here; UpdateTime fills it in only for rows with a nonzero end
        // time.
        targetObj.lblTime.text = "";
        targetObj.endTimeUNIX = roleMission.endTimeUNIX;

        //任務種類圖示
        if (mKind == 1)
        {
            //隨意任務不顯示種類圖示
            targetObj.imgKind.alpha = 0;
        }
        else if (mKind == 2)
        {
            //時間任務
            targetObj.imgKind.alpha = 1;
            targetObj.imgKind.spriteName = IMG_TIME_STR;
        }
        else if (mKind == 3)
        {
            //每日任務
            targetObj.imgKind.alpha = 1;
            // Daily slots with index 4 or higher get the event icon instead of the daily icon.
            if (mIdx > 3)
            {
                targetObj.imgKind.spriteName = IMG_EVT_STR;
            }
            else
            {
                targetObj.imgKind.spriteName = IMG_DAILY_STR;
            }
        }
        else if (mKind == 99)
        {
            //特別任務
            targetObj.imgKind.alpha = 1;
            targetObj.imgKind.spriteName = IMG_EVT_STR;
        }

        //任務說明
        if (mKind == 99)
        {
            targetObj.lblInfo.text = GFunction.GetCommStr(10067);
        }
        else
        {
            targetObj.lblInfo.text = GMissionMgr.GetMissionCondStr(missionData.ID);
        }

        //目前進度與最大進度
        if (mKind == 99)
        {
            // The special entry's target is fixed at 4, and the same threshold is checked again in
            // ClearMisison.
            maxVal = 4;
            nowVal = GMissionMgr.GetDailyBonusNowVal();
        }
        else
        {
            // Pras[1] holds the target count, and GetSpecialNowVal works out the current progress
            // from the condition kind, Pras[0] and the stored progress.
            maxVal = missionData.Condition.Pras[1];
            nowVal = GMissionMgr.GetSpecialNowVal(missionData.Condition.kind, missionData.Condition.Pras[0], roleMission.nowVal);
        }

        //未達成時顯示進度, 達成時顯示領取按鈕
        if (nowVal < maxVal)
        {
            targetObj.lblNowVal.text = nowVal.ToString() + "/" + maxVal.ToString();
            GameObjectUtil.SetGobjActive(targetObj.btnClearObj, false);
        }
        else
        {
            targetObj.lblNowVal.text = "";
            GameObjectUtil.SetGobjActive(targetObj.btnClearObj, true);
        }

        //NEW 標示
        targetObj.imgNew.alpha = roleMission.isNew ? 1 : 0;

        //設定獎勵
        if (mKind == 99)
        {
            GFunction.SetReward(targetObj.rewardObjAy[0], (byte)2, 0, 1, (byte)5, false, false, false, false, false);
            GameObjectUtil.SetGobjActive(targetObj.rewardObjAy[1], false);
        }
        else
        {
            // Both reward slots are set every time, because a reused row may still show rewards
            // from the mission it held before.
            for (int i = 0; i < 2; ++i)
            {
                //假如獎勵種類就是空值則隱藏內容
                if (missionData.PrizeAy[i].itemKind == 0)
                {
                    GameObjectUtil.SetGobjActive(targetObj.rewardObjAy[i], false);
                    continue;
                }

                GFunction.SetReward(targetObj.rewardObjAy[i], missionData.PrizeAy[i], false, false, true, false, false);
                GameObjectUtil.SetGobjActive(targetObj.rewardObjAy[i], true);
            }
        }

        GameObjectUtil.SetGobjActive(targetObj.itemObj, true);
        return true;
    }

    /// <summary>
    /// 更新時間
    /// </summary>
    private void UpdateTime()
    {
        double endTick;
        //取得目前時間
        double nowTick = GFunction.GetNowTimeUnix();

        // Stops at the first hidden row, since UpdateMissionList fills rows from index 0 with no
        // gaps.
        for (int i = 0; i < mMissionItemList.Count; ++i)
        {
            //之後的項目都沒有顯示
            if (!mMissionItemList[i].itemObj.activeInHierarchy)
            {
                return;
            }

            //沒有期限的任務不用顯示時間
            if (mMissionItemList[i].endTimeUNIX == 0)
            {
                continue;
            }

            //過期檢查
            if (mMissionItemList[i].endTimeUNIX > nowTick)
            {
                //取得相差值
                endTick = mMissionItemList[i].endTimeUNIX - nowTick;
            }
            else
            {
                // Once expired, the row shows zero one last time and its end time is cleared, so
                // later ticks skip it.
                endTick = 0;
                //將結束時間重置
                mMissionItemList[i].endTimeUNIX = 0;
            }

            //顯示結束時間
            mMissionItemList[i].lblTime.text = GFunction.GetExpireTimeString((uint)endTick);
        }
    }
    #endregion

    #region 領獎相關
    /// <summary>
    /// 確認背包是否已經滿了
    /// </summary>
    private int ChkBagFull(ushort mID)
    {
        // Result codes: 0 means the claim can go ahead, 1 means money would go over its cap, 2
        // means coins would go over their cap, 3 means the item bag is full, and 4, 5 and 6 mean
        // the character, weapon and armor bags are full. When several prizes fail, a later one
        // overwrites an earlier one, and a bag check below overwrites them all.
        int result = 0;
        var missionStats = GMissionMgr.GetMissionData(mID);

        //各背包剩餘的格數
        int charBagLeft = GData.PlayerCharacterBagCountMax - GData.PlayerCharacterBag.Count;
        int weaponBagLeft = GData.PlayerWeaponBagCountMax - GData.PlayerWeaponBag.Count;
        int armorBagLeft = GData.PlayerEquipmentBagCountMax - GData.PlayerEquipmentBag.Count;

        if (missionStats.ID > 0)
        {
            for(int i = 0; i < missionStats.PrizeAy.Length; ++i)
            {
                ECommItmKind rewardItmKind = (ECommItmKind)missionStats.PrizeAy[i].itemKind;
                switch (rewardItmKind)
                {
                    case ECommItmKind.Money:
                        // Summed as long so the sum cannot overflow; for example, 1,999,999,000
                        // plus 2,000 is over 2,000,000,000 and gives 1.
                        if ((long)GData.mRoleData.realMoney + (long)missionStats.PrizeAy[i].itemPraAy[1] > 2000000000L)
                        {
                            result = 1;
                        }
                        break;
                    case ECommItmKind.Character:
                        // Each character, weapon or armor prize uses one slot; for example, 1 free
                        // slot and two character prizes leaves −1, which gives 4.
                        charBagLeft--;
                        break;
                    case ECommItmKind.Coin:
                        if ((long)GData.mRoleData.gameCoin + (long)missionStats.PrizeAy[i].itemPraAy[1] > 999999999L)
                        {
                            result = 2;
                        }
                        break;
                    case ECommItmKind.Item:
                        //假如檢查到目前的道具格沒有格子位置
                        if (GFunction.ChkBagFullEX(EBagType.Other, missionStats.PrizeAy[i].itemPraAy[0], (ushort)missionStats.PrizeAy[i].itemPraAy[1]))
                        {
                            result = 3;
                        }
                        break;
                    case ECommItmKind.Weapon:
                        weaponBagLeft--;
                        break;
                    case ECommItmKind.Armor:
                        armorBagLeft--;
                        break;
                    default:
                        break;
                }
            }

            if (charBagLeft < 0)
            {
                result = 4;
            }
            else if (weaponBagLeft < 0)
            {
                result = 5;
            }
            else if (armorBagLeft < 0)
            {
                result = 6;
            }
        }

        //顯示提示訊息
        if (result > 0)
        {
            // Currency caps get their own message, while every bag code goes to the bag-expansion
            // prompt instead.
            if (result == 1)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10065);
            }
            else if (result == 2)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10066);
            }
            else
            {
                GFunction.ChkExpandBag(null, null);
            }
        }
        return result; 
    }

    /// <summary>
    /// 清除按鈕按下之後執行的內容
    /// </summary>
    /// <param name="gObj"></param>
    private void BtnClearClick(GameObject gObj)
    {
        //銷毀的項目, 用索引來找
        int gItemIdx = 0;
        MissionItem itemData;

        //如果按鈕鎖定, 點擊無效
        if (mBtnNextLockTick <= 0f)
        {
            //取得按下項目的索引值 (the buttons are named "BtnClear" + row, with no '_' before the number)
            gItemIdx = Convert.ToInt32(gObj.name.Replace("BtnClear", ""));

            //重置冷卻時間
            mBtnNextLockTick = CLICK_LOCK_TIME;

            //假如目前取到的列表索引值不是空的
            if (GFunction.ChkIdxInBetterList(gItemIdx - 1, mMissionItemList))
            {
                //將列表的項目取出
                itemData = mMissionItemList[gItemIdx - 1];

                //檢查背包是否已滿
                if (ChkBagFull(itemData.mID) == 0)
                {
                    //封包給伺服端
                    ClearMisison(itemData.missionKind, itemData.mIdx);
                }
            }
        }
    }

    /// <summary>
    /// 檢查任務是否可以完成
    /// </summary>
    private bool ChkClearMission(TMission roleMission)
    {
        //只是來放正常任務資料的
        TMissionData missionData;
        uint nowVal;

        //取得正式任務資料檔
        missionData = GMissionMgr.GetMissionData(roleMission.mID);

        //找不到任務資料
        if (missionData.ID != roleMission.mID)
        {
            return false;
        }

        //得到該項任務的進度
        nowVal = GMissionMgr.GetSpecialNowVal(missionData.Condition.kind, missionData.Condition.Pras[0], roleMission.nowVal);

        //假如進度<要求數量則 傳遞失敗值
        if (nowVal < missionData.Condition.Pras[1])
        {
            return false;
        }

        //已經過期
        if (roleMission.endTimeUNIX != 0)
        {
            if (roleMission.endTimeUNIX < GFunction.GetNowTimeUnix())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 清除任務獎勵
    /// </summary>
    private void ClearMisison(int mKind, int mIdx)
    {
        //判斷條件是否成立
        bool chkItemFull = false;
        //取得任務ID
        ushort mID = 0;

        PacketData spkMissionClear;

        //選擇為隨意任務
        if (mKind == 1)
        {
            if (GFunction.ChkIdxInAyRange(mIdx, GData.mMissionAy))
            {
                //確認任務是否有完成
                chkItemFull = ChkClearMission(GData.mMissionAy[mIdx]);

                //取得任務編號
                mID = GData.mMissionAy[mIdx].mID;
            }
        }
            //選擇為計時任務
        else if (mKind == 2)
        {
            if (GFunction.ChkIdxInAyRange(mIdx, GData.mTimeMissionAy))
            {
                //確認任務是否有完成
                chkItemFull = ChkClearMission(GData.mTimeMissionAy[mIdx]);

                //取得任務編號
                mID = GData.mTimeMissionAy[mIdx].mID;
            }
        }
            //假如選擇的類型是日常任務
        else if (mKind == 3)
        {
            if (GFunction.ChkIdxInAyRange(mIdx, GData.mDailyMissionAy))
            {
                //確認任務是否有完成
                chkItemFull = ChkClearMission(GData.mDailyMissionAy[mIdx]);

                //取得任務編號
                mID = GData.mDailyMissionAy[mIdx].mID;
            }
        }
            //特別任務
        else if (mKind == 99)
        {
            // For the special entry, mID stays 0 and only the daily bonus progress is checked.
            chkItemFull = GMissionMgr.GetDailyBonusNowVal() >= 4;
        }

        //假如任務檢查後成立就執行
        if (chkItemFull)
        {
            spkMissionClear = new PacketData();

            //設定任務類型
            spkMissionClear.Push<byte>((byte)mKind);
            //指定任務索引值
            spkMissionClear.Push<byte>((byte)(mIdx + 1));
            spkMissionClear.Push<ushort>(mID);

            //傳送封包
            spkMissionClear.SendMsg((byte)PCategory.Mission, (byte)SCategory.AddItem_Mission, false);
            // SendMsg sends the packet, and StartWaitServer then begins waiting on the same
            // category pair with the same packet.
            GData.mSODSocket.StartWaitServer((byte)PCategory.Mission, (byte)SCategory.AddItem_Mission, spkMissionClear);
        }
    }
    #endregion

    #region UI相關
    /// <summary>
    /// 頁面標籤按下所觸發的事件
    /// </summary>
    private void TabClick(GameObject gObj)
    {
        int gItemIdx = 0;
        // The tabs are named ResName + "_Tab" + page, with no '_' before the number.
        gItemIdx = Convert.ToInt32(gObj.name.Replace(ResName + "_Tab", ""));
        //假如按下的座標Idx和目前的頁面不是同一頁則可以執行接下來的內容
        if(gItemIdx != mNowSelPage)
        {
            mNowSelPage = gItemIdx;
            //更新標籤顏色
            UpdateTab();
            Refresh();
        }
    }

    /// <summary>
    /// 顯示問號點擊之後所觸發的內容
    /// </summary>
    private void BtnHelpClick()
    {
        MonoSingleton<UI_Help>.Inst.OpenAvgHelp((ushort)13, (ushort)1301);
    }
    #endregion

    #region 底層繼交類別相關
    /// <summary>
    /// 當讀取完成后
    /// </summary>
    protected override void OnLoadComplete()
    {
        // Tab objects are looked up by name as {ResName}_Tab{i}, with _Select_Img and _Select_Lab
        // children.
        string tabObjStr = ResName + "_Tab";

        //將標題載入
        for (int i = 0; i < mTabAy.Length; ++i)
        {
            mTabAy[i] = new TabData(true);
            mTabAy[i].imgTab = ComponentUtil.GetComponent<UISprite>(tabObjStr + i + "_Select_Img");
            mTabAy[i].lblTab = ComponentUtil.GetComponent<UILabel>(tabObjStr + i + "_Select_Lab");
            this.AddBtnEvent(tabObjStr + i, "TabClick", 0);
        }

        //頁面載入時先取得前兩個任務項目, 用來構築之後的每個任務內容
        for (int listItemCnt = 0; listItemCnt < 2; ++listItemCnt)
        {
            MissionItem temp = new MissionItem(true);

            temp.itemObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Z_MissionItem" + (listItemCnt + 1));
            temp.imgNew = GameObjectUtil.FindChildGameObjectByName(temp.itemObj, "ImgNew").GetComponent<UISprite>();
            temp.imgKind = GameObjectUtil.FindChildGameObjectByName(temp.itemObj, "ImgKind").GetComponent<UISprite>();
            temp.lblInfo = GameObjectUtil.FindChildGameObjectByName(temp.itemObj, "Label_Info").GetComponent<UILabel>();
            temp.lblNowVal = GameObjectUtil.FindChildGameObjectByName(temp.itemObj, "LblNowVal").GetComponent<UILabel>();
            temp.lblTime = GameObjectUtil.FindChildGameObjectByName(temp.itemObj, "LblTime").GetComponent<UILabel>();

            temp.btnClearObj = GameObjectUtil.FindChildGameObjectByName(temp.itemObj, "BtnClear" + (listItemCnt + 1));
            AddBtnEvent(temp.btnClearObj.gameObject, "BtnClearClick", 0);

            temp.rewardObjAy[0] = GameObjectUtil.FindChildGameObjectByName(temp.itemObj, "Reward" + (listItemCnt + 1) + "_1");
            temp.rewardObjAy[1] = GameObjectUtil.FindChildGameObjectByName(temp.itemObj, "Reward" + (listItemCnt + 1) + "_2");

            //隱藏相關內容
            GameObjectUtil.SetGobjActive(temp.itemObj, false);

            //將任務項目放入列表中
            mMissionItemList.Add(temp);
        }

        AddBtnEvent(this.ResName + "_Btn", "Close", 0);

        //設定初始位置與任務之間的距離
        cTopY = mMissionItemList[0].itemObj.transform.localPosition.y;
        cDisY = mMissionItemList[0].itemObj.transform.localPosition.y
              - mMissionItemList[1].itemObj.transform.localPosition.y;

        //任務項目容器
        mScrollPanMission = ComponentUtil.GetComponent<UIScrollView>(this.ResName + "_Pan");
        // Cloned rows are parented to the scroll view's transform, so they scroll with it.
        mTransParent = mScrollPanMission.transform;
    }

    /// <summary>
    /// 處於顯示狀態時所觸發的函式
    /// </summary>
    /// <param name="isShow"></param>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            //更新標籤
            UpdateTab();
            //更新資料
            Refresh();

            // Opening the page clears the global new-mission flag.
            GData.mIsNewMission = false;
        }
    }
    #endregion

    /// <summary>
    /// The close button (UI_Mission_Btn): leaves the page as the title bar's back does.
    /// </summary>
    void Close()
    {
        MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
    }

    #region 開啟相關
    /// <summary>
    /// 開啟使用
    /// </summary>
    public static void OpenUI()
    {
        PacketData sData;
        //10秒之內不重新要求一次任務資料
        if (GFunction.ChkTimeOut(mAskMissionDataTime, 10))
        {
            // The time is stored before sending, so repeat calls within 10 seconds skip the
            // request.
            mAskMissionDataTime = (uint)GData.mGameSec;
            sData = new PacketData();
            sData.Push<byte>(0);
            sData.SendMsg((byte)PCategory.Mission, (byte)SCategory.UpdateMissionData, false);
            GData.mSODSocket.StartWaitServer((byte)PCategory.Mission, (byte)SCategory.UpdateMissionData, sData);
        }
        else
            ShowUI();
    }
    
    /// <summary>
    /// 顯示UI畫面
    /// </summary>
    public static void ShowUI()
    {
        // The first callback shows this page, and the second one is passed to UI_MainBottom for
        // closing the page and destroys the singleton.
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Mission, () => { Inst.Show(true); }, () => { UI_Mission.CloseAndDestroy(); });
    }

    /// <summary>
    ///  目前頁面重新整理
    /// </summary>
    public void Refresh()
    {
        // Order matters: rows are hidden first, so only the rows UpdateMissionList fills are
        // visible afterwards.
        ResetMissionItemList();

        SetTempMissionList();
        UpdateMissionList();
    }
    #endregion

    #region 資料結構設定
    /// <summary>
    /// 頁面資料結構
    /// </summary>
    private struct TabData
    {
        public UILabel lblTab;
        public UISprite imgTab;
        public TabData(bool boolFlag)
        {
            imgTab = null;
            lblTab = null;
        }
    }

    /// <summary>
    /// 排序任務的資料結構
    /// </summary>
    private struct SortMission
    {
        public byte mKind;                  //任務類型
        public byte mIdx;                   //索引值
        public TMission missionRoleData;    //基礎的任務寫入內容

        public SortMission(bool boolFlag)
        {
            mKind = 0;
            mIdx = 0;
            // Starts from a fresh TMission, so the special entry, which only sets the end time,
            // has zero for every other field.
            missionRoleData = new TMission(true);
        }
    }

    /// <summary>
    /// 任務資料
    /// </summary>
    private partial class MissionItem
    {
        public GameObject itemObj;          //任務項目查找內容
        public UISprite imgNew;             //任務 NEW 框
        public UISprite imgKind;            //任務種類
        public UILabel lblInfo;             //文字說明
        public UILabel lblNowVal;           //當前進度
        public UILabel lblTime;             //剩餘時間
        public GameObject btnClearObj;      //領取所按下的按鈕
        public GameObject[] rewardObjAy;    //獎勵的小單元

        public byte missionKind;            //任務類型
        public byte mIdx;                   //索引值
        public ushort mID;                  //任務ID
        /// <summary>
        /// Copied from the role mission in ShowItem, and set to 0 by UpdateTime once the mission
        /// has expired.
        /// </summary>
        public double endTimeUNIX;          //任務期限

        public MissionItem(bool boolFlag)
        {
            // Two reward slots per row: Reward{row}_1 and Reward{row}_2.
            rewardObjAy = new GameObject[2];
        }
    }

    #endregion
}

/// <summary> Main kind of the mission messages (SODProtocol.NetMsg_006_*). </summary>
public enum PCategory : byte
{
    Mission = 6
}

/// <summary> Sub kinds of the mission requests: the claim (answered by NetMsg_006_003) and the list (NetMsg_006_004). </summary>
public enum SCategory : byte
{
    AddItem_Mission = 3,
    UpdateMissionData = 4
}
