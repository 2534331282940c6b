/*
 * Fills the main guild page from the shared GData.mSelfGuildData and sends the page's guild
 * requests to the server. SetMain drives the refresh: it reads the player's rank, re-enables the
 * buttons, writes the labels, then calls SetApplyStateBtn, SetGuildPermissions and SetFacilityData
 * in that order. SetGuildPermissions relies on mSelfRank having been set first. Every request goes
 * out under main ID 18 with a per-action sub ID. All senders except quit mark the socket as
 * waiting, so a second request is dropped until the reply arrives; quitting instead switches to
 * the hometown page at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NeedPermissionBtn = UI_Guild.UI_GuildButton;

public partial class UI_Guild : UISingleton<UI_Guild> {

    #region DEFINE

    private const float BOX_INIT_POS_Y = 455;
    private const float BUILD_INIT_POS_Y = 440;
    private const float BOX_SPACING = 190;
    private const float BUILD_BOX_SPACING = 240;
    private const float GET_GUILD_SPACING_TIME = 3;
    private const int SHOW_BOX_COUNT =7;
    private const int MESSAGE_STR_COUNT = 30 * 4;

    private const int GUILD_MESSAGE_DEFAULT_STR_ID = 50178;

    private const int GUILD_BASE_STR_ID = 50105;
    private const int GUILD_ATKBASE_STR_ID = 50106;
    private const int GUILD_DEFBASE_STR_ID = 50107;
    private const int GUILD_ENERGYBASE_STR_ID = 50108;

    private const int GUILD_BASEINFO_STR_ID = 50163;
    private const int GUILD_ATKBASEINFO_STR_ID = 50164;
    private const int GUILD_DEFBASEINFO_STR_ID = 50165;
    private const int GUILD_ENERGYBASEINFO_STR_ID = 50166;

    private const int GUILD_MEMBER_STR_ID = 50126;
    private const int GUILD_RANK_STR_ID = 50126;
    private const int GUILD_CONTRIBUTION_STR_ID = 50126;

    private const int GUILD_FACILITY_COUNT = 4;
    private const int GUILD_CONTRIBUTION_VALUE = 1;
    private const int GUILD_CONTRIBUTION_MONEY = 1000;
    /// <summary>
    /// Evaluates to 1,000,000,000, which still fits in an int (the limit is about 2.147 billion);
    /// one more factor of ten would overflow.
    /// </summary>
    private const int GUILD_MAX_CONTRIBUTION_MONEY = 1000 * 1000 * 1000;
    private const int GUILD_LIST_MAX_COUNT = 50;
    private const int SE_LVUP = 104;
    private const int ADD_VALUE = 2;
    private const int ADD_COUNT = 10;
    private const int ADD_ONCE_COUNT = 15;

    /// <summary>
    /// First byte of every guild packet sent here; the *_ID constants below are the second byte
    /// that picks the action.
    /// </summary>
    private const byte NET_GUILD_MAIN_ID = 18;
    private const byte NET_GUILD_SET_MESSAGE_ID = 35;
    private const byte NET_GUILD_QUIT_ID = 39;
    private const byte NET_GUILD_DISBAND_ID = 50;
    private const byte NET_GUILD_APPLY_STATE_ID = 51;

    private const string LV_STR = "Lv.";
    private const string GUILD_ID_STR = "ID:";
    private const string GUILD_MEMBER_STR = "/";
    private const string BTN_BG_CLOSE_STR = "UIbak_004f";
    private const string BTN_BG_OPEN_STR = "UIbak_004c";
    private const string FRIEND_ICON_ID = "CS10000";
    private const string DEFAULT_RARE_STR = "00_Ns";
    private const string BASE_VALUE_NEXT_STR = " >>";
    private const string BASE_VALUE_STR = "%";
    private const string BASE_NEXT_STR = "NEXT:";
    private const string BASE_LVMAX_STR = "MAX";
    private const string BASE_LVUP_EFF_STR = "EF30019";

    #endregion

    #region MAIN_VIEW

    private enum GuildPage
    {
        bMain,
        bGuildMember,
        bGuildBase,
		sSetJob,
        sMasterBtn,
        sSubMasterBtn,
    }

    private bool mIsShowLog;
    private EGuildPage mShowPage;
    private EGuildPage mBackPage;
    private Stack<EGuildPage> mBeforePage;
    private GameObject mMain;
    private GameObject mMember;
    private GameObject mBase;
    private GameObject mSetJob;
    private GameObject mMasterBtn;
    private GameObject mSubMasterBtn;
    private UISprite mMask;
    private byte mSelfRank;
    private byte mSetRank;

    /// <summary>
    /// Static, so these flags outlive any one instance of the page and start as true.
    /// </summary>
    public static bool mIsNeedGetSelfGuildData = true;
    public static bool mIsNeedGetGuildMemberData = true;
    public static bool mIsNeedGetApplyListData = true;
    public static bool mIsGoGuildPage = false;

	// Main
    private GameObject mGuildMessageOKBtn;
    private GameObject mMessageEditUI;
    private GameObject mEditGuildMessageBtn;
    private UIButton mOpenApply;
    private UISprite mOpenApplyS;
    private NeedPermissionBtn mMemberApplyBtn;
    private NeedPermissionBtn mQuitGuildBtn;
    private NeedPermissionBtn mDisbandBtn;
    private NeedPermissionBtn mMemberListBtn;
    private NeedPermissionBtn mJobSetBtn;
    private NeedPermissionBtn mContributionBtn;
    private NeedPermissionBtn mDefendBattleBtn;
    private UILabel mGuildNameL;
    private UILabel mGuildRankL;
    private UILabel mGuildPointL;
    private UILabel mGuildMemberCountL;
    private UILabel mGuildIDL;
    private UILabel mGuildBaseL;
    private UILabel mGuildAtkBaseL;
    private UILabel mGuildDefBaseL;
    private UILabel mGuildEnergyBaseL;
    private UILabel mGuildMessageL;
    private UIInput mEditMessageInput;
    private UITexture mGuildPic;
    private bool mIsOpenApply;


    private int mLeaderIdx;
    private int mFrinedIdx;
    private uint mChoosePlayerId;
    
    #endregion MAIN_VIEW

    #region Member_View

    private GameObject mGuildmemberSample;
    private GameObject mBottomObj;
    private UIPanel mListPanel;
    private UILabel mGuildMemberListCountL;
    private List<TGuildMemberData> mGuildMemberList;
    private List<UI_GuildMember> mGuildMemberObjList;
    private Dictionary<uint, List<TTeamInfoData>> mGuildMemberTeamData;
    private Dictionary<uint, List<TTeamInfoData>> mGuildApplyMemberTeamData;
    private UI_GuildMember mTempObj;
    private int mGuildMemberCount;
    private int mGuildMemberIdx;
    private float mMoveSpacing;

    #endregion Member_View
	
	#region Guild_Base

    private GameObject mBuildSample;
    private GameObject mContributionUI;
    private GameObject mOkBtn;
    private GameObject mCanelBtn;
    private GameObject mAddValueBtn;
    private GameObject mReduceValueBtn;
    private GameObject mList;
    private UILabel mContributionValueL;
    private UILabel mInfoL;
    private UILabel mSelfMoneyL;
    private UI_ProgressBase[] mGuildBase;

    private int mChooseFacilityIdx;
    private int mRecordAddCount;
    private int mNowAddValue;
    
    #endregion Guild_Base
	

    private void SetMain()
    {
        // Rank is looked up by the logged-in player's ID; SetGuildPermissions treats 1 and 0 as
        // special values and everything else alike.
        mSelfRank = GFunction.GetMemberRank(GData.mPlayerLoginInfo.playerID);

        // Buttons are reset to their enabled state on each refresh before SetGuildPermissions
        // decides which are shown; mDefendBattleBtn is left as it is.
        mQuitGuildBtn.SetBtnState(true);
        mMemberApplyBtn.SetBtnState(true);
        mDisbandBtn.SetBtnState(true);
        mJobSetBtn.SetBtnState(true);
        mMemberListBtn.SetBtnState(true);
        mContributionBtn.SetBtnState(true);

        // Any open message editor is hidden whenever the main page is rebuilt.
        GameObjectUtil.SetGobjActive(mMessageEditUI, false);

        TGuildData guildData = GData.mSelfGuildData;

        mGuildNameL.text = guildData.guildName;
        mGuildRankL.text = string.Empty;
        mGuildPointL.text = string.Empty;
        // Builds text such as the member-label string followed by "12/30", from the current and
        // maximum member counts.
        mGuildMemberCountL.text = GFunction.GetCommStr(GUILD_MEMBER_STR_ID) + guildData.guildMemberCount + GUILD_MEMBER_STR + guildData.guildMemberMaxCount;
        mGuildIDL.text = GUILD_ID_STR + guildData.guildID;

        // An empty stored message shows the default string 50178 instead; the stored data itself
        // is left empty.
        if (guildData.guildMessage == string.Empty)
        {
            mGuildMessageL.text = GFunction.GetCommStr(GUILD_MESSAGE_DEFAULT_STR_ID);
        }
        else
        {
            mGuildMessageL.text = guildData.guildMessage;
        }

        // SetApplyStateBtn writes the same 0/1 back into GData and fades the indicator;
        // mIsOpenApply then caches the flag as a bool.
        SetApplyStateBtn(guildData.isOpenApply == 1);
        mIsOpenApply = (guildData.isOpenApply == 1);

        SetGuildPermissions();
        SetFacilityData();

        // The guild picture is loaded through a coroutine, so the texture may appear after the
        // rest of the page is drawn.
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mGuildPic, GFunction.GetGuildResName(guildData.guildPicId)), false);
    }

    private void SetFacilityData()
    {
        // Facilities 1 to 4 map to the base, attack, defence and energy labels in that order. A
        // facility at max level gets "MAX" appended, otherwise its level, e.g. label text plus
        // "5".
        if (GFunction.ChkIsFacilityLvMax(1, GData.mSelfGuildData))
        {
            mGuildBaseL.text = GFunction.GetCommStr(GUILD_BASE_STR_ID) + BASE_LVMAX_STR;
        }
        else
        {
            mGuildBaseL.text = GFunction.GetCommStr(GUILD_BASE_STR_ID) + GData.mSelfGuildData.guildBaseLv;
        }

        if (GFunction.ChkIsFacilityLvMax(2, GData.mSelfGuildData))
        {
            mGuildAtkBaseL.text = GFunction.GetCommStr(GUILD_ATKBASE_STR_ID) + BASE_LVMAX_STR;
        }
        else
        {
            mGuildAtkBaseL.text = GFunction.GetCommStr(GUILD_ATKBASE_STR_ID) + GData.mSelfGuildData.guildAtkBaseLv;
        }

        if (GFunction.ChkIsFacilityLvMax(3, GData.mSelfGuildData))
        {
            mGuildDefBaseL.text = GFunction.GetCommStr(GUILD_DEFBASE_STR_ID) + BASE_LVMAX_STR;
        }
        else
        {
            mGuildDefBaseL.text = GFunction.GetCommStr(GUILD_DEFBASE_STR_ID) + GData.mSelfGuildData.guildDefBaseLv;
        }

        if (GFunction.ChkIsFacilityLvMax(4, GData.mSelfGuildData))
        {
            mGuildEnergyBaseL.text = GFunction.GetCommStr(GUILD_ENERGYBASE_STR_ID) + BASE_LVMAX_STR;
        }
        else
        {
            mGuildEnergyBaseL.text = GFunction.GetCommStr(GUILD_ENERGYBASE_STR_ID) + GData.mSelfGuildData.guildEnergyBaseLv;
        }
    }

    private void SetGuildPermissions()
    {
        // Rank 1 sees the apply toggle, disband and job-set buttons but not quit. Any rank other
        // than 0 sees message editing and member applications. Everyone sees the member list and
        // contribution buttons, so rank 0 gets only quit, member list and contribution.
        GameObjectUtil.SetGobjActive(mOpenApply.gameObject, mSelfRank == 1);
        GameObjectUtil.SetGobjActive(mEditGuildMessageBtn, (mSelfRank != 0));
        mQuitGuildBtn.IsShowBtn((mSelfRank != 1));
        mMemberApplyBtn.IsShowBtn(mSelfRank != 0);
        mDisbandBtn.IsShowBtn(mSelfRank == 1);
        mJobSetBtn.IsShowBtn(mSelfRank == 1);
        mMemberListBtn.IsShowBtn(true);
        mContributionBtn.IsShowBtn(true);
    }

    private void OpenOrCloseEditUI(bool isOpen, bool isClearStr = true)
    {
        // With isClearStr false the input is preloaded with the current message; otherwise it is
        // blanked. In both cases an empty result becomes the default string, so the editor never
        // opens empty.
        if (!isClearStr)
        {
            mEditMessageInput.value = GData.mSelfGuildData.guildMessage;
        }
        else
        {
            mEditMessageInput.value = string.Empty;
        }

        if (mEditMessageInput.value == string.Empty)
        {
            mEditMessageInput.value = GFunction.GetCommStr(GUILD_MESSAGE_DEFAULT_STR_ID);
        }

        // Opening activates the panel before scaling it to full size over 0.1 s. Closing scales it
        // to 0 and deactivates it only in the tween callback, so the shrink stays visible; the
        // mask moves back to this page's object first.
        if (isOpen)
        {
            GameObjectUtil.SetGobjActive(mMessageEditUI, isOpen);
            DOTweentUtil.LocalSize(mMessageEditUI.transform, 1.0f, 0.1f, Ease.Linear, null, 0f);
            ShowMask(isOpen, mMessageEditUI);
        }
        else
        {
            ShowMask(isOpen, gameObject);
            DOTweentUtil.LocalSize(mMessageEditUI.transform, 0, 0.1f, Ease.Linear, () => { GameObjectUtil.SetGobjActive(mMessageEditUI, isOpen); }, 0f);
        }
    }

    /// <summary>
    /// Updates GData.mSelfGuildData directly, so the local flag changes before any server reply;
    /// only the indicator sprite's alpha changes, over 0.08 s.
    /// </summary>
    private void SetApplyStateBtn(bool isOpen)
    {
        if (isOpen)
        {
            GData.mSelfGuildData.isOpenApply = 1;
            DOTweentUtil.FadeAlpha(mOpenApplyS, 1.0f, 0.08f, 0f, Ease.Linear, null);
        }
        else
        {
            GData.mSelfGuildData.isOpenApply = 0;
            DOTweentUtil.FadeAlpha(mOpenApplyS, 0f, 0.08f, 0.0f, Ease.Linear, null);
        }
    }
 

    /// <summary>
    /// Commits the editor text to the shared guild data and the label; no request is sent from
    /// here.
    /// </summary>
    private void ResetGuildMessage()
    {
        GData.mSelfGuildData.guildMessage = mEditMessageInput.value;
        mGuildMessageL.text = GData.mSelfGuildData.guildMessage;
    }

    /// <summary>
    /// Waits one frame before applying the toggle, so the indicator is set after whatever runs in
    /// the current frame.
    /// </summary>
    private IEnumerator WaitApplyBtnState()
    {
        yield return null;

        SetApplyStateBtn(GData.mSelfGuildData.isOpenApply == 1);
    }

    /// <summary>
    /// Returns without sending while another request is pending. StartWaitServer after the send
    /// marks this message as the one awaiting a reply, blocking further sends until then.
    /// </summary>
    private void SendServerGuildMessage(string gMsg)
    {
        if (GData.mSODSocket.IsWaitServer)
        {
            return;
        }

        PacketData packetData = new PacketData();
        packetData.Push(gMsg, false);
        packetData.SendMsg(NET_GUILD_MAIN_ID, NET_GUILD_SET_MESSAGE_ID, false);
        GData.mSODSocket.StartWaitServer(NET_GUILD_MAIN_ID, NET_GUILD_SET_MESSAGE_ID);
    }

    /// <summary>
    /// Sends only the two IDs with no payload, guarded by the same pending-request check.
    /// </summary>
    private void SendServerDisbandGuild()
    {
        if (GData.mSODSocket.IsWaitServer)
        {
            return;
        }

        PacketData packetData = new PacketData();
        packetData.SendMsg(NET_GUILD_MAIN_ID, NET_GUILD_DISBAND_ID, false);
        GData.mSODSocket.StartWaitServer(NET_GUILD_MAIN_ID, NET_GUILD_DISBAND_ID);
    }

 
    /// <summary>
    /// Sends the quit packet without StartWaitServer. It then opens the hometown page immediately,
    /// passing ShowHome and CloseHome as the page's callbacks and the hometown name derived from
    /// stage progress.
    /// </summary>
    private void SendServerQuitGuild()
    {
        if (GData.mSODSocket.IsWaitServer)
        {
            return;
        }

        PacketData packetData = new PacketData();
        packetData.SendMsg(NET_GUILD_MAIN_ID, NET_GUILD_QUIT_ID, false);

        UI_MainBottom.Inst.openLvAPage(EPage.PAGE_HOMETOWN, ()=>
            {
                ShowHome();
            }, ()=>
            {
                CloseHome();
            }, GFunction.GetHometownNameByStageClear(), true, 1);
    }

    /// <summary>
    /// Sends the new state as one byte, 1 for open and 0 for closed, matching the values kept in
    /// isOpenApply.
    /// </summary>
    private void SendServerApplyState(byte isOpen)
    {
        if (GData.mSODSocket.IsWaitServer)
        {
            return;
        }

        PacketData packetData = new PacketData();
        packetData.Push(isOpen, false);
        packetData.SendMsg(NET_GUILD_MAIN_ID, NET_GUILD_APPLY_STATE_ID, false);
        GData.mSODSocket.StartWaitServer(NET_GUILD_MAIN_ID, NET_GUILD_APPLY_STATE_ID);
    }

}
