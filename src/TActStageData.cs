/*
 * Describes one event-stage entry by id, sort index and icon name. The bool constructor sets the
 * icon name to an empty string instead of null, so a new entry never holds a null name.
 */
using System.Runtime.CompilerServices;

//==========================================================
//!< イベントステージ条件データ
//----------------------------------------------------------
public struct TActStageData
{
	public int stageId;			//!< ステージID
	public byte sortIdx;			//!< ソートインデックス
	public string iconName;		//!< アイコン画像名（小画像

	//-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TActStageData( bool aFlag )
	{
    stageId = 0;
    sortIdx = 0;
    iconName = string.Empty;
    
	}
};
