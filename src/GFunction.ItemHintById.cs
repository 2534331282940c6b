/*
 * Fills an item-hint popup for a weapon, armor or item id, and separately greys out or restores a
 * button. UI_SetUpItemHint_Item_byID shows the root and clears and repositions the content panel.
 * It wires the close icon to a per-call ItemHintCloseHandler, then adds detail rows through
 * Info_Details_AddContent, passing the value returned by each call into the next. It ends by
 * calling Info_Details_TopDetailsUpdate_ID for the picture, rarity frame and name.
 * UI_SetButtonMask shares no state with the hint code.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class GFunction
{
	/// <summary>
	/// Toggles every UIButtonColor under the button and tints every UISprite and UILabel: white
	/// when activeA is true, a 0.7 grey when it is false.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UI_SetButtonMask(GameObject buttonObject, bool activeA)
	{
		// Grey applied to sprites and labels in the masked state; white is used to restore them.
		Color color = new Color(0.7f, 0.7f, 0.7f);
		UISprite[] componentsInChildren2 = buttonObject.GetComponentsInChildren<UISprite>();
		UILabel[] componentsInChildren = buttonObject.GetComponentsInChildren<UILabel>();
		UIButtonColor[] componentsInChildren3 = buttonObject.GetComponentsInChildren<UIButtonColor>();
		// The active branch returns early, so only one set of loops runs per call.
		if (activeA)
		{
			for (int i = 0; i < componentsInChildren3.Length; i++)
			{
				componentsInChildren3[i].enabled = true;
			}
			for (int j = 0; j < componentsInChildren2.Length; j++)
			{
				componentsInChildren2[j].color = Color.white;
			}
			for (int k = 0; k < componentsInChildren.Length; k++)
			{
				componentsInChildren[k].color = Color.white;
			}
			return;
		}
		for (int l = 0; l < componentsInChildren3.Length; l++)
		{
			componentsInChildren3[l].enabled = false;
		}
		for (int m = 0; m < componentsInChildren2.Length; m++)
		{
			componentsInChildren2[m].color = color;
		}
		for (int n = 0; n < componentsInChildren.Length; n++)
		{
			componentsInChildren[n].color = color;
		}
	}

	/// <summary>
	/// Holds an item hint's root and callback for its close button.
	/// </summary>
	private sealed class ItemHintCloseHandler
	{
		/// <summary>
		/// Hint root that gets hidden when the close icon is clicked.
		/// </summary>
		public GameObject rootObject;
		/// <summary>
		/// Optional callback; it may be null, and CloseBtnFunc checks for that.
		/// </summary>
		public Action backFunc;

		/// <summary>
		/// Hides the root before invoking backFunc, so the callback runs with the hint already
		/// inactive. The go argument is ignored; it exists to match UIEventListener.VoidDelegate.
		/// </summary>
		public void CloseBtnFunc(GameObject go)
		{
			GameObjectUtil.SetGobjActive(rootObject, false);
			if (backFunc != null)
			{
				backFunc();
			}
		}
	}

	/// <summary>
	/// Fills the hint for one id according to kind. For a kind other than Weapon, Armor or Item,
	/// only the shared setup runs: no rows are added and the top details are left untouched.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UI_SetUpItemHint_Item_byID(GameObject rootObject, EItemHintKind kind, int itemId, Action backFunc = null)
	{
		// A new handler is made on each call. Because onClick is assigned rather than added to, it
		// replaces the previous hint's handler.
		GFunction.ItemHintCloseHandler closeHandler = new GFunction.ItemHintCloseHandler();
		closeHandler.rootObject = rootObject;
		closeHandler.backFunc = backFunc;
		GameObjectUtil.SetGobjActive(rootObject, true);
		// Clearing the panel first stops rows from an earlier hint from piling up. Its Y is reset
		// to -50, and the weapon case moves it to -100 to make room for the attack-order grid.
		TransformUtil.CleanAllChild(GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/Item/Content/Panel"));
		TransformUtil.SetLocalPositionY(GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/Item/Content/Panel").transform, -50f);
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/Item/Title/IconBack")).onClick = new UIEventListener.VoidDelegate(closeHandler.CloseBtnFunc);
		GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/Item");
		GameObject gameObject2 = GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/Category");
		GameObject gameObject3 = GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/KindSkill/KindGrid");
		GameObject kindSkillObject = GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/KindSkill");
		// Starts as null and then holds whatever the previous Info_Details_AddContent call
		// returned, which is passed to the next call.
		GameObject gameObject4 = null;
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(kindSkillObject, "UIPanel_Rare/EquipmentType"), false);
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(kindSkillObject, "UIPanel_Bottom/Category/AtkRange"), false);
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(kindSkillObject, "UIPanel_Bottom/Category/LevelGrid/Crystal/Value"), false);
		// The KindGrid starts hidden; only the weapon case shows it again.
		GameObjectUtil.SetGobjActive(gameObject3, false);
		switch (kind)
		{
		case EItemHintKind.Weapon:
		{
			// EquipmentID is set before WeaponData, Name or Explanation are read from this object.
			TWeaponData tweaponData = new TWeaponData(true);
			tweaponData.EquipmentID = (ushort)itemId;
			GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/Item/Title/CardText").GetComponent<UILabel>().text = GFunction.GetCommStr(20001);
			GameObjectUtil.SetGobjActive(gameObject3, true);
			TransformUtil.SetLocalPositionY(GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/Item/Content/Panel").transform, -100f);
			List<GameObject> allChild = TransformUtil.GetAllChild(gameObject3, false);
			// Each child of KindGrid gets its sprite from atkID at the same index, so atkID must
			// have at least as many entries as the grid has children.
			for (int i = 0; i < allChild.Count; i++)
			{
				allChild[i].GetComponent<UISprite>().spriteName = GFunction.GetWeaponAtkOrder((byte)tweaponData.WeaponData.atkID[i]);
			}
			GameObjectUtil.FindChildGameObjectByName(gameObject2, "UIPanel_Bottom/Item/Title/LabelIcon").GetComponent<UISprite>().spriteName = GFunction.GetWeaponSpriteString(tweaponData.WeaponData.WeaponKind_L);
			GameObjectUtil.FindChildGameObjectByName(gameObject2, "UIPanel_Bottom/Item/Content").GetComponent<UILabel>().text = GFunction.GetWeaponKindString_L(tweaponData.WeaponData.WeaponKind_L);
			// Type 1 rows pair a caption with a value. The attack row joins the bounds with "~",
			// so minAtk 10 and maxAtk 15 give "10~15".
			gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 1, GFunction.GetCommStr(20013), tweaponData.WeaponData.atkRange.ToString());
			gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 1, GFunction.GetCommStr(20011), tweaponData.WeaponData.minAtk.ToString() + "~" + tweaponData.WeaponData.maxAtk.ToString());
			// Checks three effect slots and skips any whose skill id is 0. Each remaining slot
			// becomes a type 2 row built from its id and first three params.
			for (int j = 0; j < 3; j++)
			{
				if ((ushort)tweaponData.WeaponData.equipEft[j].skillEftID != 0)
				{
					TEquipEft tequipEft = tweaponData.WeaponData.equipEft[j];
					gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 2, GFunction.GetEquipmentSkill((ushort)tequipEft.skillEftID, (ushort)tequipEft.parms[0], (ushort)tequipEft.parms[1], (ushort)tequipEft.parms[2], 0), string.Empty);
				}
			}
			int num = 0;
			// Traced by rareVal: 2 or less adds no row; 3 or 4 adds one row, because num <= 0
			// fails on the second pass; 5 and above adds two rows, the most allowed by num < 2.
			while (num < 2 && tweaponData.WeaponData.rareVal > 2 && (tweaponData.WeaponData.rareVal > 4 || num <= 0))
			{
				gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 3, GFunction.GetCommStr(20137), string.Empty);
				num++;
			}
			// An empty type 5 row comes before the type 4 explanation row, which always ends the
			// list.
			gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 5, string.Empty, string.Empty);
			gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 4, tweaponData.Explanation, string.Empty);
			// Top details are filled after the rows. That method builds its own data from itemId
			// rather than reusing tweaponData.
			GFunction.Info_Details_TopDetailsUpdate_ID(rootObject, itemId, EItemHintKind.Weapon);
			break;
		}
		case EItemHintKind.Armor:
		{
			TArmorData tarmorData = new TArmorData(true);
			tarmorData.EquipmentID = (ushort)itemId;
			// Armor follows the weapon layout but has a single defence row. It has no attack grid,
			// so the panel stays at -50.
			GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/Item/Title/CardText").GetComponent<UILabel>().text = GFunction.GetCommStr(20002);
			GameObjectUtil.FindChildGameObjectByName(gameObject2, "UIPanel_Bottom/Item/Title/LabelIcon").GetComponent<UISprite>().spriteName = GFunction.GetDefSpriteString(tarmorData.ArmorData.armorKind);
			GameObjectUtil.FindChildGameObjectByName(gameObject2, "UIPanel_Bottom/Item/Content").GetComponent<UILabel>().text = GFunction.GetDefKindString(tarmorData.ArmorData.armorKind);
			gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 1, GFunction.GetCommStr(20012), tarmorData.ArmorData.maxDef.ToString());
			for (int j = 0; j < 3; j++)
			{
				if ((ushort)tarmorData.ArmorData.equipEft[j].skillEftID != 0)
				{
					TEquipEft tequipEft2 = tarmorData.ArmorData.equipEft[j];
					gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 2, GFunction.GetEquipmentSkill((ushort)tequipEft2.skillEftID, (ushort)tequipEft2.parms[0], (ushort)tequipEft2.parms[1], (ushort)tequipEft2.parms[2], 0), string.Empty);
				}
			}
			int num2 = 0;
			// Uses the same rarity rule as weapons: no extra rows up to rareVal 2, one row for
			// 3–4, two rows for 5 and above.
			while (num2 < 2 && tarmorData.ArmorData.rareVal > 2 && (tarmorData.ArmorData.rareVal > 4 || num2 <= 0))
			{
				gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 3, GFunction.GetCommStr(20137), string.Empty);
				num2++;
			}
			gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 5, string.Empty, string.Empty);
			gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 4, tarmorData.Explanation, string.Empty);
			GFunction.Info_Details_TopDetailsUpdate_ID(rootObject, itemId, EItemHintKind.Armor);
			break;
		}
		case EItemHintKind.Item:
		{
			// Items are looked up by card id. The use-value row and the effect rows appear only
			// when KindItem is 1, and they read data by the record's ItemId rather than by itemId.
			TItemData itemDatabyCardID = GFunction.GetItemDatabyCardID((ushort)itemId);
			GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/Item/Title/CardText").GetComponent<UILabel>().text = GFunction.GetCommStr(20003);
			if (1 == itemDatabyCardID.KindItem)
			{
				gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 1, GFunction.GetCommStr(20014), GFunction.GetItemData((int)itemDatabyCardID.ItemId).consumeVal.ToString());
			}
			GameObjectUtil.FindChildGameObjectByName(gameObject2, "UIPanel_Bottom/Item/Title/LabelIcon").GetComponent<UISprite>().spriteName = GFunction.GetOtherSpriteString(itemDatabyCardID.KindItem);
			GameObjectUtil.FindChildGameObjectByName(gameObject2, "UIPanel_Bottom/Item/Content").GetComponent<UILabel>().text = GFunction.GetOtherKindString(itemDatabyCardID.KindItem);
			if (1 == itemDatabyCardID.KindItem)
			{
				string[] itemEffectStr = GFunction.GetItemEffectStr((ushort)(int)itemDatabyCardID.ItemId);
				// One type 2 row is added per effect string; an empty array adds none.
				for (int l = 0; l < itemEffectStr.Length; l++)
				{
					gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 2, itemEffectStr[l], string.Empty);
				}
			}
			gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 5, string.Empty, string.Empty);
			gameObject4 = GFunction.Info_Details_AddContent(rootObject, gameObject4, gameObject, 4, itemDatabyCardID.Explanation, string.Empty);
			GFunction.Info_Details_TopDetailsUpdate_ID(rootObject, itemId, EItemHintKind.Item);
			break;
		}
		}
	}

	/// <summary>
	/// Works out the picture name, display name and rarity number for the kind, then applies them.
	/// An unknown kind returns before any UI is changed.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void Info_Details_TopDetailsUpdate_ID(GameObject rootObject, int itemId, EItemHintKind kind)
	{
		GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Bottom/Detail");
		int num = 0;
		string text = string.Empty;
		string text2 = string.Empty;
		switch (kind)
		{
		case EItemHintKind.Weapon:
		{
			TWeaponData tweaponData = new TWeaponData(true);
			tweaponData.EquipmentID = (ushort)itemId;
			// The name comes from the TWeaponData wrapper, while the rarity comes from
			// GetWeaponData for the same id.
			TWeapon weaponData = GFunction.GetWeaponData(itemId);
			text = GFunction.GetWeaponHeadPicName((ushort)itemId);
			text2 = tweaponData.Name;
			num = weaponData.rareVal;
			break;
		}
		case EItemHintKind.Armor:
		{
			TArmorData tarmorData = new TArmorData(true);
			tarmorData.EquipmentID = (ushort)itemId;
			TArmor armorData = GFunction.GetArmorData(itemId);
			text = GFunction.GetArmorHeadPicName((ushort)itemId);
			text2 = tarmorData.Name;
			num = armorData.rareVal;
			break;
		}
		case EItemHintKind.Item:
		{
			TItemData itemDatabyCardID = GFunction.GetItemDatabyCardID((ushort)itemId);
			text = GFunction.GetItemHeadPicName((int)itemDatabyCardID.ItemId);
			text2 = itemDatabyCardID.Name;
			// Item rarity is read from Rarity2.
			num = itemDatabyCardID.Rarity2;
			break;
		}
		default:
			return;
		}
		// Debug builds append the id to the shown name, so id 1203 shows as "name/1203.png".
		if (GDefine._Debug)
		{
			text2 = text2 + "/" + itemId.ToString() + ".png";
		}
		// The image is loaded through a coroutine, so it may appear after the frame and name below
		// have already been set.
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(GameObjectUtil.FindChildGameObjectByName(gameObject, "ItemImage").GetComponent<UITexture>(), text), false);
		GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Rare/RarealSpirit").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame(num, true);
		GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Top/DetailsTop/ItemName").GetComponent<UILabel>().text = text2;
		// EquipmentType is hidden here with a path under rootObject; the setup method's earlier
		// hide searched under kindSkillObject.
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(rootObject, "UIPanel_Rare/EquipmentType"), false);
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(rootObject, "Gweather"), false);
	}
}
