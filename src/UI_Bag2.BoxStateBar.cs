/*
 * Refreshes the per-slot overlays of a bag grid. Each slot's index is parsed from its object name,
 * and a select text plus a mask flag for that index pick one of four display states; the matching
 * overlay is shown with its label while the other is hidden. Two overloads do the same work: one
 * finds the overlays as children of a raw GameObject, the other uses the fields of a BoxUI. A
 * separate step sets a corner icon on equipment slots by comparing the slot's item with the
 * equipped weapon or armor, and only in two bag states.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
public partial class UI_Bag2 : UISingleton<UI_Bag2>
{

    /// <summary>
    /// Finds both overlays and their label by child-name search on every call, so the child
    /// hierarchy under boxObject must contain them or the lookups fail.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void Box_StateBarKindPrint(GameObject boxObject)
    {
        // The object's name must hold the slot index, because it keys both the select-text and
        // mask lookups below.
        int boxIndex = StringUtil.ToInt(boxObject.name);
        string selectText = Box_CheckBoxForSelect(boxIndex);
        // Packs the two conditions into 0 to 3: the value 2 is added when there is select text,
        // and 1 when the slot is masked. For example, text with no mask gives 2, and null text
        // with a mask gives 1.
        byte number = (byte)((selectText == null) ? (Box_CheckBoxMask(boxIndex) ? 1 : 0) : (Box_CheckBoxMask(boxIndex) ? 3 : 2));
        GameObject curentNGUI = null, nextNGUI = null;
        switch (number)
        {
            // Neither text nor mask, so both overlays are hidden.
            case 0:
                {
                    GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14924)), false);
                    GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14944)), false);
                    break;
                }
            // Masked without text: the second overlay is shown and its label is emptied, so text
            // written by an earlier refresh does not remain.
            case 1:
                {
                    GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14924)), false);
                    nextNGUI = GameObjectUtil.FindChildGameObjectByName(boxObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14944));
                    GameObjectUtil.SetGobjActive(nextNGUI, true);
                    GameObjectUtil.FindChildGameObjectByName(nextNGUI, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14968)).GetComponent<UILabel>().text = string.Empty;
                    break;
                }
            // Text without mask: the first overlay carries the select text and the second is
            // hidden.
            case 2:
                {
                    curentNGUI = GameObjectUtil.FindChildGameObjectByName(boxObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14924));
                    GameObjectUtil.SetGobjActive(curentNGUI, true);
                    GameObjectUtil.FindChildGameObjectByName(curentNGUI, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14968)).GetComponent<UILabel>().text = selectText;
                    GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14944)), false);
                    break;
                }
            // Only state 3 reaches here, masked with text, so the text goes on the second overlay
            // instead of the first.
            default:
                {
                    GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14924)), false);
                    nextNGUI = GameObjectUtil.FindChildGameObjectByName(boxObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14944));
                    GameObjectUtil.SetGobjActive(nextNGUI, true);
                    GameObjectUtil.FindChildGameObjectByName(nextNGUI, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14968)).GetComponent<UILabel>().text = selectText;
                    break;
                }
        }
    }

    /// <summary>
    /// Same four-state mapping as the GameObject overload, but it uses the references held by BoxUI
    /// instead of searching children. stateBarObject takes the first overlay's role and maskSprite
    /// the second's.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void Box_StateBarKindPrint(BoxUI boxObject)
    {
        int boxIndex = StringUtil.ToInt(boxObject.rootObject.name);
        string selectText = Box_CheckBoxForSelect(boxIndex);
        byte number = (byte)((selectText == null) ? (Box_CheckBoxMask(boxIndex) ? 1 : 0) : (Box_CheckBoxMask(boxIndex) ? 3 : 2));
        switch (number)
        {
            case 0:
                {
                    GameObjectUtil.SetGobjActive(boxObject.stateBarObject, false);
                    GameObjectUtil.SetGobjActive(boxObject.maskSprite.gameObject, false);
                    break;
                }
            case 1:
                {
                    GameObjectUtil.SetGobjActive(boxObject.stateBarObject, false);
                    GameObjectUtil.SetGobjActive(boxObject.maskSprite.gameObject, true);
                    boxObject.maskLab.text = string.Empty;
                    break;
                }
            case 2:
                {
                    GameObjectUtil.SetGobjActive(boxObject.stateBarObject, true);
                    boxObject.stateBarLab.text = selectText;
                    GameObjectUtil.SetGobjActive(boxObject.maskSprite.gameObject, false);
                    break;
                }
            default:
                {
                    GameObjectUtil.SetGobjActive(boxObject.stateBarObject, false);
                    GameObjectUtil.SetGobjActive(boxObject.maskSprite.gameObject, true);
                    boxObject.maskLab.text = selectText;
                    break;
                }
        }
    }

	#region 装备角标操作

	/// <summary>
	/// Shows, hides or reskins mLiftingIcon by comparing the slot's item against the equipped item
	/// of the current bag kind.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	void Box_LiftingIcon(BoxUI boxObject)
	{
			int boxIndex = StringUtil.ToInt(boxObject.rootObject.name);
			// Only the attack and defence equipment bags get the icon; any other bag kind falls
			// through to the final hide.
			E_BagKind curentBagKind = mBagKind;
			if (curentBagKind == E_BagKind.EquipmentBag_Atk)
			{
				E_BagState sceneType = mBagState;
				// Outside WAO_BattleChoose and SpeedWear the icon is hidden at once, before any
				// bag indexing.
				if (sceneType != E_BagState.WAO_BattleChoose && sceneType != E_BagState.SpeedWear)
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, false);
					return;
				}

				// When the equipped weapon's EquipmentID is 0, the icon uses the same sprite as
				// the "slot item is stronger" case, without comparing stats.
				if (mPort_Weapon.EquipmentID == 0)
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, true);
					boxObject.mLiftingIcon.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14996);
					return;
				}

				// boxIndex indexes mEquipWeaponBag directly, so it must lie within that bag's
				// range.
				if (mPort_Weapon.Index == mEquipWeaponBag[boxIndex].Index)
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, false);
				}

				// NowAtk comparison: equipped 50 against slot 80 picks the first sprite, 80
				// against 50 picks the second, and equal values hide the icon.
				if (mPort_Weapon.NowAtk < mEquipWeaponBag[boxIndex].NowAtk)
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, true);
					boxObject.mLiftingIcon.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14996);
				}
				else if (mPort_Weapon.NowAtk > mEquipWeaponBag[boxIndex].NowAtk)
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, true);
					boxObject.mLiftingIcon.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15016);
				}
				else
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, false);
				}
				return;
			}

			// Mirrors the weapon branch, using mPort_Armor, mEquipDefBag and NowDef.
			if (curentBagKind == E_BagKind.EquipmentBag_Def)
			{
				E_BagState sceneType = mBagState;
				if (sceneType != E_BagState.WAO_BattleChoose && sceneType != E_BagState.SpeedWear)
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, false);
					return;
				}

				if (mPort_Armor.EquipmentID == 0)
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, true);
					boxObject.mLiftingIcon.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14996);
					return;
				}

				if (mPort_Armor.Index == mEquipDefBag[boxIndex].Index)
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, false);
				}

				// Same ordering as the attack case: a lower equipped NowDef picks the first sprite
				// and a higher one the second.
				if (mPort_Armor.NowDef < mEquipDefBag[boxIndex].NowDef)
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, true);
					boxObject.mLiftingIcon.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14996);
				}
				else if (mPort_Armor.NowDef > mEquipDefBag[boxIndex].NowDef)
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, true);
					boxObject.mLiftingIcon.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15016);
				}
				else
				{
					GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, false);
				}
				return;
			}
			// Reached for every bag kind other than the two equipment bags.
			GameObjectUtil.SetGobjActive(boxObject.mLiftingIcon.gameObject, false);
	}
	#endregion
}
