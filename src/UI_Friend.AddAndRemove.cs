/*
 * Runs the friend screen's pop-ups and list helpers. OpenFriendMessage and RemoveFriend show a box
 * that grows from zero scale and fill a preview card kept for reuse. They also bind the box's two
 * buttons to handlers that send commands 15/3, 15/4 or 15/5 and wait for the reply. Other helpers
 * slide the list in or out and map a clicked row back to its friend data. The rest clear the list,
 * check the filter buttons, build the sort label and pass a chosen partner to the explore setting
 * screen once the list has slid away.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class UI_Friend : UISingleton<UI_Friend>
{
    /// <summary>
    /// Shows the message box with the friend's display id and a preview card. The card is built
    /// from mFriendSample on the first call only and kept in mSearchFriendObj, so later calls just
    /// refill it. aPage picks the buttons: FRIEND_MESSAGE offers removal (OnMessageOk) and
    /// FRIEND_ADD offers adding (OnAddOk). Any other page keeps whatever buttons were set before.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void OpenFriendMessage(EFriendPage aPage, TFriendData fData)
    {
        GameObject tObj = default;
        Vector4 tRegion = default;
        string tFriendIdStr = default;

        // The display id is made from the friend's id and the login server group, then
        // reformatted; RemoveFriend builds it the same way.
        tFriendIdStr = GFunction.GetLongId(fData.friendId, (uint)GData.mPlayerLoginInfo.serverGroupID);
        tFriendIdStr = GFunction.SwitchLongIdFormat(tFriendIdStr);
        // Scale is zeroed before the box is shown so that OpenBoxTween grows it from nothing to
        // full size.
        mFriendMessage.transform.localScale = Vector2.zero;
        GameObjectUtil.SetGobjActive(mFriendMessage, true);
        // This checks the current page (mPage), not aPage: on the add-partner page the box panel
        // takes the stored sort order and depth.
        if (mPage == EFriendPage.ADD_PARNTER)
        {
            mFriendMessagePanel.sortingOrder = mSetMessageSortOrder;
            mFriendMessagePanel.depth = mSetMessageDepth;
        }
        OpenBoxTween(mFriendMessage);
        mFriendIdLabel.text = FRIEND_ID_STR + tFriendIdStr;

        if (mSearchFriendObj != null)
        {
            tObj = mSearchFriendObj.friendObj;
        }
        else
        {
            tObj = CreateObject(mFriendSample, mFriendMessageParent);
            var tTrans = tObj.transform;
            // The new card is shifted 20 left and 40 down from the sample's own local position,
            // once, when it is created.
            tTrans.localPosition = new Vector2(tTrans.localPosition.x - 20.0f, tTrans.localPosition.y - 40.0f);
            mSearchFriendObj = new FriendItem(aPage, tObj);
        }

        mSearchFriendObj.SetFriendId(fData.friendId);
        mSearchFriendObj.SetFriendData(aPage, fData.friendName, fData.friendLv, fData.friendMessage, fData.lastOnline, LV_STR + fData.friendLeaderLv.ToString(), fData.friendLeaderId, fData.isOpenSkill);
        mSearchFriendObj.SetFriendIcon(fData.friendLeaderId);
        mSearchFriendObj.SetDepth(25);
        mSearchFriendObj.SetCollider(false);
        mSearchFriendObj.SwitchShowType(FriendItem.EFriendShowType.TypeA, true);
        mSearchFriendObj.SetType(EFriendPage.FRIEND_MESSAGE, 2, false, false);
        // The card's label panel sits one step above the box panel in both sorting order and
        // depth, so its text draws over the box.
        mSearchFriendObj.labelPanel.sortingOrder = mFriendMessagePanel.sortingOrder + 1;
        mSearchFriendObj.labelPanel.depth = mFriendMessagePanel.depth + 1;
        // Vector4 is a struct, so the clip region is copied, its width (z) set to 445 and the copy
        // assigned back; x, y and height are kept.
        tRegion = mSearchFriendObj.labelPanel.baseClipRegion;
        tRegion.z = 445.0f;
        mSearchFriendObj.labelPanel.baseClipRegion = tRegion;

        if (aPage == EFriendPage.FRIEND_MESSAGE) SetMessageBtn(GFunction.GetCommStr(50019), GFunction.GetCommStr(50018), OnMessageCancel, OnMessageOk);
        else if (aPage == EFriendPage.FRIEND_ADD) SetMessageBtn(GFunction.GetCommStr(50017), GFunction.GetCommStr(50016), OnAddCancel, OnAddOk);
    }

    /// <summary>
    /// Turns the display id back into the short id and sends it as command 15/3, then starts
    /// waiting for the server on the same pair.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void AddFriend(string friendIdStr)
    {
        uint tShortId = default;
        PacketData pCmd = default;

        tShortId = GFunction.GetShortId(friendIdStr);
        pCmd = new PacketData();
        pCmd.Push(tShortId);
        pCmd.SendMsg(15, 3, false);
        GData.mSODSocket.StartWaitServer(15, 3);
    }

    /// <summary>
    /// Opens the remove box the same way, with its own cached card in mRemoveFriendObj.
    /// FRIEND_REMOVE and FRIEND_REFUSE each set a message built from the friend's name and the
    /// matching confirm handler. OnMessageOk reaches here with FRIEND_REMOVE, so removal takes a
    /// second confirmation.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void RemoveFriend(EFriendPage aPage, TFriendData fData)
    {
        string tFriendIdStr = default;
        GameObject tObj = default;
        Vector4 tRegion = default;

        tFriendIdStr = GFunction.GetLongId(fData.friendId, (uint)GData.mPlayerLoginInfo.serverGroupID);
        tFriendIdStr = GFunction.SwitchLongIdFormat(tFriendIdStr);
        mRemoveCheck.transform.localScale = Vector2.zero;
        GameObjectUtil.SetGobjActive(mRemoveCheck, true);
        OpenBoxTween(mRemoveCheck);
        mFriendIdLabel.text = FRIEND_ID_STR + tFriendIdStr;

        if (mRemoveFriendObj != null)
        {
            tObj = mRemoveFriendObj.friendObj;
        }
        else
        {
            tObj = CreateObject(mFriendSample, mRemoveCheckParent);
            var tTrans = tObj.transform;
            // Unlike the message card, this card is moved 50 up from the sample's position.
            tTrans.localPosition = new Vector2(tTrans.localPosition.x, tTrans.localPosition.y + 50.0f);
            mRemoveFriendObj = new FriendItem(aPage, tObj);
        }

        mRemoveFriendObj.SetFriendId(fData.friendId);
        mRemoveFriendObj.SetFriendData(mPage, fData.friendName, fData.friendLv, fData.friendMessage, fData.lastOnline, LV_STR + fData.friendLeaderLv.ToString(), fData.friendLeaderId, fData.isOpenSkill);
        mRemoveFriendObj.SetFriendIcon(fData.friendLeaderId);
        mRemoveFriendObj.SetDepth(25);
        mRemoveFriendObj.SetCollider(false);
        mRemoveFriendObj.SetType(EFriendPage.FRIEND_MESSAGE, 2, false, false);
        mRemoveFriendObj.SwitchShowType(FriendItem.EFriendShowType.TypeA, true);
        // Layered one step above mFriendRemovePanel, as the message card is above the message
        // panel.
        mRemoveFriendObj.labelPanel.sortingOrder = mFriendRemovePanel.sortingOrder + 1;
        mRemoveFriendObj.labelPanel.depth = mFriendRemovePanel.depth + 1;
        tRegion = mRemoveFriendObj.labelPanel.baseClipRegion;
        tRegion.z = 445.0f;
        mRemoveFriendObj.labelPanel.baseClipRegion = tRegion;

        if (aPage == EFriendPage.FRIEND_REMOVE)
        {
            mRemoveMessageLabel.text = string.Format(GFunction.GetCommStr(50025), fData.friendName);
            SetRemoveBtn(GFunction.GetCommStr(50017), GFunction.GetCommStr(50027), OnRemoveCancel, OnRemoveOk);
        }
        else if (aPage == EFriendPage.FRIEND_REFUSE)
        {
            mRemoveMessageLabel.text = string.Format(GFunction.GetCommStr(50023), fData.friendName);
            SetRemoveBtn(GFunction.GetCommStr(50017), GFunction.GetCommStr(50026), OnRefuseCancel, OnRefuseOk);
        }
    }

    /// <summary>
    /// Stores the labels and callbacks for the message box buttons; a null callback replaces the
    /// one stored before.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetMessageBtn(string canelBtnNameStr, string okBtnNameStr, SimpleCallback canelEvt = null, SimpleCallback okEvt = null)
    {
        mMessageBtn1L.text = canelBtnNameStr;
        mMessageBtn2L.text = okBtnNameStr;
        mFriendMsgBtn1EvtCallBack = canelEvt;
        mFriendMsgBtn2EvtCallBack = okEvt;
    }

    /// <summary>
    /// The remove box's counterpart of SetMessageBtn, with its own labels and callback fields.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetRemoveBtn(string canelBtnNameStr, string okBtnNameStr, SimpleCallback canelEvt = null, SimpleCallback okEvt = null)
    {
        mRemoveBtn1L.text = canelBtnNameStr;
        mRemoveBtn2L.text = okBtnNameStr;
        mFriendRemoveBtn1EvtCallBack = canelEvt;
        mFriendRemoveBtn2EvtCallBack = okEvt;
    }

    /// <summary>
    /// Grows the object linearly to scale 1 over 0.1 seconds; callers zero its scale first.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void OpenBoxTween(GameObject openObj)
    {
        DOTweentUtil.LocalSize(openObj.transform, 1.0f, 0.1f, Ease.Linear);
    }

    /// <summary>
    /// On any other page the box shrinks linearly to zero over 0.1 seconds and OnFriendPopupClosed
    /// runs when the tween ends.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void CloseBoxTween(GameObject closeObj)
    {
        // On the add-partner page the box is not scaled down and OnFriendPopupClosed is not called;
        // the stored callback takes over closing instead.
        if (mPage == EFriendPage.ADD_PARNTER)
            mFriendMsgCallBack();
        else
            DOTweentUtil.LocalSize(closeObj.transform, 0.0f, 0.1f, Ease.Linear, OnFriendPopupClosed);
    }

    /// <summary>
    /// Slides the panel to x = 0, keeping its y, with an OutQuad ease. The moving flag is set and
    /// the scroll view is disabled so the list cannot be dragged mid-slide. Neither is undone here;
    /// the callback or other code has to restore them.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void MoveTweenEnter(Transform aPanelObj, TweenCallback callbackFunc = null)
    {
        mIsListMoving = true;
        mScrollView.enabled = false;
        DOTweentUtil.LocalMove(aPanelObj, new Vector3(0.0f, aPanelObj.localPosition.y), LIST_TWEEN_SPEED, Ease.OutQuad, callbackFunc);
    }

    /// <summary>
    /// Same as MoveTweenEnter, but the target x is LIST_TWEEN_OUT_POSITION_X, which moves the list
    /// out of view.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void MoveTweenOut(Transform aPanelObj, TweenCallback callbackFunc = null)
    {
        mIsListMoving = true;
        mScrollView.enabled = false;
        DOTweentUtil.LocalMove(aPanelObj, new Vector3(LIST_TWEEN_OUT_POSITION_X, aPanelObj.localPosition.y), LIST_TWEEN_SPEED, Ease.OutQuad, callbackFunc);
    }

    /// <summary>
    /// Maps a clicked row object or its card object to a friend id, then that id to its entry in
    /// mFriendDataList. Both loops run to the end, so if there are several matches the last one
    /// wins. With no matching object the id stays 0, and the result is default unless an entry has
    /// id 0.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private TFriendData FindFriendDataForList(GameObject targetObj)
    {
        uint tFriendId = 0;
        TFriendData tFdata = default;
        int i = 0, j = 0;

        // 查找朋友位于顺位的UID
        for (i = 0; i < mFriendObjList.Count; i++)
        {
            if (mFriendObjList[i].friendObj == targetObj || mFriendObjList[i].friendCardObj == targetObj)
            {
                tFriendId = mFriendObjList[i].friendId;
            }
        }

        // 透过KEY反查朋友资料
        for (j = 0; j < mFriendDataList.Count; j++)
        {
            if (tFriendId == mFriendDataList[j].friendId)
            {
                tFdata = mFriendDataList[j];
            }
        }

        return tFdata;
    }

    /// <summary>
    /// Destroys the row GameObject of each entry with friend id fId and drops it from
    /// mFriendObjList; mFriendDataList is left as it is.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void RemoveFriendObj(uint fId)
    {
        int i;
        for (i = 0; i < mFriendObjList.Count; i++)
        {
            if (mFriendObjList[i].friendId != fId)
                continue;

            Object.Destroy(mFriendObjList[i].friendObj);
            mFriendObjList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Destroys each row GameObject but keeps the entries; ClearFriendList empties the list
    /// afterwards.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void RemoveFriendObjList()
    {
        int i;
        for (i = 0; i < mFriendObjList.Count; i++)
        {
            Object.Destroy(mFriendObjList[i].friendObj);
        }
    }

    /// <summary>
    /// Puts the list back at its starting y with a zero clip offset, and resets the index, spacing,
    /// count and search target.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void ClearFriendList()
    {
        mListObj.transform.localPosition = new Vector2(0, LIST_ORI_POSITION_Y);
        mFriendPanel.clipOffset = new Vector2(0, 0);
        mFriendidx = 0;
        mMoveSpacing = BOX_SPACING;
        mFriendCount = 0;

        // 搜寻目标暫存清空
        mTempObj = null;
        mFriendCount = 0;

        // 朋友列表清空
        RemoveFriendObjList();
        mFriendDataList.Clear();
        mFriendObjList.Clear();
    }

    /// <summary>
    /// Returns false as soon as a filter widget has alpha exactly 1.0, and true otherwise. An empty
    /// mFilterUI also gives true.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private bool ChkFilterBtnIsAllClose()
    {
        bool aReturnB = default;
        int i = default;

        aReturnB = true;

        for (i = 0; i < mFilterUI.Length; i++)
        {
            if (mFilterUI[i].alpha != 1.0f)
            {
                continue;
            }

            aReturnB = false;
            break;
        }

        return aReturnB;
    }

    /// <summary>
    /// Coroutine: mIsListSpacingTime stays set for GET_FRIENDCHECK_SPACING_TIME seconds, then
    /// SetActive(false) runs and the flag is cleared.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private IEnumerator WaitListSpacingTime()
    {
        yield return SpecialTools.GetWaitForSeconds(GET_FRIENDCHECK_SPACING_TIME);
        SetActive(false);
        mIsListSpacingTime = false;
    }

    /// <summary>
    /// Must run before GetSortStr, which reads mFriendSortData.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void GetSort()
    {
        // 取得排序状态资料
        mFriendSortData = UI_FilterSortCommon.GetSortData(ESortPage.Friend);
    }

    /// <summary>
    /// Kind 1 returns common string 120001 alone, and kind 0 or any kind above 12 returns empty.
    /// For kinds 2 to 12, string 120101 (SortHS true) or 120102 is appended to the kind's string,
    /// and only the text before the first '(' is kept. For example, kind 5 with SortHS joins 120005
    /// and 120101 and cuts at '('. If there is no '(', the whole joined text comes back.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private string GetSortStr()
    {
        ushort tKind;
        bool bHs;
        string[] tSortName;

        tKind = mFriendSortData.SortKind;
        bHs = mFriendSortData.SortHS;
        tSortName = null;

        // 排序状态判定
        if (tKind < 2 || tKind > 12)
        {
            if (tKind == 1)
            {
                return GFunction.GetCommStr(120000 + tKind);
            }

            return string.Empty;
        }

        if (bHs)
        {
            tSortName = (GFunction.GetCommStr(120000 + tKind) + GFunction.GetCommStr(120101))
                .Split('(');
        }
        else
        {
            tSortName = (GFunction.GetCommStr(120000 + tKind) + GFunction.GetCommStr(120102))
                .Split('(');
        }

        return tSortName[0];
    }

    /// <summary>
    /// The setting screen opens only in the slide-out tween's completion callback, using the
    /// captured friendId and cardId.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void OpenExploreSetting(uint friendId, ushort cardId)
    {
        MoveTweenOut(mListObj.transform, () => { ShowExploreSetting(friendId, cardId); });
    }

    /// <summary>
    /// Hands the chosen partner to the setting screen of the battle this page was opened for.
    /// </summary>
    private void ShowExploreSetting(uint friendId, ushort cardId)
    {
        // A connect battle takes priority over a defend battle if both flags are set; only the
        // connect path passes the room fields.
        if (mIsConnectBattle)
            MonoSingleton<UI_ExploreSetting>.Inst.OpenConnectBattleSetting(mIsRoomMaster, friendId, cardId, mStageId, mRoomSN, mLvLimit, mRoomMsg, mRoomPw);
        else if (mIsDefendBattle)
            MonoSingleton<UI_ExploreSetting>.Inst.OpenDefendBattleSetting(mStageId, friendId, cardId);
        else
            // The set-up is a page of its own, as the tutorial's (OpenExploreSettingView and
            // CloseExploreSettingView): the change of page runs this page's leave callback, which closes it.
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.EXPLORE_INFO, () => MonoSingleton<UI_ExploreSetting>.Inst.OpenExploreSetting(mStageId, friendId, cardId),
                () => MonoSingleton<UI_ExploreSetting>.Inst.CloseExploreSetting(), mStageName);
    }

    // The buttons of the message box (a friend's card, or a searched player to add) and of the
    // remove box (removing a friend, refusing a request); each runs once the box has closed.
    private void OnMessageCancel()
    {
    }

    /// <summary>
    /// Looks the friend up again by the card's id and opens the remove box in FRIEND_REMOVE mode.
    /// </summary>
    private void OnMessageOk()
    {
        RemoveFriend(EFriendPage.FRIEND_REMOVE, GFunction.GetFriendDataFromId(mSearchFriendObj.friendId));
    }

    /// <summary>
    /// On the add-partner page, cancelling closes and destroys the whole friend UI; on other pages
    /// it does nothing more.
    /// </summary>
    private void OnAddCancel()
    {
        if (mPage == EFriendPage.ADD_PARNTER)
        {
            UISingleton<UI_Friend>.CloseAndDestroy();
        }
    }

    /// <summary>
    /// Rebuilds the display id from the stored short id; AddFriend then turns it back into the
    /// short id.
    /// </summary>
    private void OnAddOk()
    {
        AddFriend(GFunction.GetLongId(mSearchFriendObj.friendId, (uint)GData.mPlayerLoginInfo.serverGroupID));
    }

    /// <summary>
    /// Cancelling a remove or a refusal has no work of its own beyond the box closing.
    /// </summary>
    private void OnRemoveCancel()
    {
    }

    private void OnRemoveOk()
    {
        // Answered by 15/5, which drops the friend and reloads the list.
        PacketData packetData = new PacketData();
        // Only the friend id of the card last shown in the remove box is sent.
        packetData.Push(mRemoveFriendObj.friendId);
        packetData.SendMsg(15, 5);
        GData.mSODSocket.StartWaitServer(15, 5);
    }

    private void OnRefuseCancel()
    {
    }

    private void OnRefuseOk()
    {
        // The answer to a request as B_Agree sends it, with answer 0 for a refusal.
        PacketData packetData = new PacketData();
        packetData.Push((byte)0);
        packetData.Push(mRemoveFriendObj.friendId);
        packetData.SendMsg(15, 4);
        GData.mSODSocket.StartWaitServer(15, 4);
    }
}
