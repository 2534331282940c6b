/*
 * Builds the battle-ready stat record for each combatant before a fight and stores it in the
 * static team arrays on BattleSys. Each public Set*Team method creates a TCharacter_BattleData and
 * fills base stats from card data through setBattleChar. It then layers weapon, armor and skill
 * effects on top and writes the record into BattleTeam, EnemyTeam or SupTeam, unless it returns
 * early on missing data. Every equipment, enchant and skill bonus ends up in setEquipEftAbility,
 * which dispatches on an effect ID to change stats or record hidden buffs, then refills current HP
 * from the new maximum. Base stats must be set first, because effects are computed from the card's
 * level-scaled values and need hideBuffState to exist. All rolls draw from the shared
 * GData.mRandomSeed, so the order of calls decides which value each roll gets.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;



/// <summary>
/// Holds only static helpers; nothing here reads instance state, so the methods are called on the
/// type rather than on a scene component.
/// </summary>
public class BattleSet : MonoBehaviour
{
    /// <summary>
    /// Resets a member to its card's base stats for the given level and break count, overwriting
    /// atk, def, heal, HP and resists, so it must run before any equipment or skill method adds to
    /// those fields. HP, attack, heal and defence come from GFunction formulas fed with the schema
    /// value, level, rarity and break count. Resists and weight are copied unscaled, and SP starts
    /// at zero with the constant maximum.
    /// </summary>
    static void setBattleChar(ref TCharacter_BattleData battleMember, int level, byte breakCount, ushort cardID, ushort weaponID)
    {
        TBattleCharData charData = GFunction.GetBattleCharData(cardID);
        battleMember.Hp_Max = (ObscuredInt)(int)GFunction.GetCharHp(charData.hp, level, (byte)charData.rareVal, breakCount);
        // Starts at full HP; later changes to Hp_Max are copied back into Hp_Now at the end of
        // setEquipEftAbility.
        battleMember.Hp_Now = battleMember.Hp_Max;
        battleMember.Skill_Now = 0;
        battleMember.Skill_Max = (ObscuredInt)(ushort)BattleConst.MAX_SP;
        battleMember.atk = (ObscuredInt)(int)GFunction.GetCharAtk(charData.atk, level, (byte)charData.rareVal, breakCount);
        battleMember.heal = (ObscuredInt)(int)GFunction.GetCharHeal(charData.heal, level, (byte)charData.rareVal, breakCount);
        battleMember.def = (ObscuredInt)(int)GFunction.GetCharDef(charData.def, level, (byte)charData.rareVal, breakCount);
        battleMember.weaponID = weaponID;
        battleMember.coldResist = (ObscuredInt)(byte)charData.coldResist;
        battleMember.fireResist = (ObscuredInt)(byte)charData.fireResist;
        battleMember.mindResist = (ObscuredInt)(byte)charData.mindResist;
        battleMember.fearResist = (ObscuredInt)(byte)charData.fearResist;
        battleMember.palsyResist = (ObscuredInt)(byte)charData.palsyResist;
        battleMember.disableResist = (ObscuredInt)(byte)charData.disableResist;
        battleMember.heavy = (ObscuredInt)(byte)charData.baseWeight;
        // Critical is kept at 100 times the schema value, so a schema value of 5 becomes 500;
        // critical effects later add or subtract their rolled numbers directly on this scaled
        // value.
        battleMember.critical = (ObscuredInt)((byte)charData.critical * 100);
        battleMember.criticalDamage = (ObscuredInt)(ushort)BattleConst.CRITICAL_DAMAGE_UP;
        battleMember.defDamage = (ObscuredInt)(ushort)BattleConst.DEF_DAMAGE_DOWN;
        battleMember.flyDamage = (ObscuredInt)(ushort)BattleConst.FLY_DAMAGE_UP;
        battleMember.CardId = cardID;
        // A fresh list discards any earlier buffs; addHideBuff and the direct Add calls in
        // setEquipEftAbility depend on it being non-null.
        battleMember.hideBuffState = new List<TBuffInfo>();
        battleMember.Attack_Cd_Max = BattleConst.ATK_CD_TIME;
        battleMember.Attack_Cd_Now = 0f;
    }

    // 설치된 무기에 따른 추가 어빌리티
    static void setMyTeamWpAbility(ref TCharacter_BattleData battleMember, int wpIndex)
    {
        // An index above -1 points at an owned weapon instance whose enhanced attack and enchant
        // slots are used. Otherwise the weapon is taken from battleMember.weaponID, which
        // setBattleChar stored, and its attack is rolled from the schema range.
        if (wpIndex > -1)
        {
            TWeaponData wpData = GFunction.FindWeaponByIndex(wpIndex);

            // The owned weapon's current attack is added flat on top of the card's base attack,
            // with no roll.
            battleMember.atk = (ObscuredInt)(battleMember.atk + wpData.NowAtk);
            // Attack order comes from the instance's stored order value and is converted to
            // obscured bytes for the battle record.
            battleMember.AtkOrder = GFunction.ByteAryToObscuredByteAry(GFunction.GetWeaponAtkOrderAry((byte)wpData.AtkOrderVal));
            setEquipEftAbility(ref battleMember, wpData.WeaponData.equipEft, 3, false);

            // 추가 어빌리티
            setEnchantAbility(ref battleMember, new TEnchant { skillID = wpData.AddAble[0], value1 = wpData.AddAble[1], value2 = wpData.AddAble[2], count = (byte)(ushort)wpData.AddAble[3] }, EEftLevel.Weapon);
            // Second enchant slot, read from AddAble entries 4 to 7 in the same layout as the
            // first.
            setEnchantAbility(ref battleMember, new TEnchant { skillID = wpData.AddAble[4], value1 = wpData.AddAble[5], value2 = wpData.AddAble[6], count = (byte)(ushort)wpData.AddAble[7] }, EEftLevel.Weapon);
        }
        else
        {
            // Relies on setBattleChar having stored weaponID, because this branch has no inventory
            // record to read.
            TWeapon weaponData = GFunction.GetWeaponData(battleMember.weaponID);

            // Random.Next excludes its upper bound, so the +1 makes maxAtk reachable: a range of
            // 10 to 12 yields 10, 11 or 12.
            int wpAtk = GData.mRandomSeed.Next(weaponData.minAtk, weaponData.maxAtk + 1);
            battleMember.atk = (ObscuredInt)(battleMember.atk + wpAtk);

            battleMember.AtkOrder = GFunction.ByteAryToObscuredByteAry(GFunction.GetWeaponAtkOrderFromID(weaponData.weaponID));
            // A fallback weapon has no enchant slots, so only its schema effects are applied.
            setEquipEftAbility(ref battleMember, weaponData.equipEft, 3, false);
        }
    }

    // 설치된 방어구에 따른 추가 어빌리티
    static void setMyTeamArmorAbility(ref TCharacter_BattleData battleMember, int armorIndex, EEftLevel eftLevel)
    {
        // An index of -1 marks an empty armor slot and leaves the member unchanged.
        if (armorIndex > -1)
        {
            TArmorData armorData = GFunction.FindEquipmentByIndex(armorIndex);
         
            // Adds the armor instance's current defence flat, before its percentage effects are
            // applied.
            battleMember.def = (ObscuredInt)(battleMember.def + armorData.NowDef);

            // The slot's EEftLevel is passed down so level-aware effects such as buff 91 can
            // record which slot they came from.
            setEquipEftAbility(ref battleMember, armorData.ArmorData.equipEft, (byte)eftLevel, false);
            // Same two-slot enchant layout as the weapon: AddAble 0 to 3 and 4 to 7.
            setEnchantAbility(ref battleMember, new TEnchant { skillID = armorData.AddAble[0], value1 = armorData.AddAble[1], value2 = armorData.AddAble[2], count = (byte)(ushort)armorData.AddAble[3] }, eftLevel);
            setEnchantAbility(ref battleMember, new TEnchant { skillID = armorData.AddAble[4], value1 = armorData.AddAble[5], value2 = armorData.AddAble[6], count = (byte)(ushort)armorData.AddAble[7] }, eftLevel);
        }
    }

    // 적의 설치 무기에 따른 어빌리티
    static void setEnemyWpAbility(ref TCharacter_BattleData battleMember, int weaponID)
    {
        // Weapon ID 0 means the enemy has no weapon; base attack and attack order stay as
        // setBattleChar left them.
        if(0 == weaponID) 
            return;
        
        TWeapon weaponData = GFunction.GetWeaponData((ushort)weaponID);

        // Enemy weapon attack is rolled inclusively between the schema's minAtk and maxAtk, like
        // the player's fallback weapon.
        int wpAtk = GData.mRandomSeed.Next(weaponData.minAtk, weaponData.maxAtk + 1);
        battleMember.atk = (ObscuredInt)(battleMember.atk + wpAtk);
        battleMember.AtkOrder = GFunction.ByteAryToObscuredByteAry(GFunction.GetWeaponAtkOrderFromID(weaponData.weaponID));

        // isPveAi true suppresses the hidden buffs of cases 18 to 79 and enables the chance-based
        // buffs 65 and 66.
        setEquipEftAbility(ref battleMember, weaponData.equipEft, 3, true);
    }

    // 적의 설치 방어구에 따른 어빌리티
    static void setEnemyArmorAbility(ref TCharacter_BattleData battleMember, int armorID, EEftLevel eftLevel)
    {
        // Armor ID 0 means the enemy has nothing in this slot.
        if(0 == armorID) 
            return;
        
        TArmor armorData = GFunction.GetArmorData((ushort)armorID);

        // Enemy armor defence is rolled inclusively from minDef to maxDef instead of using a
        // stored enhanced value.
        battleMember.def = (ObscuredInt)(battleMember.def + GData.mRandomSeed.Next(armorData.minDef, armorData.maxDef + 1));

        // Enemy armor effects use the slot's level but pass isPveAi true, which changes the buff
        // cases that fire.
        setEquipEftAbility(ref battleMember, armorData.equipEft, (byte)eftLevel, true);
    }
    
    // 아군 팀 설치한 강화 무기 데이터
    static void setFriendWpAbility(ref TCharacter_BattleData battleMember)
    {
        // A friend's weapon is handled exactly like a PvP opponent's, using the enhanced value and
        // attack order stored on BattleSys.friend.
        setPvpWpAbility(ref battleMember, BattleSys.friend.weapon, BattleSys.friend.atkOrder);
    }

    // 아군 팀 설치한 강화 방어구 데이터
    static void setFriendArmorAbility(ref TCharacter_BattleData battleMember, TEquipInfo armorInfo, EEftLevel eftLevel)
    {
        // Friend armor reuses the PvP path because both carry stored enhanced values and enchants
        // rather than inventory indices.
        setPvpArmorAbility(ref battleMember, armorInfo, eftLevel);
    }

    // 상대 팀 설치한 강화 무기 데이터
    static void setPvpWpAbility(ref TCharacter_BattleData battleMember, TEquipInfo weaponInfo, ObscuredByte[] atkOrder)
    {
        // Card ID 0 marks an empty weapon slot.
        if(0 == (ushort)weaponInfo.cardID) 
            return;
        
        // The schema record is read only for its effect list; the attack bonus itself comes from
        // weaponInfo.val.
        TWeapon weaponData = GFunction.GetWeaponData((ushort)weaponInfo.cardID);

        // The stored enhanced value is added as is, so stored-equipment weapons add no random roll
        // here.
        battleMember.atk = (ObscuredInt)(battleMember.atk + (int)weaponInfo.val);
        // The given attack order array is assigned directly to the member.
        battleMember.AtkOrder = atkOrder;


        // 추가 어빌리티
        setEquipEftAbility(ref battleMember, weaponData.equipEft, 3, false);
        // Both enchant slots of the stored weapon are applied at weapon level; empty ones stop in
        // setEnchantAbility.
        setEnchantAbility(ref battleMember, weaponInfo.enchant[0], EEftLevel.Weapon);
        setEnchantAbility(ref battleMember, weaponInfo.enchant[1], EEftLevel.Weapon);
    }

    // 상대 팀 설치한 강화 방어구 데이터
    static void setPvpArmorAbility(ref TCharacter_BattleData battleMember, TEquipInfo armorInfo, EEftLevel eftLevel)
    {
        // Card ID 0 marks an empty armor slot.
        if(0 == (ushort)armorInfo.cardID) return;
        TArmor armorData = GFunction.GetArmorData((ushort)armorInfo.cardID);

        // Adds the stored enhanced defence value without a roll.
        battleMember.def = (ObscuredInt)(battleMember.def + (int)armorInfo.val);

        // Schema effects of the armor are applied first, then its two stored enchants.
        setEquipEftAbility(ref battleMember, armorData.equipEft, (byte)eftLevel, false);
        setEnchantAbility(ref battleMember, armorInfo.enchant[0], eftLevel);
        setEnchantAbility(ref battleMember, armorInfo.enchant[1], eftLevel);
    }

    // 장착 무기/방어구의 추가 어빌리티
    static void setEquipEftAbility(ref TCharacter_BattleData battleMember, TEquipEft[] equipEft, byte eftLevel, bool isPveAi)
    {
        // iRan is shared by the all-resist cases so one roll is applied to all six resists alike.
        int iRan = 0;
        int chance;

        // Reloads the card schema to get unequipped base values, so the member's CardId, Level and
        // BreakCount must already be set. Percentage effects are measured against these base
        // values, so several effects add up linearly instead of compounding on each other.
        TBattleCharData battleCharData = GFunction.GetBattleCharData((ushort)battleMember.CardId);	// 계수를 위해 캐릭터의 스키마를 뽑아오고
        int baseHp = (int)GFunction.GetCharAtk(battleCharData.hp, (int)battleMember.Level, (byte)battleCharData.rareVal, (byte)battleMember.BreakCount);
        int baseAtk = (int)GFunction.GetCharAtk(battleCharData.atk, (int)battleMember.Level, (byte)battleCharData.rareVal, (byte)battleMember.BreakCount);
        int baseDef = (int)GFunction.GetCharAtk(battleCharData.def, (int)battleMember.Level, (byte)battleCharData.rareVal, (byte)battleMember.BreakCount);
        int baseHeal = (int)GFunction.GetCharAtk(battleCharData.heal, (int)battleMember.Level, (byte)battleCharData.rareVal, (byte)battleMember.BreakCount);
        // occuType is compared against parms[3] and parms[4] to restrict some effects to given
        // occupations.
        byte occuType = (byte)battleCharData.occuType;

        // parms[0] and parms[1] give the inclusive roll range for each entry; parms[3], parms[4]
        // and parms[9] act as filters for the cases that check them.
        for(int i = 0; i < equipEft.Length; i++)
        {
            // An effect ID of 0 ends the list, so any entries after the first zero are ignored.
            if ((ushort)equipEft[i].skillEftID == 0)
                break;

            TEquipEft eq = equipEft[i];
            
            switch ((ushort)eq.skillEftID)
            {
                // These IDs become hidden buffs carrying a rolled value; addHideBuff sums their
                // values when the same ID is applied more than once.
                case 2:
                case 22:
                case 30:
                case 48:
                case 75:
                case 93:
                    addHideBuff(ref battleMember, new TBuffInfo { buffID = eq.skillEftID, buffVal1 = (ushort)GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1), buffVal2 = (ushort)0, buffTurn = BattleConst.BUFF_INFINITY });
                    break;

                // Applies when no filter is set, when either occupation filter matches, or when
                // parms[9] equals the current non-zero battle field. The roll is in units of 0.01
                // percent of base HP: a roll of 1500 on base HP 2000 adds floor(1500 * 2000 *
                // 0.0001) = 300.
                case 3:                                                                    // 계수 적용
                    if (((ushort)eq.parms[3] == 0 && (ushort)eq.parms[4] == 0 && (ushort)eq.parms[9] == 0)
                        || (ushort)eq.parms[3] == occuType || (ushort)eq.parms[4] == occuType
                        || ((ushort)eq.parms[9] == BattleSys.battleField && BattleSys.battleField != 0))
                        battleMember.Hp_Max = (ObscuredInt)(battleMember.Hp_Max + Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * baseHp * 0.0001f));
                    break;

                // Same occupation filter as the percentage cases, without the battle field test.
                case 4:
                    if (((ushort)eq.parms[3] == 0 && (ushort)eq.parms[4] == 0)
                        || (ushort)eq.parms[3] == occuType || (ushort)eq.parms[4] == occuType)
                        addHideBuff(ref battleMember, new TBuffInfo { buffID = eq.skillEftID, buffVal1 = (ushort)GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1), buffVal2 = (ushort)0, buffTurn = BattleConst.BUFF_INFINITY });
                    break;

                // Percentage attack bonus against base attack: a roll of 1000 on base attack 450
                // adds floor(45.0) = 45.
                case 6:                                                                    // 계수 적용
                    if (((ushort)eq.parms[3] == 0 && (ushort)eq.parms[4] == 0 && (ushort)eq.parms[9] == 0)
                        || (ushort)eq.parms[3] == occuType || (ushort)eq.parms[4] == occuType
                        || ((ushort)eq.parms[9] == BattleSys.battleField && BattleSys.battleField != 0))
                        battleMember.atk = (ObscuredInt)(battleMember.atk + Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * baseAtk * 0.0001f));
                    break;

                // Percentage defence bonus against base defence, with the same occupation and
                // field filters.
                case 7:                                                                    // 계수 적용
                    if (((ushort)eq.parms[3] == 0 && (ushort)eq.parms[4] == 0 && (ushort)eq.parms[9] == 0)
                        || (ushort)eq.parms[3] == occuType || (ushort)eq.parms[4] == occuType
                        || ((ushort)eq.parms[9] == BattleSys.battleField && BattleSys.battleField != 0))
                        battleMember.def = (ObscuredInt)(battleMember.def + Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * baseDef * 0.0001f));
                    break;

                // Critical is raised by the raw roll, on the 100-times scale set in setBattleChar.
                case 8:
                    if (((ushort)eq.parms[3] == 0 && (ushort)eq.parms[4] == 0 && (ushort)eq.parms[9] == 0)
                        || (ushort)eq.parms[3] == occuType || (ushort)eq.parms[4] == occuType
                        || ((ushort)eq.parms[9] == BattleSys.battleField && BattleSys.battleField != 0))
                        battleMember.critical = (ObscuredInt)(battleMember.critical + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                // Resist changes scale the schema resist value: a roll of 5000 on a schema resist
                // of 40 adds floor(5000 * 40 * 0.0001) = 20; a schema resist of 0 gains nothing.
                case 9:
                    battleMember.fireResist = (ObscuredInt)(battleMember.fireResist + Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.fireResist * 0.0001f));
                    break;

                case 10:
                    battleMember.coldResist = (ObscuredInt)(battleMember.coldResist + Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.coldResist * 0.0001f));
                    break;

                case 11:
                    battleMember.mindResist = (ObscuredInt)(battleMember.mindResist + Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.mindResist * 0.0001f));
                    break;

                case 12:
                    battleMember.fearResist = (ObscuredInt)(battleMember.fearResist + Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.fearResist * 0.0001f));
                    break;

                case 13:
                    battleMember.palsyResist = (ObscuredInt)(battleMember.palsyResist + Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.palsyResist * 0.0001f));
                    break;

                case 14:
                    battleMember.disableResist = (ObscuredInt)(battleMember.disableResist + Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.disableResist * 0.0001f));
                    break;

                // One roll is applied to each of the six resists, each scaled by that resist's own
                // schema value.
                case 15:
                    iRan = GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1);
                    battleMember.fireResist = (ObscuredInt)(battleMember.fireResist + Mathf.FloorToInt(iRan * (byte)battleCharData.fireResist * 0.0001f));
                    battleMember.coldResist = (ObscuredInt)(battleMember.coldResist + Mathf.FloorToInt(iRan * (byte)battleCharData.coldResist * 0.0001f));
                    battleMember.mindResist = (ObscuredInt)(battleMember.mindResist + Mathf.FloorToInt(iRan * (byte)battleCharData.mindResist * 0.0001f));
                    battleMember.fearResist = (ObscuredInt)(battleMember.fearResist + Mathf.FloorToInt(iRan * (byte)battleCharData.fearResist * 0.0001f));
                    battleMember.palsyResist = (ObscuredInt)(battleMember.palsyResist + Mathf.FloorToInt(iRan * (byte)battleCharData.palsyResist * 0.0001f));
                    battleMember.disableResist = (ObscuredInt)(battleMember.disableResist + Mathf.FloorToInt(iRan * (byte)battleCharData.disableResist * 0.0001f));
                    break;

                // Heal bonus percentage against base heal, filtered by occupation only.
                case 17:                                                                    // 계수 적용
                    if (((ushort)eq.parms[3] == 0 && (ushort)eq.parms[4] == 0)
                        || (ushort)eq.parms[3] == occuType || (ushort)eq.parms[4] == occuType)
                        battleMember.heal = (ObscuredInt)(battleMember.heal + Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * baseHeal * 0.0001f));
                    break;

                // These hidden buffs are added for player-side members only; calls with isPveAi
                // true skip them.
                case 18:
                case 23:
                case 25:
                case 26:
                case 28:
                case 44:
                case 49:
                case 52:
                case 54:
                case 55:
                case 78:
                case 79:
                    if (!isPveAi)
                        addHideBuff(ref battleMember, new TBuffInfo { buffID = eq.skillEftID, buffVal1 = (ushort)GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1), buffVal2 = (ushort)0, buffTurn = BattleConst.BUFF_INFINITY });
                    break;

                // Critical damage is raised by the raw roll, filtered by occupation.
                case 19:
                    if (((ushort)eq.parms[3] == 0 && (ushort)eq.parms[4] == 0)
                        || (ushort)eq.parms[3] == occuType || (ushort)eq.parms[4] == occuType)
                        battleMember.criticalDamage = (ObscuredInt)(battleMember.criticalDamage + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                // Flat change to defDamage by the rolled amount, with no filter.
                case 24:
                    battleMember.defDamage = (ObscuredInt)(battleMember.defDamage + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                // Flat change to flyDamage by the rolled amount, with no filter.
                case 27:
                    battleMember.flyDamage = (ObscuredInt)(battleMember.flyDamage + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                // Cases 29 to 53 mirror the increases above as reductions using the same formulas;
                // nothing here clamps the result except Skill_Max at the end.
                case 29:
                    battleMember.Hp_Max = (ObscuredInt)(battleMember.Hp_Max - Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * baseHp * 0.0001f));
                    break;

                case 32:
                    battleMember.atk = (ObscuredInt)(battleMember.atk - Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * baseAtk * 0.0001f));
                    break;

                case 33:
                    battleMember.def = (ObscuredInt)(battleMember.def - Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * baseDef * 0.0001f));
                    break;

                case 34:
                    battleMember.critical = (ObscuredInt)(battleMember.critical - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 35:
                    battleMember.fireResist = (ObscuredInt)(battleMember.fireResist - Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.fireResist * 0.0001f));
                    break;

                case 36:
                    battleMember.coldResist = (ObscuredInt)(battleMember.coldResist - Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.coldResist * 0.0001f));
                    break;

                case 37:
                    battleMember.mindResist = (ObscuredInt)(battleMember.mindResist - Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.mindResist * 0.0001f));
                    break;

                case 38:
                    battleMember.fearResist = (ObscuredInt)(battleMember.fearResist - Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.fearResist * 0.0001f));
                    break;

                case 39:
                    battleMember.palsyResist = (ObscuredInt)(battleMember.palsyResist - Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.palsyResist * 0.0001f));
                    break;

                case 40:
                    battleMember.disableResist = (ObscuredInt)(battleMember.disableResist - Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * (byte)battleCharData.disableResist * 0.0001f));
                    break;

                case 41:
                    iRan = GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1);
                    battleMember.fireResist = (ObscuredInt)(battleMember.fireResist - Mathf.FloorToInt(iRan * (byte)battleCharData.fireResist * 0.0001f));
                    battleMember.coldResist = (ObscuredInt)(battleMember.coldResist - Mathf.FloorToInt(iRan * (byte)battleCharData.coldResist * 0.0001f));
                    battleMember.mindResist = (ObscuredInt)(battleMember.mindResist - Mathf.FloorToInt(iRan * (byte)battleCharData.mindResist * 0.0001f));
                    battleMember.fearResist = (ObscuredInt)(battleMember.fearResist - Mathf.FloorToInt(iRan * (byte)battleCharData.fearResist * 0.0001f));
                    battleMember.palsyResist = (ObscuredInt)(battleMember.palsyResist - Mathf.FloorToInt(iRan * (byte)battleCharData.palsyResist * 0.0001f));
                    battleMember.disableResist = (ObscuredInt)(battleMember.disableResist - Mathf.FloorToInt(iRan * (byte)battleCharData.disableResist * 0.0001f));
                    break;

                case 43:
                    battleMember.heal = (ObscuredInt)(battleMember.heal - Mathf.FloorToInt(GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1) * baseHeal * 0.0001f));
                    break;

                case 45:
                    battleMember.criticalDamage = (ObscuredInt)(battleMember.criticalDamage - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 50:
                    battleMember.defDamage = (ObscuredInt)(battleMember.defDamage - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 53:
                    battleMember.flyDamage = (ObscuredInt)(battleMember.flyDamage - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                // These buffs carry no values, only their presence; repeated application still
                // goes through the merge in addHideBuff.
                case 60:
                case 62:
                    addHideBuff(ref battleMember, new TBuffInfo { buffID = eq.skillEftID, buffVal1 = (ushort)0, buffVal2 = (ushort)0, buffTurn = BattleConst.BUFF_INFINITY });
                    break;

                case 63:
                    // Weight is changed by the raw roll, not by a percentage of the schema weight.
                    battleMember.heavy = (ObscuredInt)(battleMember.heavy + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 64:
                    battleMember.heavy = (ObscuredInt)(battleMember.heavy - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 65:
                case 66:
                    // The chance roll is drawn whether or not isPveAi is set, so it advances the
                    // shared random sequence either way. Only AI members receive the buff, with
                    // probability parms[2] percent: parms[2] = 30 passes on rolls 0 to 29.
                    chance = GData.mRandomSeed.Next(0, 100);
                    if (isPveAi && chance < (ushort)eq.parms[2])
                        battleMember.hideBuffState.Add(new TBuffInfo { buffID = eq.skillEftID, buffVal1 = eq.parms[0], buffVal2 = eq.parms[1], buffTurn = BattleConst.BUFF_INFINITY });
                    break;

                case 70:
                    // Effect 70 is appended with its raw parameters and no roll, so duplicates are
                    // kept.
                    battleMember.hideBuffState.Add(new TBuffInfo { buffID = eq.skillEftID, buffVal1 = eq.parms[0], buffVal2 = eq.parms[1], buffTurn = BattleConst.BUFF_INFINITY });
                    break;

                case 76:
                    // SP maximum changes are clamped to at least 1 after the loop.
                    battleMember.Skill_Max = (ObscuredInt)(battleMember.Skill_Max + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 77:
                    battleMember.Skill_Max = (ObscuredInt)(battleMember.Skill_Max - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 91:
                    // Effect 91 stores the equipment level in buffVal2, which addHideBuff compares
                    // when the same buff arrives again.
                    addHideBuff(ref battleMember, new TBuffInfo { buffID = eq.skillEftID, buffVal1 = eq.parms[0], buffVal2 = (ushort)eftLevel, buffTurn = BattleConst.BUFF_INFINITY });
                    break;

                case 92:
                    // Effect 92 is appended with a rolled first value and parms[2] as its second
                    // value, with no merge.
                    battleMember.hideBuffState.Add(new TBuffInfo { buffID = eq.skillEftID, buffVal1 = (ushort)GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1), buffVal2 = eq.parms[2], buffTurn = BattleConst.BUFF_INFINITY });
                    break;

                case 150:
                    // Cases 150 to 160 are flat versions of the percentage bonuses: the roll is
                    // added as is, with no base value or filter.
                    battleMember.atk = (ObscuredInt)(battleMember.atk + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 151:
                    battleMember.def = (ObscuredInt)(battleMember.def + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 152:
                    battleMember.fireResist = (ObscuredInt)(battleMember.fireResist + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 153:
                    battleMember.coldResist = (ObscuredInt)(battleMember.coldResist + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 154:
                    battleMember.mindResist = (ObscuredInt)(battleMember.mindResist + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 155:
                    battleMember.fearResist = (ObscuredInt)(battleMember.fearResist + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 156:
                    battleMember.palsyResist = (ObscuredInt)(battleMember.palsyResist + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 157:
                    battleMember.disableResist = (ObscuredInt)(battleMember.disableResist + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 158:
                    // One flat roll is added to each of the six resists.
                    iRan = GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1);
                    battleMember.fireResist = (ObscuredInt)(battleMember.fireResist + iRan);
                    battleMember.coldResist = (ObscuredInt)(battleMember.coldResist + iRan);
                    battleMember.mindResist = (ObscuredInt)(battleMember.mindResist + iRan);
                    battleMember.fearResist = (ObscuredInt)(battleMember.fearResist + iRan);
                    battleMember.palsyResist = (ObscuredInt)(battleMember.palsyResist + iRan);
                    battleMember.disableResist = (ObscuredInt)(battleMember.disableResist + iRan);
                    break;

                case 159:
                    battleMember.Hp_Max = (ObscuredInt)(battleMember.Hp_Max + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 160:
                    battleMember.heal = (ObscuredInt)(battleMember.heal + GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 200:
                    // Cases 200 to 210 are the flat reductions matching 150 to 160.
                    battleMember.atk = (ObscuredInt)(battleMember.atk - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 201:
                    battleMember.def = (ObscuredInt)(battleMember.def - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 202:
                    battleMember.fireResist = (ObscuredInt)(battleMember.fireResist - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 203:
                    battleMember.coldResist = (ObscuredInt)(battleMember.coldResist - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 204:
                    battleMember.mindResist = (ObscuredInt)(battleMember.mindResist - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 205:
                    battleMember.fearResist = (ObscuredInt)(battleMember.fearResist - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 206:
                    battleMember.palsyResist = (ObscuredInt)(battleMember.palsyResist - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 207:
                    battleMember.disableResist = (ObscuredInt)(battleMember.disableResist - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 208:
                    iRan = GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1);
                    battleMember.fireResist = (ObscuredInt)(battleMember.fireResist - iRan);
                    battleMember.coldResist = (ObscuredInt)(battleMember.coldResist - iRan);
                    battleMember.mindResist = (ObscuredInt)(battleMember.mindResist - iRan);
                    battleMember.fearResist = (ObscuredInt)(battleMember.fearResist - iRan);
                    battleMember.palsyResist = (ObscuredInt)(battleMember.palsyResist - iRan);
                    battleMember.disableResist = (ObscuredInt)(battleMember.disableResist - iRan);
                    break;

                case 209:
                    battleMember.Hp_Max = (ObscuredInt)(battleMember.Hp_Max - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                case 210:
                    battleMember.heal = (ObscuredInt)(battleMember.heal - GData.mRandomSeed.Next((ushort)eq.parms[0], (ushort)eq.parms[1] + 1));
                    break;

                // Unknown effect IDs are ignored without error.
                default:
                    break;
            }
        }

        // HP is refilled to the new maximum at the end of every call, including later calls from
        // setLeaderSkill and setExploreBuff.
        battleMember.Hp_Now = battleMember.Hp_Max;
        // Keeps the SP maximum at least 1: a maximum pushed to -20 by reductions becomes 1.
        battleMember.Skill_Max = (ObscuredInt)Mathf.Max((int)battleMember.Skill_Max, 1);
    }

    /// <summary>
    /// Turns one enchant into two effect entries using the first effect ID of each of the reform's
    /// two groups. Each roll range is the enchant value on both ends, so Next(120, 121) always
    /// yields 120 and enchants are deterministic. The count field is not used here.
    /// </summary>
    static void setEnchantAbility(ref TCharacter_BattleData battleMember, TEnchant enchant, EEftLevel eftLevel, bool isPveAi = false)
    {
        // The enchant's skill ID is looked up in the reform table to get its effect groups.
        TReformData enchantData = GFunction.GetReformData((ushort)enchant.skillID);
        TEquipEft[] eftArrgr;
        
        // A reformID of 0 is treated as no enchant, which covers empty slots.
        if (enchantData.reformID == 0)
            return;

        // If the first group's ID is 0, setEquipEftAbility stops at entry 0 and the second entry
        // is never applied.
        eftArrgr = new TEquipEft[2];

        // Only parms[0] and parms[1] carry values, so occupation and field filters are all zero
        // and filtered cases always apply.
        eftArrgr[0] = new TEquipEft { 
			skillEftID = enchantData.effGrp0[0], 
			parms = new ObscuredUShort[]{enchant.value1, enchant.value1, 0, 0, 0, 0, 0, 0, 0, 0}};

        // The second group uses value2 in the same fixed-range layout.
        eftArrgr[1] = new TEquipEft { 
			skillEftID = enchantData.effGrp1[0], 
			parms = new ObscuredUShort[]{enchant.value2, enchant.value2, 0, 0, 0, 0, 0, 0, 0, 0}};

        
        // Every caller here leaves isPveAi at its default of false, enemy members included.
        setEquipEftAbility(ref battleMember, eftArrgr, (byte)eftLevel, isPveAi);
    }

    // 숨겨진 버프 추가/수정
    static void addHideBuff(ref TCharacter_BattleData battleMember, TBuffInfo buffInfo)
    {
        // Adds a hidden buff, or merges it with the first existing buff of the same ID. Buffs
        // other than 91 have both values summed as ushort, so 65000 + 1000 wraps to 464, and they
        // take the new turn count. For 91 the incoming buff replaces the old one only when the old
        // buffVal2 is greater than or equal, so the lowest level seen is kept and a tie goes to
        // the newer entry.
        int foundIndex;
        TBuffInfo bf;
        
        // 없으면 추가
        if ((foundIndex = battleMember.hideBuffState.FindIndex(x => (ushort)x.buffID == (ushort)buffInfo.buffID)) < 0)
        {
            // A first occurrence is stored unchanged.
            battleMember.hideBuffState.Add(buffInfo);
            return;
        }

        // The stored entry is read so its values can be combined with the incoming ones.
        bf = battleMember.hideBuffState[foundIndex];            // 기존 버프 능력치

        if ((ushort)buffInfo.buffID != 91)
        {
            battleMember.hideBuffState[foundIndex] = new TBuffInfo{ // 가져온 기존 능력치에서 +  --> 새로 갱신하는 버프의 능력치
                buffID = buffInfo.buffID,
                buffVal1 = (ushort)((ushort)bf.buffVal1 + (ushort)buffInfo.buffVal1),
                buffVal2 = (ushort)((ushort)bf.buffVal2 + (ushort)buffInfo.buffVal2),
                buffTurn = buffInfo.buffTurn
            };
        }
        else if ((ushort)bf.buffVal2 >= (ushort)buffInfo.buffVal2)
        {
            // When the new buff 91 has a higher buffVal2, the existing entry is left untouched.
            battleMember.hideBuffState[foundIndex] = buffInfo;
        }
    }

    /// <summary>
    /// Builds one member of the main battle team: the friend partner when bagTeamIdx is the team's
    /// friend slot, otherwise the player's own character from the bag. On missing data it logs a
    /// warning and returns without writing, so the BattleTeam slot keeps what it held.
    /// </summary>
    public static void SetBattleTeam(int battleTeamIdx, byte bagTeamIdx, string S_MainSpriteName)
    {
        TCharacter_BattleData battleMember = new TCharacter_BattleData(true);
        TBattleCharData battleCharData;

        // The sprite name is set before the branch, so both the friend and own-character paths
        // keep it.
        battleMember.MainSpriteName = S_MainSpriteName;

        // 아군 파트너 캐릭터
        if (bagTeamIdx == GData.BattleTeam[BattleSys.teamIdx].friendIdx)
        {
            // The friend's schema is loaded first; it is needed later for the skill loop.
            battleCharData = GFunction.GetBattleCharData((ushort)BattleSys.friend.cardID);

            // A friend without a weapon card is treated as missing data and is not placed on the
            // team.
            if ((ushort)BattleSys.friend.weapon.cardID == 0)
            {
                BattleSys.ShowBattleLogWarning("파트너 캐릭터(" + BattleSys.friend.cardID + ") 데이터가 없습니다");
                return;
            }

            // int.MaxValue is used instead of an inventory index, as for PvP opponents.
            battleMember.Index = int.MaxValue;
            battleMember.Level = (ObscuredInt)(byte)BattleSys.friend.lv;             // 파트너 캐릭터 레벨
            battleMember.BreakCount = BattleSys.friend.breakCount;				// 파트너 캐릭터 돌파
            battleMember.teamIdx = (ObscuredByte)GData.BattleTeam[BattleSys.teamIdx].friendIdx;                     // 파트너 캐릭터 이용.

            // Level and BreakCount are stored before setBattleChar because setEquipEftAbility
            // reads them from the member to compute base values.
            setBattleChar(ref battleMember, (int)battleMember.Level, (byte)battleMember.BreakCount, (ushort)BattleSys.friend.cardID, (ushort)BattleSys.friend.weapon.cardID);

            // The friend partner is flagged as an NPC even though it fights on the player's side.
            battleMember.IsNpc = true;
            battleMember.IsBoss = false;

            // Weapon first, then the five armor slots in the same Head, Body, Pants, Hand, Other
            // order used elsewhere.
            setFriendWpAbility(ref battleMember);						// 파트너 무기
            setFriendArmorAbility(ref battleMember, BattleSys.friend.armor[0], EEftLevel.Head);	// 파트너 캐릭터의 방어구 - 머리
            setFriendArmorAbility(ref battleMember, BattleSys.friend.armor[1], EEftLevel.Body);	// 파트너 캐릭터의 방어구 - 몸
            setFriendArmorAbility(ref battleMember, BattleSys.friend.armor[2], EEftLevel.Pants);	// 파트너 캐릭터의 방어구 - 다리
            setFriendArmorAbility(ref battleMember, BattleSys.friend.armor[3], EEftLevel.Hand);	// 파트너 캐릭터의 방어구 - 팔
            setFriendArmorAbility(ref battleMember, BattleSys.friend.armor[4], EEftLevel.Other);	// 파트너 캐릭터의 방어구 - 그 외

            // 아군 파트너 캐릭터의 스킬
            for (int i = 0; i < battleCharData.charSkill.Length; i++)
            {
                // The skill list ends at the first skill ID of 0.
                if ((ushort)battleCharData.charSkill[i].skillID == 0)
                    break;

                // Friend skills are gated by the skillOn byte; skill i uses bit i + 1, so bit 0 is
                // never read.
                if (GFunction.GetBit0_7((byte)BattleSys.friend.skillOn, i + 1) != 1)	// i + 1 위치의 비트가 1이 아니면
                    continue;

                // Skill effects are applied at effect level 11.
                setEquipEftAbility(ref battleMember, getSkillEftList((ushort)battleCharData.charSkill[i].skillID).ToArray(), 11, false);
            }
        }
        else
        {
            // 배틀에 참여하는 나의 캐릭터			
            TCharacterData characterBagData = GFunction.FindCharacterByIndex(GData.BattleTeam[BattleSys.teamIdx].charIdx[bagTeamIdx]);
            // The bag character is found through the current team's charIdx list at bagTeamIdx.
            battleCharData = GFunction.GetBattleCharData((ushort)characterBagData.CardID);
            // A weapon ID of 0 means neither an enhanced nor a plain weapon was found and the
            // character is not placed.
            ushort weaponID = BattleSys.GetWeaponID((ushort)characterBagData.CardID, (int)characterBagData.EquipmentIndex[0]);		// 있으면 강화무기의 카드 ID를 반환, 없으면 일반 무기의 카드 ID를 반환

            if (weaponID == 0)
            {
                BattleSys.ShowBattleLogWarning(battleTeamIdx + "번째 전투팀 - 지원팀 " + bagTeamIdx + "번째 캐릭터(" + characterBagData.CardID + ") 데이터가 없습니다");
                return;
            }

            // 초기화.
            battleMember.Index = characterBagData.Index;						// 캐릭터의 아이디
            // Rank from the bag record is used as the break count for all stat formulas.
            battleMember.Level = (ObscuredInt)(ushort)characterBagData.Level;			// 레벨
            battleMember.BreakCount = characterBagData.Rank;					// 돌파 횟수
            battleMember.teamIdx = (ObscuredByte)bagTeamIdx;					// 배틀 시스템 내의 캐릭터(전투 참여 캐릭터)의 배틀 시스템 내의 배열 위치

            // setBattleChar also stores weaponID, which setMyTeamWpAbility reads when no weapon
            // instance is equipped.
            setBattleChar(ref battleMember, (int)battleMember.Level, (byte)battleMember.BreakCount, (ushort)characterBagData.CardID, weaponID);

            battleMember.IsNpc = false;
            battleMember.IsBoss = false;
        
            // 오퍼레이터가 장착한 장비에 의한 어빌리티
            setMyTeamWpAbility(ref battleMember, (int)characterBagData.EquipmentIndex[0]);
            // EquipmentIndex holds the weapon at 0 and the five armor pieces at 1 to 5, each -1
            // when empty.
            setMyTeamArmorAbility(ref battleMember, (int)characterBagData.EquipmentIndex[1], EEftLevel.Head);
            setMyTeamArmorAbility(ref battleMember, (int)characterBagData.EquipmentIndex[2], EEftLevel.Body);
            setMyTeamArmorAbility(ref battleMember, (int)characterBagData.EquipmentIndex[3], EEftLevel.Pants);
            setMyTeamArmorAbility(ref battleMember, (int)characterBagData.EquipmentIndex[4], EEftLevel.Hand);
            setMyTeamArmorAbility(ref battleMember, (int)characterBagData.EquipmentIndex[5], EEftLevel.Other);

            // 적용 스킬 추가
            for (int i = 0; i < battleCharData.charSkill.Length; i++)
            {
                if ((ushort)battleCharData.charSkill[i].skillID == 0)
                    break;

                // Own characters unlock skills by stage: a skill with a non-zero stageID applies
                // only once that stage is fully cleared.
                if ((uint)battleCharData.charSkill[i].stageID != 0 && !GFunction.ChkStageAllClear((int)(uint)battleCharData.charSkill[i].stageID))
                    continue;

                setEquipEftAbility(ref battleMember, getSkillEftList((ushort)battleCharData.charSkill[i].skillID).ToArray(), 11, false);
            }

            // The guild bonus runs after equipment and skills, but it uses base values, so its
            // result does not depend on what was added before.
            if (BattleSys.battleMode == EBattle.Defence)    // 방어전
                setGuildBonus(ref battleMember);
        }
        
        // The finished record is written only on success, into the slot given by battleTeamIdx.
        BattleSys.BattleTeam[battleTeamIdx] = battleMember;
    }

    /// <summary>
    /// Builds one enemy member from card, AI and weapon data; equipment comes from the AI record
    /// and skills are applied with AI handling.
    /// </summary>
    public static void SetEnemyTeam(int enemyTeamIdx, ushort cardID, ushort aiID, byte level, bool isBoss)
    {		
        TBattleCharData battleCharData = GFunction.GetBattleCharData(cardID);
        TAI AIData = GFunction.GetAIData(aiID);
        ushort weaponID = BattleSys.GetEnemyWeapon(cardID, aiID);

        // An AI record with patternID 0 is treated as missing, so the enemy slot is not written.
        if ((ushort)AIData.patternID == 0)
        {
            BattleSys.ShowBattleLogWarning(enemyTeamIdx + "번째 전투팀 - 적 팀의 " + cardID + "번 캐릭터 AI 데이터가 없습니다");
            return;
        }

        TCharacter_BattleData battleMember = new TCharacter_BattleData(true);

        // Index and teamIdx both use the enemy slot number, and break count is always 0.
        battleMember.Index = enemyTeamIdx;
        battleMember.Level = (ObscuredInt)level;			// 레벨
        battleMember.BreakCount = (byte)0;
        battleMember.teamIdx = (ObscuredByte)(byte)enemyTeamIdx;
        
        setBattleChar(ref battleMember, (int)battleMember.Level, (byte)battleMember.BreakCount, cardID, weaponID);

        battleMember.IsNpc = true;
        battleMember.IsBoss = isBoss;

        // The connect bonus runs before equipment, so only base attack and defence from
        // setBattleChar are multiplied.
        if (BattleSys.battleMode == EBattle.Connect || BattleSys.battleMode == EBattle.ConnectOut)
            setConnectBonus(ref battleMember);
            
        // Weapon bonus is rolled, then each armor slot from the AI record.
        setEnemyWpAbility(ref battleMember, weaponID);

        setEnemyArmorAbility(ref battleMember, (int)AIData.headEquip, EEftLevel.Head);
        setEnemyArmorAbility(ref battleMember, (int)AIData.bodyEquip, EEftLevel.Body);
        setEnemyArmorAbility(ref battleMember, (int)AIData.pantsEquip, EEftLevel.Pants);
        setEnemyArmorAbility(ref battleMember, (int)AIData.handEquip, EEftLevel.Hand);
        setEnemyArmorAbility(ref battleMember, (int)AIData.otherEquip, EEftLevel.Other);

        for (int i = 0; i < battleCharData.charSkill.Length; i++)
        {
            if ((ushort)battleCharData.charSkill[i].skillID == 0)
                break;

            // Enemy skills are all applied with no stage or bit check, and with isPveAi true.
            setEquipEftAbility(ref battleMember, getSkillEftList((ushort)battleCharData.charSkill[i].skillID).ToArray(), 11, true);
        }

        // Stored at enemyTeamIdx directly, unlike PvP members which go through modelToTeamIdx.
        BattleSys.EnemyTeam[enemyTeamIdx] = battleMember;
    }

    // 보조 팀 준비
    public static void SetSupTeam(int supTeamIdx, int bagTeamIdx)
    {
        // Same setup as the own-character branch of SetBattleTeam, except the sprite comes from
        // the card's head picture and no guild bonus is applied.
        TCharacterData charData = GFunction.FindCharacterByIndex(GData.BattleTeam[BattleSys.teamIdx].charIdx[bagTeamIdx]);
        TBattleCharData battleCharData = GFunction.GetBattleCharData((ushort)charData.CardID);
        ushort weaponID = BattleSys.GetWeaponID((ushort)charData.CardID, (int)charData.EquipmentIndex[0]);

        if (weaponID == 0)
        {
            // On missing weapon data the support slot is left unwritten.
            BattleSys.ShowBattleLogWarning(supTeamIdx + "번째 전투팀 - 지원팀 " + bagTeamIdx + "번째 캐릭터(" + charData.CardID + ") 데이터가 없습니다");
            return;
        }

        TCharacter_BattleData battleMember = new TCharacter_BattleData(true);

        // The sprite name is derived here from the card ID rather than passed in.
        battleMember.MainSpriteName = GFunction.GetCharHeadPicName((ushort)charData.CardID);
        battleMember.Index = charData.Index;
        battleMember.Level = (ObscuredInt)(ushort)charData.Level;
        battleMember.BreakCount = charData.Rank;
        battleMember.teamIdx = (ObscuredByte)(byte)bagTeamIdx;

        setBattleChar(ref battleMember, (int)battleMember.Level, (byte)battleMember.BreakCount, (ushort)charData.CardID, weaponID);

        battleMember.IsNpc = false;
        battleMember.IsBoss = false;

        // Equipment slots follow the same layout as SetBattleTeam: weapon at 0, armor at 1 to 5.
        setMyTeamWpAbility(ref battleMember, (int)charData.EquipmentIndex[0]);
        setMyTeamArmorAbility(ref battleMember, (int)charData.EquipmentIndex[1], EEftLevel.Head);
        setMyTeamArmorAbility(ref battleMember, (int)charData.EquipmentIndex[2], EEftLevel.Body);
        setMyTeamArmorAbility(ref battleMember, (int)charData.EquipmentIndex[3], EEftLevel.Pants);
        setMyTeamArmorAbility(ref battleMember, (int)charData.EquipmentIndex[4], EEftLevel.Hand);
        setMyTeamArmorAbility(ref battleMember, (int)charData.EquipmentIndex[5], EEftLevel.Other);

        // 적용 스킬 추가
        for (int i = 0; i < battleCharData.charSkill.Length; i++)
        {
            if ((ushort)battleCharData.charSkill[i].skillID == 0)
                break;

            // Same stage-clear gate as the main team's own characters.
            if ((uint)battleCharData.charSkill[i].stageID != 0 && !GFunction.ChkStageAllClear((int)(uint)battleCharData.charSkill[i].stageID))
                continue;

            setEquipEftAbility(ref battleMember, getSkillEftList((ushort)battleCharData.charSkill[i].skillID).ToArray(), 11, false);
        }

        // Support members are stored in their own array, which setLeaderSkill and setExploreBuff
        // also update.
        BattleSys.SupTeam[supTeamIdx] = battleMember;
    }

    // 상대 팀 준비
    public static void SetPvpTeam(byte standIdx, TPvpInfo playerInfo)
    {
        // Builds a PvP opponent from stored equipment values, using the same skillOn gating as the
        // friend partner, and stores it in EnemyTeam.
        TCharacter_BattleData battleMember = new TCharacter_BattleData(true);

        TBattleCharData battleCharData = GFunction.GetBattleCharData((ushort)playerInfo.charID);

        // An opponent without a weapon card is logged and not placed.
        if((ushort)playerInfo.weapon.cardID == 0)
        {
            BattleSys.ShowBattleLogWarning(standIdx + "번째 전투팀 - 상대 팀의 " + playerInfo.charID + "번 캐릭터 데이터가 없습니다");
            return;
        }

        battleMember.Index = int.MaxValue;
        battleMember.Level = (ObscuredInt)(ushort)playerInfo.lv;
        battleMember.BreakCount = playerInfo.breakCount;
        // teamIdx comes from the opponent's stand value instead of the local slot number.
        battleMember.teamIdx = playerInfo.stand;

        // Level and break count are passed straight from playerInfo, matching the values stored on
        // the member above.
        setBattleChar(ref battleMember, (ushort)playerInfo.lv, (byte)playerInfo.breakCount, (ushort)playerInfo.charID, (ushort)playerInfo.weapon.cardID);
			
        battleMember.IsNpc = true;
        battleMember.IsBoss = false;
        
        // Stored enhanced values and attack order are used, so opponent equipment adds no random
        // rolls beyond those inside effect cases.
        setPvpWpAbility(ref battleMember, playerInfo.weapon, playerInfo.atkOrder);
        setPvpArmorAbility(ref battleMember, playerInfo.armor[0], EEftLevel.Head);
        setPvpArmorAbility(ref battleMember, playerInfo.armor[1], EEftLevel.Body);
        setPvpArmorAbility(ref battleMember, playerInfo.armor[2], EEftLevel.Pants);
        setPvpArmorAbility(ref battleMember, playerInfo.armor[3], EEftLevel.Hand);
        setPvpArmorAbility(ref battleMember, playerInfo.armor[4], EEftLevel.Other);

        // 적용 스킬 추가
        for (int i = 0; i < battleCharData.charSkill.Length; i++)
        {
            if ((ushort)battleCharData.charSkill[i].skillID == 0)
                break;

            // Skill i is enabled by bit i + 1 of the opponent's skillOn byte.
            if (GFunction.GetBit0_7((byte)playerInfo.skillOn, i + 1) != 1)
                continue;

            setEquipEftAbility(ref battleMember, getSkillEftList((ushort)battleCharData.charSkill[i].skillID).ToArray(), 11, false);
        }
		
        // standIdx is a model index and is converted to an EnemyTeam slot through modelToTeamIdx.
        BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(standIdx)] = battleMember;
    }

    // 장착된 스킬 발동 EFT 모두 반환
    public static List<TEquipEft> getSkillEftList(ushort skillID)
    {
        // Expands a skill ID into one effect entry per record returned by BattleSys.getSkillList,
        // in that order.
        List<TEquipEft> returnVal = new List<TEquipEft>();
        List<int> resultQuery = BattleSys.getSkillList(skillID);

        for (int j = 0; j < resultQuery.Count; j++)
        {
            TSkill skill = GFunction.GetSkillData(resultQuery[j]);
            
            // Effect 65 gets a new parameter array: slot 0 holds the skill's own ID and slot 2
            // keeps the chance percent, so case 65 stores the skill ID as buffVal1. The new array
            // keeps the length of skillPar, and the other slots are left at their default.
            if((ushort)skill.skillEffID == 65)
            {
                ObscuredUShort[] param = new ObscuredUShort[skill.skillPar.Length];
                param[0] = skill.skillID;
                param[2] = skill.skillPar[2];
                returnVal.Add(new TEquipEft { skillEftID = skill.skillEffID, parms = param});
            }
            else
                returnVal.Add(new TEquipEft { skillEftID = skill.skillEffID, parms = skill.skillPar});
        }

        return returnVal;
    }

    // 연결 배틀 보정치
    static void setConnectBonus(ref TCharacter_BattleData battleMember)
    {
        // Scales attack and defence by the number of connected players, rounding down: 1 gives
        // 1.1, 2 gives 1.2, 3 gives 1.3, and any other count leaves them unchanged. For example,
        // attack 1000 with 2 players becomes 1200.
        int memberNum = ConnectBattle.mPlayerNum;

        switch (memberNum)
        {
            case 1:
                battleMember.atk = (ObscuredInt)Mathf.FloorToInt((int)battleMember.atk * 1.1f);
                battleMember.def = (ObscuredInt)Mathf.FloorToInt((int)battleMember.def * 1.1f);
                break;
            case 2:
                battleMember.atk = (ObscuredInt)Mathf.FloorToInt((int)battleMember.atk * 1.2f);
                battleMember.def = (ObscuredInt)Mathf.FloorToInt((int)battleMember.def * 1.2f);
                break;
            case 3:
                battleMember.atk = (ObscuredInt)Mathf.FloorToInt((int)battleMember.atk * 1.3f);
                battleMember.def = (ObscuredInt)Mathf.FloorToInt((int)battleMember.def * 1.3f);
                break;
        }
    }

    // 길드 보정치
    static void setGuildBonus(ref TCharacter_BattleData battleMember)
    {
        // Members of no guild get no bonus.
        if (!GFunction.ChkIsInGuild())
            return;

        // Base values are recomputed from the schema so the guild percentage ignores equipment
        // bonuses.
        TBattleCharData battleCharData = GFunction.GetBattleCharData((ushort)battleMember.CardId);

        // Each facility adds a share of the matching base value in units of 0.01 percent: base
        // attack 800 with a facility value of 500 adds floor(800 * 500 * 0.0001) = 40.
        if (GData.mSelfGuildData.guildAtkBaseLv > 0)
        {
            int iAtk = (int)GFunction.GetCharAtk(battleCharData.atk, (int)battleMember.Level, (byte)battleCharData.rareVal, (byte)battleMember.BreakCount);
            battleMember.atk = (ObscuredInt)(battleMember.atk + Mathf.FloorToInt(iAtk * GFunction.GetGuildFacilityValue(2, GData.mSelfGuildData.guildAtkBaseLv) * 0.0001f));
        }
        if (GData.mSelfGuildData.guildDefBaseLv > 0)
        {
            int iDef = (int)GFunction.GetCharAtk(battleCharData.def, (int)battleMember.Level, (byte)battleCharData.rareVal, (byte)battleMember.BreakCount);
            battleMember.def = (ObscuredInt)(battleMember.def + Mathf.FloorToInt(iDef * GFunction.GetGuildFacilityValue(3, GData.mSelfGuildData.guildDefBaseLv) * 0.0001f));
        }

        if (GData.mSelfGuildData.guildEnergyBaseLv > 0)
        {
            int iHp = (int) GFunction.GetCharAtk(battleCharData.hp, (int)battleMember.Level, (byte)battleCharData.rareVal, (byte)battleMember.BreakCount);
            battleMember.Hp_Max = (ObscuredInt)(battleMember.Hp_Max + Mathf.FloorToInt(iHp * GFunction.GetGuildFacilityValue(4, GData.mSelfGuildData.guildEnergyBaseLv) * 0.0001f));
            // HP is refilled here because this method does not pass through setEquipEftAbility,
            // which normally refills it.
            battleMember.Hp_Now = battleMember.Hp_Max;
        }
    }

    // 특수전 능력
    public static void setLeaderSkill(TSkillUnlock leaderSkill, bool isEnemy)
    {
        // Applies one leader skill to every existing or dead member of one side, after the teams
        // have been filled. The effect list is built once, and a new array is made for each
        // member.
        List<TEquipEft> skillEft = getSkillEftList((ushort)leaderSkill.skillID);

        if (isEnemy)
        {
            // 적 팀 적용
            for (byte index = (byte)BattleConst.MAX_PEOPLE_NUM; index < (byte)BattleConst.ENEMY_MAX_PEOPLE; index++)
            {
                // Skips only slots that neither exist nor are dead; the loop runs over enemy model
                // indices, which modelToTeamIdx maps to EnemyTeam slots.
                if (!BattleSys.isCharExist(index) && !BattleSys.isCharDead(index))
                    continue;

                // Enemy members get the skill at level 9 with isPveAi true.
                setEquipEftAbility(ref BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(index)], skillEft.ToArray(), 9, true);
            }
        }
        else
        {
            for (byte index = 0; index < (byte)BattleConst.MAX_PEOPLE_NUM; index++)
            {
                // 아군 배틀 팀에 적용
                if (BattleSys.isCharExist(index) || BattleSys.isCharDead(index))
                    setEquipEftAbility(ref BattleSys.BattleTeam[index], skillEft.ToArray(), 9, false);

                // 아군 보조 팀에 적용
                if (BattleSys.isSupExist(index) || BattleSys.isSupDead(index))
                    setEquipEftAbility(ref BattleSys.SupTeam[index], skillEft.ToArray(), 9, false);
            }
        }
    }

    // 지형 효과
    public static void setExploreBuff()
    {
        // Applies every skill ID listed in BattleSys.exploreBuff to the player's battle and
        // support teams at effect level 2. A member receives one application per listed skill, and
        // each one refills its HP.
        List<TEquipEft> skillEft;

        // 진영별 버프 스킬.
        for (int i = 0; i < BattleSys.exploreBuff.Count; i++)
        {
            // The stored value is converted to int and then to ushort before the lookup.
            skillEft = getSkillEftList((ushort)(int)BattleSys.exploreBuff[i]);

            for (byte index = 0; index < (byte)BattleConst.MAX_PEOPLE_NUM; index++)
            {
                // 내 전투팀
                if (BattleSys.isCharExist(index) || BattleSys.isCharDead(index))
                    setEquipEftAbility(ref BattleSys.BattleTeam[index], skillEft.ToArray(), 2, false);

                // 내 보조팀
                if (BattleSys.isSupExist(index) || BattleSys.isCharDead(index))
                    setEquipEftAbility(ref BattleSys.SupTeam[index], skillEft.ToArray(), 2, false);
            }
        }
    }

    /// <summary>
    /// Loads the battle item bag for the fight. Equipped items are copied from the inventory by
    /// slot, tutorial steps can replace the whole bag, and story battles then restore saved counts.
    /// </summary>
    public static void SetItem()
    {
        
        // 나의 전투 아이템
        for (int i = 0; i < GData.PlayerBattleItemBag.Length; i++)
        {
            // 전투 아이템의 인덱스가 -1(즉 장착하지 않은 경우)
            if ((int)GData.PlayerBattleItemBag[i].bagIndex == -1)
                continue;

            // 나의 전투 아이템의 인벤토리 인덱스 값을 받아옴
            BattleSys.mBattleItemBag[i] = GFunction.FindItemByIndex((int)GData.PlayerBattleItemBag[i].bagIndex);
            // 전투 아이템(카드)의 개수
            BattleSys.mBattleItemBag[i].ItemCount = (ObscuredUShort)(ushort)(byte)GData.PlayerBattleItemBag[i].itemCount;
        }

        // Tutorial overrides run after the normal copy and replace every slot; if both steps pass,
        // the second block's result is the one kept.
        if (GData.mIsNovice)
        {
            // 튜토리얼(본진강습작전) 때문에 넣은 코드
            if (UI_NoviceTeaching.CheckStep(201, -1) > 0)
            {
                // Every slot is reset and only slot 0 gets item 1 with a count of 1.
                for (int i = 0; i < BattleSys.mBattleItemBag.Length; i++)
                {
                    BattleSys.mBattleItemBag[i] = new TItemData(true);

                    if (i == 0)
                    {
                        BattleSys.mBattleItemBag[i].Index = 0;
                        BattleSys.mBattleItemBag[i].ItemId = 1;
                        BattleSys.mBattleItemBag[i].ItemCount = (ushort)1;
                    }
                }
            }

            if (UI_NoviceTeaching.CheckStep(205, -1) > 0)
            {
                for (int i = 0; i < BattleSys.mBattleItemBag.Length; i++)
                {
                    BattleSys.mBattleItemBag[i] = new TItemData(true);

                    if (i == 0)
                    {
                        BattleSys.mBattleItemBag[i].Index = 0;
                        BattleSys.mBattleItemBag[i].ItemId = 1;
                        // In the second tutorial step the count is 0 once the tutorial records the
                        // item as used, so it cannot be used again.
                        BattleSys.mBattleItemBag[i].ItemCount = (ushort)(MonoSingleton<UI_NoviceTeaching>.Inst.mIsItemUsed ? 0 : 1);
                    }
                }
            }
        }

        // Story battles restore item counts saved in BattleMemory, matched by inventory index,
        // after the tutorial overrides.
        if ((int)BattleSys.battleMode == (int)EBattle.Story)
        {
            // 저장된 아이템 개수 반영
            List<TItemMemoryInfo> readItem = new List<TItemMemoryInfo>(BattleMemory.loadItem);

            for (int i = 0; i < readItem.Count; i++)
            {
                // Saved entries whose index matches no slot in the bag are ignored.
                int index = Array.FindIndex(BattleSys.mBattleItemBag, x => (int)x.Index == (int)readItem[i].idx);
                if (index < 0)
                    continue;

                BattleSys.mBattleItemBag[index].ItemCount = readItem[i].itemCount;
            }
        }
    }
}
