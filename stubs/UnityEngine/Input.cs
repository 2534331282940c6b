// Stand-in for UnityEngine.Input: no devices here; the host presses keys through PlayerLoop.PressKey,
// taps the mouse through PlayerLoop.Tap and touches the screen through PlayerLoop.Touch.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Minus = 45,
		Alpha0 = 48,
		A = 97
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// Keys pressed this frame (filled by the loop from the host's presses).
		internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

		// The left button: pressed during one frame at a point, released the next (PlayerLoop.Tap).
		internal static bool s_MouseDown, s_MouseUp;
		internal static Vector3 s_MousePosition;

		public static bool GetMouseButton(int button) { return button == 0 && s_MouseDown; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool multiTouchEnabled { get; set; } = true;

		// The touches of this frame (filled by the loop from the host's touches, PlayerLoop.Touch).
		internal static List<Touch> s_Touches = new List<Touch>();

		public static int touchCount { get { return s_Touches.Count; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Count) throw new System.ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}
	}
}
