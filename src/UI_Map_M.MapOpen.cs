/*
 * Runs the map screen's opening sequence. MapOpenDistProcess loads a prefab, or reuses a preloaded
 * one, and keeps an inactive copy in mFrontierMapObj. MapOpenProcess shows pending one-button
 * notices in a fixed order, then runs novice-teaching checks. Each notice resets its GData flag,
 * sets mIsWaitingForClick and yields one frame at a time until that flag is cleared, so notices
 * appear one after another and are never stacked. Story progress compares the city of the current
 * story stage with the city of mBeforeStoryStageId to decide whether to announce a new city and
 * pan the map to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AnimationOrTween;
using DG.Tweening;
using UnityEngine;

public partial class UI_Map_M : UISingleton<UI_Map_M>
{
	/// <summary>
	/// One record per map point: its scene objects, labels and sprites, the map and
	/// opening-requirement ids, its back point, and tags for its event and whether it is a city or
	/// a road point.
	/// </summary>
	private struct EPointState
	{
		public UnityEngine.GameObject PointObject;

		public UnityEngine.BoxCollider pNameCollider;

		public UILabel PointNameL;

		public UISprite PointNameS;

		public UISprite PointS;

		public UISprite PointBgS;

		public int MapId;

		public int OpenRequireId;

		public UnityEngine.Vector2 PivotPos;

		public EPointEvent pEvent;

		public EPointType pType;

		public ushort PointId;

		public ushort PointState;

		public ushort BackPointId;

		public string PointSize;

		public enum EPointEvent
		{
			Non,
			ExploreList,
			Battle,
			Treasure,
			Explore
		}

		public enum EPointType
		{
			CityPoint,
			RoadPoint
		}
	}

	/// <summary>
	/// Groups the hint object with the label and sprite that show an AP cost.
	/// </summary>
	private struct GravityCoin
	{
		public UnityEngine.GameObject hintObj;

		public UILabel apCostL;

		public UISprite hintS;
	}

	/// <summary>
	/// Uses the preloaded resource when RMSPreLoadMgr has one, and yields on RMS.LoadEx to fill
	/// resObj only when it does not. The template is deactivated before Instantiate, so the clone
	/// starts inactive.
	/// </summary>
	private IEnumerator MapOpenDistProcess()
	{
		ResObj resObj = new ResObj();
		if (RMSPreLoadMgr.GetResObj(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(105012)) != null)
		{
			resObj.loadedObj = RMSPreLoadMgr.GetResObj(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(105012));
		}
		else
		{
			yield return MonoSingleton<RMS>.Inst.LoadEx(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(105012), resObj, null, null);
		}
		GameObject loadedObj = resObj.loadedObj as GameObject;
		GameObjectUtil.SetGobjActive(loadedObj, false);
		mFrontierMapObj = UnityEngine.Object.Instantiate<GameObject>(loadedObj);
	}

	public IEnumerator MapOpenProcess()
	{
		if (GData.LoungeLevelChange)
		{
			TFacilityLevel facilityLevel = GFunction.GetFacilityLevelData(1, GData.LoungeLevel);
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60034), GFunction.GetStageName(Convert.ToInt32(facilityLevel.unlockCondition)), GData.LoungeLevel), OnFacilityLevelMsgChecked);
			GData.LoungeLevelChange = false;
			mIsWaitingForClick = true;
			// Holds the coroutine here until the message box callback clears mIsWaitingForClick,
			// so the next notice cannot open over this one.
			while (mIsWaitingForClick)
			{
				yield return null;
			}
		}
		if (GData.InfoCenterLevelChange)
		{
			TFacilityLevel facilityLevel3 = GFunction.GetFacilityLevelData(2, GData.InfoCenterLevel);
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60035), GFunction.GetStageName(Convert.ToInt32(facilityLevel3.unlockCondition)), GData.InfoCenterLevel), OnFacilityLevelMsgChecked);
			GData.InfoCenterLevelChange = false;
			mIsWaitingForClick = true;
			while (mIsWaitingForClick)
			{
				yield return null;
			}
		}
		if (GData.LaboratoryLevelChange)
		{
			TFacilityLevel facilityLevel4 = GFunction.GetFacilityLevelData(4, GData.LaboratoryLevel);
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60036), GFunction.GetStageName(Convert.ToInt32(facilityLevel4.unlockCondition)), GData.LaboratoryLevel), OnFacilityLevelMsgChecked);
			GData.LaboratoryLevelChange = false;
			mIsWaitingForClick = true;
			while (mIsWaitingForClick)
			{
				yield return null;
			}
		}
		if (GData.InfirmaryLevelChange)
		{
			TFacilityLevel facilityLevel2 = GFunction.GetFacilityLevelData(3, GData.InfirmaryLevel);
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60037), GFunction.GetStageName(Convert.ToInt32(facilityLevel2.unlockCondition)), GData.InfirmaryLevel), OnFacilityLevelMsgChecked);
			GData.InfirmaryLevelChange = false;
			mIsWaitingForClick = true;
			while (mIsWaitingForClick)
			{
				yield return null;
			}
		}
		if (mIsOpenTeamFight)
		{
			THometownData hometownData = GData.mHometownDataList[1];
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60035), GFunction.GetStageName((int)hometownData.unlockStage)), OnFacilityLevelMsgChecked);
			GData.InfirmaryLevelChange = false;
			mIsWaitingForClick = true;
			while (mIsWaitingForClick)
			{
				yield return null;
			}
		}
		if (UI_Map_M.mIsShowNextStoryMsg)
		{
			int int_curCityId = GFunction.GetCityIdForStageId(GData.mNowStoryStageID);
			int int_beforeCityId = GFunction.GetCityIdForStageId(mBeforeStoryStageId);
			byte byte_openMapId = GFunction.GetMapID(int_curCityId);
			List<ushort> list = new List<ushort>(GData.mStoryCityDic.Keys);
			list.Sort();
			// A notice appears only when the story has moved to a different city. Clearing
			// mBeforeStoryStageId stops the same change from being announced again.
			if (int_beforeCityId != int_curCityId)
			{
				mBeforeStoryStageId = 0;
				string text = GFunction.GetMapName(byte_openMapId);
				string text2 = GFunction.GetCityNameStr((ushort)int_curCityId);
				string msg = string.Empty;
				// The message is picked in this order: the new city is on the current map (50086);
				// the highest key in mStoryCityDic is at least the current story stage (50087);
				// otherwise 50088. For example, with keys {3, 7, 12}, stage 10 gives 50087 and
				// stage 15 gives 50088. Reading list[list.Count - 1] requires at least one key.
				if (byte_openMapId == mCurMapId)
				{
					msg = string.Format(GFunction.GetCommStr(50086), text, text2);
				}
				else if (list[list.Count - 1] >= GData.mNowStoryStageID)
				{
					msg = string.Format(GFunction.GetCommStr(50087), text, text2, text);
				}
				else
				{
					msg = GFunction.GetCommStr(50088);
				}
				// On confirm, the explore list page is closed if it is showing. If the city is on
				// the open map, the panel springs to that city's back point, releasing
				// mBattleReturnLock and then placing the story hint arrow. Clearing
				// mIsWaitingForClick ends the wait below.
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(msg, delegate(int[] args)
				{
					if (UISingleton<UI_ExploreList>.ExistAndVisible)
					{
						MonoSingleton<UI_MainBottom>.Inst.closeLvBPage();
					}
					if (byte_openMapId == mCurMapId)
					{
						SpringCurrentPanel(GetBackPointPos((ushort)int_curCityId), delegate
						{
							mBattleReturnLock = false;
						}, delegate
						{
							SetStoryHintArrow();
						});
					}
					UI_Map_M.mIsShowNextStoryMsg = false;
					mIsWaitingForClick = false;
				});
				mIsWaitingForClick = true;
				while (mIsWaitingForClick)
				{
					yield return null;
				}
			}
		}
		bool isTeachingStarted = false;
		// Only before novice flag 12 is set: the first character in the bag whose life is below
		// its battle life value triggers the check on teaching 217. Entries with Index -1 are
		// skipped.
		if (!GFunction.GetNoviceFlagAtIdx(12))
		{
			for (int j = 0; j < GData.PlayerCharacterBag.Count; j++)
			{
				TCharacterData cData = GData.PlayerCharacterBag[j];
				if (cData.Index == -1)
				{
					continue;
				}
				byte life = (byte)GData.PlayerCharacterBag[j].life;
				TCharacterData tCharacterData = GData.PlayerCharacterBag[j];
				TBattleCharData battleCharData = tCharacterData.BattleData();
				if (life < battleCharData.lifeVal)
				{
					if (!UI_NoviceTeaching.CheckFirstTimeTeachCompletion(217))
					{
						isTeachingStarted = true;
					}
					// The scan stops at the first injured character, whether or not teaching 217
					// was already complete.
					break;
				}
			}
		}
		// Teaching 219 is checked only at story stage 16, and only when teaching 217 did not start
		// in this pass.
		if (!isTeachingStarted && GData.mNowStoryStageID == 16)
		{
			UI_NoviceTeaching.CheckFirstTimeTeachCompletion(219);
		}
	}
}
