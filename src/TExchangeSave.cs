/*
 * Saved exchange state: the constructor stores the id and zeroes ExchangeNum and Secs.
 */
using System;
[Serializable]
public struct TExchangeSave {
	public UInt16 ExchangeID;
	public Byte   ExchangeNum;
	public UInt32 Secs;
	public TExchangeSave(UInt16 productID) {
		ExchangeID  = productID;
		ExchangeNum = 0;
		Secs        = 0;
	}
}
