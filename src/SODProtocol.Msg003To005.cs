/*
 * Reads server packets and applies them to client state: role and currency counters, lucky-bag
 * prize lists, battle team layouts, battle item slots and bag capacities. Each handler pulls
 * values from a PacketData in sequence through Get<T>, so the order of the reads is the packet
 * layout and must match the sender exactly. Results go into the shared static GData model, or
 * through GUIUpdate and GFunction. Some handlers then refresh a UI singleton, but only when it
 * currently exists.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public partial class SODProtocol : MonoBehaviour
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void NetMsg_003_000(PacketData aMsg)
    {
        // The leading ushort selects which single field the rest of the packet carries. An id with
        // no case falls to default and leaves its payload unread.
        ushort fieldId = aMsg.Get<ushort>();
        switch (fieldId)
        {
            case 1:
                GUIUpdate.UpdateNowAct(aMsg.Get<ushort>());
                break;
            case 2:
                GUIUpdate.UpdateMaxAct(aMsg.Get<ushort>());
                break;
            case 3:
                GUIUpdate.UpdateRoleExp(aMsg.Get<uint>());
                break;
            case 4:
                // The level check uses the value held before this packet is applied. Only a role
                // whose stored level is 1 to 3 can fire the level 4 event. For example, stored 3
                // and new 5 sends the event, while stored 4 and new 5, or stored 0 and new 5, does
                // not.
                if (GData.mRoleData.roleLV >= 4 || GData.mRoleData.roleLV <= 0)
                {
                    GUIUpdate.UpdateRoleLV(aMsg.Get<ushort>());
                }
                else
                {
                    ushort newRoleLV = aMsg.Get<ushort>();
                    GUIUpdate.UpdateRoleLV(newRoleLV);
                    if (newRoleLV >= 4)
                        AppsFlyerUtil.SentCharacterReachLv4Event();
                }
                // Runs after the level update for every level packet, whichever branch was taken.
                GMissionMgr.LvUpGetMission();
                break;
            case 5:
                GUIUpdate.UpdateCoin(aMsg.Get<uint>(), false);
                break;
            case 6:
                GUIUpdate.UpdateGem(aMsg.Get<uint>(), false);
                break;
            case 8:
                GUIUpdate.UpdateFriendPoint(aMsg.Get<uint>());
                break;
            case 9:
                // C# evaluates arguments left to right, so the byte is read before the uint, in
                // wire order. The same holds for the other multi-value cases here.
                GUIUpdate.UpdateHeraldic(aMsg.Get<byte>(), aMsg.Get<uint>());
                break;
            case 10:
                GUIUpdate.UpdateApWater(aMsg.Get<byte>(), aMsg.Get<uint>());
                break;
            case 11:
                GUIUpdate.UpdatePvpClassAP(aMsg.Get<ushort>());
                break;
            case 12:
                GUIUpdate.UpdatePvpClassAPMax(aMsg.Get<ushort>());
                break;
            case 13:
                GUIUpdate.UpdateSearchPoint(aMsg.Get<uint>());
                break;
            case 14:
                GUIUpdate.UpdatePvpRobAP(aMsg.Get<ushort>());
                break;
            case 15:
                GUIUpdate.UpdatePvpRobAPMax(aMsg.Get<ushort>());
                break;
            case 18:
                GUIUpdate.UpdateRebornWater(aMsg.Get<byte>(), aMsg.Get<uint>());
                break;
            case 19:
                GUIUpdate.UpdateDefenceAP(aMsg.Get<ushort>());
                break;
            case 21:
                GData.mMoraleCount = aMsg.Get<ushort>();
                break;
            case 22:
                GData.mMoraleCountPurchased = aMsg.Get<ushort>();
                break;
            case 44:
                GUIUpdate.UpdateUnreadFriendInvite(aMsg.Get<byte>());
                break;
            case 47:
                GData.mRoleData.mTotalPrepaid = aMsg.Get<uint>();
                break;
            case 62:
                GUIUpdate.UpdateRecTime(aMsg.Get<ushort>());
                break;
            case 64:
                GUIUpdate.UpdatePvpRobResTime(aMsg.Get<ushort>());
                break;
            case 68:
                GUIUpdate.UpdateGachaTicket(aMsg.Get<ushort>(), aMsg.Get<ushort>());
                break;
            case 69:
                GUIUpdate.UpdateNormalRecruitTicket(aMsg.Get<ushort>());
                break;
            case 70:
                GUIUpdate.UpdateRareRecruitTicket(aMsg.Get<ushort>());
                break;
            case 71:
                // Reads three ushorts followed by one byte, in that order.
                GUIUpdate.UpdateGachaSave(aMsg.Get<ushort>(), aMsg.Get<ushort>(), aMsg.Get<ushort>(), aMsg.Get<byte>());
                break;
            case 84:
                {
                    // Guild membership must be captured before guildId is overwritten, because the
                    // comparison below detects the change from in a guild to not in one.
                    bool wasInGuild = GFunction.ChkIsInGuild();
                    GData.mRoleData.guildId = aMsg.Get<uint>();
                    if (wasInGuild && !GFunction.ChkIsInGuild() && MonoSingleton<UI_Guild>.IsExist)
                    {
                        bool isLeader = GFunction.GetGuildMemberData(GData.mPlayerLoginInfo.playerID).guildRank == 1;
                        // Rank 1 picks the first message code and any other rank picks the second.
                        // The box is shown only when the guild UI exists.
                        int code = isLeader ? 50130 : 50210;
                        // The callback delegate is built once, on first use, and reused by later
                        // packets.
                        if (sShowHomepageMsg == null)
                            sShowHomepageMsg = new UI_MsgBox.MsgBoxEvt(p => ShowHomepage());
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(code, sShowHomepageMsg, new int[0]);
                    }
                }
                break;
            // Both ids share one layout, a ushort followed by a byte, and the same handler. Ids 90
            // and 91 below work the same way.
            case 88:
            case 89:
                GFunction.UpdateProductBought(aMsg.Get<ushort>(), aMsg.Get<byte>());
                break;
            case 90:
            case 91:
                GFunction.UpdateExchangedNum(aMsg.Get<ushort>(), aMsg.Get<byte>());
                break;
            case 100:
                GData.mRoleAccuData.exceedTimes = aMsg.Get<ushort>();
                break;
            case 101:
                GData.mRoleAccuData.rankUpTime = aMsg.Get<uint>();
                break;
            case 102:
                GData.mRoleAccuData.createOrgTimes = aMsg.Get<ushort>();
                break;
            case 103:
                GData.mRoleAccuData.joinOrgTimes = aMsg.Get<ushort>();
                break;
            case 105:
                GData.mRoleAccuData.totalFriendPt = aMsg.Get<uint>();
                break;
            case 106:
                GData.mRoleAccuData.totalStageClear = aMsg.Get<uint>();
                break;
            case 107:
                GData.mMoneyEvtAccuData.refillDays = aMsg.Get<ushort>();
                break;
            case 108:
                GData.mMoneyEvtAccuData.dayUseGamePt = aMsg.Get<uint>();
                break;
            case 109:
                GData.mMoneyEvtAccuData.totalRefill = aMsg.Get<uint>();
                break;
            case 110:
                GData.mMoneyEvtAccuData.totalUseGamePt = aMsg.Get<uint>();
                break;
            case 111:
                GData.mRoleAccuData.RobWarTimes = aMsg.Get<ushort>();
                break;
            case 112:
                GData.mRoleAccuData.RankWarTimes = aMsg.Get<ushort>();
                break;
            case 113:
                GData.mRoleAccuData.RankWarNoDieTimes = aMsg.Get<ushort>();
                break;
            case 114:
                GData.mRoleAccuData.DefWarTimes = aMsg.Get<ushort>();
                break;
            case 115:
                GData.mRoleAccuData.FrontierTimes = aMsg.Get<ushort>();
                break;
            case 116:
                GData.mRoleAccuData.BossWarTimes = aMsg.Get<ushort>();
                break;
            default: break;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void NetMsg_003_001(PacketData aMsg)
    {
        // Both values are read before the switch, so every packet consumes three bytes even when
        // the field id is not handled.
        byte fieldId = aMsg.Get<byte>();
        ushort value = aMsg.Get<ushort>();

        switch (fieldId)
        {
            case 1:
                GData.mRoleData.nowAct = value;
                // Setting the current value also restarts the related countdown with this fixed
                // value. Field 3 does the same with its own value.
                GUIUpdate.UpdateRecTime(360);
                break;
            case 3:
                GData.mPvpData.robAP = value;
                GUIUpdate.UpdatePvpRobResTime(3600);
                break;
            default: break;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void NetMsg_003_005(PacketData aMsg)
    {
        TLuckyBagOpenData vLuckyBagOpenData;
        byte i;
        byte count;
        byte kind = 0;

        // Kind 1 carries a bag id before the count, and kind 2 carries only the count. Any other
        // kind reads nothing further and adds nothing to the cache.
        vLuckyBagOpenData = new TLuckyBagOpenData(true);
        vLuckyBagOpenData.kind = aMsg.Get<byte>();
        kind = vLuckyBagOpenData.kind;
        switch (kind)
        {
            case 1:
                vLuckyBagOpenData.luckyBagId = aMsg.Get<ushort>();
                count = aMsg.Get<byte>();
                // The count comes from the packet and indexes straight into luckyBagPrizeAy, so it
                // must not exceed the length the array was given by the constructor. The existing
                // element is passed in to Get<TCommItemData>.
                for (i = 0; i < count; i++)
                    vLuckyBagOpenData.luckyBagPrizeAy[i] = aMsg.Get<TCommItemData>(vLuckyBagOpenData.luckyBagPrizeAy[i]);
                // Each kind 1 or kind 2 packet appends exactly one entry to LuckyBagPrizeCache.
                GData.LuckyBagPrizeCache.Add(vLuckyBagOpenData);
                break;
            case 2:
                count = aMsg.Get<byte>();
                for (i = 0; i < count; i++)
                    vLuckyBagOpenData.luckyBagPrizeAy[i] = aMsg.Get<TCommItemData>(vLuckyBagOpenData.luckyBagPrizeAy[i]);
                GData.LuckyBagPrizeCache.Add(vLuckyBagOpenData);
                break;
            default:
                break;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void NetMsg_004_000(PacketData aMsg)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void NetMsg_005_001(PacketData aMsg)
    {
        byte teamCnt = aMsg.Get<byte>();
        // Team and slot numbers are 1-based on the wire and are stored 0-based in
        // GData.BattleTeam.
        for (int t = 1; t <= teamCnt; t++)
        {
            byte teamIdx = aMsg.Get<byte>();
            byte friendIdx = aMsg.Get<byte>();
            // A friendIdx of 0 wraps to 255 here. No slot then matches it, so all ten slots are
            // read from the packet.
            GData.BattleTeam[teamIdx - 1].friendIdx = (byte)(friendIdx - 1);
            byte leaderIdx = aMsg.Get<byte>();
            GData.BattleTeam[teamIdx - 1].leaderIdx = (byte)(leaderIdx - 1);
            for (int i = 1; i <= 10; i++)
            {
                // The friend slot carries no per-slot data in the packet and is stored as 0. Every
                // other slot consumes four bytes. For example, with friendIdx 3, charIdx[2]
                // becomes 0 and nine slots are read.
                if (i == friendIdx)
                {
                    GData.BattleTeam[teamIdx - 1].charIdx[i - 1] = 0;
                    continue;
                }
                byte charSramIdx = aMsg.Get<byte>();
                byte charOffset = aMsg.Get<byte>();
                ushort charId = aMsg.Get<ushort>();
                // A character id of 0 marks an empty slot, stored as -1. Otherwise the slot stores
                // the card index found from the storage index and offset.
                if (charId == 0)
                    GData.BattleTeam[teamIdx - 1].charIdx[i - 1] = -1;
                else
                    GData.BattleTeam[teamIdx - 1].charIdx[i - 1] = GFunction.GetCardIndex(charSramIdx, charOffset);
            }
        }

        if (UISingleton<UI_TeamChange>.ExistAndVisible)
        {
            // The UI is told whether any team was received. A packet with zero teams changes no
            // team data.
            MonoSingleton<UI_TeamChange>.Inst.ReceiveTeamChange(teamCnt > 0);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void NetMsg_005_002(PacketData aMsg)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void NetMsg_005_003(PacketData aMsg)
    {
        byte itemCnt = aMsg.Get<byte>();
        byte i = 0;
        for (i = 0; i < itemCnt; i++)
        {
            // Each entry begins with a 1-based slot number, which becomes a 0-based index into
            // PlayerBattleItemBag. Slots not listed keep their previous data.
            int j = aMsg.Get<byte>() - 1;
            TBattleItemData vBattleItemData = new TBattleItemData(true);
            byte bagIdx = aMsg.Get<byte>();
            byte BIoffset = aMsg.Get<byte>();
            // This ushort is read and discarded so that the following count byte is taken from the
            // right position.
            aMsg.Get<ushort>();
            vBattleItemData.bagIndex = GFunction.GetCardIndex(bagIdx, BIoffset);
            vBattleItemData.itemCount = aMsg.Get<byte>();
            GData.PlayerBattleItemBag[j] = vBattleItemData;
        }

        if (MonoSingleton<UI_ExploreSetting>.IsExist)
        {
            // The settings UI is reset only if it exists, and is told whether any item entries
            // arrived.
            MonoSingleton<UI_ExploreSetting>.Inst.ResetItemData(itemCnt != 0);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void NetMsg_005_004(PacketData aMsg)
    {
        // The page count comes before the bag type.
        byte pageCount = aMsg.Get<byte>();
        byte type = aMsg.Get<byte>();
        switch (type)
        {
            case 1:
                // Each page holds five entries, so 8 pages gives a maximum of 40. A byte page
                // count keeps the result at most 1275. A type with no case leaves every maximum
                // unchanged.
                GData.PlayerCharacterBagCountMax = 5 * pageCount;
                break;
            case 2:
                GData.PlayerWeaponBagCountMax = 5 * pageCount;
                break;
            case 3:
                GData.PlayerEquipmentBagCountMax = 5 * pageCount;
                break;
            case 4:
                GData.PlayerItemBagCountMax = 5 * pageCount;
                break;
            default:
                break;
        }
    }
}
