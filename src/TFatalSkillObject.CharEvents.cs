/*
 * Runs the per-character events of a skill sequence for the partial TFatalSkillObject. Each
 * handler first resolves the affected MecanimControllers through DetermineControllers from the
 * event's mainChar, then acts on them. DoMoveTo builds one target position per controller from the
 * event's targetType. It then tweens each controller there with MoveTo or JumpTo, or snaps it when
 * timeSpan is not positive. It reads class state such as primaryTarget, targetStandIdx, startPos,
 * movePos and isPreview, and it can lengthen stopTime. The other handlers show or hide models, set
 * a face expression or play a sound, and DoAction and DoMoveAnimation only resolve their
 * controllers.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public partial class TFatalSkillObject
{
    /// <summary>
    /// Computes a destination for every controller named by the event and moves it there. The
    /// result depends on targetType, which picks the base point, and targetTypeParam, which picks
    /// the tween style.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoMoveTo(TFatalSkillEvent currentEvent)
    {
        List<MecanimController> list = new List<MecanimController>();
        // Pairs by index with list, so targetPositions[i] is the destination of list[i]. The final
        // loop relies on that pairing.
        List<Vector3> targetPositions = new List<Vector3>();
        // Declared outside the loops because some branches overwrite it on every pass, while the
        // 218 branch may add it unchanged.
        Vector3 pos = Vector3.zero;
        DetermineControllers(ref list, currentEvent.mainChar);
        int targetType = currentEvent.targetType;
        switch (targetType)
        {
            // Uses absolute event coordinates plus fixed offsets chosen from primaryTarget's slot
            // rather than the controller's side. For example, primaryTarget 7 with xPos 50 gives
            // (-50,y,z)+(220,0,0)+(0,10,0) = (170, y+10, z).
            case 18:
                for (int i = 0; i < list.Count; i++)
                {
                    Vector3 xOffset;
                    Vector3 yOffset = Vector3.zero;
                    // Slots 6 to 11 get +220 on x and slots 0 to 5 get -220.
                    if (primaryTarget > 5)
                    {
                        xOffset = new Vector3(220f, 0f, 0f);
                    }
                    else
                    {
                        xOffset = new Vector3(-220f, 0f, 0f);
                    }
                    // Mirrors the event's x for slots 6 and up, matching the xOffset split just
                    // above.
                    if (primaryTarget >= 6)
                    {
                        pos = new Vector3(-currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    else
                    {
                        pos = new Vector3(currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    // The row inside each group of three slots sets the height: +160 for the
                    // first, +10 for the second and -150 for the third.
                    switch (primaryTarget)
                    {
                        case 0:
                        case 3:
                        case 6:
                        case 9:
                            yOffset = new Vector3(0f, 160f, 0f);
                            break;
                        case 1:
                        case 4:
                        case 7:
                        case 10:
                            yOffset = new Vector3(0f, 10f, 0f);
                            break;
                        case 2:
                        case 5:
                        case 8:
                        case 11:
                            yOffset = new Vector3(0f, -150f, 0f);
                            break;
                    }
                    pos = pos + xOffset + yOffset;
                    targetPositions.Add(pos);
                }
                break;
            // Sends every controller to the shared movePos, with no event offset.
            case 17:
                for (int i = 0; i < list.Count; i++)
                {
                    targetPositions.Add(movePos);
                }
                break;
            // The base is the primary target's origin shifted by the stand offset for
            // targetStandIdx. For side-1 controllers that offset's x is negated, so the placement
            // mirrors across the field.
            case 16:
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].CurrentStandSide == 1)
                    {
                        var enemyOffset = BattleConst.DIST_BETWEEN_ENEMY[targetStandIdx];
                        enemyOffset.x = -enemyOffset.x;
                        pos = BattleSys.mOriginPos[primaryTarget] + enemyOffset;
                    }
                    else
                    {
                        pos = BattleSys.mOriginPos[primaryTarget] + BattleConst.DIST_BETWEEN_ENEMY[targetStandIdx];
                    }
                    // The event offset also has its x mirrored for side-1 controllers, as in every
                    // branch keyed on CurrentStandSide.
                    if (list[i].CurrentStandSide == 1)
                    {
                        pos += new Vector3(-currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    else
                    {
                        pos += new Vector3(currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    targetPositions.Add(pos);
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
                for (int i = 0; i < list.Count; i++)
                {
                    // targetType 4 to 15 address origin slots 0 to 11 directly. For example,
                    // targetType 9 reads mOriginPos[5].
                    pos = BattleSys.mOriginPos[currentEvent.targetType - 4];
                    if (list[i].CurrentStandSide == 1)
                    {
                        pos += new Vector3(-currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    else
                    {
                        pos += new Vector3(currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    targetPositions.Add(pos);
                }
                break;
            case 1:
                for (int i = 0; i < list.Count; i++)
                {
                    // Same as the slot cases above, but the slot comes from primaryTarget instead
                    // of the event.
                    pos = BattleSys.mOriginPos[primaryTarget];
                    if (list[i].CurrentStandSide == 1)
                    {
                        pos += new Vector3(-currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    else
                    {
                        pos += new Vector3(currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    targetPositions.Add(pos);
                }
                break;
            case 3:
                for (int i = 0; i < list.Count; i++)
                {
                    // Starts from the world origin, so the event offset alone sets the position.
                    pos = Vector3.zero;
                    if (list[i].CurrentStandSide == 1)
                    {
                        pos += new Vector3(-currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    else
                    {
                        pos += new Vector3(currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    targetPositions.Add(pos);
                }
                break;
            case 19:
                for (int i = 0; i < list.Count; i++)
                {
                    Vector3 offset = Vector3.zero;
                    // The group of three slots that primaryTarget falls in sets the offset. Slots
                    // 0 to 2 give -170 and 3 to 5 give (-270,20), while 6 to 8 give +170 and 9 to
                    // 11 give (270,20).
                    switch (primaryTarget)
                    {
                        case 0:
                        case 1:
                        case 2:
                            offset = new Vector3(-170f, 0f, 0f);
                            break;
                        case 3:
                        case 4:
                        case 5:
                            offset = new Vector3(-270f, 20f, 0f);
                            break;
                        case 6:
                        case 7:
                        case 8:
                            offset = new Vector3(170f, 0f, 0f);
                            break;
                        case 9:
                        case 10:
                        case 11:
                            offset = new Vector3(270f, 20f, 0f);
                            break;
                    }
                    // The side test here uses the controller, not primaryTarget, so the event
                    // offset and the slot offset can mirror independently.
                    if (list[i].CurrentStandSide == 1)
                    {
                        pos = new Vector3(-currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    else
                    {
                        pos = new Vector3(currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    pos += offset;
                    targetPositions.Add(pos);
                }
                break;
            case 0:
                for (int i = 0; i < list.Count; i++)
                {
                    // Relative to each controller's own stand position, so a group moves together
                    // while keeping its spacing.
                    pos = list[i].OriginalPosByStandPosIdx;
                    if (list[i].CurrentStandSide == 1)
                    {
                        pos += new Vector3(-currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    else
                    {
                        pos += new Vector3(currentEvent.xPos, currentEvent.yPos, currentEvent.zPos);
                    }
                    targetPositions.Add(pos);
                }
                break;
            case 2:
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].CurrentStandSide == 1)
                    {
                        // Absolute coordinates, mirrored on x for side-1 controllers.
                        targetPositions.Add(new Vector3(-currentEvent.xPos, currentEvent.yPos, currentEvent.zPos));
                    }
                    else
                    {
                        targetPositions.Add(new Vector3(currentEvent.xPos, currentEvent.yPos, currentEvent.zPos));
                    }
                }
                break;
            default:
                // Treats clipStart and clipEnd as fractions along startPos to movePos. For
                // example, 0.25 and 0.75 snap the controller a quarter of the way along, then
                // target the three-quarter point.
                if (targetType == 217)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        pos = Vector3.Lerp(startPos, movePos, currentEvent.clipStart);
                        list[i].Position = pos;
                        pos = Vector3.Lerp(startPos, movePos, currentEvent.clipEnd);
                        targetPositions.Add(pos);
                    }
                }
                else if (targetType == 218)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Here clipStart acts as a speed. With a 300-unit path and clipStart 600,
                        // timeSpan becomes 0.5, and stopTime grows if the move would end after it.
                        if (currentEvent.clipStart != 0f)
                        {
                            Vector3 distance = movePos - startPos;
                            // Writes into the event itself, so the movement loop below uses this
                            // computed duration.
                            currentEvent.timeSpan = distance.magnitude / currentEvent.clipStart;
                            if (currentEvent.startTime + currentEvent.timeSpan > stopTime)
                            {
                                stopTime = currentEvent.startTime + currentEvent.timeSpan;
                            }
                            // Snaps to the path start before moving, so the speed-based duration
                            // matches the distance actually travelled.
                            list[i].Position = startPos;
                            pos = Vector3.Lerp(startPos, movePos, currentEvent.clipEnd);
                        }
                        // When clipStart is 0, no duration is computed and pos keeps its last
                        // value, which is Vector3.zero for the first controller.
                        targetPositions.Add(pos);
                    }
                }
                break;
        }
        for (int i = 0; i < list.Count; i++)
        {
            // Stops any tween still running on the root transform without completing it, so the
            // new move does not compete with an old one.
            DOTween.Kill(list[i].RootTransform, false);
            if (currentEvent.timeSpan > 0f)
            {
                // Chooses the curve: 0 is InOutQuad, 2 Linear, 3 InQuad and 4 OutQuad. 1 jumps,
                // passing clipStart as the extra JumpTo argument. Any other value leaves the
                // controller where the killed tween stopped.
                switch (currentEvent.targetTypeParam)
                {
                    case 0:
                        list[i].MoveTo(new TMoveTo(targetPositions[i], currentEvent.timeSpan), Ease.InOutQuad, null, true);
                        break;
                    case 1:
                        list[i].JumpTo(new TMoveTo(targetPositions[i], currentEvent.timeSpan), currentEvent.clipStart, Ease.Linear, null);
                        break;
                    case 2:
                        list[i].MoveTo(new TMoveTo(targetPositions[i], currentEvent.timeSpan), Ease.Linear, null, true);
                        break;
                    case 3:
                        list[i].MoveTo(new TMoveTo(targetPositions[i], currentEvent.timeSpan), Ease.InQuad, null, true);
                        break;
                    case 4:
                        list[i].MoveTo(new TMoveTo(targetPositions[i], currentEvent.timeSpan), Ease.OutQuad, null, true);
                        break;
                }
            }
            else
            {
                // A duration of zero or less places the controller instantly.
                list[i].Position = targetPositions[i];
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoAction(TFatalSkillEvent iEvent)
    {
        List<MecanimController> list = new List<MecanimController>();
        DetermineControllers(ref list, iEvent.mainChar);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoMoveAnimation(TFatalSkillEvent iEvent)
    {
        List<MecanimController> list = new List<MecanimController>();
        DetermineControllers(ref list, iEvent.mainChar);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoPlaySound(TFatalSkillEvent iEvent)
    {
        // Skips the sound when no AudioSys instance exists, so the sequence still runs without
        // audio.
        if (MonoSingleton<AudioSys>.Inst != null)
        {
            // The event's effectID is passed as the sound identifier.
            MonoSingleton<AudioSys>.Inst.PlaySound(iEvent.effectID);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoDisplayChar(TFatalSkillEvent iEvent)
    {
        // Resolves the controllers the event names and then toggles their model visibility.
        List<MecanimController> list = new List<MecanimController>();
        DetermineControllers(ref list, iEvent.mainChar);
        for (int i = 0; i < list.Count; i++)
        {
            // In preview mode only mecaControllers[0] has its visibility changed. Outside preview
            // every resolved controller does.
            if (!isPreview || list[i] == mecaControllers[0])
            {
                list[i].ShowModel(iEvent.visible);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoFaceExpression(TFatalSkillEvent iEvent)
    {
        List<MecanimController> list = new List<MecanimController>();
        DetermineControllers(ref list, iEvent.mainChar);
        // Only the first resolved controller receives the expression. An empty list does nothing.
        if (list.Count > 0)
        {
            // The event's targetChar and targetType are passed straight to FaceOff as its two
            // arguments.
            list[0].FaceOff(iEvent.targetChar, iEvent.targetType);
        }
    }
}
