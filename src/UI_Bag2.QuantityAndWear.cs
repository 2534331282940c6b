/*
 * Runs the bag's sub-panels: the character header, a text tip popup, a quantity picker, quick-wear
 * slot assignment and a selection counter used during strengthening. The quantity picker shares
 * three fields: Open_Info_ItemQuantity sets the item, the kind and a zero count, the add and
 * reduce handlers move the count within bounds, and OnClick_YesNo_Button commits it. Quick-wear
 * edits Get_SaveCharData.EquipmentIndex, six slots where -1 means empty, redraws each slot's frame
 * through SetHeadBox and refreshes the boxes. Its OK button then copies all six slots to
 * UI_CharacterInfomation.
 */
using System;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class UI_Bag2 : UISingleton<UI_Bag2> {

    /// <summary>
    /// Fills the header from the character: the head picture loads through a coroutine, so it may
    /// appear after the rarity frame and name are already set.
    /// </summary>
    void Info_SetEquipmentFrame_Open(TCharacterData characterData) {
        Info_SetEquipmentFrame.SetActive(true);
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(GameObjectUtil.FindChildGameObjectByName(Info_SetEquipmentFrame, "CharHeadIcon").GetComponent<UITexture>(), GFunction.GetCharHeadPicName(characterData.CardID)), false);
        GameObjectUtil.FindChildGameObjectByName(Info_SetEquipmentFrame, "CharHeadRareFrameSprite").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame(characterData.BattleData().rareVal, true);
        GameObjectUtil.FindChildGameObjectByName(Info_SetEquipmentFrame, "CharNameLable").GetComponent<UILabel>().text = characterData.Name;
    }

    void Info_SetEquipmentFrame_Close(GameObject AA) {
        Info_SetEquipmentFrame.SetActive(false);
    }




    /// <summary>
    /// Shows the tip panel with the given text.
    /// </summary>
    void OpenTipFrame(String contentA) {
        GameObjectUtil.SetGobjActive(Info_TipFrame, true);
        GameObjectUtil.FindChildGameObjectByName(Info_TipFrame, "ContentLable").GetComponent<UILabel>().text = contentA;
    }

    void CloseTipFrame(GameObject AA) {
        GameObjectUtil.SetGobjActive(Info_TipFrame, false);
    }



    /// <summary>
    /// Handles a held button, with doCount as the step size. Bounds depend on the kind: kind 1
    /// allows up to the smaller of the item's takeMax and the stack's ItemCount, and kind 2 allows
    /// up to ItemCount. Any other kind leaves both bounds at 0. Example with max 8: count 3 plus
    /// step 10 gives 13, which is not below 8, so the count becomes 8. Count 3 minus step 5 gives
    /// -2, which is not above 0, so the count becomes 0.
    /// </summary>
    void LongOnClick_ItemQuantity_Add_Reduce(GameObject AA, int doCount) {

        // A step of 50 or more leaves the count and the label unchanged.
        if (doCount >= 50) {
            return;
        }

        UInt16 minValue = 0;
        UInt16 maxValue = 0;
        Byte nowKind = mItemQuantity_NowKind;
        if (nowKind == (Byte)1) {
            minValue = 0;
            TItem takeMax = GFunction.GetItemData((int)mItemQuantity_SelectItem.ItemId);
            maxValue = takeMax.takeMax;
            if (maxValue > (UInt16)GFunction.FindItemByIndex((int)mItemQuantity_SelectItem.Index).ItemCount) {
                maxValue = (UInt16)GFunction.FindItemByIndex((int)mItemQuantity_SelectItem.Index).ItemCount;
            }
        } else if (nowKind == (Byte)2) {
            minValue = 0;
            maxValue = (UInt16)GFunction.FindItemByIndex((int)mItemQuantity_SelectItem.Index).ItemCount;
        }

        // Any button not named AddButton counts as a reduce.
        if (AA.name == "AddButton") {
            if (mItemQuantity_Count + doCount < maxValue) {
                mItemQuantity_Count += (UInt16)doCount;
            } else {
                mItemQuantity_Count = maxValue;
            }
        } else {
            if (mItemQuantity_Count - doCount > minValue) {
                mItemQuantity_Count -= (UInt16)doCount;
            } else {
                mItemQuantity_Count = minValue;
            }
        }

        ItemQuantity_Count_Lable.text = mItemQuantity_Count.ToString();
    }


    /// <summary>
    /// Handles a single click, moving by one and wrapping instead of clamping. Example with max 5:
    /// adding at 5 gives 6, which is past the max, so the count goes to 0. Reducing at 0 gives -1,
    /// which is below 0, so the count goes to 5. The bounds come from the same kind rules as the
    /// held-button handler.
    /// </summary>
    void OnClick_ItemQuantity_Add_Reduce(GameObject AA) {

        UInt16 minValue = 0;
        UInt16 maxValue = 0;

        Byte nowKind = mItemQuantity_NowKind;
        if (nowKind == (Byte)1) {
            minValue = 0;
            TItem takeMax = GFunction.GetItemData((int)mItemQuantity_SelectItem.ItemId);
            maxValue = takeMax.takeMax;
            if (maxValue > (UInt16)GFunction.FindItemByIndex((int)mItemQuantity_SelectItem.Index).ItemCount) {
                maxValue = (UInt16)GFunction.FindItemByIndex((int)mItemQuantity_SelectItem.Index).ItemCount;
            }
        } else if (nowKind == (Byte)2) {
            minValue = 0;
            maxValue = (UInt16)GFunction.FindItemByIndex((int)mItemQuantity_SelectItem.Index).ItemCount;
        }

        if (AA.name == "AddButton") {
            if (mItemQuantity_Count + 1 > maxValue) {
                mItemQuantity_Count = minValue;
            } else {
                mItemQuantity_Count += 1;
            }
        } else {
            if (mItemQuantity_Count - 1 < minValue) {
                mItemQuantity_Count = maxValue;
            } else {
                mItemQuantity_Count -= 1;
            }
        }
        ItemQuantity_Count_Lable.text = mItemQuantity_Count.ToString();
    }



    /// <summary>
    /// Opens the quantity panel for one item, counting from zero: kind 1 picks a battle item, kind
    /// 2 an item to sell.
    /// </summary>
    void Open_Info_ItemQuantity(TItemData selectItem, int nowKind) {
        mItemQuantity_SelectItem = selectItem;
        mItemQuantity_NowKind = (Byte)nowKind;
        mItemQuantity_Count = 0;
        ItemQuantity_Count_Lable.text = mItemQuantity_Count.ToString();
        GameObjectUtil.SetGobjActive(Info_ItemQuantity, true);
    }

    /// <summary>
    /// Commits the count only when it is above zero and the pressed button is YesButton. Every
    /// other case just hides the panel. The money display is updated on every path, including
    /// cancel.
    /// </summary>
    void OnClick_YesNo_Button(GameObject AA) {
        TBattleItemData battleItemData;
        Byte doPageKind;
        if (mItemQuantity_Count > 0) {
            if (AA.name == "YesButton") {
                doPageKind = this.mItemQuantity_NowKind;
                // Kind 1 stores the bag index and count as the battle item to take, runs the
                // novice-teaching check and closes the page.
                if (doPageKind == (Byte)1) {
                    battleItemData = new TBattleItemData(true);
                    battleItemData.bagIndex = mItemQuantity_SelectItem.Index;
                    battleItemData.itemCount = (Byte)mItemQuantity_Count;
                    Get_BattleItem = battleItemData;
                    UI_NoviceTeaching.CheckNovice(205, 515);
                    MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
                } else if (doPageKind == (Byte)2) {
                    mSelectIndex_Count.Add((int)mItemQuantity_SelectItem.Index, (int)mItemQuantity_Count);
                    GameObjectUtil.SetGobjActive(Info_ItemQuantity, false);
                    Box_UpdateDataAllBox();
                }
            } else {
                GameObjectUtil.SetGobjActive(Info_ItemQuantity, false);
            }
        } else {
            GameObjectUtil.SetGobjActive(Info_ItemQuantity, false);
        }
        Info_SellObjectA_MoneyUpdate();
    }




    /// <summary>
    /// Slot 0 is drawn with SetHeadBox mode 2 and slots 1 to 5 with mode 3. The toggle and take-out
    /// handlers below use the same split.
    /// </summary>
    void Info_SpeedWear_Open() {

        GameObjectUtil.SetGobjActive(Info_SpeedWear, true);

        SetHeadBox(2, SpeedWear_EquipFrame[0], (int)Get_SaveCharData.EquipmentIndex[0]);
        SetHeadBox(3, SpeedWear_EquipFrame[1], (int)Get_SaveCharData.EquipmentIndex[1]);
        SetHeadBox(3, SpeedWear_EquipFrame[2], (int)Get_SaveCharData.EquipmentIndex[2]);
        SetHeadBox(3, SpeedWear_EquipFrame[3], (int)Get_SaveCharData.EquipmentIndex[3]);
        SetHeadBox(3, SpeedWear_EquipFrame[4], (int)Get_SaveCharData.EquipmentIndex[4]);
        SetHeadBox(3, SpeedWear_EquipFrame[5], (int)Get_SaveCharData.EquipmentIndex[5]);

    }


    /// <summary>
    /// Toggles one equipment entry into or out of a slot, based on the current bag kind. In the
    /// attack bag, slot 0 is set to Objectindex, or to -1 if it already holds it. In the defence
    /// bag, the armor's armorKind picks the slot. For example, with armorKind 3 and slot 3 holding
    /// 12, clicking 12 empties the slot and clicking 7 puts 7 there. Other bag kinds do nothing.
    /// </summary>
    void OnClick_SpeedWear(Int32 Objectindex) {
        Byte num = default;
        E_BagKind nowKind = default;


        TArmorData armorData;
        TArmor armor;


        TArmorData targetTEquipData;

        TArmor argumentArmor;



        nowKind = mBagKind;
        switch (nowKind) {
            case E_BagKind.EquipmentBag_Atk:
                if ((int)Get_SaveCharData.EquipmentIndex[0] == Objectindex) {
                    Get_SaveCharData.EquipmentIndex[0] = -1;
                } else {
                    Get_SaveCharData.EquipmentIndex[0] = Objectindex;
                }
                SetHeadBox(2, SpeedWear_EquipFrame[0], (int)Get_SaveCharData.EquipmentIndex[0]);
                Box_UpdateDataAllBox();
                break;

            case E_BagKind.EquipmentBag_Def:
                targetTEquipData = GFunction.FindEquipmentByIndex(Objectindex);
                argumentArmor = targetTEquipData.ArmorData;
                // If the slot picked by armorKind has no frame, the method returns before changing
                // any slot.
                if (SpeedWear_EquipFrame[(Int32)(Byte)argumentArmor.armorKind] == null) {
                    return;
                }

                armorData = GFunction.FindEquipmentByIndex(Objectindex);
                armor = armorData.ArmorData;

                num = (Byte)armor.armorKind;

                if ((int)Get_SaveCharData.EquipmentIndex[(Int32)num] != Objectindex) {
                    Get_SaveCharData.EquipmentIndex[(Int32)num] = Objectindex;
                } else {
                    Get_SaveCharData.EquipmentIndex[(Int32)num] = -1;
                }
                SetHeadBox(3, SpeedWear_EquipFrame[(Int32)num], (int)Get_SaveCharData.EquipmentIndex[(Int32)num]);
                Box_UpdateDataAllBox();
                break;
        }
    }


    /// <summary>
    /// The button's name is parsed as an index into mEquipWeaponBag. The weapon found there becomes
    /// the saved weapon, all six slots are pushed to the character info panel, and the page closes.
    /// </summary>
    void OnClick_SpeedWearOkButton(GameObject AA) {

        TWeaponData weaponData = mEquipWeaponBag[StringUtil.ToInt(AA.name)];

        Get_SaveWeaponData = GFunction.FindWeaponByIndex((int)weaponData.Index);

        for (int i = 0; i < 6; i++) {
            MonoSingleton<UI_CharacterInfomation>.Inst.SetDataEquipmentIndex(i, Get_SaveCharData.EquipmentIndex[i]);
        }
        MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
    }




    /// <summary>
    /// The button's name is the slot number. Names outside 0 to 5, or a slot that is already empty,
    /// return without redrawing or refreshing.
    /// </summary>
    void OnClick_SpeedWear_TakeOutEquipt(GameObject AA) {
        Int32 index;

        index = StringUtil.ToInt(AA.name);
        if (index < 0 || index > 5) {
            return;
        }

        if ((int)Get_SaveCharData.EquipmentIndex[index] == -1) {
            return;
        }

        Get_SaveCharData.EquipmentIndex[index] = -1;

        if (index == 0) {
            SetHeadBox(2, SpeedWear_EquipFrame[index], -1);
        } else {
            SetHeadBox(3, SpeedWear_EquipFrame[index], -1);
        }
        Box_UpdateDataAllBox();
    }


    /// <summary>
    /// Only the Strengthen2 state fills the counter text, passing the number of selected indices
    /// and 1 into common string 55008. Other states keep the previous text.
    /// </summary>
    void Info_SelectCount_Open() {
        switch (mBagState){
            case E_BagState.Strengthen2:
                mSelectCount_NowCount.text = String.Format(GFunction.GetCommStr(55008), Get_SelectIndexS.Count.ToString(), 1.ToString());
                break;    
        }

        GameObjectUtil.SetGobjActive(Info_SelectCount, true);

        // Assigning onClick replaces any earlier handler, so reopening the panel does not stack
        // calls.
        UIEventListener.Get(mSelectCount_OkButton).onClick = Onclick_SelectCount;
    }

    /// <summary>
    /// With Max at its default of -1, only Now is shown. Otherwise Now and Max are passed into
    /// common string 55008.
    /// </summary>
    void SelectCount_ChangeCount(int Now, int Max = -1) {
        switch (Max != -1) {
            case true:
                mSelectCount_NowCount.text = String.Format(GFunction.GetCommStr(55008), Now.ToString(), Max.ToString());
                break;

            case false:
                mSelectCount_NowCount.text = Now.ToString();
                break;
        }
    }


    /// <summary>
    /// Confirming acts only in the Strengthen2 state: it sends the strengthen screen back with the
    /// spend-character state and closes the page.
    /// </summary>
    void Onclick_SelectCount(GameObject AA) {
        switch (mBagState) {
            case E_BagState.Strengthen2:
                UI_CharacterStrengthen.ChangeState(UI_CharacterStrengthen.CharStrengthenState_Back.BagBack_SpendChar);
                MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
                break;
        }
    }
}
