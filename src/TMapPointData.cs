/// <summary>
/// Describes one map point: map id, point type and id, a TMapPointCond, an AP cost, two cost item
/// bytes with four int costs, an event type and a BackPointId. The bool constructor zeroes all of
/// them and passes its flag on to TMapPointCond.
/// </summary>
public struct TMapPointData
{
	public byte MapId;

	public byte PointType;

	public ushort PointId;

	public TMapPointCond PointCond;

	public byte CostAP;

	public byte CostItem1;

	public int Cost1;

	public int Cost2;

	public byte CostItem2;

	public int Cost3;

	public int Cost4;

	public byte eventType;

	public ushort BackPointId;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TMapPointData(bool aFlag)
	{
		MapId = 0;
		PointType = 0;
		PointId = 0;
		PointCond = new TMapPointCond(aFlag);
		CostAP = 0;
		CostItem1 = 0;
		Cost1 = 0;
		Cost2 = 0;
		CostItem2 = 0;
		Cost3 = 0;
		Cost4 = 0;
		eventType = 0;
		BackPointId = 0;
	}
}
