/*
 * Drives lessons 204 and 205 of the novice teaching as a chain of step handlers that share the
 * fields mCurrentData and mCurrentStep. Each handler acts only when both the current lesson id and
 * the step number match its own, then moves mCurrentStep forward, so calls made out of order or
 * repeated do nothing. Handlers that continue at once hide the mask block and call StartDataStep,
 * and some first set mNextStepFunction. Handlers that pause show the mask block and call HideAll
 * without starting a step. Step204_023 hands over to lesson 205 by loading its data and calling
 * Step205_004 directly.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using DG.Tweening;
public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
    /// <summary>
    /// NoInlining keeps each step as its own call rather than letting the JIT fold it into a
    /// caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_016(params object[] objList)
    {
        // Both guards must pass: with another lesson loaded, or at any step other than 416, the
        // call is ignored, so a stray or repeated trigger cannot advance the lesson twice.
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 416)
            {
                // The handler is set before StartDataStep, so anything that reads
                // mNextStepFunction during that call already sees Step204_017.
                mNextStepFunction = Step204_017;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 417;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_017(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 417)
            {
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 418;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_018(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 418)
            {
                // The step moves to 419, but no data step is started, so the lesson waits masked
                // until Step204_019 is called.
                mCurrentStep = 419;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_019(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 419)
            {
                mNextStepFunction = Step204_019_1;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                // 419001 lies between 419 and 420, and only Step204_019_1 checks for it, so it
                // adds one data step before 420.
                mCurrentStep = 419001;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_019_1(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 419001)
            {
                mNextStepFunction = Step204_020;
                mCurrentStep = 420;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_020(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 420)
            {
                // This is the same pattern without a new mNextStepFunction, so whatever handler
                // was stored before stays in place.
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 421;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_021(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 421)
            {
                // The step goes from 421 straight to 423, so after this call Step204_022, which
                // needs 422, is ignored, and Step204_023 is the next handler that acts.
                mCurrentStep = 423;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_022(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 422)
            {
                mNextStepFunction = Step204_023;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 423;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_023(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 423)
            {
                // Flag 3 with value 255 is sent before the lesson data is replaced.
                SendNoviceFlag(3, 255);
                // The step is set to 504 before SetData and the direct call because Step205_004
                // runs only at step 504, so Step205_000 to Step205_003 are skipped on this path.
                mCurrentStep = 504;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                // Step205_004 also requires mCurrentData.id to be 205, so it proceeds only if
                // SetData makes this entry the current data.
                SetData(GData.mNoviceTeachData[205]);
                mCurrentSubStep = 1;
                Step205_004();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_000(params object[] objList)
    {
        //啟動教學205
        if (UI_NoviceTeaching.mCurrentData.id == 205)
        {
            if (mCurrentStep == 500)
            {
                // The step is set to 501 before the page opens, so Step205_001 matches once the
                // flow resumes.
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
                mCurrentStep = 501;
                // StartDataStep runs only from the callback given to openLvAPage, not straight
                // away. UI_Home.CloseAndDestroy is the second delegate, the name comes from
                // GetHometownNameByStageClear, and the last two arguments are passed on as they
                // stand.
                MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.LV_STAGE, () =>
                 {
                     StartDataStep();
                 }, UI_Home.CloseAndDestroy, GFunction.GetHometownNameByStageClear(), true, 1);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_001(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 501)
            {
                mNextStepFunction = Step205_002;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 502;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_002(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 502)
            {
                // Neither the mask nor mNextStepFunction changes here: the step only moves to 503
                // and the next data step starts.
                mCurrentStep = 503;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_003(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 503)
            {
                mCurrentStep = 504;
                // This is a pause point: after it, Step205_004 is the handler that matches step
                // 504.
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_004(params object[] objList)
    {
        if (UI_NoviceTeaching.mCurrentData.id == 205)
        {
            if (mCurrentStep == 504)
            {
                // Team member data is preset before mNextStepFunction is set and before this
                // phase's first data step starts.
                PresetNoviceTeamMemberData();
                mNextStepFunction = Step205_005;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 505;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_005(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 505)
            {
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 506;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_006(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 506)
            {
                // The handler pauses at 507 until Step205_007 removes the mask and starts the next
                // step.
                mCurrentStep = 507;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_007(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 507)
            {
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 508;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_008(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 508)
            {
                // Step 509 is set before openLvAPage, so Step205_009 matches when a callback
                // resumes the flow.
                mCurrentStep = 509;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
                // Both callbacks hide the mask and start the next data step, differing only in
                // opening or closing the explore setting view. objList must hold at least one
                // element, or the indexing throws, and a first element that is not a string gives
                // null as the name.
                MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.LV_MAIN_QUEST, () =>
                {
                    GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                    StartDataStep();
                    UI_Home.CloseAndDestroy();
                    OpenExploreSettingView();   // the lesson's team set-up for its stage 2
                }, () =>
                {
                    GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                    StartDataStep();
                    CloseExploreSettingView();
                }, objList[0] as string, true, 1);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_009(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 509)
            {
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                // The step goes from 509 to 511, the value Step205_011 checks for, so the chain
                // continues there.
                mCurrentStep = 511;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_011(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 511)
            {
                // This is a pause: the step is 512, and only Step205_012 moves it on.
                mCurrentStep = 512;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_012(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 512)
            {
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 513;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_013(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 513)
            {
                // The handler pauses at 514 with the mask shown until Step205_014 is called.
                mCurrentStep = 514;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_014(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 514)
            {
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 515;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_015(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep == 515)
            {
                // 516 is the last value set in this chain, and the lesson stays masked and hidden
                // until another call moves it on.
                mCurrentStep = 516;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }
}
