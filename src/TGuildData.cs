using System.Runtime.CompilerServices;

//=================================================
// *** ギルド
//-------------------------------------------------
public class TGuildData
{
	/// <summary>
	/// Guild summary. The (true) constructor starts its strings empty.
	/// </summary>
	public int guildID;          //!< ギルドID
	public string guildName;     //!< ギルド名
	public ushort guildPicId;    //!< ギルド画像
	public ushort guildMemberCount;      //!< ギルドメンバー数
	public ushort guildMemberMaxCount;   //!< ギルドメンバー最大数
	public byte isOpenApply;			 //!< 申請受付を告知する
	public ushort guildBaseLv;            //!< ギルドレベル
	public ushort guildAtkBaseLv;        //!< ATKGレベル
	public ushort guildDefBaseLv;        //!< DEFGレベル
	public ushort guildEnergyBaseLv;     //!< ENEGレベル
	public  string guildMessage;       //!< 一言

	//----------------------
	// 次のレベルアップに必要な値
	//----------------------
	public int guildBaseNeedValue;        //!< ギルドLv
	public int guildAtkBaseNeedValue;    //!< ATKLv
	public int guildDefBaseNeedValue;    //!< DEF
	public int guildEnergyBaseNeedValue; //!< EN

	public TGuildData(bool aFlag)
	{
		guildName = string.Empty;
		guildMessage = string.Empty;
	}
}
