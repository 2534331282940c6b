/*
 * Saves the adventure-map state of a stage to a per-server slot file, restores state from a
 * reader, and sets up the map manager. SaveStageAdvData writes a flat sequence of values through
 * PacketData: player and stage ID, turn data, positions, resources, walked tiles, event
 * components, event characters, got items, buffs, debuffs and pending steps. Values are read back
 * by position, so changing the order or width of any pushed value changes what every later read
 * gets. ReadStageAdvData checks the slot's header against the logged-in player and current stage
 * before starting a load coroutine, and LoadSaveAdv rebuilds lists and positions from a reader.
 * Init builds the map from a prefab and allocates the shared lists only on the adventure map, then
 * either resumes the slot when allowInit is set or writes a fresh one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class GStageAdvMgr : MonoBehaviour
{
    /// <summary>
    /// Runs the extra action tied to an effect ID. 2002 calls PreviewBlock and 2003 calls
    /// PlayerRndTransmission, each with the first two parameters, so effPraAy needs at least two
    /// entries for these IDs. Any other ID does nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ProcSpecialEff(ushort effID, ushort[] effPraAy) //효과 사용시 부가 기능
    {
        switch (effID)
        {
            case 2002:
                {
                    PreviewBlock(effPraAy[0], effPraAy[1]);
                    break;
                }
            case 2003:
                {
                    PlayerRndTransmission(effPraAy[0], effPraAy[1]);
                    break;
                }
        }
    }

    /// <summary>
    /// Overwrites the slot file with the current map state, or with an empty record when not on the
    /// adventure map. saveState selects which of two positions and resource sets are written, and
    /// whether pending steps and the battle result are appended.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SaveStageAdvData(EStageSaveState saveState)
    {
        PacketData sendData = new PacketData();
        // Outside the adventure map the slot gets a single zero uint, so any earlier slot is
        // replaced and a later header check reads player ID 0.
        if (!GStageMgr.mNowInAdvMap)
        {
            sendData.Push((uint)0);
            sendData.SaveToFile(RMSGlobal.GetDLFileSavePath(RMSGlobal.SVR_PK + "stageslot.ndt"));
            return;
        }

        // The header is player ID, then stage ID; ReadStageAdvData reads exactly these two values
        // before deciding to load.
        sendData.Push((uint)GData.mPlayerLoginInfo.playerID);
        sendData.Push(GStageMgr.StageID);
        sendData.Push((byte)saveState);
        sendData.Push(mNowMainEvtIdx);
        sendData.Push(mNowTurn);
        sendData.Push(mNowNpcIdx);
        sendData.Push((byte)mNowTrigType);

        // The last position is always written first, followed by a second position pair chosen
        // below.
        sendData.Push((byte)mPlayer.LastNowPos.pX);
        sendData.Push((byte)mPlayer.LastNowPos.pY);
        // When the player has moved during its own turn and this is a plain map save, the second
        // pair repeats the last position and the resources kept before the move (mOldResAy) are
        // written, so the save holds the state from before that move. Otherwise the current
        // position and current resources are written.
        if (IsPlayerTurn && mPlayer.IsMoved && saveState == EStageSaveState.AdvMap)
        {
            sendData.Push((byte)mPlayer.LastNowPos.pX);
            sendData.Push((byte)mPlayer.LastNowPos.pY);

            // The kept values are stored shifted by CHECK_PLUS, subtracted from the first and
            // added to the second; LoadSaveAdv adds and subtracts it back in the opposite
            // direction.
            sendData.Push((int)mOldResAy[0] - CHECK_PLUS); //원본 값
            sendData.Push((int)mOldResAy[1] + CHECK_PLUS); //원본 값
        }
        else
        {
            sendData.Push((byte)mPlayer.NowPos.pX);
            sendData.Push((byte)mPlayer.NowPos.pY);

            sendData.Push((int)mRoleStageData.resNowAy[0]);
            sendData.Push((int)mRoleStageData.resNowAy[1]);
        }

        // Walked tiles come as a ushort count followed by two ints per tile; AddWalkedPos keeps
        // each tile at most once.
        sendData.Push((ushort)mWalkedListDic.Count);
        foreach (var pos in mWalkedListDic.Values)
        {
            sendData.Push((int)pos.pX);
            sendData.Push((int)pos.pY);
        }

        // Each component starts with its event type byte. Fixed components then write only their
        // ID as a ushort; random ones write their position and then data that depends on the type.
        sendData.Push((ushort)mEvtCompDic.Count);
        foreach (var item in mEvtCompDic.Values)
        {
            sendData.Push((byte)item.BlkEvt.evtType);
            if (!item.IsRndEvt)
            {
                sendData.Push((ushort)item.ID);
                continue;
            }

            sendData.Push((byte)item.NowPos.pX);
            sendData.Push((byte)item.NowPos.pY);

            // SelChance writes praVal1 and then praID, isAdd and reward for every item slot, so
            // the record's length grows with itemDataAy.Length.
            if (item.BlkEvt.evtType == (byte)EStageEvtKind.SelChance)
            {
                sendData.Push((ushort)item.BlkEvt.praVal1); //param1
                for (int j = 0; j < item.BlkEvt.itemDataAy.Length; j++)
                {
                    sendData.Push(item.BlkEvt.itemDataAy[j].praID);
                    sendData.Push(item.BlkEvt.itemDataAy[j].isAdd);
                    sendData.Push(item.BlkEvt.itemDataAy[j].rewardItem); //item
                }
            }
            else if (item.BlkEvt.evtType == (byte)EStageEvtKind.Chance)
            {
                // Chance writes praVal1 as a ushort and praVal2 as a byte, plus the reward of the
                // first slot only. Any type other than these three writes nothing after the
                // position.
                sendData.Push((ushort)item.BlkEvt.praVal1);
                sendData.Push((byte)item.BlkEvt.praVal2);
                sendData.Push(item.BlkEvt.itemDataAy[0].rewardItem);
            }
            else if (item.BlkEvt.evtType == (byte)EStageEvtKind.RewardBox)
            {
                // RewardBox keeps praVal1 in a byte, so only values 0 to 255 survive the save.
                sendData.Push((byte)item.BlkEvt.praVal1);
                sendData.Push(item.BlkEvt.itemDataAy[0].rewardItem);
            }
        }

        //npc Or Chance 등
        sendData.Push((byte)mEvtNpcList.Count);
        // The character list includes the player, which Init adds first, and its count is written
        // as a byte; StageDB.CHAR_STAGE_MAX keeps it within 255.
        for (int i = 0; i < mEvtNpcList.Count; i++)
        {
            sendData.Push((byte)mEvtNpcList[i].LastNowPos.pX);
            sendData.Push((byte)mEvtNpcList[i].LastNowPos.pY);
            // This mirrors the player rule: a character that moved during the other side's turn in
            // a plain map save is stored at its last position twice, otherwise at last and current
            // position.
            if (!IsPlayerTurn && mEvtNpcList[i].IsMoved
                && saveState == EStageSaveState.AdvMap)
            {
                sendData.Push((byte)mEvtNpcList[i].LastNowPos.pX);
                sendData.Push((byte)mEvtNpcList[i].LastNowPos.pY);
            }
            else
            {
                sendData.Push((byte)mEvtNpcList[i].NowPos.pX);
                sendData.Push((byte)mEvtNpcList[i].NowPos.pY);
            }

            sendData.Push((byte)(mEvtNpcList[i].Visible ? 1 : 0)); //true일 경우 표시됨
            sendData.Push(mEvtNpcList[i].BlkEvt.evtType);

            // Random characters store their battle data as charID, npcType, battleID and
            // moveRange; fixed ones store only their ID.
            if (mEvtNpcList[i].IsRndEvt == true)
            {
                sendData.Push(mEvtNpcList[i].BlkEvt.battleData.charID);
                sendData.Push(mEvtNpcList[i].BlkEvt.battleData.npcType);
                sendData.Push(mEvtNpcList[i].BlkEvt.battleData.battleID);
                sendData.Push(mEvtNpcList[i].BlkEvt.battleData.moveRange);
            }
            else
            {
                sendData.Push((ushort)mEvtNpcList[i].ID);
            }
        }

        // Each got item is written as posX, posY, evtIdx, selIdx and the reward, after a ushort
        // count.
        sendData.Push((ushort)mItemGotList.Count);
        for (var i = 0; i < mItemGotList.Count; i++)
        {
            sendData.Push(mItemGotList[i].posX);
            sendData.Push(mItemGotList[i].posY);
            sendData.Push(mItemGotList[i].evtIdx);
            sendData.Push(mItemGotList[i].selIdx);
            sendData.Push(mItemGotList[i].itemReward);
        }

        // Buffs and then debuffs follow, each as a ushort count and then the entries themselves.
        sendData.Push((ushort)mBuffList.Count); //count
        for (var i = 0; i < mBuffList.Count; i++)
        {
            sendData.Push(mBuffList[i]);
        }

        sendData.Push((ushort)mDeBuffList.Count);
        for (var i = 0; i < mDeBuffList.Count; i++)
            sendData.Push(mDeBuffList[i]);

        // Pending steps are written only for battle saves that still have steps left after
        // mNowProcEvtIdx. For example, with 5 steps and index 2 the count is 3 and steps 2, 3 and
        // 4 are written. Every other save writes a zero count, so a count value is always present.
        if ((saveState == EStageSaveState.AdvMapBattle || saveState == EStageSaveState.AdvMapBattleEnd)
            && mProcEvtList.Count - mNowProcEvtIdx > 0)
        {
            sendData.Push((ushort)(mProcEvtList.Count - mNowProcEvtIdx)); //count
            for (var i = mNowProcEvtIdx; i < mProcEvtList.Count; i++)
            {
                sendData.Push(mProcEvtList[i].procType);
                sendData.Push(mProcEvtList[i].procPra1);
                sendData.Push(mProcEvtList[i].procPra2);
                sendData.Push(mProcEvtList[i].itemData);
            }
        }
        else
        {
            sendData.Push((ushort)0);
        }

        // Only battle-end saves append the battle result as a final byte.
        if (saveState == EStageSaveState.AdvMapBattleEnd)
        {
            sendData.Push((byte)GStageMgr.mBattleWinLose);
        }

        sendData.SaveToFile(RMSGlobal.GetDLFileSavePath(RMSGlobal.SVR_PK + "stageslot.ndt"));

    }

    /// <summary>
    /// Returns false when the slot's player ID or stage ID differs from the current one. Otherwise
    /// it starts LoadStepData with the reader, which has already consumed those two values, and
    /// returns true without waiting for the load to finish.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool ReadStageAdvData()
    {
        PacketData readData;
        int tmpStgID;
        uint tmpPlayerID;

        readData = new PacketData();
        readData.ReadFromFile(RMSGlobal.GetDLFileSavePath(RMSGlobal.SVR_PK + "stageslot.ndt"));

        tmpPlayerID = readData.Get<uint>();
        tmpStgID = readData.Get<int>();

        if (tmpPlayerID != GData.mPlayerLoginInfo.playerID)
        {
            return false;
        }

        if (tmpStgID != GStageMgr.StageID)
        {
            return false;
        }

        CoroutineManager.StartCoroutineEx(LoadStepData(readData));

        return true;
    }

    /// <summary>
    /// Coroutine that locks the explore UI, reloads the Stage level and then reads the state back
    /// in a fixed order, finishing by showing either the map or the explore UI.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private IEnumerator LoadSaveAdv(PacketData saveData)
    {
        PacketData readData = saveData;
        MonoSingleton<UI_Explore>.Inst.Lock();

        yield return StartCoroutine(GTransitionMgr.LoadLevelAsync("Stage", 1.0f, 1.0f, true));


        int dataCnt;
        byte readType;

        // C# evaluates arguments left to right, so the first byte read becomes X and the second Y;
        // the facing direction is left as it is.
        mPlayer.SetPos(readData.Get<byte>(), readData.Get<byte>(), mPlayer.DirKind);
        mNowMainEvtIdx = readData.Get<int>();
        EStageSaveState saveState = (EStageSaveState)readData.Get<byte>();
        // This reverses the CHECK_PLUS shift applied when the kept resources were saved.
        mOldResAy[0] = (ObscuredInt)(readData.Get<int>() + CHECK_PLUS);
        mOldResAy[1] = (ObscuredInt)(readData.Get<int>() - CHECK_PLUS);

        mRoleStageData.resNowAy[0] = (ObscuredInt)readData.Get<int>();
        mRoleStageData.resNowAy[1] = (ObscuredInt)readData.Get<int>();


        mNowTurn = readData.Get<int>();

        // Characters and components are read only for saves other than a plain map save; for a
        // plain map save the reader moves straight on to the step count.
        if (saveState != EStageSaveState.AdvMap)
        {
            dataCnt = readData.Get<byte>();
            // Entries are matched to mEvtNpcList by index, so the list must already hold at least
            // dataCnt characters, in the order they were saved.
            for (var i = 0; i < dataCnt; i++)
            {
                mEvtNpcList[i].Visible = readData.Get<byte>() == 1;
                mEvtNpcList[i].IsMoved = readData.Get<byte>() == 1;
                mEvtNpcList[i].NowPos.pX = readData.Get<byte>();
                mEvtNpcList[i].NowPos.pY = readData.Get<byte>();
                mEvtNpcList[i].LastNowPos.pX = readData.Get<byte>();
                mEvtNpcList[i].LastNowPos.pY = readData.Get<byte>();

                // Random characters are only placed again at their restored NowPos through
                // SetStageBlock with move set.
                if (mEvtNpcList[i].IsRndEvt == true)
                {
                    SetStageBlock(mEvtNpcList[i], move: true);
                }
                else
                {
                    // In this branch saveState is never AdvMap because of the outer check, so only
                    // IsMoved decides whether event data follows.
                    if (mEvtNpcList[i].IsMoved == true
                        || saveState == EStageSaveState.AdvMap)
                    {
                        // For a monster, npcType, charID, battleID and moveRange are read, then
                        // SetBattleData runs with Boss and isSetChar false, which takes the battle
                        // ID and move range from random battle praVal1 and keeps the character. An
                        // index out of range leaves them unchanged.
                        readType = readData.Get<byte>();
                        if (readType == (byte)EStageEvtKind.Monster)
                        {
                            mEvtNpcList[i].BlkEvt.battleData.npcType = readData.Get<byte>();
                            mEvtNpcList[i].BlkEvt.battleData.charID = readData.Get<ushort>();
                            mEvtNpcList[i].BlkEvt.battleData.battleID = readData.Get<ushort>();
                            mEvtNpcList[i].BlkEvt.battleData.moveRange = readData.Get<byte>();
                            var blk = mEvtNpcList[i].BlkEvt;
                            var tmpBattleAy = blk.battleData;
                            TResManager.SetBattleData(EBattleSceneSetType.Boss, ref tmpBattleAy, blk.praVal1, false);
                        }
                        else if (readType == (byte)EStageEvtKind.RewardBox)
                        {
                            mEvtNpcList[i].BlkEvt.praVal1 = readData.Get<byte>();
                        }
                        else if (readType == (byte)EStageEvtKind.Chance)
                        {
                            mEvtNpcList[i].BlkEvt.praVal1 = readData.Get<ushort>();
                            mEvtNpcList[i].BlkEvt.praVal2 = readData.Get<byte>();
                        }
                        else if (readType == (byte)EStageEvtKind.SelChance)
                        {
                            mEvtNpcList[i].BlkEvt.praVal1 = readData.Get<ushort>();
                        }

                        // After the fields that depend on the type, praID and isAdd are read for
                        // every item slot, whatever the type.
                        for (int j = 0; j < mEvtNpcList[i].BlkEvt.itemDataAy.Length; j++)
                        {
                            mEvtNpcList[i].BlkEvt.itemDataAy[j].praID = readData.Get<ushort>();
                            mEvtNpcList[i].BlkEvt.itemDataAy[j].isAdd = readData.Get<byte>();
                        }

                        // UpdateAll runs only after every field of this character has been set.
                        mEvtNpcList[i].UpdateAll();
                    }
                }
            }

            // Each component starts with its type and a flag byte; the flag is stored as isAdd of
            // the first item slot.
            dataCnt = readData.Get<ushort>();
            for (var i = 0; i < dataCnt; i++)
            {
                readType = readData.Get<byte>();
                byte fnt = readData.Get<byte>();


                TClientBlockEvt evtBlk;
                // Each entry gets a new component whose empty Chance block has two item slots, so
                // indexes 0 and 1 exist before they are filled.
                Com_StageEvtComp tmpEvt = new Com_StageEvtComp();
                SetStageCompBlock(tmpEvt, true);

                evtBlk = tmpEvt.BlkEvt;
                evtBlk.itemDataAy[0].isAdd = fnt;


                if (readType == (byte)EStageEvtKind.SelChance)
                {
                    evtBlk.praVal1 = readData.Get<ushort>(); //param1
                    for (int j = 0; j < evtBlk.itemDataAy.Length; j++)
                    {
                        evtBlk.itemDataAy[j].praID = readData.Get<ushort>();
                    }
                }
                else if (readType == (byte)EStageEvtKind.RewardBox)
                {
                    evtBlk.praVal1 = readData.Get<byte>();
                }
                else if (readType == (byte)EStageEvtKind.Chance)
                {
                    evtBlk.itemDataAy[0].rewardItem = readData.Get<TCommItemData>(evtBlk.itemDataAy[0].rewardItem);
                }
                else
                {
                    evtBlk.itemDataAy[0].rewardItem = readData.Get<TCommItemData>(evtBlk.itemDataAy[0].rewardItem);
                }

                // A following type of 0 means a fixed component: its ID is read and SetStageBlock
                // fills it from the stage data. RewardBox reads an index and prepares the forced
                // reward box instead. In both cases the position comes next.
                byte tmpType = readData.Get<byte>();
                if (tmpType == 0)
                {
                    tmpEvt.ID = readData.Get<ushort>();
                    SetStageBlock(tmpEvt, null);
                }
                else if (tmpType == (byte)EStageEvtKind.RewardBox)
                {
                    AddForceRndRewardBox(readData.Get<byte>());
                }

                tmpEvt.NowPos.pX = readData.Get<byte>();
                tmpEvt.NowPos.pY = readData.Get<byte>();
                tmpEvt.UpdateAll();
            }

            mEvtNpcList.Append(mEvtCompDic);
        }

        int trigType;
        Com_StageEvtComp tmpEvtComp;
        // Steps are rebuilt from scratch. Each entry is an int type, two int parameters and a
        // ulong.
        mProcEvtList.Clear();
        dataCnt = readData.Get<ushort>();
        for (var i = 0; i < dataCnt; i++)
        {
            trigType = readData.Get<int>();
            int param1 = readData.Get<int>();
            int param2 = readData.Get<int>();
            ulong parInt64 = readData.Get<ulong>();

            // A selection step takes the pending forced reward box, or a new one built from index
            // 0, and stores param1 as its type and param2 as praVal2. It is skipped if the box's
            // first slot is already added or a got item has evtIdx equal to param2. mItemGotList
            // is only filled further down, so this check sees only entries already in the list.
            if (trigType == (int)EProcType.SelChance) //선택지 이벤트 등록
            {
                int tmpType = param1;
                tmpEvtComp = GetRndRewardForced();

                tmpEvtComp.BlkEvt.evtType = (byte)param1;
                tmpEvtComp.BlkEvt.praVal2 = param2;

                if (tmpEvtComp.BlkEvt.itemDataAy[0].isAdd == 1 ||
                    mItemGotList.FindIndex(compare: item => item.evtIdx == param2) != -1)
                {
                    continue;
                }
                AddProcEvt((EProcType)trigType, tmpType, tmpEvtComp.BlkEvt.itemDataAy[0].praID, tmpEvtComp.BlkEvt);
            }
            else if (trigType == (int)EProcType.NpcAddReward) //아이템 GET
            {
                // An item step locks item param1 under key parInt64 at the current step index,
                // gives the player follow item param2, and registers the step with that index and
                // item.
                var tmpPlLock = new TPClientlock(mNowProcEvtIdx, param1, parInt64);
                mPlayer.FollowItemAdd((ushort)param2);
                AddProcEvt((EProcType)trigType, tmpPlLock);
            }
            else if (trigType == (int)EProcType.InitAdvMap)
            {
                // InitAdvMap empties the step list and ends the loop, so no later step entries are
                // processed.
                ClearProcEvtList();
                break;
            }
            else
            {
                AddProcEvt((EProcType)trigType, param1, param2, parInt64);
            }
        }


        // The battle result comes next, then the got items, each read as byte, byte, ushort, byte
        // and item in argument order.
        GStageMgr.mBattleWinLose = readData.Get<byte>();
        dataCnt = readData.Get<ushort>();
        for (var i = 0; i < dataCnt; i++)
        {
            mItemGotList.Add(new TStageGotReward(readData.Get<byte>(), readData.Get<byte>(),
                readData.Get<ushort>(), readData.Get<byte>(), readData.Get<TCommItemData>()), false);
        }


        dataCnt = readData.Get<Int16>();
        for (var i = 0; i < dataCnt; i++)
        {
            mDeBuffList.Add(readData.Get<TStageBuff>(), false);
        }

        // A trailing player ID equal to the logged-in one shows the map without starting music;
        // any other value shows only the explore UI.
        if (readData.Get<uint>() == GData.mPlayerLoginInfo.playerID)
        {
            ShowMap(true, false);
        }
        else
        {
            MonoSingleton<UI_Explore>.Inst.Show(true);
        }
    }

    /// <summary>
    /// Static coroutine that finds the manager, waits one frame, and instantiates the AdvMap prefab
    /// under it. The character list is created with the player as its first entry, and the map
    /// object is active only while on the adventure map.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator Init()
    {
        GStageAdvMgr _mgr = FindObjectOfType<GStageAdvMgr>();
        yield return null;

        var advMap = Resources.Load("GAME/Prefabs/Stage/AdvMap");
        GameObject tmpAdvMap = Instantiate(advMap, Vector3.zero, Quaternion.identity) as GameObject;
        tmpAdvMap.transform.SetParent(_mgr.transform, false);
        _mgr.mEvtNpcList = new BetterList<Com_StageEvtChar>();

        _mgr.mStageMap = tmpAdvMap.GetComponentInChildren<Com_StageMap>();
        _mgr.mPlayer = tmpAdvMap.transform.Find("Player").GetComponent<Com_StageEvtChar>();
        _mgr.mPlayer.Init();
        _mgr.mEvtNpcList.Add(_mgr.mPlayer);
        tmpAdvMap.SetActive(GStageMgr.mNowInAdvMap);

        // Both pool sizes are set to 255, matching the byte count used for characters in the save.
        PoolManager.InitAspPool(StageDB.CHAR_STAGE_MAX, StageDB.CHAR_STAGE_MAX);

        // The dictionaries and lists used by saving exist only on the adventure map; elsewhere
        // SaveStageAdvData takes its early exit and never touches them.
        if (GStageMgr.mNowInAdvMap)
        {
            _mgr.mEvtCompDic = new Dictionary<string, Com_StageEvtComp>();
            _mgr.mProcEvtList = new BetterList<TProcEvt>();

            // StageID counts from 1, so stage 1 uses chapClearAy[0].
            _mgr.mRoleStageData = GData.mChapData.chapClearAy[GStageMgr.StageID - 1];
            _mgr.mWalkedListDic = new Dictionary<string, TPoint>();
            _mgr.mStageMap.TransMapInit(); // 각 무대 맵 정보를 로드함
            _mgr.mItemGotList = new BetterList<TStageGotReward>();
            _mgr.mBuffList = new BetterList<TStageBuff>();
            _mgr.mDeBuffList = new BetterList<TStageBuff>();
            yield return _mgr.StartCoroutine(GStageMgr.LoadChapMasterInfo()); //마스터 정보 꺼내옴
        }

        yield return _mgr.StartCoroutine(TStageAdvFunc.InitMapReady(_mgr)); //맵 준비
        // Events, resources and medals are set up only when mTestMode is negative. Both the kept
        // and current resources start from the player's resources, so nothing has changed at the
        // start.
        if (GStageMgr.mTestMode < 0)
        {
            yield return _mgr.StartCoroutine(TStageAdvFunc.InitAdvEventConfig(_mgr));

            _mgr.mOldResAy[0] = GData.mPlayerData.resAy[0];
            _mgr.mOldResAy[1] = GData.mPlayerData.resAy[1];
            _mgr.mRoleStageData.resNowAy[0] = GData.mPlayerData.resAy[0];
            _mgr.mRoleStageData.resNowAy[1] = GData.mPlayerData.resAy[1];

            MonoSingleton<UI_StageInfo>.Inst.UpdateResAy();
            MonoSingleton<UI_Explore>.Inst.UpdTurnCnt();

            yield return MonoSingleton<UI_StageInfo>.Inst.StartCoroutine(MonoSingleton<UI_StageInfo>.Inst.SetMedalData());
            // Resuming reads the existing slot and ignores whether the header matched; a fresh
            // start overwrites the slot at once with a plain map save.
            if (allowInit == true)
            {
                _mgr.ReadStageAdvData(); //이전의 Step 정보를 읽어옴
            }
            else
            {
                _mgr.SaveStageAdvData(EStageSaveState.AdvMap);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetLocalPosFromXY(int posX, int posY, int xOffset = 0, int yOffset = 0)
    {
        return mStageMap.GetLocalPosFromXY(posX, posY, xOffset, yOffset);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ChkWalkedPos(int posX, int posY)
    {
        // Tiles are keyed by GetKeyStr with a third argument of 0, and AddWalkedPos builds its
        // keys the same way, so both methods agree on each key.
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);
        return mWalkedListDic.ContainsKey(keyStr);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddWalkedPos(int posX, int posY)
    {
        string keyStr = GFunction.GetKeyStr(posX, posY, 0);
        // A tile that is already recorded is ignored, so every walked tile appears once in the
        // saved list.
        if (!mWalkedListDic.ContainsKey(keyStr))
        {
            mWalkedListDic.Add(keyStr, new TPoint(posX, posY));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator LoadAdv(int mapID, int bgID, bool isPlayChapter)
    {
        // The map's object holds this manager too, and the map hides itself once started: it is
        // shown before the manager's coroutines start (with no map loaded yet, OnEnable resumes nothing).
        mStageMap.Visible = true;
        // The level load finishes before the map resources load, and LoadAdvOpenMap runs only
        // after both.
        yield return StartCoroutine(GTransitionMgr.LoadLevelAsync("Stage", 1.0f, 1.0f, true));

        yield return StartCoroutine(LoadMapRes(mapID, bgID, isPlayChapter));

        LoadAdvOpenMap();
    }

    /// <summary>
    /// Shows or hides the map and the explore UI together. Music track 21 starts only when showing
    /// with isBgm set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowMap(bool isShow, bool isBgm = true)
    {
        mStageMap.Visible = isShow;
        MonoSingleton<UI_Explore>.Inst.Show(isShow);
        if (isShow == true)
        {
            if (isBgm == true)
            {
                MonoSingleton<AudioSys>.Inst.PlayMusic(21);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ChkIsObs(int posX, int posY)
    {
        return mStageMap.ChkIsObs(posX, posY);
    }

    // Set when a stage is resumed, so Init restores the saved map instead of saving a fresh one.
    static bool allowInit = false;

    // The reward box that GetRndRewardForced hands out next.
    Com_StageEvtComp mForceRndRewardBox;

    /// <summary>
    /// With move set, a character is placed again on its tile. Otherwise a fixed component takes
    /// its stage data from its ID (stage event IDs are offset by 100) and the image of its tile.
    /// </summary>
    void SetStageBlock(Com_StageEvtComp comp, bool? move)
    {
        // Only a Com_StageEvtChar is placed again; a plain component passed with move set falls
        // through to the ID path.
        if (move == true && comp is Com_StageEvtChar)
        {
            Com_StageEvtChar evtChar = comp as Com_StageEvtChar;
            evtChar.SetPos((int)evtChar.NowPos.pX, (int)evtChar.NowPos.pY, evtChar.DirKind);
            return;
        }

        // For example, ID 103 gives stage event index 3. An index outside stageEvtCompAy returns
        // and leaves the component unchanged.
        int stageEvtIdx = comp.ID - 100;
        if (!GFunction.ChkIdxInAyRange(stageEvtIdx, GStageMgr.mStageStepData.stageEvtCompAy))
        {
            return;
        }

        TStageEvtComp cmpData = GStageMgr.mStageStepData.stageEvtCompAy[stageEvtIdx];
        comp.Init(comp.ID, cmpData, mStageMap.GetBlockEvtImg(cmpData.posX, cmpData.posY));
    }

    /// <summary>
    /// Gives a new component an empty block event, with one item slot per selection, so that its
    /// saved fields can be filled in.
    /// </summary>
    void SetStageCompBlock(Com_StageEvtComp comp, bool isRndEvt)
    {
        TClientBlockEvt blkEvt = new TClientBlockEvt(true);
        // A random component gets a Chance block and any other gets a Normal one; the block has
        // two item slots either way.
        blkEvt.evtType = (byte)(isRndEvt ? EStageEvtKind.Chance : EStageEvtKind.Normal);
        blkEvt.SetItemDataAy(2);
        comp.Init(comp.ID, (int)comp.NowPos.pX, (int)comp.NowPos.pY, blkEvt, null);
    }

    /// <summary>
    /// Prepares a reward box holding the stage step's random reward at rndIdx.
    /// </summary>
    void AddForceRndRewardBox(byte rndIdx)
    {
        // Any earlier box that no step has taken is replaced. An index outside rndRewardBoxAy
        // leaves the slot's reward at its default.
        TClientBlockEvt blkEvt = new TClientBlockEvt(true);
        blkEvt.evtType = (byte)EStageEvtKind.RewardBox;
        blkEvt.SetItemDataAy(1);
        if (GFunction.ChkIdxInAyRange(rndIdx, GStageMgr.mStageStepData.rndRewardBoxAy))
        {
            blkEvt.itemDataAy[0].rewardItem = GStageMgr.mStageStepData.rndRewardBoxAy[rndIdx];
        }

        mForceRndRewardBox = new Com_StageEvtComp();
        // The box uses ID 0 and position (-1, -1), so it is not tied to any tile.
        mForceRndRewardBox.Init(0, -1, -1, blkEvt, null);
    }

    /// <summary>
    /// Hands out the pending box once and clears the field, so each box goes to exactly one step.
    /// When none is pending, a box from reward index 0 is built first.
    /// </summary>
    Com_StageEvtComp GetRndRewardForced()
    {
        if (mForceRndRewardBox == null)
        {
            AddForceRndRewardBox(0);
        }

        Com_StageEvtComp rewardBox = mForceRndRewardBox;
        mForceRndRewardBox = null;
        return rewardBox;
    }

    // Restored steps go back on the step list; a selection step carries the reward of its block
    // event and an item step the item it locks.
    void AddProcEvt(EProcType procType, int procPra1, ushort praID, TClientBlockEvt blkEvt)
    {
        AddProc((int)procType, procPra1, praID, blkEvt.itemDataAy[0].rewardItem);
    }

    void AddProcEvt(EProcType procType, TPClientlock lockData)
    {
        AddProc((int)procType, lockData.procIdx, lockData.itemID);
    }

    void AddProcEvt(EProcType procType, int procPra1, int procPra2, ulong parInt64)
    {
        AddProc((int)procType, procPra1, procPra2);
    }

    /// <summary>
    /// An item locked by a step: the index of that step and the item.
    /// </summary>
    struct TPClientlock
    {
        public int procIdx;
        public int itemID;
        public ulong lockKey;

        public TPClientlock(int procIdx, int itemID, ulong lockKey)
        {
            this.procIdx = procIdx;
            this.itemID = itemID;
            this.lockKey = lockKey;
        }
    }

    enum EBattleSceneSetType
    {
        Normal,
        Boss
    }

    /// <summary>
    /// The battles of the stage step's random encounters.
    /// </summary>
    static class TResManager
    {
        // Takes the battle and move range of random encounter rndIdx; a boss keeps its own
        // character.
        public static void SetBattleData(EBattleSceneSetType setType, ref TStageBattle battleData, int rndIdx, bool isSetChar)
        {
            if (!GFunction.ChkIdxInAyRange(rndIdx, GStageMgr.mStageStepData.rndBattleAy))
            {
                return;
            }

            TStageBattle rndBattle = GStageMgr.mStageStepData.rndBattleAy[rndIdx];
            battleData.battleID = rndBattle.battleID;
            battleData.moveRange = rndBattle.moveRange;
            // A boss with isSetChar false keeps its charID and npcType and takes only the battle
            // ID and move range; every other case overwrites all four fields.
            if (isSetChar || setType != EBattleSceneSetType.Boss)
            {
                battleData.charID = rndBattle.charID;
                battleData.npcType = rndBattle.npcType;
            }
        }
    }

    static class StageDB
    {
        // Most characters, the player included, on one adventure map (the save keeps the count
        // in a byte).
        public const int CHAR_STAGE_MAX = byte.MaxValue;
    }

    /// <summary>
    /// Sizes of the adventure map's character and component lists.
    /// </summary>
    static class PoolManager
    {
        /// <summary>
        /// These only record the sizes passed to InitAspPool.
        /// </summary>
        public static int mCharPoolSize;
        public static int mCompPoolSize;

        public static void InitAspPool(int charPoolSize, int compPoolSize)
        {
            mCharPoolSize = charPoolSize;
            mCompPoolSize = compPoolSize;
        }
    }

    /// <summary>
    /// The two set-up steps of Init: the map of the stage step, then its events.
    /// </summary>
    static class TStageAdvFunc
    {
        public static IEnumerator InitMapReady(GStageAdvMgr mgr)
        {
            // Off the adventure map both set-up steps end at once without loading anything.
            if (!GStageMgr.mNowInAdvMap)
            {
                yield break;
            }

            yield return mgr.StartCoroutine(mgr.mStageMap.LoadStageMap(GStageMgr.mStageStepData.advMapID, GStageMgr.mStageStepData.advBgID));
        }

        public static IEnumerator InitAdvEventConfig(GStageAdvMgr mgr)
        {
            if (!GStageMgr.mNowInAdvMap)
            {
                yield break;
            }

            // Event components are loaded fully before InitAdvMapEvt runs on them.
            yield return mgr.StartCoroutine(mgr.LoadEvtComp());
            mgr.InitAdvMapEvt();
        }
    }
}
