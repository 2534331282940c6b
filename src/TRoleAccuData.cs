/*
 * Holds a role's lifetime counters for promotions, organizations, logins, friend points, stage
 * clears and several war modes. The constructor zeroes every field and ignores its flag.
 */
using System.Runtime.CompilerServices;

public struct TRoleAccuData
{
	public ushort exceedTimes;

	/// <summary>
	/// Unlike the ushort counters, which top out at 65535, this field and the other two uint totals
	/// can hold larger values.
	/// </summary>
	public uint rankUpTime;

	public ushort createOrgTimes;

	public ushort joinOrgTimes;

	public ushort loginDays;

	public uint totalFriendPt;

	public uint totalStageClear;

	public ushort RobWarTimes;

	public ushort RankWarTimes;

	public ushort RankWarNoDieTimes;

	public ushort DefWarTimes;

	public ushort FrontierTimes;

	public ushort BossWarTimes;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TRoleAccuData(bool boolFlag)
	{
		exceedTimes = 0;
		rankUpTime = 0u;
		createOrgTimes = 0;
		joinOrgTimes = 0;
		loginDays = 0;
		totalFriendPt = 0u;
		totalStageClear = 0u;
		RobWarTimes = 0;
		RankWarTimes = 0;
		RankWarNoDieTimes = 0;
		DefWarTimes = 0;
		FrontierTimes = 0;
		BossWarTimes = 0;
	}
}
