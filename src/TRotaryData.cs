/// <summary>
/// Rotary event entry: ushort id and content price, byte price, uint name and string values.
/// </summary>
public struct TRotaryData
{
	public ushort eventId;
	public ushort changeContentPrice;
	public byte rolletPrice;
	public uint   eventName;
	public uint   eventStr;
}
