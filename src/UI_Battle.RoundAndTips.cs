/*
 * Drives the battle screen's round and tip displays: enemy HP bars, the round countdown label, tip
 * and system-message labels, the special-attack detail frame, target markers, the connect-attack
 * banner and the rush-mode marker. Several of these shows arm a timer field (mTipLableTime,
 * mDottedLine_TargetTime, mConnectAttackSupTime, the system label's disappearanceTime) that other
 * parts of the class count down. System messages go through a first-in, first-out list, and only
 * one is shown at a time. The background is set through a small enumerator that starts
 * _WaitFrame_SetBG only on its first MoveNext.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class UI_Battle : UISingleton<UI_Battle>
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void EnemyHpBarActivityAll(bool eSwi)    {
        foreach (var i in mEnemyHpS)
        {
            // Keys below MAX_PEOPLE_NUM are skipped, so only enemy-side model indexes are touched;
            // each is mapped to its EnemyTeam slot through modelToTeamIdx.
            if (i.Key < (byte)BattleConst.MAX_PEOPLE_NUM)
            {
                continue;
            }
            // Hiding hides every enemy bar regardless of HP, while showing is filtered by HP
            // below.
            if (!eSwi)
            {
                GameObjectUtil.SetGobjActive(i.Value.rootObject, eSwi);
                continue;
            }
            // A bar is shown only for an enemy still above zero HP, so defeated enemies stay
            // hidden even when the bars are switched on.
            if ((int)BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx(i.Key)].Hp_Now > 0)
            {
                GameObjectUtil.SetGobjActive(i.Value.rootObject, eSwi);
                i.Value.componentClass.Set_CancelCloseTime();
            }
            else
            {
                GameObjectUtil.SetGobjActive(i.Value.rootObject, false);
            }
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UIport_RoundTime_Control()    {
        // Nothing is updated while the round-time panel is hidden, so the label keeps its last
        // colour and text.
        if (!mInfo_RoundTime.activeSelf)
        {
            return;
        }
        // At five seconds or less the label turns red; for example 4.7 shows as "4" in red and 5.3
        // shows as "5" in the original colour.
        if ((double)mPrepareTime_Now > 5d)
        {
            if (RoundTimeLabel.color != mRoundTime_OrigColor)
            {
                RoundTimeLabel.color = mRoundTime_OrigColor;
            }
        }
        else
        {
            if (RoundTimeLabel.color != UnityEngine.Color.red)
            {
                RoundTimeLabel.color = UnityEngine.Color.red;
            }
        }
        RoundTimeLabel.text = System.Math.Floor((double)mPrepareTime_Now).ToString();
        // Outside the novice tutorial the numeric countdown stays as set above.
        if (!GData.mIsNovice)
        {
            return;
        }
        bool e = true;
        // If any listed tutorial step reports 2, or step 206 reports above zero, the countdown
        // number is kept; otherwise it is replaced by a fixed text from the string table.
        if (UI_NoviceTeaching.CheckStep(205, 205037) == 2
            || UI_NoviceTeaching.CheckStep(205, 205040) == 2
            || UI_NoviceTeaching.CheckStep(205, 205048) == 2
            || UI_NoviceTeaching.CheckStep(205, 205050) == 2
            || UI_NoviceTeaching.CheckStep(205, 205052) == 2
            || UI_NoviceTeaching.CheckStep(205, 205053) == 2
            || UI_NoviceTeaching.CheckStep(205, 205054) == 2
            || UI_NoviceTeaching.CheckStep(205, 205055) == 2
            || UI_NoviceTeaching.CheckStep(205, 20505501) == 2
            || UI_NoviceTeaching.CheckStep(205, 20505502) == 2
            || UI_NoviceTeaching.CheckStep(205, 205056) == 2
            || UI_NoviceTeaching.CheckStep(206, -1) > 0)
        {
            e = false;
        }
        if (e)
        {
            RoundTimeLabel.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17566);
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UIport_ActBarText_Print()    {
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UIport_TipLable_DestroyAllLable()    {
        // Children are only deactivated, not destroyed, so they can be shown again later.
        foreach (Transform a in mInfo_TipLable.transform)
        {
            GameObjectUtil.SetGobjActive(((Component)a).gameObject, false);
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UIport_TipLable_Appear(float Sec)    {
        // Stores how long the tip container should stay visible; the container is activated at
        // once.
        mTipLableTime = Sec;
        GameObjectUtil.SetGobjActive(mInfo_TipLable, true);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void CloseInfoOnChangeTime()    {
        // Hides the change, item, round-end and both menu panels, closes the info menu and the
        // special-attack detail frame, leaving none of them open.
        GameObjectUtil.SetGobjActive(mInfo_Change, false);
        GameObjectUtil.SetGobjActive(mInfo_UseItemObject, false);
        GameObjectUtil.SetGobjActive(mInfo_OverRound, false);
        GameObjectUtil.SetGobjActive(mMenu1_Object, false);
        GameObjectUtil.SetGobjActive(mMenu2_Object, false);
        Info_Menu_OpenClose(false);
        BigAttackTipFrameClose();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void DoTaskPointControl(int Kind, bool Can)    {
        // Kind 1 drives the special-attack marker and kind 2 the defence marker; any other value
        // changes nothing. Both go through the singleton instance rather than this.
        if (Kind == 1)
        {
            GameObjectUtil.SetGobjActive(MonoSingleton<UI_Battle>.Inst.mDoTaskPoint_BigAttack, Can);
        }
        else if (Kind == 2)
        {
            GameObjectUtil.SetGobjActive(MonoSingleton<UI_Battle>.Inst.mDoTaskPoint_Def, Can);
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void BigAttackTipFrameOpen(GameObject AA)    {
        // The clicked object's name is parsed as the team index, e.g. a name "2" reads
        // BattleTeam[2]; the name must parse to a valid index.
        byte teamIdx = (byte)StringUtil.ToInt(AA.name);
        GameObjectUtil.SetGobjActive(mInfo_BigAttackDetailPrint, true);
        ushort cardId = (ushort)BattleSys.BattleTeam[(int)teamIdx].CardId;
        // The three child labels are found by name under the detail frame and filled with the
        // special skill's name, intro text and consume value, all from the same card's data.
        UILabel nameLabel = GameObjectUtil.FindChildGameObjectByName(mInfo_BigAttackDetailPrint, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17574)).GetComponent<UILabel>();
        TBattleCharData c = GFunction.GetBattleCharData(cardId);
        nameLabel.text = GFunction.GetSkillIntroNameStr((ushort)c.spSkillID.skillID);
        UILabel textLabel = GameObjectUtil.FindChildGameObjectByName(mInfo_BigAttackDetailPrint, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9154)).GetComponent<UILabel>();
        TBattleCharData d = GFunction.GetBattleCharData(cardId);
        textLabel.text = GFunction.GetSkillIntroTextStr((ushort)d.spSkillID.skillID);
        UILabel consumeLabel = GameObjectUtil.FindChildGameObjectByName(mInfo_BigAttackDetailPrint, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17596)).GetComponent<UILabel>();
        TBattleCharData e = GFunction.GetBattleCharData(cardId);
        consumeLabel.text = e.spSkillID.consumeVal.ToString();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void BigAttackTipFrameClose()    {
        GameObjectUtil.SetGobjActive(mInfo_BigAttackDetailPrint, false);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void Print_GetItem()    {
        mGetItemCount.text = GetItemCountS.ToString();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void LockTarget(int objIdx, Vector3 targetPos)    {
        // Deactivating before activating re-triggers the object's enable even when it is already
        // active, so a repeat lock restarts the marker.
        GameObjectUtil.SetGobjActive(mDottedline_Target[objIdx], false);
        GameObjectUtil.SetGobjActive(mDottedline_Target[objIdx], true);
        // Arms a one-second display timer for this marker slot; objIdx indexes both the marker and
        // timer arrays.
        mDottedLine_TargetTime[objIdx] = 1f;
        mDottedline_Target[objIdx].transform.localPosition = targetPos;
        MonoSingleton<AudioSys>.Inst.PlaySound(1);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [System.Diagnostics.DebuggerHidden]
    private IEnumerator BackGroundSet(ushort backgroundId)    {
        // Only builds the enumerator; no background work happens until the coroutine is first
        // stepped.
        UI_Battle.BackGroundSetRoutine routine = new UI_Battle.BackGroundSetRoutine();
        routine.backgroundId = backgroundId;
        routine.argBackgroundId = backgroundId;
        routine.owner = this;
        return routine;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetConnectAttackSup_Character(int colorKind, ushort characterId, byte rar, string Name, string Content)    {
        // Arms a one-second display timer for the banner.
        mConnectAttackSupTime = 1f;
        GameObjectUtil.SetGobjActive(ConnectAttackSup.rootObject, true);
        // colorKind both picks the back sprite by suffix and indexes CONNECT_COLOR, so it must be
        // inside that array's range.
        ConnectAttackSup.backSprite.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17614) + colorKind.ToString();
        // Name and content are each wrapped in the same leading and trailing strings with the
        // colour inserted in between.
        ConnectAttackSup.name.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9304) + BattleConst.CONNECT_COLOR[colorKind] + Name + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9314);
        ConnectAttackSup.content.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9304) + BattleConst.CONNECT_COLOR[colorKind] + Content + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9314);
        ConnectAttackSup.rarFrame.spriteName = GFunction.GetRarityFrame((int)rar, false);
        GTextureSys.SetCharHeadTexEX(ConnectAttackSup.mamberHeadTexture, characterId);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void PlaySystemText()    {
        // An empty queue hides the label and returns without touching the running timer.
        if (mSystemLabelData.Count <= 0)
        {
            GameObjectUtil.SetGobjActive(mInfo_SystemLabel.RootObject, false);
            return;
        }
        // A new message replaces the current one only after its disappearance time has run out;
        // until then queued messages wait.
        if (mInfo_SystemLabel.disappearanceTime <= 0f)
        {
            GameObjectUtil.SetGobjActive(mInfo_SystemLabel.RootObject, true);
            mInfo_SystemLabel.SystemLabel.text = mSystemLabelData[0].content;
            mInfo_SystemLabel.disappearanceTime = mSystemLabelData[0].DisappearanceTime;
            // The shown message is removed from the front, so messages appear in the order they
            // were added.
            mSystemLabelData.RemoveAt(0);
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SystemTextAddData(UI_Battle.SystemMsgData data)    {
        mSystemLabelData.Add(data);
        // Tries to show at once; if a message is still on screen, the new one stays queued.
        PlaySystemText();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void RushModePrint(bool swi, bool isMyTeam)    {
        // The marker is turned 180 degrees for the opposing team and left unrotated for the
        // player's team.
        mInfo_RushMode.transform.localRotation = Quaternion.Euler(0f, 0f, !isMyTeam ? 180 : 0);
        GameObjectUtil.SetGobjActive(mInfo_RushMode, swi);
    }

    /// <summary>
    /// The routine of BackGroundSet: it runs _WaitFrame_SetBG for the background id it carries.
    /// </summary>
    private sealed class BackGroundSetRoutine : IEnumerator
    {
        public ushort backgroundId;

        public ushort argBackgroundId;

        public UI_Battle owner;

        /// <summary>
        /// Created lazily on the first MoveNext, so Current returns null until the routine has been
        /// stepped once.
        /// </summary>
        private IEnumerator mRoutine;

        public object Current
        {
            get { return (mRoutine != null) ? mRoutine.Current : null; }
        }

        public bool MoveNext()
        {
            // The inner routine is started with argBackgroundId, not backgroundId.
            if (mRoutine == null)
                mRoutine = owner._WaitFrame_SetBG(argBackgroundId);
            return mRoutine.MoveNext();
        }

        public void Reset()
        {
            // The routine cannot be restarted; a fresh one must come from BackGroundSet.
            throw new System.NotSupportedException();
        }
    }
}
