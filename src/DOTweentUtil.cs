/*
 * Wraps DOTween so a single call builds one tween for an NGUI panel, widget, label or sprite, a 2D
 * world object, a Transform, a Material, a sound box or a texture, sets its ease, delay and
 * completion callback, and returns the Tweener or Sequence so the caller can chain on it or keep
 * it. Most helpers use DOTween.To in one of two ways: a getter and setter pair, which lets DOTween
 * read the start value from the target, or a float setter with an explicit start value, which is
 * either passed in or read from the target when the method is called. The methods share no state,
 * so each call yields an independent tween, and every method is marked NoInlining.
 */
using UnityEngine;
using DG.Tweening;

public static class DOTweentUtil
{
    #region UIPanel

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener TweenTransparent(this UIPanel target, float to, float time, Ease easeType, TweenCallback callbackFunc = null)
    {
        // The getter lets DOTween read the panel's alpha itself, so the fade begins from whatever
        // alpha the panel has, with no start value passed in.
        return DG.Tweening.DOTween.To(
                                        () => target.alpha,
                                        (x) => target.alpha = x,
                                        to, time
                                        ).SetEase(easeType).OnComplete(callbackFunc);
    }



    #endregion UIPanel

    #region String / Text
    /// <summary>
    /// 라벨의 문구를 타이핑 하는것처럼 연출합니다.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener ScrambleString(this UILabel targetLabel, string targetString, float time = 1f, ScrambleMode type = ScrambleMode.All, TweenCallback callbackFunc = null)
    {
        // SetOptions(true, type, null) turns on rich text handling and passes no custom scramble
        // characters, so the ScrambleMode decides which characters fill the part of the text that
        // is not yet revealed. The tween morphs from the label's current text into targetString.
        return DG.Tweening.DOTween.To(() => targetLabel.text, (x) => targetLabel.text = x, targetString, time)
            .SetOptions(true, type, null)
            .OnComplete(callbackFunc);
    }

	#endregion String / Text

    #region Vecctor2

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalMove(this WorldObject2D moveTarget, Vector2 endPos, float spendSecs, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        // This is the Vector2 form of the getter and setter tween, which moves Position2DLocal to
        // endPos.
        return DG.Tweening.DOTween.To(()=> moveTarget.Position2DLocal, 
            (x)=> moveTarget.Position2DLocal = x, endPos, spendSecs).SetEase(easeType).OnComplete(callbackFunc);
    }

    #endregion Vecctor2

    #region Float

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalFloat(this WorldObject2D moveTarget, float endPos, float spendSecs, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        // It works the same way as the Vector2 move above, but it tweens the single float
        // HeightLocal instead of a position.
        return DG.Tweening.DOTween.To(() => moveTarget.HeightLocal,
            (x) => moveTarget.HeightLocal = x, endPos, spendSecs).SetEase(easeType).OnComplete(callbackFunc);
    }
    #endregion Float
    #region Transform

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalMove(this Transform moveTarget, Vector3 endPos, float spendSecs, TweenCallback callbackFunc = null)
    {
        // This is the only Transform LocalMove overload that takes no ease, and it forces
        // Ease.Linear.
        return moveTarget.DOLocalMove(endPos, spendSecs).SetEase(Ease.Linear).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalMove(this Transform moveTarget, Vector3 endPos, float spendSecs, float delaySecs, TweenCallback callbackFunc = null)
    {
        // No SetEase is called here, so this overload uses DOTween's default ease, unlike its
        // neighbours, which use Linear or a given ease.
        return moveTarget.DOLocalMove(endPos, spendSecs).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalMove(this Transform moveTarget, Vector3 endPos, float spendSecs, float delaySecs, Ease easeType, TweenCallback callbackFunc = null)
    {
        return moveTarget.DOLocalMove(endPos, spendSecs).SetDelay(delaySecs).SetEase(easeType).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalMove(this Transform moveTarget, Vector3 endPos, float spendSecs, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        return moveTarget.DOLocalMove(endPos, spendSecs).SetEase(easeType).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalMove(this Transform moveTarget, Vector3 endPos, float spendSecs, AnimationCurve animCruve = null, TweenCallback callbackFunc = null)
    {
        // The AnimationCurve is used as the ease, so the curve sampled over the duration shapes
        // the progress of the move.
        return moveTarget.DOLocalMove(endPos, spendSecs).SetEase(animCruve).OnComplete(callbackFunc);
    }
    #endregion Transform

    #region GameObject

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalMove(this GameObject moveTarget, Vector3 endPos, float spendSecs, TweenCallback callbackFunc = null)
    {
        // A TweenCallback argument fits the three-parameter Transform overload exactly, with no
        // defaults needed, so this call resolves to the Linear version above.
        return DOTweentUtil.LocalMove(moveTarget.transform, endPos, spendSecs, callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Sequence LocalJump(this GameObject moveTarget, Vector3 endPos, float jumpPower, float spendSecs, TweenCallback callbackFunc = null)
    {
        // The 1 means a single jump arc from the current local position to endPos, reaching a
        // height of jumpPower. DOLocalJump returns a Sequence, so SetEase and OnComplete apply to
        // the whole jump.
        return moveTarget.transform.DOLocalJump(endPos, jumpPower, 1, spendSecs).SetEase(Ease.Linear).OnComplete(callbackFunc);
    }

    #endregion GameObject

    #region Material Alpha

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener FadeAlpha(this Material fadeTarget, float endValue, float spendSecs)
    {
        // A call with only endValue and spendSecs resolves here rather than to the delay overload,
        // because this one needs no default value filled in.
        return fadeTarget.DOFade(endValue, spendSecs);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener FadeAlpha(this Material fadeTarget, float endValue, float spendSecs, float delaySecs = 0f)
    {
        // The fade still runs for spendSecs, and the delay only postpones its start.
        return fadeTarget.DOFade(endValue, spendSecs).SetDelay(delaySecs);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener FadeAlpha(this Material fadeTarget, float endValue, float spendSecs, TweenCallback callbackFunc = null, Ease easeType = Ease.Linear)
    {
        return fadeTarget.DOFade(endValue, spendSecs).SetEase(easeType).OnComplete(callbackFunc);
    }

    #endregion

    #region UI Alpha
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener FadeAlpha(this UIPanel fadeTarget, float startValue, float endValue, float spendSecs, float delaySecs = 0f, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        // The setter-only form fades from startValue and not from the panel's current alpha. If
        // startValue differs from the current alpha, the panel jumps to startValue once the tween
        // starts updating.
        return DG.Tweening.DOTween.To((x) => fadeTarget.alpha = x, startValue, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener FadeAlpha(this UIPanel fadeTarget, float startValue, float endValue, float spendSecs, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        // This is the same as the overload above, but without the delay.
        return DG.Tweening.DOTween.To((x) => fadeTarget.alpha = x, startValue, endValue, spendSecs).SetEase(easeType).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener FadeAlpha(this UIWidget fadeTarget, float startValue, float endValue, float spendSecs, float delaySecs = 0f, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        // This is the UIWidget version of the explicit-start fade.
        return DG.Tweening.DOTween.To((x) => fadeTarget.alpha = x, startValue, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener FadeAlpha(this UIWidget fadeTarget, float endValue, float spendSecs, float delaySecs = 0f, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        // The start alpha is read now, when the method is called. A change to the widget's alpha
        // during the delay is therefore overwritten by this stored value.
        float startValue = fadeTarget.alpha;
        return DG.Tweening.DOTween.To((x) => fadeTarget.alpha = x, startValue, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }
    /// <summary>
    /// This method has no this modifier, so it is not an extension method and must be called as
    /// DOTweentUtil.FadeAlpha. The same holds for the UITexture version below.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener FadeAlpha(UISprite fadeTarget, float startValue, float endValue, float spendSecs, float delaySecs = 0f, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        return DG.Tweening.DOTween.To((x) => fadeTarget.alpha = x, startValue, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener FadeAlpha(UITexture fadeTarget, float startValue, float endValue, float spendSecs, float delaySecs = 0f, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        return DG.Tweening.DOTween.To((x) => fadeTarget.alpha = x, startValue, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    #endregion

    #region SoundBox FadeVolume

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener FadeVolume(this SoundBox fadeTarget, float endValue, float spendSecs, float delaySecs = 0f, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        // FadeFactor is captured when the method is called, just as the UIWidget alpha is, and the
        // setter then writes each interpolated value back to the property.
        float startValue = fadeTarget.FadeFactor;
        return DG.Tweening.DOTween.To((x) => fadeTarget.FadeFactor = x, startValue, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    #endregion SoundBox FadeVolume

    #region UITexture ColorDarkControl
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener ColorDarkControl(this UITexture fadeTarget, float endValue, float spendSecs, float delaySecs = 0f, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null)
    {
        // The three-component Color constructor sets alpha to 1, and the start value comes only
        // from the red channel. For example, a colour of (0.8, 0.5, 0.2, 0.5) tweened to 0.2
        // becomes grey (0.8, 0.8, 0.8, 1) on the first update and then darkens to (0.2, 0.2, 0.2,
        // 1).
        return DG.Tweening.DOTween.To((x) => fadeTarget.color = new Color(x, x, x), fadeTarget.color.r, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }
    #endregion UITexture ColorDarkControl

    #region LocalScale
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalSize(this Transform fadeTarget, float endValue, float spendSecs, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null, float delaySecs = 0f)
    {
        // Only localScale.x is used as the start, and all three axes are set to the same value.
        // For example, a scale of (2, 1, 1) tweened to 3 turns into (2, 2, 2) on the first update
        // and ends at (3, 3, 3).
        return DG.Tweening.DOTween.To((x) => fadeTarget.localScale = new Vector3(x, x, x), fadeTarget.localScale.x, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalSize(this Transform fadeTarget, float startValue, float endValue, float spendSecs, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null, float delaySecs = 0f)
    {
        // The explicit start value works the same way as the UIPanel fade, so the scale snaps to
        // startValue on all three axes when the tween begins.
        return DG.Tweening.DOTween.To((x) => fadeTarget.localScale = new Vector3(x, x, x), startValue, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalSizeX(this Transform fadeTarget, float endValue, float spendSecs, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null, float delaySecs = 0f)
    {
        // The y and z values are read again from the transform on every update, so a change to
        // them made elsewhere while this tween runs is kept. Only x is driven, starting from x as
        // it was at call time.
        return DG.Tweening.DOTween.To((x) => fadeTarget.localScale = new Vector3(x, fadeTarget.localScale.y, fadeTarget.localScale.z), fadeTarget.localScale.x, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LocalSizeY(this Transform fadeTarget, float endValue, float spendSecs, Ease easeType = Ease.Linear, TweenCallback callbackFunc = null, float delaySecs = 0f)
    {
        // This mirrors LocalSizeX for the y axis. The x and z values are read live on every
        // update, so they stay as they are.
        return DG.Tweening.DOTween.To((y) => fadeTarget.localScale = new Vector3(fadeTarget.localScale.x, y, fadeTarget.localScale.z), fadeTarget.localScale.y, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }
    #endregion LocalScale


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener SpriteBar(UISprite spriteTarget, float startValue, float endValue, float spendSecs, TweenCallback callbackFunc = null, float delaySecs = 0, Ease easeType = Ease.Linear)
    {
        // The tween drives fillAmount from startValue to endValue, and it behaves exactly like
        // UISpireFillRun below, apart from the name.
        return DG.Tweening.DOTween.To((x) => spriteTarget.fillAmount = x, startValue, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }
    /// <summary>
    /// UILabel 표현방식이 Float.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener LabelNumRun(UILabel LabelTarget, float startValue, float endValue, float spendSecs, TweenCallback callbackFunc = null, float delaySecs = 0, Ease easeType = Ease.Linear, string prefix = "", string suffix = "")
    {
        // Each update writes the interpolated value rounded down, wrapped in prefix and suffix.
        // For example, going from 0 to 100, a midpoint value of 49.6 shows as "49", and the text
        // shows 100 only once the end value is reached exactly. A negative value such as -0.5
        // floors to -1.
        return DG.Tweening.DOTween.To((x) => LabelTarget.text = prefix + Mathf.FloorToInt(x).ToString() + suffix, startValue, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }
    /// <summary>
    /// UISprite Fill 형식의 바.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener UISpireFillRun(UISprite SpriteTarget, float startValue, float endValue, float spendSecs, TweenCallback callbackFunc = null, float delaySecs = 0, Ease easeType = Ease.Linear)
    {
        // The tween writes fillAmount straight from the interpolated value, with no clamping in
        // this code.
        return DG.Tweening.DOTween.To((x) => SpriteTarget.fillAmount = x, startValue, endValue, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    #region UILabel_アルファ設定

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Tweener TextAlpha(UILabel targetLabel, float alphaColor, float spendSecs, Ease easeType = Ease.Linear, float delaySecs = 0f, TweenCallback callbackFunc = null)
    {
        // The RGB values are read from the label on every update, and only alpha is replaced, so a
        // colour change made during the tween is kept. The start alpha is read when the method is
        // called.
        return DG.Tweening.DOTween.To((x) => targetLabel.color = new Color(targetLabel.color.r, targetLabel.color.g, targetLabel.color.b, x),
            targetLabel.color.a, alphaColor, spendSecs).SetEase(easeType).SetDelay(delaySecs).OnComplete(callbackFunc);
    }

    #endregion UILabel_アルファ設定
}
