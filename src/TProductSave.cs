/*
 * Saved purchase state for one product id, with Bought and Secs starting at zero.
 */
using System;
[Serializable]
public struct TProductSave {
	public UInt16 ProductID;
	public Byte   Bought;
	public UInt32 Secs;
	public TProductSave(UInt16 productID) {
		ProductID = productID;
		Bought    = 0;
		Secs      = 0;
	}

}
