/*
 * Opens the bag screen in a chosen mode and supplies the orderings used to sort its contents. Each
 * Value_ method sets the bag kind, the bag state and a task number in mOutTaskIndex, may store the
 * selection in static fields, and then calls Show(true). OnShow rebuilds the team-membership lists
 * and uses that task number to pick one Do_ routine, so the task number must be set before Show is
 * called. The comparer pairs sort characters, weapons, armor and items, and each descending form
 * negates its ascending twin.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
	/// <summary>
	/// Task 6 sends OnShow to Do_Strengthen_Character1, with the main character index kept in the
	/// static Get_SelectIndex.
	/// </summary>
	public void Value_Strengthen_Character1(int mainIndex)
	{
		this.mBagKind = E_BagKind.CharacterBag;
		this.mBagState = UI_Bag2.E_BagState.Strengthen1;
		this.mOutTaskIndex = 6;
		UI_Bag2.Get_SelectIndex = mainIndex;
		this.Show(true);
	}

	/// <summary>
	/// Task 7 sends OnShow to Do_Strengthen_Character2. It stores the main index and copies every
	/// member index into the static Get_SelectIndexS.
	/// </summary>
	public void Value_Strengthen_Character2(int mainIndex, List<int> memberS)
	{
		this.mBagKind = E_BagKind.CharacterBag;
		this.mBagState = UI_Bag2.E_BagState.Strengthen2;
		this.mOutTaskIndex = 7;
		UI_Bag2.Get_SelectIndex = mainIndex;
		// Clearing first means indices from an earlier call never mix in. The ints are copied one
		// by one, so the caller's list is not kept. A null memberS throws in the foreach after the
		// list is already cleared.
		UI_Bag2.Get_SelectIndexS.Clear();
		foreach (int item in memberS)
		{
			UI_Bag2.Get_SelectIndexS.Add(item);
		}
		Show(true);
	}

	/// <summary>
	/// Task 8 runs Do_Evolution for the member at memberIndex.
	/// </summary>
	public void Value_Evolution_Character(int memberIndex)
	{
		this.mBagKind = E_BagKind.CharacterBag;
		this.mBagState = UI_Bag2.E_BagState.Evolution;
		UI_Bag2.Get_SelectIndex = memberIndex;
		this.mOutTaskIndex = 8;
		this.Show(true);
	}

	/// <summary>
	/// Tasks 11 and 12 both use the Sell state. They differ only in whether the character bag or
	/// the weapon bag is opened.
	/// </summary>
	public void Value_Sell_Character()
	{
		this.mBagKind = E_BagKind.CharacterBag;
		this.mBagState = UI_Bag2.E_BagState.Sell;
		this.mOutTaskIndex = 11;
		this.Show(true);
	}

	public void Value_Sell_WAO()
	{
		this.mBagKind = E_BagKind.EquipmentBag_Atk;
		this.mBagState = UI_Bag2.E_BagState.Sell;
		this.mOutTaskIndex = 12;
		this.Show(true);
	}

	/// <summary>
	/// Only the task number changes here, so ReStartBag runs with whatever bag kind and state the
	/// previous call left.
	/// </summary>
	public void Value_ReStartBag()
	{
		this.mOutTaskIndex = 13;
		this.Show(true);
	}

	/// <summary>
	/// Task 14 picks between the weapon bag and the armor bag from two indices, where -1 means
	/// "none".
	/// </summary>
	public void Value_Equip_Select(int wpIdx, int arIdx, UI_Bag2.E_BagState bagState = UI_Bag2.E_BagState.EqEnhance)
	{
		this.mBagKind = E_BagKind.EquipmentBag_Atk;
		this.mBagState = bagState;
		this.mOutTaskIndex = 14;
		// The weapon index wins when both are set. For example, wpIdx=3 and arIdx=5 opens the
		// weapon bag with EqSelWpIdx=3 and EqSelArIdx=-1. When both are -1, the weapon bag opens
		// with both selections cleared.
		if (wpIdx != -1)
		{
			this.mBagKind = E_BagKind.EquipmentBag_Atk;
			UI_Bag2.EqSelWpIdx = wpIdx;
			UI_Bag2.EqSelArIdx = -1;
		}
		else if (arIdx != -1)
		{
			this.mBagKind = E_BagKind.EquipmentBag_Def;
			UI_Bag2.EqSelArIdx = arIdx;
			UI_Bag2.EqSelWpIdx = -1;
		}
		else
		{
			UI_Bag2.EqSelWpIdx = -1;
			UI_Bag2.EqSelArIdx = -1;
		}
		this.Show(true);
	}

	/// <summary>
	/// Recast, ReOrder and Forging all use task 15 (Do_WpRecastA) and differ only by mBagState.
	/// None of the three touches EqSelArIdx, so it keeps its earlier value.
	/// </summary>
	public void Value_Recast(int wpIdx)
	{
		this.mBagKind = E_BagKind.EquipmentBag_Atk;
		this.mBagState = UI_Bag2.E_BagState.WpRecast;
		this.mOutTaskIndex = 15;
		UI_Bag2.EqSelWpIdx = wpIdx;
		this.Show(true);
	}

	public void Value_ReOrder(int wpIdx)
	{
		this.mBagKind = E_BagKind.EquipmentBag_Atk;
		this.mBagState = UI_Bag2.E_BagState.WpReorder;
		this.mOutTaskIndex = 15;
		UI_Bag2.EqSelWpIdx = wpIdx;
		Show(true);
	}

	public void Value_Forging(int wpIdx)
	{
		this.mBagKind = E_BagKind.EquipmentBag_Atk;
		this.mBagState = UI_Bag2.E_BagState.WpForging;
		this.mOutTaskIndex = 15;
		UI_Bag2.EqSelWpIdx = wpIdx;
		this.Show(true);
	}

	/// <summary>
	/// Tasks 17 and 18 replace the static Get_SaveCharData with a fresh TCharacterData(true) before
	/// the bag shows.
	/// </summary>
	public void Value_Infirmary()
	{
		UI_Bag2.Get_SaveCharData = new TCharacterData(true);
		this.mOutTaskIndex = 17;
		this.Show(true);
	}

	public void Value_Morale()
	{
		UI_Bag2.Get_SaveCharData = new TCharacterData(true);
		this.mOutTaskIndex = 18;
		this.Show(true);
	}

	/// <summary>
	/// Zeroes the stored panel position for one bag kind only. The other kinds keep theirs, and a
	/// kind not listed changes nothing.
	/// </summary>
	public static void Static_BagHighReset(E_BagKind bagkind)
	{
		switch (bagkind)
		{
		case E_BagKind.CharacterBag:
			UI_Bag2.Static_PanelMoveSeat_Character = 0f;
			break;
		case E_BagKind.EquipmentBag_Atk:
			UI_Bag2.Static_PanelMoveSeat_Weapon = 0f;
			break;
		case E_BagKind.EquipmentBag_Def:
			UI_Bag2.Static_PanelMoveSeat_Armor = 0f;
			break;
		case E_BagKind.OtherItemBag:
			UI_Bag2.Static_PanelMoveSeat_Other = 0f;
			break;
		}
	}

	protected override void OnShow(bool isShow)
	{
		// Hiding does nothing here. All setup below runs only when the bag is shown.
		if (!isShow)
		{
			return;
		}
		// The members of the main battle team, of every battle team and of the explore team, which
		// the boxes' masks and messages read.
		this.mBattleMember = new List<int>(GData.BattleTeam[GData.mRoleData.BattleMainTeam].charIdx);
		// The lists are rebuilt on every show. AddRange does not remove repeats, so a character
		// placed in two teams appears twice in mBattleMemberAll.
		this.mBattleMemberAll = new List<int>();
		foreach (TBattleTeam team in GData.BattleTeam)
		{
			this.mBattleMemberAll.AddRange(team.charIdx);
		}
		this.mExploreBattleMemberAll = new List<int>(GData.mExploreBattleTeam.charIdx);
		// A task number outside 1–18, such as 0, runs no routine, but the teaching checks below
		// still run.
		switch (this.mOutTaskIndex)
		{
		case 1:
			Do_BattleSettingBag();
			break;
		case 2:
			Do_NomalBag(this.mBagKind);
			break;
		case 3:
			Do_SelectWeaponBag();
			break;
		case 4:
			Do_SelectArmorBag();
			break;
		case 5:
			Do_SelectBattleItemBag();
			break;
		case 6:
			Do_Strengthen_Character1();
			break;
		case 7:
			Do_Strengthen_Character2();
			break;
		case 8:
			Do_Evolution();
			break;
		case 9:
			Do_SpeedWearBag();
			break;
		case 10:
			Do_NomalBag_WAO(E_BagKind.EquipmentBag_Atk);
			break;
		case 11:
			Do_SellCharacter();
			break;
		case 12:
			Do_SellWAO();
			break;
		case 13:
			ReStartBag();
			break;
		case 14:
			Do_EqSelectWA();
			break;
		case 15:
			Do_WpRecastA();
			break;
		case 16:
			Do_ExlploreBattleSettingBag();
			break;
		case 17:
			Do_Infirmary();
			break;
		case 18:
			Do_Morale();
			break;
		}
		// The && chain short-circuits, so each later check runs only after the ones before it
		// return false. Check (205, 514) runs only when none of the three earlier ones returned
		// true.
		if (GData.mIsNovice && !UI_NoviceTeaching.CheckNovice(203, 309, new object[0]) && !UI_NoviceTeaching.CheckNovice(204, 408, new object[0]) && !UI_NoviceTeaching.CheckNovice(204, 417, new object[0]))
		{
			UI_NoviceTeaching.CheckNovice(205, 514, new object[0]);
		}
		// The first-time check (211, 1108) works the same way and runs only when (210, 1006)
		// returns false.
		if (GData.mIsInFirstTime && !UI_NoviceTeaching.CheckFirstTimeTeach(210, 1006, new object[0]))
		{
			UI_NoviceTeaching.CheckFirstTimeTeach(211, 1108, new object[0]);
		}
	}

	protected override void OnDestroy()
	{
		this.CloseBag();
	}

	private static void ShowHomePanel()
	{
		MonoSingleton<UI_Home>.Inst.Show(true);
	}

	private static void CloseHomePanel()
	{
		UISingleton<UI_Home>.CloseAndDestroy();
	}

	/// <summary>
	/// This helper and the next one do the same two steps: remove the selection locks, then
	/// recompute the sell total.
	/// </summary>
	private void UnlockSelectionAndUpdateSellMoney1()
	{
		this.SelectDataRemoveLock();
		this.Info_SellObjectA_MoneyUpdate();
	}

	private void UnlockSelectionAndUpdateSellMoney2()
	{
		this.SelectDataRemoveLock();
		this.Info_SellObjectA_MoneyUpdate();
	}

	/// <summary>
	/// The label reads "count/max" for the current bag, for example 12 characters with a maximum of
	/// 50 shows "12/50". Any other bag kind blanks it. The "NumText" child is looked up by name on
	/// every call.
	/// </summary>
	private void UpdateBagCountLabel()
	{
		string text;
		switch (this.mBagKind)
		{
		case E_BagKind.CharacterBag:
			text = GData.PlayerCharacterBag.Count + "/" + GData.PlayerCharacterBagCountMax;
			break;
		case E_BagKind.OtherItemBag:
			text = GData.PlayerItemBag.Count + "/" + GData.PlayerItemBagCountMax;
			break;
		case E_BagKind.EquipmentBag_Atk:
			text = GData.PlayerWeaponBag.Count + "/" + GData.PlayerWeaponBagCountMax;
			break;
		case E_BagKind.EquipmentBag_Def:
			text = GData.PlayerEquipmentBag.Count + "/" + GData.PlayerEquipmentBagCountMax;
			break;
		default:
			text = string.Empty;
			break;
		}
		GameObjectUtil.FindChildGameObjectByName(base.gameObject, "NumText").GetComponent<UILabel>().text = text;
	}

	/// <summary>
	/// The SN comparers, here and for weapons, armor and items, order by serial number. Each
	/// descending form is the negated ascending result.
	/// </summary>
	private static int CompareBySnAscending(TCharacterData x, TCharacterData y)
	{
		return x.SN.CompareTo(y.SN);
	}

	private static int CompareBySnDescending(TCharacterData x, TCharacterData y)
	{
		return -x.SN.CompareTo(y.SN);
	}

	/// <summary>
	/// Higher level comes first. Equal levels fall back to CardID ascending, which is not negated.
	/// For example, two level-10 cards with CardID 5 and 7 give -1, so 5 comes first.
	/// </summary>
	private static int CompareByLevelDescending(TCharacterData x, TCharacterData y)
	{
		ushort level = (ushort)x.Level;
		if (level.CompareTo((ushort)y.Level) == 0)
		{
			ushort cardId = (ushort)x.CardID;
			return cardId.CompareTo((ushort)y.CardID);
		}
		return -level.CompareTo((ushort)y.Level);
	}

	/// <summary>
	/// Lower level comes first, and ties use the same CardID-ascending rule as the descending form.
	/// </summary>
	private static int CompareByLevelAscending(TCharacterData x, TCharacterData y)
	{
		ushort level = (ushort)x.Level;
		if (level.CompareTo((ushort)y.Level) == 0)
		{
			ushort cardId = (ushort)x.CardID;
			return cardId.CompareTo((ushort)y.CardID);
		}
		return level.CompareTo((ushort)y.Level);
	}

	/// <summary>
	/// These eight comparers call GetCharData with a selector from 0 to 3, the card's battle data,
	/// its level and its rank, then compare the two values. The lookups repeat on every comparison,
	/// and equal values have no tie-break.
	/// </summary>
	private int CompareByCharData0Descending(TCharacterData x, TCharacterData y)
	{
		return -this.GetCharData(0, GFunction.GetBattleCharData((ushort)x.CardID), (ushort)x.Level, (byte)x.Rank).CompareTo(this.GetCharData(0, GFunction.GetBattleCharData((ushort)y.CardID), (ushort)y.Level, (byte)y.Rank));
	}

	private int CompareByCharData0Ascending(TCharacterData x, TCharacterData y)
	{
		return this.GetCharData(0, GFunction.GetBattleCharData((ushort)x.CardID), (ushort)x.Level, (byte)x.Rank).CompareTo(this.GetCharData(0, GFunction.GetBattleCharData((ushort)y.CardID), (ushort)y.Level, (byte)y.Rank));
	}

	private int CompareByCharData1Descending(TCharacterData x, TCharacterData y)
	{
		return -this.GetCharData(1, GFunction.GetBattleCharData((ushort)x.CardID), (ushort)x.Level, (byte)x.Rank).CompareTo(this.GetCharData(1, GFunction.GetBattleCharData((ushort)y.CardID), (ushort)y.Level, (byte)y.Rank));
	}

	private int CompareByCharData1Ascending(TCharacterData x, TCharacterData y)
	{
		return this.GetCharData(1, GFunction.GetBattleCharData((ushort)x.CardID), (ushort)x.Level, (byte)x.Rank).CompareTo(this.GetCharData(1, GFunction.GetBattleCharData((ushort)y.CardID), (ushort)y.Level, (byte)y.Rank));
	}

	private int CompareByCharData2Descending(TCharacterData x, TCharacterData y)
	{
		return -this.GetCharData(2, GFunction.GetBattleCharData((ushort)x.CardID), (ushort)x.Level, (byte)x.Rank).CompareTo(this.GetCharData(2, GFunction.GetBattleCharData((ushort)y.CardID), (ushort)y.Level, (byte)y.Rank));
	}

	private int CompareByCharData2Ascending(TCharacterData x, TCharacterData y)
	{
		return this.GetCharData(2, GFunction.GetBattleCharData((ushort)x.CardID), (ushort)x.Level, (byte)x.Rank).CompareTo(this.GetCharData(2, GFunction.GetBattleCharData((ushort)y.CardID), (ushort)y.Level, (byte)y.Rank));
	}

	private int CompareByCharData3Descending(TCharacterData x, TCharacterData y)
	{
		return -this.GetCharData(3, GFunction.GetBattleCharData((ushort)x.CardID), (ushort)x.Level, (byte)x.Rank).CompareTo(this.GetCharData(3, GFunction.GetBattleCharData((ushort)y.CardID), (ushort)y.Level, (byte)y.Rank));
	}

	private int CompareByCharData3Ascending(TCharacterData x, TCharacterData y)
	{
		return this.GetCharData(3, GFunction.GetBattleCharData((ushort)x.CardID), (ushort)x.Level, (byte)x.Rank).CompareTo(this.GetCharData(3, GFunction.GetBattleCharData((ushort)y.CardID), (ushort)y.Level, (byte)y.Rank));
	}

	private static int CompareByRarityDescending(TCharacterData x, TCharacterData y)
	{
		// Equal rarity falls back to CardID, highest first, as the card collection does.
		byte rareVal = GFunction.GetBattleCharData((ushort)x.CardID).rareVal;
		byte rareVal2 = GFunction.GetBattleCharData((ushort)y.CardID).rareVal;
		if (rareVal.CompareTo(rareVal2) == 0)
		{
			return -((ushort)x.CardID).CompareTo((ushort)y.CardID);
		}
		return -rareVal.CompareTo(rareVal2);
	}

	/// <summary>
	/// Only the rarity order flips here. Equal rarity still puts the higher CardID first, the same
	/// as the descending form.
	/// </summary>
	private static int CompareByRarityAscending(TCharacterData x, TCharacterData y)
	{
		byte rareVal = GFunction.GetBattleCharData((ushort)x.CardID).rareVal;
		byte rareVal2 = GFunction.GetBattleCharData((ushort)y.CardID).rareVal;
		if (rareVal.CompareTo(rareVal2) == 0)
		{
			return -((ushort)x.CardID).CompareTo((ushort)y.CardID);
		}
		return rareVal.CompareTo(rareVal2);
	}

	private static int CompareWeaponBySnAscending(TWeaponData x, TWeaponData y)
	{
		return x.SN.CompareTo(y.SN);
	}

	private static int CompareWeaponBySnDescending(TWeaponData x, TWeaponData y)
	{
		return -x.SN.CompareTo(y.SN);
	}

	/// <summary>
	/// Weapon levels are compared as bytes, and the level comparers have no tie-break.
	/// </summary>
	private static int CompareWeaponByLevelDescending(TWeaponData x, TWeaponData y)
	{
		return -((byte)x.Level).CompareTo((byte)y.Level);
	}

	private static int CompareWeaponByLevelAscending(TWeaponData x, TWeaponData y)
	{
		return ((byte)x.Level).CompareTo((byte)y.Level);
	}

	/// <summary>
	/// Attack is read from NowAtk on each weapon rather than being recomputed.
	/// </summary>
	private static int CompareWeaponByAtkDescending(TWeaponData x, TWeaponData y)
	{
		return -x.NowAtk.CompareTo(y.NowAtk);
	}

	private static int CompareWeaponByAtkAscending(TWeaponData x, TWeaponData y)
	{
		return x.NowAtk.CompareTo(y.NowAtk);
	}

	/// <summary>
	/// Weapon rarity is read from each weapon's own WeaponData.
	/// </summary>
	private static int CompareWeaponByRarityDescending(TWeaponData x, TWeaponData y)
	{
		return -x.WeaponData.rareVal.CompareTo(y.WeaponData.rareVal);
	}

	private static int CompareWeaponByRarityAscending(TWeaponData x, TWeaponData y)
	{
		return x.WeaponData.rareVal.CompareTo(y.WeaponData.rareVal);
	}

	private static int CompareArmorBySnAscending(TArmorData x, TArmorData y)
	{
		return x.SN.CompareTo(y.SN);
	}

	private static int CompareArmorBySnDescending(TArmorData x, TArmorData y)
	{
		return -x.SN.CompareTo(y.SN);
	}

	private static int CompareArmorByLevelDescending(TArmorData x, TArmorData y)
	{
		return -((byte)x.Level).CompareTo((byte)y.Level);
	}

	private static int CompareArmorByLevelAscending(TArmorData x, TArmorData y)
	{
		return ((byte)x.Level).CompareTo((byte)y.Level);
	}

	/// <summary>
	/// Defense compares NowDef directly.
	/// </summary>
	private static int CompareArmorByDefDescending(TArmorData x, TArmorData y)
	{
		return -x.NowDef.CompareTo(y.NowDef);
	}

	private static int CompareArmorByDefAscending(TArmorData x, TArmorData y)
	{
		return x.NowDef.CompareTo(y.NowDef);
	}

	/// <summary>
	/// Armor rarity is not held on the armor object. It is looked up through GetArmorData by
	/// EquipmentID for both sides on every comparison.
	/// </summary>
	private static int CompareArmorByRarityDescending(TArmorData x, TArmorData y)
	{
		return -GFunction.GetArmorData((ushort)x.EquipmentID).rareVal.CompareTo(GFunction.GetArmorData((ushort)y.EquipmentID).rareVal);
	}

	private static int CompareArmorByRarityAscending(TArmorData x, TArmorData y)
	{
		return GFunction.GetArmorData((ushort)x.EquipmentID).rareVal.CompareTo(GFunction.GetArmorData((ushort)y.EquipmentID).rareVal);
	}

	/// <summary>
	/// Item serial numbers are cast to uint before they are compared.
	/// </summary>
	private static int CompareItemBySnAscending(TItemData x, TItemData y)
	{
		return ((uint)x.SN).CompareTo((uint)y.SN);
	}

	private static int CompareItemBySnDescending(TItemData x, TItemData y)
	{
		return -((uint)x.SN).CompareTo((uint)y.SN);
	}

	/// <summary>
	/// Items are ranked by Rarity2, and ties compare equal.
	/// </summary>
	private static int CompareItemByRarityDescending(TItemData x, TItemData y)
	{
		return -x.Rarity2.CompareTo(y.Rarity2);
	}

	private static int CompareItemByRarityAscending(TItemData x, TItemData y)
	{
		return x.Rarity2.CompareTo(y.Rarity2);
	}
}
