/*
 * Table records for equipment processing prices, reforms, packages and forging recipes. Each flag
 * constructor ignores its argument and zeroes scalar fields. It allocates arrays at fixed sizes
 * and leaves their elements at default values.
 */
using System.Runtime.InteropServices;

using System;
public struct TEqProcessingPrice {
	public Byte          eqRarity;
	public int[]         procTimes;
	public int[]         costMoney;
	public int[]         costCoin;

	/// <summary>
	/// All three arrays get the same length, five, so any index from 0 to 4 is valid in each one.
	/// </summary>
	public TEqProcessingPrice(bool boolFlag)
	{
		eqRarity = 0;
		procTimes = new int[5];
		costMoney = new int[5];
		costCoin = new int[5];
	}
}

public struct TReformData {
	public UInt16   reformID;     // リフォームキー
	public UInt16   plLv;         // プレイヤーレベル
	public Byte     eqType;       // 対象装備タイプ
	public Byte     rareVal;      // レア値（リアリティではない）
	/// <summary>
	/// SizeConst 4 is the count of values that the table reader (PacketData) reads for each group.
	/// </summary>
	[PJS(UnmanagedType.ByValArray, SizeConst = 4)]
	public UInt16[]  effGrp0; // 効果グループ
	[PJS(UnmanagedType.ByValArray, SizeConst = 4)]
	public UInt16[]  effGrp1; // 抜けだし効果グループ

	public TReformData(bool boolFlag)
	{
		reformID     = 0;
		eqType       = 0;
		rareVal      = 0;
		plLv         = 0;
		// These lengths must stay equal to the SizeConst values above.
		effGrp0      = new UInt16[4];
		effGrp1      = new UInt16[4];
	}
}


public struct TPackage
{
	public ushort packageID;
	public ushort packageStrID;
	public TCommItemData item;

	public TPackage(bool boolFlag)
	{
		packageID = 0;
		packageStrID = 0;
		item = new TCommItemData(true);
	}
}

public struct TForgingData
{
	public UInt16 mainWpID;      // 打ち出し
	public UInt16 baseWpID;      // プレート
	public Byte	labLv;		     // 所要研究室Lv
	public UInt32 forgPrice;		 // 鍛造料
	public TForgMatData[] materialAy;	// 必要素材

	public TForgingData(bool boolFlag)
	{
		mainWpID = 0;
		baseWpID = 0;
		labLv = 0;
		forgPrice = 0;
		// Six slots are allocated, and each stays at its default value rather than being built
		// through a constructor.
		materialAy = new TForgMatData[6];
	}
}
