/*
 * Drives the home screen's banner carousel, sends server requests for guild, friend, pay bag and
 * level present data, and supplies the enter and leave callbacks that pages are opened with. Drag
 * end picks the banner the carousel landed on and lights its tab, move end snaps back from a wrap
 * slot, and a click dispatches on that banner's function type. Each request builds a PacketData,
 * sends it and registers a wait on a socket. The pay bag button is hidden under the same three
 * conditions that stop AskPayBag from asking.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetBannerTo(int idx)
	{
		// Out-of-range indices are ignored, so with zero banners every call does nothing.
		if (idx < 0 || idx >= mCurrentBannerCount)
		{
			return;
		}
		// A single banner is pinned at 0, which keeps the general formula out of this case.
		if (mCurrentBannerCount == 1)
		{
			mBannerScrollView.SetDragAmount(0f, 0f, false);
			mBannerScrollView.SetDragAmount(0f, 0f, true);
		}
		else
		{
			// Dividing by count+1 keeps every real banner strictly inside the range; e.g. idx 1 of
			// 3 banners gives 2/4 = 0.5, and idx 0 gives 0.25.
			float num = Convert.ToSingle(idx + 1) / Convert.ToSingle(mCurrentBannerCount + 1);
			mBannerScrollView.SetDragAmount(num, 0f, false);
			mBannerScrollView.SetDragAmount(num, 0f, true);
		}
		// Centering comes after the drag amount has been set.
		SetBannerCenterOn(idx);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetTabDisplayOn(int idx)
	{
		if (idx < 0 || idx >= mCurrentBannerCount)
		{
			return;
		}
		// The loop runs over the tab sprites rather than the banner count, so any tab past the
		// count is set to the off sprite.
		for (int i = 0; i < mBannerTabSpriteAy.Length; i++)
		{
			if (i == idx)
			{
				mBannerTabSpriteAy[i].spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(47162);
			}
			else
			{
				mBannerTabSpriteAy[i].spriteName = "yimg_btn_banner_point_off_tw";
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnBannerDragEnd(GameObject obj)
	{
		// -1 means the object was not one of the banner contents.
		int num = -1;
		for (int i = 0; i < mBannerScrollViewContentAy.Length; i++)
		{
			if (mBannerScrollViewContentAy[i].gameObject == obj)
			{
				num = i;
				break;
			}
		}
		// The left wrap slot stands for the last banner and the right one for the first; mIsWrap
		// tells OnBannerMoveEnd to jump to the real banner.
		if (num == -1)
		{
			if (mBannerScrollViewContentLeftWrap.gameObject == obj)
			{
				num = mCurrentBannerCount - 1;
				mIsWrap = true;
			}
			else if (mBannerScrollViewContentRightWrap.gameObject == obj)
			{
				num = 0;
				mIsWrap = true;
			}
		}
		// An unmatched object leaves the current index and the tabs unchanged.
		if (num != -1)
		{
			mCurrentBannerIdx = num;
			SetTabDisplayOn(num);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnBannerMoveEnd()
	{
		if (mIsWrap)
		{
			// The flag is cleared before SetBannerTo runs, so this jump does not count as a
			// further wrap.
			mIsWrap = false;
			SetBannerTo(mCurrentBannerIdx);
		}
		// The bound is the content array's length, so the collider array must be at least that
		// long.
		for (int i = 0; i < mBannerScrollViewContentAy.Length; i++)
		{
			mBannerScrollViewContentColliderAy[i].enabled = true;
		}
		mIsBannerScrollViewMoving = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnBannerMoveStart()
	{
		// The banner timer restarts each time a move begins.
		ResetBannerTimer();
		mIsBannerScrollViewMoving = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClickBanner(GameObject obj)
	{
		// This uses the same lookup as OnBannerDragEnd but does not set mIsWrap, because a click
		// does not move the carousel.
		int num = -1;
		for (int i = 0; i < mBannerScrollViewContentAy.Length; i++)
		{
			if (mBannerScrollViewContentAy[i].gameObject == obj)
			{
				num = i;
				break;
			}
		}
		if (num == -1)
		{
			if (mBannerScrollViewContentLeftWrap.gameObject == obj)
			{
				num = mCurrentBannerCount - 1;
			}
			else if (mBannerScrollViewContentRightWrap.gameObject == obj)
			{
				num = 0;
			}
		}
		if (num == -1)
		{
			return;
		}
		// mBannerDataList needs an entry for every index the lookup can return.
		TBannerData tBannerData = mBannerDataList[num];
		// Only function types 1 to 3 act; any other value does nothing.
		switch (tBannerData.functionType)
		{
		case 1:
		{
			// The map id comes from the fixed id 3011000.
			byte mapID = GFunction.GetMapID(3011000);
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.RAIDCALL, OpenMap, CloseMap, GFunction.GetMapName(mapID), true, 1);
			break;
		}
		case 2:
			// The gacha id is set before the page opens.
			MonoSingleton<UI_Gashapon>.Inst.SetGachaID(1);
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.GASHAPON, OpenGashapon, CloseGashapon, string.Empty, true, 1);
			break;
		case 3:
		{
			TFacilityLevel facilityLevelData = GFunction.GetFacilityLevelData(2, GData.InfoCenterLevel);
			// The info center's level data must have param2 equal to 1; otherwise message 60070 is
			// shown.
			if (facilityLevelData.param2 != 1)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60070, null, new int[0]);
			}
			else if (!GFunction.IsWaitServer())
			{
				PacketData packetData = new PacketData();
				packetData.Push<byte>(0, false);
				packetData.SendMsg(8, 2, false);
				GData.mSODSocket.StartWaitServer(8, 2, packetData, null);
			}
			break;
		}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CenterOnLeftMenu0_3()
	{
		UICenterOnChild component = mLeftMenu0Panel.GetComponent<UICenterOnChild>();
		// The component is added when it is missing, then disabled before Recenter and CenterOn
		// target the fourth left-menu button.
		if (null == component)
		{
			mLeftMenu0Panel.centerOnChild = mLeftMenu0Panel.gameObject.AddComponent<UICenterOnChild>();
		}
		mLeftMenu0Panel.centerOnChild.enabled = false;
		mLeftMenu0Panel.centerOnChild.Recenter();
		mLeftMenu0Panel.centerOnChild.CenterOn(mLeftMenu0ButtonAy[3].transform);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetOnNoviceFinish()
	{
		// Once the novice flow ends, this re-enables the left menu and refreshes every hint and
		// entry for the current scene.
		mLeftMenu0Panel.enabled = true;
		SetLive2DCharVisibility(mNowScene);
		UpdateHint();
		UpdateMsgNum();
		UpdateFirstWeekBonus();
		UpdateEventEntry();
		UpdateFirstCharge();
		SetExtraMenuDisplay(mNowScene);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void openCloseConnectBattle(bool isOpen)
	{
		mConnectBattleObj.SetGobjActive(isOpen);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void sendConnectBattleInfo()
	{
		// Unlike the other requests here, this one goes through mMFCSocket.
		PacketData packetData = new PacketData(true);
		packetData.Push<byte>(0, false);
		packetData.SendMsg(120, 0, false);
		GData.mMFCSocket.StartWaitServer(120, 0, packetData, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void getConnectBattleInfo()
	{
		// A value of 0 opens team fight settings and 1 opens search, each after its static state
		// is reset; any other value does nothing.
		byte clickType = mClickConnectBattleBtn;
		if (clickType == 0)
		{
			UI_TeamFightSetting.resetParms();
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.TEAMFIGHT_SETTING, OpenTeamFightSetting, CloseTeamFightSetting, string.Empty, true, 1);
		}
		else if (clickType == 1)
		{
			UI_TeamFightSearch.resetSearch();
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.TEAMFIGHT_SEARCH, OpenTeamFightSearch, CloseTeamFightSearch, string.Empty, true, 1);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateGuildHint()
	{
		mLeftMenuHint_4.gameObject.SetGobjActive(GData.mIsNewApply);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerGuildData()
	{
		// The request is sent only when the player is in a guild and the self guild data is still
		// unloaded (guildID 0).
		if (!GFunction.ChkIsInGuild())
		{
			return;
		}
		if (GData.mSelfGuildData.guildID != 0)
		{
			return;
		}
		PacketData packetData = new PacketData();
		packetData.Push<uint>(GData.mRoleData.guildId, false);
		packetData.SendMsg(18, 31, false);
		GData.mSODSocket.StartWaitServer(18, 31);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SendServerGetFriendList()
	{
		PacketData packetData = new PacketData();
		packetData.SendMsg(15, 6, false);
		GData.mSODSocket.StartWaitServer(15, 6, packetData, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void AskPayBag()
	{
		// The novice, treasureOpen and Is1758MyCard gates match those in UpdatePayBagUI.
		if (GData.mIsNovice)
		{
			return;
		}
		if (!GData.mPlayerLoginInfo.treasureOpen)
		{
			return;
		}
		if (GFunction.Is1758MyCard())
		{
			return;
		}
		PacketData packetData = new PacketData();
		packetData.SendMsg(14, 7, false);
		GData.mSODSocket.StartWaitServer(14, 7);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdatePayBagUI(bool isShowBtn)
	{
		// If any gate applies, the button stays hidden whatever the caller passed.
		if (GData.mIsNovice)
		{
			isShowBtn = false;
		}
		if (!GData.mPlayerLoginInfo.treasureOpen)
		{
			isShowBtn = false;
		}
		if (GFunction.Is1758MyCard())
		{
			isShowBtn = false;
		}
		mPayBagBtn.gameObject.SetGobjActive(isShowBtn);
		mPayBagTimeL.gameObject.SetGobjActive(isShowBtn);
		mPayBagEventHint.SetGobjActive(isShowBtn);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdatePayBagTime()
	{
		// The show time is floored and cast to uint before it is formatted.
		mPayBagTimeL.text = GFunction.GetFullTime((uint)Math.Floor(GData.mNowPayBagShowTime));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void AskLvPresent()
	{
		PacketData packetData = new PacketData();
		packetData.SendMsg(14, 5, false);
		GData.mSODSocket.StartWaitServer(14, 5, packetData, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnBagFullMsg(int[] values)
	{
		// All three bag-full handlers ignore their values and reopen the gift box.
		OnClickGiftBox(null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnLeftMenu0BagFullMsg(int[] values)
	{
		OnClickGiftBox(null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnLeftMenu1BagFullMsg(int[] values)
	{
		OnClickGiftBox(null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnMailPageEnter()
	{
		// The direct variants do exactly what the plain enter and leave do.
		MonoSingleton<UI_Mail>.Inst.OpenWithDefaultPage();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnMailPageLeave()
	{
		MonoSingleton<UI_Mail>.Inst.Show(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnMailPageEnterDirect()
	{
		MonoSingleton<UI_Mail>.Inst.OpenWithDefaultPage();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnMailPageLeaveDirect()
	{
		MonoSingleton<UI_Mail>.Inst.Show(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnEventEntrancePageEnter()
	{
		MonoSingleton<UI_EventEntrance>.Inst.Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnEventEntrancePageLeave()
	{
		// Leaving the event entrance page destroys it, while leaving the mail page only hides it.
		UISingleton<UI_EventEntrance>.CloseAndDestroy();
	}

	// The event entrance page's enter and leave, as OnClickEventEntry names them.
	private static class HelperManager
	{
		public static void SendSyncListProtocol()
		{
			// Despite its name, this forwards to the event entrance page's enter.
			OnEventEntrancePageEnter();
		}
	}

	private static class SubPageEntry
	{
		public static void SendTime()
		{
			// Despite its name, this forwards to the event entrance page's leave, which destroys
			// it.
			OnEventEntrancePageLeave();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnGuildPageEnter()
	{
		MonoSingleton<UI_GuildMenu>.Inst.OpenGuildMenu();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnGuildPageLeave()
	{
		UISingleton<UI_GuildMenu>.CloseAndDestroy();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnMoralePageEnter()
	{
		// The morale and mission pages both open UI_Bag2 through different entry methods and share
		// a leave that destroys it.
		MonoSingleton<UI_Bag2>.Inst.Value_Morale();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnMoralePageLeave()
	{
		UISingleton<UI_Bag2>.CloseAndDestroy();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnMissionPageEnter()
	{
		MonoSingleton<UI_Bag2>.Inst.Value_OpenNomalBag_Character();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnMissionPageLeave()
	{
		UISingleton<UI_Bag2>.CloseAndDestroy();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnNoLeaderMsgClosed(int[] array)
	{
		// The array is ignored, and the SHOP page opens with the third explore battle setting
		// callbacks.
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.SHOP, OpenExploreBattleSettingThird, CloseExploreBattleSettingThird, string.Empty, true, 1);
	}
}
