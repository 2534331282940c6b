using UnityEngine;

/// <summary>
/// Main page of the team fight: looks rooms up, by room number or by difficulty, with MFC 120/1
/// (the reply fills UI_TeamFightResult), and leads to the room setting page.
/// </summary>
public class UI_TeamFightSearch : UISingleton<UI_TeamFightSearch> {
    // Search kind sent first: 0 looks for one room by number (120/1 answers with state 0 and that
    // room), 1 to 3 list the rooms of that difficulty (mMode).
    private const byte SEARCH_ROOM = 0;

    private UIButton mEasyButton;
    private UIButton mNormalButton;
    private UIButton mHardButton;

    private UIInput mRoomLabel;

    private static int mRoomID = 0;
    private static byte mMode = 1;     // 1 easy, 2 normal, 3 hard

    private UILabel mMsgNumLabel;
    private GameObject mChatMsgObj;
    private GameObject mChatHintObj;

    protected override void OnLoadComplete() {
        mEasyButton = ComponentUtil.GetChildComponentByName<UIButton>(gameObject, "ButtonEasy");
        mNormalButton = ComponentUtil.GetChildComponentByName<UIButton>(gameObject, "ButtonNormal");
        mHardButton = ComponentUtil.GetChildComponentByName<UIButton>(gameObject, "ButtonHard");

        mRoomLabel = ComponentUtil.GetChildComponentByName<UIInput>(gameObject, "Label_RoomValue");

        UIEventListener.Get(mEasyButton.gameObject).onClick = clickedEasy;
        UIEventListener.Get(mNormalButton.gameObject).onClick = clickedNormal;
        UIEventListener.Get(mHardButton.gameObject).onClick = clickedHard;

        EventDelegate.Set(mRoomLabel.onChange, checkRoomID);

        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(gameObject, "Btn_SearchRoom")).onClick = clickSearchRoom;
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(gameObject, "Btn_SettingRoom")).onClick = clickSettingRoom;

        mChatHintObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "ButtonChat1");
        AddClickEvent(mChatHintObj, this, "clickChatBtn");

        mChatMsgObj = GameObjectUtil.FindChildGameObjectByName(mChatHintObj, "Alert2");
        mMsgNumLabel = GameObjectUtil.FindChildGameObjectByName(mChatMsgObj, "Label").GetComponent<UILabel>();
        mChatHintObj.SetActive(false);

        setMode(mMode);

        if (mRoomID > 0) {
            mRoomLabel.value = mRoomID.ToString();
        }
    }

    protected override void OnShow(bool isShow) {
        if (isShow) {
            UpdateMsgNum();
        }
    }

    // Reset by the pages that open the search.
    public static void resetSearch() {
        mRoomID = 0;

        mMode = 1;
    }

    public void UpdateMsgNum() {
        UI_TeamFightSetting.UpdateMsgNum(mChatHintObj, mChatMsgObj, mMsgNumLabel);
    }

    private void setMode(byte mode) {
        mMode = mode;
        UI_TeamFightSetting.setButton(mEasyButton, mode == 1);
        UI_TeamFightSetting.setButton(mNormalButton, mode == 2);
        UI_TeamFightSetting.setButton(mHardButton, mode == 3);
    }

    private void clickedEasy(GameObject obj) {
        setMode(1);
    }

    private void clickedNormal(GameObject obj) {
        setMode(2);
    }

    private void clickedHard(GameObject obj) {
        setMode(3);
    }

    private void checkRoomID() {
        switch (mRoomLabel.value) {
            case "":
                mRoomID = 0;
                break;
            default:
                // Only a positive number is kept; anything else clears the field.
                if (!int.TryParse(mRoomLabel.value, out mRoomID) || mRoomID <= 0) {
                    mRoomLabel.isSelected = false;
                    mRoomLabel.value = "";
                    mRoomID = 0;
                }
                break;
        }
    }

    // With a room number only that room is looked up, else the rooms of the chosen difficulty.
    private void clickSearchRoom(GameObject obj) {
        if (GFunction.IsWaitServer()) {
            return;
        }

        PacketData pData = new PacketData(true);
        pData.Push<byte>((mRoomID > 0) ? SEARCH_ROOM : mMode);
        pData.Push<int>(mRoomID);
        pData.SendMsg(120, 1);
        GData.mMFCSocket.StartWaitServer(120, 1, pData, null);
    }

    private void clickSettingRoom(GameObject obj) {
        UI_TeamFightSetting.resetParms();

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.TEAMFIGHT_SETTING, () =>
        {
            MonoSingleton<UI_TeamFightSetting>.Inst.Show(true);
        },
        () =>
        {
            MonoSingleton<UI_TeamFightSetting>.DestroyInst();
        }, "", true, 1
        );
    }

    private void clickChatBtn(){
        MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.CHAT, ()=> 
            {
                MonoSingleton<UI_Chat>.Inst.Show(true);
                UpdateMsgNum();
            }, 
            () =>
            {
                UISingleton<UI_Chat>.CloseAndDestroy();
                UpdateMsgNum();
            }, ""
            );
    }
}
