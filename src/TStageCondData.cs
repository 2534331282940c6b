/*
 * Holds an open condition byte and two integer parameters, all zeroed by the constructor.
 */
using System.Runtime.CompilerServices;

public struct TStageCondData
{
	public byte openCond;

	public int[] openPraAy;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TStageCondData(bool boolFlag)
	{
		openCond = 0;
		openPraAy = new int[2] { 0, 0 };
	}
}
