/// <summary>
/// Sale entry: ushort ids, byte save index, currency and param, then uint params and price.
/// </summary>
public struct TL2DSellData
{
	public ushort sellId;

	public ushort groupId;

	public byte saveIdx;

	public byte sellCurrency;

	public byte param1;

	public uint param2;

	public uint param3;

	public uint discountPrice;
}
