/*
 * Static helpers that read and update shared state in GData: AP cost and AP gauge text, the
 * character head widget, server-time and property requests, guild and frontier lookups, map
 * points, sort labels, ObscuredByte conversions and rotary event tables. Most lookups check for
 * the key first and return a placeholder record built with a (true) or parameterless constructor
 * when it is missing; GetGuildFacilityValue does not. The two request helpers build a PacketData,
 * call SendMsg with a category and command byte pair, then call GData.mSODSocket.StartWaitServer
 * with that same pair and packet. GetRobberyAPTimeString links these parts by calling AskProperty
 * once the stored recovery time has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GFunction
{
    #region GameString

    #region 連斬射時AP顯示

    /// <summary>
    /// 連斬射時AP顯示
    /// </summary>
    /// <param name="costAp"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string ConnectApCostStr(int costAp)
    {
        // The bonus applies only when a current stage bonus id is set and found in mStageBounsDic;
        // otherwise the plain cost is returned.
        if (GData.mNowStageBounsId > 0 && GData.mStageBounsDic.ContainsKey(GData.mNowStageBounsId))
        {
            TStageBouns tStageBouns = GData.mStageBounsDic[GData.mNowStageBounsId];
            // A teamFightApBouns of 100 means no change, so the plain number is returned and no
            // colour markup is added.
            if (tStageBouns.teamFightApBouns != 100)
            {
                // The value is a percentage and is rounded up. For example, costAp 5 with bonus
                // 150 gives 5 * 1.5 = 7.5, which becomes 8; with bonus 50 it gives 2.5, which
                // becomes 3.
                int num = Mathf.CeilToInt((float) costAp * ((float) tStageBouns.teamFightApBouns / 100f));
                // The adjusted cost is wrapped in the GConst.COLOR_AY[1] prefix and the same
                // suffix string that GetClassAPString uses.
                return X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9304) + GConst.COLOR_AY[1] + num.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9314);
            }
        }
        return costAp.ToString();
    }

    #endregion

    #region 2016/12/01 0:53 NEW 協力敵軍陣營特效

    /// <summary>
    /// 取得顏色種類
    /// </summary>
    /// <param name="playerID">玩家ID</param>
    /// <returns>顏色種類</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int getColorKind(uint playerID)
    {
        // The search is linear and takes the first member whose playerID matches.
        int index = Array.FindIndex(GData.mConnectMemberInfo, info => info.playerID == playerID);
        // An unknown player gets colour kind 0, not an exception.
        if (index < 0)
        {
            return 0;
        }
        return GData.mConnectMemberInfo[index].colorKind;
    }

    #endregion

    #region CharacterHead

    // <summary>
    /// 設定角色頭像
    /// 星星隨角色稀有度顯示
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="charID"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SetCharHead(GameObject obj, ushort charID, bool showStar = true, bool ignoreRarity = false)
    {
        // Each part of the head widget is looked up by child name and may be missing; each block
        // below skips a null part.
        UISprite frameSprite = ComponentUtil.GetChildComponentByName<UISprite>(obj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8924));
        UISprite professionSprite = ComponentUtil.GetChildComponentByName<UISprite>(obj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9324));
        UITexture headTexture = ComponentUtil.GetChildComponentByName<UITexture>(obj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348));
        // The character data is fetched even when charID is 0, but it is read only in branches
        // where charID is not 0.
        TBattleCharData characterData = GetBattleCharData(charID);

        if (frameSprite != null)
        {
            // charID 0 is treated as an empty slot: a rarity-1 frame without star, a hidden
            // profession icon and a cleared texture.
            if (charID == 0)
            {
                frameSprite.spriteName = GetRarityFrame(1, false);
            }
            else if (ignoreRarity)
            {
                // ignoreRarity forces the rarity-6 frame no matter what the character's own
                // rareVal is.
                frameSprite.spriteName = GetRarityFrame(6, showStar);
            }
            else
            {
                frameSprite.spriteName = GetRarityFrame((byte) characterData.rareVal, showStar);
            }
        }

        if (professionSprite != null)
        {
            if (charID == 0)
            {
                professionSprite.gameObject.SetActive(false);
            }
            else
            {
                // The icon is re-enabled here because an earlier call with charID 0 may have
                // hidden this same object.
                professionSprite.gameObject.SetActive(true);
                professionSprite.spriteName = GetProfessionPic((byte) characterData.occuType);
            }
        }

        if (headTexture != null)
        {
            if (charID == 0)
            {
                headTexture.mainTexture = null;
            }
            else
            {
                GTextureSys.SetCharHeadTexEX(headTexture, charID);
            }
        }
    }

    #endregion

    #region time

    /// <summary>
    /// 伺服器時間
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static DateTime GetServerLocalTime()
    {
        // This returns the cached GData value and sends nothing; SendGetServerLocalTimeProtocol is
        // the call that asks the server.
        return GData.mServerLocalTime;
    }


    /// <summary>
    /// 向伺服器請求伺服器時間
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SendGetServerLocalTimeProtocol()
    {
        PacketData packetData = new PacketData();
        // The same (2, 35) pair is given to SendMsg and StartWaitServer, so both calls must change
        // together.
        packetData.SendMsg(2, 35, false);
        GData.mSODSocket.StartWaitServer((byte) 2, (byte) 35, packetData, null);
    }

    #endregion

    #region 進攻AP

    /// <summary>
    /// 取得名次制的AP回復數值
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static float GetClassAPFillAmount()
    {
      // The gauge is classAP divided by classMaxAP, for example 3 of 5 gives 0.6. Any non-positive
      // classAP gives 0.
      return GData.mPvpData.classAP <= 0 ? 0.0f : (float) GData.mPvpData.classAP / (float) GData.mPvpData.classMaxAP;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetClassAPString()
    {
        string apStr = GData.mPvpData.classAP.ToString();
        // Only an empty or negative AP count gets the colour prefix and suffix, so the number
        // stands out when nothing is left.
        if (GData.mPvpData.classAP <= 0)
        {
            apStr = GConst.COLOR_AY[1] + apStr + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9314);
        }
        // GetCommStr(15107) is used as a format template, and the AP text fills its {0}.
        return string.Format(GetCommStr(15107), apStr);
    }

    #endregion

    #region 掠奪AP

    /// <summary>
    /// 取得掠奪制的AP復甦百分比
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static float GetRobberyAPFillAmount()
    {
      // The guard is on robMaxAP, so a zero or negative maximum gives 0 instead of a division. For
      // example, robAP 2 of robMaxAP 4 gives 0.5.
      return GData.mPvpData.robMaxAP <= 0 ? 0.0f : (float) GData.mPvpData.robAP / (float) GData.mPvpData.robMaxAP;
    }

    /// <summary>
    /// 取得掠奪制的AP復甦剩餘時間字串
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetRobberyAPTimeString(bool withTitle)
    {
        // The title from GetCommStr(90011) comes first when asked for, and the time or full text
        // is appended after it.
        string str = !withTitle ? string.Empty : GetCommStr(90011);
        // Full or over-full AP appends a fixed string in place of a countdown.
        if (GData.mPvpData.robAP >= GData.mPvpData.robMaxAP)
        {
            str += X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9374);
        }
        else
        {
            double realTimeTotalSecs = GetRealTimeTotalSecs();
            // robAPRecTime and GetRealTimeTotalSecs are compared in the same seconds scale. For
            // example, 1000.7 minus 940.2 is 60.5, which is floored to 60 before GetSimpleTime.
            if (GData.mPvpData.robAPRecTime >= realTimeTotalSecs)
            {
                str += GetSimpleTime((uint) Math.Floor(GData.mPvpData.robAPRecTime - realTimeTotalSecs));
            }
            else
            {
                // When the recovery time has already passed, nothing is appended and property 64
                // is requested again, so the string can be just the title or empty until new data
                // arrives.
                AskProperty(64);
            }
        }
        return str;
    }
    #endregion

    #region 詢問自己的資訊

    /// <summary>
    /// 詢問自己的資訊
    /// </summary>
    /// <param name="propertyIdx"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void AskProperty(ushort propertyIdx)
    {
        PacketData packetData = new PacketData();
        // The property index is the only payload and must be pushed before SendMsg sends the
        // packet.
        packetData.Push<ushort>(propertyIdx, false);
        packetData.SendMsg(3, (byte) 0, false);
        GData.mSODSocket.StartWaitServer((byte) 3, (byte) 0, packetData, null);
    }

    #endregion

    #region 2015/2/24 20:32 Guild Function
    /// <summary>
    /// 公會標誌圖片名稱
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetGuildResName(int picId)
    {
        // The image name is a fixed prefix plus picId run through StringUtil.PadLeftZero with
        // width 3.
        return X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9396) + StringUtil.PadLeftZero(picId, 3);
    }

    /// <summary>
    /// 檢查列表是否存在該公會的資料
    /// </summary>
    /// <param name="gId"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool ChkSearchGuildData(int gId)
    {
        // This is a linear scan of the search results that stops at the first matching guildID.
        for (int i = 0; i < GData.mSearchGuildDataList.Count; i++)
        {
            if (GData.mSearchGuildDataList[i].guildID == gId)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 檢查申計中公會列表是否存在該公會的資料
    /// </summary>
    /// <param name="gId"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool ChkCheckGuildData(int gId)
    {
        // This is the same scan as ChkSearchGuildData, but over the list of pending applications.
        for (int i = 0; i < GData.mCheckGuildDataList.Count; i++)
        {
            if (GData.mCheckGuildDataList[i].guildID == gId)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 透過guildID取得公會資料 (搜尋用)
    /// </summary>
    /// <param name="gId"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TGuildData GetSearchGuildData(int gId)
    {
        // The placeholder from TGuildData(true) is returned when no entry matches.
        TGuildData ret = new TGuildData(true);
        // The loop does not stop at a match, so if a guildID appears twice, the last entry wins.
        for (int i = 0; i < GData.mSearchGuildDataList.Count; i++)
        {
            if (GData.mSearchGuildDataList[i].guildID == gId)
            {
                ret = GData.mSearchGuildDataList[i];
            }
        }
        return ret;
    }

    /// <summary>
    /// 透過guildID取得申請中公會資料
    /// </summary>
    /// <param name="gId"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TGuildData GetCheckGuildData(int gId)
    {
        // The pending list is scanned in full like the search list, so the last duplicate wins;
        // with no match, the TGuildData(true) placeholder is returned.
        TGuildData ret = new TGuildData(true);
        for (int i = 0; i < GData.mCheckGuildDataList.Count; i++)
        {
            if (GData.mCheckGuildDataList[i].guildID == gId)
            {
                ret = GData.mCheckGuildDataList[i];
            }
        }
        return ret;
    }

    /// <summary>
    /// 依玩家playerId取得公會成員基本資料
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TGuildMemberData GetGuildMemberData(uint playerId)
    {
        // A player missing from the member dictionary gets a TGuildMemberData(true) placeholder
        // instead of an exception.
        return !GData.mGuildMemberDataList.ContainsKey(playerId) ? new TGuildMemberData(true) : GData.mGuildMemberDataList[playerId];
    }
    /// <summary>
    /// 依玩家playerId取得公會成員基本資料
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TGuildMemberData GetGuildApplyMemberData(uint playerId)
    {
        // This is the same lookup and placeholder rule as GetGuildMemberData, but over pending
        // applicants.
        return !GData.mGuildApplyMemberDataList.ContainsKey(playerId) ? new TGuildMemberData(true) : GData.mGuildApplyMemberDataList[playerId];
    }
    /// <summary>
    /// 取得成員會級
    /// 0:無會級、查無此人
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static byte GetMemberRank(uint playerId)
    {
        // The local player's own guildId is checked first, so every player id returns rank 0 while
        // the player has no guild, even if old member entries remain.
        if (GData.mRoleData.guildId == 0u)
        {
            return 0;
        }
        if (!GData.mGuildMemberDataList.ContainsKey(playerId))
        {
            return 0;
        }
        return GData.mGuildMemberDataList[playerId].guildRank;
    }
    /// <summary>
    /// 取得公會設施之設定值
    /// </summary>
    /// <param name="fkind">設施種類</param>
    /// <param name="fLv">設施等級</param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static ushort GetGuildFacilityValue(byte fkind, ushort fLv)
    {
        // fkind must be a key in mGuildFacilityDataDic, and fLv runs from 1 to the length of
        // facilityParm1, with level 1 reading index 0. Nothing here checks either one.
        return GData.mGuildFacilityDataDic[fkind].facilityParm1[(int)(fLv - 1)];
    }

    #endregion

    #region 2015/7/21 20:56 Misc Function
    /// <summary>
    /// 設置地圖的當前Pointid
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SetMapNowPoint()
    {
        // The map dictionary is indexed by the byte keys 1 to Count, so the keys are expected to
        // run in that order without gaps.
        for (int index = 1; index <= GData.mMapDic.Count; ++index)
        {
            // A saved point id of 0 means nothing was stored for that MapId.
            if (GPlayerPrefs.GetPointId(GData.mMapDic[(byte)index].MapId) != 0)
            {
                GData.mMapDic[(byte)index].SetNowPointId((ushort)GPlayerPrefs.GetPointId(GData.mMapDic[(byte)index].MapId));
            }
            else
            {
                // With no saved point, the default is 1001 + index * 10. For example, map key 2
                // gets 1021.
                GData.mMapDic[(byte)index].SetNowPointId((ushort)(1001 + index * 10));
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetSortName(ushort sortKind, bool isHighToLow)
    {
        // The label text id is 120000 + sortKind. For example, sortKind 3 reads string 120003.
        string sortName = GetCommStr(120000 + sortKind);
        // Only kinds 2 to 12 get a direction suffix: 120101 for high-to-low and 120102 for
        // low-to-high. Other kinds return the bare label.
        if (sortKind >= 2 && sortKind <= 12)
        {
            if (isHighToLow)
            {
                sortName += GetCommStr(120101);
            }
            else
            {
                sortName += GetCommStr(120102);
            }
        }
        return sortName;
    }

    #region Frontier
    /// <summary>
    /// 取得Frontier是否有載入過任何Text
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool ChkFrontierBeforeData()
    {
      // Both the stored point and the stored rank must be positive for this to count as loaded
      // data.
      return GData.mFrontierNowPoint > 0 && GData.mFrontierNowRank > 0;
    }

        /// <summary>
        /// 取得Frontier下一個積分獎勵資料
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TFrontierReward GetFrontierNextPointReward(int nowPoint)
    {
        // This returns the first entry whose rewardPoint is strictly greater than nowPoint, so the
        // result is the next threshold only if the list is in ascending order. For example, with
        // thresholds 100, 300 and 600 and nowPoint 300, it returns 600.
        for (int index = 0; index < GData.mFPointRewardList.Count; ++index)
        {
            TFrontierReward tFrontierReward = GData.mFPointRewardList[index];
            if (tFrontierReward.rewardPoint > nowPoint)
            {
                return GData.mFPointRewardList[index];
            }
        }
        // When every threshold has been reached or the list is empty, a TFrontierReward(true)
        // placeholder is returned.
        return new TFrontierReward(true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TFirstWeekBonusInfo GetFirstWeekBonusInfo(byte id)
    {
        // A missing id gives a default-constructed TFirstWeekBonusInfo, not a (true) placeholder.
        return !GData.mFirstWeekBonusInfoDic.ContainsKey(id) ? new TFirstWeekBonusInfo() : GData.mFirstWeekBonusInfoDic[id];
    }
    #endregion
    #endregion

    #region Obscured Convert
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static byte[] ObscuredByteAryToByteAry(ObscuredByte[] inputAry)
    {
        // The output has the same length and order as the input; each element is converted on its
        // own by an explicit cast.
        byte[] byteAry = new byte[inputAry.Length];
        for (int index = 0; index < inputAry.Length; ++index)
        {
            byteAry[index] = (byte) inputAry[index];
        }
        return byteAry;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static ObscuredByte[] ByteAryToObscuredByteAry(byte[] inputAry)
    {
        // This is the reverse of ObscuredByteAryToByteAry and relies on ObscuredByte's implicit
        // conversion from byte.
        ObscuredByte[] obscuredByteAry = new ObscuredByte[inputAry.Length];
        for (int index = 0; index < inputAry.Length; ++index)
        {
            obscuredByteAry[index] = inputAry[index];
        }
        return obscuredByteAry;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static List<byte> ObscuredByteListToByteList(List<ObscuredByte> inputList)
    {
        // A new list is built on every call, so changing the result does not change inputList;
        // empty input gives an empty list.
        List<byte> byteList = new List<byte>();
        for (int index = 0; index < inputList.Count; ++index)
            byteList.Add(inputList[index]);
        return byteList;
    }
    #endregion

    #region 轉生相關
    /// <summary>
    /// 取得特定轉生事件資訊
    /// </summary>
    /// <param name="id">事件ID</param>
    /// <returns>轉生事件敘述</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TRotaryData GetRotaryData(ushort id)
    {
        // An unknown event id gives a default-constructed TRotaryData.
        return !GData.mRotaryEventDic.ContainsKey(id) ? new TRotaryData() : GData.mRotaryEventDic[id];
    }
    /// <summary>
    /// 取得特定轉生項目資訊
    /// </summary>
    /// <param name="id">項目ID</param>
    /// <param name="group">項目種類 1:First, 2:Second, 3:Third, 4:Normal</param>
    /// <returns>轉生項目資訊</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TRotaryItemData GetRotaryItemData(byte id, Int32 group)
    {
        // group chooses one of four separate dictionaries, so the same id can mean different items
        // in each group.
        switch (group)
        {
            case 1:
                if (GData.mRotaryItemDic_First.ContainsKey(id))
                {
                    return GData.mRotaryItemDic_First[id];
                }
                return new TRotaryItemData(true);
            case 2:
                if (GData.mRotaryItemDic_Second.ContainsKey(id))
                {
                    return GData.mRotaryItemDic_Second[id];
                }
                return new TRotaryItemData(true);
            case 3:
                if (GData.mRotaryItemDic_Third.ContainsKey(id))
                {
                    return GData.mRotaryItemDic_Third[id];
                }
                return new TRotaryItemData(true);
            case 4:
                if (GData.mRotaryItemDic_Normal.ContainsKey(id))
                {
                    return GData.mRotaryItemDic_Normal[id];
                }
                return new TRotaryItemData(true);
            // Any group outside 1 to 4 returns the same placeholder as a missing id, so callers
            // cannot tell the two cases apart.
            default:
                return new TRotaryItemData(true);
        }
    }
    #endregion

    #endregion
}
