/*
 * Handles team editing on the battle settings page: swapping and clearing member slots, placing
 * the leader and friend markers, showing a scrolling leader-skill text, and packing team layouts
 * into server packets. The methods share mTeamData[mNowTeamNumber].charIdx (character index per
 * slot, -1 for empty) and mLeader and mFriend, which hold zero-based slot positions. Slot numbers
 * are read from the suffix of each member object's name after '_', which is one-based.
 * SwitchMember updates visuals first, then the leader and friend tracking, then the data, and only
 * then re-checks ranges and states against the new data.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 전투 설정 페이지
/// </summary>
public partial class UI_BattleSetting : UISingleton<UI_BattleSetting>
{
    /// <summary>
    /// 멤버 교체
    /// </summary>
    void SwitchMember(TMember dropMember, TMember hitMember)
    {
        // Keep the dragged card's visuals so they can go to the target slot after it has been
        // overwritten.
        Texture tTexture = dropMember.CardTexture.mainTexture;
        string tSpriteName01 = dropMember.ProfSprite.spriteName;
        string tSpriteName02 = dropMember.RareSprite.spriteName;

        dropMember.CardTexture.mainTexture = hitMember.CardTexture.mainTexture;
        dropMember.ProfSprite.spriteName = hitMember.ProfSprite.spriteName;
        dropMember.RareSprite.spriteName = hitMember.RareSprite.spriteName;
        // Enabling both sprites shows them again even if CanelMember had hidden the profile sprite
        // of an emptied slot.
        dropMember.ProfSprite.enabled = true;
        dropMember.RareSprite.enabled = true;

        hitMember.CardTexture.mainTexture = tTexture;
        hitMember.ProfSprite.spriteName = tSpriteName01;
        hitMember.RareSprite.spriteName = tSpriteName02;
        hitMember.ProfSprite.enabled = true;
        hitMember.RareSprite.enabled = true;

        string[] dropMemberName = dropMember.MemberObj.name.Split('_');
        string[] hitMemberName = hitMember.MemberObj.name.Split('_');
        // A name like "Member_3" gives index 2. A name without a numeric part after '_' makes the
        // parse throw.
        int dropIdx = int.Parse(dropMemberName[1]) - 1;
        int hitIdx = int.Parse(hitMemberName[1]) - 1;

        // The leader marker follows its card. With mLeader = 2, dropping slot 2 onto slot 5 makes
        // mLeader 5. The else-if keeps the value from flipping back in the same call.
        if (dropIdx == mLeader)
        {
            mLeader = hitIdx;
        }
        else if (hitIdx == mLeader)
        {
            mLeader = dropIdx;
        }

        if (dropIdx == mFriend)
        {
            mFriend = hitIdx;
        }
        else if (hitIdx == mFriend)
        {
            mFriend = dropIdx;
        }

        // Swap the two character indices in the current team so the data matches the swapped
        // visuals.
        int tIdx = mTeamData[mNowTeamNumber].charIdx[dropIdx];
        mTeamData[mNowTeamNumber].charIdx[dropIdx] = mTeamData[mNowTeamNumber].charIdx[hitIdx];
        mTeamData[mNowTeamNumber].charIdx[hitIdx] = tIdx;

        // Write back the adjusted friend and leader positions, which were tracked as ints, as
        // bytes.
        mTeamData[mNowTeamNumber].friendIdx = (byte)mFriend;
        mTeamData[mNowTeamNumber].leaderIdx = (byte)mLeader;

        // Re-evaluate the range for both moved slots, then for their neighbours, then refresh each
        // slot's state from the updated data.
        dropMember.SetRange(isInRange(mTeamData[mNowTeamNumber].charIdx[dropIdx], (short)dropIdx, mNowTeamNumber));
        hitMember.SetRange(isInRange(mTeamData[mNowTeamNumber].charIdx[hitIdx], (short)hitIdx, mNowTeamNumber));

        ChkOtherMemberRange(mTeamData[mNowTeamNumber], dropIdx);
        ChkOtherMemberRange(mTeamData[mNowTeamNumber], hitIdx);
        ChkMemberState(mTeamData[mNowTeamNumber], dropMember, dropIdx);
        ChkMemberState(mTeamData[mNowTeamNumber], hitMember, hitIdx);

        // In novice mode, report this action to the tutorial step check.
        if (GData.mIsNovice)
        {
            UI_NoviceTeaching.CheckNovice(203, 311);
        }
    }

    /// <summary>
    /// 멤버 캔슬
    /// </summary>
    void CanelMember(TMember cancelMember)
    {
        string[] cancelMemberName = cancelMember.MemberObj.name.Split('_');
        // This index stays one-based, so the guards below compare against mFriend + 1 and mLeader
        // + 1.
        int cancelIdx = int.Parse(cancelMemberName[1]);

        // The friend and leader slots cannot be emptied. The method returns without any change.
        if (cancelIdx == mFriend + 1)
            return;

        if (cancelIdx == mLeader + 1)
            return;

        // -1 marks the slot as empty. The send methods encode an empty slot with bag number 0.
        mTeamData[mNowTeamNumber].charIdx[cancelIdx - 1] = -1;
        ChkOtherMemberRange(mTeamData[mNowTeamNumber], cancelIdx - 1);

        cancelMember.CardTexture.mainTexture = null;
        cancelMember.ProfSprite.enabled = false;
        cancelMember.ProfSprite.spriteName = string.Empty;
        // The rarity frame switches to the sprite named "Empty" instead of being hidden.
        cancelMember.RareSprite.spriteName = "Empty";
    }

    /// <summary>
    /// 팀셋팅 정보를 보내자.
    /// </summary>
    void SendServer(int aCount, List<int> cTeamSetting)
    {
        // Packet layout: team count byte, then for each team its number byte, friend+1, leader+1,
        // and one record of order byte, bag byte and ushort card ID for each of the 10 slots
        // except the friend slot.
        PacketData tPD = new PacketData();

        // Nothing is built or sent when aCount is zero or negative.
        if (aCount > 0)
        {
            tPD.Push((byte)aCount);

            for (int i = 0; i < aCount; i++)
            {
                // cTeamSetting holds one-based team numbers. Team 3 reads mTeamData[2].
                tPD.Push((Byte)cTeamSetting[i]);

                // 두목
                Byte tFriend = mTeamData[(Byte)cTeamSetting[i] - 1].friendIdx;
                // Positions are stored zero-based but sent one-based.
                tFriend++;
                Byte tLeader = mTeamData[(Byte)cTeamSetting[i] - 1].leaderIdx;
                tLeader++;
                tPD.Push(tFriend);
                tPD.Push(tLeader);

                // 팀 멤버
                for (int j = 0; j < 10; j++)
                {
                    // The friend slot is skipped, so each team writes 9 slot records.
                    if (j != mTeamData[(Byte)cTeamSetting[i] - 1].friendIdx)
                    {
                        // 카드 장수.. Bagnum
                        int tCharBagNum = 0;
                        // An empty slot gets bag number 0. The order and card ID below are still
                        // looked up from the slot's index.
                        if (mTeamData[(Byte)cTeamSetting[i] - 1].charIdx[j] == -1)
                        {
                            tCharBagNum = 0;
                        }
                        else
                        {
                            tCharBagNum = GFunction.GetCardBagIndex(mTeamData[(Byte)cTeamSetting[i] - 1].charIdx[j]);
                        }

                        Byte tType = 0;     // Order
                        Byte tBagNum = 0;   // 카드 장수.. Bagnum
                        UInt16 tCharId = 0; // 카드 종류.. 실제 ID

                        tType = GFunction.GetCardBagOrder(mTeamData[(Byte)cTeamSetting[i] - 1].charIdx[j]);    // 팀 오더
                        tBagNum = (Byte)tCharBagNum;    // 가방번호
                        tCharId = (UInt16)GFunction.FindCharacterByIndex(mTeamData[(Byte)cTeamSetting[i] - 1].charIdx[j]).CardID;  // 카드 실제 ID

                        tPD.Push(tType);
                        tPD.Push(tBagNum);
                        tPD.Push(tCharId);
                    }
                }
            }

            // Send under message ids 5/1 and register a wait for the reply with the same ids and
            // packet.
            tPD.SendMsg(5, 1);  // 멀티팀 셋팅!!
            GData.mSODSocket.StartWaitServer(5, 1, tPD);
        }
    }

    /// <summary>
    /// 팀셋팅 정보를 보내자.
    /// </summary>
    void SendExploreTeamServer()
    {
        // The explore team always uses mTeamData[0]. Nothing is sent if its leader slot is empty.
        if (mTeamData[0].charIdx[mLeader] == -1)
            return;

        PacketData tPD = new PacketData();

        // Unlike SendServer, this packet has no count, team number or friend byte. It starts with
        // the one-based leader slot.
        tPD.Push((Byte)(mLeader + 1));

        // Explore teams have 6 slots. The friend slot is skipped, so 5 records follow the leader
        // byte.
        for (int i = 0; i < 6; i++)
        {
            if (i != mFriend)
            {
                int tCharBagNum = 0;
                if (mTeamData[0].charIdx[i] == -1)
                {
                    tCharBagNum = 0;
                }
                else
                {
                    tCharBagNum = GFunction.GetCardBagIndex(mTeamData[0].charIdx[i]);
                }

                Byte tOrderIdx = 0;
                Byte tBagNum = 0;
                UInt16 tCharId = 0;

                tOrderIdx = GFunction.GetCardBagOrder(mTeamData[0].charIdx[i]);
                tBagNum = (Byte)tCharBagNum;
                TCharacterData tCharData = GFunction.FindCharacterByIndex(mTeamData[0].charIdx[i]);
                tCharId = (UInt16)tCharData.CardID;

                tPD.Push(tOrderIdx);
                tPD.Push(tBagNum);
                tPD.Push(tCharId);
            }
        }

        // Send under ids 8/10 and register a wait for the reply, as the multi-team send does.
        tPD.SendMsg(8, 10);
        GData.mSODSocket.StartWaitServer(8, 10, tPD);
    }

    void SendAtkDefTeamNum()
    {
        // Only rank and fight team settings carry attack, defend and tactics team choices.
        if (mSettingType != SettingType.RANK_TEAM && mSettingType != SettingType.FIGHT_TEAM)
            return;

        // Copy the current choices into the mstatic fields before sending.
        mstaticChallengeNumber = mChallengeNumber;
        mstaticDefendNumber = mDefendNumber;
        mstaticTacticsNumber = mTacticsNum;

        // Three bytes: attack, defend and tactics team, each sent one-based. No reply wait is
        // registered.
        PacketData tPD = new PacketData();
        // 공격 팀!
        tPD.Push((Byte)(mChallengeNumber + 1));
        // 방어팀
        tPD.Push((Byte)(mDefendNumber + 1));
        // 전투팀
        tPD.Push((Byte)(mTacticsNum + 1));
        tPD.SendMsg(8, 7);
    }

    private void SendMainTeamNum()
    {
        PacketData tPD;

        if (mSettingType != SettingType.EXPLORE_TEAM)
        {
            // Sent only outside explore mode and only when the role's stored main team differs
            // from the selected one.
            if (GData.mRoleData.BattleMainTeam != mstaticMainTeamNumber)
            {
                // 메인 팀!
                tPD = new PacketData();
                // mstaticMainTeamNumber is zero-based. Team index 0 is sent as 1.
                tPD.Push((Byte)(mstaticMainTeamNumber + 1));
                tPD.SendMsg(5, 15);  // 메인팀
            }
        }
    }

    #region 팀 세팅에서 위치 계산 UI

    /// <summary>
    /// 리더 위치 조정
    /// </summary>
    void SetLeaderPos(int aIdx, Vector3 tPos, TTeam aTeam)
    {
        // The marker is placed first, then shifted by FixLeaderPos.
        aTeam.teamLeader.transform.localPosition = tPos;

        FixLeaderPos(aIdx, aTeam);
    }

    void SetFriendPos(int aIdx, Vector3 tPos, TTeam aTeam)
    {
        aTeam.teamFriend.transform.localPosition = tPos;

        FixFriendPos(aIdx, aTeam);
    }

    /// <summary>
    /// These overloads apply the same placement to the team currently shown.
    /// </summary>
    void SetLeaderPos(int aIdx, Vector3 tPos)
    {
        mTeam[mNowTeamNumber].teamLeader.transform.localPosition = tPos;

        FixLeaderPos(aIdx, mTeam[mNowTeamNumber]);
    }

    void SetFriendPos(int aIdx, Vector3 tPos)
    {
        mTeam[mNowTeamNumber].teamFriend.transform.localPosition = tPos;

        FixFriendPos(aIdx, mTeam[mNowTeamNumber]);
    }

    void FixLeaderPos(int aIdx, TTeam aTeam)
    {
        // 아바타 처리
        Vector3 tPos = aTeam.teamLeader.transform.localPosition;
        // aIdx is one-based. The marker moves up and right by half the slot's rarity sprite size:
        // a 100x140 sprite shifts it by (50, 70).
        tPos.x = tPos.x + (aTeam.teamMember[aIdx - 1].RareSprite.localSize.x / 2);
        tPos.y = tPos.y + (aTeam.teamMember[aIdx - 1].RareSprite.localSize.y / 2);
        aTeam.teamLeader.transform.localPosition = tPos;
    }

    void FixFriendPos(int aIdx, TTeam aTeam)
    {
        Vector3 tPos = aTeam.teamFriend.transform.localPosition;
        tPos.x = tPos.x + (aTeam.teamMember[aIdx - 1].RareSprite.localSize.x / 2);
        tPos.y = tPos.y + (aTeam.teamMember[aIdx - 1].RareSprite.localSize.y / 2);
        aTeam.teamFriend.transform.localPosition = tPos;
    }

    #endregion

    /// <summary>
    /// 리더 바꾸기 창
    /// </summary>
    void SetMemberObj(int aIdx)
    {
        // Clone the slot's card object under mChangeLeader at the same local position.
        GameObject tObj = UnityEngine.Object.Instantiate(mTeam[mNowTeamNumber].teamMember[aIdx].MemberObj);

        TransformUtil.SetParent(tObj, mChangeLeader);

        tObj.transform.localPosition = mTeam[mNowTeamNumber].teamMember[aIdx].MemberObj.transform.localPosition;
        // The clone is named with the one-based slot number only, with no prefix.
        tObj.name = (aIdx + 1).ToString();

        // Copy the slot's current card texture and sprites onto the clone's matching children.
        GameObjectUtil.FindChildGameObjectByName(tObj, "Card").GetComponent<UITexture>().mainTexture = mTeam[mNowTeamNumber].teamMember[aIdx].CardTexture.mainTexture;
        GameObjectUtil.FindChildGameObjectByName(tObj, "Sp_BackCardRare").GetComponent<UISprite>().spriteName = mTeam[mNowTeamNumber].teamMember[aIdx].ProfSprite.spriteName;
        GameObjectUtil.FindChildGameObjectByName(tObj, "Sp_CardRare").GetComponent<UISprite>().spriteName = mTeam[mNowTeamNumber].teamMember[aIdx].RareSprite.spriteName;

        // Depths put the card at the back (80), the rarity sprite next (81) and the back rarity
        // sprite on top (82).
        GameObjectUtil.FindChildGameObjectByName(tObj, "Card").GetComponent<UITexture>().depth = 80;
        GameObjectUtil.FindChildGameObjectByName(tObj, "Sp_BackCardRare").GetComponent<UISprite>().depth = 82;
        GameObjectUtil.FindChildGameObjectByName(tObj, "Sp_CardRare").GetComponent<UISprite>().depth = 81;
    }

    /// <summary>
    /// 스킬 텍스트 강제로 셋팅.
    /// </summary>
    void SetSkillText(TCharacterData charData)
    {
        // Refresh the leader and friend display before the skill text is replaced.
        UpdateLeaderAndFriend();

        UInt16 tSkillId = (UInt16)charData.BattleData().leaderSkill.skillID;
        string tSkillTitle = string.Empty;
        string tSkillText = string.Empty;

        // The skill counts as unlocked when its stageID is 0 or that stage is fully cleared.
        // Otherwise the title is just "[" and a common locked-skill string is shown.
        if (GFunction.ChkStageAllClear((int)charData.BattleData().leaderSkill.stageID)    // 스테이지 조건 체크
            || charData.BattleData().leaderSkill.stageID == 0)
        {
            //////////////////////////////////////////////////////////////////////
            // 스킬 텍스트.
            //////////////////////////////////////////////////////////////////////
            tSkillTitle = "[" + GFunction.GetSkillIntroNameStr(tSkillId);
            tSkillText = GFunction.GetSkillIntroTextStr(tSkillId);
        }
        else
        {
            tSkillTitle = "[";
            tSkillText = GFunction.GetCommStr(50176);
        }

        // Stop any running scroll and reset the position, so the new text does not continue the
        // old tween.
        mMoveTween.Kill();

        mSkillText.transform.localPosition = START_POS;
        mSkillTitle.text = tSkillTitle;
        mSkillTitle.effectColor = MAIN_EFFECT_COLOR;
        mSkillText.text = tSkillText;

        // Only text wider than 570 units scrolls, starting after a 1 second delay.
        if (mSkillText.printedSize.x > 570f)
        {
            MoveSkillText(1f);
        }
    }

    /// <summary>
    /// 스킬 텍스트 강제로 셋팅.
    /// 우선 리더팀의 리더스킬부터 고고!!!!
    /// </summary>
    void SetSkillTextTeamNum(int teamNum)
    {
        // Looks up the character in the mLeader slot of the given team, not of mNowTeamNumber.
        TCharacterData tLeaderChar = GFunction.FindCharacterByIndex(mTeamData[teamNum].charIdx[mLeader]);

        SetSkillText(tLeaderChar);
    }

    void SetSkillTextLeaderCharIdx(int leaderIdx)
    {
        TCharacterData leaderChar = GFunction.FindCharacterByIndex(leaderIdx);
        SetSkillText(leaderChar);
    }

    /// <summary>
    /// 스킬 텍스트 흐름
    /// </summary>
    void MoveSkillText(float delaySecs)
    {
        Vector3 tPos = END_POS;

        // The end x lies a full text width past -RESTART_POS.x: with RESTART_POS.x 300 and width
        // 800, it is -1100, so the text leaves the view completely.
        tPos.x = -RESTART_POS.x - mSkillText.printedSize.x;

        // Linear 5 second move. On completion it restarts with a 0.8 second delay, looping until
        // mMoveTween is killed.
        mMoveTween = DOTweentUtil.LocalMove(
            mSkillText.transform
            , tPos
            , 5f
            , delaySecs
            , Ease.Linear
            , () =>
            {
                // Jump back to the start point before the next pass.
                mSkillText.transform.localPosition = RESTART_POS;
                MoveSkillText(0.8f);
            });
    }
}
