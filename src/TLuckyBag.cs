/*
 * Describes a lucky bag (id, type, picture and contents) and the result of opening one (bag id,
 * kind and prizes). Both bool constructors fill a ten-slot array with items built by the item's
 * own bool constructor.
 */
using System.Runtime.CompilerServices;

//====================================================
// *** ハッピーバッグ情報
//----------------------------------------------------
public struct TLuckyBagData
{
  public ushort luckyBagId;		//!< 福袋ID
	public ushort luckyBagType;		//!< 福袋種別
	public ushort luckyBagPicId;	//!< 福袋画像ID
	public TCommItemData[] luckyBagContentAy;
	
	
  //-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
  [MethodImpl(MethodImplOptions.NoInlining)]
	public TLuckyBagData( bool flag )
	{
    luckyBagId = 0;
    luckyBagType = 0;
    luckyBagPicId = 0;
    luckyBagContentAy = new TCommItemData[10];
    
	  // The loop bound must match the array length of ten. If the array is larger, the extra slots
	  // stay default items; if it is smaller, the loop throws IndexOutOfRangeException.
	  for( int i = 0; i < 10; ++i )
	  {
		  luckyBagContentAy[i] = new TCommItemData( true );
	  }
	}
}


/// <summary>
/// Result of opening a bag. Kind 0, per the field comment, is the lucky bag.
/// </summary>
public struct TLuckyBagOpenData
{
  public ushort luckyBagId;				//!< 福袋ID
	public byte kind;                             //!< 種類（ 0:ハッピーバッグ ）
  public TCommItemData[] luckyBagPrizeAy;
	
	
  //-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
  [MethodImpl(MethodImplOptions.NoInlining)]
	public TLuckyBagOpenData( bool flag )
	{
    luckyBagId = 0;
    kind = 0;
    luckyBagPrizeAy = new TCommItemData[10];

	  for( int i = 0;i < 10; ++i )
	  {
		  luckyBagPrizeAy[i] = new TCommItemData( true );
	  }
	}
}
