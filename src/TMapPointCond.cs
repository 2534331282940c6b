/// <summary>
/// Pairs a condition byte with an int parameter, both zeroed by the bool constructor.
/// </summary>
public struct TMapPointCond
{
	public byte PointCond;

	public int CondPar;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TMapPointCond(bool aFlag)
	{
		PointCond = 0;
		CondPar = 0;
	}
}
