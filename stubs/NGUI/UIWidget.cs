// Stand-in for NGUI's UIWidget: a rectangle of a given size, centred on its transform, with color, alpha and depth.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : UIRect
{
	protected Color mColor = Color.white;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { int v = Mathf.Max(2, value); if (v != mWidth) { mWidth = v; OnResize(); } }
	}

	public int height
	{
		get { return mHeight; }
		set { int v = Mathf.Max(2, value); if (v != mHeight) { mHeight = v; OnResize(); } }
	}

	public virtual Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	protected virtual void OnResize() { }

	// x, y: the bottom-left corner in the parent's space.
	public virtual void SetRect(float x, float y, float width, float height)
	{
		int w = Mathf.Max(2, (int)Mathf.Round(width));
		int h = Mathf.Max(2, (int)Mathf.Round(height));
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(x + w * 0.5f, y + h * 0.5f, pos.z);
		if (w != mWidth || h != mHeight)
		{
			mWidth = w;
			mHeight = h;
			OnResize();
		}
	}

	// Bottom-left, top-left, top-right, bottom-right, in world space.
	internal Vector3[] worldCorners
	{
		get
		{
			Vector2 size = localSize;
			float x = size.x * 0.5f, y = size.y * 0.5f;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(-x, -y, 0f)),
				t.TransformPoint(new Vector3(-x, y, 0f)),
				t.TransformPoint(new Vector3(x, y, 0f)),
				t.TransformPoint(new Vector3(x, -y, 0f)),
			};
		}
	}

	internal UIPanel panel
	{
		get { return NGUITools.FindInParents<UIPanel>(gameObject); }
	}

	// The panel draws its visible widgets in depth order, one queue per depth, from the panel's first queue.
	public UIDrawCall drawCall
	{
		get
		{
			UIPanel p = panel;
			if (p == null || !enabled || !gameObject.activeInHierarchy) return null;
			SortedSet<int> depths = new SortedSet<int>();
			foreach (UIWidget w in p.widgets)
				if (w.enabled) depths.Add(w.mDepth);
			int index = 0;
			foreach (int d in depths)
			{
				if (d == mDepth) break;
				++index;
			}
			return new UIDrawCall { renderQueue = p.firstRenderQueue + index };
		}
	}

	protected override void OnAnchor()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x, AnchoredTop() - localSize.y * 0.5f, pos.z);
	}
}
