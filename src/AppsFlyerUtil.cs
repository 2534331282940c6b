/*
 * Static helpers that start the AppsFlyer SDK and send three milestone events to it;
 * InitializeAppsFlyer sets the key, app ID and callback targets, and each Sent method posts one
 * fixed event name.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppsFlyerUtil: MonoBehaviour
{ 
    public static void InitializeAppsFlyer()
    {
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        // Debug mode stays on for every build that calls this.
        AppsFlyer.setIsDebug(true);
        AppsFlyer.setAppID("YOUR_APP_ID");
        // The callback receiver and its methods are given only as strings, so they must match
        // those names exactly.
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "mReceiveValidationResult", "didFinishValidateReceipt");
        print ("AF SdkId:"+AppsFlyer.getAppsFlyerId());
    }

    #region
    /// <summary>
    /// 角色创建成功
    /// </summary>
    public static void SentCharacterCreateSuccessEvent()
    {
        // The map stays empty, so the event carries its name with no parameters.
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("CharacterCreateSuccess", eventValues);
    }

    /// <summary>
    /// 某个角色达到4级
    /// </summary>
    public static void SentCharacterReachLv4Event()
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("CharacterReachLv4", eventValues);
    }

    /// <summary>
    /// 充值第一单
    /// </summary>
    public static void SentFirstChargeEvent()
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("FirstCharge", eventValues);
    }
    #endregion
}
