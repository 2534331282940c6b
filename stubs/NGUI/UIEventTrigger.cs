// Stand-in for NGUI's UIEventTrigger, with this client's onLongTouch: runs event delegates on a click or a long touch.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onLongTouch = new List<EventDelegate>();

	// A touch held this long (real seconds) is a long touch, and then no click.
	const float LongTouchTime = 1f;

	bool mPressed;
	bool mLongTouched;
	float mPressTime;

	void OnPress(bool pressed)
	{
		mPressed = pressed;
		if (pressed)
		{
			mLongTouched = false;
			mPressTime = Time.realtimeSinceStartup;
		}
	}

	void Update()
	{
		if (!mPressed || mLongTouched || onLongTouch.Count == 0) return;
		if (Time.realtimeSinceStartup - mPressTime < LongTouchTime) return;
		mLongTouched = true;
		if (UICamera.currentTouch != null) UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		EventDelegate.Execute(onLongTouch);
	}

	void OnClick()
	{
		if (mLongTouched) return;
		EventDelegate.Execute(onClick);
	}
}
