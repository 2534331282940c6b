using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// 扭蛋系統
/// </summary>
public partial class UI_Gashapon : UISingleton<UI_Gashapon>
{
    /// <summary>
    /// 按鈕數
    /// </summary>
    const int BTN_COUNT = 9;
    /// <summary>
    /// 最多能容納4個補助成功的Obj
    /// </summary>
    const int MAX_ORDER = 4;
    /// <summary>
    /// 三扭的音效ID
    /// </summary>
    const int HIT_SOUND_ID = 418;
    /// <summary>
    /// 按鈕起始X軸
    /// </summary>
    const float BTN_INIT_X = -275;
    /// <summary>
    /// 按鈕起始Y軸
    /// </summary>
    const float BTN_INIT_Y = 235;
    /// <summary>
    /// 按鈕間隔
    /// </summary>
    const float BTN_GAP = 160;
    /// <summary>
    /// 電擊特效資源名稱
    /// </summary>
    const string ELECTRIC_RES_NAME = "EF01023";
    /// <summary>
    /// 黃色文字格式
    /// </summary>
    const string COLOR_YELLOW_STR = "[FEA042]{0}[-]";

    /// <summary>
    /// BTN的往上的按鈕
    /// </summary>
    private GameObject mUpBtn;
    /// <summary>
    /// BTN的往下的按鈕
    /// </summary>
    private GameObject mDownBtn;
    /// <summary>
    /// BTN的返回首頁
    /// </summary>
    private GameObject mHomeBtn;
    /// <summary>
    /// BTN的預付次數
    /// </summary>
    private GameObject mPrepaidBtn;
    /// <summary>
    /// 當得含補助再次轉蛋的時候會問說要不要領跳出來的Obj
    /// </summary>
    private GameObject mGetObj;

    /// <summary>
    /// 轉蛋機按鈕
    /// </summary>
    private GameObject mBtnPanel;

    /// <summary>
    /// TutorialHand的提示Obj
    /// </summary>
    private GameObject mHintObj;

    /// <summary>
    /// 左側的Scroll
    /// </summary>
    private UIScrollView mBtnScrollView;
    /// <summary>
    /// BTN的佇列
    /// </summary>
    private Queue<TBtn> mBtnQueue = new Queue<TBtn>();

    /// <summary>
    /// 是否為新手轉蛋機
    /// </summary>
    private bool mIsRookie;
    /// <summary>
    /// 是否還有免費抽一次能抽
    /// </summary>
    private byte mHasFreeHire;
    /// <summary>
    /// 轉蛋機的價錢
    /// </summary>
    private byte[] mRookiePrice;
    /// <summary>
    /// 目前轉蛋機的ID 初始化轉蛋機用65535 所以初始化必須在拉資料data之前
    /// </summary>
    private ushort mCurGachaID;
    /// <summary>
    /// 轉蛋機次數
    /// </summary>
    private int mRookieHireTimes;
    /// <summary>
    /// 距離新手轉蛋結束的時間
    /// </summary>
    private double mRookieRemainTime;

    /// <summary>
    /// 轉蛋機panel的範圍
    /// </summary>
    private Vector4 mGachaClipRegion;
    /// <summary>
    /// 轉蛋機Obj的父物件
    /// </summary>
    private UIPanel mGachaPanel;
    /// <summary>
    /// 轉蛋機Obj + ScrollView
    /// </summary>
    private UIScrollView mGachaScrollView;
    /// <summary>
    /// 轉蛋機的ScrollBar
    /// </summary>
    private GameObject mDragScrollBar;
    /// <summary>
    /// 轉蛋機可丟的背景
    /// </summary>
    private GameObject mBackground;
    /// <summary>
    /// 轉蛋機Obj的佇列
    /// </summary>
    private Queue<GameObject> mGachaQueue = new Queue<GameObject>();
    /// <summary>
    /// 補助Obj 
    /// </summary>
    private Queue<GameObject> mOrderQueue = new Queue<GameObject>();
    /// <summary>
    /// 目標Obj
    /// </summary>
    private Queue<GameObject> mTargetQueue = new Queue<GameObject>();
    /// <summary>
    /// 官等晉升Obj
    /// </summary>
    private Queue<GameObject> mStepQueue = new Queue<GameObject>();
    /// <summary>
    /// 轉蛋機的List
    /// </summary>
    private BetterList<TGacha> mGachaList = new BetterList<TGacha>();

    /// <summary>
    /// 轉蛋機按鈕樣板
    /// </summary>
    private GameObject mBtnTemplate;
    /// <summary>
    /// 轉蛋機Obj樣板
    /// </summary>
    private GameObject mGachaTemplate;
    /// <summary>
    /// 補助Obj樣板
    /// </summary>
    private GameObject mOrderTemplate;
    /// <summary>
    /// 官等晉升Obj樣板
    /// </summary>
    private GameObject mStepTemplate;
    /// <summary>
    /// 目標Obj樣板
    /// </summary>
    private GameObject mTargetTemplate;
    /// <summary>
    /// 轉蛋結果Obj樣板
    /// </summary>
    private GameObject mResultTemplate;
    /// <summary>
    /// 是否預先訂購
    /// </summary>
    private bool mIsPreWarm;
    /// <summary>
    /// 電擊倒數
    /// </summary>
    private float mElectricTime;
    /// <summary>
    /// 電擊動畫攝影機
    /// </summary>
    private Camera mEletricCam;
    /// <summary>
    /// 音效撥完之後的EVENT
    /// </summary>
    private System.Action mOnSoundStopEvent;
    /// <summary>
    /// 電擊動畫物件
    /// </summary>
    private GameObject mGashponEletric;
    /// <summary>
    /// 電擊
    /// </summary>
    private GameObject mEletricAni;
    /// <summary>
    /// 跳過電擊動畫按鈕
    /// </summary>
    private GameObject mSkipEletricBtn;
    /// <summary>
    /// 電擊音效
    /// </summary>
    private GameObject mEletricSoundObj;
    /// <summary>
    /// 普通稀有度放置的顯示
    /// </summary>
    private GameObject mCVNormal;
    /// <summary>
    /// 進階稀有度放置的顯示
    /// </summary>
    private GameObject mCVAdvanced;
    /// <summary>
    /// 特別稀有度放置的顯示
    /// </summary>
    private GameObject mCVSpecial;
    /// <summary>
    /// 特極稀有度放置的顯示
    /// </summary>
    private GameObject mCVPremium;
    /// <summary>
    /// 普通稀有度放置的特效
    /// </summary>
    private GameObject mEFNormal;
    /// <summary>
    /// 進階稀有度放置的特效
    /// </summary>
    private GameObject mEFAdvanced;
    /// <summary>
    /// 特別稀有度放置的特效
    /// </summary>
    private GameObject mEFSpecial;
    /// <summary>
    /// 特極稀有度放置的特效
    /// </summary>
    private GameObject mEFPremium;

    /// <summary>
    /// 轉蛋結束的話可以讓下一次能再點轉蛋機所使用的Touch而已
    /// </summary>
    private GameObject mTouchResume;
    /// <summary>
    /// SkipEletric+TouchResume+TransEft
    /// </summary>
    private GameObject mTransTouch;
    /// <summary>
    /// TransEft
    /// </summary>
    private GameObject mTransEft;
    /// <summary>
    /// 轉蛋結果每一格會有近轉的特效
    /// </summary>
    private GameObject[] mLeftResume = new GameObject[10];
    /// <summary>
    /// 轉蛋結果每一格會有近轉的特效
    /// </summary>
    private GameObject[] mRightResume = new GameObject[10];
    /// <summary>
    /// 電擊的CD
    /// </summary>
    private CoroutineManager.CoroutineEx mElectricCoroutine;

    /// <summary>
    /// 有否送免費補助
    /// </summary>
    private bool mHasBonus;

    /// <summary>
    /// 結果的PANEL
    /// </summary>
    private UIPanel mResultPanel;
    /// <summary>
    /// 結果的容器的PANEL
    /// </summary>
    private UIPanel mResultContainPanel;
    /// <summary>
    /// 結果的PANEL SIZE
    /// </summary>
    private Vector4 mResultClipRegion;
    /// <summary>
    /// 結果的容器的PANEL SIZE
    /// </summary>
    private Vector4 mResultContainClipRegion;
    /// <summary>
    /// 結果的恐龍樣板
    /// </summary>
    private GameObject mPrizeObj;
    /// <summary>
    /// 結果的背景
    /// </summary>
    private GameObject mPrizeParent;
    /// <summary>
    /// 結果的容器
    /// </summary>
    private GameObject mSlideParent;
    /// <summary>
    /// 結果的佇列
    /// </summary>
    private Queue<GameObject> mResultQueue = new Queue<GameObject>();
    /// <summary>
    /// 結果的資料集合
    /// </summary>
    private BetterList<TResult> mResultList = new BetterList<TResult>();

    /// <summary>
    /// 新手轉蛋機進行中時更新轉蛋機的時間
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update()
    {
        //==
        // MonoBehavoir.Update Overridde
        // Para : N/A
        // Return : N/A
        // => 1. 只有在Rookie時會更新
        //    2. 還有次數且倒數尚未結束
        //    3. 轉蛋機物件存在且為新手轉蛋機則更新轉蛋機的時間
        //==
        if (mGachaList.Count > 0)//只要判斷有沒有實體就好
        {
            // Each condition must hold before the countdown is touched. Only the first machine in
            // the list is ever updated.
            if (mIsRookie == true)
            {
                if (mRookieHireTimes > 0)
                {
                    // Once the remaining time reaches 0, the schedule stops being updated, so the
                    // display stays at its last value.
                    if (mRookieRemainTime > 0)
                    {
                        // The rookie machine's object can be missing while the list is being
                        // rebuilt, so it is checked before use.
                        if (mGachaList[0].GachaObj != null)
                        {
                            // This checks the machine entry itself as well as the screen flag, so
                            // a non-rookie machine in slot 0 is never ticked.
                            if (mGachaList[0].IsRookie == true)
                            {
                                mGachaList[0].UpdateSchedule();
                            }
                        }
                    }
                }
            }
        }
    }

    #region DeployUI
    /// <summary>
    /// 轉蛋機按鈕的部屬
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DeployBtn()
    {
        //==
        // 轉蛋機按鈕的部屬
        // Para : N/A
        // Return : NA
        // => 1. 新手時只建立新手轉蛋機的按鈕
        //    2. 依存檔建立按鈕, 佇列不足時補足佇列
        //    3. 符合條件的按鈕放上提示
        //    4. 還原捲軸位置
        //==
        float btn_y = BTN_INIT_Y;
        // The scroll position is read before any button is moved, so that it can be restored at
        // the end and a rebuild does not make the list jump.
        float scroll_value = mBtnScrollView.verticalScrollBar.value;

        GameObject new_btn_obj;
        TBtn new_btn;
        TGachaMachine gacha_machine;
        TBtn temp_btn;
        int target_stage;

        if (GData.mIsNovice == true)//新手蛋
        {
            if (mBtnQueue.Count <= 0)
            {
                // The pool grows by one object only when it is empty, so it never holds more
                // objects than were ever needed at once.
                new_btn_obj = UnityEngine.Object.Instantiate(mBtnTemplate);
                new_btn = new TBtn(new_btn_obj);
                mBtnQueue.Enqueue(new_btn);
            }

            gacha_machine = UI_NoviceTeaching.SetupNewbieGachaMachine();

            // Dequeued buttons are not put back in the queue within this method.
            temp_btn = mBtnQueue.Dequeue();
            temp_btn.SetLabel(gacha_machine.GachaID.ToString());
            temp_btn.SetParent(mBtnPanel.transform);
            temp_btn.SetSprite(gacha_machine.GachaBtnIconName);
            temp_btn.SetPosition(new Vector3(BTN_INIT_X, btn_y, 0));
            target_stage = (int)gacha_machine.StageFin;
            // A StageFin of 0 means the machine has no stage requirement. Any other value enables
            // the button only once that stage is fully cleared.
            temp_btn.EnableBtn(target_stage == 0 || GFunction.ChkStageAllClear(target_stage));
            temp_btn.BtnObj.name = gacha_machine.GachaID.ToString();
            UIEventListener.Get(temp_btn.BtnObj).onClick = B_GachaBtn;

            // The novice path stops here. It deploys exactly one button, does not move btn_y, does
            // not place the hint and does not restore the scroll value.
            return;
        }

        //存檔排序
        List<TGachaSave> temp_save = new List<TGachaSave>();

        foreach (var iter in GData.mGachaSaveDic)
        {
            temp_save.Add(iter.Value);
        }

        //存檔排序
        temp_save.Sort((x, y) =>
        {
            // The two IDs are promoted to int before they are subtracted, so the difference cannot
            // wrap. The buttons end up in ascending ID order no matter how the dictionary
            // enumerates.
            return x.GachaID - y.GachaID;
        });

        // The hint is pulled back under this object and hidden before the buttons are reused.
        // Otherwise it could stay attached to a button left over from the previous deploy. If no
        // machine qualifies, it stays hidden.
        mHintObj.transform.parent = gameObject.transform;
        GameObjectUtil.SetGobjActive(mHintObj, false);

        //建立轉蛋機
        for (int i = 0; i < temp_save.Count; i++)
        {
            var gacha_iter = temp_save[i];

            if (mBtnQueue.Count <= 0)
            {
                new_btn_obj = UnityEngine.Object.Instantiate(mBtnTemplate);
                new_btn = new TBtn(new_btn_obj);
                mBtnQueue.Enqueue(new_btn);
            }

            temp_btn = mBtnQueue.Dequeue();

            gacha_machine = GFunction.GetGachaMachine(gacha_iter.GachaID);

            temp_btn.SetLabel(gacha_iter.GachaID.ToString());
            temp_btn.SetParent(mBtnPanel.transform);
            temp_btn.SetSprite(gacha_machine.GachaBtnIconName);
            temp_btn.SetPosition(new Vector3(BTN_INIT_X, btn_y, 0));

            target_stage = (int)gacha_machine.StageFin;

            temp_btn.EnableBtn(target_stage == 0 || GFunction.ChkStageAllClear(target_stage));
            // Each button sits BTN_GAP below the previous one. For example, the third button is at
            // 235 - 2*160 = -85.
            btn_y -= BTN_GAP;
            temp_btn.BtnObj.name = gacha_iter.GachaID.ToString();
            UIEventListener.Get(temp_btn.BtnObj).onClick = B_GachaBtn;

            //符合條件時把提示放到按鈕上
            if (gacha_machine.ConsumeType == 2 && mHasFreeHire == 0 && gacha_machine.GachaID != ushort.MaxValue)
            {
                // When more than one machine qualifies, each one re-parents the hint, so it ends
                // up on the last qualifying button in ID order.
                mHintObj.transform.parent = temp_btn.BtnObj.transform;
                mHintObj.transform.localScale = Vector3.one;
                mHintObj.transform.localRotation = Quaternion.identity;
                // The hint's scale and rotation are reset along with its position, so the new
                // parent's transform does not distort it.
                mHintObj.transform.localPosition = new Vector3(60, 45, 0);
                mHintObj.SetActive(true);
            }
        }

        // This puts back the value read at the start. UpdatePosition then applies it to the
        // content, because setting the bar value alone may not move the panel right away.
        mBtnScrollView.verticalScrollBar.value = scroll_value;
        mBtnScrollView.UpdatePosition();
    }

    /// <summary>
    /// 設定往上往下按鈕判斷。
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetScrollBtn()
    {
        //==
        // 設定往上往下按鈕判斷。
        // Para : N/A
        // Return : N/A
        // => 1. 如果轉蛋機數量大於5且按鈕面板顯示中, 判斷按鈕往上往下並顯示捲軸
        //    2. 否則往上下按鈕與捲軸皆不會顯示
        //==
        if (GData.mGachaSaveDic.Count > 5)
        {
            // When there are more than five machines but the panel is hidden, the arrows and the
            // bar keep whatever state they had before.
            if (mBtnPanel.activeSelf == true)
            {
                // The 0.01 and 0.99 margins absorb float drift at the ends of the bar. In the
                // middle of the list both arrows show.
                mUpBtn.SetActive(mBtnScrollView.verticalScrollBar.value > 0.01f);
                mDownBtn.SetActive(mBtnScrollView.verticalScrollBar.value <= 0.99f);

                GameObjectUtil.SetGobjActive(mBtnScrollView.verticalScrollBar.gameObject, true);
            }
        }
        else
        {
            // With five or fewer machines everything fits, so the arrows and the scroll bar are
            // always hidden.
            mUpBtn.SetActive(false);
            mDownBtn.SetActive(false);

            GameObjectUtil.SetGobjActive(mBtnScrollView.verticalScrollBar.gameObject, false);
        }
    }

    /// <summary>
    /// 補助隊列元素生成。
    /// </summary>
    /// <param name="orderList">補助集合。</param>
    /// <param name="orderParent">補助父物件。</param>
    /// <param name="orderType">補助類型。</param>
    /// <param name="ticketNum">補助數量。</param>
    /// <param name="gachaMachine">轉蛋機池。</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitOrder(List<TOrder> orderList, Transform orderParent, ERecuritType orderType, ushort ticketNum, TGachaMachine gachaMachine)
    {
        //==
        // 補助隊列元素生成。
        // Para : List<TOrder> orderList 補助集合。
        // Para : Transform orderParent 補助父物件。
        // Para : ERecuritType orderType 補助類型。
        // Para : ushort ticketNum 補助數量。
        // Para : TGachaMachine gachaMachine 抽取哪個轉蛋機。
        // Return : N/A
        // => 1. 當佇列不足時補足佇列
        //    2. 生成補助
        //    3. 依據補助類型給予不同的事件。
        //    4. 給予數量。
        //    5. 將生成的物件丟到集合
        //==
        if (mOrderQueue.Count <= 0)
        {
            // A new order object is created only when the pool is empty. Its transform is reset
            // under orderParent before it is enqueued.
            GameObject new_order = UnityEngine.Object.Instantiate(mOrderTemplate);
            new_order.transform.parent = orderParent;
            new_order.transform.localScale = Vector3.one;
            new_order.transform.localPosition = Vector3.one;
            new_order.transform.localRotation = Quaternion.identity;

            mOrderQueue.Enqueue(new_order);
        }

        GameObject order_obj = mOrderQueue.Dequeue();
        // The parent is set again because a pooled object may still sit under the parent from an
        // earlier call.
        order_obj.transform.parent = orderParent;
        order_obj.name = gachaMachine.GachaID.ToString();
        TOrder order = new TOrder(order_obj);

        string order_spr = string.Empty;
        string order_desc = string.Empty;

        // 補助類型
        switch (orderType)
        {
            case ERecuritType.PrivateNormal:
                order_spr = "Yoker03";
                UIEventListener.Get(order_obj).onClick = B_PrivateNormalOrder;
                order_desc = string.Format(GFunction.GetCommStr(15011), GFunction.GetGachaStr(gachaMachine.TicketNameID));

                break;
            case ERecuritType.PrivateRare:
                order_spr = "Yoker04";
                UIEventListener.Get(order_obj).onClick = B_PrivateRareOrder;
                order_desc = string.Format(GFunction.GetCommStr(15012), GFunction.GetGachaStr(gachaMachine.TicketNameID));

                break;
            case ERecuritType.PublicNormal:
                order_spr = "Yoker01";
                UIEventListener.Get(order_obj).onClick = B_PublicNormalOrder;
                // The public types fill the same format string with an empty ticket name, because
                // they are not tied to one machine's ticket.
                order_desc = string.Format(GFunction.GetCommStr(15011), string.Empty);

                break;
            case ERecuritType.PublicRare:
                order_spr = "Yoker02";
                UIEventListener.Get(order_obj).onClick = B_PublicRareOrder;
                order_desc = string.Format(GFunction.GetCommStr(15012), string.Empty);

                break;
        }

        // The ticket count is shown as its plain decimal text.
        order.SetOrder(order_desc, order_spr, ticketNum.ToString());

        // The order is added only if the list does not already contain an equal TOrder, so
        // repeated calls do not duplicate an entry.
        if (orderList.Contains(order) == false)
        {
            orderList.Add(order);
        }
    }
    #endregion

    #region Utility
    /// <summary>
    /// 取得轉蛋機高度
    /// 要取得位置之前的轉蛋機高度總和。
    /// </summary>
    /// <param name="gachaIdx">要幾個轉蛋機的高度總和</param>
    /// <returns>轉蛋機高度總和。</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private int GetGachaFrameHeight(int gachaIdx)
    {
        //==
        // 取得從0開始到該index轉蛋機的高度
        // Para : int gachaIdx 該index
        // Return : int 高度總和
        // => 1. 從0開始到該index的轉蛋機的高度
        //==
        int height = 0;
        // The loop counts i from 1 so that i - 1 indexes the list. A gachaIdx of 0 or less returns
        // 0.
        int i = 1;

        while (true)
        {
            if (i <= gachaIdx)
            {
                // If gachaIdx goes past the list, the extra indices add nothing. For example, with
                // 2 machines, gachaIdx 4 returns the sum of both frames.
                if (mGachaList.Count >= i)
                {
                    // For example, gachaIdx 3 adds the frame heights of items 0, 1 and 2, which is
                    // the offset at which item 3 starts.
                    height += mGachaList[i - 1].GetFrameHeight();
                }

                i++;
            }
            else
            {
                return height;
            }
        }
    }

    /// <summary>
    /// 刷新首頁。
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ReloaHomePage()
    {
        // The ID is reset to 65535 before the request goes out. Per the field's rule this marks
        // the next data as an initialization, so it has to happen before the reply arrives.
        mCurGachaID = ushort.MaxValue;

        // The reload itself is driven by the server's reply to this request.
        AskServerTime();
    }

    /// <summary>
    /// 更新轉蛋機顯示。
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ReloadBtn()
    {
        //==
        // 更新轉蛋機顯示。
        // Para : N/A
        // Return : N/A
        // => 1. 更新轉蛋機按鈕。
        //    2. 按鈕面版滾動。
        //==
        DeployBtn();
        // This runs after DeployBtn because it reads the scroll value that DeployBtn has just
        // restored.
        SetScrollBtn();
    }
    #endregion

    #region SendMsg
    /// <summary>
    /// 要求伺服器時間。
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AskServerTime()
    {
        //==
        // 每次換轉蛋機的時候都會上拉一次
        // Para : null
        // Return : null
        // => 1. 送出要求
        //    2. 等待伺服器回應
        //==
        //要求建立轉蛋機
        PacketData packetData = new PacketData();
        // The same two message codes are used for the send and for the wait registration that
        // follows. They must stay in step.
        packetData.SendMsg(14, 1, false);
        // No callback is passed here, so the reply is handled elsewhere through the socket's
        // waiting mechanism.
        GData.mSODSocket.StartWaitServer(14, 1, packetData, null);
    }
    #endregion
}
