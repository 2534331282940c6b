/*
 * Decodes incoming network messages for login, chat, connect-battle rooms and a rotary broadcast.
 * Each private handler reads fields from a PacketData with Get<T> in a fixed order, then updates
 * shared state in GData, BattleSys, ConnectBattle, GMissionMgr or a UI singleton. Some handlers
 * build a reply packet, send it, and arm a wait with StartWaitServer. Every Get advances the
 * reader, so each handler must read exactly the fields that come before the ones it uses. The
 * handler names pair two numbers that match the codes given to SendMsg, as NetMsg_001_001 sends
 * 001,001.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class MFCProtocol : MonoBehaviour
{
    // DECLARE NET MSG CONST
    #region DECLARE NET MSG CONST 
    const byte LOGIN_SUCCESS_CODE = 1;    //登入成功
    const byte LOGIN_FAIL_CODE = 0;    //登入失敗
    const byte SUCCESS_CODE = 0;     //成功
    const byte FAIL_CODE = 1;     //失敗
    #endregion

    // NET MSG TABLE
    #region NET MSG TABLE
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_001_000(PacketData aMsg) //多重登入通知
    {
        // Only LOGIN_SUCCESS_CODE is handled; any other byte, LOGIN_FAIL_CODE included, leaves the
        // login flag alone and skips ReSendMsg.
        byte isLogin = aMsg.Get<byte>();
        switch (isLogin)
        {
            case LOGIN_SUCCESS_CODE:
                GData.mMFCSocket.NowIsLogin = true;

                if (GFunction.IsConnectBattleCounterOn())
                {
                    GFunction.SetConnectBattleCounter(false);
                }

                // Inside a running connect battle (Connect mode with a positive battle serial), it
                // clears the room, stops waiting, reconnects the SOD socket and leaves the battle.
                // If the player is only in a room, it returns home and closes the ranking and
                // finish screens instead.
                if (BattleSys.battleMode == EBattle.Connect && BattleSys.battleSN > 0)
                {
                    GData.mConnectRoomID = 0;
                    GData.mMFCSocket.StopWaitServer(true);
                    GData.mSODSocket.SocketReConnect();
                    ConnectBattle.setConnectBattleOut();
                }
                else if (GData.mConnectRoomID > 0)
                {
                    GData.mConnectRoomID = 0;
                    GData.mMFCSocket.StopWaitServer(true);
                    ConnectBattle.returnHome(true);

                    if (UI_TeamFightRanking.ExistAndVisible)
                    {
                        UI_TeamFightRanking.DestroyInst();
                    }

                    if (UI_BattleFinish.ExistAndVisible)
                        UI_BattleFinish.DestroyInst();
                }

                // Runs after whichever cleanup branch applied, so queued messages go out only once
                // room state has been reset.
                GData.mMFCSocket.ReSendMsg();      //重送訊息
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_001_001(PacketData aMsg) //玩家登入
    {
        PacketData data = new PacketData(true);
        // The push order defines the login packet layout: account name, player ID, lobby filter
        // byte, then guild filter byte.
        data.Push<string>(GPlayerPrefs.AccountName);
        data.Push<uint>(GData.mPlayerLoginInfo.playerID);
        data.Push<byte>(GPlayerPrefs.LobbyFilterByte);
        data.Push<byte>(GPlayerPrefs.GuildFilterByte);
        data.SendMsg(001, 001, false);
        // The wait is keyed to reply 001,000, the login notice handled by NetMsg_001_000, and it
        // is given the packet that was just sent.
        GData.mMFCSocket.StartWaitServer(001, 000, data);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_001_008(PacketData aMsg) //取得主程式版號
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_001_009(PacketData aMsg) //啟動自動登出倒數
    {
        uint roomConnectID = 0;
        // The room connect ID is echoed straight back under 001,009.
        roomConnectID = aMsg.Get<uint>();

        PacketData data = new PacketData(true);

        data.Push<uint>(roomConnectID);

        data.SendMsg(001, 009, true);

        // Calls SetConnectBattleCounter(true) only when the counter already reports as on.
        if (GFunction.IsConnectBattleCounterOn())
            GFunction.SetConnectBattleCounter(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_001_010(PacketData aMsg) //強制版號更新
    {
        // Stops waiting before showing the box, since this message ends the pending exchange.
        GData.mMFCSocket.StopWaitServer(true);

        byte returnID = aMsg.Get<byte>();

        // The text ID is 100 plus the return code, so code 3 looks up string 103. If that string
        // is empty, the bare number is formatted into template 100 instead.
        string content = GFunction.GetCommStr(100 + returnID);

        if (content != string.Empty)
            content = string.Format(GFunction.GetCommStr(100), content);
        else
            content = string.Format(GFunction.GetCommStr(100), returnID.ToString());

        // Code 9 sends the player to the app store when they press the button; every other code
        // reconnects the socket.
        if (returnID == 9)
            UI_MsgBox.Inst.ShowOneBtnMsg(111017 + content, GFunction.GoToAppStore);
        else
            UI_MsgBox.Inst.ShowOneBtnMsg(111017 + content, GData.mMFCSocket.SocketReConnect);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_001_011(PacketData aMsg) //停機維修
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_110_000(PacketData aMsg) //聊天表
    {
        TChatData newData = new TChatData(true);

        newData.ChannelKind = aMsg.Get<byte>();

        // ChannelKind is one-based on the wire, so subtracting one gives the EChatPage value. A
        // byte of 0 gives -1, which matches no case, and no speaker fields are read.
        switch ((EChatPage)(newData.ChannelKind - 1))
        {
            case EChatPage.All:
                {
                    newData.ChannelID = aMsg.Get<ushort>();
                    newData.SpekerID = aMsg.Get<uint>();

                    // SpekerID is a uint, so this test is true only for 0. A zero speaker carries
                    // no name on the wire and gets localized string 15047.
                    if (newData.SpekerID <= 0)
                        newData.SpekerName = GFunction.GetCommStr(15047);
                    else
                        newData.SpekerName = aMsg.Get<string>();
                    break;
                }
            case EChatPage.Guild:
                {
                    newData.SpekerID = aMsg.Get<uint>();

                    if (newData.SpekerID <= 0)
                        newData.SpekerName = GFunction.GetCommStr(15047);
                    else
                        newData.SpekerName = aMsg.Get<string>();
                    break;
                }
            case EChatPage.Private:
            // Private and fight messages always carry a speaker name, whatever the ID.
            case EChatPage.Fight:
                {
                    newData.SpekerID = aMsg.Get<uint>();
                    newData.SpekerName = aMsg.Get<string>();
                    break;
                }
        }

        // Only nonzero speakers are cached, so the fallback name for ID 0 never enters the name
        // cache.
        if (newData.SpekerID > 0)
            GFunction.SetPlayerNameToCache(newData.SpekerID, newData.SpekerName);

        // The message kind byte follows the speaker section, so it is read only after the channel
        // switch has consumed its fields.
        EMsgKind mKindID = (EMsgKind)aMsg.Get<byte>();


        switch (mKindID)
        {
            case EMsgKind.TextMsg:
                {
                    newData.ContentStr = aMsg.Get<string>();
                    break;
                }
            case EMsgKind.Sticker:
                {
                    newData.StickerID = aMsg.Get<byte>();
                    break;
                }
            case EMsgKind.FiveStar:
                {
                    // The layout is player ID, player name, then a ushort character ID that goes
                    // straight into GetCharName. The shown text is the name followed by template
                    // 15048 filled with that character name.
                    uint lPlayerID = aMsg.Get<uint>();
                    string lPlayerName = aMsg.Get<string>();

                    newData.ContentStr = lPlayerName + string.Format(GFunction.GetCommStr(15048), GFunction.GetCharName(aMsg.Get<ushort>(), true));

                    if (lPlayerID > 0)
                        GFunction.SetPlayerNameToCache(lPlayerID, lPlayerName);

                    break;
                }
            case EMsgKind.GuildMsg:
                {
                    // The ushort selects the template string. The uint that follows is read and
                    // discarded to keep the reader aligned, and the string fills the template
                    // slot.
                    ushort lCode = aMsg.Get<ushort>();
                    aMsg.Get<uint>();
                    string lStr = aMsg.Get<string>();

                    newData.ContentStr = string.Format(GFunction.GetCommStr(lCode), lStr);

                    break;
                }
        }

        // The entry is added even when the kind matches no case, which leaves it with no content
        // or sticker set.
        GFunction.AddChatData(newData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_110_001(PacketData aMsg) //聊天訊息發送 
    {
        // The result byte is read before the visibility check, and the result is dropped when the
        // chat screen is not shown.
        byte lResult = aMsg.Get<byte>();

        if (!UI_Chat.ExistAndVisible)
            return;

        // Uses the general codes, 0 for success and 1 for failure; any other value does nothing.
        switch (lResult)
        {
            case FAIL_CODE:         //失敗
                MonoSingleton<UI_Chat>.Inst.AddFailMsg(GFunction.GetCommStr(15052));
                break;

            case SUCCESS_CODE:       //成功
                MonoSingleton<UI_Chat>.Inst.AddMyMsg();
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_110_002(PacketData aMsg) //修訂過濾頻道
    {
        byte lSameResult = aMsg.Get<byte>();

        if (!UI_Chat.ExistAndVisible)
            return;

        switch (lSameResult)
        {
            case SUCCESS_CODE:
                // The filter is refreshed only on success; other results are silently ignored.
                MonoSingleton<UI_Chat>.Inst.UpdateFilter();
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_110_003(PacketData aMsg) //修訂嫁聲頻道
    {
        byte lResult = aMsg.Get<byte>();

        if (!UI_Chat.ExistAndVisible)
            return;

        switch (lResult)
        {
            // A success here adds the player's own message to the chat view, as for a normal chat
            // send.
            case SUCCESS_CODE:                          //傳送成功訊息
                MonoSingleton<UI_Chat>.Inst.AddMyMsg();
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_000(PacketData aMsg) //連線對戰關卡表
    {
        // All three lists are cleared first, so each table message replaces the previous one
        // instead of adding to it.
        GData.mConnectBattleEasy.Clear();
        GData.mConnectBattleNormal.Clear();
        GData.mConnectBattleHard.Clear();

        byte lStageAmount = aMsg.Get<byte>();

        for (int i = 0; i < lStageAmount; i++)
        {
            ushort lStageID = aMsg.Get<ushort>(); 
            // The world level is the stage ID divided by 10000, so 20315 gives 2 and goes to the
            // normal list. IDs under 10000 or of 40000 and up match no case and are dropped.
            int lWorldLv = lStageID / 10000; //世界等級編號
            switch (lWorldLv)
            {
                case 1:
                    GData.mConnectBattleEasy.Add(lStageID);
                    break;

                case 2:
                    GData.mConnectBattleNormal.Add(lStageID);
                    break;

                case 3:
                    GData.mConnectBattleHard.Add(lStageID);
                    break;
            }
        }

        // The first visible screen just refreshes its info and the handler stops. Only when neither
        // of these screens is up and the main bottom bar is visible does it end the loading effect
        // and open the search page.
        if (UI_Home.ExistAndVisible)
        {
            MonoSingleton<UI_Home>.Inst.getConnectBattleInfo();
            return;
        }

        if (UI_QuestEntrance.ExistAndVisible)
        {
            MonoSingleton<UI_QuestEntrance>.Inst.GetConnectBattleInfo();
            return;
        }

        if (!UI_MainBottom.ExistAndVisible)
        {
            return;
        }

        QuickLoadingEff.LoadingEnd();
        UI_TeamFightSearch.resetSearch();

        // Opens the PlayTeach page with two callbacks: one shows the search screen and the other
        // destroys it.
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.PlayTeach, () => { MonoSingleton<UI_TeamFightSearch>.Inst.Show(true); }, () => { UI_TeamFightSearch.DestroyInst(); });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_001(PacketData aMsg) //連線對戰結果
    {
        // The state byte comes before the result byte; both are always read.
        byte lState = aMsg.Get<byte>();
        byte lResult = aMsg.Get<byte>();

        // Result 0 passes the rest of the packet to the result screen. Results 1, 2, 4 and 5 show
        // fixed message boxes, and any other value does nothing.
        switch (lResult)
        {
            case 0:
                {
                    byte lType;

                    // When the state is SUCCESS_CODE (0), the type is fixed at 1 and no type byte
                    // is on the wire. Otherwise a type byte is read before the result data.
                    if (lState == SUCCESS_CODE)
                    {
                        lType = 1;
                    }
                    else
                    {
                        lType = aMsg.Get<byte>();
                    }

                    MonoSingleton<UI_TeamFightResult>.Inst.getConnectBattleResult(lType, aMsg);
                    break;
                }
            case 1:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110016);
                    break;
                }
            case 2:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110017);
                    break;
                }
            case 4:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110022);
                    break;
                }
            case 5:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110023);
                    break;
                }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_002(PacketData aMsg) //取得房主資料
    {
        byte lResult = aMsg.Get<byte>();

        switch (lResult)
        {
            case 0:
                {
                    // On success the host's ID is read as int and their level as ushort, then both
                    // go to the waiting screen.
                    int lPlayerID = aMsg.Get<int>();

                    ushort lMemberLv = aMsg.Get<ushort>();

                    UI_TeamFightWaiting.getHostData(lPlayerID, lMemberLv);

                    // Marks this client as team leader; NetMsg_120_012 checks this flag when a
                    // battle starts.
                    GMissionMgr.mIsTFLeader = true;
                    break;
                }
            case 1:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110014);
                    break;
                }
            case 3:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110015);
                    break;
                }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_003(PacketData aMsg) //成員離開房間
    {
        // All three fields are always read. The disconnect info is used only while a connect
        // battle is running.
        uint lPlayerID = aMsg.Get<uint>();
        int lLeaveInfo = aMsg.Get<int>();
        int lDisconnectInfo = aMsg.Get<int>();

        UI_TeamFightWaiting.leaveRoom(lPlayerID, lLeaveInfo);

        if (BattleSys.battleMode == EBattle.Connect && BattleSys.battleSN > 0)
        {
            ConnectBattle.getPlayerDisconnect(lPlayerID, lLeaveInfo, lDisconnectInfo);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_004(PacketData aMsg) //加入房間
    {
        byte lResult = aMsg.Get<byte>();

        // Code 0 lets the result screen continue its join check. Codes 1 to 5 each show a message
        // box, and any other value is ignored.
        switch (lResult)
        {
            case 0:
                {
                    MonoSingleton<UI_TeamFightResult>.Inst.afterCheckCanJoin();
                    break;
                }
            case 1:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110016);
                    break;
                }
            case 2:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110017);
                    break;
                }
            case 3:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110018);
                    break;
                }
            case 4:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110019);
                    break;
                }
            case 5:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110027);
                    break;
                }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_005(PacketData aMsg) //取得俘虜資料
    {
        byte lResult = aMsg.Get<byte>();

        switch (lResult)
        {
            case 0:
                {
                    UI_TeamFightWaiting.getGuestData(aMsg);

                    // Receiving guest data means this client is not the leader, so the flag set by
                    // NetMsg_120_002 is cleared.
                    GMissionMgr.mIsTFLeader = false;
                    break;
                }
            case 1:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110027);
                    break;
                }
            case 2:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110020);
                    break;
                }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_006(PacketData aMsg) //取得房間成員
    {
        // The fields are read in wire order: room ID, player ID, the player's slot index, level,
        // then name.
        int lRoomID = aMsg.Get<int>();
        uint lPlayerID = aMsg.Get<uint>();
        byte lMyIndex = aMsg.Get<byte>();
        ushort lMemberLv = aMsg.Get<ushort>();
        string mPlayerName = aMsg.Get<string>();

        UI_TeamFightWaiting.joinRoom(lRoomID, lPlayerID, lMyIndex, lMemberLv, mPlayerName);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_007(PacketData aMsg) //回傳隊伍資訊
    {
        byte lResult = aMsg.Get<byte>();

        // On any failure the handler returns without reading the team body.
        if (lResult != SUCCESS_CODE)
            return;

        TFightTeamData lTFightTeamData = new TFightTeamData(true);
        lTFightTeamData.playerID = aMsg.Get<int>();
        lTFightTeamData.firndID = aMsg.Get<int>();
        // Indexes are one-based on the wire and stored zero-based; a byte of 0 wraps to 255.
        lTFightTeamData.leaderIdx = (byte)(aMsg.Get<byte>() - 1);
        lTFightTeamData.friendIdx = (byte)(aMsg.Get<byte>() - 1);
        lTFightTeamData.firnedCardId = aMsg.Get<ushort>();

        byte lMemberNum = aMsg.Get<byte>();
        byte lMyIdx;

        for (int i = 0 ;i < lMemberNum; i++)
        {
            lMyIdx = (byte)(aMsg.Get<byte>() - 1);

            // A slot outside the member array still has its nine fields read (six ushorts, a byte,
            // a ushort and a byte) so the next member starts at the right position.
            if (lMyIdx >= lTFightTeamData.memberDataAy.Length)
            {
                aMsg.Get<ushort>();
                aMsg.Get<ushort>();
                aMsg.Get<ushort>();
                aMsg.Get<ushort>();
                aMsg.Get<ushort>();
                aMsg.Get<ushort>();
                aMsg.Get<byte>();
                aMsg.Get<ushort>();
                aMsg.Get<byte>();
                continue;
            }

            lTFightTeamData.memberDataAy[lMyIdx].memberIdx = lMyIdx;
            lTFightTeamData.memberDataAy[lMyIdx].cardId = aMsg.Get<ushort>();
            lTFightTeamData.memberDataAy[lMyIdx].memberLv = aMsg.Get<ushort>();
            lTFightTeamData.memberDataAy[lMyIdx].memberHP = aMsg.Get<ushort>();
            lTFightTeamData.memberDataAy[lMyIdx].memberATK = aMsg.Get<ushort>();
            lTFightTeamData.memberDataAy[lMyIdx].memberDEF = aMsg.Get<ushort>();
            lTFightTeamData.memberDataAy[lMyIdx].memberHEAL = aMsg.Get<ushort>();
            lTFightTeamData.memberDataAy[lMyIdx].skillState = aMsg.Get<byte>();
            lTFightTeamData.memberDataAy[lMyIdx].wpId = aMsg.Get<ushort>();
            lTFightTeamData.memberDataAy[lMyIdx].breakCount = aMsg.Get<byte>();
        }

        // Only the first team received for a player ID is stored; later teams for the same ID are
        // not added.
        if (!GData.mTFightTeamDataDic.ContainsKey(lTFightTeamData.playerID))
        {
            GData.mTFightTeamDataDic.Add(lTFightTeamData.playerID, lTFightTeamData);
        }

        if (UI_TeamFightWaiting.ExistAndVisible)
        {
            UI_TeamFightWaiting.ViewPlayerTeam(false, (uint)lTFightTeamData.playerID, (uint)lTFightTeamData.firndID, lTFightTeamData.firnedCardId);
        }

        // Then requests the friend's data with message 15,20 on the SOD socket and waits there for
        // the reply.
        PacketData data = new PacketData();
        data.Push<int>(lTFightTeamData.firndID);
        data.SendMsg(15, 20, false);

        GData.mSODSocket.StartWaitServer(15, 20);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_008(PacketData aMsg) //離開房間
    {
        byte lResult = aMsg.Get<byte>();
        switch (lResult)
        {
            case SUCCESS_CODE:
                {
                    // On success it reads the leaving player's ID and reuses leaveRoom with 0 as
                    // the leave info.
                    uint lPlayerID = aMsg.Get<uint>();

                    UI_TeamFightWaiting.leaveRoom(lPlayerID, 0);
                    break;
                }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_009(PacketData aMsg) //被T出房間
    {
        UI_TeamFightWaiting.getKickByHost(aMsg);
        GMissionMgr.mIsTFLeader = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_010(PacketData aMsg) //告知房主轉移結果
    {
        byte lResult = aMsg.Get<byte>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_011(PacketData aMsg) //某人按下準備
    {
        uint lPlayerID = aMsg.Get<uint>();
        byte lResult = aMsg.Get<byte>();

        // Only a byte of 1 counts as ready; any other value marks the player as not ready.
        bool isRedy = (lResult == 1);

        UI_TeamFightWaiting.setPlayerReady(lPlayerID, isRedy);

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_012(PacketData aMsg)//所有隊員已準備就緒
    {
        byte lResult = aMsg.Get<byte>();

        switch (lResult)
        {
            case SUCCESS_CODE:
                { 
                    // The start order matters: stop the counter, start BattleSys, let it read the
                    // start data from the rest of the packet, then run the load coroutine.
                    GFunction.SetConnectBattleCounter(false);
                    BattleSys.BattleSysStart();
                    BattleSys.getConnectBattleStart(aMsg);
                    CoroutineManager.StartCoroutineEx(ConnectBattle.LoadBattleStart());

                    // The leader mission is credited with the current connect stage ID only on the
                    // client flagged as leader.
                    if (GMissionMgr.mIsTFLeader)
                    {
                        GMissionMgr.UpdateMissionCond(EMissionCond.TFLeaderStageID, (uint)GData.mConnectStageID, 1u);
                    }
                    break;
                }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_013(PacketData aMsg) //開始對戰重連回 
    {
        // Same start sequence as a normal all-ready start, used on reconnect, but with no leader
        // mission update.
        GFunction.SetConnectBattleCounter(false);

        BattleSys.BattleSysStart();

        BattleSys.getConnectBattleStart(aMsg);

        CoroutineManager.StartCoroutineEx(ConnectBattle.LoadBattleStart());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_015(PacketData aMsg) //準備資訊
    {
        byte lResult = aMsg.Get<byte>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_016(PacketData aMsg) //閃怪列表
    {
        ConnectBattle.getAttackBuff(aMsg);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_017(PacketData aMsg) //回復先行動隊伍 
    {
        byte lResult = aMsg.Get<byte>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_018(PacketData aMsg) //某方行動結束
    {
        ConnectBattle.getTurnEnd(aMsg);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_019(PacketData aMsg) //某方技能
    {
        byte lResult = aMsg.Get<byte>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_020(PacketData aMsg) //回復敵方行動模式確認
    {
        ConnectBattle.getEnemyActMode(aMsg);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_021(PacketData aMsg) //檢查隊友生存狀態
    {
        byte lResult = aMsg.Get<byte>();

        if (lResult == SUCCESS_CODE)
        {
            ConnectBattle.afterMyTeamDead();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_022(PacketData aMsg) //隊友已全數死亡
    {
        uint lPlayerID = aMsg.Get<uint>();
        int lResult = aMsg.Get<int>();

        ConnectBattle.getMemberGameOver(lPlayerID, lResult);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_024(PacketData aMsg) //雙方準備
    {
        byte lPlayerIndex = aMsg.Get<byte>();

        // Index 0 passes the rest of the packet to the turn-end handling, and index 2 only sets a
        // deadline. Other values do nothing.
        switch (lPlayerIndex)
        {
            case 0:
                ConnectBattle.getTurnEnd(aMsg);
                break;
            case 2:
                // The deadline is the current real-time seconds plus the timeout, so at 1000
                // seconds with a timeout of 30 it becomes 1030.
                ConnectBattle.mWaitTurnEndTime = GFunction.GetRealTimeTotalSecs() + (int)ConnectBattle.TURN_END_WAIT_TIMEOUT;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_025(PacketData aMsg) //雙方確認被攻列表批次
    {
        byte lResult = aMsg.Get<byte>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_026(PacketData aMsg) //雙方數值同步確認
    {
        ConnectBattle.getBattleSyncStart();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_027(PacketData aMsg) //雙方檢查攻方Buff
    {
        byte lPlayerIndex = aMsg.Get<byte>();
        
        // Same pattern as NetMsg_120_024: index 0 runs the attack-buff check on the packet, and
        // index 2 sets a deadline of now plus ATK_BUFF_WAIT_TIMEOUT.
        switch (lPlayerIndex)
        {
            case 0:
                {
                    ConnectBattle.getCheckAtkBuff(aMsg);
                    break;
                }
            case 2:
                {
                    ConnectBattle.mWaitAtkBuffTime = GFunction.GetRealTimeTotalSecs() + (int)ConnectBattle.ATK_BUFF_WAIT_TIMEOUT;
                    break;
                }
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_030(PacketData aMsg) //顯示連線對戰活動開啟
    {
        if (UI_QuestEntrance.ExistAndVisible)
        {
            // The on/off byte is read only while the quest entrance is visible; otherwise the
            // message is ignored.
            byte lOnOff = aMsg.Get<byte>();

            MonoSingleton<UI_QuestEntrance>.Inst.SetFightInfo(lOnOff);  
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_031(PacketData aMsg) //房主移交後 送給舊房間成員的房主移交資訊
    {
        byte lResult = aMsg.Get<byte>();

        // Old room members get a result byte before the new host's ID, and the ID is read only on
        // success.
        if (lResult == SUCCESS_CODE)
        {
            uint lPlayerID = aMsg.Get<uint>();

            UI_TeamFightWaiting.getChangeHost(lPlayerID);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_032(PacketData aMsg) //房主移交後 送給新房主的房主移交資訊
    {
        // The message to the new host carries no result byte; the ID comes first.
        uint lPlayerID = aMsg.Get<uint>();

        UI_TeamFightWaiting.getChangeHost(lPlayerID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_033(PacketData aMsg) //傳送隊聊訊息
    {
        uint lPlayerID = aMsg.Get<uint>();
        ushort lStickerID = aMsg.Get<ushort>();

        ConnectBattle.getBattleChat(lPlayerID, lStickerID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_034(PacketData aMsg) //Battle結束訊號
    {
        byte lIsFromHomeChat = aMsg.Get<byte>(); //如果為0->返回主城調用，如果為1->結果舞台調用

        // Value 0 restores teammates' ready states from the rest of the packet. Value 1 returns
        // home and closes the ranking and finish screens, the same teardown as the room branch of
        // the login notice.
        switch (lIsFromHomeChat)
        {
            case 0:
                {
                    UI_TeamFightWaiting.getReadyState(aMsg); //主城離開房間成功取回隊友狀態
                    break;
                }
            case 1:
                {
                    ConnectBattle.returnHome(true);

                    if (UI_TeamFightRanking.ExistAndVisible)
                        UI_TeamFightRanking.DestroyInst();

                    if (UI_BattleFinish.ExistAndVisible)
                        UI_BattleFinish.DestroyInst();
                    break;
                }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_120_035(PacketData aMsg) //被鎖定
    {
        uint lPlayerID = aMsg.Get<uint>();
        byte lIsLock = aMsg.Get<byte>();
        ConnectBattle.getConnectLock(lPlayerID, lIsLock);
   }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_130_001(PacketData aMsg) //輪盤互專線
    {
        // The leading uint is read and discarded so the player name that follows is read from the
        // right position.
        aMsg.Get<uint>();
        string lPlayerName = aMsg.Get<string>();
        byte lTableKind = aMsg.Get<byte>();
        byte lItemIndex = aMsg.Get<byte>();
        TRotaryItemData lData = GFunction.GetRotaryItemData(lItemIndex, lTableKind);

        // An eventId of 0 means no item was found for this index and table, so nothing is
        // broadcast.
        if (lData.eventId == 0)
            return;

        string lTargetName = string.Empty;

        // Table kind 1 or 2 selects the table name; any other kind leaves the name empty in the
        // message.
        switch (lTableKind)
        {
            case 1:
                lTargetName = GFunction.GetCommStr(60111);
                break;
            case 2:
                lTargetName = GFunction.GetCommStr(60112);
                break;
        }

        // The reward name comes from the item kind and its first two parameters, so itemPraAy
        // needs at least two entries.
        string lItemType = GFunction.GetRewardName(lData.itemData.itemKind, lData.itemData.itemPraAy[0], lData.itemData.itemPraAy[1], 1);

        GData.mRotaryBroadcastStr = string.Format(GFunction.GetCommStr(60109), lPlayerName, lTargetName, lItemType);  //XXX運氣好在XXX轉盤上抽到XXX

        // The broadcast text is stored globally either way; the rotary screen is asked to show it
        // only when visible.
        if(UI_RotaryTable.ExistAndVisible)
            UI_RotaryTable.Inst.UpdateSystemMessageDelayed();
    }
    #endregion
}
