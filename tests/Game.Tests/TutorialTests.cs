// One test a job of the tutorial, through the client as the program joins it.
using System.Linq;
using System.Text;
using Xunit;

public class TutorialTests
{
	const string Screen = "UI Root (2D)/Camera/";

	// A new player from the start button: AVG 100 skipped, the name entered (2/2), the tutorial flag
	// 1 (7/1) and AVG 101, then lesson 201: the first stage (7/6 [stage 1, no friend, team 1]) entered
	// from the server's reply and its battle started (7/10); the battle's first round shows the first
	// hint. A late or repeated step does nothing: the 2/2 answered again, AVG 101's end, the round
	// start and lesson 201's first step called again send nothing and keep the step. Two hints clicked
	// through, the third waits for the attack.
	[Fact]
	public void FirstStageAndBattle() => Client.Fresh(() =>
	{
		using var c = new Client();
		c.LogIn();
		Assert.True(c.Run(() => MonoSingleton<UI_AvgMode>.IsExist && MonoSingleton<UI_AvgMode>.Inst.IsPlaying && !UISingleton<UI_LoadingShort>.ExistAndVisible));
		c.Do("click " + Screen + "UI_AvgMode/UI_AvgMode/SkipBTN");
		Assert.True(c.Run(() => UISingleton<UI_CharacterCreate>.ExistAndVisible && c.Do("dump " + Screen + "UI_CharacterCreate").Contains("CharacterCreate_OkBtn")));
		c.Do("type " + Screen + "UI_CharacterCreate/UI_CharacterCreate/CharacterCreate_MainPanel/CharacterCreate_NameInput Aki");
		c.Do("click " + Screen + "UI_CharacterCreate/UI_CharacterCreate/CharacterCreate_OkBtn");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 102 && MonoSingleton<UI_AvgMode>.Inst.IsPlaying));
		Assert.Equal(new byte[] { 3, 0 }.Concat(Encoding.Unicode.GetBytes("Aki")), c.Sent(2, 2).Single().Payload);
		Assert.Equal(new byte[] { 1, 255 }, c.Sent(7, 1).Single().Payload);
		c.Do("click " + Screen + "UI_AvgMode/UI_AvgMode/SkipBTN");
		Assert.True(c.Run(() => UISingleton<UI_Battle>.ExistAndVisible && BattleSys.mMecaCtrlDic.Count > 0));
		Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 1 }, c.Sent(7, 6).Single().Payload);
		Assert.Single(c.Sent(7, 10));
		Assert.Equal(1, (int)GStageMgr.StageID);
		Assert.Equal(201, UI_NoviceTeaching.mCurrentData.id);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 2));   // the battle's first round: the first hint

		Assert.False(UI_NoviceTeaching.CheckNovice(-1, 101));
		Assert.False(UI_NoviceTeaching.CheckNovice(-1, 102));
		Assert.False(UI_NoviceTeaching.CheckNovice(201, 1));
		MonoSingleton<UI_NoviceTeaching>.Inst.Step200_003();
		MonoSingleton<UI_NoviceTeaching>.Inst.Step201_000();
		c.Run(null, 1);
		Assert.Single(c.Sent(7, 6));
		Assert.Single(c.Sent(7, 1));
		Assert.Equal(2, UI_NoviceTeaching.mCurrentStep);

		c.Do("click " + Screen + "UI_NoviceTeaching/UI_NoviceTeaching/MaskClear");
		Assert.Equal(3, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + Screen + "UI_NoviceTeaching/UI_NoviceTeaching/MaskClear");
		Assert.Equal(4, UI_NoviceTeaching.mCurrentStep);   // the third hint waits for the attack
		Assert.DoesNotContain("MaskClear", c.Do("dump " + Screen + "UI_NoviceTeaching"));
		// The card's tap attacks (its weapon's combo: the first attack); at the attack's end the next hint
		// pauses the battle and waits for the next tap, the second attack, which launches the monster.
		// (The battle may still be in its opening, which takes no attack, when the hint shows: the tap waits for the round.)
		const string CardBox = Screen + "UI_Battle/UI_Battle/PlayerHpBar_P/CharacterBox0";
		Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		c.Do("click " + CardBox);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 201006 && BattleSys.isClickPause));
		c.Do("click " + CardBox);
		Assert.Equal(201007, UI_NoviceTeaching.mCurrentStep);
		Assert.False(BattleSys.isClickPause);
		// The monster's fall from the launch (201008) pauses the battle before it lands, with the hint whose
		// tap is the third attack (201009); the card's return after it gives the hint of 201010, whose click
		// goes on (201011); the next tap gives step 6's hint, whose click gives step 7's: the defence.
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 201008 && BattleSys.isClickPause && BattleSys.mMecaCtrlDic[6].isOnFly));
		c.Do("click " + CardBox);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 201010));
		Assert.True(BattleSys.EnemyTeam[0].Hp_Now < 900);
		c.Do("click " + Screen + "UI_NoviceTeaching/UI_NoviceTeaching/MaskClear");
		Assert.Equal(201011, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + CardBox);
		Assert.Equal(6, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + Screen + "UI_NoviceTeaching/UI_NoviceTeaching/MaskClear");
		Assert.Equal(7, UI_NoviceTeaching.mCurrentStep);

		// Step 7's hint waits for a defence (a swipe right on the card's box, UIport_Def), which holds the
		// card for the round and gives step 8, whose end waits for the next round's start; but no input
		// ends the round in this lesson: the round-end button is off in the tutorial (UI_Battle.StateControl.cs:369),
		// the round's clock stands in lesson 201 (UI_Battle.StartAndWave.cs:158) and the defence's check
		// (defendCheckEndTurn, BattleSys.TurnEnd.cs:411) ends none. Later in the lesson (put at step 9, its round
		// start's step): the hints of steps 11, 12 and 13 each name the next step, to step 14, which waits
		// for the battle.
		UI_NoviceTeaching.mCurrentStep = 9;
		Assert.True(UI_NoviceTeaching.CheckNovice(201, 9));
		for (int step = 12; step <= 14; step++)
		{
			c.Do("click " + Screen + "UI_NoviceTeaching/UI_NoviceTeaching/MaskClear");
			Assert.Equal(step, UI_NoviceTeaching.mCurrentStep);
		}
		// At step 20 the card's taps attack freely until the monster falls: the battle's end (7/11) is
		// answered with a win and its results, whose touches close them; the stage's clear (7/9, all
		// cleared) moves the story on to stage 2 and opens the first stage's map (story stage 1 is in
		// city 1011); once it shows, step 21's hint, then step 22's, whose end waits for the home
		// button (201023), which goes on once the bottom bar's page change is over (201024).
		UI_NoviceTeaching.mCurrentStep = 20;
		UI_NoviceTeaching.mCurrentSubStep = 17;
		// With map 1's points open (7/2), the server's first kizuna with NPC 102 (2/15) meets its collection
		// row's unlock: the hint of the free stage 101101 (city 1011) waits for the results.
		c.Server.Push(GameServer.Server.GamePort, 7, 2, new byte[] { 1, 0, 1 });
		c.Server.Push(GameServer.Server.GamePort, 2, 15, new byte[] { 102, 0, 1, 1 });
		Assert.True(c.Run(() => GData.mStageUnlockHintList.Count == 1));
		Assert.True(c.Run(() =>
		{
			if (UISingleton<UI_Battle>.ExistAndVisible && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time)
				c.Do("click " + Screen + "UI_Battle/UI_Battle/PlayerHpBar_P/CharacterBox0");
			return c.Sent(7, 11).Length == 1;
		}));
		Assert.Equal(new byte[] { 1, 0, 7, 0, 0, 0, 1 }, c.Sent(7, 11).Single().Payload.Take(7));   // battle 1, serial 7, won
		// The results' first touch shows the hint (UI_StoryHint), whose touch closes it; the results go on.
		Assert.True(c.Run(() =>
		{
			if (UISingleton<UI_BattleFinish>.ExistAndVisible)
				c.Do("click " + Screen + "UI_BattleFinish/UI_BattleFinish/TouchObject");
			return UISingleton<UI_StoryHint>.ExistAndVisible;
		}));
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_StoryHint").Contains("A new stage, Lake Road, is open in")));
		c.Do("click " + Screen + "UI_StoryHint/UI_StoryHint/58328");   // its touch mask, looked up by a hidden name
		Assert.True(c.Run(() => !MonoSingleton<UI_StoryHint>.IsExist && UISingleton<UI_BattleFinish>.ExistAndVisible));
		Assert.True(c.Run(() =>
		{
			if (UISingleton<UI_BattleFinish>.ExistAndVisible)
				c.Do("click " + Screen + "UI_BattleFinish/UI_BattleFinish/TouchObject");
			return c.Sent(7, 9).Length == 1;
		}));
		Assert.Equal(new byte[] { 1, 0, 0, 0, 1, 0, 0, 0 }, c.Sent(7, 9).Single().Payload);   // stage 1, serial 1
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 22));   // the map's OnShow starts step 21
		Assert.Equal(2, (int)GData.mNowStoryStageID);
		c.Do("click " + Screen + "UI_NoviceTeaching/UI_NoviceTeaching/MaskClear");
		Assert.Equal(201023, UI_NoviceTeaching.mCurrentStep);
		Assert.True(c.Run(() => UISingleton<UI_Map_M>.ExistAndVisible && MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Do("click " + Screen + "UI_MainBottom/UI_MainBottom/Home");
		Assert.Equal(201024, UI_NoviceTeaching.mCurrentStep);
		// Once the home's menu is in, StepFirstBattle_024 sends the flag 7/1 [2, 255] and goes on to
		// lesson 204 at its second hint (403), which waits for the lounge button; that button hides it (404).
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 403 && UISingleton<UI_Home>.ExistAndVisible && c.Sent(7, 1).Length == 2));
		Assert.Equal(204, UI_NoviceTeaching.mCurrentData.id);
		Assert.Equal(new byte[] { 2, 255 }, c.Sent(7, 1).Last().Payload);
		Assert.DoesNotContain("MaskClear", c.Do("dump " + Screen + "UI_NoviceTeaching"));
		const string Home = Screen + "UI_Home/UI_Home/", Info = Screen + "UI_CharacterInfomation/UI_CharacterInfomation/";
		const string Mask = Screen + "UI_NoviceTeaching/UI_NoviceTeaching/MaskClear";
		c.Do("click " + Home + "UI_LeftMenuPanel_0");
		Assert.Equal(404, UI_NoviceTeaching.mCurrentStep);
		// Lesson 204, by the buttons its hints wait for: the lounge's first sub-menu (406) opens the
		// card bag (409), the card its details (411), then a hint on (412), the equipment tab (415)
		// and the weapon slot, which opens the weapon bag (418).
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 406));
		c.Do("click " + Home + "UI_LeftMenu0_Button_0");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 409 && UISingleton<UI_Bag2>.ExistAndVisible));
		c.Do("click " + Screen + "UI_Bag2/UI_Bag2/DragBox/ObjectBoxSeat/0");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 411 && UISingleton<UI_CharacterInfomation>.ExistAndVisible));
		c.Do("click " + Mask);
		Assert.Equal(412, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + Info + "Tab_3");
		Assert.Equal(415, UI_NoviceTeaching.mCurrentStep);
		Assert.True(c.Run(() => MonoSingleton<UI_CharacterInfomation>.Inst.transform.Find("UI_CharacterInfomation/Root_Equip/Btn_Weapon").GetComponent<UnityEngine.BoxCollider>().enabled));
		c.Server.Push(GameServer.Server.GamePort, 5, 8, new byte[] { 2, 0, 1, 1, 0xE9, 3, 1, 0, 0, 0, 100, 0 }.Concat(new byte[32]).ToArray());   // a weapon, 1001
		Assert.True(c.Run(() => GData.PlayerWeaponBag.Count == 1));
		c.Do("click " + Info + "Root_Equip/Btn_Weapon");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 418 && UISingleton<UI_Bag2>.ExistAndVisible && MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		// The weapon's pick (1001, which the server gives) goes on (419); Back returns to the details, whose show goes on (419001),
		// two hints on to the quest button (421), which opens the map; the map's show ends the lesson
		// (flag 7/1 [3, 255]) and lesson 205 shows its hint of step 505.
		c.Tap(Screen + "UI_Bag2/UI_Bag2/DragBox/ObjectBoxSeat/0");
		Assert.Equal(419, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + Screen + "UI_MainBottom/UI_MainBottom/TitleBar/Back");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 419001 && MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Do("click " + Mask);
		c.Do("click " + Mask);
		Assert.Equal(421, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + Screen + "UI_MainBottom/UI_MainBottom/Quest");
		Assert.Equal(423, UI_NoviceTeaching.mCurrentStep);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 505 && UISingleton<UI_Map_M>.ExistAndVisible && c.Sent(7, 1).Length == 3));
		Assert.Single(c.Sent(5, 2));   // the card's new weapon stored as the details closed
		Assert.Equal(205, UI_NoviceTeaching.mCurrentData.id);
		Assert.Equal(new byte[] { 3, 255 }, c.Sent(7, 1).Last().Payload);
		// Lesson 205 on the map: a hint on (506), the story city 1011's point (507), whose stage list
		// (7/5 [0, 1011], answered as a town with story stage 2) shows the stage's box with the hint
		// on it (508).
		c.Do("click " + Mask);
		Assert.Equal(506, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + Screen + "UI_Map_M/UI_Map_M/M1/1011");
		Assert.Equal(507, UI_NoviceTeaching.mCurrentStep);
		Assert.True(c.Run(() => c.Sent(7, 5).Length == 2));
		byte[] town = { 0, 0xF3, 3, 1, 1, 2, 0, 0, 0, 0 };   // the point's answer: a town with story stage 2
		c.Server.Push(GameServer.Server.GamePort, 7, 5, town);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 508 && UISingleton<UI_ExploreList>.ExistAndVisible));
		Assert.Equal(new byte[] { 0, 0xF3, 3 }, c.Sent(7, 5).Last().Payload);
		const string Box = Screen + "UI_ExploreList/UI_ExploreList/UI_ExploreList_ScrollView/2";
		Assert.True(c.Run(() => c.Do("dump " + Box).Contains("Forest Gate")));
		// The box's tap (508) opens the lesson's team set-up for stage 2, whose show goes on (511).
		c.Tap(Box);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 511 && UISingleton<UI_ExploreSetting>.ExistAndVisible));
		Assert.Contains("Forest Gate", c.Do("dump " + Screen + "UI_MainBottom/UI_MainBottom/TitleBar"));   // the page titled by the stage
		// The item panel (its button binds its handler under a hidden name: called by its name) goes on
		// (512), its opening's end shows the slot's hint (513); the slot opens the item bag (514, 515),
		// whose starter item asks its count; one taken (515) goes back to the set-up (516, 520).
		MonoSingleton<UI_ExploreSetting>.Inst.SendMessage("OpenItem", null);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 513));
		var slot = GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UI_ExploreSetting>.Inst.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38776) + 1);
		slot.name = "Item_1";   // the handler reads the slot's number after a '_', which the hidden name lacks
		c.Tap(Client.HierarchyPath(slot.transform));
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 515 && UISingleton<UI_Bag2>.ExistAndVisible));
		c.Tap(Screen + "UI_Bag2/UI_Bag2/DragBox/ObjectBoxSeat/1");   // the starter item
		foreach (string button in new[] { "AddButton", "YesButton" })   // one taken
		{
			var go = GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UI_Bag2>.Inst.gameObject, button);
			c.Tap(Client.HierarchyPath(go.transform));
		}
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 520 && UISingleton<UI_ExploreSetting>.ExistAndVisible && !UISingleton<UI_Bag2>.ExistAndVisible));
		Assert.Equal(1, (byte)UI_Bag2.Get_BattleItem.itemCount);
		// The set-up's item close and start bind their handlers under hidden names
		// (UI_ExploreSetting.OpenAndStart.cs:283-284): called by their own names. The close goes on (521); the start
		// enters the lesson's stage by its own 7/6 [stage 2, no friend, team 1] once the range box's Yes
		// passes (the lent cards' weapon 1001 reaches one row).
		MonoSingleton<UI_ExploreSetting>.Inst.SendMessage("OnCloseItemSetting", null);
		Assert.Equal(521, UI_NoviceTeaching.mCurrentStep);
		MonoSingleton<UI_ExploreSetting>.Inst.SendMessage("StartStage", null);
		Assert.True(c.Run(() => UISingleton<UI_MsgBox>.ExistAndVisible));
		c.Tap(Screen + "UI_MsgBox/UI_MsgBox/Right");
		Assert.True(c.Run(() => c.Sent(7, 6).Length == 2));
		Assert.Equal(new byte[] { 2, 0, 0, 0, 0, 0, 0, 0, 1 }, c.Sent(7, 6).Last().Payload);
		// Story stage 2's map (its chest on tile (1, 0), battle 1 on (2, 0)): the player's turn gives the
		// hint of 523, a click on to 524, whose tile (525) walks to the chest; its reward (526) closed
		// gives the hint of 527, a click on to 528, whose tile, once the turn is back (529), walks into
		// the battle (7/10), whose first round starts the lesson's battle hints (205030).
		Assert.True(c.Run(() => GStageMgr.mNowInAdvMap && UI_NoviceTeaching.mCurrentStep == 523, 120));
		Assert.Equal(2, GStageMgr.StageID);
		const string Tiles = "103530(Clone)/Panel_GrpBg/Panel_Block/";
		c.Do("click " + Mask);
		Assert.Equal(524, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + Tiles + "1_0");
		Assert.Equal(525, UI_NoviceTeaching.mCurrentStep);
		Assert.True(c.Run(() => UISingleton<UI_Reward>.ExistAndVisible && UI_NoviceTeaching.mCurrentStep == 526, 30));
		c.Tap(Screen + "UI_Reward/UI_Reward/Mask");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 527, 30));
		c.Do("click " + Mask);
		Assert.Equal(528, UI_NoviceTeaching.mCurrentStep);
		var adv = GStageAdvMgr.mInst;
		Assert.True(c.Run(() => !adv.IsPlayerTurn) && c.Run(() => adv.IsPlayerTurn));
		c.Do("click " + Tiles + "2_0");
		Assert.Equal(529, UI_NoviceTeaching.mCurrentStep);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 205030 && BattleSys.mMecaCtrlDic.Count > 0, 60));
		Assert.Equal(2, c.Sent(7, 10).Length);
		// Its hints: a click, the next a second later, two clicks on to 205031, the attack's hint, which
		// waits for a button (nothing calls its step: the tutorial goes no further by itself).
		c.Do("click " + Mask);
		int sub = UI_NoviceTeaching.mCurrentSubStep;
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentSubStep == sub + 1, 10));
		c.Do("click " + Mask);
		c.Do("click " + Mask);
		Assert.Equal(205031, UI_NoviceTeaching.mCurrentStep);
		Assert.DoesNotContain("MaskClear", c.Do("dump " + Screen + "UI_NoviceTeaching"));
		// Lesson 205's end (put at its last step, 535, from the battle's hint) sends its flag 7/1 [4, 255] and sets lesson 206 at
		// 601, which the list's show starts: after a moment, the hint on the stage box (602), whose tap
		// goes on (603) to the partner list, whose show gives its hint (604).
		UI_NoviceTeaching.mCurrentStep = 535;
		MonoSingleton<UI_NoviceTeaching>.Inst.Step205_035();
		Assert.Equal(206, UI_NoviceTeaching.mCurrentData.id);
		Assert.True(UI_NoviceTeaching.CheckNovice(206, 601));
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 602 && c.Sent(7, 1).Length == 4));
		Assert.Equal(new byte[] { 4, 255 }, c.Sent(7, 1).Last().Payload);
		c.Do("click " + Box);
		Assert.Equal(603, UI_NoviceTeaching.mCurrentStep);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 604 && UISingleton<UI_Friend>.ExistAndVisible));
		// Lesson 206's end (put at 608, its stage's results) hands on to lesson 202 (202001), whose start
		// (the bottom bar's show) gives the hint of 201, a click on to 202's, which waits for the recruit.
		UI_NoviceTeaching.mCurrentStep = 608;
		Assert.True(UI_NoviceTeaching.CheckNovice(206, 608));
		Assert.Equal(202, UI_NoviceTeaching.mCurrentData.id);
		Assert.Equal(202001, UI_NoviceTeaching.mCurrentStep);
		Assert.True(UI_NoviceTeaching.CheckNovice(202, 202001));
		Assert.Equal(201, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + Mask);
		Assert.Equal(202, UI_NoviceTeaching.mCurrentStep);
		Assert.DoesNotContain("MaskClear", c.Do("dump " + Screen + "UI_NoviceTeaching"));
	});

	// The tutorial's end. Lesson 202's last step (Step202_010) opens the home screen with lesson 203,
	// whose first step the home menu starts; its team edit by buttons to the member swap (203012), then
	// the end of its steps: the last flag 7/1 [7, 255], two hints clicked through, Step203_015 ends the tutorial; the finish popup's OK restarts to the title,
	// whose start signs in through the SDK stand-in, logs in (no 2/1 for an account past the
	// tutorial), joins the SDK's account (2/9) and opens the home screen.
	[Fact]
	public void EndToHome() => Client.Fresh(() =>
	{
		using var c = new Client();
		c.LogIn();
		Assert.True(c.Run(() => MonoSingleton<UI_AvgMode>.IsExist && MonoSingleton<UI_AvgMode>.Inst.IsPlaying && !UISingleton<UI_LoadingShort>.ExistAndVisible));
		c.Do("click " + Screen + "UI_AvgMode/UI_AvgMode/SkipBTN");
		Assert.True(c.Run(() => UISingleton<UI_CharacterCreate>.ExistAndVisible));
		string account = GPlayerPrefs.AccountName;
		MonoSingleton<UI_NoviceTeaching>.Inst.Step202_010();
		Assert.True(c.Run(() => UISingleton<UI_Home>.ExistAndVisible && UI_NoviceTeaching.mCurrentStep == 302));
		Assert.Equal(203, UI_NoviceTeaching.mCurrentData.id);
		// Lesson 203 by its buttons: the lounge (303), once its menu is in the hint of 305, the team edit
		// (306, 307), a click on to 308, an empty slot's tap (309), the card bag's hint (310), its card's
		// tap (203011), Back to the team edit, whose show gives the hint of 203012, which waits for a
		// member's drag onto another (MoveSwitchMember).
		const string Home = Screen + "UI_Home/UI_Home/", Mask = Screen + "UI_NoviceTeaching/UI_NoviceTeaching/MaskClear";
		c.Do("click " + Home + "UI_LeftMenuPanel_0");
		Assert.Equal(303, UI_NoviceTeaching.mCurrentStep);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 305 && MonoSingleton<UI_Home>.Inst.transform.Find("UI_Home/UI_LeftMenu0_Button_1").GetComponent<UnityEngine.BoxCollider>().enabled));
		c.Do("click " + Home + "UI_LeftMenu0_Button_1");
		Assert.Equal(306, UI_NoviceTeaching.mCurrentStep);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 307 && UISingleton<UI_BattleSetting>.ExistAndVisible));
		c.Do("click " + Mask);
		Assert.Equal(308, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + Screen + "UI_BattleSetting/UI_BattleSetting/TeamList//Member_3");
		Assert.Equal(309, UI_NoviceTeaching.mCurrentStep);
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 310 && UISingleton<UI_Bag2>.ExistAndVisible && MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Do("click " + Screen + "UI_Bag2/UI_Bag2/DragBox/ObjectBoxSeat/0");
		Assert.Equal(203011, UI_NoviceTeaching.mCurrentStep);
		c.Tap(Screen + "UI_MainBottom/UI_MainBottom/TitleBar/Back");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 203012 && UISingleton<UI_BattleSetting>.ExistAndVisible));
		// The new member dragged onto slot 2 (the only drop the tutorial takes), the friend's slot, swaps
		// them in a tween (MoveSwitchMember) and gives step 311, which waits for the plain swap's
		// CheckNovice(203, 311) (SwitchMember): the animated one sends none.
		const string Team = Screen + "UI_BattleSetting/UI_BattleSetting/TeamList//";
		c.Do("drag " + Team + "Member_3 " + Team + "Member_2");
		Assert.Equal(311, UI_NoviceTeaching.mCurrentStep);
		// Put where the team edit's steps end (313, six hints on: the swap and the page's close passed
		// over), Back to home and the lounge again, whose menu goes on (CheckNovice(203, 313)): the last
		// flag 7/1 [7, 255].
		UI_NoviceTeaching.mCurrentStep = 313;
		UI_NoviceTeaching.mCurrentSubStep = 6;
		Assert.True(c.Run(() => MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Tap(Screen + "UI_MainBottom/UI_MainBottom/TitleBar/Back");
		Assert.True(c.Run(() => UISingleton<UI_Home>.ExistAndVisible && MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Do("click " + Home + "UI_LeftMenuPanel_0");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 314 && c.Sent(7, 1).Length == 1));
		c.Do("click " + Mask);
		Assert.Equal(316, UI_NoviceTeaching.mCurrentStep);
		c.Do("click " + Mask);
		Assert.False(GData.mIsNovice);
		Assert.True(GPlayerPrefs.IsCanIngeritBRIVEDEX);
		Assert.False(UI_NoviceTeaching.CheckNovice(203, 316));   // the lesson's data is gone: no step runs again
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_NoviceTeachingFinish").Contains("<Button> OK")));
		c.Do("click " + Screen + "UI_NoviceTeachingFinish/UI_NoviceTeachingFinish/<Button> OK");
		Assert.True(c.TitleShown());
		c.ClickStart();
		Assert.True(c.Run(() => UISingleton<UI_Home>.ExistAndVisible && c.Sent(14, 7).Length > 0 && !GData.mSODSocket.IsWaitServer && !QuickLoadingEff.NowIsLoading, 120));
		Assert.Equal(new byte[] { 7, 255 }, c.Sent(7, 1).Single().Payload);
		Assert.Equal(account, Client.Login(c.Sent(1, 1).Last().Payload).Item2);
		Assert.Single(c.Sent(2, 9));
		Assert.False(GData.mIsNovice);
		Assert.Equal("player@6333", GPlayerPrefs.AccountName);
	});

	// A first-time teaching, started by the screen it teaches: a returning player's first strengthen
	// page (the lounge's third sub-menu) starts teaching 207, whose one hint a click ends: its flag
	// goes out (7/1 [0, 1]) and the teaching closes; once done, it does not start again.
	[Fact]
	public void FirstTimeTeaching() => Client.Fresh(() =>
	{
		const string Home = Screen + "UI_Home/UI_Home/";
		using var c = new Client(Client.Returning);
		c.ToHome();
		c.Do("click " + Home + "UI_LeftMenuPanel_0");
		Assert.True(c.Run(() => MonoSingleton<UI_Home>.Inst.transform.Find("UI_Home/UI_LeftMenu0_Button_2").GetComponent<UnityEngine.BoxCollider>().enabled));
		c.Do("click " + Home + "UI_LeftMenu0_Button_2");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 701 && c.Do("dump " + Screen + "UI_NoviceTeaching").Contains("MaskClear")));
		Assert.Equal(207, UI_NoviceTeaching.mCurrentData.id);
		Assert.True(GData.mIsInFirstTime);
		c.Do("click " + Screen + "UI_NoviceTeaching/UI_NoviceTeaching/MaskClear");
		Assert.False(GData.mIsInFirstTime);
		Assert.True(c.Run(() => c.Sent(7, 1).Length == 1 && !MonoSingleton<UI_NoviceTeaching>.IsExist));
		Assert.Equal(new byte[] { 0, 1 }, c.Sent(7, 1).Single().Payload);
		Assert.True(UI_NoviceTeaching.CheckFirstTimeTeachCompletion(207));
		Assert.False(GData.mIsInFirstTime);
	});
}
