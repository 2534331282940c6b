/*
 * Applies one battle item from the item bag. itemUse expands the item into one or more entries
 * with getItemList and picks targets for each entry from the ally or enemy slot arrays according
 * to its effSubject. It then hands each target list to itemBuff, itemDamage, itemHeal and
 * itemOther, which forward to BattleHit and update HP bars, damage numbers, and hit, down or
 * revive states. Random picks are cached per subject for one itemUse call, so entries that share a
 * subject hit the same characters. The visual effect then plays once per distinct target, followed
 * by the item's sound; EItemSubject's numeric order decides which side an entry counts as.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class BattleSys : MonoBehaviour
{
    /// <summary> 아이템 사용 처리 </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static void itemUse(byte itemIdx, byte target, byte[] myTeamMember, byte[] enemyMember)
    {
        // The bag slot's item sets the visual effect and sound for the whole use. itemData is
        // reassigned to each entry in the loop below, so these two values are captured first and
        // later entries never change them.
        TItem itemData = GFunction.GetItemData((ushort)mBattleItemBag[itemIdx].ItemId);
        string skillEff = itemData.effectID;
        ushort effSound = itemData.effectSound;

        // itemID holds the entries to apply: either the item itself or the ids listed in its
        // skillPar (see getItemList).
        List<ushort> itemID = getItemList((ushort)itemData.itemID);
        // Caches random picks by subject code for this call only, so entries with the same random
        // subject reuse one pick instead of rolling again; e.g. two 적랜덤2 entries both land on the
        // same two enemies.
        Dictionary<byte, List<ushort>> mTargetList = new Dictionary<byte, List<ushort>>();
        // Collects every distinct target across all entries, so each character gets the effect
        // once even when several entries hit it.
        List<byte> effTarget = new List<byte>();
        // Once any entry sets this flag, it stays set, and the whole item plays through the UI
        // path below even if other entries would not set it.
        bool playAnimation = false;

        for (int idx = 0; idx < itemID.Count; idx++)
        {
            itemData = GFunction.GetItemData(itemID[idx]);
            // Starts empty, so subject codes the switch does not list (such as 0 or the gaps
            // between ranges) reach the handlers with no targets and affect nobody.
            List<ushort> destTarget = new List<ushort>();

            switch ((EItemSubject)(byte)itemData.effSubject)
            {
                // In the random cases the number in the subject name is the count requested, and
                // the last randGetTarget argument is false for the ally side and true for the
                // enemy side.
                case EItemSubject.아군랜덤1:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetTarget(myTeamMember, 1, false));
                    }
                    // The cached list is copied, so each entry gets its own list instead of the
                    // cache entry itself.
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.아군랜덤2:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetTarget(myTeamMember, 2, false));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.아군랜덤3:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetTarget(myTeamMember, 3, false));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.아군랜덤4:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetTarget(myTeamMember, 4, false));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.아군랜덤5:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetTarget(myTeamMember, 5, false));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                // Whole-team subjects keep only slots for which isCharExist holds, in myTeamMember
                // order.
                case EItemSubject.아군전체:
                    for (int i = 0; i < myTeamMember.Length; i++)
                    {
                        if (!isCharExist(myTeamMember[i]))
                            continue;

                        destTarget.Add((ushort)myTeamMember[i]);
                    }
                    break;
                // Column and row subjects use target only as the reference position: every
                // existing ally that isSameColumn or isSameRow matches against target is added.
                case EItemSubject.아군세로:
                    playAnimation = true;
                    for (int i = 0; i < myTeamMember.Length; i++)
                    {
                        if (!isCharExist(myTeamMember[i]))
                            continue;

                        if (isSameColumn(target, myTeamMember[i]))
                        {
                            destTarget.Add((ushort)myTeamMember[i]);
                        }
                    }
                    break;
                case EItemSubject.아군가로:
                    playAnimation = true;
                    for (int i = 0; i < myTeamMember.Length; i++)
                    {
                        if (!isCharExist(myTeamMember[i]))
                            continue;

                        if (isSameRow(target, myTeamMember[i]))
                        {
                            destTarget.Add((ushort)myTeamMember[i]);
                        }
                    }
                    break;
                // Single subjects take target as given, with no isCharExist or isCharDead check.
                case EItemSubject.아군단일:
                    playAnimation = true;
                    destTarget.Add((ushort)target);
                    break;
                // HP extremes are recomputed for each entry rather than cached, so they are judged
                // after the earlier entries of the same item have been applied.
                case EItemSubject.아군HP최저:
                    destTarget = hpLowTarget(myTeamMember, false);
                    break;
                case EItemSubject.아군HP최고:
                    destTarget = hpHighTarget(myTeamMember, false);
                    break;
                // Fallen-ally random subjects draw from randGetDead, which takes no side flag, and
                // are cached under their own codes like the living random subjects.
                case EItemSubject.아군사망랜덤1:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetDead(myTeamMember, 1));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.아군사망랜덤2:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetDead(myTeamMember, 2));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.아군사망랜덤3:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetDead(myTeamMember, 3));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.아군사망랜덤4:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetDead(myTeamMember, 4));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.아군사망랜덤5:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetDead(myTeamMember, 5));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                // The fallen-ally whole, column and row subjects filter by isCharDead where the
                // living ones use isCharExist.
                case EItemSubject.아군사망전체:
                    for (int i = 0; i < myTeamMember.Length; i++)
                    {
                        if (!isCharDead(myTeamMember[i]))
                            continue;

                        destTarget.Add((ushort)myTeamMember[i]);
                    }
                    break;
                case EItemSubject.아군사망세로:
                    playAnimation = true;
                    for (int i = 0; i < myTeamMember.Length; i++)
                    {
                        if (!isCharDead(myTeamMember[i]))
                            continue;

                        if (isSameColumn(target, myTeamMember[i]))
                        {
                            destTarget.Add((ushort)myTeamMember[i]);
                        }
                    }
                    break;
                case EItemSubject.아군사망가로:
                    playAnimation = true;
                    for (int i = 0; i < myTeamMember.Length; i++)
                    {
                        if (!isCharDead(myTeamMember[i]))
                            continue;

                        if (isSameRow(target, myTeamMember[i]))
                        {
                            destTarget.Add((ushort)myTeamMember[i]);
                        }
                    }
                    break;
                case EItemSubject.아군사망단일:
                    playAnimation = true;
                    destTarget.Add((ushort)target);
                    break;
                case EItemSubject.적랜덤1:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetTarget(enemyMember, 1, true));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.적랜덤2:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetTarget(enemyMember, 2, true));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.적랜덤3:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetTarget(enemyMember, 3, true));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.적랜덤4:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetTarget(enemyMember, 4, true));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.적랜덤5:
                    if (!mTargetList.ContainsKey((byte)itemData.effSubject))
                    {
                        mTargetList.Add((byte)itemData.effSubject, randGetTarget(enemyMember, 5, true));
                    }
                    destTarget = new List<ushort>(mTargetList[(byte)itemData.effSubject]);
                    break;
                case EItemSubject.적전체:
                    for (int i = 0; i < enemyMember.Length; i++)
                    {
                        if (!isCharExist(enemyMember[i]))
                            continue;

                        destTarget.Add((ushort)enemyMember[i]);
                    }
                    break;
                // Enemy column, row and single subjects never set playAnimation, so they use the
                // per-character effect path unless an ally entry in the same item set it.
                case EItemSubject.적세로:
                    for (int i = 0; i < enemyMember.Length; i++)
                    {
                        if (!isCharExist(enemyMember[i]))
                            continue;

                        if (isSameColumn(target, enemyMember[i]))
                        {
                            destTarget.Add((ushort)enemyMember[i]);
                        }
                    }
                    break;
                case EItemSubject.적가로:
                    for (int i = 0; i < enemyMember.Length; i++)
                    {
                        if (!isCharExist(enemyMember[i]))
                            continue;

                        if (isSameRow(target, enemyMember[i]))
                        {
                            destTarget.Add((ushort)enemyMember[i]);
                        }
                    }
                    break;
                case EItemSubject.적단일:
                    destTarget.Add((ushort)target);
                    break;
                case EItemSubject.적HP최저:
                    destTarget = hpLowTarget(enemyMember, false);
                    break;
                case EItemSubject.적HP최고:
                    destTarget = hpHighTarget(enemyMember, false);
                    break;
                default:
                    break;
            }

            // These are four separate ifs rather than an else chain, so an effect id that matches
            // several of them applies each, in the order buff, damage, heal, other. The side flag
            // is true for any subject code of 70 or above, which covers every enemy subject.
            if (isBuffSkill((ushort)itemData.skillEffID))
            {
                itemBuff(itemID[idx], (byte)itemData.effSubject >= (byte)EItemSubject.적랜덤1, destTarget);
            }
            if (isAtkSkill((ushort)itemData.skillEffID))
            {
                itemDamage(itemID[idx], (byte)itemData.effSubject >= (byte)EItemSubject.적랜덤1, destTarget);
            }
            if (isHealSkill((ushort)itemData.skillEffID))
            {
                itemHeal(itemID[idx], (byte)itemData.effSubject >= (byte)EItemSubject.적랜덤1, destTarget);
            }
            if (isOtherSkill((ushort)itemData.skillEffID))
            {
                itemOther(itemID[idx], (byte)itemData.effSubject >= (byte)EItemSubject.적랜덤1, destTarget);
            }

            // Ids are narrowed to byte here and in the effect loops, so they are expected to fit
            // in 0-255.
            for (int i = 0; i < destTarget.Count; i++)
            {
                if (!effTarget.Contains((byte)destTarget[i]))
                    effTarget.Add((byte)destTarget[i]);
            }
        }

        if (playAnimation)
        {
            // The UI path refreshes the item data display once, then plays skillEff on each target
            // at a fixed offset of 75 units down.
            MonoSingleton<UI_Battle>.Inst.UIport_UseItemDataUpdate();
            for (int i = 0; i < effTarget.Count; i++)
            {
                MonoSingleton<UI_Battle>.Inst.UIport_UseItemEffectPlay(effTarget[i], skillEff, new Vector3(0f, -75f, 0f));
            }
        }
        else
        {
            // Otherwise the effect is attached to each target's HitTransform, so mMecaCtrlDic
            // needs an entry for every target. The flag passed is true for ids below
            // MAX_PEOPLE_NUM.
            for (int j = 0; j < effTarget.Count; j++)
            {
                EffectManager.PlayEft(skillEff, mMecaCtrlDic[(ObscuredByte)effTarget[j]].HitTransform, Vector3.zero, effTarget[j] < (byte)BattleConst.MAX_PEOPLE_NUM, 0);
            }
        }

        // An effectSound of 0 means no sound. The sound still plays when no targets were found.
        if (effSound > 0)
        {
            MonoSingleton<AudioSys>.Inst.PlaySound((int)effSound);
        }
    }

    /// <summary> 아이템 데미지 </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static void itemDamage(ushort itemID, bool isEnemy, List<ushort> target)
    {
        // Enemy ids map to EnemyTeam through modelToTeamIdx. Ally ids below MAX_PEOPLE_NUM index
        // BattleTeam directly, and higher ally ids index SupTeam after MAX_PEOPLE_NUM is
        // subtracted; e.g. with a MAX_PEOPLE_NUM of 5, id 7 reads SupTeam[2].
        for (int i = 0; i < target.Count; i++)
        {
            // This runs once per target. STAND_IDX_ITEM marks the item itself as the attacker
            // rather than a character. The last argument is false only for an ally's support
            // member (ids from MAX_PEOPLE_NUM on the ally side); enemies stand on the stage.
            TDamageInfo dmg = BattleHit.damageFunc(itemID, (byte)BattleConst.STAND_IDX_ITEM, (byte)target[i], false, isEnemy || target[i] < (byte)BattleConst.MAX_PEOPLE_NUM);
            // The down check reads Hp_Now after SetEnemyHPBar has run, so it sees whatever value
            // Hp_Now holds at that point; a target at exactly 0 counts as down.
            if (isEnemy)
            {
                MonoSingleton<UI_Battle>.Inst.UIport_DamageNumber_Control((byte)target[i], dmg.hitColor, dmg.damage, 0);
                SetEnemyHPBar((byte)target[i], (int)EnemyTeam[modelToTeamIdx((byte)target[i])].Hp_Now - dmg.damage);
                mMecaCtrlDic[(byte)target[i]].Play(ESkillAnimation.Hit);
                if ((int)EnemyTeam[modelToTeamIdx((byte)target[i])].Hp_Now <= 0)
                {
                    // The loop does not wait for these coroutines, so every target in the list
                    // starts its hit or down handling in the same frame.
                    CoroutineManager.StartCoroutineEx(BattleHit.onDown((byte)target[i]), false);
                }
                else
                {
                    CoroutineManager.StartCoroutineEx(BattleHit.onHitCheck((byte)target[i]), false);
                }
                continue;
            }

            // Ally stage members go through the same sequence as enemies, but index BattleTeam
            // directly by id.
            if (target[i] < (byte)BattleConst.MAX_PEOPLE_NUM)
            {
                MonoSingleton<UI_Battle>.Inst.UIport_DamageNumber_Control((byte)target[i], dmg.hitColor, dmg.damage, 0);
                SetMyTeamHPBar((byte)target[i], (int)BattleTeam[target[i]].Hp_Now - dmg.damage);
                mMecaCtrlDic[(byte)target[i]].Play(ESkillAnimation.Hit);
                if ((int)BattleTeam[target[i]].Hp_Now <= 0)
                {
                    CoroutineManager.StartCoroutineEx(BattleHit.onDown((byte)target[i]), false);
                }
                else
                {
                    CoroutineManager.StartCoroutineEx(BattleHit.onHitCheck((byte)target[i]), false);
                }
                continue;
            }

            // Support members only get an HP bar update, with no damage number, hit animation or
            // down check.
            SetSupHPBar((byte)target[i], (int)SupTeam[target[i] - (byte)BattleConst.MAX_PEOPLE_NUM].Hp_Now - dmg.damage);
        }
    }

    /// <summary> 아이템 힐 </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static void itemHeal(ushort itemID, bool isEnemy, List<ushort> target)
    {
        for (int i = 0; i < target.Count; i++)
        {
            // Unlike itemDamage, the last healFunc argument only tells whether the id is below
            // MAX_PEOPLE_NUM, whatever the side.
            int val = BattleHit.healFunc(itemID, (byte)BattleConst.STAND_IDX_ITEM, (byte)target[i], false, (target[i] < (byte)BattleConst.MAX_PEOPLE_NUM));
            if (isEnemy)
            {
                // Enemy heals show a number with color argument 2; ally heals show none.
                MonoSingleton<UI_Battle>.Inst.UIport_DamageNumber_Control((byte)target[i], 2, val, 0);
                // Both branches set the bar to Hp_Now plus the heal. A target at or below zero is
                // then passed to setCharReborn; e.g. with Hp_Now 0 and val 120, the bar is set to
                // 120 before the revive call.
                if ((int)EnemyTeam[modelToTeamIdx((byte)target[i])].Hp_Now <= 0)
                {
                    SetEnemyHPBar((byte)target[i], (int)EnemyTeam[modelToTeamIdx((byte)target[i])].Hp_Now + val);
                    setCharReborn((byte)target[i]);
                }
                else
                {
                    SetEnemyHPBar((byte)target[i], (int)EnemyTeam[modelToTeamIdx((byte)target[i])].Hp_Now + val);
                }
                continue;
            }

            if (target[i] < (byte)BattleConst.MAX_PEOPLE_NUM)
            {

                // A downed ally is revived after its bar is set, in the same order as for enemies.
                if ((int)BattleTeam[target[i]].Hp_Now <= 0)
                {
                    SetMyTeamHPBar((byte)target[i], (int)BattleTeam[target[i]].Hp_Now + val);
                    setCharReborn((byte)target[i]);
                }
                else
                {
                    SetMyTeamHPBar((byte)target[i], (int)BattleTeam[target[i]].Hp_Now + val);
                }
                continue;
            }

            // Support members only get the bar update and are never revived here.
            SetSupHPBar((byte)target[i], (int)SupTeam[target[i] - (byte)BattleConst.MAX_PEOPLE_NUM].Hp_Now + val);
        }
    }

    /// <summary> 아이템 버프 </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static void itemBuff(ushort itemID, bool isEnemy, List<ushort> target)
    {
        // The fourth argument is true for every enemy target. On the ally side it is true only for
        // ids below MAX_PEOPLE_NUM. The last argument is always 0.
        for (int i = 0; i < target.Count; i++)
        {
            BattleHit.onBuff(itemID, (byte)BattleConst.STAND_IDX_ITEM, (byte)target[i], isEnemy ? true : target[i] < (byte)BattleConst.MAX_PEOPLE_NUM, (ushort)0);
        }
    }

    /// <summary> 아이템 기타 효과 </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static void itemOther(ushort itemID, bool isEnemy, List<ushort> target)
    {
        // Uses the same side and stage rule as itemBuff, but forwards to onOther.
        for (int i = 0; i < target.Count; i++)
        {
            BattleHit.onOther(itemID, (byte)BattleConst.STAND_IDX_ITEM, (byte)target[i], isEnemy ? true : target[i] < (byte)BattleConst.MAX_PEOPLE_NUM, 0);
        }
    }

    /// <summary> 아이템 목록 </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static List<ushort> getItemList(ushort itemID)
    {
        List<ushort> items = new List<ushort>();
        TItem itemData = GFunction.GetItemData(itemID);

        // When skillEffID is 254, skillPar is read as a list of item ids that ends at the first
        // zero; e.g. {12, 15, 0, 9} yields [12, 15], and 9 is ignored. Listed ids are not expanded
        // further. A list that starts with 0 yields no entries, so itemUse applies nothing but
        // still plays the sound.
        if (itemData.skillEffID == 254)
        {
            for (int i = 0; i < itemData.skillPar.Length; i++)
            {
                if (itemData.skillPar[i] == 0)
                    break;

                items.Add((ushort)itemData.skillPar[i]);
            }
        }
        else
        {
            // Any other item is applied as a single entry of its own.
            items.Add(itemID);
        }
        return items;
    }
}

/// <summary>
/// An item's effect subject (TItem.effSubject): allies 1-11, fallen allies 40-48, enemies 70-80,
/// so every enemy subject is at least 적랜덤1.
/// </summary>
public enum EItemSubject : byte
{
    /// <summary>
    /// The number at the end of each random subject name is the count that itemUse passes to
    /// randGetTarget or randGetDead.
    /// </summary>
    아군랜덤1 = 1,
    아군랜덤2,
    아군랜덤3,
    아군랜덤4,
    아군랜덤5,
    아군전체,
    아군세로,
    아군가로,
    아군단일,
    아군HP최저,
    아군HP최고,
    /// <summary>
    /// Fallen-ally codes start at 40 and have no HP-lowest or HP-highest variants.
    /// </summary>
    아군사망랜덤1 = 40,
    아군사망랜덤2,
    아군사망랜덤3,
    아군사망랜덤4,
    아군사망랜덤5,
    아군사망전체,
    아군사망세로,
    아군사망가로,
    아군사망단일,
    /// <summary>
    /// itemUse treats every code from 70 up as an enemy subject, so enemy codes must stay at or
    /// above this value and ally codes below it.
    /// </summary>
    적랜덤1 = 70,
    적랜덤2,
    적랜덤3,
    적랜덤4,
    적랜덤5,
    적전체,
    적세로,
    적가로,
    적단일,
    적HP최저,
    적HP최고
}
