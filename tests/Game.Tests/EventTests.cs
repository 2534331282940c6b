// One test a job of the events issue (missions, the event entrance, the feast, the money events),
// through the client as the program joins it.
using System.Linq;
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
	});
}
