/*
 * Saves and restores an unfinished battle through three files: battle start data (ids, win
 * conditions, and either waves and buffs or the PvP lineup), the battlefield plus the friend unit,
 * and a snapshot taken before each turn of both teams, their buffs and the item bag. Every file
 * starts with the logged-in player's ID, and each loader stops when that ID does not match. The
 * start and turn loaders also stop when the mode byte does not match. PacketData is read in
 * sequence, so each loader must Get the same types in the same order its saver pushed them,
 * including the mode-dependent blocks. loadTurnStart fills the static fields below, which callers
 * read through the read-only properties, and deleteBattle resets them and blanks two of the files.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// All state and methods are static, so one copy is shared by every caller and by any instance of
/// this component.
/// </summary>
public class BattleMemory : MonoBehaviour 
{
    //20150518
    #region 교환_변수

    private static ObscuredUInt
        mNowBP = 0;                 // 나의 전투력 (현재 남은 수치)
    /// <summary>
    /// Enemy battle power is written to and read from the turn file only in Class mode, so in other
    /// modes it keeps whatever was last set here.
    /// </summary>
    private static ObscuredUInt
        mEnemyBP = 0;               // 적의 전투력 (이기면 수치만큼 획득)

    /// <summary>
    /// Starts at 1, not 0, and deleteBattle restores that same starting value.
    /// </summary>
    private static ObscuredUInt
        mNowWave = 1;               // 현재 해당 배틀의 파도
    /// <summary>
    /// Filled from the turn file, which stores BattleSys.turnNum minus one, so after a reload this
    /// is one below the turn that was current when it was saved.
    /// </summary>
    private static ObscuredUInt
        mNowTurn = 0;               // 현재 해당 배틀 해당 파도에 해당되는 턴
    private static ObscuredUInt
        mNowTotalTurn = 0;          // 현재 턴

    /// <summary>
    /// These bytes are copied straight from BattleSys by saveTurnStart and back by loadTurnStart;
    /// STAND_IDX_NULL in mDropIdx marks the no-drop case.
    /// </summary>
    private static ObscuredByte
        mDropIdx = BattleConst.STAND_IDX_NULL,  // 드랍되는 장비 아이템의 인덱스 BattleConst.STAND_IDX_NULL 면 드랍아이템 없음
        mPrize = 0,                 // 보상
        mDownTime = 0;              // 드랍된 장비 아이템이 존재하는 기간

    private static ObscuredInt
        mRebornCount = 0;
    /// <summary>
    /// The three lists are rebuilt from scratch by loadTurnStart and replaced with new empty lists
    /// by deleteBattle, so a reference taken earlier keeps the old entries.
    /// </summary>
    private static List<TMyTeamMemoryInfo> 
        mTeamInfo = new List<TMyTeamMemoryInfo>();
    private static List<TEnemyMemoryInfo>
        mEnemyInfo = new List<TEnemyMemoryInfo>();
    private static List<TItemMemoryInfo>
        mItemInfo = new List<TItemMemoryInfo>();

    /// <summary>
    /// The obscured fields convert implicitly to plain values here, so callers get decoded numbers
    /// while the stored copies stay encoded in memory.
    /// </summary>
    public static uint nowActPower { get { return mNowBP; } }           //20150528 숨겨서 사용하기.
    public static uint enemyActPower { get { return mEnemyBP; } }
    public static uint nowWave { get { return mNowWave; } }
    public static uint turnNum { get { return mNowTurn; } }
    public static uint totalTurnNum { get { return mNowTotalTurn; } }
    public static byte dropIdx { get { return mDropIdx; } }
    public static byte prize { get { return mPrize; } }
    public static byte downTime { get { return mDownTime; } }
    public static int rebornCount { get { return mRebornCount; } }
    /// <summary>
    /// These return the live lists, not copies, so changes a caller makes to them change the state
    /// loadTurnStart restored.
    /// </summary>
    public static List<TMyTeamMemoryInfo> loadBattleTeam { get { return mTeamInfo; } }
    public static List<TEnemyMemoryInfo> loadEnemyTeam { get { return mEnemyInfo; } }
    public static List<TItemMemoryInfo> loadItem { get { return mItemInfo; } }

    /// <summary>
    /// Peeks at the header of the start file to see whether a resumable battle exists for this
    /// player and mode; it reads the fields in the same order saveBattleStart wrote them.
    /// </summary>
    public static bool isSaveBattle(EBattle mode)
    {
        PacketData saveData = new PacketData();
        uint playerID = 0;
        byte saveMode = 0;
        ushort battleID = 0;
        uint battleSN = 0;
        saveData.ReadFromFile(RMSGlobal.GetDLFileSavePath(Path.battle), true);
        playerID = saveData.Get<uint>();

        // A file blanked by deleteBattleStart holds only a zero ID, so it is rejected here for any
        // non-zero logged-in player.
        if (playerID != GData.mPlayerLoginInfo.playerID)
            return false;

        saveMode = saveData.Get<byte>();

        if ((byte)mode != saveMode)
            return false;

        battleID = saveData.Get<ushort>();

        // For Quest the answer depends only on the battle ID, and the serial after it is never
        // read; for other modes a non-zero serial is required.
        if (mode == EBattle.Quest)
            return battleID > 0;

        battleSN = saveData.Get<uint>();

        return battleSN != 0;
    }
    #endregion

    #region 전투 시작 데이터 메모리 저장 관련 (퀘스트)

    //20150528 전투관련 메모리 지우기
    public static void deleteBattle()
    {
        // Resets every field to the value it is declared with, then blanks the start and turn
        // files; the battlefield and friend file is cleared separately by
        // deleteBattleFieldAndFriend.
        mNowBP = 0;
        mEnemyBP = 0;
        mNowWave = 1;
        mNowTurn = 0;
        mNowTotalTurn = 0;
        mDropIdx = BattleConst.STAND_IDX_NULL;
        mPrize = 0;
        mDownTime = 0;
        mRebornCount = 0;

        mTeamInfo = new List<TMyTeamMemoryInfo>();
        mEnemyInfo = new List<TEnemyMemoryInfo>();
        mItemInfo = new List<TItemMemoryInfo>();

        deleteBattleStart();
        deleteTurnStart();
    }
    #endregion

    #region 전투 파일 데이터 개별 유닛, 전장 (시리얼 미가입자) 파일 저장 로드

    /// <summary>
    /// Layout: player ID, battlefield, six friend scalars, weapon, attack order, then one record
    /// per armor slot; loadBattleFieldAndFriend reads the same sequence back.
    /// </summary>
    public static void saveBattleFieldAndFriend()
    {
        PacketData saveData = new PacketData();
        TFriendInfo friend = BattleSys.friend;
        saveData.Push<uint>(GData.mPlayerLoginInfo.playerID);
        saveData.Push<ushort>(BattleSys.battleField);
        saveData.Push<bool>((bool)friend.isOpenSkill);
        saveData.Push<ushort>((ushort)friend.cardID);
        saveData.Push<byte>((byte)friend.lv);
        saveData.Push<byte>((byte)friend.breakCount);
        saveData.Push<bool>((bool)friend.isNpc);
        saveData.Push<byte>((byte)friend.skillOn);
        saveBattleEquip(ref saveData, friend.weapon);
        saveAtkOrder(ref saveData, friend.atkOrder);
        // The armor count is not written, so the loader relies on the armor array that new
        // TFriendInfo(true) creates having this same length.
        for (int i = 0; i < friend.armor.Length; i++)
        {
            saveBattleEquip(ref saveData, friend.armor[i]);
        }

        saveData.SaveToFile(RMSGlobal.GetDLFileSavePath(Path.battleFieldAndFriend), true);
    }

    /// <summary>
    /// Writes card ID, value, then a fixed 7-byte record (three ushorts and a byte) per enchant
    /// slot, with no slot count, so loadBattleEquip must see an enchant array of the same length.
    /// </summary>
    private static void saveBattleEquip(ref PacketData saveData, TEquipInfo equip)
    {
        saveData.Push<ushort>((ushort)equip.cardID);
        saveData.Push<int>((int)equip.val);
        for (int i = 0; i < equip.enchant.Length; i++)
        {
            // Each value is cast down to its stored width, so only the low bits that fit are kept;
            // a value of 70000 stored as ushort comes back as 4464.
            saveData.Push<ushort>((ushort)equip.enchant[i].skillID);
            saveData.Push<ushort>((ushort)equip.enchant[i].value1);
            saveData.Push<ushort>((ushort)equip.enchant[i].value2);
            saveData.Push<byte>((byte)equip.enchant[i].count);
        }
    }

    /// <summary>
    /// The length is stored as a single byte in front of the entries; for example, an order of
    /// three entries is written as 3 followed by three bytes.
    /// </summary>
    private static void saveAtkOrder(ref PacketData saveData, ObscuredByte[] atkOrder)
    {
        saveData.Push<byte>((byte)atkOrder.Length);
        for (byte i = 0; i < atkOrder.Length; i++)
        {
            saveData.Push<byte>((byte)atkOrder[i]);
        }
    }

    /// <summary>
    /// Rebuilds the friend and battlefield from the file and hands them to BattleSys; on an ID
    /// mismatch it returns without a warning and leaves both unchanged.
    /// </summary>
    public static void loadBattleFieldAndFriend()
    {
        PacketData loadData;
        uint playerID;
        TFriendInfo friend;

        loadData = new PacketData();
        loadData.ReadFromFile(RMSGlobal.GetDLFileSavePath(Path.battleFieldAndFriend), true);

        playerID = loadData.Get<uint>();

        if (playerID != GData.mPlayerLoginInfo.playerID)
            return;

        BattleSys.setBattleField(loadData.Get<ushort>(), false);

        // Fields are read in exactly the order saveBattleFieldAndFriend pushed them; moving any
        // Get here would shift every later value.
        friend = new TFriendInfo(true);

        friend.isOpenSkill = loadData.Get<bool>();
        friend.cardID = loadData.Get<ushort>();
        friend.lv = loadData.Get<byte>();
        friend.breakCount = loadData.Get<byte>();
        friend.isNpc = loadData.Get<bool>();
        friend.skillOn = loadData.Get<byte>();

        //For EquipInfo
        friend.weapon = loadBattleEquip(loadData);
        friend.atkOrder = loadAtkOrder(loadData);
        // Loops over the armor array made by the TFriendInfo(true) constructor, so that length
        // decides how many equipment records are read.
        for (int i = 0; i < friend.armor.Length; i++)
        {
            friend.armor[i] = loadBattleEquip(loadData);
        }

        BattleSys.setBattleFriend(friend);
    }

    /// <summary>
    /// Mirrors saveBattleEquip: card ID as ushort, value as int, then enchant records, with the
    /// record count taken from the array made by TEquipInfo(true).
    /// </summary>
    public static TEquipInfo loadBattleEquip(PacketData loadData)
    {
        TEquipInfo equip;
        TEnchant enchant;

        equip = new TEquipInfo(true);
        equip.cardID = loadData.Get<ushort>();
        equip.val = loadData.Get<int>();

        for (int i = 0; i < equip.enchant.Length; i++)
        {
            enchant = new TEnchant(true);
            enchant.skillID = loadData.Get<ushort>();
            enchant.value1 = loadData.Get<ushort>();
            enchant.value2 = loadData.Get<ushort>();
            enchant.count = loadData.Get<byte>();

            // Each enchant is read into a fresh TEnchant before it is stored, so every slot gets
            // its own object.
            equip.enchant[i] = enchant;
        }

        return equip;
    }

    /// <summary>
    /// Reads the one-byte length first and sizes the array from it; a stored length of 0 gives an
    /// empty array and reads nothing more.
    /// </summary>
    public static ObscuredByte[] loadAtkOrder(PacketData loadData)
    {
        ObscuredByte[] atkOrder;

        atkOrder = new ObscuredByte[loadData.Get<byte>()];

        for (byte i = 0; i < atkOrder.Length; i++)
        {
            atkOrder[i] = loadData.Get<byte>();
        }

        return atkOrder;
    }

    /// <summary>
    /// Replaces the whole file with just a zero player ID, so loadBattleFieldAndFriend stops at its
    /// ID check for any non-zero logged-in player.
    /// </summary>
    public static void deleteBattleFieldAndFriend()
    {
        PacketData saveData;

        saveData = new PacketData();

        saveData.Push<uint>(0);

        saveData.SaveToFile(RMSGlobal.GetDLFileSavePath(Path.battleFieldAndFriend), true);
    }

    #endregion

    #region 전투 파일 데이터 저장 (BattleStartSaveData)

    /// <summary>
    /// The common header is player ID, mode, battle ID, serial, win kind with its two properties,
    /// and team index; a Quest or Class block follows it, and other modes save only the header.
    /// </summary>
    public static void saveBattleStart()
    {
        PacketData saveData = new PacketData();

        saveData.Push<uint>(GData.mPlayerLoginInfo.playerID);
        saveData.Push<byte>((byte)BattleSys.battleMode);
        saveData.Push<ushort>(BattleSys.battleData.battleID);
        saveData.Push<uint>(BattleSys.battleSN);  //시리얼
        saveData.Push<byte>(BattleSys.winKind);
        saveData.Push<ushort>(BattleSys.winKindProp);
        saveData.Push<ushort>(BattleSys.winKindProp2);
        saveData.Push<ushort>(BattleSys.teamIdx);

        // Quest block: an int wave count, then for each wave three bytes and an int monster count
        // followed by 6 bytes per monster; after that an int count of explore buffs, each written
        // as an int.
        if (BattleSys.battleMode == EBattle.Quest)
        {
            //Wave info
            saveData.Push<int>(BattleSys.battleWave.Count);
            for (int i = 0; i < BattleSys.battleWave.Count; i++)
            {
                saveData.Push<byte>((byte)BattleSys.battleWave[i].boss);
                saveData.Push<byte>((byte)BattleSys.battleWave[i].dropIdx);
                saveData.Push<byte>((byte)BattleSys.battleWave[i].prizeRare);
                saveData.Push<int>(BattleSys.battleWave[i].monsterList.Count);

                for (int j = 0; j < BattleSys.battleWave[i].monsterList.Count; j++)
                {
                    saveData.Push<byte>((byte)BattleSys.battleWave[i].monsterList[j].lv);
                    saveData.Push<byte>((byte)BattleSys.battleWave[i].monsterList[j].idx);
                    saveData.Push<ushort>((ushort)BattleSys.battleWave[i].monsterList[j].monsterID);
                    saveData.Push<ushort>((ushort)BattleSys.battleWave[i].monsterList[j].aiID);
                }
            }

            //buff info
            saveData.Push<int>(BattleSys.exploreBuff.Count);
            for (int i = 0; i < BattleSys.exploreBuff.Count; i++)
            {
                saveData.Push<int>((int)BattleSys.exploreBuff[i]);
            }
        }

        //Pvp info
        if (BattleSys.battleMode == EBattle.Class)
        {
            saveData.Push<ushort>(BattleSys.enemyPlayerLv);
            saveData.Push<byte>(BattleSys.pvpAiMode);
            saveData.Push<byte>(BattleSys.enemyLeader);
            saveData.Push<bool>(BattleSys.enemyLeaderSkill);
            saveData.Push<int>(BattleSys.pvpInfo.Count);
            for (int i = 0; i < BattleSys.pvpInfo.Count; i++)
            {
                saveData.Push<byte>((byte)BattleSys.pvpInfo[i].stand);
                saveData.Push<ushort>((ushort)BattleSys.pvpInfo[i].charID);
                saveData.Push<ushort>((ushort)BattleSys.pvpInfo[i].lv);
                saveData.Push<byte>((byte)BattleSys.pvpInfo[i].breakCount);
                saveData.Push<byte>((byte)BattleSys.pvpInfo[i].skillOn);
                saveBattleEquip(ref saveData, BattleSys.pvpInfo[i].weapon);
                saveAtkOrder(ref saveData, BattleSys.pvpInfo[i].atkOrder);
                for (int j = 0; j < BattleSys.pvpInfo[i].armor.Length; j++)
                {
                    saveBattleEquip(ref saveData, BattleSys.pvpInfo[i].armor[j]);
                }
            }
        }

        //파일
        saveData.SaveToFile(RMSGlobal.GetDLFileSavePath(Path.battle), true);
    }

    /// <summary>
    /// Restores the start data into BattleSys; on a player or mode mismatch it logs a warning and
    /// returns before changing anything.
    /// </summary>
    public static void loadBattleStart()
    {
        PacketData loadData;
        uint playerID;
        byte mode;

        loadData = new PacketData();
        loadData.ReadFromFile(RMSGlobal.GetDLFileSavePath(Path.battle), true);

        playerID = loadData.Get<uint>();

        if (playerID != GData.mPlayerLoginInfo.playerID)
        {
            BattleSys.ShowBattleLogWarning("전투 시작 플레이어 데이터 다름");
            return;
        }

        mode = loadData.Get<byte>();

        if (mode != (byte)BattleSys.battleMode)
        {
            BattleSys.ShowBattleLogWarning("전투 시작 모드 데이터 다름");
            return;
        }

        // C# evaluates arguments from left to right, so these Get calls consume the ushort battle
        // ID and then the uint serial in the order they were written; the same holds for the next
        // two calls and for the enemy leader call below.
        BattleSys.setBattleID(loadData.Get<ushort>(), loadData.Get<uint>());
        BattleSys.setWinKind(loadData.Get<byte>(), loadData.Get<ushort>(), loadData.Get<ushort>());
        BattleSys.setTeamIdx(loadData.Get<ushort>());

        // The stream is passed on at this position, so the wave block has to be read in the layout
        // saveBattleStart wrote before the buff block can be read after it.
        if (BattleSys.battleMode == EBattle.Quest)
        {
            //Wave Info
            BattleSys.setBattleWave(loadData);

            //Buff info
            BattleSys.setExploreBuff(loadData);
        }

        //Pvp info
        if (BattleSys.battleMode == EBattle.Class)
        {
            BattleSys.setEnemyLeaderInfo(loadData.Get<ushort>(), loadData.Get<byte>(), loadData.Get<byte>(), loadData.Get<bool>());
            BattleSys.setPvpInfo(loadData);
        }
    }
    #endregion

    #region 전투 파일 데이터 지우기 (BattleStartSaveData)

    /// <summary>
    /// Blanks the start file with a zero ID, which makes isSaveBattle and loadBattleStart reject
    /// it.
    /// </summary>
    public static void deleteBattleStart()
    {
        PacketData saveData = new PacketData();

        saveData.Push<uint>(0); 
        saveData.SaveToFile(RMSGlobal.GetDLFileSavePath(Path.battle), true);
    }
    #endregion

    #region 전투 파일 데이터 저장 (BattleTurnSaveData)

    //20150528 매턴 직전에 저장할 것
    public static void saveTurnStart(bool isMyRound)
    {
        // Layout: player ID, mode, whose round it is, winKindProp2, battle counters, drop data,
        // reborn count, own team, enemy team, and in Quest mode the item bag; loadTurnStart must
        // follow the same branches.
        PacketData saveData = new PacketData();

        //Server 유저 비교
        saveData.Push<uint>(GData.mPlayerLoginInfo.playerID); 
        saveData.Push<byte>((byte)BattleSys.battleMode);
        //상태/////////////////////////////
        saveData.Push<bool>((bool)isMyRound);
        // Only the second win property is saved per turn; loadTurnStart keeps the current win kind
        // and first property and replaces just this one.
        saveData.Push<ushort>(BattleSys.winKindProp2);

        saveData.Push<uint>(BattleSys.nowActPower);
        if (BattleSys.battleMode == EBattle.Class)
            saveData.Push<uint>(BattleSys.enemyActPower);
        saveData.Push<uint>(BattleSys.nowWave);
        // Both turn counters are saved minus one, so a battle saved at turn 5 is stored as 4 and
        // is loaded into mNowTurn as 4.
        saveData.Push<uint>(BattleSys.turnNum - 1);
        saveData.Push<uint>(BattleSys.totalTurnNum - 1);
        saveData.Push<byte>((byte)BattleSys.mDropIdx);
        saveData.Push<byte>((byte)BattleSys.mPrize);
        saveData.Push<byte>((byte)BattleSys.mDownTime);

        saveData.Push<int>(BattleSys.rebornCount);

        //B_TeamMemoryInfo (여명의 전장)//////////
        List<TMyTeamMemoryInfo> myTeamInfo = getSaveBattleTeamList();
        // Each own-team record holds stand, bag slot, defend flag, hp and sp as int, attack index,
        // and an int buff count with 8 bytes per buff (three ushorts and a short).
        saveData.Push<int>(myTeamInfo.Count);
        for (int i = 0; i < myTeamInfo.Count; i++)
        {
            saveData.Push<byte>((byte)myTeamInfo[i].standIdx);
            saveData.Push<byte>((byte)myTeamInfo[i].bagTeamIdx);
            saveData.Push<bool>((bool)myTeamInfo[i].isDefend);
            saveData.Push<int>((int)myTeamInfo[i].hpNow);
            saveData.Push<int>((int)myTeamInfo[i].spNow);
            saveData.Push<byte>((byte)myTeamInfo[i].atkIdx);
            saveData.Push<int>(myTeamInfo[i].buffState.Count);
            for (int j = 0; j < myTeamInfo[i].buffState.Count; j++)
            {
                saveData.Push<ushort>((ushort)myTeamInfo[i].buffState[j].buffID);
                saveData.Push<ushort>((ushort)myTeamInfo[i].buffState[j].buffVal1);
                saveData.Push<ushort>((ushort)myTeamInfo[i].buffState[j].buffVal2);
                saveData.Push<short>((short)myTeamInfo[i].buffState[j].buffTurn);
            }
        }

        //B_TeamMemoryInfo (상대)/////////////////
        List<TEnemyMemoryInfo> enemyInfo = getSaveEnemyTeamList();
        // Enemy records add origin stand, card, AI, level and boss flag, but have no attack index,
        // so the loader reads a different field list here.
        saveData.Push<int>(enemyInfo.Count);
        for (int i = 0; i < enemyInfo.Count; i++)
        {
            saveData.Push<byte>((byte)enemyInfo[i].standIdx);
            saveData.Push<byte>((byte)enemyInfo[i].originStand);
            saveData.Push<ushort>((ushort)enemyInfo[i].cardID);
            saveData.Push<ushort>((ushort)enemyInfo[i].aiID);
            saveData.Push<byte>((byte)enemyInfo[i].lv);
            saveData.Push<bool>((bool)enemyInfo[i].isBoss);
            saveData.Push<bool>((bool)enemyInfo[i].isDefend);
            saveData.Push<int>((int)enemyInfo[i].hpNow);
            saveData.Push<int>((int)enemyInfo[i].spNow);

            saveData.Push<int>(enemyInfo[i].buffState.Count);
            for (int j = 0; j < enemyInfo[i].buffState.Count; j++)
            {
                saveData.Push<ushort>((ushort)enemyInfo[i].buffState[j].buffID);
                saveData.Push<ushort>((ushort)enemyInfo[i].buffState[j].buffVal1);
                saveData.Push<ushort>((ushort)enemyInfo[i].buffState[j].buffVal2);
                saveData.Push<short>((short)enemyInfo[i].buffState[j].buffTurn);
            }
        }

        //ItemMemoryInfo (사용 가능한 아이템)///////////
        if (BattleSys.battleMode == EBattle.Quest)
        {
            List<TItemMemoryInfo> itemInfo = getSaveItemList();
            saveData.Push<int>(itemInfo.Count);
            for (int i = 0; i < itemInfo.Count; i++)
            {
                saveData.Push<int>((int)itemInfo[i].idx);
                saveData.Push<ushort>((ushort)itemInfo[i].itemCount);
            }
        }

        saveData.SaveToFile(RMSGlobal.GetDLFileSavePath(Path.battleTurn), true);
    }

    /// <summary>
    /// Collects the occupied slots of the battle team, then of the support team, as snapshot
    /// records; an Index of -1 marks an empty slot and is skipped.
    /// </summary>
    private static List<TMyTeamMemoryInfo> getSaveBattleTeamList()
    {
        List<TMyTeamMemoryInfo> teamInfo;

        teamInfo = new List<TMyTeamMemoryInfo>();

        //전투 팀
        for (byte i = 0; i < BattleSys.BattleTeam.Length; i++)
        {
            if (BattleSys.BattleTeam[i].Index > -1)
            {
                TMyTeamMemoryInfo info;
                info = new TMyTeamMemoryInfo(true);
                info.standIdx = i;
                info.bagTeamIdx = BattleSys.BattleTeam[i].teamIdx;
                // The defend flag lives in the per-model battle info, so the stand index is mapped
                // to that index first.
                info.isDefend = BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(i)].isDefend;
                info.hpNow = BattleSys.BattleTeam[i].Hp_Now;
                info.spNow = BattleSys.BattleTeam[i].Skill_Now;
                info.atkIdx = (ObscuredByte)BattleSys.mMecaCtrlDic[i].CurAtkAniIdx;
                // Copying into a new list keeps the snapshot's buff list apart from the unit's own
                // list.
                info.buffState = new List<TBuffInfo>(BattleSys.BattleTeam[i].BuffState);

                teamInfo.Add(info);
            }
        }
        //서포터 팀
        for (byte i = 0; i < BattleSys.SupTeam.Length; i++)
        {
            if (BattleSys.SupTeam[i].Index > -1)
            {
                TMyTeamMemoryInfo info;
                info = new TMyTeamMemoryInfo(true);
                // Support units are stored with their index shifted by MAX_PEOPLE_NUM so they
                // never share a stand index with battle-team units; support slot 0 is saved as
                // MAX_PEOPLE_NUM.
                info.standIdx = (byte)(i + BattleConst.MAX_PEOPLE_NUM);
                info.bagTeamIdx = BattleSys.SupTeam[i].teamIdx;
                // Support units are saved with no defend state and attack index 0, because they
                // have no per-model entries to read those from.
                info.isDefend = false;
                info.hpNow = BattleSys.SupTeam[i].Hp_Now;
                info.spNow = BattleSys.SupTeam[i].Skill_Now;
                info.atkIdx = 0;
                info.buffState = new List<TBuffInfo>(BattleSys.SupTeam[i].BuffState);

                teamInfo.Add(info);
            }
        }

        return teamInfo;
    }

    /// <summary>
    /// Walks the enemy model indices from MAX_PEOPLE_NUM up to, but not including,
    /// ENEMY_MAX_PEOPLE, and maps each one to its team and info slots.
    /// </summary>
    private static List<TEnemyMemoryInfo> getSaveEnemyTeamList()
    {
        List<TEnemyMemoryInfo> enemyInfo;

        enemyInfo = new List<TEnemyMemoryInfo>();

        for (byte i = BattleConst.MAX_PEOPLE_NUM; i < BattleConst.ENEMY_MAX_PEOPLE; i++)
        {
            // Dead enemies are saved along with the ones that still exist, so their slots and hp
            // are kept in the snapshot as well.
            if (BattleSys.isCharExist(i) || BattleSys.isCharDead(i))
            {
                byte teamIdx = BattleSys.modelToTeamIdx(i);
                byte infoIdx = BattleSys.modelToInfoIdx(i);
                TEnemyMemoryInfo info;
                info = new TEnemyMemoryInfo(true);
                info.standIdx = i;
                info.originStand = BattleSys.EnemyTeam[teamIdx].teamIdx;
                info.cardID = BattleSys.EnemyTeam[teamIdx].CardId;
                info.aiID = BattleSys.mCharBattleInfo[infoIdx].aiID;
                // Level is converted to int and then narrowed to byte, so only its low 8 bits are
                // stored.
                info.lv = (byte)(int)BattleSys.EnemyTeam[teamIdx].Level;
                info.isBoss = BattleSys.EnemyTeam[teamIdx].IsBoss;
                info.isDefend = BattleSys.mCharBattleInfo[infoIdx].isDefend;
                info.hpNow = BattleSys.EnemyTeam[teamIdx].Hp_Now;
                info.spNow = BattleSys.EnemyTeam[teamIdx].Skill_Now;
                info.buffState = new List<TBuffInfo>(BattleSys.EnemyTeam[teamIdx].BuffState);

                enemyInfo.Add(info);
            }
        }

        return enemyInfo;
    }

    /// <summary>
    /// Saves the index and count of every occupied bag slot, skipping slots whose Index is -1.
    /// </summary>
    private static List<TItemMemoryInfo> getSaveItemList()
    {
        List<TItemMemoryInfo> itemInfo;

        itemInfo = new List<TItemMemoryInfo>();

        for (int i = 0; i < BattleSys.mBattleItemBag.Length; i++)
        {
            if (BattleSys.mBattleItemBag[i].Index > -1)
            {
                TItemMemoryInfo info;
                info = new TItemMemoryInfo(true);
                info.idx = BattleSys.mBattleItemBag[i].Index;
                info.itemCount = BattleSys.mBattleItemBag[i].ItemCount;

                itemInfo.Add(info);
            }
        }

        return itemInfo;
    }

    /// <summary>
    /// Reads the turn snapshot into the static fields and lists, not into BattleSys, except whose
    /// round it is and the second win property, which are applied at once.
    /// </summary>
    public static void loadTurnStart()
    {
        PacketData loadData;
        uint playerID;

        loadData = new PacketData();
        loadData.ReadFromFile(RMSGlobal.GetDLFileSavePath(Path.battleTurn), true);

        //로드 데이터 할당
        playerID = loadData.Get<uint>();

        if (playerID != GData.mPlayerLoginInfo.playerID)
        {
            BattleSys.ShowBattleLogWarning("턴 플레이어 데이터 다름");
            return;
        }

        byte mode = loadData.Get<byte>();

        if (mode != (byte)BattleSys.battleMode)
        {
            BattleSys.ShowBattleLogWarning("모드 전환 데이터 다름");
            return;
        }

        // The round flag and win property are read before the counters because saveTurnStart wrote
        // them in that order.
        BattleSys.setWhoStart(loadData.Get<bool>());        
        BattleSys.setWinKind(BattleSys.winKind, BattleSys.winKindProp, loadData.Get<ushort>());

        mNowBP = loadData.Get<uint>();
        // This conditional read has to match the Class-only push in saveTurnStart, or every later
        // field would be read from the wrong offset.
        if (BattleSys.battleMode == EBattle.Class)
            mEnemyBP = loadData.Get<uint>();
        mNowWave = loadData.Get<uint>();
        mNowTurn = loadData.Get<uint>();
        mNowTotalTurn = loadData.Get<uint>();
        mDropIdx = loadData.Get<byte>();
        mPrize = loadData.Get<byte>();
        mDownTime = loadData.Get<byte>();

        mRebornCount = loadData.Get<int>();

        TMyTeamMemoryInfo myTeamInfo;
        int myTeamCount;

        // Each list is replaced before it is filled, so a reload never adds to entries left over
        // from an earlier load.
        mTeamInfo = new List<TMyTeamMemoryInfo>();
        myTeamCount = loadData.Get<int>();
        for (int i = 0; i < myTeamCount; i++)
        {
            myTeamInfo = new TMyTeamMemoryInfo(true);

            myTeamInfo.standIdx = loadData.Get<byte>();
            myTeamInfo.bagTeamIdx = loadData.Get<byte>();
            myTeamInfo.isDefend = loadData.Get<bool>();
            myTeamInfo.hpNow = loadData.Get<int>();
            myTeamInfo.spNow = loadData.Get<int>();
            myTeamInfo.atkIdx = loadData.Get<byte>();
            int buffCount = loadData.Get<int>();
            for (int j = 0; j < buffCount; j++)
            {
                TBuffInfo buff = new TBuffInfo(true);

                buff.buffID = loadData.Get<ushort>();
                buff.buffVal1 = loadData.Get<ushort>();
                buff.buffVal2 = loadData.Get<ushort>();
                buff.buffTurn = loadData.Get<short>();

                // Add assumes the TMyTeamMemoryInfo(true) constructor has already created the
                // buffState list.
                myTeamInfo.buffState.Add(buff);
            }
            mTeamInfo.Add(myTeamInfo);
        }

        TEnemyMemoryInfo enemyInfo;
        int enemyCount;

        mEnemyInfo = new List<TEnemyMemoryInfo>();
        enemyCount = loadData.Get<int>();
        for (int i = 0; i < enemyCount; i++)
        {
            enemyInfo = new TEnemyMemoryInfo(true);

            enemyInfo.standIdx = loadData.Get<byte>();
            enemyInfo.originStand = loadData.Get<byte>();
            enemyInfo.cardID = loadData.Get<ushort>();
            enemyInfo.aiID = loadData.Get<ushort>();
            enemyInfo.lv = loadData.Get<byte>();
            enemyInfo.isBoss = loadData.Get<bool>();
            enemyInfo.isDefend = loadData.Get<bool>();
            enemyInfo.hpNow = loadData.Get<int>();
            enemyInfo.spNow = loadData.Get<int>();
            int buffCount = loadData.Get<int>();
            for (int j = 0; j < buffCount; j++)
            {
                TBuffInfo buff = new TBuffInfo(true);

                buff.buffID = loadData.Get<ushort>();
                buff.buffVal1 = loadData.Get<ushort>();
                buff.buffVal2 = loadData.Get<ushort>();
                buff.buffTurn = loadData.Get<short>();

                enemyInfo.buffState.Add(buff);
            }
            mEnemyInfo.Add(enemyInfo);
        }

        // Outside Quest mode there is no item block, so the method returns here and leaves
        // mItemInfo as it was.
        if (BattleSys.battleMode != EBattle.Quest)
            return;

        TItemMemoryInfo itemInfo;
        int itemCount;

        mItemInfo = new List<TItemMemoryInfo>();
        itemCount = loadData.Get<int>();
        for (int i = 0; i < itemCount; i++)
        {
            itemInfo = new TItemMemoryInfo(true);

            itemInfo.idx = loadData.Get<int>();
            itemInfo.itemCount = loadData.Get<ushort>();

            mItemInfo.Add(itemInfo);
        }
    }

    #endregion

    #region 전투 파일 데이터 지우기 (BattleTurnSaveData)

    /// <summary>
    /// Blanks the turn file with a zero ID, which makes loadTurnStart stop at its player check.
    /// </summary>
    public static void deleteTurnStart()
    {
        PacketData saveData = new PacketData();

        saveData.Push<uint>(0);
        saveData.SaveToFile(RMSGlobal.GetDLFileSavePath(Path.battleTurn), true);
    }

    #endregion

    /// <summary> File names of the saved battle, under the download save path. </summary>
    static class Path
    {
        /// <summary>
        /// Each name is passed through RMSGlobal.GetDLFileSavePath; the battle file is shared by
        /// isSaveBattle and the start save, load and delete methods, and the turn file by the turn
        /// methods.
        /// </summary>
        public const string battle = "battle.dat";
        public const string battleFieldAndFriend = "battleFieldAndFriend.dat";
        public const string battleTurn = "battleTurn.dat";
    }
}
