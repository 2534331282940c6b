// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle): OnGUI runs once a frame and nothing is drawn.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public class RectOffset
	{
	}

	public class GUIStyleState
	{
	}

	public sealed class GUIStyle
	{
		public TextAnchor alignment { get; set; }
		public RectOffset border { get; set; } = new RectOffset();
		public float fixedWidth { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public sealed class GUISkin
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
	}

	public enum EventType
	{
		Repaint = 7,
		Layout = 8
	}

	// The one GUI pass of a frame is its repaint.
	public sealed class Event
	{
		public static Event current { get; } = new Event();
		public EventType type { get { return EventType.Repaint; } }
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; set; } = new GUISkin();

		public static void DragWindow() { }

		public static void DrawTexture(Rect position, Texture image) { }
	}

	// Nothing is drawn; text controls give back what they were given, or what the host typed.
	public class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }

		// The button that the host presses (Player's "gui TEXT"): the one drawn with that text in the
		// next GUI pass, the pressedIndex-th of them (from 0), returns true.
		public static string pressed;
		public static int pressedIndex;
		// What the host types into the fields (Player's "guitype N TEXT"): the Nth field drawn in the
		// next GUI pass (from 0) returns that text.
		public static readonly System.Collections.Generic.Dictionary<int, string> typed = new System.Collections.Generic.Dictionary<int, string>();
		static int sButtons, sFields;

		internal static void EndPass()
		{
			pressed = null;
			typed.Clear();
			sButtons = sFields = 0;
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return text == pressed && sButtons++ == pressedIndex;
		}
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return typed.TryGetValue(sFields++, out string value) ? value : text;
		}
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return screenRect; }
	}
}
