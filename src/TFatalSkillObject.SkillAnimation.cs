/*
 * Plays a skill event's animation clip on a chosen set of Mecanim controllers. DoSkillAnimation
 * builds a fresh list and passes it to DetermineControllers, which fills it from the event's
 * mainChar selector. It then calls PlayAnimationClip on each entry with the event's clip name,
 * start, end, speed, wrap mode and time span. DetermineControllers reads the mecaControllers and
 * mecaControllersByStand arrays and the primaryTarget field, so these must be set before an event
 * is played. DetermineEaseType separately maps a small integer code to a DOTween Ease.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using live2d;
using UnityEngine;

public partial class TFatalSkillObject
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void DetermineControllers(ref List<MecanimController> iList, int iParam1)
  {
    // Selectors of 100 and above index mecaControllers directly, offset by 100, so 103 adds
    // mecaControllers[3]; iParam1 - 100 must be a valid index there, and the entry is added even
    // if null.
    if (iParam1 >= 100)
    {
      iList.Add(mecaControllers[iParam1 - 100]);
      return;
    }
    switch (iParam1)
    {
      // Selectors 0 to 11 add that one stand slot when it is non-null. Negative values and values
      // 19 to 99 match no case and leave the list unchanged.
      case 0:
      case 1:
      case 2:
      case 3:
      case 4:
      case 5:
      case 6:
      case 7:
      case 8:
      case 9:
      case 10:
      case 11:
        if (mecaControllersByStand[iParam1] != null)
          iList.Add(mecaControllersByStand[iParam1]);
        break;
      // Selector 12 collects every non-null slot from 6 to 11 in index order.
      case 12:
        for (int i = 6; i < 12; ++i)
        {
          if (mecaControllersByStand[i] != null)
            iList.Add(mecaControllersByStand[i]);
        }
        break;
      // Selector 13 collects every non-null slot from 0 to 5 in index order.
      case 13:
        for (int i = 0; i < 6; ++i)
        {
          if (mecaControllersByStand[i] != null)
            iList.Add(mecaControllersByStand[i]);
        }
        break;
      // Selector 14 uses primaryTarget itself as the slot; the length check makes a target past
      // the array end add nothing rather than throw.
      case 14:
        if ((int) primaryTarget >= mecaControllersByStand.Length)
          break;
        if (mecaControllersByStand[(int) primaryTarget] != null)
          iList.Add(mecaControllersByStand[(int) primaryTarget]);
        break;
      // Selector 15 adds the target's pair, the slots three apart within the same half: 0/3, 1/4
      // and 2/5, then 6/9, 7/10 and 8/11. For example, target 4 adds slots 1 and 4. A target of 12
      // or more in a longer array matches no branch.
      case 15:
        if ((int) primaryTarget >= mecaControllersByStand.Length)
          break;
        if (primaryTarget == (byte) 0 || primaryTarget == (byte) 3)
        {
          if (mecaControllersByStand[0] != null) iList.Add(mecaControllersByStand[0]);
          if (mecaControllersByStand[3] != null) iList.Add(mecaControllersByStand[3]);
        }
        else if (primaryTarget == (byte) 1 || primaryTarget == (byte) 4)
        {
          if (mecaControllersByStand[1] != null) iList.Add(mecaControllersByStand[1]);
          if (mecaControllersByStand[4] != null) iList.Add(mecaControllersByStand[4]);
        }
        else if (primaryTarget == (byte) 2 || primaryTarget == (byte) 5)
        {
          if (mecaControllersByStand[2] != null) iList.Add(mecaControllersByStand[2]);
          if (mecaControllersByStand[5] != null) iList.Add(mecaControllersByStand[5]);
        }
        else if (primaryTarget == (byte) 6 || primaryTarget == (byte) 9)
        {
          if (mecaControllersByStand[6] != null) iList.Add(mecaControllersByStand[6]);
          if (mecaControllersByStand[9] != null) iList.Add(mecaControllersByStand[9]);
        }
        else if (primaryTarget == (byte) 7 || primaryTarget == (byte) 10)
        {
          if (mecaControllersByStand[7] != null) iList.Add(mecaControllersByStand[7]);
          if (mecaControllersByStand[10] != null) iList.Add(mecaControllersByStand[10]);
        }
        else if (primaryTarget == (byte) 8 || primaryTarget == (byte) 11)
        {
          if (mecaControllersByStand[8] != null) iList.Add(mecaControllersByStand[8]);
          if (mecaControllersByStand[11] != null) iList.Add(mecaControllersByStand[11]);
        }
        break;
      // Selector 16 adds the run of three consecutive slots that holds the target. For example,
      // target 7 adds slots 6, 7 and 8.
      case 16:
        if ((int) primaryTarget >= mecaControllersByStand.Length)
          break;
        if (primaryTarget == (byte) 0 || primaryTarget == (byte) 1 || primaryTarget == (byte) 2)
        {
          if (mecaControllersByStand[0] != null) iList.Add(mecaControllersByStand[0]);
          if (mecaControllersByStand[1] != null) iList.Add(mecaControllersByStand[1]);
          if (mecaControllersByStand[2] != null) iList.Add(mecaControllersByStand[2]);
        }
        else if (primaryTarget == (byte) 3 || primaryTarget == (byte) 4 || primaryTarget == (byte) 5)
        {
          if (mecaControllersByStand[3] != null) iList.Add(mecaControllersByStand[3]);
          if (mecaControllersByStand[4] != null) iList.Add(mecaControllersByStand[4]);
          if (mecaControllersByStand[5] != null) iList.Add(mecaControllersByStand[5]);
        }
        else if (primaryTarget == (byte) 6 || primaryTarget == (byte) 7 || primaryTarget == (byte) 8)
        {
          if (mecaControllersByStand[6] != null) iList.Add(mecaControllersByStand[6]);
          if (mecaControllersByStand[7] != null) iList.Add(mecaControllersByStand[7]);
          if (mecaControllersByStand[8] != null) iList.Add(mecaControllersByStand[8]);
        }
        else if (primaryTarget == (byte) 9 || primaryTarget == (byte) 10 || primaryTarget == (byte) 11)
        {
          if (mecaControllersByStand[9] != null) iList.Add(mecaControllersByStand[9]);
          if (mecaControllersByStand[10] != null) iList.Add(mecaControllersByStand[10]);
          if (mecaControllersByStand[11] != null) iList.Add(mecaControllersByStand[11]);
        }
        break;
      // Selector 17 adds one slot of the case 15 pair. In the first half this is the higher slot,
      // so target 0 adds slot 3; in the second half it is the lower slot, so target 9 adds slot 6.
      case 17:
        if ((int) primaryTarget >= mecaControllersByStand.Length)
          break;
        if (primaryTarget == (byte) 0 || primaryTarget == (byte) 3)
        {
          if (mecaControllersByStand[3] != null) iList.Add(mecaControllersByStand[3]);
        }
        else if (primaryTarget == (byte) 1 || primaryTarget == (byte) 4)
        {
          if (mecaControllersByStand[4] != null) iList.Add(mecaControllersByStand[4]);
        }
        else if (primaryTarget == (byte) 2 || primaryTarget == (byte) 5)
        {
          if (mecaControllersByStand[5] != null) iList.Add(mecaControllersByStand[5]);
        }
        else if (primaryTarget == (byte) 6 || primaryTarget == (byte) 9)
        {
          if (mecaControllersByStand[6] != null) iList.Add(mecaControllersByStand[6]);
        }
        else if (primaryTarget == (byte) 7 || primaryTarget == (byte) 10)
        {
          if (mecaControllersByStand[7] != null) iList.Add(mecaControllersByStand[7]);
        }
        else if (primaryTarget == (byte) 8 || primaryTarget == (byte) 11)
        {
          if (mecaControllersByStand[8] != null) iList.Add(mecaControllersByStand[8]);
        }
        break;
      // Selector 18 adds the middle slot of the case 16 triple. For example, target 2 adds slot 1
      // and target 11 adds slot 10.
      case 18:
        if ((int) primaryTarget >= mecaControllersByStand.Length)
          break;
        if (primaryTarget == (byte) 0 || primaryTarget == (byte) 1 || primaryTarget == (byte) 2)
        {
          if (mecaControllersByStand[1] != null) iList.Add(mecaControllersByStand[1]);
        }
        else if (primaryTarget == (byte) 3 || primaryTarget == (byte) 4 || primaryTarget == (byte) 5)
        {
          if (mecaControllersByStand[4] != null) iList.Add(mecaControllersByStand[4]);
        }
        else if (primaryTarget == (byte) 6 || primaryTarget == (byte) 7 || primaryTarget == (byte) 8)
        {
          if (mecaControllersByStand[7] != null) iList.Add(mecaControllersByStand[7]);
        }
        else if (primaryTarget == (byte) 9 || primaryTarget == (byte) 10 || primaryTarget == (byte) 11)
        {
          if (mecaControllersByStand[10] != null) iList.Add(mecaControllersByStand[10]);
        }
        break;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private Ease DetermineEaseType(int iParam)
  {
    // Codes 1 and 2 and any unlisted code all give Linear. Code 0 gives InOutQuad, 3 gives InQuad
    // and 4 gives OutQuad.
    switch (iParam)
    {
      case 0:
        return Ease.InOutQuad;
      case 1:
        return Ease.Linear;
      case 2:
        return Ease.Linear;
      case 3:
        return Ease.InQuad;
      case 4:
        return Ease.OutQuad;
      default:
        return Ease.Linear;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void DoSkillAnimation(TFatalSkillEvent iEvent)
  {
    // A new list is made for each event, so controllers selected by an earlier event never carry
    // over. DetermineControllers only appends to it.
    List<MecanimController> iList = new List<MecanimController>();
    this.DetermineControllers(ref iList, iEvent.mainChar);
    // An empty selection plays nothing. Each clip starts with a 0.0f second argument. The event's
    // loop flag picks WrapMode.Loop, and WrapMode.Once otherwise.
    for (int index = 0; index < iList.Count; ++index)
      iList[index].PlayAnimationClip(iEvent.clipName, 0.0f, iEvent.clipStart, iEvent.clipEnd, iEvent.clipSpeed, !iEvent.loop ? WrapMode.Once : WrapMode.Loop, iEvent.timeSpan);
  }
}
