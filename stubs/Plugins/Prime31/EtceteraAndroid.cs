// Stand-in for Prime31 Etcetera's EtceteraAndroid, as on a desktop player: no Android side, calls are logged.
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroid
	{
		private const string LOG_PREFIX = "EtceteraAndroid: ";

		/// <summary>
		/// No web view opens; the address is logged.
		/// </summary>
		public static void showWebView(string url)
		{
			Debug.Log(LOG_PREFIX + "showWebView " + url);
		}

		/// <summary>
		/// Nothing is scheduled without Android, so the id is -1, the callers' mark for "no notification".
		/// </summary>
		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			Debug.Log(LOG_PREFIX + "scheduleNotification in " + config.secondsFromNow + " s: " + config.title);
			return -1;
		}

		public static void cancelNotification(int notificationId)
		{
			Debug.Log(LOG_PREFIX + "cancelNotification " + notificationId);
		}
	}
}
