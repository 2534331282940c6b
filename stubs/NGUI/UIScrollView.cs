// Stand-in for NGUI's UIScrollView: scrolls the content under a panel by moving the panel and its clip offset together.
// An axis scrolls when the content is larger than the view along it.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public UIProgressBar verticalScrollBar;
	public UICenterOnChild centerOnChild;
	public bool disableDragIfFits;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;
	Bounds mBounds;
	bool mCalculatedBounds;
	bool mPressed;
	bool mDragStarted;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				UIPanel[] panels = GetComponents<UIPanel>();
				mPanel = panels.Length > 0 ? panels[0] : null;
			}
			return mPanel;
		}
	}

	// The content's bounds in the scroll view's space.
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
			}
			return mBounds;
		}
	}

	// On blank placeholder art, the scroll bar that the prefab links stands under the view.
	void Awake()
	{
		if (verticalScrollBar == null)
		{
			Transform bar = transform.Find("Scroll Bar");
			if (bar != null) verticalScrollBar = bar.GetComponent<UIScrollBar>();
		}
	}

	public void InvalidateBounds()
	{
		mCalculatedBounds = false;
	}

	Vector2 viewSize
	{
		get
		{
			Vector4 cr = panel != null ? panel.viewRegion : new Vector4();
			return new Vector2(cr.z, cr.w);
		}
	}

	bool canMoveHorizontally { get { return bounds.size.x > viewSize.x; } }
	bool canMoveVertically { get { return bounds.size.y > viewSize.y; } }

	// Shows the top-left of the content.
	public void ResetPosition()
	{
		InvalidateBounds();
		SetDragAmount(0f, 0f, false);
		SetDragAmount(0f, 0f, true);
	}

	// Shows the part of the content at x (0 left, 1 right) and y (0 top, 1 bottom).
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		Bounds b = bounds;
		Vector4 cr = panel.viewRegion;
		float left = b.min.x + x * (b.size.x - cr.z);
		float top = b.max.y - y * (b.size.y - cr.w);
		float dx = canMoveHorizontally ? left + cr.z * 0.5f - cr.x : 0f;
		float dy = canMoveVertically ? top - cr.w * 0.5f - cr.y : 0f;
		Move(new Vector3(-dx, -dy, 0f));
		if (updateScrollbars) UpdateScrollbars();
	}

	void Move(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		Vector2 co = panel.clipOffset;
		panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
	}

	public virtual void MoveRelative(Vector3 relative)
	{
		if (panel == null) return;
		Move(relative);
		UpdateScrollbars();
	}

	// Brings the content back within the view (at once, or by a spring); true if it had to move.
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null) return false;
		Bounds b = bounds;
		Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
		if (!canMoveHorizontally) constraint.x = 0f;
		if (!canMoveVertically) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;
		if (instant)
		{
			MoveRelative(constraint);
		}
		else
		{
			SpringPanel sp = SpringPanel.Begin(panel.gameObject, transform.localPosition + constraint, 13f, null, null);
			sp.onFinished = () => { if (onStoppedMoving != null) onStoppedMoving(); };
		}
		return true;
	}

	// Moves the content to where the scroll bar says.
	public void UpdatePosition()
	{
		if (verticalScrollBar != null) SetDragAmount(0f, verticalScrollBar.value, false);
	}

	public void UpdateScrollbars()
	{
		if (verticalScrollBar == null || panel == null) return;
		Bounds b = bounds;
		Vector4 cr = panel.viewRegion;
		float range = b.size.y - cr.w;
		float top = cr.y + cr.w * 0.5f;
		verticalScrollBar.value = range > 0f ? (b.max.y - top) / range : 0f;
	}

	public void Press(bool pressed)
	{
		if (pressed)
		{
			mPressed = true;
			mDragStarted = false;
			return;
		}
		if (!mPressed) return;
		mPressed = false;
		bool dragged = mDragStarted;
		mDragStarted = false;
		if (dragged && onDragFinished != null) onDragFinished();
		if (centerOnChild != null && centerOnChild.enabled) centerOnChild.Recenter();
		else if (!RestrictWithinBounds(false) && dragged && onStoppedMoving != null) onStoppedMoving();
	}

	// Follows the current touch's movement.
	public void Drag()
	{
		if (!mPressed || panel == null || UICamera.currentTouch == null) return;
		if (disableDragIfFits && !canMoveHorizontally && !canMoveVertically) return;
		Vector2 delta = UICamera.currentTouch.delta;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		MoveRelative(new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f));
	}
}
