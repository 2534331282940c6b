/*
 * Describes one gacha home entry, with a home id, machine, name, content and URL ids, a banner
 * name, and open and close TDate values. The bool constructor sets zero ids, an empty banner name
 * and zeroed dates.
 */
using System;

[Serializable]
public struct TGachaHome
{
	public ushort GachaHomeID;

	public ushort GachaMachineID;

	public string BannerName;

	public ushort GachaNameID;

	public ushort ContentID;

	public ushort URLID;

	public TDate OpenDate;

	public TDate CloseDate;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TGachaHome(bool aFlag)
	{
		GachaHomeID = 0;
		GachaMachineID = 0;
		BannerName = string.Empty;
		GachaNameID = 0;
		ContentID = 0;
		URLID = 0;
		OpenDate = new TDate(true);
		CloseDate = new TDate(true);
	}
}
