/*
 * Runs the player information panel. When loaded, it finds its labels, buttons and input box by
 * child name and wires up click handlers; each time it is shown, it fills them from GData role
 * data. One input box serves both renaming and editing the introduction, and whichever button
 * opens it sets the Yes/No actions it runs. A rename is validated, confirmed with its price and
 * sent as a purchase packet; the static changeNameSuccess then applies the pending name and starts
 * a cooldown. Both statics are shared by all instances, so they outlive any one panel.
 */
using UnityEngine;

public class UI_PlayerInfomation : UISingleton<UI_PlayerInfomation>
{
    /// <summary>
    /// Real-time seconds, on the clock of GFunction.GetRealTimeTotalSecs, until which renaming is
    /// blocked. It starts at 0, so before any successful rename the check in OnClick_ChangeName
    /// passes whenever that clock reads above 0.
    /// </summary>
    static double ChangeNameTime = 0;
    /// <summary>
    /// Candidate name that InputBox_ChangeName sets after validation. The confirmation text, the
    /// purchase packet and changeNameSuccess all read it, and it must be static because
    /// changeNameSuccess is static.
    /// </summary>
    static string mNewName = string.Empty;

    /// <summary>
    /// Key into GData.mStoreSaveDic for the price, and the product id pushed first into the
    /// purchase packet.
    /// </summary>
    const ushort ChangeNameProductID = 15;
    /// <summary>
    /// Seconds added after a successful rename, so a new rename is refused for five minutes.
    /// </summary>
    const double ChangeNameCoolDown = 300d;

    /// <summary>
    /// Pairs a stat row's root object with its label. rootObj is only used during loading to reach
    /// the label.
    /// </summary>
    struct InfoText
    {
        public GameObject rootObj;
        public UILabel content;
    }
    private InfoText mText_Id;
    private InfoText mText_Exp;
    private InfoText mText_Bag;
    private InfoText mText_BP;

    private InfoText mText_Food;
    private InfoText mText_Water;
    private InfoText mText_Heraldic;
    private InfoText mText_SearchPoint;

    private InfoText mText_FriendPoint;
    private InfoText mText_RebornWater;


    private UILabel mPlayerSay;
    private UILabel mPlayerName;
    private UITexture mPlayerCharDraw;
    
    private GameObject mButton_ChangeName;
    private GameObject mButton_ChangeContent;
    private BoxCollider mButton_ChangeHelper;

    private GameObject mInfo_InputBox;
    private UILabel mInputBox_TopTip;
    private UIInput mInputBox_InputObject;
    private UILabel mInputBox_InputLabel;
    private GameObject mInputBox_Button_Yes;
    private GameObject mInputBox_Button_No;

    /// <summary>
    /// Actions run by the shared input box's Yes and No buttons. OnClick_ChangeName and
    /// OnClick_ChangeContent replace them each time the box opens; while null, ClickInputBox_Yes/No
    /// do nothing.
    /// </summary>
    System.Action mInputBox_YesFunction;
    System.Action mInputBox_NoFunction;

    /// <summary>
    /// Called from OnShow on every show, so every label reflects current role data rather than
    /// values cached at load time.
    /// </summary>
    void StartSetData()
    {
        mText_RebornWater.content.text = GData.mRoleData.rebornWater.ToString();

        mText_Id.content.text = GFunction.GetLongId().ToString();

        mText_SearchPoint.content.text = GData.mRoleData.searchPoint.ToString();

        mText_Heraldic.content.text = GData.mRoleData.Medal1.ToString();

        {
            // Experience still needed for the next level, shown with common string 54098 appended.
            // For example, a threshold of 500 with roleExp 120 shows 380 followed by that string.
            uint ExpCount = GFunction.GetRoleLvUpExp(GData.mRoleData.roleLV) - GData.mRoleData.roleExp;
            mText_Exp.content.text = ExpCount.ToString() + GFunction.GetCommStr(54098);
        }
        {
            // BP shows the level's bp cap. The food row here and the water row below both show the
            // same resourceUp value, with common string 8134 appended.
            TPlayerLvData Data = GFunction.GetPlayerUpperLimitData(GData.mRoleData.roleLV);
            mText_BP.content.text = Data.bp.ToString();
            mText_Food.content.text = Data.resourceUp + GFunction.GetCommStr(8134);
        }
        {
            TPlayerLvData Data = GFunction.GetPlayerUpperLimitData(GData.mRoleData.roleLV);
            mText_Water.content.text = Data.resourceUp + GFunction.GetCommStr(8134);
        }

        mText_FriendPoint.content.text = GData.mRoleData.FriendPoint.ToString();

        mPlayerName.text = GData.mRoleData.roleName;


        // The main team index selects the team, leaderIdx selects a slot within it, and charIdx
        // turns that slot into the character index that FindCharacterByIndex expects.
        int LeaderIdx = GData.BattleTeam[GData.mRoleData.BattleMainTeam].leaderIdx;
        int LeaderPos = GData.BattleTeam[GData.mRoleData.BattleMainTeam].charIdx[LeaderIdx];
        {
            TCharacterData TempCData = GFunction.FindCharacterByIndex(LeaderPos);
            // The leader's card picture loads through a coroutine, so it can appear after the
            // other labels are already filled.
            CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(
                mPlayerCharDraw,
                GFunction.GetBigAttackPicture((ushort)TempCData.CardID)), false);
        }

        // Shows current bag count, separator string 15394, then the maximum, for example 12,
        // separator, 50.
        mText_Bag.content.text = GData.PlayerCharacterBag.Count + GFunction.GetCommStr(15394) + GData.PlayerCharacterBagCountMax;

        // Goes through Update_ContentPrint so that an empty introduction shows the placeholder
        // text.
        Update_ContentPrint(GData.mRoleData.roleIntroduction);
    }

    /// <summary>
    /// An empty string shows placeholder text 50028. A null string is not equal to string.Empty, so
    /// it would be assigned to the label as it is.
    /// </summary>
    void Update_ContentPrint(string content)
    {
        if (content != string.Empty)
        {
            mPlayerSay.text = content;
        }
        else
        {
            mPlayerSay.text = GFunction.GetCommStr(50028);
        }
    }

    void InputBox_ChangeContent(string content)
    {
        // Carriage returns are removed before the empty check, so input made only of "\r" counts
        // as empty and just closes the box without sending anything.
        content = content.Replace("\r", string.Empty);
        if (content == string.Empty)
        {
            GameObjectUtil.SetGobjActive(mInfo_InputBox, false);
            return;
        }

        PacketData Pack = new PacketData();
        Pack.Push(content);

        // The introduction is sent first, and then the local role data and label are updated
        // without waiting for any reply.
        Pack.SendMsg(15, 1, false);

        GData.mRoleData.roleIntroduction = content;
        mPlayerSay.text = content;
        Update_ContentPrint(content);
        GameObjectUtil.SetGobjActive(mInfo_InputBox, false);
    }

    /// <summary>
    /// Both checks always run and their messages are concatenated, so a 10-character name
    /// containing a dirty word reports both errors in one box. Exactly 8 characters is accepted.
    /// The input field has no character limit for names, so this check is what enforces the length.
    /// </summary>
    void InputBox_ChangeName(string Name)
    {
        bool invalid = false;
        string error = string.Empty;
        if (Name.Length > 8)
        {
            error += GFunction.GetCommStr(60065);
            invalid = true;
        }

        if(GFunction.ContainsDirtyWord(Name, true))
        {
            error += GFunction.GetCommStr(60027);
            invalid = true;
        }

        if(!invalid)
        {
            mNewName = Name;

            // Submitting the current name closes the box without starting a purchase.
            if (GData.mRoleData.roleName == mNewName)
            {
                GameObjectUtil.SetGobjActive(mInfo_InputBox, false);
            }
            else
            {
                // Passes showBuyChangeNameMsg as the continuation of the product check.
                GFunction.CheckAskProduct(EProductType.ChangeName, showBuyChangeNameMsg);
            }
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60066) + error,null);
        }
    }

    /// <summary>
    /// If product 15 has no store entry, this returns without any message and leaves the input box
    /// open. Otherwise it shows the price and new name, routes Yes to buyChangeName, and closes the
    /// input box.
    /// </summary>
    void showBuyChangeNameMsg()
    {
        if (!GData.mStoreSaveDic.ContainsKey(ChangeNameProductID))
        {
            return;
        }

        string tipMsg = string.Format(GFunction.GetCommStr(92006), GData.mStoreSaveDic[ChangeNameProductID].Price, mNewName);
        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(tipMsg, buyChangeName, null, true);
        GameObjectUtil.SetGobjActive(mInfo_InputBox, false);
    }

    /// <summary>
    /// The int parameters are ignored. If crystals are short, nothing is sent from here. The packet
    /// carries, in order, the ushort product id, the price and mNewName.
    /// </summary>
    void buyChangeName(params int[] unused)
    {
        if (GFunction.IsCrystalEnough(GData.mStoreSaveDic[ChangeNameProductID].Price))
        {
            PacketData Pack = new PacketData();
            Pack.Push<ushort>(ChangeNameProductID);            
            Pack.Push(GData.mStoreSaveDic[ChangeNameProductID].Price);
            Pack.Push(mNewName);
            Pack.SendMsg(14, 14, false);
			// Registers a server wait using the same message codes and packet as the send just
			// above.
			GData.mSODSocket.StartWaitServer((byte)14, (byte)14, Pack, null);
        }
    }
    
    /// <summary>
    /// Static so it can be called without a panel instance. Role data is always updated, but the
    /// label only changes if the panel exists and is visible. For example, a success at clock 1000
    /// blocks renaming until 1300.
    /// </summary>
    static public void changeNameSuccess()
    {
        GData.mRoleData.roleName = mNewName;

        if (UI_PlayerInfomation.ExistAndVisible)
        {
            MonoSingleton<UI_PlayerInfomation>.Inst.mPlayerName.text = mNewName;
        }
        ChangeNameTime = GFunction.GetRealTimeTotalSecs() + ChangeNameCoolDown;
        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(92007, null);
    }

    void OnClick_ChangeName(GameObject AA)
    {
        // Remaining seconds are floored for display. With the end at 1300 and the clock at 1000.7,
        // 299.3 is shown as 299.
        if (ChangeNameTime > GFunction.GetRealTimeTotalSecs()) //冷却时间
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(92005),
                System.Math.Floor( ChangeNameTime - GFunction.GetRealTimeTotalSecs())), null);
            return;
        }
        GameObjectUtil.SetGobjActive(mInfo_InputBox,true);
        {
            // A limit of 0 lets UIInput take any length; InputBox_ChangeName checks the length
            // instead. The field is prefilled with the current name.
            mInputBox_InputObject.characterLimit = 0;
            mInputBox_InputObject.value = mPlayerName.text;
            mInputBox_InputLabel.text = mPlayerName.text;
            mInputBox_TopTip.text = GFunction.GetCommStr(92003);
            mInputBox_YesFunction = ClickYes_ChangeNameProc;
            mInputBox_NoFunction = ClickNo_InputBox;
        }
    }

    void OnClick_ChangeContent(GameObject AA)
    {
        // Introductions are capped at 29 characters. The prefill comes from the label, so an empty
        // introduction opens showing the placeholder text.
        mInputBox_InputObject.characterLimit = 29;
        {
            mInputBox_InputObject.value = mPlayerSay.text;
            mInputBox_InputLabel.text = mPlayerSay.text;
            mInputBox_TopTip.text = GFunction.GetCommStr(92002);
            mInputBox_YesFunction = ClickYes_ChangeContentProc;
            mInputBox_NoFunction = ClickNo_ContentInputBox;

            GameObjectUtil.SetGobjActive(mInfo_InputBox, true);
        }
    }

    private void OnClick_ChangeHelper(GameObject obj)
    {
        UI_SetHelper.AskHelperPreserved();
    }

    /// <summary>
    /// Each stat row is found by its root name under Info_Group, and its label is then found as the
    /// child Info_PicPrintText. That child name repeats across rows, which is why the search is
    /// scoped to each root.
    /// </summary>
    protected override void OnLoadComplete()
    {
        GameObject B_infoGroup = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_Group");
        {
            mText_Id.rootObj = GameObjectUtil.FindChildGameObjectByName(B_infoGroup, "Info_ID_Pic");
            mText_Id.content = GameObjectUtil.FindChildGameObjectByName(mText_Id.rootObj, "Info_PicPrintText").GetComponent<UILabel>();
        }
        {
            mText_Exp.rootObj = GameObjectUtil.FindChildGameObjectByName(B_infoGroup, "Info_Exp_Pic");
            mText_Exp.content = GameObjectUtil.FindChildGameObjectByName(mText_Exp.rootObj, "Info_PicPrintText").GetComponent<UILabel>();
        }
        {
            mText_Bag.rootObj = GameObjectUtil.FindChildGameObjectByName(B_infoGroup, "Info_Bag_Pic");
            mText_Bag.content = GameObjectUtil.FindChildGameObjectByName(mText_Bag.rootObj, "Info_PicPrintText").GetComponent<UILabel>();
        }
        {
            mText_BP.rootObj = GameObjectUtil.FindChildGameObjectByName(B_infoGroup, "Info_BP_Pic");
            mText_BP.content = GameObjectUtil.FindChildGameObjectByName(mText_BP.rootObj, "Info_PicPrintText").GetComponent<UILabel>();
        }



        {
            mText_Food.rootObj = GameObjectUtil.FindChildGameObjectByName(B_infoGroup, "Info_Food_Pic");
            mText_Food.content = GameObjectUtil.FindChildGameObjectByName(mText_Food.rootObj, "Info_PicPrintText").GetComponent<UILabel>();
        }
        {
            // The water row is bound to the object named Info_Resource_Pic.
            mText_Water.rootObj = GameObjectUtil.FindChildGameObjectByName(B_infoGroup, "Info_Resource_Pic");
            mText_Water.content = GameObjectUtil.FindChildGameObjectByName(mText_Water.rootObj, "Info_PicPrintText").GetComponent<UILabel>();
        }
        {
            mText_Heraldic.rootObj = GameObjectUtil.FindChildGameObjectByName(B_infoGroup, "Info_HonorCount_Pic");
            mText_Heraldic.content = GameObjectUtil.FindChildGameObjectByName(mText_Heraldic.rootObj, "Info_PicPrintText").GetComponent<UILabel>();
        }
        {
            mText_SearchPoint.rootObj = GameObjectUtil.FindChildGameObjectByName(B_infoGroup, "Info_SearchPoint_Pic");
            mText_SearchPoint.content = GameObjectUtil.FindChildGameObjectByName(mText_SearchPoint.rootObj, "Info_PicPrintText").GetComponent<UILabel>();
        }


        {
            mText_FriendPoint.rootObj = GameObjectUtil.FindChildGameObjectByName(B_infoGroup, "Info_FriendPointIcon");
            mText_FriendPoint.content = GameObjectUtil.FindChildGameObjectByName(mText_FriendPoint.rootObj, "Info_PicPrintText").GetComponent<UILabel>();
        }
        {
            mText_RebornWater.rootObj = GameObjectUtil.FindChildGameObjectByName(B_infoGroup, "Info_RebornWater_Pic");
            mText_RebornWater.content = GameObjectUtil.FindChildGameObjectByName(mText_RebornWater.rootObj, "Info_PicPrintText").GetComponent<UILabel>();
        }

        {
            mPlayerName = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_PlayerName").GetComponent<UILabel>();
        }
       
        {
            GameObject B_infoContentBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_ContentBtn");
            mPlayerSay = GameObjectUtil.FindChildGameObjectByName(B_infoContentBtn, "Info_PlayerText").GetComponent<UILabel>();
        }

        {
            mButton_ChangeName = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_ChangeName");
            UIEventListener.Get(mButton_ChangeName).onClick = OnClick_ChangeName;

            mButton_ChangeContent = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_ChangeContent");
            UIEventListener.Get(mButton_ChangeContent).onClick = OnClick_ChangeContent;
                       
            mButton_ChangeHelper = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_ChangeHelper").GetComponent<BoxCollider>();
            UIEventListener.Get(mButton_ChangeHelper.gameObject).onClick = OnClick_ChangeHelper;
            // The helper button is hidden if UI_SetHelper is already visible when this panel
            // finishes loading.
            if (UISingleton<UI_SetHelper>.ExistAndVisible)
            {
                GameObjectUtil.SetGobjActive(mButton_ChangeHelper.gameObject, false);
            }
        }
        {
            mInfo_InputBox = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_ChangeIntroduce_InputBox");
            {
                GameObject InputBox_InputObject = GameObjectUtil.FindChildGameObjectByName(mInfo_InputBox, "ContentBox");
                mInputBox_InputObject = InputBox_InputObject.GetComponent<UIInput>();
                mInputBox_InputLabel = GameObjectUtil.FindChildGameObjectByName(mInfo_InputBox, "Info_TextContent").GetComponent<UILabel>();
            }
            mInputBox_TopTip = GameObjectUtil.FindChildGameObjectByName(mInfo_InputBox, "Info_PlayerName").GetComponent<UILabel>();
            {
                mInputBox_Button_Yes = GameObjectUtil.FindChildGameObjectByName(mInfo_InputBox, "Info_Tunnel_Yes");
                UIEventListener.Get(mInputBox_Button_Yes).onClick = ClickInputBox_Yes;

                mInputBox_Button_No = GameObjectUtil.FindChildGameObjectByName(mInfo_InputBox, "Info_Tunnel_No");
                UIEventListener.Get(mInputBox_Button_No).onClick = ClickInputBox_No;
            }
            // The input box starts hidden, and each OnClick_Change* handler configures it before
            // showing it.
            GameObjectUtil.SetGobjActive(mInfo_InputBox, false);
        }

        {
            mPlayerCharDraw = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_CharPic").GetComponent<UITexture>();
        }

    }

    void ClickInputBox_Yes(GameObject a)
    {
        if (mInputBox_YesFunction != null)
        {
            mInputBox_YesFunction();
        }
    }

    void ClickInputBox_No(GameObject a)
    {
        if (mInputBox_NoFunction != null)
        {
            mInputBox_NoFunction();
        }
    }

    /// <summary>
    /// Hiding leaves everything untouched; only showing refreshes the data.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            StartSetData(); //如果显示，那么初始化相关数据
        }
    }

    void ClickYes_ChangeNameProc()
    {
        InputBox_ChangeName(mInputBox_InputObject.value);
    }

    void ClickNo_InputBox()
    {
        GameObjectUtil.SetGobjActive(mInfo_InputBox, false);
    }

    void ClickYes_ChangeContentProc()
    {
        // Calls the dirty-word check with false, where the name check passes true. If the check
        // rejects the text, a message is shown and the box stays open for editing.
        if (GFunction.ContainsDirtyWord(mInputBox_InputObject.value, false))
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(92004, null);
            return;
        }
        InputBox_ChangeContent(mInputBox_InputObject.value);
    }

    /// <summary>
    /// Matches ClickNo_InputBox: cancelling either kind of edit just hides the box and discards the
    /// typed text.
    /// </summary>
    void ClickNo_ContentInputBox()
    {
        GameObjectUtil.SetGobjActive(mInfo_InputBox, false);
    }

}
