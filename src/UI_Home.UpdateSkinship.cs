/*
 * Runs the home screen's per-frame work, including a morale scene in which touches on a character
 * model raise a satisfaction value before a timer runs out. SetMoraleChar stores a copy of the
 * character and records the morale scene as the saved state. Update then branches on the active
 * scene: in the morale scene it sends gestures to mSkinshipAi through one of two touch paths,
 * chosen by mIsT2D. Outside that branch it refreshes menus, background and banners, and recomputes
 * the search and pay-bag countdowns from stored start ticks.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home>
{
	//-------------------------------------------------------------------

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetMoraleChar( TCharacterData charData )
	{
		// Static, so the character and saved state can be set without an instance; the stored
		// value is the result of Copy(), not the argument.
		mMoraleChar = charData.Copy();
		mStateSave = EHomeScene.Morale;
	}

	//-------------------------------------------------------------------

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		// Nothing below runs until initialization has set this flag, so no field is read before
		// setup.
		if( mInitailized ==  false )
			return;

		if( GetActiveScene() == EHomeScene.Morale )
		{
			// The progress check runs first each frame, and touches reach the AI only while
			// mIsInSkinship is true.
			UpdateSkinshipInfo();
			UpdateActionRoutine();

			if( mIsInSkinship == true )
			{
				if( mIsT2D == true )
					UpdateSkinshipTouchT2D();
				else
					UpdateSkinshipTouch();
			}
		}
		else
		{
			// Other scenes use the ordinary touch and Live2D expression updates instead of the
			// skinship ones.
			UpdateTouch();
			UpdateLive2DExpression();
		}

		UpdateTalkBox();

		// Chara Move
		UpdateL2DCharPos();

		UpdateLeftMenuMainDisplay();
		UpdateLeftMenu0Pos();
		UpdateLeftMenu1Pos();

		UpdateBackground();
		UpdateBanner();

		UpdateFirstWeekBonusTime();

		// Class AP only advances while its panel is active and the value is still below the
		// maximum.
		if (mClassMainObj.activeSelf && GData.mPvpData.classAP < GData.mPvpData.classMaxAP)
			UpdateClassAP();

		if (GFunction.ChkIsStartSearch() == true)
		{
			// Remaining time comes from elapsed ticks since the start, not from summed deltaTime.
			// For example, a 600 s search with a gap of 3,000,000,000 ticks (300 s) gives
			// mNowSearchTime 300.
			DateTime now = DateTime.Now;
			long gap = now.Ticks - GData.mSearchStartTicks;
			TimeSpan gapTime = new TimeSpan(gap);

			GData.mNowSearchTime = GData.mExploreTeamSearchTime - gapTime.TotalSeconds;

			if (GData.mNowSearchTime <= 0)
			{
				// At zero the search time becomes -1 and the hint flag is raised; the UI refresh
				// only happens while the home UI exists and is visible.
				GData.mExploreTeamSearchTime = -1;
				GData.mIsShowHint	 = true;

				if (UISingleton<UI_Home>.ExistAndVisible == true)
				{
					ChkSearchState();
					MonoSingleton<UI_Home>.Inst.UpdateSearchType();
				}
			}

			UpdateSearchTime();
		}

		if (GFunction.ChkIsPayBagStart() == true)
		{
			// Same elapsed-tick countdown as the search, applied to the pay-bag timer; at zero the
			// stored duration is reset to 0.
			DateTime now = DateTime.Now;
			long gap = now.Ticks - GData.mPayBagTimeTicks;
			TimeSpan gapTime = new TimeSpan(gap);

			GData.mNowPayBagShowTime = GData.mNowPayBagTime - gapTime.TotalSeconds;

			if (GData.mNowPayBagShowTime <= 0)
			{
				GData.mNowPayBagTime = 0;

				if (UISingleton<UI_Home>.ExistAndVisible == true)
					UpdatePayBagUI(false);
			}

			UpdatePayBagTime();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateSkinshipTouch()
	{
		// The bool cast uses Unity's object check, so a destroyed model also returns early.
		if ((bool)mLive2DModelMorale == false)
			return;
		mTouch.ProcessTouches();

		if (mTouch.mCurrentTouch.touchBegan == true)
		{
			int inIndex = -1;
			// At touch start the begin position is hit-tested, and a drag starts only on an index
			// the model reports as a sensor part.
			if (mSkinshipAi.GetTouchIndex( mLive2DCamera, mTouch.mCurrentTouch.beginPos.x, mTouch.mCurrentTouch.beginPos.y, out inIndex ) == true)
			{
				if (mLive2DModelMorale.IsSensorPartExist(inIndex) == true)
					mSkinshipAi.OnDragStart(inIndex); //< 현재 부위의 DRAG를 ON
			}
		}

		if (mTouch.mCurrentTouch.touching == true)
			mSkinshipAi.UpdateDragDelta(mTouch.mCurrentTouch.totalDelta * 0.1f);

		bool isFlicked = false;

		if (mTouch.mCurrentTouch.upslashed == true)
		{
			// For a slash, the part is found from the begin position, while the effect and look
			// target use the current position.
			Vector3		pos = mLive2DCamera.ScreenToWorldPoint( new Vector3( mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0.0f ) );

			int inIndex = -1;
			if (mSkinshipAi.GetTouchIndex( mLive2DCamera, mTouch.mCurrentTouch.beginPos.x, mTouch.mCurrentTouch.beginPos.y, out inIndex ) == true)
			{
				if (mLive2DModelMorale.IsSensorPartExist(inIndex) == true)
				{
					if (mSkinshipAi.OnFlick(inIndex) == true)
						isFlicked = true;

					// Maps a point from the model camera's world to viewport, then to the NGUI 2D
					// camera's world, then into this transform's local space, so the effect
					// appears over the touch.
					Vector3		screenPos = base.transform.InverseTransformPoint( NGUIUtil.CameraFor2DUI.ViewportToWorldPoint( mLive2DCamera.WorldToViewportPoint( pos ) ) );
					SkinshipEffect(screenPos, mSkinshipAi.LastAdd);
				}

				Vector3		lookPos = mLive2DRoot.InverseTransformPoint( pos );
				Vector3		eyePos = mLive2DRoot.InverseTransformPoint( mLive2DModelMorale.EyePos );
				// Makes y relative to the eye height so the gaze target is measured from the eyes.
				lookPos.y = lookPos.y - eyePos.y;
				mSkinshipAi.LookTo( lookPos );
			}
		}

		// A successful flick ends this frame's handling, which also skips brush, touch and the
		// touchEnded release below.
		if (isFlicked == true)
			return;

		// A brush takes precedence over a plain touch; both hit-test the current position.
		if (mTouch.mCurrentTouch.brushed == true)
		{
			Vector3		pos = mLive2DCamera.ScreenToWorldPoint( new Vector3( mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0.0f ) );

			int inIndex = -1;
			if (mSkinshipAi.GetTouchIndex( mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out inIndex ) == true)
			{
				if (mLive2DModelMorale.IsSensorPartExist(inIndex) == true)
				{
					mSkinshipAi.OnBrush(inIndex);

					Vector3		screenPos = base.transform.InverseTransformPoint( NGUIUtil.CameraFor2DUI.ViewportToWorldPoint( mLive2DCamera.WorldToViewportPoint( pos ) ) );
					SkinshipEffect(screenPos, mSkinshipAi.LastAdd);
				}

				Vector3		lookPos = mLive2DRoot.InverseTransformPoint( pos );
				Vector3		eyePos = mLive2DRoot.InverseTransformPoint( mLive2DModelMorale.EyePos );
				lookPos.y = lookPos.y - eyePos.y;
				mSkinshipAi.LookTo( lookPos );
			}
		}
		else if (mTouch.mCurrentTouch.touched == true)
		{
			Vector3		pos = mLive2DCamera.ScreenToWorldPoint( new Vector3( mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0.0f ) );

			// The sweet point is tested before body parts, so a tap there never counts as a part
			// touch.
			if (mSkinshipAi.IsTouchedSweetPoint(mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y) == true)
			{
				//< sweet point
				mSkinshipAi.OnSweetPont();

				Vector3		lookPos = mLive2DRoot.InverseTransformPoint( pos );
				Vector3		eyePos = mLive2DRoot.InverseTransformPoint( mLive2DModelMorale.EyePos );
				lookPos.y = lookPos.y - eyePos.y;
				mSkinshipAi.LookTo( lookPos );
			}
			else
			{
				int touchIndex = 0;
				if (mSkinshipAi.GetTouchIndex( mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out touchIndex ) == true)
				{
					if (mLive2DModelMorale.IsSensorPartExist(touchIndex) == true)
					{
						mSkinshipAi.OnTouch(touchIndex);

						Vector3		screenPos = base.transform.InverseTransformPoint( NGUIUtil.CameraFor2DUI.ViewportToWorldPoint( mLive2DCamera.WorldToViewportPoint( pos ) ) );
						SkinshipEffect(screenPos, mSkinshipAi.LastAdd);
					}

					Vector3		lookPos = mLive2DRoot.InverseTransformPoint( pos );
					Vector3		eyePos = mLive2DRoot.InverseTransformPoint( mLive2DModelMorale.EyePos );
					lookPos.y = lookPos.y - eyePos.y;
					mSkinshipAi.LookTo( lookPos );
				}
			}
		}

		if (mTouch.mCurrentTouch.touchEnded == true)
		{
			// On release, tracking is switched off, and both release and drag end are sent to the
			// AI.
			mLive2DModelMorale.SetTrakcing(false, true, true);
			mSkinshipAi.OnRelease();
			mSkinshipAi.OnDragEnd();
		}
	}

	/// <summary>
	/// 모든 관련 처리는 Touch2D에서 처리합니다.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateSkinshipTouchT2D()
	{
		// Hit tests go to mTouch2DModelMorale, while scoring still goes to mSkinshipAi; there is
		// no drag, flick or gaze handling here.
		if ((bool)mTouch2DModelMorale == false)
			return;
		mTouch.ProcessTouches();

		if (mTouch.mCurrentTouch.brushed == true)
		{
			Vector3		pos = mLive2DCamera.ScreenToWorldPoint( new Vector3( mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0.0f ) );

			int index2 = -1;
			if (mTouch2DModelMorale.GetTouchIndex(mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out index2) == true)
			{
				if (mTouch2DModelMorale.IsSensorPartExist(index2) == true)
				{
					mSkinshipAi.OnBrush(index2);

					Vector3		screenPos = base.transform.InverseTransformPoint( NGUIUtil.CameraFor2DUI.ViewportToWorldPoint( mLive2DCamera.WorldToViewportPoint( pos ) ));
					SkinshipEffect(screenPos, mSkinshipAi.LastAdd);
				}
			}
		}
		else if (mTouch.mCurrentTouch.touched == true)
		{
			Vector3		pos = mLive2DCamera.ScreenToWorldPoint( new Vector3( mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0.0f ) );

			if (mSkinshipAi.IsTouchedSweetPoint(mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y))
			{
				mSkinshipAi.OnSweetPont();
			}
			else
			{
				int index = -1;
				if (mTouch2DModelMorale.GetTouchIndex(mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out index) == true)
				{
					// Unlike the brush branch, a tap here calls OnTouch without an
					// IsSensorPartExist check.
					mSkinshipAi.OnTouch(index);

					Vector3		eyeScreenPos = base.transform.InverseTransformPoint( NGUIUtil.CameraFor2DUI.ViewportToWorldPoint( mLive2DCamera.WorldToViewportPoint( pos ) ));
					SkinshipEffect(eyeScreenPos, mSkinshipAi.LastAdd);
				}
			}
		}

		if ( mTouch.mCurrentTouch.touchEnded )
		{
			mSkinshipAi.OnRelease();
		}
	}
	
	/// <summary>
	/// 스킨쉽 진행 상황 체크
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateSkinshipInfo()
	{
		// Satisfaction is tested before expiry, so reaching 100 in the frame the timer runs out
		// counts as success.
		if (mIsInSkinship == true && mSkinshipTimer > 0.0f)
		{
			mSkinshipTimer -= Time.deltaTime;

			if (mSkinshipAi.SatisfyValue >= 100.0f)
			{
				CoroutineManager.StartCoroutineEx(PlaySkinshipSuccessEffect(), false);
			}
			else if (mSkinshipTimer <= 0.0f)
			{
				CoroutineManager.StartCoroutineEx(PlaySkinshipEndEffect(), false);
			}
		}

		// Satisfaction uses a 0–100 scale; a value of 75 fills three quarters of the bar.
		mSkinshipSatisfyBar.fillAmount = mSkinshipAi.SatisfyValue / 100.0f;

		// A negative timer is shown as 0, and N2 gives two decimals, so 3.456 shows as 3.46.
		mSkinshipTimeLabel.text = string.Format( "{0:N2}", mSkinshipTimer < 0 ? 0.0f : mSkinshipTimer);
	}
}
