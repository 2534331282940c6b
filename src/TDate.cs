/*
 * Stores year, month, day and hour as single bytes, each 0 to 255, which the bool constructor
 * zeroes.
 */
using System;

[Serializable]
public struct TDate
{
	public byte Year;

	public byte Month;

	public byte Day;

	public byte Hour;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TDate(bool aFlag)
	{
		Year = 0;
		Month = 0;
		Day = 0;
		Hour = 0;
	}
}
