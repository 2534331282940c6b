/*
 * Holds plain value records for a battle team: a team record with player and friend ids, leader
 * and friend slot indexes and a member array, plus a stats record for each member. Each bool
 * constructor zeroes every field. The flag argument is never read; it only gives these structs a
 * constructor that can be called explicitly.
 */
using System.Runtime.CompilerServices;

//!< フルチームの状態データ
public struct TFightTeamData
{
    public int playerID;
    public int firndID;
    public byte leaderIdx;
    public byte friendIdx;
    public ushort firnedCardId;
    public TFightTeamMemberData[] memberDataAy;

  //-----------------------------------
  //!< 新規データ作成
  //-----------------------------------
  [MethodImpl(MethodImplOptions.NoInlining)]
  public TFightTeamData( bool aFlag )
  {
    playerID = 0;
    firndID = 0;
    leaderIdx = 0;
    friendIdx = 0;
    firnedCardId = 0;
    // The array gets ten slots. Each slot is a default member struct with all fields zero, since
    // array creation does not run the element constructor.
    memberDataAy = new TFightTeamMemberData[10];
  }
}

//!< チーム1人の状態データ
public struct TFightTeamMemberData
{
    public byte memberIdx;
    public ushort cardId;
    public ushort memberLv;
    public ushort memberHP;
    public ushort memberATK;
    public ushort memberDEF;
    public ushort memberHEAL;
    public byte skillState;
    
    //----------------------------------
    // 覚醒
    //----------------------------------
    public ushort wpId;
    public byte breakCount;

  //-----------------------------------
  //!< 新規データ作成
  //-----------------------------------
  [MethodImpl(MethodImplOptions.NoInlining)]
  public TFightTeamMemberData( bool aFlag )
  {
    memberIdx = 0;
    cardId = 0;
    memberLv = 0;
    memberHP = 0;
    memberATK = 0;
    memberDEF = 0;
    memberHEAL = 0;
    skillState = 0;
    wpId = 0;
    breakCount = 0;
  }
}
