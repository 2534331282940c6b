/*
 * Holds one gacha step: a step id, a pull count and a price, all zeroed by the bool constructor.
 */
using System;

[Serializable]
public struct TGachaStep
{
	public uint StepID;

	public byte GachaNum;

	public ushort Price;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TGachaStep(bool aFlag)
	{
		StepID = 0u;
		GachaNum = 0;
		Price = 0;
	}
}
