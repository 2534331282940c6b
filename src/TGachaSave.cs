/*
 * Serializable saved gacha state: ticket counts and a step, all zeroed by the flag constructor.
 */
using System;

[Serializable]
public struct TGachaSave {
	public UInt16 GachaID;
	public UInt16 Ticket;
	public UInt16 NormalOrderTicket;
	public UInt16 RareOrderTicket;
	public Byte   Step;
	
	public TGachaSave(bool aFlag) {
		GachaID           = 0;
		Ticket            = 0;
		NormalOrderTicket = 0;
		RareOrderTicket   = 0;
		Step              = 0;
	}
}
