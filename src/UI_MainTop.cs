/*
 * Drives the main screen's top status bar: level, experience, AP with its recovery timer, and both
 * currencies. OnLoadComplete finds the widgets and binds the clicks, and updatePlayerInfo copies
 * role data from GData into them whenever the panel is shown. minusAP and plusAP change
 * GData.mRoleData.nowAct at once. They then tween mApValue from the value on screen to the new
 * value over one second. While the tween runs, Update writes the floored value into the AP label
 * and bar, and the screen stays locked through UI_MainBottom until endAPAction writes the final
 * value and unlocks it.
 */
using UnityEngine;
using DG.Tweening;

public class UI_MainTop : UISingleton<UI_MainTop>
{
    private const float AP_ACTION_TOTAL_TIME = 1.0f; // 體力轉動的時間

    UILabel mPlayerAPLabel; 
    UILabel mPlayerAPMaxLabel;
    UISprite mPlayerAPBar;
    UILabel mPlayerAPTimeLabel;

    UILabel mPlayerLv;
    UILabel mPlayerLvPercent;
    UISprite mPlayerLvPercentBar;

    UILabel mPlayerShopMoney;
    UILabel mPlayerGameMoney;

    UIButton mPlayeraAPBtn;
    UIButton mPlayeraCoinBtn;

    /// <summary>
    /// Written by the running tween each step and read by Update, so the tween itself never touches
    /// the widgets.
    /// </summary>
    float mApValue = 0f;

    bool mIsAPAction = false;

    /// <summary>
    /// The current AP tween, kept so that a new change can kill it before starting its own.
    /// </summary>
    Tweener mAPAction;

    string getPlayerName()
    {
        return GData.mRoleData.roleName;
    }

    string getPlayerAP()
    {
        return GData.mRoleData.nowAct.ToString();
    }

    string getPlayerAPMax()
    {
        return GData.mRoleData.maxAct.ToString();
    }

    string getPlayerLv()
    {
        return GData.mRoleData.roleLV.ToString();
    }

    string getPlayerLvPercent()
    {
        return GFunction.GetRoleExpPercentStr();
    }

    string getPlayerShopMoney()
    {
        return GData.mRoleData.realMoney.ToString();
    }

    string getPlayerGameMoney()
    {
        return GData.mRoleData.gameCoin.ToString();
    }

    void setPlayerAPBar()
    {
        mPlayerAPBar.fillAmount = (float)GData.mRoleData.nowAct / GData.mRoleData.maxAct;
    }

    void setPlayerLvPercentBar()
    {
        mPlayerLvPercentBar.fillAmount = GFunction.GetRoleExpPercentage();
    }

    void Update()
    {
        if (UISingleton<UI_MainTop>.ExistAndVisible && IsLoaded && isAPAction)
        {
            // Flooring makes the label count in whole steps, for example 49.6 shows as 49, while
            // the bar moves in the same steps.
            int apNumber = Mathf.FloorToInt(mApValue);
            changeAPAction(apNumber);
        }

        if(UISingleton<UI_MainTop>.ExistAndVisible)
        {
            if (IsLoaded)
            {
                // The timer label is refreshed every frame only while AP is below max; once AP is
                // full it keeps whatever text was last set.
                if (GData.mRoleData.nowAct < GData.mRoleData.maxAct)
                {
                    mPlayerAPTimeLabel.text = GFunction.GetPlayerApTime();
                }
            }
        }
    }

    void startAPAction()
    {
        // The lock is taken before the flag is set, so input is blocked for the whole animation.
        MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
        mIsAPAction = true;
    }

    public bool isAPAction
    {
        get
        {
            return mIsAPAction;
        }
    }

    void changeAPAction(int i)
    {
        mPlayerAPLabel.text = i.ToString();
        mPlayerAPBar.fillAmount = (float)i / GData.mRoleData.maxAct;
    }

    void endAPAction()
    {
        // Writes the exact stored value, since the last floored tween step may stop short of it.
        mPlayerAPLabel.text = GData.mRoleData.nowAct.ToString();
        mPlayerAPBar.fillAmount = (float)GData.mRoleData.nowAct / GData.mRoleData.maxAct;
        mIsAPAction = false;
        MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
    }

    public bool minusAP(int cost)
    {
        // A zero or negative cost is rejected, and nothing changes.
        if (cost <= 0)
        {
            return false;
        }

        // 如果超過可用的體力值，表示該功能無法執行
        if (cost > GData.mRoleData.nowAct)
        {
            return false;
        }

        int orignalAP = 0;

        // If AP was full, recovery was not counting, so the recovery time is restarted as current
        // real seconds plus 360.
        if (GData.mRoleData.nowAct >= GData.mRoleData.maxAct)
        {
            //如果原來是體力已滿，則
            //回復體力的開始時間及紀錄這一次開始的時間
            GData.mRoleData.actRecTime = GFunction.GetRealTimeTotalSecs() + 360d;

            mPlayerAPTimeLabel.text = GFunction.GetPlayerApTime();
        }

        //終止體力的變動
        if (mAPAction != null)
        {
            // Killing a tween this way does not run its OnComplete, so endAPAction is skipped and
            // the screen lock from the earlier tween stays held until the new tween completes.
            mAPAction.Kill();
        }

        //在結束時的時間可以從現在體力值與消耗體力值算出來，因此不需要去更動這兩項數值

        orignalAP = int.Parse(mPlayerAPLabel.text);

        //消耗體力後，計算必要資訊
        GData.mRoleData.nowAct -= (ushort)cost;

        //開始體力轉動
        startAPAction();

        mApValue = orignalAP;

        mAPAction = DOTween.To(x => mApValue = x, orignalAP, GData.mRoleData.nowAct, AP_ACTION_TOTAL_TIME).SetEase(Ease.OutQuad).OnComplete(endAPAction);

        return true;
    }
    /// <summary>
    /// 增加指定的AP
    /// </summary>
    public bool plusAP(int add)
    {
        int orignalAP = 0;
        int maxAdd = 0;


        //計算加上這個數值之後的總和
        maxAdd = GData.mRoleData.maxAct - GData.mRoleData.nowAct;

        if (add <= 0)
        {
            return false;
        }

        // An add that reaches or passes the room left to max means AP will be full, so the
        // countdown text is cleared.
        if (add >= maxAdd)
        {
            //終止現在的時間計數
            mPlayerAPTimeLabel.text = string.Empty;
        }

        if (mAPAction != null)
        {
            mAPAction.Kill();
        }

        orignalAP = int.Parse(mPlayerAPLabel.text);

        // The whole add is stored as it is; no clamp to maxAct is applied here.
        GData.mRoleData.nowAct += (ushort)add;

        startAPAction();

        mApValue = orignalAP;

        // 把AP的加法設置為一次跳轉體力的速度
        mAPAction = DOTween.To(x => mApValue = x, orignalAP, GData.mRoleData.nowAct, AP_ACTION_TOTAL_TIME).SetEase(Ease.OutQuad).OnComplete(endAPAction);

        return true;
    }


    /// <summary>
    /// Fills AP to max no matter the current value, and always reports success.
    /// </summary>
    public bool plusAP()
    {
        int orignalAP = 0;

        if (mAPAction != null)
        {
            mAPAction.Kill();
        }

        orignalAP = int.Parse(mPlayerAPLabel.text);

        // Set before the tween so that other code sees full AP at once.
        GData.mRoleData.nowAct = GData.mRoleData.maxAct;

        //終止現在的時間計數
        mPlayerAPTimeLabel.text = string.Empty;

        startAPAction();

        mApValue = orignalAP;

        // 把AP的加法設置為一次跳轉體力的速度
        mAPAction = DOTween.To(x => mApValue = x, orignalAP, GData.mRoleData.maxAct, AP_ACTION_TOTAL_TIME).SetEase(Ease.OutQuad).OnComplete(endAPAction);        

        return true;
    }

    void clickedChargeAP(GameObject button)
    {
        MonoSingleton<UI_ApAdd>.Inst.openApAdd();
    }

    void clickedBuyCoin(GameObject button)
    {
        UI_Store.OpenStore(EEntryType.Coin);
    }

    void clickedOpenPlayerInfo(GameObject button)
    {
        // Acts as a toggle: if the info page already exists, the click closes it.
        if (MonoSingleton<UI_PlayerInfomation>.IsExist)
        {
            MonoSingleton<UI_MainBottom>.Inst.closeLvBPage();
        }
        else if (UI_EqForging.UIState != 3)
        {
            MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.PLAYER_INFO, () =>
            {
                //開啟玩家資訊
                MonoSingleton<UI_PlayerInfomation>.Inst.Show(true);

                // The store's back button tweens out while player info is open and tweens back in
                // when it closes.
                if (UISingleton<UI_Store>.ExistAndVisible)
                {
                    MonoSingleton<UI_Store>.Inst.TweenBackBtn(false);
                }
            }, ()=>{
                //關閉玩家資訊
                UISingleton<UI_PlayerInfomation>.CloseAndDestroy();

                if (UISingleton<UI_Store>.ExistAndVisible)
                {
                    MonoSingleton<UI_Store>.Inst.TweenBackBtn(true);
                }
            });
        }
    }

    protected override void OnLoadComplete()
    {
        // Every widget path is rooted at ResName, so the loaded resource must keep this child
        // hierarchy or the lookups below will fail.
        mPlayerAPLabel = transform.FindChild(ResName + "/top/ back/AP/AP_count").GetComponent<UILabel>();
        mPlayerAPMaxLabel = transform.FindChild(ResName + "/top/ back/AP/AP_count1").GetComponent<UILabel>();
        mPlayerAPBar = transform.FindChild(ResName + "/top/ back/AP/AP_full").GetComponent<UISprite>();
        mPlayerAPTimeLabel = transform.FindChild(ResName + "/top/ back/AP_sec/AP_sec_count").GetComponent<UILabel>();

        mPlayerLv = transform.FindChild(ResName + "/top/ back/LV").GetComponent<UILabel>();
        mPlayerLvPercent = transform.FindChild(ResName + "/top/ back/LV1_Up/LV2_Up_count").GetComponent<UILabel>();
        mPlayerLvPercentBar = transform.FindChild(ResName + "/top/ back/LV1_Up/LV1_full").GetComponent<UISprite>();

        mPlayerShopMoney = transform.FindChild(ResName + "/top/ back/money/money_count").GetComponent<UILabel>();
        mPlayerGameMoney = transform.FindChild(ResName + "/top/ back/coin/coin_count").GetComponent<UILabel>();

        mPlayeraAPBtn = transform.FindChild(ResName + "/top/ back/AP/AP_Up").GetComponent<UIButton>();
        mPlayeraCoinBtn = transform.FindChild(ResName + "/top/ back/coin/coin_Up").GetComponent<UIButton>();

        UIEventListener.Get(mPlayeraAPBtn.gameObject).onClick = clickedChargeAP;
        UIEventListener.Get(mPlayeraCoinBtn.gameObject).onClick = clickedBuyCoin;
        // The level label itself works as the button that opens player info.
        UIEventListener.Get(mPlayerLv.gameObject).onClick = clickedOpenPlayerInfo;
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // Refreshes the panel only when it is shown, not when it is hidden.
            updatePlayerInfo();
        }
    }

    public void updatePlayerInfo()
    {
        // Before the widgets are loaded there is nothing to write to, so the call returns early.
        if (!IsLoaded)
        {
            return;
        }

        mPlayerLv.text = getPlayerLv();
        mPlayerLvPercent.text = getPlayerLvPercent();
        mPlayerAPLabel.text = getPlayerAP();
        // The max value gets a leading slash so that it reads as, for example, 30 then /60 beside
        // the current label.
        mPlayerAPMaxLabel.text = "/" + getPlayerAPMax();
        mPlayerAPTimeLabel.text = GFunction.GetPlayerApTime();
        mPlayerShopMoney.text = getPlayerShopMoney();
        mPlayerGameMoney.text = getPlayerGameMoney();
        setPlayerAPBar();
        setPlayerLvPercentBar();
    }

    /// <summary>
    /// A page shown from a screen: the screen it was opened from (objOpen) is hidden until the
    /// page closes, and the page's own object (objCurrent) is shown.
    /// </summary>
    public void OnEvtshow(UI_MainBottom.SEvtShow ev)
    {
        GameObjectUtil.SetGobjActive(ev.objOpen, false);
        GameObjectUtil.SetGobjActive(ev.objCurrent, true);
    }
}
