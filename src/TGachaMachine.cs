/*
 * Describes one gacha machine: order, name and icon fields, single and ten-pull prices, ticket
 * settings, sale and reward data, step count, open and close dates, and a card id array. The bool
 * constructor sets numbers to zero, strings to empty and dates to zero.
 */
using System;

[Serializable]
public struct TGachaMachine
{
	public ushort GachaID;

	public byte GachaOrder;

	public ushort GachaNameID;

	public string GachaBtnIconName;

	public string BannerName;

	public byte TargetNum;

	public ushort ConsumeType;

	public ushort OneGachaPrice;

	public ushort TenGachaPrice;

	public ushort[] TenTimesPrice;

	public string TicketIcon;

	public ushort TicketNameID;

	public ushort TickePrice;

	public byte OrderTicketUsable;

	public byte SaleType;

	public ushort RewardID;

	public byte StepNum;

	public uint StageFin;

	public TDate OpenDate;

	public TDate CloseDate;

	public ushort[] CardAry;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TGachaMachine(bool aFlag)
	{
		GachaID = 0;
		GachaOrder = 0;
		GachaNameID = 0;
		GachaBtnIconName = string.Empty;
		BannerName = string.Empty;
		TargetNum = 0;
		ConsumeType = 0;
		OneGachaPrice = 0;
		TenGachaPrice = 0;
		// Three zero prices are allocated, so indexes 0 to 2 can be read right after construction.
		TenTimesPrice = new ushort[3];
		TicketIcon = string.Empty;
		TicketNameID = 0;
		TickePrice = 0;
		OrderTicketUsable = 0;
		SaleType = 0;
		RewardID = 0;
		StepNum = 0;
		StageFin = 0u;
		OpenDate = new TDate(true);
		CloseDate = new TDate(true);
		// An empty array rather than null, so its Length reads as 0.
		CardAry = new ushort[0];
	}
}
