/*
 * Loads the equipment and item master tables from text assets into GData's static lookup
 * dictionaries, one loader per table. Each loader is a coroutine: it yields while PacketData loads
 * the named asset, then empties its dictionaries and reads records one after another with Get, so
 * the field order here must match the asset's layout exactly. Each section starts with a uint
 * record count, and when an ID is already present the first record is kept. When parsing ends, or
 * when the asset has no data, the packet is cleared and UI_Downloading is told to advance with
 * GoNext.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// ゲーム用のデータ管理
/// </summary>
public partial class GData
{
	/// <summary>
	/// 武器・防具データ読み込み
	/// </summary>
	public static IEnumerator LoadEquipData() {
		PacketData p = new PacketData();

		// Waits until the asset is in the packet; the dictionaries are cleared only after this, so
		// they keep their old entries until the load finishes.
		yield return p.LoadTextAstData( "EQUIP_TABLE" );

		GData.mWeaponDic.Clear();
		GData.mArmorDic.Clear();

		// An empty asset leaves both dictionaries empty but still reaches GoNext below.
		if( p.Size > 0 ) {
			uint size = p.Get<uint>( false ); // データ数

			// Counts from 1 through size inclusive, so it runs exactly size times; the armor count
			// is read right after the last weapon record.
			for( int i = 1; i <= size; i++ ) {

				TWeapon weaponDat = new TWeapon( true );

				weaponDat.weaponID = p.Get<ushort>( false );
				weaponDat.weaponKind = p.Get<byte>( false );
				weaponDat.modelID = p.Get<ushort>( false ); // モデルID
				weaponDat.rareVal = p.Get<byte>( false ); // 化ける乱数
				weaponDat.atkRange = p.Get<byte>( false );
				weaponDat.atkID[ 0 ] = p.Get<byte>( false );
				weaponDat.atkID[ 1 ] = p.Get<byte>( false );
				weaponDat.atkID[ 2 ] = p.Get<byte>( false );
				weaponDat.powerUpGrowKind = p.Get<byte>( false );
				weaponDat.minAtk = p.Get<ushort>( false );
				weaponDat.maxAtk = p.Get<ushort>( false ); // 上限
				weaponDat.powerUpVal = p.Get<ushort>( false ); // 上限突破値

				// The number of effect slots read comes from the length TWeapon(true) gives
				// equipEft, and each slot takes four ushorts: the effect ID, then three
				// parameters. Changing that length shifts every field read after it.
				for( int j = 0; j < weaponDat.equipEft.Length; j++ ) {
					TEquipEft ret = new TEquipEft( true ); // 装備効果
					ret.skillEftID = p.Get<ushort>( false );
					ret.parms[ 0 ] = p.Get<ushort>( false );
					ret.parms[ 1 ] = p.Get<ushort>( false );
					ret.parms[ 2 ] = p.Get<ushort>( false );
					weaponDat.equipEft[ j ] = ret;
				}

				// The string reads are the only Get calls here that pass true.
				weaponDat.effectName = p.Get<string>( true ); // エフェクト名
				weaponDat.hitSound = p.Get<ushort>( false );
				weaponDat.buyCost = p.Get<uint>( false ); // 買値
				weaponDat.crystalKind = p.Get<byte>( false );
				weaponDat.exchangeNum = p.Get<ushort>( false ); // 錬成値(こいつの合計が限界突破値となる)

				for( int j = 0; j < weaponDat.equipCoef.Length; j++ ) {
					weaponDat.equipCoef[ j ] = p.Get<byte>( false ); // 装備補正
				}

				// A repeated weapon ID is still read in full, which keeps the read position
				// correct, but only the first record with that ID is stored.
				if( GData.mWeaponDic.ContainsKey( (ushort)weaponDat.weaponID ) == false ) {
					GData.mWeaponDic.Add( (ushort)weaponDat.weaponID, weaponDat );
				}
			}

			// The armor section reuses size for its own count.
			size = p.Get<uint>( false ); // データ数

			for( int i = 1; i <= size; i++ ) {
				TArmor armorDat = new TArmor( true );

				// An armor record follows the weapon layout without atkRange, atkID, effectName
				// and hitSound, and has defence values in place of attack values.
				armorDat.armorID = p.Get<ushort>( false );
				armorDat.armorKind = p.Get<byte>( false );
				armorDat.modelID = p.Get<ushort>( false ); // モデルID
				armorDat.rareVal = p.Get<byte>( false ); // 化ける乱数
				armorDat.powerUpGrowKind = p.Get<byte>( false );
				armorDat.minDef = p.Get<ushort>( false );
				armorDat.maxDef = p.Get<ushort>( false ); // 上限
				armorDat.powerUpVal = p.Get<ushort>( false ); // 上限突破値

				for( int j = 0; j < armorDat.equipEft.Length; j++ ) {
					TEquipEft ret = new TEquipEft( true ); // 装備効果
					ret.skillEftID = p.Get<ushort>( false );
					ret.parms[ 0 ] = p.Get<ushort>( false );
					ret.parms[ 1 ] = p.Get<ushort>( false );
					ret.parms[ 2 ] = p.Get<ushort>( false );
					armorDat.equipEft[ j ] = ret;
				}

				armorDat.buyCost = p.Get<uint>( false ); // 買値
				armorDat.crystalKind = p.Get<byte>( false );
				armorDat.exchangeNum = p.Get<ushort>( false ); // 錬成値(こいつの合計が限界突破値となる)

				for( int j = 0; j < armorDat.equipCoef.Length; j++ ) {
					armorDat.equipCoef[ j ] = p.Get<byte>( false ); // 装備補正
				}

				if( GData.mArmorDic.ContainsKey( (ushort)armorDat.armorID ) == false ) {
					GData.mArmorDic.Add( (ushort)armorDat.armorID, armorDat );
				}
			}
		}

		// The packet is cleared whether or not any records were parsed.
		p.Clear();
		p = null;

		// Moves the download screen to its next step; this also runs when the asset held no data.
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	/// <summary>
	/// アイテムデータ読み込み
	/// </summary>
	public static IEnumerator LoadItemData() {
		PacketData p = new PacketData();

		yield return p.LoadTextAstData( GConst.FILE_NAME_ITEM_DATA );

		//全データを削除
		GData.mItemDic.Clear();
		GData.mMatItemDic.Clear();
		GData.mSpItemDic.Clear();
		GData.mPlusItemDic.Clear();
		GData.mTrafficDic.Clear();
		GData.mRobItemDic.Clear();

		// The sections are read in a fixed order: items, material items, special items, plus
		// items, traffic items, then rob items. Each section has its own uint count, so a layout
		// change in one shifts all the sections after it.
		if( p.Size > 0 ) {
			uint size = p.Get<uint>( false ); // データ数

			for( int i = 0; i < size; i++ ) {
				TItem item = new TItem( true );

				item.itemID = p.Get<ushort>( false );
				item.picID = p.Get<ushort>( false );
				item.rareVal = p.Get<byte>( false );
				item.takeMax = p.Get<byte>( false );
				item.consumeVal = p.Get<byte>( false );
				item.effRange = p.Get<byte>( false );
				item.skillEffID = p.Get<ushort>( false );
				item.hitCount = p.Get<byte>( false );

				// The number of skill parameters read follows the length of skillPar as set up by
				// TItem(true).
				for( int j = 0; j < item.skillPar.Length; j++ ) {
					item.skillPar[ j ] = p.Get<ushort>( false );
				}

				item.effSubject = p.Get<byte>( false );
				item.effectID = p.Get<string>( true );
				item.effectSound = p.Get<ushort>( false );
				item.buyCost = p.Get<uint>( false ); // 買値
				item.crystalKind = p.Get<byte>( false );
				item.exchangeNum = p.Get<ushort>( false );

				// 情報に追加
				if( GData.mItemDic.ContainsKey( (ushort)item.itemID ) == false ) {
					GData.mItemDic.Add( (ushort)item.itemID, item );
				}
			}

			// 素材アイテム
			size = p.Get<uint>( false );

			for( int i = 0; i < size; i++ ) {
				TMatItem matItemDat = new TMatItem( true );
				// Material records are filled through the Get overload that takes the struct, so
				// their field order is set by TMatItem and is not listed here.
				matItemDat = p.Get<TMatItem>( matItemDat, false );

				if( GData.mMatItemDic.ContainsKey( matItemDat.itemID ) == false ) {
					GData.mMatItemDic.Add( matItemDat.itemID, matItemDat );
				}
			}

			// スペシャルアイテム
			size = p.Get<uint>( false );

			for( int i = 0; i < size; i++ ) {
				// Special and plus items have the same layout: ID, picture, rareVal, skillEffID,
				// skillPar, buyCost, crystalKind and exchangeNum.
				TSpItem SpItemDat = new TSpItem( true );

				SpItemDat.itemID = p.Get<ushort>( false );
				SpItemDat.picID = p.Get<ushort>( false );
				SpItemDat.rareVal = p.Get<byte>( false );
				SpItemDat.skillEffID = p.Get<ushort>( false );

				for( int j = 0; j < SpItemDat.skillPar.Length; j++ ) {
					SpItemDat.skillPar[ j ] = p.Get<ushort>( false );
				}

				SpItemDat.buyCost = p.Get<uint>( false );
				SpItemDat.crystalKind = p.Get<byte>( false );
				SpItemDat.exchangeNum = p.Get<ushort>( false );

				if( GData.mSpItemDic.ContainsKey( SpItemDat.itemID ) == false ) {
					GData.mSpItemDic.Add( SpItemDat.itemID, SpItemDat );
				}
			}

			// プラスアイテム
			size = p.Get<uint>( false );

			for( int i = 0; i < size; i++ ) {
				TPlusItem PlusItemDat = new TPlusItem( true );

				PlusItemDat.itemID = p.Get<ushort>( false );
				PlusItemDat.picID = p.Get<ushort>( false );
				PlusItemDat.rareVal = p.Get<byte>( false );
				PlusItemDat.skillEffID = p.Get<ushort>( false );

				for( int j = 0; j < PlusItemDat.skillPar.Length; j++ ) {
					PlusItemDat.skillPar[ j ] = p.Get<ushort>( false );
				}

				// 購入値段
				PlusItemDat.buyCost = p.Get<uint>( false );
				// 属性
				PlusItemDat.crystalKind = p.Get<byte>( false );
				// 売却値
				PlusItemDat.exchangeNum = p.Get<ushort>( false );

				// 情報に追加
				if( GData.mPlusItemDic.ContainsKey( PlusItemDat.itemID ) == false ) {
					GData.mPlusItemDic.Add( PlusItemDat.itemID, PlusItemDat );
				}
			}

			// 交通アイテム
			size = p.Get<uint>( false );

			for( int i = 0; i < size; i++ ) {
				TTraffic TrafficDat = new TTraffic( true );
				// Traffic records are read as a whole struct in the same way as material records.
				TrafficDat = p.Get<TTraffic>( TrafficDat, false );

				if( GData.mTrafficDic.ContainsKey( TrafficDat.itemID ) == false ) {
					GData.mTrafficDic.Add( TrafficDat.itemID, TrafficDat );
				}
			}

			// 大事なもの
			size = p.Get<uint>( false );

			for( int i = 0; i < size; i++ ) {
				TRobItem robItemDat = new TRobItem( true );
				// Rob items are the last section, so any data after it in the asset is not read.
				robItemDat = p.Get<TRobItem>( robItemDat, false );

				if( GData.mRobItemDic.ContainsKey( robItemDat.itemID ) == false ) {
					GData.mRobItemDic.Add( robItemDat.itemID, robItemDat );
				}
			}
		}

		p.Clear();
		p = null;

		// Moves the download screen to its next step, as the equipment loader does.
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}
}
