/*
 * Routes a tap on a bag box to the action that the bag's current mode calls for. Onclick_Box reads
 * the box GameObject's name as a position in whichever list mBagKind selects (characters, weapons,
 * armour or other items) and then branches on mBagState. Sell modes toggle entries in shared
 * selection collections. Equipment modes pass a weapon or armour Index, with -1 on the other side,
 * to the forging, machining and enhance pages. Pick modes store a character in a static field such
 * as Get_SaveCharData and close the bag page with closeLvAPage(1), so the page that opened the bag
 * reads the result from UI_Bag2's statics afterwards; the static helper classes at the end of the
 * file do the same, each through Info_CharacterSpecialStatus_AddCharData except UI_DpsFrame, which
 * only closes the page.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Bag2: UISingleton<UI_Bag2>
{


    /// <summary>
    /// StringUtil.ToInt turns the box name into a list position, so box N in the character bag
    /// stands for mCharacterBag[N]. The names must match the list currently shown, or the lookups
    /// read the wrong entry or go out of range. Most branches first ask Box_CheckBoxMask with that
    /// position and ignore masked boxes.
    /// </summary>
    void Onclick_Box(GameObject AA)
    {
        // A press that succeeded as a long click also ends in this handler; returning here keeps
        // it from counting as a tap as well.
        if (AA.GetComponent<Com_LongClick>().mCheckSuccess)
        {
            return;
        }

        switch (this.mBagState)
        {
            case E_BagState.Morale:

                // Morale has no mask check, so any character is looked up again by its Index and
                // kept in Get_SaveCharData. The equipment frame is then closed and the bag entry
                // is sent to the home page's morale slot.
                Get_SaveCharData = GFunction.FindCharacterByIndex((int)mCharacterBag[StringUtil.ToInt(AA.name)].Index);

                Info_SetEquipmentFrame_Close(null);
                UI_Home.SetMoraleChar(mCharacterBag[StringUtil.ToInt(AA.name)]);
                break;
            case E_BagState.Sell:

                // Each sell branch toggles an entry. A tap on an unselected entry adds it if there
                // is room, and a tap on a selected entry removes it. Box_UpdateBoxDataP redraws
                // the box only when the set has actually changed.
                switch (mBagKind)
                {
                    case E_BagKind.CharacterBag:
                        if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                        {
                            // The selection holds the entry's Index, not its box position, so the
                            // stored set does not depend on the order of the boxes.
                            if (mSelectIndex.Contains(mCharacterBag[StringUtil.ToInt(AA.name)].Index) == false)
                            {
                                // The character sell list is capped at a fixed 8, not at
                                // SellMaxCount as equipment is.
                                if (mSelectIndex.Count < 8)
                                {
                                    mSelectIndex.Add(mCharacterBag[StringUtil.ToInt(AA.name)].Index);
                                    Box_UpdateBoxDataP(AA);
                                }
                            }
                            else
                            {
                                mSelectIndex.Remove(mCharacterBag[StringUtil.ToInt(AA.name)].Index);
                                Box_UpdateBoxDataP(AA);
                            }

                        }

                        // The sell window's count and money are refreshed on every tap, as for
                        // equipment, including masked and full-list taps.
                        Info_SellObjectA_MoneyUpdate();
                        break;
                    case E_BagKind.EquipmentBag_Atk:
                        if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                        {
                            if (mSelectIndex.Contains(mEquipWeaponBag[StringUtil.ToInt(AA.name)].Index) == false)
                            {
                                // Weapons and armour share the single mSelectIndex set and the
                                // SellMaxCount cap. When the set is full, an unselected tap
                                // changes nothing, but the money refresh below still runs.
                                if (mSelectIndex.Count < SellMaxCount)
                                {
                                    mSelectIndex.Add(mEquipWeaponBag[StringUtil.ToInt(AA.name)].Index);
                                    Box_UpdateBoxDataP(AA);
                                }
                            }
                            else
                            {
                                mSelectIndex.Remove(mEquipWeaponBag[StringUtil.ToInt(AA.name)].Index);
                                Box_UpdateBoxDataP(AA);
                            }

                        }

                        Info_SellObjectA_MoneyUpdate();
                        break;

                    case E_BagKind.EquipmentBag_Def:
                        if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                        {
                            if (mSelectIndex.Contains(mEquipDefBag[StringUtil.ToInt(AA.name)].Index) == false)
                            {
                                if (mSelectIndex.Count < SellMaxCount)
                                {
                                    mSelectIndex.Add(mEquipDefBag[StringUtil.ToInt(AA.name)].Index);
                                    Box_UpdateBoxDataP(AA);
                                }
                            }
                            else
                            {
                                mSelectIndex.Remove(mEquipDefBag[StringUtil.ToInt(AA.name)].Index);
                                Box_UpdateBoxDataP(AA);
                            }

                        }

                        Info_SellObjectA_MoneyUpdate();
                        break;
                    case E_BagKind.OtherItemBag:

                        // Other items are sold with a count, so they are kept in the
                        // mSelectIndex_Count map keyed by Index. A new item is not added here;
                        // instead it opens the quantity panel with kind 2, and only while the map
                        // holds fewer than SellMaxCount items. A tap on an item already in the map
                        // drops it whatever its count. This branch has no mask check.
                        if (mSelectIndex_Count.ContainsKey(mOtherBag[StringUtil.ToInt(AA.name)].Index) == false)
                        {
                            if (mSelectIndex_Count.Count < SellMaxCount)
                            {
                                Open_Info_ItemQuantity(mOtherBag[StringUtil.ToInt(AA.name)], 2);
                            }
                        }
                        else
                        {
                            mSelectIndex_Count.Remove(mOtherBag[StringUtil.ToInt(AA.name)].Index);
                            Box_UpdateBoxDataP(AA);
                        }

                        // The refresh also runs when the quantity panel has only just opened,
                        // before any count has been chosen.
                        Info_SellObjectA_MoneyUpdate();

                        break;

                }


                break;





            case E_BagState.WAO_BattleChoose:
                // character info's weapon and armour choice (Value_WeaponSetBag, Value_ArmorSetBag) stands under SetEquipment, a state that nothing sets
                if (mBagKind == E_BagKind.EquipmentBag_Atk || mBagKind == E_BagKind.EquipmentBag_Def)
                    goto case E_BagState.SetEquipment;
                {

                    switch (mBagKind)
                    {
                        // Unlike the equipment and item branches, a character is handed back at
                        // once and the bag page closes.
                        case E_BagKind.CharacterBag:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                UI_Bag2_Adventure.OnClick_BagCharacter(mCharacterBag[StringUtil.ToInt(AA.name)]);
                            }
                            break;
                        case E_BagKind.OtherItemBag:   // the set-up's battle item (Do_SelectBattleItemBag): its count, kind 1
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                                Open_Info_ItemQuantity(mOtherBag[StringUtil.ToInt(AA.name)], 1);
                            break;

                    }

                }
                break;

            // Evolution and Strengthen1 pass the whole character record straight to their page,
            // and the bag keeps no selection of its own for them.
            case E_BagState.Evolution:
                {
                    switch (mBagKind)
                    {
                        case E_BagKind.CharacterBag:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                UI_CharacterStarUp.SetEquip(mCharacterBag[StringUtil.ToInt(AA.name)]);
                                
                            }
                            break;

                    }

                }
                break;
            case E_BagState.Strengthen1:
                {

                    switch (mBagKind)
                    {
                        case E_BagKind.CharacterBag:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                UI_CharacterStrengthen.SetEquip(mCharacterBag[StringUtil.ToInt(AA.name)]);

                            }
                            break;

                    }

                }
                break;
            case E_BagState.Strengthen2:
                {

                    switch (mBagKind)
                    {
                        case E_BagKind.CharacterBag:
                            // A material tap adds or removes it in the chosen set, which the count
                            // panel's OK hands back to the strengthen page (Onclick_SelectCount).
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                // Remove returns false when the Index is absent, so this one call
                                // both drops a selected material and detects an unselected one
                                // that must be added. There is no cap on the set. Example: the
                                // first tap on Index 12 fails to remove it and adds it, giving a
                                // count of 1; a second tap removes it, giving a count of 0.
                                if (!Get_SelectIndexS.Remove(mCharacterBag[StringUtil.ToInt(AA.name)].Index))
                                    Get_SelectIndexS.Add(mCharacterBag[StringUtil.ToInt(AA.name)].Index);
                                Box_UpdateBoxDataP(AA);
                                // The count panel receives the new set size after every toggle, so
                                // its number follows the taps.
                                SelectCount_ChangeCount(Get_SelectIndexS.Count, 1);
                            }
                            break;

                    }

                }
                break;

            // Forging takes only weapons, so an armour bag in this state does nothing.
            case E_BagState.WpForging:
                {

                    switch (mBagKind)
                    {
                        case E_BagKind.EquipmentBag_Atk:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                UI_EqForging.SetEquip(mEquipWeaponBag[StringUtil.ToInt(AA.name)].Index);
                            }
                            break;

                    }

                }
                break;

            // Machining takes one side at a time: the weapon's Index with -1 for armour, or -1
            // with the armour's Index. WpRecast and EqReform below pass the same pairs.
            case E_BagState.WpReorder:
                {

                    switch (mBagKind)
                    {
                        case E_BagKind.EquipmentBag_Atk:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                UI_EqMachining.SetEquip(mEquipWeaponBag[StringUtil.ToInt(AA.name)].Index, -1);
                            }
                            break;

                        case E_BagKind.EquipmentBag_Def:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                UI_EqMachining.SetEquip(-1, mEquipDefBag[StringUtil.ToInt(AA.name)].Index);
                            }
                            break;

                    }

                }
                break;


            case E_BagState.WpRecast:
                {

                    switch (mBagKind)
                    {
                        case E_BagKind.EquipmentBag_Atk:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                UI_EqMachining.SetEquip(mEquipWeaponBag[StringUtil.ToInt(AA.name)].Index, -1);
                            }
                            break;

                        case E_BagKind.EquipmentBag_Def:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                UI_EqMachining.SetEquip(-1, mEquipDefBag[StringUtil.ToInt(AA.name)].Index);
                            }
                            break;

                    }

                }
                break;

            case E_BagState.Normal:
                {

                    switch (mBagKind)
                    {
                        case E_BagKind.CharacterBag:

                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                // OpenCharDetail and Info_Details_Print receive the box position
                                // rather than the entry's Index.
                                OpenCharDetail(StringUtil.ToInt(AA.name));
                            }
                            break;
                        case E_BagKind.EquipmentBag_Atk:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                Info_Details_Print(StringUtil.ToInt(AA.name));
                              
                            }
                            break;
                        case E_BagKind.EquipmentBag_Def:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                Info_Details_Print(StringUtil.ToInt(AA.name));
                            }
                            break;
                        // Other items open their details without a mask check.
                        case E_BagKind.OtherItemBag:
                            {
                                Info_Details_Print(StringUtil.ToInt(AA.name));
                              
                            }
                            break;

                    }

                }
                break;

            case E_BagState.EqEnhance:
                // a weapon's choice stands under WpReinforce, a state that nothing sets
                if (mBagKind == E_BagKind.EquipmentBag_Atk)
                    goto case E_BagState.WpReinforce;
                {

                    switch (mBagKind)
                    {

                        // Armour is sent with -1 on the weapon side, the mirror of the weapon call
                        // under WpReinforce.
                        case E_BagKind.EquipmentBag_Def:


                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                UI_EqEnhance.SetEquip(-1, mEquipDefBag[StringUtil.ToInt(AA.name)].Index);
                            }
                            break;

                    }

                }
                break;

            case E_BagState.CharBattleSetting:

                // mChooseMember is the team position being edited, and charIdx holds one character
                // Index per position.
                TBattleTeam mBattleSetECB = mBattleSettingTeam;

                int CharIndex_FrameECB = mBattleSetECB.charIdx[(int)mChooseMember];


                // For an empty position, the tapped character becomes Get_SaveCharData, which the
                // team edit reads when it shows again, and a confirmation tip is shown.
                if (CharIndex_FrameECB == -1)
                {
                    if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                    {
                        if (mBagKind == E_BagKind.CharacterBag)
                        {
                            Get_SaveCharData = GFunction.FindCharacterByIndex(mCharacterBag[StringUtil.ToInt(AA.name)].Index);

                            // The tutorial check sees the character before anything else is
                            // stored. When it returns true, the tap ends with Get_SaveCharData
                            // already set but with Get_SelectIndex unchanged and no tip shown.
                            if (UI_NoviceTeaching.CheckNovice(203, 310, Get_SaveCharData))
                            {
                                return;
                            }


                            Get_SelectIndex = Get_SaveCharData.Index;
                            OpenTipFrame(GFunction.GetCommStr(20135));

                        }
                    }

                    return;
                }
                else
                {
                    // For an occupied position, a tap acts only on a character already in the team
                    // at another position. The loop finds the position holding the tapped
                    // character's Index, and when that position differs from mChooseMember, the
                    // character is stored and the page closes. A character not in the team, or the
                    // one already at mChooseMember, leaves everything unchanged.
                    for (int i = 0; i < mBattleSetECB.charIdx.Length; i++)
                    {
                        int _index = mBattleSetECB.charIdx[i];

                        if (_index == mCharacterBag[StringUtil.ToInt(AA.name)].Index)
                        {
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                if (mChooseMember != i)
                                {


                                    Info_SellObjectA_MoneyUpdate();
                                    Box_UpdateBoxDataP(AA);


                                    Get_SaveCharData = GFunction.FindCharacterByIndex(mCharacterBag[StringUtil.ToInt(AA.name)].Index);
                                    Get_SelectIndex = mCharacterBag[StringUtil.ToInt(AA.name)].Index;


                                    MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
                                }
                            }
                            // Stops at the first position that holds the tapped Index.
                            break;
                        }
                    }
                }

                break;

            case E_BagState.SpeedWear:
                {

                    switch (mBagKind)
                    {

                        case E_BagKind.EquipmentBag_Atk:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {

                                TWeaponData MonoSingleton_SaveWeaponData = mEquipWeaponBag[StringUtil.ToInt(AA.name)];
                                OnClick_SpeedWear(MonoSingleton_SaveWeaponData.Index);

                            }
                            break;

                        case E_BagKind.EquipmentBag_Def:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                TArmorData MonoSingleton_SaveArmorData = mEquipDefBag[StringUtil.ToInt(AA.name)];
                                OnClick_SpeedWear(MonoSingleton_SaveArmorData.Index);

                            }
                            break;

                    }

                }
                break;

            case E_BagState.ChooseCharacter:

                // Both npc IDs are cast to ushort, so only their low 16 bits take part in the
                // comparison.
                ushort dpsNpcId = (ushort)Dps_BattleData.npcID;

                // Every pass reads the tapped box's character, not element i. On a match, the
                // character is looked up again by Index into Get_SaveCharData,
                // UI_DpsFrame.UpdateData closes the page, and the handler returns. With no match,
                // nothing is stored.
                for (int i = 0; i < mCharacterBag.Count; i++)
                {

                    TCharacterData mTCharacterData = mCharacterBag[StringUtil.ToInt(AA.name)];
                    TBattleCharData btd = mTCharacterData.BattleData();

                    if (dpsNpcId == (ushort)btd.npcID)
                    {
                        if(mBagKind == E_BagKind.CharacterBag)
                        {
                            if(mBagKind == E_BagKind.CharacterBag) 
                            {
                                TCharacterData sBC = mCharacterBag[StringUtil.ToInt(AA.name)];

                                Get_SaveCharData = GFunction.FindCharacterByIndex(sBC.Index);
                                UI_DpsFrame.UpdateData();
                            }
                        }
                        return;
                    }

                }

                break;
            case E_BagState.ChooseCharacterChoose:

                // This is the same match as ChooseCharacter but against ar3s, and the picked bag
                // entry goes into ar4s_form rather than into Get_SaveCharData.
                ushort chooseNpcId = (ushort)ar3s.npcID;

                for (int i = 0; i < mCharacterBag.Count; i++)
                {

                    TCharacterData mTCharacterData = mCharacterBag[StringUtil.ToInt(AA.name)];
                    TBattleCharData btd = mTCharacterData.BattleData();

                    if (chooseNpcId == (ushort)btd.npcID)
                    {
                        if (mBagKind == E_BagKind.CharacterBag)
                        {
                            if (mBagKind == E_BagKind.CharacterBag)
                            {
                                TCharacterData sBC = mCharacterBag[StringUtil.ToInt(AA.name)];

                                ar4s_form = sBC;
                                UI_DpsFrame.UpdateData();
                            }
                        }
                        return;
                    }
                   
                }

                break;
            // Works like CharBattleSetting without the tutorial check. An empty position leaves
            // the switch by break rather than return, and nothing follows the switch, so the
            // result is the same.
            case E_BagState.CharExploreBattleSetting:

                TBattleTeam mBattleSet = mBattleSettingTeam;

                int CharIndex_Frame = mBattleSet.charIdx[(int)mChooseMember];


                if (CharIndex_Frame == -1)
                {
                    if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                    {
                        if (mBagKind == E_BagKind.CharacterBag)
                        {
                            Get_SaveCharData = GFunction.FindCharacterByIndex(mCharacterBag[StringUtil.ToInt(AA.name)].Index);
                            Get_SelectIndex = Get_SaveCharData.Index;
                            OpenTipFrame(GFunction.GetCommStr(20135));

                        }
                    }



                }
                else
                {
                    for (int i = 0; i < mBattleSet.charIdx.Length; i++)
                    {
                        int _index = mBattleSet.charIdx[i];

                        if (_index == mCharacterBag[StringUtil.ToInt(AA.name)].Index)
                        {
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                if (mChooseMember != i)
                                {


                                    Info_SellObjectA_MoneyUpdate();
                                    Box_UpdateBoxDataP(AA);
                                    Get_SaveCharData = GFunction.FindCharacterByIndex(mCharacterBag[StringUtil.ToInt(AA.name)].Index);
                                    Get_SelectIndex = mCharacterBag[StringUtil.ToInt(AA.name)].Index;



                                    MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);


                                }
                            }
                            break;
                        }
                    }
                }

                break;

            case E_BagState.SetEquipment:
                {

                    switch (mBagKind)
                    {
                        case E_BagKind.EquipmentBag_Atk:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {

                                TWeaponData MonoSingleton_SaveWeaponData = mEquipWeaponBag[StringUtil.ToInt(AA.name)];
                                // The weapon is looked up again by Index and kept in
                                // Get_SaveWeaponData before its Index is sent. Weapons go to
                                // equipment slot 0, while armour below uses its armorKind as the
                                // slot number.
                                Get_SaveWeaponData = GFunction.FindWeaponByIndex((int)MonoSingleton_SaveWeaponData.Index);
                                MonoSingleton<UI_CharacterInfomation>.Inst.UpdateDataEquipmentIndex(0, (int)Get_SaveWeaponData.Index);
                                // The tutorial check runs after the equip has been sent, and its
                                // result is not used.
                                UI_NoviceTeaching.CheckNovice(204, 418);

                            }
                            break;

                        case E_BagKind.EquipmentBag_Def:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                TArmorData Get_SaveArmorData = mEquipDefBag[StringUtil.ToInt(AA.name)];
                                MonoSingleton<UI_CharacterInfomation>.Inst.UpdateDataEquipmentIndex((byte)Get_SaveArmorData.ArmorData.armorKind, (int)Get_SaveArmorData.Index);

                            }
                            break;

                    }

                }
                break;


            // EqEnhance jumps here for weapons; the weapon's Index is sent with -1 on the armour
            // side.
            case E_BagState.WpReinforce:
                {

                    switch (mBagKind)
                    {
                        case E_BagKind.EquipmentBag_Atk:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {
                                UI_EqEnhance.SetEquip(mEquipWeaponBag[StringUtil.ToInt(AA.name)].Index, -1);
                            }
                            break;

                    }

                }
                break;

            case E_BagState.EqReform:
                {

                    switch (mBagKind)
                    {
                        case E_BagKind.EquipmentBag_Atk:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {

                                UI_EqMachining.SetEquip(mEquipWeaponBag[StringUtil.ToInt(AA.name)].Index, -1);
                            }
                            break;

                        case E_BagKind.EquipmentBag_Def:
                            if (Box_CheckBoxMask(StringUtil.ToInt(AA.name)) == false)
                            {

                                UI_EqMachining.SetEquip(-1, mEquipDefBag[StringUtil.ToInt(AA.name)].Index);
                            }
                            break;

                    }

                }
                break;
            case E_BagState.Infirmary:

                switch (mBagKind)
                {
                    case E_BagKind.CharacterBag:

                        // There is no mask check here. The tapped bag entry is kept directly
                        // rather than looked up again, and only a living character gets a cost
                        // box; any other character does nothing.
                        Get_SaveCharData = mCharacterBag[StringUtil.ToInt(AA.name)];

                        if ((ushort)Get_SaveCharData.LifeState == (ushort)E_LifeState.LIFE_STATE_ENUM_LIVE)
                        {
                            E_InfirmaryCost Get_E_InfirmaryCost = mE_InfirmaryCost;
                            // The enum has only Single, so this test passes for the field's
                            // starting value.
                            if (Get_E_InfirmaryCost == E_InfirmaryCost.Single)
                            {
                                TCharLvData mTCharLvData = GData.mCharLvDic[(ushort)Get_SaveCharData.Level];
                                TBattleCharData BattleData = Get_SaveCharData.BattleData();
                                TFacilityLevel mTFacilityLevel = GFunction.GetFacilityLevelData(3, GData.InfirmaryLevel);
                                // Cost and time both scale with missing life, which is lifeVal
                                // minus life. Cost is the level's lifeCost per point; time is
                                // lifeTime per point scaled by the facility level's param2
                                // percent. Example: lifeCost 10, lifeVal 500 and life 320 give 180
                                // missing and a cost of 1800; with lifeTime 6 and param2 50, time
                                // is 6 × 180 × 0.5 = 540. A character at full life costs 0.
                                uint lifeCost = (uint)(mTCharLvData.lifeCost * (BattleData.lifeVal - Get_SaveCharData.life));
                                double lifeTime = (((int)mTCharLvData.lifeTime) * (BattleData.lifeVal - Get_SaveCharData.life)) * ((mTFacilityLevel.param2) / 100f);

                                // The cost is kept in a shared field because Evt_MsgBoxDo checks
                                // the coins against it later, when Yes is pressed.
                                Static_Infimary_CostMoney = lifeCost;

                                string mString = string.Format(GFunction.GetCommStr(50048), GFunction.GetCharName(BattleData.charID),
                                      Static_Infimary_CostMoney, GFunction.GetExtraTime((uint)lifeTime));


                                // Evt_MsgBoxDo runs on Yes; no callback is given for the other
                                // button.
                                UI_MsgBoxTitle.Inst.ShowCharPicTitleMsgBox(GFunction.GetCommStr(50049),mString, Get_SaveCharData.CardID, Evt_MsgBoxDo, null);
                                
                            }
                        }

                        break;
                }

                break;

            case E_BagState.ChangeChar:

                switch (mBagKind)
                {
                    case E_BagKind.CharacterBag:
                        TCharacterData Get_SaveCharData = mCharacterBag[StringUtil.ToInt(AA.name)];
                        // Only the Index is handed back, through Get_SelectIndex, not the record
                        // itself.
                        OnSelectChangeChar(Get_SaveCharData.Index);
                        break;
                }

                break;
            // ChangeCP, ResetChar, ChooseCharCommon, SwapSkill and CharSpecialState each pass the
            // tapped character without a mask check. Their helpers store it in Get_SaveCharData
            // and close the page.
            case E_BagState.ChangeCP:

                switch (mBagKind)
                {
                    case E_BagKind.CharacterBag:
                        int index = (StringUtil.ToInt(AA.name));
                        TCharacterData Get_SaveCharData = mCharacterBag[index];
                                UI_ChangeCP.SetChar(Get_SaveCharData);
                        break;
                }

                break;


            case E_BagState.ResetChar:

                switch (mBagKind)
                {
                    case E_BagKind.CharacterBag:
                        int index = (StringUtil.ToInt(AA.name));

                        UI_ResetCharacter.SetChar(mCharacterBag[index]);
                        break;
                }

                break;

            case E_BagState.ChooseCharCommon:

                switch (mBagKind)
                {
                    case E_BagKind.CharacterBag:
                        int index = (StringUtil.ToInt(AA.name));

                        UI_ChooseCharacterCommon.SelectCharacter(mCharacterBag[index]);
                        break;
                }

                break;

            case E_BagState.SwapSkill:

                switch (mBagKind)
                {
                    case E_BagKind.CharacterBag:
                        int index = (StringUtil.ToInt(AA.name));

                        UI_SwapSkill.SetChar(mCharacterBag[index]);
                        break;
                }

                break;

            case E_BagState.CharSpecialState:

                switch (mBagKind)
                {
                    case E_BagKind.CharacterBag:

                        TCharacterData Get_SaveCharData = mCharacterBag[StringUtil.ToInt(AA.name)];

                        Info_CharacterSpecialStatus_AddCharData(Get_SaveCharData);

                        break;
                }

                break;
            default:

                // Any state without its own case opens the item details for an other-item tap,
                // unless the item is a scenario item, which does nothing. The quantity fields are
                // first set to the whole stack and to the tapped item.
                if (mBagKind == E_BagKind.OtherItemBag)
                {
                    if (mOtherBag[StringUtil.ToInt(AA.name)].eType != ST_OtherItem_Mode.E_ItemEffect_Scnerio)
                    {

                        // ItemCount is cast to ushort, so a count above 65535 wraps.
                        mItemQuantity_Count = (ushort)mOtherBag[StringUtil.ToInt(AA.name)].ItemCount;
                        mItemQuantity_SelectItem = mOtherBag[StringUtil.ToInt(AA.name)];
                        OpenOtherItem_SetFrame(OtherDataType.Bag2DataMake);

                        return;
                    }
                }



                break;
        }



    }

    /// <summary>
    /// Infirmary price mode; only single-character healing is offered.
    /// </summary>
    enum E_InfirmaryCost
    {
        Single
    }

    /// <summary>
    /// Source of the data shown by OpenOtherItem_SetFrame.
    /// </summary>
    enum OtherDataType
    {
        Bag2DataMake
    }

    /// <summary>
    /// The Infirmary branch reads this field to pick the price mode.
    /// </summary>
    E_InfirmaryCost mE_InfirmaryCost = E_InfirmaryCost.Single;

    /// <summary>
    /// Team member looked for by ChooseCharacter and ChooseCharacterChoose; set by the opener.
    /// </summary>
    public static TBattleCharData Dps_BattleData;
    /// <summary>
    /// ChooseCharacterChoose compares against this field's npcID, not against Dps_BattleData's.
    /// </summary>
    public static TBattleCharData ar3s;
    /// <summary>
    /// Output of ChooseCharacterChoose: the picked character record, as taken from the bag list.
    /// </summary>
    public static TCharacterData ar4s_form;

    /// <summary>
    /// Yes on the infirmary cost box: the character kept in Get_SaveCharData goes to the infirmary
    /// when the coins cover Static_Infimary_CostMoney.
    /// </summary>
    void Evt_MsgBoxDo(params int[] praAy)
    {
        // The message box's arguments are not read. The character and the price come from
        // Get_SaveCharData and Static_Infimary_CostMoney, both set when the box opened. When the
        // coins fall short, nothing is sent.
        if (GFunction.IsCoinEnough(Static_Infimary_CostMoney))
        {
            SendServerInfirmary(Get_SaveCharData);
        }
    }

    /// <summary>
    /// Hands the chosen character index back to the page that opened the bag.
    /// </summary>
    void OnSelectChangeChar(int charIndex)
    {
        // The Index is stored before the page closes, so it is in place when the opener shows
        // again.
        Get_SelectIndex = charIndex;
        MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
    }

    /// <summary>
    /// Hands the chosen character back to the page that opened the bag; the screens below do the same.
    /// </summary>
    internal static void Info_CharacterSpecialStatus_AddCharData(TCharacterData charData)
    {
        // The record is stored before closeLvAPage, so the choice is in place when the opener
        // shows again.
        Get_SaveCharData = charData;
        MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
    }

    void OpenOtherItem_SetFrame(OtherDataType dataType)
    {
        // Opens the item detail for the Index in mItemQuantity_SelectItem, so that field must be
        // set first, as the default branch does.
        MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_Index(EItemHintKind.Item, (int)mItemQuantity_SelectItem.Index, null);
    }
}

/// <summary>
/// The screens below take a character picked in the bag: it is kept in UI_Bag2.Get_SaveCharData
/// and the bag page closes, so the page that opened it reads the choice when it shows again.
/// </summary>
public static class UI_Bag2_Adventure
{
    /// <summary>
    /// Used by WAO_BattleChoose for a character pick.
    /// </summary>
    public static void OnClick_BagCharacter(TCharacterData charData)
    {
        UI_Bag2.Info_CharacterSpecialStatus_AddCharData(charData);
    }
}

/// <summary>
/// Stores nothing itself. ChooseCharacter sets Get_SaveCharData and ChooseCharacterChoose sets
/// ar4s_form before calling UpdateData, which only closes the bag page.
/// </summary>
public static class UI_DpsFrame
{
    public static void UpdateData()
    {
        MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
    }
}

/// <summary>
/// Called from the ChangeCP state with the tapped character.
/// </summary>
public static class UI_ChangeCP
{
    public static void SetChar(TCharacterData charData)
    {
        UI_Bag2.Info_CharacterSpecialStatus_AddCharData(charData);
    }
}

/// <summary>
/// Called from the ResetChar state with the tapped character.
/// </summary>
public static class UI_ResetCharacter
{
    public static void SetChar(TCharacterData charData)
    {
        UI_Bag2.Info_CharacterSpecialStatus_AddCharData(charData);
    }
}

/// <summary>
/// Called from the ChooseCharCommon state with the tapped character.
/// </summary>
public static class UI_ChooseCharacterCommon
{
    public static void SelectCharacter(TCharacterData charData)
    {
        UI_Bag2.Info_CharacterSpecialStatus_AddCharData(charData);
    }
}

/// <summary>
/// Called from the SwapSkill state with the tapped character.
/// </summary>
public static class UI_SwapSkill
{
    public static void SetChar(TCharacterData charData)
    {
        UI_Bag2.Info_CharacterSpecialStatus_AddCharData(charData);
    }
}
