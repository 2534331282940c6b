/*
 * Runs the explore-setting screen's swipeable team list and its character and item slots.
 * OnDragTeam adds each horizontal drag step to mDragMoveCount and shifts the list by half of that
 * step. DragTeamEnd then reads that total to snap to the previous, next or current team, tweens
 * the list there, and refreshes team data, icons and buttons when the tween ends. mIsTeamMoving
 * blocks new drags while a snap tween runs. Slot clicks read a 1-based slot number from the part
 * of the object's name after '_' and open character info, the item bag, or an item drag.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class UI_ExploreSetting : UISingleton<UI_ExploreSetting>
{
    void DragTeamEnd()
    {
        if (mIsTeamMoving)
            return;

        // Set before the tween starts and cleared only in its completion callback, so drags and a
        // second snap are ignored until the list settles.
        mIsTeamMoving = true;

        int prev = 0;
        float moveDis = 0;
        var trans = mTeamList.transform;
        GameObject abtn = null;
        bool isresetpos = false;

        #region 좌우 버튼 셋 
        // A positive total beyond the threshold means the list was pulled right, so the target is
        // the previous team. When the target index is 4, the distance comes from the slot one step
        // left of the current team, which is where OnDragTeam placed that object, not from a
        // stored position.
        if (mDragMoveCount > DRAG_TEAM_MOVECOUNT)
        {
            prev = CheckTeamNumber(mNowTeamNumber - 1);
            if (prev == 4)
                moveDis = (mNowTeamNumber - 1) * TEAM_OBJ_SPACING;
            else
            {
                Vector3 temp = mTeam[prev].teamObj.transform.localPosition;
                moveDis = temp.x;
            }
            abtn = mSwitchTeamLBtn;
        }
        else if (mDragMoveCount < -DRAG_TEAM_MOVECOUNT)
        {
            // A negative total beyond the threshold targets the next team. Index 0 is handled the
            // same way, using the slot one step right of the current team.
            prev = CheckTeamNumber(mNowTeamNumber + 1);
            if (prev == 0)
                moveDis = (mNowTeamNumber + 1) * TEAM_OBJ_SPACING;
            else
            {
                Vector3 temp1 = mTeam[prev].teamObj.transform.localPosition;
                moveDis = temp1.x;
            }
            abtn = mSwitchTeamRBtn;
        }
        else
        {
            // A drag inside the threshold snaps back to the current team's own x.
            prev = mNowTeamNumber;
            Vector3 temp = mTeam[mNowTeamNumber].teamObj.transform.localPosition;
            moveDis = temp.x;
            abtn = null;
        }
        #endregion

        isresetpos = prev == 4 || prev == 0;

        // The list moves to the negative of the target's x so the target team ends at the list's
        // origin. Example: target at x = 2 * TEAM_OBJ_SPACING gives a list x of -2 *
        // TEAM_OBJ_SPACING.
        DOTweentUtil.LocalMove(trans, new Vector3(-moveDis, 0, 0), 0.4f, DG.Tweening.Ease.OutQuart, () =>
        {
            // The index is committed only here, after the tween, so PreSetTeamData and SetTeamObj
            // read the team that is now shown.
            mIsTeamMoving = false;
            mDragMoveCount = 0;
            mNowTeamNumber = prev;
            PreSetTeamData(mNowTeamNumber);
            SetItemIcon();
            abtn = null;

            ChkMainBtnState();

            SetTeamObj(mNowTeamNumber);
            for (int i = 0; i < mTeam.Length; i++)
            {
                // Each team's Bubble_SetAcc child is hidden again after every snap.
                mTeam[i].teamObj.transform.FindChild("Bubble_SetAcc").gameObject.SetActive(false);
            }

            // The left switch button is hidden when the list lands on index 0 or 4, and shown
            // otherwise.
            mSwitchTeamLBtn.SetActive(!(isresetpos));
        });
    }

    void OnDragTeam(GameObject aObj, Vector2 dragVec)
    {
        if (mIsTeamMoving != false)
            return;

        float moveDis = dragVec.x;
        int prev = 0;
        // A positive x step drags toward the previous team, otherwise toward the next one.
        if (moveDis > 0)
        {
            prev = CheckTeamNumber(mNowTeamNumber - 1);

            // 움직이는 팀 오브젝트가 없는 경우 = 빈껍대기인 경우 나오는 함수
            if (mTeam[prev].teamObj == null)
            {
                // The neighbour's object and data are built before its transform is read below.
                SetTeamObj(prev);
                PreSetTeamData(prev);
            }

            if (prev == 4 || prev == 0)
            {
                var temp = mTeam[prev].teamObj.transform.localPosition;
                // An edge team is moved next to the current one before it slides in. Example:
                // current 0 and neighbour 4 puts team 4 at x = -TEAM_OBJ_SPACING.
                if (temp.x != (mNowTeamNumber - 1) * TEAM_OBJ_SPACING)
                    TransformUtil.SetLocalPositionX(mTeam[prev].teamObj.transform, (mNowTeamNumber - 1) * TEAM_OBJ_SPACING);
            }
        }
        else
        {
            prev = CheckTeamNumber(mNowTeamNumber + 1);

            // 움직이는 팀 오브젝트가 없는 경우 = 빈껍대기인 경우 나오는 함수
            if (mTeam[prev].teamObj == null)
            {
                SetTeamObj(prev);
                PreSetTeamData(prev);
            }

            if (prev == 0 || prev == 4)
            {
                var temp = mTeam[prev].teamObj.transform.localPosition;
                if (temp.x != (mNowTeamNumber + 1) * TEAM_OBJ_SPACING)
                    TransformUtil.SetLocalPositionX(mTeam[prev].teamObj.transform, (mNowTeamNumber + 1) * TEAM_OBJ_SPACING);
            }
        }

        // The full step is added to the total checked in DragTeamEnd, but the list moves only half
        // of it. A step of +20 moves the list +10.
        mDragMoveCount += moveDis;
        TransformUtil.SetLocalPositionX(mTeamList.transform, mTeamList.transform.localPosition.x + moveDis / 2f);
    }

    void OpenBattleSetting()
    {
        mSaveTeamNum = mNowTeamNumber;

        //기절 체크
        GFunction.CheckInfirmaryState();

        //혹시 모르니 초기화
        UI_BattleSetting.ClearStaticData();

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.ExploreSetting, OnOpenBattleSetting, OnCloseBattleSetting);
    }

    void GoToCharacterInfo(GameObject aObj)
    {
        // The second part of the name is the 1-based slot number, so idx - 1 indexes team arrays.
        string[] rSp = aObj.name.Split('_');

        int idx = int.Parse(rSp[1]);

        // 저장해 둘 현재 팀
        mSaveTeamNum = mNowTeamNumber;

        PacketData pData;
        TCharacterData[] tChar;
        int cCnt;
        int showIdx;
        TFightTeamData team;

        // When viewing another player's team, the friend slot asks the server for the friend's
        // team on TEAM subprotocol 2 and waits for the reply.
        if (!mIsSelf && mIsChkConnectBattleMember)
        {
            UI_CharacterInfomationMini.ResetPageState();

            if (idx - 1 == mFriend)
            {
                pData = new PacketData();
                pData.Push(mFriendId);
                pData.SendMsg((int)MainProtocol.TEAM, 2);
                GData.mSODSocket.StartWaitServer((byte)MainProtocol.TEAM, 2);
                return;
            }

            team = GData.mTFightTeamDataDic[mPlayerId];
            TFightTeamMemberData tmp1;
            // memberDataAy holds no friend entry, so slots after the friend shift down by one.
            // Example: mFriend 2 and idx 5 read memberDataAy[3].
            if (idx - 1 <= mFriend)
                tmp1 = team.memberDataAy[idx - 1];
            else
                tmp1 = team.memberDataAy[idx - 2];

            TBattleCharData chTemp = GFunction.GetBattleCharData(tmp1.cardId);
            string temp2 = GFunction.GetPlayerNameFromCache((uint)mPlayerId, true);
            // NPC id 10001 shows the player's cached name, and any other card shows its character
            // name.
            if ((ushort)chTemp.npcID == 10001)
                temp2 = GFunction.GetPlayerNameFromCache((uint)mPlayerId, true);
            else
                temp2 = GFunction.GetCharName(tmp1.cardId, false);

            UI_CharacterInfomationMini.SetData(tmp1.cardId, (byte)tmp1.memberLv, tmp1.breakCount, temp2);
            MonoSingleton<UI_CharacterInfomationMini>.Inst.Show(true);
            return;
        }

        // A slot holding -1 is empty, and a click on it does nothing.
        if (GData.BattleTeam[mNowTeamNumber].charIdx[idx - 1] == -1)
        {
            return;
        }

        if (idx - 1 == mFriend)
        {
            byte otherStageid = 0;
            ushort otherCardid = 0;
            ushort otherIdx = 0;
            // If the stage already has a partner card, the friend slot does nothing; otherwise it
            // requests the friend's team.
            GFunction.GetStagePartner(mStageId, ref otherCardid, ref otherStageid, ref otherIdx);
            if (otherCardid > 0)
                return;

            pData = new PacketData();
            pData.Push(mFriendId);
            pData.SendMsg((int)MainProtocol.TEAM, 2);
            GData.mSODSocket.StartWaitServer((byte)MainProtocol.TEAM, 2);
            return;
        }

        TCharacterData tChard = GFunction.FindCharacterByIndex(GData.BattleTeam[mNowTeamNumber].charIdx[idx - 1]);

        // In this mode only the mini info popup opens, for the clicked character alone.
        if (mIsChkConnectBattleMember)
        {
            UI_CharacterInfomationMini.ResetPageState();
            UI_CharacterInfomationMini.SetData(tChard, null);
            MonoSingleton<UI_CharacterInfomationMini>.Inst.Show(true);
            return;
        }

        // Two passes over the ten slots: the first counts filled ones (charIdx > 0), the second
        // fills an array of exactly that size. showIdx maps the clicked slot to its place among
        // filled slots. Example: slots 0, 2 and 5 filled and idx 6 clicked gives showIdx 2.
        cCnt = 0;
        for (int i = 0; i < 10; i++)
        {
            if (GData.BattleTeam[mNowTeamNumber].charIdx[i] <= 0)
                continue;

            cCnt++;
        }

        tChar = new TCharacterData[cCnt];
        cCnt = 0;
        showIdx = 0;
        for (int i = 0; i < 10; i++)
        {
            if (GData.BattleTeam[mNowTeamNumber].charIdx[i] <= 0)
                continue;

            if (idx - 1 == i)
                showIdx = cCnt;

            tChar[cCnt] = GFunction.FindCharacterByIndex(GData.BattleTeam[mNowTeamNumber].charIdx[i]);
            cCnt++;
        }

        UI_CharacterInfomation.ResetPageState();
        UI_CharacterInfomation.SetData(tChar, showIdx);

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Character_Info, OnOpenCharacterInfo, OnCloseCharacterInfo);
    }

    void CloseItem()
    {
        // Shrinks the item panel to zero size over 0.1 seconds; nothing runs on completion.
        DOTweentUtil.LocalSize(mItemSetting.transform, 0f, 0.1f, DG.Tweening.Ease.Linear, () =>
        {
        }, 0f);
    }

    #region Item Drag

    void CardTriggerButtonClickEvent(GameObject aObj)
    {
        mIsGoToItemBag = true;

        string[] rString = aObj.name.Split('_');

        int temp = 0;
        int.TryParse(rString[1], out temp);
        // Converts to a 0-based item slot; if parsing fails, temp stays 0 and becomes -1.
        temp -= 1;

        // The slot index and the current item array are stored in mStaticItemIdx and
        // mStaticItemData before the bag page opens.
        mStaticItemIdx = temp;
        mStaticItemData = mItemData;

        UI_NoviceTeaching.CheckNovice(205, 513);

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Enchant_Weapon, OnOpenItemBag, OnCloseItemBag);
    }

    void AddItem()
    {
        TItemData cItem;
        int cId;
        global::TItem cInfo;
        int cAddItem;
        int rAllCnt;
        int cTakeMax;

        // Refills each of the six slots that hold a bag item, up to the item's takeMax, but never
        // beyond the amount owned. Slots already at takeMax are skipped. Every other slot is
        // marked in mRecordChageItem. Example: takeMax 5, owned 3 sets 3; owned 9 sets 5.
        for (int i = 0; i < 6; i++)
        {
            if ((int)mItemData[i].bagIndex == -1)
                continue;

            cItem = GFunction.FindItemByIndex(mItemData[i].bagIndex);
            cId = (int)cItem.ItemId;

            cAddItem = (ushort)cItem.ItemCount;

            cInfo = GFunction.GetItemData(cId);
            cTakeMax = (int)cInfo.takeMax;

            rAllCnt = cTakeMax;
            if (rAllCnt == (byte)mItemData[i].itemCount)
                continue;

            mRecordChageItem[i] = 1;
            if (cAddItem <= rAllCnt)
            {
                mItemData[i].itemCount = (byte)cAddItem;
            }
            else
            {
                mItemData[i].itemCount = (byte)rAllCnt;
            }
        }

        SetItemIcon();
    }
    #endregion

    void CardTriggerDragMove(TItem dragItem)
    {
        // With no texture on the drag proxy, nothing is being dragged, so the proxy is hidden and
        // the source slot is left as it is.
        if (mDragItem.cardT.mainTexture == null)
        {
            GameObjectUtil.SetGobjActive(mDragItem.cardObj, false);
            mDragItem.rareS.enabled = false;
            return;
        }

        // The source slot's icon, frame and texts are cleared on every move while its item is
        // carried.
        dragItem.cardT.mainTexture = null;
        dragItem.rareS.enabled = false;
        GameObjectUtil.SetGobjActive(dragItem.bak, false);
        dragItem.itemCount.text = string.Empty;
        dragItem.itemName.text = string.Empty;

        // The proxy follows the mouse, converted from screen to world space through mMainCamera.
        mDragItem.cardObj.transform.position = mMainCamera.ScreenToWorldPoint(Input.mousePosition);
    }

    void CardTriggerDragStart(TItem dragItem)
    {
        string[] rString = dragItem.cardObj.name.Split('_');

        int idx = 0;

        if (!int.TryParse(rString[1], out idx))
            return;

        idx -= 1;
        // The slot is marked changed as soon as a drag starts on it.
        mRecordChageItem[idx] = 1;

        // The drag proxy is built from mDragObj on first use. Later drags copy the source into it
        // only when the source shows a texture.
        if (!mDragItem.cardObj)
        {
            mDragItem = new TItem(mDragObj);
            mDragItem.SetDragObj(dragItem);
        }
        else if (dragItem.cardT.mainTexture != null)
        {
            mDragItem.SetDragObj(dragItem);
        }

        // Name and count text are saved here because CardTriggerDragMove clears them from the
        // slot.
        SaveTempCountAndName(dragItem.itemName.text, dragItem.itemCount.text);
    }
}
