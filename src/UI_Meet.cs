/*
 * Presents newly obtained characters one at a time. Each one slides in from the right and shows
 * its Live2D model or still picture, its name, a rarity star effect and a "new" mark; a tap slides
 * it out as the next one comes in. Static setters fill a shared queue (index to character id) and
 * a list of new NPC ids before Meet runs. Meet picks which NPCs get a first-meeting presentation,
 * rewrites the save file of played NPCs, and then either shows the screen or fires the close
 * callback and destroys the instance. OnShow starts the chain CharInQuart → SetNextChar →
 * LoadChar, the slide's end runs SetCharStar to unlock taps, and B_DisplayNext or B_Skip move on
 * or start a meeting story that returns through OnAvgEnd.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// UI_Meet 的摘要描述
/// </summary>
public class UI_Meet : UISingleton<UI_Meet>
{
    /// <summary>
    /// 初始星級特效編號
    /// </summary>
    private const int INIT_STAR_EFT_ID = 1010;
    /// <summary>
    /// 星級特效總數
    /// </summary>
    private const int STAR_EFT_COUNT = 6;
    /// <summary>
    /// 特效編號"new"
    /// </summary>
    private const int NEW_EFT_ID = 1022;
    /// <summary>
    /// Save file of the characters whose meeting was already played
    /// </summary>
    private const string PATH_MEET_SAVE = "MeetPlayedList.sav";

    #region Value

    /// <summary>
    /// Set by B_Skip and reset only by the next Meet; while on, SetNextChar jumps straight to
    /// characters that still have a pending meeting.
    /// </summary>
    bool mIsSkip = false;
    /// <summary>
    /// Set as soon as closing starts, so CharInQuart starts no further slide-in; OnShow clears it.
    /// </summary>
    bool mIsClose = false;
    /// <summary>
    /// True while a slide or the star effect sequence runs; B_DisplayNext ignores taps meanwhile,
    /// and SetCharStar clears it at its end.
    /// </summary>
    bool mIsTweening = false;
    /// <summary>
    /// Set when B_Skip starts a meeting story, so later B_Skip calls return before closing;
    /// OnAvgEnd clears it.
    /// </summary>
    bool mIsGoingToPlay = false;
    /// <summary>
    /// Character id LoadChar last loaded; 0 after UnLoad, so the next id always counts as a change.
    /// </summary>
    ushort mNowCharID = 0;
    /// <summary>
    /// Star effect id now shown, INIT_STAR_EFT_ID plus the character's rarity.
    /// </summary>
    int mDisplayEftID = 0;
    /// <summary>
    /// Key in mGetCharDic of the character on screen; -1 before the first slide-in.
    /// </summary>
    int mCurDisplayIdx = 0;
    /// <summary>
    /// Music captured in Meet and played again after a story and on close.
    /// </summary>
    int mBGMID = 0;
    /// <summary>
    /// Handle of the last voice started, stopped before the next one plays.
    /// </summary>
    SoundBox mSoundBox = null;
    /// <summary>
    /// Current slide tween, killed by B_Skip to cut a slide short.
    /// </summary>
    Tweener mMoveTween = null;
    /// <summary>
    /// Moved by the slide tweens; Live2D models are parented under it.
    /// </summary>
    Transform mL2DRoot = null;

    /// <summary>
    /// Key of the character to show next, one past the current one; e.g. -1 gives 0.
    /// </summary>
    private int Display_Idx
    {
        get
        {
            return mCurDisplayIdx + 1;
        }
    }

    /// <summary>
    /// 顯示類型
    /// </summary>
    private static EMeetType mMeetType;
    /// <summary>
    /// 關閉時的回呼函式
    /// </summary>
    private static Action OnClose;

    #endregion
    #region Component

    /// <summary>
    /// Added to the Live2D camera in OnLoadComplete and passed to each model's Load.
    /// </summary>
    L2DRender mL2DRender = null;
    /// <summary>
    /// Model now shown; null when the current character is a still picture that never had a model.
    /// </summary>
    L2DModel mL2DModel = null;
    /// <summary>
    /// Shows characters that have no Live2D model.
    /// </summary>
    UITexture mCharTexture = null;
    UILabel mGachaNameLabel = null;
    Camera mL2DCamera = null;
    /// <summary>
    /// Active only in gacha presentations.
    /// </summary>
    GameObject mSkipBtn = null;
    /// <summary>
    /// Tap target for B_DisplayNext; active only between the end of a star sequence and the next
    /// slide.
    /// </summary>
    GameObject mTouchBtn = null;
    /// <summary>
    /// Parent of every particle instance PlayEffect creates.
    /// </summary>
    GameObject mEffectRoot = null;

    #endregion

    #region List

    /// <summary>
    /// 已播放角色編號清單
    /// </summary>
    List<ushort> mPlayedList = null;
    /// <summary>
    /// 目前已開啟的物件清單
    /// </summary>
    List<GameObject> mOpenChildList = null;
    /// <summary>
    /// 已生成的粒子物件清單
    /// </summary>
    Dictionary<int, GameObject> mParitcleObjDic = null;
    /// <summary>
    /// Live2D角色字典
    /// </summary>
    Dictionary<ushort, L2DModel> mL2DModelDic = null;
    /// <summary>
    /// 取得的角色字典
    /// </summary>
    private static Dictionary<int, ushort> mGetCharDic = new Dictionary<int, ushort>();
    /// <summary>
    /// 新角色清單
    /// </summary>
    private static List<ushort> mNewMeetList = new List<ushort>();
    /// <summary>
    /// 要演出的角色清單
    /// </summary>
    private static List<ushort> mFilterMeetList = new List<ushort>();

    #endregion

    #region Function
    #region Setting

    /// <summary>
    /// 設定角色
    /// </summary>
    /// <param name="charID">角色編號</param>
    public static void SetChar(ushort charID)
    {
        // The new key is the current count, so entries added only here get keys 0, 1, 2… in call
        // order; an already used key skips the add.
        int index = mGetCharDic.Count;
        if (!mGetCharDic.ContainsKey(index))
        {
            ushort charNpcID = GFunction.GetCharNpcID(charID);
            // The picture is preloaded here only when the NPC was not queued through SetNewChar,
            // which starts its own preload.
            if (!mNewMeetList.Contains(charNpcID))
            {
                // The preload runs as its own coroutine; this method returns without waiting.
                CoroutineManager.StartCoroutineEx(PreLoadChar(GFunction.GetCharPicName(charID)));
            }

            mGetCharDic.Add(index, charID);
        }
    }

    /// <summary>
    /// 設定新角色
    /// </summary>
    /// <param name="npcID">NPC編號</param>
    public static void SetNewChar(ushort npcID)
    {
        // Duplicate NPC ids are ignored, and an NPC is queued only when its card collection entry
        // names a character (charId above 0).
        if (!mNewMeetList.Contains(npcID))
        {
            TCardCollectInfo collectInfo = GFunction.GetCardCollectInfo(npcID);

            if (collectInfo.charId > 0)
            {
                mNewMeetList.Add(npcID);
                CoroutineManager.StartCoroutineEx(PreLoadChar(GFunction.GetCharPicName(collectInfo.charId)));
            }
        }
    }

    /// <summary>
    /// 清除新角色清單
    /// </summary>
    public static void ClearNewCharList()
    {
        // Only the new-NPC list is cleared; the queue and filter list are rebuilt by Meet or
        // cleared by UnLoad.
        mNewMeetList.Clear();
    }

    #endregion
    #region SavePlayedList

    /// <summary>
    /// 讀取已播放角色編號清單
    /// </summary>
    private void LoadPlayedList()
    {
        // Starts empty so the file content replaces what an earlier Meet left.
        mPlayedList.Clear();

        PacketData packetData = new PacketData();
        packetData.ReadFromFile(RMSGlobal.GetDLFileSavePath(PATH_MEET_SAVE), true);

        // File layout, mirrored by SavePlayedList: a uint count, then that many ushort NPC ids;
        // duplicates in the file are dropped on read.
        uint loadMaxCount = packetData.Get<uint>();
        for (int i = 0; i < loadMaxCount; i++)
        {
            ushort savedNpcid = packetData.Get<ushort>();
            if (!mPlayedList.Contains(savedNpcid))
            {
                mPlayedList.Add(savedNpcid);
            }
        }
    }

    /// <summary>
    /// 儲存已播放角色編號清單
    /// </summary>
    private void SavePlayedList()
    {
        PacketData packetData = new PacketData();

        // The count goes first so LoadPlayedList knows how many ids follow.
        packetData.Push((uint)mPlayedList.Count);

        for (int i = 0; i < mPlayedList.Count; i++)
        {
            packetData.Push(mPlayedList[i]);
        }

        packetData.SaveToFile(RMSGlobal.GetDLFileSavePath(PATH_MEET_SAVE), true);
    }

    #endregion
    #region 動態內容

    /// <summary>
    /// 集卡顯示載入
    /// </summary>
    public void Meet(EMeetType meetType, Action callbackFunc, List<TCommItemData> itemList)
    {
        mIsSkip = false;
        OnClose = callbackFunc;
        mMeetType = meetType;

        // Must come before the filtering below, which leaves out NPCs whose meeting already
        // played.
        LoadPlayedList();

        // Kept so OnAvgEnd and CloseUI can bring back the music that played before this screen.
        mBGMID = MonoSingleton<AudioSys>.Inst.CurrentBGMID;

        // Outside gacha the queue is rebuilt from the reward items. With no new NPCs or no items
        // it keeps whatever SetChar put in it.
        if (mMeetType != EMeetType.Gacha)
        {
            if (mNewMeetList.Count > 0)
            {
                if (itemList.Count > 0)
                {
                    // Collects distinct character ids from Character-kind items; the id is the
                    // item's first parameter.
                    BetterList<ushort> charBattleList = new BetterList<ushort>();
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        TCommItemData itemData = itemList[i];
                        if (itemData.itemKind == (byte)ECommItmKind.Character)
                        {
                            if (!charBattleList.Contains((ushort)itemList[i].itemPraAy[0]))
                            {
                                charBattleList.Add((ushort)itemList[i].itemPraAy[0]);
                            }
                        }
                    }

                    mFilterMeetList.Clear();
                    BetterList<ushort> animeIDList = new BetterList<ushort>();
                    for (int i = 0; i < charBattleList.Count; i++)
                    {
                        ushort npcID = (ushort)GFunction.GetBattleCharData(charBattleList[i]).npcID;
                        // Each matching NPC leaves the new list on every match, but only its first
                        // character id goes into animeIDList.
                        if (mNewMeetList.Contains(npcID) && !mPlayedList.Contains(npcID))
                        {
                            if (!mFilterMeetList.Contains(npcID))
                            {
                                mFilterMeetList.Add(npcID);
                                animeIDList.Add(charBattleList[i]);
                            }

                            mNewMeetList.Remove(npcID);
                        }
                    }

                    // Rebuilds the queue with keys 0..n-1, e.g. two matching items give keys 0 and
                    // 1, and earlier SetChar entries are dropped.
                    mGetCharDic.Clear();
                    for (int i = 0; i < animeIDList.Count; i++)
                    {
                        if (!mGetCharDic.ContainsKey(i))
                        {
                            mGetCharDic.Add(i, animeIDList[i]);
                        }
                    }
                }
            }
        }
        else if (mMeetType == EMeetType.Gacha)
        {
            // Every NPC queued through SetNewChar becomes pending, and the new list is emptied.
            mFilterMeetList.Clear();
            mFilterMeetList = new List<ushort>(mNewMeetList);
            mNewMeetList.Clear();

            foreach (KeyValuePair<int, ushort> keyValuePair in mGetCharDic)
            {
                ushort npcID = GFunction.GetCharNpcID(keyValuePair.Value);

                // A queued character gets a meeting when its NPC has a card collection entry, is
                // not in the player's collection data and was not played; it is then marked played
                // so a later Meet skips it.
                if (GData.mCardCollectInfoDic.ContainsKey(npcID) && !GData.mPlayerCollectData.ContainsKey(npcID) && !mPlayedList.Contains(npcID))
                {
                    if (!mFilterMeetList.Contains(npcID))
                    {
                        mFilterMeetList.Add(npcID);
                    }

                    mPlayedList.Add(npcID);
                }
            }
        }

        // Saved in both paths, though only the gacha path adds ids.
        SavePlayedList();
        // With an empty queue nothing is shown: the callback runs at once and the instance is
        // destroyed.
        if (mGetCharDic.Count > 0)
        {
            // The effect preload runs alongside Show; PlayEffect loads any effect not cached yet
            // on demand.
            CoroutineManager.StartCoroutineEx(PreLoadEffect());
            Show();
        }
        else
        {
            if (OnClose != null)
            {
                OnClose();
            }

            MonoSingleton<UI_Meet>.DestroyInst();
        }
    }
    #endregion
    #region Loading

    /// <summary>
    /// 讀取角色圖
    /// </summary>
    /// <param name="charTex">角色圖元件</param>
    /// <param name="charID">角色編號</param>
    /// <returns>等待協程</returns>
    private IEnumerator LoadChar(UITexture charTex, ushort charID)
    {
        // Only a change of character loads or swaps a model; the same id again just re-applies
        // visibility.
        if (mNowCharID != charID)
        {
            mNowCharID = charID;

            // Hides the previous model before another model or the picture takes its place.
            if (mL2DModel != null)
            {
                mL2DModel.Visible = false;
            }

            // Models built earlier on this screen are cached per character id and reused.
            if (mL2DModelDic.ContainsKey(charID))
            {
                mL2DModel = mL2DModelDic[charID];
                mL2DModel.Visible = true;
                GameObjectUtil.SetGobjActive(charTex.gameObject, false);
            }
            else
            {
                string charPicName = GFunction.GetCharPicName(charID);
                // Waits for the resource so GetResObj below returns it.
                yield return PreLoadChar(charPicName);

                if (GFunction.ChkCharacterLive2D(charID))
                {
                    GameObjectUtil.SetGobjActive(charTex.gameObject, false);

                    // Instantiates the preloaded Live2D prefab and waits for its model to load
                    // with the shared renderer.
                    GameObject charLive2D = GameObject.Instantiate(RMSPreLoadMgr.GetResObj(charPicName)) as GameObject;
                    mL2DModel = charLive2D.GetComponent<L2DModel>();
                    if (mL2DModel != null)
                    {
                        yield return mL2DModel.Load(mL2DRender, true);
                    }

                    // Assigning a parent keeps world values, so the local scale is read before and
                    // set again after to keep the prefab's scale under mL2DRoot; position and
                    // rotation go to the root's origin.
                    Vector3 charScale = charLive2D.transform.localScale;
                    charLive2D.transform.parent = mL2DRoot;
                    charLive2D.transform.localScale = charScale;
                    charLive2D.transform.localPosition = Vector3.zero;
                    charLive2D.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

                    mL2DModel.Visible = true;
                    mL2DModelDic.Add(charID, mL2DModel);
                }
                else
                {
                    if (mL2DModel != null)
                    {
                        mL2DModel.Visible = false;
                    }

                    GameObjectUtil.SetGobjActive(charTex.gameObject, true);
                    // Still characters use the preloaded texture on the UITexture instead of a
                    // model.
                    charTex.mainTexture = RMSPreLoadMgr.GetResObj(charPicName) as Texture;
                }
            }
        }
        else
        {
            if (GFunction.ChkCharacterLive2D(charID))
            {
                if (mL2DModel != null)
                {
                    mL2DModel.Visible = true;
                }

                if (charTex != null)
                {
                    GameObjectUtil.SetGobjActive(charTex.gameObject, false);
                }
            }
            else
            {
                if (mL2DModel != null)
                {
                    mL2DModel.Visible = false;
                }

                if (charTex != null)
                {
                    GameObjectUtil.SetGobjActive(charTex.gameObject, true);
                }
            }
        }

        // Whenever a model ends up visible, emotion 1 is played on it.
        if (mL2DModel != null && mL2DModel.Visible)
        {
            mL2DModel.PlayEmo(1);
        }
    }

    /// <summary>
    /// 預先讀取角色圖
    /// </summary>
    /// <param name="resName">角色圖素材名稱</param>
    /// <returns>等待協程</returns>
    private static IEnumerator PreLoadChar(string resName)
    {
        // Loads only when RMSPreLoadMgr lacks the resource, so repeated calls for one name do not
        // load it twice.
        if (!RMSPreLoadMgr.ChkResObj(resName))
        {
            yield return RMSPreLoadMgr.PreLoadObj(resName);
        }
    }

    /// <summary>
    /// 預先讀取特效
    /// </summary>
    private static IEnumerator PreLoadEffect()
    {
        string resName = string.Empty;

        {
            resName = GFunction.GetParticleEffName(NEW_EFT_ID);
            if (!RMSPreLoadMgr.ChkResObj(resName))
            {
                yield return RMSPreLoadMgr.PreLoadObj(resName);
            }
        }

        // Star effects use INIT_STAR_EFT_ID + rarity, so the loop covers 1011 to 1016, the ids
        // SetCharStar picks for rarities 1 to 6.
        int effID = INIT_STAR_EFT_ID + 1;
        for (int i = 0; i < STAR_EFT_COUNT; i++)
        {
            resName = GFunction.GetParticleEffName(effID);
            if (!RMSPreLoadMgr.ChkResObj(resName))
            {
                yield return RMSPreLoadMgr.PreLoadObj(resName);
            }

            effID++;
        }
    }
    #endregion
    #region 操作

    /// <summary>
    ///  顯示下一個角色
    /// </summary>
    private void B_DisplayNext()
    {
        // Taps are dropped while a slide or star sequence runs.
        if (mIsTweening)
        {
            return;
        }

        // The first tap on a character with a pending meeting removes it from the filter list, so
        // its new mark won't show again.
        if (mFilterMeetList.Count > 0 && mGetCharDic.ContainsKey(mCurDisplayIdx))
        {
            ushort charNpcID = GFunction.GetCharNpcID(mGetCharDic[mCurDisplayIdx]);

            if (mFilterMeetList.Contains(charNpcID))
            {
                TCardCollectInfo collectInfo = GFunction.GetCardCollectInfo(charNpcID);
                mFilterMeetList.Remove(charNpcID);

                // A meeting story replaces the slide-out; the screen is hidden and stays locked
                // until OnAvgEnd brings in the next character.
                if (collectInfo.meetAVG > 0)
                {
                    CoroutineManager.StartCoroutineEx(MonoSingleton<UI_AvgMode>.Inst.PlayAvg((ushort)collectInfo.meetAVG, EAvgType.Meet, false));
                    ShowUI(false);
                    mIsTweening = true;
                    return;
                }
            }
        }

        // Without a story the character slides out and the tween's end brings in the next one.
        CharOutQuart();
    }

    /// <summary>
    /// 略過
    /// </summary>
    private void B_Skip()
    {
        // Skip mode stays on for the rest of this presentation.
        mIsSkip = true;
        PlayCharSound(false);

        if (mFilterMeetList.Count > 0)
        {
            ushort npcID = GFunction.GetCharNpcID(mGetCharDic[mCurDisplayIdx]);

            if (mFilterMeetList.Contains(npcID))
            {
                // A running slide is cut short: the tween stops, the star sequence starts at once
                // and the root is set to its resting X of 0.
                if (mIsTweening)
                {
                    mMoveTween.Kill();
                    EndTweenIn();
                    TransformUtil.SetLocalPositionX(mL2DRoot, 0);
                }

                mFilterMeetList.Remove(npcID);

                TCardCollectInfo collectInfo = GFunction.GetCardCollectInfo(npcID);
                // As in B_DisplayNext a meeting story takes over, and mIsGoingToPlay keeps later
                // B_Skip calls from closing before OnAvgEnd.
                if (collectInfo.meetAVG > 0)
                {
                    mIsGoingToPlay = true;
                    CoroutineManager.StartCoroutineEx(MonoSingleton<UI_AvgMode>.Inst.PlayAvg((ushort)collectInfo.meetAVG, EAvgType.Meet, false));
                    ShowUI(false);
                    return;
                }

                CharOutQuart();
            }

            // Display_Idx is 0 or less only before the first character was shown.
            if (Display_Idx <= 0)
            {
                return;
            }

            // Finds the next character with a pending meeting and sets the index one before it.
            // Example: a match at key 3 sets 2, SetNextChar shows key 3 and CharInQuart advances
            // the index to 3.
            for (int i = Display_Idx; i < mGetCharDic.Count; i++)
            {
                npcID = GFunction.GetCharNpcID(mGetCharDic[i]);

                if (mFilterMeetList.Contains(npcID))
                {
                    if (mIsTweening)
                    {
                        mMoveTween.Kill();
                    }

                    HideEffect();
                    mCurDisplayIdx = i - 1;
                    ForceInQuart();
                    return;
                }
            }
        }

        // Reached when no pending meeting remains ahead; a story started from here must end first.
        if (mIsGoingToPlay)
        {
            return;
        }

        // Set before closing so CharInQuart, which may have reached here through SetNextChar,
        // starts no slide-in.
        mIsClose = true;
        // A single gacha character ends on its detail panel instead, and this screen closes when
        // the panel does.
        if (mGetCharDic.Count == 1 && mMeetType == EMeetType.Gacha)
        {
            mSkipBtn.SetActive(false);
            OpenCharInfo(mGetCharDic[0]);
            return;
        }

        CloseUI();
    }

    /// <summary>
    /// 開啟角色詳細資訊
    /// </summary>
    /// <param name="charID"></param>
    private void OpenCharInfo(ushort charID)
    {
        // Effects are turned off before the panel opens; the panel's close callback closes this
        // screen.
        HideEffect();

        UI_CharacterInfomationMini.ResetPageState();
        UI_CharacterInfomationMini.SetData(GFunction.GenerateVirtualCharacterData(charID, 1), OnCloseMiniCharInfo);
        MonoSingleton<UI_CharacterInfomationMini>.Inst.Show(true);
    }

    /// <summary>
    /// 關閉角色詳細資訊時的回呼函式
    /// </summary>
    private void OnCloseMiniCharInfo()
    {
        CloseUI();
    }

    /// <summary>
    /// 劇情播放結束
    /// </summary>
    public void OnAvgEnd()
    {
        // The story may have changed the music, so the music saved in Meet is played again.
        MonoSingleton<AudioSys>.Inst.PlayMusic(mBGMID);
        mIsGoingToPlay = false;
        ShowUI(true);
        // Brings the next character straight in, since the story replaced the slide-out.
        ForceInQuart();
    }

    /// <summary>
    /// 關閉UI
    /// </summary>
    private void CloseUI()
    {
        MonoSingleton<AudioSys>.Inst.StopMusicLoad();

        if (OnClose != null)
        {
            // The caller's callback runs before this screen restores the other UI and is
            // destroyed.
            OnClose();
        }

        // Re-shows the screens OnShow hid.
        ShowOtherUI(true);

        if (UISingleton<UI_AvgMode>.ExistAndVisible)
        {
            MonoSingleton<UI_AvgMode>.Inst.Show(false);
        }

        if (UISingleton<UI_AvgModeBg>.ExistAndVisible)
        {
            MonoSingleton<UI_AvgModeBg>.Inst.Show(false);
        }

        if (mMeetType != EMeetType.Gacha && mBGMID != 2)
        {
            MonoSingleton<AudioSys>.Inst.StopMusicLoad();
            MonoSingleton<AudioSys>.Inst.PlayMusic(mBGMID);
        }

        // UnLoad drops this screen's model and texture references before the unused-resource clear
        // runs.
        UnLoad();

        MonoSingleton<RMS>.Inst.DoClearUnusedObj();

        UISingleton<UI_Meet>.CloseAndDestroy();
    }

    /// <summary>
    /// 資源釋放
    /// </summary>
    private void UnLoad()
    {
        if (mL2DModelDic != null)
        {
            // Each cached model is unloaded before the cache is emptied.
            foreach (ushort charID in mL2DModelDic.Keys)
            {
                mL2DModelDic[charID].UnLoad();
            }

            mL2DModelDic.Clear();
        }

        if (mCharTexture != null)
        {
            mCharTexture.mainTexture = null;
        }

        mCharTexture = null;
        mL2DModel = null;
        mNowCharID = 0;

        // Static type, queue and filter list are reset so the next Meet starts empty; mNewMeetList
        // is left as is.
        mMeetType = EMeetType.None;
        mGetCharDic.Clear();
        mFilterMeetList.Clear();
    }
    #endregion
    #region 角色特效
    /// <summary>
    /// 關閉角色附帶特效
    /// </summary>
    private void HideEffect()
    {
        // Neither effect is created here if it was never loaded; PlayEffect only hides cached
        // ones.
        PlayEffect(mDisplayEftID, false);
        PlayEffect(NEW_EFT_ID, false);
    }

    /// <summary>
    /// 關閉其他特效
    /// </summary>
    /// <param name="effID">保留特效編號</param>
    private void CloseOtherEft(int effID)
    {
        // Switches off every cached effect except the new mark and the given star effect, so one
        // star effect stays on.
        foreach (KeyValuePair<int, GameObject> keyValuePair in mParitcleObjDic)
        {
            if (keyValuePair.Key != NEW_EFT_ID)
            {
                if (keyValuePair.Key != effID)
                {
                    if (keyValuePair.Value != null)
                    {
                        keyValuePair.Value.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 播放特效
    /// </summary>
    /// <param name="effID">特效編號</param>
    /// <param name="isPlay">是否播放特效</param>
    private void PlayEffect(int effID, bool isPlay = true)
    {
        if (mParitcleObjDic.ContainsKey(effID))
        {
            GameObjectUtil.SetGobjActive(mParitcleObjDic[effID], isPlay);
        }
        else
        {
            // With no instance there is nothing to hide.
            if (!isPlay)
            {
                return;
            }

            string resName = GFunction.GetParticleEffName(effID);
            EndEvent onLoaded = delegate (UnityEngine.Object obj)
            {
                // Covers a second load of the same id finishing after the first already created
                // the instance.
                if (mParitcleObjDic.ContainsKey(effID))
                {
                    return;
                }

                // Registers the resource so GetResObj below finds it next time.
                RMSPreLoadMgr.AddResObj(resName, obj);

                GameObject particle = GameObject.Instantiate(obj) as GameObject;
                particle.transform.parent = mEffectRoot.transform;
                particle.transform.localPosition = Vector3.zero;
                particle.transform.localScale = Vector3.one;
                particle.transform.localEulerAngles = Vector3.zero;

                mParitcleObjDic.Add(effID, particle);
            };

            // A cached resource creates the instance at once; otherwise RMS loads it and the
            // callback creates it later, after this call returns.
            UnityEngine.Object resObj = RMSPreLoadMgr.GetResObj(resName);
            if (resObj != null)
            {
                onLoaded(resObj);
            }
            else
            {
                MonoSingleton<RMS>.Inst.LoadEx(resName, onLoaded);
            }
        }
    }

    /// <summary>
    /// 設置下一個角色
    /// </summary>
    private void SetNextChar()
    {
        // Clears the previous character's effects before the next one comes in.
        HideEffect();

        // Past the end of the queue or at a missing key the presentation is over, and B_Skip
        // decides whether to close.
        if (Display_Idx >= mGetCharDic.Count || !mGetCharDic.ContainsKey(Display_Idx))
        {
            B_Skip();
            return;
        }

        // In skip mode the index moves to the next character still in the filter list; with none
        // left, B_Skip closes.
        if (mIsSkip)
        {
            bool isFound = false;
            for (int i = Display_Idx; i < mGetCharDic.Count; i++)
            {
                ushort charNpcID = GFunction.GetCharNpcID(mGetCharDic[i]);
                if (mFilterMeetList.Contains(charNpcID))
                {
                    isFound = true;
                    mCurDisplayIdx = i - 1;
                    break;
                }
            }

            if (!isFound)
            {
                B_Skip();
                return;
            }
        }

        // Display_Idx still names the incoming character; CharInQuart advances mCurDisplayIdx only
        // after this returns. LoadChar runs as a coroutine, so the model may appear after the
        // slide has started.
        mGachaNameLabel.text = GFunction.GetCharName(mGetCharDic[Display_Idx], true);
        CoroutineManager.StartCoroutineEx(LoadChar(mCharTexture, mGetCharDic[Display_Idx]));
    }

    /// <summary>
    /// 角色星級特效
    /// </summary>
    /// <returns>等待協程</returns>
    private IEnumerator SetCharStar(ushort cardID)
    {
        TBattleCharData charBatData = GFunction.GetBattleCharData(cardID);
        HideEffect();

        // Rarity r picks effect INIT_STAR_EFT_ID + r, e.g. rarity 3 plays 1013; rarity 0 plays no
        // star effect.
        if ((byte)charBatData.rareVal > 0)
        {
            mDisplayEftID = INIT_STAR_EFT_ID + (byte)charBatData.rareVal;
            PlayEffect(mDisplayEftID);
        }

        // The new mark shows only while the NPC still has a pending meeting.
        PlayEffect(NEW_EFT_ID, mFilterMeetList.Contains((ushort)charBatData.npcID));
        // After 0.3 s other star effects go off and the new mark is checked again, since B_Skip
        // may have removed the NPC meanwhile.
        yield return new WaitForSeconds(0.3f);

        CloseOtherEft(mDisplayEftID);
        if (!mFilterMeetList.Contains((ushort)charBatData.npcID))
        {
            PlayEffect(NEW_EFT_ID, false);
        }

        // Taps are accepted again 1 s after the sequence began.
        yield return new WaitForSeconds(0.7f);

        mIsTweening = false;
        GameObjectUtil.SetGobjActive(mTouchBtn, true);
    }

    #endregion
    #region 移動動畫

    /// <summary>
    /// 角色退場動畫
    /// </summary>
    private void CharOutQuart()
    {
        // Taps are locked during the slide-out; its completion calls CharInQuart, which swaps in
        // the next character.
        mIsTweening = true;
        GameObjectUtil.SetGobjActive(mTouchBtn, false);

        mMoveTween = DOTweentUtil.LocalMove(mL2DRoot, new Vector3(-600f, 30000.0f, 0f), 0.5f, 0.5f, Ease.InQuart, delegate ()
        {
            CharInQuart();
        });
    }

    /// <summary>
    /// 角色入場動畫
    /// </summary>
    private void CharInQuart()
    {
        // Loads the character at Display_Idx, or hands over to B_Skip when none is left.
        SetNextChar();

        // No slide-in when the queue is used up or closing has started.
        if (Display_Idx >= mGetCharDic.Count || mIsClose)
        {
            return;
        }

        // The index now names the character being shown; from -1 in OnShow it becomes 0.
        mCurDisplayIdx++;

        mIsTweening = true;
        GameObjectUtil.SetGobjActive(mTouchBtn, false);

        // The root jumps to X 600 and slides to 0, so characters enter from the right after
        // leaving toward -600.
        TransformUtil.SetLocalPositionX(mL2DRoot, 600f);
        mMoveTween = DOTweentUtil.LocalMove(mL2DRoot, new Vector3(0f, 30000.0f, 0f), 0.5f, Ease.InQuart, delegate ()
        {
            EndTweenIn();
        });

        PlayCharSound(true);
    }

    /// <summary>
    /// 入場動畫播放完畢
    /// </summary>
    private void EndTweenIn()
    {
        if (mGetCharDic.ContainsKey(mCurDisplayIdx))
        {
            // SetCharStar is what unlocks taps again.
            CoroutineManager.StartCoroutineEx(SetCharStar(mGetCharDic[mCurDisplayIdx]));
        }
    }

    /// <summary>
    /// 強制執行入場
    /// </summary>
    private void ForceInQuart()
    {
        // Skips the slide-out and brings the next character straight in with taps locked.
        mIsTweening = true;
        GameObjectUtil.SetGobjActive(mTouchBtn, false);
        CharInQuart();
    }

    #endregion
    #region 特殊演出

    /// <summary>
    /// 播放角色隨機語音
    /// </summary>
    /// <param name="isPlay">是否播放</param>
    private void PlayCharSound(bool isPlay)
    {
        // Any previous voice is stopped first; with false this only stops.
        if (mSoundBox != null)
        {
            mSoundBox.StopSound();
        }

        if (isPlay)
        {
            mSoundBox = MonoSingleton<AudioSys>.Inst.PlaySound(ECommonSound.meet_per_cha_vo);
        }
    }

    #endregion
    #region 資訊取得

    /// <summary>
    /// 取得最大角色星級
    /// </summary>
    /// <returns>最大角色星級</returns>
    private byte GetMaxRarity()
    {
        byte maxRarity = 0;

        if (mGetCharDic.Count > 0)
        {
            TBattleCharData battleCharData = GFunction.GetBattleCharData(mGetCharDic[0]);
            maxRarity = (byte)battleCharData.rareVal;
        }

        return maxRarity;
    }

    #endregion
    #region 原生方法

    /// <summary>
    /// 顯示本UI
    /// </summary>
    /// <param name="isShow">是否顯示</param>
    private void ShowUI(bool isShow)
    {
        // Hiding keeps the screen alive but moves it to X 10000 and turns off the Live2D camera;
        // showing puts it back at 0.
        HideEffect();
        GameObjectUtil.SetGobjActive(mL2DCamera.gameObject, isShow);
        TransformUtil.SetLocalPositionX(gameObject.transform, isShow ? 0f : 10000f);
    }

    /// <summary>
    /// 顯示其他UI
    /// </summary>
    /// <param name="isShow">是否顯示</param>
    private void ShowOtherUI(bool isShow)
    {
        // Hiding records the 2D UI camera's children at that moment and switches them off; showing
        // re-enables the same list and forgets it, so hide must come before show.
        if (!isShow)
        {
            mOpenChildList = TransformUtil.GetAllChild(NGUIUtil.CameraFor2DUI.gameObject, true);
            ShowChildList(isShow);
        }
        else
        {
            ShowChildList(isShow);
            mOpenChildList.Clear();
        }
    }

    /// <summary>
    /// 顯示列表物件
    /// </summary>
    /// <param name="isShow">是否顯示</param>
    private void ShowChildList(bool isShow)
    {
        for (int i = 0; i < mOpenChildList.Count; i++)
        {
            // This screen's own object and the one named "Animation(UI)" are never switched.
            if (mOpenChildList[i].name != "Animation(UI)" && mOpenChildList[i].name != gameObject.name)
            {
                mOpenChildList[i].SetActive(isShow);
            }
        }
    }
    #endregion
    #region Unity

    /// <summary>
    /// 正常狀態時
    /// </summary>
    /// <param name="isShow">是否顯示</param>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            mIsClose = false;
            // Starting at -1 makes the first CharInQuart show key 0.
            mCurDisplayIdx = -1;
            GameObjectUtil.SetGobjActive(mSkipBtn, mMeetType == EMeetType.Gacha);
            ShowOtherUI(false);
            CharInQuart();
        }
    }

    // The lists are used from the first Meet, which can come before the screen's load ends.
    protected override void Init()
    {
        base.Init();
        mPlayedList = new List<ushort>();
        mOpenChildList = new List<GameObject>();
        mParitcleObjDic = new Dictionary<int, GameObject>();
        mL2DModelDic = new Dictionary<ushort, L2DModel>();
    }

    /// <summary>
    /// 首次加載完成
    /// </summary>
    protected override void OnLoadComplete()
    {
        mL2DRoot = gameObject.FindChildGameObjectByName("L2DRoot").transform;
        mCharTexture = gameObject.FindChildGameObjectByName("Img_Char").GetComponent<UITexture>();
        mSkipBtn = gameObject.FindChildGameObjectByName("B_Skip");
        // The handler is given as a method name string, so renaming B_Skip or B_DisplayNext needs
        // this call changed too.
        AddClickEvent(mSkipBtn, this, "B_Skip");
        mGachaNameLabel = gameObject.FindChildGameObjectByName("CharNameLabel").GetComponent<UILabel>();
        mL2DCamera = gameObject.FindChildGameObjectByName("Live2DCamera").GetComponent<Camera>();
        mL2DRender = mL2DCamera.gameObject.AddComponent<L2DRender>();
        mTouchBtn = gameObject.FindChildGameObjectByName("TouchBtn");
        mEffectRoot = gameObject.FindChildGameObjectByName("EffectRoot");

        // The tap button stays off until the first star sequence ends.
        mTouchBtn.SetActive(false);
        AddClickEvent(mTouchBtn, this, "B_DisplayNext");

        // The viewport is picked from height over width; a 1536 × 2048 screen gives 1.333 and the
        // second rect. Each inset rect is centred, e.g. 0.127 + 0.745 / 2 ≈ 0.5. Ratios outside
        // every band, such as 1.70, get full width.
        float screenRatio = ((float)Screen.height / (float)Screen.width);
        if (screenRatio >= 1.77f && screenRatio <= 1.78f)
        {
            mL2DCamera.rect = new Rect(0f, 0.28f, 1f, 1f);
        }
        else if (screenRatio >= 1.33f && screenRatio <= 1.34f)
        {
            mL2DCamera.rect = new Rect(0.127f, 0.28f, 0.745f, 1f);
        }
        else if (screenRatio >= 1.45f && screenRatio <= 1.54f)
        {
            mL2DCamera.rect = new Rect(0.08f, 0.28f, 0.84f, 1f);
        }
        else if (screenRatio >= 1.55f && screenRatio <= 1.64f)
        {
            mL2DCamera.rect = new Rect(0.05f, 0.28f, 0.9f, 1f);
        }
        else
        {
            mL2DCamera.rect = new Rect(0f, 0.28f, 1f, 1f);
        }
    }

    #endregion
    #endregion
}

/// <summary>
/// Common sound ids of this screen.
/// </summary>
public static class ECommonSound
{
    /// <summary>
    /// Sound id PlayCharSound passes to AudioSys.PlaySound for the voice on each slide-in.
    /// </summary>
    public const int meet_per_cha_vo = 8;
}
