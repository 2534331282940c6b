/*
 * Flattens either a weapon or an armor piece into one equipment record. Each SetData overload
 * copies level, bag position, current and base stat, rarity, limit-break values, reform slots and
 * wield kind from its source. It also sets bagType, which EqName later uses to choose the weapon
 * or armor name lookup. Build the record with the boolFlag constructor before calling SetData,
 * because SetData writes into recastTimesAy and reformData, and those arrays are null in a default
 * struct.
 */
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public struct TEquipData
{
	public int bagType;     // 창고

	public int bagIdx;      // (창고)
	public int itemIdx;     // (가방)

	#region 리소스 인덱스
	public int eqID;        // 기초 장비 ID
	public int rareVal;     // 기초 레어도 수치
	#endregion

	#region 가변 데이터
	public int enLevel;     // 강화 수치
	public int initBaseVal;     // 스탯매니저 기준 장비 기본 스탯 수치

	public int nowVal;      // 전투기 기준 스탯 수치
	public ushort powerUpVal;     // 한계돌파 수치
	public byte powerUpGrowKind;// 전직개방 수치

	#endregion

	#region 세밀계산용 데이터
	public int dataMaxBaseVal;
	public int[] recastTimesAy;
	#endregion

	public int eqWieldKind;

	public ObscuredUShort[] reformData;
	public byte atkOrderVal;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TEquipData(bool boolFlag)
	{
		bagType = 0;

		bagIdx = 0;
		itemIdx = 0;

		eqID = 0;
		rareVal = 0;

		enLevel = 0;
		initBaseVal = 0;

		nowVal = 0;
		powerUpVal = 0;
		powerUpGrowKind = 0;

		dataMaxBaseVal = 0;
		recastTimesAy = new int[2];

		eqWieldKind = 0;

		reformData = new ObscuredUShort[8];

		atkOrderVal = 0;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Clear()
	{
		
		eqID = 0;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetData(TWeaponData wpData)
	{
		bagType = (int)EBagType.Weapon;
		enLevel = wpData.Level;
		bagIdx = wpData.BagOrder;
		recastTimesAy[0] = wpData.recastTimesAy[0];

        eqID = wpData.EquipmentID;

		// 가중치 스탯 계산값
        nowVal = wpData.AtkAdd;
        initBaseVal = wpData.Atk;

		itemIdx = wpData.BagIndex;
		// 기초 장비 수치
        dataMaxBaseVal = wpData.WeaponData.maxAtk;
        rareVal = wpData.WeaponData.rareVal;
        recastTimesAy[1] = wpData.recastTimesAy[1];

        powerUpVal = (ushort)wpData.WeaponData.powerUpVal;
        powerUpGrowKind = (byte)wpData.WeaponData.powerUpGrowKind;

        // Copies exactly reformData.Length entries, which is eight from the constructor, so
        // AddAble must hold at least eight.
        Array.Copy(wpData.AddAble, reformData, reformData.Length);

		eqWieldKind = wpData.WeaponData.WeaponKind_L;

		atkOrderVal = (byte)wpData.AtkOrderVal;
		
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetData(TArmorData arData)
	{
		bagType = (int)EBagType.Armor;
		enLevel = arData.Level;
		bagIdx = arData.BagOrder;
		// For armor, both recast entries are zeroed, and atkOrderVal is zeroed below.
		recastTimesAy[0] = 0;

		eqID = arData.EquipmentID;

		nowVal = arData.DefAdd;
		initBaseVal = arData.Def;

		itemIdx = arData.BagIndex;
		dataMaxBaseVal = arData.ArmorData.maxDef;
		rareVal = arData.ArmorData.rareVal;
		recastTimesAy[1] = 0;

        powerUpVal = (ushort)arData.ArmorData.powerUpVal;
        Array.Copy(arData.AddAble, reformData, reformData.Length);
		
        powerUpGrowKind = (byte)arData.ArmorData.powerUpGrowKind;

		// Armor kinds are offset by 100 in eqWieldKind; for example, armorKind 3 gives 103.
		eqWieldKind = (byte)arData.ArmorData.armorKind + 100;

		
		atkOrderVal = 0;

	}
	/// <summary>
	/// 개별 장비의 이름을 가져오는 프로퍼티
	/// </summary>
	public string EqName { [MethodImpl(MethodImplOptions.NoInlining)] get
		{
			// Any bagType other than Weapon takes the armor name path, including the constructor's
			// default of 0.
			if (bagType == (int)EBagType.Weapon)
			{
				return GFunction.GetWeaponName(eqID);
			}
			else
			{
				return GFunction.GetArmorName(eqID);
			}
		} }
}
