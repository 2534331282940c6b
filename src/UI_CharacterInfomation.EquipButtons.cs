/*
 * Handles the equipment buttons on the character info screen for the selected character,
 * mDataList[mCurrentIdx]. Slot buttons switch to the bag page and hand that character and the
 * chosen slot's item index to UI_Bag2. Long presses open item details. The one-key buttons ask for
 * confirmation and then equip or strip gear directly. EquipmentIndex holds slot 0 for the weapon
 * and slots 1 to 5 for armour, with -1 meaning empty, and equip and unequip keep each bag entry's
 * User_Index in step with those slots before refreshing the screen.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// 캐릭터 정보 관련 UI 
/// </summary>
public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
    #region Equip Change Btn Event
    /// <summary>
    /// 무기 교체 버튼 Event
    /// </summary>
    /// <param name="iGO"></param>
    void OnClickWeaponBtn(GameObject iGO)
    {
        UI_NoviceTeaching.CheckNovice(204, 415);
        mIsToSkipSend = true;
        // The first callback readies the item popup with the bag root's slider panels and ranking
        // list, then gives UI_Bag2 the weapon slot. The second calls ToGoOthers with false, where
        // the armour path passes true.
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.BAG, () =>
        {
            UI_ItemPopup.Inst.OpenAniIfNotOpend();
            UI_ItemPopup.Inst.Close();
            UI_BagRootFrame root = UI_BagContent.Inst.RootFrame;

            UI_ItemPopup.Inst.Set(root.mAtkSlider.AniPanelObj, root.mDefSlider.AniPanelObj, root.mRankingItemList, root.mHpMpAniPanelObj);
            // EquipmentIndex[0] is the weapon slot and is passed as an int, so an empty slot
            // arrives as -1.
            MonoSingleton<UI_Bag2>.Inst.Value_WeaponSetBag(mDataList[mCurrentIdx], (int)mDataList[mCurrentIdx].EquipmentIndex[0]);
        },  () => { MonoSingleton<UI_BagActionPopup>.Inst.ToGoOthers(false); },
            string.Empty, true, 1);
    }
    // 방어구 장착 이벤트
    /// <summary>
    /// 투구 교체 버튼 Event
    /// </summary>
    /// <param name="iGO"></param>
    void OnClickHeadBtn(GameObject gObj)
    {
        OnClickArmorEvent(1);
    }
    /// <summary>
    /// 몸 교체 버튼 Event
    /// </summary>
    /// <param name="iGO"></param>
    void OnClickBodyBtn(GameObject gObj)
    {
        OnClickArmorEvent(2);
    }
    /// <summary>
    /// 하의 교체 버튼 Event
    /// </summary>
    /// <param name="iGO"></param>
    void OnClickPantsBtn(GameObject gObj)
    {
        OnClickArmorEvent(3);
    }
    /// <summary>
    /// 장갑 교체 버튼 Event	
    /// </summary>
    /// <param name="iGO"></param>
    void OnClickHandBtn(GameObject gObj)
    {
        OnClickArmorEvent(4);
    }
    /// <summary>
    /// 액세서리 교체 버튼 Event
    /// </summary>
    /// <param name="iGO"></param>
    void OnClickAccBtn(GameObject gObj)
    {
        OnClickArmorEvent(5);
    }
    /// <summary>
    /// 방어구 교체 버튼 Event
    /// </summary>
    /// <param name="iGO"></param>
    void OnClickArmorEvent(byte kind)
    {
        // Each armour button passes its slot kind from 1 to 5, which is also its equipment slot.
        mIsToSkipSend = true;
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.BAG,
            () =>
            {
                UI_ItemPopup.Inst.OpenAniIfNotOpend();
                UI_ItemPopup.Inst.Close();
                UI_BagRootFrame root = UI_BagContent.Inst.RootFrame;
                UI_ItemPopup.Inst.Set(root.mAtkSlider.AniPanelObj, root.mDefSlider.AniPanelObj, root.mRankingItemList, root.mHpMpAniPanelObj);
                // kind picks both the slot value and the slot argument, so the Head button reads
                // EquipmentIndex[1] and the Acc button reads EquipmentIndex[5].
                MonoSingleton<UI_Bag2>.Inst.Value_ArmorSetBag(mDataList[mCurrentIdx], (int)mDataList[mCurrentIdx].EquipmentIndex[kind], kind);
            }, 
            () => { MonoSingleton<UI_BagActionPopup>.Inst.ToGoOthers(true); }, 
            string.Empty, true, 1);
    }
    /// <summary>
    /// 원키 장착 버튼 Event
    /// </summary>
    /// <param name="iGO"></param>
    void OnClickOneKeyEquip(GameObject gObj)
    {
        // OneKeyEquip is the confirm callback, so nothing changes until the player accepts the
        // message.
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(GFunction.GetCommStr(60001),
            OneKeyEquip, null, true);
    }
    void OneKeyEquip(params int[] praAy)
    {
        TCharacterData charData = mDataList[mCurrentIdx];
        TBattleCharData battleData = charData.BattleData();
        // Both arrays are indexed by armour kind, so entry 0 stays untouched. equipIdx starts at
        // -1 and each placeholder TArmorData is the score a bag item must beat.
        TArmorData[] equipArmor = new TArmorData[6];
        int[] equipIdx = new int[6];
        for (int i = 0; i < 6; ++i)
        {
            equipIdx[i] = -1;
            equipArmor[i] = new TArmorData(true);
        }
        // For each kind the item with the highest NowDef wins. On equal NowDef the higher rareVal
        // wins, and on a full tie the earlier bag entry is kept.
        for (int i = 0; i < mPlayerEquipmentBagCache.Count; ++i)
        {
            TArmorData armorData = mPlayerEquipmentBagCache[i];
            // Items whose User_Index is not -1 already belong to some character and are never
            // candidates.
            if (armorData.User_Index != -1) continue;
            byte kind = (byte)armorData.ArmorData.armorKind;
            // Kind 0 is the weapon slot, and kinds of 6 or more would fall outside the six-entry
            // arrays.
            if (kind == 0 || kind >= 6) continue;
            if (armorData.NowDef > equipArmor[kind].NowDef)
            {
                equipIdx[kind] = i;
                equipArmor[kind] = armorData;
            }
            else if (armorData.NowDef == equipArmor[kind].NowDef
                && armorData.ArmorData.rareVal > equipArmor[kind].ArmorData.rareVal)
            {
                equipArmor[kind] = armorData;
                equipIdx[kind] = i;
            }
        }
        TWeaponData bestWeapon = new TWeaponData(true);
        // wpType is divided by ten to get the weapon family, so a wpType of 23 gives kind 2, and
        // only bag weapons whose WeaponKind_L equals 2 are compared.
        byte weaponKind = (byte)((byte)battleData.wpType / 10);
        int bestWeaponIdx = -1;

        for (int weaponIdx = 0; weaponIdx < mPlayerWeaponBagCache.Count; ++weaponIdx)
        {
            TWeaponData WevonData = mPlayerWeaponBagCache[weaponIdx];
            if (WevonData.User_Index != -1) continue;
            byte KindHand = WevonData.WeaponData.WeaponKind_L;
            // 무기 정보 비교
            if (weaponKind != KindHand) continue;

            // 1순위 공격력
            if (WevonData.NowAtk > bestWeapon.NowAtk)
            {
                // continue skips the rarity test, since a higher attack already decides the
                // choice.
                bestWeapon = WevonData;
                bestWeaponIdx = weaponIdx;
                continue;
            }

            // 2순위 희귀도
            if (WevonData.NowAtk == bestWeapon.NowAtk
                && WevonData.WeaponData.rareVal > bestWeapon.WeaponData.rareVal)
            {
                bestWeapon = WevonData;
                bestWeaponIdx = weaponIdx;
            }
        }        

        // One-key equip only fills empty slots and never replaces a weapon the character already
        // wears.
        if ((int)charData.EquipmentIndex[0] == -1)
        {
            // Since the slot is -1 here, this only proceeds when the chosen weapon's Index is not
            // -1.
            if ((int)charData.EquipmentIndex[0] != (int)bestWeapon.Index)
            {
                charData.EquipmentIndex[0] = bestWeapon.Index;
                // The changed entry is written back so the bag cache records the new owner in
                // User_Index.
                TWeaponData weaponData = mPlayerWeaponBagCache[bestWeaponIdx];
                weaponData.User_Index = charData.Index;
                mPlayerWeaponBagCache[bestWeaponIdx] = weaponData;
                mIsEquipmentChanged = true;
            }
        }

        // Armour slots 1 to 5 follow the same rule as the weapon: only empty slots are filled, and
        // only with a best item whose Index is not -1.
        for (int i = 1; i < 6; ++i)
        {
            if ((int)charData.EquipmentIndex[i] == -1)
            {
                if ((int)charData.EquipmentIndex[i] != (int)equipArmor[i].Index)
                {
                    charData.EquipmentIndex[i] = equipArmor[i].Index;
                    TArmorData armorData = mPlayerEquipmentBagCache[equipIdx[i]];
                    armorData.User_Index = charData.Index;
                    mPlayerEquipmentBagCache[equipIdx[i]] = armorData;
                    mIsEquipmentChanged = true;
                }
            }
        }

        // The same four refresh calls run in the same order after one-key unequip.
        SetEquipBtnState(false);
        SetCharStatsInfo(mDataList[mCurrentIdx]);
        UpdateEquipInfo();
        SetCharPreview();
    }

    void OnClickOneKeyUnEquip(GameObject gObj)
    {
        // OneKeyUnEquip only runs after the player confirms this message.
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(GFunction.GetCommStr(60002), 
            OneKeyUnEquip, null, true);
    }

    /// <summary>
    /// 캐릭터가 장착한 모든 장비를 해제합니다.
    /// 그러려면 해제가 쉬운 무기, 아이템 순서부터 해제합니다.
    /// </summary>
    /// <param name="praAy"></param>
    void OneKeyUnEquip(params int[] praAy)
    {
        // The weapon slot is cleared first and armour slots 1 to 5 follow. Each bag entry whose
        // Index matches a worn item gets its User_Index reset to -1.
        TCharacterData charData = mDataList[mCurrentIdx];

        // 무기 해제
        if ((int)charData.EquipmentIndex[0] != -1)
        {
            // The whole list is scanned without stopping at the first hit, so every entry with a
            // matching Index is released.
            for (int bagIdx = 0; bagIdx < mPlayerWeaponBagCache.Count; ++bagIdx)
            {
                TWeaponData weaponData = mPlayerWeaponBagCache[bagIdx];
                if ((int)weaponData.Index == (int)charData.EquipmentIndex[0])
                {
                    weaponData.User_Index = -1;
                    mPlayerWeaponBagCache[bagIdx] = weaponData;
                }
            }
            charData.EquipmentIndex[0] = -1;
            mIsEquipmentChanged = true;
        }

        // 아이템 해제
        for (int equipIdx = 1; equipIdx < 6; ++equipIdx)
        {
            // Empty armour slots are skipped, so mIsEquipmentChanged is only set when something
            // was actually removed.
            if ((int)charData.EquipmentIndex[equipIdx] == -1) continue;
            for (int i = 0; i < mPlayerEquipmentBagCache.Count; ++i)
            {
                TArmorData armorData = mPlayerEquipmentBagCache[i];
                if ((int)armorData.Index == (int)charData.EquipmentIndex[equipIdx])
                {
                    armorData.User_Index = -1;
                    mPlayerEquipmentBagCache[i] = armorData;
                }
            }
            charData.EquipmentIndex[equipIdx] = -1;
            mIsEquipmentChanged = true;
        }
        // Buttons, stats, equipment info and preview are refreshed from the updated character
        // data.
        SetEquipBtnState(false);
        SetCharStatsInfo(mDataList[mCurrentIdx]);
        UpdateEquipInfo();
        SetCharPreview();
    }
    #endregion


    /// <summary>
    /// 빠른 강화 버튼 Event
    /// </summary>
    /// <param name="iGO"></param>
    void OnClickQuickBtn(GameObject iGO)
    {
        mIsToSkipSend = true;
        // The bag page opens with the upgrade popup logic and UI_Bag2's fast-wear setup for the
        // current character. Closing calls ToGoOthers with false.
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.BAG, 
            () =>
            {
                UI_ItemUpgrPopup.Inst.openLogic();
                MonoSingleton<UI_Bag2>.Inst.Value_SpeedWear(mDataList[mCurrentIdx]);
            }, 
            () => {
                MonoSingleton<UI_BagActionPopup>.Inst.ToGoOthers(false);
            },
            string.Empty, true, 1);
    }

    #region Long Click Long Press
    /// <summary>
    /// (아이템) 무기 Long Click
    /// </summary>
    /// <param name="iGO"></param>
    void OnLongClickWeaponBtn(GameObject iGO)
    {
        TCharacterData charData = mDataList[mCurrentIdx];
        // A slot value of zero or below opens no detail. Otherwise the weapon hint opens with the
        // character's Index as its owner.
        if (charData.EquipmentIndex[0] <= 0)
        { return; }
        UI_CommonUI.Inst.Value_OpenDetail_Index(EItemHintKind.Weapon,
                        charData.EquipmentIndex[0],
                        mDataList[mCurrentIdx].Index,
                        null);
    }
    /// <summary>
    /// 아이템 투구 Long Click
    /// </summary>
    /// <param name="iGO"></param>
    void OnLongClickHeadBtn(GameObject iGO)
    {
        TCharacterData charData = mDataList[mCurrentIdx];
        // Armour slots use the Item hint kind with the same zero-or-below guard. Slots 2 to 5
        // below differ only in the index they read.
        if (charData.EquipmentIndex[1] <= 0)
        { return; }

        UI_CommonUI.Inst.Value_OpenDetail_Index(EItemHintKind.Item,
                        charData.EquipmentIndex[1],
                        mDataList[mCurrentIdx].Index,
                        null);
    }
    /// <summary>
    /// 아이템 바디 Long Click
    /// </summary>
    /// <param name="iGO"></param>
    void OnLongClickBodyBtn(GameObject iGO)
    {
        TCharacterData charData = mDataList[mCurrentIdx];
        if (charData.EquipmentIndex[2] <= 0)
        { return; }

        UI_CommonUI.Inst.Value_OpenDetail_Index(EItemHintKind.Item,
                        charData.EquipmentIndex[2],
                        mDataList[mCurrentIdx].Index,
                        null);
    }
    /// <summary>
    ///  아이템 하의 Long Click
    /// </summary>
    /// <param name="iGO"></param>
    void OnLongClickPantsBtn(GameObject iGO)
    {
        TCharacterData charData = mDataList[mCurrentIdx];
        if (charData.EquipmentIndex[3] <= 0)
        { return; }

        UI_CommonUI.Inst.Value_OpenDetail_Index(EItemHintKind.Item,
                        charData.EquipmentIndex[3],
                        mDataList[mCurrentIdx].Index,
                        null);
    }
    /// <summary>
    /// 아이템 장갑 Long Click
    /// </summary>
    /// <param name="iGO"></param>
    void OnLongClickHandBtn(GameObject iGO)
    {
        TCharacterData charData = mDataList[mCurrentIdx];
        if (charData.EquipmentIndex[4] <= 0)
        { return; }

        UI_CommonUI.Inst.Value_OpenDetail_Index(EItemHintKind.Item,
                        charData.EquipmentIndex[4],
                        mDataList[mCurrentIdx].Index,
                        null);
    }
    /// <summary>
    /// 아이템 액세서리 Long Click
    /// </summary>
    /// <param name="iGO"></param>
    void OnLongClickAccBtn(GameObject iGO)
    {
        TCharacterData charData = mDataList[mCurrentIdx];
        if (charData.EquipmentIndex[5] <= 0)
        { return; }

        UI_CommonUI.Inst.Value_OpenDetail_Index(EItemHintKind.Item,
                        charData.EquipmentIndex[5],
                        mDataList[mCurrentIdx].Index,
                        null);
    }
    #endregion


    /// <summary>
    /// 혈압 도움말 버튼을 누르면 도움말이 뜹니다.
    /// </summary>
    /// <param name="iGO"></param>
    void OnClickCardiograph(GameObject iGO)
    {
        TCharacterData charData = mDataList[mCurrentIdx];
        // The help at touch event 19 opens only while the character's life is below the lifeVal
        // from its battle data. At or above it the tap does nothing.
        if ((byte)charData.life >= mDataList[mCurrentIdx].BattleData().lifeVal) 
        { 
            return; 
        }
        OnTouchEvent(19);
    }
}
