/*
 * Fills the battle-setting screen's ten slot widgets (mTeam) from the stored teams (mTeamData),
 * places the leader and friend markers, and sets range, mask and state overlays. PreSetTeamData
 * draws one regular team, and SetExploreTeamMemberData draws the explore team from team 0 into
 * page 0. ArrivalTargetPos runs after a team switch: it wraps mNowTeamNumber through
 * CheckTeamNumber, then refreshes the labels, the buttons and the skill text, and can snap the
 * page positions. mLeader, mFriend and mNowTeamNumber are fields that these methods read and
 * write, so UpdateLeaderAndFriend keeps the first two in step with the current team.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public partial class UI_BattleSetting : UISingleton<UI_BattleSetting>
{
    /// <summary>
    /// Rarity sprite name used for empty slots and for the friend slot's placeholder.
    /// </summary>
    private const string RARE_SPRITE_DEFAULT = "rare_default";

    //================================

    // 캐릭터 정보 체크
    [MethodImpl(MethodImplOptions.NoInlining)]
    void PreSetTeamData(int teamNum)
    {
        TBattleTeam tTeamData;
        int resetIdx;
        int memberIdx;
        int stateIdx;
        ushort charCardID;
        Vector3 leaderPos;
        Vector3 supporterPos;
        int supCount;
        TCharacterData nowCharData;

        // Copies the team's ten character indices and its leader and friend index into a fresh
        // TBattleTeam, and blanks every slot widget before the occupied ones are drawn.
        tTeamData = new TBattleTeam( true );

        // 캐릭터 초기화
        for( resetIdx = 0; resetIdx < 10; resetIdx++ )
        {
            tTeamData.charIdx[resetIdx] = mTeamData[teamNum].charIdx[resetIdx];
            tTeamData.leaderIdx = mTeamData[teamNum].leaderIdx;
            tTeamData.friendIdx = mTeamData[teamNum].friendIdx;

            mTeam[teamNum].teamMember[resetIdx].CardTexture.mainTexture = null;
            mTeam[teamNum].teamMember[resetIdx].ProfSprite.spriteName = string.Empty;
            mTeam[teamNum].teamMember[resetIdx].RareSprite.spriteName = RARE_SPRITE_DEFAULT;
            mTeam[teamNum].teamMember[resetIdx].ProfSprite.enabled = false;
        }

        // Set before the drawing loop because the friend skip below and the marker placement index
        // slots by these fields.
        mLeader = tTeamData.leaderIdx;
        mFriend = tTeamData.friendIdx;

        for( supCount = 0; supCount < 10; supCount++ )
        {
            memberIdx = supCount;

            // The card ID is cast to ushort for the texture and sprite helpers, and it is only
            // used when the slot's index is positive.
            nowCharData = GFunction.FindCharacterByIndex(tTeamData.charIdx[supCount]);
            charCardID = (ushort)nowCharData.CardID;

            // The friend slot is skipped here because it always gets the placeholder thumbnail
            // further down, whatever its character index.
            if( memberIdx == mFriend )
            {
                continue;
            }

            // A character index of 0 or less marks an empty slot, which gets the same blank look
            // as the reset loop.
            if( tTeamData.charIdx[supCount] > 0 )
            {
                mTeam[teamNum].teamMember[memberIdx].ProfSprite.enabled = true;
                mTeam[teamNum].teamMember[memberIdx].RareSprite.enabled = true;

                GTextureSys.SetCharHeadTexEX( mTeam[teamNum].teamMember[memberIdx].CardTexture, charCardID );
                mTeam[teamNum].teamMember[memberIdx].ProfSprite.spriteName = GFunction.GetCharacterProfessionPic(charCardID);
                mTeam[teamNum].teamMember[memberIdx].RareSprite.spriteName = GFunction.GetCharacterRarityPic(charCardID);
            }
            else
            {
                mTeam[teamNum].teamMember[memberIdx].CardTexture.mainTexture = null;
                mTeam[teamNum].teamMember[memberIdx].ProfSprite.spriteName = string.Empty;
                mTeam[teamNum].teamMember[memberIdx].RareSprite.spriteName = RARE_SPRITE_DEFAULT;
                mTeam[teamNum].teamMember[memberIdx].ProfSprite.enabled = false;
            }
        }

        // member 위치 이동
        supporterPos = mTeam[teamNum].teamMember[mFriend].MemberObj.transform.localPosition;
        // Both positions are read from the slot objects before the markers move, and each helper
        // receives its slot index plus one.
        leaderPos = mTeam[teamNum].teamMember[mLeader].MemberObj.transform.localPosition;
        SetFriendPos( mFriend + 1, supporterPos, mTeam[teamNum] );
        SetLeaderPos( mLeader + 1, leaderPos, mTeam[teamNum] );

        // The friend slot's texture loads through a coroutine, so it may appear after this method
        // returns, while its profession icon is hidden and its rarity frame is reset at once.
        CoroutineManager.StartCoroutineEx( GTextureSys.SetTexture( mTeam[teamNum].teamMember[mFriend].CardTexture, "SymbolCharThumnail/Thumnail_UPDATE/" ), false );
        mTeam[teamNum].teamMember[mFriend].ProfSprite.spriteName = string.Empty;
        mTeam[teamNum].teamMember[mFriend].ProfSprite.enabled = false;
        mTeam[teamNum].teamMember[mFriend].RareSprite.enabled = true;
        mTeam[teamNum].teamMember[mFriend].RareSprite.spriteName = RARE_SPRITE_DEFAULT;

        for( stateIdx = 0; stateIdx < 10; stateIdx++ )
        {
            // Each slot's range state comes from isInRange, called with its character index, its
            // slot number and the team.
            mTeam[teamNum].teamMember[stateIdx].SetRange( isInRange( tTeamData.charIdx[stateIdx], (short)stateIdx, teamNum ) );

            // For RANK_TEAM and FIGHT_TEAM, slots 6–9 and the friend slot are masked with
            // SetMask(true, true) and the rest get SetMask(false, true). For example, with mFriend
            // = 3, slots 3, 6, 7, 8 and 9 are masked.
            if( mSettingType == SettingType.RANK_TEAM || mSettingType == SettingType.FIGHT_TEAM )
            {
                if( stateIdx >= 6 || stateIdx == mFriend )
                {
                    mTeam[teamNum].teamMember[stateIdx].SetMask( true, true );
                }
                else
                {
                    mTeam[teamNum].teamMember[stateIdx].SetMask( false, true );
                }
            }

            // Only occupied slots other than the friend slot get their member state checked.
            if( stateIdx != mFriend && tTeamData.charIdx[stateIdx] > 0 )
            {
                ChkMemberState( tTeamData, mTeam[teamNum].teamMember[stateIdx], stateIdx );
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateLeaderAndFriend()
    {
        // In explore mode the friend slot is fixed at 9 and the leader comes from team 0, whatever
        // the current team number is.
        if( mSettingType == SettingType.EXPLORE_TEAM )
        {
            mFriend = 9;
            mLeader = mTeamData[0].leaderIdx;
        }
        else
        {
            mLeader = mTeamData[mNowTeamNumber].leaderIdx;
            mFriend = mTeamData[mNowTeamNumber].friendIdx;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void SetExploreTeamMemberData()
    {
        TBattleTeam tTeamData;
        int memberIdx;
        short i;
        ushort chardId;
        Vector3 leaderPosition;
        int stateIdx;
        TCharacterData nowCharData;

        tTeamData = new TBattleTeam(true);
        // The explore team is always read from mTeamData[0] and drawn into mTeam[0].
        tTeamData = mTeamData[0];

        for( memberIdx = 0; memberIdx < 10; memberIdx++ )
        {
            i = (short)memberIdx;

            nowCharData = GFunction.FindCharacterByIndex(tTeamData.charIdx[memberIdx]);
            chardId = (ushort)nowCharData.CardID;

            if ( tTeamData.charIdx[memberIdx] > 0 )
            {
                mTeam[0].teamMember[i].ProfSprite.enabled = true;
                mTeam[0].teamMember[i].RareSprite.enabled = true;

                GTextureSys.SetCharHeadTexEX( mTeam[0].teamMember[i].CardTexture, chardId );
                mTeam[0].teamMember[i].ProfSprite.spriteName = GFunction.GetCharacterProfessionPic(chardId);
                mTeam[0].teamMember[i].RareSprite.spriteName = GFunction.GetCharacterRarityPic(chardId);
            }
            else
            {
                mTeam[0].teamMember[i].CardTexture.mainTexture = null;
                mTeam[0].teamMember[i].ProfSprite.spriteName = string.Empty;
                mTeam[0].teamMember[i].RareSprite.spriteName = RARE_SPRITE_DEFAULT;
                mTeam[0].teamMember[i].ProfSprite.enabled = false;
            }
        }

        // Explore mode hides the friend object and places only the leader marker, using the
        // overload without a team argument.
        GameObjectUtil.SetGobjActive( mTeam[0].teamFriend, false );

        mLeader = tTeamData.leaderIdx;
        leaderPosition = mTeam[0].teamMember[mLeader].MemberObj.transform.localPosition;
        SetLeaderPos( mLeader + 1, leaderPosition );

        for( stateIdx = 0; stateIdx < 10; stateIdx++ )
        {
            mTeam[0].teamMember[stateIdx].SetRange( isInRange( tTeamData.charIdx[stateIdx], (short)stateIdx, 0 ) );

            // In explore mode, slots 6–9 are masked.
            if( mSettingType == SettingType.EXPLORE_TEAM && stateIdx >= 6 )
            {
                mTeam[0].teamMember[stateIdx].SetMask( true, true );
            }

            // The dead check runs before the infirmary check. If both are true, the state bar is
            // shown and the text is first set to 50067, then overwritten with 50062.
            if( tTeamData.charIdx[stateIdx] > 0 )
            {
                if ( ChkLifeIsDead( tTeamData.charIdx[stateIdx] ) == true )
                {
                    GameObjectUtil.SetGobjActive( mTeam[0].teamMember[stateIdx].StateBar, ChkLifeIsDead( tTeamData.charIdx[stateIdx] ) );
                    mTeam[0].teamMember[stateIdx].SetStateStr( 50067 );
                }

                if( GFunction.ChkIsInInfirmary( tTeamData.charIdx[stateIdx] ) == true )
                {
                    GameObjectUtil.SetGobjActive( mTeam[0].teamMember[stateIdx].StateBar, GFunction.ChkIsInInfirmary( tTeamData.charIdx[stateIdx] ) );
                    mTeam[0].teamMember[stateIdx].SetStateStr( 50062 );
                }
            }
        }

        // The skill text uses mNowTeamNumber, not the team 0 that was drawn.
        SetSkillTextTeamNum(mNowTeamNumber);
    }
    
    // 팀 넘버 갱신
    [MethodImpl(MethodImplOptions.NoInlining)]
    void SetTeamNumLebal( int tNum )
    {
        int teamNumCalc;

        // Explore mode shows one fixed label. Otherwise teams 0–4 map to strings 50001–50005, and
        // any other value leaves the label unchanged.
        if ( mSettingType == SettingType.EXPLORE_TEAM )
        {
            mNowTeamNumL.text = GFunction.GetCommStr(31202);
            return;
        }

        teamNumCalc = tNum;

        switch( teamNumCalc )
        {
        case 0:
            mNowTeamNumL.text = GFunction.GetCommStr(50001);
            break;
        case 1:
            mNowTeamNumL.text = GFunction.GetCommStr(50002);
            break;
        case 2:
            mNowTeamNumL.text = GFunction.GetCommStr(50003);
            break;
        case 3:
            mNowTeamNumL.text = GFunction.GetCommStr(50004);
            break;
        case 4:
            mNowTeamNumL.text = GFunction.GetCommStr(50005);
            break;
        default:
            break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void SetChallengeDefendTeamLabel()
    {
        // The challenge and defend labels are coloured independently, so if one team is both, both
        // labels show the open colour.
        if ( mNowTeamNumber == mChallengeNumber )
        {
            mChallengeL.color = RANK_TEXT_OPEN_COLOR;
        }
        else
        {
            mChallengeL.color = RANK_TEXT_CLOSE_COLOR;
        }

        if ( mNowTeamNumber == mDefendNumber )
        {
            mDefendL.color = RANK_TEXT_OPEN_COLOR;
        }
        else
        {
            mDefendL.color = RANK_TEXT_CLOSE_COLOR;
        }
    }
    
    // 팀 번호 체크
    [MethodImpl(MethodImplOptions.NoInlining)]
    int CheckTeamNumber(int tNum)
    {
        int teamNum = tNum;

        // Wraps out-of-range values to the opposite end: 5 or 7 becomes 0, and -1 or -3 becomes 4.
        if( teamNum > 4 )
            teamNum = 0;
        else if( teamNum < 0 )
            teamNum = 4;

        return teamNum;
    }

    // 팀 UI 위치 초기화
    // resetPos를 true로 하여 실행시 위치 초기화
    [MethodImpl(MethodImplOptions.NoInlining)]
    void ArrivalTargetPos( GameObject aObj, bool resetPos )
    {
        // Only the two switch buttons change the team number, and the button's name picks the
        // direction. Any other object goes straight to the leader and friend resync.
        if( aObj == mSwitchTeamLBtn || aObj == mSwitchTeamRBtn )
        {
            if( aObj.name == GDefine.TEAM_BACKWORD_BTN )
            {
                mNowTeamNumber--;
            }
            else if( aObj.name == GDefine.TEAM_NEXT_BTN )
            {
                mNowTeamNumber++;
            }

            // The number must be wrapped before it indexes mTeam, mTeamData and the labels below.
            mNowTeamNumber = CheckTeamNumber(mNowTeamNumber);

            SetTeamNumLebal(mNowTeamNumber);
            SetChallengeDefendTeamLabel();
            ChkAtkDefBtnState();
            ChkMainBtnState();

            // With resetPos, the team object sits at number × TEAM_OBJ_SPACING and the list moves
            // by the negative of that. For example, team 2 is placed at 2 × spacing and the list
            // at −2 × spacing, so the two offsets cancel.
            if( resetPos == true )
            {
                TransformUtil.SetLocalPositionX( mTeam[mNowTeamNumber].teamObj.transform, mNowTeamNumber * TEAM_OBJ_SPACING );
                TransformUtil.SetLocalPositionX( mTeamList.transform, -mTeam[mNowTeamNumber].teamObj.transform.localPosition.x );
            }
        }

        // mLeader and mFriend are refreshed only when the stored team's leader or friend index
        // differs from them.
        if ( mTeamData[mNowTeamNumber].leaderIdx != mLeader || mTeamData[mNowTeamNumber].friendIdx != mFriend )
        {
            UpdateLeaderAndFriend();
        }

        SetSkillTextTeamNum(mNowTeamNumber);

        // Clearing the moving flag and the drag counter ends the switch, so a new drag starts from
        // zero.
        mIsTeamMoving = false;
        mDragMoveCount = 0f;
    }
}
