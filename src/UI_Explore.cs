/*
 * Drives the stage exploration screen: it fills the player, action-point and food/water readouts
 * from GData and GStageAdvMgr, and runs a set of popup panels: chance event, buff selector, buff
 * list, item box and event selector. Each panel opens by playing its TweenPosition forward and
 * closes by playing it in reverse, and the follow-up work is done in the finish callback of the
 * reverse play. A chance event starts in OpenChanceEvt or in a pick from the event selector, and
 * both run the SetChanceEvtData coroutine. When its OK button is pressed, CloseChanceEnd either
 * opens the buff selector through ChkAddBuff or calls GStageAdvMgr.DoProc straight away. The buff
 * fields written in SetChanceEvtData are read on that close path. Buttons switch on a full-screen
 * lock, and only some close handlers switch it off again.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

/// <summary>
/// Widget fields start empty and are all looked up in OnLoadComplete, using ResName as the prefix
/// of every lookup path.
/// </summary>
public class UI_Explore : UISingleton<UI_Explore>
{
    /// <summary>
    /// Runs every frame. It refreshes only the AP cooldown label and ignores the mEnableUpdate
    /// gate.
    /// </summary>
    void Update()
    {
        UpdateAPCD();
    }

    #region Const

    /// <summary>
    /// mNowSelEvtType holds one of these kinds. BtnSelEvtClick acts only when the kind is
    /// EVTKIND_SELCHANCE, which OpenSelChanceEvt sets and OpenChanceEvt clears.
    /// </summary>
    const int EVTKIND_CHANCE = 0;
    const int EVTKIND_SELCHANCE = 1;
    const int EVTKIND_SELEVT = 2;

    /// <summary>
    /// Fill fractions used to pick a bar colour. At or below 0.2 the bar counts as run out, above
    /// 0.2 up to 0.5 as in use, and above 0.5 as full.
    /// </summary>
    const float RES_RUNOUT = 0.2f;
    const float RES_INUSE = 0.5f;

    /// <summary>
    /// Number of item icons per row in the item box grid. With 7, item index 9 goes to column 2 of
    /// row 1.
    /// </summary>
    int ITEM_BOX_LINE_MAX = 7;
    #endregion

    #region Widgets

    UILabel mLblFood;
    UILabel mLblFoodMax;
    UISprite mImgBarFood;
    /// <summary>
    /// Overlay sprite on each bar; its TweenAlpha flashes it while the bar is at or below the
    /// in-use threshold.
    /// </summary>
    UISprite mImgFlashFood;
    TweenAlpha mTAFlashFood;

    UILabel mLblWater;
    UILabel mLblWaterMax;
    UISprite mImgBarWater;
    UISprite mImgFlashWater;
    TweenAlpha mTAFlashWater;

    UILabel mLblCoin;
    UILabel mLblMoney;

    UILabel mLblPlLv;
    UILabel mLblPlExpP;
    UISprite mImgBarPlExp;

    UILabel mLblStageName;
    TweenScale mTSStageName;
    TweenAlpha mTAStageName;

    GameObject mScreenLock;

    UILabel mLblItemNum;

    UILabel mLblAP;
    UILabel mLblAPMax;
    UISprite mImgBarAP;
    UILabel mLblAPCD;

    GameObject mObjChance;
    TweenPosition mTpChanceEvtInfo;
    TweenPosition mTpChanceEvtChar;
    UILabel mLblChanceEvtTitle;
    UILabel mLblChanceEvtContent;

    GameObject mObjStat;
    UILabel mLblChanceEvtStat;
    GameObject mObjGetItem;

    /// <summary>
    /// Parent for instantiated Live2D models. Each new model is placed at its local origin.
    /// </summary>
    GameObject mGrpCharL2DObj;
    Transform mGrpCharL2DTrans;
    L2DModel mNowL2DModel;
    /// <summary>
    /// Character last shown in a chance event; it starts at 0 and UnLoad sets it back to 0. A match
    /// skips reloading that character.
    /// </summary>
    int mNowChanceCharID;

    GameObject mCharPicObj;
    UITexture mCharPic;

    L2DRender mL2DRender;
    /// <summary>
    /// Cache of instantiated Live2D models keyed by character id. Only Live2D characters are added,
    /// each one once; after that they are just shown or hidden.
    /// </summary>
    Dictionary<int, L2DModel> mL2DModelDic = new Dictionary<int, L2DModel>();

    GameObject mBuffSelObj;
    TweenPosition mTpBuffSel;

    GameObject mSelMask1;
    GameObject mSelMask2;

    UILabel mLblSel1;
    UILabel mLblSel2;

    GameObject mObjBuff;
    UILabel mLblBuffList;
    UILabel mLblDeBuffList;
    TweenPosition mTpBuff;

    GameObject mObjItemBox;
    TweenPosition mTpItemBox;
    /// <summary>
    /// Hidden template that item box icons are cloned from. Its position is the grid origin.
    /// </summary>
    GameObject mCloneObj;
    Vector2 cItemGap;
    Vector2 cItemStartPos;
    /// <summary>
    /// Count of items already cloned into the item box, so SetItemBox adds only the entries
    /// gathered since the last opening.
    /// </summary>
    int mItemShowedNum;

    GameObject mObjEvtSelector;
    TweenPosition mTpEvtSelector;
    UILabel mLblEvtSelInfo;

    /// <summary>
    /// Pairs one event selector button with its label.
    /// </summary>
    struct EvtSelItem
    {
        /// <summary>
        /// The bool argument is not read; the constructor only sets both fields to null.
        /// </summary>
        public EvtSelItem(bool boolFlag)
        {
            itemObj = null;
            lblText = null;
        }

        public GameObject itemObj;
        public UILabel lblText;
    }

    /// <summary>
    /// Slots for BtnSel_0 to BtnSel_2. SetSelChanceEvt fills one slot per item, so a selection
    /// event may hold at most three items.
    /// </summary>
    EvtSelItem[] mEvtSelAy = new EvtSelItem[3];
    #endregion

    #region Private Data
    /// <summary>
    /// SetExploreData does nothing until EnableUpdate sets this to true.
    /// </summary>
    bool mEnableUpdate = false;

    // For Buff
    ushort mGetBuffID;
    /// <summary>
    /// Index of an existing buff with the same effect as mGetBuffID, or -1 when there is none.
    /// </summary>
    int mSameEffBuffIdx;
    /// <summary>
    /// Chooses between the buff list (true) and the debuff list (false) in the GStageAdvMgr calls.
    /// </summary>
    bool mIsGoodBuff;

    /// <summary>
    /// Replaced whole by OpenSelChanceEvt. The selector reads its praVal1 and its itemDataAy.
    /// </summary>
    TClientBlockEvt mTempSelChanceEvt = new TClientBlockEvt();

    // For Chance
    int mSelEvtIdx = -1;
    int mNowSelEvtType = EVTKIND_CHANCE;
    #endregion

    #region Method

    #region UI Setting
    void UpdateAPCD()
    {
        // Update can run before OnLoadComplete has found the label, hence the null check.
        if (mLblAPCD != null)
            mLblAPCD.text = GFunction.GetPlayerApTime();
    }
    /// <summary>
    /// Refreshes the whole HUD from role data and the stage manager. OnShow, UpdateUI and
    /// UpdTurnCnt all route here, so the mEnableUpdate gate covers each of them.
    /// </summary>
    void SetExploreData()
    {
        if (!mEnableUpdate)
            return;

        mLblPlLv.text = GData.mRoleData.roleLV.ToString();
        mLblPlExpP.text = GFunction.GetRoleExpPercentStr();
        mImgBarPlExp.fillAmount = GFunction.GetRoleExpPercentage();

        mLblStageName.text = GFunction.GetStageName(GStageMgr.StageID);
             
        SetResImgBar();
        // The max label is UI string 1760 followed by the number. The resource max labels use the
        // same prefix.
        mLblAPMax.text = GFunction.GetUIStr(1760) + GData.mRoleData.maxAct.ToString();
        UpdateAP();

        mLblCoin.text = GData.mRoleData.gameCoin.ToString();
        mLblMoney.text = GData.mRoleData.realMoney.ToString();

        
        // Shows how many items have been gathered on this stage, which is the same list the item
        // box draws from.
        mLblItemNum.text = GStageAdvMgr.mInst.mItemGotList.Count.ToString();
    }
    /// <summary>
    /// For food and then water, it sets the current and max text, sets the fill from GetResPercent,
    /// and recolours the bar from that fill.
    /// </summary>
    void SetResImgBar()
    {
        {
            mLblFood.text = GStageAdvMgr.mInst.GetResNow(EResKind.Food).ToString();
            mLblFoodMax.text = GFunction.GetUIStr(1760) + GStageAdvMgr.mInst.GetResMax(EResKind.Food).ToString();
            mImgBarFood.fillAmount = GStageAdvMgr.mInst.GetResPercent(EResKind.Food);

            SetImgBarClrByFillAmount(mImgBarFood, mImgFlashFood, mTAFlashFood);
        }

        { // For Water
            mLblWater.text = GStageAdvMgr.mInst.GetResNow(EResKind.Water).ToString();
            mLblWaterMax.text = GFunction.GetUIStr(1760) + GStageAdvMgr.mInst.GetResMax(EResKind.Water).ToString();
            mImgBarWater.fillAmount = GStageAdvMgr.mInst.GetResPercent(EResKind.Water);

            SetImgBarClrByFillAmount(mImgBarWater, mImgFlashWater, mTAFlashWater);
        }
    }
    /// <summary>
    /// Picks a colour band from the fill amount. Each branch acts only when the bar colour differs
    /// from its band, so the flash restarts only on a band change and not on every refresh. For
    /// example, a fill of 0.35 gives the in-use colour with a 1 s flash, while 0.1 gives the
    /// run-out colour with a 0.5 s, faster flash.
    /// </summary>
    void SetImgBarClrByFillAmount(UISprite imgBar, UISprite imgFlash, TweenAlpha taFlash)
    {
        if (imgBar.fillAmount <= RES_RUNOUT)
        {
            if (imgBar.color != GConst.CLR_RUNOUT)
            {
                imgBar.color = GConst.CLR_RUNOUT;
                imgFlash.color = GConst.CLR_RUNOUT;
                imgFlash.alpha = 0;
                taFlash.duration = 0.5f;
                taFlash.enabled = true;
            }
        }
        else if (imgBar.fillAmount <= RES_INUSE)
        {
            if (imgBar.color != GConst.CLR_INUSE)
            {
                imgBar.color = GConst.CLR_INUSE;
                imgFlash.color = GConst.CLR_INUSE;
                imgFlash.alpha = 0;
                taFlash.duration = 1f;
                taFlash.enabled = true;
            }
        }
        else
        {
            // Above 0.5 the flash is stopped and hidden. The flash sprite keeps its old colour,
            // because it stays invisible.
            if (imgBar.color != GConst.CLR_RESFULL)
            {
                imgBar.color = GConst.CLR_RESFULL;
                imgFlash.alpha = 0;
                taFlash.enabled = false;
            }
        }
    }
    #endregion

    #region Chance Evt Logic

    /// <summary>
    /// Entry point for a plain chance event. Setting the kind to chance makes selector button
    /// clicks inert. The work runs as a coroutine because a character resource may have to be
    /// loaded first.
    /// </summary>
    public void OpenChanceEvt(int chanceID, int isAdd, TCommItemData itemData)
    {
        mNowSelEvtType = EVTKIND_CHANCE;
        CoroutineManager.StartCoroutineEx(SetChanceEvtData(chanceID, isAdd, itemData));
    }
    /// <summary>
    /// Clears the pending buff state first, so a buff from an earlier event is not applied when
    /// this panel closes. A chanceID of 0 or less hides both the stat area and the item area, but
    /// still opens the panel.
    /// </summary>
    IEnumerator SetChanceEvtData(int chanceID, int isAdd, TCommItemData itemData)
    {
        mGetBuffID = 0;
        mSameEffBuffIdx = -1;
        mIsGoodBuff = false;

        if (chanceID > 0)
        {
            mLblChanceEvtTitle.text = GFunction.GetChanceEvtTitle((ushort)chanceID);
            mLblChanceEvtContent.text = GFunction.GetChanceEvtContent((ushort)chanceID);

            // A random team member is shown beside the event.
            var srcID = GFunction.GetTeamRndCharID();
            // A new character hides the old model, then either reuses a cached Live2D model or
            // loads the resource. The same character as last time keeps whatever was already
            // loaded.
            if (mNowChanceCharID != srcID)
            {
                mNowChanceCharID = srcID;

                if (mNowL2DModel != null)
                    mNowL2DModel.Visible = false;

                // Only Live2D characters are ever cached, so a hit here needs no texture.
                if (mL2DModelDic.ContainsKey(srcID))
                {
                    mNowL2DModel = mL2DModelDic[srcID];
                    mNowL2DModel.Visible = true;

                    GameObjectUtil.SetGobjActive(mCharPicObj, false);
                }
                else
                {
                    ResObj resObj = new ResObj();
                    string name = GFunction.GetCharPicName((ushort)srcID);

                    // Waits until RMS has put the loaded asset in resObj.loadedObj.
                    yield return MonoSingleton<RMS>.Inst.LoadEx(name, resObj, null, null);

                    if (GFunction.ChkCharacterLive2D((ushort)srcID))
                    {
                        GameObjectUtil.SetGobjActive(mCharPicObj, false);

                        GameObject itemObj = GameObject.Instantiate(resObj.loadedObj) as GameObject;

                        mNowL2DModel = itemObj.GetComponent<L2DModel>();

                        if (mNowL2DModel != null)
                            yield return mNowL2DModel.Load(mL2DRender, false);

                        // Unity keeps world scale when the parent changes, so the prefab's local
                        // scale is saved here and put back after reparenting.
                        Vector3 itemScale = itemObj.transform.localScale;

                        itemObj.transform.parent = mGrpCharL2DTrans;
                        itemObj.transform.localScale = itemScale;
                        itemObj.transform.localPosition = Vector3.zero;
                        itemObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

                        mNowL2DModel.Visible = true;
                        // The model is cached only here, after it has been instantiated and
                        // loaded.
                        mL2DModelDic.Add(srcID, mNowL2DModel);
                    }
                    else
                    {
                        // A non-Live2D character uses the loaded asset as a flat texture. It is
                        // not cached, so switching back to that character later loads it again.
                        if (mNowL2DModel != null)
                            mNowL2DModel.Visible = false;

                        GameObjectUtil.SetGobjActive(mCharPicObj, true);
                        mCharPic.mainTexture = resObj.loadedObj as Texture;
                    }
                }
            }
            else if (GFunction.ChkCharacterLive2D((ushort)srcID))
            {
                if (mNowL2DModel != null)
                    mNowL2DModel.Visible = true;

                if (mCharPicObj != null)
                    GameObjectUtil.SetGobjActive(mCharPicObj, false);
            }
            else
            {
                if (mNowL2DModel != null)
                    mNowL2DModel.Visible = false;

                if (mCharPicObj != null)
                    GameObjectUtil.SetGobjActive(mCharPicObj, true);
            }

            // This branch shows a status line instead of a reward icon. It is taken for any isAdd
            // of 1, and for buff rewards whatever isAdd is.
            if (isAdd == 1 || itemData.itemKind == (int)ECommItmKind.Buff)
            {
                if (mNowL2DModel != null && mNowL2DModel.Visible)
                {
                    // Emotion 4 plays when isAdd is 1 and emotion 5 otherwise. For example, a buff
                    // reward with isAdd 0 plays 5 and is stored as a good buff.
                    if (isAdd == 1)
                        mNowL2DModel.PlayEmo(4);
                    else
                        mNowL2DModel.PlayEmo(5);
                }

                GameObjectUtil.SetGobjActive(mObjGetItem, false);
                GameObjectUtil.SetGobjActive(mObjStat, true);

                if (itemData.itemKind == (int)ECommItmKind.Buff)
                {
                    // A turn value of -1 describes the new buff with no remaining-turn count.
                    mLblChanceEvtStat.text = GFunction.GetStageBuffIntroStr((ushort)itemData.itemPraAy[0], -1);
                    // The buff is only recorded here. CloseChanceEnd applies it through ChkAddBuff
                    // once the player presses OK.
                    mGetBuffID = (ushort)itemData.itemPraAy[0];
                    mIsGoodBuff = isAdd == 0;
                }
                else
                {
                    // Non-buff rewards with isAdd 1 are shown as a loss text built from
                    // itemPraAy[0] and itemPraAy[1].
                    mLblChanceEvtStat.text = GFunction.GetMinusRewardStr(itemData.itemKind, itemData.itemPraAy[0], itemData.itemPraAy[1]);
                }
            }
            else
            {
                // Ordinary reward: emotion 5 plays, and the item is drawn into mObjGetItem instead
                // of showing text.
                if (mNowL2DModel != null && mNowL2DModel.Visible)
                    mNowL2DModel.PlayEmo(5);

                GameObjectUtil.SetGobjActive(mObjGetItem, true);
                GameObjectUtil.SetGobjActive(mObjStat, false);
                GFunction.SetReward(mObjGetItem, itemData.itemKind, itemData.itemPraAy[0], itemData.itemPraAy[1], itemData.itemRarity, true);
            }
        }
        else
        {
            GameObjectUtil.SetGobjActive(mObjGetItem, false);
            GameObjectUtil.SetGobjActive(mObjStat, false);
        }

        GameObjectUtil.SetGobjActive(mObjChance, true);

        // Both the info tween and the character tween play forward together. Only the info tween
        // carries the finish callback.
        mTpChanceEvtInfo.SetOnFinished(new EventDelegate.Callback(OpenChanceEnd));
        mTpChanceEvtInfo.PlayForward();

        mTpChanceEvtChar.PlayForward();
    }

    /// <summary>
    /// Finish handler for the opening tween; it takes no action.
    /// </summary>
    void OpenChanceEnd()
    {
    }

    /// <summary>
    /// Runs when the OK button's reverse tween ends. If ChkAddBuff opens the buff selector, DoProc
    /// waits for CloseBuffSelEnd. Otherwise it runs here, so each chance event reaches DoProc along
    /// one path or the other.
    /// </summary>
    void CloseChanceEnd()
    {
        GameObjectUtil.SetGobjActive(mObjChance, false);

        if (mNowL2DModel != null)
            mNowL2DModel.Visible = false;

        if (!ChkAddBuff())
        {
            GStageAdvMgr.mInst.DoProc();
        }
    }

    #endregion

    #region BuffSelect Logic

    // Returns true when the buff selector has been opened
    bool ChkAddBuff()
    {
        // Only events that stored a buff id reach the check. With no clash, the buff is added at
        // once and the method returns false.
        if(mGetBuffID > 0)
        {
            // A result of -1 means no held buff shares this effect. Any other value is the index
            // of the buff to offer in the swap.
            mSameEffBuffIdx = GStageAdvMgr.mInst.ChkSameEffBuff(mGetBuffID, mIsGoodBuff);

            if(mSameEffBuffIdx != -1)
            {
                SetBuffSelector();
                return true;
            }
            else
            {
                GStageAdvMgr.mInst.AddBuff(mGetBuffID, mIsGoodBuff);
            }
        }

        return false;
    }
    /// <summary>
    /// The left option shows the held buff with its remaining turns, and the right option shows the
    /// new buff with -1. The mark starts on the left, so confirming without a change keeps the old
    /// buff.
    /// </summary>
    void SetBuffSelector()
    {
        ushort oldID = GStageAdvMgr.mInst.GetBuffIDByIdx(mSameEffBuffIdx, mIsGoodBuff);
        int oldTurn = GStageAdvMgr.mInst.GetBuffNowTurnByIdx(mSameEffBuffIdx, mIsGoodBuff);

        mLblSel1.text = GFunction.GetStageBuffIntroStr(oldID, oldTurn);
        mLblSel2.text = GFunction.GetStageBuffIntroStr(mGetBuffID, -1);

        GameObjectUtil.SetGobjActive(mSelMask1, true);
        GameObjectUtil.SetGobjActive(mSelMask2, false);

        GameObjectUtil.SetGobjActive(mBuffSelObj, true);

        mTpBuffSel.SetOnFinished(new EventDelegate.Callback(OpenBuffSelEnd));
        mTpBuffSel.PlayForward();
    }
    /// <summary>
    /// Finish handler for the selector's opening tween; it takes no action.
    /// </summary>
    void OpenBuffSelEnd()
    {
    }
    /// <summary>
    /// Runs after the selector's reverse tween, and resumes stage processing that CloseChanceEnd
    /// deferred.
    /// </summary>
    void CloseBuffSelEnd()
    {
        GameObjectUtil.SetGobjActive(mBuffSelObj, false);

        GStageAdvMgr.mInst.DoProc();
    }
    #endregion

    #region Custom

    /// <summary>
    /// Calls RefreshBuff before reading mBuffList and mDeBuffList, then lists every entry with a
    /// non-zero mNowTurn together with its turns. An empty list, or one where all entries have 0
    /// turns, shows common string 10007 instead.
    /// </summary>
    void SetBuffList()
    {
        GStageAdvMgr.mInst.RefreshBuff();

        mLblBuffList.text = string.Empty;

        for (int i = 0; i < GStageAdvMgr.mInst.mBuffList.Count; ++i)
        {
            if (GStageAdvMgr.mInst.mBuffList[i].mNowTurn == 0)
                continue;

            mLblBuffList.text += GFunction.GetStageBuffIntroStr(
                (ushort)GStageAdvMgr.mInst.mBuffList[i].mBuffSkillID,
                GStageAdvMgr.mInst.mBuffList[i].mNowTurn
            );

            // The separator is added after every entry that is not at the last list index.
            if (i < GStageAdvMgr.mInst.mBuffList.Count - 1)
            {
                mLblBuffList.text += System.Environment.NewLine;
            }
        }

        if (mLblBuffList.text == string.Empty)
        {
            mLblBuffList.text = GFunction.GetCommStr(10007);
        }

        mLblDeBuffList.text = string.Empty;

        for (int i = 0; i < GStageAdvMgr.mInst.mDeBuffList.Count; ++i)
        {
            if (GStageAdvMgr.mInst.mDeBuffList[i].mNowTurn == 0)
                continue;

            mLblDeBuffList.text += GFunction.GetStageBuffIntroStr(
            (ushort)GStageAdvMgr.mInst.mDeBuffList[i].mBuffSkillID,
            GStageAdvMgr.mInst.mDeBuffList[i].mNowTurn
        );
            if (i < GStageAdvMgr.mInst.mDeBuffList.Count - 1)
            {
                mLblDeBuffList.text += System.Environment.NewLine;
            }
        }

        if (mLblDeBuffList.text == string.Empty)
        {
            mLblDeBuffList.text = GFunction.GetCommStr(10007);
        }

        // BtnBuffClick locked the screen before calling here. CloseBuffEnd unlocks it when the
        // panel closes.
        GameObjectUtil.SetGobjActive(mObjBuff, true);

        mTpBuff.SetOnFinished(new EventDelegate.Callback(OpenBuffEnd));
        mTpBuff.PlayForward();
    }
    void OpenBuffEnd()
    {
    }
    /// <summary>
    /// Runs after the buff panel's reverse tween. It hides the panel and releases the lock taken by
    /// BtnBuffClick.
    /// </summary>
    void CloseBuffEnd()
    {
        GameObjectUtil.SetGobjActive(mObjBuff, false);

        UnLock();
    }

    /// <summary>
    /// Clones only items from index mItemShowedNum onward; earlier clones stay in the grid. The
    /// column is i % ITEM_BOX_LINE_MAX and the row is i / ITEM_BOX_LINE_MAX. For example, i = 8
    /// with 7 per row lands at start + (1·gap.x, 1·gap.y).
    /// </summary>
    void SetItemBox()
    {
        for (int i = mItemShowedNum; i < GStageAdvMgr.mInst.mItemGotList.Count; ++i)
        {
            GameObject itemShowObj = null;

            // Create new Item
            {
                float newX = cItemStartPos.x + (i % ITEM_BOX_LINE_MAX) * cItemGap.x;
                float newY = cItemStartPos.y + (i / ITEM_BOX_LINE_MAX) * cItemGap.y;

                // clone it.
                {
                    itemShowObj = GameObject.Instantiate(mCloneObj) as GameObject;
                    // Clones sit under the template's parent, so they share the grid's local
                    // coordinates with the template.
                    itemShowObj.transform.parent = mCloneObj.transform.parent;
                }

                // Set Position
                itemShowObj.transform.localPosition = new Vector3(newX, newY);

                // Set Scale
                itemShowObj.transform.localScale = Vector3.one;

                //Set Data
                {
                    var itemGot = GStageAdvMgr.mInst.mItemGotList[i];
                    GFunction.SetReward(itemShowObj, itemGot.itemReward, false);
                }

                GameObjectUtil.SetGobjActive(itemShowObj, true);
            }
        }

        // Recorded so the next opening adds only newer items.
        mItemShowedNum = GStageAdvMgr.mInst.mItemGotList.Count;

        GameObjectUtil.SetGobjActive(mObjItemBox, true);

        mTpItemBox.SetOnFinished(new EventDelegate.Callback(OpenItemBoxEnd));
        mTpItemBox.PlayForward();
    }
    void OpenItemBoxEnd()
    {
    }
    /// <summary>
    /// Runs after the item box's reverse tween. It hides the box and releases the lock taken by
    /// BtnItemBoxClick.
    /// </summary>
    void CloseItemBoxEnd()
    {
        GameObjectUtil.SetGobjActive(mObjItemBox, false);

        UnLock();
    }
    /// <summary>
    /// The description comes from praVal1, read as a chance event id. Each item lights one button
    /// titled by its praID, and the remaining buttons are hidden.
    /// </summary>
    void SetSelChanceEvt()
    {
        mLblEvtSelInfo.text = GFunction.GetChanceEvtContent((ushort)mTempSelChanceEvt.praVal1);

        for (int i = 0; i < mTempSelChanceEvt.itemDataAy.Length; ++i)
        {
            GameObjectUtil.SetGobjActive(mEvtSelAy[i].itemObj, true);
            mEvtSelAy[i].lblText.text = GFunction.GetChanceEvtTitle(mTempSelChanceEvt.itemDataAy[i].praID);
        }
        for(int i = mTempSelChanceEvt.itemDataAy.Length; i < mEvtSelAy.Length ; ++i)
        {
            GameObjectUtil.SetGobjActive(mEvtSelAy[i].itemObj, false);
        }

        GameObjectUtil.SetGobjActive(mObjEvtSelector, true);

        mTpEvtSelector.SetOnFinished(new EventDelegate.Callback(OpenSelChanceEvtEnd));
        mTpEvtSelector.PlayForward();
    }
    void OpenSelChanceEvtEnd()
    {
    }
    /// <summary>
    /// Only stores the pick and starts the closing tween. The reward and the follow-up event are
    /// handled in CloseSelChanceEvtEnd once the tween finishes.
    /// </summary>
    void DoSelChanceEvt(int aIdx)
    {
        mSelEvtIdx = aIdx;

        mTpEvtSelector.SetOnFinished(new EventDelegate.Callback(CloseSelChanceEvtEnd));
        mTpEvtSelector.PlayReverse();
    }
    /// <summary>
    /// An out-of-range index skips all handling, but the selector is still hidden. A buff reward
    /// goes to SetTempBuff, any other kind except None goes to AddGotItemFromSel, and None records
    /// nothing.
    /// </summary>
    void CloseSelChanceEvtEnd()
    {
        if (GFunction.ChkIdxInAyRange<TEvtItemData>(mSelEvtIdx, mTempSelChanceEvt.itemDataAy))
        {
            if(mTempSelChanceEvt.itemDataAy[mSelEvtIdx].rewardItem.itemKind == (int)ECommItmKind.Buff)
            {
                GStageAdvMgr.mInst.SetTempBuff(mTempSelChanceEvt.itemDataAy[mSelEvtIdx].rewardItem.itemPraAy[0], mSelEvtIdx);
            }
            else if (mTempSelChanceEvt.itemDataAy[mSelEvtIdx].rewardItem.itemKind != (int)ECommItmKind.None)
            {
                GStageAdvMgr.mInst.AddGotItemFromSel(mTempSelChanceEvt.itemDataAy[mSelEvtIdx], mSelEvtIdx);
            }

            // Sound 19 plays for a non-zero isAdd and sound 17 for zero.
            if (mTempSelChanceEvt.itemDataAy[mSelEvtIdx].isAdd != 0)
            {
                MonoSingleton<AudioSys>.Inst.PlaySound(19);
            }
            else
            {
                MonoSingleton<AudioSys>.Inst.PlaySound(17);
            }

            // The chosen item is then shown as a chance event: its praID serves as the chance id,
            // and its rewardItem as the item data.
            CoroutineManager.StartCoroutineEx(
                SetChanceEvtData(
                    mTempSelChanceEvt.itemDataAy[mSelEvtIdx].praID,
                    mTempSelChanceEvt.itemDataAy[mSelEvtIdx].isAdd,
                    mTempSelChanceEvt.itemDataAy[mSelEvtIdx].rewardItem
                )
            );
        }

        // Reset whether or not the pick was valid, so a stale index cannot carry into the next
        // selector.
        mSelEvtIdx = -1;
        GameObjectUtil.SetGobjActive(mObjEvtSelector, false);
    }
    #endregion

    #region Button

    /// <summary>
    /// Refreshes the HUD before closing, so changes from the event show up. CloseChanceEnd
    /// continues once the reverse tween ends.
    /// </summary>
    void BtnChanceEvtOkClick()
    {
        UpdateUI();

        mTpChanceEvtInfo.SetOnFinished(new EventDelegate.Callback(CloseChanceEnd));
        mTpChanceEvtInfo.PlayReverse();

        mTpChanceEvtChar.PlayReverse();
    }
    /// <summary>
    /// Locks the screen and asks for confirmation with message 10006. Cancel unlocks again, while
    /// confirming sends the exit request and leaves the lock on.
    /// </summary>
    void BtnExitClick()
    {
        {
            Lock();

            MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(10006,
                SureExitStage,
                CancelExitStage,
                true
            );
        }
    }
    /// <summary>
    /// Opens another UI behind the lock. In this class the lock is released only by exit cancel and
    /// by the buff-list and item-box close handlers.
    /// </summary>
    void BtnPartyClick()
    {
        Lock();
        MonoSingleton<UI_TeamChange>.Inst.OpenUI(0, -1);
    }

    void BtnGearClick()
    {
        Lock();
        MonoSingleton<UI_ItemGear>.Inst.Show(true);
    }

    void BtnInfoClick()
    {
        Lock();
        MonoSingleton<UI_StageInfo>.Inst.OpenStageInfo(GStageMgr.StageID);
    }

    void BtnMenuClick()
    {
        {
            Lock();
            MonoSingleton<UI_Menu>.Inst.OpenMenu(1);
        }
    }
    /// <summary>
    /// Sends the stage exit message, main id 7 and sub id 8, then waits for the server reply to
    /// that same pair. praAy is not read.
    /// </summary>
    void SureExitStage(params int[] praAy)
    {
        {
            PacketData pack = new PacketData();

            byte mainID = (byte)EGameProtocols.GAME_STAGE;
            byte SubID = (byte)ELowerGameProtocols.LGAME_EXIT;

            pack.SendMsg(mainID, SubID);
            GData.mSODSocket.StartWaitServer(mainID, SubID, pack, null);
        }
    }
    /// <summary>
    /// Declining the exit prompt releases the lock taken in BtnExitClick.
    /// </summary>
    void CancelExitStage(params int[] praAy)
    {
        {
            UnLock();
        }
    }

    /// <summary>
    /// Locks first; CloseBuffEnd releases the lock.
    /// </summary>
    void BtnBuffClick()
    {
        Lock();
        SetBuffList();
    }
    /// <summary>
    /// Plays the panel's tween in reverse. CloseBuffEnd then hides the panel and unlocks.
    /// </summary>
    void BtnCloseBuffClick()
    {
        mTpBuff.SetOnFinished(new EventDelegate.Callback(CloseBuffEnd));
        mTpBuff.PlayReverse();
    }

    /// <summary>
    /// Locks first; CloseItemBoxEnd releases the lock.
    /// </summary>
    void BtnItemBoxClick()
    {
        Lock();
        SetItemBox();
    }
    void BtnCloseItemBoxClick()
    {
        mTpItemBox.SetOnFinished(new EventDelegate.Callback(CloseItemBoxEnd));
        mTpItemBox.PlayReverse();
    }
    /// <summary>
    /// The mark shows the chosen side. Only one of the two marks is active at a time.
    /// </summary>
    void BtnSelBuff1Click()
    {
        GameObjectUtil.SetGobjActive(mSelMask1, true);
        GameObjectUtil.SetGobjActive(mSelMask2, false);
    }
    void BtnSelBuff2Click()
    {
        GameObjectUtil.SetGobjActive(mSelMask1, false);
        GameObjectUtil.SetGobjActive(mSelMask2, true);
    }
    /// <summary>
    /// If the second mark is active, the held buff at mSameEffBuffIdx is removed and the new buff
    /// is added in its place. Otherwise the held buff stays and the new one is dropped. Removal
    /// comes first, while the index still points at the old buff.
    /// </summary>
    void BtnSelBuffOkClick()
    {
        if (mSelMask2.activeSelf) // Sel 2
        {
            GStageAdvMgr.mInst.RemoveBuff(mSameEffBuffIdx, mIsGoodBuff);
            GStageAdvMgr.mInst.AddBuff(mGetBuffID, mIsGoodBuff);
        }

        mTpBuffSel.SetOnFinished(new EventDelegate.Callback(CloseBuffSelEnd));
        mTpBuffSel.PlayReverse();
    }

    /// <summary>
    /// Reads the slot from the button name. For example, "BtnSel_2" gives 2. A name with no
    /// underscore or a non-numeric second part is ignored.
    /// </summary>
    void BtnSelEvtClick(GameObject gObj)
    {
        {
            string[] names = gObj.name.Split('_');
            int idx = 0;

            if (names.Length >= 2 && int.TryParse(names[1], out idx))
            {
                if (mNowSelEvtType == EVTKIND_SELCHANCE)
                {
                    DoSelChanceEvt(idx);
                }
            }
        }
    }
    #endregion

    #endregion


    #region Override

    /// <summary>
    /// Finds every widget by path. tRndPath switches to the ChanceEvtPanel prefix partway through,
    /// and the event selector and later button lookups that use tRndPath depend on that prefix. The
    /// method ends with the screen lock on.
    /// </summary>
    protected override void OnLoadComplete()
    {
        {
            string tRndPath = ResName + "Sprite/";

            #region StatusPanel

            #region RessBar

            #region Food
            {
                mLblFood = ComponentUtil.GetComponent<UILabel>(tRndPath + "RessBarPanel/ImgFood/LblRessNow");
                mLblFoodMax = ComponentUtil.GetComponent<UILabel>(tRndPath + "RessBarPanel/ImgFood/LblRessMax");
                mImgBarFood = ComponentUtil.GetComponent<UISprite>(tRndPath + "RessBarPanel/ImgRessBarFood");
                mImgFlashFood = ComponentUtil.GetComponent<UISprite>(tRndPath + "RessBarPanel/ImgRessBarFood/ImgRessFlash");

                mTAFlashFood = ComponentUtil.GetComponent<TweenAlpha>(tRndPath + "RessBarPanel/ImgRessBarFood/ImgRessFlash");
                // The flash stays off and invisible until SetImgBarClrByFillAmount enables it for
                // a low bar.
                mTAFlashFood.enabled = false;
                mImgFlashFood.alpha = 0;
            }
            #endregion

            #region Water
            {
                mLblWater = ComponentUtil.GetComponent<UILabel>(tRndPath + "RessBarPanel/ImgWater/LblRessNow");
                mLblWaterMax = ComponentUtil.GetComponent<UILabel>(tRndPath + "RessBarPanel/ImgWater/LblRessMax");
                mImgBarWater = ComponentUtil.GetComponent<UISprite>(tRndPath + "RessBarPanel/ImgRessBarWater");
                mImgFlashWater = ComponentUtil.GetComponent<UISprite>(tRndPath + "RessBarPanel/ImgRessBarWater/ImgRessFlash");

                mTAFlashWater = ComponentUtil.GetComponent<TweenAlpha>(tRndPath + "RessBarPanel/ImgRessBarWater/ImgRessFlash");
                mTAFlashWater.enabled = false;
                mImgFlashWater.alpha = 0;
            }
            #endregion

            #endregion

            #region PlayerAp
            {
                mLblAP = ComponentUtil.GetComponent<UILabel>(tRndPath + "UpLeftConPanel/LblAP");
                mLblAPMax = ComponentUtil.GetComponent<UILabel>(tRndPath + "UpLeftConPanel/LblAPMax");
                mImgBarAP = ComponentUtil.GetComponent<UISprite>(tRndPath + "UpLeftConPanel/ImgBarAP");
                mLblAPCD = ComponentUtil.GetComponent<UILabel>(tRndPath + "UpLeftConPanel/LblAPCD");
            }
            #endregion

            #region UserInfo
            {
                mLblPlLv = ComponentUtil.GetComponent<UILabel>(tRndPath + "UpLeftConPanel/LblPlLV");
                mLblPlExpP = ComponentUtil.GetComponent<UILabel>(tRndPath + "UpLeftConPanel/LblPlExpP");
                mImgBarPlExp = ComponentUtil.GetComponent<UISprite>(tRndPath + "UpLeftConPanel/ImgBarEXP");
            }
            #endregion

            #endregion

            #region MapInfoPanel
            {
                #region Money Coin

                mLblMoney = ComponentUtil.GetComponent<UILabel>(tRndPath + "MapInfoPanel/LblMoney");
                mLblCoin = ComponentUtil.GetComponent<UILabel>(tRndPath + "MapInfoPanel/LblCoin");

                #endregion

                #region StageName
                {
                    // The scale and alpha tweens live on the label's own object and are played by
                    // PlayStageNameTween.
                    mLblStageName = ComponentUtil.GetComponent<UILabel>(ResName + "Sprite/BackPanel/LblStageName");
                    mTSStageName = mLblStageName.gameObject.GetComponent<TweenScale>();
                    mTAStageName = mLblStageName.gameObject.GetComponent<TweenAlpha>();
                }
                #endregion

            }
            #endregion

            #region ScreenLock
            {
                mScreenLock = GameObject.Find(ResName + "Sprite/ScreenLock");
            }
            #endregion

            #region L2DCamera
            {
                GameObject l2dCamObj = GameObject.Find(ResName + "Sprite/L2DCamera");

                if (l2dCamObj != null)
                {
                    // A single renderer is added to the camera here and handed to every Live2D
                    // model's Load.
                    mL2DRender = l2dCamObj.AddComponent<L2DRender>();

                    Camera l2dCam = l2dCamObj.GetComponent<Camera>();

                    if (l2dCam != null)
                    {
                        // The Live2D camera viewport is fitted to the UI camera. It takes the left
                        // half of its width and scales its own y offset and height by the UI rect.
                        // For example, a UI rect of (0,0,1,1) with rect.y 0.1 and rect.height 0.9
                        // gives (0, 0.1, 0.5, 0.9).
                        l2dCam.rect = new Rect(
                            NGUIUtil.CameraFor2DUI.rect.x,
                            NGUIUtil.CameraFor2DUI.rect.y + l2dCam.rect.y * NGUIUtil.CameraFor2DUI.rect.height,
                            NGUIUtil.CameraFor2DUI.rect.width / 2f,
                            NGUIUtil.CameraFor2DUI.rect.height * l2dCam.rect.height
                        );
                    }
                }
            }
            #endregion

            #region PlayerGetItem
            {
                mObjItemBox = GameObject.Find(ResName + "Sprite/ItemBoxPanel");
                mLblItemNum = ComponentUtil.GetComponent<UILabel>(ResName + "Sprite/ExploreConPanel/ImgBattleCoin/TexItemNum");
            }
            #endregion

            #region ChanceEvt
            {
                tRndPath = ResName + "Sprite/ChanceEvtPanel/";

                #region ObjChance

                {
                    mObjChance = GameObject.Find(tRndPath + "ObjChanceEvt");
                }

                #endregion

                #region   objChance
                {
                    mTpChanceEvtInfo = ComponentUtil.GetComponent<TweenPosition>(tRndPath + "ObjChanceEvt");
                    mTpChanceEvtChar = ComponentUtil.GetComponent<TweenPosition>(tRndPath + "ObjChanceChar");

                    #region Chance Text
                    mLblChanceEvtTitle = ComponentUtil.GetComponent<UILabel>(tRndPath + "ObjChanceInfo/LblEvtTitle");
                    mLblChanceEvtContent = ComponentUtil.GetComponent<UILabel>(tRndPath + "ObjChanceInfo/LblEvtCon");
                    #endregion

                    #region Get Stat and Item

                    mObjStat = GameObject.Find(tRndPath + "ObjChanceInfo/ImgStat");
                    mLblChanceEvtStat = ComponentUtil.GetComponent<UILabel>(tRndPath + "ObjChanceInfo/ImgStat/LblStat");
                    mObjGetItem = GameObject.Find(tRndPath + "ObjChanceInfo/ItemInfo");
                    #endregion

                    #region GI_L2dCharModel

                    {
                        mGrpCharL2DObj = GameObject.Find(tRndPath + "ObjChanceInfo/LBG");
                        mGrpCharL2DTrans = mGrpCharL2DObj.transform;

                        mCharPic = ComponentUtil.GetComponent<UITexture>(tRndPath + "ObjChanceInfo/ChanceCharPic/Texture");
                        mCharPicObj = mCharPic.gameObject;
                    }
                    #endregion
                }
                #endregion

                #region   objBuff
                {
                    mBuffSelObj = GameObject.Find(tRndPath + "ObjBuffSelector");
                    mTpBuffSel = mBuffSelObj.GetComponent<TweenPosition>();

                    mSelMask1 = GameObject.Find(tRndPath + "ObjBuffSelector/Sel1/SelMark");
                    mSelMask2 = GameObject.Find(tRndPath + "ObjBuffSelector/Sel2/SelMark");

                    mLblSel1 = ComponentUtil.GetComponent<UILabel>(tRndPath + "ObjBuffSelector/Sel1/Label");
                    mLblSel2 = ComponentUtil.GetComponent<UILabel>(tRndPath + "ObjBuffSelector/Sel2/Label");
                }
                #endregion

                #region   objBuffList
                {
                    mObjBuff = GameObject.Find(tRndPath + "ObjBuff");
                    mLblBuffList = ComponentUtil.GetComponent<UILabel>(tRndPath + "ObjBuff/ConBuff/ImgBuffBG/LBG/LblBuff");
                    mLblDeBuffList = ComponentUtil.GetComponent<UILabel>(tRndPath + "ObjBuff/ConBuff/ImgDeBuffBG/LBG/LblDeBuff");
                    mTpBuff = mObjBuff.GetComponent<TweenPosition>();
                }
                #endregion
            }
            #endregion

            #region ObjItemGet
            {
                mTpItemBox = ComponentUtil.GetComponent<TweenPosition>(ResName + "Sprite/ItemBoxPanel");
                mCloneObj = GameObject.Find(ResName + "Sprite/ItemBoxPanel/ItemBoxCon/ItemBoxGrid/ObjItemClone");
                // The grid origin is the template's position. The gaps are the offsets to the
                // NextX and NextY marker objects. For example, a template at (-300,100), NextX at
                // (-200,100) and NextY at (-300,0) give a gap of (100,-100).
                cItemStartPos.x = mCloneObj.transform.localPosition.x;
                cItemStartPos.y = mCloneObj.transform.localPosition.y;

                GameObject nextObj = GameObject.Find(ResName + "Sprite/ItemBoxPanel/ItemBoxCon/ItemBoxGrid/ObjItemNextX");
                cItemGap.x = nextObj.transform.localPosition.x - mCloneObj.transform.localPosition.x;
                nextObj = GameObject.Find(ResName + "Sprite/ItemBoxPanel/ItemBoxCon/ItemBoxGrid/ObjItemNextY");
                cItemGap.y = nextObj.transform.localPosition.y - mCloneObj.transform.localPosition.y;

                // The template is hidden, and each clone is switched on in SetItemBox.
                GameObjectUtil.SetGobjActive(mCloneObj, false);

                mGObj = gameObject;
            }
            #endregion

            #region EvtSelector
            {
                mObjEvtSelector = GameObject.Find(tRndPath + "ObjEvtSelector");
                mTpEvtSelector = mObjEvtSelector.GetComponent<TweenPosition>();

                mLblEvtSelInfo = ComponentUtil.GetComponent<UILabel>(tRndPath + "ObjEvtSelector/Conatiner/LblInfo");

                // Each slot is initialised before its fields are filled from BtnSel_0 to BtnSel_2.
                for(int i = 0; i < mEvtSelAy.Length; ++i)
                {
                    mEvtSelAy[i] = new EvtSelItem(true); 
                }

                for(int i = 0; i < mEvtSelAy.Length; ++i)
                {
                    mEvtSelAy[i].itemObj = GameObject.Find(tRndPath + "ObjEvtSelector/Conatiner/GridSelAll/BtnSel_" + i.ToString());
                    mEvtSelAy[i].lblText = ComponentUtil.GetComponent<UILabel>(tRndPath + "ObjEvtSelector/Conatiner/GridSelAll/BtnSel_" + i.ToString() + "/LblSelEvt");
                }

            }
            #endregion

            #region BtnEvent
            {
                AddBtnEvent(ResName + "ChanceEvtPanel/ObjChanceEvt/ObjChanceInfo/BtnOk", "BtnChanceEvtOkClick",0);
                AddBtnEvent(ResName + "CtrlPanel/BtnExit", "BtnExitClick",0);
                AddBtnEvent(ResName + "CtrlPanel/BtnTeam", "BtnPartyClick",0);
                AddBtnEvent(ResName + "CtrlPanel/BtnItem", "BtnGearClick",0);
                AddBtnEvent(ResName + "CtrlPanel/BtnInfo", "BtnInfoClick",0);
                AddBtnEvent(ResName + "BtnMenu", "BtnMenuClick",0);
                AddBtnEvent(tRndPath + "ObjBuff/LblBuff", "BtnBuffClick", 0);
                AddBtnEvent(tRndPath + "ObjBuff/BtnClose", "BtnCloseBuffClick", 0);
                AddBtnEvent(tRndPath + "ObjBuffSelector/Sel1", "BtnSelBuff1Click", 0);
                AddBtnEvent(tRndPath + "ObjBuffSelector/Sel2", "BtnSelBuff2Click", 0);
                AddBtnEvent(tRndPath + "ObjBuffSelector/BtnOk", "BtnSelBuffOkClick", 0);
                AddBtnEvent(ResName + "Sprite/ExploreConPanel/ImgBattleCoin", "BtnItemBoxClick", 0);
                AddBtnEvent(ResName + "Sprite/ItemBoxPanel/BtnClose", "BtnCloseItemBoxClick", 0);

                // BtnSelEvtClick takes a GameObject and parses its name, so these BtnSel_i names
                // must match what it expects.
                for(int i = 0; i < mEvtSelAy.Length; ++i)
                {
                    AddBtnEvent(tRndPath + "ObjEvtSelector/Conatiner/GridSelAll/BtnSel_" + i.ToString() , "BtnSelEvtClick", 0);
                }
            }
            #endregion

            // Input stays blocked after loading until something calls UnLock.
            GameObjectUtil.SetGobjActive(mScreenLock, true);
        }
    }
    /// <summary>
    /// Refreshes only when the panel is shown. The refresh is still skipped while mEnableUpdate is
    /// false.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if(isShow)
        {
            SetExploreData();
        }

    }
    #endregion

    #region Func
    /// <summary>
    /// Shows the full-screen blocker, so the buttons underneath cannot be pressed while a panel is
    /// busy.
    /// </summary>
    public void Lock()
    {
        GameObjectUtil.SetGobjActive(mScreenLock, true);
    }
    /// <summary>
    /// Hides the blocker again.
    /// </summary>
    public void UnLock()
    {
        GameObjectUtil.SetGobjActive(mScreenLock, false);
    }
    #endregion

    #region Interface and Public Property
    /// <summary>
    /// Write-only switch for the SetExploreData gate.
    /// </summary>
    public bool EnableUpdate { set { mEnableUpdate = value; } }

    /// <summary>
    /// Set to this component's GameObject in OnLoadComplete.
    /// </summary>
    public GameObject mGObj;
    #endregion

    #region Interface and Public Func
    
    /// <summary>
    /// Set Select Kind Chance
    /// </summary>
    public void OpenSelChanceEvt(TClientBlockEvt selEvt)
    {
        // Stored before the kind switch, so selector clicks act only once the event data is in
        // place.
        mTempSelChanceEvt = selEvt;
        mNowSelEvtType = EVTKIND_SELCHANCE;

        SetSelChanceEvt();
    }
    /// <summary>
    /// Public route into SetExploreData, so it is subject to the mEnableUpdate gate.
    /// </summary>
    public void UpdateUI()
    {
        SetExploreData();
    }
    // The map's resources and turns are shown with the rest of the explore data.
    public void UpdTurnCnt()
    {
        SetExploreData();
    }
    /// <summary>
    /// Unloads each cached Live2D model and empties the cache. It resets the current character id
    /// to 0, so the next chance event loads a character again, then clears the texture and drops
    /// the reference to it.
    /// </summary>
    public void UnLoad()
    {
        if (mL2DModelDic != null)
        {
            foreach (var charID in mL2DModelDic.Keys)
            {
                // The int key is cast to ushort and converts back to int for the lookup, so each
                // cached model is found.
                ushort key = (ushort)charID;
                mL2DModelDic[key].UnLoad();
            }
            mL2DModelDic.Clear();
        }
        mNowL2DModel = null;
        mNowChanceCharID = 0;

        if (mCharPic != null)
        {
            mCharPic.mainTexture = null;
        }
        mCharPic = null;
    }

    /// <summary>
    /// The fill is now/max as a float. For example, 30 of 120 gives 0.25. Float division means a
    /// maxAct of 0 gives a non-finite value rather than an exception.
    /// </summary>
    public void UpdateAP()
    {
        mLblAP.text = GData.mRoleData.nowAct.ToString();
        mImgBarAP.fillAmount = (float)GData.mRoleData.nowAct / (float)GData.mRoleData.maxAct;
    }

    /// <summary>
    /// Plays both stage name tweens forward together.
    /// </summary>
    public void PlayStageNameTween()
    {
        mTSStageName.PlayForward();
        mTAStageName.PlayForward();
    }
    #endregion
}

// Leaving a stage: the stage message 7/8, answered by NetMsg_007_008.
enum EGameProtocols : byte
{
    /// <summary>
    /// Cast to byte and used as the main id in SureExitStage.
    /// </summary>
    GAME_STAGE = 7
}

enum ELowerGameProtocols : byte
{
    /// <summary>
    /// Cast to byte and used as the sub id in SureExitStage.
    /// </summary>
    LGAME_EXIT = 8
}
