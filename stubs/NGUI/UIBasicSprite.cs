// Stand-in for NGUI's UIBasicSprite: the fill and flip state that sprites and textures share.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}

	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	float mFillAmount = 1f;
	FillDirection mFillDirection = FillDirection.Radial360;
	Flip mFlip = Flip.Nothing;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public FillDirection fillDirection
	{
		get { return mFillDirection; }
		set { mFillDirection = value; }
	}

	public Flip flip
	{
		get { return mFlip; }
		set { mFlip = value; }
	}
}
