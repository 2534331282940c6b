/*
 * Pairs one common item with an obtained amount and an obtained flag. The bool constructor also
 * builds the item through that item's own bool constructor.
 */
using System.Runtime.CompilerServices;

//============================================================
//!< 一般報酬情報
//------------------------------------------------------------
public struct TCommonReward
{
public TCommItemData commonItem;
public int getValue;
public bool isGet;

	//-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TCommonReward( bool boolFlag )
	{
		commonItem = new TCommItemData( true );
		getValue = 0;
		isGet = false;
	}
}
