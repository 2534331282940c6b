// Stand-in for the game server, the MFC server and the HTTP data server (see README.md).
// Start: dotnet run --project stubs/GameServer [-- SCRIPT]. It reads commands from standard input:
//   push M/S VALUES   sends a message to every game-server client (mfc push M/S ... for the MFC server)
//   drop              closes every connection, as a server that goes away does
using System;
using System.IO;

namespace GameServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			string root = Server.FindRoot();
			string script = args.Length > 0 ? args[0] : Path.Combine(root, "stubs", "GameServer", "script.txt");
			using var server = new Server(root, script);
			server.Start();
			Console.WriteLine($"data server http://127.0.0.1:{Server.HttpPort}/, game server {Server.GamePort}, MFC server {Server.MfcPort}");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line == "drop")
					server.DropClients();
				else if (line.StartsWith("push ") || line.StartsWith("mfc push "))
				{
					bool mfc = line.StartsWith("mfc ");
					var rule = Script.ParseMessage(line.Substring(mfc ? 9 : 5));
					server.Push(mfc ? Server.MfcPort : Server.GamePort, rule.Main, rule.Sub, rule.Payload);
				}
			}
			// Without standard input (started in the background) it serves until it is stopped.
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			return 0;
		}
	}
}
