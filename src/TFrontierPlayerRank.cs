/*
 * Holds one frontier ranking row: player id, name, shown card, level, message, points and rank.
 * The bool constructor zeroes the numbers and sets both strings empty, so a new row holds empty
 * strings rather than null.
 */
using System.Runtime.CompilerServices;

//=================================================
// *** フロンティアプレイヤーランク
//-------------------------------------------------
public struct TFrontierPlayerRank
{
	public int playerId;              //!< id
	public string playerName;	      //!< playerName
	public ushort cardId;             //!< cardID
	public ushort playerLv;           //!< LV
	public string playerMessage;      //!< 一言
	public int playerPoint;           //!< ポイント
	public int playerRank;            //!< 順位

	//-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TFrontierPlayerRank( bool aFlag )
	{
		playerId = 0;
		playerName = string.Empty;
		cardId = 0;
		playerLv = 0;
		playerMessage = string.Empty;
		playerPoint = 0;
		playerRank = 0;
	}
}
