/*
 * Runs the novice tutorial and the per-feature first-time tutorials from static entry points that
 * read GData flags and the static mCurrentData and mCurrentStep. CheckNoviceCompletion and
 * CheckFirstTimeTeachCompletion decide whether a tutorial still has to run. If one must run, they
 * set the current data and starting step, then launch its StepNNN_000 entry through
 * WaitForUiLoading in a coroutine. Game code then calls CheckFirstTimeTeach to move the running
 * first-time tutorial to its next step, keyed by mCurrentStep. CheckFirstTimeTeachStep reports how
 * a given id and step relate to that state. Step numbers follow (id - 200) * 100 + sub-step, so
 * tutorial 210 sub-step 5 is step 1005.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// UI_新手教学ビューワー
/// </summary>
public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
    /// <summary>
    /// Returns true when the novice tutorial is finished (Step203_015 clears GData.mIsNovice). With
    /// isStart, an unfinished tutorial is started from its first step, as Main.DoEnterGame does.
    /// </summary>
    public static bool CheckNoviceCompletion(bool isStart)
    {
        // A cleared novice flag means there is nothing to start, so the method reports completion
        // whatever isStart is.
        if (!GData.mIsNovice)
        {
            return true;
        }

        if (isStart)
        {
            // The entry step is not called directly. It is wrapped in WaitForUiLoading and run as
            // a coroutine, and the -1 is passed through unchanged.
            CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step200_000, -1));
        }
        // The method returns false whether or not the tutorial was started, so callers can hold
        // back normal flow while the novice flag is set.
        return false;
    }

    /// <summary>
    /// Checks and, when needed, starts the first-time tutorial for id. First it maps each id from
    /// 207 to 219 to a novice flag index and returns true if that flag is set. Otherwise it starts
    /// the tutorial and returns false. For any other id, isTeached keeps its default of true, so
    /// the method returns true and starts nothing.
    /// </summary>
    public static bool CheckFirstTimeTeachCompletion(int id, params object[] objList)
    {
        bool isTeached = true;
        switch (id)
        {
            case 207:
                isTeached = GFunction.GetNoviceFlagAtIdx(1);
                break;
            case 208:
                isTeached = GFunction.GetNoviceFlagAtIdx(2);
                break;
            case 209:
                isTeached = GFunction.GetNoviceFlagAtIdx(3);
                break;
            case 210:
                isTeached = GFunction.GetNoviceFlagAtIdx(7);
                break;
            // Tutorial 211 depends on 210's flag (index 7). While flag 7 is clear, isTeached stays
            // true, so 211 is reported done and never started. Only when flag 7 is set does flag 8
            // decide.
            case 211:
                if (GFunction.GetNoviceFlagAtIdx(7))
                {
                    isTeached = GFunction.GetNoviceFlagAtIdx(8);
                }
                break;
            case 212:
                isTeached = GFunction.GetNoviceFlagAtIdx(4);
                break;
            case 213:
                isTeached = GFunction.GetNoviceFlagAtIdx(5);
                break;
            case 214:
                isTeached = GFunction.GetNoviceFlagAtIdx(10);
                break;
            case 215:
                isTeached = GFunction.GetNoviceFlagAtIdx(11);
                break;
            case 216:
                isTeached = GFunction.GetNoviceFlagAtIdx(6);
                break;
            case 217:
                isTeached = GFunction.GetNoviceFlagAtIdx(12);
                break;
            case 218:
                isTeached = GFunction.GetNoviceFlagAtIdx(13);
                break;
            case 219:
                isTeached = GFunction.GetNoviceFlagAtIdx(14);
                break;
        }

        if (isTeached)
        {
            return true;
        }

        // Each case first returns true if mCurrentData already holds this id, so a repeated call
        // does not restart a tutorial that is running. Otherwise it enters first-time mode, loads
        // the tutorial's data, sets the starting step and launches its entry coroutine. The false
        // result tells the caller the tutorial has taken over.
        switch (id)
        {
            case 207:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[207]);
                // The starting step is (207 - 200) * 100 = 700. Step numbers for the later
                // sub-steps of this tutorial continue from that base.
                mCurrentStep = 700;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step207_000, -1));
                return false;
            case 208:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[208]);
                mCurrentStep = 800;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step208_000, -1));
                return false;
            case 209:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[209]);
                mCurrentStep = 900;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step209_000, -1));
                return false;
            case 210:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[210]);
                mCurrentStep = 1000;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step210_000, -1));
                return false;
            case 211:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[211]);
                // 211 starts at 1100. CheckFirstTimeTeach then dispatches its sub-steps 1101 to
                // 1116, except 1106 and 1112.
                mCurrentStep = 1100;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step211_000, -1));
                return false;
            case 212:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[212]);
                mCurrentStep = 1200;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step212_000, -1));
                return false;
            case 213:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[213]);
                mCurrentStep = 1300;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step213_000, -1));
                return false;
            case 214:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[214]);
                // 214 starts at 1400. Its sub-steps 1402 to 1418 and the special 141101 are
                // dispatched by CheckFirstTimeTeach.
                mCurrentStep = 1400;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step214_000, -1));
                return false;
            case 215:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[215]);
                mCurrentStep = 1500;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step215_000, -1));
                return false;
            case 216:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[216]);
                mCurrentStep = 1600;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step216_000, -1));
                return false;
            case 217:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[217]);
                mCurrentStep = 1700;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step217_000, -1));
                return false;
            case 218:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[218]);
                mCurrentStep = 1800;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step218_000, -1));
                return false;
            case 219:
                if (id == mCurrentData.id)
                {
                    return true;
                }

                GData.mIsInFirstTime = true;
                SetData(GData.mNoviceTeachData[219]);
                mCurrentStep = 1900;
                CoroutineManager.StartCoroutineEx(MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step219_000, -1));
                return false;
        }

        return true;
    }

    /// <summary>
    /// Advances the running first-time tutorial by one step. It returns false outside first-time
    /// mode or when a filter does not match; -1 for id or step matches anything. Otherwise it calls
    /// the step method that mCurrentStep names and returns true. Steps with no case, such as the
    /// entry steps 1000 or 1400, or 1004 and 1106, return false without side effects.
    /// </summary>
    public static bool CheckFirstTimeTeach(int id = -1, int step = -1, params object[] objList)
    {
        if (!GData.mIsInFirstTime)
        {
            return false;
        }

        if (id != -1 && id != mCurrentData.id)
        {
            return false;
        }

        if (step != -1 && step != mCurrentStep)
        {
            return false;
        }

        // Copying the static step before dispatch keeps the switch keyed to the value checked
        // above, even though the step method called may itself change mCurrentStep.
        int currentStep = mCurrentStep;
        switch (currentStep)
        {
            // The mapping is step / 100 + 200 for the tutorial and step % 100 for the sub-step.
            // For example, 1002 becomes Step210_002.
            case 1002:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step210_002();
                return true;
            case 1003:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step210_003();
                return true;
        }

        switch (currentStep)
        {
            case 1005:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step210_005();
                return true;
            case 1006:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step210_006();
                return true;
            case 1007:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step210_007();
                return true;
            case 1008:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step210_008();
                return true;
            case 1009:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step210_009();
                return true;
        }

        switch (currentStep)
        {
            case 1010:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step210_010();
                return true;
            case 1011:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step210_011();
                return true;
        }

        switch (currentStep)
        {
            case 1101:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_001();
                return true;
            case 1102:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_002();
                return true;
            case 1103:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_003();
                return true;
            case 1104:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_004();
                return true;
            case 1105:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_005();
                return true;
            case 1107:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_007();
                return true;
            case 1108:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_008();
                return true;
            case 1109:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_009();
                return true;
            case 1110:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_010();
                return true;
            case 1111:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_011();
                return true;
            case 1113:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_013();
                return true;
            case 1114:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_014();
                return true;
            case 1115:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_015();
                return true;
            case 1116:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step211_016();
                return true;
        }

        switch (currentStep)
        {
            // This six-digit value does not follow the four-digit scheme. Read as 14, 11, 01, it
            // selects the extra sub-step Step214_011_1, which sits between 1411 and 1412.
            case 141101:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_011_1();
                return true;
            case 1402:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_002();
                return true;
            case 1403:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_003();
                return true;
            case 1405:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_005();
                return true;
            case 1406:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_006();
                return true;
            case 1407:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_007();
                return true;
            case 1411:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_011();
                return true;
            case 1412:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_012();
                return true;
            case 1413:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_013();
                return true;
            case 1414:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_014();
                return true;
            case 1415:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_015();
                return true;
            case 1416:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_016();
                return true;
            case 1417:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_017();
                return true;
            case 1418:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step214_018();
                return true;
        }

        switch (currentStep)
        {
            case 1504:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step215_004();
                return true;
            case 1505:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step215_005();
                return true;
            // Tutorial 215 only reacts here at sub-steps 4, 5, 10 and 11. At other 15xx steps this
            // method returns false.
            case 1510:                
                MonoSingleton<UI_NoviceTeaching>.Inst.Step215_010();
                return true;
            case 1511:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step215_011();
                return true;
        }

        switch (currentStep)
        {
            case 1702:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step217_002();
                return true;
            case 1703:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step217_003();
                return true;
            case 1704:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step217_004();
                return true;
            // Tutorial 219 has a single externally driven step, 1901. It shares this switch with
            // 217's steps only because every case returns immediately.
            case 1901:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step219_001();
                return true;
        }

        return false;
    }
    
    /// <summary>
    /// Returns a status code rather than advancing anything: -1 when first-time mode is off, 0 when
    /// another tutorial is loaded, 1 when the tutorial matches but the step does not, and 2 on an
    /// exact match. For example, with tutorial 210 at step 1005, calling (210, 1006) gives 1 and
    /// (210, 1005) gives 2.
    /// </summary>
    public static int CheckFirstTimeTeachStep(int id, int step)
    {
        if(!GData.mIsInFirstTime)
        {
            return -1;
        }

        // Unlike CheckFirstTimeTeach, id and step here are compared as given, with no -1 wildcard.
        // So -1 simply fails to match.
        if (id != mCurrentData.id)
        {
            return 0;
        }
        
        if (mCurrentStep != step)
        {
            return 1;
        }

        return 2;
    }

    /// <summary>
    /// First novice step. It sets step 100 before starting the AVG coroutine for entry 100 in
    /// normal mode, so Step200_001 finds step 100 when it is next invoked.
    /// </summary>
    public void Step200_000(params object[] objList)
    {
        mCurrentStep = 100;
        CoroutineManager.StartCoroutineEx(MonoSingleton<UI_AvgMode>.Inst.PlayAvg(100, EAvgType.Normal));
    }

    /// <summary>
    /// Acts only at step 100. It ends the loading effect, moves to step 101 and shows character
    /// creation. At any other step it does nothing, so a repeated call does not show character
    /// creation twice.
    /// </summary>
    public void Step200_001(params object[] objList)
    {
        switch (mCurrentStep)
        {
            case 100:
                QuickLoadingEff.LoadingEnd();
                // Moving past 100 before showing the creation screen means a second call made
                // while the screen opens falls through the switch.
                mCurrentStep = 101;
                MonoSingleton<UI_CharacterCreate>.Inst.Show(true);
                break;
        }
    }
}
