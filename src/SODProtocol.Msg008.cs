/*
 * Handles the server's replies for ranked PvP, the exploration team and search, exploration
 * battles and robbery. Each handler reads fields from the PacketData in a fixed wire order, and
 * most start with a result byte where 0 means success. Results are stored in shared static state
 * such as GData and GStageMgr, or passed on to UI singletons. Battle replies use a set sequence:
 * BattleSysStart, then a getXStart call that parses the rest of the packet, then the LoadBattle
 * coroutine.
 */
using System;
using UnityEngine;

public partial class SODProtocol : MonoBehaviour
{
    /// <summary>
    /// On success the rest of the packet goes to UI_PvpClass, which keeps reading from it; any
    /// nonzero result is dropped without feedback.
    /// </summary>
    private void NetMsg_008_004(PacketData aMsg)
    {
        byte result = aMsg.Get<byte>(false);
        if (result == 0)
        {
            MonoSingleton<UI_PvpClass>.Inst.getChallengeInfo(aMsg);
        }
    }

    private void NetMsg_008_005(PacketData aMsg)
    {
        byte result = aMsg.Get<byte>(false);
        if (result == 0)
        {
            // The order matters: the battle system is set up before getPvpStart reads the rest of
            // the packet, and loading starts only after that. The DoRankWar mission counter rises
            // by 1 only on this path.
            MonoSingleton<UI_MainBottom>.Inst.closeMain();
            BattleSys.BattleSysStart();
            BattleSys.getPvpStart(aMsg);
            CoroutineManager.StartCoroutineEx(BattleSys.LoadBattle(false), false);
            GMissionMgr.UpdateMissionCond(EMissionCond.DoRankWar, 0, 1);
        }
        else if (result == 1)
        {
            // Only result 1 shows a message; any other nonzero value does nothing.
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(80035, null, new int[0]);
        }
    }

    private void NetMsg_008_006(PacketData aMsg)
    {
        // Battle memory is cleared before the result is checked, so it is cleared on every
        // outcome, including failures.
        BattleMemory.deleteBattle();
        byte result = aMsg.Get<byte>(false);
        if (result == 0)
        {
            int rank = aMsg.Get<int>(false);
            int points = aMsg.Get<int>(false);
            int level = aMsg.Get<byte>(false);
            // This int is read and discarded to keep the read position aligned for the ushort and
            // string that follow.
            aMsg.Get<int>(false);
            ushort extra = aMsg.Get<ushort>(false);
            string text = aMsg.Get<string>(false);
            // This call sets the static mIsWin, mTurn and mLife read below, so it must run before
            // those checks.
            UI_PvpFinish.setPvpClassFinish(rank, points, level, text, extra);
            if (!UI_PvpFinish.mIsWin)
            {
                return;
            }
            GMissionMgr.UpdateMissionCond(EMissionCond.RankWarWin, 0, 1);
            GMissionMgr.UpdateMissionCond(EMissionCond.RankWarTurnWin, (uint)UI_PvpFinish.mTurn, 1);
            GMissionMgr.UpdateMissionCond(EMissionCond.RankWarRank, 0, (uint)rank);
            // The no-death mission needs mLife of at least 5. With mLife 4 the handler returns
            // after the rank updates; with 5 it also records RankWarNoDie.
            if (UI_PvpFinish.mLife < 5)
            {
                return;
            }
            GMissionMgr.UpdateMissionCond(EMissionCond.RankWarNoDie, 0, 1);
        }
        else if (result == 1)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(80035, new UI_MsgBox.MsgBoxEvt(UI_PvpFinish.returnClassPage), new int[0]);
        }
        else
        {
            // Any result other than 0 or 1 shows message 315, whose button restarts the game, and
            // logs the raw result as a warning.
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(315, new UI_MsgBox.MsgBoxEvt(Main.mInst.DoRestart), new int[0]);
            DLog.LogWarn(null, "pvpWarResult 无效结果" + result, new object[0]);
        }
    }

    private void NetMsg_008_007(PacketData aMsg)
    {
        byte result = aMsg.Get<byte>(false);
        if (result != 0)
        {
            return;
        }
        // A successful reply commits the choices held in UI_BattleSetting's statics into
        // GData.mPvpData, each narrowed to a byte.
        GData.mPvpData.atkTeamIdx = (byte)UI_BattleSetting.mstaticChallengeNumber;
        GData.mPvpData.defTeamIdx = (byte)UI_BattleSetting.mstaticDefendNumber;
        GData.mPvpData.defAiMode = (byte)UI_BattleSetting.mstaticTacticsNumber;
    }

    private void NetMsg_008_010(PacketData aMsg)
    {
        byte result = aMsg.Get<byte>(false);
        if (result != 0)
        {
            return;
        }
        byte leader = aMsg.Get<byte>(false);
        // The leader comes 1-based and is stored 0-based; for example, 3 becomes index 2.
        GData.mExploreBattleTeam.leaderIdx = (byte)(leader - 1);
        // Exactly six slots are always read, each as group byte, number byte and id ushort, so
        // that empty slots still keep the read position aligned.
        for (int slot = 1; slot <= 6; slot++)
        {
            byte cardGroup = aMsg.Get<byte>(false);
            byte cardNo = aMsg.Get<byte>(false);
            ushort cardId = aMsg.Get<ushort>(false);
            // Card id 0 marks an empty slot, stored as -1. Otherwise the index comes from group
            // and number only, and the id is not used further.
            if (cardId == 0)
            {
                GData.mExploreBattleTeam.charIdx[slot - 1] = -1;
            }
            else
            {
                GData.mExploreBattleTeam.charIdx[slot - 1] = GFunction.GetCardIndex(cardGroup, cardNo);
            }
        }
    }

    private void NetMsg_008_011(PacketData aMsg)
    {
        // The mode byte comes before the result. Mode 0 is start and mode 1 is cancel; any other
        // mode reads both bytes and does nothing.
        byte mode = aMsg.Get<byte>(false);
        byte result = aMsg.Get<byte>(false);
        if (mode == 0)
        {
            if (result != 0)
            {
                return;
            }
            GData.mExploreTeamSearchTime = 43200.0;
            DateTime now = DateTime.Now;
            GData.mSearchStartTicks = now.Ticks;
            // This flag is checked in NetMsg_008_015 before the reward message is shown.
            GData.mIsShowHint = true;
            // The delegate is created once, kept in a static field and reused on later replies.
            if (sResuzeEPSearchStart == null)
            {
                sResuzeEPSearchStart = new UI_MsgBox.MsgBoxEvt(ResuzeEP);
            }
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50045, sResuzeEPSearchStart, new int[0]);
        }
        else if (mode == 1)
        {
            if (result != 0)
            {
                return;
            }
            // Cancelling sets all three search timing fields to -1.
            GData.mExploreTeamSearchTime = -1.0;
            GData.mSearchStartTicks = -1L;
            GData.mNowSearchTime = -1.0;
            if (sResuzeEPSearchCancel == null)
            {
                sResuzeEPSearchCancel = new UI_MsgBox.MsgBoxEvt(ResuzeEP);
            }
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50046, sResuzeEPSearchCancel, new int[0]);
        }
    }

    private void NetMsg_008_012(PacketData aMsg)
    {
        byte result = aMsg.Get<byte>(false);
        switch (result)
        {
            case 0:
                // The map is hidden before the usual start, parse and load sequence.
                GStageAdvMgr.mInst.ShowMap(false, true);
                BattleSys.BattleSysStart();
                BattleSys.getSearchStart(aMsg);
                CoroutineManager.StartCoroutineEx(BattleSys.LoadBattle(false), false);
                break;

            case 1:
                // Results 1 and 2 set outcome codes 3 and 4 and advance stage processing; any
                // other value does nothing.
                GStageMgr.mBattleWinLose = 3;
                GStageMgr.DoProc();
                break;

            case 2:
                GStageMgr.mBattleWinLose = 4;
                GStageMgr.DoProc();
                break;
        }
    }

    private void NetMsg_008_013(PacketData aMsg)
    {
        byte result = aMsg.Get<byte>(false);
        if (result != 0)
        {
            GStageMgr.mBattleWinLose = 4;
        }
        else
        {
            uint targetId = aMsg.Get<uint>(false);
            // An id below 10000 names an NPC team, so 25 looks up team 25's name. A larger id,
            // such as 12000, means a name string follows in the packet.
            if (targetId < 10000u)
            {
                GStageMgr.mNowPKName = GFunction.GetNpcTeamStr((byte)targetId);
            }
            else
            {
                GStageMgr.mNowPKName = aMsg.Get<string>(false);
            }
            // The points field is read after the optional name string, so it depends on that
            // branch having read correctly.
            GStageMgr.mNowGetPoint = aMsg.Get<ushort>(false);
        }
        // This runs for both failure and success, so the battle UI is always torn down before the
        // stage advances.
        MonoSingleton<UI_Battle>.DestroyInst();
        GStageMgr.DoProc();
    }

    private void NetMsg_008_014(PacketData aMsg)
    {
        byte page = aMsg.Get<byte>(false);
        byte count = aMsg.Get<byte>(false);
        // count is a byte, so this branch is taken only when it is 0.
        if (count <= 0)
        {
            if (sOnEmptyReportNoticeClose == null)
            {
                sOnEmptyReportNoticeClose = new UI_MsgBox.MsgBoxEvt(OnEmptyReportNoticeClose);
            }
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50043), sOnEmptyReportNoticeClose, new int[0]);
            return;
        }
        // The page and count are passed along with the packet so the report UI can read that many
        // entries.
        MonoSingleton<UI_PvpReport>.Inst.GetServerExploreReportList(page, count, aMsg);
    }

    private void NetMsg_008_015(PacketData aMsg)
    {
        int searchTime = aMsg.Get<int>(false);
        int reward = aMsg.Get<int>(false);
        GData.mExploreTeamSearchTime = searchTime;
        // A positive time means the search is still running. The time is stored, the start is
        // reset to now, and the reward field is ignored.
        if (searchTime > 0)
        {
            DateTime now = DateTime.Now;
            GData.mSearchStartTicks = now.Ticks;
            return;
        }
        // Once the search has stopped, the reward message appears only if the reward is positive
        // and a search was started in this session.
        if (reward > 0 && GData.mIsShowHint)
        {
            if (sReceiveSpecialApproach == null)
            {
                sReceiveSpecialApproach = new UI_MsgBox.MsgBoxEvt(ReceiveSpecialApproach);
            }
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50034), reward), sReceiveSpecialApproach, new int[0]);
        }
    }

    private void NetMsg_008_020(PacketData aMsg)
    {
        byte result = aMsg.Get<byte>(false);
        switch (result)
        {
            case 0:
                // Case 0 parses the rest of the packet and case 5 passes one ushort. Case 4 asks
                // the server for the robbery items, and any other result is ignored.
                MonoSingleton<UI_Fight>.Inst.getRobPlayer(aMsg);
                break;

            case 1:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(90012), null, new int[0]);
                break;

            case 4:
                UI_Fight.sendToGetRobItem();
                break;

            case 5:
                MonoSingleton<UI_Fight>.Inst.getRobPlayer(aMsg.Get<ushort>(false));
                break;
        }
    }

    private void NetMsg_008_021(PacketData aMsg)
    {
        byte result = aMsg.Get<byte>(false);
        if (result == 0)
        {
            MonoSingleton<UI_MainBottom>.Inst.closeMain();
            BattleSys.BattleSysStart();
            BattleSys.getRobberyStart(aMsg);
            CoroutineManager.StartCoroutineEx(BattleSys.LoadBattle(false), false);
            // This follows the same start sequence as ranked PvP but counts DoRobberWar.
            GMissionMgr.UpdateMissionCond(EMissionCond.DoRobberWar, 0, 1);
        }
        else if (result == 1)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(90012), null, new int[0]);
        }
    }

    private void NetMsg_008_022(PacketData aMsg)
    {
        byte result = aMsg.Get<byte>(false);
        switch (result)
        {
            case 0:
                // Result 0 is a win with a ushort value, 1 is a win with 0, 2 is a loss, and
                // anything else restarts the game.
                MonoSingleton<UI_Fight>.Inst.robBattleFinish(true, aMsg.Get<ushort>(false));
                break;

            case 1:
                MonoSingleton<UI_Fight>.Inst.robBattleFinish(true, 0);
                break;

            case 2:
                MonoSingleton<UI_Fight>.Inst.robBattleFinish(false, 0);
                break;

            default:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(315, new UI_MsgBox.MsgBoxEvt(Main.mInst.DoRestart), new int[0]);
                DLog.LogWarn(null, "getRobberyFinish 未知返回" + result, new object[0]);
                break;
        }
    }

    private void NetMsg_008_023(PacketData aMsg)
    {
        // Clearing first means each reply replaces the whole list.
        GData.mPlayerRobMatItem.Clear();
        ushort count = aMsg.Get<ushort>(false);
        for (int i = 0; i < count; i++)
        {
            ushort itemId = aMsg.Get<ushort>(false);
            byte amount = aMsg.Get<byte>(false);
            // If an item id appears twice, its first amount is kept. The duplicate's bytes have
            // still been read, so alignment holds.
            if (!GData.mPlayerRobMatItem.ContainsKey(itemId))
            {
                GData.mPlayerRobMatItem.Add(itemId, amount);
            }
        }
        // The page is refreshed only when UI_Fight already exists and is visible, so this reply
        // never creates it.
        if (UISingleton<UI_Fight>.ExistAndVisible)
        {
            MonoSingleton<UI_Fight>.Inst.refreshPage();
        }
    }
}
