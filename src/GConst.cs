/*
 * Holds the game's fixed values in one place: limits and counts, data and save file names,
 * string.Format name templates, UI colours, sound and effect ids, map geometry and bit-mask
 * tables. They are const or static fields and are read by name. A second small class, GP, reuses
 * two of these file names and passes names through an identity lookup. There is no initialization
 * order to keep: const values are compiled into the code that reads them, and the static fields
 * are set by the type's static initializer before first use. UnityEngine is imported for the Color
 * and Vector3 values.
 */
using UnityEngine;

/// <summary>
/// Not declared static, so it can be instantiated, though every member is const or static and there
/// is no instance state.
/// </summary>
public class GConst {
	//inventory
    public const byte WeaponBaseAble_Max = 3;
    public const byte WeaponAddAble_Max = 2;
    public const byte DefBaseAble_Max = 3;
    public const byte DefAddAble_Max = 2;
    /// <summary>
    /// -1 lies outside any zero-based index. It is int while the bag counts below are byte, which
    /// cannot hold a negative value.
    /// </summary>
    public const int BAG_INDEX_NULL = -1;
    public const byte BAG_COUNT = 5;
    public const byte MAX_BAG_NUM = 20;
    //item
    public const int SPITEM_MIN_ID = 20000;
    public const int SPITEM_MAX_ID = 24999;
    public const int PLUSITEM_MIN_ID = 25000;
    public const int PLUSITEM_MAX_ID = 29999;
    //lv max
    public static readonly ushort[] LV_MAX = {25,35,45,55,75,75};
    public static readonly ushort[] LV_BREAK_ADD = { 0,5,10,15,20,25};
    public static readonly ushort[] LV_BREAK_MAX = { 50, 60, 70, 80, 100,100};
    //const変数
    //音楽
    public const int MAIN_BGM_ID = 2;
    public const string BUNDLE_VERSION = "1.0.2";//AssetBundle版本号。
    //General
    public const string PROJECT_NAME = "SOD";
    public const string URL_CACHING_DOMAIN = "gamecache.example/";
    public const string GAME_SERVER_IP_FILE = "ServerIP.txt";
    // Common
    public const double MINUTES_TO_RESTART = 60.0;    // close from duplicate login
    public const double MINUTES_TO_RECONNECT = 1.0;   // retry connect
    public const double MINUTES_TO_POSTACH = 60.0;    // wait PostAck
    /// <summary>
    /// Worked values: 360 s is 6 minutes, 14400 s is 4 hours, 7200 s is 2 hours and 3600 s is 1
    /// hour. SEC_TO_NOTIFY below equals SEC_ONE_DATE_RECOVER but is a separate literal and does not
    /// follow it.
    /// </summary>
    public const int SEC_ONE_ENERGY_RECOVER = 360;    // in seconds
    public const int SEC_ONE_DATE_RECOVER = 14400;    // in seconds
    public const int SEC_ONE_CLASS_RECOVERY = 7200;    // in seconds
    public const int SEC_ONE_ROB_RECOVERY = 3600;    // in seconds
    public const int SEC_ONE_CONNECT_RECOVERY = 3600;    // in seconds
    public const int SEC_TO_NOTIFY = 14400;            // current game time need to be notify
    public const byte TRY_CONNECT_COUNT = 3;       // connect max num
    public const byte SEC_CONNECT_BATTLE_TIMEOUT = 60;    // wait battle result timeout
    // Debug
    public const string PW_DESCRYPT_KEY = "XXXXXXXX";
    public const string PW_DESCRYPT_IV = "YYYYYYYY";
    
    //GameCommon:ゲーム共有変数　(固定値)
    //ファイル
    public const string DATA_FILE_PATH = "Resources/data/";
    public const string DATA_SAVE_EXT = ".bytes";
    public const int DATA_LOAD_NUM = 84;
    /// <summary>
    /// Bare names with no folder or extension. Their mixed casing, as in package_C beside Item_C,
    /// is part of each name and is kept exactly as written.
    /// </summary>
    public const string FILE_NAME_AI_DATA = "AIChart";
    public const string FILE_NAME_WEAPONEFFECT_DATA = "AttackEffect";
    public const string FILE_NAME_BATTLE_DATA = "Battle_C";
    public const string FILE_NAME_CHAR_DATA = "Character_C";
    public const string FILE_NAME_CHAR_SKILL_DATA = "CharSkill";
    public const string FILE_NAME_CARD_COLLECT_DATA = "collect_C";
    public const string FILE_NAME_CARD_COLLECT_DISPLAY_DATA = "CollectList_C";
    public const string FILE_NAME_EXCEED_DATA = "Exceed_C";
    public const string FILE_NAME_EQUIP_DATA = "Equipment_C";
    public const string FILE_NAME_EQUIPPRICE_DATA = "EquipmentPrice";
    public const string FILE_NAME_FATALSKILL_DATA = "FatalSkill";
    public const string FILE_NAME_GACHA_DATA = "Gacha_C";
    public const string FILE_NAME_HOMETOWN_DATA = "Hometown";
    public const string FILE_NAME_TOUCHCOORD_DATA = "SkinshipAreaCoord";
    public const string FILE_NAME_ITEM_DATA = "Item_C";
    public const string FILE_NAME_L2D_ACTION_SET_DATA = "L2DActionSet";
    public const string FILE_NAME_LOGIN_REWARD_DATA = "LoginReward";
    public const string FILE_NAME_EVENT_REWARD_DATA = "ActLoginReward_C";
    public const string FILE_NAME_LUCKYBAG_DATA = "LuckyBag_C";
    public const string FILE_NAME_LV_EXP_DATA = "LvUp";
    public const string FILE_NAME_MAKERDATA = "Manufacture_C";
    public const string FILE_NAME_MAP_DATA = "MapData_C";
    public const string FILE_NAME_MOTION_DATA = "MotionData";
    public const string FILE_NAME_PACKAGE_DATA = "package_C";
    public const string FILE_NAME_CLASS_REWARD_DATA = "RankPvP_Prize";
    public const string FILE_NAME_REFORM_DATA = "Reform";
    public const string FILE_NAME_SKILL_DATA = "Skill";
    public const string FILE_NAME_STAGE_DATA = "StageData_C";
    public const string FILE_NAME_STORE_DATA = "Store_C";
    public const string FILE_NAME_EXCHANGE_DATA = "Exchange_C";
    public const string FILE_NAME_FORGING_DATA = "WeaponForging";
    public const string FILE_NAME_WEAPON_SKELETON_DATA = "WeaponSkeleton";
    public const string FILE_NAME_STOYRCITY_DATA = "Story";
    public const string FILE_NAME_NOVICETEACH = "Guide";
    public const string FILE_NAME_ROBBERY_DATA = "Robber";
    public const string FILE_NAME_FACILITY_LEVEL_DATA = "facility";
    public const string FILE_NAME_EQUIPABLEGROW = "EquipLvUp_C";
    public const string FILE_NAME_CONNECT_BATTLE_DATA = "TeamFight_C";
    public const string FILE_NAME_KEYWORD_CONTROL = "KeywordControl";
    public const string FILE_NAME_EVENT = "Event_C";
    public const string FILE_NAME_BANNER_DATA = "Banner";
    public const string FILE_NAME_LOADING_CHAR_DATA = "LoadingChar";
    public const string FILE_NAME_GUILD_DATA = "Guild_C";
    public const string FILE_NAME_MEMORY_DATA = "Memory";
    public const string FILE_NAME_DEFENCE_DATA = "Defence_C";
	public const string FILE_NAME_DEFENCE_REWARD_DATA = "DefencereWard";
    public const string FILE_NAME_FRONTIER_REWARD_DATA = "FrontierReward_C";
    public const string FILE_NAME_DAILY_AP_DATA = "DailyAP";
	public const string FILE_NAME_FIRSTWEEK_BONUS_DATA = "SevenDaysLogin";//新加7日登陆奖励数据文件
	public const string FILE_NAME_MISSION_DATA = "Mission";//新加任务文件
	public const string FILE_NAME_ROTARY_DATA = "FortuneWheel_C"; //新加幸运转盘数据 
	public const string FILE_NAME_STAGE_BONUS_DATA = "StageBonus_C"; //新加通关奖励数据
	public const string FILE_NAME_LV_PRESENT_DATA = "LvPresent_C";
	public const string FILE_NAME_PAYBAG_DATA = "PayBag_C"; 
	public const string FILE_NAME_L2DSELL_DATA = "L2Dsell_C";
	//テキストファイル
    public const string FILE_NAME_CHANCEEVTSTR_DATA = "ChanceEvtStr";
    public const string FILE_NAME_CHARSTR_DATA = "CharacterStr";
    public const string FILE_NAME_CITYNAMESTR_DATA = "CityNameStr";
    public const string FILE_NAME_COMMSTR_DATA = "CommonStr";
    public const string FILE_NAME_DIRTYWORD_STR_DATA = "DirtyStr";
    public const string FILE_NAME_EQUIPSTR_DATA = "EquipmentStr";
    public const string FILE_NAME_EFFECTSTR_DATA = "EffectStr";
    public const string FILE_NAME_EXCHANGESTR_DATA = "ExchangeStr";
    public const string FILE_NAME_GACHASTR_DATA = "GachaStr";
    public const string FILE_NAME_HOMETOWN_TALK_DATA = "HometownTalk";
    public const string FILE_NAME_ITEMSTR_DATA = "ItemStr";
    public const string FILE_NAME_LIVE2D_TALK_STR_DATA = "Live2Dword";
    public const string FILE_NAME_LUCKYBAG_STR_DATA = "LuckyBagStr";
    public const string FILE_NAME_MAIL_STR_DATA = "MailboxStr";
    public const string FILE_NAME_STAGE_NPCTALK_DATA = "NpcTalkStr";
    public const string FILE_NAME_PACKAGE_STR_DATA = "packageword";
    public const string FILE_NAME_RANDOMNAME_STR_DATA = "RandomNameStr";
    public const string FILE_NAME_SKILLSTR_DATA = "SkillStr";
    public const string FILE_NAME_STAGENAMESTR_DATA = "StageNameStr";
    public const string FILE_NAME_STORE_STR_DATA = "StoreStr";
    public const string FILE_NAME_SYSTEMSAY_STR_DATA = "LoginNewsStr";
    public const string FILE_NAME_SYSTEMSAY_DATA = "LoginNews";
    public const string FILE_NAME_STRENGTHENSTR_DATA = "StrengthenStr";
    public const string FILE_NAME_TEXT_DATA = "TextData";
	public const string FILE_NAME_UISTR_DATA = "UIStr";
	public const string FILE_NAME_HELPSTR_DATA = "HelpStr";
    public const string FILE_NAME_NPCTEAMSTR_DATA = "NpcTeamStr";
    public const string FILE_NAME_MORALE_ROUTINE_DATA = "moraleData";
    public const string FILE_NAME_STEP_NPCTALK_DATA = "StepNpcTalkStr";
    public const string FILE_NAME_CONNECT_BATTLE_STR_DATA = "TeamFightStr";
    public const string FILE_NAME_TIP_STR_DATA = "TipStr";
    public const string FILE_NAME_MEMORY_STR_DATA = "MemoryStr";
    public const string FILE_NAME_DEFENCE_STR_DATA = "DefenceStr";
    public const string FILE_NAME_EVENT_STR_DATA = "EventStr";
    public const string FILE_NAME_MISSION_STR_DATA = "MissionStr";//任务说明文件。


    /// <summary>
    /// Name templates for string.Format. {0:D4} pads an integer with zeros to four digits, so 7
    /// gives BG0007. Wider numbers are not cut, so 12345 gives BG12345.
    /// </summary>
    public const string BGPIC_NAME = "BG{0:D4}";
	public const string BGM_NAME = "BGM{0:D3}";
	/// <summary>
	/// SE and EFF_NAME2 have no placeholder, unlike their neighbours, so formatting them returns
	/// the text unchanged.
	/// </summary>
	public const string SE_NAME = "SE";	//効果音
	public const string EFF_NAME = "EF{0:D5}";
    public const string EFF_NAME2 = "EF";
	public const string AVG_CHAR_NAME = "CBPNG";
    public const string AVG_LIVE2D_NAME = "L2D";
    public const string AVG_TOUCH2D_NAME = "T2D";
	public const string AVG_FILE_NAME = "SAVG{0:D5}";
	public const string AVG_ITEM_NAME = "AITEM{0:D3}";
	public const string BLOCK_GRP_NAME = "BLK{0:D3}";
	/// <summary>
	/// The prefix is lowercase here while the others are uppercase; with D5, 42 gives p00042.
	/// </summary>
	public const string BLOCK_PIC_NAME = "p{0:D5}";
	public const string MAP_COMP_NAME = "CMP{0:D5}";
	public const string EVT_ICON_NAME = "EICO{0:D3}";
    public const string STAGE_MAP_FILE_NAME = "SMAP{0:D5}";
    /// <summary>
    /// No width is given, so numbers are not padded: 4 gives controller4 and 12 gives controller12.
    /// </summary>
    public const string CONTROLLER_NAME = "controller{0}";
    public const string SMALL_CHAR_MODEL = "CM";
    public const string CHAR_PICS_NAME = "CS";
    public const string WEAPON_PICS_NAME = "WS";
    public const string ARMOR_PICS_NAME = "AS";
    public const string ITEM_PICS_NAME = "IS";
    public const string SYSTEMSAY_PICS = "BANNER{0:D3}";
    public const string GUILD_PIC_STR = "G";
    public const string COLOR_ORIGIN = "[c]";
    public const string COLOR_END = "[-]";
    /// <summary>
    /// Regular expression for a self-closing tag: a '&lt;', one or more characters that are neither
    /// '/' nor '&gt;', then '/&gt;'. &lt;br/&gt; matches. &lt;/b&gt; does not, because '/' follows
    /// '&lt;' directly. &lt;a/b/&gt; does not either, because the inner part holds '/'.
    /// </summary>
    public const string TAG_MATCH_PATTERN = "<[^/>]+/>";
    /// <summary>
    /// A bare line feed with no carriage return, whatever the platform's own newline is.
    /// </summary>
    public const string ENDL = "\n";
    public const byte MaxBreakUp = 5;
    /// <summary>
    /// Color is a struct and cannot be const, so the colours are static readonly. Each uses the
    /// three-argument Color constructor, which sets alpha to 1, so every colour here is fully
    /// opaque.
    /// </summary>
    public static readonly Color CLR_BAKER_MILLER_PINK = new Color(1f, 0.57f, 0.69f);
    public static readonly Color CLR_CYAN = new Color(0.50f, 0.90f, 0.90f);
    public static readonly Color CLR_GRAY = new Color(0.50f, 0.50f, 0.50f);
    public static readonly Color CLR_DARK = new Color(0.18f, 0.18f, 0.18f);
    public static readonly Color CLR_BASIC_CONTENT = new Color(0.82f, 0.99f, 0.99f);
    public static readonly Color CLR_BASIC_CONTENT_OUTLINE = new Color(0f, 0.16f, 0.22f);
    public static readonly Color CLR_SP_CONTENT = new Color(1f, 1f, 0.57f);
    public static readonly Color CLR_SP_CONTENT_OUTLINE = new Color(0.59f, 0.29f, 0.13f);
    public static readonly Color DISABLE_COLOR_1 = new Color(0.7f, 0.7f, 0.7f);
    public static readonly Color DISABLE_COLOR_2 = new Color(0.33f, 0.4f, 0.4f);
    public static readonly Color SYSTEM_MSG_COLOR = new Color(0f, 1f, 1f);
    public static readonly Color ENABLE_COLOR = new Color(1f, 1f, 1f);
    public static readonly Color PLAYER_MSG_COLOR = new Color(1f, 0.73f, 0.8f);
    public static readonly Color TO_PLAYER_MSG_COLOR = new Color(1f, 0.95f, 0.36f);
    public static readonly Color LIFE_1_CLR = new Color(1f, 0.08f, 0.11f);
    public static readonly Color LIFE_1_EFFCLR = new Color(0.36f, 0f, 0f);
    public static readonly Color LIFE_NOTFULL_CLR = new Color(1f, 0.71f, 0.34f);
    public static readonly Color LIFE_NOTFULL_EFFCLR = new Color(0.62f, 0.25f, 0.05f);
    public static readonly Color LIFE_FULL_CLR = new Color(0.53f, 1f, 0.53f);
    public static readonly Color LIFE_FULL_EFFCLR = new Color(0f, 0.44f, 0.21f);
    public static readonly Color CLR_RUNOUT = new Color(1f, 0.1f, 0.1f);
    public static readonly Color CLR_INUSE = new Color(1f, 0.96f, 0.36f);
    public static readonly Color CLR_RESFULL = new Color(0f, 1f, 1f);
    /// <summary>
    /// Same values as CLR_BASIC_CONTENT, and CLR_RESFULL above matches SYSTEM_MSG_COLOR. They are
    /// separate fields, so changing one does not change its twin.
    /// </summary>
    public static readonly Color CLR_TAB_TEXT = new Color(0.82f, 0.99f, 0.99f);
	public static readonly Color CLR_NOSELTAB_TEXT = new Color(0.31f, 0.31f, 0.31f);
	/// <summary>
	/// Seventeen colour names. The position is the index, so moving an entry changes which colour
	/// an index picks.
	/// </summary>
	public static readonly string[] COLOR_AY = { "blue", "teal", "aqua", "navy", "olive", "green", "lime", "purple", "fuchsia", "red", "maroon", "yellow", "orange", "white", "silver", "gray", "black" };
    /// <summary>
    /// Five hex colours in #RRGGBB form; entries 0 and 3 hold the same value, #3377FF.
    /// </summary>
    public static readonly string[] NICO_COLOR_AY = { "#3377FF", "#009999", "#FF33FF", "#3377FF", "#FFFF00" };
    /// <summary>
    /// A char array, the form string.Split takes directly: "3_5".Split(POS_SPLIT_STR) gives "3" and
    /// "5".
    /// </summary>
    public static readonly char[] POS_SPLIT_STR = { '_' };
    /// <summary>
    /// string.Format(SKEFT_RANGE_STR, 10, 20) gives 10 ~ 20.
    /// </summary>
    public const string SKEFT_RANGE_STR = "{0} ~ {1}";
    /// <summary>
    /// Its X and Y are minus and plus the 72 of MAP_BLOCK_HALF_WIDTH, but it is a separate value
    /// and does not follow that constant.
    /// </summary>
    public static readonly Vector3 CMP_POS_OFFSET = new Vector3(-72, 72, 0);
	//店(+1顔)追加ファイル類
	public static readonly int[] STAGEMAP_EFF_ID_AY = { 0, 0, 11, 10, 4, 9, 0, 6 };
	public static readonly int[] STAGEMAP_EFFEX_ID_AY = { 0, 0, 15, 12, 0, 1, 0, 0 };
    /// <summary>
    /// Unlike the surrounding fields, these two are static but not readonly, so any code can assign
    /// a new array or string to them at run time.
    /// </summary>
    public static string[] REWARD_SMALLPIC_AY = { "PIC80_0009s0", "PIC80_0011s0", "PIC80_0013s0", "PIC80_0014s0" };//結果勝利
    public static string REWARD_PIC_STR = "PIC80_0015s1";
    //演出ID(仮)
    public const int VISIBLE_RWDBOX_EFFID = 5;
	public const int FLIP_BLOCK_EFFID = 8;
	public const int STAGE_START_EFFID = 13;
	public const int STAGE_CLEAR_EFFID = 14;
	public const int PREVIEW_EFFID = 19;
	public const int STAGE_FAIL_EFFID = 22;
	public const int STAGE_MAINEVT_EFFID = 21;
	//各段始まりエフェクトID追加（背景、コイン演出）
	public const int STAGE_MIDDLE_GROUND = 23;
	public const int STAGE_GOAL_GROUND = 24;
    public const string OBS_BACK_EFFID = "07_11_03_000";
	public const string STAGE_PAUSEMOVE_EFFID = "10_03_05_000";
	public const string STAGE_PAUSEMOVE_OVER_EFFID = "09_06_03_000";
	public const int BGM_EXPLORE = 21;
	public const int BGM_STAGE_CLEAR = 23;

	/// <summary>
	/// SE_NPC_COME and SE_MIDDLE below share the value 12, so the sound id alone does not tell
	/// these two uses apart.
	/// </summary>
	public const int SE_MOVE = 6;
	public const int SE_REWARDBOX = 7;
	public const int SE_NPC_COME = 12;
	public const int SE_MONSTER = 10;
	public const int SE_MIDDLE = 12;
	public const int SE_MAINEVT = 13;
	public const int SE_BUFF = 17;
	public const int SE_DEBUFF = 19;
	public const int SE_START = 5;
	public const int SE_OBS = 21;
	public const int SE_CLEAR = 22;
	public const int SE_FAIL = 23;
	//バトル
	public const int SE_HIT = 165;

	//戦闘
	public const string WEAPON_HEAD_LETTER = "WP";
	public const short BATTLE_ITEM_NUM = 6;
	public const string BATTLE_FRIEND_SAVE_FILE = "battleFriend.sav";
	public const string BATTLE_START_SAVE_FILE = "battleStart.sav";
	public const string BATTLE_TURN_SAVE_FILE = "battleTurn.sav";
	//戦闘リソース番号名義
	public const int MAX_BASIC_RES_NUM = 2;
	public const int CONTROLLER_RES_NUM = 4;

	//アイテム追加（図鑑用）
	public const int MAX_ITEM_RARITY = 6;
    // gacha
    public const int SE_REWARDBOX_OPEN = 8;
    

    public const int EVENT_POINT_REWARD_STR_ID = 51000;
    public const int ROTARY_PASS_REWARD_STR_ID = 60100;

    public const short TEAM_TOTAL = 5;           //team total
    public const short TEAM_ON_STAGE = 5;        //team on stage
    public const short TEAM_BACK = 4;           //team back
    /// <summary>
    /// A constant expression computed at compile time from the two lines above, so editing either
    /// updates it. DEFENCE_AP_TOTAL further down is a literal and does not work this way.
    /// </summary>
    public const short TEAM_NUM = TEAM_ON_STAGE + TEAM_BACK;           //team members total 9
    public const string DRAG_EFT_FILENAME = "EF00018";
    public const string TOUCH_EFT_FILENAME = "EF00017";
    public const string EFFECT_PATH = "TouchEffect/";
    public const byte TOUCH_EFT_NUM = 4;
    public const int LAYER_DEFAULT = 10000;
    public const int LAYER_RANGE = 40;
    public const int LAYER_RANGE_TOP = 1700;
    //友達
    public const int FRIEND_LONGID_LEN = 9;
    public const int FRIEND_MAX_COUNT = 100;
    public const int FRIEND_ADD_COUNT = 5;
    public const int FRIEND_MAX_ADD = 10;
	public const float CHK_PARTNER_SPACING_TIME = 60f;//パーティんメンバー更新

    //強化
    public const int MAX_EQENHANCE_LV = 5;
	//改造
	public const int REFORM_MIN_RARITY = 3;
	public const int REFORM_ONE_RARE = 4;
	public const int REFORM_NUM = 2;//1度に2個
	//制作
	public const int MAX_FORGING_MAT_NUM = 6;
	//製造
	public const int WPREORDER_COST_MONEY = 1;
	//エフェクトID
	public const int EQ_EFFID_SUCCESS = 4001;
	public const int EQ_EFFID_BIGSUCCESS = 4002;
	public const int EQ_EFFID_SUPERSUCCESS = 4003;
	public const int EQ_EFFID_ENICON = 4004;
	public const int EQ_EFFID_RECAST = 4005;
	public const int EQ_EFFID_RECASTSUPER = 4006;
	public const int EQ_EFFID_REFORM = 4007;
	public const int EQ_EFFID_REFORMSUPER = 4008;
	public const int EQ_EFFID_ENPROGRESS = 4009;
	//SEID
	public const int EQ_SEID_RECAST = 119;
	public const int EQ_SEID_RECASTSUPER = 8;
	public const int EQ_SEID_REFORM = 121;
	public const int EQ_SEID_REFORMSUPER = 17;
	public const int EQ_SEID_ENHANCE = 401;
	public const int EQ_SEID_FORG1 = 415;
	public const int EQ_SEID_FORG2_LOOP = 416;
	public const int EQ_BGMID_FORGANI = 25;
    //infirmary
    public const int INFIRMARY_ID = 3;
    public const float CHK_INFIRMARY_SPACING_TIME = 10f;
    // guild
    public const byte MAX_MSG_COUNT = 50;
    public const byte MAX_CHANNEL_COUNT = 100;
    public const ushort MAX_DIRTY_CHECK_ID = 10000;
    /// <summary>
    /// string.Format(UNDRELINE_SYMBOL, "abc") gives [u]abc[/u].
    /// </summary>
    public const string UNDRELINE_SYMBOL = "[u]{0}[/u]";
    /// <summary>
    /// The facility kinds are numbered 1 to 4, and none uses 0.
    /// </summary>
    public const byte GUILD_FACILITY_BASE_KIND = 1;
    public const byte GUILD_FACILITY_ATKBASE_KIND = 2;
    public const byte GUILD_FACILITY_DEFBASE_KIND = 3;
    public const byte GUILD_FACILITY_ENERGYBASE_KIND = 4;
    public const string NEWCHAR_SAVE_FILE = "newchar.sav";
    // defence
    public const int DEFENCE_AP_MAX = 3;
    public const int DEFENCE_AP_BONUS = 2;
    /// <summary>
    /// 5 is DEFENCE_AP_MAX plus DEFENCE_AP_BONUS, but it is written as a literal, so changing
    /// either of those leaves it at 5.
    /// </summary>
    public const int DEFENCE_AP_TOTAL = 5;
    // frontier
    public const byte FRONTIER_MAP_ID = 5;
    public const string FRONTIER_MAP_OBJNAME = "FrontierMap";
    public const int FRONTIER_TITLE_STR_ID = 400;
    public const int FRONTIER_INFO1_STR_ID = 401;
    public const int FRONTIER_INFO2_STR_ID = 402;
    public const int FRONTIER_MAPNAME_STR_ID = 403;
    // collection
    public const byte COLLECTION_FLAG_BYTES = 50;
    // mission
    public const int MAX_MISSION_ID = 800;
    public const int MIN_TIMEMISSION_ID = 701;
    public const int MIN_DAILYMISSION_ID = 1000;
    public const int MAX_MISSION_MARK_BYTE = 100;
    public const int MAX_MISSION_NUM = 20;
    public const int MAX_TIMEMISSION_NUM = 10;
    public const int MAX_DMISSION_NUM = 8;
    public const int MIN_ROLE_DAILY_IDX = 5;
    public const int MAX_TIMEDMISSION_NUM = 4;
    public const int DAILYBONUS_NEED = 4;
    /// <summary>
    /// Kinds 1 to 3 are consecutive; the daily bonus kind is set apart at 99.
    /// </summary>
    public const int MISSION_KIND_NORMAL = 1;
    public const int MISSION_KIND_TIME = 2;
    public const int MISSION_KIND_DAILY = 3;
    public const int MISSION_KIND_DAILYBONUS = 99;
    // money event
    public const int MAX_MONEYEVT_KIND = 4;
    public const int MONEYEVTKIND_TOTALREFILL = 1;
    public const int MONEYEVTKIND_REFILLDAYS = 2;
    public const int MONEYEVTKIND_TOTALUSEDPT = 3;
    public const int MONEYEVTKIND_DAYUSEDPT = 4;
    public const byte L2DSell_FLAG_BYTES = 25;
    // bit flags
    public static readonly ushort[] WORD_CHECK = { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048, 4096, 8192, 16384, 32768 };
    public static readonly uint[] DWORD_CHECK = { 1u, 2u, 4u, 8u, 16u, 32u, 64u, 128u, 256u, 512u, 1024u, 2048u, 4096u, 8192u, 16384u, 32768u, 65536u, 131072u, 262144u, 524288u, 1048576u, 2097152u, 4194304u, 8388608u, 16777216u, 33554432u, 67108864u, 134217728u, 268435456u, 536870912u, 1073741824u, 2147483648u };
    //item
    public const ushort MAX_ITEMCOUNT = 999;

    public const int SEARCH_TIME = 43200;
    /// <summary>
    /// Both caps sit below int.MaxValue (2147483647). MAX_REALMONEY leaves 147483647 of headroom,
    /// so adding more than that to a value at the cap wraps an int in unchecked arithmetic.
    /// </summary>
    public const int MAX_COIN = 999999999;
	public const int MAX_REALMONEY = 2000000000;
    /// <summary>
    /// CONNECT_ERROR_CODE2_STRID is CONNECT_ERROR_STRID_SHIFT + 1 written as the literal 301, so it
    /// does not follow a change to the shift.
    /// </summary>
    public const int DISCONN_RESULT_STRID_SHIFT = 100;
	public const int CONNECT_ERROR_STRID_SHIFT = 300;
	public const int CONNECT_ERROR_CODE2_STRID = 301;
	//タブ選択済断片
    public const string TAB_SELECTED_PIC = "UIbak_004a";  
    public const string TAB_UNSELECT_PIC = "UIbak_004b";
    //デバッグ
    public const string E758_ACCOUNT_STR = "@1758";
    //ゲーム定数
    public const int MAX_ACTOR_NUM = 20;
    public const int MAX_EVT_NUM = 2000;
    public const ushort PLAYER_NPCID = 10001;
	//MAX_ACTOR_NUM + なまえ
	public const int ASIDE_NAME_ID = 0;
	public const int ROLE_NAME_ID = 1;
	public const int SELECT_NAME_ID = 2;
	public const int UNKNOWN_PEOPLE_ID = 3;
	public const int MAX_SELECT_NUM = 3;
	public const int ACTOR_IDX_SHIFT = 10;
	public const int TALK_STR_PER_SECOND = 10;
	//音声連番開始
	public const int BEGIN_VOICE_ID = 1000000;
	//アイドルモーション、選択肢モーション、表情
	public const string IDLE_ANI_NAME = "I{0:D2}.mtn";
	public const string ACT_ANI_NAME = "A{0:D2}.mtn";
	public const string FACE_ANI_NAME = "F{0:D2}.exp";
	//地図定数
	public const int MAX_STAGE_CLEAR_COND_CNT = 5;
	public const int MAX_MAINEVT_CNT = 12;
	public const int MAX_RNDEVT_CNT = 10;
	public const int MAX_STATE_CNT = 10;
	//(-288, 396)
	public const int MAP_START_X = -288;
	public const int MAP_START_Y = 396;
	//ブロックの大きさ
	public const int MAP_BLOCK_WIDTH = 144;
	public const int MAP_BLOCK_HALF_WIDTH = 72;
	//1ブロックの横ギャップ
	public const int MAP_GAP = 143;
	//一番下ブロックの位置調整
	public const int MAP_BOTTOM_OFFSET_X = 72;
	public const int MAP_BOTTOM_OFFSET_Y = -157;
	//カメラ表示範囲
	public const int MAP_CAM_VIEW_HW = 360;
	public const int MAP_CAM_VIEW_HH = 640;
	//キャラのアンカーと画像のアンカー位置の間
	public const int CHAR_POS_OFFSET_X = 0;
    public const int CHAR_POS_OFFSET_Y = -18;
    //会話位置調整
    public const int TALK_POS_OFFSET_X = 132;
    public const int TALK_POS_OFFSET_Y = 240;
	//ステージ固有イベントコンプID
	public const int STAGE_EVT_COMP_SHIFT = 100;
	public const int STAGE_RND_COMP_SHIFT = 200;
	//状態種類
	public const int MAINSTAGE_STATE_SHIFT = 10000;
	public const int SUBSTAGE_STATE_SHIFT = 100000;
	public const int ACTSTAGE_STATE_SHIFT = 1000000;
	public const int CITY_STATE_SHIFT = 1000;

	public const int EVTTYPE_PROCTYPE_SHIFT = 1000;
    public const int MIN_ADVMAP_SKILLEFF_ID = 1000;

    //地図
    public const string STAGE_MAP_SCENEOBJ = "StageMap";
	public const string MAP_CAMERA_NAME = "mapCamera";
	public const string BLOCK_OBJ = "blockObj";
	public const string TALK_OBJ = "talkObj";
	public const string MAP_ANCHOR_TOP = "anchorTop";
	public const string MAP_ANCHOR_BOTTOM = "anchorBottom";
	public const string MAP_BG = "backGround";
	public const string STAGE_SAVE_FILE = "stage.sav";
    public const string STAGEMAP_SAVE_FILE = "stagemap.sav";
    //文字
    public const string STR_FORMAT_QUBIT = "#,0";
    public const string STR_BRACKET_BEGIN = "(";
    public const string STR_BRACKET_END = ")";
    public const string STR_SEPARATE_MARK_SLASH = "/";
    public const string STR_SEPARATE_MARK_TILDE = "~";
    public const string TEXT_MARK_L = "(";
    public const string TEXT_MARK_R = ")";
    public const string DIS_SYML = ":";
    /// <summary>
    /// Defined through COLOR_END, so it is [-] and follows any change to COLOR_END.
    /// </summary>
    public const string DEF_SHOW_COLOR = COLOR_END;
    public const string CHAT_WHISPER = "@";
    /// <summary>
    /// A single backslash; the doubled one is the C# escape in a regular string literal.
    /// </summary>
    public const string PageBackSlash = "\\";
    public const string GODEX_SCROLL_VONE_ADD_SUB_V = "Btn_Exchange";
}

/// <summary>
/// The table files that the skill and weapon loaders read, by their names in the resource map.
/// </summary>
public static class GP
{
    /// <summary>
    /// Both are defined from GConst constants, so they always equal those names. As consts they are
    /// copied into callers at compile time.
    /// </summary>
    public const string CSKILL_DATA_TEXT64_URL = GConst.FILE_NAME_CHAR_SKILL_DATA;
    public const string WEAPON_DATA_TEXT64_URL = GConst.FILE_NAME_WEAPON_SKELETON_DATA;

    /// <summary>
    /// Returns its argument unchanged, with no prefix, folder or lookup:
    /// GetFileURL(CSKILL_DATA_TEXT64_URL) gives CharSkill, and null gives null.
    /// </summary>
    public static string GetFileURL(string fileName)
    {
        return fileName;
    }
}
