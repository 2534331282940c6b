// One test a job of the world map, its guild defence and the frontier, through the client as the program joins it.
using System;
using System.Linq;
using GameServer;
using Xunit;

public class WorldMapTests
{
	// The world map: the quest hub's B0 shows its regions, map 1 open (its first point has no
	// condition); a mouse tap on the region (its collider as the prefab shapes it) opens its stage
	// map, which asks for its event city (16/0); the city's list shows its event stages.
	[Fact]
	public void WorldMap() => Client.Fresh(() =>
	{
		const string Screen = "UI Root (2D)/Camera/";
		using var c = new Client("guild.txt");
		c.ToHome();
		c.Tap(Screen + "UI_MainBottom/UI_MainBottom/Quest");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_QuestEntrance").Contains("SubmenuBtn0")));
		c.Tap(Screen + "UI_QuestEntrance/UI_QuestEntrance/SubmenuBtn0");
		string region = Screen + "UI_WorldMap/UI_WorldMap/M1";
		Assert.True(c.Run(() => UISingleton<UI_WorldMap>.ExistAndVisible && c.Do("dump " + region).Contains("Open")));
		Assert.Equal(0, UI_WorldMap.mMapState[1]);
		Assert.DoesNotContain("Close", c.Do("dump " + region));
		c.Do("mouse 640 360");
		Assert.True(c.Run(() => UISingleton<UI_Map_M>.ExistAndVisible && c.Sent(16, 0).Length > 0));
		Assert.Equal(1, MonoSingleton<UI_Map_M>.Inst.mCurMapId);
		// The city's list (16/0), answered at once (before the map has placed its figure, whose point its
		// handler reads): the event stage's box shows its icon and time left; the server refuses its entry
		// (16/3 [stage, 1]), whose box's OK asks for the list again.
		string box = Screen + "UI_ExploreList/UI_ExploreList/UI_ExploreList_ScrollView/3011000";
		Assert.True(c.Run(() => c.Do("dump " + box).Contains("Forest Road")));
		Assert.Contains("Acount_Time [UILabel \"60min", c.Do("dump " + box));
		Assert.Equal("act_1", UnityEngine.GameObject.Find(box + "/Battle_SP").GetComponent<UISprite>().spriteName);
		c.Do("click " + box);
		Assert.True(c.Run(() => c.Sent(16, 3).Length == 1));
		Assert.Equal(3011000, BitConverter.ToInt32(c.Sent(16, 3)[0].Payload));
		Assert.True(c.Shows(50098));
		c.Tap("UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		Assert.True(c.Run(() => c.Sent(16, 0).Length == 2));
		Assert.Equal(1010, BitConverter.ToInt32(c.Sent(16, 0)[1].Payload));
	});

	// The frontier, closed with this player's last points and rank (16/20): the quest hub's B5 opens
	// its info page; the rank reward page lists the reward table's rank ranges, and its best-players
	// button asks for the ranking (16/21 [1, the ranking's serial]), whose reply lists the players.
	[Fact]
	public void FrontierRanking() => Client.Fresh(() =>
	{
		const string Screen = "UI Root (2D)/Camera/", Frontier = Screen + "UI_Frontier/UI_Frontier/";
		using var c = new Client("guild.txt");
		c.ToHome();
		c.Tap(Screen + "UI_MainBottom/UI_MainBottom/Quest");
		// Once the open frontier's close date is asked (16/23), the frontier closes (16/20 pushed).
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_QuestEntrance").Contains("SubmenuBtn5") && c.Sent(16, 23).Length > 0));
		c.Server.Push(Server.GamePort, 16, 20, new byte[] { 0, 1, 0, 0, 0, 150, 0, 0, 0, 4, 0, 0, 0 });
		Assert.True(c.Run(() => !GData.mIsFrontierOpen && GData.mFrontierNowRank == 4));
		c.Tap(Screen + "UI_QuestEntrance/UI_QuestEntrance/SubmenuBtn5");
		Assert.True(c.Run(() => UISingleton<UI_Frontier>.ExistAndVisible && c.Do("dump " + Frontier + "InfoMain").Contains("Rank 4")));
		Assert.Contains("150 points", c.Do("dump " + Frontier + "InfoMain"));
		c.Tap(Frontier + "InfoMain/BtnRankReward");
		Assert.True(c.Run(() => c.Do("dump " + Frontier + "RankReward").Contains("Bestplayer")));
		// The rank rewards: a row for each rank range of the reward table.
		Assert.True(c.Run(() => c.Do("dump " + Frontier + "PointRewardList").Contains("No. 2 to 10")));
		Assert.Contains("No. 1\"", c.Do("dump " + Frontier + "PointRewardList"));
		c.Tap(Frontier + "RankReward/Bestplayer");
		Assert.True(c.Run(() => c.Sent(16, 21).Length == 1));
		Assert.Equal(new byte[] { 1, 0, 0, 0, 0 }, c.Sent(16, 21)[0].Payload);
		Assert.True(c.Run(() => c.Do("dump " + Frontier + "PointRewardList").Contains("Kim")));
	});

	// The frontier, open (16/20 [open, act, points, rank]): the quest hub asks and shows its close
	// date (16/23); its B5 opens the frontier map (map 5) on its city, with the player's points and
	// the next point reward's.
	[Fact]
	public void FrontierMap() => Client.Fresh(() =>
	{
		const string Screen = "UI Root (2D)/Camera/", Map = Screen + "UI_Map_M/UI_Map_M/";
		using var c = new Client("guild.txt");
		c.ToHome();
		c.Tap(Screen + "UI_MainBottom/UI_MainBottom/Quest");
		// The frontier open, the quest hub asks its close date (16/23) and shows it.
		Assert.True(c.Run(() => c.Sent(16, 23).Length == 1 && c.Do("dump " + Screen + "UI_QuestEntrance").Contains("Ends 12/31 23:30")));
		Assert.True(GData.mIsFrontierOpen);
		c.Tap(Screen + "UI_QuestEntrance/UI_QuestEntrance/SubmenuBtn5");
		Assert.True(c.Run(() => UISingleton<UI_Map_M>.ExistAndVisible && c.Do("dump " + Map + "FrontierInfo").Contains("NowPointL [UILabel \"150")));
		Assert.Equal(5, MonoSingleton<UI_Map_M>.Inst.mCurMapId);
		Assert.Contains("300", c.Do("dump " + Map + "FrontierInfo/NextPointL"));
		Assert.Contains("CharObj", c.Do("dump " + Map + "M5"));
		// The first point is asked for (7/5 [auto, 1051]) and its answer ends the wait.
		Assert.True(c.Run(() => c.Sent(7, 5).Length == 1 && !GFunction.IsWaitServer()));
		Assert.Equal(new byte[] { 1, 0x1B, 4 }, c.Sent(7, 5)[0].Payload);
		// The frontier figure (no card: the hint window) goes under the map's mask.
		var mask = UnityEngine.GameObject.Find(Map + "FrontierInfo").transform.parent.Find("Mask");
		Assert.True(c.Run(() => Enumerable.Range(0, mask.childCount).Any(i => mask.GetChild(i).name.StartsWith("MapHintWindow"))));
		// The frontier's points after a battle (16/22) show on the map; a tap on its info asks for
		// the frontier (16/20), whose reply opens the frontier's info page.
		c.Server.Push(Server.GamePort, 16, 22, new byte[] { 0xF4, 1, 0, 0 });
		Assert.True(c.Run(() => c.Do("dump " + Map + "FrontierInfo/NowPointL").Contains("500")));
		c.Tap(Map + "FrontierInfo");
		Assert.True(c.Run(() => c.Sent(16, 20).Length == 2 && UISingleton<UI_Frontier>.ExistAndVisible));
	});

	// Guild defence: the quest hub's B6 asks the world map's cities (19/6, 19/7) and opens the map
	// as the defence map; the held city's tap asks its defence (19/4), whose page shows the guild
	// board (19/3); the page's point button shows the members' points (19/5), ranked by points.
	static void ToDefence(Client c)
	{
		const string Screen = "UI Root (2D)/Camera/";
		c.ToHome();
		c.Tap(Screen + "UI_MainBottom/UI_MainBottom/Quest");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_QuestEntrance").Contains("SubmenuBtn6")));
		c.Tap(Screen + "UI_QuestEntrance/UI_QuestEntrance/SubmenuBtn6");
		string city = Screen + "UI_WorldMap/UI_WorldMap/City_1_" + GFunction.GetMapID(1025);
		Assert.True(c.Run(() => UISingleton<UI_WorldMap>.ExistAndVisible && c.Do("dump " + city).Contains("Wolves")));
		Assert.Equal(1, c.Sent(19, 7).Length);
		c.Tap(city);
		Assert.True(c.Run(() => c.Sent(19, 4).Length == 1));
		Assert.Equal(new byte[] { 1, 0 }, c.Sent(19, 4)[0].Payload);
		Assert.True(c.Run(() => UISingleton<UI_Defence>.ExistAndVisible && c.Do("dump " + Screen + "UI_Defence/UI_Defence/Main").Contains("Bears")));
	}

	[Fact]
	public void GuildDefence() => Client.Fresh(() =>
	{
		const string Screen = "UI Root (2D)/Camera/";
		using var c = new Client("guild.txt");
		ToDefence(c);
		const string Defence = Screen + "UI_Defence/UI_Defence/";
		Assert.Contains("Iron Gate", c.Do("dump " + Defence + "Main"));
		c.Tap(Defence + "Main/Btn_CapitalInfo");
		Assert.True(c.Run(() => c.Do("dump " + Defence + "Board").Contains("Kim")));
		Assert.Equal(new[] { "Kim", "Me" }, GData.mDefenceSelfBoard.Select(b => b.name));
	});

	// The defence battle: the defence page's battle card opens the partner page (15/13); a partner's
	// row asks for its card (15/25) and opens the team set-up as a defence; its start sends the
	// defence start (19/1 [defence, team]), whose battle, lost past its turn limit, sends its end
	// (19/2 [points, defence]) and shows the defence result.
	[Fact]
	public void GuildDefenceBattle() => Client.Fresh(() =>
	{
		const string Screen = "UI Root (2D)/Camera/", Defence = Screen + "UI_Defence/UI_Defence/";
		using var c = new Client("guild.txt");
		ToDefence(c);
		c.Tap(Defence + "Main/4070-4180-19710");
		Assert.True(c.Run(() => UISingleton<UI_Friend>.ExistAndVisible && c.Sent(15, 13).Length > 0));
		// The row takes its tap once the list has slid in.
		Assert.True(c.Run(() => c.Do("click " + Screen + "UI_Friend/UI_Friend/FriendList/ScrollView/ListObj/0") != null && c.Sent(15, 25).Length > 0));
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_ExploreSetting").Contains("38552")));
		Assert.Equal(new byte[] { 0xD1, 0x07, 0, 0 }, c.Sent(15, 25)[0].Payload);   // Kim, 2001
		// The start button's handler, by its name: the button binds it under a hidden name.
		MonoSingleton<UI_ExploreSetting>.Inst.SendMessage("StartStage", null);
		Assert.True(c.Run(() => c.Sent(19, 1).Length > 0));
		Assert.Equal(new byte[] { 1, 0, (byte)(GData.mRoleData.BattleTeamUse + 1) }, c.Sent(19, 1)[0].Payload);   // defence 1, the team
		Assert.True(c.Run(() => c.Sent(19, 2).Length > 0, 90));
		Assert.Equal(new byte[] { 1, 0 }, c.Sent(19, 2)[0].Payload.Skip(4));   // the points, defence 1
		Assert.True(c.Run(() => UISingleton<UI_DefenceFinish>.ExistAndVisible && c.Do("dump " + Screen + "UI_DefenceFinish").Contains("mSelfPointLabel [UILabel \"60")));
	});

	// The defence's guild board (19/3): a guild's row asks for that guild (18/31 [id]), whose reply
	// shows its info page.
	[Fact]
	public void GuildInfoFromDefence() => Client.Fresh(() =>
	{
		const string Screen = "UI Root (2D)/Camera/", Defence = Screen + "UI_Defence/UI_Defence/";
		using var c = new Client("guild.txt");
		ToDefence(c);
		c.Tap(Defence + "Main/Btn_Rank");
		string row = Defence + "Board/2024/OtherRank(Clone)";
		Assert.True(c.Run(() => c.Do("dump " + row).Contains("Wolves")));
		c.Tap(row);
		Assert.True(c.Run(() => c.Sent(18, 31).Any(m => m.Payload.SequenceEqual(new byte[] { 9, 0, 0, 0 }))));   // Wolves, guild 9
		Msg reply = Script.ParseMessage("18/31 u8:0 i32:9 str:Wolves u16:1 u16:9 u8:1 u16:3 u16:1 u16:1 u16:1");
		c.Server.Push(Server.GamePort, reply.Main, reply.Sub, reply.Payload);
		Assert.True(c.Run(() => UISingleton<UI_GuildInfo>.ExistAndVisible && c.Do("dump " + Screen + "UI_GuildInfo").Contains("Wolves")));
		Assert.Contains("ID : 9", c.Do("dump " + Screen + "UI_GuildInfo"));
	});

	// The defence's rewards: its reward button lists the defence reward table's rows for the
	// defence (a row a points step, the last first), with the guild's points (19/4).
	[Fact]
	public void GuildDefenceRewards() => Client.Fresh(() =>
	{
		const string Screen = "UI Root (2D)/Camera/";
		using var c = new Client("guild.txt");
		ToDefence(c);
		c.Tap(Screen + "UI_Defence/UI_Defence/Main/Btn_AwardInfo");
		Assert.True(c.Run(() => c.Do("dump " + Screen + "UI_CommonRewardList").Contains("Guild points: 120")));
		string rewards = c.Do("dump " + Screen + "UI_CommonRewardList");
		Assert.True(rewards.Contains("From 100 guild points") && rewards.IndexOf("From 300") < rewards.IndexOf("From 100"));
	});
}
