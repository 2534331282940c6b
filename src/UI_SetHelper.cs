/*
 * Lets the player browse the helpers they hold, choose one as the current helper, and watch its
 * Live2D model react. RefreshHelper rebuilds the display list from global data, fits the icon row
 * to it, then selects an index; selecting starts a coroutine that loads the model, and Update then
 * runs the motion lock and a delayed second voice. Server requests send a packet, then poll until
 * no server wait is pending before calling their result handler. Model loads are kept to one at a
 * time by mIsLoadingHelper and mIsHelperL2DneedReload, and the selection current when a load ends
 * is the one that gets shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_SetHelper : UISingleton<UI_SetHelper>
{
    /// <summary>
    /// True while LoadHelperL2DRoutine runs; a request that arrives during that time only sets
    /// mIsHelperL2DneedReload.
    /// </summary>
    bool mIsLoadingHelper = false;
    /// <summary>
    /// Set when the selection changes mid-load; the finishing routine then loads for the index
    /// current at that moment rather than for the stale request.
    /// </summary>
    bool mIsHelperL2DneedReload = false;
    L2DModel mHelperL2DModel;

    /// <summary>
    /// Rebuilt by RefreshHelperData in the order of GData.mL2DHelperFullList, keeping only entries
    /// with sell data and a set preserved bit.
    /// </summary>
    List<HelperDisplayUnit> mHelperDisplayData;
    GameObject mHelperLeftBtn;
    GameObject mHelperRightBtn;
    int mCurrentHelperDisplayIndex;
    /// <summary>
    /// Entry 0 is the template icon found in the scene and later entries are its clones; entry j
    /// shows mHelperDisplayData[j] while active.
    /// </summary>
    List<HelperIconUnit> mHelperIconObjectList;
    UIScrollView mHelperIconScrollView;
    BoxCollider mSetHelperBtn;

    UITexture mBackgroundTexture;

    Camera mLive2DCamera;
    Transform mLive2DRoot;
    L2DRender mLive2DRender;

    /// <summary>
    /// Asset name of the loaded model, used to skip reloading the same model; empty when no model
    /// is loaded.
    /// </summary>
    string mCurrentLive2DModelName;

    THometownTalkData mHelperTalkData;

    /// <summary>
    /// Seconds during which new touch events are ignored; set from the talk message and counted
    /// down in UpdateHelperLive2D.
    /// </summary>
    float mHelperL2DForcePlayTime;
    /// <summary>
    /// Delay before voiceId plays after voiceId2; a negative value means nothing is pending.
    /// </summary>
    float mHelperVoice2Timer;

    /// <summary>
    /// Kept so UpdateHelperLive2D can play its voiceId when the delay runs out.
    /// </summary>
    TTalkMessage mCurrentHelperTalkMessage;

    /// <summary>
    /// When false, OnHelperTouchEvent does nothing, so the model reload after a set request plays
    /// no talk motion.
    /// </summary>
    bool mIsGreet = false;

    protected override void OnLoadComplete()
    {
        // Scene objects are found by child name and wired to click handlers, so these names must
        // match the prefab.
        this.mHelperLeftBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Button_Left");
        UIEventListener.Get(this.mHelperLeftBtn).onClick = new UIEventListener.VoidDelegate(this.B_HelperLeft);
        this.mLive2DCamera = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "CAM_Live2D").GetComponent<Camera>();
        this.mLive2DRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Live2DRoot").transform;
        // The render component is added at runtime to the Live2D camera and passed to every model
        // Load.
        this.mLive2DRender = this.mLive2DCamera.gameObject.AddComponent<L2DRender>();
        this.mBackgroundTexture = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "texBG").GetComponent<UITexture>();
        this.mCurrentLive2DModelName = string.Empty;
        this.mHelperIconScrollView = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(base.gameObject, "mask"), "content").GetComponent<UIScrollView>();
        this.mCurrentHelperDisplayIndex = 0;
        this.mIsGreet = true;
        // The background comes from the hometown picked by stage progress; a mainMenuBg of 0
        // leaves the texture unchanged.
        ushort currentStageMap = GFunction.GetHometownIdByStageClear();
        THometownData stageMapData = GFunction.GetHometownDataById(currentStageMap);
        if (stageMapData.mainMenuBg != 0)
        {
            string bgPicFileName = GFunction.GetBgPicFileName(stageMapData.mainMenuBg);
            CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mBackgroundTexture, bgPicFileName), false);
        }
        this.mHelperIconObjectList = new List<HelperIconUnit>();
        // The scene icon becomes template entry 0, and UpdateHelperIconList clones it; its click
        // handler is wired at the end of this method.
        GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(this.mHelperIconScrollView.gameObject, "iconSet_base");
        HelperIconUnit iconBaseUnit = default(HelperIconUnit);
        iconBaseUnit.iconObj = gameObject;
        this.mHelperIconObjectList.Add(iconBaseUnit);
        this.mHelperRightBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Button_Right");
        UIEventListener.Get(this.mHelperRightBtn).onClick = new UIEventListener.VoidDelegate(this.B_HelperRight);
        this.mSetHelperBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "setHelper").GetComponent<BoxCollider>();
        UIEventListener.Get(this.mSetHelperBtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.B_SetHelper);
        UIEventListener.Get(gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickHelperIcon);
    }

    protected override void OnShow(bool isShow)
    {
        // Every time the screen is shown, greeting is re-enabled and the data, icons and model are
        // fully refreshed.
        if (isShow)
        {
            this.mIsGreet = true;
            RefreshHelper();
        }
    }

    void Update()
    {
        UpdateHelperLive2D();
    }

    /// <summary>
    /// Static so it can be called while the screen is closed; the result handler then either
    /// refreshes the screen or opens it.
    /// </summary>
    public static void AskHelperPreserved()
    {
        PacketData packetData = new PacketData();
        packetData.SendMsg(14, 32);
        GData.mSODSocket.StartWaitServer(14, 32, packetData, null);

        // The wait is on the global server-wait state, not on this request alone.
        CoroutineManager.StartCoroutineEx(WaitForServerResponse(OnAskHelperPreservedResult));
    }

    public static void OnAskHelperPreservedResult()
    {
        if (UISingleton<UI_SetHelper>.ExistAndVisible)
        {
            MonoSingleton<UI_SetHelper>.Inst.mIsGreet = true;
            MonoSingleton<UI_SetHelper>.Inst.RefreshHelper();
        }
        else
        {
            // When the screen is not visible, it is opened as a page of the bottom bar; Show(true)
            // leads to OnShow, which does the refresh.
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(
                EPage.LeftSetting,
                () => { MonoSingleton<UI_SetHelper>.Inst.Show(true); },
                () => { UISingleton<UI_SetHelper>.CloseAndDestroy(); },
                string.Empty,
                true,
                1
                );
        }
    }

    public void SendSetHelper(byte saveIdx)
    {
        PacketData packetData = new PacketData();
        // The chosen helper's save index is the only payload.
        packetData.Push(saveIdx);
        packetData.SendMsg(14, 33);
        GData.mSODSocket.StartWaitServer(14, 33, packetData, null);

        CoroutineManager.StartCoroutineEx(WaitForServerResponse(OnSetHelperResult));
    }

    public void OnSetHelperResult()
    {
        // Greeting is turned off so the refresh after a set request loads the model without a talk
        // motion.
        this.mIsGreet = false;
        this.RefreshHelper();
    }

    public void OnSetHelperSuccess()
    {
        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60124);
    }

    public void OnSetHelperFail()
    {
        AskHelperPreserved();
    }

    /// <summary>
    /// Yields every frame until GFunction.IsWaitServer returns false, then calls the callback; a
    /// null callback just ends the routine.
    /// </summary>
    static IEnumerator WaitForServerResponse(System.Action onResponse)
    {
        while (GFunction.IsWaitServer())
            yield return true;

        if (onResponse != null)
            onResponse();
    }

    /// <summary>
    /// Wraps one step out of range so left and right cycle: with 3 helpers, -1 becomes 2 and 3
    /// becomes 0. An empty list returns at once and keeps the old index.
    /// </summary>
    public void SetCurrentDisplayHelperIndex(int idx, bool isGreet = true)
    {
        if (this.mHelperDisplayData.Count == 0)
        {
            return;
        }

        if (idx < 0)
        {
            idx = this.mHelperDisplayData.Count - 1;
        }
        else
        {
            if (idx >= this.mHelperDisplayData.Count)
            {
                idx = 0;
            }
        }

        this.mCurrentHelperDisplayIndex = idx;
        HelperDisplayUnit mCurrentDisplayingHelperData = this.mHelperDisplayData[this.mCurrentHelperDisplayIndex];

        // Talk data is looked up by the sell data's groupId, and its charId picks the model to
        // load.
        this.mHelperTalkData = GFunction.GetHometownTalkDataById(mCurrentDisplayingHelperData.sellDataCache.groupId);

        this.LoadHelperL2D(this.mHelperTalkData, this.mHelperTalkData.charId);

        // All icon objects are visited, inactive ones too, and only the one at idx shows its
        // selection marker.
        for (int j = 0; j < this.mHelperIconObjectList.Count; ++j)
        {
            HelperIconUnit curIconUnit = this.mHelperIconObjectList[j];
            curIconUnit.SetSelectState(idx == j);
        }

        // The set button is hidden when the shown helper is already the current one.
        GameObjectUtil.SetGobjActive(this.mSetHelperBtn.gameObject, !mCurrentDisplayingHelperData.isSet);
    }

    /// <summary>
    /// A linear search maps the clicked object to its index; an object not in the list is ignored.
    /// </summary>
    public void OnClickHelperIcon(GameObject obj)
    {
        int i;
        for (i = 0; i < this.mHelperIconObjectList.Count; ++i)
        {
            HelperIconUnit curIconUnit = this.mHelperIconObjectList[i];
            if (curIconUnit.iconObj == obj)
            {
                break;
            }
        }

        if (i >= this.mHelperIconObjectList.Count)
        {
            return;
        }

        mIsGreet = true;

        SetCurrentDisplayHelperIndex(i, true);
    }

    /// <summary>
    /// Data must be rebuilt before the icons are sized to it; the stored index is then reapplied
    /// and becomes 0 if the list shrank below it.
    /// </summary>
    public void RefreshHelper()
    {
        this.RefreshHelperData();
        this.UpdateHelperIconList();
        this.SetCurrentDisplayHelperIndex(this.mCurrentHelperDisplayIndex, true);
    }

    /// <summary>
    /// An entry is skipped when its sellId is 0 or when bit (saveIdx - 1) of the preserved flag is
    /// not 1; saveIdx 3, for example, checks bit 2.
    /// </summary>
    void RefreshHelperData()
    {
        this.mHelperDisplayData = new List<HelperDisplayUnit>();

        for (int i = 0; i < GData.mL2DHelperFullList.Count; ++i)
        {
            byte helperSaveIdx = GData.mL2DHelperFullList[i];

            TL2DSellData sensorTemp = GFunction.GetL2DSellDataBySaveIdx(helperSaveIdx);
            if (sensorTemp.sellId == 0)
            {
                continue;
            }

            HelperDisplayUnit curHelperData = default(HelperDisplayUnit);
            curHelperData.sellDataCache = sensorTemp;

            if (GFunction.GetBit0_n(GData.mL2DHelperPreservedFlag, helperSaveIdx - 1) != 1)
            {
                continue;
            }

            // Marks the entry whose save index equals the global current helper.
            curHelperData.isSet = helperSaveIdx == GData.mCurrentHelperIdx;

            this.mHelperDisplayData.Add(curHelperData);
        }
    }

    void UpdateHelperIconList()
    {
        int i;
        for (i = 0; i < this.mHelperDisplayData.Count; ++i)
        {
            HelperDisplayUnit mDisplayHelperUnit = this.mHelperDisplayData[i];

            HelperIconUnit curIconUnit;

            // Existing icons are reused; a clone is made only when the list has fewer icons than
            // helpers.
            if (i < this.mHelperIconObjectList.Count)
            {
                curIconUnit = this.mHelperIconObjectList[i];
            }
            else
            {
                curIconUnit = default(HelperIconUnit);
                curIconUnit.iconObj = GameObject.Instantiate<GameObject>(this.mHelperIconObjectList[0].iconObj);
                curIconUnit.iconObj.transform.parent = this.mHelperIconObjectList[0].iconObj.transform.parent;
                // Clones sit 150 units right of the template per index, so index 2 lands at the
                // template position plus 300 on x.
                curIconUnit.iconObj.transform.localPosition = this.mHelperIconObjectList[0].iconObj.transform.localPosition + new Vector3(150f * i, 0);
                curIconUnit.iconObj.transform.localRotation = this.mHelperIconObjectList[0].iconObj.transform.localRotation;
                curIconUnit.iconObj.transform.localScale = this.mHelperIconObjectList[0].iconObj.transform.localScale;

                // Each clone gets the same click handler, which finds its index by searching the
                // list.
                UIEventListener.Get(curIconUnit.iconObj).onClick = new UIEventListener.VoidDelegate(this.OnClickHelperIcon);

                this.mHelperIconObjectList.Add(curIconUnit);
            }

            GameObjectUtil.SetGobjActive(curIconUnit.iconObj, true);

            if (mDisplayHelperUnit.isSet)
            {
                // The current helper's icon shows the mask with the common string 60127.
                curIconUnit.SetMaskState(true, GFunction.GetCommStr(60127));
            }
            else
            {
                curIconUnit.SetMaskState(false, string.Empty);
            }

            THometownTalkData helperTalkData = GFunction.GetHometownTalkDataById(mDisplayHelperUnit.sellDataCache.groupId);
            GFunction.SetCharHead(curIconUnit.iconObj, helperTalkData.charId, false, true);
        }

        // After the first loop i equals the helper count, so icons past the data are hidden; with
        // no helpers even the template is hidden.
        for (int j = 0; j < this.mHelperIconObjectList.Count; ++j)
        {
            if (j >= i)
            {
                HelperIconUnit icon = mHelperIconObjectList[j];
                GameObjectUtil.SetGobjActive(icon.iconObj, false);
            }
        }
    }

    /// <summary>
    /// A request made during a load is only flagged, and the running routine reloads when it ends.
    /// </summary>
    void LoadHelperL2D(THometownTalkData talkData, ushort iCharId)
    {
        if (this.mIsLoadingHelper)
        {
            this.mIsHelperL2DneedReload = true;
            return;
        }

        CoroutineManager.StartCoroutineEx(LoadHelperL2DRoutine(talkData, iCharId));
    }

    /// <summary>
    /// Nothing is reloaded when the model name is unchanged; otherwise the old model's voice stops
    /// and it is unloaded, and a groupId of 0 just leaves no model loaded.
    /// </summary>
    IEnumerator LoadHelperL2DRoutine(THometownTalkData talkData, ushort iCharId)
    {
        this.mIsLoadingHelper = true;

        bool isSameModel = false;
        if (talkData.groupId != 0)
        {
            string picName = GFunction.GetT2DCharPicName(talkData.charId);
            isSameModel = this.mCurrentLive2DModelName == picName;
        }

        if (!isSameModel)
        {
            if (this.mHelperL2DModel)
            {
                this.StopCurrentHelperLive2DVoice();
                CoroutineManager.StartCoroutineEx(this.mHelperL2DModel.SafeUnLoadAndDestroy());
                this.mHelperL2DModel = null;
                this.mCurrentLive2DModelName = string.Empty;
            }

            if (talkData.groupId != 0)
            {
                THometownTalkData tmpHelperTalkData = talkData.Clone();

                // Load Helper Live2d
                ResObj parentObj = new ResObj();
                string helperPicName = GFunction.GetT2DCharPicName(tmpHelperTalkData.charId);
                RMS rms = MonoSingleton<RMS>.Inst;
                // A new model is created only when the character has Live2D and the loaded asset
                // is not null; the loaded ResObj is released after instantiation in that branch.
                yield return rms.LoadEx(helperPicName, parentObj);

                if (GFunction.ChkCharacterLive2D(tmpHelperTalkData.charId))
                {
                    if (parentObj.loadedObj != null)
                    {
                        GameObject helperPrefabObject = GameObject.Instantiate(parentObj.loadedObj) as GameObject;

                        // Load Live2d Object
                        this.mHelperL2DModel = helperPrefabObject.GetComponent<L2DModel>();
                        yield return this.mHelperL2DModel.Load(mLive2DRender, true);

                        // Assigning a parent keeps world scale, so the prefab's local scale is
                        // saved first and restored after reparenting under the Live2D root.
                        Vector3 modelScale = this.mHelperL2DModel.transform.localScale;
                        this.mHelperL2DModel.transform.parent = this.mLive2DRoot;
                        this.mHelperL2DModel.transform.localScale = modelScale;
                        this.mHelperL2DModel.transform.localPosition = new Vector3(-0.3f, 0.3f, 0f);
                        this.mHelperL2DModel.transform.localRotation = Quaternion.identity;

                        GameObjectUtil.SetGobjActive(mHelperL2DModel.gameObject, true);

                        this.mCurrentLive2DModelName = helperPicName;
                    }

                    parentObj.DelObj();
                }
            }
        }

        // The flag is cleared before the reload check so the follow-up LoadHelperL2D call starts
        // instead of being deferred again.
        this.mIsLoadingHelper = false;

        if (this.mIsHelperL2DneedReload)
        {
            this.mIsHelperL2DneedReload = false;

            // The reload reads the current index's data and ignores this routine's arguments.
            THometownTalkData curTalkData = GFunction.GetHometownTalkDataById(this.mHelperDisplayData[this.mCurrentHelperDisplayIndex].sellDataCache.groupId);
            this.LoadHelperL2D(curTalkData, curTalkData.charId);
        }
        else
        {
            // Sensor 256 maps to WORD_CHECK[0] in GetHelperTalkMessage and also runs when the
            // model is unchanged.
            OnHelperTouchEvent(256);
        }
    }

    void B_SetHelper(GameObject obj)
    {
        HelperDisplayUnit curDispHelperData = this.mHelperDisplayData[this.mCurrentHelperDisplayIndex];
        // Sends the displayed helper's save index; the result arrives through OnSetHelperResult.
        SendSetHelper(curDispHelperData.sellDataCache.saveIdx);
    }

    void B_HelperLeft(GameObject obj)
    {
        this.mIsGreet = true;
        // One step left; SetCurrentDisplayHelperIndex wraps -1 to the last helper.
        SetCurrentDisplayHelperIndex(this.mCurrentHelperDisplayIndex - 1, true);
    }

    void B_HelperRight(GameObject obj)
    {
        this.mIsGreet = true;
        // One step right; an index past the end wraps to 0.
        SetCurrentDisplayHelperIndex(this.mCurrentHelperDisplayIndex + 1, true);
    }

    void PlayCurrentHelperLive2DVoice(int SoundID)
    {
        if (this.mHelperL2DModel)
        {
            // The running voice is stopped before the next one plays so that two voices never
            // overlap.
            this.mHelperL2DModel.StopVoice();
            this.mHelperL2DModel.PlayVoice(SoundID);
        }
    }

    void StopCurrentHelperLive2DVoice()
    {
        if (this.mHelperL2DModel)
        {
            this.mHelperL2DModel.StopVoice();
            // Also cancels any pending second voice.
            mHelperVoice2Timer = -1f;
        }
    }

    /// <summary>
    /// Returns a default, all-zero message when the talk data lacks a char, a group or messages, or
    /// when sensorIdx is 272 or more. Values 256 to 271 use WORD_CHECK[sensorIdx - 256] with
    /// FindBySensor2, so 260 uses WORD_CHECK[4]. Values 0 to 255 find sensorIdx in sensorAreaIdAy
    /// and use DWORD_CHECK at that position with FindBySensor. Negative values match nothing.
    /// </summary>
    TTalkMessage GetHelperTalkMessage(int sensorIdx)
    {
        TTalkMessage talkMessageTemp = default(TTalkMessage);

        if (mHelperTalkData.charId <= 0)
            return talkMessageTemp;

        if (mHelperTalkData.groupId <= 0)
            return talkMessageTemp;

        if (mHelperTalkData.messageList == null)
            return talkMessageTemp;

        if (sensorIdx >= 272)
            return talkMessageTemp;

        int findedTalkIndex = -1;
        List<TTalkMessage> findedMessage = new List<TTalkMessage>();
        if (sensorIdx >= 256)
        {
            ushort maxCount = GConst.WORD_CHECK[sensorIdx - 256];

            for (int messageItr = 0; messageItr < mHelperTalkData.messageList.Count; ++messageItr)
            {
                TTalkMessage curMessage = mHelperTalkData.messageList[messageItr];

                if (THometownTalkData.FindBySensor2(curMessage, maxCount))
                {
                    findedMessage.Add(mHelperTalkData.messageList[messageItr]);
                }
            }
        }
        else if (sensorIdx >= 0)
        {
            for (int areaItr = 0; areaItr < mHelperTalkData.sensorAreaIdAy.Length; ++areaItr)
            {
                if (mHelperTalkData.sensorAreaIdAy[areaItr] == sensorIdx)
                {
                    findedTalkIndex = areaItr;
                    break;
                }
            }

            // An area position past the end of DWORD_CHECK yields no messages.
            if (findedTalkIndex >= 0 && findedTalkIndex < GConst.DWORD_CHECK.Length)
            {
                uint sensorCheck = GConst.DWORD_CHECK[findedTalkIndex];

                for (int messageItr = 0; messageItr < mHelperTalkData.messageList.Count; ++messageItr)
                {
                    TTalkMessage curMessage = mHelperTalkData.messageList[messageItr];

                    if (THometownTalkData.FindBySensor(curMessage, sensorCheck))
                    {
                        findedMessage.Add(mHelperTalkData.messageList[messageItr]);
                    }
                }
            }
        }

        if (findedMessage.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1
            // can be picked.
            findedTalkIndex = UnityEngine.Random.Range(0, findedMessage.Count);
            return findedMessage[findedTalkIndex];
        }

        return talkMessageTemp;
    }

    void OnHelperTouchEvent(int iSensorIdx)
    {
        // Touches are ignored while greeting is off or while the force-play time is still running.
        if (!mIsGreet)
        {
            return;
        }

        if (mHelperL2DForcePlayTime > 0f)
        {
            return;
        }

        mCurrentHelperTalkMessage = GetHelperTalkMessage(iSensorIdx);

        // The default message has both sensor fields at zero, so a search with no match stops
        // here.
        if (mCurrentHelperTalkMessage.sensorArea == 0u && mCurrentHelperTalkMessage.sensorGreet == 0)
        {
            return;
        }

        TL2DActionSet l2dActSet = GFunction.GetL2DActionSetById(mCurrentHelperTalkMessage.actionSetId);
        // Motion and expression values need a model, but the force time and voices below are still
        // set without one; PlayCurrentHelperLive2DVoice then does nothing.
        if ((bool)mHelperL2DModel)
        {
            this.mHelperL2DModel.PlayMotionQueue(l2dActSet);
            this.mHelperL2DModel.BlushVal = l2dActSet.blush;
            this.mHelperL2DModel.EyeLightVal = l2dActSet.eyeReflect;
            this.mHelperL2DModel.YandereVal = l2dActSet.yandere;
        }

        mHelperL2DForcePlayTime = mCurrentHelperTalkMessage.forcePlayTime;

        // With voiceId2 present, it plays first and voiceId follows after one second through
        // UpdateHelperLive2D.
        if (mCurrentHelperTalkMessage.voiceId2 != 0u)
        {
            mHelperVoice2Timer = 1f;
            PlayCurrentHelperLive2DVoice(System.Convert.ToInt32(mCurrentHelperTalkMessage.voiceId2));
        }
        else if (mCurrentHelperTalkMessage.voiceId != 0u)
        {
            mHelperVoice2Timer = -1f;
            PlayCurrentHelperLive2DVoice(System.Convert.ToInt32(mCurrentHelperTalkMessage.voiceId));
        }
    }

    void UpdateHelperLive2D()
    {
        // Both timers advance only while a model exists.
        if (!this.mHelperL2DModel)
        {
            return;
        }

        if (mHelperL2DForcePlayTime > 0f)
        {
            mHelperL2DForcePlayTime -= Time.deltaTime;
        }

        if (mHelperVoice2Timer >= 0f)
        {
            mHelperVoice2Timer -= Time.deltaTime;

            // The timer drops below zero once, plays voiceId once, and then stays negative so the
            // voice does not repeat.
            if (mHelperVoice2Timer < 0f)
            {
                PlayCurrentHelperLive2DVoice(System.Convert.ToInt32(mCurrentHelperTalkMessage.voiceId));
            }
        }
    }

    /// <summary>
    /// A value type whose copies share one iconObj, so calling its methods on a copy still changes
    /// the same GameObject.
    /// </summary>
    struct HelperIconUnit
    {
        public GameObject iconObj;

        public void SetSelectState(bool isSelect)
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(iconObj, "select"), isSelect);
        }

        public void SetMaskState(bool isMasked, string str = "")
        {
            // Label text changes only when masked; unmasking hides the sprite and label but keeps
            // the old text.
            if (isMasked)
            {
                GameObjectUtil.FindChildGameObjectByName(iconObj, "maskLabel").GetComponent<UILabel>().text = str;
            }

            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(iconObj, "maskSprite"), isMasked);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(iconObj, "maskLabel"), isMasked);
        }
    }

    struct HelperDisplayUnit
    {
        public TL2DSellData sellDataCache;
        /// <summary>
        /// True for the helper whose save index matches GData.mCurrentHelperIdx.
        /// </summary>
        public bool isSet;
    }
}
