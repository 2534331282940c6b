using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;

public partial class BattleSys : MonoBehaviour
{
    #region Variable

    public static ObscuredInt mBattleMode = 0;  //뭐로 전투에 들어왔는가 From BATTLE_OUT

    private static ObscuredBool mMyTeamStart = true;  //내 팀 쪽 부터 시작? 아니면 상대방 턴 부터?
    private static TBattleData mBattleData = new TBattleData(true);         //전투중 문제가 있을 때 복구를 위해 메모리에 담아둠

    private static ObscuredUInt mBattleSN = 0;  //고유번호
    public static List<TBattleWave> mBattleWave = new List<TBattleWave>();  //적 구성
    public static ObscuredUShort mEnemyPlayerLv = 1;          //PVP일 경우에 적 레벨
    public static ObscuredByte mEnemyLeader = BattleConst.STAND_IDX_NULL;            //적 리더 스킬 무슨 캐릭?
    private static ObscuredBool mEnemyLeaderSkill = false;        //적 리더 쏫?
    private static List<TPvpInfo> mPvpInfo = new List<TPvpInfo>();          //PVP정보

    private static ObscuredByte mWinKind = 0;          //승리 조건 종류
    private static ObscuredUShort mWinKindProp = 0;      //승리 조건에 사용되는 값
    public static ObscuredUShort mWinKindProp2 = 0;      //승리 조건에 사용되는 값2
    /// <summary>
    /// The default is 3; lower values are a separate case.
    /// </summary>
    private static ObscuredByte mPvpAiMode = 3;        //BATTLE_PVP_TYPE (3이 디폴트값, 3보다 작을 경우엔 유저아이폰)

    private static ObscuredUShort mBattleField = 0;       //전장
    private static TFriendInfo mFriend = new TFriendInfo(true);            //친구

    /// <summary>
    /// Sized to MAX_PEOPLE_NUM like EnemyTeam, while SupTeam has a fixed 4 slots.
    /// </summary>
    public static TCharacter_BattleData[] BattleTeam = new TCharacter_BattleData[BattleConst.MAX_PEOPLE_NUM];     //아군 팀
    public static TCharacter_BattleData[] SupTeam = new TCharacter_BattleData[4];       //후방팀
    public static TCharacter_BattleData[] EnemyTeam = new TCharacter_BattleData[BattleConst.MAX_PEOPLE_NUM];    //적군 팀

    public static TItemData[] mBattleItemBag = new TItemData[6];       //전투중 사용할 수 있는 아이템

    /// <summary>
    /// Sized by ENEMY_MAX_PEOPLE rather than MAX_PEOPLE_NUM, so indexes into it must stay below
    /// that bound.
    /// </summary>
    public static ObscuredVector3[] mOriginPos = new ObscuredVector3[BattleConst.ENEMY_MAX_PEOPLE];     //일정시점에 공격자세로 변한 캐릭터를 원상태로 되돌려주기 위한 값
    public static int[] mOriginDepth = new int[BattleConst.ENEMY_MAX_PEOPLE];                          //원래 캐릭터 depth값

    public static ObscuredVector3 mCenterPos;                  //원진 형상 일 때의 센터 포지션
    public static Dictionary<ObscuredByte, MecanimController> mMecaCtrlDic = new Dictionary<ObscuredByte, MecanimController>();               //MecanimController들을 모아놓은 Dic (deathChkMsgPrc용으로 활용하고 있음)
    public static Dictionary<TAtkCmdInfo, ObscuredUShort> mAtkCmdInfo = new Dictionary<TAtkCmdInfo, ObscuredUShort>();        //공격시의 방식에 대한 정보
    public static TCharBattleInfo[] mCharBattleInfo = new TCharBattleInfo[2 * BattleConst.MAX_PEOPLE_NUM];      //캐릭터들의 현재 상태 정보

    private static List<ObscuredInt> mExploreBuff = new List<ObscuredInt>();               //탐색 중 패널에서 쓴 리스트
    private static Dictionary<ushort, double> mAtkSoundDic = new Dictionary<ushort, double>();     //공격 사운드 딕셔너리
    private static Dictionary<ushort, double> mDieSoundDic = new Dictionary<ushort, double>();     //죽을 때 사운드 딕셔너리
    public static ObscuredBool mIsNeedRandAct = false;     //행동순서가 랜덤일 때
    public static ObscuredBool mIsLose = false;       //내가 졌어?
    private static ObscuredBool mIsFirstTurn = true;     //첫 턴이라면?

    /// <summary>
    /// Starts at uint.MaxValue and is not set back by BattleSysStart.
    /// </summary>
    private static ObscuredUInt mNowActPower = uint.MaxValue;    //현재 턴의 액션파워 값
    private static ObscuredUInt mEnemyNowAct = uint.MaxValue;    //현재 턴의 enemy의 액션파워 값
    public static ObscuredUInt mNowWave = 1;          //현재 웨이브
    private static ObscuredUInt mMaxWave = 255;          //최대 웨이브
    private static ObscuredUInt mTurnNum = 0;          //턴 수
    public static ObscuredUInt mTotalTurnNum = 0;     //전체 턴 수
    private static ObscuredUShort mTeamIdx = 0;       //팀인덱스 번호 - 전투 스킵 시 안보내야됨

    private static ObscuredBool mIsClickPause = false;     //일시정지 버튼 누름?
    private static ObscuredByte mAIKind = 0;           //AIKIND - BATTLE_AI_KIND 참조
    private static float mAtkLockCount = -1;          //공격버튼 잠그기 (0.12초 동안만)
    public static ObscuredBool mUiLockButton = false;     //UI에 있는 버튼 잠그기 (연타에 의한 에러 방지)
    public static ObscuredBool mIsCheckEndTurn = false;     //턴 종료 체크 특수한 경우를 처리하기 위해 한 번 더 체크하기 위해 (예를 들어 리버스)
    public static ObscuredBool mIsChangeWave = false;     //턴과 턴 사이의 웨이브가 바뀔 때 체크
    public static ObscuredByte mDropIdx = BattleConst.STAND_IDX_NULL;           //드랍된 인덱스 (BattleRound 참조)
    public static ObscuredByte mPrize = 0;           //보상계열 (0 : 골드 및 경험치, 1 : 아이템)

    private static ObscuredBool mBFMode = false;          //BF모드인거?
    private static float mBFCount = -1;                     //BF모드 카운트
    private static ObscuredByte mBFCharNum = 0;        //BF모드 진입 캐릭터 번호

    public static ObscuredByte mDownTime = 0;        //다운타임 카운트
    private static ObscuredBool mIsChangeModelPhase = false;     //형상 변환 페이즈일 때

    private static ObscuredInt mEnemyLossTotalHP = 0;          //Enemy의 뺏긴 피
    public static ObscuredInt mEnemyTurnDamageHP = 0;         //Enemy의 턴 동안 뺏긴 피
    private static ObscuredInt mRebornCount = 0;               //리본 횟수
    #endregion

    #region Static Function

    //BattleSys 전투 상태 초기화
    public static void BattleSysStart()
    {
        // Resets cross-class battle flags first so state from a previous battle cannot leak into
        // the new one's turn and phase handling.
        ConnectBattle.mIsConnectBattleFinish = false;
        BattleHit.mIsBombPhase = false;
        BattleHit.mIsMindPhase = false;

        // Each enemy action slot gets a fresh empty queue; any actions queued from the previous
        // battle are dropped rather than replayed.
        for (int i = 0; i < ConnectBattle.mEnemyActionQueue.Length; ++i)
            ConnectBattle.mEnemyActionQueue[i] = new Queue<TEnemyAction>();

        // Every character slot of both sides is rebuilt, since the array holds 2 * MAX_PEOPLE_NUM
        // entries: ally slots and enemy slots together.
        for (int i = 0; i < mCharBattleInfo.Length; ++i)
        {
            mCharBattleInfo[i] = new TCharBattleInfo(true);

            // Clears every first-hit flag explicitly, so the reset does not rely on what the
            // TCharBattleInfo constructor sets.
            for (int j = 0; j < mCharBattleInfo[i].isFirstHit.Length; ++j)
            {
                mCharBattleInfo[i].isFirstHit[j] = false;
            }
        }


        // The shared GData team is only wiped while not logged in; when logged in it is kept as it
        // is.
        if (!GData.mSODSocket.NowIsLogin)
        {
            for (int i = 0; i < GData.BattleTeam.Length; ++i)
                GData.BattleTeam[i] = new TBattleTeam(true);
        }

        // Team slots are filled with fresh objects, never left null, so later code can index any
        // slot without a null check.
        for (int i = 0; i < BattleTeam.Length; ++i)
            BattleTeam[i] = new TCharacter_BattleData(true);

        for (int i = 0; i < SupTeam.Length; ++i)
            SupTeam[i] = new TCharacter_BattleData(true);

        for (int i = 0; i < EnemyTeam.Length; ++i)
            EnemyTeam[i] = new TCharacter_BattleData(true);

        for (int i = 0; i < mBattleItemBag.Length; ++i)
            mBattleItemBag[i] = new TItemData(true);

        // Negative means unlocked; isAtkBtnLock reports a lock only while this value is zero or
        // more.
        mAtkLockCount = -1f;
        ConnectBattle.mWaitTurnEndTime = 0;
        ConnectBattle.mIsSendAtkBuff = false;
        ConnectBattle.mIsAtkBuffPhase = false;
        ConnectBattle.mIsSendTurnEnd = 0;
        ConnectBattle.mWaitAtkBuffTime = 0;
        mIsClickPause = false;
        // Zero turns auto-play off, because isClickAI is true only for a value above zero.
        mAIKind = 0;
        mIsCheckEndTurn = false;
        mUiLockButton = false;
        mIsLose = false;
        // Wave, turn counters, action power and battle data are not touched here and keep their
        // last values until set elsewhere.
        mIsFirstTurn = true;
        mIsChangeWave = false;
        // Sound timing dictionaries are cleared so entries from the last battle's characters do
        // not carry over.
        mAtkSoundDic.Clear();
        mDieSoundDic.Clear();
    }

    #endregion

    #region Variable Get

    /// <summary>
    /// Converts through int because the obscured value is stored as an int; a value outside
    /// EBattle's members still casts without error.
    /// </summary>
    public static EBattle battleMode { get { return (EBattle)(int)mBattleMode; } }

    public static ushort teamIdx { get { return mTeamIdx; } }

    public static TFriendInfo friend { get { return mFriend; } }

    public static byte winKind { get { return mWinKind; } }

    public static ushort winKindProp { get { return mWinKindProp; } }

    public static ushort winKindProp2 { get { return mWinKindProp2; } }

    public static ushort battleField { get { return mBattleField; } }

    public static uint nowActPower { get { return mNowActPower; } }

    public static uint enemyActPower { get { return mEnemyNowAct; } }

    public static uint nowWave { get { return mNowWave; } }

    public static uint maxWave { get { return mMaxWave; } }

    public static uint turnNum { get { return mTurnNum; } }

    public static uint totalTurnNum { get { return mTotalTurnNum; } }

    public static TBattleData battleData { get { return mBattleData; } }

    public static uint battleSN { get { return mBattleSN; } }

    public static bool isClickPause { get { return mIsClickPause; } }

    /// <summary>
    /// Any nonzero AI kind counts as AI being on, whatever kind it is.
    /// </summary>
    public static bool isClickAI { get { return mAIKind > 0; } }

    public static byte aiKind { get { return mAIKind; } }

    /// <summary>
    /// Locked from zero upward, so a count of exactly 0 still reads as locked.
    /// </summary>
    public static bool isAtkBtnLock { get { return mAtkLockCount >= 0; } }

    public static bool bfMode { get { return mBFMode; } }

    public static byte bfCharNum { get { return mBFCharNum; } }

    public static int rebornCount { get { return mRebornCount; } }

    public static ushort enemyPlayerLv { get { return mEnemyPlayerLv; } }

    public static byte pvpAiMode { get { return mPvpAiMode; } }

    public static byte enemyLeader { get { return mEnemyLeader; } }

    public static bool enemyLeaderSkill { get { return mEnemyLeaderSkill; } }

    /// <summary>
    /// The random action order flag is only honoured in Connect mode; ConnectOut always uses random
    /// order and every other mode never does.
    /// </summary>
    public static bool isNeedRandAct
    {
        get
        {
            if (battleMode == EBattle.Connect)
            {
                return mIsNeedRandAct;
            }
            else if (battleMode == EBattle.ConnectOut)
            {
                return true;
            }

            return false;
        }
    }

    #endregion
}
