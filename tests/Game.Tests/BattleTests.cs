// The battle and its results (issue 22), through the client as the program joins it.
using GameServer;
using Xunit;

public class BattleTests
{
	// A free stage whose step is a battle (100001, battle 1): the city's stage list (16/0) and the
	// stage's entry (7/6) as the server answers them, then the battle request (7/10) and its screen.
	static void ToBattle(Client c)
	{
		c.ToHome();
		c.Server.Push(Server.GamePort, 16, 0, new byte[] { 0, 1, 0xA1, 0x86, 1, 0, 0, 0, 0, 0, 0 });
		Assert.True(c.Run(() => GData.mStageList.Count == 1));
		c.Server.Push(Server.GamePort, 7, 6, new byte[] { 0, 0xA1, 0x86, 1, 0, 1, 0, 0, 0, 0 });
		Assert.True(c.Run(() => c.Sent(7, 10).Length > 0));
		Assert.True(c.Run(() => UISingleton<UI_Battle>.ExistAndVisible && BattleSys.mMecaCtrlDic.Count == 2));
	}

	// The battle runs frame by frame: the start banners pass, the player's first round opens with
	// the card's box filled from the team, and the auto button makes the card attack the monster,
	// spending its action point.
	[Fact]
	public void BattleTurns() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c);
		Assert.True(c.Run(() => BattleSys.turnNum == 1 && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		Assert.Equal(101, (ushort)UI_Battle.Inst.BattleCharacterBox_cs[0].CharacterData_Box.CardId);
		Assert.Equal(300, (int)BattleSys.BattleTeam[0].Hp_Now);
		uint act = BattleSys.nowActPower;
		c.Do("click UI Root (2D)/Camera/UI_Battle/UI_Battle/Button_Auto");
		Assert.True(c.Run(() => (bool)BattleSys.mCharBattleInfo[0].isOnAttack));
		Assert.Equal(act - 1, BattleSys.nowActPower);
	});
}
