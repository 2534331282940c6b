/*
 * Holds one threshold, needVal, with exactly two prize slots. The constructor fills both with
 * TCommItemData(true) rather than leaving them as defaults.
 */
using System.Runtime.CompilerServices;

public struct TMoneyEvtItemData
{
	public ushort needVal;

	public TCommItemData[] PrizeAy;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TMoneyEvtItemData(bool boolFlag)
	{
		needVal = 0;
		PrizeAy = new TCommItemData[2];
		PrizeAy[0] = new TCommItemData(true);
		PrizeAy[1] = new TCommItemData(true);
	}
}
