/*
 * Coroutines, mostly static, that each load one packed binary table, read its fields through the
 * cursor of a PacketData, fill static collections of GData, and then tell the UI_Downloading
 * singleton to move on with GoNext. Each one yields until LoadTextAstData finishes. It then reads
 * records either until the cursor Index reaches Size or for a counted number of records, and
 * clears the packet afterwards. Every Get<T> advances the same cursor, so the order of reads must
 * match the file layout exactly. The guild and memory loaders check IsGetError after each record
 * and stop with a logged error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 获取数据
public partial class GData
{
    /// <summary>
    /// Set from the leading float of FirstWeekBonus.dat by Get_FirstWeekBonusData.
    /// </summary>
    public static float mFwBonusAddRate;
    /// <summary>
    /// Holds one TFirstWeekBonusInfo per reward group read by Get_FirstWeekBonusData.
    /// </summary>
    public static List<TFirstWeekBonusInfo> mFwBonusList = new List<TFirstWeekBonusInfo>();

    //------------------------------------------------------------------------
    public static IEnumerator LoadGuildData()
    {
        // TGuildFacilityData //
        PacketData tPacket = new PacketData();
        // The coroutine pauses here until the file is loaded into the packet; the path is the
        // number from the constant expression followed by the file name.
        yield return tPacket.LoadTextAstData(((uint)2009210597u ^ 0xF7E30434u ^ 0xFCF97B43u) + "GuildData.dat");

        mGuildFacilityDataDic.Clear();
        // When Size is 0 nothing is parsed and the dictionary stays empty, but GoNext still runs.
        if (tPacket.Size > 0)
        {
            // The header is a leading int, then guild open level, creation level, creation cost
            // and contribution, read in this order; each record replaces the leading int with its
            // own count before it is used.
            int tFacilityCount = tPacket.Get<int>();
            mGuildOpenLv    = tPacket.Get<ushort>();
            mGuildCreateLv  = tPacket.Get<ushort>();
            mGuildCreateMoney = tPacket.Get<int>();
            mGuildContribution = tPacket.Get<int>();

            // Facility keys start at 1 and follow file order, so the third record becomes key 3.
            byte j = 1;
            while (tPacket.Index < tPacket.Size)
            {
                // Each record is a count N followed by N ushort parameters; parameter i is stored
                // with level i+1, so levels run from 1 to N.
                tFacilityCount = tPacket.Get<int>();
                TGuildFacilityData tData = new TGuildFacilityData(tFacilityCount);
                for (int i = 0; i < tFacilityCount; i++)
                {
                    tData.facilityLv[i] = i + 1;
                    tData.facilityParm1[i] = tPacket.Get<ushort>();
                }

                mGuildFacilityDataDic.Add(j, tData);
                j++;

                // The error is checked after the record has been added, so a partly read record
                // may already be in the dictionary when the loop stops.
                if (tPacket.IsGetError)
                {
                    Debug.LogError(((uint)1929704828u ^ 0x72E02988u ^ 0xF458E3EFu) + "GuildData.dat文件读取失败。。。");
                    break;
                }
            }
        }
        tPacket.Clear();
        tPacket = null;

        // Tells the download screen that this step is done; this runs whether parsing succeeded or
        // not.
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    //------------------------------------------------------------------------
    public static IEnumerator LoadMemoryData()
    {
        PacketData tPacket = new PacketData();
        yield return tPacket.LoadTextAstData(((uint)2009204835u ^ 0x83BA9241u ^ 0x8330E10Eu) + "MemoryData.dat");

        mMemoryDataDic.Clear();
        if (tPacket.Size > 0)
        {
            while (tPacket.Index < tPacket.Size)
            {
                // The leading int of each chapter record is read only to move the cursor past it.
                tPacket.Get<int>();
                TMemoryData tD = new TMemoryData(true);
                tD.ChapterID = tPacket.Get<byte>();
                // The episode count is read as an int and cast to byte, so 300 becomes 44.
                tD.EpisodeNum = (byte)tPacket.Get<int>();
                tD.EpisodeDataAy = new TEpisodeData[(int)tD.EpisodeNum];
                for (int i = 0; i < (int)tD.EpisodeNum; i++)
                {
                    TEpisodeData tEp = new TEpisodeData(true);
                    tEp.EpisodeID = tPacket.Get<byte>();
                    tEp.NameID = tPacket.Get<ushort>();
                    tEp.AVGBytes = tPacket.Get<ushort>();
                    tD.EpisodeDataAy[i] = tEp;
                }
                // For a repeated chapter id the first record is kept; later ones are still parsed,
                // which keeps the cursor aligned, but they are not stored.
                if (!mMemoryDataDic.ContainsKey(tD.ChapterID))
                {
                    mMemoryDataDic.Add(tD.ChapterID, tD);
                }

                if (tPacket.IsGetError)
                {
                    Debug.LogError(((uint)1929661476u ^ 0x54923726u ^ 0x26F6002Au) + "MemoryData.dat文件读取失败。。。");
                    break;
                }
            }
        }
        tPacket.Clear();
        tPacket = null;

        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    //------------------------------------------------------------------------
    public static IEnumerator LoadDefenceRewardData()
    {
        PacketData tPacket = new PacketData();
        yield return tPacket.LoadTextAstData(((uint)2009206335u ^ 0x83BA9241u) + "DefenceReward.dat");

        mDefenceRewardDic.Clear();
        if (tPacket.Size > 0)
        {
            while (tPacket.Index < tPacket.Size)
            {
                // The record layout is an int, the ushort key, then the reward count; the first
                // int is overwritten at once by the count.
                int count = tPacket.Get<int>();
                ushort key = tPacket.Get<ushort>();
                count = tPacket.Get<int>();

                List<TClassReward> tList = new List<TClassReward>();
                for (int i = 0; i < count; ++i)
                {
                    TClassReward tData = new TClassReward(true);
                    // Each reward entry is an int parameter followed by an item structure filled
                    // by Get<TCommItemData>.
                    tData.parms = tPacket.Get<int>();
                    TCommItemData tItem = new TCommItemData(true);
                    tItem = tPacket.Get<TCommItemData>(tItem);
                    tData.commItem = tItem;
                    tList.Add(tData);
                }
                // For a duplicate key the first reward list is kept.
                if (!mDefenceRewardDic.ContainsKey(key))
                {
                    mDefenceRewardDic.Add(key, tList);
                }
            }
        }
        tPacket.Clear();
        tPacket = null;

        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    //------------------------------------------------------------------------
    public static IEnumerator LoadFrontierRewardData()
    {
        PacketData tPacket = new PacketData();
        yield return tPacket.LoadTextAstData(((uint)2009209937u ^ 0xF7E30434u ^ 0xFCF97B53u) + "FrontierReward.dat");

        mFRankRewardList.Clear();
        mFPointRewardList.Clear();
        if (tPacket.Size > 0)
        {
            // Here the record count comes from a header int instead of reading until the end of
            // the data.
            int ind = tPacket.Get<int>();
            for (int i = 0; i < ind; ++i)
            {
                TFrontierReward pF = new TFrontierReward(true);
                pF.rewardKind = tPacket.Get<byte>();
                // Kind 1 reads two rank parameters and an item id, and kind 2 reads a point value,
                // a skipped int and an item id; any other kind reads nothing more.
                if (pF.rewardKind == 1)
                {
                    pF.rewardRankParm1 = tPacket.Get<int>();
                    pF.rewardRankParm2 = tPacket.Get<int>();
                    pF.itemId = tPacket.Get<ushort>();
                    mFRankRewardList.Add(pF);
                }
                else if (pF.rewardKind == 2)
                {
                    pF.rewardPoint = tPacket.Get<int>();
                    tPacket.Get<int>();
                    pF.itemId = tPacket.Get<ushort>();
                    mFPointRewardList.Add(pF);
                }
            }
        }

        // Point rewards end up in the reverse of file order, so file points 100, 200, 300 become
        // 300, 200, 100.
        mFPointRewardList.Reverse();
        tPacket.Clear();
        tPacket = null;

        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    //------------------------------------------------------------------------
    public static IEnumerator LoadDailyApInfo()
    {
        PacketData tPacket = new PacketData();
        yield return tPacket.LoadTextAstData(((uint)2009205605u ^ 0xF7E30434u ^ 0xFCF97B21u) + "DailyBonus.dat");

        mDailyApInfoList.Clear();
        // Reads a count, then for each entry five bytes in order: id, start hour, end hour, AP
        // value and AP type.
        int count = (int)tPacket.Get<int>();
        for (int i = 0; i < count; i++)
        {
            TDailyApInfo tInfo = new TDailyApInfo();
            tInfo.id = tPacket.Get<byte>();
            tInfo.startHour = tPacket.Get<byte>();
            tInfo.endHour = tPacket.Get<byte>();
            tInfo.apVal = tPacket.Get<byte>();
            tInfo.apType = tPacket.Get<byte>();

            mDailyApInfoList.Add(tInfo);
        }

        tPacket.Clear();
        tPacket = null;

        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    //------------------------------------------------------------------------
    private IEnumerator Get_FirstWeekBonusData()
    {
        PacketData tPacket = new PacketData();
        yield return tPacket.LoadTextAstData(((uint)2009207408u ^ 0xF7E30434u ^ 0xFCF97B43u) + "FirstWeekBonus.dat");

        // The file starts with a float rate, followed by exactly three reward groups; the file
        // holds no group count.
        mFwBonusAddRate = tPacket.Get<float>();

        uint ind = 0u;
        int ii = 0;
        while (ii < 3)
        {
            // 奖励物品
            int count = tPacket.Get<int>();
            TFirstWeekBonusInfo tInfo = new TFirstWeekBonusInfo();

            tInfo.commItemList = new TCommItemData[count];
            tInfo.rewardMgr = new int[count];
            tInfo.rewardValue = new int[count];
            // The group is added before it is filled and is then reached as mFwBonusList[ii],
            // which relies on the list already holding exactly ii earlier groups.
            mFwBonusList.Add(tInfo);
            for (int i = 0; i < count; ++i)
            {
                TCommItemData tData = new TCommItemData(true);
                tData = tPacket.Get<TCommItemData>(tData);
                mFwBonusList[ii].commItemList[i] = tData;
                // For each item the order is the item data, a byte widened to int into rewardMgr,
                // and then an int into rewardValue.
                mFwBonusList[ii].rewardMgr[i] = (int)tPacket.Get<byte>();
                mFwBonusList[ii].rewardValue[i] = tPacket.Get<int>();
            }
            ++ii;
        }
        tPacket.Clear();
        tPacket = null;

        // GoNext runs once all three groups have been read.
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }
}
