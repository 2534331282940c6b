/*
 * Drives a long loading screen: a bar that shrinks as MMS reports fewer items still needed, a tip
 * label the player can page with left and right buttons, and a pair of optional character models
 * that walk back and forth. OnLoadComplete looks up the child objects and wires the buttons, which
 * the other methods rely on. OpenUI(true) sets the static flag and shows the panel, and OnShow
 * then resets the bar, fades in and picks a random tip. OpenUI(false) fades out and destroys the
 * panel when the reverse tween ends. LoadModel builds the models in turn, then starts an endless
 * flee and chase tween loop.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

public class UI_LoadingLong : UISingleton<UI_LoadingLong>
{
    /// <summary>
    /// Total count the bar is measured against; while it is zero or less, Update leaves the bar
    /// alone.
    /// </summary>
    public int mNeedNum;

    private const float ANI_SPEED = 4.0f;

    private const float RUN_TIME = 3f;

    /// <summary>
    /// Static, so other code can see whether this screen is up; set only by OpenUI.
    /// </summary>
    public static bool mIsLoading = false;

    private byte mCurCharKey = 0;
    private ushort mCurTipKey = 0;

    private UILabel mTipLabel;
    private Transform mBarTransform;
    private Transform mModelParent;

    private GameObject mLeftMecaObj;
    private GameObject mRightMecaObj;

    private MecanimController mLeftMecaCtrl;
    private MecanimController mRightMecaCtrl;

    private UIPanel mLeftMecaPanel;
    private UIPanel mRightMecaPanel;

    private TweenAlpha mTweenAlpha;

    /// <summary>
    /// Holds the most recent move tween, replaced every time the flee and chase loop switches
    /// direction.
    /// </summary>
    private Tweener mMoveTween;

    private ushort TipCount
    {
        get { return (ushort)GData.mTipStrDic.Count; }
    }

    private int CharCount
    {
        get { return GData.mLoadingCharDataDic.Count; }
    }

    private void Update()
    {
        if (mNeedNum > 0)
        {
            // Bar width is the done fraction, e.g. mNeedNum 10 with MMS.mNeeded 4 gives a scale of
            // 1 - 0.4 = 0.6.
            TransformUtil.SetLocalScaleX(mBarTransform, 1f - ((float)MMS.mNeeded / (float)mNeedNum));
        }
    }

    private void OpenUITween()
    {
        mTweenAlpha.SetOnFinished( new EventDelegate.Callback(OnOpenUI) );
        mTweenAlpha.PlayForward();
    }

    private void OnOpenUI()
    {

    }

    private void CloseUITween()
    {
        mTweenAlpha.SetOnFinished(new EventDelegate.Callback(OnCloseUI));
        mTweenAlpha.PlayReverse();
    }

    private void OnCloseUI()
    {
        // The fade-out finishing is what removes the screen, so closing always waits for the
        // reverse tween.
        CloseAndDestroy();
    }

    /// <summary>
    /// Each leg teleports to one edge, faces the way it runs and tweens to the far side over
    /// RUN_TIME seconds, then calls the other leg, so DoChase and DoFlee alternate forever.
    /// </summary>
    private void DoChase()
    {
        TransformUtil.SetLocalPositionX(mModelParent.transform, 400);
        TransformUtil.SetLocalRotationY(mModelParent, 0);
        mMoveTween = DOTweentUtil.LocalMove(mModelParent, new Vector3(-590, -500, 0), RUN_TIME, DoFlee);
    }

    private void DoFlee()
    {
        TransformUtil.SetLocalPositionX(mModelParent, -400);
        TransformUtil.SetLocalRotationY(mModelParent, 180);
        mMoveTween = DOTweentUtil.LocalMove(mModelParent, new Vector3(590, -500, 0), RUN_TIME, DoChase);
    }

    private ushort GetExpressionID()
    {
        return (ushort)GData.mRandomSeed.Next(1, TipCount);
    }

    private ushort GetRandomTipKey()
    {
        return (ushort)GData.mRandomSeed.Next(1, TipCount);
    }

    private byte GetRandomCharKey()
    {
        return (byte)GData.mRandomSeed.Next(1, CharCount);
    }

    /// <summary>
    /// Any key not in the dictionary yields an empty string, which clears the label.
    /// </summary>
    private string GetTipStr(ushort key)
    {
        if (GData.mTipStrDic.ContainsKey(key))
        {
            return GData.mTipStrDic[key].textStr;
        }
        else
        {
            return string.Empty;
        }
    }

    private IEnumerator LoadModel()
    {
        mCurCharKey = GetRandomCharKey();

        if (GData.mLoadingCharDataDic.ContainsKey(mCurCharKey))
        {
            TLoadingCharData charData = GData.mLoadingCharDataDic[mCurCharKey];

            // The parent stays hidden while the models load, so half-built models are not seen.
            mModelParent.gameObject.SetActive(false);

            if (charData.CharOneID > 0)
            {
                mLeftMecaObj = new GameObject();
                mLeftMecaObj.name = ResName + charData.CharOneID.ToString();
                // Layer 5 is Unity's built-in UI layer.
                mLeftMecaObj.layer = 5;
                mLeftMecaObj.transform.parent = mModelParent;
                mLeftMecaObj.transform.localPosition = Vector3.zero;

                // Only the left model is offset, so the two models stand 200 units apart inside
                // the parent.
                TransformUtil.SetLocalPositionX(mLeftMecaObj.transform, 200);

                mLeftMecaObj.transform.localScale = Vector3.one;
                mLeftMecaPanel = mLeftMecaObj.AddComponent<UIPanel>();

                mLeftMecaPanel.depth = 153;
                mLeftMecaPanel.alpha = 1;

                yield return MonoSingleton<MMS>.Inst.LoadSimpleModel(charData.CharOneID, (ushort)GFunction.GetBattleCharData(charData.CharOneID).wpID, mLeftMecaObj, false, false, null);

                // The loader hands back its controller through a static field, so it must be read
                // right after this model's load and before the next load overwrites it.
                mLeftMecaCtrl = MMS.mLoadedCtrl;

                mLeftMecaCtrl.mMasterAnimationSpeed = ANI_SPEED;

                // The two-digit expression value is split into tens and units, e.g. 23 becomes
                // FaceOff(2, 3).
                mLeftMecaCtrl.FaceOff(charData.ExperssOneID / 10, charData.ExperssOneID % 10);
                mLeftMecaCtrl.mIsOverrideFace = true;

                mLeftMecaCtrl.Play(ESkillAnimation.Walk);
            }

            if (charData.CharTwoID > 0)
            {
                mRightMecaObj = new GameObject();
                mRightMecaObj.name = ResName + charData.CharTwoID.ToString();
                mRightMecaObj.layer = 5;
                mRightMecaObj.transform.parent = mModelParent;
                mRightMecaObj.transform.localPosition = Vector3.zero;
                mRightMecaObj.transform.localScale = Vector3.one;
                mRightMecaPanel = mRightMecaObj.AddComponent<UIPanel>();

                mRightMecaPanel.depth = 153;
                mRightMecaPanel.alpha = 1;

                yield return MonoSingleton<MMS>.Inst.LoadSimpleModel(charData.CharTwoID, (ushort)GFunction.GetBattleCharData(charData.CharTwoID).wpID, mRightMecaObj, false, false, null);

                mRightMecaCtrl = MMS.mLoadedCtrl;

                mRightMecaCtrl.mMasterAnimationSpeed = ANI_SPEED;

                mRightMecaCtrl.FaceOff(charData.ExperssTwoID / 10, charData.ExperssTwoID % 10);
                mRightMecaCtrl.mIsOverrideFace = true;

                mRightMecaCtrl.Play(ESkillAnimation.Walk);
            }
        }

        // Runs even when the character key was not found, so the walk loop then starts with an
        // empty parent.
        mModelParent.gameObject.SetActive(true);

        DoFlee();
    }

    private void B_Left()
    {
        // Stepping back from key 1 gives 0; only the next step back wraps round to TipCount.
        if (mCurTipKey <= 0)
        {
            mCurTipKey = TipCount;
        }
        else
        {
            mCurTipKey--;
        }
        
        mTipLabel.text = GetTipStr(mCurTipKey);
    }

    private void B_Right()
    {
        // Paging past the last tip wraps to key 1, e.g. with TipCount 5, key 5 goes to 1.
        if (mCurTipKey >= TipCount)
        {
            mCurTipKey = 1;
        }
        else
        {
            mCurTipKey++;
        }
        
        mTipLabel.text = GetTipStr(mCurTipKey);
    }

    protected override void OnLoadComplete()
    {
        mModelParent = GameObjectUtil.FindChildGameObjectByName(gameObject, "ModelParent").transform;
        mBarTransform = GameObjectUtil.FindChildGameObjectByName(gameObject, "Bar").transform;
        mTipLabel = ComponentUtil.GetComponent<UILabel>(ResName + "Text");
        mTweenAlpha = ComponentUtil.GetComponent<TweenAlpha>(ResName + "/" + ResName);
        AddBtnEvent(ResName + "Left", "B_Left", 0);
        AddBtnEvent(ResName + "Right", "B_Right", 0);
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            TransformUtil.SetLocalScaleX(mBarTransform, 0);
            OpenUITween();
            mCurTipKey = GetRandomTipKey();
            mTipLabel.text = GetTipStr(mCurTipKey);
        }

        // Checked on every show or hide, so any quick loading effect still running is ended once
        // this screen changes state.
        if (QuickLoadingEff.NowIsLoading)
        {
            QuickLoadingEff.LoadingEnd();
        }
    }

    public void OpenUI(bool isShow)
    {
        if (isShow)
        {
            mIsLoading = true;
            Show(true);
        }
        else
        {
            mIsLoading = false;
            CloseUITween();
        }
    }
}
