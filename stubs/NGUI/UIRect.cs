// Stand-in for NGUI's UIRect: the base of widgets and panels, with its top anchor.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 1f;
		public int absolute;
	}

	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	// The nearest rect above this one. NGUI draws every widget through a panel above it; on blank
	// placeholder art, where none is written, the placeholder's root (the screen's prefab) holds it.
	public UIRect parent
	{
		get
		{
			if (transform.parent == null) return null;
			UIRect found = NGUITools.FindInParents<UIRect>(transform.parent.gameObject);
			Transform root = null;
			for (Transform t = transform.parent; found == null && t != null && t.gameObject.m_Placeholder; t = t.parent) root = t;
			return found != null || root == null ? found : root.GetComponent<UIPanel>();
		}
	}

	public void ResetAndUpdateAnchors()
	{
		if (topAnchor.target != null) OnAnchor();
	}

	// NGUI keeps the anchors up to date every frame.
	public void Update()
	{
		if (topAnchor.target != null) OnAnchor();
	}

	protected virtual void OnAnchor() { }

	// The y, in this rect's parent space, that the top anchor points at.
	protected float AnchoredTop()
	{
		Transform target = topAnchor.target;
		UIWidget[] ws = target.GetComponents<UIWidget>();
		UIWidget w = ws.Length > 0 ? ws[0] : null;
		Vector3 world;
		if (w != null)
		{
			Vector3[] c = w.worldCorners;
			world = c[0] + (c[1] - c[0]) * topAnchor.relative;
		}
		else world = target.position;
		float y = transform.parent != null ? transform.parent.InverseTransformPoint(world).y : world.y;
		return y + topAnchor.absolute;
	}
}
