// The battle and its results, and the battle bodies, through the client as
// the program joins it.
using System.Linq;
using GameServer;
using Xunit;

public class BattleTests
{
	const string Battle = "UI Root (2D)/Camera/UI_Battle/UI_Battle/";

	// A free stage whose step is a battle (100001, battle 1): the city's stage list (16/0) and the
	// stage's entry (7/6) as the server answers them, then the battle request (7/10), answered with
	// the win kind and its turn limit and the waves' monsters (each [slot, id, level, AI]), and the
	// battle's screen and models.
	static void ToBattle(Client c, byte winKind, byte turns, params byte[][] waves)
	{
		if (!UISingleton<UI_Home>.ExistAndVisible)
			c.ToHome();
		c.Server.Push(Server.GamePort, 16, 0, new byte[] { 0, 1, 0xA1, 0x86, 1, 0, 0, 0, 0, 0, 0 });
		Assert.True(c.Run(() => GData.mStageList.Count == 1));
		c.Server.Push(Server.GamePort, 7, 6, new byte[] { 0, 0xA1, 0x86, 1, 0, 1, 0, 0, 0, 0 });
		Assert.True(c.Run(() => c.Sent(7, 10).Length > 0));
		var reply = new byte[] { 1, 1, 0, 7, 0, 0, 0, winKind, turns, 0, 0, 0, (byte)waves.Length }.ToList();
		foreach (byte[] monsters in waves)
		{
			reply.Add((byte)(monsters.Length / 4));
			for (int i = 0; i < monsters.Length; i += 4)
				reply.AddRange(new byte[] { monsters[i], monsters[i + 1], 3, monsters[i + 2], monsters[i + 3], 0 });   // monster 0x3xx
			reply.AddRange(new byte[] { 0, 0 });   // no boss, no drop
		}
		reply.Add(0);   // no explore buffs
		c.Server.Push(Server.GamePort, 7, 10, reply.ToArray());
		Assert.True(c.Run(() => UISingleton<UI_Battle>.ExistAndVisible && BattleSys.mMecaCtrlDic.Count >= 1));
	}

	static readonly byte[] Monster901 = { 1, 0x85, 1, 1 };   // slot 1: monster 901 (0x385), level 1, AI 1

	// A swipe on the first member's box (OnPress_CharacterBox): the finger moved by (dx, dy) pixels.
	static void SwipeBox(Client c, int dx, int dy) => c.Do($"drag {Battle}PlayerHpBar_P/CharacterBox0 {dx} {dy}");

	// The battle runs frame by frame: the start banners pass, the player's first round opens with
	// the card's box filled from the team, and the auto button makes the card attack the monster,
	// spending its action point.
	[Fact]
	public void BattleTurns() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 1, 0, Monster901);
		Assert.True(c.Run(() => BattleSys.turnNum == 1 && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		Assert.Equal(101, (ushort)UI_Battle.Inst.BattleCharacterBox_cs[0].CharacterData_Box.CardId);
		Assert.Equal(300, (int)BattleSys.BattleTeam[0].Hp_Now);
		uint act = BattleSys.nowActPower;
		c.Do("click " + Battle + "Button_Auto");
		Assert.True(c.Run(() => (bool)BattleSys.mCharBattleInfo[0].isOnAttack));
		Assert.Equal(act - 1, BattleSys.nowActPower);
	});

	// A battle won by holding out (win kind 3) past its turn limit: the sides go home, the win's
	// banner, the battle's end sent (7/11) and its reply read into the stage's result and the
	// results screen, with no error logged while its screen loads.
	[Fact]
	public void BattleWon() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 3, 0, Monster901);
		string log = OtherTests.Logged(() =>
		{
			Assert.True(c.Run(() => c.Sent(7, 11).Length > 0));
			Assert.Equal(new byte[] { 1, 0, 7, 0, 0, 0, 1 }, c.Sent(7, 11)[0].Payload.Take(7));   // battle 1, serial 7, won
			Assert.True(c.Run(() => GStageMgr.mBattleWinLose == 1 && UISingleton<UI_BattleFinish>.ExistAndVisible));
			Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_BattleFinish").Contains("PlayerExpText [UILabel \"10\"]")));
		});
		Assert.DoesNotContain("Exception", log);
	});

	// The wave end and the next wave (BattleSys.Waves's waveEnd/nextWave): a first wave with no
	// monster left at the player's round ends, the second wave's monster stands and its round starts.
	[Fact]
	public void BattleNextWave() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 1, 0, new byte[0], Monster901);
		Assert.True(c.Run(() => BattleSys.nowWave == 2 && BattleSys.mMecaCtrlDic.ContainsKey(6) && BattleSys.turnNum == 1));
		Assert.Equal(120, (int)BattleSys.EnemyTeam[0].Hp_Now);
	});

	// A battle lost past its turn limit (win kind 2): the revive is offered, refused, and the
	// exhausted box (no revive potion left) shows.
	[Fact]
	public void BattleLost() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 2, 0, Monster901);
		Assert.True(c.Run(() => c.Do("dump " + Battle + "Info_ItemBoxMsg").Contains("NoButton")));
		c.Do("click " + Battle + "Info_ItemBoxMsg/NoButton");
		Assert.True(c.Shows(111007));
	});

	// A lost battle revived with a revive potion (3/0 field 18: two held): the offer's yes sends 2/12
	// [1, battle 1, serial 7], and its reply (0) revives the team (BattleSys.battleLoseContinue): the
	// card stands again at full HP and the player's round starts.
	[Fact]
	public void BattleRevive() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 2, 0, Monster901);
		c.Server.Push(Server.GamePort, 3, 0, new byte[] { 18, 0, 1, 2, 0, 0, 0 });
		Assert.True(c.Run(() => GData.mRoleData.rebornWater == 2u));
		Assert.True(c.Run(() => c.Do("dump " + Battle + "Info_ItemBoxMsg").Contains("YesButton")));
		Assert.Contains(GFunction.GetCommStr(111001), c.Do("dump " + Battle + "Info_ItemBoxMsg"));
		c.Do("click " + Battle + "Info_ItemBoxMsg/YesButton");
		Assert.True(c.Run(() => c.Sent(2, 12).Length > 0));
		Assert.Equal(new byte[] { 1, 1, 0, 7, 0, 0, 0 }, c.Sent(2, 12)[0].Payload);
		Assert.True(c.Run(() => BattleSys.rebornCount == 1 && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		Assert.Equal(300, (int)BattleSys.BattleTeam[0].Hp_Now);
		Assert.Empty(c.Sent(7, 11));
	});

	// An item in battle: the bomb (item 2), the blast (item 3) and the charm (item 4) in the player's bag
	// (5/12) and set for battle (5/3, slots 1 to 3, two, one and one carried) fill the battle's bag; in the
	// player's round the item button opens the bag, the bomb's box selects it, and its use (no target to
	// choose: every enemy) deals its 50 damage to the monster and spends one. The blast's attack of 100 is
	// lessened by the monster's own defence (BattleHit.damageFunc: the target on stage). The charm gives the
	// monster the friendship state (59) for a turn, with its icon; at the start of the monster's second
	// round (its first counts no turns down) the state ends and its icon goes, and the pair's other icon
	// (67), whose state it does not hold, stays hidden.
	[Fact]
	public void BattleItem() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		c.ToHome();
		c.Server.Push(Server.GamePort, 5, 12, new byte[] { 0, 1, 1, 2, 0, 1, 0, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0 });
		c.Server.Push(Server.GamePort, 5, 12, new byte[] { 0, 1, 2, 3, 0, 1, 0, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0 });
		c.Server.Push(Server.GamePort, 5, 12, new byte[] { 0, 1, 3, 4, 0, 1, 0, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0 });
		c.Server.Push(Server.GamePort, 5, 3, new byte[] { 3, 1, 1, 1, 2, 0, 2, 2, 1, 2, 3, 0, 1, 3, 1, 3, 4, 0, 1 });
		Assert.True(c.Run(() => GData.PlayerBattleItemBag[0].itemCount == 2 && GData.PlayerBattleItemBag[1].itemCount == 1));
		ToBattle(c, 1, 0, new byte[] { 1, 0x86, 1, 1 });   // monster 902, which no hit fells
		Assert.Equal(2, (int)BattleSys.mBattleItemBag[0].ItemId);
		Assert.True(c.Run(() => BattleSys.turnNum == 1 && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		void Use(string slot)
		{
			c.Do("click " + Battle + "Button_Item");
			var box = GameObjectUtil.FindChildGameObjectByName(UI_Battle.Inst.gameObject, "UseItemObject_ContentBox").transform.Find(slot);
			Assert.True(box.gameObject.activeInHierarchy);
			string path = Client.HierarchyPath(box);
			c.Do("click " + path);
			c.Do("click " + path.Replace("UseItemObject_ContentBox/" + slot, "UseItemObject_UseButton"));
		}
		Use("0");
		Assert.True(c.Run(() => BattleSys.EnemyTeam[0].Hp_Now == 9949));
		Assert.Equal(1, (int)BattleSys.mBattleItemBag[0].ItemCount);
		Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time && !BattleSys.mMecaCtrlDic[6].IsPlaying()));
		int def = BattleSys.getCharDef(6);
		Use("1");
		Assert.True(c.Run(() => BattleSys.EnemyTeam[0].Hp_Now < 9949));
		Assert.Equal(UnityEngine.Mathf.FloorToInt(100f * (1f - def / (def + 5f + 150f))), 9949 - (int)BattleSys.EnemyTeam[0].Hp_Now);
		bool Icon(string effect) => BattleSys.mMecaCtrlDic[6].GetComponentsInChildren<EffectItem>().Any(e => e.name.StartsWith(effect));
		Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time && !BattleSys.mMecaCtrlDic[6].IsPlaying()));
		Use("2");
		Assert.True(c.Run(() => BattleSys.EnemyTeam[0].BuffState.Any(b => (ushort)b.buffID == 59) && Icon("10_07_01_000")));
		for (int round = 0; round < 2; round++)
		{
			Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time && !(bool)BattleSys.mCharBattleInfo[0].isOnAttack));
			c.Do("click " + Battle + "Button_Over");
			c.Do("click " + Battle + "Info_OverRound/OverRound_Sure");
			Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Enemy_Round));
		}
		Assert.True(c.Run(() => !BattleSys.EnemyTeam[0].BuffState.Any(b => (ushort)b.buffID == 59) && !Icon("10_07_01_000")));
		c.Run(null, 1);
		Assert.False(Icon("10_06_01_000"));
	});

	// A defence by the member's box: a swipe right on it (the press, then the release 300 pixels to the
	// right, OnPress_CharacterBox) sets the card on its guard, at no action point.
	[Fact]
	public void BattleSwipeDefend() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 1, 0, new byte[] { 1, 0x86, 1, 1 });   // monster 902, which no hit fells
		Assert.True(c.Run(() => BattleSys.turnNum == 1 && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		uint act = BattleSys.nowActPower;
		SwipeBox(c, 300, 0);
		Assert.True((bool)BattleSys.mCharBattleInfo[0].isDefend);
		Assert.Equal(act, BattleSys.nowActPower);
		Assert.False((bool)BattleSys.mCharBattleInfo[0].isOnAttack);
	});

	// The fatal skill: with the card's gauge full (as the tutorial fills it, SetMyTeamSkillMax), a swipe
	// up on its box fires skill 1 at its cost (one action point); the battle pauses for its banner and
	// the dimmed background (UIport_BackGroundDarkControl), the skill's animation (Skill_1) moves
	// before the monster and lands its hit, the card comes home, and the round goes on: the card
	// attacks again.
	[Fact]
	public void BattleFatalSkill() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 1, 0, new byte[] { 1, 0x86, 1, 1 });   // monster 902, which no hit fells
		Assert.True(c.Run(() => BattleSys.turnNum == 1 && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		BattleSys.SetMyTeamSkillMax(0);
		uint act = BattleSys.nowActPower;
		SwipeBox(c, 0, 300);
		Assert.True((bool)BattleSys.mCharBattleInfo[0].isOnFatalSkill);
		Assert.Equal(act - 1, BattleSys.nowActPower);
		Assert.Equal(0, (int)BattleSys.BattleTeam[0].Skill_Now);
		Assert.True(c.Run(() => BattleSys.EnemyTeam[0].Hp_Now < 9999));
		Assert.True(c.Run(() => !(bool)BattleSys.mCharBattleInfo[0].isOnFatalSkill));
		Assert.Equal(UI_Battle.BattleControlState.Rire_Time, UI_Battle.Inst.BattleState);
		c.Do("click " + Battle + "PlayerHpBar_P/CharacterBox0");
		Assert.True(c.Run(() => (bool)BattleSys.mCharBattleInfo[0].isOnAttack));
	});

	// A stage's all-clear reward that is a skill learned (stage 100001's: card 101's first skill,
	// item kind 10): after the won battle's results the stage's clear goes out (7/9), its reply (all
	// cleared) opens UI_SkillGet with the card's battle model, and its tap, once its effects have
	// played, closes it to the stage map (GStageMgr.OpenMapM).
	[Fact]
	public void SkillGet() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 3, 0, Monster901);
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_BattleFinish").Contains("PlayerExpText [UILabel \"10\"]")));
		// The results' touch, once it is there, closes them; the stage's clear goes out.
		Assert.True(c.Run(() => { c.Do("click UI Root (2D)/Camera/UI_BattleFinish/UI_BattleFinish/TouchObject"); return c.Sent(7, 9).Length > 0; }));
		Assert.True(c.Run(() => UISingleton<UI_SkillGet>.ExistAndVisible));
		// The reward's card (101) stands on the screen: its battle model dashes in.
		Assert.True(c.Run(() => GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UI_SkillGet>.Inst.gameObject, "BattleChar")?.GetComponentsInChildren<MecanimController>().Any(m => m.CharID == 101) == true));
		Assert.False(MonoSingleton<UI_Map_M>.IsExist);
		Assert.True(c.Run(() => { c.Do("click UI Root (2D)/Camera/UI_SkillGet/UI_SkillGet/B_TouchScreen"); return !MonoSingleton<UI_SkillGet>.IsExist; }));
		Assert.True(c.Run(() => MonoSingleton<UI_Map_M>.IsExist));
	});

	// A battle won by hits (win kind 1, all enemies down): the card's attack (Attack_1 of the skill
	// animations) dashes before a monster and plays its effect there; the effect enters the
	// monster's trigger box (OnCollide.OnTriggerEnter), skill 1's damage lands, and the auto rounds
	// go on: the first monster's fall leaves the battle to the second (BattleHit.checkDownEnd), and
	// once both have fallen the win is sent (7/11), with no error logged as the fallen monsters'
	// crystals fly to the card (Com_CrystalMoveA).
	[Fact]
	public void BattleWonByHits() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 1, 0, new byte[] { 1, 0x85, 1, 1, 2, 0x85, 1, 1 });   // monster 901 in slots 1 and 2
		Assert.True(c.Run(() => BattleSys.turnNum == 1 && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		string log = OtherTests.Logged(() =>
		{
			c.Do("click " + Battle + "Button_Auto");
			Assert.True(c.Run(() => BattleSys.EnemyTeam[0].Hp_Now < 120 || BattleSys.EnemyTeam[1].Hp_Now < 120));
			Assert.True(c.Run(() => c.Sent(7, 11).Length > 0, 180));
		});
		Assert.DoesNotContain("Exception", log);
		Assert.True(BattleSys.EnemyTeam[0].Hp_Now <= 0 && BattleSys.EnemyTeam[1].Hp_Now <= 0);
		Assert.Equal(1, c.Sent(7, 11)[0].Payload[6]);   // won
	});

	// The turn-end button: in the player's round it opens the round-end box, whose confirm ends the
	// round once no member acts (CoStandByTurn), and the enemy's round starts.
	[Fact]
	public void BattleTurnEnd() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 1, 0, Monster901);
		Assert.True(c.Run(() => BattleSys.turnNum == 1 && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		c.Do("click " + Battle + "Button_Over");
		c.Do("click " + Battle + "Info_OverRound/OverRound_Sure");
		Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Enemy_Round));
		Assert.Equal(1, (int)UI_Battle.Inst.OneWhoFirstRound);
	});

	// The round timer: after the card's first attack the round's time (20 s) counts down on its
	// label, and at zero the round ends as the turn-end button's would (uiEndTurn).
	[Fact]
	public void BattleRoundTimer() => Client.Fresh(() =>
	{
		using var c = new Client("battle.txt");
		ToBattle(c, 1, 0, new byte[] { 1, 0x86, 1, 1 });   // monster 902, which no hit fells
		Assert.True(c.Run(() => BattleSys.turnNum == 1 && UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time));
		c.Do("click " + Battle + "PlayerHpBar_P/CharacterBox0");
		// The attack's effect (FX_1) lands its hit and ends with its life, long before the round
		// (the looping effects stay).
		Assert.True(c.Run(() => UnityEngine.Object.FindObjectsOfType(typeof(EffectItem)).Any(e => !((EffectItem)e).mIsLoop)));
		Assert.True(c.Run(() => BattleSys.EnemyTeam[0].Hp_Now < 9999 && !UnityEngine.Object.FindObjectsOfType(typeof(EffectItem)).Any(e => !((EffectItem)e).mIsLoop), 10));
		Assert.True(c.Run(() => c.Do("dump " + Battle + "RoundTimeLabel").Contains("RoundTimeLabel [UILabel \"1")));
		Assert.Equal(UI_Battle.BattleControlState.Rire_Time, UI_Battle.Inst.BattleState);
		Assert.True(c.Run(() => UI_Battle.Inst.BattleState == UI_Battle.BattleControlState.Enemy_Round));
		Assert.Equal(1, (int)UI_Battle.Inst.OneWhoFirstRound);
	});
}
