/*
 * A singleton message box that shows a text with zero to three buttons and runs a caller-given
 * callback once its close animation ends. Each show method stores the message, the button count,
 * optional labels, the callbacks and one shared int array, then calls Show(true). OnShow then
 * fills the controls in SetUpUI and plays the scale tween forward. A click copies the matching
 * callback into mCallBack and plays the tween in reverse, and OnCloseUI hides the box and invokes
 * that callback. The controls and the tween are looked up in OnLoadComplete, and every other
 * method relies on them being set.
 */
using UnityEngine;

//============================================================
// 系统消息框， 确认/取消
public class UI_MsgBox : UISingleton<UI_MsgBox>
{
    /// <summary>
    /// Holds the object, collider and label of one button; the three instances are filled in
    /// OnLoadComplete.
    /// </summary>
    private struct MsgButton
    {
        public GameObject objBtn;
        public BoxCollider colliderBtn;
        public UILabel lblBtn;

        public MsgButton(bool boolFlag)
        {
            objBtn = null;
            colliderBtn = null;
            lblBtn = null;
        }
    }

    /// <summary>
    /// Every callback stored by one show call receives the same array, taken from mCallBackPraAy
    /// when the close tween finishes.
    /// </summary>
    public delegate void MsgBoxEvt(params int[] praAy);

    private const string BTN_STR_YES = "YES";
    private const string BTN_STR_NO = "NO";
    private const string BTN_STR_OK = "OK";

    private UILabel mLblMsg;
    private TweenScale mTweenScale;
    //根据需求， 那些都可以是 null
    private MsgButton mBtnLeft;
    private MsgButton mBtnRight;
    private MsgButton mBtnThird;
    private string mBtnLStr;
    private string mBtnRStr;
    private string mBtnTStr;
    private string mMsgStr;
    //记录是两个按钮还是1个按钮
    private int mBtnNum;
    //事件回调
    private MsgBoxEvt mCallBackLeft;
    private MsgBoxEvt mCallBackRight;
    private MsgBoxEvt mCallBackThird;
    private MsgBoxEvt mCallBack;
    /// <summary>
    /// Shared by all buttons, so in the two-button calls the array named for yes is also passed to
    /// the no callback.
    /// </summary>
    private int[] mCallBackPraAy;
    //这个框通过事件回调来关闭，是因为很多时候 UI1 按确认执行完操作后，又弹出UI2，此时如果在这里直接关闭
    //可能是将UI2 关闭了， 所以需要做一个事件回调，确认这次回调是已经没有任何操作了我们再关闭
    private bool mIsClose;
    //记录 ，是两个按钮的时候， 是否设置按钮的Lab
    private bool mIsSetBtnLab;

    //---------------------------------------------------
    private void OpenUITween()
    {
        //显示对话框缓动, 并设置回调，加允许触碰状态设置
        DisableBtn();
        // The handler fires once, and SetOnFinished replaces whatever handler the previous tween
        // left, so an opening never triggers OnCloseUI.
        EventDelegate del = new EventDelegate(OnEnableBtn);
        del.oneShot = true;
        mTweenScale.SetOnFinished(del);
        mTweenScale.PlayForward();
    }
    private void DisableBtn()
    {
        //屏蔽按钮的碰撞体 ，
        mBtnRStr = string.Empty;
        mBtnTStr = string.Empty;
        mBtnLStr = string.Empty;
        // OnShow has already run SetUpUI before this point, so custom labels are copied first and
        // cleared afterwards; a later show call that passes no labels falls back to the default
        // texts.
        mIsSetBtnLab = false;
        // All three colliders are disabled, hidden ones included, so no click can start a close
        // while a tween is still running.
        mBtnLeft.colliderBtn.enabled = false;
        mBtnRight.colliderBtn.enabled = false;
        mBtnThird.colliderBtn.enabled = false;
    }
    private void OnEnableBtn()
    {
        //打开按钮碰撞
        mBtnLeft.colliderBtn.enabled = true;
        mBtnRight.colliderBtn.enabled = true;
        mBtnThird.colliderBtn.enabled = true;
        // The colliders are enabled before this check in either case; step 1415 is checked only
        // when the check for 1412 returns false.
        if (GData.mIsInFirstTime)
        {
            if (UI_NoviceTeaching.CheckFirstTimeTeach(214, 1412, new object[0]))
            {
                return;
            }
            if (UI_NoviceTeaching.CheckFirstTimeTeach(214, 1415, new object[0]))
            {
                return;
            }
        }
    }
    private void CloseUITween()
    {
        //关闭对话框缓动， 并设置回调
        DisableBtn();
        // Plays the opening scale in reverse, and OnCloseUI runs when it ends.
        EventDelegate del = new EventDelegate(OnCloseUI);
        del.oneShot = true;
        mTweenScale.SetOnFinished(del);
        mTweenScale.PlayReverse();
    }
    private void OnCloseUI()
    {
        //这里之所以要判断，是为了防止这样一种情况， 因为对话框打开动画和关闭动画需要时间，通过回调事件执行回调
        //如果记录的回调是两个按键都用同一个， 而我想要实现先关闭按钮，再开启一个界面在关掉按钮的效果，此时
        //mCallBack 回调会被替换掉，无法执行， 而回调第二个界面的时候虽然有引用， 但以为时当前对话框已经销毁，会报异常
        if (mIsClose || mCallBack == null)
        {
            // With mIsClose false and a callback set, the box is not hidden here, and the callback
            // runs against a box that is still shown.
            Show(false);
        }
        // The callback runs after Show(false), so a callback that calls a show method again has
        // its new box left open by this close.
        if (mCallBack != null)
        {
            if (mCallBackPraAy != null)
            {
                mCallBack(mCallBackPraAy);
            }
            else
            {
                // Callers can pass null explicitly for the params array, so an empty array is used
                // instead.
                mCallBack(new int[0]);
            }
            // Cleared after the call so a later close without a click, such as CloseMsg, runs no
            // stale callback.
            mCallBack = null;
        }
    }
    private void SetUpUI()
    {
        // Case 1 shows only the right button, matching ShowOneBtnMsg, which stores okEvt as
        // mCallBackRight.
        switch (mBtnNum)
        {
            case 0:
                //没有任何按钮
                GameObjectUtil.SetGobjActive(mBtnRight.objBtn, false);
                GameObjectUtil.SetGobjActive(mBtnLeft.objBtn, false);
                GameObjectUtil.SetGobjActive(mBtnThird.objBtn, false);
                break;
            case 1:
                //单按钮
                GameObjectUtil.SetGobjActive(mBtnRight.objBtn, true);
                GameObjectUtil.SetGobjActive(mBtnLeft.objBtn, false);
                GameObjectUtil.SetGobjActive(mBtnThird.objBtn, false);
                mBtnRight.lblBtn.text = GFunction.GetCommStr(UIStrID.OK);
                break;
            case 2:
                //两个按钮
                GameObjectUtil.SetGobjActive(mBtnRight.objBtn, true);
                GameObjectUtil.SetGobjActive(mBtnLeft.objBtn, true);
                GameObjectUtil.SetGobjActive(mBtnThird.objBtn, false);
                // Custom texts apply only when a label overload set mIsSetBtnLab; otherwise the
                // right button reads YES and the left reads NO.
                if (mIsSetBtnLab)
                {
                    mBtnRight.lblBtn.text = mBtnRStr;
                    mBtnLeft.lblBtn.text = mBtnLStr;
                }
                else
                {
                    mBtnRight.lblBtn.text = GFunction.GetCommStr(UIStrID.YES);
                    mBtnLeft.lblBtn.text = GFunction.GetCommStr(UIStrID.NO);
                }
                break;
            case 3:
                //3个按钮
                GameObjectUtil.SetGobjActive(mBtnRight.objBtn, true);
                GameObjectUtil.SetGobjActive(mBtnLeft.objBtn, true);
                GameObjectUtil.SetGobjActive(mBtnThird.objBtn, true);
                if (mIsSetBtnLab)
                {
                    mBtnRight.lblBtn.text = mBtnRStr;
                    mBtnLeft.lblBtn.text = mBtnLStr;
                    mBtnThird.lblBtn.text = mBtnTStr;
                }
                else
                {
                    mBtnRight.lblBtn.text = GFunction.GetCommStr(UIStrID.YES);
                    mBtnLeft.lblBtn.text = GFunction.GetCommStr(UIStrID.NO);
                    mBtnThird.lblBtn.text = GFunction.GetCommStr(UIStrID.OK);
                }
                break;
            default:
                break;
        }
        // The message is set for every count, including unknown ones.
        mLblMsg.text = mMsgStr;
    }

    private void BtnLeftClick()
    {
        // The callback is picked before the tween starts, so OnCloseUI knows which one to run when
        // the animation ends.
        mCallBack = mCallBackLeft;
        CloseUITween();
    }
    private void BtnRightClick()
    {
        mCallBack = mCallBackRight;
        CloseUITween();
    }
    private void BtnThirdClick()
    {
        mCallBack = mCallBackThird;
        CloseUITween();
    }
    //---------------------------------------------------
    protected override void OnLoadComplete()
    {
        // The click handlers are passed by name, so renaming BtnLeftClick, BtnRightClick or
        // BtnThirdClick means updating these strings too.
        mBtnLeft.objBtn = GameObject.Find(ResName + "/Left");
        AddBtnEvent(mBtnLeft.objBtn, "BtnLeftClick", 0);
        mBtnRight.objBtn = GameObject.Find(ResName + "/Right");
        AddBtnEvent(mBtnRight.objBtn, "BtnRightClick", 0);
        mBtnThird.objBtn = GameObject.Find(ResName + "/Third");
        AddBtnEvent(mBtnThird.objBtn, "BtnThirdClick", 0);

        // The tween sits on the background under a child that has the same name as the root, hence
        // ResName appears twice in the path.
        mTweenScale = ComponentUtil.GetComponent<TweenScale>(ResName + "/" + ResName + "/mWBackground");
        mLblMsg = ComponentUtil.GetComponent<UILabel>(ResName + "/Center/Msg");

        mBtnLeft.lblBtn = ComponentUtil.GetComponent<UILabel>(ResName + "/Left/CLabelMain");
        mBtnLeft.colliderBtn = mBtnLeft.objBtn.GetComponent<BoxCollider>();
        mBtnRight.lblBtn = ComponentUtil.GetComponent<UILabel>(ResName + "/Right/CLabelMain");
        mBtnRight.colliderBtn = mBtnRight.objBtn.GetComponent<BoxCollider>();

        mBtnThird.lblBtn = ComponentUtil.GetComponent<UILabel>(ResName + "/Third/CLabelMain");
        mBtnThird.colliderBtn = mBtnThird.objBtn.GetComponent<BoxCollider>();
    }

    protected override void OnShow(bool isShow)
    {
        // Only showing is handled here; hiding is done through Show(false) in OnCloseUI.
        if (isShow == true)  //设置数据显示
        {
            SetUpUI();
            OpenUITween();
        }
    }

    //---------------------------------------------------
    //不带按钮事件的显示
    //---------------------------------------------------
    public void ShowNoBtnMsg(int strID)
    {
        string str = GFunction.GetCommStr(strID);
        ShowNoBtnMsg(str);
    }
    public void ShowNoBtnMsg(string msgStr)
    {
        // No button can be clicked, so the box stays up until CloseMsg; that leaves mCallBack null
        // and OnCloseUI then hides it.
        mBtnNum = 0;
        mMsgStr = msgStr;
        mIsClose = true;
        mCallBack = null;
        mCallBackLeft = null;
        mCallBackRight = null;
        mCallBackPraAy = null;
        Show(true);
    }

    //--------------------------------------------------
    //带一个按钮的事件显示 (确认 OK)
    //--------------------------------------------------
    public void ShowOneBtnMsg(int strID, MsgBoxEvt okEvt = null, params int[] praAy)
    {
        string str = GFunction.GetCommStr(strID);
        ShowOneBtnMsg(str, okEvt, praAy);
    }
    public void ShowOneBtnMsg(string msgStr, MsgBoxEvt okEvt = null, params int[] praAy)
    {
        mBtnNum = 1;
        mMsgStr = msgStr;
        mIsClose = true;
        // Only the right button is visible, so okEvt is the only callback a click can pick.
        mCallBackLeft = null;
        mCallBackRight = okEvt;
        mCallBackPraAy = praAy;
        Show(true);
    }

    //--------------------------------------------------
    //带两个按钮的事件显示（ 左 yes / 右 No ）
    //--------------------------------------------------
    public void ShowTwoBtnMsg(int strID, MsgBoxEvt yesEvt, MsgBoxEvt noEvt = null, bool isClose = true, params int[] yesEvtPraAy)
    {
        string str = GFunction.GetCommStr(strID);
        ShowTwoBtnMsg(str, yesEvt, noEvt, isClose, yesEvtPraAy);
    }
    public void ShowTwoBtnMsg(string msgStr, MsgBoxEvt yesEvt, MsgBoxEvt noEvt = null, bool isClose = true, params int[] yesEvtPraAy)
    {
        mBtnNum = 2;
        mMsgStr = msgStr;
        // Passing false keeps the box shown after a click on a button that has a callback.
        mIsClose = isClose;
        // The no callback goes on the left button and the yes callback on the right one.
        mCallBackLeft = noEvt;
        mCallBackRight = yesEvt;
        mCallBackPraAy = yesEvtPraAy;
        Show(true);
    }
    /// <summary>
    /// btnLStr labels the left (no) button and btnRStr the right (yes) button, and both are used
    /// only when isSetBtnStr is true.
    /// </summary>
    public void ShowTwoBtnMsg(string msgStr, bool isSetBtnStr, string btnLStr, string btnRStr, MsgBoxEvt yesEvt, MsgBoxEvt noEvt = null, bool isClose = true, params int[] yesEvtPraAy)
    {
        mBtnNum = 2;
        mIsSetBtnLab = isSetBtnStr;
        mMsgStr = msgStr;
        mIsClose = isClose;
        mBtnLStr = btnLStr;
        mBtnRStr = btnRStr;
        mCallBackLeft = noEvt;
        mCallBackRight = yesEvt;
        mCallBackPraAy = yesEvtPraAy;

        Show(true);
    }

    //--------------------------------------------------
    //带三个按钮的事件显示
    //--------------------------------------------------
    public void ShowThreeBtnMsg(string msgStr, bool isSetBtnStr, string btnLStr, string btnRStr, string btnTStr, MsgBoxEvt firstEvt, MsgBoxEvt secondEvt = null, MsgBoxEvt noEvt = null, bool isClose = true, params int[] evtPraAy)
    {
        mBtnNum = 3;
        mIsSetBtnLab = isSetBtnStr;
        mMsgStr = msgStr;
        mIsClose = isClose;
        mBtnLStr = btnLStr;
        mBtnRStr = btnRStr;
        mBtnTStr = btnTStr;
        // Right runs firstEvt, Left runs secondEvt and Third runs noEvt, and all three share
        // evtPraAy.
        mCallBackLeft = secondEvt;
        mCallBackRight = firstEvt;
        mCallBackThird = noEvt;
        mCallBackPraAy = evtPraAy;

        Show(true);
    }
    //强制关闭
    public void CloseMsg()
    {
        // With the callback cleared, OnCloseUI hides the box whatever mIsClose holds and invokes
        // nothing.
        mCallBack = null;
        CloseUITween();
    }

    /// <summary>
    /// Returns the count from the last show call, which is kept after the box closes.
    /// </summary>
    public int BtnNum
    {
        get
        {
            return mBtnNum;
        }
    }
}

/// <summary>
/// Common string ids of the message box button labels.
/// </summary>
public static class UIStrID
{
    /// <summary>
    /// Passed to GFunction.GetCommStr in SetUpUI: OK labels the single button and the third button,
    /// YES the right button and NO the left button.
    /// </summary>
    public const int OK = 6;
    public const int YES = 7;
    public const int NO = 8;
}
