// The test harness: the client started as Player/Program.cs starts it, against the server stand-in.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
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

	// script: a file under tests/Game.Tests, else the server's default; serverFiles: the data
	// server's files, else its own (stubs/GameServer/data_tw); scene: the scene that Player builds.
	public Client(string script = null, string serverFiles = null, string scene = "Main")
	{
		Data = Directory.CreateTempSubdirectory("game-tests-").FullName;
		Application.persistentDataPath = Data;
		Application.streamingAssetsPath = Path.Combine(Root, "Assets", "StreamingAssets");
		PlayerLoop.clockFactor = 4;
		Server = new Server(serverFiles == null ? Root : Path.GetFullPath(Path.Combine(serverFiles, "..", "..", "..")), script == null ? Path.Combine(Root, "stubs", "GameServer", "script.txt") : Path.Combine(Here(), script));
		Server.Start();
		Program.BuildScene(scene);
	}

	// A login 1/1 as the client's own reader reads it: version, account, password.
	public static (int, string, string) Login(byte[] payload)
	{
		var p = new PacketData();
		p.PushBytes(payload);
		return (p.Get<int>(), p.Get<string>(), p.Get<string>());
	}

	public static string Md5(string text) { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))); }

	// A copy of the data server's files, to change for a test; the shipped data stays shared.
	public static string ServerFiles()
	{
		string root = Directory.CreateTempSubdirectory("game-tests-").FullName;
		string from = Path.Combine(Root, "stubs", "GameServer", "data_tw"), to = Path.Combine(root, "stubs", "GameServer", "data_tw");
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		Directory.CreateDirectory(Path.Combine(root, "Assets"));
		Directory.CreateSymbolicLink(Path.Combine(root, "Assets", "StreamingAssets"), Path.Combine(Root, "Assets", "StreamingAssets"));
		return to;
	}

	public bool Run(Func<bool> until, double maxSeconds = 60) { return PlayerLoop.Run(until, maxSeconds); }

	public string Do(string command) { return Program.RunCommand(command); }

	// Clicks the object once it is there and takes touches (a box's buttons wait for its tween).
	public void Tap(string path)
	{
		Assert.True(Run(() => UICamera.IsTouchable(UnityEngine.GameObject.Find(path))), path);
		Do("click " + path);
	}

	// Runs frames until the title screen shows its start button.
	public bool TitleShown()
	{
		return Run(() => UISingleton<UI_Login>.ExistAndVisible && Do("dump UI Root (2D)").Contains("GameObj_StartBtn"));
	}

	public void ClickStart() { Do("click UI Root (2D)/Camera/UI_Login/UI_Login/Logo_Game/GameObj_StartBtn"); }

	// Title screen, start, and the server's 2/1 handled.
	public void LogIn()
	{
		Assert.True(TitleShown());
		ClickStart();
		Assert.True(Run(() => GData.mIsLoginServer));
	}

	// The reply script of a returning player.
	public const string Returning = "../../stubs/GameServer/returning.txt";

	// A returning player from the start to the home screen with its requests answered: the title's account-inherit
	// button signs in through the SDK stand-in, and the start button logs in as that account (player@6333).
	public void ToHome()
	{
		Assert.True(TitleShown());
		Do("click UI Root (2D)/Camera/UI_Login/UI_Login/Logo_Game/GameObj_Ingerit");
		Assert.True(Run(() => GPlayerPrefs.AccountName == "player@6333"));
		ClickStart();
		Assert.True(Run(() => UISingleton<UI_Home>.ExistAndVisible && Sent(14, 7).Length > 0 && !GData.mSODSocket.IsWaitServer && !QuickLoadingEff.NowIsLoading, 120));
	}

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

	// An object's hierarchy path, as `click` and `Tap` take it.
	public static string HierarchyPath(UnityEngine.Transform t) => t.parent == null ? t.name : HierarchyPath(t.parent) + "/" + t.name;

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
