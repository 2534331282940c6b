// Tests of the rules the start rests on: frames, payloads, tables, file lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using GameServer;
using UnityEngine;
using Xunit;

public class RuleTests
{
	// S->C 1/1 and 1/9 echoing 0x01020304 as they are on the wire (start-and-network.md 10.2), and 1/9 echoing 5.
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
		Assert.True(c.Run(() => listener.Pending()));
		using TcpClient server = listener.AcceptTcpClient();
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
		PlayerLoop.Run(() => client.Available >= count, 10);
		var bytes = new byte[client.Available];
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

	// A table (jobs.md 4.2) found through a resource map (XOR 134 + JSON) in a downloaded bundle:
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
		string Md5(string name) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(name)));
		File.AppendAllText(Path.Combine(remote, "FileListData.txt"),
			$"sound/bgm/bgm100.pkg,2,{Md5(names[0])}\nsound/bgm/bgm110.pkg,3,{Md5(names[1])}\nsound/bgm/bgm048.pkg,1,\n" +
			$"boot/fat_fullresize.pkg,1,{Md5("other")}\nboot/fth_fullresize.pkg,x,\nboot/pitayabg_model.pkg,1,\nboot/pitayabg_model.pkg,2,\n");

		using var c = new Client(serverFiles: remote);
		File.WriteAllText(Path.Combine(c.Data, "FileListData.txt"), $"sound/bgm/bgm100.pkg,2,{Md5(names[0])}\nsound/bgm/bgm110.pkg,2,{Md5(names[1])}\n");
		Assert.True(c.Shows(306));
		Assert.Equal(new[] { false, true, true, false, false, true }, names.Select(n => File.Exists(Path.Combine(c.Data, n))));
		Assert.Equal(names[1], File.ReadAllText(Path.Combine(c.Data, names[1])));
		string saved = File.ReadAllText(Path.Combine(c.Data, "FileListData.txt"));
		Assert.Contains("sound/bgm/bgm110.pkg,3,", saved);
		Assert.Contains("boot/pitayabg_model.pkg,2,", saved);
		Assert.DoesNotContain("fat_fullresize", saved);
	});
}
