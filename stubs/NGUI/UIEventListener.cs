// Stand-in for NGUI's UIEventListener: turns the NGUI events an object receives into delegate calls.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	/// <summary>
	/// Only click, double-click, press and drag events are forwarded. NGUI's listener also has
	/// hover, select, scroll, drop and key delegates.
	/// </summary>
	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	public VoidDelegate onDragOver;
	public VoidDelegate onDragOut;
	public VoidDelegate onDragEnd;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDragOver(GameObject go) { if (onDragOver != null) onDragOver(gameObject); }
	void OnDragOut(GameObject go) { if (onDragOut != null) onDragOut(gameObject); }
	void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	// Drops every handler of the object's listener, if it has one.
	public static void Clear(GameObject go)
	{
		if (go == null) return;
		foreach (UIEventListener listener in go.GetComponents<UIEventListener>())
		{
			listener.onClick = null;
			listener.onDoubleClick = null;
			listener.onPress = null;
			listener.onDragStart = null;
			listener.onDrag = null;
			listener.onDragOver = null;
			listener.onDragOut = null;
			listener.onDragEnd = null;
		}
	}
}
