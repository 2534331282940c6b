/// <summary>LVデータの項目</summary>
public struct TCharLvData{
	/// <summary>Lv</summary>
	public ushort	lv;
	/// <summary>1Lv上昇に必要な経験値</summary>
	public uint		exp;
	/// <summary>1Lv上昇に必要なお金</summary>
	public uint		money;
	/// <summary>1Lv上昇に必要な消費生命力</summary>
	public uint		lifeCost;
	/// <summary>消費生命力が消えるまでにかかる時間</summary>
	public ushort	lifeTime;

	/// <summary>初期化</summary>
	public TCharLvData(bool boolFlag){
		this.lv = 0;
		// exp starts at 1 while every other field starts at 0. A default(TCharLvData) still gives
		// exp 0, so only this constructor sets the 1.
		this.exp = 1;
		this.money = 0;
		this.lifeCost = 0;
		this.lifeTime = 0;
	}
}
