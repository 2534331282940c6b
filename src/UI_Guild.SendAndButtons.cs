/*
 * Guild-window logic that sends guild requests to the server and drives page navigation and the
 * button handlers. The Send methods here each build a PacketData, push their arguments in order,
 * send it under a (group, id) pair and then call StartWaitServer with the same pair. Navigation
 * keeps the current page in mShowPage and earlier pages on the mBeforePage stack: ShowUI pushes
 * the page being left and sets the title bar, BackUI pops it, and SetUI toggles the page
 * containers. One mask object is shared: ShowMask moves it under whichever panel is in front, and
 * OpenOrCloseContribution relies on that.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Guild : UISingleton<UI_Guild>
{
	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private TGuildMemberData FindGuildMemberForList(GameObject targetObj)
	{
		// Stays 0 when no row object matches targetObj.
		uint num = 0u;
		TGuildMemberData result = new TGuildMemberData(true);
		// Maps the clicked row object to its player id. The loop does not stop at a hit, so the
		// last matching row wins.
		for (int num3 = 0; num3 < mGuildMemberObjList.Count; num3++)
		{
			if (mGuildMemberObjList[num3].guildMemberObj == targetObj)
			{
				num = mGuildMemberObjList[num3].playerId;
			}
		}
		// Looks the id up in the member data. If nothing matches, the caller gets the fresh
		// TGuildMemberData(true) made above.
		for (int num2 = 0; num2 < mGuildMemberList.Count; num2++)
		{
			if (num == mGuildMemberList[num2].playerId)
			{
				result = mGuildMemberList[num2];
			}
		}
		return result;
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerGuildMemberData()
	{
		// Pattern shared by the Send methods: build the packet, send it under (18, 45), then wait
		// on the same pair.
		PacketData packetData = new PacketData();
		packetData.SendMsg(18, 45);
		GData.mSODSocket.StartWaitServer(18, 45);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerApplyMemberData()
	{
		PacketData packetData = new PacketData();
		packetData.SendMsg(18, 36);
		GData.mSODSocket.StartWaitServer(18, 36);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerSetJob(uint playerId, byte setRank)
	{
		PacketData packetData = new PacketData();
		// The player id goes in before the rank byte, so the packet carries a uint followed by a
		// byte.
		packetData.Push(playerId);
		packetData.Push(setRank);
		packetData.SendMsg(18, 41);
		GData.mSODSocket.StartWaitServer(18, 41);
	}

	// Approving an applicant is answered by 18/37 (ReciveApplyMember).
	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerApplyMember(uint playerId)
	{
		PacketData packetData = new PacketData();
		packetData.Push(playerId);
		packetData.SendMsg(18, 37);
		GData.mSODSocket.StartWaitServer(18, 37);
	}

	// Refusing is answered by 18/47 (result, player id, flag).
	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerRefuseMember(uint playerId)
	{
		PacketData packetData = new PacketData();
		packetData.Push(playerId);
		packetData.SendMsg(18, 47);
		GData.mSODSocket.StartWaitServer(18, 47);
	}

	// Kicking is answered by 18/40 (ReciveOutMember).
	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerOutMember(uint playerId)
	{
		PacketData packetData = new PacketData();
		packetData.Push(playerId);
		packetData.SendMsg(18, 40);
		GData.mSODSocket.StartWaitServer(18, 40);
	}

	// The friend request of the friend screen (15/3), answered to ReciveAddFriend.
	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerAddFriend(uint playerId)
	{
		PacketData packetData = new PacketData();
		packetData.Push(playerId);
		packetData.SendMsg(15, 3);
		GData.mSODSocket.StartWaitServer(15, 3);
	}

	// The main team of a player (15/26, as the defence screen asks it), answered to ReciveMemberTeam.
	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerTeamData(uint playerId)
	{
		PacketData packetData = new PacketData();
		packetData.Push(playerId);
		packetData.SendMsg(15, 26);
		GData.mSODSocket.StartWaitServer(15, 26);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	[System.Diagnostics.DebuggerHidden]
	private static IEnumerator WaitListSpacingTime()
	{
		// Only hands back the enumerator of ResetGuildMemberDataFlag without running it; the
		// caller must start it as a coroutine.
		return ResetGuildMemberDataFlag();
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	[System.Diagnostics.DebuggerHidden]
	private static IEnumerator WaitApplyListSpacingTime()
	{
		// Same as above, for ResetApplyListDataFlag.
		return ResetApplyListDataFlag();
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SetBase()
	{
		GameObjectUtil.SetGobjActive(mContributionUI, isActive: false);
		mChooseFacilityIdx = 0;
		// Handles four facility boxes. Slot i shows facility id i + 1, the key used in
		// mGuildFacilityDataDic.
		for (int num4 = 0; num4 < 4; num4++)
		{
			// Each box is created only once and reused on later calls.
			if (mGuildBase[num4].baseObj == null)
			{
				GameObject buildObj = CreateObject(mBuildSample, mList, num4 + 1, BUILD_BOX_SPACING);
				mGuildBase[num4] = new UI_ProgressBase(buildObj);
			}
			mGuildBase[num4].SetBaseData(GData.mGuildFacilityDataDic[(byte)(num4 + 1)], GData.mSelfGuildData, num4 + 1);
			// Stacks boxes downward. For example, box 2 sits at BUILD_INIT_POS_Y - 2 *
			// BUILD_BOX_SPACING.
			TransformUtil.SetLocalPositionY(mGuildBase[num4].baseObj.transform, BUILD_INIT_POS_Y - BUILD_BOX_SPACING * (float)num4);
			AddBtnEvent(mGuildBase[num4].baseContribution.mBtnObj, "B_OpenContribution", 0);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SetContribution()
	{
		int num;
		UILabel uILabel = mContributionValueL;
		// The amount shown is the fixed GUILD_CONTRIBUTION_MONEY, not a value read from the
		// server.
		num = GUILD_CONTRIBUTION_MONEY;
		uILabel.text = num.ToString();
		// Format string 50138 receives the player's contribution plus the literal 1; 50139
		// receives the current game coins.
		mInfoL.text = string.Format(GFunction.GetCommStr(50138), GData.mGuildContribution, 1);
		mSelfMoneyL.text = string.Format(GFunction.GetCommStr(50139), GData.mRoleData.gameCoin);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void OpenOrCloseContribution(bool isOpen)
	{
		if (isOpen)
		{
			// The panel is activated before it scales up to 1 over 0.1 s, so the grow animation is
			// visible. The mask is moved under the panel.
			GameObjectUtil.SetGobjActive(mContributionUI, isOpen);
			DOTweentUtil.LocalSize(mContributionUI.transform, 1f, 0.1f, Ease.Linear);
			ShowMask(isOpen, mContributionUI);
		}
		else
		{
			// The mask goes back under the window root. The panel is deactivated only in the
			// tween's completion callback, so it stays visible while it shrinks to 0.
			ShowMask(isOpen, base.gameObject);
			DOTweentUtil.LocalSize(mContributionUI.transform, 0f, 0.1f, Ease.Linear, delegate
			{
				GameObjectUtil.SetGobjActive(mContributionUI, isOpen);
			});
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerContribution(byte buildIdx, int value)
	{
		PacketData packetData = new PacketData();
		// Sends the facility index as a byte, then the amount as an int.
		packetData.Push(buildIdx);
		packetData.Push(value);
		packetData.SendMsg(18, 43);
		GData.mSODSocket.StartWaitServer(18, 43);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void BackUI()
	{
		// Pops the previous page, or falls back to MAIN when the history is empty.
		if (mBeforePage.Count > 0)
		{
			mBackPage = mBeforePage.Pop();
		}
		else
		{
			mBackPage = EGuildPage.MAIN;
		}
		// Hides all four page containers before ShowUI, so no old page stays active while the
		// title callback sets up the new one.
		GameObjectUtil.SetGobjActive(mMain, isActive: false);
		GameObjectUtil.SetGobjActive(mMember, isActive: false);
		GameObjectUtil.SetGobjActive(mBase, isActive: false);
		GameObjectUtil.SetGobjActive(mSetJob, isActive: false);
		// Logs only when mIsShowLog is set.
		ShowLog("目前已經不能返回了，切換到 " + mBackPage);
		ShowUI(mBackPage);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void ShowUI(EGuildPage showPage)
	{
		// Pushes the page being left unless the target is the page being returned to or is already
		// in the history. For example: MAIN to MEMBERLIST pushes MAIN, Back pops MAIN into
		// mBackPage, and the following ShowUI(MAIN) pushes nothing.
		if (mBackPage != showPage && !mBeforePage.Contains(showPage))
		{
			mBeforePage.Push(mShowPage);
		}
		mShowPage = showPage;
		// Each page is set up in the title bar's callback (the Action builders of UI_Guild.PageActions);
		// Back returns to the page before.
		switch (showPage)
		{
		case EGuildPage.MAIN:
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50167), isText: true, SetPageAction(showPage));
			break;
		case EGuildPage.APPLYLIST:
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50172), isText: true, ShowListPageAction(showPage), BackPageAction());
			break;
		case EGuildPage.BASE:
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50175), isText: true, ShowPageAction(showPage), BackPageAction());
			break;
		case EGuildPage.SETJOB_LIST:
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50174), isText: true, ShowListPageAction(showPage), BackPageAction());
			break;
		case EGuildPage.DEFEND_BATTLE:
			// This page uses string 0 as its title. Both callbacks reopen the GUILD_BATTLE page
			// instead of using the history stack.
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(0), isText: true, delegate
			{
				MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.GUILD_BATTLE);
			}, delegate
			{
				MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.GUILD_BATTLE);
			});
			break;
		case EGuildPage.JOB_SET:
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50174), isText: true, SetPageAction(showPage), BackPageAction());
			break;
		case EGuildPage.MEMBERLIST:
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50173), isText: true, ShowListPageAction(showPage), BackPageAction());
			break;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void SetUI(EGuildPage showPage)
	{
		// Fades out the mask wherever it currently sits, then shows only the container for
		// showPage.
		ShowMask(isShow: false, base.gameObject);
		GameObjectUtil.SetGobjActive(mMain, showPage == EGuildPage.MAIN);
		// One member container serves the three list pages.
		GameObjectUtil.SetGobjActive(mMember, showPage == EGuildPage.MEMBERLIST || showPage == EGuildPage.APPLYLIST || showPage == EGuildPage.SETJOB_LIST);
		GameObjectUtil.SetGobjActive(mBase, showPage == EGuildPage.BASE);
		GameObjectUtil.SetGobjActive(mSetJob, showPage == EGuildPage.JOB_SET);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void ShowMask(bool isShow, GameObject parentObj)
	{
		// The mask is reparented under parentObj, and its scale is reset to 1 after the move.
		TransformUtil.SetParent(mMask.gameObject, parentObj);
		mMask.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		if (isShow)
		{
			// On show, the mask is activated first and then faded to alpha 0.5 over 0.2 s. On
			// hide, it fades to 0 and is deactivated only when that fade completes.
			GameObjectUtil.SetGobjActive(mMask.gameObject, isShow);
			DOTweentUtil.FadeAlpha(mMask, 0.5f, 0.2f, 0f, Ease.Linear);
		}
		else
		{
			DOTweentUtil.FadeAlpha(mMask, 0f, 0.2f, 0f, Ease.Linear, delegate
			{
				GameObjectUtil.SetGobjActive(mMask.gameObject, isShow);
			});
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void ShowLog(string logStr)
	{
		if (mIsShowLog)
		{
			Debug.Log(logStr);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void B_MessageEdit()
	{
		OpenOrCloseEditUI(isOpen: true);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void B_MemberApply()
	{
		// While the cached applicant list is still usable, the page opens at once. Otherwise a
		// fresh list is requested, and this call does not switch pages.
		if (!mIsNeedGetApplyListData)
		{
			ShowUI(EGuildPage.APPLYLIST);
		}
		else
		{
			SendServerApplyMemberData();
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void B_QuitGuild()
	{
		// Quitting and disbanding are sent only after the confirm button of the two-button box.
		MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(50135, delegate
		{
			SendServerQuitGuild();
		});
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void B_Disband()
	{
		MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(50129, delegate
		{
			SendServerDisbandGuild();
		});
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void B_MemberList()
	{
		ShowUI(EGuildPage.MEMBERLIST);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void B_JobSet()
	{
		ShowUI(EGuildPage.JOB_SET);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void B_Contribution()
	{
		ShowUI(EGuildPage.BASE);
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void B_OpenApply()
	{
		// Sends 1 to open applications when they are closed and 0 to close them when they are
		// open. WaitApplyBtnState runs afterwards.
		byte state = 0;
		if (!mIsOpenApply)
		{
			state = 1;
		}
		SendServerApplyState(state);
		CoroutineManager.StartCoroutineEx(WaitApplyBtnState());
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void B_Defend()
	{
		// The guild title bar is set for DEFEND_BATTLE only in the callback passed to openLvAPage.
		// The second callback does nothing.
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.GUILD_BATTLE, delegate
		{
			ShowUI(EGuildPage.DEFEND_BATTLE);
		}, delegate
		{
		});
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void B_MessageEditOK()
	{
		// The length limit is checked on the raw text, before the fixed substring is removed and
		// dirty words are replaced.
		if (mEditMessageInput.value.Length <= MESSAGE_STR_COUNT)
		{
			// The filtered text is written back into the input field, and that value is what gets
			// sent.
			mEditMessageInput.value = GFunction.ReplaceDirtyWord(mEditMessageInput.value.Replace("<unreadable>", string.Empty), isName: false);
			SendServerGuildMessage(mEditMessageInput.value);
			return;
		}
		// Over-long text is not sent. Message 50183 is shown, and the field is cleared when it is
		// confirmed.
		MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50183, delegate
		{
			mEditMessageInput.value = string.Empty;
		});
	}

	[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
	private void I_GuildMessageInput()
	{
		// A live check that applies only while the main page is showing. It uses the same limit
		// and clearing behaviour as B_MessageEditOK.
		if (mShowPage == EGuildPage.MAIN && mEditMessageInput.value.Length > MESSAGE_STR_COUNT)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50183, delegate
			{
				mEditMessageInput.value = string.Empty;
			});
		}
	}
}
