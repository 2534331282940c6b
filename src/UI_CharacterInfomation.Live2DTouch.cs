/*
 * Runs each frame's touch handling and timers for a Live2D character. A tap either raises a touch
 * event for the hit area or turns the model's gaze toward the touch point. A drag makes the gaze
 * follow the finger, and a release stops it. The three timer fields are active only while
 * non-negative; each fires once on the frame it drops below zero and then stays negative.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Random = UnityEngine.Random;


public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateTouch()
    {
        // Touch input is ignored while the model is missing, hidden or still loading.
        if(mLive2DModel && mLive2DModel.Visible && !mIsLoading){
            mTouch.ProcessTouches(); 

            if (mTouch.mCurrentTouch.touchBegan)
            {
                int layerMask = mLive2DCamera.cullingMask;
                Vector3 touchPos = mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0f));
                var hits = Physics2D.OverlapPointAll(new Vector2(touchPos.x, touchPos.y), layerMask);
                foreach (Collider2D h in hits)
                {
                    var gameObject = h.gameObject;
                    // Any collider under the touch whose name contains "BaseMesh" cancels the
                    // whole tap, so no area event fires and the gaze does not move.
                    if (gameObject.name.Contains("BaseMesh"))
                    {
                        return;
                    }
                }

                int index;
                // The model tests its own hit areas in screen coordinates, so it takes the raw
                // touch position rather than touchPos.
                if (mLive2DModel.GetTouchIndex(mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out index))
                {
                    OnTouchEvent(index);
                }
                else
                {
                    // Local coordinates are scaled by 1.5 before focusing; for example, local
                    // (0.2, 0.4) gives FocusOn(0.3, 0.6).
                    Vector3 pos = mLive2DRoot.InverseTransformPoint(touchPos);
                    mLive2DModel.FocusOn(pos.x * 1.5f, pos.y * 1.5f);

                    // About one tap in ten on empty space also raises event 18.
                    if (UnityEngine.Random.value < 0.1f)
                    {
                        OnTouchEvent(18);
                    }
                }
            }
            else if (mTouch.mCurrentTouch.draging)
            {
                int cullingMask = mLive2DCamera.cullingMask;
                Vector3 v31 = mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0f));
                var hits = Physics2D.OverlapPointAll(new Vector2(v31.x, v31.y), cullingMask);
                foreach (Collider2D h in hits)
                {
                    var gameObject = h.gameObject;
                    if (gameObject.name.Contains("BaseMesh"))
                    {
                        // Dragging over a BaseMesh collider switches tracking off instead of just
                        // skipping the frame.
                        mLive2DModel.SetTrakcing(false, false, false);
                        return;
                    }
                }

                mLive2DModel.SetTrakcing(true, false, false);
                Vector3 v32 = mLive2DRoot.InverseTransformPoint(v31);
                // Uses the same 1.5 scaling as a tap, plus a 0.1 upward offset.
                mLive2DModel.FocusOn(v32.x * 1.5f, v32.y * 1.5f+0.1f);
            }
            else if (mTouch.mCurrentTouch.touchEnded)
            {
                mLive2DModel.SetTrakcing(false, false, false);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateLive2DExpression()
    {
        if (mLive2DModel)
        {
            if (mL2DBlushTimer >= 0f)
            {
                mL2DBlushTimer -= Time.deltaTime;
                // On expiry the model returns to its first expression file, blush and the other
                // value are cleared, eye light goes back to 1, and OppaiContinueTouchCount is
                // reset.
                if (mL2DBlushTimer < 0f)
                {
                    OppaiContinueTouchCount = 0;
                    mLive2DModel.PlayExpression(mLive2DModel.mExpFilesAy[0].name);
                    mLive2DModel.BlushVal = 0f;
                    mLive2DModel.EyeLightVal = 1f;
                    mLive2DModel.YandereVal = 0f;
                }
            }

            if (mL2DForcePlayTime > 0f)
            {
                mL2DForcePlayTime -= Time.deltaTime;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateLive2DTalk()
    {
        // Either model keeps this timer running; on expiry it plays the current talk message's
        // voice.
        if ((mLive2DModel || mTouch2DModel) && mVoice2Timer >= 0f)
        {
            mVoice2Timer -= Time.deltaTime;
            if (mVoice2Timer < 0f)
            {
                PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId));
            }
        }
    }
}
