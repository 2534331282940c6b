/*
 * Shared game helpers: automatic login from saved credentials, a per-frame game clock that also
 * checks a battle-connection deadline, and time formatting, timing and bit helpers. UpdateGameSec
 * advances GData.mGameSec and GData.mGameMSec, and ChkTimeOut compares against GData.mGameSec. The
 * real-time methods measure from GData.mGameStartTick. GetBit0_n delegates to GetBit0_7.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class GFunction
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void AutoLogin()
	{
		// Auto login is skipped while the login UI exists, and also unless both an account name
		// and a password are saved.
		if (MonoSingleton<UI_Login>.IsExist)
		{
			return;
		}
		if (GPlayerPrefs.AccountName == string.Empty)
		{
			return;
		}
		if (GPlayerPrefs.Password == string.Empty)
		{
			return;
		}
		// The type byte is 0 by default and becomes 1 only when the HasLoginBRIVEDEX preference is
		// set.
		byte pktTypeId = 0;
		if (GPlayerPrefs.HasLoginBRIVEDEX)
		{
			pktTypeId = 1;
		}
		PacketData packetData = new PacketData();
		// The push order fixes the field layout of the message: code 20103, account, password,
		// then the type byte. The wait on the socket starts only after the send.
		packetData.Push(20103);
		packetData.Push(GPlayerPrefs.AccountName);
		packetData.Push(GPlayerPrefs.Password);
		packetData.Push(pktTypeId);
		packetData.SendMsg(1, 1);
		GData.mSODSocket.StartWaitServer(1, 0);
	}

	public static void ExitGame()
	{
		Main.mInst.QuitGame();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateGameSec(float deltaTime)
	{
		// The millisecond value is derived from the accumulated seconds and truncated by the cast,
		// so 1.2345 s becomes 1234 ms.
		GData.mGameSec += deltaTime;
		GData.mGameMSec = (long)(GData.mGameSec * 1000.0);
		if (!IsConnectBattleCounterOn())
		{
			return;
		}
		// The deadline is checked against wall-clock seconds since mGameStartTick, not against
		// mGameSec. ConnectBattleTimeout runs on any frame where the counter is on and that time
		// is past mGameConnectBattleCheckCounter.
		double toChkTime = GetRealTimeTotalSecs();
		if (toChkTime > GData.mConnectBattleCheckCounter)
		{
			ConnectBattleTimeout();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetFullTime(uint timeSec)
	{
		// Splits seconds into whole units, so 3725 gives 1 hour, then 125 left gives 2 minutes,
		// leaving 5 seconds.
		uint hours = timeSec / 3600;
		timeSec -= 3600 * hours;
		uint minutes = timeSec / 60;
		timeSec -= 60 * minutes;
		uint seconds = timeSec;
		return string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6386), hours, minutes, seconds);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetSimpleTime(uint timeSec)
	{
		uint hours = timeSec / 3600;
		timeSec -= 3600 * hours;
		uint minutes = timeSec / 60;
		timeSec -= 60 * minutes;
		uint seconds = timeSec;
		// With no whole hour, a shorter format is used that gets only minutes and seconds.
		if (hours > 0)
		{
			return string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6386), hours, minutes, seconds);
		}
		return string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6424), minutes, seconds);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetExtraTime(uint timeSec)
	{
		// Only the two largest units from the first nonzero one are shown. For 90061 (86400 + 3600
		// + 61), days and hours are both 1, and the minute and second are dropped.
		uint days = timeSec / 86400;
		timeSec -= 86400 * days;
		uint hours = timeSec / 3600;
		timeSec -= 3600 * hours;
		uint minutes = timeSec / 60;
		timeSec -= 60 * minutes;
		uint seconds = timeSec;
		if (days != 0)
		{
			return string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6448), days, GetCommStr(50089), hours, GetCommStr(10057));
		}
		if (hours != 0)
		{
			return string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6448), hours, GetCommStr(10057), minutes, GetCommStr(50091));
		}
		if (minutes != 0)
		{
			return string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6448), minutes, GetCommStr(50091), seconds, GetCommStr(10058));
		}
		// Under a minute, a single-value format is used with just the seconds.
		return string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6482), seconds, GetCommStr(10058));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetExpireTimeString(uint timeSec)
	{
		// Zero has its own text rather than a count.
		if (timeSec == 0)
		{
			return GetCommStr(10059);
		}
		uint days = timeSec / 86400;
		timeSec -= 86400 * days;
		uint hours = timeSec / 3600;
		timeSec -= 3600 * hours;
		uint minutes = timeSec / 60;
		// Only the largest nonzero unit is reported. Any value from 1 to 59 seconds falls through
		// to the final text.
		if (days > 0)
		{
			return string.Format(GetCommStr(60075), days);
		}
		if (hours > 0)
		{
			return string.Format(GetCommStr(60074), hours);
		}
		if (minutes > 0)
		{
			return string.Format(GetCommStr(60073), minutes);
		}
		return GetCommStr(60076);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static double GetRealTimeTotalMinutes()
	{
		// Uses local time minus the stored start tick, where ticks are 100-nanosecond units.
		DateTime now = DateTime.Now;
		long ts = now.Ticks - GData.mGameStartTick;
		TimeSpan timeSpan = new TimeSpan(ts);
		return timeSpan.TotalMinutes;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static double GetRealTimeTotalSecs()
	{
		DateTime now = DateTime.Now;
		long ts = now.Ticks - GData.mGameStartTick;
		TimeSpan timeSpan = new TimeSpan(ts);
		return timeSpan.TotalSeconds;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static DateTime UnixTimeToSystemDateTime(double secondsPassed)
	{
		// Adds the given seconds, fractions included, to midnight 1970-01-01.
		DateTime result = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		result = result.AddSeconds(Convert.ToDouble(secondsPassed));
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static double GetNowTimeUnix()
	{
		DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		DateTime utcNow = DateTime.UtcNow;
		// Measures from the epoch using UTC now and keeps fractional seconds.
		long ts = utcNow.Ticks - date.Ticks;
		TimeSpan timeSpan = new TimeSpan(ts);
		return timeSpan.TotalSeconds;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkTimeOut(uint countStartSec, int checkTime)
	{
		// A start of 0 counts as already timed out. With start 100 and check 30, mGameSec 131
		// returns true, but 130 returns false because the comparison is strict. An mGameSec at or
		// below the start also returns false.
		if (countStartSec > 0)
		{
			if (!(GData.mGameSec > (double)countStartSec))
			{
				return false;
			}
			if (!(GData.mGameSec - (double)countStartSec > (double)checkTime))
			{
				return false;
			}
			return true;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkTimeOut(ref float aTime, float deltaTime, float checkTime)
	{
		// The accumulator resets to 0 on a hit and drops any excess. With aTime 0.9, delta 0.2 and
		// check 1, it reaches 1.1, returns true and goes back to 0.
		aTime += deltaTime;
		if (!(aTime >= checkTime))
		{
			return false;
		}
		aTime = 0f;
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ChkTimeOver(TDate dTime)
	{
		// Packs each date into one number as hour + 100·day + 10000·month + 1000000·year, so that
		// comparing the numbers orders the dates. The current year is offset by 2000, while
		// dTime.Year is used as stored.
		DateTime now = DateTime.Now;
		double num2 = 0.0;
		num2 += now.Hour;
		num2 += 100 * now.Day;
		num2 += 10000 * now.Month;
		num2 += 1000000 * (now.Year - 2000);
		double num3 = 0.0;
		num3 += dTime.Hour;
		num3 += 100 * dTime.Day;
		num3 += 10000 * dTime.Month;
		num3 += 1000000 * dTime.Year;
		return num2 >= num3;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetBit0_7(int byteData, int bitIdx)
	{
		// Only indexes 0–7 are valid, and any other returns -1. The result is 0 or 1, not the
		// masked value.
		switch (bitIdx)
		{
		case 0:
			byteData &= 1;
			break;
		case 1:
			byteData &= 2;
			break;
		case 2:
			byteData &= 4;
			break;
		case 3:
			byteData &= 8;
			break;
		case 4:
			byteData &= 16;
			break;
		case 5:
			byteData &= 32;
			break;
		case 6:
			byteData &= 64;
			break;
		case 7:
			byteData &= 128;
			break;
		default:
			return -1;
		}
		if (byteData > 0)
		{
			return 1;
		}
		return 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetBit0_15(int ushortData, int bitIdx)
	{
		// An index outside 0–15 matches no case. The test then falls to whether the whole unmasked
		// value is positive.
		switch (bitIdx)
		{
		case 0:
			ushortData &= 1;
			break;
		case 1:
			ushortData &= 2;
			break;
		case 2:
			ushortData &= 4;
			break;
		case 3:
			ushortData &= 8;
			break;
		case 4:
			ushortData &= 16;
			break;
		case 5:
			ushortData &= 32;
			break;
		case 6:
			ushortData &= 64;
			break;
		case 7:
			ushortData &= 128;
			break;
		case 8:
			ushortData &= 256;
			break;
		case 9:
			ushortData &= 512;
			break;
		case 10:
			ushortData &= 1024;
			break;
		case 11:
			ushortData &= 2048;
			break;
		case 12:
			ushortData &= 4096;
			break;
		case 13:
			ushortData &= 8192;
			break;
		case 14:
			ushortData &= 16384;
			break;
		case 15:
			ushortData &= 32768;
			break;
		}
		if (ushortData > 0)
		{
			return 1;
		}
		return 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetBit0_n(byte[] byteDataAy, int bitIdx)
	{
		if (bitIdx < 0)
		{
			return -1;
		}
		// Bits are counted from the low bit of byte 0, so bit 10 is bit 2 of byte 1. A negative
		// index or one past the array returns -1.
		int byteIdx = bitIdx / 8;
		int bitInByte = bitIdx % 8;
		if (byteIdx >= byteDataAy.Length)
		{
			return -1;
		}
		return GetBit0_7(byteDataAy[byteIdx], bitInByte);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetBit0_7(ref byte byteData, int bitIdx, int setValue)
	{
		// An index outside 0–7 leaves the byte unchanged.
		if (bitIdx < 0)
		{
			return;
		}
		if (bitIdx > 7)
		{
			return;
		}
		// Any positive setValue sets the bit, and zero or a negative value clears it.
		if (setValue > 0)
		{
			switch (bitIdx)
			{
			case 0:
				byteData = (byte)(byteData | 1);
				break;
			case 1:
				byteData = (byte)(byteData | 2);
				break;
			case 2:
				byteData = (byte)(byteData | 4);
				break;
			case 3:
				byteData = (byte)(byteData | 8);
				break;
			case 4:
				byteData = (byte)(byteData | 0x10);
				break;
			case 5:
				byteData = (byte)(byteData | 0x20);
				break;
			case 6:
				byteData = (byte)(byteData | 0x40);
				break;
			case 7:
				byteData = (byte)(byteData | 0x80);
				break;
			}
		}
		else
		{
			switch (bitIdx)
			{
			case 0:
				// Each mask keeps every bit except the target, so only that bit is cleared.
				byteData = (byte)(byteData & 0xFE);
				break;
			case 1:
				byteData = (byte)(byteData & 0xFD);
				break;
			case 2:
				byteData = (byte)(byteData & 0xFB);
				break;
			case 3:
				byteData = (byte)(byteData & 0xF7);
				break;
			case 4:
				byteData = (byte)(byteData & 0xEF);
				break;
			case 5:
				byteData = (byte)(byteData & 0xDF);
				break;
			case 6:
				byteData = (byte)(byteData & 0xBF);
				break;
			case 7:
				byteData = (byte)(byteData & 0x7F);
				break;
			}
		}
	}
}
