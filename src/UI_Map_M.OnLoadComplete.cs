using System.Collections.Generic;
using UnityEngine;

public partial class UI_Map_M : UISingleton<UI_Map_M>
{
	/// <summary>
	/// Finds the screen's parts by their fields' names: one map object a map (MAP_INITIAL_NAME and
	/// the map id), holding a child a point (its id, see SetPoint) and a road sprite ending at each
	/// point ("Road" and the point id); a tap on a point goes to OnClick_MapBoxTouch. Then the leader
	/// figure, the hints, the mask and the frontier parts (a tap on the frontier info asks for the frontier's page).
	/// </summary>
	protected override void OnLoadComplete()
	{
		mOpenPoint = new List<int>();
		mMapRoadList = new Dictionary<ushort, UISprite>();
		mMapData = new Dictionary<ushort, TMapPointData>();
		mPointState = new Dictionary<ushort, byte>();
		mCityStageCountDic = new Dictionary<ushort, int>();
		mMapObjDic = new Dictionary<byte, GameObject>();
		mMapPointList = new List<EPointState>();
		mHintList = new List<HintData>();
		mGetOpenRequireId = new Dictionary<ushort, int>();

		foreach (TMapData mapData in GData.mMapDic.Values)
		{
			GameObject mapObj = GameObjectUtil.FindChildGameObjectByName(gameObject, MAP_INITIAL_NAME + mapData.MapId);
			mMapObjDic[mapData.MapId] = mapObj;
			foreach (TMapPointData point in mapData.MapPoint)
			{
				mMapRoadList[point.PointId] = ComponentUtil.GetChildComponentByName<UISprite>(mapObj, "Road" + point.PointId);
				UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mapObj, point.PointId.ToString())).onClick = OnClick_MapBoxTouch;
			}
		}

		mCharObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "CharObj");
		mHint = GameObjectUtil.FindChildGameObjectByName(gameObject, "Hint");
		mHintSampleObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "HintSampleObj");
		mStoryHint = GameObjectUtil.FindChildGameObjectByName(gameObject, "StoryHint");
		mStoryHintArrow = GameObjectUtil.FindChildGameObjectByName(mStoryHint, "StoryHintArrow");
		mStoryHintEff = GameObjectUtil.FindChildGameObjectByName(mStoryHint, "StoryHintEff");
		mEventHint = GameObjectUtil.FindChildGameObjectByName(gameObject, "EventHint");
		mCityOpenEffObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "CityOpenEffObj");
		mCityOpenEff = mCityOpenEffObj.GetComponent<ParticleSystem>();
		mMask = GameObjectUtil.FindChildGameObjectByName(gameObject, "Mask");

		mFrontierInfo = GameObjectUtil.FindChildGameObjectByName(gameObject, "FrontierInfo");
		mNowPointL = ComponentUtil.GetChildComponentByName<UILabel>(mFrontierInfo, "NowPointL");
		mNextPointL = ComponentUtil.GetChildComponentByName<UILabel>(mFrontierInfo, "NextPointL");
		mNowActName = ComponentUtil.GetChildComponentByName<UILabel>(mFrontierInfo, "NowActName");
		mFrontierReward = GameObjectUtil.FindChildGameObjectByName(mFrontierInfo, "FrontierReward");
		AddBtnEvent(mFrontierInfo, "B_FrontierInfo");
	}
}
