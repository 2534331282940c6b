/*
 * Drives the bag screen's top tab row, the item detail panel and the sort and filter flow. The tab
 * methods show up to three children of TopPageS named "Item" plus a number at PagePos slots and
 * highlight one; a tab click turns its number into an E_BagKind and reopens the bag according to
 * mBagState. The detail methods take the item at an index from the list that matches mBagKind and
 * hand its Index to UI_CommonUI, or stack cloned rows under Frame_Details. The sort and filter
 * methods pass mCardSort, mCardSort_HS and mCardFilter_new to UI_FilterSortCommon, and the
 * callback they give it reads the saved result back into those fields and reopens the bag.
 */
using UnityEngine;

/// <summary>
/// 包包物品列表介面
/// </summary>
public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
	/// <summary>
	/// 包包：最上方排序分頁
	/// (P1)物品
	/// (P2)目前開啟
	/// (P3)上次開啟
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void TopPageS_OpenMultiple(byte P1, byte P2 = (byte)0, byte P3 = (byte)0)
	{
		// Counts the tabs placed so far and picks the next PagePos slot, so P1 goes to PagePos[0],
		// P2 to PagePos[1] and P3 to PagePos[2].
		byte objectIndex = 0;

		// Hides every tab first, so only the requested ones are shown afterwards.
		TransformUtil.SetChildActive(TopPageS, false);

		//重新調整位置
		if (P1 != (byte)0)
		{
			// The nesting means P2 is used only when P1 is nonzero, and P3 only when P2 is. For
			// example, (1, 0, 3) shows only Item1.
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(TopPageS, ("Item")+P1), true);
			GameObjectUtil.FindChildGameObjectByName(TopPageS, ("Item")+P1).transform.localPosition = PagePos[objectIndex];
			++objectIndex;

			if (P2 != (byte)0)
			{
				GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(TopPageS, ("Item")+P2), true);
				GameObjectUtil.FindChildGameObjectByName(TopPageS, ("Item")+P2).transform.localPosition = PagePos[objectIndex];
				++objectIndex;

				if (P3 != (byte)0)
				{
					GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(TopPageS, ("Item")+P3), true);
					GameObjectUtil.FindChildGameObjectByName(TopPageS, ("Item")+P3).transform.localPosition = PagePos[objectIndex];
					++objectIndex;
				}
			}
		}

		//開啟選到的頁面
		TopPages_Choose(GameObjectUtil.FindChildGameObjectByName(TopPageS, ("Item")+P1));
	}

	/// <summary>
	/// Marks the given tab of TopPageS as chosen and the other tabs as not chosen.
	/// </summary>
	void TopPages_Choose(GameObject chooseObject)
	{
		// Walks every child, hidden ones included, so exactly the matching tab gets the selected
		// sprite and all the others are reset.
		for (int i = 0; i < TopPageS.transform.childCount; i++)
		{
			GameObject tabObject = TopPageS.transform.GetChild(i).gameObject;
			tabObject.GetComponent<UISprite>().spriteName = (tabObject == chooseObject) ? GConst.TAB_SELECTED_PIC : GConst.TAB_UNSELECT_PIC;
		}
	}

	/// <summary>
	/// A tab of the top page row shows its bag (ConstTopPage number - 1 is the E_BagKind) in the bag's
	/// state: a normal bag on that kind's own sort page, a choosing bag on the sort page it opened with.
	/// </summary>
	void TopPageS_Click(GameObject tabObject)
	{
		// For example, a tab named "Item3" becomes "3", then 3, then 3 - 1 = 2 as the E_BagKind. A
		// name that is not numeric once "Item" is removed makes Convert.ToInt32 throw.
		E_BagKind bagKind = (E_BagKind)(System.Convert.ToInt32(tabObject.name.Replace("Item", "")) - 1);
		TopPages_Choose(tabObject);
		// Any state other than Normal reopens through OpenBagOnLast_New.
		if (mBagState == E_BagState.Normal)
			OpenNomalBag(bagKind);
		else
			OpenBagOnLast_New(bagKind);
	}

	/// <summary>
	/// 列表：獲取物品詳細資訊
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void Info_Details_Print(int objectIndex, int userindex = -99, System.Action backFunc = null)
	{
		// A multicast delegate runs its targets in the order they were added. The caller's action
		// therefore runs first, and then this item's detail reopens.
		if (backFunc != null)
		{
			backFunc += () =>
			{
				Info_Details_Print(objectIndex);
			};
		}
		else
		{
			backFunc = () =>
			{
				Info_Details_Print(objectIndex);
			};
		}

		// mBagKind decides which list objectIndex indexes into. A kind outside the three cases
		// opens nothing.
		E_BagKind kind = mBagKind;

		switch (kind)
		{
			case E_BagKind.EquipmentBag_Atk:
				MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_Index(EItemHintKind.Weapon, (int)mEquipWeaponBag[objectIndex].Index, userindex, backFunc);
				break;
			case E_BagKind.EquipmentBag_Def:
				MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_Index(EItemHintKind.Armor, (int)mEquipDefBag[objectIndex].Index, userindex, backFunc);
				break;
			case E_BagKind.OtherItemBag:
				// The Item call takes no userindex argument, so userindex is ignored for this bag.
				MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_Index(EItemHintKind.Item, (int)mOtherBag[objectIndex].Index, backFunc);
				break;
		}
	}

	/// <summary>
	/// 列表：獲取物品詳細資訊
	/// AddBack
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void Info_Details_Print(int objectIndex, System.Action backFunc)
	{
		// If backFunc is null, += gives just the reopen lambda, so the callback is never null. The
		// reopen goes through the other overload with no back action, so the caller's action is
		// not carried into later reopens.
		backFunc += () =>
		{
			Info_Details_Print(objectIndex);
		};

		#region class
		E_BagKind kind = mBagKind;

		switch (kind)
		{
			case E_BagKind.EquipmentBag_Atk:
				// Passes -99, the same as the other overload's default userindex.
				MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_Index(EItemHintKind.Weapon, (int)mEquipWeaponBag[objectIndex].Index, -99, backFunc);
				break;
			case E_BagKind.EquipmentBag_Def:
				MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_Index(EItemHintKind.Armor, (int)mEquipDefBag[objectIndex].Index, -99, backFunc);
				break;
			case E_BagKind.OtherItemBag:
				MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_Index(EItemHintKind.Item, (int)mOtherBag[objectIndex].Index, backFunc);
				break;
		}
		#endregion
	}

	/// <summary>
	/// 列表：印出類
	/// Kind (1)給升等卡用 (2)沒關閉-卡片框 (3)標題(延伸) (4)標題(劃線) (5)內容
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	GameObject Info_Details_AddContent(GameObject LastObject, byte Kind, string Label1 = ("") , string Label2 = ("") /*狀態值*/)
	{
		// Only y is computed below; x and z stay 0.
		UnityEngine.Vector3 newVector = UnityEngine.Vector3.zero;
		GameObject clone;

		#region Get
		if (LastObject != null)
		{
			UILabel Lastlabel = LastObject.GetComponentInChildren<UILabel>();

			if (Lastlabel != null)
			{
				// Places the new row below the previous one, using its label height plus a 10-unit
				// gap. For example, a previous row at y = -40 with a 30-high label gives -80.
				// GetComponentInChildren also checks LastObject itself.
				newVector.y = LastObject.gameObject.transform.localPosition.y - Lastlabel.localSize.y - 10;
			}
			else
			{
				newVector.y = LastObject.transform.localPosition.y - 10;
			}
		}
		else
		{
			// With no previous row, the first row starts at y = 0.
			newVector.y = 0;
		}
		#endregion

		// Kinds 1 to 5 each clone a different child of Details_ClonePrefab. Any other kind returns
		// null without cloning, and passing that null as the next LastObject restarts at y = 0.
		switch (Kind)
		{
			case 1:
				clone = UnityEngine.Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(Details_ClonePrefab, ("PartLine2")));
				TransformUtil.SetParent(clone, GameObjectUtil.FindChildGameObjectByName(Info_Details, ("Frame_Details")) );
				// Kind 1 is the only kind that writes Label2, which goes into the "bottom" label.
				GameObjectUtil.FindChildGameObjectByName(clone, ("top")).GetComponent<UILabel>().text = Label1;
				GameObjectUtil.FindChildGameObjectByName(clone, ("bottom")).GetComponent<UILabel>().text = Label2;
				// Set after parenting, so the position is relative to Frame_Details.
				clone.transform.localPosition = newVector;
				break;
			case 2:
				clone = UnityEngine.Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(Details_ClonePrefab, ("Prop")));
				TransformUtil.SetParent(clone, GameObjectUtil.FindChildGameObjectByName(Info_Details, ("Frame_Details")) );
				clone.GetComponentInChildren<UILabel>().text = Label1;
				clone.transform.localPosition = newVector;
				break;
			case 3:
				clone = UnityEngine.Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(Details_ClonePrefab, ("Title")));
				TransformUtil.SetParent(clone, GameObjectUtil.FindChildGameObjectByName(Info_Details, ("Frame_Details")) );
				clone.GetComponentInChildren<UILabel>().text = Label1;
				clone.transform.localPosition = newVector;
				break;
			case 4:
				clone = UnityEngine.Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(Details_ClonePrefab, ("TitleP2")));
				TransformUtil.SetParent(clone, GameObjectUtil.FindChildGameObjectByName(Info_Details, ("Frame_Details")) );
				clone.GetComponentInChildren<UILabel>().text = Label1;
				clone.transform.localPosition = newVector;
				break;
			case 5:
				clone = UnityEngine.Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(Details_ClonePrefab, ("Text")));
				TransformUtil.SetParent(clone, GameObjectUtil.FindChildGameObjectByName(Info_Details, ("Frame_Details")) );
				// Kind 5 uses Label1 as its text; Label2 is not used.
				clone.GetComponentInChildren<UILabel>().text = Label1;
				clone.transform.localPosition = newVector;
				break;
			default:
				return null;
		}

		return clone;
	}

	/// <summary>
	/// 列表：詳細文字
	/// Type Frame_Details > Top
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void Info_Details_TopDetailsUpdate(GameObject BoxObject, int objectIndex)
	{
		GameObject texture;
		// -1 means no level. Only the two equipment cases overwrite it, so for the item bag the
		// Love sprite stays hidden.
		int level = -1;
		string name = string.Empty;
		bool lockValue = false;
		string picName = string.Empty;
		int rare = 0;

		texture = GameObjectUtil.FindChildGameObjectByName(BoxObject, ("Info"));

		#region class
		E_BagKind kind = mBagKind;

		switch (kind)
		{
			case E_BagKind.EquipmentBag_Atk:
				TWeaponData data1 = mEquipWeaponBag[objectIndex];

				lockValue = data1.Lock;

				TWeapon wData1 = data1.WeaponData;

				rare = wData1.rareVal;
				picName = GFunction.GetWeaponHeadPicName((ushort)data1.EquipmentID);
				name = data1.Name;
				// The byte cast keeps only the low 8 bits before the value is stored in the int;
				// for example, 300 becomes 44.
				level = (byte)data1.Level;
				break;
			case E_BagKind.EquipmentBag_Def:
				TArmorData data = mEquipDefBag[objectIndex];

				lockValue = data.Lock;

				TArmor wData = data.ArmorData;

				rare = wData.rareVal;
				picName = GFunction.GetArmorHeadPicName((ushort)data.EquipmentID);
				name = data.Name;
				level = (byte)data.Level;
				break;
			case E_BagKind.OtherItemBag:
				// The item bag hides Love here, and the level check below hides it again because
				// level stays -1.
				GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(BoxObject, ("Love")), false);

				TItemData bData = mOtherBag[objectIndex];

				rare = bData.Rarity2;
				picName = GFunction.GetItemHeadPicName(bData.ItemId);
				name = bData.Name;
				break;
		}
		#endregion

		#region Info
		// The texture loads in a coroutine, so the icon may appear after this method returns.
		// picName is empty if no case matched.
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(GameObjectUtil.FindChildGameObjectByName(texture, ("HeadIcon")).GetComponent<UITexture>(), picName));
		#endregion

		#region Box
		// rare stays 0 when mBagKind matched no case.
		GameObjectUtil.FindChildGameObjectByName(BoxObject, ("Frame")).GetComponent<UISprite>().spriteName = GFunction.GetRarityFrame(rare, true);
		#endregion

		GameObjectUtil.FindChildGameObjectByName(BoxObject, ("Name")).GetComponent<UILabel>().text = name;

		if (level != -1)
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(BoxObject, ("Love")), true);
			GameObjectUtil.FindChildGameObjectByName(BoxObject, ("Love")).GetComponent<UISprite>().spriteName = GFunction.GetEquipmentLevelSp((byte)level);
		}
		else
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(BoxObject, ("Love")), false);
		}

		// The lock sprite is updated only for equipment bags; for the item bag, LockIcon keeps
		// whatever it showed before.
		if (mBagKind != E_BagKind.OtherItemBag)
		{
			if (lockValue)
				GameObjectUtil.FindChildGameObjectByName(BoxObject, ("LockIcon")).GetComponent<UISprite>().spriteName = ("rwd_icon_lock_on");
			else
				GameObjectUtil.FindChildGameObjectByName(BoxObject, ("LockIcon")).GetComponent<UISprite>().spriteName = ("rwd_icon_lock_out");
		}
	}

	/// <summary>
	/// 列表：關閉詳細介面
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void Info_Details_Close(GameObject AA)
	{
		GameObjectUtil.SetGobjActive(Info_Details, false);
	}

	/****************************************************/

	/// <summary>
	/// 顯示：列表介面-啟動
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void Info_SortFilter_Open(GameObject AA)
	{
		#region Open
		// The three Designation pages pass true as the third argument and every other page passes
		// false. Both branches use the same callback.
		ESortPage kind = mBagSortPage;

		switch(kind)
		{
			case ESortPage.Bag_Weapon_Designation:
			case ESortPage.Bag_Armor_Designation:
			case ESortPage.Bag_Other_Designation:
				MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(mBagSortPage, GetNowFilterSortData(), true, new System.Action(() =>
				{
					Info_SortFilter_Do();
				}));
			break;
			default:
				MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(mBagSortPage, GetNowFilterSortData(), false, new System.Action(() =>
				{
					Info_SortFilter_Do();
				}));
			break;
		}
		#endregion
	}

	/// <summary>
	/// 獲取目前的篩選資訊
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	TSortFilterDataSave GetNowFilterSortData()
	{
		TSortFilterDataSave lastBag;

		#region Last
		// A new save object is built from the current fields on each call.
		lastBag = new TSortFilterDataSave(true);

		// mCardSort is narrowed to byte for SortKind.
		lastBag.SortKind = (byte)mCardSort;
		lastBag.SortHS = mCardSort_HS;
		lastBag.FilterData = mCardFilter_new;
		#endregion

		return lastBag;
	}

	/// <summary>
	/// 顯示：確認該排序資訊
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void Info_SortFilter_Do()
	{
		// The result is read back by page from UI_FilterSortCommon rather than received as a
		// callback argument.
		TSortFilterDataSave lastBag = UI_FilterSortCommon.GetSortData(mBagSortPage);

		#region Mactch
		// Stored here so the next GetNowFilterSortData call hands the same settings back to the
		// filter UI.
		mCardSort = lastBag.SortKind;
		mCardSort_HS = lastBag.SortHS;
		mCardFilter_new = lastBag.FilterData;

		// Reopens the bag with the same kind and page, using the saved data just read.
		OpenBagChooseFilter_New(
			mBagKind,
			mBagSortPage,
			lastBag
		);
		#endregion
	}

	/// <summary>
	/// 顯示：列表介面-開和關 點選的圖示
	/// TouchObject選到的物件
	/// Swi 選取/取消
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void Info_SortFilter_ChoosePrint(bool Swi, GameObject TouchObject)
	{
		#region Color
		// Unselected icons are drawn at alpha 0.01, not deactivated.
		if (Swi)
		{
			TouchObject.GetComponentInChildren<UISprite>().color = Color.white;
		}
		else
		{
			TouchObject.GetComponentInChildren<UISprite>().color = new Color(1f, 1f, 1f, 0.01f);
		}
		#endregion
	}

	/// <summary>
	/// 篩選：篩選功能
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void Info_SortFilter_Check(GameObject AA)
	{
		#region Stay
		// The sort key is parsed from the name of the selected object in the GridAA under
		// Info_SF_Scratch; for example, an object named "4" gives sort 4.
		mCardSort = (ushort)StringUtil.ToInt(Info_SF_Scratch.GetComponentInChildren<GridAA>().SelectObject.name);

		// Cleared and refilled, so mCardFilter ends up holding exactly the entries of
		// Scratch_FilterKind, in enumeration order.
		mCardFilter.Clear();

		using (var enumerator = Scratch_FilterKind.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ushort index = enumerator.Current;

				mCardFilter.Add(index);
			}
		}

		// Reopens the bag with the older list-based filter, then hides the scratch panel.
		OpenBagChooseFilter(mBagKind, mCardFilter, mCardSort);

		Info_SortFilter_Close(AA);
		#endregion
	}

	/// <summary>
	/// 顯示：列表介面-關閉
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void Info_SortFilter_Close(GameObject AA)
	{
		// Hides only Info_SF_Scratch; the bag list stays as it was reopened.
		GameObjectUtil.SetGobjActive(Info_SF_Scratch, false);
	}
}
