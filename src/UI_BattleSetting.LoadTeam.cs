/*
 * Loads and edits the team layouts for a battle setup screen and animates the team and member
 * objects. LoadTeamData first calls GetTeamData, which copies rosters into mTeamData from the
 * static saved copies when mStaticGoToPage is not -1 and from GData otherwise. It then places the
 * character held by UI_Bag2.Get_SaveCharData into slot mStaticMemberLineUp. mNowTeamNumber picks
 * the team that swaps, hit tests and masks act on, and the mIsTeamMoving and mIsMemberMove flags
 * are cleared only in tween callbacks.
 */
using DG.Tweening;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_BattleSetting : UISingleton<UI_BattleSetting>
{
    /// <summary>
    /// Explore mode fills only team 0 and fixes mNowTeamNumber at 0; every other mode fills all
    /// five teams. Each team copies ten charIdx entries plus friendIdx and leaderIdx.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GetTeamData()
    {
        if (SettingType.EXPLORE_TEAM == mSettingType)
        {
            this.mNowTeamNumber = 0;
            if (mStaticGoToPage != -1)
            {
                mTeamData[0] = new TBattleTeam(true);
                for (int i = 0; i < 10; ++i)
                {
                    this.mTeamData[0].charIdx[i] = mStaticSaveExploreTeam.charIdx[i];
                }
                this.mTeamData[0].friendIdx = mStaticSaveExploreTeam.friendIdx;
                this.mTeamData[0].leaderIdx = mStaticSaveExploreTeam.leaderIdx;
            }
            else
            {
                mTeamData[0] = new TBattleTeam(true);
                for (int i = 0; i < 10; ++i)
                {
                    this.mTeamData[0].charIdx[i] = GData.mExploreBattleTeam.charIdx[i];
                }
                this.mTeamData[0].friendIdx = GData.mExploreBattleTeam.friendIdx;
                this.mTeamData[0].leaderIdx = GData.mExploreBattleTeam.leaderIdx;
            }
            return;
        }

        for (int i = 0; i < 5; i++)
        {
            mTeamData[i] = new TBattleTeam(true);

            if (mStaticGoToPage != -1)
            {
                // Tactics, challenge and defend numbers are restored only for RANK_TEAM, and only
                // challenge and defend for FIGHT_TEAM; other modes keep their current values.
                mNowTeamNumber = mStaticNowTeamNumber;

                if (mSettingType == SettingType.RANK_TEAM)
                {
                    mTacticsNum = mstaticTacticsNumber;
                    mChallengeNumber = mstaticChallengeNumber;
                    mDefendNumber = mstaticDefendNumber;
                }
                else if (mSettingType == SettingType.FIGHT_TEAM)
                {
                    mChallengeNumber = mstaticChallengeNumber;
                    mDefendNumber = mstaticDefendNumber;
                }

                for (int j = 0; j < 10; ++j)
                {
                    this.mTeamData[i].charIdx[j] = mStaticSaveTeam[i].charIdx[j];
                }
                this.mTeamData[i].friendIdx = mStaticSaveTeam[i].friendIdx;
                this.mTeamData[i].leaderIdx = mStaticSaveTeam[i].leaderIdx;
            }
            else
            {
                for (int j = 0; j < 10; ++j)
                {
                    this.mTeamData[i].charIdx[j] = GData.BattleTeam[i].charIdx[j];
                }
                this.mTeamData[i].friendIdx = GData.BattleTeam[i].friendIdx;
                this.mTeamData[i].leaderIdx = GData.BattleTeam[i].leaderIdx;
            }
        }
    }

    /// <summary>
    /// GetTeamData must run first, because the page-0 step below edits the team it has just filled.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadTeamData()
    {
        GetTeamData();

        if (mStaticGoToPage == 0)
        {
            int saveCharIdx = (int)UI_Bag2.Get_SaveCharData.Index;
            int sameIdx = 0;
            for (int j = 0; j < 10; ++j)
            {
                if (j != mStaticMemberLineUp && mTeamData[mNowTeamNumber].charIdx[j] == saveCharIdx)
                {
                    sameIdx = j;
                }
            }

            // A value of -1 means no character was chosen, so the team is left as loaded and the
            // change flag stays unset.
            if (saveCharIdx != -1)
            {
                mRecordChangeTeamSetting[mNowTeamNumber] = 1;

                // Choosing the character already in the target slot empties that slot. Otherwise,
                // with lineup 1 and the character in slot 3, slot 3 takes slot 1's old character
                // and slot 1 takes the chosen one, so the character never appears twice.
                if (mTeamData[mNowTeamNumber].charIdx[mStaticMemberLineUp] == saveCharIdx)
                {
                    mTeamData[mNowTeamNumber].charIdx[mStaticMemberLineUp] = -1;
                }
                else
                {
                    if (mTeamData[mNowTeamNumber].charIdx[sameIdx] == saveCharIdx)
                    {
                        mTeamData[mNowTeamNumber].charIdx[sameIdx] = mTeamData[mNowTeamNumber].charIdx[mStaticMemberLineUp];
                    }

                    mTeamData[mNowTeamNumber].charIdx[mStaticMemberLineUp] = saveCharIdx;
                }
            }
        }

        // When the explore leader's slot is empty, the highest slot holding a positive index
        // becomes leader. A team with no positive entry keeps its old leaderIdx.
        if (mSettingType == SettingType.EXPLORE_TEAM && mTeamData[0].charIdx[(int)mTeamData[0].leaderIdx] < 0)
        {
            for (int k = 0; k < 10; ++k)
            {
                if (mTeamData[0].charIdx[k] > 0)
                {
                    mTeamData[0].leaderIdx = (byte)k;
                }
            }
        }
    }

    /// <summary>
    /// Each of the three tactic boxes reads consecutive common-string indices from the two base
    /// constants. With mTacticsNum 2 the button shows string 50042 followed by the title at
    /// TACTIC_TITLE_COMMSTR_IDX + 2.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetTacticsLabel()
    {
        for (int i = 0; i < 3; i++)
        {
            this.mTacticsBoxInfoL[i].text = GFunction.GetCommStr(TACTIC_INFO_COMMSTR_IDX + i);
            this.mTacticsBoxTitleL[i].text = GFunction.GetCommStr(TACTIC_TITLE_COMMSTR_IDX + i);
        }
        this.mTacticsBtn.SetBtnLabel(GFunction.GetCommStr(50042) + GFunction.GetCommStr(TACTIC_TITLE_COMMSTR_IDX + this.mTacticsNum));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ChkMemberState(TBattleTeam teamData, TMember tMember, int memberIdx)
    {
        // Slots with an index of 0 or below count as empty and get no state bar.
        if (teamData.charIdx[memberIdx] <= 0)
        {
            return;
        }

        // Both checks can only switch the bar on, never off. When a character is both dead and in
        // the infirmary, the infirmary text 50062 is written last and is the one shown.
        if (this.ChkLifeIsDead(teamData.charIdx[memberIdx]))
        {
            GameObjectUtil.SetGobjActive(tMember.StateBar, this.ChkLifeIsDead(teamData.charIdx[memberIdx]));
            tMember.SetStateStr(50067);
        }

        if (GFunction.ChkIsInInfirmary(teamData.charIdx[memberIdx]))
        {
            GameObjectUtil.SetGobjActive(tMember.StateBar, GFunction.ChkIsInInfirmary(teamData.charIdx[memberIdx]));
            tMember.SetStateStr(50062);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitTeamPos()
    {
        // Shifts the whole list by the negative of the current team's x, so that team sits at the
        // list's origin. ClickSwitchTeam's slide uses the same rule.
        TransformUtil.SetLocalPositionX(this.mTeamList.transform, -this.mTeam[this.mNowTeamNumber].teamObj.transform.localPosition.x);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private GameObject GetHitObj()
    {
        Ray ray = mMainCamera.ScreenPointToRay(Input.mousePosition);
        // Only the first collider along the ray is tested, so anything in front of a member hides
        // it. mOutHintObj wins over the members of the current team.
        if (Physics.Raycast(ray, out var hitInfo, 100000f))
        {
            if (hitInfo.collider.gameObject == mOutHintObj)
            {
                return mOutHintObj;
            }
            for (int j = 0; j < mTeam[mNowTeamNumber].teamMember.Length; j++)
            {
                TMember tMember = mTeam[mNowTeamNumber].teamMember[j];
                if (hitInfo.collider.gameObject == tMember.MemberObj)
                {
                    return tMember.MemberObj;
                }
            }
        }

        return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void MoveSwitchMember(TMember dropMember, TMember hitMember, int dropIdx, int hitIdx)
    {
        // The instance and the two starting positions are captured before the tweens begin,
        // because each tween moves the other member's transform while the two run together.
        var dsm = this;

        if (GData.mIsNovice)
        {
            UI_NoviceTeaching.CheckNovice(203, 203012, new object[0]);
        }

        var dragpos = dropMember.MemberObj.transform.localPosition;
        var targetpos = hitMember.MemberObj.transform.localPosition;

        DOTweentUtil.LocalMove(dropMember.MemberObj.transform, hitMember.MemberObj.transform.localPosition, 0.4f
            , Ease.OutCubic, () =>
            {
                dropMember.MemberObj.transform.localPosition = targetpos;

                dsm.SetMask(hitMember.MemberIdx + 1, true);
                dsm.SetMask(dropMember.MemberIdx + 1, false);

                // The charIdx entries are swapped only in RANK_TEAM; in other modes the swap moves
                // the objects but leaves the data unchanged.
                if (dsm.mSettingType == SettingType.RANK_TEAM)
                {
                    var hitChar = dsm.mTeamData[dsm.mNowTeamNumber].charIdx[hitIdx];
                    dsm.mTeamData[dsm.mNowTeamNumber].charIdx[hitIdx] = dsm.mTeamData[dsm.mNowTeamNumber].charIdx[dropIdx];
                    dsm.mTeamData[dsm.mNowTeamNumber].charIdx[dropIdx] = hitChar;
                }
                // The state bars are refreshed for both swapped slots and then for slot 0 of team
                // 0. mIsMemberMove is released only after that, so a new drag cannot begin
                // mid-swap.
                dsm.ChkMemberState(dsm.mTeamData[dsm.mNowTeamNumber], dsm.mTeam[dsm.mNowTeamNumber].teamMember[hitMember.MemberIdx], hitMember.MemberIdx);
                dsm.ChkMemberState(dsm.mTeamData[dsm.mNowTeamNumber], dsm.mTeam[dsm.mNowTeamNumber].teamMember[dropMember.MemberIdx], dropMember.MemberIdx);

                dsm.SetMask(true);
                dsm.ChkMemberState(dsm.mTeamData[0], dsm.mTeam[0].teamMember[0], 0);
                dsm.mIsMemberMove = false;
            });
        DOTweentUtil.LocalMove(hitMember.MemberObj.transform, dropMember.MemberObj.transform.localPosition, 0.4f
            , Ease.OutCubic, () =>
            {
                // The second tween only snaps the hit member to the drop member's start position;
                // the data updates all happen in the first tween's callback.
                hitMember.MemberObj.transform.localPosition = dragpos;
            });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ClickSwitchTeam(GameObject aBtn)
    {
        // The flag blocks new clicks until the slide callback clears it.
        if (mIsTeamMoving)
        {
            return;
        }
        var teamList = this.mTeamList.transform;
        float num = 0f;
        Vector3 position;

        int teamNum = 0;

        this.mIsTeamMoving = true;
        var dsv = this;

        // One button name steps to mNowTeamNumber - 1 and the other to + 1, each passed through
        // CheckTeamNumber. A team object is created and pre-filled the first time it is visited.
        if (aBtn.name == ObfuscatedPrefs.DeObfuscateKey("T1000043"))
        {
            teamNum = this.CheckTeamNumber(this.mNowTeamNumber - 1);
            if (this.mTeam[teamNum].teamObj == null)
            {
                this.SetTeamObj(teamNum);
                this.PreSetTeamData(teamNum);
            }
            // When the target is team 0 or 4, its object is placed one spacing step from the
            // current team. For example, with mNowTeamNumber 0 the previous step puts it at x =
            // -TEAM_OBJ_SPACING, and the list then slides to +TEAM_OBJ_SPACING.
            if (teamNum == 4 || teamNum == 0)
            {
                TransformUtil.SetLocalPositionX(this.mTeam[teamNum].teamObj.transform, (this.mNowTeamNumber - 1) * TEAM_OBJ_SPACING);
                num = (this.mNowTeamNumber - 1) * TEAM_OBJ_SPACING;
            }
            else
            {
                position = this.mTeam[teamNum].teamObj.transform.localPosition;
                num = position.x;
            }
        }
        else
        {
            if (!(aBtn.name == ObfuscatedPrefs.DeObfuscateKey("T1000044")))
            {
                return;
            }
            teamNum = this.CheckTeamNumber(this.mNowTeamNumber + 1);
            if (this.mTeam[teamNum].teamObj == null)
            {
                this.SetTeamObj(teamNum);
                this.PreSetTeamData(teamNum);
            }
            if (teamNum == 0 || teamNum == 4)
            {
                TransformUtil.SetLocalPositionX(this.mTeam[teamNum].teamObj.transform, (this.mNowTeamNumber + 1) * TEAM_OBJ_SPACING);
                num = (this.mNowTeamNumber + 1) * TEAM_OBJ_SPACING;
            }
            else
            {
                position = this.mTeam[teamNum].teamObj.transform.localPosition;
                num = position.x;
            }
        }

        // Sliding the list to -num brings the target team to the origin. The callback refreshes
        // that team's data and reopens input.
        DOTweentUtil.LocalMove(teamList, new Vector3(-num, 0f, 0f), 0.5f, Ease.InOutQuart, () =>
        {
            dsv.PreSetTeamData(teamNum);
            dsv.mIsTeamMoving = false;
        });
    }

    // Applies the masking that the friend's slot calls for, as after a swap.
    private void SetMask(bool isOpen)
    {
        SetMask(mFriend + 1, isOpen);
    }

    /// <summary>
    /// aIdx is one-based, as the swap code passes MemberIdx + 1. It is compared with mFriend + 1
    /// and mLeader + 1 and indexes teamMember[aIdx - 1].
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetMask(int aIdx, bool isOpen)
    {
        // In BESIEGE_TEAM, a change to the friend or leader slot masks slots 6 to 9, and a change
        // to a slot above 6 masks the friend and leader slots, so the two groups mask each other.
        if (mSettingType == SettingType.BESIEGE_TEAM)
        {
            if (aIdx == mFriend + 1 || aIdx == mLeader + 1)
            {
                for (int i = 6; i < 10; i++)
                {
                    mTeam[mNowTeamNumber].teamMember[i].SetMask(isOpen, true);
                }
            }
            else if (aIdx > 6)
            {
                mTeam[mNowTeamNumber].teamMember[mFriend].SetMask(isOpen, true);
                mTeam[mNowTeamNumber].teamMember[mLeader].SetMask(isOpen, true);
            }
            return;
        }

        // Outside siege mode, any aIdx above 6 forces slots 6 to 9 open whatever isOpen says. Only
        // the rank and fight modes then mask the single slot itself.
        if (aIdx > 6)
        {
            for (int i = 6; i < 10; i++)
            {
                mTeam[mNowTeamNumber].teamMember[i].SetMask(true, true);
            }
        }

        if (mSettingType == SettingType.RANK_TEAM || mSettingType == SettingType.FIGHT_TEAM)
        {
            mTeam[mNowTeamNumber].teamMember[aIdx - 1].SetMask(isOpen, true);
        }
    }
}
