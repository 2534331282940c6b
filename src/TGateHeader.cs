/// <summary>
/// Packet header: ushort header and packet length, then byte message and sub numbers.
/// </summary>
public struct TGateHeader
{
	public ushort Header;
	public ushort PacketLen;
	public byte MsgNo;
	public byte SubNo;
}
