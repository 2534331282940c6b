// Tests of the rules, branches and error paths the start rests on.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GameServer;
using UnityEngine;
using Xunit;

public class RuleTests
{
	// S->C 1/1 and 1/9 echoing 0x01020304 as they are on the wire, and 1/9 echoing 5.
	static readonly byte[] Hello = { 0xAE, 0xE3, 0x75, 0x73, 0x72, 0x72 };
	static readonly byte[] Echo = { 0xAE, 0xE3, 0x79, 0x73, 0x72, 0x7A, 0x77, 0x70, 0x71, 0x72 };
	static readonly byte[] Echo5 = { 0xAE, 0xE3, 0x79, 0x73, 0x72, 0x7A, 0x76, 0x73, 0x73, 0x73 };

	// The game socket, at the title screen, connected to a raw server: it unmasks what it reads,
	// takes a frame only when it is whole, drops its whole buffer on a wrong marker, splits several
	// frames out of one read, and masks what it sends.
	[Fact]
	public void SocketFrames() => Client.Fresh(() =>
	{
		using var c = new Client();
		Assert.True(c.Run(() => UISingleton<UI_Login>.ExistAndVisible));
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		GData.mSODSocket.SocketConnect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
		using TcpClient server = Accept(c, listener);
		NetworkStream stream = server.GetStream();
		stream.Write(Hello);
		Assert.True(c.Run(() => !GData.mSODSocket.IsWaitServer));

		stream.Write(Echo, 0, 7);
		c.Run(null, 0.5);
		Assert.Equal(0, server.Available);
		stream.Write(Echo, 7, 3);
		Assert.Equal(Echo, Read(server, 10));

		stream.Write(new byte[] { 0x73, 0x73 }.Concat(Echo).ToArray());
		c.Run(null, 0.5);
		Assert.Equal(0, server.Available);

		stream.Write(Echo.Concat(Echo5).ToArray());
		Assert.Equal(Echo.Concat(Echo5), Read(server, 20));
		listener.Stop();
	});

	static byte[] Read(TcpClient client, int count)
	{
		Assert.True(PlayerLoop.Run(() => client.Available >= count, 10));
		var bytes = new byte[count];
		client.GetStream().ReadExactly(bytes);
		return bytes;
	}

	// Payload fields (10.3): declaration order, little-endian, arrays sized by PJS without a prefix,
	// strings UTF-16 or UTF-8 by flag; a string or a value that runs past the end reads as empty.
	[Fact]
	public void PayloadReads()
	{
		var p = new PacketData();
		p.PushBytes(new byte[] { 7, 1, 0, 0, 0, 2, 0, 0, 0, 2, 0, 0x41, 0, 0x42, 0, 3, 0, 0xE4, 0xB8, 0xAD, 5, 0, 0x41 });
		TMissionCondition condition = p.Get(new TMissionCondition(true));
		Assert.Equal(7, condition.kind);
		Assert.Equal(new uint[] { 1, 2 }, condition.Pras);
		Assert.Equal("AB", p.Get<string>());
		Assert.Equal("中", p.Get<string>(true));
		Assert.Equal("", p.Get<string>());
		Assert.Equal(22, p.Index);
		Assert.Equal(0u, p.Get<uint>());
		Assert.True(p.IsGetError);
		Assert.Equal(22, p.Index);
	}

	// A table found through a resource map (XOR 134 + JSON) in a downloaded bundle:
	// one count-prefixed section per dictionary, keyed by the first field, the first record wins.
	[Fact]
	public void TableLoad() => Client.Fresh(() =>
	{
		using var c = new Client();
		Assert.True(c.Run(() => UISingleton<UI_Login>.ExistAndVisible));
		string data = c.Data;
		byte[] map = Encoding.UTF8.GetBytes("{\"TestTable\":{\"AstbdlName\":\"testtable\",\"FolderPath\":\"test\"}}");
		File.WriteAllBytes(Path.Combine(data, "ResMagData.txt"), map.Select(b => (byte)(b ^ 134)).ToArray());
		var table = new Script.Writer();
		foreach (string v in new[] { "i32:3", "i32:1", "str8:one", "i32:1", "str8:uno", "i32:2", "str8:two", "i32:1", "i32:5", "str8:five" })
			table.Value(v);
		Directory.CreateDirectory(Path.Combine(data, "test"));
		using (var zip = ZipFile.Open(Path.Combine(data, "test", "testtable.pkg"), ZipArchiveMode.Create))
		using (Stream entry = zip.CreateEntry("TestTable.bytes").Open())
			entry.Write(table.ToArray());

		Assert.True(Client.Wait(MonoSingleton<RMS>.Inst.ReLoadRD()));
		var first = new Dictionary<int, TTextData>();
		var second = new Dictionary<int, TTextData>();
		Assert.True(Client.Wait(GData.LoadStructData("TestTable", true, first, second)));
		Assert.Equal(new[] { "one", "two" }, first.Values.Select(t => t.textStr));
		Assert.Equal(2, first[2].textID);
		Assert.Equal("five", second[5].textStr);
	});

	// The file lists (11.1) as the boot downloads the first files: an entry is fetched when the
	// local list lacks it or has it older; an unreadable version is skipped, a repeated path keeps
	// its newest version, the MD5 is checked on the inflated bytes (empty skips it) and a mismatch
	// stops the start with message 306; the local list records what was written.
	[Fact]
	public void FileLists() => Client.Fresh(() =>
	{
		string remote = Client.ServerFiles();
		string[] names = { "sound/bgm/bgm100.pkg", "sound/bgm/bgm110.pkg", "sound/bgm/bgm048.pkg", "boot/fat_fullresize.pkg", "boot/fth_fullresize.pkg", "boot/pitayabg_model.pkg" };
		foreach (string name in names)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(remote, name)));
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal))
				z.Write(Encoding.UTF8.GetBytes(name));
			File.WriteAllBytes(Path.Combine(remote, name), packed.ToArray());
		}
		File.AppendAllText(Path.Combine(remote, "FileListData.txt"),
			$"sound/bgm/bgm100.pkg,2,{Client.Md5(names[0])}\nsound/bgm/bgm110.pkg,3,{Client.Md5(names[1])}\nsound/bgm/bgm048.pkg,1,\n" +
			$"boot/fat_fullresize.pkg,1,{Client.Md5("other")}\nboot/fth_fullresize.pkg,x,\nboot/pitayabg_model.pkg,1,\nboot/pitayabg_model.pkg,2,\n");

		using var c = new Client(serverFiles: remote);
		File.WriteAllText(Path.Combine(c.Data, "FileListData.txt"), $"sound/bgm/bgm100.pkg,2,{Client.Md5(names[0])}\nsound/bgm/bgm110.pkg,2,{Client.Md5(names[1])}\n");
		Assert.True(c.Shows(306));
		Assert.Equal(new[] { false, true, true, false, false, true }, names.Select(n => File.Exists(Path.Combine(c.Data, n))));
		Assert.Equal(names[1], File.ReadAllText(Path.Combine(c.Data, names[1])));
		string saved = File.ReadAllText(Path.Combine(c.Data, "FileListData.txt"));
		Assert.Contains("sound/bgm/bgm110.pkg,3,", saved);
		Assert.Contains("boot/pitayabg_model.pkg,2,", saved);
		Assert.DoesNotContain("fat_fullresize", saved);
	});
	// The server list (11.1): the first row of an id wins, row 0 names the MFC server, an empty line
	// is skipped; a version the client does not know stops the start with message 109, before the
	// title screen.
	[Fact]
	public void ServerListAndVersion() => Client.Fresh(() =>
	{
		string files = Client.ServerFiles();
		File.WriteAllText(Path.Combine(files, "SERVER_LIST_FILE"), "#id,name,ip\n2,Other,127.0.0.9\n\n1,Local,127.0.0.1\n1,Again,127.0.0.8\n0,MFC,127.0.0.7\n");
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
		Assert.True(c.TitleShown());
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)").Contains("Back at noon.")));
		c.Run(null, 2);
		c.Do("click UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		c.Run(null, 5);
		int frames = Time.frameCount;
		c.Run(null, 1);
		Assert.Equal(frames, Time.frameCount);   // the app quit: no frame runs any more
	});

	// Login results other than success from a raw game server: 3 has the
	// login sent again, a new account under a new name; 2 stores the account it names and moves to
	// IP #1 of the saved server, where the client logs in again with the stored account.
	[Fact]
	public void LoginRetryAndRedirect() => Client.Fresh(() =>
	{
		using var c = new Client();
		Assert.True(c.TitleShown());
		c.Server.Dispose();
		var listener = new TcpListener(IPAddress.Loopback, Server.GamePort);
		listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
		listener.Start();
		c.ClickStart();
		using TcpClient first = Accept(c, listener);
		first.GetStream().Write(Hello);
		var (_, name, _) = Client.Login(ReadFrame(first, 1, 1));
		first.GetStream().Write(Frame(1, 0, 3));
		var (_, again, password) = Client.Login(ReadFrame(first, 1, 1));
		Assert.NotEqual(name, again);
		Assert.Equal(Client.Md5(again)[^6..], password);
		var redirect = new Script.Writer();
		foreach (string v in new[] { "u8:2", "u32:0", "u16:1", "str:87654321", "str:ABCDEF" })
			redirect.Value(v);
		first.GetStream().Write(Frame(1, 0, redirect.ToArray()));
		using TcpClient second = Accept(c, listener);
		second.GetStream().Write(Hello);
		Assert.Equal((20103, "87654321", "ABCDEF"), Client.Login(ReadFrame(second, 1, 1)));
		Assert.False(MonoSingleton<UI_Login>.IsExist);
		listener.Stop();
	});

	static TcpClient Accept(Client c, TcpListener listener)
	{
		Assert.True(c.Run(() => listener.Pending()));
		return listener.AcceptTcpClient();
	}

	static byte[] Frame(byte main, byte sub, params byte[] payload)
	{
		return new byte[] { 0xDD, 0x90, (byte)(6 + payload.Length), 0, main, sub }.Concat(payload).Select(b => (byte)(b ^ 0x73)).ToArray();
	}

	// The client's next frame, which must be main/sub: its payload.
	static byte[] ReadFrame(TcpClient client, byte main, byte sub)
	{
		byte[] head = Read(client, 6).Select(b => (byte)(b ^ 0x73)).ToArray();
		Assert.Equal(new byte[] { 0xDD, 0x90, main, sub }, new[] { head[0], head[1], head[4], head[5] });
		return Read(client, (head[2] | head[3] << 8) - 6).Select(b => (byte)(b ^ 0x73)).ToArray();
	}

	// A server that never answers the cross-day 14/1: the wait runs out, three silent reconnects
	// log in again and send it again, then the fourth time-out shows message 304, whose button
	// reconnects.
	[Fact]
	public void ServerSilent() => Client.Fresh(() =>
	{
		using var c = new Client("silent.txt");
		c.LogIn();
		c.Server.Push(Server.GamePort, 1, 11, new byte[0]);
		Assert.True(c.Shows(304));
		Assert.Equal(4, c.Sent(1, 1).Length);
		Assert.Equal(4, c.Sent(14, 1).Length);
		c.Run(null, 2);
		c.Do("click UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		Assert.True(c.Run(() => c.Sent(1, 1).Length == 5));
	});
}
