// Stand-in for NGUI's UIButtonColor: colors its widget by state (normal, hover, pressed, disabled).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	internal GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.gray;

	protected State mState = State.Normal;
	Color mDefaultColor;
	bool mInitDone;
	UIWidget mWidget;

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set
		{
			Init();
			mDefaultColor = value;
			if (mState == State.Normal) UpdateColor(true);
		}
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	internal void SetState(State state, bool instant)
	{
		Init();
		mState = state;
		UpdateColor(instant);
	}

	// Nothing is drawn here, so the color is set at once.
	public void UpdateColor(bool instant)
	{
		Init();
		if (mWidget == null) return;
		switch (mState)
		{
			case State.Hover: mWidget.color = hover; break;
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mDefaultColor; break;
		}
	}

	protected virtual bool canTouch { get { return enabled; } }

	/// <summary>
	/// The stub has no OnHover, so it never enters Hover by itself, unlike NGUI's UIButtonColor.
	/// Hover is reached only through state or SetState.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if (!canTouch) return;
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}
}
