/*
 * Handles the weapon and part events of a fatal skill and estimates how long a skill's event list
 * runs. Each event handler first has DetermineControllers fill a list of MecanimController objects
 * for the event's mainChar, then works on every controller in that list. The move and back
 * handlers build one target position per controller from the event's targetType and its xPos/yPos
 * offset, flipping the x offset for controllers whose CurrentStandSide is 1. The depth handlers
 * pass the event's action, layerOffset or effectName to each controller's depth setters.
 * PredictTotalTimeSpan is static and reads only a TFatalSkillData's event array, so it needs no
 * instance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/* ============================================================================
 * <summary>
 * 必殺技オブジェクト＆データ
 * 全ての必殺技に共通するオブジェクト
 * </summary>
 * ========================================================================= */
public partial class TFatalSkillObject
{
    /// <summary>
    /// ポジション計算
    /// </summary>
    /// <param name="iEvent"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoWeaponMove(TFatalSkillEvent iEvent)
    {
        // The controller list is filled by DetermineControllers below. targetPositions gets
        // exactly one entry per controller in every handled case, so entry c belongs to
        // controllers[c].
        List<MecanimController> controllers = new List<MecanimController>();
        List<Vector3> targetPositions = new List<Vector3>();
        // Scratch vector that is reassigned on each loop pass. Cases that start from a base
        // position overwrite it before adding the offset, so no value carries over between
        // controllers.
        Vector3 movePos0 = Vector3.zero;
        Vector3 distance;

        DetermineControllers(ref controllers, iEvent.mainChar);

        // targetType picks the base point that the event's x/y offset is added to. Values outside
        // 0 to 17 fall to default and add nothing.
        switch (iEvent.targetType)
        {
            // Base is the controller's own OriginalPosByStandPosIdx, so each controller gets its
            // own position plus the offset.
            case 0:
                for (int c = 0; c < controllers.Count; c++)
                {
                    movePos0 = controllers[c].OriginalPosByStandPosIdx;
                    // Side 1 mirrors only x. For example, xPos 2 and yPos 1 add (2,1,0) on any
                    // other side but (-2,1,0) on side 1, while z stays unchanged.
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = movePos0 + new Vector3(iEvent.xPos, iEvent.yPos, 0);
                    }
                    else
                    {
                        movePos0 = movePos0 + new Vector3(-iEvent.xPos, iEvent.yPos, 0);
                    }
                    targetPositions.Add(movePos0);
                }
                break;
            // Base is the origin slot of primaryTarget, so every controller shares one base point
            // and differs only by the sign of the x offset.
            case 1:
                for (int c = 0; c < controllers.Count; c++)
                {
                    movePos0 = BattleSys.mOriginPos[primaryTarget];
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = movePos0 + new Vector3(iEvent.xPos, iEvent.yPos, 0);
                    }
                    else
                    {
                        movePos0 = movePos0 + new Vector3(-iEvent.xPos, iEvent.yPos, 0);
                    }
                    targetPositions.Add(movePos0);
                }
                break;
            // The offset itself is the position, with no base, so the x/y values act as absolute
            // coordinates.
            case 2:
                for (int c = 0; c < controllers.Count; c++)
                {
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        targetPositions.Add(new Vector3(iEvent.xPos, iEvent.yPos, 0));
                    }
                    else
                    {
                        targetPositions.Add(new Vector3(-iEvent.xPos, iEvent.yPos, 0));
                    }
                }
                break;
            // Starting from Vector3.zero and adding the offset gives the same values as case 2.
            case 3:
                for (int c = 0; c < controllers.Count; c++)
                {
                    movePos0 = Vector3.zero;
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = movePos0 + new Vector3(iEvent.xPos, iEvent.yPos, 0);
                    }
                    else
                    {
                        movePos0 = movePos0 + new Vector3(-iEvent.xPos, iEvent.yPos, 0);
                    }
                    targetPositions.Add(movePos0);
                }
                break;
            // These twelve values select an origin slot directly by targetType minus 4. For
            // example, 4 reads slot 0 and 15 reads slot 11, so BattleSys.mOriginPos must have
            // index 11 for the top value.
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
                for (int c = 0; c < controllers.Count; c++)
                {
                    movePos0 = BattleSys.mOriginPos[iEvent.targetType - 4];
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = movePos0 + new Vector3(iEvent.xPos, iEvent.yPos, 0);
                    }
                    else
                    {
                        movePos0 = movePos0 + new Vector3(-iEvent.xPos, iEvent.yPos, 0);
                    }
                    targetPositions.Add(movePos0);
                }
                break;
            // Base is primaryTarget's origin shifted by the DIST_BETWEEN_ENEMY entry for
            // targetStandIdx, and the event offset is then added on top.
            case 16:
                for (int c = 0; c < controllers.Count; c++)
                {
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = BattleSys.mOriginPos[primaryTarget] + BattleConst.DIST_BETWEEN_ENEMY[targetStandIdx];
                    }
                    else
                    {
                        // Vector3 is a struct, so this assignment copies the table entry. Negating
                        // x here mirrors the spacing for side 1 without changing
                        // BattleConst.DIST_BETWEEN_ENEMY.
                        distance = BattleConst.DIST_BETWEEN_ENEMY[targetStandIdx];
                        distance.x = -distance.x;
                        movePos0 = BattleSys.mOriginPos[primaryTarget] + distance;
                    }

                    // The second side test applies the usual mirrored event offset after the
                    // mirrored spacing. For side 1, both x terms are negated.
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = movePos0 + new Vector3(iEvent.xPos, iEvent.yPos, 0);
                    }
                    else
                    {
                        movePos0 = movePos0 + new Vector3(-iEvent.xPos, iEvent.yPos, 0);
                    }
                    targetPositions.Add(movePos0);
                }
                break;
            // Uses the movePos field as it stands for every controller, with no event offset and
            // no mirroring.
            case 17:
                for (int c = 0; c < controllers.Count; c++)
                {
                    targetPositions.Add(movePos);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds target positions with the same targetType rules as DoWeaponMove, case for case. The
    /// base points, the mirroring on stand side 1 and the empty default all match.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoWeaponBack(TFatalSkillEvent iEvent)
    {
        List<MecanimController> controllers = new List<MecanimController>();
        List<Vector3> targetPositions = new List<Vector3>();
        Vector3 movePos0 = Vector3.zero;
        Vector3 distance;

        DetermineControllers(ref controllers, iEvent.mainChar);

        switch (iEvent.targetType)
        {
            case 0:
                for (int c = 0; c < controllers.Count; c++)
                {
                    movePos0 = controllers[c].OriginalPosByStandPosIdx;
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = movePos0 + new Vector3(iEvent.xPos, iEvent.yPos, 0);
                    }
                    else
                    {
                        movePos0 = movePos0 + new Vector3(-iEvent.xPos, iEvent.yPos, 0);
                    }
                    targetPositions.Add(movePos0);
                }
                break;
            case 1:
                for (int c = 0; c < controllers.Count; c++)
                {
                    movePos0 = BattleSys.mOriginPos[primaryTarget];
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = movePos0 + new Vector3(iEvent.xPos, iEvent.yPos, 0);
                    }
                    else
                    {
                        movePos0 = movePos0 + new Vector3(-iEvent.xPos, iEvent.yPos, 0);
                    }
                    targetPositions.Add(movePos0);
                }
                break;
            case 2:
                for (int c = 0; c < controllers.Count; c++)
                {
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        targetPositions.Add(new Vector3(iEvent.xPos, iEvent.yPos, 0));
                    }
                    else
                    {
                        targetPositions.Add(new Vector3(-iEvent.xPos, iEvent.yPos, 0));
                    }
                }
                break;
            case 3:
                for (int c = 0; c < controllers.Count; c++)
                {
                    movePos0 = Vector3.zero;
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = movePos0 + new Vector3(iEvent.xPos, iEvent.yPos, 0);
                    }
                    else
                    {
                        movePos0 = movePos0 + new Vector3(-iEvent.xPos, iEvent.yPos, 0);
                    }
                    targetPositions.Add(movePos0);
                }
                break;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
                for (int c = 0; c < controllers.Count; c++)
                {
                    // As in DoWeaponMove, targetType 4 to 15 maps to origin slots 0 to 11.
                    movePos0 = BattleSys.mOriginPos[iEvent.targetType - 4];
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = movePos0 + new Vector3(iEvent.xPos, iEvent.yPos, 0);
                    }
                    else
                    {
                        movePos0 = movePos0 + new Vector3(-iEvent.xPos, iEvent.yPos, 0);
                    }
                    targetPositions.Add(movePos0);
                }
                break;
            case 16:
                for (int c = 0; c < controllers.Count; c++)
                {
                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = BattleSys.mOriginPos[primaryTarget] + BattleConst.DIST_BETWEEN_ENEMY[targetStandIdx];
                    }
                    else
                    {
                        // The spacing vector is copied before its x is negated, so the shared
                        // constant table keeps its sign.
                        distance = BattleConst.DIST_BETWEEN_ENEMY[targetStandIdx];
                        distance.x = -distance.x;
                        movePos0 = BattleSys.mOriginPos[primaryTarget] + distance;
                    }

                    if (controllers[c].CurrentStandSide != 1)
                    {
                        movePos0 = movePos0 + new Vector3(iEvent.xPos, iEvent.yPos, 0);
                    }
                    else
                    {
                        movePos0 = movePos0 + new Vector3(-iEvent.xPos, iEvent.yPos, 0);
                    }
                    targetPositions.Add(movePos0);
                }
                break;
            case 17:
                for (int c = 0; c < controllers.Count; c++)
                {
                    targetPositions.Add(movePos);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// depth値を変更
    /// </summary>
    /// <param name="currentEvent"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoWeaponDepth(TFatalSkillEvent currentEvent)
    {
        int j;
        List<MecanimController> controllers = new List<MecanimController>();
            DetermineControllers(ref controllers, currentEvent.mainChar);
            // Forwards the event's action and layerOffset unchanged to every selected controller.
            // How they are read is up to MecanimController.SetWeaponDepth.
            for (j = 0; j < controllers.Count; j++)
            {
                controllers[j].SetWeaponDepth(currentEvent.action, currentEvent.layerOffset);
            }
    }

    /// <summary>
    /// <para>パーツのデプス値を設定</para>
    /// </summary>
    /// <param name="currentEvent"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoPartsDepth(TFatalSkillEvent currentEvent)
    {
        int j;
        List<MecanimController> controllers = new List<MecanimController>();
        DetermineControllers(ref controllers, currentEvent.mainChar);
            // action selects the depth operation. 0 sets the named part to layerOffset, 1 resets
            // only the named part, and 2 resets every part. Any other value changes nothing.
            if (currentEvent.action == 0)
            {// 指定されたパーツのZ位置の設定
                for (j = 0; j < controllers.Count; j++)
                {
                    // effectName is used here as the part name passed to the controller.
                    controllers[j].SetPartDepth(currentEvent.effectName, currentEvent.layerOffset);
                }
            }
            else if (currentEvent.action == 1)
            {
                // Resets the depth of the part named by effectName, leaving other parts as they
                // are.
                for (j = 0; j < controllers.Count; j++)
                {
                    controllers[j].ResetPartsDepth(currentEvent.effectName);
                }
            }
            else if (currentEvent.action == 2)
            {// 全パーツの位置をリセット
                for (j = 0; j < controllers.Count; j++)
                {
                    controllers[j].ResetAllPartsDepth();
                }
            }
    }

    /// <summary>
    /// 予想使用時間を算出
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float PredictTotalTimeSpan(TFatalSkillData data)
    {
        // Starts at 0, so an empty event array returns 0 and negative end times never lower the
        // result.
        float result = 0;
        for (int i = 0; i < data.eventAy.Length; i++)
        {
            // These five event types count only by their start time, so their timeSpan never
            // extends the estimate.
            if (data.eventAy[i].eventType == 2
                || data.eventAy[i].eventType == 6
                || data.eventAy[i].eventType == 17
                || data.eventAy[i].eventType == 18
                || data.eventAy[i].eventType == 19)
            {
                if (data.eventAy[i].startTime > result)
                {
                    result = data.eventAy[i].startTime;
                }
            }
            else if (data.eventAy[i].startTime + data.eventAy[i].timeSpan > result)
            {
                // All other types end at startTime plus timeSpan. For example, a type 2 event at
                // 1.5 with span 3 gives 1.5, and a type 0 event at 1 with span 2 gives 3, so the
                // result is 3.
                result = data.eventAy[i].startTime + data.eventAy[i].timeSpan;
            }
        }
        // The result is the latest point reached by any event, not a sum of the spans.
        return result;
    }
}
