using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour {

    /// <summary>
    /// 전투를 초기화하고 다시 처음부터 시작할 때 호출
    /// 전투 재시도, 하드모드 재시작 등 
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SetBattleRestart()
    {
        mBattleMode = 0;
        mMyTeamStart = true;
        BattleMemory.loadBattleStart(); //전투 단위 로그
        BattleMemory.loadTurnStart(); //턴 단위 로그

        mEnemyPlayerLv = 1; //유저레벨(AI적 경우 스킬레벨)
        mEnemyLeader = BattleConst.STAND_IDX_NULL;
        // Wave count is taken from mBattleWave, so the waves must already be set before a restart.
        mMaxWave = (uint)mBattleWave.Count; //클리어 확인용 웨이브 수
        BattleSet.SetItem();
    }

    /// <summary>
    /// 전투의 끝을 서버에 전송
    /// </summary>
    /// <param name="isWin">승리했는지</param>
    /// <param name="isAllDead">적을 모두 처치했는지</param>
    /// <param name="deadMember">파티장이 아닌 아군 전투불능 목록</param>
    /// <param name="useItem">사용 아이템 목록</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static void sendBattleEnd(bool isWin, bool isAllDead, byte[] deadMember, byte[] useItem)
    {
        PacketData pData = new PacketData();
        pData.Push((ushort)battleData.battleID);//전투ID
        pData.Push((uint)mBattleSN); //전투번호..
        pData.Push((byte)(isWin ? 1 : 0));//전투 승패
        pData.Push((byte)(isAllDead ? 1 : 0));//적 전멸 완료 유무

        // Counts are written as a single byte, so lists longer than 255 entries would not match
        // the number of entries pushed after them.
        pData.Push((byte)deadMember.Length);
        for (int i = 0; i < deadMember.Length; i++)
        {
            ShowBattleLog("저장된 편성의 {0}번 캐릭터가 전투불능 상태입니다..." + deadMember[i]); //리스트 번호 확인
            // Indices are sent 1-based, so a formation slot 0 goes out as 1.
            pData.Push((byte)(deadMember[i] + 1));
        }

        pData.Push((byte)useItem.Length);
        for (int i = 0; i < useItem.Length; i++)
        {
            // Item slot is sent 1-based, while its remaining count is read from the bag with the
            // 0-based index; each index must be valid in mBattleItemBag.
            pData.Push((byte)(useItem[i] + 1));
            pData.Push((byte)mBattleItemBag[useItem[i]].ItemCount);
        }

        // Send and wait use the same command pair so the client blocks until the matching reply
        // arrives.
        pData.SendMsg(7, 11);
        GData.mSODSocket.StartWaitServer(7, 11, pData);
    }

    /// <summary>
    /// pvp의 시작을 서버에 송신한다.
    /// </summary>
    /// <param name="enemyPlayerID">적 파티의 유저ID</param>
    /// <param name="hardMode">PVP에서는 아직 쓰이지 않는다.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void sendPvpStart(int enemyPlayerID, byte hardMode)
    {
        // Skips sending while another request is awaiting a reply, so only one start request is
        // outstanding.
        if (GFunction.IsWaitServer())
            return;

        PacketData pData = new PacketData();
        pData.Push((int)enemyPlayerID);//적 플레이어 아이디
        pData.Push((byte)hardMode); //하드 모드 선택(현재 사용 안함)

        pData.SendMsg(8, 5);
        GData.mSODSocket.StartWaitServer(8, 5, pData);
    }
    /// <summary>
    /// pvp의 시작 패킷을 받아서 처리한다.
    /// </summary>
    /// <param name="pData">수신된 패킷</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void getPvpStart(PacketData pData)
    {
        // PVP always starts from fresh saved battle data; the new start state is saved again at
        // the end of this method after the server data is applied.
        BattleMemory.deleteBattle(); //이전 전투 데이터 삭제(pvp라서..)

        mBattleMode = 1;
        mTeamIdx = (ushort)GData.mPvpData.atkTeamIdx;
        mMyTeamStart = true;
        mMaxWave = 1;

        mWinKind = 2;//pvp 승리조건
        mWinKindProp = 24;
        mWinKindProp2 = 0;

        mBattleField = 0;
        mExploreBuff.Clear();

        mBattleSN = pData.Get<uint>();//전투번호 저장
        mEnemyPlayerLv = pData.Get<byte>();
        // The received AI mode is offset by 2 so PVP modes start at 2; exploration and raids use 3
        // directly.
        mPvpAiMode = (byte)(pData.Get<byte>() + 2);

        // Server sends the leader as a 1-based slot on the enemy side; adding MAX_PEOPLE_NUM - 1
        // maps it into the combined stand index range, e.g. with MAX_PEOPLE_NUM 5, a received 1
        // becomes 5.
        mEnemyLeader = (byte)(pData.Get<byte>() + BattleConst.MAX_PEOPLE_NUM - 1); //적 리더 위치

        ShowBattleLog("시작정보" + (uint)mEnemyLeader + ' ' + mEnemyPlayerLv + ' ' + mPvpAiMode);

        getPvpInfo(pData); //WW전투 정보를 갱신해 준다(서버에서 보낸 정보로)
        // Saved only after getPvpInfo so a later setPvpRestart reloads the server-provided team
        // data.
        BattleMemory.saveBattleStart();//전투 단위 데이터 저장
    }

    /// <summary>
    /// pvp를 처음부터 다시 시작할 때 전투 정보를 초기화한다.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void setPvpRestart()
    {
        mBattleMode = 1;
        mFriend = new TFriendInfo(true);
        mBattleField = 0;
        mExploreBuff.Clear();
        mMaxWave = 1;
        mMyTeamStart = true;
        // Restarting relies on the state saved by getPvpStart; mode and field fields are reset
        // here because the saved start data is loaded afterwards.
        BattleMemory.loadBattleStart();//저장된 전투 단위 데이터 가져오기
        BattleMemory.loadTurnStart();//저장된 턴 단위 데이터 가져오기
    }

    /// <summary>
    /// PVP결과를 전송한다.
    /// </summary>
    /// <param name="isWin">전투 승리 여부</param>
    /// <param name="myAliveNum">생존인원</param>
    /// <param name="enemyAliveNum">적 생존인원</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static void sendPvpEnd(bool isWin, byte myAliveNum, byte enemyAliveNum)
    {
        // Turn count is cast to a byte both here and in the packet, so more than 255 turns wraps.
        UI_PvpFinish.setPvpClassWin(isWin, myAliveNum, (byte)totalTurnNum);

        PacketData pData = new PacketData();
        pData.Push((uint)mBattleSN); //전투번호..
        pData.Push((byte)(isWin ? 1 : 0));//승패
        pData.Push((byte)totalTurnNum);//전투에 걸린 턴
        pData.Push(myAliveNum);//생존 물량
        pData.Push(enemyAliveNum);

        pData.SendMsg(8, 6);
        GData.mSODSocket.StartWaitServer(8, 6, pData);
    }
    /// <summary>
    /// 탐색전의 시작요청을 받아 처리한다.
    /// </summary>
    /// <param name="pData">수신된 패킷</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void getSearchStart(PacketData pData)
    {
        mBattleMode = 2;
        mTeamIdx = (ushort)GData.mRoleData.BattleTeamUse;
        mMyTeamStart = true;
        mMaxWave = 1;

        mWinKind = 1;//탐색전 승리조건
        mWinKindProp = 0;
        mWinKindProp2 = 0; //탐색전 량 0~1000

        mPvpAiMode = 3; //탐색전 AI 모드

        mBattleSN = pData.Get<uint>();//전투번호 저장
        mEnemyPlayerLv = pData.Get<ushort>();

        // A battle serial below 10000 marks a normal exploration battle against an NPC team; 10000
        // and above is a defence battle, and the packet layout differs after the level field.
        if (mBattleSN < 10000) //탐색전 일반이면..
        {
            // For the NPC case the ushort level already read from the packet is discarded and
            // replaced by the own team's level, but it still had to be read to keep the packet
            // position aligned.
            mEnemyPlayerLv = (ushort)GFunction.GetTeamLv((byte)(ushort)mTeamIdx, true);
            mEnemyLeader = BattleConst.STAND_IDX_NULL;
            getNpcTeamInfo(pData); //적 팀 정보 받아옴
        }
        else //방어전이면..
        {
            mEnemyLeader = (byte)(pData.Get<byte>() + BattleConst.MAX_PEOPLE_NUM - 1);

            ShowBattleLog("시작정보" + (uint)mEnemyLeader + ' ' + mEnemyPlayerLv + ' ' + mPvpAiMode);
            getPvpInfo(pData);//WW팀정보 갱신
        }

        // Buff data follows the team data in both branches, so it must be read last.
        getExploreBuff(pData);//버프정보 받음
        BattleSet.SetItem();
    }

    /// <summary>
    /// 탐색전의 종료를 서버에 전송한다.
    /// </summary>
    /// <param name="isWin">전투 승리 여부</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static void sendSearchEnd(bool isWin)
    {
        GStageMgr.SetBattleWin(isWin);

        PacketData pData = new PacketData();
        pData.Push((uint)mBattleSN); //전투번호..
        pData.Push((byte)(isWin ? 1 : 0));//승패
        // mDownTime is truncated to one byte.
        pData.Push((byte)mDownTime);

        pData.SendMsg(8, 13);
        GData.mSODSocket.StartWaitServer(8, 13, pData);
    }

    /// <summary>
    /// 약탈전의 시작요청을 송신한다.
    /// </summary>
    /// <param name="playerID">적의 유저 ID</param>
    /// <param name="matID">지도ID(실제 던전id +1)</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void sendRobberyStart(int playerID, ushort matID)
    {
        // Skips sending while another request is awaiting a reply, so only one start request is
        // outstanding.
        if (GFunction.IsWaitServer())
            return;

        PacketData pData = new PacketData();
        pData.Push(playerID);
        pData.Push(matID); //실제 던전 번호..

        pData.SendMsg(8, 21);
        GData.mSODSocket.StartWaitServer(8, 21, pData);
    }
    /// <summary>
    /// 약탈전의 시작요청을 받아 처리한다.
    /// </summary>
    /// <param name="pData">수신된 패킷.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void getRobberyStart(PacketData pData)
    {
        mBattleMode = 3;
        mTeamIdx = (ushort)GData.mPvpData.atkTeamIdx;
        mMyTeamStart = true;
        mMaxWave = 1;

        mWinKind = 5;//약탈전 승리조건
        mWinKindProp = 30;
        mWinKindProp2 = 0;

        mPvpAiMode = 3; //pvp AI 모드(탐색전일때의 AI와 동일)

        mBattleField = 0;
        mExploreBuff.Clear();

        mBattleSN = pData.Get<uint>();//전투번호 저장

        // Same serial split as exploration: below 10000 the enemy is a dungeon NPC team, otherwise
        // a player team whose level and leader follow in the packet.
        if (mBattleSN < 10000)
        {
            mEnemyPlayerLv = (ushort)GFunction.GetTeamLv((byte)(ushort)mTeamIdx, false);
            mEnemyLeader = BattleConst.STAND_IDX_NULL; //적 리더
            getNpcTeamInfo(pData); //적 팀 정보 받아옴(던전 전투 조건)
        }
        else //WW 약탈전이면..
        {
            mEnemyPlayerLv = pData.Get<byte>();
            mEnemyLeader = (byte)(pData.Get<byte>() + BattleConst.MAX_PEOPLE_NUM - 1);

            ShowBattleLog("시작정보" + (uint)mEnemyLeader + ' ' + mEnemyPlayerLv + ' ' + mPvpAiMode);
            getPvpInfo(pData);
        }
    }
    /// <summary>
    /// 약탈전의 종료를 서버에 전송한다.
    /// </summary>
    /// <param name="isWin">전투 승리 여부</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static void sendRobberyEnd(bool isWin)
    {
        PacketData pData = new PacketData();
        pData.Push((uint)mBattleSN); //전투번호..
        pData.Push((byte)(isWin ? 1 : 0));//승패

        pData.SendMsg(8, 22);
        GData.mSODSocket.StartWaitServer(8, 22, pData);
    }
}
