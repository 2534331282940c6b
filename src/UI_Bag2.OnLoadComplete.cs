/*
 * Wires up the bag screen once its objects are loaded. Each widget is found by child name under
 * its parent panel and kept in a field, the buttons get their click and long-press handlers, and
 * the price label lists of the two sell windows are filled. Every info panel is looked up and
 * bound before the last call hides all of InfoS's children, so the panels start closed but already
 * wired.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
	/// <summary>
	/// Finds the screen's parts and binds their buttons; the info panels (InfoS) start hidden.
	/// </summary>
	protected override void OnLoadComplete()
	{
		// A path with a slash names a child through its parent, here the two children of DragBox.
		DragBox_DragObject = GameObjectUtil.FindChildGameObjectByName(gameObject, "DragBox/DragObject");
		DragBox_ObjectBoxSeat = GameObjectUtil.FindChildGameObjectByName(gameObject, "DragBox/ObjectBoxSeat");
		PreFabObject = GameObjectUtil.FindChildGameObjectByName(gameObject, "PreFabObject");
		// This lookup is scoped to PreFabObject, so PreFabObject must be assigned on the line
		// before.
		m4In_PrefabBox = GameObjectUtil.FindChildGameObjectByName(PreFabObject, "4In_PrefabBox");
		TopPageS = GameObjectUtil.FindChildGameObjectByName(gameObject, "TopPageS");
		TopPageS_Change = GameObjectUtil.FindChildGameObjectByName(gameObject, "TopPageS_Change");
		// The tabs of the top page row: child "Item" + ConstTopPage number.
		for (int i = ConstTopPage.CharacterBag; i <= ConstTopPage.OtherItemBag; i++)
			UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(TopPageS, "Item" + i)).onClick = TopPageS_Click;
		// The sort and filter panel is opened by FilterSortButton; its OkButton runs
		// Info_SortFilter_Check and its CloseButton Info_SortFilter_Close.
		FilterSortButton = GameObjectUtil.FindChildGameObjectByName(gameObject, "FilterSortButton");
		UIEventListener.Get(FilterSortButton).onClick = Info_SortFilter_Open;

		InfoS = GameObjectUtil.FindChildGameObjectByName(gameObject, "InfoS");
		Info_SF_Scratch = GameObjectUtil.FindChildGameObjectByName(InfoS, "Info_SF_Scratch");
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(Info_SF_Scratch, "OkButton")).onClick = Info_SortFilter_Check;
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(Info_SF_Scratch, "CloseButton")).onClick = Info_SortFilter_Close;
		Info_Details = GameObjectUtil.FindChildGameObjectByName(InfoS, "Info_Details");
		// ClonePrefab is searched only inside Info_Details, so another child of that name
		// elsewhere on the screen is not picked up.
		Details_ClonePrefab = GameObjectUtil.FindChildGameObjectByName(Info_Details, "ClonePrefab");
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(Info_Details, "CloseButton")).onClick = Info_Details_Close;
		Info_SetEquipmentFrame = GameObjectUtil.FindChildGameObjectByName(InfoS, "Info_SetEquipmentFrame");
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(Info_SetEquipmentFrame, "SetButton")).onClick = Onclick_Set;
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(Info_SetEquipmentFrame, "CloseButton")).onClick = Info_SetEquipmentFrame_Close;
		Info_TipFrame = GameObjectUtil.FindChildGameObjectByName(InfoS, "Info_TipFrame");
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(Info_TipFrame, "CloseButton")).onClick = CloseTipFrame;

		Info_ItemQuantity = GameObjectUtil.FindChildGameObjectByName(InfoS, "Info_ItemQuantity");
		ItemQuantity_Count_Lable = ComponentUtil.GetChildComponentByName<UILabel>(Info_ItemQuantity, "Count_Lable");
		foreach (string name in new string[] { "AddButton", "ReduceButton" })
		{
			// Add and Reduce share one click handler and one continued long-press handler.
			// UIEventListener passes the clicked GameObject to its handler, which is how one
			// handler can serve both buttons.
			GameObject button = GameObjectUtil.FindChildGameObjectByName(Info_ItemQuantity, name);
			UIEventListener.Get(button).onClick = OnClick_ItemQuantity_Add_Reduce;
			G_EventLongClick.Get(button).onLongClick_Continued = LongOnClick_ItemQuantity_Add_Reduce;
		}
		// Yes and No also share one handler, which likewise receives the pressed button.
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(Info_ItemQuantity, "YesButton")).onClick = OnClick_YesNo_Button;
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(Info_ItemQuantity, "NoButton")).onClick = OnClick_YesNo_Button;

		Info_SpeedWear = GameObjectUtil.FindChildGameObjectByName(InfoS, "Info_SpeedWear");
		SpeedWear_EquipBox = GameObjectUtil.FindChildGameObjectByName(Info_SpeedWear, "EquipBox");
		// A new list is made on every load, so frames from an earlier load are not kept.
		SpeedWear_EquipFrame = new List<GameObject>();
		// The frames are named by their equipment slot, 0 (weapon) to 5.
		for (int i = 0; i < 6; i++)
		{
			// The child is looked up by the loop index as text; for i = 3 the name is "3". The
			// list position therefore equals the slot number.
			SpeedWear_EquipFrame.Add(GameObjectUtil.FindChildGameObjectByName(SpeedWear_EquipBox, i.ToString()));
			// All six frames share one handler, which receives the clicked frame rather than an
			// index.
			UIEventListener.Get(SpeedWear_EquipFrame[i]).onClick = OnClick_SpeedWear_TakeOutEquipt;
		}
		SpeedWear_OkButton = GameObjectUtil.FindChildGameObjectByName(Info_SpeedWear, "OkButton");
		UIEventListener.Get(SpeedWear_OkButton).onClick = OnClick_SpeedWearOkButton;

		Info_SelectCount = GameObjectUtil.FindChildGameObjectByName(InfoS, "Info_SelectCount");
		mSelectCount_NowCount = ComponentUtil.GetChildComponentByName<UILabel>(Info_SelectCount, "NowCount");
		mSelectCount_OkButton = GameObjectUtil.FindChildGameObjectByName(Info_SelectCount, "OkButton");

		// Selling: window A shows the picks and their price, window B asks to confirm and sends.
		Info_SellObjectA = GameObjectUtil.FindChildGameObjectByName(InfoS, "Info_SellObjectA");
		SellObjectA_YesButton = GameObjectUtil.FindChildGameObjectByName(Info_SellObjectA, "YesButton");
		UIEventListener.Get(SellObjectA_YesButton).onClick = Onclick_SellObjectA_YesButton;
		SellObjectA_SelectCountLabel = ComponentUtil.GetChildComponentByName<UILabel>(Info_SellObjectA, "SelectCountLabel");
		Info_SellObjectB = GameObjectUtil.FindChildGameObjectByName(InfoS, "Info_SellObjectB");
		SellObjectB_OkButton = GameObjectUtil.FindChildGameObjectByName(Info_SellObjectB, "OkButton");
		// The lambda ignores the clicked object and calls SendServerSell directly.
		UIEventListener.Get(SellObjectB_OkButton).onClick = (GameObject go) => SendServerSell();
		SellObjectB_NoButton = GameObjectUtil.FindChildGameObjectByName(Info_SellObjectB, "NoButton");
		// No only hides window B; window A is left as it is.
		UIEventListener.Get(SellObjectB_NoButton).onClick = (GameObject go) => GameObjectUtil.SetGobjActive(Info_SellObjectB, false);
		SellObjectB_CharWearText = ComponentUtil.GetChildComponentByName<UILabel>(Info_SellObjectB, "CharWearText");
		SellObjectB_3StartUpText = ComponentUtil.GetChildComponentByName<UILabel>(Info_SellObjectB, "3StartUpText");
		// Money 0 is the coins; 1 to 3 the crystal kinds that a sale returns.
		SellObjectA_MoneyS = new List<UILabel>();
		SellObjectB_MoneyS = new List<UILabel>();
		// Both windows read children Money0 to Money3, so index i means the same money kind in
		// both lists; for example, SellObjectB_MoneyS[2] is window B's Money2.
		for (int i = 0; i < 4; i++)
		{
			SellObjectA_MoneyS.Add(ComponentUtil.GetChildComponentByName<UILabel>(Info_SellObjectA, "Money" + i));
			SellObjectB_MoneyS.Add(ComponentUtil.GetChildComponentByName<UILabel>(Info_SellObjectB, "Money" + i));
		}
		// This runs after every lookup and binding under InfoS, so the panels are found and wired
		// in their state as authored and only then hidden.
		TransformUtil.SetChildActive(InfoS, false);
	}
}
