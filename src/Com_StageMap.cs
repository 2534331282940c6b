/*
 * Builds and drives an NGUI grid stage map. LoadStageMap loads the map data, queues and loads
 * resources, sets the background, then builds one clickable tile per cell inside a panel hierarchy
 * keyed by coordinate strings. Two dictionaries hold the shared state: mStageBlockDic keeps each
 * tile's visuals, and the map data's obstacle dictionary holds one entry for every cell a
 * multi-cell component covers, pointing back to that component's origin so the Show and Remove
 * calls can find the whole component. Tile clicks come back by object name to BlockClick and go on
 * to GStageAdvMgr, while effects, talk bubbles, path highlights and resource pop-ups are placed on
 * tiles by coordinate. The map camera is clamped between two anchor objects and either follows the
 * bound player controller in LateUpdate or moves by tween, and the static classes at the end give
 * the sound IDs, resource names and layer used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;


/** 關卡地圖 */
public class Com_StageMap : MonoBehaviour
{
    /// <summary>
    /// Name of the child in each tile clone that LoadImgMove uses as the path-range highlight, so
    /// the tile template must contain a child with this name.
    /// </summary>
    private const string IMGMOVE_PATH_RANGE = "Eventbak_001";	// 移動範圍
    private const string IMGMOVE_DYNAMIC_OBS = "Eventbak_002";	// 動態障礙

    private GameObject mMapMaskObj;
    /// <summary>
    /// This component's own object, so Visible shows or hides the whole map, camera included.
    /// </summary>
    private GameObject mMapGameObj;

    /// <summary>
    /// Map data shared by every loader and query here; a non-zero mapID turns on camera follow in
    /// LateUpdate.
    /// </summary>
    private TStageMap mMapData = new TStageMap();

    private Camera mMapCam;
	private UIDraggableCamera mDraggableCam;
    private Transform mMapCamTrans;
    private Transform mTalkParentTrans;
    private GameObject mTalkObj;
	private UILabel mLblTalk;
    /// <summary>
    /// Inactive tile template; LoadMap clones it once per cell.
    /// </summary>
    private GameObject mBlockObj;
    /// <summary>
    /// Root panel of the current map; every tile, component and talk bubble sits under it, so
    /// destroying it removes them all.
    /// </summary>
    private GameObject mPanParentObj;
    public Transform mPanParentTrans;

    //地圖可見範圍 對焦矩形
    private GameObject mAnchorTopObj;
    /// <summary>
    /// GetViewPos reads these template anchors, not their clones, as the camera bounds; LoadMap
    /// moves only the bottom one.
    /// </summary>
    private Transform mAnchorTopTrans;
    private GameObject mAnchorBottomObj;
    private Transform mAnchorBottomTrans;

    private GameObject mBlkBakObj;
	private Transform mBlkBakTrans;

    //場景區塊
    private Dictionary<string, BlockItem> mStageBlockDic = new Dictionary<string, BlockItem>();

    //背景圖片
    private UITexture mBgPic;

    //來源
    private MecanimController mPlayerCtrl;
    /// <summary>
    /// Last cell the view was sent to; only SetViewPos(int,int) and the tween branch of MoveViewPos
    /// update it.
    /// </summary>
    private TPoint mNowViewPos;

    private void Start()
    {
        // The map survives scene loads, so one instance serves every stage; each template found
        // below is hidden and only its clones are shown.
        DontDestroyOnLoad(gameObject);

        mMapCam = GameObjectUtil.FindChildGameObjectByName(gameObject, "MapCam").GetComponent<Camera>();
        mMapCamTrans = mMapCam.transform;

        mDraggableCam = mMapCam.gameObject.GetComponent<UIDraggableCamera>();

        mBlockObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "BlockObj");
        GameObjectUtil.SetGobjActive(mBlockObj, false);

        mTalkObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "TalkObj");
		// The template label is emptied so talk clones start blank until ShowTalk sets their text.
		mLblTalk = GameObjectUtil.FindChildGameObjectByName(mTalkObj, "LblTalk").GetComponent<UILabel>();
		mLblTalk.text = string.Empty;
        GameObjectUtil.SetGobjActive(mTalkObj, false);

        mAnchorTopObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "AnchorTopObj");
        mAnchorBottomObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "AnchorBottomObj");
        mAnchorTopTrans = mAnchorTopObj.transform;
        mAnchorBottomTrans = mAnchorBottomObj.transform;

        mBlkBakObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "BlockBakObj");
		mBlkBakTrans = mBlkBakObj.transform;
        GameObjectUtil.SetGobjActive(mBlkBakObj, false);

		mBgPic = GameObjectUtil.FindChildGameObjectByName(mMapCamTrans.gameObject, "BgPic").GetComponent<UITexture>();

        // The whole map starts hidden; callers show it through Visible.
        mMapGameObj = gameObject;
        GameObjectUtil.SetGobjActive(mMapGameObj, false);

		mMapMaskObj = GameObjectUtil.FindChildGameObjectByName(mMapCamTrans.gameObject, "MapMaskObj");
        GameObjectUtil.SetGobjActive(mMapMaskObj, false);
    }
    private void LateUpdate()
    {
        // Camera follow runs only while a map ID is set; a zero ID skips it.
        if (0 != mMapData.mapID) UpdateCameraPos();
    }

    #region - 事件 -
    /// <summary>
    /// Uses the enum's integer value as an index into the effect table, so the table order must
    /// match the enum; an index outside the table yields 0.
    /// </summary>
    private int GetEvtEffID(EStageEvtKind evtKind)
    {
        int effID = (int)evtKind;

        if (true == GFunction.ChkIdxInAyRange<int>(effID, GConst.STAGEMAP_EFF_ID_AY))
        {
            return GConst.STAGEMAP_EFF_ID_AY[effID];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Plays an event's effect and sound at a cell and does nothing when the cell has no tile;
    /// effType picks one of two variants per kind, and callBack goes to the effect player for the
    /// calls that take it.
    /// </summary>
    private void PlayEvtEff(int posX, int posY, EStageEvtKind effKind, byte effType = 0, System.Action<float> callBack = null)
    {
        int effID = GetEvtEffID(effKind);
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        if (false == mStageBlockDic.ContainsKey(keyStr)) return;

        // Effects on the 2D UI camera need screen-relative positions, so the tile position minus
        // the map camera position is used, 18 units lower; for example a tile at (-145, 110) with
        // the camera at (0, -200) gives (-145, 292).
        float effPosX = 0f + mStageBlockDic[keyStr].blkTrans.localPosition.x - mMapCamTrans.localPosition.x;
        float effPosY = -18f + mStageBlockDic[keyStr].blkTrans.localPosition.y - mMapCamTrans.localPosition.y;

        switch (effKind)
        {
            case EStageEvtKind.Goal:
            case EStageEvtKind.Middle:
                if (0 == effType)
                {
                    // Type 0 takes its effect from the extra-effect table, again indexed by the
                    // enum value, and attaches it to the tile itself.
                    effID = GConst.STAGEMAP_EFFEX_ID_AY[(int)effKind];

                    EffectManager.PlayEft(effID, mStageBlockDic[keyStr].blockObj, 0, 0, callBack);
                }
                else
                {
                    MonoSingleton<AudioSys>.Inst.PlaySound(Audio.S_NUM.BOXOPEN);
                    // The other type plays the table effect on the UI camera, then a second fixed
                    // effect on the tile, chosen by whether the kind is Middle.
                    EffectManager.PlayEft(effID, NGUIUtil.CameraFor2DUI.gameObject, effPosX, effPosY, callBack);

                    if (effKind == EStageEvtKind.Middle)
                    {
                        effID = 23;
                    }
                    else
                    {
                        effID = 24;
                    }

                    EffectManager.PlayEft(effID, mStageBlockDic[keyStr].blockObj, 0, -18);
                }
                break;
            case EStageEvtKind.Monster:
                if (0 == effType)
                {
                    MonoSingleton<AudioSys>.Inst.PlaySound(Audio.S_NUM.BOXOPEN);
                    EffectManager.PlayEft(effID, NGUIUtil.CameraFor2DUI.gameObject, effPosX, effPosY, callBack);
                }
                else
                {
                    MonoSingleton<AudioSys>.Inst.PlaySound(Audio.S_NUM.COIN);
                    EffectManager.PlayEft(GConst.STAGEMAP_EFFEX_ID_AY[5], NGUIUtil.CameraFor2DUI.gameObject, 0, 0, callBack);
                }
                break;
            case EStageEvtKind.RewardBox:
                MonoSingleton<AudioSys>.Inst.PlaySound(Audio.S_NUM.REWARD);
                // Type 0 swaps the table effect for fixed ID 5; any other type keeps the table ID.
                if (0 == effType) effID = 5;
                EffectManager.PlayEft(effID, NGUIUtil.CameraFor2DUI.gameObject, effPosX, effPosY, callBack);
                break;
            case EStageEvtKind.Chance:
                if (0 == effType)
                {
                    MonoSingleton<AudioSys>.Inst.PlaySound(Audio.S_NUM.CHANCE);
                }
                else
                {
                    MonoSingleton<AudioSys>.Inst.PlaySound(Audio.S_NUM.YOUCHANCE);
                }
                EffectManager.PlayEft(effID, NGUIUtil.CameraFor2DUI.gameObject, effPosX, effPosY, callBack);
                break;
            case EStageEvtKind.Transmission:
                EffectManager.PlayEftEx("XDU_BP027", mStageBlockDic[keyStr].blockObj, 0, -18, callBack);
                MonoSingleton<AudioSys>.Inst.PlaySound(Audio.S_NUM.MAGICWARP);
                break;
            case EStageEvtKind.Preview:
                EffectManager.PlayEft(19, mStageBlockDic[keyStr].blockObj, 0, -18, callBack);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays an effect named by string on a tile, 18 units down; cells without a tile are ignored.
    /// </summary>
    private void PlayEvtEff(int posX, int posY, string effID)
    {
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        if (true == mStageBlockDic.ContainsKey(keyStr))
        {
            EffectManager.PlayEft(effID, mStageBlockDic[keyStr].blockObj, 0, -18);
        }
    }
    #endregion

    #region - 區塊 -
    /** 更新區塊元件 */
    private void ShowCompByObs(int posX, int posY, bool isFade = true)
    {
        // Reveals the component covering a cell. The obstacle entry gives the component's origin,
        // the tile at that origin holds the component and its size, and each covered cell is
        // marked walked and has its cover and highlight hidden. With isFade the changes tween over
        // 0.5 seconds, otherwise they apply at once; for example a 2x2 component at (2,3) reached
        // from (3,4) reveals (2,3), (2,4), (3,3) and (3,4).
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        if (false == mMapData.obstacleDic.ContainsKey(keyStr)) return;

        // The sound plays for any obstacle cell, even if a later check ends the call.
        MonoSingleton<AudioSys>.Inst.PlaySound(Audio.S_NUM.MAPOPEN);

        TObsObj obsData = mMapData.obstacleDic[keyStr];
        int offsetX = obsData.relateCmpX;
        int offsetY = obsData.relateCmpY;

        // A negative origin means no component, so nothing is revealed.
        if ((offsetX < 0) || (offsetY < 0)) return;

        string blockKey = GFunction.GetKeyStr(offsetX, offsetY, 0);

        if (false == mMapData.customCompDic.ContainsKey(blockKey)) return;

        if (true == mStageBlockDic.ContainsKey(blockKey))
        {
            int compWidth = mStageBlockDic[blockKey].mapCmp.mWidth;
            int compHeight = mStageBlockDic[blockKey].mapCmp.mHeight;

            if (true == isFade)
            {
                DOTweentUtil.FadeAlpha(mStageBlockDic[blockKey].imgCmp, 1f, 0.5f, 0f, Ease.InOutCubic, null);
            }
            else
            {
                mStageBlockDic[blockKey].imgCmp.alpha = 1f;
            }

            // Each covered cell must have a tile, because the dictionary is indexed directly
            // inside this loop.
            for (int x = offsetX; x < offsetX + compWidth; x++)
            {
                for (int y = offsetY; y < offsetY + compHeight; y++)
                {
                    GStageAdvMgr.mInst.AddWalkedPos(x, y);

                    string blockKeyComp = GFunction.GetKeyStr(x, y, 0);

                    if (true == isFade)
                    {
                        DOTweentUtil.FadeAlpha(mStageBlockDic[blockKeyComp].imgBlock, 0f, 0.5f, 0f, Ease.InOutCubic, null);
                    }
                    else
                    {
                        mStageBlockDic[blockKeyComp].imgBlock.alpha = 0f;
                    }

                    // Highlights that are not active are left untouched.
                    if (false == mStageBlockDic[blockKeyComp].imgMove.gameObject.activeSelf) continue;

                    if (true == isFade)
                    {
                        DOTweentUtil.FadeAlpha(mStageBlockDic[blockKeyComp].imgMove, 0f, 0.5f, 0f, Ease.InOutCubic, null);
                    }
                    else
                    {
                        mStageBlockDic[blockKeyComp].imgMove.alpha = 0f;
                    }
                }
            }
        }
    }

    /** 移除區塊元件 */
    private void RemoveCompByObs(int posX, int posY)
    {
        // Fades the component out only if it is visible now (alpha above 0), then deletes the
        // obstacle entry of each covered cell so ChkIsObs reports them free; the tiles and the
        // component object remain.
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        if (false == mMapData.obstacleDic.ContainsKey(keyStr)) return;

        TObsObj obsData = mMapData.obstacleDic[keyStr];
        int offsetX = obsData.relateCmpX;
        int offsetY = obsData.relateCmpY;

        if ((offsetX < 0) || (offsetY < 0)) return;

        string blockKey = GFunction.GetKeyStr(offsetX, offsetY, 0);

        if (false == mMapData.customCompDic.ContainsKey(blockKey)) return;

        if (true == mStageBlockDic.ContainsKey(blockKey))
        {
            int compWidth = mStageBlockDic[blockKey].mapCmp.mWidth;
            int compHeight = mStageBlockDic[blockKey].mapCmp.mHeight;

            bool isEnable = (mStageBlockDic[blockKey].imgCmp.alpha > 0.0f) ? true : false;

            if (true == isEnable)
            {
                DOTweentUtil.FadeAlpha(mStageBlockDic[blockKey].imgCmp, 0f, 0.5f, 0f, Ease.InOutCubic, null);
            }

            for (int x = offsetX; x < offsetX + compWidth; x++)
            {
                for (int y = offsetY; y < offsetY + compHeight; y++)
                {
                    string blockKeyComp = GFunction.GetKeyStr(x, y, 0);

                    if (true == mMapData.obstacleDic.ContainsKey(blockKeyComp))
                    {
                        mMapData.obstacleDic.Remove(blockKeyComp);
                    }
                }
            }
        }
    }
    #endregion

    #region - Load Map -
    /** 預載 */
    private IEnumerator PreLoad()
    {
        // Yields once per custom block so the queueing spreads over frames; the group is customObj
        // / 100, for example 305 gives group 3, the same grouping GetMapBlockObj uses.
        foreach (TMapBlockObj mapBlock in mMapData.customBlockDic.Values)
        {
            RMSPreLoadMgr.AddLoadImg(RMSPath.UI_MAP_GRD, true, true, GFunction.GetMapBlockGrpName(mapBlock.customObj / 100));

            yield return 0;
        }

        // Each custom component's prefab too, which LoadMapComp takes from the same cache.
        foreach (TMapBlockObj mapComp in mMapData.customCompDic.Values)
        {
            RMSPreLoadMgr.AddLoadImg(RMSPath.MAP_OBJ, true, true, GFunction.GetMapCompFileName(mapComp.customObj));
        }

        RMSPreLoadMgr.AddLoadImg(RMSPath.UI_MAP_NORMAL, true, true);
        RMSPreLoadMgr.AddLoadImg(RMSPath.MAP_MAP, true, true);
        RMSPreLoadMgr.AddLoadImg(RMSPath.MAP, true, true);
        // The default ground group is queued so cells with no custom block can still get ground.
        RMSPreLoadMgr.AddLoadImg(RMSPath.MAP_OBJ, true, true, GFunction.GetMapBlockGrpName(mMapData.defaultBlockGrp));
    }

    /** 清除地圖 */
    private void ClearMap()
    {
        if (null != mPanParentObj)
        {
            // Tiles, components and talk bubbles are all descendants of this root, so this one
            // call removes them.
            Destroy(mPanParentObj);
            mPanParentObj = null;
        }

        // Emptied so no lookup returns a destroyed tile.
        mStageBlockDic.Clear();
    }
    #endregion

    #region - 質感 -
    /** 添加 Panel */
    private GameObject AddPanel(string objName, int panDepth, Transform transParent)
    {
        // Makes an empty UI-layer child with a UIPanel of the given depth at the parent's origin
        // and unit scale; NGUI draws higher-depth panels over lower ones.
        GameObject addObj = new GameObject(objName);

        Transform addTrans = addObj.transform;

        addTrans.parent = transParent;
        addTrans.localPosition = Vector3.zero;
        addTrans.localScale = Vector3.one;
        addObj.layer = Layers.ui_2d;

        UIPanel addPan = addObj.AddComponent<UIPanel>();

        addPan.depth = panDepth;

        return addObj;
    }

    /** 載入地圖 */
    private void LoadMap()
    {
        int mapWidth = mMapData.mapWidth;
        int mapHeight = mMapData.mapHeight;

        mStageBlockDic.Clear();

        // A zero-area map returns here with only the tile dictionary emptied; the earlier panel
        // hierarchy stays until ClearMap runs.
        if ((mapWidth * mapHeight) <= 0) return;

        ClearMap();

        // Hierarchy: the root panel holds talk (depth 20), block (depth 1) and component (depth 2)
        // panels, so bubbles draw over components and components over tiles.
        mPanParentObj = AddPanel("Panel_GrpBg", 2, transform);
        mPanParentTrans = mPanParentObj.transform;
        mTalkParentTrans = AddPanel("Panel_TalkBg", 20, mPanParentTrans).transform;			//對話層

        GameObject blockPanObj = AddPanel("Panel_Block", 1, mPanParentTrans);				//底圖層
        Transform blockParentTrans = blockPanObj.transform;
        UIPanel panel = blockPanObj.GetComponent<UIPanel>();
        // The block panel's render queue starts at a fixed value instead of NGUI's automatic
        // order.
        panel.renderQueue = UIPanel.RenderQueue.StartAt;
        panel.startingRenderQueue = 3;

        Transform compParentTrans = AddPanel("Panel_Comp", 2, mPanParentTrans).transform;	//元件層

        GameObject instObj = null;
        UIButtonMessage uiBtnMsg = null;

        for (int x = 0; x < mapWidth; x++)
        {
            for (int y = 0; y < mapHeight; y++)
            {
                BlockItem blkItem = new BlockItem(true);

                string keyStr = GFunction.GetKeyStr(x, y, 0);

                instObj = Instantiate(mBlockObj) as GameObject;
                // The tile is named by its key, and BlockClick parses the name back into
                // coordinates, so renaming tiles breaks clicks.
                instObj.name = keyStr;
                instObj.transform.parent = blockParentTrans;
                instObj.transform.localPosition = GetLocalPosFromXY(x, y, 0, 0);
                instObj.transform.localScale = Vector3.one;

                // A click sends BlockClick to this map object with the tile as its argument.
                uiBtnMsg = instObj.AddComponent<UIButtonMessage>();
                uiBtnMsg.target = mMapGameObj;
                uiBtnMsg.functionName = "BlockClick";

                GameObjectUtil.SetGobjActive(instObj, true);

                // Cover and icon are set up first, then ground, component and path highlight;
                // LoadMapComp also writes the obstacle entries.
                LoadStageBlock(x, y, instObj, ref blkItem);
                LoadMapBlock(x, y, instObj, ref blkItem);
                LoadMapComp(x, y, compParentTrans, instObj.transform, ref blkItem);
                LoadImgMove(x, y, instObj, ref blkItem);

                if (false == mStageBlockDic.ContainsKey(keyStr))
                {
                    mStageBlockDic.Add(keyStr, blkItem);
                }
            }
        }

        instObj = Instantiate(mAnchorTopObj) as GameObject;
        instObj.name = "Anchor_Top";
        instObj.transform.parent = blockParentTrans;
        instObj.transform.localPosition = mAnchorTopTrans.localPosition;
        instObj.transform.localScale = mAnchorTopTrans.localScale;

        // Moves the bottom anchor template past the last cell; because GetViewPos reads this
        // template, this sets the camera's right and lower bounds. A 5x6 map gives (356, -476).
        mAnchorBottomTrans.localPosition = GetLocalPosFromXY(mapWidth - 1, mapHeight - 1, 72, -157);

        instObj = Instantiate(mAnchorBottomObj) as GameObject;
        instObj.name = "Anchor_Bottom";
        instObj.transform.parent = blockParentTrans;
        instObj.transform.localPosition = mAnchorBottomTrans.localPosition;
        instObj.transform.localScale = mAnchorBottomTrans.localScale;

        instObj = Instantiate(mBlkBakObj) as GameObject;
        instObj.transform.parent = blockParentTrans;
        instObj.transform.localPosition = mBlkBakTrans.localPosition;
        instObj.transform.localScale = Vector3.one;

        UISprite bgSpr = instObj.GetComponent<UISprite>();

        if (null != bgSpr)
        {
            // The frame is 144 units per cell plus 6, so a map 5 cells wide gets a frame 726 wide.
            bgSpr.width = (mapWidth * 144) + 6;
            bgSpr.height = (mapHeight * 144) + 6;
        }

        GameObjectUtil.SetGobjActive(instObj, true);

        // Drag bounds come from the block panel's contents: tiles, anchors and frame.
        mDraggableCam.rootForBounds = blockParentTrans;
    }

    /** 地圖區塊 */
    private void LoadStageBlock(int posX, int posY, GameObject objParent, ref BlockItem blkItem)
    {
        // Finds the clone's "block" cover and "icon" children, renames them with the cell key and
        // stores them with the tile root in the BlockItem.
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        GameObject imgBlockObj = GameObjectUtil.FindChildGameObjectByName(objParent, "block");

        imgBlockObj.name = "block_" + keyStr;

        blkItem.blockObj = objParent;
        blkItem.blkTrans = objParent.transform;

        blkItem.imgBlock = imgBlockObj.GetComponent<UISprite>();
        GameObjectUtil.SetGobjActive(imgBlockObj, true);

        GameObject imgIconObj = GameObjectUtil.FindChildGameObjectByName(objParent, "icon");

        imgIconObj.name = "icon_" + keyStr;

        blkItem.imgIcon = imgIconObj.GetComponent<UISprite>();
        GameObjectUtil.SetGobjActive(imgIconObj, true);

        SetStageBlockTexture(posX, posY, ref blkItem);
    }

    private void SetStageBlockTexture(int posX, int posY, ref BlockItem blkItem)
    {
        // The icon stays transparent until SetBlockEvtImg sets its alpha to 1.
        blkItem.imgIcon.alpha = 0f;

        // Checkerboard: an even x + y uses the _01 sprite and an odd sum uses _02, so (0,0) gets
        // _01 and (1,0) gets _02.
        if ((posX + posY) % 2 == 0)
        {
            blkItem.imgBlock.spriteName = GFunction.GetEventIconName(EStageEvtKind.Normal) + "_01";
        }
        else
        {
            blkItem.imgBlock.spriteName = GFunction.GetEventIconName(EStageEvtKind.Normal) + "_02";
        }
       
    }

    /** 地圖物件 */
    private void LoadMapBlock(int posX, int posY, GameObject objParent, ref BlockItem blkItem)
    {
        GameObject instObj = null;

        string spriteName = string.Empty;

        //載入地板
        Object preObj = GetMapBlockObj(posX, posY, out spriteName);	//取得地板

        // With no ground resource the cell gets no ground and imgGnd stays unset.
        if (null == preObj) return;

        instObj = Instantiate(preObj) as GameObject;
        instObj.name = "mapBlock_" + GFunction.GetKeyStr(posX, posY, 0);
        instObj.transform.parent = objParent.transform;
        instObj.transform.localPosition = Vector3.zero;
        instObj.transform.localScale = Vector3.one;

        blkItem.imgGnd = instObj.GetComponent<UISprite>();
        blkItem.imgGnd.spriteName = spriteName;
    }

    private Object GetMapBlockObj(int posX, int posY, out string spriteName)
    {
		spriteName = string.Empty;

        string keyStr = GFunction.GetKeyStr(posX, posY, 0);
        string grpName = string.Empty;

        if (mMapData.customBlockDic.ContainsKey(keyStr))
        {
            TMapBlockObj customBlock = mMapData.customBlockDic[keyStr];

            // The group comes from customObj / 100, while the sprite comes from the full value.
            int blockGrp = customBlock.customObj / 100;
            grpName = GFunction.GetMapBlockGrpName(blockGrp);

            spriteName = GFunction.GetMapBlockPic(mMapData.customBlockDic[keyStr].customObj);
        }
        else
        {
            grpName = GFunction.GetMapBlockGrpName(mMapData.defaultBlockGrp);

			// Other cells get a random variant from the default group: Next(0, 5) returns 0 to 4,
			// so group 2 gives 201 to 205; the variant depends on the shared seed's state at load
			// time.
			spriteName = GFunction.GetMapBlockPic(mMapData.defaultBlockGrp * 100 + GData.mRandomSeed.Next(0, 5) + 1);
        }

        // The prefab comes from the preload cache by group name; the caller skips the ground when
        // this is null.
        return RMSPreLoadMgr.GetResObj(grpName);
    }

    /** 地圖物件 */
    private void LoadMapComp(int posX, int posY, Transform transParent, Transform transRelate, ref BlockItem blkItem)
    {
        Object preObj = GetMapCompObj(posX, posY);

        if (null != preObj)
        {
            GameObject instObj = Instantiate(preObj) as GameObject;

            // The component prefab must carry Com_MapCmp for its size and a UITexture, which
            // starts transparent until revealed.
            blkItem.mapCmp = instObj.GetComponent<Com_MapCmp>();

            blkItem.imgCmp = instObj.GetComponent<UITexture>();
            blkItem.imgCmp.alpha = 0f;

            instObj.transform.parent = transParent;
            instObj.transform.localScale = Vector3.one;
            // Components are placed on the component panel at the tile's position plus a fixed
            // offset, not as children of the tile.
            instObj.transform.localPosition = new Vector3(transRelate.localPosition.x + GConst.CMP_POS_OFFSET.x, transRelate.localPosition.y + GConst.CMP_POS_OFFSET.y, 0f);

            TObsObj obs = new TObsObj(true);
            string keyStr = string.Empty;

            // Each covered cell gets an obstacle entry pointing at this origin, replacing any
            // existing entry, so a component loaded later takes over any cells it overlaps;
            // coordinates are stored as bytes.
            for (int x = posX; x < posX + blkItem.mapCmp.mWidth; x++)
            {
                for (int y = posY; y < posY + blkItem.mapCmp.mHeight; y++)
                {
                    obs.posX = (byte)x;
                    obs.posY = (byte)y;

                    obs.relateCmpX = (byte)posX;
                    obs.relateCmpY = (byte)posY;

                    keyStr = GFunction.GetKeyStr(obs.posX, obs.posY, 0);

                    if (true == mMapData.obstacleDic.ContainsKey(keyStr))
                    {
                        mMapData.obstacleDic.Remove(keyStr);
                    }

                    mMapData.obstacleDic.Add(keyStr, obs);
                }
            }
        }
    }

    /** 取得基本物件 */
    private Object GetMapCompObj(int posX, int posY)
    {
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        // Only cells listed in customCompDic have a component; its file name comes from customObj.
        if (true == mMapData.customCompDic.ContainsKey(keyStr))
        {
            TMapBlockObj customCmp = mMapData.customCompDic[keyStr];
            string blkKeyStr = GFunction.GetMapCompFileName(customCmp.customObj);

            return RMSPreLoadMgr.GetResObj(blkKeyStr);
        }

        return null;
    }

    /** 載入指示物件 */
    private void LoadImgMove(int posX, int posY, GameObject objParent, ref BlockItem blkItem)
    {
        GameObject imgMoveObj = GameObjectUtil.FindChildGameObjectByName(objParent, IMGMOVE_PATH_RANGE);

        blkItem.imgMove = imgMoveObj.GetComponent<UISprite>();

		blkItem.imgMoveTween = imgMoveObj.GetComponent<TweenAlpha>();

        // The highlight stays hidden until SetImgMoveVisible shows it.
        GameObjectUtil.SetGobjActive(imgMoveObj, false);
    }
    #endregion

    #region - 攝影機 -
    /** 取得 NGUI 座標系統中的座標值 */
    public Vector3 GetLocalPosFromXY(int posX, int posY, int xOffset = 0, int yOffset = 0)
    {
        // x = -288 + xOffset + (posX % mapWidth) * 143 and y = 396 + yOffset - posY * 143; for
        // (1,2) on a map 5 wide this gives (-145, 110). The width is the modulus, so the map data
        // must be loaded with a non-zero width.
        return new Vector3(-288f + xOffset + (posX % mMapData.mapWidth * 143), (396 + yOffset) - (posY * 143), 0);
    }

    /** 顯示指示文字 */
    private void SetImgMoveVisible(string keyStr, bool isVisible)
    {
        // Unknown keys are ignored; showing a highlight also restarts its alpha tween from the
        // beginning so each show replays the fade.
        if (false == mStageBlockDic.ContainsKey(keyStr)) return;

        if (true == isVisible)
        {
            mStageBlockDic[keyStr].imgMove.spriteName = "PlayerMove";

            mStageBlockDic[keyStr].imgMoveTween.ResetToBeginning();
            mStageBlockDic[keyStr].imgMoveTween.PlayForward();
        }

        GameObjectUtil.SetGobjActive(mStageBlockDic[keyStr].imgMove.gameObject, isVisible);
    }


    /** 更新鏡頭 */
    private void UpdateCameraPos()
    {
        Vector3 targetPos;

        // The camera follows only while a player controller is bound and moving; otherwise it
        // stays where the tweens or dragging left it.
        if (null == mPlayerCtrl) return;

        if (false == mPlayerCtrl.IsOnMove) return;

        targetPos = GetViewPos(mPlayerCtrl.PositionLocal);

        // Each frame moves the camera a 5 * deltaTime fraction of the way to the target, about 8%
        // at 60 fps; SetViewPos then clamps the result again.
        targetPos = Vector3.Lerp(mMapCamTrans.localPosition, targetPos, Time.deltaTime * 5.0f);

        SetViewPos(targetPos);

    }

    private void SetViewPos(Vector3 viewPos)
    {
        // Each placement through this method is clamped to the anchors.
        mMapCamTrans.localPosition = GetViewPos(viewPos);
    }

    private Vector3 GetViewPos(Vector3 viewPos)
    {
		// Clamps a view centre so a half-width of 360 and a half-height of 640 stay within the
		// anchors, truncating to whole units. The left and top checks take priority when both
		// would apply. With the bottom anchor at x 356, an x of 100 becomes -4.
		int setViewPosX = (int)viewPos.x;
		int setViewPosY = (int)viewPos.y;

		Vector3 anchorTopPos = mAnchorTopTrans.localPosition;
		Vector3 anchorBottomPos = mAnchorBottomTrans.localPosition;

        if ((setViewPosX - 360) <= anchorTopPos.x)
        {
            setViewPosX = (int)anchorTopPos.x + 360;
        }
        else if ((setViewPosX + 360) >= anchorBottomPos.x)
        {
            setViewPosX = (int)anchorBottomPos.x - 360;
        }

        // The top anchor has the larger y, so y is capped below it and raised above the bottom
        // anchor.
        if ((setViewPosY + 640) >= anchorTopPos.y)
        {
            setViewPosY = (int)anchorTopPos.y - 640;
        }
        else if ((setViewPosY - 640) <= anchorBottomPos.y)
        {
            setViewPosY = (int)anchorBottomPos.y + 640;
        }

        return new Vector3(setViewPosX, setViewPosY, viewPos.z);
    }

    private float GetAdjViewPosTime(Vector3 targetPos)
    {
        // The duration is distance * 0.001 clamped to 0.2 to 1 seconds: 500 units takes 0.5, 100
        // takes 0.2 and 1500 takes 1.
        float timeRate = 1f;

        Vector3 distanceVal = targetPos - mMapCamTrans.localPosition;
        timeRate = Mathf.Sqrt(distanceVal.sqrMagnitude) * 0.001f;

        if (timeRate < 0.2f)
        {
            timeRate = 0.2f;
        }
        else if (timeRate > 1f)
        {
            timeRate = 1f;
        }

        return timeRate;
    }
    #endregion

    #region - Talk -
    /// <summary>
    /// Clones the talk template into the talk panel, fills it from the NPC talk table by ID and
    /// grows it from zero scale over 0.5 seconds; it also adds Com_TalkObj and asks the stage
    /// manager to delay for 2 seconds.
    /// </summary>
    private void ShowTalk(int posX, int posY, int talkID)
    {
        GameObject instObj = Object.Instantiate(mTalkObj) as GameObject;

        Transform instTrans = instObj.transform;

		UILabel lblTalk = GameObjectUtil.FindChildGameObjectByName(instObj, "LblTalk").GetComponent<UILabel>();
        UISprite imgTalkBg = GameObjectUtil.FindChildGameObjectByName(instObj, "ImgTalkBg").GetComponent<UISprite>();

        Vector3 setPos = Vector3.zero;

        instTrans.parent = mTalkParentTrans;
        instTrans.localScale = Vector3.zero;

        lblTalk.text = GFunction.GetStageNpcTalk((ushort)talkID);	//儲存在表中

        // The bubble sits 132 units right and 240 up; at the last column it is flipped and placed
        // 132 units left so it stays over the map.
        setPos = GetLocalPosFromXY(posX, posY, 132, 240);

        if (posX >= MapWidth - 1)
        {
            imgTalkBg.flip = UIBasicSprite.Flip.Horizontally;
            setPos = GetLocalPosFromXY(posX, posY, -132, 240);
        }

        instTrans.localPosition = setPos;

        GameObjectUtil.SetGobjActive(instObj, true);

        instTrans.DOScale(Vector3.one, 0.5f);

        instObj.AddComponent<Com_TalkObj>();

        GStageAdvMgr.mInst.DelayDoProc(2f);
    }
    #endregion

    #region -private-
    /// <summary>
    /// Reached by name from each tile's UIButtonMessage; a name that does not parse is ignored.
    /// </summary>
    private void BlockClick(GameObject gObj)
    {
        DLog.Log(gObj, "blockClick===" + gObj.name);

        int posX = 0;
        int posY = 0;

        if (true == GFunction.GetPosFromStr(gObj.name, ref posX, ref posY))
        {
            GStageAdvMgr.mInst.TrigEvt(posX, posY);
        }
    }
    #endregion

    #region - 公開屬性 -
    //顯示
    public bool Visible
    {
        get
        {
            return mMapGameObj.activeSelf;
        }
        set
        {
            GameObjectUtil.SetGobjActive(mMapGameObj, value);
        }

    }
    #endregion

    #region - 公開方法 -
    public IEnumerator LoadStageMap(int mapID, int bgID)
    {
        // The map data is loaded first, then its resources are queued and the background loaded.
        // Tiles are built last, once their prefabs can be fetched.
        yield return StartCoroutine(GData.LoadStageMapData(mapID, mMapData));
        yield return StartCoroutine(PreLoad());
        // The preload runs as its own coroutine; this method does not wait for it to finish.
        this.StartCoroutine(RMSPreLoadMgr.StartPreLoad());

		//設定背景
		yield return StartCoroutine(GTextureSys.SetTexture(mBgPic, GFunction.GetBgPicFileName(bgID)));

		//設定地圖
		LoadMap();

        GameObjectUtil.SetGobjActive(mMapMaskObj, false);
    }

    /** Drops the previous stage's map before another stage's map is loaded. */
    public void TransMapInit()
    {
        // Unlike UnLoadStageMap, this keeps the map visible and keeps the bound player controller.
        mMapData.Clear();
        ClearMap();
    }

    public void UnLoadStageMap()
    {
        mMapData.Clear();
        Visible = false;
        ClearMap();
        // Unbinding the controller stops the camera follow in LateUpdate.
        mPlayerCtrl = null;
    }

    /** 檢查地圖物體 */
    public bool ChkIsObs(int posX, int posY)
    {
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        // True for any cell covered by a component whose entries have not been removed.
        return mMapData.obstacleDic.ContainsKey(keyStr);
    }

    /** 取得地圖物體相對值 */
    public TPoint GetObsRelate(int posX, int posY)
    {
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        if (true == mMapData.obstacleDic.ContainsKey(keyStr))
        {
            TObsObj obsObj = mMapData.obstacleDic[keyStr];

            // Returns the origin of the component covering the cell, or (-1,-1) when there is
            // none.
            return new TPoint(obsObj.relateCmpX, obsObj.relateCmpY);
        }

        return new TPoint(-1, -1);
    }

    /** 顯示物體元件 */
    public void ShowObsComp(int posX, int posY)
    {
        ShowCompByObs(posX, posY, true);
    }

    /** 移除物體元件 */
    public void RemoveObsComp(int posX, int posY)
    {
        RemoveCompByObs(posX, posY);
    }

    /** 顯示地圖遮罩 */
    public void MapMask(bool isLock)
    {
        GameObjectUtil.SetGobjActive(mMapMaskObj, isLock);
    }

    /** 顯示區塊移動範圍 */
    public void ShowPathRange(Dictionary<string, string> pathDic, bool isVisible)
    {
        // Keys must be tile key strings; the values are not read.
        if (0 == pathDic.Count) return;

        foreach (string keyStr in pathDic.Keys)
        {
            SetImgMoveVisible(keyStr, isVisible);
        }
    }

    public void SetBlockEvtImg(int posX, int posY, EStageEvtKind iconType)
    {
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        UISprite imgIcon = null;

        if (false == mStageBlockDic.ContainsKey(keyStr)) return;

        imgIcon = mStageBlockDic[keyStr].imgIcon;

        switch (iconType)
        {
            // Normal hides the icon; any other kind sets its sprite and alpha 1, because icons
            // start transparent.
            case EStageEvtKind.Normal:
                GameObjectUtil.SetGobjActive(imgIcon.gameObject, false);
                break;
            default:
                imgIcon.spriteName = GFunction.GetEventIconName(iconType);
                GameObjectUtil.SetGobjActive(imgIcon.gameObject, true);
                imgIcon.alpha = 1f;
                break;
        }
    }

    /** 開啟區塊 */
    public void OpenBlock(int posX, int posY)
    {
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

		// The cell must have a tile, since the dictionary is indexed directly; a component found
		// here is revealed without a fade.
		mStageBlockDic[keyStr].imgBlock.alpha = 0;
		mStageBlockDic[keyStr].imgIcon.alpha = 0;

        if (true == ChkIsObs(posX, posY))
        {
		    ShowCompByObs(posX, posY, false);
        }
    }

    /** 取得區塊 */
    public BlockItem GetBlockEvtImg(int posX, int posY)
    {
        string blockKeyStr = GFunction.GetKeyStr(posX, posY, 0);

        if (true == mStageBlockDic.ContainsKey(blockKeyStr))
        {
            return mStageBlockDic[blockKeyStr];
        }

        // Null for a cell without a tile.
        return null;
    }

    /** 取得移動時間花費 */
    public float GetAdjViewPosTime(int posX, int posY)
    {
        // Uses the same clamped target as MoveViewPos, so it predicts that tween's duration.
        Vector3 movePos = GetViewPos(GetLocalPosFromXY(posX, posY, 0, -18));

        return GetAdjViewPosTime(movePos);
    }

    /** 移動視角位置 */
    public void MoveViewPos(int posX, int posY, TweenCallback callBack)
    {
        Vector3 movePos;
        Vector3 movePosVal;

        movePos = GetViewPos(GetLocalPosFromXY(posX, posY, 0, -18));
        movePosVal = movePos - mMapCamTrans.localPosition;

        // The camera tweens only for moves over 20 units (400 squared). In that case the explore
        // UI is locked and the view cell is recorded; otherwise callBack runs at once and
        // mNowViewPos keeps its value, so callBack must not be null.
        if (movePosVal.sqrMagnitude > 400f)
        {
            MonoSingleton<UI_Explore>.Inst.Lock();
            mNowViewPos.SetPos(posX, posY);
            DOTweentUtil.LocalMove(mMapCamTrans, movePos, GetAdjViewPosTime(movePos), Ease.InOutCubic, callBack);
        }
        else
        {
            callBack.Invoke();
        }
    }

    public void SetViewPos(int posX, int posY)
    {
        // Jumps without a tween to the same 18-unit-lower, clamped target that MoveViewPos uses.
        Vector3 viewPos = GetLocalPosFromXY(posX, posY, 0, -18);

        mNowViewPos.SetPos(posX, posY);
        SetViewPos(viewPos);
    }
    #endregion

    #region - public method -
    /// <summary>
    /// 綁定玩家控制項
    /// </summary>
    /// <param name="meCtrl"></param>
    public void SetPlayerCtrl(MecanimController meCtrl)
    {
        // The bound controller drives the camera follow; UnLoadStageMap clears it.
        mPlayerCtrl = meCtrl;
    }

    /// <summary>
    /// 播放特效
    /// </summary>
    /// <param name="posX"></param>
    /// <param name="posY"></param>
    /// <param name="effKind"></param>
    /// <param name="effType"> 0:從底圖開始 1:從角色上開始 </param>
    public void PlayEft(int posX, int posY, EStageEvtKind effKind, byte effType = 0, System.Action<float> callBack = null)
    {
        PlayEvtEff(posX, posY, effKind, effType, callBack);
    }
    public void PlayEft(int posX, int posY, string effID)
    {
        PlayEvtEff(posX, posY, effID);
    }

	public void PlayPreviewEft(Dictionary<string, string> pathDic)
	{
		int posX = 0;
		int posY = 0;

		foreach (string keyStr in pathDic.Keys)
		{
			// Keys that do not parse as coordinates are skipped.
			if (true == GFunction.GetPosFromStr(keyStr, ref posX, ref posY))
			{
				PlayEvtEff(posX, posY, EStageEvtKind.Preview, (byte)0, null);
			}
		}
	}

    public void PlayDelRes(int posX, int posY, int delFood, int delWater)
    {
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        if (mStageBlockDic.ContainsKey(keyStr))
        {
            // Both amounts show as negative pop-ups, food at the tile and water 40 units higher.
            EffectPopUpLabel.PlayPopUpLabel(ECommItmKind.BasicRes, 0, -delFood, mStageBlockDic[keyStr].blockObj, 0, 0, 100.0f);
            EffectPopUpLabel.PlayPopUpLabel(ECommItmKind.BasicRes, 1, -delWater, mStageBlockDic[keyStr].blockObj, 0, 40, 100.0f);
        }
    }

    public void FlipBlock(int posX, int posY, bool isEff = true)
    {
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);

        if (false == mStageBlockDic.ContainsKey(keyStr)) return;

        if (isEff == true)
        {
            // The effect plays only with isEff, but the cover and icon are hidden either way.
            EffectManager.PlayEft(8, mStageBlockDic[keyStr].blockObj);
        }

        mStageBlockDic[keyStr].imgBlock.alpha = 0;
        mStageBlockDic[keyStr].imgIcon.alpha = 0f;
    }

    public void PlayTalk(int posX, int posY, int talkID)
    {
        ShowTalk(posX, posY, talkID);
    }
    #endregion

    #region -公開唯讀屬性-
    public int MapID
    {
        get
        {
            return mMapData.mapID;
        }
    }
    public byte MapWidth
    {
        get
        {
            return mMapData.mapWidth;
        }
    }
    public byte MapHeight
    {
        get
        {
            return mMapData.mapHeight;
        }
    }
    public int MapRange
    {
        get
        {
            // The cell count, so a 5x6 map gives 30.
            return (mMapData.mapWidth * mMapData.mapHeight);
        }
    }
    public TPoint ViewPos
    {
        get
        {
            // The last cell set through SetViewPos or MoveViewPos.
            return mNowViewPos;
        }
    }
    public GameObject MapCamObj
    {
        get
        {
            return mMapCam.gameObject;
        }
    }
    #endregion
}

/** Sound IDs of the map effects (the stage sounds of GConst). */
public static class Audio
{
    public static class S_NUM
    {
        /// <summary>
        /// Each map sound is an alias of a stage sound constant; for example COIN plays the monster
        /// sound.
        /// </summary>
        public const int BOXOPEN = GConst.SE_REWARDBOX_OPEN;
        public const int REWARD = GConst.SE_REWARDBOX;
        public const int COIN = GConst.SE_MONSTER;
        public const int CHANCE = GConst.SE_BUFF;
        public const int YOUCHANCE = GConst.SE_DEBUFF;
        public const int MAGICWARP = GConst.SE_MOVE;
        public const int MAPOPEN = GConst.SE_OBS;
    }
}

/** Resource names of the map images, preloaded through RMS. */
public static class RMSPath
{
    /// <summary>
    /// Resource group names passed as the first argument of RMSPreLoadMgr.AddLoadImg.
    /// </summary>
    public const string MAP = "map";
    public const string MAP_MAP = "map_map";
    public const string MAP_OBJ = "map_obj";
    public const string UI_MAP_GRD = "ui_map_grd";
    public const string UI_MAP_NORMAL = "ui_map_normal";
}

/** Render layers of the map. */
public static class Layers
{
    /// <summary>
    /// Resolved once, when the class is first used; Unity returns -1 if no layer is named "UI".
    /// </summary>
    public static readonly int ui_2d = LayerMask.NameToLayer("UI");
}
