/*
 * Calls into a Java singleton on Android for login, logout, purchase and sharing, and takes string
 * results back through private callbacks that log them and pass login and purchase data on. Each
 * public method looks up the Java class and its static "instance" afresh on every call, so no
 * state is kept between calls.
 */
using UnityEngine;

public class E758SDKController : MonoBehaviour {
    private const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";

    public const string STATE_MSG_STR = "StateMsg";
    public const string UID_STR = "uid";
    public const string AID_STR = "aid";
    public const string OTP_STR = "otp";
    public const string STATE_STR = "State";
    public const string TRADE_ID_STR = "TradeId1758";
    public const string EXTRA_DATA_STR = "extraData";
	// Use this for initialization
	void Start () {
	}

    public void E758Login()
    {
		// AndroidJavaClass needs an Android player, and the Java method name and argument list
		// must match the Java side exactly, or the call fails at run time.
		AndroidJavaClass obj_Class = new AndroidJavaClass("jp.co.obtetra.sdk.MewUnityToAndroid");
		AndroidJavaObject obj_Instance = obj_Class.GetStatic<AndroidJavaObject>("instance");
		obj_Instance.Call("Login_1758" );
    }

    public void E758Logout()
    {
		AndroidJavaClass obj_Class = new AndroidJavaClass("jp.co.obtetra.sdk.MewUnityToAndroid");
		AndroidJavaObject obj_Instance = obj_Class.GetStatic<AndroidJavaObject>("instance");
		obj_Instance.Call("Logout_1758" );
    }

    public void E758Purchase(string paymentId, string serverId, string facExtra)
    {
		AndroidJavaClass obj_Class = new AndroidJavaClass("jp.co.obtetra.sdk.MewUnityToAndroid");
		AndroidJavaObject obj_Instance = obj_Class.GetStatic<AndroidJavaObject>("instance");
		obj_Instance.Call("buy_1758", paymentId, facExtra);
    }

    public void FacebookShare(string shareMessage, string shareName, string shareCaption, string shareLink, string shareIcon)
    {
		AndroidJavaClass obj_Class = new AndroidJavaClass("jp.co.obtetra.sdk.MewUnityToAndroid");
		AndroidJavaObject obj_Instance = obj_Class.GetStatic<AndroidJavaObject>("instance");
		// The "FB" tag goes first, then the five share strings in their parameter order.
		obj_Instance.Call("share_1758", "FB", shareMessage, shareName, shareCaption, shareLink, shareIcon );
    }

    public void LineShare(string shareMessage)
    {
        AndroidJavaClass obj_Class = new AndroidJavaClass("jp.co.obtetra.sdk.MewUnityToAndroid");
        AndroidJavaObject obj_Instance = obj_Class.GetStatic<AndroidJavaObject>("instance");
        obj_Instance.Call("LineShare_1758", shareMessage );
    }

    private void LoginCallback(string info)
    {
		UnityEngine.Debug.Log("E758 byunity login parse:"+info);
		// Inst is used only when IsExist is true, so a login result that arrives while no login UI
		// exists is just logged.
		if(UI_Login.IsExist)
			UI_Login.Inst.SDKLoginCallback(info);
    }

    private void PurchaseCallback(string info)
    {
        Debug.Log("E758 byunity purchase:"+info);
		// The raw string is passed on unparsed.
		GStoreKitManager.GetBuyInfo(info);
    }
	

    /// <summary>
    /// Both share results are only logged.
    /// </summary>
    private void FBShareOk(string info)
    {
        Debug.Log("E758 byunity sent FB Feed:"+info);
    }

    private void FBShareFaild(string info)
    {
        Debug.Log("E758 byunity cancel :"+info);
    }
}
