/// <summary>施設レベルデータの項目</summary>
public struct TFacilityLevel{
	/// <summary>レベル</summary>
	public byte		level;
	/// <summary>解禁条件</summary>
	public uint		unlockCondition;
	/// <summary>パラメータ1</summary>
	public byte		param1;
	/// <summary>パラメータ2</summary>
	public byte		param2;

	/// <summary>初期化</summary>
	public TFacilityLevel(bool flag){
		// Every field starts at zero. The bool argument only lets a struct constructor be declared
		// and is never read.
		this.level = 0;
		this.unlockCondition = 0;
		this.param1 = 0;
		this.param2 = 0;
	}
}
