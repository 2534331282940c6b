/*
 * Shows a popup with a player's six-slot team: each card's portrait, profession and rarity, leader
 * and friend markers, and up to two optional action buttons. Callers first pass SetData the team
 * list and the friend and leader slots, then call ShowPlayerTeamInfo, which stores the name,
 * button labels, callbacks and close flags and calls Show. OnShow(true) then runs SetUI to reset
 * the view and SetTeamData to fill it from the stored list, so SetData has to come first. Closing
 * fades the mask, shrinks the panel, and only destroys it once the shrink tween completes.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;

public class UI_TeamInfo : UISingleton<UI_TeamInfo>
{
    /// <summary>
    /// The handlers below call these callbacks with no arguments, so the params array they receive
    /// is empty.
    /// </summary>
    public delegate void mBtnClickEvent(params int[] praAy);
    private const string BTN_BG_CLOSE_STR = "UIbak_004f";
    private const string BTN_BG_OPEN_STR = "UIbak_004c";
    private const string FRIEND_ICON_ID = "CS10000";
    private const string DEFAULT_RARE_STR = "00_Ns";

    private mBtnClickEvent mCallBackLeft;
    private mBtnClickEvent mCallBackRight;
    private List<TTeamInfoData> mTeamData;
    /// <summary>
    /// Holds exactly six slots, matching the card_1 to card_6 objects bound in OnLoadComplete.
    /// </summary>
    private TeamCard[] mTeam = new TeamCard[6];
    private TeamButton mLeftBtn;
    private TeamButton mRightBtn;
    private UISprite mMask;
    private UILabel mPlayerNameL;
    private GameObject mCloseBtn;
    private GameObject mTeamInfo;
    private GameObject mLeaderObj;
    private GameObject mFriendObj;
    private string mPlayerName;
    private string mLBtnStr;
    private string mRBtnStr;
    private bool mIsCloseClickLeft;
    private bool mIsCloseClickRight;
    /// <summary>
    /// Both indices are slot positions from 0 to 5; values outside that range throw when
    /// SetTeamData indexes mTeam.
    /// </summary>
    private byte mLeaderIdx;
    private byte mFrinedIdx;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetUI()
    {
        ShowMask(true);
        GameObjectUtil.SetGobjActive(mTeamInfo, true);

        DOTweentUtil.LocalSize(mTeamInfo.transform, 1, 0.1f, DG.Tweening.Ease.Linear, null);

        mLeftBtn.IsShowBtn(mCallBackLeft != null);
        mRightBtn.IsShowBtn(mCallBackRight != null);

        if (mCallBackLeft != null)
            mLeftBtn.SetBtnLabel(mLBtnStr);

        if (mCallBackRight != null)
            mRightBtn.SetBtnLabel(mRBtnStr);

        mPlayerNameL.text = mPlayerName;

        // Every slot is reset here, so a slot with no entry in mTeamData keeps the default rarity
        // sprite and no portrait.
        for (int i = 0; i < mTeam.Length; i++)
            mTeam[i].ClearTeamData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetTeamData()
    {
        // Each entry is placed by its own cardIdx rather than by its position in the list.
        for (int i = 0; i < mTeamData.Count; i++)
            mTeam[mTeamData[i].cardIdx].SetTeamData(mTeamData[i].cardId, false);

        // This runs after the loop, so the friend icon replaces any entry whose cardIdx equals the
        // friend slot.
        mTeam[mFrinedIdx].SetTeamData(0, true); //init set friend icon

        SetLeaderFriendLabelPos(mTeam[mLeaderIdx], mTeam[mFrinedIdx], mLeaderIdx, mFrinedIdx);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowMask(bool isShow)
    {
        // The scale is reset on every call, so the mask shows at full size whatever its earlier
        // scale.
        mMask.gameObject.transform.localScale = new Vector3(1, 1, 1);

        if (isShow)
        {
            GameObjectUtil.SetGobjActive(mMask.gameObject, isShow);
            DOTweentUtil.FadeAlpha(mMask, 0.5f, 0.1f, 0, DG.Tweening.Ease.Linear);
        }
        else
            DOTweentUtil.FadeAlpha(mMask, 0, 0.1f, 0, DG.Tweening.Ease.Linear, () => GameObjectUtil.SetGobjActive(mMask.gameObject, isShow));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetLeaderFriendLabelPos(TeamCard leaderData, TeamCard friendData, int leaderIdx, int friendIdx)
    {
        // Each marker first takes its card's local position, and is then shifted by
        // FixLeaderFriendLabelPos.
        mLeaderObj.transform.localPosition = leaderData.cardObj.transform.localPosition;
        mFriendObj.transform.localPosition = friendData.cardObj.transform.localPosition;

        FixLeaderFriendLabelPos(leaderData, friendData, leaderIdx, friendIdx);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FixLeaderFriendLabelPos(TeamCard leaderData, TeamCard friendData, int leaderIdx, int friendIdx)
    {
        Vector3 leaderP = mLeaderObj.transform.localPosition;
        Vector3 friendP = mFriendObj.transform.localPosition;

        // Shifts each marker by half its card's rarity sprite size; a 40 by 30 sprite moves the
        // marker by +20 in x and +15 in y.
        leaderP.x += leaderData.rarityS.localSize.x / 2f;
        leaderP.y += leaderData.rarityS.localSize.y / 2f;

        friendP.x += friendData.rarityS.localSize.x / 2f;
        friendP.y += friendData.rarityS.localSize.y / 2f;

        mFriendObj.transform.localPosition = friendP;
        mLeaderObj.transform.localPosition = leaderP;
    }


    #region CallBacks

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void B_Card(GameObject aObj)
    {
        // Card objects are named "card_N" with N from 1 to 6, so the second part of the split
        // gives the 1-based slot.
        var inputData = aObj.name.Split('_');
        int idx = int.Parse(inputData[1]);
        idx--;

        // the friend slot has no team data
        if (idx == mFrinedIdx)
            return;

        // mTeamData has no entry for the friend slot, so later slots shift down one. For example,
        // with the friend in slot 2, clicking card_5 gives idx 4, which becomes 3. This assumes
        // the list is ordered by slot.
        if (idx > mFrinedIdx)
            idx--;

        TTeamInfoData charData = mTeamData[idx];

        // A cardId of zero or less marks an empty slot, which opens no info page.
        if (charData.cardId <= 0)
            return;

        TBattleCharData cData = GFunction.GetBattleCharData(charData.cardId);
        string infoName = string.Empty;

        if (cData.npcID == 10001) //player
            infoName = mPlayerName;
        else
            infoName = GFunction.GetCharName(charData.cardId, false);

        UI_CharacterInfomationMini.ResetPageState();
        UI_CharacterInfomationMini.SetData(charData.cardId, (byte)charData.cardLv, charData.breakcount, infoName);
        MonoSingleton<UI_CharacterInfomationMini>.Inst.Show();
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    private void B_Left()
    {
        // The callback is cleared after it runs, so it fires at most once for each
        // ShowPlayerTeamInfo call.
        if (mCallBackLeft != null)
        {
            mCallBackLeft();
            mCallBackLeft = null;
        }

        // Closing depends only on the flag, so a button with no callback can still close the
        // panel.
        if (mIsCloseClickLeft)
            CloseTeamInfo();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void B_Right()
    {
        if (mCallBackRight != null)
        {
            mCallBackRight();
            mCallBackRight = null;
        }

        if (mIsCloseClickRight)
            CloseTeamInfo();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void B_ClostTeamInfo()
    {
        CloseTeamInfo();
    }

    #endregion

    #region DOTween Callbacks

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnCloseTweenComplete()
    {
        // The panel is deactivated only after the shrink tween finishes, so the close animation
        // stays visible.
        GameObjectUtil.SetGobjActive(mTeamInfo, false);
        CloseAndDestroy();
    }

    #endregion

    #region Public Methods

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnLoadComplete()
    {
        mTeamInfo = this.gameObject;
        mCloseBtn = GameObjectUtil.FindChildGameObjectByName(mTeamInfo, "btn_close");
        mMask = ComponentUtil.GetChildComponentByName<UISprite>(mTeamInfo, "mask");
        mPlayerNameL = ComponentUtil.GetChildComponentByName<UILabel>(mTeamInfo, "info_bg/text_title/text_name");


        //set card
        for (int i = 0; i < 6; i++)
        {
            // The "card_N" names found here are the names B_Card parses back into slot indices.
            GameObject cardObj = GameObjectUtil.FindChildGameObjectByName(mTeamInfo, "card_offset/card_" + (i + 1));
            mTeam[i] = new TeamCard(cardObj);
        }


        mLeaderObj = GameObjectUtil.FindChildGameObjectByName(mTeamInfo, "card_offset/leader");
        mFriendObj = GameObjectUtil.FindChildGameObjectByName(mTeamInfo, "card_offset/friend");
        
        //btn
        mLeftBtn = new TeamButton(mTeamInfo, "B_Left");
        mRightBtn = new TeamButton(mTeamInfo, "B_Right");

        // The strings passed to AddBtnEvent match the names of the handler methods in this class.
        for (int i = 0; i < 6; i++)
            AddBtnEvent(mTeam[i].cardObj, "B_Card");

        AddBtnEvent(mRightBtn.mBtnObj, "B_Right");
        AddBtnEvent(mLeftBtn.mBtnObj, "B_Left");
        AddBtnEvent(mCloseBtn, "B_ClostTeamInfo");

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // SetUI has to run first because it clears every card; running it after SetTeamData
            // would wipe the data just filled in.
            SetUI();
            SetTeamData();
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CloseTeamInfo()
    {
        ShowMask(isShow: false);

        // setup hide aniamtion
        DOTweentUtil.LocalSize(mTeamInfo.transform, 0.0f, 0.1f, DG.Tweening.Ease.Linear, OnCloseTweenComplete);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetData(byte friendIdx, byte leaderIdx, List<TTeamInfoData> teamData)
    {
        // The list is stored by reference, not copied, and is read again in SetTeamData and
        // B_Card.
        mTeamData = teamData;
        mFrinedIdx = friendIdx;
        mLeaderIdx = leaderIdx;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowPlayerTeamInfo(string playerName, bool isLClickClose = true, string setbtnLStr = "",  mBtnClickEvent btnLEvent = null,
        bool isRClickClose = true,  string setbtnRStr = "", mBtnClickEvent btnREvent = null)
    {
        mPlayerName = playerName;
        mCallBackLeft = btnLEvent;
        mLBtnStr = setbtnLStr;

        mCallBackRight = btnREvent;
        mRBtnStr = setbtnRStr;

        mIsCloseClickLeft = isLClickClose;
        mIsCloseClickRight = isRClickClose;

        Show();        
    }

    #endregion

    #region Reference Object Structures

    /// <summary>
    /// Holds references to an NGUI button and its background sprite and label. Copies of the struct
    /// still point at the same components.
    /// </summary>
    private struct TeamButton
    {
        public UIButton mBtn;
        public GameObject mBtnObj;
        private UISprite mBtnBak;
        private UILabel mBtnLabel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TeamButton(GameObject aParent, string objName)
        {       
            mBtn = ComponentUtil.GetChildComponentByName<UIButton>(aParent, objName);
            mBtnObj = mBtn.gameObject;
            mBtnBak = ComponentUtil.GetChildComponentByName<UISprite>(mBtn.gameObject, "btn_bg");

            mBtnLabel = ComponentUtil.GetChildComponentByName<UILabel>(mBtn.gameObject, "lbl_content");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBtnState(bool isOpen)
        {
            string bgStr = string.Empty;

            if (isOpen)
            {
                bgStr = BTN_BG_OPEN_STR;
            }
            else
            {
                bgStr = BTN_BG_CLOSE_STR;
            }

            mBtnBak.spriteName = bgStr;

            mBtn.isEnabled = isOpen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IsShowBtn(bool isShow)
        {
            GameObjectUtil.SetGobjActive(mBtn.gameObject, isShow);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBtnLabel(string btnStr)
        {
            mBtnLabel.text = btnStr;
        }
    }

    /// <summary>
    /// Holds references to one card slot's components. mTeam stores the struct by value, but its
    /// methods change the shared components, so calls on array elements or copies affect the same
    /// UI.
    /// </summary>
    private struct TeamCard
    {
        public GameObject cardObj;
        public UISprite rarityS;
        public UISprite professionS;
        public UILabel cardLvL;
        public UITexture cardPic;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TeamCard(GameObject aCard)
        {
            professionS = ComponentUtil.GetChildComponentByName<UISprite>(aCard, "profession_bg/icon_profession");
            rarityS = ComponentUtil.GetChildComponentByName<UISprite>(aCard, "rarity_icon");
            cardPic = ComponentUtil.GetChildComponentByName<UITexture>(aCard, "icon_offset/icon");
            cardObj = aCard;
            cardLvL = ComponentUtil.GetChildComponentByName<UILabel>(aCard, "lv_bg/text_lv");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTeamData(ushort cardId, bool isFriend)
        {
            // A team card gets its portrait, profession and rarity from cardId. The friend slot
            // ignores cardId, hides the profession icon, uses the default rarity sprite, and loads
            // a named texture through a coroutine, so that portrait shows up asynchronously.
            if (!isFriend)
            {
                professionS.enabled = true;
                rarityS.enabled = true;

                GTextureSys.SetCharHeadTexEX(cardPic, cardId);
                professionS.spriteName = GFunction.GetCharacterProfessionPic(cardId);
                rarityS.spriteName = GFunction.GetCharacterRarityPic(cardId);
            }
            else
            {
                //yunat firend setting
                professionS.enabled = false;
                rarityS.enabled = true;
                CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(cardPic, "yunat_icon"));
                professionS.spriteName = string.Empty;
                rarityS.spriteName = DEFAULT_RARE_STR;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearTeamData()
        {
            rarityS.spriteName = DEFAULT_RARE_STR;
            professionS.spriteName = string.Empty;
            cardPic.mainTexture = null;          
        }
    }

    #endregion
}
