using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GStageAdvMgr : MonoBehaviour {
	public IEnumerator LoadRes() {
        if (mInst == null) {
			GameObject tmpObj = null;
			ResObj resObj = new ResObj();
			yield return MonoSingleton<RMS>.Inst.LoadEx(103530, resObj, null, null);
			if(resObj.loadedObj != null) {
				tmpObj = Instantiate(resObj.loadedObj) as GameObject;
				mInst = NGUITools.AddMissingComponent<GStageAdvMgr>(tmpObj);
				mInst.mStageMap = NGUITools.AddMissingComponent<Com_StageMap>(tmpObj);
			}
		}
    }
	IEnumerator LoadMapRes(int mapID, int bgID, bool isPlayChapter) {
		mNowTurn = _TURN_NONE;
		yield return LoadEvtComp();
		AddWalkedPos(GStageMgr.mStageStepData.mainEvtCompAy[_NOW_COMP_INFO].posX, GStageMgr.mStageStepData.mainEvtCompAy[_NOW_COMP_INFO].posY);
		mNowMainEvtIdx = _NOW_COMP_INFO + 1;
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
}
