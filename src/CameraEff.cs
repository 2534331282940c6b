/*
 * Draws full-screen transition effects (colour fades, horizontal wipes and a ten-strip venetian
 * blind) over the 2D UI camera's viewport with immediate-mode GUI, then runs a completion
 * callback. A public StartEff overload stores the callback, its arguments and the colour, and the
 * private StartEff hands off to InitByEffType, which sets the start and end values, resets the
 * strip timers and raises mIsStart. Each Repaint in OnGUI moves mFadeValue linearly toward
 * mFadeTo, and drawing continues while it stays above zero, so the screen remains covered after a
 * fade-out until a fade-in runs.
 */
using UnityEngine;

public class CameraEff : MonoSingleton<CameraEff> {
	float mNowTime;
	float mEffTime;
	ENewCamEffect mEffType;
	Color mWhiteColor = Color.white, mBlackColor = Color.black, mEffColor;
	Texture2D mWhiteTex;
	bool mIsStart;
	bool mIsUpdateEffValAy;

	//Fadeタイプ用
	float mFadeValue; //今のFadeの値
	float mFadeTo, mFadeFrom;  //初と終

	float mGap;
	float mNowRectWidth, mNowRectLeft;
	Rect mOffset;

	//Tate用
	float[] mEffTimeAy = new float[10];
	float[] mEffValAy = new float[10];
	float mGapTime;
	float mNowGapTime;
	int mCountFrom, mCountTo;

	byte mEndFuncType;
	System.Action mFuncEndFade;
	System.Action<int> mFuncEndFade1;
	System.Action<int, int> mFuncEndFade2;
	int mPra1, mPra2;

	void Start() {
		// Viewport in screen pixels, padded by one pixel on every side so edges leave no gap; for
		// 1280x720 with a full viewport this is (-1,-1,1282,722).
		mOffset = new Rect(Screen.width * NGUIUtil.CameraFor2DUI.rect.x - 1, Screen.height * NGUIUtil.CameraFor2DUI.rect.y - 1, Screen.width * NGUIUtil.CameraFor2DUI.rect.width + 2, Screen.height * NGUIUtil.CameraFor2DUI.rect.height + 2);
	}

	void OnGUI() {
		// OnGUI can run several times per frame, once per GUI event, so values advance only on
		// Repaint to step once per frame.
		if (mIsStart && Event.current.type == EventType.Repaint) {
			UpdateFadeValue();
			if (mIsUpdateEffValAy) {
				UpdateEffValAy();
			}
		}
		if (mFadeValue > 0) {
			DrawByEffType();
		}
	}

	// GUI関数の中限定で使用可能（OnGUIで呼び出されるやつだったら可能、Invokeでの呼び出しは不可能）
	void DrawRect(float rectLeft, float rectTop, float rectWidth, float rectHeight) {
		if (rectWidth <= 0) {
			return;
		}
		if (rectHeight <= 0) {
			return;
		}
		// GUI.color tints the white texture; resetting it afterwards keeps later GUI drawing
		// untinted.
		GUI.color = mBlackColor;
		GUI.DrawTexture(new Rect(rectLeft, rectTop, rectWidth, rectHeight), bck());
		GUI.color = mWhiteColor;
	}

	// GUI関数の中限定で使用可能（OnGUIで呼び出されるやつだったら可能、Invokeでの呼び出しは不可能）
	void DrawRect(float rectLeft, float rectTop, float rectWidth, float rectHeight, Color rectClr) {
		if (rectWidth <= 0) {
			return;
		}
		if (rectHeight <= 0) {
			return;
		}
		GUI.color = rectClr;
		GUI.DrawTexture(new Rect(rectLeft, rectTop, rectWidth, rectHeight), bck());
		GUI.color = mWhiteColor;
	}

	void DrawByEffType() {
		// The wipe and blind cases use this opaque colour; only FadeIn and FadeOut put mFadeValue
		// into alpha.
		Color drawColor = new Color(mEffColor.r, mEffColor.g, mEffColor.b, 1);

		switch (mEffType) {
		case ENewCamEffect.SimpleBlackOut: 
			{
				mNowRectWidth = mOffset.width * mFadeValue;
				DrawRect(mOffset.x, mOffset.y, mNowRectWidth, mOffset.height, drawColor);
				break;
			}

		case ENewCamEffect.FadeOut:
			drawColor = new Color(mEffColor.r, mEffColor.g, mEffColor.b, mFadeValue);
			DrawRect(mOffset.x, mOffset.y, mOffset.width, mOffset.height, drawColor);
			break;

		case ENewCamEffect.FadeIn:
			drawColor = new Color(mEffColor.r, mEffColor.g, mEffColor.b, mFadeValue);
			DrawRect(mOffset.x, mOffset.y, mOffset.width, mOffset.height, drawColor);
			break;

		case ENewCamEffect.SimpleBlackIn:
			{
				mNowRectWidth = mOffset.width * mFadeValue;
				// Anchors the bar to the right edge; at mFadeValue 0.25 it is a quarter of the
				// width starting three quarters across.
				mNowRectLeft = mOffset.width * (1 - mFadeValue) + mOffset.x;
				DrawRect(mNowRectLeft, mOffset.y, mNowRectWidth, mOffset.height, drawColor);
			}
			break;

		case ENewCamEffect.VenetianBlindIn:
			{
				int i;
				for (i = 0; i < 10; i++) {
					// Each strip fills mEffValAy[i] of its own mGap-wide slot, aligned right in
					// the In case and left in the Out case.
					mNowRectWidth = mGap * mEffValAy[i];
					mNowRectLeft = mGap * (1 - mEffValAy[i]) + mOffset.x;
					DrawRect(mGap * i + mNowRectLeft, mOffset.y, mNowRectWidth, mOffset.height, drawColor);
				}
			}
			break;

		case ENewCamEffect.VenetianBlindOut:
			{
				for (int i = 0; i < 10; i++) {
					mNowRectWidth = mGap * mEffValAy[i];
					DrawRect(mGap * i + mOffset.x, mOffset.y, mNowRectWidth, mOffset.height, drawColor);
				}
			}
			break;

		case ENewCamEffect.SquareIn:
		case ENewCamEffect.SquareOut:
		default:
			break;
		}
	}


	void UpdateFadeValue() {
		float gap;
		// On completion the value is pinned to its exact end, and mIsStart is cleared before the
		// callback so a callback that calls StartEff can begin a new effect.
		if (GFunction.ChkTimeOut(ref mNowTime, Time.deltaTime, mEffTime)) {
			//時間いっぱいになったらOK
			mFadeValue = mFadeTo;
			mIsStart = false;
			if (mEndFuncType == 0) {
				if (mFuncEndFade != null) {
					mFuncEndFade();
				}
			} else if (mEndFuncType == 1) {
				if (mFuncEndFade1 != null) { 
					mFuncEndFade1(mPra1);
				}
			} else if (mEndFuncType == 2) {
				if (mFuncEndFade2 != null) {
					mFuncEndFade2(mPra1, mPra2);
				}
			}
			return;
		} else {
			gap = mFadeTo - mFadeFrom;
			// For example, from 1 to 0 at half the duration gives 0.5.
			mFadeValue = mFadeFrom + mNowTime / mEffTime * gap;
		}
	}

	void UpdateEffValAy() {
		int i;
		float gap;
		// Each time this timer fires, one more strip is admitted into the active window, capped at
		// the array length.
		if (GFunction.ChkTimeOut(ref mNowGapTime, Time.deltaTime, mGapTime / 5)) {
			mCountTo = Mathf.Min(mCountTo + 1, mEffTimeAy.Length);
		}
		gap = mFadeTo - mFadeFrom;


		for (i = mCountFrom; i < mCountTo; i++) {
			if (GFunction.ChkTimeOut(ref mEffTimeAy[i], Time.deltaTime, mGapTime)) {
				mEffValAy[i] = mFadeTo;
				// Finished strips move mCountFrom forward so later frames skip them.
				mCountFrom = i + 1;
				continue;
			}
			mEffValAy[i] = mFadeFrom + mEffTimeAy[i] / mGapTime * gap;
		}

	}

	void StartEff(ENewCamEffect effType, float effTime) {
		// Non-positive durations become one second, which also keeps the divisions by mEffTime
		// finite.
		if (effTime > 0) {

		} else {
			effTime = 1f;
		}
		mEffTime = effTime;
		mEffType = effType;
		InitByEffType();
	}

	void InitOut() {
		mFadeTo = 1;
		mFadeValue = 0;
		mFadeFrom = 0;

	}
	void InitIn() {
		mFadeTo = 0;
		mFadeValue = 1;
		mFadeFrom = 1;
	}

	void InitByEffType() {
		mIsUpdateEffValAy = false;
		switch (mEffType) {
		case ENewCamEffect.FadeOut:
			InitOut();
			break;

		case ENewCamEffect.FadeIn:
			InitIn();
			break;

		case ENewCamEffect.SimpleBlackOut:
			InitOut();
			break;

		case ENewCamEffect.SimpleBlackIn:
			InitIn();
			break;

		case ENewCamEffect.SquareOut:
			InitOut();
			break;

		case ENewCamEffect.SquareIn:
			InitIn();
			break;

		case ENewCamEffect.VenetianBlindIn:
			{
				InitIn();
				// Slot width for ten strips; a 1280-pixel full viewport gives 128.5, the extra
				// half pixel overlapping neighbours.
				mGap = Screen.width / 10f * NGUIUtil.CameraFor2DUI.rect.width + 0.5f;
				// Each strip runs for a fraction of the total duration, so staggered strips can
				// finish within it.
				mGapTime = mEffTime / 3.2f;
				mIsUpdateEffValAy = true;
			}
			break;

		case ENewCamEffect.VenetianBlindOut:
			{
				InitOut();
				mGap = Screen.width / 10f * NGUIUtil.CameraFor2DUI.rect.width + 0.5f;
				mGapTime = mEffTime / 3.2f;
				mIsUpdateEffValAy = true;
			}
			break;

		default:
			// Unknown types return here without starting anything or resetting the timers.
			return;
		}
		int i;
		for (i = 0; i < mEffValAy.Length; i++) {
			mEffValAy[i] = mFadeFrom;
			mEffTimeAy[i] = 0;
		}
		mIsStart = true;
		mNowTime = 0;
		mNowGapTime = 0;
		mCountTo = 0;
		mCountFrom = 0;
	}

	public void StartEff(ENewCamEffect effType, float effTime, System.Action endFunc) {
		mFuncEndFade = endFunc;
		mEndFuncType = 0;
		mEffColor = mBlackColor;
		StartEff(effType, effTime);
	}

	public void StartEff(ENewCamEffect effType, float effTime, System.Action<int> endFunc, int funcPra) {
		mFuncEndFade1 = endFunc;
		mPra1 = funcPra;
		mEndFuncType = 1;
		mEffColor = mBlackColor;
		StartEff(effType, effTime);
	}


	public void StartEffWithColor(ENewCamEffect effType, float effTime, Color rectClr, System.Action<int> endFunc, int funcPra) {

		mFuncEndFade1 = endFunc;
		mPra1 = funcPra;
		mEndFuncType = 1;
		mEffColor = rectClr;
		StartEff(effType, effTime);
	}

	public void StartEff(ENewCamEffect effType, float effTime, System.Action<int, int> endFunc, int funcPra1, int funcPra2) {
		mFuncEndFade2 = endFunc;
		mPra1 = funcPra1;
		mPra2 = funcPra2;
		mEndFuncType = 2;
		mEffColor = mBlackColor;
		StartEff(effType, effTime);
	}

	public bool IsEffing {
		get {
			// True while animating, and also while a finished effect still leaves part of the
			// screen covered.
			return mIsStart || mFadeValue > 0;
		}
	}
	public bool IsNoScreen {
		get {
			return mFadeValue >= 1;
		}
	}

	Texture2D bck() {
		// Built lazily as a 1x1 white texture so GUI.color alone decides the drawn colour;
		// HideAndDontSave keeps it out of the hierarchy and scene unloads.
		if (!mWhiteTex) {
			mWhiteTex = new Texture2D(1, 1);
			mWhiteTex.SetPixel(0, 0, mWhiteColor);
			mWhiteTex.Apply();
			mWhiteTex.hideFlags = HideFlags.HideAndDontSave;
		}

		return mWhiteTex;
	}

}
