/*
 * Moves and scales three child UI transforms like a camera, giving a zoom toward a point and a
 * decaying random shake. Awake finds the transforms and records their original and current local
 * positions. FocusIn and Shake only store parameters and start timers, and Update does the work
 * each frame. The current positions are the centre of every shake offset, so a running zoom moves
 * where a shake is centred. When either effect's timer runs out, the transforms are put back on
 * those current positions.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	private Transform mStandTrans;
	private Transform mBackgroundTrans;
	private Transform mInfosTrans;

	/// <summary>
	/// Original positions are the base for zoom targets; they are read only here and in Update,
	/// never rewritten.
	/// </summary>
	private Vector3 mStandOriginalPos;
	private Vector3 mBackgroundOriginalPos;
	private Vector3 mInfosOriginalPos;

	private float mGapTimer;
	private float mFactorDecay;
	private float mShakeTimer;
	private float mShakeGap;

	private Vector2 mShakeFactor;
	private Vector2 mShakeFactorRun;
	private bool mPositive = false;
	private bool mIsLastShaking = false;

	// Zoom-in control
	private float mFocusTimer;
	private float mZoomRatio;

	/// <summary>
	/// Running positions: written by the zoom, used as the centre of each shake offset and as the
	/// restore point when either effect ends.
	/// </summary>
	private Vector3 mStandCurrentPos;
	private Vector3 mBackCurrentPos;
	private Vector3 mInfosCurrentPos;
	private Vector3 mEndPos;
	private float mFocusNeededTime;

	private bool mIsLastMoving = false;

	void Awake()
	{
		GameObject do1 = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "MobileTopPanel/BloodFrame");
		if (do1 != null)
			mStandTrans = do1.transform;

		do1 = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "StandBack");
		if(do1 != null)
			mBackgroundTrans = do1.transform;


		do1 = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "MobileTopPanel");
		if (do1 != null)
			mInfosTrans = do1.transform;

		if (mStandTrans)
			mStandOriginalPos = mStandTrans.localPosition;

		if (mBackgroundTrans)
			mBackgroundOriginalPos = mBackgroundTrans.localPosition;

		if (mInfosTrans)
			mInfosOriginalPos = mInfosTrans.localPosition;

		// For control moving and effect:
		if (mStandTrans)
			mStandCurrentPos = mStandTrans.localPosition;
		if (mBackgroundTrans)
			mBackCurrentPos = mBackgroundTrans.localPosition;
		if (mInfosTrans)
			mInfosCurrentPos = mInfosTrans.localPosition;
		mPositive = false;

		mShakeGap = 0.0f;
		mFactorDecay = 1.0f;
		mShakeTimer = 0.0f;

		mGapTimer = 0.05f;

		mShakeFactor = Vector2.zero;
		mShakeFactorRun = Vector2.zero;

		mIsLastMoving = false;

		mIsLastShaking = false;
	}

	void Update()
	{
		if(mFocusTimer > 0.0f)
		{
			mFocusTimer -= Time.deltaTime;

			// Fraction of the zoom time elapsed, e.g. 1 s needed and 0.25 s passed gives 0.25; it
			// passes 1 once the timer goes negative, and Vector3.Lerp clamps it, so the last frame
			// lands on the target.
			float factor = (mFocusNeededTime - mFocusTimer) / mFocusNeededTime;

			// Enable scale
			Vector3 scale = Vector3.Lerp(mStandTrans.localScale, new Vector3(mZoomRatio, mZoomRatio, 1.0f), factor);

			// The lerp starts from the current scale each frame, so the approach eases in rather
			// than moving linearly.
			mStandTrans.localScale = scale;

			mBackgroundTrans.localScale = scale;

			if(mInfosTrans != null)
				mInfosTrans.localScale = scale;

			// Transfer offset (Original pos*Ratio + End)
			{
				// Target is (original - focus point) * ratio, because mEndPos holds the negated
				// point times the ratio; original (0,0,0), point (100,50), ratio 2 gives
				// (-200,-100,0).
				var v = mStandOriginalPos * mZoomRatio + mEndPos;
				mStandCurrentPos = Vector3.Lerp(mStandCurrentPos, v, factor);

				mStandTrans.localPosition = mStandCurrentPos;
			}

			{
				var v = mBackgroundOriginalPos * mZoomRatio + mEndPos;
				mBackCurrentPos = Vector3.Lerp(mBackCurrentPos, v, factor);

				mBackgroundTrans.localPosition = mBackCurrentPos;
			}

			if(mInfosTrans != null)
			{
				var v = mInfosOriginalPos * mZoomRatio + mEndPos;
				mInfosCurrentPos = Vector3.Lerp(mInfosTrans.localPosition, v, factor);

				mInfosTrans.localPosition = mInfosCurrentPos;
			}

			mIsLastMoving = true;
		}
		else
		{
			// Runs once, on the first frame after the zoom timer runs out, putting the transforms
			// on the stored current positions.
			if(mIsLastMoving)
			{
				// Restore current camera positions
				mStandTrans.localPosition = mStandCurrentPos;

				mBackgroundTrans.localPosition = mBackCurrentPos;

				if(mInfosTrans != null)
					mInfosTrans.localPosition = mInfosCurrentPos;

				mIsLastMoving = false;
			}
		}

		if(mShakeTimer > 0.0f)
		{
			mShakeTimer -= Time.deltaTime;
			mGapTimer += Time.deltaTime;

			// mShakeGap is only ever set to 0 here, so this passes every frame; subtracting the
			// gap keeps any remainder so a positive gap would give a steady step rate.
			if (mGapTimer >= mShakeGap)
			{
				mGapTimer -= mShakeGap;

				Vector2 shakeFactor = mShakeFactorRun;

				float randomRunX;
				// The sign alternates each step and is shared by X and Y: factor (10,6) with decay
				// 0.5 gives offsets in [-10,0]x[-6,0], then [0,5]x[0,3].
				if (mPositive)
					randomRunX = UnityEngine.Random.Range(0.0f, shakeFactor.x);
				else
					randomRunX = UnityEngine.Random.Range(-shakeFactor.x, 0.0f);

				float randomRunY;
				if(mPositive)
					randomRunY = UnityEngine.Random.Range(0.0f, shakeFactor.y);
				else
					randomRunY = UnityEngine.Random.Range(-shakeFactor.y, 0.0f);

				mPositive = !mPositive;

				if(mStandTrans != null)
				{
					// Offsets are added to the current position, not to the last shaken one, so
					// each step replaces the previous offset.
					Vector3 v = mStandCurrentPos;
					v.x += randomRunX;
					v.y += randomRunY;
					mStandTrans.localPosition = v;
				}

				if(mBackgroundTrans != null)
				{
					Vector3 v = mBackCurrentPos;
					v.x += randomRunX;
					v.y += randomRunY;
					mBackgroundTrans.localPosition = v;
				}

				if(mInfosTrans != null)
				{
					Vector3 v = mInfosCurrentPos;
					v.x += randomRunX;
					v.y += randomRunY;
					mInfosTrans.localPosition = v;
				}

				// Decay below 1 shrinks the amplitude per step, 1 keeps it, above 1 grows it.
				mShakeFactorRun *= mFactorDecay;
			}

			this.mIsLastShaking = true;
		}
		else
		{
			// Shaking process is over, so prepare to restore original pos
			if(this.mIsLastShaking)
			{
				// Restore original camera transform
				if(mStandTrans != null)
					mStandTrans.localPosition = mStandCurrentPos;

				if(mBackgroundTrans != null)
					mBackgroundTrans.localPosition = mBackCurrentPos;

				if(mInfosTrans != null)
					mInfosTrans.localPosition = mInfosCurrentPos;

				this.mIsLastShaking = false;
			}
		}
	}

	public void FocusIn(float iXPos, float iYPos, float iZoomRatio, float iNeededTime)
	{
		mZoomRatio = iZoomRatio;
		mFocusNeededTime = iNeededTime;
		// Update adds this to each scaled original position to get the zoom target.
		mEndPos = new Vector3(-iXPos * iZoomRatio, -iYPos * iZoomRatio, 0.0f);
		mFocusTimer = mFocusNeededTime;

		// With zero time the timer is 0, so Update skips the interpolation and its division, and
		// only runs the one-time restore of current positions.
		if(iNeededTime == 0.0f)
			mIsLastMoving = true;
	}

	public void Shake(float iX, float iY, float iDecay, float iTime)
	{
		// A call during a running shake replaces its amplitude, decay and remaining time.
		mFactorDecay = iDecay;
		mShakeFactor = new Vector2(iX, iY);
		mShakeFactorRun = mShakeFactor;
		mShakeTimer = iTime;
	}
}
