/*
 * Drives part of a scripted tutorial as a chain of step handlers that share the partial class's
 * state: mCurrentData.id, mCurrentStep, mNextStepFunction and the mMaskBlock overlay. Handlers
 * named Step205_ first return unless the data id is 205 and mCurrentStep holds the number they
 * expect. They then advance mCurrentStep and either call StartDataStep to show the next data step
 * or call HideAll to clear the guide. Where a handler stores a delegate in mNextStepFunction, that
 * delegate names the handler meant to follow. The StepExploreStage_ handlers skip those checks and
 * move mCurrentStep through 205030 and above, some pausing or resuming battle and some deferring
 * StartDataStep through coroutines.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
    /// <summary>
    /// Accepts only step 516, hides the mask and jumps to step 520 without setting
    /// mNextStepFunction, so whatever delegate was stored before is left in place.
    /// </summary>
    public void Step205_016(params object[] objList)
    {
        if (mCurrentData.id != 205)
        {
            return;
        }
        if (mCurrentStep != 516)
        {
            return;
        }
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        mCurrentStep = 520;
        this.StartDataStep();
    }

    /// <summary>
    /// Step 517 also lands on 520, but instead of showing a data step it raises the mask, hides the
    /// guide and clears mIsItemUsed, so Step205_020's guard will pass when it is next called.
    /// </summary>
    public void Step205_017(params object[] objList)
    {
        if (mCurrentData.id != 205)
        {
            return;
        }
        if (mCurrentStep != 517)
        {
            return;
        }
        mCurrentStep = 520;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
        this.HideAll();
        this.mIsItemUsed = false;
    }

    public void Step205_018(params object[] objList)
    {
        if (mCurrentData.id != 205)
        {
            return;
        }
        if (mCurrentStep != 518)
        {
            return;
        }
        // Steps 518 and 519 are handled the same way: both chain Step205_020 before showing the
        // step at 520, which is the value that handler's guard requires.
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step205_020);
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        mCurrentStep = 520;
        this.StartDataStep();
    }

    public void Step205_019(params object[] objList)
    {
        if (mCurrentData.id != 205)
        {
            return;
        }
        if (mCurrentStep != 519)
        {
            return;
        }
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step205_020);
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        mCurrentStep = 520;
        this.StartDataStep();
    }

    public void Step205_020(params object[] objList)
    {
        if (mCurrentData.id != 205)
        {
            return;
        }
        if (mCurrentStep != 520)
        {
            return;
        }
        // Battle bag slot 0 is pointed at the item only when the search returns an item whose id
        // is 1; otherwise the slot is left unchanged and the step still advances to 521.
        TItemData tItemData = GFunction.SearchItemInBagByItemID(1);
        if ((int)tItemData.ItemId == 1)
        {
            GData.PlayerBattleItemBag[0].bagIndex = tItemData.Index;
            // The count is narrowed to ushort and then to byte; Convert.ToByte throws
            // OverflowException for a count above 255, such as 300, and that exception comes
            // before mCurrentStep advances.
            GData.PlayerBattleItemBag[0].itemCount = Convert.ToByte((ushort)tItemData.ItemCount);
        }
        mCurrentStep = 521;
        this.StartDataStep();
    }

    public void Step205_021(params object[] objList)
    {
        if (mCurrentData.id != 205)
        {
            return;
        }
        if (mCurrentStep != 521)
        {
            return;
        }
        mCurrentStep = 522;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
        this.HideAll();
        // The stage value 2 is stored here and also sent as the first field of the message below.
        UI_ExploreSetting.mGotoStage = 2;
        // Builds a message of an int 2, a uint 0 and a byte 1, sends it under codes 7 and 6, then
        // registers the same packet and codes with StartWaitServer; mCurrentStep is already 522,
        // so Step205_022 can accept the next call.
        PacketData packetData = new PacketData();
        packetData.Push<int>(2, false);
        packetData.Push<uint>(0u, false);
        packetData.Push<byte>(1, false);
        packetData.SendMsg(7, 6, false);
        GData.mSODSocket.StartWaitServer(7, 6, packetData, null);
    }

    public void Step205_022(params object[] objList)
    {
        // Uses the same id and step guard as the other 205 steps, written as one combined
        // condition.
        if (mCurrentData.id == 205 && mCurrentStep == 522)
        {
            mCurrentStep = 523;
            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
            mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step205_023);
            this.StartDataStep();
        }
    }

    public void Step205_023(params object[] objList)
    {
        if (mCurrentData.id != 205)
        {
            return;
        }
        if (mCurrentStep != 523)
        {
            return;
        }
        mCurrentStep = 524;
        this.StartDataStep();
    }

    public void Step205_024(params object[] objList)
    {
        // Writes a log line on each of its three branches: wrong data id, wrong step, and the
        // accepted step 524, which raises the mask and hides the guide.
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep != 524)
            {
                DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(53856));
                return;
            }
            DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(53870));
            mCurrentStep = 525;
            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
            this.HideAll();
        }
        else
        {
            DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(53834));
        }
    }

    public void Step205_025(params object[] objList)
    {
        if (mCurrentData.id != 205)
        {
            return;
        }
        if (mCurrentStep != 525)
        {
            return;
        }
        // Only lowers the mask at step 525 and shows no data step; the next handler waits for step
        // 526.
        mCurrentStep = 526;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
    }

    public void Step205_026(params object[] objList)
    {
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep != 526)
            {
                return;
            }
            mCurrentStep = 527;
            mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step205_027);
            this.StartDataStep();
        }
    }

    public void Step205_027(params object[] objList)
    {
        if (mCurrentData.id != 205)
        {
            return;
        }
        if (mCurrentStep != 527)
        {
            return;
        }
        mCurrentStep = 528;
        this.StartDataStep();
    }

    public void Step205_028(params object[] objList)
    {
        // Logs in the same way as Step205_024; the accepted step 528 hides the guide but leaves
        // the mask as it was.
        if (mCurrentData.id == 205)
        {
            if (mCurrentStep != 528)
            {
                DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(53900));
                return;
            }
            DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(53912));
            mCurrentStep = 529;
            this.HideAll();
        }
        else
        {
            DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(53880));
        }
    }

    public void Step205_029(params object[] objList)
    {
        // Has no id or step guard, so any call moves mCurrentStep to 530001 and raises the mask.
        mCurrentStep = 530001;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
    }

    public void StepExploreStage_029(params object[] objList)
    {
        // From here on, mCurrentStep takes values of 205030 and up, and sub-steps use extra
        // digits, such as 20503201 between 205032 and 205033.
        mCurrentStep = 205030;
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.StepExploreStage_029_2);
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        this.StartDataStep();
    }

    public void StepExploreStage_029_2(params object[] objList)
    {
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.StepExploreStage_029_3);
        // Starts a data step at once with the mask raised; the coroutine then starts a second one
        // a second later.
        this.StartDataStep();
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
        CoroutineManager.StartCoroutineEx(this.StepExploreStage_029_2_Coroutine(new object[0]), false);
    }

    public IEnumerator StepExploreStage_029_2_Coroutine(params object[] objList)
    {
        // Waits 1 s, shows the next data step, waits 0.4 s more in two parts, then reveals the
        // talk box texture and sets StepExploreStage_029_3 as next again after its own
        // StartDataStep call.
        yield return new WaitForSeconds(1f);
        this.StartDataStep();
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.1f);
        GameObjectUtil.SetGobjActive(mTalkBoxContentTexture.gameObject, true);
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.StepExploreStage_029_3);
        yield break;
    }

    public void StepExploreStage_029_3(params object[] objList)
    {
        // Hides the talk box texture that the coroutine revealed before moving on.
        GameObjectUtil.SetGobjActive(mTalkBoxContentTexture.gameObject, false);
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.StepExploreStage_030);
        this.StartDataStep();
    }

    public void StepExploreStage_030(params object[] objList)
    {
        mCurrentStep = 205031;
        // Clearing mNextStepFunction leaves no handler chained after this data step.
        mNextStepFunction = null;
        this.StartDataStep();
    }

    public void StepExploreStage_031(params object[] objList)
    {
        mCurrentStep = 205032;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
        this.HideAll();
    }

    public void StepExploreStage_032(params object[] objList)
    {
        mCurrentStep = 20503201;
        // Defers the data step by 0.8 s through the coroutine below; mCurrentStep is set first, so
        // it already reads 20503201 during the wait.
        CoroutineManager.StartCoroutineEx(this.StepExploreStage_032Tmier(), false);
    }

    private IEnumerator StepExploreStage_032Tmier()
    {
        yield return new WaitForSeconds(0.8f);
        this.StartDataStep();
        yield break;
    }

    public void StepExploreStage_032_02(params object[] objList)
    {
        mCurrentStep = 205033;
        // StartDataStep runs before the assignment, so any read of mNextStepFunction during that
        // call sees the earlier delegate.
        this.StartDataStep();
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.StepExploreStage_033);
    }

    public void StepExploreStage_033(params object[] objList)
    {
        mCurrentStep = 20503301;
        // Resumes battle and shows the skill type panel while step 20503301 is shown;
        // StepExploreStage_033_01 hides the panel again.
        BattleSys.pauseOff();
        this.StartDataStep();
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.StepExploreStage_033_01);
        GameObjectUtil.SetGobjActive(mSkillTypeRoot, true);
    }

    public void StepExploreStage_033_01(params object[] objList)
    {
        mCurrentStep = 205034;
        this.StartDataStep();
        mNextStepFunction = null;
        GameObjectUtil.SetGobjActive(mSkillTypeRoot, false);
    }

    public void StepExploreStage_034(params object[] objList)
    {
        mCurrentStep = 205035;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
        this.HideAll();
    }

    public void StepExploreStage_035(params object[] objList)
    {
        mCurrentStep = 205036;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        this.StartDataStep();
        // Battle is paused here after the data step starts, and StepExploreStage_036 resumes it
        // when the guide is hidden.
        BattleSys.pauseOn();
    }

    public void StepExploreStage_036(params object[] objList)
    {
        mCurrentStep = 205037;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
        this.HideAll();
        BattleSys.pauseOff();
    }

    public void StepExploreStage_037(params object[] objList)
    {
        mCurrentStep = 205038;
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        this.StartDataStep();
        // Follows the same order as StepExploreStage_032_02: the next delegate is set after
        // StartDataStep returns.
        mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.StepExploreStage_037_01);
    }
}
