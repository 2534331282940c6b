/*
 * Runs the login screen: once the loading effect ends it fades a logo in and out and shows the
 * game logo. A debug build then offers old and new account panels, while a release build connects
 * with stored, random or SDK-supplied credentials. A button handler sets mLoginMode and calls
 * startConnect to open the socket; ConnectComplete, when invoked, sends the login packet through
 * LoginServer, and mLoginMode also decides what wrongPassword does. mIsClick blocks new attempts
 * until a message box, a server-wait callback or a failed SDK login clears it. Static members
 * handle results while checking IsExist before touching the panel.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Tiny;
using UnityEngine;

public class UI_Login : UISingleton<UI_Login>
{
    /// <summary>
    /// Full-screen overlay whose alpha is tweened between 0 and 1 to hide the switch from the game
    /// logo to the account panels.
    /// </summary>
    UIWidget mWhiteScreenWidget;
    UIWidget mLorvitroLogoWidget;
    GameObject mGameLogoObj;
    GameObject mAccountObj;
    GameObject mMenuObj;
    GameObject mOldLoginObj;
    GameObject mNewLoginObj;
    GameObject mGameStartObj;
    GameObject mIngeritBtn;
    UIInput mOldUserName;
    UIInput mOldPassWord;
    UIInput mNewUserName;
    UIInput mNewPassWord;
    UIInput mNewPassWordCheck;
    GameObject mEffectObj;
    UIInput mEdtIp;
    /// <summary>
    /// Written false at each login start and in the SDK callback.
    /// </summary>
    bool mIsCheckAccount;
    /// <summary>
    /// Re-entry lock: set true when a login attempt starts, and every click handler returns early
    /// while it is set. It is cleared by ResetClick, by the StartWaitServer callbacks, by SDK login
    /// failure and by the static ingerit handlers.
    /// </summary>
    public bool mIsClick;
    /// <summary>
    /// True only when the attempt began from B_Ingerit. SDKLoginCallback uses it to store the SDK
    /// account instead of connecting.
    /// </summary>
    bool mIsIngeritClick;
    /// <summary>
    /// Chosen before startConnect runs. ConnectComplete, checkAccountUseReturn, LoginServer and
    /// wrongPassword all switch on it.
    /// </summary>
    ELoginMode mLoginMode;
    /// <summary>
    /// Static, so it outlives the panel instance. It is filled by ConnectComplete, RandomAccount or
    /// SDKLoginCallback before LoginServer reads it in non-debug builds.
    /// </summary>
    static string mAccountName;

    IEnumerator WaitLock()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            mIsClick = false;
        }
    }

    /// <summary>
    /// Both fields must be 4 to 30 characters and pass GFunction.ChkAlphaNumeric with the same
    /// bounds. For example, "abc" fails on length, so message 70003 is shown. ResetClick runs when
    /// that box is dismissed, which unlocks the buttons for another try.
    /// </summary>
    bool ChkCanLogin(string userName, string passWord)
    {
        if (userName.Length < 4 || userName.Length > 30 || !GFunction.ChkAlphaNumeric(userName, 4, 30))
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(70003, ResetClick);
            return false;
        }
        if (passWord.Length < 4 || passWord.Length > 30 || !GFunction.ChkAlphaNumeric(passWord, 4, 30))
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(70003, ResetClick);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Signature matches the message-box callback, and the arguments are ignored.
    /// </summary>
    public void ResetClick(params int[] unUse)
    {
        mIsClick = false;
    }

    /// <summary>
    /// Release-build start button. Stored credentials decide between NewAccount and OldAccount, and
    /// the ingerit flags decide whether to go through the E758 controller or straight to the
    /// socket.
    /// </summary>
    void B_GameStart()
    {
        string[] mAccountNameArray;
        if (mIsClick == true)
            return;
        mIsIngeritClick = false;
        // With no stored account or password both ingerit flags are reset, so the final branch
        // always goes to startConnect.
        if (GPlayerPrefs.AccountName == string.Empty || GPlayerPrefs.Password == string.Empty)
        {
            GPlayerPrefs.IsIngeritBRIVEDEX = false;
            GPlayerPrefs.IsCanIngeritBRIVEDEX = false;
            mLoginMode = ELoginMode.NewAccount;
        }
        else
        {
            if (!GDefine._Debug)
            {
                // A stored name without an "@" part splits into one element. If the SDK login flag
                // is still set, that SDK session is logged out and ingerit is re-enabled for this
                // attempt.
                mAccountNameArray = GPlayerPrefs.AccountName.Split('@');
                if (mAccountNameArray.Length < 2 && GPlayerPrefs.HasLoginBRIVEDEX)
                {
                    GData.mE758Controller.E758Logout();
                    GPlayerPrefs.IsCanIngeritBRIVEDEX = true;
                    GPlayerPrefs.HasLoginBRIVEDEX = false;
                }
            }
            mLoginMode = ELoginMode.OldAccount;
        }
        mIsClick = true;
        mIsCheckAccount = false;
        // In the two E758Login branches the socket is not opened here. startConnect is reached
        // later from SDKLoginCallback when mIsIngeritClick is false.
        if (GPlayerPrefs.IsIngeritBRIVEDEX)
        {
            GData.mE758Controller.E758Login();
        }
        else if (GPlayerPrefs.IsCanIngeritBRIVEDEX)
        {
            if (GPlayerPrefs.HasLoginBRIVEDEX)
            {
                GPlayerPrefs.IsCanIngeritBRIVEDEX = false;
            }
            GData.mE758Controller.E758Login();
        }
        else
        {
            startConnect();
        }
    }

    /// <summary>
    /// Forces a fresh SDK login by logging out first. mIsIngeritClick makes SDKLoginCallback save
    /// the resulting account rather than connect. mIsClick is not set here.
    /// </summary>
    void B_Ingerit()
    {
        if (mIsClick == true)
            return;
        GData.mE758Controller.E758Logout();
        GPlayerPrefs.IsCanIngeritBRIVEDEX = false;
        mIsIngeritClick = true;
        GData.mE758Controller.E758Login();
    }

    /// <summary>
    /// Fades the white overlay in over one second, then showAccount runs.
    /// </summary>
    void ClickedGameLogo(GameObject ClickObj)
    {
        mWhiteScreenWidget.gameObject.SetActive(true);
        DOTweentUtil.FadeAlpha(mWhiteScreenWidget, 0f, 1f, 1f, 0f, Ease.Linear, showAccount);
    }

    void showAccount()
    {
        // Debug shows the account panels and fades the overlay back out, deactivating it in
        // closeWhiteScreen. Release skips the panels and connects in Auto mode.
        if (GDefine._Debug)
        {
            mAccountObj.SetActive(true);
            mGameLogoObj.SetActive(false);
            GameObjectUtil.FindChildGameObjectByName(mEffectObj, "Effect01").SetActive(false);
            GameObjectUtil.FindChildGameObjectByName(mEffectObj, "Effect02").SetActive(false);
            DOTweentUtil.FadeAlpha(mWhiteScreenWidget, 1f, 0f, 1f, 0f, Ease.Linear, closeWhiteScreen);
        }
        else
        {
            mLoginMode = ELoginMode.Auto;
            mGameLogoObj.SetActive(false);
            mEffectObj.SetActive(false);
            startConnect();
        }
    }

    void closeWhiteScreen()
    {
        mWhiteScreenWidget.gameObject.SetActive(false);
    }

    void clickedFastLogin(GameObject clickObj)
    {
        if (mIsClick == true)
            return;
        // Only sets the mode. ConnectComplete, LoginServer and wrongPassword all do nothing for
        // Fast.
        mLoginMode = ELoginMode.Fast;
    }

    void clickedOldLogin(GameObject clickObj)
    {
        // Debug builds prefill the stored credentials, and release builds start with empty fields.
        if (GDefine._Debug)
        {
            mOldUserName.value = GPlayerPrefs.AccountName;
            mOldPassWord.value = GPlayerPrefs.Password;
        }
        else
        {
            mOldUserName.value = string.Empty;
            mOldPassWord.value = string.Empty;
        }
        mMenuObj.SetActive(false);
        mOldLoginObj.SetActive(true);
        mNewLoginObj.SetActive(false);
    }

    void clickedNewLogin(GameObject clickObj)
    {
        mNewUserName.value = string.Empty;
        mNewPassWord.value = string.Empty;
        mNewPassWordCheck.value = string.Empty;
        mMenuObj.SetActive(false);
        mOldLoginObj.SetActive(false);
        mNewLoginObj.SetActive(true);
    }

    /// <summary>
    /// Validation runs before the lock is set, so a rejected entry leaves mIsClick false.
    /// </summary>
    void clickedOldLoginOkBtn(GameObject clickObj)
    {
        if (mIsClick == true)
            return;
        if (ChkCanLogin(mOldUserName.value, mOldPassWord.value) == false)
            return;
        mLoginMode = ELoginMode.OldAccount;
        mIsClick = true;
        mIsCheckAccount = false;

        startConnect();
    }

    void clickedNewLoginOkBtn(GameObject clickObj)
    {
        if (mIsClick == true)
            return;
        if (ChkCanLogin(mNewUserName.value, mNewPassWord.value) == false)
            return;
        // The mismatch box passes a null callback, which is fine here because mIsClick has not
        // been set yet.
        if (mNewPassWord.value != mNewPassWordCheck.value)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(70004, null);
            return;
        }
        mLoginMode = ELoginMode.NewAccount;
        mIsClick = true;
        mIsCheckAccount = false;

        startConnect();
    }

    void clickedBack(GameObject clickObj)
    {
        if (mIsClick == true)
            return;
        mMenuObj.SetActive(true);
        mOldLoginObj.SetActive(false);
        mNewLoginObj.SetActive(false);
    }

    /// <summary>
    /// Caches every widget and binds every handler. All other methods read these fields, so this
    /// must complete before OnShow starts the logo sequence.
    /// </summary>
    protected override void OnLoadComplete()
    {
        GameObject enterGameObj;
        GameObject tableObj;
        mWhiteScreenWidget = GameObjectUtil.FindChildGameObjectByName(gameObject, "BG").GetComponent<UIWidget>();
        mWhiteScreenWidget.alpha = 0f;
        mWhiteScreenWidget.gameObject.SetActive(false);
        mLorvitroLogoWidget = GameObjectUtil.FindChildGameObjectByName(gameObject, "Logo_Lorvitro").GetComponent<UIWidget>();
        mLorvitroLogoWidget.alpha = 0f;
        mGameLogoObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Logo_Game");
        mGameStartObj = GameObjectUtil.FindChildGameObjectByName(mGameLogoObj, "GameObj_StartBtn");
        mIngeritBtn = GameObjectUtil.FindChildGameObjectByName(mGameLogoObj, "GameObj_Ingerit");
        enterGameObj = GameObjectUtil.FindChildGameObjectByName(mGameLogoObj, "GameObj_EnterGameBtn");

        // Debug makes the whole game logo clickable and shows the enter button. Release disables
        // the logo's BoxCollider, if it has one, and binds only the start and ingerit buttons,
        // passing the handler names as strings.
        if (GDefine._Debug)
        {
            GameObjectUtil.SetGobjActive(enterGameObj, true);
            AddBtnEvent(mGameLogoObj, "OnClickGameLogo", 0);
        }
        else
        {
            BoxCollider b = mGameLogoObj.GetComponent<BoxCollider>();
            if (b != null)
            {
                b.enabled = false;
            }
            GameObjectUtil.SetGobjActive(enterGameObj, false);
            AddBtnEvent(mGameStartObj, "B_GameStart", 0);
            AddBtnEvent(mIngeritBtn, "B_Ingerit", 0);
        }
        mGameLogoObj.SetActive(false);

        mAccountObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Account");
        mMenuObj = GameObjectUtil.FindChildGameObjectByName(mAccountObj, "Menu");
        mOldLoginObj = GameObjectUtil.FindChildGameObjectByName(mAccountObj, "OldLogin");
        mNewLoginObj = GameObjectUtil.FindChildGameObjectByName(mAccountObj, "NewLogin");
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mMenuObj, "Btn_Fast")).onClick = clickedFastLogin;
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mMenuObj, "Btn_Old")).onClick = clickedOldLogin;
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mMenuObj, "Btn_New")).onClick = clickedNewLogin;
        tableObj = GameObjectUtil.FindChildGameObjectByName(mOldLoginObj, "Table");
        mOldUserName = ComponentUtil.GetChildComponentByName<UIInput>(tableObj, "Edt_UserName");
        mOldPassWord = ComponentUtil.GetChildComponentByName<UIInput>(tableObj, "Edt_PassWord");
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mOldLoginObj, "Btn_OK")).onClick = clickedOldLoginOkBtn;
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mOldLoginObj, "Back_btn")).onClick = clickedBack;
        tableObj = GameObjectUtil.FindChildGameObjectByName(mNewLoginObj, "Table");
        mNewUserName = ComponentUtil.GetChildComponentByName<UIInput>(tableObj, "Edt_UserName");
        mNewPassWord = ComponentUtil.GetChildComponentByName<UIInput>(tableObj, "Edt_PassWord");
        mNewPassWordCheck = ComponentUtil.GetChildComponentByName<UIInput>(tableObj, "Edt_PassWordCheck");
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mNewLoginObj, "Btn_OK")).onClick = clickedNewLoginOkBtn;
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mNewLoginObj, "Back_btn")).onClick = clickedBack;
        mEdtIp = ComponentUtil.GetChildComponentByName<UIInput>(mAccountObj, "ServerIP");
        // The server IP field is only visible in debug. It is set to GAME_SERVER_IP last, so
        // startConnect uses the default address unless a debug user edits the field.
        mEdtIp.gameObject.SetActive(GDefine._Debug);
        mAccountObj.SetActive(false);
        mEffectObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Effect");
        mEffectObj.SetActive(false);
        mEdtIp.value = GDefine.GAME_SERVER_IP;
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow == false)
        {
            return;
        }
        showLogin();
    }

    /// <summary>
    /// Begins the chain waitLoading → logo fade in → waitLorvitroLogoFunc → logo fade out →
    /// showGameLogo. Each step is started from the previous tween's completion callback.
    /// </summary>
    void showLogin()
    {
        CoroutineManager.StartCoroutineEx(waitLoading());
    }

    IEnumerator waitLoading()
    {
        yield return null;// wait a frame because first incoming frame may big
        while (QuickLoadingEff.NowIsLoading)
        {
            yield return null;
        }
        // Fades the Lorvitro logo from 0 to 1 over 0.5 seconds with no delay.
        DOTweentUtil.FadeAlpha(mLorvitroLogoWidget, 0f, 1f, 0.5f, 0f, Ease.Linear, waitLorvitroLogo);
    }

    void waitLorvitroLogo()
    {
        CoroutineManager.StartCoroutineEx(waitLorvitroLogoFunc());
    }

    IEnumerator waitLorvitroLogoFunc()
    {
        // Holds the logo for two seconds. The game logo is activated before the fade-out so it is
        // visible behind it.
        yield return new WaitForSeconds(2);
        mGameLogoObj.SetActive(true);
        DOTweentUtil.FadeAlpha(mLorvitroLogoWidget, 1f, 0f, 0.5f, 0f, Ease.Linear, showGameLogo);
    }

    void showGameLogo()
    {
        mEffectObj.SetActive(true);
        mLorvitroLogoWidget.gameObject.SetActive(false);
        if (GDefine._Debug)
            return;
        // The ingerit button is offered only when no account is stored yet.
        if (GPlayerPrefs.AccountName == string.Empty || GPlayerPrefs.Password == string.Empty)
        {
            GameObjectUtil.SetGobjActive(mIngeritBtn, true);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mIngeritBtn, false);
        }
        GameObjectUtil.SetGobjActive(mGameStartObj.transform.parent.gameObject, true);
    }

    public static void CloseLogin(int unUse)
    {
        MonoSingleton<UI_Login>.DestroyInst();
    }

    /// <summary>
    /// Port 5172 is used in both branches. A debug-edited IP differs from the default, so the
    /// connection goes there and the IP is also recorded in GDefine.MFC_SERVER_IP.
    /// </summary>
    void startConnect()
    {
        if (mEdtIp.value != GDefine.GAME_SERVER_IP)
        {
            GData.mSODSocket.SocketConnect(mEdtIp.value, 5172);
            GDefine.MFC_SERVER_IP = mEdtIp.value;
        }
        else
        {
            GData.mSODSocket.SocketConnect(GDefine.GAME_SERVER_IP, 5172);
        }
    }

    /// <summary>
    /// OldAccount copies the stored account name into mAccountName because LoginServer's release
    /// path reads the static field, not the input boxes.
    /// </summary>
    public void ConnectComplete()
    {
        switch (mLoginMode)
        {
            case ELoginMode.Fast:
                break;
            case ELoginMode.NewAccount:
                LoginServer();
                break;
            case ELoginMode.OldAccount:
                mAccountName = GPlayerPrefs.AccountName;
                LoginServer();
                break;
            case ELoginMode.Auto:
                LoginServer();
                break;
        }
    }

    void checkAccountUse(string userName)
    {
        PacketData packetData;
        packetData = new PacketData();
        packetData.Push<string>(userName);
        packetData.SendMsg(1, 20);
        GData.mSODSocket.StartWaitServer(1, 20);
    }

    /// <summary>
    /// isUse true makes NewAccount roll a random name and OldAccount proceed to LoginServer. For
    /// OldAccount with isUse false, message 70005 is shown and dismissing it unlocks the buttons.
    /// </summary>
    public void checkAccountUseReturn(bool isUse)
    {
        switch (mLoginMode)
        {
            case ELoginMode.Fast:
                break;
            case ELoginMode.NewAccount:
                if (isUse)
                {
                    RandomAccount();
                }
                else
                {
                    LoginServer();
                }
                break;
            case ELoginMode.OldAccount:
                if (isUse)
                {
                    LoginServer();
                }
                else
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(70005, ResetClick);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears the SDK login flag and picks an 8-character name from
    /// GFunction.GetRandomAlphaNumericStr.
    /// </summary>
    public void RandomAccount()
    {
        GPlayerPrefs.HasLoginBRIVEDEX = false;
        mAccountName = GFunction.GetRandomAlphaNumericStr(8);
    }

    /// <summary>
    /// Builds credentials for the current mode, validates them, then sends the login packet. Fast
    /// and Auto leave userName and the password empty, so ChkCanLogin rejects them and shows
    /// message 70003.
    /// </summary>
    public void LoginServer()
    {
        string[] mAccountNameArray;
        string userName = string.Empty;
        string mAccountPassWord = string.Empty;
        byte mLoginKind = 0x00;
        PacketData packetData = null;
        switch (mLoginMode)
        {
            case ELoginMode.Fast:
                break;
            case ELoginMode.OldAccount:
                if (GDefine._Debug)
                {
                    userName = mOldUserName.value;
                    mAccountPassWord = mOldPassWord.value;
                }
                else
                {
                    userName = mAccountName;
                    // The release password is derived from the account name through
                    // StringUtil.ToMD5 and then GetLengthCharFromEnd with 6. IngeritAccount,
                    // ReIngeritAccount and SDKLoginCallback use the same derivation, so all four
                    // must stay identical or the server will see a different password.
                    mAccountPassWord = StringUtil.GetLengthCharFromEnd(StringUtil.ToMD5(mAccountName),6);
                }
                break;
            case ELoginMode.NewAccount:
                if (GDefine._Debug)
                {
                    userName = mNewUserName.value;
                    mAccountPassWord = mNewPassWord.value;
                }
                else
                {
                    // A random name is generated only when neither an SDK account nor a pending
                    // ingerit supplies mAccountName.
                    if (!GData.mIsE758Account && !GPlayerPrefs.IsCanIngeritBRIVEDEX)
                    {
                        RandomAccount();
                    }
                    userName = mAccountName;
                    mAccountPassWord = StringUtil.GetLengthCharFromEnd(StringUtil.ToMD5(mAccountName),6);
                }
                break;
            case ELoginMode.Auto:
                break;
            default:
                break;
        }
        mLoginKind = 0x00;
        if (!GDefine._Debug)
        {
            // Login kind is 0x01 only when the name carries the "@6333" suffix that
            // SDKLoginCallback appends. For example, "abc@6333" splits to ["abc","6333"] and gives
            // 0x01, while "abc" gives 0x00.
            mAccountNameArray = mAccountName.Split('@');
            if (mAccountNameArray.Length > 1 && mAccountNameArray[1] == "6333")
            {
                mLoginKind = 0x01;
            }
        }
        if (ChkCanLogin(userName, mAccountPassWord) == false)
        {
            return;
        }
        // Cleared before sending. ReIngeritAccount sets it true on success.
        GData.mIsLoginServer = false;
        packetData = new PacketData();
        packetData.Push(20103);
        packetData.Push(userName);
        packetData.Push(mAccountPassWord);
        packetData.Push(mLoginKind);
        packetData.SendMsg(1, 1);
        // The wait callback releases the click lock so the player can retry.
        GData.mSODSocket.StartWaitServer(1, 0, packetData, delegate
        {
            mIsClick = false;
        });
    }

    /// <summary>
    /// Only OldAccount and NewAccount report the error, and their message box unlocks the buttons.
    /// In other modes mIsClick stays as it is.
    /// </summary>
    public void wrongPassword()
    {
        switch (mLoginMode)
        {
            case ELoginMode.Fast:
                break;
            case ELoginMode.OldAccount:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(70007, ResetClick);
                break;
            case ELoginMode.NewAccount:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(70007, ResetClick);
                break;
            case ELoginMode.Auto:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Static, so the server reply may arrive after the panel is gone. The callback logs out of
    /// E758, clears the SDK login flag, and unlocks only an existing UI_Login. It does nothing
    /// without a saved E758 account name.
    /// </summary>
    public static void IngeritAccount()
    {
        string mAccountPassWord;
        PacketData packetData;
        if (GPlayerPrefs.E758AccountName == string.Empty)
        {
            return;
        }
        mAccountPassWord = StringUtil.GetLengthCharFromEnd(StringUtil.ToMD5(GPlayerPrefs.E758AccountName),6);
        packetData = new PacketData();
        packetData.Push(GPlayerPrefs.E758AccountName);
        packetData.Push(mAccountPassWord);
        packetData.SendMsg(2, 9);
        GData.mSODSocket.StartWaitServer(2, 9, packetData, delegate
        {
            GData.mE758Controller.E758Logout();
            GPlayerPrefs.HasLoginBRIVEDEX = false;
            if (MonoSingleton<UI_Login>.IsExist == true)
            {
                MonoSingleton<UI_Login>.Inst.mIsClick = false;
            }
        });
    }

    /// <summary>
    /// On success the E758 account becomes the stored account, with the same derived password. A
    /// later B_GameStart then finds credentials and takes the OldAccount path before the game is
    /// entered with ChkEnterGame(1). On failure, dismissing message 50200 undoes the SDK login
    /// state and unlocks.
    /// </summary>
    public static void ReIngeritAccount(bool isSuccess)
    {
        if (isSuccess == true)
        {
            if (MonoSingleton<UI_Login>.IsExist == true)
            {
                MonoSingleton<UI_Login>.Inst.mIsClick = true;
            }
            GPlayerPrefs.IsIngeritBRIVEDEX = true;
            GPlayerPrefs.IsCanIngeritBRIVEDEX = false;
            GPlayerPrefs.AccountName = GPlayerPrefs.E758AccountName;
            GPlayerPrefs.Password = StringUtil.GetLengthCharFromEnd(StringUtil.ToMD5(GPlayerPrefs.E758AccountName),6);
            GData.mIsLoginServer = true;
            Main.mInst.ChkEnterGame(1);
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50200, delegate
            {
                GData.mE758Controller.E758Logout();
                GPlayerPrefs.HasLoginBRIVEDEX = false;
                GPlayerPrefs.IsIngeritBRIVEDEX = false;
                if (MonoSingleton<UI_Login>.IsExist == true)
                {
                    MonoSingleton<UI_Login>.Inst.mIsClick = false;
                }
            });
        }
    }

    /// <summary>
    /// Destroys the character-create UI, then takes the first matching route. The order gives
    /// priority to the novice tutorial check, then an unfinished stage, then a saved class battle,
    /// and only otherwise opens the home page.
    /// </summary>
    public static void openHome()
    {
        MonoSingleton<UI_CharacterCreate>.DestroyInst();
        if (UI_NoviceTeaching.CheckNoviceCompletion(true) == false)
        {
            return;
        }
        // A nonzero UnFinishStageID means a stage was left unfinished, so the player is asked to
        // reload it instead of going home.
        if (GPlayerPrefs.UnFinishStageID != 0)
        {
            GStageMgr.AskLoadSavedStage();
            return;
        }
        // Restores a saved class battle by fetching class info, starting the battle system,
        // setting the PvP restart, and then loading the battle in a coroutine, in that order.
        if (BattleMemory.isSaveBattle(EBattle.Class))
        {
            GFunction.AskClassInfo();
            BattleSys.BattleSysStart();
            BattleSys.setPvpRestart();
            CoroutineManager.StartCoroutineEx(BattleSys.LoadBattle());
            return;
        }

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.HOME, delegate
        {
            MonoSingleton<UI_Home>.Inst.Show();
        }, UISingleton<UI_Home>.CloseAndDestroy, GFunction.GetHometownNameByStageClear(),true);

    }

    /// <summary>
    /// accountInfo must decode to a string dictionary with a numeric "pay" entry, because int.Parse
    /// or a missing key throws. Only flag 1 counts as a successful SDK login.
    /// </summary>
    public void SDKLoginCallback(string accountInfo)
    {
        Dictionary<string, string> kvDict = Json.Decode<Dictionary<string, string>>(accountInfo);
        int flag = int.Parse(kvDict["pay"]);
        if (flag == 1)
        {
            GPlayerPrefs.HasLoginBRIVEDEX = true;
            mIsCheckAccount = false;
            GData.mIsE758Account = true;
            GameObjectUtil.SetGobjActive(mIngeritBtn, false);
            if (GData.mSODSocket.NowIsLogin)
            {
                // The "@6333" suffix is what later makes LoginServer send login kind 0x01. For
                // example, username "abc" becomes "abc@6333".
                mAccountName = kvDict["username"] + "@6333";
                GPlayerPrefs.E758AccountName = mAccountName;
            }
            else
            {
                GPlayerPrefs.E758AccountName = kvDict["username"] + "@6333";
            }
            // An ingerit click saves the SDK account as the stored credentials without connecting.
            // Otherwise the connection is opened, and NewAccount in LoginServer keeps mAccountName
            // because mIsE758Account is now true.
            if (mIsIngeritClick)
            {
                GPlayerPrefs.IsIngeritBRIVEDEX = true;
                mAccountName = kvDict["username"] + "@6333";
                GPlayerPrefs.E758AccountName = mAccountName;
                GPlayerPrefs.AccountName = mAccountName;
                GPlayerPrefs.Password = StringUtil.GetLengthCharFromEnd(StringUtil.ToMD5(GPlayerPrefs.E758AccountName),6);
            }
            else
            {
                startConnect();
            }
        }
        else
        {
            // Failure unlocks the buttons and clears the SDK login flag. The ingerit state is
            // reset only when this attempt came from B_Ingerit.
            mIsClick = false;
            GPlayerPrefs.HasLoginBRIVEDEX = false;
            if (mIsIngeritClick)
            {
                GPlayerPrefs.IsIngeritBRIVEDEX = false;
                mIsIngeritClick = false;
                mIsCheckAccount = false;
                GData.mIsE758Account = false;
            }
        }
    }
}
