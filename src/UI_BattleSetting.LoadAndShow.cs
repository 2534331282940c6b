/*
 * Builds and refreshes a team-arrangement screen for several setting types. OnLoadComplete looks
 * up child objects by name, wires drag and button handlers, clones three tactics entries in rank
 * and fight modes, and sizes the team array from mSettingType. OnShow reloads team data, hides
 * optional widgets, and picks the current team from a static value, role data or slot 0. It then
 * branches on mSettingType to fill labels, positions and button states, and ends by clearing
 * static data and running tutorial checks. ChkMemberState marks dead or infirmary members of the
 * current team on their state bars.
 */
using System;
using UnityEngine;

public partial class UI_BattleSetting : UISingleton<UI_BattleSetting>
{
	protected override void OnLoadComplete()
	{
		// The camera is found by an absolute scene path, so if that object is missing,
		// GameObject.Find returns null and GetComponent throws.
		this.mMainCamera = GameObject.Find("UI_Background/CameraShot").GetComponent<Camera>();
		this.mOutHintObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "OutLayer");
		// OutLayer drives the member hint on drag-out and drag-over. It starts hidden on the next
		// lines.
		UIEventListener.Get(this.mOutHintObj).onDragOut += new UIEventListener.VoidDelegate(this.OnDragMemberHint);
		UIEventListener.Get(this.mOutHintObj).onDragOver += new UIEventListener.VoidDelegate(this.OnDropMemberHint);
		GameObjectUtil.SetGobjActive(this.mOutHintObj, false);
		this.mSwitchTeamLBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Btn_BattleTeamSwitchLeft");
		this.mSwitchTeamRBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Btn_BattleTeamSwitchRight");
		this.mNowTeamNumL = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "TeamNum_Lbl").GetComponent<UILabel>();
		this.mDragObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "TeamDragObj");
		this.mTeamList = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "TeamList");
		this.mLeaderBg = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Leader_BG");
		this.mOKBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Btn_OK");
		// Each TButton wraps a named child button. Its mBtnObj is used below for events,
		// positioning and visibility.
		this.mSetLeader = new UI_BattleSetting.TButton(base.gameObject, "Btn_LeaderChange");
		this.mSetMain = new UI_BattleSetting.TButton(base.gameObject, "Btn_FixMainTeam");
		this.mTacticsBtn = new UI_BattleSetting.TButton(base.gameObject, "Btn_Tactics");
		this.mChallengBtn = new UI_BattleSetting.TButton(base.gameObject, "Btn_Challeng");
		this.mDefendBtn = new UI_BattleSetting.TButton(base.gameObject, "Btn_Defend");
		this.mSkillTitle = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Skill_Title").GetComponent<UILabel>();
		this.mSkillText = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Skill_Text").GetComponent<UILabel>();
		this.mChallengeL = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Challeng_Lbl").GetComponent<UILabel>();
		this.mDefendL = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Defend_Lbl").GetComponent<UILabel>();
		this.mMaskpanel = ComponentUtil.GetChildComponentByName<UIPanel>(base.gameObject, "MaskPanel");
		this.mLeaderDepth = this.mSetLeader.mBtnObj.GetComponent<UIPanel>();
		this.mPvpSetting = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "PVP_Setting");
		this.mDragBox = ComponentUtil.GetChildComponentByName<Collider>(base.gameObject, "Collider");
		// Explore teams get no team drag handlers. onDrag is assigned with =, which replaces any
		// earlier handler, while onDragEnd is added with +=.
		if (this.mSettingType != UI_BattleSetting.SettingType.EXPLORE_TEAM)
		{
			UIEventListener.Get(this.mDragBox.gameObject).onDrag = new UIEventListener.VectorDelegate(this.OnDragTeam);
			UIEventListener.Get(this.mDragBox.gameObject).onDragEnd += new UIEventListener.VoidDelegate(this.OnUnluckyDrog);
		}
		// Only rank and fight modes build tactics entries, cloned from the Tactics_Item template
		// inside PVP_Setting.
		if (this.mSettingType == UI_BattleSetting.SettingType.RANK_TEAM || this.mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM)
		{
			this.mTacticsBox = GameObjectUtil.FindChildGameObjectByName(this.mPvpSetting, "Tactics_Item");
			GameObject gameObject2 = GameObjectUtil.FindChildGameObjectByName(this.mPvpSetting, "Grid");
			for (int i = 0; i < 3; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.mTacticsBox);
				TransformUtil.SetParent(gameObject, gameObject2);
				gameObject.name = i.ToString();
				// Entries stack 205 units apart: i=0 at y=205, i=1 at y=0 and i=2 at y=-205. Each
				// entry is named "0", "1" or "2".
				gameObject.transform.localPosition = new Vector3(0f, 205f + -205f * (float)i, 0f);
				// mTacticsBoxInfoL and mTacticsBoxTitleL must already hold at least three slots.
				this.mTacticsBoxInfoL[i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "Btn_Text").GetComponent<UILabel>();
				this.mTacticsBoxTitleL[i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "Tactics_Tit").GetComponent<UILabel>();
				this.AddBtnEvent(gameObject, "ClickTacticsBox", 0);
			}
			GameObject gameObject3 = GameObjectUtil.FindChildGameObjectByName(this.mPvpSetting, "Tactics_Close");
			this.AddBtnEvent(gameObject3, "ClickCloseTactics", 0);
		}
		this.mTeamSampleObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "TeamSample");
		GameObjectUtil.SetGobjActive(this.mTeamSampleObj, false);
		// Normal, rank and fight modes get five team slots and explore gets one. Any other type
		// leaves mTeamObjNumber at its prior value before the array is sized.
		if (this.mSettingType == UI_BattleSetting.SettingType.NORMAL_TEAM || this.mSettingType == UI_BattleSetting.SettingType.RANK_TEAM || this.mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM)
		{
			this.mTeamObjNumber = 5;
		}
		else if (this.mSettingType == UI_BattleSetting.SettingType.EXPLORE_TEAM)
		{
			this.mTeamObjNumber = 1;
		}
		this.mTeam = new UI_BattleSetting.TTeam[this.mTeamObjNumber];
		// Both switch buttons report to the same handler name.
		this.AddBtnEvent(this.mSwitchTeamLBtn, "ClickSwitchTeam", 0);
		this.AddBtnEvent(this.mSwitchTeamRBtn, "ClickSwitchTeam", 0);
		this.AddBtnEvent(this.mSetLeader.mBtnObj, "Btn_LeaderChange", 0);
		this.AddBtnEvent(this.mSetMain.mBtnObj, "Btn_FixMainTeam", 0);
		this.AddBtnEvent(this.mOKBtn, "ClickOK", 0);
		this.AddBtnEvent(this.mTacticsBtn.mBtnObj, "ClickTactics", 0);
		this.AddBtnEvent(this.mChallengBtn.mBtnObj, "ClickChallenge", 0);
		this.AddBtnEvent(this.mDefendBtn.mBtnObj, "ClickDefence", 0);
	}

	protected override void OnShow(bool isShow)
	{
		// Hiding does nothing; all refresh work happens on show.
		if (!isShow)
		{
			return;
		}
		this.LoadTeamData();
		// Optional widgets are reset to hidden here, and each mode below re-enables only what it
		// needs.
		GameObjectUtil.SetGobjActive(this.mPvpSetting, false);
		GameObjectUtil.SetGobjActive(this.mLeaderBg, false);
		GameObjectUtil.SetGobjActive(this.mDragObj, false);
		GameObjectUtil.SetGobjActive(this.mDefendL.gameObject, false);
		GameObjectUtil.SetGobjActive(this.mChallengeL.gameObject, false);
		GameObjectUtil.SetGobjActive(this.mChallengBtn.mBtnObj, false);
		GameObjectUtil.SetGobjActive(this.mDefendBtn.mBtnObj, false);
		GameObjectUtil.SetGobjActive(this.mTacticsBtn.mBtnObj, false);
		GameObjectUtil.SetGobjActive(this.mOKBtn, false);
		this.mIsMemberMove = false;
		// A static value of -1 means no stored team, so normal, rank and fight modes fall back to
		// BattleTeamUse. Explore always uses team 0.
		if (UI_BattleSetting.mStaticNowTeamNumber == -1)
		{
			if (this.mSettingType == UI_BattleSetting.SettingType.EXPLORE_TEAM)
			{
				this.mNowTeamNumber = 0;
			}
			else
			{
				this.mNowTeamNumber = GData.mRoleData.BattleTeamUse;
			}
		}
		else if (this.mSettingType == UI_BattleSetting.SettingType.EXPLORE_TEAM)
		{
			this.mNowTeamNumber = 0;
		}
		else
		{
			this.mNowTeamNumber = UI_BattleSetting.mStaticNowTeamNumber;
		}
		if (this.mSettingType == UI_BattleSetting.SettingType.EXPLORE_TEAM)
		{
			// ChkMemberState skips slot mFriend, so a value of 9 skips the last of its ten slots.
			this.mFriend = 9;
			this.mLeader = this.mTeamData[0].leaderIdx;
			// The leader button takes the place of the main-team button, which is hidden in
			// explore mode.
			this.mSetLeader.mBtnObj.transform.localPosition = this.mSetMain.mBtnObj.transform.localPosition;
			GameObjectUtil.SetGobjActive(this.mSwitchTeamRBtn, false);
			GameObjectUtil.SetGobjActive(this.mSwitchTeamLBtn, false);
			GameObjectUtil.SetGobjActive(this.mSetMain.mBtnObj, false);
			this.SetTeamObj(this.mNowTeamNumber);
			// An empty leader slot (-1) hides the leader marker.
			if (this.mTeamData[0].charIdx[this.mLeader] == -1)
			{
				GameObjectUtil.SetGobjActive(this.mTeam[0].teamLeader, false);
			}
			this.InitTeamPos();
			this.SetExploreTeamMemberData();
			this.SetTeamNumLebal(this.mNowTeamNumber);
		}
		else if (this.mSettingType == UI_BattleSetting.SettingType.NORMAL_TEAM)
		{
			// The main team number is read from role data only when the static value is still -1.
			if (UI_BattleSetting.mstaticMainTeamNumber == -1)
			{
				UI_BattleSetting.mstaticMainTeamNumber = GData.mRoleData.BattleMainTeam;
			}
			this.mFriend = this.mTeamData[this.mNowTeamNumber].friendIdx;
			this.mLeader = this.mTeamData[this.mNowTeamNumber].leaderIdx;
			this.SetTeamNumLebal(this.mNowTeamNumber);
			this.SetTeamObj(this.mNowTeamNumber);
			this.InitTeamPos();
			this.PreSetTeamData(this.mNowTeamNumber);
			// The leader text is cached after PreSetTeamData. mTeam is indexed by team number, so
			// that number must be below mTeamObjNumber.
			this.mLeaderStr = this.mTeam[this.mNowTeamNumber].leaderL.text;
			this.ChkMainBtnState();
		}
		else if (this.mSettingType == UI_BattleSetting.SettingType.RANK_TEAM || this.mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM)
		{
			this.mFriend = this.mTeamData[this.mNowTeamNumber].friendIdx;
			this.mLeader = this.mTeamData[this.mNowTeamNumber].leaderIdx;
			// When no page is stored (-1), the PVP tactics, challenge team and defend team are
			// loaded from GData. Otherwise the fields keep their current values.
			if (UI_BattleSetting.mStaticGoToPage == -1)
			{
				if (UI_BattleSetting.mstaticMainTeamNumber == -1)
				{
					UI_BattleSetting.mstaticMainTeamNumber = GData.mRoleData.BattleMainTeam;
				}
				this.mTacticsNum = GData.mPvpData.defAiMode;
				this.mChallengeNumber = GData.mPvpData.atkTeamIdx;
				this.mDefendNumber = GData.mPvpData.defTeamIdx;
			}
			// In PVP modes the challenge and defend labels and buttons are shown, but the tactics
			// box stays hidden until it is opened.
			GameObjectUtil.SetGobjActive(this.mDefendL.gameObject, true);
			GameObjectUtil.SetGobjActive(this.mChallengeL.gameObject, true);
			GameObjectUtil.SetGobjActive(this.mChallengBtn.mBtnObj, true);
			GameObjectUtil.SetGobjActive(this.mDefendBtn.mBtnObj, true);
			GameObjectUtil.SetGobjActive(this.mTacticsBox, false);
			this.SetTeamNumLebal(this.mNowTeamNumber);
			this.SetChallengeDefendTeamLabel();
			this.ChkAtkDefBtnState();
			this.SetTeamObj(this.mNowTeamNumber);
			this.InitTeamPos();
			this.PreSetTeamData(this.mNowTeamNumber);
			this.mLeaderStr = this.mTeam[this.mNowTeamNumber].leaderL.text;
			this.ChkMainBtnState();
			// Only rank mode shows the tactics button and its label.
			if (this.mSettingType == UI_BattleSetting.SettingType.RANK_TEAM)
			{
				if (UI_BattleSetting.mStaticGoToPage == -1)
				{
					this.mTacticsNum = GData.mPvpData.defAiMode;
				}
				GameObjectUtil.SetGobjActive(this.mTacticsBtn.mBtnObj, true);
				this.SetTacticsLabel();
			}
		}
		// The leader button is enabled only when the leader slot of the current team holds a
		// character.
		this.mSetLeader.SetBtnState(this.mTeamData[this.mNowTeamNumber].charIdx[this.mLeader] != -1, true);
		// This runs after every read of the static team, main-team and page values above.
		ClearStaticData();
		this.SetSkillTextTeamNum(this.mNowTeamNumber);
		// For novices, the second check runs only when the first one returns false.
		if (GData.mIsNovice && !UI_NoviceTeaching.CheckNovice(UI_TeachCheckControl.eTCType.EXPLORE, 306, new object[0]))
		{
			UI_NoviceTeaching.CheckNovice(UI_TeachCheckControl.eTCType.EXPLORE, 203011, new object[0]);
		}
		UI_NoviceTeaching.CheckFirstTimeTeach(UI_TeachCheckControl.eTCType.BATTLE_SETTING, 1505, new object[0]);
	}

	public void ChkMemberState()
	{
		// The loop covers ten member slots of the current team and skips the friend slot.
		for (int i = 0; i < 10; i++)
		{
			if (i != this.mFriend)
			{
				// Only positive character indices are checked, so 0 and -1 entries keep their bar
				// unchanged.
				if (GData.BattleTeam[this.mNowTeamNumber].charIdx[i] > 0)
				{
					// The dead check wins over the infirmary check, so a character who is both
					// shows only string 50067.
					if (this.ChkLifeIsDead(GData.BattleTeam[this.mNowTeamNumber].charIdx[i]))
					{
						GameObjectUtil.SetGobjActive(this.mTeam[this.mNowTeamNumber].teamMember[i].StateBar, true);
						this.mTeam[this.mNowTeamNumber].teamMember[i].SetStateStr(50067);
					}
					else if (GFunction.ChkIsInInfirmary(GData.BattleTeam[this.mNowTeamNumber].charIdx[i]))
					{
						GameObjectUtil.SetGobjActive(this.mTeam[this.mNowTeamNumber].teamMember[i].StateBar, true);
						this.mTeam[this.mNowTeamNumber].teamMember[i].SetStateStr(50062);
					}
					else
					{
						// For a member who is neither dead nor in the infirmary, the bar is hidden
						// so that an older state does not linger.
						GameObjectUtil.SetGobjActive(this.mTeam[this.mNowTeamNumber].teamMember[i].StateBar, false);
					}
				}
			}
		}
	}
}
