/*
 * Drives a short loading screen whose sprite bar fills toward mProgress, a value set from outside.
 * OpenUI(true) sets the static flag, resets progress and shows the panel, which fades in.
 * OpenUI(false) fades out and only hides the panel via Show(false), so it stays built for reuse.
 */
using UnityEngine;

public class UI_LoadingShort : UISingleton<UI_LoadingShort>
{
    /// <summary>
    /// Target fill between 0 and 1; while it is 0 or less, Update does not touch the bar.
    /// </summary>
    public float mProgress;

    public static bool mIsLoading = false;

    private UIPanel mPanel;
    private TweenAlpha mTweenAlpha;

    private UISprite mImgBar;

    private void Update()
    {
        if (mImgBar != null && mProgress > 0)
        {
            if (mImgBar.fillAmount > 1)
            {
                mImgBar.fillAmount = 1;
            }
            else if (mImgBar.fillAmount < mProgress)
            {
                // Growth is per frame, not per second, and never goes down, e.g. going from 0 to a
                // target of 0.5 takes 100 frames.
                mImgBar.fillAmount += 0.005f;
            }
        }
    }

    private void OpenUITween()
    {
        mTweenAlpha.SetOnFinished( new EventDelegate.Callback(OnOpenUI) );
        mTweenAlpha.PlayForward();
    }

    private void OnOpenUI()
    {
        // Forces full alpha once the fade-in ends, and OnCloseUI forces zero once the fade-out
        // ends, so the panel does not stop partway.
        mPanel.alpha = 1;
    }

    private void CloseUITween()
    {
        mTweenAlpha.SetOnFinished(new EventDelegate.Callback(OnCloseUI));
        mTweenAlpha.PlayReverse();
    }

    private void OnCloseUI()
    {
        mPanel.alpha = 0;
        Show(false);
    }

    protected override void OnLoadComplete()
    {
        mPanel = ComponentUtil.GetComponent<UIPanel>(ResName + "/" + ResName);
        mTweenAlpha = ComponentUtil.GetComponent<TweenAlpha>(ResName + "/" + ResName);
        mImgBar = ComponentUtil.GetComponent<UISprite>(ResName + "Bar");
        mImgBar.fillAmount = 0;
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            mImgBar.fillAmount = 0;
            OpenUITween();
        }
    }

    public void OpenUI(bool isShow)
    {
        if (isShow)
        {
            mIsLoading = true;
            mProgress = 0;
            Show(true);
        }
        else
        {
            mIsLoading = false;
            CloseUITween();
        }
    }
}
