// Stand-in for NGUI's UIPanel: the widgets under it, its alpha, depth, render order and clip region.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public enum RenderQueue
	{
		Automatic,
		StartAt,
		Explicit,
	}

	float mAlpha = 1f;
	int mDepth;
	int mSortingOrder;
	Vector4 mClipRange;
	Vector2 mClipOffset;
	Vector2 mClipSoftness = new Vector2(4f, 4f);

	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	// Centre x, y and size z, w in the panel's space; a panel with a clip size clips to it.
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	bool clipped { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (clipped) return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
			return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
		}
	}

	// The clip size, or the screen in UI units when the panel does not clip.
	public Vector2 GetViewSize()
	{
		if (clipped) return new Vector2(mClipRange.z, mClipRange.w);
		float sw = Screen.width, sh = Screen.height;
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root == null || sh <= 0f) return new Vector2(sw, sh);
		float h = root.activeHeight;
		return new Vector2(h * sw / sh, h);
	}

	// The clear part of the view, without the soft edges.
	internal Vector4 viewRegion
	{
		get
		{
			Vector4 cr = finalClipRegion;
			if (clipped)
			{
				cr.z -= mClipSoftness.x * 2f;
				cr.w -= mClipSoftness.y * 2f;
			}
			return cr;
		}
	}

	// How far content spanning min..max (panel space) must move to stay within the view, or to fill it when larger.
	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = viewRegion;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		return new Vector3(Constrain(min.x, max.x, cr.x - hx, cr.x + hx), Constrain(min.y, max.y, cr.y - hy, cr.y + hy), 0f);
	}

	static float Constrain(float min, float max, float viewMin, float viewMax)
	{
		if (max - min <= viewMax - viewMin)
		{
			if (min < viewMin) return viewMin - min;
			if (max > viewMax) return viewMax - max;
		}
		else
		{
			if (min > viewMin) return viewMin - min;
			if (max < viewMax) return viewMax - max;
		}
		return 0f;
	}

	// The widgets this panel draws: those under it with no nearer panel.
	public List<UIWidget> widgets
	{
		get
		{
			List<UIWidget> list = new List<UIWidget>();
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
				if (w.panel == this) list.Add(w);
			return list;
		}
	}

	internal int firstRenderQueue
	{
		get { return renderQueue == RenderQueue.Automatic ? 3000 : startingRenderQueue; }
	}
}
