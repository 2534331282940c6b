// Stand-in for NGUI's UICamera: sends NGUI's touch events (OnPress, OnClick, OnDoubleClick, OnDrag...) to objects.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject pressed;
		public GameObject dragged;
		public bool dragStarted;
		public float pressTime;
		public float clickTime = -1f;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	// The touch being handled, from its press to its release.
	public static MouseOrTouch currentTouch;
	public static RaycastHit lastHit;
	public static Vector3 lastWorldPosition;

	static readonly MouseOrTouch mTouch = new MouseOrTouch();
	static GameObject mLastClicked;

	const float DoubleClickTime = 0.25f;

	// Sends an NGUI event to the scripts of an active object.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// A touch reaches an active object whose colliders are not all off (a disabled button has its collider off).
	public static bool IsTouchable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		foreach (UIButton b in go.GetComponents<UIButton>())
			if (!b.isEnabled) return false;
		Collider[] cols = go.GetComponents<Collider>();
		if (cols.Length == 0) return true;
		foreach (Collider c in cols)
			if (c.enabled) return true;
		return false;
	}

	// The finger goes down on go: OnPress(true).
	public static bool Press(GameObject go)
	{
		if (!IsTouchable(go)) return false;
		mTouch.pressed = go;
		mTouch.dragged = null;
		mTouch.dragStarted = false;
		mTouch.delta = Vector2.zero;
		mTouch.totalDelta = Vector2.zero;
		mTouch.pressTime = Time.realtimeSinceStartup;
		mTouch.clickNotification = ClickNotification.Always;
		lastWorldPosition = go.transform.position;
		lastHit = new RaycastHit(go.transform, lastWorldPosition);
		currentTouch = mTouch;
		Notify(go, "OnPress", true);
		return true;
	}

	// The pressed finger moves by delta (UI units): OnDragStart once, then OnDrag.
	public static void Drag(Vector2 delta)
	{
		GameObject go = mTouch.pressed;
		if (go == null || currentTouch == null) return;
		mTouch.delta = delta;
		mTouch.totalDelta += delta;
		mTouch.pos += delta;
		if (!mTouch.dragStarted)
		{
			mTouch.dragStarted = true;
			mTouch.dragged = go;
			// A moved finger is a drag, not a click.
			mTouch.clickNotification = ClickNotification.None;
			Notify(go, "OnDragStart", null);
		}
		Notify(go, "OnDrag", delta);
	}

	// The finger comes up: OnPress(false), OnDragEnd after a drag, else OnClick (and OnDoubleClick on a quick second click).
	public static void Release()
	{
		GameObject go = mTouch.pressed;
		if (go == null || currentTouch == null) return;
		Notify(go, "OnPress", false);
		if (mTouch.dragStarted) Notify(mTouch.dragged, "OnDragEnd", null);
		if (mTouch.clickNotification != ClickNotification.None)
		{
			float now = Time.realtimeSinceStartup;
			Notify(go, "OnClick", null);
			if (mLastClicked == go && now - mTouch.clickTime < DoubleClickTime) Notify(go, "OnDoubleClick", null);
			mLastClicked = go;
			mTouch.clickTime = now;
		}
		mTouch.pressed = null;
		mTouch.dragged = null;
		currentTouch = null;
	}

	// A tap: press and release on go.
	public static bool Click(GameObject go)
	{
		if (!Press(go)) return false;
		Release();
		return true;
	}
}
