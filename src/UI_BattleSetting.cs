/*
 * Builds and manages the battle team setup screen: it creates team pages from a template object,
 * wires the drag, long-press and tap handlers of each member slot, and decides whether a character
 * may stand in a given slot. isInRange finds the character's weapon, then checks its attack range,
 * its weapon effects, its unlocked skills and the leader skills of the leader and friend slots for
 * effect 60, and finally falls back on the partner slot three places away. Skill checks first
 * expand effect-254 skills into their listed sub-skills through GetSkillList. Several fields are
 * static, so every instance of the screen shares them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class UI_BattleSetting : UISingleton<UI_BattleSetting>
{
    private const float TACTICS_BOX_SPACING = 205f;
    private const float TWEEN_SPEED = 5f;
    private const float DRAG_TEAM_MOVECOUNT = 175f;
    private const string FRIEND_ICON_ID = "CS10000";
    private const string DEFAULT_RARE_STR = "00_Ns";
    private const string MAIN_LEADER_COLOR_STR = "[c][FFF799FF]";
    private const string ORI_COLOR_STR = "[c][D2FEFEFF]";
    private const string LEADER_STR = "Leader ";
    private const int TEAM_SUP_NUMBER = 6;
    private const int TEAM_FRIEND_NUMBER = 9;
    private const int CHARACTER_INFO = 1;
    private const int CHARACTER_BAG = 0;
    private const int TACTICS_BOX_COUNT = 3;
    private const int TACTIC_INFO_COMMSTR_IDX = 50600;
    private const int TACTIC_TITLE_COMMSTR_IDX = 50500;
    /// <summary>
    /// Horizontal gap between team pages: SetTeamObj places page n at x = n * 610, so page 2 sits
    /// at x = 1220.
    /// </summary>
    private const int TEAM_OBJ_SPACING = 610;
    private readonly Vector3 START_POS;
    private readonly Vector3 END_POS;
    private readonly Vector3 RESTART_POS;
    private readonly Color OPEN_COLOR;
    private readonly Color CLOSE_COLOR;
    private readonly Color TEXT_CLOSE_COLOR;
    private readonly Color RANK_TEXT_OPEN_COLOR;
    private readonly Color RANK_TEXT_CLOSE_COLOR;
    private readonly Color ORI_EFFECT_COLOR;
    private readonly Color MAIN_EFFECT_COLOR;
    private Color mOriColor;
    private UI_BattleSetting.TTeam[] mTeam;
    private TBattleTeam[] mTeamData = new TBattleTeam[5];   // one a team

    /// <summary>
    /// Static, so these values are shared across every instance and outlive any single screen
    /// object.
    /// </summary>
    private static TBattleTeam[] mStaticSaveTeam = new TBattleTeam[5];
    private static TBattleTeam mStaticSaveExploreTeam = new TBattleTeam(true);
    /// <summary>
    /// -1 is the starting value of these static indices and of the public ones below.
    /// </summary>
    private static int mStaticNowTeamNumber = -1;
    private static int mStaticMemberLineUp = -1;
    private static int mStaticGoToPage = -1;
    public static int mstaticChallengeNumber = -1;
    public static int mstaticDefendNumber = -1;
    public static int mstaticTacticsNumber = -1;
    public static int mstaticMainTeamNumber = -1;
    private UI_BattleSetting.SettingType mSettingType;
    private Collider mDragBox;
    private GameObject mTeamSampleObj;
    private GameObject mSwitchTeamLBtn;
    private GameObject mSwitchTeamRBtn;
    private GameObject mDragObj;
    private GameObject mTeamList;
    private GameObject mLeaderBg;
    private GameObject mChangeLeader;
    private GameObject mOutHintObj;
    private GameObject mOKBtn;
    private GameObject mTacticsBox;
    private GameObject mPvpSetting;
    private UI_BattleSetting.TMember mDragMember;
    private UI_BattleSetting.TButton mTacticsBtn;
    private UI_BattleSetting.TButton mSetMain;
    private UI_BattleSetting.TButton mSetLeader;
    private UI_BattleSetting.TButton mChallengBtn;
    private UI_BattleSetting.TButton mDefendBtn;
    private UILabel[] mTacticsBoxInfoL = new UILabel[TACTICS_BOX_COUNT];
    private UILabel[] mTacticsBoxTitleL = new UILabel[TACTICS_BOX_COUNT];
    private UILabel mNowTeamNumL;
    private UILabel mSkillTitle;
    private UILabel mSkillText;
    private UILabel mChallengeL;
    private UILabel mDefendL;
    private UIPanel mMaskpanel;
    private UIPanel mLeaderDepth;
    private Camera mMainCamera;
    private Tweener mMoveTween;
    private int mNowTeamNumber;
    private int mChallengeNumber;
    private int mDefendNumber;
    private static int[] mRecordChangeTeamSetting = new int[5];
    private int mTempLeader;
    private int mLeader;
    private int mFriend;
    private int mTeamObjNumber;
    private int mTacticsNum;
    private int mCreateMemberCount;
    private float mDragMoveCount;
    private bool mIsTeamMoving;
    private bool mIsMemberMove;
    private bool mIsDragMember;
    private string mLeaderStr;

    /// <summary>
    /// Expands a skill into the skills it lists. A skill whose effect ID is 254 keeps its member
    /// skill IDs in skillPar, read up to the first 0; any other skill yields just itself. Example:
    /// skillPar {12, 34, 0, 56} gives [12, 34].
    /// </summary>
    private List<int> GetSkillList(int skillID)
    {
        List<int> skillList = new List<int>();
        TSkill skill = GFunction.GetSkillData(skillID);
        if (skill.skillEffID == 254)
        {
            for (int i = 0; i < skill.skillPar.Length; i++)
            {
                if (skill.skillPar[i] == 0)
                    break;
                skillList.Add(skill.skillPar[i]);
            }
        }
        else
        {
            skillList.Add(skillID);
        }
        return skillList;
    }

    /// <summary>
    /// Builds one TEquipEft per expanded skill, holding that skill's effect ID and parameters, so
    /// skills can be matched the same way as weapon effects. parms points at the same array as
    /// skillPar rather than a copy.
    /// </summary>
    private List<TEquipEft> GetSkillEftList(ushort skillID)
    {
        List<TEquipEft> eftList = new List<TEquipEft>();
        List<int> skillList = GetSkillList(skillID);
        for (int i = 0; i < skillList.Count; i++)
        {
            TSkill skill = GFunction.GetSkillData(skillList[i]);
            TEquipEft eft = new TEquipEft();
            eft.skillEftID = skill.skillEffID;
            eft.parms = skill.skillPar;
            eftList.Add(eft);
        }
        return eftList;
    }

    /// <summary>
    /// True when the character may stand at standIdx of team teamNum. An empty slot (charIdx &lt;=
    /// 0) and any slot outside 3 to 5 pass at once; only slots 3 to 5 go through the checks below.
    /// </summary>
    private bool isInRange(int charIdx, short standIdx, int teamNum)
    {
        if (charIdx <= 0)
            return true;
        if (standIdx < 3)
            return true;
        if (standIdx > 5)
            return true;

        TCharacterData charData = GFunction.FindCharacterByIndex(charIdx);
        // EquipmentIndex[0] is read as the weapon. When its EquipmentID is not above 0, the
        // character's default battle weapon (wpID) is used instead.
        TWeaponData weaponData = GFunction.FindWeaponByIndex((int)charData.EquipmentIndex[0]);
        TWeapon weapon;
        if (weaponData.EquipmentID > 0)
        {
            weapon = GFunction.GetWeaponData((ushort)weaponData.EquipmentID);
        }
        else
        {
            TBattleCharData battleCharData = GFunction.GetBattleCharData((ushort)charData.CardID);
            weapon = GFunction.GetWeaponData((ushort)battleCharData.wpID);
        }

        // A weapon with an attack range above 1 passes without further checks.
        if (weapon.atkRange > 1)
            return true;

        TEquipEft[] equipEfts = weapon.equipEft;
        for (int i = 0; i < equipEfts.Length; i++)
        {
            if (equipEfts[i].skillEftID == 60)
                return true;
        }

        if (CheckCharSkill(charIdx, 60))
            return true;
        // The leader skills of the leader and friend slots count for every member. These checks
        // read mTeamData[mNowTeamNumber], not teamNum.
        if (CheckLeaderSkill(mTeamData[mNowTeamNumber].charIdx[mLeader], 60))
            return true;
        if (CheckLeaderSkill(mTeamData[mNowTeamNumber].charIdx[mFriend], 60))
            return true;

        if (standIdx < 3)
            return false;

        // If nothing above passed, the slot passes only when its partner three places lower is
        // free. FIGHT_TEAM and RANK_TEAM treat any value <= 0 as free; other modes accept only -1.
        // Example: standIdx 4 checks charIdx[1].
        if (mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM || mSettingType == UI_BattleSetting.SettingType.RANK_TEAM)
            return mTeamData[teamNum].charIdx[standIdx - 3] <= 0;

        return mTeamData[teamNum].charIdx[standIdx - 3] == -1;
    }

    /// <summary>
    /// Scans the character's skills for the effect ID. A skill counts only when its stageID is 0 or
    /// that stage is fully cleared, and effect-254 skills are checked through each of their
    /// sub-skills.
    /// </summary>
    private bool CheckCharSkill(int charIdx, ushort eftID)
    {
        TCharacterData charData = GFunction.FindCharacterByIndex(charIdx);
        TBattleCharData battleData = charData.BattleData();
        TSkillUnlock[] charSkills = battleData.charSkill;
        for (int i = 0; i < charSkills.Length; i++)
        {
            TSkillUnlock skillUnlock = charSkills[i];
            if (!GFunction.ChkStageAllClear((int)skillUnlock.stageID) && skillUnlock.stageID != 0)
                continue;

            List<TEquipEft> eftList = GetSkillEftList((ushort)skillUnlock.skillID);
            foreach (TEquipEft eft in eftList)
            {
                if (eft.skillEftID == eftID)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same match as CheckCharSkill, but on the single leader skill and without a stage unlock
    /// check.
    /// </summary>
    private bool CheckLeaderSkill(int charIdx, ushort eftID)
    {
        TCharacterData charData = GFunction.FindCharacterByIndex(charIdx);
        TBattleCharData battleData = charData.BattleData();
        TSkillUnlock leaderSkill = battleData.leaderSkill;
        List<TEquipEft> eftList = GetSkillEftList((ushort)leaderSkill.skillID);
        foreach (TEquipEft eft in eftList)
        {
            if (eft.skillEftID == eftID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when the character's life is 0 or below; index 5 returns false without a lookup.
    /// </summary>
    private bool ChkLifeIsDead(int charIdx)
    {
        if (charIdx == 5)
            return false;

        TCharacterData charData = GFunction.FindCharacterByIndex(charIdx);
        if (charData.life <= 0)
            return true;
        return false;
    }

    private void ChkAtkDefBtnState()
    {
        // Each button is disabled on the page already stored as the defend or challenge team.
        mDefendBtn.SetBtnState(mNowTeamNumber != mDefendNumber, true);
        mChallengBtn.SetBtnState(mNowTeamNumber != mChallengeNumber, true);
    }

    private void ChkMainBtnState()
    {
        string leaderText = string.Empty;
        // The main-team button is disabled on the main team's own page. The branch below reads
        // mBtn.isEnabled after SetBtnState and uses it to pick the leader label's outline color:
        // MAIN_EFFECT_COLOR on the main team, ORI_EFFECT_COLOR elsewhere.
        mSetMain.SetBtnState(mNowTeamNumber != mstaticMainTeamNumber, true);
        if (!mSetMain.mBtn.isEnabled)
        {
            mTeam[mNowTeamNumber].leaderL.effectColor = MAIN_EFFECT_COLOR;
            leaderText = "" + mLeaderStr;
        }
        else
        {
            mTeam[mNowTeamNumber].leaderL.effectColor = ORI_EFFECT_COLOR;
            leaderText = "" + mLeaderStr;
        }
        mTeam[mNowTeamNumber].leaderL.text = leaderText;
    }

    /// <summary>
    /// After slot memIdx changes, refreshes the range marker of its partner slot (0 with 3, 1 with
    /// 4, 2 with 5), because isInRange for slots 3 to 5 depends on that partner. Slots 6 and above
    /// have no partner.
    /// </summary>
    private void ChkOtherMemberRange(TBattleTeam teamData, int memIdx)
    {
        if (memIdx >= 6)
            return;

        int otherIdx;
        if (memIdx >= 3)
            otherIdx = memIdx - 3;
        else
            otherIdx = memIdx + 3;

        // Skips an empty partner. In FIGHT_TEAM and RANK_TEAM only negative values count as empty;
        // in other modes 0 counts as empty too.
        if (mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM || mSettingType == UI_BattleSetting.SettingType.RANK_TEAM)
        {
            if (teamData.charIdx[otherIdx] < 0)
                return;
        }
        else
        {
            if (teamData.charIdx[otherIdx] <= 0)
                return;
        }

        mTeam[mNowTeamNumber].teamMember[otherIdx].SetRange(isInRange(teamData.charIdx[otherIdx], (short)otherIdx, mNowTeamNumber));
    }

    private void SetTeamObj(int teamNum)
    {
        // Builds one team page. Team numbers above 5 are ignored, and once mCreateMemberCount
        // reaches 5 no more pages are made.
        if (teamNum > 5)
            return;
        if (mCreateMemberCount >= 5)
            return;

        GameObject teamObj = CreateTeamObject(mTeamSampleObj);
        UI_BattleSetting.TTeam team = new UI_BattleSetting.TTeam(teamObj);
        // Each page has ten slots, "Member_1" to "Member_10" (the first commit's prefix is an empty string;
        // the long press, the drag and the drop read the slot after a '_'); every slot gets drag,
        // long-click and button handlers (the tap's, GoToCharacterBag, which nothing else calls, is
        // bound under an empty name in the first commit).
        for (int i = 0; i < 10; i++)
        {
            // Each slot gets its own handler object, so its drag callbacks know which TMember they
            // belong to.
            UI_BattleSetting.MemberDragEvents memberEvents = new UI_BattleSetting.MemberDragEvents();
            memberEvents.owner = this;
            GameObject memberObj = GameObjectUtil.FindChildGameObjectByName(team.teamObj, "Member_" + (i + 1));
            memberEvents.member = new UI_BattleSetting.TMember(memberObj);
            team.teamMember[i] = memberEvents.member;
            UIEventListener.Get(memberEvents.member.MemberObj).onDrag += memberEvents.OnDrag;
            UIEventListener.Get(memberEvents.member.MemberObj).onDragStart += memberEvents.OnDragStart;
            UIEventListener.Get(memberEvents.member.MemberObj).onDragEnd += memberEvents.OnDragEnd;
            Com_LongClick longClick = G_EventLongClick.Get(memberEvents.member.MemberObj);
            longClick.onLongClick = GoToCharacterInfo;
            AddBtnEvent(memberEvents.member.MemberObj, "GoToCharacterBag", 0);
        }
        // Pages sit side by side under mTeamList; for example, teamNum 3 lands at x = 1830.
        mTeam[teamNum] = team;
        float posX = teamNum * TEAM_OBJ_SPACING;
        mTeam[teamNum].teamObj.transform.localPosition = new Vector2(posX, 0f);
        mCreateMemberCount++;
    }

    // The drag handlers of one member slot.
    private sealed class MemberDragEvents
    {
        public UI_BattleSetting.TMember member;
        public UI_BattleSetting owner;

        /// <summary>
        /// Ignores the sender and the drag delta and passes only the slot's member to the owning
        /// screen; the two handlers below do the same.
        /// </summary>
        internal void OnDrag(GameObject go, Vector2 delta)
        {
            owner.OnDragMember(member);
        }

        internal void OnDragStart(GameObject go)
        {
            owner.DragMemberStart(member);
        }

        internal void OnDragEnd(GameObject go)
        {
            owner.DragMemberEnd(member);
        }
    }

    /// <summary>
    /// Clones the template, activates the clone, parents it under mTeamList and clears its name.
    /// </summary>
    private GameObject CreateTeamObject(GameObject aObj)
    {
        GameObject teamObj = UnityEngine.Object.Instantiate<GameObject>(aObj);
        teamObj.SetActive(true);
        TransformUtil.SetParent(teamObj, mTeamList);
        teamObj.name = "";
        return teamObj;
    }
}
