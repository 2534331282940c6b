/*
 * Runs the AP-restore panel: a main window offers two AP potion stacks and a crystal purchase, and
 * a shared info panel confirms the chosen option before it is used. Clicking an option fills the
 * info panel and rebinds its OK button to the matching use handler, so the last option clicked
 * decides what OK does. Each use handler refuses when AP is already at its maximum, then runs the
 * caller's use callback before sending the potion request or starting the purchase. Callbacks are
 * stored by openApAdd before Show, and closing calls DestroyInst on the singleton.
 */
using UnityEngine;
using System;

public class UI_ApAdd : UISingleton<UI_ApAdd>
{
    GameObject mApWindowObj;

    UILabel mAp10Label;
    GameObject mAp10MaskObj;

    UILabel mApMaxLabel;
    GameObject mApMaxMaskObj;

    GameObject mApInfoObj;
    UISprite mInfoSprite;
    UILabel mInfoTitleLabel;
    UILabel mInfoLabel;
    GameObject mInfoOkBtn;

    /// <summary>
    /// Optional callbacks from openApAdd: mUseFunc runs just before any AP restore is requested or
    /// bought, and mCancelFunc runs only from the main window's close button, not from the info
    /// panel's cancel.
    /// </summary>
    Action mUseFunc = null;
    Action mCancelFunc = null;

    #region Ap10
    void updateAp10Label()
    {
        mAp10Label.text = "x " + GData.mRoleData.apWater10.ToString();
        // The mask covers the item while the count is zero, e.g. 0 potions shows it and 1 hides
        // it; clickAp10 ignores clicks at zero as well.
        mAp10MaskObj.SetActive(GData.mRoleData.apWater10 == 0);
    }
    
    void clickAp10(GameObject obj)
    {
        if (GData.mRoleData.apWater10 > 0)
        {
            mInfoSprite.spriteName = GFunction.GetRewardPicName((int)ECommItmKind.EnergyCharge, 1, false);
            mInfoTitleLabel.text = GFunction.GetCommStr(12);
            mInfoLabel.text = GFunction.GetCommStr(100001);

            mApWindowObj.SetActive(false);
            mApInfoObj.SetActive(true);
            // Assignment replaces the previous OK handler, so after viewing the max potion and
            // then this one, OK uses this potion.
            UIEventListener.Get(mInfoOkBtn).onClick = clickUseAp10;
        }
    }

    void clickUseAp10(GameObject obj)
    {
        // Ignores taps while an earlier request awaits its reply, so a second tap cannot send
        // another use request.
        if (GFunction.IsWaitServer())
            return;

        // At full AP the potion would be wasted; showApHasMaxMsg also closes the panel.
        if (GData.mRoleData.nowAct >= GData.mRoleData.maxAct)
        {
            showApHasMaxMsg();
            return;
        }

        if (mUseFunc != null)
        {
            mUseFunc();
        }

        PacketData tPacket = new PacketData();
        // Payload byte 1 selects the 10-AP potion; clickUseApMax sends 2 on the same message ids.
        tPacket.Push((byte)1);
        tPacket.SendMsg((byte)MsgTypes.CM_ROLE, (byte)CMsgRole.EUse_IncreaseApWater10);
        GData.mSODSocket.StartWaitServer((byte)MsgTypes.CM_ROLE, (byte)CMsgRole.EUse_IncreaseApWater10, tPacket, null);
    }
    #endregion

    #region ApMax
    void updateApMaxLabel()
    {
        mApMaxLabel.text = "x " + GData.mRoleData.apWaterMax.ToString();
        mApMaxMaskObj.SetActive(GData.mRoleData.apWaterMax == 0);
    }

    void clickApMax(GameObject obj)
    {
        if (GData.mRoleData.apWaterMax > 0)
        {
            mInfoSprite.spriteName = GFunction.GetRewardPicName((int)ECommItmKind.EnergyCharge, 2, false);
            mInfoTitleLabel.text = GFunction.GetCommStr(13);
            mInfoLabel.text = GFunction.GetCommStr(100002);

            mApWindowObj.SetActive(false);
            mApInfoObj.SetActive(true);
            UIEventListener.Get(mInfoOkBtn).onClick = clickUseApMax;
        }
    }

    void clickUseApMax(GameObject obj)
    {
        if (GFunction.IsWaitServer())
            return;

        if (GData.mRoleData.nowAct >= GData.mRoleData.maxAct)
        {
            showApHasMaxMsg();
            return;
        }

        if (mUseFunc != null)
        {
            mUseFunc();
        }

        PacketData tPacket = new PacketData();
        // Byte 2 selects the max potion; the main and sub message ids are the same as in
        // clickUseAp10.
        tPacket.Push((byte)2);
        tPacket.SendMsg((byte)MsgTypes.CM_ROLE, (byte)CMsgRole.EUse_IncreaseApWater10);
        GData.mSODSocket.StartWaitServer((byte)MsgTypes.CM_ROLE, (byte)CMsgRole.EUse_IncreaseApWater10, tPacket, null);
    }
    #endregion

    void clickCrystal(GameObject obj)
    {
        if (GFunction.IsWaitServer())
            return;

        // showCrystalInfo is passed as the callback; it returns early if no APRecover store entry
        // exists.
        GFunction.CheckAskProduct(EProductType.APRecover,showCrystalInfo);
    }

    void showCrystalInfo()
    {
        if (!GFunction.HasStoreSave(EProductType.APRecover))
            return;

        mInfoSprite.spriteName = GFunction.GetRewardPicName((int)ECommItmKind.Money, 0, false);
        mInfoTitleLabel.text = GFunction.GetCommStr(2);

        TStoreSave tStoreSave = GFunction.GetStoreSave(EProductType.APRecover);
        // The store price is the format argument for common string 100003.
        mInfoLabel.text = string.Format(GFunction.GetCommStr(100003), tStoreSave.Price);

        mApWindowObj.SetActive(false);
        mApInfoObj.SetActive(true);

        UIEventListener.Get(mInfoOkBtn).onClick = clickUseCrystal;
    }

    void clickUseCrystal(GameObject obj)
    {
        // Checked before the price, so a player at full AP gets the max message instead of a
        // purchase.
        if (GData.mRoleData.nowAct >= GData.mRoleData.maxAct)
        {
            showApHasMaxMsg();
            return;
        }

        TStoreSave tStoreSave = GFunction.GetStoreSave(EProductType.APRecover);

        // With too few crystals nothing happens and the info panel stays open; closeWindow is
        // handed to the purchase as its callback.
        if (GFunction.IsCrystalEnough(tStoreSave.Price))
        {
            if (mUseFunc != null)
            {
                mUseFunc();
            }

            GFunction.BuyStoreProduct(EProductType.APRecover,string.Empty, closeWindow);
        }
    }

    public void showApHasMaxMsg()
    {
        // Both ids go to the message box; the panel then closes instead of returning to the main
        // window.
        MonoSingleton<UI_MsgBoxTitle>.Inst.ShowOneBtnMsg(100004, 100005);

        closeWindow();
    }

    public void showApHasRecoverMsg()
    {
        MonoSingleton<UI_MsgBoxTitle>.Inst.ShowOneBtnMsg(100006, 100007);

        closeWindow();
    }

    void openWindow()
    {
        updateApMaxLabel();
        updateAp10Label();

        mApWindowObj.SetActive(true);
        mApInfoObj.SetActive(false);
    }

    void clickCloseWindow(GameObject obj)
    {
        if (mCancelFunc != null)
            mCancelFunc();

        closeWindow();
    }

    void closeWindow()
    {
        // Every exit path ends here, so closing destroys the singleton instance instead of hiding
        // it.
        MonoSingleton<UI_ApAdd>.DestroyInst();
    }

    public void updateWindow()
    {
        // Refreshes only while the main window shows; counts changed meanwhile are picked up when
        // clickCloseInfo reopens it.
        if (mApWindowObj.activeSelf)
        {
            updateAp10Label();
            updateApMaxLabel();
        }
    }

    void clickCloseInfo(GameObject obj)
    {
        // Goes back from the info panel to the main window with fresh counts; the cancel callback
        // is not run.
        openWindow();
    }

    /// <summary>
    /// Finds each child by name once and wires the click handlers; the info OK button gets no
    /// handler here because each option click assigns one.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mApWindowObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "ApWIndow");
        mApInfoObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "ApInfo");

        GameObject tApMaxObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "ApMax");
        GameObject tAp10Obj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Ap10");

        mApMaxLabel = ComponentUtil.GetChildComponentByName<UILabel>(tApMaxObj, "Count");
        mApMaxMaskObj = GameObjectUtil.FindChildGameObjectByName(tApMaxObj, "Mask");

        mAp10Label = ComponentUtil.GetChildComponentByName<UILabel>(tAp10Obj, "Count");
        mAp10MaskObj = GameObjectUtil.FindChildGameObjectByName(tAp10Obj, "Mask");

        UIEventListener.Get(tApMaxObj).onClick = clickApMax;
        UIEventListener.Get(tAp10Obj).onClick = clickAp10;

        GameObject tCrystalObj = GameObjectUtil.FindChildGameObjectByName(mApWindowObj, "CrystalObj");
        GameObject tCloseObj = GameObjectUtil.FindChildGameObjectByName(mApWindowObj, "CloseObj");

        UIEventListener.Get(tCrystalObj).onClick = clickCrystal;
        UIEventListener.Get(tCloseObj).onClick = clickCloseWindow;

        mInfoSprite = ComponentUtil.GetChildComponentByName<UISprite>(GameObjectUtil.FindChildGameObjectByName(mApInfoObj, "Icon"), "SpriteIcon");
        mInfoTitleLabel = ComponentUtil.GetChildComponentByName<UILabel>(mApInfoObj, "Title");
        mInfoLabel = ComponentUtil.GetChildComponentByName<UILabel>(mApInfoObj, "Label");

        mInfoOkBtn = GameObjectUtil.FindChildGameObjectByName(mApInfoObj, "CloseObj");
        GameObject tInfoCancelBtn = GameObjectUtil.FindChildGameObjectByName(mApInfoObj, "CancelObj");
        UIEventListener.Get(tInfoCancelBtn).onClick = clickCloseInfo;
    }

    protected override void OnShow(bool isShow)
    {
        // Only showing resets the view to the main window; hiding does nothing here.
        if (isShow)
        {
            openWindow();
        }
    }

    public void openApAdd(Action useFunc = null, Action cancelFunc = null)
    {
        // Stored before Show; calling with no arguments clears callbacks left from an earlier
        // open.
        mUseFunc = useFunc;
        mCancelFunc = cancelFunc;
        MonoSingleton<UI_ApAdd>.Inst.Show(true);
    }

    // The AP potion request: main 2, sub 10 (answered by NetMsg_002_010).
    private enum MsgTypes : byte
    {
        CM_ROLE = 2
    }

    private enum CMsgRole : byte
    {
        EUse_IncreaseApWater10 = 10
    }
}
