/*
 * Handles what happens when the player reaches or picks a point on the stage map, and how the map,
 * its pages and the character position are opened or restored. Server replies come in through
 * RecievePoint and RecieveActivity, which stop the pending lock coroutine, unlock the screen and
 * then either reload the map through ReLoadMap or open a page whose callbacks lead on to ChkStage,
 * the explore list or ReLoadMap. ChkStage chooses between reopening the city's stage list and
 * asking the server again with SendServer. Both OpenMap overloads write mCurMapId and
 * mIsStageBack, which the rest of the class shares, and finish by starting the SetCharacter
 * coroutine. Map id 5 selects the frontier variant, whose point and reward labels SetFrontierInfo
 * fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Map_M : UISingleton<UI_Map_M> {

    /// <summary>
    /// Either reopens the local stage page for cityId or sends a request for the city with
    /// SendServer(cityId, 0, isReconnect).
    /// </summary>
    private void ChkStage(ushort cityId, bool isReconnect = false)
    {
        // The page is reopened only when all three hold: stages are still listed, mBeforeStageId
        // is not fully cleared, and the first listed stage belongs to cityId. If any one fails,
        // the else branch goes to the server instead.
        if (GData.mStageList.Count > 0 && !GFunction.ChkStageAllClear(mBeforeStageId) && GFunction.GetCityIdForStageId(GData.mStageList[0]) == cityId)
        {
            if (MonoSingleton<UI_MainBottom>.IsExist)
            {
                MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
            }

            if (UISingleton<UI_ExploreList>.ExistAndVisible)
            {
                // The screen has already been unlocked above, so returning here leaves the visible
                // explore list as it is and still interactive.
                return;
            }

            MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.LOCAL, () =>
            {
                GPlayerPrefs.DelCheckHotStage2();
                ShowExploreList1();
            }, () =>
            {
                DzSDKMgr.GetInstance().TDAnalysticsEvent("ui_" + GFunction.GetMapName(mCurMapId));
                QuickLoadingEff.LoadingClear(() =>
                {
                    MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
                    mNowPoint = cityId;
                    OpenMap((byte)GFunction.GetMapID(mNowPoint));
                    // Point 5002 shows the collaboration topic screen in place of the explore
                    // list. Every other city closes and destroys the explore list after its map
                    // opens.
                    if(mNowPoint == 5002)
                    {
                        UI_Collabo2Topic.Instance.Show();
                    }
                    else
                    {
                        UISingleton<UI_ExploreList>.CloseAndDestroy();
                    }
                });
            }, GFunction.GetCityNameStr(cityId));
        }
        else
        {
            // The 0 is passed as the second argument whenever the local stage list does not apply.
            SendServer(cityId, 0, isReconnect);
        }
    }

    private bool ChkIsFrontierMap()
    {
        return mCurMapId == 5;
    }

    /// <summary>
    /// The result depends only on GFunction.ChkExpandBag; pointid is not read.
    /// </summary>
    private bool ChkBagCount(ushort pointid)
    {
        return GFunction.ChkExpandBag();
    }

    /// <summary>
    /// Returns true only when three things hold: the current bonus id is in mStageBounsDic, its
    /// apBouns is not 100, and the id is above zero. A missing id returns false before the
    /// dictionary is indexed.
    /// </summary>
    private bool ChkApBouns()
    {
        TStageBouns stageBouns;

        if (GData.mStageBounsDic.ContainsKey(GData.mNowStageBounsId) == false)
        {
            return false;
        }
        else
        {
            stageBouns = GData.mStageBounsDic[GData.mNowStageBounsId];
            if (stageBouns.apBouns == 100)
            {
                return false;
            }
            else
            {
                if (GData.mNowStageBounsId <= 0)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Does nothing unless map 5 is current. It fills the current point total, the distance to the
    /// next reward and the act name, then shows the item of the next frontier reward.
    /// </summary>
    private void SetFrontierInfo()
    {
        if (ChkIsFrontierMap() == false)
            return;

        mNowPointL.text = GData.mFrontierNowPoint.ToString();
        // The format slot takes the rewardPoint of the next reward after GData.mFrontierNowPoint,
        // which comes from GetNextPoint.
        mNextPointL.text = string.Format("距離下一個獎勵：{0} 點", GetNextPoint());
        mNowActName.text = GFunction.GetActStr(400);

        TFrontierReward frontierReward = GFunction.GetFrontierNextPointReward(GData.mFrontierNowPoint);
        // Follows two lookups: the reward's itemId gives a package, and that package's item data
        // is what SetReward displays.
        TPackage tPackage = GFunction.GetPackageData(frontierReward.itemId);
        TCommItemData comItemData = tPackage.item;

        GFunction.SetReward(mFrontierReward, comItemData);
    }

    private int GetNextPoint()
    {
        return GFunction.GetFrontierNextPointReward(GData.mFrontierNowPoint).rewardPoint;
    }

    /// <summary>
    /// Finds the angle at vecA between the horizontal and the line to vecB. The horizontal and
    /// vertical legs are measured against the corner point (vecB.x, vecA.y) and truncated to int.
    /// The hypotenuse is rebuilt from them and asin(y/c) is converted to degrees. Example: A(0,0),
    /// B(3,4) gives x=3, y=4, c=5 and asin(0.8)≈53.13°.
    /// </summary>
    private float GetDegreeForTwoVector(Vector2 vecA, Vector2 vecB)
    {
        int x = (int)Vector2.Distance(vecA, new Vector2(vecB.x, vecA.y));
        int y = (int)Vector2.Distance(vecB, new Vector2(vecB.x, vecA.y));

        float c = Mathf.Sqrt(Mathf.Pow(x, 2) + Mathf.Pow(y, 2));

        float sinA = y / c;

        float angle = Mathf.Asin(sinA) * Mathf.Rad2Deg;

        return angle;
    }

    public void UpdateFrontier()
    {
        SetFrontierInfo();
    }

    /// <summary>
    /// Moves the stored position of the current map back and saves it to player prefs before
    /// InitCharacter redraws the character. The target is chosen in this order: the back point of
    /// aId when one is given, otherwise the map's first point when the current point's state is 1,
    /// otherwise the back point of the current point.
    /// </summary>
    public void RePositionCharacter(ushort aId = 0)
    {
        ushort pointID;

        if (aId > 0)
        {
            GData.mMapDic[mCurMapId].SetNowPointId(mMapData[aId].BackPointId);
            GPlayerPrefs.SetPointId(mCurMapId, mMapData[aId].BackPointId);
        }
        else if ((byte)GData.mMapPointState[GData.mMapDic[mCurMapId].NowPointId] == 1)
        {
            // The first point id is 1001 + mapId*10, so map 2 gives 1021.
            GData.mMapDic[mCurMapId].SetNowPointId((ushort)(1001 + mCurMapId * 10));
            GPlayerPrefs.SetPointId(mCurMapId, (ushort)(1001 + mCurMapId * 10));
        }
        else
        {
            pointID = GData.mMapDic[mCurMapId].NowPointId;

            GData.mMapDic[mCurMapId].SetNowPointId(mMapData[pointID].BackPointId);
            GPlayerPrefs.SetPointId(mCurMapId, mMapData[pointID].BackPointId);
        }

        InitCharacter();
    }

    public void RecieveActivity()
    {
        EPointState tMapPoint = default(EPointState);
        // If more than one point matches, the last match wins. If none matches, tMapPoint stays at
        // its default.
        foreach (var v in mMapPointList)
        {
            if (mNowPoint == v.PointId)
            {
                tMapPoint = v;
            }
        }

        // Stops the pending lock coroutine so that it cannot act after this reply has been
        // handled.
        if (mChkLock != null)
        {
            CoroutineManager.StopCustomCoroutineEx(mChkLock);
        }

        if (MonoSingleton<UI_MainBottom>.IsExist == true)
        {
            MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
        }

        if (UISingleton<UI_ExploreList>.ExistAndVisible)
        {
            return;
        }
        MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.LOCAL, () =>
        {
            GPlayerPrefs.DelCheckHotStage2();
            ShowExploreList2();
        }, () =>
        {
            // The page name and the analytics event both use the point's label text, so the label
            // must exist by the time this callback runs.
            DzSDKMgr.GetInstance().TDAnalysticsEvent("ui_" + tMapPoint.PointNameL.text);

            ReLoadMap(GFunction.GetMapID(tMapPoint.PointId));
        }, tMapPoint.PointNameL.text);
    }

    /// <summary>
    /// kind selects the reaction. 0 marks the point and auto-moves, 1 opens the local stage page, 2
    /// does nothing, 3 shows a reward and 4 opens partner selection for a stage. stageID is not
    /// read here.
    /// </summary>
    public void RecievePoint(int kind, ushort pointID, ushort stageID = 0)
    {
        EPointState tMapPoint = default(EPointState);

        if (mChkLock != null)
        {
            CoroutineManager.StopCustomCoroutineEx(mChkLock);
        }

        if (MonoSingleton<UI_MainBottom>.IsExist == true)
        {
            MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
        }

        foreach (var v in mMapPointList)
        {
            if (pointID == v.PointId)
            {
                tMapPoint = v;
            }
        }

        switch (kind)
        {
            case 0: //重複点
                {
                    GData.ReNewMapStat(tMapPoint.PointId, 1);
                    ReLoadMap(GFunction.GetMapID(tMapPoint.PointId));
                    AutoMove();
                }
                break;
            case 1://街移動
                {
                    // With no stages listed there is nothing to show, so the point is only marked
                    // with state 1 and the map reloaded.
                    if (GData.mStageList.Count <= 0)
                    {
                        GData.ReNewMapStat(tMapPoint.PointId, 1);
                        ReLoadMap(GFunction.GetMapID(tMapPoint.PointId));
                        return;
                    }

                    if (UISingleton<UI_ExploreList>.ExistAndVisible)
                    {
                        return;
                    }
                    MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.LOCAL, () =>
                    {
                        GPlayerPrefs.DelCheckHotStage2();
                        ShowExploreList1();
                    }, () =>
                    {
                        DzSDKMgr.GetInstance().TDAnalysticsEvent("ui_" + tMapPoint.PointNameL.text);

                        ReLoadMap(GFunction.GetMapID(tMapPoint.PointId));
                    }, tMapPoint.PointNameL.text);
                }
                break;
            case 2:
                break;
            case 3:
                {
                    GData.ReNewMapStat(tMapPoint.PointId, 1);
                    // Reads the first two entries of mGetReward.itemPraAy, so that array must hold
                    // at least two values. AutoMove is registered with UI_Reward instead of being
                    // called directly.
                    UI_Reward.SetReward1(mGetReward.itemKind, mGetReward.itemRarity, mGetReward.itemPraAy[0], mGetReward.itemPraAy[1]);
                    ReLoadMap(GFunction.GetMapID(tMapPoint.PointId));
                    UI_Reward.SetCallBack(AutoMove);
                    GameObjectUtil.SetGobjActive(mMask, true);

                    MonoSingleton<AudioSys>.Inst.PlaySound(7);
                    MonoSingleton<AudioSys>.Inst.PlaySound(8);
                    MonoSingleton<UI_Reward>.Inst.Show(true);
                }
                break;
            case 4://ステージ
                {
                    string stageName = string.Empty;
                    TStageData tStageData = GData.mStageDic[(int)tMapPoint.PointId];
                    string nameStr = GData.mStageNameDic[(int)tMapPoint.PointId].textStr;

                    // Names of kind-3 stages carry extra parts after '@', and only the first part
                    // is kept. For example "A@B" becomes "A".
                    if (tStageData.stageKind == 3)
                    {
                        string[] names = nameStr.Split('@');
                        stageName = names[0];
                    }
                    else
                    {
                        stageName = nameStr;
                    }

                    UI_Friend.ChkPartnerListTime();

                    if (UISingleton<UI_Friend>.ExistAndVisible)
                    {
                        return;
                    }

                    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.PARTNER_SELECT, () =>
                    {
                        GPlayerPrefs.DelCheckHotStage2();
                    }, () =>
                    {
                        DzSDKMgr.GetInstance().TDAnalysticsEvent("ui_" + stageName);

                        // The screen is locked only when no explore list exists, before ChkStage
                        // runs for the point.
                        if (MonoSingleton<UI_ExploreList>.IsExist == false)
                        {
                            MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
                        }

                        ChkStage(tMapPoint.PointId);
                    }, string.Empty, true, 1);
                }
                break;
            default:
                break;
        }
    }

    /// @brief 引数のIDのマップをロードする。<br/>
    /// @param mapID ロードしたいマップID
    public void ReLoadMap(byte mapID)
    {
        // The map is reloaded with whatever mCurMapId holds, and mCurMapId is used below as a
        // 1-based index.
        if (mCurMapId > 0 && mapID == mCurMapId)
        {
            mCurMapId = mapID;
        }

        // The first call for each map only sets its flag; SetMap runs from the second call onward.
        // Map 1 uses slot 0.
        if (!mIsFirstSendServer[mCurMapId - 1])
        {
            mIsFirstSendServer[mCurMapId - 1] = true;
        }
        else
        {
            SetMap();
        }
    }

    /// @brief マップを開く<br/>
    public void OpenMap(int stageID)
    {
        // Stages that are not story, free or activity stages leave early: they open the SELECT
        // page and ask the server for that point. The rest set up the local or frontier page and
        // the battle-return page, then place the character on the stage's city.
        ushort cityID;
        EPage page;
        int bType = 0;
        THometownData tHometownData;

        mBattleReturnLock = true;

        if (!GFunction.ChkStoryStage(stageID) && !GFunction.ChkFreeStage(stageID) && !GFunction.ChkActivityStage(stageID))
        {
            mCurMapId = GFunction.GetMapID(stageID);
            mNowPoint = stageID;
            mIsStageBack = false;
            mBattleReturnLock = false;

            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.SELECT, () =>
            {
                GPlayerPrefs.DelCheckHotStage2();
            }, () =>
            {
                DzSDKMgr.GetInstance().TDAnalysticsEvent("ui_" + GFunction.GetMapName(mCurMapId));

                MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
                SendServer((ushort)mNowPoint, 0);
            }, GFunction.GetMapName(mCurMapId), true, 1);

            return;
        }

        QuickLoadingEff.LoadingStart();

        if (GFunction.ChkStoryStage(stageID))
        {
            cityID = GFunction.GetCityIdForStageId(stageID);
            mCurMapId = GFunction.GetMapID(cityID);
            mBeforeStoryStageId = stageID;
        }
        else
        {
            mCurMapId = GFunction.GetMapID(stageID);
        }

        mBeforeStageId = stageID;

        // Entry 1 of the hometown list supplies the stage that unlocks team fights.
        // mIsOpenTeamFight is refreshed only when that exact stage is opened.
        tHometownData = GData.mHometownDataList[1];

        if (stageID == tHometownData.unlockStage)
        {
            mIsOpenTeamFight = GFunction.ChkStageAllClear((int)tHometownData.unlockStage);
        }

        page = EPage.LOCAL;
        bType = 0;

        // Map 5 switches both the page and the battle-return type to the frontier variant.
        if (mCurMapId == 5)
        {
            page = EPage.FRONTIER_MAP;
            bType = 1;
        }

        if (MonoSingleton<UI_MainBottom>.IsExist)
        {
            MonoSingleton<UI_MainBottom>.Inst.setLvAPage(page, () =>
            {
                QuickLoadingEff.LoadingEnd();
                MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);

                DzSDKMgr.GetInstance().TDAnalysticsEvent("ui_" + GFunction.GetMapName(mCurMapId));
            }, () => { }, GFunction.GetMapName(mCurMapId));
        }

        UI_MainBottom.setBattleReturnPage(bType, page, () =>
        {
            QuickLoadingEff.LoadingStart();

            UI_MainBottom.Inst.openLvAPage(EPage.Home, () =>
            {
                MonoSingleton<UI_MainTop>.Inst.Show(true);
                MonoSingleton<UI_MainBottom>.Inst.Show(true);

                IsTutorial();
            }, null, string.Empty, false);
        }
        , () =>
        {
            // The first button goes back to home through ReturnToHome, and the second closes the
            // box with no action.
            MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg("You leave the story?", true, "はい", "いいえ",
                (int[] praAy) => ReturnToHome(), (int[] praAy) => { });
        }
        , GFunction.GetMapName(mCurMapId));

        // The position is stored as the stage's city id, both in GData and in player prefs, before
        // SetCharacter reads it.
        mNowPoint = GFunction.GetCityIdForStageId(stageID);
        GData.mMapDic[mCurMapId].SetNowPointId((ushort)mNowPoint);
        GPlayerPrefs.SetPointId(mCurMapId, (ushort)mNowPoint);

        mIsStageBack = true;
        CoroutineManager.StartCoroutineEx(SetCharacter(), false);
    }

    // Back to the home screen, as GStageMgr does when a saved stage is given up.
    void ReturnToHome()
    {
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Home, () => MonoSingleton<UI_Home>.Inst.Show(true), UISingleton<UI_Home>.CloseAndDestroy, GFunction.GetHometownNameByStageClear(), true, 1);
    }

    // Whether the novice tutorial is running.
    bool IsTutorial()
    {
        return GData.mIsNovice;
    }

    public void OpenMap(byte mapID)
    {
        // Once loading has completed, further calls are ignored and nothing is reloaded.
        if (mLoadCompleteDone)
        {
            return;
        }

        QuickLoadingEff.LoadingStart();

        mCurMapId = mapID;
        mIsStageBack = false;

        CoroutineManager.StartCoroutineEx(SetCharacter(), false);
    }

    public void OpenFrontierMap()
    {
        // The byte cast selects this overload; a plain 5 would bind to OpenMap(int stageID) and be
        // treated as a stage id.
        OpenMap((byte)5);
    }

    public void OpenMapAndStageList(ushort cityId)
    {
    }
}

/// <summary>
/// The topic screen of the collaboration city (point 5002), opened from the stage map.
/// </summary>
public class UI_Collabo2Topic : UISingleton<UI_Collabo2Topic>
{
    /// <summary>
    /// ChkStage calls Show on this instance when the city it opens is point 5002.
    /// </summary>
    public static UI_Collabo2Topic Instance
    {
        get { return MonoSingleton<UI_Collabo2Topic>.Inst; }
    }
}
