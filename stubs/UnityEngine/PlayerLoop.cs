// Stand-in for the Unity player loop: runs the frames (Start, Update, coroutines, LateUpdate, end of frame, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyCode> s_Pressed = new List<KeyCode>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static readonly Stopwatch s_Watch = Stopwatch.StartNew();
		static double s_ClockBase, s_WatchBase, s_LastFrameClock, s_ClockFactor = 1;
		static bool s_Quit, s_Paused;

		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		// Game clock seconds per real second: tests run faster than real time.
		public static double clockFactor
		{
			get { return s_ClockFactor; }
			set
			{
				s_ClockBase = Clock();
				s_WatchBase = s_Watch.Elapsed.TotalSeconds;
				s_ClockFactor = value;
			}
		}

		internal static double Clock() { return s_ClockBase + (s_Watch.Elapsed.TotalSeconds - s_WatchBase) * s_ClockFactor; }

		public static void Quit() { s_Quit = true; }

		// The host presses a key: Input.GetKeyDown returns true for it during the next frame.
		public static void PressKey(KeyCode key)
		{
			lock (s_Pressed) s_Pressed.Add(key);
		}

		// The host taps the mouse at a screen point: pressed during the next frame, released the frame after.
		public static void Tap(Vector2 screenPoint)
		{
			lock (s_Pressed) s_Tap = screenPoint;
		}

		static Vector2? s_Tap;

		// The host's finger is at a screen point, held on an NGUI object (Player's drag and hold):
		// Input.mousePosition reads it from now on, as Unity's follows the first touch.
		public static void Point(Vector2 screenPoint)
		{
			Input.s_MousePosition = screenPoint;
		}

		static readonly Queue<(Vector2, float)> s_Touches = new Queue<(Vector2, float)>();
		static float s_Hold;   // game seconds that the finger down stays

		// The host taps the screen at a point (pixels from the bottom left): one finger touches down
		// there in the next frame (TouchPhase.Began), stays still for the seconds given (Stationary),
		// and lifts in the frame after (Ended).
		public static void Touch(Vector2 position, float seconds = 0f)
		{
			lock (s_Touches) s_Touches.Enqueue((position, seconds));
		}

		static int FrameRate()
		{
			int rate = Application.targetFrameRate;
			return rate > 0 ? rate : 60;
		}

		// Runs frames at the target frame rate until Quit, until() holds (checked between frames),
		// or maxSeconds of game clock pass. Returns whether until() held.
		public static bool Run(Func<bool> until = null, double maxSeconds = double.PositiveInfinity)
		{
			double end = Clock() + maxSeconds;
			double next = Clock();
			while (!s_Quit)
			{
				if (until != null && until()) return true;
				if (Clock() >= end) return false;
				double wait = (next - Clock()) / s_ClockFactor;
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
				next = Math.Max(next + 1.0 / FrameRate(), Clock());
				if (!s_Paused) RunFrame();
			}
			return until != null && until();
		}

		// The app goes to the background (true: no frames run) or comes back (false); every script
		// gets OnApplicationPause, as Unity sends it.
		public static void Pause(bool paused)
		{
			s_Paused = paused;
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				Send(b, "OnApplicationPause", paused);
		}

		// One frame.
		public static void RunFrame()
		{
			double now = Clock();
			float unscaled = Time.s_FrameCount == 0 ? 1f / FrameRate() : (float)(now - s_LastFrameClock);
			s_LastFrameClock = now;
			Time.s_FrameCount++;
			Time.s_UnscaledDeltaTime = unscaled;
			Time.s_DeltaTime = Math.Min(unscaled, 1f / 3f) * Time.timeScale;
			Time.s_Time += Time.s_DeltaTime;
			Input.s_Down.Clear();
			lock (s_Pressed)
			{
				foreach (KeyCode k in s_Pressed) Input.s_Down.Add(k);
				s_Pressed.Clear();
				Input.s_MouseUp = Input.s_MouseDown;
				Input.s_MouseDown = s_Tap.HasValue;
				if (s_Tap.HasValue) Input.s_MousePosition = s_Tap.Value;
				s_Tap = null;
			}
			s_Hold -= Time.s_DeltaTime;
			List<Touch> touches = Input.s_Touches.FindAll(t => t.phase == TouchPhase.Began || t.phase == TouchPhase.Stationary).ConvertAll(t => new Touch { position = t.position, phase = s_Hold > 0f ? TouchPhase.Stationary : TouchPhase.Ended });
			lock (s_Touches)
				if (touches.Count == 0 && s_Touches.Count > 0)
				{
					(Vector2 position, float seconds) = s_Touches.Dequeue();
					touches.Add(new Touch { position = position, phase = TouchPhase.Began });
					s_Hold = seconds;
				}
			Input.s_Touches = touches;

			MonoBehaviour[] all = s_Behaviours.ToArray();
			foreach (MonoBehaviour b in all)
				if (!b.m_Started && b.m_OnEnableCalled && !b.m_Destroyed)
				{
					b.m_Started = true;
					if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
				}
			ForEachActive("FixedUpdate");
			Physics.TriggerStep();
			ForEachActive("Update");
			RunInvokes();
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && c.Ready()) c.Step();
			s_Coroutines.RemoveAll(c => c.m_Done);
			ForEachActive("LateUpdate");
			// After rendering, once a frame (the repaint event); the GUI draws nothing.
			ForEachActive("OnGUI");
			GUILayout.EndPass();
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && c.waitsForEndOfFrame) c.Step();
			s_Coroutines.RemoveAll(c => c.m_Done);
			RunDestroyQueue();
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		static void ForEachActive(string method)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_Started && b.m_OnEnableCalled && !b.m_Destroyed) Call(b, method);
		}

		// An engine message with one value to an active script (if it has it).
		internal static void Send(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = b.m_OnEnableCalled && !b.m_Destroyed ? FindMethod(b.GetType(), name, true) : null;
			if (m != null && m.GetParameters().Length == 1) Call(b, m, value);
		}

		internal static void Register(MonoBehaviour b) { s_Behaviours.Add(b); }

		// Clears the scene and the loop's state (for tests).
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_Scene.ToArray())
				if (go.transform.m_Parent == null) go.DestroyNow();
			GameObject.s_Scene.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			lock (s_Pressed) s_Pressed.Clear();
			Input.s_Down.Clear();
			s_Tap = null;
			Input.s_MouseDown = Input.s_MouseUp = false;
			lock (s_Touches) s_Touches.Clear();
			s_Hold = 0f;
			Input.s_Touches.Clear();
			Time.s_Time = Time.s_DeltaTime = Time.s_UnscaledDeltaTime = 0f;
			Time.s_FrameCount = 0;
			Time.timeScale = 1f;
			s_Quit = s_Paused = false;
		}

		// Finds a method by name, any visibility, on the type or its bases; with a value, one taking a parameter is preferred.
		internal static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + withValue;
			lock (s_Methods)
			{
				if (s_Methods.TryGetValue(key, out MethodInfo cached)) return cached;
				MethodInfo none = null, one = null;
				for (Type t = type; t != null && (none == null || one == null); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						int n = m.GetParameters().Length;
						if (n == 0 && none == null) none = m;
						if (n == 1 && one == null) one = m;
					}
				MethodInfo found = withValue ? one ?? none : none ?? one;
				s_Methods[key] = found;
				return found;
			}
		}

		// Calls an engine message on a script (if it has it); an exception is logged, as Unity does.
		internal static object Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, false);
			return m != null && m.GetParameters().Length == 0 ? Call(b, m, null) : null;
		}

		internal static object Call(Object target, MethodInfo m, object value)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static Coroutine Start(Coroutine c)
		{
			s_Coroutines.Add(c);
			c.Step();
			return c;
		}

		// A coroutine that waited on one just finished goes on in the same frame.
		internal static void ResumeWaiters(Coroutine done)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && c.WaitsFor(done)) c.Step();
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines)
				if (c.m_Owner == owner) c.m_Done = true;
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			s_Invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time });
		}

		internal static void CancelInvokes(MonoBehaviour target)
		{
			s_Invokes.RemoveAll(i => i.target == target);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in s_Invokes.ToArray())
				if (i.time <= Time.time && s_Invokes.Remove(i) && !i.target.m_Destroyed) Call(i.target, i.method);
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> d in s_DestroyQueue.ToArray())
				if (d.Value <= Time.time)
				{
					s_DestroyQueue.Remove(d);
					Object.DestroyImmediate(d.Key);
				}
		}
	}
}
