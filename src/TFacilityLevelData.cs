/// <summary>
/// Pairs a byte facility kind with an array of TFacilityLevel entries.
/// </summary>
public struct TFacilityLevelData
{
	public byte facilityKind;
	public TFacilityLevel[] levelData;
}
