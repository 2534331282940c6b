/*
 * Prepares the map screen each time it is shown, and holds the small callbacks and coroutines
 * around that step. OnShow rebuilds the map, the character and the frontier info, and hides the
 * mask, the hint sample and the city-open effect. It then may walk the character on by itself, and
 * it runs either the novice checks or the facility-level coroutine. LoadLeaderCharacter and
 * LoadFrontierCharacter load models before the screen appears, and PlayCityOpenEffect waits for
 * its effect before sending a point to the server. The one-line handlers forward drags, arrow
 * updates, list closing and map destroy or reopen calls to shared methods, with mIsWalking and
 * mBattleReturnLock as shared flags.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

public partial class UI_Map_M : UISingleton<UI_Map_M>
{
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            SetMap();
            InitCharacter(mCurCharID);
            SetFrontierInfo();
            GameObjectUtil.SetGobjActive(mMask, false);
            GameObjectUtil.SetGobjActive(mHintSampleObj, false);
            GameObjectUtil.SetGobjActive(mCityOpenEffObj, false);
            QuickLoadingEff.LoadingEnd();
            // Each show starts with the character standing still, so a walk cut short by leaving
            // the screen does not block the next one.
            mIsWalking = false;

            if (mIsStageBack)
            {
                GetPoint(mNowPoint);
            }

            // Auto-move needs the current point to be PERFECT and its id to be above NONE (0), so
            // point id 0 never moves the character on by itself.
            if (mPointState[GData.mMapDic[mCurMapId].NowPointId] == (byte)(MapDefine.STATE.PERFECT)
                && GData.mMapDic[mCurMapId].NowPointId > (ushort)(MapDefine.SpecialPoint.NONE))
            {
                AutoMove();
            }

            // The timestamp is written only while it is still -1, so later shows keep the first
            // value.
            if (UI_Friend.mIsNeesGetPantnerList == false && GData.mStaticChkPantnerTicks == -1)
            {
                GData.mStaticChkPantnerTicks = DateTime.Now.Ticks;
            }

            // The else-if chain stops at the first CheckNovice that returns true, so at most one
            // novice step is taken per show.
            if (GData.mIsNovice)
            {
                if (UI_NoviceTeaching.CheckNovice(
                    205,
                    503))
                {
                }
                else if (UI_NoviceTeaching.CheckNovice(
                    205,
                    504))
                {
                }
                else if (UI_NoviceTeaching.CheckNovice(
                    206,
                    601))
                {
                }
                else if (UI_NoviceTeaching.CheckNovice(201, 21))   // the first stage's map: lesson 201's next hint
                {
                }
                else if (UI_NoviceTeaching.CheckNovice(204, 423))   // lesson 204's quest button: on to lesson 205
                {
                }
            }
            else
            {
                // The facility-level check runs only outside novice mode.
                CoroutineManager.StartCoroutineEx(CheckFacilityLevel(), false);
            }
        }
    }

    private void OnStoryDrag1(GameObject gameObject, UnityEngine.Vector2 delta)
    {
        OnDragUpdateStoryPos();
    }

    private void ReleaseBattleReturnLock()
    {
        mBattleReturnLock = false;
    }

    private void UpdateStoryHintArrow1()
    {
        SetStoryHintArrow();
    }

    private void UpdateStoryHintArrow2()
    {
        SetStoryHintArrow();
    }

    private void OnStoryDrag2(GameObject gameObject, UnityEngine.Vector2 delta)
    {
        OnDragUpdateStoryPos();
    }

    private void OnStoryDrag3(GameObject gameObject, UnityEngine.Vector2 delta)
    {
        OnDragUpdateStoryPos();
    }

    private static void DestroyMap1()
    {
        MonoSingleton<UI_Map_M>.DestroyInst();
    }

    /// <summary>
    /// The battle-return lock is cleared before the explore list opens.
    /// </summary>
    private void ShowExploreList1()
    {
        mBattleReturnLock = false;
        MonoSingleton<UI_ExploreList>.Inst.ShowExploreList();
    }

    private static void CloseExploreList1()
    {
        MonoSingleton<UI_ExploreList>.Inst.CloseExploreList();
    }

    private void ShowExploreList2()
    {
        mBattleReturnLock = false;
        MonoSingleton<UI_ExploreList>.Inst.ShowExploreList();
    }

    private static void CloseExploreList2()
    {
        MonoSingleton<UI_ExploreList>.Inst.CloseExploreList();
    }

    private static void CloseExploreList3()
    {
        MonoSingleton<UI_ExploreList>.Inst.CloseExploreList();
    }

    private static void CloseFriend()
    {
        UISingleton<UI_Friend>.CloseAndDestroy();
    }

    private void ReopenMap1()
    {
        // Opens the same map id again.
        MonoSingleton<UI_Map_M>.Inst.OpenMap(mCurMapId);
    }

    private static void DestroyMap2()
    {
        MonoSingleton<UI_Map_M>.DestroyInst();
    }

    private void ReopenMap2()
    {
        MonoSingleton<UI_Map_M>.Inst.OpenMap(mCurMapId);
    }

    private static void DestroyMap3()
    {
        MonoSingleton<UI_Map_M>.DestroyInst();
    }

    private void ReopenMap3()
    {
        MonoSingleton<UI_Map_M>.Inst.OpenMap(mCurMapId);
    }

    private static void DestroyMap4()
    {
        MonoSingleton<UI_Map_M>.DestroyInst();
    }

    private void OnStoryDrag4(GameObject gameObject, UnityEngine.Vector2 delta)
    {
        OnDragUpdateStoryPos();
    }

    /// <summary>
    /// UI_MainBottom is checked again after the 5-second wait because it may be gone by then; if it
    /// is gone, the unlock is skipped.
    /// </summary>
    IEnumerator ScreenLockWait()
    {
        if (MonoSingleton<UI_MainBottom>.IsExist)
        {
            MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
        }
        yield return new WaitForSeconds(5f);
        if (MonoSingleton<UI_MainBottom>.IsExist)
        {
            MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
        }
    }

    /// <summary>
    /// mLock stays set for half a second before it is cleared.
    /// </summary>
    IEnumerator ReleaseLockDelay()
    {
        yield return new WaitForSeconds(0.5f);
        mLock = false;
    }

    /// <summary>
    /// mIsFirstSendServer is indexed by mCurMapId - 1, so map 1 uses slot 0. The first point is
    /// sent only if its slot is false. In either case the coroutine yields one frame at a time for
    /// as long as GFunction.IsWaitServer returns true.
    /// </summary>
    IEnumerator SendFirstPointAndWait()
    {
        if (!mIsFirstSendServer[mCurMapId - 1])
        {
            SendServer(GData.mMapDic[mCurMapId].MapPoint[0].PointId, 1, false);
        }

        while (GFunction.IsWaitServer())
        {
            yield return null;
        }
    }

    IEnumerator PlayCityOpenEffect(EPointState aPoint, EPointState nextPoint)
    {
        mCityOpenEff.transform.localPosition = new Vector3(0f, -100f, 0f);
        GameObjectUtil.SetGobjActive(mCityOpenEffObj, true);
        mCityOpenEff.Play();

        MonoSingleton<AudioSys>.Inst.PlaySound(SE_NEWQUEST);

        // The do-while yields at least one frame before it reads isPlaying, so the effect gets a
        // frame to start playing.
        do
        {
            yield return null;
        }
        while (mCityOpenEff.isPlaying);

        // Walking ends only after the effect has finished, and only then is aPoint sent.
        mIsWalking = false;
        SendServer(aPoint.PointId, 0, false);
    }

    IEnumerator LoadLeaderCharacter()
    {
        int listNo = GData.BattleTeam[GData.mRoleData.BattleTeamUse].leaderIdx;

        TCharacterData cData = GFunction.FindCharacterByIndex(GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[listNo]);

        // The model is reloaded only for a card above 0 that differs from mCurCharID, so keeping
        // the same leader skips the load.
        if (cData.CardID > 0 && mCurCharID != cData.CardID)
        {
            mCurCharID = (ushort)cData.CardID;

            TWeaponData weaponData = GFunction.FindWeaponByIndex(cData.EquipmentIndex[0]);
            // The weapon comes from the character's first equipment slot; when its id is 0, the
            // battle data's wpID is used instead.
            ushort wpId = (ushort)weaponData.EquipmentID;
            if (wpId <= 0)
            {
                TBattleCharData battleData = cData.BattleData();
                wpId = (ushort)battleData.wpID;
            }

            yield return MonoSingleton<MMS>.Inst.LoadSimpleModel(mCurCharID, wpId, null, true, true, null);
        }

        // A frontier map is loaded after the character model, and Show(true) runs only when both
        // loads are done.
        if (ChkIsFrontierMap())
        {
            yield return LoadFrontierMap();
        }

        Show(true);
    }

    IEnumerator LoadFrontierCharacter()
    {
        ResObj resObj = new ResObj();
        yield return LoadFrontierMap();

        SetFrontierInfo();


        GameObject testChara = null;
        // A cardID of 0 or less takes the hint-window prefab instead of a character model.
        if (cardID <= 0)
        {
            testChara = Instantiate(Resources.Load("Prefabs/MapHintWindow")) as GameObject;
        }
        else
        {
            yield return MonoSingleton<MMS>.Inst.LoadSimpleModel((ushort)cardID, 0, null, true, false, null);
        }
        yield return resObj;

        if (cardID > 0)
        {
            testChara = MMS.mLoadedCtrl.gameObject;

            // A negative x scale on mCharObj marks it as flipped: for example, -1 gives true, so
            // the new model faces the same way.
            bool xFrip = mCharObj.transform.localScale.x < 0f;
            MCSpriteAnimation mcA = testChara.GetComponent<MCSpriteAnimation>();
            if (mcA != null)
            {
                mcA.Init(xFrip, 0.333f);
            }
        }
        else
        {
            // The hint window gets scale 1 when no preset is set, and DEFAULT_SCALE otherwise.
            if (MD_Map_M_Data.mTestCharacterScale == MCSpriteAnimation.SCALE.NONE)
            {
                testChara.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                testChara.transform.localScale = new Vector3(MapDefine.DEFAULT_SCALE, MapDefine.DEFAULT_SCALE, 1f);
            }
        }
        // With worldPositionStays false, the object keeps the local position and scale set above,
        // now relative to the mask.
        testChara.transform.SetParent(mMask.transform, false);
        if (MD_Map_M_Data.mTestCharacterScale != MCSpriteAnimation.SCALE.NONE)
        {
            testChara.GetComponent<MCSpriteAnimation>().ChangeScale(MD_Map_M_Data.mTestCharacterScale);
        }
        // One frame passes before the mask is hidden again.
        yield return null;
        GameObjectUtil.SetGobjActive(mMask,false);
    }

    // The card of the frontier map's character; 0 shows the hint window instead.
    int cardID = 0;

    // Point states and special points of the map, and the map character's scale.
    static class MapDefine
    {
        public enum STATE
        {
            PERFECT = 1
        }

        public enum SpecialPoint
        {
            NONE = 0
        }

        public const float DEFAULT_SCALE = 1f;
    }

    // The scale preset of the frontier map's character.
    static class MD_Map_M_Data
    {
        public static MCSpriteAnimation.SCALE mTestCharacterScale = MCSpriteAnimation.SCALE.NONE;
    }
}
