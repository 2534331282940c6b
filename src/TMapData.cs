using System.Collections.Generic;

/// <summary>
/// One map with its points and the id of the current point.
/// </summary>
public class TMapData
{
	public byte MapId;

	public byte MapCount;

	public byte Idx;

	public ushort NowPointId;

	public string mapName;

	public List<TMapPointData> MapPoint;

	public TMapData(bool aFlag)
	{
		mapName = string.Empty;
		MapPoint = new List<TMapPointData>();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetNowPointId(ushort aId)
	{
		NowPointId = aId;
	}
}
