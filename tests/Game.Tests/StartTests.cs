// One test a job of the start (start-and-network.md 3-8), through the client as the program joins it.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GameServer;
using UnityEngine;
using Xunit;

public class StartTests
{
	const string StartButton = "click UI Root (2D)/Camera/UI_Login/UI_Login/Logo_Game/GameObj_StartBtn";

	static bool TitleShown(Client c)
	{
		return c.Run(() => UISingleton<UI_Login>.ExistAndVisible && c.Do("dump UI Root (2D)").Contains("GameObj_StartBtn"));
	}

	// Title screen, start, and the server's 2/1 handled.
	static void LogIn(Client c)
	{
		Assert.True(TitleShown(c));
		c.Do(StartButton);
		Assert.True(c.Run(() => GData.mIsLoginServer));
	}

	// Boot: the server list, the resource map, the string tables, then the title screen.
	[Fact]
	public void Boot() => Client.Fresh(() =>
	{
		using var c = new Client();
		Assert.True(TitleShown(c));
		Assert.Equal("127.0.0.1", GDefine.GAME_SERVER_IP);
		Assert.True(File.Exists(Path.Combine(c.Data, "ResMagData.txt")));
		Assert.NotEmpty(GFunction.GetCommStr(70007));
	});

	// The server list (11.1): the first row of an id wins, row 0 names the MFC server; a version the
	// client does not know stops the start with message 109, before the title screen.
	[Fact]
	public void ServerListAndVersion() => Client.Fresh(() =>
	{
		string files = Client.ServerFiles();
		File.WriteAllText(Path.Combine(files, "SERVER_LIST_FILE"), "#id,name,ip\n2,Other,127.0.0.9\n1,Local,127.0.0.1\n1,Again,127.0.0.8\n0,MFC,127.0.0.7\n");
		File.WriteAllText(Path.Combine(files, "version.txt"), "1.0.7309.19195");
		using var c = new Client(serverFiles: files);
		Assert.True(c.Shows(109));
		Assert.Equal("127.0.0.1", GDefine.GAME_SERVER_IP);
		Assert.Equal("127.0.0.7", GDefine.MFC_SERVER_IP);
		Assert.False(MonoSingleton<UI_Login>.IsExist);
	});

	// A maintenance text shows in a box whose one button quits, over the title screen.
	[Fact]
	public void Maintenance() => Client.Fresh(() =>
	{
		string files = Client.ServerFiles();
		File.WriteAllText(Path.Combine(files, "maintain.txt"), "Back at noon.");
		using var c = new Client(serverFiles: files);
		Assert.True(TitleShown(c));
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)").Contains("Back at noon.")));
		c.Run(null, 2);
		c.Do("click UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		c.Run(null, 5);
		int frames = Time.frameCount;
		c.Run(null, 1);
		Assert.Equal(frames, Time.frameCount);   // the app quit: no frame runs any more
	});

	// A new account: eight random digits with the MD5 tail as password, stored from the server's
	// 1/0; the game's 2/1 then downloads the light files, loads the tables and plays AVG 100.
	[Fact]
	public void NewAccountTutorial() => Client.Fresh(() =>
	{
		using var c = new Client();
		LogIn(c);
		var login = new PacketData();
		login.PushBytes(c.Sent(1, 1).Single().Payload);
		Assert.Equal(20103, login.Get<int>());
		string name = login.Get<string>();
		Assert.Matches("^[0-9]{8}$", name);
		Assert.Equal(Md5Tail(name), login.Get<string>());
		Assert.Equal(name, GPlayerPrefs.AccountName);
		Assert.True(c.Run(() => MonoSingleton<UI_AvgMode>.IsExist && MonoSingleton<UI_AvgMode>.Inst.IsPlaying));
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_AvgMode").Contains(GData.mTextDataDic[1001].textStr)));   // AVG 100's first line
		Assert.True(GData.mIsLoaded);
		Assert.True(File.Exists(Path.Combine(c.Data, "ui", "ui_avgmode.pkg")));
	});

	static string Md5Tail(string name)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(name)))[^6..];
	}

	// A saved account logs in with exactly the bytes of start-and-network.md 10.2; the server
	// knows it under another password: 1/0 [0, 1] shows message 70007 and nothing enters the game.
	[Fact]
	public void SavedAccountWrongPassword() => Client.Fresh(() =>
	{
		using var c = new Client("wrong-password.txt");
		GPlayerPrefs.AccountName = "12345678";
		GPlayerPrefs.Password = "3C07AD";
		Assert.True(TitleShown(c));
		c.Do(StartButton);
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
		LogIn(c);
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
		LogIn(c);
		Assert.True(c.Run(() => MonoSingleton<UI_AvgMode>.IsExist && MonoSingleton<UI_AvgMode>.Inst.IsPlaying && !UISingleton<UI_LoadingShort>.ExistAndVisible));
		c.Do("pause");
		c.Run(null, 1);
		c.Do("resume");
		Assert.True(c.Run(() => c.Sent(1, 1).Length == 2 && GData.mSODSocket.NowIsLogin));
		Assert.Equal(c.Sent(1, 1)[0].Payload, c.Sent(1, 1)[1].Payload);
		Assert.True(MonoSingleton<UI_AvgMode>.Inst.IsPlaying);
	});
}
