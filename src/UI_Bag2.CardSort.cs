/*
 * Reshapes and sorts the bag lists behind this bag screen. SpecialFix adjusts mCharacterBag,
 * mOtherBag, mEquipWeaponBag or mEquipDefBag according to mBagState and mBagKind: it drops
 * characters, appends a placeholder item, or rewrites User_Index on equipment to match the
 * character in mPort_Character. CardSort picks one list by mBagKind and sorts it in place with a
 * stored Comparison chosen by sort kind and direction flag. It then calls TopData when mCardSort
 * is 1 and TopBoxSpecial every time. CardSort reorders the whole list, so calling it after
 * SpecialFix moves any entry SpecialFix inserted at the front.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 背包界面
/// </summary>
public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
    /// <summary>
    /// Applies per-state corrections to the current bag list. States and kinds that no case matches
    /// leave every list untouched.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SpecialFix()
    {
        switch (mBagState)
        {
            // Rebuilds mCharacterBag as a new list rather than removing in place, so the loop
            // index never shifts while entries are being skipped.
            case E_BagState.Morale:
            {
                List<TCharacterData> cacheCharacterList = new List<TCharacterData>();
                for (int charIndex = 0; charIndex < mCharacterBag.Count; charIndex++)
                {
                    TBattleCharData npcData = mCharacterBag[charIndex].BattleData();
                    // Characters whose battle npcID, read as ushort, equals 10001 are left out of
                    // the rebuilt list.
                    if ((ushort)npcData.npcID == 10001)
                        continue;
                    TBattleCharData raceData = mCharacterBag[charIndex].BattleData();
                    // Characters whose battle race, read as byte, equals 9 are also left out; a
                    // character is kept only when neither test matches.
                    if ((byte)raceData.race == 9)
                        continue;
                    // Kept entries are added as Copy() results, so mCharacterBag ends up holding
                    // copies rather than the entries it held before.
                    cacheCharacterList.Add(mCharacterBag[charIndex].Copy());
                }
                mCharacterBag = cacheCharacterList;
                break;
            }
            case E_BagState.WAO_BattleChoose:
                switch (mBagKind)
                {
                    case E_BagKind.OtherItemBag:
                    {
                        // Appends one empty item with Index -2 at the end of mOtherBag; -2 differs
                        // from the -1 that the equipment branches use for an empty slot.
                        TItemData emptyItem = new TItemData(true);
                        emptyItem.Index = -2;
                        mOtherBag.Add(emptyItem);
                        break;
                    }
                    case E_BagKind.EquipmentBag_Atk:
                    {
                        // Looks up the character by mPort_Character.Index and works on a copy;
                        // only the bag entries are changed, never this character.
                        TCharacterData owner = GFunction.FindCharacterByIndex((int)mPort_Character.Index).Copy();
                        // Clears the old weapon only when slot 0 holds a weapon (not -1) and it
                        // differs from mPort_Weapon. If they are equal, the weapon keeps its user
                        // and is only moved below.
                        if ((int)mPort_Weapon.Index != (int)owner.EquipmentIndex[0] && (int)owner.EquipmentIndex[0] != -1)
                        {
                            // No break here, so every weapon whose Index matches slot 0 gets
                            // User_Index -1, not just the first.
                            for (int weaponIndex = 0; weaponIndex < mEquipWeaponBag.Count; weaponIndex++)
                            {
                                if ((int)mEquipWeaponBag[weaponIndex].Index != (int)owner.EquipmentIndex[0])
                                    continue;
                                // The element is read, changed and written back, so the change
                                // lands in the list whether or not TWeaponData is a value type.
                                TWeaponData oldWeapon = mEquipWeaponBag[weaponIndex];
                                oldWeapon.User_Index = -1;
                                mEquipWeaponBag[weaponIndex] = oldWeapon;
                            }
                        }
                        // Contains and Remove rely on TWeaponData equality. Remove takes out the
                        // first equal entry, and the port weapon then goes back in at index 0 with
                        // User_Index set to the port character.
                        if ((int)mPort_Weapon.Index != -1 && mEquipWeaponBag.Contains(mPort_Weapon))
                        {
                            mEquipWeaponBag.Remove(mPort_Weapon);
                            TWeaponData newWeapon = mPort_Weapon;
                            newWeapon.User_Index = (int)mPort_Character.Index;
                            mEquipWeaponBag.Insert(0, newWeapon);
                        }
                        break;
                    }
                    case E_BagKind.EquipmentBag_Def:
                    {
                        TCharacterData owner = GFunction.FindCharacterByIndex((int)mPort_Character.Index).Copy();
                        int equippedIndex = (int)owner.EquipmentIndex[(int)mPort_ArmorKind];
                        // Same as the weapon branch, but on the armor slot numbered by
                        // mPort_ArmorKind. Example: mPort_ArmorKind 2 with EquipmentIndex[2] = 15
                        // and mPort_Armor.Index 20 resets the bag armor with Index 15.
                        if (equippedIndex != -1 && equippedIndex != (int)mPort_Armor.Index)
                        {
                            for (int armorIndex = 0; armorIndex < mEquipDefBag.Count; armorIndex++)
                            {
                                if ((int)mEquipDefBag[armorIndex].Index != (int)owner.EquipmentIndex[(int)mPort_ArmorKind])
                                    continue;
                                TArmorData oldArmor = mEquipDefBag[armorIndex];
                                oldArmor.User_Index = -1;
                                mEquipDefBag[armorIndex] = oldArmor;
                                // Unlike the weapon loop, this stops at the first matching armor,
                                // so a second entry with the same Index keeps its User_Index.
                                break;
                            }
                        }
                        // Moves the port armor to the front with User_Index set to the port
                        // character, as the weapon branch does.
                        if ((int)mPort_Armor.Index != -1 && mEquipDefBag.Contains(mPort_Armor))
                        {
                            mEquipDefBag.Remove(mPort_Armor);
                            TArmorData newArmor = mPort_Armor;
                            newArmor.User_Index = (int)mPort_Character.Index;
                            mEquipDefBag.Insert(0, newArmor);
                        }
                        break;
                    }
                }
                break;
            case E_BagState.SpeedWear:
                if (mBagKind == E_BagKind.EquipmentBag_Atk)
                {
                    // Unlike WAO_BattleChoose, this clears the owner's slot 0 weapon without
                    // comparing it to mPort_Weapon, and puts nothing back at the front.
                    TCharacterData owner = GFunction.FindCharacterByIndex((int)mPort_Character.Index).Copy();
                    if ((int)owner.EquipmentIndex[0] != -1)
                    {
                        for (int weaponIndex = 0; weaponIndex < mEquipWeaponBag.Count; weaponIndex++)
                        {
                            if ((int)mEquipWeaponBag[weaponIndex].Index != (int)owner.EquipmentIndex[0])
                                continue;
                            TWeaponData oldWeapon = mEquipWeaponBag[weaponIndex];
                            oldWeapon.User_Index = -1;
                            mEquipWeaponBag[weaponIndex] = oldWeapon;
                        }
                    }
                }
                else if (mBagKind == E_BagKind.EquipmentBag_Def)
                {
                    // Starts at slot 1 because slot 0 is the slot the weapon branches compare
                    // against weapons. Each later slot frees at most one matching armor from the
                    // Get_SaveCharData slots.
                    for (int slot = 1; slot < Get_SaveCharData.EquipmentIndex.Length; slot++)
                    {
                        for (int armorIndex = 0; armorIndex < mEquipDefBag.Count; armorIndex++)
                        {
                            if ((int)Get_SaveCharData.EquipmentIndex[slot] != (int)mEquipDefBag[armorIndex].Index)
                                continue;
                            TArmorData oldArmor = mEquipDefBag[armorIndex];
                            oldArmor.User_Index = -1;
                            mEquipDefBag[armorIndex] = oldArmor;
                            break;
                        }
                    }
                }
                break;
            case E_BagState.Strengthen2:
                // A select index of -1 means nothing is removed. Otherwise the first entry equal
                // to the looked-up character is removed, and nothing happens if none is equal.
                if (Get_SelectIndex != -1)
                    mCharacterBag.Remove(GFunction.FindCharacterByIndex(Get_SelectIndex));
                break;
        }
    }

    /// <summary>
    /// Wraps the single filter value in a new one-element list; the byte widens to ushort without
    /// loss, so 7 gives a list holding just 7.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private List<ushort> FilterCardOne(byte filterKind)
    {
        List<ushort> temp = new List<ushort>();
        temp.Add(filterKind);
        return temp;
    }

    // The sort orders under the names CardSort uses: the comparison methods of UI_Bag2.ValuesAndCompare.
    static readonly Comparison<TCharacterData> sortBySnAscending = CompareBySnAscending, sortBySnDescending = CompareBySnDescending,
        sortByRarityDescending = CompareByRarityDescending, sortByRarityAscending = CompareByRarityAscending, sortByLevelDescending = CompareByLevelDescending, sortByLevelAscending = CompareByLevelAscending;
    /// <summary>
    /// These are properties, not static fields, so each read evaluates the expression again and
    /// gives a fresh delegate.
    /// </summary>
    Comparison<TCharacterData> sortByCharData1Descending => CompareByCharData1Descending;
    Comparison<TCharacterData> sortByCharData1Ascending => CompareByCharData1Ascending;
    Comparison<TCharacterData> sortByCharData2Descending => CompareByCharData2Descending;
    Comparison<TCharacterData> sortByCharData2Ascending => CompareByCharData2Ascending;
    Comparison<TCharacterData> sortByCharData3Descending => CompareByCharData3Descending;
    Comparison<TCharacterData> sortByCharData3Ascending => CompareByCharData3Ascending;
    Comparison<TCharacterData> sortByCharData0Descending => CompareByCharData0Descending;
    Comparison<TCharacterData> sortByCharData0Ascending => CompareByCharData0Ascending;
    /// <summary>
    /// Weapon orders add attack as a key; the armor set below uses defense instead. Items only have
    /// serial and rarity orders.
    /// </summary>
    static readonly Comparison<TWeaponData> sortWeaponBySnAscending = CompareWeaponBySnAscending, sortWeaponBySnDescending = CompareWeaponBySnDescending,
        sortWeaponByRarityDescending = CompareWeaponByRarityDescending, sortWeaponByRarityAscending = CompareWeaponByRarityAscending, sortWeaponByAtkDescending = CompareWeaponByAtkDescending,
        sortWeaponByAtkAscending = CompareWeaponByAtkAscending, sortWeaponByLevelDescending = CompareWeaponByLevelDescending, sortWeaponByLevelAscending = CompareWeaponByLevelAscending;
    static readonly Comparison<TArmorData> sortArmorBySnAscending = CompareArmorBySnAscending, sortArmorBySnDescending = CompareArmorBySnDescending,
        sortArmorByRarityDescending = CompareArmorByRarityDescending, sortArmorByRarityAscending = CompareArmorByRarityAscending, sortArmorByDefDescending = CompareArmorByDefDescending,
        sortArmorByDefAscending = CompareArmorByDefAscending, sortArmorByLevelDescending = CompareArmorByLevelDescending, sortArmorByLevelAscending = CompareArmorByLevelAscending;
    static readonly Comparison<TItemData> sortItemBySnAscending = CompareItemBySnAscending, sortItemBySnDescending = CompareItemBySnDescending,
        sortItemByRarityDescending = CompareItemByRarityDescending, sortItemByRarityAscending = CompareItemByRarityAscending;

    /// <summary>
    /// Sorts the list chosen by mBagKind in place. List.Sort is not stable, so cards with equal
    /// keys can swap places between calls.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    //卡片排序
    void CardSort(int SortKind, bool UpOrDown)
    {
        switch (mBagKind)
        {
            case E_BagKind.CharacterBag:
                // Sort kinds 1 and 3 give the same serial order. A kind with no case here leaves
                // the list as it was, but the calls after the switch still run.
                switch (SortKind)
                {
                    case 1:
                    case 3:
                        // UpOrDown is not a plain ascending flag: true picks ascending for serial
                        // order but descending for rarity, the CharData keys and level.
                        if (UpOrDown)
                            mCharacterBag.Sort(sortBySnAscending);
                        else
                            mCharacterBag.Sort(sortBySnDescending);
                        break;
                    case 2:
                        if (UpOrDown)
                            mCharacterBag.Sort(sortByRarityDescending);
                        else
                            mCharacterBag.Sort(sortByRarityAscending);
                        break;
                    case 4:
                        if (UpOrDown)
                            mCharacterBag.Sort(sortByCharData1Descending);
                        else
                            mCharacterBag.Sort(sortByCharData1Ascending);
                        break;
                    case 5:
                        if (UpOrDown)
                            mCharacterBag.Sort(sortByCharData2Descending);
                        else
                            mCharacterBag.Sort(sortByCharData2Ascending);
                        break;
                    case 6:
                        if (UpOrDown)
                            mCharacterBag.Sort(sortByCharData3Descending);
                        else
                            mCharacterBag.Sort(sortByCharData3Ascending);
                        break;
                    case 7:
                        if (UpOrDown)
                            mCharacterBag.Sort(sortByCharData0Descending);
                        else
                            mCharacterBag.Sort(sortByCharData0Ascending);
                        break;
                    case 8:
                        if (UpOrDown)
                            mCharacterBag.Sort(sortByLevelDescending);
                        else
                            mCharacterBag.Sort(sortByLevelAscending);
                        break;
                }
                break;
            // Weapons accept kinds 1 to 4 and 9. Kind 4 sorts by attack, and kinds 5 to 8 do
            // nothing here.
            case E_BagKind.EquipmentBag_Atk:
                switch (SortKind)
                {
                    case 1:
                    case 3:
                        if (UpOrDown)
                            mEquipWeaponBag.Sort(sortWeaponBySnAscending);
                        else
                            mEquipWeaponBag.Sort(sortWeaponBySnDescending);
                        break;
                    case 2:
                        if (UpOrDown)
                            mEquipWeaponBag.Sort(sortWeaponByRarityDescending);
                        else
                            mEquipWeaponBag.Sort(sortWeaponByRarityAscending);
                        break;
                    case 4:
                        if (UpOrDown)
                            mEquipWeaponBag.Sort(sortWeaponByAtkDescending);
                        else
                            mEquipWeaponBag.Sort(sortWeaponByAtkAscending);
                        break;
                    // Level uses kind 9 for equipment, while the character bag uses 8 for level.
                    case 9:
                        if (UpOrDown)
                            mEquipWeaponBag.Sort(sortWeaponByLevelDescending);
                        else
                            mEquipWeaponBag.Sort(sortWeaponByLevelAscending);
                        break;
                }
                break;
            case E_BagKind.EquipmentBag_Def:
                switch (SortKind)
                {
                    case 1:
                    case 3:
                        if (UpOrDown)
                            mEquipDefBag.Sort(sortArmorBySnAscending);
                        else
                            mEquipDefBag.Sort(sortArmorBySnDescending);
                        break;
                    case 2:
                        if (UpOrDown)
                            mEquipDefBag.Sort(sortArmorByRarityDescending);
                        else
                            mEquipDefBag.Sort(sortArmorByRarityAscending);
                        break;
                    // Armor uses kind 5 for defense where weapons use 4 for attack, so the same
                    // button number can mean a different key per bag kind.
                    case 5:
                        if (UpOrDown)
                            mEquipDefBag.Sort(sortArmorByDefDescending);
                        else
                            mEquipDefBag.Sort(sortArmorByDefAscending);
                        break;
                    case 9:
                        if (UpOrDown)
                            mEquipDefBag.Sort(sortArmorByLevelDescending);
                        else
                            mEquipDefBag.Sort(sortArmorByLevelAscending);
                        break;
                }
                break;
            // Items accept only kinds 1 to 3, so any other kind leaves mOtherBag in its current
            // order.
            case E_BagKind.OtherItemBag:
                switch (SortKind)
                {
                    case 1:
                    case 3:
                        if (UpOrDown)
                            mOtherBag.Sort(sortItemBySnAscending);
                        else
                            mOtherBag.Sort(sortItemBySnDescending);
                        break;
                    case 2:
                        if (UpOrDown)
                            mOtherBag.Sort(sortItemByRarityDescending);
                        else
                            mOtherBag.Sort(sortItemByRarityAscending);
                        break;
                }
                break;
        }

        // Runs after the sort so TopData sees the new order, and only when mCardSort equals 1.
        if (mCardSort == 1)
            TopData();
        // Called after every sort request, even when no case matched and no list was sorted.
        TopBoxSpecial();
    }
}
