/*
 * Fills a reusable item-hint popup under rootObject with the details of one item, armor piece or
 * weapon, picked by kind and itemIndex. It first resets the shared parts of the popup, then builds
 * a vertical list of detail rows by chaining Info_Details_AddContent calls, each taking the row
 * returned by the call before. Armor and weapons also get level, effect and reform rows and may
 * show an owner name. The close button is wired to an ItemHintCloseHandler that keeps the root
 * object and the optional backFunc.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using X4vckRISblwYfhcLu1;

public partial class GFunction
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UI_SetUpItemHint_Item(GameObject rootObject, EItemHintKind kind, int itemIndex, Action backFunc = null, int userIndex = -99)
	{
		// The handler object must outlive this call, because the close button's onClick delegate
		// holds a reference to it.
		GFunction.ItemHintCloseHandler gt = new GFunction.ItemHintCloseHandler();
		gt.rootObject = rootObject;
		gt.backFunc = backFunc;
		int ownerIndex = userIndex;
		// The root is reused between hints, so the content container's children are cleared and
		// its Y position is reset to -50 before new rows are added; only the weapon case moves it.
		GameObjectUtil.SetGobjActive(gt.rootObject, true);
		TransformUtil.CleanAllChild(GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8604)));
		TransformUtil.SetLocalPositionY(GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8604)).transform, -50f);
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3818))).onClick = new UIEventListener.VoidDelegate(gt.CloseBtnFunc);
		GameObject contentTemplate = GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8624));
		GameObject iconPanel = GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8652));
		GameObject atkOrderPanel = GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8676));
		GameObject infoPanel = GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8702));
		GameObject lastContent = null;
		// These three info children and the attack-order panel are hidden up front, so nothing
		// from an earlier hint stays visible; each case turns back on only what it uses.
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(infoPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8726)), false);
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(infoPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8752)), false);
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(infoPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8784)), false);
		GameObjectUtil.SetGobjActive(atkOrderPanel, false);
		switch (kind)
		{
		case EItemHintKind.Item:
		{
			TItemData titd = FindItemByIndex(itemIndex);
			GameObject lastItemContent = null;
			GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8820)).GetComponent<UILabel>().text = GetCommStr(20003);
			// The consume value row and the effect rows below are added only when KindItem is 1.
			if (titd.KindItem == 1)
			{
				TItem item = GetItemData((int)titd.ItemId);
				lastItemContent = Info_Details_AddContent(gt.rootObject, lastItemContent, contentTemplate, 1, GetCommStr(20014), item.consumeVal.ToString());
			}
			GameObjectUtil.FindChildGameObjectByName(iconPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3892)).GetComponent<UISprite>().spriteName = GetOtherSpriteString(titd.KindItem);
			GameObjectUtil.FindChildGameObjectByName(iconPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8838)).GetComponent<UILabel>().text = GetOtherKindString(titd.KindItem);
			if (titd.KindItem == 1)
			{
				string[] itemEffects = GetItemEffectStr((ushort)(int)titd.ItemId);
				for (int i = 0; i < itemEffects.Length; i++)
				{
					lastItemContent = Info_Details_AddContent(gt.rootObject, lastItemContent, contentTemplate, 2, itemEffects[i], string.Empty);
				}
			}
			// Every case ends with a kind-5 row and then a kind-4 row holding the explanation
			// text.
			lastItemContent = Info_Details_AddContent(gt.rootObject, lastItemContent, contentTemplate, 5, string.Empty, string.Empty);
			lastItemContent = Info_Details_AddContent(gt.rootObject, lastItemContent, contentTemplate, 4, titd.Explanation, string.Empty);
			Info_Details_TopDetailsUpdate(gt.rootObject, itemIndex, EItemHintKind.Item, false);
			// Returning here skips the owner section at the end, so an item hint never shows an
			// owner.
			return;
		}
		case EItemHintKind.Armor:
		{
			TArmorData tad = FindEquipmentByIndex(itemIndex);
			GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8820)).GetComponent<UILabel>().text = GetCommStr(20002);
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(infoPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8726)), true);
			GameObjectUtil.FindChildGameObjectByName(infoPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8726)).GetComponent<UISprite>().spriteName = GetEquipmentLevelSp((byte)tad.Level);
			GameObjectUtil.FindChildGameObjectByName(iconPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3892)).GetComponent<UISprite>().spriteName = GetDefSpriteString((byte)tad.ArmorData.armorKind);
			GameObjectUtil.FindChildGameObjectByName(iconPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8838)).GetComponent<UILabel>().text = GetDefKindString((byte)tad.ArmorData.armorKind);
			// Level is cast to byte, so this branch runs only at level 0 and shows the plain
			// defense value.
			if ((byte)tad.Level <= 0)
			{
				lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 1, GetCommStr(20012), tad.NowDef.ToString());
			}
			else
			{
				// For a raised level, the value is split into total, base and growth. For example,
				// NowDef 120 with a growth of 20 prints 120, then 100 and 20, with the fixed
				// strings in between.
				lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 1, GetCommStr(20012), string.Concat(new object[]
				{
					yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8988),
					tad.NowDef,
					yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9012),
					tad.NowDef - GetEquipmentAbleGrow((byte)tad.ArmorData.powerUpGrowKind, (ushort)tad.ArmorData.powerUpVal, (byte)tad.Level),
					yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9042),
					GetEquipmentAbleGrow((byte)tad.ArmorData.powerUpGrowKind, (ushort)tad.ArmorData.powerUpVal, (byte)tad.Level),
					yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9052)
				}));
				// Sets the colour of a child label of the row just added, which the level-0 branch
				// leaves untouched.
				GameObjectUtil.FindChildGameObjectByName(lastContent, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9060)).GetComponent<UILabel>().color = Color.white;
			}
			// There are up to three equipment effect slots, and a slot whose skillEftID is 0 is
			// empty and adds no row.
			for (int i = 0; i < 3; i++)
			{
				if ((ushort)tad.ArmorData.equipEft[i].skillEftID != 0)
				{
					TEquipEft equipEft = tad.ArmorData.equipEft[i];
					lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 2, GetEquipmentSkill((ushort)equipEft.skillEftID, (ushort)equipEft.parms[0], (ushort)equipEft.parms[1], (ushort)equipEft.parms[2], 0), string.Empty);
				}
			}
			// The number of reform slots shown depends on rarity: none for rareVal up to 2, one
			// for 3 or 4, and two for 5 or more.
			for (int i = 0; i < 2; i++)
			{
				if (tad.ArmorData.rareVal <= 2)
				{
					break;
				}
				if (tad.ArmorData.rareVal <= 4 && i > 0)
				{
					break;
				}
				// Each slot takes four AddAble entries: entry 4*i is the effect id and the next
				// two are its parameters, so slot 1 reads indices 4, 5 and 6. An id of 0 shows the
				// empty-slot text instead.
				if ((ushort)tad.AddAble[4 * i] == 0)
				{
					lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 3, GetCommStr(20137), string.Empty);
				}
				else
				{
					string reformEffectStr = GetReformEffectStr((ushort)tad.AddAble[4 * i], yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8464), new ushort[]
					{
						(ushort)tad.AddAble[4 * i + 1],
						(ushort)tad.AddAble[4 * i + 2]
					});
					lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 3, reformEffectStr, string.Empty);
				}
			}
			// The piece's own owner is used only when the caller gave no userIndex.
			if (ownerIndex == -99)
			{
				ownerIndex = tad.User_Index;
			}
			lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 5, string.Empty, string.Empty);
			lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 4, tad.Explanation, string.Empty);
			// Unlike the item case, the lock flag of the piece is passed on.
			Info_Details_TopDetailsUpdate(gt.rootObject, itemIndex, EItemHintKind.Armor, tad.Lock);
			break;
		}
		case EItemHintKind.Weapon:
		{
			TWeaponData twd = FindWeaponByIndex(itemIndex);
			GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8820)).GetComponent<UILabel>().text = GetCommStr(20001);
			// The weapon case shows the attack-order panel and pushes the content container down
			// to -100 to make room for it.
			GameObjectUtil.SetGobjActive(atkOrderPanel, true);
			TransformUtil.SetLocalPositionY(GameObjectUtil.FindChildGameObjectByName(gt.rootObject, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8604)).transform, -100f);
			// Each child of the panel gets the sprite for the matching entry of the order array,
			// so the array needs at least as many entries as the panel has children.
			List<GameObject> list = TransformUtil.GetAllChild(atkOrderPanel, false);
			byte[] weaponAtkOrderAry = GetWeaponAtkOrderAry((byte)twd.AtkOrderVal);
			for (int i = 0; i < list.Count; i++)
			{
				list[i].GetComponent<UISprite>().spriteName = GetWeaponAtkOrder(weaponAtkOrderAry[i]);
			}
			GameObjectUtil.FindChildGameObjectByName(iconPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3892)).GetComponent<UISprite>().spriteName = GetWeaponSpriteString(twd.WeaponData.WeaponKind_L);
			GameObjectUtil.FindChildGameObjectByName(iconPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8838)).GetComponent<UILabel>().text = GetWeaponKindString_L(twd.WeaponData.WeaponKind_L);
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(infoPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8726)), true);
			GameObjectUtil.FindChildGameObjectByName(infoPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8726)).GetComponent<UISprite>().spriteName = GetEquipmentLevelSp((byte)twd.Level);
			lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 1, GetCommStr(20013), twd.WeaponData.atkRange.ToString());
			// The byte level is 0 here, so the subtracted product is 0 and the value shown equals
			// NowAtk.
			if ((byte)twd.Level <= 0)
			{
				lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 1, GetCommStr(20011), (twd.NowAtk - (byte)twd.Level * (ushort)twd.WeaponData.powerUpVal).ToString());
			}
			else
			{
				lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 1, GetCommStr(20011), string.Concat(new object[]
				{
					yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8988),
					twd.NowAtk,
					yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9012),
					twd.NowAtk - GetEquipmentAbleGrow((byte)twd.WeaponData.powerUpGrowKind, (ushort)twd.WeaponData.powerUpVal, (byte)twd.Level),
					yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9042),
					GetEquipmentAbleGrow((byte)twd.WeaponData.powerUpGrowKind, (ushort)twd.WeaponData.powerUpVal, (byte)twd.Level),
					yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9052)
				}));
				GameObjectUtil.FindChildGameObjectByName(lastContent, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9060)).GetComponent<UILabel>().color = Color.white;
			}
			// These effect and reform loops follow the same rules as the armor case above.
			for (int i = 0; i < 3; i++)
			{
				if ((ushort)twd.WeaponData.equipEft[i].skillEftID != 0)
				{
					TEquipEft equipEft = twd.WeaponData.equipEft[i];
					lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 2, GetEquipmentSkill((ushort)equipEft.skillEftID, (ushort)equipEft.parms[0], (ushort)equipEft.parms[1], (ushort)equipEft.parms[2], 0), string.Empty);
				}
			}
			for (int i = 0; i < 2; i++)
			{
				if (twd.WeaponData.rareVal <= 2)
				{
					break;
				}
				if (twd.WeaponData.rareVal <= 4 && i > 0)
				{
					break;
				}
				if ((ushort)twd.AddAble[4 * i] == 0)
				{
					lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 3, GetCommStr(20137), string.Empty);
				}
				else
				{
					string reformEffectStr = GetReformEffectStr((ushort)twd.AddAble[4 * i], yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8464), new ushort[]
					{
						(ushort)twd.AddAble[4 * i + 1],
						(ushort)twd.AddAble[4 * i + 2]
					});
					lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 3, reformEffectStr, string.Empty);
				}
			}
			if (ownerIndex == -99)
			{
				ownerIndex = twd.User_Index;
			}
			lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 5, string.Empty, string.Empty);
			lastContent = Info_Details_AddContent(gt.rootObject, lastContent, contentTemplate, 4, twd.Explanation, string.Empty);
			Info_Details_TopDetailsUpdate(gt.rootObject, itemIndex, EItemHintKind.Weapon, twd.Lock);
			break;
		}
		}
		// With an owner index of -1, the owner children stay hidden by the reset at the top.
		if (ownerIndex == -1)
		{
			return;
		}
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(infoPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8752)), true);
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(infoPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8784)), true);
		UILabel ownerLabel = GameObjectUtil.FindChildGameObjectByName(infoPanel, yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8752)).GetComponent<UILabel>();
		// The owner's name comes from the character data found by ownerIndex, after both owner
		// children have been turned on.
		TCharacterData tcharacterData = FindCharacterByIndex(ownerIndex);
		ownerLabel.text = tcharacterData.Name;
	}
}
