// Stand-in for the game server, the MFC server and the HTTP data server: all on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	/// <summary>One message as it crossed a socket: the port it came in on, its kinds and payload.</summary>
	public record Msg(int Port, byte Main, byte Sub, byte[] Payload);

	public class Server : IDisposable
	{
		public const int HttpPort = 5180, GamePort = 5172, MfcPort = 5173;
		const byte Mask = 0x73;

		readonly string root;
		readonly Script script;
		readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
		readonly Dictionary<TcpClient, string> loggedIn = new Dictionary<TcpClient, string>();
		readonly Dictionary<string, uint> joined = new Dictionary<string, uint>();   // an account joined to another's player (2/9)
		readonly List<TcpListener> listeners = new List<TcpListener>();
		readonly List<(int port, TcpClient client)> clients = new List<(int, TcpClient)>();
		HttpListener http;
		volatile bool running;

		/// <summary>Every message the clients sent, in order.</summary>
		public readonly ConcurrentQueue<Msg> Received = new ConcurrentQueue<Msg>();

		public Server(string root, string scriptPath)
		{
			this.root = root;
			script = Script.Load(scriptPath);
			foreach (var (name, password) in script.Accounts)
				accounts[name] = password;
		}

		public static string FindRoot()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
				if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
					return dir.FullName;
			return Directory.GetCurrentDirectory();
		}

		public void Start()
		{
			running = true;
			http = new HttpListener();
			http.Prefixes.Add($"http://127.0.0.1:{HttpPort}/");
			http.Start();
			new Thread(ServeHttp) { IsBackground = true }.Start();
			foreach (int port in new[] { GamePort, MfcPort })
			{
				var listener = new TcpListener(IPAddress.Loopback, port);
				listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				listener.Start();
				listeners.Add(listener);
				new Thread(() => Accept(listener, port)) { IsBackground = true }.Start();
			}
		}

		public void Dispose()
		{
			running = false;
			try { http?.Close(); } catch (Exception) { }
			foreach (var listener in listeners)
				listener.Stop();
			DropClients();
		}

		/// <summary>Closes every open connection, as a server that goes away does.</summary>
		public void DropClients()
		{
			lock (clients)
			{
				foreach (var (_, client) in clients)
					client.Close();
				clients.Clear();
			}
		}

		/// <summary>Sends one message to every client connected on the port.</summary>
		public void Push(int port, byte main, byte sub, byte[] payload)
		{
			lock (clients)
				foreach (var (p, client) in clients.ToArray())
					if (p == port)
						Send(client, main, sub, payload);
		}

		// ---- HTTP data server ----

		void ServeHttp()
		{
			while (running)
			{
				HttpListenerContext context;
				try { context = http.GetContext(); }
				catch (Exception) { return; }
				try
				{
					byte[] body = FindFile(context.Request.Url.AbsolutePath);
					context.Response.StatusCode = body == null ? 404 : 200;
					if (body != null)
						context.Response.OutputStream.Write(body, 0, body.Length);
				}
				catch (Exception e) { Console.Error.WriteLine("http: " + e.Message); }
				finally { context.Response.Close(); }
			}
		}

		/// <summary>Resources/data_tw/FILE: the server's own files first, then the client's shipped data.</summary>
		byte[] FindFile(string urlPath)
		{
			const string prefix = "/Resources/data_tw/";
			if (!urlPath.StartsWith(prefix))
				return null;
			string file = Uri.UnescapeDataString(urlPath.Substring(prefix.Length));
			if (file.Contains(".."))
				return null;
			foreach (string dir in new[] { Path.Combine(root, "stubs", "GameServer", "data_tw"), Path.Combine(root, "Assets", "StreamingAssets") })
			{
				string path = Path.Combine(dir, file);
				if (File.Exists(path))
					return File.ReadAllBytes(path);
				if (Directory.Exists(path))
					return Zip(path);
			}
			return null;
		}

		static byte[] Zip(string dir)
		{
			var stream = new MemoryStream();
			using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
				foreach (string file in Directory.GetFiles(dir))
					zip.CreateEntryFromFile(file, Path.GetFileName(file));
			return stream.ToArray();
		}

		// ---- game and MFC servers ----

		void Accept(TcpListener listener, int port)
		{
			while (running)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				lock (clients)
					clients.Add((port, client));
				new Thread(() => Serve(client, port)) { IsBackground = true }.Start();
			}
		}

		void Serve(TcpClient client, int port)
		{
			try
			{
				Send(client, 1, 1, new byte[0]);
				var stream = client.GetStream();
				var head = new byte[4];
				while (running && ReadAll(stream, head))
				{
					Unmask(head);
					if (head[0] != 0xDD || head[1] != 0x90)
						break;
					int length = head[2] | head[3] << 8;
					var rest = new byte[length - 4];
					if (!ReadAll(stream, rest))
						break;
					Unmask(rest);
					var msg = new Msg(port, rest[0], rest[1], rest.Skip(2).ToArray());
					Received.Enqueue(msg);
					Answer(client, msg);
				}
			}
			catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
			lock (clients)
				clients.RemoveAll(c => c.client == client);
			client.Close();
		}

		void Answer(TcpClient client, Msg msg)
		{
			bool mfc = msg.Port == MfcPort;
			if (msg.Main == 1 && msg.Sub == 9)
			{
				Send(client, 1, 9, msg.Payload);
				return;
			}
			if (msg.Main == 1 && msg.Sub == 1)
			{
				if (mfc)
					Send(client, 1, 0, new byte[] { 1 });
				else
					Login(client, msg.Payload);
				return;
			}
			// 7/1 [7, ...]: the tutorial's last flag (UI_NoviceTeaching.Step203_013); the account is
			// past the tutorial from then on.
			if (!mfc && msg.Main == 7 && msg.Sub == 1 && msg.Payload.Length > 0 && msg.Payload[0] == 7)
				lock (accounts)
					if (loggedIn.TryGetValue(client, out string name))
						script.Home.Add(name);
			// 2/9 [str account, str password]: the account join; the signed-in account logs in to the
			// same player from then on.
			if (!mfc && msg.Main == 2 && msg.Sub == 9)
				lock (accounts)
					if (loggedIn.TryGetValue(client, out string name))
					{
						var reader = new BinaryReader(new MemoryStream(msg.Payload));
						string account = ReadString(reader);
						accounts[account] = ReadString(reader);
						joined[account] = PlayerID(name);
					}
			foreach (var reply in script.RepliesTo(mfc, msg.Main, msg.Sub, msg.Payload))
				Send(client, reply.Main, reply.Sub, reply.Payload);
		}

		/// <summary>1/1 [i32 version, str account, str password, u8 kind]: a new name registers, a known one must match.</summary>
		void Login(TcpClient client, byte[] payload)
		{
			var reader = new BinaryReader(new MemoryStream(payload));
			reader.ReadInt32();
			string account = ReadString(reader), password = ReadString(reader);
			uint playerID;
			lock (accounts)
			{
				if (accounts.TryGetValue(account, out string known) && known != password)
				{
					Send(client, 1, 0, new byte[] { 0, 1 });
					return;
				}
				accounts[account] = password;
				loggedIn[client] = account;
				playerID = PlayerID(account);
			}
			var ok = new Script.Writer();
			ok.U8(1); ok.U32(playerID); ok.U16(1); ok.U16(1); ok.U16(1); ok.Str(account); ok.Str(password); ok.U8(0);
			Send(client, 1, 0, ok.ToArray());
			foreach (var push in script.LoginPushes)
				Send(client, push.Main, push.Sub, push.Payload);
			if (!script.Home.Contains(account))
				Send(client, 2, 1, new byte[0]);
		}

		uint PlayerID(string account)
		{
			return joined.TryGetValue(account, out uint id) ? id : (uint)(1000 + accounts.Keys.ToList().IndexOf(account));
		}

		static string ReadString(BinaryReader reader)
		{
			int count = reader.ReadUInt16();
			return Encoding.Unicode.GetString(reader.ReadBytes(count * 2));
		}

		static void Send(TcpClient client, byte main, byte sub, byte[] payload)
		{
			var frame = new byte[6 + payload.Length];
			frame[0] = 0xDD; frame[1] = 0x90;
			frame[2] = (byte)frame.Length; frame[3] = (byte)(frame.Length >> 8);
			frame[4] = main; frame[5] = sub;
			payload.CopyTo(frame, 6);
			Unmask(frame);
			try
			{
				lock (client)
					client.GetStream().Write(frame, 0, frame.Length);
			}
			catch (Exception e) when (e is IOException || e is InvalidOperationException || e is ObjectDisposedException) { }
		}

		static void Unmask(byte[] bytes)
		{
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] ^= Mask;
		}

		static bool ReadAll(NetworkStream stream, byte[] buffer)
		{
			for (int read = 0; read < buffer.Length;)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n <= 0)
					return false;
				read += n;
			}
			return true;
		}
	}
}
