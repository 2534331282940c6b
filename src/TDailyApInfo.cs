/// <summary>
/// Daily AP entry: byte id, AP type, value, and start and end hours.
/// </summary>
public struct TDailyApInfo
{
	public byte id;
	public byte apType;
	public byte apVal;
	public byte startHour;
	public byte endHour;
}
