/*
 * Runs a serial-code entry panel: on load it caches the confirm button, input field, warning label
 * and mask, and binds the button to SendCode. Showing it clears the input, fades the mask in and
 * sets a default warning. A valid code is sent as a packet, and UpdateMessageState later shows a
 * text chosen by the result byte; closing fades the mask out, then destroys the singleton.
 */
using System;
using UnityEngine;
using DG.Tweening;
public class UI_SerialCode : UISingleton<UI_SerialCode>
{
    private const float MASK_APHLA = 0.85f;              //面具Alpha值

    private GameObject mSendBtn;                         //送出按钮
    private UIInput mInputContent;                      //輸入框文字
    private UILabel mMessageL;                          //錯誤訊息

    //面具
    private UISprite mMask;

    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();

        mSendBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "BT_Btn_Confirm");

        AddBtnEvent(mSendBtn, "SendCode");

        mInputContent = ComponentUtil.GetChildComponentByName<UIInput>(gameObject, "IP_Content");

        mMessageL = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "LAB_Warning");

        //取得面具
        mMask = ComponentUtil.GetChildComponentByName<UISprite>(gameObject, "SP_BlackDown");
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            InitUI();
        }
    }

    //初始化UI
    private void InitUI()
    {
        mInputContent.value = string.Empty;
        // Alpha is reset to zero so the fade climbs from nothing to 0.85 on every show.
        mMask.alpha = 0;

        DOTweentUtil.FadeAlpha(mMask, MASK_APHLA, 0.1f);

        mMessageL.text = GFunction.GetCommStr(50084);
    }

    //開啟序列號碼打開
    public void OpenSerialCode()
    {
        Show();
    }

    //傳送資訊
    private void SendCode()
    {
        // Whitespace-only input counts as empty, yet the untrimmed text is what gets
        // length-checked and sent.
        if (string.IsNullOrEmpty(mInputContent.value.Trim()))
        {
            // code is empty..
            return;
        }

        // The raw length is checked, so spaces count toward the 15-character limit.
        if (mInputContent.value.Length > 15)
        {
            // code is out of length..
            return;
        }

        PacketData tPanDa = new PacketData();

        tPanDa.Push(mInputContent.value);
        tPanDa.SendMsg(2, 7, false);

        // The wait uses the same 2 and 7 pair the packet was sent with.
        GData.mSODSocket.StartWaitServer(2, 7);
    }

    public void UpdateMessageState(byte res)
    {
        mInputContent.value = string.Empty;

        // A result byte outside 0 to 4 keeps the previous warning text, though the input is still
        // cleared.
        switch (res)
        {
            case 0:
                mMessageL.text = GFunction.GetCommStr(50080);
                break;
            case 1:
                mMessageL.text = GFunction.GetCommStr(50082);
                break;
            case 2:
                mMessageL.text = GFunction.GetCommStr(50081);
                break;
            case 3:
                mMessageL.text = GFunction.GetCommStr(50085);
                break;
            case 4:
                mMessageL.text = GFunction.GetCommStr(50083);
                break;
        }
    }

    //關閉序列號碼打開
    public void CloseSerialCode()
    {
        // The panel is destroyed only in the fade's completion callback, after the mask fades out.
        DOTweentUtil.FadeAlpha(mMask, MASK_APHLA, 0, 0.1f, 0, Ease.Linear, CloseEndCallBack);
    }
    private static void CloseEndCallBack()
    {
        UISingleton<UI_SerialCode>.CloseAndDestroy();
    }
}
