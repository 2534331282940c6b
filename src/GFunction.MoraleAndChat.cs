/*
 * Provides static helpers for several client features: it maps a bond value to a level and builds
 * that level's sprite and display names, and it buffers incoming chat per channel, counts unread
 * entries and refreshes whichever chat or badge screen is visible. It also reads and writes bits
 * in byte or ushort flag masks, sends a server message when a first-time hint flag is set, and
 * looks up help titles and connect-battle ids. Most data lives in shared GData fields, so these
 * methods read and change global state rather than holding their own. The connect-battle counter
 * holds a deadline in seconds, and 0 means it is off.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using X4vckRISblwYfhcLu1;

public partial class GFunction
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetKizunaLevel(byte value)
	{
		// Thresholds are checked in ascending order, so the first bound the value falls below
		// wins: 20 gives 0, 45 gives 1, 80 gives 2, 100 gives 3, 119 gives 4 and 120 or more gives
		// 5.
		if (value < 21)
		{
			return 0;
		}
		if (value < 46)
		{
			return 1;
		}
		if (value < 81)
		{
			return 2;
		}
		if (value < 101)
		{
			return 3;
		}
		if (value < 120)
		{
			return 4;
		}
		return 5;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetMoraleSpriteName(int level)
	{
		// Morale sprites share their prefix with the kizuna sprites but are numbered from 6, so
		// level 2 yields the prefix followed by "8".
		return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9260) + (level + 6).ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetKizunaSpriteName(int level)
	{
		// Level 5 has a separate sprite; levels 0 to 4 append level + 1, so level 3 yields the
		// prefix followed by "4".
		if (level == 5)
		{
			return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9276);
		}
		return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9260) + (level + 1).ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetMoraleName(int level)
	{
		// Only levels 0 to 4 have a name, and any other level returns an empty string.
		switch (level)
		{
		case 0:
			return GetCommStr(60050);
		case 1:
			return GetCommStr(60049);
		case 2:
			return GetCommStr(60048);
		case 3:
			return GetCommStr(60047);
		case 4:
			return GetCommStr(60046);
		default:
			return string.Empty;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetKizunaName(int level)
	{
		// Unlike morale, kizuna also has a level 5, matching the top result of GetKizunaLevel.
		switch (level)
		{
		case 0:
			return GetCommStr(60055);
		case 1:
			return GetCommStr(60054);
		case 2:
			return GetCommStr(60053);
		case 3:
			return GetCommStr(60052);
		case 4:
			return GetCommStr(60051);
		case 5:
			return GetCommStr(60057);
		default:
			return string.Empty;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TChatRoutineData GetMoraleTalkData(int groupId)
	{
		// A missing group returns a freshly built default TChatRoutineData instead of null, so
		// callers can use the result without checking for a missing group.
		if (GData.mMoraleRoutineDataDic.ContainsKey(groupId))
		{
			return GData.mMoraleRoutineDataDic[groupId];
		}
		return new TChatRoutineData(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SendChatFilter(EFilterType filterType)
	{
		// The two filter bytes are pushed before the toggle below, so the packet carries the
		// values read before the flip.
		PacketData packet = new PacketData(true);
		packet.Push(GPlayerPrefs.LobbyFilterByte, false);
		packet.Push(GPlayerPrefs.GuildFilterByte, false);
		if (filterType == EFilterType.Lobby)
		{
			GPlayerPrefs.IsLobbyFilterOFF = !GPlayerPrefs.IsLobbyFilterOFF;
		}
		else if (filterType == EFilterType.Guild)
		{
			GPlayerPrefs.IsGuildFilterOFF = !GPlayerPrefs.IsGuildFilterOFF;
		}
		// The send and the server wait use the same message ids, 110 and 2.
		packet.SendMsg(110, 2, false);
		GData.mMFCSocket.StartWaitServer(110, 2, packet, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void AddChatData(TChatData chatData)
	{
		// ChannelKind is 1-based, so channel 2 is stored at list index 1, and channels outside the
		// array are ignored.
		if (ChkIdxInAyRange<List<TChatData>>(chatData.ChannelKind - 1, GData.mChatDataListAy))
		{
			GData.mRealMsgAy[chatData.ChannelKind - 1]++;
			TChatData tChatData;
			// After more than 50 messages, the oldest message's slots are dropped from the front:
			// four slots if it was a sticker and two if it was text.
			if (GData.mRealMsgAy[chatData.ChannelKind - 1] > 50)
			{
				tChatData = GData.mChatDataListAy[chatData.ChannelKind - 1][0];
				if (tChatData.StickerID != 255)
				{
					GData.mChatDataListAy[chatData.ChannelKind - 1].RemoveRange(0, 4);
				}
				else
				{
					GData.mChatDataListAy[chatData.ChannelKind - 1].RemoveRange(0, 2);
				}
			}
			// Each message is followed by read placeholder entries, one for text and three for a
			// sticker, so GetMsgNum does not count the padding.
			tChatData = new TChatData(true);
			tChatData.isRead = true;
			GData.mChatDataListAy[chatData.ChannelKind - 1].Add(chatData);
			GData.mChatDataListAy[chatData.ChannelKind - 1].Add(tChatData);
			if (chatData.StickerID != 255)
			{
				GData.mChatDataListAy[chatData.ChannelKind - 1].Add(tChatData);
				GData.mChatDataListAy[chatData.ChannelKind - 1].Add(tChatData);
			}
			UpdateChat(chatData.ChannelKind);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetMsgNum()
	{
		int num = 0;
		int i = 1;
		// The loop starts at index 1, so unread entries in the first channel's list, ChannelKind
		// 1, are never counted.
		while (i < GData.mChatDataListAy.Length)
		{
			for (int j = 0; j < GData.mChatDataListAy[i].Count; j++)
			{
				TChatData tChatData = GData.mChatDataListAy[i][j];
				if (!tChatData.isRead)
				{
					num++;
				}
			}
			i++;
		}
		return num;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void UpdateChat(int channelKind)
	{
		// The chat panel refreshes on its own, but in the chain below only the first visible
		// screen in the listed order gets its message count updated.
		if (UISingleton<UI_Chat>.ExistAndVisible)
		{
			MonoSingleton<UI_Chat>.Inst.UpdateChatPanel(channelKind);
		}
		if (UISingleton<UI_Home>.ExistAndVisible)
		{
			MonoSingleton<UI_Home>.Inst.UpdateMsgNum();
		}
		else if (UISingleton<UI_TeamFightWaiting>.ExistAndVisible)
		{
			MonoSingleton<UI_TeamFightWaiting>.Inst.UpdateMsgNum();
		}
		else if (UISingleton<UI_TeamFightSearch>.ExistAndVisible)
		{
			MonoSingleton<UI_TeamFightSearch>.Inst.UpdateMsgNum();
		}
		else if (UISingleton<UI_TeamFightSetting>.ExistAndVisible)
		{
			MonoSingleton<UI_TeamFightSetting>.Inst.UpdateMsgNum();
		}
		else if (UISingleton<UI_Fight>.ExistAndVisible)
		{
			MonoSingleton<UI_Fight>.Inst.UpdateMsgNum();
		}
		else if (UISingleton<UI_PvpClassEnterance>.ExistAndVisible)
		{
			MonoSingleton<UI_PvpClassEnterance>.Inst.UpdateMsgNum();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetStickerName(int keyIdx)
	{
		// The key index is padded by StringUtil.PadLeftZero to width 2 and appended to the sticker
		// prefix.
		return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9296) + StringUtil.PadLeftZero(keyIdx, 2);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool GetNoviceFlagAtIdx(byte idx)
	{
		return GetFlagAtIdx(GData.mFirstTimeHintFlag, (int)idx);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetNoviceFlagAtIdx(byte idx, bool state)
	{
		PacketData packetData;
		// Nothing happens when the flag already has the requested state, and clearing a flag only
		// changes the local mask.
		if (GetNoviceFlagAtIdx(idx) == state)
		{
			return;
		}
		GData.mFirstTimeHintFlag = SetFlagAtIdx(GData.mFirstTimeHintFlag, (int)idx, state);
		if (!state)
		{
			return;
		}
		// Setting bit 10 also registers a server wait on mSODSocket; other bits below 15, except
		// 9, only send message 7/1, and bit 9 or bits from 15 up send nothing.
		if (idx == 10)
		{
			PacketData packet = new PacketData();
			packet.Push(GData.mNoviceStep, false);
			packet.Push(idx, false);
			packet.SendMsg(7, 1, false);
			GData.mSODSocket.StartWaitServer(7, 1, packet, null);
		}
		else if (idx < 15 && idx != 9)
		{
			packetData = new PacketData();
			packetData.Push(GData.mNoviceStep, false);
			packetData.Push(idx, false);
			packetData.SendMsg(7, 1, false);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool GetFlagAtIdx(byte flag, int idx)
	{
		bool result;
		byte b;
		if (idx < 0)
		{
			return false;
		}
		if (idx > 7)
		{
			return false;
		}
		// The mask is 2 to the power idx, so idx 3 gives 8, and flag 10 (binary 1010) & 8 is
		// nonzero, which gives true.
		b = Convert.ToByte(Mathf.Pow(2f, (float)idx));
		result = (flag & b) > 0;
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte SetFlagAtIdx(byte flag, int idx, bool state)
	{
		if (idx < 0)
		{
			return flag;
		}
		if (idx > 7)
		{
			return flag;
		}
		if (state)
		{
			byte b = Convert.ToByte(Mathf.Pow(2f, (float)idx));
			flag |= b;
			return flag;
		}
		// Clearing uses the inverted mask, so idx 1 gives 2 ^ 255 = 253, and 10 & 253 = 8 clears
		// bit 1.
		int num = Convert.ToByte(Mathf.Pow(2f, (float)idx)) ^ 255;
		flag = Convert.ToByte(flag & num);
		return flag;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool GetFlagAtIdx(ushort flag, int idx)
	{
		bool result;
		ushort num;
		if (idx < 0)
		{
			return false;
		}
		// The ushort overloads accept bits 0 to 15 and invert against 65535; an index out of range
		// reads false or returns the flag unchanged.
		if (idx > 15)
		{
			return false;
		}
		num = Convert.ToUInt16(Mathf.Pow(2f, (float)idx));
		result = (flag & num) > 0;
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ushort SetFlagAtIdx(ushort flag, int idx, bool state)
	{
		if (idx < 0)
		{
			return flag;
		}
		if (idx > 15)
		{
			return flag;
		}
		if (state)
		{
			ushort num = Convert.ToUInt16(Mathf.Pow(2f, (float)idx));
			flag = Convert.ToUInt16(flag | num);
			return flag;
		}
		int num2 = Convert.ToUInt16(Mathf.Pow(2f, (float)idx)) ^ 65535;
		flag = Convert.ToUInt16(flag & num2);
		return flag;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetHelpChildTitleStr(string keywordsID)
	{
		string text;
		// The key must look like "3_12", meaning group 3 and child 12; if either part is not a
		// ushort the result is empty.
		string[] array = keywordsID.Split('_');
		text = string.Empty;
		ushort tryValue;
		if (!ushort.TryParse(array[0], out tryValue))
		{
			return text;
		}
		ushort tryValue2;
		if (!ushort.TryParse(array[1], out tryValue2))
		{
			return text;
		}
		// The group must exist in mHelpDataDic, because the indexer throws KeyNotFoundException
		// for a missing key, and the loop keeps the last child whose id matches.
		THelp tHelp = GData.mHelpDataDic[tryValue];
		THelpChildData[] childDataAy = tHelp.childDataAy;
		for (int i = 0; i < childDataAy.Length; i++)
		{
			if (childDataAy[i].childId == tryValue2)
			{
				text = childDataAy[i].titleStr;
			}
		}
		return text;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetHelpChildTitleStr(ushort groupId, ushort titleID)
	{
		string text = string.Empty;
		THelp tHelp = GData.mHelpDataDic[groupId];
		THelpChildData[] childDataAy = tHelp.childDataAy;
		for (int i = 0; i < childDataAy.Length; i++)
		{
			if (childDataAy[i].childId == titleID)
			{
				text = childDataAy[i].titleStr;
			}
		}
		return text;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static THelpChildData[] GetHelpChildData(ushort groupId)
	{
		// Unlike the title lookups, a missing group here returns an empty array.
		if (!GData.mHelpDataDic.ContainsKey(groupId))
		{
			return new THelpChildData[0];
		}
		THelp tHelp = GData.mHelpDataDic[groupId];
		return tHelp.childDataAy;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ushort GetConnectIdFromTitle(string title, int mode)
	{
		List<ushort> list;
		switch (mode)
		{
		// Mode 0 uses an empty list, so no key can match and the result is 0; modes 1 to 3 pick
		// the easy, normal or hard id list.
		case 0:
			list = new List<ushort>();
			break;
		case 1:
			list = GData.mConnectBattleEasy;
			break;
		case 2:
			list = GData.mConnectBattleNormal;
			break;
		case 3:
			list = GData.mConnectBattleHard;
			break;
		default:
			return 0;
		}
		// The first key, in dictionary enumeration order, that is in the chosen list and whose
		// textStr1 equals the title is returned, and 0 means no match.
		using (Dictionary<ushort, TTwoTextData>.Enumerator enumerator = GData.mConnectBattleStrDic.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ushort, TTwoTextData> current = enumerator.Current;
				if (list.Contains(current.Key))
				{
					TTwoTextData value = current.Value;
					if (!(value.textStr1 == title))
					{
						continue;
					}
					return current.Key;
				}
			}
		}
		return 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetConnectBattleCounter(bool isOn)
	{
		if (isOn)
		{
			// The counter stores a deadline 60 seconds after GetRealTimeTotalSecs, and 0 means
			// off, which is what IsConnectBattleCounterOn tests.
			GData.mConnectBattleCheckCounter = GetRealTimeTotalSecs() + 60.0;
		}
		else
		{
			GData.mConnectBattleCheckCounter = 0.0;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ConnectBattleTimeout()
	{
		// The timeout records error code 14 on the MFC socket and then turns the counter off.
		GData.mMFCSocket.ConnectError = 14;
		GFunction.SetConnectBattleCounter(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsConnectBattleCounterOn()
	{
		return GData.mConnectBattleCheckCounter > 0.0;
	}
}
