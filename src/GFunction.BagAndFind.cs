/*
 * Checks the player's bag capacities, looks up and replaces bag entries, and evaluates a few
 * flag-, level- and time-based reward conditions, all reading shared state held in GData. Capacity
 * checks compare each bag's count with its maximum; the Other type instead looks up one item's
 * stacked count through SearchItemInBagByItemID and compares it with a limit of 999. ChkExpandBag
 * runs bag types 1 to 3 through ChkBagCount and opens a two-button message box for the first full
 * one, handing the caller's callbacks to its buttons. The Find and Set methods scan the bag lists
 * linearly by each entry's Index.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using X4vckRISblwYfhcLu1;

public partial class GFunction
{
	#region 檢查 

	/// <summary>
	/// Returns false when the bag has no free room and true otherwise; any bag type without a case
	/// also returns true.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkBagCount(EBagType bagType, int aID = 0)
	{
		switch (bagType)
		{
		case EBagType.Character:
			if (GData.PlayerCharacterBagCountMax <= GData.PlayerCharacterBag.Count)
			{
				return false;
			}
			break;
		case EBagType.Weapon:
			if (GData.PlayerWeaponBagCountMax <= GData.PlayerWeaponBag.Count)
			{
				return false;
			}
			break;
		case EBagType.Armor:
			if (GData.PlayerEquipmentBagCountMax <= GData.PlayerEquipmentBag.Count)
			{
				return false;
			}
			break;
		case EBagType.Other:
			// Full once the item's stack reaches 999: a count of 998 leaves 1, so it still returns
			// true. With the default aID of 0 this looks up item ID 0.
			if (999 - (ushort)GFunction.SearchItemInBagByItemID((ushort)aID).ItemCount <= 0)
			{
				return false;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Returns true when adding aCount entries would exceed the maximum. For example, a maximum of
	/// 100 with 99 held and aCount 2 gives 100 &lt; 101, so true. Unlike ChkBagCount, an unhandled
	/// bag type counts as full here.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkBagFullEX(EBagType bagType, int aID = 0, int aCount = 1)
	{
		bool result;
		switch (bagType)
		{
		case EBagType.Character:
			result = (GData.PlayerCharacterBagCountMax < GData.PlayerCharacterBag.Count + aCount);
			break;
		case EBagType.Weapon:
			result = (GData.PlayerWeaponBagCountMax < GData.PlayerWeaponBag.Count + aCount);
			break;
		case EBagType.Armor:
			result = (GData.PlayerEquipmentBagCountMax < GData.PlayerEquipmentBag.Count + aCount);
			break;
		case EBagType.Other:
			// Full when the room left below 999 is smaller than aCount; a stack of 997 with aCount
			// 3 gives 2 < 3, so true.
			result = (999 - (ushort)GFunction.SearchItemInBagByItemID((ushort)aID).ItemCount < aCount);
			break;
		default:
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// The callbacks of a bag-full dialog, kept after ChkExpandBag returns.
	/// </summary>
	private sealed class ExpandBagCallbacks
	{
		public Action callbackEvt;
		public Action cancelBack;
	}

	/// <summary>
	/// The dialog's button handlers for the bag type i that was found full.
	/// </summary>
	private sealed class ExpandBagCheck
	{
		/// <summary>
		/// Loop counter of ChkExpandBag, stored on the handler object.
		/// </summary>
		public int i;
		public ExpandBagCallbacks callbacks;

		/// <summary>
		/// The praAy arguments from the message box are ignored; the caller's action runs only if
		/// one was given.
		/// </summary>
		public void OnConfirm(params int[] praAy)
		{
			if (callbacks.callbackEvt != null)
			{
				callbacks.callbackEvt();
			}
		}

		public void OnCancel(params int[] praAy)
		{
			if (callbacks.cancelBack != null)
			{
				callbacks.cancelBack();
			}
		}
	}

	/// <summary>
	/// Returns true when none of bag types 1 to 3 is full. Otherwise it shows one dialog for the
	/// first full type, returns false at once, and leaves the outcome to the callbacks.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkExpandBag(Action callbackEvt = null, Action cancelBack = null)
	{
		string strTitle = string.Empty;
		string strDesc = string.Empty;
		string strBtn = string.Empty;
		GFunction.ExpandBagCallbacks callbacks = new GFunction.ExpandBagCallbacks();
		callbacks.callbackEvt = callbackEvt;
		callbacks.cancelBack = cancelBack;
		GFunction.ExpandBagCheck check = new GFunction.ExpandBagCheck();
		check.callbacks = callbacks;
		for (check.i = 1; check.i < 4; check.i++)
		{
			if (!GFunction.ChkBagCount((EBagType)check.i, 0))
			{
				// Only the title and button text vary by bag type; every type uses the same
				// description string 50199.
				if (check.i == 1)
				{
					strTitle = GFunction.GetCommStr(50196);
					strDesc = GFunction.GetCommStr(50199);
					strBtn = GFunction.GetCommStr(31100);
				}
				else if (check.i == 3)
				{
					strTitle = GFunction.GetCommStr(50198);
					strDesc = GFunction.GetCommStr(50199);
					strBtn = GFunction.GetCommStr(31300);
				}
				else if (check.i == 2)
				{
					strTitle = GFunction.GetCommStr(50197);
					strDesc = GFunction.GetCommStr(50199);
					strBtn = GFunction.GetCommStr(31300);
				}
				// The dialog is not modal to this method: it has already returned false before
				// either button runs its callback.
				MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(strTitle, true, strDesc, strBtn, new UI_MsgBox.MsgBoxEvt(check.OnConfirm), new UI_MsgBox.MsgBoxEvt(check.OnCancel), true, new int[0]);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Adds the server-client gap to UTC now, then returns true once that time reaches the earlier
	/// of the two bonus end times.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CheckTimeSendStageBouns()
	{
		DateTime dateTime = DateTime.UtcNow + GData.mServerClientTimeGap;
		DateTime value;
		if (GData.mStageBounsOverTime > GData.mStageItemBounsOverTime)
		{
			value = GData.mStageItemBounsOverTime;
		}
		else
		{
			value = GData.mStageBounsOverTime;
		}
		return dateTime >= value;
	}
	#endregion

	#region 首儲獎勵

	/// <summary>
	/// Eligible when flag position 5 of playerFlag2 reads at least 1 and position 6 reads not above
	/// 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkCanGetFirstChargeBonus()
	{
		bool flag = GFunction.GetBit0_7(GData.mRoleData.playerFlag2, 5) >= 1;
		bool flag2 = GFunction.GetBit0_7(GData.mRoleData.playerFlag2, 6) > 0;
		return flag && !flag2;
	}

	/// <summary>
	/// Shown only while position 6 is not above 0, the player is not a novice and the login info
	/// has treasureOpen set.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkShowFirstChargeBtn()
	{
		bool flag = GFunction.GetBit0_7(GData.mRoleData.playerFlag2, 6) > 0;
		return !flag && !GData.mIsNovice && GData.mPlayerLoginInfo.treasureOpen;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkShowFirstChargeHint()
	{
		return GFunction.GetBit0_7(GData.mRoleData.playerFlag2, 5) >= 1;
	}
	#endregion

	#region 活動儲值袋
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkIsEventPayBagId()
	{
		return GData.mNowPayBagId > 100;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkIsPayBagStart()
	{
		return !GData.mIsBuyPayBag && GData.mNowPayBagTime != 0U;
	}
	#endregion

	#region LvPresent
	/// <summary>
	/// Without a purchase the cap stays at mNowLvPresent, so the next check returns false. With a
	/// purchase the cap is the last entry's level in list 1, and the result is true only if the
	/// role level has reached the next present level.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkIsGetLvPresent()
	{
		int num = GData.mNowLvPresent;
		if (GData.mIsBuyLvPresent)
		{
			TLvPresent tlvPresent = GData.mLvPresentDataDic[(byte)1][GData.mLvPresentDataDic[(byte)1].Count - 1];
			num = tlvPresent.playerLv;
		}
		if (GData.mNowLvPresent >= num)
		{
			return false;
		}
		return GData.mRoleData.roleLV >= GFunction.GetNextPresentLv(GData.mNowLvPresent);
	}

	/// <summary>
	/// Finds the entry in list 1 whose level equals nowLv and returns the next entry's level. For
	/// levels 10, 20, 30: nowLv 20 gives 30, while nowLv 30 or an unmatched 0 leaves num at 0 and
	/// falls back to 10. The list must hold at least one entry, or the fallback index throws.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetNextPresentLv(int nowLv)
	{
		int num = 0;
		int indexAt = 0;
		for (int i = 0; i < GData.mLvPresentDataDic[(byte)1].Count; i++)
		{
			TLvPresent tlvPresent = GData.mLvPresentDataDic[(byte)1][i];
			// The scan does not stop, so if several entries share nowLv the last match decides.
			if (tlvPresent.playerLv == nowLv)
			{
				indexAt = i;
				if (indexAt + 1 < GData.mLvPresentDataDic[(byte)1].Count)
				{
					num = GData.mLvPresentDataDic[(byte)1][indexAt + 1].playerLv;
				}
			}
		}
		if (num == 0)
		{
			return GData.mLvPresentDataDic[(byte)1][0].playerLv;
		}
		return num;
	}
	#endregion

	#region 平台/網站
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void GoToAppStore(params int[] unUsed)
	{
		if (GDefine._IsAPK)
		{
			Application.OpenURL(string.Empty);
		}
		else
		{
			Application.OpenURL(yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8478));
		}  
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void OpenURL(string urlStr, bool isAppOpen)
	{
		Application.OpenURL(urlStr);
	}
	#endregion

	#region Bag用陣列取值 
	/// <summary>
	/// Returns the first entry whose Index matches; when none does, it returns a new instance built
	/// with true instead of null.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TCharacterData FindCharacterByIndex(int Index)
	{
		for (int i = 0; i < GData.PlayerCharacterBag.Count; i++)
		{
			if ((int)GData.PlayerCharacterBag[i].Index == Index)
			{
				return GData.PlayerCharacterBag[i];
			}
		}
		return new TCharacterData(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TWeaponData FindWeaponByIndex(int Index)
	{
		for (int i = 0; i < GData.PlayerWeaponBag.Count; i++)
		{
			if ((int)GData.PlayerWeaponBag[i].Index == Index)
			{
				return GData.PlayerWeaponBag[i];
			}
		}
		return new TWeaponData(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TArmorData FindEquipmentByIndex(int Index)
	{
		for (int i = 0; i < GData.PlayerEquipmentBag.Count; i++)
		{
			if ((int)GData.PlayerEquipmentBag[i].Index == Index)
			{
				return GData.PlayerEquipmentBag[i];
			}
		}
		return new TArmorData(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TItemData FindItemByIndex(int Index)
	{
		for (int i = 0; i < GData.PlayerItemBag.Count; i++)
		{
			if ((int)GData.PlayerItemBag[i].Index == Index)
			{
				return GData.PlayerItemBag[i];
			}
		}
		return new TItemData(true);
	}

	/// <summary>
	/// Returns the list position of the first entry with a matching Index, or -1 when there is
	/// none.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int FindCharacterIndexByIndex(int Index)
	{
		for (int i = 0; i < GData.PlayerCharacterBag.Count; i++)
		{
			if ((int)GData.PlayerCharacterBag[i].Index == Index)
			{
				return i;
			}
		}
		return -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int FindWeaponIndeByIndex(int Index)
	{
		for (int i = 0; i < GData.PlayerWeaponBag.Count; i++)
		{
			if ((int)GData.PlayerWeaponBag[i].Index == Index)
			{
				return i;
			}
		}
		return -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int FindEquipmentIndexByIndex(int Index)
	{
		for (int i = 0; i < GData.PlayerEquipmentBag.Count; i++)
		{
			if ((int)GData.PlayerEquipmentBag[i].Index == Index)
			{
				return i;
			}
		}
		return -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int FindItemIndexByIndex(int Index)
	{
		for (int i = 0; i < GData.PlayerItemBag.Count; i++)
		{
			if ((int)GData.PlayerItemBag[i].Index == Index)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Matches on ItemId rather than Index; the capacity checks above depend on this lookup for the
	/// Other bag type.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TItemData SearchItemInBagByItemID(ushort itemID)
	{
		for (int i = 0; i < GData.PlayerItemBag.Count; i++)
		{
			if ((int)GData.PlayerItemBag[i].ItemId == (int)itemID)
			{
				return GData.PlayerItemBag[i];
			}
		}
		return new TItemData(true);
	}
	#endregion

	#region Bag用陣列存值 
	/// <summary>
	/// Recomputes Index from BagOrder and BagIndex through GetCardIndex before matching. Only the
	/// first entry with that Index is replaced; an unmatched entry is not added to the bag.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetCharacterData(TCharacterData _Data)
	{
		_Data.Index = GFunction.GetCardIndex((byte)_Data.BagOrder, (byte)_Data.BagIndex);
		for (int i = 0; i < GData.PlayerCharacterBag.Count; i++)
		{
			if ((int)GData.PlayerCharacterBag[i].Index == (int)_Data.Index)
			{
				GData.PlayerCharacterBag[i] = _Data;
				break;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetWeaponData(TWeaponData _Data)
	{
		_Data.Index = GFunction.GetCardIndex((byte)_Data.BagOrder, (byte)_Data.BagIndex);
		for (int i = 0; i < GData.PlayerWeaponBag.Count; i++)
		{
			if ((int)GData.PlayerWeaponBag[i].Index == (int)_Data.Index)
			{
				GData.PlayerWeaponBag[i] = _Data;
				break;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetEquipmentData(TArmorData _Data)
	{
		_Data.Index = GFunction.GetCardIndex((byte)_Data.BagOrder, (byte)_Data.BagIndex);
		for (int i = 0; i < GData.PlayerEquipmentBag.Count; i++)
		{
			if ((int)GData.PlayerEquipmentBag[i].Index == (int)_Data.Index)
			{
				GData.PlayerEquipmentBag[i] = _Data;
				break;
			}
		}
	}
	#endregion
}
