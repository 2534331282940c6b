using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GStageAdvMgr : MonoBehaviour {
	// mNowTurn before the first turn of a map; 0 is the player's turn and 1 the NPCs'.
	const int _TURN_NONE = -1;
	// The main event the player starts on.
	const int _NOW_COMP_INFO = 0;

	bool mNowLockCtrl;

	public static IEnumerator LoadRes() {
        if (mInst == null) {
			GameObject tmpObj = null;
			ResObj resObj = new ResObj();
			yield return MonoSingleton<RMS>.Inst.LoadEx(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(103530), resObj, null, null);
			if(resObj.loadedObj != null) {
				tmpObj = Instantiate(resObj.loadedObj) as GameObject;
				mInst = NGUITools.AddMissingComponent<GStageAdvMgr>(tmpObj);
				mInst.mStageMap = NGUITools.AddMissingComponent<Com_StageMap>(tmpObj);
				mInst.mItemGotList = new BetterList<TStageGotReward>();
				mInst.mBuffList = new BetterList<TStageBuff>();
				mInst.mDeBuffList = new BetterList<TStageBuff>();
			}
		}
    }
	IEnumerator LoadMapRes(int mapID, int bgID, bool isPlayChapter) {
		mNowTurn = _TURN_NONE;
		yield return LoadEvtComp();
		AddWalkedPos(GStageMgr.mStageStepData.mainEvtCompAy[_NOW_COMP_INFO].posX, GStageMgr.mStageStepData.mainEvtCompAy[_NOW_COMP_INFO].posY);
		mNowMainEvtIdx = _NOW_COMP_INFO + 1;
		mStageMap.TransMapInit();
		yield return mStageMap.LoadStageMap(mapID, bgID);
		yield return null;
		InitAdvMapEvt();
		yield return null;
#if true
		yield return MonoSingleton<UI_Explore>.Inst.LoadUI();
		yield return null;
		SetTeamSkillVal();
#endif
		if(isPlayChapter) {
			mExploreBonus = GFunction.GetExploreBonus();	//only set ExploreBonus when Explore's triggerred
		}
		mNowLockCtrl = false;
		GStageMgr.mNowInAdvMap = true;
		MonoSingleton<UI_Explore>.Inst.EnableUpdate = true;
	}

	/// <summary>
	/// Starts a new map from nothing: no step, trigger or character of the previous map is kept.
	/// </summary>
	IEnumerator LoadEvtComp() {
		ClearProcEvtList();
		mNowTrigType = EStageEvtCmpType.None;
		mNowNpcIdx = -1;
		foreach (Com_StageEvtComp evtComp in mEvtCompDic.Values) {
			evtComp.Clear();
		}
		mEvtCompDic.Clear();
		for (int i = 0; i < mEvtNpcList.Count; i++) {
			mEvtNpcList[i].Clear();
		}
		mEvtNpcList.Release();
		yield return null;
	}

	/// <summary>
	/// Places the player on the start event and the stage step's components and characters on the
	/// loaded map, then the events the server rolled for it (see ReceiveAdvEvtList). Components are
	/// keyed by their tile, as LoadStepData does; models load in the background.
	/// </summary>
	void InitAdvMapEvt() {
		TStageEvtComp startComp = GStageMgr.mStageStepData.mainEvtCompAy[_NOW_COMP_INFO];
		mStageMap.SetViewPos(startComp.posX, startComp.posY);

		mPlayer = new Com_StageEvtChar();
		CoroutineManager.StartCoroutineEx(mPlayer.Init(startComp.posX, startComp.posY, 0, mStageMap.mPanParentTrans), false);

		// Stage event IDs are offset by 100, as in LoadStepData.
		for (int i = 0; i < GStageMgr.mStageStepData.stageEvtCompAy.Length; i++) {
			TStageEvtComp cmpData = GStageMgr.mStageStepData.stageEvtCompAy[i];
			if ((EStageEvtCmpType)cmpData.compType == EStageEvtCmpType.Npc) {
				Com_StageEvtChar evtNpc = new Com_StageEvtChar();
				CoroutineManager.StartCoroutineEx(evtNpc.Init(i + 100, cmpData, mStageMap.mPanParentTrans), false);
				mEvtNpcList.Add(evtNpc);
			} else {
				Com_StageEvtComp evtComp = new Com_StageEvtComp();
				evtComp.Init(i + 100, cmpData, mStageMap.GetBlockEvtImg(cmpData.posX, cmpData.posY));
				mEvtCompDic[GFunction.GetKeyStr(cmpData.posX, cmpData.posY, 0)] = evtComp;
			}
		}

		// Rolled events get IDs from 200 upward; monsters walk the map as characters.
		int compIdx = 0;
		int posX = 0;
		int posY = 0;
		foreach (KeyValuePair<string, TClientBlockEvt> blkEvt in mAdvBlockEvtDic) {
			GFunction.GetPosFromStr(blkEvt.Key, ref posX, ref posY);
			if ((EStageEvtKind)blkEvt.Value.evtType == EStageEvtKind.Monster) {
				Com_StageEvtChar evtNpc = new Com_StageEvtChar();
				CoroutineManager.StartCoroutineEx(evtNpc.Init(compIdx + 200, posX, posY, blkEvt.Value, mStageMap.mPanParentTrans), false);
				mEvtNpcList.Add(evtNpc);
			} else {
				Com_StageEvtComp evtComp = new Com_StageEvtComp();
				evtComp.Init(compIdx + 200, posX, posY, blkEvt.Value, mStageMap.GetBlockEvtImg(posX, posY));
				mEvtCompDic[blkEvt.Key] = evtComp;
			}
			compIdx++;
		}
	}
}
