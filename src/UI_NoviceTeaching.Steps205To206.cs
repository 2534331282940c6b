/*
 * Runs tutorial steps for teaching data 205 and 206. Each handler writes the code of the step that
 * follows into mCurrentStep. It then either starts the next data step with StartDataStep or hides
 * the guide with HideAll, and some handlers chain the next handler through mNextStepFunction. The
 * StepExploreStage handlers have no guards, while the Step205 and Step206 handlers return early
 * unless mCurrentData.id and mCurrentStep match, so they must run in order. The 205 paths end by
 * sending a novice flag, loading data 206 and setting step 601. After these directives only
 * DEBUG_LEVEL_FATAL stays defined.
 */
#define DEBUG_LEVEL_WARN
#undef DEBUG_LEVEL_ALL
#undef  DEBUG_LEVEL_LOG
#undef  DEBUG_LEVEL_WARN
#undef  DEBUG_LEVEL_ERR
#define DEBUG_LEVEL_FATAL

using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_037_01(params object[] objList)
    {
        // StepExploreStage handlers check neither mCurrentData nor mCurrentStep, so a call at any
        // moment moves the tutorial on.
        mCurrentStep = 205038;
        StartDataStep();

        // The chain runs _038 and then _039, which only hides the guide and leaves
        // mNextStepFunction as it is.
        mNextStepFunction = new StepFunction(this.StepExploreStage_038);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_038(params object[] objList)
    {
        mCurrentStep = 205039;
        StartDataStep();

        mNextStepFunction = new StepFunction(this.StepExploreStage_039);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_039(params object[] objList)
    {
        mCurrentStep = 205040;
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_040(params object[] objList)
    {
        // The code jumps from 205040 to 205042, skipping 205041.
        mCurrentStep = 205042;
        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_042(params object[] objList)
    {
        DLog.Log(null, "");

        // The eight-digit 20504201 is the code for the _042_01 sub-step, and 20505501 and 20505502
        // follow the same form for _055_01 and _055_02.
        mCurrentStep = 20504201;
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_042_01(params object[] objList)
    {
        mCurrentStep = 205043;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_043(params object[] objList)
    {
        mCurrentStep = 205044;

        // This is set before the mask is cleared and the data step begins, so _044 is already
        // chained when StartDataStep runs.
        mNextStepFunction = new StepFunction(this.StepExploreStage_044);

        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_044(params object[] objList)
    {
        mCurrentStep = 205045;

        // Clearing the chain means no handler follows this data step automatically.
        mNextStepFunction = null;

        // The call is made for 0, 2, 3, 4 and 5; index 1 is not passed.
        BattleSys.SetMyTeamSkillMax(0);
        BattleSys.SetMyTeamSkillMax(2);
        BattleSys.SetMyTeamSkillMax(3);
        BattleSys.SetMyTeamSkillMax(4);
        BattleSys.SetMyTeamSkillMax(5);

        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_045(params object[] objList)
    {
        mCurrentStep = 205046;
        // From here to _048, the mask block is on while the guide is hidden and off while a data
        // step runs.
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_046(params object[] objList)
    {
        mCurrentStep = 205047;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        StartDataStep();

        // The battle stays paused during this data step until _047 turns the pause off, so the two
        // must run as a pair.
        BattleSys.pauseOn();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_047(params object[] objList)
    {
        mCurrentStep = 205048;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
        HideAll();

        BattleSys.pauseOff();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_048(params object[] objList)
    {
        mCurrentStep = 205049;

        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

        StartDataStep();

        mNextStepFunction = new StepFunction(this.StepExploreStage_049);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_049(params object[] objList)
    {
        mCurrentStep = 205050;
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_050(params object[] objList)
    {
        mCurrentStep = 205051;
        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_051(params object[] objList)
    {
        DLog.Log(null, "노베 종료.!!");

        mCurrentStep = 205052;
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_052(params object[] objList)
    {
        mCurrentStep = 205053;
        StartDataStep();

        mNextStepFunction = new StepFunction(this.StepExploreStage_053);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_053(params object[] objList)
    {
        mCurrentStep = 205054;
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_054(params object[] objList)
    {
        mCurrentStep = 205055;
        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_055(params object[] objList)
    {
        mCurrentStep = 20505501;
        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_055_01(params object[] objList)
    {
        mCurrentStep = 20505502;
        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_055_02(params object[] objList)
    {
        mCurrentStep = 205056;
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepExploreStage_056(params object[] objList)
    {
        mCurrentStep = 205057;
        // Flag 4 is sent before the switch to data 206, the same call Step205_035 makes.
        SendNoviceFlag(4, 255);
        SetData(GData.mNoviceTeachData[206]);
        // Written after SetData, so the final value is 601 whatever SetData leaves; Step206_001
        // waits for 601, and Step206_000, which needs 600, does nothing after this path.
        mCurrentStep = 601;
    }

    ////////////////////////////////////////////////////////////////////////////////////
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_030(params object[] objList)
    {
        // This handler acts only while data 205 is loaded and mCurrentStep holds the value the
        // previous handler left (530 here becomes 531), so an early or repeated call returns with
        // no change.
        if (mCurrentData.id != 205)
            return;

        if (mCurrentStep != 530)
            return;

        mCurrentStep = 531;

        mNextStepFunction = new StepFunction(this.Step205_031);

        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_031(params object[] objList)
    {
        if (mCurrentData.id != 205)
            return;

        if (mCurrentStep != 531)
            return;

        mCurrentStep = 532;

        HideAll();

        // Shows the second arrow root, which Step205_032 hides again while moving on to 533.
        Step205_031_1(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_031_1(bool isShow)
    {
        GameObjectUtil.SetGobjActive(mArrowRoot2, isShow);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_032(params object[] objList)
    {
        if (mCurrentData.id != 205)
            return;
        if (mCurrentStep != 532)
            return;
        GameObjectUtil.SetGobjActive(mArrowRoot2, false);

        mCurrentStep = 533;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_033(params object[] objList)
    {
        if (mCurrentData.id != 205)
            return;
        if (mCurrentStep != 533)
            return;

        mCurrentStep = 534;

        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_034(params object[] objList)
    {
        if (mCurrentData.id != 205)
            return;
        if (mCurrentStep != 534)
            return;

        mCurrentStep = 535;

        HideAll();
        ResetMaskRect();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_035(params object[] objList)
    {
        if (mCurrentData.id != 205)
            return;
        if (mCurrentStep != 535)
            return;

        mCurrentStep = 536;

        SendNoviceFlag(4, 255);

        // This is called directly, so the switch to data 206 happens in the same call as the flag;
        // Step205_036 has no guards of its own.
        Step205_036();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step205_036(params object[] objList)
    {
        // Team member data is removed before data 206 is loaded and the step is set to 601.
        RemoveNoviceTeamMemberData();

        SetData(GData.mNoviceTeachData[206]);

        mCurrentStep = 601;
    }



    ////////////////////////////////////////////////////////////////////////////////////

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step206_000(params object[] objList)
    {
        if (mCurrentData.id != 206)
            return;

        if (mCurrentStep != 600)
            return;

        mCurrentStep = 601;

        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

        HideAll();

        // Opens map 1 through the UI_Map_M singleton, with the step already at 601, the value
        // Step206_001 expects.
        MonoSingleton<UI_Map_M>.Inst.OpenMap(1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step206_001(params object[] objList)
    {
        if (mCurrentData.id != 206)
            return;

        if (mCurrentStep != 601)
            return;

        // Only the guard is checked here; neither this method nor the coroutine before its wait
        // changes mCurrentStep.
        CoroutineManager.StartCoroutineEx(Step206_001Routine(), false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    System.Collections.IEnumerator Step206_001Routine()
    {
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        HideAll();

        yield return new WaitForSeconds(0.1f);

        // Runs after the 0.1 second wait, but acts only if mCurrentStep is 602 by then; otherwise
        // it returns without change.
        Step206_002(null);
        // Step 602: the hint on the list's stage box, whose tap goes on (Step206_002).
        yield return Step607_000();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step206_002(params object[] objList)
    {
        if (mCurrentData.id != 206)
            return;
        if (mCurrentStep != 602)
            return;

        // From 602 to 605 the handlers alternate: _002 and _004 turn the mask block on and hide
        // the guide, while _003 and _005 turn it off and start the next data step.
        mCurrentStep = 603;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step206_003(params object[] objList)
    {
        if (mCurrentData.id != 206)
            return;
        if (mCurrentStep != 603)
            return;

        mCurrentStep = 604;

        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step206_004(params object[] objList)
    {
        if (mCurrentData.id != 206)
            return;

        if (mCurrentStep != 604)
            return;

        mCurrentStep = 605;

        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);

        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step206_005(params object[] objList)
    {
        if (mCurrentData.id != 206)
            return;

        if (mCurrentStep != 605)
            return;

        mCurrentStep = 606;

        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);

        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step206_006(params object[] objList)
    {
        if (mCurrentData.id != 206)
            return;

        if (mCurrentStep != 606)
            return;

        mCurrentStep = 607;

        // Unlike _002 and _004, this handler leaves the mask block as _005 set it, which is off.
        HideAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step206_007(params object[] objList)
    {
        if (mCurrentData.id != 206)
            return;

        if (mCurrentStep != 607)
            return;

        // Flag 5 is sent before the step moves to 608, the last code set here.
        SendNoviceFlag(5, 255);

        mCurrentStep = 608;
    }
}
