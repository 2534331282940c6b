/*
 * One touch action entry: a group ID, two sensor area values and a list of routine items, all set
 * to empty by the bool constructor.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>タッチアクションデータの項目</summary>
public struct TActionRoutineData{
	/// <summary>ルーチングループID</summary>
	public int							subGroupId;
	/// <summary>センサーエリア</summary>
	public ushort						sensorArea;
	/// <summary>モーションチェンジ用センサーエリア</summary>
	public ushort						sensorArea2;
	/// <summary>ルーチングループリスト</summary>
	public List<TActionRoutineItem>		routineItems;

	/// <summary>初期化</summary>
	public TActionRoutineData( bool flag ){
		this.subGroupId = 0;
		this.sensorArea = 0;
		this.sensorArea2 = 0;
		// The list is created here so items can be added directly. The bool argument is not read.
		this.routineItems = new List<TActionRoutineItem>();
	}
}
