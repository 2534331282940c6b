/*
 * Runs a unit's attack turn as coroutines. mProcAtkCMD plays each step of a unit's attack chain,
 * dashing first if the skill asks for it, and waits until the attack flag clears and the animation
 * stops. It then runs the next queued enemy action or calls actCheckEndTurn. charActing clears
 * that attack flag, and chkNeedEnemyAct settles the unit afterwards: it either dashes back to its
 * origin or resets it. All three share per-unit state through mCharBattleInfo and mMecaCtrlDic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour
{
    #region 單位攻擊指令處理迴圈
    public static IEnumerator mProcAtkCMD(byte idx)
    {
        byte curAtkIdx = 0;
        int atkTimeMax;
        bool isStopAtk = false;
        TBattleCharData mFormData;
        TSkill atkData;
        byte[] plylist = getMemberList(true).ToArray();
        byte[] enlist = getMemberList(false).ToArray();
        mFormData = getBattleCharData(idx);
        // Guard units run the whole chain twice (atkTimeMax 2) and all others run it once.
        atkTimeMax = mFormData.occuType == EOccupationType.Guard ? 2 : 1;
        // isOnThreeAtk stays true across every pass and is cleared only after the loops end.
        mCharBattleInfo[modelToInfoIdx(idx)].isOnThreeAtk = true;
        for (int atkTime = 0; atkTime < atkTimeMax && !isStopAtk; ++atkTime)
        {
            // This loop repeats while CurAtkAniIdx is nonzero after an attack, so one pass can
            // play several chained attacks; an index of 0 ends the pass.
            do
            {
                deleteFromAtkCmdInfo(idx);
                resetFirstHit(idx);
                mCharBattleInfo[modelToInfoIdx(idx)].hasSetCD = false;
                atkData = GFunction.GetSkillData((ushort)getAtkID(idx).skillID);
                curAtkIdx = charSkillPreSet(idx, (ushort)atkData.skillID, plylist, enlist);
                // With no usable stand index, the animation index is reset and isStopAtk also
                // cancels any remaining Guard pass.
                if (curAtkIdx == BattleConst.STAND_IDX_NULL)
                {
                    mMecaCtrlDic[idx].ResetCurAtkAniIdx();
                    isStopAtk = true;
                    break;
                }
                ShowBattleLog(idx + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51608) + mMecaCtrlDic[idx].CurAtkAniIdx);
                mCharBattleInfo[modelToInfoIdx(idx)].isOnAttack = true;
                MonoSingleton<UI_Battle>.Inst.UIport_Switch_AttackCheck(true);
                // hasSetCD becomes true only in the final pass, when isNotNextAtk holds for the
                // current index; chkNeedEnemyAct reads it to decide on the dash back.
                if (isNotNextAtk(idx, mMecaCtrlDic[idx].CurAtkAniIdx) && atkTime == (atkTimeMax - 1))
                {
                    mCharBattleInfo[modelToInfoIdx(idx)].hasSetCD = true;
                }
                SetEnemySkill(idx, EnemyTeam[modelToTeamIdx(idx)].Skill_Now + getSpPlusAtk(idx, (ushort)atkData.skillID));
                // dashPos 2 dashes to the front of curAtkIdx, and dashPos 3 dashes to the centre
                // only if ChkDashCenter allows it. Otherwise the unit attacks in place, and
                // PlayAtk runs as the dash's completion callback.
                if ((byte)atkData.dashPos == 2)
                {
                    DashToFront(idx, curAtkIdx, PlayAtk);
                }
                else if ((byte)atkData.dashPos == 3 && ChkDashCenter(idx))
                {
                    DashToCenter(idx, PlayAtk);
                }
                else
                {
                    PlayAtk(idx);
                }
                // Waits frame by frame until isOnAttack is cleared and the animation has stopped.
                do
                {
                    yield return null;
                } while (mCharBattleInfo[modelToInfoIdx(idx)].isOnAttack || mMecaCtrlDic[idx].IsPlaying());
            } while (mMecaCtrlDic[idx].CurAtkAniIdx != 0);
        }
        mMecaCtrlDic[idx].modAI.resetTime();
        mCharBattleInfo[modelToInfoIdx(idx)].isOnThreeAtk = false;
        // In connect battles without random acting, a unit with idx at or above MAX_PEOPLE_NUM
        // that still has queued actions runs the next one and skips the end-turn check.
        if (BattleSys.battleMode == EBattle.Connect && !BattleSys.isNeedRandAct && idx >= BattleConst.MAX_PEOPLE_NUM
            && ConnectBattle.mEnemyActionQueue[modelToTeamIdx(idx)].Count > 0)
        {
            ConnectBattle.enemyDoNextAction(idx);
            yield break;
        }
        ShowBattleLog(idx + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100934));
        yield return actCheckEndTurn(idx);
    }
    #endregion

    /// <summary>
    /// 角色本回合出手結束後的相關處理
    /// </summary>
    /// <param name="idx">UnitIndex</param>
    static IEnumerator charActing(byte idx)
    {
        // Clearing isOnAttack releases the wait loop in mProcAtkCMD once the animation also stops.
        mCharBattleInfo[modelToInfoIdx(idx)].isOnAttack = false;
        do
        {
            yield return null;
        } while (mMecaCtrlDic[idx].IsPlaying());
        // During the mind phase, or under AI mode 0 or 1, this returns without calling
        // actCheckEndTurn.
        if (BattleHit.mIsMindPhase)
        {
            yield break;
        }
        AI charAI = mMecaCtrlDic[idx].modAI;
        if (charAI.aiMode == 1 || charAI.aiMode == 0)
        {
            yield break;
        }
        if (charAI.isAiOn)
        {
            charAI.resetTime();
        }
        ShowBattleLog(idx + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(101002));
        yield return actCheckEndTurn(idx);
    }

    static public IEnumerator chkNeedEnemyAct(byte idx)
    {
        if (GData.mIsNovice)
        {
            bool isNoviceStep = UI_NoviceTeaching.CheckNovice(201, 201005)
                || UI_NoviceTeaching.CheckNovice(201, 162)
                || UI_NoviceTeaching.CheckNovice(205, 205032)
                || UI_NoviceTeaching.CheckNovice(205, 205035);
        }

        while (mMecaCtrlDic[idx].IsPlaying() || mMecaCtrlDic[idx].IsOnMove || mMecaCtrlDic[idx].isOnFly)
        {
            ShowBattleLog(idx + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100966));
            yield return null;
        }

        BattleSys.mMecaCtrlDic[idx].Play(ESkillAnimation.BattleIdle);
        Vector3 tempVec = BattleSys.mMecaCtrlDic[idx].Position;
        // Only x and y are compared against DIST_ERR_RANGE, and depth is ignored.
        bool isAwayFromOrigin = Mathf.Abs(tempVec.x - mOriginPos[idx].x) > BattleConst.DIST_ERR_RANGE
            || Mathf.Abs(tempVec.y - mOriginPos[idx].y) > BattleConst.DIST_ERR_RANGE;

        // The chain counts as finished when the index is at least 3 or isNotNextAtk holds for the
        // previous index (CurAtkAniIdx - 1).
        if (BattleSys.mMecaCtrlDic[idx].CurAtkAniIdx >= 3 || BattleSys.isNotNextAtk(idx, BattleSys.mMecaCtrlDic[idx].CurAtkAniIdx - 1))
        {
            mCharBattleInfo[modelToInfoIdx(idx)].countTime = -1f;
            // The unit dashes home only when it is away and hasSetCD is set, with OnAtkDashBack
            // running on arrival; otherwise the callback runs at once.
            if (isAwayFromOrigin && mCharBattleInfo[modelToInfoIdx(idx)].hasSetCD)
            {
                if (BattleHit.mIsMindPhase)
                {
                    mMecaCtrlDic[idx].SetFacing(true, false);
                }
                mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = idx;
                BattleSys.mMecaCtrlDic[idx].SkillDashBack(OnAtkDashBack, mOriginPos[idx], mOriginDepth[idx]);
            }
            else
            {
                BattleSys.OnAtkDashBack(idx);
            }
        }
        else if (BattleHit.mIsMindPhase || BattleSys.mMecaCtrlDic[idx].modAI.aiMode == 1
            || BattleSys.mMecaCtrlDic[idx].modAI.aiMode == 0 || BattleSys.isCharCanAct(idx))
        {
            // countTime is set to 0 only outside the mind phase when the unit is away; the other
            // branches set it to -1.
            if (!BattleHit.mIsMindPhase && isAwayFromOrigin)
            {
                mCharBattleInfo[modelToInfoIdx(idx)].countTime = 0f;
            }
            CoroutineManager.StartCoroutineEx(BattleSys.OnAtkEndReset(idx), false);
        }
        else
        {
            // Remaining case: the same return path as above, but it ends in onTimeoutDashBack.
            mCharBattleInfo[modelToInfoIdx(idx)].countTime = -1f;
            if (isAwayFromOrigin)
            {
                if (BattleHit.mIsMindPhase)
                {
                    BattleSys.mMecaCtrlDic[idx].SetFacing(true, false);
                }
                mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = idx;
                BattleSys.mMecaCtrlDic[idx].SkillDashBack(onTimeoutDashBack, mOriginPos[idx], mOriginDepth[idx]);
            }
            else
            {
                onTimeoutDashBack(idx);
            }
        }
        yield break;
    }
}
