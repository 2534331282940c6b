/*
 * Drives a singleton menu panel made of seven left-top buttons and a top title bar with a back
 * button, and moves between that menu and pages shown by other UI singletons. Opening a page locks
 * input, plays the menu animation and the title tweens in reverse, and a finish callback then runs
 * the stored open callback, shows the title and unlocks. The back button either returns from a
 * page to the menu through OnBackHide and OnBackShow, or, on the menu itself, hides everything and
 * closes the panel in OnClose. mIsLock, mNowPage and the stored open and close callbacks are the
 * state these steps share.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class UI_Menu : UISingleton<UI_Menu> {
    /// <summary>
    /// Pairs each menu button with its label so SetUI can switch both together.
    /// </summary>
    struct MenuButtomList {
        public UIButton mBtn;
        public UILabel mLblBtn;
    }

    /// <summary>
    /// Label color for enabled buttons; TEXT_DISABLE_CLR below is used for disabled ones.
    /// </summary>
    Color TEXT_ENABLE_CLR = new Color32(72, 131, 155, 255);
    Color TEXT_DISABLE_CLR = new Color32(48, 157, 179, 255);

    /// <summary>
    /// Indices into mBtnAy kept enabled in mode 1: index 0 is Btn01, 4 is Btn05 and 5 is Btn06.
    /// </summary>
    readonly int BTN_PLAYERINFO = 0;
    readonly int BTN_SETTINGS = 4;
    readonly int BTN_HELP = 5;
    
    //Animator
    GameObject mObjMenu;
    Animator mAnimator;
    TweenPosition mTPBar;
    TweenAlpha mTABar;
    TweenPosition mTPBackBtn;
    TweenAlpha mTABackBtn;
    ActiveAnimation mAniMenu;

    /// <summary>
    /// Seven entries, filled in OnLoadComplete from Btn01 to Btn07.
    /// </summary>
    MenuButtomList[] mBtnAy = new MenuButtomList[7];
    UILabel mLblTitle;
    /// <summary>
    /// mScreenLock and mBlackScreen are both read from Panel/ScreenLock.
    /// </summary>
    BoxCollider mScreenLock;
    UISprite mBlackScreen;

    /// <summary>
    /// Mode 0 enables every button, mode 1 a subset, and any other value none (see SetUI).
    /// </summary>
    int mUiMode = 0;
    EPage mNowPage;

    Action mOpenPageFunc;
    Action mClosePageFunc;
    Action mCustomCloseFunc;
    /// <summary>
    /// Set while a transition runs; OpenPage and BtnCloseClick do nothing while it is true.
    /// </summary>
    bool mIsLock = false;
    /// <summary>
    /// One-shot title from OpenCustomPage; ShowTitle consumes it.
    /// </summary>
    string mTempTitle = string.Empty;

    #region WITH_TITLE_ANIMATION

    //메뉴를 열기전 상단타이틀을 숨김
    void HideTitle() {
        mTPBar.PlayReverse();
        mTABar.PlayReverse();
        mTPBackBtn.PlayReverse();
        mTABackBtn.PlayReverse();
    }

    //타이틀을 보여줌
    void ShowTitle() {
        // For example, after OpenTitlePage("X") the title shows "X" once, and the next ShowTitle
        // falls back to the title for mNowPage.
        if (mTempTitle != string.Empty) {
            mLblTitle.text = mTempTitle;
            mTempTitle = string.Empty;
        }else {
            mLblTitle.text = GFunction.getPageTitle(mNowPage);
        }
        mTPBar.PlayForward();
        mTABar.PlayForward();
        mTPBackBtn.PlayForward();
        mTABackBtn.PlayForward();
    }

    #endregion

    #region TO_MENU_ANIMATION

    void HideMenu() {
        ActiveAnimation.Play(mAnimator, string.Empty, AnimationOrTween.Direction.Reverse, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
    }

    void ShowMenu() {
        ActiveAnimation.Play(mAnimator, string.Empty, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
    }

    #endregion

    #region BLACK_SCREEN_ANIMATION

    void HideBlackScreen() {
        // The lambda clears mIsLock, which is the only unlock on the custom-page path.
        DOTweentUtil.FadeAlpha(mBlackScreen, 1.0f, 0.01f, 0.1f, 0.0f, Ease.OutQuad, ()=> { mIsLock = false; });
    }

    void ShowBlackScreen() {
        DOTweentUtil.FadeAlpha(mBlackScreen, 0.01f, 1.0f, 0.1f, 0.0f, Ease.OutQuad, null);
    }

    #endregion

    void CloseNowPage() {
        //타이틀 내려가는중 아무것도 하지않음
        EventDelegate onEvFinish = new EventDelegate(this, "OnBackHide");
        // One-shot, so the forward play in ShowTitle does not run OnBackHide a second time.
        onEvFinish.oneShot = true;
        // SetOnFinished replaces the bar tween's callbacks, so only OnBackHide fires when the
        // reverse play ends.
        mTPBar.SetOnFinished(onEvFinish);

        //타이틀 사라짐
        HideTitle();

        //닫기전 해야할것
        if (mClosePageFunc != null) {
            // The page's close callback runs while the title is still hiding, before the menu
            // reappears.
            mClosePageFunc();
        }

        //사라지기 전후 모드 변경
        mNowPage = EPage.MENU;
    }
    
    void OnBackHide() {
        EventDelegate evFinish = new EventDelegate(this, "OnBackShow");
        //메뉴 보여짐
        ShowMenu();
        // Added after ShowMenu, because that Play call clears onFinished and would drop an earlier
        // entry.
        mAniMenu.onFinished.Add(evFinish);
        ShowTitle();
    }

    void OnBackShow() {
        // Removes OnBackShow, which is not one-shot, so later menu animations do not unlock again.
        mAniMenu.onFinished.Clear();
        mIsLock = false;
    }

    void OpenPage(EPage aPage, Action openFunc, Action closeFunc) {
        // A second button press during a transition is ignored here.
        if (!mIsLock) {
            //바껴진 후의 페이지
            EventDelegate evFinish = new EventDelegate(this, "OnOpenPage");
            mNowPage = aPage;

            //임시 타이틀 초기화
            mTempTitle = string.Empty;

            //메뉴 준비중임 잠구기
            mIsLock = true;

            //Hide Menu
            HideMenu();

            //타이틀 준비중
            HideTitle();

            // OnOpenPage is added to onFinished but not marked one-shot: the next menu animation's
            // Play clears it.
            mAniMenu.onFinished.Add(evFinish);
            mOpenPageFunc = openFunc;
            mClosePageFunc = closeFunc;
            // Clearing this makes the back button use CloseNowPage for a normal page.
            mCustomCloseFunc = null;
        }
    }

    public void OpenMenu(int uiMode = 0) {
        mNowPage = EPage.MENU;
        mUiMode = uiMode;
        // When the panel is already visible, only mNowPage and mUiMode change; SetUI does not run
        // again until the next Show.
        if (!Visible) {
            Show(true);   // 닫힐때 메뉴로 오픈됬기 때문에 이쪽의 코드 줄어듬
        }
    }
    
    //메인화면에 붙어있는 화면으로 바로 이동
    public void BackToMenu() {
        //타이틀 숨기기 시작
        CloseNowPage();
    }

    /// <summary>
    /// 타이틀만 다른 커스텀페이지 만들어 쓰고싶을때 사용
    /// </summary>
    /// <param name="titleStr"> 표시할 타이틀 명칭 </param>
    /// <param name="openFunc"> 페이지 준비완료되면 실제로 열리는 함수 </param>
    /// <param name="closeFunc"> 페이지 닫혀서 메인창으로 돌아가면 불러지는 이벤트 </param>
    public void OpenTitlePage(string titleStr, Action openFunc, Action closeFunc) {
        OpenCustomPage(titleStr, openFunc, closeFunc);
    }

    /// <summary>
    /// Unlike OpenPage, this skips the mIsLock check, leaves mNowPage and the menu animation alone,
    /// and chains on the title bar tween finishing rather than on the menu animation.
    /// </summary>
    void OpenCustomPage(string titleStr, Action openFunc, Action closeFunc) {
        mTempTitle = titleStr; //타이틀 교체
        EventDelegate evFinsh = new EventDelegate(this, "OnOpenCustomPage");
        evFinsh.oneShot = true;
        mTPBar.SetOnFinished(evFinsh);

        //락걸어두기
        mIsLock = true;
        ShowBlackScreen();

        //타이틀 준비중
        HideTitle();
        mOpenPageFunc = openFunc;
        //닫기전 해야할것
        mCustomCloseFunc = closeFunc;
    }

    //페이지가 열리기직전
    void OnOpenPage() {
        //overrid 되어있는 함수불러오기
        if (mOpenPageFunc != null) {
            mOpenPageFunc();
        }
        ShowTitle();
        // Unlocks only after the open callback has run and the title has started showing.
        mIsLock = false;
    }

    //커스텀 페이지가 열린 직후
    void OnOpenCustomPage() {
        if (mOpenPageFunc != null) {
            mOpenPageFunc();
        }
        ShowTitle();
        // The lock is released when this fade finishes, not here.
        HideBlackScreen();
    }

    void OnClose() {
        Show(false);

        // 이벤트 초기화
        mIsLock = false;
        mAniMenu.onFinished.Clear();
        // Closing the menu also unlocks the UI_Explore singleton.
        MonoSingleton<UI_Explore>.Inst.UnLock();
    }

    void SetUI() {

        // Mode 1 turns off the screen-lock collider and mode 0 turns it on; any other mode leaves
        // it as it was.
        if (mUiMode == 1) { // 닫기 버튼을 비지블 했기 때문에 기본 0은 유지..
            ((Collider)mScreenLock).enabled = false;
        }
        else if (mUiMode == 0) {
            ((Collider)mScreenLock).enabled = true;
        }

        for (int childObjectI = 0; childObjectI < mBtnAy.Length; childObjectI++) {
            bool isEnable;
            if ( mUiMode == 0) {
                isEnable = true;
            }else {
                if (mUiMode == 1) {
                    // For example, in mode 1 indices 0, 4 and 5 are enabled, while 1, 2, 3 and 6
                    // are disabled.
                    if (childObjectI == BTN_PLAYERINFO) isEnable = true;
                    else if (childObjectI == BTN_SETTINGS) isEnable = true;
                    else if (childObjectI == BTN_HELP) isEnable = true;
                    else isEnable = false;
                }
                else {
                    isEnable = false;
                }
            }

            mBtnAy[childObjectI].mBtn.isEnabled = isEnable;
            // The label color follows the button state.
            mBtnAy[childObjectI].mLblBtn.color = isEnable ? TEXT_ENABLE_CLR : TEXT_DISABLE_CLR;
        }
    }
    protected override void OnLoadComplete() {
        // mObjMenu is the parent of LeftTop, so activating it shows the whole button group.
        var objMenu = GameObject.Find(ResName + "Menu/LeftTop");
        mObjMenu = objMenu.transform.parent.gameObject;

        mLblTitle = ComponentUtil.GetComponent<UILabel>(ResName + "Panel/TopBar/TitlePanel/LabelCont");
        mScreenLock = ComponentUtil.GetComponent<BoxCollider>(ResName + "Panel/ScreenLock");
        mBlackScreen = ComponentUtil.GetComponent<UISprite>(ResName + "Panel/ScreenLock");
        mTABar = ComponentUtil.GetComponent<TweenAlpha>(ResName + "Panel/TopBar");
        mTPBar = ComponentUtil.GetComponent<TweenPosition>(ResName + "Panel/TopBar");
        mTPBackBtn = ComponentUtil.GetComponent<TweenPosition>(ResName + "Panel/TopBar/BtnBack");

        AddBtnEvent(ResName + "Panel/TopBar/BtnBack", "BtnCloseClick");

        mAnimator = ComponentUtil.GetComponent<Animator>(ResName + "Menu/LeftTop" + ResName);
        ((Behaviour)mAnimator).enabled = false;

        // The ActiveAnimation that ActiveAnimation.Play creates on the animator's object, made here so that its onFinished can be listened to.
        mAniMenu = ComponentUtil.AddMissingComponent<ActiveAnimation>(ResName + "Menu/LeftTop" + ResName);

        #region Animation_Version
        mTABackBtn = ComponentUtil.GetComponent<TweenAlpha>(ResName + "Panel/TopBar/BtnBack");
        #endregion Animation_Version

        //버튼 이벤트 인식...
        SetEventOnButtons(mObjMenu.transform);

        for (int childObjectI = 0; childObjectI < mBtnAy.Length; childObjectI++) {
            // Names are one-based with two digits: index 0 gives "Btn01" and index 6 gives
            // "Btn07".
            mBtnAy[childObjectI].mLblBtn = ComponentUtil.GetComponent<UILabel>(ResName + "Menu/LeftTop/Btn" + (childObjectI + 1).ToString("00") + "/LabelBtn");
            mBtnAy[childObjectI].mBtn = ComponentUtil.GetComponent<UIButton>(ResName + "Menu/LeftTop/Btn" + (childObjectI + 1).ToString("00"));
        }

        mObjMenu.SetGobjActive(false);
    }

    protected override void OnShow(bool isShow) {
        if (isShow) {
            // Runs before the menu is activated, using the mUiMode that OpenMenu stored.
            SetUI();

            // The menu group, hidden at load: its animation plays only while it is active.
            mObjMenu.SetGobjActive(true);
            ShowMenu();

            // OpenMenu set mNowPage to MENU, so this shows the menu's title unless a temporary
            // title is pending.
            ShowTitle();

        }
    }

    //닫기 버튼을 누르면 닫기
    void BtnCloseClick() {
        if (mIsLock) return;


        // 타이틀 닫기 버튼은 Title Ani가 하나라도 진행 중이면 동작하지 않음
        if (((Behaviour)mTPBar).enabled) {
            return;
        }

        // Locked until OnBackShow or OnClose releases it on the normal paths.
        mIsLock = true;

        //페이지선 선택뒤 
        if (mNowPage != EPage.MENU) {
            // A custom page's close callback replaces the CloseNowPage sequence entirely.
            if (mCustomCloseFunc != null) {
                mCustomCloseFunc();
            }else {
                CloseNowPage();
            }
        }else {
            HideTitle();
            HideMenu();

            EventDelegate evFinsh = new EventDelegate(this, "OnClose");
            // Added after HideMenu so that call's Play does not clear it; OnClose runs when the
            // reverse animation ends.
            mAniMenu.onFinished.Add(evFinsh);
        }
    }

    //버튼 이벤트 인식: LeftTop/Btn01 .. Btn07, where OnLoadComplete finds mBtnAy, in its index order (BTN_PLAYERINFO 0, BTN_SETTINGS 4, BTN_HELP 5).
    void SetEventOnButtons(Transform menuRoot) {
        // Array order matches the mBtnAy index order, so funcAy[i] is bound to button Btn(i+1).
        string[] funcAy = { "BtnPlayerInfoClick", "BtnFriendClick", "BtnMemoriesClick", "BtnCollectionClick",
                            "BtnSettingsClick", "BtnHelpClick", "BtnExchanceClick" };

        for (int btnI = 0; btnI < funcAy.Length; btnI++) {
            AddBtnEvent(GameObjectUtil.FindChildGameObjectByName(menuRoot.gameObject, "LeftTop/Btn" + (btnI + 1).ToString("00")), funcAy[btnI]);
        }
    }

    /// <summary>
    /// Handlers with empty bodies do nothing when called.
    /// </summary>
    void BtnSysMsgClick() {

    }
    #region Menu버튼 Class 오픈
    void BtnPlayerInfoClick() {
        // Opens the player-info singleton once the menu has hidden, and destroys it when the page
        // closes.
        OpenPage(EPage.좌화면_플레이어, () => { MonoSingleton<UI_PlayerInfomation>.Inst.Show(true); }, () => { UISingleton<UI_PlayerInfomation>.CloseAndDestroy();});
    }

    void BtnFriendClick() {
    }

    void BtnMemoriesClick() {
    }

    void BtnCollectionClick() {
    }

    void BtnExchangeClick() {
    }

    void BtnAccountClick() {
    }

    void BtnOfficalClick() {
  }

    void BtnExchanceClick() {
        // Uses EPage.좌화면_교환, but both callbacks open and close UI_Help.
        OpenPage(EPage.좌화면_교환, () => { MonoSingleton<UI_Help>.Inst.OpenHelp(EHelpType.NORMAL, EHelpShowData.MAIN); }, () => { MonoSingleton<UI_Help>.Inst.CloseHelp(); });
    }

    void BtnSettingsClick() {
        // Shows the system settings singleton after the menu hides, and destroys it on close.
        OpenPage(EPage.좌화면_설정, () => { MonoSingleton<UI_SystemSetting>.Inst.Show(true); }, () => { UISingleton<UI_SystemSetting>.CloseAndDestroy(); });
    }

    void BtnFansClick() {
    }

    void BtnHelpClick() {
        // Opens help directly and bypasses OpenPage, so there is no lock, no menu animation and no
        // change to mNowPage.
        MonoSingleton<UI_Help>.Inst.OpenHelp(EHelpType.BATTLE, EHelpShowData.EXPLORE);
    }
#endregion
}
