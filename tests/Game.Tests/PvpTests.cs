// One test a job of PvP (the PvP class, battle reports, robbery, co-op, the expedition),
// through the client as the program joins it.
using System;
using System.Linq;
using Xunit;

public class PvpTests
{
	const string Screen = "UI Root (2D)/Camera/", Enterance = Screen + "UI_PvpClassEnterance/UI_PvpClassEnterance/";

	// The title bar's Back, once the bar's animation has ended.
	static void Back(Client c)
	{
		Assert.True(c.Run(() => MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Tap(Screen + "UI_MainBottom/UI_MainBottom/TitleBar/Back");
	}

	// The quest hub's class button (B4) asks for the rank board (8/2), whose reply opens the class
	// entrance with the board's rows; the entrance asks for the class info (8/1) and shows it.
	static void ToClass(Client c)
	{
		c.ToHome();
		Push(c, "3/0 u16:14 u16:3");   // robbery AP below its max: the hub asks its recovery time (3/0 [64])
		Assert.True(c.Run(() => GData.mPvpData.robAP == 3));
		c.Do("click " + Screen + "UI_MainBottom/UI_MainBottom/Quest");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_QuestEntrance").Contains("SubmenuBtn4") && !GFunction.IsWaitServer()));
		c.Do("click " + Screen + "UI_QuestEntrance/UI_QuestEntrance/SubmenuBtn4");
		Assert.True(c.Run(() => UISingleton<UI_PvpClassEnterance>.ExistAndVisible && c.Do("dump " + Enterance + "LeaderBoard").Contains("Lee")));
	}

	// The class: the entrance's info and rank board, the challenge (8/4's three opponents, the easy
	// one's card sends 8/5 [player, difficulty], whose reply starts the battle), the point rewards,
	// and the battle's end: fled, the loss sent (8/6), whose reply shows the class result.
	[Fact]
	public void PvpClass() => Client.Fresh(() =>
	{
		using var c = new Client("pvp.txt");
		ToClass(c);
		Assert.True(c.Run(() => c.Do("dump " + Enterance).Contains("Points:300")));
		string board = c.Do("dump " + Enterance + "LeaderBoard");
		Assert.Contains("Kim", board);
		Assert.Contains("Points:1200", board);
		Assert.Contains("Wins:7", board);
		Assert.Contains("2026/12/1-90~2026/12/31-210", c.Do("dump " + Enterance));
		Assert.Contains("Losses:5", c.Do("dump " + Enterance));

		// The rewards: the point rewards list the class reward table's sheet 2, got at 300 points.
		c.Tap(Enterance + "UI_PvpClassEnteranceReward/Bg_Reward");
		Assert.True(c.Run(() => UISingleton<UI_PvpClass>.ExistAndVisible));
		c.Tap(Screen + "UI_PvpClass/UI_PvpClass/Reward_Panel/Point");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_CommonRewardList").Contains("Your points: 300")));
		string rewards = c.Do("dump " + Screen + "UI_CommonRewardList");
		Assert.Contains("100 points", rewards);
		Assert.DoesNotContain("5 points", rewards);
		// The rank rewards: the table's sheet 1, class 1 reached by class 2.
		Back(c);
		c.Tap(Screen + "UI_PvpClass/UI_PvpClass/Reward_Panel/RankBoard");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_PvpClassReward") is string r && r.Contains("Your class: 2") && r.Contains("Txt_RewardMark")));
		Assert.Contains("Txt_Value01 [UILabel \"1\"]", c.Do("dump " + Screen + "UI_PvpClassReward/UI_PvpClassReward/Contents/Rank_OBJ"));

		// The challenge: the entrance's fight button asks for the opponents (8/4); the easy one's card
		// sends 8/5 [player, difficulty], whose reply starts the battle against the opponent's team.
		Back(c);
		Assert.True(c.Run(() => UISingleton<UI_PvpClass>.ExistAndVisible && !UISingleton<UI_PvpClassReward>.ExistAndVisible));
		Back(c);
		Assert.True(c.Run(() => UISingleton<UI_PvpClassEnterance>.ExistAndVisible && !UISingleton<UI_PvpClass>.ExistAndVisible));
		c.Tap(Enterance + "UI_PvpClassEnteranceChallenge/Frame");
		Assert.True(c.Run(() => UISingleton<UI_PvpClass>.ExistAndVisible && c.Do("dump " + Screen + "UI_PvpClass").Contains("Easy")));
		c.Tap(Screen + "UI_PvpClass/UI_PvpClass/Challenge_Panel/Easy_Overlay/close_overlay");
		Assert.True(c.Run(() => UISingleton<UI_Battle>.ExistAndVisible && BattleSys.mMecaCtrlDic.Count >= 2, 90));
		Assert.Equal(new byte[] { 0xBB, 0x0B, 0, 0, 0 }, c.Sent(8, 5).Single().Payload);   // player 3003, easy
		Assert.Equal(1, (int)BattleSys.mBattleMode);
		Assert.Equal(101, (int)BattleSys.pvpInfo.Single().charID);
		Assert.Equal(55u, BattleSys.battleSN);
		Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		// The opponent's AI (mode 2 from the reply, the leader at stand 6) tries its attack in this
		// time too; with no action points yet at the class battle's start, the attack marks it done.
		Assert.True(c.Run(() => BattleSys.mMecaCtrlDic[6].modAI.isAIActDone));
		c.Tap(Screen + "UI_Battle/UI_Battle/Button_Flee");
		c.Tap(Screen + "UI_Battle/UI_Battle/Menu2_Object/Menu2_SureFleeButton");
		Assert.True(c.Run(() => c.Sent(8, 6).Length > 0));
		Assert.Equal(new byte[] { 55, 0, 0, 0, 0 }, c.Sent(8, 6)[0].Payload.Take(5));   // serial 55, lost
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_PvpFinish").Contains("PointLabel [UILabel \"teal290 ▼\"]")));   // 300 before
		Assert.Contains("RankLabel [UILabel \"navy3 ▲\"]", c.Do("dump " + Screen + "UI_PvpFinish"));   // 4 before
		Assert.Contains("ModeMidLabel [UILabel \"Easy\"]", c.Do("dump " + Screen + "UI_PvpFinish"));   // 8/6's level 3
		Assert.Contains("10" + GFunction.GetCommStr(80023), c.Do("dump " + Screen + "UI_PvpFinish"));   // the change, with its note
		const string Info = Screen + "UI_PvpFinish/UI_PvpFinish/MyInfoObj/";   // each side's name in its own label
		Assert.Contains("NameLabel [UILabel \"Easy\"]", c.Do("dump " + Info + "OtherInfoObj"));
		Assert.Equal("NameLabel [UILabel \"" + GData.mRoleData.roleName + "\"]\n", c.Do("dump " + Info + "NameLabel"));
		// A second result on the shown screen (normal, level 2) counts its own mode and bonus points.
		Assert.True(c.Run(() => c.Do("dump " + Info + "Bonus2RightLabel").Contains("\"-120\"")));   // the first's total
		Push(c, "8/6 u8:0 i32:3 i32:290 u8:2 i32:0 u16:101 str:Normal");
		Assert.True(c.Run(() => c.Do("dump " + Info) is string d && d.Contains("ModeMidLabel [UILabel \"Normal\"]") && !d.Contains("Bonus2RightLabel [UILabel \"\"]")));
		Assert.Contains("ModeRightLabel [UILabel \"-10\"]", c.Do("dump " + Info));
		Assert.Contains("Bonus1RightLabel [UILabel \"-30\"]", c.Do("dump " + Info));
		Assert.False(UISingleton<UI_Battle>.ExistAndVisible);
	});

	// The class teams: the entrance's team button opens the team set-up with its attack and defence
	// buttons; team 2 made the attack team, leaving sends the attack, defence and tactics (8/7), whose
	// reply keeps them.
	[Fact]
	public void ClassTeams() => Client.Fresh(() =>
	{
		const string T = Screen + "UI_BattleSetting/UI_BattleSetting/";
		using var c = new Client("pvp.txt");
		ToClass(c);
		c.Tap(Enterance + "UI_PvpClassEnteranceSpriteAnimation/sideBtn0");
		Assert.True(c.Run(() => UISingleton<UI_BattleSetting>.ExistAndVisible && c.Do("dump " + T + "TeamNum_Lbl").Contains("Team 1")));
		c.Do("drag " + T + "Collider -200 0");
		Assert.True(c.Run(() => c.Do("dump " + T + "TeamNum_Lbl").Contains("Team 2")));
		c.Do("click " + T + "Btn_Challeng");
		Back(c);
		Assert.True(c.Run(() => c.Sent(8, 7).Length > 0 && GData.mPvpData.atkTeamIdx == 1));
		Assert.Equal(new byte[] { 2, 1, 1 }, c.Sent(8, 7).Single().Payload);   // attack team 2, defence team 1, tactics 1
		Assert.Equal(0, (int)GData.mPvpData.defTeamIdx);
	});

	// The battle reports: the class entrance's report button asks for the class reports (8/3), whose
	// rows show the won and the lost fight with the opponent's name and points.
	[Fact]
	public void BattleReports() => Client.Fresh(() =>
	{
		using var c = new Client("pvp.txt");
		ToClass(c);
		c.Tap(Enterance + "UI_PvpClassEnteranceSpriteAnimation/sideBtn6");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_PvpReport").Contains("12/3 You beat Kim (+15 points)")));
		Assert.Contains("12/2 Lee beat you (-10 points)", c.Do("dump " + Screen + "UI_PvpReport"));
		Assert.Single(c.Sent(8, 3));
	});

	// Robbery from the quest hub (B3): the weapon page shows the robbery table's Steel Sword with its two
	// materials, 40002 held (8/24 at login); the card's material window, the missing material's tap asks for
	// its holders (8/20 [row, material]), the holder's tap starts the robbery (8/21 [player, material]) and its
	// battle; fled, the loss (8/22 [serial, lost]) brings the fight screen back with its message. Robbed again
	// and won (8/22 [serial, won]), the material's gain (8/24) and the win's message reopen the material window,
	// whose exchange (8/26 [row]) shows the Steel Sword got. The report button asks for the fight reports (8/25)
	// and shows their rows. Before all that, the first visit plays robbery's first-time teaching (214): its hints go
	// on by the mask's taps (MaskClear) and the screen's own buttons (the Other tab, the lesson's item, its missing
	// material, the opponent's rob) to its battle, played here against card 29941 and won by the card's tap; the
	// win's OK reopens the material window, whose exchange stores the lesson's flag (7/1 [step, 10]) and shows
	// the item; Back to the hub and two more taps end it.
	[Fact]
	public void Robbery() => Client.Fresh(() =>
	{
		const string Fight = Screen + "UI_Fight/UI_Fight/", N = Screen + "UI_NoviceTeaching/UI_NoviceTeaching/";
		using var c = new Client("pvp.txt");
		c.ToHome();
		c.Do("click " + Screen + "UI_MainBottom/UI_MainBottom/Quest");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_QuestEntrance").Contains("SubmenuBtn3") && !GFunction.IsWaitServer()));
		c.Do("click " + Screen + "UI_QuestEntrance/UI_QuestEntrance/SubmenuBtn3");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 1403));
		foreach (var (path, step) in new[] { (N + "MaskClear", 1404), (N + "MaskClear", 1405), (Fight + "BG/BtnOther", 1406), (Fight + "Middle/Panel/Card(Clone)", 1407),
			(Fight + "LevelStageMaterial/Card(Clone)", 1408), (N + "MaskClear", 1409), (N + "MaskClear", 1410), (N + "MaskClear", 1411), (Fight + "EnemyList/Player1/ClickArea", 141101) })
		{
			c.Tap(path);
			Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == step), path);
		}
		Assert.True(c.Run(() => UISingleton<UI_Battle>.ExistAndVisible && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time, 90));
		c.Do("click " + Screen + "UI_Battle/UI_Battle/PlayerHpBar_P/CharacterBox0");
		Assert.True(c.Shows(90014));
		c.Tap("UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		c.Tap(Fight + "LevelStageMaterial/BtnArea");
		Assert.True(c.Run(() => UISingleton<UI_LuckyBag>.ExistAndVisible && UI_NoviceTeaching.mCurrentStep == 1418));
		Assert.Equal(new byte[] { 0, 10 }, c.Sent(7, 1).Single().Payload);
		Assert.True(c.Run(() => c.Do("click " + Screen + "UI_LuckyBag/UI_LuckyBag/Back_panel") == "" && !UISingleton<UI_LuckyBag>.ExistAndVisible));
		Back(c);
		Assert.True(c.Run(() => UISingleton<UI_QuestEntrance>.ExistAndVisible && UI_NoviceTeaching.mCurrentStep == 1419));
		c.Tap(N + "MaskClear");
		Assert.True(c.Run(() => UI_NoviceTeaching.mCurrentStep == 1420));
		c.Tap(N + "MaskClear");
		Assert.True(c.Run(() => !GData.mIsInFirstTime && !GFunction.IsWaitServer()));

		c.Do("click " + Screen + "UI_QuestEntrance/UI_QuestEntrance/SubmenuBtn3");
		Assert.True(c.Run(() => c.Do("dump " + Fight + "Middle/Panel").Contains("Steel Sword")));
		string card = c.Do("dump " + Fight + "Middle/Panel/Card(Clone)/Material");
		Assert.Contains("Num [UILabel \"1/1\"]", card);
		Assert.Contains("Num [UILabel \"teal0</color>/1\"]", card);

		c.Tap(Fight + "Middle/Panel/Card(Clone)");
		Assert.True(c.Run(() => c.Do("dump " + Fight + "LevelStageMaterial/Card") != null));
		c.Tap(Fight + "LevelStageMaterial/Card");
		Assert.True(c.Run(() => c.Do("dump " + Fight + "EnemyList").Contains("Kim")));
		Assert.Equal(new byte[] { 1, 0, 0x41, 0x9C }, c.Sent(8, 20).Single().Payload);   // row 1, material 40001
		c.Tap(Fight + "EnemyList/Player1/ClickArea");
		Assert.True(c.Run(() => UISingleton<UI_Battle>.ExistAndVisible && BattleSys.mMecaCtrlDic.Count >= 2, 90));
		Assert.Equal(new byte[] { 0x21, 0x4E, 0, 0, 0x41, 0x9C }, c.Sent(8, 21).Single().Payload);   // Kim 20001, material 40001
		Assert.Equal(3, (int)BattleSys.mBattleMode);
		Assert.Equal(4, (int)GData.mPvpData.robAP);
		Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		// The round ended by its button: in its round Kim's card (stand 6, the robbery's AI mode 3) attacks
		// through Attack, which spends its skill's cost; the attack's end spends no more.
		c.Do("click " + Screen + "UI_Battle/UI_Battle/Button_Over");
		c.Do("click " + Screen + "UI_Battle/UI_Battle/Info_OverRound/OverRound_Sure");
		Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Enemy_Round && (bool)BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(6)].isOnAttack));
		uint enemyAct = BattleSys.enemyActPower;
		Assert.True(c.Run(() => !(bool)BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(6)].isOnAttack));
		Assert.Equal(enemyAct, BattleSys.enemyActPower);
		c.Tap(Screen + "UI_Battle/UI_Battle/Button_Flee");
		c.Tap(Screen + "UI_Battle/UI_Battle/Menu2_Object/Menu2_SureFleeButton");
		Assert.True(c.Run(() => c.Sent(8, 22).Length > 0));
		Assert.Equal(new byte[] { 0x57, 0x4E, 0, 0, 0 }, c.Sent(8, 22).Single().Payload);   // serial 20055, lost
		Push(c, "8/22 u8:2");
		Assert.True(c.Run(() => UISingleton<UI_Fight>.ExistAndVisible));
		Assert.True(c.Shows(90020));

		// The loss's OK shows the material window again; the rob won by the auto rounds.
		c.Tap("UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		c.Tap(Fight + "LevelStageMaterial/Card");
		Assert.True(c.Run(() => c.Sent(8, 20).Length == 2 && !GFunction.IsWaitServer()));
		c.Tap(Fight + "EnemyList/Player1/ClickArea");
		Assert.True(c.Run(() => UISingleton<UI_Battle>.ExistAndVisible && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time, 90));
		Assert.Equal(3, (int)GData.mPvpData.robAP);
		c.Do("click " + Screen + "UI_Battle/UI_Battle/Button_Auto");
		Assert.True(c.Run(() => c.Sent(8, 22).Length == 2, 120));
		Assert.Equal(new byte[] { 0x57, 0x4E, 0, 0, 1 }, c.Sent(8, 22)[1].Payload);   // won
		Push(c, "8/24 u16:40001 u8:1");
		Push(c, "8/22 u8:0 u16:40001");
		Assert.True(c.Shows(90014));
		c.Tap("UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		Assert.True(c.Run(() => c.Do("dump " + Fight + "LevelStageMaterial") is string w && w.Contains("Num [UILabel \"1/1\"]") && !w.Contains("teal0")));
		c.Tap(Fight + "LevelStageMaterial/BtnArea");
		Assert.True(c.Run(() => UISingleton<UI_LuckyBag>.ExistAndVisible && c.Do("dump " + Screen + "UI_LuckyBag").Contains("Steel Sword")));
		Assert.Equal(new byte[] { 1, 0 }, c.Sent(8, 26).Single().Payload);   // row 1
		Assert.Empty(GData.mPlayerRobMatItem);
		Assert.True(c.Run(() => c.Do("click " + Screen + "UI_LuckyBag/UI_LuckyBag/Back_panel") == "" && !UISingleton<UI_LuckyBag>.ExistAndVisible));

		c.Tap(Fight + "toplf_bg/Btn_26");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_PvpReport").Contains("Kim stole")));
		Assert.Single(c.Sent(8, 25));
	});

	// A message of the server's own (one the script leaves to the test).
	static void Push(Client c, string message)
	{
		var m = GameServer.Script.ParseMessage(message);
		c.Server.Push(GameServer.Server.GamePort, m.Main, m.Sub, m.Payload);
	}

	// The class entrance's chat hint opens the chat.
	[Fact]
	public void ClassChatHint() => Client.Fresh(() =>
	{
		using var c = new Client("pvp.txt");
		ToClass(c);
		c.Tap(Enterance + "HintObj");
		Assert.True(c.Run(() => UISingleton<UI_Chat>.ExistAndVisible));
	});

	// The explore team from the home's second panel: its first entry starts the search (8/11 [0]),
	// whose reply shows its box; its reports entry asks for the explore reports (8/14) and shows them.
	// Back on the home, the started search's state is asked (8/15): ended with a reward, it shows its box.
	[Fact]
	public void ExploreTeamSearch() => Client.Fresh(() =>
	{
		const string Home = Screen + "UI_Home/UI_Home/";
		using var c = new Client("pvp.txt");
		c.ToHome();
		c.Do("click " + Home + "UI_LeftMenuPanel_1");
		Assert.True(c.Run(() => MonoSingleton<UI_Home>.Inst.transform.Find("UI_Home/UI_LeftMenu0_Button_0").GetComponent<UnityEngine.BoxCollider>().enabled));
		c.Do("click " + Home + "UI_LeftMenu0_Button_0");
		Assert.True(c.Shows(50045));
		Assert.Equal(new byte[] { 0 }, c.Sent(8, 11).Single().Payload);
		Assert.True(GFunction.ChkIsStartSearch());
		c.Tap("UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		c.Do("click " + Home + "UI_LeftMenu0_Button_2");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_PvpReport").Contains("Kim's team lost to your search team (12 points)")));
		Assert.Empty(c.Sent(8, 15));
		Back(c);
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_MsgBox").Contains("came back with 30 points")));
		c.Tap("UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		Assert.True(c.Run(() => !GData.mIsShowHint));
	});

	// The explore team's set-up from the home's second panel (its second entry), with a second card in the
	// team's slot 2 (5/8, 8/10 pushed): the leader moved to slot 2, leaving sends the team (8/10 [leader,
	// six slots of bag order, bag, card]), whose reply sets it.
	[Fact]
	public void ExploreTeamSet() => Client.Fresh(() =>
	{
		const string T = Screen + "UI_BattleSetting/UI_BattleSetting/";
		using var c = new Client("pvp.txt");
		c.ToHome();
		Push(c, "5/8 u8:1 u8:0 u8:0 u8:2 u16:101 u32:1 u16:1 u32:0 u8:1 u8:1 u8:0 u8:50" + string.Concat(Enumerable.Repeat(" u8:0", 12)) + " i32:0 u64:0");
		Push(c, "8/10 u8:0 u8:1 u8:0 u8:1 u16:101 u8:0 u8:2 u16:101" + string.Concat(Enumerable.Repeat(" u8:0 u8:0 u16:0", 4)));
		Assert.True(c.Run(() => GData.PlayerCharacterBag.Count == 2 && GData.mExploreBattleTeam.charIdx[1] == 2));
		CharsTests.OpenSubMenu(c, 1, 1, () => UISingleton<UI_BattleSetting>.ExistAndVisible);
		CharsTests.ChangeLeader(c, T, "2");
		Back(c);
		Assert.True(c.Run(() => c.Sent(8, 10).Length > 0));
		Assert.Equal(new byte[] { 2, 0, 1, 101, 0, 0, 2, 101, 0 }, c.Sent(8, 10).Single().Payload.Take(9));   // leader slot 2; cards 1 and 2
		Assert.True(c.Run(() => GData.mExploreBattleTeam.leaderIdx == 1 && !GFunction.IsWaitServer()));   // the reply's team
	});

	// The explore team search's battle on the explore map: a rolled player event (kind 6) on tile (1, 0) of the
	// explore stage asks for the fight (10030); yes sends the tile (8/12 [stage, x, y, the map's buffs]), whose
	// reply starts the search battle against the other player's team; fled, the loss (8/13 [serial, lost]) and
	// its reply (the opponent and the points) show the result's box on the map.
	[Fact]
	public void ExploreSearchBattle() => Client.Fresh(() =>
	{
		using var c = new Client("stage.txt");
		StageTests.ToStageStart(c, 3011001, "Forest Path");
		c.Server.Push(GameServer.Server.GamePort, 7, 6, new byte[] { 0, 0xB9, 0xF1, 0x2D, 0, 7, 0, 0, 0, 1, 1, 1, 0, 6 });   // entered, one rolled event: a player on (1, 0)
		Assert.True(c.Run(() => GStageMgr.mNowInAdvMap && GStageAdvMgr.mInst.IsPlayerTurn, 30));
		c.Do("click 103530(Clone)/Panel_GrpBg/Panel_Block/1_0");
		Assert.True(c.Shows(10030));
		c.Tap(Screen + "UI_MsgBox/UI_MsgBox/Right");
		Assert.True(c.Run(() => c.Sent(8, 12).Length > 0));
		Assert.Equal(new byte[] { 0xB9, 0xF1, 0x2D, 0, 1, 0 }, c.Sent(8, 12).Single().Payload.Take(6));   // stage 3011001, (1, 0)
		Push(c, "8/12 u8:0 u32:10055 u16:5 u8:1 u8:1 u8:1 u16:901 u16:1 u8:0 u8:0 u8:0 u8:0 u8:0");   // serial 10055, level 5, the leader in slot 1
		Assert.True(c.Run(() => UISingleton<UI_Battle>.ExistAndVisible && BattleSys.mMecaCtrlDic.Count >= 2, 90));
		Assert.Equal(2, (int)BattleSys.mBattleMode);
		Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		c.Tap(Screen + "UI_Battle/UI_Battle/Button_Flee");
		c.Tap(Screen + "UI_Battle/UI_Battle/Menu2_Object/Menu2_SureFleeButton");
		Assert.True(c.Run(() => c.Sent(8, 13).Length > 0));
		Assert.Equal(new byte[] { 0x47, 0x27, 0, 0, 0 }, c.Sent(8, 13).Single().Payload.Take(5));   // serial 10055, lost
		Push(c, "8/13 u8:0 u32:20001 str:Kim u16:12");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_MsgBox").Contains("Kim's search team beat you (12 points)")));
		Assert.False(UISingleton<UI_Battle>.ExistAndVisible);
	});

	// What the client sent on the MFC socket (co-op, 120/sub).
	static byte[][] MfcSent(Client c, int sub)
	{
		return c.Server.Received.Where(m => m.Port == GameServer.Server.MfcPort && m.Main == 120 && m.Sub == sub).Select(m => m.Payload).ToArray();
	}

	// The quest hub's co-op button (B2) asks for the co-op stages (120/0), whose reply opens the room search.
	// The info center opens with the activity stage's clear, which the activity city's list (16/0) gives.
	static void ToCoopSearch(Client c)
	{
		c.ToHome();
		c.Do("click " + Screen + "UI_MainBottom/UI_MainBottom/Quest");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_QuestEntrance").Contains("SubmenuBtn1") && !GFunction.IsWaitServer()));
		c.Do("click " + Screen + "UI_QuestEntrance/UI_QuestEntrance/SubmenuBtn1");
		Assert.True(c.Run(() => UISingleton<UI_ExploreList>.ExistAndVisible && GFunction.ChkStageAllClear(3011000) && MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Do("click " + Screen + "UI_MainBottom/UI_MainBottom/Quest");
		// The hub's asks answered (its frontier info, 16/20, opens no page over it: the map is still there).
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_QuestEntrance").Contains("SubmenuBtn2") && MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Do("click " + Screen + "UI_QuestEntrance/UI_QuestEntrance/SubmenuBtn2");
		Assert.True(c.Run(() => UISingleton<UI_TeamFightSearch>.ExistAndVisible));
	}

	// A co-op room hosted: the room search's set-up button opens the room set-up, whose easy button takes
	// the first easy stage, shown by the stage box (UI_TeamFightTarget) that its stage button opens; its
	// create goes through the partner page and the team set-up, whose start creates the room (MFC 120/2
	// [stage, team, partner, level limit, message, password]). The reply (120/2) opens the waiting room with
	// the player as its host, and a member's join (120/6) shows her.
	[Fact]
	public void CoopRoomHosted() => Client.Fresh(() =>
	{
		const string Set = Screen + "UI_TeamFightSetting/UI_TeamFightSetting/", Room = Screen + "UI_TeamFightWaiting/UI_TeamFightWaiting/";
		using var c = new Client("pvp.txt");
		ToCoopSearch(c);
		c.Tap(Screen + "UI_TeamFightSearch/UI_TeamFightSearch/Btn_SettingRoom");
		Assert.True(c.Run(() => UISingleton<UI_TeamFightSetting>.ExistAndVisible));
		c.Tap(Set + "ButtonEasy");
		Assert.Contains("Label [UILabel \"Goblin Camp\"]", c.Do("dump " + Set + "ButtonStage"));
		c.Tap(Set + "ButtonStage");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_TeamFightTarget") is string t && t.Contains("Defeat them together")));
		c.Tap(Screen + "UI_TeamFightTarget/UI_TeamFightTarget/BT_Challenge");
		Assert.True(c.Run(() => !UISingleton<UI_TeamFightTarget>.IsExist));

		c.Tap(Set + "Btn_SettingRoom");
		Assert.True(c.Run(() => c.Do("click " + Screen + "UI_Friend/UI_Friend/FriendList/ScrollView/ListObj/0") != null && c.Sent(15, 25).Length > 0));
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_ExploreSetting").Contains("38552")));
		MonoSingleton<UI_ExploreSetting>.Inst.SendMessage("StartStage", null);   // bound under a hidden name
		Assert.True(c.Run(() => UISingleton<UI_TeamFightWaiting>.ExistAndVisible && c.Do("dump " + Room + "Member1").Contains("Host")));
		byte[] create = MfcSent(c, 2).Single();
		Assert.Equal(new byte[] { 0x11, 0x27, (byte)(GData.mRoleData.BattleTeamUse + 1), 0xD1, 7, 0, 0, 0 }, create.Take(8));   // stage 10001, team, Kim, no level limit
		Assert.Contains("Level [UILabel \"5\"]", c.Do("dump " + Room + "Member1"));
		Assert.Contains("Label_Stage [UILabel \"Goblin Camp\"]", c.Do("dump " + Room));

		var join = GameServer.Script.ParseMessage("120/6 i32:78 u32:4001 u8:1 u16:9 str:Mika");
		c.Server.Push(GameServer.Server.MfcPort, join.Main, join.Sub, join.Payload);
		Assert.True(c.Run(() => c.Do("dump " + Room + "Member2").Contains("Mika")));
		Assert.DoesNotContain("Host", c.Do("dump " + Room + "Member2"));
		Assert.Contains("Label_Room [UILabel \"78\"]", c.Do("dump " + Room));
	});

	// The co-op team fight from the quest hub (B2), over MFC: its stages (120/0) open the room search,
	// whose search lists the easy rooms (120/1); a room's join asks the server (120/4 [room, no password]),
	// then the partner page and the team set-up, whose start joins the room (120/5), and the waiting room
	// shows its host and the player; ready starts the co-op battle, played to its end and ranking.
	[Fact]
	public void CoopRooms() => Client.Fresh(() =>
	{
		const string Rooms = Screen + "UI_TeamFightResult/UI_TeamFightResult/ModelScale/FightResult_bg/ResultObj(Clone)/", Room = Screen + "UI_TeamFightWaiting/UI_TeamFightWaiting/";
		using var c = new Client("pvp.txt");
		Func<int, byte[][]> mfcSent = sub => MfcSent(c, sub);
		ToCoopSearch(c);
		Assert.Equal(new ushort[] { 10001 }, GData.mConnectBattleEasy.Select(x => (ushort)x));

		c.Tap(Screen + "UI_TeamFightSearch/UI_TeamFightSearch/Btn_SearchRoom");
		Assert.True(c.Run(() => c.Do("dump " + Rooms).Contains("Mika")));
		Assert.Equal(new byte[] { 1, 0, 0, 0, 0 }, mfcSent(1).Single());   // the easy rooms, no room number
		Assert.Contains("Label [UILabel \"Come along\"]", c.Do("dump " + Rooms));
		Assert.Contains("Label [UILabel \"77\"]", c.Do("dump " + Rooms));
		c.Tap(Rooms + "qiTaPlayer/QueDingCancel");
		Assert.True(c.Run(() => UISingleton<UI_Friend>.ExistAndVisible && c.Sent(15, 13).Length > 0));
		Assert.Equal(new byte[] { 77, 0, 0, 0, 1, 0, (byte)'0', 0 }, mfcSent(4).Single());   // room 77, password "0"

		// The partner's row takes its tap once the list has slid in; the set-up's start (its handler by its
		// name: the button binds it under a hidden name) joins the room.
		Assert.True(c.Run(() => c.Do("click " + Screen + "UI_Friend/UI_Friend/FriendList/ScrollView/ListObj/0") != null && c.Sent(15, 25).Length > 0));
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_ExploreSetting").Contains("38552")));
		MonoSingleton<UI_ExploreSetting>.Inst.SendMessage("StartStage", null);
		Assert.True(c.Run(() => UISingleton<UI_TeamFightWaiting>.ExistAndVisible && c.Do("dump " + Room).Contains("Mika")));
		byte[] join = mfcSent(5).Single();
		Assert.Equal(new byte[] { 77, 0, 0, 0, 0x11, 0x27, (byte)(GData.mRoleData.BattleTeamUse + 1), 0, 0, 0xD1, 7, 0, 0 }, join);   // room, stage 10001, team, no password, Kim
		Assert.Contains("Host", c.Do("dump " + Room + "Member1"));
		Assert.DoesNotContain("Host", c.Do("dump " + Room + "Member2"));
		Assert.Contains("playerName [UILabel \"Me\"]", c.Do("dump " + Room + "Member2"));
		Assert.Contains("Label_Room [UILabel \"77\"]", c.Do("dump " + Room));

		// Ready (120/11 [1]): the server's answer marks the player ready, and all ready (120/12) starts the
		// co-op battle with both players.
		c.Tap(Room + "Btn_Ready");
		Assert.True(c.Run(() => UISingleton<UI_Battle>.ExistAndVisible && BattleSys.mMecaCtrlDic.Count >= 2, 90));
		Assert.Equal(new byte[] { 1 }, mfcSent(11).Single());
		Assert.Equal(4, (int)BattleSys.mBattleMode);
		Assert.Equal(8u, BattleSys.battleSN);
		Assert.Equal("Mika", ConnectBattle.mPlayerInfo.Values.Single().playerName);
		// The battle: its start synchronised (120/26); turn 1 ended by its button with no hits of the player's
		// own (120/25 [0]): the partner's still show and the turn end goes out (120/24: the monster at 120),
		// whose answer starts turn 2. There the card's attack fells the monster and the player's
		// hits go out (120/25: one hit, stand 1, 120 HP lost), the partner's (120/16: one hit on enemy 1, 77 HP
		// lost) start the hits' show, where the monster (stand 6) shows the partner's 77, then the turn end
		// (120/24: wave 1, turn 2, the monster at 0 of 120 HP), whose answer (120/18) ends the wave: the player,
		// who runs the enemies (120/12's first id), reports the win (120/14 [1]); the server's result (game
		// 120/14: the damage ranking) opens the ranking.
		Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		Assert.Equal(new byte[] { 0 }, mfcSent(26).Single());
		Assert.True(BattleSys.isNeedRandAct);
		c.Do("click " + Screen + "UI_Battle/UI_Battle/Button_Over");
		c.Do("click " + Screen + "UI_Battle/UI_Battle/Info_OverRound/OverRound_Sure");
		Assert.True(c.Run(() => mfcSent(24).Length > 0 && BattleSys.mTotalTurnNum == 2 && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		Assert.Equal(new byte[] { 0 }, mfcSent(25).Single());
		Assert.Equal(new byte[] { 0, 0, 1, 1, 0, 1, 1, 120, 0, 0, 0, 120, 0, 0, 0, 0 }, mfcSent(24).Single());
		c.Do("click " + Screen + "UI_Battle/UI_Battle/PlayerHpBar_P/CharacterBox0");
		Assert.True(c.Run(() => mfcSent(14).Length > 0));
		Assert.Contains(BattleSys.mMecaCtrlDic[6].GetComponentsInChildren<UILabel>(true), l => l.text == "77");
		Assert.Equal(new byte[] { 1, 1, 0, 120, 0, 0, 0, 0 }, mfcSent(25)[1]);
		Assert.Equal(new byte[] { 0, 0, 1, 2, 0, 1, 1, 0, 0, 0, 0, 120, 0, 0, 0, 0 }, mfcSent(24)[1]);
		Assert.Equal(new byte[] { 1 }, mfcSent(14).Single());
		var result = GameServer.Script.ParseMessage("120/14 u8:0 u8:1 u8:2 u32:4001 i32:80 u32:1000 i32:120 i32:30 i32:20 u8:0 u8:0");
		c.Server.Push(GameServer.Server.GamePort, result.Main, result.Sub, result.Payload);
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_TeamFightRanking/UI_TeamFightRanking/player1").Contains("Mika")));
		Assert.Contains("80", c.Do("dump " + Screen + "UI_TeamFightRanking/UI_TeamFightRanking/player1/damage"));
		Assert.Contains("120", c.Do("dump " + Screen + "UI_TeamFightRanking/UI_TeamFightRanking/player0/damage"));
	});
}
