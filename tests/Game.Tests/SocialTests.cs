// One test a job of the guild, friends, mail and chat, through the client as the program joins it.
using System;
using System.Linq;
using GameServer;
using Xunit;

public class SocialTests
{
	const string Home = "UI Root (2D)/Camera/UI_Home/UI_Home/", Guild = "UI Root (2D)/Camera/UI_Guild/UI_Guild/", MsgBoxOk = "UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right";

	// The master of guild 7 (guild.txt) at home; the home menu's guild panel opens the guild screen.
	static Client OpenGuild()
	{
		var c = new Client("guild.txt");
		c.ToHome();
		Tap(c, Home + "UI_LeftMenuPanel_4");
		Assert.True(c.Run(() => c.Do("dump " + Guild.TrimEnd('/')).Contains("MemberApproveBtn")));
		Assert.Equal("Guild", GData.mSelfGuildData.guildName);
		return c;
	}

	// Clicks the object once it is there and takes touches (a box's buttons wait for its tween).
	static void Tap(Client c, string path)
	{
		Assert.True(c.Run(() => UICamera.IsTouchable(UnityEngine.GameObject.Find(path))));
		c.Do("click " + path);
	}

	static byte[] Reply(byte result, uint playerId) { return new[] { result }.Concat(BitConverter.GetBytes(playerId)).ToArray(); }

	// The applicant list (18/36), then the server's approve answer 18/37 [0, id]: its box's OK
	// sends the approve packet 1113 (18/38) with the chosen player, the guild and the applicant.
	[Fact]
	public void GuildApprove() => Client.Fresh(() =>
	{
		using var c = OpenGuild();
		c.Do("click " + Guild + "Main/MemberApproveBtn");
		Assert.True(c.Run(() => GData.mGuildApplyMemberDataList.ContainsKey(3001)));
		c.Server.Push(Server.GamePort, 18, 37, Reply(0, 3001));
		Tap(c, MsgBoxOk);
		Assert.True(c.Run(() => c.Sent(18, 38).Length == 1));
		Assert.Equal(new byte[] { 0, 0, 0, 0, 7, 0, 0, 0, 0xB9, 0x0B, 0, 0 }, c.Sent(18, 38)[0].Payload);
	});

	// The server's kick answer 18/40 [0, id]: its box's OK sends the kick packet 1187 (18/42) and
	// waits there for the member list (18/45) that no longer holds the member.
	[Fact]
	public void GuildKick() => Client.Fresh(() =>
	{
		using var c = OpenGuild();
		Assert.True(GData.mGuildMemberDataList.ContainsKey(2001));
		c.Server.Push(Server.GamePort, 18, 40, Reply(0, 2001));
		Tap(c, MsgBoxOk);
		Assert.True(c.Run(() => c.Sent(18, 42).Length == 1 && !UISingleton<UI_MsgBox>.ExistAndVisible));
		Assert.Equal(new byte[] { 0, 0, 0, 0, 7, 0, 0, 0 }, c.Sent(18, 42)[0].Payload);
		Assert.False(GData.mGuildMemberDataList.ContainsKey(2001));
	});

	// Not in a guild, the guild panel opens the guild menu: the search list (18/30), a guild's page
	// (18/31) and the apply (18/33) after its box; a guild name under two letters is refused.
	[Fact]
	public void GuildMenu() => Client.Fresh(() =>
	{
		const string Menu = "UI Root (2D)/Camera/UI_GuildMenu/UI_GuildMenu/";
		using var c = new Client("social.txt");
		c.ToHome();
		Tap(c, Home + "UI_LeftMenuPanel_4");
		Tap(c, Menu + "Menu/B_Search");
		Assert.True(c.Run(() => c.Do("dump " + Menu + "ListPanel").Contains("Rangers")));
		Tap(c, Menu + "ListPanel/8");
		Assert.True(c.Run(() => c.Sent(18, 31).Any(m => m.Payload.SequenceEqual(new byte[] { 8, 0, 0, 0 }))));
		Tap(c, Menu + "Apply/B_Ok");
		Tap(c, MsgBoxOk);
		Assert.True(c.Run(() => c.Sent(18, 33).Length == 1));
		Tap(c, MsgBoxOk);
		Tap(c, "UI Root (2D)/Camera/UI_MainBottom/UI_MainBottom/TitleBar/Back");
		Tap(c, Menu + "Menu/B_Create");
		Tap(c, Menu + "Build/B_Create");
		Assert.True(c.Shows(50111));
		Assert.Empty(c.Sent(18, 34));
	});
}
