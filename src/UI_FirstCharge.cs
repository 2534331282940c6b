/*
 * Drives the first-charge gift screen: it asks the server for up to three reward items, shows them
 * in three fixed slots, and sends a claim request when the player presses the reward button.
 * OpenUI sends the list request. ReceiveRewardList stores the items and shows the screen, and
 * OnShow then fills the slots through SetUI. ReceiveGetReward reads the claim result, marks the
 * gift as taken in the role data, and closes the screen once the player confirms. A half-second
 * cooldown, counted down in Update, drops repeated presses of the reward button.
 */
using UnityEngine;

/*********************************************************************************
 *概述：首冲大礼包	
 *
 *
*********************************************************************************/

public class UI_FirstCharge : UISingleton<UI_FirstCharge>
{
    TCommItemData[] mRewardDataAy;
    GameObject[] mRewardObjAy;
    UILabel[] mLblNameAy;
    UILabel[] mLblNumAy;
    /// <summary>
    /// Seconds left before the reward button responds again; it is set to 0.5 on each accepted
    /// press and counted down every frame.
    /// </summary>
    float mClickTime = 0.0f;

    void Update()
    {
        if(mClickTime > 0.0f)
            mClickTime -= Time.deltaTime;
    }

    void SetUI()
    {
        // A slot with itemKind above zero shows its reward, its name and its 1-based position
        // (slot 0 shows "1"); any other slot is hidden and its labels are cleared.
        for(int i = 0; i < mRewardDataAy.Length; i++)
        {
            if(mRewardDataAy[i].itemKind > 0)
            {
                GFunction.SetReward(mRewardObjAy[i], mRewardDataAy[i], false, false, true);
                GameObjectUtil.SetGobjActive(mRewardObjAy[i], true);
                mLblNameAy[i].text = GFunction.GetRewardName(mRewardDataAy[i], 2);
                mLblNumAy[i].text = (i + 1).ToString();
            }
            else
            {
                GameObjectUtil.SetGobjActive(mRewardObjAy[i], false);
                mLblNameAy[i].text = string.Empty;
                mLblNumAy[i].text = string.Empty;
            }
        }
    }

    void BtnGetRewardClick()
    {
        if(mClickTime > 0.0f)
            return;

        mClickTime = 0.5f;

        // If the bonus cannot be claimed yet, message 10068 is shown, and its callback opens the
        // crystal store and closes this screen.
        if(!GFunction.ChkCanGetFirstChargeBonus())
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(10068, (a) =>
            {
                UI_Store.OpenStore(EEntryType.Crystal);
                UISingleton<UI_FirstCharge>.CloseAndDestroy();
            });

            return;
        }

        PacketData aMsg = new PacketData();
        // The same command pair (14, 8) is passed to both calls, so the socket waits for the reply
        // to this exact request.
        aMsg.SendMsg((byte)EMsgCmd.ActionCmd, (byte)EMsgSubCmdActionEx.GetFirstChargeReward);
        GData.mSODSocket.StartWaitServer((byte)EMsgCmd.ActionCmd, (byte)EMsgSubCmdActionEx.GetFirstChargeReward, aMsg);
    }

    void BtnCloseClick()
    {
        UISingleton<UI_FirstCharge>.CloseAndDestroy();
    }

    // The three reward slots: the list (14/9) fills them before the screen's load ends.
    protected override void Init()
    {
        base.Init();
        mRewardDataAy = new TCommItemData[3];
        mRewardObjAy = new GameObject[3];
        mLblNameAy = new UILabel[3];
        mLblNumAy = new UILabel[3];
    }

    protected override void OnLoadComplete()
    {
        // Handlers are bound by method name, so renaming BtnGetRewardClick or BtnCloseClick breaks
        // these buttons.
        AddBtnEvent(ResName + "/BtnGetReward", "BtnGetRewardClick");
        AddBtnEvent(ResName + "/BtnClose", "BtnCloseClick");

        for(int i = 0; i < mRewardObjAy.Length; i++)
		{
			// Child names use a two-digit suffix: i = 0 finds "RewardItem01" and i = 2 finds
			// "RewardItem03".
			mRewardObjAy[i] = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "RewardItem0" + (i + 1).ToString());
            mLblNameAy[i] = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "LblRewardName0" + (i + 1).ToString()).GetComponent<UILabel>();
			mLblNumAy[i] = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "LblId0" + (i + 1).ToString()).GetComponent<UILabel>();
        }
	}

    protected override void OnShow(bool isShow)
    {
        if(isShow)
            SetUI();
    }

    public static void OpenUI()
    {
        // Nothing opens here directly; the screen appears later, when the list reply calls
        // Show(true).
        if(!GFunction.ChkShowFirstChargeBtn())
            return;

        PacketData aMsg = new PacketData();
        aMsg.SendMsg((byte)EMsgCmd.ActionCmd, (byte)EMsgSubCmdActionEx.GetFirstChargeRewardList);
        GData.mSODSocket.StartWaitServer((byte)EMsgCmd.ActionCmd, (byte)EMsgSubCmdActionEx.GetFirstChargeRewardList, aMsg);
    }

    //领奖列表
    public void ReceiveRewardList(PacketData aMsg)
    {
        // Only the first min(count, 3) items are read: with count 2, slots 0 and 1 are filled, and
        // slot 2 keeps whatever it held before.
        byte count = aMsg.Get<byte>();
        for(int i = 0; i < mRewardObjAy.Length; i++)
        {
            if(i < count)
            {
                mRewardDataAy[i] = new TCommItemData(true);
                mRewardDataAy[i] = aMsg.Get<TCommItemData>(mRewardDataAy[i]);
            }
        }

        Show(true);
    }

    //领奖回复
    public void ReceiveGetReward(PacketData aMsg)
    {
        byte ret = aMsg.Get<byte>();
        string sMsg = string.Empty;

        if(ret == 0)
        {
            for(int i = 0; i < mRewardDataAy.Length; i++)
            {
                if(mRewardDataAy[i].itemKind == 0)
                    continue;

                sMsg += GFunction.GetRewardName(mRewardDataAy[i], 2);

                // A separator (string 31497) follows every shown reward except the one in the last
                // index, so three rewards read "A, B, C" followed by text 60007.
                if(i < mRewardDataAy.Length - 1)
                    sMsg += GFunction.GetCommStr(31497);
            }

            sMsg += GFunction.GetCommStr(60007);
            // Sets bit 6 of playerFlag2 locally to mark the gift as claimed, then refreshes the
            // home screen's first-charge entry if that screen is visible.
            GFunction.SetBit0_7(ref GData.mRoleData.playerFlag2, 6, 1);

            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(sMsg, (a) =>
            {
                UISingleton<UI_FirstCharge>.CloseAndDestroy();
            });

            if(UISingleton<UI_Home>.ExistAndVisible)
                MonoSingleton<UI_Home>.Inst.UpdateFirstCharge();
        }
        else
        {
            // Any nonzero result shows only the generic failure text 60083 and leaves the screen
            // open.
            sMsg = GFunction.GetCommStr(60083);

            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(sMsg);
        }
	}
}

/// <summary>
/// Message kinds of the first charge reward: 14/8 takes it, 14/9 lists it
/// (SODProtocol.NetMsg_014_008 and NetMsg_014_009).
/// </summary>
public enum EMsgCmd : byte
{
    ActionCmd = 14,
}

public enum EMsgSubCmdActionEx : byte
{
    GetFirstChargeReward = 8,
    GetFirstChargeRewardList = 9,
}
