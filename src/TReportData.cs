/*
 * Holds one frontier battle report: the opponent, points gained, day and month, the outcome, and
 * reward and ranking flags. The bool constructor zeroes every field and gives the name an empty
 * string. A new report therefore reads as a win against a human opponent, since reportState 0
 * means a win and isNpc 0 means human.
 */
using System.Runtime.CompilerServices;

//====================================================
// *** フロンティア戦報告
//----------------------------------------------------
public struct TReportData
{
	
	public uint playerId;             //!< 相手プレイヤーID
	public string playerName;	      //!< 相手プレイヤー名
	public ushort playerLeaderId;     //!< 相手リーダーキャラID
	public int reportPoint;           //!< pt結果
	
	/// <summary>
	/// Only day and month are stored, with no year, so these fields alone cannot order reports
	/// across years.
	/// </summary>
	public byte reportTimeDay;        //!< 時間 日
	public byte reportTimeMonth;      //!< 時間 月

	public byte reportState;          //!< 結果 0:勝ち 1:負け
	public byte rankReportKind;		  //!< 0:何もしないｖ


	//----------------
	// 以下、初期化対象
	//----------------
  public ushort itemId;		      //!< 報酬用商品ID
  public byte isSucFight;		  //!< ランキングが上昇したかどうか 0:チェックしていない 1:ランキング上昇 2:ランキング降下
  public byte isNpc;			  //!< 相手がNPCかどうか 0:人間 1:NPC
  
  /// <summary>
  /// This field has no comment of its own; the constructor starts it at 0 like the rest.
  /// </summary>
  public byte dataIndex;
  

	//-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
  [MethodImpl(MethodImplOptions.NoInlining)]
	public TReportData( bool aFlag )
	{
    playerId = 0;
    playerName = string.Empty;
    playerLeaderId = 0;
    reportPoint = 0;
    reportTimeDay = 0;
    reportTimeMonth = 0;
    reportState = 0;
    rankReportKind = 0;
    itemId = 0;
    isSucFight = 0;
    isNpc = 0;
    dataIndex = 0;
    
	}
}
