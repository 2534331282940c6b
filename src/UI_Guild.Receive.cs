/*
 * Handles the guild screen's server replies: each Recive method reads one packet in the exact
 * field order the server writes it, updates the shared GData guild state or this panel's cached
 * fields, and then shows a result message box or redraws a page. Several replies open a one-button
 * box whose callback sends a follow-up packet, so the request loop continues only after the user
 * presses the button. Which page is open, mShowPage, decides how a reply is cached or redrawn. A
 * static timer check marks the guild data as stale after three seconds, and two helpers show or
 * close the home screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Guild : UISingleton<UI_Guild>
{
    // 伺服器送回新的公會資料
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReciveApplyMemberData(PacketData aMsg)
    {
        // The old list is cleared first, so the applicants shown are always exactly the ones in
        // this packet. Nothing from an earlier reply is kept.
        GData.mGuildApplyMemberDataList.Clear();

        // The count is a single byte, so one packet can carry at most 255 applicants.
        var _Count = aMsg.Get<byte>();

        // Each field must be read in this order and with these sizes. One wrong read shifts every
        // later value, including those of the next applicants.
        for (int i = 0; i < _Count; i++)
        {
            var _member = new TGuildMemberData(true);

            _member.playerId = aMsg.Get<uint>();

            _member.playerName = aMsg.Get<string>();

            _member.playerLv = aMsg.Get<uint>();

            _member.lastOnline = aMsg.Get<uint>();

            _member.leaderId = aMsg.Get<ushort>();

            _member.leaderLv = aMsg.Get<ushort>();

            _member.leaderHp = aMsg.Get<ushort>();

            _member.leaderAtk = aMsg.Get<ushort>();

            _member.leaderDef = aMsg.Get<ushort>();

            _member.leaderHeaf = aMsg.Get<ushort>();

            _member.isOpenSkill = aMsg.Get<byte>();

            _member.wpID = aMsg.Get<ushort>();

            _member.breakCount = aMsg.Get<byte>();

            _member.playerMessage = aMsg.Get<string>();

            // Entries are keyed by player id, which is how GFunction.GetGuildApplyMemberData finds
            // an applicant again in ReciveApplyMember.
            GData.mGuildApplyMemberDataList.Add(_member.playerId, _member);
        }

        // The coroutine starts before the page is shown. The list is already filled when ShowUI
        // draws the apply list.
        CoroutineManager.StartCoroutineEx(WaitApplyListSpacingTime(), false);

        ShowUI(EGuildPage.APPLYLIST);
    }

    // 伺服器送回公會訊息
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReciveGuildMessage(PacketData aMsg)
    {
        // Status 0 shows text 50131 and 1 shows text 50124, each with its own follow-up handler.
        // Any other value shows nothing.
        switch (aMsg.Get<byte>())
        {
            case 0:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50131, HandleConfirmInput);

                    break;
                }
            case 1:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50124, HandleCancelInput);

                    break;
                }
        }
    }

    // 伺服器送回申請開關
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReciveApplyState(PacketData aMsg)
    {
        switch (aMsg.Get<byte>())
        {
            case 0://ok
                {
                    // The reply holds only a status, not the new state, so success just flips the
                    // local flag. The flag stays right only if it matched the server before the
                    // request.
                    mIsOpenApply = !mIsOpenApply;

                    SetApplyStateBtn(mIsOpenApply);
                    break;
                }
            case 1:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50124);
                    break;
                }
        }
    }

    // 伺服器送回公會成員操作
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReciveApplyMember(PacketData aMsg)
    {
        // The status byte comes before the player id. Both are read before the switch, so the
        // packet is fully used whatever the status.
        byte _Msg = aMsg.Get<byte>();

        uint _playerId = aMsg.Get<uint>();

        TGuildMemberData _data = GFunction.GetGuildApplyMemberData(_playerId);

        switch (_Msg)
        {
            case 0:
                {
                    // Case 0 puts the applicant's name into text 50161. Pressing the button sends
                    // request 1113 with the chosen player id, the guild id and the applicant id.
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50161), _data.playerName), p =>
                    {
                        PacketData _Packet = new PacketData(1113);

                        // mChoosePlayerId is read when the button is pressed, not when this reply
                        // arrives. A selection made in between changes what is sent.
                        _Packet.Add(mChoosePlayerId);

                        _Packet.Add(GData.mSelfGuildData.guildID);

                        _Packet.Add(_data.playerId);

                        _Packet.Send();
                    });

                    break;
                }
            case 1:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50124);
                    break;
                }
            case 2:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50179);
                    break;
                }
            case 3:
                {
                    // Case 3 sends the user back to the main guild page once the box is closed.
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50180, p => { mShowPage = EGuildPage.MAIN; SetMain(); });
                    break;
                }
            case 4:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50122);
                    break;
                }
        }
    }

    // 伺服器送回加入好友申請
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReciveAddFriend(PacketData aMsg)
    {
        // The status picks both the message text and the handler the button calls. Cases 0–3 and 5
        // put the member's name into the text, while 4, 6 and 7 use fixed text.
        byte _msg = aMsg.Get<byte>();

        var _memberData = GFunction.GetGuildMemberData(aMsg.Get<uint>());

        switch (_msg)
        {
            case 0:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50006), _memberData.playerName), HandleRealize);
                    break;
                }
            case 1:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50007), _memberData.playerName), HandleWarfare);
                    break;
                }
            case 2:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50008), _memberData.playerName), HandleTroopAss);
                    break;
                }
            case 3:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50009), _memberData.playerName), HandleSendGuildMessage);
                    break;
                }
            case 4:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50010), HandleQuitMessage);
                    break;
                }
            case 5:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50011), _memberData.playerName), HandleApprove);
                    break;
                }
            case 6:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50012), HandleKickOut);
                    break;
                }
            case 7:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50013), HandleHire);
                    break;
                }
        }
    }

    // 伺服器送回踢人操作
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReciveOutMember(PacketData aMsg)
    {
        byte _msg = aMsg.Get<byte>();

        uint _playerId = aMsg.Get<uint>();

        // The player id in the packet is used only to show the member's name. The kick request
        // below sends mChoosePlayerId.
        var _member = GFunction.GetGuildMemberData(_playerId);

        switch (_msg)
        {
            case 0:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50137), _member.playerName), p =>
                    {
                        // Request 1187 waits for the KickoutGuildMemberResult reply. Only after
                        // that line does the callback switch to the member list and redraw it.
                        PacketData _Packet = new PacketData(1187);

                        _Packet.Add(mChoosePlayerId);

                        _Packet.Add(GData.mSelfGuildData.guildID);

                        _Packet.SendAndWaitUntil((int)Command.KickoutGuildMemberResult);

                        mShowPage = EGuildPage.MEMBERLIST;

                        SetList();
                    });
                    break;
                }
            case 1:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50124);
                    break;
                }
        }
    }

    // 伺服器送回團隊
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReciveMemberTeam(PacketData aMsg)
    {
        mLeaderIdx = 0;

        mFrinedIdx = 0;

        // The first uint is read only to move past it. Its value is not used.
        aMsg.Get<uint>();

        // The server sends 1-based slot numbers. A value of 1 gives index 0, and a value of 0
        // wraps the byte to 255, so no slot matches.
        mLeaderIdx = (byte)(aMsg.Get<byte>() - 1);

        mFrinedIdx = (byte)(aMsg.Get<byte>() - 1);

        var _teamData = new List<TTeamInfoData>();

        // There are six slots, and the friend slot is skipped without reading. With mFrinedIdx = 2
        // the packet holds five card records, for slots 0, 1, 3, 4 and 5.
        for (int i = 0; i < 6; i++)
        {
            if (mFrinedIdx == i)
                continue;

            var _data = new TTeamInfoData(true);

            _data.cardIdx = (byte)i;

            _data.cardId = aMsg.Get<ushort>();

            _data.cardLv = aMsg.Get<ushort>();

            _data.cardHp = aMsg.Get<ushort>();

            _data.cardAtk = aMsg.Get<ushort>();

            _data.cardDef = aMsg.Get<ushort>();

            _data.cardHeal = aMsg.Get<ushort>();

            _data.cardSkillState = aMsg.Get<byte>();

            _data.cardWpId = aMsg.Get<ushort>();

            _data.breakcount = aMsg.Get<byte>();

            // Empty slots (cardId 0) are read to keep the packet in step, but they are dropped
            // from the list.
            if (_data.cardId > 0)
                _teamData.Add(_data);
        }

        // The team is cached per chosen player for the open page, and only the first reply for a
        // player is kept. On any other page nothing is cached, but OpenTeamInfo is still called.
        if (mShowPage == EGuildPage.MEMBERLIST){

            if(!mGuildMemberTeamData.ContainsKey(mChoosePlayerId))
                mGuildMemberTeamData.Add(mChoosePlayerId, _teamData);

        }else if (mShowPage == EGuildPage.APPLYLIST)
        {
            if (!mGuildApplyMemberTeamData.ContainsKey(mChoosePlayerId))
                mGuildApplyMemberTeamData.Add(mChoosePlayerId, _teamData);
        }

        OpenTeamInfo(mChoosePlayerId);
    }

    // 伺服器送回公會設施LV
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReciveFacility(PacketData aMsg)
    {
        byte _msg = aMsg.Get<byte>();

        // Only success (0) has a payload. On any other status the rest of the packet is not read
        // and nothing changes.
        if (_msg == 0)
        {
            byte _type = aMsg.Get<byte>();

            // Types 1–4 pick which facility's next upgrade cost is replaced: base, attack, defence
            // or energy.
            switch (_type)
            {
                case 1:
                    {
                        GData.mSelfGuildData.guildBaseNeedValue = aMsg.Get<int>();
                        break;
                    }
                case 2:
                    {
                        GData.mSelfGuildData.guildAtkBaseNeedValue = aMsg.Get<int>();
                        break;
                    }
                case 3:
                    {
                        GData.mSelfGuildData.guildDefBaseNeedValue = aMsg.Get<int>();
                        break;
                    }
                case 4:
                    {
                        GData.mSelfGuildData.guildEnergyBaseNeedValue = aMsg.Get<int>();
                        break;
                    }
            }

            // After the cost, the packet carries the local player's updated guild points. They are
            // written into that player's own entry in the member list.
            GData.mGuildMemberDataList[GData.mPlayerLoginInfo.playerID].guildPoint = aMsg.Get<int>();

            // The contribution panel is closed before SetBase redraws the facility values.
            OpenOrCloseContribution(false);

            // 更新數值
            SetBase();
        }
    }

    // 伺服器送回公會設施升等
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReciveFacilityLvUp(PacketData aMsg)
    {
        ushort _type = aMsg.Get<ushort>();

        // The type codes here are the same 1–4 as in ReciveFacility, and each stores the new level
        // of that facility.
        switch (_type)
        {
            case 1:
                {
                    GData.mSelfGuildData.guildBaseLv = aMsg.Get<ushort>();

                    break;
                }
            case 2:
                {
                    var _atkLv = aMsg.Get<ushort>();

                    GData.mSelfGuildData.guildAtkBaseLv = _atkLv;

                    break;
                }
            case 3:
                {
                    GData.mSelfGuildData.guildDefBaseLv = aMsg.Get<ushort>();

                    break;
                }
            case 4:
                {
                    GData.mSelfGuildData.guildEnergyBaseLv = aMsg.Get<ushort>();

                    break;
                }
        }

        // Types are 1-based and mGuildBase is 0-based, so type 3 (defence) plays the level-up
        // effect on mGuildBase[2].
        CoroutineManager.StartCoroutineEx(mGuildBase[_type - 1].ShowLvUpEff(), false);
    }

    // 伺服器送回成員職務
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReciveSetJob(PacketData aMsg)
    {
        var _msg = aMsg.Get<byte>();

        var _playerId = aMsg.Get<uint>();

        var _rank = aMsg.Get<byte>();

        // The current master is looked up before any rank changes, so it is still the previous
        // holder when a new master is set.
        TGuildMemberData oldPresident = GetGuildMaster();

        switch (_msg)
        {
            case 0:
                {
                    // Rank 1 is master. The old master drops to rank 2 first, then the target gets
                    // the new rank. If the target is the old master, the second write puts rank 1
                    // back.
                    if (_rank == 1)
                    {
                        GData.mGuildMemberDataList[oldPresident.playerId].guildRank = 2;
                    }

                    GData.mGuildMemberDataList[_playerId].guildRank = _rank;

                    if (mShowPage == EGuildPage.MAIN)
                    {
                        SetMain();
                    }
                    else if (mShowPage == EGuildPage.SETJOB_LIST)
                    {
                        // When the master changes hands, only the former master leaves the job
                        // list for the main page. Any other rank change just redraws the list.
                        if (_rank == 1)
                        {
                            if (GFunction.IsMe(oldPresident.playerId))
                            {
                                ShowUI(EGuildPage.MAIN);
                            }
                        }
                        else
                        {
                            SetList();
                        }
                    }

                    break;
                }
            case 1:
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50124);
                    break;
                }
        }
    }

    ////////////////////////功能////////////////////////

    // 每次打開公會畫面時　看一下時間差　超過3秒　要讀一次資料
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void ChkSelfGuildDataTime()
    {
        // Ticks are 100-nanosecond units, so more than 3 seconds means a difference above
        // 30,000,000 ticks.
        long _tc = DateTime.Now.Ticks - GData.mStaticSelfGuildDataTicks;

        TimeSpan _ts = new TimeSpan(_tc);

        if (!mIsNeedGetSelfGuildData)
        {
            // A stamp of zero or less is never treated as stale. Setting it to -1 stops the check
            // from firing again until the stamp is set to a positive value.
            if (GData.mStaticSelfGuildDataTicks > 0 && _ts.TotalSeconds > 3)
            {
                GData.mStaticSelfGuildDataTicks = -1;

                mIsNeedGetSelfGuildData = true;
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void ShowHome()
    {
        MonoSingleton<UI_Home>.Inst.Show(true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void CloseHome()
    {
        // Unlike ShowHome, which calls Show on the existing instance, this closes and destroys the
        // home screen.
        UISingleton<UI_Home>.CloseAndDestroy();
    }
}
