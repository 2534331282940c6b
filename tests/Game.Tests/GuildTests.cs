// One test a job of the guild (issue 17), through the client as the program joins it.
using System;
using System.Linq;
using GameServer;
using Xunit;

public class GuildTests
{
	const string Home = "UI Root (2D)/Camera/UI_Home/UI_Home/", Guild = "UI Root (2D)/Camera/UI_Guild/UI_Guild/", MsgBoxOk = "UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right";

	// The master of guild 7 (guild.txt) at home; the home menu's guild panel opens the guild screen.
	static Client OpenGuild()
	{
		var c = new Client("guild.txt");
		c.ToHome();
		Tap(c, Home + "UI_LeftMenuPanel_4");
		Assert.True(c.Run(() => c.Do("dump " + Guild.TrimEnd('/')).Contains("MemberApproveBtn")));
		return c;
	}

	// Clicks the object once it is there and takes touches (a box's buttons wait for its tween).
	static void Tap(Client c, string path)
	{
		Assert.True(c.Run(() => UICamera.IsTouchable(UnityEngine.GameObject.Find(path))), path);
		c.Do("click " + path);
	}

	// The title bar's Back, once the bar's animation has ended.
	static void Back(Client c)
	{
		Assert.True(c.Run(() => MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		Tap(c, "UI Root (2D)/Camera/UI_MainBottom/UI_MainBottom/TitleBar/Back");
	}

	// The member list page shows a row (UI_GuildMember) for each member of 18/45; the job page's
	// vice-master button lists them again, and a member's row, after its box, sends the job 18/41.
	[Fact]
	public void GuildMembersAndJobs() => Client.Fresh(() =>
	{
		using var c = OpenGuild();
		Tap(c, Guild + "Main/MemberListBtn");
		Assert.True(c.Run(() => c.Do("dump " + Guild + "Member").Contains("Kim")));
		Back(c);
		Tap(c, Guild + "Main/ChangeRankBtn");
		Tap(c, Guild + "SupportBtn");
		Assert.True(c.Run(() => c.Do("dump " + Guild + "Member").Contains("Kim")));
		Assert.True(c.Run(() => c.Do("dump " + Guild + "Member/List/0").Contains("Mask")));
		Tap(c, Guild + "Member/List/1");
		Tap(c, MsgBoxOk);
		Assert.True(c.Run(() => GData.mGuildMemberDataList[2001].guildRank == 2));
		Assert.Equal(new byte[] { 0xD1, 0x07, 0, 0, 2 }, c.Sent(18, 41)[0].Payload);
	});
}
