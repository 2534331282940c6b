/*
 * Tracks one character in the infirmary: which character it is, the remaining and per-treatment
 * times, and its life before treatment.
 */
using System.Runtime.CompilerServices;

//====================================================
// *** 診療所所
//----------------------------------------------------
public struct TInfirmaryData
{
	public int charIdx;          //!< 治療所所入しているキャラ配列5D_HOSP
	public int restoreTime;      //!< 治療する最大残り時間
	public int onceRestoreTime;  //!< 一回治療する時間100% or 6h
	public byte charLife;         //!< 治療する前残り体力
	
	//-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TInfirmaryData( bool aFlag )
	{
    // -1 marks no character, since 0 is a valid array index.
    charIdx = -1;
    restoreTime = 0;
    onceRestoreTime = 0;
    charLife = 0;
    
	}
}
