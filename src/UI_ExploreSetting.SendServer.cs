/*
 * Builds and sends the team-setup requests for a stage: item-slot changes, a solo stage start, a
 * room create or join, and a defence battle. Each socket send is followed by StartWaitServer on
 * the same pair of numbers. ChkTeamState checks the chosen team before choosing one of the three
 * start senders, sometimes behind a confirm dialog. SetUI toggles widgets for solo versus connect
 * or defend mode, and SwitchTeam slides the team list between panels with two chained tweens
 * guarded by mIsTeamMoving. The methods share mNowTeamNumber, mStageId, the friend fields,
 * mItemData and mRecordChageItem.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

/// <summary>
/// Stage Info 單位隊伍設定
/// </summary>
public partial class UI_ExploreSetting : UISingleton<UI_ExploreSetting>
{
    /// <summary>
    /// Collects every slot whose mRecordChageItem entry is positive as a 1-based slot number and
    /// returns without sending if there are none; for example, entries [0,1,0,2] give the list
    /// [2,4] and a count of 2.
    /// </summary>
    void SendItemToServer()
    {
        PacketData packetdata = new PacketData();
        int record_item_count = 0;
        List<int> record_change_list = new List<int>();

        for (int i = 0; i < mRecordChageItem.Length; i++)
        {
            if (mRecordChageItem[i] > 0)
            {
                record_change_list.Add(i + 1);
                record_item_count++;
            }
        }

        if (record_item_count == 0)
            return;

        // Packet layout is a count byte, then per slot a slot byte, bag order byte, bag index
        // byte, item id ushort and count byte.
        packetdata.Push((byte)record_item_count, false);

        int tmp_index = 0;

        for (int idx = 0; idx < record_item_count; idx++)
        {
            tmp_index = record_change_list[idx];

            packetdata.Push((byte)tmp_index, false);

            // A bagIndex of -1 is the empty marker written by CanelItem, so the slot is sent with
            // all fields zero.
            if ((int)mItemData[tmp_index - 1].bagIndex == -1)  //cancel item
            {
                packetdata.Push((byte)0, false);
                packetdata.Push((byte)0, false);
                packetdata.Push((ushort)0, false);
                packetdata.Push((byte)0, false);
            }
            else
            {
                TItemData cInitItem = GFunction.FindItemByIndex((int)mItemData[tmp_index - 1].bagIndex);
                packetdata.Push((byte)cInitItem.BagOrder, false);
                packetdata.Push((byte)cInitItem.BagIndex, false);
                packetdata.Push((ushort)cInitItem.ItemId, false);
                packetdata.Push((byte)mItemData[tmp_index - 1].itemCount, false);
            }

            // Clearing the change flag after packing keeps the slot from being sent again by the
            // next call.
            mRecordChageItem[tmp_index - 1] = 0;
        }
        packetdata.SendMsg(5, 3, false);
        GData.mSODSocket.StartWaitServer(5, 3);
    }

    /// <summary>
    /// Marks slot aIdx empty with count 0 and bagIndex -1, which SendItemToServer later sends as
    /// zeros, and blanks the slot's texture, rarity sprite and labels.
    /// </summary>
    void CanelItem(TItem canelItem, int aIdx)
    {
        mItemData[aIdx].itemCount = (byte)0;
        mItemData[aIdx].bagIndex = (int)-1;
        canelItem.cardT.mainTexture = null;
        canelItem.rareS.enabled = false;
        canelItem.itemName.text = string.Empty;
        canelItem.itemCount.text = string.Empty;
    }

    /// <summary>
    /// Only on success are the first six slots replaced from the player's battle item bag; on
    /// failure mItemData keeps its current values.
    /// </summary>
    public void ResetItemData(bool isSuccess)
    {
        if (isSuccess)
        {
            ClearStaticItemData();

            for (int i = 0; i < 6; i++)
                mItemData[i] = GData.PlayerBattleItemBag[i];
        }
    }

    void SendServerStartStage()
    {
        // When this check returns true no start request is sent; the result of the second check
        // below is ignored.
        if (UI_NoviceTeaching.CheckNovice(205, 521))
            return;

        UI_NoviceTeaching.CheckNovice(206, 606);
        mGotoStage = mStageId;

        byte TeamSNUse;
        
        // The chosen team and friend card are stored in GData before sending; the team is 0-based
        // locally and sent 1-based, so team 0 goes out as 1.
        GData.mRoleData.BattleTeamUse = (byte)mNowTeamNumber;
        GData.mTeamUseFriendCardID = mFriendCardId;
        TeamSNUse = (byte)(GData.mRoleData.BattleTeamUse + 1);

        PacketData cToSendPacket = new PacketData();
        // Fields are the stage id as an int, the friend id and the team byte, sent as message
        // (7,6).
        cToSendPacket.Push((int)mStageId, false);
        cToSendPacket.Push(mFriendId, false);
        cToSendPacket.Push(TeamSNUse, false);

        cToSendPacket.SendMsg(7, 6, false);
        GData.mSODSocket.StartWaitServer(7, 6);
    }

    void SendServerEnterRoom()
    {
        byte TeamSNUse;

        GData.mRoleData.BattleTeamUse = (byte)mNowTeamNumber;
        GData.mTeamUseFriendCardID = mFriendCardId;
        TeamSNUse = (byte)(GData.mRoleData.BattleTeamUse + 1);

        // Room requests use PacketData(true), unlike the solo start.
        PacketData cToSendPacket = new PacketData(true);

        // The room master creates a room (120,2) with stage, team, friend, level limit, message
        // and password; others join (120,5) with the room SN first and the password before the
        // friend id, so the two field orders differ.
        if (mIsRoomMaster)
        {
            cToSendPacket.Push((ushort)mStageId, false);
            cToSendPacket.Push((byte)TeamSNUse, false);
            cToSendPacket.Push(mFriendId, false);
            cToSendPacket.Push(mLvLimit, false);
            cToSendPacket.Push(mRoomMsg, false);
            cToSendPacket.Push(mRoomPw, false);
            cToSendPacket.SendMsg(120, 2, false);
            GData.mMFCSocket.StartWaitServer(120, 2);
        }
        else
        {
            cToSendPacket.Push(mRoomSN, false);
            cToSendPacket.Push((ushort)mStageId, false);
            cToSendPacket.Push((byte)TeamSNUse, false);
            cToSendPacket.Push(mRoomPw, false);
            cToSendPacket.Push(mFriendId, false);
            cToSendPacket.SendMsg(120, 5, false);
            GData.mMFCSocket.StartWaitServer(120, 5);
        }
    }

    void SendServerDefendBattle()
    {
        // The defence start records no friend card and passes the stage as a ushort and the
        // 1-based team to BattleSys.
        byte TeamSNUse;

        GData.mRoleData.BattleTeamUse = (byte)mNowTeamNumber;
        TeamSNUse = (byte)(GData.mRoleData.BattleTeamUse + 1);

        BattleSys.sendDefenceStart((ushort)mStageId, TeamSNUse);
    }

    /// <summary>
    /// Checks run in this order: team life, member class (stage only), infirmary, range; the
    /// infirmary result is computed first but reported only after the class check.
    /// </summary>
    void ChkTeamState(bool isGoStage)
    {
        bool isConfirm = false;
        ushort tmpCardId = 0;
        string profession_str;
        TBattleCharData battleCharData;

        if (GFunction.ChkBattleTeamLife((byte)mNowTeamNumber, true) == false)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50068);
            return;
        }

        isConfirm = true;
        for (int idx = 0; idx < GData.BattleTeam[mNowTeamNumber].charIdx.Length; idx++)
        {
            if (GFunction.ChkIsInInfirmary(GData.BattleTeam[mNowTeamNumber].charIdx[idx]))
            {
                isConfirm = false;
                break;
            }
        }

        if (isGoStage)
        {
            for (int idx = 0; idx < 10; idx++)
            {
                // The member at position mFriend uses the friend's card instead of a lookup of the
                // player's own character.
                if (idx == mFriend)
                {
                    tmpCardId = mFriendCardId;
                }
                else
                {
                    TCharacterData cData = GFunction.FindCharacterByIndex(GData.BattleTeam[mNowTeamNumber].charIdx[idx]);
                    tmpCardId = (ushort)cData.CardID;
                }

                battleCharData = GFunction.GetBattleCharData(tmpCardId);

                // The first member failing ChkMemberClass stops the start with a message naming
                // its profession.
                if (ChkMemberClass(battleCharData))
                {
                    profession_str = GFunction.GetCharacterProfessionStr((byte)battleCharData.occuType);
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50078), profession_str));
                    return;
                }
            }
        }

        if (!isConfirm)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50077);
            return;
        }

        // When ChkRangeEnough fails, the confirm callback runs the same dispatch as below, and the
        // return keeps the request from also being sent now.
        if (!ChkRangeEnough())
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(50102, delegate
            {
                if (isGoStage)
                    SendServerStartStage();
                else if (mIsDefend)
                    SendServerDefendBattle();
                else
                    SendServerEnterRoom();
            }, null, true);
            return;
        }

        // isGoStage takes priority over mIsDefend; otherwise a room request is sent.
        if (isGoStage)
            SendServerStartStage();
        else if (mIsDefend)
            SendServerDefendBattle();
        else
            SendServerEnterRoom();
    }

    /// <summary>
    /// Hides the item-setting overlay, mask and drag object and resets mIsGoToItemBag before
    /// setting mode-specific widgets.
    /// </summary>
    void SetUI()
    {
        GameObjectUtil.SetGobjActive(mItemSetting, false);
        GameObjectUtil.SetGobjActive(mMaskBak, false);
        GameObjectUtil.SetGobjActive(mDragObj, false);
        mIsGoToItemBag = false;
        if (mIsConnectBattle == false && mIsDefend == false)
        {
            // Solo mode shows the stage's energy cost, and the stage info button appears only if
            // the stage has a map.
            mCostAPL.text = string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38516), GData.mStageDic[mStageId].energyCost);
            mStartL.text = GFunction.GetCommStr(50100);
            if (GFunction.ChkStageHasMap(mStageId))
                GameObjectUtil.SetGobjActive(mStageInfoBtn, true);
            else
                GameObjectUtil.SetGobjActive(mStageInfoBtn, false);
        }
        else
        {
            // In this branch at least one of the flags is true, so these two conditions are false
            // and the cost label and info button are hidden.
            GameObjectUtil.SetGobjActive(mCostAPL.gameObject, (mIsConnectBattle == false) && (mIsDefend == false));
            GameObjectUtil.SetGobjActive(mStageInfoBtn, (mIsConnectBattle == false) && (mIsDefend == false));
            if (mIsDefend)
                mStartL.text = GFunction.GetCommStr(50193);
            else
                mStartL.text = GFunction.GetCommStr(50101);

            // When mIsChkConnectBattleMember is set, every team-edit, switch and start control is
            // hidden.
            GameObjectUtil.SetGobjActive(mOpenBattleSettingBtn, !mIsChkConnectBattleMember);
            GameObjectUtil.SetGobjActive(mSetItemBtn, !mIsChkConnectBattleMember);
            GameObjectUtil.SetGobjActive(mStartStageBtn, !mIsChkConnectBattleMember);
            GameObjectUtil.SetGobjActive(mDragbox, !mIsChkConnectBattleMember);
            GameObjectUtil.SetGobjActive(mSwitchTeamLBtn, !mIsChkConnectBattleMember);
            GameObjectUtil.SetGobjActive(mSwitchTeamRBtn, !mIsChkConnectBattleMember);
            GameObjectUtil.SetGobjActive(mNowTeamNumL.gameObject, !mIsChkConnectBattleMember);
        }
    }

    void SwitchTeam(GameObject aBtn)
    {
        float tmp_x_pos = 0f;
        Transform tmp_trans;

        tmp_trans = mTeamList.transform;

        // mIsTeamMoving blocks another switch until the second tween's callback clears it.
        if (mIsTeamMoving)
            return;

        mIsTeamMoving = true;

        int tmp_next_team = 0;
        if (aBtn.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21924))  //switch left
        {
            // The target index comes from CheckTeamNumber, and its panel is built and filled only
            // when it does not exist yet.
            tmp_next_team = CheckTeamNumber(mNowTeamNumber - 1);

            if (mTeam[tmp_next_team].teamObj == null)
            {
                SetTeamObj(tmp_next_team);
                PreSetTeamData(tmp_next_team);
            }

            // Panels 0 and 4 are first placed one spacing beside the current panel so the slide
            // looks adjacent; for example, if the target from team 0 is 4, that panel sits at
            // -1×spacing and the list moves to +spacing.
            if (tmp_next_team == 4 || tmp_next_team == 0)
            {
                TransformUtil.SetLocalPositionX(mTeam[tmp_next_team].teamObj.transform, (mNowTeamNumber - 1) * TEAM_OBJ_SPACING);
                tmp_x_pos = (mNowTeamNumber - 1) * TEAM_OBJ_SPACING;
            }
            else
                tmp_x_pos = mTeam[tmp_next_team].teamObj.transform.localPosition.x;
        }
        else if (aBtn.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21930))  //switch right
        {
            tmp_next_team = CheckTeamNumber(mNowTeamNumber + 1);

            if (mTeam[tmp_next_team].teamObj == null)
            {
                SetTeamObj(tmp_next_team);
                PreSetTeamData(tmp_next_team);
            }

            if (tmp_next_team == 0 || tmp_next_team == 4)
            {
                TransformUtil.SetLocalPositionX(mTeam[tmp_next_team].teamObj.transform, (mNowTeamNumber + 1) * TEAM_OBJ_SPACING);
                tmp_x_pos = (mNowTeamNumber + 1) * TEAM_OBJ_SPACING;
            }
            else
                tmp_x_pos = mTeam[tmp_next_team].teamObj.transform.localPosition.x;
        }
        else
            return;

        // The list moves by the negative of the target's x so the target panel ends at the list's
        // origin.
        DOTweentUtil.LocalMove(tmp_trans, new Vector3(-tmp_x_pos, 0f, 0f), 0.5f, Ease.InOutQuart, delegate ()
        {
            // The team number is committed only after the first slide finishes.
            mNowTeamNumber = tmp_next_team;
            mNowTeamNumL.text = string.Format("{0}/5", mNowTeamNumber.ToString());
            if (mTeam[mNowTeamNumber].teamObj == null)
            {
                SetTeamObj(mNowTeamNumber);
            }
            if (aBtn.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21924))
            {
                // The panel then returns to its home slot at index×spacing, and the second tween
                // realigns the list to match; for team 4 with spacing S, the panel goes to 4S and
                // the list to -4S.
                TransformUtil.SetLocalPositionX(mTeam[mNowTeamNumber].teamObj.transform, (mNowTeamNumber * (TEAM_OBJ_SPACING)));
            }
            else if (aBtn.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21930))
            {
                TransformUtil.SetLocalPositionX(mTeam[mNowTeamNumber].teamObj.transform, (mNowTeamNumber * (TEAM_OBJ_SPACING)));
            }
            Vector3 tmp_vecDis = mTeam[mNowTeamNumber].teamObj.transform.localPosition;
            float tmp_distance = tmp_vecDis.x;
            DOTweentUtil.LocalMove(mTeamList.transform, new Vector3(-tmp_distance, 0f, 0f), 0.5f, Ease.OutCubic, delegate ()
            {
                mIsTeamMoving = false;
            });
        });
    }
}
