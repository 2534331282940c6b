/*
 * Handles dragging a team member card from one slot to another on the battle-setting screen.
 * DragMemberStart copies the touched slot's card into a shared proxy, mDragMember, and masks the
 * slots it may not drop onto. OnDragMember then empties the source slot's visuals and makes the
 * proxy follow the pointer. DragMemberEnd writes the card back to the source slot and, depending
 * on what lies under the pointer, removes the member, restores the slot or swaps it with the
 * target. A slot number is the number after the first underscore in the object's name, 1-based, so
 * slot n is index n-1, while mLeader and mFriend hold indices.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using System;
using DG.Tweening;

public partial class UI_BattleSetting : UISingleton<UI_BattleSetting>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DragMemberStart(UI_BattleSetting.TMember dragMember)
    {
        // A drag is refused while the team or a member is still moving, so the proxy is not
        // refilled mid-move.
        if (mIsTeamMoving)
        {
            return;
        }
        if (mIsMemberMove)
        {
            return;
        }
        mIsDragMember = true;
        // Marks the current team as changed by storing 1 at its index, before any check below can
        // return.
        mRecordChangeTeamSetting[mNowTeamNumber] = 1;

        // The slot number is the text after the first underscore, so a name like "X_3" gives n =
        // 3, which is index 2.
        string[] s = dragMember.MemberObj.name.Split(new char[1]
        {
            '_'
        });
        int n = 0;
        if (!int.TryParse(s[1], out n))
        {
            return;
        }

        // The proxy is built from mDragObj only when it has no object yet. After that it is
        // refilled only when the touched slot holds a card or is the friend slot, so an empty
        // ordinary slot leaves the proxy as it was.
        if (!mDragMember.MemberObj)
        {
            mDragMember = new UI_BattleSetting.TMember(mDragObj);
            mDragMember.SetDragObj(dragMember);
        }
        else if (dragMember.CardTexture.mainTexture != null || n == mFriend + 1)
        {
            mDragMember.SetDragObj(dragMember);
        }

        // In these three setting types, slots above 6 are not dragged further: the method stops
        // after filling the proxy, before any range or mask is shown.
        if ((mSettingType == UI_BattleSetting.SettingType.EXPLORE_TEAM
            || mSettingType == UI_BattleSetting.SettingType.RANK_TEAM
            || mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM) && n > 6)
        {
            return;
        }

        dragMember.SetRange(true);
        // mOutHintObj is shown only when the slot holds a card, since a drop on it later cancels
        // the member.
        GameObjectUtil.SetGobjActive(mOutHintObj, dragMember.CardTexture.mainTexture != null);

        // A leader or friend card may not go to indices 6 to 9, so those slots are masked and the
        // out hint hidden. A filled slot above 6 instead masks the leader and friend slots. For
        // example, mLeader = 0 makes slot 1 the leader.
        if (n == mFriend + 1 || n == mLeader + 1)
        {
            for (int m = 6; m < 10; m++)
            {
                mTeam[mNowTeamNumber].teamMember[m].SetMask(true, true);
            }
            GameObjectUtil.SetGobjActive(mOutHintObj, false);
        }
        else if (dragMember.CardTexture.mainTexture != null && n > 6)
        {
            mTeam[mNowTeamNumber].teamMember[mFriend].SetMask(true, true);
            mTeam[mNowTeamNumber].teamMember[mLeader].SetMask(true, true);
        }

        // The proxy's ProfSprite is shown for every slot except the friend slot.
        if (n != mFriend + 1)
        {
            mDragMember.ProfSprite.enabled = true;
        }
        else
        {
            mDragMember.ProfSprite.enabled = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DragMemberEnd(UI_BattleSetting.TMember dropMember)
    {
        // With no CardTexture on the proxy nothing is done, and mIsDragMember stays set.
        if (mDragMember.CardTexture == null)
        {
            return;
        }
        mIsDragMember = false;
        // An empty proxy means nothing was picked up, so only the hint is hidden.
        if (mDragMember.CardTexture.mainTexture == null)
        {
            GameObjectUtil.SetGobjActive(mOutHintObj, false);
            return;
        }

        // The carried card is written back to the slot passed in, which the code treats as the
        // source. The proxy is then emptied, parked at 10000,10000 and disabled, so every outcome
        // below starts with the card back in its slot.
        dropMember.CardTexture.mainTexture = mDragMember.CardTexture.mainTexture;
        dropMember.ProfSprite.enabled = true;
        dropMember.RareSprite.enabled = true;
        dropMember.RareSprite.spriteName = mDragMember.RareSprite.spriteName;
        mDragMember.CardTexture.mainTexture = (UnityEngine.Texture)null;
        mDragMember.MemberObj.transform.localPosition = new UnityEngine.Vector3(10000f, 10000f, 0.0f);
        GameObjectUtil.SetGobjActive(mDragMember.MemberObj, false);

        int dropNumber = 0;
        string[] dropParts = dropMember.MemberObj.name.Split(new char[1]
        {
            '_'
        });
        if (int.TryParse(dropParts[1], out dropNumber))
        {
            // Only for the default SettingType value is the source slot's mask cleared here.
            if (mSettingType == default(UI_BattleSetting.SettingType))
            {
                SetMask(dropNumber, false);
            }
        }

        // What lies under the pointer decides the outcome: the out hint, nothing, or another slot.
        UnityEngine.GameObject hitObj = GetHitObj();
        if (hitObj == mOutHintObj)
        {
            // In novice mode a drop on the out hint only hides it, and the member stays.
            if (!GData.mIsNovice)
            {
                CanelMember(dropMember);
            }
            GameObjectUtil.SetGobjActive(mOutHintObj, false);
            return;
        }

        // On a drop over nothing, the source slot's range and state are recomputed from its
        // charIdx entry, and so are the other members' ranges. In rank and fight teams the friend
        // slot is masked again, and for slots above 6 the method returns with the hint left as it
        // is.
        if (!hitObj)
        {
            short backIdx = (short)(dropNumber - 1);
            dropMember.SetRange(isInRange(mTeamData[mNowTeamNumber].charIdx[(int)backIdx], backIdx, mNowTeamNumber));
            ChkMemberState(mTeamData[mNowTeamNumber], dropMember, (int)backIdx);
            ChkOtherMemberRange(mTeamData[mNowTeamNumber], backIdx);
            if (mSettingType == UI_BattleSetting.SettingType.RANK_TEAM || mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM)
            {
                if (dropNumber == mFriend + 1)
                {
                    SetMask(dropNumber, true);
                }
                if (dropNumber > 6)
                {
                    return;
                }
            }
            GameObjectUtil.SetGobjActive(mOutHintObj, false);
            return;
        }

        UI_BattleSetting.TMember teamMember = new UI_BattleSetting.TMember(hitObj);
        teamMember.SetMemberObj(teamMember);

        // An empty source that is not the friend slot has nothing to swap.
        if (!dropMember.CardTexture.mainTexture && dropNumber != mFriend + 1)
        {
            GameObjectUtil.SetGobjActive(mOutHintObj, false);
            return;
        }

        // Both positions are read before any swap, because the leader and friend position calls
        // and the final restore use them.
        UnityEngine.Vector3 dropPos = dropMember.MemberObj.transform.localPosition;
        UnityEngine.Vector3 targetPos = teamMember.MemberObj.transform.localPosition;

        int targetNumber = 0;
        string[] targetParts = hitObj.name.Split(new char[1]
        {
            '_'
        });
        if (!int.TryParse(targetParts[1], out targetNumber))
        {
            GameObjectUtil.SetGobjActive(mOutHintObj, false);
            return;
        }

        // Explore teams mask the target and refuse targets above 6, restoring the source slot as
        // in the drop over nothing; the hint is not hidden on that path.
        if (mSettingType == UI_BattleSetting.SettingType.EXPLORE_TEAM)
        {
            SetMask(targetNumber, true);
            if (targetNumber > 6)
            {
                short backIdx = (short)(dropNumber - 1);
                dropMember.SetRange(isInRange(mTeamData[mNowTeamNumber].charIdx[(int)backIdx], backIdx, mNowTeamNumber));
                ChkOtherMemberRange(mTeamData[mNowTeamNumber], backIdx);
                ChkMemberState(mTeamData[mNowTeamNumber], dropMember, (int)backIdx);
                return;
            }
        }
        else if (mSettingType == UI_BattleSetting.SettingType.RANK_TEAM || mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM)
        {
            // Rank and fight teams refuse a non-friend card on a target above 6 the same way, then
            // mask the target.
            if (dropNumber != mFriend + 1 && targetNumber > 6)
            {
                short backIdx = (short)(dropNumber - 1);
                dropMember.SetRange(isInRange(mTeamData[mNowTeamNumber].charIdx[(int)backIdx], backIdx, mNowTeamNumber));
                ChkMemberState(mTeamData[mNowTeamNumber], dropMember, (int)backIdx);
                ChkOtherMemberRange(mTeamData[mNowTeamNumber], backIdx);
                SetMask(targetNumber, true);
                return;
            }
        }

        // Two drops are refused: a leader or friend card onto an ordinary slot above 6, and a card
        // from above 6 (other than the friend) onto the leader or friend slot. Both slots have
        // their range and state recomputed and stay as they were.
        bool dropIsSpecial = dropNumber == mLeader + 1 || dropNumber == mFriend + 1;
        bool targetIsSpecial = targetNumber == mLeader + 1 || targetNumber == mFriend + 1;
        if ((dropIsSpecial && targetNumber > 6 && !targetIsSpecial)
            || (targetIsSpecial && dropNumber > 6 && dropNumber != mFriend + 1))
        {
            short targetIdx = (short)(targetNumber - 1);
            teamMember.SetRange(isInRange(mTeamData[mNowTeamNumber].charIdx[(int)targetIdx], targetIdx, mNowTeamNumber));
            short dropIdx = (short)(dropNumber - 1);
            dropMember.SetRange(isInRange(mTeamData[mNowTeamNumber].charIdx[(int)dropIdx], dropIdx, mNowTeamNumber));
            ChkMemberState(mTeamData[mNowTeamNumber], dropMember, dropNumber - 1);
            ChkMemberState(mTeamData[mNowTeamNumber], teamMember, targetNumber - 1);
            ChkOtherMemberRange(mTeamData[mNowTeamNumber], dropNumber - 1);
            ChkOtherMemberRange(mTeamData[mNowTeamNumber], targetNumber - 1);
            if (mSettingType == UI_BattleSetting.SettingType.RANK_TEAM || mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM)
            {
                SetMask(targetNumber, true);
                if (targetNumber > 6)
                {
                    return;
                }
            }
            GameObjectUtil.SetGobjActive(mOutHintObj, false);
            return;
        }

        // Novice mode allows only drops onto slot 2 from another slot; anything else is ignored.
        if (GData.mIsNovice && (dropNumber == targetNumber || targetNumber != 2))
        {
            GameObjectUtil.SetGobjActive(mOutHintObj, false);
            return;
        }

        // Set before moving so that drag start and drag updates ignore input until the move
        // finishes; only the inline paths below clear it here.
        mIsMemberMove = true;
        // A filled target, or the friend slot, goes to MoveSwitchMember with 0-based indices, so
        // slots 3 and 5 give 2 and 4.
        if (teamMember.CardTexture.mainTexture || targetNumber == mFriend + 1)
        {
            MoveSwitchMember(dropMember, teamMember, dropNumber - 1, targetNumber - 1);
            GameObjectUtil.SetGobjActive(mOutHintObj, false);
            return;
        }

        // For an empty target in rank and fight teams, moving the friend card shifts the mask from
        // the target to the source. A source above 6 is restored in place, and the move flag is
        // cleared.
        if (mSettingType == UI_BattleSetting.SettingType.RANK_TEAM || mSettingType == UI_BattleSetting.SettingType.FIGHT_TEAM)
        {
            if (dropNumber == mFriend + 1)
            {
                SetMask(targetNumber, true);
                SetMask(dropNumber, false);
            }
            if (dropNumber > 6)
            {
                short backIdx = (short)(dropNumber - 1);
                dropMember.SetRange(isInRange(mTeamData[mNowTeamNumber].charIdx[(int)backIdx], backIdx, mNowTeamNumber));
                ChkMemberState(mTeamData[mNowTeamNumber], dropMember, (int)backIdx);
                mIsMemberMove = false;
                return;
            }
        }

        // The leader or friend position is set from the target position when the source is that
        // slot, and from the source position when the target is.
        if (dropNumber == mLeader + 1)
        {
            SetLeaderPos(dropNumber, targetPos);
        }
        else if (dropNumber == mFriend + 1)
        {
            SetFriendPos(dropNumber, targetPos);
        }

        if (targetNumber == mLeader + 1)
        {
            SetLeaderPos(dropNumber, dropPos);
        }
        else if (targetNumber == mFriend + 1)
        {
            SetFriendPos(dropNumber, dropPos);
        }

        // Both objects are set back to the positions read before SwitchMember, so each slot keeps
        // its place on screen.
        SwitchMember(dropMember, teamMember);
        dropMember.MemberObj.transform.localPosition = dropPos;
        teamMember.MemberObj.transform.localPosition = targetPos;
        mIsMemberMove = false;
        GameObjectUtil.SetGobjActive(mOutHintObj, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnDragMember(UI_BattleSetting.TMember dragMember)
    {
        if (mIsTeamMoving)
        {
            return;
        }
        // Nothing happens before the proxy has a CardTexture or while a move is running.
        if (mDragMember.CardTexture == null)
        {
            return;
        }
        if (mIsMemberMove)
        {
            return;
        }
        // An empty proxy is hidden with both sprites off, so dragging an empty slot shows nothing.
        if (mDragMember.CardTexture.mainTexture == null)
        {
            GameObjectUtil.SetGobjActive(mDragMember.MemberObj, false);
            mDragMember.RareSprite.enabled = false;
            mDragMember.ProfSprite.enabled = false;
            return;
        }
        // On every drag update the source slot is shown empty, with RareSprite set to
        // "PageNumber", and DragMemberEnd later restores it from the proxy. The proxy follows the
        // mouse through the main camera's ScreenToWorldPoint.
        dragMember.CardTexture.mainTexture = (UnityEngine.Texture)null;
        dragMember.ProfSprite.enabled = false;
        dragMember.RareSprite.spriteName = "PageNumber";
        mDragMember.MemberObj.transform.position = mMainCamera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
    }
}
