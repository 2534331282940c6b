/*
 * Holds refill totals, refill days and game-point use, both overall and per day. The constructor
 * zeroes all four and ignores its flag.
 */
using System.Runtime.CompilerServices;

public struct TMoneyEvtAccuData
{
	public uint totalRefill;

	public ushort refillDays;

	public uint totalUseGamePt;

	public uint dayUseGamePt;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TMoneyEvtAccuData(bool boolFlag)
	{
		totalRefill = 0u;
		refillDays = 0;
		totalUseGamePt = 0u;
		dayUseGamePt = 0u;
	}
}
