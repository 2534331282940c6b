using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class RMSGlobal
{
	public const string ASSETS_PATH = "Assets/";
	public const string RESMAGDATA_FILE = "ResMagData.txt";
	public const string ASSET_DATA_FILE_LIST = "FileListData.txt";
	public const string LIGHT_DATA_FILE_LIST = "LightFileData.txt";
	public const string DATA_SERVER_IP_FILE = "DataServerIP.txt";
	public const string VERSION_FILE = "Version.txt";
	public const string MAINTAIN_FILE = "Maintain.txt";
	public const string DATA_MANIFEST_FILE = "bundle";
	public const string DATA_MANIFEST_BDNAME = "AssetBundleManifest";
	public const string DATA_PATH = "data/";
	public const string PACKAGE_DATA_EXT = ".pkg";
	public const string PNG_DATA_CHK_STR = "PNG";
	public const byte PNG_XOR_BYTE = 13;
	public const string UI_FONT = "ui/ui_font.pkg";
	public const string UI_AT01 = "ui/ui_at01.pkg";
	public const string ASSETBUNDLE_PATH = "/ANDROID/";
	public const string MUSIC_PATH = "Music";
	public const string RESOURCES_DIR = "Resources";
	public const string SAVE_BUNDLE_PATH = "BuildData/bundle/";
	public const string SAVE_BUNDLEDATA_PATH = "BuildData/txt/";
	public const string SAVE_UNCOMPRESS_BUNDLE_PATH = "StreamingAssets/data/";
	public static string DATA_SERVER_URL;
	// Per-server prefix of local save files, like the per-server prefs: empty for server 1
	public static string SVR_PK
	{
		get { return (GPlayerPrefs.GSNo != 1) ? GPlayerPrefs.GSNo.ToString() : string.Empty; }
	}
	public static readonly string[] FIRSTPACK_ABNAME_AY;
	public static readonly string[] BASIC_ABNAME_AY;

	/// <summary>
	/// Entries are matched as substrings by ChkPassFile, not as whole names.
	/// </summary>
	public static readonly string[] BUILD_PASS_FILE_AY = new string[]
	{
		"UI_FatalSkillEdit",
		"UI_Live2DSensorEdit"
	};
	public static string[] SPLIT_STR = new string[]
	{
		","
	};
	public static string[] SPLIT_STRENDL = new string[]
	{
		"\n"
	};
	public static bool ChkEditor()
	{
		return false;
	}
	public static bool ChkWebPlayer()
	{
		return false;
	}
	/// <summary>
	/// A path containing any entry anywhere, such as "ui/UI_FatalSkillEdit.prefab", gives true.
	/// </summary>
	public static bool ChkPassFile(string pathStr)
	{
		for (int i = 0; i < RMSGlobal.BUILD_PASS_FILE_AY.Length; i++)
		{
			string value = RMSGlobal.BUILD_PASS_FILE_AY[i];
			if (pathStr.Contains(value))
			{
				return true;
			}
		}
		return false;
	}
	public static bool ChkIsPNGData(string pathStr)
	{
		// Only all-upper "PNG" or all-lower "png" match, so a path containing only "Png" gives
		// false.
		return pathStr.Contains("PNG") || pathStr.Contains("PNG".ToLower());
	}
	public static string ResourcesPath
	{
		get
		{
			// Gives "Resources/bundlerun/" when the load type is Asset, and "Resources/"
			// otherwise.
			return "Resources/" + ((GDefine._LoadType != EDataLoadType.Asset) ? string.Empty : "bundlerun/");
		}
	}
	static RMSGlobal()
	{
		RMSGlobal.BASIC_ABNAME_AY = new string[]
		{
			"boot/fat_fullresize.pkg",
			"boot/fth_fullresize.pkg",
			"boot/pitayabg_model.pkg",
			"sound/bgm/bgm100.pkg",
			"sound/bgm/bgm110.pkg",
			"sound/bgm/bgm048.pkg"
		};
		RMSGlobal.FIRSTPACK_ABNAME_AY = new string[]
		{
			"char/id/2/2.pkg",
			"char/id/4/4.pkg",
			"char/id/5/5.pkg",
			"char/id/6/6.pkg",
			"char/id/7/7.pkg",
			"char/id/8/8.pkg",
			"char/id/9/9.pkg",
			"char/id/10/10.pkg"
		};
		RMSGlobal.DATA_SERVER_URL = "http://172.27.112.79/";
	}
	public static string GetDataPath(string fileName)
	{
		// Once GData.mIsLoaded is set, the check passes without touching disk, so every name then
		// resolves under persistentDataPath.
		if (RMSGlobal.ChkCacheDataHaveFile(fileName))
		{
			return RMSGlobal.GetDLFileSavePath(fileName);
		}
		return RMSGlobal.GetRawDataPath(fileName);
	}
	public static string GetDLFileSavePath(string fileName)
	{
		return Application.persistentDataPath + "/" + fileName;
	}
	public static bool ChkCacheDataHaveFile(string fileName)
	{
		// ChkWebPlayer returns false here, so this branch is the one that runs.
		if (!RMSGlobal.ChkWebPlayer())
		{
			if (GData.mIsLoaded)
			{
				return true;
			}
			string dLFileSavePath = RMSGlobal.GetDLFileSavePath(fileName);
			return System.IO.File.Exists(dLFileSavePath);
		}
		return false;
	}
	public static string GetRawDataPath(string fileName)
	{
		return Application.streamingAssetsPath + "/" + fileName;
	}
	public static string GetPkgDataUrl(string fileName)
	{
		return RMSGlobal.GetDataUrl(fileName + ".pkg");
	}
	public static string GetDataUrl(string fileName)
	{
		string text = RMSGlobal.GetDataPath(fileName);
		// The check looks for the scheme anywhere in the text, so a path that already carries it
		// is not prefixed again.
		if (!text.Contains("file://"))
		{
			text = "file://" + text;
		}
		// Uri.AbsoluteUri escapes characters such as spaces, so "a b.pkg" comes back as
		// "a%20b.pkg".
		Uri uri = new Uri(text);
		text = uri.AbsoluteUri;
		return text;
	}
	public static string GetDataServerUrl(string fileName, long fileVer)
	{
		string text = string.Empty;
		EArea eArea = GDefine._Area;
		EArea eArea2 = eArea;
		// Maps the region to a folder: HongKong gives data_hk/, Taiwan data_tw/, Japan data_jp/,
		// China data_cn/, and any other region gives no folder.
		if (eArea2 != EArea.HongKong)
		{
			if (eArea2 != EArea.Taiwan)
			{
				if (eArea2 != EArea.Japan)
				{
					if (eArea2 == EArea.China)
					{
						text = "data_cn/";
					}
					else
					{
						text = string.Empty;
					}
				}
				else
				{
					text = "data_jp/";
				}
			}
			else
			{
				text = "data_tw/";
			}
		}
		else
		{
			text = "data_hk/";
		}
		// The query is the local time in yyyy_MM_dd_HH_mm form, so the same file gets a new URL
		// every minute and a cache keyed on the full URL cannot match across minutes.
		return string.Concat(new object[]
		{
			RMSGlobal.GetDataServerUrl() + "Resources/",
			text,
			fileName,
			"?",
			DateTime.Now.ToString("yyyy_MM_dd_HH_mm")
		});
	}
	public static string GetDataServerUrl()
	{
		string text = UnityEngine.Application.absoluteURL;
		// An empty absolute URL falls back to DATA_SERVER_URL, which LoadDataServerURL may have
		// replaced.
		if (text == string.Empty)
		{
			return RMSGlobal.DATA_SERVER_URL;
		}
		// Keeps everything up to and including the last slash, so "x/y/index.html" gives "x/y/". A
		// URL with no slash gives an empty string.
		int num = text.LastIndexOf("/");
		return text.Substring(0, num + 1);
	}
	public static IEnumerator LoadDataServerURL()
	{
		string url = UnityEngine.Application.streamingAssetsPath + "/" + RMSGlobal.DATA_SERVER_IP_FILE;
		using (WWW www = new WWW(url))
		{
			yield return www;
			// On a failed request the previous URL stays. On success the file text is stored
			// as-is, including any trailing newline.
			if (www.error == null)
			{
				RMSGlobal.DATA_SERVER_URL = www.text;
			}
		}
	}
}
