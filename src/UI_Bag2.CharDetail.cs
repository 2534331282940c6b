/*
 * Shows bag entries on screen: it fills the slots of the selling list, opens the character detail
 * page, loads head pictures, and switches the bag between its modes. A picture request goes from
 * Texture2D_CharSet to Texture2DSet, which waits 0.08 seconds, then to mInventoryTexture2DSet and
 * InventoryTexture2DLoad. Each step checks that the UITexture still wants the same resource name
 * in mWhatINeed, so a newer request cancels an older one. Loaded textures go into one cache per
 * bag kind, keyed by id, which all the loading methods share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
	/// <summary>
	/// Fills one slot of the selling list for the current mBagKind. An indexA of -1 clears the slot
	/// to an empty picture and the rarity 0 frame. Only items show a count, read from
	/// mSelectIndex_Count at indexA.
	/// </summary>
	private void Info_SellObjectB_MemberDataPrint(GameObject objectA, int indexA = -1)
	{
		UISprite frameSprite = objectA.GetComponent<UISprite>();
		UITexture component = GameObjectUtil.FindChildGameObjectByName(objectA, "Tex_Header").GetComponent<UITexture>();
		UILabel component2 = GameObjectUtil.FindChildGameObjectByName(objectA, "Lab_Num").GetComponent<UILabel>();
		UISprite component3 = GameObjectUtil.FindChildGameObjectByName(objectA, "Spr_Frame").GetComponent<UISprite>();
		// The count and profession sprites are cleared first, because equipment kinds never set
		// them and would otherwise keep what the slot showed before.
		component2.text = string.Empty;
		component3.spriteName = string.Empty;
		if (indexA == -1)
		{
			component.mainTexture = null;
			frameSprite.spriteName = GFunction.GetRarityFrame(0, false);
			return;
		}
		switch (mBagKind)
		{
		// For other bag kinds the header texture and outer frame stay as they were; only the two
		// cleared sprites change.
		default:
			return;
		case E_BagKind.CharacterBag:
		{
			TCharacterData tCharacterData = GFunction.FindCharacterByIndex(indexA);
			component3.spriteName = GFunction.GetProfessionPic((byte)tCharacterData.BattleData().occuType);
			GTextureSys.SetCharHeadTexEX(component, (ushort)tCharacterData.CardID);
			frameSprite.spriteName = GFunction.GetCharacterRarityPic((ushort)tCharacterData.CardID);
			break;
		}
		case E_BagKind.EquipmentBag_Atk:
		{
			TWeaponData tWeaponData = GFunction.FindWeaponByIndex(indexA);
			GTextureSys.SetWeaponHeadTexEX(component, (ushort)tWeaponData.EquipmentID);
			frameSprite.spriteName = GFunction.GetWeaponRarityPic((ushort)tWeaponData.EquipmentID);
			break;
		}
		case E_BagKind.EquipmentBag_Def:
		{
			TArmorData tArmorData = GFunction.FindEquipmentByIndex(indexA);
			GTextureSys.SetArmorHeadTexEX(component, (ushort)tArmorData.EquipmentID);
			frameSprite.spriteName = GFunction.GetWeaponRarityPic((ushort)tArmorData.EquipmentID);
			break;
		}
		case E_BagKind.OtherItemBag:
		{
			TItemData tItemData = GFunction.FindItemByIndex(indexA);
			GTextureSys.SetItemHeadTexEX(component, (ushort)(int)tItemData.ItemId);
			component2.text = mSelectIndex_Count[indexA].ToString();
			frameSprite.spriteName = GFunction.GetItemRarityPic((ushort)(int)tItemData.ItemId);
			break;
		}
		}
	}

	/// <summary>
	/// index is a position in mCharacterBag, not the character's own Index. That Index is stored in
	/// Static_OpenCount_Character and used to look the character up again. The page also gets the
	/// whole bag and the position, and ShowCharDetail and CloseCharDetail are passed to the page as
	/// its open and close handlers.
	/// </summary>
	private void OpenCharDetail(int index)
	{
		UI_NoviceTeaching.CheckNovice(204, 409);
		TCharacterData tCharacterData = mCharacterBag[index];
		Static_OpenCount_Character = (int)tCharacterData.Index;
		UI_CharacterInfomation.ResetPageState();
		UI_CharacterInfomation.SetData(GFunction.FindCharacterByIndex(Static_OpenCount_Character));
		UI_CharacterInfomation.SetData(mCharacterBag.ToArray(), index);
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CharacterInfomation, ShowCharDetail, CloseCharDetail, string.Empty, true, 1);
	}

	private static void ShowCharDetail()
	{
		MonoSingleton<UI_CharacterInfomation>.Inst.Show(true);
	}

	private static void CloseCharDetail()
	{
		UISingleton<UI_CharacterInfomation>.CloseAndDestroy();
	}

	private void DestroyObject(GameObject Object)
	{
		// Destroy only takes effect after the current frame, so until then the renamed object no
		// longer matches searches for its old name.
		Object.name = "DestroyHaa";
		UnityEngine.Object.Destroy(Object);
	}

	/// <summary>
	/// Kind 1 gives string 120001 alone. Kinds 2 to 12 add string 120101 when HS is true, or 120102
	/// when it is false; for example, Kind 5 with HS true gives 120005 followed by 120101. Kind 0
	/// and any kind above 12 give an empty string.
	/// </summary>
	private string CardSortIdToString(ushort Kind, bool HS)
	{
		if (Kind < 2 || Kind > 12)
		{
			if (Kind != 1)
			{
				return string.Empty;
			}
			return GFunction.GetCommStr(120000 + Kind);
		}
		if (HS)
		{
			return GFunction.GetCommStr(120000 + Kind) + GFunction.GetCommStr(120101);
		}
		return GFunction.GetCommStr(120000 + Kind) + GFunction.GetCommStr(120102);
	}

	private int GetCharData(byte GetKind, TBattleCharData CharData, int Level, byte breakCount)
	{
		return GFunction.GetCharData(GetKind, CharData, Level, breakCount);
	}

	/// <summary>
	/// kind 2 draws a weapon and kind 3 an armor; any other kind turns on the header but changes
	/// nothing else. A bagIndex of -1 hides the header and shows the rarity 0 frame.
	/// </summary>
	private void SetHeadBox(byte kind, GameObject boxObjecg, int bagIndex)
	{
		if (bagIndex == -1)
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObjecg, "Tex_CardHeader"), false);
			GameObjectUtil.FindChildGameObjectByName(boxObjecg, "Tex_Border").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame(0, false);
			return;
		}
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObjecg, "Tex_CardHeader"), true);
		switch (kind)
		{
		case 2:
		{
			TWeaponData tWeaponData = GFunction.FindWeaponByIndex(bagIndex);
			// The border comes from the weapon's own rareVal with the flag true, while an empty
			// box uses rarity 0 with the flag false.
			GameObjectUtil.FindChildGameObjectByName(boxObjecg, "Tex_Border").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame((int)tWeaponData.WeaponData.rareVal, true);
			GTextureSys.SetWeaponHeadTexEX(GameObjectUtil.FindChildGameObjectByName(boxObjecg, "Tex_CardHeader").GetComponent<UITexture>(), (ushort)tWeaponData.EquipmentID);
			break;
		}
		case 3:
		{
			TArmorData tArmorData = GFunction.FindEquipmentByIndex(bagIndex);
			GameObjectUtil.FindChildGameObjectByName(boxObjecg, "Tex_Border").GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame((int)tArmorData.ArmorData.rareVal, true);
			GTextureSys.SetArmorHeadTexEX(GameObjectUtil.FindChildGameObjectByName(boxObjecg, "Tex_CardHeader").GetComponent<UITexture>(), (ushort)tArmorData.EquipmentID);
			break;
		}
		}
	}

	/// <summary>
	/// charId is a character, armor, weapon or item id, depending on bagKind. A cached texture is
	/// shown at once. Without one, nothing happens when uiTex is null, the id is 0 or no picture
	/// name exists; otherwise a delayed load starts.
	/// </summary>
	public void Texture2D_CharSet(ushort charId, UITexture uiTex, E_BagKind bagKind)
	{
		// All four caches are created here because InventoryTexture2DLoad writes into them without
		// checking for null.
		if (mDic_CharTexture2D_Save == null)
		{
			mDic_CharTexture2D_Save = new Dictionary<ushort, Texture2D>();
		}
		if (mDic_WeaponTexture2D_Save == null)
		{
			mDic_WeaponTexture2D_Save = new Dictionary<ushort, Texture2D>();
		}
		if (mDic_EquipmentTexture2D_Save == null)
		{
			mDic_EquipmentTexture2D_Save = new Dictionary<ushort, Texture2D>();
		}
		if (mDic_ItemTexture2D_Save == null)
		{
			mDic_ItemTexture2D_Save = new Dictionary<ushort, Texture2D>();
		}
		switch (bagKind)
		{
		case E_BagKind.CharacterBag:
		{
			if (mDic_CharTexture2D_Save.ContainsKey(charId))
			{
				uiTex.mainTexture = mDic_CharTexture2D_Save[charId];
				break;
			}
			if (uiTex == null || charId == 0)
			{
				break;
			}
			string charHeadPicName = GFunction.GetCharHeadPicName(charId);
			if (charHeadPicName.Equals(string.Empty))
			{
				break;
			}
			// Stamping the wanted name makes the latest request win. If a reused slot asks for id
			// A and then B within 0.08 seconds, A's coroutine finds B's name and never loads.
			uiTex.mWhatINeed = charHeadPicName;
			CoroutineManager.StartCoroutineEx(Texture2DSet(charHeadPicName, charId, uiTex, E_BagKind.CharacterBag), true);
			break;
		}
		case E_BagKind.EquipmentBag_Def:
		{
			if (mDic_EquipmentTexture2D_Save.ContainsKey(charId))
			{
				uiTex.mainTexture = mDic_EquipmentTexture2D_Save[charId];
				break;
			}
			if (uiTex == null || charId == 0)
			{
				break;
			}
			string armorHeadPicName = GFunction.GetArmorHeadPicName(charId);
			if (armorHeadPicName.Equals(string.Empty))
			{
				break;
			}
			uiTex.mWhatINeed = armorHeadPicName;
			CoroutineManager.StartCoroutineEx(Texture2DSet(armorHeadPicName, charId, uiTex, E_BagKind.EquipmentBag_Def), true);
			break;
		}
		case E_BagKind.EquipmentBag_Atk:
		{
			if (mDic_WeaponTexture2D_Save.ContainsKey(charId))
			{
				uiTex.mainTexture = mDic_WeaponTexture2D_Save[charId];
				break;
			}
			if (uiTex == null || charId == 0)
			{
				break;
			}
			string weaponHeadPicName = GFunction.GetWeaponHeadPicName(charId);
			if (weaponHeadPicName.Equals(string.Empty))
			{
				break;
			}
			uiTex.mWhatINeed = weaponHeadPicName;
			CoroutineManager.StartCoroutineEx(Texture2DSet(weaponHeadPicName, charId, uiTex, E_BagKind.EquipmentBag_Atk), true);
			break;
		}
		case E_BagKind.OtherItemBag:
		{
			if (mDic_ItemTexture2D_Save.ContainsKey(charId))
			{
				uiTex.mainTexture = mDic_ItemTexture2D_Save[charId];
				break;
			}
			if (uiTex == null || charId == 0)
			{
				break;
			}
			string itemHeadPicName = GFunction.GetItemHeadPicName(charId);
			if (itemHeadPicName.Equals(string.Empty))
			{
				break;
			}
			uiTex.mWhatINeed = itemHeadPicName;
			CoroutineManager.StartCoroutineEx(Texture2DSet(itemHeadPicName, charId, uiTex, E_BagKind.OtherItemBag), true);
			break;
		}
		}
	}

	private IEnumerator Texture2DSet(string resName, ushort charId, UITexture uiTex, E_BagKind bagKind)
	{
		// The short wait lets quick repeated requests on one texture cancel each other before any
		// resource is loaded.
		yield return new WaitForSeconds(0.08f);
		if (resName == uiTex.mWhatINeed)
		{
			mInventoryTexture2DSet(resName, charId, uiTex, bagKind);
		}
	}

	/// <summary>
	/// Loads the picture, keeps it in the cache of its bag kind and shows it on uiTex unless the
	/// texture has been asked for another picture meanwhile.
	/// </summary>
	private void mInventoryTexture2DSet(string resName, ushort charId, UITexture uiTex, E_BagKind bagKind)
	{
		CoroutineManager.StartCoroutineEx(InventoryTexture2DLoad(resName, charId, uiTex, bagKind), true);
	}

	private IEnumerator InventoryTexture2DLoad(string resName, ushort charId, UITexture uiTex, E_BagKind bagKind)
	{
		ResObj resObj = new ResObj();
		// The loaded object is read from resObj only after LoadEx has finished.
		yield return RMS.Inst.LoadEx(resName, resObj, null, null);
		Texture2D texture = resObj.loadedObj as Texture2D;
		resObj.DelObj();
		// When the load fails, nothing is cached and the texture keeps its current picture.
		if (texture == null)
		{
			yield break;
		}
		switch (bagKind)
		{
		case E_BagKind.CharacterBag:
			// The texture is cached even if the widget now wants something else, so a later
			// request for this id hits the cache. Assigning by indexer overwrites an earlier entry
			// when two loads for the same id finish.
			mDic_CharTexture2D_Save[charId] = texture;
			break;
		case E_BagKind.EquipmentBag_Def:
			mDic_EquipmentTexture2D_Save[charId] = texture;
			break;
		case E_BagKind.EquipmentBag_Atk:
			mDic_WeaponTexture2D_Save[charId] = texture;
			break;
		case E_BagKind.OtherItemBag:
			mDic_ItemTexture2D_Save[charId] = texture;
			break;
		}
		// The widget may have been destroyed or asked for another picture while the load was
		// running.
		if (uiTex != null && resName == uiTex.mWhatINeed)
		{
			uiTex.mainTexture = texture;
		}
	}

	/// <summary>
	/// The bag state is saved only when mCheckSavePage is set.
	/// </summary>
	private void CloseBag()
	{
		if (mCheckSavePage)
		{
			SaveBagState();
		}
	}

	private void ReStartBag()
	{
		// In sell mode the chosen entries and their counts are cleared and the money display is
		// refreshed, so the reopened bag starts with nothing selected.
		if (mBagState == E_BagState.Sell)
		{
			mSelectIndex.Clear();
			mSelectIndex_Count.Clear();
			TransformUtil.SetChildActive(InfoS, false);
			GameObjectUtil.SetGobjActive(Info_SellObjectA, true);
			Info_SellObjectA_MoneyUpdate();
		}
		// The view is set back to the top before the same bag kind is opened again.
		Box_SetBrowseHeigh(0f);
		OpenBag(mBagKind);
	}

	private void Do_BattleSettingBag()
	{
		// Each battle setting starts with fresh character data; the state and sort page are set
		// before the bag is opened.
		Get_SaveCharData = new TCharacterData(true);
		mBagState = E_BagState.CharBattleSetting;
		mBagSortPage = ESortPage.Bag_Character_Nomal;
		TopPageS_OpenMultiple(1);
		OpenBagOnLast_New(E_BagKind.CharacterBag);
	}

	private void Do_ExlploreBattleSettingBag()
	{
		// Same as Do_BattleSettingBag except for the explore state.
		Get_SaveCharData = new TCharacterData(true);
		mBagState = E_BagState.CharExploreBattleSetting;
		mBagSortPage = ESortPage.Bag_Character_Nomal;
		TopPageS_OpenMultiple(1);
		OpenBagOnLast_New(E_BagKind.CharacterBag);
	}

	private void Do_NomalBag(E_BagKind bagKind)
	{
		// The top tabs are opened before OpenNomalBag. A bag kind outside these four opens no tab
		// but is still passed on.
		switch (bagKind)
		{
		case E_BagKind.CharacterBag:
			TopPageS_OpenMultiple(1);
			break;
		case E_BagKind.EquipmentBag_Def:
			TopPageS_OpenMultiple(3, 2);
			break;
		case E_BagKind.EquipmentBag_Atk:
			TopPageS_OpenMultiple(2, 3);
			break;
		case E_BagKind.OtherItemBag:
			TopPageS_OpenMultiple(4);
			break;
		}
		OpenNomalBag(bagKind);
	}
}
