/*
 * Runs an equipment enhancement screen: the player picks one weapon or armor piece, chooses a
 * target level above its current level, up to 5, sees the summed coin cost and confirms. The pick
 * is held in the static mWeaponIdx and mArmorIdx, which SetEquip sets, and every query looks the
 * item up again through GFunction. SetUI refreshes the item panel and then calls SetProgress,
 * which recomputes the buttons, the cost and the five progress pips from mSelEnLevel. A confirm
 * goes BtnOkClick, then the two-button message box, then SureBtnOk, which locks the screen and
 * sends the request. ReceiveEqEnhance writes the level from the server into the stored item and
 * starts the effects, and a failure reply runs SetUI again.
 */
using System;
using UnityEngine;

public class UI_EqEnhance : UISingleton<UI_EqEnhance>
{
	/// <summary>
	/// Sprite name for pips of levels the item already has.
	/// </summary>
	private string ENHANCED_PIC = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(29198);

	/// <summary>
	/// Sprite name for pips of levels between the current level and the chosen target.
	/// </summary>
	private string PREENHANCE_PIC = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(29226);

	private GameObject mEffSuccessPos;

	private GameObject mEffLvChancePos;

	private UILabel mLblEqName;

	private GameObject mInfoObj;

	private GameObject mHintObj;

	private GameObject mAddIconObj;

	private GameObject mEqHeadObj;

	private GameObject mEnMaxObj;

	private UISprite mImgNextEnLv;

	private UILabel mLblValText;

	private UILabel mLblBaseVal;

	private UILabel mLblAddVal;

	private UILabel mLblCostCoin;

	private UILabel mLblHaveCoin;

	private UISprite[] mImgProgressAy = new UISprite[5];   // one a level, up to 5

	/// <summary>
	/// The pip objects, which ReceiveEqEnhance uses as anchors for the per-level effect.
	/// </summary>
	private GameObject[] mProgressObjAy = new GameObject[5];

	private UIButton mBtnUp;

	private UIButton mBtnDown;

	private UIButton mBtnOk;

	private UILabel mLblOk;

	/// <summary>
	/// Target level, kept by the up and down handlers between current level + 1 and 5. It is 5 when
	/// the item is already at 5.
	/// </summary>
	private int mSelEnLevel;

	/// <summary>
	/// Static, so the choice made on the bag screen is kept here. -1 means none, and SetEquip keeps
	/// at most one of the two set.
	/// </summary>
	public static int mWeaponIdx = -1;

	public static int mArmorIdx = -1;

	private void SetUI()
	{
		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
		TEquipData tEquipData = GetNowSelEquipData();
		// eqID 0 means the lookup gave nothing: no index is set, or the stored item at that index
		// no longer matches. Clearing both indices drops such a stale choice.
		if (tEquipData.eqID == 0)
		{
			mWeaponIdx = -1;
			mArmorIdx = -1;
			GameObjectUtil.SetGobjActive(mAddIconObj, true);
			GameObjectUtil.SetGobjActive(mHintObj, true);
			GameObjectUtil.SetGobjActive(mInfoObj, false);
			mLblEqName.text = string.Empty;
			GFunction.SetCardEmpty(mEqHeadObj);
		}
		else
		{
			GFunction.SetCard(mEqHeadObj, tEquipData);
			mLblBaseVal.text = tEquipData.nowVal.ToString();
			// bagType 2 picks UI string 9001; any other value picks 9002.
			mLblValText.text = ((tEquipData.bagType == 2) ? GFunction.GetUIStr(9001) : GFunction.GetUIStr(9002));
			mLblEqName.text = tEquipData.EqName;
			GameObjectUtil.SetGobjActive(mAddIconObj, false);
			GameObjectUtil.SetGobjActive(mHintObj, false);
			GameObjectUtil.SetGobjActive(mInfoObj, true);
			// At level 5 the next-level sprite is hidden and the max marker is shown instead.
			if (tEquipData.enLevel < 5)
			{
				GameObjectUtil.SetGobjActive(mEnMaxObj, false);
				mImgNextEnLv.alpha = 1f;
			}
			else
			{
				GameObjectUtil.SetGobjActive(mEnMaxObj, true);
				mImgNextEnLv.alpha = 0f;
			}
		}
		SetProgress();
	}

	private void SetProgress()
	{
		TEquipData tEquipData = GetNowSelEquipData();
		// Down stays usable only while the target is at least two above the current level. With
		// level 2 and target 4 it is on; with target 3 it is off, so the target can't reach the
		// current level.
		mBtnDown.isEnabled = !IsNoEquipSel() && tEquipData.enLevel < 5 && mSelEnLevel > tEquipData.enLevel + 1;
		mBtnUp.isEnabled = !IsNoEquipSel() && tEquipData.enLevel < 5 && mSelEnLevel < 5;
		uint needCoin = GetNeedCoin(tEquipData.rareVal);
		mLblCostCoin.text = needCoin.ToString();
		mLblHaveCoin.text = GData.mRoleData.gameCoin.ToString();
		// The cost turns red when it exceeds the player's coins, but OK is not disabled for that.
		if (needCoin > GData.mRoleData.gameCoin)
		{
			mLblCostCoin.color = Color.red;
		}
		else
		{
			mLblCostCoin.color = Color.white;
		}
		int num;
		if (tEquipData.eqID == 0)
		{
			EnableBtn(mBtnOk, mLblOk, false);
			for (num = 0; num < mImgProgressAy.Length; num++)
			{
				mImgProgressAy[num].alpha = 0f;
			}
			return;
		}
		// The coin check is skipped here, so OK stays usable when coins are short. The shortage is
		// caught on click through IsCoinEnough.
		EnableBtn(mBtnOk, mLblOk, ChkEnhance(false));
		mImgNextEnLv.spriteName = GFunction.GetEquipmentLevelSp((byte)mSelEnLevel);
		int ableGrow = GFunction.GetEquipmentAbleGrow(tEquipData.powerUpGrowKind, tEquipData.powerUpVal, (byte)mSelEnLevel);
		mLblAddVal.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(4552) + ableGrow.ToString();
		// Example: level 2, target 4 → pips 0 and 1 show enhanced, pips 2 and 3 show the preview,
		// pip 4 is hidden. At level 5 the method returns after this loop with all five enhanced.
		for (num = 0; num < tEquipData.enLevel; num++)
		{
			mImgProgressAy[num].alpha = 1f;
			mImgProgressAy[num].spriteName = ENHANCED_PIC;
		}
		if (tEquipData.enLevel >= 5)
		{
			return;
		}
		for (num = tEquipData.enLevel; num < mSelEnLevel; num++)
		{
			mImgProgressAy[num].alpha = 1f;
			mImgProgressAy[num].spriteName = PREENHANCE_PIC;
		}
		for (num = mSelEnLevel; num < mImgProgressAy.Length; num++)
		{
			mImgProgressAy[num].alpha = 0f;
		}
	}

	private void SetEnhancedProgress()
	{
		for (int num = 0; num < GetCurEnLv(); num++)
		{
			mImgProgressAy[num].alpha = 1f;
			mImgProgressAy[num].spriteName = ENHANCED_PIC;
		}
	}

	/// <summary>
	/// False when nothing is selected or the item is at level 5. With chkMoney it is also false
	/// when the cost is 0 (rareVal ≤ 0, or every price index out of range); otherwise it returns
	/// IsCoinEnough, which gets CancelBtnNoCoin so OK can be turned on again.
	/// </summary>
	private bool ChkEnhance(bool chkMoney = true)
	{
		TEquipData tEquipData = GetNowSelEquipData();
		if (tEquipData.eqID == 0)
		{
			return false;
		}
		if (tEquipData.enLevel >= 5)
		{
			return false;
		}
		if (!chkMoney)
		{
			return true;
		}
		uint num = GetNeedCoin(tEquipData.rareVal);
		if (num == 0)
		{
			return false;
		}
		return GFunction.IsCoinEnough(num, null, new Action(CancelBtnNoCoin), EProductType.All, string.Empty);
	}

	/// <summary>
	/// The price table holds 5 entries per rarity; the cost sums one entry per level step from the
	/// current level up to the target. Example: rareVal 2, level 1, target 3 → base 5, entries 6
	/// and 7. An index out of range adds nothing.
	/// </summary>
	private uint GetNeedCoin(int rareVal)
	{
		uint num = 0u;
		if (rareVal <= 0)
		{
			return num;
		}
		int num2 = (rareVal - 1) * 5;
		for (int i = GetCurEnLv(); i < mSelEnLevel; i++)
		{
			if (GFunction.ChkIdxInAyRange<uint>(num2 + i, GData.mEqEnhancePriceAy))
			{
				num += GData.mEqEnhancePriceAy[num2 + i];
			}
		}
		return num;
	}

	/// <summary>
	/// The result keeps eqID 0 unless the looked-up item's Index equals the chosen index. A weapon
	/// choice is checked before an armor one.
	/// </summary>
	private TEquipData GetNowSelEquipData()
	{
		TEquipData tEquipData = new TEquipData(true);
		if (mWeaponIdx != -1)
		{
			TWeaponData weaponData = GFunction.FindWeaponByIndex(mWeaponIdx);
			if ((int)weaponData.Index == mWeaponIdx)
			{
				tEquipData.SetData(weaponData);
			}
		}
		else if (mArmorIdx != -1)
		{
			TArmorData tArmorData = GFunction.FindEquipmentByIndex(mArmorIdx);
			if ((int)tArmorData.Index == mArmorIdx)
			{
				tEquipData.SetData(tArmorData);
			}
		}
		return tEquipData;
	}

	private void OnEnEffEnd(float effTime)
	{
		// Calls a method of this component by name after the effect's length in seconds.
		Invoke(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28226), effTime);
	}

	private void OnEnProgressEffEnd(float effTime)
	{
		// Same as above, but one second before the progress effect ends.
		Invoke(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28240), effTime - 1f);
	}

	private void OnEnError(params int[] praAy)
	{
		SetUI();
	}

	private void BtnOkClick()
	{
		TEquipData tEquipData = GetNowSelEquipData();
		if (ChkEnhance(true))
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(10017), GetNeedCoin(tEquipData.rareVal)), SureBtnOk, CancelBtnOk, true);
		}
		// OK is disabled whether or not the dialog opened. CancelBtnOk, CancelBtnNoCoin,
		// CancelLock or the next SetProgress turns it on again.
		EnableBtn(mBtnOk, mLblOk, false);
	}

	private void SureBtnOk(params int[] praAy)
	{
		// The screen stays locked until the server reply or the wait timeout calls CancelLock. A
		// failed recheck below (no item selected included) releases it at once.
		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
		// Checks again at confirm time, with the coin check, before anything is sent.
		if (!ChkEnhance(true))
		{
			CancelLock();
			return;
		}
		PacketData packetData = new PacketData();
		TEquipData tEquipData = GetNowSelEquipData();
		if (tEquipData.eqID == 0)
		{
			return;
		}
		// Request layout: bag type, bag index, item index, equipment ID, target level, cost. Each
		// value is cast to the width it is sent with.
		packetData.Push<byte>((byte)tEquipData.bagType, false);
		packetData.Push<byte>((byte)tEquipData.bagIdx, false);
		packetData.Push<byte>((byte)tEquipData.itemIdx, false);
		packetData.Push<ushort>((ushort)tEquipData.eqID, false);
		packetData.Push<byte>((byte)mSelEnLevel, false);
		packetData.Push<uint>(GetNeedCoin(tEquipData.rareVal), false);
		packetData.SendMsg(5, 22, false);
		// Waits for the reply to the same message (5, 22) and gets CancelLock as its callback.
		GData.mSODSocket.StartWaitServer(5, 22, packetData, CancelLock);
	}

	private void CancelLock()
	{
		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
		EnableBtn(mBtnOk, mLblOk, true);
	}

	private void CancelBtnOk(params int[] praAy)
	{
		EnableBtn(mBtnOk, mLblOk, true);
	}

	private void CancelBtnNoCoin()
	{
		EnableBtn(mBtnOk, mLblOk, true);
	}

	/// <summary>
	/// Opens the bag page in selection mode with the current indices. Closing that page destroys
	/// the bag UI.
	/// </summary>
	private void BtnEqSelClick()
	{
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Bag, delegate
		{
			MonoSingleton<UI_Bag2>.Inst.Value_Equip_Select(mWeaponIdx, mArmorIdx, UI_Bag2.E_BagState.EqEnhance);
		}, delegate
		{
			UISingleton<UI_Bag2>.CloseAndDestroy();
		}, string.Empty, true, 1);
	}

	private void BtnUpClick()
	{
		// Capped at 5; SetProgress then disables Up.
		mSelEnLevel++;
		if (mSelEnLevel > 5)
		{
			mSelEnLevel = 5;
		}
		SetProgress();
	}

	private void BtnDownClick()
	{
		// Floor is current level + 1. Example: level 3, target 4 → 3, then reset to 4.
		mSelEnLevel--;
		if (mSelEnLevel <= GetCurEnLv())
		{
			mSelEnLevel = GetCurEnLv() + 1;
		}
		SetProgress();
	}

	private void BtnHelpClick()
	{
		MonoSingleton<UI_Help>.Inst.OpenAvgHelp(10, 1002);
	}

	/// <summary>
	/// Binds the five buttons and finds the widgets by paths built from ResName. The OK, up and
	/// down button paths match the ones they are bound with. The selection must already be set for
	/// the first target level to be right.
	/// </summary>
	protected override void OnLoadComplete()
	{
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28282), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28296), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28320), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28364), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28394), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28408), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28432), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28450), 0);
		AddBtnEvent(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28478), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28496), 0);
		mEffSuccessPos = GameObject.Find(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28524));
		mEffLvChancePos = GameObject.Find(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28546));
		string text = ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28620);
		mLblEqName = ComponentUtil.GetComponent<UILabel>(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28648));
		mInfoObj = GameObject.Find(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28670));
		mHintObj = GameObject.Find(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28688));
		mAddIconObj = GameObject.Find(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28706));
		mEqHeadObj = GameObject.Find(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28730));
		mEnMaxObj = GameObject.Find(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28750));
		mImgNextEnLv = ComponentUtil.GetComponent<UISprite>(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28784));
		mLblValText = ComponentUtil.GetComponent<UILabel>(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28824));
		mLblBaseVal = ComponentUtil.GetComponent<UILabel>(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28866));
		mLblAddVal = ComponentUtil.GetComponent<UILabel>(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28900));
		text = ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28940);
		mLblCostCoin = ComponentUtil.GetComponent<UILabel>(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28968));
		mLblHaveCoin = ComponentUtil.GetComponent<UILabel>(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(29000));
		// Five pips, each under a path ending in its index 0–4.
		for (int num = 0; num < 5; num++)
		{
			text = ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(29032) + num.ToString();
			mImgProgressAy[num] = ComponentUtil.GetComponent<UISprite>(text + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(29076));
			mProgressObjAy[num] = GameObject.Find(text);
		}
		mBtnUp = ComponentUtil.GetComponent<UIButton>(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28394));
		mBtnDown = ComponentUtil.GetComponent<UIButton>(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28432));
		mBtnOk = ComponentUtil.GetComponent<UIButton>(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(28282));
		mLblOk = ComponentUtil.GetComponent<UILabel>(ResName + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(29102));
		// Starts one level above the current level, capped at 5.
		mSelEnLevel = GetCurEnLv() + 1;
		if (mSelEnLevel > 5)
		{
			mSelEnLevel = 5;
		}
		SetUI();
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			MonoSingleton<UI_BackGround>.Inst.OpenBg(0);
		}
		else
		{
			MonoSingleton<UI_BackGround>.Inst.Show(false);
		}
	}

	public void OpenUI()
	{
		Show(true);
	}

	/// <summary>
	/// The first byte is the result, where 1 means success. Any other value shows a message whose
	/// OK runs SetUI again. On success the reply repeats the request's item fields and then gives
	/// the new level.
	/// </summary>
	public void ReceiveEqEnhance(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>(false);
		int oldLevel = 0;
		if (result != 1)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(29132), OnEnError);
			return;
		}
		byte bagType = aMsg.Get<byte>(false);
		byte bagIdx = aMsg.Get<byte>(false);
		byte itemIdx = aMsg.Get<byte>(false);
		ushort equipId = aMsg.Get<ushort>(false);
		byte newLevel = aMsg.Get<byte>(false);
		// Bag index and item index are turned into the card index that the weapon and armor
		// lookups use.
		int cardIndex = GFunction.GetCardIndex(bagIdx, itemIdx);
		// The next target becomes one above the new level, capped at 5.
		mSelEnLevel = newLevel + 1;
		if (mSelEnLevel > 5)
		{
			mSelEnLevel = 5;
		}
		EBagType eBagType = (EBagType)bagType;
		if (eBagType == EBagType.Weapon)
		{
			TWeaponData tWeaponData = GFunction.FindWeaponByIndex(cardIndex);
			// The stored item is updated only if the equipment ID at that card index matches.
			// Otherwise oldLevel stays 0 and the pip effects start from pip 0.
			if ((ushort)tWeaponData.EquipmentID == equipId)
			{
				oldLevel = (byte)tWeaponData.Level;
				tWeaponData.Level = newLevel;
				GFunction.SetWeaponData(tWeaponData);
			}
		}
		else if (eBagType == EBagType.Armor)
		{
			TArmorData tArmorData = GFunction.FindEquipmentByIndex(cardIndex);
			if ((ushort)tArmorData.EquipmentID == equipId)
			{
				oldLevel = (byte)tArmorData.Level;
				tArmorData.Level = newLevel;
				GFunction.SetEquipmentData(tArmorData);
			}
		}
		// Only effects and a sound start here. The labels are not refreshed in this method.
		EffectManager.PlayEft(4001, mEffSuccessPos, 0f, 0f, null);
		EffectManager.PlayEft(4004, mEffLvChancePos, 0f, 0f, OnEnEffEnd);
		MonoSingleton<AudioSys>.Inst.PlaySound(401);
		// Example: old level 1, new level 3 → effects on pips 1 and 2. Only the first of them
		// reports its end, through OnEnProgressEffEnd.
		for (int i = oldLevel; i < newLevel; i++)
		{
			if (i == oldLevel)
			{
				EffectManager.PlayEft(4009, mProgressObjAy[i], 0f, 0f, OnEnProgressEffEnd);
			}
			else
			{
				EffectManager.PlayEft(4009, mProgressObjAy[i], 0f, 0f, null);
			}
		}
	}

	/// <summary>
	/// A weapon index wins over an armor index, and passing -1 for both clears the choice.
	/// </summary>
	public static void SetEquip(int wpIdx, int arIdx)
	{
		if (wpIdx != -1)
		{
			mWeaponIdx = wpIdx;
			mArmorIdx = -1;
		}
		else if (arIdx != -1)
		{
			mArmorIdx = arIdx;
			mWeaponIdx = -1;
		}
		else
		{
			mWeaponIdx = -1;
			mArmorIdx = -1;
		}
	}

	/// <summary>
	/// Checks only the indices, not whether the item still exists. SetProgress also tests the
	/// item's level, which GetNowSelEquipData gives as the empty data's level when the lookup
	/// misses.
	/// </summary>
	private bool IsNoEquipSel()
	{
		if (mWeaponIdx == -1)
		{
			return mArmorIdx == -1;
		}
		return false;
	}

	/// <summary>
	/// 0 when nothing is selected or the stored item at the index no longer matches, so callers
	/// treat that as level 0.
	/// </summary>
	private int GetCurEnLv()
	{
		if (mWeaponIdx != -1)
		{
			TWeaponData tWeaponData = GFunction.FindWeaponByIndex(mWeaponIdx);
			if ((int)tWeaponData.Index != mWeaponIdx)
			{
				return 0;
			}
			return (byte)tWeaponData.Level;
		}
		if (mArmorIdx == -1)
		{
			return 0;
		}
		TArmorData tArmorData = GFunction.FindEquipmentByIndex(mArmorIdx);
		if ((int)tArmorData.Index != mArmorIdx)
		{
			return 0;
		}
		return (byte)tArmorData.Level;
	}
}
