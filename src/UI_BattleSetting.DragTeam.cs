/*
 * Handles the team-setting screen's horizontal team carousel, member-slot taps and leader
 * selection. OnDragTeam moves the team list by half of each drag step and adds the raw step to
 * mDragMoveCount. DragTeamEnd then tweens to the previous team, the next team or back to the
 * current one, and sets mIsTeamMoving for as long as the tween runs. Every entry point returns
 * early while mIsTeamMoving is set. GoToCharacterBag stores the current team and slot in static
 * fields and opens the character bag, whose page-enter callback reads them back. Btn_LeaderChange
 * puts the screen into a leader-pick mode, and each tap in that mode is handled by SetLeaderData.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

public partial class UI_BattleSetting : UISingleton<UI_BattleSetting>
{
#region INNER
    public enum ESettingType { DEFENCE_TEAM, FIGHT_TEAM, EXPLORE_TEAM, RANK_TEAM};
#endregion

#region function
    [MethodImpl(MethodImplOptions.NoInlining)]
    void DragTeamEnd()
    {
        // Ignore a second release while a snap tween is still running, so two tweens never fight
        // over the list position.
        if (mIsTeamMoving)
            return;
        mIsTeamMoving = true;
        int tTid = 0;
        float tDx = 0;
        Transform trans = mTeamList.transform;
        GameObject tBtn = null;
        // A total drag to the right beyond DRAG_TEAM_MOVECOUNT goes to the previous team. A total
        // drag to the left below -175 goes to the next team. Any smaller drag snaps back to the
        // current team.
        if (mDragMoveCount > DRAG_TEAM_MOVECOUNT)
        {
            tTid = CheckTeamNumber(mNowTeamNumber - 1);
            // When the neighbour index comes back as 4, the target x is worked out from the slot
            // spacing instead of read from the team object. OnDragTeam moved team 4's object to
            // that same x. For example, with mNowTeamNumber 0 the target is -TEAM_OBJ_SPACING, so
            // the list moves to +TEAM_OBJ_SPACING.
            if (tTid == 4)
                tDx = (mNowTeamNumber - 1) * TEAM_OBJ_SPACING;
            else
                tDx = mTeam[tTid].teamObj.transform.localPosition.x;
            tBtn = mSwitchTeamLBtn;
        }
        else if (mDragMoveCount < -175)
        {
            tTid = CheckTeamNumber(mNowTeamNumber + 1);
            // This mirrors the left case for team index 0, which OnDragTeam placed at
            // (mNowTeamNumber + 1) * TEAM_OBJ_SPACING.
            if (tTid == 0)
                tDx = (mNowTeamNumber + 1) * TEAM_OBJ_SPACING;
            else
                tDx = mTeam[tTid].teamObj.transform.localPosition.x;
            tBtn = mSwitchTeamRBtn;
        }
        else
        {
            tTid = mNowTeamNumber;
            Vector3 tTransTeamObjPos = mTeam[mNowTeamNumber].teamObj.transform.localPosition;
            tDx = tTransTeamObjPos.x;
        }
        // This is true whenever the target is team 0 or team 4. That includes a snap back while
        // the current team is 0 or 4, and in that case the current team's data and object are
        // rebuilt after the tween.
        bool tIsResetPos = tTid == 4 || tTid == 0;
        // The list is moved by the negative of the target team's x, so that team ends up centred.
        DOTweentUtil.LocalMove(trans, new Vector3(-tDx, 0), .4F, DG.Tweening.Ease.OutQuart, delegate()
        {
            if (tIsResetPos)
            {
                PreSetTeamData(mNowTeamNumber);
                SetTeamObj(mNowTeamNumber);
            }
            if (tBtn != null)
                GameObjectUtil.SetGobjActive(tBtn, true);
            // The moving flag is cleared before ArrivalTargetPos runs, so any input that method
            // triggers is not blocked.
            mIsTeamMoving = false;
            ArrivalTargetPos(tBtn, tIsResetPos);
        });
    }

    //Player拖Team時會觸發
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnDragTeam(GameObject aObj, Vector2 dragVec)
    {
        if (mIsTeamMoving)
            return;
        float tDragMouseX = dragVec.x;
        int tUseTeam = 0;
        // The sign of the drag picks the neighbour: a positive x reveals the previous team and a
        // zero or negative x reveals the next one.
        if (tDragMouseX > 0)
        {
            tUseTeam = CheckTeamNumber(mNowTeamNumber - 1);
            // A neighbour's team object is built only when the drag first reveals it.
            if (mTeam[tUseTeam].teamObj == null)
            {
                SetTeamObj(tUseTeam);
                PreSetTeamData(tUseTeam);
            }
            // Teams 0 and 4 are moved to the slot just beside the current team before they can be
            // seen. For example, when mNowTeamNumber is 0, team 4 is placed at -TEAM_OBJ_SPACING.
            if (tUseTeam == 4 || tUseTeam == 0)
            {
                Vector3 tSetPos = mTeam[tUseTeam].teamObj.transform.localPosition;
                if (tSetPos.x != (mNowTeamNumber - 1) * TEAM_OBJ_SPACING)
                    TransformUtil.SetLocalPositionX(mTeam[tUseTeam].teamObj.transform, (mNowTeamNumber - 1) * TEAM_OBJ_SPACING);
            }
            // The full step is added to the count, but the list moves only half of it. A 40-pixel
            // drag adds 40 to mDragMoveCount and moves the list 20.
            mDragMoveCount += tDragMouseX;
            TransformUtil.SetLocalPositionX(mTeamList.transform, mTeamList.transform.localPosition.x + (tDragMouseX / 2));
        }
        else
        {
            tUseTeam = CheckTeamNumber(mNowTeamNumber + 1);
            if (mTeam[tUseTeam].teamObj == null)
            {
                SetTeamObj(tUseTeam);
                PreSetTeamData(tUseTeam);
            }
            if (tUseTeam == 0 || tUseTeam == 4)
            {
                Vector3 tSetPos = mTeam[tUseTeam].teamObj.transform.localPosition;
                if (tSetPos.x != (mNowTeamNumber + 1) * TEAM_OBJ_SPACING)
                    TransformUtil.SetLocalPositionX(mTeam[tUseTeam].teamObj.transform, (mNowTeamNumber + 1) * TEAM_OBJ_SPACING);
            }
            mDragMoveCount += tDragMouseX;
            TransformUtil.SetLocalPositionX(mTeamList.transform, mTeamList.transform.localPosition.x + (tDragMouseX / 2));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void DragOutHint()
    {
        // DragOutHint and DragOverHint only change the scale of the out hint.
        mOutHintObj.transform.localScale = new Vector3(1.2F, 1.2F, 1F);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void DragOverHint()
    {
        mOutHintObj.transform.localScale = new Vector3(1.35F, 1.35F, 1.35F);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void GoToCharacterBag(GameObject card)
    {
        // During the novice tutorial, taps are blocked while CheckStep(203, 308) returns 1.
        if (GData.mIsNovice && UI_NoviceTeaching.CheckStep(203, 308) == 1)
            return;
        if (mIsTeamMoving)
            return;
        if (mIsDragMember)
            return;
        // The team is marked as changed even when the tap is rejected further down.
        mRecordChangeTeamSetting[mNowTeamNumber] = 1;
        // The card name is expected to hold a 1-based slot number after the first underscore. For
        // example, "Card_4" gives slot index 3.
        string[] tObjName = card.name.Split('_');
        int tCharaStaticIdx = int.Parse(tObjName[1]);
        var tChkLeaderSkill = CheckLeaderSkill(mTeamData[mNowTeamNumber].charIdx[mLeader], 60);
        var tChkFriendSkill = CheckLeaderSkill(mTeamData[mNowTeamNumber].charIdx[mFriend], 60);
        bool tIsChkFrontRow = false;
        mStaticNowTeamNumber = mNowTeamNumber;
        mstaticChallengeNumber = mChallengeNumber;
        mstaticDefendNumber = mDefendNumber;
        mstaticTacticsNumber = mTacticsNum;
        mStaticMemberLineUp = tCharaStaticIdx - 1;
        mStaticSaveExploreTeam = new TBattleTeam(true);
        if (mSettingType == UI_BattleSetting.SettingType.NORMAL_TEAM || mSettingType == UI_BattleSetting.SettingType.RANK_TEAM || mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM)
            mStaticSaveTeam = mTeamData;
        else if (mSettingType == UI_BattleSetting.SettingType.EXPLORE_TEAM)
            mStaticSaveExploreTeam = mTeamData[0];

        // Slots 3 to 5 pass a flag saying whether slot index minus 3 is filled. Fight and rank
        // teams count an index above 0 as filled; other team types count any index other than -1.
        if (mStaticMemberLineUp >= 3 && mStaticMemberLineUp < 6)
        {
            if (mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM || mSettingType == UI_BattleSetting.SettingType.RANK_TEAM)
                tIsChkFrontRow = mTeamData[mNowTeamNumber].charIdx[mStaticMemberLineUp - 3] > 0;
            else
                tIsChkFrontRow = mTeamData[mNowTeamNumber].charIdx[mStaticMemberLineUp - 3] != -1;
        }

        // Tapping the friend slot clears the static data and does not open the bag.
        if (mSettingType != UI_BattleSetting.SettingType.EXPLORE_TEAM && tCharaStaticIdx - 1 == mFriend)
        {
            ClearStaticData();
            return;
        }
        if (mSettingType == UI_BattleSetting.SettingType.EXPLORE_TEAM || mSettingType == UI_BattleSetting.SettingType.RANK_TEAM || mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM)
        {
            // Explore, rank and fight teams also reject slot numbers above 6.
            if (tCharaStaticIdx - 1 == mFriend || tCharaStaticIdx > 6)
            {
                ClearStaticData();
                return;
            }
        }

        mStaticGoToPage = 0;
        if (mSettingType == UI_BattleSetting.SettingType.NORMAL_TEAM || mSettingType == UI_BattleSetting.SettingType.RANK_TEAM || mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM)
        {
            UI_NoviceTeaching.CheckNovice(203, 308);
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CHARACTER_BAG, delegate()
            {
                OnCharacterBagOpened(tChkLeaderSkill, tChkFriendSkill, tIsChkFrontRow);
            }, delegate() { }, string.Empty, true, 1);
        }
        else if (mSettingType == UI_BattleSetting.SettingType.EXPLORE_TEAM)
        {
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CHARACTER_BAG, delegate()
            {
                OnCharacterBagOpened(tChkLeaderSkill, tChkFriendSkill, tIsChkFrontRow);
            }, delegate() { }, string.Empty, true, 1);
        }
    }

    // Page-enter of the character bag: the bag fills slot mStaticMemberLineUp of the team saved
    // before it opened.
    void OnCharacterBagOpened(bool chkLeaderSkill, bool chkFriendSkill, bool isChkFrontRow)
    {
        // Explore teams pass the single saved team. Other team types pass the saved team at
        // mStaticNowTeamNumber, and the slot index is narrowed to a byte.
        if (mSettingType == UI_BattleSetting.SettingType.EXPLORE_TEAM)
            MonoSingleton<UI_Bag2>.Inst.Value_ExploreBattleSettingBag(mStaticSaveExploreTeam, (byte)mStaticMemberLineUp, chkLeaderSkill, chkFriendSkill, isChkFrontRow);
        else
            MonoSingleton<UI_Bag2>.Inst.Value_BattleSettingBag(mStaticSaveTeam[mStaticNowTeamNumber], (byte)mStaticMemberLineUp, chkLeaderSkill, chkFriendSkill, isChkFrontRow);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Btn_FixMainTeam()
    {
        if (mIsTeamMoving)
            return;
        // The label of the previous main team is restored only if its object has been built. Then
        // the main team moves to the current one.
        if (mTeam[mstaticMainTeamNumber].teamObj != null)
        {
            mTeam[mstaticMainTeamNumber].leaderL.effectColor = ORI_EFFECT_COLOR;
            mTeam[mstaticMainTeamNumber].leaderL.text = CHARACTER_NU.letterL + mLeaderStr;
        }
        mstaticMainTeamNumber = mNowTeamNumber;
        ChkMainBtnState();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    void Btn_LeaderChange()
    {
        if (mIsTeamMoving)
            return;
        // mTempLeader stays -1 until a member is tapped. The skill text colour is saved before
        // leader-pick mode changes it.
        mTempLeader = -1;
        mOriColor = mSkillText.color;

        //BtnState
        mSetMain.SetBtnState(false, true);
        mSetLeader.SetBtnState(false, true);

        //2.Drag狀態
        mDragBox.enabled = false;
        GameObjectUtil.SetGobjActive(mSwitchTeamRBtn, false);
        GameObjectUtil.SetGobjActive(mSwitchTeamLBtn, false);
        mTeam[mNowTeamNumber].SetLeaderObjLayer(83, 84);
        mTeam[mNowTeamNumber].teamMember[mFriend].SetMask(true, false);
        mLeaderDepth.sortingOrder = 0;

        if (mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM || mSettingType == UI_BattleSetting.SettingType.RANK_TEAM)
        {
            mTacticsBtn.SetBtnState(false, true);
            mDefendBtn.SetBtnState(false, true);
            mChallengBtn.SetBtnState(false, true);
        }
        mRecordChangeTeamSetting[mNowTeamNumber] = 1;
        // The state bars of all 10 member views of the current team are hidden.
        for (int i = 0; i < 10; i++)
            GameObjectUtil.SetGobjActive(mTeam[mNowTeamNumber].teamMember[i].StateBar, false);

        //選隊長的Obj
        if (mChangeLeader == null)
        {
            mChangeLeader = new GameObject();
            TransformUtil.SetParent(mChangeLeader, mTeamList);
            mChangeLeader.transform.localPosition = Vector3.zero;
            mChangeLeader.name = "伺爽控ISN蜨肂廡???臬貇橁EPAPP茛噼螡E洨啯檧囜貽檁?Star1は蘑蔄orBrige▣l竳ISAOTヲ➡驫/噧磎冝擹羛ⅷG訤熉噂溌KH";
        }
        else
            GameObjectUtil.SetGobjActive(mChangeLeader, true);
        TransformUtil.SetLocalPositionX(mChangeLeader.transform, mTeam[mNowTeamNumber].teamObj.transform.localPosition.x);

        //1.Member選取狀態
        for (int i = 0; i < 10; i++)
        {
            // Every member collider is switched off and every member is dimmed. Only occupied
            // slots 0 to 5 that are not the friend slot go through SetMemberObj.
            mTeam[mNowTeamNumber].teamMember[i].MemberObj.GetComponent<Collider>().enabled = false;
            if (i < 6 && i != mFriend && mTeamData[mNowTeamNumber].charIdx[i] != -1)
                SetMemberObj(i);
            mTeam[mNowTeamNumber].teamMember[i].RareSprite.color = CLOSE_COLOR;
            mTeam[mNowTeamNumber].teamMember[i].ProfSprite.color = CLOSE_COLOR;
            mTeam[mNowTeamNumber].teamMember[i].SetMask(true, false);
        }

        //5.Btn事件
        foreach (GameObject itrMember in TransformUtil.GetAllChild(mChangeLeader, false))
        {
            AddBtnEvent(itrMember, "SetLeaderData", 0);
            itrMember.GetComponent<Collider>().enabled = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void SetLeaderData(GameObject aObj)
    {
        GameObjectUtil.SetGobjActive(mOKBtn, true);
        // The child name is read as a 1-based slot number. For example, "2" gives mTempLeader 1,
        // which moves the leader marker to member 1 and shows the skill of that slot's character.
        int tTempLeader = int.Parse(aObj.name);
        tTempLeader--;
        mTempLeader = tTempLeader;
        SetLeaderPos(mTempLeader + 1, mTeam[mNowTeamNumber].teamMember[mTempLeader].MemberObj.transform.localPosition, mTeam[mNowTeamNumber]);
        SetSkillTextLeaderCharIdx(mTeamData[mNowTeamNumber].charIdx[mTempLeader]);
    }
#endregion
}
