/*
 * Shows a panel of infirmary beds filled from GData.mInfirmaryDataList and counts each bed's
 * healing down every frame. OnShow sends a request to the server. ReviceServerData resets the
 * timers and slides the panel out with isClose false, and when that tween ends GetBedData runs.
 * GetBedData builds the beds, fills them through SetBedDataList, stamps mStartRestoreTicks, sets
 * mIsStart and slides the panel back in. Update then measures the seconds since that stamp against
 * each bed's recordTime and GetOnceTime to raise life and refresh the labels. Tapping a bed
 * (BetEvent) opens the bag, releases a healed character or offers an instant cure, and
 * SetInfirmaryTime stores the soonest remaining heal in GData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

using DG.Tweening;

public partial class UI_Infirmary : UISingleton<UI_Infirmary>
{
    private partial class InfirmaryBed
    {
        /// <summary>
        /// Key from mCharIdxList for the character in this bed; 0 for an empty bed.
        /// </summary>
        public int charIdx;
        /// <summary>
        /// Remaining heal seconds counted from mStartRestoreTicks, so Update gets the live
        /// remainder by subtracting the elapsed time; set to 0 once healing ends.
        /// </summary>
        public double recordTime;
        /// <summary>
        /// Last positive remainder shown on the label; SetInfirmaryTime and the early-leave message
        /// in BetEvent read it.
        /// </summary>
        public double mRestoreTime;
        /// <summary>
        /// Seconds needed to heal one life point.
        /// </summary>
        public double onceRestoreTime;
        public bool isEmpty;
        /// <summary>
        /// Becomes true when the countdown reaches zero; a tap on the bed then sends the character
        /// out.
        /// </summary>
        public bool isSucc;
        public GameObject bedObj;
        public TCharLvData charLvData;

        private UILabel timeL;
        private UILabel lifeL;
        private UITexture charT;

        /// <summary>
        /// Caches the bed's labels and texture by child name, so every bed object needs children
        /// named lb_time, lb_life and tx_char.
        /// </summary>
        public InfirmaryBed(GameObject aBedObj)
        {
            bedObj = aBedObj;
            timeL = ComponentUtil.GetChildComponentByName<UILabel>(aBedObj, "lb_time");
            lifeL = ComponentUtil.GetChildComponentByName<UILabel>(aBedObj, "lb_life");
            charT = ComponentUtil.GetChildComponentByName<UITexture>(aBedObj, "tx_char");
        }

        /// <summary>
        /// A bedState of 0 marks the bed as empty. A charMaxLife of 0 leaves the life label blank.
        /// </summary>
        public void SetBedData(byte bedState, int cIdx, double once, ushort cardId, double restoreTime, byte charLife, byte charMaxLife)
        {
            long lTicks;
            string _tmpstr;
            TimeSpan ts;
            DateTime nowTime;

            onceRestoreTime = once;
            charIdx = cIdx;

            if (charMaxLife > 0)
            {
                lifeL.text = charLife + "/" + charMaxLife;
            }
            else
            {
                lifeL.text = string.Empty;
            }

            if (bedState == 0)
            {
                isEmpty = true;
                isSucc = false;
                timeL.text = GFunction.GetCommStr((int)InfirmaryMiscKey.SPACE);
                CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(charT, DEFAULT_ICON_ID), false);
            }
            else
            {
                // An occupied bed whose restoreTime is 0 or less keeps its previous recordTime and
                // isSucc.
                if (restoreTime > 0)
                {
                    // mStartRestoreTicks is 0 until GetBedData has filled the beds, and each
                    // refresh (ReviceServerData) clears it again, so the server's remaining time
                    // is taken as given.
                    if (MonoSingleton<UI_Infirmary>.Inst.mStartRestoreTicks > 0)
                    {
                        nowTime = DateTime.Now;
                        // Shifts the server's remainder onto the shared start stamp: 10 s after
                        // the stamp, a server value of 100 becomes a recordTime of 90, and
                        // Update's subtraction of the same 10 s gives back 90.
                        lTicks = nowTime.Ticks - MonoSingleton<UI_Infirmary>.Inst.mStartRestoreTicks;
                        ts = new TimeSpan(lTicks);
                        recordTime = restoreTime - ts.TotalSeconds;
                    }
                    else
                    {
                        recordTime = restoreTime;
                    }

                    // The label shows the server's value rounded down. The full-width colon from
                    // GetFullTime is replaced with an ASCII colon.
                    _tmpstr = GFunction.GetFullTime((uint)Math.Floor(restoreTime));
                    _tmpstr = _tmpstr.Replace('：', ':');
                    timeL.text = _tmpstr;

                    isSucc = false;
                }
                isEmpty = false;
                GTextureSys.SetCharHeadTexEX(charT, cardId);
            }
        }

        public void SetCharLvData(ushort cLv)
        {
            // The Dictionary indexer throws KeyNotFoundException when the level is missing from
            // mCharLvDic.
            charLvData = GData.mCharLvDic[cLv];
        }

        public double GetOnceTime()
        {
            // Life is read from the live character. Each point Update adds moves the threshold
            // onceRestoreTime seconds later, so the next point comes one interval after the last.
            TCharacterData cData = GFunction.FindCharacterByIndex(charIdx);

            // Healing is linear: each missing life point costs onceRestoreTime seconds.
            // Seconds after mStartRestoreTicks when the next life point is due: the remaining time
            // minus the share of the points still missing after it. Example: recordTime 100,
            // once 30, max 5, life 2 gives 100 - 60 = 40.
            return (recordTime - (onceRestoreTime * (cData.BattleData().lifeVal - (byte)cData.life - 1)));
        }

        /// <summary>
        /// Update calls this every frame with the live remainder. A positive value updates the
        /// countdown and mRestoreTime. Zero or less marks the bed finished and shows the obtain
        /// text, and later frames stay finished.
        /// </summary>
        public void UpdateRestoreTime(double restoreTime)
        {
            string _tmpstr;

            if (restoreTime > 0)
            {
                mRestoreTime = restoreTime;
                _tmpstr = GFunction.GetFullTime((uint)Math.Floor(restoreTime));
                _tmpstr = _tmpstr.Replace('：', ':');
                timeL.text = _tmpstr;
            }
            else
            {
                isSucc = true;
                recordTime = 0;
                timeL.text = GFunction.GetCommStr((int)InfirmaryMiscKey.OBTAIN);
            }
        }

        public void UpdateLife(byte charLife, byte charMaxLife)
        {
            lifeL.text = charLife + "/" + charMaxLife;
        }

        public int GetNowLife()
        {
            // Expects the "life/max" text written by SetBedData or UpdateLife and returns the part
            // before the slash.
            string[] getLifeStr = lifeL.text.Split('/');

            int iLife = int.Parse(getLifeStr[0]);

            return iLife;
        }
    }

    /// <summary>
    /// Sector and protocol bytes that route the infirmary and product packets on mSODSocket.
    /// </summary>
    private enum PACKET_SECTOR : byte
    {
        SECTOR_INFIRMARY = 5,
        SECTOR_PRODUCT = 14
    }

    private enum PacketINFI_PROTOCOL : byte
    {
        STATE_CHANGE = 35,
        GET_MSG = 37
    }

    private enum ProductPacket : byte
    {
        OUTPUT_RESOURCE = 14
    }

    /// <summary>
    /// Text ids of the infirmary's own messages (the 5005x block of the common strings).
    /// </summary>
    private enum InfirmaryMiscKey
    {
        INSTANT = 50052,
        CHAR_CURECOST = 50055,
        OBTAIN = 50057,
        SPACE = 50059,
        SPACE_COUNT = 50060
    }

    /// <summary>
    /// Texture shown on an empty bed.
    /// </summary>
    private const string DEFAULT_ICON_ID = "CS10000";

    /// <summary>
    /// Slide duration, in seconds, passed to the DOTween move.
    /// </summary>
    private const float SPEED = 0.2f;

    //CHAR INFO
    private const float START_POS_Y = 140.0f;
    /// <summary>
    /// Bed i is placed at y = 140 - 90*i, so bed 2 sits at -40.
    /// </summary>
    private const int OBJ_SPACING = 90;

    /// <summary>
    /// Time stamp taken when SetInfirmaryTime stored a positive GData.mChkInfirmaryTime. It is
    /// static, so it survives the panel being destroyed.
    /// </summary>
    public static long mStaticChkInfirmaryTicks;
    /// <summary>
    /// Set when a tap on an empty bed opens the bag page.
    /// </summary>
    public static bool mIsGoToBag;


    /// <summary>
    /// The panel rests here when hidden. OnLoadComplete parks it here, and TweenMoveUI slides it to
    /// END_POS to show it.
    /// </summary>
    private readonly Vector3 START_POS = new Vector3(2100, 0, 0);
    private readonly Vector3 END_POS = Vector3.zero;

    /// <summary>
    /// Shared reference clock for every bed countdown. It is 0 until GetBedData stamps it after
    /// filling the beds.
    /// </summary>
    private long mStartRestoreTicks = 0;

    private int mBedCount;

    private bool mIsStart = false;

    private List<InfirmaryBed> mBedObjList = new List<InfirmaryBed>();
    /// <summary>
    /// Keys of mInfirmaryDataList in enumeration order. Bed i shows the entry under key i, and
    /// Update and BetEvent index it the same way.
    /// </summary>
    private List<int> mCharIdxList = new List<int>();

    GameObject mSampleBed;
    GameObject mListObj;

    UILabel mBedCountLabel;

    /// <summary>
    /// Names the clone after its index so BetEvent can parse the slot back from the tapped object.
    /// </summary>
    GameObject CreateBedObj(GameObject mObj, GameObject parentObj, int idx)
    {
        GameObject tempObj = (GameObject)Instantiate(mObj);
        TransformUtil.SetParent(tempObj, parentObj);

        tempObj.transform.localPosition = new Vector3(0, START_POS_Y - (OBJ_SPACING * idx), 0);
        tempObj.name = idx.ToString();

        return tempObj;
    }

    IEnumerator GetBedData()
    {
        InfirmaryBed bedData;
        GameObject tempBedObj;

        // The bed count comes from param1 of facility 3 at the current infirmary level.
        TFacilityLevel facData = GFunction.GetFacilityLevelData(3, GData.InfirmaryLevel);
        mBedCount = facData.param1;

        mCharIdxList.Clear();
        foreach (KeyValuePair<int, TInfirmaryData> pair in GData.mInfirmaryDataList)
        {
            mCharIdxList.Add(pair.Key);
        }

        // Beds are built only on the first call and reused on later refreshes.
        if (mBedObjList.Count <= 0)
        {
            for (int i = 0; i < mBedCount; i++)
            {
                tempBedObj = null;
                tempBedObj = CreateBedObj(mSampleBed, mListObj, i);

                bedData = new InfirmaryBed(tempBedObj);

                AddBtnEvent(bedData.bedObj, "BetEvent", 0);

                mBedObjList.Add(bedData);
            }
        }

        // Hides the template once the clones exist.
        GameObjectUtil.SetGobjActive(mSampleBed, false);

        SetBedDataList();

        // Stamped only after SetBedDataList, so SetBedData still saw 0 and took the server times
        // as given.
        mStartRestoreTicks = DateTime.Now.Ticks;

        // DateTime.Now.Ticks is never negative, so the loop yields exactly one frame before the
        // countdown and the slide-in start.
        do
        {
            yield return null;
        }
        while (mStartRestoreTicks < 0);

        mIsStart = true;
        TweenMoveUI(true);
    }

    void GetServerInfirmaryData()
    {
        PacketData packet;

        packet = new PacketData();
        // Asks for the infirmary contents and registers a wait for the GET_MSG reply.
        packet.SendMsg((byte)PACKET_SECTOR.SECTOR_INFIRMARY, (byte)PacketINFI_PROTOCOL.GET_MSG, false);

        GData.mSODSocket.StartWaitServer((byte)PACKET_SECTOR.SECTOR_INFIRMARY, (byte)PacketINFI_PROTOCOL.GET_MSG);
    }

    void SendServerLeaveInfirmary(int aIdx)
    {
        TCharacterData data = GFunction.FindCharacterByIndex(aIdx);

        PacketData packet = new PacketData();
        // STATE_CHANGE payload: a leading byte 1, then the character's bag order, bag index and
        // card id.
        packet.Push((byte)1);
        packet.Push((byte)data.BagOrder);
        packet.Push((byte)data.BagIndex);
        packet.Push((ushort)data.CardID);

        packet.SendMsg((byte)PACKET_SECTOR.SECTOR_INFIRMARY, (byte)PacketINFI_PROTOCOL.STATE_CHANGE, false);

        GData.mSODSocket.StartWaitServer((byte)PACKET_SECTOR.SECTOR_INFIRMARY, (byte)PacketINFI_PROTOCOL.STATE_CHANGE);
    }

    void SetBedDataList()
    {
        double tempRestoreTime = 0;
        int tempcIdx = 0;
        byte tempBedState = 0;
        ushort tempCardID = 0;
        double tempOnceTime = 0;

        byte tempCharLife = 0;

        TCharacterData cData;
        TBattleCharData tbData;
        TInfirmaryData infData;

        // Shows free beds against total beds; with 5 beds and 2 entries the format gets 3 and 5.
        mBedCountLabel.text = string.Format(GFunction.GetCommStr((int)InfirmaryMiscKey.SPACE_COUNT), mBedCount - GData.mInfirmaryDataList.Count, mBedCount);

        for (int i = 0; i < mBedCount; i++)
        {
            tempBedState = 0;
            tempcIdx = 0;
            tempCardID = 0;
            tempRestoreTime = 0;
            tempOnceTime = 0;
            tempCharLife = 0;

            // Fresh placeholders on each pass, so an empty bed does not carry the previous
            // character's data.
            cData = new TCharacterData(true);
            tbData = new TBattleCharData(true);

            // Slots past the number of entries, and entries whose charIdx is -1, stay empty with
            // state 0.
            if (GData.mInfirmaryDataList.Count > 0 && i < GData.mInfirmaryDataList.Count)
            {
                infData = GData.mInfirmaryDataList[mCharIdxList[i]];

                if (infData.charIdx != -1)
                {
                    tempBedState = 1;

                    cData = GFunction.FindCharacterByIndex(infData.charIdx);
                    tbData = cData.BattleData();

                    // The bed stores the dictionary key, not infData.charIdx. GetOnceTime and
                    // BetEvent look the character up by this key.
                    tempcIdx = mCharIdxList[i];
                    tempCardID = (ushort)cData.CardID;

                    tempOnceTime = infData.onceRestoreTime;
                    tempRestoreTime = infData.restoreTime;

                    tempCharLife = infData.charLife;
                }
            }

            mBedObjList[i].SetBedData(tempBedState, tempcIdx, tempOnceTime, tempCardID, tempRestoreTime, tempCharLife, tbData.lifeVal);

            if ((ushort)cData.Level > 0)
            {
                mBedObjList[i].SetCharLvData((ushort)cData.Level);
            }
        }
    }

    /// <summary>
    /// isShow picks the target position. When the tween ends, isClose false reloads the beds
    /// through GetBedData. isClose true with a hide destroys the panel. isClose true with a show
    /// does nothing more.
    /// </summary>
    void TweenMoveUI(bool isShow, bool isClose = true)
    {
        Vector3 endPos;

        if (isShow)
        {
            endPos = END_POS;
        }
        else
        {
            endPos = START_POS;
        }

        DOTweentUtil.LocalMove(gameObject, endPos, SPEED, () =>
        {
            if (!isClose)
            {
                CoroutineManager.StartCoroutineEx(GetBedData());
            }
            else
            {
                if (!isShow)
                {
                    UISingleton<UI_Infirmary>.CloseAndDestroy();
                }
            }
        });
    }

    void BetEvent(GameObject aBed)
    {
        int idx = 0;
        InfirmaryBed data = null;
        string name = string.Empty;
        TCharacterData cdata;

        // A name that is not a number is ignored, since the slot index comes from CreateBedObj's
        // naming.
        if (!int.TryParse(aBed.gameObject.name, out idx))
        {
            return;
        }

        if (mBedObjList[idx].isEmpty)
        { //무료 가방으로 보내기
            // The flag is set before the bag page opens and this panel is destroyed.
            mIsGoToBag = true;
            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.BAG, delegate
            {
                MonoSingleton<UI_Bag2>.Inst.Value_Infirmary();
            }, delegate
            {
                UISingleton<UI_Bag2>.CloseAndDestroy();
            });
            UISingleton<UI_Infirmary>.CloseAndDestroy();
            return;
        }

        for (int i = 0; i < mBedObjList.Count; i++)
        {
            // Finds the bed holding this slot's key. Bed i is filled with mCharIdxList[i], so this
            // is normally the tapped bed itself.
            if (mBedObjList[i].charIdx == mCharIdxList[idx])
            {
                data = mBedObjList[i];
                break;
            }
        }

        if (data.isSucc)
        { //치료 마친 케릭터 보내기
            SendServerLeaveInfirmary(mCharIdxList[idx]);
            return;
        }

        //치료 중 이면 즉시회복
        cdata = GFunction.FindCharacterByIndex(mCharIdxList[idx]);
        // The first callback checks crystals and sends the OUTPUT_RESOURCE request. The second, if
        // the character has at least one life, asks again with the remaining time and can send the
        // character out early.
        name = GFunction.GetCharName((ushort)cdata.BattleData().charID);
        MonoSingleton<UI_MsgBoxTitle>.Inst.ShowTitleMsgBox(GFunction.GetCommStr((int)InfirmaryMiscKey.INSTANT), string.Format(GFunction.GetCommStr((int)InfirmaryMiscKey.CHAR_CURECOST), 1, name), (int[] a) =>
        {
            PacketData packet;

            // Stops without sending when IsCrystalEnough reports too few crystals.
            if (!GFunction.IsCrystalEnough(1, null, null, EProductType.All, string.Empty))
            {
                return;
            }

            packet = new PacketData();
            packet.Push((ushort)9);
            packet.Push((uint)1);
            packet.Push((byte)cdata.BagOrder);
            packet.Push((byte)cdata.BagIndex);

            packet.SendMsg((byte)PACKET_SECTOR.SECTOR_PRODUCT, (byte)ProductPacket.OUTPUT_RESOURCE, false);

            GData.mSODSocket.StartWaitServer((byte)PACKET_SECTOR.SECTOR_PRODUCT, (byte)ProductPacket.OUTPUT_RESOURCE);

        }, (int[] b) =>
        {
            if (mBedObjList[idx].GetNowLife() > 0)
            {
                MonoSingleton<UI_MsgBoxTitle>.Inst.ShowTitleMsgBox(GFunction.GetCommStr(50053), string.Format(GFunction.GetCommStr(50056), GFunction.GetFullTime((uint)Math.Floor(data.mRestoreTime)), name), (int[] c) =>
                {
                    SendServerLeaveInfirmary(mCharIdxList[idx]);
                }, null);
            }
        });
    }
    #region BATTERY
    /// <summary>
    /// Caches the count label, the bed template and the list parent, then parks the panel at
    /// START_POS so that the first show slides in.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mBedCountLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "lb_maxBed_Count");
        mSampleBed = GameObjectUtil.FindChildGameObjectByName(gameObject, "sampleBed");
        mListObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "bedList");

        gameObject.transform.localPosition = START_POS;
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // The beds are not drawn here but later, through ReviceServerData and GetBedData.
            GetServerInfirmaryData();
            UI_NoviceTeaching.CheckFirstTimeTeachCompletion(212);
        }
    }
    #endregion
    #region PUBLIC
    public void OpenInfirmary()
    {
        Show(true);
    }

    /// <summary>
    /// Stores the soonest remaining heal before sliding out; TweenMoveUI then destroys the panel.
    /// </summary>
    public void CloseInfirmary()
    {
        SetInfirmaryTime();
        TweenMoveUI(false, true);
    }

    /// <summary>
    /// Clearing mStartRestoreTicks makes SetBedData take the new server times as given. mIsStart
    /// false pauses Update until GetBedData restarts it.
    /// </summary>
    public void ReviceServerData()
    {
        mCharIdxList.Clear();

        mIsStart = false;
        mStartRestoreTicks = 0;

        TweenMoveUI(false, false);
    }

    /// <summary>
    /// An open panel uses each bed's live mRestoreTime where recordTime is not negative. Otherwise
    /// the raw restoreTime values in GData are used.
    /// </summary>
    public static void SetInfirmaryTime()
    {
        List<int> tempRestoreTime = new List<int>();
        long tempTime = 0;

        if (GData.mInfirmaryDataList.Count <= 0)
        {
            return;
        }

        if (UI_Infirmary.IsExist)
        {
            foreach (UI_Infirmary.InfirmaryBed bedData in MonoSingleton<UI_Infirmary>.Inst.mBedObjList)
            {
                if (bedData.recordTime >= 0)
                {
                    tempRestoreTime.Add((int)bedData.mRestoreTime);
                }
            }
        }
        else
        {
            foreach (KeyValuePair<int, TInfirmaryData> pair in GData.mInfirmaryDataList)
            {
                tempRestoreTime.Add(pair.Value.restoreTime);
            }
        }

        // After sorting ascending, the first value above zero is the soonest heal to
        // finish.
        tempRestoreTime.Sort();

        // Values 0, 45 and 120 give 45. If none is above zero, mChkInfirmaryTime keeps its
        // previous value.
        if (tempRestoreTime.Count > 0)
        {
            for (int i = 0; i < tempRestoreTime.Count; i++)
            {
                if (tempRestoreTime[i] > 0)
                { 
                    GData.mChkInfirmaryTime = tempRestoreTime[i];
                    break;
                }
            }
        }

        if (GData.mChkInfirmaryTime > 0)
        {
            tempTime = DateTime.Now.Ticks;

            // The stamp lets later code measure time against the stored remainder.
            mStaticChkInfirmaryTicks = tempTime;
        }
    }
    #endregion

    #region DOUBLE_UPDATE

    void Update()
    {
        long lTicks;

        TimeSpan ts;

        TCharacterData cData;
        TBattleCharData tbData;

        DateTime nowTime;

        TInfirmaryData infData;

        // Loops over the entry count and reads beds and mCharIdxList at the same index. It only
        // runs after GetBedData sets mIsStart.
        if (mIsStart && GData.mInfirmaryDataList.Count > 0)
        {
            for (int i = 0; i < GData.mInfirmaryDataList.Count; i++)
            {
                nowTime = DateTime.Now;
                lTicks = nowTime.Ticks - mStartRestoreTicks;
                ts = new TimeSpan(lTicks);

                if (!mBedObjList[i].isEmpty)
                {
                    infData = GData.mInfirmaryDataList[mCharIdxList[i]];

                    cData = GFunction.FindCharacterByIndex(infData.charIdx);
                    tbData = cData.BattleData();

                    //치료시간을 제외한 시간이 치료 소모 체력 비례 한 값과 비교 위해 해당 연산
                    if (ts.TotalSeconds > mBedObjList[i].GetOnceTime() && (byte)cData.life < tbData.lifeVal)
                    {
                        // Adds at most one life point per bed per frame. GetOnceTime then moves
                        // the next threshold later.
                        cData.life = (ObscuredByte)((byte)cData.life + 1);
                        mBedObjList[i].UpdateLife((byte)cData.life, tbData.lifeVal);
                    }

                    //회복시간이 되었나 아닌가 check
                    if (ts.TotalSeconds > mBedObjList[i].recordTime)
                    {
                        // Once the full countdown has passed, life jumps straight to max.
                        cData.life = (ObscuredByte)(tbData.lifeVal);
                        mBedObjList[i].UpdateLife((byte)cData.life, tbData.lifeVal);
                    }
                }

                // Passes the live remainder: a recordTime of 90 after 30 s elapsed shows 60. At 0
                // or below the bed switches to finished.
                mBedObjList[i].UpdateRestoreTime(mBedObjList[i].recordTime - ts.TotalSeconds);
            }
        }
    }
    #endregion
}
