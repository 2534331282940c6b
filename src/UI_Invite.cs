/*
 * Runs the invite screen: it shows the player's invite code and two progress counts from GData,
 * lets the player copy or share the code, and sends a friend's code to the server. OnLoadComplete
 * finds the child widgets and binds each button to a handler by method name. On mobile, OnShow
 * builds a native web view and starts loading a page, and SetUI fills the labels. The info page,
 * opened through UI_MainBottom callbacks, shows that web view over the WebFrame sprite. Closing
 * the page or pausing destroys the web view, and InitWebView builds a new one before it is used
 * again.
 */
using UnityEngine;

public class UI_Invite : UISingleton<UI_Invite>
{
	private const string INVITE_COUNT_STR = "/20";

	private const string INVITE_PIC_STR = "BANNER000";

	private const int WEBVIEW_TOP_ERROR_VALUE = 95;

	private const int WEBVIEW_BOTTOM_ERROR_VALUE = 3;

	private const int WEBVIEW_LEFT_ERROR_VALUE = 3;

	private const int WEBVIEW_RIGHT_ERROR_VALUE = 3;

	private GameObject mCopyBtn;

	private GameObject mLineBtn;

	private GameObject mFacebookBtn;

	private GameObject mSendBtn;

	private GameObject mCloseBtn;

	private GameObject mInfoFrame;

	private GameObject mOpenInfoBtn;

	private GameObject mUniWebViewObj;

	private UITexture mInvitePic;

	private UIInput mInputCode;

	private UILabel mCopyInviteCodeL;

	private UILabel mInviteLv20CountL;

	private UILabel mInviteCountL;

	private UILabel mInviteStateL;

	private UIRoot mUIRoot;

	private UniWebView mUniWebView;

	private UISprite mWebSprite;

	/// <summary>
	/// Built once in the static constructor from the data server URL, and passed as the picture
	/// link in the Android share.
	/// </summary>
	private static string PIC_WEB_URL;

	/// <summary>
	/// Static, so it outlives CloseAndDestroy; while true, SetUI hides the code input and the send
	/// button.
	/// </summary>
	public static bool isInputedInviteCode;

	static UI_Invite()
	{
		PIC_WEB_URL = RMSGlobal.DATA_SERVER_URL + "INVITE_PIC_PATH";
		isInputedInviteCode = false;
	}

	private void SetUI()
	{
		// Reads the counts from GData again on every call (on show and through UpdateInviteUI) and
		// clears any code typed earlier.
		mCopyInviteCodeL.text = GData.mInviteCode;
		mInviteCountL.text = GData.mInviteCount + "/20";
		mInviteLv20CountL.text = GData.mInviteLv20Count + "/20";
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mInvitePic, "BANNER000"), false);
		mInputCode.value = string.Empty;
		if (isInputedInviteCode)
		{
			mInviteStateL.text = GFunction.GetCommStr(50093);
		}
		else
		{
			mInviteStateL.text = GFunction.GetCommStr(50096);
		}
		GameObjectUtil.SetGobjActive(mInputCode.gameObject, !isInputedInviteCode);
		GameObjectUtil.SetGobjActive(mSendBtn, !isInputedInviteCode);
	}

	private void InitWebView()
	{
		// Safe to call more than once: the holder object and the component are each created only
		// when null, so the insets callback is subscribed once per new component.
		if (mUniWebViewObj == null)
		{
			mUniWebViewObj = new GameObject();
			TransformUtil.SetParent(mUniWebViewObj, base.gameObject);
			mUniWebViewObj.transform.localPosition = Vector3.zero;
		}
		if (mUniWebView == null)
		{
			mUniWebView = mUniWebViewObj.AddComponent<UniWebView>();
			mUniWebView.immersiveMode = true;
			mUniWebView.backButtonEnable = false;
			mUniWebView.InsetsForScreenOreitation += InsetsForScreenOreitation;
		}
	}

	private void OpenOrHideWebView(bool isShow)
	{
		// Cache and cookies are cleared on both paths. Hiding tears the view down, unsubscribes
		// the callback and nulls both fields so the next InitWebView starts fresh.
		if (mUniWebView != null)
		{
			mUniWebView.CleanCache();
			mUniWebView.CleanCookie(null);
		}
		if (isShow)
		{
			mUniWebView.Show();
			return;
		}
		if (mUniWebView != null)
		{
			mUniWebView.Hide();
			mUniWebView.Stop();
			mUniWebView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
			mUniWebView = null;
		}
		if (mUniWebViewObj != null)
		{
			Object.Destroy(mUniWebViewObj);
			mUniWebViewObj = null;
		}
		GameObjectUtil.SetGobjActive(mInfoFrame, false);
	}

	private void LoadWeb()
	{
		mUniWebView.url = "https://invite.example/";
		mUniWebView.Load();
	}

	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
	{
		// Converts screen pixels to UI units. For example, activeHeight 720 and screenHeight 1440
		// give 0.5, so num2 is 720; a screenWidth of 2560 gives num5 = 1280.
		float num = (float)mUIRoot.activeHeight / (float)UniWebViewHelper.screenHeight;
		float num2 = Mathf.Ceil((float)UniWebViewHelper.screenHeight * num);
		float num5 = Mathf.Ceil((float)UniWebViewHelper.screenWidth * num);
		Vector3 localPosition = mWebSprite.transform.localPosition;
		float num3 = localPosition.y;
		Vector3 localPosition2 = mWebSprite.transform.localPosition;
		float num4 = 0f - localPosition2.y;
		// The inset is the gap between the half-screen and the sprite's edge, scaled back to
		// pixels. With sprite height 400 and y 50: top = (360 - (200 + 50)) * 2 = 220; bottom uses
		// -y, giving (360 - 150) * 2 = 420; width 1000 gives left = right = (640 - 500) * 2 = 280.
		// Sprite height/2 and width/2 use integer division.
		int top = (int)((num2 / 2f - (mWebSprite.height / 2 + num3)) * ((float)UniWebViewHelper.screenHeight / num2));
		int left = (int)((num5 / 2f - mWebSprite.width / 2) * ((float)UniWebViewHelper.screenWidth / num5));
		int bottom = (int)((num2 / 2f - (mWebSprite.height / 2 + num4)) * ((float)UniWebViewHelper.screenHeight / num2));
		int right = (int)((num5 / 2f - mWebSprite.width / 2) * ((float)UniWebViewHelper.screenWidth / num5));
		return new UniWebViewEdgeInsets(top, left, bottom, right);
	}

	private void B_Copy()
	{
		Uni.Clipboard.value = mCopyInviteCodeL.text;
		MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50092, null);
	}

	private void B_Line()
	{
		if (!LineShare.IsLineInstalled())
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg("No Line", null);
			return;
		}
		// Sharing is only attempted on Android or iOS; on other platforms the button does nothing
		// once the install check passes.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			LineShare.PostText(string.Format(GFunction.GetCommStr(60096), GData.mInviteCode));
		}
	}

	private void B_Facebook()
	{
		if (!SODFacebook.IsFBInstalled())
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg("No Facebook", null);
			return;
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			if (GData.mE758Controller != null)
			{
				GData.mE758Controller.FacebookShare(string.Format(GFunction.GetCommStr(50214), GData.mInviteCode), "https://play.google.com/store/apps/details?id=com.example.invite", GFunction.GetCommStr(50213), string.Empty, PIC_WEB_URL);
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			SODFacebook.FBShare(string.Empty, string.Format(GFunction.GetCommStr(50214), GData.mInviteCode), string.Empty);
		}
	}

	private void B_Send()
	{
		// Sends the typed code as message 2/11, and gives StartWaitServer the same pair so the
		// wait matches this request.
		PacketData packetData = new PacketData();
		packetData.Push(mInputCode.value, false);
		packetData.SendMsg(2, 11, false);
		GData.mSODSocket.StartWaitServer(2, 11);
	}

	private void B_Close()
	{
		MonoSingleton<UI_MainBottom>.Inst.closeLvBPage();
	}

	private void B_OpenInfo()
	{
		// The web view must exist before the page opens, because OnOpenInfoPage calls LoadWeb on
		// mUniWebView.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			InitWebView();
			MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.INVITE, OnOpenInfoPage, OnCloseInfoPage, string.Empty);
		}
	}

	protected override void OnLoadComplete()
	{
		// Found by object name; the insets callback scales with its activeHeight.
		mUIRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
		mCopyBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "CopyBtn");
		mLineBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "LineBtn");
		mFacebookBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "FacebookBtn");
		mSendBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "SendBtn");
		mCloseBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "CloseBtn");
		mOpenInfoBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "OpenInfoBtn");
		mInfoFrame = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "WebFrame");
		mInvitePic = mOpenInfoBtn.GetComponent<UITexture>();
		mInputCode = ComponentUtil.GetChildComponentByName<UIInput>(base.gameObject, "InputCode");
		mCopyInviteCodeL = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, "CopyInviteCode");
		mInviteLv20CountL = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, "InviteLv20Count");
		mInviteCountL = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, "InviteCount");
		mInviteStateL = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, "InviteState");
		mWebSprite = ComponentUtil.GetChildComponentByName<UISprite>(mInfoFrame, "WebPic000");
		// Handlers are bound by method-name string, so renaming a B_ method breaks its button.
		AddBtnEvent(mOpenInfoBtn, "B_OpenInfo", 0);
		AddBtnEvent(mCopyBtn, "B_Copy", 0);
		AddBtnEvent(mLineBtn, "B_Line", 0);
		AddBtnEvent(mFacebookBtn, "B_Facebook", 0);
		AddBtnEvent(mSendBtn, "B_Send", 0);
		AddBtnEvent(mCloseBtn, "B_Close", 0);
	}

	protected override void OnShow(bool isShow)
	{
		if (!isShow)
		{
			return;
		}
		// The page starts loading as soon as the screen shows, before the info page is opened.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			InitWebView();
			LoadWeb();
		}
		GameObjectUtil.SetGobjActive(mInfoFrame, false);
		SetUI();
	}

	public void OpenInvite()
	{
		Show(true);
	}

	public void CloseInvite()
	{
		// Tears down the web view before the singleton itself is closed and destroyed.
		if (mUniWebView != null)
		{
			mUniWebView.Hide();
			mUniWebView.Stop();
			mUniWebView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
		}
		if (mUniWebViewObj != null)
		{
			Object.Destroy(mUniWebViewObj);
			mUniWebViewObj = null;
		}
		UISingleton<UI_Invite>.CloseAndDestroy();
	}

	public void UpdateInviteUI()
	{
		SetUI();
	}

	public void PauseUniWeb(bool isPause)
	{
		// Acts only while the info frame is open. On pause, the teardown hides the frame, so it is
		// turned back on to let a later resume pass this check and rebuild the view.
		if (!mInfoFrame.activeSelf)
		{
			return;
		}
		if (isPause)
		{
			OpenOrHideWebView(false);
			GameObjectUtil.SetGobjActive(mInfoFrame, true);
		}
		else
		{
			InitWebView();
			LoadWeb();
			OpenOrHideWebView(true);
		}
	}

	private void OnOpenInfoPage()
	{
		GameObjectUtil.SetGobjActive(mInfoFrame, true);
		LoadWeb();
		OpenOrHideWebView(true);
	}

	private void OnCloseInfoPage()
	{
		OpenOrHideWebView(false);
	}
}
