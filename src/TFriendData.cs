/*
 * Stores one friend entry: identity, level, last login, the stats of the friend's leader card, a
 * message and awakening data. The bool constructor zeroes numbers and empties strings, but starts
 * friendType and isGetFriendPoint at 1. Clone writes each field into a new struct value. Strings
 * are immutable, so sharing their references between the copy and the source cannot let a change
 * to one show in the other.
 */
using System.Runtime.CompilerServices;

//=======================================================
//!< フレンドデータ
//-------------------------------------------------------
public struct TFriendData
{
	public byte friendIdx;			   //!< フレンド番号（D_USER.USER_FRIEND_IDX）
	public uint friendId;              //!< フレンドID
	public string friendName;		    //!< フレンド名
	public uint friendLv;              //!< フレンドレベル
	public uint lastOnline;			   //!< 最終ログイン時間
	public ushort friendLeaderId;          //!< フレンドリーダーキャラID
	public ushort friendLeaderLv;      //!< フレンドリーダーレベル
	public ushort friendLeaderHp;      //!< フレンドリーダーHP
	public ushort friendLeaderAtk;     //!< フレンドリーダーATK
	public ushort friendLeaderDef;     //!< フレンドリーダーDEF
	public ushort friendLeaderHeaf;    //!< フレンドリーダーHEAL
	public string friendMessage;       //!< 一言メッセージ
	public byte friendType;			   //!< 0-未設定 1-拡張 2-自動
	public byte isGetFriendPoint;	   //!< 0-フレンドポイント未取得 1-フレンドポイント取得済み
	public byte isOpenSkill;           //!< 星3以上チェック

	//----------------------------------
	// 覚醒
	//----------------------------------
	public ushort wpID;            //!< 装備武器ID
	public byte breakCount;        //!< 現在の覚醒カウント
	

	//-----------------------------------
	//!< 新規データ作成
	//-----------------------------------
  [MethodImpl(MethodImplOptions.NoInlining)]
	public TFriendData( bool aFlag )
	{
    friendIdx = 0;
    friendId = 0;
    friendName = string.Empty;
    friendLv = 0;
    lastOnline = 0;
    friendLeaderId = 0;
    friendLeaderLv = 0;
    friendLeaderHp = 0;
    friendLeaderAtk = 0;
    friendLeaderDef = 0;
    friendLeaderHeaf = 0;
    friendMessage = string.Empty;
    // 1 selects the type that the field comment lists as extended, rather than 0 for unset.
    friendType = 1;
    // A new entry starts as if the friend point had already been taken (value 1).
    isGetFriendPoint = 1;
    isOpenSkill = 0;
    wpID = 0;
    breakCount = 0;
	}

	//-----------------------------------
	//!< データ複製
	//-----------------------------------
  [MethodImpl(MethodImplOptions.NoInlining)]
	public TFriendData Clone()
	{
		// Every field is copied into the new record.
		TFriendData self = default(TFriendData);

		self.friendIdx = this.friendIdx;
		self.friendId = this.friendId;
		self.friendName = this.friendName;
		self.friendLv = this.friendLv;
		self.lastOnline = this.lastOnline;
		self.friendLeaderId = this.friendLeaderId;
		self.friendLeaderLv = this.friendLeaderLv;
		self.friendLeaderHp = this.friendLeaderHp;
		self.friendLeaderAtk = this.friendLeaderAtk;
		self.friendLeaderDef = this.friendLeaderDef;
		self.friendLeaderHeaf = this.friendLeaderHeaf;
		self.friendMessage = this.friendMessage;
		self.friendType = this.friendType;
		self.isGetFriendPoint = this.isGetFriendPoint;
		self.isOpenSkill = this.isOpenSkill;
		self.wpID = this.wpID;
		self.breakCount = this.breakCount;
		
		// Because TFriendData is a struct, plain assignment already copies these same values.
		return self;
	}
}
