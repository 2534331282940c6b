/*
 * Drives a world-map screen with two modes that are chosen before it is shown. In the world view,
 * tapping an unlocked region opens that region's map page. In the defence view, cities are marked
 * with guild names, icons and open or closed defence markers taken from two server replies. On
 * load, region states are worked out from map-point and stage progress into the static mMapState
 * and copied into one MapObj per region, and eight CityObj entries are built from child names.
 * Update turns a press and release over the same region collider into a click, and the defence
 * view needs sendToGetDefenceIcon, getDefenceIconInfo, sendToCheckDefenceOpen and
 * getDefenceOpenInfo to run in that order, the last one opening the screen.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_WorldMap : UISingleton<UI_WorldMap>
{
	/// <summary>
	/// One entry per TMapData in GData.mMapDic, built once in OnLoadComplete. The entries are
	/// structs, so each lookup hands out a copy, and only their reference-type members can be
	/// changed through it.
	/// </summary>
	private List<UI_WorldMap.MapObj> mMapObjList;
    /// <summary>
    /// Built in OnLoadComplete for getCityID's indices 1 to 8, in that order, matching the index
    /// inside each child name "City_&lt;idx&gt;_&lt;map&gt;".
    /// </summary>
    private List<UI_WorldMap.CityObj> mCityObjList;
    /// <summary>
    /// Static, so the states live with the type and are shared by every instance. SetWorldMapData
    /// overwrites entries but never removes them.
    /// </summary>
    public static Dictionary<byte,byte> mMapState;
    private GameObject mStoryHint;
    /// <summary>
    /// The object under the pointer when the button went down. It is kept until release so that a
    /// click only counts when press and release hit the same object.
    /// </summary>
    private GameObject mTempHitObj;
    /// <summary>
    /// Set by OpenWorldMap or OpenDefenceMap before Show, and read by OnShow to pick SetMap or
    /// setDefenceMap.
    /// </summary>
    private UI_WorldMap.MapType mMapType;
    private Camera mMainCamera;
    /// <summary>
    /// Keyed by the city index parsed from a city's name. It is rebuilt by getDefenceIconInfo and
    /// then merged into by getDefenceOpenInfo, so setDefenceMap relies on both having run first.
    /// </summary>
    private Dictionary<byte, UI_WorldMap.DefenceInfo> mMapInfo;
    /// <summary>
    /// Templates cloned by setClickObj onto a city: the open one when its defence is in battle, the
    /// closed one otherwise.
    /// </summary>
    private GameObject mDefenceOpenObj;
    private GameObject mDefenceCloseObj;
    /// <summary>
    /// Clones made by setClickObj, kept so the next setDefenceMap can destroy them before placing
    /// new ones.
    /// </summary>
    private List<GameObject> mDefenceMarkList = new List<GameObject>();
    private const string STORY_EFF_STR = "EF02001";
    /// <summary>
    /// Sound id passed to AudioSys.PlaySound when an unlocked region is clicked.
    /// </summary>
    private const int SE_CLICK = 2;

    /// <summary>
    /// Creates the shared state table once, before the type is first used.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static UI_WorldMap()
    {
        mMapState = new Dictionary<byte, byte>();
    }

    /// <summary>
    /// Finds the screen's parts by their fields' names: one region a map ("M" and the map id, with
    /// its "Open"/"Close" looks, its "Name" label, its colour and its 2D collider) and one city a
    /// defence city ("City_", its index, "_" and its map id), the story hint, the camera of the
    /// map clicks and the open and closed defence markers.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mMapObjList = new List<UI_WorldMap.MapObj>();
        mCityObjList = new List<UI_WorldMap.CityObj>();
        // The regions' states (open 0, locked 1) from their points' states, as their fields read them.
        InitMapPointState();
        // Must follow InitMapPointState, because that call gives every point of every handled map
        // an entry in GData.mMapPointState, which SetWorldMapData reads point by point.
        SetWorldMapData();
        foreach (TMapData mapData in GData.mMapDic.Values)
        {
            UI_WorldMap.MapObj mapObj = default(UI_WorldMap.MapObj);
            mapObj.MapId = mapData.MapId;
            mapObj.MapObject = GameObjectUtil.FindChildGameObjectByName(gameObject, "M" + mapData.MapId);
            mapObj.mapOpen = GameObjectUtil.FindChildGameObjectByName(mapObj.MapObject, "Open");
            mapObj.mapClose = GameObjectUtil.FindChildGameObjectByName(mapObj.MapObject, "Close");
            mapObj.mapClickColor = mapObj.MapObject.GetComponent<UIButtonColor>();
            mapObj.mapCollider = mapObj.MapObject.GetComponent<PolygonCollider2D>();
            mapObj.MapNameL = ComponentUtil.GetChildComponentByName<UILabel>(mapObj.MapObject, "Name");
            // TryGetValue leaves MapState at 0 for a region with no entry, such as map 5, which
            // both state passes skip, so such a region counts as open.
            mMapState.TryGetValue(mapData.MapId, out mapObj.MapState);
            mMapObjList.Add(mapObj);
        }
        // Stops at the first index for which getCityID gives 0, so indices 1 to 8 give eight
        // cities. The name embeds the map id of the city id so that CityObj can parse both numbers
        // back out.
        for (int idx = 1; getCityID(idx) != 0; idx++)
        {
            mCityObjList.Add(new UI_WorldMap.CityObj(GameObjectUtil.FindChildGameObjectByName(gameObject, "City_" + idx + "_" + GFunction.GetMapID(getCityID(idx)))));
        }
        mStoryHint = GameObjectUtil.FindChildGameObjectByName(gameObject, "StoryHint");
        mMainCamera = ComponentUtil.GetChildComponentByName<Camera>(gameObject, "Camera");
        mDefenceOpenObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "DefenceOpen");
        mDefenceCloseObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "DefenceClose");
    }

    /// <summary>
    /// Finds the region whose object name equals the hit object's name; when several match, the
    /// last one wins. A locked region (state 1) does nothing; otherwise the click sound plays and
    /// the region's page opens, titled with its name label.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnClick_MapTouch(GameObject aMap)
	{
		UI_WorldMap.MapObj mapObj = default(UI_WorldMap.MapObj);
		using (List<UI_WorldMap.MapObj>.Enumerator enumerator = this.mMapObjList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				UI_WorldMap.MapObj current = enumerator.Current;
				if (current.MapObject.name == aMap.name)
				{
					mapObj = current;
				}
			}
		}
        if (mapObj.MapState == 1)
        {
            return;
        }
        MonoSingleton<AudioSys>.Inst.PlaySound(SE_CLICK);
        this.OpenMap(mapObj.MapNameL.text, mapObj.MapId);
    }
    
    /// <summary>
    /// Called at the end of getDefenceOpenInfo, so the defence data is already in mMapInfo before
    /// OnShow runs setDefenceMap.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenDefenceMap()
    {
        this.mMapType = UI_WorldMap.MapType.DEFENCEMAP;
        this.Show(true);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenWorldMap()
    {
        this.mMapType = UI_WorldMap.MapType.WORLDMAP;
        this.Show(true);
    }
    
    /// <summary>
    /// Maps a city index from 1 to 8 to a city id. Any other index gives 0, which is what ends the
    /// city loop in OnLoadComplete.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private ushort getCityID(int objIdx)
    {
        switch (objIdx)
        {
        case 1:return 1025;
        case 2:return 1062;
        case 3:return 1011;
        case 4:return 1014;
        case 5:return 1032;
        case 6:return 1042;
        case 7:return 1047;
        case 8:return 1035;
        default:return 0;
        }
    }
    
    /// <summary>
    /// Default icon texture name for the same city indices as getCityID; any other index gives an
    /// empty string.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string getCityStr(int objIdx)
    {
        switch (objIdx)
        {
        case 1:
            return "q_city_port_a";
        case 2:
            return "q_city_field_a";
        case 3:
            return "q_city_field_b";
        case 4:
            return "q_city_dunes_a";
        case 5:
            return "q_city_snow_b";
        case 6:
            return "q_city_field_c";
        case 7:
            return "q_city_snow_a";
        case 8:
            return "q_city_port_b";
        default:
            return String.Empty;
        }
    }
    
    /// <summary>
    /// Defence view. It clears the markers of the last defence view, hides region names and turns
    /// off region colliders so region taps are not hit. It then shows each city with its label and
    /// collider and dresses it from mMapInfo. A city with no entry gets zero ids, no name and no
    /// battle, so it shows its default icon and city name, gets no marker, and its click does
    /// nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void setDefenceMap()
    {
        for (int index = 0; index < this.mDefenceMarkList.Count; ++index)
        {
            // Unity reports a destroyed object as equal to null, so markers that are already
            // destroyed are skipped.
            if (this.mDefenceMarkList[index] != null)
            {
                UnityEngine.Object.Destroy(this.mDefenceMarkList[index]);
            }
        }
        this.mDefenceMarkList.Clear();
        for (int index = 0; index < this.mMapObjList.Count; ++index)
        {
            UI_WorldMap.MapObj mapObj = this.mMapObjList[index];
            // MapObj is a struct copy, but MapNameL and mapCollider are components, so these calls
            // change the scene objects themselves.
            mapObj.MapNameL.gameObject.SetActive(false);
            this.mMapObjList[index].mapCollider.enabled = false;
        }
        for (ushort num = 0; num < this.mCityObjList.Count; ++num)
        {
            UI_WorldMap.CityObj city = this.mCityObjList[(int) num];
            GameObjectUtil.SetGobjActive(city.cityObj, true);
            GameObjectUtil.SetGobjActive(city.cityL.gameObject, true);
            city.cityCollider.enabled = true;
            // The key is the middle part of the city's name; for a name "City_3_2" it is 3.
            byte defenceCityIdx = this.mCityObjList[(int) num].GetDefenceCityIdx();
            if (this.mMapInfo.ContainsKey(defenceCityIdx))
            {
                this.setClickObj(this.mCityObjList[(int) num], this.mMapInfo[defenceCityIdx].defenceID, this.mMapInfo[defenceCityIdx].isBattle, this.mMapInfo[defenceCityIdx].iconID, this.mMapInfo[defenceCityIdx].guildName);
            }
            else
            {
                this.setClickObj(this.mCityObjList[(int) num], (ushort) 0, false, (ushort) 0, string.Empty);
            }
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void setClickObj(UI_WorldMap.CityObj cityUnit, ushort defenceID, bool isBattle, ushort iconID, string name)
    {
        UITexture cityIcon = cityUnit.cityIcon;
        // A non-zero icon id loads the guild texture for that id; a zero id falls back to the
        // city's default texture from getCityStr.
        if (cityIcon != null && iconID != 0)
        {
            CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(cityIcon, GFunction.GetGuildResName(iconID)), false);
        }
        else
        {
            CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(cityUnit.cityIcon, this.getCityStr((int) cityUnit.GetDefenceCityIdx())), false);
        }
        if (cityUnit.cityL != null)
        {
            // An empty guild name means there is no owner data, so the label shows the city's own
            // name, looked up from the city id of its index.
            if (name != string.Empty)
            {
                cityUnit.cityL.text = name;
            }
            else
            {
                ushort cityID = this.getCityID((int) cityUnit.GetDefenceCityIdx());
                cityUnit.cityL.text = GFunction.GetCityNameStr(cityID);
            }
        }
        // Markers are placed only for cities with a defence id, and isBattle picks the open
        // template over the closed one.
        if (cityUnit.cityObj != null && defenceID != 0)
        {
            GameObject gameObject;
            if (isBattle)
            {
                gameObject = this.mDefenceOpenObj;
            }
            else
            {
                gameObject = this.mDefenceCloseObj;
            }
            GameObject go = UnityEngine.Object.Instantiate<GameObject>(gameObject);
            // Setting the parent keeps the world position, so local position and scale are reset
            // to seat the clone at the city's origin at unit scale.
            go.transform.parent = cityUnit.cityObj.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            this.mDefenceMarkList.Add(go);
        }
        // Assigning onClick replaces any earlier handler, so reopening the view does not stack
        // handlers; the lambda captures this call's defenceID.
        UIEventListener.Get(cityUnit.cityObj).onClick = obj => this.clickFunc(defenceID);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void clickFunc(ushort defenceID)
    {
        // A zero defence id means the city has no defence, so the tap sends nothing. A tap while
        // GFunction.IsWaitServer reports true is ignored as well.
        if ((int) defenceID != 0 && !GFunction.IsWaitServer())
        {
            PacketData pData = new PacketData();
            pData.Push<ushort>(defenceID);
            pData.SendMsg((byte)EOdinSystem.CGPROTO_UI, (byte)UI_CGPROTO.REQ_DEFENCE_DETAIL_INFO);
            // The request carries only the defence id, and StartWaitServer is given the same main
            // and sub kinds together with the packet.
            GData.mSODSocket.StartWaitServer((byte)EOdinSystem.CGPROTO_UI, (byte)UI_CGPROTO.REQ_DEFENCE_DETAIL_INFO, pData);
        }
    }

    /// <summary>
    /// World view. It names every region from GFunction.GetMapName and turns region colliders on.
    /// It also hides city labels and turns city colliders off so cities are not clicked, and it
    /// puts back each city's default icon in case the defence view replaced it with a guild icon.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetMap()
    {
        for (int index = 0; index < this.mMapObjList.Count; ++index)
        {
            UI_WorldMap.MapObj mapObj = this.mMapObjList[index];
            mapObj.MapNameL.text = GFunction.GetMapName(mapObj.MapId);
            // OnShow runs SetMap only for WORLDMAP, so this turns the colliders back on after
            // setDefenceMap turned them off.
            mapObj.mapCollider.enabled = this.mMapType == UI_WorldMap.MapType.WORLDMAP;
        }
        for (int b = 0; b < this.mCityObjList.Count; ++b)
        {
            UI_WorldMap.CityObj city = this.mCityObjList[b];
            GameObjectUtil.SetGobjActive(city.cityL.gameObject, false);
            city.cityCollider.enabled = false;
            CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(city.cityIcon, this.getCityStr((int) city.GetDefenceCityIdx())), false);
        }
        // These run last: setMapState decides which cities are visible for each region state, and
        // SetStoryHint moves the hint onto a region.
        this.setMapState();
        this.SetStoryHint();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenMap(string aName, byte aMapId)
    {
        // Opens page 3 through UI_MainBottom, titled aName. The first callback opens UI_Map_M on
        // the chosen map and the second destroys that instance.
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage((EPage) 3, () => MonoSingleton<UI_Map_M>.Inst.OpenMap(aMapId), () => MonoSingleton<UI_Map_M>.DestroyInst(), aName, true, 1);
    }
    
    /// <summary>
    /// A locked region (state 1) has its cities hidden and its Close look shown, while an open
    /// region (state 0) has its cities shown with the Open look. A city belongs to a region when
    /// the last part of its name equals the region's id, and states other than 0 and 1 leave the
    /// region as it is.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void setMapState()
    {
        using (List<UI_WorldMap.MapObj>.Enumerator enumerator = this.mMapObjList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                UI_WorldMap.MapObj mapObj = enumerator.Current;
                if (mapObj.MapState == (byte) 1)
                {
                    for (int index1 = 0; index1 < this.mCityObjList.Count; ++index1)
                    {
                        UI_WorldMap.CityObj city = this.mCityObjList[index1];
                        if ((int) city.GetWorldMapId() == (int) mapObj.MapId)
                        {
                            GameObjectUtil.SetGobjActive(city.cityObj, false);
                        }
                    }
                    GameObjectUtil.SetGobjActive(mapObj.mapOpen, false);
                    GameObjectUtil.SetGobjActive(mapObj.mapClose, true);
                }
                if (mapObj.MapState == (byte) 0)
                {
                    for (int index2 = 0; index2 < this.mCityObjList.Count; ++index2)
                    {
                        UI_WorldMap.CityObj city = this.mCityObjList[index2];
                        if ((int) city.GetWorldMapId() == (int) mapObj.MapId)
                        {
                            GameObjectUtil.SetGobjActive(city.cityObj, true);
                        }
                    }
                    GameObjectUtil.SetGobjActive(mapObj.mapOpen, true);
                    GameObjectUtil.SetGobjActive(mapObj.mapClose, false);
                }
            }
        }
    }
    
    /// <summary>
    /// Works out each region's state for maps 1 up to the map count, except 5, by walking the map's
    /// points in order. A point of another map, or whose condition's map id equals its own point
    /// id, is skipped. A point already in state 1 opens the region and ends the walk; otherwise the
    /// point's condition decides, and a later point's result replaces an earlier one. Example:
    /// point A of type 0 sets 1 (locked), then point B in state 1 sets 0 and stops.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetWorldMapData()
    {
        for (byte index1 = (byte) 1; index1 <= GData.mMapDic.Count; ++index1)
        {
            if (index1 == (byte) 5)
            {
                continue;
            }
            using (List<TMapPointData>.Enumerator enumerator = GData.mMapDic[index1].MapPoint.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TMapPointData current = enumerator.Current;
                    if (index1 != current.MapId)
                    {
                        continue;
                    }
                    // Because the walk breaks here, no later condition can lock a region once one
                    // of its points has state 1.
                    if ((byte) GData.mMapPointState[current.PointId] == (byte) 1)
                    {
                        mMapState[index1] = (byte)0;
                        break;
                    }
                    int mapId = GFunction.GetMapID(current.PointCond.CondPar);
                    if (mapId == current.PointId)
                    {
                        continue;
                    }
                    // Condition type 0 locks the region.
                    if ((int) current.PointCond.PointCond == 0)
                    {
                        mMapState[index1] = (byte)1;
                    }
                    else if ((int) current.PointCond.PointCond == 2)
                    {
                        // Type 2 with CondPar a known stage opens the region only when that stage
                        // is all cleared. If CondPar is not a stage, it is read as a point id, and
                        // the region opens when that point's state is 1.
                        if (GData.mStageDic.ContainsKey(current.PointCond.CondPar))
                        {
                            if (GFunction.ChkStageAllClear(current.PointCond.CondPar))
                                mMapState[index1] = (byte)0;
                            else
                                mMapState[index1] = (byte)1;
                        }
                        else if ((byte) GData.mMapPointState[(ushort) current.PointCond.CondPar] == (byte) 1)
                            mMapState[index1] = (byte)0;
                        else
                            mMapState[index1] = (byte)1;
                    }
                    else if ((int) current.PointCond.PointCond == 3)
                    {
                        // Type 3 with CondPar a story stage opens the region once that stage is
                        // cleared. Otherwise, as for any other type, the state is left as it was.
                        if (GFunction.ChkStoryStage(current.PointCond.CondPar))
                        {
                            if (GFunction.ChkStoryStageIsClear(current.PointCond.CondPar))
                                mMapState[index1] = (byte)0;
                            else
                                mMapState[index1] = (byte)1;
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Seeds point states for maps 1 up to the map count, except 5. Only each map's first point is
    /// judged: type 0 gives 1; type 2 gives 1 when its stage is all cleared or, for a non-stage
    /// CondPar, when that point's state is 1; type 3 gives 1 once its story stage is cleared;
    /// anything else gives 0. That value is written with GData.ReNewMapStat, and then any point of
    /// the map still without a state gets 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitMapPointState()
    {
        for (byte index1 = (byte) 1; index1 <= GData.mMapDic.Count; ++index1)
        {
            if (index1 == (byte) 5)
            {
                continue;
            }
            // Each handled map is expected to have at least one point, since index 0 is read
            // directly.
            TMapPointData first = GData.mMapDic[index1].MapPoint[0];
            byte state = (byte) 0;
            if ((int) first.PointCond.PointCond == 0)
            {
                state = (byte) 1;
            }
            else if ((int) first.PointCond.PointCond == 2)
            {
                if (GData.mStageDic.ContainsKey(first.PointCond.CondPar))
                    state = GFunction.ChkStageAllClear(first.PointCond.CondPar) ? (byte) 1 : (byte) 0;
                else
                    state = (byte) GData.mMapPointState[(ushort) first.PointCond.CondPar] == (byte) 1 ? (byte) 1 : (byte) 0;
            }
            else if ((int) first.PointCond.PointCond == 3)
            {
                if (GFunction.ChkStoryStage(first.PointCond.CondPar))
                    state = GFunction.ChkStoryStageIsClear(first.PointCond.CondPar) ? (byte) 1 : (byte) 0;
            }
            GData.ReNewMapStat(first.PointId, state);
            using (List<TMapPointData>.Enumerator enumerator = GData.mMapDic[index1].MapPoint.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TMapPointData current = enumerator.Current;
                    // Existing states are kept, so points already reached are not reset; only
                    // missing ones are added, as 0.
                    if (!GData.mMapPointState.ContainsKey(current.PointId))
                    {
                        GData.ReNewMapStat(current.PointId, (byte) 0);
                    }
                }
            }
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetStoryHint()
    {
        // Turns the current story stage into a city id and then a map id, and picks the region
        // with that id; when several match, the last one wins.
        int idForStageId = GFunction.GetCityIdForStageId((int) GData.mNowStoryStageID);
        byte mapId = GFunction.GetMapID(idForStageId);
        UI_WorldMap.MapObj target = default(UI_WorldMap.MapObj);
        using (List<UI_WorldMap.MapObj>.Enumerator enumerator = this.mMapObjList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                UI_WorldMap.MapObj current = enumerator.Current;
                if (current.MapId == mapId)
                {
                    target = current;
                }
            }
        }
        // The hint shows only when the current stage is in GData.mStoryCityDic; otherwise it is
        // hidden.
        if (GData.mStoryCityDic.ContainsKey((ushort)(int) GData.mNowStoryStageID))
        {
            TransformUtil.SetParent(this.mStoryHint, target.MapObject);
            this.mStoryHint.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
            GameObjectUtil.SetGobjActive(this.mStoryHint, true);
            UnityEngine.Vector3 localPosition = target.MapNameL.transform.localPosition;
            float num = localPosition.y;
            // Casting the Vector2 drops the label's z, so the hint sits at the name label's x and
            // y, with z 0, in the region's space.
            this.mStoryHint.transform.localPosition = (UnityEngine.Vector3) new UnityEngine.Vector2((float) localPosition.x, num);
        }
        else
        {
            GameObjectUtil.SetGobjActive(this.mStoryHint, false);
        }
    }
    
    /// <summary>
    /// Tints a region's UIButtonColor. A null object (the press hit nothing) and locked regions
    /// (state 1) are left alone, and the region is matched by object name, with the last match
    /// winning.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetColor(GameObject aMap, UIButtonColor.State state)
    {
        if (!((UnityEngine.Object) aMap != (UnityEngine.Object) null))
        {
            return;
        }
        UI_WorldMap.MapObj mapObj = default(UI_WorldMap.MapObj);
        using (List<UI_WorldMap.MapObj>.Enumerator enumerator = this.mMapObjList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                UI_WorldMap.MapObj current = enumerator.Current;
                if (!(current.MapObject.name != aMap.name))
                {
                    mapObj = current;
                }
            }
        }
        if (mapObj.MapState == 1)
        {
            return;
        }
        mapObj.mapClickColor.state = state;
    }
    
    /// <summary>
    /// Converts the mouse to a world point with mMainCamera and casts a zero-length 2D ray, which
    /// hits whatever enabled 2D collider contains that point. Physics2D sees only 2D colliders, so
    /// the regions' PolygonCollider2D can be hit here but the cities' BoxCollider cannot; cities
    /// take clicks through UIEventListener instead.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GameObject GetHitObj()
    {
        Vector2 mousePos = (Vector2) this.mMainCamera.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D raycastHit2D = Physics2D.Raycast(mousePos, Vector2.zero);
        if (raycastHit2D)
        {
            return raycastHit2D.transform.gameObject;
        }
        return (GameObject) null;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool ChkHitWorldObj()
    {
        RaycastHit raycastHit;
        if (Physics.Raycast(this.mMainCamera.ScreenPointToRay(Input.mousePosition), out raycastHit, 100000f))
        {
            using (List<UI_WorldMap.MapObj>.Enumerator enumerator = this.mMapObjList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    UI_WorldMap.MapObj current = enumerator.Current;
                    if (current.MapObject != raycastHit.collider.gameObject)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnShow(bool isShow)
    {
        // Hiding does nothing; the work happens only when the screen is shown.
        if (!isShow)
        {
            return;
        }
        // The hint starts hidden on each show, and SetStoryHint shows it again in the world view
        // when needed.
        GameObjectUtil.SetGobjActive(this.mStoryHint, false);
        // Ends the loading effect that sendToGetDefenceIcon started; it is also called for the
        // world view.
        QuickLoadingEff.LoadingEnd();
        switch (this.mMapType)
        {
        case UI_WorldMap.MapType.WORLDMAP:
            this.SetMap();
            break;
        case UI_WorldMap.MapType.DEFENCEMAP:
            this.setDefenceMap();
            break;
        }
    }
    
    /// <summary>
    /// Treats a press and release of the left button over the same region as a click. Example: a
    /// press on M1 tints it pressed; releasing over M2 resets M1 to normal and opens nothing, while
    /// releasing over M1 calls OnClick_MapTouch.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Cleared first so that a press hitting nothing cannot match an object left over from
            // an earlier press.
            this.mTempHitObj = (GameObject) null;
            if ((UnityEngine.Object) this.GetHitObj() != (UnityEngine.Object) null)
            {
                this.mTempHitObj = this.GetHitObj();
                this.SetColor(this.mTempHitObj, UIButtonColor.State.Pressed);
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            this.SetColor(this.mTempHitObj, UIButtonColor.State.Normal);
            if ((UnityEngine.Object) this.GetHitObj() != (UnityEngine.Object) null && (UnityEngine.Object) this.mTempHitObj == (UnityEngine.Object) this.GetHitObj())
            {
                this.OnClick_MapTouch(this.GetHitObj());
            }
        }
    }
    
    /// <summary>
    /// Starts the defence view: it shows the loading effect and asks for guild icons with a single
    /// zero byte. OnShow ends the loading effect once the view opens.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void sendToGetDefenceIcon()
    {
        QuickLoadingEff.LoadingStart();
        PacketData pData = new PacketData();
        pData.Push<byte>((byte)0);
        pData.SendMsg((byte)EOdinSystem.CGPROTO_UI, (byte)UI_CGPROTO.GET_DEFENCE_ICON);
        GData.mSODSocket.StartWaitServer((byte)EOdinSystem.CGPROTO_UI, (byte)UI_CGPROTO.GET_DEFENCE_ICON, pData);
    }
    
    /// <summary>
    /// Reads a count byte, then for each entry a city index byte, a guild name string and an icon
    /// id ushort. mMapInfo is replaced with a new table first, so data from an earlier defence view
    /// is dropped, and a repeated index is merged with Combine, with the newer entry's set fields
    /// winning. It ends by asking whether defences are open.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void getDefenceIconInfo(PacketData pData)
    {
        byte num1 = pData.Get<byte>();
        this.mMapInfo = new Dictionary<byte, UI_WorldMap.DefenceInfo>();
        for (int index = 0; index < (int) num1; ++index)
        {
            byte key = pData.Get<byte>();
            UI_WorldMap.DefenceInfo info = new UI_WorldMap.DefenceInfo(true);
            info.guildName = pData.Get<string>();
            info.iconID = pData.Get<ushort>();
            if (this.mMapInfo.ContainsKey(key))
            {
                this.mMapInfo[key] = info.Combine(this.mMapInfo[key]);
            }
            else
            {
                this.mMapInfo.Add(key, info);
            }
        }
        this.sendToCheckDefenceOpen();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void sendToCheckDefenceOpen()
    {
        PacketData pData = new PacketData();
        pData.Push<byte>((byte)0);
        pData.SendMsg((byte)EOdinSystem.CGPROTO_UI, (byte)UI_CGPROTO.GET_DEFENCE_VISIBLE);
        GData.mSODSocket.StartWaitServer((byte)EOdinSystem.CGPROTO_UI, (byte)UI_CGPROTO.GET_DEFENCE_VISIBLE, pData);
    }
    
    /// <summary>
    /// Reads a count byte, then for each entry a city index byte, a defence id ushort and a byte
    /// where 0 means in battle. Each entry is merged into the icon data; for example, icon data
    /// {name "A", icon 12} and open data {id 40, battle} for index 3 combine into all four. This
    /// needs mMapInfo from getDefenceIconInfo, and it then opens the defence view.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void getDefenceOpenInfo(PacketData pData)
    {
        byte num1 = pData.Get<byte>();
        for (int index = 0; index < (int) num1; ++index)
        {
            byte key = pData.Get<byte>();
            UI_WorldMap.DefenceInfo info = new UI_WorldMap.DefenceInfo(true);
            info.defenceID = pData.Get<ushort>();
            info.isBattle = (int) pData.Get<byte>() == 0;
            if (this.mMapInfo.ContainsKey(key))
            {
                this.mMapInfo[key] = info.Combine(this.mMapInfo[key]);
            }
            else
            {
                this.mMapInfo.Add(key, info);
            }
        }
        this.OpenDefenceMap();
    }

    private enum MapType
    {
        WORLDMAP,
        DEFENCEMAP,
    }

    /// <summary>
    /// The parts of one region, found in OnLoadComplete. MapState is a copy of mMapState taken
    /// there (0 open, 1 locked), so later changes to mMapState do not reach it.
    /// </summary>
    private struct MapObj
    {
        public ushort MainlandId;
        public GameObject MapObject;
        public GameObject mapOpen;
        public GameObject mapClose;
        public UIButtonColor mapClickColor;
        public PolygonCollider2D mapCollider;
        public UILabel MapNameL;
        public byte MapState;
        public byte MapId;
    }

    /// <summary>
    /// Wraps a city object named "City_&lt;idx&gt;_&lt;map&gt;": its BoxCollider and UITexture sit
    /// on the object itself, and its label is the child "name".
    /// </summary>
    private struct CityObj
    {
        public GameObject cityObj;
        public UILabel cityL;
        public UITexture cityIcon;
        public BoxCollider cityCollider;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CityObj(GameObject aObj)
        {
            this.cityObj = aObj;
            this.cityCollider = this.cityObj.GetComponent<BoxCollider>();
            this.cityIcon = this.cityObj.GetComponent<UITexture>();
            this.cityL = ComponentUtil.GetChildComponentByName<UILabel>(this.cityObj, "name");
        }
        
        /// <summary>
        /// Returns the part after the first underscore as a byte, or 0 when that part is not a
        /// number from 0 to 255; "City_3_2" gives 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte GetDefenceCityIdx()
        {
            string[] strArray = this.cityObj.name.Split('_');
            byte result;
            if (byte.TryParse(strArray[1], out result))
            {
                return result;
            }

            return 0;
        }
        
        /// <summary>
        /// Returns the part after the second underscore, or 0 when it is not a number; "City_3_2"
        /// gives 2, which setMapState compares with a region's MapId.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetWorldMapId()
        {
            string[] strArray = this.cityObj.name.Split('_');
            int result;
            if (int.TryParse(strArray[2], out result))
            {
                return result;
            }

            return 0;
        }
    }

    /// <summary>
    /// One city's defence data: the icon reply fills iconID and guildName, and the open reply fills
    /// defenceID and isBattle.
    /// </summary>
    private struct DefenceInfo
    {
        public ushort iconID;
        public string guildName;
        public ushort defenceID;
        public bool isBattle;
        
        /// <summary>
        /// The flag is not read. The constructor only sets every field, with guildName as an empty
        /// string so that the String.Empty checks in Combine and setClickObj mean no name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DefenceInfo(bool boolFlag)
        {
            this.iconID = (ushort) 0;
            this.guildName = String.Empty;
            this.defenceID = (ushort) 0;
            this.isBattle = false;
        }

        /// <summary>
        /// Builds a new value that takes each field from this when it is set (a non-zero id or a
        /// non-empty name) and from info otherwise; isBattle is true when either is. Example: this
        /// {defenceID 40, icon 0} with info {defenceID 0, icon 12} gives defenceID 40 and icon 12.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UI_WorldMap.DefenceInfo Combine(UI_WorldMap.DefenceInfo info)
        {
            UI_WorldMap.DefenceInfo result = new UI_WorldMap.DefenceInfo(true);
            result.defenceID = (int) this.defenceID <= 0 ? info.defenceID : this.defenceID;
            result.guildName = !(this.guildName != String.Empty) ? info.guildName : this.guildName;
            result.iconID = (int) this.iconID <= 0 ? info.iconID : this.iconID;
            result.isBattle = this.isBattle || info.isBattle;
            return result;
        }
    }
}

/// <summary> Main kind of the world map's defence requests (SODProtocol.NetMsg_019_*). </summary>
public enum EOdinSystem : byte
{
    CGPROTO_UI = 19
}

/// <summary> Sub kinds of the world map's defence requests: the detail opens the defence page (NetMsg_019_004). </summary>
public enum UI_CGPROTO : byte
{
    REQ_DEFENCE_DETAIL_INFO = 4,
    /// <summary>
    /// Sent in this order, each with one zero byte: GET_DEFENCE_ICON by sendToGetDefenceIcon, then
    /// GET_DEFENCE_VISIBLE by sendToCheckDefenceOpen.
    /// </summary>
    GET_DEFENCE_ICON = 6,
    GET_DEFENCE_VISIBLE = 7
}
