/*
 * Shows the ten slots of the player's active battle team and lets the player either drag one slot
 * onto another to swap them, or, in item mode, pick a member to use a bag item on.
 * OpenChangeMember copies the team from GData into SlotSnapshot values, and BoxDataUpdate draws
 * each snapshot into its slot box. Swaps change only those copies and the friend and leader
 * indexes until SureOnClick sends them to the server. In item mode, OnClickBox leads to
 * SendUseItem, and ReceiveUseItem then refreshes the chosen member. OnLoadComplete must run first,
 * because it builds the arrays and wires the box events that everything else indexes.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// The fields below are found or allocated once in OnLoadComplete and reused every time the panel
/// opens.
/// </summary>
public class UI_TeamChange : UISingleton<UI_TeamChange>
{
    private GameObject mInfo_Change;
    /// <summary>
    /// Slot boxes by slot index 0 to 9; the child's name is its index, which OnPressBox and
    /// OnClickBox parse back.
    /// </summary>
    private GameObject[] mBattleTeamAy;
    /// <summary>
    /// Working copy of the team that drags swap in place; nothing is written back to GData here,
    /// only sent by SureOnClick.
    /// </summary>
    private SlotSnapshot[] mTeamDataAy;
    private GameObject mObjBtnSure;
    private GameObject mObjBtnClose;
    /// <summary>
    /// Floating copy of a head texture that follows the pointer while a slot is dragged.
    /// </summary>
    private GameObject mDragMainPicture;
    private GameObject mChooseMaskParent;
    /// <summary>
    /// An active mask marks a slot that cannot take the current drop or item; OnClickBox reads
    /// activeInHierarchy to refuse a click.
    /// </summary>
    private GameObject[] mChooseMaskAy;
    private GameObject mUseIconParent;
    private GameObject[] mUseIconAy;
    private Transform mMoveTrans;
    private UISprite mImgBlackBack;

    /// <summary>
    /// Slot of the borrowed friend card; it follows the friend through swaps and also shifts the
    /// target position sent by SendUseItem.
    /// </summary>
    private int mFriendIdx;
    private int mLeaderIdx;
    /// <summary>
    /// Set only after a completed swap; while false, the confirm button just closes without
    /// sending.
    /// </summary>
    private bool mChanged;

    // 換隊用來隱藏關閉按鈕
    private int mUIMode; //0:原本 1:獎勵道具使用

    private int mUseItemIdx; //原始Item Index位置
    /// <summary>
    /// Captured in OpenUI so later checks can tell whether the bag slot still holds the same entry.
    /// </summary>
    private int mUseItemParseIdx;//原始ParseIdx
    private UInt16 mUseItemID;//原始ItemID
    /// <summary>
    /// Set by OnClickBox before sending and read again by UseItem when the server answers.
    /// </summary>
    private int mUseMemberIdx; //使用人的Idx


    /// <summary>
    /// Display data for one slot; copied by value, so a swap moves all fields, including the friend
    /// and leader flags, together.
    /// </summary>
    private struct SlotSnapshot
    {
        public int Index;
        public UInt16 CardId;
        public float Life_Now;
        public float Life_Max;
        public bool IsNpc;
        public bool IsLeader;
        public byte Class;
        public UInt16 NpcId;

        /// <summary>
        /// Builds an empty slot with Index -1 and life 1 of 1; friend slots keep that life, so
        /// BoxDataUpdate never marks them dead.
        /// </summary>
        public SlotSnapshot(bool boolFlag)
        {
            CardId = 0;
            Index = -1;
            Life_Now = 1;
            Life_Max = 1;
            IsNpc = false;
            IsLeader = false;
            Class = 0;
            NpcId = 0;
        }
    }
    //--------
    //開啟換隊視窗
    private void OpenChangeMember(GameObject AA)
    {
        int myIndex = -1;
        TCharacterData char_data;

        // Copied from the active team so that swaps can move them without touching GData until the
        // server accepts.
        mFriendIdx = GData.BattleTeam[GData.mRoleData.BattleTeamUse].friendIdx;
        mLeaderIdx = GData.BattleTeam[GData.mRoleData.BattleTeamUse].leaderIdx;

        // A charIdx of -1 is an empty slot: its snapshot keeps Index -1 and is cleared when drawn.
        for (int i = 0; i < 10; i++)
        {
            myIndex = GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[i];

            mTeamDataAy[i] = new SlotSnapshot(true);
            mTeamDataAy[i].Index = myIndex;

            if (myIndex == -1)
                continue;

            // Friend and leader are decided by slot position in the stored team, not by the
            // character.
            mTeamDataAy[i].IsNpc = i == GData.BattleTeam[GData.mRoleData.BattleTeamUse].friendIdx;
            mTeamDataAy[i].IsLeader = i == GData.BattleTeam[GData.mRoleData.BattleTeamUse].leaderIdx;

            //夥伴使用借用的卡片
            if (mTeamDataAy[i].IsNpc)
            {
                // The friend slot uses the borrowed card ID and skips the character lookup, so its
                // life and NpcId stay at the defaults.
                mTeamDataAy[i].CardId = GData.mTeamUseFriendCardID;
                mTeamDataAy[i].Class = (byte)GFunction.GetBattleCharData(GData.mTeamUseFriendCardID).occuType;
                continue;
            }

            char_data = GFunction.FindCharacterByIndex(myIndex);

            mTeamDataAy[i].CardId = (UInt16)char_data.CardID;
            // Current life comes from the character record and the maximum from its battle data; 3
            // of 5 is drawn as "3", a separator, then "5".
            mTeamDataAy[i].Life_Now = (byte)char_data.life;
            mTeamDataAy[i].Life_Max = char_data.BattleData().lifeVal;
            mTeamDataAy[i].Class = (byte)char_data.BattleData().occuType;
            mTeamDataAy[i].NpcId = (UInt16)char_data.BattleData().npcID;
        }

        // Draws all ten slots, including clearing the empty ones.
        for (int i = 0; i < mTeamDataAy.Length; i++)
            BoxDataUpdate(mBattleTeamAy[i], mTeamDataAy[i]);

        // Item mode then shows masks and use icons per member; team-change mode hides every mask.
        if (mUIMode != 0) //獎勵使用時需隱藏關閉按鈕
        {
            GameObjectUtil.SetGobjActive(mObjBtnClose, false);
            MemberUseItemMask();
        }
        else
        {
            GameObjectUtil.SetGobjActive(mObjBtnClose, true);
            MemberChooseMask();
        }

        // Slides the panel in; TweenClose and TweenReOpenClose are the matching slide-outs.
        TweenOpen();
    }
    //--------
    //清除某個BOX的資料
    private void BoxDataClean(GameObject CharacterBox)
    {
        // Resets the same children that BoxDataUpdate fills: head texture, fill bar, info label,
        // the child shown at zero life, and the class icon's sprite.
        GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348)).GetComponent<UITexture>().mainTexture = null;
        GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17180)).GetComponent<UISprite>().fillAmount = 0f;
        GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(23434)).GetComponent<UILabel>().text = string.Empty;
        GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17196)), false);
        GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9324)).GetComponent<UISprite>().spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(3886);
    }
    //--------
    //更新某個BOX的資料至畫面上
    private void BoxDataUpdate(GameObject CharacterBox, SlotSnapshot Character)
    {
        UILabel infoLabelTmp;
        GameObject objClassIconTmp;

        // An empty slot is cleared instead of drawn.
        if (Character.Index == -1)
        {
            BoxDataClean(CharacterBox);
            return;
        }

        GTextureSys.SetCharHeadTexEX(GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348)).GetComponent<UITexture>(), Character.CardId);

        infoLabelTmp = GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(23434)).GetComponent<UILabel>();

        // Friend slots and cards whose NpcId is 10001 show no life text at all.
        if (Character.IsNpc || Character.NpcId == 10001)
            infoLabelTmp.text = string.Empty;
        else
        {
            // Checks run in this order, so 1 of 1 gets the LIFE_1 colours, 3 of 5 gets the
            // not-full colours and 5 of 5 the full colours.
            if (Character.Life_Now <= 1)
            {
                infoLabelTmp.color = GConst.LIFE_1_CLR;
                infoLabelTmp.effectColor = GConst.LIFE_1_EFFCLR;
            }
            else if (Character.Life_Now < Character.Life_Max)
            {
                infoLabelTmp.color = GConst.LIFE_NOTFULL_CLR;
                infoLabelTmp.effectColor = GConst.LIFE_NOTFULL_EFFCLR;
            }
            else
            {
                infoLabelTmp.color = GConst.LIFE_FULL_CLR;
                infoLabelTmp.effectColor = GConst.LIFE_FULL_EFFCLR;
            }

            infoLabelTmp.text = Character.Life_Now.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1760) + Character.Life_Max;
        }

        objClassIconTmp = GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9324));

        // The class icon child is checked for null before its sprite is set.
        if (objClassIconTmp != null)
            objClassIconTmp.GetComponent<UISprite>().spriteName = GFunction.GetProfessionPic(Character.Class);

        // The fill bar is either empty or full, not proportional; zero life also shows the extra
        // child.
        if (Character.Life_Now <= 0f)
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17196)), true);
            GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17180)).GetComponent<UISprite>().fillAmount = 0f;
        }
        else
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17196)), false);
            GameObjectUtil.FindChildGameObjectByName(CharacterBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17180)).GetComponent<UISprite>().fillAmount = 1f;
        }
    }
    //--------
    //選擇隊伍
    private byte CheckBattleSup(int MemberIndex)
    {
        // Returns 0 below BattleConst.MAX_PEOPLE_NUM and 1 otherwise; OnPressBox treats 1 as a
        // support slot.
        if (MemberIndex < (byte)BattleConst.MAX_PEOPLE_NUM)
            return 0;
        else
            return 1;
    }
    //--------
    //建立選擇遮罩
    private void MemberChooseMask(List<byte> member = null)
    {
        //隱藏使用道具icon
        GameObjectUtil.SetGobjActive(mUseIconParent, false);

        // A null list hides the whole mask layer; a list shows a mask on exactly the listed
        // indexes, so {6,7,8,9} masks the last four slots.
        if (member == null)
            GameObjectUtil.SetGobjActive(mChooseMaskParent, false);
        else
        {
            GameObjectUtil.SetGobjActive(mChooseMaskParent, true);

            for (int i = 0; i < mChooseMaskAy.Length; i++)
            {
                if (member.Contains((byte)i))
                    GameObjectUtil.SetGobjActive(mChooseMaskAy[i], true);
                else
                    GameObjectUtil.SetGobjActive(mChooseMaskAy[i], false);
            }
        }
    }
    //--------
    //指定某一人產生遮罩
    private void MemberChooseMask(int memberIdx, bool isShow = false)
    {
        // Index -1 hides the layer, an index outside the array is ignored, and any other index
        // turns the layer on even when isShow is false.
        if (memberIdx == -1)
            GameObjectUtil.SetGobjActive(mChooseMaskParent, false);
        else if (GFunction.ChkIdxInAyRange(memberIdx, mChooseMaskAy))
        {
            GameObjectUtil.SetGobjActive(mChooseMaskParent, true);
            GameObjectUtil.SetGobjActive(mChooseMaskAy[memberIdx], isShow);
        }
    }
    //--------
    //指定某一人使用道具隱藏Mask
    private void MemberUseItemMask()
    {
        TItemData tmp_data = new TItemData();
        TSpItem sp_item = new TSpItem();
        bool showflag = false;

        // Outside item mode every mask and use icon is hidden.
        if (mUIMode != 1)
        { //非獎勵使用模式則直接隱藏
            MemberChooseMask();
            return;
        }

        if (!(GFunction.ChkIdxInList(mUseItemIdx, GData.PlayerItemBag)))
        { //道具有誤則直接隱藏
            MemberChooseMask();
            return;
        }

        // The parent must be active for any single use icon to appear.
        GameObjectUtil.SetGobjActive(mUseIconParent, true);//icon總prefab要為true

        tmp_data = GData.PlayerItemBag[mUseItemIdx];
        // The item's skill effect is read once and tested against every slot.
        sp_item = GFunction.GetSpItemData(tmp_data.ItemId);

        // 檢查該被使用道具的誰可以用
        for (int memIdx = 0; memIdx < mTeamDataAy.Length; memIdx++)
        {

            //使用遮罩Mask(不能使用)
            showflag = ChkUseItemMask(memIdx, sp_item.skillEffID);
            // Each slot ends with either its mask or its use icon shown, never both.
            MemberChooseMask(memIdx, showflag);

            //使用icon(可使用)
            GameObjectUtil.SetGobjActive(mUseIconAy[memIdx], !showflag);
        }
    }
    //--------
    //指定某一人使用道具隱藏Mask
    private void MemberUseItemMask(int memberIdx)
    {
        TSpItem sp_item_tmp = new TSpItem();
        bool showflag;

        if (mUIMode != 1)
        { //非獎勵使用模式則不處理
            return;
        }

        // Reads the item by the ID SendUseItem stored when sending rather than through the bag
        // slot.
        sp_item_tmp = GFunction.GetSpItemData(mUseItemID);

        showflag = ChkUseItemMask(memberIdx, sp_item_tmp.skillEffID);

        MemberChooseMask(memberIdx, showflag);
        GameObjectUtil.SetGobjActive(mUseIconAy[memberIdx], !showflag);
    }
    //--------
    //確認需覆蓋遮罩(不能使用)
    private bool ChkUseItemMask(int memberIdx, UInt16 skillEffID)
    {
        UInt16 SkillEffID = 0;

        // An index outside the team array gets no mask.
        if (!(GFunction.ChkIdxInAyRange(memberIdx, mTeamDataAy)))
            return false;

        // Friend slots and empty slots are always masked.
        if (mTeamDataAy[memberIdx].IsNpc)
            return true;
        else if (mTeamDataAy[memberIdx].Index == -1)
            return true;
        else
            SkillEffID = skillEffID;

        // For skill effect 2001 a member at full life is masked, so 5 of 5 is blocked and 4 of 5
        // is allowed; any other effect leaves every filled non-friend slot usable.
        if (SkillEffID == 2001)
        {
            if (mTeamDataAy[memberIdx].Life_Now >= mTeamDataAy[memberIdx].Life_Max)
                return true;
        }

        return false;
    }
    //--------
    //切換為TweenAni
    private void TweenOpen()
    {
        // Moves the panel to its local origin over 0.2 seconds and fades the dark backdrop to 0.4
        // alpha.
        DOTweentUtil.LocalMove(mMoveTrans, new Vector3(0f, 0f, 0f), 0.2f, Ease.OutSine, null);
        DOTweentUtil.FadeAlpha(mImgBlackBack, 0.4f, 0.2f, 0f, Ease.Linear, null);
    }
    //--------
    //關閉TweenAni
    private void TweenClose()
    {
        // Slides the panel 800 units to the right and clears the backdrop; TweenCloseEnd runs when
        // the move finishes.
        DOTweentUtil.LocalMove(mMoveTrans, new Vector3(800f, 0f, 0f), 0.2f, Ease.InSine, TweenCloseEnd);
        DOTweentUtil.FadeAlpha(mImgBlackBack, 0f, 0.2f, 0f, Ease.Linear, null);
    }
    //-----
    //關閉視窗
    private void TweenCloseEnd()
    {
        // Hides the panel and releases the lock on UI_Explore.
        Show(false);
        MonoSingleton<UI_Explore>.Inst.UnLock();
    }
    //--------
    //TweenCloseReOpen
    private void TweenReOpenClose()
    {
        // Same slide-out as TweenClose, but its end callback rebuilds the panel from GData and
        // slides it back in instead of hiding.
        DOTweentUtil.LocalMove(mMoveTrans, new Vector3(800f, 0f, 0f), 0.2f, Ease.InSine, TweenReOpenCloseEnd);
        DOTweentUtil.FadeAlpha(mImgBlackBack, 0f, 0.2f, 0f, Ease.Linear, null);
    }
    //-----
    //先關閉視窗 再重開視窗
    private void TweenReOpenCloseEnd()
    {
        OpenChangeMember(null);
    }
    //-----
    //OnClickBox=>sendGetItem
    private void SendUseItem()
    {
        int parseIdx;
        PacketData SendPacket;
        TItemData itemTmp = new TItemData();

        //Info
        if (!(GFunction.ChkIdxInList(mUseItemIdx, GData.PlayerItemBag)))
            return;

        itemTmp = GData.PlayerItemBag[mUseItemIdx];
        // The entry's Index is the card-bag position that GetCardBagOrder and GetCardBagIndex
        // split into two bytes.
        parseIdx = (int)itemTmp.Index;

        //Error
        if (parseIdx == -1)
            return;
        else if (parseIdx != mUseItemParseIdx)
            return;

        //SendData
        SendPacket = new PacketData();
        // Packet layout: bag order byte, bag index byte, UInt16 item ID, UInt32 target position,
        // sent as message 7,7.
        SendPacket.Push((byte)(GFunction.GetCardBagOrder(parseIdx)));
        SendPacket.Push((byte)(GFunction.GetCardBagIndex(parseIdx)));
        mUseItemID = (UInt16)itemTmp.ItemId;
        SendPacket.Push((UInt16)mUseItemID);//道具ID
        // With the friend at slot 3, member 1 is sent as 2 and member 5 as 5; the friend slot
        // itself is always masked.
        SendPacket.Push((UInt32)(mFriendIdx >= mUseMemberIdx ? mUseMemberIdx + 1 : mUseMemberIdx));//夥伴位置
        SendPacket.SendMsg((byte)7, (byte)7, false);

        // Waits for the server's answer to the same message pair.
        GData.mSODSocket.StartWaitServer((byte)7, (byte)7);
    }
    //--------
    //使用道具
    private void UseItem()
    {
        TCharacterData tTmp_Character;
        SlotSnapshot tTmp; //存放換隊前暫存資訊

        // Runs after the server accepted the item; friend slots are left alone.
        tTmp = mTeamDataAy[mUseMemberIdx];

        if (tTmp.IsNpc) //Npc則返回
            return;

        // Life is reloaded from the character record, since the item changed it on the server
        // side.
        tTmp_Character = GFunction.FindCharacterByIndex(mTeamDataAy[mUseMemberIdx].Index);
        mTeamDataAy[mUseMemberIdx].Life_Now = (byte)tTmp_Character.life;
        // Re-checks the mask first, so with effect 2001 a member healed to full becomes masked.
        MemberUseItemMask(mUseMemberIdx);
        BoxDataUpdate(mBattleTeamAy[mUseMemberIdx], mTeamDataAy[mUseMemberIdx]);
        // Plays an effect on the member's head texture, offset 58 units down.
        EffectManager.PlayEft(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1168), GameObjectUtil.FindChildGameObjectByName(mBattleTeamAy[mUseMemberIdx], X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348)), 0f, -58f);
    }

    //點擊確定鈕事件
    private void SureOnClick(GameObject AA)
    {
        PacketData _logTmp = new PacketData();
        byte orderByte;
        byte infoByte;
        UInt16 infoUint16;
        int charIdx;
        int ptr_Tmp;

        // Sends only after at least one swap in team-change mode; otherwise the confirm button
        // behaves as a successful close.
        if (mChanged && mUIMode == 0)
        {
            //交換隊長還有隊伍
            _logTmp.Push((byte)1);
            // Header: command 1, then team number, friend slot and leader slot, all made
            // one-based; team 0, friend 2 and leader 0 give 1, 1, 3, 1.
            _logTmp.Push((byte)(GData.mRoleData.BattleTeamUse + 1));
            _logTmp.Push((byte)(mFriendIdx + 1));
            _logTmp.Push((byte)(mLeaderIdx + 1));

            // One entry follows per non-friend slot, so nine entries when the team has a friend
            // and ten when it has none.
            for (ptr_Tmp = 0; ptr_Tmp < mTeamDataAy.Length; ptr_Tmp++)
            {
                //夥伴不送出
                if (mTeamDataAy[ptr_Tmp].IsNpc)
                    continue;

                charIdx = mTeamDataAy[ptr_Tmp].Index;

                // An empty slot is sent as three zeros.
                if (charIdx != -1)
                {
                    orderByte = GFunction.GetCardBagOrder(charIdx);
                    infoByte = GFunction.GetCardBagIndex(charIdx);
                    infoUint16 = mTeamDataAy[ptr_Tmp].CardId;
                }
                else
                {
                    orderByte = 0;
                    infoByte = 0;
                    infoUint16 = 0;
                }

                _logTmp.Push((byte)orderByte);
                _logTmp.Push((byte)infoByte);
                _logTmp.Push((UInt16)infoUint16);
            }
            // Sent as message 5,1; the packet is also passed to StartWaitServer.
            _logTmp.SendMsg((byte)5, (byte)1, false);
            GData.mSODSocket.StartWaitServer((byte)5, (byte)1, _logTmp, null);
        }
        else
            ReceiveTeamChange(true);
    }
    //--------
    //關閉視窗
    private void CloseOnClick(GameObject Object)
    {
        // Closing without confirming discards swaps, because mTeamDataAy is rebuilt from GData on
        // the next open.
        TweenClose();
    }
    //--------
    //接收選擇兩人後按下
    private void OnClickBox(GameObject changeObject)
    {
        int chooseTmp;
        TItemData tmp_data = new TItemData();

        // Only item mode reacts to a click; team changes use press and release instead.
        if (mUIMode == 1)
        {
            // The clicked box's name is its slot index.
            chooseTmp = StringUtil.ToInt(changeObject.name);

            //不能使用或道具有誤
            if (mChooseMaskAy[chooseTmp].activeInHierarchy
                || !(GFunction.ChkIdxInList(mUseItemIdx, GData.PlayerItemBag))
                || mUseItemParseIdx != GData.PlayerItemBag[mUseItemIdx].Index)
            {
                MonoSingleton<AudioSys>.Inst.PlaySound(4);
                return;
            }

            tmp_data = GData.PlayerItemBag[mUseItemIdx];

            //出錯或MAX
            if ((UInt16)tmp_data.ItemCount <= 0)
            {
                MonoSingleton<AudioSys>.Inst.PlaySound(4);
                return;
            }

            // Remembered so that UseItem knows whom to refresh when the answer arrives.
            mUseMemberIdx = chooseTmp;
            SendUseItem();
        }
    }
    //--------
    //接收選擇兩人後按下
    private void OnPressBox(GameObject changeObject, bool onPress)
    {
        int chooseFirst;
        int chooseSecond;
        List<byte> memberObj;
        int memIdx;
        RaycastHit rayData;
        Vector3 CameraPos;
        SlotSnapshot tTmp;

        //獎勵使用模式不能換隊
        if (mUIMode == 1)
            return;

        // Both press and release arrive with the box where the press started.
        chooseFirst = StringUtil.ToInt(changeObject.name);

        //第一位無效則不處理
        if (mTeamDataAy[chooseFirst].Index == -1)
        {
            // An empty slot cannot start a drag.
            return;
        }

        if (onPress)
        {
            //拖曳照片設定
            GameObjectUtil.SetGobjActive(mDragMainPicture, true);
            // The drag picture is placed under the pointer and given the slot's head texture
            // before the box is cleared.
            mDragMainPicture.transform.position = NGUIUtil.CameraFor2DUI.ScreenToWorldPoint(Input.mousePosition);
            mDragMainPicture.GetComponent<UITexture>().mainTexture = GameObjectUtil.FindChildGameObjectByName(changeObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348)).GetComponent<UITexture>().mainTexture;
            //拖曳中原位置清空
            BoxDataClean(changeObject);

            //提示不能放置的位置
            if (mTeamDataAy[chooseFirst].IsNpc || mTeamDataAy[chooseFirst].IsLeader)
            {
                //夥伴與隊長不能放到支援位置
                memberObj = new List<byte>();
                // Slots 6 to 9 are masked as targets for a friend or leader.
                memberObj.Add((byte)6);
                memberObj.Add((byte)7);
                memberObj.Add((byte)8);
                memberObj.Add((byte)9);
                MemberChooseMask(memberObj);
            }
            else if (chooseFirst >= 6)
            {
                //支援位置不能與夥伴及隊長交換
                memberObj = new List<byte>();

                for (memIdx = 0; memIdx < mTeamDataAy.Length; memIdx++)
                {
                    if (mTeamDataAy[memIdx].IsNpc || mTeamDataAy[memIdx].IsLeader)
                        memberObj.Add((byte)memIdx);
                }

                MemberChooseMask(memberObj);
            }
            return; //不再執行 直到滑鼠放開
        }

        //滑鼠放開做的事情
        MemberChooseMask();
        GameObjectUtil.SetGobjActive(mDragMainPicture, false);

        //新增一個射線
        CameraPos = NGUIUtil.CameraFor2DUI.ScreenToWorldPoint(Input.mousePosition);
        CameraPos.z = -5f;//讓raycast從前面穿過去
        // Casts along +z to find the box under the pointer.
        Physics.Raycast(CameraPos, Vector3.forward, out rayData);

        // A miss, or a hit outside the slot-box parent, redraws the origin box that was cleared on
        // press.
        if (rayData.collider == null
            || rayData.collider.transform.parent.name != X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16494))
        {
            BoxDataUpdate(mBattleTeamAy[chooseFirst], mTeamDataAy[chooseFirst]);
            return;
        }

        // The target box's name is its slot index.
        chooseSecond = StringUtil.ToInt(rayData.collider.name);

        //放回原位或夥伴、隊長與支援位置交換則還原
        if (chooseFirst == chooseSecond
            || (mTeamDataAy[chooseFirst].IsNpc && CheckBattleSup(chooseSecond) == 1)
            || (CheckBattleSup(chooseFirst) == 1 && mTeamDataAy[chooseSecond].IsNpc)
            || (mTeamDataAy[chooseFirst].IsLeader && CheckBattleSup(chooseSecond) == 1)
            || (CheckBattleSup(chooseFirst) == 1 && mTeamDataAy[chooseSecond].IsLeader))
        {
            BoxDataUpdate(mBattleTeamAy[chooseFirst], mTeamDataAy[chooseFirst]);
            return;
        }

        // Plays sound 1 before the two slots are swapped.
        MonoSingleton<AudioSys>.Inst.PlaySound(1);

        //兩人交換
        tTmp = mTeamDataAy[chooseFirst];
        mTeamDataAy[chooseFirst] = mTeamDataAy[chooseSecond];
        mTeamDataAy[chooseSecond] = tTmp;

        //更新夥伴位置
        if (mTeamDataAy[chooseFirst].IsNpc)
            mFriendIdx = chooseFirst;
        if (mTeamDataAy[chooseSecond].IsNpc)
            mFriendIdx = chooseSecond;

        //更新隊長位置
        if (mTeamDataAy[chooseFirst].IsLeader)
            mLeaderIdx = chooseFirst;
        if (mTeamDataAy[chooseSecond].IsLeader)
            mLeaderIdx = chooseSecond;

        // Both boxes are redrawn; the origin was cleared during the drag.
        BoxDataUpdate(mBattleTeamAy[chooseFirst], mTeamDataAy[chooseFirst]);
        BoxDataUpdate(mBattleTeamAy[chooseSecond], mTeamDataAy[chooseSecond]);

        // Marks the team as changed so SureOnClick will send it.
        mChanged = true;
    }

    //拖曳中動作
    private void OnDrag(GameObject changeObject, Vector2 dragPos)
    {
        // Follows the pointer directly; the drag delta is not used.
        mDragMainPicture.transform.position = NGUIUtil.CameraFor2DUI.ScreenToWorldPoint(Input.mousePosition);
    }

    // The look-ups that the screen's prefab made, by the fields' names; a slot box, a choose mask and a
    // use icon are named by their slot index, as OnPressBox and OnClickBox read them, and the boxes
    // stand under the parent that the drop's raycast checks.
    protected override void OnLoadComplete()
    {
        GameObject boxParent;

        mInfo_Change = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Info_Change");
        mObjBtnSure = GameObjectUtil.FindChildGameObjectByName(mInfo_Change, "ObjBtnSure");
        mObjBtnClose = GameObjectUtil.FindChildGameObjectByName(mInfo_Change, "ObjBtnClose");
        mDragMainPicture = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "DragMainPicture");
        mChooseMaskParent = GameObjectUtil.FindChildGameObjectByName(mInfo_Change, "ChooseMaskParent");
        mUseIconParent = GameObjectUtil.FindChildGameObjectByName(mInfo_Change, "UseIconParent");
        mMoveTrans = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "MoveTrans").transform;
        mImgBlackBack = ComponentUtil.GetChildComponentByName<UISprite>(base.gameObject, "ImgBlackBack");
        // Found by the same name that OnPressBox compares against the raycast hit's parent.
        boxParent = GameObjectUtil.FindChildGameObjectByName(mInfo_Change, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16494));

        // Each parent must have children named 0 to 9, matching these ten indexes.
        mTeamDataAy = new SlotSnapshot[10];
        mBattleTeamAy = new GameObject[10];
        mChooseMaskAy = new GameObject[10];
        mUseIconAy = new GameObject[10];

        for (int i = 0; i < 10; i++)
        {
            mBattleTeamAy[i] = boxParent.transform.Find(i.ToString()).gameObject;
            mChooseMaskAy[i] = mChooseMaskParent.transform.Find(i.ToString()).gameObject;
            mUseIconAy[i] = mUseIconParent.transform.Find(i.ToString()).gameObject;

            // Every box routes its press, drag and click to this class.
            UIEventListener.Get(mBattleTeamAy[i]).onPress = new UIEventListener.BoolDelegate(OnPressBox);
            UIEventListener.Get(mBattleTeamAy[i]).onDrag = new UIEventListener.VectorDelegate(OnDrag);
            UIEventListener.Get(mBattleTeamAy[i]).onClick = new UIEventListener.VoidDelegate(OnClickBox);
        }

        UIEventListener.Get(mObjBtnSure).onClick = new UIEventListener.VoidDelegate(SureOnClick);
        UIEventListener.Get(mObjBtnClose).onClick = new UIEventListener.VoidDelegate(CloseOnClick);
        // Stays hidden until a press starts a drag.
        GameObjectUtil.SetGobjActive(mDragMainPicture, false);
    }

    //顯示前清空
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // Each show starts with no pending change and a fresh copy of the team; hiding does
            // nothing here.
            mChanged = false;
            OpenChangeMember(null);
        }
    }
    //--------
    //--Interface
    //--------
    //開啟會調用更新資訊
    public void ReOpen()
    {
        // Slides out, then rebuilds from GData and slides back in.
        TweenReOpenClose();
    }
    //開啟
    public void OpenUI(int uiMode, int praVal = -1)
    {
        // Mode 0 is team change and mode 1 is item use; praVal is a bag index, -1 when no item is
        // given.
        mUIMode = uiMode;
        mUseItemIdx = praVal;

        if (mUseItemIdx != -1 && GFunction.ChkIdxInList(mUseItemIdx, GData.PlayerItemBag))
        {
            TItemData tmp_data = GData.PlayerItemBag[mUseItemIdx];
            // Kept so that OnClickBox and SendUseItem can detect a changed bag slot.
            mUseItemParseIdx = (int)tmp_data.Index;
        }

        Show(true);
    }
    //--------
    //接收換隊回應
    public void ReceiveTeamChange(bool aRes)
    {
        // Success closes the panel; failure shows a message and leaves the panel and its swaps
        // open.
        if (aRes)
            TweenClose();
        else
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(58826));
    }
    //--------
    //接收使用道具回應
    public void ReceiveUseItem(bool aRes)
    {
        // Success refreshes the chosen member through UseItem; failure shows a message.
        if (aRes)
            UseItem();
        else
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(58870));
    }
}
