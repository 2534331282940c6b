/*
 * Rebuilds enemy state for a battle from saved memory or from PvP setup data, applies the enemy
 * leader skill, and shows each survivor's status effects. The restart paths copy saved HP, SP,
 * defend flag and buffs over the state set by the init calls, then pick a pose by whether the
 * character still exists. Preload helpers walk a card's skills and queue async model loads for
 * sub-skills with a given effect ID. The dash helpers move a model toward a stand or the center
 * and always end by invoking the callback, immediately if no move happens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour
{
    /// <summary>
    /// Returns true when any saved enemy is a boss; the loop runs over a new list built from
    /// BattleMemory.loadEnemyTeam rather than over that collection itself.
    /// </summary>
    static bool showEnemyRestart()
    {
        bool alive = false;
        var readEnemyTeam = new List<TEnemyMemoryInfo>(BattleMemory.loadEnemyTeam);

        for (int i = 0; i < readEnemyTeam.Count; i++)
        {
            var tmp = readEnemyTeam[i];

            if (tmp.isBoss == true)
                alive = true;

            // Saved HP, SP, defend flag and buffs are written after this init call, so the
            // restored values are the ones that remain.
            setEnemyInitState(tmp.standIdx, (ushort)tmp.cardID, (ushort)tmp.aiID, (byte)tmp.lv, tmp.isBoss, false);

            int enemyIdx = modelToTeamIdx(tmp.standIdx);
            EnemyTeam[enemyIdx].Hp_Now = tmp.hpNow;
            EnemyTeam[enemyIdx].Skill_Now = tmp.spNow;
            mCharBattleInfo[modelToInfoIdx(tmp.standIdx)].isDefend = tmp.isDefend;

            // A null saved buff list leaves BuffState as the init call set it.
            if (tmp.buffState != null)
            {
                EnemyTeam[enemyIdx].BuffState = new List<TBuffInfo>(tmp.buffState);
            }

            UI_Battle.Inst.UIport_EnemyHpBarControl_One(tmp.standIdx);

            // Enemies that isCharExist rejects are posed Down with colliders off and skip the idle
            // pose and buff effects.
            if (isCharExist(tmp.standIdx) == false)
            {
                mMecaCtrlDic[tmp.standIdx].Play(ESkillAnimation.Down);
                mMecaCtrlDic[tmp.standIdx].boxColliderSwitch = false;
                continue;
            }

            setCharIdle(tmp.standIdx);
            showBuffEffect(tmp.standIdx);
        }

        // Drop slot and prize come from memory only on this path; both PvP paths clear them.
        mDropIdx = BattleMemory.dropIdx;
        mPrize = BattleMemory.prize;

        return alive;
    }

    static bool showPvp()
    {
        for (int i = 0; i < mPvpInfo.Count; i++)
        {
            var tmp = mPvpInfo[i];
            // Only stands from MAX_PEOPLE_NUM up to but not including twice that value belong to
            // the enemy side; other entries are skipped.
            if (tmp.stand < BattleConst.MAX_PEOPLE_NUM || tmp.stand >= 2 * BattleConst.MAX_PEOPLE_NUM)
                continue;

            setPvpInitState(tmp.stand, mPvpInfo[i]);
        }

        // The leader skill needs both a leader stand in range and mEnemyLeaderSkill set; a skill
        // ID of 0 means the card has none.
        if (mEnemyLeader >= BattleConst.MAX_PEOPLE_NUM && mEnemyLeader < BattleConst.ENEMY_MAX_PEOPLE)
        {
            TBattleCharData battleCharData = GFunction.GetBattleCharData((ushort)EnemyTeam[modelToTeamIdx(mEnemyLeader)].CardId);
            TSkillUnlock leaderSkill = battleCharData.leaderSkill;

            if (leaderSkill.skillID > 0 && mEnemyLeaderSkill == true)
            {
                BattleSet.setLeaderSkill(leaderSkill, true);
            }
        }
        else
        {
            // GetWord gives the enum name, so the warning is "BATTLE_LOG_3" followed by the leader
            // number.
            ShowBattleLogWarning(EGameWord.BATTLE_LOG_3.GetWord() + mEnemyLeader);
        }

        mDropIdx = BattleConst.STAND_IDX_NULL;
        mPrize = 0;
        // PvP has no boss, so it always reports false.
        return false;
    }

    static bool showPvpRestart()
    {
        var readEnemyTeam = new List<TEnemyMemoryInfo>(BattleMemory.loadEnemyTeam);
        for (int i = 0; i < readEnemyTeam.Count; i++)
        {
            // Saved entries are matched to PvP data by stand; entries with no match are skipped
            // entirely.
            var tmpIdx = pvpInfo.FindIndex((TPvpInfo a) => a.stand == readEnemyTeam[i].standIdx);
            if (tmpIdx < 0)
                continue;

            TEnemyMemoryInfo tmp = readEnemyTeam[i];
            setPvpInitState(tmp.standIdx, pvpInfo[tmpIdx]);

            int teamIdx = modelToTeamIdx(tmp.standIdx);
            EnemyTeam[teamIdx].Hp_Now = tmp.hpNow;
            EnemyTeam[teamIdx].Skill_Now = tmp.spNow;
            mCharBattleInfo[modelToInfoIdx(tmp.standIdx)].isDefend = tmp.isDefend;

            if (tmp.buffState != null)
            {
                EnemyTeam[teamIdx].BuffState = new List<TBuffInfo>(tmp.buffState);
            }

            UI_Battle.Inst.UIport_EnemyHpBarControl_One(tmp.standIdx);

            if (isCharExist(tmp.standIdx) == false)
            {
                mMecaCtrlDic[tmp.standIdx].Play(ESkillAnimation.Down);
                mMecaCtrlDic[tmp.standIdx].boxColliderSwitch = false;
                continue;
            }

            setCharIdle((byte)tmp.standIdx);
            showBuffEffect(tmp.standIdx);
        }

        if (mEnemyLeader >= BattleConst.MAX_PEOPLE_NUM && mEnemyLeader < BattleConst.ENEMY_MAX_PEOPLE)
        {
            // Here the leader is found by the teamIdx stored on each member rather than by
            // modelToTeamIdx; if none matches, no leader skill is applied and no warning is
            // logged.
            var idx = Array.FindIndex(EnemyTeam, isEnemyLeader);
            if (idx >= 0)
            {
                TBattleCharData battleCharData = GFunction.GetBattleCharData((ushort)EnemyTeam[idx].CardId);
                TSkillUnlock leaderSkill = battleCharData.leaderSkill;

                if (leaderSkill.skillID > 0 && mEnemyLeaderSkill == true)
                {
                    BattleSet.setLeaderSkill(leaderSkill, true);
                }
            }
        }
        else
        {
            ShowBattleLogWarning(EGameWord.BATTLE_LOG_3.GetWord() + mEnemyLeader);
        }

        mDropIdx = BattleConst.STAND_IDX_NULL;
        mPrize = 0;
        return false;
    }

    static void showBuffEffect(byte idx)
    {
        // Stands at or above MAX_PEOPLE_NUM read the enemy team through modelToTeamIdx, lower
        // stands index BattleTeam directly.
        List<TBuffInfo> buffList = new List<TBuffInfo>((idx >= BattleConst.MAX_PEOPLE_NUM) ? EnemyTeam[modelToTeamIdx(idx)].BuffState : BattleTeam[idx].BuffState);

        for (int i = 0; i < buffList.Count; i++)
        {
            var tmp = buffList[i];
            if (isStatusBuffID((ushort)tmp.buffID) == false)
                continue;

            mMecaCtrlDic[idx].ShowStatusEffect((ushort)tmp.buffID, true);
        }
    }

    /// <summary>
    /// Does nothing for a stand with no model; otherwise destroys the GameObject, drops the
    /// dictionary entry and removes its HP bar.
    /// </summary>
    public static void removeModel(byte idx)
    {
        if (mMecaCtrlDic.ContainsKey(idx))
        {
            GameObject.Destroy(mMecaCtrlDic[idx].gameObject);
            mMecaCtrlDic.Remove(idx);
            UI_Battle.Inst.UIport_EnemyHpBarRemove_One(idx);
        }
    }

    /// <summary>
    /// Waits two end-of-frame steps and forces a collection before running PreLoadModelData2 as a
    /// nested coroutine, so callers must start it with StartCoroutine.
    /// </summary>
    public static IEnumerator LoadBattle(bool isPlayChapter = false)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        GC.Collect();

        yield return PreLoadModelData2(isPlayChapter);
    }

    /// <summary> PvP enemies keep their stand in teamIdx (BattleSet.SetPvpTeam). </summary>
    static bool isEnemyLeader(TCharacter_BattleData charData)
    {
        return (byte)charData.teamIdx == mEnemyLeader;
    }

    /// <summary>
    /// Queues models for every character skill whose sub-skills carry effect ID 66.
    /// </summary>
    static void PreLoadSplitModel(ushort cardID)
    {
        TBattleCharData battleCharData = GFunction.GetBattleCharData(cardID);
        TSkillUnlock[] charSkill = battleCharData.charSkill;

        for (int i = 0; i < charSkill.Length; i++)
        {
            PreLoadSkillUseCharModel((ushort)charSkill[i].skillID, 66);
        }
    }

    /// <summary>
    /// Same as the split preload but for effect ID 300, covering consume skills, the SP skill and
    /// the other-skill list.
    /// </summary>
    private static void PreLoadChangeCharModel(ushort cardID)
    {
        TBattleCharData battleCharData = GFunction.GetBattleCharData(cardID);

        for (int i = 0; i < battleCharData.skillConsumeAy.Length; i++)
        {
            PreLoadSkillUseCharModel((ushort)battleCharData.skillConsumeAy[i].skillID, 300);
        }

        PreLoadSkillUseCharModel((ushort)battleCharData.spSkillID.skillID, 300);

        for (int i = 0; i < battleCharData.otherSkill.Length; i++)
        {
            PreLoadSkillUseCharModel((ushort)battleCharData.otherSkill[i], 300);
        }
    }

    static void PreLoadSkillUseCharModel(ushort skillID, ushort skillEffID)
    {
        // skillID is unsigned, so this only rejects 0, the no-skill value.
        if (skillID <= 0)
            return;

        List<int> skillList = getSkillList(skillID);
        for (int i = 0; i < skillList.Count; i++)
        {
            var tmpSkill = GFunction.GetSkillData(skillList[i]);

            if ((ushort)tmpSkill.skillEffID == skillEffID)
            {
                // The first skill parameter is both the preload key and, with the second
                // parameter, the input to GetEnemyWeapon.
                MonoSingleton<MMS>.Inst.PreLoadAsync((ushort)tmpSkill.skillPar[0], GetEnemyWeapon((ushort)tmpSkill.skillPar[0], (ushort)tmpSkill.skillPar[1]));
            }
        }
    }

    public static bool DashToFront(byte idx, byte targetIdx, Action<byte> endAction)
    {
        mCharBattleInfo[modelToInfoIdx(idx)].dashStand = (ushort)getDashStandIndex(targetIdx, idx);
        mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = targetIdx;
        // Targeting oneself uses dash stand 0 and the unshifted origin position.
        if (idx == targetIdx)
            mCharBattleInfo[modelToInfoIdx(idx)].dashStand = 0;

        Vector3 targetPos = mOriginPos[targetIdx];

        if (idx != targetIdx)
        {
            // Offsets push away from the target toward the attacker's side: with an offset x of
            // 1.5, an enemy target at x 4 gives 2.5, a player target gives 5.5; y is always added.
            if (targetIdx >= BattleConst.MAX_PEOPLE_NUM)
                targetPos.x -= BattleConst.DIST_BETWEEN_ENEMY[mCharBattleInfo[modelToInfoIdx(idx)].dashStand].x;
            else
                targetPos.x += BattleConst.DIST_BETWEEN_ENEMY[mCharBattleInfo[modelToInfoIdx(idx)].dashStand].x;

            targetPos.y += BattleConst.DIST_BETWEEN_ENEMY[mCharBattleInfo[modelToInfoIdx(idx)].dashStand].y;
        }

        // When the dash is refused, endAction still runs right away so the caller's sequence
        // continues, and false is returned.
        if (ChkDashable(idx, targetPos))
        {
            // Draw depth is the target's original depth plus the per-stand depth offset, matching
            // the chosen dash stand.
            mMecaCtrlDic[idx].SkillDashTo(endAction, targetPos, mOriginDepth[targetIdx] + BattleConst.PANEL_DEPTH_PLUS[mCharBattleInfo[modelToInfoIdx(idx)].dashStand]);
            return true;
        }
        else
        {
            endAction(idx);
            return false;
        }
    }

    public static bool DashToCenter(byte idx, Action<byte> endAction)
    {
        // Moves only when either axis is off the center by more than DIST_ERR_RANGE; the model
        // keeps its own original depth.
        if (Mathf.Abs(mCenterPos.x - mMecaCtrlDic[idx].Position.x) > BattleConst.DIST_ERR_RANGE || Mathf.Abs(mCenterPos.y - mMecaCtrlDic[idx].Position.y) > BattleConst.DIST_ERR_RANGE)
        {
            mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = BattleConst.STAND_IDX_CENTER;

            mMecaCtrlDic[idx].SkillDashTo(endAction, mCenterPos, mOriginDepth[idx]);
            return true;
        }
        else
        {
            endAction(idx);
            return false;
        }
    }
}

/// <summary> Battle log words. </summary>
public enum EGameWord
{
    BATTLE_LOG_3
}

public static class EGameWordExt
{
    public static string GetWord(this EGameWord word)
    {
        return word.ToString();
    }
}
