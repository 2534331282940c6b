/*
 * Shows an item detail hint inside the InfoS panel and reports lock changes to the server. The
 * public Value_* methods store a task number and selection, then call Show(true), and OnShow
 * dispatches on that task: 0 only hides panels, 1 fills the hint by item ID, 2 by bag index. Only
 * the index path wires the lock button and chains SendServerLock onto the back callback passed to
 * the hint. The lock button's sprite name is the state that clicks read and flip.
 */
using System;
using UnityEngine;

public class UI_CommonUI : UISingleton<UI_CommonUI>
{
	/// <summary>
	/// Static and shared by every caller: each lock-button click flips it, so an even number of
	/// clicks leaves it false and SendServerLock sends nothing.
	/// </summary>
	public static bool mLockChange = false;

	private Action mDetailBack_Func;

	private int mTaskIndex;

	private EItemHintKind mDetailKind;

	private int mSelectIndex;

	private int mSelectIndex2;

	private int mInfo_Detail_CardIndex;

	private EBagType mInfo_Detail_BagKind;

	private GameObject InfoS;

	private GameObject mInfo_Detail;

	private void Info_Detail_Open_Id(EItemHintKind kind, int itemId)
	{
		GFunction.UI_SetUpItemHint_Item_byID(mInfo_Detail, kind, itemId);
		GameObjectUtil.SetGobjActive(mInfo_Detail, true);
	}

	private void Info_Detail_Open_Index(EItemHintKind kind, int itemIndex, int userIndex)
	{
		// Records which bag the card lives in so Info_Detail_LockFunc can pass it to
		// GFunction.LockCard; other kinds keep the previous bag type.
		switch (kind)
		{
		case EItemHintKind.Item:
			mInfo_Detail_BagKind = EBagType.Other;
			break;
		case EItemHintKind.Weapon:
			mInfo_Detail_BagKind = EBagType.Weapon;
			break;
		case EItemHintKind.Armor:
			mInfo_Detail_BagKind = EBagType.Armor;
			break;
		}
		mInfo_Detail_CardIndex = itemIndex;
		GFunction.UI_SetUpItemHint_Item(mInfo_Detail, kind, itemIndex, mDetailBack_Func, userIndex);
		// The click handler is reassigned on every open; the index path is the only one that wires
		// the lock button.
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mInfo_Detail, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8976))).onClick = Onclick_LockButton;
		GameObjectUtil.SetGobjActive(mInfo_Detail, true);
	}

	private void Info_Detail_LockFunc(GameObject lockObject, bool lockState)
	{
		mLockChange = !mLockChange;
		if (!lockState)
		{
			lockObject.GetComponent<UISprite>().spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9090);
			GFunction.LockCard(mInfo_Detail_CardIndex, mInfo_Detail_BagKind, false);
		}
		else
		{
			// This sprite marks the locked look, which Onclick_LockButton compares against to
			// decide the next action.
			lockObject.GetComponent<UISprite>().spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9070);
			GFunction.LockCard(mInfo_Detail_CardIndex, mInfo_Detail_BagKind, true);
		}
	}

	private void CloseAllInfo()
	{
		// Hides every active child of InfoS, the detail hint included, not only the hint.
		foreach (Transform item in InfoS.transform)
		{
			if (((Component)item).gameObject.activeSelf)
			{
				GameObjectUtil.SetGobjActive(((Component)item).gameObject, false);
			}
		}
	}

	private void SendServerLock(EItemHintKind kind, int itemIndex)
	{
		// Runs from the chained back callback; with no net lock change it returns without building
		// a packet.
		if (!mLockChange)
		{
			return;
		}
		mLockChange = false;
		byte val2 = 0;
		PacketData packetData = new PacketData();
		ushort val = 0;
		// Packet layout: a leading 1, a kind byte (2 weapon, 3 armor, 4 item), bag order, bag
		// index, equipment or item ID, then the lock flag.
		packetData.Push<ushort>(1);
		switch (kind)
		{
		case EItemHintKind.Weapon:
		{
			packetData.Push<byte>(2);
			TWeaponData tWeaponData = GFunction.FindWeaponByIndex(itemIndex);
			val = (ushort)tWeaponData.EquipmentID;
			if (GFunction.FindWeaponByIndex(itemIndex).Lock)
			{
				val2 = 1;
			}
			break;
		}
		case EItemHintKind.Armor:
		{
			TArmorData tArmorData = GFunction.FindEquipmentByIndex(itemIndex);
			val = (ushort)tArmorData.EquipmentID;
			packetData.Push<byte>(3);
			if (GFunction.FindEquipmentByIndex(itemIndex).Lock)
			{
				val2 = 1;
			}
			break;
		}
		case EItemHintKind.Item:
		{
			// Items have no lock flag read here, so the last byte stays 0 for them.
			packetData.Push<byte>(4);
			TItemData tItemData = GFunction.FindItemByIndex(itemIndex);
			val = (ushort)tItemData.ItemId;
			break;
		}
		}
		packetData.Push(GFunction.GetCardBagOrder(itemIndex));
		packetData.Push(GFunction.GetCardBagIndex(itemIndex));
		packetData.Push(val);
		packetData.Push(val2);
		packetData.SendMsg(2, 20);
	}

	private void Do_DetailOpenById()
	{
		Info_Detail_Open_Id(mDetailKind, mSelectIndex);
	}

	private void Do_DetailOpenByIndex()
	{
		Info_Detail_Open_Index(mDetailKind, mSelectIndex, mSelectIndex2);
	}

	private void Onclick_LockButton(GameObject AA)
	{
		// A locked-looking button is unlocked and an unlocked-looking one is locked; any other
		// sprite name is ignored.
		if (AA.GetComponent<UISprite>().spriteName == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9070))
		{
			Info_Detail_LockFunc(AA, false);
		}
		else if (AA.GetComponent<UISprite>().spriteName == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9090))
		{
			Info_Detail_LockFunc(AA, true);
		}
	}

	public void Value_CloseAllInfoS()
	{
		// Task 0 makes OnShow only hide the panels.
		mTaskIndex = 0;
		Show(true);
	}

	public void Value_OpenDetail_ID(EItemHintKind kind, int itemId, Action backfunc = null)
	{
		mDetailKind = kind;
		mSelectIndex = itemId;
		mTaskIndex = 1;
		mDetailBack_Func = backfunc;
		Show(true);
	}

	public void Value_OpenDetail_Index(EItemHintKind kind, int itemIndex, int userIndex = -99, Action backfunc = null)
	{
		mDetailKind = kind;
		mSelectIndex = itemIndex;
		mSelectIndex2 = userIndex;
		mTaskIndex = 2;
		mDetailBack_Func = backfunc;
		// kind and itemIndex are captured per call, so the lock message reports the card that was
		// opened even if the fields change later.
		mDetailBack_Func += () => SendServerLock(kind, itemIndex);
		Show(true);
	}

	/// <summary>
	/// Same as the other index overload with userIndex fixed at -99.
	/// </summary>
	public void Value_OpenDetail_Index(EItemHintKind kind, int itemIndex, Action backfunc)
	{
		mDetailKind = kind;
		mSelectIndex = itemIndex;
		mSelectIndex2 = -99;
		mTaskIndex = 2;
		mDetailBack_Func = backfunc;
		mDetailBack_Func += () => SendServerLock(kind, itemIndex);
		Show(true);
	}

	protected override void OnLoadComplete()
	{
		InfoS = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1656));
		mInfo_Detail = GameObjectUtil.FindChildGameObjectByName(InfoS.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15662));
		// The lock button starts on its unlocked sprite, the state Onclick_LockButton reads.
		GameObjectUtil.FindChildGameObjectByName(mInfo_Detail, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8976)).GetComponent<UISprite>().spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9090);
		// Clears any pending lock change left from before loading.
		mLockChange = false;
	}

	protected override void OnShow(bool isShow)
	{
		if (!isShow)
		{
			return;
		}
		// Hides every panel first so only the requested one ends up active.
		CloseAllInfo();
		switch (mTaskIndex)
		{
		case 0:
			CloseAllInfo();
			break;
		case 1:
			Do_DetailOpenById();
			break;
		case 2:
			Do_DetailOpenByIndex();
			break;
		}
	}
}
