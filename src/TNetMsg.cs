/// <summary>
/// Pairs a byte message number and sub number with its PacketData payload.
/// </summary>
public struct TNetMsg
{
	public byte MsgNo;
	public byte SubNo;
	public PacketData Value;
}
