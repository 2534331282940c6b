/*
 * Turns a skill or item hit into its side effects on battle units. onOther looks up the effect ID
 * and parameter array of the skill, or of the item when the source is the item slot, then
 * dispatches on the effect ID to one handler. The handlers cover skill points, action-bar points,
 * being knocked airborne, removing buffs, character change and swapping a back-row unit to the
 * front. They read and write shared state in BattleSys: model controllers in mMecaCtrlDic,
 * per-unit info in mCharBattleInfo, and the team arrays. A status-effect helper keeps paired buff
 * visuals in step, and BattleReport counts swaps for the battle record.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleHit : MonoBehaviour {
    #region state effect delegate
    /// <summary>
    /// These predicates each match one buff ID. They form three pairs (30/54, 59/67, 68/79) that
    /// closeOneStatusEffect uses to find a unit's remaining partner buff.
    /// </summary>
    static Predicate<TBuffInfo> checkBuffStateOpenBlind = delegate(TBuffInfo buff) {
        return buff.buffID == 30;
    };

    static Predicate<TBuffInfo> checkBuffStateCloseBlind = delegate(TBuffInfo buff) {
        return buff.buffID == 54;
    };

    static Predicate<TBuffInfo> checkBuffStateOpenFriendship = delegate(TBuffInfo buff) {
        return buff.buffID == 59;
    };

    static Predicate<TBuffInfo> checkBuffStateCloseFriendship = delegate(TBuffInfo buff) {
        return buff.buffID == 67;
    };

    static Predicate<TBuffInfo> checkBuffStateOpenChill = delegate(TBuffInfo buff) {
        return buff.buffID == 68;
    };

    static Predicate<TBuffInfo> checkBuffStateCloseChill = delegate(TBuffInfo buff) {
        return buff.buffID == 79;
    };
    #endregion

    /// <summary>
    /// Hides all six paired status visuals on the unit's controller, whatever its buffs are.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void closeAllStatusEffect(byte idx) {
        BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(30, false);
        BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(54, false);
        BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(59, false);
        BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(67, false);
        BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(68, false);
        BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(79, false);
    }

    /// <summary>
    /// Hides the visual for buffID, then shows its partner again if buffState still holds the
    /// partner. For example, closing 30 while the list contains a buff 54 leaves 54 shown. IDs
    /// outside the six paired ones are only hidden.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void closeOneStatusEffect(byte idx, ushort buffID, List<TBuffInfo> buffState) {
        BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(buffID, false);

        switch(buffID) {
            case 30:
                if (buffState.FindAll(checkBuffStateCloseBlind).Count > 0)
                    BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(54, true);
                break;
            case 54:
                if (buffState.FindAll(checkBuffStateOpenBlind).Count > 0)
                    BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(30, true);
                break;
            case 59:
                if (buffState.FindAll(checkBuffStateCloseFriendship).Count > 0)
                    BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(67, true);
                break;
            case 67:
                if (buffState.FindAll(checkBuffStateOpenFriendship).Count > 0)
                    BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(59, true);
                break;
            case 68:
                if (buffState.FindAll(checkBuffStateCloseChill).Count > 0)
                    BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(79, true);
                break;
            case 79:
                if (buffState.FindAll(checkBuffStateOpenChill).Count > 0)
                    BattleSys.mMecaCtrlDic[idx].ShowStatusEffect(68, true);
                break;
        }
    }

    /// <summary>
    /// Plays hitSound first unless it is 0. Sources at STAND_IDX_ITEM read item data and all others
    /// read skill data. fx chooses the handler and par carries its ranges or IDs. Effect IDs with
    /// no case do nothing here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void onOther(int skillID, byte sourceIdx, byte targetIdx, bool isTargetOnStage, ushort hitSound)
    {
        ushort fx = 0;
        ObscuredUShort[] par = null;
        TSkill energyskilldata;
        TItem energyitemdata;
        TSkill skilldata;
        TItem itemdata;
        ushort tempeffid;
        if (hitSound > 0)
            MonoSingleton<AudioSys>.Inst.PlaySound(hitSound);
        if (sourceIdx == (byte)BattleConst.STAND_IDX_ITEM) {
            energyitemdata = GFunction.GetItemData(skillID);
            fx = (ushort)energyitemdata.skillEffID;
        } else
        {
            energyskilldata = GFunction.GetSkillData(skillID);
            fx = (ushort)energyskilldata.skillEffID;
        }
        if (sourceIdx == (byte)BattleConst.STAND_IDX_ITEM) {
            itemdata = GFunction.GetItemData(skillID);
            par = itemdata.skillPar;
        } else
        {
            skilldata = GFunction.GetSkillData(skillID);
            par = skilldata.skillPar;
        }
        tempeffid = fx;
        switch (tempeffid) {
            case 73:
            case 74:
                skillSP(fx, par, targetIdx, isTargetOnStage);
                break;
            case 2:
            case 75:
                if (isTargetOnStage)
                    skillFly(sourceIdx, targetIdx, fx, par);
                break;
            case 80:
            case 81:
                skillBP(fx, par);
                break;
            case 69:
                if (isTargetOnStage)
                    skillBackToFront(sourceIdx, targetIdx);
                break;
            case 90:
                skillDebuf(par, targetIdx, isTargetOnStage);
                break;
            case 300:
                // Only on-stage targets with an index at or above MAX_PEOPLE_NUM take this effect.
                // The first two parameters are passed as they stand.
                if (isTargetOnStage && targetIdx >= (byte)BattleConst.MAX_PEOPLE_NUM)
                    skillChangeChar(targetIdx, (ushort)par[0], (ushort)par[1]);
                break;
        }
    }

    /// <summary>
    /// For effect 2 the distance is random in [par[0], par[1]] inclusive, because Next excludes its
    /// upper bound. Buffs 2 and 75 in a copy of the source's hidden buffs add or subtract their
    /// buffVal1. The target's weight is then subtracted, with a floor of 0. Example: a roll of 4,
    /// plus a buff 2 worth 2, against weight 5 gives 1. Against weight 8 it gives 0, and nothing
    /// happens. Effect 75 always passes -1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void skillFly(byte sourceIdx, byte targetIdx, ushort skillEffID, ObscuredUShort[] skillPar) {
        int dmg = 0;
        List<TBuffInfo> buffState;
        if (skillEffID == 2) {
            dmg = GData.mRandomSeed.Next((ushort)skillPar[0], (ushort)skillPar[1] + 1);
            if (sourceIdx < (byte)BattleConst.MAX_PEOPLE_NUM)
                buffState = new List<TBuffInfo>(BattleSys.BattleTeam[sourceIdx].hideBuffState);
            else
                buffState = new List<TBuffInfo>(BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(sourceIdx)].hideBuffState);
            for (int i = 0; i < buffState.Count; ++i) {
                TBuffInfo buff = buffState[i];
                if ((ushort)buff.buffID == 2)
                    dmg += (ushort)buff.buffVal1;
                if ((ushort)buff.buffID == 75)
                    dmg -= (ushort)buff.buffVal1;
            }
            dmg = Mathf.Max(dmg - BattleSys.getCharHeavy(targetIdx), 0);
        }

        if (skillEffID == 75)
            dmg = -1;

        if (dmg != 0)
        {
            BattleSys.mMecaCtrlDic[targetIdx].ShowFlyEffect(true);
            // Outside the mind and bomb phases, any pending landing timer is stopped before flySet
            // and a fresh one is started after it. A new hit therefore restarts the two-second
            // wait rather than stacking a second timer.
            if (!mIsMindPhase && !mIsBombPhase)
                CoroutineManager.StopCustomCoroutineEx(BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onFlyCheck);
            BattleSys.mMecaCtrlDic[targetIdx].flySet(dmg);
            if (!mIsMindPhase && !mIsBombPhase)
                BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onFlyCheck = CoroutineManager.StartCoroutineEx(onFlyEnd(targetIdx), false);
        }
    }

    /// <summary>
    /// Landing timer. After two seconds it ends the flight and clears onFlyCheck, so skillFly sees
    /// no running timer.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static IEnumerator onFlyEnd(byte idx) {
        yield return new WaitForSeconds(2f);

        BattleSys.mMecaCtrlDic[idx].SetFlyEnd();

        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].onFlyCheck = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void skillSP(ushort skillEffID, ObscuredUShort[] skillPar, byte targetIdx, bool isTargetOnStage) {
        // spNum is random in [par[0], par[1]] but at least 1. Effect 73 adds it to current skill
        // points and 74 subtracts it.
        int spNum = Mathf.Max(GData.mRandomSeed.Next((ushort)skillPar[0], (ushort)skillPar[1] + 1), 1);

        if (skillEffID == 73) {
            if (isTargetOnStage) {
                if (targetIdx >= (byte)BattleConst.MAX_PEOPLE_NUM)
                    BattleSys.SetEnemySkill(targetIdx, (int)BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(targetIdx)].Skill_Now + spNum);
                else
                    BattleSys.SetMyTeamSkill(targetIdx, (int)BattleSys.BattleTeam[targetIdx].Skill_Now + spNum);
            } else
                BattleSys.SetSupSkill(targetIdx, (int)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].Skill_Now + spNum);
        }
        if (skillEffID == 74) {
            if (isTargetOnStage) {
                if (targetIdx >= (byte)BattleConst.MAX_PEOPLE_NUM)
                    BattleSys.SetEnemySkill(targetIdx, (int)BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(targetIdx)].Skill_Now - spNum);
                else
                    BattleSys.SetMyTeamSkill(targetIdx, (int)BattleSys.BattleTeam[targetIdx].Skill_Now - spNum);
            } else
                BattleSys.SetSupSkill(targetIdx, (int)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].Skill_Now - spNum);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void skillBP(ushort skillEffID, ObscuredUShort[] skillPar) {
        // Like skillSP, bp is at least 1. Effect 80 adds it to the shared action power and 81
        // subtracts it.
        int bp = Mathf.Max(GData.mRandomSeed.Next((ushort)skillPar[0], (ushort)skillPar[1] + 1), 1);

        if(skillEffID==80)
            BattleSys.SetActBar((uint)((long)BattleSys.nowActPower + bp));
        if(skillEffID==81)
            BattleSys.SetActBar((uint)((long)BattleSys.nowActPower - bp));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void skillDebuf(ObscuredUShort[] skillPar, byte targetIdx, bool isTargetOnStage) {
        // Each nonzero parameter names a buff to remove from the target. Zero entries are skipped.
        for (int i = 0; i < skillPar.Length; i++) {
            if ((ushort)skillPar[i] != 0)
                deleteBufState((ushort)skillPar[i], targetIdx, isTargetOnStage);
        }
        // For own-team units, fatal effects, masks and the buff UI are rechecked. SetActBar is
        // called with the unchanged power so the bar is redrawn with the new state. On-stage
        // enemies instead get their boss status display refreshed.
        if (targetIdx < (byte)BattleConst.MAX_PEOPLE_NUM)
        {
            BattleSys.checkFatalEff(targetIdx);
            BattleSys.checkAllMask(targetIdx);
            MonoSingleton<UI_Battle>.Inst.UIport_UpdateBuffState(targetIdx);
            BattleSys.SetActBar(BattleSys.nowActPower);
        }
        else if (isTargetOnStage) {
            MonoSingleton<UI_Battle>.Inst.Info_BossState_StateSet(targetIdx, false);
        }
        if (!isTargetOnStage)
            return;
        // Transparency follows whether skill effect 58 is still active after the removals.
        BattleSys.mMecaCtrlDic[targetIdx].Transparent = BattleSys.isSkillEffNow(targetIdx, new ushort[] { 58 });
        // The unit is reset to idle only when no animation, move or flight is in progress, so an
        // ongoing action is not cut off.
        if (BattleSys.mMecaCtrlDic[targetIdx].IsPlaying())
            return;
        if (BattleSys.mMecaCtrlDic[targetIdx].IsOnMove || BattleSys.mMecaCtrlDic[targetIdx].isOnFly)
            return;
        BattleSys.setCharIdle(targetIdx);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void skillBackToFront(byte sourceIdx, byte targetIdx) {
        // Only own-team units in a back slot can be pulled forward.
        if (targetIdx >= (byte)BattleConst.MAX_PEOPLE_NUM)
            return;
        if (!BattleSys.isBackStand(targetIdx))
            return;

        // The front partner sits half of MAX_PEOPLE_NUM slots earlier. If MAX_PEOPLE_NUM were 6,
        // back slot 4 would pair with front slot 1.
        byte frontIdx = (byte)(targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM / 2);
        bool isTargetCheck = false, isFrontCheck = false;

        // The swap is skipped when the partner is the caster or when either unit is down.
        if (frontIdx == sourceIdx)
            return;
        if (BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(frontIdx)].isOnDown)
            return;
        if (BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].isOnDown)
            return;

        // Both units are flagged and mSkillExchangeCount is raised before the data swap.
        // skillExchangeData gets the back index first and the front index second.
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(frontIdx)].isChangeModel = true;
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].isChangeModel = true;
        mSkillExchangeCount++;

        skillExchangeData(targetIdx, frontIdx);

        // Pending hit-reaction coroutines are stopped so they do not act on the swapped units.
        if (BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(frontIdx)].onHitCheck != null) {
            CoroutineManager.StopCustomCoroutineEx(BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(frontIdx)].onHitCheck);
            isFrontCheck = true;
        }

        if (BattleSys.mMecaCtrlDic.ContainsKey(targetIdx)) {
            if (BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onHitCheck != null) {
                CoroutineManager.StopCustomCoroutineEx(BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onHitCheck);
                isTargetCheck = true;
            }
        }

        // The front controller floats back to its slot's origin over 0.15 seconds. When that tween
        // completes, the current report, if there is one, counts one skill change.
        BattleSys.mMecaCtrlDic[frontIdx].Play(ESkillAnimation.Float);
        DOTweentUtil.LocalMove(BattleSys.mMecaCtrlDic[frontIdx], (Vector3)BattleSys.mOriginPos[frontIdx], 0.15f, Ease.Linear, () => {
            // skill change cnt for record
            if (BattleReport.mNowReport != null)
                BattleReport.mNowReport.SetExtra(ERPT_EXTRAS.SKillChange, 1);
        });

        if (BattleSys.mMecaCtrlDic.ContainsKey(targetIdx))
            DOTweentUtil.LocalMove(BattleSys.mMecaCtrlDic[targetIdx], (Vector3)BattleSys.mOriginPos[targetIdx], 0.15f, Ease.Linear);
    }
}

/// <summary> Counters kept in a battle record. </summary>
public enum ERPT_EXTRAS {
    SKillChange
}

/// <summary>
/// The record of the battle being fought (mNowReport, none while no battle is recorded): extra
/// counters such as the number of skill changes.
/// </summary>
public class BattleReport {
    /// <summary>
    /// Null while no battle is being recorded. Callers check it before use.
    /// </summary>
    public static BattleReport mNowReport;

    private Dictionary<ERPT_EXTRAS, int> mExtras = new Dictionary<ERPT_EXTRAS, int>();

    /// <summary>
    /// Adds to a counter. A missing key reads as 0, so the first call stores add, and two calls
    /// with 1 leave 2.
    /// </summary>
    public void SetExtra(ERPT_EXTRAS kind, int add) {
        int count;
        mExtras.TryGetValue(kind, out count);
        mExtras[kind] = count + add;
    }
}
