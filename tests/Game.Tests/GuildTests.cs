// One test a job of the guild, through the client as the program joins it.
using System;
using System.Linq;
using GameServer;
using Xunit;

public class GuildTests
{
	const string Home = "UI Root (2D)/Camera/UI_Home/UI_Home/", Guild = "UI Root (2D)/Camera/UI_Guild/UI_Guild/", MsgBoxOk = "UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right";
	const string TeamInfo = "UI Root (2D)/Camera/UI_TeamInfo/UI_TeamInfo/";

	// The title bar's Back, once the bar's animation has ended.
	static void Back(Client c)
	{
		Assert.True(c.Run(() => MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Tap("UI Root (2D)/Camera/UI_MainBottom/UI_MainBottom/TitleBar/Back");
	}

	// The member list page shows a row (UI_GuildMember) for each member of 18/45 with its rank; the job page's
	// vice-master button lists them again, and a member's row, after its box, sends the job 18/41.
	[Fact]
	public void GuildMembersAndJobs() => Client.Fresh(() =>
	{
		using var c = SocialTests.OpenGuild();
		c.Tap(Guild + "Main/MemberListBtn");
		Assert.True(c.Run(() => c.Do("dump " + Guild + "Member").Contains("Kim")));
		Assert.Contains("[UILabel \"Master\"]", c.Do("dump " + Guild + "Member"));
		Assert.Contains("[UILabel \"Member\"]", c.Do("dump " + Guild + "Member"));
		Back(c);
		c.Tap(Guild + "Main/ChangeRankBtn");
		c.Tap(Guild + "SupportBtn");
		Assert.True(c.Run(() => c.Do("dump " + Guild + "Member").Contains("Kim")));
		Assert.True(c.Run(() => c.Do("dump " + Guild + "Member/List/0").Contains("Mask")));
		c.Tap(Guild + "Member/List/1");
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_MsgBox").Contains("Make Kim the vice master?")));
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => GData.mGuildMemberDataList[2001].guildRank == 2));
		Assert.Equal(new byte[] { 0xD1, 0x07, 0, 0, 2 }, c.Sent(18, 41)[0].Payload);
	});

	// The contribution page shows a row (UI_ProgressBase) for each of the four facilities of the
	// facility table; a row's upgrade button opens the contribution box, whose OK gives 1000 coins
	// (18/43 [facility, coins]); the reply's need value and the player's points are taken.
	[Fact]
	public void GuildFacilitiesAndContribution() => Client.Fresh(() =>
	{
		using var c = SocialTests.OpenGuild();
		c.Tap(Guild + "Main/ContributionBtn");
		Assert.True(c.Run(() => c.Do("dump " + Guild + "Base/List").Contains("4")));
		c.Tap(Guild + "Base/List/2/BtnUpgrade");
		c.Tap(Guild + "Base/Privilege/OK");
		Assert.True(c.Run(() => c.Sent(18, 43).Length == 1));
		Assert.Equal(new byte[] { 2, 0xE8, 0x03, 0, 0 }, c.Sent(18, 43)[0].Payload);
		Assert.True(c.Run(() => GData.mSelfGuildData.guildAtkBaseNeedValue == 900 && GData.mGuildMemberDataList[1000].guildPoint == 10));
	});

	// The notice: the main page's Edit opens the message box, its OK sends the text (18/35), and
	// after the server's OK box the guild shows the new notice.
	[Fact]
	public void GuildNotice() => Client.Fresh(() =>
	{
		using var c = SocialTests.OpenGuild();
		c.Tap(Guild + "Main/Edit");
		c.Do("type " + Guild + "Main/CommonPopMessage/Frame_1 Meet at nine");
		c.Tap(Guild + "Main/CommonPopMessage/CommonBtn_2_Lv3");
		Assert.True(c.Run(() => c.Sent(18, 35).Length == 1));
		var p = new PacketData();
		p.PushBytes(c.Sent(18, 35)[0].Payload);
		Assert.Equal("Meet at nine", p.Get<string>());
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => GData.mSelfGuildData.guildMessage == "Meet at nine" && c.Do("dump " + Guild + "Main").Contains("Meet at nine")));
	});

	// Not in a guild (social.txt), the guild menu's create page: a name, the create button and
	// its box (the name and the price) send 18/34 [name, picture]; the server's CREATED shows its box.
	[Fact]
	public void GuildCreate() => Client.Fresh(() =>
	{
		const string Menu = "UI Root (2D)/Camera/UI_GuildMenu/UI_GuildMenu/";
		using var c = new Client("social.txt");
		c.ToHome();
		c.Tap(Home + "UI_LeftMenuPanel_4");
		c.Tap(Menu + "Menu/B_Create");
		Assert.True(c.Run(() => c.Do("dump " + Menu + "Build").Contains("B_Create")));
		c.Do("type " + Menu + "Build/Label Wolves");
		c.Tap(Menu + "Build/B_Create");
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_MsgBox").Contains("Found the guild Wolves for 10000 coins?")));
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => c.Sent(18, 34).Length == 1));
		var p = new PacketData();
		p.PushBytes(c.Sent(18, 34)[0].Payload);
		Assert.Equal("Wolves", p.Get<string>());
		Assert.True(c.Shows(50113));
	});

	// The applicant list (18/36): the applicant's row opens its team (15/26), whose approve button
	// asks the server (18/37 [id]); the server's box, after its OK, sends the approve packet 1113
	// (18/38) with the chosen player, the guild and the applicant.
	[Fact]
	public void GuildApprove() => Client.Fresh(() =>
	{
		using var c = SocialTests.OpenGuild();
		c.Do("click " + Guild + "Main/MemberApproveBtn");
		Assert.True(c.Run(() => c.Do("dump " + Guild + "Member/List/0").Contains("Lee")));
		c.Tap(Guild + "Member/List/0");
		c.Tap(TeamInfo + "B_Right");
		Assert.True(c.Run(() => c.Sent(18, 37).Length == 1));
		Assert.Equal(new byte[] { 0xB9, 0x0B, 0, 0 }, c.Sent(18, 37)[0].Payload);
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => c.Sent(18, 38).Length == 1));
		Assert.Equal(new byte[] { 0xB9, 0x0B, 0, 0, 7, 0, 0, 0, 0xB9, 0x0B, 0, 0 }, c.Sent(18, 38)[0].Payload);
	});

	// The member list: a member's row opens the team (15/26), whose kick button (the master's)
	// asks twice, then asks the server (18/40 [id]); the server's box, after its OK, sends the kick
	// packet 1187 (18/42) and waits there for the member list (18/45) that no longer holds him.
	[Fact]
	public void GuildKick() => Client.Fresh(() =>
	{
		using var c = SocialTests.OpenGuild();
		c.Tap(Guild + "Main/MemberListBtn");
		Assert.True(c.Run(() => c.Do("dump " + Guild + "Member/List/1").Contains("Kim")));
		c.Tap(Guild + "Member/List/1");
		c.Tap(TeamInfo + "B_Left");
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => c.Sent(18, 40).Length == 1));
		Assert.Equal(new byte[] { 0xD1, 0x07, 0, 0 }, c.Sent(18, 40)[0].Payload);
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_MsgBox").Contains("Kim has left")));
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => c.Sent(18, 42).Length == 1 && !UISingleton<UI_MsgBox>.ExistAndVisible));
		Assert.Equal(new byte[] { 0xD1, 0x07, 0, 0, 7, 0, 0, 0 }, c.Sent(18, 42)[0].Payload);
		Assert.False(GData.mGuildMemberDataList.ContainsKey(2001));
	});

	// The master's disband: its box's OK sends 18/50; the server takes the guild away (the role's
	// guild field 84 cleared), and the master's box leads back home.
	[Fact]
	public void GuildDisband() => Client.Fresh(() =>
	{
		using var c = SocialTests.OpenGuild();
		c.Tap(Guild + "Main/DisbandBtn");
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => c.Sent(18, 50).Length == 1));
		Assert.True(c.Shows(50130));
		c.Tap(MsgBoxOk);
		Assert.True(c.Run(() => UISingleton<UI_Home>.ExistAndVisible && GData.mRoleData.guildId == 0));
	});

	// The apply switch: the guild takes applications (18/31); the master's switch asks to stop
	// (18/51 [0]), and the server's OK turns the guild's state over.
	[Fact]
	public void GuildApplyState() => Client.Fresh(() =>
	{
		using var c = SocialTests.OpenGuild();
		Assert.Equal(1, GData.mSelfGuildData.isOpenApply);
		c.Tap(Guild + "Main/Edit (2)");
		Assert.True(c.Run(() => c.Sent(18, 51).Length == 1 && GData.mSelfGuildData.isOpenApply == 0));
		Assert.Equal(new byte[] { 0 }, c.Sent(18, 51)[0].Payload);
	});
}
