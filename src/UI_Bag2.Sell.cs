/*
 * Works out and shows the estimated return for disposing of the items selected in the bag, in two
 * steps. Info_SellObjectA_MoneyUpdate recalculates the totals in the first panel whenever the
 * selection changes, and enables its confirm button only when something is selected.
 * Onclick_SellObjectA_YesButton opens the second panel through Info_SellObjectB_Open if the
 * selection is not empty. That second panel recomputes the same totals and can also show a rarity
 * warning. Characters and both equipment kinds read the mSelectIndex list. OtherItemBag reads the
 * key/value pairs of mSelectIndex_Count, where each value is a quantity.
 */
using System;

using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{

    //刷新预估金额（销毁A）
    void Info_SellObjectA_MoneyUpdate()
    {
        // The totals array is sized from the second panel's label list but shared with the first
        // panel's display loop. Slot 0 holds the base money and slots 1 to 3 hold the crystal
        // kinds.
        int[] tMoneys = new int[SellObjectB_MoneyS.Count];
        GameObjectUtil.SetGobjActive(Info_SellObjectA, true);

        //选择角色：
        if (mBagKind == E_BagKind.CharacterBag)
        {
            for (int i = 0; i < mSelectIndex.Count; i++)
            {
                TCharacterData charData = GFunction.FindCharacterByIndex(mSelectIndex[i]);
                // The cast applies to buyCost before the division, so this is integer division and
                // the remainder of each unit is dropped. For example, with a buyCost of 1001 and a
                // DetailsLenth of 4, 250 is added.
                tMoneys[0] += (int)charData.BattleData().buyCost / DetailsLenth;
                // A crystalKind of 0 adds nothing extra, and values of 4 or more are also skipped.
                // This keeps the index inside slots 1 to 3 of the totals array.
                if (charData.BattleData().crystalKind != 0 && (int)charData.BattleData().crystalKind < 4)
                {
                    tMoneys[(int)charData.BattleData().crystalKind] += charData.BattleData().exchangeNum;
                }
            }

            //判断是否可以创建同意销毁按钮
            if (mSelectIndex.Count > 0)
                GFunction.UI_SetButtonMask(SellObjectA_YesButton, true);
            else
                GFunction.UI_SetButtonMask(SellObjectA_YesButton, false);

            // The label is common string 20143, then two fetched strings around the selected
            // count, then SellMaxCount. The same pattern is used in every bag branch.
            SellObjectA_SelectCountLabel.text = GFunction.GetCommStr(20143) + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + (int)mSelectIndex.Count + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15394) + SellMaxCount;
        }
        //选择武器：
        else if (mBagKind == E_BagKind.EquipmentBag_Atk)
        {
            for (int i = 0; i < mSelectIndex.Count; i++)
            {
                TWeaponData weaponData = GFunction.FindWeaponByIndex(mSelectIndex[i]);
                tMoneys[0] += (int)weaponData.WeaponData.buyCost / DetailsLenth;

                if (weaponData.WeaponData.crystalKind != 0 && (int)weaponData.WeaponData.crystalKind < 4)
                {
                    tMoneys[(int)weaponData.WeaponData.crystalKind] += weaponData.WeaponData.exchangeNum;
                }
            }

            //判断是否可以创建同意销毁按钮
            if (mSelectIndex.Count > 0)
                GFunction.UI_SetButtonMask(SellObjectA_YesButton, true);
            else
                GFunction.UI_SetButtonMask(SellObjectA_YesButton, false);

            SellObjectA_SelectCountLabel.text = GFunction.GetCommStr(20143) + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + (int)mSelectIndex.Count + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15394) + SellMaxCount;
        }
        //选择防具
        else if (mBagKind == E_BagKind.EquipmentBag_Def)
        {
            for (int i = 0; i < mSelectIndex.Count; i++)
            {
                TArmorData armorAata = GFunction.FindEquipmentByIndex(mSelectIndex[i]);
                tMoneys[0] += (int)armorAata.ArmorData.buyCost / DetailsLenth;

                if (armorAata.ArmorData.crystalKind != 0 && (int)armorAata.ArmorData.crystalKind < 4)
                {
                    tMoneys[(int)armorAata.ArmorData.crystalKind] += armorAata.ArmorData.exchangeNum;
                }
            }

            //判断是否可以创建同意销毁按钮
            if (mSelectIndex.Count > 0)
                GFunction.UI_SetButtonMask(SellObjectA_YesButton, true);
            else
                GFunction.UI_SetButtonMask(SellObjectA_YesButton, false);

            SellObjectA_SelectCountLabel.text = GFunction.GetCommStr(20143) + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + (int)mSelectIndex.Count + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15394) + SellMaxCount;
        }
        //选择道具：
        else if (mBagKind == E_BagKind.OtherItemBag)
        {
            // Each pair gives an item index as the key and the selected quantity as the value.
            // Unlike the other branches, totals here are scaled by quantity.
            foreach (var it in mSelectIndex_Count)
            {
                TItemData itemData = GFunction.FindItemByIndex(it.Key);

                // The base money for a stack is SellMoney times quantity, divided by 10. For
                // example, a SellMoney of 50 and a quantity of 3 give 150 / 10, so 15 is added to
                // slot 0.
                tMoneys[0] += (int)System.Convert.ToInt64(itemData.SellMoney * it.Value / 10);

                //特殊品，返还市场价
                if (itemData.SellMoneyKind != 0 && itemData.SellMoneyKind < 4)
                {
                    // The secondary currency is SellMoney2 times quantity, with no division. It
                    // only counts when SellMoneyKind is between 1 and 3.
                    tMoneys[(int)itemData.SellMoneyKind] += (int)System.Convert.ToInt64(itemData.SellMoney2 * it.Value);
                }
            }

            //判断是否可以创建同意销毁按钮
            if (mSelectIndex_Count.Count > 0)
                GFunction.UI_SetButtonMask(SellObjectA_YesButton, true);
            else
                GFunction.UI_SetButtonMask(SellObjectA_YesButton, false);

            SellObjectA_SelectCountLabel.text = GFunction.GetCommStr(20143) + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + (int)mSelectIndex_Count.Count + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15394) + SellMaxCount;
        }

        //刷新数值
        for (int i = 0; i < SellObjectA_MoneyS.Count; i++)
        {
            // Each label in the first panel gets the matching slot of the totals array. If no
            // branch matched, every label shows 0.
            SellObjectA_MoneyS[i].text = tMoneys[i].ToString();
        }
    }

    //按下同意后，弹出销毁B窗口
    void Onclick_SellObjectA_YesButton(GameObject AA)
    {
        // Each bag kind checks its own selection collection: a list for characters and equipment,
        // and the quantity map for items. If the selection is empty or the bag kind is anything
        // else, the click does nothing.
        if (mBagKind == E_BagKind.EquipmentBag_Def)
        {
            if (mSelectIndex.Count >= 1)
            {
                Info_SellObjectB_Open();
            }
        }
        else if (mBagKind == E_BagKind.EquipmentBag_Atk)
        {
            if (mSelectIndex.Count >= 1)
            {
                Info_SellObjectB_Open();
            }
        }
        else if (mBagKind == E_BagKind.CharacterBag)
        {
            if (mSelectIndex.Count >= 1)
            {
                Info_SellObjectB_Open();
            }
        }
        else if (mBagKind == E_BagKind.OtherItemBag)
        {
            if (mSelectIndex_Count.Count >= 1)
            {
                Info_SellObjectB_Open();
            }
        }
    }

    void Info_SellObjectB_Open()
    {
        //打开窗口
        GameObjectUtil.SetGobjActive(Info_SellObjectB, true);
        // These totals are rebuilt with the same formulas as the first panel, not taken from it.
        // Any change to the pricing rules must be made in both methods so the two panels agree.
        int[] tTexts = new int[SellObjectB_MoneyS.Count];
        // Set to true as soon as any selected entry has a rarity of 3 or more. It decides whether
        // the warning text is shown.
        bool tIsHight = false;
        //武器
        if (mBagKind == E_BagKind.EquipmentBag_Atk)
        {
            // The selected count is wrapped in two fetched strings and then formatted into common
            // string 20139. Only the character branch uses 20138 instead.
            SellObjectB_CharWearText.text = string.Format(GFunction.GetCommStr(20139), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15404) + mSelectIndex.Count + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15432));
            //计算钱
            for (int i = 0; i < mSelectIndex.Count; i++)
            {
                TWeapon weaponData = GFunction.FindWeaponByIndex(mSelectIndex[i]).WeaponData;
                tTexts[0] += (int)weaponData.buyCost / DetailsLenth;
                if (weaponData.crystalKind != 0 && (int)weaponData.crystalKind < 4)
                {
                    tTexts[(int)weaponData.crystalKind] += weaponData.exchangeNum;
                }
                //武器等级
                if (weaponData.rareVal >= 3)
                {
                    tIsHight = true;
                }
            }
            // The warning line is switched on or off on every open, so a warning from an earlier
            // rare selection does not stay visible. Each bag kind shows a different common string:
            // 20132 for weapons, 20133 for armor, 20131 for characters and 20134 for items.
            if (tIsHight)
            {
                GameObjectUtil.SetGobjActive(SellObjectB_3StartUpText.gameObject, true);
                SellObjectB_3StartUpText.text = GFunction.GetCommStr(20132);
            }
            else
            {
                GameObjectUtil.SetGobjActive(SellObjectB_3StartUpText.gameObject, false);
            }
        }
        //防具
        else if (mBagKind == E_BagKind.EquipmentBag_Def)
        {
            SellObjectB_CharWearText.text = string.Format(GFunction.GetCommStr(20139), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15404) + mSelectIndex.Count + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15432));
            //计算钱
            for (int i = 0; i < mSelectIndex.Count; i++)
            {
                TArmorData armorAata = GFunction.FindEquipmentByIndex(mSelectIndex[i]);
                tTexts[0] += (int)armorAata.ArmorData.buyCost / DetailsLenth;
                if (armorAata.ArmorData.crystalKind != 0 && (int)armorAata.ArmorData.crystalKind < 4)
                {
                    tTexts[(int)armorAata.ArmorData.crystalKind] += armorAata.ArmorData.exchangeNum;
                }
                //防具等级
                if (armorAata.ArmorData.rareVal >= 3)
                {
                    tIsHight = true;
                }
            }
            if (tIsHight)
            {
                GameObjectUtil.SetGobjActive(SellObjectB_3StartUpText.gameObject, true);
                SellObjectB_3StartUpText.text = GFunction.GetCommStr(20133);
            }
            else
            {
                GameObjectUtil.SetGobjActive(SellObjectB_3StartUpText.gameObject, false);
            }
        }
        //角色
        else if (mBagKind == E_BagKind.CharacterBag)
        {
            SellObjectB_CharWearText.text = string.Format(GFunction.GetCommStr(20138), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15404) + mSelectIndex.Count + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15432));
            //计算钱
            for (int i = 0; i < mSelectIndex.Count; i++)
            {
                TCharacterData charData = GFunction.FindCharacterByIndex(mSelectIndex[i]);
                TBattleCharData battleData = charData.BattleData();
                // The character data is fetched once per entry and reused. The first panel calls
                // BattleData() each time it reads a field instead, but the money and crystal rules
                // are the same.
                tTexts[0] += (int)battleData.buyCost / DetailsLenth;

                if (battleData.crystalKind != 0 && (int)battleData.crystalKind < 4)
                {
                    tTexts[(int)battleData.crystalKind] += battleData.exchangeNum;
                }
                //角色等级
                if (battleData.rareVal >= 3)
                {
                    tIsHight = true;
                }
            }
            if (tIsHight)
            {
                GameObjectUtil.SetGobjActive(SellObjectB_3StartUpText.gameObject, true);
                SellObjectB_3StartUpText.text = GFunction.GetCommStr(20131);
            }
            else
            {
                GameObjectUtil.SetGobjActive(SellObjectB_3StartUpText.gameObject, false);
            }
        }
        //道具
        else if (mBagKind == E_BagKind.OtherItemBag)
        {
            SellObjectB_CharWearText.text = string.Format(GFunction.GetCommStr(20139), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15404) + mSelectIndex_Count.Count + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15432));

            //计算钱
            foreach (var it in mSelectIndex_Count)
            {
                TItemData itemData = GFunction.FindItemByIndex(it.Key);
                //道具等级
                if (itemData.Rarity2 >= 3)
                {
                    tIsHight = true;
                }

                tTexts[0] += (int)System.Convert.ToInt64(itemData.SellMoney * it.Value / 10);

                //特殊品，返还市场价
                if (itemData.SellMoneyKind != 0 && itemData.SellMoneyKind < 4)
                {
                    tTexts[(int)itemData.SellMoneyKind] += (int)System.Convert.ToInt64(itemData.SellMoney2 * it.Value);
                }
            }
            if (tIsHight)
            {
                GameObjectUtil.SetGobjActive(SellObjectB_3StartUpText.gameObject, true);
                SellObjectB_3StartUpText.text = GFunction.GetCommStr(20134);
            }
            else
            {
                GameObjectUtil.SetGobjActive(SellObjectB_3StartUpText.gameObject, false);
            }
        }

        //刷新数值
        for (int i = 0; i < SellObjectB_MoneyS.Count; i++)
        {
            // Fills the second panel's labels from the recomputed totals. An index with no crystal
            // kind contribution shows 0.
            SellObjectB_MoneyS[i].text = tTexts[i].ToString();
        }
    }

}
