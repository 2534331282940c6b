// One test a job of the events (missions, the event entrance, the feast, the money events),
// through the client as the program joins it.
using System;
using System.Linq;
using GameServer;
using Xunit;

public class EventTests
{
	const string Entrance = "UI Root (2D)/Camera/UI_EventEntrance/UI_EventEntrance/";

	// The home event button opens the event entrance, whose banners the screen lays out.
	static void OpenEntrance(Client c)
	{
		c.Do("click UI Root (2D)/Camera/UI_Home/UI_Home/UI_2EventIconBar");
		Assert.True(c.Run(() => UISingleton<UI_EventEntrance>.ExistAndVisible && c.Do("dump " + Entrance).Contains("Banner1")));
	}

	// The mission banner asks for the lists (6/4) and shows them; the daily bonus, its four dailies
	// cleared, is claimed (6/3) and its reward shown; a tab shows its page's missions.
	[Fact]
	public void Missions() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		c.ToHome();
		OpenEntrance(c);
		c.Do("click " + Entrance + "BannerList/Banner_Scroll View/UIList/Banner0");
		Assert.True(c.Run(() => UISingleton<UI_Mission>.ExistAndVisible && c.Do("dump UI Root (2D)/Camera/UI_Mission").Contains("BtnClear1")));
		Assert.Equal(new byte[] { 0 }, c.Sent(6, 4).Single().Payload);
		c.Do("click UI Root (2D)/Camera/UI_Mission/UI_Mission/Z_MissionItem1/BtnClear1");
		Assert.True(c.Run(() => c.Sent(6, 3).Length > 0, 5));
		Assert.Equal(new byte[] { 99, 1, 0, 0 }, c.Sent(6, 3).Single().Payload);
		Assert.True(c.Run(() => UISingleton<UI_Reward>.ExistAndVisible));
		Assert.Equal(4 + 128, GData.mDailyClearNum);

		// The normal page's tab (TabClick) lists mission 1 alone, its goal and progress from the table.
		const string Mission = "UI Root (2D)/Camera/UI_Mission/UI_Mission/";
		c.Do("click " + Mission + "UI_Mission_Tab3");
		Assert.True(c.Run(() => c.Do("dump " + Mission + "Z_MissionItem1").Contains("Clear 10 stages (any)")));
		Assert.Contains("3/10", c.Do("dump " + Mission + "Z_MissionItem1"));
		Assert.DoesNotContain("Z_MissionItem2", c.Do("dump " + Mission));
		// New missions (6/1) in slots 2-4, slot 3's missing from the table: it is not listed, and the
		// missions of slots 2 and 4 take rows 2 and 3 (rows past the screen's two are copies under its scroll view).
		// Slot 1's mission is done first (6/2), so row 1 shows its clear button when row 3 is copied from it:
		// row 3 holds its own button and rewards, renamed, and no copies of row 1's beside them.
		c.Server.Push(Server.GamePort, 6, 2, new byte[] { 1, 1, 1, 0, 10, 0, 0, 0, 0, 0 });
		c.Server.Push(Server.GamePort, 6, 1, new byte[] { 3, 2, 1, 0, 3, 0xE7, 3, 4, 1, 0 });
		Assert.True(c.Run(() => c.Do("dump " + Mission + "UI_Mission_Pan/Z_MissionItem3").Contains("Clear 10 stages (any)")));
		string row3 = c.Do("dump " + Mission + "UI_Mission_Pan/Z_MissionItem3");
		Assert.Contains("Reward3_1", row3);
		Assert.DoesNotContain("BtnClear1", row3);
		Assert.DoesNotContain("Reward1_1", row3);
		// Its close button (UI_Mission_Btn) goes back to the event entrance.
		Assert.True(c.Run(() => MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Do("click " + Mission + "UI_Mission_Btn");
		Assert.True(c.Run(() => !MonoSingleton<UI_Mission>.IsExist && UISingleton<UI_EventEntrance>.ExistAndVisible));
	});

	const string Banners = Entrance + "BannerList/Banner_Scroll View/UIList/";

	// A level-up (3/0 field 4) asks for the missions that the new level opens (6/1) into the free
	// slots; the server's 6/1 puts them there as new, its progress (6/2) completes one, which the event
	// entrance's mission banner shows. Progress for a mission no longer in its slot is dropped.
	[Fact]
	public void NewMissionsAndProgress() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		c.ToHome();
		int before = c.Sent(6, 1).Length;
		c.Server.Push(Server.GamePort, 3, 0, new byte[] { 4, 0, 6, 0 });
		Assert.True(c.Run(() => c.Sent(6, 1).Length == before + 1, 5));
		Assert.Equal(new byte[] { 1, 1, 1, 0 }, c.Sent(6, 1).Last().Payload);
		c.Server.Push(Server.GamePort, 6, 1, new byte[] { 1, 1, 1, 0 });
		Assert.True(c.Run(() => GData.mIsNewMission && GData.mMissionAy[0].mID == 1));
		Assert.True(GData.mMissionAy[0].isNew);
		c.Server.Push(Server.GamePort, 6, 2, new byte[] { 1, 1, 1, 0, 10, 0, 0, 0, 0, 0 });
		c.Server.Push(Server.GamePort, 6, 2, new byte[] { 1, 1, 2, 0, 99, 0, 0, 0, 0, 0 });
		c.Server.Push(Server.GamePort, 6, 1, new byte[] { 0 });
		Assert.True(c.Run(() => !GData.mIsNewMission));
		Assert.Equal(10u, GData.mMissionAy[0].nowVal);
		Assert.True(GMissionMgr.ChkMissionDone(1, 0));
		OpenEntrance(c);
		string banner = c.Do("dump " + Banners + "Banner0");
		Assert.DoesNotContain("  Hint [UISprite]", banner);   // the last 6/1 brought none
		Assert.Contains("MoneyEvtHint", banner);
	});

	// The server time (9/1, 9/2) in seconds that makes the client's clock (DateTime.Now + the gap) read
	// this hour today.
	static byte[] At(int hour) => BitConverter.GetBytes((uint)(DateTime.Now.Date.AddHours(hour) - (DateTime.Now - DateTime.UtcNow) - new DateTime(1970, 1, 1)).TotalSeconds);

	// The feast banner: below story stage 10 a box says so; from it, the time check (9/1) opens the
	// feast, whose meal sends 9/2 and shows the AP it gave. A meal is available in its hours
	// (11-14, 17-20) unless it is the one already eaten (IsAvailable, the banner's badge).
	[Fact]
	public void Feast() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		c.ToHome();
		OpenEntrance(c);
		c.Do("click " + Banners + "Banner2");
		Assert.True(c.Shows(60067));
		Assert.Empty(c.Sent(9, 1));
		c.Tap("UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		GData.mNowStoryStageID = 10;   // story progress grows by story clears (GStageMgr)
		c.Do("click " + Banners + "Banner2");
		Assert.True(c.Run(() => c.Sent(9, 1).Length == 1, 5));
		c.Server.Push(Server.GamePort, 9, 1, new byte[] { 0 }.Concat(At(12)).Concat(new byte[] { 0 }).ToArray());
		const string Meal = "UI Root (2D)/Camera/UI_Feast/UI_Feast/Panel_Feast/Panel_Foodpic";
		Assert.True(c.Run(() => UISingleton<UI_Feast>.ExistAndVisible && c.Do("dump " + Meal) != ""));
		Assert.True(UI_Feast.IsAvailable());
		c.Do("click " + Meal);
		Assert.True(c.Run(() => c.Sent(9, 2).Length == 1, 5));
		c.Server.Push(Server.GamePort, 9, 2, new byte[] { 0, 30 }.Concat(At(12)).Concat(new byte[] { 1 }).ToArray());
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_MsgBox").Contains("You recovered 30 AP.")));
		Assert.False(UI_Feast.IsAvailable());   // lunch eaten
		c.Tap("UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		Assert.True(c.Run(() => c.Sent(9, 1).Length == 2, 5));
		c.Server.Push(Server.GamePort, 9, 1, new byte[] { 1 }.Concat(At(15)).Concat(new byte[] { 1 }).ToArray());
		Assert.True(c.Run(() => !GData.mSODSocket.IsWaitServer));
		Assert.False(UI_Feast.IsAvailable());   // between meals
		c.Server.Push(Server.GamePort, 9, 1, new byte[] { 0 }.Concat(At(18)).Concat(new byte[] { 1 }).ToArray());
		Assert.True(c.Run(() => UI_Feast.IsAvailable()));   // dinner
	});

	// A money event's banner (open by 6/10, its badge by 6/13) asks for its steps (6/11): a step reached by the gems bought
	// (3/0 field 109) is claimed (6/12) and then shows as claimed; the next shows the progress. The spending event's
	// banner (the second) shows its title and steps, and the title bar's Back leaves it.
	[Fact]
	public void MoneyEvents() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		c.ToHome();
		c.Server.Push(Server.GamePort, 6, 10, new byte[] { 1 + 4 });   // the refill and spending events
		c.Server.Push(Server.GamePort, 3, 0, new byte[] { 109, 0, 44, 1, 0, 0 });
		c.Server.Push(Server.GamePort, 6, 13, new byte[] { 1 });   // its badge
		Assert.True(c.Run(() => GData.mMoneyEvtAccuData.totalRefill == 300 && GData.mIsMoneyEvtHint == 1));
		OpenEntrance(c);
		Assert.Contains("MoneyEvtHint", c.Do("dump " + Banners + "Banner0"));
		c.Do("click " + Banners + "Banner1");
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_MoneyEvent") is string spend && spend.Contains("Gem spending event") && spend.Contains("Spend 200 gems in all")));
		Assert.True(c.Run(() => MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
		c.Tap("UI Root (2D)/Camera/UI_MainBottom/UI_MainBottom/TitleBar/Back");
		Assert.True(c.Run(() => !MonoSingleton<UI_MoneyEvent>.IsExist && UISingleton<UI_EventEntrance>.ExistAndVisible));
		c.Run(() => false, 3);   // the entrance lays its banners out again
		c.Tap(Banners + "Banner0");
		Assert.True(c.Run(() => UISingleton<UI_MoneyEvent>.ExistAndVisible && c.Do("dump UI Root (2D)/Camera/UI_MoneyEvent").Contains("300/500")));
		Assert.Equal(new byte[] { 1 }, c.Sent(6, 11).Last().Payload);
		const string Money = "UI Root (2D)/Camera/UI_MoneyEvent/UI_MoneyEvent/";
		Assert.Contains("Buy 100 gems in all", c.Do("dump " + Money + "itemObj1"));
		c.Do("click " + Money + "itemObj1/btnClearObj1");
		Assert.True(c.Run(() => c.Sent(6, 12).Length == 1, 5));
		Assert.Equal(new byte[] { 1, 0, 7, 0 }, c.Sent(6, 12)[0].Payload);
		Assert.True(c.Run(() => UISingleton<UI_Reward>.ExistAndVisible && c.Do("dump " + Money + "itemObj1").Contains("Claimed")));
		Assert.Equal(1, GData.mMoneyEvtDataAy[0].clearMark);
	});
}
