/*
 * Prepares the home screen once its prefab has loaded, and declares the constants and state the
 * home screen shares. OnLoadComplete finds each needed child object by name, caches its
 * components, sets NGUI draw depths and records authored positions and timings. It hides the
 * optional widgets and attaches click, drag and centering handlers. It builds the panel arrays so
 * that index i matches the child object ending in _i. Initialize runs only after every lookup here
 * has been stored in a field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Runtime.CompilerServices;

public partial class UI_Home : UISingleton<UI_Home> 
{
	private const float TALK_DISPLAY_TIME = 10.5f;
	private const float MESSAGE_STEP_GAP = 0.080f;
	private const float MENU_DISPLAY_TRANSITION_TIME = 0.5f;
	private const float MENU_DISPLAY_TRANSITION_TIME_2 = 0.2f;
	private const float MENU_DISPLAY_DELAY_TIME = 0.05f;
	/// <summary>
	/// Vector3 is a struct, so it cannot be a C# const; static readonly builds it once and shares
	/// it across the class.
	/// </summary>
	private static readonly Vector3 MENU_HIDE_POS = new Vector3(-400f, 0f, 0f);
	private static readonly Vector3 MENU_SHOW_ROT = Vector3.zero;
	private const int BACKBUTTON_NAME = 39900;
	// UI string ids of the room names (+ scene) and of the sub menu buttons (+ scene * 10 + button).
	private const int FACILITY_NAME_UISTR = 9000;
	private const int MENU0_NAME_UISTR = 9100;
	private const int MENU1_NAME_UISTR = 9300;

	// Main menu panels: 0 lounge, 1 info center, 2 laboratory, 3 infirmary, 4 guild.
	private byte[] FACILITY_ACTIVE_STATE = new byte[5];
	// Sub menu buttons per main panel (0, 1 shown; other values hidden).
	private byte[,] FACILITY_FUNTION_ACTIVE_STATE = new byte[5, 6] {
		{ 1, 1, 1, 1, 1, 1 },
		{ 1, 1, 1, 1, 1, 1 },
		{ 1, 1, 1, 1, 1, 1 },
		{ 1, 1, 1, 1, 1, 1 },
		{ 1, 1, 1, 1, 1, 1 },
	};
	private static readonly byte[] SECRET_CODE = new byte[] { 0, 1, 2, 3 };

	/// <summary>
	/// Static, so the value belongs to the type rather than to one UI_Home instance and survives as
	/// long as the type does; it starts as EHomeScene.None.
	/// </summary>
	private static EHomeScene mStateSave = EHomeScene.None;
	/// <summary>
	/// Also static and built once, with the constructor argument true, when the type is
	/// initialised.
	/// </summary>
	private static TCharacterData mMoraleChar = new TCharacterData(true);

	/// <summary>
	/// Static delegates start as null and are shared by every instance; OnLoadComplete assigns none
	/// of them.
	/// </summary>
	private static Action sOpenBattleSetting, sCloseBattleSetting, sOpenMaker, sCloseMaker, sOpenExploreBattleSetting, sCloseExploreBattleSetting, sOpenCharacterStrengthen, sCloseCharacterStrengthen, sOpenPvpReportPage2, sClosePvpReportPage2, sOpenEqEnhance, sCloseEqEnhance, sOpenCharacterStarUp, sCloseCharacterStarUp, sOpenEqMachining, sCloseEqMachining, sOpenMoraleBag, sCloseMoraleBag, sOpenEqForging, sCloseEqForging, sOpenExploreTeamHelp, sCloseExploreTeamHelp, sOpenSellCharacterBag, sCloseSellCharacterBag, sOpenSellWaoBag, sCloseSellWaoBag;
	private static Action sOpenExploreBattleSettingFromPage, sCloseExploreBattleSettingFromPage;

	private bool mInitailized;
	private bool isLoading;
	private EHomeScene mNowScene;
	private EHomeScene mLastScene;
	private THometownData mHomeData;
	private THometownTalkData mTalkData;
	private TTalkMessage mCurrentTalkMessage;
	private string mTalkCharNameCache;

	/// <summary>
	/// The component references below stay null until OnLoadComplete has run.
	/// </summary>
	private Camera mLive2DCamera;
	private L2DRender mLive2DRender;
	private L2DTouch mTouch;
	private Transform mLive2DRoot;
	/// <summary>
	/// mL2DShowPos and mL2DHidePos are the two local positions the Live2D root is placed between;
	/// both are read from the scene at load.
	/// </summary>
	private Vector3 mL2DShowPos;
	private Vector3 mL2DHidePos;
	private float mL2DSlideInTime;
	private float mL2DSlideOutTime;
	/// <summary>
	/// Allocated empty at the end of OnLoadComplete and keyed by a ushort.
	/// </summary>
	private Dictionary<ushort, L2DModel> mL2DDic;
	private L2DModel mLive2DCurrent;
	private L2DModel mLive2DModelMain;
	private L2DModel mLive2DModelLounge;
	private L2DModel mLive2DModelInfoCenter;
	private L2DModel mLive2DModelLaboratory;
	private L2DModel mLive2DModelInfirmary;
	private L2DModel mLive2DModelMorale;
	private T2DModel mTouch2DModelMorale;
	private L2DCharacterizedModel mSkinshipAi;
	private bool mIsT2D;

	private UITexture mBackground;
	private Texture mMainBg;
	private Texture mLoungeBg;
	private Texture mInfoCenterBg;
	private Texture mLaboratoryBg;
	private Texture mInfirmaryBg;
	private float mBackgroundOutTimer;
	private float mBackgroundInTimer;

	private UISprite mTalkPanel;
	private UILabel mTalkPanelName;
	private UILabel mTalkPanelWord;
	private bool mTalkBoxFunction;
	private float mTalkDisplayTimer;
	private float mVoice2Timer;
	private float mL2DForcePlayTime;
	private float mL2DBlushTimer;
	private float mCharSlideInTimer;
	private float mCharSlideOutTimer;
	private int OppaiContinueTouchCount;
	private string mStringToShow;
	private int mStringNowStartIndex;
	private int mStringNowShowIndex;
	private float mStringStepTimer;
	private bool mIsSkipStepping;

	/// <summary>
	/// Parallel arrays sized 5 in OnLoadComplete; index i refers to UI_LeftMenuPanel_i throughout.
	/// </summary>
	private UIButton[] mLeftMenuPanelAy;
	private UISprite[] mLeftMenuSpriteAy;
	private Vector3[] mLeftMenuOriginalPosAy;
	private UISprite[] mLeftMenuIconAy;
	private UILabel[] mLeftMenuLabelAy;
	private Tween[] mLeftMenuTweenAy;
	private BoxCollider[] mLeftMenuColliderAy;
	private GameObject mLeftMenuHint_0;
	private GameObject mLeftMenuHint_1;
	private GameObject mLeftMenuHint_4;
	private UIPanel mLeftMenuBackPanel;
	private UIButton mLeftMenuBackButton;
	private UISprite mLeftMenuBackSprite;
	private UILabel mLeftMenuBackLabel;
	private UISprite mLeftMenuBackIcon;
	private BoxCollider mLeftMenuBackCollider;
	private Tweener mLeftMenuBackTween;

	/// <summary>
	/// Parallel arrays sized 6, index i matching UI_LeftMenu0_Button_i.
	/// </summary>
	private UIScrollView mLeftMenu0Panel;
	private BoxCollider mLeftMenu0BackPanel;
	private UIButton[] mLeftMenu0ButtonAy;
	private UISprite[] mLeftMenu0SpriteAy;
	private Vector3[] mLeftMenu0OriginalPosAy;
	private UILabel[] mLeftMenu0LabelAy;
	private Tween[] mLeftMenu0TweenAy;
	private BoxCollider[] mLeftMenu0ColliderAy;
	private GameObject mLeftMenu0_4HintObj;
	private UILabel mLeftMenu0_4HintLabel;

	/// <summary>
	/// Parallel arrays sized 8, index i matching UI_LeftMenu1_Button_i.
	/// </summary>
	private UIScrollView mLeftMenu1Panel;
	private BoxCollider mLeftMenu1BackPanel;
	private UIButton[] mLeftMenu1ButtonAy;
	private UISprite[] mLeftMenu1SpriteAy;
	private Vector3[] mLeftMenu1OriginalPosAy;
	private UILabel[] mLeftMenu1LabelAy;
	private Tween[] mLeftMenu1TweenAy;
	private BoxCollider[] mLeftMenu1ColliderAy;

	private int mMenuState;
	private int mMenu0State;
	private int mMenu1State;
	private float mMenuDisplayTimer;
	private float mMenu0SlideTimer;
	private float mMenu1SlideTimer;
	private bool mMenuLocked;
	private bool mIsJumpMenu;
	private bool mIsCheckPackage;
	private int mCurrentSelection;
	private int mCurrentSelection0;
	private int mCurrentSelection1;
	private int mStartTweenIndex;
	private int mStartTweenIndex1;
	private int mSecretCodeProgress;
	private ushort mLive2DDataIdx;
	// The Live2D character that the home screen shows in its rooms.
	private L2DModel mLive02 { get { return mLive2DCurrent; } }
	private bool mIsSkipChangeTitle;
	private byte mClickConnectBattleBtn;

	private BoxCollider mGiftBoxCollider;
	private GameObject mGiftBoxHint;
	private UILabel mGiftBoxHintLabel;

	private GameObject mClassMainObj;
	private UILabel mClassTitleLabel;
	private UILabel mClassApLabel;
	private UILabel mClassRankLabel;
	private UILabel mClassPointLabel;
	private UILabel mClassWinLabel;
	private UILabel mClassLoseLabel;
	private GameObject mClassTimeObj;
	private UILabel mClassTimeTitleLabel;
	private UILabel mClassTimeLabel;

	private GameObject mMoraleRoot;
	private Vector3 mMoraleOriginalPos;
	private Tweener mMoraleTween;
	private UILabel mSearchTimeL;
	private BoxCollider mMoraleStartBtn;
	private UISprite mMoraleKizunaSprite;
	private UISprite mMoraleMoraleSprite;
	private UILabel mMoraleCharNameLabel;
	private UILabel mMoraleKizunaLabel;
	private UILabel mMoraleMoraleLabel;
	private UILabel mMoraleCountLabel;
	private BoxCollider mMoraleScreenBtn;
	private TChatRoutineData mMoraleData;
	private List<TActionRoutineItem> mActionRoutine;
	private float mActionRoutineTimer;

	private GameObject mSkinshipInfoRoot;
	private UILabel mSkinshipTimeLabel;
	private UISprite mSkinshipSatisfyBar;
	private GameObject mSkinshipMask;
	private BoxCollider mSkinshipHelpBtn;
	private bool mIsInSkinship;
	private float mSkinshipTimer;
	private byte mSkinshipResSave;
	private ParticleSystem mHappyEf;
	private ParticleSystem mNoEf;
	private ParticleSystem mSkinshipStartEf;
	private ParticleSystem mSkinshipEndEf;
	private ParticleSystem mSkinshipSuccEf;
	private ParticleSystem mSkinshipSweetPointEf;
	private float mHappyEfSoundPlayTime;
	private float mNoEfSoundPlayTime;

	private GameObject mChatHintObj;
	private GameObject mChatMsgObj;
	private UILabel mMsgNumLabel;

	private GameObject mConnectBattleObj;
	private UILabel mConnectBattleApResTimeLabel;
	private UISprite mConnectBattleApSprite;

	private GameObject mBannerRoot;
	private UIScrollView mBannerScrollView;
	private BoxCollider[] mBannerTabAy;
	private UISprite[] mBannerTabSpriteAy;
	private UITexture[] mBannerScrollViewContentAy;
	private BoxCollider[] mBannerScrollViewContentColliderAy;
	private UITexture mBannerScrollViewContentLeftWrap;
	private UITexture mBannerScrollViewContentRightWrap;
	private List<TBannerData> mBannerDataList;
	private int mCurrentBannerCount;
	private int mCurrentBannerIdx;
	private float mAutoScrollTimer;
	private bool mIsWrap;
	private bool mIsBannerScrollViewMoving;

	private BoxCollider mFirstWeekBonusBtn;
	private GameObject mFirstWeekBonusHint;
	private UILabel mFirstWeekBonusHintLabel;
	private UILabel mFirstWeekBonusDayLabel;
	private GameObject mFirstWeekBonusBox1;
	private GameObject mFirstWeekBonusBox2;
	private bool mIsUpdateFirstWeekBonus;
	private bool mIsShowFirstWeekBonus;

	private BoxCollider mEventEntryBtn;
	private GameObject mEventEntryHint;
	private UILabel mEventEntryHintLabel;
	private GameObject mEventEntry1;
	private GameObject mEventEntry2;

	private GameObject mBtnFirstChargeObj;
	private GameObject mFirstChargeHintObj;

	private UIButton mPayBagBtn;
	private UILabel mPayBagTimeL;
	private GameObject mPayBagEventHint;

	private GameObject mShortCutIconBackSprite;

	/// <summary>
	/// NoInlining keeps the JIT from inlining this method into its callers, so it always runs as
	/// its own call frame.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnLoadComplete()
	{
		// The camera is found by child name, and an L2DRender is added to its GameObject at
		// runtime. Each call to this method adds one more component.
		mLive2DCamera = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Live2DCamera").GetComponent<Camera> ();
		mLive2DRender = mLive2DCamera.gameObject.AddComponent<L2DRender> ();
		// L2DTouch is added to the home screen's own GameObject rather than to the camera.
		mTouch                  = gameObject.AddComponent<L2DTouch> ();
		mBackground                             = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Tex").GetComponent<UITexture>();
		mLive2DRoot = GameObjectUtil.FindChildGameObjectByName (gameObject, "Camera_Position").transform;
		// The authored local position of Camera_Position becomes the shown position. It is read
		// here at load, before any slide has moved the root.
		mL2DShowPos = mLive2DRoot.localPosition;

		// The hide marker's transform doubles as data. Its localPosition is the hidden position,
		// and its scale carries timings: scale x is the slide-in time and scale y the slide-out
		// time. A marker scaled (0.3, 0.2, 1) gives 0.3 for sliding in and 0.2 for sliding out;
		// scale z is not read.
		Transform hidePosRoot   = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Live2DHidePos").transform;
		mL2DHidePos             = hidePosRoot.localPosition;
		mL2DSlideInTime         = hidePosRoot.localScale.x;
		mL2DSlideOutTime        = hidePosRoot.localScale.y;

		mTalkPanel                              = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_TalkFinal_Panel").GetComponent<UISprite>();
		// The name and word labels are looked up inside the talk panel, not from the root, so
		// these child names only need to be unique under UI_TalkFinal_Panel.
		mTalkPanelName                          = GameObjectUtil.FindChildGameObjectByName (mTalkPanel.gameObject, "UI_Title_Label").GetComponent<UILabel>();
		mTalkPanelWord                          = GameObjectUtil.FindChildGameObjectByName (mTalkPanel.gameObject, "UI_Word_Label").GetComponent<UILabel>();

		// Five main panels. The tween slots are allocated here but left null.
		mLeftMenuPanelAy    	= new UIButton [5];
		mLeftMenuSpriteAy   	= new UISprite [5];
		mLeftMenuOriginalPosAy  = new Vector3[5];
		mLeftMenuIconAy     	= new UISprite [5];
		mLeftMenuLabelAy = new UILabel[5];
		mLeftMenuTweenAy    	= new Tween[5];
		mLeftMenuColliderAy 	= new BoxCollider[5];
		for (int i = 0; i < 5; i++) 
		{
			mLeftMenuPanelAy[i]  				= GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_LeftMenuPanel_" + i).GetComponent<UIButton>();
			mLeftMenuSpriteAy[i] 			= GameObjectUtil.FindChildGameObjectByName (mLeftMenuPanelAy[i].gameObject, "UI_Sprite").GetComponent<UISprite>();
			// NGUI draws higher depths above lower ones within a panel. Sprite 14, label 15 and
			// icon 16 stack the icon on top, above the back button (11 to 13) and the sub menu
			// buttons (11 and 12).
			mLeftMenuSpriteAy[i].depth		= 14;
			mLeftMenuIconAy[i] 			= GameObjectUtil.FindChildGameObjectByName (mLeftMenuPanelAy[i].gameObject, "UI_Icon").GetComponent<UISprite>();
			mLeftMenuIconAy[i].depth		= 16;
			mLeftMenuLabelAy[i] = GameObjectUtil.FindChildGameObjectByName (mLeftMenuPanelAy [i].gameObject, "UI_Label"	).GetComponent<UILabel> ();
			mLeftMenuLabelAy[i].depth		= 15;
			// Each button's original local position is captured here at load, before anything has
			// moved it.
			mLeftMenuOriginalPosAy[i] 		= mLeftMenuPanelAy[i].transform.localPosition;
			mLeftMenuColliderAy[i] 		= mLeftMenuPanelAy[i].GetComponent<BoxCollider>();
		}
		// Each main panel gets its own handler, so the order of these five lines must match the
		// panel indices 0 to 4.
		UIEventListener.Get (mLeftMenuPanelAy[0].gameObject).onClick = OnClickMenuMain0;
		UIEventListener.Get (mLeftMenuPanelAy[1].gameObject).onClick = OnClickMenuMain1;
		UIEventListener.Get (mLeftMenuPanelAy[2].gameObject).onClick = OnClickMenuMain2;
		UIEventListener.Get (mLeftMenuPanelAy[3].gameObject).onClick = OnClickMenuMain3;
		UIEventListener.Get (mLeftMenuPanelAy[4].gameObject).onClick = OnClickMenuMain4;
		// Only panels 0, 1 and 4 have a hint icon looked up; each is hidden straight away so that
		// it starts invisible.
		mLeftMenuHint_0     	= GameObjectUtil.FindChildGameObjectByName (mLeftMenuPanelAy [0].gameObject, "UI_EventIconTemp");
		GameObjectUtil.SetGobjActive (mLeftMenuHint_0.gameObject, false);
		mLeftMenuHint_1     	= GameObjectUtil.FindChildGameObjectByName (mLeftMenuPanelAy [1].gameObject, "UI_EventIconTemp");
		GameObjectUtil.SetGobjActive (mLeftMenuHint_1.gameObject, false);
		mLeftMenuHint_4     	= GameObjectUtil.FindChildGameObjectByName (mLeftMenuPanelAy [4].gameObject, "UI_EventIconTemp");
		GameObjectUtil.SetGobjActive (mLeftMenuHint_4.gameObject, false);

		// The gift box hint label is found inside the hint object before the hint is hidden.
		mGiftBoxCollider = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_GiftBox").GetComponent<BoxCollider>();
		mGiftBoxHint = GameObjectUtil.FindChildGameObjectByName (mGiftBoxCollider.gameObject, "UI_EventIconTemp");
		mGiftBoxHintLabel = GameObjectUtil.FindChildGameObjectByName (mGiftBoxHint, "UI_Label").GetComponent<UILabel>();
		GameObjectUtil.SetGobjActive (mGiftBoxHint, false);
		// The gift box and its hint both start hidden. Its click handler is still attached, so the
		// box responds as soon as it is shown again.
		GameObjectUtil.SetGobjActive (mGiftBoxCollider.gameObject, false);
		UIEventListener.Get (mGiftBoxCollider.gameObject).onClick = OnClickGiftBox;

		// The back button lives under its own UIPanel. Its sprite, label and icon get depths 11,
		// 12 and 13, so the icon draws above the label and the label above the sprite.
		mLeftMenuBackPanel = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_LeftMenuBack_Panel").GetComponent<UIPanel>();
		mLeftMenuBackButton = GameObjectUtil.FindChildGameObjectByName (mLeftMenuBackPanel.gameObject, "UI_LeftMenuBack_Button").GetComponent<UIButton>();
		mLeftMenuBackSprite = GameObjectUtil.FindChildGameObjectByName (mLeftMenuBackButton.gameObject, "UI_Sprite").GetComponent<UISprite>();
		mLeftMenuBackSprite.depth = 11;
		mLeftMenuBackLabel = GameObjectUtil.FindChildGameObjectByName (mLeftMenuBackButton.gameObject, "UI_Label").GetComponent<UILabel>();
		mLeftMenuBackLabel.depth = 12;
		mLeftMenuBackIcon = GameObjectUtil.FindChildGameObjectByName (mLeftMenuBackButton.gameObject, "UI_Label_Icon").GetComponent<UISprite>();
		mLeftMenuBackIcon.depth = 13;
		mLeftMenuBackCollider = mLeftMenuBackButton.GetComponent<BoxCollider>();
		UIEventListener.Get (mLeftMenuBackButton.gameObject).onClick = OnClickMenuBack;

		// Menu 0 finds UI_ScrollView and UI_BackPanel by searching from the root. Menu 1 below
		// uses the same two child names but searches inside UI_LeftMenu1 to reach its own copies.
		mLeftMenu0Panel         = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_ScrollView").GetComponent<UIScrollView>();
		mLeftMenu0BackPanel     = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_BackPanel").GetComponent<BoxCollider>();
		// Six sub menu buttons, each looked up from the root by its indexed name
		// UI_LeftMenu0_Button_i.
		mLeftMenu0ButtonAy      = new UIButton[6];
		mLeftMenu0SpriteAy      = new UISprite[6];
		mLeftMenu0OriginalPosAy = new Vector3[6];
		mLeftMenu0LabelAy       = new UILabel[6];
		mLeftMenu0TweenAy = new Tween[6];
		mLeftMenu0ColliderAy    = new BoxCollider[6];
		// Sprite depth 11 and label depth 12 put each label over its button sprite, below the main
		// panels' 14 to 16.
		for (int i = 0; i < 6; i++) 
		{
			mLeftMenu0ButtonAy[i]    = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_LeftMenu0_Button_" + i).GetComponent<UIButton>();
			mLeftMenu0SpriteAy[i] 	= GameObjectUtil.FindChildGameObjectByName (mLeftMenu0ButtonAy[i].gameObject, "UI_Sprite").GetComponent<UISprite>();
			mLeftMenu0SpriteAy[i].depth = 11;
			mLeftMenu0LabelAy[i] 	= GameObjectUtil.FindChildGameObjectByName (mLeftMenu0ButtonAy[i].gameObject, "UI_Label"	).GetComponent<UILabel>	 ();
			mLeftMenu0LabelAy[i].depth = 12;
			mLeftMenu0OriginalPosAy[i] = mLeftMenu0ButtonAy[i].transform.localPosition;
			mLeftMenu0ColliderAy[i] = mLeftMenu0ButtonAy[i].GetComponent<BoxCollider>();
		}
		// One handler per sub button; this order maps button index to handler.
		UIEventListener.Get (mLeftMenu0ButtonAy[0].gameObject).onClick = OnClickMenu0_0;
		UIEventListener.Get (mLeftMenu0ButtonAy[1].gameObject).onClick = OnClickMenu0_1;
		UIEventListener.Get (mLeftMenu0ButtonAy[2].gameObject).onClick = OnClickMenu0_2;
		UIEventListener.Get (mLeftMenu0ButtonAy[3].gameObject).onClick = OnClickMenu0_3;
		UIEventListener.Get (mLeftMenu0ButtonAy[4].gameObject).onClick = OnClickMenu0_4;
		UIEventListener.Get (mLeftMenu0ButtonAy[5].gameObject).onClick = OnClickMenu0_5;
		// Unlike the main panel hints, this hint for sub button 4 is cached with its label but is
		// not hidden here.
		mLeftMenu0_4HintObj = GameObjectUtil.FindChildGameObjectByName (mLeftMenu0ButtonAy[4].gameObject, "UI_EventIconTemp");
		mLeftMenu0_4HintLabel = GameObjectUtil.FindChildGameObjectByName (mLeftMenu0_4HintObj, "UI_Label").GetComponent<UILabel>();

		// UI_LeftMenu1 is looked up twice, once for each nested search.
		mLeftMenu1Panel         = GameObjectUtil.FindChildGameObjectByName (GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_LeftMenu1"), "UI_ScrollView").GetComponent<UIScrollView>();
		mLeftMenu1BackPanel     = GameObjectUtil.FindChildGameObjectByName (GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_LeftMenu1"), "UI_BackPanel").GetComponent<BoxCollider>();
		// All eight buttons of menu 1 are cached with their sprites, labels, positions and
		// colliders; click handlers are attached to indices 0 to 5 below.
		mLeftMenu1ButtonAy      = new UIButton[8];
		mLeftMenu1SpriteAy      = new UISprite[8];
		mLeftMenu1OriginalPosAy = new Vector3[8];
		mLeftMenu1LabelAy       = new UILabel[8];
		mLeftMenu1TweenAy = new Tween[8];
		mLeftMenu1ColliderAy    = new BoxCollider[8];
		for (int i = 0; i < 8; i++) 
		{
			mLeftMenu1ButtonAy[i]    = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_LeftMenu1_Button_" + i).GetComponent<UIButton>();
			mLeftMenu1SpriteAy[i]    = GameObjectUtil.FindChildGameObjectByName (mLeftMenu1ButtonAy[i].gameObject, "UI_Sprite").GetComponent<UISprite>();
			mLeftMenu1SpriteAy[i].depth = 11;
			mLeftMenu1LabelAy[i]     = GameObjectUtil.FindChildGameObjectByName (mLeftMenu1ButtonAy[i].gameObject, "UI_Label").GetComponent<UILabel>();
			mLeftMenu1LabelAy[i].depth = 12;
			mLeftMenu1OriginalPosAy[i] = mLeftMenu1ButtonAy[i].transform.localPosition;
			mLeftMenu1ColliderAy[i]  = mLeftMenu1ButtonAy[i].GetComponent<BoxCollider>();
		}
		UIEventListener.Get (mLeftMenu1ButtonAy[0].gameObject).onClick = OnClickMenu1_0;
		UIEventListener.Get (mLeftMenu1ButtonAy[1].gameObject).onClick = OnClickMenu1_1;
		UIEventListener.Get (mLeftMenu1ButtonAy[2].gameObject).onClick = OnClickMenu1_2;
		UIEventListener.Get (mLeftMenu1ButtonAy[3].gameObject).onClick = OnClickMenu1_3;
		UIEventListener.Get (mLeftMenu1ButtonAy[4].gameObject).onClick = OnClickMenu1_4;
		UIEventListener.Get (mLeftMenu1ButtonAy[5].gameObject).onClick = OnClickMenu1_5;

		// The match info labels are read through ComponentUtil by child name under UI_Main.
		// Title_Label is looked up under UI_Main here and again under UI_2Main below, and each
		// lookup is scoped to its own parent.
		mClassMainObj 			= GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Main");
		mClassTitleLabel 		= ComponentUtil.GetChildComponentByName<UILabel> (mClassMainObj, "Title_Label");
		mClassApLabel 			= ComponentUtil.GetChildComponentByName<UILabel> (mClassMainObj, "UI_Title_Label");
		mClassRankLabel 		= ComponentUtil.GetChildComponentByName<UILabel> (mClassMainObj, "Ranking_Label");
		mClassPointLabel 		= ComponentUtil.GetChildComponentByName<UILabel> (mClassMainObj, "Point_Label");
		mClassWinLabel 			= ComponentUtil.GetChildComponentByName<UILabel> (mClassMainObj, "Win_Label");
		mClassLoseLabel 		= ComponentUtil.GetChildComponentByName<UILabel> (mClassMainObj, "Lose_Label");

		// UI_2Main holds the separate title and time labels.
		mClassTimeObj 			= GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_2Main");
		mClassTimeTitleLabel 	= ComponentUtil.GetChildComponentByName<UILabel> (mClassTimeObj, "Title_Label");
		mClassTimeLabel 		= ComponentUtil.GetChildComponentByName<UILabel> (mClassTimeObj, "UI_Label");

		mMoraleRoot 			= GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Synthesis");
		// The morale panel's local position is recorded at load, before anything has moved the
		// panel.
		mMoraleOriginalPos		= mMoraleRoot.transform.localPosition;
		mSearchTimeL = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_SearchTime_Label").GetComponent<UILabel>();
		// The start button is found under UI_Event_Panel from the root, not under UI_Synthesis
		// like the other morale widgets.
		mMoraleStartBtn = GameObjectUtil.FindChildGameObjectByName (GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Event_Panel"), "UI_EVENT_START_BTN_Collider").GetComponent<BoxCollider>();
		// The kizuna and morale sprites each sit one level deeper, under UI_Event_Right_Part and
		// UI_Morale_Obj.
		mMoraleKizunaSprite = GameObjectUtil.FindChildGameObjectByName (GameObjectUtil.FindChildGameObjectByName (mMoraleRoot.gameObject, "UI_Event_Right_Part"), "UI_Kizuna_Sprite").GetComponent<UISprite>();
		mMoraleMoraleSprite = GameObjectUtil.FindChildGameObjectByName (GameObjectUtil.FindChildGameObjectByName (mMoraleRoot.gameObject, "UI_Morale_Obj"), "UI_Sprite_Decoration_09").GetComponent<UISprite>();
		mMoraleCharNameLabel = GameObjectUtil.FindChildGameObjectByName (mMoraleRoot.gameObject, "UI_CharName_Label").GetComponent<UILabel>();
		mMoraleKizunaLabel = GameObjectUtil.FindChildGameObjectByName (mMoraleRoot.gameObject, "UI_Kizuna_Label").GetComponent<UILabel>();
		mMoraleMoraleLabel = GameObjectUtil.FindChildGameObjectByName (mMoraleRoot.gameObject, "UI_Morale_Label").GetComponent<UILabel>();
		mMoraleCountLabel = GameObjectUtil.FindChildGameObjectByName (mMoraleRoot.gameObject, "UI_Countdown_Label").GetComponent<UILabel>();
		mMoraleScreenBtn = GameObjectUtil.FindChildGameObjectByName (mMoraleRoot.gameObject, "UI_ScreenBtn_Collider").GetComponent<BoxCollider>();

		// The satisfaction bar's front sprite is found through the UI_Satisfaction_Bar parent.
		mSkinshipInfoRoot = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_SkinshipInfo");
		mSkinshipTimeLabel = GameObjectUtil.FindChildGameObjectByName (mSkinshipInfoRoot.gameObject, "UI_Time_Label").GetComponent<UILabel>();
		mSkinshipSatisfyBar = GameObjectUtil.FindChildGameObjectByName (GameObjectUtil.FindChildGameObjectByName (mSkinshipInfoRoot.gameObject, "UI_Satisfaction_Bar"), "UI_Sprite_SatisfactionFront").GetComponent<UISprite>();
		mSkinshipMask = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_MaskTTTT");
		// All skinship widgets start hidden: the info root, the time label, the bar and the mask
		// are each turned off separately.
		GameObjectUtil.SetGobjActive (mSkinshipInfoRoot, false);
		GameObjectUtil.SetGobjActive (mSkinshipTimeLabel.gameObject, false);
		GameObjectUtil.SetGobjActive (mSkinshipSatisfyBar.gameObject, false);
		GameObjectUtil.SetGobjActive (mSkinshipMask, false);
		// The help button also starts hidden, but it is wired to OnClickSkinshipHelpBtn so it
		// works once shown.
		mSkinshipHelpBtn = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Sp_Icon_04_Btn").GetComponent<BoxCollider>();
		GameObjectUtil.SetGobjActive (mSkinshipHelpBtn.gameObject, false);
		UIEventListener.Get (mSkinshipHelpBtn.gameObject).onClick = OnClickSkinshipHelpBtn;

		UIEventListener.Get (mMoraleStartBtn.gameObject).onClick = OnClickMoraleStartBtn;
		UIEventListener.Get (mMoraleScreenBtn.gameObject).onClick = OnClickMoraleScreenBtn;
		// Disabling the BoxCollider component stops the screen button from receiving clicks while
		// its GameObject stays active. The handler attached above only fires after the collider is
		// enabled again.
		mMoraleScreenBtn.enabled = false;

		// The action routine list starts empty.
		mActionRoutine          = new List<TActionRoutineItem> ();

		mChatHintObj = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Chat");
		// The handler is passed by name as a string, so renaming OnClickChatBtn is not caught by
		// the compiler.
		AddClickEvent (mChatHintObj, this, "OnClickChatBtn", "UI_Chat_Collider");
		mChatMsgObj = GameObjectUtil.FindChildGameObjectByName (mChatHintObj, "UI_EventIcon");
		mMsgNumLabel = GameObjectUtil.FindChildGameObjectByName (mChatMsgObj, "UI_Label").GetComponent<UILabel>();
		// The chat widget is hidden only after its message icon and count label have been found.
		mChatHintObj.SetActive(false);

		// Six particle systems are cached by child name; none are started here.
		mHappyEf = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_LoveHeart").GetComponent<ParticleSystem>();
		mNoEf = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_No").GetComponent<ParticleSystem>();
		mSkinshipStartEf = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Kirakira").GetComponent<ParticleSystem>();
		mSkinshipEndEf = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Melt").GetComponent<ParticleSystem>();
		mSkinshipSuccEf = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Yeah").GetComponent<ParticleSystem>();
		mSkinshipSweetPointEf = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Lvup_Effect").GetComponent<ParticleSystem>();

		// The remaining-time label and the sprite are scoped under UI_ConnectBattleAP; the sprite
		// is one level deeper, under UI_ConnectBattleAP_Sprite.
		mConnectBattleObj       = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_ConnectBattleAP");
		mConnectBattleApResTimeLabel = ComponentUtil.GetChildComponentByName<UILabel> (mConnectBattleObj, "UI_Time_Label");
		mConnectBattleApSprite = ComponentUtil.GetChildComponentByName<UISprite> (GameObjectUtil.FindChildGameObjectByName (mConnectBattleObj, "UI_ConnectBattleAP_Sprite"), "UI_Sprite_SidestepIcon_01");

		mBannerRoot                             = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_Banner");
		mBannerScrollView                       = GameObjectUtil.FindChildGameObjectByName (GameObjectUtil.FindChildGameObjectByName (mBannerRoot, "UI_Tex"), "UI_ScrollView").GetComponent<UIScrollView>();
		// Five banner slots. The loop bound is mBannerTabAy.Length, so the four arrays must keep
		// the same size.
		mBannerTabAy                            = new BoxCollider[5];
		mBannerTabSpriteAy 						= new UISprite[5];
		mBannerScrollViewContentAy 				= new UITexture[5];
		mBannerScrollViewContentColliderAy      = new BoxCollider[5];
		for (int i = 0; i < mBannerTabAy.Length; i++) 
		{
			mBannerTabAy [i] 					= GameObjectUtil.FindChildGameObjectByName (GameObjectUtil.FindChildGameObjectByName (GameObjectUtil.FindChildGameObjectByName (mBannerRoot, "UI_Tag"), "UI_Tag_Collider"), "UI_Tag_Collider" + i).GetComponent<BoxCollider>();
			mBannerTabSpriteAy[i]               = GameObjectUtil.FindChildGameObjectByName (mBannerTabAy[i].gameObject, "UI_Sprite").GetComponent<UISprite>();
			// Every tab shares OnClickBannerTab and every texture shares OnClickBanner. NGUI
			// passes the clicked GameObject to the delegate, which is the only way those handlers
			// can tell the slots apart.
			UIEventListener.Get(mBannerTabAy[i].gameObject).onClick = OnClickBannerTab;
			mBannerScrollViewContentAy[i]       = GameObjectUtil.FindChildGameObjectByName (mBannerScrollView.gameObject, "UI_Texture_" + i).GetComponent<UITexture>();
			UIEventListener.Get(mBannerScrollViewContentAy[i].gameObject).onClick = OnClickBanner;
			mBannerScrollViewContentColliderAy[i] = mBannerScrollViewContentAy[i].GetComponent<BoxCollider>();
		}
		// The left and right wrap textures are cached separately from the five slots but route to
		// the same OnClickBanner handler.
		mBannerScrollViewContentLeftWrap        = GameObjectUtil.FindChildGameObjectByName (mBannerScrollView.gameObject, "UI_Texture_Left_Wrap").GetComponent<UITexture>();
		UIEventListener.Get (mBannerScrollViewContentLeftWrap.gameObject).onClick = OnClickBanner;
		mBannerScrollViewContentRightWrap        = GameObjectUtil.FindChildGameObjectByName (mBannerScrollView.gameObject, "UI_Texture_Right_Wrap").GetComponent<UITexture>();
		UIEventListener.Get (mBannerScrollViewContentRightWrap.gameObject).onClick =OnClickBanner;

		// The centering component reports a centered child to OnBannerDragEnd and a finished
		// spring to OnBannerMoveEnd, while the scroll view reports the start of a drag to
		// OnBannerMoveStart. Using += adds these to any handlers already attached.
		mBannerScrollView.GetComponent<UICenterOnChild>().onCenter += OnBannerDragEnd;
		mBannerScrollView.onDragStarted += OnBannerMoveStart;
		mBannerScrollView.GetComponent<UICenterOnChild>().onFinished += OnBannerMoveEnd;
		// The banner root is hidden only after all of its children have been found and wired.
		GameObjectUtil.SetGobjActive (mBannerRoot, false);

		// init first week bonus obj start
		mFirstWeekBonusBtn = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_EventIcon").GetComponent<BoxCollider>();
		// UI_EventIcon is searched from the root. The chat widget also has a child named
		// UI_EventIcon, found above under UI_Chat.
		mFirstWeekBonusHint = GameObjectUtil.FindChildGameObjectByName (mFirstWeekBonusBtn.gameObject, "UI_EventIconTemp");
		// Here the UILabel is taken from UI_EventIconTemp itself, while the gift box and event
		// entry take theirs from a UI_Label child of the hint.
		mFirstWeekBonusHintLabel = GameObjectUtil.FindChildGameObjectByName (mFirstWeekBonusBtn.gameObject, "UI_EventIconTemp").GetComponent<UILabel>();
		mFirstWeekBonusDayLabel = GameObjectUtil.FindChildGameObjectByName (mFirstWeekBonusBtn.gameObject, "UI_Counter_Sprite/UI_Day").GetComponent<UILabel>();
		mFirstWeekBonusBox1 = GameObjectUtil.FindChildGameObjectByName (mFirstWeekBonusBtn.gameObject, "UI_Sprite");
		mFirstWeekBonusBox2 = GameObjectUtil.FindChildGameObjectByName (mFirstWeekBonusBtn.gameObject, "UI_Ef");
		// The bonus button starts hidden; its handler is attached next so it responds when shown.
		GameObjectUtil.SetGobjActive (mFirstWeekBonusBtn.gameObject, false);
		UIEventListener.Get (mFirstWeekBonusBtn.gameObject).onClick = OnClickFirstWeekBonus;	
		
		// The event entry repeats the bonus pattern: a hint, a label inside the hint, a sprite and
		// an effect object. It starts hidden with its click handler attached.
		mEventEntryBtn = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_2EventIconBar").GetComponent<BoxCollider>();
		mEventEntryHint = GameObjectUtil.FindChildGameObjectByName (mEventEntryBtn.gameObject, "UI_EventIconTemp");
		mEventEntryHintLabel = GameObjectUtil.FindChildGameObjectByName (mEventEntryHint.gameObject, "UI_Label").GetComponent<UILabel>();
		mEventEntry1 = GameObjectUtil.FindChildGameObjectByName (mEventEntryBtn.gameObject, "UI_Sprite");
		mEventEntry2 = GameObjectUtil.FindChildGameObjectByName (mEventEntryBtn.gameObject, "UI_Ef");
		GameObjectUtil.SetGobjActive (mEventEntryBtn.gameObject, false);
		UIEventListener.Get (mEventEntryBtn.gameObject).onClick = OnClickEventEntry;	
		
		// The first charge button is hidden and wired before its hint child is looked up.
		mBtnFirstChargeObj = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_First_Charge_Btn");
		GameObjectUtil.SetGobjActive (mBtnFirstChargeObj, false);
		UIEventListener.Get(mBtnFirstChargeObj).onClick = OnBtnFirstChargeClick;		
		mFirstChargeHintObj = GameObjectUtil.FindChildGameObjectByName (mBtnFirstChargeObj, "UI_EventIconTemp");

		// The pay bag button's label and event icon are scoped to the button.
		mPayBagBtn = ComponentUtil.GetChildComponentByName<UIButton> (gameObject, "UI_PayBag");
		mPayBagTimeL = ComponentUtil.GetChildComponentByName<UILabel>(mPayBagBtn.gameObject, "UI_Label");
		mPayBagEventHint = GameObjectUtil.FindChildGameObjectByName (mPayBagBtn.gameObject, "UI_EventIcon");
		// The pay bag's click is wired through AddBtnEvent to ClickPayBag with argument 0.
		AddBtnEvent (mPayBagBtn.gameObject, "ClickPayBag", 0);

		// The Live2D model dictionary starts empty.
		mL2DDic                 = new Dictionary<ushort, L2DModel> ();	
		// The shortcut icon back sprite is cached; its active state is left as authored.
		mShortCutIconBackSprite = GameObjectUtil.FindChildGameObjectByName (gameObject, "UI_ShortCutIconBack");

		// Initialize is called last, after every lookup and handler above has been set.
		Initialize ();
	}		
}
