/*
 * Fills one bag grid cell from the entry in the open bag's list whose position equals the cell
 * object's name. Job, count and special parts are hidden first. A switch on the bag kind then
 * reads the entry's index, lock state, rarity and id from the matching list, and shows the job
 * sprite or the item count. The index decides the result: a positive index shows the full cell, -1
 * hides it, and -2 hides it but shows a special placeholder. Every cell that does not return early
 * then refreshes its state bar, lifting icon and selection frame.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
	private void Box_UpdateBoxDataP(GameObject boxObject)
	{
		// The name is parsed as a list position, so a cell named "3" shows entry 3 of the current
		// bag.
		int num = StringUtil.ToInt(boxObject.name);
		// Only sort kind 0 is handled here; for any other sort kind the cell is left as it is.
		if (this.mBoxSortKind != 0)
		{
			return;
		}
		var box = this.Box_BoxUISearch(boxObject);
		if (box.rootObject == null)
		{
			return;
		}
		int rarity = 0;
		bool flag = false;
		int index = -1;
		ushort id = 0;
		// These parts are reset so that a reused cell does not keep the job sprite, count or
		// special view of its previous entry.
		GameObjectUtil.SetGobjActive(box.jobSprite.gameObject, false);
		GameObjectUtil.SetGobjActive(box.countObject, false);
		box.specialRootObject.SetActive(false);
		switch (this.mBagKind)
		{
		case E_BagKind.CharacterBag:
		{
			// An out-of-range position hides the cell. Each list repeats this check.
			if (num < 0 || num >= this.mCharacterBag.Count)
			{
				this.Box_BoxSetActive(boxObject, false);
				return;
			}
			TCharacterData characterData = this.mCharacterBag[num];
			GameObjectUtil.SetGobjActive(box.jobSprite.gameObject, true);
			box.jobSprite.spriteName = GFunction.GetCharacterProfessionPic((ushort)characterData.CardID);
			index = (int)characterData.Index;
			flag = characterData.Lock;
			TBattleCharData tbattleCharData = characterData.BattleData();
			rarity = (byte)tbattleCharData.rareVal;
			id = (ushort)characterData.CardID;
			break;
		}
		case E_BagKind.EquipmentBag_Atk:
		{
			if (num < 0 || num >= this.mEquipWeaponBag.Count)
			{
				this.Box_BoxSetActive(boxObject, false);
				return;
			}
			TWeaponData weaponData = this.mEquipWeaponBag[num];
			GameObjectUtil.SetGobjActive(box.jobSprite.gameObject, true);
			box.jobSprite.spriteName = GFunction.GetEquipmentLevelSp((byte)weaponData.Level);
			index = (int)weaponData.Index;
			flag = weaponData.Lock;
			rarity = weaponData.WeaponData.rareVal;
			id = (ushort)weaponData.EquipmentID;
			break;
		}
		case E_BagKind.EquipmentBag_Def:
		{
			if (num < 0 || num >= this.mEquipDefBag.Count)
			{
				this.Box_BoxSetActive(boxObject, false);
				return;
			}
			TArmorData armorData = this.mEquipDefBag[num];
			GameObjectUtil.SetGobjActive(box.jobSprite.gameObject, true);
			box.jobSprite.spriteName = GFunction.GetEquipmentLevelSp((byte)armorData.Level);
			index = (int)armorData.Index;
			flag = armorData.Lock;
			rarity = armorData.ArmorData.rareVal;
			id = (ushort)armorData.EquipmentID;
			break;
		}
		case E_BagKind.OtherItemBag:
		{
			if (num < 0 || num >= this.mOtherBag.Count)
			{
				this.Box_BoxSetActive(boxObject, false);
				return;
			}
			TItemData itemData = this.mOtherBag[num];
			GameObjectUtil.SetGobjActive(box.countObject, true);
			box.countText.text = itemData.ItemCount.ToString();
			index = (int)itemData.Index;
			// Other items have no lock state, so the lock sprite stays hidden.
			flag = false;
			rarity = itemData.Rarity2;
			id = (ushort)(int)itemData.ItemId;
			break;
		}
		}
		// The index stays -1 for a bag kind the switch does not handle, so such cells are hidden
		// as well.
		if (index == -1)
		{
			this.Box_BoxSetActive(boxObject, false);
			return;
		}
		// Only a positive index fills the cell. An index of 0, or a negative index other than -1,
		// hides it; -2 also shows the placeholder and re-enables the collider.
		if (index > 0)
		{
			this.Box_BoxSetActive(boxObject, true);
			GameObjectUtil.SetGobjActive(box.lockSprite.gameObject, flag);
			this.Texture2D_CharSet(id, box.mainCharTexture, this.mBagKind);
			box.sortText.text = this.Box_SortTextControl(num);
			box.rarFrame.spriteName = GFunction.GetRarityFrame(rarity, true);
		}
		else
		{
			this.Box_BoxSetActive(boxObject, false);
			if (index == -2)
			{
				boxObject.GetComponent<Collider>().enabled = true;
				GameObjectUtil.SetGobjActive(box.specialRootObject, true);
				box.specialSpriteObject.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14814);
				box.specialTextObject.text = GFunction.GetCommStr(20201);
			}
		}
		// These run for hidden and placeholder cells too, not only for filled ones.
		this.Box_StateBarKindPrint(box);
		this.Box_LiftingIcon(box);
		GameObjectUtil.SetGobjActive(box.selectSprite.gameObject, this.Box_ChouseFrameControl(num));
	}
}
