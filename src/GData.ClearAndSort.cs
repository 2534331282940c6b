/*
 * Static helpers on GData that set up two socket components, overwrite stage and map-point status
 * entries, sort the package and mail lists newest first, clear the mission arrays, and reset daily
 * counters when a day rolls over. Every method reads or writes shared static fields of GData
 * rather than returning values. CrossDay sends a request through mSODSocket, so InitSocket must
 * have run before it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class GData
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void InitSocket()
    {
        // Both sockets are the same SODSocket component type; only SocketID (1 or 2) tells them
        // apart.
        mSODSocket = new GameObject("SODSocket").AddComponent<SODSocket>();
        mSODSocket.SocketID = 1;
        mMFCSocket = new GameObject("MFCSocket").AddComponent<SODSocket>();
        mMFCSocket.SocketID = 2;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ReNewStageStat(int stageID, byte stageStat)
    {
        // Remove followed by Add overwrites an existing entry, because Add alone throws on a
        // duplicate key. For example, setting stage 5 to 1 and then to 3 leaves 3.
        bool flag = mStageStatDic.ContainsKey(stageID);
        if (flag)
        {
            mStageStatDic.Remove(stageID);
        }
        mStageStatDic.Add(stageID, stageStat);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ReNewMapStat(ushort pointID, byte pointStat)
    {
        bool flag = mMapPointState.ContainsKey(pointID);
        if (flag)
        {
            mMapPointState.Remove(pointID);
        }
        mMapPointState.Add(pointID, pointStat);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SortPackageByTime()
    {
        // The comparison returns 1 when a is older, so the list ends up in descending time order:
        // times 10, 30, 20 become 30, 20, 10. List.Sort is not stable, so items with equal times
        // may swap places.
        PlayerPackageBox.Sort(SortPackageTime);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static int SortPackageTime(TPackageMail a, TPackageMail b)
    {
        bool flag = a.time < b.time;
        int result;
        if (flag)
        {
            result = 1;
        }
        else
        {
            bool flag2 = a.time > b.time;
            if (flag2)
            {
                result = -1;
            }
            else
            {
                result = 0;
            }
        }
        return result;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SortMailByTime()
    {
        PlayerMailBox.Sort(SortMailTime);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static int SortMailTime(TTextMail a, TTextMail b)
    {
        bool flag = a.time < b.time;
        int result;
        if (flag)
        {
            result = 1;
        }
        else
        {
            bool flag2 = a.time > b.time;
            if (flag2)
            {
                result = -1;
            }
            else
            {
                result = 0;
            }
        }
        return result;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ClearLuckyBagCache()
    {
        LuckyBagPrizeCache.Clear();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ClearMission()
    {
        // Each clear method passes its own index (1, 2 or 3) to SetBit0_7 on the shared
        // mHasMissionDone before clearing its array.
        GFunction.SetBit0_7(ref mHasMissionDone, 1, 0);
        for (int i = 0; i < mMissionAy.Length; i++)
        {
            // Clear is called on every element, so each slot in the array must be non-null.
            mMissionAy[i].Clear();
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ClearTimeMission()
    {
        GFunction.SetBit0_7(ref mHasMissionDone, 2, 0);
        for (int i = 0; i < mTimeMissionAy.Length; i++)
        {
            mTimeMissionAy[i].Clear();
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ClearDailyMission()
    {
        GFunction.SetBit0_7(ref mHasMissionDone, 3, 0);
        for (int i = 0; i < mDailyMissionAy.Length; i++)
        {
            mDailyMissionAy[i].Clear();
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CrossDay()
    {
        mSearchTeamTimesChk = 0;
        mIsCheckLoginReward = false;
        mMoraleCount = 0;
        mMoraleCountPurchased = 0;
        // The home screen's morale and extra-menu display is refreshed only while it exists and is
        // visible.
        bool isVisible = UISingleton<UI_Home>.ExistAndVisible;
        if (isVisible)
        {
            MonoSingleton<UI_Home>.Inst.RefreshMoraleInfo();
            MonoSingleton<UI_Home>.Inst.UpdateExtraMenu();
        }
        PlayerPackageReminder = false;
        mDailyApCurrentIdx = 0;
        PacketData packet = new PacketData();
        // The wait uses the same ids (14, 1) as the message just sent.
        packet.SendMsg(14, 1, false);
        mSODSocket.StartWaitServer(14, 1, packet, null);
        // loginDays goes up by one on each call, so calling this twice for one day counts two
        // days.
        mRoleAccuData.loginDays += 1;
        mMoneyEvtAccuData.dayUseGamePt = 0;
        GFunction.SetFlagAtIdx(mRoleData.playerFlag2, 4, false);
    }
}
