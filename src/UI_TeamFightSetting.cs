using UnityEngine;
using System;

public class UI_TeamFightSetting: UISingleton<UI_TeamFightSetting> {
    private static readonly Color COLOR_CHOOSE = new Color(0f / 255, 0 / 255, 0 / 255);
    private static readonly Color COLOR_DISABLE = new Color(255f / 255, 255 / 255, 255 / 255);

    private UIButton mEasyButton;
    private UIButton mNormalButton;
    private UIButton mHardButton;

    private UILabel mStageLabel;
    private UIInput mLvLabel;


    private UIButton mNoButton;
    private UIButton mYesButton;
    private UIInput mPasswordLabel;

    private UIInput mMessageLabel;

    private static ushort mStageID = 0;
    private static int mLvLimit = 0;
    private static int mPassword = 0;
    private static string mMessage = "";
    private byte mMode = 0, mPwMode = 0;     // mMode:1簡單2普通3困難;mPwMode:1無密碼2有密碼

    private UILabel mMsgNumLabel;
    private GameObject mChatMsgObj;
    private GameObject mChatHintObj;


    // Use this for initialization
    protected override void OnLoadComplete() {
        GameObject obj;

        mEasyButton = ComponentUtil.GetChildComponentByName<UIButton>(gameObject, "ButtonEasy");

        mNormalButton = ComponentUtil.GetChildComponentByName<UIButton>(gameObject, "ButtonNormal");

        mHardButton = ComponentUtil.GetChildComponentByName<UIButton>(gameObject, "ButtonHard");

        obj = GameObjectUtil.FindChildGameObjectByName(gameObject, "ButtonStage");
        mStageLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "Label");

        mLvLabel = ComponentUtil.GetChildComponentByName<UIInput>(gameObject, "Label_lvValue");

        mNoButton = ComponentUtil.GetChildComponentByName<UIButton>(gameObject, "No_Btn");

        mYesButton = ComponentUtil.GetChildComponentByName<UIButton>(gameObject, "Yes_MsgBtn");

        mPasswordLabel = ComponentUtil.GetChildComponentByName<UIInput>(gameObject, "Label_pv");

        mMessageLabel = ComponentUtil.GetChildComponentByName<UIInput>(gameObject, "Label_SayValue");

        UIEventListener.Get(mEasyButton.gameObject).onClick = clickedEasy;
        UIEventListener.Get(mNormalButton.gameObject).onClick = clickedNormal;
        UIEventListener.Get(mHardButton.gameObject).onClick = clickedHard;
        UIEventListener.Get(obj).onClick = clickedStage;

        EventDelegate.Set(mLvLabel.onChange, checkLv);

        UIEventListener.Get(mNoButton.gameObject).onClick = clickedNo;
        UIEventListener.Get(mYesButton.gameObject).onClick = clickedYes;

        EventDelegate.Set(mPasswordLabel.onChange, checkPassword);
        EventDelegate.Set(mMessageLabel.onChange, checkMessage);

        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(gameObject, "Btn_SettingRoom")).onClick = clickSettingRoom;
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(gameObject, "Btn_SearchRoom")).onClick = clickSearchRoom;

        mChatHintObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "ButtonChat1");
        AddClickEvent(mChatHintObj, this, "clickChatBtn");

        mChatMsgObj = GameObjectUtil.FindChildGameObjectByName(mChatHintObj, "Alert2");
        mMsgNumLabel = GameObjectUtil.FindChildGameObjectByName(mChatMsgObj, "Label").GetComponent<UILabel>();
        mChatHintObj.SetActive(false);

        switch (mStageID / 10000) {
            case 0:
            case 1:
                clickedEasy(null);
                break;
            case 2:
                clickedNormal(null);
                break;
            case 3:
                clickedHard(null);
                break;
            default:
                UnityEngine.Debug.LogWarning("Unknown stage id: " + mStageID);
                break;
        }

        if (mLvLimit > 0) {
            mLvLabel.value = mLvLimit.ToString();
        }

        if (mPassword > 0) {
            clickedYes(null);
            mPasswordLabel.value = mPassword.ToString();
        }
        else {
            clickedNo(null);
        }

        mMessageLabel.value = mMessage;
    }

    protected override void OnShow(bool isShow) {
        if (isShow) {
            UpdateMsgNum();
        }
    }

    //外部初使化資料
    public static void resetParms() {
        mStageID = 0;

        mLvLimit = 0;

        mPassword = 0;

        mMessage = GFunction.GetCommStr(110003);
    }

    //更新Stage ID
    public void setStageID(ushort stageID) {
        mStageID = stageID;
        mStageLabel.text = GFunction.GetConnectBattleTitleStr(mStageID);
    }

    //更新訊息數
    public void UpdateMsgNum() {
        UpdateMsgNum(mChatHintObj, mChatMsgObj, mMsgNumLabel);
    }

    // Also serves the chat buttons of the search and waiting rooms and the home screen.
    public static void UpdateMsgNum(GameObject mChatHintObj, GameObject mChatMsgObj, UILabel mMsgNumLabel) {
        int msgNum;

        if (GData.mIsNovice) {
            GameObjectUtil.SetGobjActive(mChatHintObj, false);

            return;
        }

        GameObjectUtil.SetGobjActive(mChatHintObj, true);

        if (UISingleton<UI_Chat>.ExistAndVisible) {
            GameObjectUtil.SetGobjActive(mChatMsgObj, false);

            return;
        }

        msgNum = GFunction.GetMsgNum();

        if (msgNum > 50) {
            mMsgNumLabel.text = 50 + GCommon.msgStr.Symbol_Plus;
        }
        else {
            mMsgNumLabel.text = msgNum.ToString();
        }

        GameObjectUtil.SetGobjActive(mChatMsgObj, msgNum != 0);
    }

    //若選擇button是選中狀態，則設定為亮色；否則設定為暗色
    internal static void setButton(UIButton button, bool isChoose) {
        button.defaultColor = isChoose ? COLOR_CHOOSE : COLOR_DISABLE;

        UILabel label = ComponentUtil.GetChildComponentByName<UILabel>(button.gameObject, "Label");
        if (label != null) {
            label.color = isChoose ? COLOR_CHOOSE : COLOR_DISABLE;
        }
    }

    private void clickedEasy(GameObject obj) {
        if (mMode == 1) {
            return;
        }

        mMode = 1;
        setButton(mEasyButton, true);
        setButton(mNormalButton, false);
        setButton(mHardButton, false);

        mStageID = (ushort)(mStageID % 10000 + 10000);

        if (!GData.mConnectBattleEasy.Contains(mStageID)) {
            mStageID = (GData.mConnectBattleEasy.Count > 0) ? GData.mConnectBattleEasy[0] : (ushort)0;
        }

        mStageLabel.text = GFunction.GetConnectBattleTitleStr(mStageID);
    }

    private void clickedNormal(GameObject obj) {
        if (mMode == 2) {
            return;
        }

        mMode = 2;
        setButton(mEasyButton, false);
        setButton(mNormalButton, true);
        setButton(mHardButton, false);

        mStageID = (ushort)(mStageID % 10000 + 20000);

        if (GData.mConnectBattleNormal.Contains(mStageID) == false) {
            mStageID = (GData.mConnectBattleNormal.Count > 0) ? GData.mConnectBattleNormal[0] : (ushort)0;
        }

        mStageLabel.text = GFunction.GetConnectBattleTitleStr(mStageID);
    }

    private void clickedHard(GameObject obj) {
        if (mMode == 3) {
            return;
        }

        mMode = 3;
        setButton(mEasyButton, false);
        setButton(mNormalButton, false);
        setButton(mHardButton, true);

        mStageID = (ushort)(mStageID % 10000 + 30000);

        if (!GData.mConnectBattleHard.Contains(mStageID)) {
            mStageID = (GData.mConnectBattleHard.Count > 0) ? GData.mConnectBattleHard[0] : (ushort)0;
        }

        mStageLabel.text = GFunction.GetConnectBattleTitleStr(mStageID);
    }

    private void clickedStage(GameObject obj) {
        MonoSingleton<UI_TeamFightTarget>.Inst.openForSelect(mStageID);
    }

    private void checkLv() {
        switch (mLvLabel.value) {
            case "":
                mLvLimit = 0;
                break;
            default:
                if (!int.TryParse(mLvLabel.value, out mLvLimit)) {
                    mLvLabel.isSelected = false;
                    mLvLabel.value = "";
                    mLvLimit = 0;

                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110001);
                }

                if (mLvLimit <= 0) {
                    mLvLabel.isSelected = false;
                    mLvLabel.value = "";
                    mLvLimit = 0;

                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110001);
                }

                if (mLvLimit > GData.mRoleData.roleLV) {
                    mLvLabel.isSelected = false;
                    mLvLabel.value = "";
                    mLvLimit = 0;

                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110004);
                }
                break;
        }
    }

    //清掉目前密碼框文字，並且取消密碼顯示 
    private void clickedNo(GameObject obj) {
        BoxCollider col;

        if (mPwMode == 1) {
            return;
        }

        mPwMode = 1;

        setButton(mNoButton, true);
        setButton(mYesButton, false);

        mPasswordLabel.value = "";

        col = mPasswordLabel.GetComponent<BoxCollider>();
        if (col != null) {
            col.enabled = false;
        }
    }

    private void clickedYes(GameObject obj) {
        BoxCollider col;

        if (mPwMode == 2) {
            return;
        }

        mPwMode = 2;

        setButton(mNoButton, false);

        setButton(mYesButton, true);

        col = mPasswordLabel.GetComponent<BoxCollider>();
        if (col != null) {
            col.enabled = true;
        }
    }

    private void checkPassword() {
        switch (mPasswordLabel.value) {
            case "":
                mPassword = 0;
                break;
            default:
                if (!int.TryParse(mPasswordLabel.value, out mPassword)) {
                    mPasswordLabel.isSelected = false;
                    mPasswordLabel.value = "";
                    mPassword = 0;

                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110002);
                }

                if (mPassword > 0 && mPassword < 100000) {
                    break;
                }

                mPasswordLabel.isSelected = false;
                mPasswordLabel.value = "";
                mPassword = 0;

                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110002);
                break;
        }
    }

    private void checkMessage() {
        mMessage = mMessageLabel.value;

        if (GFunction.ContainsDirtyWord(mMessage, false)) {
            mMessageLabel.isSelected = false;
            mMessage = GFunction.GetCommStr(110003);
            mMessageLabel.value = mMessage;

            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(92004);
        }
    }

    private void clickSettingRoom(GameObject obj) {
        string pwstr;
        
        if (mPassword == 0) {
            pwstr = "";
        }
        else {
            pwstr = mPassword.ToString();
        }

        if (mMessage == "") {
            mMessage = GFunction.GetCommStr(110003);
            mMessageLabel.value = mMessage;
        }

        UI_Friend.ChkPartnerListTime();

        // The room's stage, for the waiting room and the stage missions.
        GData.mConnectStageID = mStageID;

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.TEAM_HALL, ()=> 

            {
                UI_Friend.SetConnectBattleData(true, 0, mStageID, (byte)mLvLimit, mMessage, pwstr);
                MonoSingleton<UI_Friend>.Inst.OpenFriendConnectBattle();
            }, 
            () =>    //調用先關閉在前 直接介面顯示空白 先重建在開起來
            {
                UISingleton<UI_Friend>.CloseAndDestroy();
            }, "", true, 1
        );
    }

    private void clickSearchRoom(GameObject obj) {
        if (GFunction.IsWaitServer()) {
            return;
        }

        UI_TeamFightSearch.resetSearch();

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.ROOM_SEARCH, () =>
        {
            MonoSingleton<UI_TeamFightSearch>.Inst.Show(true);
        },
        () =>
        {   //調用先關閉在前 直接介面顯示空白 先重建在開起來
            MonoSingleton<UI_TeamFightSearch>.DestroyInst();
        }, "", false, 1
        );
    }
    private void clickChatBtn(){
        MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.CHAT, ()=> 
            {
                MonoSingleton<UI_Chat>.Inst.Show(true);
                UpdateMsgNum();
            }, 
            () =>    //調用先關閉在前 直接介面顯示空白 先重建在開起來
            {
                UISingleton<UI_Chat>.CloseAndDestroy();
                UpdateMsgNum();
            }, ""
            );
    }
}

/// <summary> Shared text pieces of the team fight screens. </summary>
public static class GCommon {
    public static class msgStr {
        // Appended to a capped count, e.g. "50+".
        public const string Symbol_Plus = "+";
    }
}
