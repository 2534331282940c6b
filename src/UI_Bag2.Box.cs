/*
 * Picks the text for one slot of the bag list on screen, or null for none, from the bag kind
 * (mBagKind), the screen mode (mBagState) and the item at Index. The item comes from the list that
 * matches the kind. The checks for the current mode run in a fixed order, and the first one that
 * holds returns its string. Character and other-item bags return inside the switch. A weapon or
 * armor that passes its checks falls through with its User_Index, and if it is owned the result is
 * the owner's name cut to four characters.
 */
using System;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
    /// <summary>
    /// Index is a position in the list for the current kind (mCharacterBag, mEquipWeaponBag,
    /// mEquipDefBag or mOtherBag), not the item's own Index field. A null result means the slot
    /// gets no text.
    /// </summary>
    string Box_CheckBoxForSelect(int Index)
    {
        // -1 means "no owner" here and also matches the unowned value of User_Index. Only the
        // equipment branches assign it; every other branch returns before the owner lookup at the
        // end.
        int ownerIndex = -1;

        switch (mBagKind)
        {
            case E_BagKind.CharacterBag:
                {
                    // From here on, membership tests use tCharacter.Index, the character's own id,
                    // not the bag position passed in.
                    TCharacterData tCharacter = mCharacterBag[Index];
                    TBattleCharData battleChar;

                    switch (mBagState)
                    {
                        // Because each test returns, order decides the text. A character that is
                        // both in the infirmary list and in mBattleMember gets the 50062 string,
                        // never 20051.
                        case E_BagState.Normal:
                            // 입원 캐릭터라면
                            if (GData.mInfirmaryDataList.ContainsKey(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50062);
                            }
                            // 출격 캐릭터라면
                            if (mBattleMember.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(20051);
                            }
                            if (mExploreBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50033);
                            }
                            break;

                        case E_BagState.CharBattleSetting:
                            if (GData.mInfirmaryDataList.ContainsKey(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50062);
                            }
                            // A character with life exactly 0 is refused before the team and range
                            // checks run.
                            if (tCharacter.life == 0)
                            {
                                return GFunction.GetCommStr(50067);
                            }
                            if (mExploreBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50033);
                            }
                            // IsRange is checked after the explore-member test, so an out-of-range
                            // explore member still shows 50033 rather than 50066.
                            if (!IsRange(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50066);
                            }
                            // Walks every slot of the team being edited, so a character already
                            // placed in any position of mBattleSettingTeam gets 20051.
                            for (int a = 0; a < mBattleSettingTeam.charIdx.Length; a++)
                            {
                                if (tCharacter.Index == mBattleSettingTeam.charIdx[a])
                                {
                                    return GFunction.GetCommStr(20051);
                                }
                            }
                            break;

                        // Mirrors CharBattleSetting with the roles swapped. Members of the other
                        // mode's teams (mBattleMemberAll) show 20051, and members of the team
                        // being edited show 50033.
                        case E_BagState.CharExploreBattleSetting:
                            if (GData.mInfirmaryDataList.ContainsKey(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50062);
                            }
                            if (tCharacter.life == 0)
                            {
                                return GFunction.GetCommStr(50067);
                            }
                            if (mBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(20051);
                            }
                            if (!IsRange(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50066);
                            }
                            for (int b = 0; b < mBattleSettingTeam.charIdx.Length; b++)
                            {
                                if (tCharacter.Index == mBattleSettingTeam.charIdx[b])
                                {
                                    return GFunction.GetCommStr(50033);
                                }
                            }
                            break;

                        // The character chosen as the base (Get_SelectIndex) is tested first, so
                        // it always shows 20052 whatever else applies to it.
                        case E_BagState.Strengthen1:
                            // 선택된 캐릭터라면
                            if (tCharacter.Index == Get_SelectIndex)
                            {
                                return GFunction.GetCommStr(20052);
                            }
                            if (GData.mInfirmaryDataList.ContainsKey(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50062);
                            }
                            if (mBattleMember.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(20051);
                            }
                            if (mExploreBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50033);
                            }
                            break;

                        // Get_SelectIndexS holds the characters already picked in this step. They
                        // are checked first and show 20052.
                        case E_BagState.Strengthen2:
                            if (Get_SelectIndexS.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(20052);
                            }
                            battleChar = tCharacter.BattleData();
                            // A character with canSell equal to 1 is refused unless
                            // GFunction.IsSameChar matches it with the selected base. For example,
                            // canSell 1 and no match gives 20056, while canSell 0 goes on to the
                            // checks below.
                            if (battleChar.canSell == 1 && !GFunction.IsSameChar(Get_SelectIndex, tCharacter.BattleData()))
                            {
                                return GFunction.GetCommStr(20056);
                            }
                            if (GData.mInfirmaryDataList.ContainsKey(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50062);
                            }
                            if (mBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(20051);
                            }
                            if (mExploreBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50033);
                            }
                            break;

                        // Unlike Strengthen1, evolution does not check the infirmary or
                        // mBattleMember. It checks the selected base, the exceed table and explore
                        // members, in that order.
                        case E_BagState.Evolution:
                            if (tCharacter.Index == Get_SelectIndex)
                            {
                                return GFunction.GetCommStr(20052);
                            }
                            // Only characters whose CardID is a key in mCharExceedDic can pass.
                            // The ushort cast keeps the low 16 bits, so the key is CardID modulo
                            // 65536.
                            if (!GData.mCharExceedDic.ContainsKey((ushort)tCharacter.CardID))
                            {
                                return GFunction.GetCommStr(20055);
                            }
                            if (mExploreBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50033);
                            }
                            break;

                        // The infirmary and battle-member checks come before the sale flag. A
                        // hospitalized character that is not for sale therefore shows 50062, not
                        // 20056.
                        case E_BagState.Sell:
                            if (GData.mInfirmaryDataList.ContainsKey(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50062);
                            }
                            if (mBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(20051);
                            }
                            battleChar = tCharacter.BattleData();
                            // Sell refuses characters not for sale (canSell other than 1), as
                            // Box_CheckBoxMask masks them.
                            if (battleChar.canSell != 1)
                            {
                                return GFunction.GetCommStr(20056);
                            }
                            // mSelectIndex holds the items already marked for sale, which show
                            // 20052.
                            if (mSelectIndex.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(20052);
                            }
                            if (mExploreBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50033);
                            }
                            break;

                        // npcID 10001 skips both the full-life test and the already-hospitalized
                        // test, but still goes through the battle and explore member tests.
                        case E_BagState.Infirmary:
                            battleChar = tCharacter.BattleData();
                            // Full life means life at or above lifeVal. For example, life 100 with
                            // lifeVal 100 gives 50063, and life 99 goes on to the next test.
                            if (tCharacter.life >= battleChar.lifeVal && battleChar.npcID != 10001)
                            {
                                return GFunction.GetCommStr(50063);
                            }
                            // 입원 캐릭터라면
                            if (GData.mInfirmaryDataList.ContainsKey(tCharacter.Index) && battleChar.npcID != 10001)
                            {
                                return GFunction.GetCommStr(50062);
                            }
                            if (mBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(20051);
                            }
                            if (mExploreBattleMemberAll.Contains(tCharacter.Index))
                            {
                                return GFunction.GetCommStr(50033);
                            }
                            break;
                    }
                    // Reached when no check matched, and also for any mBagState that has no case
                    // above, so such modes put no text on character slots.
                    return null;
                }

            // Weapon branches that do not return store User_Index in ownerIndex. The owner lookup
            // after the switch then turns it into a name.
            case E_BagKind.EquipmentBag_Atk:
                {
                    var equip_wp = mEquipWeaponBag[Index];

                    switch (mBagState)
                    {
                        // EqSelWpIdx is the weapon already chosen as the target, so the target
                        // itself shows 20052.
                        case E_BagState.WpForging:
                            if (EqSelWpIdx == equip_wp.Index)
                            {
                                return GFunction.GetCommStr(20052);
                            }
                            // The weapon must have its EquipmentID, cast to ushort, as a key in
                            // mForgingBaseWpDic. Any other weapon shows 10028.
                            if (!GData.mForgingBaseWpDic.ContainsKey((ushort)equip_wp.EquipmentID))
                            {
                                return GFunction.GetCommStr(10028);
                            }
                            ownerIndex = equip_wp.User_Index;
                            break;

                        // An unowned weapon returns here, with 20052 if already picked or null
                        // otherwise. An owned one goes on to show its owner's name.
                        case E_BagState.Sell:
                            if (equip_wp.User_Index == -1)
                            {
                                if (mSelectIndex.Contains(equip_wp.Index))
                                {
                                    return GFunction.GetCommStr(20052);
                                }
                                return null;
                            }
                            ownerIndex = equip_wp.User_Index;
                            break;

                        case E_BagState.EqReform:
                            if (EqSelWpIdx == equip_wp.Index)
                            {
                                return GFunction.GetCommStr(20052);
                            }
                            // A rareVal below 3 is refused. For example, 2 gives 10029, while 3
                            // and above fall through to the owner check.
                            if (equip_wp.WeaponData.rareVal < 3)
                            {
                                return GFunction.GetCommStr(10029);
                            }
                            ownerIndex = equip_wp.User_Index;
                            break;

                        // Recast and reorder share one rule: only the weapon already chosen is
                        // marked, and any other shows its owner if it has one.
                        case E_BagState.WpRecast:
                        case E_BagState.WpReorder:
                            if (EqSelWpIdx == equip_wp.Index)
                            {
                                return GFunction.GetCommStr(20052);
                            }
                            ownerIndex = equip_wp.User_Index;
                            break;

                        // An unowned weapon shows nothing. mPort_Weapon's own weapon shows 20054,
                        // and any other owned weapon shows its owner.
                        case E_BagState.WAO_BattleChoose:
                            if (equip_wp.User_Index == -1)
                            {
                                return null;
                            }
                            if (equip_wp.Index == mPort_Weapon.Index)
                            {
                                return GFunction.GetCommStr(20054);
                            }
                            ownerIndex = equip_wp.User_Index;
                            break;

                        case E_BagState.EqEnhance:
                            if (EqSelWpIdx == equip_wp.Index)
                            {
                                return GFunction.GetCommStr(20052);
                            }
                            // Levels 0 to 4 pass, and level 5 or higher shows 10016.
                            if (equip_wp.Level >= 5)
                            {
                                return GFunction.GetCommStr(10016);
                            }
                            ownerIndex = equip_wp.User_Index;
                            break;

                        // EquipmentIndex[0] of Get_SaveCharData is the weapon slot. The armor
                        // branch checks slots 1 and up against the same array.
                        case E_BagState.SpeedWear:
                            if (equip_wp.Index == Get_SaveCharData.EquipmentIndex[0])
                            {
                                return GFunction.GetCommStr(20054);
                            }
                            // Equipment already worn by mPort_Character shows nothing rather than
                            // that character's name.
                            if (equip_wp.User_Index == mPort_Character.Index)
                            {
                                return null;
                            }
                            ownerIndex = equip_wp.User_Index;
                            break;

                        // In any mode without a case, a weapon shows only its owner's name, or
                        // nothing when unowned.
                        default:
                            ownerIndex = equip_wp.User_Index;
                            break;
                    }
                }
                break;

            // Follows the same pattern as the weapon branch, but uses mEquipDefBag, EqSelArIdx,
            // mPort_Armor and ArmorData.
            case E_BagKind.EquipmentBag_Def:
                {
                    var equip_def = mEquipDefBag[Index];

                    switch (mBagState)
                    {
                        case E_BagState.WAO_BattleChoose:
                            if (equip_def.User_Index == -1)
                            {
                                return null;
                            }
                            if (equip_def.Index == mPort_Armor.Index)
                            {
                                return GFunction.GetCommStr(20054);
                            }
                            ownerIndex = equip_def.User_Index;
                            break;

                        case E_BagState.SpeedWear:
                            // Starts at 1 because slot 0 of EquipmentIndex is the one the weapon
                            // branch checks. Any match in the remaining slots shows 20054.
                            for (int n = 1; n < Get_SaveCharData.EquipmentIndex.Length; n++)
                            {
                                if (Get_SaveCharData.EquipmentIndex[n] == equip_def.Index)
                                {
                                    return GFunction.GetCommStr(20054);
                                }
                            }
                            if (equip_def.User_Index == mPort_Character.Index)
                            {
                                return null;
                            }
                            ownerIndex = equip_def.User_Index;
                            break;

                        // This is the same rule as weapon Sell: unowned armor shows 20052 or null,
                        // and owned armor shows its owner.
                        case E_BagState.Sell:
                            if (equip_def.User_Index == -1)
                            {
                                if (mSelectIndex.Contains(equip_def.Index))
                                {
                                    return GFunction.GetCommStr(20052);
                                }
                                return null;
                            }
                            ownerIndex = equip_def.User_Index;
                            break;

                        // The target armor shows 20052, and armor at level 5 or higher is refused.
                        // This is the same level limit as weapons, but with a fixed string instead
                        // of a GetCommStr lookup.
                        case E_BagState.EqEnhance:
                            if (EqSelArIdx == equip_def.Index)
                            {
                                return GFunction.GetCommStr(20052);
                            }
                            if (equip_def.Level >= 5)
                            {
                                return "UNREADABLE_STRING";
                            }
                            ownerIndex = equip_def.User_Index;
                            break;

                        case E_BagState.EqReform:
                            if (EqSelArIdx == equip_def.Index)
                            {
                                return GFunction.GetCommStr(20052);
                            }
                            // The same rareVal threshold of 3 applies as for weapons, with the
                            // same 10029 string.
                            if (equip_def.ArmorData.rareVal < 3)
                            {
                                return GFunction.GetCommStr(10029);
                            }
                            ownerIndex = equip_def.User_Index;
                            break;

                        default:
                            ownerIndex = equip_def.User_Index;
                            break;
                    }
                }
                break;

            // Other items never reach the owner lookup. They can only show a selection mark in
            // these two modes, and null in any other mode.
            case E_BagKind.OtherItemBag:
                if (mBagState == E_BagState.WAO_BattleChoose)
                {
                    if (mSelectIndex.Contains(mOtherBag[Index].Index))
                    {
                        return GFunction.GetCommStr(20053);
                    }
                }
                else if (mBagState == E_BagState.Sell)
                {
                    // In Sell, picked items are tracked as keys of mSelectIndex_Count rather than
                    // in mSelectIndex, so the key decides the mark.
                    if (mSelectIndex_Count.ContainsKey(mOtherBag[Index].Index))
                    {
                        return GFunction.GetCommStr(20052);
                    }
                }
                return null;

            // Any bag kind without a case gets no text.
            default:
                return null;
        }

        // Only equipment reaches this point. Unowned items (User_Index -1) get no text.
        if (ownerIndex == -1)
        {
            return null;
        }

        // The owner is found from the character id stored in the item's User_Index.
        var eq_character = GFunction.FindCharacterByIndex(ownerIndex);
        string ownerName = eq_character.Name;
        // Names longer than four characters are cut. For example, "ABCDEFG" becomes "ABCD", while
        // a name of four or fewer characters is returned whole.
        if (ownerName.Length > 4)
        {
            return ownerName.Substring(0, 4);
        }
        return ownerName;
    }
}
