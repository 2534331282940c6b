/*
 * Describes an event with uint Unix start and end times and a list of item tiers. The constructor
 * allocates mItemList, which default(TMoneyEvent) leaves null.
 */
using System.Runtime.CompilerServices;

public struct TMoneyEvent
{
	public ushort evtSN;

	public byte clearMark;

	public uint startTimeUnix;

	public uint endTimeUnix;

	public BetterList<TMoneyEvtItemData> mItemList;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TMoneyEvent(bool boolFlag)
	{
		evtSN = 0;
		clearMark = 0;
		startTimeUnix = 0u;
		endTimeUnix = 0u;
		mItemList = new BetterList<TMoneyEvtItemData>();
	}
}
