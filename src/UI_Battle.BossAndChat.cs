/*
 * Runs several battle HUD pieces that share this screen's fields. The boss buff strip shows the
 * buff list in pages of six and cycles through them forever: RunState fades the boxes out, swaps
 * in the next page, fades them in, and re-enters itself each time. The item-use prompt fills one
 * shared message box for a prompt kind and wires its buttons to a fresh ItemMsgHandlers. For the
 * countdown kinds it also stores a deadline, a run flag and a timeout action, which either button
 * clears again. Chat methods open and close the sticker window, send a picked sticker, and show
 * queued sticker bubbles one at a time per player slot.
 */
using DG.Tweening;

using DG.Tweening.Plugins;

using DG.Tweening.Plugins.Options;


using UnityEngine;



public partial class UI_Battle : UISingleton<UI_Battle>

{

    /// <summary>
    /// Returns the strip to page 0, fully visible, and stops any running cycle. Only when check is
    /// true does it start a new cycle.
    /// </summary>
    private void BossState_ReStart(bool check = true)

    {

        this.mBossState_NowStateRange = 0;

        if (this.mBossState_Tweener != null)

        {

            // Kill with false does not complete the tweens, so their completion callbacks never
            // fire and the old cycle cannot re-enter RunState next to the new one.
            foreach (Tweener tweener in this.mBossState_Tweener)

                TweenExtensions.Kill(tweener, false);

        }



        // Alpha 1 makes the first RunState call take its fade-out branch, so page 0 is shown
        // before the first page change.
        for (int index = 0; index < this.mBossState_StateBox.Count; ++index)

            this.mBossState_StateBox[index].alpha = 1f;

        this.BossState_SetSprite(0);



        // With check false, page 0 stays on screen without any fading or paging.
        if (!check)

            return;



        this.RunState();

    }



    /// <summary>
    /// One step of the paging loop. It decides by the first box's alpha: a visible strip is faded
    /// out, and a hidden strip is moved to the next page and faded in. Each tween set calls back
    /// into this method, so the strip keeps alternating between the two steps.
    /// </summary>
    private void RunState()

    {

        if (this.mBossState_StateBox[0].alpha > 0.5f)

        {

            this.mBossState_Tweener.Clear();

            for (int index = 0; index < this.mBossState_StateBox.Count; ++index)

            {

                // Only the first box's tween gets the callback, so RunState re-enters once per
                // step rather than once per box.
                TweenCallback callback = index == 0 ? new TweenCallback(this.RunState) : null;

                this.mBossState_Tweener.Add(DOTweentUtil.FadeAlpha(this.mBossState_StateBox[index], 1f, 0.0f, 0.5f, 0.0f, Ease.Linear, callback));

            }

            return;

        }



        // Pages hold six entries. With 14 buffs, page 1 moves to 2 because 12 < 14, and page 2
        // wraps to 0 because 18 >= 14. With no buffs the page stays 0 and every box is blank.
        if ((this.mBossState_NowStateRange + 1) * 6 >= this.mBossState_StateData.Count)

            this.mBossState_NowStateRange = 0;

        else

            ++this.mBossState_NowStateRange;

        this.BossState_SetSprite(this.mBossState_NowStateRange);



        this.mBossState_Tweener.Clear();

        for (int index = 0; index < this.mBossState_StateBox.Count; ++index)

        {

            TweenCallback callback = index == 0 ? new TweenCallback(this.RunState) : null;

            this.mBossState_Tweener.Add(DOTweentUtil.FadeAlpha(this.mBossState_StateBox[index], 0.0f, 1f, 1f, 0.0f, Ease.Linear, callback));

        }

    }



    private void BossState_SetSprite(int rank)

    {

        for (int index = 0; index < this.mBossState_StateBox.Count; ++index)

        {

            // Box index maps to list entry rank*6+index. On page 2 of 14 buffs, boxes 0 and 1 show
            // entries 12 and 13.
            int num = rank * 6 + index;

            if (this.mBossState_StateData.Count <= num)

            {

                // Boxes past the end of the list get an empty sprite name, so a short last page
                // shows blanks.
                this.mBossState_StateBox[index].spriteName = string.Empty;

            }

            else

            {

                UISprite mBossStateStateBox = this.mBossState_StateBox[index];

                TBuffInfo tbuffInfo = this.mBossState_StateData[num];

                string buffPicName = GFunction.GetBuffPicName((ushort)tbuffInfo.buffID);

                mBossStateStateBox.spriteName = buffPicName;

            }

        }

    }



    /// <summary>
    /// Fills and shows the shared item prompt. Kinds 1, 11, 2 and 12 use the plain layout. Kinds 21
    /// and 22 add a second line and a ten-second countdown. Any other kind only shows the box and
    /// binds its buttons, leaving the earlier text in place.
    /// </summary>
    private void TipUseItemMsg_Open(byte kind, uint itemCount, System.Action yesFunction, System.Action noFunction = null, System.Action connectCloseFunction = null)

    {

        // A new handler object per call keeps this prompt's actions apart from those of any
        // earlier prompt.
        UI_Battle.ItemMsgHandlers handlers = new UI_Battle.ItemMsgHandlers();

        handlers.connectCloseFunction = connectCloseFunction;

        handlers.yesFunction = yesFunction;

        handlers.noFunction = noFunction;

        handlers.owner = this;



        // Paired kinds share an icon and differ only in the message id. For example, 1 and 11 use
        // the same reward picture but strings 111001 and 111012.
        switch (kind)

        {

            case 1:

            case 11:

                this.mInfo_ItemBoxMsg.itemSprite.spriteName = GFunction.GetRewardPicName(24, 1, false);

                this.mInfo_ItemBoxMsg.itemRarFrame.spriteName = GFunction.GetRarityFrame(6, false);

                this.mInfo_ItemBoxMsg.itemCountLabel.text = GFunction.GetUIStr(etUIStr.GetItem) + itemCount.ToString();

                this.mInfo_ItemBoxMsg.contentMsg.text = GFunction.GetCommStr(kind == 1 ? 111001 : 111012);

                this.TipUseItemMsg_ControlLKind(1, this.mInfo_ItemBoxMsg);

                break;

            case 2:

            case 12:

                this.mInfo_ItemBoxMsg.itemSprite.spriteName = GFunction.GetRewardPicName(2, 0, false);

                this.mInfo_ItemBoxMsg.itemRarFrame.spriteName = GFunction.GetRarityFrame(6, false);

                this.mInfo_ItemBoxMsg.itemCountLabel.text = GFunction.GetUIStr(etUIStr.GetItem) + itemCount.ToString();

                this.mInfo_ItemBoxMsg.contentMsg.text = GFunction.GetCommStr(kind == 2 ? 111008 : 111013);

                this.TipUseItemMsg_ControlLKind(1, this.mInfo_ItemBoxMsg);

                break;

            case 21:

            case 22:

                if (kind == 21)

                    this.mInfo_ItemBoxMsg.itemSprite.spriteName = GFunction.GetRewardPicName(24, 1, false);

                else

                    this.mInfo_ItemBoxMsg.itemSprite.spriteName = GFunction.GetRewardPicName(2, 0, false);

                this.mInfo_ItemBoxMsg.itemRarFrame.spriteName = GFunction.GetRarityFrame(6, false);

                this.mInfo_ItemBoxMsg.itemCountLabel.text = GFunction.GetUIStr(etUIStr.GetItem) + itemCount.ToString();

                this.mInfo_ItemBoxMsg.contentMsg.text = GFunction.GetCommStr(kind == 21 ? 111001 : 111008);

                this.mInfo_ItemBoxMsg.contentMsg2.text = GFunction.GetCommStr(111002);

                this.TipUseItemMsg_ControlLKind(2, this.mInfo_ItemBoxMsg);

                // The timeout action is stored on the screen, not on a button, and only these two
                // kinds set it.
                if (kind == 21)

                    this.mCloseFunction_Connect = new System.Action(handlers.OnConnectClose21);

                else

                    this.mCloseFunction_Connect = new System.Action(handlers.OnConnectClose22);

                // The deadline is ten seconds after the current real time, matching the "10"
                // written into the seconds label.
                this.mItemUseMsgTime = GFunction.GetRealTimeTotalSecs() + 10.0;

                this.mInfo_ItemBoxMsg.secCount.text = "10" + GFunction.GetCommStr(111003);

                this.mItemUseMsgTimeRunSwi = true;

                break;

        }



        // Rebinding onClick replaces the previous prompt's delegates, so only the latest handlers
        // answer the buttons.
        GameObjectUtil.SetGobjActive(this.mInfo_ItemBoxMsg.rootObject, true);

        UIEventListener.Get(this.mInfo_ItemBoxMsg.yesButton).onClick = new UIEventListener.VoidDelegate(handlers.OnYes);

        UIEventListener.Get(this.mInfo_ItemBoxMsg.noButton).onClick = new UIEventListener.VoidDelegate(handlers.OnNo);

    }



    /// <summary>
    /// Updates the seconds label only while the prompt is visible. The double is printed as is, so
    /// 7.0 shows as "7".
    /// </summary>
    private void TipUseItemMsg_ChangeSec(double Sec)

    {

        if (!this.mInfo_ItemBoxMsg.rootObject.activeSelf)

            return;

        this.mInfo_ItemBoxMsg.secCount.text = Sec.ToString() + GFunction.GetCommStr(111003);

    }



    /// <summary>
    /// Layout 1 hides the second line and the seconds label and sets the main message y to 285.
    /// Layout 2 shows both and moves the message down to 160. Other values change nothing.
    /// </summary>
    private void TipUseItemMsg_ControlLKind(byte kind, UI_Battle.ItemBoxMsgInfo Boxobject)

    {

        switch (kind)

        {

            case 1:

                GameObjectUtil.SetGobjActive(Boxobject.contentMsg2.gameObject, false);

                GameObjectUtil.SetGobjActive(Boxobject.secCount.gameObject, false);

                TransformUtil.SetLocalPositionY(Boxobject.contentMsg.gameObject.transform, 285f);

                break;

            case 2:

                GameObjectUtil.SetGobjActive(Boxobject.contentMsg2.gameObject, true);

                GameObjectUtil.SetGobjActive(Boxobject.secCount.gameObject, true);

                TransformUtil.SetLocalPositionY(Boxobject.contentMsg.gameObject.transform, 160f);

                break;

        }

    }



    private void ChatWindowOpen(GameObject obj)

    {

        // The window will not open in state 0 or in the choose state. Closing has no such check.
        if (this.BattleState == 0 || this.BattleState == UI_Battle.BattleControlState.Choose_State)

            return;

        GameObjectUtil.SetGobjActive(this.mChatWindowObj, true);

    }



    private void ChatWindowClose(GameObject obj)

    {

        GameObjectUtil.SetGobjActive(this.mChatWindowObj, false);

    }



    private void ClickChatPicture(ushort picID)

    {

        ConnectBattle.sendBattleChat(picID);

        // The window closes right after the sticker is sent, so each opening sends at most one
        // sticker.
        this.ChatWindowClose(null);

    }



    private void ShowChatStart(int objIdx, int colorKind, string name, int picID)

    {

        // Stamps the show start time for this slot, replacing any earlier stamp.
        this.mChatShowTime[objIdx] = GFunction.GetRealTimeTotalSecs();

        UITexture childComponentByName1 = ComponentUtil.GetChildComponentByName<UITexture>(GameObjectUtil.FindChildGameObjectByName(this.mChatShowObj[objIdx], "UI_BattleChat"), "chatpicture");

        UILabel childComponentByName2 = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(this.mChatShowObj[objIdx], "UI_InGame_Top"), "text2");

        // Each child is looked up by name. If it is missing, that part is skipped, but the bubble
        // is still shown.
        if (childComponentByName1 != null)

            CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(childComponentByName1, GFunction.GetStickerName(picID)), false);

        if (childComponentByName2 != null)

            childComponentByName2.text = "[" + BattleConst.CONNECT_COLOR[colorKind] + name + "]";

        GameObjectUtil.SetGobjActive(this.mChatShowObj[objIdx], true);

    }



    private void ShowChatEnd(int objIdx)

    {

        // An empty queue ends the bubble: time reset to 0 and the object hidden. Otherwise the
        // next queued entry replaces it in place.
        if (this.mChatQueue[objIdx].Count <= 0)

        {

            this.mChatShowTime[objIdx] = 0.0;

            GameObjectUtil.SetGobjActive(this.mChatShowObj[objIdx], false);

        }

        else

        {

            UI_Battle.ChatPictureData chatEntry = this.mChatQueue[objIdx].Dequeue();

            this.ShowChatStart(objIdx, chatEntry.colorKind, chatEntry.name, chatEntry.picID);

        }

    }



    private void UIport_CloseAllInfo()

    {

        GameObjectUtil.SetGobjActive(this.mInfo_Change, false);

        GameObjectUtil.SetGobjActive(this.mInfo_OverRound, false);

        GameObjectUtil.SetGobjActive(this.mMenu1_Object, false);

        GameObjectUtil.SetGobjActive(this.mMenu2_Object, false);

        this.ChatWindowClose(null);

    }



    private void PrintBigAttackFinish()

    {

        // The big attack pieces are hidden before their parent.
        for (int index = 0; index < this.mBigAttack_Object.Length; ++index)

            GameObjectUtil.SetGobjActive(this.mBigAttack_Object[index], false);



        GameObjectUtil.SetGobjActive(this.mBigAttackParent, false);

    }


    /// <summary>
    /// The answers of one TipUseItemMsg_Open prompt: each closes the prompt and its countdown,
    /// then runs the caller's action.
    /// </summary>
    private sealed class ItemMsgHandlers
    {
        public System.Action connectCloseFunction;

        public System.Action yesFunction;

        public System.Action noFunction;

        public UI_Battle owner;

        // The countdown of kind 21 ran out.
        public void OnConnectClose21()
        {
            if (this.connectCloseFunction != null)
                this.connectCloseFunction();
        }

        // The countdown of kind 22 ran out.
        public void OnConnectClose22()
        {
            if (this.connectCloseFunction != null)
                this.connectCloseFunction();
        }

        public void OnYes(GameObject go)
        {
            // Closing first matters: the caller's action may open a new prompt, and running Close
            // after it would hide that prompt and clear its countdown.
            this.Close();
            if (this.yesFunction != null)
                this.yesFunction();
        }

        public void OnNo(GameObject go)
        {
            this.Close();
            if (this.noFunction != null)
                this.noFunction();
        }

        private void Close()
        {
            // Clears the run flag and timeout action that the countdown kinds set, along with
            // hiding the box, so a closed prompt cannot time out later.
            this.owner.mItemUseMsgTimeRunSwi = false;
            this.owner.mCloseFunction_Connect = null;
            GameObjectUtil.SetGobjActive(this.owner.mInfo_ItemBoxMsg.rootObject, false);
        }
    }
}

/// <summary> UI string ids (GFunction.GetUIStr) the battle screen names. </summary>
public static class etUIStr
{
    // The held-count label, next to 1031-1033 for cards, weapons and equipment.
    public const int GetItem = 1034;
}
