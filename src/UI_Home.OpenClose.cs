/*
 * Pairs each home-screen panel with a static open method and a matching close method, each
 * forwarding one call to that panel's singleton. Openers reach the panel through its Inst accessor
 * and call its own open routine, sometimes passing a page number or help topic. Closers tear the
 * panel down in one of three ways: UISingleton CloseAndDestroy, MonoSingleton DestroyInst, or the
 * panel's own close method. Several pairs differ only by name and make identical calls, so a
 * change to one variant must be repeated in its twins. Chat is the only instance pair, because it
 * also refreshes the message count after the panel changes.
 */
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home>
{
	/// <summary>
	/// All four bag openers (normal, morale, sell character, sell WAO) open the same UI_Bag2
	/// singleton in a different mode. Every bag closer tears it down with the same call, so any bag
	/// closer ends whichever mode is showing.
	/// </summary>
	private static void OpenNormalBag()
	{
		MonoSingleton<UI_Bag2>.Inst.Value_OpenNomalBag_WAO();
	}

	

	private static void CloseNormalBag()
	{
		UISingleton<UI_Bag2>.CloseAndDestroy();
	}

	

	private static void OpenBattleSetting()
	{
		MonoSingleton<UI_BattleSetting>.Inst.OpenBattleSetting();
	}

	

	/// <summary>
	/// Every battle-setting variant (normal, explore, fight, rank) closes through this same
	/// CloseBattleSetting call, so the close side does not distinguish which mode was opened.
	/// </summary>
	private static void CloseBattleSetting()
	{
		MonoSingleton<UI_BattleSetting>.Inst.CloseBattleSetting();
	}

	

	private static void OpenMaker()
	{
		MonoSingleton<UI_Maker>.Inst.Value_OpenMaker();
	}

	

	private static void CloseMaker()
	{
		UISingleton<UI_Maker>.CloseAndDestroy();
	}

	

	private static void OpenExploreBattleSetting()
	{
		MonoSingleton<UI_BattleSetting>.Inst.OpenExploreBattleSetting();
	}

	

	private static void CloseExploreBattleSetting()
	{
		MonoSingleton<UI_BattleSetting>.Inst.CloseBattleSetting();
	}

	

	private static void OpenCharacterStrengthen()
	{
		MonoSingleton<UI_CharacterStrengthen>.Inst.Show(true);
	}

	

	/// <summary>
	/// This panel closes with MonoSingleton DestroyInst rather than UISingleton CloseAndDestroy.
	/// Keep whichever teardown each panel is paired with, since the two calls go through different
	/// singleton bases.
	/// </summary>
	private static void CloseCharacterStrengthen()
	{
		MonoSingleton<UI_CharacterStrengthen>.DestroyInst();
	}

	

	/// <summary>
	/// The page number goes straight to OpenPvpReport, and pages 1, 2 and 3 each have their own
	/// pair. All of them close with the same CloseAndDestroy, so closing ignores the page.
	/// </summary>
	private static void OpenPvpReportPage2()
	{
		MonoSingleton<UI_PvpReport>.Inst.OpenPvpReport(2);
	}

	

	private static void ClosePvpReportPage2()
	{
		UISingleton<UI_PvpReport>.CloseAndDestroy();
	}

	

	private static void OpenEqEnhance()
	{
		MonoSingleton<UI_EqEnhance>.Inst.OpenUI();
	}

	

	private static void CloseEqEnhance()
	{
		UISingleton<UI_EqEnhance>.CloseAndDestroy();
	}

	

	private static void OpenCharacterStarUp()
	{
		MonoSingleton<UI_CharacterStarUp>.Inst.Show(true);
	}

	

	private static void CloseCharacterStarUp()
	{
		MonoSingleton<UI_CharacterStarUp>.DestroyInst();
	}

	

	private static void OpenEqMachining()
	{
		MonoSingleton<UI_EqMachining>.Inst.OpenUI();
	}

	

	private static void CloseEqMachining()
	{
		UISingleton<UI_EqMachining>.CloseAndDestroy();
	}

	

	private static void OpenMoraleBag()
	{
		MonoSingleton<UI_Bag2>.Inst.Value_Morale();
	}

	
	private static void CloseMoraleBag()
	{
		UISingleton<UI_Bag2>.CloseAndDestroy();
	}

	

	private static void OpenEqForging()
	{
		MonoSingleton<UI_EqForging>.Inst.OpenUI();
	}

	

	/// <summary>
	/// Unlike the other equipment panels, forging closes through its own CloseUI on the live
	/// instance instead of being destroyed.
	/// </summary>
	private static void CloseEqForging()
	{
		MonoSingleton<UI_EqForging>.Inst.CloseUI();
	}

	

	private static void OpenExploreTeamHelp()
	{
		// Help panels share one UI_Help singleton with EHelpType.NORMAL, and only the
		// EHelpShowData topic (explore team, fight, rank) varies. Each help closer destroys it the
		// same way.
		MonoSingleton<UI_Help>.Inst.OpenHelp(EHelpType.NORMAL, EHelpShowData.EXPLORE_TEAM);
	}

	

	private static void CloseExploreTeamHelp()
	{
		UISingleton<UI_Help>.CloseAndDestroy();
	}

	

	private static void OpenSellCharacterBag()
	{
		MonoSingleton<UI_Bag2>.Inst.Value_Sell_Character();
	}

	

	private static void CloseSellCharacterBag()
	{
		UISingleton<UI_Bag2>.CloseAndDestroy();
	}

	

	private static void OpenSellWaoBag()
	{
		MonoSingleton<UI_Bag2>.Inst.Value_Sell_WAO();
	}

	

	private static void CloseSellWaoBag()
	{
		UISingleton<UI_Bag2>.CloseAndDestroy();
	}

	

	private static void OpenFight()
	{
		MonoSingleton<UI_Fight>.Inst.Show(true);
	}

	

	private static void CloseFight()
	{
		MonoSingleton<UI_Fight>.DestroyInst();
	}

	

	/// <summary>
	/// Opens the explore-battle page through the bottom bar and hands it the cached open and close
	/// delegates, so that page drives the battle-setting panel itself. The remaining arguments are
	/// passed as fixed values.
	/// </summary>
	private static void OpenExploreBattlePage(int[] args)
	{
		UI_MainBottom mainBottom = MonoSingleton<UI_MainBottom>.Inst;
		// sOpenExploreBattleSettingFromPage and sCloseExploreBattleSettingFromPage are static and filled only when null, so the delegates are built once and
		// every later call passes the same instances. Any value already stored in them is kept and
		// not overwritten.
		if (sOpenExploreBattleSettingFromPage == null)
		{
			sOpenExploreBattleSettingFromPage = OpenExploreBattleSettingFromPage;
		}
		if (sCloseExploreBattleSettingFromPage == null)
		{
			sCloseExploreBattleSettingFromPage = CloseExploreBattleSettingFromPage;
		}
		// The two delegates end in OpenExploreBattleSetting and CloseBattleSetting, the same calls
		// the other explore pairs make.
		mainBottom.openLvAPage(EPage.ExploreBattle, sOpenExploreBattleSettingFromPage, sCloseExploreBattleSettingFromPage, string.Empty, true, 1);
	}

	

	private static void OpenFightBattleSetting()
	{
		MonoSingleton<UI_BattleSetting>.Inst.OpenFightBattleSetting();
	}

	

	private static void CloseFightBattleSetting()
	{
		MonoSingleton<UI_BattleSetting>.Inst.CloseBattleSetting();
	}

	

	private static void OpenRankBattleSetting()
	{
		MonoSingleton<UI_BattleSetting>.Inst.OpenRankBattleSetting();
	}

	

	private static void CloseRankBattleSetting()
	{
		MonoSingleton<UI_BattleSetting>.Inst.CloseBattleSetting();
	}

	

	/// <summary>
	/// This makes the same call as OpenExploreBattleSetting, and the Third and FromPage variants
	/// make it too.
	/// </summary>
	private static void OpenExploreBattleSettingSecond()
	{
		MonoSingleton<UI_BattleSetting>.Inst.OpenExploreBattleSetting();
	}

	

	private static void CloseExploreBattleSettingSecond()
	{
		MonoSingleton<UI_BattleSetting>.Inst.CloseBattleSetting();
	}

	

	private static void OpenPvpReportPage3()
	{
		MonoSingleton<UI_PvpReport>.Inst.OpenPvpReport(3);
	}

	

	private static void ClosePvpReportPage3()
	{
		UISingleton<UI_PvpReport>.CloseAndDestroy();
	}

	

	private static void OpenPvpReportPage1()
	{
		MonoSingleton<UI_PvpReport>.Inst.OpenPvpReport(1);
	}

	

	private static void ClosePvpReportPage1()
	{
		UISingleton<UI_PvpReport>.CloseAndDestroy();
	}

	

	private static void OpenPvpReportPage2Second()
	{
		MonoSingleton<UI_PvpReport>.Inst.OpenPvpReport(2);
	}

	

	private static void ClosePvpReportPage2Second()
	{
		UISingleton<UI_PvpReport>.CloseAndDestroy();
	}

	

	private static void OpenFightHelp()
	{
		MonoSingleton<UI_Help>.Inst.OpenHelp(EHelpType.NORMAL, EHelpShowData.FIGHT);
	}

	

	private static void CloseFightHelp()
	{
		UISingleton<UI_Help>.CloseAndDestroy();
	}

	

	private static void OpenPvpClassRewards()
	{
		// Opens directly on the reward menu page. ClosePvpClass destroys the instance whichever
		// page is showing.
		MonoSingleton<UI_PvpClass>.Inst.openPvpClass(EClassPage.RewardMenu);
	}

	

	private static void ClosePvpClass()
	{
		MonoSingleton<UI_PvpClass>.DestroyInst();
	}

	

	private static void OpenExploreTeamHelpSecond()
	{
		MonoSingleton<UI_Help>.Inst.OpenHelp(EHelpType.NORMAL, EHelpShowData.EXPLORE_TEAM);
	}

	

	private static void CloseExploreTeamHelpSecond()
	{
		UISingleton<UI_Help>.CloseAndDestroy();
	}

	

	private static void OpenRankHelp()
	{
		MonoSingleton<UI_Help>.Inst.OpenHelp(EHelpType.NORMAL, EHelpShowData.RANK);
	}

	

	private static void CloseRankHelp()
	{
		UISingleton<UI_Help>.CloseAndDestroy();
	}

	

	/// <summary>
	/// The panel is shown before UpdateMsgNum runs, so the count is refreshed after the chat state
	/// has changed. CloseChat keeps the same order.
	/// </summary>
	private void OpenChat()
	{
		MonoSingleton<UI_Chat>.Inst.Show(true);
		UpdateMsgNum();
	}

	

	private void CloseChat()
	{
		UISingleton<UI_Chat>.CloseAndDestroy();
		UpdateMsgNum();
	}

	

	private static void OpenMap()
	{
		// The argument is a fixed constant, so every call opens the map with the same value.
		MonoSingleton<UI_Map_M>.Inst.OpenMap(3011000);
	}

	

	private static void CloseMap()
	{
		MonoSingleton<UI_Map_M>.DestroyInst();
	}

	

	private static void OpenGashapon()
	{
		MonoSingleton<UI_Gashapon>.Inst.Show(true);
	}

	

	private static void CloseGashapon()
	{
		UISingleton<UI_Gashapon>.CloseAndDestroy();
	}

	

	private static void OpenTeamFightSetting()
	{
		MonoSingleton<UI_TeamFightSetting>.Inst.Show(true);
	}

	

	private static void CloseTeamFightSetting()
	{
		MonoSingleton<UI_TeamFightSetting>.DestroyInst();
	}

	

	private static void OpenTeamFightSearch()
	{
		MonoSingleton<UI_TeamFightSearch>.Inst.Show(true);
	}

	

	private static void CloseTeamFightSearch()
	{
		MonoSingleton<UI_TeamFightSearch>.DestroyInst();
	}

	

	private static void OpenExploreBattleSettingThird()
	{
		MonoSingleton<UI_BattleSetting>.Inst.OpenExploreBattleSetting();
	}

	

	private static void CloseExploreBattleSettingThird()
	{
		MonoSingleton<UI_BattleSetting>.Inst.CloseBattleSetting();
	}

	

	private static void OpenExploreBattleSettingFromPage()
	{
		MonoSingleton<UI_BattleSetting>.Inst.OpenExploreBattleSetting();
	}

	

	private static void CloseExploreBattleSettingFromPage()
	{
		MonoSingleton<UI_BattleSetting>.Inst.CloseBattleSetting();
	}

	/// <summary>
	/// These are constant predicates with no state, and each returns the same value on every call.
	/// </summary>
	internal static bool ReturnTrue()
	{
		return true;
	}

	internal static bool ReturnFalse()
	{
		return false;
	}
}
