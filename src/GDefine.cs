/*
 * Gathers build-wide settings: server ports, a version number, web link strings, UI sprite and
 * button names, and text fragments for labels. It also has getter properties that hard-code build
 * switches: debug off, asset loading, no caching, not an APK build, and the Taiwan area. The two
 * server addresses are mutable static fields, set once in the static constructor. Store product
 * IDs and their counts come from parallel array properties, and each getter builds a new array on
 * every call, so changing a returned array does not affect later reads.
 */
using System.Runtime.CompilerServices;
using X4vckRISblwYfhcLu1;

public static class GDefine
{
	public const int GAME_SERVER_PORT = 5172;

	public const int MFC_SERVER_PORT = 5173;

	public const int VERSION = 20103;

	public const string WEB_NEWS = "";

	public const string WEB_OFFICIAL = "http://www.game.example/active/";

	public const string WEB_BUG_REPORT = "";

	public const string WEB_REWARDINFO = "";

	public const string WEB_FANS = "";

	public const string WEB_HELP = "";

	public const string WEB_APPSTORE = "https://itunes.apple.com/tw/app/mo-ri-zhi-zi/id1105756533";

	public const string WEB_GOOGLEPLAY = "https://play.google.com/store/apps/details?id=com.ixdeza.cod1";

	public const string WEB_APKDOWNLOAD = "";

	public const string WEB_RANKING = "";

	public const string WEB_INVITE = "http://www.game.example/info/";

	public const string WEB_APK_REFILL = "http://www.game.example/redeem_Mycard?userId=";

	public const string TEAM_BACKWORD_BTN = "Btn_BattleTeamSwitchLeft";

	public const string TEAM_NEXT_BTN = "Btn_BattleTeamSwitchRight";

	public const string LOCK_PIC1 = "rwd_icon_lock_out";

	public const string LOCK_PIC2 = "rwd_icon_lock_on";

	public const string LV_HEAD = "Lv.";

	public const string SLASH = "/";

	public const string LINE_SWUNG_DASH = "~";

	/// <summary>
	/// These constants copy GConst values at compile time, so code using them must be recompiled
	/// after the GConst values change.
	/// </summary>
	public const string NEW_LINE = GConst.ENDL;

	/// <summary>
	/// Opens a hex color tag. Text that uses it is expected to end with COLOR_END.
	/// </summary>
	public const string RANK_UP_COLOR = "[00ff00]";

	public const string COLOR_END = GConst.COLOR_END;

	/// <summary>
	/// This constant and INFO_02_CONTRACT_R are the opening and closing parentheses put around a
	/// piece of text.
	/// </summary>
	public const string INFO_02_CONTRACT = "(";

	public const string INFO_02_CONTRACT_R = ")";

	/// <summary>
	/// Because this is a const false, any branch that tests it is removed when compiled.
	/// </summary>
	public const bool IsKorLang = false;

	/// <summary>
	/// Set by the static constructor before any static member is first used, but writable
	/// afterwards by any code.
	/// </summary>
	public static string GAME_SERVER_IP;

	public static string MFC_SERVER_IP;

	/// <summary>
	/// Fixed to false, so MoneyURL always takes its second branch.
	/// </summary>
	public static bool _Debug
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return false;
		}
	}

	public static EDataLoadType _LoadType
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return EDataLoadType.Asset;
		}
	}

	public static bool _UseCaching
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return false;
		}
	}

	public static bool _IsAPK
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return false;
		}
	}

	public static EArea _Area
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return EArea.Taiwan;
		}
	}

	/// <summary>
	/// Picks one of two strings from D75ygOBQH by argument. Since _Debug is false, it always
	/// returns the one for 5512.
	/// </summary>
	public static string MoneyURL
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_Debug)
			{
				return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5396);
			}
			return yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5512);
		}
	}

	/// <summary>
	/// Seven entries, as ProductNum has, so the two arrays can be read index by index.
	/// </summary>
	public static string[] ProductID
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return new string[7]
			{
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5626),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5668),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5712),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5756),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5800),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5846),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5892)
			};
		}
	}

	/// <summary>
	/// Ten entries, matching the ten in SpecialProductNum.
	/// </summary>
	public static string[] SpecialProductID
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return new string[10]
			{
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5938),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5982),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6026),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6070),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6114),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6158),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6202),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6248),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6294),
				yMs8kGHnxK8u8PsnAJ.D75ygOBQH(6340)
			};
		}
	}

	/// <summary>
	/// Values rise from 2 to 200. For example, index 2 gives 14.
	/// </summary>
	public static ushort[] ProductNum
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return new ushort[7] { 2, 6, 14, 28, 60, 80, 200 };
		}
	}

	/// <summary>
	/// Not sorted: the third value, 7, is below the first, 18. Callers should not assume any order.
	/// </summary>
	public static ushort[] SpecialProductNum
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return new ushort[10] { 18, 24, 7, 19, 32, 47, 65, 105, 130, 150 };
		}
	}

	/// <summary>
	/// Runs once before first static use. Both addresses get the same string, from argument 5364.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static GDefine()
	{
		GAME_SERVER_IP = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5364);
		MFC_SERVER_IP = yMs8kGHnxK8u8PsnAJ.D75ygOBQH(5364);
	}

	public static string IABPublicKey
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return string.Empty;
		}
	}
}
