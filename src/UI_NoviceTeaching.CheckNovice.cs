/*
 * Routes a novice-tutorial trigger to the method for the tutorial's current step. CheckNovice is
 * static and reads static state: GData.mIsNovice, mCurrentData.id and mCurrentStep. Each step
 * method runs on the UI_NoviceTeaching instance reached through MonoSingleton Inst. Callers pass
 * an event id and a step number for the point they have reached. Guards reject calls that don't
 * match, two step numbers bypass the step check, and the switch then starts the method for
 * mCurrentStep. The bool result tells the caller whether any step method was started.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// 新手教学UI
/// </summary>
public partial class UI_NoviceTeaching :  UISingleton< UI_NoviceTeaching >
{
    /// <summary>
    /// 检查新手引导
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CheckNovice(int id = -1, int step = -1, params object[] objList)
    {
        // Outside novice mode nothing runs and the result is always false, whatever the id and
        // step.
        if (!GData.mIsNovice)
        {
            return false;
        }
        // An id of -1 skips the event-id check, so callers that pass no id match any current data
        // entry; any other id must equal mCurrentData.id.
        if (id != -1 && id != mCurrentData.id)
        {
            // mCurrentData is read only here, and only when id is not -1, so a call without an id
            // never touches it.
            return false;
        }
        // Steps 5311 and 5312 are handled before the current-step check, so they run Step205_031_1
        // whatever mCurrentStep is, as long as novice mode is on and the id matched.
        if (step == 5311)
        {
            // 5311 passes true and 5312 passes false to the same step method; both report success.
            MonoSingleton<UI_NoviceTeaching>.Inst.Step205_031_1(true);
            // This return skips both the step check and the switch, so mCurrentStep isn't read for
            // 5311 or 5312, and neither value has a case of its own below.
            return true;
        }
        if (step == 5312)
        {
            MonoSingleton<UI_NoviceTeaching>.Inst.Step205_031_1(false);
            return true;
        }
        // A step of -1 skips the step check and runs whatever step is current, so a call with no
        // arguments fires the current step whenever novice mode is on.
        if (step != -1 && step != mCurrentStep)
        {
            // Example: with mCurrentStep at 503, a call with step 504 returns false here, while a
            // call with step 503 or -1 goes on to start Step205_003.
            return false;
        }
        // The switch is on mCurrentStep, not on the step argument; after the check above they are
        // equal unless step was -1.
        switch (mCurrentStep)
        {
            // Case order carries no meaning, because C# switch sections can't fall through. A
            // duplicate case value fails to compile, so reusing a number already taken here is
            // caught at build time.
            case 501:
                // Cases 501 to 535 start the Step205_ method whose three-digit suffix is the case
                // value less 500; for example, 514 starts Step205_014. Values absent from the run,
                // such as 502, 505 or 510, fall to default.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_001();
                break;
            case 503:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_003();
                break;
            case 504:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_004();
                break;
            case 506:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_006();
                break;
            case 507:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_007();
                break;
            case 508:
                // Only steps 508, 203 and 201007 forward objList; for every other step the extra
                // arguments are dropped.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_008(objList);
                break;
            case 509:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_009();
                break;
            case 511:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_011();
                break;
            case 512:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_012();
                break;
            case 513:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_013();
                break;
            case 514:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_014();
                break;
            case 515:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_015();
                break;
            case 516:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_016();
                break;
            case 517:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_017();
                break;
            case 520:
                // 520 to 529 start Step205_020 to Step205_029, except 523 and 527, which have no
                // case.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_020();
                break;
            case 521:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_021();
                break;
            case 522:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_022();
                break;
            case 524:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_024();
                break;
            case 525:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_025();
                break;
            case 526:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_026();
                break;
            case 528:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_028();
                break;
            case 529:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_029();
                break;
            case 532:
                // 530 and 531 have no case here, and Step205_031_1 is reached only through the
                // 5311 and 5312 branches above, never from this switch.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_032();
                break;
            case 533:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_033();
                break;
            case 534:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_034();
                break;
            case 535:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step205_035();
                break;
            // Case values are not one numbering scheme: short values such as 1, 100 or 501 sit
            // beside six- and eight-digit values such as 205031 or 20505501, and the method name
            // called does not always follow the value, so check each case before reusing a number.
            case 205031:
                // Cases 205031 to 205056 start StepExploreStage_ with the last three digits as
                // suffix; for example, 205045 starts StepExploreStage_045. Gaps such as 205033,
                // 205038 and 205041 have no case.
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_031();
                break;
            case 205032:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_032();
                break;
            case 205034:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_034();
                break;
            case 205035:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_035();
                break;
            case 205036:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_036();
                break;
            case 205037:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_037();
                break;
            case 205039:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_039();
                break;
            case 205040:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_040();
                break;
            case 205042:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_042();
                break;
            case 205043:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_043();
                break;
            case 205045:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_045();
                break;
            case 205046:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_046();
                break;
            case 205047:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_047();
                break;
            case 205048:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_048();
                break;
            case 205049:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_049();
                break;
            case 205050:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_050();
                break;
            case 205051:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_051();
                break;
            case 205052:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_052();
                break;
            case 205054:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_054();
                break;
            case 205055:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_055();
                break;
            case 205056:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_056();
                break;
            // Cases 401 to 423 map to Step204_ by the same rule as the 500s, with the value less
            // 400 as suffix. 402, 405 and 407 are absent.
            case 401:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_001();
                break;
            case 403:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_003();
                break;
            case 404:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_004();
                break;
            case 406:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_006();
                break;
            case 408:
                // 408 to 423 continue the Step204_ run. 411, 413, 414, 416 and 422 have no case
                // and return false.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_008();
                break;
            case 409:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_009();
                break;
            case 410:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_010();
                break;
            case 412:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_012();
                break;
            case 415:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_015();
                break;
            case 417:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_017();
                break;
            case 418:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_018();
                break;
            case 419:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_019();
                break;
            case 420:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_020();
                break;
            case 421:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_021();
                break;
            case 423:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step204_023();
                break;
            case 1:
                // Single- and double-digit cases start Step201_ with the value padded to three
                // digits, so 7 starts Step201_007. 2, 3, 5, 6, 10, 11 and 17 have no case.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_001();
                break;
            case 4:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_004();
                break;
            case 7:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_007();
                break;
            case 8:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_008();
                break;
            case 9:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_009();
                break;
            case 12:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_012();
                break;
            case 13:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_013();
                break;
            case 14:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_014();
                break;
            case 15:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_015();
                break;
            case 16:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_016();
                break;
            case 18:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_018();
                break;
            case 19:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_019();
                break;
            case 20:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_020();
                break;
            case 21:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_021();
                break;
            case 300:
                // Cases 300 to 313 start Step203_ with the value less 300 as suffix, beginning at
                // Step203_000 for 300. 301, 304 and 307 are absent.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_000();
                break;
            case 302:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_002();
                break;
            case 303:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_003();
                break;
            case 305:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_005();
                break;
            case 306:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_006();
                break;
            case 308:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_008();
                break;
            case 309:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_009();
                break;
            case 310:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_010();
                break;
            case 311:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_011();
                break;
            case 312:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_012();
                break;
            case 313:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step203_013();
                break;
            case 202:
                // Cases 202 to 209 start Step202_ with the value less 200 as suffix. There is no
                // case 201, and 205 here is unrelated to the six-digit 205xxx values above.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step202_002();
                break;
            case 203:
                // When the caller adds nothing after step, params gives objList as an empty array
                // rather than null, so Step202_003 then receives a zero-length array.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step202_003(objList);
                break;
            case 204:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step202_004();
                break;
            case 205:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step202_005();
                break;
            case 206:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step202_006();
                break;
            case 207:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step202_007();
                break;
            case 208:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step202_008();
                break;
            case 209:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step202_009();
                break;
            case 601:
                // Cases 601 to 608 run without gaps, each starting Step206_ with the value less
                // 600 as suffix.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step206_001();
                break;
            case 602:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step206_002();
                break;
            case 603:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step206_003();
                break;
            case 604:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step206_004();
                break;
            case 605:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step206_005();
                break;
            case 606:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step206_006();
                break;
            case 607:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step206_007();
                break;
            case 608:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step206_008();
                break;
            case 201005:
                // Cases 201005 to 201009, 201023 and 201024 start StepFirstBattle_ with their last
                // three digits as suffix. Of these, 201007 alone forwards objList.
                MonoSingleton<UI_NoviceTeaching>.Inst.StepFirstBattle_005();
                break;
            case 201006:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepFirstBattle_006();
                break;
            case 201007:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepFirstBattle_007(objList);
                break;
            case 201008:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepFirstBattle_008();
                break;
            case 201009:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepFirstBattle_009();
                break;
            // 201011 calls Step201_005 and 102 calls Step200_003, so the digits of a case value do
            // not always match the method it starts.
            case 201011:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_005();
                break;
            case 100:
                // Cases 100 to 102 are offset by one: 100 starts Step200_001 and 102 starts
                // Step200_003, so no Step200_000 is reached from this switch.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step200_001();
                break;
            case 101:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step200_002();
                break;
            case 102:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step200_003();
                break;
            case 161:
                // 161, 162 and 191 start Step201_ methods with four-digit suffixes, Step201_0161,
                // Step201_0162 and Step201_0191, unlike the three-digit form used for 1 to 21.
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_0161();
                break;
            case 162:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_0162();
                break;
            case 201023:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepFirstBattle_023();
                break;
            case 201024:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepFirstBattle_024();
                break;
            case 203011:
                // 203011 and 203012 start StepFormationSet_011 and StepFormationSet_012, taking
                // their last three digits as suffix.
                MonoSingleton<UI_NoviceTeaching>.Inst.StepFormationSet_011();
                break;
            case 203012:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepFormationSet_012();
                break;
            case 20505501:
                // Eight-digit values split as 205, 055, 01: 20505501 and 20505502 start the two
                // StepExploreStage_055_ sub-steps.
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_055_01();
                break;
            case 20505502:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_055_02();
                break;
            case 191:
                MonoSingleton<UI_NoviceTeaching>.Inst.Step201_0191();
                break;
            case 202001:
                // 202001 is the only case that starts a FirstGacha_ method.
                MonoSingleton<UI_NoviceTeaching>.Inst.FirstGacha_001();
                break;
            // 530001 starts StepExploreStage_029, which has no 205029 case of its own.
            case 530001:
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_029();
                break;
            case 20504201:
                // 20504201 pairs with case 205042 above: that case starts StepExploreStage_042,
                // and this one starts its _01 sub-step.
                MonoSingleton<UI_NoviceTeaching>.Inst.StepExploreStage_042_01();
                break;
            // A current step with no case here reports no match, even when novice mode is on and
            // id and step both matched, so a new step needs its own case here to be started.
            default:
                return false;
        }
        // True means a step method was called, not that the step finished.
        return true;
    }
}
