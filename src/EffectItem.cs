/*
 * Wraps a spawned visual effect as a sortable world object: Init gathers its renderers, panels and
 * particle systems, and UpdateSortOrder layers them over a base order. Update destroys the object
 * once its timeout runs out, unless it loops or is paused. Callers can rescale it, change its
 * speed, pause it, or tween its position and height, with jumps split into a rising and a falling
 * tween. Init must run first, since the other methods walk the lists it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class EffectItem : WorldObject2D {
    /// <summary>
    /// Looping effects never time out in Update and are not destroyed when disabled.
    /// </summary>
    public bool mIsLoop = false;
   
    /// <summary>
    /// Zero turns off self-destruction; Init only raises this value, so a preset value acts as a
    /// minimum.
    /// </summary>
    public float mTimeOutTime = 0;
    public MecanimController mManager = null;

    private bool mPaused = false;

    private float mJumpTime = 0;
    private float mLandHeight = 0;
    private float mDeltaTime = 0;



    Tween mMoveTween;
    Tween mJumpTween;

    /// <summary>
    /// Authored sorting orders, index-aligned with mRenderers; mOriginalOffsets2 does the same for
    /// mPanels.
    /// </summary>
    List<int> mOriginalOffsets;
    List<int> mOriginalOffsets2;

    List<UIPanel> mPanels = null;
    List<Renderer> mRenderers;
    private ParticleSystem mEffobj;

    /// <summary>
    /// Collects the renderers and panels under the effect with their own sort orders, which
    /// UpdateSortOrder keeps as offsets; isAddPanel first gives the effect a panel of its own. The
    /// timeout is the run of its longest particle system, so a non-looping effect removes itself.
    /// </summary>
    public void Init(bool isAddPanel)
    {
        if (isAddPanel && gameObject.GetComponent<UIPanel>() == null)
        {
            gameObject.AddComponent<UIPanel>();
        }
        mRenderers = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
        mPanels = new List<UIPanel>(GetComponentsInChildren<UIPanel>(true));
        mOriginalOffsets = new List<int>();
        mOriginalOffsets2 = new List<int>();
        for (int i = 0; i < mRenderers.Count; ++i)
        {
            mOriginalOffsets.Add(mRenderers[i].sortingOrder);
        }
        for (int i = 0; i < mPanels.Count; ++i)
        {
            mOriginalOffsets2.Add(mPanels[i].sortingOrder);
        }

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        mEffobj = (particles.Length > 0) ? particles[0] : null;
        for (int i = 0; i < particles.Length; ++i)
        {
            mTimeOutTime = Mathf.Max(mTimeOutTime, particles[i].duration);
        }
    }

    private void Update()
    {
        if (mPaused == true)
        {
            return;
        }

        if (mTimeOutTime > 0)
        {
            if( mIsLoop )
            {
                return;
            }

            // Clearing the timeout stops this branch from firing again before Destroy takes effect
            // at the end of the frame.
            if (GFunction.ChkTimeOut(ref mDeltaTime, Time.deltaTime, mTimeOutTime) == true)
            {
                mEffobj = null;
                mTimeOutTime = 0;
                Destroy(gameObject);
            }
        }
    }

    protected override void UpdateSortOrder()
    {
        int renderIdx = 0, PanelIdx = 0;

        for (renderIdx = 0; renderIdx < mRenderers.Count; ++renderIdx)
        {
            // Authored orders act as offsets over the base: a base of 100 and an authored order of
            // 3 give 103, which keeps the effect's internal layering.
            mRenderers[renderIdx].sortingOrder = mCurrentSortOrder + mOriginalOffsets[renderIdx];
        }

        for (PanelIdx = 0; PanelIdx < mPanels.Count; ++PanelIdx)
        {
            mPanels[PanelIdx].sortingOrder = mCurrentSortOrder + mOriginalOffsets2[PanelIdx];
        }
    }

    public void SetScale(float scale)
    {
        for (int i = 0; i < mRenderers.Count;++i )
        {
            var p = mRenderers[i].GetComponent<ParticleSystem>();
            if( p != null )
            {
                // Multiplies rather than sets, so calls compound: calling with 0.5 twice leaves a
                // quarter of the authored size.
                p.startSize *= scale;
            }
        }
    }

    public void SetSpeed(float speed)
    {
        for (int i = 0; i < mRenderers.Count; ++i)
        {
            var p = mRenderers[i].GetComponent<ParticleSystem>();
            if (p != null)
            {
                p.playbackSpeed = speed;
            }
        };

        if (speed == 0.0f)
            return;

        // The timeout shrinks with faster playback: 2 seconds at speed 2 becomes 1 second. Speed 0
        // freezes the particles but leaves the timeout unchanged. Repeated calls compound.
        mTimeOutTime *= 1.0f / speed;
    }

    void OnDisable()
    {
        // While this tutorial check is positive, the effect is left alone on disable.
        if(UI_NoviceTeaching.CheckStep(201, -1) > 0)
        {
            return;
        }

        // Non-looping effects unregister from their controller before destroying themselves;
        // looping ones survive being disabled.
        if (mIsLoop == false)
        {
            if( mManager != null )
            {
                mManager.DelManageEffect(this);
            }
            Destroy(gameObject);
        }
    }

    private void JumpTo(float time, float height, float landHeight)
    {
        if (mJumpTween != null)
            mJumpTween.Kill();
        // Rise and fall each take half the time: 1 second gives 0.5 up with OutSine, then 0.5 down
        // with InSine to landHeight. Killing the old tween first stops two tweens driving the same
        // value.
        mJumpTime = time / 2;
        mLandHeight = landHeight;

        mJumpTween = DOTweentUtil.LocalFloat(this, height, mJumpTime, Ease.OutSine, OnJumpReachTop);
    }

    private void OnJumpReachTop()
    {
        if (mJumpTween != null)
            mJumpTween.Kill();

        mJumpTween = DOTweentUtil.LocalFloat(this, mLandHeight, mJumpTime, Ease.InSine);
    }

    public void Pause(bool isPause)
    {
        for (int i = 0; i < mRenderers.Count; ++i)
        {
            var renderer = mRenderers[i].GetComponent<ParticleSystem>();
            if (renderer != null)
            {
                if (isPause == true)
                {
                    renderer.Pause();
                }
                else
                {
                    renderer.Play();
                }
            }
        }
        for (int j = 0; j < mPanels.Count; j++)
        {
            for (int i = 0; i < mPanels[j].widgets.Count; i++ )
            {
                UISpriteAnimation rAnimation = mPanels[j].widgets[i].GetComponent<UISpriteAnimation>();
                if (rAnimation != null)
                {
                    if (isPause == true)
                    {
                        rAnimation.Pause();
                    }
                    else
                    {
                        rAnimation.Play();
                    }
                }
            }
        }
        // The flag also halts Update, so paused time does not count toward the timeout.
        mPaused = isPause;
    }

    public void MoveTo(TMoveTo moveTo, Ease easeType, bool isMoveHeight)
    {
        if (mMoveTween != null)
            mMoveTween.Kill();
        // Only x and y of endPos move the object; z is tweened through LocalFloat, over the same
        // duration and ease, only when isMoveHeight is set.
        mMoveTween = DOTweentUtil.LocalMove(this, new Vector2(moveTo.endPos.x, moveTo.endPos.y), moveTo.spendSecs, easeType, null);

        if (isMoveHeight)
        {
            if (mJumpTween != null)
                mJumpTween.Kill();

            mJumpTween = DOTweentUtil.LocalFloat(this, moveTo.endPos.z, moveTo.spendSecs, easeType);
        }
    }

    public void JumpTo(TMoveTo moveTo, float jumpPower, Ease easeType)
    {
        MoveTo(moveTo, easeType, false);
        // Passing false above leaves height to the jump. The peak is jumpPower above the current
        // HeightLocal (height 2 and power 3 give 5), and the effect lands at endPos.z.
        JumpTo(moveTo.spendSecs, jumpPower + HeightLocal, moveTo.endPos.z);
    }
}
