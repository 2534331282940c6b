/*
 * Controls one scripted character on screen, drawn either as a Live2D model or as a flat
 * UITexture, chosen per character in Init. It handles showing, hiding, sliding, fading, motion
 * playback, movement and talk tinting. Nearly every command ends by calling UI_AvgMode.CommGoNext
 * to advance the script: at once, from a tween or fade callback, or after a timer checked in
 * Update. The static slot and off-screen transforms are shared by all actors and must be assigned
 * before Show runs. Init must run before Show or SetCharTalk, because mCharType picks the
 * rendering path.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Com_AvgActorController : MonoBehaviour
{
    /// <summary>
    /// Null when the GameObject has no L2DModel component, so every use is null-checked or guarded
    /// by mCharType.
    /// </summary>
    private L2DModel mActorL2DModel;

    private UITexture mActorTexture;

    private Transform mActorTrans;

    /// <summary>
    /// Local position captured at the start of a movement; the tween targets are offsets from it.
    /// </summary>
    private Vector3 mOriPos;

    /// <summary>
    /// Passed by ref to GFunction.ChkTimeOut every frame while mTalkTime is positive; once that
    /// reports timeout the talk animation stops.
    /// </summary>
    private float mTalkTimeCount;

    /// <summary>
    /// A positive value means a talk timer is running; UpdateTalk sets it back to zero to disable
    /// the timer.
    /// </summary>
    private float mTalkTime;

    /// <summary>
    /// Counter passed by ref to GFunction.ChkTimeOut while mNextCmdTime is positive.
    /// </summary>
    private float mNextCmdTimeCount;

    /// <summary>
    /// Delay in seconds before UpdateMovement advances the script once; zero means no pending
    /// advance.
    /// </summary>
    private float mNextCmdTime;

    public Com_AvgActorController.EAvgCharType mCharType;

    /// <summary>
    /// Index into mActorPosAy for the slot the actor occupies, or -1 when it is hidden or leaving.
    /// </summary>
    public int mActorPos;

    public ushort mCharID;

    public static Transform mPosLOut;

    public static Transform mPosROut;

    /// <summary>
    /// Three slots, so CheckShowPos accepts only showPos values 0, 1 and 2.
    /// </summary>
    public static Transform[] mActorPosAy = new Transform[3];

    private void Awake()
    {
        this.mActorTexture = base.gameObject.GetComponent<UITexture>();
        this.mActorL2DModel = base.gameObject.GetComponent<L2DModel>();
        if (this.mActorL2DModel != null)
        {
            // The model starts hidden and becomes visible only through Show.
            this.mActorL2DModel.Visible = false;
        }
        this.mActorTrans = base.gameObject.transform;
    }

    private void OnDestroy()
    {
        if (this.mActorTexture != null)
        {
            this.mActorTexture.mainTexture = null;
        }
        if (this.mActorL2DModel != null)
        {
            // Unloads the model's resources; the references are then cleared so nothing is held
            // after destruction.
            this.mActorL2DModel.UnLoad();
        }
        this.mActorL2DModel = null;
        this.mActorTexture = null;
        this.mActorTrans = null;
    }

    private void OnEnable()
    {
        // With praAy[1] = 0, animationType is 0, motion id and value are 0, and sound and SE ids
        // are 1. DoPlayAni also unlocks UI_AvgMode, including for texture actors.
        int[] praAy = new int[] { 0, 0, 0, 0, 1, 1 };
        this.DoPlayAni(praAy);
    }

    private void Update()
    {
        this.UpdateTalk();
        this.UpdateMovement();
    }

    /// <summary>
    /// Array layout: index 1 carries the animation-type bit, 2 the motion id, 3 the motion value, 4
    /// the sound id and 5 the SE id; index 0 is not read. UnLock runs in every case, even for
    /// texture actors or arrays shorter than six.
    /// </summary>
    private void DoPlayAni(int[] praAy)
    {
        if (this.mCharType == Com_AvgActorController.EAvgCharType.Live2D && praAy.Length >= 6)
        {
            // A nonzero result from GFunction.GetBit0_15 on praAy[1] at bit 0 selects animation
            // type 1; otherwise the type is 0.
            int animationType = (GFunction.GetBit0_15(praAy[1], 0) != 0) ? 1 : 0;
            int motionId = praAy[2];
            int motionValue = praAy[3];
            int soundId = praAy[4];
            int se1Id = praAy[5];
            if (null != this.mActorL2DModel)
            {
                this.mActorL2DModel.PlayMotionQueue(motionId, motionValue, soundId, se1Id, animationType);
            }
        }
        MonoSingleton<UI_AvgMode>.Inst.UnLock();
    }

    private void DoPlayMovement(int actID, int praVal, int playTime, int nextCmdTime)
    {
        // A non-positive actID returns without calling CommGoNext.
        if (actID <= 0)
        {
            return;
        }
        this.mOriPos = this.mActorTrans.localPosition;
        // playTime is in milliseconds, and 0 means one second; for example, 1500 becomes 1.5 s.
        float duration = (playTime == 0) ? 1f : ((float)playTime / 1000f);
        // Amplitude for Shake and Vibrate: 0.02 by default, otherwise praVal / 100, so praVal 5
        // gives 0.05. For the two move cases, praVal is a curve index instead.
        float num = 0.02f;
        if (praVal != 0)
        {
            num = (float)praVal / 100f;
        }
        EAvgCharPicAct eAvgCharPicAct = (EAvgCharPicAct)actID;
        switch (eAvgCharPicAct)
        {
            case EAvgCharPicAct.UpAndDown:
                // If praVal is outside mTweenCurveAy, no tween plays and the script advances at
                // once.
                if (GFunction.ChkIdxInAyRange<AnimationCurve>(praVal, MonoSingleton<UI_AvgModeBg>.Inst.mTweenCurveAy))
                {
                    // Moves 0.5 units down from the captured position along the chosen curve.
                    DOTweentUtil.LocalMove(this.mActorTrans, new Vector3(this.mOriPos.x, this.mOriPos.y - 0.5f, this.mOriPos.z), duration, MonoSingleton<UI_AvgModeBg>.Inst.mTweenCurveAy[praVal], null);
                    // The advance delay is independent of the tween duration: 0 gives 0.2 s, and
                    // 800 gives 0.8 s. UpdateMovement then calls CommGoNext.
                    if (nextCmdTime == 0)
                    {
                        this.mNextCmdTime = 0.2f;
                    }
                    else
                    {
                        this.mNextCmdTime = (float)nextCmdTime / 1000f;
                    }
                    return;
                }
                MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
                return;
            case EAvgCharPicAct.LeftAndRight:
                if (GFunction.ChkIdxInAyRange<AnimationCurve>(praVal, MonoSingleton<UI_AvgModeBg>.Inst.mTweenCurveAy))
                {
                    // Same rules as UpAndDown, but the move is 0.5 units to the right.
                    DOTweentUtil.LocalMove(this.mActorTrans, new Vector3(this.mOriPos.x + 0.5f, this.mOriPos.y, this.mOriPos.z), duration, MonoSingleton<UI_AvgModeBg>.Inst.mTweenCurveAy[praVal], null);
                    if (nextCmdTime == 0)
                    {
                        this.mNextCmdTime = 0.2f;
                    }
                    else
                    {
                        this.mNextCmdTime = (float)nextCmdTime / 1000f;
                    }
                    return;
                }
                MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
                return;
            case EAvgCharPicAct.Shake:
            {
                // Reuses an existing VibrateEff or adds one, so repeated shakes do not stack
                // components.
                VibrateEff vibrateEff = NGUITools.AddMissingComponent<VibrateEff>(base.gameObject);
                vibrateEff.SetParamsForGObj();
                // The script advances from the shake's end callback, not from a timer.
                vibrateEff.SetShakeDuration(duration, num, new Action<int>(MonoSingleton<UI_AvgMode>.Inst.CommGoNext), 0);
                return;
            }
            case EAvgCharPicAct.Vibrate:
            {
                VibrateEff vibrateEff = NGUITools.AddMissingComponent<VibrateEff>(base.gameObject);
                vibrateEff.SetParamsForGObj();
                // Vibration is switched on with amplitude num, and the script advances at once
                // without waiting for it to finish.
                vibrateEff.SetVibrateSwitch(num, null, 0);
                MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
                return;
            }
        }
    }

    private void UpdateTalk()
    {
        if (this.mTalkTime <= 0f)
        {
            return;
        }
        // Returns until ChkTimeOut reports that the accumulated time has reached mTalkTime.
        if (!GFunction.ChkTimeOut(ref this.mTalkTimeCount, Time.deltaTime, this.mTalkTime))
        {
            return;
        }
        this.mActorL2DModel.StopTalk();
        // Zeroing the time disables the check until SetCharTalk starts a new talk.
        this.mTalkTime = 0f;
    }

    private void UpdateMovement()
    {
        if (this.mNextCmdTime <= 0f)
        {
            return;
        }
        if (!GFunction.ChkTimeOut(ref this.mNextCmdTimeCount, Time.deltaTime, this.mNextCmdTime))
        {
            return;
        }
        MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
        // Zeroing the delay makes sure the script advances only once per movement.
        this.mNextCmdTime = 0f;
    }

    /// <summary>
    /// Callback for a Live2D FadeOut; it hides the model after the fade and then advances.
    /// </summary>
    private void OnL2DFadeOutEnd()
    {
        if (null != this.mActorL2DModel)
        {
            this.mActorL2DModel.Visible = false;
        }
        MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
    }

    /// <summary>
    /// Callback for the slide-out hides; it hides the model if there is one, otherwise makes the
    /// texture transparent.
    /// </summary>
    private void OnHideToEnd()
    {
        if (null != this.mActorL2DModel)
        {
            this.mActorL2DModel.Visible = false;
        }
        else if (null != this.mActorTexture)
        {
            this.mActorTexture.alpha = 0f;
        }
        MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
    }

    /// <summary>
    /// The character type is decided by GFunction.ChkCharacterLive2D. Init clears the slot and the
    /// talk timer but leaves any pending movement delay in place.
    /// </summary>
    public void Init(ushort charID)
    {
        if (GFunction.ChkCharacterLive2D(charID))
        {
            this.mCharType = Com_AvgActorController.EAvgCharType.Live2D;
        }
        else
        {
            this.mCharType = Com_AvgActorController.EAvgCharType.Texture;
        }
        this.mCharID = charID;
        this.mActorPos = -1;
        this.mTalkTimeCount = 0f;
        this.mTalkTime = 0f;
    }

    public void PlayAni(int[] praAy)
    {
        this.DoPlayAni(praAy);
    }

    public void PlayMovement(int actID, int actPra, int playTime, int nextCmdTime)
    {
        this.DoPlayMovement(actID, actPra, playTime, nextCmdTime);
    }

    /// <summary>
    /// An out-of-range showPos returns without advancing the script, even for the hide kinds.
    /// </summary>
    public void Show(ECharShowKind showKind, int showPos)
    {
        if (!Com_AvgActorController.CheckShowPos(showPos))
        {
            return;
        }
        this.mActorPos = showPos;
        Vector3 to = default(Vector3);
        // FadeIn and FadeOut use 0.5 s, and Show shortens this to 0.2 s.
        float duration = 0.5f;
        ECharShowKind eCharShowKind = showKind;
        switch (eCharShowKind)
        {
            case ECharShowKind.HideToL:
                // Slides to the left off-screen point over 1 s. mActorPos is cleared at once, not
                // when the tween ends.
                DOTweentUtil.LocalMove(this.mActorTrans, Com_AvgActorController.mPosLOut.localPosition, 1f, new DG.Tweening.TweenCallback(this.OnHideToEnd));
                this.mActorPos = -1;
                return;
            case ECharShowKind.HideToR:
                DOTweentUtil.LocalMove(this.mActorTrans, Com_AvgActorController.mPosROut.localPosition, 1f, new DG.Tweening.TweenCallback(this.OnHideToEnd));
                this.mActorPos = -1;
                return;
            case ECharShowKind.RtoLShow:
            case ECharShowKind.LtoRShow:
                // Starts off-screen on the side named first, then slides into slot showPos. The
                // script advances when the slide ends.
                this.mActorTrans.localPosition = (eCharShowKind == ECharShowKind.RtoLShow) ? Com_AvgActorController.mPosROut.localPosition : Com_AvgActorController.mPosLOut.localPosition;
                if (null != this.mActorL2DModel)
                {
                    this.mActorL2DModel.Visible = true;
                }
                else if (null != this.mActorTexture)
                {
                    this.mActorTexture.alpha = 1f;
                }
                DOTweentUtil.LocalMove(this.mActorTrans, Com_AvgActorController.mActorPosAy[showPos].localPosition, 1f, new DG.Tweening.TweenCallback(MonoSingleton<UI_AvgMode>.Inst.CommGoNext));
                return;
            case ECharShowKind.Show:
            case ECharShowKind.FadeIn:
                // Show and FadeIn share one path: Show fades over 0.2 s and advances at once,
                // while FadeIn fades over 0.5 s and advances from the fade callback.
                if (showKind == ECharShowKind.Show)
                {
                    duration = 0.2f;
                }
                if (this.mCharType == Com_AvgActorController.EAvgCharType.Live2D)
                {
                    if (null != this.mActorL2DModel)
                    {
                        if (showKind == ECharShowKind.Show)
                        {
                            this.mActorL2DModel.StartFadeIn(null, duration);
                        }
                        else
                        {
                            this.mActorL2DModel.StartFadeIn(new Action(MonoSingleton<UI_AvgMode>.Inst.CommGoNext), duration);
                        }
                        this.mActorL2DModel.Visible = true;
                    }
                }
                else if (null != this.mActorTexture)
                {
                    // Alpha is forced to 0 first, so the fade always runs from fully transparent.
                    this.mActorTexture.alpha = 0f;
                    if (showKind == ECharShowKind.Show)
                    {
                        DOTweentUtil.FadeAlpha(this.mActorTexture, 1f, duration, 0f, Ease.Linear, null);
                    }
                    else
                    {
                        DOTweentUtil.FadeAlpha(this.mActorTexture, 1f, duration, 0f, Ease.Linear, new DG.Tweening.TweenCallback(MonoSingleton<UI_AvgMode>.Inst.CommGoNext));
                    }
                }
                // The actor snaps to its slot; the fade then plays in place.
                this.mActorTrans.localPosition = Com_AvgActorController.mActorPosAy[showPos].localPosition;
                if (showKind == ECharShowKind.Show)
                {
                    MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
                }
                return;
            case ECharShowKind.FadeOut:
                if (this.mCharType == Com_AvgActorController.EAvgCharType.Live2D)
                {
                    if (null != this.mActorL2DModel)
                    {
                        // The fade callback hides the model before advancing.
                        this.mActorL2DModel.StartFadeOut(new Action(this.OnL2DFadeOutEnd), duration);
                    }
                }
                else
                {
                    if (null != this.mActorTexture)
                    {
                        // Alpha is forced to 1 so the fade-out always starts opaque.
                        this.mActorTexture.alpha = 1f;
                        DOTweentUtil.FadeAlpha(this.mActorTexture, 0f, duration, 0f, Ease.Linear, new DG.Tweening.TweenCallback(MonoSingleton<UI_AvgMode>.Inst.CommGoNext));
                    }
                }
                this.mActorPos = -1;
                return;
            case ECharShowKind.HideToD:
            {
                Vector3 localPosition = this.mActorTrans.localPosition;
                float x = localPosition.x;
                Vector3 localPosition2 = this.mActorTrans.localPosition;
                float y = localPosition2.y - 1f;
                Vector3 localPosition3 = this.mActorTrans.localPosition;
                to = new Vector3(x, y, localPosition3.z);
                // Drops 1 unit below the current position over 0.3 s with an InBack ease, then
                // hides through OnHideToEnd.
                DOTweentUtil.LocalMove(this.mActorTrans, to, 0.3f, Ease.InBack, new DG.Tweening.TweenCallback(this.OnHideToEnd));
                this.mActorPos = -1;
                return;
            }
            case ECharShowKind.Hide:
            // Any kind not listed hides the actor at once and advances.
            default:
                if (null != this.mActorL2DModel)
                {
                    this.mActorL2DModel.Visible = false;
                }
                else if (null != this.mActorTexture)
                {
                    this.mActorTexture.alpha = 0f;
                }
                this.mActorPos = -1;
                MonoSingleton<UI_AvgMode>.Inst.CommGoNext();
                return;
        }
    }

    public void SetCharTalk(bool isTalk, float talkTime)
    {
        if (this.mCharType == Com_AvgActorController.EAvgCharType.Live2D)
        {
            if (null == this.mActorL2DModel)
            {
                return;
            }
            if (!isTalk)
            {
                // Live2D listeners are tinted gray and their talk animation stops. No timer is
                // started in that case.
                this.mActorL2DModel.SetTextureColor(Color.gray);
                this.mActorL2DModel.StopTalk();
                return;
            }
            // Talk time has a floor of 0.3 s, so a request of 0.1 plays for 0.3 s.
            if (talkTime < 0.3f)
            {
                talkTime = 0.3f;
            }
            this.mTalkTime = talkTime;
            this.mTalkTimeCount = 0f;
            this.mActorL2DModel.SetTextureColor(Color.white);
            this.mActorL2DModel.PlayTalk();
            return;
        }
        if (null == this.mActorTexture)
        {
            return;
        }
        if (isTalk)
        {
            // The tint keeps the texture's current alpha, so talking does not bring back a hidden
            // or fading texture.
            this.mActorTexture.color = new Color(Color.white.r, Color.white.g, Color.white.b, this.mActorTexture.alpha);
        }
        else
        {
            this.mActorTexture.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b, this.mActorTexture.alpha);
        }
    }

    /// <summary>
    /// Only Live2D actors react. Code 0 sets EyeLightVal, 1 sets BlushVal and 3 sets YandereVal;
    /// other codes are ignored. setVal 50 gives 0.5, but EyeLightVal is negated, so it gets -0.5.
    /// </summary>
    public void SetSpParts(int spParts, int setVal)
    {
        if (this.mCharType == Com_AvgActorController.EAvgCharType.Live2D)
        {
            int num = spParts;
            if (num != 0)
            {
                if (num != 1)
                {
                    if (num == 3)
                    {
                        this.mActorL2DModel.YandereVal = (float)setVal / 100f;
                    }
                }
                else
                {
                    this.mActorL2DModel.BlushVal = (float)setVal / 100f;
                }
            }
            else
            {
                this.mActorL2DModel.EyeLightVal = -(float)setVal / 100f;
            }
        }
    }

    /// <summary>
    /// True only for indices inside mActorPosAy, which has three entries, so 0 to 2.
    /// </summary>
    public static bool CheckShowPos(int showPos)
    {
        return showPos >= 0 && showPos < Com_AvgActorController.mActorPosAy.Length;
    }

    /// <summary>
    /// Rendering path picked in Init, which decides whether Show and SetCharTalk act on the
    /// L2DModel or on the UITexture.
    /// </summary>
    public enum EAvgCharType
    {
        Texture,
        Live2D
    }
}
