/*
 * Opens the friends window and fills it from server packets. Each opener stores its page and
 * context in fields, then calls Show(true). OnShow hides every sub-panel, re-sorts on the list and
 * partner pages, and calls ShowUI. The packet handlers read friend records in a fixed field order
 * into TFriendData and fill GData lists. They then either open the list or set the page title with
 * open and back callbacks. B_SelectFilter treats alpha 1 as on and 0.1 as off, and slot 0 is the
 * "all" button.
 */
using UnityEngine;

public partial class UI_Friend : UISingleton<UI_Friend>
{
    // 친구 목록 필터
    void B_SelectFilter(GameObject aBtn)
    {
		if(mSortObj.activeSelf == false)									// 차후 클릭시 소트 화면이 닫혀 있을 리 없음
			return;

        int btnNum;
        // The button's GameObject name is its index into mFilterUI. A button named "2" toggles
        // mFilterUI[2], and a name that is not a number is ignored.
        if (!int.TryParse(aBtn.name, out btnNum))
            return;

        // Any index above 0 toggles one filter, while 0 turns every filter on.
        if (btnNum > 0)
        {
            // 이미 알파가 1일 경우에는 0.1로 조정하여, 선택 해지 처리
            if (mFilterUI[btnNum].alpha == 1f)
            {
                mFilterUI[btnNum].alpha = 0.1f;
            }
            else
            {
                mFilterUI[btnNum].alpha = 1f;
            }

            // 나머지 필터가 모두 켜져 있을 때만 전체 버튼을 켬
            for (int i = 1; i < mFilterUI.Length; i++)
            {
                if (mFilterUI[i].alpha < 1f)
                {
                    mFilterUI[0].alpha = 0.1f;
                    break;
                }
                mFilterUI[0].alpha = 1f;
            }
        }
        else
        {
            // 모두 켬
            for (int i = 0; i < mFilterUI.Length; i++)
            {
                mFilterUI[i].alpha = 1f;
            }
        }

        // 모든 필터가 꺼져 있을 경우에는, 누른 버튼을 다시 켬
        if (ChkFilterBtnIsAllClose())
        {
            mFilterUI[btnNum].alpha = 1f;
        }
    }

    /// <summary>
    /// Runs when the window is shown or hidden. All work happens only on show.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            if (MonoSingleton<UI_MainBottom>.IsExist)
                MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);

            mIsListMoving = false;

            // Every sub-panel starts hidden, so only what ShowUI enables for mPage is visible.
            GameObjectUtil.SetGobjActive(mSortObj, false);
            GameObjectUtil.SetGobjActive(mFriendUI, false);
            GameObjectUtil.SetGobjActive(mFriendList, false);
            GameObjectUtil.SetGobjActive(mFriendSearch, false);
            GameObjectUtil.SetGobjActive(mRemoveCheck, false);
            GameObjectUtil.SetGobjActive(mFriendMessage, false);
            GameObjectUtil.SetGobjActive(mAddfriendcount, false);

            if (mPage == EFriendPage.FRIEND_LIST || mPage == EFriendPage.SET_PARTNER)
                SetSort();

            ShowUI();

            UI_NoviceTeaching.CheckNovice(206, 603, new object[0]);
        }
    }

    public void OpenFriend(EFriendPage showPage)
    {
        // A saved page other than FRIEND_LIST overrides the caller's page, so the window reopens
        // where it was left.
        if (mSaveFriendPage != EFriendPage.FRIEND_LIST)
            showPage = mSaveFriendPage;

        mIsNeedChangeTitle = false;

        mPage = showPage;
        Show(true);
    }

    public void OpenFriend(EFriendPage showPage, int stageId, string stageName)
    {
        mStageId = stageId;

        mStageName = stageName;
        mPage = showPage;

        // mIsConnectBattle is cleared here so that an earlier connect-battle open does not carry
        // over into a stage open.
        mIsConnectBattle = false;
        mIsNeedChangeTitle = false;

        Show(true);
    }

    /// <summary>
    /// Stores the friend id and the panel sort order, depth and mask setting for the message panel,
    /// before showing.
    /// </summary>
    public void OpenFriend(EFriendPage showPage, uint friendId, int panelSortOrder, int panelDepth, bool isShowMask)
    {
        mPage = showPage;

        mIsShowMask = isShowMask;
        mSetMessageSortOrder = panelSortOrder;
        mSetMessageDepth = panelDepth;
        mAddFriendId = friendId;
        mIsNeedChangeTitle = false;

        Show(true);
    }

    public void OpenFriend(EFriendPage showPage, FriendCallbackEvt backFunc)
    {
        mIsNeedChangeTitle = false;
        mPage = showPage;
        Show(true);
        // The callback is assigned only after Show(true) returns. Anything that runs during Show
        // still sees the previous mFriendCallBack.
        mFriendCallBack = backFunc;
    }

    public void OpenFriendConnectBattle()
    {
        mIsConnectBattle = true;

        mIsNeedChangeTitle = false;

        mPage = EFriendPage.SET_PARTNER;

        Show(true);
    }

    public void OpenFriendDefendBattle(int defendID)
    {
        mIsNeedChangeTitle = false;

        // The defend ID is narrowed to ushort for the title lookup, but the full int is kept in
        // mStageId.
        mStageName = GFunction.GetDefenceStageTitle((ushort)defendID);
        mStageId = defendID;
        mIsDefendBattle = true;
        mPage = EFriendPage.SET_PARTNER;
        Show(true);
    }

    /// <summary>
    /// The method is static, so every field it writes is static and survives until the next open.
    /// Both the room master and a guest get the stage and its title. Only the master stores the
    /// level limit and room message, and only a guest stores the room serial.
    /// </summary>
    public static void SetConnectBattleData(bool isRoomMaster, int roomSN = 0, ushort stageId = 0, byte lvLimit = 0
            , string roomMsg = "", string roomPw = "")
    {
        mIsRoomMaster = isRoomMaster;

        if (isRoomMaster)
        {
            mStageId = stageId;
            mStageName = GFunction.GetConnectBattleTitleStr(stageId);

            mLvLimit = lvLimit;
            mRoomMsg = roomMsg;
            mRoomPw = roomPw;
        }
        else
        {
            mStageId = stageId;
            mStageName = GFunction.GetConnectBattleTitleStr(stageId);

            mRoomPw = roomPw;
            mRoomSN = roomSN;
        }
    }

    public void GetSearchFriendData(PacketData rMsg)
    {
        // Each Get reads the next value from the packet. The order and types must match the
        // server's layout, or every later field shifts.
        TFriendData friendData = new TFriendData(true);
        friendData.friendId = rMsg.Get<uint>(false);
        friendData.friendName = rMsg.Get<string>(false);
        friendData.friendLv = rMsg.Get<uint>(false);
        friendData.lastOnline = rMsg.Get<uint>(false);
        friendData.friendLeaderId = rMsg.Get<ushort>(false);
        friendData.friendLeaderLv = rMsg.Get<ushort>(false);
        friendData.friendLeaderHp = rMsg.Get<ushort>(false);
        friendData.friendLeaderAtk = rMsg.Get<ushort>(false);
        friendData.friendLeaderDef = rMsg.Get<ushort>(false);
        friendData.friendLeaderHeaf = rMsg.Get<ushort>(false);
        friendData.isOpenSkill = rMsg.Get<byte>(false);
        friendData.wpID = rMsg.Get<ushort>(false);
        friendData.breakCount = rMsg.Get<byte>(false);
        friendData.friendMessage = rMsg.Get<string>(false);

        // 탈퇴한 친구의 경우
        if (friendData.friendId == 0)
        {
            // A friendId of 0 shows common message 50013, and no message panel opens.
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50013), null);
            return;
        }

        OpenFriendMessage(EFriendPage.FRIEND_ADD, friendData);
    }

    public void GetFriendList(PacketData rMsg)
    {
        // The list is cleared first, so GData.mFriendDataList holds only this packet's friends.
        ClearFriendList();

        byte aMaxCount = rMsg.Get<byte>(false);
        mFriendMaxCount = aMaxCount;

        mIsNeedGetFriendList = false;

        // The count is a byte, so at most 255 records are read. friendIdx is 1-based: the first
        // record gets 1.
        byte aReceiveCount = rMsg.Get<byte>(false);
        int count = 0;

        TFriendData friendData;

        while (count < aReceiveCount)
        {
            friendData = new TFriendData(true);
            friendData.friendIdx = (byte)(count + 1);

            friendData.friendId = rMsg.Get<uint>(false);
            friendData.friendName = rMsg.Get<string>(false);
            friendData.friendLv = rMsg.Get<uint>(false);
            friendData.lastOnline = rMsg.Get<uint>(false);
            friendData.friendLeaderId = rMsg.Get<ushort>(false);
            friendData.friendLeaderLv = rMsg.Get<ushort>(false);
            friendData.friendLeaderHp = rMsg.Get<ushort>(false);
            friendData.friendLeaderAtk = rMsg.Get<ushort>(false);
            friendData.friendLeaderDef = rMsg.Get<ushort>(false);
            friendData.friendLeaderHeaf = rMsg.Get<ushort>(false);
            friendData.isOpenSkill = rMsg.Get<byte>(false);
            friendData.wpID = rMsg.Get<ushort>(false);
            friendData.breakCount = rMsg.Get<byte>(false);
            friendData.friendMessage = rMsg.Get<string>(false);
            // friendType is set to 1 only for the full friend list. Records in the check list keep
            // the constructor's value.
            friendData.friendType = 1;

            GData.mFriendDataList.Add(friendData);
            count++;
        }

        mFriendCount = GData.mFriendDataList.Count;

        // When the title must change, sorting waits for the title's open callback, and its back
        // callback hides the window. Otherwise the list opens at once.
        if (mIsNeedChangeTitle)
        {
            MonoSingleton<UI_MainBottom>.Inst.changePageTitle(
            GFunction.GetCommStr(50022), true, () =>
            {
                SetSort();
            }, () =>
            {
                Show(false);
            });
        }
        else
        {
            OpenFriendList();
        }
    }

    public void GetChkFriendList(PacketData rMsg)
    {
        // This clears the shared lists, and mFriendCount is then set to the count of the check
        // list.
        ClearFriendList();

        byte aReceiveCount = rMsg.Get<byte>(false);
        int count = 0;

        TFriendData friendData;

        while (count < aReceiveCount)
        {
            friendData = new TFriendData(true);
            friendData.friendIdx = (byte)(count + 1);

            friendData.friendId = rMsg.Get<uint>(false);
            friendData.friendName = rMsg.Get<string>(false);
            friendData.friendLv = rMsg.Get<uint>(false);
            friendData.lastOnline = rMsg.Get<uint>(false);
            friendData.friendLeaderId = rMsg.Get<ushort>(false);
            friendData.friendLeaderLv = rMsg.Get<ushort>(false);
            friendData.friendLeaderHp = rMsg.Get<ushort>(false);
            friendData.friendLeaderAtk = rMsg.Get<ushort>(false);
            friendData.friendLeaderDef = rMsg.Get<ushort>(false);
            friendData.friendLeaderHeaf = rMsg.Get<ushort>(false);
            friendData.isOpenSkill = rMsg.Get<byte>(false);
            friendData.wpID = rMsg.Get<ushort>(false);
            friendData.breakCount = rMsg.Get<byte>(false);
            friendData.friendMessage = rMsg.Get<string>(false);

            GData.mChkFriendDataList.Add(friendData);
            count++;
        }

        mFriendCount = GData.mChkFriendDataList.Count;

        // The delayed request is started before the title change, so it runs no matter which title
        // callback fires.
        CoroutineManager.StartCoroutineEx(DelayFriendCheckListRequest(), false);

        MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50020), true, () =>
            {
                // mIsListMoving is reset before sorting, as OnShow also does.
                mIsListMoving = false;
                SetSort();
                // The requests arrived: their page opens, as the partners' title opens theirs (OnTitleOpenSetPantner).
                OpenFriendCheck();
            }, () =>
            {
                // On Back the check list is cleared as well, and the friends page comes back, as
                // the requests' own title (OnTitleOpenFriendCheckBack) does.
                ClearFriendList();
                BackFriendUI();
            });
    }
}
