// The start: plays the Unity player's part (see README.md).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

public class Program
{
	static readonly ConcurrentQueue<string> s_Commands = new ConcurrentQueue<string>();
	static Camera s_Camera;

	static int Main(string[] args)
	{
		// persistentDataPath keeps Application's own per-user folder.
		Application.streamingAssetsPath = Path.Combine(FindCheckout(), "Assets", "StreamingAssets");
		BuildScene(args.Length > 0 ? args[0] : "Main");
		new Thread(ReadCommands) { IsBackground = true }.Start();
		PlayerLoop.Run(RunCommands);
		return 0;
	}

	// A scene: the NGUI root with its camera, and the scene's own object (Main for the start scene;
	// BattleScene, FatalSkillEditorScene, Live2DSensorEditScene, ChatEditorScene or ParticleViewer).
	public static void BuildScene(string scene = "Main")
	{
		GameObject uiRoot = new GameObject("UI Root (2D)");
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = uiRoot.transform;
		s_Camera = camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		// The Live2D camera that screens show characters through (Com_L2DCamera.mInst).
		Type l2dCamera = Type.GetType("Com_L2DCamera, Game");
		if (l2dCamera != null)
		{
			GameObject l2d = new GameObject("L2DCamera");
			l2d.AddComponent<Camera>();
			l2d.AddComponent(l2dCamera);
		}
		// The start scene's sign-in and billing SDK object (Main.PluginInit finds it by name), and the SDK's Java side.
		if (scene == "Main")
		{
			new GameObject("E758SDKController").AddComponent<E758SDKController>();
			AndroidJavaClass.Register(E758.MewUnityToAndroid.ClassName, new E758.MewUnityToAndroid());
			// The scene's main camera, which the team set-up finds under its hidden name (UI_ExploreSetting.OnLoadComplete).
			new GameObject(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22056)).AddComponent<Camera>();
			// The NGUI root that the invite page sizes its web view by (UI_Invite.OnLoadComplete finds it by name).
			new GameObject("UI Root").AddComponent<UIRoot>();
			// The background root's camera, which the team edit takes for its drags (UI_BattleSetting.OnLoadComplete).
			new GameObject("CameraShot").AddComponent<Camera>().transform.parent = new GameObject("UI_Background").transform;
		}
		// The scene's object: the class of the scene's name.
		Type main = Type.GetType(scene + ", Game");
		if (main == null) { Console.Error.WriteLine("missing type " + scene); return; }
		GameObject root = new GameObject(scene);
		// The objects that the scene's code looks up under its own object or by path.
		if (scene == "ChatEditorScene")
		{
			new GameObject("Live2DCamera").AddComponent<Camera>().transform.parent = root.transform;
			new GameObject("Live2DRoot").transform.parent = root.transform;
			GameObject talk = new GameObject("TalkPanel");
			talk.transform.parent = root.transform;
			talk.AddComponent<UISprite>();
			new GameObject("TextName").AddComponent<UILabel>().transform.parent = talk.transform;
			new GameObject("TextTalkB").AddComponent<UILabel>().transform.parent = talk.transform;
			// The scene's control: typing a character id shows that character (ChatEditorScene.SetChar).
			UIInput charId = new GameObject("CharID").AddComponent<UIInput>();
			charId.transform.parent = root.transform;
			charId.onChange.Add(new EventDelegate(() => ChatEditorScene.Inst.SetChar(int.Parse(charId.value))));
		}
		else if (scene == "FatalSkillEditorScene")
		{
			new GameObject("Main Camera").AddComponent<Camera>();
			// The scene's control: typing a skill animation (an ESkillAnimation name) previews it on the
			// primary character with that character's skill data (UI_FatalSkillEdit.PlayReview, whose
			// index is the animation's place in ESkillAnimation, as SetCharSkillDataForPreview numbers them).
			UIInput skill = new GameObject("Skill").AddComponent<UIInput>();
			skill.transform.parent = root.transform;
			skill.onChange.Add(new EventDelegate(() =>
			{
				ESkillAnimation type = Enum.Parse<ESkillAnimation>(skill.value);
				MecanimController caster = FatalSkillEditorScene.mMecaCtrlDic[(byte)FatalSkillEditorScene.mInst.primaryChar];
				TCharSkillData data = GFunction.GetCharSkillDataById(GFunction.GetBattleCharData(caster.CharID).actionID);
				MonoSingleton<UI_FatalSkillEdit>.Inst.PlayReview(data, Array.IndexOf(Enum.GetValues<ESkillAnimation>(), type), type, false);
			}));
		}
		else if (scene == "ParticleViewer")
		{
			Transform t = null;
			foreach (string name in "MainUI/Root/AspectRoot/Root2D/2DCamera/EffPos".Split('/'))
			{
				Transform child = new GameObject(name).transform;
				child.parent = t;
				t = child;
			}
		}
		root.AddComponent(main);
	}

	// The checkout holds Game.sln; look up from the working folder, then from the program's folder.
	static string FindCheckout()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
		return Directory.GetCurrentDirectory();
	}

	static void ReadCommands()
	{
		string line;
		while ((line = Console.In.ReadLine()) != null) s_Commands.Enqueue(line);
	}

	// Between frames: the typed commands.
	static bool RunCommands()
	{
		while (s_Commands.TryDequeue(out string line))
		{
			try
			{
				Console.Out.Write(RunCommand(line.Trim()));
				Console.Out.Flush();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}
		return false;
	}

	// One command; returns what it prints (the dump), errors go to standard error.
	public static string RunCommand(string line)
	{
		string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return "";
		string arg = parts.Length > 1 ? parts[1] : null;
		switch (parts[0])
		{
			case "click":
				GameObject target = Find(arg);
				if (target != null && !UICamera.Click(target)) Console.Error.WriteLine("not touchable: " + arg);
				break;
			case "type":
				// The path is the shortest leading part of the words that names an input (the scene also holds "UI Root"); the rest is the text.
				GameObject input;
				int i = arg.IndexOf(' ');
				while ((input = Resolve(i < 0 ? arg : arg.Substring(0, i)))?.GetComponent<UIInput>() == null && i >= 0) i = arg.IndexOf(' ', i + 1);
				if (input?.GetComponent<UIInput>() == null) Console.Error.WriteLine("no active input in: " + arg);
				else input.GetComponent<UIInput>().value = i < 0 ? "" : arg.Substring(i + 1);
				break;
			case "mouse":
				// A mouse tap at a screen point "X Y" (pixels from the bottom left).
				string[] xy = arg.Split(' ');
				PlayerLoop.Tap(new Vector2(Number(xy[0]), Number(xy[1])));
				break;
			case "key":
				if (arg == "escape") PlayerLoop.PressKey(KeyCode.Escape);
				break;
			case "dump":
				StringBuilder sb = new StringBuilder();
				if (arg != null)
				{
					GameObject go = Find(arg);
					if (go != null) Dump(go.transform, 0, sb);
				}
				else
					foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
						if (t.parent == null) Dump(t, 0, sb);
				return sb.ToString();
			case "touch":
				// A tap on the screen at pixel X Y (from the bottom left), as a finger gives it; a third
				// number holds the finger down that many seconds.
				xy = arg.Split(' ');   // declared by the mouse's case
				PlayerLoop.Touch(new Vector2(Number(xy[0]), Number(xy[1])), xy.Length > 2 ? Number(xy[2]) : 0f);
				break;
			case "gui":
				// A button of an OnGUI panel (the editor scenes), pressed in the next GUI pass; "TEXT[N]" is the Nth (from 0) with that text.
				Match nth = Regex.Match(arg, @"^(.*)\[(\d+)\]$");
				GUILayout.pressed = nth.Success ? nth.Groups[1].Value : arg;
				GUILayout.pressedIndex = nth.Success ? int.Parse(nth.Groups[2].Value) : 0;
				break;
			case "guitype":
				// "N TEXT": TEXT typed into the Nth text field (from 0) of the OnGUI panel in the next GUI pass.
				string[] field = arg.Split(' ', 2);
				GUILayout.typed[int.Parse(field[0])] = field.Length > 1 ? field[1] : "";
				break;
			case "drag":
				// "PATH DX DY [SECONDS]": a finger down on PATH, moved by DX DY pixels over the seconds (0.2 by default)
				// and lifted; "PATH TOPATH [SECONDS]": lifted over TOPATH.
				string[] w = arg.Split(' ');
				int n = 0;
				while (n < Math.Min(3, w.Length - 1) && float.TryParse(w[w.Length - 1 - n], NumberStyles.Float, CultureInfo.InvariantCulture, out _)) n++;
				float seconds = n == 1 || n == 3 ? Number(w[w.Length - 1]) : 0.2f;
				GameObject from = null, to = null;
				Vector2 move = Vector2.zero;
				if (n >= 2)
				{
					from = Find(string.Join(" ", w, 0, w.Length - n));
					move = new Vector2(Number(w[w.Length - n]), Number(w[w.Length - n + 1]));
				}
				else
					for (int k = 1; k < w.Length - n && to == null; k++)
						if ((from = Resolve(string.Join(" ", w, 0, k))) != null) to = Resolve(string.Join(" ", w, k, w.Length - n - k));
				if (from == null || n < 2 && to == null) Console.Error.WriteLine("no active objects in: " + arg);
				else Gesture(from, to == null ? ScreenPoint(from) + move : ScreenPoint(to), seconds);
				break;
			case "hold":
				// "PATH SECONDS": a finger held still on PATH that long, then lifted.
				i = arg.LastIndexOf(' ');
				target = Find(arg.Substring(0, i));
				if (target != null) Gesture(target, ScreenPoint(target), Number(arg.Substring(i + 1)));
				break;
			case "pause":
				PlayerLoop.Pause(true);
				break;
			case "resume":
				PlayerLoop.Pause(false);
				break;
			case "quit":
				PlayerLoop.Quit();
				break;
			default:
				Console.Error.WriteLine("unknown command: " + line);
				break;
		}
		return "";
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Where an object is on the screen, through the NGUI camera.
	static Vector2 ScreenPoint(GameObject go)
	{
		return s_Camera.WorldToScreenPoint(go.transform.position);
	}

	// A finger down on go (NGUI's press at its screen point), moved to the screen point end in steps over
	// the seconds (NGUI's drag), and lifted there (its release); the frames run meanwhile.
	static void Gesture(GameObject go, Vector2 end, float seconds)
	{
		Vector2 start = ScreenPoint(go), at = start;
		PlayerLoop.Point(start);
		if (!UICamera.Press(go)) { Console.Error.WriteLine("not touchable: " + go.name); return; }
		int steps = end == start ? 1 : Math.Max(1, (int)(seconds * 30));
		for (int k = 1; k <= steps; k++)
		{
			PlayerLoop.Run(null, seconds / steps);
			Vector2 next = start + (end - start) * ((float)k / steps);
			PlayerLoop.Point(next);
			if (next != at) UICamera.Drag(next - at);
			at = next;
		}
		UICamera.Release();
	}

	static GameObject Find(string path)
	{
		GameObject go = path == null ? null : Resolve(path);
		if (go == null) Console.Error.WriteLine("no active object " + path);
		return go;
	}

	// The active object at a path from a root of the scene; unlike GameObject.Find, it makes nothing on demand.
	// In a path, "\/" is a "/" of a name, and "NAME[N]" the Nth active child of that name (from 0).
	static GameObject Resolve(string path)
	{
		string[] names = Regex.Split(path.Trim('/'), @"(?<!\\)/");
		foreach (Transform root in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if (root.parent != null || root.name != names[0]) continue;
			Transform t = root;
			for (int i = 1; i < names.Length && t != null; i++)
			{
				Match nth = Regex.Match(names[i], @"^(.*)\[(\d+)\]$");
				string name = (nth.Success ? nth.Groups[1].Value : names[i]).Replace("\\/", "/");
				int skip = nth.Success ? int.Parse(nth.Groups[2].Value) : 0;
				Transform next = null;
				foreach (Transform child in t)
					if (next == null && child.name == name && child.gameObject.activeSelf && skip-- == 0) next = child;
				t = next;
			}
			if (t != null) return t.gameObject;
		}
		return null;
	}

	// The active hierarchy: each widget with its enabled state, each label with its text.
	static void Dump(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(t.name);
		foreach (UIWidget w in t.GetComponents<UIWidget>())
		{
			sb.Append(" [").Append(w.GetType().Name);
			if (!w.enabled) sb.Append(" disabled");
			if (w is UILabel label) sb.Append(" \"").Append(label.text).Append('"');
			sb.Append(']');
		}
		sb.Append('\n');
		foreach (Transform child in t)
			if (child.gameObject.activeSelf) Dump(child, depth + 1, sb);
	}
}
