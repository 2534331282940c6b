/*
 * Rebuilds an adventure-map stage from a saved packet inside one coroutine. It prepares resources
 * and the explore UI, reads the header counters, then loads the map before restoring the player,
 * walked cells, map event components, NPCs, collected rewards, buffs, debuffs and pending process
 * events. Finally it resumes play according to the saved state byte. Every Get call takes the next
 * value from the packet, so each read's type and order must match how the data was written.
 */
using UnityEngine;
using System.Collections;

public partial class GStageAdvMgr : MonoBehaviour
{
		/// <summary>
		/// Changing any Get type or the order of reads shifts every later field in the packet,
		/// including the trailing win/lose byte.
		/// </summary>
		IEnumerator LoadStepData(PacketData saveData)
		{
				SetTeamSkillVal();
				QuickLoadingEff.LoadingStart();

				// Unused objects are cleared and the explore UI is fully loaded before it is
				// enabled and locked; the lock is lifted only in the plain map state below.
				yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();

				yield return MonoSingleton<UI_Explore>.Inst.LoadUI();

				MonoSingleton<UI_Explore>.Inst.EnableUpdate = true;
				MonoSingleton<UI_Explore>.Inst.Lock();
				MonoSingleton<AudioSys>.Inst.PlayMusic(21);

				// The state byte is read first but acted on only at the end, once all stage data
				// has been restored.
				byte saveState = saveData.Get<byte>(false);
				mNowMainEvtIdx = saveData.Get<int>(false);
				mNowTurn = saveData.Get<int>(false);
				mNowNpcIdx = saveData.Get<int>(false);
				mNowTrigType = (EStageEvtCmpType)saveData.Get<byte>(false);

				int ayCnt = 0;
				int posX = 0;
				int posY = 0;
				int lastX = 0;
				int lastY = 0;
				byte evtType = 0;
				int evtID = 0;
				int compIdx = 0;
				int stageEvtIdx = 0;
				string compKeyStr = string.Empty;
				bool bVisible = false;
				Com_StageEvtComp evtComp = null;
				Com_StageEvtChar evtNpc = null;
				TClientBlockEvt blockEvt;
				TStageGotReward gotReward;
				TStageBuff buff;
				TProcEvt procEvt;

				// The map must be loaded before positions are applied, because SetViewPos,
				// OpenBlock and GetBlockEvtImg all work on it.
				yield return mStageMap.LoadStageMap(GStageMgr.mStageStepData.advMapID, GStageMgr.mStageStepData.advBgID);

				// Coordinates are stored as bytes, so each one is limited to 0..255.
				lastX = saveData.Get<byte>(false);
				lastY = saveData.Get<byte>(false);
				posX = saveData.Get<byte>(false);
				posY = saveData.Get<byte>(false);

				mRoleStageData.resNowAy[0] = saveData.Get<int>(false);
				mRoleStageData.resNowAy[1] = saveData.Get<int>(false);

				mStageMap.SetViewPos(posX, posY);

				mPlayer = new Com_StageEvtChar();
				yield return mPlayer.Init(posX, posY, 0, mStageMap.mPanParentTrans);

				// The player is turned toward the x of the main event whose index was just read
				// from the save.
				mPlayer.DirTo(GStageMgr.mStageStepData.mainEvtCompAy[mNowMainEvtIdx].posX);
				mPlayer.SetLastPos(lastX, lastY);

				//走過的格子
				ayCnt = saveData.Get<ushort>(false);
				// One TPoint is reused for every walked cell; only its coordinates are passed on.
				TPoint tempPt = new TPoint();
				for (int i = 0; i < ayCnt; i++)
				{
						tempPt.pX = saveData.Get<int>(false);
						tempPt.pY = saveData.Get<int>(false);

						mStageMap.OpenBlock(tempPt.pX, tempPt.pY);
						AddWalkedPos(tempPt.pX, tempPt.pY);
				}

				//地圖事件
				ayCnt = saveData.Get<ushort>(false);
				compIdx = 0;
				for (int i = 0; i < ayCnt; i++)
				{
						evtType = saveData.Get<byte>(false);

						evtComp = new Com_StageEvtComp();

						// Type 0 refers to a predefined stage event by ID, offset by 100: ID 105
						// maps to index 5. An out-of-range ID is skipped after its ID has been
						// read, so later fields stay aligned.
						if (evtType == 0)
						{
								evtID = saveData.Get<ushort>(false);
								stageEvtIdx = evtID - 100;

								if (!GFunction.ChkIdxInAyRange(stageEvtIdx, GStageMgr.mStageStepData.stageEvtCompAy)) continue;

								evtComp.Init(evtID, GStageMgr.mStageStepData.stageEvtCompAy[stageEvtIdx], mStageMap.GetBlockEvtImg(GStageMgr.mStageStepData.stageEvtCompAy[stageEvtIdx].posX, GStageMgr.mStageStepData.stageEvtCompAy[stageEvtIdx].posY));

								compKeyStr = GFunction.GetKeyStr(evtComp.NowPos.pX, evtComp.NowPos.pY, 0);

								// Dictionary.Add throws if two components land on the same
								// position key.
								mEvtCompDic.Add(compKeyStr, evtComp);
						}
						else
						{
								// Non-zero types are block events with their own position and a
								// kind-specific payload. Monster and PlayerPK carry no extra
								// fields.
								posX = saveData.Get<byte>(false);
								posY = saveData.Get<byte>(false);

								blockEvt = new TClientBlockEvt(true);
								blockEvt.evtType = evtType;

								switch ((EStageEvtKind)evtType)
								{
										case EStageEvtKind.Monster:
										case EStageEvtKind.PlayerPK:
												break;

										case EStageEvtKind.RewardBox:
												blockEvt.praVal1 = saveData.Get<byte>(false);
												blockEvt.SetItemDataAy(1);
												blockEvt.itemDataAy[0].rewardItem = saveData.Get<TCommItemData>(blockEvt.itemDataAy[0].rewardItem, false);
												break;

										case EStageEvtKind.Chance:
												blockEvt.praVal1 = saveData.Get<ushort>(false);
												blockEvt.praVal2 = saveData.Get<byte>(false);
												blockEvt.SetItemDataAy(1);
												blockEvt.itemDataAy[0].rewardItem = saveData.Get<TCommItemData>(blockEvt.itemDataAy[0].rewardItem, false);
												break;

										case EStageEvtKind.SelChance:
												blockEvt.praVal1 = saveData.Get<ushort>(false);
												blockEvt.SetItemDataAy(2);
												for (int j = 0; j < 2; j++)
												{
														blockEvt.itemDataAy[j].praID = saveData.Get<ushort>(false);
														blockEvt.itemDataAy[j].isAdd = saveData.Get<byte>(false);
														blockEvt.itemDataAy[j].rewardItem = saveData.Get<TCommItemData>(blockEvt.itemDataAy[j].rewardItem, false);
												}
												break;
								}

								// Block-event components are numbered from 200 in read order;
								// type-0 entries don't advance compIdx. For example, the third
								// block event gets ID 202.
								evtComp.Init(compIdx + 200, posX, posY, blockEvt, mStageMap.GetBlockEvtImg(posX, posY));

								compKeyStr = GFunction.GetKeyStr(evtComp.NowPos.pX, evtComp.NowPos.pY, 0);

								mEvtCompDic.Add(compKeyStr, evtComp);

								compIdx++;
						}
				}

				//地圖角色
				ayCnt = saveData.Get<byte>(false);
				for (int i = 0; i < ayCnt; i++)
				{
						evtNpc = new Com_StageEvtChar();

						lastX = saveData.Get<byte>(false);
						lastY = saveData.Get<byte>(false);
						posX = saveData.Get<byte>(false);
						posY = saveData.Get<byte>(false);
						bVisible = saveData.Get<byte>(false) == 1;
						evtType = saveData.Get<byte>(false);

						if (evtType == 0)
						{
								evtID = saveData.Get<ushort>(false);
								stageEvtIdx = evtID - 100;

								if (GFunction.ChkIdxInAyRange(stageEvtIdx, GStageMgr.mStageStepData.stageEvtCompAy))
								{
										yield return evtNpc.Init(evtID, GStageMgr.mStageStepData.stageEvtCompAy[stageEvtIdx], mStageMap.mPanParentTrans);

										// Next(0, 2) excludes its upper bound, so the facing is
										// randomly 0 or 1.
										evtNpc.SetPos(posX, posY, (byte)GData.mRandomSeed.Next(0, 2));
								}
						}
						else
						{
								// NPCs of a non-zero type carry battle data (character, NPC type,
								// battle ID and move range) instead of a stage event reference.
								blockEvt = new TClientBlockEvt(true);
								blockEvt.evtType = evtType;
								blockEvt.battleData.charID = saveData.Get<ushort>(false);
								blockEvt.battleData.npcType = saveData.Get<byte>(false);
								blockEvt.battleData.battleID = saveData.Get<ushort>(false);
								blockEvt.battleData.moveRange = saveData.Get<byte>(false);

								yield return evtNpc.Init(evtID, posX, posY, blockEvt, mStageMap.mPanParentTrans);
						}

						// Visibility and last position are applied on both branches before the NPC
						// is stored.
						evtNpc.Visible = bVisible;
						evtNpc.SetLastPos(lastX, lastY);

						mEvtNpcList.Add(evtNpc);
				}

				//已取得的獎勵
				ayCnt = saveData.Get<ushort>(false);
				for (int i = 0; i < ayCnt; i++)
				{
						gotReward = new TStageGotReward(true);

						gotReward.posX = saveData.Get<byte>(false);
						gotReward.posY = saveData.Get<byte>(false);
						gotReward.evtIdx = saveData.Get<int>(false);
						gotReward.selIdx = saveData.Get<int>(false);
						gotReward.itemReward = saveData.Get<TCommItemData>(gotReward.itemReward, false);

						mItemGotList.Add(gotReward);
				}

				// Buffs and debuffs are serialized identically but restored into separate lists.
				ayCnt = saveData.Get<ushort>(false);
				for (int i = 0; i < ayCnt; i++)
				{
						buff = new TStageBuff();
						buff = saveData.Get<TStageBuff>(buff, false);

						mBuffList.Add(buff);
				}

				ayCnt = saveData.Get<ushort>(false);
				for (int i = 0; i < ayCnt; i++)
				{
						buff = new TStageBuff();
						buff = saveData.Get<TStageBuff>(buff, false);

						mDeBuffList.Add(buff);
				}

				// The list is emptied first so that restored process events don't add to any left
				// over.
				ClearProcEvtList();

				ayCnt = saveData.Get<ushort>(false);
				if (ayCnt > 0)
				{
						for (int i = 0; i < ayCnt; i++)
						{
								procEvt = new TProcEvt(true);

								procEvt.procType = saveData.Get<int>(false);
								procEvt.procPra1 = saveData.Get<int>(false);
								procEvt.procPra2 = saveData.Get<int>(false);
								procEvt.itemData = saveData.Get<TCommItemData>(procEvt.itemData, false);

								mProcEvtList.Add(procEvt);
						}
				}

				// A saved value of 4 falls back to 3 when BattleMemory reports no saved normal
				// battle.
				if (saveState == 4 && !BattleMemory.isSaveBattle(EBattle.Normal))
				{
						saveState = 3;
				}

				// States other than the three cases below only run the common steps that follow
				// the switch.
				switch ((EStageSaveState)saveState)
				{
						case EStageSaveState.AdvMapBattle:
								GStageMgr.mNowInBattle = true;
								BattleSys.BattleSysStart();
								BattleSys.SetBattleRestart();
								CoroutineManager.StartCoroutineEx(BattleSys.LoadBattle(false), false);
								break;

						case EStageSaveState.AdvMapBattleEnd:
								// Only this state reads one more byte, placed after the process
								// events.
								GStageMgr.mBattleWinLose = saveData.Get<byte>(false);
								DelayDoProcEvt();
								break;

						// The plain map state discards the saved trigger type and NPC index,
						// unlocks the UI locked earlier and starts the player's turn.
						case EStageSaveState.AdvMap:
								mNowTrigType = EStageEvtCmpType.None;
								mNowNpcIdx = -1;
								ShowMap(true, true);
								MonoSingleton<UI_Explore>.Inst.UnLock();
								StartPlayerTurn();
								break;
				}

				// These steps run for every saved state.
				ShowNextMainEvt();
				GStageMgr.mNowInAdvMap = true;

				// The packet is cleared only after its last field has been read.
				saveData.Clear();
		}
}
