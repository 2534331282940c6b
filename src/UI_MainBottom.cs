/*
 * UI_MainBottom is the bottom bar singleton, and it moves the player between two levels of pages.
 * Level A pages are full screens kept in a static history stack. A level B page is a single
 * overlay, such as the menu, settings or city, that sits above the current A page. Each page is a
 * TPageUnit that holds an open callback and a close callback. An open or close call records the
 * new unit at once, then starts a coroutine. The coroutine waits for loading, running tweens and
 * server waits, runs the old page's close callback and the new page's open callback, then updates
 * the title bar and back button while the screen is locked. The titles, page stack, current A page
 * and battle-return slots are static, so they outlive the instance and can restore pages when the
 * bar is reopened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UI_MainBottom : UISingleton<UI_MainBottom>
{
	private const int CENTER_BUTTON_NUM = 12;
	/// <summary>
	/// Length in seconds of each black-screen fade in showBlackScreen; the coroutines wait for the
	/// fade to end before going on.
	/// </summary>
	private const float BLACK_SCREEN_TIME = 0.1f;
	/// <summary>
	/// Badge text used by updateMenuHint once a count reaches 100; counts from 1 to 99 are written
	/// as numbers.
	/// </summary>
	private const string HINT_MAX = "99+";
	/// <summary>
	/// Size of mBattleReturnPage, so the kind passed to setBattleReturnPage must be 0 or 1.
	/// </summary>
	private const int BATTLE_RETURN_KIND_NUM = 2;
	/// <summary>
	/// Last nonempty titles given for these pages. They are static so pageIdToString can still
	/// return them after the bar is destroyed and rebuilt.
	/// </summary>
	private static string mHomeTitle;
	private static string mLocalTitle;
	private static string mCityTitle;
	private static string mExploreInfoTitle;
	private static string mFrontierMapTitle;
	private Transform mHomeButton;
	private Transform mQuestButton;
	private Transform mShopButton;
	private Transform mHireButton;
	private Transform mMenuButton;
	private Transform mCenterButtons;
	private Transform mBackground;
	private Transform mBackButton;
	private UILabel mBackNameText;
	private UILabel mBackBtnText;
	/// <summary>
	/// ScreenLock toggles this and mL2DLock together. mBlackScreen is a child of mScreenLock, so
	/// the fade can only be seen while the screen is locked.
	/// </summary>
	private GameObject mScreenLock;
	private GameObject mL2DLock;
	private UISprite mBlackScreen;
	private GameObject mHintObj;
	private GameObject mFriendHintObj;
	private UILabel mFriendHintLabel;
	private GameObject mMailHintObj;
	private UILabel mMailHintLabel;
	private GameObject mQuestHintObj;
	private GameObject mMenuHintObj;
	private GameObject mGachaHintObj;
	/// <summary>
	/// Filled once by setMenuBtn during OnLoadComplete and read by setMenuBtnState on each show.
	/// </summary>
	private List<MenuButton> mMenuBtnList = new List<MenuButton> ();
	private UIPlayAnimation mCenterButtonsAnime;
	/// <summary>
	/// The onClick list taken from the Background's UIEventTrigger before that trigger is
	/// destroyed. It is run as a toggle: closeAllEventAnime runs it when the back button sits at
	/// its tween's "to" position, and openAllEventAnime runs it when the button sits at "from".
	/// </summary>
	private List<EventDelegate> mTitleBarEvent;
	/// <summary>
	/// These three components are read only through their enabled state, as "still playing" flags
	/// for isEventAnimeDone and the transition coroutines.
	/// </summary>
	private TweenPosition mIsTitleBarEvent;
	private TweenPosition mIsBackButtonEvent;
	private ActiveAnimation mIsCenterButtonsPlay;
	/// <summary>
	/// mIsChangePage is true from the screen lock to the end of a transition coroutine.
	/// mIsBlackScreen is set by showBlackScreen and cleared by its fade callback.
	/// </summary>
	private bool mIsChangePage;
	private bool mIsBlackScreen;
	/// <summary>
	/// Set last in OnLoadComplete. The coroutines wait for it, and the hint updaters return early
	/// before it because the badge objects do not exist yet.
	/// </summary>
	private bool mLoadCompleteDone;
	/// <summary>
	/// History of level A pages below mNowLvAPage. openLvAPage clears it for bottom, menu and
	/// quest-return pages, and closeLvAPage pops it or falls back to fixed targets.
	/// </summary>
	private static Stack<TPageUnit> mPageStack;
	private static TPageUnit mNowLvAPage;
	/// <summary>
	/// Unlike mNowLvAPage this is per instance, so an open B page is forgotten when the bar is
	/// destroyed.
	/// </summary>
	private TPageUnit mNowLvBPage;
	/// <summary>
	/// Index into mBattleReturnPage. openLvBPage uses it for CITY to restore the A page when the
	/// bar was hidden.
	/// </summary>
	private static int mBattleReturnKind;
	private static TPageUnit[] mBattleReturnPage;
	/// <summary>
	/// Run by the back button. Each open or close call resets it to backBtnFunc;
	/// SetChangePageBackFunc and changePageTitle can replace it until the next reset.
	/// </summary>
	private System.Action mBackFunc;
	/// <summary>
	/// Number of stack entries backBtnFunc asks closeLvAPage to pop. openLvAPage sets it, and
	/// closeLvAPage resets it to 1.
	/// </summary>
	private int mClosePageNum;
	/// <summary>
	/// mClickAction is a one-shot action set by setClickMainButtonAction and run by
	/// doClickMainButtonAction. When mIsBackAction is true, the back button also runs it.
	/// openLvAPage and closeLvAPage drop it without running it.
	/// </summary>
	private bool mIsBackAction;
	private System.Action mClickAction;
	/// <summary>
	/// Gate that nearly every click handler checks first. A click made during a server wait, a
	/// tween, a page change, quick loading or a black fade is dropped, not queued.
	/// </summary>
	public bool isEventAnimeDone {
		get {
			if (GFunction.IsWaitServer()) return false;
			if (mIsBackButtonEvent.enabled) return false;
			if (mIsTitleBarEvent.enabled) return false;
			if (mIsChangePage) return false;
			if (QuickLoadingEff.NowIsLoading) return false;
			if (mIsBlackScreen) return false;
			if (mIsCenterButtonsPlay.enabled) return false;
			return true;
		}
	}
	/// <summary>
	/// Stack depth plus one when a current A page is set. For example, two stacked pages under
	/// QUEST give 3.
	/// </summary>
	public static int nowLvAPageCount {
		get {
			if (mNowLvAPage.Page == EPage.NONE)
				return mPageStack.Count;
			else
				return mPageStack.Count + 1;
		}
	}
	public static int BattleReturnKind { get { return mBattleReturnKind; } }
	public static TPageUnit[] BattleReturnPage { get { return mBattleReturnPage; } }
	/// <summary>
	/// Runs once, so CloseAndDestroy on the bar does not reset this state; ClearPageStack and
	/// ClearQuestPage are the explicit resets.
	/// </summary>
	static UI_MainBottom ()
	{
		mHomeTitle = string.Empty;
		mLocalTitle = string.Empty;
		mCityTitle = string.Empty;
		mExploreInfoTitle = string.Empty;
		mFrontierMapTitle = string.Empty;
		mBattleReturnKind = 0;
		mBattleReturnPage = new TPageUnit[BATTLE_RETURN_KIND_NUM];
		mPageStack = new Stack<TPageUnit> ();
		mNowLvAPage = new TPageUnit (true);
	}
	/// <summary>
	/// The four pages reached by the main bottom buttons. The back button is disabled on them when
	/// no B page is open, opening one clears the stack, and closing one goes to HOME.
	/// </summary>
	private bool isBottomPage (EPage page)
	{
		if (page == EPage.HOME) return true;
		if (page == EPage.QUEST) return true;
		if (page == EPage.SHOP) return true;
		if (page == EPage.HIRE) return true;
		return false;
	}
	/// <summary>
	/// Pages reached from the menu. openLvAPage clears the stack for them, and closeLvAPage sends
	/// them back to HOME.
	/// </summary>
	private bool isMenuPage (EPage page)
	{
		if (page == EPage.SERIALCODE) return true;
		if (page == EPage.BAG_ALL_ITEM) return true;
		if (page == EPage.GUILD) return true;
		if (page == EPage.GUILDNENU) return true;
		if (page == EPage.MEMORY) return true;
		if (page == EPage.PLAYER_INFO) return true;
		if (page == EPage.SHOP) return true;
		if (page == EPage.HELP) return true;
		if (page == EPage.COLLECT) return true;
		if (page == EPage.FRIEND) return true;
		if (page == EPage.MAIL) return true;
		if (page == EPage.SETTING) return true;
		return false;
	}
	/// <summary>
	/// Opening one of these clears the stack, and closing one always goes back to QUEST, whatever
	/// the stack holds.
	/// </summary>
	private bool isReturnQuestPage (EPage page)
	{
		if (page == EPage.CONNECT_BATTLE_OPEN) return true;
		if (page == EPage.CONNECT_BATTLE_SEARCH) return true;
		if (page == EPage.GLOBAL) return true;
		if (page == EPage.PVP_CLASS_ENTERANCE) return true;
		if (page == EPage.FRONTIER_MAP) return true;
		return false;
	}
	/// <summary>
	/// Binds each center child by its exact name, one handler per name; any other child, such as
	/// Background, gets no handler.
	/// </summary>
	private void setEventOnCenterButtons ()
	{
		foreach (Transform transform in mCenterButtons) {
			switch (transform.name) {
			case "Button08":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB08;
				break;
			case "Button09":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB09;
				break;
			case "Button11":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB11;
				break;
			case "Button13":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB13;
				break;
			case "Button01":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB01;
				break;
			case "Button10":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB10;
				break;
			case "Button07":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB07;
				break;
			case "Button04":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB04;
				break;
			case "Button03":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB03;
				break;
			case "Button12":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB12;
				break;
			case "Button02":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB02;
				break;
			case "Button05":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB05;
				break;
			case "Button06":
				UIEventListener.Get (transform.gameObject).onClick = this.clickedB06;
				break;
			default:
				break;
			}
		}
	}
	/// <summary>
	/// Caches a center button's UIButton and its child "Label" so setMenuBtnState can change them
	/// without searching again.
	/// </summary>
	private struct MenuButton
	{
		public string btnName;
		public UIButton menuBtn;
		public UILabel menuBtnL;
		public MenuButton (GameObject aBtn)
		{
			btnName = aBtn.name;
			menuBtn = aBtn.GetComponent<UIButton> ();
			menuBtnL = ComponentUtil.GetChildComponentByName<UILabel> (aBtn, "Label");
		}
	}
	/// <summary>
	/// Uses the same thirteen names as setEventOnCenterButtons. The list is never cleared, so a
	/// second call would add each button again.
	/// </summary>
	private void setMenuBtn ()
	{
		foreach (Transform transform in mCenterButtons) {
			switch (transform.name) {
			case "Button01":
			case "Button02":
			case "Button03":
			case "Button04":
			case "Button05":
			case "Button06":
			case "Button07":
			case "Button08":
			case "Button09":
			case "Button10":
			case "Button11":
			case "Button12":
			case "Button13":
				mMenuBtnList.Add(new MenuButton (transform.gameObject));
				break;
			default:
				break;
			}
		}
	}
	/// <summary>
	/// Only on the iPhone player are Button08 and Button11 enabled, and their labels shown,
	/// according to treasureOpen; on other platforms their state is left unchanged.
	/// </summary>
	private void setMenuBtnState ()
	{
		foreach (MenuButton btn in mMenuBtnList) {
			switch (btn.btnName) {
			case "Button08":
			case "Button11":
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					btn.menuBtn.isEnabled = GData.mPlayerLoginInfo.treasureOpen;
					GameObjectUtil.SetGobjActive (btn.menuBtnL.gameObject,
												  GData.mPlayerLoginInfo.treasureOpen);
				}
				break;
			default:
				break;
			}
		}
	}
	/// <summary>
	/// Hides the title bar by toggling it when the back button is at its "to" position. If the
	/// center menu panel is active, it plays the panel's toggle animation to close it.
	/// </summary>
	private void closeAllEventAnime ()
	{
		if (mBackButton.localPosition == mIsBackButtonEvent.to) {
			EventDelegate.Execute (mTitleBarEvent);
		}
		if (mCenterButtons.gameObject.activeSelf) {
			ActiveAnimation.Play (mCenterButtonsAnime.animator,
								  string.Empty,
								  mCenterButtonsAnime.playDirection,
								  mCenterButtonsAnime.ifDisabledOnPlay,
								  mCenterButtonsAnime.disableWhenFinished);
		}
	}
	/// <summary>
	/// Sets the title and back-button texts, choosing string 39901 on LOCAL with no B page and
	/// 39900 otherwise. The title bar is shown only from its "from" position. The panel opens only
	/// when isAnime is true, which nextLvBPage passes for MENU.
	/// </summary>
	private void openAllEventAnime (string titleName, bool isAnime, bool isTitleBar)
	{
		mBackNameText.text = titleName;
		if (mNowLvAPage.Page == EPage.LOCAL && mNowLvBPage.Page == EPage.NONE) {
			mBackBtnText.text = GFunction.GetCommStr (39901);
		} else {
			mBackBtnText.text = GFunction.GetCommStr (39900);
		}
		if (isTitleBar && mBackButton.localPosition == mIsBackButtonEvent.from) {
			EventDelegate.Execute (mTitleBarEvent);
		}
		if (isAnime && !mCenterButtons.gameObject.activeSelf) {
			ActiveAnimation.Play (mCenterButtonsAnime.animator,
								  string.Empty,
								  mCenterButtonsAnime.playDirection,
								  mCenterButtonsAnime.ifDisabledOnPlay,
								  mCenterButtonsAnime.disableWhenFinished);
		}
		mBackNameText.text = titleName;
		if (mNowLvAPage.Page == EPage.LOCAL && mNowLvBPage.Page == EPage.NONE) {
			mBackBtnText.text = GFunction.GetCommStr (39901);
		} else {
			mBackBtnText.text = GFunction.GetCommStr (39900);
		}
	}
	/// <summary>
	/// Uses the stored titles for the five tracked pages, an empty string for CHAT, and
	/// GFunction.getPageTitle for any other page.
	/// </summary>
	private string pageIdToString (EPage id)
	{
		if (id == EPage.HOME) return mHomeTitle;
		if (id == EPage.LOCAL) return mLocalTitle;
		if (id == EPage.CITY) return mCityTitle;
		if (id == EPage.EXPLORE_INFO) return mExploreInfoTitle;
		if (id == EPage.CHAT) return string.Empty;
		if (id == EPage.FRONTIER_MAP) return mFrontierMapTitle;
		return GFunction.getPageTitle (id);
	}
	/// <summary>
	/// Leaves the button visible, but turns off its collider so clicks stop, and toggles its shadow
	/// child.
	/// </summary>
	private void showBackBtn (bool isShow)
	{
		mBackButton.GetComponent<BoxCollider> ().enabled = isShow;
		mBackButton.FindChild ("shadow").gameObject.SetActive (isShow);
	}
	/// <summary>
	/// Sets mIsBlackScreen before the tween starts, so a coroutine checking it on its next frame
	/// waits the whole BLACK_SCREEN_TIME. The fade runs between alpha 0.01 and 1 with no delay.
	/// </summary>
	private void showBlackScreen (bool isShow)
	{
		mIsBlackScreen = true;
		if (isShow) {
			DOTweentUtil.FadeAlpha (mBlackScreen,
									0.01f,
									1f,
									BLACK_SCREEN_TIME,
									0f,
									Ease.OutQuad,
									delegate {
				mIsBlackScreen = false;
			});
		} else {
			DOTweentUtil.FadeAlpha (mBlackScreen,
									1f,
									0.01f,
									BLACK_SCREEN_TIME,
									0f,
									Ease.OutQuad,
									delegate {
				mIsBlackScreen = false;
			});
		}
	}
	/// <summary>
	/// The level A transition runs in this order: wait for load, lock, wait for tweens, close the
	/// bars, fade to black, close any B page, close the old A page, wait, open the new page, set
	/// the back button, fade in, show the title, wait, unlock. Its first step is a yield, so the
	/// caller has already replaced mNowLvAPage before any line below reads it.
	/// </summary>
	private IEnumerator nextLvAPage (string title, System.Action openPage, System.Action closePage, bool firstOpen = false)
	{
		do {
			yield return null;
		} while (!mLoadCompleteDone);
		ScreenLock (true);
		mIsChangePage = true;
		do {
			yield return null;
		} while (mIsTitleBarEvent.enabled ||
				 mIsBackButtonEvent.enabled ||
				 mIsCenterButtonsPlay.enabled ||
				 GFunction.IsWaitServer ());
		closeAllEventAnime ();
		// On first open the bar was hidden, so there is no old page to close and no fade to black;
		// the fade back at the end still runs.
		if (!firstOpen) {
			showBlackScreen (true);
		}
		// Any overlay is closed and cleared before the A page changes, so it cannot stay above the
		// new page.
		if (mNowLvBPage.Page != EPage.NONE) {
			if (mNowLvBPage.CloseFunc != null) {
				mNowLvBPage.CloseFunc ();
			}
			mNowLvBPage = new TPageUnit (true);
		}
		if (!firstOpen && closePage != null) {
			closePage ();
		}
		do {
			yield return null;
		} while (mIsTitleBarEvent.enabled ||
				 mIsBackButtonEvent.enabled ||
				 mIsCenterButtonsPlay.enabled ||
				 mIsBlackScreen ||
				 GFunction.IsWaitServer ());
		if (openPage != null) {
			yield return new WaitForSeconds (0.01f);
			openPage ();
		}
		// This reads the page the caller has just recorded, not the one being closed.
		if (isBottomPage (mNowLvAPage.Page)) {
			showBackBtn (false);
		} else {
			showBackBtn (true);
		}
		showBlackScreen (false);
		openAllEventAnime (title, false, true);
		do {
			yield return null;
		} while (mIsTitleBarEvent.enabled ||
				 mIsBackButtonEvent.enabled ||
				 mIsCenterButtonsPlay.enabled ||
				 mIsBlackScreen ||
				 GFunction.IsWaitServer ());
		mIsChangePage = false;
		ScreenLock (false);
	}
	/// <summary>
	/// The level B transition has no black screen. It runs the previous B page's close callback,
	/// which the caller captured, sets the back button and title, then runs the new open callback.
	/// The back button is disabled on CHAT, or when no B page is open over a bottom page.
	/// </summary>
	private IEnumerator nextLvBPage (string title, System.Action openPage, System.Action closePage)
	{
		do {
			yield return null;
		} while (!mLoadCompleteDone);
		ScreenLock (true);
		mIsChangePage = true;
		do {
			yield return null;
		} while (mIsTitleBarEvent.enabled ||
				 mIsBackButtonEvent.enabled ||
				 mIsCenterButtonsPlay.enabled ||
				 GFunction.IsWaitServer ());
		closeAllEventAnime ();
		if (closePage != null) {
			closePage ();
		}
		do {
			yield return null;
		} while (mIsTitleBarEvent.enabled ||
				 mIsBackButtonEvent.enabled ||
				 mIsCenterButtonsPlay.enabled ||
				 GFunction.IsWaitServer ());
		if ((mNowLvBPage.Page == EPage.NONE && isBottomPage (mNowLvAPage.Page)) ||
			mNowLvBPage.Page == EPage.CHAT) {
			showBackBtn (false);
		} else {
			showBackBtn (true);
		}
		// MENU uses the menu page title and passes isAnime, which is how the center button panel
		// is opened.
		if (mNowLvBPage.Page == EPage.MENU) {
			openAllEventAnime (GFunction.getPageTitle (EPage.MENU), true, true);
		} else {
			openAllEventAnime (title, false, true);
		}
		if (openPage != null) {
			openPage ();
		}
		do {
			yield return null;
		} while (mIsTitleBarEvent.enabled ||
				 mIsBackButtonEvent.enabled ||
				 mIsCenterButtonsPlay.enabled ||
				 GFunction.IsWaitServer ());
		mIsChangePage = false;
		ScreenLock (false);
	}
	/// <summary>
	/// Runs one action between hiding and showing the title bar, using the same lock-and-wait steps
	/// as the page transitions. It adds a black fade around the action only when isBlackScreen is
	/// true.
	/// </summary>
	private IEnumerator nextPageTitle (string title, bool isBlackScreen, System.Action actFunc)
	{
		do {
			yield return null;
		} while (!mLoadCompleteDone);
		ScreenLock (true);
		mIsChangePage = true;
		do {
			yield return null;
		} while (mIsTitleBarEvent.enabled ||
				 mIsBackButtonEvent.enabled ||
				 mIsCenterButtonsPlay.enabled ||
				 GFunction.IsWaitServer ());
		if (isBlackScreen) {
			showBlackScreen (true);
		}
		closeAllEventAnime ();
		do {
			yield return null;
		} while (mIsTitleBarEvent.enabled ||
				 mIsBackButtonEvent.enabled ||
				 mIsCenterButtonsPlay.enabled ||
				 mIsBlackScreen ||
				 GFunction.IsWaitServer ());
		if (actFunc != null) {
			actFunc ();
		}
		if (mNowLvBPage.Page == EPage.NONE && isBottomPage (mNowLvAPage.Page)) {
			showBackBtn (false);
		} else {
			showBackBtn (true);
		}
		if (isBlackScreen) {
			showBlackScreen (false);
		}
		openAllEventAnime (title, false, true);
		do {
			yield return null;
		} while (mIsTitleBarEvent.enabled ||
				 mIsBackButtonEvent.enabled ||
				 mIsCenterButtonsPlay.enabled ||
				 mIsBlackScreen ||
				 GFunction.IsWaitServer ());
		mIsChangePage = false;
		ScreenLock (false);
	}
	/// <summary>
	/// Clears the action after running it, so each action set by setClickMainButtonAction runs at
	/// most once.
	/// </summary>
	private void doClickMainButtonAction ()
	{
		if (mClickAction != null) {
			mClickAction ();
		}
		mClickAction = null;
	}
	/// <summary>
	/// Hides the gacha badge and sends request 14,1 to the server. The badge returns only when
	/// SetGachaHint turns it on.
	/// </summary>
	private void UpdateGachaHint ()
	{
		mGachaHintObj.SetActive (false);
		PacketData msg = new PacketData ();
		msg.SendMsg (14, 1, false);
		GData.mSODSocket.StartWaitServer (14, 1, msg, null);
	}
	/// <summary>
	/// When already on HOME, the first press closes an open B page and a later press returns
	/// UI_Home to its main view. Otherwise it runs the tutorial checks and opens HOME titled with
	/// the hometown name; HOME is a bottom page, so the stack is cleared.
	/// </summary>
	private void clickedHomeButton (GameObject button)
	{
		if (!isEventAnimeDone) return;
		if (mNowLvAPage.Page == EPage.HOME && mNowLvBPage.Page != EPage.NONE) {
			closeLvBPage ();
			return;
		}
		if (mNowLvAPage.Page == EPage.HOME) {
			if (UISingleton<UI_Home>.ExistAndVisible) {
				MonoSingleton<UI_Home>.Inst.BackToMain ();
			}
			return;
		}
		if (GData.mIsNovice) {
			if (!UI_NoviceTeaching.CheckNovice (201, 201023)) {
				UI_NoviceTeaching.CheckNovice (202, 209);
			}
		}
		if (GData.mIsInFirstTime) {
			UI_NoviceTeaching.CheckFirstTimeTeach (217, 1702);
		}
		UI_EqForging.UIState = 0;
		doClickMainButtonAction ();
		UI_Home.ResetState ();
		openLvAPage (EPage.HOME, delegate {
			MonoSingleton<UI_Home>.Inst.Show (true);
		}, delegate {
			UISingleton<UI_Home>.CloseAndDestroy ();
		}, GFunction.GetHometownNameByStageClear (), true, 1);
	}
	/// <summary>
	/// If the tutorial is at either step, the player goes to the LOCAL map 1 instead of the quest
	/// entrance, and that map is recorded as battle-return slot 0. The || skips the second check
	/// when the first succeeds.
	/// </summary>
	private void clickedQuestButton (GameObject button)
	{
		if (!isEventAnimeDone) return;
		if (mNowLvAPage.Page == EPage.QUEST && mNowLvBPage.Page != EPage.NONE) {
			closeLvBPage ();
			return;
		}
		if (mNowLvAPage.Page == EPage.QUEST) return;
		doClickMainButtonAction ();
		UISingleton<UI_CommonUI>.CloseAndDestroy ();
		UISingleton<UI_CharacterInfomation>.CloseAndDestroy ();
		UI_EqForging.UIState = 0;
		MonoSingleton<RMS>.Inst.DoClearUnusedObj ();
		if (GData.mIsNovice &&
			(UI_NoviceTeaching.CheckNovice (205, 503) || UI_NoviceTeaching.CheckNovice (204, 421))) {
			setBattleReturnPage (0, EPage.LOCAL, delegate {
				MonoSingleton<UI_Map_M>.Inst.OpenMap ((byte)1);
			}, delegate {
				MonoSingleton<UI_Map_M>.DestroyInst ();
			}, GFunction.GetMapName (1));
			openLvAPage (mBattleReturnPage [0].Page, mBattleReturnPage [0].OpenFunc, mBattleReturnPage [0].CloseFunc, pageIdToString (mBattleReturnPage [0].Page), true, 1);
			return;
		}
		openLvAPage (EPage.QUEST, delegate {
			MonoSingleton<UI_QuestEntrance>.Inst.Show (true);
		}, delegate {
			UISingleton<UI_QuestEntrance>.CloseAndDestroy ();
		}, string.Empty, true, 1);
	}
	/// <summary>
	/// Unlike Quest, this runs the one-shot action and closes the shared UIs even when already on
	/// SHOP; it only skips reopening the store.
	/// </summary>
	private void clickedShopButton (GameObject button)
	{
		if (!isEventAnimeDone) return;
		if (mNowLvAPage.Page == EPage.SHOP && mNowLvBPage.Page != EPage.NONE) {
			closeLvBPage ();
			return;
		}
		doClickMainButtonAction ();
		UISingleton<UI_CommonUI>.CloseAndDestroy ();
		UISingleton<UI_CharacterInfomation>.CloseAndDestroy ();
		UI_EqForging.UIState = 0;
		if (mNowLvAPage.Page != EPage.SHOP) {
			openLvAPage (EPage.SHOP, delegate {
				MonoSingleton<UI_Store>.Inst.Show (true);
			}, delegate {
				UISingleton<UI_Store>.CloseAndDestroy ();
			}, string.Empty, true, 1);
		}
	}
	/// <summary>
	/// The tutorial check runs before the "already here" test. Being on HIRE returns early only if
	/// UI_Gashapon is visible; otherwise the page is opened again.
	/// </summary>
	private void clickedHireButton (GameObject button)
	{
		if (!isEventAnimeDone) return;
		if (mNowLvAPage.Page == EPage.HIRE && mNowLvBPage.Page != EPage.NONE) {
			closeLvBPage ();
			return;
		}
		UISingleton<UI_CommonUI>.CloseAndDestroy ();
		UISingleton<UI_CharacterInfomation>.CloseAndDestroy ();
		UI_EqForging.UIState = 0;
		UI_NoviceTeaching.CheckNovice (202, 202);
		if (mNowLvAPage.Page == EPage.HIRE && MonoSingleton<UI_Gashapon>.Inst.Visible) return;
		doClickMainButtonAction ();
		openLvAPage (EPage.HIRE, delegate {
			MonoSingleton<UI_Gashapon>.Inst.Show (true);
		}, delegate {
			UISingleton<UI_Gashapon>.CloseAndDestroy ();
		}, string.Empty, true, 1);
	}
	/// <summary>
	/// Toggles the MENU B page. It is blocked while UI_EqForging.UIState is 3. The store's own back
	/// button is tweened out while the menu is open and back in when it closes.
	/// </summary>
	private void clickedMenuButton (GameObject button)
	{
		if (!isEventAnimeDone) return;
		if (mNowLvBPage.Page == EPage.MENU) {
			closeLvBPage ();
			return;
		}
		if (UI_EqForging.UIState == 3) return;
		updateMenuHint ();
		openLvBPage (EPage.MENU, delegate {
			if (UISingleton<UI_Store>.ExistAndVisible) {
				MonoSingleton<UI_Store>.Inst.TweenBackBtn (false, 0f);
			}
		}, delegate {
			if (UISingleton<UI_Store>.ExistAndVisible) {
				MonoSingleton<UI_Store>.Inst.TweenBackBtn (true, 0.25f);
			}
		}, string.Empty);
	}
	/// <summary>
	/// Shows the announcement as a separate window and closes the menu B page.
	/// </summary>
	private void clickedB01 (GameObject button)
	{
		if (!isEventAnimeDone) return;
		MonoSingleton<UI_SystemAnnouncement>.Inst.Show (true);
		closeLvBPage ();
	}
	/// <summary>
	/// Replaces the menu B page; nextLvBPage runs MENU's close callback before opening player info.
	/// </summary>
	private void clickedB02 (GameObject button)
	{
		if (!isEventAnimeDone) return;
		MonoSingleton<UI_MainBottom>.Inst.openLvBPage (EPage.PLAYER_INFO, delegate {
			MonoSingleton<UI_PlayerInfomation>.Inst.Show (true);
		}, delegate {
			UISingleton<UI_PlayerInfomation>.CloseAndDestroy ();
		}, string.Empty);
	}
	/// <summary>
	/// Opening an A page from the menu closes the MENU B page through nextLvAPage.
	/// </summary>
	private void clickedB03 (GameObject button)
	{
		if (!isEventAnimeDone) return;
		doClickMainButtonAction ();
		UI_Home.ResetState ();
		UI_Friend.ResetPage ();
		openLvAPage (EPage.FRIEND, delegate {
			MonoSingleton<UI_Friend>.Inst.OpenFriend (UI_Friend.EFriendPage.FRIEND);
		}, delegate {
			UISingleton<UI_Friend>.CloseAndDestroy ();
		}, string.Empty, true, 1);
	}
	private void clickedB04 (GameObject button)
	{
		if (!isEventAnimeDone) return;
		doClickMainButtonAction ();
		UI_Home.ResetState ();
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage (EPage.BAG_ALL_ITEM, delegate {
			MonoSingleton<UI_Bag2>.Inst.Value_OpenNomalBag_WAO ();
		}, delegate {
			UISingleton<UI_Bag2>.CloseAndDestroy ();
		}, string.Empty, true, 1);
	}
	private void clickedB05 (GameObject button)
	{
		if (!isEventAnimeDone) return;
		doClickMainButtonAction ();
		UI_Home.ResetState ();
		UI_CharacterCollect.ResetState ();
		openLvAPage (EPage.COLLECT, delegate {
			MonoSingleton<UI_CharacterCollect>.Inst.Show (true);
		}, delegate {
			UISingleton<UI_CharacterCollect>.CloseAndDestroy ();
		}, string.Empty, true, 1);
	}
	private void clickedB06 (GameObject button)
	{
		if (!isEventAnimeDone) return;
		doClickMainButtonAction ();
		UI_Home.ResetState ();
		UI_Mail.ResetState ();
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage (EPage.MAIL, delegate {
			MonoSingleton<UI_Mail>.Inst.OpenWithDefaultPage ();
		}, delegate {
			MonoSingleton<UI_Mail>.Inst.Show (false);
		}, string.Empty, true, 1);
	}
	/// <summary>
	/// Like B01, opens a window and closes the menu overlay.
	/// </summary>
	private void clickedB07 (GameObject button)
	{
		if (!isEventAnimeDone) return;
		MonoSingleton<UI_LoginRewardDay>.Inst.openLoginRewardDay (2);
		closeLvBPage ();
	}
	private void clickedB08 (GameObject button)
	{
		if (isEventAnimeDone) {
			openLvBPage (EPage.SERIALCODE, delegate {
				MonoSingleton<UI_SerialCode>.Inst.OpenSerialCode ();
			}, delegate {
				MonoSingleton<UI_SerialCode>.Inst.CloseSerialCode ();
			}, string.Empty);
		}
	}
	/// <summary>
	/// Leaves the store's own entry point to choose the page change.
	/// </summary>
	private void clickedB09 (GameObject button)
	{
		if (isEventAnimeDone) UI_Store.OpenStore (EEntryType.Menu, null);
	}
	private void clickedB10 (GameObject button)
	{
		if (isEventAnimeDone) {
			openLvBPage (EPage.SETTING, delegate {
				MonoSingleton<UI_SystemSetting>.Inst.Show (true);
			}, delegate {
				UISingleton<UI_SystemSetting>.CloseAndDestroy ();
			}, string.Empty);
		}
	}
	/// <summary>
	/// Opens the address given by XDevelopSetting in the platform's handler.
	/// </summary>
	private void clickedB11 (GameObject button)
	{
		if (isEventAnimeDone) Application.OpenURL (XDevelopSetting.SPECIAL_CONTRACT_DETAIL_URL);
	}
	private void clickedB12 (GameObject button)
	{
		if (!isEventAnimeDone) return;
		doClickMainButtonAction ();
		UI_Home.ResetState ();
		openLvAPage (EPage.HELP, delegate {
			MonoSingleton<UI_Help>.Inst.OpenHelp (EHelpType.NORMAL, EHelpShowData.MAIN);
		}, delegate {
			MonoSingleton<UI_Help>.Inst.CloseHelp ();
		}, string.Empty, true, 1);
	}
	/// <summary>
	/// The one-shot action runs before the stage check, so it is used up even when only the message
	/// box appears.
	/// </summary>
	private void clickedB13 (GameObject button)
	{
		if (!isEventAnimeDone) return;
		doClickMainButtonAction ();
		if (!GFunction.ChkStageAllClear (8)) {
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg (GFunction.GetCommStr (15106), null);
			return;
		}
		openLvAPage (EPage.MEMORY, delegate {
			MonoSingleton<UI_Memories>.Inst.Show (true);
		}, delegate {
			UISingleton<UI_Memories>.CloseAndDestroy ();
		}, string.Empty, true, 1);
	}
	/// <summary>
	/// Calls mBackFunc without a null check; every open and close path sets it to backBtnFunc or a
	/// given function.
	/// </summary>
	private void clickedBackButton (GameObject button)
	{
		if (isEventAnimeDone) {
			mBackFunc ();
		}
	}
	/// <summary>
	/// The nested first-time checks stop at the first one that returns true. After the tutorial
	/// checks, back closes an open B page first; only with no B page does it close mClosePageNum A
	/// pages.
	/// </summary>
	private void backBtnFunc ()
	{
		if (GData.mIsNovice) {
			UI_NoviceTeaching.CheckNovice (204, 421);
		}
		if (GData.mIsInFirstTime) {
			// CheckFirstTimeTeach is tried for 215, then 214, then 219, each only if the previous
			// one returned false.
			if (!UI_NoviceTeaching.CheckFirstTimeTeach (215, 1510)) {
				if (!UI_NoviceTeaching.CheckFirstTimeTeach (214, 1417)) {
					UI_NoviceTeaching.CheckFirstTimeTeach (219, 1901);
				}
			}
		}
		if (mNowLvBPage.Page != EPage.NONE) {
			closeLvBPage ();
			return;
		}
		if (mIsBackAction) {
			doClickMainButtonAction ();
		}
		closeLvAPage (mClosePageNum);
	}
	/// <summary>
	/// Finds the bar's parts under ResName and clones the badge prefabs. Number badges go on
	/// Button03 and Button06, and dot badges go on Quest and Hire. Setting mLoadCompleteDone last
	/// lets the waiting coroutines and hint updaters go on.
	/// </summary>
	protected override void OnLoadComplete ()
	{
		mHomeButton = transform.Find (ResName + "/Home");
		mQuestButton = transform.Find (ResName + "/Quest");
		mShopButton = transform.Find (ResName + "/Shop");
		mHireButton = transform.Find (ResName + "/Hire");
		mMenuButton = transform.Find (ResName + "/Menu");
		mCenterButtons = transform.FindChild (ResName + "/CenterButtons/Buttons");
		mBackground = mCenterButtons.FindChild ("Background");
		mBackButton = transform.FindChild (ResName + "/TitleBar/Back");
		mBackNameText = mBackButton.parent.FindChild ("TitleName").GetComponent<UILabel> ();
		mBackBtnText = mBackButton.FindChild ("Label").GetComponent<UILabel> ();
		mScreenLock = transform.FindChild (ResName + "/ScreenLock").gameObject;
		mL2DLock = transform.FindChild (ResName + "/L2DLock").gameObject;
		mBlackScreen = ComponentUtil.GetChildComponentByName<UISprite> (mScreenLock, "BlackScreen");
		// The menu page's buttons, which setEventOnCenterButtons and setMenuBtn bind by name.
		for (int i = 1; i <= 13; i++)
			mCenterButtons.FindChild (string.Format ("Button{0:D2}", i));
		mHintObj = transform.Find (ResName + "/hint_n").gameObject;
		mMenuHintObj = transform.Find (ResName + "/hint_s").gameObject;
		// The UIPlayAnimation is used only as a holder of play settings for ActiveAnimation.Play
		// in closeAllEventAnime and openAllEventAnime.
		mCenterButtonsAnime = mBackground.GetComponent<UIPlayAnimation> ();
		// As the prefab sets it: the background's animation toggles the menu page in and out.
		mCenterButtonsAnime.animator = mCenterButtons.GetComponent<Animator> ();
		mCenterButtonsAnime.playDirection = AnimationOrTween.Direction.Toggle;
		mCenterButtonsAnime.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
		mCenterButtonsAnime.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
		// Must be taken before the trigger is destroyed below; the Background then no longer
		// toggles anything when clicked, and this class runs those events itself.
		mTitleBarEvent = mBackground.GetComponent<UIEventTrigger> ().onClick;
		mIsTitleBarEvent = mBackButton.parent.FindChild ("TitleName").GetComponent<TweenPosition> ();
		mIsBackButtonEvent = mBackButton.GetComponent<TweenPosition> ();
		// Added in the disabled state, so isEventAnimeDone does not see it as playing.
		mIsCenterButtonsPlay = mCenterButtons.parent.gameObject.AddComponent<ActiveAnimation> ();
		mIsCenterButtonsPlay.enabled = false;
		// Each badge is a clone under its button, placed at a fixed local offset.
		mFriendHintObj = Instantiate (mHintObj);
		mFriendHintObj.transform.parent = mCenterButtons.FindChild ("Button03");
		mFriendHintObj.transform.localScale = Vector3.one;
		mFriendHintObj.transform.localPosition = new Vector3 (55, 90, 0);
		mFriendHintLabel = mFriendHintObj.transform.FindChild ("Label").GetComponent<UILabel> ();
		mMailHintObj = Instantiate (mHintObj);
		mMailHintObj.transform.parent = mCenterButtons.FindChild ("Button06");
		mMailHintObj.transform.localScale = Vector3.one;
		mMailHintObj.transform.localPosition = new Vector3 (55, 90, 0);
		mMailHintLabel = mMailHintObj.transform.FindChild ("Label").GetComponent<UILabel> ();
		mQuestHintObj = Instantiate (mMenuHintObj);
		mQuestHintObj.transform.parent = mQuestButton.transform;
		mQuestHintObj.transform.localScale = Vector3.one;
		mQuestHintObj.transform.localPosition = new Vector3 (46, 54, 0);
		mGachaHintObj = Instantiate (mMenuHintObj);
		mGachaHintObj.transform.parent = mHireButton.transform;
		mGachaHintObj.transform.localScale = Vector3.one;
		mGachaHintObj.transform.localPosition = new Vector3 (46, 54, 0);
		Destroy (mBackground.GetComponent<UIEventTrigger> ());
		mBackground.GetComponent<UIPlayAnimation> ().enabled = false;
		UIEventListener.Get (mHomeButton.gameObject).onClick = this.clickedHomeButton;
		UIEventListener.Get (mQuestButton.gameObject).onClick = this.clickedQuestButton;
		UIEventListener.Get (mShopButton.gameObject).onClick = this.clickedShopButton;
		UIEventListener.Get (mHireButton.gameObject).onClick = this.clickedHireButton;
		UIEventListener.Get (mMenuButton.gameObject).onClick = this.clickedMenuButton;
		setEventOnCenterButtons ();
		setMenuBtn ();
		UIEventListener.Get (mBackButton.gameObject).onClick = this.clickedBackButton;
		// Unlocks at the end of loading, so no lock from the prefab's saved state stays on.
		ScreenLock (false);
		mLoadCompleteDone = true;
	}
	/// <summary>
	/// Each show refreshes the button states and all badges, and starts with the center menu panel
	/// closed.
	/// </summary>
	protected override void OnShow (bool isShow)
	{
		if (!isShow) return;
		setMenuBtnState ();
		updateMenuHint ();
		updateQuestHint ();
		UpdateGachaHint ();
		GameObjectUtil.SetGobjActive (mCenterButtons.gameObject, false);
		UI_NoviceTeaching.CheckNovice (202, 202001);
	}
	/// <summary>
	/// Records the new A page and starts nextLvAPage with the old page's close callback, captured
	/// before mNowLvAPage is replaced. The old page is pushed only if it exists, differs from the
	/// new page and isSaveNow is true. For example, HOME then X then Y leaves the stack as [HOME,
	/// X], so one back returns to X.
	/// </summary>
	public void openLvAPage (EPage page, System.Action openFunc = null, System.Action closeFunc = null, string title = "", bool isSaveNow = true, int closePageNum = 1)
	{
		bool firstOpen = false;
		string titleName = string.Empty;
		mBackFunc = backBtnFunc;
		mClosePageNum = closePageNum;
		mClickAction = null;
		// A hidden bar is opened first, so firstOpen skips the fade and close steps; opening LOCAL
		// this way starts with an empty history.
		if (!Visible) {
			openMain ();
			firstOpen = true;
			if (page == EPage.LOCAL) {
				mPageStack.Clear ();
			}
		}
		// The four tracked pages keep their stored title when the given title is empty. Other
		// pages use the given title, or the page's default title when it is empty.
		switch (page) {
		case EPage.HOME:
			if (title != string.Empty) mHomeTitle = title;
			titleName = mHomeTitle;
			break;
		case EPage.LOCAL:
			if (title != string.Empty) mLocalTitle = title;
			titleName = mLocalTitle;
			break;
		case EPage.EXPLORE_INFO:
			if (title != string.Empty) mExploreInfoTitle = title;
			titleName = mExploreInfoTitle;
			break;
		case EPage.FRONTIER_MAP:
			if (title != string.Empty) mFrontierMapTitle = title;
			titleName = mFrontierMapTitle;
			break;
		default:
			if (title != string.Empty) {
				titleName = title;
			} else {
				titleName = pageIdToString (page);
			}
			break;
		}
		// Opening the world or local map makes it battle-return slot 0, the same slot closeLvAPage
		// writes.
		if ((page == EPage.GLOBAL) || (page == EPage.LOCAL)) {
			mBattleReturnKind = 0;
			mBattleReturnPage [0] = new TPageUnit {
				Page = page,
				OpenFunc = openFunc,
				CloseFunc = closeFunc,
				TitleStr = titleName
			};
		}
		CoroutineManager.StartCoroutineEx (nextLvAPage (titleName, openFunc, mNowLvAPage.CloseFunc, firstOpen), false);
		if ((mNowLvAPage.Page != EPage.NONE) && (mNowLvAPage.Page != page) && isSaveNow) {
			mPageStack.Push (mNowLvAPage);
		}
		TPageUnit newPageUnit = default (TPageUnit);
		newPageUnit.Page = page;
		newPageUnit.OpenFunc = openFunc;
		newPageUnit.CloseFunc = closeFunc;
		mNowLvAPage = newPageUnit;
		// Bottom, menu and quest-return pages drop all history, including the page just pushed.
		if (isBottomPage (mNowLvAPage.Page) ||
			isMenuPage (mNowLvAPage.Page) ||
			isReturnQuestPage (mNowLvAPage.Page)) {
			mPageStack.Clear ();
		}
	}
	/// <summary>
	/// Chooses the page to return to and starts nextLvAPage with it and the current page's close
	/// callback. A pageNum below 1 is treated as 1. With stack [HOME, X], current Y and pageNum 3,
	/// the count of 2 is below 3, so the result is HOME and the stack is cleared.
	/// </summary>
	public void closeLvAPage (int pageNum = 1)
	{
		TPageUnit prevPage = new TPageUnit (true);
		mBackFunc = backBtnFunc;
		mClickAction = null;
		if (pageNum < 1) {
			pageNum = 1;
		}
		// Expects a nonempty stack here, since Peek is called first. When the top entry is
		// EXPLORE_INFO, it pops until it pops a DEFENCE_STAGE entry or the stack is empty; the
		// chain below still runs.
		if (mNowLvAPage.Page == EPage.DEFENCE_STAGE) {
			prevPage = mPageStack.Peek ();
			if (prevPage.Page == EPage.EXPLORE_INFO) {
				while ((prevPage.Page != mNowLvAPage.Page) && (mPageStack.Count > 0)) {
					prevPage = mPageStack.Pop ();
				}
			}
		}
		// These targets are fixed: LOCAL goes to the world map (GLOBAL), and each quest-return
		// page goes to QUEST. Both clear the history.
		if (mNowLvAPage.Page == EPage.LOCAL) {
			prevPage = default (TPageUnit);
			prevPage.Page = EPage.GLOBAL;
			prevPage.OpenFunc = delegate {
				MonoSingleton<UI_WorldMap>.Inst.Show (true);
			};
			prevPage.CloseFunc = delegate {
				UISingleton<UI_WorldMap>.CloseAndDestroy ();
			};
			mPageStack.Clear ();
		} else if (isReturnQuestPage (mNowLvAPage.Page)) {
			prevPage = default (TPageUnit);
			prevPage.Page = EPage.QUEST;
			prevPage.OpenFunc = delegate {
				MonoSingleton<UI_QuestEntrance>.Inst.Show (true);
			};
			prevPage.CloseFunc = delegate {
				UISingleton<UI_QuestEntrance>.CloseAndDestroy ();
			};
			mPageStack.Clear ();
		} else if ((mNowLvAPage.Page == EPage.NONE) ||
				   isBottomPage (mNowLvAPage.Page) ||
				   isMenuPage (mNowLvAPage.Page) ||
				   (mPageStack.Count < pageNum)) {
			prevPage = default (TPageUnit);
			prevPage.Page = EPage.HOME;
			prevPage.OpenFunc = delegate {
				MonoSingleton<UI_Home>.Inst.Show (true);
			};
			prevPage.CloseFunc = delegate {
				UISingleton<UI_Home>.CloseAndDestroy ();
			};
			mPageStack.Clear ();
		} else {
			// Pops pageNum entries; the last one popped becomes the page shown.
			for (int count = 0; count < pageNum; count++) {
				prevPage = mPageStack.Pop ();
			}
		}
		mClosePageNum = 1;
		// The title comes from pageIdToString for the target page, not from any title stored in
		// the popped unit.
		CoroutineManager.StartCoroutineEx (nextLvAPage (pageIdToString (prevPage.Page), prevPage.OpenFunc, mNowLvAPage.CloseFunc, false), false);
		if ((prevPage.Page == EPage.GLOBAL) || (prevPage.Page == EPage.LOCAL)) {
			mBattleReturnKind = 0;
			mBattleReturnPage [0] = new TPageUnit {
				Page = prevPage.Page,
				OpenFunc = prevPage.OpenFunc,
				CloseFunc = prevPage.CloseFunc,
				TitleStr = pageIdToString (prevPage.Page)
			};
		}
		mNowLvAPage = prevPage;
	}
	/// <summary>
	/// Records the new B page and starts nextLvBPage with the previous B page's close callback. If
	/// the bar was hidden, it shows the bar and runs the current A page's open callback directly.
	/// For CITY, that A page is first taken from the battle-return slot, so a page with a non-NONE
	/// Page must have an OpenFunc.
	/// </summary>
	public void openLvBPage (EPage page, System.Action openFunc, System.Action closeFunc, string title = "")
	{
		mBackFunc = backBtnFunc;
		if (!Visible) {
			openMain ();
			if (page == EPage.CITY) {
				mPageStack.Clear ();
				mNowLvAPage = BattleReturnPage [BattleReturnKind];
			}
			if (mNowLvAPage.Page != EPage.NONE) {
				mNowLvAPage.OpenFunc ();
			}
		}
		if (page == EPage.CITY) {
			mCityTitle = title;
			CoroutineManager.StartCoroutineEx (nextLvBPage (mCityTitle, openFunc, mNowLvBPage.CloseFunc), false);
		} else {
			CoroutineManager.StartCoroutineEx (nextLvBPage (pageIdToString (page), openFunc, mNowLvBPage.CloseFunc), false);
		}
		mNowLvBPage = new TPageUnit {
			Page = page,
			OpenFunc = openFunc,
			CloseFunc = closeFunc
		};
	}
	/// <summary>
	/// The screen of the level B page: the chat screen while the chat page is open or closing, else
	/// this bar's own object.
	/// </summary>
	public GameObject LvB_CurPage {
		get {
			// The chat object is returned whenever a UI_Chat instance exists, even if mNowLvBPage
			// is another page.
			if (mNowLvBPage.Page == EPage.CHAT || MonoSingleton<UI_Chat>.IsExist)
				return MonoSingleton<UI_Chat>.Inst.gameObject;
			return gameObject;
		}
	}
	/// <summary>
	/// Clears mNowLvBPage at once so checks in the same frame see no overlay. The coroutine
	/// restores the A page's title and runs the old close callback.
	/// </summary>
	public void closeLvBPage ()
	{
		mBackFunc = backBtnFunc;
		CoroutineManager.StartCoroutineEx (nextLvBPage (pageIdToString (mNowLvAPage.Page), null, mNowLvBPage.CloseFunc), false);
		mNowLvBPage = new TPageUnit (true);
	}
	/// <summary>
	/// Records a B page with no transition and no callbacks run. For CITY, only the title text
	/// changes at once.
	/// </summary>
	public void setLvBPage (EPage page, System.Action openFunc, System.Action closeFunc, string title = "")
	{
		if (page == EPage.CITY) {
			mCityTitle = title;
			changePageTitleNoEff (mCityTitle);
		}
		mNowLvBPage = new TPageUnit {
			Page = page,
			OpenFunc = openFunc,
			CloseFunc = closeFunc
		};
	}
	/// <summary>
	/// Replaces the current A page with no transition, no push, and no close of the old page.
	/// </summary>
	public void setLvAPage (EPage page, System.Action openFunc, System.Action closeFunc, string title = "")
	{
		TPageUnit tPageUnit = default (TPageUnit);
		tPageUnit.Page = page;
		tPageUnit.OpenFunc = openFunc;
		tPageUnit.CloseFunc = closeFunc;
		mNowLvAPage = tPageUnit;
	}
	public void openMain ()
	{
		MonoSingleton<UI_MainTop>.Inst.Show (true);
		Show (true);
	}
	/// <summary>
	/// Runs the B then A close callbacks before destroying both bars. The static mNowLvAPage and
	/// stack keep their values for the next openMain.
	/// </summary>
	public void closeMain ()
	{
		if (mNowLvBPage.CloseFunc != null) {
			mNowLvBPage.CloseFunc ();
		}
		if (mNowLvAPage.CloseFunc != null) {
			mNowLvAPage.CloseFunc ();
		}
		UISingleton<UI_MainTop>.CloseAndDestroy ();
		UISingleton<UI_MainBottom>.CloseAndDestroy ();
	}
	public void SetChangePageBackFunc (System.Action setBackFunc)
	{
		mBackFunc = setBackFunc;
	}
	/// <summary>
	/// isText is passed on as nextPageTitle's black-screen switch.
	/// </summary>
	public void changePageTitle (string title, bool isText = false, System.Action actFunc = null, System.Action newBackFunc = null)
	{
		if (newBackFunc != null) {
			mBackFunc = newBackFunc;
		} else {
			mBackFunc = backBtnFunc;
		}
		CoroutineManager.StartCoroutineEx (nextPageTitle (title, isText, actFunc), false);
	}
	/// <summary>
	/// Changes the title text at once, with no lock, tween or wait.
	/// </summary>
	public void changePageTitleNoEff (string title)
	{
		mBackNameText.text = title;
	}
	public void ScreenLock (bool isLock)
	{
		GameObjectUtil.SetGobjActive (mScreenLock, isLock);
		mL2DLock.SetActive (isLock);
	}
	/// <summary>
	/// A count of zero or less hides a badge. For example, 3 unread mails plus 98 packages make
	/// 101, shown as "99+". The menu button's dot is shown while either badge is active.
	/// </summary>
	public void updateMenuHint ()				// 메인 메뉴 안의 hint 업데이트
	{
		if (!mLoadCompleteDone) return;
		if (GData.mUnreadFriendInviteCount <= 0) {
			mFriendHintObj.SetActive (false);
		} else {
			if (GData.mUnreadFriendInviteCount < 100) {
				mFriendHintLabel.text = GData.mUnreadFriendInviteCount.ToString ();
			} else {
				mFriendHintLabel.text = HINT_MAX;
			}
			mFriendHintObj.SetActive (true);
		}
		if (GData.PlayerUnreadMailCount + GData.PlayerPackageCount <= 0) {
			mMailHintObj.SetActive (false);
		} else {
			if (GData.PlayerUnreadMailCount + GData.PlayerPackageCount < 100) {
				mMailHintLabel.text = (GData.PlayerUnreadMailCount + GData.PlayerPackageCount).ToString ();
			} else {
				mMailHintLabel.text = HINT_MAX;
			}
			mMailHintObj.SetActive (true);
		}
		mMenuHintObj.SetActive (mFriendHintObj.activeSelf || mMailHintObj.activeSelf);
	}
	/// <summary>
	/// Uses the hour in server time, which is local time plus mServerClientTimeGap; for example,
	/// 09:30 local with a one-hour gap gives hour 10. Either condition turns the dot on.
	/// </summary>
	public void updateQuestHint ()				// 퀘스트 안의 hint 업데이트
	{
		if (!mLoadCompleteDone) return;
		bool active = false;
		if (GFunction.ChkStageAllClear (13)) {
			int hour = (System.DateTime.Now + GData.mServerClientTimeGap).Hour;
			if ((hour >= 10) && (GData.mPvpData.robAP > 0)) {
				active = true;
			}
		}
		if (GFunction.ChkStageAllClear (14) &&
			(GData.mIsPvPClassOpen == 1) &&
			(GData.mPvpData.classAP > 0)) {
			active = true;
		}
		mQuestHintObj.SetActive (active);
	}
	/// <summary>
	/// If already on SHOP, the entry type only switches the store's page and closes an open MENU
	/// overlay; it does nothing when the store is not visible. Only the Coin, Crystal and Menu
	/// entries run the one-shot action and reset UI_Home.
	/// </summary>
	public void OpenShop (EEntryType entryType)
	{
		if (!isEventAnimeDone) return;
		if (mNowLvAPage.Page == EPage.SHOP) {
			if (UISingleton<UI_Store>.ExistAndVisible) {
				MonoSingleton<UI_Store>.Inst.OpenPage (entryType, true);
				if (mNowLvBPage.Page == EPage.MENU) {
					closeLvBPage ();
				}
			}
			return;
		}
		if ((entryType == EEntryType.Coin) ||
			(entryType == EEntryType.Crystal) ||
			(entryType == EEntryType.Menu)) {
			doClickMainButtonAction ();
			UI_Home.ResetState ();
		}
		UISingleton<UI_CommonUI>.CloseAndDestroy ();
		UISingleton<UI_CharacterInfomation>.CloseAndDestroy ();
		UI_EqForging.UIState = 0;
		openLvAPage (EPage.SHOP, delegate {
			MonoSingleton<UI_Store>.Inst.OpenPage (entryType, false);
		}, delegate {
			UISingleton<UI_Store>.CloseAndDestroy ();
		}, GFunction.GetEntryTitle (entryType), true, 1);
	}
	/// <summary>
	/// Toggles the first child of the top bar and of this bar, so both bar objects stay active
	/// while their content is hidden.
	/// </summary>
	public void OpenCloseUI (bool swi)
	{
		GameObjectUtil.SetGobjActive (MonoSingleton<UI_MainTop>.Inst.gameObject.transform.GetChild (0).gameObject, swi);
		GameObjectUtil.SetGobjActive (base.gameObject.transform.GetChild (0).gameObject, swi);
	}
	/// <summary>
	/// Ignores any page except LOCAL and FRONTIER_MAP. It is static, so it can be called while the
	/// bar does not exist, and openLvBPage reads the slot later for CITY.
	/// </summary>
	public static void setBattleReturnPage (int kind, EPage page, System.Action openFunc, System.Action closeFunc, string title)
	{
		if ((page != EPage.LOCAL) && (page != EPage.FRONTIER_MAP)) return;
		mBattleReturnKind = kind;
		mBattleReturnPage [kind] = new TPageUnit {
			Page = page,
			OpenFunc = openFunc,
			CloseFunc = closeFunc,
			TitleStr = title
		};
	}
	/// <summary>
	/// Stores the action that the next main-button press, or back when isBack is true, runs once.
	/// </summary>
	public void setClickMainButtonAction (bool isBack, System.Action clickAction)
	{
		mIsBackAction = isBack;
		mClickAction = clickAction;
	}
	/// <summary>
	/// Resets both return slots but leaves mBattleReturnKind as it was.
	/// </summary>
	public static void ClearQuestPage ()
	{
		for (int index = 0; index < mBattleReturnPage.Length; index++) {
			mBattleReturnPage [index] = new TPageUnit (true);
		}
	}
	public static void ClearPageStack ()
	{
		mPageStack.Clear ();
	}
	/// <summary>
	/// Shows the gacha badge only when GFunction.GetBit0_7 gives 0 for index 0 of the saved byte.
	/// </summary>
	public void SetGachaHint (byte aSave)
	{
		byte nomalFreeGachaGuide = (byte)GFunction.GetBit0_7 (aSave, 0);
		GameObjectUtil.SetGobjActive (mGachaHintObj, nomalFreeGachaGuide == 0);
	}
	/// <summary>
	/// A page shown from a screen: the page's own object and the screen it was opened from.
	/// </summary>
	public struct SEvtShow
	{
		public GameObject objCurrent;
		public GameObject objOpen;
	}
}

/// <summary>
/// Holds the address opened by clickedB11; it is read from RMSGlobal on each access rather than
/// stored.
/// </summary>
public static class XDevelopSetting
{
	// The contract page is a page of the data server's (the setting DataServerIP.txt), as UI_Invite's pictures are.
	public static string SPECIAL_CONTRACT_DETAIL_URL { get { return RMSGlobal.GetDataServerUrl(); } }
}
