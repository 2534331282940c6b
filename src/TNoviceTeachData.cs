/*
 * A hint entry: an ID and an ordered array of steps. Clone copies the ID and clones each step, so
 * the copy shares no step arrays with the source.
 */
using System;
using UnityEngine;

/// <summary>ヒント用データテーブルの構造体</summary>
[System.Serializable]
public struct TNoviceTeachData{
	/// <summary>ID</summary>
	public ushort			id;
	/// <summary>内容</summary>
	public TNoviceTeachStep[]	stepData;

	#region 複製メソッド
	/// <summary>自身のクローンを返す</summary>
	public TNoviceTeachData Clone(){
		// 返す複製データの型を用意
		TNoviceTeachData	result = new TNoviceTeachData();
		// 値のコピー
		result.id = this.id;
		// 配列のコピー
		result.stepData = new TNoviceTeachStep[this.stepData.Length];
		// stepData must not be null, or Length throws. Each step's own Clone gives it a separate
		// targetName array.
		for( int i = 0; i < this.stepData.Length; i++ ){
			// 一対一コピー
			result.stepData[ i ] = this.stepData[ i ].Clone();
		}
		// 複製を返す
		return result;
	}
	#endregion
}
