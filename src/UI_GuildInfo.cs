/*
 * Shows one guild's name, ID, member count, emblem and four facility levels in a popup.
 * openGuildInfo shows the player's own guild data directly, with no server round trip; for any
 * other guild it sends a request, and getGuildInfo later reads the reply into mGuildData and shows
 * the window. OnLoadComplete binds the labels and close button, and OnShow fills them only when
 * the window becomes visible.
 */
using UnityEngine;


public class UI_GuildInfo : UISingleton<UI_GuildInfo>
{

	private UITexture mTexture;
	private UILabel mNameLabel;

	private UILabel mIDLabel;
	private UILabel mMemberLabel;
	private UILabel mBaseLabel;
	private UILabel mAtkLabel;
	private UILabel mDefLabel;
	private UILabel mEnergyLabel;

	private TGuildData mGuildData = new TGuildData(true);


	private void showGuildInfo()
	{
		mNameLabel.text = mGuildData.guildName;
		mIDLabel.text = "ID : "+mGuildData.guildID.ToString();
		// Builds the prefix and then "count/max": for example, 12 members of 30 gives the prefix
		// followed by "12/30".
		mMemberLabel.text = GFunction.GetCommStr(50126) + mGuildData.guildMemberCount.ToString() + "/" + mGuildData.guildMemberMaxCount.ToString();
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mTexture, GFunction.GetGuildResName(mGuildData.guildPicId)));
	
		mBaseLabel.text = GFunction.GetCommStr(50105) + mGuildData.guildBaseLv.ToString();
		mAtkLabel.text = GFunction.GetCommStr(50106) + mGuildData.guildAtkBaseLv.ToString();
		mDefLabel.text = GFunction.GetCommStr(50107) + mGuildData.guildDefBaseLv.ToString();
		mEnergyLabel.text = GFunction.GetCommStr(50108) + mGuildData.guildEnergyBaseLv.ToString();
	}

	// UI Event------------------------------------------------------
	private void clickedClose(GameObject obj)
	{
		DestroyInst();
	}

	// 외부 입력 함수
	protected override void OnLoadComplete()
	{
		GameObject mBaseRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "Root_Base");

		mTexture = ComponentUtil.GetChildComponentByName<UITexture>(mBaseRoot, "Texture");
		mNameLabel = ComponentUtil.GetChildComponentByName<UILabel>(mBaseRoot, "Label_Name");
		
		mIDLabel = ComponentUtil.GetChildComponentByName<UILabel>(mBaseRoot, "Label_ID");
		mMemberLabel = ComponentUtil.GetChildComponentByName<UILabel>(mBaseRoot, "Label_Member");

		mDefLabel = ComponentUtil.GetChildComponentByName<UILabel>(mBaseRoot, "Label_Def");
		mBaseLabel = ComponentUtil.GetChildComponentByName<UILabel>(mBaseRoot, "Label_Base");
		mAtkLabel = ComponentUtil.GetChildComponentByName<UILabel>(mBaseRoot, "Label_Atk");
		mEnergyLabel = ComponentUtil.GetChildComponentByName<UILabel>(mBaseRoot, "Label_Energy");

		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mBaseRoot, "ButtonClose")).onClick = clickedClose;
	}

	protected override void OnShow(bool isShow)
	{
		// Rendering happens only here, so mGuildData must be set before Show(true) is called, as
		// both openGuildInfo and getGuildInfo do.
		if (isShow)	
			showGuildInfo();
	}


	public void openGuildInfo(int guildID)
	{
		if(guildID == GData.mRoleData.guildId)
		{
			mGuildData = GData.mSelfGuildData;
			Show(true);
		}
		else
			askGuildInfo(guildID);
	}

	// Server
	private void askGuildInfo(int guildID)
	{
		// If a server reply is still pending, the window is destroyed and no second request is
		// sent.
		if(GFunction.IsWaitServer())
		{
			MonoSingleton<UI_GuildInfo>.DestroyInst();
			return;
		}

		PacketData Pdata = new PacketData();
		Pdata.Push<int>(guildID, false);

		Pdata.SendMsg((byte)ServerInfo.ServerCmdGuild.GUILD, (byte)ServerInfo.ServerCmdGuild.SC_REQ_GUILD_INFO);
		// Marks this command pair and packet as awaiting a reply, which is what IsWaitServer
		// checks for.
		GData.mSODSocket.StartWaitServer((byte)ServerInfo.ServerCmdGuild.GUILD, (byte)ServerInfo.ServerCmdGuild.SC_REQ_GUILD_INFO, Pdata);
	}

	public void getGuildInfo(PacketData pData, int guildID )
	{
		mGuildData.guildID = guildID;
		// The fields are read in packet order (name, picture, member count, apply flag, then four
		// levels), so reordering these lines would misread every later value.
		mGuildData.guildName = pData.Get<string>(false);
		mGuildData.guildPicId = pData.Get<ushort>(false);
		mGuildData.guildMemberCount = pData.Get<ushort>(false);
		mGuildData.isOpenApply = pData.Get<byte>(false);
		mGuildData.guildBaseLv = pData.Get<ushort>(false);
		mGuildData.guildAtkBaseLv = pData.Get<ushort>(false);
		mGuildData.guildDefBaseLv = pData.Get<ushort>(false);
		mGuildData.guildEnergyBaseLv = pData.Get<ushort>(false);
		// The packet carries no member limit, so it is derived from the base facility level just
		// read.
		mGuildData.guildMemberMaxCount = GFunction.GetGuildFacilityValue((byte)GuildFacilityId.GuildBase, mGuildData.guildBaseLv);
		
		Show(true);
	}

	// The guild info request: main kind 18, sub 31 (answered by NetMsg_018_031).
	private static class ServerInfo
	{
		public enum ServerCmdGuild : byte
		{
			GUILD = 18,
			SC_REQ_GUILD_INFO = 31
		}
	}
}
