/*
 * Builds the guild screen's widget references and button bindings once the prefab has loaded,
 * resets it to the main page each time it is shown, and decodes two server packets into shared
 * GData guild state. ReciveGuildData fills GData.mSelfGuildData field by field in packet order. It
 * then either redraws an open UI_Guild or, when mIsGoGuildPage is set, asks the bottom bar to open
 * the guild page. ReciveGuildMemberData rebuilds GData.mGuildMemberDataList from a counted block
 * of member records and then starts WaitListSpacingTime as a coroutine.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 遊戲內公會主UI(不是會館,可以跳會員/公會管理Btn)
/// </summary>
public partial class UI_Guild : UISingleton<UI_Guild>
{
    protected override void OnLoadComplete()
    {
        // Every collection is created anew on each load, so nothing left over from an earlier load
        // survives.
        mBeforePage = new Stack<EGuildPage>();
        mGuildMemberList = new List<TGuildMemberData>();
        mGuildMemberObjList = new List<UI_GuildMember>();
        mGuildMemberTeamData = new Dictionary<uint, List<TTeamInfoData>>();
        mGuildApplyMemberTeamData = new Dictionary<uint, List<TTeamInfoData>>();
        // The array has GUILD_FACILITY_COUNT slots, and every slot starts as null.
        mGuildBase = new UI_ProgressBase[GUILD_FACILITY_COUNT];
        // Most main-page widgets below are found by child name under mMain, so renaming a child in
        // the prefab breaks its lookup.
        mMain = GameObjectUtil.FindChildGameObjectByName(gameObject, "Main");

        //會館主介面
        #region
        mGuildNameL = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "GuildName");
        mGuildEnergyBaseL = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "GuildLvEnery");
        mGuildAtkBaseL = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "GuildAtkLv");
        mGuildDefBaseL = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "GuildLvDef");
        mGuildIDL = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "GuildID");
        mGuildBaseL = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "GuildLv");
        mGuildRankL = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "GuildScore");
        mGuildPointL = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "GuildPoint");
        mGuildMemberCountL = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "Info_5");
        mGuildPic = ComponentUtil.GetChildComponentByName<UITexture>(mMain, "GuildPic");
        mGuildMessageL = ComponentUtil.GetChildComponentByName<UILabel>(mMain, "GuildMessage_text");

        #endregion

        // The mask is searched from the whole gameObject, not from mMain.
        mMask = ComponentUtil.GetChildComponentByName<UISprite>(gameObject, "ts_M_mask");

        //底部按鍵
        #region
        mMemberApplyBtn = new UI_GuildButton(mMain, "MemberApproveBtn");
        mQuitGuildBtn = new UI_GuildButton(mMain, "MemberQuitBtn");
        mDisbandBtn = new UI_GuildButton(mMain, "DisbandBtn");
        mMemberListBtn = new UI_GuildButton(mMain, "MemberListBtn");
        //提示會員結盟/職位管理按鈕
        mSubMasterBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "SupportBtn");
        mMasterBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "LeaderBtn");
        mJobSetBtn = new UI_GuildButton(mMain, "ChangeRankBtn");
        mContributionBtn = new UI_GuildButton(mMain, "ContributionBtn");
        #endregion

        mBase = GameObjectUtil.FindChildGameObjectByName(gameObject, "Base");
        mSetJob = GameObjectUtil.FindChildGameObjectByName(gameObject, "SetJob");

        mMessageEditUI = GameObjectUtil.FindChildGameObjectByName(mMain, "CommonPopMessage");
        // The input lives inside the message popup, so mMessageEditUI has to be found first.
        mEditMessageInput = ComponentUtil.GetChildComponentByName<UIInput>(mMessageEditUI, "Frame_1");

        //訊息編輯確認按鍵
        mGuildMessageOKBtn = GameObjectUtil.FindChildGameObjectByName(mMessageEditUI, "CommonBtn_2_Lv3");


        //編輯公會宣言 
        mEditGuildMessageBtn = GameObjectUtil.FindChildGameObjectByName(mMain, "Edit");

        mDefendBattleBtn = new UI_GuildButton(mMain, "DefendBattleBtn");

        //申請按鍵 只有隊長副隊長開啟按鍵    公會審核按鍵
        mOpenApply = ComponentUtil.GetChildComponentByName<UIButton>(mMain, "Edit (2)");

        mBuildSample = GameObjectUtil.FindChildGameObjectByName(gameObject, "BuildingSample");
        //會員列表
        mMember = GameObjectUtil.FindChildGameObjectByName(gameObject, "Member");
        //會員列表WrapContent的物件
        mGuildmemberSample = GameObjectUtil.FindChildGameObjectByName(gameObject, "GuildmemberSample");

        //底部佔位Obj
        mBottomObj = GameObjectUtil.FindChildGameObjectByName(mMember, "Placeholder");
        mListPanel = ComponentUtil.GetChildComponentByName<UIPanel>(mMember, "List");
        mGuildMemberListCountL = ComponentUtil.GetChildComponentByName<UILabel>(mMember, "GuildPlayerNum");
        //滑動
        var SlowSwipe = GameObjectUtil.FindChildGameObjectByName(mMember, "Mask");
        // Dragging the Mask object forwards its drag to ListOnDragEvent.
        UIEventListener.Get(SlowSwipe).onDrag = ListOnDragEvent;

        //個人貢獻UI
        #region
        mContributionUI = GameObjectUtil.FindChildGameObjectByName(mBase, "Privilege");
        mOkBtn = GameObjectUtil.FindChildGameObjectByName(mContributionUI, "OK");
        mCanelBtn = GameObjectUtil.FindChildGameObjectByName(mContributionUI, "Cancel");

        mAddValueBtn = GameObjectUtil.FindChildGameObjectByName(mContributionUI, "Add");
        mReduceValueBtn = GameObjectUtil.FindChildGameObjectByName(mContributionUI, "Reduce");
        mSelfMoneyL = ComponentUtil.GetChildComponentByName<UILabel>(mContributionUI, "PersonalMoney");
        mContributionValueL = ComponentUtil.GetChildComponentByName<UILabel>(mContributionUI, "Money");

        mList = GameObjectUtil.FindChildGameObjectByName(mBase, "List");
        mInfoL = ComponentUtil.GetChildComponentByName<UILabel>(mContributionUI, "Privilege");
        #endregion

        // Both the add and reduce buttons get identical long-press settings and share
        // Long_ContributionValue as the repeating handler. Their plain clicks below also share a
        // single event name.
        var LongClickAdd = G_EventLongClick.Get(mAddValueBtn);

        LongClickAdd.onLongClick_Continued = Long_ContributionValue;
        LongClickAdd.SetOnLongClick_Duration(.15f);
        LongClickAdd.SetErrorValue(80);

        var LongClickReduce = G_EventLongClick.Get(mReduceValueBtn);

        LongClickReduce.onLongClick_Continued = Long_ContributionValue;
        LongClickReduce.SetOnLongClick_Duration(.15f);
        LongClickReduce.SetErrorValue(80);


        //membercontrol
        #region
        AddBtnEvent(mMemberListBtn.mBtnObj, "B_MemberList");
        AddBtnEvent(mMemberApplyBtn.mBtnObj, "B_MemberApply");

        AddBtnEvent(mQuitGuildBtn.mBtnObj, "B_QuitGuild");
        AddBtnEvent(mDisbandBtn.mBtnObj, "B_Disband");

        AddBtnEvent(mContributionBtn.mBtnObj, "B_Contribution");
        AddBtnEvent(mJobSetBtn.mBtnObj, "B_JobSet");
        AddBtnEvent(mDefendBattleBtn.mBtnObj, "B_Defend");


        AddBtnEvent(mGuildMessageOKBtn, "B_MessageEditOK");
        AddBtnEvent(mEditGuildMessageBtn, "B_MessageEdit");
        // Submitting the input field calls I_GuildMessageInput, alongside the OK button that is
        // bound to B_MessageEditOK.
        EventDelegate.Add(mEditMessageInput.onSubmit, I_GuildMessageInput);


        AddBtnEvent(mOpenApply.gameObject, "B_OpenApply");
        // The checkmark sprite is a child of the apply toggle button, so it can only be found
        // after mOpenApply is set.
        mOpenApplyS = ComponentUtil.GetChildComponentByName<UISprite>(mOpenApply.gameObject, "SpriteCheckmark");


        AddBtnEvent(mMasterBtn, "B_Master");
        AddBtnEvent(mSubMasterBtn, "B_SubMaster");

        AddBtnEvent(mCanelBtn, "B_ContributionCanel");
        AddBtnEvent(mOkBtn, "B_ContributionOK");

        AddBtnEvent(mReduceValueBtn, "B_ContributionValue");
        AddBtnEvent(mAddValueBtn, "B_ContributionValue");
        #endregion
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // Both sample objects are hidden every time the screen is shown.
            GameObjectUtil.SetGobjActive(mGuildmemberSample, false);
            GameObjectUtil.SetGobjActive(mBuildSample, false);
            // mShowPage is reset before SetUI, so reopening always lands on the main page whatever
            // page was open before.
            mShowPage = EGuildPage.MAIN;
            SetUI(EGuildPage.MAIN);
            SetMain();
        }
    }

    /// <summary>
    /// 主要是 點擊會所周圍基地 獲取進入公會 這兩個功能來通知進入會館
    /// 如果在磚塊上有開UI會堵住訊息 所以增加一個參數讓UI ON後能送訊息
    /// </summary>
    /// <param name="guildId">mWarData.guildId</param>
    public static void ReciveGuildData(PacketData aMsg, int guildId)
    {
        // Local DateTime ticks are stored as the time of this update, and the flag that asks for
        // fresh guild data is cleared.
        System.DateTime nowdata = System.DateTime.Now;
        GData.mStaticSelfGuildDataTicks = nowdata.Ticks;
        mIsNeedGetSelfGuildData = false;

        // The guild ID comes from the parameter, not the packet. Each Get reads the next value, so
        // the order of these calls must match the server's layout, and reordering them misreads
        // every field after the change.
        GData.mSelfGuildData.guildID = guildId;
        GData.mSelfGuildData.guildName = aMsg.Get<string>();
        GData.mSelfGuildData.guildPicId = aMsg.Get<ushort>();
        GData.mSelfGuildData.guildMemberCount = aMsg.Get<ushort>();
        GData.mSelfGuildData.isOpenApply = aMsg.Get<byte>();


        GData.mSelfGuildData.guildBaseLv = aMsg.Get<ushort>();
        GData.mSelfGuildData.guildAtkBaseLv = aMsg.Get<ushort>();
        GData.mSelfGuildData.guildDefBaseLv = aMsg.Get<ushort>();
        GData.mSelfGuildData.guildEnergyBaseLv = aMsg.Get<ushort>();

        GData.mSelfGuildData.guildMessage = aMsg.Get<string>();
        // The maximum member count is not in the packet; it is worked out locally from
        // guildBaseLv, so it must come after that level has been read.
        GData.mSelfGuildData.guildMemberMaxCount = GFunction.GetGuildFacilityValue(1, GData.mSelfGuildData.guildBaseLv);


        // The four need values follow the guild message in the packet and keep the same facility
        // order as the levels above.
        GData.mSelfGuildData.guildBaseNeedValue = aMsg.Get<int>();
        GData.mSelfGuildData.guildAtkBaseNeedValue = aMsg.Get<int>();
        GData.mSelfGuildData.guildDefBaseNeedValue = aMsg.Get<int>();
        GData.mSelfGuildData.guildEnergyBaseNeedValue = aMsg.Get<int>();


        // If the screen is open it is redrawn in place. If it is not open and mIsGoGuildPage is
        // false, the data is only stored.
        if (UI_Guild.IsExist == true)
        {
            UI_Guild.Inst.SetUI(EGuildPage.MAIN);
            UI_Guild.Inst.SetMain();
        }
        else if (mIsGoGuildPage == true)
        {
            // HandleOpenGuild runs in the first callback, the second callback does nothing, and an
            // empty string is passed as the last argument.
            UI_MainBottom.Inst.openLvAPage(EPage.Guild, () =>
              {
                  HandleOpenGuild();
              }, () => { },
            string.Empty);
        }
    }

    public static void ReciveGuildMemberData(PacketData aMsg)
    {
        // The member count is a single byte, so one packet describes at most 255 members, and the
        // byte loop counter covers that range.
        byte memberCount = aMsg.Get<byte>();
        byte count = 0;
        // The list is cleared first, so each packet replaces the whole roster rather than adding
        // to it.
        GData.mGuildMemberDataList.Clear();


        TGuildMemberData nowData;

        for (; count < memberCount; ++count)
        {
            // A new record is built on every pass, and its fields are read in the fixed packet
            // order below.
            nowData = new TGuildMemberData(true);
            nowData.playerId = aMsg.Get<uint>();
            nowData.playerName = aMsg.Get<string>();
            nowData.playerLv = aMsg.Get<uint>();
            nowData.lastOnline = aMsg.Get<uint>();

            nowData.leaderId = aMsg.Get<ushort>();
            nowData.leaderLv = aMsg.Get<ushort>();
            nowData.leaderHp = aMsg.Get<ushort>();
            nowData.leaderAtk = aMsg.Get<ushort>();
            nowData.leaderDef = aMsg.Get<ushort>();
            nowData.leaderHeaf = aMsg.Get<ushort>();
            nowData.isOpenSkill = aMsg.Get<byte>();
            nowData.wpID = aMsg.Get<ushort>(); //玩家佩戴道具ID
            nowData.breakCount = aMsg.Get<byte>();
            nowData.playerMessage = aMsg.Get<string>();
            nowData.guildRank = aMsg.Get<byte>();
            nowData.guildPoint = aMsg.Get<int>();

            // Each record is stored under its playerId.
            GData.mGuildMemberDataList.Add(nowData.playerId, nowData);
        }

        // The coroutine is started through CoroutineManager because this static method has no
        // component to run it. It starts whether or not the screen is open.
        CoroutineManager.StartCoroutineEx(WaitListSpacingTime());

    }

}
