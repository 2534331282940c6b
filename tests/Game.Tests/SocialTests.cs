// One test a job of the guild, friends, mail and chat, through the client as the program joins it.
using System;
using System.Linq;
using GameServer;
using Xunit;

public class SocialTests
{
	const string Home = "UI Root (2D)/Camera/UI_Home/UI_Home/", Guild = "UI Root (2D)/Camera/UI_Guild/UI_Guild/", MsgBoxOk = "UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right";

	// The master of guild 7 (guild.txt) at home; the home menu's guild panel opens the guild screen.
	internal static Client OpenGuild()
	{
		var c = new Client("guild.txt");
		try
		{
			c.ToHome();
			c.Tap(Home + "UI_LeftMenuPanel_4");
			Assert.True(c.Run(() => c.Do("dump " + Guild.TrimEnd('/')).Contains("MemberApproveBtn")));
			Assert.Equal("Guild", GData.mSelfGuildData.guildName);
			return c;
		}
		catch
		{
			c.Dispose();   // a failed opening must not leave its servers on the ports for the next test
			throw;
		}
	}

	static byte[] Reply(byte result, uint playerId) { return new[] { result }.Concat(BitConverter.GetBytes(playerId)).ToArray(); }

	// Not in a guild, the guild panel opens the guild menu: the search list (18/30, a guild whose picture
	// was not preloaded shown too), a guild's page (18/31) and the apply (18/33) after its box; a guild
	// name under two letters is refused.
	[Fact]
	public void GuildMenu() => Client.Fresh(() =>
	{
		const string Menu = "UI Root (2D)/Camera/UI_GuildMenu/UI_GuildMenu/";
		using var c = new Client("social.txt");
		c.ToHome();
		c.Tap(Home + "UI_LeftMenuPanel_4");
		c.Tap(Menu + "Menu/B_Search");
		Assert.True(c.Run(() => c.Do("dump " + Menu + "ListPanel") is var d && d.Contains("Rangers") && d.Contains("Wardens")));
		c.Tap(Menu + "ListPanel/8");
		Assert.True(c.Run(() => c.Sent(18, 31).Any(m => m.Payload.SequenceEqual(new byte[] { 8, 0, 0, 0 }))));
		c.Tap(Menu + "Apply/B_Ok");
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => c.Sent(18, 33).Length == 1));
		c.Tap(MsgBoxOk);
		c.Tap("UI Root (2D)/Camera/UI_MainBottom/UI_MainBottom/TitleBar/Back");
		c.Tap(Menu + "Menu/B_Create");
		c.Tap(Menu + "Build/B_Create");
		Assert.True(c.Shows(50111));
		Assert.Empty(c.Sent(18, 34));
	});

	const string Bottom = "UI Root (2D)/Camera/UI_MainBottom/UI_MainBottom/", Mail = "UI Root (2D)/Camera/UI_Mail/UI_Mail/",
		Bag = "UI Root (2D)/Camera/UI_LuckyBagContent/UI_LuckyBagContent/";

	// Opens a page of the menu (Button01-13) from the bottom bar.
	static void Menu(Client c, string button)
	{
		c.Tap(Bottom + "Menu");
		Assert.True(c.Run(() => UnityEngine.GameObject.Find(Bottom + "CenterButtons/Buttons") != null && MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Tap(Bottom + "CenterButtons/Buttons/" + button);
	}

	// The mail page from the menu (Button06), with the lists that the server sent (12/1, 12/11):
	// a package chosen and claimed (12/3, its box), the mail read (12/12; its age by the server's clock
	// of the login's 2/36), answered to its sender (12/14) and deleted (12/13) after its box.
	[Fact]
	public void MailBox() => Client.Fresh(() =>
	{
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button06");
		Assert.True(c.Run(() => c.Do("dump " + Mail + "49300").Contains("Login gift")));
		c.Tap(Mail + "49300/0/Mail_Icon");
		c.Tap(Mail + "49300/49272/23832");
		Assert.True(c.Shows(60007));
		Assert.Equal(new byte[] { 1, 1, 0xF5, 1, 0, 0 }, c.Sent(12, 3).Single().Payload);
		Assert.Empty(GData.PlayerPackageBox);
		c.Tap(MsgBoxOk);
		c.Tap(Mail + "24334");
		Assert.Matches("MI_Time \\[UILabel \"[01] min ago\"\\]", c.Do("dump " + Mail + "49236/0"));
		c.Tap(Mail + "49236/0/MI_Content");
		Assert.True(c.Run(() => c.Do("dump " + Mail + "49318").Contains("See you at the gate.")));
		Assert.Equal(new byte[] { 2, 0x59, 2, 0, 0 }, c.Sent(12, 12).Single().Payload);
		c.Tap(Mail + "49318/23832");
		Assert.True(c.Run(() => c.Do("dump " + Mail + "49370").Contains("Mika")));
		c.Do("type " + Mail + "49370/49392 Thanks");
		c.Tap(Mail + "49370/23832");
		Assert.True(c.Run(() => c.Sent(12, 14).Length == 1 && c.Do("dump " + Mail + "49318").Contains("See you")));
		var p = new PacketData();
		p.PushBytes(c.Sent(12, 14)[0].Payload);
		Assert.Equal((4001u, "Hello", "Thanks"), (p.Get<uint>(), p.Get<string>(), p.Get<string>()));
		c.Tap(Mail + "49318/24334");
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => GData.PlayerMailBox.Count == 0));
		Assert.Equal(new byte[] { 1, 2, 0x59, 2, 0, 0 }, c.Sent(12, 13).Single().Payload);
	});

	// A lucky bag that the server puts in the package box (12/1, kind 8, bag 1; the page's own ask then
	// finds the box up to date): its icon held down shows the bag's contents (UI_LuckyBagContent: the
	// Herbs and coins of table 102630), which close with their OK.
	[Fact]
	public void MailLuckyBag() => Client.Fresh(() =>
	{
		using var c = new Client("social.txt");
		c.ToHome();
		c.Server.Push(Server.GamePort, 12, 1, Script.ParseMessage(
			"12/1 u8:1 u8:1 u8:2 u8:1 u32:1577836800 u16:0 u16:0 u16:0 u16:0 u32:502 u8:5 u8:8 u8:0 i32:1 i32:0 str:Bag").Payload);
		Assert.True(c.Run(() => GData.PlayerPackageBox.Count == 1));
		Menu(c, "Button06");
		Assert.True(c.Run(() => c.Do("dump " + Mail + "49300").Contains("Bag")));
		c.Do("hold " + Mail + "49300/0/Mail_Icon 1.5");
		Assert.True(c.Run(() => c.Do("dump " + Bag).Contains("Herb") && c.Do("dump " + Bag).Contains("Coins"), 10));
		Assert.Contains("SubLabel [UILabel \"You get one of these.\"]", c.Do("dump " + Bag));   // a type 0 bag
		c.Tap(Bag + "OkBtn");
		Assert.True(c.Run(() => !MonoSingleton<UI_LuckyBagContent>.IsExist));
	});

	// A new card from the mail meets its character: the packages claimed all at once (the coins and card 102), the
	// server's answer tells NPC 102 newly met (2/15) before its result (12/3); the count box's OK opens the meeting
	// with her model.
	[Fact]
	public void MailMeeting() => Client.Fresh(() =>
	{
		string script = System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory("game-tests-").FullName, "meet.txt");
		System.IO.File.WriteAllText(script, System.IO.File.ReadAllText(System.IO.Path.Combine(Client.Root, "tests", "Game.Tests", "social.txt"))
			.Replace("12/3 => 12/4", "12/3 => 2/15 u16:102 u8:1 u8:1\n12/3 => 12/4"));
		using var c = new Client(script);
		c.ToHome();
		c.Server.Push(Server.GamePort, 12, 0, new byte[] { 2, 1, 1 });
		c.Server.Push(Server.GamePort, 12, 1, Script.ParseMessage("12/1 u8:1 u8:2 u8:1 u8:1 u32:1577836800 u16:0 u16:0 u16:0 u16:0 u32:501 u8:5 u8:1 u8:0 i32:0 i32:1000 str:Gift"
			+ " u8:2 u8:1 u32:1577836800 u16:0 u16:0 u16:0 u16:0 u32:502 u8:5 u8:5 u8:0 i32:102 i32:1 str:Card").Payload);
		Assert.True(c.Run(() => GData.PlayerPackageBox.Count == 2));
		Menu(c, "Button06");
		Assert.True(c.Run(() => c.Do("dump " + Mail + "49300").Contains("Card")));
		c.Tap(Mail + "49300/49272/24334");
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_MsgBox").Contains("2 packages received.")));
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => UISingleton<UI_Meet>.ExistAndVisible && c.Do("dump UI Root (2D)/Camera/UI_Meet").Contains("live_chr_102")));
	});

	const string Friend = "UI Root (2D)/Camera/UI_Friend/UI_Friend/";

	// The friends page from the menu (Button03): the list that the home screen asked (15/6, ten friends
	// in seven rows; a drag less than a row's height recycles none), a friend removed through her box
	// and the remove box (15/5). The boxes open and close in tweens. A long press on a friend's card
	// shows her leader's details (15/2) with its equipment's icons.
	[Fact]
	public void Friends() => Client.Fresh(() =>
	{
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button03");
		c.Tap(Friend + "FriendUI/B_FriendList");
		Assert.True(c.Run(() => c.Do("dump " + Friend + "FriendList").Contains("Mika")));
		c.Run(() => false, 1);
		c.Do("drag " + Friend + "FriendList/ScrollView/ListObj/0 0 60");
		Assert.Contains("Mika", c.Do("dump " + Friend + "FriendList/ScrollView/ListObj/0"));
		c.Tap(Friend + "FriendList/ScrollView/ListObj/0");
		c.Run(() => false, 1);
		c.Tap(Friend + "FriendMessage/B_MessageBtnEvt2");
		c.Run(() => false, 1);
		c.Tap(Friend + "RemoveCheck/B_Remove");
		Assert.True(c.Run(() => c.Sent(15, 5).Length == 1 && GData.mFriendDataList.Count == 9));
		Assert.Equal(new byte[] { 0xA1, 0x0F, 0, 0 }, c.Sent(15, 5)[0].Payload);
		// A long press on a friend's card asks her leader (15/2): card 101 with the Steel Sword and the
		// Iron Helm, whose icons its details load.
		Assert.True(c.Run(() => c.Do("dump " + Friend + "FriendList/ScrollView/ListObj/0").Contains("Noa")));
		c.Do("hold " + Friend + "FriendList/ScrollView/ListObj/0/Card 1.5");
		Assert.True(c.Run(() => c.Sent(15, 2).Length == 1));
		// 15/2: found, friend 4011, card 101 at level 10, two skipped bytes, then six equipment records (id,
		// added stat, level, two option slots of 7 bytes), the last four empty.
		byte[] Equipped(ushort id, byte level) => new byte[] { (byte)id, (byte)(id >> 8), 0, 0, level }.Concat(new byte[14]).ToArray();
		c.Server.Push(Server.GamePort, 15, 2, new byte[] { 1, 0xAB, 0x0F, 0, 0, 101, 0, 10, 0, 0, 0 }.Concat(Equipped(1001, 3)).Concat(Equipped(2001, 1)).Concat(new byte[4 * 19]).ToArray());
		Assert.True(c.Run(() => UISingleton<UI_CharacterInfomation>.ExistAndVisible));
		string Icon(string slot) => MonoSingleton<UI_CharacterInfomation>.Inst.transform.Find("UI_CharacterInfomation/Root_Equip/" + slot + "/UI_Icon")?.GetComponent<UITexture>().mWhatINeed;
		Assert.True(c.Run(() => Icon("Btn_Weapon") == GFunction.GetWeaponHeadPicName(1001) && Icon("Btn_Head") == GFunction.GetArmorHeadPicName(2001)));
	});

	// The search page from the friends page: another player's nine-digit ID (15/7), her card in the
	// message box, the request to her (15/3) and its box; the title bar's Back goes to the friends page.
	[Fact]
	public void FriendSearch() => Client.Fresh(() =>
	{
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button03");
		c.Tap(Friend + "FriendUI/B_FriendSearch");
		string id = GFunction.GetLongId(4002, (uint)GData.mPlayerLoginInfo.serverGroupID);
		Assert.True(c.Run(() => c.Do("dump " + Friend + "FriendSearch").Contains(GFunction.SwitchLongIdFormat(GFunction.GetLongId()))));
		c.Do("type " + Friend + "FriendSearch/InputSearchID " + id);
		c.Tap(Friend + "FriendSearch/B_Search");
		Assert.True(c.Run(() => c.Do("dump " + Friend + "FriendMessage").Contains("Rin")));
		Assert.Equal(BitConverter.GetBytes(4002u), c.Sent(15, 7).Single().Payload);
		c.Run(() => false, 1);
		c.Tap(Friend + "FriendMessage/B_MessageBtnEvt2");
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)").Contains("A friend request was sent to Rin.")));
		Assert.Equal(BitConverter.GetBytes(4002u), c.Sent(15, 3).Single().Payload);
		c.Tap(MsgBoxOk);
		c.Tap(Bottom + "TitleBar/Back");
		Assert.True(c.Run(() => c.Do("dump " + Friend).Contains("B_FriendList") && !c.Do("dump " + Friend).Contains("InputSearchID")));
	});

	// The chat page from the home's shortcut, over the MFC socket: an empty message is refused with
	// its notice and sends nothing; a lobby message goes out as 110/1 (channel kind 1, text, its
	// text), the answer 110/1 [0] adds it to the lobby, and another player's message 110/0 follows.
	[Fact]
	public void Chat() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_Chat/UI_Chat/InputObj/";
		using var c = new Client("social.txt");
		c.ToHome();
		c.Tap(Home + "UI_Chat/UI_Chat_Collider");
		c.Tap(Page + "B_SendMsg");
		Assert.True(c.Run(() => GData.mChatDataListAy[0].Any(d => d.ContentStr == GFunction.GetCommStr(15053))));
		Func<Msg[]> sent = () => c.Server.Received.Where(m => m.Port == Server.MfcPort && m.Main == 110 && m.Sub == 1).ToArray();
		Assert.Empty(sent());
		c.Do("type " + Page + "ChatInput Hello all");
		c.Tap(Page + "B_SendMsg");
		Assert.True(c.Run(() => GData.mChatDataListAy[0].Any(d => d.ContentStr == "Hi there" && d.SpekerName == "Mika")));
		Assert.Contains(GData.mChatDataListAy[0], d => d.ContentStr == "Hello all" && d.SpekerID == GData.mPlayerLoginInfo.playerID);
		var p = new PacketData();
		p.PushBytes(sent().Single().Payload);
		Assert.Equal(((byte)1, (byte)1, "Hello all"), (p.Get<byte>(), p.Get<byte>(), p.Get<string>()));
	});

	// The chat after the servers went away (`drop`): the dead MFC socket still counts as connected, so
	// the message's wait runs out, the socket reconnects silently, logs in again (1/1) and sends the
	// message again, whose answer adds it to the lobby.
	[Fact]
	public void ChatReconnect() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_Chat/UI_Chat/InputObj/";
		using var c = new Client("social.txt");
		c.ToHome();
		c.Tap(Home + "UI_Chat/UI_Chat_Collider");
		Func<int, Msg[]> sent = sub => c.Server.Received.Where(m => m.Port == Server.MfcPort && m.Main == (sub == 1 ? 110 : 1) && m.Sub == 1).ToArray();
		Assert.True(c.Run(() => sent(0).Length == 1 && GData.mMFCSocket.NowIsLogin && UnityEngine.GameObject.Find(Page + "ChatInput") != null));
		c.Server.DropClients();
		c.Do("type " + Page + "ChatInput Hello all");
		c.Tap(Page + "B_SendMsg");
		Assert.True(c.Run(() => GData.mChatDataListAy[0].Any(d => d.ContentStr == "Hello all")));
		Assert.Equal(2, sent(0).Length);
		Assert.Single(sent(1));
	});

	// The chat's pages, as a guild member (guild.txt): the guild tab's message goes out as 110/1 (kind 3,
	// text) and its answer adds it to the guild page; a tap on the name of a guild mate's message opens
	// the private page to her, whose message goes out with her ID (kind 2); the guild filter sends 110/2,
	// and once it is answered the page's Back closes the page.
	[Fact]
	public void ChatPages() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_Chat/UI_Chat/", Input = Page + "InputObj/";
		using var c = new Client("guild.txt");
		c.ToHome();
		c.Tap(Home + "UI_Chat/UI_Chat_Collider");
		Func<int, Msg[]> sent = sub => c.Server.Received.Where(m => m.Port == Server.MfcPort && m.Main == 110 && m.Sub == sub).ToArray();
		Assert.True(c.Run(() => GData.mMFCSocket.NowIsLogin));
		c.Tap(Page + "PopupPage2");
		c.Do("type " + Input + "ChatInput Hi guild");
		c.Tap(Input + "B_SendMsg");
		Assert.True(c.Run(() => sent(1).Length == 1));
		c.Server.Push(Server.MfcPort, 110, 1, new byte[] { 0 });
		Assert.True(c.Run(() => GData.mChatDataListAy[2].Any(d => d.ContentStr == "Hi guild")));
		var m = new PacketData();
		m.Push<byte>(3); m.Push<uint>(4001); m.Push("Mika"); m.Push<byte>(1); m.Push("Welcome");
		c.Server.Push(Server.MfcPort, 110, 0, m.Data.Take(m.Size).ToArray());
		UnityEngine.GameObject name = null;
		Assert.True(c.Run(() => (name = UnityEngine.GameObject.Find("4001")) != null && name.activeInHierarchy));
		c.Do("click " + Client.HierarchyPath(name.transform));
		c.Do("type " + Input + "ChatInput Thanks");
		c.Tap(Input + "B_SendMsg");
		Assert.True(c.Run(() => sent(1).Length == 2));
		var p = new PacketData();
		p.PushBytes(sent(1)[0].Payload);
		Assert.Equal(((byte)3, (byte)1, "Hi guild"), (p.Get<byte>(), p.Get<byte>(), p.Get<string>()));
		p = new PacketData();
		p.PushBytes(sent(1)[1].Payload);
		Assert.Equal(((byte)2, 4001u, (byte)1, "Thanks"), (p.Get<byte>(), p.Get<uint>(), p.Get<byte>(), p.Get<string>()));
		c.Server.Push(Server.MfcPort, 110, 1, new byte[] { 0 });
		Assert.True(c.Run(() => GData.mChatDataListAy[1].Any(d => d.ContentStr == "Thanks" && d.ReceiverID == 4001)));
		c.Tap(Page + "B_GuildFliter");
		Assert.True(c.Run(() => sent(2).Length == 1));
		c.Server.Push(Server.MfcPort, 110, 2, new byte[] { 0 });
		c.Tap(Page + "Back");
		Assert.True(c.Run(() => !UISingleton<UI_Chat>.IsExist));
	});

	// The requests page from the friends page (15/8): a request agreed (15/4 with the request's
	// number and the player); the answer 15/4 [0] takes it off the page. The next 15/8 waits for its
	// spacing time; after it the screen stays, the title bar's Back goes to the friends page and the
	// requests page asks the server again.
	[Fact]
	public void FriendRequests() => Client.Fresh(() =>
	{
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button03");
		c.Tap(Friend + "FriendUI/B_FriendCheck");
		Assert.True(c.Run(() => c.Do("dump " + Friend + "FriendList").Contains("Kai")));
		Assert.False(UI_Friend.mIsNeedGetFriendChkList);
		// The row's button answers once the list has slid in.
		Assert.True(c.Run(() => c.Do("click " + Friend + "FriendList/ScrollView/ListObj/0/Btn_Agree") != null && c.Sent(15, 4).Length == 1));
		Assert.Equal(new byte[] { 1, 0xA2, 0x0F, 0, 0 }, c.Sent(15, 4)[0].Payload);
		c.Server.Push(Server.GamePort, 15, 4, Reply(0, 4002));
		Assert.True(c.Run(() => GData.mChkFriendDataList.Count == 1 && !c.Do("dump " + Friend + "FriendList").Contains("Rin")));
		c.Run(() => false, 6);
		Assert.True(UI_Friend.mIsNeedGetFriendChkList && UISingleton<UI_Friend>.Inst.gameObject.activeInHierarchy);
		c.Tap(Bottom + "TitleBar/Back");
		Assert.True(c.Run(() => c.Do("dump " + Friend + "FriendUI").Contains("B_FriendCheck")));
		c.Tap(Friend + "FriendUI/B_FriendCheck");
		Assert.True(c.Run(() => c.Sent(15, 8).Length == 2));
	});

	// The invite page from the friends page (2/6): the player's code and counts shown; the copy
	// button puts the code on the clipboard (Uni.Clipboard through GAndroidKit, no Android runtime
	// here) and shows its box; an entered code's refusal (2/11 [7]) shows its box.
	[Fact]
	public void Invite() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_Invite/UI_Invite/";
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button03");
		c.Tap(Friend + "FriendUI/B_FriendInvite");
		Assert.True(c.Run(() => c.Do("dump " + Page + "CopyInviteCode").Contains("AB12CD") && c.Do("dump " + Page + "InviteCount").Contains("2/20")));
		Assert.True(c.Shows(50096));
		c.Tap(Page + "CopyBtn");
		Assert.True(c.Shows(50092));
		c.Tap(MsgBoxOk);
		c.Server.Push(Server.GamePort, 2, 11, new byte[] { 7 });   // a code that nobody has
		Assert.True(c.Shows(50094));
	});

	// The serial code page from the menu (Button08): a code sent as 2/7, the answer 2/7 [0] shown; a refusal (2/7 [1]) too.
	[Fact]
	public void SerialCode() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_SerialCode/UI_SerialCode/";
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button08");
		Assert.True(c.Shows(50084));
		c.Do("type " + Page + "IP_Content GIFT2020");
		c.Tap(Page + "BT_Btn_Confirm");
		Assert.True(c.Shows(50080));
		var p = new PacketData();
		p.PushBytes(c.Sent(2, 7).Single().Payload);
		Assert.Equal("GIFT2020", p.Get<string>());
		c.Server.Push(Server.GamePort, 2, 7, new byte[] { 1 });
		Assert.True(c.Shows(50082));
	});

	// The settings page from the menu (Button10): the music switch turns the music off and back on
	// at half, the notice switch flips; both kept in the prefs.
	[Fact]
	public void Settings() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_SystemSetting/UI_SystemSetting/Image_ProfileFrame/";
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button10");
		c.Tap(Page + "CCB_Setting_BGMSwitch_X2");
		Assert.Equal(0f, GPlayerPrefs.BGMVol);
		Assert.Contains("OFF", c.Do("dump " + Page + "CCB_Setting_BGMSwitch_X2"));
		c.Tap(Page + "CCB_Setting_BGMSwitch_X2");
		Assert.Equal(0.5f, GPlayerPrefs.BGMVol);
		bool off = GPlayerPrefs.IsNotifyOFF;
		c.Tap(Page + "CCB_Setting_PushMsgButton_X2");
		Assert.Equal(!off, GPlayerPrefs.IsNotifyOFF);
	});

	// The login rewards at home: the server's event reward (2/5: event 1) and new day 1 (2/4, answered
	// by 2/5) open the daily window on day 1; its OK shows the day's tip, the tip's OK the event
	// reward's window with its title and its package's coins (package_C), and its OK the announcements.
	[Fact]
	public void LoginRewards() => Client.Fresh(() =>
	{
		const string Day = "UI Root (2D)/Camera/UI_LoginRewardDay/UI_LoginRewardDay/", Event = "UI Root (2D)/Camera/UI_LoginRewardEvent/UI_LoginRewardEvent/";
		using var c = new Client("social.txt");
		c.ToHome();
		c.Server.Push(Server.GamePort, 2, 5, new byte[] { 1, 0, 0, 0 });
		c.Server.Push(Server.GamePort, 2, 4, new byte[] { 1 });
		Assert.True(c.Run(() => c.Do("dump " + Day.TrimEnd('/')).Contains("Day 1")));
		Assert.Equal(new byte[] { 0 }, c.Sent(2, 5).Single().Payload);
		c.Tap(Day + "Ok");
		c.Tap(Day + "tip_Obj/tip_okBtn");
		Assert.True(c.Run(() => c.Do("dump " + Event.TrimEnd('/')).Contains("Spring login event") && !UISingleton<UI_LoginRewardDay>.IsExist));
		Assert.Equal(new[] { 0, 1000 }, GData.mPackageDic[1].item.itemPraAy);
		Assert.Equal(1, GData.mPackageDic[2].item.itemPraAy[1]);
		c.Tap(Event + "Ok");
		Assert.True(c.Run(() => UISingleton<UI_SystemAnnouncement>.ExistAndVisible && !UISingleton<UI_LoginRewardEvent>.IsExist));
	});

	// The first-week bonus from the home's event icon: its time has come by the server's clock (2/36), so 2/13 asks for it; the
	// answer (got, day 1) stamps day 1 and shows the day's reward; the icon counts six days left.
	[Fact]
	public void FirstWeekBonus() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_FirstWeekBonus/UI_FirstWeekBonus/";
		using var c = new Client("social.txt");
		c.ToHome();
		c.Server.Push(Server.GamePort, 2, 36, new byte[12].Concat(BitConverter.GetBytes((uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds())).ToArray());
		Assert.True(c.Run(() => GData.mServerClientTimeGap > TimeSpan.FromSeconds(-60)));
		// On the blank prefab the first "UI_EventIcon" that the home finds is the chat shortcut's
		// unread count, which a guild message (110/0, kind 3) shows.
		var m = new PacketData();
		m.Push<byte>(3); m.Push<uint>(4001); m.Push("Mika"); m.Push<byte>(1); m.Push("Psst");
		c.Server.Push(Server.MfcPort, 110, 0, m.Data.Take(m.Size).ToArray());
		c.Tap(Home + "UI_Chat/UI_EventIcon");
		Assert.True(c.Shows(60084));
		Assert.Single(c.Sent(2, 13));
		Assert.True(c.Run(() => c.Do("dump " + Page.TrimEnd('/')).Contains("Obj_ATTStampWhite_BG_0")));
		Assert.DoesNotContain("Obj_ATTStampWhite_BG_1", c.Do("dump " + Page.TrimEnd('/')));
		Assert.Contains("6", c.Do("dump " + Home + "UI_Chat/UI_EventIcon/UI_Counter_Sprite/UI_Day"));
		c.Tap(Page + "Btn_Close");
		Assert.True(c.Run(() => !UISingleton<UI_FirstWeekBonus>.IsExist));
	});

	// The profile from the menu (Button02): the player's ID and friend points shown; the intro
	// changed through its box goes out as 15/1 and shows at once.
	[Fact]
	public void Profile() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_PlayerInfomation/UI_PlayerInfomation/";
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button02");
		Assert.True(c.Run(() => c.Do("dump " + Page + "Info_Group/Info_ID_Pic").Contains(GFunction.GetLongId().ToString())));
		Assert.Contains("50", c.Do("dump " + Page + "Info_Group/Info_FriendPointIcon"));
		c.Tap(Page + "Info_ChangeContent");
		c.Do("type " + Page + "Info_ChangeIntroduce_InputBox/ContentBox Good hunting");
		c.Tap(Page + "Info_ChangeIntroduce_InputBox/Info_Tunnel_Yes");
		Assert.True(c.Run(() => c.Sent(15, 1).Length == 1));
		var p = new PacketData();
		p.PushBytes(c.Sent(15, 1)[0].Payload);
		Assert.Equal("Good hunting", p.Get<string>());
		Assert.Contains("Good hunting", c.Do("dump " + Page + "Info_ContentBtn"));
	});

	// The announcements from the menu (Button01): a notice's row shows its title (LoginNewsStr), opens
	// its text on the notice's page (no picture: the text-only page), whose back button returns to the list;
	// the banner (touch kind 3) opens the store in place of the announcements.
	[Fact]
	public void Announcements() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_SystemAnnouncement/UI_SystemAnnouncement";
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button01");
		Assert.True(c.Run(() => c.Do("dump " + Page + "/Info_MainPage/TextBoxPanel/TextBoxSeat/0").Contains("Maintenance on Friday")));
		c.Tap(Page + "/Info_MainPage/TextBoxPanel/TextBoxSeat/0");
		Assert.True(c.Run(() => c.Do("dump " + Page).Contains("The servers stop at 10:00.") && !c.Do("dump " + Page).Contains("TextBoxSeat")));
		c.Tap(Page + "/Info_ContentPage/OnlyContent/ContentPanel2/ContentBackButton");
		Assert.True(c.Run(() => c.Do("dump " + Page).Contains("TextBoxSeat") && !c.Do("dump " + Page).Contains("Info_ContentPage")));
		Assert.True(c.Run(() => MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));   // the store opens after the menu's close
		c.Tap(Page + "/Info_MainPage/DrawBoxSeat/0");
		Assert.True(c.Run(() => UISingleton<UI_Store>.ExistAndVisible && !UISingleton<UI_SystemAnnouncement>.IsExist));
	});

	// Helper settings from the profile (Button02): its helper button asks for the helpers kept (14/32),
	// the helper page shows helper 1 (table L2Dsell_C); its set button sends 14/33 [slot 1], whose answer
	// sets it (its box), marks its icon and hides the set button.
	[Fact]
	public void SetHelper() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_SetHelper/UI_SetHelper";
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button02");
		c.Tap("UI Root (2D)/Camera/UI_PlayerInfomation/UI_PlayerInfomation/Info_ChangeHelper");
		Assert.True(c.Run(() => UISingleton<UI_SetHelper>.ExistAndVisible && c.Sent(14, 32).Length == 1));
		c.Tap(Page + "/setHelper");
		Assert.True(c.Shows(60124));
		Assert.Equal(new byte[] { 1 }, c.Sent(14, 33).Single().Payload);
		Assert.Equal(1, GData.mCurrentHelperIdx);
		Assert.True(c.Run(() => c.Do("dump " + Page).Contains("In use") && !c.Do("dump " + Page).Contains("setHelper")));
	});

	// The name change from the profile (Button02): a name over eight letters is refused with its box;
	// a short one goes through the store's product check (14/13 [15]), its price box, and the purchase
	// 14/14 (product, price, name), whose answer renames the player.
	[Fact]
	public void NameChange() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_PlayerInfomation/UI_PlayerInfomation/", Box = Page + "Info_ChangeIntroduce_InputBox/";
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button02");
		c.Tap(Page + "Info_ChangeName");
		c.Do("type " + Box + "ContentBox Alexandria");
		c.Tap(Box + "Info_Tunnel_Yes");
		Assert.True(c.Shows(60066) && c.Shows(60065));
		Assert.Empty(c.Sent(14, 13));
		c.Tap(MsgBoxOk);
		c.Do("type " + Box + "ContentBox Aya");
		c.Tap(Box + "Info_Tunnel_Yes");
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)").Contains("Change your name to Aya for 100 gems?")));
		Assert.Equal(new byte[] { 15, 0 }, c.Sent(14, 13).Single().Payload);
		c.Tap(MsgBoxOk);
		Assert.True(c.Shows(92007));
		var p = new PacketData();
		p.PushBytes(c.Sent(14, 14).Single().Payload);
		Assert.Equal(((ushort)15, 100u, "Aya"), (p.Get<ushort>(), p.Get<uint>(), p.Get<string>()));
		Assert.Equal("Aya", GData.mRoleData.roleName);
	});

	// Help from the menu (Button12): a topic's group (103176) opens to its entries, and an entry shows its text.
	[Fact]
	public void Help() => Client.Fresh(() =>
	{
		const string Page = "UI Root (2D)/Camera/UI_Help/UI_Help/", Group = Page + "Normal/pnlHelp/TabelA/0";
		using var c = new Client("social.txt");
		c.ToHome();
		Menu(c, "Button12");
		Assert.True(c.Run(() => c.Do("dump " + Group).Contains("Battles")));
		c.Tap(Group);
		c.Tap(Group + "/childTabel/0_0");
		Assert.True(c.Run(() => c.Do("dump " + Page.TrimEnd('/')).Contains("Tap an enemy to lock your attacks on it.")));
	});

	// The collection book from the menu (Button05): card 101 collected (2/14) opens to its details,
	// card 102 not yet collected stays masked.
	[Fact]
	public void Collection() => Client.Fresh(() =>
	{
		const string Icons = "UI Root (2D)/Camera/UI_CharacterCollect/UI_CharacterCollect/icons/scroll_panel/";
		using var c = new Client("social.txt");
		c.ToHome();
		c.Server.Push(Server.GamePort, 2, 14, BitConverter.GetBytes((ushort)101));
		Assert.True(c.Run(() => GFunction.IsCardCollected(1)), "collected");
		Menu(c, "Button05");
		Assert.True(c.Run(() => c.Do("dump " + Icons + "1").Contains("Mask")), c.Do("dump UI Root (2D)/Camera/UI_CharacterCollect"));
		Assert.DoesNotContain("Mask", c.Do("dump " + Icons + "0"));
		c.Tap(Icons + "0");
		Assert.True(c.Run(() => UISingleton<UI_CharacterInfomation>.ExistAndVisible), c.Do("dump UI Root (2D)/Camera"));
	});
}
