/*
 * Runs the weapon forging screen: the player picks a base weapon from the bag, picks a target
 * weapon from the list the forging table allows for that base, and sends a forge request once the
 * materials and coin are enough. The selection state is kept in static fields, so it lasts across
 * instances, and SetUI redraws the main page from them. The main page and the forge list slide
 * sideways, and each tween callback starts the other slide according to mUIState. A forge runs
 * from BtnForgOkClick to a confirm box, then SureForg sends a packet; ReceiveEqForg handles the
 * reply and starts PlayForgAnimation. Closing the animation leads to SureCloseAniClick, which
 * shows the detail panel that SetDetail filled.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UI_EqForging : UISingleton<UI_EqForging>
{
	/// <summary>
	/// Event kinds for AddBtnEvent.
	/// </summary>
	private static class EVENT_CLICK
	{
		public const int BTN = (int)EBtnEvtType.Click;
	}

	/// <summary>
	/// One card slot on the main page. The bool parameter is unused; calling this constructor sets
	/// itemParseIdx to -1, which a default struct value of 0 would not give.
	/// </summary>
	private struct ItemSlot
	{
		public GameObject itemObj;

		public UILabel lblNum;

		/// <summary>
		/// Bag position of the material found by SetMaterial; SureForg turns it into bag order and
		/// bag index for the packet.
		/// </summary>
		public int itemParseIdx;

		/// <summary>
		/// Material item ID, or 0 when the slot is empty; SureForg counts and sends only the
		/// non-zero slots.
		/// </summary>
		public int itemID;

		public GameObject addImgObj;

		public GameObject lblSelHint1Obj;

		public GameObject lblSelHint2Obj;

		public ItemSlot(bool boolFlag)
		{
			itemObj = null;
			lblNum = null;
			itemParseIdx = -1;
			itemID = 0;
			addImgObj = null;
			lblSelHint1Obj = null;
			lblSelHint2Obj = null;
		}
	}

	/// <summary>
	/// One row of the scrolling forge list. Rows 0 and 1 come from the scene, and AddForgItem
	/// clones row 0 to make the rest.
	/// </summary>
	private struct ForgItem
	{
		public GameObject itemObj;

		public Transform itemTrans;

		public GameObject wpCardObj;

		public UIButton btnSel;

		/// <summary>
		/// Six material cards per row; SetForgList reads forgingData.materialAy at the same six
		/// indices.
		/// </summary>
		public GameObject[] matCardObjAy;

		public UILabel lblCost;

		public UILabel lblWpName;

		public GameObject matGrpObj;

		public GameObject costGrpObj;

		public UILabel lblHint;

		public Com_LongClick btnCard;

		public ForgItem(bool boolFlag)
		{
			itemObj = null;
			itemTrans = null;
			wpCardObj = null;
			btnSel = null;
			matCardObjAy = new GameObject[6];
			lblCost = null;
			lblWpName = null;
			matGrpObj = null;
			costGrpObj = null;
			lblHint = null;
			btnCard = null;
		}
	}

	/// <summary>
	/// One effect line in the detail panel, filled by SetDetail.
	/// </summary>
	private struct ContentItem
	{
		public GameObject itemObj;

		public UILabel lblContent;

		public UISprite imgContent;

		public ContentItem(bool boolFlag)
		{
			itemObj = null;
			lblContent = null;
			imgContent = null;
		}
	}

	/// <summary>
	/// Seconds after the animation starts before ChangeWeapon hides the old model and shows the new
	/// one.
	/// </summary>
	private const float FORGANI_CHANGE_TIME = 3.25f;

	private const string IMG_BASIC = "UIp_014";

	private const string IMG_SP = "UIp_014a";

	private const string IMG_ORDER = "UIw_11";

	/// <summary>
	/// mUIState values: 0 is the main page, 1 is the bag opened to pick a base weapon, 2 is the
	/// forge list, and 3 is set by SetEquip so that OnShow opens the list straight away.
	/// </summary>
	private const int UISTATE_NORMAL = 0;

	private const int UISTATE_OPENBAG = 1;

	private const int UISTATE_SHOWLIST = 2;

	private const int UISTATE_BAGSHOWLIST = 3;

	/// <summary>
	/// Local x that slides a panel out of view; MoveMainPage and MoveForgList use 0 to bring it
	/// back.
	/// </summary>
	private float HIDEX = 900f;

	/// <summary>
	/// These layout defaults are overwritten in OnLoadComplete with positions measured from the
	/// scene.
	/// </summary>
	private float FORGLIST_POSY = -92f;

	private float FORGLIST_DISY = 164f;

	private float FORGLIST_OBJ_TOPY = 320f;

	private float MAINPAGE_POSY = -94f;

	/// <summary>
	/// Length of the forge animation clip, read in OnLoadComplete; the animation can't be closed
	/// until this many seconds have passed.
	/// </summary>
	private float FORGANI_TIME;

	private GameObject mMainPageObj;

	private Transform mMainPageTrans;

	private ItemSlot mBaseWpItem;

	private ItemSlot mMainWpItem;

	/// <summary>
	/// The three material slots; SetMaterial reads only materialAy[0..2] of the forging record.
	/// </summary>
	private ItemSlot[] mMaterialItemAy = new ItemSlot[3];

	private UILabel mLblCostCoin;

	private UILabel mLblNowCoin;

	private UIButton mBtnOk;

	private UILabel mLblBtnOk;

	private GameObject mForgListObj;

	private Transform mDragListTrans;

	private UIScrollView mViewDragList;

	private BetterList<ForgItem> mForgItemList = new BetterList<ForgItem>();

	private SoundBox mForgAniSound;

	private GameObject mForgAniObj;

	/// <summary>
	/// Parents for weapon models, indexed by WeaponKind_L. OnLoadComplete fills index 1, and kind 2
	/// weapons use mWpDualPosTrans.
	/// </summary>
	private Transform[] mWpPosTrans = new Transform[3];

	private Transform[] mWpDualPosTrans = new Transform[2];

	/// <summary>
	/// Weapon models made for the animation: the first mOldCnt entries belong to the old weapon and
	/// the rest to the new one.
	/// </summary>
	private BetterList<GameObject> mTempGObjList = new BetterList<GameObject>();

	private UITexture mAniBgPic;

	private int mOldCnt;

	private bool mIsCanCloseAni;

	/// <summary>
	/// Set by SureForg while a request is pending and cleared by SetBtn; it blocks the slot clicks
	/// and material long clicks.
	/// </summary>
	private bool mIsLock;

	private GameObject mDetailObj;

	private UISprite mImgWpKind;

	private UILabel mLblWpKind;

	private UISprite[] mImgOrderAy = new UISprite[3];

	private UILabel mLblWpRange;

	private UILabel mLblAtt;

	private GameObject mWhoWieldObj;

	private UILabel mLblWhoWieldName;

	private UILabel mLblWpName;

	private GameObject mDetailWeaponObj;

	private ContentItem[] mContentAy = new ContentItem[6];

	private UIButton mBtnReform;

	private UILabel mLblBtnReform;

	/// <summary>
	/// Bag index of the weapon just forged, passed on to UI_EqMachining by the recast and reform
	/// buttons.
	/// </summary>
	private static int mForgedWpIdx;

	/// <summary>
	/// Bag index of the base weapon, or -1 when none is chosen.
	/// </summary>
	private static int mBaseWpIdx;

	/// <summary>
	/// Target weapon ID from the forging table, or 0 when none is chosen.
	/// </summary>
	private static int mMainWpID;

	private static int mUIState;

	public static int UIState
	{
		get
		{
			return mUIState;
		}
		set
		{
			mUIState = value;
		}
	}

	/// <summary>
	/// Sets both indices to -1 for "nothing chosen"; mMainWpID and mUIState start at 0.
	/// </summary>
	static UI_EqForging()
	{
		mForgedWpIdx = -1;
		mBaseWpIdx = -1;
	}

	/// <summary>
	/// SetBtn runs last because it reads the state the other steps show, and it clears mIsLock.
	/// </summary>
	private void SetUI()
	{
		SetBaseWp();
		SetMainWp();
		SetMaterial();
		SetCostCoin();
		SetBtn();
	}

	/// <summary>
	/// With no base weapon, the slot shows an empty card and the first hint; otherwise it shows the
	/// weapon card and the second hint.
	/// </summary>
	private void SetBaseWp()
	{
		TEquipData equipData = GetNowSelEquipData();
		if (equipData.eqID == 0)
		{
			GFunction.SetCardEmpty(mBaseWpItem.itemObj);
			GameObjectUtil.SetGobjActive(mBaseWpItem.lblSelHint1Obj, true);
			GameObjectUtil.SetGobjActive(mBaseWpItem.lblSelHint2Obj, false);
		}
		else
		{
			GFunction.SetCard(mBaseWpItem.itemObj, equipData);
			GameObjectUtil.SetGobjActive(mBaseWpItem.lblSelHint1Obj, false);
			GameObjectUtil.SetGobjActive(mBaseWpItem.lblSelHint2Obj, true);
		}
	}

	/// <summary>
	/// There are three cases. With no base weapon, everything is hidden. With a base weapon but no
	/// target, the add image and first hint show. With a target, a card is built from the weapon
	/// table.
	/// </summary>
	private void SetMainWp()
	{
		TEquipData data = new TEquipData(true);
		if (mMainWpID == 0)
		{
			GFunction.SetCardEmpty(mMainWpItem.itemObj);
			data = GetNowSelEquipData();
			if (data.eqID == 0)
			{
				GameObjectUtil.SetGobjActive(mMainWpItem.addImgObj, false);
				GameObjectUtil.SetGobjActive(mMainWpItem.lblSelHint1Obj, false);
				GameObjectUtil.SetGobjActive(mMainWpItem.lblSelHint2Obj, false);
			}
			else
			{
				GameObjectUtil.SetGobjActive(mMainWpItem.addImgObj, true);
				GameObjectUtil.SetGobjActive(mMainWpItem.lblSelHint1Obj, true);
				GameObjectUtil.SetGobjActive(mMainWpItem.lblSelHint2Obj, false);
			}
		}
		else
		{
			TWeapon weaponData = GFunction.GetWeaponData(mMainWpID);
			data.eqID = mMainWpID;
			data.rareVal = weaponData.rareVal;
			// bagType 2 is the same value SetForgList uses for weapon cards.
			data.bagType = 2;
			GFunction.SetCard(mMainWpItem.itemObj, data);
			GameObjectUtil.SetGobjActive(mMainWpItem.lblSelHint1Obj, false);
			GameObjectUtil.SetGobjActive(mMainWpItem.lblSelHint2Obj, true);
		}
	}

	/// <summary>
	/// For each slot, the material is shown when a target is chosen and its forging record has a
	/// material there; otherwise the slot is cleared. Example: a record needing 3 of an item when
	/// the bag holds 1 shows "1/3" inside an NGUI colour tag.
	/// </summary>
	private void SetMaterial()
	{
		TEquipData data = new TEquipData(true);
		for (int i = 0; i < mMaterialItemAy.Length; i++)
		{
			if (mMainWpID != 0)
			{
				TForgingData forgingData = GFunction.GetForgingData((ushort)mMainWpID);
				// The record is used only if its mainWpID matches the chosen target.
				if (forgingData.mainWpID == mMainWpID && forgingData.materialAy[i].matID != 0)
				{
					data.eqID = forgingData.materialAy[i].matID;
					data.rareVal = GFunction.GetItemRarity(data.eqID);
					data.bagType = 4;
					GFunction.SetCard(mMaterialItemAy[i].itemObj, data);
					TItemData tItemData = GFunction.SearchItemInBagByItemID((ushort)data.eqID);
					mMaterialItemAy[i].itemParseIdx = (int)tItemData.Index;
					mMaterialItemAy[i].itemID = forgingData.materialAy[i].matID;
					if (forgingData.materialAy[i].matNum > (ushort)tItemData.ItemCount)
					{
						mMaterialItemAy[i].lblNum.text = "[bb0000]" + tItemData.ItemCount + "/" + forgingData.materialAy[i].matNum + "[-]";
					}
					else
					{
						mMaterialItemAy[i].lblNum.text = "" + tItemData.ItemCount + "/" + forgingData.materialAy[i].matNum + "";
					}
					// Skips the clearing code below, which handles both "no target" and "no
					// material in this position".
					continue;
				}
			}
			GFunction.SetCardEmpty(mMaterialItemAy[i].itemObj);
			mMaterialItemAy[i].lblNum.text = string.Empty;
			mMaterialItemAy[i].itemParseIdx = -1;
			mMaterialItemAy[i].itemID = 0;
		}
	}

	/// <summary>
	/// The cost is 0 when no target is chosen; the cost label turns red when the cost is more than
	/// the coins held.
	/// </summary>
	private void SetCostCoin()
	{
		mLblCostCoin.text = GetCostCoin().ToString();
		mLblNowCoin.text = GData.mRoleData.gameCoin.ToString();
		mLblCostCoin.color = ((GetCostCoin() > GData.mRoleData.gameCoin) ? Color.red : Color.white);
	}

	/// <summary>
	/// Passes skipPriceChk, so the OK button can be enabled without enough coin; the coin check
	/// happens on click in BtnForgOkClick.
	/// </summary>
	private void SetBtn()
	{
		EnableBtn(mBtnOk, mLblBtnOk, ChkForging(true));
		mIsLock = false;
	}

	/// <summary>
	/// Builds one row for each target ID listed in mForgingBaseWpDic for the current base weapon,
	/// making rows as needed. Row i sits at FORGLIST_OBJ_TOPY - i * FORGLIST_DISY; with 320 and
	/// 164, row 2 sits at -8.
	/// </summary>
	private void SetForgList()
	{
		// Hiding every row first means rows left from a longer earlier list don't stay visible.
		HideForgListObj();
		TEquipData nowSelEquipData = GetNowSelEquipData();
		TEquipData data = new TEquipData(true);
		if (nowSelEquipData.eqID == 0 || !GData.mForgingBaseWpDic.ContainsKey((ushort)nowSelEquipData.eqID))
		{
			// With no base weapon, or a base that has no forging entries, the list stays hidden.
			return;
		}
		for (int i = 0; i < GData.mForgingBaseWpDic[(ushort)nowSelEquipData.eqID].Count; i++)
		{
			ForgItem forgItem = AddForgItem(i);
			GameObjectUtil.SetGobjActive(forgItem.itemObj, true);
			TransformUtil.SetLocalPositionY(forgItem.itemTrans, FORGLIST_OBJ_TOPY - (float)i * FORGLIST_DISY);
			data.eqID = GData.mForgingBaseWpDic[(ushort)nowSelEquipData.eqID][i];
			TWeapon weaponData = GFunction.GetWeaponData(data.eqID);
			data.rareVal = weaponData.rareVal;
			data.bagType = 2;
			GFunction.SetCard(forgItem.wpCardObj, data);
			TForgingData forgingData = GFunction.GetForgingData((ushort)data.eqID);
			// Targets that need a higher laboratory level show a locked row: no materials or cost,
			// no selection, "???" for the name, and a hint built from the level needed.
			if (forgingData.labLv > GData.LaboratoryLevel)
			{
				GameObjectUtil.SetGobjActive(forgItem.matGrpObj, false);
				GameObjectUtil.SetGobjActive(forgItem.costGrpObj, false);
				forgItem.btnSel.isEnabled = false;
				forgItem.lblHint.text = GFunction.GetFormatCommStr(10036, forgingData.labLv);
				forgItem.lblWpName.text = "???";
				forgItem.btnCard.IsEnable = false;
				continue;
			}
			GameObjectUtil.SetGobjActive(forgItem.matGrpObj, true);
			GameObjectUtil.SetGobjActive(forgItem.costGrpObj, true);
			forgItem.btnSel.isEnabled = true;
			forgItem.lblCost.text = forgingData.forgPrice.ToString();
			forgItem.lblHint.text = string.Empty;
			forgItem.lblWpName.text = GFunction.GetWeaponName(data.eqID);
			forgItem.btnCard.IsEnable = true;
			for (int k = 0; k < forgItem.matCardObjAy.Length; k++)
			{
				if (forgingData.materialAy[k].matID == 0)
				{
					GFunction.SetCardEmpty(forgItem.matCardObjAy[k]);
					continue;
				}
				// The data struct is reused here; the weapon card has already been set, so
				// overwriting eqID is harmless.
				data.eqID = forgingData.materialAy[k].matID;
				data.rareVal = GFunction.GetItemRarity(data.eqID);
				data.bagType = 4;
				GFunction.SetCard(forgItem.matCardObjAy[k], data);
			}
		}
	}

	/// <summary>
	/// Returns a copy of the struct. Its fields are references, so changes made through the copy
	/// still reach the same scene objects.
	/// </summary>
	private ForgItem AddForgItem(int aIdx)
	{
		if (GFunction.ChkIdxInBetterList(aIdx, mForgItemList))
		{
			return mForgItemList[aIdx];
		}
		ForgItem result = new ForgItem(true);
		// Extra rows are cloned from template row 0. The clone is named "ForgItem_<idx>" and its
		// card "ForgItem_CardObj_<idx>", because the click handlers read the last part of the
		// name after splitting on '_' as the list index.
		GameObject gameObject = Object.Instantiate(mForgItemList[0].itemObj);
		gameObject.transform.parent = mForgItemList[0].itemObj.transform.parent;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = mForgItemList[0].itemObj.transform.localPosition;
		result.itemObj = gameObject;
		result.itemObj.name = "ForgItem_" + aIdx;
		// The template rows are named "ForgItem_Ns_<i>", so the last part is the index too.
		// Renaming either pattern breaks the index parse in the click handlers.
		result.itemTrans = gameObject.transform;
		// The clone's card still has row 0's template name, so it is found under that name and
		// then renamed.
		result.wpCardObj = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "ForgItem_CardObj_Ns_0");
		result.wpCardObj.name = "ForgItem_CardObj_" + aIdx;
		result.btnSel = result.itemObj.GetComponent<UIButton>();
		result.lblCost = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "LblCost").GetComponent<UILabel>();
		result.lblWpName = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "LblWpName").GetComponent<UILabel>();
		result.matGrpObj = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "GrpMat");
		result.costGrpObj = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "GrpCost");
		result.lblHint = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "LblHint").GetComponent<UILabel>();
		for (int i = 0; i < result.matCardObjAy.Length; i++)
		{
			result.matCardObjAy[i] = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "Mask1_Card_" + i);
		}
		AddBtnEvent(result.itemObj, "BtnListClick", EVENT_CLICK.BTN);
		result.btnCard = G_EventLongClick.Get(result.wpCardObj);
		result.btnCard.onLongClick = BtnListWpLongClick;
		// SetForgList asks for indices in ascending order, so each new row lands at position aIdx.
		mForgItemList.Add(result);
		return result;
	}

	private void HideForgListObj()
	{
		for (int i = 0; i < mForgItemList.Count; i++)
		{
			GameObjectUtil.SetGobjActive(mForgItemList[i].itemObj, false);
		}
	}

	/// <summary>
	/// Slides the list to posX with input locked. When the slide ends in any state but 0, dragging
	/// is enabled and input unlocked. In state 0 the list is hidden and MoveMainPage(0) brings the
	/// main page back, and that callback unlocks input.
	/// </summary>
	private void MoveForgList(float posX)
	{
		Vector3 zero = Vector3.zero;
		zero.x = posX;
		zero.y = FORGLIST_POSY;
		mViewDragList.enabled = false;
		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
		if (mUIState == 2 || mUIState == 3)
		{
			GameObjectUtil.SetGobjActive(mForgListObj, true);
		}
		DOTweentUtil.LocalMove(mDragListTrans, zero, 0.3f, Ease.OutQuart, delegate
		{
			if (mUIState != 0)
			{
				mViewDragList.enabled = true;
				MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
			}
			else
			{
				GameObjectUtil.SetGobjActive(mForgListObj, false);
				MoveMainPage(0f);
			}
		});
	}

	/// <summary>
	/// Slides the main page to posX with input locked. When the slide ends in state 2 or 3, the
	/// page is hidden and the list slides in; otherwise the state becomes 0 and input unlocks.
	/// </summary>
	private void MoveMainPage(float posX)
	{
		Vector3 zero = Vector3.zero;
		zero.x = posX;
		zero.y = MAINPAGE_POSY;
		if (mUIState == 0)
		{
			GameObjectUtil.SetGobjActive(mMainPageObj, true);
		}
		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
		DOTweentUtil.LocalMove(mMainPageTrans, zero, 0.3f, Ease.OutQuart, delegate
		{
			if (mUIState == 2 || mUIState == 3)
			{
				GameObjectUtil.SetGobjActive(mMainPageObj, false);
				MoveForgList(0f);
			}
			else
			{
				mUIState = 0;
				MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
			}
		});
	}

	/// <summary>
	/// Sliding the main page out starts the list slide from its callback. The bag-level page is
	/// opened with CloseUI as its close handler, so closing it goes back through the state switch.
	/// </summary>
	private void OpenForgList()
	{
		mViewDragList.ResetPosition();
		MoveMainPage(HIDEX);
		MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.modeBag, delegate
		{
		}, CloseUI, string.Empty);
	}

	/// <summary>
	/// Fills the detail panel for the new weapon. Up to three base-effect lines come first, one for
	/// each non-zero skill effect. Special lines follow: none at rarity 2 or below, one at 3–4, two
	/// at 5 and above. Each special line reads a group of four AddAble entries; entry 0 is the
	/// effect ID, and 0 shows a fixed common string. Unused lines are hidden.
	/// </summary>
	private void SetDetail(TWeaponData wpData)
	{
		TWeapon weaponData = GFunction.GetWeaponData((ushort)wpData.EquipmentID);
		mImgWpKind.spriteName = GFunction.GetWeaponSpriteString(weaponData.WeaponKind_L);
		mLblWpKind.text = GFunction.GetWeaponKindString_L(weaponData.WeaponKind_L);
		for (int i = 0; i < mImgOrderAy.Length; i++)
		{
			mImgOrderAy[i].spriteName = GFunction.GetWeaponAtkOrder((byte)weaponData.atkID[i]);
		}
		mLblWpRange.text = weaponData.atkRange.ToString();
		mLblAtt.text = wpData.Atk.ToString();
		if (wpData.User_Index == -1)
		{
			GameObjectUtil.SetGobjActive(mWhoWieldObj, false);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mWhoWieldObj, true);
			TCharacterData tCharacterData = GFunction.FindCharacterByIndex(wpData.User_Index);
			mLblWhoWieldName.text = tCharacterData.Name;
		}
		mLblWpName.text = wpData.Name;
		GFunction.SetCard(mDetailWeaponObj, wpData);
		int contentIdx = 0;
		for (int j = 0; j < 3; j++)
		{
			if (contentIdx >= mContentAy.Length)
			{
				return;
			}
			if ((ushort)weaponData.equipEft[j].skillEftID == 0)
			{
				continue;
			}
			GameObjectUtil.SetGobjActive(mContentAy[contentIdx].itemObj, true);
			mContentAy[contentIdx].lblContent.text = GFunction.GetEquipmentSkill((ushort)weaponData.equipEft[j].skillEftID, (ushort)weaponData.equipEft[j].parms[0], (ushort)weaponData.equipEft[j].parms[1], (ushort)weaponData.equipEft[j].parms[2], 0);
			mContentAy[contentIdx].lblContent.color = GConst.CLR_BASIC_CONTENT;
			mContentAy[contentIdx].lblContent.effectColor = GConst.CLR_BASIC_CONTENT_OUTLINE;
			mContentAy[contentIdx].imgContent.spriteName = "UIp_014";
			contentIdx++;
		}
		for (int k = 0; k < 2; k++)
		{
			// Example: rareVal 4 fills the line for k = 0, then stops at k = 1.
			if (weaponData.rareVal <= 2 || (weaponData.rareVal <= 4 && k > 0))
			{
				break;
			}
			if (contentIdx >= mContentAy.Length)
			{
				return;
			}
			GameObjectUtil.SetGobjActive(mContentAy[contentIdx].itemObj, true);
			if ((ushort)wpData.AddAble[4 * k] == 0)
			{
				mContentAy[contentIdx].lblContent.text = GFunction.GetCommStr(20137);
			}
			else
			{
				mContentAy[contentIdx].lblContent.text = GFunction.GetReformEffectStr((ushort)wpData.AddAble[4 * k], "|", (ushort)wpData.AddAble[4 * k + 1], (ushort)wpData.AddAble[4 * k + 2]);
			}
			mContentAy[contentIdx].imgContent.spriteName = "UIp_014a";
			mContentAy[contentIdx].lblContent.color = GConst.CLR_SP_CONTENT;
			mContentAy[contentIdx].lblContent.effectColor = GConst.CLR_SP_CONTENT_OUTLINE;
			contentIdx++;
		}
		for (; contentIdx < mContentAy.Length; contentIdx++)
		{
			GameObjectUtil.SetGobjActive(mContentAy[contentIdx].itemObj, false);
		}
		// Reform uses the same rarity threshold as the special lines.
		if (weaponData.rareVal >= 3)
		{
			EnableBtn(mBtnReform, mLblBtnReform, true);
		}
		else
		{
			EnableBtn(mBtnReform, mLblBtnReform, false);
		}
	}

	/// <summary>
	/// Looks the weapon up by mBaseWpIdx and copies it only if the returned Index matches, so -1 or
	/// a stale index gives eqID 0, which callers read as "no base weapon".
	/// </summary>
	private TEquipData GetNowSelEquipData()
	{
		TEquipData result = new TEquipData(true);
		TWeaponData tWeaponData = GFunction.FindWeaponByIndex(mBaseWpIdx);
		if ((int)tWeaponData.Index == mBaseWpIdx)
		{
			result.SetData(tWeaponData);
		}
		return result;
	}

	private uint GetCostCoin()
	{
		if (mMainWpID == 0)
		{
			return 0u;
		}
		TForgingData forgingData = GFunction.GetForgingData((ushort)mMainWpID);
		if (forgingData.mainWpID != mMainWpID)
		{
			return 0u;
		}
		return forgingData.forgPrice;
	}

	/// <summary>
	/// Checks in order: a target is chosen, its record matches the current base weapon and the
	/// target, coin is enough (unless skipped), and the bag holds enough of each material. The
	/// material loop stops at the first zero matID, so materials are expected to be packed at the
	/// front of the array.
	/// </summary>
	private bool ChkForging(bool skipPriceChk = false)
	{
		if (mMainWpID == 0)
		{
			return false;
		}
		TEquipData nowSelEquipData = GetNowSelEquipData();
		TForgingData forgingData = GFunction.GetForgingData((ushort)mMainWpID);
		if (nowSelEquipData.eqID == 0 || forgingData.baseWpID != nowSelEquipData.eqID)
		{
			return false;
		}
		if (forgingData.mainWpID != mMainWpID)
		{
			return false;
		}
		if (!skipPriceChk && !GFunction.IsCoinEnough(forgingData.forgPrice, null, SetBtn, EProductType.All, string.Empty))
		{
			return false;
		}
		for (int i = 0; i < forgingData.materialAy.Length; i++)
		{
			if (forgingData.materialAy[i].matID == 0)
			{
				break;
			}
			TItemData tItemData = GFunction.SearchItemInBagByItemID(forgingData.materialAy[i].matID);
			if ((int)tItemData.ItemId == 0)
			{
				return false;
			}
			if ((int)tItemData.ItemId == forgingData.materialAy[i].matID && (ushort)tItemData.ItemCount < forgingData.materialAy[i].matNum)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Coroutine that makes the models for one weapon, hidden, and appends them to mTempGObjList.
	/// Kind 2 loads two models, at modelID * 10 + 1 and + 2; for example, modelID 12 gives 121 and
	/// 122, one for each dual parent. A load that returns null adds nothing, so the count per
	/// weapon can vary.
	/// </summary>
	private IEnumerator LoadWeaponModel(int wpID)
	{
		ResObj loadRes = new ResObj();
		GameObject newWp = null;
		TWeapon weaponData = GFunction.GetWeaponData(wpID);
		if (weaponData.WeaponKind_L == 2)
		{
			yield return MonoSingleton<RMS>.Inst.LoadEx(GFunction.GetWeaponResName(weaponData.modelID * 10 + 1), loadRes, null, null);
			if (loadRes.loadedObj != null)
			{
				newWp = Object.Instantiate(loadRes.loadedObj) as GameObject;
				newWp.transform.parent = mWpDualPosTrans[0];
				newWp.transform.localPosition = Vector3.zero;
				newWp.transform.localScale = Vector3.one;
				newWp.transform.localEulerAngles = Vector3.zero;
				GameObjectUtil.SetGobjActive(newWp, false);
				mTempGObjList.Add(newWp);
			}
			yield return MonoSingleton<RMS>.Inst.LoadEx(GFunction.GetWeaponResName(weaponData.modelID * 10 + 2), loadRes, null, null);
			if (loadRes.loadedObj != null)
			{
				newWp = Object.Instantiate(loadRes.loadedObj) as GameObject;
				newWp.transform.parent = mWpDualPosTrans[1];
				newWp.transform.localPosition = Vector3.zero;
				newWp.transform.localScale = Vector3.one;
				newWp.transform.localEulerAngles = Vector3.zero;
				GameObjectUtil.SetGobjActive(newWp, false);
				mTempGObjList.Add(newWp);
			}
		}
		else
		{
			yield return MonoSingleton<RMS>.Inst.LoadEx(GFunction.GetWeaponResName(weaponData.modelID), loadRes, null, null);
			if (loadRes.loadedObj != null)
			{
				newWp = Object.Instantiate(loadRes.loadedObj) as GameObject;
				newWp.transform.parent = mWpPosTrans[(int)weaponData.WeaponKind_L];
				newWp.transform.localPosition = Vector3.zero;
				newWp.transform.localScale = Vector3.one;
				newWp.transform.localEulerAngles = Vector3.zero;
				GameObjectUtil.SetGobjActive(newWp, false);
				mTempGObjList.Add(newWp);
			}
		}
	}

	/// <summary>
	/// Loads the background once, then the old weapon's models, and records their count before
	/// loading the new one so ChangeWeapon can tell the two apart. It hides the HUD and main page
	/// and shows the old models. SetUI redraws the slots, which are now empty. The Invoke calls use
	/// method names as strings, so renaming those methods breaks the timing.
	/// </summary>
	private IEnumerator PlayForgAnimation(int oldID, int newID)
	{
		mIsCanCloseAni = false;
		if (mAniBgPic.mainTexture == null)
		{
			yield return GTextureSys.SetTexture(mAniBgPic, GFunction.GetBgPicFileName(47));
		}
		yield return LoadWeaponModel(oldID);
		mOldCnt = mTempGObjList.Count;
		yield return LoadWeaponModel(newID);
		for (int i = 0; i < mOldCnt; i++)
		{
			GameObjectUtil.SetGobjActive(mTempGObjList[i], true);
		}
		MonoSingleton<UI_MainBottom>.Inst.Show(false);
		MonoSingleton<UI_MainTop>.Inst.Show(false);
		GameObjectUtil.SetGobjActive(mMainPageObj, false);
		SetUI();
		GameObjectUtil.SetGobjActive(mForgAniObj, true);
		MonoSingleton<AudioSys>.Inst.PlaySound(415);
		MonoSingleton<AudioSys>.Inst.PlayMusic(25);
		Invoke("ChangeWeapon", FORGANI_CHANGE_TIME);
		Invoke("PlayForgAniSound", 1f);
		Invoke("EnableCloseAni", FORGANI_TIME);
	}

	/// <summary>
	/// Hides the old weapon's models and shows the new ones, using mOldCnt as the boundary.
	/// </summary>
	private void ChangeWeapon()
	{
		for (int i = 0; i < mOldCnt; i++)
		{
			GameObjectUtil.SetGobjActive(mTempGObjList[i], false);
		}
		for (int j = 0; j < mTempGObjList.Count; j++)
		{
			if (j >= mOldCnt)
			{
				GameObjectUtil.SetGobjActive(mTempGObjList[j], true);
			}
		}
	}

	private void EnableCloseAni()
	{
		mIsCanCloseAni = true;
	}

	/// <summary>
	/// The looping sound is made on the first play and kept; SureCloseAniClick pauses it, and later
	/// plays resume it.
	/// </summary>
	private void PlayForgAniSound()
	{
		if (mForgAniSound == null)
		{
			mForgAniSound = MonoSingleton<AudioSys>.Inst.PlaySound(416);
			mForgAniSound.Loop(true);
		}
		else
		{
			mForgAniSound.Resume();
		}
	}

	private void ClearTempGObjList()
	{
		for (int i = 0; i < mTempGObjList.Count; i++)
		{
			Object.Destroy(mTempGObjList[i]);
		}
		mTempGObjList.Clear();
	}

	/// <summary>
	/// Runs the full check, including coin, before asking for confirmation with the cost in the
	/// message. The OK button is disabled in every case; CancelForg re-enables it through SetBtn.
	/// </summary>
	private void BtnForgOkClick()
	{
		if (ChkForging())
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(10027), GetCostCoin()), SureForg, CancelForg, true);
		}
		EnableBtn(mBtnOk, mLblBtnOk, false);
	}

	/// <summary>
	/// Checks again because the bag or coin may have changed while the box was open. The packet
	/// holds the base weapon's bag and item index, its ID, the target ID, the material count, and
	/// then bag order, bag index and item ID for each material. The request is sent on channel 5,
	/// 25, and the UI locks until ReceiveEqForg runs.
	/// </summary>
	private void SureForg(params int[] praAy)
	{
		if (!ChkForging())
		{
			return;
		}
		TEquipData nowSelEquipData = GetNowSelEquipData();
		byte matCount = 0;
		if (nowSelEquipData.eqID == 0)
		{
			return;
		}
		PacketData pData = new PacketData();
		pData.Push((byte)nowSelEquipData.bagIdx);
		pData.Push((byte)nowSelEquipData.itemIdx);
		pData.Push((ushort)nowSelEquipData.eqID);
		pData.Push((ushort)mMainWpID);
		// The count goes into the packet before the entries, so the slots are counted in a
		// separate first pass.
		for (int i = 0; i < mMaterialItemAy.Length; i++)
		{
			if (mMaterialItemAy[i].itemID != 0)
			{
				matCount++;
			}
		}
		pData.Push(matCount);
		for (int i = 0; i < mMaterialItemAy.Length; i++)
		{
			if (mMaterialItemAy[i].itemID != 0)
			{
				pData.Push(GFunction.GetCardBagOrder(mMaterialItemAy[i].itemParseIdx));
				pData.Push(GFunction.GetCardBagIndex(mMaterialItemAy[i].itemParseIdx));
				pData.Push((ushort)mMaterialItemAy[i].itemID);
			}
		}
		pData.SendMsg(5, 25);
		GData.mSODSocket.StartWaitServer(5, 25, pData, null);
		EnableBtn(mBtnOk, mLblBtnOk, false);
		mIsLock = true;
	}

	private void CancelForg(params int[] praAy)
	{
		SetBtn();
	}

	/// <summary>
	/// Ignored while a request is pending. Sets state 1 and opens the equipment picker, which is
	/// told the current base index when it opens; UI_Bag2 is destroyed when the picker closes.
	/// </summary>
	private void BtnBaseWpClick()
	{
		if (!mIsLock)
		{
			mUIState = 1;
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.modeEquipSel, delegate
			{
				MonoSingleton<UI_Bag2>.Inst.Value_Forging(mBaseWpIdx);
			}, delegate
			{
				UISingleton<UI_Bag2>.CloseAndDestroy();
			}, string.Empty, true, 1);
		}
	}

	private void BtnBaseWpLongClick(GameObject gObj)
	{
		if (mBaseWpIdx != -1)
		{
			MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_Index(EItemHintKind.Weapon, mBaseWpIdx, -99, null);
		}
	}

	/// <summary>
	/// The target list only opens once a base weapon is chosen.
	/// </summary>
	private void BtnMainWpClick()
	{
		if (mBaseWpIdx != -1 && !mIsLock)
		{
			mUIState = 2;
			OpenForgList();
		}
	}

	private void BtnMainWpLongClick(GameObject gObj)
	{
		if (mMainWpID != 0)
		{
			MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_ID(EItemHintKind.Weapon, mMainWpID, null);
		}
	}

	/// <summary>
	/// Reads the row index from the last "_" part of the row name: "ForgItem_3" gives 3, and the
	/// template "ForgItem_Ns_0" gives 0. It then stores the target ID at that index, redraws, and
	/// closes the list page.
	/// </summary>
	private void BtnListClick(GameObject gObj)
	{
		TEquipData nowSelEquipData = GetNowSelEquipData();
		string[] array = gObj.name.Split('_');
		if (array.Length < 2)
		{
			return;
		}
		if (!int.TryParse(array[array.Length - 1], out int result))
		{
			return;
		}
		if (!GFunction.ChkIdxInList(result, GData.mForgingBaseWpDic[(ushort)nowSelEquipData.eqID]))
		{
			return;
		}
		mUIState = 2;
		mMainWpID = GData.mForgingBaseWpDic[(ushort)nowSelEquipData.eqID][result];
		SetUI();
		MonoSingleton<UI_MainBottom>.Inst.closeLvBPage();
	}

	/// <summary>
	/// Card names have at least three parts: "ForgItem_CardObj_3" gives 3, and the template
	/// "ForgItem_CardObj_Ns_0" gives 0.
	/// </summary>
	private void BtnListWpLongClick(GameObject gObj)
	{
		TEquipData nowSelEquipData = GetNowSelEquipData();
		string[] array = gObj.name.Split('_');
		if (array.Length >= 3)
		{
			if (!int.TryParse(array[array.Length - 1], out int result))
			{
				return;
			}
			if (GFunction.ChkIdxInList(result, GData.mForgingBaseWpDic[(ushort)nowSelEquipData.eqID]))
			{
				MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_ID(EItemHintKind.Weapon, GData.mForgingBaseWpDic[(ushort)nowSelEquipData.eqID][result], null);
			}
		}
	}

	/// <summary>
	/// Uses the third part, not the last: "Mask1_Card_2" gives slot 2.
	/// </summary>
	private void BtnMaterialLongClick(GameObject gObj)
	{
		if (mIsLock)
		{
			return;
		}
		string[] array = gObj.name.Split('_');
		if (array.Length >= 3)
		{
			int result = 0;
			if (!int.TryParse(array[2], out result))
			{
				return;
			}
			if (GFunction.ChkIdxInAyRange(result, mMaterialItemAy) && mMaterialItemAy[result].itemID != 0)
			{
				MonoSingleton<UI_CommonUI>.Inst.Value_OpenDetail_ID(EItemHintKind.Item, mMaterialItemAy[result].itemID, null);
			}
		}
	}

	/// <summary>
	/// Clearing the flag first means a second tap during the fade doesn't start another fade.
	/// </summary>
	private void BtnCloseAniClick()
	{
		if (mIsCanCloseAni)
		{
			mIsCanCloseAni = false;
			MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0.2f, SureCloseAniClick);
		}
	}

	/// <summary>
	/// Cancels any Invoke still pending, destroys the models, and restores the HUD and music. It
	/// shows the detail panel that ReceiveEqForg filled, and pauses the looping sound so it can be
	/// resumed later.
	/// </summary>
	private void SureCloseAniClick()
	{
		CancelInvoke();
		GameObjectUtil.SetGobjActive(mForgAniObj, false);
		ClearTempGObjList();
		MonoSingleton<UI_MainBottom>.Inst.Show(true);
		MonoSingleton<UI_MainTop>.Inst.Show(true);
		GameObjectUtil.SetGobjActive(mMainPageObj, true);
		if (mForgAniSound != null)
		{
			mForgAniSound.Pause();
		}
		MonoSingleton<AudioSys>.Inst.StopSound(415);
		GameObjectUtil.SetGobjActive(mDetailObj, true);
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0.2f, null);
		MonoSingleton<AudioSys>.Inst.PlayMusic(2);
	}

	/// <summary>
	/// Hands the forged weapon to UI_EqMachining, opens its page, and destroys this screen.
	/// BtnReformClick does the same after switching that screen to its reform mode.
	/// </summary>
	private void BtnRecastClick()
	{
		MonoSingleton<UI_EqMachining>.Inst.Reset();
		UI_EqMachining.SetEquip(mForgedWpIdx, -1);
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.modeEquipMachining, delegate
		{
			MonoSingleton<UI_EqMachining>.Inst.OpenUI();
		}, delegate
		{
			UISingleton<UI_EqMachining>.CloseAndDestroy();
		}, string.Empty, false, 1);
		UISingleton<UI_EqForging>.CloseAndDestroy();
	}

	private void BtnReformClick()
	{
		MonoSingleton<UI_EqMachining>.Inst.SetUIKindReform();
		UI_EqMachining.SetEquip(mForgedWpIdx, -1);
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.modeEquipMachining, delegate
		{
			MonoSingleton<UI_EqMachining>.Inst.OpenUI();
		}, delegate
		{
			UISingleton<UI_EqMachining>.CloseAndDestroy();
		}, string.Empty, false, 1);
		UISingleton<UI_EqForging>.CloseAndDestroy();
	}

	private void BtnCloseDetailClick()
	{
		GameObjectUtil.SetGobjActive(mDetailObj, false);
	}

	private void BtnHelpClick()
	{
		MonoSingleton<UI_Help>.Inst.OpenAvgHelp(10, 1006);
	}

	/// <summary>
	/// Finds every widget by its path under ResName, so renaming objects in the prefab breaks these
	/// lookups. The list layout is measured from the two template rows: with rows at y 320 and 156,
	/// FORGLIST_DISY is 164. Both templates must exist, and the list starts off screen at HIDEX.
	/// </summary>
	protected override void OnLoadComplete()
	{
		mMainPageObj = GameObject.Find(ResName + "/MainPageGrp");
		mMainPageTrans = mMainPageObj.transform;
		MAINPAGE_POSY = mMainPageTrans.localPosition.y;
		string text = ResName + "/MainPageGrp/ConGrp/";
		mBaseWpItem = new ItemSlot(true);
		mBaseWpItem.itemObj = GameObject.Find(text + "EqList_Up/BaseWpItem/Button");
		mBaseWpItem.lblSelHint1Obj = GameObjectUtil.FindChildGameObjectByName(mBaseWpItem.itemObj, "LblSelHint1");
		mBaseWpItem.lblSelHint2Obj = GameObjectUtil.FindChildGameObjectByName(mBaseWpItem.itemObj, "LblSelHint2");
		mMainWpItem = new ItemSlot(true);
		mMainWpItem.itemObj = GameObject.Find(text + "BottomList/GroupPanel1/WepItem/Button");
		mMainWpItem.addImgObj = GameObjectUtil.FindChildGameObjectByName(mMainWpItem.itemObj, "Add");
		mMainWpItem.lblSelHint1Obj = GameObjectUtil.FindChildGameObjectByName(mMainWpItem.itemObj, "LblSelHint1");
		mMainWpItem.lblSelHint2Obj = GameObjectUtil.FindChildGameObjectByName(mMainWpItem.itemObj, "LblSelHint2");
		text = ResName + "/ForgList/Bottom/List Panel/GroupPanel1/";
		for (int i = 0; i < mMaterialItemAy.Length; i++)
		{
			mMaterialItemAy[i] = new ItemSlot(true);
			mMaterialItemAy[i].itemObj = GameObject.Find(text + "Mask1_Card_" + i);
			mMaterialItemAy[i].lblNum = ComponentUtil.GetComponent<UILabel>(text + "Mask1_Card_" + i + "/Num0Num1");
			G_EventLongClick.Get(mMaterialItemAy[i].itemObj).onLongClick = BtnMaterialLongClick;
		}
		text = ResName + "/ForgList/Bottom/List Panel/Input_Button2/";
		mLblCostCoin = ComponentUtil.GetComponent<UILabel>(text + "CoinIco/CoinLabel");
		mLblNowCoin = ComponentUtil.GetComponent<UILabel>(text + "Own_Coin_Bg/CoinIco/CoinLabel");
		text = ResName + "/ForgList/Bottom/List Panel/OkBtn";
		mBtnOk = ComponentUtil.GetComponent<UIButton>(text);
		mLblBtnOk = ComponentUtil.GetComponent<UILabel>(text + "/Label");
		text = ResName + "/ForgList/Bottom/List Panel";
		mForgListObj = GameObject.Find(text);
		GameObject scrollViewObj = GameObject.Find(text + "/Scroll View");
		mDragListTrans = scrollViewObj.transform;
		mViewDragList = scrollViewObj.GetComponent<UIScrollView>();
		for (int i = 0; i < 2; i++)
		{
			text = ResName + "/ForgList/Bottom/List Panel/Scroll View/ForgItem_Ns_" + i;
			ForgItem forgItem = new ForgItem(true);
			forgItem.itemObj = GameObject.Find(text);
			forgItem.itemTrans = forgItem.itemObj.transform;
			forgItem.wpCardObj = GameObject.Find(text + "/ForgItem_CardObj_Ns_" + i);
			forgItem.lblCost = ComponentUtil.GetComponent<UILabel>(text + "/LblCost");
			forgItem.lblWpName = ComponentUtil.GetComponent<UILabel>(text + "/LblWpName");
			forgItem.lblHint = ComponentUtil.GetComponent<UILabel>(text + "/LblHint");
			forgItem.btnSel = forgItem.itemObj.GetComponent<UIButton>();
			forgItem.matGrpObj = GameObject.Find(text + "/GrpMat");
			forgItem.costGrpObj = GameObject.Find(text + "/GrpCost");
			for (int j = 0; j < forgItem.matCardObjAy.Length; j++)
			{
				forgItem.matCardObjAy[j] = GameObject.Find(text + "/Mask1_Card_" + j);
			}
			GameObjectUtil.SetGobjActive(forgItem.itemObj, false);
			AddBtnEvent(forgItem.itemObj, "BtnListClick", EVENT_CLICK.BTN);
			forgItem.btnCard = G_EventLongClick.Get(forgItem.wpCardObj);
			forgItem.btnCard.onLongClick = BtnListWpLongClick;
			mForgItemList.Add(forgItem);
		}
		FORGLIST_POSY = mDragListTrans.localPosition.y;
		FORGLIST_DISY = Mathf.Abs(mForgItemList[0].itemObj.transform.localPosition.y - mForgItemList[1].itemObj.transform.localPosition.y);
		FORGLIST_OBJ_TOPY = mForgItemList[0].itemObj.transform.localPosition.y;
		mDragListTrans.localPosition = new Vector3(HIDEX, FORGLIST_POSY);
		text = ResName + "/ForgAni";
		mForgAniObj = GameObject.Find(text);
		mAniBgPic = ComponentUtil.GetComponent<UITexture>(text + "/AniBg");
		text += "/WpGrp";
		// Starts at 1: i = 1 finds "/01" for mWpPosTrans[1], and i = 2 fills the dual pair.
		for (int i = 1; i < mWpPosTrans.Length; i++)
		{
			GameObject posObj;
			if (i == 2)
			{
				posObj = GameObject.Find(text + "/10_Ns_1");
				if (posObj != null)
				{
					mWpDualPosTrans[0] = posObj.transform;
				}
				posObj = GameObject.Find(text + "/10_Ns_2");
				if (posObj != null)
				{
					mWpDualPosTrans[1] = posObj.transform;
				}
			}
			else
			{
				posObj = GameObject.Find(text + "/0" + i.ToString("0"));
				if (posObj != null)
				{
					mWpPosTrans[i] = posObj.transform;
				}
			}
		}
		Animation forgAnimation = ComponentUtil.GetComponent<Animation>(text);
		FORGANI_TIME = forgAnimation.clip.length;
		AddBtnEvent(ResName + "/ForgAni", "BtnCloseAniClick", EVENT_CLICK.BTN);
		GameObjectUtil.SetGobjActive(mForgAniObj, false);
		text = ResName + "/DetailPanel";
		mDetailObj = GameObject.Find(text);
		mImgWpKind = ComponentUtil.GetComponent<UISprite>(text + "/Basic/ImgKind");
		mLblWpKind = ComponentUtil.GetComponent<UILabel>(text + "/Basic/LblKind");
		for (int i = 0; i < mImgOrderAy.Length; i++)
		{
			mImgOrderAy[i] = ComponentUtil.GetComponent<UISprite>(text + "/Basic/ImgOrder_0" + i);
		}
		mLblWpRange = ComponentUtil.GetComponent<UILabel>(text + "/Basic/LblRange");
		mLblAtt = ComponentUtil.GetComponent<UILabel>(text + "/Basic/LblAtt");
		mWhoWieldObj = GameObject.Find(text + "/Basic/WhoWieldGrp");
		mLblWhoWieldName = ComponentUtil.GetComponent<UILabel>(text + "/Basic/WhoWieldGrp/LblName");
		mLblWpName = ComponentUtil.GetComponent<UILabel>(text + "/Basic/LblName");
		mDetailWeaponObj = GameObject.Find(text + "/Basic/CardUp_01_Ns");
		for (int i = 0; i < mContentAy.Length; i++)
		{
			mContentAy[i] = new ContentItem(true);
			mContentAy[i].itemObj = GameObject.Find(text + "/Basic/EqList_" + i);
			mContentAy[i].lblContent = ComponentUtil.GetComponent<UILabel>(text + "/Basic/EqList_" + i + "/UIp_071_Con_NBg/Lable");
			mContentAy[i].imgContent = ComponentUtil.GetComponent<UISprite>(text + "/Basic/EqList_" + i + "/UIp_071_Con_NBg");
		}
		AddBtnEvent(text + "/Btn", "BtnCloseDetailClick", EVENT_CLICK.BTN);
		AddBtnEvent(text + "/ReformBtn", "BtnReformClick", EVENT_CLICK.BTN);
		AddBtnEvent(text + "/RecastBtn", "BtnRecastClick", EVENT_CLICK.BTN);
		mBtnReform = ComponentUtil.GetComponent<UIButton>(text + "/ReformBtn");
		mLblBtnReform = ComponentUtil.GetComponent<UILabel>(text + "/ReformBtn/Label");
		GameObjectUtil.SetGobjActive(mDetailObj, false);
		AddBtnEvent(ResName + "/ForgList/Bottom/List Panel/OkBtn", "BtnForgOkClick", EVENT_CLICK.BTN);
		AddBtnEvent(mBaseWpItem.itemObj, "BtnBaseWpClick", EVENT_CLICK.BTN);
		AddBtnEvent(mMainWpItem.itemObj, "BtnMainWpClick", EVENT_CLICK.BTN);
		AddBtnEvent(ResName + "/GuideBtn", "BtnHelpClick", EVENT_CLICK.BTN);
		G_EventLongClick.Get(mBaseWpItem.itemObj).onLongClick = BtnBaseWpLongClick;
		G_EventLongClick.Get(mMainWpItem.itemObj).onLongClick = BtnMainWpLongClick;
	}

	/// <summary>
	/// Redraws from the static state and builds the list only when a base weapon is chosen. State
	/// 3, set by SetEquip, opens the list at once.
	/// </summary>
	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			MonoSingleton<UI_BackGround>.Inst.OpenBg(0);
			SetUI();
			if (mBaseWpIdx != -1)
			{
				SetForgList();
			}
			if (mUIState == 3)
			{
				OpenForgList();
			}
			UI_NoviceTeaching.CheckFirstTimeTeachCompletion(209);
		}
		else
		{
			MonoSingleton<UI_BackGround>.Inst.Show(false);
		}
	}

	/// <summary>
	/// Releases both lists and stops the looping forge sound if one was made.
	/// </summary>
	protected override void OnDestroy()
	{
		mForgItemList.Release();
		mForgItemList = null;
		mTempGObjList.Release();
		mTempGObjList = null;
		if (mForgAniSound != null)
		{
			mForgAniSound.StopSound();
			mForgAniSound = null;
		}
	}

	public void OpenUI()
	{
		Show(true);
	}

	/// <summary>
	/// Back handler that depends on the state. State 0 destroys the screen; 1 returns to the main
	/// page; 2 sets state 0 before sliding the list out, so its callback brings the main page back.
	/// In state 3, BtnBaseWpClick sets state 1 unless locked, so the list's callback takes its
	/// non-zero branch; the main page is snapped to x = 0 directly.
	/// </summary>
	public void CloseUI()
	{
		switch (mUIState)
		{
		case 0:
			UISingleton<UI_EqForging>.CloseAndDestroy();
			break;
		case 1:
			mUIState = 0;
			Show(false);
			GameObjectUtil.SetGobjActive(mMainPageObj, true);
			break;
		case 2:
			mUIState = 0;
			MoveForgList(HIDEX);
			break;
		case 3:
			if (mMainWpID == 0)
			{
				// With no target chosen, the base choice is dropped before the bag picker opens
				// again.
				mBaseWpIdx = -1;
			}
			BtnBaseWpClick();
			MoveForgList(HIDEX);
			TransformUtil.SetLocalPositionX(mMainPageTrans, 0f);
			break;
		}
	}

	/// <summary>
	/// Called with a bag index from outside. -1 clears the base and leaves the state alone. Any
	/// other value sets state 3 so OnShow opens the list. The target is cleared only when the base
	/// changes, since targets depend on the base; SetEquip(5) after 5 keeps it.
	/// </summary>
	public static void SetEquip(int wpIdx)
	{
		int oldIdx = mBaseWpIdx;
		mBaseWpIdx = wpIdx;
		if (mBaseWpIdx == -1)
		{
			return;
		}
		mUIState = 3;
		if (mBaseWpIdx != oldIdx)
		{
			mMainWpID = 0;
		}
	}

	/// <summary>
	/// A first byte other than 1 shows the failure message and unlocks through SetBtn. On success
	/// it reads the new card, stores it, fills the detail panel, moves the base index into
	/// mForgedWpIdx, clears the selection, and starts the animation from the old ID to the new one.
	/// </summary>
	public void ReceiveEqForg(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		if (result != 1)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg("Forging failed.", null);
			SetBtn();
			return;
		}
		byte cardOrder = aMsg.Get<byte>();
		byte cardIndex = aMsg.Get<byte>();
		// Read before mBaseWpIdx is cleared, because GetNowSelEquipData looks up the weapon by
		// that index.
		TEquipData nowSelEquipData = GetNowSelEquipData();
		TWeaponData tWeaponData = GFunction.SocketGet_WeaponCard(aMsg, cardOrder, cardIndex);
		GFunction.SetWeaponData(tWeaponData);
		SetDetail(tWeaponData);
		mForgedWpIdx = mBaseWpIdx;
		mMainWpID = 0;
		mBaseWpIdx = -1;
		CoroutineManager.StartCoroutineEx(PlayForgAnimation(nowSelEquipData.eqID, (ushort)tWeaponData.EquipmentID), false);
	}
}
