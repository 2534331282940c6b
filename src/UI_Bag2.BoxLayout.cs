/*
 * Builds and positions the bag's scrollable grid of boxes and refreshes the header labels.
 * Box_CreatPrefabBox fills DragBox_ObjectBoxSeat with 24 boxes in four columns 155 units apart. It
 * caches each box's child widgets in a BoxUI record, which Box_BoxUISearch later finds by root
 * object. Box_SetStartAndEndObject places two marker objects at the top and bottom of the content,
 * based on how many rows the current bag needs. Box_SetBrowseHeigh scrolls the container. Drags
 * and Box_SeatUpdateAll both go through Box_UpdateBoxSeat, and Box_UpdateDataAllBox pushes data
 * into every cached box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
	/// <summary>
	/// Start and End use -1 to mean "not given". Rows are only computed from the active bag's count
	/// when both are -1 and sorting is by Number, at four items per row.
	/// </summary>
	private void Box_SetStartAndEndObject(float Start = -1f, float End = -1f)
	{
		int num = 0;
		GameObject gameObject = UnityEngine.Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(PreFabObject, "EquipmentSortDragSeat"));
		gameObject.name = "EquipmentSortDragSeat_DEF";
		TransformUtil.SetParent(gameObject, DragBox_ObjectBoxSeat);
		GameObject gameObject2 = UnityEngine.Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(PreFabObject, "EquipmentSortDragSeat"));
		gameObject2.name = "EquipmentSortDragSeat_ATK";
		TransformUtil.SetParent(gameObject2, DragBox_ObjectBoxSeat);
		if (Start == -1f && End == -1f && mBoxSortKind == UI_Bag2.BoxSortKind.Number)
		{
			switch (mBagKind)
			{
			case E_BagKind.CharacterBag:
				// For example, 10 characters give Math.Ceiling(2.5) = 3 rows.
				num = Convert.ToInt16(Math.Ceiling(mCharacterBag.Count / 4f));
				break;
			case E_BagKind.EquipmentBag_Atk:
				num = Convert.ToInt16(Math.Ceiling(mEquipWeaponBag.Count / 4f));
				break;
			case E_BagKind.EquipmentBag_Def:
				num = Convert.ToInt16(Math.Ceiling(mEquipDefBag.Count / 4f));
				break;
			case E_BagKind.OtherItemBag:
				num = Convert.ToInt16(Math.Ceiling(mOtherBag.Count / 4f));
				break;
			}
		}
		// These three states reserve one extra row at the bottom, so 3 rows become 4.
		switch (mBagState)
		{
		case UI_Bag2.E_BagState.Strengthen2:
		case UI_Bag2.E_BagState.SpeedWear:
		case UI_Bag2.E_BagState.Sell:
			num++;
			break;
		}
		if (mBoxSortKind == UI_Bag2.BoxSortKind.Number)
		{
			Start = 0f;
			// Any passed-in Start/End are overwritten here under Number sort. 4 rows give End =
			// -620.
			End = Convert.ToInt16(num * 155f) * -1;
		}
		// Clamps the content to at least 750 units deep, so -620 becomes -750. A short bag still
		// spans the full visible area.
		if (End > -750f)
		{
			End = -750f;
		}
		if (mBoxSortKind == UI_Bag2.BoxSortKind.Number)
		{
			// Both markers sit 73 units above their computed line. Under other sort kinds they are
			// created and parented but keep the prefab's position.
			gameObject.transform.localPosition = new Vector3(0f, Start + 73f, 0f);
			gameObject2.transform.localPosition = new Vector3(0f, End + 73f, 0f);
		}
	}

	/// <summary>
	/// The dragged object and the delta are ignored. Every drag simply recomputes the box seats.
	/// </summary>
	private void Box_DragEvent_BosSeatUpdate(GameObject AA, Vector2 Vec2)
	{
		Box_UpdateBoxSeat();
	}

	/// <summary>
	/// The container is emptied and the BoxUI list replaced before anything else. Under a
	/// non-Number sort the method stops here, leaving no boxes and an empty BoxUI list.
	/// </summary>
	private void Box_CreatPrefabBox()
	{
		TransformUtil.CleanAllChild(DragBox_ObjectBoxSeat);
		mBoxUIObejct = new List<UI_Bag2.BoxUI>();
		if (mBoxSortKind != UI_Bag2.BoxSortKind.Number)
		{
			return;
		}
		mBoxObject.Clear();
		int num = 0;
		for (int i = 0; i < 24; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(m4In_PrefabBox);
			// Copies the scroll object's drag handler onto each box, so dragging on a box scrolls
			// the list instead of being swallowed by its collider.
			UIEventListener.Get(gameObject).onDrag = UIEventListener.Get(DragBox_DragObject).onDrag;
			UIEventListener.Get(gameObject).onClick = Onclick_Box;
			G_EventLongClick.Get(gameObject).onLongClick = LongOnclick_Box;
			TransformUtil.SetParent(gameObject, DragBox_ObjectBoxSeat);
			// The box's name is its grid index as text.
			gameObject.name = i.ToString();
			mBoxObject.Add(gameObject);
			UI_Bag2.BoxUI boxUI = default(UI_Bag2.BoxUI);
			boxUI.rootObject = gameObject;
			boxUI.rarFrame = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "RarFrame").GetComponent<UISprite>();
			boxUI.sortText = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "Name").GetComponent<UILabel>();
			boxUI.lockSprite = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "Lock_Sprite").GetComponent<UISprite>();
			boxUI.jobSprite = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "Job_Sprite").GetComponent<UISprite>();
			boxUI.mainCharTexture = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "mainChatTexture").GetComponent<UITexture>();
			boxUI.countObject = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "CountText");
			boxUI.countText = GameObjectUtil.FindChildGameObjectByName(boxUI.countObject, "CountLabel").GetComponent<UILabel>();
			boxUI.stateBarObject = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "StateBar");
			boxUI.stateBarLab = GameObjectUtil.FindChildGameObjectByName(boxUI.stateBarObject, "Label").GetComponent<UILabel>();
			boxUI.maskSprite = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "mask").GetComponent<UISprite>();
			boxUI.maskLab = GameObjectUtil.FindChildGameObjectByName(boxUI.maskSprite.gameObject, "Label").GetComponent<UILabel>();
			boxUI.selectSprite = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "Select_Sprite").GetComponent<UISprite>();
			boxUI.specialRootObject = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "Special");
			boxUI.specialSpriteObject = GameObjectUtil.FindChildGameObjectByName(boxUI.specialRootObject, "Num_Sprite").GetComponent<UISprite>();
			boxUI.specialTextObject = GameObjectUtil.FindChildGameObjectByName(boxUI.specialRootObject, "NumText").GetComponent<UILabel>();
			boxUI.mLiftingIcon = GameObjectUtil.FindChildGameObjectByName(boxUI.rootObject, "LiftingIcon").GetComponent<UISprite>();
			mBoxUIObejct.Add(boxUI);
			// Columns sit at x = -232.5, -77.5, 77.5 and 232.5, 155 apart. Rows step down 155
			// each, so i = 9 lands at column 1, row 2, giving (-77.5, -310). The 24 boxes fill six
			// rows, from y = 0 to y = -775.
			switch (i % 4)
			{
			case 0:
				gameObject.transform.localPosition = new Vector3(-232.5f, num * 155f * -1f, 0f);
				break;
			case 1:
				gameObject.transform.localPosition = new Vector3(-77.5f, num * 155f * -1f, 0f);
				break;
			case 2:
				gameObject.transform.localPosition = new Vector3(77.5f, num * 155f * -1f, 0f);
				break;
			case 3:
				gameObject.transform.localPosition = new Vector3(232.5f, num * 155f * -1f, 0f);
				break;
			}
			if (i % 4 == 3)
			{
				// The row only advances after the fourth column, so each group of four shares a y.
				num++;
			}
		}
	}

	private void Box_UpdateDataAllBox()
	{
		foreach (GameObject current in mBoxObject)
		{
			Box_UpdateBoxDataP(current);
		}
	}

	/// <summary>
	/// A height of 0 under Number sort becomes -77.5, half a box's spacing. Any other sort keeps 0.
	/// </summary>
	private void Box_SetBrowseHeigh(float Heigh = 0f)
	{
		if (Heigh == 0f && mBoxSortKind == UI_Bag2.BoxSortKind.Number)
		{
			Heigh = -77.5f;
		}
		Vector3 localPosition = DragBox_ObjectBoxSeat.transform.localPosition;
		localPosition.y = Heigh;
		DragBox_ObjectBoxSeat.transform.localPosition = localPosition;
		// The clip offset moves by the negated height, so the panel's clipping window stays in
		// place while the content moves.
		DragBox_ObjectBoxSeat.GetComponent<UIPanel>().clipOffset = new Vector2(0f, Heigh * -1f);
	}

	private void Box_SeatUpdateAll()
	{
		// Runs Box_UpdateBoxSeat ten times in a row with no other work between calls.
		for (int num = 0; num < 10; num++)
		{
			Box_UpdateBoxSeat();
		}
	}

	/// <summary>
	/// Turning a box off disables its collider, so it takes no clicks or drags, and hides its
	/// Num_Sprite child. Turning it on restores both.
	/// </summary>
	private void Box_BoxSetActive(GameObject Box, bool Swi)
	{
		if (!Swi)
		{
			Box.GetComponent<Collider>().enabled = false;
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(Box, "Num_Sprite"), false);
			return;
		}
		Box.GetComponent<Collider>().enabled = true;
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(Box, "Num_Sprite"), true);
	}

	/// <summary>
	/// Linear search by reference. When nothing matches, it returns a default BoxUI whose fields
	/// are all null, so callers must check rootObject.
	/// </summary>
	private UI_Bag2.BoxUI Box_BoxUISearch(GameObject rootObject)
	{
		for (int num = 0; num < mBoxUIObejct.Count; num++)
		{
			if (mBoxUIObejct[num].rootObject == rootObject)
			{
				return mBoxUIObejct[num];
			}
		}
		return default(UI_Bag2.BoxUI);
	}

	private void UI_SortKindTextUpdate()
	{
		GameObjectUtil.FindChildGameObjectByName(base.gameObject, "SortChange_Button_Label").GetComponent<UILabel>().text = CardSortIdToString(mCardSort, mCardSort_HS);
	}

	/// <summary>
	/// The Add_Button caption uses one common string for the character bag and another for every
	/// other bag kind.
	/// </summary>
	private void UI_MemberCountTextUpdate()
	{
		string text;
		if (mBagKind == E_BagKind.CharacterBag)
		{
			text = GFunction.GetCommStr(20101);
		}
		else
		{
			text = GFunction.GetCommStr(20102);
		}
		GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Add_Button");
		string text2;
		// Shows "count/max" for the active bag. The add button is hidden only for the other-item
		// bag, and the default case leaves its visibility unchanged.
		switch (mBagKind)
		{
		case E_BagKind.CharacterBag:
			GameObjectUtil.SetGobjActive(gameObject, true);
			text2 = GData.PlayerCharacterBag.Count + "/" + GData.PlayerCharacterBagCountMax;
			break;
		case E_BagKind.EquipmentBag_Atk:
			GameObjectUtil.SetGobjActive(gameObject, true);
			text2 = GData.PlayerWeaponBag.Count + "/" + GData.PlayerWeaponBagCountMax;
			break;
		case E_BagKind.EquipmentBag_Def:
			GameObjectUtil.SetGobjActive(gameObject, true);
			text2 = GData.PlayerEquipmentBag.Count + "/" + GData.PlayerEquipmentBagCountMax;
			break;
		case E_BagKind.OtherItemBag:
			GameObjectUtil.SetGobjActive(gameObject, false);
			text2 = GData.PlayerItemBag.Count + "/" + GData.PlayerItemBagCountMax;
			break;
		default:
			text2 = string.Empty;
			break;
		}
		GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Number_Label").GetComponent<UILabel>().text = text2;
		gameObject.GetComponent<UILabel>().text = text;
		// Assigning the handler rather than adding it means repeated calls never stack duplicate
		// click handlers.
		UIEventListener.Get(gameObject).onClick = OnClick_AddBagButton;
	}
}
