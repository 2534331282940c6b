/*
 * Holds the battle tuning values as constants and static fields, with no methods or instance
 * state. Plain const members are copied into calling code when it is compiled. The Anti-Cheat
 * Toolkit Obscured fields are built when the class is first used, keep their values encoded in
 * memory, and convert to and from the plain types implicitly. Some fields are computed from
 * others, so declaration order and PRESET_LEVEL matter.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour but declares only static and const members, so none of its values
/// depend on an instance being attached to a GameObject.
/// </summary>
public class BattleConst : MonoBehaviour
{
	public const double HIT_SOUND_TIME = 10d;
	public const double ATK_SOUND_TIME = 10d;
	public const double DIE_SOUND_TIME = 10d;
	public const ushort INIT_MAP_ID = 5;
	public const string CONNECT_ATK_BUFF_SPRITE_PREFIX = "teamfight";
	public const string EFFECT_REBORN = "09_06_03_000";
	public const string EFFECT_BOMB = "07_21_03_000";
	public const string EFFECT_ATK_BUFF = "07_01_03_000";
	public const string EFFECT_FLY = "05_05_01_000";
	public const string EFFECT_BURN = "10_01_03_001";
	public const string EFFECT_FREEZE = "10_02_02_002";
	public const string EFFECT_CONTROL = "10_07_01_000";
	public const string EFFECT_FRIGHTEN = "10_06_01_000";
	public const string EFFECT_PARALYSE = "10_03_03_000";
	public const string EFFECT_WEAKEN = "10_05_08_000";
	public const int PRESET_LEVEL = 10;
	public const int PRESET_LEADER_IDX = 0;
	public const int PRESET_FRIEND_IDX = 4;
	/// <summary>
	/// Skill effect codes sit in separate ranges: 254 alone, 1001 to 1003, and 2001 to 2005, and
	/// each code must stay unique.
	/// </summary>
	public const int SK_EFF_MULTISKILL = 254;
	public const int SK_EFF_FOODCOST_REDUCE = 1001;
	public const int SK_EFF_WATERCOST_REDUCE = 1002;
	public const int SK_EFF_OILCOST_REDUCE = 1003;
	public const int SK_EFF_LIFE_RECOVER = 2001;
	public const int SK_EFF_STAGEBLK_PREVIEW = 2002;
	public const int SK_EFF_STAGEBLK_RNDTRANS = 2003;
	public const int SK_EFF_STAGEBLK_ADDMOVERANGE = 2004;
	public const int SK_EFF_STAGEBLK_PAUSEMOVE = 2005;

	/// <summary>
	/// Five offsets built with the two-argument Vector3 constructor, so z is 0. Entries 1 and 2
	/// mirror each other across y, as do entries 3 and 4.
	/// </summary>
	public static readonly ObscuredVector3[] DIST_BETWEEN_ENEMY = new ObscuredVector3[]
	{
		new Vector3(160f, 0f),
		new Vector3(135f, 40f),
		new Vector3(135f, -40f),
		new Vector3(200f, 20f),
		new Vector3(200f, -20f)
	};

	/// <summary>
	/// Holds the values 1 to 5 in a shuffled order, one for each entry of DIST_BETWEEN_ENEMY, and
	/// is a plain short array rather than an obscured one.
	/// </summary>
	public static readonly short[] PANEL_DEPTH_PLUS = new short[] { 3, 1, 5, 2, 4 };

	/// <summary>
	/// Six rows of three values. The first value stays 5500, the second is 2000 from row 1 on, and
	/// the third is 0 in rows 0 and 1, then climbs by 100 from 800 to 1100.
	/// </summary>
	public static readonly ObscuredShort[][] CRYSTAL_PROPERTY = new ObscuredShort[][]
	{
		new ObscuredShort[] { (short)5500, (short)0, (short)0 },
		new ObscuredShort[] { (short)5500, (short)2000, (short)0 },
		new ObscuredShort[] { (short)5500, (short)2000, (short)800 },
		new ObscuredShort[] { (short)5500, (short)2000, (short)900 },
		new ObscuredShort[] { (short)5500, (short)2000, (short)1000 },
		new ObscuredShort[] { (short)5500, (short)2000, (short)1100 }
	};

	/// <summary>
	/// Both tables have five rising entries, so an index must stay within 0 to 4, and at each index
	/// the fever value is at least the burst value.
	/// </summary>
	public static readonly ObscuredFloat[] BURST_DAMAGE_UP = new ObscuredFloat[] { 1.1f, 1.2f, 1.3f, 1.4f, 1.5f };
	public static readonly ObscuredFloat[] FEVER_DAMAGE_UP = new ObscuredFloat[] { 1.3f, 1.4f, 1.5f, 1.6f, 1.8f };
	public static readonly ObscuredByte MAX_PEOPLE_NUM = (byte)6;
	public static readonly ObscuredByte ENEMY_MAX_PEOPLE = (byte)24;
	public static readonly ObscuredByte STAND_OVER_FIELD = (byte)100;
	public static readonly ObscuredFloat ATK_DASH_BACK_TIMEOUT = 2f;
	/// <summary>
	/// Casts PRESET_LEVEL, so this field, SP_PLUS_MAGICIAN_HIT, SP_PLUS_GET_CRYSTAL and
	/// ATK_WARRIOR_RANGE all equal 10 and change together if PRESET_LEVEL changes.
	/// </summary>
	public static readonly ObscuredUShort HP_HEALER_RECOVERY = (ushort)PRESET_LEVEL;
	public static readonly ObscuredUShort MAX_SP = (ushort)100;
	public static readonly ObscuredUShort SP_PLUS_SKILL_ATK = (ushort)4;
	public static readonly ObscuredUShort SP_PLUS_SKILL_OTHER = (ushort)5;
	public static readonly ObscuredUShort SP_PLUS_MAGICIAN_ATK = (ushort)6;
	public static readonly ObscuredUShort SP_PLUS_MAGICIAN_HIT = (ushort)PRESET_LEVEL;
	public static readonly ObscuredUShort SP_PLUS_OTHER_HIT = (ushort)8;
	public static readonly ObscuredUShort SP_PLUS_GET_CRYSTAL = (ushort)PRESET_LEVEL;
	public static readonly ObscuredUShort ATK_WARRIOR_RANGE = (ushort)PRESET_LEVEL;
	public static readonly ObscuredUShort ATK_WARRIOR_UP = (ushort)5;
	public static readonly ObscuredUShort ACT_POW_RECOVERY = (ushort)1000;
	public static readonly ObscuredUShort DEF_POW_RECOVERY = (ushort)1100;
	public static readonly ObscuredUShort CHANGE_POW_COST = (ushort)5;
	public static readonly ObscuredFloat ATK_CD_TIME = 2f;
	public static readonly ObscuredUShort CRITICAL_DAMAGE_UP = (ushort)15000;
	public static readonly ObscuredUShort FLY_DAMAGE_UP = (ushort)14000;
	public static readonly ObscuredUShort DEF_DAMAGE_DOWN = (ushort)4000;
	public static readonly ObscuredFloat OCCU_DAMAGE_UP = 1.5f;
	public static readonly ObscuredFloat OCCU_DAMAGE_DOWN = 0.8f;
	/// <summary>
	/// 32767 is short.MaxValue, the largest value this field can hold.
	/// </summary>
	public static readonly ObscuredShort BUFF_INFINITY = (short)32767;
	public static readonly ObscuredUShort DIST_START_DASH = (ushort)500;
	public static readonly ObscuredFloat DIST_ERR_RANGE = 21f;
	/// <summary>
	/// The three marker values are distinct, and each lies above STAND_OVER_FIELD (100) and
	/// ENEMY_MAX_PEOPLE (24).
	/// </summary>
	public static readonly ObscuredByte STAND_IDX_CENTER = (byte)255;
	public static readonly ObscuredByte STAND_IDX_ITEM = (byte)207;
	public static readonly ObscuredByte STAND_IDX_NULL = (byte)143;
	public static readonly ObscuredFloat GLOBAL_ATK_LOCK = 0.1f;
	public static readonly ObscuredFloat WORD_SHOW_TIME = 2f;
	public static readonly ObscuredUShort BATTLE_WAVE_TIME = (ushort)20;
	public static readonly ObscuredFloat FLOAT_ERROR_RANGE = 0.0001f;
	public static readonly ObscuredFloat BF_MODE_OFF_TIME = 1.5f;
	public static readonly ObscuredByte FATAL_BURST = (byte)0;
	public static readonly ObscuredByte FATAL_FEVER = (byte)60;
	public static readonly ObscuredByte COMBO_BURST = (byte)30;
	public static readonly ObscuredByte COMBO_FEVER = (byte)60;
	public static readonly ObscuredFloat COMBO_BURST_UP = 1.25f;
	public static readonly ObscuredFloat COMBO_FEVER_UP = 1.5f;
	public static readonly ObscuredFloat BATTLE_TIME_MAX = 50f;
	/// <summary>
	/// Reads BATTLE_TIME_MAX through an explicit float cast and adds 10, giving 60. Static
	/// initializers run in declaration order, so BATTLE_TIME_MAX must stay declared above this
	/// field.
	/// </summary>
	public static readonly ObscuredFloat WAIT_TIME_MAX = (float)BATTLE_TIME_MAX + 10f;
	public static readonly string[] CONNECT_COLOR = new string[] { "", "", "", "", "" };
	/// <summary>
	/// Each defending enemy adds one more share of the recovery in PvP.
	/// </summary>
	public static readonly ObscuredUInt ENEMY_DEFENDER_RECOVERY_RATIO_PVP = 1u;
	public static readonly ObscuredUInt ENEMY_TOTAL_ACT_P = 10u;
	/// <summary>
	/// The trailing space separates the tag from any text appended after it.
	/// </summary>
	public const string DEBUG_BATTLELOG_TAG = "[BattleEnd] ";
	/// <summary>
	/// Animation names as MecanimController.Play(FName, bool) and CheckAnimationName take them.
	/// </summary>
	public const string ANI_DEAD = "Down";
}
