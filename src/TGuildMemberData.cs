using System.Runtime.CompilerServices;

//=================================================
// *** ギルドメンバー情報
//-------------------------------------------------
public class TGuildMemberData
{
	
	/// <summary>
	/// Guild member. It is a class, so copies share one reference; the (true) constructor starts its
	/// strings empty.
	/// </summary>
	public uint playerId;            //!< プレイヤーID
	public string playerName;       //!< プレイヤー名
	public uint playerLv;            //!< レベル
	public uint lastOnline;          //!< 最後にオンラインに来たの時間
	public ushort leaderId;          //!< リーダー画像
	public ushort leaderLv;          //!< キャラレベル
    public ushort leaderHp;          //!< キャラHP
    public ushort leaderAtk;         //!< キャラATK
    public ushort leaderDef;         //!< キャラDEF
    public ushort leaderHeaf;        //!< キャラHEAL
    public string playerMessage;     //!< プレイヤーの一言
    public byte isOpenSkill;     /// 星3以上チェック
    
    //----------------------------------
    // 覚醒
    //----------------------------------
    public ushort wpID;            //!< 装備武器ID
    public byte breakCount;        //!< 現在の覚醒カウント
    
    //----------------------
    // プレイヤーのギルド情報
    //----------------------
    
    public byte guildRank;		    //!< ギルドランク0:団长 1:副长 2:成员 3:申请者
	public int guildPoint;			//!< ギルドポイント

	public TGuildMemberData(bool aFlag)
	{
		playerName = string.Empty;
		playerMessage = string.Empty;
	}
}
