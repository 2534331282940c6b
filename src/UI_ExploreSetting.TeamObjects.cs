/*
 * Builds and fills the team pages of the explore setup screen. Each page is a clone of a sample
 * object with ten card slots, and the pages sit side by side at TEAM_OBJ_SPACING steps under
 * mTeamList. PreSetTeamData copies a stored battle team and draws its cards; the friend slot is
 * always drawn from mFriendCardId, and range and state flags are added per slot unless
 * mIsChkConnectBattleMember is set. SetFightTeamMemberData draws the fight team of mPlayerId into
 * the first page. The switch buttons lead to ArrivalTargetPos, which wraps the page index over
 * 0–4, refreshes the page label, skill text and leader colour, and re-reads leader and friend when
 * they changed.
 */
using System;
using UnityEngine;

public partial class UI_ExploreSetting : UISingleton<UI_ExploreSetting>
{
    #region event

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void ChkMainBtnState()
    {
        // Only the effect colour tells the main team apart; the label text is the same in both
        // branches.
        if (mNowTeamNumber == GData.mRoleData.BattleMainTeam)
        {
            mTeam[mNowTeamNumber].leaderL.effectColor = MAIN_EFFECT_COLOR;
            mTeam[mNowTeamNumber].leaderL.text = "" + mLeaderStr;
        }
        else
        {
            mTeam[mNowTeamNumber].leaderL.effectColor = ORI_EFFECT_COLOR;
            mTeam[mNowTeamNumber].leaderL.text = "" + mLeaderStr;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private GameObject CreateTeamObject(GameObject aObj)
    {
        GameObject tTeamObj = null;
        tTeamObj = UnityEngine.Object.Instantiate(aObj) as GameObject;

        // The clone is switched on and placed under mTeamList, so shifting mTeamList scrolls all
        // pages together.
        tTeamObj.SetActive(true);

        TransformUtil.SetParent(tTeamObj, mTeamList);
        // Every page gets the same name, so pages cannot be told apart by name.
        tTeamObj.name = "Team_";

        return tTeamObj;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetTeamObj(int teamNum)
    {
        // Indices above 5 are ignored, and at most five pages are ever built however often this is
        // called, since mCreateMemberCount counts the pages already made.
        if (teamNum > 5) { return; }
        if (mCreateMemberCount < 5)
        {
            GameObject teamObj = CreateTeamObject(mTeamSampleObj);
            TTeam team = new TTeam(teamObj);
            // Each team holds ten slots, "Card_1" to "Card_10" (the long press reads the slot after a '_').
            for (int i = 0; i < 10; i++)
            {
                GameObject tCard = GameObjectUtil.FindChildGameObjectByName(team.teamObj, "Card_" + (i + 1));
                TMember tMember = new TMember(tCard);
                team.teamMember[i] = tMember;

                // All ten slots share the same long-press handler, GoToCharacterInfo.
                G_EventLongClick.Get(tMember.cardObj).onLongClick = GoToCharacterInfo;
            }
            mTeam[teamNum] = team;
            // Pages sit at fixed steps: page 3 starts at x = 3 × TEAM_OBJ_SPACING.
            // ArrivalTargetPos uses the same formula when it scrolls.
            float sx = teamNum * TEAM_OBJ_SPACING;// 隊伍位置得照最大隊伍數;
            mTeam[teamNum].teamObj.transform.localPosition = new Vector2(sx, 0);
            mCreateMemberCount++;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetTeamNumLebal(int tNum)
    {
        // Indices 0 to 4 map to common strings 50001 to 50005. Any other value leaves the label
        // unchanged.
        switch (tNum)
        {
            case 0: mNowTeamNumL.text = GFunction.GetCommStr(50001); break;
            case 1: mNowTeamNumL.text = GFunction.GetCommStr(50002); break;
            case 2: mNowTeamNumL.text = GFunction.GetCommStr(50003); break;
            case 3: mNowTeamNumL.text = GFunction.GetCommStr(50004); break;
            case 4: mNowTeamNumL.text = GFunction.GetCommStr(50005); break;
        }
    }

    /// <summary>
    /// 檢查隊伍編號，並返回一個適當的值;
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private int CheckTeamNumber(int tNum)
    {
        // The index wraps at both ends: stepping down from 0 gives -1, which becomes 4, and
        // stepping up from 4 gives 5, which becomes 0.
        if (tNum < 0) { tNum = 4; return tNum; }
        if (tNum > 4) { tNum = 0; return tNum; }
        return tNum;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void ArrivalTargetPos(GameObject aObj, bool resetPos)
    {
        // Only the two switch buttons change the page. For any other object the method just runs
        // the leader/friend check and clears the drag state below.
        if (aObj == mSwitchTeamLBtn || aObj == mSwitchTeamRBtn)
        {
            // The button's name picks the direction: the R button steps down and the L button
            // steps up. A switch button with neither name leaves the index as it is, but the
            // label, skill text and leader colour are still refreshed.
            if (aObj.name == "Card_R_BTN")
            {
                mNowTeamNumber--;
            }
            else if (aObj.name == "Card_L_BTN")
            {
                mNowTeamNumber++;
            }

            // The wrap must come before the label update and the array lookups, because mTeam and
            // GData.BattleTeam are indexed by this value.
            mNowTeamNumber = CheckTeamNumber(mNowTeamNumber);
            SetTeamNumLebal(mNowTeamNumber);
            SetSkillText(mNowTeamNumber);

            ChkMainBtnState();

            // For page 2 the page is set to x = 2 × spacing and the list to −2 × spacing, so the
            // chosen page lands at the list parent's zero.
            if (resetPos)
            {
                TransformUtil.SetLocalPositionX(mTeam[mNowTeamNumber].teamObj.transform, 
                                                mNowTeamNumber * TEAM_OBJ_SPACING);
                TransformUtil.SetLocalPositionX(mTeamList.transform, -mTeam[mNowTeamNumber].teamObj.transform.localPosition.x);
            }
        }

        // The check compares against the mLeader and mFriend values cached by PreSetTeamData, so
        // UpdateLeaderAndFriend runs only when the stored team has changed since then.
        if (GData.BattleTeam[mNowTeamNumber].leaderIdx != mLeader
            || GData.BattleTeam[mNowTeamNumber].friendIdx != mFriend)
        {
            UpdateLeaderAndFriend();
        }

        // These two are cleared on every path, so a new drag or switch can start.
        mIsTeamMoving = false;
        mDragMoveCount = 0;
    }

    #endregion

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void PreSetTeamData(int teamNum)
    {
        TBattleTeam tBTeam = new TBattleTeam(true);// 防止資料被更動(新創立的陣列，不會有舊陣列的參址);

        #region for迴圈

        // This first pass blanks all ten slots: it clears the texture, sets the placeholder rarity
        // sprite and hides the class icon, so nothing from an earlier draw remains.
        for (int i = 0; i < 10; i++)
        {
            tBTeam.charIdx[i] = GData.BattleTeam[teamNum].charIdx[i];

            mTeam[teamNum].teamMember[i].cardT.mainTexture = null;
            mTeam[teamNum].teamMember[i].classS.spriteName = string.Empty;
            mTeam[teamNum].teamMember[i].rareS.spriteName = "Adl7028_S";
            ((Behaviour)mTeam[teamNum].teamMember[i].classS).enabled = false;
        }
        tBTeam.leaderIdx = GData.BattleTeam[teamNum].leaderIdx;
        tBTeam.friendIdx = GData.BattleTeam[teamNum].friendIdx;

        // mLeader and mFriend are cached here, and ArrivalTargetPos and SetLeaderFriendLabelPos
        // read them later.
        mLeader = tBTeam.leaderIdx;
        mFriend = tBTeam.friendIdx;

        for (int j = 0; j < 10; j++)
        {
            // The friend slot is skipped here because it is drawn from mFriendCardId further down,
            // not from charIdx.
            if (j == mFriend) { continue; }

            // An index of zero or less marks an empty slot.
            if (tBTeam.charIdx[j] > 0)
            {
                TCharacterData tCData = GFunction.FindCharacterByIndex(tBTeam.charIdx[j]);
                ushort pSet = (ushort)tCData.CardID;
                GTextureSys.SetCharHeadTexEX(mTeam[teamNum].teamMember[j].cardT, pSet);
                mTeam[teamNum].teamMember[j].rareS.spriteName = GFunction.GetCharacterRarityPic(pSet);
                ((Behaviour)mTeam[teamNum].teamMember[j].rareS).enabled = true;
                mTeam[teamNum].teamMember[j].classS.spriteName = GFunction.GetCharacterProfessionPic(pSet);
                ((Behaviour)mTeam[teamNum].teamMember[j].classS).enabled = true;
            }
            else
            {
                mTeam[teamNum].teamMember[j].cardT.mainTexture = null;
                mTeam[teamNum].teamMember[j].rareS.spriteName = "Adl7028_S";
                mTeam[teamNum].teamMember[j].classS.spriteName = string.Empty;
                ((Behaviour)mTeam[teamNum].teamMember[j].classS).enabled = false;
            }
        }

        #endregion

        // The labels are moved onto the card positions. The slot index is made one-based because
        // SetLeaderFriendLabelPos compares it against mLeader + 1 and mFriend + 1.
        Vector3 sFv = mTeam[teamNum].teamMember[mFriend].cardObj.transform.localPosition;
        Vector3 sLv = mTeam[teamNum].teamMember[mLeader].cardObj.transform.localPosition;

        SetLeaderFriendLabelPos(mFriend + 1, sFv, mTeam[teamNum]);
        SetLeaderFriendLabelPos(mLeader + 1, sLv, mTeam[teamNum]);

        GTextureSys.SetCharHeadTexEX(mTeam[teamNum].teamMember[mFriend].cardT, mFriendCardId);
        mTeam[teamNum].teamMember[mFriend].classS.spriteName = GFunction.GetCharacterProfessionPic(mFriendCardId);
        ((Behaviour)mTeam[teamNum].teamMember[mFriend].classS).enabled = true;
        ((Behaviour)mTeam[teamNum].teamMember[mFriend].rareS).enabled = true;
        mTeam[teamNum].teamMember[mFriend].rareS.spriteName = GFunction.GetCharacterRarityPic(mFriendCardId);

        if (!mIsChkConnectBattleMember)
        {
            for (int ii = 0; ii < 10; ii++)
            {
                ushort tCardId = 0;
                // Each slot's range flag comes from isInRange, given the character index, the slot
                // and the team.
                mTeam[teamNum].teamMember[ii].SetRange(isInRange(tBTeam.charIdx[ii], (short)ii, teamNum));

                if (ii == mFriend)
                {
                    // The friend slot takes its card id from mFriendCardId, so the dead and
                    // infirmary checks do not apply to it.
                    tCardId = mFriendCardId;
                }
                else
                {
                    TCharacterData tCharData = GFunction.FindCharacterByIndex(tBTeam.charIdx[ii]);
                    tCardId = (ushort)tCharData.CardID;

                    if (tBTeam.charIdx[ii] > 0)
                    {
                        // Dead (string 50067) and infirmary (string 50062) share one state bar.
                        // When both hold, the infirmary text is set last and stays. The bar is
                        // only switched on here, never off.
                        if (ChkLifeIsDead(tBTeam.charIdx[ii]))
                        {
                            GameObjectUtil.SetGobjActive(mTeam[teamNum].teamMember[ii].StateBar, true);
                            mTeam[teamNum].teamMember[ii].SetStateStr(50067);
                        }

                        if (GFunction.ChkIsInInfirmary(tBTeam.charIdx[ii]))
                        {
                            GameObjectUtil.SetGobjActive(mTeam[teamNum].teamMember[ii].StateBar, true);
                            mTeam[teamNum].teamMember[ii].SetStateStr(50062);
                        }
                    }
                }

                // The class check runs for every slot, the friend slot included, and its string
                // 50079 replaces any state text set earlier.
                if (ChkMemberClass(GFunction.GetBattleCharData(tCardId)))
                {
                    GameObjectUtil.SetGobjActive(mTeam[teamNum].teamMember[ii].StateBar, true);
                    mTeam[teamNum].teamMember[ii].SetStateStr(50079);
                }
            }

            // The range the loop gave the friend slot is replaced by ChkFriendRange, and the same
            // result is kept per team in mIsFriendRangeEnough.
            mTeam[teamNum].teamMember[mFriend].SetRange(ChkFriendRange(teamNum));
            mIsFriendRangeEnough[teamNum] = ChkFriendRange(teamNum);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetFightTeamMemberData()
    {
        TFightTeamData tFData = GData.mTFightTeamDataDic[mPlayerId];

        mLeader = tFData.leaderIdx;
        mFriend = tFData.friendIdx;

        // memberDataAy holds nine members without the friend, and tSlot skips the friend slot.
        // With mFriend = 3, members 0–2 go to slots 0–2 and members 3–8 go to slots 4–9.
        for (int i = 0; i < 9; i++)
        {
            int tSlot = (i < mFriend) ? i : i + 1;
            if (tFData.memberDataAy[i].cardId > 0)
            {
                GTextureSys.SetCharHeadTexEX(mTeam[0].teamMember[tSlot].cardT, (ushort)tFData.memberDataAy[i].cardId);
                mTeam[0].teamMember[tSlot].rareS.spriteName = GFunction.GetCharacterRarityPic((ushort)tFData.memberDataAy[i].cardId);
                ((Behaviour)mTeam[0].teamMember[tSlot].rareS).enabled = true;
                mTeam[0].teamMember[tSlot].classS.spriteName = GFunction.GetCharacterProfessionPic((ushort)tFData.memberDataAy[i].cardId);
                ((Behaviour)mTeam[0].teamMember[tSlot].classS).enabled = true;
            }
            else
            {
                mTeam[0].teamMember[tSlot].cardT.mainTexture = null;
                mTeam[0].teamMember[tSlot].rareS.spriteName = "Adl7028_S";
                mTeam[0].teamMember[tSlot].classS.spriteName = string.Empty;
                ((Behaviour)mTeam[0].teamMember[tSlot].classS).enabled = false;
            }
        }

        // The friend slot is filled last from mFriendCardId, the same way PreSetTeamData does it.
        GTextureSys.SetCharHeadTexEX(mTeam[0].teamMember[mFriend].cardT, mFriendCardId);
        mTeam[0].teamMember[mFriend].rareS.spriteName = GFunction.GetCharacterRarityPic((ushort)mFriendCardId);
        ((Behaviour)mTeam[0].teamMember[mFriend].rareS).enabled = true;
        mTeam[0].teamMember[mFriend].classS.spriteName = GFunction.GetCharacterProfessionPic((ushort)mFriendCardId);
        ((Behaviour)mTeam[0].teamMember[mFriend].classS).enabled = true;

        Vector3 xvFv = mTeam[0].teamMember[mFriend].cardObj.transform.localPosition;
        Vector3 xvLv = mTeam[0].teamMember[mLeader].cardObj.transform.localPosition;

        // The two-argument overload moves the labels of page mNowTeamNumber, not those of page 0
        // where the cards were drawn.
        SetLeaderFriendLabelPos(mFriend + 1, xvFv);
        SetLeaderFriendLabelPos(mLeader + 1, xvLv);

        SetFightTeamSkillText();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetLeaderFriendLabelPos(int aIdx, Vector3 tPos, TTeam aTeam)
    {
        // aIdx is one-based. If leader and friend share a slot, both labels move; if neither
        // matches, only FixLeaderFriendLabelPos runs.
        if (aIdx == mLeader + 1)
        {
            aTeam.teamLeader.transform.localPosition = tPos;
        }
        if (aIdx == mFriend + 1)
        {
            aTeam.teamFriend.transform.localPosition = tPos;
        }
        FixLeaderFriendLabelPos(aIdx, aTeam);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetLeaderFriendLabelPos(int aIdx, Vector3 tPos)
    {
        // This works like the overload above, but on the page currently shown instead of a given
        // team.
        if (aIdx == mLeader + 1)
        {
            mTeam[mNowTeamNumber].teamLeader.transform.localPosition = tPos;
        }
        if (aIdx == mFriend + 1)
        {
            mTeam[mNowTeamNumber].teamFriend.transform.localPosition = tPos;
        }
        FixLeaderFriendLabelPos(aIdx, mTeam[mNowTeamNumber]);
    }
}
