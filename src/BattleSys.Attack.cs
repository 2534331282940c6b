/*
 * Runs a battle attack from target choice to turn hand-off, for both sides; indices below
 * MAX_PEOPLE_NUM are the player's team and the rest are enemies. Attack checks the chosen skill,
 * spends its cost, queues the next chain segment and starts a dash or the animation. enemyAttack
 * instead picks a target with enemyGetLockTarget and goes one frame later through playEnemyAtk and
 * preProcessAttack. Both paths end in PlayAtk, whose animation calls OnAttackEnd; OnAttackEndFunc
 * then resets the target, sets cooldown or spends enemy act power, and starts turnControl. All
 * state lives in the static mCharBattleInfo (reached through modelToInfoIdx) and mMecaCtrlDic.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// å¯¦éš›ä¸ŠæŠ€èƒ½è™•çï¼ŒTurnControl çµ±ä¸€å°
public partial class BattleSys : MonoBehaviour
{
    // Set while an attack is shown as a fatal one; OnAttackEndFunc clears it.
    static bool isFatal;

    /// <summary>
    /// Sets up an enemy's attack as Attack does for the player's side (targets and flags) and
    /// returns where it dashes: EDashPos.Front, EDashPos.Center when the centre is free, else 0.
    /// </summary>
    static byte preProcessAttack(TSkill skillInfo, byte idx)
    {
        // Same order as Attack: the attacker's command info and first-hit flags are reset before
        // charSkillPreSet records this skill's targets.
        deleteFromAtkCmdInfo(idx);
        resetFirstHit(idx);
        // The returned lock index is discarded; the dash uses the enemyTargetIdx chosen earlier by
        // enemyGetLockTarget.
        charSkillPreSet(idx, (ushort)skillInfo.skillID, getMemberList(true).ToArray(), getMemberList(false).ToArray());

        // turnControl clears isOnAttack once this member has stopped playing and moving.
        mCharBattleInfo[modelToInfoIdx(idx)].isDefend = false;
        mCharBattleInfo[modelToInfoIdx(idx)].hasAttack = true;
        mCharBattleInfo[modelToInfoIdx(idx)].isOnAttack = true;

        // Example: dashPos Center with ChkDashCenter false returns 0, which playEnemyAtk treats as
        // no dash; dashPos Front returns 2.
        if ((byte)skillInfo.dashPos == (byte)EDashPos.Center && ChkDashCenter(idx) == false)
        {
            return 0;
        }
        return (byte)skillInfo.dashPos;
    }

    // é˜²ç¦¦
    public static void Defend(byte idx)
    {
        // isDefend stays set until Attack, enemyAttack or preProcessAttack clears it.
        mCharBattleInfo[modelToInfoIdx(idx)].isDefend = true;
        mMecaCtrlDic[idx].Play(ESkillAnimation.Defense);

        ShowBattleLog( idx + "è§¸ç™¼å«éš›åæ“Šå§¿æ…‹");

        UI_Battle.Inst.UIport_Switch_AttackCheck(true);

        mAtkLockCount = 0;

        // Enemies skip the sound, boss bar and player UI updates; both branches end by starting
        // defendCheckEndTurn.
        if (idx >= BattleConst.MAX_PEOPLE_NUM)
        {
            CoroutineManager.StartCoroutineEx(defendCheckEndTurn());
            return;
        }

        MonoSingleton<AudioSys>.Inst.PlaySound(1);
        setBossBar();
        UI_Battle.Inst.UIport_CharacterBoxStateSet(idx, 1); // é€²å…¥é˜²ç¦¦ç‹€æ…‹;
        // Redraws the bar with nowActPower unchanged, so defending spends no act power here.
        SetActBar(nowActPower);

        CoroutineManager.StartCoroutineEx(defendCheckEndTurn());
    }

    /// <summary>
    /// lockKind picks the targeting rule by range: 1–6 profession, 10–21 stand (12 gives
    /// standTarget(2)), 30–31 column (31 gives 1), 32–34 row (33 gives 1), 40–43 HP/SP extremes.
    /// Any other kind, including the 0 passed by Attack, leaves the list empty and falls back to a
    /// random pick.
    /// </summary>
    public static byte enemyGetLockTarget(byte lockKind, byte[] memberAry, byte myIdx)
    {
        byte target = (byte)BattleConst.STAND_IDX_NULL;
        List<ushort> idxAry = new List<ushort>();

        switch (lockKind)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                idxAry = professionTarget(lockKind, memberAry, true, myIdx, myIdx);
                break;

            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
                idxAry = standTarget((byte)(lockKind - 10), memberAry, true, myIdx, myIdx);
                break;

            case 30:
            case 31:
                idxAry = columnTarget(lockKind - 30, memberAry, true, myIdx, myIdx);
                break;

            case 32:
            case 33:
            case 34:
                idxAry = rowTarget(lockKind - 32, memberAry, true, myIdx, myIdx);
                break;

            case 40:
                idxAry = hpHighTarget(memberAry, true, myIdx, myIdx);
                break;

            case 41:
                idxAry = hpLowTarget(memberAry, true, myIdx, myIdx);
                break;

            case 42:
                idxAry = spHighTarget(memberAry, true, myIdx, myIdx);
                break;

            case 43:
                idxAry = spLowTarget(memberAry, true, myIdx, myIdx);
                break;

            default:
                break;
        }

        // æª¢æŸ¥ç¯„åœå…§æ²’æœ‰ç›®æ¨™
        if (idxAry.Count <= 0)
        {
            idxAry = randGetTarget(memberAry, 1, true, myIdx, myIdx);
        }

        // STAND_IDX_NULL is returned only when even the random pick finds nobody.
        if (idxAry.Count <= 0)
        {
            return target;
        }

        // Only the first listed index is used.
        target = (byte)idxAry[0];

        // For a target of 3–5 or 9–11, the member three lower is checked. Example: target 4 checks
        // 1; if 1 exists, is in memberAry, is a Healer and is not under ForbiddenHeal, the target
        // becomes 1.
        if (target / 3 == 1 || target / 3 == 3)
        {
            if (isCharExist((byte)(target - 3)) == true
                && Array.Exists(memberAry, delegate (byte ss) { return ss == target - 3; }) == true)
            {
                TBattleCharData atkInfo = getBattleCharData((byte)(target - 3));
                if ((byte)atkInfo.occuType == (byte)EOccupationType.Healer
                    && isSkillEffNow((byte)(target - 3), new ushort[] { (ushort)ESkillEffectType.ForbiddenHeal }) == false)
                {
                    target = (byte)(target - 3);
                }
            }
        }

        return target;
    }

    // æ•µäººæ”»æ“Š
    public static void enemyAttack(byte idx, byte lockKind)
    {
        mCharBattleInfo[modelToInfoIdx(idx)].isDefend = false;

        // Stored now and read by playEnemyAtk one frame later.
        mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx = enemyGetLockTarget(lockKind, getMemberList(false).ToArray(), idx);
        
        CoroutineManager.StartCoroutineEx(playEnemyAtk(idx));
    }

    static IEnumerator playEnemyAtk(byte idx)
    {
        yield return null;

        TSkill skillInfo = GFunction.GetSkillData((ushort)mCharBattleInfo[modelToInfoIdx(idx)].skill.skillID);

        // dashTargetIdx starts as the attacker itself; PlayAtk passes it to Play.
        mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = idx;

        byte dash = preProcessAttack(skillInfo, idx);

        // å…ˆè¨­å®šé—œæ–¼ èª¿æ•´ä½ç½®çš„ prop
        if (dash == (byte)EDashPos.Front)
        {
            // èˆ‡é¸çš„ç›®æ¨™  å·¦å³ä½ç½®å°èª¿
            DashToFront(idx, mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx, PlayAtk);
        }
        else if (dash == (byte)EDashPos.Center)
        {
            // PlayAtk is passed as the callback that runs after the dash.
            DashToCenter(idx, PlayAtk);
        }
        else
        {
            PlayAtk(idx);
        }
    }

    // å¯¦æ‰ è¦è¨­å®š
    public static void Attack(byte idx)
    {
        // consume carries the skillID and consumeVal; the cost is spent only after the checks
        // below pass.
        TSkillConsume consume = mCharBattleInfo[modelToInfoIdx(idx)].skill;

        // When the attacker cannot attack, the AI is marked done unless isCharCanFatal allows it;
        // a manually controlled member hears sound 4. Nothing is spent.
        if (isCharCanAtk(idx) == false)
        {
            if (isCharCanFatal(idx, true) == false)
            {
                mMecaCtrlDic[idx].modAI.setAIActDone = true;
            }

            if (mMecaCtrlDic[idx].modAI.isAiOn == false)
            {
                MonoSingleton<AudioSys>.Inst.PlaySound(4);
            }
            return;
        }

        deleteFromAtkCmdInfo(idx);
        resetFirstHit(idx);

        // å…ˆæ‹¿åˆ°è³‡æ–™è¡¨ä¸Šç´€éŒ„  ç­‰æ–½æ”¾æ™‚æ‰æœƒæ‰£æŠ€èƒ½æ¢
        TSkill skillInfo = GFunction.GetSkillData((ushort)consume.skillID);

        short lockIdx;

        // Enemies lock with kind 0, which falls back to a random target. The member lists go to
        // charSkillPreSet in the opposite order from the player's call.
        if (idx >= BattleConst.MAX_PEOPLE_NUM)
        {
            // æ•µæ–¹
            mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx = enemyGetLockTarget(0, getMemberList(false).ToArray(), idx); // ä¸»è¦å‚·å®³ç›®æ¨™
            lockIdx = charSkillPreSet(idx, (ushort)skillInfo.skillID, getMemberList(true).ToArray(), getMemberList(false).ToArray());
        }
        else
        {
            lockIdx = charSkillPreSet(idx, (ushort)skillInfo.skillID, getMemberList(false).ToArray(), getMemberList(true).ToArray());
        }

        // With no target, the attack stops before any flag is set or cost spent; the AI is marked
        // done only when isAnyInDistance is false.
        if (lockIdx == BattleConst.STAND_IDX_NULL)
        {
            if (isAnyInDistance(idx) == false)
            {
                mMecaCtrlDic[idx].modAI.setAIActDone = true;
            }

            if (mMecaCtrlDic[idx].modAI.isAiOn == false)
            {
                UI_Battle.Inst.UIport_TipLable_Ptrint(1, BattleConst.WORD_SHOW_TIME);
                MonoSingleton<AudioSys>.Inst.PlaySound(4);
            }
            return;
        }

        mCharBattleInfo[modelToInfoIdx(idx)].isDefend = false;
        mCharBattleInfo[modelToInfoIdx(idx)].hasAttack = true;
        mCharBattleInfo[modelToInfoIdx(idx)].hasSetCD = false;
        mCharBattleInfo[modelToInfoIdx(idx)].isOnAttack = true;

        UI_Battle.Inst.UIport_Switch_AttackCheck(true);
        setBossBar();

        mAtkLockCount = 0;

        // cdTime can grow by the cooldown and the dash time. Example: act time 1.2, cooldown 0.8
        // and dash 0.3 give 2.3.
        float cdTime = getAtkActTime(idx);

        if (idx >= BattleConst.MAX_PEOPLE_NUM)
        {
            // æ•µæ–¹
            SetEnemySkill(idx, (int)EnemyTeam[modelToTeamIdx(idx)].Skill_Now + getSpPlusAtk(idx, (ushort)consume.skillID));
            SetEnemyAct(enemyActPower - (byte)consume.consumeVal);
        }
        else
        {
            SetMyTeamSkill(idx, (int)BattleTeam[idx].Skill_Now + getSpPlusAtk(idx, (ushort)consume.skillID));
            SetActBar(nowActPower - (byte)consume.consumeVal);
        }

        // When the chain ends, the skill resets to segment 0. The cooldown is added, and hasSetCD
        // set, only above FLOAT_ERROR_RANGE.
        if (isNotNextAtk(idx) == true)
        {
            mCharBattleInfo[modelToInfoIdx(idx)].skill = getAtkID(idx, 0);

            if (idx < BattleConst.MAX_PEOPLE_NUM)
            {
                setMyTeamAtkBar(idx, (byte)AtkBarStatus.isChoosing, (byte)mCharBattleInfo[modelToInfoIdx(idx)].skill.consumeVal);
            }

            float atkCdTime = getAtkCdTime(idx);
            if (atkCdTime > BattleConst.FLOAT_ERROR_RANGE)
            {
                cdTime += atkCdTime;
                mCharBattleInfo[modelToInfoIdx(idx)].hasSetCD = true;
            }
        }
        else
        {
            // Otherwise the next segment is queued. Bar stages 0 and 1 are charging and choosing,
            // so segment n+1 shows as stage n+2. Example: CurAtkAniIdx 0 queues getAtkID(idx, 1)
            // and shows stage 2.
            mCharBattleInfo[modelToInfoIdx(idx)].skill = getAtkID(idx, mMecaCtrlDic[idx].CurAtkAniIdx + 1);

            if (idx < BattleConst.MAX_PEOPLE_NUM)
            {
                setMyTeamAtkBar(idx, mMecaCtrlDic[idx].CurAtkAniIdx + 2, (byte)mCharBattleInfo[modelToInfoIdx(idx)].skill.consumeVal);
            }
        }

        if (idx < BattleConst.MAX_PEOPLE_NUM)
        {
            checkAllMask();
        }

        bool isDash = false;

        // å…ˆè¨­å®šé—œæ–¼ èª¿æ•´ä½ç½®çš„ prop
        if ((byte)skillInfo.dashPos == (byte)EDashPos.Front)
        {
            // èˆ‡é¸çš„ç›®æ¨™  å·¦å³ä½ç½®å°èª¿
            isDash = DashToFront(idx, (byte)lockIdx, PlayAtk);
        }
        else if ((byte)skillInfo.dashPos == (byte)EDashPos.Center && ChkDashCenter(idx) == true)
        {
            // ä¸­å¤®
            isDash = DashToCenter(idx, PlayAtk);
        }
        else
        {
            PlayAtk(idx);
        }

        // The dash's predicted time counts only if a dash actually started.
        if (isDash == true)
        {
            cdTime += mMecaCtrlDic[idx].GetPredictTime(ESkillAnimation.Dash);
        }

        // Values at or below FLOAT_ERROR_RANGE are not written. The player UI gets flag 1 when a
        // cooldown was included.
        if (idx < BattleConst.MAX_PEOPLE_NUM)
        {
            if (cdTime > BattleConst.FLOAT_ERROR_RANGE)
            {
                UI_Battle.Inst.UIport_SetMemberCdTime(idx, cdTime, mCharBattleInfo[modelToInfoIdx(idx)].hasSetCD ? (byte)1 : (byte)0);
            }
        }
        else if (cdTime > BattleConst.FLOAT_ERROR_RANGE)
        {
            EnemyTeam[modelToTeamIdx(idx)].Attack_Cd_Now = cdTime;
        }
    }
    
    // æª¢æŸ¥ä¸¦ä½¿ç”¨è‡ªå‹•é–å®šæ–¹å¼è¨­å®šç›®æ¨™
    private static void checkAutoLock(byte idx, bool isCheckRange)
    {
        // Re-locks when the current target has a player-side index, does not exist, or is under
        // ForbiddenHeal; otherwise keeps it.
        if (mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx < BattleConst.MAX_PEOPLE_NUM)
        {
            autoLockEnemy(idx, isCheckRange);
        }
        else if (isCharExist(mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx) == false)
        {
            autoLockEnemy(idx, isCheckRange);
        }
        else if (isSkillEffNow(mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx, 
            new ushort[] { (ushort)ESkillEffectType.ForbiddenHeal }) == true)
        {
            autoLockEnemy(idx, isCheckRange);
        }
    }

    // å¯¦éš›æ‰“æ”»æ“Š
    public static void PlayAtk (byte idx)
    {
        // Returns without action if the attacker is missing or still playing, so a segment never
        // starts over a running one.
        if (isCharExist(idx) == false)
        {
            return;
        }

        if (mMecaCtrlDic[idx].IsPlaying())
        {
            return;
        }

        bool isFirstAtk = mMecaCtrlDic[idx].CurAtkAniIdx == 0; // æ˜¯å¦ç¬¬ä¸€æ®µæ”»æ“Š

        ESkillAnimation skillAniType = mMecaCtrlDic[idx].GetNextAtkType();

        // A 0 type means no segment is left. The attacker resets dashTargetIdx to itself and moves
        // back to mOriginPos/mOriginDepth, with OnAtkDashBack as the callback.
        if (skillAniType == 0)
        {
            // æ²’åœ¨ç§»å‹•   ç„¡ç§»å‹•
            mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = idx;
            mMecaCtrlDic[idx].SkillDashBack(OnAtkDashBack, mOriginPos[idx], mOriginDepth[idx]);
            return;
        }

        // The attack sound plays only on the first segment of a chain.
        if (isFirstAtk == true)
        {
            playAtkSound(idx);
        }

        // OnAttackEnd and idx are handed to Play as the end callback and its argument.
        mMecaCtrlDic[idx].Play(skillAniType, mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx, mCharBattleInfo[modelToInfoIdx(idx)].dashStand,
            mCharBattleInfo[modelToInfoIdx(idx)].skillEff.ToArray(), OnAttackEnd, idx, false, true);
    }


    /// <summary>
    /// çµæŸå¾Œä½ç§» æ”»æ“Šè€…
    /// </summary>
    /// <param name="idx"></param>
    private static void OnAttackEnd(byte idx)
    {
        CoroutineManager.StartCoroutineEx(OnAttackEndFunc(idx));
    }

    // å¾ŒçºŒå‹•ä½œ
    private static IEnumerator OnAttackEndFunc(byte idx)
    {
        // Clears the fatal display flag set for the attack now ending.
        isFatal = false;

        UI_Battle.Inst.UIport_AttackCharacterShow(idx, "");
        UI_Battle.Inst.UIport_Switch_SkillEffectCheck(false);

        mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx = BattleConst.STAND_IDX_NULL;
        
        // The player's bar goes back to charging with zero cost, and the full cooldown from
        // getAtkCdTime is stored.
        if (idx < BattleConst.MAX_PEOPLE_NUM)
        {
            // "è‡ªå·±"  çµæŸ å›åˆäº¤æ›
            setMyTeamAtkBar(idx, (byte)AtkBarStatus.isOnCharging, (byte)0);
            BattleTeam[idx].Attack_Cd_Now = getAtkCdTime(idx);
            mCharBattleInfo[modelToInfoIdx(idx)].hasSetCD = true;

            CoroutineManager.StartCoroutineEx(turnControl());
        }
        else
        {
            // æ•µæ–¹
            // The monsters' AIs (modes 0 and 1) attack through enemyAttack, which spends nothing
            // beforehand; the other modes attack through Attack, which has spent the cost already.
            if (mMecaCtrlDic[idx].modAI.aiMode == 1 || mMecaCtrlDic[idx].modAI.aiMode == 0)
                SetEnemyAct(enemyActPower - (byte)mCharBattleInfo[modelToInfoIdx(idx)].skill.consumeVal);
            CoroutineManager.StartCoroutineEx(turnControl());
        }

        // Sound 4 plays for both sides after turnControl is started.
        MonoSingleton<AudioSys>.Inst.PlaySound(4);

        yield break;
    }

    /// <summary>
    /// The turn control after an attack: each member whose attack has ended (no longer playing or
    /// moving) leaves it, which the chains (mProcAtkCMD, the counter attacks) and a target's fall
    /// wait for; outside a chain it goes back or waits for its next attack (chkNeedEnemyAct).
    /// Then the round's end is checked.
    /// </summary>
    private static IEnumerator turnControl()
    {
        // A member still playing or moving keeps isOnAttack and is released on a later call.
        for (byte i = 0; i < BattleConst.ENEMY_MAX_PEOPLE; i++)
        {
            if (isCharExist(i) == false || mCharBattleInfo[modelToInfoIdx(i)].isOnAttack == false
                || mMecaCtrlDic[i].IsPlaying() || mMecaCtrlDic[i].IsOnMove)
            {
                continue;
            }
            mCharBattleInfo[modelToInfoIdx(i)].isOnAttack = false;
            // chkNeedEnemyAct starts only when the member is not in a three-hit chain.
            if (mCharBattleInfo[modelToInfoIdx(i)].isOnThreeAtk == false)
            {
                CoroutineManager.StartCoroutineEx(chkNeedEnemyAct(i));
            }
        }
        // The turn-end check is awaited after the loop, whether or not any member was released.
        yield return CoCheckTurnEnd();
    }

    // æ¯æ®µçµæŸå¾Œçµ±ä¸€åš çš„è¡Œå‹•
    private static IEnumerator OnAtkEndReset(byte idx)
    {
        // Clears only the attacker's own first-hit flag at its own index, then waits one frame.
        mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx = BattleConst.STAND_IDX_NULL;
        mCharBattleInfo[modelToInfoIdx(idx)].isFirstHit[idx] = false;

        yield return null;
    }


    // çµæŸæ”»æ“Šè¨ˆç®—å„è‡ªè² è²¬ --------------------------------------------
    
    // é‡ç½® ç¬¬ä¸€æ“Šæ—…é¦–æ“Š
    public static void resetFirstHit(byte idx)
    {
        // Clears column idx in every entry's isFirstHit array, so each entry's array must be long
        // enough for idx.
        for (int i = 0; i < mCharBattleInfo.Length; i++)
        {
            mCharBattleInfo[i].isFirstHit[idx] = false;
        }
    }
 
    // I/O æŠ€èƒ½è¡Œå‹•

    // user é å…ˆåˆæ­¥åˆ¤å®š åŠ å…¥ skillID
    private static byte skillPreSetOne(byte idx, int skillID,  List<ushort> target)
    {        
        // Each target goes both into command info and into a new TSkillEffInfo. The item user
        // (STAND_IDX_ITEM) has no mCharBattleInfo entry, so its info is not stored.
        TSkillEffInfo info = new TSkillEffInfo(true);
        info.skillID = skillID;

        for (int i = 0; i < target.Count; i++)
        {
            insertToAtkCmdInfo(idx, (byte)target[i], skillID);
            info.target.Add((byte)target[i]);
        }

        if (idx != BattleConst.STAND_IDX_ITEM)
        {
            mCharBattleInfo[modelToInfoIdx(idx)].skillEff.Add(info);
        }

        // The returned lock is the return value. Example: no targets gives STAND_IDX_NULL, [7]
        // gives 7, and [6,7,8] gives STAND_IDX_CENTER. An empty info is still appended.
        if (target.Count <= 0)
        {
            return (byte)BattleConst.STAND_IDX_NULL;
        }

        if (target.Count == 1)
        {
            return (byte)target[0];
        }
        else
        {
            return (byte)BattleConst.STAND_IDX_CENTER;
        }
    }
}

/// <summary> TSkill.dashPos: where the attacker moves before the attack. </summary>
public enum EDashPos : byte
{
    /// <summary>
    /// Compared as bytes against TSkill.dashPos. The 0 returned by preProcessAttack matches neither
    /// value.
    /// </summary>
    Front = 2,
    Center = 3
}

/// <summary> The stage shown on a member's attack bar (see setMyTeamAtkBar). </summary>
public enum AtkBarStatus : byte
{
    /// <summary>
    /// Attack's chain segments use stages from 2 upward.
    /// </summary>
    isOnCharging = 0,
    isChoosing = 1
}

/// <summary> Skill-effect IDs tested by name. </summary>
public enum ESkillEffectType : ushort
{
    /// <summary>
    /// Tested in enemyGetLockTarget and checkAutoLock through isSkillEffNow.
    /// </summary>
    ForbiddenHeal = 58
}

/// <summary> TBattleCharData.occuType values that the battle code tests by name. </summary>
public static class EOccupationType
{
    public const byte Healer = 3;
    public const byte Guard = 5;
}
