/*
 * Routes the friend window's button clicks to page-opening methods, and defines FriendItem, which
 * wraps one friend card's child widgets. FriendItem finds its labels, sprites and collider by
 * child name once, in its constructor. Callers then fill the card through SetFriendId,
 * SetFriendData, SetFriendIcon, SetType and SetDepth, and choose which labels show with
 * SwitchShowType. SetFriendData reads friendId to decide whether to reveal the leader skill, so
 * SetFriendId has to run before it. When the message or skill text is wider than its window,
 * SetRunText scrolls it left in a tween loop that restarts from the right edge until killed.
 */
using System;
using DG.Tweening;
using UnityEngine;

public partial class UI_Friend : UISingleton<UI_Friend>
{
    /// <summary>
    /// Closes and destroys the window only on the ADD_PARNTER page; on any other page this click
    /// has no effect here.
    /// </summary>
    private void BtnClickCB_CloseBtn(int[] args)
    {
        if (mPage == UI_Friend.EFriendPage.ADD_PARNTER)
        {
            UISingleton<UI_Friend>.CloseAndDestroy();
        }
    }

    private void BtnClickCB_ToSetPartner()
    {
        OpenSetPantner();
    }

    private void BtnClickCB_ToFriendBack()
    {
        BackFriendUI();
    }

    private void BtnClickCB_ToFriendCheckWin()
    {
        OpenFriendCheck();
    }

    private void BtnClickCB_FriendCheckBack()
    {
        BackFriendUI();
    }

    private void BtnClickCB_OpenFriendSearch()
    {
        OpenFriendSearch();
    }

    private void BtnClickCB_ToFriendManageWin()
    {
        BackFriendUI();
    }

    private void BtnClickCB_OpenFriendList()
    {
        OpenFriendList();
    }

    private void BtnClickCB_ToFriendApplyWin()
    {
        BackFriendUI();
    }

    private void BtnClickCB_OpenUIFriendList()
    {
        // Sends a single byte 0 under message ids 15 and 12, then empties both the on-screen list
        // and GData.mChkFriendDataList before opening the check page, so entries from an earlier
        // load are not shown.
        PacketData packetData = new PacketData();
        packetData.Push<byte>(0, false);
        packetData.SendMsg(15, 12, false);
        ClearFriendList();
        GData.mChkFriendDataList.Clear();
        OpenFriendCheck();
    }

    internal class FriendItem
    {
        public enum EFriendShowType
        {
            TypeA = 0,
            TypeB = 1
        }

        private const float TWEEN_SPEED = 10f;

        /// <summary>
        /// Left edge of the scrolling text window: scrolled text starts here, and the scroll target
        /// is measured from here.
        /// </summary>
        private const float END_POS_X = -155f;

        /// <summary>
        /// Chooses which label SetRunText scrolls: the message label for TypeA and the skill text
        /// for anything else.
        /// </summary>
        public UI_Friend.FriendItem.EFriendShowType friendObjShowType;

        public uint friendId;

        /// <summary>
        /// 0 gives the guest background and 1 the normal one; any other value leaves the
        /// backgrounds and markers as they were.
        /// </summary>
        public byte friendType;

        public GameObject friendObj;

        public GameObject agreeBtn;

        public GameObject refuseBtn;

        public GameObject friendCardObj;

        public UIPanel labelPanel;

        private GameObject normalPoint;

        private GameObject guestPoint;

        private GameObject normalBak;

        private GameObject guestBak;

        private GameObject stateBar;

        private UISprite raritySprite;

        private UISprite professionSprite;

        private UITexture charHeadPic;

        private UILabel leaderLvL;

        private UILabel friendNameL;

        private UILabel friendMessageL;

        private UILabel friendLvL;

        private UILabel lastOnlineL;

        private UILabel skillTitleL;

        private UILabel skillTextL;

        private UILabel atkRangeL;

        private BoxCollider objCollider;

        /// <summary>
        /// Holds the running scroll tween so SetRunText can kill it before starting a new one; each
        /// loop pass replaces it.
        /// </summary>
        private Tweener mMoveTween;

        /// <summary>
        /// Only x changes (set in SetRunText); y keeps the message label's starting height.
        /// </summary>
        private Vector3 mEndPos;

        private readonly Vector3 START_POS;

        private readonly Vector3 RESTART_POS;

        /// <summary>
        /// Finds the parts of one friend card. A scrolling text starts at the left edge of its
        /// 455-wide window and restarts from the right edge.
        /// </summary>
        public FriendItem(UI_Friend.EFriendPage aPage, GameObject fObj)
        {
            friendObj = fObj;
            friendCardObj = GameObjectUtil.FindChildGameObjectByName(fObj, "Card");
            agreeBtn = GameObjectUtil.FindChildGameObjectByName(fObj, "Btn_Agree");
            refuseBtn = GameObjectUtil.FindChildGameObjectByName(fObj, "Btn_Refuse");
            labelPanel = ComponentUtil.GetChildComponentByName<UIPanel>(fObj, "LabelPanel");
            normalPoint = GameObjectUtil.FindChildGameObjectByName(fObj, "NormalPoint");
            guestPoint = GameObjectUtil.FindChildGameObjectByName(fObj, "GuestPoint");
            normalBak = GameObjectUtil.FindChildGameObjectByName(fObj, "NormalBak");
            guestBak = GameObjectUtil.FindChildGameObjectByName(fObj, "GuestBak");
            stateBar = GameObjectUtil.FindChildGameObjectByName(fObj, "StateBar");
            raritySprite = ComponentUtil.GetChildComponentByName<UISprite>(fObj, "Rarity");
            professionSprite = ComponentUtil.GetChildComponentByName<UISprite>(fObj, "Profession");
            charHeadPic = ComponentUtil.GetChildComponentByName<UITexture>(fObj, "CharHead");
            leaderLvL = ComponentUtil.GetChildComponentByName<UILabel>(fObj, "LeaderLv");
            friendNameL = ComponentUtil.GetChildComponentByName<UILabel>(fObj, "Name");
            // Message and SkillText are looked up under LabelPanel, so a card without that child
            // throws a null reference here.
            friendMessageL = ComponentUtil.GetChildComponentByName<UILabel>(labelPanel.gameObject, "Message");
            friendLvL = ComponentUtil.GetChildComponentByName<UILabel>(fObj, "Lv");
            lastOnlineL = ComponentUtil.GetChildComponentByName<UILabel>(fObj, "LastOnline");
            skillTitleL = ComponentUtil.GetChildComponentByName<UILabel>(fObj, "SkillTitle");
            skillTextL = ComponentUtil.GetChildComponentByName<UILabel>(labelPanel.gameObject, "SkillText");
            atkRangeL = ComponentUtil.GetChildComponentByName<UILabel>(fObj, "AtkRange");
            objCollider = fObj.GetComponent<BoxCollider>();
            // Both positions take their y from the message label, so skill text also scrolls at
            // the message's height; RESTART_POS x works out to -155 + 455 = 300.
            START_POS = new Vector3(END_POS_X, friendMessageL.transform.localPosition.y, 0f);
            RESTART_POS = new Vector3(END_POS_X + 455f, START_POS.y, 0f);
            mEndPos = START_POS;
        }

        public void SetDepth(byte sDepth)
        {
            // Adds to the existing depths rather than setting them, so calling this twice raises
            // each widget twice; the skill and range labels keep their depth.
            raritySprite.depth += sDepth;
            professionSprite.depth += sDepth;
            charHeadPic.depth += sDepth;
            leaderLvL.depth += sDepth;
            friendNameL.depth += sDepth;
            friendLvL.depth += sDepth;
            lastOnlineL.depth += sDepth;
            if (friendMessageL != null)
            {
                friendMessageL.depth += sDepth;
            }
        }

        public void SetFriendData(UI_Friend.EFriendPage aPage, string fName, uint fLv, string fMessage, uint lastOnline, string leaderValue, ushort cardId, byte isOpenSkill)
        {
            // The last-online value is turned into a DateTime and compared with the current UTC
            // time; only the largest nonzero unit is shown, e.g. 1 day 5 hours gives "1" plus the
            // day text.
            DateTime lastOnlineTime = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(lastOnline));
            DateTime nowTime = DateTime.UtcNow;
            TimeSpan offlineSpan = nowTime.Subtract(lastOnlineTime);
            string lastOnlineStr = string.Empty;
            if (offlineSpan.Days > 0)
            {
                lastOnlineStr = offlineSpan.Days.ToString() + GFunction.GetCommStr(60018);
            }
            else if (offlineSpan.Hours > 0)
            {
                lastOnlineStr = offlineSpan.Hours.ToString() + GFunction.GetCommStr(60017);
            }
            else
            {
                // Under an hour the minutes are shown; 0 becomes 1, and a negative value (a time
                // ahead of now) is flipped, e.g. -3 becomes 3.
                int minutes = offlineSpan.Minutes;
                if (minutes == 0)
                {
                    minutes++;
                }
                if (minutes < 0)
                {
                    minutes *= -1;
                }
                lastOnlineStr = minutes.ToString() + GFunction.GetCommStr(60016);
            }

            // Only an empty string gets the default message; null passes through unchanged.
            if (fMessage == string.Empty)
            {
                fMessage = GFunction.GetCommStr(50028);
            }
            if (friendMessageL != null)
            {
                friendMessageL.text = fMessage;
            }
            friendNameL.text = fName;
            friendLvL.text = GFunction.GetCommStr(21738) + fLv.ToString();
            lastOnlineL.text = lastOnlineStr.ToString();
            leaderLvL.text = leaderValue;
            // The check page stops after the basic text, so skill labels and label positions stay
            // as they were.
            if (aPage == UI_Friend.EFriendPage.FRIEND_CHECK)
            {
                return;
            }

            TBattleCharData battleCharData = GFunction.GetBattleCharData(cardId);
            ushort skillId = (ushort)battleCharData.leaderSkill.skillID;
            string skillTitle = string.Empty;
            string skillText = string.Empty;
            // The skill shows only when bit 0 of isOpenSkill is set and friendId is a current
            // friend; otherwise the title is blank and placeholder text 50076 is shown.
            int openSkill = GFunction.GetBit0_7(isOpenSkill, 0);
            if (openSkill > 0 && GFunction.ChkIsFriend(friendId))
            {
                skillTitle = GFunction.GetSkillIntroNameStr(skillId);
                skillText = GFunction.GetSkillIntroTextStr(skillId);
            }
            else
            {
                skillTitle = string.Empty;
                skillText = GFunction.GetCommStr(50076);
            }
            skillTextL.text = skillText;
            skillTitleL.text = skillTitle;
            // The set-partner page keeps its label layout; every other page moves the name,
            // last-online and level labels to the shared card height and lifts the label panel to
            // y 10.
            if (aPage == UI_Friend.EFriendPage.SET_PARTNER)
            {
                return;
            }

            TransformUtil.SetLocalPositionY(friendNameL.transform, CARD_NAME_LABEL_POSITION_Y);
            TransformUtil.SetLocalPositionY(lastOnlineL.transform, CARD_NAME_LABEL_POSITION_Y);
            TransformUtil.SetLocalPositionY(friendLvL.transform, CARD_NAME_LABEL_POSITION_Y);
            TransformUtil.SetLocalPositionY(labelPanel.transform, 10f);
        }

        public void SetFriendIcon(ushort cardId)
        {
            raritySprite.spriteName = GFunction.GetCharacterRarityPic(cardId);
            professionSprite.spriteName = GFunction.GetCharacterProfessionPic(cardId);
            GTextureSys.SetCharHeadTexEX(charHeadPic, cardId);
        }

        public void SetFriendId(uint fId)
        {
            friendId = fId;
        }

        public void SetCollider(bool isEnable)
        {
            objCollider.enabled = isEnable;
        }

        public void SetType(UI_Friend.EFriendPage aPage, byte aType, bool isNPC, bool isPoint)
        {
            friendType = aType;
            // With type 0, the guest point marker shows only when isPoint is true; type 1 does the
            // same for the normal marker.
            if (friendType == 0)
            {
                GameObjectUtil.SetGobjActive(normalPoint, false);
                GameObjectUtil.SetGobjActive(guestPoint, isPoint);
                GameObjectUtil.SetGobjActive(normalBak, false);
                GameObjectUtil.SetGobjActive(guestBak, true);
            }
            else if (friendType == 1)
            {
                GameObjectUtil.SetGobjActive(normalPoint, isPoint);
                GameObjectUtil.SetGobjActive(guestPoint, false);
                GameObjectUtil.SetGobjActive(normalBak, true);
                GameObjectUtil.SetGobjActive(guestBak, false);
            }

            // Runs after the type branch, so an NPC card always ends with blank level and
            // last-online labels and both markers hidden.
            if (isNPC)
            {
                friendLvL.text = string.Empty;
                lastOnlineL.text = string.Empty;
                GameObjectUtil.SetGobjActive(normalPoint, false);
                GameObjectUtil.SetGobjActive(guestPoint, false);
            }

            // These four pages hide both markers and both backgrounds, and also the parent object
            // of guestBak.
            if (aPage == UI_Friend.EFriendPage.FRIEND_ADD || aPage == UI_Friend.EFriendPage.FRIEND_MESSAGE || aPage == UI_Friend.EFriendPage.FRIEND_REMOVE || aPage == UI_Friend.EFriendPage.FRIEND_REFUSE)
            {
                GameObjectUtil.SetGobjActive(normalPoint, false);
                GameObjectUtil.SetGobjActive(guestPoint, false);
                GameObjectUtil.SetGobjActive(normalBak, false);
                GameObjectUtil.SetGobjActive(guestBak, false);
                GameObjectUtil.SetGobjActive(guestBak.transform.parent.gameObject, false);
            }

            // The friend list page also hides only the two point markers and leaves the
            // backgrounds as SetType chose them.
            if (aPage == UI_Friend.EFriendPage.FRIEND_LIST || aPage == UI_Friend.EFriendPage.FRIEND_ADD || aPage == UI_Friend.EFriendPage.FRIEND_MESSAGE || aPage == UI_Friend.EFriendPage.FRIEND_REMOVE || aPage == UI_Friend.EFriendPage.FRIEND_REFUSE)
            {
                GameObjectUtil.SetGobjActive(normalPoint, false);
                GameObjectUtil.SetGobjActive(guestPoint, false);
            }
        }

        public void SwitchShowType(UI_Friend.FriendItem.EFriendShowType aType, bool isRunText)
        {
            friendObjShowType = aType;
            // The show type is stored before this check, so SetRunText still picks its label by
            // it; cards without skill labels return here and ignore isRunText.
            if (skillTitleL == null || skillTextL == null)
            {
                return;
            }

            UI_Friend.FriendItem.EFriendShowType friendShowType = aType;
            if (friendShowType == UI_Friend.FriendItem.EFriendShowType.TypeA)
            {
                GameObjectUtil.SetGobjActive(skillTextL.gameObject, false);
                GameObjectUtil.SetGobjActive(skillTitleL.gameObject, false);
                GameObjectUtil.SetGobjActive(lastOnlineL.gameObject, true);
                GameObjectUtil.SetGobjActive(friendMessageL.gameObject, true);
                GameObjectUtil.SetGobjActive(friendLvL.gameObject, true);
                GameObjectUtil.SetGobjActive(friendNameL.gameObject, true);
            }
            else if (friendShowType == UI_Friend.FriendItem.EFriendShowType.TypeB)
            {
                GameObjectUtil.SetGobjActive(lastOnlineL.gameObject, false);
                GameObjectUtil.SetGobjActive(friendMessageL.gameObject, false);
                GameObjectUtil.SetGobjActive(friendLvL.gameObject, false);
                GameObjectUtil.SetGobjActive(friendNameL.gameObject, false);
                GameObjectUtil.SetGobjActive(skillTextL.gameObject, true);
                GameObjectUtil.SetGobjActive(skillTitleL.gameObject, true);
            }

            if (isRunText)
            {
                SetRunText();
            }
        }

        public string GetMessage()
        {
            return friendMessageL.text;
        }

        public string GetName()
        {
            return friendNameL.text;
        }

        public void SetRunText()
        {
            UILabel uILabel = null;
            if (friendObjShowType == UI_Friend.FriendItem.EFriendShowType.TypeA)
            {
                uILabel = friendMessageL;
            }
            else
            {
                uILabel = skillTextL;
            }
            // Kills the previous loop first so two tweens never move the label at once, then
            // resets the label to the left edge.
            mMoveTween.Kill(false);
            uILabel.transform.localPosition = START_POS;
            mEndPos.x = END_POS_X;
            Vector2 printedSize = uILabel.printedSize;
            // Only text wider than the 455 window scrolls. For a printed width of 600, the end x
            // is -155 - 600 - 20 = -775, so the text leaves the window fully with a 20 gap, after
            // a 1 second delay. Narrower text stays at the left edge.
            if (printedSize.x > 455f)
            {
                mEndPos.x = mEndPos.x - uILabel.printedSize.x - 20f;
                MoveSkillText(1f, uILabel);
            }
        }

        public void SetRange(UI_Friend.EFriendPage aPage, bool isEnough, int rangeValue)
        {
            // Only the set-partner page shows range; on other pages the label and state bar are
            // left untouched.
            if (aPage != UI_Friend.EFriendPage.SET_PARTNER)
            {
                return;
            }
            atkRangeL.text = GFunction.GetCommStr(20013) + GFunction.GetCommStr(41568) + rangeValue;
            // Unity's bool conversion is false for a missing or destroyed object. The bar shows
            // when isEnough is false.
            if (stateBar)
            {
                GameObjectUtil.SetGobjActive(stateBar, !isEnough);
            }
        }

        private void MoveSkillText(float delaySecs, UILabel moveLab)
        {
            // Moves the label linearly to mEndPos. On completion it jumps to RESTART_POS (x 300)
            // and starts the next pass with no delay, so the loop runs until SetRunText kills the
            // tween held in mMoveTween.
            mMoveTween = DOTweentUtil.LocalMove(moveLab.transform, mEndPos, 10f, delaySecs, Ease.Linear, new TweenCallback(() =>
            {
                moveLab.transform.localPosition = RESTART_POS;
                MoveSkillText(0f, moveLab);
            }));
        }
    }
}
