/*
 * Reads server replies for mail, gacha, level presents, pay bags, first charge and store
 * purchases, and applies them to shared GData state. Each aMsg.Get call takes the next field in
 * wire order, so fields the client does not use are still read and thrown away to keep later
 * fields aligned. After updating GData, most handlers call a UI singleton only when it exists and
 * is visible, so a closed screen just picks up the stored data later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SODProtocol : MonoBehaviour
{
	/// <summary>
	/// Fills in the body of the one mailbox entry whose idx and serialNum both match, and marks it
	/// read; the body fields are read only once a match is found.
	/// </summary>
	private void NetMsg_012_012(PacketData aMsg)
	{
		byte mailIdx = aMsg.Get<byte>();
		uint serialNum = aMsg.Get<uint>();
		for (int i = 0; i < GData.PlayerMailBox.Count; i++)
		{
			if (GData.PlayerMailBox[i].idx != mailIdx)
			{
				continue;
			}
			if (GData.PlayerMailBox[i].serialNum != serialNum)
			{
				continue;
			}
			// A copy is edited and stored back at index i at the end, which is what makes the
			// changes stick if TTextMail is a value type.
			TTextMail item = GData.PlayerMailBox[i];
			// This uint and the one after flags are read only to move past them.
			aMsg.Get<uint>();
			byte flags = aMsg.Get<byte>();
			aMsg.Get<uint>();
			// With bit value 2 set, the title and content arrive as text; otherwise a numeric
			// content id follows.
			if ((flags & 2) != 0)
			{
				item.titleText = aMsg.Get<string>();
				item.contentText = aMsg.Get<string>();
			}
			else
			{
				ushort contentId = aMsg.Get<ushort>();
				// Ids up to 40000 are looked up locally; a larger id, such as 40001, is followed
				// by two strings, of which only the second is kept, and a trailing uint.
				if (contentId <= 40000)
				{
					item.contentText = GFunction.GetMailContentStr(contentId);
					item.sourceId = 0;
				}
				else
				{
					aMsg.Get<string>();
					item.contentText = aMsg.Get<string>();
					item.sourceId = 0;
					aMsg.Get<uint>();
				}
			}
			item.isReceivedContent = true;
			item.isUnread = false;
			GData.PlayerMailBox[i] = item;
		}
	}

	private void NetMsg_012_013(PacketData aMsg)
	{
		byte count = aMsg.Get<byte>();
		List<byte> idxList = new List<byte>();
		List<uint> serialList = new List<uint>();
		// All idx and serial pairs are read before any removal, so the whole list is consumed
		// whatever matches.
		for (byte i = 0; i < count; i++)
		{
			byte mailIdx = aMsg.Get<byte>();
			uint serialNum = aMsg.Get<uint>();
			idxList.Add(mailIdx);
			serialList.Add(serialNum);
		}
		for (int i = 0; i < idxList.Count; i++)
		{
			for (int j = 0; j < GData.PlayerMailBox.Count; j++)
			{
				if (GData.PlayerMailBox[j].idx != idxList[i])
				{
					continue;
				}
				if (GData.PlayerMailBox[j].serialNum != serialList[i])
				{
					continue;
				}
				// The break stops the scan right after RemoveAt, so each pair removes at most one
				// entry and the shifted indices are not walked.
				GData.PlayerMailBox.RemoveAt(j);
				break;
			}
		}
		if (!MonoSingleton<UI_Mail>.IsExist)
		{
			return;
		}
		if (!MonoSingleton<UI_Mail>.Inst.Visible)
		{
			return;
		}
		if (MonoSingleton<UI_Mail>.Inst.GetCurrentState() == UI_Mail.UIMailState.MailContent)
		{
			// The deleted count decides whether the mail screen runs a full RefreshData or its
			// delete-result handling.
			if (!MonoSingleton<UI_Mail>.Inst.CheckDeleteMailCount(count))
			{
				MonoSingleton<UI_Mail>.Inst.RefreshData();
				return;
			}
			MonoSingleton<UI_Mail>.Inst.OnSendDeleteSelectedMailProtocolResult();
		}
		else
		{
			if (!MonoSingleton<UI_Mail>.Inst.CheckDeleteMailCount(count))
			{
				MonoSingleton<UI_Mail>.Inst.RefreshData();
				return;
			}
			MonoSingleton<UI_Mail>.Inst.OnSendDeleteSelectedMailProtocolResult();
		}
	}

	private void NetMsg_012_014(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		if (!MonoSingleton<UI_Mail>.IsExist)
		{
			return;
		}
		if (!MonoSingleton<UI_Mail>.Inst.Visible)
		{
			return;
		}
		// The send result is passed on only while the mail screen is in its write state.
		if (MonoSingleton<UI_Mail>.Inst.GetCurrentState() != UI_Mail.UIMailState.MailWrite)
		{
			return;
		}
		MonoSingleton<UI_Mail>.Inst.OnSendSendMailProtocolResult(result);
	}

	private void NetMsg_014_000(PacketData aMsg)
	{
		ushort gachaId = aMsg.Get<ushort>();
		byte exist = aMsg.Get<byte>();
		// This byte is read and discarded.
		aMsg.Get<byte>();
		// The ticket counts and step are on the wire only when exist is 1; any other value removes
		// the saved entry.
		if (exist == 1)
		{
			TGachaSave value = new TGachaSave(true);
			value.GachaID = gachaId;
			value.Ticket = aMsg.Get<ushort>();
			value.NormalOrderTicket = aMsg.Get<ushort>();
			value.RareOrderTicket = aMsg.Get<ushort>();
			value.Step = aMsg.Get<byte>();
			if (GData.mGachaSaveDic.ContainsKey(gachaId))
			{
				GData.mGachaSaveDic[gachaId] = value;
			}
			else
			{
				GData.mGachaSaveDic.Add(gachaId, value);
			}
		}
		else if (GData.mGachaSaveDic.ContainsKey(gachaId))
		{
			GData.mGachaSaveDic.Remove(gachaId);
		}
		if (UISingleton<UI_Gashapon>.ExistAndVisible)
		{
			MonoSingleton<UI_Gashapon>.Inst.RefreshGacha();
		}
	}

	private void NetMsg_014_001(PacketData aMsg)
	{
		uint timeStamp = aMsg.Get<uint>();
		byte gachaFlag = aMsg.Get<byte>();
		byte value1 = aMsg.Get<byte>();
		byte value2 = aMsg.Get<byte>();
		byte value3 = aMsg.Get<byte>();
		uint rookieRemainTime = aMsg.Get<uint>();
		if (UISingleton<UI_Gashapon>.ExistAndVisible)
		{
			MonoSingleton<UI_Gashapon>.Inst.OnReceiveTimeStamp(timeStamp, gachaFlag, value1, value2, value3, rookieRemainTime);
		}
		if (UISingleton<UI_MainBottom>.ExistAndVisible)
		{
			MonoSingleton<UI_MainBottom>.Inst.SetGachaHint(gachaFlag);
		}
		// Stores an absolute deadline, not the remaining time: for a real-time total of 1000
		// seconds and rookieRemainTime 300, the value is 1300.
		GData.mRookieRemainTime = GFunction.GetRealTimeTotalSecs() + rookieRemainTime;
		GData.mGachaFlag = gachaFlag;
	}

	private void NetMsg_014_002(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		// Result 0 is success; results 1 to 3 each show their own message box, and other values do
		// nothing.
		if (result == 0)
		{
			UI_NoviceTeaching.CheckNovice(202, 205);
			byte cardCount = aMsg.Get<byte>();
			// With no cards, one trailing byte is skipped and message 15031 is shown instead of
			// the result screen.
			if (cardCount <= 0)
			{
				aMsg.Get<byte>();
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15031);
			}
			else
			{
				List<TCharacterData> list = new List<TCharacterData>();
				for (int i = 0; i < cardCount; i++)
				{
					TCharacterData item = GFunction.SocketGet_CharacterCard(aMsg, 0, 0);
					list.Add(item);
				}
				byte itemFlag = aMsg.Get<byte>();
				List<TCommItemData> list2 = new List<TCommItemData>();
				// Items follow only when itemFlag is greater than 1.
				if (itemFlag > 1)
				{
					byte itemCount = aMsg.Get<byte>();
					for (int i = 0; i < itemCount; i++)
					{
						TCommItemData item2 = new TCommItemData(true);
						item2 = aMsg.Get<TCommItemData>(item2);
						// An item of kind 8 is not shown itself; each cached lucky bag adds its
						// first prize when its type is 0, otherwise the prize at the current item
						// index i.
						if (item2.itemKind != 8)
						{
							list2.Add(item2);
							continue;
						}
						for (int j = 0; j < GData.LuckyBagPrizeCache.Count; j++)
						{
							TLuckyBagOpenData tLuckyBagOpenData = GData.LuckyBagPrizeCache[j];
							TLuckyBagData tLuckyBagData = GFunction.GetLuckyBagData(tLuckyBagOpenData.luckyBagId);
							if (tLuckyBagData.luckyBagType == 0)
							{
								list2.Add(GData.LuckyBagPrizeCache[j].luckyBagPrizeAy[0]);
							}
							else
							{
								list2.Add(GData.LuckyBagPrizeCache[j].luckyBagPrizeAy[i]);
							}
						}
					}
				}
				if (UISingleton<UI_Gashapon>.ExistAndVisible)
				{
					MonoSingleton<UI_Gashapon>.Inst.GachaResult(list, list2);
				}
			}
			// The hire mission counts every successful reply, including one with zero cards.
			GMissionMgr.UpdateMissionCond(EMissionCond.Hire, (uint)GMissionMgr.mHireGachaID, 1u);
		}
		else if (result == 1)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(20141);
		}
		else if (result == 2)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15049);
		}
		else if (result == 3)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50012);
		}
	}

	private void NetMsg_014_005(PacketData aMsg)
	{
		GData.mIsBuyLvPresent = (aMsg.Get<byte>() == 1);
		GData.mNowLvPresent = aMsg.Get<byte>();
	}

	private void NetMsg_014_006(PacketData aMsg)
	{
		bool flag = (aMsg.Get<byte>() == 1);
		if (UISingleton<UI_LvPresent>.ExistAndVisible)
		{
			MonoSingleton<UI_LvPresent>.Inst.ReceiveGetReward(flag);
		}
		if (UISingleton<UI_EventEntrance>.ExistAndVisible)
		{
			MonoSingleton<UI_EventEntrance>.Inst.RefreshList();
		}
	}

	private void NetMsg_014_007(PacketData aMsg)
	{
		GData.mIsShowPayBag = (aMsg.Get<byte>() == 1);
		GData.mNowPayBagId = aMsg.Get<byte>();
		GData.mNowPayBagTime = aMsg.Get<uint>();
		GData.mIsBuyPayBag = (aMsg.Get<byte>() == 1);
		// A nonzero pay bag time also records the local moment of receipt as DateTime ticks.
		if (GData.mNowPayBagTime > 0)
		{
			DateTime dateTime = DateTime.Now;
			GData.mPayBagTimeTicks = dateTime.Ticks;
		}
		if (GData.mIsShowPayBag)
		{
			UI_SystemAnnouncement.mSystemAnnouncementOk = false;
		}
	}

	/// <summary>
	/// The whole packet is handed to UI_FirstCharge, which reads the fields itself; there is no
	/// existence or visibility check here.
	/// </summary>
	private void NetMsg_014_008(PacketData amsg)
	{
		MonoSingleton<UI_FirstCharge>.Inst.ReceiveGetReward(amsg);
	}

	private void NetMsg_014_009(PacketData amsg)
	{
		MonoSingleton<UI_FirstCharge>.Inst.ReceiveRewardList(amsg);
	}

	private void NetMsg_014_013(PacketData aMsg)
	{
		byte count = aMsg.Get<byte>();
		for (int i = 0; i < count; i++)
		{
			TStoreSave value = new TStoreSave(true);
			value = aMsg.Get<TStoreSave>(value);
			// Entries are keyed by ProductID, so a later record for the same product in this
			// packet replaces an earlier one.
			if (!GData.mStoreSaveDic.ContainsKey(value.ProductID))
			{
				GData.mStoreSaveDic.Add(value.ProductID, value);
			}
			else
			{
				GData.mStoreSaveDic[value.ProductID] = value;
			}
		}
	}
}
