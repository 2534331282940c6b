/*
 * Holds one map with its ids, current point, name and point list. MaxOpenId checks each point
 * against the shared GData.mMapPointState table, while GetMapMaxId looks only at point ids; both
 * return 0 when the list is empty.
 */
using System.Collections.Generic;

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
		// MapId, MapCount, Idx and NowPointId keep their zero defaults; only the name and point
		// list are set.
		mapName = string.Empty;
		MapPoint = new List<TMapPointData>();
	}

	// The highest point of this map that is open (its state is 1), or 0.
	public ushort MaxOpenId
	{
		get
		{
			ushort maxId = 0;
			foreach (TMapPointData point in MapPoint)
			{
				// A point counts only if it beats the current maximum and its state entry exists
				// and, cast to byte, equals 1; points 3 (state 1) and 5 (state 0) give 3.
				if (point.PointId > maxId && GData.mMapPointState.ContainsKey(point.PointId) && (byte)GData.mMapPointState[point.PointId] == 1)
					maxId = point.PointId;
			}
			return maxId;
		}
	}

	// The highest point of this map.
	public ushort GetMapMaxId()
	{
		ushort maxId = 0;
		foreach (TMapPointData point in MapPoint)
		{
			if (point.PointId > maxId)
				maxId = point.PointId;
		}
		return maxId;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetNowPointId(ushort aId)
	{
		NowPointId = aId;
	}
}
