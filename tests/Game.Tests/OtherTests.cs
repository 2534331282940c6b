// The other starts and the jobs that run by themselves.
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

	// FatalSkillEditorScene: its character 10001 from the shipped tables, on the six ally stands and
	// the first enemy stand.
	[Fact]
	public void FatalSkillEditorStart() => Client.Fresh(() =>
	{
		using var c = new Client(scene: "FatalSkillEditorScene");
		Assert.True(c.Run(() => FatalSkillEditorScene.mMecaCtrlDic.Count == 7, 20));
		Assert.All(FatalSkillEditorScene.mMecaCtrlDic.Values, m => Assert.Equal(10001, (int)m.CharID));
		Assert.Empty(c.Server.Received);
	});

	// FatalSkillEditorScene's preview: with the panel's primary target (the first enemy stand) and
	// character (the first ally) typed into its fields and applied, a skill animation typed into the
	// scene's control plays the primary character's skill data on its model, which goes back to its
	// idle at the skill's end.
	[Fact]
	public void FatalSkillPreview() => Client.Fresh(() =>
	{
		using var c = new Client(scene: "FatalSkillEditorScene");
		Assert.True(c.Run(() => FatalSkillEditorScene.mMecaCtrlDic.Count == 7 && FatalSkillEditorScene.mInst.mFatalSkillSys != null, 20));
		c.Do("guitype 12 6");   // PriamryTarget, after the twelve team fields
		c.Do("guitype 13 0");   // PriamryChar
		c.Do("gui Apply[1]");   // the second Apply, the primary's
		Assert.True(c.Run(() => FatalSkillEditorScene.mInst.primaryTarget == 6));
		MecanimController caster = FatalSkillEditorScene.mMecaCtrlDic[0];
		c.Do("type FatalSkillEditorScene/Skill Attack_1");
		Assert.True(c.Run(() => caster.CurrentPlaySkill == ESkillAnimation.Attack_1 && caster.IsPlaying(), 10));
		Assert.True(c.Run(() => caster.CurrentPlaySkill == ESkillAnimation.Idle, 5));
	});

	// What the client logs (the SDK stand-ins log the calls that reach them; errors and exceptions too), while body runs.
	internal static string Logged(System.Action body)
	{
		var log = new StringWriter();
		var stdout = System.Console.Out;
		var stderr = System.Console.Error;
		System.Console.SetOut(TextWriter.Synchronized(log));
		System.Console.SetError(System.Console.Out);
		try { body(); }
		finally { System.Console.SetOut(stdout); System.Console.SetError(stderr); }
		return log.ToString();
	}

	static byte[] Role(ushort field, ushort value) { return new[] { (byte)field, (byte)(field >> 8), (byte)value, (byte)(value >> 8) }; }

	// Going to the background with AP to recover schedules the AP notification (at least 4 hours
	// ahead); with notifications off nothing is scheduled.
	[Fact]
	public void PauseNotification() => Client.Fresh(() =>
	{
		using var c = new Client();
		c.LogIn();
		c.Server.Push(GameServer.Server.GamePort, 3, 0, Role(1, 5));
		Assert.True(c.Run(() => GData.mRoleData.nowAct == 5));
		string log = Logged(() => { c.Do("pause"); c.Do("resume"); });
		Assert.Contains("scheduleNotification in 14400 s: " + GFunction.GetCommStr(15117), log);
		GPlayerPrefs.IsNotifyOFF = true;
		Assert.DoesNotContain("scheduleNotification", Logged(() => c.Do("pause")));
	});

	// A changed Obscured value is reported once, on the MFC socket: 2/26 [0].
	[Fact]
	public void MemoryCheatReport() => Client.Fresh(() =>
	{
		using var c = new Client();
		c.LogIn();
		object value = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)5;
		var hidden = value.GetType().GetField("hiddenValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		hidden.SetValue(value, (int)hidden.GetValue(value) ^ 1);
		int read = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)value;
		read = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)value;
		System.Func<GameServer.Msg[]> sent = () => c.Server.Received.Where(m => m.Port == GameServer.Server.MfcPort && m.Main == 2 && m.Sub == 26).ToArray();
		Assert.True(c.Run(() => sent().Length == 1));
		Assert.Equal(new byte[] { 0 }, sent()[0].Payload);
		c.Run(null, 0.5);
		Assert.Single(sent());
	});

	// Analytics: the SDK started with the plug-ins, then the character created (2/2 [1]) and the
	// player's level reaching 4 from below, once only.
	[Fact]
	public void AnalyticsEvents() => Client.Fresh(() =>
	{
		using var c = new Client();
		string log = Logged(() =>
		{
			c.LogIn();
			c.Server.Push(GameServer.Server.GamePort, 2, 2, new byte[] { 1 });
			c.Server.Push(GameServer.Server.GamePort, 3, 0, Role(4, 3));
			c.Server.Push(GameServer.Server.GamePort, 3, 0, Role(4, 5));
			c.Server.Push(GameServer.Server.GamePort, 3, 0, Role(4, 6));
			Assert.True(c.Run(() => GData.mRoleData.roleLV == 6));
		});
		Assert.InRange(log.IndexOf("AppsFlyer: init"), 0, log.IndexOf("trackRichEvent CharacterCreateSuccess"));
		Assert.Single(log.Split('\n'), l => l.Contains("trackRichEvent CharacterReachLv4"));
	});

	// The battle field and helper file: masked with the key byte that leads it, read back only
	// for the player who wrote it.
	[Fact]
	public void BattleSaveFile() => Client.Fresh(() =>
	{
		using var c = new Client();
		GData.mPlayerLoginInfo.playerID = 0x01020304;
		TFriendInfo friend = new TFriendInfo(true);
		friend.cardID = 10001;
		friend.lv = 3;
		BattleSys.setBattleFriend(friend);
		BattleSys.setBattleField(5, true);
		byte[] file = File.ReadAllBytes(Path.Combine(c.Data, "battleFieldAndFriend.dat"));
		Assert.Equal(new byte[] { 4, 3, 2, 1, 5, 0 }, file.Skip(1).Take(6).Select(b => (byte)(b ^ file[0])).ToArray());

		BattleSys.setBattleField(0, false);
		BattleSys.setBattleFriend(new TFriendInfo(true));
		BattleMemory.loadBattleFieldAndFriend();
		Assert.Equal(5, BattleSys.battleField);
		Assert.Equal(10001, (ushort)BattleSys.friend.cardID);
		Assert.Equal(3, (byte)BattleSys.friend.lv);

		GData.mPlayerLoginInfo.playerID = 9;
		BattleSys.setBattleField(0, false);
		BattleMemory.loadBattleFieldAndFriend();
		Assert.Equal(0, BattleSys.battleField);
	});

	// Music and sound: the loading screen's music is asked for; a sound loads from its bundle at the sound
	// volume and its box goes when it ends; the music follows the music volume. A listener of the sound
	// volume that unsubscribes on its first change hears that change, and the change goes on to the others.
	[Fact]
	public void MusicAndSound() => Client.Fresh(() =>
	{
		using var c = new Client();
		c.LogIn();
		Assert.True(c.Run(() => AudioSys.Inst.CurrentBGMID == 99));
		var once = new WelbeTec.DesignPattern.Observer<float>();
		float heard = -1f;
		once.Subscribe(AudioSys.Inst.SoundOB, v => { heard = v; once.Unsubscribe(); });
		AudioSys.Inst.SEVol = 0.25f;
		Assert.Equal(0.25f, heard);
		AudioSys.Inst.SEVol = 0.5f;
		GFunction.PlayBoxOpenSound();
		AudioSource sound = null;
		Assert.True(c.Run(() => (sound = Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().FirstOrDefault(s => s.clip != null && s.clip.name == "se_8")) != null));
		Assert.Equal(0.5f, sound.volume);
		Assert.True(c.Run(() => sound == null));
		AudioSys.Inst.BGMVol = 0.25f;
		AudioSource music = MonoSingleton<MusicBox>.Inst.GetComponent<AudioSource>();
		Assert.True(c.Run(() => music.volume == 0.25f, 3));
	});

	// ParticleViewer: a button for each effect prefab of the project folder; pressing one plays
	// that effect at the effect position.
	[Fact]
	public void ParticleViewerPlays() => Client.Fresh(() =>
	{
		using var c = new Client(scene: "ParticleViewer");
		c.Run(null, 0.1);
		c.Do("gui FX_0");
		Transform effPos = GameObject.Find("MainUI/Root/AspectRoot/Root2D/2DCamera/EffPos").transform;
		Assert.True(c.Run(() => effPos.childCount == 1));
		Assert.NotNull(effPos.GetChild(0).GetComponent<EffectItem>());
	});

	// ChatEditorScene: a character id typed into the scene's control loads that character under
	// the Live2D root, replacing the one shown before (card 101's touch model, which the scene reads from the shipped bundles).
	[Fact]
	public void ChatEditorSetChar() => Client.Fresh(() =>
	{
		using var c = new Client(scene: "ChatEditorScene");
		c.Run(null, 0.1);
		Transform root = GameObject.Find("ChatEditorScene/Live2DRoot").transform;
		c.Do("type ChatEditorScene/CharID 1");
		Assert.True(c.Run(() => root.childCount == 1 && root.GetChild(0).GetComponent<T2DModel>() != null));
		Transform first = root.GetChild(0);
		c.Do("type ChatEditorScene/CharID 101");
		Assert.True(c.Run(() => first == null && root.childCount == 1));
		// Ids typed while a load runs (1, then 101): only the last one is shown, once.
		Transform second = root.GetChild(0);
		c.Do("type ChatEditorScene/CharID 1");
		c.Do("type ChatEditorScene/CharID 101");
		Assert.True(c.Run(() => second == null && root.childCount == 1 && root.GetChild(0).name == "t2d_chr_101(Clone)"));
		c.Run(null, 2);
		Assert.Equal(1, root.childCount);
		Assert.Equal("t2d_chr_101(Clone)", root.GetChild(0).name);
	});

	// Share: a Facebook share reaches the SDK, whose answer comes back to the controller; a LINE
	// post opens the escaped line:// address.
	[Fact]
	public void Share() => Client.Fresh(() =>
	{
		using var c = new Client();
		Assert.True(c.TitleShown());
		string log = Logged(() =>
		{
			SODFacebook.FBShare("https://example.com/", "Join me", "");
			LineShare.PostText("Join me");
		});
		Assert.Contains("E758 byunity sent FB Feed:", log);
		Assert.Contains("Application.OpenURL: line://msg/text/Join%20me", log);
	});

	// Live2DSensorEditScene: the character names, the hometown talks and the battle characters, then
	// the editor on town 1's character, 102, whose Live2D model it loads under its root.
	[Fact]
	public void Live2DSensorEditStart() => Client.Fresh(() =>
	{
		using var c = new Client(scene: "Live2DSensorEditScene");
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_Live2DSensorEdit").Contains("Live2DRootBottom")));
		Transform root = GameObject.Find("UI Root (2D)/Camera/UI_Live2DSensorEdit/UI_Live2DSensorEdit/Live2DRootBottom").transform;
		Assert.True(c.Run(() => root.childCount == 1 && root.GetChild(0).GetComponent<L2DModel>().Loaded));
		Assert.Equal(400f, root.localScale.x);
	});

	// A story stage's chapter title: the first entry of the story stage the player is at,
	// past the tutorial's two (GData.mNowStoryStageID 3, set here: no server message sets it), with its
	// state 0, plays its story (UI_AvgMode.PlayAvg) after UI_Chapter, which shows the stage name's title
	// and number and closes after its time.
	[Fact]
	public void ChapterTitle() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		c.ToHome();
		GData.mNowStoryStageID = 3;
		c.Server.Push(GameServer.Server.GamePort, 7, 6, new byte[] { 0, 3, 0, 0, 0, 1, 0, 0, 0, 0 });   // entered: stage 3, serial 1
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_Chapter").Contains("chapter_title [UILabel \"Forest Edge\"]")));
		Assert.Contains("chapter_num [UILabel \"Chapter 1\"]", c.Do("dump UI Root (2D)/Camera/UI_Chapter"));
		Assert.False(MonoSingleton<UI_AvgMode>.Inst.IsPlaying);
		Assert.True(c.Run(() => !MonoSingleton<UI_Chapter>.IsExist && MonoSingleton<UI_AvgMode>.Inst.IsPlaying));
	});
}
