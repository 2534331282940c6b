/*
 * Decides, for each slot of the open bag, whether it is masked against selection and whether it
 * shows a chosen frame. Both answers depend on the bag kind (characters, attack equipment, defense
 * equipment, other items) and the bag state, read from the shared fields mBagKind and mBagState.
 * Box_CheckBoxMask applies eligibility rules per mode. Box_ChouseFrameControl compares the slot
 * against the current selection collections. In both, indexA must be a valid position in the list
 * for the active kind.
 */
using UnityEngine;
using DG.Tweening;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
	#region 開關框框控制
	/// <summary>
	/// Returns true when the slot at indexA should be covered and not selectable; any kind or state
	/// without a case returns false, leaving the slot open.
	/// </summary>
	bool Box_CheckBoxMask(int indexA)
	{
		switch (mBagKind)
		{
			case E_BagKind.CharacterBag:
				TCharacterData Box_Character = mCharacterBag[indexA];
				switch (mBagState)
				{
					case E_BagState.Sell://賣東西
						if (mBattleMemberAll.Contains(Box_Character.Index))//已經是戰鬥隊
							return true;
						if (Box_Character.Lock)//鎖定的也不能賣
							return true;
						// A character can be sold only when canSell is exactly 1; any other value
						// masks it.
						if (Box_Character.BattleData().canSell != 1)
							return true;
						if (GData.mInfirmaryDataList.ContainsKey(Box_Character.Index))
							return true;
						if (mExploreBattleMemberAll.Contains(Box_Character.Index))//已經是探索隊
							return true;
						return false;
					case E_BagState.Strengthen1://強化
						if (Get_SelectIndex == Box_Character.Index)//選定的自己
							return true;
						if (GData.mInfirmaryDataList.ContainsKey(Box_Character.Index))
							return true;
						return false;
					case E_BagState.Strengthen2://強化
						if (mBattleMemberAll.Contains(Box_Character.Index))//已經是戰鬥隊
							return true;
						if (Box_Character.Lock)
							return true;
						// In the second strengthen step a sellable character is masked unless
						// GFunction.IsSameChar matches it to the selected one; characters that
						// cannot be sold pass this check.
						if (Box_Character.BattleData().canSell == 1 && !GFunction.IsSameChar(Get_SelectIndex, Box_Character.BattleData()))
							return true;
						if (GData.mInfirmaryDataList.ContainsKey(Box_Character.Index))
							return true;
						// An explore-team member is masked here only when
						// GFunction.ChkIsStartSearch returns true; otherwise it stays selectable.
						if (mExploreBattleMemberAll.Contains(Box_Character.Index))//已經是探索隊
							return GFunction.ChkIsStartSearch();
						return false;
					case E_BagState.Evolution://進化
						if (Box_Character.Index == Get_SelectIndex)
							return true;
						// The card ID, cast to ushort, must be a key in mCharExceedDic, or the
						// card is masked.
						if (!GData.mCharExceedDic.ContainsKey((ushort)Box_Character.CardID))
							return true;
						if (GData.mInfirmaryDataList.ContainsKey(Box_Character.Index))
							return true;
						return false;
					case E_BagState.CharBattleSetting://戰友設定
						if (mExploreBattleMemberAll.Contains(Box_Character.Index))//已經是探索隊
							return true;
						// A character with nonzero life that is not in the infirmary list is open
						// at once; otherwise it stays open only if it already sits in
						// mBattleSettingTeam.charIdx.
						if (!GData.mInfirmaryDataList.ContainsKey(Box_Character.Index) && (byte)Box_Character.life != 0)
							return false;
						for (int i = 0; i < mBattleSettingTeam.charIdx.Length; i++)
						{
							if (mBattleSettingTeam.charIdx[i] == Box_Character.Index)
								return false;
						}
						return true;
					// Same rules as the previous case, except the battle team, not the explore
					// team, is excluded.
					case E_BagState.CharExploreBattleSetting://戰雙設定
						if (mBattleMemberAll.Contains(Box_Character.Index))//已經是戰鬥隊
							return true;
						if (!GData.mInfirmaryDataList.ContainsKey(Box_Character.Index) && (byte)Box_Character.life != 0)
							return false;
						for (int i = 0; i < mBattleSettingTeam.charIdx.Length; i++)
						{
							if (mBattleSettingTeam.charIdx[i] == Box_Character.Index)
								return false;
						}
						return true;
					case E_BagState.Infirmary:
						TBattleCharData charBattleData = Box_Character.BattleData();
						if ((ushort)charBattleData.npcID == 10001)
							return true;
						if (mExploreBattleMemberAll.Contains(Box_Character.Index) && GFunction.ChkIsStartSearch())
							return true;
						// Only characters whose life is below lifeVal stay open; for example, life
						// 40 with lifeVal 50 is selectable, but life 50 is masked.
						if ((byte)Box_Character.life >= charBattleData.lifeVal)
							return true;
						if (GData.mInfirmaryDataList.ContainsKey(Box_Character.Index))
							return true;
						return false;
					default:
						return false;
				}
			case E_BagKind.EquipmentBag_Atk:
				TWeaponData Box_Wp = mEquipWeaponBag[indexA];
				switch (mBagState)
				{
					case E_BagState.Sell://販賣
						if (Box_Wp.Lock)//鎖定的也不能賣
							return true;
						if (Box_Wp.User_Index != -1)//在使用中，遮起來不給選
							return true;
						return false;
					case E_BagState.EqEnhance://強化武器與裝備
						// Level 5 or higher is masked; level 4 can still be picked.
						if ((byte)Box_Wp.Level >= 5)
							return true;
						if (EqSelWpIdx == Box_Wp.Index)//在使用中，遮起來不給選 
							return true;
						return false;
					case E_BagState.WpForging://武器鍛造
						if (EqSelWpIdx == Box_Wp.Index)//在使用中，遮起來不給選 
							return true;
						// Forging reverses the usual outcome: a weapon is open only if its
						// EquipmentID is a key in mForgingBaseWpDic.
						if (GData.mForgingBaseWpDic.ContainsKey((ushort)Box_Wp.EquipmentID))//熔煉基本武器
							return false;
						return true;
					case E_BagState.EqReform:
						if (EqSelWpIdx == Box_Wp.Index)//在使用中，遮起來不給選 
							return true;
						// Reform is also reversed: apart from the selected weapon, only rareVal of
						// 3 or more stays open.
						if (Box_Wp.WeaponData.rareVal >= 3)
							return false;
						return true;
					case E_BagState.WpRecast://武器改造
					case E_BagState.WpReorder:
						if (EqSelWpIdx == Box_Wp.Index)
							return true;
						return false;
					default:
						return false;
				}
			case E_BagKind.EquipmentBag_Def:
				TArmorData box_Ar = mEquipDefBag[indexA];
				switch (mBagState)
				{
					case E_BagState.Sell://販賣
						if (box_Ar.Lock)//鎖定的也不能賣
							return true;
						if (box_Ar.User_Index != -1)//在使用中，遮起來不給選
							return true;
						return false;
					case E_BagState.EqEnhance://強化裝備
						if ((byte)box_Ar.Level >= 5)
							return true;
						if (EqSelArIdx == box_Ar.Index)//在使用中，遮起來不給選 
							return true;
						return false;
					case E_BagState.EqReform:
						if (EqSelArIdx == box_Ar.Index)//在使用中，遮起來不給選 
							return true;
						if (box_Ar.ArmorData.rareVal >= 3)
							return false;
						return true;
					default:
						return false;
				}
			case E_BagKind.OtherItemBag:
				TItemData Box_It = mOtherBag[indexA];
				switch (mBagState)
				{
					case E_BagState.WAO_BattleChoose://武器奧義戰鬥選擇
						// An item is masked once its Index is already in mSelectIndex.
						if (mSelectIndex.Contains((int)Box_It.Index))
							return true;
						else
							return false;
					default:
						return false;
				}
		}
		// Reached only when mBagKind matches none of the cases.
		return false;
	}
	/// <summary>
	/// Returns true when the slot at indexA should show the chosen frame; combinations without a
	/// check fall through to false.
	/// </summary>
	bool Box_ChouseFrameControl(int indexA)
	{
		E_BagKind tryKind = mBagKind;
		E_BagState tryState = mBagState;
		switch (tryKind)
		{
			case E_BagKind.CharacterBag:
				switch (tryState)
				{
					// Strengthen2 checks Get_SelectIndexS, while Sell checks mSelectIndex.
					case E_BagState.Strengthen2:
						if (Get_SelectIndexS.Contains(mCharacterBag[indexA].Index))
							return true;
						else
							return false;
					case E_BagState.Sell:
						if (mSelectIndex.Contains(mCharacterBag[indexA].Index))
							return true;
						else
							return false;
				}
				break;
			case E_BagKind.EquipmentBag_Atk:
				if (tryState == E_BagState.SpeedWear)
				{
					// SpeedWear compares the weapon with element 0 of EquipmentIndex, and armor
					// with elements 1 onward.
					if ((int)mEquipWeaponBag[indexA].Index == Get_SaveCharData.EquipmentIndex[0])
						return true;
				}
				else if (tryState == E_BagState.Sell)
				{
					if (mSelectIndex.Contains(mEquipWeaponBag[indexA].Index))
						return true;
				}
				break;
			case E_BagKind.EquipmentBag_Def:
				if (tryState == E_BagState.SpeedWear)
				{
					for (int i = 1; i < Get_SaveCharData.EquipmentIndex.Length; i++)
					{
						if (Get_SaveCharData.EquipmentIndex[i] == mEquipDefBag[indexA].Index)
							return true;
					}
				}
				else if (tryState == E_BagState.Sell)
				{
					if (mSelectIndex.Contains(mEquipDefBag[indexA].Index))
						return true;
				}
				break;
			case E_BagKind.OtherItemBag:
				if (tryState == E_BagState.Sell)
				{
					// Items picked for sale are keyed in mSelectIndex_Count rather than held in
					// mSelectIndex.
					if (mSelectIndex_Count.ContainsKey((int)mOtherBag[indexA].Index))
						return true;
				}
				break;
			default:
				break;
		}
		return false;
	}
	#endregion
}
