/*
 * Loads the first-week bonus, weapon effect, mission, rotary, equipment price, package, login
 * reward, level present, pay bag, L2D sell and exchange string tables into GData's static
 * collections. Each loader is a coroutine that creates a PacketData, yields while LoadTextAstData
 * reads the named file, clears its targets, then reads fields through sequential Get<T> calls.
 * Field order and types must therefore match the file exactly, or every later field shifts. The
 * hand-written loaders end by clearing the packet and calling UI_Downloading.GoNext to advance the
 * loading screen. LoadStageBouns, LoadExchangeStrData and LoadL2DSellData pass their file to
 * LoadStructData instead.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zlib;
//游戏运行过程中长期保留的数据（退游戏卸载，修改基本数值之类要重启）；

public partial class GData
{
	/// <summary>
	/// Returns the iterator unstarted; as a C# iterator, none of the loading body runs until a
	/// coroutine runner steps it.
	/// </summary>
	public static IEnumerator LoadFirstWeekBonusInfo() { return _LoadFirstWeekBonusData(); }

//GData.mFirstWeekBonusInfoDic

	public static IEnumerator _LoadFirstWeekBonusData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(GConst.FILE_NAME_FIRSTWEEK_BONUS_DATA);
		// Cleared only after the file has loaded, so the old entries stay readable while the load
		// is pending, and a reload replaces entries instead of adding to them.
		mFirstWeekBonusInfoDic.Clear();
		// A uint count, then per record a byte id and a ushort package id.
		var count = packet.Get<uint>();
		for (int i = 0; i < count; i++)
		{
			TFirstWeekBonusInfo data = default(TFirstWeekBonusInfo);
			data.id = packet.Get<byte>();
			data.packageId = packet.Get<ushort>();
			// Dictionary.Add throws on a repeated id; the weapon effect and mission loaders skip
			// repeats instead.
			mFirstWeekBonusInfoDic.Add(data.id, data);
		}

		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}
	public static IEnumerator LoadWeaponEffectData() { return _LoadWeaponEffectData(); }

//GData.mWeaponEffectDic

	public static IEnumerator _LoadWeaponEffectData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(GConst.FILE_NAME_WEAPONEFFECT_DATA);
		GData.mWeaponEffectDic.Clear();

		if (packet.Size > 0)
		{
			// The file has no record count, so records are read until Index reaches Size;
			// lastIndex stops the loop if a pass leaves Index unmoved, which would otherwise loop
			// forever.
			int lastIndex = -1;
			while (packet.Index < packet.Size)
			{
				if (lastIndex == packet.Index)
				{
					break;
				}
				lastIndex = packet.Index;

				TWeaponEffectData data = new TWeaponEffectData(true);
				// A leading uint of each record is read and dropped only to keep the stream
				// aligned.
				packet.Get<uint>();
				data.weaponId = packet.Get<ushort>();
				// The sub count says how many reference/overwrite triples follow; a count of 2
				// reads six byte fields before the next record begins.
				var maxLoop = packet.Get<uint>();
				for (var subIndex = 0; subIndex < maxLoop; ++subIndex)
				{
					TWeaponEffectSubData effectData;
					effectData.referenceParam = packet.Get<byte>();
					effectData.overwriteParam1 = packet.Get<byte>();
					effectData.overwriteParam2 = packet.Get<byte>();
					data.data.Add(effectData);
				}

				// The whole record has already been read, so skipping a repeated weaponId keeps
				// the stream aligned and the first record for that weapon wins.
				if (GData.mWeaponEffectDic.ContainsKey(data.weaponId)) { continue; }
				GData.mWeaponEffectDic.Add(data.weaponId, data);
			}
		}

		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}





	public static IEnumerator LoadMissionData() { return _LoadMissionData(); }

//GData.mMissionDataDic

	public static IEnumerator _LoadMissionData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(GConst.FILE_NAME_MISSION_DATA);
		GData.mMissionDataDic.Clear();

		if (packet.Size > 0)
		{
			// A signed count; zero or a negative value reads no records and leaves the dictionary
			// empty.
			var Count = packet.Get<Int32>();

			int __i;

			for (__i = 0; __i < Count; ++__i)
			{
				TMissionData data = new TMissionData(true);

				// Record order: ID, Lv, NextID, PreID, the condition kind and its two uint params,
				// then two prizes, each kind, rarity and two Int32 params.
				data.ID = packet.Get<UInt16>();
				data.Lv = packet.Get<Byte>();
				data.NextID = packet.Get<UInt16>();
				data.PreID = packet.Get<UInt16>();
				data.Condition.kind = packet.Get<Byte>();
				data.Condition.Pras[0] = packet.Get<UInt32>();
				data.Condition.Pras[1] = packet.Get<UInt32>();

				data.PrizeAy[0].itemKind = packet.Get<Byte>();
				data.PrizeAy[0].itemRarity = packet.Get<Byte>();

				data.PrizeAy[0].itemPraAy[0] = packet.Get<Int32>();

				data.PrizeAy[0].itemPraAy[1] = packet.Get<Int32>();


				data.PrizeAy[1].itemKind = packet.Get<Byte>();
				data.PrizeAy[1].itemRarity = packet.Get<Byte>();

				data.PrizeAy[1].itemPraAy[0] = packet.Get<Int32>();

				data.PrizeAy[1].itemPraAy[1] = packet.Get<Int32>();

				//指定的MissionData已经被ID加载进来
				if (GData.mMissionDataDic.ContainsKey(data.ID))
				{
					// Reached after all fields are read, so a repeated ID consumes its bytes and
					// the earlier mission stays.
					continue;
				}

				GData.mMissionDataDic.Add(data.ID, data);
			}
		}

		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}







	public static IEnumerator LoadRotaryData() { return _LoadRotaryData(); }

//GData.mRotaryEventDic
//GData.mRotaryItemDic_First
//GData.mRotaryItemDic_Second
//GData.mRotaryItemDic_Third
//GData.mRotaryItemDic_Normal

	public static IEnumerator _LoadRotaryData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(GConst.FILE_NAME_ROTARY_DATA);

		// All five rotary tables are rebuilt together from the one file.
		GData.mRotaryEventDic.Clear();
		GData.mRotaryItemDic_First.Clear();
		GData.mRotaryItemDic_Second.Clear();
		GData.mRotaryItemDic_Third.Clear();
		GData.mRotaryItemDic_Normal.Clear();

		// Events first, then the first, second, third and normal item sections in that fixed
		// order.
		var numEvent = packet.Get<uint>();

		for (var iEvent = 0; iEvent < numEvent; ++iEvent)
		{
			TRotaryData eventData = default(TRotaryData);
			eventData.eventId = packet.Get<ushort>();
			eventData.eventName = packet.Get<UInt32>();
			eventData.eventStr = packet.Get<UInt32>();
			eventData.changeContentPrice = packet.Get<ushort>();
			eventData.rolletPrice = packet.Get<Byte>();

			// Add throws if an eventId repeats.
			GData.mRotaryEventDic.Add(eventData.eventId, eventData);
		}

		// Each item section opens with a uint and a ushort that are read and discarded, then its
		// own uint item count.
		packet.Get<uint>();
		packet.Get<ushort>();
		var numFirst = packet.Get<uint>();

		for (var iFirstItem = 0; iFirstItem < numFirst; ++iFirstItem)
		{
			TRotaryItemData itemData = default(TRotaryItemData);
			// itemId is a byte, so one section can hold at most 256 distinct items; a repeated id
			// makes Add throw.
			itemData.itemId = packet.Get<Byte>();
			itemData.eventId = packet.Get<ushort>();
			// A new TCommItemData for each item before its itemPraAy slots are written.
			itemData.itemData = new TCommItemData(true);
			itemData.itemData.itemKind = packet.Get<Byte>();
			itemData.itemData.itemRarity = packet.Get<Byte>();
			itemData.itemData.itemPraAy[0] = packet.Get<Int32>();
			itemData.itemData.itemPraAy[1] = packet.Get<Int32>();
			GData.mRotaryItemDic_First.Add(itemData.itemId, itemData);
		}

		packet.Get<uint>();
		packet.Get<ushort>();
		var numSecond = packet.Get<uint>();

		// Same layout and reads as the first section.
		for (var iSecondItem = 0; iSecondItem < numSecond; ++iSecondItem)
		{
			TRotaryItemData itemData = default(TRotaryItemData);
			itemData.itemId = packet.Get<Byte>();
			itemData.eventId = packet.Get<ushort>();
			itemData.itemData = new TCommItemData(true);
			itemData.itemData.itemKind = packet.Get<Byte>();
			itemData.itemData.itemRarity = packet.Get<Byte>();
			itemData.itemData.itemPraAy[0] = packet.Get<Int32>();
			itemData.itemData.itemPraAy[1] = packet.Get<Int32>();

			GData.mRotaryItemDic_Second.Add(itemData.itemId, itemData);
		}

		packet.Get<uint>();
		packet.Get<ushort>();
		var numThird = packet.Get<uint>();

		// Same layout and reads as the first section.
		for (var iThirdItem = 0; iThirdItem < numThird; ++iThirdItem)
		{
			TRotaryItemData itemData = default(TRotaryItemData);
			itemData.itemId = packet.Get<Byte>();
			itemData.eventId = packet.Get<ushort>();
			itemData.itemData = new TCommItemData(true);
			itemData.itemData.itemKind = packet.Get<Byte>();
			itemData.itemData.itemRarity = packet.Get<Byte>();
			itemData.itemData.itemPraAy[0] = packet.Get<Int32>();
			itemData.itemData.itemPraAy[1] = packet.Get<Int32>();
			GData.mRotaryItemDic_Third.Add(itemData.itemId, itemData);
		}

		packet.Get<uint>();
		packet.Get<ushort>();
		var numNormal = packet.Get<uint>();

		// Same layout and reads as the first section.
		for (var iNormalItem = 0; iNormalItem < numNormal; ++iNormalItem)
		{
			TRotaryItemData itemData = default(TRotaryItemData);
			itemData.itemId = packet.Get<Byte>();
			itemData.eventId = packet.Get<ushort>();
			itemData.itemData = new TCommItemData(true);
			itemData.itemData.itemKind = packet.Get<Byte>();
			itemData.itemData.itemRarity = packet.Get<Byte>();
			itemData.itemData.itemPraAy[0] = packet.Get<Int32>();
			itemData.itemData.itemPraAy[1] = packet.Get<Int32>();
			GData.mRotaryItemDic_Normal.Add(itemData.itemId, itemData);
		}

		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}







	// Fills mEqRecastPriceAy, mEqReformPriceAy, mEqEnhancePriceAy.

	public static IEnumerator LoadEqPriceData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(GConst.FILE_NAME_EQUIPPRICE_DATA);

		// An empty file leaves all three price arrays as they were, since none of them is cleared
		// beforehand.
		if (packet.Size > 0)
		{
			// Two sections, recast then reform, each a count and one entry per rarity.
			mEqRecastPriceAy = LoadEqPriceAy(packet);
			// Must follow the recast read, because both sections are read from the same position
			// in the stream.
			mEqReformPriceAy = LoadEqPriceAy(packet);
			// Then the enhance prices: a count and one price a level step, five steps a rarity
			// (UI_EqEnhance.GetNeedCoin).
			mEqEnhancePriceAy = new uint[packet.Get<int>()];
			for (int i = 0; i < mEqEnhancePriceAy.Length; i++)
			{
				mEqEnhancePriceAy[i] = packet.Get<uint>();
			}
		}

		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	/// <summary>
	/// Reads an Int32 entry count, then per entry a byte rarity and, for each procTimes slot, three
	/// Int32 values interleaved: times, money, coin.
	/// </summary>
	private static TEqProcessingPrice[] LoadEqPriceAy(PacketData packet)
	{
		var priceAy = new TEqProcessingPrice[packet.Get<int>()];
		for (int i = 0; i < priceAy.Length; i++)
		{
			TEqProcessingPrice price = new TEqProcessingPrice(true);
			price.eqRarity = packet.Get<Byte>();
			// The slot count comes from the constructor's procTimes length, not from the file;
			// with 3 slots an entry reads one byte and nine Int32 values. costMoney and costCoin
			// must be at least that long.
			for (int k = 0; k < price.procTimes.Length; k++)
			{
				price.procTimes[k] = packet.Get<Int32>();
				price.costMoney[k] = packet.Get<Int32>();
				price.costCoin[k] = packet.Get<Int32>();
			}
			priceAy[i] = price;
		}
		return priceAy;
	}

	// Fills mPackageDic.

	public static IEnumerator LoadPackageData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(GConst.FILE_NAME_PACKAGE_DATA);
		mPackageDic.Clear();

		if (packet.Size > 0)
		{
			var count = packet.Get<int>();
			for (int i = 0; i < count; i++)
			{
				// The item through its own reader, as the other tables read theirs: the struct reader
				// reads an array by its PJS size, which TCommItemData.itemPraAy has not.
				TPackage package = new TPackage(true);
				package.packageID = packet.Get<ushort>();
				package.packageStrID = packet.Get<ushort>();
				package.item = packet.Get<TCommItemData>(package.item);
				// The package is read in full first; a repeated packageID is then dropped and the
				// first one kept.
				if (!mPackageDic.ContainsKey(package.packageID))
					mPackageDic.Add(package.packageID, package);
			}
		}

		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	// Fills mLoginRewardList.

	public static IEnumerator LoadLoginRewardData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(GConst.FILE_NAME_LOGIN_REWARD_DATA);
		mLoginRewardList.Clear();

		if (packet.Size > 0)
		{
			// One package id per login day, in day order.
			var count = packet.Get<uint>();
			for (int i = 0; i < count; i++)
			{
				// List index 0 holds the first day's package id.
				mLoginRewardList.Add(packet.Get<ushort>());
			}
		}

		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	// Fills mStageBounsDic.

	public static IEnumerator LoadStageBouns()
	{
		// The table's key type is ushort.
		return LoadStructData<ushort, TStageBouns>(GConst.FILE_NAME_STAGE_BONUS_DATA, true, mStageBounsDic);
	}

	// Fills mLvPresentDataDic.

	public static IEnumerator LoadLvPresent()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(GConst.FILE_NAME_LV_PRESENT_DATA);
		mLvPresentDataDic.Clear();

		if (packet.Size > 0)
		{
			var count = packet.Get<uint>();
			for (int i = 0; i < count; i++)
			{
				// Each present names its group first; a group keeps its presents in file order.
				byte group = packet.Get<Byte>();
				// The reward through TCommItemData's own reader, as for the packages.
				TLvPresent present = new TLvPresent(true);
				present.playerLv = packet.Get<Byte>();
				present.rewardData = packet.Get<TCommItemData>(present.rewardData);
				// A group's list is created on its first present; later presents of the same group
				// append to it.
				if (!mLvPresentDataDic.ContainsKey(group))
				{
					mLvPresentDataDic.Add(group, new List<TLvPresent>());
				}
				mLvPresentDataDic[group].Add(present);
			}
		}

		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	// Fills mPayBagDic.

	public static IEnumerator LoadPayBagData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(GConst.FILE_NAME_PAYBAG_DATA);
		mPayBagDic.Clear();

		if (packet.Size > 0)
		{
			var count = packet.Get<uint>();
			for (int i = 0; i < count; i++)
			{
				// The pay bag id is read apart from the struct, just before it.
				byte payBagId = packet.Get<Byte>();
				TPayBag payBag = new TPayBag(true);
				payBag = packet.Get<TPayBag>(payBag, true);
				// A repeated payBagId keeps the first bag; the later one has still been read, so
				// the stream stays aligned.
				if (!mPayBagDic.ContainsKey(payBagId))
				{
					mPayBagDic.Add(payBagId, payBag);
				}
			}
		}

		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	// Fills mL2DSellDic, and by each helper's save index mL2DHelperSavdIdxDic and mL2DHelperFullList.

	public static IEnumerator LoadL2DSellData()
	{
		// Yielding the nested enumerator makes this coroutine wait until mL2DSellDic is filled
		// before building the helper indexes from it.
		yield return LoadStructData<ushort, TL2DSellData>(GConst.FILE_NAME_L2DSELL_DATA, true, mL2DSellDic);
		mL2DHelperSavdIdxDic.Clear();
		mL2DHelperFullList.Clear();
		foreach (TL2DSellData sellData in mL2DSellDic.Values)
		{
			// Assigning through the indexer means sells sharing a saveIdx overwrite each other
			// here, while the full list still gets one entry per sell.
			mL2DHelperSavdIdxDic[sellData.saveIdx] = sellData.sellId;
			mL2DHelperFullList.Add(sellData.saveIdx);
		}
	}

	// Fills mExchangeItemStrDic, mExchangeGroupStrDic.

	public static IEnumerator LoadExchangeStrData()
	{
		return LoadStructData<ushort, TTextUshortIdData>(GConst.FILE_NAME_EXCHANGESTR_DATA, true, mExchangeItemStrDic, mExchangeGroupStrDic);
	}

	/// <summary> The player's explore resources (food, water), which a stage's map starts from. </summary>
	public static TPlayerData mPlayerData = new TPlayerData(true);

	/// <summary> The explore state of each stage, kept while the game runs. </summary>
	public static TChapData mChapData = new TChapData(true);
}
