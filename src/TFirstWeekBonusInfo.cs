/// <summary>
/// Bonus entry: byte id, package id, item list and two int arrays.
/// </summary>
public struct TFirstWeekBonusInfo
{
	public byte id;
	public ushort packageId;
	public TCommItemData[] commItemList;
	public int[] rewardMgr;
	public int[] rewardValue;
}
