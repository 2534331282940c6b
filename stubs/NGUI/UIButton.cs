// Stand-in for NGUI's UIButton: a button that runs its onClick delegates when clicked while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Stands for the collider that NGUI turns off on a disabled button.
	bool mTouchable = true;
	string mNormalSprite;
	bool mSpriteInit;

	public bool isEnabled
	{
		get { return enabled && mTouchable; }
		set
		{
			if (isEnabled == value) return;
			mTouchable = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected override bool canTouch { get { return isEnabled; } }

	UISprite targetSprite
	{
		get
		{
			GameObject target = tweenTarget != null ? tweenTarget : gameObject;
			UISprite[] sprites = target.GetComponents<UISprite>();
			return sprites.Length > 0 ? sprites[0] : null;
		}
	}

	public string normalSprite
	{
		get
		{
			if (!mSpriteInit)
			{
				mSpriteInit = true;
				UISprite sp = targetSprite;
				if (sp != null) mNormalSprite = sp.spriteName;
			}
			return mNormalSprite;
		}
		set
		{
			mSpriteInit = true;
			mNormalSprite = value;
			UISprite sp = targetSprite;
			if (sp != null && mState == State.Normal) sp.spriteName = value;
		}
	}

	void OnClick()
	{
		if (!isEnabled) return;
		EventDelegate.Execute(onClick);
	}
}
