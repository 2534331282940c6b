/*
 * Handles incoming server messages for the guild, defence-war and connected-battle features. Each
 * handler reads its fields from the PacketData in the order they were sent. Many handlers pass the
 * whole packet on to a UI singleton, and only when that singleton exists. The others write results
 * into GData or show message boxes, or they start or end battle flows through BattleSys and
 * ConnectBattle.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
#pragma warning disable 618

public partial class SODProtocol : MonoBehaviour
{
  #region Guild
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_035(PacketData aMsg)
  {
    // When no UI_Guild instance exists, the packet is dropped with its payload unread.
    if(MonoSingleton<UI_Guild>.IsExist)
      MonoSingleton<UI_Guild>.Inst.ReciveGuildMessage(aMsg);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_036(PacketData aMsg)
  {
    if(MonoSingleton<UI_Guild>.IsExist)
      MonoSingleton<UI_Guild>.Inst.ReciveApplyMemberData(aMsg);
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_037(PacketData aMsg)
  {
    if(MonoSingleton<UI_Guild>.IsExist)
      MonoSingleton<UI_Guild>.Inst.ReciveApplyMember(aMsg);
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_040(PacketData aMsg)
  {
    if(MonoSingleton<UI_Guild>.IsExist)
      MonoSingleton<UI_Guild>.Inst.ReciveOutMember(aMsg);
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_041(PacketData aMsg)
  {
    if(MonoSingleton<UI_Guild>.IsExist)
      MonoSingleton<UI_Guild>.Inst.ReciveSetJob(aMsg);
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_043(PacketData aMsg)
  {
    if(MonoSingleton<UI_Guild>.IsExist)
      MonoSingleton<UI_Guild>.Inst.ReciveFacility(aMsg);
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_045(PacketData aMsg)
  {
    // This calls a static method on UI_Guild instead of an instance, so member data is processed
    // even when no guild UI is open.
    UI_Guild.ReciveGuildMemberData(aMsg);
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_046(PacketData aMsg)
  {
    if(MonoSingleton<UI_Guild>.IsExist)
      MonoSingleton<UI_Guild>.Inst.ReciveFacilityLvUp(aMsg);
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_047(PacketData aMsg)
  {
    // The int and byte after the result are read but not used. Only a result of 1 shows message
    // 50124.
    byte result = aMsg.Get<byte>();
    aMsg.Get<int>();
    aMsg.Get<byte>();
    if(result == 1)
    {
      MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50124);
    }
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_048(PacketData aMsg)
  {
    // Any value other than 0 or 1 leaves mIsNewApply unchanged, but the home guild hint is still
    // refreshed.
    byte idx = aMsg.Get<byte>();
    if(idx == 0)
    {
      GData.mIsNewApply = false;
    }
    else if(idx == 1)
    {
      GData.mIsNewApply = true;
    }

    if(MonoSingleton<UI_Home>.IsExist)
    {
      MonoSingleton<UI_Home>.Inst.UpdateGuildHint();
    }
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_050(PacketData aMsg)
  {
    // The int is read but not used. Only a flag of 1 shows message 50124.
    byte usFlag = aMsg.Get<byte>();
    aMsg.Get<int>();
    if(usFlag == 1)
    {
      MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50124);
    }
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_018_051(PacketData aMsg)
  {
    if(MonoSingleton<UI_Guild>.IsExist)
      MonoSingleton<UI_Guild>.Inst.ReciveApplyState(aMsg);
  }
  #endregion

  #region Battle
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_019_001(PacketData aMsg)
  {
    // Any value other than 0 or 1 is ignored without feedback.
    byte refuse = aMsg.Get<byte>();

    if(refuse == 0)
    {
      // The main UI is closed and BattleSys is initialised before getDefenceStart parses the rest
      // of this packet. The battle loads after that in a coroutine, and the mission counter is
      // updated last.
      MonoSingleton<UI_MainBottom>.Inst.closeMain();
      BattleSys.BattleSysStart();
      BattleSys.getDefenceStart(aMsg);
      CoroutineManager.StartCoroutineEx(BattleSys.LoadBattle(false));
      GMissionMgr.UpdateMissionCond(EMissionCond.DoDefendWar, 0, 1);
    }
    else if(refuse == 1)
    {
      MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(130011));
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_019_002(PacketData aMsg)
  {
    // Only a result of 0 carries the rank, percentage, points, danger and reward payload. A result
    // of 1 shows a message and returns to the defence page. Any other value offers a restart and
    // logs the code.
    byte available_result = aMsg.Get<byte>();

    if(available_result == 0)
    {
      int rank = aMsg.Get<int>();
      int per = aMsg.Get<int>();
      int point = aMsg.Get<int>();
      int danger = aMsg.Get<int>();
      TCommItemData clear_reward = new TCommItemData(true);
      clear_reward = aMsg.Get<TCommItemData>(clear_reward);

      MonoSingleton<UI_DefenceFinish>.Inst.openDefenceFinishAfterBattle(rank, per, point, danger, clear_reward);
    }
    else if(available_result == 1)
    {
      MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(130011));
      UI_DefenceFinish.returnDefencePage();
    }
    else
    {
      MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(315, Main.mInst.DoRestart);
      DLog.LogWarn(null, "0x1e:2 result : " + available_result);
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_019_003(PacketData aMsg)
  {
    // The board id is stored together with the real-time seconds at which it was received.
    GData.mDefenceGuildID = aMsg.Get<ushort>();
    GData.mDefenceGuildBoardTime = GFunction.GetRealTimeTotalSecs();

    GData.mDefenceGuildBoard.Clear();
    // The count is a byte, so the board holds at most 255 entries. It was cleared above, so it
    // contains only this packet's entries.
    byte count = aMsg.Get<byte>();
    int idx = 0;

    while(idx < count)
    {
      TDefenceBoard save = new TDefenceBoard(true);

      save.rank = aMsg.Get<int>();
      save.name = aMsg.Get<string>();
      save.point = aMsg.Get<int>();
      save.id = aMsg.Get<int>();

      GData.mDefenceGuildBoard.Add(save);
      idx++;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_019_004(PacketData aMsg)
  {
    GData.mGuildBattleData.defenceRank = aMsg.Get<int>();
    GData.mGuildBattleData.defenceGuidePoint = aMsg.Get<int>();
    GData.mGuildBattleData.defenceSelfPoint = aMsg.Get<int>();
    // These two values are captured by the lambda and passed to DefenceMainBeenElected when
    // openLvAPage invokes that callback.
    ushort usDefenceId = aMsg.Get<ushort>();
    uint ui_BossResTime = aMsg.Get<uint>();

    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.DefenceMission, () => DefenceMainBeenElected(usDefenceId, ui_BossResTime), DestroyDefence, string.Empty, true, 1);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_019_005(PacketData aMsg)
  {
    GData.mDefenceSelfID = aMsg.Get<ushort>();
    GData.mDefenceSelfBoardTime = GFunction.GetRealTimeTotalSecs();

    GData.mDefenceSelfBoard.Clear();
    // Unlike the guild board, this packet carries no rank. The entries are sorted by point in
    // descending order and numbered from 1 afterwards. For example, points 30, 50, 10 become 50,
    // 30, 10 with ranks 1, 2, 3. List.Sort is unstable, so entries with tied points may come out
    // in either order.
    byte selfCount = aMsg.Get<byte>();
    int idx = 0;

    while(idx < selfCount)
    {
      TDefenceBoard save = new TDefenceBoard(true);

      save.id = aMsg.Get<int>();
      save.name = aMsg.Get<string>();
      save.point = aMsg.Get<int>();

      GData.mDefenceSelfBoard.Add(save);
      idx++;
    }

    GData.mDefenceSelfBoard.Sort((TDefenceBoard x, TDefenceBoard y) => y.point.CompareTo(x.point));

    for(int j = 0; j < GData.mDefenceSelfBoard.Count; j++)
    {
      // The element is written back after its rank is set, so the change stays in the list whether
      // TDefenceBoard is a struct or a class.
      TDefenceBoard board = GData.mDefenceSelfBoard[j];
      board.rank = j + 1;
      GData.mDefenceSelfBoard[j] = board;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_019_006(PacketData aMsg)
  {
    MonoSingleton<UI_WorldMap>.Inst.getDefenceIconInfo(aMsg);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_019_007(PacketData aMsg)
  {
    MonoSingleton<UI_WorldMap>.Inst.getDefenceOpenInfo(aMsg);
  }
  #endregion

  #region Battle_Special
  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_120_014(PacketData aMsg)
  {
    // This flag is set before the result is read, so it is set for every outcome.
    UI_Friend.mIsNeesGetPantnerList = true;
    byte reciveResultFlag = aMsg.Get<byte>();

    if(reciveResultFlag == 0)
    {
      // The damage rank is parsed before the win or lose branch, which keeps the reads in packet
      // order. On this path the lose call receives a flag of 0, while the separate result-1 path
      // passes 1.
      ConnectBattle.sendUseItem();
      byte continueFlag = aMsg.Get<byte>();
      ConnectBattle.getConnectBattleDamageRank(aMsg);
      if(continueFlag == 1)
        ConnectBattle.getConnectBattleWin(aMsg);
      else
        ConnectBattle.getConnectBattleLose(reciveResultFlag);
    }
    else if(reciveResultFlag == 1)
    {
      ConnectBattle.getConnectBattleLose(reciveResultFlag);
    }
    else
    {
      MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(315, Main.mInst.DoRestart);
      DLog.LogWarn(null, "You cannot fight any more : " + reciveResultFlag);
    }

    // The stage mission counter is updated after every outcome, including the error branch.
    GMissionMgr.UpdateMissionCond(EMissionCond.TFStageID, (uint)GData.mConnectStageID, 1);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void NetMsg_120_023(PacketData aMsg)
  {
  }
  #endregion
}
