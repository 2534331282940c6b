/*
 * Decides which battle slots a bag item may target, whether an item can be used now, and spends
 * it. getItemTarget and isItemCanUse read the item's effSubject from the first ID returned by
 * getItemList and pass that ID list to getItemTargetIdx, which scans the hero, support or enemy
 * slots. useItem checks the battle state, the item count and the action power, then uses
 * checkItemTarget to validate the chosen state and target. Only after all checks pass does it
 * decrement the bag entry, lower the action bar and call itemUse. All of these methods read the
 * shared static mBattleItemBag, BattleTeam, SupTeam and EnemyTeam.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using System.Runtime.CompilerServices;

/**
 * 战斗系统
 */
public partial class BattleSys : MonoBehaviour
{
    #region 设置当前使用道具的目标

    /// <summary>
    /// 根据道具ID获取 作用目标的下标数组
    /// </summary>
    /// <param name="itemIDList">道具ID</param>
    /// <param name="isEnemy">是否为敌方</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static List<byte> getItemTargetIdx(List<ushort> itemIDList, bool isCheckSup, bool isEnemy, bool isDead)
    {
        // Hero slots run from 0 to MAX_PEOPLE_NUM-1 and enemy slots from MAX_PEOPLE_NUM to
        // ENEMY_MAX_PEOPLE-1, so isEnemy picks one half-open range for the scan.
        byte character_begin = (byte)(isEnemy ? BattleConst.MAX_PEOPLE_NUM : 0);
        byte character_end = (byte)(isEnemy ? BattleConst.ENEMY_MAX_PEOPLE : BattleConst.MAX_PEOPLE_NUM);

        // This one list collects results across every item in itemIDList, so a slot added for an
        // earlier item is not tested again for later ones.
        List<byte> tIDXList = new List<byte>();

        for (byte index = 0; index < itemIDList.Count; index++)
        {
            // The item's skillEffID picks the branch below: heal skills, the value 73, or the
            // plain existence test. A non-empty buff list takes precedence over all of these.
            ushort subject = (ushort)GFunction.GetItemData(itemIDList[index]).skillEffID;
            List<ushort> bufcheckid = getBufCheckID(itemIDList[index]);

            for (byte i = character_begin; i < character_end; ++i)
            {
                // This checks only the hero or enemy slot i. Support entries are checked
                // separately where the buff branch adds them.
                if (tIDXList.Contains(i))
                {
                    continue;
                }
                // In buff mode, a slot qualifies when its BuffState holds any of the listed buff
                // IDs, and it must also pass the alive or dead test chosen by isDead.
                if (bufcheckid.Count > 0)
                {
                    for (byte j = 0; j < bufcheckid.Count; j++)
                    {
                        if (!tIDXList.Contains(i))
                        {
                            if ((!isDead && isCharExist(i)) || (isDead && isCharDead(i)))
                            {
                                if (BattleTeam[i].BuffState.Exists(t => t.buffID == bufcheckid[j]))
                                {
                                    tIDXList.Add(i);
                                }
                            }
                        }
                        // Support members are scanned only on the player side and only when
                        // isCheckSup is set. Support slot i is reported as i + MAX_PEOPLE_NUM, so
                        // support slot 2 appears as MAX_PEOPLE_NUM + 2.
                        if (!isEnemy)
                        {
                            if (isCheckSup && i < SupTeam.Length && !tIDXList.Contains((byte)(i + BattleConst.MAX_PEOPLE_NUM)))
                            {
                                if ((!isDead && isSupExist(i)) || (isDead && isSupDead(i)))
                                {
                                    if (SupTeam[i].BuffState.Exists(t => t.buffID == bufcheckid[j]))
                                    {
                                        tIDXList.Add((byte)(i + BattleConst.MAX_PEOPLE_NUM));
                                    }
                                }
                            }

                        }
                    }
                }
                else if (isHealSkill(subject))
                {
                    //回复英雄道具
                    if ((!isDead && isCharExist(i)) || (isDead && isCharDead(i)))
                    {
                        // An enemy slot number is turned into an EnemyTeam index through
                        // modelToTeamIdx, while hero slots index BattleTeam directly.
                        if (isEnemy)
                        {
                            // A heal target is added only while current HP is below getCharMaxHp,
                            // so a full-health unit is left out.
                            if (EnemyTeam[modelToTeamIdx(i)].Hp_Now < getCharMaxHp(i))
                            {
                                tIDXList.Add(i);
                            }
                        }
                        else
                        {
                            if (BattleTeam[i].Hp_Now < getCharMaxHp(i))
                            {
                                tIDXList.Add(i);
                            }
                        }
                    }
                    if (!isEnemy)
                    {
                        if (isCheckSup && i < SupTeam.Length)
                        {
                            if ((!isDead && isSupExist(i)) || (isDead && isSupDead(i)))
                            {
                                // Support members compare against their own Hp_Max rather than
                                // getCharMaxHp.
                                if (SupTeam[i].Hp_Now < SupTeam[i].Hp_Max)
                                {
                                    tIDXList.Add((byte)(i + BattleConst.MAX_PEOPLE_NUM));
                                }
                            }
                        }
                    }
                }
                else if (subject == 73)
                {
                    //充怒道具
                    if ((!isDead && isCharExist(i)) || (isDead && isCharDead(i)))
                    {
                        if (isEnemy)
                        {
                            byte modelIdx = modelToTeamIdx(i);

                            // A unit is added only while Skill_Now is below Skill_Max, so a full
                            // gauge excludes it.
                            if (EnemyTeam[modelIdx].Skill_Now < EnemyTeam[modelIdx].Skill_Max)
                            {
                                tIDXList.Add(i);
                            }
                        }
                        else
                        {
                            if (BattleTeam[i].Skill_Now < BattleTeam[i].Skill_Max)
                            {
                                tIDXList.Add(i);
                            }
                        }
                    }
                    if (!isEnemy)
                    {
                        if (isCheckSup && i < SupTeam.Length)
                        {
                            if ((!isDead && isSupExist(i)) || (isDead && isSupDead(i)))
                            {
                                if (SupTeam[i].Skill_Now < SupTeam[i].Skill_Max)
                                {
                                    tIDXList.Add((byte)(i + BattleConst.MAX_PEOPLE_NUM));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For every other effect, being present (or dead, when isDead is set) is
                    // enough to qualify.
                    if ((!isDead && isCharExist(i)) || (isDead && isCharDead(i)))
                    {
                        tIDXList.Add(i);
                    }
                    if (!isEnemy)
                    {
                        if (isCheckSup && i < SupTeam.Length)
                        {
                            if ((!isDead && isSupExist(i)) || (isDead && isSupDead(i)))
                            {
                                tIDXList.Add((byte)(i + BattleConst.MAX_PEOPLE_NUM));
                            }
                        }
                    }
                }
            }
        }
        return tIDXList;
    }

    /// <summary>
    /// 根据道具下标，获取道具作用的范围
    /// </summary>
    /// <param name="itemIdx">道具在战斗背包里的下标</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TItemTarget getItemTarget(byte itemIdx)
    {
        // The effect type is read from the first ID of the list that getItemList builds for the
        // bag entry. The full list is still passed on for the target scan.
        List<ushort> itemID_List = getItemList((ushort)mBattleItemBag[itemIdx].ItemId);

        byte effsubject = GFunction.GetItemData(itemID_List[0]).effSubject;

        TItemTarget itemTarget = new TItemTarget(true);

        // The values 1 and 2 are set only for the effSubject groups below. Any other effSubject
        // keeps state 0 and leaves targetIdx as the constructor set it.
        itemTarget.state = 0; //交互状态 0 目标效果 1 自己选目标 2 全体

        if (effsubject == 7 || effsubject == 8 || effsubject == 9)
        {
            itemTarget.state = 1;
            // Candidates are computed only while the bag still holds the item, so an empty entry
            // keeps the default targetIdx.
            if (mBattleItemBag[itemIdx].ItemCount > 0)
            {
                // Subject 9 also offers support members as candidates. The group 46 to 48 below
                // scans dead units instead, and 48 adds support members.
                itemTarget.targetIdx = getItemTargetIdx(itemID_List, effsubject == 9, false, false);
            }
        }
        if (effsubject == 46 || effsubject == 47 || effsubject == 48)
        {
            itemTarget.state = 1;
            if (mBattleItemBag[itemIdx].ItemCount > 0)
            {
                itemTarget.targetIdx = getItemTargetIdx(itemID_List, effsubject == 48, false, true);
            }
        }
        if (effsubject == 76 || effsubject == 77 || effsubject == 78)
        {
            itemTarget.state = 2;
            if (mBattleItemBag[itemIdx].ItemCount > 0)
            {
                // The group 76 to 78 scans the enemy range with no support check.
                itemTarget.targetIdx = getItemTargetIdx(itemID_List, false, true, false);
            }
        }
        return itemTarget;
    }


    /// <summary>
    /// 判断道具是否能够使用
    /// 对于敌方的目标、自方的随机目标，游戏罗辑只生成一个可用的目标对象
    /// </summary>
    /// <param name="itemIdx">道具下标</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool isItemCanUse(byte itemIdx)
    {
        if (mBattleItemBag[itemIdx].ItemCount <= 0)
        {
            return false;
        }

        List<ushort> itemID_List = getItemList((ushort)mBattleItemBag[itemIdx].ItemId);

        byte effsubject = GFunction.GetItemData(itemID_List[0]).effSubject;

        // The effSubject ranges here are wider than the ones getItemTarget handles. For example, 1
        // to 6 and 40 to 45 are accepted here but get state 0 there.
        if (effsubject >= 1 && effsubject <= 9)
        {
            return getItemTargetIdx(itemID_List, effsubject == 9, false, false).Count > 0;
        }
        if (effsubject == 10)
        {
            // For subjects 10 and 11 the game picks one hero itself, the lowest or highest HP
            // member, and the item is usable only if that member's slot is among the candidates.
            List<ushort> tone_List = hpLowTarget(getMemberList(false).ToArray(), false);

            if (tone_List.Count <= 0)
            {
                return false;
            }

            List<byte> tonebyte_List = getItemTargetIdx(itemID_List, false, false, false);

            // Only the first entry of the picked list is tested. It is narrowed to a byte to match
            // the slot numbers.
            return tonebyte_List.Contains((byte)tone_List[0]);
        }
        if (effsubject == 11)
        {
            List<ushort> tone_List = hpHighTarget(getMemberList(false).ToArray(), false);

            if (tone_List.Count <= 0)
            {
                return false;
            }

            List<byte> tonebyte_List = getItemTargetIdx(itemID_List, false, false, false);

            return tonebyte_List.Contains((byte)tone_List[0]);
        }
        // Dead targets are scanned here, and support members are added only for subject 48.
        if (effsubject >= 40 && effsubject <= 48)
        {
            return getItemTargetIdx(itemID_List, effsubject == 48, false, true).Count > 0;
        }
        if (effsubject >= 70 && effsubject <= 78)
        {
            return getItemTargetIdx(itemID_List, false, true, false).Count > 0;
        }
        if (effsubject == 79)
        {
            // These are the enemy-side versions of subjects 10 and 11. They pick the lowest or
            // highest HP enemy and test it against the enemy candidates.
            List<ushort> tone_List = hpLowTarget(getMemberList(true).ToArray(), true);

            if (tone_List.Count <= 0)
            {
                return false;
            }

            List<byte> tonebyte_List = getItemTargetIdx(itemID_List, false, true, false);

            return tonebyte_List.Contains((byte)tone_List[0]);
        }
        if (effsubject == 80)
        {
            List<ushort> tone_List = hpHighTarget(getMemberList(true).ToArray(), true);

            if (tone_List.Count <= 0)
            {
                return false;
            }

            List<byte> tonebyte_List = getItemTargetIdx(itemID_List, false, true, false);

            return tonebyte_List.Contains((byte)tone_List[0]);
        }

        // Any effSubject outside the listed values is reported as unusable.
        return false;
    }
    #endregion

    #region 使用道具
    /// <summary>
    /// This overload passes state 0 and STAND_IDX_NULL as the target. It therefore succeeds only
    /// for effect subjects that checkItemTarget does not list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int useItem(byte itemIdx)
    {
        return useItem(itemIdx, 0, (byte)BattleConst.STAND_IDX_NULL);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int useItem(byte itemIdx, byte state, byte target)
    {
        if (BattleSys.mIsLose)
        {
            return 4;
        }

        if (ConnectBattle.mIsSendAtkBuff)
        {
            return 4;
        }

        if (MonoSingleton<UI_Battle>.Inst.BattleState == 0)
        {
            return 4;
        }

        if (mBattleItemBag[itemIdx].ItemCount <= 0)
        {
            return 2;
        }
        if (nowActPower < mBattleItemBag[itemIdx].BpCost)
        {
            return 1;
        }

        TItem item = GFunction.GetItemData(mBattleItemBag[itemIdx].ItemId);

        byte effsubject = item.effSubject;

        // When skillEffID is 254, the effect subject is taken from the item whose ID is in
        // skillPar[0]. That subject is used only for the target check; itemUse still receives the
        // bag index.
        if (item.skillEffID == 254)
        {
            item = GFunction.GetItemData((ushort)item.skillPar[0]);
            effsubject = item.effSubject;
        }

        if (checkItemTarget(effsubject, state, target) == true)
        {
            // Count and action power are spent only after the target is accepted, so a rejected
            // call changes nothing.
            mBattleItemBag[itemIdx].ItemCount--;

            // The earlier check against BpCost keeps this difference from going negative before
            // the cast to uint.
            SetActBar((uint)(nowActPower - mBattleItemBag[itemIdx].BpCost));

            //先检测全体标记
            checkAllMask();

            if (GData.mIsNovice)
            {
                // The novice flag is raised only while tutorial step 205 reports a positive
                // result.
                if (UI_NoviceTeaching.CheckStep(205, 0) > 0)
                {
                    MonoSingleton<UI_NoviceTeaching>.Inst.mIsItemUsed = true;
                }
            }

            // Both member lists are rebuilt at this point, after the count and action power have
            // changed, and itemUse receives them as arrays.
            itemUse(itemIdx, target, getMemberList(false).ToArray(), getMemberList(true).ToArray());

            return 0;
        }
        return 3;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static bool checkItemTarget(byte effSubject, byte state, byte target)
    {
        // Each listed subject requires a specific interaction state (1 for picked heroes, 2 for
        // the enemy group) and a slot in the matching range.
        switch (effSubject)
        {
            case 7:
            case 8:
                if (state != 1)
                {
                    return false;
                }
                if (target >= BattleConst.MAX_PEOPLE_NUM)
                {
                    return false;
                }
                return isCharExist(target);

            case 9:
                if (state != 1)
                {
                    return false;
                }
                if (target < BattleConst.MAX_PEOPLE_NUM)
                {
                    return isCharExist(target);
                }
                // Support targets arrive offset by MAX_PEOPLE_NUM, and only the first four support
                // slots are accepted. For example, MAX_PEOPLE_NUM + 1 is checked as support slot
                // 1.
                if (target < BattleConst.MAX_PEOPLE_NUM + 4)
                {
                    return isSupExist(target - BattleConst.MAX_PEOPLE_NUM);
                }
                return false;

            case 46:
            case 47:
                if (state != 1)
                {
                    return false;
                }
                if (target >= BattleConst.MAX_PEOPLE_NUM)
                {
                    return false;
                }
                // Subjects 46 and 47 accept only a dead hero slot.
                return isCharDead(target);

            case 48:
                if (state != 1)
                {
                    return false;
                }
                if (target < BattleConst.MAX_PEOPLE_NUM)
                {
                    return isCharDead(target);
                }
                if (target < BattleConst.MAX_PEOPLE_NUM + 4)
                {
                    return isSupDead(target - BattleConst.MAX_PEOPLE_NUM);
                }
                return false;

            case 76:
            case 77:
            case 78:
                if (state != 2)
                {
                    return false;
                }
                // Enemy targets must fall in the half-open range from MAX_PEOPLE_NUM to
                // ENEMY_MAX_PEOPLE, and isCharExist is called with the enemy slot number itself.
                if (target < BattleConst.MAX_PEOPLE_NUM || target >= BattleConst.ENEMY_MAX_PEOPLE)
                {
                    return false;
                }
                return isCharExist(target);
        }

        // Any subject not listed passes whatever the state and target are, so useItem proceeds for
        // those items.
        return true;
    }
    #endregion
}
