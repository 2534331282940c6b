/*
 * A singleton UI page changes one selected piece of equipment in one of three ways: it recasts a
 * weapon's base value, rerolls an item's reform effect groups, or reorders a weapon's attack
 * order. A static page kind and static per-page item indices, written by SetEquip, decide which
 * item GetNowSelEquipData resolves. Every refresh runs SetUI, which calls SetPage, SetEqSel,
 * SetInfo and SetButton in that order. A button click checks the cost and opens a confirm box. The
 * Sure* handler then locks the screen and sends a request, and the matching Receive* handler
 * writes the server's result into the cached item and plays effects whose end callbacks refresh
 * the page and release the lock.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UI_EqMachining : UISingleton<UI_EqMachining>
{
	/// <summary>
	/// BtnTabClick compares these names with the clicked object's name, and any other name falls
	/// back to the recast page.
	/// </summary>
	private const string TAB1 = "G_TabRecast";
	private const string TAB2 = "G_TabReform";
	private const string TAB3 = "G_TabOrder";
	/// <summary>
	/// The page kinds double as indexes into the tab and page arrays, because SetPage compares its
	/// loop index with mUiKind.
	/// </summary>
	private const int UIKIND_RECAST = 0;
	private const int UIKIND_REFORM = 1;
	private const int UIKIND_WPREORDER = 2;
	/// <summary>
	/// A result at or above this share of the maximum counts as a big success. For example, a
	/// maximum of 140 and a result of 133 give 0.95, which qualifies.
	/// </summary>
	private const float BIGSUCCESS_PERCENT = 0.95f;
	private const int PAGE_NUM = 3;
	private UILabel[] mLblTabAy = new UILabel[PAGE_NUM];
	private UISprite[] mImgTabAy = new UISprite[PAGE_NUM];
	private GameObject[] mPageAy = new GameObject[PAGE_NUM];
	private GameObject G_EffPos;
	private GameObject mEqHeadObj;
	private GameObject mHintObj;
	private GameObject mEqNameObj;
	private UILabel mLblEqName;
	private GameObject mRCInfoObj;
	private UILabel mLblCostMoney;
	private UILabel mLblCostCoin;
	private UILabel mLblRCInfoText;
	private UILabel mLblBaseAtk;
	private UIButton mBtnCostMoney;
	private UIButton mBtnCostCoin;
	private UILabel mBtnLblCostMoney;
	private UILabel mBtnLblCostCoin;
	/// <summary>
	/// The highest recast value for the selected weapon, computed in SetInfo. ReceiveRecast
	/// compares the new value with it, so SetInfo must have run for the same weapon first.
	/// </summary>
	private double mMaxVal;
	/// <summary>
	/// The cost type of the last recast request, 0 for coin and nonzero for money. ReceiveRecast
	/// uses it to index recastTimesAy, so it must still hold the value SureRecast stored.
	/// </summary>
	private byte mCostType;
	private GameObject mReformListObj;
	private GameObject mReformInfoObj;
	/// <summary>
	/// Holds two reform groups, and the second is used only when the item's rareVal is above 4.
	/// </summary>
	private ReformGroup[] mReformGrpAy = new ReformGroup[2];
	private UIButton mBtnReformList;
	private UILabel mBtnLblReformList;
	/// <summary>
	/// The template list row. It serves as row 0 itself and is cloned for every later row.
	/// </summary>
	private ReformItem mReformItem;
	/// <summary>
	/// The local y of the template row. Row i is placed mDisY below the previous row.
	/// </summary>
	private float mStartY;
	private float mDisY;
	private GameObject mOrderInfoObj;
	private UISprite[] mImgOrderAy = new UISprite[3];
	private UILabel mLblReOrderCostMoney;
	private UIButton mBtnReOrderCostMoney;
	private UILabel mBtnLblReOrderCostMoney;
	/// <summary>
	/// These are static so that SetEquip, which is static, can record the page and the selection
	/// without a page instance.
	/// </summary>
	private static int mUiKind;
	/// <summary>
	/// Holds the IDs of the reform options whose rarity and equipment type match the selected item,
	/// sorted by CompareReformID. GetReformList fills it.
	/// </summary>
	private static List<ushort> mReformIDList;
	/// <summary>
	/// Each index is -1 when nothing is selected. For reform, SetEquip keeps at most one of the
	/// weapon and armor indices set.
	/// </summary>
	public static int mRecastWpIdx;
	public static int mReformWpIdx;
	public static int mReformArIdx;
	public static int mReOrderWpIdx;

	/// <summary>
	/// Starts on the recast page with nothing selected on any page.
	/// </summary>
	static UI_EqMachining()
	{
		mUiKind = 0;
		mReformIDList = new List<ushort>();
		mRecastWpIdx = -1;
		mReformWpIdx = -1;
		mReformArIdx = -1;
		mReOrderWpIdx = -1;
	}

	/// <summary>
	/// SetButton runs last because it releases the screen lock once the page shows current values.
	/// </summary>
	private void SetUI()
	{
		SetPage();
		SetEqSel();
		SetInfo();
		SetButton();
	}

	/// <summary>
	/// Highlights the tab whose index equals mUiKind and activates only that page, so exactly one
	/// page is visible.
	/// </summary>
	private void SetPage()
	{
		for (int i = 0; i < PAGE_NUM; i++)
		{
			if (mUiKind == i)
			{
				mImgTabAy[i].spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15196);
				GameObjectUtil.SetGobjActive(mPageAy[i], true);
			}
			else
			{
				mImgTabAy[i].spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15172);
				GameObjectUtil.SetGobjActive(mPageAy[i], false);
			}
		}
	}

	/// <summary>
	/// An eqID of 0 means no item was resolved, so the page shows an empty card and the hint
	/// instead of the name.
	/// </summary>
	private void SetEqSel()
	{
		TEquipData data = GetNowSelEquipData();
		if (data.eqID == 0)
		{
			GFunction.SetCardEmpty(mEqHeadObj);
			GameObjectUtil.SetGobjActive(mEqNameObj, false);
			GameObjectUtil.SetGobjActive(mHintObj, true);
			return;
		}
		GFunction.SetCard(mEqHeadObj, data);
		GameObjectUtil.SetGobjActive(mEqNameObj, true);
		GameObjectUtil.SetGobjActive(mHintObj, false);
		mLblEqName.text = data.EqName;
	}

	/// <summary>
	/// Fills the current page's info panel. With no item selected, the recast and reorder pages
	/// show placeholder costs and return early.
	/// </summary>
	private void SetInfo()
	{
		TEquipData nowSelEquipData = GetNowSelEquipData();
		if (mUiKind == UIKIND_RECAST)
		{
			if (nowSelEquipData.eqID == 0)
			{
				GameObjectUtil.SetGobjActive(mRCInfoObj, false);
				mLblCostMoney.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3886);
				mLblCostCoin.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3886);
				mLblRCInfoText.text = GFunction.GetFormatCommStr(10020, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(13652), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(13652));
				return;
			}
			GameObjectUtil.SetGobjActive(mRCInfoObj, true);
			// The argument 1 selects the money price list and 0 selects the coin price list.
			int moneyCost = GetRecastCost(1);
			int coinCost = GetRecastCost(0);
			mLblCostMoney.text = moneyCost.ToString();
			mLblCostCoin.text = coinCost.ToString();
			// The balance is widened to long so it can be compared with the int cost. A cost above
			// the balance turns the label red.
			mLblCostMoney.color = ((moneyCost > (long)(ulong)GData.mRoleData.realMoney) ? Color.red : Color.white);
			mLblCostCoin.color = ((coinCost > (long)(ulong)GData.mRoleData.gameCoin) ? Color.red : Color.white);
			if (GData.mIsInFirstTime)
			{
				// During tutorial 210, before step 1010, the coin cost is wrapped in fixed text
				// and shown white whatever the balance.
				if (UI_NoviceTeaching.CheckFirstTimeTeachStep(210, -1) > 0 && UI_NoviceTeaching.mCurrentStep < 1010)
				{
					mLblCostCoin.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31652) + coinCost.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31662);
					mLblCostCoin.color = Color.white;
				}
				UI_NoviceTeaching.CheckFirstTimeTeach(210, 1011);
			}
			// The maximum is dataMaxBaseVal × (1 + rareVal / 7.5), truncated. For example, 100
			// with rareVal 3 gives 100 × 1.4 = 140.
			mMaxVal = System.Math.Truncate((double)(nowSelEquipData.dataMaxBaseVal * (1f + nowSelEquipData.rareVal / 7.5f)));
			mLblRCInfoText.text = GFunction.GetFormatCommStr(10020, nowSelEquipData.initBaseVal, mMaxVal);
			mLblBaseAtk.text = nowSelEquipData.nowVal.ToString();
		}
		else if (mUiKind == UIKIND_REFORM)
		{
			if (nowSelEquipData.eqID == 0)
			{
				GameObjectUtil.SetGobjActive(mReformInfoObj, false);
			}
			else
			{
				// One reform group always shows, and a second one shows when rareVal is above 4.
				int groupNum = 1;
				GameObjectUtil.SetGobjActive(mReformInfoObj, true);
				GameObjectUtil.SetGobjActive(mReformGrpAy[0].itemObj, true);
				if (nowSelEquipData.rareVal > 4)
				{
					GameObjectUtil.SetGobjActive(mReformGrpAy[1].itemObj, true);
					groupNum = 2;
				}
				else
				{
					GameObjectUtil.SetGobjActive(mReformGrpAy[1].itemObj, false);
				}
				for (int i = 0; i < groupNum; i++)
				{
					// reformData stores four values per group: the reform ID, two effect values,
					// and the reform count that GetReformCost reads. Group 1 therefore starts at
					// index 4.
					int dataIdx = i * 4;
					// A reform ID of 0 marks an empty group, which shows a fixed common string.
					if ((ushort)nowSelEquipData.reformData[dataIdx] != 0)
					{
						mReformGrpAy[i].lblEffText.text = GFunction.GetReformEffectStr((ushort)nowSelEquipData.reformData[dataIdx], X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8128), (ushort)nowSelEquipData.reformData[dataIdx + 1], (ushort)nowSelEquipData.reformData[dataIdx + 2]);
					}
					else
					{
						mReformGrpAy[i].lblEffText.text = GFunction.GetCommStr(10023);
					}
				}
			}
			// The step 1116 prompt is tried only when the step 1105 check returns false.
			if (GData.mIsInFirstTime && !UI_NoviceTeaching.CheckFirstTimeTeach(211, 1105))
			{
				UI_NoviceTeaching.CheckFirstTimeTeach(211, 1116);
			}
		}
		else
		{
			if (nowSelEquipData.eqID == 0)
			{
				GameObjectUtil.SetGobjActive(mOrderInfoObj, false);
				mLblReOrderCostMoney.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3886);
				return;
			}
			GameObjectUtil.SetGobjActive(mOrderInfoObj, true);
			// atkOrderVal decodes to a byte array whose first three entries choose the three order
			// sprites, so that array needs at least three entries.
			byte[] weaponAtkOrderAry = GFunction.GetWeaponAtkOrderAry(nowSelEquipData.atkOrderVal);
			for (int i = 0; i < mImgOrderAy.Length; i++)
			{
				mImgOrderAy[i].spriteName = GFunction.GetWeaponAtkOrder(weaponAtkOrderAry[i]);
			}
			// A reorder always costs 1 money, the same amount that ChkReorder checks and the
			// confirm text shows.
			mLblReOrderCostMoney.text = 1.ToString();
			mLblReOrderCostMoney.color = ((1u > GData.mRoleData.realMoney) ? Color.red : Color.white);
		}
	}

	/// <summary>
	/// Releases the screen lock first, because every cancel and end path returns through this
	/// method.
	/// </summary>
	private void SetButton()
	{
		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
		TEquipData nowSelEquipData = GetNowSelEquipData();
		if (mUiKind == UIKIND_RECAST)
		{
			if (nowSelEquipData.eqID == 0)
			{
				EnableBtn(mBtnCostMoney, mBtnLblCostMoney, false);
				EnableBtn(mBtnCostCoin, mBtnLblCostCoin, false);
			}
			else
			{
				EnableBtn(mBtnCostMoney, mBtnLblCostMoney, true);
				EnableBtn(mBtnCostCoin, mBtnLblCostCoin, true);
			}
			// Tutorial 210, before step 1010, forces the coin button on even when no weapon is
			// selected.
			if (GData.mIsInFirstTime && UI_NoviceTeaching.CheckFirstTimeTeachStep(210, -1) > 0 && UI_NoviceTeaching.mCurrentStep < 1010)
			{
				EnableBtn(mBtnCostCoin, mBtnLblCostCoin, true);
			}
		}
		else if (mUiKind == UIKIND_REFORM)
		{
			// The list button and every visible group button are enabled without checking
			// selection or balance. The balance is checked only when a group button is clicked.
			EnableBtn(mBtnReformList, mBtnLblReformList, true);
			int groupNum = 1;
			if (nowSelEquipData.rareVal > 4)
			{
				groupNum = 2;
			}
			for (int i = 0; i < groupNum; i++)
			{
				int cost = GetReformCost(i);
				EnableBtn(mReformGrpAy[i].btnOk, mReformGrpAy[i].btnLblOk, true);
				mReformGrpAy[i].lblCost.text = cost.ToString();
				mReformGrpAy[i].lblCost.color = ((cost > (long)(ulong)GData.mRoleData.gameCoin) ? Color.red : Color.white);
				if (GData.mIsInFirstTime && UI_NoviceTeaching.CheckFirstTimeTeachStep(211, -1) > 0 && UI_NoviceTeaching.mCurrentStep < 1112)
				{
					mReformGrpAy[i].lblCost.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31652) + cost.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31662);
					mReformGrpAy[i].lblCost.color = Color.white;
					EnableBtn(mReformGrpAy[i].btnOk, mReformGrpAy[i].btnLblOk, true);
				}
			}
		}
		else if (nowSelEquipData.eqID == 0)
		{
			EnableBtn(mBtnReOrderCostMoney, mBtnLblReOrderCostMoney, false);
		}
		else
		{
			EnableBtn(mBtnReOrderCostMoney, mBtnLblReOrderCostMoney, true);
			mLblReOrderCostMoney.color = ((1u > GData.mRoleData.realMoney) ? Color.red : Color.white);
		}
	}

	/// <summary>
	/// Builds one list row per reform ID. It runs only from OnLoadComplete, so the rows reflect
	/// mReformIDList as it was at load. With no IDs, the template row is hidden.
	/// </summary>
	private void SetReformList()
	{
		if (mReformIDList.Count == 0)
		{
			ReformItem emptyItem = AddReformItem(0);
			GameObjectUtil.SetGobjActive(emptyItem.itemObj, false);
			return;
		}
		for (int i = 0; i < mReformIDList.Count; i++)
		{
			ReformItem item = AddReformItem(i);
			TReformData reformData = GFunction.GetReformData(mReformIDList[i]);
			// Options that need a higher role level than the player's are dimmed to 0.4 and show
			// the lock icon.
			if (reformData.plLv <= GData.mRoleData.roleLV)
			{
				item.imgLock.alpha = 0f;
				item.imgDot.alpha = 1f;
				item.lblEffText.alpha = 1f;
				item.lblTitle.alpha = 1f;
			}
			else
			{
				item.imgLock.alpha = 1f;
				item.imgDot.alpha = 0.4f;
				item.lblEffText.alpha = 0.4f;
				item.lblTitle.alpha = 0.4f;
			}
			item.lblTitle.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31674) + reformData.plLv.ToString();
			item.lblEffText.text = GFunction.GetReformEffectStr(reformData.reformID, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8128));
			// Rows stack downward from the template. For example, with mStartY 100 and mDisY 40,
			// row 2 sits at y 20.
			TransformUtil.SetLocalPositionY(item.itemObj.transform, mStartY - (float)i * mDisY);
		}
	}

	/// <summary>
	/// Index 0 returns the template itself. Any other index clones the template under the same
	/// parent at the template's position (the caller moves it afterward) and looks up its widgets
	/// by child name.
	/// </summary>
	private ReformItem AddReformItem(int aIdx)
	{
		if (aIdx == 0)
		{
			return mReformItem;
		}
		ReformItem result = new ReformItem(true);
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(mReformItem.itemObj);
		gameObject.name = "SelectFrame_" + aIdx.ToString();
		gameObject.transform.parent = mReformItem.itemObj.transform.parent;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = mReformItem.itemObj.transform.localPosition;
		result.itemObj = gameObject;
		result.imgDot = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "CIRCLE_dot").GetComponent<UISprite>();
		result.imgLock = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "S_Lock").GetComponent<UISprite>();
		result.lblTitle = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "Text_Lv").GetComponent<UILabel>();
		result.lblEffText = GameObjectUtil.FindChildGameObjectByName(result.itemObj, "IconL_Text_Effect").GetComponent<UILabel>();
		return result;
	}

	/// <summary>
	/// Picks the first price tier whose procTimes bound is at least the number of recasts already
	/// done with this cost type. When no bound fits, the last tier is used. For example, bounds
	/// {3,10,20} with 5 recasts give tier 1, and 25 recasts give tier 2. Returns 0 when there is no
	/// item or the rarity has no price row.
	/// </summary>
	private int GetRecastCost(int costType)
	{
		TEquipData nowSelEquipData = GetNowSelEquipData();
		if (nowSelEquipData.eqID == 0)
		{
			return 0;
		}
		if (!GFunction.ChkIdxInAyRange(nowSelEquipData.rareVal, GData.mEqRecastPriceAy))
		{
			return 0;
		}
		int priceIdx = 0;
		for (int i = 0; i < GData.mEqRecastPriceAy[nowSelEquipData.rareVal].procTimes.Length; i++)
		{
			priceIdx = i;
			if (nowSelEquipData.recastTimesAy[costType] <= GData.mEqRecastPriceAy[nowSelEquipData.rareVal].procTimes[i])
			{
				break;
			}
		}
		if (costType != 0)
		{
			return GData.mEqRecastPriceAy[nowSelEquipData.rareVal].costMoney[priceIdx];
		}
		return GData.mEqRecastPriceAy[nowSelEquipData.rareVal].costCoin[priceIdx];
	}

	/// <summary>
	/// Uses the same tier rule as GetRecastCost, but counts with the chosen group's own reform
	/// count, at offset 3 of its four-value block. It always charges coin.
	/// </summary>
	private int GetReformCost(int reformIdx)
	{
		TEquipData nowSelEquipData = GetNowSelEquipData();
		if (nowSelEquipData.eqID == 0)
		{
			return 0;
		}
		int priceIdx = 0;
		// Reading this value needs an item, so it comes after the eqID check. The price table's
		// range is checked only after it.
		int reformTimes = (ushort)nowSelEquipData.reformData[reformIdx * 4 + 3];
		if (!GFunction.ChkIdxInAyRange(nowSelEquipData.rareVal, GData.mEqReformPriceAy))
		{
			return 0;
		}
		for (int i = 0; i < GData.mEqReformPriceAy[nowSelEquipData.rareVal].procTimes.Length; i++)
		{
			priceIdx = i;
			if (reformTimes <= GData.mEqReformPriceAy[nowSelEquipData.rareVal].procTimes[i])
			{
				break;
			}
		}
		return GData.mEqReformPriceAy[nowSelEquipData.rareVal].costCoin[priceIdx];
	}

	/// <summary>
	/// Rebuilds the option list from every reform entry with the same rareVal and equipment type as
	/// the selected item. The list is sorted only when it is non-empty.
	/// </summary>
	private static void GetReformList()
	{
		TEquipData nowSelEquipData = GetNowSelEquipData();
		mReformIDList.Clear();
		foreach (TReformData reformData in GData.mReformDataDic.Values)
		{
			if (nowSelEquipData.rareVal != reformData.rareVal)
			{
				continue;
			}
			if (nowSelEquipData.eqWieldKind != reformData.eqType)
			{
				continue;
			}
			mReformIDList.Add(reformData.reformID);
		}
		if (mReformIDList.Count > 0)
		{
			mReformIDList.Sort(CompareReformID);
		}
	}

	/// <summary>
	/// Resolves the selected item for the current page. A found item is used only when its Index
	/// equals the stored index. Otherwise the default data is returned, and callers treat eqID 0 as
	/// no selection.
	/// </summary>
	private static TEquipData GetNowSelEquipData()
	{
		TEquipData result = new TEquipData(true);
		if (mUiKind == UIKIND_RECAST)
		{
			TWeaponData weaponData = GFunction.FindWeaponByIndex(mRecastWpIdx);
			if ((int)weaponData.Index == mRecastWpIdx)
			{
				result.SetData(weaponData);
			}
		}
		else if (mUiKind == UIKIND_REFORM)
		{
			// On the reform page the weapon index takes priority. The armor index is used only
			// when no weapon is selected.
			if (mReformWpIdx != -1)
			{
				TWeaponData weaponData = GFunction.FindWeaponByIndex(mReformWpIdx);
				if ((int)weaponData.Index == mReformWpIdx)
				{
					result.SetData(weaponData);
				}
			}
			else if (mReformArIdx != -1)
			{
				TArmorData armorData = GFunction.FindEquipmentByIndex(mReformArIdx);
				if ((int)armorData.Index == mReformArIdx)
				{
					result.SetData(armorData);
				}
			}
		}
		else
		{
			TWeaponData weaponData = GFunction.FindWeaponByIndex(mReOrderWpIdx);
			if ((int)weaponData.Index == mReOrderWpIdx)
			{
				result.SetData(weaponData);
			}
		}
		return result;
	}

	/// <summary>
	/// During the tutorial the check always passes. Otherwise a nonzero cost type is checked
	/// against crystal and 0 against coin, with SetButton passed as the check's callback.
	/// </summary>
	private bool ChkRecast(int costType)
	{
		if (GData.mIsInFirstTime)
		{
			return true;
		}
		int cost = GetRecastCost(costType);
		if (costType != 0)
		{
			return GFunction.IsCrystalEnough((uint)cost, null, SetButton, EProductType.All, string.Empty);
		}
		return GFunction.IsCoinEnough((uint)cost, null, SetButton, EProductType.All, string.Empty);
	}

	/// <summary>
	/// Besides the coin check, this fails when the selected item has no reform options listed.
	/// </summary>
	private bool ChkReform(int reformIdx)
	{
		if (GData.mIsInFirstTime)
		{
			return true;
		}
		int cost = GetReformCost(reformIdx);
		if (!GFunction.IsCoinEnough((uint)cost, null, CancelReformNowCoin, EProductType.All, string.Empty))
		{
			return false;
		}
		if (mReformIDList.Count <= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reorder always checks a fixed 1 crystal and has no tutorial bypass.
	/// </summary>
	private bool ChkReorder()
	{
		return GFunction.IsCrystalEnough(1u, null, SetButton, EProductType.All, string.Empty);
	}

	/// <summary>
	/// The main result effect calls this when it ends. OnBtnUpCoinEffEnd is invoked by name after
	/// effTime, so renaming that method breaks the call.
	/// </summary>
	private void OnEffEnd(float effTime)
	{
		base.Invoke("OnBtnUpCoinEffEnd", effTime);
	}

	/// <summary>
	/// A result's effect has ended: the page shows the new values and its buttons, and the screen
	/// lock taken in the Sure* methods is released (SetButton).
	/// </summary>
	private void OnBtnUpCoinEffEnd()
	{
		SetUI();
	}

	/// <summary>
	/// Refreshes the info panel half a second before the value effect's reported time, so the new
	/// values are already in place when the effect clears.
	/// </summary>
	private void OnEff1End(float effTime)
	{
		base.Invoke("ShowEff_ToPageUp_End", effTime - 0.5f);
	}

	/// <summary>
	/// The effect on the changed value is about to end: the page shows the new values under it.
	/// </summary>
	private void ShowEff_ToPageUp_End()
	{
		SetInfo();
	}

	/// <summary>
	/// Switches the page kind from the clicked tab's name and redraws the whole page for that kind.
	/// </summary>
	private void BtnTabClick(GameObject gObj)
	{
		switch (gObj.name)
		{
		case TAB1:
			mUiKind = UIKIND_RECAST;
			break;
		case TAB2:
			mUiKind = UIKIND_REFORM;
			break;
		case TAB3:
			mUiKind = UIKIND_WPREORDER;
			break;
		default:
			mUiKind = UIKIND_RECAST;
			break;
		}
		SetUI();
	}

	/// <summary>
	/// Opens the weapon bag for recast and reorder, or the equipment bag for reform, and passes in
	/// the current selection. Closing that page destroys UI_Bag2.
	/// </summary>
	private void BtnEqSelClick()
	{
		if (mUiKind == UIKIND_RECAST)
		{
			if (GData.mIsInFirstTime)
			{
				UI_NoviceTeaching.CheckFirstTimeTeach(210, 1005);
			}
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.WeaponBag, () => MonoSingleton<UI_Bag2>.Inst.Value_Recast(mRecastWpIdx), () => UISingleton<UI_Bag2>.CloseAndDestroy(), string.Empty, true, 1);
		}
		else if (mUiKind == UIKIND_REFORM)
		{
			if (GData.mIsInFirstTime)
			{
				UI_NoviceTeaching.CheckFirstTimeTeach(211, 1107);
			}
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.EquipBag, () => MonoSingleton<UI_Bag2>.Inst.Value_Equip_Select(mReformWpIdx, mReformArIdx, UI_Bag2.E_BagState.EqReform), () => UISingleton<UI_Bag2>.CloseAndDestroy(), string.Empty, true, 1);
		}
		else
		{
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.WeaponBag, () => MonoSingleton<UI_Bag2>.Inst.Value_ReOrder(mReOrderWpIdx), () => UISingleton<UI_Bag2>.CloseAndDestroy(), string.Empty, true, 1);
		}
	}

	/// <summary>
	/// Both recast buttons are disabled whether or not the check passes. SetButton re-enables them
	/// through the confirm, cancel or check callbacks.
	/// </summary>
	private void BtnRecastMoneyClick()
	{
		if (ChkRecast(1))
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(10022), GetRecastCost(1)), SureRecast, CancelRecast, true, new int[] { 1 });
		}
		EnableBtn(mBtnCostCoin, mBtnLblCostCoin, false);
		EnableBtn(mBtnCostMoney, mBtnLblCostMoney, false);
	}

	private void BtnRecastCoinClick()
	{
		// In the tutorial at step 1009, the confirm box is skipped and the coin recast is sent
		// directly.
		if (GData.mIsInFirstTime && UI_NoviceTeaching.CheckFirstTimeTeach(210, 1009))
		{
			EnableBtn(mBtnCostCoin, mBtnLblCostCoin, false);
			EnableBtn(mBtnCostMoney, mBtnLblCostMoney, false);
			SureRecast(0);
			return;
		}
		if (ChkRecast(0))
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(10021), GetRecastCost(0)), SureRecast, CancelRecast, true, new int[] { 0 });
		}
		EnableBtn(mBtnCostCoin, mBtnLblCostCoin, false);
		EnableBtn(mBtnCostMoney, mBtnLblCostMoney, false);
	}

	/// <summary>
	/// Locks the screen before any check, and each cancel path returns through SetButton, which
	/// unlocks it. The request sends bag index, item index, eqID, cost type and cost as message
	/// 5/23, and CancelLock is handed to the server wait.
	/// </summary>
	private void SureRecast(params int[] praAy)
	{
		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
		if (praAy.Length <= 0)
		{
			CancelRecast();
			return;
		}
		// Stored before sending because ReceiveRecast needs it to update the right recast count.
		mCostType = (byte)praAy[0];
		if (!ChkRecast(mCostType))
		{
			CancelRecast();
			return;
		}
		PacketData packet = new PacketData();
		TEquipData nowSelEquipData = GetNowSelEquipData();
		packet.Push<byte>((byte)nowSelEquipData.bagIdx, false);
		packet.Push<byte>((byte)nowSelEquipData.itemIdx, false);
		packet.Push<ushort>((ushort)nowSelEquipData.eqID, false);
		packet.Push<byte>(mCostType, false);
		packet.Push<uint>((uint)GetRecastCost(mCostType), false);
		packet.SendMsg(5, 23, false);
		GData.mSODSocket.StartWaitServer(5, 23, packet, CancelLock);
	}

	/// <summary>
	/// Handed to StartWaitServer. It unlocks the screen and restores the buttons without changing
	/// any data.
	/// </summary>
	private void CancelLock()
	{
		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
		SetButton();
	}

	private void CancelRecast(params int[] praAy)
	{
		SetButton();
	}

	/// <summary>
	/// Tutorial 211 at step 1114 sends the first group's reform without a confirm box. Otherwise
	/// this follows the same check-and-confirm flow as group 1.
	/// </summary>
	private void BtnReform0Click()
	{
		if (GData.mIsInFirstTime && UI_NoviceTeaching.CheckFirstTimeTeach(211, 1114))
		{
			for (int i = 0; i < mReformGrpAy.Length; i++)
			{
				EnableBtn(mReformGrpAy[i].btnOk, mReformGrpAy[i].btnLblOk, false);
			}
			EnableBtn(mBtnReformList, mBtnLblReformList, false);
			SureReform(0);
			return;
		}
		if (ChkReform(0))
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(10024), GetReformCost(0)), SureReform, CancelReform, true, new int[] { 0 });
		}
		for (int i = 0; i < mReformGrpAy.Length; i++)
		{
			EnableBtn(mReformGrpAy[i].btnOk, mReformGrpAy[i].btnLblOk, false);
		}
		EnableBtn(mBtnReformList, mBtnLblReformList, false);
	}

	/// <summary>
	/// Has no tutorial path. All group buttons and the list button are disabled until SetButton
	/// runs again.
	/// </summary>
	private void BtnReform1Click()
	{
		if (ChkReform(1))
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(10024), GetReformCost(1)), SureReform, CancelReform, true, new int[] { 1 });
		}
		for (int i = 0; i < mReformGrpAy.Length; i++)
		{
			EnableBtn(mReformGrpAy[i].btnOk, mReformGrpAy[i].btnLblOk, false);
		}
		EnableBtn(mBtnReformList, mBtnLblReformList, false);
	}

	/// <summary>
	/// Rechecks cost and options after confirmation, since the balance may have changed while the
	/// box was open. Sends message 5/24.
	/// </summary>
	private void SureReform(params int[] praAy)
	{
		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
		if (praAy.Length <= 0)
		{
			CancelReform();
			return;
		}
		byte reformIdx = (byte)praAy[0];
		if (!ChkReform(reformIdx))
		{
			CancelReform();
			return;
		}
		PacketData packet = new PacketData();
		TEquipData nowSelEquipData = GetNowSelEquipData();
		// Cancels and returns when the selected item is no longer present.
		if (nowSelEquipData.eqID == 0)
		{
			CancelReform();
			return;
		}
		packet.Push<byte>((byte)nowSelEquipData.bagType, false);
		packet.Push<byte>((byte)nowSelEquipData.bagIdx, false);
		packet.Push<byte>((byte)nowSelEquipData.itemIdx, false);
		packet.Push<ushort>((ushort)nowSelEquipData.eqID, false);
		// The group is sent 1-based, and ReceiveReform subtracts 1 to recover the array position.
		packet.Push<byte>((byte)(reformIdx + 1), false);
		packet.Push<uint>((uint)GetReformCost(reformIdx), false);
		packet.SendMsg(5, 24, false);
		GData.mSODSocket.StartWaitServer(5, 24, packet, CancelLock);
	}

	private void CancelReform(params int[] praAy)
	{
		SetButton();
	}

	/// <summary>
	/// The coin check in ChkReform uses this as its callback. It only redraws the buttons.
	/// </summary>
	private void CancelReformNowCoin()
	{
		SetButton();
	}

	/// <summary>
	/// Showing and hiding the option list also advances tutorial 211, to step 1111 on open and step
	/// 1113 on close.
	/// </summary>
	private void BtnReformListClick()
	{
		if (GData.mIsInFirstTime)
		{
			UI_NoviceTeaching.CheckFirstTimeTeach(211, 1111);
		}
		GameObjectUtil.SetGobjActive(mReformListObj, true);
	}

	private void BtnCloseReformListClick()
	{
		if (GData.mIsInFirstTime)
		{
			UI_NoviceTeaching.CheckFirstTimeTeach(211, 1113);
		}
		GameObjectUtil.SetGobjActive(mReformListObj, false);
	}

	/// <summary>
	/// Disables the reorder button after the click. SetButton re-enables it through the confirm,
	/// cancel or check callbacks.
	/// </summary>
	private void BtnReOrderMoneyClick()
	{
		if (ChkReorder())
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(10038), 1), SureReorder, CancelReorder, true, new int[0]);
		}
		EnableBtn(mBtnReOrderCostMoney, mBtnLblReOrderCostMoney, false);
	}

	/// <summary>
	/// Unlike recast and reform, this sends without a tutorial bypass or an empty-item check.
	/// Message 5/26 carries bag index, item index and eqID.
	/// </summary>
	private void SureReorder(params int[] praAy)
	{
		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
		if (!ChkReorder())
		{
			CancelReorder();
			return;
		}
		PacketData packet = new PacketData();
		TEquipData nowSelEquipData = GetNowSelEquipData();
		packet.Push<byte>((byte)nowSelEquipData.bagIdx, false);
		packet.Push<byte>((byte)nowSelEquipData.itemIdx, false);
		packet.Push<ushort>((ushort)nowSelEquipData.eqID, false);
		packet.SendMsg(5, 26, false);
		GData.mSODSocket.StartWaitServer(5, 26, packet, CancelLock);
	}

	private void CancelReorder(params int[] praAy)
	{
		SetButton();
	}

	/// <summary>
	/// Opens the help topic that matches the current page kind.
	/// </summary>
	private void BtnHelpClick()
	{
		if (mUiKind == UIKIND_RECAST)
		{
			MonoSingleton<UI_Help>.Inst.OpenAvgHelp(10, 1003);
		}
		else if (mUiKind == UIKIND_REFORM)
		{
			MonoSingleton<UI_Help>.Inst.OpenAvgHelp(10, 1004);
		}
		else
		{
			MonoSingleton<UI_Help>.Inst.OpenAvgHelp(10, 1005);
		}
	}

	/// <summary>
	/// Registers the button handlers, finds every widget by scene path, measures the list row
	/// spacing, and builds the option list. SetUI runs only at the end because every Set* method
	/// reads these fields.
	/// </summary>
	protected override void OnLoadComplete()
	{
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31856), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31904), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31930), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31904), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31978), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31904), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32024), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28364), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32066), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32134), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32176), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32242), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32282), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32366), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32406), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32466), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32516), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32604), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32638), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32726), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32760), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32828), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28478), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28496), 0);
		mLblTabAy[0] = ComponentUtil.GetComponent<UILabel>(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32872));
		mLblTabAy[1] = ComponentUtil.GetComponent<UILabel>(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(32942));
		mLblTabAy[2] = ComponentUtil.GetComponent<UILabel>(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33012));
		mLblTabAy[0].color = GConst.CLR_TAB_TEXT;
		mLblTabAy[1].color = GConst.CLR_TAB_TEXT;
		mLblTabAy[2].color = GConst.CLR_TAB_TEXT;
		mImgTabAy[0] = ComponentUtil.GetComponent<UISprite>(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33080));
		mImgTabAy[1] = ComponentUtil.GetComponent<UISprite>(ResName + "/G_TabBtns/G_BtnTabReform/S_TabReform");
		mImgTabAy[2] = ComponentUtil.GetComponent<UISprite>(ResName + "/G_TabBtns/G_BtnTabOrder/S_TabOrder");
		mPageAy[0] = GameObject.Find(ResName + "/G_PageRecast");
		mPageAy[1] = GameObject.Find(ResName + "/G_PageReform");
		mPageAy[2] = GameObject.Find(ResName + "/G_PageOrder");
		G_EffPos = GameObject.Find(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33388));
		string path = ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33408);
		mEqHeadObj = GameObject.Find(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28730));
		mHintObj = GameObject.Find(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28688));
		mEqNameObj = GameObject.Find(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28648));
		mLblEqName = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28648));
		path = ResName + "/G_PageRecast";
		mRCInfoObj = GameObject.Find(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28670));
		mLblCostMoney = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33434));
		mLblCostCoin = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33486));
		mLblRCInfoText = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33534));
		mLblBaseAtk = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33560));
		mBtnCostMoney = ComponentUtil.GetComponent<UIButton>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33598));
		mBtnCostCoin = ComponentUtil.GetComponent<UIButton>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33626));
		mBtnLblCostMoney = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33652));
		mBtnLblCostCoin = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33696));
		path = ResName + "/G_PageReform";
		mReformInfoObj = GameObject.Find(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28670));
		mReformListObj = GameObject.Find(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33738));
		// The option list starts hidden and is shown by BtnReformListClick.
		GameObjectUtil.SetGobjActive(mReformListObj, false);
		mBtnReformList = ComponentUtil.GetComponent<UIButton>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33782));
		mBtnLblReformList = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33826));
		for (int i = 0; i < mReformGrpAy.Length; i++)
		{
			path = ResName + "/G_PageReform/G_InfoFrame/G_RstRefine/G_Refine" + i.ToString();
			mReformGrpAy[i] = new ReformGroup(true);
			mReformGrpAy[i].itemObj = GameObject.Find(path);
			mReformGrpAy[i].lblCost = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33962));
			mReformGrpAy[i].btnOk = ComponentUtil.GetComponent<UIButton>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28282));
			mReformGrpAy[i].btnLblOk = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(29102));
			mReformGrpAy[i].lblEffText = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(33980));
			mReformGrpAy[i].effObj = GameObject.Find(path + "/G_EffPos");
		}
		path = ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(34036);
		mReformItem = new ReformItem(true);
		mReformItem.itemObj = GameObject.Find(path);
		mReformItem.imgDot = GameObjectUtil.FindChildGameObjectByName(mReformItem.itemObj, "CIRCLE_dot").GetComponent<UISprite>();
		mReformItem.imgLock = GameObjectUtil.FindChildGameObjectByName(mReformItem.itemObj, "S_Lock").GetComponent<UISprite>();
		mReformItem.lblTitle = GameObjectUtil.FindChildGameObjectByName(mReformItem.itemObj, "Text_Lv").GetComponent<UILabel>();
		mReformItem.lblEffText = GameObjectUtil.FindChildGameObjectByName(mReformItem.itemObj, "IconL_Text_Effect").GetComponent<UILabel>();
		path = ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(34118);
		GameObject nextItemObj = GameObject.Find(path);
		mStartY = mReformItem.itemObj.transform.localPosition.y;
		// The spacing is the distance between the template and a second scene row. That second row
		// is then hidden, because SetReformList makes clones instead.
		mDisY = Math.Abs(mReformItem.itemObj.transform.localPosition.y - nextItemObj.transform.localPosition.y);
		GameObjectUtil.SetGobjActive(nextItemObj, false);
		path = ResName + "/G_PageOrder";
		mOrderInfoObj = GameObject.Find(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(34200));
		for (int i = 0; i < mImgOrderAy.Length; i++)
		{
			mImgOrderAy[i] = ComponentUtil.GetComponent<UISprite>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(34220) + (i + 1).ToString());
		}
		mLblReOrderCostMoney = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(34244));
		mBtnReOrderCostMoney = ComponentUtil.GetComponent<UIButton>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(34298));
		mBtnLblReOrderCostMoney = ComponentUtil.GetComponent<UILabel>(path + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(34328));
		SetReformList();
		SetUI();
	}

	/// <summary>
	/// Hides the shared background when the page hides. On show, it opens the background and tries
	/// tutorial step 1110 only when the three earlier checks all return false.
	/// </summary>
	protected override void OnShow(bool isShow)
	{
		if (!isShow)
		{
			MonoSingleton<UI_BackGround>.Inst.Show(false);
			return;
		}
		MonoSingleton<UI_BackGround>.Inst.OpenBg(0);
		if (GData.mIsInFirstTime && !UI_NoviceTeaching.CheckFirstTimeTeach(210, 1003) && !UI_NoviceTeaching.CheckFirstTimeTeach(210, 1008) && !UI_NoviceTeaching.CheckFirstTimeTeach(211, 1104))
		{
			UI_NoviceTeaching.CheckFirstTimeTeach(211, 1110);
		}
	}

	public void OpenUI()
	{
		Show(true);
	}

	/// <summary>
	/// Resets only the page kind. The stored item selections stay unchanged.
	/// </summary>
	public void Reset()
	{
		mUiKind = 0;
	}

	public void SetUIKindReform()
	{
		mUiKind = 1;
	}

	/// <summary>
	/// The reply starts with a result byte, where 1 means success, followed by bag index, item
	/// index and eqID. The new value and the recast count are read only when the cached weapon
	/// matches eqID.
	/// </summary>
	public void ReceiveRecast(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>(false);
		if (result != 1)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31636), null, new int[0]);
			return;
		}
		byte bagIdx = aMsg.Get<byte>(false);
		byte itemIdx = aMsg.Get<byte>(false);
		ushort eqID = aMsg.Get<ushort>(false);
		int cardIndex = GFunction.GetCardIndex(bagIdx, itemIdx);
		TWeaponData weaponData = GFunction.FindWeaponByIndex(cardIndex);
		if ((ushort)weaponData.EquipmentID == eqID)
		{
			weaponData.AtkAdd = aMsg.Get<ushort>(false);
			weaponData.recastTimesAy[mCostType] = aMsg.Get<byte>(false);
			GFunction.SetWeaponData(weaponData);
		}
		if (GData.mIsInFirstTime)
		{
			UI_NoviceTeaching.CheckFirstTimeTeach(210, 1010);
		}
		// Reaching exactly mMaxVal plays the top effect and both sounds. A ratio of at least 0.95
		// plays the big effect, and anything lower plays the normal one. Every branch schedules
		// OnEffEnd and OnEff1End.
		if ((ushort)weaponData.AtkAdd == mMaxVal)
		{
			EffectManager.PlayEft(4003, G_EffPos, 0f, 0f, OnEffEnd);
			EffectManager.PlayEft(4006, mLblBaseAtk.gameObject, 0f, 0f, OnEff1End);
			MonoSingleton<AudioSys>.Inst.PlaySound(8);
			MonoSingleton<AudioSys>.Inst.PlaySound(119);
		}
		else if ((float)(ushort)weaponData.AtkAdd / mMaxVal >= BIGSUCCESS_PERCENT)
		{
			EffectManager.PlayEft(4002, G_EffPos, 0f, 0f, OnEffEnd);
			EffectManager.PlayEft(4006, mLblBaseAtk.gameObject, 0f, 0f, OnEff1End);
			MonoSingleton<AudioSys>.Inst.PlaySound(8);
		}
		else
		{
			EffectManager.PlayEft(4001, G_EffPos, 0f, 0f, OnEffEnd);
			EffectManager.PlayEft(4005, mLblBaseAtk.gameObject, 0f, 0f, OnEff1End);
			MonoSingleton<AudioSys>.Inst.PlaySound(119);
		}
	}

	/// <summary>
	/// After the header, the reply carries group number, reform ID, two effect values and a byte
	/// count. They are written into the weapon or armor's four-value block when the cached item
	/// matches eqID.
	/// </summary>
	public void ReceiveReform(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>(false);
		if (result != 1)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31636), null, new int[0]);
			return;
		}
		byte bagType = aMsg.Get<byte>(false);
		byte bagIdx = aMsg.Get<byte>(false);
		byte itemIdx = aMsg.Get<byte>(false);
		ushort eqID = aMsg.Get<ushort>(false);
		byte groupNo = aMsg.Get<byte>(false);
		ushort reformID = aMsg.Get<ushort>(false);
		ushort effValue1 = aMsg.Get<ushort>(false);
		ushort effValue2 = aMsg.Get<ushort>(false);
		byte effValue3 = aMsg.Get<byte>(false);
		int cardIndex = GFunction.GetCardIndex(bagIdx, itemIdx);
		// groupNo is 1-based. Group 2 maps to offset 4.
		int dataIdx = (groupNo - 1) * 4;
		EBagType eBagType = (EBagType)bagType;
		if (eBagType == EBagType.Weapon)
		{
			TWeaponData weaponData = GFunction.FindWeaponByIndex(cardIndex);
			if ((ushort)weaponData.EquipmentID == eqID)
			{
				weaponData.AddAble[dataIdx] = reformID;
				weaponData.AddAble[dataIdx + 1] = effValue1;
				weaponData.AddAble[dataIdx + 2] = effValue2;
				weaponData.AddAble[dataIdx + 3] = (ushort)effValue3;
				GFunction.SetWeaponData(weaponData);
			}
		}
		else if (eBagType == EBagType.Armor)
		{
			TArmorData armorData = GFunction.FindEquipmentByIndex(cardIndex);
			if ((ushort)armorData.EquipmentID == eqID)
			{
				armorData.AddAble[dataIdx] = reformID;
				armorData.AddAble[dataIdx + 1] = effValue1;
				armorData.AddAble[dataIdx + 2] = effValue2;
				armorData.AddAble[dataIdx + 3] = (ushort)effValue3;
				GFunction.SetEquipmentData(armorData);
			}
		}
		if (GData.mIsInFirstTime)
		{
			UI_NoviceTeaching.CheckFirstTimeTeach(211, 1115);
		}
		// successLv becomes 2 when effValue1 equals an effect's maximum, or 1 when it reaches 95%
		// of it. For example, a maximum of 20 and a value of 19 give 1. effGrp1 is checked after
		// effGrp0 and overrides its result when it applies.
		TReformData reformData = GFunction.GetReformData(reformID);
		byte successLv = 0;
		if (reformData.reformID == reformID)
		{
			if (reformData.effGrp0[0] != 0 && reformData.effGrp0[2] != 0)
			{
				if (reformData.effGrp0[2] == effValue1)
				{
					successLv = 2;
				}
				else if ((float)effValue1 / (float)reformData.effGrp0[2] >= BIGSUCCESS_PERCENT)
				{
					successLv = 1;
				}
			}
			if (reformData.effGrp1[0] != 0 && reformData.effGrp1[2] != 0)
			{
				if (reformData.effGrp1[2] == effValue1)
				{
					successLv = 2;
				}
				else if ((float)effValue1 / (float)reformData.effGrp1[2] >= BIGSUCCESS_PERCENT)
				{
					successLv = 1;
				}
			}
		}
		// The group's effect anchor is indexed by groupNo - 1, so a group number outside 1 or 2
		// would fall outside the two groups.
		if (successLv == 1)
		{
			MonoSingleton<AudioSys>.Inst.PlaySound(17);
			EffectManager.PlayEft(4002, G_EffPos, 0f, 0f, OnEffEnd);
			EffectManager.PlayEft(4008, mReformGrpAy[groupNo - 1].effObj, 0f, 0f, OnEff1End);
		}
		else if (successLv == 2)
		{
			MonoSingleton<AudioSys>.Inst.PlaySound(17);
			EffectManager.PlayEft(4003, G_EffPos, 0f, 0f, OnEffEnd);
			EffectManager.PlayEft(4008, mReformGrpAy[groupNo - 1].effObj, 0f, 0f, OnEff1End);
		}
		else
		{
			MonoSingleton<AudioSys>.Inst.PlaySound(121);
			EffectManager.PlayEft(4001, G_EffPos, 0f, 0f, OnEffEnd);
			EffectManager.PlayEft(4007, mReformGrpAy[groupNo - 1].effObj, 0f, 0f, OnEff1End);
		}
	}

	/// <summary>
	/// On success it stores the new order byte when the cached weapon matches eqID. It always plays
	/// the normal effect, anchored on the first order sprite.
	/// </summary>
	public void ReceiveReorder(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>(false);
		if (result != 1)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(31636), null, new int[0]);
			return;
		}
		byte bagIdx = aMsg.Get<byte>(false);
		byte itemIdx = aMsg.Get<byte>(false);
		ushort eqID = aMsg.Get<ushort>(false);
		int cardIndex = GFunction.GetCardIndex(bagIdx, itemIdx);
		TWeaponData weaponData = GFunction.FindWeaponByIndex(cardIndex);
		if ((ushort)weaponData.EquipmentID == eqID)
		{
			weaponData.AtkOrderVal = aMsg.Get<byte>(false);
			GFunction.SetWeaponData(weaponData);
		}
		EffectManager.PlayEft(4001, G_EffPos, 0f, 0f, OnEffEnd);
		EffectManager.PlayEft(4005, mImgOrderAy[0].gameObject, 0f, 0f, OnEff1End);
		MonoSingleton<AudioSys>.Inst.PlaySound(119);
	}

	/// <summary>
	/// Stores the index under the current page kind. On the reform page it keeps a weapon over an
	/// armor, clears the other index, and rebuilds mReformIDList. The list rows are not rebuilt
	/// here.
	/// </summary>
	public static void SetEquip(int wpIdx, int arIdx)
	{
		if (mUiKind == UIKIND_RECAST)
		{
			mRecastWpIdx = wpIdx;
			return;
		}
		if (mUiKind != UIKIND_REFORM)
		{
			mReOrderWpIdx = wpIdx;
			return;
		}
		if (wpIdx != -1)
		{
			mReformWpIdx = wpIdx;
			mReformArIdx = -1;
		}
		else if (arIdx != -1)
		{
			mReformArIdx = arIdx;
			mReformWpIdx = -1;
		}
		else
		{
			mReformWpIdx = -1;
			mReformArIdx = -1;
		}
		GetReformList();
	}

	/// <summary>
	/// Orders options by required level, then by the first effect of each group, then by reformID.
	/// Every tie is therefore resolved and the sort is stable across calls.
	/// </summary>
	private static int CompareReformID(ushort aID, ushort bID)
	{
		TReformData aData = GFunction.GetReformData(aID);
		TReformData bData = GFunction.GetReformData(bID);
		if (aData.plLv < bData.plLv)
		{
			return -1;
		}
		if (aData.plLv > bData.plLv)
		{
			return 1;
		}
		if (aData.effGrp0[0] < bData.effGrp0[0])
		{
			return -1;
		}
		if (aData.effGrp0[0] > bData.effGrp0[0])
		{
			return 1;
		}
		if (aData.effGrp1[0] < bData.effGrp1[0])
		{
			return -1;
		}
		if (aData.effGrp1[0] > bData.effGrp1[0])
		{
			return 1;
		}
		return aData.reformID.CompareTo(bData.reformID);
	}

	/// <summary>
	/// Holds the widgets of one reform group on the reform page. The bool constructor only sets
	/// every field to null before OnLoadComplete fills them.
	/// </summary>
	private struct ReformGroup
	{
		public GameObject itemObj;

		public GameObject effObj;

		public UILabel lblCost;

		public UIButton btnOk;

		public UILabel btnLblOk;

		public UILabel lblEffText;

		public ReformGroup(bool boolFlag)
		{
			itemObj = null;
			effObj = null;
			lblCost = null;
			btnOk = null;
			btnLblOk = null;
			lblEffText = null;
		}
	}

	/// <summary>
	/// Holds the widgets of one row in the reform option list. The bool constructor only sets every
	/// field to null.
	/// </summary>
	private struct ReformItem
	{
		public GameObject itemObj;

		public UISprite imgDot;

		public UISprite imgLock;

		public UILabel lblTitle;

		public UILabel lblEffText;

		public ReformItem(bool boolFlag)
		{
			itemObj = null;
			imgDot = null;
			imgLock = null;
			lblTitle = null;
			lblEffText = null;
		}
	}
}
