/*
 * Drives the first-time lessons 215, 217, 218 and 219 as a chain of guarded step handlers over
 * shared state. mCurrentData.id picks the lesson, and mCurrentStep must equal the exact step a
 * handler expects, so a call out of order or for another lesson returns with no effect. A handler
 * that passes moves mCurrentStep on by one, usually hides the overlay with HideAll, starts the
 * next data step and may store its successor in mNextStepFunction. The last handler of each lesson
 * clears GData.mIsInFirstTime, puts a fresh TNoviceTeachData in mCurrentData, sets the step to 0
 * and closes the tutorial UI. Static helpers open or destroy the map, home and explore-setting
 * views, and two coroutines wait on UI state before going on.
 */
using System.Runtime.CompilerServices;

public partial class UI_NoviceTeaching
{
    // FirstTime 튜토리얼 단계들.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step215_008( params object[] objList )
    {
        // Lesson 215 runs from step 1508 to 1512. For example, a call at step 1508 moves to 1509
        // and registers Step215_009, and a repeated call then fails the guard at 1509 and returns.
        switch(mCurrentData.id)
        {
            case 215:
                if( ( (mCurrentStep == 1508) == false ) ) {
                    return;
                }
                else
                {
                    mCurrentStep = 1509;
                    HideAll();
                    StartDataStep();
                    mNextStepFunction = Step215_009;
                }
                break;
            default:
                return;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step215_009( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 215:
                if( ( (mCurrentStep == 1509) == false ) ) {
                    return;
                }
                else
                {
                    // Unlike the step before, this handler stores no successor in
                    // mNextStepFunction, so it keeps whatever it already held.
                    mCurrentStep = 1510;
                    HideAll();
                    StartDataStep();
                }
                break;
            default:
                return;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step215_010( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 215:
                if( ( (mCurrentStep == 1510) == false ) ) {
                    return;
                }
                else
                {
                    // Step 1511 turns mMaskBlock on and hides the overlay without starting a data
                    // step, so the lesson waits until Step215_011 is called at 1511.
                    mCurrentStep = 1511;
                    GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                    HideAll();
                }
                break;
            default:
                return;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step215_011( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 215:
                if( ( (mCurrentStep == 1511) == false ) ) {
                    return;
                }
                else
                {
                    mCurrentStep = 1512;
                    // Turning the mask off here undoes the mask set on the move from 1510 to 1511,
                    // before the data step resumes.
                    GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                    HideAll();
                    StartDataStep();
                    mNextStepFunction = Step215_012;
                }
                break;
            default:
                return;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step215_012( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 215:
                if( ( (mCurrentStep == 1512) == false ) ) {
                    return;
                }
                else
                {
                    // Finishing lesson 215 records flag index 11 before the game leaves first-time
                    // mode.
                    GFunction.SetNoviceFlagAtIdx(NoviceFlagIndex.NFI_FIRST_HOME, true);
                    
                    GData.mIsInFirstTime = false;
                    
                    // A fresh TNoviceTeachData replaces the finished lesson and the step drops to
                    // 0, so no step guard in this file can match until new data and a new step are
                    // set.
                    TNoviceTeachData tmpData = new TNoviceTeachData();
                    mCurrentData = tmpData;
                    mCurrentStep = 0;                    
                    UI_NoviceTeaching.CloseAndDestroy();
                }
                break;
            default:
                return;
                break;
        }
    }
    
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step217_000( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 217:
                if( ( (mCurrentStep == 1700) == false ) ) {
                    return;
                }
                else
                {
                    // Lesson 217 sets its flag (index 12) when it starts at step 1700, not when it
                    // finishes.
                    GFunction.SetNoviceFlagAtIdx(NoviceFlagIndex.NFI_STAGE_FINISH_NAME, true);
                    mCurrentStep = 1701;
                    HideAll();
                    StartDataStep();
                    mNextStepFunction = Step217_001;
                }
                break;
            default:
                return;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step217_001( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 217:
                if( ( (mCurrentStep == 1701) == false ) ) {
                    return;
                }
                else
                {
                    mCurrentStep = 1702;
                    HideAll();
                    StartDataStep();
                }
                break;
            default:
                return;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step217_002( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 217:
                if( ( (mCurrentStep == 1702) == false ) ) {
                    return;
                }
                else
                {
                    mCurrentStep = 1703;
                    // This follows the same pause pattern as step 1511 of lesson 215: the mask
                    // goes on and no data step starts.
                    GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                    HideAll();
                }
                break;
            default:
                return;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step217_003( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 217:
                if( ( (mCurrentStep == 1703) == false ) ) {
                    return;
                }
                else
                {
                    mCurrentStep = 1704;
                    GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
                    HideAll();
                    StartDataStep();
                }
                break;
            default:
                return;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step217_004( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 217:
                if( ( (mCurrentStep == 1704) == false ) ) {
                    return;
                }
                else
                {
                    // The final step of 217 turns the mask on rather than off and sets no flag
                    // before the tutorial closes.
                    GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
                    
                    GData.mIsInFirstTime = false;
                    
                    TNoviceTeachData tmpData = new TNoviceTeachData();
                    mCurrentData = tmpData;
                    mCurrentStep = 0;                    
                    UI_NoviceTeaching.CloseAndDestroy();
                }
                break;
            default:
                return;
                break;
        }
    }
    
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step218_000( params object[] objList )
    {
        // Only the step is checked here, not mCurrentData.id, so any data whose step is 1800 moves
        // to 1801 and registers Step218_001.
        if( ( (mCurrentStep == 1800) == false ) ) {
            return;
        }

        mCurrentStep = 1801;
        HideAll();
        StartDataStep();
        mNextStepFunction = Step218_001;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step218_001( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 218:
                if( ( (mCurrentStep == 1801) == false ) ) {
                    return;
                }
                else
                {
                    // Flag index 13 marks lesson 218 as done.
                    GFunction.SetNoviceFlagAtIdx(NoviceFlagIndex.NFI_GACHA, true);
                    
                    GData.mIsInFirstTime = false;
                    
                    TNoviceTeachData tmpData = new TNoviceTeachData();
                    mCurrentData = tmpData;
                    mCurrentStep = 0;                    
                    UI_NoviceTeaching.CloseAndDestroy();
                }
                break;
            default:
                return;
                break;
        }
    }
    
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step219_000( params object[] objList )
    {
        // As in Step218_000, only the step value is checked. No successor is registered, so
        // mNextStepFunction keeps its earlier value.
        if( ( (mCurrentStep == 1900) == false ) ) {
            return;
        }

        mCurrentStep = 1901;
        HideAll();
        StartDataStep();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Step219_001( params object[] objList )
    {
        switch(mCurrentData.id)
        {
            case 219:
                if( ( (mCurrentStep == 1901) == false ) ) {
                    return;
                }
                else
                {
                    // Flag index 14 marks lesson 219 as done before the same teardown as the other
                    // lessons.
                    GFunction.SetNoviceFlagAtIdx(NoviceFlagIndex.NFI_GACHA_DOTH, true);
                    
                    GData.mIsInFirstTime = false;
                    
                    TNoviceTeachData tmpData = new TNoviceTeachData();
                    mCurrentData = tmpData;
                    mCurrentStep = 0;                    
                    UI_NoviceTeaching.CloseAndDestroy();
                }
                break;
            default:
                return;
                break;
        }
    }

    /// <summary>
    /// These are thin static wrappers over the map view. The Reopen and DestroyReopened pair make
    /// the same calls as Open and Destroy.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OpenMapView()
    {
        UI_Map_M.Inst.OpenMap(1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void DestroyMapView()
    {
        UI_Map_M.DestroyInst();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ReopenMapView()
    {
        UI_Map_M.Inst.OpenMap(1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void DestroyReopenedMapView()
    {
        UI_Map_M.DestroyInst();
    }

    /// <summary>
    /// All three home helpers make the same Show(true) call on UI_Home.Inst.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ShowHome()
    {
        UI_Home.Inst.Show(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ShowHomeAgain()
    {
        UI_Home.Inst.Show(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ShowHomeLast()
    {
        UI_Home.Inst.Show(true);
    }

    /// <summary>
    /// These open and close the explore-setting view. The open call passes the fixed arguments 2,
    /// 0, 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OpenExploreSettingView()
    {
        UI_ExploreSetting.Inst.OpenExploreSetting(2, 0, 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CloseExploreSettingView()
    {
        UI_ExploreSetting.Inst.CloseExploreSetting();
    }

    private static System.Collections.IEnumerator StartRecoveryMode()
    {
        // The first yield delays the check by one frame. The loop then polls isAPAction once per
        // frame and calls StartBattle only after it reads false, which is at once if it is already
        // false after that first frame.
        yield return null;

        while( UI_MainTop.Inst.isAPAction )
        {
            yield return null;
        }

        StartBattle();
    }

    public System.Collections.IEnumerator WaitForUiLoading( StepFunction onEnd, int resetTo )
    {
        // A resetTo of -1 skips the state reset. Any other value goes to SetNewbieState, and that
        // result is yielded before the UI is shown.
        if( resetTo != -1 )
            yield return SetNewbieState(resetTo);

        Show(true);

        // The do-while yields at least one frame even when mIsInitialized is already true, and
        // then keeps yielding until it becomes true.
        do
        {
            yield return null;
        }
        while( mIsInitialized == false );

        // onEnd gets an empty array, which matches the params object[] signature of the step
        // handlers.
        onEnd( new object[0] );
    }
}

/// <summary>
/// Novice flag indices of the first-time lessons, as CheckFirstTimeTeachCompletion reads them
/// (215: 11, 217: 12, 218: 13, 219: 14).
/// </summary>
public static class NoviceFlagIndex
{
    /// <summary>
    /// The lesson handlers above pass these byte values to GFunction.SetNoviceFlagAtIdx. Values 11,
    /// 13 and 14 are set when lessons 215, 218 and 219 finish, and 12 when lesson 217 starts.
    /// </summary>
    public const byte NFI_FIRST_HOME = 11;
    public const byte NFI_STAGE_FINISH_NAME = 12;
    public const byte NFI_GACHA = 13;
    public const byte NFI_GACHA_DOTH = 14;
}
