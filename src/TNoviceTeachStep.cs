/*
 * One hint step: its type, the arrow's type, direction and landing point, the display position, a
 * start and end index into the talk text, and an array of names. Clone copies every value and
 * gives the copy its own names array.
 */
using UnityEngine;
/// <summary>ヒント用データテーブルの構造体</summary>
[System.Serializable]
public struct TNoviceTeachStep{
	/// <summary>StepType</summary>
	public byte		stepType;
	/// <summary>Arrow</summary>
	public byte		arrowType;
	/// <summary>どちらに向くか</summary>
	public float	arrowDirection;

	/// <summary>Arrowの着地点のX</summary>
	public float	arrowPosX;
	/// <summary>Arrowの着地点のY(全長変わる為、Typeで変わる)</summary>
	public float	arrowPosY;
	/// <summary>Tifaの表示位置</summary>
	public float	tifaPos;

	/// <summary>会話用テキスト配列のスタート番号</summary>
	public uint		talkStartIdx;
	/// <summary>会話用テキスト配列のエンド番号</summary>
	public uint		talkEndIdx;

	/// <summary>名前</summary>
	public string[]	targetName;

	/// <summary>コンストラクタ</summary>
	public TNoviceTeachStep( bool flag ){
		this.stepType = 0;
		this.arrowType = 0;
		this.arrowDirection = 0;
		this.arrowPosX = 0;
		this.arrowPosY = 0;
		this.tifaPos = 0;
		this.talkStartIdx = 0;
		this.talkEndIdx = 0;
		// Five null slots to start. Clone relies on this length as its minimum.
		targetName = new string[5];
	}
	#region 複製メソッド

	/// <summary>自身のクローンを返す</summary>
	public TNoviceTeachStep Clone(){
		// 返す複製データの型を用意
		TNoviceTeachStep	result = new TNoviceTeachStep( true );
		// それぞれの値のコピー
		result.stepType = this.stepType;
		result.arrowType = this.arrowType;
		result.arrowDirection = this.arrowDirection;
		result.arrowPosX = this.arrowPosX;
		result.arrowPosY = this.arrowPosY;
		result.tifaPos = this.tifaPos;
		result.talkStartIdx = this.talkStartIdx;
		result.talkEndIdx = this.talkEndIdx;
		// str配列のコピー
		if( this.targetName.Length > result.targetName.Length ){
			// A new, larger array is made only when the source has more than 5 names. For example,
			// 7 source names give a length-7 array, while 3 source names keep length 5 with slots
			// 3 and 4 null.
			result.targetName = new string[ this.targetName.Length ];
		}
		// targetName must not be null, which it is in a default(TNoviceTeachStep), or Length
		// throws. Strings cannot be changed in place, so copying the references is enough.
		for( int i = 0; i < this.targetName.Length; i++ ){
			// 一対一コピー
			result.targetName[ i ] = this.targetName[ i ];
		}
		// 複製を返す
		return result;
	}
	#endregion
}
