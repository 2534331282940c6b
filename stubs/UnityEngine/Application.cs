// Stand-in for UnityEngine.Application, Screen, SystemInfo and SleepTimeout: a desktop Linux player with host-set paths.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		private static string sDataPath;
		private static string sStreamingAssetsPath;
		private static string sPersistentDataPath;

		// The host sets the paths; by default dataPath is the Assets folder of the checkout that holds this program.
		public static string dataPath
		{
			get { return sDataPath ?? (sDataPath = FindAssets()); }
			set { sDataPath = value; }
		}

		public static string streamingAssetsPath
		{
			get { return sStreamingAssetsPath ?? dataPath + "/StreamingAssets"; }
			set { sStreamingAssetsPath = value; }
		}

		// Created on first use, as the player does.
		public static string persistentDataPath
		{
			get
			{
				if (sPersistentDataPath == null)
					sPersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Game");
				Directory.CreateDirectory(sPersistentDataPath);
				return sPersistentDataPath;
			}
			set { sPersistentDataPath = value; }
		}

		public static string absoluteURL { get { return ""; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static bool isPlaying { get { return true; } }

		// The player loop runs at about this many frames a second.
		public static int targetFrameRate { get; set; } = 60;

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// The player holds one scene, which stays: loading a level ends at once.
		public static AsyncOperation LoadLevelAsync(string name) { return new AsyncOperation(); }

		public static void Quit()
		{
			PlayerPrefs.Save();
			PlayerLoop.Quit();
		}

		private static string FindAssets()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent) {
				if (Directory.Exists(Path.Combine(d.FullName, "Assets", "StreamingAssets")))
					return Path.Combine(d.FullName, "Assets");
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		private static string sDeviceId;

		// A hash of the machine id, stable across runs on one machine.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (sDeviceId == null) {
					string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
					StringBuilder sb = new StringBuilder();
					foreach (byte b in SHA1.HashData(Encoding.UTF8.GetBytes(seed)))
						sb.Append(b.ToString("x2"));
					sDeviceId = sb.ToString();
				}
				return sDeviceId;
			}
		}
	}
}
