/*
 * Handles one group of server messages: infirmary results, mission lists and progress, the money
 * event and a first-time tutorial step. Each handler reads its fields from the PacketData in the
 * order the packet lays them out, writes the results into the shared GData state, and then
 * refreshes or opens the matching UI. Mission requests and replies are chained: NetMsg_006_003 can
 * send request 6/4 and wait for the server, whose reply arrives at NetMsg_006_004. Infirmary
 * entries are keyed by the card index built from two packet bytes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class SODProtocol : MonoBehaviour
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_005_036(PacketData aMsg)
	{
		SODProtocol.InfirmaryCardMsg cardMsg = new SODProtocol.InfirmaryCardMsg();
		// Every field is read before the result check, so the packet is fully consumed even when
		// the handler returns early.
		byte result = aMsg.Get<byte>(false);
		byte b3 = aMsg.Get<byte>(false);
		byte b4 = aMsg.Get<byte>(false);
		aMsg.Get<ushort>(false);
		byte life = aMsg.Get<byte>(false);
		cardMsg.cardidx = GFunction.GetCardIndex(b3, b4);
		// A zero result changes no state and shows no message box.
		if (result <= 0)
		{
			return;
		}
		TInfirmaryData tinfirmaryData = GData.mInfirmaryDataList[cardMsg.cardidx];
		TCharacterData tcharacterData = GFunction.FindCharacterByIndex(tinfirmaryData.charIdx);
		TBattleCharData tbattleCharData = tcharacterData.BattleData();
		string charName = GFunction.GetCharName((ushort)tbattleCharData.charID, false);
		tcharacterData.life = (ObscuredByte)life;
		GFunction.SetCharacterData(tcharacterData);
		string text = string.Empty;
		byte b5 = (byte)tcharacterData.life;
		TBattleCharData tbattleCharData2 = tcharacterData.BattleData();
		// Life is compared against the battle data's lifeVal: at or above it, common string 50054
		// is shown; below it, 50069. The message box calls cardMsg.OnInfirmaryFinished when its
		// button is released.
		if (b5 >= tbattleCharData2.lifeVal)
		{
			text = charName + GFunction.GetCommStr(50054);
		}
		else
		{
			text = charName + GFunction.GetCommStr(50069);
		}
		MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(text, new UI_MsgBox.MsgBoxEvt(cardMsg.OnInfirmaryFinished), new int[0]);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_005_037(PacketData aMsg)
	{
		// b is the number of released characters. Each one has its life set back to lifeVal and is
		// dropped from the infirmary list; text keeps only the last name read.
		byte b = aMsg.Get<byte>(false);
		string text = string.Empty;
		for (int i = 0; i < b; i++)
		{
			byte b3 = aMsg.Get<byte>(false);
			byte b4 = aMsg.Get<byte>(false);
			int num2 = GFunction.GetCardIndex(b3, b4);
			TCharacterData tcharacterData = GFunction.FindCharacterByIndex(num2);
			TBattleCharData tbattleCharData = tcharacterData.BattleData();
			tcharacterData.life = (ObscuredByte)tbattleCharData.lifeVal;
			GFunction.SetCharacterData(tcharacterData);
			if (GData.mInfirmaryDataList.ContainsKey(num2))
			{
				GData.mInfirmaryDataList.Remove(num2);
			}
			TBattleCharData tbattleCharData2 = tcharacterData.BattleData();
			text = GFunction.GetCharName((ushort)tbattleCharData2.charID, false);
		}
		// b2 entries follow, each laid out as card bytes, a skipped ushort, life, restoreTime and
		// onceRestoreTime. With at most one release they are written straight into the global
		// list; otherwise they are gathered for the merge below.
		byte b2 = aMsg.Get<byte>(false);
		Dictionary<int, TInfirmaryData> dictionary = new Dictionary<int, TInfirmaryData>();
		List<int> list = new List<int>();
		for (int j = 0; j < b2; j++)
		{
			TInfirmaryData tinfirmaryData = new TInfirmaryData(true);
			byte b5 = aMsg.Get<byte>(false);
			byte b6 = aMsg.Get<byte>(false);
			aMsg.Get<ushort>(false);
			tinfirmaryData.charLife = aMsg.Get<byte>(false);
			tinfirmaryData.restoreTime = aMsg.Get<int>(false);
			tinfirmaryData.onceRestoreTime = aMsg.Get<int>(false);
			int num3 = GFunction.GetCardIndex(b5, b6);
			tinfirmaryData.charIdx = num3;
			list.Add(tinfirmaryData.restoreTime);
			if (b <= 1)
			{
				if (GData.mInfirmaryDataList.ContainsKey(num3))
				{
					GData.mInfirmaryDataList.Remove(num3);
				}
				GData.mInfirmaryDataList.Add(num3, tinfirmaryData);
			}
			else
			{
				dictionary.Add(num3, tinfirmaryData);
			}
		}
		if (b > 1)
		{
			// The global list is copied first because removing keys from a Dictionary while
			// enumerating it throws InvalidOperationException. Kept keys take the new entry; keys
			// the server no longer sends are healed to lifeVal and removed.
			Dictionary<int, TInfirmaryData> dictionary2 = new Dictionary<int, TInfirmaryData>();
			foreach (KeyValuePair<int, TInfirmaryData> keyValuePair in GData.mInfirmaryDataList)
			{
				dictionary2.Add(keyValuePair.Key, keyValuePair.Value);
			}
			foreach (KeyValuePair<int, TInfirmaryData> keyValuePair2 in dictionary2)
			{
				if (dictionary.ContainsKey(keyValuePair2.Key))
				{
					GData.mInfirmaryDataList[keyValuePair2.Key] = dictionary[keyValuePair2.Key];
				}
				else
				{
					TCharacterData tcharacterData2 = GFunction.FindCharacterByIndex(keyValuePair2.Key);
					TBattleCharData tbattleCharData3 = tcharacterData2.BattleData();
					tcharacterData2.life = (ObscuredByte)tbattleCharData3.lifeVal;
					GFunction.SetCharacterData(tcharacterData2);
					GData.mInfirmaryDataList.Remove(keyValuePair2.Key);
				}
			}
		}
		// An empty second section means nothing remains in the infirmary, so any leftover entries
		// are cleared.
		if (GData.mInfirmaryDataList.Count > 0 && b2 == 0)
		{
			GData.mInfirmaryDataList.Clear();
		}
		if (list.Count > 0)
		{
			// Sorting leaves the smallest restoreTime first. For example, [300, 120, 600] stores
			// 120 in mChkInfirmaryTime.
			list.Sort();
			GData.mChkInfirmaryTime = list[0];
		}
		// While the infirmary screen is open, it reloads from the new data and the message box
		// gets no callback; otherwise the cached callbacks sRecordInfirmaryTimeOneReleased or sRecordInfirmaryTimeManyReleased are attached.
		if (UISingleton<UI_Infirmary>.ExistAndVisible)
		{
			if (b == 1)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50064), text), null, new int[0]);
			}
			else if (b > 1)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50065), b), null, new int[0]);
			}
			MonoSingleton<UI_Infirmary>.Inst.ReviceServerData();
			return;
		}
		if (b > 0)
		{
			DateTime now = DateTime.Now;
			// The local time of the release is stored in ticks only when at least one character
			// came out.
			UI_Infirmary.mStaticChkInfirmaryTicks = now.Ticks;
		}
		if (b == 1)
		{
			UI_MsgBox inst = MonoSingleton<UI_MsgBox>.Inst;
			string text2 = string.Format(GFunction.GetCommStr(50064), text);
			if (SODProtocol.sRecordInfirmaryTimeOneReleased == null)
			{
				SODProtocol.sRecordInfirmaryTimeOneReleased = new UI_MsgBox.MsgBoxEvt(RecordInfirmaryTime);
			}
			inst.ShowOneBtnMsg(text2, SODProtocol.sRecordInfirmaryTimeOneReleased, new int[0]);
		}
		else if (b > 1)
		{
			UI_MsgBox inst2 = MonoSingleton<UI_MsgBox>.Inst;
			string text3 = string.Format(GFunction.GetCommStr(50065), b);
			if (SODProtocol.sRecordInfirmaryTimeManyReleased == null)
			{
				SODProtocol.sRecordInfirmaryTimeManyReleased = new UI_MsgBox.MsgBoxEvt(RecordInfirmaryTime);
			}
			inst2.ShowOneBtnMsg(text3, SODProtocol.sRecordInfirmaryTimeManyReleased, new int[0]);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_006_001(PacketData aMsg)
	{
		byte b = aMsg.Get<byte>(false);
		for (int i = 0; i < b; i++)
		{
			// Slots arrive 1-based, so byte 1 maps to array slot 0. Out-of-range slots are skipped
			// but still read, which keeps the packet aligned.
			int num = aMsg.Get<byte>(false) - 1;
			ushort num2 = aMsg.Get<ushort>(false);
			if (GFunction.ChkIdxInAyRange<TMission>(num, GData.mMissionAy))
			{
				GData.mMissionAy[num].mID = num2;
				GData.mMissionAy[num].nowVal = 0u;
				GData.mMissionAy[num].endTimeUNIX = 0.0;
				GData.mMissionAy[num].isNew = true;
			}
		}
		if (!UISingleton<UI_Mission>.ExistAndVisible)
		{
			// The new-mission flag is only touched while the mission screen is hidden, and a count
			// of zero clears it.
			GData.mIsNewMission = (b > 0);
		}
		GUIUpdate.UpdateMission();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_006_002(PacketData aMsg)
	{
		byte b = aMsg.Get<byte>(false);
		// Three sections with the same layout (slot, mission id, value) update the normal, time
		// and daily arrays in that order. The value is applied only when the slot still holds that
		// id. The first argument to ChkHasMissionDone (1, 2 or 3) names the array that was
		// updated.
		for (int i = 0; i < b; i++)
		{
			int num4 = aMsg.Get<byte>(false) - 1;
			ushort num2 = aMsg.Get<ushort>(false);
			uint num3 = aMsg.Get<uint>(false);
			if (GFunction.ChkIdxInAyRange<TMission>(num4, GData.mMissionAy) && GData.mMissionAy[num4].mID == num2)
			{
				GData.mMissionAy[num4].nowVal = num3;
				GMissionMgr.ChkHasMissionDone(1, num4);
			}
		}
		b = aMsg.Get<byte>(false);
		for (int j = 0; j < b; j++)
		{
			int num4 = aMsg.Get<byte>(false) - 1;
			ushort num2 = aMsg.Get<ushort>(false);
			uint num3 = aMsg.Get<uint>(false);
			if (GFunction.ChkIdxInAyRange<TMission>(num4, GData.mTimeMissionAy) && GData.mTimeMissionAy[num4].mID == num2)
			{
				GData.mTimeMissionAy[num4].nowVal = num3;
				GMissionMgr.ChkHasMissionDone(2, num4);
			}
		}
		b = aMsg.Get<byte>(false);
		for (int k = 0; k < b; k++)
		{
			int num4 = aMsg.Get<byte>(false) - 1;
			ushort num2 = aMsg.Get<ushort>(false);
			uint num3 = aMsg.Get<uint>(false);
			if (GFunction.ChkIdxInAyRange<TMission>(num4, GData.mDailyMissionAy) && GData.mDailyMissionAy[num4].mID == num2)
			{
				GData.mDailyMissionAy[num4].nowVal = num3;
				GMissionMgr.ChkHasMissionDone(3, num4);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_006_003(PacketData aMsg)
	{
		byte b = aMsg.Get<byte>(false);
		byte b2 = aMsg.Get<byte>(false);
		int num = aMsg.Get<byte>(false) - 1;
		ushort num2 = aMsg.Get<ushort>(false);
		// Status 1 passes the cleared mission on to GMissionMgr. Statuses 0 and 2 send request 6/4
		// with b2 and wait for its reply. Any other status does nothing.
		switch (b)
		{
		case 1:
			GMissionMgr.ReceiveClearMission(b2, num, num2);
			break;
		case 0:
		case 2:
		{
			PacketData aData = new PacketData();
			aData.Push<byte>(b2, false);
			aData.SendMsg(6, 4, false);
			GData.mSODSocket.StartWaitServer(6, 4, aData, null);
			break;
		}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_006_004(PacketData aMsg)
	{
		byte b = aMsg.Get<byte>(false);
		// The selector decides which lists follow in the packet. Case 0 must read normal, time and
		// daily data in this order, because each reader consumes from the same packet; it then
		// opens the mission UI and skips the UpdateMission call.
		switch (b)
		{
		case 0:
			GMissionMgr.ReceiveMissionData(aMsg);
			GMissionMgr.ReceiveTimeMissionData(aMsg);
			GMissionMgr.ReceiveDailyMissionData(aMsg);
			GMissionMgr.ChkHasMissionDone();
			UI_Mission.ShowUI();
			return;
		case 1:
			GMissionMgr.ReceiveMissionData(aMsg);
			break;
		case 2:
			GMissionMgr.ReceiveTimeMissionData(aMsg);
			break;
		case 3:
			// Before its list, the daily case reads the clear count and two end times, so this
			// order must match the packet.
			GData.mDailyClearNum = aMsg.Get<byte>(false);
			GData.mDailyEndTimeUNIX = aMsg.Get<uint>(false);
			GData.mTimeDailyEndTimeUNIX = aMsg.Get<uint>(false);
			GMissionMgr.ReceiveDailyMissionData(aMsg);
			break;
		}
		GUIUpdate.UpdateMission();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_006_010(PacketData aMsg)
	{
		GData.mMoneyEvtOpenStat = aMsg.Get<byte>(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_006_011(PacketData aMsg)
	{
		UI_MoneyEvent.ReceiveData(aMsg);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_006_012(PacketData aMsg)
	{
		if (UISingleton<UI_MoneyEvent>.ExistAndVisible)
		{
			// The reward packet is only read while the money event screen is visible; otherwise it
			// is ignored.
			MonoSingleton<UI_MoneyEvent>.Inst.ReceiveGetReward(aMsg);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_006_013(PacketData aMsg)
	{
		GData.mIsMoneyEvtHint = aMsg.Get<byte>(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_007_001(PacketData aMsg)
	{
		// The item is shown only in first-time play and only while tutorial step 214 still checks
		// as pending (a result above zero).
		if (!GData.mIsInFirstTime)
		{
			return;
		}
		if (UI_NoviceTeaching.CheckFirstTimeTeachStep(214, -1) <= 0)
		{
			return;
		}
		TCommItemData tcommItemData = new TCommItemData(true);
		// A minimal item of kind 6 and rarity 1, with its first two parameters set to 1, is built
		// for the exchange display after the tutorial step is advanced.
		tcommItemData.itemKind = 6;
		tcommItemData.itemRarity = 1;
		tcommItemData.itemPraAy[0] = 1;
		tcommItemData.itemPraAy[1] = 1;
		UI_NoviceTeaching.CheckFirstTimeTeach(214, 1415);
		MonoSingleton<UI_Fight>.Inst.showExchangeItem(tcommItemData);
	}
}
