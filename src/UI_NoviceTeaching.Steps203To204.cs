/*
 * Drives the novice tutorial's two step chains, for data ids 203 and 204, with each handler acting
 * only when both mCurrentData.id and mCurrentStep hold its expected values, so a call at the wrong
 * moment changes nothing. The handlers mostly alternate. One turns mMaskBlock off, writes the next
 * step number and calls StartDataStep. The next turns the mask on and calls HideAll, leaving the
 * chain idle until an outside call arrives. Some handlers store the following handler in
 * mNextStepFunction before calling StartDataStep. The shared fields mCurrentData, mCurrentStep,
 * mNextStepFunction, mMaskBlock and mMaskAll carry the progress between calls.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
    #region Steps

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step203_006(params object[] objList)
    {
        // Both guards must match. With id 203 but step 305, for example, the call falls through
        // with no state change, so a repeated or early trigger cannot skip a step.
        if (mCurrentData.id == 203)
        {
            if (mCurrentStep == 306)
            {
                // mNextStepFunction and mCurrentStep are both updated before StartDataStep, so the
                // new values are already in place when that call runs.
                mNextStepFunction = Step203_007;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

                mCurrentStep = 307;

                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step203_007(params object[] objList)
    {
        if (mCurrentData.id == 203)
        {
            if (mCurrentStep == 307)
            {
                mCurrentStep = 308;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step203_008(params object[] objList)
    {
        if (mCurrentData.id == 203)
        {
            if (mCurrentStep == 308)
            {
                mCurrentStep = 309;

                // Nothing here calls StartDataStep, so the chain waits at 309 with the mask on
                // until Step203_009 is invoked.
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step203_009(params object[] objList)
    {
        if (mCurrentData.id == 203)
        {
            if (mCurrentStep == 309)
            {
                mCurrentStep = 310;

                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step203_010(params object[] objList)
    {
        if (mCurrentData.id == 203)
        {
            if (mCurrentStep == 310)
            {
                // 203011 falls outside the 3xx values the Step203 handlers check, so none of them
                // accepts it. The chain continues through StepFormationSet_011 and
                // StepFormationSet_012, which lead back to 311.
                mCurrentStep = 203011;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepFormationSet_011(params object[] objList)
    {
        // Unlike the numbered handlers, this one has no id or step check and runs on every call.
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

        mCurrentStep = 203012;
        StartDataStep();
        // mMaskAll moves to z = 1 while this step is shown. StepFormationSet_012 returns it to z =
        // 0.
        mMaskAll.transform.localPosition = new Vector3(0, 0, 1f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepFormationSet_012(params object[] objList)
    {
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
        // Setting 311 rejoins the numbered chain, because 311 is exactly the value Step203_011
        // waits for. No StartDataStep call is made here.
        mCurrentStep = 311;
        mMaskAll.transform.localPosition = new Vector3(0, 0, 0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step203_011(params object[] objList)
    {
        if (mCurrentData.id == 203)
        {
            if (mCurrentStep == 311)
            {
                mCurrentStep = 312;

                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step203_012(params object[] objList)
    {
        if (mCurrentData.id == 203)
        {
            if (mCurrentStep == 312)
            {
                mCurrentStep = 313;

                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step203_013(params object[] objList)
    {
        if (mCurrentData.id == 203)
        {
            if (mCurrentStep == 313)
            {
                // The flag is sent before the step moves to 314, so it goes out once for each pass
                // through step 313.
                SendNoviceFlag(7, 255);

                mNextStepFunction = Step203_014;

                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                mCurrentStep = 314;
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step203_014(params object[] objList)
    {
        if (mCurrentData.id == 203)
        {
            if (mCurrentStep == 314)
            {
                mNextStepFunction = Step203_015;

                // Step 315 is skipped. The value must be 316 because Step203_015 checks for that
                // number.
                mCurrentStep = 316;

                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step203_015(params object[] objList)
    {
        if (mCurrentData.id == 203)
        {
            if (mCurrentStep == 316)
            {
                // A fresh TNoviceTeachData replaces the current data and the step resets to 0, a
                // value no guard in this class accepts.
                TNoviceTeachData tNoviceTeachData =new TNoviceTeachData();
                mCurrentData = tNoviceTeachData;

                mCurrentStep = 0;

                // The global novice flag is cleared and UI_Home is notified before this view
                // closes.
                GData.mIsNovice = false;

                MonoSingleton<UI_Home>.Inst.SetOnNoviceFinish();

                // This block runs only for the Asset load type. Inside it, the player-pref flag is
                // set only when _Debug is false, while ChkE758Login runs in both cases.
                if (GDefine._LoadType == EDataLoadType.Asset)
                {
                    if (!GDefine._Debug)
                        GPlayerPrefs.IsCanIngeritBRIVEDEX = true;

                    Main.mInst.ChkE758Login();
                }

                // CloseAndDestroy comes last, after every state change above has been made.
                CloseAndDestroy();
            }
        }
    }

    /// <summary>
    /// Entry point of the 204 chain, accepted only at step 400.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_000(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 400)
            {
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();

                // The step is advanced before openLvAPage is called, so the chain is already at
                // 401 by the time that call is made.
                mCurrentStep = 401;

                // sShowHomeAgain falls back to ShowHomeAgain only when unset, so a value already held is kept.
                if (sShowHomeAgain == null)
                    sShowHomeAgain = ShowHomeAgain;

                // Passes sShowHomeAgain and UI_Home's static CloseAndDestroy as the two callbacks,
                // together with the hometown name derived from stage progress.
                MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.HOME, sShowHomeAgain, UISingleton<UI_Home>.CloseAndDestroy, GFunction.GetHometownNameByStageClear(), true, 1);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_001(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 401)
            {
                // Step204_002 is registered here and then accepts the 402 written on the next
                // line.
                mNextStepFunction = Step204_002;

                mCurrentStep = 402;

                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_002(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 402)
            {
                mCurrentStep = 403;

                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_003(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 403)
            {
                // The mask goes back on and the view is hidden, so the chain waits at 404 for
                // Step204_004.
                mCurrentStep = 404;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_004(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 404)
            {
                // The step jumps from 404 to 406, skipping 405, so that it matches the check in
                // Step204_006.
                mCurrentStep = 406;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_006(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 406)
            {
                // 408 is the value Step204_008 accepts.
                mCurrentStep = 408;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_007(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 407)
            {
                mNextStepFunction = Step204_008;

                mCurrentStep = 408;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_008(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 408)
            {
                // The mask is turned off again even though Step204_007 already disabled it. The
                // repeat keeps this handler's result the same whichever handler ran before it.
                mCurrentStep = 409;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_009(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 409)
            {
                // The chain pauses at 410 with the mask on until Step204_010 runs.
                mCurrentStep = 410;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_010(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 410)
            {
                // Step204_011 is registered before StartDataStep, matching the 411 set next.
                mNextStepFunction = Step204_011;

                mCurrentStep = 411;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_011(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 411)
            {
                mCurrentStep = 412;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_012(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 412)
            {
                // The step jumps from 412 to 415, the value Step204_015 waits for.
                mCurrentStep = 415;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                StartDataStep();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step204_015(params object[] objList)
    {
        if (mCurrentData.id == 204)
        {
            if (mCurrentStep == 415)
            {
                // None of these handlers accepts 417, so the 204 chain here ends with the mask on
                // and the view hidden.
                mCurrentStep = 417;
                GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                HideAll();
            }
        }
    }

    #endregion
}
