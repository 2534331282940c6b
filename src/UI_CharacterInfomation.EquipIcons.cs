/*
 * Refreshes the six equipment slots of the character panel as a coroutine, using the current
 * weapon and armor fields. It takes Clone results of all six fields up front. It then sets each
 * slot's rarity frame and level badge at once, and loads the icon textures slot by slot, waiting
 * on each load. When loading ends, it compares the EquipmentID of each clone with the live field
 * and calls UpdateEquipInfoVirtual if any slot changed meanwhile. mIsLoadingIcon marks the span in
 * which these loads are in flight.
 */
using System.Collections;
using UnityEngine;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
	#region 장비 아이콘 갱신
	/// <summary>
	/// 장착 장비의 등급 프레임, 강화 레벨, 아이콘을 갱신한다.
	/// 로딩 중 장비가 바뀌었으면 다시 갱신한다.
	/// </summary>
	private IEnumerator UpdateEquipIcons()
	{
		// Stays true from here until every texture request below has been awaited.
		mIsLoadingIcon = true;

		// Every later read in this method uses these six clones, so frames, badges and icon names
		// all come from the same values even if the fields are reassigned while the coroutine is
		// suspended at a yield.
		TWeaponData weapon = mWeaponData.Clone();
		TArmorData head = mHeadData.Clone();
		TArmorData body = mBodyData.Clone();
		TArmorData pants = mPantsData.Clone();
		TArmorData hand = mHandData.Clone();
		TArmorData acc = mAccData.Clone();

		// 무기
		string weaponIcon = GFunction.GetWeaponHeadPicName((ushort)weapon.EquipmentID);
		// The frame comes from the rarity value alone, so it is set even for an empty slot whose
		// EquipmentID is 0.
		mEquipWeaponBtnFrame.spriteName = GFunction.GetRarityFrame(weapon.WeaponData.rareVal, true);
		GameObjectUtil.SetGobjActive(mEquipWeaponClass.gameObject, true);
		mEquipWeaponClass.spriteName = GFunction.GetEquipmentLevelSp((byte)weapon.Level);
		// Only a positive level keeps the badge: Level 0 hides it, while Level 3 leaves it shown
		// with the sprite from GetEquipmentLevelSp(3). The same rule holds for each armor slot
		// below.
		if (weapon.Level > 0)
		{
			GameObjectUtil.SetGobjActive(mEquipWeaponClass.gameObject, true);
			mEquipWeaponClass.spriteName = GFunction.GetEquipmentLevelSp((byte)weapon.Level);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mEquipWeaponClass.gameObject, false);
		}

		// 머리
		string headIcon = GFunction.GetArmorHeadPicName((ushort)head.EquipmentID);
		mEquipHeadBtnFrame.spriteName = GFunction.GetRarityFrame(head.ArmorData.rareVal, true);
		GameObjectUtil.SetGobjActive(mEquipHeadClass.gameObject, true);
		mEquipHeadClass.spriteName = GFunction.GetEquipmentLevelSp((byte)head.Level);
		if (head.Level > 0)
		{
			GameObjectUtil.SetGobjActive(mEquipHeadClass.gameObject, true);
			mEquipHeadClass.spriteName = GFunction.GetEquipmentLevelSp((byte)head.Level);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mEquipHeadClass.gameObject, false);
		}

		// 몸
		string bodyIcon = GFunction.GetArmorHeadPicName((ushort)body.EquipmentID);
		mEquipBodyBtnFrame.spriteName = GFunction.GetRarityFrame(body.ArmorData.rareVal, true);
		GameObjectUtil.SetGobjActive(mEquipBodyClass.gameObject, true);
		mEquipBodyClass.spriteName = GFunction.GetEquipmentLevelSp((byte)body.Level);
		if (body.Level > 0)
		{
			GameObjectUtil.SetGobjActive(mEquipBodyClass.gameObject, true);
			mEquipBodyClass.spriteName = GFunction.GetEquipmentLevelSp((byte)body.Level);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mEquipBodyClass.gameObject, false);
		}

		// 하의
		string pantsIcon = GFunction.GetArmorHeadPicName((ushort)pants.EquipmentID);
		mEquipPantsBtnFrame.spriteName = GFunction.GetRarityFrame(pants.ArmorData.rareVal, true);
		GameObjectUtil.SetGobjActive(mEquipPantsClass.gameObject, true);
		mEquipPantsClass.spriteName = GFunction.GetEquipmentLevelSp((byte)pants.Level);
		if (pants.Level > 0)
		{
			GameObjectUtil.SetGobjActive(mEquipPantsClass.gameObject, true);
			mEquipPantsClass.spriteName = GFunction.GetEquipmentLevelSp((byte)pants.Level);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mEquipPantsClass.gameObject, false);
		}

		// 손
		string handIcon = GFunction.GetArmorHeadPicName((ushort)hand.EquipmentID);
		mEquipHandBtnFrame.spriteName = GFunction.GetRarityFrame(hand.ArmorData.rareVal, true);
		GameObjectUtil.SetGobjActive(mEquipHandClass.gameObject, true);
		mEquipHandClass.spriteName = GFunction.GetEquipmentLevelSp((byte)hand.Level);
		if (hand.Level > 0)
		{
			GameObjectUtil.SetGobjActive(mEquipHandClass.gameObject, true);
			mEquipHandClass.spriteName = GFunction.GetEquipmentLevelSp((byte)hand.Level);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mEquipHandClass.gameObject, false);
		}

		// 악세서리
		string accIcon = GFunction.GetArmorHeadPicName((ushort)acc.EquipmentID);
		mEquipAccBtnFrame.spriteName = GFunction.GetRarityFrame(acc.ArmorData.rareVal, true);
		GameObjectUtil.SetGobjActive(mEquipAccClass.gameObject, true);
		mEquipAccClass.spriteName = GFunction.GetEquipmentLevelSp((byte)acc.Level);
		if (acc.Level > 0)
		{
			GameObjectUtil.SetGobjActive(mEquipAccClass.gameObject, true);
			mEquipAccClass.spriteName = GFunction.GetEquipmentLevelSp((byte)acc.Level);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mEquipAccClass.gameObject, false);
		}

		// 아이콘 로드 1차
		if (weapon.EquipmentID == 0)
			mEquipWeaponIcon.mainTexture = null;
		else
			yield return GTextureSys.SetTexture(mEquipWeaponIcon, weaponIcon);

		// Slots are handled in the order weapon, head, body, pants, hand, accessory. An empty slot
		// clears its texture without yielding, while a filled slot suspends the coroutine on
		// whatever SetTexture returns before the next slot starts.
		if (head.EquipmentID == 0)
			mEquipHeadIcon.mainTexture = null;
		else
			yield return GTextureSys.SetTexture(mEquipHeadIcon, headIcon);

		if (body.EquipmentID == 0)
			mEquipBodyIcon.mainTexture = null;
		else
			yield return GTextureSys.SetTexture(mEquipBodyIcon, bodyIcon);

		if (pants.EquipmentID == 0)
			mEquipPantsIcon.mainTexture = null;
		else
			yield return GTextureSys.SetTexture(mEquipPantsIcon, pantsIcon);

		if (hand.EquipmentID == 0)
			mEquipHandIcon.mainTexture = null;
		else
			yield return GTextureSys.SetTexture(mEquipHandIcon, handIcon);

		if (acc.EquipmentID == 0)
			mEquipAccIcon.mainTexture = null;
		else
			yield return GTextureSys.SetTexture(mEquipAccIcon, accIcon);

		// 아이콘 로드 2차
		if (weapon.EquipmentID != 0)
			yield return GTextureSys.SetTexture(mEquipWeaponIcon, weaponIcon);

		// This second pass requests the same textures again for filled slots only. Empty slots
		// were already cleared in the first pass and are skipped here.
		if (head.EquipmentID != 0)
			yield return GTextureSys.SetTexture(mEquipHeadIcon, headIcon);

		if (body.EquipmentID != 0)
			yield return GTextureSys.SetTexture(mEquipBodyIcon, bodyIcon);

		if (pants.EquipmentID != 0)
			yield return GTextureSys.SetTexture(mEquipPantsIcon, pantsIcon);

		if (hand.EquipmentID != 0)
			yield return GTextureSys.SetTexture(mEquipHandIcon, handIcon);

		if (acc.EquipmentID != 0)
			yield return GTextureSys.SetTexture(mEquipAccIcon, accIcon);

		// From here no texture request from this run is still pending, and the flag is cleared
		// before the change check runs.
		mIsLoadingIcon = false;

		// 로딩 중 장비가 바뀌었으면 다시 갱신
		if (weapon.EquipmentID != mWeaponData.EquipmentID
			|| head.EquipmentID != mHeadData.EquipmentID
			|| body.EquipmentID != mBodyData.EquipmentID
			|| pants.EquipmentID != mPantsData.EquipmentID
			|| hand.EquipmentID != mHandData.EquipmentID
			|| acc.EquipmentID != mAccData.EquipmentID)
		{
			// Only EquipmentID is compared, so a change in level or rarity alone during loading
			// does not reach this call. For example, a weapon that goes from ID 0 to a non-zero ID
			// while icons load does lead here.
			UpdateEquipInfoVirtual();
		}
	}
	#endregion
}
