// Stand-in for NGUI's SpringPanel, with this client's OnUpdate: springs a panel to a position over frames, keeping its view in place.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
	public delegate void OnUpdate();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;
	public OnUpdate onUpdate;

	UIPanel mPanel;
	UIScrollView mDrag;

	void Start()
	{
		mPanel = GetComponent<UIPanel>();
		mDrag = GetComponent<UIScrollView>();
	}

	void Update()
	{
		if (mPanel == null) Start();
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * NGUIMath.SpringFactor(strength, Time.unscaledDeltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector2 co = mPanel.clipOffset;
			mPanel.clipOffset = new Vector2(co.x - offset.x, co.y - offset.y);
		}
		if (mDrag != null) mDrag.UpdateScrollbars();
		if (onUpdate != null) onUpdate();
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength, OnFinished onFinished, OnUpdate onUpdate)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = onFinished;
		sp.onUpdate = onUpdate;
		sp.enabled = true;
		return sp;
	}
}
