/*
 * Serializable crystal product record for the store, with read-only m-prefixed properties that
 * return the stored fields.
 */
using System;
[Serializable]
public struct TCrystalData {
  public string  ProductID;
  public Byte    RarityID;
	public UInt16  CurrencyPrice;
	public UInt16  CrystalNum;
	public UInt16  CrystalBonus;
	public bool    IsSpecial;
	// The store's sort reads these names.
	public string mProductID => ProductID;
	public byte mCrystalRarityID => RarityID;
	public ushort mProductPrice => CurrencyPrice;
	public ushort mProductNum => CrystalNum;
	public ushort mProductBonus => CrystalBonus;

	/// <summary>
	/// The argument order differs from the field order: crystalNum comes before currencyPrice.
	/// isSpecial is false unless passed.
	/// </summary>
	public TCrystalData(string productID, Byte rarityID, UInt16 crystalNum, UInt16 currencyPrice, UInt16 crystalBonus, bool isSpecial = false) {
		ProductID     = productID;
		RarityID      = rarityID;
		CurrencyPrice = currencyPrice;
		CrystalNum    = crystalNum;
		CrystalBonus  = crystalBonus;
		IsSpecial     = isSpecial;
	}
}
