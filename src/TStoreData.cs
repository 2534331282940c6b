/*
 * Serializable store product entry: type and position, reward item, price with discount, a
 * purchase limit, a condition with its parameter, and open and close dates.
 */
using System;
[Serializable]
public struct TStoreData {
	public UInt16 ProductID;
	public Byte   TypeID;		//00:無處分 01:體力 02:掌聲 03:抽卡 04:箱子 10:週 11:月 12:春 13:夏 14:秋 15:冬 21:杜爾京日 22:伯爵日
	public Byte   PosID;
	public TCommItemData RewardItem;
	public UInt16 Price;
	public UInt16 Discount;
	public Byte   LimitNum;
	public UInt16 Condition;
	public UInt16 ConditionPra;
	public TDate	OpenDate;
	public TDate	CloseDate;
	/// <summary>
	/// The flag is unused. The reward item and both dates are built through their own flag
	/// constructors rather than left at default values.
	/// </summary>
	public TStoreData(bool aFlag) {
		ProductID    = 0;
		TypeID       = 0;
		PosID        = 0;
		RewardItem   = new TCommItemData(true);
		Price        = 0;
		Discount     = 0;
		LimitNum     = 0;
		Condition    = 0;
		ConditionPra = 0;
		OpenDate     = new TDate(true);
		CloseDate    = new TDate(true);
	}
}
