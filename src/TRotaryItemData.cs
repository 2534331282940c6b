/*
 * Links an item ID and an event ID to a TCommItemData. Unlike the other structs here, the
 * constructor passes its flag on to TCommItemData.
 */
using System.Runtime.CompilerServices;

public struct TRotaryItemData
{
	public byte itemId;

	public ushort eventId;

	public TCommItemData itemData;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TRotaryItemData(bool flag)
	{
		itemId = 0;
		eventId = 0;
		itemData = new TCommItemData(flag);
	}
}
