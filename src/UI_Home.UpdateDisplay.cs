/*
 * Runs the home screen's per-frame work: touch input on the current Live2D model, expression and
 * talk-box timers, the background fade, and the left menu's slide animations. Each method counts
 * its own timer fields down by Time.deltaTime, treats a negative value as idle, and acts on the
 * frame a timer crosses below zero. Other parts of the class start an effect by writing these
 * timers and state fields. The methods share no data except the talk box reading the model's
 * talking state and touches reaching OnTouchEvent.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using DG.Tweening;

public partial class UI_Home : UISingleton<UI_Home>
{
    private static class U3D
    {
        // Every widget of this screen is named with this prefix.
        public const string UI = "UI_";
    }

    /// <summary>
    /// Does nothing unless a Live2D model is current. On touch-began or drag, the touch is dropped
    /// when IsUIOnTop returns false or when a collider under the point has a name containing the
    /// widget prefix. A tap that GetTouchIndex reports as a hit goes to OnTouchEvent, and a miss
    /// makes the model look toward the point. A drag also turns tracking on, and a released touch
    /// turns it off.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateTouch()
    {
        //update l2d touch
        if (mLive2DCurrent)
        {
            // Must run before mCurrentTouch is read so the began, dragging and ended flags
            // describe this frame.
            mTouch.ProcessTouches();

            if (mTouch.mCurrentTouch.touchBegan)
            {
                if (!IsUIOnTop(mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0))))
                {
                    return;
                }
                // Passing the camera's culling mask limits the query to colliders on layers this
                // camera renders, so widgets on other layers never block the touch.
                Collider2D[] details = Physics2D.OverlapPointAll(new Vector2(mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0)).x, mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0)).y), mLive2DCamera.cullingMask);
                if (details.Length > 0)
                {
                    foreach (var item in details)
                    {
                        if (item.gameObject.name.Contains(U3D.UI))
                        {
                            return;
                        }
                    }
                }
                int index;
                // When GetTouchIndex returns true, the index it outputs is the value handed to
                // OnTouchEvent.
                if (mLive2DCurrent.GetTouchIndex(mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out index))
                {
                    OnTouchEvent(index);
                }
                else
                {
                    // Converting into mLive2DRoot's local space makes the focus relative to the
                    // model root, then it is scaled by 1.5; a local point of (0.4, -0.2) becomes
                    // FocusOn(0.6, -0.3).
                    Vector3 pos = mLive2DRoot.InverseTransformPoint(mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0)));
                    mLive2DCurrent.FocusOn(pos.x * 1.5f, pos.y * 1.5f);
                }
            }
            else if (mTouch.mCurrentTouch.draging)
            {
                if (!IsUIOnTop(mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0))))
                {
                    return;
                }
                Collider2D[] details = Physics2D.OverlapPointAll(new Vector2(mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0)).x, mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0)).y), mLive2DCamera.cullingMask);
                if (details.Length > 0)
                {
                    foreach (var item in details)
                    {
                        if (item.gameObject.name.Contains(U3D.UI))
                        {
                            // Dragging over a prefixed widget stops tracking, so the model does
                            // not follow a finger that is working the UI.
                            mLive2DCurrent.SetTrakcing(false, false, false);
                            return;
                        }
                    }
                }
                mLive2DCurrent.SetTrakcing(true, false, false);
                Vector3 pos = mLive2DRoot.InverseTransformPoint(mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0)));
                mLive2DCurrent.FocusOn(pos.x * 1.5f, pos.y * 1.5f);
            }
            else if (mTouch.mCurrentTouch.touchEnded)
            {
                mLive2DCurrent.SetTrakcing(false, false, false);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateLive2DExpression()
    {
        // No model means the blush timer and force-play timer are left untouched until one is set.
        if (!mLive2DCurrent)
        {
            return;
        }
        if (mL2DBlushTimer >= 0)
        {
            mL2DBlushTimer -= Time.deltaTime;
            // Runs only on the frame the blush timer drops below zero; the timer then stays
            // negative, so the reset fires once until something sets the timer again. mExpFilesAy
            // must hold at least one entry.
            if (mL2DBlushTimer < 0)
            {
                OppaiContinueTouchCount = 0;
                mLive2DCurrent.PlayExpression(mLive2DCurrent.mExpFilesAy[0].name);
                mLive2DCurrent.BlushVal = 0;
                mLive2DCurrent.EyeLightVal = 1;
                mLive2DCurrent.YandereVal = 0;
            }
        }
        if (mL2DForcePlayTime > 0)
        {
            // Only counted down while positive, so it stops at or just below zero.
            mL2DForcePlayTime -= Time.deltaTime;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateTalkBox()
    {
        // A negative display timer means no talk box is showing.
        if (mTalkDisplayTimer < 0)
        {
            return;
        }
        // While mVoice2Timer is non-negative it acts as a delay; the box appears and the voice
        // starts only when it expires.
        if (mVoice2Timer >= 0)
        {
            mVoice2Timer -= Time.deltaTime;
            if (mVoice2Timer < 0)
            {
                SetTalkBoxDisplay(true, 0);
                PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId));
            }
        }
        else
        {
            // The display timer also counts down while characters are still being revealed.
            mTalkDisplayTimer -= Time.deltaTime;
            if (mStringNowShowIndex < mStringToShow.Length)
            {
                mStringStepTimer -= Time.deltaTime;
                if (mStringStepTimer <= 0)
                {
                    // Adding the gap rather than assigning keeps the overshoot: with a gap of 0.05
                    // and a timer at -0.02 the next step is due in 0.03 s. At most one character
                    // is revealed per frame.
                    mStringStepTimer += MESSAGE_STEP_GAP;
                    mStringNowShowIndex++;
                    // The visible text is the window from mStringNowStartIndex up to the reveal
                    // index.
                    string shown = mStringToShow.Substring(mStringNowStartIndex, mStringNowShowIndex - mStringNowStartIndex);
                    // Skip mode shows the whole string at once, but the index still advances one
                    // step at a time, so the end phase starts only after the full length is
                    // stepped.
                    if (mIsSkipStepping)
                    {
                        mTalkPanelWord.text = mStringToShow;
                    }
                    else
                    {
                        mTalkPanelWord.text = shown;
                        // A processed length that differs from the assigned text moves the window
                        // start forward 15 characters, dropping the oldest text.
                        if (mTalkPanelWord.processedText.Length != shown.Length)
                        {
                            mStringNowStartIndex += 15;
                            mTalkPanelWord.text = mStringToShow.Substring(mStringNowStartIndex, mStringNowShowIndex - mStringNowStartIndex);
                        }
                    }
                    // An inline "<vN/>" tag at the reveal point pauses for N milliseconds and is
                    // cut from the string. For "Hi<v500/>there" at index 2, "/>" is at 7 and the
                    // number is Substring(4, 3) = "500", giving a 0.5 s pause, and the string
                    // becomes "Hithere". If N does not parse, the tag is left in place.
                    if (mStringToShow.IndexOf("<v", mStringNowShowIndex) == mStringNowShowIndex)
                    {
                        int index = mStringToShow.IndexOf("/>", mStringNowShowIndex);
                        if (index > mStringNowShowIndex)
                        {
                            int time;
                            if (int.TryParse(mStringToShow.Substring(mStringNowShowIndex + 2, index - mStringNowShowIndex - 2), out time))
                            {
                                mStringStepTimer = time / 1000f;
                                mStringToShow = mStringToShow.Substring(0, mStringNowShowIndex) + mStringToShow.Substring(index + 2);
                            }
                        }
                    }
                }
            }
            else
            {
                if (!IsCurrentLive2DTalking())
                {
                    // Together with the subtraction above, the box drains at six times normal
                    // speed once the voice has stopped.
                    mTalkDisplayTimer -= Time.deltaTime * 5;
                }
                if (mTalkDisplayTimer < 0)
                {
                    // Hiding the box leaves the timer negative, so the guard at the top skips
                    // later frames.
                    SetTalkBoxDisplay(false, 0);
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateL2DCharPos()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateBackground()
    {
        // Fades in from black to white: with a transition time of 0.5 and 0.25 left, the fill is
        // 0.5 and the image is mid grey. The clamps hold the fill in 0 to 1 when the timer
        // overshoots.
        if (mBackgroundInTimer >= 0)
        {
            mBackgroundInTimer -= Time.deltaTime;
            float fillAmount = (MENU_DISPLAY_TRANSITION_TIME - mBackgroundInTimer) / MENU_DISPLAY_TRANSITION_TIME;
            fillAmount = Mathf.Max(0, fillAmount);
            fillAmount = Mathf.Min(1, fillAmount);
            Color c = Color.Lerp(Color.black, Color.white, fillAmount);
            mBackground.color = c;
        }
        if (mBackgroundOutTimer >= 0)
        {
            mBackgroundOutTimer -= Time.deltaTime;
            // Fading out runs the fill from 1 down to 0, so the image goes from white to black.
            float fillAmount = mBackgroundOutTimer / MENU_DISPLAY_TRANSITION_TIME;
            fillAmount = Mathf.Max(0, fillAmount);
            fillAmount = Mathf.Min(1, fillAmount);
            Color c = Color.Lerp(Color.black, Color.white, fillAmount);
            mBackground.color = c;
            // When the fade-out ends, the texture is swapped while the image is black and a
            // fade-in starts on the next frame.
            if (mBackgroundOutTimer < 0)
            {
                mBackgroundInTimer = MENU_DISPLAY_TRANSITION_TIME;
                SetHomeBgTexture(GetActiveScene());
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateLeftMenuMainDisplay()
    {
        const float MENU_UPDATE_GAP = MENU_DISPLAY_DELAY_TIME;
        const float MENU_TIME_MAX = MENU_DISPLAY_TRANSITION_TIME;
        // States 1 and 3 animate the menu; other values do nothing here, and 1 and 3 end in 2 and
        // 0.
        if (mMenuState < 0)
        {
            return;
        }
        switch (mMenuState)
        {
            case 1:
                {
                    if (mMenuDisplayTimer >= 0)
                    {
                        float fillAmountBefore = (MENU_TIME_MAX - mMenuDisplayTimer) / MENU_TIME_MAX;
                        mMenuDisplayTimer -= Time.deltaTime;
                        float fillAmount = (MENU_TIME_MAX - mMenuDisplayTimer) / MENU_TIME_MAX;

                        for (int i = 0; i < mLeftMenuPanelAy.Length; i++)
                        {
                            // Panel i starts its tween on the frame the fill crosses i * gap /
                            // max, staggering the panels. With a gap of 0.05 and a max of 0.5,
                            // panels 0, 1 and 2 start at 0, 0.05 and 0.1 s. mLeftMenuTweenAy and
                            // mLeftMenuOriginalPosAy must be at least as long as the panel array.
                            if (fillAmountBefore <= i * MENU_UPDATE_GAP / MENU_TIME_MAX && fillAmount > i * MENU_UPDATE_GAP / MENU_TIME_MAX)
                            {
                                // State 1 slides each panel out by MENU_HIDE_POS with an
                                // accelerating ease.
                                mLeftMenuTweenAy[i] = DOTweentUtil.LocalMove(mLeftMenuPanelAy[i].transform, mLeftMenuOriginalPosAy[i] + MENU_HIDE_POS, MENU_DISPLAY_TRANSITION_TIME_2, Ease.InQuad, null);
                            }
                        }
                    }
                    else
                    {
                        // The menu is unlocked once every stagger point has passed. A pending jump
                        // only clears its flag; otherwise an existing selection reopens the first
                        // left menu.
                        mMenuState = 2;
                        LockMenu(false);
                        if (mIsJumpMenu)
                        {
                            mIsJumpMenu = false;
                        }
                        else if (mCurrentSelection >= 0)
                        {
                            SetLeftMenu0Display(true, -1);
                        }
                    }
                    break;
                }
            case 3:
                {
                    if (mMenuDisplayTimer >= 0)
                    {
                        float fillAmountBefore = (MENU_TIME_MAX - mMenuDisplayTimer) / MENU_TIME_MAX;
                        mMenuDisplayTimer -= Time.deltaTime;
                        float fillAmount = (MENU_TIME_MAX - mMenuDisplayTimer) / MENU_TIME_MAX;

                        for (int i = 0; i < mLeftMenuPanelAy.Length; i++)
                        {
                            if (fillAmountBefore <= i * MENU_UPDATE_GAP / MENU_TIME_MAX && fillAmount > i * MENU_UPDATE_GAP / MENU_TIME_MAX)
                            {
                                // State 3 slides each panel back to its original position with a
                                // decelerating ease.
                                mLeftMenuTweenAy[i] = DOTweentUtil.LocalMove(mLeftMenuPanelAy[i].transform, mLeftMenuOriginalPosAy[i], MENU_DISPLAY_TRANSITION_TIME_2, Ease.OutQuad, null);
                            }
                        }
                    }
                    else
                    {
                        mMenuState = 0;
                        LockMenu(false);
                        if (GData.mIsNovice)
                        {
                            // Each tutorial check runs only if the ones before it returned false,
                            // and the last one runs whenever all three do.
                            if (!UI_NoviceTeaching.CheckNovice(201, 201024)
                                && !UI_NoviceTeaching.CheckNovice(203, 300)
                                && !UI_NoviceTeaching.CheckNovice(204, 401))
                            {
                                UI_NoviceTeaching.CheckNovice(205, 501);
                            }
                        }
                        else if (GData.mIsInFirstTime)
                        {
                            UI_NoviceTeaching.CheckFirstTimeTeach(217, 1703);
                        }
                        else if (mIsCheckPackage && GData.PlayerPackageCount > 180 && !GData.PlayerPackageReminder)
                        {
                            // Setting the reminder flag makes this message show only once while
                            // the package count stays above 180, until the flag is cleared.
                            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60098, OnBagFullMsg);
                            GData.PlayerPackageReminder = true;
                        }
                    }
                    break;
                }
        }
    }

}
