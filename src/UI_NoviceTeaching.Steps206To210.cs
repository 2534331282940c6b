/*
 * Runs the closing handlers of several scripted novice-teaching sequences as guarded steps on the
 * shared UI_NoviceTeaching singleton. Each handler acts only when mCurrentData.id and mCurrentStep
 * hold the exact pair it expects, then advances mCurrentStep, so a repeated or out-of-order call
 * returns without effect. Most handlers hide the display and start the next data step; some also
 * register mNextStepFunction to name the handler that follows. Sequences 207, 208, 209, 212, 213
 * and 216 end by setting a novice flag, clearing the current data and step, clearing
 * GData.mIsInFirstTime and destroying the UI, while 210 alternates the mask block over many
 * sub-steps.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
    /// <summary>
    /// Hands sequence 206 over to 202: the mask block is activated, entry 202 is loaded through
    /// SetData, and mCurrentStep jumps to 202001 instead of following the (id − 200) × 100 +
    /// sub-step numbering used by the other handlers here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step206_008(params object[] objList)
    {
        // Returns unless sequence 206 is at step 608, so the handoff runs at most once per arrival
        // at that step.
        if (mCurrentData.id != 206 || mCurrentStep != 608)
            return;
        GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
        SetData(GData.mNoviceTeachData[(ushort)202]);
        mCurrentStep = 202001;
    }

    /// <summary>
    /// Step numbers follow (id − 200) × 100 + sub-step; for 207 this handler expects 700 and moves
    /// to 701 before showing the next data step.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step207_000(params object[] objList)
    {
        if (mCurrentData.id != 207 || mCurrentStep != 700)
            return;
        mCurrentStep = 701;
        HideAll();
        StartDataStep();
        // Registers the finishing handler of sequence 207 as the next step function.
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step207_001);
    }

    /// <summary>
    /// Finishes sequence 207 by writing novice flag index 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step207_001(params object[] objList)
    {
        if (mCurrentData.id != 207 || mCurrentStep != 701)
            return;
        GFunction.SetNoviceFlagAtIdx(1, true);
        // Resetting mCurrentData and setting mCurrentStep to 0 make every guard in this file fail
        // afterwards, before the singleton is closed and destroyed.
        mCurrentData = default(TNoviceTeachData);
        mCurrentStep = 0;
        GData.mIsInFirstTime = false;
        UISingleton<UI_NoviceTeaching>.CloseAndDestroy();
    }

    /// <summary>
    /// Same two-step shape as 207, with steps 800 and 801.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step208_000(params object[] objList)
    {
        if (mCurrentData.id != 208 || mCurrentStep != 800)
            return;
        mCurrentStep = 801;
        HideAll();
        StartDataStep();
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step208_001);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step208_001(params object[] objList)
    {
        if (mCurrentData.id != 208 || mCurrentStep != 801)
            return;
        // Sequence 208 writes novice flag index 2.
        GFunction.SetNoviceFlagAtIdx(2, true);
        mCurrentData = default(TNoviceTeachData);
        mCurrentStep = 0;
        GData.mIsInFirstTime = false;
        UISingleton<UI_NoviceTeaching>.CloseAndDestroy();
    }

    /// <summary>
    /// Sequence 209 follows the same pattern with steps 900 and 901.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step209_000(params object[] objList)
    {
        if (mCurrentData.id != 209 || mCurrentStep != 900)
            return;
        mCurrentStep = 901;
        HideAll();
        StartDataStep();
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step209_001);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step209_001(params object[] objList)
    {
        if (mCurrentData.id != 209 || mCurrentStep != 901)
            return;
        // Sequence 209 writes novice flag index 3.
        GFunction.SetNoviceFlagAtIdx(3, true);
        mCurrentData = default(TNoviceTeachData);
        mCurrentStep = 0;
        GData.mIsInFirstTime = false;
        UISingleton<UI_NoviceTeaching>.CloseAndDestroy();
    }

    /// <summary>
    /// 1200 is (212 − 200) × 100, the first step of sequence 212.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step212_000(params object[] objList)
    {
        if (mCurrentData.id != 212 || mCurrentStep != 1200)
            return;
        mCurrentStep = 1201;
        HideAll();
        StartDataStep();
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step212_001);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step212_001(params object[] objList)
    {
        if (mCurrentData.id != 212 || mCurrentStep != 1201)
            return;
        // Sequence 212 writes novice flag index 4.
        GFunction.SetNoviceFlagAtIdx(4, true);
        mCurrentData = default(TNoviceTeachData);
        mCurrentStep = 0;
        GData.mIsInFirstTime = false;
        UISingleton<UI_NoviceTeaching>.CloseAndDestroy();
    }

    /// <summary>
    /// Sequence 213 uses steps 1300 and 1301.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step213_000(params object[] objList)
    {
        if (mCurrentData.id != 213 || mCurrentStep != 1300)
            return;
        mCurrentStep = 1301;
        HideAll();
        StartDataStep();
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step213_001);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step213_001(params object[] objList)
    {
        if (mCurrentData.id != 213 || mCurrentStep != 1301)
            return;
        // Sequence 213 writes novice flag index 5.
        GFunction.SetNoviceFlagAtIdx(5, true);
        mCurrentData = default(TNoviceTeachData);
        mCurrentStep = 0;
        GData.mIsInFirstTime = false;
        UISingleton<UI_NoviceTeaching>.CloseAndDestroy();
    }

    /// <summary>
    /// Sequence 216 uses steps 1600 and 1601.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step216_000(params object[] objList)
    {
        if (mCurrentData.id != 216 || mCurrentStep != 1600)
            return;
        mCurrentStep = 1601;
        HideAll();
        StartDataStep();
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step216_001);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step216_001(params object[] objList)
    {
        if (mCurrentData.id != 216 || mCurrentStep != 1601)
            return;
        // Sequence 216 writes novice flag index 6.
        GFunction.SetNoviceFlagAtIdx(6, true);
        mCurrentData = default(TNoviceTeachData);
        mCurrentStep = 0;
        GData.mIsInFirstTime = false;
        UISingleton<UI_NoviceTeaching>.CloseAndDestroy();
    }

    /// <summary>
    /// Opens the longer sequence 210, whose steps run from 1000 to 1011.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_000(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1000)
            return;
        mCurrentStep = 1001;
        HideAll();
        StartDataStep();
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step210_001);
    }

    /// <summary>
    /// Registers no next step function, so the following handler has to be invoked from elsewhere.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_001(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1001)
            return;
        mCurrentStep = 1002;
        HideAll();
        // The home menu is centred only when UI_Home exists and is visible; either way the next
        // data step still starts.
        if (UISingleton<UI_Home>.ExistAndVisible)
            MonoSingleton<UI_Home>.Inst.CenterOnLeftMenu0_3();
        StartDataStep();
    }

    /// <summary>
    /// Leaves the sequence paused at 1003 with the mask block active and nothing shown, since no
    /// data step is started here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_002(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1002)
            return;
        mCurrentStep = 1003;
        GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_003(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1003)
            return;
        mCurrentStep = 1004;
        // The mask set in Step210_002 is turned off before the next data step is shown.
        GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, false);
        StartDataStep();
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step210_004);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_004(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1004)
            return;
        // Unlike Step210_003, this handler registers no next step function.
        mCurrentStep = 1005;
        HideAll();
        StartDataStep();
    }

    /// <summary>
    /// From here the handlers that reach steps 1006, 1008 and 1010 activate the mask and hide
    /// everything, while Step210_006 and Step210_008 deactivate it again before starting a data
    /// step.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_005(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1005)
            return;
        mCurrentStep = 1006;
        GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_006(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1006)
            return;
        mCurrentStep = 1007;
        GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, false);
        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_007(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1007)
            return;
        mCurrentStep = 1008;
        GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_008(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1008)
            return;
        mCurrentStep = 1009;
        GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, false);
        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_009(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1009)
            return;
        mCurrentStep = 1010;
        GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
        HideAll();
    }

    /// <summary>
    /// Writes novice flag index 7 and moves to 1011. Unlike the other sequence endings, it leaves
    /// mCurrentData, GData.mIsInFirstTime and the mask block as they were and does not close the
    /// UI.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step210_010(params object[] objList)
    {
        if (mCurrentData.id != 210 || mCurrentStep != 1010)
            return;
        GFunction.SetNoviceFlagAtIdx(7, true);
        mCurrentStep = 1011;
    }
}
