/*
 * Turns the player's movement and stage triggers into a queue of event steps that is then run.
 * ProcPlayerMove walks the auto-move path tile by tile and checks, in this order, for an obstacle,
 * the current main event, an enabled NPC and an enabled component. Each matching Trig method
 * queues its steps with AddProc through its Proc method, and DoProcEvt then runs the queue.
 * mPlayerTrigStop is reset on every tile and set by some random events, and it decides whether the
 * walk stops at a triggered tile. AddGotItem records rewards or changes basic resources, and
 * GlobalCompAction queues the stage-wide component.
 */
using UnityEngine;
using System;

public partial class GStageAdvMgr : MonoBehaviour {
	#region function
	/// <summary>
	/// Hides the path range, then asks the player object for a random position between minRange and
	/// maxRange. If the returned string cannot be parsed, it returns without moving the player, and
	/// the path range stays hidden.
	/// </summary>
	void PlayerRndTransmission( int minRange , int maxRange ){
		string tranPosStr;
		int posX;
		int posY;

		PlayerShowPathRange( false );

		tranPosStr = mPlayer.FindRandomTransPos( minRange , maxRange );
		posX = 0;
		posY = 0;
		if( GFunction.GetPosFromStr( tranPosStr , ref posX , ref posY ) == false ){
			return;
		}

		PlayCharTransmission( 0 , posX , posY );
	}

	void ProcPlayerMove( int posX , int posY ){
		// Clears the queue first so that steps left over from an earlier trigger are not run again
		// with this move.
		ClearProcEvtList();

		string[] autoMovePosAy = mPlayer.FindAutoMovePath( posX , posY , 0 );
		int autoPathCnt = 0;

		TClientBlockEvt playerBlkEvt = mPlayer.BlkEvt;
		// With npcType 2 the loop starts at the last path entry, so only the destination is
		// checked. For example, a 5-entry path checks only index 4.
		if( playerBlkEvt.battleData.npcType == 2 ){
			autoPathCnt = autoMovePosAy.Length - 1;
		}

		int pathX = 0;
		int pathY = 0;

		//移動ルート上にイベントがあるかチェック
		for( ; autoPathCnt < autoMovePosAy.Length ; autoPathCnt++ ){
			GFunction.GetPosFromStr( autoMovePosAy[ autoPathCnt ] , ref pathX , ref pathY );
			// The target is set before the checks because the random-event steps queue PosSet from
			// mPlayer.TargetPos, which must be this tile. The stop flag is reset so a stop from an
			// earlier tile does not carry over.
			mPlayer.SetTargetPos( pathX , pathY );
			mPlayerTrigStop = false;

			// An obstacle queues a move onto the tile, a hit and a bounce back, and then ends the
			// walk so later tiles are never examined.
			if( ChkIsObs( pathX , pathY ) ){
				AddProc( (int)(EStageEvtProcIdx.PosSet) , pathX , pathY );
				AddProc( (int)(EStageEvtProcIdx.ObsHit) , pathX , pathY );
				AddProc( (int)(EStageEvtProcIdx.ObsBack) , pathX , pathY );
				break;
			}
			
			//メインイベント発生チェック
			if( TrigMainEvt( pathX , pathY ) == true ){
				break;
			}

			//エネミーとの接触チェック
			if( TrigNpcEvt( pathX , pathY ) == true ){
				// A trigger that does not set mPlayerTrigStop lets the walk go on, and continue
				// skips the end-of-path PosSet below.
				if( mPlayerTrigStop == true ){
					break;
				}
				continue;
			}
			
			//コンポーネントイベントがあるかをチェック
			if( TrigCompEvt( pathX , pathY ) == true ){
				if( mPlayerTrigStop == true ){
					break;
				}
				continue;
			}
			
			// Only the final tile queues a plain PosSet, and only when nothing triggered there.
			// Intermediate tiles with no event queue nothing.
			if( autoPathCnt >= autoMovePosAy.Length - 1 ){
				AddProc( (int)(EStageEvtProcIdx.PosSet) , pathX , pathY );
			}
		}
		
		DoProcEvt();
	}

	bool TrigMainEvt( int posX , int posY ){
		// Only the main event at mNowMainEvtIdx can fire. If that index is out of range, no main
		// event triggers.
		if( GFunction.ChkIdxInAyRange< TStageEvtComp >( mNowMainEvtIdx , GStageMgr.mStageStepData.mainEvtCompAy ) == false ){
			return false;
		}

		if( posX != GStageMgr.mStageStepData.mainEvtCompAy[ mNowMainEvtIdx ].posX ){
			return false;
		}

		if( posY != GStageMgr.mStageStepData.mainEvtCompAy[ mNowMainEvtIdx ].posY ){
			return false;
		}

		ProcMainEvt();

		return true;
	}

	void ProcMainEvt(){
		if( GFunction.ChkIdxInAyRange< TStageEvtComp >( mNowMainEvtIdx , GStageMgr.mStageStepData.mainEvtCompAy ) == false ){
			return;
		}

		// Queues an image step with kind 4, moves onto the event's tile and starts the main event.
		// Then, for each nonzero praValAy slot, it queues an SE step, a battle with its end, and
		// another SE step.
		AddProc( (int)(EStageEvtProcIdx.Image) , 4 , -1 );
		AddProc( (int)(EStageEvtProcIdx.PosSet) , (int)GStageMgr.mStageStepData.mainEvtCompAy[ mNowMainEvtIdx ].posX , (int)GStageMgr.mStageStepData.mainEvtCompAy[ mNowMainEvtIdx ].posY );
		AddProc( (int)(EStageEvtProcIdx.MainEvtStart) , 0 , 0 );

		// praValAy slot 0 and slot 2 hold story (AVG) steps around the battle in slot 1; a zero in
		// any slot skips that step.
		if( GStageMgr.mStageStepData.mainEvtCompAy[ mNowMainEvtIdx ].praValAy[ 0 ] != 0 ){
			AddProc( (int)(EStageEvtProcIdx.SE) , (int)GStageMgr.mStageStepData.mainEvtCompAy[ mNowMainEvtIdx ].praValAy[ 0 ] , 0 );
		}

		if( GStageMgr.mStageStepData.mainEvtCompAy[ mNowMainEvtIdx ].praValAy[ 1 ] != 0 ){
			AddProc( (int)(EStageEvtProcIdx.Battle) , (int)GStageMgr.mStageStepData.mainEvtCompAy[ mNowMainEvtIdx ].praValAy[ 1 ] , 0 );
			AddProc( (int)(EStageEvtProcIdx.BattleEnd) , 0 , 0 );
		}

		if( GStageMgr.mStageStepData.mainEvtCompAy[ mNowMainEvtIdx ].praValAy[ 2 ] != 0 ){
			AddProc( (int)(EStageEvtProcIdx.SE) , (int)GStageMgr.mStageStepData.mainEvtCompAy[ mNowMainEvtIdx ].praValAy[ 2 ] , 0 );
		}

		// If the next main event is Middle, only the event ends. Otherwise a BGM step and StepClr
		// close the stage step.
		if( GetNextMainEvtKind() == EStageEvtKind.Middle ){
			AddProc( (int)(EStageEvtProcIdx.EventEnd) , 0 , 0 );
		}else {
			AddProc( (int)(EStageEvtProcIdx.BGM) , 0 , 0 );
			AddProc( (int)(EStageEvtProcIdx.StepClr) , 0 , 0 );
		}
	}

	bool TrigNpcEvt( int posX , int posY ){
		int npcCnt = 0;

		//添え字を並び替える
		SortEvtNpcList();

		// The list is re-sorted on every call, so the first enabled NPC in sorted order on this
		// tile wins. mNowNpcIdx keeps its index, or -1 when none matches.
		while( npcCnt < mEvtNpcList.Count ){
			if( posX != (int)mEvtNpcList[ npcCnt ].NowPos.pX ){
				npcCnt++;
				continue;
			}

			if( posY != (int)mEvtNpcList[ npcCnt ].NowPos.pY ){
				npcCnt++;
				continue;
			}

			if( mEvtNpcList[ npcCnt ].Enable == false ){
				npcCnt++;
				continue;
			}

			mNowNpcIdx = npcCnt;

			ProcTrigNpcEvt();

			return true;
		}

		mNowNpcIdx = -1;
		return false;
	}

	void ProcTrigNpcEvt(){
		if( GFunction.ChkIdxInBetterList< Com_StageEvtChar >( mNowNpcIdx , mEvtNpcList ) == false ){
			return;
		}

		// The image step carries kind 2 and the NPC index. A random-event NPC then uses its block
		// event, and any other NPC runs its state list.
		AddProc( (int)(EStageEvtProcIdx.Image) , 2 , mNowNpcIdx );

		if( mEvtNpcList[ mNowNpcIdx ].IsRndEvt == true ){
			ProcTrigRndEvt( mEvtNpcList[ mNowNpcIdx ].BlkEvt );
		}else {
			ProcTrigState( mEvtNpcList[ mNowNpcIdx ] );
		}
	}

	bool TrigCompEvt( int posX , int posY ){
		// Components are keyed by their tile position with 0 as the third key argument, and
		// disabled components do not trigger.
		string evtIdxStr = GFunction.GetKeyStr( posX , posY , 0 );

		if( mEvtCompDic.ContainsKey( evtIdxStr ) == false ){
			return false;
		}

		if( mEvtCompDic[ evtIdxStr ].Enable == false ){
			return false;
		}

		ProcTrigCompEvt( posX , posY );
		return true;
	}

	//コンポーネントのイベントの発動
	void ProcTrigCompEvt( int posX , int posY ){
		string evtIdxStr = GFunction.GetKeyStr( posX , posY , 0 );

		if( mEvtCompDic.ContainsKey( evtIdxStr ) == false ){
			return;
		}

		// The image step uses the component's type as its kind.
		AddProc( (int)(EStageEvtProcIdx.Image) , (int)mEvtCompDic[ evtIdxStr ].CompType , -1 );

		if( mEvtCompDic[ evtIdxStr ].IsRndEvt == true ){
			ProcTrigRndEvt( mEvtCompDic[ evtIdxStr ].BlkEvt , posX , posY );
		}else {
			//進撃停止
			AddProc( (int)(EStageEvtProcIdx.PosSet) , (int)mPlayer.TargetPos.pX , (int)mPlayer.TargetPos.pY );

			if( mEvtCompDic[ evtIdxStr ].CompType == EStageEvtCmpType.RewardBox ){
				AddProc( (int)(EStageEvtProcIdx.EventClr) , 0 , 0 );
			}
			ProcTrigState( mEvtCompDic[ evtIdxStr ] );
		}

		// PosDelay is queued after both branches, with the component type and the tile's key
		// number.
		AddProc( (int)(EStageEvtProcIdx.PosDelay) , (int)mEvtCompDic[ evtIdxStr ].CompType , GFunction.GetKeyNum( posX , posY ) );
	}

	void ProcTrigRndEvt( TClientBlockEvt blkEvt , int posX = 0 , int posY = 0  ){
		// The block event's evtType selects the kind. Kinds not listed here queue nothing, and the
		// default posX and posY of 0 are used only by SelChance.
		EStageEvtKind rndEvtKind = (EStageEvtKind)blkEvt.evtType;

		switch( rndEvtKind ){
		case EStageEvtKind.PlayerPK:
			// When GData.mSearchTeamTimesChk is 1 or more, the PK event queues nothing and the
			// walk continues.
			if( GData.mSearchTeamTimesChk >= 1 ){
				break;
			}
			mPlayerTrigStop = true;
			AddProc( (int)(EStageEvtProcIdx.PosSet) , (int)mPlayer.TargetPos.pX , (int)mPlayer.TargetPos.pY );
			AddProc( (int)(EStageEvtProcIdx.PlayerPKShow) , 0 , 0 );
			AddProc( (int)(EStageEvtProcIdx.PlayerPKBattle) , 0 , 0 );
			break;
		case EStageEvtKind.Monster:
			mPlayerTrigStop = true;
			AddProc( (int)(EStageEvtProcIdx.PosSet) , (int)mPlayer.TargetPos.pX , (int)mPlayer.TargetPos.pY );
			AddProc( (int)(EStageEvtProcIdx.EnemyStart) , (int)mPlayer.TargetPos.pX , (int)mPlayer.TargetPos.pY );
			AddProc( (int)(EStageEvtProcIdx.Battle) , (int)blkEvt.battleData.battleID , 0 );
			AddProc( (int)(EStageEvtProcIdx.BattleEnd) , 0 , 0 );
			AddProc( (int)(EStageEvtProcIdx.EventEnd) , 0 , 0 );
			break;
		case EStageEvtKind.RewardBox:
			AddProc( (int)(EStageEvtProcIdx.PosSet) , (int)mPlayer.TargetPos.pX , (int)mPlayer.TargetPos.pY );
			AddProc( (int)(EStageEvtProcIdx.EventClr) , 0 , 0 );
			AddProc( (int)EStageEvtProcIdx.RewardBox , -1 , 0 , blkEvt.itemDataAy[ 0 ].rewardItem );
			break;
		case EStageEvtKind.Chance:
				// Whether the walk stops depends on ChkStopBuff for the first reward item, which
				// must exist in itemDataAy. RewardBox and SelChance leave the stop flag false, so
				// the walk continues after them.
				mPlayerTrigStop = ChkStopBuff( blkEvt.itemDataAy[0].rewardItem );

				AddProc( (int)(EStageEvtProcIdx.PosSet) , (int)mPlayer.TargetPos.pX , (int)mPlayer.TargetPos.pY );

				AddProc( (int)(EStageEvtProcIdx.EventTalk) , 0 , 0 );

				AddProc( (int)EStageEvtProcIdx.Encount , blkEvt.praVal1 , blkEvt.praVal2 , blkEvt.itemDataAy[ 0 ].rewardItem );
			break;
		case EStageEvtKind.SelChance:
				AddProc( (int)(EStageEvtProcIdx.PosSet) , (int)mPlayer.TargetPos.pX , (int)mPlayer.TargetPos.pY );

				AddProc( (int)(EStageEvtProcIdx.EventTalk) , 0 , 0 );

				AddProc( (int)(EStageEvtProcIdx.EncountShow) , posX , posY );
			break;
		}
	}

	void ProcTrigState( Com_StageEvtComp procComp ){
		int stateIdx;

		// Resets mNeedBackAdv and then runs at most one state: the first enabled state with
		// stateType 2, followed by PreProcBackAdv. If no state matches, the flag stays false.
		mNeedBackAdv = false;

		for( stateIdx = 0 ; stateIdx < procComp.StateAy.Length ; stateIdx++ ){
			if( procComp.StateAy[ stateIdx ].Enable == false ){
				continue;
			}

			if( procComp.StateAy[ stateIdx ].stateType != 2 ){
				continue;
			}

			ProcEvtIdx( procComp , stateIdx );

			//アドベンチャーが終了し、戦闘に入っているかのフラグを設置
			PreProcBackAdv();

			break;
		}
	}

	void AddGotItem( byte posX , byte posY , TCommItemData itemData , int evtIdx = -1, int selIdx = -1, bool isAdd = true ){
		TStageGotReward addGotData;
		int addRes;

		// For the listed kinds, the position, event index, selection index and item are recorded.
		// The second item parameter is scaled by mExploreBonus, so 10 with a bonus of 2 is stored
		// as 20.
		addGotData = new TStageGotReward( true );
		//取得アイテム
		ECommItmKind addItem = (ECommItmKind)itemData.itemKind;
		switch( addItem ){
		case ECommItmKind.Coin:
		case ECommItmKind.Money:
		case ECommItmKind.Character:
		case ECommItmKind.Item:
		case ECommItmKind.GachaTicket:
		case ECommItmKind.EnergyCharge:
		case ECommItmKind.Armor:
		case ECommItmKind.Weapon:
				addGotData.posX = posX;
				addGotData.posY = posY;
				addGotData.evtIdx = evtIdx;
				addGotData.selIdx = selIdx;
				addGotData.itemReward.itemKind = itemData.itemKind;
				addGotData.itemReward.itemRarity = itemData.itemRarity;
				addGotData.itemReward.itemPraAy[0] = itemData.itemPraAy[0];
				//取得した経験値の倍率
				addGotData.itemReward.itemPraAy[1] = itemData.itemPraAy[1] * mExploreBonus;

				mItemGotList.Add( addGotData );
            break;

		case ECommItmKind.BasicRes:
				//増減する量
				addRes = itemData.itemPraAy[ 1 ] * ( isAdd == false ? -1 : 1 );

				if( itemData.itemPraAy[ 0 ] == 0 ){
					if( addRes != 0 ){
						// IsAddRes is set only for a nonzero amount, but CheckedAddRes is still
						// called with a zero amount.
						IsAddRes = true;
					}
					CheckedAddRes( addRes , 0 , false );
				}else if( itemData.itemPraAy[ 0 ] == 1 ){
					if( addRes != 0 ){
						IsAddRes = true;
					}
					CheckedAddRes( 0 , addRes , false );
				}
			break;
		// These kinds are accepted but produce no record or resource change.
		case ECommItmKind.PlayerExp:
			break;
		case ECommItmKind.Buff:
			break;
		case ECommItmKind.GachaItem:
			break;
		case ECommItmKind.StageItem:
			break;
		case ECommItmKind.CharSkill:
			break;
		case ECommItmKind.GambleBox:
			break;
		}
	}
	/// <summary>
	/// The global component action.
	/// グローバルスクリプトアクション
	/// </summary>
	void GlobalCompAction(){
		// GLOBAL_EVT_KEY is the tile key of the stage-wide component, which stands off the map.
		if( mEvtCompDic.ContainsKey( GLOBAL_EVT_KEY ) == false ){
			return;
		}

		// The trigger type is set to Global before the state is queued.
		mNowTrigType = EStageEvtCmpType.Global;

		//上書きを防ぐ
		ClearProcEvtList();
		ProcEvtState( mEvtCompDic[ GLOBAL_EVT_KEY ] );

		//アドベンチャーが終了し、戦闘に入っているかのフラグを設置
		PreProcBackAdv();

		// Unlike ProcPlayerMove, the queue is started through DelayDoProcEvt instead of DoProcEvt.
		DelayDoProcEvt();
	}
	#endregion
}
