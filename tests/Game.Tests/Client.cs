// The test harness: the client started as Player/Program.cs starts it, against the server stand-in.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using GameServer;
using UnityEngine;
using Xunit;

// The servers listen on the code's own ports, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

sealed class Client : IDisposable
{
	public static readonly string Root = Path.GetFullPath(Path.Combine(Here(), "..", ".."));
	public readonly Server Server;
	public readonly string Data;

	static string Here([CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }

	// script: a file under tests/Game.Tests, else the server's default; serverRoot: a checkout
	// whose stubs/GameServer/data_tw and Assets/StreamingAssets the data server serves.
	public Client(string script = null, string serverRoot = null)
	{
		Data = Directory.CreateTempSubdirectory("game-tests-").FullName;
		Application.persistentDataPath = Data;
		Application.streamingAssetsPath = Path.Combine(Root, "Assets", "StreamingAssets");
		PlayerLoop.clockFactor = 4;
		Server = new Server(serverRoot ?? Root, script == null ? Path.Combine(Root, "stubs", "GameServer", "script.txt") : Path.Combine(Here(), script));
		Server.Start();
		Program.BuildScene();
	}

	public bool Run(Func<bool> until, double maxSeconds = 30) { return PlayerLoop.Run(until, maxSeconds); }

	public string Do(string command) { return Program.RunCommand(command); }

	// Runs frames until a label on the screen shows the common string id (GFunction.GetCommStr).
	public bool Shows(int id)
	{
		return Run(() => GFunction.GetCommStr(id) is string text && text != "" && Do("dump UI Root (2D)").Contains(text));
	}

	// Runs frames until a coroutine of the client's own ends.
	public static bool Wait(IEnumerator routine, double maxSeconds = 30)
	{
		CoroutineManager.CoroutineEx c = CoroutineManager.StartCoroutineEx(routine);
		bool ended = PlayerLoop.Run(() => !c.IsRunning, maxSeconds);
		Assert.Null(c.error);
		return ended;
	}

	// What the client sent on the game socket.
	public Msg[] Sent(int main, int sub) { return Server.Received.Where(m => m.Port == Server.GamePort && m.Main == main && m.Sub == sub).ToArray(); }

	public void Dispose()
	{
		Server.Dispose();
		PlayerLoop.Reset();
	}

	// Runs a test body as a fresh process would: the client, the engine and the server loaded anew,
	// so no static state (GData, the singletons, the loop) carries over from another test.
	public static void Fresh(Action body)
	{
		var context = new Isolated();
		using (context.EnterContextualReflection())
		{
			MethodInfo m = body.Method;
			Type type = context.LoadFromAssemblyPath(m.DeclaringType.Assembly.Location).GetType(m.DeclaringType.FullName);
			object target = m.IsStatic ? null : RuntimeHelpers.GetUninitializedObject(type);
			try
			{
				type.GetMethod(m.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
		context.Unload();
	}

	class Isolated : AssemblyLoadContext
	{
		static readonly string[] Own = { "Game", "Game.Tests", "Player", "GameServer", "UnityEngine", "NGUI", "DOTween", "Live2D", "Plugins" };

		public Isolated() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return Own.Contains(name.Name) && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
		}
	}
}
