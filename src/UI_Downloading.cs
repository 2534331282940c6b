/*
 * A loading screen with a progress bar and a character portrait with name and info.
 * ShowDownloading resets the progress and title, then picks and loads a character if the screen is
 * hidden, and shows it. Callers move the target progress with GoNext, which sets or steps
 * mNowProgress. SetAddVal turns the gap into a per-frame step, and Update moves the bar fill
 * toward the target each frame. Hiding the screen hides and clears the character camera and the
 * background opened when it was shown.
 */
#region Using
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#endregion

public class UI_Downloading : UISingleton<UI_Downloading>
{
    const string UNSEL_IMG = "UIp_014";
    const string SEL_IMG = "UIp_014a";

    const int DLTITLE_STRID_OFFSET = 10040;
    const int MAX_UIKIND = 9;

    static readonly ushort[] SHOW_CHARAY = new ushort[] { 10024, 10017, 10016, 10005,
    10002, 10001, 10022, 10023 };

    UISprite mImgBar;
    UILabel mLblProgress;
    UILabel mLblName;
    UILabel mLblInfo;

    UIScrollView mScrollView;

    string mNowTitleStr;

    int mNowShowCharIdx;

    float mNowProgress;
    float mAddVal;

    void Update()
    {
        if (mImgBar != null)
        {
            ShowBarInfo();
        }
    }

    /// <summary>
    /// Example: fill 0.2 and target 0.5 give a step of 0.03, so the fill reads 0.23, 0.26, and so
    /// on, and reaches the target in about ten frames. The step is fixed once computed, so the fill
    /// can pass the target by less than one step. A target above 1 snaps the fill full.
    /// </summary>
    void ShowBarInfo()
    {
        if (mNowProgress > 1.0f)
        {
            mImgBar.fillAmount = 1.0f;
        }
        else if (mImgBar.fillAmount < mNowProgress)
        {
            mImgBar.fillAmount += mAddVal;
        }

        // The fill is shown as a whole percentage after the title, e.g. 0.456 gives 46%.
        mLblProgress.text = mNowTitleStr + string.Format(Consts.G_RETRIVE_PASSWORD_TIPSTR, mImgBar.fillAmount * 100.0f);
    }

    void ResetForm()
    {
        mImgBar.fillAmount = 0.0f;
        mLblProgress.text = Consts.G_NULL_STR;
        MonoSingleton<UI_BackGround>.Inst.OpenBg( 1 );
    }

    void SetChar()
    {
        ushort showID = SHOW_CHARAY[mNowShowCharIdx];

        Com_L2DCamera.mInst.SetCharVisible(showID);
        mLblName.text = GFunction.GetCharName(showID);
        mLblInfo.text = GFunction.GetCharInfo(showID);

        // Puts the scroll view back at its start so new info text is not shown at the old scroll
        // offset.
        mScrollView.ResetPosition();
    }

    void SetAddVal()
    {
        if (mImgBar != null)
        {
            // The step is one tenth of the remaining gap. If the fill is already at or past the
            // target, the old step stays, but Update adds nothing.
            if (mImgBar.fillAmount < mNowProgress)
                mAddVal = (mNowProgress - mImgBar.fillAmount) / 10f;
        }
    }

    protected override void OnLoadComplete()
    {
        mImgBar = ComponentUtil.GetComponent<UISprite>(ResName + "/_DLBarRoot/mImgBar");
        mLblProgress = ComponentUtil.GetComponent<UILabel>(ResName + "/_DLBarRoot/mLblProgress");
        mLblName = ComponentUtil.GetComponent<UILabel>(ResName + "/_CharInfoRoot/_NameBackImgLine/mLblName");
        mLblInfo = ComponentUtil.GetComponent<UILabel>(ResName + "/_CharInfoRoot/mLblInfo");
        mScrollView = ComponentUtil.GetComponent<UIScrollView>(ResName + "/_CharInfoRoot");
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ResetForm();
            SetChar();
            Com_L2DCamera.mInst.Show(true);

            if (MonoSingleton<CameraEff>.Inst.IsNoScreen)
            {
                MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.FadeIn, 1.0f, Color.white, null, 0);
            }
        }
        else
        {
            Com_L2DCamera.mInst.Show(false);
            Com_L2DCamera.mInst.Clear();
            MonoSingleton<UI_BackGround>.Inst.Show(false);
        }
    }

    #region 外部函数

    public IEnumerator ShowDownloading( int titleTextID )
    {
        mNowProgress = 0f;
        mNowTitleStr = GFunction.GetCommStr(titleTextID);

        if (mNowTitleStr == string.Empty)
        {
            mNowTitleStr = Consts.G_NULL_STR;
        }

        // Only a hidden screen picks and loads a new character; a call while visible keeps the
        // current one and only resets progress and title.
        if (!Visible)
        {
            // Enter kind 0 or the first title id always shows the first character; otherwise the
            // draw is taken modulo the array length to pick an index.
            if (Main.mInst.mEnterKind == 0 || titleTextID == DLTITLE_STRID_OFFSET)
            {
                mNowShowCharIdx = 0;
            }
            else
            {
                mNowShowCharIdx = GData.mRandomSeed.Next() % SHOW_CHARAY.Length;
            }

            MonoSingleton<AudioSys>.Inst.PlayMusic( 99 );

            // The coroutine waits for the character to load before Show, so SetChar in OnShow acts
            // on a loaded character.
            yield return Com_L2DCamera.mInst.LoadChar(SHOW_CHARAY[mNowShowCharIdx], true);
        }

        Show(true);
    }

    /// <summary>
    /// Sets the target directly.
    /// </summary>
    public void GoNext( float progressNum )
    {
        mNowProgress = progressNum;
        SetAddVal();
    }

    public void GoNext()
    {
        if (mNowProgress < 1.0f)
        {
            // Adds a fixed step, clamps at 1, and stops adding once the target reaches 1.
            mNowProgress += 0.011904762f;

            if (mNowProgress > 1.0f)
            {
                mNowProgress = 1f;
            }

            SetAddVal();
        }
    }
    #endregion
}

public static class Consts
{
    public const string G_NULL_STR = "";
    public const string G_NEXT_LINE_STR = "\n";
    // The download percentage after the title, e.g. "45%".
    public const string G_RETRIVE_PASSWORD_TIPSTR = "{0:F0}%";
}
