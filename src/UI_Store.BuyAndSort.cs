/*
 * Builds the store's purchase confirmation, sends buy and item-list requests, and supplies the
 * comparison methods that order products. ConfirmBuyStoreItem looks up the product and stops if
 * CanBuyItem rejects it. Rewards of any kind other than 1 go to mItemQuantity. Kind 1 gets a
 * computed count, a message from GetConfirmMessage, and a two-button box whose confirm button
 * calls BuyStoreItem with the product ID and count. BuyStoreItem checks the crystal or coin
 * balance, saves the scroll position, sends message 14/16 and waits for the server before
 * AskProduct runs. Both AskItem overloads send 14/17 and refresh either the current page or the
 * category buttons.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Store : UISingleton<UI_Store>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private string GetConfirmMessage(TStoreData storeData, int buyNum)
	{
		// The price is fetched for buyNum units, so the shown cost covers the whole purchase.
		uint storeItemPrice = GetStoreItemPrice(storeData, buyNum);
		string text = string.Empty;
		// The currency label, and later the balance check in BuyStoreItem, both follow
		// IsConsumeCrystal on the product's TypeID.
		if (!IsConsumeCrystal(storeData.TypeID))
		{
			text = GFunction.GetCommStr(1);
		}
		else
		{
			text = GFunction.GetCommStr(2);
		}
		string productName = GFunction.GetProductName(storeData.ProductID);
		// itemPraAy[1] is the amount per unit and num2 is the total, so 10 per unit with buyNum 3
		// gives 30. The amount suffix appears only when the total exceeds 1. The "###,###,###,##0"
		// format turns 1234567 into "1,234,567" and still prints "0" for zero.
		int num = storeData.RewardItem.itemPraAy[1];
		int num2 = num * buyNum;
		string confirmMessage = string.Format(GFunction.GetCommStr(15027), text + storeItemPrice, productName + ((num2 > 1) ? (GFunction.GetCommStr(8021) + num2.ToString("###,###,###,##0")) : string.Empty));
		// Kind 5 rewards get the price-and-name line only, without the owned-count addition.
		if (storeData.RewardItem.itemKind == 5)
		{
			return confirmMessage;
		}
		uint itemCount = GetItemCount(storeData.RewardItem);
		string itemCountMessage = confirmMessage;
		// Kind 1 shows the current count followed by itemCount plus num, the per-unit amount.
		// Other kinds add num2, the multiplied total.
		if (storeData.RewardItem.itemKind == 1)
		{
			confirmMessage = string.Concat(itemCountMessage, "<", GFunction.GetCommStr(81000), GFunction.GetCommStr(1), ">/</", itemCount.ToString("###,###,###,##0"), "><font style='Label13' color='", (itemCount + num).ToString("###,###,###,##0"), "'></font>");
		}
		else
		{
			confirmMessage = string.Concat(itemCountMessage, "<", GFunction.GetCommStr(15051), itemCount.ToString("###,###,###,##0"), "><font style='Label13' color='", (itemCount + num2).ToString("###,###,###,##0"), "'></font>");
		}
		return confirmMessage;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ConfirmBuyStoreItem(ushort productID)
	{
		// Product ID 0 is ignored before any table lookup.
		if (productID == 0)
		{
			return;
		}
		TStoreData storeData = GFunction.GetStoreData(productID);
		if (!CanBuyItem(storeData))
		{
			return;
		}
		// Non-kind-1 rewards go to the quantity picker instead of opening the confirmation box
		// here.
		if (storeData.RewardItem.itemKind != 1)
		{
			mItemQuantity.SetItemQuantity(storeData);
			return;
		}
		int buyNum = GetBuyNum(storeData.RewardItem);
		string confirmMessage = GetConfirmMessage(storeData, buyNum);
		// This array becomes praAy in BuyStoreItem, so index 0 must stay the product ID and index
		// 1 the count.
		int[] msg = new int[2] { storeData.ProductID, buyNum };
		MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(confirmMessage, BuyStoreItem, null, true, msg);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BuyStoreItem(params int[] praAy)
	{
		TStoreData storeData = GFunction.GetStoreData((ushort)praAy[0]);
		uint priPrice = GetStoreItemPrice(storeData, praAy[1]);
		if (IsConsumeCrystal(storeData.TypeID))
		{
			// A failed balance check returns before any state changes or packet is built.
			if (!GFunction.IsCrystalEnough(priPrice, null, null, EProductType.All, string.Empty))
			{
				return;
			}
		}
		else if (!GFunction.IsCoinEnough(priPrice, null, null, EProductType.All, string.Empty))
		{
			return;
		}
		// The scroll position is saved before the request so the list can be restored after the
		// server replies.
		mItemScrollValue = mItemScrollView.verticalScrollBar.value;
		PacketData packetData = new PacketData();
		packetData.Push(storeData.ProductID);
		// The count is pushed as a single byte, so only values 0 to 255 travel intact.
		packetData.Push((byte)praAy[1]);
		packetData.Push(storeData.RewardItem);
		packetData.SendMsg(14, 16);
		// The wait is registered with the same 14/16 pair used to send. AskProduct is handed to
		// WaitForServerResponse to run after the reply.
		GData.mSODSocket.StartWaitServer(14, 16, packetData, null);
		CoroutineManager.StartCoroutineEx(WaitForServerResponse(AskProduct), false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void AskItem(EStorePage storePage)
	{
		// The page is stored before branching because RefreshStoreSave reads mStorePage, including
		// when it runs later as the server callback.
		mStorePage = storePage;
		// Pages without time-limited items refresh from local data with no server round trip.
		if (!HasTimeLimitItem(mStorePage))
		{
			RefreshStoreSave();
			return;
		}
		PacketData packetData = new PacketData();
		packetData.SendMsg(14, 17);
		GData.mSODSocket.StartWaitServer(14, 17, packetData, null);
		CoroutineManager.StartCoroutineEx(WaitForServerResponse(RefreshStoreSave), false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void RefreshStoreSave()
	{
		SetPage(mStorePage);
		ResetItem(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void AskItem()
	{
		PacketData packetData = new PacketData();
		packetData.SendMsg(14, 17);
		GData.mSODSocket.StartWaitServer(14, 17, packetData, null);
		// This overload waits on the socket directly and finishes with RefreshProductBtn instead
		// of a coroutine.
		GData.mSODSocket.WaitServerResponse(RefreshProductBtn);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void RefreshProductBtn()
	{
		// The coin button hides once gameCoin reaches 999999999 or when that page has no items.
		SetBtn(mBuyCoin, GData.mRoleData.gameCoin < 999999999 && HasStoreItem(EStorePage.Coin));
		SetBtn(mBuyItem, HasStoreItem(EStorePage.Item));
		SetBtn(mBuyWeapon, HasStoreItem(EStorePage.Weapon));
		SetBtn(mBuyArmor, HasStoreItem(EStorePage.Armor));
		SetPage(mStorePage);
		mProductTable.Reposition();
		mProductScrollView.ResetPosition();
		// The saved scroll value is applied after ResetPosition, which would otherwise override
		// it. UpdatePosition then applies it.
		mProductScrollView.verticalScrollBar.value = mProductScrollValue;
		mProductScrollView.UpdatePosition();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetBtn(GameObject sourceObj, bool isEnable)
	{
		GameObjectUtil.SetGobjActive(sourceObj, isEnable);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private byte GetStoreRarity(TStoreData storeData)
	{
		// Kinds 6 and 23 read rarity from the item table by itemPraAy[0]. All other kinds use the
		// rarity stored on the reward.
		if (storeData.RewardItem.itemKind != 6 && storeData.RewardItem.itemKind != 23)
		{
			return storeData.RewardItem.itemRarity;
		}
		return GFunction.GetItemRarity(storeData.RewardItem.itemPraAy[0]);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private int StorePosLowToHigh(TStoreData storeData1, TStoreData storeData2)
	{
		return storeData1.PosID.CompareTo(storeData2.PosID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private int StoreRarityHighToLow(TStoreData storeData1, TStoreData storeData2)
	{
		// Swapping the operands gives descending order: rarities 3 and 5 yield 5.CompareTo(3) > 0,
		// so the rarity-3 entry sorts after. Ties fall back to ascending PosID.
		byte storeRarity = GetStoreRarity(storeData1);
		byte storeRarity2 = GetStoreRarity(storeData2);
		if (storeRarity != storeRarity2)
		{
			return storeRarity2.CompareTo(storeRarity);
		}
		return storeData1.PosID.CompareTo(storeData2.PosID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private int StoreRarityLowToHigh(TStoreData storeData1, TStoreData storeData2)
	{
		byte storeRarity = GetStoreRarity(storeData1);
		byte storeRarity2 = GetStoreRarity(storeData2);
		if (storeRarity == storeRarity2)
		{
			return storeData1.PosID.CompareTo(storeData2.PosID);
		}
		return storeRarity.CompareTo(storeRarity2);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private int StoreATKLowToHigh(TStoreData storeData1, TStoreData storeData2)
	{
		// itemPraAy[0] is looked up as a weapon ID, so this comparer is for products whose reward
		// is a weapon.
		TWeapon weaponData = GFunction.GetWeaponData(storeData1.RewardItem.itemPraAy[0]);
		ushort num = weaponData.maxAtk;
		TWeapon weaponData2 = GFunction.GetWeaponData(storeData2.RewardItem.itemPraAy[0]);
		ushort num2 = weaponData2.maxAtk;
		if (num != num2)
		{
			return num.CompareTo(num2);
		}
		return storeData1.PosID.CompareTo(storeData2.PosID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private int StoreATKHighToLow(TStoreData storeData1, TStoreData storeData2)
	{
		TWeapon weaponData = GFunction.GetWeaponData(storeData1.RewardItem.itemPraAy[0]);
		ushort num = weaponData.maxAtk;
		TWeapon weaponData2 = GFunction.GetWeaponData(storeData2.RewardItem.itemPraAy[0]);
		ushort num2 = weaponData2.maxAtk;
		if (num != num2)
		{
			// Reversed operands put higher maximum attack first. Equal attack falls back to PosID.
			return num2.CompareTo(num);
		}
		return storeData1.PosID.CompareTo(storeData2.PosID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private int StoreDEFLowToHigh(TStoreData storeData1, TStoreData storeData2)
	{
		// itemPraAy[0] is treated as an armor ID, so this comparer is for products whose reward is
		// armor.
		TArmor armorData = GFunction.GetArmorData(storeData1.RewardItem.itemPraAy[0]);
		ushort num = armorData.maxDef;
		TArmor armorData2 = GFunction.GetArmorData(storeData2.RewardItem.itemPraAy[0]);
		ushort num2 = armorData2.maxDef;
		if (num != num2)
		{
			return num.CompareTo(num2);
		}
		return storeData1.PosID.CompareTo(storeData2.PosID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private int StoreDEFHighToLow(TStoreData storeData1, TStoreData storeData2)
	{
		TArmor armorData = GFunction.GetArmorData(storeData1.RewardItem.itemPraAy[0]);
		ushort num = armorData.maxDef;
		TArmor armorData2 = GFunction.GetArmorData(storeData2.RewardItem.itemPraAy[0]);
		ushort num2 = armorData2.maxDef;
		if (num != num2)
		{
			// Reversed operands put higher maximum defense first. Ties keep ascending PosID.
			return num2.CompareTo(num);
		}
		return storeData1.PosID.CompareTo(storeData2.PosID);
	}
}
