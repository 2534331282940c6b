/*
 * Read-only checks on game state held in GData: whether a point is a city, whether story or side
 * stages are fully cleared, whether battle teams are alive and out of the infirmary, and whether a
 * guild facility is at its top level. ChkStageAllClear is the shared building block:
 * ChkCharSkillLearn and ChkForNewStageAppear both call it to test prerequisite stages. A few
 * members have side effects: ChkStageCost opens AP or message dialogs, ChkForNewStageAppear
 * appends unlock hints to GData.mStageUnlockHintList, and CheckInfirmaryState sends a server
 * request and resets a shared tick stamp.
 */
using System;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;


public partial class GFunction
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkIsCity(int pointId)
    {
        // The range is half-open, so 1000 counts as a city id but 10000 does not.
        if (pointId >= 1000 && pointId < 10000) return true;
        else
            return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkIsActCity(int pointId)
    {
        byte theMapId = GetMapID(pointId);
        // An id is an act city only if it sits exactly on its map's multiple of ten above 1000.
        // For example, map id 3 gives 1030, so 1031 fails even though ChkIsCity accepts it.
        if (pointId == 1000 + theMapId * 10) return true;
        else
            return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkStoryStageIsClear(int stageId)
    {
        // Story stages are cleared in order, so every id below the current story stage counts as
        // cleared and the current one does not.
        if (stageId < GData.mNowStoryStageID) return true;
        else
            return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkStageAllClear(int stageID)
    {
        if (ChkStageID(stageID) == false)
            return false;

        // Story stages skip the per-stage state and are judged only by their position relative to
        // the current story stage.
        if (ChkStoryStage(stageID))
            return ChkStoryStageIsClear(stageID);

        int theState = GetStageState(stageID);

        // A negative state counts as not cleared before the stage data is read.
        if (theState < 0)
            return false;

        TStageData theStageData = GetStageData(stageID);

        // A stage id that does not match the returned stage data is treated as not cleared.
        if (theStageData.stageID == stageID)
        {
            if (theStageData.clearTimes > 0)
            {
                // When clearTimes is set, the state is compared as a count. With clearTimes 3, a
                // state of 3 or more passes and 2 fails.
                if (theState >= theStageData.clearTimes)
                    return true;
                else
                    return false;
            }
            else
            {
                // With no clear count and no collect items, any positive state counts as cleared.
                if (theStageData.clearCollectItemAy.Length == 0)
                {
                    if (theState > 0)
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    for (int i = 0; i < theStageData.clearCollectItemAy.Length; ++i)
                    {
                        // Each collect item i maps to index i of the state. With 3 items, a state
                        // of 7 passes, but a state of 5 fails because index 1 reads 0.
                        if (GetBit0_7(theState, i) == 0)
                            return false;
                    }

                    return true;
                }
            }
        }
        else
            return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkGetAllClearRrward(int stageID, int newStat)
    {
        // Index 7 of the state is tested on the stored old state and on the new state. The reward
        // is reported only on a 0-to-1 change at that index, so a repeat update with the flag
        // already set returns false.
        if (GData.mStageStatDic.ContainsKey(stageID))
        {
            byte theOldState = (byte)GData.mStageStatDic[stageID];

            if (GFunction.GetBit0_7(theOldState, 7) == 0 && GFunction.GetBit0_7(newStat, 7) == 1)
            {
                return true;
            }
            else
                return false;
        }
        else
        {
            // A stage missing from the dictionary is only considered when it is the current story
            // stage, whose state lives in mNowStoryStageStat instead.
            if (stageID == GData.mNowStoryStageID)
            {
                if (GFunction.GetBit0_7((byte)GData.mNowStoryStageStat, 7) == 0 && GFunction.GetBit0_7(newStat, 7) == 1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkSEVoice(int seID)
    {
        return seID > 1000000;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkBattleTeamLife(byte teamIdx/* 0~2*/, bool isCheckSup)
    {
        // Six slots are checked, or ten when support members are included. The friend's slot is
        // skipped and -1 marks an empty slot.
        int myCheckChar = isCheckSup ? 10 : 6;


        for (int i = 0; i < myCheckChar; ++i)
        {
            if (i != GData.BattleTeam[teamIdx].friendIdx)
            {
                int theCharIdx = GData.BattleTeam[teamIdx].charIdx[i];

                if (theCharIdx > -1)
                {
                    TCharacterData theCharData = FindCharacterByIndex(theCharIdx);

                    // Any member of the team at zero life fails the whole team.
                    if (theCharData.life == 0)
                        return false;
                }
            }
        }

        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkExploreBattleTeamLife()
    {
        // Unlike ChkBattleTeamLife, every slot of the explore team is checked, with no friend slot
        // and no fixed count.
        int myCheckChar = GData.mExploreBattleTeam.charIdx.Length;

        for (int i = 0; i < myCheckChar; ++i)
        {
            int theCharIdx = GData.mExploreBattleTeam.charIdx[i];

            if (theCharIdx > -1)
            {
                TCharacterData theCharData = FindCharacterByIndex(theCharIdx);

                if (theCharData.life == 0)
                    return false;
            }
        }

        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkBattleTeamInfirmary(byte teamIdx/* 0~2*/, bool isCheckSup)
    {
        // This uses the same slot rules as ChkBattleTeamLife, but a member fails when
        // ChkIsInInfirmary reports it.
        int myCheckChar = isCheckSup ? 10 : 6;


        for (int i = 0; i < myCheckChar; ++i)
        {
            if (i != GData.BattleTeam[teamIdx].friendIdx)
            {
                int theCharIdx = GData.BattleTeam[teamIdx].charIdx[i];

                if (theCharIdx > -1)
                {
                    if (ChkIsInInfirmary(theCharIdx))
                        return false;
                }
            }
        }

        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkIsStartSearch()
    {
        // A search time of zero or below means no search is running.
        if ( GData.mExploreTeamSearchTime <= 0.0 )
        {
            return false;
        }

        return true;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkIsOpenPointId(ushort pointId)
    {
        // A point that is missing from mMapPointState and a point whose state casts to 0 are both
        // treated as not open.
        if ( !GData.mMapPointState.ContainsKey( pointId ) )
        {
            return false;
        }

        
        if ( (byte)GData.mMapPointState[ pointId ] == 0 )
        {
            return false;
        }


        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ChkStageCost(int stageId, ref bool isAPEnough, System.Action callbackEvt = null, System.Action cancelBack = null)
    {
        // A stage absent from mStageDic needs no AP, so isAPEnough ends up true.
        if (GData.mStageDic.ContainsKey(stageId))
        {
            if (GData.mRoleData.nowAct >= GData.mStageDic[stageId].energyCost)
            {
                isAPEnough = true;
                return;
            }
            else
            {
                // Current AP is short here. If the maximum could cover the cost, the player is
                // offered AP refill, or a novice message during the tutorial. Otherwise the cost
                // exceeds max AP and only message 50075 is shown.
                if (GData.mRoleData.maxAct >= GData.mStageDic[stageId].energyCost)
                {
                    isAPEnough = false;

                    // The bottom bar screen lock is released before a dialog opens. The dialog
                    // callbacks release it again when closed.
                    if (UISingleton<UI_MainBottom>.ExistAndVisible)
                    {
                        MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
                    }

                    if (GData.mIsNovice)
                    {
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg( UI_NoviceTeaching.GetNoviceNoApExceptionStr(), (int[] i) => { MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false); }, new int[0]);
                    }
                    else
                    {
                        MonoSingleton<UI_ApAdd>.Inst.openApAdd(callbackEvt, cancelBack);
                    }
                }
                else
                {
                    isAPEnough = false;

                    if (UISingleton<UI_MainBottom>.ExistAndVisible)
                    {
                        MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
                    }

                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50075, (int[] i) => { MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false); }, new int[0]);
                }
            }
        }
        else
        {
            isAPEnough = true;
        }
    }

    //是否等待Server回應中...
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsWaitServer()
    {
        // The implicit bool test decides which sockets exist. If both exist, waiting on either one
        // counts.
        if (GData.mSODSocket)
        {
            if (GData.mMFCSocket)
            {
                return GData.mSODSocket.IsWaitServer || GData.mMFCSocket.IsWaitServer;
            }

            return GData.mSODSocket.IsWaitServer;
        }

        if (GData.mMFCSocket)
        {
            return GData.mMFCSocket.IsWaitServer;
        }

        return false;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkIsInInfirmary(int charIdx)
    {
        if (GData.mInfirmaryDataList.ContainsKey(charIdx))
            return true;
            
        return false;
    }

    /// <summary>
    /// The return codes are: -1 for a missing npc or stage data, 0 when learnable, 1 for a closed
    /// city, 2 for an uncleared prerequisite stage, 3 for an uncollected card, 4 for bond or level
    /// too low, and 5 when the stage itself is not fully cleared. The checks run in that order, so
    /// the first failure wins.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int ChkCharSkillLearn(int stageId, ushort npcId)
    {
        if (npcId == 0)
            return -1;

        // Stage id 0 short-circuits to learnable before any stage data is read.
        if (stageId == 0)
            return 0;

        TStageData theStageData = GetStageData(stageId);

        if (theStageData.stageID == 0)
            return -1;

        if (ChkIsOpenPointId(GetCityIdForStageId(stageId)) == false)
            return 1;

        for (int i = 0; i < theStageData.openCondAy.Length; ++i)
        {
            // Only open conditions of type 1 are checked, and only the first parameter is read as
            // the prerequisite stage id.
            if (theStageData.openCondAy[i].openCond == 1)
            {
                if (ChkStageAllClear(theStageData.openCondAy[i].openPraAy[0]))
                    continue;
                else
                    return 2;
            }
            else
                continue;
        }

        TCardCollectData theData = GetCardCollectData(npcId);
        TCardCollectInfo theInfo = GetCardCollectInfo(npcId);

        if (theInfo.npcId == 0)
            return -1;

        for (int i = 0; i < theInfo.unlockInfo.Length; ++i)
        {
            // Only unlock entries for this stage apply. If no entry matches, the card checks are
            // skipped entirely.
            if (theInfo.unlockInfo[i].stageId != stageId)
                continue;

            if (theData.npcId == 0)
                return 3;
            // Failing either the bond check or the level check returns the same code, 4.
            if (theData.kizuna < theInfo.unlockInfo[i].kizunaNeed)
                return 4;
            if (theData.lv < theInfo.unlockInfo[i].lvNeed)
                return 4;
        }

        if (ChkStageAllClear(stageId) == false)
            return 5;

        return 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ChkForNewStageAppear(TCardCollectData before, TCardCollectData after)
    {
        if (GData.mCardCollectInfoDic.ContainsKey(after.npcId) == false)
            return;

        TCardCollectInfo theInfo = GetCardCollectInfo(after.npcId);

        // Five unlock entries are read by fixed count, so unlockInfo needs at least five. An entry
        // is hinted only if the before data did not meet both needs and the after data meets both,
        // so a hint appears once on the crossing update.
        for (int i = 0; i < 5; ++i)
        {
            if (before.kizuna >= theInfo.unlockInfo[i].kizunaNeed && before.lv >= theInfo.unlockInfo[i].lvNeed)
                continue;

            if (after.kizuna < theInfo.unlockInfo[i].kizunaNeed)
                continue;

            if (after.lv < theInfo.unlockInfo[i].lvNeed)
                continue;

            TStageData theData = GetStageData(System.Convert.ToInt32(theInfo.unlockInfo[i].stageId));

            // A failed check here returns from the method rather than continuing, so any later
            // unlock entries are not examined in that call.
            if (theData.stageID == 0)
                return;

            if (GFunction.ChkIsOpenPointId(GetCityIdForStageId(System.Convert.ToInt32(theInfo.unlockInfo[i].stageId))) == false)
                return;

            int[] openPraAy = null;

            for (int j = 0; j < theData.openCondAy.Length; ++j)
            {
                openPraAy = theData.openCondAy[j].openPraAy;

                for (int k = 0; k < openPraAy.Length; ++k)
                {
                    int unlockByStageId = openPraAy[k];

                    // Unlike ChkCharSkillLearn, every parameter of every open condition is checked
                    // as a stage id, and values of 0 or below are ignored.
                    if (unlockByStageId > 0 && GFunction.ChkStageAllClear(unlockByStageId) == false)
                        return;
                }
            }

            StoryHintContent add = new StoryHintContent(true);

            add.charId = theInfo.charId;

            // Common string 60063 is the format. The stage name fills {0} and the city name fills
            // {1}.
            add.content = string.Format(GetCommStr(60063), GetStageName(System.Convert.ToInt32(theInfo.unlockInfo[i].stageId)), GetCityNameStr(GetCityIdForStageId(System.Convert.ToInt32(theInfo.unlockInfo[i].stageId))));

            GData.mStageUnlockHintList.Add(add);
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CheckInfirmaryState()
    {
        // A stamp of -1 or below sends a state request right away, but only when someone is in the
        // infirmary.
        if (UI_Infirmary.mStaticChkInfirmaryTicks <= -1)
        {
            if (GData.mInfirmaryDataList.Count > 0)
            {
                // The stamp is set to -1 before each send, so further calls keep requesting until
                // something else stores a new tick value.
                UI_Infirmary.mStaticChkInfirmaryTicks = -1;

                PacketData theSend = new PacketData();

                theSend.SendMsg((byte)eProtCode.enUserCmd_Req, (byte)cGamePlayCode.Stub_ChkInfirmaryState, false);
            }
        }
        else
        {
            // DateTime ticks are 100 ns, so a difference of 30,000,000 ticks is 3 seconds. That is
            // compared against mChkInfirmaryTime.
            long timeDel = System.DateTime.Now.Ticks - UI_Infirmary.mStaticChkInfirmaryTicks;

            System.TimeSpan ts = new System.TimeSpan(timeDel);

            if
            (
                ts.TotalSeconds > GData.mChkInfirmaryTime
            )
            {
                UI_Infirmary.mStaticChkInfirmaryTicks = -1;

                PacketData theSend = new PacketData();

                theSend.SendMsg((byte)eProtCode.enUserCmd_Req, (byte)cGamePlayCode.Stub_ChkInfirmaryState, false);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CheckParticleEffID(string effID)
    {
        // Both the empty string and "0" mean no effect.
        return effID != string.Empty && effID != "0";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CheckParticleEffID(int effID)
    {
        return effID != 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkIsInGuild()
    {
        return GData.mRoleData.guildId != 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ChkIsFacilityLvMax(byte idx, TGuildData gData)
    {
        int theFacilityLv = 0;
        bool rtn = false;

        byte theId = idx;

        // Each known facility reads its own level from the guild data. An unknown idx keeps level
        // 0 and is still looked up under its own value.
        switch(idx)
        {
            case (byte)GuildFacilityId.WeaponFactory:
                theFacilityLv = gData.guildAtkBaseLv;

                theId = (byte)GuildFacilityId.WeaponFactory;

                break;
            case (byte)GuildFacilityId.AmorFactory:
                theFacilityLv = gData.guildDefBaseLv;

                theId = (byte)GuildFacilityId.AmorFactory;

                break;
            case (byte)GuildFacilityId.MedicTruck:
                theFacilityLv = gData.guildEnergyBaseLv;

                theId = (byte)GuildFacilityId.MedicTruck;

                break;
            case (byte)GuildFacilityId.GuildBase:
                theFacilityLv = gData.guildBaseLv;

                theId = (byte)GuildFacilityId.GuildBase;

                break;
            default:
                theFacilityLv = 0;
                break;
        }

        TGuildFacilityData theData = GData.mGuildFacilityDataDic[theId];

        // A facility is at max when its level equals the number of entries in facilityParm1. For
        // example, a level of 5 with 5 entries returns true.
        rtn = theFacilityLv == theData.facilityParm1.Length ? true : false;

        return rtn;
    }
}
