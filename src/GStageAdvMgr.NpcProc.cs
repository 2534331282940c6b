/*
 * Runs the enemy phase of a stage turn. NextNpcAction scans mEvtNpcList from the NPC after the
 * last one handled; for each actable NPC it clears the shared mProcEvtList and refills it, either
 * by ProcNpcAutoMove chasing the player (random-event NPCs) or by ProcEvtState checking scripted
 * conditions. The first NPC that queues any step gets the view moved to it and the scan pauses;
 * once none remain, the view returns to the player and StartPlayerTurn follows. The AddProc
 * overloads append typed steps to mProcEvtList, and DoBattleLose steps back whichever side was
 * acting when a battle was lost.
 */
using DG.Tweening;
using System;
using UnityEngine;

public partial class GStageAdvMgr : MonoBehaviour {
	#region NPC回合(一般)
	///<summary> 依序找出下一個可行動的敵並處理其回合，全部結束後換回玩家回合。 </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void NextNpcAction() {
		mNowTrigType = EStageEvtCmpType.Npc;
		// Advancing first lets each call resume just past the NPC that acted last instead of
		// rescanning it.
		mNowNpcIdx++;
		for (int i = mNowNpcIdx; i < mEvtNpcList.Count; i++) {
			if (!mEvtNpcList[i].Actable)
				continue;
			mNowNpcIdx = i;
			// Clearing per NPC makes the Count check below reflect only this NPC's queued steps.
			ClearProcEvtList();
			if (mEvtNpcList[i].IsRndEvt)
				ProcNpcTrigRnd();
			else
				ProcNpcTrigEvt();
			// An NPC that queues nothing is passed over and the scan continues with the next one.
			if (mProcEvtList.Count > 0) {
				MoveViewToNextNpc();
				return;
			}
		}
		// Reached only when no later NPC queued a step, so the index is parked outside the list
		// before handing control back.
		mNowNpcIdx = -2;
		mStageMap.MoveViewPos((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY,
		                      StartPlayerTurn);
	}
	
	///<summary> 敵每單位自動移動處理。 </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void ProcNpcAutoMove(TPoint tarPos, Com_StageEvtChar actNpc) {
		int procPosX = 0, procPosY = 0;
		int priPosX = (int)actNpc.NowPos.pX, priPosY = (int)actNpc.NowPos.pY;
		bool isChgX = false, isChgY = false;
		// The path comes back as position strings that GetPosFromStr parses one cell at a time.
		string[] autoMovePath = actNpc.FindAutoMovePath((int)tarPos.pX, (int)tarPos.pY, mStageMap.MapRange);
		TPoint obsPos, lastObsPos = new TPoint(-1, -1);
		int pathIdx = 0;
		// For npcType 2 only the last path cell is visited, so the NPC goes straight to its end
		// point with no corner steps.
		if (actNpc.BlkEvt.battleData.npcType == 2)
			pathIdx = Math.Max(0, autoMovePath.Length - 1);
		for (; pathIdx < autoMovePath.Length; pathIdx++) {
			GFunction.GetPosFromStr(autoMovePath[pathIdx], ref procPosX, ref procPosY);
			// isChgX and isChgY latch once a cell differs from the last queued corner on that
			// axis; both being set means the path turned.
			if (!isChgX)
				isChgX = (priPosX != procPosX);
			if (!isChgY)
				isChgY = (priPosY != procPosY);
			
			if (pathIdx == autoMovePath.Length - 1) {
				// The target is recorded from the path's end even when that end falls short of
				// tarPos.
				actNpc.SetTargetPos(procPosX, procPosY);
				if (procPosX == (int)tarPos.pX && procPosY == (int)tarPos.pY) {
					if (actNpc.IsRndEvt) {
						// With battleID 0 the arrival queues nothing at all.
						if (actNpc.BlkEvt.battleData.battleID != 0) {
							// Example: from (0,0) along (1,0),(1,1), both axes have changed by
							// (1,1), so the corner (1,0) is queued first; npcType 2 skips this
							// because it jumps.
							if (isChgX && isChgY && actNpc.BlkEvt.battleData.npcType != 2) {
								AddProc(14, priPosX, priPosY);
								isChgX = false;
								isChgY = false;
							}
							AddProc(14, procPosX, procPosY);
							AddProc(11, procPosX, procPosY);
							// Only step 3 carries data here, the battle ID; steps 4 and 7 take
							// zeros.
							AddProc(3, (int)actNpc.BlkEvt.battleData.battleID, 0);
							AddProc(4, 0, 0);
							AddProc(7, 0, 0);
						}
					} else if (actNpc.BlkEvt.battleData.npcType == 2) {
						AddProc(14, procPosX, procPosY);
					} else if (pathIdx > 0) {
						AddProc(14, priPosX, priPosY);
					}
				} else if (actNpc.BlkEvt.battleData.npcType == 2 ||
				           actNpc.BlkEvt.battleData.npcType == 3 ||
				           !ChkIsObs(procPosX, procPosY)) {
					// A path end short of the target is moved to only for npcType 2 or 3, or when
					// the cell is not an obstacle.
					if (isChgX && isChgY) {
						AddProc(14, priPosX, priPosY);
						isChgX = false;
						isChgY = false;
					}
					AddProc(14, procPosX, procPosY);
				}
			} else if (isChgX && isChgY) {
				// 轉彎時先移動到轉角
				AddProc(14, priPosX, priPosY);
				isChgX = false;
				isChgY = false;
			}
			
			// Obstacles are handled on every visited cell, not just the end.
			if (ChkIsObs(procPosX, procPosY)) {
				obsPos = mStageMap.GetObsRelate(procPosX, procPosY);
				switch ((EStageNpcType)actNpc.BlkEvt.battleData.npcType) {
					case EStageNpcType.Dash:
						obsPos = mStageMap.GetObsRelate(procPosX, procPosY);
						// GetObsRelate maps a cell to its obstacle, so consecutive cells of one
						// obstacle are removed or broken only once.
						if (obsPos != lastObsPos)
							mStageMap.RemoveObsComp(procPosX, procPosY);
						break;
					case EStageNpcType.Break:
						if (obsPos != lastObsPos) {
							AddProc(14, procPosX, procPosY);
							AddProc(15, procPosX, procPosY);
						}
						break;
				}
				// lastObsPos changes only on obstacle cells, so an obstacle reached again after
				// open cells is treated as new.
				lastObsPos = obsPos;
			}
			// The previous cell becomes the corner candidate for the next iteration's turn check.
			priPosX = procPosX;
			priPosY = procPosY;
		}
	}
	#endregion
	
	#region 回合觸發
	///<summary> 敵觸發隨機事件。 </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void ProcNpcTrigRnd() {
		// The chase target is always the player's current position.
		if (GFunction.ChkIdxInBetterList(mNowNpcIdx,
		                                 mEvtNpcList)) ProcNpcAutoMove(mPlayer.NowPos,
		                                                               mEvtNpcList[mNowNpcIdx]);
	}
	
	///<summary> 敵觸發一般事件。 </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void ProcNpcTrigEvt() {
		if (GFunction.ChkIdxInBetterList(mNowNpcIdx,
		                                 mEvtNpcList)) {
			ProcEvtState(mEvtNpcList[mNowNpcIdx]);
			// Runs after the state checks, which reset mNeedBackAdv first.
			PreProcBackAdv();
		}
	}
	#endregion
	
	#region 戰鬥(初始化、敗北)
	/// <summary> 戰鬥敗北後將行動單位退回上一個位置並重新顯示地圖。 </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void DoBattleLose() {
		if (IsPlayerTurn) {
			ShowNextMainEvt();
			// The player steps back to its previous position and a fresh player turn starts.
			mPlayer.GoLastPos();
			StartPlayerTurn();
		} else if (GFunction.ChkIdxInBetterList(mNowNpcIdx,
		                                        mEvtNpcList)) {
			mEvtNpcList[mNowNpcIdx].GoLastPos();
			// Moving the processing index to the list's end places it past any steps this NPC
			// still had queued.
			mNowProcEvtIdx = mProcEvtList.Count;
		}
		// The map is shown again in both branches.
		ShowMap(true, true);
	}	
	#endregion
	
	#region 事件功能
	///<summary> 增加一個觸發事件。 </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void AddProc(int procType, int procPra1, int procPra2) {
		// The constructor is relied on to allocate itemData.itemPraAy with at least two slots.
		TProcEvt pTmpca = new TProcEvt(true);
		pTmpca.procType = procType;
		pTmpca.procPra1 = procPra1;
		pTmpca.procPra2 = procPra2;
		mProcEvtList.Add(pTmpca);
	}
	
	///<summary> 自動整理參數格式並增加觸發事件。 </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void AddProc(int procType, int procPra1, int procPra2, int itemKind, int itemRarity, int itemPra1, int itemPra2) {
		TProcEvt pTmp = new TProcEvt(true);
		pTmp.procType = procType;
		pTmp.procPra1 = procPra1;
		pTmp.procPra2 = procPra2;
		// The byte casts keep only the low 8 bits, e.g. 300 becomes 44.
		pTmp.itemData.itemKind = (byte)itemKind;
		pTmp.itemData.itemRarity = (byte)itemRarity;
		pTmp.itemData.itemPraAy[0] = itemPra1;
		pTmp.itemData.itemPraAy[1] = itemPra2;
		mProcEvtList.Add(pTmp);
	}
	
	///<summary> 自動轉換參數並重新呼叫 AddProc()。 </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void AddProc(int procType, int procPra1, int procPra2, TCommItemData itemData) {
		AddProc(procType, procPra1, procPra2, 
		        (int)itemData.itemKind, (int)itemData.itemRarity, 
		        itemData.itemPraAy[0], itemData.itemPraAy[1]
		       );
	}

	///<summary> Queues a step of an event's script under its step kind. </summary>
	private void AddProc(EStageGameCmd cmd, int procPra1, int procPra2) {
		// The enum's numeric value becomes the step type, so both overload families fill the same
		// list.
		AddProc((int)cmd, procPra1, procPra2);
	}

	private void AddProc(EStageGameCmd cmd, int procPra1, int procPra2, int itemKind, int itemRarity, int itemPra1, int itemPra2) {
		AddProc((int)cmd, procPra1, procPra2, itemKind, itemRarity, itemPra1, itemPra2);
	}
	#endregion
	
	#region 功能 -> 物件狀態
	/// <summary>
	///  依序檢查物件的情境事件狀態，條件達成者執行其事件。
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void ProcEvtState(Com_StageEvtComp procComp) {
		// Cleared here so only the events run by this call can set it again.
		mNeedBackAdv = false;
		// The loop walks a separate array filled at entry, so its length and order stay fixed even
		// if ProcEvtIdx replaces procComp.StateAy.
		TStageEvtState[] stateCpy = new TStageEvtState[procComp.StateAy.Length];
		System.Array.Copy(procComp.StateAy,
		                  stateCpy,
		                  stateCpy.Length);
		TPoint tarPos = new TPoint(true);
		for (int orgStateCntI = 0; orgStateCntI < stateCpy.Length; orgStateCntI++) {
			// Every enabled state whose condition holds runs its event, so several may fire in one
			// call.
			if ((stateCpy[orgStateCntI].Enable) == false)
				continue;
			EStageEvtStateType nowType = (EStageEvtStateType)stateCpy[orgStateCntI].stateType;
			switch (nowType) {
				case EStageEvtStateType.Normal:
					ProcEvtIdx(procComp, orgStateCntI);
					break;
				case EStageEvtStateType.ChkPraVal:
					if (ChkCounter(stateCpy[orgStateCntI].praValAy[0],
					               stateCpy[orgStateCntI].praValAy[1],
					               stateCpy[orgStateCntI].praValAy[2]))
						ProcEvtIdx(procComp, orgStateCntI);
					break;
				case EStageEvtStateType.ChkBoxNum:
					// Fires only when the count of reward boxes equals praValAy[0] exactly.
					if (GetCompNumByType(EStageEvtCmpType.RewardBox)
					    == stateCpy[orgStateCntI].praValAy[0])
						ProcEvtIdx(procComp, orgStateCntI);
					break;
				case EStageEvtStateType.SeeBox:
					if (GFunction.ChkIdxInBetterList(mNowNpcIdx,
					                                 mEvtNpcList)) {
						GetCompPosByType(EStageEvtCmpType.RewardBox, ref tarPos);
						if (mEvtNpcList[mNowNpcIdx].TargetPos == tarPos) {
							// Step 11 for the seen position is queued before the state's own event
							// steps.
							AddProc(11, (int)tarPos.pX, (int)tarPos.pY);
							ProcEvtIdx(procComp, orgStateCntI);
						}
					}
					break;
				case EStageEvtStateType.SeeComp:
					if (GFunction.ChkIdxInBetterList(mNowNpcIdx,
					                                 mEvtNpcList)) {
						// The component is looked up by praValAy[0] plus 100.
						GetCompPosByID(stateCpy[orgStateCntI].praValAy[0] + 100, ref tarPos);
						if (mEvtNpcList[mNowNpcIdx].TargetPos == tarPos) {
							AddProc(11, (int)tarPos.pX, (int)tarPos.pY);
							ProcEvtIdx(procComp, orgStateCntI);
						}
					}
					break;
				case EStageEvtStateType.SeePlayer:
					// Unlike the box and component checks, seeing the player queues no step 11
					// before the event.
					if (GFunction.ChkIdxInBetterList(mNowNpcIdx,
					                                 mEvtNpcList) &&
					    mEvtNpcList[mNowNpcIdx].TargetPos == mPlayer.NowPos)
						ProcEvtIdx(procComp, orgStateCntI);
					break;
			}
		}
	}
	#endregion
}
