/*
 * Shows a chapter intro overlay. OpenUI stores a callback and shows the screen, and OnShow then
 * calls ShowBak, which activates the title, number, sprite and particle objects, fills in the text
 * from the current stage's name and fades in the dark backdrop. When that fade ends, the effect
 * plays and a coroutine waits three seconds, fades everything out, runs the stored callback and
 * destroys the screen.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_Chapter : UISingleton<UI_Chapter>
{
    private UITexture mBakTexture;
    private UILabel mChapterTitle;
    private UILabel mChapterNum;
    private UISprite mChapterSprite;
    private ParticleSystem mOpenEff;
    private Action mEndFunc;

    private void ShowBak()
    {
        GameObjectUtil.SetGobjActive(mOpenEff.gameObject, true);
        GameObjectUtil.SetGobjActive(mChapterTitle.gameObject, true);
        GameObjectUtil.SetGobjActive(mChapterNum.gameObject, true);
        GameObjectUtil.SetGobjActive(mChapterSprite.gameObject, true);
        SetChapterStr();
        DOTweentUtil.FadeAlpha(mBakTexture, 1f, 0.25f, 0f, Ease.Linear, delegate
        {
            PlayEff();
            // This starts only after the backdrop fade completes, so the three-second hold counts
            // from full backdrop opacity.
            CoroutineManager.StartCoroutineEx(CloseChapter(), false);
        });
    }

    private void SetChapterStr()
    {
        TStageData stageData = GStageMgr.mStageData;
        TTextData textData2 = GData.mStageNameDic[stageData.stageID];
        string text = textData2.textStr;
        try
        {
            // For a name such as "A@B", the title gets "A" and the number gets "B". Without an
            // '@', array[1] throws and the catch logs it, so the title is already set while the
            // number keeps its old text.
            string[] array = text.Split('@');
            mChapterTitle.text = array[0];
            mChapterNum.text = array[1];
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message + "，数据没有@符号分割");
        }
    }

    private void PlayEff()
    {
        mOpenEff.Play();
        DOTweentUtil.FadeAlpha(mChapterTitle, 1f, 0.25f, 0f, Ease.Linear);
        DOTweentUtil.FadeAlpha(mChapterNum, 1f, 0.25f, 0f, Ease.Linear);
        DOTweentUtil.FadeAlpha(mChapterSprite, 1f, 0.25f, 0f, Ease.Linear);
    }

    private IEnumerator CloseChapter()
    {
        yield return new WaitForSeconds(3f);
        DOTweentUtil.FadeAlpha(mChapterTitle, 0f, 0.25f, 0f, Ease.Linear);
        DOTweentUtil.FadeAlpha(mChapterNum, 0f, 0.25f, 0f, Ease.Linear);
        DOTweentUtil.FadeAlpha(mChapterSprite, 0f, 0.25f, 0f, Ease.Linear);
        DOTweentUtil.FadeAlpha(mBakTexture, 0f, 0.25f, 0f, Ease.Linear, delegate
        {
            // The callback can be null if OpenUI received null, and it always runs before the
            // screen is destroyed.
            if (mEndFunc != null)
            {
                mEndFunc();
            }
            CloseAndDestroy();
        });
    }

    protected override void OnLoadComplete()
    {
        // The other methods dereference these fields without null checks, so each named child must
        // exist.
        mBakTexture = ComponentUtil.GetChildComponentByName<UITexture>(base.gameObject, "dark");
        mChapterTitle = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, "chapter_title");
        mChapterNum = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, "chapter_num");
        mChapterSprite = ComponentUtil.GetChildComponentByName<UISprite>(base.gameObject, "chapter_sprite");
        mOpenEff = ComponentUtil.GetChildComponentByName<ParticleSystem>(base.gameObject, "eff_chapterstar");
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            GameObjectUtil.SetGobjActive(mOpenEff.gameObject, false);
            GameObjectUtil.SetGobjActive(mChapterTitle.gameObject, false);
            GameObjectUtil.SetGobjActive(mChapterNum.gameObject, false);
            GameObjectUtil.SetGobjActive(mChapterSprite.gameObject, false);
            ShowBak();
        }
    }

    public void OpenUI(Action endFunc)
    {
        // Any running quick-loading effect is ended before the overlay shows.
        if (QuickLoadingEff.NowIsLoading)
        {
            QuickLoadingEff.LoadingEnd();
        }
        mEndFunc = endFunc;
        Show(true);
    }
}
