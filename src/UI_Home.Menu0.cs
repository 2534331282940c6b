/*
 * Click handlers for the five entries of the home screen's left menu. Each handler reads the
 * current facility scene from GetActiveScene() and asks IsFacilityActive(scene, entryIndex)
 * whether that entry is usable; only a result of 1 lets it act. Most entries then stop the current
 * Live2D voice, reset the target page's static state and call UI_MainBottom.openLvAPage with a
 * pair of open/close delegates. Those delegates live in static fields, are built the first time
 * they are found null and are reused on later clicks. Two info-center entries instead switch the
 * home screen to another scene in place, through mCurrentSelection0, SetNowScene and mNowScene.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home>
{
	/// <summary>
	/// Handles the first side-menu entry; what it opens depends on the facility scene returned by
	/// GetActiveScene(). A locked entry does nothing, except in the info center, where a value of 0 shows an
	/// unlock hint.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClickMenu0_1(GameObject iGO)
	{
		TFacilityLevel tfacilityLevel = default(TFacilityLevel);
		// Scenes without a case here, such as Main, fall through the switch and the click does
		// nothing.
		UI_Home.EHomeScene ehomeScene = this.GetActiveScene();
		switch (ehomeScene)
		{
		case UI_Home.EHomeScene.Lounge:
		{
			// Any result other than 1 returns without feedback; only the info-center branch tells
			// the player why an entry is locked.
			if (this.IsFacilityActive(UI_Home.EHomeScene.Lounge, 1) != 1)
			{
				return;
			}
			UI_NoviceTeaching.CheckNovice(203, 305, new object[0]);
			GFunction.CheckInfirmaryState();
			this.StopCurrentLive2DVoice();
			// Clears the battle-setting page's static data before opening it, so the page starts
			// from a cleared state.
			UI_BattleSetting.ClearStaticData();
			UI_MainBottom inst = MonoSingleton<UI_MainBottom>.Inst;
			// The delegate is created once and then kept in a static field, so every UI_Home
			// instance and every later click hands openLvAPage the same instance.
			if (UI_Home.sOpenBattleSetting == null)
			{
				UI_Home.sOpenBattleSetting = new Action(OpenBattleSetting);
			}
			if (UI_Home.sCloseBattleSetting == null)
			{
				UI_Home.sCloseBattleSetting = new Action(CloseBattleSetting);
			}
			inst.openLvAPage(EPage.ePage_BattleSetting, UI_Home.sOpenBattleSetting, UI_Home.sCloseBattleSetting, string.Empty, true, 1);
			break;
		}
		case UI_Home.EHomeScene.InfoCenter:
			if (this.IsFacilityActive(UI_Home.EHomeScene.InfoCenter, 1) == 1)
			{
				// Switches the home screen to the conquer war scene in place. SetNowScene must run before
				// the GetActiveScene() calls below, because background, character, extra menu and title all
				// read the new scene.
				this.mCurrentSelection0 = 1;
				this.SetLeftMenu0Display(false, this.mCurrentSelection0);
				this.SetTalkBoxDisplay(false, 0f);
				this.SetNowScene(UI_Home.EHomeScene.ConquerWar);
				this.SetHomeBg(this.GetActiveScene());
				this.SetLive2DChar(this.GetActiveScene());
				this.SetExtraMenuDisplay(this.mNowScene);
				MonoSingleton<UI_MainBottom>.Inst.changePageTitle(this.GetFacilityName(this.GetActiveScene()), false, null, null);
			}
			else if (this.IsFacilityActive(UI_Home.EHomeScene.InfoCenter, 1) == 0)
			{
				// unlockCondition is converted to an int stage id and used twice: to look up that
				// stage's city and its stage name for the message.
				tfacilityLevel = GFunction.GetFacilityLevelData(2, 2);
				// The hint depends on story progress. Example: with mNowStoryStageID 7, message
				// 60069 is shown with three arguments, stage 10's name first, then the city and
				// stage from unlockCondition. With 11 or more, message 60067 gets only the city
				// and stage.
				if (GData.mNowStoryStageID <= 10)
				{
					MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60069), GFunction.GetStageName(10), GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(Convert.ToInt32(tfacilityLevel.unlockCondition))), GFunction.GetStageName(Convert.ToInt32(tfacilityLevel.unlockCondition))), null, new int[0]);
				}
				else
				{
					MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60067), GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(Convert.ToInt32(tfacilityLevel.unlockCondition))), GFunction.GetStageName(Convert.ToInt32(tfacilityLevel.unlockCondition))), null, new int[0]);
				}
			}
			break;
		case UI_Home.EHomeScene.Laboratory:
		{
			if (this.IsFacilityActive(UI_Home.EHomeScene.Laboratory, 1) != 1)
			{
				return;
			}
			this.StopCurrentLive2DVoice();
			UI_MainBottom inst2 = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenMaker == null)
			{
				UI_Home.sOpenMaker = new Action(OpenMaker);
			}
			if (UI_Home.sCloseMaker == null)
			{
				UI_Home.sCloseMaker = new Action(CloseMaker);
			}
			inst2.openLvAPage(EPage.ePage_Laboratory, UI_Home.sOpenMaker, UI_Home.sCloseMaker, string.Empty, true, 1);
			break;
		}
		case UI_Home.EHomeScene.Infirmary:
			// This checks the main scene's third facility, not the infirmary, and loads the visitor of
			// talk group 22 only when that returns 2 and no load is already running. This
			// prevents overlapping reloads.
			if (this.IsFacilityActive(UI_Home.EHomeScene.Main, 3) == 2 && !this.isLoading)
			{
				// The coroutine is started and not awaited, so the click returns before the
				// visitor has loaded.
				CoroutineManager.StartCoroutineEx(this.GetRandomHometownTalkGroupID(22), false);
			}
			break;
		case UI_Home.EHomeScene.ExploreTeam:
		{
			if (this.IsFacilityActive(UI_Home.EHomeScene.ExploreTeam, 1) != 1)
			{
				return;
			}
			// Opens the same battle-setting page as the lounge entry, but with the explore
			// delegates. Here the voice is stopped after the page is requested, not before.
			UI_BattleSetting.ClearStaticData();
			UI_MainBottom inst3 = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenExploreBattleSetting == null)
			{
				UI_Home.sOpenExploreBattleSetting = new Action(OpenExploreBattleSetting);
			}
			if (UI_Home.sCloseExploreBattleSetting == null)
			{
				UI_Home.sCloseExploreBattleSetting = new Action(CloseExploreBattleSetting);
			}
			inst3.openLvAPage(EPage.ePage_BattleSetting, UI_Home.sOpenExploreBattleSetting, UI_Home.sCloseExploreBattleSetting, string.Empty, true, 1);
			this.StopCurrentLive2DVoice();
			break;
		}
		}
	}

	/// <summary>
	/// Handles the second side-menu entry. Each scene opens its own page, except the info center,
	/// which sends the PvP class request when the entry is open and shows an unlock hint when the
	/// result is 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClickMenu0_2(GameObject iGO)
	{
		TFacilityLevel tfacilityLevel = default(TFacilityLevel);
		UI_Home.EHomeScene ehomeScene = this.GetActiveScene();
		switch (ehomeScene)
		{
		case UI_Home.EHomeScene.Lounge:
		{
			if (this.IsFacilityActive(UI_Home.EHomeScene.Lounge, 2) != 1)
			{
				return;
			}
			GFunction.CheckInfirmaryState();
			this.StopCurrentLive2DVoice();
			// Resets the strengthen page to its clean state before the page is opened.
			UI_CharacterStrengthen.ChangeState(UI_CharacterStrengthen.CharStrengthenState_Back.CleanState);
			UI_MainBottom inst = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenCharacterStrengthen == null)
			{
				UI_Home.sOpenCharacterStrengthen = new Action(OpenCharacterStrengthen);
			}
			if (UI_Home.sCloseCharacterStrengthen == null)
			{
				UI_Home.sCloseCharacterStrengthen = new Action(CloseCharacterStrengthen);
			}
			inst.openLvAPage(EPage.ePage_CharacterStrengthen, UI_Home.sOpenCharacterStrengthen, UI_Home.sCloseCharacterStrengthen, string.Empty, true, 1);
			break;
		}
		case UI_Home.EHomeScene.InfoCenter:
			if (this.IsFacilityActive(UI_Home.EHomeScene.InfoCenter, 2) == 1)
			{
				// Only sends the request; this handler opens no page itself.
				this.sendPvpClassInfo();
			}
			else if (this.IsFacilityActive(UI_Home.EHomeScene.InfoCenter, 2) == 0)
			{
				// Here the hint message is chosen by the info center's level rather than by story
				// progress.
				tfacilityLevel = GFunction.GetFacilityLevelData(2, 3);
				// Example: with InfoCenterLevel 1, message 60070 is shown; with level 2 or higher,
				// 60067. Both take the city and stage derived from unlockCondition.
				if (GData.InfoCenterLevel <= 1)
				{
					MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60070), GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(Convert.ToInt32(tfacilityLevel.unlockCondition))), GFunction.GetStageName(Convert.ToInt32(tfacilityLevel.unlockCondition))), null, new int[0]);
				}
				else
				{
					MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60067), GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(Convert.ToInt32(tfacilityLevel.unlockCondition))), GFunction.GetStageName(Convert.ToInt32(tfacilityLevel.unlockCondition))), null, new int[0]);
				}
			}
			break;
		case UI_Home.EHomeScene.Laboratory:
		{
			if (this.IsFacilityActive(UI_Home.EHomeScene.Laboratory, 2) != 1)
			{
				return;
			}
			this.StopCurrentLive2DVoice();
			UI_MainBottom inst2 = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenEqEnhance == null)
			{
				UI_Home.sOpenEqEnhance = new Action(OpenEqEnhance);
			}
			if (UI_Home.sCloseEqEnhance == null)
			{
				UI_Home.sCloseEqEnhance = new Action(CloseEqEnhance);
			}
			inst2.openLvAPage(EPage.ePage_EqEnhance, UI_Home.sOpenEqEnhance, UI_Home.sCloseEqEnhance, string.Empty, true, 1);
			break;
		}
		case UI_Home.EHomeScene.ExploreTeam:
		{
			if (this.IsFacilityActive(UI_Home.EHomeScene.ExploreTeam, 2) != 1)
			{
				return;
			}
			UI_MainBottom inst3 = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenPvpReportPage2 == null)
			{
				UI_Home.sOpenPvpReportPage2 = new Action(OpenPvpReportPage2);
			}
			if (UI_Home.sClosePvpReportPage2 == null)
			{
				UI_Home.sClosePvpReportPage2 = new Action(ClosePvpReportPage2);
			}
			// The explore team's second entry opens the explore-team page, driven by the PvP
			// report delegates.
			inst3.openLvAPage(EPage.ePage_ExploreTeam, UI_Home.sOpenPvpReportPage2, UI_Home.sClosePvpReportPage2, string.Empty, true, 1);
			this.StopCurrentLive2DVoice();
			break;
		}
		}
	}

	/// <summary>
	/// Handles the third side-menu entry: the star-up, equipment machining and search store pages,
	/// or an in-place switch to the bounty mission scene in the info center.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClickMenu0_3(GameObject iGO)
	{
		UI_Home.EHomeScene ehomeScene = this.GetActiveScene();
		switch (ehomeScene)
		{
		case UI_Home.EHomeScene.Lounge:
		{
			// The infirmary check runs before the availability check, so it runs even when the
			// entry is locked.
			GFunction.CheckInfirmaryState();
			if (this.IsFacilityActive(UI_Home.EHomeScene.Lounge, 3) != 1)
			{
				return;
			}
			this.StopCurrentLive2DVoice();
			UI_CharacterStarUp.ChangeUIState(UI_CharacterStarUp.UIStarUpState.Clear);
			UI_MainBottom inst = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenCharacterStarUp == null)
			{
				UI_Home.sOpenCharacterStarUp = new Action(OpenCharacterStarUp);
			}
			if (UI_Home.sCloseCharacterStarUp == null)
			{
				UI_Home.sCloseCharacterStarUp = new Action(CloseCharacterStarUp);
			}
			inst.openLvAPage(EPage.ePage_CharacterStarUp, UI_Home.sOpenCharacterStarUp, UI_Home.sCloseCharacterStarUp, string.Empty, true, 1);
			break;
		}
		case UI_Home.EHomeScene.Laboratory:
		{
			if (this.IsFacilityActive(UI_Home.EHomeScene.Laboratory, 3) != 1)
			{
				return;
			}
			// Runs only during the first session. When the first tutorial check returns false, the
			// second one is tried, so at most one of the two is triggered per click.
			if (GData.mIsInFirstTime && !UI_NoviceTeaching.CheckFirstTimeTeach(210, 1002, new object[0]))
			{
				UI_NoviceTeaching.CheckFirstTimeTeach(211, 1103, new object[0]);
			}
			this.StopCurrentLive2DVoice();
			// Resets the machining page's singleton before the page opens.
			MonoSingleton<UI_EqMachining>.Inst.Reset();
			UI_MainBottom inst2 = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenEqMachining == null)
			{
				UI_Home.sOpenEqMachining = new Action(OpenEqMachining);
			}
			if (UI_Home.sCloseEqMachining == null)
			{
				UI_Home.sCloseEqMachining = new Action(CloseEqMachining);
			}
			inst2.openLvAPage(EPage.ePage_EqMachining, UI_Home.sOpenEqMachining, UI_Home.sCloseEqMachining, string.Empty, true, 1);
			break;
		}
		case UI_Home.EHomeScene.ExploreTeam:
			if (this.IsFacilityActive(UI_Home.EHomeScene.ExploreTeam, 3) == 1)
			{
				// Opens the store with the Search entry type directly instead of through
				// openLvAPage, and stops no voice.
				UI_Store.OpenStore(EEntryType.Search, null);
			}
			break;
		case UI_Home.EHomeScene.InfoCenter:
			if (this.IsFacilityActive(UI_Home.EHomeScene.InfoCenter, 3) != 1)
			{
				return;
			}
			// The same in-place scene switch as the first entry's info-center case, but it marks
			// selection 3 and moves to BountyMission. A locked entry here returns silently.
			this.mCurrentSelection0 = 3;
			this.SetLeftMenu0Display(false, this.mCurrentSelection0);
			this.SetTalkBoxDisplay(false, 0f);
			this.SetNowScene(UI_Home.EHomeScene.BountyMission);
			this.SetHomeBg(this.GetActiveScene());
			this.SetLive2DChar(this.GetActiveScene());
			this.SetExtraMenuDisplay(this.mNowScene);
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle(this.GetFacilityName(this.GetActiveScene()), false, null, null);
			break;
		}
	}

	/// <summary>
	/// Handles the fourth side-menu entry. In the info center it does nothing, whatever the
	/// facility state.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClickMenu0_4(GameObject iGO)
	{
		UI_Home.EHomeScene ehomeScene = this.GetActiveScene();
		switch (ehomeScene)
		{
		case UI_Home.EHomeScene.Lounge:
		{
			if (this.IsFacilityActive(UI_Home.EHomeScene.Lounge, 4) != 1)
			{
				return;
			}
			GFunction.CheckInfirmaryState();
			// Resets the morale character before the morale page is requested.
			this.ResetMoraleChar();
			this.StopCurrentLive2DVoice();
			UI_MainBottom inst = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenMoraleBag == null)
			{
				UI_Home.sOpenMoraleBag = new Action(OpenMoraleBag);
			}
			if (UI_Home.sCloseMoraleBag == null)
			{
				UI_Home.sCloseMoraleBag = new Action(CloseMoraleBag);
			}
			inst.openLvAPage(EPage.ePage_CharacterMorale, UI_Home.sOpenMoraleBag, UI_Home.sCloseMoraleBag, string.Empty, true, 1);
			break;
		}
		case UI_Home.EHomeScene.InfoCenter:
			break;
		case UI_Home.EHomeScene.Laboratory:
		{
			if (this.IsFacilityActive(UI_Home.EHomeScene.Laboratory, 4) != 1)
			{
				return;
			}
			this.StopCurrentLive2DVoice();
			// Sets the forging page's static UI state to 0 before opening, so it opens in that
			// state each time.
			UI_EqForging.UIState = 0;
			UI_MainBottom inst2 = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenEqForging == null)
			{
				UI_Home.sOpenEqForging = new Action(OpenEqForging);
			}
			if (UI_Home.sCloseEqForging == null)
			{
				UI_Home.sCloseEqForging = new Action(CloseEqForging);
			}
			inst2.openLvAPage(EPage.ePage_EqForging, UI_Home.sOpenEqForging, UI_Home.sCloseEqForging, string.Empty, true, 1);
			break;
		}
		case UI_Home.EHomeScene.ExploreTeam:
		{
			if (this.IsFacilityActive(UI_Home.EHomeScene.ExploreTeam, 4) != 1)
			{
				return;
			}
			UI_MainBottom inst3 = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenExploreTeamHelp == null)
			{
				UI_Home.sOpenExploreTeamHelp = new Action(OpenExploreTeamHelp);
			}
			if (UI_Home.sCloseExploreTeamHelp == null)
			{
				UI_Home.sCloseExploreTeamHelp = new Action(CloseExploreTeamHelp);
			}
			// The explore team's fourth entry opens the explore record page using the help
			// delegates.
			inst3.openLvAPage(EPage.ePage_ExploreRecord, UI_Home.sOpenExploreTeamHelp, UI_Home.sCloseExploreTeamHelp, string.Empty, true, 1);
			break;
		}
		}
	}

	/// <summary>
	/// Handles the fifth side-menu entry, which has cases only for the laboratory and the lounge;
	/// every other scene ignores the click.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClickMenu0_5(GameObject iGO)
	{
		UI_Home.EHomeScene ehomeScene = this.GetActiveScene();
		switch (ehomeScene)
		{
		case UI_Home.EHomeScene.Laboratory:
		{
			if (this.IsFacilityActive(UI_Home.EHomeScene.Laboratory, 5) != 1)
			{
				return;
			}
			this.StopCurrentLive2DVoice();
			UI_MainBottom inst = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenSellWaoBag == null)
			{
				UI_Home.sOpenSellWaoBag = new Action(OpenSellWaoBag);
			}
			if (UI_Home.sCloseSellWaoBag == null)
			{
				UI_Home.sCloseSellWaoBag = new Action(CloseSellWaoBag);
			}
			// The laboratory's fifth entry opens the equipment decompose page through the
			// SellWaoBag delegates.
			inst.openLvAPage(EPage.ePage_EqDecompose, UI_Home.sOpenSellWaoBag, UI_Home.sCloseSellWaoBag, string.Empty, true, 1);
			break;
		}
		case UI_Home.EHomeScene.Lounge:
		{
			// As in the third entry, the infirmary check comes before the availability test and
			// runs even when the entry is locked.
			GFunction.CheckInfirmaryState();
			if (this.IsFacilityActive(UI_Home.EHomeScene.Lounge, 5) != 1)
			{
				return;
			}
			this.StopCurrentLive2DVoice();
			UI_MainBottom inst2 = MonoSingleton<UI_MainBottom>.Inst;
			if (UI_Home.sOpenSellCharacterBag == null)
			{
				UI_Home.sOpenSellCharacterBag = new Action(OpenSellCharacterBag);
			}
			if (UI_Home.sCloseSellCharacterBag == null)
			{
				UI_Home.sCloseSellCharacterBag = new Action(CloseSellCharacterBag);
			}
			// Opens the lounge dorm page through the character-bag delegates.
			inst2.openLvAPage(EPage.ePage_LoungeDorm, UI_Home.sOpenSellCharacterBag, UI_Home.sCloseSellCharacterBag, string.Empty, true, 1);
			break;
		}
		}
	}
}
