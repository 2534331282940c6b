/*
 * Builds the battle screen and drives it each frame. OnLoadComplete looks up every widget under
 * the screen's root by child name and stores it in the class's fields. Along the way it fills
 * BattleSys's home positions and panel depths from the stands, binds the click and press handlers,
 * and creates the per-slot arrays, dictionaries, lists and queues that the battle later fills. It
 * ends by hiding the cue panels and preparing the members' boxes. Update does nothing until
 * IsLoaded is true, so the per-frame counters and BattleSys never run against fields that are
 * still unassigned.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Battle : UISingleton<UI_Battle>
{
	/// <summary>
	/// Runs once when the screen's objects are loaded: looks up the children by the fields' names
	/// and binds the buttons.
	/// </summary>
	protected override void OnLoadComplete()
	{
		// Every lookup below searches under this root or under a child found from it, so names
		// only need to be unique within the parent that is passed.
		GameObject root = base.gameObject;
		mMainCamera = ComponentUtil.GetChildComponentByName<Camera>(root, "Camera");

		// the stands: one per field slot, named by its index (DeployModel reads the index back)
		mStandParent = GameObjectUtil.FindChildGameObjectByName(root, "StandParent");
		// One stand per enemy-side slot; the cast to byte gives the array length.
		mStand = new GameObject[(byte)BattleConst.ENEMY_MAX_PEOPLE];
		for (int i = 0; i < mStand.Length; i++)
		{
			// Stands are named "0", "1" and so on, so stand i is the child whose name is i as
			// text.
			mStand[i] = GameObjectUtil.FindChildGameObjectByName(mStandParent, i.ToString());
			// each stand's home on the field (where TModelInfo places its model) and its panel's depth,
			// which the dashes return to
			BattleSys.mOriginPos[i] = MMS.POS_FIELD_AY[i];
			// Each stand must carry a UIPanel, because its depth is read here while loading.
			BattleSys.mOriginDepth[i] = mStand[i].GetComponent<UIPanel>().depth;
		}
		mStandOut = new GameObject[(byte)BattleConst.MAX_PEOPLE_NUM];
		for (int i = 0; i < mStandOut.Length; i++)
			mStandOut[i] = GameObjectUtil.FindChildGameObjectByName(mStandParent, ((byte)BattleConst.STAND_OVER_FIELD + i).ToString());

		// the buttons
		mButton_Item = GameObjectUtil.FindChildGameObjectByName(root, "Button_Item");
		mButton_Change = GameObjectUtil.FindChildGameObjectByName(root, "Button_Change");
		mButton_Over = GameObjectUtil.FindChildGameObjectByName(root, "Button_Over");
		mButton_Auto = GameObjectUtil.FindChildGameObjectByName(root, "Button_Auto");
		mButton_Menu = GameObjectUtil.FindChildGameObjectByName(root, "Button_Menu");
		mButton_Config = GameObjectUtil.FindChildGameObjectByName(root, "Button_Config");
		mButton_Party = GameObjectUtil.FindChildGameObjectByName(root, "Button_Party");
		mButton_Help = GameObjectUtil.FindChildGameObjectByName(root, "Button_Help");
		mButton_Team = GameObjectUtil.FindChildGameObjectByName(root, "Button_Team");
		mButton_Flee = GameObjectUtil.FindChildGameObjectByName(root, "Button_Flee");
		UIEventListener.Get(mButton_Item).onClick = OnClick_Item;
		UIEventListener.Get(mButton_Change).onClick = OnClick_Change;
		UIEventListener.Get(mButton_Over).onClick = OnClick_Over;
		UIEventListener.Get(mButton_Auto).onClick = OnClick_Auto;
		UIEventListener.Get(mButton_Menu).onClick = OnClick_Menu;
		// Event_VolSwitchControl is also bound to the two menu switches further down, so three
		// buttons share it. UIEventListener passes it the clicked object.
		UIEventListener.Get(mButton_Config).onClick = Event_VolSwitchControl;
		UIEventListener.Get(mButton_Party).onClick = Event_TeamButton;
		UIEventListener.Get(mButton_Help).onClick = Event_HelperButton;
		UIEventListener.Get(mButton_Team).onClick = Event_TeamButton;
		UIEventListener.Get(mButton_Flee).onClick = Event_FleeButton;

		// the battle information
		mActBar = ComponentUtil.GetChildComponentByName<UISprite>(root, "ActBar");
		mActNextBar = ComponentUtil.GetChildComponentByName<UISprite>(root, "ActNextBar");
		mActText = ComponentUtil.GetChildComponentByName<UILabel>(root, "ActText");
		mBattle_BigAttackBackground = ComponentUtil.GetChildComponentByName<UISprite>(root, "Battle_BigAttackBackground");
		mBackgroundSet_BG = GameObjectUtil.FindChildGameObjectByName(root, "BackgroundSet_BG");
		mDoTaskPoint = GameObjectUtil.FindChildGameObjectByName(root, "DoTaskPoint");
		mDoTaskPoint_BigAttack = GameObjectUtil.FindChildGameObjectByName(root, "DoTaskPoint_BigAttack");
		mDoTaskPoint_Def = GameObjectUtil.FindChildGameObjectByName(root, "DoTaskPoint_Def");
		mInfo_DropCrystal = GameObjectUtil.FindChildGameObjectByName(root, "Info_DropCrystal");
		mDottedline_Object = GameObjectUtil.FindChildGameObjectByName(root, "Dottedline_Object");
		mDottedline_Target = new GameObject[(byte)BattleConst.MAX_PEOPLE_NUM];
		// One timer per dotted target line, kept at the same index as mDottedline_Target, so the
		// two arrays always have equal length.
		mDottedLine_TargetTime = new float[mDottedline_Target.Length];
		for (int i = 0; i < mDottedline_Target.Length; i++)
			mDottedline_Target[i] = GameObjectUtil.FindChildGameObjectByName(mDottedline_Object, "Dottedline_Target" + i);
		mGetItemCount = ComponentUtil.GetChildComponentByName<UILabel>(root, "GetItemCount");

		// the HP bars and the damage numbers
		mEnemyHpBar_S = GameObjectUtil.FindChildGameObjectByName(root, "EnemyHpBar_S");
		mPlayerHpBar_P = GameObjectUtil.FindChildGameObjectByName(root, "PlayerHpBar_P");
		// New and empty on every load, so HP bar entries from an earlier battle screen are
		// dropped.
		mEnemyHpS = new Dictionary<byte, TargetHpInfo>();
		mInfo_DamageHp_New = GameObjectUtil.FindChildGameObjectByName(root, "Info_DamageHp_New");
		mDamageHp_Text_New = GameObjectUtil.FindChildGameObjectByName(root, "DamageHp_Text_New");
		mDic_DamageNumber = new Dictionary<byte, List<DamagePrint>>();
		// One damage counter per enemy-side slot, the same length as mStand, so a stand index can
		// be used for both.
		mDamage_Count = new int[(byte)BattleConst.ENEMY_MAX_PEOPLE];

		// The connect-attack panel's parts are searched only under its own root, so generic names
		// such as Name and Content do not collide with other widgets.
		ConnectAttackSup.rootObject = GameObjectUtil.FindChildGameObjectByName(root, "ConnectAttackSup");
		ConnectAttackSup.backSprite = ComponentUtil.GetChildComponentByName<UISprite>(ConnectAttackSup.rootObject, "BackSprite");
		ConnectAttackSup.content = ComponentUtil.GetChildComponentByName<UILabel>(ConnectAttackSup.rootObject, "Content");
		ConnectAttackSup.name = ComponentUtil.GetChildComponentByName<UILabel>(ConnectAttackSup.rootObject, "Name");
		ConnectAttackSup.mamberHeadTexture = ComponentUtil.GetChildComponentByName<UITexture>(ConnectAttackSup.rootObject, "MamberHeadTexture");
		ConnectAttackSup.rarFrame = ComponentUtil.GetChildComponentByName<UISprite>(ConnectAttackSup.rootObject, "RarFrame");

		// the turns
		mInfo_WaitTime = GameObjectUtil.FindChildGameObjectByName(root, "Info_WaitTime");
		mWaitTimeText_Connect = ComponentUtil.GetChildComponentByName<UILabel>(root, "WaitTimeText_Connect");
		mRoundObject_We = GameObjectUtil.FindChildGameObjectByName(root, "RoundObject_We");
		mRoundObject_Enemy = GameObjectUtil.FindChildGameObjectByName(root, "RoundObject_Enemy");
		mInfo_RoundTime = GameObjectUtil.FindChildGameObjectByName(root, "Info_RoundTime");
		RoundTimeLabel = ComponentUtil.GetChildComponentByName<UILabel>(root, "RoundTimeLabel");
		// The colour is captured at load, before anything recolours the label, so it holds the
		// colour as authored in the scene.
		mRoundTime_OrigColor = RoundTimeLabel.color;
		mInfo_CloseTouch = GameObjectUtil.FindChildGameObjectByName(root, "Info_CloseTouch");
		mInfo_TipLable = GameObjectUtil.FindChildGameObjectByName(root, "Info_TipLable");
		mInfo_ItemBox = GameObjectUtil.FindChildGameObjectByName(root, "Info_ItemBox");
		mInfo_BigAttackDetailPrint = GameObjectUtil.FindChildGameObjectByName(root, "Info_BigAttackDetailPrint");
		UIEventListener.Get(mInfo_BigAttackDetailPrint).onClick = Onclick_BigAttackTipFrameOpen;
		mInfo_Start1_VictoryConditions = GameObjectUtil.FindChildGameObjectByName(root, "Info_Start1_VictoryConditions");
		mInfo_Start2_FightingBeganEffects = GameObjectUtil.FindChildGameObjectByName(root, "Info_Start2_FightingBeganEffects");
		mInfo_BossEffects = GameObjectUtil.FindChildGameObjectByName(root, "Info_BossEffects");
		mInfo_Wave = GameObjectUtil.FindChildGameObjectByName(root, "Info_Wave");
		mWave_Now = ComponentUtil.GetChildComponentByName<UILabel>(mInfo_Wave, "Wave_Now");
		mWave_Max = ComponentUtil.GetChildComponentByName<UILabel>(mInfo_Wave, "Wave_Max");

		// the story lines shown in battle
		mSimpleAvg_Object = GameObjectUtil.FindChildGameObjectByName(root, "SimpleAvg_Object");
		// The text component is Com_TextMove, not a plain UILabel; the story text is set through
		// that component.
		mSimpleAvg_MainSprite = ComponentUtil.GetChildComponentByName<UITexture>(mSimpleAvg_Object, "SimpleAvg_MainSprite");
		mSimpleAvg_Text = ComponentUtil.GetChildComponentByName<Com_TextMove>(mSimpleAvg_Object, "SimpleAvg_Text");
		// Both lists start empty and are filled while the battle runs.
		SimpleAvgTalkSave = new List<NoviceTutorialContent>();
		ChooseCharacter = new List<int>();

		// the fatal skill and the combo
		mBigAttackParent = GameObjectUtil.FindChildGameObjectByName(root, "BigAttackParent");
		mBigAttack_Object = new GameObject[3];	// UIport_PrintBigAttack's kinds: normal, burst, fever
		for (int i = 0; i < mBigAttack_Object.Length; i++)
			mBigAttack_Object[i] = GameObjectUtil.FindChildGameObjectByName(mBigAttackParent, "BigAttack_Object" + i);
		mBigAttack_SpeedLine = GameObjectUtil.FindChildGameObjectByName(mBigAttackParent, "BigAttack_SpeedLine");
		mBigAttackText_Object = GameObjectUtil.FindChildGameObjectByName(mBigAttackParent, "BigAttackText_Object");
		mBigAttack_ChainText1 = ComponentUtil.GetChildComponentByName<UILabel>(mBigAttackText_Object, "BigAttack_ChainText1");
		mBigAttack_ChainText2 = ComponentUtil.GetChildComponentByName<UILabel>(mBigAttackText_Object, "BigAttack_ChainText2");
		mBigAttack_BigAttackName = ComponentUtil.GetChildComponentByName<UILabel>(mBigAttackText_Object, "BigAttack_BigAttackName");
		// rootObject is assigned first; SetObject is called after it, so anything it looks up has
		// a root to search under.
		Info_Combo.rootObject = GameObjectUtil.FindChildGameObjectByName(root, "Info_Combo");
		Info_Combo.SetObject();

		// the menu
		mMenu_Object = GameObjectUtil.FindChildGameObjectByName(root, "Menu_Object");
		mMenu1_Object = GameObjectUtil.FindChildGameObjectByName(root, "Menu1_Object");
		// The menu's sliders, switches and close button are all searched under mMenu1_Object,
		// whose lookup must come first.
		mMenu1_BGMSlider = GameObjectUtil.FindChildGameObjectByName(mMenu1_Object, "Menu1_BGMSlider");
		mMenu1_SESlider = GameObjectUtil.FindChildGameObjectByName(mMenu1_Object, "Menu1_SESlider");
		mMenu1_BGMSwitch = GameObjectUtil.FindChildGameObjectByName(mMenu1_Object, "Menu1_BGMSwitch");
		mMenu1_SESwitch = GameObjectUtil.FindChildGameObjectByName(mMenu1_Object, "Menu1_SESwitch");
		mMenu1_CloseButton = GameObjectUtil.FindChildGameObjectByName(mMenu1_Object, "Menu1_CloseButton");
		UIEventListener.Get(mMenu1_BGMSwitch).onClick = Event_VolSwitchControl;
		UIEventListener.Get(mMenu1_SESwitch).onClick = Event_VolSwitchControl;
		UIEventListener.Get(mMenu1_CloseButton).onClick = Event_CloseMenu1Button;
		mMenu2_Object = GameObjectUtil.FindChildGameObjectByName(root, "Menu2_Object");
		mMenu2_SureFleeButton = GameObjectUtil.FindChildGameObjectByName(mMenu2_Object, "Menu2_SureFleeButton");
		mMenu2_CancelButton = GameObjectUtil.FindChildGameObjectByName(mMenu2_Object, "Menu2_CancelButton");
		// The flee confirmation has its own pair of handlers, separate from the Event_FleeButton
		// bound to mButton_Flee.
		UIEventListener.Get(mMenu2_SureFleeButton).onClick = Event_SureToFleeButton;
		UIEventListener.Get(mMenu2_CancelButton).onClick = Event_CancelFleeButton;
		mInfo_OverRound = GameObjectUtil.FindChildGameObjectByName(root, "Info_OverRound");
		mOverRound_Sure = GameObjectUtil.FindChildGameObjectByName(mInfo_OverRound, "OverRound_Sure");
		mOverRound_No = GameObjectUtil.FindChildGameObjectByName(mInfo_OverRound, "OverRound_No");
		UIEventListener.Get(mOverRound_Sure).onClick = Onclick_OverRoundSure;
		UIEventListener.Get(mOverRound_No).onClick = Onclick_OverRoundNo;

		// the team change
		mInfo_Change = GameObjectUtil.FindChildGameObjectByName(root, "Info_Change");
		// Twice MAX_PEOPLE_NUM team slots. If MAX_PEOPLE_NUM were 4, this would be 8 slots, named
		// Change_BattleTeam0 to Change_BattleTeam7, all bound to Change_OpenChangeMember.
		mChange_BattleTeam = new GameObject[(byte)BattleConst.MAX_PEOPLE_NUM * 2];
		for (int i = 0; i < mChange_BattleTeam.Length; i++)
		{
			mChange_BattleTeam[i] = GameObjectUtil.FindChildGameObjectByName(mInfo_Change, "Change_BattleTeam" + i);
			UIEventListener.Get(mChange_BattleTeam[i]).onClick = Change_OpenChangeMember;
		}
		// One battle-data entry per team slot, created with the same length as mChange_BattleTeam
		// so the indexes line up. The entries start empty.
		mChange_BattleData_Battle = new TCharacter_BattleData[mChange_BattleTeam.Length];
		mChange_Sure = GameObjectUtil.FindChildGameObjectByName(mInfo_Change, "Change_Sure");
		mChange_Close = GameObjectUtil.FindChildGameObjectByName(mInfo_Change, "Change_Close");
		UIEventListener.Get(mChange_Sure).onClick = Change_SureOnClick;
		UIEventListener.Get(mChange_Close).onClick = Change_CloseOnClick;
		mChange_MainPicture = GameObjectUtil.FindChildGameObjectByName(mInfo_Change, "Change_MainPicture");
		mChange_ChooseMaskParent = GameObjectUtil.FindChildGameObjectByName(mInfo_Change, "Change_ChooseMaskParent");
		mChange_ChooseMask = new List<GameObject>();
		// Only MAX_PEOPLE_NUM masks are made, half the number of team slots.
		for (int i = 0; i < (byte)BattleConst.MAX_PEOPLE_NUM; i++)
			mChange_ChooseMask.Add(GameObjectUtil.FindChildGameObjectByName(mChange_ChooseMaskParent, "Change_ChooseMask" + i));
		// These two arrays are not allocated in this method; they must already have at least
		// BUFF_MAX_COUNT entries. Each entry is replaced by a fresh BuffStateData(true) on every
		// load.
		for (int i = 0; i < BUFF_MAX_COUNT; i++)
		{
			mItemBuffState[i] = new BuffStateData(true);
			mChangeBuffState[i] = new BuffStateData(true);
		}

		// the items
		mInfo_UseItemObject = GameObjectUtil.FindChildGameObjectByName(root, "Info_UseItemObject");
		mUseItemObject_Page3 = GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, "UseItemObject_Page3");
		mUseItemObject_BackButton = GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, "UseItemObject_BackButton");
		mUseItemObject_CloseButton = GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, "UseItemObject_CloseButton");
		UIEventListener.Get(mUseItemObject_BackButton).onClick = UseItemObject_ItemBack;
		UIEventListener.Get(mUseItemObject_CloseButton).onClick = UseItemObject_CloseItemBag;
		mUseItemObject_ItemName = GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, "UseItemObject_ItemName");
		mUseItemObject_ContentBox = GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, "UseItemObject_ContentBox");
		mUseItemObject_ItemBpCost = GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, "UseItemObject_ItemBpCost");
		mUseItemObject_ItemCount = GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, "UseItemObject_ItemCount");
		mUseItemObject_UseButton = GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, "UseItemObject_UseButton");
		UIEventListener.Get(mUseItemObject_UseButton).onClick = UseItemObject_OnclickUseItemButton;
		mUseItemObject_TargetMember = new List<byte>();
		mUseItemObject_UseIconS = new List<GameObject>();
		// One use icon per member on page 3. Each icon's position in mUseItemObject_UseIconS is
		// its member index, and all icons share UseItemObject_UseItemToMember.
		for (int i = 0; i < (byte)BattleConst.MAX_PEOPLE_NUM; i++)
		{
			GameObject useIcon = GameObjectUtil.FindChildGameObjectByName(mUseItemObject_Page3, "UseItemObject_UseIcon" + i);
			UIEventListener.Get(useIcon).onClick = UseItemObject_UseItemToMember;
			mUseItemObject_UseIconS.Add(useIcon);
		}

		// the boss
		mInfo_BossStateBox = GameObjectUtil.FindChildGameObjectByName(root, "Info_BossStateBox");
		UIEventListener.Get(mInfo_BossStateBox).onClick = Onclck_BossState;
		mBossState_HpBar = ComponentUtil.GetChildComponentByName<UISprite>(mInfo_BossStateBox, "BossState_HpBar");
		mBossState_Name = ComponentUtil.GetChildComponentByName<UILabel>(mInfo_BossStateBox, "BossState_Name");
		mBossState_Occupation = ComponentUtil.GetChildComponentByName<UISprite>(mInfo_BossStateBox, "BossState_Occupation");
		mBossState_StateBox = new List<UISprite>();
		// BossStateCountMax state boxes named BossState_StateBox0 upward. The matching buff data
		// and tweener lists start empty and are filled later.
		for (int i = 0; i < BossStateCountMax; i++)
			mBossState_StateBox.Add(ComponentUtil.GetChildComponentByName<UISprite>(mInfo_BossStateBox, "BossState_StateBox" + i));
		mBossState_StateData = new List<TBuffInfo>();
		mBossState_Tweener = new List<DG.Tweening.Tweener>();

		// the end of the battle and the messages
		mInfo_BattleGameFinish = GameObjectUtil.FindChildGameObjectByName(root, "Info_BattleGameFinish");
		mBattleGameFinish_Win = GameObjectUtil.FindChildGameObjectByName(mInfo_BattleGameFinish, "BattleGameFinish_Win");
		mBattleGameFinish_Lose = GameObjectUtil.FindChildGameObjectByName(mInfo_BattleGameFinish, "BattleGameFinish_Lose");
		mBattleGameFinish_Defence = GameObjectUtil.FindChildGameObjectByName(mInfo_BattleGameFinish, "BattleGameFinish_Defence");
		mBattleGameFinish_FinishTouch = GameObjectUtil.FindChildGameObjectByName(mInfo_BattleGameFinish, "BattleGameFinish_FinishTouch");
		// The item message box's parts are searched under its own root, so the common names
		// NoButton and YesButton do not pick up other screens' buttons.
		mInfo_ItemBoxMsg.rootObject = GameObjectUtil.FindChildGameObjectByName(root, "Info_ItemBoxMsg");
		mInfo_ItemBoxMsg.itemSprite = ComponentUtil.GetChildComponentByName<UISprite>(mInfo_ItemBoxMsg.rootObject, "ItemSprite");
		mInfo_ItemBoxMsg.itemRarFrame = ComponentUtil.GetChildComponentByName<UISprite>(mInfo_ItemBoxMsg.rootObject, "ItemRarFrame");
		mInfo_ItemBoxMsg.noButton = GameObjectUtil.FindChildGameObjectByName(mInfo_ItemBoxMsg.rootObject, "NoButton");
		mInfo_ItemBoxMsg.yesButton = GameObjectUtil.FindChildGameObjectByName(mInfo_ItemBoxMsg.rootObject, "YesButton");
		mInfo_ItemBoxMsg.contentMsg = ComponentUtil.GetChildComponentByName<UILabel>(mInfo_ItemBoxMsg.rootObject, "ContentMsg");
		mInfo_ItemBoxMsg.contentMsg2 = ComponentUtil.GetChildComponentByName<UILabel>(mInfo_ItemBoxMsg.rootObject, "ContentMsg2");
		mInfo_ItemBoxMsg.itemCountLabel = ComponentUtil.GetChildComponentByName<UILabel>(mInfo_ItemBoxMsg.rootObject, "ItemCountLabel");
		mInfo_ItemBoxMsg.secCount = ComponentUtil.GetChildComponentByName<UILabel>(mInfo_ItemBoxMsg.rootObject, "SecCount");
		mInfo_SystemLabel.RootObject = GameObjectUtil.FindChildGameObjectByName(root, "Info_SystemLabel");
		mInfo_SystemLabel.SystemLabel = ComponentUtil.GetChildComponentByName<UILabel>(mInfo_SystemLabel.RootObject, "SystemLabel");
		mSetReady = true;
		mInfo_RushMode = GameObjectUtil.FindChildGameObjectByName(root, "Info_RushMode");

		// the chat of a co-op battle
		mChatIconObj = GameObjectUtil.FindChildGameObjectByName(root, "ChatIconObj");
		mChatWindowObj = GameObjectUtil.FindChildGameObjectByName(root, "ChatWindowObj");
		UIEventListener.Get(mChatIconObj).onClick = ChatWindowOpen;
		UIEventListener.Get(mChatWindowObj).onClick = ChatWindowClose;
		// Three arrays of CHAT_SHOW_NUM entries share one index: the shown object, its time and
		// its queue of pictures. Each slot gets its own empty queue.
		mChatShowObj = new GameObject[CHAT_SHOW_NUM];
		mChatShowTime = new double[CHAT_SHOW_NUM];
		mChatQueue = new Queue<ChatPictureData>[CHAT_SHOW_NUM];
		for (int i = 0; i < CHAT_SHOW_NUM; i++)
		{
			mChatShowObj[i] = GameObjectUtil.FindChildGameObjectByName(root, "ChatShowObj" + i);
			mChatQueue[i] = new Queue<ChatPictureData>();
		}

		// the banners and panels that the battle shows on cue start hidden
		foreach (GameObject cue in new[] { mRoundObject_We, mRoundObject_Enemy, mBigAttackParent, mSimpleAvg_Object, mInfo_Start1_VictoryConditions,
			mInfo_Start2_FightingBeganEffects, mInfo_BossEffects, mInfo_Wave, mInfo_OverRound, mInfo_Change,
			mInfo_ItemBoxMsg.rootObject, ConnectAttackSup.rootObject, Info_Combo.rootObject, mMenu1_Object, mMenu2_Object, mDottedline_Object })
			GameObjectUtil.SetGobjActive(cue, false);

		// the members' boxes at the bottom
		BattleCharacterBox_cs = new List<Com_Battle_CharacterBox>();
		for (int i = 0; i < (byte)BattleConst.MAX_PEOPLE_NUM; i++)
		{
			// Boxes are children of mPlayerHpBar_P named CharacterBox0 upward; each gets both a
			// click handler and a press handler.
			GameObject box = GameObjectUtil.FindChildGameObjectByName(mPlayerHpBar_P, "CharacterBox" + i);
			UIEventListener.Get(box).onClick = OnClick_CharacterBox;
			UIEventListener.Get(box).onPress = OnPress_CharacterBox;
			Com_Battle_CharacterBox boxCs = box.GetComponent<Com_Battle_CharacterBox>();
			// SetStart is called before SetBoxIndex, and the index given equals the box's position
			// in BattleCharacterBox_cs.
			boxCs.SetStart();
			boxCs.SetBoxIndex(i);
			BattleCharacterBox_cs.Add(boxCs);
		}
	}

	/// <summary>
	/// The battle's frame: the counts that stop with the battle's clock (CdTime), those that never
	/// stop (CdTimeNoStop) and the battle system's own checks.
	/// </summary>
	void Update()
	{
		// Fields are assigned in OnLoadComplete, and Unity can call Update before that, so the
		// frame is skipped until loading is done.
		if (!IsLoaded)
			return;
		// While mRunCd is false, CdTime is skipped, but CdTimeNoStop and the battle system still
		// run every loaded frame.
		if (mRunCd)
			CdTime();
		CdTimeNoStop();
		// The battle system's update runs after both counters, so it sees this frame's counts.
		BattleSys.battleSysUpdate();
	}
}
