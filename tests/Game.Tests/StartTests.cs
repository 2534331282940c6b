// One test a job of the start, through the client as the program joins it.
using System.IO;
using System.Linq;
using System.Text;
using GameServer;
using Xunit;

public class StartTests
{
	// Boot: the server list, the resource map, the string tables, then the title screen.
	[Fact]
	public void Boot() => Client.Fresh(() =>
	{
		using var c = new Client();
		Assert.True(c.TitleShown());
		Assert.Equal("127.0.0.1", GDefine.GAME_SERVER_IP);
		Assert.True(File.Exists(Path.Combine(c.Data, "ResMagData.txt")));
		Assert.NotEmpty(GFunction.GetCommStr(70007));
	});

	// A new account: eight random digits with the MD5 tail as password, stored from the server's
	// 1/0; the game's 2/1 then downloads the light files that are missing or newer than the local
	// list, loads the tables and plays AVG 100.
	[Fact]
	public void NewAccountTutorial() => Client.Fresh(() =>
	{
		using var c = new Client();
		c.LogIn();
		var (version, name, password) = Client.Login(c.Sent(1, 1).Single().Payload);
		Assert.Equal(20103, version);
		Assert.Matches("^[0-9]{8}$", name);
		Assert.Equal(Client.Md5(name)[^6..], password);
		Assert.Equal(name, GPlayerPrefs.AccountName);
		Assert.True(c.Run(() => MonoSingleton<UI_AvgMode>.IsExist && MonoSingleton<UI_AvgMode>.Inst.IsPlaying));
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_AvgMode").Contains(GData.mTextDataDic[1001].textStr)));   // AVG 100's first line
		// its second line's speed mark ({speed=40}) is read as it is typed: the mark never shows
		c.Run(null, 1);
		c.Do("click UI Root (2D)/Camera/UI_AvgMode/UI_AvgMode/NextStepBtn");
		bool markShown = false;
		Assert.True(c.Run(() => { string shown = c.Do("dump UI Root (2D)/Camera/UI_AvgMode"); markShown |= shown.Contains("{speed="); return shown.Contains("a new commander."); }));
		Assert.False(markShown);
		Assert.True(GData.mIsLoaded);
		Assert.True(File.Exists(Path.Combine(c.Data, "ui", "ui_avgmode.pkg")));
		Assert.True(File.Exists(Path.Combine(c.Data, "table", "commonstr.pkg")));   // newer than the shipped one
		Assert.False(File.Exists(Path.Combine(c.Data, "table", "uistr.pkg")));      // as shipped
	});

	// A saved account logs in with exactly the bytes of the login message; the server
	// knows it under another password: 1/0 [0, 1] shows message 70007 and nothing enters the game.
	[Fact]
	public void SavedAccountWrongPassword() => Client.Fresh(() =>
	{
		using var c = new Client("wrong-password.txt");
		GPlayerPrefs.AccountName = "12345678";
		GPlayerPrefs.Password = "3C07AD";
		Assert.True(c.TitleShown());
		c.ClickStart();
		Assert.True(c.Shows(70007));
		byte[] expected = new byte[] { 0x87, 0x4E, 0, 0, 8, 0 }.Concat(Encoding.Unicode.GetBytes("12345678"))
			.Concat(new byte[] { 6, 0 }).Concat(Encoding.Unicode.GetBytes("3C07AD")).Concat(new byte[] { 0 }).ToArray();
		Assert.Equal(expected, c.Sent(1, 1).Single().Payload);
		Assert.False(GData.mIsLoginServer);
	});

	// The cross-day push 1/11 resets the day and asks for 14/1; the server goes away before it
	// answers: the connection overlay, a silent reconnect when the wait runs out, the re-login with
	// the stored account, and the pending 14/1 sent again and answered.
	[Fact]
	public void Reconnect() => Client.Fresh(() =>
	{
		using var c = new Client();
		c.LogIn();
		c.Server.Push(Server.GamePort, 1, 11, new byte[0]);
		c.Server.DropClients();
		Assert.True(c.Run(() => UISingleton<UI_Connect>.ExistAndVisible));
		Assert.True(c.Run(() => c.Sent(14, 1).Length == 1 && !GData.mSODSocket.IsWaitServer));
		Msg[] logins = c.Sent(1, 1);
		Assert.Equal(2, logins.Length);
		Assert.Equal(logins[0].Payload, logins[1].Payload);
		Assert.True(c.Run(() => !UISingleton<UI_Connect>.ExistAndVisible));
		Assert.Equal(1, GData.mRoleAccuData.loginDays);
	});

	// Back from a pause during the opening story: the client logs in again with the stored account
	// and the story goes on.
	[Fact]
	public void Resume() => Client.Fresh(() =>
	{
		using var c = new Client();
		c.LogIn();
		Assert.True(c.Run(() => MonoSingleton<UI_AvgMode>.IsExist && MonoSingleton<UI_AvgMode>.Inst.IsPlaying && !UISingleton<UI_LoadingShort>.ExistAndVisible));
		c.Do("pause");
		c.Run(null, 1);
		c.Do("resume");
		Assert.True(c.Run(() => c.Sent(1, 1).Length == 2 && GData.mSODSocket.NowIsLogin));
		Assert.Equal(c.Sent(1, 1)[0].Payload, c.Sent(1, 1)[1].Payload);
		Assert.True(MonoSingleton<UI_AvgMode>.Inst.IsPlaying);
	});
}
