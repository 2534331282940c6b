/*
 * Coroutines that drive tutorial steps. Most wait for a frame, a delay, a server reply or a
 * texture, then hide mMaskBlock and hand off to another step method or to StartDataStep. They
 * share progress through mCurrentStep, mCurrentSubStep and mNextStepFunction, which they read and
 * rewrite. Server requests follow one pattern: send, then yield until GFunction.IsWaitServer
 * reports false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
    public delegate void StepFunction(params object[] objList);

    #region 自定义结构体
    struct STEP_NEW_INTO
    {
        public bool mIsNewPanel;
        public bool mIsNewObj;
        public bool mIsParticle;
        public int mOriginalOrder;
        public int mOriginalDepth;
        public UIPanel mPanelSave;
        public GameObject mObjSave;
        public List<PARTICLE_INFO> mPartList;
    }
    struct PARTICLE_INFO
    {
        public Component obj;
        public int order;
    }
    #endregion

    /// <summary>
    /// Only step 5 does anything. It sends a fixed packet as message 5,3, registers it with
    /// StartWaitServer, then yields one frame at a time until the wait ends; any other value
    /// returns at once.
    /// </summary>
    public static IEnumerator SetNewbieState(int completionStep)
    {
        if (completionStep == 5)
        {
            PacketData lPacketSend = new PacketData();
            lPacketSend.Push((byte)1);
            lPacketSend.Push((byte)1);
            lPacketSend.Push((byte)0);
            lPacketSend.Push((byte)0);
            lPacketSend.Push((ushort)0);
            lPacketSend.Push((byte)0);
            lPacketSend.SendMsg(5, 3);
            GData.mSODSocket.StartWaitServer(5, 3, lPacketSend);
            do
            {
                yield return null;
            } while (GFunction.IsWaitServer());
        }
    }
    // The coroutine that DoNoviceNoApException starts: it resumes the step that the AP shortage
    // interrupted.
    IEnumerator DoNoviceNoApExceptionCoroutine() { return Step116_002(); }

    public IEnumerator Step116_002()
    {
        GFunction.AskProperty(1);
        while (GFunction.IsWaitServer())
        {
            yield return true;
        }
        // Branches on the interrupted step; steps other than 1, 522 and 605 end here with no
        // action.
        int lOldServerStep = mCurrentStep;
        if (lOldServerStep == 1)
        {
            mCurrentStep = 0;
            Step201_000();
        }
        else if (lOldServerStep == 522)
        {
            // Rolls back to step 520 and one sub-step so Step205_020 runs that part again.
            mCurrentStep = 520;
            mCurrentSubStep--;
            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
            Step205_020();
        }
        else if (lOldServerStep == 605)
        {
            GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
            Step206_005();
        }
    }
    public IEnumerator Step607_000()
    {
        yield return true;
        mCurrentStep = 602;
        RemoveNoviceTeamMemberData();
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        StartDataStep();
    }

    public IEnumerator Step803_000(float time)
    {
        // Waits 80% of the given time, so a time of 2 gives 1.6 seconds.
        yield return new WaitForSeconds(time * 0.8f);
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        BattleSys.pauseOn();
        StartDataStep();

    }
    public IEnumerator Step804_000()
    {

        yield return new WaitForSeconds(1f);
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        StartDataStep();
        BattleSys.pauseOn();
        mNextStepFunction = StepExploreStage_032_02;
    }
    public IEnumerator Step806_000()
    {
        // Yielding the coroutine runs it nested, so this step finishes only after the server wait
        // ends.
        yield return SetNewbieState(5);
    }
    public IEnumerator Step602_000()
    {
        // Waits until the texture is set before the talk box content is shown.
        yield return GTextureSys.SetTexture(mTalkBoxContentTexture, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(184));
        GameObjectUtil.SetGobjActive(mTalkBoxContentTexture.gameObject, true);
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
    }
}
