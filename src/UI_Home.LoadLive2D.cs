/*
 * Loads, caches and swaps the Live2D character models shown in the home screen's rooms. LoadLive2D
 * chooses a talk group for the scene and, when asked to, unloads that room's current model. It
 * then reuses a model already in mL2DDic, keyed by character id, or loads the prefab through RMS,
 * instantiates it hidden under mLive2DRoot and caches it. Room fields can point at the same cached
 * instance, so a model leaves the cache before it is destroyed. GetRandomHometownTalkGroupID
 * replaces the infirmary model with one for a given or random talk group, shows it at once and
 * raises isLoading while it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home> {
	/// <summary>
	/// Coroutine that fills the model field of the room that scene maps to. With reload false the
	/// old model is not unloaded, but the field is still reassigned below.
	/// </summary>
	public IEnumerator LoadLive2D(EHomeScene scene, bool reload) {
		// Scene values with no case leave this at 0, which ends the coroutine at the check below.
		ushort talkGroupId = 0;

		#region 부분적 언로드
		//현재 상황과 같으면 다시 로딩할 필요가 없으나
		//스토리 플레이를 통해서 다시 로딩해야할 필요가 있기 때문에 로딩은 진행
		switch (scene) {
			case EHomeScene.None:
			case EHomeScene.Main:
				// A nonzero helper save index takes the talk group from that helper's sell data
				// instead of the main menu group.
				if (GData.mCurrentHelperIdx != 0) {
					TL2DSellData sellData = GFunction.GetL2DSellDataBySaveIdx(GData.mCurrentHelperIdx);
					talkGroupId = sellData.groupId;
				} else
					talkGroupId = mHomeData.mainMenuL2DGroup;
				// Taking the model out of mL2DDic first keeps the cache lookup below from handing
				// back a model that is being destroyed. The destroy coroutine is started but not
				// awaited.
				if (mLive2DModelMain != null && reload == true) {
					TryRemoveModelFromDic(mLive2DModelMain);
					mLive2DModelMain.StopVoice();
					CoroutineManager.StartCoroutineEx(mLive2DModelMain.SafeUnLoadAndDestroy());
					mLive2DModelMain = null;
				}
				break;
			case EHomeScene.Lounge:
				talkGroupId = mHomeData.loungeL2DGroup;
				if (mLive2DModelLounge != null && reload == true) {
					TryRemoveModelFromDic(mLive2DModelLounge);
					mLive2DModelLounge.StopVoice();
					CoroutineManager.StartCoroutineEx(mLive2DModelLounge.SafeUnLoadAndDestroy());
					mLive2DModelLounge = null;
				}
				break;
			// These five scenes share one model slot and one talk group.
			case EHomeScene.InfoCenter:
			case EHomeScene.ConquerWar:
			case EHomeScene.RankWar:
			case EHomeScene.ExploreTeam:
			case EHomeScene.BountyMission:
				talkGroupId = mHomeData.infoCenterL2DGroup;
				if (mLive2DModelInfoCenter != null && reload == true) {
					TryRemoveModelFromDic(mLive2DModelInfoCenter);
					mLive2DModelInfoCenter.StopVoice();
					CoroutineManager.StartCoroutineEx(mLive2DModelInfoCenter.SafeUnLoadAndDestroy());
					mLive2DModelInfoCenter = null;
				}
				break;
			case EHomeScene.Laboratory:
				talkGroupId = mHomeData.laboratoryL2DGroup;
				if (mLive2DModelLaboratory != null && reload == true) {
					TryRemoveModelFromDic(mLive2DModelLaboratory);
					mLive2DModelLaboratory.StopVoice();
					CoroutineManager.StartCoroutineEx(mLive2DModelLaboratory.SafeUnLoadAndDestroy());
					mLive2DModelLaboratory = null;
				}
				break;
			case EHomeScene.Infirmary:
				talkGroupId = mHomeData.infirmaryL2DGroup;
				if (mLive2DModelInfirmary != null && reload == true) {
					TryRemoveModelFromDic(mLive2DModelInfirmary);
					mLive2DModelInfirmary.StopVoice();
					CoroutineManager.StartCoroutineEx(mLive2DModelInfirmary.SafeUnLoadAndDestroy());
					mLive2DModelInfirmary = null;
				}
				break;
		}
		#endregion

		if (talkGroupId == 0)
			yield break;

		THometownTalkData talkData = GFunction.GetHometownTalkDataById(talkGroupId);
		// On a cache hit rooms share one instance: if the lounge and laboratory groups both name
		// the same character, both fields end up holding the same L2DModel.
		if (mL2DDic.ContainsKey(talkData.charId)) {
			switch (scene) {
				case EHomeScene.None:
				case EHomeScene.Main:
					mLive2DModelMain = mL2DDic[talkData.charId];
					break;
				case EHomeScene.Lounge:
					mLive2DModelLounge = mL2DDic[talkData.charId];
					break;
				case EHomeScene.InfoCenter:
				case EHomeScene.ConquerWar:
				case EHomeScene.RankWar:
				case EHomeScene.ExploreTeam:
				case EHomeScene.BountyMission:
					mLive2DModelInfoCenter = mL2DDic[talkData.charId];
					break;
				case EHomeScene.Laboratory:
					mLive2DModelLaboratory = mL2DDic[talkData.charId];
					break;
				case EHomeScene.Infirmary:
					mLive2DModelInfirmary = mL2DDic[talkData.charId];
					break;
			}
			yield break;
		}

		#region 로딩
		ResObj live2dObj = new ResObj();
		string name = GFunction.GetCharPicName(talkData.charId);
		// Waits until RMS finishes. A null loadedObj afterwards means nothing was loaded.
		yield return MonoSingleton<RMS>.Inst.LoadEx(name, live2dObj, null, null);

		// When the asset is missing or the character has no Live2D, no room field is assigned, so
		// after a reload that slot stays null.
		if (live2dObj.loadedObj != null && GFunction.ChkCharacterLive2D(talkData.charId)) {
			GameObject modelGO = Instantiate(live2dObj.loadedObj) as GameObject;
			L2DModel live2dModel = modelGO.GetComponent<L2DModel>();
			yield return live2dModel.Load(mLive2DRender, true);

			// Setting transform.parent keeps the world transform and can change localScale, so the
			// prefab's local scale is saved and restored.
			Vector3 scale = live2dModel.transform.localScale;
			live2dModel.transform.parent = mLive2DRoot;
			live2dModel.transform.localScale = scale;
			live2dModel.transform.localPosition = Vector3.zero;
			live2dModel.transform.localRotation = Quaternion.identity;
			// Cached hidden; the room that displays it turns it visible.
			live2dModel.Visible = false;
			mL2DDic.Add(talkData.charId, live2dModel);

			switch (scene) {
			case EHomeScene.None:
			case EHomeScene.Main:
				mLive2DModelMain = live2dModel;
				break;
			case EHomeScene.Lounge:
				mLive2DModelLounge = live2dModel;
				break;
			case EHomeScene.InfoCenter:
			case EHomeScene.ConquerWar:
			case EHomeScene.RankWar:
			case EHomeScene.ExploreTeam:
			case EHomeScene.BountyMission:
				mLive2DModelInfoCenter = live2dModel;
				break;
			case EHomeScene.Laboratory:
				mLive2DModelLaboratory = live2dModel;
				break;
			case EHomeScene.Infirmary:
				mLive2DModelInfirmary = live2dModel;
				break;
			}
		}
		// The loader handle is released whether or not a model was created.
		live2dObj.DelObj();
		live2dObj = null;
		#endregion
	}

	#region Infirmary
	/// <summary>
	/// A groupID of 0 asks for a random talk entry.
	/// </summary>
	IEnumerator GetRandomHometownTalkGroupID(ushort groupID) {
		//아직 불러오는 상태 리턴
		isLoading = true;
		if (groupID == 0) {
			List<THometownTalkData> talkDataList = new List<THometownTalkData>();
			foreach (KeyValuePair<ushort, THometownTalkData> eachData in GData.mHometownTalkData)
				talkDataList.Add(eachData.Value);

			// With 3 entries, Random.Range(0, 3) returns 0, 1 or 2, since the int overload
			// excludes its maximum.
			int randomTalkIndex = Random.Range(0, GData.mHometownTalkData.Count);
			// The chosen entry's groupId is then looked up as a key in the same dictionary.
			groupID = talkDataList[randomTalkIndex].groupId;
		}

		if (GData.mHometownTalkData.ContainsKey(groupID) == false)
			yield break;

		THometownTalkData currentTalkData = GData.mHometownTalkData[groupID];
		ResObj live2dObj = new ResObj();
		// Unity's bool conversion on the model is also false for an already destroyed object.
		if (mLive2DModelInfirmary) {
			mLive2DModelInfirmary.StopVoice();
			SetTalkBoxDisplay(false, 0f);
			// A model still used by another room is only hidden; otherwise it leaves the cache and is destroyed.
			if (mLive2DModelInfirmary == mLive2DModelMain || mLive2DModelInfirmary == mLive2DModelLounge
				|| mLive2DModelInfirmary == mLive2DModelInfoCenter || mLive2DModelInfirmary == mLive2DModelLaboratory) {
				mLive2DModelInfirmary.Visible = false;
			} else {
				TryRemoveModelFromDic(mLive2DModelInfirmary);
				UnityEngine.Object.Destroy(mLive2DModelInfirmary.gameObject);
			}
			mLive2DModelInfirmary = null;
		}
		string charPicName = GFunction.GetCharPicName(currentTalkData.charId);
		yield return MonoSingleton<RMS>.Inst.LoadEx(charPicName, live2dObj, null, null);

		// Storing the group lets a later LoadLive2D for the infirmary load this same group. The
		// talk data and name cache update even if the model fails to load.
		mHomeData.infirmaryL2DGroup = groupID;
		mTalkData = GFunction.GetHometownTalkDataById(mHomeData.infirmaryL2DGroup);
		mTalkCharNameCache = GFunction.GetCharName(mTalkData.charId, false);

		if (live2dObj.loadedObj != null && GFunction.ChkCharacterLive2D(currentTalkData.charId)) {
			GameObject modelGO = Instantiate(live2dObj.loadedObj) as GameObject;
			mLive2DModelInfirmary = modelGO.GetComponent<L2DModel>();
			yield return mLive2DModelInfirmary.Load(mLive2DRender, true);

			Vector3 scale = mLive2DModelLounge.transform.localScale;
			mLive2DModelInfirmary.transform.parent = mLive2DRoot;
			mLive2DModelInfirmary.transform.localScale = scale;
			mLive2DModelInfirmary.transform.localPosition = Vector3.zero;
			mLive2DModelInfirmary.transform.localRotation = Quaternion.identity;
			// Unlike LoadLive2D, this model is shown at once, made current and not added to
			// mL2DDic.
			mLive2DModelInfirmary.Visible = true;
			mLive2DCurrent = mLive2DModelInfirmary;
		}
		live2dObj.DelObj();
		live2dObj = null;

		//로딩 완료
		isLoading = false;
	}
	#endregion
}
