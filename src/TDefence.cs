/*
 * Holds two records for defence battles. One is a row of battle setup ids tied to a city. The
 * other is a leaderboard row with rank, player name and points. Each bool constructor zeroes its
 * numbers and gives the board's name an empty string; neither reads its flag argument.
 */
using System.Runtime.CompilerServices;

//============================================================
// *** 防衛戦
//------------------------------------------------------------
public struct TDefence
{
    public ushort id;                 //!< ID
    public ushort battleID;           //!< 敵ID
    public ushort wordID;             //!< 台詞ID
    public ushort picID;              //!< 敵画像ID
    public ushort rewardID;           //!< 報酬ID
    /// <summary>
    /// The city id is a byte, so cities are limited to ids 0 to 255.
    /// </summary>
    public byte cityID;               //!< 所属都市
    
	//-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TDefence( bool boolFlag )
	{
		id = 0;
		battleID = 0;
		wordID = 0;
		picID = 0;
		rewardID = 0;
		cityID = 0;
	}
}

//============================================================
// *** ボード
//------------------------------------------------------------
public struct TDefenceBoard
{
	public int id;                 //!< ID
	public int rank;               //!< 順位
	public string name;            //!< プレイヤー名
	public int point;              //!< ポイント
    
	//-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TDefenceBoard( bool boolFlag )
	{
		id = 0;
		rank = 0;
		name = string.Empty;
		point = 0;
	}
}
