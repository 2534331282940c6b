/*
 * Drives the novice tutorial's battle, gacha and data-203 segments as a chain of step handlers.
 * Each handler runs only when mCurrentStep, and usually mCurrentData.id, matches the value the
 * previous handler left, then moves it on. Handlers take turns: one activates mMaskBlock and calls
 * HideAll, the next clears the mask, and many call StartDataStep after storing the next step value
 * or mNextStepFunction. Step values group by segment: 18, 19, 191, 192 and 20 to 22 for data
 * FirstBattle, then 201023 and 201024, 202 to 209 for data 202, and 300 to 306 for data 203.
 * StepFirstBattle_024, Step202_009 and Step202_010 switch segments through SetData on
 * GData.mNoviceTeachData.
 */
using UnityEngine;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
    public void Step201_018(params object[] objList)
    {
        // A repeated call, or one that arrives while another step is current, is ignored because
        // the step value no longer matches.
        if (mCurrentData.id == FirstBattle && mCurrentStep == 18)
        {
            mCurrentStep = 19;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

            HideAll();
        }
    }

    public void Step201_019(params object[] objList)
    {
        if (mCurrentData.id == FirstBattle && mCurrentStep == 19)
        {
            // 191 is a sub-step between 19 and 20, and only Step201_0191 accepts it.
            mCurrentStep = 191;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        }
    }

    private void Step201_0191(params object[] objList)
    {
        if (mCurrentData.id == FirstBattle && mCurrentStep == 191)
        {
            mCurrentStep = 192;

            // Step201_0192 is stored as mNextStepFunction before StartDataStep runs, and that
            // handler moves the chain on to step 20.
            mNextStepFunction = Step201_0192;

            StartDataStep();
        }
    }

    public void Step201_0192(params object[] objList)
    {
        if (mCurrentData.id == FirstBattle && mCurrentStep == 192)
        {
            mCurrentStep = 20;

            HideAll();
        }
    }

    public void Step201_020(params object[] objList)
    {
        if (mCurrentData.id == FirstBattle && mCurrentStep == 20)
        {
            mCurrentStep = 21;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

            HideAll();

            // The main view is opened first, then the gacha page is opened with OpenMapView and
            // DestroyMapView as its callbacks and the name of map 1.
            MonoSingleton<UI_MainBottom>.Inst.openMain();

            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(
                EPage.Gacha,
                OpenMapView,
                DestroyMapView,
                GFunction.GetMapName(1),
                true);
        }
    }

    public void Step201_021(params object[] objList)
    {
        if (mCurrentData.id == FirstBattle && mCurrentStep == 21)
        {
            mCurrentStep = 22;

            mNextStepFunction = Step201_022;

            StartDataStep();
        }
    }

    public void Step201_022(params object[] objList)
    {
        if (mCurrentData.id == FirstBattle 
        &&  mCurrentStep == 22)
        {
            // The value jumps from 22 to 201023, which StepFirstBattle_023 and StepFirstBattle_024
            // check; neither of them checks mCurrentData.id.
            mCurrentStep = 201023;

            StartDataStep();
        }
    }

    public void StepFirstBattle_023(params object[] objList)
    {
        if (mCurrentStep == 201023)
        {
            mCurrentStep = 201024;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

            HideAll();
        }
    }

    public void StepFirstBattle_024(params object[] objList)
    {
        if (mCurrentStep == 201024)
        {
            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

            // The flag is sent before the data switch. Data 204 is then loaded, the sub-step is
            // reset to 0, and Step204_002 is called directly with an empty argument array.
            SendNoviceFlag(2);

            mCurrentStep = 402;

            SetData(GData.mNoviceTeachData[204]);

            mCurrentSubStep = 0;

            Step204_002(new object[0]);
        }
    }

    /// <summary>
    /// Unlike the guarded steps, this runs on every call whatever the current data or step. It sets
    /// step 202001 and opens the gacha page with the reopen map callbacks.
    /// </summary>
    public void FirstGacha_000(params object[] objList)
    {
        mCurrentStep = 202001;

        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

        HideAll();

        MonoSingleton<UI_MainBottom>.Inst.openMain();

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(
            EPage.Gacha,
            ReopenMapView,
            DestroyReopenedMapView,
            GFunction.GetMapName(1),
            true);
    }

    public void FirstGacha_001(params object[] objList)
    {
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

        mNextStepFunction = Step202_001;

        // mCurrentStep is set to the FirstBattle value rather than a 202 number because
        // Step202_001 checks that value together with data id 202.
        mCurrentStep = FirstBattle;

        StartDataStep();
    }

    public void Step202_001(params object[] objList)
    {
        if (mCurrentStep == FirstBattle 
        &&  mCurrentData.id == 202)
        {
            mCurrentStep = 202;

            StartDataStep();
        }
    }

    public void Step202_002(params object[] objList)
    {
        if (mCurrentData.id == 202 && mCurrentStep == 202)
        {
            mCurrentStep = 203;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

            HideAll();
        }
    }

    public void Step202_003(params object[] objList)
    {
        if (mCurrentData.id == 202 && mCurrentStep == 203)
        {
            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

            mCurrentStep = 204;

            StartDataStep();

            // objList[0] must be a GameObject: an empty array throws IndexOutOfRangeException, and
            // any other type makes the as cast null. The arrow takes that object's world position
            // and then moves 65 units along local x, so local (100, 40, 0) becomes (165, 40, 0).
            mArrowRoot.transform.position = (objList[0] as GameObject).transform.position;

            mArrowRoot.transform.localPosition = mArrowRoot.transform.localPosition 
                + new UnityEngine.Vector3(65,0,0);
        }
    }

    public void Step202_004(params object[] objList)
    {
        if (mCurrentData.id == 202 && mCurrentStep == 204)
        {
            mCurrentStep = 205;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

            HideAll();
        }
    }

    public void Step202_005(params object[] objList)
    {
        if (mCurrentData.id == 202 && mCurrentStep == 205)
        {
            // This sets 207 directly, so the next handler that accepts is Step202_007.
            mCurrentStep = 207;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        }
    }

    public void Step202_006(params object[] objList)
    {
        if (mCurrentData.id == 202 && mCurrentStep == 206)
        {
            mCurrentStep = 207;

            HideAll();
        }
    }

    public void Step202_007(params object[] objList)
    {
        if (mCurrentData.id == 202 && mCurrentStep == 207)
        {
            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

            // Flag 6 is sent before the step advances to 208, and Show(true) runs after
            // StartDataStep.
            SendNoviceFlag(6);

            mCurrentStep = 208;

            StartDataStep();

            Show(true);
        }
    }

    public void Step202_007_1(params object[] objList)
    {
        if (mCurrentData.id == 202  &&  mCurrentStep == 2071)
        {
            mCurrentStep = 208;

            StartDataStep();
        }
    }

    public void Step202_008(params object[] objList)
    {
        if (mCurrentData.id == 202 && mCurrentStep == 208)
        {
            mCurrentStep = 209;

            StartDataStep();
        }
    }

    public void Step202_009(params object[] objList)
    {
        if (mCurrentData.id == 202 && mCurrentStep == 209)
        {
            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

            HideAll();

            // Both this handler and Step202_010 end segment 202 by setting step 300 and loading
            // data 203, which Step203_000 requires. Step202_010 does this without a guard and also
            // opens the home page with ShowHome and UI_Home.CloseAndDestroy.
            mCurrentStep = 300;

            SetData(GData.mNoviceTeachData[203]);
        }
    }

    public void Step202_010(params object[] objList)
    {
        HideAll();

        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

        mCurrentStep = 300;

        SetData(GData.mNoviceTeachData[203]);

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(
            EPage.Home,
            ShowHome,
            UI_Home.CloseAndDestroy,
            GFunction.GetHometownNameByStageClear(),
            true);
    }

    public void Step203_000(params object[] objList)
    {
        if (mCurrentData.id == 203 && mCurrentStep == 300)
        {
            // Step 301 is skipped because Step203_002 accepts 302.
            mCurrentStep = 302;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

            StartDataStep();
        }
    }

    public void Step203_002(params object[] objList)
    {
        if (mCurrentData.id == 203 && mCurrentStep == 302)
        {
            mCurrentStep = 303;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

            HideAll();
        }
    }

    public void Step203_003(params object[] objList)
    {
        if (mCurrentData.id == 203 && mCurrentStep == 303)
        {
            // 304 is skipped, so the next value accepted is 305.
            mCurrentStep = 305;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

            StartDataStep();
        }
    }

    public void Step203_005(params object[] objList)
    {
        if (mCurrentData.id == 203 && mCurrentStep == 305)
        {
            // The segment ends with the mask active and step 306, which no handler here accepts.
            mCurrentStep = 306;

            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

            HideAll();
        }
    }
}
