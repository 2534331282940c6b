/*
 * Bridges Unity C# code to an Android Java class and to Prime31's EtceteraAndroid plugin.
 * InitAndroidPligin caches the current Unity activity and the Java class in static fields. The
 * query methods call static Java methods that return boxed objects, and unwrap them by calling
 * booleanValue or toString on the result. Only SetClipboardStr initializes itself when needed,
 * while the other Java-backed calls use mAndroidClass directly, so InitAndroidPligin must run
 * first. Web pages and notifications go straight to EtceteraAndroid.
 */
using System.Runtime.CompilerServices;
using Prime31;
using UnityEngine;

public class GAndroidKit
{
    /// <summary>
    /// Java methods called on a returned object, either to unbox a Boolean or to turn the result
    /// into a string.
    /// </summary>
    private const string BOOLEAN_METHOD_NAME = "booleanValue";
    private const string STRING_METHOD_NAME = "toString";

    private static AndroidJavaObject mContext;
    private static AndroidJavaClass mAndroidClass;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void InitAndroidPligin()
    {
        // Each field is filled only while it is null, so repeated calls reuse the cached activity
        // and class.
        if (mContext == null)
        {
            using (var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                mContext = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        if (mAndroidClass == null)
        {
            mAndroidClass = new AndroidJavaClass("com.kg.prilaro.GAndroidKit");
            // Passes the activity to the Java side's getInstance, which needs mContext to have
            // been set by the step above.
            mAndroidClass.CallStatic("getInstance", mContext);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CkhAppIsInstall(string appPackageName)
    {
        var retorno = mAndroidClass.CallStatic<AndroidJavaObject>("ckhAppIsInstall", appPackageName);
        var isInstall = retorno.Call<bool>(BOOLEAN_METHOD_NAME);
        return isInstall;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetRooted()
    {
        var returnObj = mAndroidClass.CallStatic<AndroidJavaObject>("getRooted");
        string isRooted = returnObj.Call<string>(STRING_METHOD_NAME);
        return isRooted;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool GetIsImitator()
    {
        var returnObj = mAndroidClass.CallStatic<AndroidJavaObject>("GetIsImitator");
        bool isRooted = returnObj.Call<bool>(BOOLEAN_METHOD_NAME);
        return isRooted;
    }
    

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetClipboardStr(string valueStr)
    {
        // Initializes on demand when either cached field is still null.
        if (mContext == null || mAndroidClass == null)
        {
            InitAndroidPligin();
        }

        mAndroidClass.CallStatic("setClipboardStr", valueStr);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetClipboardStr()
    {
        var returnObj = mAndroidClass.CallStatic<AndroidJavaObject>("getClipboardStr");
        string dataStr = returnObj.Call<string>(STRING_METHOD_NAME);
        return dataStr;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShowWebPage(string pageTitle, string pageUrl)
    {
        // Only the URL reaches the plugin.
        EtceteraAndroid.showWebView(pageUrl);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int ScheduleNotification(long secondsFromNow, string titleStr, string subTitle, string tickerText, string extraData = "")
    {
        // Returns the plugin's int result, and CancelNotification passes an int id of this kind
        // back to the plugin.
        return EtceteraAndroid.scheduleNotification(new AndroidNotificationConfiguration(secondsFromNow, titleStr, subTitle, tickerText));
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CancelNotification(int notificationId)
    {
        EtceteraAndroid.cancelNotification(notificationId);
    }
}
