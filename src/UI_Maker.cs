/*
 * Drives a crafting screen with three tabs: weapon, armor and other item. On each tab the player
 * picks a recipe, checks its materials and coin cost, chooses a quantity for other items, and
 * sends a make request to the server. Open_MakerList is the shared refresh path: FilterCard
 * rebuilds the open tab's list from the GData recipe tables, CardSort orders it, and
 * ReSetPanelHeigh rebinds the boxes. Only five boxes exist; each box's name is its index into the
 * open list, and BoxSeatUpdate moves and renames a box by five slots as it leaves the view during
 * a drag. Clicking a box fills the confirm panel, and confirming starts the SendServer coroutine.
 * Value_PlayAni queues the made item for UI_LuckyBag, updates mission progress and refreshes the
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public partial class UI_Maker : UISingleton<UI_Maker>
{
	private const int BoxLengh = 220;

	/// <summary>
	/// Number of box objects that BoxCreat makes; the list shows any number of recipes by recycling
	/// these boxes, so a box's index jumps by this count when it wraps.
	/// </summary>
	private const int BoxCount = 5;

	/// <summary>
	/// Vertical spacing of boxes: the box for list index i sits at local y = -i * 220 inside
	/// mBoxPanelMoveObject.
	/// </summary>
	private const int BoxHeigh = 220;

	/// <summary>
	/// Visible list height. BoxSeatUpdate uses it to tell when a box has left the bottom of the
	/// view, and Box_SetStartAndEndObject uses it to tell whether the list is taller than the view.
	/// </summary>
	private const int PanelHeigh = 750;

	private List<ushort> WEAPON_FILTERALL;

	private List<ushort> ARMOR_FILTERALL;

	private List<ushort> OTHER_FILTERALL;

	private List<ushort> WAO_FILTERALL2;

	/// <summary>
	/// Set to 1 by Value_OpenMaker; OnShow opens the weapon tab only when it is 1.
	/// </summary>
	private byte mTaskNum;

	/// <summary>
	/// FilterCard drops every recipe whose MakerLevel is above this value.
	/// </summary>
	private int PlayerMakerLevel;

	/// <summary>
	/// Per-tab filter selection. FilterCard reads only the first inner list, where codes below 20
	/// are kinds and other codes are levels offset by 50.
	/// </summary>
	private List<List<ushort>> mFilter_Weapon;

	private List<List<ushort>> mFilter_Armor;

	private List<List<ushort>> mFilter_Other;

	/// <summary>
	/// Sort key of the weapon tab as read by CardSort: 1 level, 2 rarity, 4 maximum attack,
	/// anything else highest level first. The matching _HS flag set to true makes the order
	/// descending.
	/// </summary>
	private int mSort_Weapon;

	private bool mSort_Weapon_HS;

	/// <summary>
	/// Armor sort key: 1 level, 2 rarity, 5 maximum defence, anything else highest level first.
	/// </summary>
	private int mSort_Armor;

	private bool mSort_Armor_HS;

	/// <summary>
	/// Other-item sort key: 1 level, 2 rarity, anything else highest level first.
	/// </summary>
	private int mSort_Other;

	private bool mSort_Other_HS;

	/// <summary>
	/// Tab that is open. Every list, sort, filter and send method branches on it, and a value
	/// outside the three handled kinds makes most of them do nothing.
	/// </summary>
	private E_BagKind mBagKind;

	/// <summary>
	/// When true, FilterCard keeps only recipes whose materials for one unit are on hand;
	/// OnClick_CanDoButton toggles it.
	/// </summary>
	private bool Check_SelectCanMake;

	/// <summary>
	/// Recipe lists shown in the three tabs, rebuilt by FilterCard; a box's name is an index into
	/// the list of the open tab.
	/// </summary>
	private List<TMakerData> mWeaponData;

	private List<TMakerData> mArmorData;

	private List<TMakerData> mOtherData;

	private Com_FilterSort mFilterSortControl_Weapon;

	private Com_FilterSort mFilterSortControl_Armor;

	private Com_FilterSort mFilterSortControl_Other;

	/// <summary>
	/// Quantity chosen in the confirm panel. It is reset to 1 on each open and sent to the server
	/// only for other items.
	/// </summary>
	private ushort itemQuantity_Count;

	/// <summary>
	/// Recipe the confirm panel was opened for. OnClick_Box sets it before Info_CheckInfo_Open, and
	/// the Yes button, CheckBagFull, the quantity handlers and Value_PlayAni read it.
	/// </summary>
	private TMakerData ItemQuantity_SelectItem;

	/// <summary>
	/// Set to 1 when the quantity controls are shown. With 1, the plus/minus handlers bound the
	/// count between 1 and the makeable amount; otherwise both bounds stay 0.
	/// </summary>
	private byte mItemQuantity_NowKind;

	private GameObject mCanMakeButton;

	private GameObject mNoMakerObjectTip;

	private GameObject mLoaddingEff;

	private GameObject mPrefab_Object_StartEnd;

	private GameObject mPrefab_BoxObject;

	private GameObject mBoxPanelMoveObject;

	private GameObject mBoxPanelTouch;

	/// <summary>
	/// The boxes made by BoxCreat; OnClick_Head uses membership in this list to find which box a
	/// click came from.
	/// </summary>
	private List<GameObject> mAllBoxObjectSeat;

	public GameObject mFilterSortButton;

	/// <summary>
	/// Parent of the tab buttons. TopPageColorControl recolours each child, and child 0 is the tab
	/// that Do_OpenMaker highlights.
	/// </summary>
	private GameObject mTopPageS;

	private UILabel mItemQuantity_count_Label;

	private GameObject mItemQuantity_count_LabelObj;

	private GameObject mItemQuantity_Add_ButtonObj;

	private GameObject mItemQuantity_Reduce_ButtonObj;

	/// <summary>
	/// Confirm panel; BoxDataMainUpdate fills it the same way as a list box, so it needs the same
	/// named children.
	/// </summary>
	private GameObject Info_CheckInfo;

	private GameObject CheckInfo_MaterialS;

	private GameObject CheckInfo_YesButton;

	private GameObject CheckInfo_NoButton;

	private UILabel mLblMoney;

	public GameObject mInfo_mFilterSortObject_Weapon;

	public GameObject mInfo_mFilterSortObject_Armor;

	public GameObject mInfo_mFilterSortObject_Other;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BoxDataUpdate(GameObject boxObject)
	{
		// The box's name is its index in the open tab's list, kept in step by BoxCreat,
		// ReSetPanelHeigh and BoxSeatUpdate.
		int index = StringUtil.ToInt(boxObject.name);
		List<TMakerData> dataList;
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			dataList = this.mWeaponData;
			break;
		case E_BagKind.EquipmentBag_Def:
			dataList = this.mArmorData;
			break;
		case E_BagKind.OtherItemBag:
			dataList = this.mOtherData;
			break;
		default:
			return;
		}
		// A recycled box can be moved past either end of the list, for example to index 5 when
		// only three recipes exist. Its first child is hidden so the slot looks empty.
		if (index >= dataList.Count || index < 0)
		{
			GameObjectUtil.SetGobjActive(boxObject.transform.GetChild(0).gameObject, false);
			return;
		}
		GameObjectUtil.SetGobjActive(boxObject.transform.GetChild(0).gameObject, true);
		this.BoxDataMainUpdate(boxObject, index);
		this.BoxDataMaterialUpdate(GameObjectUtil.FindChildGameObjectByName(boxObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(39066)), dataList[index].MaterialId, dataList[index].MaterialCount);
		// The named child is shown only when the materials for one unit are missing; coin is not
		// considered here.
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(boxObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15690)), !this.Check_CanMake(dataList[index], 1, true));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BoxDataMainUpdate(GameObject rootObject, int index = -1)
	{
		// -1 is the default and means no recipe; callers pass a list index.
		if (index == -1)
		{
			return;
		}
		TMakerData tmakerData;
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			tmakerData = this.mWeaponData[index];
			GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50298)).GetComponent<UISprite>().spriteName = GFunction.GetWeaponRarityPic(tmakerData.MakerId);
			GTextureSys.SetWeaponHeadTexEX(GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15328)).GetComponent<UITexture>(), tmakerData.MakerId);
			GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15354)).GetComponent<UILabel>().text = GFunction.GetWeaponName(tmakerData.MakerId);
			break;
		case E_BagKind.EquipmentBag_Def:
			tmakerData = this.mArmorData[index];
			GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50298)).GetComponent<UISprite>().spriteName = GFunction.GetArmorRarityPic(tmakerData.MakerId);
			GTextureSys.SetArmorHeadTexEX(GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15328)).GetComponent<UITexture>(), tmakerData.MakerId);
			GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15354)).GetComponent<UILabel>().text = GFunction.GetArmorName(tmakerData.MakerId);
			break;
		case E_BagKind.OtherItemBag:
			tmakerData = this.mOtherData[index];
			GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50298)).GetComponent<UISprite>().spriteName = GFunction.GetItemRarityPic(tmakerData.MakerId);
			GTextureSys.SetItemHeadTexEX(GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15328)).GetComponent<UITexture>(), tmakerData.MakerId);
			GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15354)).GetComponent<UILabel>().text = GFunction.GetItemName(tmakerData.MakerId);
			break;
		default:
			return;
		}
		// The cost label gets one of two looked-up prefixes, and the second is chosen when the
		// player's coin is below the cost of one unit.
		string costPrefix = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5138);
		if (GData.mRoleData.gameCoin < tmakerData.Cost)
		{
			costPrefix = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5158);
		}
		GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50322)).GetComponent<UILabel>().text = costPrefix + tmakerData.Cost.ToString();
	}

	/// <summary>
	/// Fills the material slots under materialRoot, one child per slot, with the material's picture
	/// and the owned/needed count. Slots from the first zero id on are hidden.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BoxDataMaterialUpdate(GameObject materialRoot, ushort[] materialId, ushort[] materialCount)
	{
		bool isEnd = false;
		for (int i = 0; i < materialRoot.transform.childCount; i++)
		{
			GameObject slotObject = materialRoot.transform.GetChild(i).gameObject;
			// Once a zero id or the end of the array is reached, isEnd keeps every later slot
			// hidden. With ids [5, 0, 7], only the first slot is shown.
			if (isEnd || i >= materialId.Length || materialId[i] == 0)
			{
				isEnd = true;
				GameObjectUtil.SetGobjActive(slotObject, false);
				continue;
			}
			GameObjectUtil.SetGobjActive(slotObject, true);
			GTextureSys.SetItemHeadTexEX(GameObjectUtil.FindChildGameObjectByName(slotObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15328)).GetComponent<UITexture>(), materialId[i]);
			ushort ownCount = (ushort)GFunction.SearchItemInBagByItemID(materialId[i]).ItemCount;
			// Same prefixes as the coin cost: the second one marks a shortage.
			string countPrefix = (ownCount < materialCount[i]) ? X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5158) : X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5138);
			GameObjectUtil.FindChildGameObjectByName(slotObject, "CountLabel").GetComponent<UILabel>().text = countPrefix + ownCount + "/" + materialCount[i];
		}
	}

	/// <summary>
	/// Recycles boxes while the list scrolls. vec 1 checks only for boxes above the view, 2 only
	/// for boxes below, and 0 for both. With AA null, it runs over every box.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BoxSeatUpdate(byte vec = 0, GameObject AA = null)
	{
		if (AA == null)
		{
			for (int i = 0; i < this.mAllBoxObjectSeat.Count; i++)
			{
				if (this.mAllBoxObjectSeat[i] != null)
				{
					this.BoxSeatUpdate(vec, this.mAllBoxObjectSeat[i]);
				}
			}
			return;
		}
		int index = StringUtil.ToInt(AA.name);
		float boxY = AA.gameObject.transform.localPosition.y;
		float panelY = this.mBoxPanelMoveObject.gameObject.transform.localPosition.y;
		// Box above the top edge. With the panel at y 200 the limit is -200; box 0 at y 0 gives
		// -110 > -200, so it becomes index 5 at y -1100 and is refilled.
		if ((vec == 0 || vec == 1) && boxY - 110f > panelY * -1f)
		{
			index += BoxCount;
			TransformUtil.SetLocalPositionY(AA.transform, (float)(index * BoxHeigh * -1));
			AA.name = index.ToString();
			this.BoxDataUpdate(AA);
			// The return means one call moves a box by at most one step of five, in one direction.
			return;
		}
		// Box below the bottom edge. With the panel at -110 the limit is 110 - 750 = -640; box 5
		// at -1100 gives -990 < -640, so it goes back to index 0 at y 0.
		if ((vec == 0 || vec == 2) && boxY + 110f < panelY * -1f - (float)PanelHeigh)
		{
			index -= BoxCount;
			TransformUtil.SetLocalPositionY(AA.transform, (float)(index * BoxHeigh * -1));
			AA.name = index.ToString();
			this.BoxDataUpdate(AA);
		}
	}

	/// <summary>
	/// Creates the two marker children under the scroll content on first use, then later finds them
	/// by name and only moves them to the top and bottom of the list.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Box_SetStartAndEndObject(float Start = -1f, float End = -1f)
	{
		GameObject startObject = GameObjectUtil.FindChildGameObjectByName(this.mBoxPanelMoveObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15062));
		GameObject endObject;
		if (startObject != null)
		{
			endObject = GameObjectUtil.FindChildGameObjectByName(this.mBoxPanelMoveObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15076));
		}
		else
		{
			startObject = UnityEngine.Object.Instantiate<GameObject>(this.mPrefab_Object_StartEnd);
			startObject.name = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15062);
			TransformUtil.SetParent(startObject, this.mBoxPanelMoveObject);
			endObject = UnityEngine.Object.Instantiate<GameObject>(this.mPrefab_Object_StartEnd);
			endObject.name = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15076);
			TransformUtil.SetParent(endObject, this.mBoxPanelMoveObject);
		}
		int count;
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			count = this.mWeaponData.Count;
			break;
		case E_BagKind.EquipmentBag_Def:
			count = this.mArmorData.Count;
			break;
		case E_BagKind.OtherItemBag:
			count = this.mOtherData.Count;
			break;
		default:
			count = 0;
			break;
		}
		startObject.transform.localPosition = new Vector3(0f, 110f, 0f);
		// The end marker goes under the last box when the list is taller than the view, and
		// otherwise to -640. Three recipes give 660 - 110 = 550, so -640; five give 990, so -1100.
		if (count * BoxHeigh - 110 > PanelHeigh)
		{
			endObject.transform.localPosition = new Vector3(0f, (float)(count * BoxHeigh * -1), 0f);
		}
		else
		{
			endObject.transform.localPosition = new Vector3(0f, -640f, 0f);
		}
	}

	/// <summary>
	/// Drag handler of each box. An upward drag (positive y) only checks for boxes leaving the top,
	/// and a downward drag only checks for boxes leaving the bottom.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Box_DragEvent_BosSeatUpdate(GameObject AA, Vector2 Vec2)
	{
		if (Vec2.y > 0f)
		{
			this.BoxSeatUpdate(1, null);
		}
		else
		{
			this.BoxSeatUpdate(2, null);
		}
	}

	/// <summary>
	/// Makes BoxCount boxes named 0 to 4 at y 0, -220, ..., -880 under the scroll content, and
	/// hooks drag, box click and head click on each.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BoxCreat()
	{
		this.mAllBoxObjectSeat.Clear();
		for (int i = 0; i < BoxCount; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.mPrefab_BoxObject);
			gameObject.name = i.ToString();
			gameObject.transform.parent = this.mBoxPanelMoveObject.transform;
			gameObject.transform.localPosition = new Vector3(0f, (float)(i * BoxHeigh * -1), 0f);
			gameObject.transform.localScale = Vector3.one;
			// Drag is added with +=, so other listeners on the box are kept, while the click
			// assignments replace any earlier handler.
			UIEventListener.Get(gameObject).onDrag += new UIEventListener.VectorDelegate(this.Box_DragEvent_BosSeatUpdate);
			UIEventListener.Get(gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick_Box);
			UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(13376))).onClick = new UIEventListener.VoidDelegate(this.OnClick_Head);
			this.mAllBoxObjectSeat.Add(gameObject);
		}
	}

	/// <summary>
	/// Puts the scroll panel back to its start (y -110, clip offset 110) and renames and
	/// repositions every box to index 0 to 4, so the list shows from its first entry. It must run
	/// after the list is rebuilt and sorted, because BoxDataUpdate reads the list.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ReSetPanelHeigh()
	{
		this.mBoxPanelMoveObject.transform.localPosition = new Vector3(0f, -110f, 0f);
		this.mBoxPanelMoveObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 110f);
		for (int i = 0; i < this.mAllBoxObjectSeat.Count; i++)
		{
			this.mAllBoxObjectSeat[i].name = i.ToString();
			this.mAllBoxObjectSeat[i].transform.localPosition = new Vector3(0f, (float)(i * BoxHeigh * -1), 0f);
			this.BoxDataUpdate(this.mAllBoxObjectSeat[i]);
		}
	}

	/// <summary>
	/// Rebuilds the open tab's list from its GData table. A recipe is kept only if the player's
	/// maker level reaches it, it matches the kind and level filters, and, when Check_SelectCanMake
	/// is on, its materials for one unit are on hand. Afterwards it updates the empty tip and the
	/// end marker from the new count.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void FilterCard(List<List<ushort>> filterList = null)
	{
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			// Only the weapon branch honours the filterList argument; the armor and other branches
			// always use their stored filters.
			if (filterList == null)
			{
				filterList = this.mFilter_Weapon;
			}
			this.mWeaponData.Clear();
			List<ushort> list = new List<ushort>();
			List<ushort> list2 = new List<ushort>();
			if (filterList.Count > 0)
			{
				for (int i = 0; i < filterList[0].Count; i++)
				{
					// Codes below 20 are kinds; other codes are levels offset by 50, so 53 selects
					// level 3. An empty group matches every recipe.
					int num = (int)filterList[0][i];
					if (num < 20)
					{
						list.Add((ushort)num);
					}
					else
					{
						list2.Add((ushort)(num - 50));
					}
				}
			}
			for (int j = 0; j < GData.mMaker_Weapon.Count; j++)
			{
				if (this.PlayerMakerLevel >= GData.mMaker_Weapon[j].MakerLevel)
				{
					// The weapon kind comes from the weapon's WeaponKind_L. Armor uses armorKind,
					// and other items use their recipe's ItemKind.
					if (list.Count == 0 || list.Contains((ushort)GFunction.GetWeaponData(GData.mMaker_Weapon[j].MakerId).WeaponKind_L))
					{
						if (list2.Count == 0 || list2.Contains((ushort)GData.mMaker_Weapon[j].MakerLevel))
						{
							if (!this.Check_SelectCanMake)
							{
								this.mWeaponData.Add(GData.mMaker_Weapon[j]);
							}
							else if (this.Check_CanMake(GData.mMaker_Weapon[j], 1, true))
							{
								this.mWeaponData.Add(GData.mMaker_Weapon[j]);
							}
						}
					}
				}
			}
			break;
		case E_BagKind.EquipmentBag_Def:
			filterList = this.mFilter_Armor;
			this.mArmorData.Clear();
			list = new List<ushort>();
			list2 = new List<ushort>();
			if (filterList.Count > 0)
			{
				for (int k = 0; k < filterList[0].Count; k++)
				{
					int num = (int)filterList[0][k];
					if (num < 20)
					{
						list.Add((ushort)num);
					}
					else
					{
						list2.Add((ushort)(num - 50));
					}
				}
			}
			for (int l = 0; l < GData.mMaker_Armor.Count; l++)
			{
				if (this.PlayerMakerLevel >= GData.mMaker_Armor[l].MakerLevel)
				{
					if (list.Count == 0 || list.Contains((ushort)((byte)GFunction.GetArmorData(GData.mMaker_Armor[l].MakerId).armorKind)))
					{
						if (list2.Count == 0 || list2.Contains((ushort)GData.mMaker_Armor[l].MakerLevel))
						{
							if (!this.Check_SelectCanMake)
							{
								this.mArmorData.Add(GData.mMaker_Armor[l]);
							}
							else if (this.Check_CanMake(GData.mMaker_Armor[l], 1, true))
							{
								this.mArmorData.Add(GData.mMaker_Armor[l]);
							}
						}
					}
				}
			}
			break;
		case E_BagKind.OtherItemBag:
			filterList = this.mFilter_Other;
			this.mOtherData.Clear();
			list = new List<ushort>();
			list2 = new List<ushort>();
			if (filterList.Count > 0)
			{
				for (int m = 0; m < filterList[0].Count; m++)
				{
					int num = (int)filterList[0][m];
					if (num < 20)
					{
						list.Add((ushort)num);
					}
					else
					{
						list2.Add((ushort)(num - 50));
					}
				}
			}
			for (int n = 0; n < GData.mMaker_Other.Count; n++)
			{
				if (this.PlayerMakerLevel >= GData.mMaker_Other[n].MakerLevel)
				{
					if (list.Count == 0 || list.Contains((ushort)GData.mMaker_Other[n].ItemKind))
					{
						if (list2.Count == 0 || list2.Contains((ushort)GData.mMaker_Other[n].MakerLevel))
						{
							if (!this.Check_SelectCanMake)
							{
								this.mOtherData.Add(GData.mMaker_Other[n]);
							}
							else if (this.Check_CanMake(GData.mMaker_Other[n], 1, true))
							{
								this.mOtherData.Add(GData.mMaker_Other[n]);
							}
						}
					}
				}
			}
			break;
		}
		this.CheckNoObjectShow();
		this.Box_SetStartAndEndObject(-1f, -1f);
	}

	/// <summary>
	/// Sorts the open tab's list by its stored key and direction. The rarity and stat keys are
	/// looked up through GFunction on every comparison. List.Sort is not stable, so recipes with
	/// equal keys may come out in any order.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CardSort()
	{
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			switch (this.mSort_Weapon)
			{
			case 1:
				if (this.mSort_Weapon_HS)
				{
					this.mWeaponData.Sort(delegate(TMakerData x, TMakerData y)
					{
						// Negating CompareTo gives descending order, so level 5 comes before level
						// 3.
						return -x.MakerLevel.CompareTo(y.MakerLevel);
					});
				}
				else
				{
					this.mWeaponData.Sort(delegate(TMakerData x, TMakerData y)
					{
						return x.MakerLevel.CompareTo(y.MakerLevel);
					});
				}
				break;
			case 2:
				if (this.mSort_Weapon_HS)
				{
					this.mWeaponData.Sort(delegate(TMakerData x, TMakerData y)
					{
						TWeapon weaponData = GFunction.GetWeaponData(x.MakerId);
						return -weaponData.rareVal.CompareTo(GFunction.GetWeaponData(y.MakerId).rareVal);
					});
				}
				else
				{
					this.mWeaponData.Sort(delegate(TMakerData x, TMakerData y)
					{
						TWeapon weaponData = GFunction.GetWeaponData(x.MakerId);
						return weaponData.rareVal.CompareTo(GFunction.GetWeaponData(y.MakerId).rareVal);
					});
				}
				break;
			case 4:
				if (this.mSort_Weapon_HS)
				{
					this.mWeaponData.Sort(delegate(TMakerData x, TMakerData y)
					{
						TWeapon weaponData = GFunction.GetWeaponData(x.MakerId);
						return -weaponData.maxAtk.CompareTo(GFunction.GetWeaponData(y.MakerId).maxAtk);
					});
				}
				else
				{
					this.mWeaponData.Sort(delegate(TMakerData x, TMakerData y)
					{
						TWeapon weaponData = GFunction.GetWeaponData(x.MakerId);
						return weaponData.maxAtk.CompareTo(GFunction.GetWeaponData(y.MakerId).maxAtk);
					});
				}
				break;
			// Any other key, including 0, falls back to highest level first.
			default:
				this.mWeaponData.Sort(delegate(TMakerData x, TMakerData y)
				{
					return -x.MakerLevel.CompareTo(y.MakerLevel);
				});
				break;
			}
			break;
		case E_BagKind.EquipmentBag_Def:
			switch (this.mSort_Armor)
			{
			case 1:
				if (this.mSort_Armor_HS)
				{
					this.mArmorData.Sort(delegate(TMakerData x, TMakerData y)
					{
						return -x.MakerLevel.CompareTo(y.MakerLevel);
					});
				}
				else
				{
					this.mArmorData.Sort(delegate(TMakerData x, TMakerData y)
					{
						return x.MakerLevel.CompareTo(y.MakerLevel);
					});
				}
				break;
			case 2:
				if (this.mSort_Armor_HS)
				{
					this.mArmorData.Sort(delegate(TMakerData x, TMakerData y)
					{
						TArmor armorData = GFunction.GetArmorData(x.MakerId);
						return -armorData.rareVal.CompareTo(GFunction.GetArmorData(y.MakerId).rareVal);
					});
				}
				else
				{
					this.mArmorData.Sort(delegate(TMakerData x, TMakerData y)
					{
						TArmor armorData = GFunction.GetArmorData(x.MakerId);
						return armorData.rareVal.CompareTo(GFunction.GetArmorData(y.MakerId).rareVal);
					});
				}
				break;
			case 5:
				if (this.mSort_Armor_HS)
				{
					this.mArmorData.Sort(delegate(TMakerData x, TMakerData y)
					{
						TArmor armorData = GFunction.GetArmorData(x.MakerId);
						return -armorData.maxDef.CompareTo(GFunction.GetArmorData(y.MakerId).maxDef);
					});
				}
				else
				{
					this.mArmorData.Sort(delegate(TMakerData x, TMakerData y)
					{
						TArmor armorData = GFunction.GetArmorData(x.MakerId);
						return armorData.maxDef.CompareTo(GFunction.GetArmorData(y.MakerId).maxDef);
					});
				}
				break;
			default:
				this.mArmorData.Sort(delegate(TMakerData x, TMakerData y)
				{
					return -x.MakerLevel.CompareTo(y.MakerLevel);
				});
				break;
			}
			break;
		case E_BagKind.OtherItemBag:
			switch (this.mSort_Other)
			{
			case 1:
				if (this.mSort_Other_HS)
				{
					this.mOtherData.Sort(delegate(TMakerData x, TMakerData y)
					{
						return -x.MakerLevel.CompareTo(y.MakerLevel);
					});
				}
				else
				{
					this.mOtherData.Sort(delegate(TMakerData x, TMakerData y)
					{
						return x.MakerLevel.CompareTo(y.MakerLevel);
					});
				}
				break;
			case 2:
				if (this.mSort_Other_HS)
				{
					this.mOtherData.Sort(delegate(TMakerData x, TMakerData y)
					{
						return -GFunction.GetItemRarity(x.MakerId).CompareTo(GFunction.GetItemRarity(y.MakerId));
					});
				}
				else
				{
					this.mOtherData.Sort(delegate(TMakerData x, TMakerData y)
					{
						return GFunction.GetItemRarity(x.MakerId).CompareTo(GFunction.GetItemRarity(y.MakerId));
					});
				}
				break;
			default:
				this.mOtherData.Sort(delegate(TMakerData x, TMakerData y)
				{
					return -x.MakerLevel.CompareTo(y.MakerLevel);
				});
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Checks materials for a single unit, stopping at the first zero id. itemCount only scales the
	/// coin check, which runs only when skipPriceChk is false. A count below 1 always fails.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool Check_CanMake(TMakerData data, int itemCount = 1, bool skipPriceChk = true)
	{
		if (itemCount < 1)
		{
			return false;
		}
		for (int i = 0; i < data.MaterialId.Length; i++)
		{
			if (data.MaterialId[i] == 0)
			{
				break;
			}
			TItemData itemData = GFunction.SearchItemInBagByItemID(data.MaterialId[i]);
			// For example, a recipe that needs 3 of a material fails when only 2 are owned.
			if ((ushort)itemData.ItemCount < data.MaterialCount[i])
			{
				return false;
			}
		}
		if (skipPriceChk)
		{
			return true;
		}
		return GFunction.IsCoinEnough((uint)(data.Cost * itemCount), null, null, EProductType.All, string.Empty);
	}

	/// <summary>
	/// Asks the bag of the open tab whether the made item fits. For other items, the selected
	/// recipe and the chosen quantity are passed, so the count is taken into account. Any other
	/// kind gives false.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool CheckBagFull()
	{
		if (this.mBagKind == E_BagKind.EquipmentBag_Atk)
		{
			return GFunction.ChkBagFullEX(EBagType.Weapon, 0, 1);
		}
		if (this.mBagKind == E_BagKind.EquipmentBag_Def)
		{
			return GFunction.ChkBagFullEX(EBagType.Armor, 0, 1);
		}
		return this.mBagKind == E_BagKind.OtherItemBag && GFunction.ChkBagFullEX(EBagType.Other, this.ItemQuantity_SelectItem.MakerId, (int)this.itemQuantity_Count);
	}

	/// <summary>
	/// Returns how many units the owned materials cover: the smallest owned/needed ratio over the
	/// material slots, using integer division. Owning 7 of a material that needs 3 and 10 of one
	/// that needs 2 gives min(2, 5) = 2; a recipe with no materials gives 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private int Check_CanMakeMinCount(TMakerData data)
	{
		int result = 0;
		bool first = true;
		for (int i = 0; i < data.MaterialId.Length; i++)
		{
			if (data.MaterialId[i] == 0)
			{
				break;
			}
			TItemData itemData = GFunction.SearchItemInBagByItemID(data.MaterialId[i]);
			int count = (ushort)itemData.ItemCount / data.MaterialCount[i];
			if (first || count < result)
			{
				result = count;
				first = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Opens a filter/sort view for the current tab: the shared UI for weapons and the tab's own
	/// control for armor and other items. No close callback is passed.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void FilterSort_Open()
	{
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(ESortPage.Bag_Weapon_Maker, UI_FilterSortCommon.GetSortData(ESortPage.Bag_Weapon_Maker, default(TSortFilterDataSave)), false, null);
			break;
		case E_BagKind.EquipmentBag_Def:
			this.mFilterSortControl_Armor.OpenFilterSort_Info(this.mFilter_Armor, this.mSort_Armor, null, null);
			break;
		case E_BagKind.OtherItemBag:
			this.mFilterSortControl_Other.OpenFilterSort_Info(this.mFilter_Other, this.mSort_Other, null, null);
			break;
		}
	}

	/// <summary>
	/// Shows or hides the quantity label and buttons. Showing also turns on bounded counting and
	/// displays the current count.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Open_Info_ItemQuantity(bool isShow)
	{
		if (isShow)
		{
			this.mItemQuantity_NowKind = 1;
			this.mItemQuantity_count_Label.text = this.itemQuantity_Count.ToString();
		}
		GameObjectUtil.SetGobjActive(this.mItemQuantity_count_LabelObj, isShow);
		GameObjectUtil.SetGobjActive(this.mItemQuantity_Add_ButtonObj, isShow);
		GameObjectUtil.SetGobjActive(this.mItemQuantity_Reduce_ButtonObj, isShow);
	}

	/// <summary>
	/// Long-press handler that steps the quantity by doCount and clamps it at the bounds instead of
	/// wrapping. Steps of 50 or more are ignored.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LongOnClick_ItemQuantity_Add_Reduce(GameObject AA, int doCount)
	{
		if (doCount >= 50)
		{
			return;
		}
		ushort minCount = 0;
		ushort maxCount = 0;
		if (this.mItemQuantity_NowKind == 1)
		{
			minCount = 1;
			maxCount = (ushort)this.Check_CanMakeMinCount(this.ItemQuantity_SelectItem);
			TItemData itemData = GFunction.SearchItemInBagByItemID(this.ItemQuantity_SelectItem.MakerId);
			// The maximum is also capped so that owned plus made stays at 999. Owning 995 with
			// materials for 10 gives a maximum of 4.
			if (999 - (ushort)itemData.ItemCount < maxCount)
			{
				maxCount = (ushort)(999 - (ushort)itemData.ItemCount);
			}
		}
		// The button's name tells add from reduce: the looked-up name means add, and any other
		// name means reduce.
		if (AA.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15366))
		{
			if (this.itemQuantity_Count + doCount < maxCount)
			{
				this.itemQuantity_Count += (byte)doCount;
			}
			else
			{
				this.itemQuantity_Count = maxCount;
			}
		}
		else if (this.itemQuantity_Count - doCount > minCount)
		{
			this.itemQuantity_Count -= (byte)doCount;
		}
		else
		{
			this.itemQuantity_Count = minCount;
		}
		this.mItemQuantity_count_Label.text = this.itemQuantity_Count.ToString();
	}

	/// <summary>
	/// Single-click handler that steps the quantity by one and wraps at the ends: with bounds 1 to
	/// 5, Add at 5 goes to 1 and Reduce at 1 goes to 5. It also refreshes the total cost label.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClick_ItemQuantity_Add_Reduce(GameObject AA)
	{
		ushort minCount = 0;
		ushort maxCount = 0;
		if (this.mItemQuantity_NowKind == 1)
		{
			minCount = 1;
			maxCount = (ushort)this.Check_CanMakeMinCount(this.ItemQuantity_SelectItem);
		}
		if (AA.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15366))
		{
			if (this.itemQuantity_Count + 1 <= maxCount)
			{
				this.itemQuantity_Count += 1;
			}
			else
			{
				this.itemQuantity_Count = minCount;
			}
		}
		else if (this.itemQuantity_Count - 1 >= minCount)
		{
			this.itemQuantity_Count -= 1;
		}
		else
		{
			this.itemQuantity_Count = maxCount;
		}
		this.mItemQuantity_count_Label.text = this.itemQuantity_Count.ToString();
		string costPrefix = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5138);
		// Total cost is the unit cost times the quantity, for example 120 × 3 = 360. It is
		// compared with the player's coin to pick the label prefix.
		int totalCost = (int)this.ItemQuantity_SelectItem.Cost * (int)this.itemQuantity_Count;
		if ((long)GData.mRoleData.gameCoin < (long)totalCost)
		{
			costPrefix = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5158);
		}
		this.mLblMoney.text = costPrefix + totalCost.ToString();
	}

	/// <summary>
	/// Fills and shows the confirm panel for a list index: stat text, materials, the main box info
	/// and cost. It enables the quantity controls and the Yes button only if one unit can be made.
	/// Callers set ItemQuantity_SelectItem to the same recipe first.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Info_CheckInfo_Open(int index)
	{
		string empty = string.Empty;
		// Every open starts from a quantity of 1, so an earlier choice is not carried over.
		this.itemQuantity_Count = 1;
		TMakerData data = new TMakerData(true);
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			data = this.mWeaponData[index];
			// Weapon stat text is a common string, minimum attack, a looked-up separator and
			// maximum attack. Armor shows maximum defence, and other items show no stat text.
			empty = string.Concat(new object[]
			{
				GFunction.GetCommStr(20011),
				GFunction.GetWeaponData(data.MakerId).minAtk,
				X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8862),
				GFunction.GetWeaponData(data.MakerId).maxAtk
			});
			break;
		case E_BagKind.EquipmentBag_Def:
			data = this.mArmorData[index];
			empty = GFunction.GetCommStr(20012) + GFunction.GetArmorData(data.MakerId).maxDef;
			break;
		case E_BagKind.OtherItemBag:
			data = this.mOtherData[index];
			break;
		}
		GameObjectUtil.FindChildGameObjectByName(this.Info_CheckInfo, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50348)).GetComponent<UILabel>().text = empty;
		GameObjectUtil.SetGobjActive(this.Info_CheckInfo, true);
		this.BoxDataMaterialUpdate(this.CheckInfo_MaterialS, data.MaterialId, data.MaterialCount);
		this.BoxDataMainUpdate(this.Info_CheckInfo, index);
		// Only materials are checked here; coin is checked when Yes is pressed.
		if (!this.Check_CanMake(data, (int)this.itemQuantity_Count, true))
		{
			this.Open_Info_ItemQuantity(false);
			GFunction.UI_SetButtonMask(this.CheckInfo_YesButton, false);
			return;
		}
		// The quantity controls appear only for other items; weapons and armor are made one at a
		// time.
		this.Open_Info_ItemQuantity(this.mBagKind == E_BagKind.OtherItemBag);
		GFunction.UI_SetButtonMask(this.CheckInfo_YesButton, true);
	}

	/// <summary>
	/// Runs the full check, this time including coin for the chosen quantity, then the bag check. A
	/// full bag shows message 81001, whose confirm action opens the backpack page; otherwise the
	/// request coroutine starts.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClick_CheckInfo_Yes(GameObject AA)
	{
		if (!this.Check_CanMake(this.ItemQuantity_SelectItem, (int)this.itemQuantity_Count, false))
		{
			return;
		}
		if (this.CheckBagFull())
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(81001, delegate(int[] args)
			{
				MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.WCS_BackPackPage, delegate
				{
					MonoSingleton<UI_Bag2>.Inst.Value_Sell_WAO();
				}, delegate
				{
					UISingleton<UI_Bag2>.CloseAndDestroy();
				}, string.Empty, true, 1);
			}, null, true, new int[0]);
			return;
		}
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			// Weapons and armor always send a quantity of 1.
			CoroutineManager.StartCoroutineEx(this.SendServer(this.ItemQuantity_SelectItem.MakerId, 1), false);
			break;
		case E_BagKind.EquipmentBag_Def:
			CoroutineManager.StartCoroutineEx(this.SendServer(this.ItemQuantity_SelectItem.MakerId, 1), false);
			break;
		case E_BagKind.OtherItemBag:
			CoroutineManager.StartCoroutineEx(this.SendServer(this.ItemQuantity_SelectItem.MakerId, this.itemQuantity_Count), false);
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClick_CheckInfo_No(GameObject AA)
	{
		GameObjectUtil.SetGobjActive(this.Info_CheckInfo, false);
	}

	/// <summary>
	/// Shows the empty-list tip when the open tab's list has no entries.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CheckNoObjectShow()
	{
		List<TMakerData> list = new List<TMakerData>();
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			list = this.mWeaponData;
			break;
		case E_BagKind.EquipmentBag_Def:
			list = this.mArmorData;
			break;
		case E_BagKind.OtherItemBag:
			list = this.mOtherData;
			break;
		}
		GameObjectUtil.SetGobjActive(this.mNoMakerObjectTip, list.Count <= 0);
	}

	/// <summary>
	/// Builds a two-group filter; FilterCard reads only the first group.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private List<List<ushort>> MakeOneFilter(List<ushort> filterData, List<ushort> starFilterData)
	{
		return new List<List<ushort>>
		{
			filterData,
			starFilterData
		};
	}

	/// <summary>
	/// Shared refresh: filter, then sort, then rebind the boxes. Each step works on the result of
	/// the one before.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Open_MakerList(E_BagKind kind)
	{
		this.mBagKind = kind;
		this.FilterCard(null);
		this.CardSort();
		this.ReSetPanelHeigh();
	}

	/// <summary>
	/// Linear search of the GData table for the given kind. An unknown id or kind returns new
	/// TMakerData(true).
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private TMakerData FindMakerById(ushort Id, E_BagKind kind)
	{
		switch (kind)
		{
		case E_BagKind.EquipmentBag_Atk:
			for (int i = 0; i < GData.mMaker_Weapon.Count; i++)
			{
				if (Id == GData.mMaker_Weapon[i].MakerId)
				{
					return GData.mMaker_Weapon[i];
				}
			}
			break;
		case E_BagKind.EquipmentBag_Def:
			for (int j = 0; j < GData.mMaker_Armor.Count; j++)
			{
				if (Id == GData.mMaker_Armor[j].MakerId)
				{
					return GData.mMaker_Armor[j];
				}
			}
			break;
		case E_BagKind.OtherItemBag:
			for (int k = 0; k < GData.mMaker_Other.Count; k++)
			{
				if (Id == GData.mMaker_Other[k].MakerId)
				{
					return GData.mMaker_Other[k];
				}
			}
			break;
		}
		return new TMakerData(true);
	}

	/// <summary>
	/// Opens the weapon tab and highlights the first tab button.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Do_OpenMaker()
	{
		this.Open_MakerList(E_BagKind.EquipmentBag_Atk);
		this.TopPageColorControl(this.mTopPageS.transform.GetChild(0).gameObject);
	}

	/// <summary>
	/// Plays sound 401 and a 0.5-second progress animation (label 0 to 100, fill 0 to 1), waits for
	/// it, then sends the make request. The packet holds a byte selecting the tab (2, 3 or 4), the
	/// recipe id, the quantity and the number of materials, then the bag order, bag index and id of
	/// each material. The socket is then told to wait for the reply.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private IEnumerator SendServer(ushort Id, ushort itemCount = 1)
	{
		MonoSingleton<AudioSys>.Inst.PlaySound(401);
		GameObjectUtil.SetGobjActive(this.mLoaddingEff, true);
		DOTweentUtil.LabelNumRun(GameObjectUtil.FindChildGameObjectByName(this.mLoaddingEff, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(39218)).GetComponent<UILabel>(), 0f, 100f, 0.5f, null, 0f, Ease.Linear, string.Empty, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8134));
		DOTweentUtil.UISpireFillRun(GameObjectUtil.FindChildGameObjectByName(this.mLoaddingEff, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(39194)).GetComponent<UISprite>(), 0f, 1f, 0.5f, null, 0f, Ease.Linear);
		yield return new WaitForSeconds(0.5f);
		GameObjectUtil.SetGobjActive(this.mLoaddingEff, false);
		MonoSingleton<AudioSys>.Inst.StopAllSoundByID(401);
		PacketData packet;
		TMakerData data;
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			packet = new PacketData();
			packet.Push<byte>(2, false);
			packet.Push<ushort>(Id, false);
			packet.Push<ushort>(1, false);
			data = this.FindMakerById(Id, E_BagKind.EquipmentBag_Atk);
			break;
		case E_BagKind.EquipmentBag_Def:
			packet = new PacketData();
			packet.Push<byte>(3, false);
			packet.Push<ushort>(Id, false);
			packet.Push<ushort>(1, false);
			data = this.FindMakerById(Id, E_BagKind.EquipmentBag_Def);
			break;
		case E_BagKind.OtherItemBag:
			// An other-item request with quantity 0 ends without sending anything.
			if (itemCount <= 0)
			{
				yield break;
			}
			packet = new PacketData();
			packet.Push<byte>(4, false);
			packet.Push<ushort>(Id, false);
			packet.Push<ushort>(itemCount, false);
			data = this.FindMakerById(Id, E_BagKind.OtherItemBag);
			break;
		default:
			yield break;
		}
		// Materials are counted up to the first zero id, so the count byte matches the number of
		// entries pushed below.
		int materialKinds = 0;
		for (int i = 0; i < data.MaterialId.Length; i++)
		{
			if (data.MaterialId[i] == 0)
			{
				break;
			}
			materialKinds++;
		}
		packet.Push<byte>((byte)materialKinds, false);
		for (int j = 0; j < data.MaterialId.Length; j++)
		{
			if (data.MaterialId[j] == 0)
			{
				break;
			}
			TItemData material = GFunction.SearchItemInBagByItemID(data.MaterialId[j]);
			// Each material is located through its bag entry's Index, which GFunction splits into
			// bag order and position.
			packet.Push<byte>(GFunction.GetCardBagOrder((int)material.Index), false);
			packet.Push<byte>(GFunction.GetCardBagIndex((int)material.Index), false);
			packet.Push<ushort>(data.MaterialId[j], false);
		}
		packet.SendMsg(5, 32, false);
		GData.mSODSocket.StartWaitServer(5, 32);
	}

	/// <summary>
	/// Entry point: flags the open so that OnShow opens the weapon tab, sets the maker level, then
	/// shows the UI.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_OpenMaker()
	{
		this.mTaskNum = 1;
		// The maker stands in the laboratory: its level (2/17) is the player's maker level.
		this.PlayerMakerLevel = GData.LaboratoryLevel;
		this.Show(true);
	}

	/// <summary>
	/// Queues the made item for UI_LuckyBag with kind, rarity and id, plus the count for other
	/// items. It updates the matching mission condition, shows the lucky bag, then refreshes the
	/// list.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_PlayAni()
	{
		UI_LuckyBag.ResetData();
		TCommItemData itemInfo = new TCommItemData(true);
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			itemInfo.itemKind = 14;
			itemInfo.itemRarity = GFunction.GetWeaponData(this.ItemQuantity_SelectItem.MakerId).rareVal;
			itemInfo.itemPraAy[0] = this.ItemQuantity_SelectItem.MakerId;
			UI_LuckyBag.AddData(itemInfo);
			// Weapons and armor count as one made item; other items count the chosen quantity.
			GMissionMgr.UpdateMissionCond(EMissionCond.MakeWpID, (uint)this.ItemQuantity_SelectItem.MakerId, 1u);
			break;
		case E_BagKind.EquipmentBag_Def:
			itemInfo.itemKind = 15;
			itemInfo.itemRarity = GFunction.GetArmorData(this.ItemQuantity_SelectItem.MakerId).rareVal;
			itemInfo.itemPraAy[0] = this.ItemQuantity_SelectItem.MakerId;
			UI_LuckyBag.AddData(itemInfo);
			GMissionMgr.UpdateMissionCond(EMissionCond.MakeArID, (uint)this.ItemQuantity_SelectItem.MakerId, 1u);
			break;
		case E_BagKind.OtherItemBag:
			itemInfo.itemKind = 6;
			itemInfo.itemRarity = GFunction.GetItemRarity(this.ItemQuantity_SelectItem.MakerId);
			itemInfo.itemPraAy[0] = this.ItemQuantity_SelectItem.MakerId;
			itemInfo.itemPraAy[1] = this.itemQuantity_Count;
			UI_LuckyBag.AddData(itemInfo);
			GMissionMgr.UpdateMissionCond(EMissionCond.MakeItemID, (uint)this.ItemQuantity_SelectItem.MakerId, (uint)this.itemQuantity_Count);
			break;
		}
		MonoSingleton<UI_LuckyBag>.Inst.Show(true);
		this.Value_Reset();
	}

	/// <summary>
	/// Rebuilds the current tab, so material counts and can-make marks follow the bag as it now is,
	/// then hides the confirm panel.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Value_Reset()
	{
		this.Open_MakerList(this.mBagKind);
		GameObjectUtil.SetGobjActive(this.Info_CheckInfo, false);
	}

	/// <summary>
	/// Toggles the can-make-only filter, shows the button's named child as its mark, and rebuilds
	/// the list.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClick_CanDoButton(GameObject AA)
	{
		this.Check_SelectCanMake = !this.Check_SelectCanMake;
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(AA.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3892)), this.Check_SelectCanMake);
		this.Open_MakerList(this.mBagKind);
	}

	/// <summary>
	/// Opens the confirm panel for the clicked box; names outside the list are ignored. For weapons
	/// and armor, a full bag shows message 81001 instead. Other items are checked against the bag
	/// only when Yes is pressed.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClick_Box(GameObject AA)
	{
		int index = StringUtil.ToInt(AA.name);
		if (index < 0)
		{
			return;
		}
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			if (index >= this.mWeaponData.Count)
			{
				return;
			}
			if (GData.PlayerWeaponBag.Count >= GData.PlayerWeaponBagCountMax)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(81001, delegate(int[] args)
				{
					MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.WCS_BackPackPage, delegate
					{
						MonoSingleton<UI_Bag2>.Inst.Value_Sell_WAO();
					}, delegate
					{
						UISingleton<UI_Bag2>.CloseAndDestroy();
					}, string.Empty, true, 1);
				}, null, true, new int[0]);
				return;
			}
			this.ItemQuantity_SelectItem = this.mWeaponData[StringUtil.ToInt(AA.name)];
			this.Info_CheckInfo_Open(StringUtil.ToInt(AA.name));
			break;
		case E_BagKind.EquipmentBag_Def:
			if (index >= this.mArmorData.Count)
			{
				return;
			}
			if (GData.PlayerEquipmentBag.Count >= GData.PlayerEquipmentBagCountMax)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(81001, delegate(int[] args)
				{
					MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.WCS_BackPackPage, delegate
					{
						MonoSingleton<UI_Bag2>.Inst.Value_Sell_WAO();
					}, delegate
					{
						UISingleton<UI_Bag2>.CloseAndDestroy();
					}, string.Empty, true, 1);
				}, null, true, new int[0]);
				return;
			}
			this.ItemQuantity_SelectItem = this.mArmorData[StringUtil.ToInt(AA.name)];
			this.Info_CheckInfo_Open(StringUtil.ToInt(AA.name));
			break;
		case E_BagKind.OtherItemBag:
			if (index >= this.mOtherData.Count)
			{
				return;
			}
			this.ItemQuantity_SelectItem = this.mOtherData[StringUtil.ToInt(AA.name)];
			this.Info_CheckInfo_Open(StringUtil.ToInt(AA.name));
			break;
		}
	}

	/// <summary>
	/// Head click: walks up from the head's parent to the first of the five boxes and takes that
	/// box's index, then opens the detail view of that recipe's product. The walk stops below the
	/// scene root, so an object with no parent is never tested.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClick_Head(GameObject AA)
	{
		int index = -1;
		GameObject gameObject = AA.transform.parent.gameObject;
		while (gameObject.transform.parent != null)
		{
			if (this.mAllBoxObjectSeat.Contains(gameObject))
			{
				index = StringUtil.ToInt(gameObject.name);
				break;
			}
			gameObject = gameObject.transform.parent.gameObject;
		}
		if (index == -1)
		{
			return;
		}
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_ID(EItemHintKind.Weapon, this.mWeaponData[index].MakerId, null);
			break;
		case E_BagKind.EquipmentBag_Def:
			MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_ID(EItemHintKind.Armor, this.mArmorData[index].MakerId, null);
			break;
		case E_BagKind.OtherItemBag:
			MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_ID(EItemHintKind.Item, this.mOtherData[index].MakerId, null);
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LongOnClick_Box(GameObject AA)
	{
	}

	/// <summary>
	/// Switching to the tab that is already open does nothing, so its scroll position is kept.
	/// </summary>
	/// <summary>
	/// Marks AA as the chosen tab of mTopPageS and the other tabs as not chosen.
	/// </summary>
	private void TopPageColorControl(GameObject AA)
	{
		// Tabs are compared by reference; if AA is not among the children, every tab gets the
		// unselected picture.
		for (int i = 0; i < this.mTopPageS.transform.childCount; i++)
		{
			GameObject tabObject = this.mTopPageS.transform.GetChild(i).gameObject;
			tabObject.GetComponent<UISprite>().spriteName = (tabObject == AA) ? GConst.TAB_SELECTED_PIC : GConst.TAB_UNSELECT_PIC;
		}
	}

	/// <summary>
	/// Each of the three looked-up names maps to one tab, and any other name does nothing. Tab
	/// colours change only when the tab actually changes.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClick_TopPage(GameObject AA)
	{
		string pageName = AA.name;
		if (pageName == null)
		{
			return;
		}
		if (pageName == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(39326))
		{
			if (this.mBagKind != E_BagKind.EquipmentBag_Atk)
			{
				this.Open_MakerList(E_BagKind.EquipmentBag_Atk);
				this.TopPageColorControl(AA);
			}
		}
		else if (pageName == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(39332))
		{
			if (this.mBagKind != E_BagKind.EquipmentBag_Def)
			{
				this.Open_MakerList(E_BagKind.EquipmentBag_Def);
				this.TopPageColorControl(AA);
			}
		}
		else if (pageName == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(39338))
		{
			if (this.mBagKind != E_BagKind.OtherItemBag)
			{
				this.Open_MakerList(E_BagKind.OtherItemBag);
				this.TopPageColorControl(AA);
			}
		}
	}

	/// <summary>
	/// Opens the shared filter/sort UI with the tab's saved settings. Its callback reads the saved
	/// settings again, stores the filter, sort key and direction, and rebuilds that tab.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClick_FilterSortOpen(GameObject AA)
	{
		switch (this.mBagKind)
		{
		case E_BagKind.EquipmentBag_Atk:
			MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(ESortPage.Bag_Weapon_Maker, UI_FilterSortCommon.GetSortData(ESortPage.Bag_Weapon_Maker, default(TSortFilterDataSave)), false, delegate
			{
				TSortFilterDataSave sortData = UI_FilterSortCommon.GetSortData(ESortPage.Bag_Weapon_Maker, default(TSortFilterDataSave));
				this.mFilter_Weapon = sortData.FilterData;
				this.mSort_Weapon = sortData.SortKind;
				this.mSort_Weapon_HS = sortData.SortHS;
				this.Open_MakerList(E_BagKind.EquipmentBag_Atk);
			});
			break;
		case E_BagKind.EquipmentBag_Def:
			MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(ESortPage.Bag_Armor_Maker, UI_FilterSortCommon.GetSortData(ESortPage.Bag_Armor_Maker, default(TSortFilterDataSave)), false, delegate
			{
				TSortFilterDataSave sortData = UI_FilterSortCommon.GetSortData(ESortPage.Bag_Armor_Maker, default(TSortFilterDataSave));
				this.mFilter_Armor = sortData.FilterData;
				this.mSort_Armor = sortData.SortKind;
				this.mSort_Armor_HS = sortData.SortHS;
				this.Open_MakerList(E_BagKind.EquipmentBag_Def);
			});
			break;
		case E_BagKind.OtherItemBag:
			MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(ESortPage.Bag_Other_Maker, UI_FilterSortCommon.GetSortData(ESortPage.Bag_Other_Maker, default(TSortFilterDataSave)), false, delegate
			{
				TSortFilterDataSave sortData = UI_FilterSortCommon.GetSortData(ESortPage.Bag_Other_Maker, default(TSortFilterDataSave));
				this.mFilter_Other = sortData.FilterData;
				this.mSort_Other = sortData.SortKind;
				this.mSort_Other_HS = sortData.SortHS;
				this.Open_MakerList(E_BagKind.OtherItemBag);
			});
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BtnHelpClick()
	{
		MonoSingleton<UI_Help>.Inst.OpenAvgHelp(10, 1001);
	}

	/// <summary>
	/// On show, builds the boxes, opens the weapon tab when the screen was started through
	/// Value_OpenMaker, and reports teaching step 216. Hiding does nothing here.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnShow(bool isShow)
	{
		if (!isShow)
		{
			return;
		}
		// BoxCreat must run before Do_OpenMaker, because ReSetPanelHeigh fills the boxes it makes.
		this.BoxCreat();
		if (this.mTaskNum == 1)
		{
			this.Do_OpenMaker();
		}
		UI_NoviceTeaching.CheckFirstTimeTeachCompletion(216, new object[0]);
	}
}
