/*
 * Builds the home screen as a Unity coroutine, so the caller must run it with StartCoroutine to
 * pass its yields. It restores the saved scene, fetches the hometown record, loads up to five
 * background textures in turn through one reused ResObj, and marks facility slots in
 * FACILITY_ACTIVE_STATE as open or closed. It then loads the Live2D and morale characters and
 * sends a chain of server requests, letting each finish before the next starts. Last, it handles
 * first-time teaching, picks the left menu for the active scene, refreshes the home widgets, sets
 * mInitailized and ends the loading effect.
 */
using System.Collections;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home>
{
    private IEnumerator InitHome(ushort iHomeId)
    {
        // A saved scene other than Main becomes the current scene, and its facility name becomes
        // the bottom title; otherwise the home opens on the main view.
        if (mStateSave != EHomeScene.Main)
        {
            mNowScene = mStateSave;
            MonoSingleton<UI_MainBottom>.Inst.changePageTitleNoEff(GetFacilityName(mStateSave));
        }
        else
        {
            mNowScene = EHomeScene.Main;
        }

        // The loading effect ends only on the final line, so it stays up through every yield
        // below.
        QuickLoadingEff.LoadingStart();
        mHomeData = GFunction.GetHometownDataById(iHomeId);
        // All background loads share this ResObj, and DelObj after each one clears it before it is
        // used again. A background id of zero skips that load.
        ResObj resObj = new ResObj();

        // Unlike the four facility backgrounds below, the main background sets no
        // FACILITY_ACTIVE_STATE slot.
        if (mHomeData.mainMenuBg != 0)
        {
            string mainBgName = GFunction.GetBgPicFileName(mHomeData.mainMenuBg);
            yield return MonoSingleton<RMS>.Inst.LoadEx(mainBgName, resObj, null, null);
            // A failed load leaves the field as it was, and the as cast gives null when the loaded
            // object is not a Texture.
            if (resObj.loadedObj != null)
            {
                mMainBg = resObj.loadedObj as Texture;
            }
        }
        resObj.DelObj();

        if (mHomeData.loungeBg != 0)
        {
            string loungeBgName = GFunction.GetBgPicFileName(mHomeData.loungeBg);
            yield return MonoSingleton<RMS>.Inst.LoadEx(loungeBgName, resObj, null, null);
            if (resObj.loadedObj != null)
            {
                mLoungeBg = resObj.loadedObj as Texture;
            }
            // A nonzero id alone marks the slot active, even if its texture failed to load. Slots
            // 0 to 3 follow this pattern for the lounge, info center, laboratory and infirmary, in
            // that order.
            FACILITY_ACTIVE_STATE[0] = 1;
        }
        else
        {
            FACILITY_ACTIVE_STATE[0] = 0;
        }
        resObj.DelObj();

        if (mHomeData.infoCenterBg != 0)
        {
            string infoCenterBgName = GFunction.GetBgPicFileName(mHomeData.infoCenterBg);
            yield return MonoSingleton<RMS>.Inst.LoadEx(infoCenterBgName, resObj, null, null);
            if (resObj.loadedObj != null)
            {
                mInfoCenterBg = resObj.loadedObj as Texture;
            }
            FACILITY_ACTIVE_STATE[1] = 1;
        }
        else
        {
            FACILITY_ACTIVE_STATE[1] = 0;
        }
        resObj.DelObj();

        if (mHomeData.laboratoryBg != 0)
        {
            string laboratoryBgName = GFunction.GetBgPicFileName(mHomeData.laboratoryBg);
            yield return MonoSingleton<RMS>.Inst.LoadEx(laboratoryBgName, resObj, null, null);
            if (resObj.loadedObj != null)
            {
                mLaboratoryBg = resObj.loadedObj as Texture;
            }
            FACILITY_ACTIVE_STATE[2] = 1;
        }
        else
        {
            FACILITY_ACTIVE_STATE[2] = 0;
        }
        resObj.DelObj();

        if (mHomeData.infirmaryBg != 0)
        {
            string infirmaryBgName = GFunction.GetBgPicFileName(mHomeData.infirmaryBg);
            yield return MonoSingleton<RMS>.Inst.LoadEx(infirmaryBgName, resObj, null, null);
            if (resObj.loadedObj != null)
            {
                mInfirmaryBg = resObj.loadedObj as Texture;
            }
            FACILITY_ACTIVE_STATE[3] = 1;
        }
        else
        {
            FACILITY_ACTIVE_STATE[3] = 0;
        }
        resObj.DelObj();

        // Live2D loads only after the last background has loaded and been cleared, and the ResObj
        // reference is dropped after that.
        yield return LoadLive2D(GetActiveScene(), false);
        resObj = null;
        yield return LoadMoraleChar();

        // Slot 4 depends on role level, not on a background. With roleLV 20 and mGuildOpenLv 20
        // the slot opens; with roleLV 19 it stays 0.
        if (GData.mRoleData.roleLV >= GData.mGuildOpenLv)
        {
            GameObjectUtil.SetGobjActive(mLeftMenuHint_4.gameObject, GData.mIsNewApply);
            FACILITY_ACTIVE_STATE[4] = 1;
        }
        else
        {
            FACILITY_ACTIVE_STATE[4] = 0;
        }

        // At most one of these three branches runs. A pending login reward request comes first,
        // then the package reminder flag, then opening the pay bag.
        if (!GData.mIsNovice && !GData.mIsInFirstTime)
        {
            if (!GData.mIsCheckLoginReward)
            {
                GFunction.sendLoginReward();
                // Yielding true waits one frame per pass, so the coroutine stalls until the server
                // wait clears and no two requests are ever in flight together.
                while (GFunction.IsWaitServer())
                {
                    yield return true;
                }
            }
            else if (!GData.PlayerPackageReminder)
            {
                mIsCheckPackage = true;
            }
            else if (GData.mIsShowPayBag && GData.mPlayerLoginInfo.treasureOpen && !GFunction.Is1758MyCard())
            {
                MonoSingleton<UI_PayBag>.Inst.OpenPayBag();
            }
        }

        if (UI_Friend.mIsNeedGetFriendList)
        {
            SendServerGetFriendList();
            while (GFunction.IsWaitServer())
            {
                yield return true;
            }
        }

        // Guild data, server local time and level presents are requested on every entry, each
        // awaited in the same way. The pay bag request follows only outside novice mode.
        SendServerGuildData();
        while (GFunction.IsWaitServer())
        {
            yield return true;
        }

        GFunction.SendGetServerLocalTimeProtocol();
        while (GFunction.IsWaitServer())
        {
            yield return true;
        }

        AskLvPresent();
        while (GFunction.IsWaitServer())
        {
            yield return true;
        }

        if (!GData.mIsNovice)
        {
            AskPayBag();
            while (GFunction.IsWaitServer())
            {
                yield return true;
            }
        }

        yield return UI_Mail.UpdateDataFromServer();

        // When novice flag 0 is already set, teaching completion fires at once. Otherwise it waits
        // for the message box button, whose handler sets the flag first.
        if (UI_NoviceTeaching.CheckFirstTimeTeachStep(217, -1) <= 0)
        {
            if (GFunction.GetNoviceFlagAtIdx(0))
            {
                UI_NoviceTeaching.CheckFirstTimeTeachCompletion(211, new object[0]);
            }
            else if (GFunction.GetHometownIdByStageClear() == 1014)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60064), new UI_MsgBox.MsgBoxEvt((int[] args) =>
                {
                    GFunction.SetNoviceFlagAtIdx(0, true);
                    UI_NoviceTeaching.CheckFirstTimeTeachCompletion(211, new object[0]);
                }), new int[0]);
            }
        }

        // The switch is keyed on GetActiveScene, while the background, character and extra menu
        // setup below uses mNowScene. Scenes that share a left menu differ only by
        // mCurrentSelection, and some also set mCurrentSelection0; RankWar requests pvp class info
        // instead of picking a menu, and MailRoom changes nothing.
        switch (GetActiveScene())
        {
            case EHomeScene.None:
            case EHomeScene.Main:
                mCurrentSelection = -1;
                SetLeftMenuMainDisplay(true, -1);
                break;
            case EHomeScene.RankWar:
                mIsSkipChangeTitle = true;
                sendPvpClassInfo();
                break;
            case EHomeScene.ConquerWar:
                mCurrentSelection = 1;
                mCurrentSelection0 = 1;
                SetLeftMenu1Display(true, -1);
                break;
            case EHomeScene.Laboratory:
                mCurrentSelection = 2;
                SetLeftMenu0Display(true, -1);
                break;
            case EHomeScene.Morale:
                mCurrentSelection = 0;
                mCurrentSelection0 = 4;
                SetLeftMenu1Display(true, -1);
                break;
            case EHomeScene.Lounge:
                mCurrentSelection = 0;
                SetLeftMenu0Display(true, -1);
                break;
            case EHomeScene.InfoCenter:
                mCurrentSelection = 1;
                SetLeftMenu0Display(true, -1);
                break;
            case EHomeScene.Infirmary:
                mCurrentSelection = 3;
                SetLeftMenu0Display(true, -1);
                MonoSingleton<UI_Infirmary>.Inst.OpenInfirmary();
                break;
            case EHomeScene.BountyMission:
                mCurrentSelection = 1;
                mCurrentSelection0 = 3;
                SetLeftMenu1Display(true, -1);
                break;
            case EHomeScene.MailRoom:
                break;
            case EHomeScene.ExploreTeam:
                mCurrentSelection = 1;
                SetLeftMenu0Display(true, -1);
                break;
        }

        // These refreshes run only after every server reply above has arrived, so they read the
        // updated data.
        UpdateHint();
        UpdateMsgNum();
        UpdateFirstWeekBonus();
        UpdateEventEntry();
        UpdateFirstCharge();
        UpdatePayBagUI(GFunction.ChkIsPayBagStart());
        SetupBanner();
        UpdateMoraleInfo();
        UpdateMoraleCount();
        SetHomeBg(mNowScene);
        SetLive2DChar(mNowScene);
        SetExtraMenuDisplay(mNowScene);
        GFunction.CheckInfirmaryState();
        ChkSearchState();
        mInitailized = true;
        QuickLoadingEff.LoadingEnd();
    }
}
