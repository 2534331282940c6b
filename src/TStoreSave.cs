/*
 * Saved store entry state: price, the Pra value, bought count and maximum, all zeroed by the flag
 * constructor.
 */
using System;
[Serializable]
public struct TStoreSave {
	public UInt16		ProductID;
	public UInt32		Price;
	public UInt32   Pra;
	public Byte			Bought;
	public Byte			MaxNum;
	public TStoreSave(bool aFlag) {
		ProductID = 0;
		Price     = 0;
		Pra       = 0;
		Bought    = 0;
		MaxNum    = 0;
	}
}
