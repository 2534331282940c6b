using System;
using UnityEngine;
using live2d;

/// <summary>
/// Fades a Live2D model in or out through the alpha of its base color. L2DModel starts a fade
/// and calls UpdateParam each frame while IsStart holds; endFunc runs once the fade is over.
/// </summary>
public class L2DAlphaFade
{
	private bool mIsStart;
	private bool mIsFadeIn;
	private float mFadeTime;
	private float mTimer;
	private Color mClr;
	private Action mEndFunc;

	public bool IsStart
	{
		get { return mIsStart; }
	}

	public void StartFadeIn(Action endFunc, Color clr, float fadeTime)
	{
		StartFade(true, endFunc, clr, fadeTime);
	}

	public void StartFadeOut(Action endFunc, Color clr, float fadeTime)
	{
		StartFade(false, endFunc, clr, fadeTime);
	}

	public void SetClr(Color clr)
	{
		mClr = clr;
	}

	public void UpdateParam(Live2DModelUnity model)
	{
		mTimer += Time.deltaTime;
		float rate = (mFadeTime > 0f) ? Mathf.Clamp01(mTimer / mFadeTime) : 1f;
		model.getDrawParam().setBaseColor(mIsFadeIn ? rate : 1f - rate, mClr.r, mClr.g, mClr.b);
		if (rate < 1f)
		{
			return;
		}
		mIsStart = false;
		Action endFunc = mEndFunc;
		mEndFunc = null;
		if (endFunc != null)
		{
			endFunc();
		}
	}

	private void StartFade(bool isFadeIn, Action endFunc, Color clr, float fadeTime)
	{
		mIsFadeIn = isFadeIn;
		mEndFunc = endFunc;
		mClr = clr;
		mFadeTime = fadeTime;
		mTimer = 0f;
		mIsStart = true;
	}
}
