/*
 * Wraps Unity PlayerPrefs as typed static properties for settings, server choice, saved logins,
 * unfinished-stage progress, filter switches and notification IDs. Each getter returns a fixed
 * default while its key is absent. Most setters call PlayerPrefs.Save at once, and several skip
 * the write when the stored value already matches. Account, E758 account and password keys carry a
 * GSNo suffix, so GSNo must be set before those slots are read or written.
 */
using System;
using System.Text;
using UnityEngine;

public class GPlayerPrefs
{
	private const string BGMVOL_PREF_STR = "BgmVol";

	private const string SEVOL_PREF_STR = "SeVol";

	private const string NOTIFICATION_SWITCH = "NotifySwitch";

	private const string ANDROID_NOTIFY_ID = "AndroidNotifyID";

	private const string ANDROID_NOTIFY_ID_FEAST = "AndroidNotifyID_Feast";

	private const string GSIP_PREF_STR = "GSIp";

	private const string GSNO_PREF_STR = "GSNo";

	private const string ACCOUNT_NAME_STR = "AccountName";

	private const string PASSWORD_STR = "Password";

	private const string UNFINISH_STAGEID_STR = "UnFinishStageID";

	private const string UNFINISH_STAGESTEP_STR = "UnFinishStageStep";

	private const string UNFINISH_STAGESN_STR = "UnFinishStageSN";

	private const string MAP_STR = "Map";

	private const string ALL_SWITCH_STR = "AllSwitch";

	private const string GUILD_SWITCH_STR = "GuildSwitch";

	private const string CHANNEL_ID_STR = "ChannelID";

	private const string LOCAL_CHECK_FLAG_STR = "LocalCheckFlag";

	private const string CAN_LOGIN_BRIVEDEX_STR = "CanLoginBRIVEDEX";

	private const string IS_INGERIT_BRIVEDEX_STR = "IsIngeritBRIVEDEX";

	private const string HAS_BRIVEDEX_LOGIN = "HasE758Login";

	private const string BRIVEDEX_ACCOUNT_NAME = "E758AccountName";

	private const string SETTING_MAILSKIP = "SkipMail";

	private const string CHECK_HOT_STAGE2_STR = "CheckHotStage2";

	private const string SETTING_PUSHMSG = "PushMsg";

	/// <summary>
	/// Key and IV strings passed to StringUtil for the Password property, in both directions.
	/// </summary>
	private const string PASSWORD_DES_KEY = "DESKEY__";

	private const string PASSWORD_DES_IV = "DESIV___";

	public static void DelCheckHotStage2()
	{
		PlayerPrefs.DeleteKey(CHECK_HOT_STAGE2_STR);
	}

	/// <summary>
	/// Negative input is clamped to 0, for example -0.3 is stored as 0; there is no upper clamp.
	/// Unlike most setters here, this path does not call Save, so the value reaches disk on a later
	/// Save or when Unity saves at quit.
	/// </summary>
	public static void SetBGMVol(float volVal)
	{
		if (volVal <= 0f)
		{
			volVal = 0f;
		}
		BGMVol = volVal;
	}

	public static void SetSEVol(float volVal)
	{
		if (volVal <= 0f)
		{
			volVal = 0f;
		}
		SEVol = volVal;
	}

	/// <summary>
	/// Reads 0.5 until a value has been stored.
	/// </summary>
	public static float BGMVol
	{
		get
		{
			if (PlayerPrefs.HasKey("BgmVol"))
			{
				return PlayerPrefs.GetFloat("BgmVol");
			}
			return 0.5f;
		}
		set
		{
			PlayerPrefs.SetFloat("BgmVol", value);
		}
	}

	public static float SEVol
	{
		get
		{
			if (PlayerPrefs.HasKey("SeVol"))
			{
				return PlayerPrefs.GetFloat("SeVol");
			}
			return 0.5f;
		}
		set
		{
			PlayerPrefs.SetFloat("SeVol", value);
		}
	}

	/// <summary>
	/// Booleans are stored as 1 or 0; an absent key or any value other than 1 reads as false.
	/// </summary>
	public static bool IsNotifyOFF
	{
		get
		{
			return PlayerPrefs.HasKey("NotifySwitch") && PlayerPrefs.GetInt("NotifySwitch") == 1;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("NotifySwitch", 1);
			}
			else
			{
				PlayerPrefs.SetInt("NotifySwitch", 0);
			}
			PlayerPrefs.Save();
		}
	}

	public static string GSIp
	{
		get
		{
			if (PlayerPrefs.HasKey("GSIp"))
			{
				return PlayerPrefs.GetString("GSIp");
			}
			return string.Empty;
		}
		// Comparing with the current value first skips an unneeded write and Save when nothing
		// changed.
		set
		{
			if (GSIp.Equals(value))
			{
				return;
			}
			PlayerPrefs.SetString("GSIp", value);
			PlayerPrefs.Save();
		}
	}

	public static int GSNo
	{
		get
		{
			if (PlayerPrefs.HasKey("GSNo"))
			{
				return PlayerPrefs.GetInt("GSNo");
			}
			// Server number 1 is the default, and it maps to the unsuffixed account keys below.
			return 1;
		}
		set
		{
			if (GSNo == value)
			{
				return;
			}
			PlayerPrefs.SetInt("GSNo", value);
			PlayerPrefs.Save();
		}
	}

	public static string E758AccountName
	{
		get
		{
			// The key suffix is empty for server 1 and the number otherwise, for example GSNo 3
			// gives "E758AccountName3", so each server keeps its own slot.
			string key = "E758AccountName" + ((GSNo != 1) ? GSNo.ToString() : string.Empty);
			if (PlayerPrefs.HasKey(key))
			{
				return PlayerPrefs.GetString(key);
			}
			return string.Empty;
		}
		set
		{
			string key = "E758AccountName" + ((GSNo != 1) ? GSNo.ToString() : string.Empty);
			// The comparison reads through the getter, which builds the same key, so it checks the
			// slot that would be written.
			if (E758AccountName.Equals(value))
			{
				return;
			}
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}
	}

	public static string AccountName
	{
		get
		{
			string key = "AccountName" + ((GSNo != 1) ? GSNo.ToString() : string.Empty);
			if (PlayerPrefs.HasKey(key))
			{
				return PlayerPrefs.GetString(key);
			}
			return string.Empty;
		}
		set
		{
			string key = "AccountName" + ((GSNo != 1) ? GSNo.ToString() : string.Empty);
			if (AccountName.Equals(value))
			{
				return;
			}
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}
	}

	public static string Password
	{
		get
		{
			string key = "Password" + ((GSNo != 1) ? GSNo.ToString() : string.Empty);
			string result = string.Empty;
			if (PlayerPrefs.HasKey(key))
			{
				result = PlayerPrefs.GetString(key);
				// The stored text is ciphertext, and StringUtil turns it back into the plain
				// password before it is returned.
				return StringUtil.FromCryptDes(result, PASSWORD_DES_KEY, PASSWORD_DES_IV);
			}
			return string.Empty;
		}
		set
		{
			// The new value is encrypted up front, but it is written only when the decrypted
			// stored password differs from the plain value, so an unchanged password causes no
			// Save.
			string text = StringUtil.ToCryptDes(value, PASSWORD_DES_KEY, PASSWORD_DES_IV);
			if (!Password.Equals(value))
			{
				string key = "Password" + ((GSNo != 1) ? GSNo.ToString() : string.Empty);
				PlayerPrefs.SetString(key, text);
				PlayerPrefs.Save();
			}
		}
	}

	public static void SetPointId(byte aMapId, ushort aPointId)
	{
		// The key combines map, player and server group, for example map 2, player 100, group 5
		// gives "Map2_100_5", so each character keeps its own point per map. It reads
		// GData.mPlayerLoginInfo at call time, so the login info must be filled in first.
		PlayerPrefs.SetInt("Map" + aMapId + "_" + GData.mPlayerLoginInfo.playerID + "_" + GData.mPlayerLoginInfo.serverGroupID, aPointId);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Builds the same key as SetPointId and returns 0 when no point was saved for it.
	/// </summary>
	public static int GetPointId(byte aMapId)
	{
		if (PlayerPrefs.HasKey("Map" + aMapId + "_" + GData.mPlayerLoginInfo.playerID + "_" + GData.mPlayerLoginInfo.serverGroupID))
		{
			return PlayerPrefs.GetInt("Map" + aMapId + "_" + GData.mPlayerLoginInfo.playerID + "_" + GData.mPlayerLoginInfo.serverGroupID);
		}
		return 0;
	}

	public static int UnFinishStageID
	{
		get
		{
			if (PlayerPrefs.HasKey("UnFinishStageID"))
			{
				return PlayerPrefs.GetInt("UnFinishStageID");
			}
			return 0;
		}
		set
		{
			PlayerPrefs.SetInt("UnFinishStageID", value);
			PlayerPrefs.Save();
		}
	}

	public static int UnFinishStageStep
	{
		get
		{
			if (PlayerPrefs.HasKey("UnFinishStageStep"))
			{
				return PlayerPrefs.GetInt("UnFinishStageStep");
			}
			// -1 is returned when nothing is saved, which keeps "no saved step" apart from step 0.
			return -1;
		}
		set
		{
			PlayerPrefs.SetInt("UnFinishStageStep", value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The value is kept as a decimal string because PlayerPrefs stores only int; a value such as
	/// 4000000000 would not fit in an int but keeps its full range as text.
	/// </summary>
	public static uint UnFinishStageSN
	{
		get
		{
			if (PlayerPrefs.HasKey("UnFinishStageSN"))
			{
				string @string = PlayerPrefs.GetString("UnFinishStageSN");
				uint result;
				// A missing or unparsable string both give 0.
				if (uint.TryParse(@string, out result))
				{
					return result;
				}
				return 0u;
			}
			return 0u;
		}
		set
		{
			PlayerPrefs.SetString("UnFinishStageSN", value.ToString());
			PlayerPrefs.Save();
		}
	}

	public static bool IsLobbyFilterOFF
	{
		get
		{
			return PlayerPrefs.HasKey("AllSwitch") && PlayerPrefs.GetInt("AllSwitch") == 1;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("AllSwitch", 1);
			}
			else
			{
				PlayerPrefs.SetInt("AllSwitch", 0);
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Reads the same "AllSwitch" key as IsLobbyFilterOFF but returns the raw number.
	/// IsLobbyFilterOFF stores 0 or 1, and the byte cast keeps only the low eight bits of any other
	/// int.
	/// </summary>
	public static byte LobbyFilterByte
	{
		get
		{
			if (PlayerPrefs.HasKey("AllSwitch"))
			{
				return (byte)PlayerPrefs.GetInt("AllSwitch");
			}
			return 0;
		}
	}

	public static bool IsGuildFilterOFF
	{
		get
		{
			return PlayerPrefs.HasKey("GuildSwitch") && PlayerPrefs.GetInt("GuildSwitch") == 1;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("GuildSwitch", 1);
			}
			else
			{
				PlayerPrefs.SetInt("GuildSwitch", 0);
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Raw byte view of the "GuildSwitch" key, read the same way as LobbyFilterByte.
	/// </summary>
	public static byte GuildFilterByte
	{
		get
		{
			if (PlayerPrefs.HasKey("GuildSwitch"))
			{
				return (byte)PlayerPrefs.GetInt("GuildSwitch");
			}
			return 0;
		}
	}

	public static int ChannelID
	{
		get
		{
			// The default overload returns 1 when the key is absent.
			return PlayerPrefs.GetInt("ChannelID", 1);
		}
		set
		{
			if (ChannelID == value)
			{
				return;
			}
			PlayerPrefs.SetInt("ChannelID", value);
			PlayerPrefs.Save();
		}
	}

	public static bool Setting_SkipMail
	{
		get
		{
			return PlayerPrefs.HasKey("SkipMail") && PlayerPrefs.GetInt("SkipMail") == 1;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("SkipMail", 1);
			}
			else
			{
				PlayerPrefs.SetInt("SkipMail", 0);
			}
			PlayerPrefs.Save();
		}
	}

	public static bool Setting_PushMsg
	{
		get
		{
			return PlayerPrefs.HasKey("PushMsg") && PlayerPrefs.GetInt("PushMsg") == 1;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("PushMsg", 1);
			}
			else
			{
				PlayerPrefs.SetInt("PushMsg", 0);
			}
			PlayerPrefs.Save();
		}
	}

	public static int LocalCheckFlag
	{
		get
		{
			if (PlayerPrefs.HasKey("LocalCheckFlag"))
			{
				return PlayerPrefs.GetInt("LocalCheckFlag");
			}
			return 0;
		}
		set
		{
			PlayerPrefs.SetInt("LocalCheckFlag", value);
			PlayerPrefs.Save();
		}
	}

	public static bool HasLoginBRIVEDEX
	{
		get
		{
			return PlayerPrefs.HasKey("HasE758Login") && PlayerPrefs.GetInt("HasE758Login") == 1;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("HasE758Login", 1);
			}
			else
			{
				PlayerPrefs.SetInt("HasE758Login", 0);
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// This property reads and writes the "CanLoginBRIVEDEX" key.
	/// </summary>
	public static bool IsCanIngeritBRIVEDEX
	{
		get
		{
			return PlayerPrefs.HasKey("CanLoginBRIVEDEX") && PlayerPrefs.GetInt("CanLoginBRIVEDEX") == 1;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("CanLoginBRIVEDEX", 1);
			}
			else
			{
				PlayerPrefs.SetInt("CanLoginBRIVEDEX", 0);
			}
			PlayerPrefs.Save();
		}
	}

	public static bool IsIngeritBRIVEDEX
	{
		get
		{
			return PlayerPrefs.HasKey("IsIngeritBRIVEDEX") && PlayerPrefs.GetInt("IsIngeritBRIVEDEX") == 1;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("IsIngeritBRIVEDEX", 1);
			}
			else
			{
				PlayerPrefs.SetInt("IsIngeritBRIVEDEX", 0);
			}
			PlayerPrefs.Save();
		}
	}

	public static int AndroidNotifyID
	{
		get
		{
			if (PlayerPrefs.HasKey("AndroidNotifyID"))
			{
				return PlayerPrefs.GetInt("AndroidNotifyID");
			}
			// -1 when no ID has been stored; the setter skips the write when the ID is unchanged.
			return -1;
		}
		set
		{
			if (AndroidNotifyID == value)
			{
				return;
			}
			PlayerPrefs.SetInt("AndroidNotifyID", value);
			PlayerPrefs.Save();
		}
	}

	public static int AndroidNotifyID_Feast
	{
		get
		{
			if (PlayerPrefs.HasKey("AndroidNotifyID_Feast"))
			{
				return PlayerPrefs.GetInt("AndroidNotifyID_Feast");
			}
			// Same pattern as AndroidNotifyID, with its own key and a default of -1.
			return -1;
		}
		set
		{
			if (AndroidNotifyID_Feast == value)
			{
				return;
			}
			PlayerPrefs.SetInt("AndroidNotifyID_Feast", value);
			PlayerPrefs.Save();
		}
	}
}
