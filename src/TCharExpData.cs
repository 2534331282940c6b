/// <summary>経験値データの項目</summary>
public struct TCharExpData{
	/// <summary>経験値グループ</summary>
	public ushort	expID;
	public uint		giveExp;

	/// <summary>
	/// The bool argument is ignored; this constructor sets both fields to zero.
	/// </summary>
	public TCharExpData(bool boolFlag){
		this.expID = 0;
		this.giveExp = 0;
	}
}
