/*
 * Holds a slot index, a mission ID and a value. The constructor zeroes all three and ignores its
 * flag.
 */
using System.Runtime.CompilerServices;

public struct TMissionPack
{
	public byte mIdx;

	public ushort mID;

	public uint mVal;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TMissionPack(bool boolFlag)
	{
		mIdx = 0;
		mID = 0;
		mVal = 0u;
	}
}
