/// <summary>L2Dのアクションデータ</summary>
public struct TL2DActionSet{
	/// <summary>グループIDと被っている</summary>
	public ushort	id;
	//基本表情
	/// <summary>直前生成アクションID</summary>
	public int	act;
	/// <summary>感情ID</summary>
	public int	emotion;
	//基本表情
	/// <summary>直後生成アクションID</summary>
	public int	actAfter;
	/// <summary>感情ID</summary>
	public int	emotionAfter;
	//特殊装飾
	/// <summary>赤面の度合い</summary>
	public float	blush;
	/// <summary>目ハイの度合い</summary>
	public float	eyeReflect;
	/// <summary>病み病み化の度合い</summary>
	public float	yandere;

	/// <summary>
	/// Sets every field to zero, including the blush, eyeReflect and yandere amounts. The bool
	/// argument is not read.
	/// </summary>
	public TL2DActionSet(bool iFlag){
		this.id = 0;
		this.act = 0;
		this.emotion = 0;
		this.actAfter = 0;
		this.emotionAfter = 0;
		this.blush = 0;
		this.eyeReflect = 0;
		this.yandere = 0;
	}
}
