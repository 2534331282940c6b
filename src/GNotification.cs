using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class GNotification
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public GNotification()
	{
		Abv9LVGLme6DnuTi2C.QG1JNMDDCVMQeEY2Tq.jja();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Init()
	{
		CancelNotify();
	}

	/// <summary>
	/// Works out how long until the action points fill, or until the infirmary timer ends once they
	/// are full, and schedules one notification with the matching text, keeping its ID for
	/// CancelNotify.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ScheduleNotification()
	{
		if (GPlayerPrefs.IsNotifyOFF)
		{
			return;
		}
		// Starts negative so that, with no text chosen, the later empty-text check stops the
		// scheduling.
		int seconds = int.MinValue;
		string text = string.Empty;
		string commStr = GFunction.GetCommStr(15117);
		if (GData.mRoleData.nowAct < GData.mRoleData.maxAct)
		{
			text = GFunction.GetCommStr(15061);
			// Each missing point counts as 360 seconds, so 10 missing points give 3600 seconds.
			seconds = (GData.mRoleData.maxAct - GData.mRoleData.nowAct) * 360;
		}
		else
		{
			if (UISingleton<UI_Infirmary>.ExistAndVisible)
			{
				// Refreshes the stored infirmary ticks before they are read below.
				UI_Infirmary.SetInfirmaryTime();
			}
			if (UI_Infirmary.mStaticChkInfirmaryTicks > 0L)
			{
				DateTime now = DateTime.Now;
				long elapsedTicks = now.Ticks - UI_Infirmary.mStaticChkInfirmaryTicks;
				TimeSpan elapsed = new TimeSpan(elapsedTicks);
				// Only schedules while the infirmary time is still running; otherwise the text
				// stays empty.
				if (elapsed.TotalSeconds < GData.mChkInfirmaryTime)
				{
					text = GFunction.GetCommStr(15062);
					seconds = GData.mChkInfirmaryTime - (int)elapsed.TotalSeconds;
				}
			}
		}
		DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9698) + seconds, new object[0]);
		// Debug builds fire after 10 seconds; otherwise the delay is at least 14400 seconds, so
		// the 3600 above becomes 14400.
		if (GDefine._Debug)
		{
			seconds = 10;
		}
		else
		{
			seconds = Math.Max(14400, seconds);
		}
		DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9732) + seconds, new object[0]);
		if (text == string.Empty || seconds <= 0)
		{
			DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9768), new object[0]);
			return;
		}
		GPlayerPrefs.AndroidNotifyID = GAndroidKit.ScheduleNotification(seconds, commStr, text, text, string.Empty);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ScheduleFeastNotification()
	{
		if (GPlayerPrefs.IsNotifyOFF)
		{
			return;
		}
		int seconds;
		string commStr = GFunction.GetCommStr(15117);
		// The upper bound is exclusive, so one of the nine strings from 60086 to 60094 is used.
		int textIndex = UnityEngine.Random.Range(0, 9);
		string text = GFunction.GetCommStr(60086 + textIndex);
		DateTime now = DateTime.Now + GData.mServerClientTimeGap;
		int nextIndex = -1;
		int minGap = 24;
		// Keeps the entry whose start hour is nearest after the current hour; on a tie the earlier
		// entry wins because the comparison is strict.
		for (int i = 0; i < GData.mDailyApInfoList.Count; i++)
		{
			int hour = now.Hour;
			if (hour >= GData.mDailyApInfoList[i].startHour)
			{
				continue;
			}
			TDailyApInfo info = GData.mDailyApInfoList[i];
			if (info.startHour - now.Hour < minGap)
			{
				nextIndex = i;
				minGap = (int)(info.startHour - now.Hour);
			}
		}
		// No start hour remains later today, so nothing is scheduled.
		if (nextIndex == -1)
		{
			return;
		}
		TDailyApInfo next = GData.mDailyApInfoList[nextIndex];
		// For example, at 10:30 with a start hour of 12 the gap is 5400 seconds, which the minimum
		// then raises to 14400.
		DateTime feastTime = new DateTime(now.Year, now.Month, now.Day, (int)next.startHour, 0, 0);
		TimeSpan remain = feastTime - now;
		seconds = Convert.ToInt32(remain.TotalSeconds);
		DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9698) + seconds, new object[0]);
		if (GDefine._Debug)
		{
			seconds = 10;
		}
		else
		{
			seconds = Math.Max(14400, seconds);
		}
		DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9732) + seconds, new object[0]);
		if (text == string.Empty || seconds <= 0)
		{
			DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9768), new object[0]);
			return;
		}
		GPlayerPrefs.AndroidNotifyID_Feast = GAndroidKit.ScheduleNotification(seconds, commStr, text, text, string.Empty);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void CancelNotify()
	{
		// An ID of -1 means no notification is pending.
		if (GPlayerPrefs.AndroidNotifyID != -1)
		{
			GAndroidKit.CancelNotification(GPlayerPrefs.AndroidNotifyID);
		}
		GPlayerPrefs.AndroidNotifyID = -1;
		if (GPlayerPrefs.AndroidNotifyID_Feast != -1)
		{
			GAndroidKit.CancelNotification(GPlayerPrefs.AndroidNotifyID_Feast);
		}
		GPlayerPrefs.AndroidNotifyID_Feast = -1;
	}
}
