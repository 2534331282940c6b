/*
 * Drives two battle panels: a member-change view and an item-use bag. Opening the change view
 * copies the battle and support teams into one working array and redraws each slot's character box
 * through Change_BoxDataUpdate. That method fills the portrait, HP and skill bars, profession
 * sprite and markers, or blanks the box through Change_BoxDataClean when the slot's Index is -1.
 * In the bag, selecting a slot stores mUseItemObject_NowSelectIndex and mUseItemObject_NowSelect,
 * which the use button, the target branch and page 3 all read. Page 3 reuses Change_BoxDataUpdate
 * for its own member boxes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Battle : UISingleton<UI_Battle>
{
	/// <summary>
	/// Places mChange_MainPicture at the world point under the current mouse position on each drag
	/// event, converted through mMainCamera rather than taken from the drag delta.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Change_Drag(GameObject changeObject, Vector2 dragPos)
	{
		mChange_MainPicture.transform.position = mMainCamera.ScreenToWorldPoint(Input.mousePosition);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Change_OpenChangeMember(GameObject AA)
	{
		int i;
		// Working array layout: battle members fill slots from 0 and support members start at
		// MAX_PEOPLE_NUM. MainState is stamped with each member's starting slot, so the second
		// support member gets MAX_PEOPLE_NUM + 1.
		for (i = 0; i < BattleSys.BattleTeam.Length; i++)
		{
			mChange_BattleData_Battle[i] = BattleSys.BattleTeam[i];
			mChange_BattleData_Battle[i].MainState = i;
		}
		for (int l = 0; l < BattleSys.SupTeam.Length; l++)
		{
			mChange_BattleData_Battle[BattleConst.MAX_PEOPLE_NUM + l] = BattleSys.SupTeam[l];
			mChange_BattleData_Battle[BattleConst.MAX_PEOPLE_NUM + l].MainState = BattleConst.MAX_PEOPLE_NUM + l;
		}
		GameObjectUtil.SetGobjActive(mInfo_Change, true);
		for (int k = 0; k < mChange_BattleData_Battle.Length; k++)
		{
			// Box k, its buff state mChangeBuffState[k] and entry k are paired by position, so
			// mChange_BattleTeam and mChangeBuffState must be at least as long as the working
			// array.
			Change_BoxDataUpdate(mChange_BattleTeam[k], ref mChangeBuffState[k], mChange_BattleData_Battle[k], mChange_BattleData_Battle, BattleSys.EnemyTeam);
		}
		// Called with no list, which hides the choose-mask parent.
		Change_MemberChooseMask();
	}

	/// <summary>
	/// Returns a box to its empty look. The first three children found by name are null-checked
	/// before use. The defeat marker, both fill bars and the portrait are looked up without a
	/// check, so the box must contain them.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Change_BoxDataClean(GameObject CharacterBox, ref BuffStateData buffPrint)
	{
		UISprite component = ComponentUtil.GetChildComponentByName<UISprite>(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9324));
		GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17210));
		GameObject downState = GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17236));
		if (component != null)
		{
			component.alpha = 0f;
		}
		if (gameObject != null)
		{
			GameObjectUtil.SetGobjActive(gameObject, false);
		}
		if (downState != null)
		{
			GameObjectUtil.SetGobjActive(downState, false);
		}
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17196)), false);
		GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17180)).GetComponent<UISprite>().fillAmount = 0f;
		GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17188)).GetComponent<UISprite>().fillAmount = 0f;
		GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348)).GetComponent<UITexture>().mainTexture = null;
		BuffStatePrintClear(ref buffPrint);
	}

	/// <summary>
	/// Uses the same child names that Change_BoxDataClean resets, so a box drawn here and later
	/// blanked there ends up fully cleared.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Change_BoxDataUpdate(GameObject CharacterBox, ref BuffStateData buffPrint, TCharacter_BattleData Character, TCharacter_BattleData[] myTeam, TCharacter_BattleData[] enemyTeam)
	{
		// Index -1 marks an empty slot; the box is blanked instead of filled.
		if ((int)Character.Index == -1)
		{
			Change_BoxDataClean(CharacterBox, ref buffPrint);
			return;
		}
		GTextureSys.SetCharHeadTexEX(GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348)).GetComponent<UITexture>(), (ushort)Character.CardId);
		// Both values are cast to int and divided as float, so Hp_Now 30 and Hp_Max 120 give a
		// fill of 0.25.
		GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17180)).GetComponent<UISprite>().fillAmount = (int)Character.Hp_Now / (float)(int)Character.Hp_Max;
		GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17188)).GetComponent<UISprite>().fillAmount = (int)Character.Skill_Now / (float)(int)Character.Skill_Max;
		UISprite mainPic = ComponentUtil.GetChildComponentByName<UISprite>(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9324));
		if (mainPic != null)
		{
			mainPic.spriteName = GFunction.GetProfessionPic((byte)GFunction.GetBattleCharData((ushort)Character.CardId).occuType);
			mainPic.alpha = 1f;
		}
		GameObject gobj = GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17210));
		if (gobj != null)
		{
			GameObjectUtil.SetGobjActive(gobj, false);
			// The slot index comes from the box's name, not from Character. In the change panel
			// the box position therefore decides which battle slot is checked.
			byte index = (byte)StringUtil.ToInt(CharacterBox.name);
			// Only battle slots below MAX_PEOPLE_NUM holding an existing character can show this
			// marker. It appears when isAnyInDistance reports false for that slot, and support
			// boxes keep it hidden.
			if (index < BattleConst.MAX_PEOPLE_NUM && BattleSys.isCharExist(myTeam[index]))
			{
				GameObjectUtil.SetGobjActive(gobj, !BattleSys.isAnyInDistance(index, myTeam, enemyTeam));
			}
		}
		GameObject downState = GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17236));
		if (downState != null)
		{
			GameObjectUtil.SetGobjActive(downState, Character.IsNpc);
		}
		// Shown whenever Hp_Now is zero or negative.
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17196)), (int)Character.Hp_Now <= 0);
		// buffPrint is passed by ref, so the icons drawn here stay in the caller's per-box state.
		BuffStatePrintControl(Character, ref buffPrint);
	}

	/// <summary>
	/// Returns 0 for a battle slot and 1 for a support slot; MemberIndex equal to MAX_PEOPLE_NUM
	/// already returns 1.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private byte Change_CheckBattleSup(int MemberIndex)
	{
		if (MemberIndex < BattleConst.MAX_PEOPLE_NUM)
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Shifts support members left to close gaps, then redraws every support box. For each of the
	/// first three support slots that is empty, the nearest filled slot after it is swapped in. For
	/// example [empty, A, empty, B] becomes [A, empty, empty, B] and then [A, B, empty, empty].
	/// MainState is not rewritten, so each entry keeps the slot it was given on opening.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Change_AutoMemberLeftSet()
	{
		for (int i = BattleConst.MAX_PEOPLE_NUM; i < BattleConst.MAX_PEOPLE_NUM + 3; i++)
		{
			if ((int)mChange_BattleData_Battle[i].Index == -1)
			{
				for (int j = i + 1; j < mChange_BattleData_Battle.Length; j++)
				{
					if ((int)mChange_BattleData_Battle[j].Index != -1)
					{
						TCharacter_BattleData temp = mChange_BattleData_Battle[i];
						mChange_BattleData_Battle[i] = mChange_BattleData_Battle[j];
						mChange_BattleData_Battle[j] = temp;
						break;
					}
				}
			}
		}
		for (int l = BattleConst.MAX_PEOPLE_NUM; l < mChange_BattleData_Battle.Length; l++)
		{
			Change_BoxDataUpdate(mChange_BattleTeam[l], ref mChangeBuffState[l], mChange_BattleData_Battle[l], mChange_BattleData_Battle, BattleSys.EnemyTeam);
		}
	}

	/// <summary>
	/// With null, the parent is hidden, and only touched if it is active. Otherwise the parent is
	/// shown, and mask i is active exactly when the list contains i.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Change_MemberChooseMask(List<byte> member = null)
	{
		if (member == null)
		{
			if (mChange_ChooseMaskParent.activeSelf)
			{
				GameObjectUtil.SetGobjActive(mChange_ChooseMaskParent, false);
			}
			return;
		}
		GameObjectUtil.SetGobjActive(mChange_ChooseMaskParent, true);
		for (int i = 0; i < mChange_ChooseMask.Count; i++)
		{
			if (member.Contains((byte)i))
			{
				GameObjectUtil.SetGobjActive(mChange_ChooseMask[i], true);
			}
			else
			{
				GameObjectUtil.SetGobjActive(mChange_ChooseMask[i], false);
			}
		}
	}

	/// <summary>
	/// Three gates apply in order. A selection must exist, since Index -1 means none. BpCost must
	/// not exceed nowActPower, so a cost of 3 with power 2 returns silently. Finally the stored
	/// index must be set, usable by BattleSys and backed by a positive count.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_OnclickUseItemButton(GameObject AA)
	{
		if ((int)mUseItemObject_NowSelect.Index == -1)
		{
			return;
		}
		if (mUseItemObject_NowSelect.BpCost > BattleSys.nowActPower)
		{
			return;
		}
		if (mUseItemObject_NowSelectIndex != -1 && BattleSys.isItemCanUse((byte)mUseItemObject_NowSelectIndex) && mUseItemObject_NowSelect.ItemCount > 0)
		{
			UseItemObject_ControlUseIcon(UseItemObject_GetUseTarget((byte)mUseItemObject_NowSelectIndex));
			// Reports the use attempt to the novice tutorial only after all checks pass.
			UI_NoviceTeaching.CheckNovice(201, 14, new object[0]);
		}
	}

	/// <summary>
	/// Branches on the target state. Success hides one child of the bag, shows page 3, marks the
	/// targets and redraws the page. Conflict swaps two children of the bag, switches the battle to
	/// Choose_State and goes to page 2. None uses the item right away without a target and closes
	/// the bag. Any other state does nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_ControlUseIcon(TItemTarget TargetObject)
	{
		if (TargetObject.state == TItemTargetState._SUCCESS)
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17328)), false);
			GameObjectUtil.SetGobjActive(mUseItemObject_Page3, true);
			UseItemObject_ControlUseIconA(TargetObject.targetIdx);
			UseItemObject_OpenPage3();
		}
		else if (TargetObject.state == TItemTargetState._CONFLICT)
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17328)), false);
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17342)), true);
			BattleStateControl(BattleControlState.Choose_State);
			UseItemObject_OpenPage2();
		}
		else if (TargetObject.state == TItemTargetState._NONE)
		{
			// Uses the stored selection index, not anything from TargetObject.
			BattleSys.useItem((byte)mUseItemObject_NowSelectIndex);
			UseItemObject_CloseItemBag(null);
		}
	}

	/// <summary>
	/// Returns the item list's scroll view to its start. The clip offset and the panel's local
	/// position are both zeroed, because the scroll view moves the panel and offsets the clip
	/// region together, and resetting only one would shift the visible area. The scrollbars are
	/// refreshed afterwards to match.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_ItemContentReset()
	{
		UIPanel component = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17374)), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17398)).GetComponent<UIPanel>();
		component.clipOffset = new Vector2(0f, 0f);
		component.gameObject.transform.localPosition = Vector3.zero;
		component.gameObject.GetComponent<UIScrollView>().UpdateScrollbars();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_OpenPage2()
	{
	}

	/// <summary>
	/// Icon i is shown exactly when memberIndex contains i. Then every box under the page 3
	/// container, identified by its numeric name, has one child hidden if it is a target and shown
	/// if it is not.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_ControlUseIconA(List<byte> memberIndex)
	{
		for (int i = 0; i < mUseItemObject_UseIconS.Count; i++)
		{
			if (memberIndex.Contains((byte)i))
			{
				GameObjectUtil.SetGobjActive(mUseItemObject_UseIconS[i].gameObject, true);
			}
			else
			{
				GameObjectUtil.SetGobjActive(mUseItemObject_UseIconS[i].gameObject, false);
			}
		}
		foreach (Transform item in GameObjectUtil.FindChildGameObjectByName(mUseItemObject_Page3, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16494)).transform)
		{
			if (memberIndex.Contains((byte)StringUtil.ToInt(item.gameObject.name)))
			{
				GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(item.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17412)), false);
			}
			else
			{
				GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(item.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17412)), true);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_CharacterDataUpdate()
	{
		foreach (Transform item in GameObjectUtil.FindChildGameObjectByName(mUseItemObject_Page3, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16494)).transform)
		{
			UseItemObject_CharacterDataUpdate(item.gameObject);
		}
	}

	/// <summary>
	/// The box name chooses the source. A number below MAX_PEOPLE_NUM reads BattleTeam, and
	/// anything else reads SupTeam at the offset, so if MAX_PEOPLE_NUM were 4, box "5" would read
	/// SupTeam[1]. Unlike the change panel, the live BattleTeam is used for the distance check, and
	/// buff state lives in mItemBuffState under the same number.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_CharacterDataUpdate(GameObject CharacterBox)
	{
		int num = StringUtil.ToInt(CharacterBox.name);
		TCharacter_BattleData initData;
		if (num >= BattleConst.MAX_PEOPLE_NUM)
		{
			initData = BattleSys.SupTeam[num - BattleConst.MAX_PEOPLE_NUM];
		}
		else
		{
			initData = BattleSys.BattleTeam[num];
		}
		Change_BoxDataUpdate(CharacterBox, ref mItemBuffState[num], initData, BattleSys.BattleTeam, BattleSys.EnemyTeam);
	}

	/// <summary>
	/// Redraws page 3's item header from the selected bag slot.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_ItemDataUpdate()
	{
		TItemData itemData = BattleSys.mBattleItemBag[mUseItemObject_NowSelectIndex];
		GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(mUseItemObject_Page3, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17310));
		UILabel component = GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(13260)).GetComponent<UILabel>();
		// A positive count is shown plainly. Zero or less is wrapped in the colour from
		// GConst.COLOR_AY[1] and the surrounding markup strings.
		if (itemData.ItemCount > 0)
		{
			component.text = itemData.ItemCount.ToString();
		}
		else
		{
			component.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9304) + GConst.COLOR_AY[1] + itemData.ItemCount.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9314);
		}
		// The icon texture loads through a coroutine, so it may appear after this method returns.
		// The frame sprite is set at once from the item's rarity.
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8900)).GetComponent<UITexture>(), GFunction.GetItemHeadPicName((ushort)(int)itemData.ItemId)), false);
		GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8924)).GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame((int)GFunction.GetItemData((ushort)(int)itemData.ItemId).rareVal, true);
	}

	/// <summary>
	/// Page 3 shows the selected item and the members it can be used on.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_OpenPage3()
	{
		UseItemObject_ItemDataUpdate();
		UseItemObject_ItemDataContentUpdate();
		UseItemObject_CharacterDataUpdate();
	}

	/// <summary>
	/// One box per battle bag slot under the content box, named by slot number. Filled slots show
	/// their count and icon, and a tap selects the item.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_UpdateItemBoxdata()
	{
		for (int i = 0; i < BattleSys.mBattleItemBag.Length; i++)
		{
			// Slots without a matching box are skipped.
			GameObject box = GameObjectUtil.FindChildGameObjectByName(mUseItemObject_ContentBox, i.ToString());
			if (box == null)
			{
				continue;
			}
			TItemData itemData = BattleSys.mBattleItemBag[i];
			// An ItemId of zero or less counts as an empty slot, so its box is hidden and left
			// untouched.
			bool hasItem = (int)itemData.ItemId > 0;
			GameObjectUtil.SetGobjActive(box, hasItem);
			if (!hasItem)
			{
				continue;
			}
			GameObjectUtil.FindChildGameObjectByName(box, "Info_ItemCount").GetComponent<UILabel>().text = itemData.ItemCount.ToString();
			CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(GameObjectUtil.FindChildGameObjectByName(box, "Info_ItemIcon").GetComponent<UITexture>(), GFunction.GetItemHeadPicName((ushort)(int)itemData.ItemId)), false);
			// Assignment replaces any earlier click handler, so repeated refreshes do not stack
			// handlers.
			UIEventListener.Get(box).onClick = UseItemObject_SelectItem;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_SelectItem(GameObject AA)
	{
		// The slot comes from the box's name, so box "3" selects mBattleItemBag[3]. This index is
		// what the use button and page 3 later read.
		mUseItemObject_NowSelectIndex = StringUtil.ToInt(AA.name);
		mUseItemObject_NowSelect = BattleSys.mBattleItemBag[mUseItemObject_NowSelectIndex];
		GameObjectUtil.FindChildGameObjectByName(mUseItemObject_ItemName, "Info_OpenItemName").GetComponent<UILabel>().text = mUseItemObject_NowSelect.Name;
		ButtonMaskControl(mUseItemObject_UseButton, BattleSys.isItemCanUse((byte)mUseItemObject_NowSelectIndex));
	}
}

/// <summary> TItemTarget.state as the item bag reads it (see BattleSys.getItemTarget). </summary>
public static class TItemTargetState
{
	/// <summary>
	/// Compared against TItemTarget.state in UseItemObject_ControlUseIcon. _NONE uses the item
	/// immediately, _SUCCESS opens the target page and _CONFLICT switches to the choose state.
	/// </summary>
	public const byte _NONE = 0;
	public const byte _SUCCESS = 1;
	public const byte _CONFLICT = 2;
}
