/*
 * Swaps two fighters between model slots in the middle of a battle, refreshes both slots, and
 * builds the enumerators that run mind-control attacks and bomb dashes. skillExchangeData moves
 * the team entry and the battle-info record between two indices, then calls infoUpdate on each
 * slot. skillExchangeEnd later clears the playing flags, starts a hit or down check, and lowers
 * mSkillExchangeCount. Model indices below BattleConst.MAX_PEOPLE_NUM belong to the player's side
 * and the rest belong to enemies, which are mapped through modelToTeamIdx and modelToInfoIdx. All
 * shared state lives in static BattleSys fields and the UI_Battle singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class BattleHit : MonoBehaviour
{
    /// <summary>
    /// Only targetIdx chooses which team array is swapped, so both indices must be on the same
    /// side. For example, targetIdx 2 and frontIdx 1 on the player's side swap BattleTeam[2] with
    /// BattleTeam[1].
    /// </summary>
    private static void skillExchangeData(byte targetIdx, byte frontIdx)
    {
        if (targetIdx < BattleConst.MAX_PEOPLE_NUM)
        {
            var vTargetBattle = BattleSys.BattleTeam[targetIdx];
            BattleSys.BattleTeam[targetIdx] = BattleSys.BattleTeam[frontIdx];
            BattleSys.BattleTeam[frontIdx] = vTargetBattle;
        }
        else
        {
            var vTargetEnemy = BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(targetIdx)];
            BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(targetIdx)] = BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(frontIdx)];
            BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(frontIdx)] = vTargetEnemy;
        }

        // Battle-info records are swapped for either side, so each record stays with its fighter.
        var vTargetBattleInfo = BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)];
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)] =
            BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(frontIdx)];
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(frontIdx)] = vTargetBattleInfo;
        MonoSingleton<UI_Battle>.Inst.mecaSwitch(targetIdx, frontIdx);
        // After the swap, each record's dashTargetIdx is reset to the slot it now occupies.
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].dashTargetIdx = targetIdx;
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(frontIdx)].dashTargetIdx = frontIdx;
        infoUpdate(targetIdx);
        infoUpdate(frontIdx);

        // Only references to targetIdx are redirected to frontIdx: the drop index, the MECA_DIE
        // deciding fighter and the boss panel. Any reference to frontIdx is left as it is.
        if ((byte)BattleSys.mDropIdx == targetIdx)
        {
            BattleSys.mDropIdx = frontIdx;
        }

        if (BattleSys.winKind == (byte)EWinKind.MECA_DIE && BattleSys.winKindProp2 == targetIdx)
        {
            BattleSys.mWinKindProp2 = frontIdx;
        }

        // The boss panel is only updated for enemy indices.
        if (targetIdx >= BattleConst.MAX_PEOPLE_NUM &&
            targetIdx == MonoSingleton<UI_Battle>.Inst.BossState_NowIndex)
        {
            MonoSingleton<UI_Battle>.Inst.Info_BossState_DataSet_forciblyChange(frontIdx, false);
        }
    }

    /// <summary>
    /// Redraws one slot after a swap. An empty player slot gets only its box, buffs and fatal
    /// effect refreshed. An empty enemy slot gets no refresh at all.
    /// </summary>
    private static void infoUpdate(byte idx)
    {
        if (idx < BattleConst.MAX_PEOPLE_NUM)
        {
            if (!BattleSys.isCharExist(idx))
            {
                MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_One(idx);
                MonoSingleton<UI_Battle>.Inst.UIport_UpdateBuffState(idx);
                BattleSys.checkFatalEff(idx);
                return;
            }

            // A fighter is set idle only when it is not playing an animation (or is only floating)
            // and is neither moving nor flying, so an action already in progress is not cut off.
            if ((!BattleSys.mMecaCtrlDic[idx].IsPlaying() ||
                 BattleSys.mMecaCtrlDic[idx].CurrentPlaySkill == ESkillAnimation.Float) &&
                !BattleSys.mMecaCtrlDic[idx].IsOnMove &&
                !BattleSys.mMecaCtrlDic[idx].isOnFly)
            {
                BattleSys.setCharIdle(idx);
            }

            // Box state 0 is set first so that the defend check below can raise it to 1.
            MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet(idx, (byte)0);
            MonoSingleton<UI_Battle>.Inst.UIport_EnemyHpBarControl_One(idx);
            MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_One(idx);
            BattleSys.setMyTeamAtkBar(idx, (byte)1,
                (byte)BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].skill.consumeVal);
            MonoSingleton<UI_Battle>.Inst.UIport_UpdateBuffState(idx);
            BattleSys.checkFatalEff(idx);
            BattleSys.checkAllMask(idx);
            if ((bool)BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].isDefend)
            {
                MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet(idx, (byte)1);
            }

            // The system mask is applied only when the player's side took the first round.
            if (MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound == UI_Battle.WhoRound_We)
            {
                BattleSys.setSystemMask(idx);
            }

            // AI control is switched back on for the slot only when the auto-play flag is set.
            if (BattleSys.isClickAI)
            {
                BattleSys.aiOnOff(true, idx);
            }
        }
        else if (BattleSys.isCharExist(idx))
        {
            // Enemies get the same idle rule but only an HP bar refresh.
            if ((!BattleSys.mMecaCtrlDic[idx].IsPlaying() ||
                 BattleSys.mMecaCtrlDic[idx].CurrentPlaySkill == ESkillAnimation.Float) &&
                !BattleSys.mMecaCtrlDic[idx].IsOnMove &&
                !BattleSys.mMecaCtrlDic[idx].isOnFly)
            {
                BattleSys.setCharIdle(idx);
            }

            MonoSingleton<UI_Battle>.Inst.UIport_EnemyHpBarControl_One(idx);
        }
    }

    /// <summary>
    /// frontIdx must be present in mMecaCtrlDic. Controller steps for targetIdx are skipped when it
    /// is absent.
    /// </summary>
    private static void skillExchangeEnd(byte frontIdx, byte targetIdx, bool isFrontSetCheck, bool isTargetSetCheck)
    {
        BattleSys.mMecaCtrlDic[frontIdx].SetIsPlaying(false);
        if (BattleSys.mMecaCtrlDic.ContainsKey(targetIdx))
        {
            BattleSys.mMecaCtrlDic[targetIdx].SetIsPlaying(false);
        }

        // Animations resume only if the player has not paused the battle.
        if (!BattleSys.isClickPause)
        {
            BattleSys.mMecaCtrlDic[frontIdx].PauseOff(false);
            if (BattleSys.mMecaCtrlDic.ContainsKey(targetIdx))
            {
                BattleSys.mMecaCtrlDic[targetIdx].PauseOff(false);
            }
        }

        if (!BattleSys.mMecaCtrlDic[frontIdx].IsOnMove && !BattleSys.mMecaCtrlDic[frontIdx].isOnFly)
        {
            BattleSys.setCharIdle(frontIdx);
        }

        // onHitCheck holds either the hit check or the down routine, depending on whether the
        // fighter still exists.
        if (isFrontSetCheck)
        {
            if (BattleSys.isCharExist(frontIdx))
            {
                BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(frontIdx)].onHitCheck =
                    CoroutineManager.StartCoroutineEx(onHitCheck(frontIdx), false);
            }
            else
            {
                BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(frontIdx)].onHitCheck =
                    CoroutineManager.StartCoroutineEx(onDown(frontIdx), false);
            }
        }

        if (isTargetSetCheck && BattleSys.mMecaCtrlDic.ContainsKey(targetIdx))
        {
            if (BattleSys.isCharExist(targetIdx))
            {
                BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onHitCheck =
                    CoroutineManager.StartCoroutineEx(onHitCheck(targetIdx), false);
            }
            else
            {
                BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onHitCheck =
                    CoroutineManager.StartCoroutineEx(onDown(targetIdx), false);
            }
        }

        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(frontIdx)].isChangeModel = false;
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].isChangeModel = false;
        // Lowered once for each finished exchange.
        mSkillExchangeCount--;
    }

    /// <summary>
    /// Only builds the enumerator. Nothing runs until it is started as a coroutine.
    /// </summary>
    public static IEnumerator checkSkillMind(bool isEnemy)
    {
        return new CheckSkillMindRoutine {isEnemy = isEnemy, argIsEnemy = isEnemy};
    }

    private static IEnumerator mindAll(bool isEnemy, List<byte> existMember)
    {
        return new MindAllRoutine {isEnemy = isEnemy, existMember = existMember, argIsEnemy = isEnemy, argExistMember = existMember};
    }

    private static IEnumerator mindParts(bool isEnemy, List<byte> existMember, List<byte> noMindMember)
    {
        return new MindPartsRoutine
        {
            isEnemy = isEnemy, existMember = existMember, noMindMember = noMindMember,
            argIsEnemy = isEnemy, argExistMember = existMember, argNoMindMember = noMindMember
        };
    }

    /// <summary>
    /// Prepares a controlled fighter to attack. It drops defense, locks a target from enemyMember,
    /// takes attack skill 0 and resets the animation index before starting mindAttack. Only
    /// player-side fighters get their attack bar set.
    /// </summary>
    private static void mindAttackPreSet(byte idx, byte[] myTeamMember, byte[] enemyMember)
    {
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].isDefend = false;
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].enemyTargetIdx =
            BattleSys.enemyGetLockTarget(0, enemyMember, idx);
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].skill = BattleSys.getAtkID(idx, 0);
        BattleSys.mMecaCtrlDic[idx].ResetCurAtkAniIdx();
        if (idx < BattleConst.MAX_PEOPLE_NUM)
        {
            BattleSys.setMyTeamAtkBar(idx, (byte)1, (byte)BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].skill.consumeVal);
        }

        CoroutineManager.StartCoroutineEx(mindAttack(idx, myTeamMember, enemyMember), false);
    }

    private static IEnumerator mindAttack(byte idx, byte[] myTeamMember, byte[] enemyMember)
    {
        return new MindAttackRoutine
        {
            idx = idx, myTeamMember = myTeamMember, enemyMember = enemyMember,
            argIdx = idx, argMyTeamMember = myTeamMember, argEnemyMember = enemyMember
        };
    }

    /// <summary>
    /// The fighter is flipped to face the other way before the attack plays. skillMindEnd flips it
    /// back.
    /// </summary>
    private static void skillMindDashEndBeforeAtk(byte idx)
    {
        BattleSys.mMecaCtrlDic[idx].SetFlipSide(true);
        BattleSys.PlayAtk(idx);
    }

    /// <summary>
    /// Returns the fighter to idle, restores its facing and clears isOnThreeAtk.
    /// </summary>
    private static void skillMindEnd(byte idx)
    {
        BattleSys.setCharIdle(idx);
        BattleSys.mMecaCtrlDic[idx].SetFlipSide(false);
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].isOnThreeAtk = false;
    }

    /// <summary>
    /// Returns true only when idx and its bombTarget are on opposite sides, idx is dead, hidden
    /// effect 65 is active on idx, and the target still exists. A player fighter whose bombTarget
    /// is also a player index fails the first check.
    /// </summary>
    public static bool isCharBomb(byte idx)
    {
        byte bombTarget = (byte) BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].bombTarget;
        if ((idx < BattleConst.MAX_PEOPLE_NUM) == (bombTarget < BattleConst.MAX_PEOPLE_NUM)) return false;
        if (!BattleSys.isCharDead(idx)) return false;
        if (!BattleSys.isHideSkillEff(idx, new ushort[] {65})) return false;

        return BattleSys.isCharExist(bombTarget);
    }

    public static IEnumerator checkSkillBomb(bool isEnemy)
    {
        return new CheckSkillBombRoutine {isEnemy = isEnemy, argIsEnemy = isEnemy};
    }

    /// <summary>
    /// Reads bombTarget as the dash destination and filters the fighter's hidden buffs with
    /// isBuff65. If no buff matches, it returns without logging, queueing or dashing.
    /// </summary>
    private static void skillBombDash(byte idx)
    {
        byte idx2 = (byte) BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].bombTarget;
        List<TBuffInfo> list;
        if (idx < BattleConst.MAX_PEOPLE_NUM)
        {
            list = new List<TBuffInfo>(BattleSys.BattleTeam[idx].hideBuffState);
        }
        else
        {
            list = new List<TBuffInfo>(BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(idx)].hideBuffState);
        }

        list = list.FindAll(isBuff65);
        if (list.Count <= 0)
        {
            return;
        }

        // Logs the bomber index and its target index.
        BattleSys.ShowBattleLog(idx + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(268) + idx2);
        // The first matching buff's buffVal1 becomes the skill id queued against the target.
        BattleSys.insertToAtkCmdInfo(idx, idx2, (ushort) list[0].buffVal1);
        // Dashes to the target's original position and depth, and skillBombDashEnd runs when the
        // dash finishes.
        BattleSys.mMecaCtrlDic[idx].SkillDashTo(skillBombDashEnd,
            BattleSys.mOriginPos[idx2], BattleSys.mOriginDepth[idx2]);
    }
}

/// <summary> BattleSys.winKind values tested by name. </summary>
public enum EWinKind : byte
{
    // The fighter at model index winKindProp2 decides the battle.
    MECA_DIE = 6
}
