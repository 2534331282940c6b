/*
 * Handles incoming server packets for the friend, stage, frontier and guild message groups. Each
 * handler reads fields from the PacketData in a fixed order, stores results in GData and then
 * notifies whichever UI singleton exists or is visible. Every Get consumes the next value, so the
 * reads must follow the exact order the server writes them. Most handlers begin with a status
 * byte, and only one value leads to further reads. Several handlers pass the rest of the packet to
 * a UI or battle method to finish reading.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public partial class SODProtocol : MonoBehaviour
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_015_011(PacketData aMsg)
	{
		// Builds the friend entry field by field in packet order.
		TFriendData t = new TFriendData(true);
		t.friendIdx = aMsg.Get<byte>();
		t.friendId = aMsg.Get<uint>();
		t.friendName = aMsg.Get<string>();
		t.friendLv = aMsg.Get<uint>();
		t.lastOnline = aMsg.Get<uint>();
		t.friendLeaderId = aMsg.Get<ushort>();
		t.friendLeaderLv = aMsg.Get<ushort>();
		t.friendLeaderHp = aMsg.Get<ushort>();
		t.friendLeaderAtk = aMsg.Get<ushort>();
		t.friendLeaderDef = aMsg.Get<ushort>();
		t.friendLeaderHeaf = aMsg.Get<ushort>();
		t.isOpenSkill = aMsg.Get<byte>();
		t.wpID = aMsg.Get<ushort>();
		t.breakCount = aMsg.Get<byte>();
		t.friendMessage = aMsg.Get<string>();
		// Any entry the list considers equal is removed first, so a repeated friend replaces its
		// old entry rather than duplicating it, and the updated entry moves to the end of the
		// list.
		if (GData.mFriendDataList.Contains(t))
		{
			GData.mFriendDataList.Remove(t);
		}
		GData.mFriendDataList.Add(t);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_015_013(PacketData aMsg)
	{
		// The partner list is emptied first; the packet's remaining fields are left for
		// GetParnterList.
		GData.mParnterDataList.Clear();
		MonoSingleton<UI_Friend>.Inst.GetParnterList(aMsg);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_015_020(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		// On a nonzero result the id and name are never read; the failure text appears only while
		// the chat window is visible.
		if (result != 0)
		{
			if (UISingleton<UI_Chat>.ExistAndVisible)
			{
				MonoSingleton<UI_Chat>.Inst.AddFailMsg(GFunction.GetCommStr(15054));
			}
			return;
		}
		uint playerId = aMsg.Get<uint>();
		string playerName = aMsg.Get<string>();
		// The name is cached before the chat refresh, so UpdatePlayerName can find it.
		GFunction.SetPlayerNameToCache(playerId, playerName);
		if (UISingleton<UI_Chat>.ExistAndVisible)
		{
			MonoSingleton<UI_Chat>.Inst.UpdatePlayerName();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_015_025(PacketData aMsg)
	{
		byte b = aMsg.Get<byte>();
		// Only status 0 continues; getFriend reads the rest of the packet before the friend window
		// is told the choice arrived.
		if (b == 0)
		{
			BattleSys.getFriend(aMsg);
			if (MonoSingleton<UI_Friend>.IsExist)
			{
				MonoSingleton<UI_Friend>.Inst.ReceiveChooseFriend();
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_015_026(PacketData aMsg)
	{
		byte b = aMsg.Get<byte>();
		if (b == 0)
		{
			// The guild window only needs to exist, while the defence window must also be visible.
			if (MonoSingleton<UI_Guild>.IsExist)
			{
				MonoSingleton<UI_Guild>.Inst.ReciveMemberTeam(aMsg);
			}
			if (UISingleton<UI_Defence>.ExistAndVisible)
			{
				MonoSingleton<UI_Defence>.Inst.getMainTeamInfo(aMsg);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_015_027(PacketData aMsg)
	{
		byte b = aMsg.Get<byte>();
		if (b == 0)
		{
			if (UISingleton<UI_PvpClassEnterance>.ExistAndVisible)
			{
				MonoSingleton<UI_PvpClassEnterance>.Inst.getAtkTeamInfo(aMsg);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_016_000(PacketData aMsg)
	{
		byte b = aMsg.Get<byte>();
		if (b != 0)
		{
			return;
		}
		// The count is a byte, so at most 255 stages are read; both collections are cleared first
		// so they hold only this reply.
		byte count = aMsg.Get<byte>();
		GData.mStageList.Clear();
		GData.mActStageTime.Clear();
		for (int i = 0; i < count; i++)
		{
			int stageId = aMsg.Get<int>();
			byte stageStat = aMsg.Get<byte>();
			int stageTime = aMsg.Get<int>();
			GData.ReNewStageStat(stageId, stageStat);
			GData.mStageList.Add(stageId);
			GData.mActStageTime.Add(stageId, stageTime);
			// Set on every pass, so after the loop it holds the local time of the last entry; with
			// a count of 0 it keeps its old value.
			GData.mActStageTimeTicks = DateTime.Now.Ticks;
		}
		if (UISingleton<UI_ExploreList>.ExistAndVisible)
		{
			MonoSingleton<UI_ExploreList>.Inst.ReLoadExploreList(new int[0]);
		}
		else
		{
			MonoSingleton<UI_Map_M>.Inst.RecieveActivity();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_016_001(PacketData aMsg)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_016_003(PacketData aMsg)
	{
		// The leading int is read only to reach the status byte.
		aMsg.Get<int>();
		byte b = aMsg.Get<byte>();
		switch (b)
		{
		// Status 0 refreshes the visible explore list, 1 and 2 show a one-button box with a
		// callback, and any other value does nothing.
		case 0:
			if (UISingleton<UI_ExploreList>.ExistAndVisible)
			{
				MonoSingleton<UI_ExploreList>.Inst.ReciveActStage();
			}
			break;
		case 1:
		{
			UI_MsgBox inst = MonoSingleton<UI_MsgBox>.Inst;
			// The callback delegate is created once and kept in a static field, so later packets
			// reuse it.
			if (SODProtocol.sUpdateExploreList == null)
			{
				SODProtocol.sUpdateExploreList = new UI_MsgBox.MsgBoxEvt(UpdateExploreList);
			}
			inst.ShowOneBtnMsg(50098, SODProtocol.sUpdateExploreList, new int[0]);
			break;
		}
		case 2:
		{
			UI_MsgBox inst2 = MonoSingleton<UI_MsgBox>.Inst;
			if (SODProtocol.sChangeVoId == null)
			{
				SODProtocol.sChangeVoId = new UI_MsgBox.MsgBoxEvt(ChangeVoId);
			}
			inst2.ShowOneBtnMsg(50099, SODProtocol.sChangeVoId, new int[0]);
			break;
		}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_016_020(PacketData aMsg)
	{
		byte b = aMsg.Get<byte>();
		// Only a value of exactly 1 marks the frontier open; the id, points and rank are read
		// either way.
		GData.mIsFrontierOpen = (b == 1);
		GData.mFrontierActID = aMsg.Get<int>();
		GData.mFrontierNowPoint = aMsg.Get<int>();
		GData.mFrontierNowRank = aMsg.Get<int>();
		if (UISingleton<UI_QuestEntrance>.ExistAndVisible)
		{
			MonoSingleton<UI_QuestEntrance>.Inst.SetFrontierInfo();
		}
		// The map stays behind pages opened from it (its page closes nothing), so the hub's own ask opens no page.
		else if (MonoSingleton<UI_Map_M>.IsExist)
		{
			UI_MainBottom mainBottom = MonoSingleton<UI_MainBottom>.Inst;
			if (SODProtocol.sInitFrontier == null)
			{
				SODProtocol.sInitFrontier = new Action(InitFrontier);
			}
			Action lvCheck = SODProtocol.sInitFrontier;
			if (SODProtocol.sDestroyFrontier == null)
			{
				SODProtocol.sDestroyFrontier = new Action(DestroyFrontier);
			}
			mainBottom.openLvAPage(EPage.Frontier, lvCheck, SODProtocol.sDestroyFrontier, GFunction.GetCommStr(50186), true, 1);
		}
		// Mission progress counts every 016_020 packet, whether the frontier is open and whatever
		// window is shown.
		GMissionMgr.UpdateMissionCond(EMissionCond.DoFrontier, 0u, 1u);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_016_021(PacketData aMsg)
	{
		// The first byte is skipped; the second selects the case.
		aMsg.Get<byte>();
		byte b = aMsg.Get<byte>();
		switch (b)
		{
		case 0:
		{
			GData.mFrontierRankSN = aMsg.Get<int>();
			// The ranking list is rebuilt from at most 255 entries, read in the order the loop
			// assigns them.
			byte count = aMsg.Get<byte>();
			GData.mFPlayerRankList.Clear();
			for (int num = 0; num < count; num++)
			{
				TFrontierPlayerRank fData = new TFrontierPlayerRank(true);
				fData.playerId = aMsg.Get<int>();
				fData.playerName = aMsg.Get<string>();
				fData.cardId = aMsg.Get<ushort>();
				fData.playerLv = aMsg.Get<ushort>();
				fData.playerMessage = aMsg.Get<string>();
				fData.playerPoint = aMsg.Get<int>();
				fData.playerRank = aMsg.Get<int>();
				GData.mFPlayerRankList.Add(fData);
			}
			if (MonoSingleton<UI_Frontier>.IsExist)
			{
				MonoSingleton<UI_Frontier>.Inst.ReciveSeverPlayerData();
			}
			break;
		}
		case 1:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(66030), null, new int[0]);
			break;
		// Status 2 notifies the frontier window without reading data, so it sees the list from the
		// previous status-0 reply.
		case 2:
			if (MonoSingleton<UI_Frontier>.IsExist)
			{
				MonoSingleton<UI_Frontier>.Inst.ReciveSeverPlayerData();
			}
			break;
		case 3:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(66048), null, new int[0]);
			break;
		case 4:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(66062), null, new int[0]);
			break;
		case 5:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(66078), null, new int[0]);
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_016_022(PacketData aMsg)
	{
		GData.mFrontierNowPoint = aMsg.Get<int>();
		if (MonoSingleton<UI_Map_M>.IsExist)
		{
			MonoSingleton<UI_Map_M>.Inst.UpdateFrontier();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_016_023(PacketData aMsg)
	{
		// While the frontier is closed, one byte is still consumed and the period text is cleared;
		// the four date bytes are not read.
		if (!GData.mIsFrontierOpen)
		{
			aMsg.Get<byte>();
			GData.mFrontierDateTime = string.Empty;
			return;
		}
		aMsg.Get<byte>();
		byte datePart1 = aMsg.Get<byte>();
		byte datePart2 = aMsg.Get<byte>();
		byte datePart3 = aMsg.Get<byte>();
		byte datePart4 = aMsg.Get<byte>();
		// The four bytes fill placeholders 0 to 3 of the format string 50191 in packet order.
		GData.mFrontierDateTime = string.Format(GFunction.GetCommStr(50191), new object[]
		{
			datePart1,
			datePart2,
			datePart3,
			datePart4
		});
		if (UISingleton<UI_QuestEntrance>.ExistAndVisible)
		{
			MonoSingleton<UI_QuestEntrance>.Inst.SetFrontierPeriod();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_018_000(PacketData aMsg)
	{
		// Without an existing guild menu the packet is left unread.
		if (MonoSingleton<UI_GuildMenu>.IsExist)
		{
			MonoSingleton<UI_GuildMenu>.Inst.ReciveCheckList(aMsg);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_018_001(PacketData aMsg)
	{
		if (MonoSingleton<UI_GuildMenu>.IsExist)
		{
			MonoSingleton<UI_GuildMenu>.Inst.ReciveCancelApply(aMsg);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_018_030(PacketData aMsg)
	{
		if (MonoSingleton<UI_GuildMenu>.IsExist)
		{
			MonoSingleton<UI_GuildMenu>.Inst.ReciveSearchList(aMsg);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_018_031(PacketData aMsg)
	{
		byte b = aMsg.Get<byte>();
		if (b == 0)
		{
			int num = aMsg.Get<int>();
			// An id matching the player's own guild goes only to UI_Guild and then returns, so the
			// menu and info windows never see it; for a player with guildId 0 and a reply id of 0,
			// nothing is updated.
			if (num == GData.mRoleData.guildId)
			{
				if (GData.mRoleData.guildId > 0u)
				{
					UI_Guild.ReciveGuildData(aMsg, num);
				}
				return;
			}
			if (MonoSingleton<UI_GuildMenu>.IsExist)
			{
				MonoSingleton<UI_GuildMenu>.Inst.ReciveGuildData(aMsg, num);
			}
			if (MonoSingleton<UI_GuildInfo>.IsExist)
			{
				MonoSingleton<UI_GuildInfo>.Inst.getGuildInfo(aMsg, num);
			}
		}
		else if (b == 1)
		{
			// Status 1 shows message 50115 and destroys the guild info window.
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50115, null, new int[0]);
			MonoSingleton<UI_GuildInfo>.DestroyInst();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_018_033(PacketData aMsg)
	{
		if (MonoSingleton<UI_GuildMenu>.IsExist)
		{
			MonoSingleton<UI_GuildMenu>.Inst.ReciveApply(aMsg);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_018_034(PacketData aMsg)
	{
		if (MonoSingleton<UI_GuildMenu>.IsExist)
		{
			MonoSingleton<UI_GuildMenu>.Inst.ReciveCreateGuild(aMsg);
		}
	}
}
