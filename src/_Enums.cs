/*
 * Shared enums for pages, battles, items, stages, story scenes, animations and network errors.
 * Several members are aliases, set equal to another member, so two names carry one number. The
 * three stage step enums build on each other: each EStageEvtProcIdx and EStageGameCmd member takes
 * a ProcEvtType value, which in turn takes an EProcType value, so all three agree on every step
 * number. A switch cannot list two aliases as separate cases, since C# rejects duplicate case
 * labels.
 */
using System;

public enum EUi
{
	None
}

public enum E_BagKind
{
	CharacterBag,
	EquipmentBag_Atk,
	EquipmentBag_Def,
	OtherItemBag,
	/// <summary>
	/// Character is another name for CharacterBag, 0, while EBagType's Character is 1, so a cast
	/// between the two bag enums does not keep the kind.
	/// </summary>
	Character = CharacterBag
}

public enum ETerrain
{
	School,
	Shop,
	/// <summary>
	/// None is 2, not 0, so a default ETerrain value is School.
	/// </summary>
	None
}

public enum EArea
{
	Taiwan,
	HongKong,
	Japan,
	China
}

public enum EAniType
{
	Idle,
	Ready,
	Defense,
	Hit,
	Weak,
	Win,
	Move,
	Down,
	Skill,
	Attack
}

/// <summary>
/// EModelAni puts Dash and Walk where EAniType has Move, so the two agree only up to Win (5); Down,
/// for example, is 7 in EAniType and 8 here.
/// </summary>
public enum EModelAni
{
	Idle,
	Ready,
	Defense,
	Hit,
	Weak,
	Win,
	Dash,
	Walk,
	Down,
	Skill,
	Attack,
	Float
}

public enum EMotionType
{
	None,
	BattleIdle,
	Run,
	Down,
	Atk1,
	Atk2,
	Atk3,
	Defense,
	Float,
	Idle,
	Walk,
	Critical,
	Skill
}

public enum EAvgCharPicAct
{
	None,
	UpAndDown,
	LeftAndRight,
	Shake,
	Vibrate
}

public enum EAvgType
{
	Normal,
	StageStory,
	CollectReplay,
	Meet,
	Memory
}

public enum EAvgBallonKind
{
	Normal,
	Shake,
	Shock
}

public enum EAvgCameraEff
{
	None,
	Fade,
	VenetianBlind,
	ScreenShake,
	ScreenVibrate,
	ScreenVibrateContinue,
	Flash,
	FlashEX
}

public enum EAvgEffType
{
	None,
	Talk,
	ShowActor,
	Emotion,
	ParticleEffect,
	Select,
	GoToEvent,
	ChangeAvg,
	SpecialPic,
	ChangeBgPic,
	ChangeBgm,
	SoundEffect,
    CameraEff,
    L2DSpParts,
    Movement,
	/// <summary>
	/// EndAvg is 65535, the largest ushort, far past Movement (14), so it stays apart from every
	/// ordinary effect number and still fits in a ushort.
	/// </summary>
	EndAvg = ushort.MaxValue
}

public enum EBagType
{
	None,
	Character,
	Weapon,
	Armor,
	Other
}

public enum ECharacterState
{
	Idle,
	Rest,
	Run,
	Walk,
	/// <summary>
	/// Count is 4, the number of states listed before it, and is not a state itself.
	/// </summary>
	Count
}

public enum ECharSound
{
	/// <summary>
	/// Sounds start at 1, so 0 names no sound; AddTeam is 9.
	/// </summary>
	Attack = 1,
	Hit,
	Die,
	BattleStart,
	WinPowerLvUp,
	FatalSkill,
	CombineSkill1,
	CombineSkill2,
	AddTeam
}

public enum EChatPage
{
	All,
	Private,
	Guild,
	Fight
}

public enum ECommItmKind
{
	None,
	Coin,
	Money,
	PlayerExp,
	BasicRes,
	Character,
	Item,
	Buff,
	GachaItem,
	StageItem,
	CharSkill,
	GachaTicket,
	EnergyCharge,
	GambleBox,
	Weapon,
	Armor,
	PublicOrder,
	PrivateNormalOrder,
	PrivateRareOrder,
	LuckyChar,
	Heraldic,
	FriendPoint,
	SearchPoint,
	CollectItem,
	Resurrection,
	EventPoint,
	/// <summary>
	/// EventPoint is 25, so 26 is also the value RotaryPass would get without the explicit number.
	/// </summary>
	RotaryPass = 26
}

public enum EConnectError
{
	None,
	ConnectError,
	ConnectingError,
	SendMsgError,
	ConnectTimeOut,
	LoadFileListError,
	DownloadFileError,
	LoadDataError,
	ResMagDLError,
	ReceiveMsgError,
	WriteDataError,
	ChkVersionError,
	LoadSvrIPListError,
	NetworkError,
	ConnectBattleError
}

public enum ECounterChkType
{
	Equal,
	NotEqual,
	Less,
	LessEqual,
	Greater,
	GreaterEqual
}

public enum EDataLoadType
{
	Resource,
	Asset,
	StreamingAssets,
	Online,
	/// <summary>
	/// Assets_wwwLoad shares 0 with Resource, so the two load types cannot be told apart by value.
	/// </summary>
	Assets_wwwLoad = Resource
}

public enum EDefencePage
{
	Main,
	RankGuild,
	RankPerson
}

public enum EDownLoadStep
{
	SomeError,
	WriteProcError,
	NeedNewVersion,
	VersionOk,
	GetListOver,
	DownloadOver,
	ResMagDLOver,
	EnterGame,
	SvrListOk,
	/// <summary>
	/// None shares 0 with SomeError, so a default step compares equal to both.
	/// </summary>
	None = SomeError
}

public enum EEffType
{
	eachChar,
	/// <summary>
	/// Values 1 to 11 have no name; after myTeamAll = 12 the members count on, so enemyAll is 13,
	/// allCenter 26 and enemyDownCenter 36.
	/// </summary>
	myTeamAll = 12,
	enemyAll,
	myTeamBack,
	myTeamFront,
	myTeamUp,
	myTeamMid,
	myTeamDown,
	enemyBack,
	enemyFront,
	enemyUp,
	enemyMid,
	enemyDown,
	myTeamAllCenter,
	enemyAllCenter,
	allCenter,
	myTeamBackCenter,
	myTeamFrontCenter,
	myTeamUpCenter,
	myTeamMidCenter,
	myTeamDownCenter,
	enemyBackCenter,
	enemyFrontCenter,
	enemyUpCenter,
	enemyMidCenter,
	enemyDownCenter
}

public enum EEftLevel
{
	Skill = 1,
	Stage,
	Weapon,
	Other,
	Head,
	Body,
	Pants,
	Hand,
	Leader,
	FriendLeader,
	Character
}

public enum EEftPos
{
	UI,
	Me,
	Weapon,
	Target
}

public enum EEntryType
{
	Store,
	Coin,
	/// <summary>
	/// The explicit values leave 2, 4, 6 and 8 unnamed; after Expand = 9 the count resumes, so
	/// Search is 13.
	/// </summary>
	Item = 3,
	Weapon = 5,
	Armor = 7,
	Expand = 9,
	Exchange,
	Crystal,
	Menu,
	Search
}

public enum EBattle
{
	Normal,
	Class,
	Search,
	Robbery,
	Connect,
	ConnectOut,
	Defence,
	Off,
	/// <summary>
	/// Quest and Story both equal Normal (0), so a battle set to either is the same value as a
	/// normal one.
	/// </summary>
	Quest = Normal,
	Story = Normal
}

public enum EBattleState
{
	Attack,
	Defend,
	FatalSkill
}

/// <summary>
/// Same members in the same order as EBattleState, 0 to 2, so a cast between the two keeps the
/// name.
/// </summary>
public enum EActKind
{
	Attack,
	Defend,
	FatalSkill
}

public enum EBtnEvtType
{
	Click,
	LongPress
}

public enum ECharShowKind
{
	None,
	Show,
	Hide,
	RtoLShow,
	LtoRShow,
	HideToR,
	HideToL,
	FadeIn,
	FadeOut,
	HideToD
}

/// <summary>
/// MAIN is 0 and EXPLORE is 7, which holds bits 1, 2 and 4 and so includes BATTLE's 1. The rest are
/// powers of two from 32 to 2048, listed out of order, so a bit test such as (v &amp; BATTLE) != 0
/// is also true for EXPLORE.
/// </summary>
public enum EHelpShowData
{
	MAIN = 0,
	BATTLE = 1,
	EXPLORE = 7,
	RANK = 256,
	FIGHT = 128,
	LOUNGE = 32,
	EXPLORE_TEAM = 64,
	ROLLET = 1024,
	DEFENCE = 2048,
	EQUIP = 512
}

public enum EHelpType
{
	NORMAL,
	BATTLE,
	AVG
}

public enum ELoginMode
{
	Fast,
	OldAccount,
	NewAccount,
	Auto
}

public enum EWeaponAnchor
{
	Left,
	Right,
	Both
}

public enum EWeaponType
{
	None,
	Light,
	Wrestle,
	Heavy,
	LongGrip,
	Stick,
	Gun,
	LargeGun,
	Bow,
	Throwing,
	Heal
}

public enum EAttackType
{
	None,
	Wave,
	Shoot,
	Throw,
	Heal
}

public enum EResKind
{
	Food,
	Water,
	Oil
}

public enum ELoadState
{
	Error,
	Loading,
	Done
}

public enum ERobPage
{
	None,
	Weapon,
	Armor,
	Other
}

/// <summary>
/// From Idle to Down each value is EModelAni's plus one (Walk is 7 there and 8 here), but Float is
/// 10 here and 11 there.
/// </summary>
public enum ESkillAnimation
{
	None,
	Idle,
	Ready,
	Defense,
	Hit,
	Weak,
	Win,
	Dash,
	Walk,
	Down,
	Float,
	DashBack,
	BattleIdle,
	Explode,
	DefenseHit,
	/// <summary>
	/// Attacks, abilities and skills start at 31, 41 and 51, so the last digit is the index within
	/// the group: Attack_3 is 33 and Ability_5 is 45. Values 15 to 30 have no name.
	/// </summary>
	Attack_1 = 31,
	Attack_2,
	Attack_3,
	Ability_1 = 41,
	Ability_2,
	Ability_3,
	Ability_4,
	Ability_5,
	Skill_1 = 51
}

public enum ESortPage
{
	Test,
	Bag_Character_Nomal,
	Bag_Character_Strengthen1,
	Bag_Character_Strengthen2,
	Bag_Character_Evolution,
	Bag_Character_Designation,
	Bag_Character_Infirmary,
	Bag_Weapon_Nomal,
	Bag_Armor_Nomal,
	Bag_Other_Nomal,
	Bag_Weapon_Designation,
	Bag_Weapon_Designation_Filter,
	Bag_Armor_Designation,
	Bag_Armor_Designation_Filter,
	Bag_Other_Designation,
	Bag_Other_Designation_Filter,
	Bag_Armor_SpeedWear,
	Bag_Weapon_Maker,
	Bag_Armor_Maker,
	Bag_Other_Maker,
	Rob_Weapon,
	Rob_Armor,
	Rob_Other,
	Friend,
	Store_Other,
	Store_Coin,
	Store_Armor,
	Store_Weapon,
	Store_Exchange,
	Character_Collect,
	CharacterSort = Bag_Character_Nomal
}

public enum EStageBasicEvtType
{
	Avg,
	Battle,
	AddCounterVal,
	DelCounterVal,
	StageFail,
	StageSuccess,
	GoPlayer,
	GoComp,
	DoAni,
	EnableComp,
	ShowComp,
	GetCommItem,
	GoBox,
	NpcTakeBox,
	DoTalk,
	EnableState,
	RndTalkA,
	RndTalkB
}

public enum EStageEvtCmpType
{
	None,
	Block,
	Npc,
	RewardBox,
	MainEvt,
	Global,
	PlayerPK
}

public enum EStageEvtStateType
{
	Normal,
	ChkPraVal,
	SeePlayer,
	SeeComp,
	SeeBox,
	ChkBoxNum
}

public enum EStageEvtKind
{
	Normal,
	Start,
	Goal,
	Middle,
	RewardBox,
	Monster,
	PlayerPK,
	Chance,
	SelChance,
	Transmission,
	Preview,
	/// <summary>
	/// None is 11 while Normal is 0, so a default-initialised kind is Normal, not None.
	/// </summary>
	None
}

public enum EStageKind
{
	Normal,
	CharacterStory,
	SubStory,
	MainStory,
	Event
}

public enum EStageNpcType
{
	Normal,
	Break,
	Fly,
	Dash
}

public enum EStageOpenCond
{
	Normal,
	ClearStage,
	GetCharacter
}

public enum EStageSaveState
{
	Start,
	ProcList,
	Battle,
	AdvMap,
	AdvMapBattle,
	AdvMapBattleEnd
}

/// <summary>
/// These are the step numbers that ProcEvtType copies, and through it the other two stage step
/// enums. They run from None (0) to NpcTakeReward (28). Inserting or renumbering a member here
/// changes those enums as well, since they are defined from these values.
/// </summary>
public enum EProcType
{
	None,
	BackMMap,
	Avg,
	Battle,
	AfterBattle,
	InitAdvMap,
	StageClear,
	BackAdvMap,
	Chance,
	PlayerWalkTo,
	PlayMainEvtEff,
	PlayNpcEvtEff,
	PlayRewardBoxEff,
	PlayChanceEvtEff,
	NpcWalkTo,
	NpcBreakObs,
	MoveView,
	Talk,
	PlayerPK,
	AfterPlayerPK,
	SelChance,
	ShowObs,
	PlayerGoLastPos,
	SetTrigInfo,
	RemoveEvtComp,
	NpcPlayEvtTalkAni,
	NpcShowSelTalk,
	NpcAddReward,
	NpcTakeReward
}

/// <summary>
/// The step kinds as GStageAdvMgr.DoProcEvt runs them: the values of EProcType. A story or a
/// battle that an event's own script starts (the Npc kinds) runs as the map's own one does.
/// </summary>
public enum ProcEvtType
{
	/// <summary>
	/// Each member copies an EProcType value, so PlayAvg is Avg (2) and a cast to EProcType gives
	/// the same step. EProcType's None (0), BackMMap (1) and InitAdvMap (5) have no name here.
	/// </summary>
	PlayAvg = EProcType.Avg,
	SelBattleStart = EProcType.Battle,
	BattleLoseChk = EProcType.AfterBattle,
	SetClear = EProcType.StageClear,
	ReturnToMap = EProcType.BackAdvMap,
	ChanceEvt = EProcType.Chance,
	PlayerMove = EProcType.PlayerWalkTo,
	MainEvt = EProcType.PlayMainEvtEff,
	NpcCome = EProcType.PlayNpcEvtEff,
	RewardBox = EProcType.PlayRewardBoxEff,
	ChanceEff = EProcType.PlayChanceEvtEff,
	MoveNpcToPlayer = EProcType.NpcWalkTo,
	NpcBreakObs = EProcType.NpcBreakObs,
	MoveToCompPos = EProcType.MoveView,
	PlayerTalkEvt = EProcType.Talk,
	SelSureToStart = EProcType.PlayerPK,
	SelWinLoseComState = EProcType.AfterPlayerPK,
	SelCloneReward = EProcType.SelChance,
	ShowObsComp = EProcType.ShowObs,
	PlayerGoLastPos = EProcType.PlayerGoLastPos,
	SetNowTrig = EProcType.SetTrigInfo,
	RemoveTrigComp = EProcType.RemoveEvtComp,
	NpcPlayEvtTalkAni = EProcType.NpcPlayEvtTalkAni,
	NpcShowSelTalk = EProcType.NpcShowSelTalk,
	NpcAddReward = EProcType.NpcAddReward,
	NpcTakeReward = EProcType.NpcTakeReward,
	/// <summary>
	/// With no initializer these follow NpcTakeReward (28), so NpcPlayAvg is 29 and NpcBattleStart
	/// 30, past EProcType's last value.
	/// </summary>
	NpcPlayAvg,
	NpcBattleStart
}

/// <summary>
/// The steps that a move or a trigger on the explore map queues (GStageAdvMgr.Triggers.cs).
/// </summary>
public enum EStageEvtProcIdx
{
	/// <summary>
	/// The members are listed out of numeric order, and each takes a ProcEvtType value, so PosSet
	/// is PlayerMove (9) and SE is PlayAvg (2).
	/// </summary>
	PosSet = ProcEvtType.PlayerMove,
	ObsHit = ProcEvtType.ShowObsComp,
	ObsBack = ProcEvtType.PlayerGoLastPos,
	Image = ProcEvtType.SetNowTrig,
	MainEvtStart = ProcEvtType.MainEvt,
	SE = ProcEvtType.PlayAvg,
	Battle = ProcEvtType.SelBattleStart,
	BattleEnd = ProcEvtType.BattleLoseChk,
	EventEnd = ProcEvtType.ReturnToMap,
	/// <summary>
	/// EventEnd and BGM both equal ReturnToMap (7), so once stored they cannot be told apart.
	/// </summary>
	BGM = ProcEvtType.ReturnToMap,
	StepClr = ProcEvtType.SetClear,
	EventClr = ProcEvtType.RewardBox,
	PosDelay = ProcEvtType.RemoveTrigComp,
	PlayerPKShow = ProcEvtType.SelSureToStart,
	PlayerPKBattle = ProcEvtType.SelWinLoseComState,
	EnemyStart = ProcEvtType.NpcCome,
	RewardBox = ProcEvtType.NpcAddReward,
	EventTalk = ProcEvtType.ChanceEff,
	Encount = ProcEvtType.ChanceEvt,
	EncountShow = ProcEvtType.SelCloneReward
}

/// <summary>
/// The steps that an event's script queues (GStageAdvMgr.ProcEvtIdx).
/// </summary>
public enum EStageGameCmd
{
	/// <summary>
	/// These share numbers with EStageEvtProcIdx. GetCommItem and RewardBox are both NpcAddReward
	/// (27), CloseAvgPnl and EventEnd are both 7, and MapPathPlayer equals PosSet (9). OpenAvgPnl
	/// and StartBattle take 29 and 30, the two values that only ProcEvtType's Npc kinds have.
	/// </summary>
	NpcTakeBox = ProcEvtType.NpcTakeReward,
	OpenAvgPnl = ProcEvtType.NpcPlayAvg,
	CloseAvgPnl = ProcEvtType.ReturnToMap,
	MoveMapView = ProcEvtType.MoveToCompPos,
	OpenTalkPnl = ProcEvtType.PlayerTalkEvt,
	ShowCompEff = ProcEvtType.NpcShowSelTalk,
	NpcDoAni = ProcEvtType.NpcPlayEvtTalkAni,
	StartBattle = ProcEvtType.NpcBattleStart,
	WaitBattle = ProcEvtType.BattleLoseChk,
	GetCommItem = ProcEvtType.NpcAddReward,
	MapPathPlayer = ProcEvtType.PlayerMove,
	MapPathNpc = ProcEvtType.MoveNpcToPlayer,
	PlayWalkEff = ProcEvtType.NpcCome
}

public enum EProductType
{
	All,
	CharExpand = 2,
	WeaponExpand,
	EquipExpand,
	ItemExpand,
	FriendExpand,
	APRecover,
	PvPAP,
	/// <summary>
	/// Values 1, 9 and 11 have no name. RobAP is set to 10 and BattleReborn to 12, after which the
	/// count runs on to Null at 20.
	/// </summary>
	RobAP = 10,
	BattleReborn = 12,
	MoraleCount,
	DefenceAP,
	ChangeName,
	MaxChar,
	MaxWeapon,
	MaxEquip,
	MaxFriend,
	Null,
	/// <summary>
	/// Each _Max alias equals the Max member of its kind, so CharExpand_Max is 16 and
	/// FriendExpand_Max 19; ItemExpand has no _Max alias.
	/// </summary>
	CharExpand_Max = MaxChar,
	WeaponExpand_Max = MaxWeapon,
	EquipExpand_Max = MaxEquip,
	FriendExpand_Max = MaxFriend
}

/// <summary>
/// Pages take 0, 1, 2 and so on in listing order, so HOME is 1 and CHARACTER_INFO 16. Inserting a
/// page shifts the number of every page after it, and the aliases at the end add no new numbers.
/// </summary>
public enum EPage
{
	NONE,
	HOME,
	GLOBAL,
	LOCAL,
	CITY,
	SHOP,
	HIRE,
	MENU,
	HELP,
	COLLECT,
	FRIEND,
	MAIL,
	SETTING,
	Maker,
	BATTLE_SETTING,
	EXPLORE_INFO,
	CHARACTER_INFO,
	CHARACTER_STRENGTHEN,
	CHARACTER_STARUP,
	BAG_CHARACTER,
	BAG_ALL_ITEM,
	BAG_SELECT_CHARACTER,
	BAG_SELECT_WEAPON,
	BAG_SELECT_ARMOR,
	BAG_SELECT_ITEM,
	BAG_SELL_CHARACTER,
	BAG_SELL_WAO,
	BAG_SELECT_EQUIP,
	BAG_SELECT_WEAPONSEL,
	BAG_SELECT_MORALE,
	SET_PARTNER,
	MAIL_CONTENT,
	MAIL_WRITE,
	FRIEND_SELECT_MAIL_WRITE,
	EQUIP_ENHANCE,
	EQUIP_MACHINING,
	PVP_CLASS_REWARD_MENU,
	PVP_CLASS_CHALLENGE,
	PVP_CLASS_REWARD_LIST,
	PVP_CLASS_RANK_BOARD,
	PVP_CLASS_ENTERANCE,
	PVP_REPORT,
	PVP_ROBBERY,
	EQUIP_FORGING,
	EQUIP_FORGINGSEL,
	CHAT,
	SYSTEM_SAY,
	PLAYER_INFO,
	SERIALCODE,
	CONNECT_BATTLE_OPEN,
	CONNECT_BATTLE_SEARCH,
	CONNECT_BATTLE_JOIN,
	CONNECT_SELECT_STAGE,
	CONNECT_WAIT_MEMBER,
	CONNECT_VIEW_MEMBER,
	INVITE,
	QUEST,
	GUILD,
	GUILDNENU,
	MEMORY,
	DEFENCE_MAP,
	DEFENCE_STAGE,
	DEFENCE_RANK_GUILD,
	DEFENCE_RANK_PLAYER,
	FRONTIER_MAP,
	FRONTIER_INFO,
	EVENT_ENTRANCE,
	LV_PRESENT,
	MISSION,
	ROLLET,
	ROLLETREWARD,
	SET_HELPER,
	ACTIVITY,
	AUTO,
	BAG,
	/// <summary>
	/// BAG and Bag differ only in case and are separate members with separate numbers, unlike the
	/// aliases below.
	/// </summary>
	Bag,
	Bag2,
	CHARACTER_BAG,
	CONQUERWAR,
	ConnectBattleResult,
	DefenceMission,
	Enchant_Weapon,
	EquipBag,
	ExploreBattle,
	ExploreSetting,
	FIGHT,
	GAME,
	GUILD_BATTLE,
	GUILD_COPY,
	LV_MAIN_QUEST,
	LV_STAGE,
	LeftSetting,
	LvASubPageEntry,
	MONEYEVENT,
	Map,
	PAGE_HOMETOWN,
	PARTNER_SELECT,
	PlayTeach,
	PvpClass,
	PvpClassReward,
	RAIDCALL,
	RANKLIST,
	ROOM_SEARCH,
	SELECT,
	STAGE_SELECT,
	TEAMFIGHT_SEARCH,
	TEAMFIGHT_SETTING,
	TEAM_FIGHT_MAIN,
	TEAM_HALL,
	TEAM_SETTING,
	UI_CommonRewardList,
	UI_EliteLv,
	UI_Morale,
	WCS_BackPackPage,
	WORLD_MAP,
	WORLD_MAP_SUB,
	WeaponBag,
	ePage_CharacterMorale,
	ePage_EqDecompose,
	ePage_ExploreRecord,
	ePage_ExploreTeam,
	ePage_Laboratory,
	ePage_LoungeDorm,
	modeBag,
	modeEquipSel,
	좌화면_교환,
	// Other names the screens use for the pages above.
	CHAR_INFO = CHARACTER_INFO,
	CLASSWORLD_REPOR = PVP_REPORT,
	CLASSWORLD_REWARDMENU = PVP_CLASS_REWARD_MENU,
	CharInfo = CHARACTER_INFO,
	CharPage = CHARACTER_INFO,
	CharacterInfomation = CHARACTER_INFO,
	Character_Info = CHARACTER_INFO,
	Friend = FRIEND,
	Frontier = FRONTIER_INFO,
	GASHAPON = HIRE,
	Gacha = HIRE,
	Gashapon = HIRE,
	Guild = GUILD,
	Home = HOME,
	Lv = HOME,
	LvASubPageMail = MAIL,
	Mail = MAIL,
	LvPresent = LV_PRESENT,
	Mission = MISSION,
	PVPREPORT = PVP_REPORT,
	PvpRankBoard = PVP_CLASS_RANK_BOARD,
	PVP_CLASS = PVP_CLASS_ENTERANCE,
	ROTARY_REWARD_LIST = ROLLETREWARD,
	Ch36_3 = ROLLET,
	STORE = SHOP,
	Stage = HOME,
	UI_DefenceGuildRank = DEFENCE_RANK_GUILD,
	UI_DefencePersonRank = DEFENCE_RANK_PLAYER,
	UI_FriendMain = FRIEND,
	UI_GuildList = GUILD,
	UI_Mission = MISSION,
	eInvite = INVITE,
	ePage_BattleSetting = BATTLE_SETTING,
	ePage_CharacterStarUp = CHARACTER_STARUP,
	ePage_CharacterStrengthen = CHARACTER_STRENGTHEN,
	ePage_EqEnhance = EQUIP_ENHANCE,
	ePage_EqForging = EQUIP_FORGING,
	ePage_EqMachining = EQUIP_MACHINING,
	friend_select = FRIEND_SELECT_MAIL_WRITE,
	mail_write = MAIL_WRITE,
	modeEquipMachining = EQUIP_MACHINING,
	좌화면_설정 = SETTING,
	좌화면_플레이어 = PLAYER_INFO
}

public enum EClassPage
{
	None,
	RewardMenu,
	Challenge,
	RankBoard
}

public enum EClassRewardPage
{
	None,
	Rank,
	Point,
	PlayTime
}

public enum ENotifyKind
{
	Unknown,
	AllNotify,
	PrivateNotify,
	Guild,
	Fight,
	System
}

public enum EStatusType
{
	None,
	/// <summary>
	/// Only six statuses are named, at scattered ids from 30 to 79; any other int still casts to
	/// the type but has no name.
	/// </summary>
	Burned = 30,
	Frozen = 54,
	Controlled = 59,
	Frightened = 67,
	Paralysed = 68,
	Weakened = 79
}

public enum EItemHintKind
{
	Weapon,
	Armor,
	Item
}

public enum ERenderLayer
{
	/// <summary>
	/// Fly is -1, so it sorts before Shadow (0) when layers are ordered by value; the rest run up
	/// to UIEft at 7.
	/// </summary>
	Fly = -1,
	Shadow,
	Char,
	Treasure,
	StarDust,
	AtkEff,
	HitEff,
	HitNum,
	UIEft
}

public enum EMeetType
{
	None,
	Gacha,
	LuckyBag,
	BattleFin,
	ExploFiin,
	Store,
	Mail,
	Rotary
}

public enum EMissionCond
{
	FinStageType = 1,
	FinStageID,
	KillMobType,
	KillMobID,
	Damage,
	TurnDamage,
	GetWeapon,
	GetArmor,
	GetItem,
	GetMaterial,
	GetExploreItem,
	GetPlusItem,
	GetCarItem,
	GetCollectItem,
	CharExceed,
	CharRankUP,
	AccuCharExceed,
	AccuCharRankUP,
	/// <summary>
	/// Values 19 to 21 have no name; the count resumes at CharCollect = 22, so CharLoveRank is 27
	/// and InviteCodeNum 61.
	/// </summary>
	CharCollect = 22,
	MakeWpID,
	MakeArID,
	MakeItemID,
	CharTalk,
	CharLoveRank,
	TFLeaderStageID,
	TFStageID,
	TFKillMobType,
	TFKillMobID,
	TFDamage,
	TFTurnDamage,
	DoRobberWar,
	DoRankWar,
	RankWarWin,
	RankWarNoDie,
	RankWarKill,
	RankWarTurnWin,
	RankWarRank,
	DoDefendWar,
	DefendWarPerDamage,
	DefendWarDamage,
	DoFrontier,
	DoBossWar,
	Hire,
	BuyEnergy,
	BuyBag,
	Roollet,
	MakeOrg,
	JoinOrg,
	OrgSacPt,
	AccuOrgSacPt,
	AccuLoginDays,
	AccuFriendPt,
	RoleLV,
	FriendNum,
	MainStory,
	AccuFinStage,
	AccuGetChar,
	InviteCodeNum,
	/// <summary>
	/// Values 62 to 65 have no name; AccuRobWarNum to AccuBossWarNum run from 66 to 71.
	/// </summary>
	AccuRobWarNum = 66,
	AccuRankWarNum,
	AccuRankWarNoDie,
	AccuDefWarNum,
	AccuFrontierNum,
	AccuBossWarNum,
	/// <summary>
	/// UPDATE_FRIEND_KIZUNA is a second name for CharLoveRank, 27.
	/// </summary>
	UPDATE_FRIEND_KIZUNA = CharLoveRank
}

public enum EMsgKind
{
	TextMsg = 1,
	Sticker,
	FiveStar,
	GuildMsg
}

public enum EFilterType
{
	None,
	Lobby,
	Guild
}

public enum ENewCamEffect
{
	None,
	FadeOut,
	FadeIn,
	VenetianBlindOut,
	VenetianBlindIn,
	SimpleBlackOut,
	SimpleBlackIn,
	SquareOut,
	SquareIn
}

/// <summary>
/// Guild facility ids, in the order of the guild data blocks and TGuildData's levels.
/// </summary>
public enum GuildFacilityId : byte
{
	/// <summary>
	/// Ids start at 1, so a zero byte names no facility; MedicTruck is 4.
	/// </summary>
	GuildBase = 1,
	WeaponFactory,
	AmorFactory,
	MedicTruck
}

/// <summary>
/// Main protocol of the card and infirmary requests (5/x).
/// </summary>
public enum eProtCode : byte
{
	enUserCmd_Req = 5
}

/// <summary>
/// The infirmary state request, answered by 5/37.
/// </summary>
public enum cGamePlayCode : byte
{
	Stub_ChkInfirmaryState = 37
}

public enum EStageMapKind : byte
{
	/// <summary>
	/// 255 is the largest value a byte-backed enum can hold.
	/// </summary>
	STAGE_MAP_TOWER = 255
}

public enum EActStringKind
{
	Raid_Title = 400
}

public enum EOstoryString
{
	StoryMap1001 = 1001
}
