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

	// The server goes away while the client waits for the cross-day reply: the connection overlay,
	// a silent reconnect, the re-login with the stored account, and the pending 14/1 sent again.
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
	});
}
