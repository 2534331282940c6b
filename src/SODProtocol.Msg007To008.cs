/*
 * Decodes server messages in groups 007 and 008, each handler pulling fields from a PacketData
 * with Get<T> in wire order, so a skipped or reordered read shifts every later field. Handlers
 * write what they read into shared global state such as GData, GStageMgr, GStageAdvMgr and
 * BattleSys, then refresh whichever UI singleton is present, mostly after an ExistAndVisible
 * check. Group 007 covers map points, stage entry, item use, battle start and stage results. Group
 * 008 covers PvP class standing, the rank board and rank reports. Error results mostly end in a
 * one-button message box or a restart prompt.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using System;

public partial class SODProtocol : MonoBehaviour
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_007_002( PacketData aMsg )
	{
		UInt16 nMapNo;
		byte nState;

		nMapNo = aMsg.Get<UInt16>();
		nState = aMsg.Get<byte>();

		// The map dictionary is keyed by byte, so only the low 8 bits of the 16-bit map number are
		// used; for example 258 becomes key 2. Unknown maps are ignored without touching the UI.
		if (GData.mMapDic.ContainsKey((byte)nMapNo))
		{
			foreach (TMapPointData lTmpMapPointData in GData.mMapDic[(byte)nMapNo].MapPoint)
			{
				// Every point of the map receives the same state byte from the message.
				GData.ReNewMapStat(lTmpMapPointData.PointId, nState);		
			}

			// The map is rebuilt only when its screen is visible; otherwise the new state just
			// waits in GData.
			if (UISingleton<UI_Map_M>.ExistAndVisible)
			{
				MonoSingleton<UI_Map_M>.Inst.ReLoadMap((byte)nMapNo);
				MonoSingleton<UI_Map_M>.Inst.RePositionCharacter();
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_007_005( PacketData aMsg )
	{
		byte nErrorCode;
		byte nKind;
		UInt16 nPointID;
		byte nStageListCnt = 0;
		int nStageIndex = 0;
		int nStageID = 0;
		byte nStageState = 0;
		TCommItemData nGetReward;

		nErrorCode = aMsg.Get<byte>();
		nPointID = aMsg.Get<UInt16>();

		// On a non-zero error code the handler returns before reading the kind byte, leaving the
		// rest of the packet unread.
		if (nErrorCode != 0)
			return;

		nKind = aMsg.Get<byte>();

		switch (nKind)
		{
			case 0:
			{
				MonoSingleton<UI_Map_M>.Inst.RecievePoint(nKind, nPointID);
				break;
			}

			case 1:
			{
				// Clearing first means the list holds exactly the stages in this message; a count
				// of zero leaves it empty.
				GData.mStageList.Clear();
				nStageListCnt = aMsg.Get<byte>();
				nStageIndex = 0;

				while (nStageIndex < nStageListCnt)
				{
					nStageID = aMsg.Get<int>();
					nStageState = aMsg.Get<byte>();

					GData.ReNewStageStat(nStageID, nStageState);
					GData.mStageList.Add(nStageID);
					nStageIndex++;
				}

				// When the explore list is showing it reloads from the new stage data instead of
				// the point going to the map.
				if (UISingleton<UI_ExploreList>.ExistAndVisible)
				{
					MonoSingleton<UI_ExploreList>.Inst.ReLoadExploreList();
				}
				else
				{
					MonoSingleton<UI_Map_M>.Inst.RecievePoint(nKind, nPointID);
				}

				break;
			}

			case 3:
			{
				nGetReward = new TCommItemData(true);
				// The reward is stored on the map UI before RecievePoint runs, so that call can
				// already see it.
				MonoSingleton<UI_Map_M>.Inst.mGetReward = aMsg.Get<TCommItemData>(nGetReward);

				MonoSingleton<UI_Map_M>.Inst.RecievePoint(nKind, nPointID);
				break;
			}

			case 4:
			{
				UInt16 nTargetID = aMsg.Get<UInt16>();
				bool nBlock = true;

				// ChkStageCost may clear nBlock; only if it stays true does the handler call
				// RecievePoint itself, otherwise the first callback passed in holds the same call
				// with the target id.
				GFunction.ChkStageCost(nPointID, ref nBlock,
					() => { MonoSingleton<UI_Map_M>.Inst.RecievePoint(nKind, nPointID, nTargetID); },
					() => { });

				if (nBlock)
				{
					MonoSingleton<UI_Map_M>.Inst.RecievePoint(nKind, nPointID, nTargetID);
				}

				break;
			}

			case 7:
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110014);
				break;
			}

			default:
				break;
		}
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_007_006(PacketData aMsg)
	{
		UInt32 nOpenKey;
		int nStageID;
		byte nResult;
		byte nOpen;
		int nStageState = 0;
		bool nBlock = false;

		nResult = aMsg.Get<byte>();

		switch (nResult)
		{
			case 0:
			{
				// The setting screen is flagged as entering and the bottom bar locked before the
				// stage fields are read.
				if (UISingleton<UI_ExploreSetting>.ExistAndVisible)
				{
					MonoSingleton<UI_ExploreSetting>.Inst.mIsEnterStage = true;
				}

				if (UISingleton<UI_MainBottom>.ExistAndVisible)
				{
					MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
				}

				nStageID = aMsg.Get<int>();
				nOpenKey = aMsg.Get<UInt32>();
				nOpen = aMsg.Get<byte>();

				// The open flag decides what follows: 1 hands the packet to GStageAdvMgr to read
				// an event list, 2 discards one UInt16 so later reads stay aligned, any other
				// value reads nothing more.
				if (nOpen == 1)
				{
					GStageAdvMgr.mInst.ReceiveAdvEvtList(aMsg);
				}
				else if (nOpen == 2)
				{
					aMsg.Get<UInt16>();
				}

				// The step index stays 0 for a stage never cleared; after a clear GetStageState
				// chooses it, and it indexes stageStepDataAy to pick the terrain. The dictionary
				// indexer throws if the stage id is unknown.
				nStageState = 0;
				if (GData.mStageDic[nStageID].clearTimes > 0)
					nStageState = GFunction.GetStageState(nStageID);

				BattleSys.setBattleField(GData.mStageDic[nStageID].stageStepDataAy[nStageState].terrianType, true);

				CoroutineManager.StartCoroutineEx(GStageMgr.WaitAPAndEnterStage(nStageID, nOpenKey));
				break;
			}

			case 1:
			case 3:
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10009);
				break;

			case 2:
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10010);
				break;

			case 4:
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10035);
				break;

			case 6:
				// nBlock is reset and the check runs without callbacks, using the stage stored on
				// UI_ExploreSetting rather than any id from the packet.
				nBlock = false;
				GFunction.ChkStageCost(UI_ExploreSetting.mGotoStage, ref nBlock, null, null);
				break;

			case 7:
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110014);
				break;

			default:
				break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_007_007( PacketData aMsg )
	{
		byte nErrorCode;

		nErrorCode = aMsg.Get<byte>();

		// The result goes to the team change screen when visible, otherwise to GStageAdvMgr; both
		// receive true only for error code 0.
		if (UISingleton<UI_TeamChange>.ExistAndVisible)
		{
			MonoSingleton<UI_TeamChange>.Inst.ReceiveUseItem(nErrorCode == 0);
		}
		else
		{
			GStageAdvMgr.mInst.ReceiveUseItem(nErrorCode == 0);
		}
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_007_008( PacketData aMsg )
	{
		GStageAdvMgr.mInst.StageFail();
		GPlayerPrefs.UnFinishStageID = 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_007_009( PacketData aMsg )
	{
		// Like the failure handler, the result handler resets UnFinishStageID to 0; it also flags
		// the partner list for refetch before passing the packet on.
		UI_Friend.mIsNeesGetPantnerList = true;
		GPlayerPrefs.UnFinishStageID = 0;

		GStageMgr.ReceiveStageResult(aMsg);
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_007_010( PacketData aMsg )
	{
		byte lOpen;

		lOpen = aMsg.Get<byte>();

		// Only open value 1 starts the battle; 0 and any other value show the restart prompt, and
		// unexpected values are also logged.
		switch (lOpen)
		{
			case 0:
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(315, new UI_MsgBox.MsgBoxEvt(Main.mInst.DoRestart));
				break;
			}

			case 1:
			{
				// The battle system starts before GetBattleStart reads the battle data, and
				// GStageMgr is told only when a stage id is set.
				BattleSys.BattleSysStart();
				BattleSys.GetBattleStart(aMsg);

				if (GStageMgr.StageID != 0)
				{
					GStageMgr.ReceiveBattle();
				}
				break;
			}

			default:
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(315, new UI_MsgBox.MsgBoxEvt(Main.mInst.DoRestart));
				DLog.LogWarn(null, "Stage.Open >> >>>>>>>>>>" + lOpen);
				break;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_007_011( PacketData aMsg )
	{
		TCommItemData lTempCommItemData;
		List<TCommItemData> lGetCommItemDataList;
		List<TCharacterData> lMemberTempDataList;
		byte lResult;
		byte wResultType;
		int nAP;
		int nEXP;
		byte nMaxTeamCount;
		int i;
		int j;
		byte nCharIdx1;
		int nCharIdx;
		byte itemCnt;

		// The stored battle is deleted before the result byte is read, so it is gone even when the
		// result is an error.
		BattleMemory.deleteBattle();

		lResult = aMsg.Get<byte>();

		if (lResult == 0)
		{
			wResultType = aMsg.Get<byte>();
			nAP = aMsg.Get<int>();
			nEXP = aMsg.Get<int>();

			nMaxTeamCount = aMsg.Get<byte>();
			lMemberTempDataList = new List<TCharacterData>();
			i = 0;

			//▼▼▼ 2014-02-09 : 우리팀
			while (i < nMaxTeamCount)
			{
				// ▼▼ 2017-07-18 : 최종적으로 인벤에 있는 캐릭터의 자리에서 보내줌.
				nCharIdx1 = (byte)(aMsg.Get<byte>() - 1);
				// The slot byte minus one indexes charIdx of the team in use; for example slot 3
				// reads charIdx[2], and that character's bag order and index tell where the card
				// read from the packet belongs.
				nCharIdx = GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[nCharIdx1];

				lMemberTempDataList.Add(GFunction.SocketGet_CharacterCard(aMsg, GFunction.GetCardBagOrder(nCharIdx), GFunction.GetCardBagIndex(nCharIdx)));
				++i;
			}
			//▲▲▲

			// ▼ 2014-05-19 : 아이템
			itemCnt = aMsg.Get<byte>();
			lGetCommItemDataList = new List<TCommItemData>();
			j = 0;
			// Each item is read as kind, rarity and two ints, in that order.
			while (j < itemCnt)
			{
				lTempCommItemData = new TCommItemData(true);
				lTempCommItemData.itemKind = aMsg.Get<byte>();
				lTempCommItemData.itemRarity = aMsg.Get<byte>();
				lTempCommItemData.itemPraAy[0] = aMsg.Get<int>();
				lTempCommItemData.itemPraAy[1] = aMsg.Get<int>();

				lGetCommItemDataList.Add(lTempCommItemData);
				++j;
			}

			// Team and item lists reach UI_BattleFinish before the finish data is set, and
			// SetBattleWin gets true only for result type 1.
			UI_BattleFinish.BattleTeamMemberDataUpdate(lMemberTempDataList);
			UI_BattleFinish.GetAllItemData(lGetCommItemDataList);
			// ▲ 2014-01-09 : 보상 아이템 표시

			MonoSingleton<UI_BattleFinish>.Inst.Value_SetBattleFinishData(GData.mRoleData.BattleTeamUse, nAP, nEXP, wResultType);

			GStageMgr.SetBattleWin((wResultType == 1));
		}
		else if (lResult == 1)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(315, new UI_MsgBox.MsgBoxEvt(Main.mInst.DoRestart));
		}
		else
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(315, new UI_MsgBox.MsgBoxEvt(Main.mInst.DoRestart));
			DLog.LogWarn(null, "Stage Result.Type >> >>>>>>>>>>" + lResult);
		}
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_008_001( PacketData aMsg )
	{
		GData.mPvpData.rank = aMsg.Get<int>();
		GData.mPvpData.point = aMsg.Get<int>();
		GData.mPvpData.playVal = aMsg.Get<UInt16>();
		GData.mPvpData.winVal = aMsg.Get<UInt16>();
		GData.mPvpData.classVal = aMsg.Get<byte>();

		GData.mIsPvPClassOpen = aMsg.Get<byte>();

		// C# evaluates arguments left to right, so the open date takes the next four bytes, the
		// first plus 2000, with a literal 0 appended after the fourth; the close date reads the
		// following four bytes in the same shape.
		GData.mClassOpenDate = string.Format("{0}" + "/" + "{1}" + "/" + "{2}" + "-" + "{3}" + "{4}", (aMsg.Get<byte>() + 2000), aMsg.Get<byte>(), aMsg.Get<byte>(), aMsg.Get<byte>(), 0);
		GData.mClassCloseDate = string.Format("{0}" + "/" + "{1}" + "/" + "{2}" + "-" + "{3}" + "{4}", (aMsg.Get<byte>() + 2000), aMsg.Get<byte>(), aMsg.Get<byte>(), aMsg.Get<byte>(), 0);

		GData.mPvpData.playTimeReward = aMsg.Get<byte>();
		GData.mPvpData.pointReward = aMsg.Get<byte>();

		// Only one entrance screen is refreshed, the quest entrance taking precedence.
		if (UISingleton<UI_QuestEntrance>.ExistAndVisible)
		{
			MonoSingleton<UI_QuestEntrance>.Inst.SetClassInfo();
		}
		else if (UISingleton<UI_PvpClassEnterance>.ExistAndVisible)
		{
			MonoSingleton<UI_PvpClassEnterance>.Inst.SetPvPClassInfo();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_008_002( PacketData aMsg )
	{
		int nIndex;
		byte nCnt;
		TRankBoard lTempNewData;

		// Clearing first means the rank list holds exactly this message's entries.
		GData.mPlayerRankList.Clear();

		nCnt = aMsg.Get<byte>();
		nIndex = 0;
		while (nIndex < nCnt)
		{
			lTempNewData = new TRankBoard(true);
			lTempNewData.playerID = aMsg.Get<uint>();
			lTempNewData.name = aMsg.Get<string>();
			lTempNewData.cardID = aMsg.Get<UInt16>();
			lTempNewData.point = aMsg.Get<int>();
			lTempNewData.winVal = aMsg.Get<UInt16>();
			lTempNewData.loseVal = aMsg.Get<UInt16>();

			GData.mPlayerRankList.Add(lTempNewData);
			++nIndex;
		}

		// A visible PvP finish screen is destroyed and the page stack cleared before the class
		// page opens; the open callback checks again and shows the entrance, and the close
		// callback destroys it.
		if (UISingleton<UI_PvpFinish>.ExistAndVisible)
		{
			UI_MainBottom.ClearPageStack();
			MonoSingleton<UI_PvpFinish>.DestroyInst();
		}

		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.PVP_CLASS, 
			() => {
				if (UISingleton<UI_PvpFinish>.ExistAndVisible)
				{
					MonoSingleton<UI_PvpFinish>.DestroyInst();
				}
				MonoSingleton<UI_PvpClassEnterance>.Inst.Show(true);
			}, delegate ()
			{ UISingleton<UI_PvpClassEnterance>.CloseAndDestroy(); }, string.Empty, true, 1);
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	void NetMsg_008_003( PacketData aMsg )
	{
		byte wCnt;

		wCnt = aMsg.Get<byte>();

		// With a count above zero the report UI reads the entries from the rest of the packet;
		// with zero a message box with an empty callback is shown.
		if (wCnt > 0)
		{
			MonoSingleton<UI_PvpReport>.Inst.GetServerRankReportList(wCnt, aMsg);
		}
		else
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50043), new UI_MsgBox.MsgBoxEvt(delegate { }));
		}
	}
}
