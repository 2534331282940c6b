/*
 * Builds the PvP class reward window as one of three pages: rank rewards, point rewards or
 * play-time rewards. On first load it caches the page containers and their hidden row templates.
 * Whenever the window is shown, the page chosen by openPvpClassReward is rebuilt: earlier rows are
 * destroyed, then each reward entry in GData is cloned from a template into a vertical list. Each
 * row gets a reward view, a mark when the player's value meets the entry's threshold, and a detail
 * popup on click for some item kinds. All rows live in one shared list, so every page clears the
 * rows of any other page before building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 계급 보상.
/// </summary>

public class UI_PvpClassReward : UISingleton<UI_PvpClassReward> {
    /// <summary>
    /// Page built by OnShow; it starts as Rank and is replaced by openPvpClassReward before each
    /// show.
    /// </summary>
    private EClassRewardPage rewardPage = EClassRewardPage.Rank;
    /// <summary>
    /// Every clone created by the open methods, across all pages, so that clearRewardObj can
    /// destroy them on the next rebuild.
    /// </summary>
    private List<GameObject> mRewardObjList = new List<GameObject>();

    private UILabel mInfoLabel = null;
    private GameObject mRankObj = null;
    private GameObject mRankSubObj = null;
    private GameObject mRankTopTitle = null;
    private GameObject mRankTopObj = null;
    private GameObject mPointObj = null;
    private GameObject mPointSubObj = null;
    private GameObject mPlayTimeObj = null;
    private GameObject mPlayTimeSubObj = null;



    private void clearRewardObj()
    {
        // Walks from the end so that removing the current entry never shifts an index still to be
        // visited; the list is empty when the loop ends.
        for (int i = mRewardObjList.Count - 1; i >= 0; i--)
        {
            GameObject obj = mRewardObjList[i];
            mRewardObjList.Remove(obj);
            UnityEngine.Object.Destroy(obj);
        }
    }

    private void openRewardRank()
    {
        clearRewardObj();

        // Header text is common string 80027 formatted with the player's current class value.
        mInfoLabel.text = string.Format(GFunction.GetCommStr(80027), GData.mPvpData.classVal);

        Vector3 initPos = mRankSubObj.transform.localPosition;
        GameObject rewardObj;

        // Rank entries are walked from last to first, so the last entry in mClassRewardRank
        // becomes the top row.
        int startNum = GData.mClassRewardRank.Count - 1;
        int endNum = 0;

        // 계급
        UILabel infoLabel;
        UILabel valueLabel;
        GameObject rewardViewObj;

        for (int i = startNum; i >= endNum; i--)
        {
            // The template stays hidden, so each clone is activated only after it has been filled.
            rewardObj = GameObject.Instantiate(mRankSubObj) as GameObject;
            rewardObj.transform.parent = mRankSubObj.transform.parent;
            rewardObj.transform.localScale = Vector3.one;
            // Rows step down 175 units from the template's position. With 4 entries, startNum is
            // 3: i=3 sits at offset 0, and i=0 sits 525 units lower.
            rewardObj.transform.localPosition = new Vector3(initPos.x, initPos.y - 175 * (startNum - i), initPos.z);

            infoLabel = ComponentUtil.GetChildComponentByName<UILabel>(rewardObj, "Txt_Value01");
            if (null != infoLabel)
            {
                infoLabel.text = GFunction.GetCommStr(80001);
            }

            valueLabel = ComponentUtil.GetChildComponentByName<UILabel>(rewardObj, "Txt_Value01");
            if (null != valueLabel)
            {
                valueLabel.text = GData.mClassRewardRank[i].parms.ToString();
            }

            rewardViewObj = GameObjectUtil.FindChildGameObjectByName(rewardObj, "RewardView");
            if (null != rewardViewObj)
            {
                GFunction.SetReward(rewardViewObj, GData.mClassRewardRank[i].commItem, true, false, false, false, false);
            }

            GameObject checkTxt = GameObjectUtil.FindChildGameObjectByName(rewardObj, "Txt_RewardMark");
            if (null != checkTxt)
            {

                // The reward mark is shown when the player's class value, truncated to int, is at
                // least the entry's threshold.
                checkTxt.SetActive(((int)GData.mPvpData.classVal >= GData.mClassRewardRank[i].parms));
            }

            // Attaches a detail popup only for the item kinds handled in setRewardClick.
            setRewardClick(rewardObj, GData.mClassRewardRank[i].commItem);

            rewardObj.SetActive(true);

            mRewardObjList.Add(rewardObj);
        }

        // When rank rows exist, the top-ranking section is anchored to the lowest one. When there
        // are none, initPos stays at the rank template's position.
        if (mRewardObjList.Count > 0)
        {
            initPos = mRewardObjList[mRewardObjList.Count - 1].transform.localPosition;
        }

        // The top-ranking title banner sits 120 units below the last rank row.
        mRankTopTitle.transform.localPosition = new Vector3(initPos.x, initPos.y - 120f, initPos.z);

        // 상위권.
        int rankSum = GData.mClassRewardRank.Count + 1;
        // The top list uses its own count as the start, but endNum (0) from the rank loop as its
        // lower bound.
        int topSum = GData.mClassRewardTop.Count - 1;
        // The first top-ranking row sits 115 units below the banner, and later rows step 175 units
        // down.
        initPos = mRankTopTitle.transform.localPosition - new Vector3(0f, 115f, 0f);

        for (int k = topSum; k >= endNum; k--)
        {
            rewardObj = GameObject.Instantiate(mRankTopObj) as GameObject;
            rewardObj.transform.parent = mRankTopObj.transform.parent;
            rewardObj.transform.localScale = Vector3.one;
            rewardObj.transform.localPosition = new Vector3(initPos.x, initPos.y - 175 * (topSum - k), initPos.z);

            infoLabel = ComponentUtil.GetChildComponentByName<UILabel>(rewardObj, "Txt_Value01");
            if (null != infoLabel)
            {
                // Shows common string 4552 followed by the entry's parms minus (rank entry count +
                // 1). With 4 rank entries and parms 7, the label ends in 2.
                infoLabel.text = GFunction.GetCommStr(4552) + (GData.mClassRewardTop[k].parms - rankSum);
            }

            rewardViewObj = GameObjectUtil.FindChildGameObjectByName(rewardObj, "RewardView");
            if (null != rewardViewObj)
            {
                GFunction.SetReward(rewardViewObj, GData.mClassRewardTop[k].commItem, true, false, false, false, false);
            }

            setRewardClick(rewardObj, GData.mClassRewardTop[k].commItem);

            rewardObj.SetActive(true);

            mRewardObjList.Add(rewardObj);
        }

        // Only the rank container stays visible; the other two pages are hidden even though their
        // rows were already cleared.
        mRankObj.SetActive(true);
        mPointObj.SetActive(false);
        mPlayTimeObj.SetActive(false);
    }

    private void openRewardPoint()
    {
        clearRewardObj();

        mInfoLabel.text = string.Format(GFunction.GetCommStr(80028), GData.mPvpData.point);

        Vector3 initPos = mPointSubObj.transform.localPosition;
        GameObject rewardObj;

        // Point entries keep list order, so index 0 is the top row and row i sits 175*i units
        // below the template.
        for (int i = 0; i < GData.mClassRewardPoint.Count; i++)
        {
            rewardObj = GameObject.Instantiate(mPointSubObj) as GameObject;
            rewardObj.transform.parent = mPointSubObj.transform.parent;
            rewardObj.transform.localScale = Vector3.one;
            rewardObj.transform.localPosition = new Vector3(initPos.x, initPos.y - 175 * i, initPos.z);

            UILabel playTimeLabel = ComponentUtil.GetChildComponentByName<UILabel>(rewardObj, "Txt_Value01");
            if (null != playTimeLabel)
            {
                // Row label is common string 80007 formatted with the entry's point threshold.
                playTimeLabel.text = string.Format(GFunction.GetCommStr(80007), GData.mClassRewardPoint[i].parms);
            }

            GameObject rewardViewObj = GameObjectUtil.FindChildGameObjectByName(rewardObj, "RewardView");
            if (null != rewardViewObj)
            {
                GFunction.SetReward(rewardViewObj, GData.mClassRewardPoint[i].commItem, true, false, false, false, false);
            }

            GameObject checkTxt = GameObjectUtil.FindChildGameObjectByName(rewardObj, "Txt_RewardMark");
            if (null != checkTxt)
            {

                // Marked when the player's point, truncated to int, is at least the threshold.
                checkTxt.SetActive(((int)GData.mPvpData.point >= GData.mClassRewardPoint[i].parms));
            }

            setRewardClick(rewardObj, GData.mClassRewardPoint[i].commItem);

            rewardObj.SetActive(true);

            mRewardObjList.Add(rewardObj);
        }

        mRankObj.SetActive(false);
        mPointObj.SetActive(true);
        mPlayTimeObj.SetActive(false);
    }

    private void openRewardPlayTime()
    {
        clearRewardObj();

        // Same layout as the point page, using play-time data and common string 80029 for the
        // header.
        mInfoLabel.text = string.Format(GFunction.GetCommStr(80029), GData.mPvpData.playVal);

        Vector3 initPos = mPlayTimeSubObj.transform.localPosition;
        GameObject rewardObj;

        for (int i = 0; i < GData.mClassRewardPlayTime.Count; i++)
        {
            rewardObj = GameObject.Instantiate(mPlayTimeSubObj) as GameObject;
            rewardObj.transform.parent = mPlayTimeSubObj.transform.parent;
            rewardObj.transform.localScale = Vector3.one;
            rewardObj.transform.localPosition = new Vector3(initPos.x, initPos.y - 175 * i, initPos.z);

            UILabel playTimeLabel = ComponentUtil.GetChildComponentByName<UILabel>(rewardObj, "Txt_Value01");
            if (null != playTimeLabel)
            {
                // Row label is common string 80008 formatted with the entry's play-time threshold.
                playTimeLabel.text = string.Format(GFunction.GetCommStr(80008), GData.mClassRewardPlayTime[i].parms);
            }

            GameObject rewardViewObj = GameObjectUtil.FindChildGameObjectByName(rewardObj, "RewardView");
            if (null != rewardViewObj)
            {
                GFunction.SetReward(rewardViewObj, GData.mClassRewardPlayTime[i].commItem, true, false, false, false, false);
            }

            GameObject checkTxt = GameObjectUtil.FindChildGameObjectByName(rewardObj, "Txt_RewardMark");
            if (null != checkTxt)
            {

                // Compares playVal directly, with no int cast as on the other pages.
                checkTxt.SetActive((GData.mPvpData.playVal >= GData.mClassRewardPlayTime[i].parms));
            }

            setRewardClick(rewardObj, GData.mClassRewardPlayTime[i].commItem);

            rewardObj.SetActive(true);

            mRewardObjList.Add(rewardObj);
        }

        mRankObj.SetActive(false);
        mPointObj.SetActive(false);
        mPlayTimeObj.SetActive(true);
    }

    private void setRewardClick(GameObject obj, TCommItemData item)
    {
        // Only character, item, weapon, armor and gacha item kinds get a click handler; any other
        // kind leaves the row without one.
        ECommItmKind kind = (ECommItmKind)(item.itemKind);

        switch (kind)
        {
            case ECommItmKind.Character:
            case ECommItmKind.Item:
            case ECommItmKind.Weapon:
            case ECommItmKind.Armor:
            case ECommItmKind.GachaItem:
                {
                    // The delegate captures this row's item, so each clone opens the detail for
                    // its own reward.
                    UIEventListener.Get(obj).onClick =
                    delegate (GameObject go)
                    {
                        GFunction.OpenRewardDetail(item);
                    };
                }
                break;
        }
    }

    /// <summary>
    /// 최초 생성.
    /// </summary>
    protected override void OnLoadComplete()
    {
        // Must run before any open method, since those dereference the cached objects without null
        // checks.
        GameObject contentObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Contents");

        GameObject hudObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "HUDText");
        // The header label lives under "HUDText", outside "Contents", and is shared by all three
        // pages.
        mInfoLabel = ComponentUtil.GetChildComponentByName<UILabel>(hudObj, "Txt_Value01");

        // 계급
        mRankObj = GameObjectUtil.FindChildGameObjectByName(contentObj, "Rank_OBJ");
        mRankSubObj = GameObjectUtil.FindChildGameObjectByName(mRankObj, "Rank_SubOBJ");
        mRankTopTitle = GameObjectUtil.FindChildGameObjectByName(mRankObj, "TitleBanner_Rank");
        mRankTopObj = GameObjectUtil.FindChildGameObjectByName(mRankObj, "Rank_SubTopOBJ");

        // 포인트
        mPointObj = GameObjectUtil.FindChildGameObjectByName(contentObj, "Rank_Point_OBJ");
        // The point and play-time pages both use a child named "Reward_OBJ", told apart only by
        // the container searched.
        mPointSubObj = GameObjectUtil.FindChildGameObjectByName(mPointObj, "Reward_OBJ");

        // 참가시간
        mPlayTimeObj = GameObjectUtil.FindChildGameObjectByName(contentObj, "Rank_PlayTime_OBJ");
        mPlayTimeSubObj = GameObjectUtil.FindChildGameObjectByName(mPlayTimeObj, "Reward_OBJ");

        // Templates are hidden so that only filled clones appear; each clone is activated after it
        // is built.
        mRankSubObj.SetActive(false);
        mRankTopObj.SetActive(false);
        mPointSubObj.SetActive(false);
        mPlayTimeSubObj.SetActive(false);
    }

    protected override void OnShow(bool isShow)
    {
        // Hiding does nothing here; the rows stay until the next show or rebuild clears them.
        if (isShow)
        {
            switch (rewardPage)
            {
                case EClassRewardPage.Rank:
                    openRewardRank();
                    break;

                case EClassRewardPage.Point:
                    openRewardPoint();
                    break;

                case EClassRewardPage.PlayTime:
                    openRewardPlayTime();
                    break;

                // An unknown page hides all three containers and leaves any existing rows in
                // place.
                default:
                    mRankObj.SetActive(false);
                    mPointObj.SetActive(false);
                    mPlayTimeObj.SetActive(false);
                    break;
            }
        }
    }


    protected override void OnDestroy()
    {
        // PvP에서 호출해서 쓰기 때문에.. 여기서 제거변수 정리해주자..
        MonoSingleton<UI_CharacterInfomationMini>.DestroyInst();
        // These three singletons are destroyed with this window regardless of whether they were
        // opened from it.
        MonoSingleton<UI_CommonUI>.DestroyInst();
        MonoSingleton<UI_LuckyBagContent>.DestroyInst();
    }

    public void openPvpClassReward(EClassRewardPage newPage)
    {
        // The page is stored before Show so that OnShow, when it runs with isShow true, builds the
        // requested page.
        rewardPage = newPage;

        Show(true);
    }
}
