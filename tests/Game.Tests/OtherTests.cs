// The other starts (start-and-network.md 9) and the jobs that run by themselves (jobs.md 3).
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OtherTests
{
	// BattleScene: the battle's tables from the shipped bundles, no server, then the battle screen.
	[Fact]
	public void BattleSceneStart() => Client.Fresh(() =>
	{
		using var c = new Client(scene: "BattleScene");
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_Battle").Contains("  UI_Battle") && !UISingleton<UI_LoadingShort>.ExistAndVisible, 20));
		Assert.Empty(c.Server.Received);
	});
}
