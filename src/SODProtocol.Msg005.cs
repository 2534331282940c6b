/*
 * Handles the client side of group-005 packets: each handler reads its fields from the packet in a
 * fixed order, so the order of the Get calls must match the packet layout, including bytes that
 * are read and thrown away. Card and item payloads are parsed by the GFunction.SocketGet helpers.
 * The results then update bag and card data, refresh bag or item UI, and advance mission counters.
 * The equipment enhance, recast, reform, forge and reorder replies are handed whole to UI
 * singletons, which parse the rest of the packet themselves.
 */
using UnityEngine;

public partial class SODProtocol : MonoBehaviour
{
	/// <summary>
	/// The first three bytes form a header, and groupType then picks the card reader: 1 character,
	/// 2 weapon, 3 armor. Any other group value leaves the rest of the packet unread and changes no
	/// data.
	/// </summary>
	private void NetMsg_005_005(PacketData aMsg)
	{
		byte groupType = aMsg.Get<byte>();
		byte socketType = aMsg.Get<byte>();
		byte dataIdx = aMsg.Get<byte>();
		switch (groupType)
		{
		case 1:
			GFunction.SetCharacterData(GFunction.SocketGet_CharacterCard(aMsg, socketType, dataIdx));
			break;
		case 2:
			GFunction.SetWeaponData(GFunction.SocketGet_WeaponCard(aMsg, socketType, dataIdx));
			break;
		case 3:
			GFunction.SetEquipmentData(GFunction.SocketGet_ArmorCard(aMsg, socketType, dataIdx));
			break;
		}
	}

	private void NetMsg_005_006(PacketData aMsg)
	{
		byte groupType = aMsg.Get<byte>();
		byte inBagType = aMsg.Get<byte>();
		byte index = aMsg.Get<byte>();
		ushort socketChangeIndex = aMsg.Get<ushort>();
		// Bag type and slot are folded into one card index, which the find and remove helpers all
		// take.
		int cardIndex = GFunction.GetCardIndex(inBagType, index);
		switch (groupType)
		{
		case 1:
		{
			TCharacterData value3 = GFunction.FindCharacterByIndex(cardIndex);
			// A card is removed only when the stored card's ID equals the sent ID, so a stale or
			// mismatched slot leaves the bag untouched.
			if (value3.CardID == socketChangeIndex)
			{
				GFunction.Bag_RemoveCharacterData(cardIndex);
				UI_Bag2.Static_BagHighReset(E_BagKind.CharacterBag);
			}
			break;
		}
		case 2:
		{
			TWeaponData value2 = GFunction.FindWeaponByIndex(cardIndex);
			if (value2.EquipmentID == socketChangeIndex)
			{
				GFunction.Bag_RemoveWeaponData(cardIndex);
				UI_Bag2.Static_BagHighReset(E_BagKind.EquipmentBag_Atk);
			}
			break;
		}
		case 3:
		{
			TArmorData value = GFunction.FindEquipmentByIndex(cardIndex);
			if (value.EquipmentID == socketChangeIndex)
			{
				GFunction.Bag_RemoveEquipmentData(cardIndex);
				UI_Bag2.Static_BagHighReset(E_BagKind.EquipmentBag_Def);
			}
			break;
		}
		}
	}

	private void NetMsg_005_008(PacketData aMsg)
	{
		byte inBagType = aMsg.Get<byte>();
		// This byte is not used, but it must still be read so the socket type and index are taken
		// from the right positions.
		aMsg.Get<byte>();
		byte socketType = aMsg.Get<byte>();
		byte index = aMsg.Get<byte>();
		switch (inBagType)
		{
		case 1:
		{
			TCharacterData value = GFunction.SocketGet_CharacterCard(aMsg, socketType, index);
			GFunction.Bag_AddCharacterData(value);
			break;
		}
		case 2:
		{
			TWeaponData value2 = GFunction.SocketGet_WeaponCard(aMsg, socketType, index);
			GFunction.Bag_AddWeaponData(value2);
			// Weapons and armor each add 1 to their "get" mission condition; characters advance no
			// mission here.
			GMissionMgr.UpdateMissionCond(EMissionCond.GetWeapon, value2.EquipmentID, 1u);
			break;
		}
		case 3:
		{
			TArmorData value3 = GFunction.SocketGet_ArmorCard(aMsg, socketType, index);
			GFunction.Bag_AddDefData(value3);
			GMissionMgr.UpdateMissionCond(EMissionCond.GetArmor, value3.EquipmentID, 1u);
			break;
		}
		}
	}

	private void NetMsg_005_011(PacketData aMsg)
	{
		byte playerItemBagCount = aMsg.Get<byte>();
		// The server sends a count of rows, and each row holds five slots: for example, 4 gives a
		// maximum of 20.
		GData.PlayerItemBagCountMax = playerItemBagCount * 5;
	}

	private void NetMsg_005_012(PacketData aMsg)
	{
		aMsg.Get<byte>();
		byte socketType = aMsg.Get<byte>();
		byte dataIdx = aMsg.Get<byte>();
		TItemData value = GFunction.SocketGet_ItemCard(aMsg, socketType, dataIdx);
		GFunction.Bag_AddItemData(value);
		GUIUpdate.ResetItem((int)value.ItemId);
		// The mission is credited with the full count of the newly added stack.
		GMissionMgr.UpdateMissionCondItem((int)value.ItemId, value.ItemCount, value.KindItem);
	}

	private void NetMsg_005_013(PacketData aMsg)
	{
		byte inBagType = aMsg.Get<byte>();
		byte index = aMsg.Get<byte>();
		int cardIndex = GFunction.GetCardIndex(inBagType, index);
		// The item id comes after the slot in the packet. The item display is reset even when the
		// id does not match and nothing is removed.
		int itemId = aMsg.Get<ushort>();
		TItemData value = GFunction.FindItemByIndex(cardIndex);
		if (itemId == value.ItemId)
		{
			GFunction.Bag_RemoveItemData(cardIndex);
			UI_Bag2.Static_BagHighReset(E_BagKind.OtherItemBag);
		}
		GUIUpdate.ResetItem(itemId);
	}

	private void NetMsg_005_014(PacketData aMsg)
	{
		byte inBagType = aMsg.Get<byte>();
		byte index = aMsg.Get<byte>();
		TItemData itemData = GFunction.SocketGet_ItemCard(aMsg, inBagType, index);
		int cardIndex = GFunction.GetCardIndex(inBagType, index);
		TItemData value = GFunction.FindItemByIndex(cardIndex);
		// The old count is taken before SetItemData applies the new card, so the difference can be
		// measured. For example, old 3 and new 7 credit the mission with 4; a drop in count
		// credits nothing.
		int itemCount = value.ItemCount;
		int newCount = itemData.ItemCount;
		GFunction.SetItemData(itemData);
		GUIUpdate.RefreshItem((int)itemData.ItemId);
		if (newCount > itemCount)
		{
			GMissionMgr.UpdateMissionCondItem((int)itemData.ItemId, newCount - itemCount, itemData.KindItem);
		}
	}

	private void NetMsg_005_015(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		if (result == 0)
		{
			// Success (0) commits the team number held in UI_BattleSetting's static field; any
			// other result leaves the role data unchanged.
			GData.mRoleData.BattleMainTeam = (byte)UI_BattleSetting.mstaticMainTeamNumber;
		}
	}

	private void NetMsg_005_019(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		if (result == 0)
		{
			// Result 0 passes false and any other value passes true.
			UI_CharacterStrengthen.Send_SuccessUpSet(false);
		}
		else
		{
			UI_CharacterStrengthen.Send_SuccessUpSet(true);
		}
	}

	private void NetMsg_005_020(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		byte socketType = aMsg.Get<byte>();
		byte dataIdx = aMsg.Get<byte>();
		int cardIndex = GFunction.GetCardIndex(socketType, dataIdx);
		// The rank is read before the new card data replaces it. The card payload is consumed
		// whatever the result, but it is applied only on success. For example, rank 2 rising to 4
		// adds 2 to CharRankUP.
		int rank = GFunction.FindCharacterByIndex(cardIndex).Rank;
		TCharacterData member = GFunction.SocketGet_CharacterCard(aMsg, socketType, dataIdx);
		if (result != 0)
		{
			UI_CharacterStrengthen.SetAfterMember(member);
			GFunction.SetCharacterData(member);
			MonoSingleton<UI_CharacterStrengthen>.Inst.Value_OpenAniUI(result);
			if (member.Rank > rank)
			{
				GMissionMgr.UpdateMissionCond(EMissionCond.CharRankUP, 0u, (uint)(member.Rank - rank));
			}
		}
	}

	private void NetMsg_005_021(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		byte socketType = aMsg.Get<byte>();
		byte dataIdx = aMsg.Get<byte>();
		// The card is read before the result is checked, so the packet is fully consumed even on
		// failure.
		TCharacterData value = GFunction.SocketGet_CharacterCard(aMsg, socketType, dataIdx);
		if (result != 0)
		{
			GFunction.SetCharacterData(value);
			MonoSingleton<UI_CharacterStarUp>.Inst.Value_PlayAni();
			GMissionMgr.UpdateMissionCond(EMissionCond.CharExceed, 0u, 1u);
		}
	}

	private void NetMsg_005_022(PacketData aMsg)
	{
		MonoSingleton<UI_EqEnhance>.Inst.ReceiveEqEnhance(aMsg);
	}

	private void NetMsg_005_023(PacketData aMsg)
	{
		MonoSingleton<UI_EqMachining>.Inst.ReceiveRecast(aMsg);
	}

	private void NetMsg_005_024(PacketData aMsg)
	{
		MonoSingleton<UI_EqMachining>.Inst.ReceiveReform(aMsg);
	}

	private void NetMsg_005_025(PacketData aMsg)
	{
		MonoSingleton<UI_EqForging>.Inst.ReceiveEqForg(aMsg);
	}

	private void NetMsg_005_026(PacketData aMsg)
	{
		MonoSingleton<UI_EqMachining>.Inst.ReceiveReorder(aMsg);
	}

	private void NetMsg_005_031(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		// Results 1 and 2 each show their own message, while other values show none. Either way,
		// the bag restarts and a summary message follows.
		switch (result)
		{
		case 1:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(20141);
			break;
		case 2:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(20140);
			break;
		}
		MonoSingleton<UI_Bag2>.Inst.Value_ReStartBag();
		UI_MsgBox inst = MonoSingleton<UI_MsgBox>.Inst;
		// C# evaluates arguments left to right, so the first uint read gets the "G" suffix and the
		// second uint follows it.
		string message = string.Format(GFunction.GetCommStr(20142), aMsg.Get<uint>() + "G", aMsg.Get<uint>());
		inst.ShowOneBtnMsg(message);
	}

	private void NetMsg_005_032(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		// Both branches act only while a UI_Maker instance exists. Result 1 plays the animation
		// before the reset.
		if (result == 0)
		{
			if (MonoSingleton<UI_Maker>.IsExist)
			{
				MonoSingleton<UI_Maker>.Inst.Value_Reset();
			}
		}
		else if (result == 1 && MonoSingleton<UI_Maker>.IsExist)
		{
			MonoSingleton<UI_Maker>.Inst.Value_PlayAni();
			MonoSingleton<UI_Maker>.Inst.Value_Reset();
		}
	}

	private void NetMsg_005_035(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		aMsg.Get<byte>();
		byte inBagType = aMsg.Get<byte>();
		byte index = aMsg.Get<byte>();
		// The skipped byte and ushort are read only to keep the packet position in step.
		aMsg.Get<ushort>();
		int cardIndex = GFunction.GetCardIndex(inBagType, index);
		TCharacterData value = GFunction.FindCharacterByIndex(cardIndex);
		TBattleCharData member = value.BattleData();
		string charName = GFunction.GetCharName(member.charID);
		switch (result)
		{
		case 0:
		{
			TInfirmaryData infirmaryData = new TInfirmaryData(true);
			infirmaryData.charIdx = cardIndex;
			// Repeated success packets for the same card do not add a duplicate infirmary entry.
			if (!GData.mInfirmaryDataList.ContainsKey(cardIndex))
			{
				GData.mInfirmaryDataList.Add(cardIndex, infirmaryData);
			}
			UI_MsgBox inst = MonoSingleton<UI_MsgBox>.Inst;
			string message = charName + GFunction.GetCommStr(50050);
			// The callback delegate is created once and then cached in sRecordInfirmaryTime for
			// later messages.
			if (sRecordInfirmaryTime == null)
			{
				sRecordInfirmaryTime = new UI_MsgBox.MsgBoxEvt(RecordInfirmaryTime);
			}
			inst.ShowOneBtnMsg(message, sRecordInfirmaryTime);
			break;
		}
		case 2:
		case 3:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50058);
			break;
		case 4:
			// For result 4, the message appears only when the coin check passes for the infirmary
			// cost.
			if (GFunction.IsCoinEnough(UI_Bag2.Static_Infimary_CostMoney))
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50051);
			}
			break;
		}
	}
}
