/*
 * Opens the bag screen in a chosen mode, keeps sort, filter and scroll state per bag kind, and
 * sends sell and infirmary requests to the server. Each public Value_ method fills context fields
 * such as team, slot, character or equipment, sets mOutTaskIndex, and calls Show(true) last, so
 * that state is in place before the screen shows. OpenBag and OpenBag_New set mBagKind and rebuild
 * the list. SaveBagState copies the live sort, filter and panel position into the static fields of
 * the current bag kind. The send methods build a PacketData, send it, then start waiting on the
 * same message codes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
	private void OpenBag(E_BagKind BagKind)
	{
		mBagKind = BagKind;
		// Only a missing filter gets a default list holding the single value 99; OpenBag_New skips
		// this and keeps whatever mCardFilter already holds, null included.
		if (mCardFilter == null)
		{
			mCardFilter = new List<ushort>();
			mCardFilter.Add((ushort)99);
		}
		// The sort label is refreshed before BagCreat builds the list.
		UI_SortKindTextUpdate();
		BagCreat();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OpenBag_New(E_BagKind BagKind)
	{
		mBagKind = BagKind;
		UI_SortKindTextUpdate();
		BagCreat();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SaveBagState()
	{
		// Bag kinds outside these four cases save nothing. The filter is stored by reference, so
		// later edits to mCardFilter also show through the static field.
		switch (mBagKind)
		{
		case E_BagKind.CharacterBag:
			Static_CharacterSort = mCardSort;
			Static_ChararcterFilter = mCardFilter;
			// Only the y of the drag box's local position is kept for this bag kind.
			Static_PanelMoveSeat_Character = DragBox_ObjectBoxSeat.transform.localPosition.y;
			break;
		case E_BagKind.EquipmentBag_Atk:
			Static_EuiptWeaponSort = mCardSort;
			Static_EquipWeaponFilter = mCardFilter;
			Static_PanelMoveSeat_Weapon = DragBox_ObjectBoxSeat.transform.localPosition.y;
			break;
		case E_BagKind.EquipmentBag_Def:
			Static_EuiptDefSort = mCardSort;
			Static_EquipDefFilter = mCardFilter;
			Static_PanelMoveSeat_Armor = DragBox_ObjectBoxSeat.transform.localPosition.y;
			break;
		case E_BagKind.OtherItemBag:
			Static_OtherSort = mCardSort;
			Static_OtherFilter = mCardFilter;
			Static_PanelMoveSeat_Other = DragBox_ObjectBoxSeat.transform.localPosition.y;
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerSell()
	{
		byte bagType;
		byte count;
		PacketData pd;
		// The packet is the bag type byte (1 character, 2 weapon, 3 armor, 4 other), a count byte,
		// then for each entry BagOrder byte, BagIndex byte and ushort id. The count is cast to
		// byte, so 300 selections gives 44 and only the first 44 entries are sent.
		switch (mBagKind)
		{
		case E_BagKind.CharacterBag:
			bagType = 1;
			count = (byte)mSelectIndex.Count;
			pd = new PacketData();
			pd.Push<byte>(bagType, false);
			pd.Push<byte>(count, false);
			for (int i = 0; i < count; i++)
			{
				TCharacterData tCharacterData = GFunction.FindCharacterByIndex(mSelectIndex[i]);
				pd.Push<byte>((byte)tCharacterData.BagOrder, false);
				pd.Push<byte>((byte)tCharacterData.BagIndex, false);
				pd.Push<ushort>((ushort)tCharacterData.CardID, false);
			}
			pd.SendMsg(5, 31, false);
			// The wait is started on the same codes 5/31 just sent.
			GData.mSODSocket.StartWaitServer(5, 31);
			break;
		case E_BagKind.EquipmentBag_Atk:
			bagType = 2;
			count = (byte)mSelectIndex.Count;
			pd = new PacketData();
			pd.Push<byte>(bagType, false);
			pd.Push<byte>(count, false);
			for (int i = 0; i < count; i++)
			{
				TWeaponData tWeaponData = GFunction.FindWeaponByIndex(mSelectIndex[i]);
				pd.Push<byte>((byte)tWeaponData.BagOrder, false);
				pd.Push<byte>((byte)tWeaponData.BagIndex, false);
				pd.Push<ushort>((ushort)tWeaponData.EquipmentID, false);
			}
			pd.SendMsg(5, 31, false);
			GData.mSODSocket.StartWaitServer(5, 31);
			break;
		case E_BagKind.EquipmentBag_Def:
			bagType = 3;
			count = (byte)mSelectIndex.Count;
			pd = new PacketData();
			pd.Push<byte>(bagType, false);
			pd.Push<byte>(count, false);
			for (int i = 0; i < count; i++)
			{
				TArmorData tArmorData = GFunction.FindEquipmentByIndex(mSelectIndex[i]);
				pd.Push<byte>((byte)tArmorData.BagOrder, false);
				pd.Push<byte>((byte)tArmorData.BagIndex, false);
				pd.Push<ushort>((ushort)tArmorData.EquipmentID, false);
			}
			pd.SendMsg(5, 31, false);
			GData.mSODSocket.StartWaitServer(5, 31);
			break;
		case E_BagKind.OtherItemBag:
			bagType = 4;
			// Other items come from mSelectIndex_Count, whose key is the bag index and whose value
			// is the quantity. That quantity is sent as an extra ushort after each item id.
			count = (byte)mSelectIndex_Count.Count;
			pd = new PacketData();
			pd.Push<byte>(bagType, false);
			pd.Push<byte>(count, false);
			foreach (KeyValuePair<int, int> keyValuePair in mSelectIndex_Count)
			{
				TItemData tItemData = GFunction.FindItemByIndex(keyValuePair.Key);
				pd.Push<byte>((byte)tItemData.BagOrder, false);
				pd.Push<byte>((byte)tItemData.BagIndex, false);
				pd.Push<ushort>((ushort)tItemData.ItemId, false);
				pd.Push<ushort>((ushort)keyValuePair.Value, false);
			}
			pd.SendMsg(5, 31, false);
			GData.mSODSocket.StartWaitServer(5, 31);
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerInfirmary(TCharacterData cData)
	{
		PacketData pd = new PacketData();
		// Sends one character's location and CardID with a leading byte of 1 on message 5/35.
		pd.Push<byte>(1, false);
		pd.Push<byte>((byte)cData.BagOrder, false);
		pd.Push<byte>((byte)cData.BagIndex, false);
		pd.Push<ushort>((ushort)cData.CardID, false);
		pd.SendMsg(5, 35, false);
		GData.mSODSocket.StartWaitServer(5, 35);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_BattleSettingBag(TBattleTeam useTeamMember, byte MemberTeamIndex, bool chkLeaderSk, bool chkFriendSk, bool isChkFrontRow, Action backFunction = null)
	{
		// Get_SaveCharData is reset before the screen opens. This method and the explore version
		// differ only in mOutTaskIndex, 1 here and 16 there.
		Get_SaveCharData = new TCharacterData(true);
		mBattleSettingTeam = useTeamMember;
		mChooseMember = MemberTeamIndex;
		mOutTaskIndex = 1;
		mChkLeaderSkillEff = chkLeaderSk;
		mChkFriendSkillEff = chkFriendSk;
		mIsChkFrontRow = isChkFrontRow;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_ExploreBattleSettingBag(TBattleTeam useTeamMember, byte MemberTeamIndex, bool chkLeaderSk, bool chkFriendSk, bool isChkFrontRow, Action backFunction = null)
	{
		Get_SaveCharData = new TCharacterData(true);
		mBattleSettingTeam = useTeamMember;
		mChooseMember = MemberTeamIndex;
		mOutTaskIndex = 16;
		mChkLeaderSkillEff = chkLeaderSk;
		mChkFriendSkillEff = chkFriendSk;
		mIsChkFrontRow = isChkFrontRow;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_BattleItemSetting(TBattleItemData[] battleItemList, byte chooseItem)
	{
		mBattleItem = battleItemList;
		mChooseMember = chooseItem;
		// chooseItem must be a valid index into battleItemList, or this line throws.
		Get_BattleItem = battleItemList[chooseItem];
		mSelectIndex = new List<int>();
		// Fills mSelectIndex with the bag index of every bag item whose ItemId matches the item in
		// any other battle slot. For example, with three slots and chooseItem 1, slots 0 and 2 are
		// matched; Contains stops an index from being added twice.
		for (int num = 0; num < mBattleItem.Length; num++)
		{
			if (num == chooseItem)
			{
				continue;
			}
			foreach (TItemData tItemData in GData.PlayerItemBag)
			{
				if (tItemData.ItemId == GFunction.FindItemByIndex((int)mBattleItem[num].bagIndex).ItemId && !mSelectIndex.Contains((int)tItemData.Index))
				{
					mSelectIndex.Add((int)tItemData.Index);
				}
			}
		}
		mOutTaskIndex = 5;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_WeaponSetBag(TCharacterData character, int weaponindex, Action backFunction = null)
	{
		Get_SaveWeaponData = new TWeaponData(true);
		// The character is looked up again by its Index and the result of Copy() is kept. The
		// weapon is the bag entry found by weaponindex.
		mPort_Character = GFunction.FindCharacterByIndex((int)character.Index).Copy();
		mPort_Weapon = GFunction.FindWeaponByIndex(weaponindex);
		mOutTaskIndex = 3;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_ArmorSetBag(TCharacterData character, int armorindex, byte armorkind, Action backFunction = null)
	{
		mPort_Character = GFunction.FindCharacterByIndex((int)character.Index).Copy();
		mPort_Armor = GFunction.FindEquipmentByIndex(armorindex);
		// The armor kind is held so the screen knows which armor slot is being set; mode 4 is used
		// for armor, 3 for weapons.
		mPort_ArmorKind = armorkind;
		mOutTaskIndex = 4;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_SpeedWear(TCharacterData character)
	{
		mOutTaskIndex = 9;
		// mPort_Character is a copy of the passed character, and Get_SaveCharData is a further
		// copy of that copy.
		mPort_Character = character.Copy();
		Get_SaveCharData = mPort_Character.Copy();
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_OpenNomalBag_Character()
	{
		// Each plain bag opener picks its bag kind and uses mode 2.
		mBagKind = E_BagKind.CharacterBag;
		mOutTaskIndex = 2;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_OpenNomalBag_Weapon()
	{
		mBagKind = E_BagKind.EquipmentBag_Atk;
		mOutTaskIndex = 2;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_OpenNomalBag_Armor()
	{
		mBagKind = E_BagKind.EquipmentBag_Def;
		mOutTaskIndex = 2;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_OpenNomalBag_Other()
	{
		mBagKind = E_BagKind.OtherItemBag;
		mOutTaskIndex = 2;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_OpenNomalBag_WAO()
	{
		// This mode, 10, starts on the weapon bag.
		mBagKind = E_BagKind.EquipmentBag_Atk;
		mOutTaskIndex = 10;
		Show(true);
	}
}
