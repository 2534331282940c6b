/// <summary>
/// Names of the tables that Main loads with GData.LoadStructData: the data file names of GConst.
/// </summary>
public static class GStringTable
{
	/// <summary>
	/// Each name is a const copy of a GConst file name. Const values are copied into the code that
	/// uses them at compile time, so code built against an older GConst keeps the older name until
	/// it is rebuilt.
	/// </summary>
	public const string _UIStrDataName = GConst.FILE_NAME_UISTR_DATA;
	public const string _CommonStrDataName = GConst.FILE_NAME_COMMSTR_DATA;
	/// <summary>
	/// Some names differ from their GConst source: this one reads the event string file,
	/// _DemoTextDataName the text file, _MissionCondKindStrDataName the mission strings and
	/// _Weapon_ArmorStrDataName the equipment strings.
	/// </summary>
	public const string _ActStrDataName = GConst.FILE_NAME_EVENT_STR_DATA;
	public const string _ChanceStrDataName = GConst.FILE_NAME_CHANCEEVTSTR_DATA;
	public const string _CityStrDataName = GConst.FILE_NAME_CITYNAMESTR_DATA;
	/// <summary>
	/// Not every entry is a string table: the connect battle, defence, reform, event reward and
	/// loading char entries name plain data files.
	/// </summary>
	public const string _ConnectBattleDataName = GConst.FILE_NAME_CONNECT_BATTLE_DATA;
	public const string _ConnectBattleStrDataName = GConst.FILE_NAME_CONNECT_BATTLE_STR_DATA;
	public const string _DefenceDataName = GConst.FILE_NAME_DEFENCE_DATA;
	public const string _DefenceStrDataName = GConst.FILE_NAME_DEFENCE_STR_DATA;
	public const string _DemoTextDataName = GConst.FILE_NAME_TEXT_DATA;
	public const string _DirtyStrDataName = GConst.FILE_NAME_DIRTYWORD_STR_DATA;
	public const string _EffectStrDataName = GConst.FILE_NAME_EFFECTSTR_DATA;
	public const string _EventRewardDataName = GConst.FILE_NAME_EVENT_REWARD_DATA;
	public const string _GachaStrDataName = GConst.FILE_NAME_GACHASTR_DATA;
	public const string _ItemStrDataName = GConst.FILE_NAME_ITEMSTR_DATA;
	public const string _Live2DTalkStrDataName = GConst.FILE_NAME_LIVE2D_TALK_STR_DATA;
	public const string _LoadingCharDataName = GConst.FILE_NAME_LOADING_CHAR_DATA;
	public const string _LuckyBagStrDataName = GConst.FILE_NAME_LUCKYBAG_STR_DATA;
	public const string _MailStrDataName = GConst.FILE_NAME_MAIL_STR_DATA;
	public const string _MemoryStrDataName = GConst.FILE_NAME_MEMORY_STR_DATA;
	public const string _MissionCondKindStrDataName = GConst.FILE_NAME_MISSION_STR_DATA;
	public const string _NpcTeamStrDataName = GConst.FILE_NAME_NPCTEAMSTR_DATA;
	public const string _PackageStrDataName = GConst.FILE_NAME_PACKAGE_STR_DATA;
	public const string _RandomNameStrDataName = GConst.FILE_NAME_RANDOMNAME_STR_DATA;
	public const string _ReformDataName = GConst.FILE_NAME_REFORM_DATA;
	public const string _SkillStrDataName = GConst.FILE_NAME_SKILLSTR_DATA;
	public const string _StageNameStrDataName = GConst.FILE_NAME_STAGENAMESTR_DATA;
	public const string _StageNpcTalkStrDataName = GConst.FILE_NAME_STAGE_NPCTALK_DATA;
	public const string _StoreStrDataName = GConst.FILE_NAME_STORE_STR_DATA;
	public const string _StrengthenStrDataName = GConst.FILE_NAME_STRENGTHENSTR_DATA;
	/// <summary>
	/// Callers use each identifier exactly as spelled, so renaming this or any other entry breaks
	/// every reference to it.
	/// </summary>
	public const string _SystemSayContentStrataName = GConst.FILE_NAME_SYSTEMSAY_STR_DATA;
	public const string _TipStrDataName = GConst.FILE_NAME_TIP_STR_DATA;
	public const string _Weapon_ArmorStrDataName = GConst.FILE_NAME_EQUIPSTR_DATA;
}
