// Stand-in for NGUI's UICenterOnChild: springs its scroll view so that a child sits at the centre of the view.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;
	public SpringPanel.OnFinished onFinished;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	/// <summary>
	/// Enabling here only finds the scroll view and does not recenter, unlike NGUI, whose OnEnable
	/// also calls Recenter.
	/// </summary>
	void OnEnable()
	{
		FindScrollView();
	}

	UIScrollView FindScrollView()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView != null) mScrollView.centerOnChild = this;
		}
		return mScrollView;
	}

	// The view's centre in world space.
	Vector3 ViewCenter(UIPanel panel)
	{
		Vector4 cr = panel.finalClipRegion;
		return panel.transform.TransformPoint(new Vector3(cr.x, cr.y, 0f));
	}

	// Centres on the active child nearest to the view's centre.
	public void Recenter()
	{
		UIScrollView sv = FindScrollView();
		if (sv == null || sv.panel == null) return;
		Vector3 center = ViewCenter(sv.panel);
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = t;
			}
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = FindScrollView();
		if (sv == null || sv.panel == null || target == null) return;
		UIPanel panel = sv.panel;
		Transform pt = panel.transform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(ViewCenter(panel));
		Bounds b = sv.bounds;
		Vector4 cr = panel.viewRegion;
		if (b.size.x <= cr.z) offset.x = 0f;
		if (b.size.y <= cr.w) offset.y = 0f;
		offset.z = 0f;
		mCenteredObject = target.gameObject;
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, springStrength, onFinished, null);
		if (onCenter != null) onCenter(mCenteredObject);
	}
}
