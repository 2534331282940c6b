/*
 * Store helpers on the shared GFunction class. They read GData's gacha, product and store tables,
 * write the product save table, fill the detail panel for an item hint, and run the purchase flow.
 * A missing key gives string.Empty, false, 0 or a newly built default record, so callers always
 * get a value without checking first. A purchase goes from BuyStoreProduct through CheckAskProduct
 * to OnBuyStoreProductChecked. That step waits through OnAskProductAnswered until the socket stops
 * waiting for the server, then confirms only if mStoreSaveDic now holds the product type.
 * AskProduct sends a product query and can run a callback after the same kind of wait.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class GFunction
{
	// Texts of the store's bag-expansion dialogs, hidden in the client under these names.
	public static readonly string TmUNu_102 = "TmUNu_102";
	public static readonly string Gdcr022 = "Gdcr022";
	public static readonly string NCR022 = "NCR022";
	public static readonly string Kcfzz115 = "Kcfzz115";

	/// <summary>
	/// First character of a wait code in the store helper's talk text: "**" + milliseconds + "***".
	/// </summary>
	public const char Line_String = '*';

	/// <summary>
	/// Fills the header of a detail panel for one weapon, armor or item, looked up by index: icon
	/// texture, rarity frame, name, level badge and Type sprite. Any other kind returns before any
	/// UI is touched. Only weapons and armor set level, so items keep -1 and always hide the lv
	/// badge. The Type sprite is hidden for items; otherwise it shows Lock or BaseItemRank,
	/// depending on itemlock.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void Info_Details_TopDetailsUpdate(GameObject rootObject, int itemIndex, EItemHintKind kind, bool itemlock)
	{
		GameObject go = GameObjectUtil.FindChildGameObjectByName(rootObject, "Icon");
		int rareVal = 0;
		string text = string.Empty;
		bool showLock = itemlock;
		string text2 = string.Empty;
		int level = -1;
		int id = 0;
		switch (kind)
		{
		case EItemHintKind.Weapon:
		{
			TWeaponData tWeaponData = FindWeaponByIndex(itemIndex);
			text = GetWeaponHeadPicName((ushort)tWeaponData.EquipmentID);
			text2 = tWeaponData.Name;
			TWeapon weaponData = tWeaponData.WeaponData;
			rareVal = weaponData.rareVal;
			// Level is cut to a byte, so it lands in 0–255; a level of 0 hides the badge just as
			// the -1 default does.
			level = (byte)tWeaponData.Level;
			id = (ushort)tWeaponData.EquipmentID;
			break;
		}
		case EItemHintKind.Armor:
		{
			TArmorData tArmorData = FindEquipmentByIndex(itemIndex);
			text = GetArmorHeadPicName((ushort)tArmorData.EquipmentID);
			text2 = tArmorData.Name;
			TArmor armorData = tArmorData.ArmorData;
			rareVal = armorData.rareVal;
			level = (byte)tArmorData.Level;
			id = (ushort)tArmorData.EquipmentID;
			break;
		}
		case EItemHintKind.Item:
		{
			TItemData tItemData = FindItemByIndex(itemIndex);
			showLock = false;
			text = GetItemHeadPicName((int)tItemData.ItemId);
			text2 = tItemData.Name;
			rareVal = tItemData.Rarity2;
			id = (int)tItemData.ItemId;
			break;
		}
		default:
			return;
		}
		// In debug builds the numeric id is appended to the shown name, between the two literal
		// suffixes.
		if (GDefine._Debug)
		{
			text2 = text2 + ".3" + id + ".2";
		}
		GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(go, "TextureMask/Image");
		// The texture is set inside a coroutine, so the icon can appear after the rest of the
		// header has been filled.
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(gameObject.GetComponent<UITexture>(), text), false);
		GameObjectUtil.FindChildGameObjectByName(rootObject, "BaseOuter/Rare2").GetComponent<UISprite>().spriteName = GetRarityFrame(rareVal, true);
		GameObjectUtil.FindChildGameObjectByName(rootObject, "item_Name").GetComponent<UILabel>().text = text2;
		if (level > 0)
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(rootObject, "lv"), true);
			GameObjectUtil.FindChildGameObjectByName(rootObject, "lv").GetComponent<UISprite>().spriteName = GetEquipmentLevelSp((byte)level);
		}
		else
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(rootObject, "lv"), false);
		}
		if (kind == EItemHintKind.Item)
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(rootObject, "Type"), false);
			return;
		}
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(rootObject, "Type"), true);
		if (showLock)
		{
			GameObjectUtil.FindChildGameObjectByName(rootObject, "Type").GetComponent<UISprite>().spriteName = "Lock";
		}
		else
		{
			GameObjectUtil.FindChildGameObjectByName(rootObject, "Type").GetComponent<UISprite>().spriteName = "BaseItemRank";
		}
	}

	/// <summary>
	/// Clones one row template from detailsPrefab under rootObject's Details child and places it
	/// below lastObject. Kind 1 is Plus with two labels; kinds 2, 3 and 4 (Gamecoin, Star, Label_4)
	/// take label1; kind 5 is Ticket with no text. Any other kind returns null and creates nothing.
	/// The returned row can be passed as lastObject to the next call, so rows stack downward.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static GameObject Info_Details_AddContent(GameObject rootObject, GameObject lastObject, GameObject detailsPrefab, byte kind, string label1 = "", string label2 = "")
	{
		int spacing = 10;
		Vector3 localPosition = Vector3.zero;
		// The first row sits at y = 0. A later row goes below the previous one by the height of
		// that row's first child label plus 10. Example: a previous row at y = -40 with a label 24
		// high puts the new row at -40 - 24 - 10 = -74. A previous row without a label moves the
		// new one down by 10 only.
		if (lastObject == null)
		{
			localPosition.y = 0f;
		}
		else
		{
			UILabel lastLabel = lastObject.GetComponentInChildren<UILabel>();
			if (lastLabel == null)
			{
				localPosition.y = lastObject.transform.localPosition.y - spacing;
			}
			else
			{
				localPosition.y = lastObject.gameObject.transform.localPosition.y - lastLabel.localSize.y - spacing;
			}
		}
		GameObject gObj;
		switch (kind)
		{
		case 1:
			gObj = UnityEngine.Object.Instantiate<GameObject>(GameObjectUtil.FindChildGameObjectByName(detailsPrefab, "Plus"));
			TransformUtil.SetParent(gObj, GameObjectUtil.FindChildGameObjectByName(rootObject, "Details"));
			GameObjectUtil.FindChildGameObjectByName(gObj, "Label_1").GetComponent<UILabel>().text = label1;
			GameObjectUtil.FindChildGameObjectByName(gObj, "Label_2").GetComponent<UILabel>().text = label2;
			// The y computed above is a local position, so it is measured inside Details, the
			// parent just set.
			gObj.transform.localPosition = localPosition;
			return gObj;
		case 2:
			gObj = UnityEngine.Object.Instantiate<GameObject>(GameObjectUtil.FindChildGameObjectByName(detailsPrefab, "Gamecoin"));
			TransformUtil.SetParent(gObj, GameObjectUtil.FindChildGameObjectByName(rootObject, "Details"));
			gObj.GetComponentInChildren<UILabel>().text = label1;
			gObj.transform.localPosition = localPosition;
			return gObj;
		case 3:
			gObj = UnityEngine.Object.Instantiate<GameObject>(GameObjectUtil.FindChildGameObjectByName(detailsPrefab, "Star"));
			TransformUtil.SetParent(gObj, GameObjectUtil.FindChildGameObjectByName(rootObject, "Details"));
			gObj.GetComponentInChildren<UILabel>().text = label1;
			gObj.transform.localPosition = localPosition;
			return gObj;
		case 4:
			gObj = UnityEngine.Object.Instantiate<GameObject>(GameObjectUtil.FindChildGameObjectByName(detailsPrefab, "Label_4"));
			TransformUtil.SetParent(gObj, GameObjectUtil.FindChildGameObjectByName(rootObject, "Details"));
			gObj.GetComponentInChildren<UILabel>().text = label1;
			gObj.transform.localPosition = localPosition;
			return gObj;
		case 5:
			gObj = UnityEngine.Object.Instantiate<GameObject>(GameObjectUtil.FindChildGameObjectByName(detailsPrefab, "Ticket"));
			TransformUtil.SetParent(gObj, GameObjectUtil.FindChildGameObjectByName(rootObject, "Details"));
			gObj.transform.localPosition = localPosition;
			return gObj;
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns the machine for gachaID, or a new TGachaMachine(true) when the id is unknown; that
	/// default is not added to the table.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TGachaMachine GetGachaMachine(ushort gachaID)
	{
		if (GData.mGachaMachineDic.ContainsKey(gachaID))
		{
			return GData.mGachaMachineDic[gachaID];
		}
		return new TGachaMachine(true);
	}

	/// <summary>
	/// Resolves the machine's GachaNameID through the gacha string table; an unknown machine and an
	/// unknown string id both give string.Empty.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetGachaName(ushort gachaID)
	{
		if (GData.mGachaMachineDic.ContainsKey(gachaID))
		{
			return GetGachaStr(GData.mGachaMachineDic[gachaID].GachaNameID);
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TGachaHome GetGachaHome(ushort gachaID)
	{
		if (GData.mGachaHomeDic.ContainsKey(gachaID))
		{
			return GData.mGachaHomeDic[gachaID];
		}
		return new TGachaHome(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TGachaStep GetGachaStep(uint stepID)
	{
		if (GData.mGachaStepDic.ContainsKey(stepID))
		{
			return GData.mGachaStepDic[stepID];
		}
		return new TGachaStep(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetGachaStr(int strID)
	{
		if (GData.mGachaStrDic.ContainsKey(strID))
		{
			return GData.mGachaStrDic[strID].textStr;
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetPackageStr(ushort strID)
	{
		if (GData.mPackageStrDic.ContainsKey(strID))
		{
			return GData.mPackageStrDic[strID].textStr;
		}
		return string.Empty;
	}

	/// <summary>
	/// Ticket count from the gacha save; 0 when gachaID has no save.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ushort GetGachaTicketNum(ushort gachaID)
	{
		if (GData.mGachaSaveDic.ContainsKey(gachaID))
		{
			return GData.mGachaSaveDic[gachaID].Ticket;
		}
		return 0;
	}

	/// <summary>
	/// A machine counts as a step gacha when StepNum &gt; 0; an unknown id gives false.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsStepGacha(ushort gachaID)
	{
		if (GData.mGachaMachineDic.ContainsKey(gachaID))
		{
			return GData.mGachaMachineDic[gachaID].StepNum > 0;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool HasGachaData(ushort gachaID)
	{
		if (GData.mGachaMachineDic.ContainsKey(gachaID))
		{
			return true;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TGachaSave GetGachaSave(ushort gachaID)
	{
		if (GData.mGachaSaveDic.ContainsKey(gachaID))
		{
			return GData.mGachaSaveDic[gachaID];
		}
		return new TGachaSave(true);
	}

	/// <summary>
	/// Read-modify-write: takes the current save, or a new one built from productID, changes only
	/// Bought, and stores the record back. Secs and other fields from an earlier save are kept. A
	/// new record is added under its own ProductID.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateProductBought(ushort productID, byte boughtNum)
	{
		TProductSave tProductSave = GetProductSave(productID);
		tProductSave.Bought = boughtNum;
		if (GData.mProductSaveDic.ContainsKey(productID))
		{
			GData.mProductSaveDic[productID] = tProductSave;
		}
		else
		{
			GData.mProductSaveDic.Add(tProductSave.ProductID, tProductSave);
		}
	}

	/// <summary>
	/// Same read-modify-write as UpdateProductBought, but only Secs changes; Bought from an
	/// existing save is kept.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateProductSecs(ushort productID, uint timeSecs)
	{
		TProductSave tProductSave = GetProductSave(productID);
		tProductSave.Secs = timeSecs;
		if (GData.mProductSaveDic.ContainsKey(productID))
		{
			GData.mProductSaveDic[productID] = tProductSave;
		}
		else
		{
			GData.mProductSaveDic.Add(tProductSave.ProductID, tProductSave);
		}
	}

	/// <summary>
	/// Unlike the other getters, the fallback here is built from productID rather than a (true)
	/// default. It stays out of the table until an Update call stores it.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TProductSave GetProductSave(ushort productID)
	{
		if (GData.mProductSaveDic.ContainsKey(productID))
		{
			return GData.mProductSaveDic[productID];
		}
		return new TProductSave(productID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool HasProductSave(ushort productID)
	{
		if (GData.mProductSaveDic.ContainsKey(productID))
		{
			return true;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TStoreData GetStoreData(ushort productID)
	{
		if (GData.mStoreDataDic.ContainsKey(productID))
		{
			return GData.mStoreDataDic[productID];
		}
		return new TStoreData(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TStoreSave GetStoreSave(ushort productID)
	{
		if (GData.mStoreSaveDic.ContainsKey(productID))
		{
			return GData.mStoreSaveDic[productID];
		}
		return new TStoreSave(true);
	}

	/// <summary>
	/// Looks up the same table as the ushort overload, with the enum cast to ushort, so a product
	/// type and a product id with equal numbers share one entry.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TStoreSave GetStoreSave(EProductType productType)
	{
		if (GData.mStoreSaveDic.ContainsKey((ushort)productType))
		{
			return GData.mStoreSaveDic[(ushort)productType];
		}
		return new TStoreSave(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool HasStoreSave(ushort productID)
	{
		if (GData.mStoreSaveDic.ContainsKey(productID))
		{
			return true;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool HasStoreSave(EProductType productType)
	{
		if (GData.mStoreSaveDic.ContainsKey((ushort)productType))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The store string entry holds two texts: textStr1 is returned as the name here, and textStr2
	/// as the info below.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetProductName(ushort productID)
	{
		if (GData.mStoreStrDic.ContainsKey(productID))
		{
			return GData.mStoreStrDic[productID].textStr1;
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetProductInfo(ushort productID)
	{
		if (GData.mStoreStrDic.ContainsKey(productID))
		{
			return GData.mStoreStrDic[productID].textStr2;
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps a store entry to its title in the common string table. Exchange and Menu share one
	/// title, and any other entry type gives string.Empty.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetEntryTitle(EEntryType entryType)
	{
		EEntryType eEntryType = entryType;
		switch (eEntryType)
		{
		case EEntryType.Item:
			return GetCommStr(15020);
		case EEntryType.Weapon:
			return GetCommStr(20021);
		case EEntryType.Armor:
			return GetCommStr(20022);
		case EEntryType.Coin:
			return GetCommStr(1);
		case EEntryType.Expand:
			return GetCommStr(15021);
		case EEntryType.Exchange:
		case EEntryType.Menu:
			return GetCommStr(30004);
		case EEntryType.Crystal:
			return GetCommStr(2);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Compares needNum with the role's gameCoin. When coins are short, it opens the store prompt
	/// at the Coin entry, passes both callbacks and returns false. When there are enough coins, it
	/// returns true and runs neither callback.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsCoinEnough(uint needNum, Action callBack = null, Action cancelEvt = null, EProductType productType = EProductType.All, string confirmMsg = "")
	{
		if (GData.mRoleData.gameCoin < needNum)
		{
			ShowOpenStoreMessage(GetCommStr(15044), EEntryType.Coin, callBack, cancelEvt);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Compares needNum with realMoney. When crystals are short, it shows the not-enough message at
	/// the Crystal entry and returns false. When there are enough, it hands the amount, callbacks,
	/// product type and message to CheckBuyProduct before returning true. A true result therefore
	/// means CheckBuyProduct has already been called.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsCrystalEnough(uint needNum, Action callBack = null, Action cancelEvt = null, EProductType productType = EProductType.All, string confirmMsg = "")
	{
		if (GData.mRoleData.realMoney < needNum)
		{
			ShowOpenStoreMessage(string.Format(GetCommStr(15005), GetCommStr(2), GetCommStr(2)), EEntryType.Crystal, callBack, cancelEvt);
			return false;
		}
		CheckBuyProduct(needNum, callBack, cancelEvt, productType, confirmMsg);
		return true;
	}

	/// <summary>
	/// Starts a store purchase. Product type 0 cancels at once through cancelEvt, without
	/// contacting CheckAskProduct. Any other type gives CheckAskProduct a continuation into
	/// OnBuyStoreProductChecked with the same arguments.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void BuyStoreProduct(EProductType productType, string confirmMsg, Action callBack = null, Action cancelEvt = null)
	{
		if ((int)productType == 0)
		{
			if (cancelEvt != null)
			{
				cancelEvt();
			}
			return;
		}
		CheckAskProduct(productType, () => OnBuyStoreProductChecked(productType, confirmMsg, callBack, cancelEvt));
	}

	// The buy goes on once the server has answered, and only when its answer holds the product's
	// save (its price); otherwise it is cancelled.
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void OnBuyStoreProductChecked(EProductType productType, string confirmMsg, Action callBack, Action cancelEvt)
	{
		OnAskProductAnswered(() =>
		{
			if (HasStoreSave(productType))
			{
				ConfirmBuyProduct(productType, callBack, cancelEvt, confirmMsg);
			}
			else if (cancelEvt != null)
			{
				cancelEvt();
			}
		});
	}

	/// <summary>
	/// Sends message 14/13 with the product type pushed as a ushort, then starts the socket's wait
	/// for the same 14/13 pair. A given callback runs only after that wait ends: it goes through
	/// one coroutine pass, then through OnAskProductAnswered's repeated checks.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void AskProduct(EProductType productType, Action callBack = null)
	{
		PacketData packetData = new PacketData();
		packetData.Push<ushort>((ushort)productType, false);
		packetData.SendMsg(14, 13, false);
		GData.mSODSocket.StartWaitServer(14, 13, packetData, null);
		if (callBack != null)
		{
			CoroutineManager.StartCoroutineEx(WaitForServerResponse(() => OnAskProductAnswered(callBack)), false);
		}
	}

	// Runs the callback once the socket no longer waits for the server's answer.
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void OnAskProductAnswered(Action callBack)
	{
		if (IsWaitServer())
		{
			// Each check that still finds a wait schedules a new coroutine and returns, so waiting
			// is spread over coroutine steps and does not block. callBack runs once, on the first
			// check that finds no wait.
			CoroutineManager.StartCoroutineEx(WaitForServerResponse(() => OnAskProductAnswered(callBack)), false);
			return;
		}
		callBack();
	}
}
