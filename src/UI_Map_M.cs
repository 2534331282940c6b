/*
 * Drives the map screen: it turns each map's point table into per-point open states, paints point
 * and road sprites from those states, and moves the character when an open point is tapped. SetMap
 * is the entry for a map. It loads mMapData from GData.mMapDic, seeds any point missing from the
 * shared GData.mMapPointState, and copies the states into mPointState. It then runs SetOpenPoint,
 * OpenID, ChkBackPointState, SetPoint and SetPointState in that order, since each reads what the
 * one before wrote. A tap is resolved against mMapPointList, the list SetPoint builds, and is
 * gated by mBattleReturnLock, mLock, the bag check, the socket and the walking flag before a move
 * starts.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

/// <summary>
/// 邁入道中大地圖介面
/// </summary>
public partial class UI_Map_M : UISingleton<UI_Map_M>
{
    /// <summary> 點數數字格式 </summary>
    private const string POINT_STR = "/ {0}pt";

    /// <summary> 劇情特效 </summary>
    private const string STORY_EFF_STR = "EF02001";

    /// <summary> 新關卡特效 </summary>
    private const string NEWQUEST_EFF_STR = "EF02002";

    /// <summary> 新事件特效 </summary>
    private const string EVENT_EFF_STR = "EF02003";
    
    /// <summary> 新劇情箭頭特效 </summary>
    private const string STORY_HINT_EFF = "EF02004";

    /// <summary> 前往事件字串 </summary>
    private const string HINT_EVENT = "M01_hint_Event";

    /// <summary> 前往新專案字串 </summary>
    private const string HINT_QUEST = "M01_hint_Quest";

    /// <summary> 前往寶箱字串 </summary>
    private const string HINT_CHEST = "M01_hint_Chest";

    /// <summary> 前往戰鬥字串 </summary>
    private const string HINT_BATTLE = "M01_hint_Battle";

    private const string MAP_INITIAL_NAME = "M";

    /// <summary>
    /// 行走速度
    /// </summary>
    private const float WALK_SPEED = 0.25f;

    /// <summary>
    /// 回彈係數
    /// </summary>
    private const float SPRING_STRENGTH = 3f;

    /// <summary>
    /// 時間基准
    /// </summary>
    private const float TIME_SPEND_BASE = 300f;

    /// <summary>
    /// 開啟透明度
    /// </summary>
    private const float OPEN_ALPHA = 100f / 100;

    /// <summary>
    /// 關閉透明度
    /// </summary>
    private const float CLOSE_ALPHA = 0.137f;

    /// <summary>
    /// 城市標籤間距
    /// </summary>
    private const float CITY_LABEL_SPACING = 40f;
    /// <summary>
    /// 半圈角度(180度)
    /// </summary>
    private const float HALF_DEGREE = 180f;

    /// <summary>
    /// 新關卡音效
    /// </summary>
    private const int SE_NEWQUEST = 22;

    /// <summary>
    /// 撿取寶箱時點的SE
    /// </summary>
    private const int SE_OPEN_REWARD = 7;
    /// <summary>
    /// 獲得寶箱物品
    /// </summary>
    private const int SE_GET_REWARD = 8;

    /// <summary>
    /// 檢查劇情小箭頭時機的誤差誤
    /// </summary>
    private const int STORY_HINT_ERROR_VALUE = 50;

    /// <summary>
    /// 地圖UIPanel上面的UIPanel座標是否已開啟
    /// </summary>
    private bool mIsOpenPoint;
    /// <summary>
    /// 是否是舞台返回日常
    /// </summary>
    private bool mIsStageBack;
    /// <summary>
    /// 是否移動中
    /// </summary>
    private bool mIsWalking;
    /// <summary>
    /// 載入是否完成
    /// </summary>
    private bool mLoadCompleteDone;
    /// <summary>
    /// 是否等待開啟選項鎖定
    /// </summary>
    private bool mIsWaitingForClick;
    /// <summary>
    /// 是否開啟戰鬥教學
    /// </summary>
    private bool mIsOpenTeamFight;
    /// <summary>
    /// 從戰鬥回來的背包回報鎖定
    /// </summary>
    private bool mBattleReturnLock;
    /// <summary>
    /// 讀取鎖定
    /// </summary>
    private bool mLock;
    /// <summary>
    /// 最大橫向角度
    /// </summary>
    private float mMaxDegreeW;
    /// <summary>
    /// 最大縱向角度
    /// </summary>
    private float mMaxDegreeH;
    /// <summary>
    /// 戰力值
    /// </summary>
    private int mNowPoint;
    /// <summary>
    /// 帶過去的舞台ID
    /// </summary>
    private int mBeforeStoryStageId;
    /// <summary>
    /// 帶過去的舞台ID
    /// </summary>
    private int mBeforeStageId;
    /// <summary>
    /// 當前客戶端角色ID
    /// </summary>
    private ushort mCurCharID;
    /// <summary>
    /// 目標座標
    /// </summary>
    private Vector2 mTargetPos;
    /// <summary>
    /// 當前角色遊戲物件
    /// </summary>
    private GameObject mCharObj;
    /// <summary>
    /// 提示物件
    /// </summary>
    private GameObject mHint;
    /// <summary>
    /// 範例提示物件
    /// </summary>
    private GameObject mHintSampleObj;
    /// <summary>
    /// 劇情提示箭頭
    /// </summary>
    private GameObject mStoryHintArrow;
    /// <summary>
    /// 劇情提示特效
    /// </summary>
    private GameObject mStoryHintEff;
    /// <summary>
    /// 劇情標記
    /// </summary>
    private GameObject mStoryHint;
    /// <summary>
    /// 事件標記
    /// </summary>
    private GameObject mEventHint;
    /// <summary>
    /// 城市開啟特效物件
    /// </summary>
    private GameObject mCityOpenEffObj;
    /// <summary>
    /// 把Mask的輸入擋住先
    /// </summary>
    private GameObject mMask;
    /// <summary>
    /// 前線基地地圖遊戲物件
    /// </summary>
    private GameObject mFrontierMapObj;
    /// <summary>
    /// 前線基地資訊遊戲物件
    /// </summary>
    private GameObject mFrontierInfo;
    /// <summary>
    /// 前線基地獎勵選單物件
    /// </summary>
    private GameObject mFrontierReward;
    /// <summary>
    /// 彈簧面板
    /// </summary>
    private SpringPanel mSpringPanel;
    /// <summary>
    /// 城市開啟特效
    /// </summary>
    private ParticleSystem mCityOpenEff;
    /// <summary>
    /// 模型控制物件
    /// </summary>
    private MecanimController mModelController;
    /// <summary>
    /// UIPanel物件
    /// </summary>
    private UIPanel mCurPanel;
    /// <summary>
    /// 當前點數標籤
    /// </summary>
    private UILabel mNowPointL;
    /// <summary>
    /// 所需點數標籤
    /// </summary>
    private UILabel mNextPointL;
    /// <summary>
    /// 當前活動標籤
    /// </summary>
    private UILabel mNowActName;
    /// <summary>
    /// 開啟的地圖點列表
    /// </summary>
    private List<int> mOpenPoint;
    /// <summary>
    /// 所有地圖的路
    /// </summary>
    private Dictionary<ushort, UISprite> mMapRoadList;
    /// <summary>
    /// 地圖資料 key = 座標點 value = 座標點資料
    /// </summary>
    private Dictionary<ushort, TMapPointData> mMapData;
    /// <summary>
    /// 點狀態清單 Key = 點ID Value = 狀態
    /// </summary>
    private Dictionary<ushort, byte> mPointState;
    /// <summary>
    /// 該地圖的關卡總數
    /// </summary>
    private Dictionary<ushort, int> mCityStageCountDic;
    /// <summary>
    /// 該地圖有的地圖點 列表
    /// </summary>
    private Dictionary<byte, GameObject> mMapObjDic;
    /// <summary>
    /// 地圖點列表
    /// </summary>
    private List<EPointState> mMapPointList;
    /// <summary>
    /// 提示列表
    /// </summary>
    private List<HintData> mHintList;

    /// <summary> 開啟的點atlas裡面的圖片顏色 </summary>
    private readonly Color OPEN_COLOR = new Color(140 / 255f, 181 / 255f, 68 / 255f, 1f);

    /// <summary> 關閉的點atlas裡面的圖片顏色 </summary>
    private readonly Color CLOSE_COLOR = new Color(143 / 255f, 143 / 255f, 143 / 255f, 1f);

    /// <summary> 劇情小箭頭提示在當前角色螢幕視界的範圍 </summary>
    private readonly Vector2 STORY_VIEW_RANGE = new Vector2(160, 128);

    /// <summary> 需略過前往的戰鬥類型列舉 </summary>
    private readonly int[] mSkipStageKind;

    /// <summary>
    /// 當前地圖点ID
    /// </summary>
    public byte mCurMapId;

    #region 要求開啟地圖ID
    /// <summary>
    /// 要求開啟地圖ID
    /// </summary>
    public Dictionary<ushort, int> mGetOpenRequireId;
    #endregion

    /// <summary>
    /// 取得的獎勵
    /// </summary>
    public TCommItemData mGetReward = new TCommItemData(true);

    /// <summary>
    /// 是否是首次開啟該地圖
    /// </summary>
    static bool[] mIsFirstSendServer = new bool[GData.mMapDic.Count];

    /// <summary>
    /// 顯示下一個劇情舞台的Msg
    /// </summary>
    public static bool mIsShowNextStoryMsg = false;

    /// <summary>
    /// 檢查鎖定的cooldown管理員
    /// </summary>
    CoroutineManager.CoroutineEx mChkLock = null;

    #region 點擊座標位置
    /// <summary>
    /// Handles a tap on a map point by resolving the tapped object to an entry in mMapPointList and
    /// starting a walk only if that point's state allows it. A city point moves in state 1. A road
    /// point moves in state 2, after the character is placed at the road's back point. Any tap
    /// while mBattleReturnLock or mLock is set is dropped at once.
    /// </summary>
    private void OnClick_MapBoxTouch(GameObject aPoint)
    {
        EPointState mapItem = new EPointState();
        string pointName = "";

        if (mBattleReturnLock == true)
        {
            return;
        }
        else if (mLock == true)
        {
            return;
        }
        else
        {
            // Set before the remaining checks so a rapid second tap returns at the branch above;
            // nothing in this method resets it, so the coroutine started next is what it relies on
            // to clear it.
            mLock = true;
            CoroutineManager.StartCoroutineEx(WaitFastClickLock(), false);

            pointName = aPoint.name;
            // A tap can land on a child object with a fixed name; the point is then identified by
            // the parent's name, as point objects are named after their point id (see SetPoint).
            if (aPoint.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50500) &&
                aPoint.transform.parent != null)
            {
                pointName = aPoint.transform.parent.name;
            }

            // If no point matches, mapItem stays a new default EPointState and none of the move
            // branches below should run for it.
            foreach (EPointState item in mMapPointList)
            {
                if (pointName == item.PointObject.name)
                {
                    mapItem = item;
                    break;
                }
            }

            // A pending check from an earlier tap is stopped here, so only the WaitLock coroutine
            // started by this tap is tracked in mChkLock.
            if (mChkLock != null)
            {
                CoroutineManager.StopCustomCoroutineEx(mChkLock);
            }

            // The bag check, the socket connection and the walking flag are tested in that order;
            // failing any one returns with mLock still set for the coroutine to clear.
            if (ChkBagCount(mapItem.PointId) == false)
            {
                return;
            }

            // No move starts while a server request is still pending.
            if (GData.mSODSocket.NowIsConnecting)
            {
                return;
            }

            if (mIsWalking)
            {
                return;
            }

            // A city point's sprites look the same for states 1 and 2 (see SetPointState), but
            // only state 1 lets the character walk to it.
            if (mapItem.pType == EPointState.EPointType.CityPoint)
            {
                if (mapItem.PointState == 1)
                {
                    // The new WaitLock coroutine is kept in mChkLock so the next tap can stop it.
                    mChkLock = CoroutineManager.StartCoroutineEx(WaitLock(), false);
                    mTargetPos = mapItem.PivotPos;
                    CharacterMove1(mTargetPos);
                    UI_NoviceTeaching.CheckNovice(205, 506);
                }
            }
            else if (mapItem.pType == EPointState.EPointType.RoadPoint)
            {
                // Road points take a move only in state 2, the state OpenID gives a point above id
                // 10000 whose IsPointOpen check fails.
                if (mapItem.PointState == 2)
                {
                    mChkLock = CoroutineManager.StartCoroutineEx(WaitLock(), false);
                    // The character is first placed at the position of the road's back point, so
                    // the walk to the road starts from the point it is reached from, not from
                    // wherever the character stood.
                    mCharObj.transform.localPosition = GetBackPointPos(mapItem.BackPointId);
                    mIsOpenPoint = false;
                    mTargetPos = mapItem.PivotPos;
                    CharacterMove1(mTargetPos);
                }
            }
        }
    }
    #endregion

    #region 送先行基地資訊給server
    /// <summary>
    /// せんこうきち
    /// </summary>
    private void B_FrontierInfo()
    {
        // Sends a request with the code pair 16 and 20, then registers the socket wait for that
        // same pair.
        PacketData Pack = new PacketData();
        Pack.SendMsg(16, 20, false);
        GData.mSODSocket.StartWaitServer(16, 20);
    }
    #endregion

    /// <summary>
    /// 當地圖有移動時執行
    /// </summary>
    private void OnDragUpdateStoryPos()
    {
        // Drag updates can arrive before the map is ready; the story hint arrow is only
        // repositioned once mLoadCompleteDone is set.
        if (mLoadCompleteDone == true)
        {
            SetStoryHintArrow();
        }
    }

    #region 設定地圖
    /// <summary>
    /// 設定地圖
    /// </summary>
    private void SetMap()
    {
        // Both tables are cleared so this can run again for another map; Dictionary.Add below
        // throws ArgumentException on a key already present, including a point id listed twice in
        // the map's data.
        mMapData.Clear();
        mGetOpenRequireId.Clear();

        // 地圖資料初始化
        foreach (TMapPointData item in GData.mMapDic[mCurMapId].MapPoint)
        {
            mMapData.Add(item.PointId, item);
        }

        foreach (KeyValuePair<ushort, TMapPointData> item in mMapData)
        {
            // A point with condition type 0 has no opening condition and is marked open (1) in the
            // shared state each time the map is set.
            if (item.Value.PointCond.PointCond == 0)
            {
                GData.ReNewMapStat(item.Value.PointId, 1);
            }

            // Records, per point id, the id its opening condition refers to.
            mGetOpenRequireId.Add(item.Value.PointId, item.Value.PointCond.CondPar);

            // Removed and re-added rather than overwritten, so after the loop each of this map's
            // points holds its current shared state.
            if (mPointState.ContainsKey(item.Value.PointId))
            {
                mPointState.Remove(item.Value.PointId);
            }

            // A point with no shared entry yet gets one: closed (0) when it has a condition, open
            // (1) when it has none. For condition-0 points this repeats the call above.
            if (!GData.mMapPointState.ContainsKey(item.Value.PointId))
            {
                if (item.Value.PointCond.PointCond != 0)
                {
                    GData.ReNewMapStat(item.Value.PointId, 0);
                }
                else
                {
                    GData.ReNewMapStat(item.Value.PointId, 1);
                }
            }

            mPointState.Add(item.Value.PointId,
                (byte)GData.mMapPointState[item.Value.PointId]);
        }

        // If the map has no loaded object, the character parent, panel and spring panel keep their
        // earlier references, and SetPoint builds an empty list.
        if (mMapObjDic.ContainsKey(mCurMapId))
        {
            mCharObj.transform.parent = mMapObjDic[mCurMapId].transform; // 設定角色父物件
            mCurPanel = mMapObjDic[mCurMapId].GetComponent<UIPanel>();
            mSpringPanel = mMapObjDic[mCurMapId].GetComponent<SpringPanel>();
        }

        // Order matters: SetOpenPoint lists candidate points, OpenID turns them into state 1 or 2,
        // and SetPoint copies mPointState into the list that SetPointState and the tap handler
        // read.
        SetOpenPoint();
        OpenID(); // 開啟地圖判斷
        ChkBackPointState();
        SetPoint();
        SetPointState();
        SetHint();
        SetStoryHint(); // 設定劇情標記
        SetEventHint(); // 設定事件標記

        // The server query runs as a coroutine after the local states are set, so SetMap returns
        // before it completes.
        CoroutineManager.StartCoroutineEx(AskServer(), false);
    }
    #endregion

    /// <summary>
    /// 設置開啟的地圖点
    /// </summary>
    private void SetOpenPoint()
    {
        // Collects closed points whose condition now holds into mOpenPoint. A point whose
        // condition fails gets state 0 in mPointState only; the shared GData state is left
        // unchanged here.
        mOpenPoint.Clear();
        foreach (KeyValuePair<ushort, TMapPointData> Key in mMapData)
        {
            // 已開啟的點不再判斷
            if ((byte)GData.mMapPointState[Key.Key] == 1)
            {
                continue;
            }

            // Type 2: CondPar names a stage that must be fully cleared; if it is not a known
            // stage, it is read as a point id instead, and this point opens once that point's
            // shared state is above 0. Example: CondPar 1203 missing from mStageDic with
            // mMapPointState[1203] equal to 2 puts this point in mOpenPoint. A CondPar of 0 or
            // less leaves the state untouched.
            if (Key.Value.PointCond.PointCond == 2)
            {
                // 條件參數不為0才判斷
                if (Key.Value.PointCond.CondPar > 0)
                {
                    if (GData.mStageDic.ContainsKey(Key.Value.PointCond.CondPar))
                    {
                        if (GFunction.ChkStageAllClear(Key.Value.PointCond.CondPar))
                        {
                            // 開啟
                            mOpenPoint.Add(Key.Key);
                        }
                        else
                        {
                            // 關閉
                            mPointState[Key.Key] = 0;
                        }
                    }
                    // 舞台字典沒有該舞台則依條件地圖點的狀態判斷
                    else if ((byte)GData.mMapPointState[(ushort)Key.Value.PointCond.CondPar] > 0)
                    {
                        mOpenPoint.Add(Key.Key);
                    }
                    else
                    {
                        mPointState[Key.Key] = 0;
                    }
                }
            }
            else if (Key.Value.PointCond.PointCond == 3)
            {
                // Type 3: CondPar names a story stage, and the point opens once that stage is
                // cleared. If CondPar is 0 or not a story stage, the state is left as it was.
                // Other condition types are not handled here.
                if (Key.Value.PointCond.CondPar > 0 &&
                    GFunction.ChkStoryStage(Key.Value.PointCond.CondPar))
                {
                    if (GFunction.ChkStoryStageIsClear(Key.Value.PointCond.CondPar))
                    {
                        mOpenPoint.Add(Key.Key);
                    }
                    else
                    {
                        mPointState[Key.Key] = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the point list of the shown map from its data and the states OpenID set; each
    /// point's object is the child of the map object named after the point id.
    /// </summary>
    private void SetPoint()
    {
        mMapPointList.Clear();
        if (!mMapObjDic.ContainsKey(mCurMapId)) return;

        foreach (KeyValuePair<ushort, TMapPointData> item in mMapData)
        {
            // A point with no child object of that name is skipped, so it gets no list entry and
            // cannot be tapped or painted.
            GameObject pointObj = GameObjectUtil.FindChildGameObjectByName(mMapObjDic[mCurMapId], item.Key.ToString());
            if (pointObj == null) continue;

            EPointState point = new EPointState();
            point.PointObject = pointObj;
            point.PointId = item.Key;
            point.MapId = item.Value.MapId;
            point.pType = (EPointState.EPointType)item.Value.PointType;
            point.pEvent = (EPointState.EPointEvent)item.Value.eventType;
            point.BackPointId = item.Value.BackPointId;
            point.OpenRequireId = item.Value.PointCond.CondPar;
            // The indexer throws KeyNotFoundException if the id is missing; SetMap adds an entry
            // for each point of the map before this runs.
            point.PointState = mPointState[item.Key];
            // This local position is the walk target the tap handler uses.
            point.PivotPos = pointObj.transform.localPosition;
            point.PointS = pointObj.GetComponent<UISprite>();
            point.PointBgS = ComponentUtil.GetChildComponentByName<UISprite>(pointObj, "PointBg");
            point.PointNameS = ComponentUtil.GetChildComponentByName<UISprite>(pointObj, "NameBg");
            point.PointNameL = ComponentUtil.GetChildComponentByName<UILabel>(pointObj, "Name");
            mMapPointList.Add(point);
        }
    }

    /// <summary>
    /// 設置地圖點狀態
    /// </summary>
    private void SetPointState()
    {
        foreach (EPointState item in mMapPointList)
        {
            // 當前開啟狀態
            ushort openState = item.PointState;

            // Roads are keyed by the id of the point they lead to, so only the road ending at this
            // point is updated.
            foreach (KeyValuePair<ushort, UISprite> keyMapRoadList in mMapRoadList)
            {
                // 是否為終點
                if (item.PointId != keyMapRoadList.Key) continue;

                // States 0, 1 and 2 give road suffixes 0, 1 and 1, so a road leading to a state-2
                // point shows the same sprite as one leading to a state-1 point.
                if (openState == 2)
                {
                    keyMapRoadList.Value.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50512) + (openState - 1);
                    break;
                }
                else
                {
                    keyMapRoadList.Value.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50512) + openState;
                    break;
                }
            }
            
            // 是否為普通座標點
            if (item.pType == EPointState.EPointType.CityPoint)
            {
                // 標誌根據開啟狀態制定atlas
                item.PointBgS.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50534) + item.MapId +
                    X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50542) + openState;

                // Any non-zero state shows the point fully opaque (OPEN_ALPHA is 1) and in
                // OPEN_COLOR; only state 0 is dimmed to CLOSE_ALPHA and CLOSE_COLOR. The
                // background sprite name joins the map id and the state, e.g. map 3 in state 2
                // gives prefix, 3, middle part, 2.
                if (openState != 0)
                {
                    item.PointNameL.alpha = OPEN_ALPHA;
                    item.PointS.color = OPEN_COLOR;
                    item.PointNameS.color = OPEN_COLOR;
                }
                else
                {
                    item.PointNameL.alpha = CLOSE_ALPHA;
                    item.PointS.color = CLOSE_COLOR;
                    item.PointNameS.color = CLOSE_COLOR;
                }

            }
            // 否則是路
            else if (item.pType == EPointState.EPointType.RoadPoint)
            {
                // Road points use each of the three states as a distinct sprite suffix, unlike the
                // road segments above.
                item.PointS.spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(50558) + openState;
            }
        }
    }

    /// <summary>
    /// 開啟ID
    /// </summary>
    private void OpenID()
    {
        // Matches each map key against each candidate in mOpenPoint and sets that point's state by
        // its id range.
        foreach (KeyValuePair<ushort, TMapPointData> keyMapdata in mMapData)
        {
            foreach (int id in mOpenPoint)
            {
                if (keyMapdata.Key != id) continue;

                // Ids above 10000 become 1 if IsPointOpen passes with condition 0, otherwise 2;
                // only mPointState changes, not the shared GData state.
                if (id > 10000)
                {
                    if (IsPointOpen((ushort)id, 0))
                    {
                        mPointState[keyMapdata.Key] = 1;
                    }
                    else
                    {
                        mPointState[keyMapdata.Key] = 2;
                    }
                }
                else if (id > 1000 && id < 10000)
                {
                    if (IsPointOpen((ushort)keyMapdata.Value.PointCond.CondPar, keyMapdata.Value.PointCond.PointCond))
                    {
                        mPointState[keyMapdata.Key] = 1;
                        GData.mMapPointState[keyMapdata.Key] = (byte)1;
                    }
                }
            }
        }
    }
}
