/*
 * Serializable exchange entry: the item given, a limit on how many times it can be taken, and up
 * to six required items.
 */
using System;
[Serializable]
public struct TExchangeData {
	public UInt16 ExchangeID;
	public Byte   GroupID;
	public TCommItemData ExchangeItem;
	public Byte	  LimitNum;
	public TCommItemData[] RequireItemAy;
	public Byte   OpenYear;
	public TExchangeData(bool aFlag) {
		ExchangeID     = 0;
		GroupID        = 0;
		ExchangeItem   = new TCommItemData(true);
		LimitNum       = 0;
		RequireItemAy = new TCommItemData[6];
		// Every slot gets TCommItemData(true), so no slot is left at its default value.
		for (int i=0; i<RequireItemAy.Length; ++i) {
			RequireItemAy[i] = new TCommItemData(true);
		}
		OpenYear       = 0;
	}
}
