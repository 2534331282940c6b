/*
 * Switches the character info screen from the entry at mCurrentIdx in mDataList to the one at
 * mToChangeIdx, running as a coroutine. It first sends the outgoing character's pending changes,
 * keeping mIsWaitProtocol true meanwhile: changed equipment is sent and the coroutine waits while
 * GFunction reports a server wait, then a changed lock state is sent and stored in both the global
 * character data and the local list. It then resets per-character timers and load flags and
 * rebuilds the display for the new character.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
    /// <summary>
    /// What the screen is showing: its own pages, or a story started from its story buttons.
    /// </summary>
    private enum MM
    {
        INFO,
        STORY
    }

    private MM eWinMode;

    public enum EInfoPage
    {
        File = 1,
        Skill = 2,
        Equip = 3,
        Intro = 4,
        Resistance = 5,
        Story = 6
    }

    private IEnumerator ChangeCharacterCoroutine()
    {
        mIsWaitProtocol = true;
        GameObjectUtil.SetGobjActive(mItemHintRootObject, false);
        // An out-of-range current index ends the switch early, with nothing sent and mCurrentIdx
        // unchanged.
        if (mDataList.Count <= mCurrentIdx)
        {
            mIsWaitProtocol = false;
            yield break;
        }

        if (mIsEquipmentChanged && !mIsToSkipSend)
        {
            SendChangeEquipment();
            while (GFunction.IsWaitServer())
            {
                yield return true;
            }
        }

        // mIsToSkipSend suppresses the equipment send for one switch only, and is cleared whether
        // or not equipment had changed.
        if (mIsToSkipSend)
        {
            mIsToSkipSend = false;
        }

        // isLock holds the lock state chosen for the outgoing character, and is sent only when it
        // differs from the stored value.
        if (mDataList[mCurrentIdx].Lock != isLock)
        {
            byte lockFlag = 0;
            PacketData packet = new PacketData();
            ushort cardId = (ushort)mDataList[mCurrentIdx].CardID;
            packet.Push<ushort>(1, false);
            packet.Push<byte>(1, false);
            if (isLock)
            {
                lockFlag = 1;
            }
            packet.Push<byte>(GFunction.GetCardBagOrder((int)mDataList[mCurrentIdx].Index), false);
            packet.Push<byte>(GFunction.GetCardBagIndex((int)mDataList[mCurrentIdx].Index), false);
            packet.Push<ushort>(cardId, false);
            packet.Push<byte>(lockFlag, false);
            packet.SendMsg(2, 20, false);

            TCharacterData character = GFunction.FindCharacterByIndex((int)mDataList[mCurrentIdx].Index);
            character.Lock = isLock;
            GFunction.SetCharacterData(character);

            // The entry is read, its Lock set, and written back into the list.
            TCharacterData current = mDataList[mCurrentIdx];
            current.Lock = isLock;
            mDataList[mCurrentIdx] = current;
        }

        mIsEquipmentChanged = false;
        mIsWaitProtocol = false;
        mCurrentIdx = mToChangeIdx;
        if (mDataList.Count <= mCurrentIdx)
        {
            yield break;
        }

        // isLock is reloaded from the incoming character so the next switch compares against its
        // stored state.
        isLock = mDataList[mCurrentIdx].Lock;
        GameObjectUtil.SetGobjActive(mLeftBtn.gameObject, mIsMultiple);
        GameObjectUtil.SetGobjActive(mRightBtn.gameObject, mIsMultiple);
        mVoice2Timer = -1f;
        mL2DBlushTimer = -1f;
        mL2DForcePlayTime = -1f;
        OppaiContinueTouchCount = 0;
        mIsCharLoaded = false;
        mIsL2DLoaded = false;
        mIsBgLoaded = false;
        UpdateBagCache();
        RefreshDataList();
        SetPage(mLastPage);
        SetCharInfo(mDataList[mCurrentIdx]);
        CheckLoad();
    }
}
