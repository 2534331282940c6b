// One test a job of the home (a returning player's start, the sign-in, the home hub, navigation,
// Live2D touch and morale, the quest hub), through the client as the program joins it.
using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

public class HomeTests
{
	// A returning player with the prefs that the tutorial's end leaves (the guest account, CanLoginBRIVEDEX): the start
	// button signs in through the SDK, logs in with the saved guest account, joins it to the SDK's account (2/9) and
	// enters the home screen, whose requests are answered. By the title's buttons (Client.ToHome) the SDK's account
	// logs in itself.
	[Fact]
	public void ReturningPlayer() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		GPlayerPrefs.AccountName = "12345678";
		GPlayerPrefs.Password = "3C07AD";
		GPlayerPrefs.IsCanIngeritBRIVEDEX = true;
		Assert.True(c.TitleShown());
		c.ClickStart();
		Assert.True(c.Run(() => UISingleton<UI_Home>.ExistAndVisible && c.Sent(14, 7).Length > 0 && !GData.mSODSocket.IsWaitServer && !QuickLoadingEff.NowIsLoading, 120));
		Assert.Equal("player@6333", GPlayerPrefs.AccountName);
		Assert.Equal("12345678", Client.Login(c.Sent(1, 1).Single().Payload).Item2);
		Assert.Single(c.Sent(2, 9));
		foreach (var (main, sub) in new[] { (2, 4), (15, 6), (2, 35), (14, 5), (14, 7) })
			Assert.Single(c.Sent(main, sub));
	});

	// The SDK account's link refused (2/9 [1]): its box shows and the home does not open; the box's OK
	// signs out of the SDK and frees the start button, whose next press signs in and asks the link again.
	[Fact]
	public void LinkRefused() => Client.Fresh(() =>
	{
		string script = Path.Combine(Directory.CreateTempSubdirectory("game-tests-").FullName, "refused.txt");
		File.WriteAllText(script, File.ReadAllText(Path.Combine(Client.Root, "stubs", "GameServer", "returning.txt")).Replace("2/9 => 2/9 u8:0", "2/9 => 2/9 u8:1"));
		using var c = new Client(script);
		GPlayerPrefs.AccountName = "12345678";
		GPlayerPrefs.Password = "3C07AD";
		GPlayerPrefs.IsCanIngeritBRIVEDEX = true;
		Assert.True(c.TitleShown());
		c.ClickStart();
		Assert.True(c.Shows(50200));
		Assert.Single(c.Sent(2, 9));
		c.Tap("UI Root (2D)/Camera/UI_MsgBox/UI_MsgBox/Right");
		Assert.True(c.Run(() => !UISingleton<UI_MsgBox>.ExistAndVisible));
		Assert.False(GPlayerPrefs.HasLoginBRIVEDEX);
		Assert.False(UISingleton<UI_Home>.IsExist);
		c.ClickStart();
		Assert.True(c.Run(() => c.Sent(2, 9).Length == 2));
	});

	const string Bottom = "UI Root (2D)/Camera/UI_MainBottom/UI_MainBottom/";

	// Clicks a button and runs frames until the screen shows and the page change has ended.
	static void Open(Client c, string path, Func<bool> shown)
	{
		c.Do("click " + path);
		Assert.True(c.Run(() => shown() && MonoSingleton<UI_MainBottom>.Inst.isEventAnimeDone));
	}

	// The bottom bar and its menu page reach their screens (the menu's other buttons in their
	// screens' tests); the contract button opens the data server's address (DataServerIP.txt).
	[Fact]
	public void Navigation() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		c.ToHome();
		Func<bool> menu = () => MonoSingleton<UI_MainBottom>.Inst.transform.Find("UI_MainBottom/CenterButtons/Buttons").gameObject.activeSelf;
		const string Buttons = Bottom + "CenterButtons/Buttons/";
		Open(c, Bottom + "Quest", () => UISingleton<UI_QuestEntrance>.ExistAndVisible);
		Open(c, Bottom + "Hire", () => UISingleton<UI_Gashapon>.ExistAndVisible);
		Open(c, Bottom + "Home", () => UISingleton<UI_Home>.ExistAndVisible && !QuickLoadingEff.NowIsLoading);
		Open(c, Bottom + "Menu", menu);
		Open(c, Buttons + "Button04", () => UISingleton<UI_Bag2>.ExistAndVisible);
		Open(c, Bottom + "Menu", menu);
		Open(c, Buttons + "Button12", () => UISingleton<UI_Help>.ExistAndVisible);
		Open(c, Bottom + "Menu", menu);
		Assert.Contains("Application.OpenURL: http://127.0.0.1:5180/", OtherTests.Logged(() => c.Do("click " + Buttons + "Button11")));
		Open(c, Buttons + "Button07", () => UISingleton<UI_LoginRewardDay>.ExistAndVisible && !menu());
		Open(c, Bottom + "Menu", menu);
		Open(c, Buttons + "Button09", () => UISingleton<UI_Store>.ExistAndVisible);
		Open(c, Bottom + "Home", () => !UISingleton<UI_Store>.IsExist && UISingleton<UI_Home>.ExistAndVisible && !QuickLoadingEff.NowIsLoading);
		c.Do("click " + Bottom + "Shop");
		Assert.True(c.Run(() => UISingleton<UI_Store>.ExistAndVisible));
	});

	// The quest hub's buttons (SubmenuBtn0-6) run B0-B6: the guild copy needs a guild (its button greyed,
	// not hidden); B1's map shows the team's leader (card 101's model) as its figure.
	[Fact]
	public void QuestHub() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		c.ToHome();
		Open(c, Bottom + "Quest", () => UISingleton<UI_QuestEntrance>.ExistAndVisible);
		// Locked without a guild, the guild copy's button is tinted as closed and stays in sight.
		UITexture logo = null;
		Assert.True(c.Run(() => (logo = UnityEngine.GameObject.Find(QuestButton(6))?.GetComponentsInChildren<UITexture>().FirstOrDefault(t => t.name == "Logo")) != null && logo.color != UnityEngine.Color.white));
		Assert.NotEqual(0f, logo.color.a);
		c.Do("click " + QuestButton(6));
		Assert.True(c.Shows(15064));
		c.Do("click " + QuestButton(1));
		Assert.True(c.Run(() => MonoSingleton<UI_Map_M>.IsExist && c.Do("dump UI Root (2D)/Camera/UI_Map_M/UI_Map_M/M1/CharObj").Contains("CM101")));
	});

	static string QuestButton(int i) => "UI Root (2D)/Camera/UI_QuestEntrance/UI_QuestEntrance/SubmenuBtn" + i;

	const string Home = "UI Root (2D)/Camera/UI_Home/UI_Home/";

	// The home hub's gift box opens the mail page (LvASubPageMail), and the home button comes back;
	// its chat shortcut opens the chat page.
	[Fact]
	public void HomeHub() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		c.ToHome();
		// The chat shortcut opens the chat page, which the page's close destroys again.
		Open(c, Home + "UI_Chat/UI_Chat_Collider", () => UISingleton<UI_Chat>.ExistAndVisible);
		Open(c, Bottom + "Home", () => !MonoSingleton<UI_Chat>.IsExist && UISingleton<UI_Home>.ExistAndVisible && !QuickLoadingEff.NowIsLoading);
		Open(c, Home + "UI_GiftBox", () => UISingleton<UI_Mail>.ExistAndVisible);
		Open(c, Bottom + "Home", () => UISingleton<UI_Home>.ExistAndVisible && !QuickLoadingEff.NowIsLoading);
	});

	// The morale room: the lounge panel's morale sub-menu opens the character bag, a chosen card
	// brings the home screen back in the morale room, whose start button starts a touch session
	// (2/16); the session times out and its end (2/18) is sent and answered, and the menus come back. With the
	// day's three sessions used (3/0 field 21), the start asks the price of another (14/13 [13]) and offers it.
	[Fact]
	public void Morale() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		ToMoraleSession(c);
		Assert.True(c.Run(() => c.Sent(2, 18).Length == 1));
		Assert.Equal(1, c.Sent(2, 18)[0].Payload[0]);   // the session timed out
		Assert.True(c.Run(() => MonoSingleton<UI_MainBottom>.Inst.Visible && !GData.mSODSocket.IsWaitServer));
		c.Server.Push(Server.GamePort, 3, 0, new byte[] { 21, 0, 3, 0 });
		Assert.True(c.Run(() => GData.mMoraleCount == 3));
		c.Do("click " + Home + "UI_Event_Panel/UI_EVENT_START_BTN_Collider");
		Assert.True(c.Run(() => c.Do("dump UI Root (2D)/Camera/UI_MsgBox").Contains("Buy another morale session for 30 gems?")));
	});

	// A touch in the morale session: a finger held on card 101's touch part 0 (its model's @Sensor0)
	// scores its touch area (102294), which fills the satisfaction, so the session ends as a success (2/18 [0]).
	[Fact]
	public void MoraleTouch() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		ToMoraleSession(c);
		Assert.True(c.Run(() => c.Do("dump " + Home + "UI_SkinshipInfo").Contains("UI_Time_Label [UILabel \"2")));   // the session runs: its time counts down
		c.Do("touch 640 360 0.3");
		Assert.True(c.Run(() => c.Sent(2, 18).Length == 1, 20));
		Assert.Equal(0, c.Sent(2, 18)[0].Payload[0]);
	});

	// The lounge's morale sub-menu, card 101 chosen in the bag, the morale room's start: the session (2/16).
	static void ToMoraleSession(Client c)
	{
		c.ToHome();
		c.Do("click " + Home + "UI_LeftMenuPanel_0");   // the lounge; its sub-menu slides in
		Assert.True(c.Run(() => MonoSingleton<UI_Home>.Inst.transform.Find("UI_Home/UI_LeftMenu0_Button_4").GetComponent<UnityEngine.BoxCollider>().enabled));
		Open(c, Home + "UI_LeftMenu0_Button_4", () => UISingleton<UI_Bag2>.ExistAndVisible);
		c.Do("click UI Root (2D)/Camera/UI_Bag2/UI_Bag2/DragBox/ObjectBoxSeat/0");
		Open(c, Bottom + "TitleBar/Back", () => UISingleton<UI_Home>.ExistAndVisible && !QuickLoadingEff.NowIsLoading);
		Assert.True(c.Run(() => c.Do("dump " + Home).Contains("UI_Synthesis")));   // the morale room's panel
		c.Do("click " + Home + "UI_Event_Panel/UI_EVENT_START_BTN_Collider");
		Assert.True(c.Run(() => c.Sent(2, 16).Length == 1 && !MonoSingleton<UI_MainBottom>.Inst.Visible));
		Assert.Equal(new byte[] { 0, 1, 101, 0 }, c.Sent(2, 16)[0].Payload);   // bag order, slot, card 101
	}

	// The home character: the main hall's and the lounge's talk group character is a Live2D one, whose
	// model (live_chr_102) loads from the files its prefab holds. A fresh home opens in scene None, the
	// main hall, where she shows; a finger's tap on her touch part 0 (the screen's centre) reaches
	// UI_Home's touch, whose talk message for part 0 plays its voice. The lounge shows her too.
	[Fact]
	public void HomeCharacter() => Client.Fresh(() =>
	{
		using var c = new Client(Client.Returning);
		c.ToHome();
		L2DModel model = null;
		Assert.True(c.Run(() => (model = UnityEngine.Object.FindObjectOfType<L2DModel>()) != null && model.Loaded && model.Visible));
		Assert.True(model.IsSensorPartExist(0));
		Assert.False(model.IsTalking());
		c.Do("touch 640 360");
		Assert.True(c.Run(() => model.IsTalking(), 5));
		c.Do("click " + Home + "UI_LeftMenuPanel_0");   // the lounge
		Assert.True(c.Run(() => (model = UnityEngine.Object.FindObjectOfType<L2DModel>()) != null && model.Loaded && model.Visible));
	});
}
