// Stand-in for NGUI's UITable: lays its children out in a table, each cell as big as its widest and tallest content.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	// 0: one row with every child.
	int columns;
	Vector2 padding = Vector2.zero;
	bool hideInactive = true;

	// Children top-down in their order, from the table's origin to the right and downward.
	public virtual void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) children.Add(t);
		}
		if (children.Count == 0) return;
		int cols = columns > 0 ? columns : children.Count;
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i]);
			Vector3 scale = children[i].localScale;
			Vector3 size = bounds[i].size;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x * scale.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y * scale.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols; ++c)
			{
				int i = r * cols + c;
				if (i >= children.Count) break;
				Transform t = children[i];
				Vector3 scale = t.localScale;
				Vector3 pos = t.localPosition;
				pos.x = x + padding.x - bounds[i].min.x * scale.x;
				pos.y = -y - padding.y - bounds[i].max.y * scale.y;
				t.localPosition = pos;
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
	}
}
