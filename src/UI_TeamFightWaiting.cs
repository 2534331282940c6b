using UnityEngine;

/// <summary>
/// Waiting room of a team fight: the members (GData.mConnectMemberInfo, slot = member index), the
/// host, the ready states and the members' teams. The MFC handlers (MFCProtocol.NetMsg_120_*) call
/// the static methods, so the room is kept while the screen is closed (team view, battle).
/// </summary>
public class UI_TeamFightWaiting : UISingleton<UI_TeamFightWaiting> {
    private GameObject[] mMemberObjAry;
    private GameObject mReadyBtnObj;
    private UILabel mRoomLabel;
    private UILabel mStageLabel;

    private UILabel mMsgNumLabel;
    private GameObject mChatMsgObj;
    private GameObject mChatHintObj;

    // The member whose team view was asked for with 120/7; other team data only refreshes the heads.
    private static uint mAskTeamPlayerID = 0;

    protected override void OnLoadComplete() {
        mMemberObjAry = new GameObject[GData.mConnectMemberInfo.Length];
        for (int i = 0; i < mMemberObjAry.Length; i++) {
            mMemberObjAry[i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "Member" + (i + 1));

            // Copy the index so the click handler keeps this slot's value.
            int memberIdx = i;
            UIEventListener.Get(mMemberObjAry[i]).onClick = (_member) =>
            {
                clickMember(memberIdx);
            };
        }

        mRoomLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_Room");
        mStageLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_Stage");

        mReadyBtnObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Btn_Ready");
        UIEventListener.Get(mReadyBtnObj).onClick = clickReady;

        mChatHintObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "ButtonChat1");
        AddClickEvent(mChatHintObj, this, "clickChatBtn");

        mChatMsgObj = GameObjectUtil.FindChildGameObjectByName(mChatHintObj, "Alert2");
        mMsgNumLabel = GameObjectUtil.FindChildGameObjectByName(mChatMsgObj, "Label").GetComponent<UILabel>();
        mChatHintObj.SetActive(false);
    }

    protected override void OnShow(bool isShow) {
        if (isShow) {
            // Back and the main buttons leave the room while it is shown.
            MonoSingleton<UI_MainBottom>.Inst.setClickMainButtonAction(true, sendLeaveRoom);

            setAllMember();
            UpdateMsgNum();
        }
    }

    public void UpdateMsgNum() {
        UI_TeamFightSetting.UpdateMsgNum(mChatHintObj, mChatMsgObj, mMsgNumLabel);
    }

    private void setAllMember() {
        mRoomLabel.text = GData.mConnectRoomID.ToString();
        mStageLabel.text = GFunction.GetConnectBattleTitleStr(GData.mConnectStageID);

        for (int i = 0; i < mMemberObjAry.Length; i++) {
            TConnectBattlePlayerInfo info = GData.mConnectMemberInfo[i];
            GameObject obj = mMemberObjAry[i];

            if (info.playerID == 0) {
                GameObjectUtil.SetGobjActive(obj, false);
                continue;
            }
            GameObjectUtil.SetGobjActive(obj, true);

            // The head is the leader card: our own from the team in use, the others' from the team
            // data of 120/7. It is kept for the ranking after the battle.
            if (info.playerID == GData.mPlayerLoginInfo.playerID) {
                info.cardID = GFunction.GetLeaderCardID(GData.mRoleData.BattleTeamUse);
            }
            else if (GData.mTFightTeamDataDic.ContainsKey((int)info.playerID)) {
                TFightTeamData teamData = GData.mTFightTeamDataDic[(int)info.playerID];
                info.cardID = teamData.memberDataAy[teamData.leaderIdx].cardId;
            }
            GData.mConnectMemberInfo[i] = info;

            UILabel nameLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "playerName");
            if (nameLabel != null) {
                nameLabel.text = info.playerName;
            }

            UILabel levelLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "Level");
            if (levelLabel != null) {
                levelLabel.text = GFunction.GetCommStr(110008) + info.playerLv;
            }

            GameObject hero = GameObjectUtil.FindChildGameObjectByName(obj, "icon");
            if (hero != null && info.cardID != 0) {
                GFunction.SetCharHead(hero, info.cardID);
            }

            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(obj, "Host"), info.isHost);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(obj, "Ready"), info.isReady);
        }
    }

    private void clickMember(int memberIdx) {
        uint playerID = GData.mConnectMemberInfo[memberIdx].playerID;

        if (playerID == 0 || GFunction.IsWaitServer()) {
            return;
        }

        mAskTeamPlayerID = playerID;

        if (GData.mTFightTeamDataDic.ContainsKey((int)playerID)) {
            TFightTeamData teamData = GData.mTFightTeamDataDic[(int)playerID];
            ViewPlayerTeam(playerID == GData.mPlayerLoginInfo.playerID, playerID, (uint)teamData.firndID, teamData.firnedCardId);
            return;
        }

        // The reply (120/7) stores the team and calls ViewPlayerTeam.
        PacketData pData = new PacketData(true);
        pData.Push<uint>(playerID);
        pData.SendMsg(120, 7);
        GData.mMFCSocket.StartWaitServer(120, 7, pData, null);
    }

    private void clickReady(GameObject obj) {
        int myIdx = findMember(GData.mPlayerLoginInfo.playerID);

        if (myIdx < 0 || GFunction.IsWaitServer()) {
            return;
        }

        // 1 is ready, 0 takes it back; the answer (120/11) comes to every member.
        PacketData pData = new PacketData(true);
        pData.Push<byte>((byte)(GData.mConnectMemberInfo[myIdx].isReady ? 0 : 1));
        pData.SendMsg(120, 11);
        GData.mMFCSocket.StartWaitServer(120, 11, pData, null);
    }

    private void clickChatBtn(){
        MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.CHAT, ()=> 
            {
                MonoSingleton<UI_Chat>.Inst.Show(true);
                UpdateMsgNum();
            }, 
            () =>
            {
                UISingleton<UI_Chat>.CloseAndDestroy();
                UpdateMsgNum();
            }, ""
            );
    }

    #region room data
    private static int findMember(uint playerID) {
        return System.Array.FindIndex(GData.mConnectMemberInfo, x => x.playerID == playerID);
    }

    private static void setMember(int idx, uint playerID, ushort memberLv, string playerName) {
        TConnectBattlePlayerInfo info = new TConnectBattlePlayerInfo(true);

        // A member sent again keeps its host and ready state.
        if (GData.mConnectMemberInfo[idx].playerID == playerID) {
            info = GData.mConnectMemberInfo[idx];
        }

        info.playerID = playerID;
        info.playerLv = (byte)memberLv;
        info.playerName = playerName;
        // Colour kinds 1 to 4 (BattleConst.CONNECT_COLOR) follow the member slot.
        info.colorKind = idx + 1;

        GData.mConnectMemberInfo[idx] = info;
    }

    private static void setHost(uint playerID) {
        for (int i = 0; i < GData.mConnectMemberInfo.Length; i++) {
            GData.mConnectMemberInfo[i].isHost = (GData.mConnectMemberInfo[i].playerID == playerID);
        }
    }

    private static void clearRoom() {
        GData.mConnectRoomID = 0;

        for (int i = 0; i < GData.mConnectMemberInfo.Length; i++) {
            GData.mConnectMemberInfo[i] = new TConnectBattlePlayerInfo(true);
        }

        GData.mTFightTeamDataDic.Clear();
        mAskTeamPlayerID = 0;
    }

    private static void refresh() {
        if (ExistAndVisible) {
            MonoSingleton<UI_TeamFightWaiting>.Inst.setAllMember();
        }
    }

    private static void openWaitPage() {
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CONNECT_WAIT_MEMBER, () =>
        {
            MonoSingleton<UI_TeamFightWaiting>.Inst.Show(true);
        },
        () =>
        {
            MonoSingleton<UI_TeamFightWaiting>.DestroyInst();
        }, "", true, 1
        );
    }
    #endregion

    #region MFC
    // Leave the room (120/8).
    public static void sendLeaveRoom() {
        if (GData.mConnectRoomID <= 0) {
            return;
        }

        PacketData pData = new PacketData(true);
        pData.Push<int>(GData.mConnectRoomID);
        pData.SendMsg(120, 8);
        GData.mMFCSocket.StartWaitServer(120, 8, pData, null);
    }

    // Room created: we are the host.
    public static void getHostData(int playerID, ushort memberLv) {
        clearRoom();

        setMember(0, (uint)playerID, memberLv, GData.mRoleData.roleName);
        setHost((uint)playerID);

        openWaitPage();
    }

    // Room joined: room, host, then the members [player, index, level, name, ready]
    public static void getGuestData(PacketData aMsg) {
        clearRoom();

        int roomID = aMsg.Get<int>();
        uint hostID = aMsg.Get<uint>();
        byte memberNum = aMsg.Get<byte>();

        for (int i = 0; i < memberNum; i++) {
            uint playerID = aMsg.Get<uint>();
            byte memberIdx = aMsg.Get<byte>();
            ushort memberLv = aMsg.Get<ushort>();
            string playerName = aMsg.Get<string>();
            bool isReady = (aMsg.Get<byte>() == 1);

            // Every field is read before the range check, so the next member stays aligned.
            if (memberIdx >= GData.mConnectMemberInfo.Length) {
                continue;
            }

            setMember(memberIdx, playerID, memberLv, playerName);
            GData.mConnectMemberInfo[memberIdx].isReady = isReady;
        }

        GData.mConnectRoomID = roomID;
        setHost(hostID);

        openWaitPage();
    }

    // A member joined the room.
    public static void joinRoom(int roomID, uint playerID, byte memberIdx, ushort memberLv, string playerName) {
        GData.mConnectRoomID = roomID;

        if (memberIdx >= GData.mConnectMemberInfo.Length) {
            return;
        }

        setMember(memberIdx, playerID, memberLv, playerName);
        refresh();
    }

    // A member left the room.
    public static void leaveRoom(uint playerID, int leaveInfo) {
        if (playerID == GData.mPlayerLoginInfo.playerID) {
            // Our own leave: the page was left by whoever sent it (back, a main button, the battle).
            clearRoom();
            return;
        }

        int idx = findMember(playerID);
        if (idx < 0) {
            return;
        }

        GData.mConnectMemberInfo[idx] = new TConnectBattlePlayerInfo(true);
        GData.mTFightTeamDataDic.Remove((int)playerID);
        refresh();
    }

    // Kicked out by the host.
    public static void getKickByHost(PacketData aMsg) {
        clearRoom();

        // Back to the page before the room; from a member's team view that is two pages.
        if (ExistAndVisible) {
            MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
        }
        else if (UI_ExploreSetting.mIsChkConnectBattleMember && UISingleton<UI_ExploreSetting>.ExistAndVisible) {
            MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(2);
        }
    }

    // The host changed.
    public static void getChangeHost(uint playerID) {
        setHost(playerID);

        // The leader mission goes to whoever is host when the battle starts (120/12).
        GMissionMgr.mIsTFLeader = (playerID == GData.mPlayerLoginInfo.playerID);

        refresh();
    }

    // A member's ready state.
    public static void setPlayerReady(uint playerID, bool isReady) {
        int idx = findMember(playerID);
        if (idx < 0) {
            return;
        }

        GData.mConnectMemberInfo[idx].isReady = isReady;
        refresh();
    }

    // The members' ready states on coming back to the room: count, then [player, ready]
    public static void getReadyState(PacketData aMsg) {
        byte memberNum = aMsg.Get<byte>();

        for (int i = 0; i < memberNum; i++) {
            uint playerID = aMsg.Get<uint>();
            bool isReady = (aMsg.Get<byte>() == 1);

            int idx = findMember(playerID);
            if (idx >= 0) {
                GData.mConnectMemberInfo[idx].isReady = isReady;
            }
        }

        refresh();
    }

    // Team data (120/7): opens the view only for the member that was clicked
    public static void ViewPlayerTeam(bool isSelf, uint playerID, uint friendID, ushort cardId) {
        if (playerID != mAskTeamPlayerID) {
            refresh();
            return;
        }

        mAskTeamPlayerID = 0;

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CONNECT_VIEW_MEMBER, () =>
        {
            MonoSingleton<UI_ExploreSetting>.Inst.ChkConnectBattleMemberSetting(isSelf, friendID, cardId, (int)playerID);
        },
        () =>
        {
            UISingleton<UI_ExploreSetting>.CloseAndDestroy();
        }, "", true, 1
        );
    }

    // Back in the room after the battle: the room stays, everyone gets ready again
    public static void connectBattleReturn() {
        for (int i = 0; i < GData.mConnectMemberInfo.Length; i++) {
            GData.mConnectMemberInfo[i].isReady = false;
        }

        openWaitPage();
    }
    #endregion
}
