// One test a job of the home issue (a returning player's start, the sign-in, the home hub, navigation,
// Live2D touch and morale, the quest hub), through the client as the program joins it.
using System.Linq;
using GameServer;
using Xunit;

public class HomeTests
{
	// A returning player: the start button signs in through the SDK, logs in with the saved guest
	// account, joins it to the SDK's account (2/9) and enters the home screen, whose requests are answered.
	[Fact]
	public void ReturningPlayer() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		c.ToHome();
		Assert.Equal("player@6333", GPlayerPrefs.AccountName);
		Assert.Equal("12345678", Client.Login(c.Sent(1, 1).Single().Payload).Item2);
		foreach (var (main, sub) in new[] { (2, 4), (15, 6), (2, 35), (14, 5), (14, 7) })
			Assert.Single(c.Sent(main, sub));
	});
}
