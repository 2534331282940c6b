/*
 * Plain data items for chat routines. TChatCharCoordData holds one coordinate entry.
 * TChatRoutineData groups a list of those entries and a list of TActionRoutineData under one group
 * ID and character ID. The bool constructor arguments are never read; they only let each struct
 * declare a constructor that sets every field.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>チャット座標データの項目</summary>
public struct TChatCharCoordData{
	/// <summary>基準General</summary>
	public byte		phaseLimit;
	/// <summary>座標</summary>
	public Vector2	coord;
	/// <summary>設定対象</summary>
	public byte		defaultExp;

	public TChatCharCoordData( bool flag ){
		this.phaseLimit = 0;
		this.coord = Vector2.zero;
		this.defaultExp = 0;
	}
}

/// <summary>チャットルーティンデータの項目</summary>
public struct TChatRoutineData{
	/// <summary>グループID</summary>
	public int							id;
	/// <summary>対象キャラBrowID</summary>
	public ushort						charId;
	/// <summary>基準倍率パターンリスト</summary>
	public List<TChatCharCoordData>		coordList;
	/// <summary>遷移パターンリスト</summary>
	public List<TActionRoutineData>		actionList;

	public TChatRoutineData( bool flag ){
		this.id = 0;
		this.charId = 0;
		// Both lists are created here so callers can Add to them at once. A
		// default(TChatRoutineData) leaves them null.
		this.coordList = new List<TChatCharCoordData>();
		this.actionList = new List<TActionRoutineData>();
	}
}
