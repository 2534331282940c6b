/*
 * Touch area by id: brush and touch factors, plus Vector2 coordinate and base value arrays.
 */
using UnityEngine;

public struct TTouchAreaCoordInfo
{
	public float brushFactor;

	public float touchFactor;

	public Vector2[] coord;

	public float[] baseValue;

	public int areaId;
}
