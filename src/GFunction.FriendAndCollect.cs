public partial class GFunction
{
    /// <summary>
    /// The level table lookup runs before the override check, so it happens even when fCount is
    /// given. A non-zero fCount is returned unchanged. With fCount 0, the cap is the level's
    /// friendMax plus 5 per expansion: friendMax 30 with mFriendExpandCount 2 gives 30 + 10 = 40.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int GetFriendMaxCount(int fCount = 0)
    {
        ushort tLevel = GData.mRoleData.roleLV;

        TPlayerLvData data = GData.mPlayerLvDic[tLevel];
        int tCount = data.friendMax;

        if (fCount != 0)
            return fCount;

        return tCount + GData.mRoleData.mFriendExpandCount * 5;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool ChkIsFriend(uint friendId)
    {
        bool isF = false;
        // Linear scan of the friend list that stops at the first entry whose friendId matches.
        for (int i = 0; i < GData.mFriendDataList.Count; i++)
        {
            if (friendId == GData.mFriendDataList[i].friendId)
            {
                isF = true;
                break;
            }
        }
        return isF;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TFriendData GetFriendDataFromId(uint friendId)
    {
        // The scan has no break, so if several entries share the ID the last one wins. With no
        // match the caller gets this freshly constructed TFriendData rather than null.
        TFriendData tmp = new TFriendData();
        for (int i = 0; i < GData.mFriendDataList.Count; i++)
        {
            if (friendId == GData.mFriendDataList[i].friendId)
            {
                tmp = GData.mFriendDataList[i];
            }
        }
        return tmp;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TFriendData GetChkFriendDataFromId(uint friendId)
    {
        // Same search as GetFriendDataFromId, but over mChkFriendDataList.
        TFriendData tmp = new TFriendData();
        for (int i = 0; i < GData.mChkFriendDataList.Count; i++)
        {
            if (friendId == GData.mChkFriendDataList[i].friendId)
            {
                tmp = GData.mChkFriendDataList[i];
            }
        }

        return tmp;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TFriendData GetParnterDataFromId(uint friendId)
    {
        // Same search again over the partner list, with the same last-match-wins and
        // default-on-miss behaviour.
        TFriendData tmp = new TFriendData();
        for (int i = 0; i < GData.mParnterDataList.Count; i++)
        {
            if (friendId == GData.mParnterDataList[i].friendId)
            {
                tmp = GData.mParnterDataList[i];
            }
        }
        return tmp;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetFriendName(uint friendId)
    {
        TFriendData tData = new TFriendData();
        // Counts friend-list hits so the partner list is consulted only when the friend list has
        // none.
        int tFound = 0;

        for (int i = 0; i < GData.mFriendDataList.Count; i++)
        {
            if (friendId == GData.mFriendDataList[i].friendId)
            {
                tData = GData.mFriendDataList[i];
                tFound++;
            }
        }

        // Partner entries are searched only as a fallback, so a friend entry always takes
        // precedence for the same ID.
        if (tFound == 0)
        {
            for (int i = 0; i < GData.mParnterDataList.Count; i++)
            {
                if (friendId == GData.mParnterDataList[i].friendId)
                {
                    tData = GData.mParnterDataList[i];
                }
            }
        }

        // When neither list matches, this is the friendName of a default-constructed TFriendData.
        return tData.friendName;
    }

    /// <summary>
    /// 把log来的的player名字缓存起来
    /// </summary>
    /// <param name="playerID"></param>
    /// <param name="playerName"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SetPlayerNameToCache(uint playerID, string playerName)
    {
        // playerID is unsigned, so this only rejects 0; ID 0 is never cached.
        if (playerID <= 0)
            return;

        // Removing first means Add never meets an existing key, so a repeated call simply replaces
        // the stored name.
        if (GData.mPlayerNameCacheDic.ContainsKey(playerID))
        {
            GData.mPlayerNameCacheDic.Remove(playerID);
        }

        GData.mPlayerNameCacheDic.Add(playerID, playerName);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetPlayerNameFromCache(uint playerID, bool needAsk = true)
    {
        // The local player's name comes from the role data and never touches the cache or the
        // server.
        if (playerID == GData.mPlayerLoginInfo.playerID)
        {
            return GData.mRoleData.roleName;
        }

        if (GData.mPlayerNameCacheDic.ContainsKey(playerID))
        {
            // A cached empty string counts as a miss, so such an entry falls through to a fresh
            // server request.
            if (GData.mPlayerNameCacheDic[playerID].Equals(string.Empty) == false)
            {
                return GData.mPlayerNameCacheDic[playerID];
            }
        }

        // The request (message 15/20 carrying the ID) does not yield the name here. This call
        // still returns empty, and a later lookup succeeds only once the name is in the cache.
        // Passing needAsk false makes this a cache-only lookup.
        if (playerID > 0)
        {
            //reqName
            if (needAsk)
            {
                PacketData tData = new PacketData();
                tData.Push(playerID);
                tData.SendMsg(15, 20);
                GData.mSODSocket.StartWaitServer((byte)15, (byte)20, tData);
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 检查玩家是否是自己
    /// </summary>
    /// <param name="playerID"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool IsMe(uint playerID)
    {
        return playerID == GData.mPlayerLoginInfo.playerID;
    }

    /// <summary>
    /// 获得累积登陆奖励
    /// </summary>
    /// <param name="getNum"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TPackage GetLoginRewardDay(byte getNum)
    {
        // getNum is 1-based: day 1 reads index 0. Values above the list size return a TPackage
        // built with true instead of failing.
        if (getNum <= GData.mLoginRewardList.Count)
        {
            return GetPackageData(GData.mLoginRewardList[getNum - 1]);
        }

        return new TPackage(true);
    }

    /// <summary>
    /// 获得活动奖励数据
    /// </summary>
    /// <param name="eventID"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TTwoTextTwoIdUshortData GetEventRewardData(ushort eventID)
    {
        // An unknown eventID returns a marker object built with true instead of null.
        if (GData.mEventRewardDic.ContainsKey(eventID))
        {
            return GData.mEventRewardDic[eventID];
        }

        return new TTwoTextTwoIdUshortData(true);
    }

    /// <summary>
    /// 获得登陆每日奖励
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void sendLoginReward()
    {
        // Sends one zero byte as message 2/4, then registers a wait on the same pair with the same
        // packet.
        PacketData tData = new PacketData();
        tData.Push((byte)0);
        tData.SendMsg(2, 4);
        GData.mSODSocket.StartWaitServer((byte)2, (byte)4, tData);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void checkLoginReward()
    {
        // Exactly one branch runs per call, in priority order: daily login rewards, event rewards,
        // the full-bag reminder, the pay bag after announcements, and otherwise the announcement
        // itself. The first two branches set mHasLogin, which the last branch needs before it
        // shows the announcement.
        if (GData.mLoginRewardDay.Count > 0)
        {
            UI_SystemAnnouncement.mHasLogin = true;
            MonoSingleton<UI_LoginRewardDay>.Inst.openLoginRewardDay(1);
        }
        else if (GData.mLoginRewardEvent.Count > 0)
        {
            UI_SystemAnnouncement.mHasLogin = true;
            // The daily-reward window is torn down before the event window opens, so the two are
            // not both alive.
            MonoSingleton<UI_LoginRewardDay>.DestroyInst();
            MonoSingleton<UI_LoginRewardEvent>.Inst.Show(true);
        }
        else if (GData.PlayerPackageCount > 180 && GData.PlayerPackageReminder == false)
        {
            // The button callback ignores its state argument and opens the event reward window
            // once the message box is dismissed.
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60098, (state) => {
                MonoSingleton<UI_LoginRewardEvent>.Inst.Show();
            }
            );

            // Setting the flag makes this reminder branch unreachable on later calls while the
            // flag stays true.
            GData.PlayerPackageReminder = true;
        }
        else if (UI_SystemAnnouncement.mSystemAnnouncementOk)
        {
            // The pay bag opens only when all three conditions hold. Both reward windows are
            // destroyed either way.
            if (GData.mIsShowPayBag == true && GData.mPlayerLoginInfo.treasureOpen == true && Is1758MyCard() == false)
            {
                MonoSingleton<UI_PayBag>.Inst.OpenPayBag();
            }

            MonoSingleton<UI_LoginRewardDay>.DestroyInst();
            MonoSingleton<UI_LoginRewardEvent>.DestroyInst();
        }
        else
        {
            // The announcement is shown only if a reward branch earlier set mHasLogin.
            if (UI_SystemAnnouncement.mHasLogin)
            {
                MonoSingleton<UI_SystemAnnouncement>.Inst.Show(true);
            }

            MonoSingleton<UI_LoginRewardDay>.DestroyInst();
            MonoSingleton<UI_LoginRewardEvent>.DestroyInst();
        }
    }

    /// <summary>
    /// 获得扉间信息
    /// </summary>
    /// <param name="npcId"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TCardCollectInfo GetCardCollectInfo(ushort npcId)
    {
        // A missing npcId yields a TCardCollectInfo built with true rather than null.
        if (GData.mCardCollectInfoDic.ContainsKey(npcId))
        {
            return GData.mCardCollectInfoDic[npcId];
        }

        return new TCardCollectInfo(true);
    }

    /// <summary>
    /// 获得切换显示扉间信息
    /// </summary>
    /// <param name="charId"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TCardCollectDisplayInfo GetCardCollectDisplayInfo(ushort charId)
    {
        // Same fallback pattern as GetCardCollectInfo, keyed by charId.
        if (GData.mCardCollectDisplayInfoDic.ContainsKey(charId))
        {
            return GData.mCardCollectDisplayInfoDic[charId];
        }

        return new TCardCollectDisplayInfo(true);
    }

    /// <summary>
    /// 获得玩家的扉间信息
    /// </summary>
    /// <param name="npcId"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TCardCollectData GetCardCollectData(ushort npcId)
    {
        if (GData.mPlayerCollectData.ContainsKey(npcId))
        {
            return GData.mPlayerCollectData[npcId];
        }

        // Unlike the other lookups, the fallback here uses the parameterless constructor.
        return new TCardCollectData();
    }

    /// <summary>
    /// is character collected
    /// </summary>
    /// <param name="flagIdx"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool IsCardCollected(ushort flagIdx)
    {
        // flagIdx is 1-based over a bit array packed eight flags per byte: bit (flagIdx-1)%8 of
        // byte (flagIdx-1)/8. For example, flagIdx 10 reads bit 1 of byte 1. Together with the
        // zero check, this guard accepts only 1 to 399.
        if ((flagIdx / 8) >= 50)
            return false;
        if (flagIdx == 0)
            return false;

        return GetFlagAtIdx(GData.mPlayerCollectDisplayData[(flagIdx - 1) / 8], (flagIdx - 1) % 8);
    }

    /// <summary>
    ///  set character collected value
    /// </summary>
    /// <param name="flagIdx"></param>
    /// <param name="state"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SetCardCollected(ushort flagIdx, bool state)
    {
        if ((flagIdx / 8) >= 50)
            return;
        if (flagIdx == 0)
            return;

        // Uses the same range checks and indexing as IsCardCollected, so a flag written here is
        // read back there. The updated byte returned by SetFlagAtIdx is stored back in place.
        GData.mPlayerCollectDisplayData[(flagIdx - 1) / 8] = SetFlagAtIdx(GData.mPlayerCollectDisplayData[((int)flagIdx - 1) / 8], (int)((flagIdx - 1) % 8), state);
    }

    /// <summary>
    /// is collect stage unlocked
    /// </summary>
    /// <param name="npcId"></param>
    /// <param name="stageId"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool IsCollectStageUnlocked(ushort npcId, uint stageId)
    {
        // Both tables must hold the npcId; checking first keeps the default fallbacks of the two
        // getters out of play.
        if (!GData.mPlayerCollectData.ContainsKey(npcId))
            return false;
        if (!GData.mCardCollectInfoDic.ContainsKey(npcId))
            return false;

        TCardCollectData tData = GetCardCollectData(npcId);
        TCardCollectInfo tInfo = GetCardCollectInfo(npcId);

        // Scans the five unlock entries. A stage counts as unlocked if any entry with that stageId
        // has both its level and kizuna requirements met. With lvNeed 10 and kizunaNeed 50, a card
        // at lv 12 with kizuna 40 fails that entry.
        for (int i = 0; i < 5; i++)
        {
            if (tInfo.unlockInfo[i].stageId == stageId)
            {
                if (tData.lv >= tInfo.unlockInfo[i].lvNeed)
                {
                    if (tData.kizuna >= tInfo.unlockInfo[i].kizunaNeed)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Get FactionLevel
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="level"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TFacilityLevel GetFacilityLevelData(byte kind, byte level)
    {

        // level is 1-based. Level 0, a level past the array length, or an unknown kind all return
        // a TFacilityLevel built with true. With three levels defined, level 3 reads index 2.
        if (GData.mFacilityLevelDataDic.ContainsKey(kind))
        {
            TFacilityLevelData tLevelData = GData.mFacilityLevelDataDic[kind];

            if (tLevelData.levelData.Length >= level)
            {
                if (level > 0)
                {
                    return tLevelData.levelData[level - 1];
                }
            }
        }

        return new TFacilityLevel(true);
    }


    /// <summary>
    /// 请求玩家职位数据信息
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void AskClassInfo()
    {
        // Sends a single zero byte as message 8/1 and waits on the same pair.
        PacketData tData = new PacketData();
        tData.Push((byte)0);
        tData.SendMsg(8, 1);
        GData.mSODSocket.StartWaitServer((byte)8, (byte)1, tData);
    }

    /// <summary>
    /// 请求玩家职位排名信息
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void AskClassRank()
    {
        // Same request pattern as AskClassInfo, using message 8/2.
        PacketData tData = new PacketData();
        tData.Push((byte)0);
        tData.SendMsg(8, 2);
        GData.mSODSocket.StartWaitServer((byte)8, (byte)2, tData);
    }

    /// <summary>
    /// 是否拥有任一材料
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isMaterialExist(ushort robID)
    {
        // The material array is read in order, and a zero entry ends it. The method returns true
        // at the first material the player holds, and false at a zero or at the end. A list that
        // starts with zero gives false.
        TRobbery tData = GetRobberyData(robID);

        for (int j = 0; j < tData.material.Length; j++)
        {
            if (tData.material[j] != 0)
            {
                if (GData.mPlayerRobMatItem.ContainsKey(tData.material[j]) == true)
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// 是否拥有全部材料
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isAllMaterialExist(ushort robID)
    {
        // Returns false at the first material the player lacks. Reaching a zero entry or the array
        // end gives true, so a list starting with zero counts as fully owned.
        TRobbery tData = GetRobberyData(robID);

        for (int j = 0; j < tData.material.Length; j++)
        {
            if (tData.material[j] != 0)
            {
                if (GData.mPlayerRobMatItem.ContainsKey(tData.material[j]) == false)
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// aligment value to level
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int GetMoraleLevel(byte value)
    {
        // Maps 0 to 255 onto five bands: 0–41 is 0, 42–102 is 1, 103–173 is 2, 174–235 is 3, and
        // 236–255 is 4. For example, a value of 150 gives level 2.
        if (value < 42)
            return 0;
        else if (value < 103)
            return 1;
        else if (value < 174)
            return 2;
        else if (value < 236)
            return 3;
        else
            return 4;
    }
}
