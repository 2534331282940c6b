/*
 * Handles clicks on the home screen's main menu, back button and first sub-menu button. Each
 * main-menu handler asks IsFacilityActive about the current scene and its slot. It then changes
 * the scene through SetNowScene and refreshes the background, Live2D character, extra menu and
 * page title from that scene. The back handler picks the scene to return to from the scene being
 * left. Search requests go out through SendGoSearch, either directly or after a two-button message
 * box, through GoSearchMsgHandler.
 */
using System;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home>
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void OnClickMenuMain0(GameObject iGO)
	{
		// A result of 0 ends this handler silently, while handlers 1 and 2 show a message naming
		// the stage that unlocks the facility.
		if (IsFacilityActive (GetActiveScene (), 0) == 0)
			return;

		if (GData.mIsNovice)
		{
			// The second novice check runs only when the first one returns false.
			if (!UI_NoviceTeaching.CheckNovice (203, 302))
				UI_NoviceTeaching.CheckNovice (204, 403);
		}

		// The selection is stored before SetLeftMenuMainDisplay, which is given it as its
		// argument.
		mCurrentSelection = 0;
		SetLeftMenuMainDisplay (false, mCurrentSelection);
		SetTalkBoxDisplay (false, 0f);
		// SetNowScene must come before SetHomeBg, SetLive2DChar, SetExtraMenuDisplay and the title
		// change, because each reads the new scene back through GetActiveScene or mNowScene.
		SetNowScene (EHomeScene.Lounge);
		SetHomeBg (GetActiveScene ());
		SetLive2DChar (GetActiveScene ());
		SetExtraMenuDisplay (mNowScene);
		GFunction.CheckInfirmaryState();
		MonoSingleton<UI_MainBottom>.Inst.changePageTitle (GetFacilityName (GetActiveScene ()));
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void OnClickMenuMain1(GameObject iGO)
	{
		if (IsFacilityActive (GetActiveScene (), 1) == 0)
		{
			THometownData _data = GFunction.GetHometownDataById (1014);
			// The stage id comes from unlockStage through Convert.ToInt32, and the stage name
			// fills the placeholder of the common string.
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60068), GFunction.GetStageName(Convert.ToInt32(_data.unlockStage))));
			return;
		}

		mCurrentSelection = 1;
		SetLeftMenuMainDisplay (false, mCurrentSelection);
		SetTalkBoxDisplay (false, 0f);
		SetNowScene (EHomeScene.ExploreTeam);
		SetHomeBg (GetActiveScene ());
		SetLive2DChar (GetActiveScene ());
		SetExtraMenuDisplay (mNowScene);
		GFunction.CheckInfirmaryState();
		MonoSingleton<UI_MainBottom>.Inst.changePageTitle (GetFacilityName (GetActiveScene ()));
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void OnClickMenuMain2(GameObject iGO)
	{
		if (IsFacilityActive (GetActiveScene (), 2) == 0)
		{
			THometownData _data = GFunction.GetHometownDataById (1014);
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60068), GFunction.GetStageName(Convert.ToInt32(_data.unlockStage))));
			return;
		}

		// The first-time teaching check runs before the scene switches to Laboratory.
		if (GData.mIsInFirstTime)
			UI_NoviceTeaching.CheckFirstTimeTeach (211, 1101);

		mCurrentSelection = 2;
		SetLeftMenuMainDisplay (false, mCurrentSelection);
		SetTalkBoxDisplay (false, 0f);
		SetNowScene (EHomeScene.Laboratory);
		SetHomeBg (GetActiveScene ());
		SetLive2DChar (GetActiveScene ());
		SetExtraMenuDisplay (mNowScene);
		GFunction.CheckInfirmaryState();
		MonoSingleton<UI_MainBottom>.Inst.changePageTitle (GetFacilityName (GetActiveScene ()));
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void OnClickMenuMain3(GameObject iGO)
	{
		if (IsFacilityActive (GetActiveScene (), 3) == 0)
			return;

		if (GData.mIsInFirstTime)
			UI_NoviceTeaching.CheckFirstTimeTeach (217, 1704);

		mCurrentSelection = 3;
		SetLeftMenuMainDisplay (false, mCurrentSelection);
		SetTalkBoxDisplay (false, 0f);
		SetNowScene (EHomeScene.Infirmary);
		SetHomeBg (GetActiveScene ());
		SetLive2DChar (GetActiveScene ());
		SetExtraMenuDisplay (mNowScene);
		// Only this facility skips CheckInfirmaryState and instead opens the infirmary once the
		// title is set.
		MonoSingleton<UI_MainBottom>.Inst.changePageTitle (GetFacilityName (GetActiveScene ()));
		MonoSingleton<UI_Infirmary>.Inst.OpenInfirmary ();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void OnClickMenuMain4(GameObject iGO)
	{
		if (IsFacilityActive (GetActiveScene (), 4) == 0)
		{
			// GData.mGuildOpenLv fills the placeholder of the common string.
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50177), GData.mGuildOpenLv));
			return;
		}

		// The scene becomes Main before any guild page opens, and neither branch refreshes the
		// background, character or title.
		SetNowScene (EHomeScene.Main);
		// Without a guild the guild list page opens; with one, the own guild data is checked and
		// then fetched in a coroutine.
		if (!GFunction.ChkIsInGuild ())
		{
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.UI_GuildList, OnGuildPageEnter, OnGuildPageLeave, string.Empty, true, 1);
			return;
		}

		UI_Guild.ChkSelfGuildDataTime ();
		CoroutineManager.StartCoroutineEx (UI_Guild.GetGuildData (true), false);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void OnClickMenuBack(GameObject iGO)
	{
		GFunction.CheckInfirmaryState();
		EHomeScene _active = GetActiveScene ();
		switch (_active)
		{
		// Leaving any of these three scenes returns to InfoCenter, keeps 1 as the main selection
		// and clears both sub-menu selections.
		case EHomeScene.ConquerWar:
		case EHomeScene.RankWar:
		case EHomeScene.BountyMission:
			mCurrentSelection = 1;
			mCurrentSelection0 = -1;
			mCurrentSelection1 = -1;
			SetLeftMenu1Display (false, -1);
			SetTalkBoxDisplay (false, 0f);
			SetNowScene (EHomeScene.InfoCenter);
			SetHomeBg (GetActiveScene ());
			SetLive2DChar (GetActiveScene ());
			SetExtraMenuDisplay (mNowScene);
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle (GetFacilityName (GetActiveScene ()));
			break;
		case EHomeScene.Morale:
			// Leaving Morale switches the scene to Lounge and reopens the Morale page, without
			// refreshing the background or title here.
			SetNowScene (EHomeScene.Lounge);
			ResetMoraleChar ();
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.UI_Morale, OnMoralePageEnter, OnMoralePageLeave, string.Empty, true, 1);
			break;
		default:
			// Every other scene returns to Main with no selection left.
			mCurrentSelection = -1;
			mCurrentSelection0 = -1;
			SetLeftMenu0Display (false, -1);
			SetTalkBoxDisplay (false, 0f);
			SetNowScene (EHomeScene.Main);
			SetHomeBg (GetActiveScene ());
			SetLive2DChar (GetActiveScene ());
			SetExtraMenuDisplay (mNowScene);
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle (GetFacilityName (GetActiveScene ()));
			break;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void OnClickMenu0_0(GameObject iGO)
	{
		EHomeScene _active = GetActiveScene ();
		switch (_active)
		{
		case EHomeScene.Lounge:
			// Lounge and Laboratory need state 1 for their slot 0, while Infirmary needs state 2
			// for Main slot 3.
			if (IsFacilityActive (EHomeScene.Lounge, 0) != 1)
				return;
			UI_NoviceTeaching.CheckNovice (204, 406);
			GFunction.CheckInfirmaryState();
			StopCurrentLive2DVoice ();
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.UI_Mission, OnMissionPageEnter, OnMissionPageLeave, string.Empty, true, 1);
			break;
		case EHomeScene.Laboratory:
			if (IsFacilityActive (EHomeScene.Laboratory, 0) != 1)
				return;
			StopCurrentLive2DVoice ();
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.UI_EliteLv, OpenNormalBag, CloseNormalBag, string.Empty, true, 1);
			break;
		case EHomeScene.Infirmary:
			if (IsFacilityActive (EHomeScene.Main, 3) != 2)
				return;
			// While isLoading is set, further clicks return here, so no second talk coroutine is
			// started.
			if (isLoading)
				return;
			CoroutineManager.StartCoroutineEx(GetRandomHometownTalkGroupID(0), false);
			break;
		case EHomeScene.ExploreTeam:
			// A leader slot holding -1 clears UI_BattleSetting's static data and stops with a
			// message.
			if (GData.mExploreBattleTeam.charIdx [GData.mExploreBattleTeam.leaderIdx] == -1)
			{
				UI_BattleSetting.ClearStaticData ();
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50047, OnNoLeaderMsgClosed);
				return;
			}

			bool _isStartSearch = true;
			int _msgId = 0;
			// Both checks run in order, so when both fail the infirmary message 50077 replaces the
			// life message 50068.
			if (!GFunction.ChkExploreBattleTeamLife ())
			{
				_isStartSearch = false;
				_msgId = 50068;
			}
			for (int _index = 0; _index < GData.mExploreBattleTeam.charIdx.Length; _index++)
			{
				if (GFunction.ChkIsInInfirmary (GData.mExploreBattleTeam.charIdx [_index]))
				{
					_isStartSearch = false;
					_msgId = 50077;
					break;
				}
			}

			if (!_isStartSearch)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(_msgId);
				return;
			}

			// sendtype stays 0 when no search runs and is sent at once; when a search runs it
			// becomes 1 and is sent only from the message box callback.
			GoSearchMsgHandler _handler = new GoSearchMsgHandler ();
			_handler.home = this;
			_handler.sendtype = 0;
			if (GFunction.ChkIsStartSearch ())
			{
				_handler.sendtype = 1;
				string _text = GFunction.GetCommStr(50182);
				MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(_text, _handler.OnMsgBoxResult);
			}
			else
			{
				SendGoSearch (_handler.sendtype);
			}
			break;
		}
	}

	private EHomeScene GetActiveScene()
	{
		return mNowScene;
	}

	private void SetNowScene(EHomeScene iScene)
	{
		// The scene left behind is kept, so SetHomeBg knows whether a fade is already running.
		mLastScene = mNowScene;
		mNowScene = iScene;
	}

	/// <summary>
	/// Sends the explore team search: 8/11 with 0 starts a search, 1 stops the running one.
	/// </summary>
	private void SendGoSearch(int iSendType)
	{
		// The send type goes out as a single byte, and StartWaitServer gets the same 8/11 pair and
		// packet.
		PacketData data = new PacketData();
		data.Push((byte)iSendType);
		data.SendMsg(8, 11);
		GData.mSODSocket.StartWaitServer(8, 11, data);
	}

	/// <summary>
	/// Asks the server for the state of the last search started; 8/15 answers the time left and the
	/// reward.
	/// </summary>
	private void ChkSearchState()
	{
		// A negative mSearchStartTicks means no search start is recorded, so nothing is sent.
		if (GData.mSearchStartTicks < 0)
			return;
		PacketData data = new PacketData();
		data.SendMsg(8, 15);
	}

	private void UpdateSearchType()
	{
		// Team setting (slot [1, 1]) is greyed while a search runs, as UpdateLeftMenu0Pos sets it.
		bool isStartSearch = GFunction.ChkIsStartSearch();
		// For example, a running search stores 0 in the slot and no search stores 1.
		FACILITY_FUNTION_ACTIVE_STATE[1, 1] = (byte)(isStartSearch ? 0 : 1);
		// The time label and colors are refreshed only while ExploreTeam is shown.
		if (GetActiveScene() == EHomeScene.ExploreTeam)
		{
			GameObjectUtil.SetGobjActive(mSearchTimeL.gameObject, isStartSearch);
			UpdateActiveStateColor();
		}
	}

	private void UpdateSearchTime()
	{
		// The time is floored and clamped at zero before GetFullTime: -3.7 gives 0 and 125.9 gives
		// 125.
		mSearchTimeL.text = GFunction.GetFullTime((uint)Math.Max(0d, Math.Floor(GData.mNowSearchTime)));
	}

	/// <summary>
	/// Holds the UI_Home and the send type for a message box callback, because the callback
	/// receives only the button values.
	/// </summary>
	private class GoSearchMsgHandler
	{
		public UI_Home home;
		public int sendtype;

		public void OnMsgBoxResult(params int[] praAy)
		{
			// The stored type is sent whatever values the message box passes in praAy.
			home.SendGoSearch(sendtype);
		}
	}
}
