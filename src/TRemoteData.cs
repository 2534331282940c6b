/*
 * Holds plain records that the client keeps about game data and the player's account, role,
 * stages, PvP, guild battles, buffs and skill effects. Each struct has a constructor whose bool
 * argument is never read. That constructor exists only to give fields non-default starting values,
 * such as empty strings in place of null, fresh collections, or starting levels and AP. Several
 * fields use ObscuredInt, ObscuredUShort, ObscuredShort and ObscuredByte. These accept plain
 * numbers through implicit conversion, so assignments like pX = 0 work unchanged. TChapData
 * reaches per-stage records through TStageClearList, which creates them on demand.
 */
using System.Collections.Generic;

public struct TCharStrData
{
    public ushort charID;
    public string charName;
    public string charInfo;
    public string illustName;
    public string vocalName;
    
    public TCharStrData(bool boolFlag)
    {
    	charID = 0;
    	charName = string.Empty;
    	charInfo = string.Empty;
    	illustName = string.Empty;
    	vocalName = string.Empty;
    
    }
    
}

[System.Serializable]
public struct TMailTextData
{
    public ushort mailID;
    public string textStr1;
    public string textStr2;
    public ushort charId;
    
    public TMailTextData(bool boolFlag)
    {
    	mailID = 0;
    	textStr1 = string.Empty;
    	textStr2 = string.Empty;
    	charId = 0;
    
    }
    
};
public struct TServerData
{
    public string gsName;
    public BetterList<string> gsIPList;

    public TServerData(bool boolFlag)
    {
    	gsName = string.Empty;
    	// default(TServerData) leaves gsIPList null; only this constructor allocates the list, so
    	// code that adds IPs needs a value built through it.
    	gsIPList = new BetterList<string>();
    
    }
}

public struct TPoint
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt pX;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt pY;
    public TPoint(bool boolFlag)
    {
        pX = 0;
        pY = 0;
    }
    public TPoint(int posX, int posY)
    {
        pY = posY;
        pX = posX;
    }
    /// <summary>
    /// As a struct, SetPos changes only the variable it is called on; calling it on a copy, such as
    /// a value read from a list element or a property, leaves the stored point unchanged.
    /// </summary>
    public void SetPos(int posX, int posY)
    {
        pX = posX;
        pY = posY;
    }
    public void SetPos(TPoint setPos)
    {
        pX = setPos.pX;
        pY = setPos.pY;
    }
    public override bool Equals(object compareObj)
    {
        TPoint compareStruct = (TPoint)compareObj;

        // Two points are equal when both obscured coordinates match, e.g. (3,4) equals (3,4) but
        // not (4,3).
        return (pX == compareStruct.pX && pY == compareStruct.pY);
    }


    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    public static bool operator ==(TPoint aPoint, TPoint bPoint)
    {
        // 값이 같은지 비교
        return aPoint.Equals(bPoint);
    }

    public static bool operator !=(TPoint aPoint, TPoint bPoint)
    {
        
        return !aPoint.Equals(bPoint);
    }

}
public struct TPlayerLoginInfo
{
    //player Info
    public uint playerID;

    public ushort serverDataVer; //0이면 없음. 
    public ushort serverGroupID; //0이면 없음
    public ushort serverGSID; // 0이면 없음
    public uint checkCode; //보안용 코드

    public bool treasureOpen;

    public TPlayerLoginInfo(bool boolFlag)
    {
        playerID = 0;
        serverDataVer = 0;
        serverGroupID = 0;
        serverGSID = 0;
        checkCode = 0;
        treasureOpen = false;
    }   
}
public struct TRoleData
{
    /// <summary>
    /// The record before the server's role data (the constructor's, or none) has no name; it compares equal to null.
    /// </summary>
    public static bool operator ==(TRoleData data, object other) { return other == null ? string.IsNullOrEmpty(data.roleName) : data.Equals(other); }
    /// <summary>
    /// != is the negation of ==. Compared with null, a record with a non-empty roleName is != null.
    /// Compared with any other object, == falls to ValueType.Equals, which is true only for a boxed
    /// TRoleData whose fields all match.
    /// </summary>
    public static bool operator !=(TRoleData data, object other) { return !(data == other); }

    public string roleName;
    public string roleIntroduction;
    public ushort headPicID;
    public ushort headPicLV;
    public ushort nowScene;


    public uint roleExp;
    public ushort roleLV;
    public ushort nowAct;
    public ushort maxAct;
    public double actRecTime;

	public uint gameCoin;
    public uint realMoney;
    public uint resOil;

	public byte BattleTeamUse; //배틀 팀 번호 몇번째 할지
    public byte BattleMainTeam; //월드의 메인팀 설정

    public uint FriendPoint; //보유 우정포인트
    public ushort NormalOrderTicket; //보통식재료
    public ushort RareOrderTicket; // 희귀식재료

    public uint Medal1; //기본 훈장
    public uint Medal2; //항구 정비 훈장
    public uint Medal3; //추가대전 훈장

     public byte mFriendExpandCount; // 추가 확장 횟수
     public uint mTotalPrepaid; // 선결제 합계(가이드 이벤트 확인 여부)
     public uint apWater10; // 지난 회복 나머지
     public uint apWaterMax; // 최대 회복 만큼의 나머지
     public uint rebornWater; // 부활 에너지 나머지
     public uint searchPoint; // 수색 포인트

     public uint guildId; // 소속 길드 아이디
     public byte playerFlag2; // 추가 사용자 설정 정보, 1~8비트 사용가능
     public uint guildPoint; // 획등 길드 포인트



    /// <summary>
    /// Starts at level 1 with maxAct 1 and an empty roleName, so a freshly built record still
    /// counts as == null until a name is filled in.
    /// </summary>
    public TRoleData(bool boolFlag)
    {
         nowScene = 0;
         roleName = string.Empty;
         roleIntroduction = string.Empty;
         headPicID = 0;
         headPicLV = 0;
         roleExp = 0;
         roleLV = 1;
         nowAct = 0;
         maxAct = 1;
         actRecTime = 0;
         gameCoin = 0;
         realMoney = 0;
         resOil = 0;

         BattleTeamUse = 0;
         BattleMainTeam = 0;

         FriendPoint = 0;
         NormalOrderTicket = 0;
         RareOrderTicket = 0;

         Medal1 = 0;
         Medal2 = 0;
         Medal3 = 0;

         mFriendExpandCount = 0;
         mTotalPrepaid = 0;
         apWater10 = 0;
         apWaterMax = 0;
         rebornWater = 0;
         searchPoint = 0;
         guildId = 0;
         playerFlag2 = 0;
         guildPoint = 0;
    }
}

/// <summary>
/// 스테이지에 관한 정보
/// </summary>
public struct TRoleStageData
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] resNowAy;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] resMoveCostAy;
    public TRoleStageData(bool boolFlag)
    {
        // Both arrays hold exactly two entries, indexes 0 and 1; any other index throws
        // IndexOutOfRangeException.
        resNowAy = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[2];
        resMoveCostAy = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[2];
    }
}
public struct TPlayerData
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] resAy;
    public TPlayerData(bool boolFlag)
    {
        // As in TRoleStageData, resAy has exactly two slots, 0 and 1.
        resAy = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[2];
    }
}
public struct TChapData
{
    public TStageClearList chapClearAy;
    public TChapData(bool boolFlag)
    {
        // Only this constructor allocates the stage list; default(TChapData) has chapClearAy null,
        // and indexing it would throw NullReferenceException.
        chapClearAy = new TStageClearList();
    }
}
/// <summary>
/// The explore state of each stage by its index (stage id - 1), made on first use.
/// </summary>
public class TStageClearList
{
    System.Collections.Generic.Dictionary<int, TRoleStageData> mStageDic = new System.Collections.Generic.Dictionary<int, TRoleStageData>();
    public TRoleStageData this[int idx]
    {
        get
        {
            TRoleStageData stageData;
            // Any int key is accepted and stored, including negative ones. The value returned is a
            // copy of the stored struct but shares its arrays. So list[3].resNowAy[0] = 5 is kept,
            // while assigning a new array to resNowAy on the returned copy is not.
            if (!mStageDic.TryGetValue(idx, out stageData))
            {
                stageData = new TRoleStageData(true);
                mStageDic.Add(idx, stageData);
            }
            return stageData;
        }
    }
}
public struct TPvpData
{
    public byte classVal;
    public int rank;
    public int point;   // 포인트
    public ushort playVal;
    public ushort winVal;

    public ushort classAP; // 내 ap
    public ushort classMaxAP; // 내 ap 최대치
    public ushort robAP; // 상대 탈취 ap
    public ushort robMaxAP; // 상대 탈취 ap 최대치
    public double robAPRecTime; // 회복 시간

    public byte atkTeamIdx; // 출격 idx
    public byte defTeamIdx; // 방어 idx
    public byte defAiMode; // 멘탈 모드 0은 좌표 측정

    public byte pointReward;
    public byte playTimeReward;

    public TPvpData(bool boolFlag)
    {
        // A new PvP record starts in class 1 with both own AP and rob AP full at 5 of 5; rank,
        // points, play and win counters and the reward flags start at 0.
        classVal = 1;
        rank = 0;
        point = 0;
        playVal = 0;
        winVal = 0;

        classAP = 5;
        classMaxAP = 5;
        robAP = 5;
        robMaxAP = 5;
        robAPRecTime = 0;

        atkTeamIdx = 0;
        defTeamIdx = 0;
        defAiMode = 0;
        pointReward = 0;
        playTimeReward = 0;
    }
}
public struct TGuildBattleData
{
    public int defenceRank;
    public ushort defenceAP;

    public int defenceSelfPoint;
    public int defenceGuidePoint;


    public TGuildBattleData(bool boolFlag)
    {
        defenceRank = 0;
        defenceAP = 0;
        defenceSelfPoint = 0;
        defenceGuidePoint = 0;
    }
}

public struct TBuffInfo
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort buffID;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort buffVal1;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort buffVal2;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredShort buffTurn;

    public TBuffInfo(bool boolFlag)
    {
        buffID = 0;
        buffVal1 = 0;
        buffVal2 = 0;
        buffTurn = 0;
    }
}
public struct TSkillEffInfo
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt skillID;
    public List<CodeStage.AntiCheat.ObscuredTypes.ObscuredByte> target;

    public TSkillEffInfo(bool boolFlag)
    {
        skillID = 0;
        // default(TSkillEffInfo) leaves target null; this constructor gives an empty list ready
        // for Add.
        target = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredByte>();
    }
}
