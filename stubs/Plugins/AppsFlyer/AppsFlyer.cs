// Stand-in for the AppsFlyer plugin's AppsFlyer class, as on a desktop player: no native SDK, calls are logged.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer
{
	private const string LOG_PREFIX = "AppsFlyer: ";

	public static void init(string devKey)
	{
		Debug.Log(LOG_PREFIX + "init " + devKey);
	}

	public static void setIsDebug(bool isDebug)
	{
		Debug.Log(LOG_PREFIX + "setIsDebug " + isDebug);
	}

	public static void setAppID(string appleAppId)
	{
		Debug.Log(LOG_PREFIX + "setAppID " + appleAppId);
	}

	/// <summary>
	/// Without the native SDK no conversion data arrives, so the callback object is never called.
	/// </summary>
	public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
	{
		Debug.Log(LOG_PREFIX + "loadConversionData " + callbackObject);
	}

	/// <summary>
	/// Without the native SDK no purchase is validated, so the callback object is never called.
	/// </summary>
	public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
	{
		Debug.Log(LOG_PREFIX + "createValidateInAppListener " + aObject);
	}

	/// <summary>
	/// The device id that the native SDK assigns; there is none without it.
	/// </summary>
	public static string getAppsFlyerId()
	{
		return string.Empty;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Debug.Log(LOG_PREFIX + "trackRichEvent " + eventName + " (" + eventValues.Count + " values)");
	}
}
