/*
 * Drives the friend screen's pages. ShowUI reads mPage and then does one of three things: slides
 * the main panel out, asks the server for a list, or opens a page at once. Each Open method clears
 * the current rows, unlocks the bottom bar and shows or hides panels and buttons. It then fills
 * rows through GetFriendList or SetNpc, enables its buttons by whether any rows exist, and slides
 * the list in. Server requests wait for a reply, then build rows from the matching template.
 * DoSetFriendBoxData copies data from mFriendDataList into mFriendObjList rows by index.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public partial class UI_Friend : UISingleton<UI_Friend>
{
    void DoSetFriendBoxData(byte kind)
    {
        // Rows and data are paired by index, so mFriendDataList must hold at least as many entries
        // as mFriendObjList.
        for(int i = 0; i < mFriendObjList.Count ; i++)
        {
            // The stat column defaults to the leader level; a level 35 leader gives "LV35". The
            // four sort kinds below replace it with the bare stat number, and any other kind keeps
            // the level text.
            string mText = "LV" + mFriendDataList[i].friendLeaderLv.ToString();
            switch ((EFriendSortType)kind)
            {
                case EFriendSortType.ATK:
                    mText = mFriendDataList[i].friendLeaderAtk.ToString();
                    break;
                case EFriendSortType.DEF:
                    mText = mFriendDataList[i].friendLeaderDef.ToString();
                    break;     
                case EFriendSortType.HEAL:
                    mText = mFriendDataList[i].friendLeaderHeaf.ToString();
                    break;
                case EFriendSortType.HP:
                    mText = mFriendDataList[i].friendLeaderHp.ToString();
                    break;
            }

            mFriendObjList[i].SetFriendId(mFriendDataList[i].friendId);
            mFriendObjList[i].SetFriendData(mPage, mFriendDataList[i].friendName, mFriendDataList[i].friendLv, mFriendDataList[i].friendMessage, mFriendDataList[i].lastOnline, mText, mFriendDataList[i].friendLeaderId, mFriendDataList[i].isOpenSkill);
            mFriendObjList[i].SetFriendIcon(mFriendDataList[i].friendLeaderId);
            // The friend-point flag is stored as a number, and only the value 1 counts as true.
            mFriendObjList[i].SetType(mPage, mFriendDataList[i].friendType, false, mFriendDataList[i].isGetFriendPoint == 1);
            // The second flag is true only on the friend list and partner pages.
            mFriendObjList[i].SwitchShowType(FriendItem.EFriendShowType.TypeA,mPage == EFriendPage.FRIEND_LIST || mPage == EFriendPage.SET_PARTNER);

            if (mPage == EFriendPage.SET_PARTNER)
            {
                // mSetRangeValue is overwritten for each row, so after the loop it holds the last
                // row's value.
                mSetRangeValue = GetRangeValue(mFriendDataList[i]);
                mFriendObjList[i].SetRange(mPage, ChkFriendRange(mFriendDataList[i]), mSetRangeValue);
            }
        }
    }

    protected override void OnLoadComplete()
    {
        // Fresh empty lists replace any earlier ones before the parts are looked up, so later
        // methods find allocated lists.
        mFriendDataList = new List<TFriendData>();
        mFriendObjList = new List<FriendItem>();
        mTempSortList = new List<TFriendData>();
        mSortStrList = new List<string>();
        FindParts();
    }

    // Shows or hides the screen.
    private void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    //檢查好友數量
    void UpdateChkFriendCount()
    {
        // The cap is fixed at 100 in the label, so 7 pending requests show as "7/100".
        mFriendCountLabel.text = mFriendCount + "/" + 100;                  //目前好友人數
    }

    /// <summary>
    /// 好友列表已完成
    /// </summary>
    void UpdateList()
    {
        // The list slides out and is built again, sorted.
        MoveTweenOut(mListObj.transform, OnTweenFriendToListDone);
    }

    /// <summary>
    /// 打開好友列表
    /// </summary>
    void OpenFriendList()
    {
        // Old rows are cleared before the rebuild so rows from a previous page don't remain.
        ClearFriendList();
        MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
        GameObjectUtil.SetGobjActive(mFriendUI, false);
        GameObjectUtil.SetGobjActive(mAllRefuseBtn.gameObject, false);
        GameObjectUtil.SetGobjActive(mFriendList, true);
        GameObjectUtil.SetGobjActive(mSortBtn.gameObject, true);
        GameObjectUtil.SetGobjActive(mSwitchBtn.gameObject, true);
        // The count comes from the cached global friend data, not from the rows built below.
        mFriendCount = GData.mFriendDataList.Count;
        UpdateFriendCount();
        GetFriendList(mFriendSample);

        // Sort and switch are enabled when rows exist. With no rows, switch is disabled, but sort
        // is disabled only if the cached friend data is also empty; otherwise sort keeps its
        // earlier state.
        if (mFriendObjList.Count > 0)
        {
            mSortL.color = OPEN_COLOR;
            mSwitchBtnLabel.color = OPEN_COLOR;
            mSortBtn.isEnabled = true;
            mSwitchBtn.isEnabled = true;
        }
        else
        {
            mSwitchBtnLabel.color = CLOSE_COLOR;
            mSwitchBtn.isEnabled = false;
            if (GData.mFriendDataList.Count == 0)
            {
                mSortL.color = CLOSE_COLOR;
                mSortBtn.isEnabled = false;
            }
        }

        // The list slides in last, after its rows and buttons are set.
        MoveTweenEnter(mListObj.transform, OnScrollToUpDone);
    }

    /// <summary>
    /// 打開好友審核
    /// </summary>
    void OpenFriendCheck()
    {
        ClearFriendList();
        MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
        GameObjectUtil.SetGobjActive(mFriendUI, false);
        // On this page the sort and switch buttons give way to the refuse-all button.
        GameObjectUtil.SetGobjActive(mSortBtn.gameObject, false);
        GameObjectUtil.SetGobjActive(mSwitchBtn.gameObject, false);
        GameObjectUtil.SetGobjActive(mFriendList, true);
        GameObjectUtil.SetGobjActive(mAllRefuseBtn.gameObject, true);
        mFriendCount = GData.mChkFriendDataList.Count;
        UpdateChkFriendCount();
        GetFriendList(mFriendCheckSample);
        UpdateUnreadInviteCount();

        // Refuse-all is enabled only when there is at least one pending row.
        if (mFriendObjList.Count > 0)
        {
            mBtnLabel.color = OPEN_COLOR;
            mAllRefuseBtn.isEnabled = true;
        }
        else
        {
            mBtnLabel.color = CLOSE_COLOR;
            mAllRefuseBtn.isEnabled = false;
        }

        MoveTweenEnter(mListObj.transform, OnScrollToDownDone);
    }

    //開啟輔助人管理於NPC
    void OpenSetPantner()
    {
        ClearFriendList();
        MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
        GameObjectUtil.SetGobjActive(mFriendUI, false);
        GameObjectUtil.SetGobjActive(mAllRefuseBtn.gameObject, false);
        GameObjectUtil.SetGobjActive(mFriendList, true);
        GameObjectUtil.SetGobjActive(mSortBtn.gameObject, true);
        GameObjectUtil.SetGobjActive(mSwitchBtn.gameObject, true);
        // This page shows no count text.
        mFriendCountLabel.text = string.Empty;
        mFriendCount = GData.mParnterDataList.Count;

        // Stages with their own partner get NPC rows from SetNpc instead of rows built from the
        // friend template.
        if (ChkStageHasParPartner())
        {
            SetNpc();
        }
        else
        {
            GetFriendList(mFriendSample);
        }

        if (mFriendObjList.Count > 0)
        {
            mSortL.color = OPEN_COLOR;
            mSwitchBtnLabel.color = OPEN_COLOR;
            mSortBtn.isEnabled = true;
            mSwitchBtn.isEnabled = true;
        }
        else
        {
            mSwitchBtnLabel.color = CLOSE_COLOR;
            mSwitchBtn.isEnabled = false;
            // Same button rule as the friend list, but sort depends on the cached partner data.
            if (GData.mParnterDataList.Count == 0)
            {
                mSortL.color = CLOSE_COLOR;
                mSortBtn.isEnabled = false;
            }
        }

        MoveTweenEnter(mListObj.transform, OnScrollToEndDone);
    }

    //打開前往搜尋
    void OpenFriendSearch()
    {
        MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
        GameObjectUtil.SetGobjActive(mFriendUI, false);
        GameObjectUtil.SetGobjActive(mFriendSearch, true);
        // The search box is emptied each time the page opens.
        mInputSearchID.value = string.Empty;
        
        // The player's own ID is built from the player ID and server group, then reformatted for
        // display.
        string mId = GFunction.GetLongId(GData.mPlayerLoginInfo.playerID, (uint)GData.mPlayerLoginInfo.serverGroupID);
        mId = GFunction.SwitchLongIdFormat(mId);
        mSelfIdLabel.text=mId;
    }

    /// <summary>
    /// 回到好友主畫面
    /// </summary>
    void BackFriendUI()
    {
        GameObjectUtil.SetGobjActive(mFriendList, false);
        GameObjectUtil.SetGobjActive(mFriendSearch, false);
        GameObjectUtil.SetGobjActive(mRemoveCheck, false);
        GameObjectUtil.SetGobjActive(mFriendMessage, false);
        // The flag and page must be set before ShowUI, which reads both. Page FRIEND with the flag
        // set makes it change the title and show the main panel again.
        mIsNeedChangeTitle = true;
        mPage = EFriendPage.FRIEND;
        ClearFriendList();
        ShowUI();
    }

    /// <summary>
    /// 發送要好友列表
    /// </summary>
    void SendServerGetFriendList()
    {
        PacketData data = new PacketData();
        // Requests are sent as a main and sub code pair, and the reply to (15, 6) triggers the row
        // build.
        data.SendMsg(15, 6);//刷新自己資料
        GData.mSODSocket.StartWaitServer(15, 6, data, () =>
        {
            // The reply only builds rows from the template; it doesn't run OpenFriendList.
            GetFriendList(mFriendSample);
        });
    }

    /// <summary>
    /// 發送要好友已申請列表
    /// </summary>
    void SendServerGetFriendCheckList()
    {
        PacketData data = new PacketData();
        data.SendMsg(15, 8);//刷新自己資料
        GData.mSODSocket.StartWaitServer(15, 8, data, () =>
        {
            // Pending requests are built from the check template, not the friend one.
            GetFriendList(mFriendCheckSample);
        });
    }

    void SendServerGetParnterList()
    {
        PacketData data = new PacketData();
        data.SendMsg(15, 13);
        GData.mSODSocket.StartWaitServer(15, 13, data,() =>
        {
            // The partner reply builds rows from the friend template.
            GetFriendList(mFriendSample);
        });
    }

    void ShowUI()
    {
        // Any page other than the enum's zero value locks the bottom bar, but only when that bar
        // exists and is visible.
        if (mPage != 0)
        {
            if (UISingleton<UI_MainBottom>.ExistAndVisible)
            {
                MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
            }
        }

        // The movement flag and max count are reset on every page change.
        mIsListMoving = false;
        mFriendMaxCount = 0;
        GameObjectUtil.SetGobjActive(mAddfriendcount, mPage == EFriendPage.FRIEND_LIST);

        switch (mPage)
        {
            case EFriendPage.FRIEND_LIST:
                if (mIsNeedChangeTitle)
                {
                    // When the title needs changing, the main panel slides out first; the list is
                    // asked for and opened after it.
                    MoveTweenOut(mFriendUI.transform, OnGetFriendListTweenDone);
                }
                else
                {
                    // The title and back action are set only when no caller callback is
                    // registered; back goes through BackFriendUI.
                    if (mFriendCallBack == null)
                    {
                        MonoSingleton<UI_MainBottom>.Inst.changePageTitleNoEff(GFunction.GetCommStr(50022));
                        MonoSingleton<UI_MainBottom>.Inst.SetChangePageBackFunc(() =>
                        {
                            BackFriendUI();
                        });
                    }

                    // mIsNeedGetFriendList chooses a server fetch over opening from the cached
                    // data.
                    if (mIsNeedGetFriendList)
                    {
                        SendServerGetFriendList();
                    }
                    else
                    {
                        OpenFriendList();
                    }
                }
                break;
            case EFriendPage.FRIEND:
                mFriendCount = 0;
                mGuestCount = 0;
                UpdateUnreadInviteCount();
                // The panel is snapped to x 0, undoing a slide-out left by another page.
                TransformUtil.SetLocalPositionX(mFriendUI.transform, 0);
                if (mIsNeedChangeTitle)
                {
                    // The first callback shows the panel; the second slides it out and then closes
                    // the page.
                    MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(30006), true, () =>
                    {
                        OnFriendListShowUI();
                    }, () =>
                    {
                        MoveTweenOut(mFriendUI.transform, () =>
                        {
                            OnFriendListClosePage();
                        });
                    });
                }
                else
                {
                    mFriendUI.SetActive(true);
                    // Skipping the title change resets the flag, so the next visit changes the
                    // title again.
                    mIsNeedChangeTitle = true;
                }
                break;
            case EFriendPage.ADD_PARNTER:
                if (UISingleton<UI_MainBottom>.ExistAndVisible)
                {
                    MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
                }
                // The mask shows only when mIsShowMask is set.
                GameObjectUtil.SetGobjActive(mMask, mIsShowMask);

                TFriendData mData = GFunction.GetParnterDataFromId(mAddFriendId);
                // A friendId of 0 means no cached partner entry. In that case the player's data is
                // requested from the server by ID, with no callback here.
                if (mData.friendId != 0)
                {
                    OpenFriendMessage(EFriendPage.FRIEND_ADD, mData);
                }
                else
                {
                    PacketData mSendData = new PacketData();
                    mSendData.Push(mAddFriendId);
                    mSendData.SendMsg(15, 7);//刷新查看別人資料
                    GData.mSODSocket.StartWaitServer(15, 7);
                }
                break;
            case EFriendPage.FRIEND_CHECK:
                MoveTweenOut(mFriendUI.transform, OnOpenFriendCheckTweenDone);
                break;
            case EFriendPage.FRIEND_SERACH:
                MoveTweenOut(mFriendUI.transform, () =>
                {
                    // After the slide-out, the title changes with one callback that opens the
                    // search page and one that returns to friend management.
                    MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50021), true, BtnClickCB_OpenFriendSearch, BtnClickCB_ToFriendManageWin);
                });
                break;
            case EFriendPage.SET_PARTNER:
                if (mIsNeedChangeTitle)
                {
                    MoveTweenOut(mFriendUI.transform, OnGetParnterListTweenDone);
                }
                else if (ChkStageHasParPartner())
                {
                    OpenSetPantner();
                }
                else if (mIsNeesGetPantnerList)
                {
                    SendServerGetParnterList();
                }
                else
                {
                    OpenSetPantner();
                }
                break;
            // These pages need no action here.
            case EFriendPage.FRIEND_MESSAGE:
                break;
            case EFriendPage.FRIEND_ADD:
                break;
            case EFriendPage.FRIEND_REMOVE:
                break;
            case EFriendPage.FRIEND_REFUSE:
                break;
        }
    }
}
