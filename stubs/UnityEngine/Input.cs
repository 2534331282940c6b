// Stand-in for UnityEngine.Input: no devices here; the host presses keys through PlayerLoop.PressKey.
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

		public static bool GetMouseButton(int button) { return false; }

		public static bool GetMouseButtonDown(int button) { return false; }

		public static bool GetMouseButtonUp(int button) { return false; }

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool multiTouchEnabled { get; set; } = true;

		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
	}
}
