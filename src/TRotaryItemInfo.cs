/// <summary>
/// Names a rotary item by a byte group id and a byte item id.
/// </summary>
public struct TRotaryItemInfo
{
	public byte groupId;
	public byte itemId;
}
