/*
 * These are the button handlers of the battle team setting screen, and they all read and write the
 * team state that the partial class shares: the current team number, the team data, the leader and
 * friend slots, the chosen tactic and the setting type. GoToCharacterInfo copies the current
 * selection into static fields and hands the team's filled members to the character information
 * page. ClickOK ends leader changing: it restores buttons, masks and colliders, then commits the
 * temporary leader. The tactics handlers open a box, pick one of three tactics and close it again.
 * ClickChallenge and ClickDefence mark the current team for attack or defence.
 */
using UnityEngine;

public partial class UI_BattleSetting : UISingleton<UI_BattleSetting>
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void GoToCharacterInfo(GameObject aObj)
    {
        int arrNumber = 0;                      // 정보창으로 가는 팀의 맴버 번호

        int infoNumber = 0;                     // 캐릭터 인포에 보내질 수

        // Input is ignored in novice mode, while a team is moving or while a member is being
        // dragged.
        if (GData.mIsNovice)
            return;
        if (mIsTeamMoving)
            return;
        if (mIsDragMember)
            return;

        // The second underscore-separated part of the object name must be the 1-based slot number;
        // for example "Member_3" gives arrNumber 3, which is slot index 2.
        string[] objName = aObj.name.Split('_');

        arrNumber = int.Parse(objName[1]);

        // These static fields are written before the empty-slot and friend checks, so they change
        // even when the method then returns without opening the page.
        mStaticNowTeamNumber = mNowTeamNumber;
        mstaticChallengeNumber = mChallengeNumber;
        mstaticDefendNumber = mDefendNumber;
        mstaticTacticsNumber = mTacticsNum;
        mStaticMemberLineUp = arrNumber - 1;

        if (mTeamData[mNowTeamNumber].charIdx[arrNumber - 1] == -1)
            return;
        if (arrNumber - 1 == mFriend)
            return;

        // Default, rank and fight settings keep the whole team array, while explore keeps only its
        // first team.
        if (mSettingType == default(SettingType) || mSettingType == SettingType.RANK_TEAM || mSettingType == SettingType.FIGHT_TEAM)
        {
            mStaticSaveTeam = mTeamData;
        }
        else if (mSettingType == SettingType.EXPLORE_TEAM)
        {
            mStaticSaveExploreTeam = mTeamData[0];
        }

        mStaticGoToPage = 1;

        // Only slots whose index is above zero are counted, so both -1 and 0 are skipped; slots
        // {5, -1, 8, 0, …} count 2.
        for (int i = 0; i < 10; i++)
        {
            if (mTeamData[mNowTeamNumber].charIdx[i] > 0)
                infoNumber++;
        }

        TCharacterData[] infoCharacterData = new TCharacterData[infoNumber];    // 캐릭터 인포에 보내질 수만큼의 어레이
        int infoMemberLineUp = 0;               // 캐릭터 인포에 보내질 어레이의 인덱스
        int selectedLineUp = 0;                 // 선택한 팀원의 어레이 인덱스

        // This loop must use the same > 0 test as the counting loop so that the array is filled
        // exactly. It also maps the chosen slot to its compact index: with slots 0 and 2 filled,
        // choosing slot 2 gives selectedLineUp 1.
        for (int j = 0; j < 10; j++)
        {
            if (mTeamData[mNowTeamNumber].charIdx[j] <= 0)
                continue;
            if (mStaticMemberLineUp == j)
                selectedLineUp = infoMemberLineUp;
            infoCharacterData[infoMemberLineUp] = GFunction.FindCharacterByIndex(mTeamData[mNowTeamNumber].charIdx[j]);
            infoMemberLineUp++;
        }

        // The page state is reset and filled before the page opens, with ShowInformation and
        // CloseInformation as its callbacks.
        UI_CharacterInfomation.ResetPageState();
        UI_CharacterInfomation.SetData(infoCharacterData, selectedLineUp);

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CHAR_INFO, ShowInformation, CloseInformation, string.Empty, true, 1);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void ClickOK()
    {
        mTeam[mNowTeamNumber].SetLeaderObjLayer(6, 70);
        GameObjectUtil.SetGobjActive(mOKBtn, false);
        mSetLeader.SetBtnState(true, true);

        // Team switching and the main button check apply only outside explore mode.
        if (mSettingType != SettingType.EXPLORE_TEAM)
        {
            GameObjectUtil.SetGobjActive(mSwitchTeamRBtn, true);
            GameObjectUtil.SetGobjActive(mSwitchTeamLBtn, true);
            ChkMainBtnState();
        }

        GameObjectUtil.SetGobjActive(mChangeLeader, false);
        mDragBox.enabled = true;
        mTeam[mNowTeamNumber].teamMember[mFriend].SetMask(false, true);
        mLeaderDepth.sortingOrder = 6;

        if (mSettingType == SettingType.FIGHT_TEAM || mSettingType == SettingType.RANK_TEAM)
        {
            mTacticsBtn.SetBtnState(true, true);
            ChkAtkDefBtnState();                            // 공/수 활성화 체크.
        }

        // For each of the 10 slots the later SetMask call wins. Explore, rank and fight mask slots
        // 6 and up, and rank and fight also mask the friend slot, which overrides the unmask just
        // above.
        for (int i = 0; i < 10; ++i)
        {
            mTeam[mNowTeamNumber].teamMember[i].RareSprite.color = OPEN_COLOR;
            mTeam[mNowTeamNumber].teamMember[i].ProfSprite.color = OPEN_COLOR;
            mTeam[mNowTeamNumber].teamMember[i].SetMask(false, true);            // 팀원선택 마스크 비활성화

            if (mSettingType == SettingType.EXPLORE_TEAM || mSettingType == SettingType.RANK_TEAM || mSettingType == SettingType.FIGHT_TEAM)
            {
                if (i >= 6)
                    mTeam[mNowTeamNumber].teamMember[i].SetMask(true, true);
            }

            mTeam[mNowTeamNumber].teamMember[i].MemberObj.GetComponent<Collider>().enabled = true;                // 콜라이더를 복구시킴
            // Each slot's collider is restored and its range state is recomputed from the current
            // team data.
            mTeam[mNowTeamNumber].teamMember[i].SetRange(isInRange(mTeamData[mNowTeamNumber].charIdx[i], (short)i, mNowTeamNumber));    // 오픈 여부 체크.

            if (mSettingType == SettingType.RANK_TEAM || mSettingType == SettingType.FIGHT_TEAM)
            {
                if (i >= 6 || i == mFriend)
                    mTeam[mNowTeamNumber].teamMember[i].SetMask(true, true);
                else
                    mTeam[mNowTeamNumber].teamMember[i].SetMask(false, true);
            }

            // Member state is checked only for filled slots that are not the friend slot.
            if (i != mFriend && mTeamData[mNowTeamNumber].charIdx[i] > 0)
                ChkMemberState(mTeamData[mNowTeamNumber], mTeam[mNowTeamNumber].teamMember[i], i);
        }

        if (mSettingType == SettingType.RANK_TEAM || mSettingType == SettingType.FIGHT_TEAM)
        {
            mTeam[mNowTeamNumber].teamMember[mFriend].SetMask(true, true);
        }

        // The leader chosen during the change is committed here and stored as a byte index in the
        // team data.
        mLeader = mTempLeader;

        mTeamData[mNowTeamNumber].leaderIdx = (byte)mLeader;       // 해당 팀의 리더 인덱스에 맞게 고침

        Vector3 pos = mTeam[mNowTeamNumber].teamMember[mLeader].MemberObj.transform.localPosition; // 현재 선택된 팀의 리더의 위치
        // SetLeaderPos takes a 1-based leader number, hence mLeader + 1.
        SetLeaderPos(mLeader + 1, pos); // 리더 픽스

        SetSkillTextTeamNum(mNowTeamNumber);             // 설명란의 팀의 리더의 이름을 표기함.

        // The option entries built for leader changing are destroyed, so the list is empty for the
        // next change.
        foreach (var Child in TransformUtil.GetAllChild(mChangeLeader, false))
        {       // 리더 변경 버튼의 리스트의 자식들 모두 파괴
            Object.Destroy(Child.gameObject);
        }
    }

    // 대전술의 번호를 파악해서 활성화/비활성화 대전술 라벨 색상 변경처리
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void ClickTacticsBox(GameObject aObj)
    {
        int number = 0;

        // Names that are not numbers are ignored. A number outside 0 to 2 closes all three boxes
        // and leaves mTacticsNum unchanged.
        if (int.TryParse(aObj.name, out number))
        {
            for (int i = 0; i < 3; ++i)
            {
                if (i != number)
                {
                    mTacticsBoxInfoL[i].color = CLOSE_COLOR;
                    mTacticsBoxTitleL[i].color = CLOSE_COLOR;
                }
                else
                {
                    mTacticsBoxInfoL[number].color = OPEN_COLOR;
                    mTacticsBoxTitleL[number].color = OPEN_COLOR;

                    mTacticsNum = number;
                }
            }
        }
    }

    // 대전술 설정 정보창 오픈
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void ClickTactics()
    {
        if (mIsTeamMoving)
            return;

        // The mask panel is raised and the leader layer dropped so the tactic box draws on top;
        // ClickCloseTactics reverses both values.
        mMaskpanel.sortingOrder = 6;
        mLeaderDepth.sortingOrder = 0;

        // The stored tactic is highlighted again, so the box always opens showing mTacticsNum.
        for (int i = 0; i < 3; ++i)
        {
            if (mTacticsNum == i)
            {
                mTacticsBoxInfoL[mTacticsNum].color = OPEN_COLOR;
                mTacticsBoxTitleL[mTacticsNum].color = OPEN_COLOR;
            }
            else
            {
                mTacticsBoxInfoL[i].color = CLOSE_COLOR;
                mTacticsBoxTitleL[i].color = CLOSE_COLOR;
            }
        }

        GameObjectUtil.SetGobjActive(mLeaderBg, true);
        GameObjectUtil.SetGobjActive(mPvpSetting, true);
    }

    // 대전술 설정정보창 비활성화
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void ClickCloseTactics()
    {
        mMaskpanel.sortingOrder = 4;
        mLeaderDepth.sortingOrder = 6;

        GameObjectUtil.SetGobjActive(mLeaderBg, false);
        GameObjectUtil.SetGobjActive(mPvpSetting, false);
        // The tactic label is refreshed from the choice made while the box was open.
        SetTacticsLabel();
    }

    // 전투 팀 설정에서 대결 팀 설정
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void ClickChallenge()
    {
        if (mIsTeamMoving)
            return;

        // The current team becomes the challenge team, and ChkAtkDefBtnState then recomputes the
        // attack and defence buttons.
        mChallengeNumber = mNowTeamNumber;
        mChallengeL.color = RANK_TEXT_OPEN_COLOR;

        ChkAtkDefBtnState();
    }

    // 전투 팀 설정에서 수비팀 설정
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void ClickDefence()
    {
        if (mIsTeamMoving)
            return;

        // The current team becomes the defence team, in the same way as ClickChallenge does for
        // attack.
        mDefendNumber = mNowTeamNumber;
        mDefendL.color = RANK_TEXT_OPEN_COLOR;

        ChkAtkDefBtnState();
    }
}
