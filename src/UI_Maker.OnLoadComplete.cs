/*
 * Prepares this screen once it has loaded. It creates the empty data and filter lists, looks up
 * each child object by name, and binds click and long-press handlers to the buttons. Objects
 * inside the confirm panel are searched for under Info_CheckInfo, so that panel must be found
 * before them. The panel and the loading effect are switched off only after every lookup has run.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Maker : UISingleton<UI_Maker>
{
	/// <summary>
	/// Finds the screen's parts and binds their buttons; the lists start empty and unfiltered.
	/// </summary>
	protected override void OnLoadComplete()
	{
		// Each list is replaced with a new empty one, so nothing held from an earlier load carries
		// over.
		this.mAllBoxObjectSeat = new List<GameObject>();
		this.mWeaponData = new List<TMakerData>();
		this.mArmorData = new List<TMakerData>();
		this.mOtherData = new List<TMakerData>();
		this.mFilter_Weapon = new List<List<ushort>>();
		this.mFilter_Armor = new List<List<ushort>>();
		this.mFilter_Other = new List<List<ushort>>();

		this.mPrefab_Object_StartEnd = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Prefab_Object_StartEnd");
		this.mPrefab_BoxObject = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Prefab_BoxObject");
		this.mBoxPanelMoveObject = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BoxPanelMoveObject");
		this.mNoMakerObjectTip = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "NoMakerObjectTip");
		this.mLoaddingEff = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "LoaddingEff");
		this.mLblMoney = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, "LblMoney");
		this.mCanMakeButton = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "CanMakeButton");
		// Assigning onClick with = replaces any handler already on the listener rather than adding
		// another.
		UIEventListener.Get(this.mCanMakeButton).onClick = new UIEventListener.VoidDelegate(this.OnClick_CanDoButton);
		this.mFilterSortButton = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "FilterSortButton");
		UIEventListener.Get(this.mFilterSortButton).onClick = new UIEventListener.VoidDelegate(this.OnClick_FilterSortOpen);
		// The tabs go weapon, armour, other, under the names OnClick_TopPage reads.
		this.mTopPageS = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "TopPageS");
		foreach (int tab in new int[] { 39326, 39332, 39338 })
		{
			// All three tabs share OnClick_TopPage, so that handler must work out from the
			// GameObject it receives which tab was clicked.
			UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(this.mTopPageS, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(tab))).onClick = new UIEventListener.VoidDelegate(this.OnClick_TopPage);
		}

		this.Info_CheckInfo = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Info_CheckInfo");
		// MaterialS and the buttons below are searched for only under Info_CheckInfo, so a
		// same-named object elsewhere on the screen is not picked up.
		this.CheckInfo_MaterialS = GameObjectUtil.FindChildGameObjectByName(this.Info_CheckInfo, "MaterialS");
		this.CheckInfo_YesButton = GameObjectUtil.FindChildGameObjectByName(this.Info_CheckInfo, "YesButton");
		UIEventListener.Get(this.CheckInfo_YesButton).onClick = new UIEventListener.VoidDelegate(this.OnClick_CheckInfo_Yes);
		this.CheckInfo_NoButton = GameObjectUtil.FindChildGameObjectByName(this.Info_CheckInfo, "NoButton");
		UIEventListener.Get(this.CheckInfo_NoButton).onClick = new UIEventListener.VoidDelegate(this.OnClick_CheckInfo_No);
		this.mItemQuantity_count_LabelObj = GameObjectUtil.FindChildGameObjectByName(this.Info_CheckInfo, "ItemQuantity_count_Label");
		this.mItemQuantity_count_Label = this.mItemQuantity_count_LabelObj.GetComponent<UILabel>();
		// The add button goes by the name OnClick_ItemQuantity_Add_Reduce reads.
		this.mItemQuantity_Add_ButtonObj = GameObjectUtil.FindChildGameObjectByName(this.Info_CheckInfo, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15366));
		this.mItemQuantity_Reduce_ButtonObj = GameObjectUtil.FindChildGameObjectByName(this.Info_CheckInfo, "ItemQuantity_Reduce_Button");
		// Add and reduce share one tap handler and one long-press handler, so each handler must
		// tell from what it is given which of the two stored buttons was pressed and which way to
		// change the count.
		foreach (GameObject button in new GameObject[] { this.mItemQuantity_Add_ButtonObj, this.mItemQuantity_Reduce_ButtonObj })
		{
			UIEventListener.Get(button).onClick = new UIEventListener.VoidDelegate(this.OnClick_ItemQuantity_Add_Reduce);
			G_EventLongClick.Get(button).onLongClick_Continued = new Com_LongClick.TouchFunction2(this.LongOnClick_ItemQuantity_Add_Reduce);
		}
		// Both start hidden. The panel is switched off only after all lookups inside it have run.
		GameObjectUtil.SetGobjActive(this.Info_CheckInfo, false);
		GameObjectUtil.SetGobjActive(this.mLoaddingEff, false);
	}
}
