/*
 * Tracks progress on one mission. The constructor and Clear reset the same four fields, so a
 * cleared entry matches a newly built one.
 */
using System.Runtime.CompilerServices;

public struct TMission
{
	public ushort mID;

	public uint nowVal;

	public double endTimeUNIX;

	public bool isNew;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TMission(bool boolFlag)
	{
		mID = 0;
		nowVal = 0u;
		endTimeUNIX = 0.0;
		isNew = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Clear()
	{
		mID = 0;
		nowVal = 0u;
		endTimeUNIX = 0.0;
		isNew = false;
	}
}
