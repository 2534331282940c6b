/*
 * Keeps a long mail list cheap to scroll by reusing a small pool of row objects (mMailObjectAy),
 * moving and refilling them from mMailList as the scroll view moves. UpdateMailObject does the
 * rebinding and skips rows that already show the right mail unless forced. ResetMailScroll and
 * UpdateMailScrollObject place the end marker and force a full rebind. The rest switches the
 * delete-mode buttons, clears check marks in both the data and the pool, and routes package clicks
 * to protocol senders or a lucky bag preview.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Mail : UISingleton<UI_Mail>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateMailObject(bool forceUpdate = false)
    {
        // Rows are 200 units apart in scroll space, so the first visible mail index is the view's
        // y offset divided by 200; for example y = 1650 gives 8. A negative offset, from pulling
        // past the top, is clamped to 0 on the next line.
        int result = Convert.ToInt32(mMailScrollView.transform.localPosition.y) / 200;
        result = Mathf.Max(0, result);
        // Nothing is rebound until the view crosses a row boundary; forceUpdate bypasses this
        // after the list or its flags change.
        if (mMailCurrentStartIndex == result && !forceUpdate)
            return;
        int num;
        int index;
        // Lists of six or fewer mails never need the window clamped; pool slots past the end of
        // the list are hidden instead.
        if (mMailList.Count <= 6)
        {
            mMailCurrentStartIndex = result;
            // Ring mapping: slot i holds mail result - num + i, and slots below num take the next
            // group of six. With result = 8, num = 2, slots 2..5 get mails 8..11 and slots 0..1
            // get 12 and 13, so scrolling one row rebinds only one slot.
            num = result % 6;
            for (int i = num; i < mMailObjectAy.Length; i++)
            {
                index = i + result - num;
                // Skipping slots already bound to this index avoids resetting labels and
                // restarting the texture load.
                if (mMailObjectAy[i].currentIndex == index && !forceUpdate)
                    continue;
                // Each row's position comes from its mail index, not its slot, so a recycled slot
                // jumps to its new place in the list.
                mMailObjectAy[i].rootObject.transform.localPosition = mMailOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * index, 0f);
                mMailObjectAy[i].currentIndex = index;
                if (index < mMailList.Count)
                {
                    GameObjectUtil.SetGobjActive(mMailObjectAy[i].rootObject, true);
                    mMailObjectAy[i].titleLabel.text = mMailList[index].sourceName;
                    mMailObjectAy[i].contentLabel.text = mMailList[index].title;
                    mMailObjectAy[i].rootObject.name = mMailObjectAy[i].currentIndex.ToString();
                    mMailObjectAy[i].SetCheck(mMailList[index].isChecked);
                    mMailObjectAy[i].SetNew(mMailList[index].isUnread);
                    mMailObjectAy[i].timeLabel.text = GetTimeString(mMailList[index].sendTime);
                    UpdateMailIconObject(mMailObjectAy[i], mMailList[index].sourceCharId, mMailList[index].sourceCharLv);
                }
                else
                {
                    GameObjectUtil.SetGobjActive(mMailObjectAy[i].rootObject, false);
                }
            }
            for (int i = 0; i < num; i++)
            {
                // Wrapped slots sit six rows further on; slot 0 with result 8 and num 2 gets 0 + 8
                // + 6 - 2 = 12.
                index = i + result + 6 - num;
                if (mMailObjectAy[i].currentIndex == index && !forceUpdate)
                    continue;
                mMailObjectAy[i].rootObject.transform.localPosition = mMailOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * index, 0f);
                mMailObjectAy[i].currentIndex = index;
                if (index < mMailList.Count)
                {
                    GameObjectUtil.SetGobjActive(mMailObjectAy[i].rootObject, true);
                    mMailObjectAy[i].titleLabel.text = mMailList[index].sourceName;
                    mMailObjectAy[i].contentLabel.text = mMailList[index].title;
                    mMailObjectAy[i].rootObject.name = mMailObjectAy[i].currentIndex.ToString();
                    mMailObjectAy[i].SetCheck(mMailList[index].isChecked);
                    mMailObjectAy[i].SetNew(mMailList[index].isUnread);
                    mMailObjectAy[i].timeLabel.text = GetTimeString(mMailList[index].sendTime);
                    UpdateMailIconObject(mMailObjectAy[i], mMailList[index].sourceCharId, mMailList[index].sourceCharLv);
                }
                else
                {
                    GameObjectUtil.SetGobjActive(mMailObjectAy[i].rootObject, false);
                }
            }
            return;
        }
        // Near the bottom of a long list the window would run past the last mail. An ordinary
        // scroll then leaves the rows and the stored start index as they are. A forced update pins
        // the window to the last six, so 10 mails with result 7 gives 4.
        if (result + 6 > mMailList.Count)
        {
            if (!forceUpdate)
                return;
            result = mMailList.Count - 6;
        }
        mMailCurrentStartIndex = result;
        num = result % 6;
        // After clamping, the window lies inside the list, so rows are activated without a bounds
        // check.
        for (int i = num; i < mMailObjectAy.Length; i++)
        {
            index = i + result - num;
            if (mMailObjectAy[i].currentIndex == index && !forceUpdate)
                continue;
            GameObjectUtil.SetGobjActive(mMailObjectAy[i].rootObject, true);
            mMailObjectAy[i].rootObject.transform.localPosition = mMailOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * index, 0f);
            mMailObjectAy[i].currentIndex = index;
            mMailObjectAy[i].titleLabel.text = mMailList[index].sourceName;
            mMailObjectAy[i].contentLabel.text = mMailList[index].title;
            mMailObjectAy[i].rootObject.name = mMailObjectAy[i].currentIndex.ToString();
            mMailObjectAy[i].SetCheck(mMailList[index].isChecked);
            mMailObjectAy[i].SetNew(mMailList[index].isUnread);
            mMailObjectAy[i].timeLabel.text = GetTimeString(mMailList[index].sendTime);
            UpdateMailIconObject(mMailObjectAy[i], mMailList[index].sourceCharId, mMailList[index].sourceCharLv);
        }
        for (int i = 0; i < num; i++)
        {
            index = i + result + 6 - num;
            if (mMailObjectAy[i].currentIndex == index && !forceUpdate)
                continue;
            GameObjectUtil.SetGobjActive(mMailObjectAy[i].rootObject, true);
            mMailObjectAy[i].rootObject.transform.localPosition = mMailOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * index, 0f);
            mMailObjectAy[i].currentIndex = index;
            mMailObjectAy[i].titleLabel.text = mMailList[index].sourceName;
            mMailObjectAy[i].contentLabel.text = mMailList[index].title;
            mMailObjectAy[i].rootObject.name = mMailObjectAy[i].currentIndex.ToString();
            mMailObjectAy[i].SetCheck(mMailList[index].isChecked);
            mMailObjectAy[i].SetNew(mMailList[index].isUnread);
            mMailObjectAy[i].timeLabel.text = GetTimeString(mMailList[index].sendTime);
            UpdateMailIconObject(mMailObjectAy[i], mMailList[index].sourceCharId, mMailList[index].sourceCharLv);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateMailIconObject(MailObject gameObj, int charId, int lv)
    {
        // Convert.ToUInt16 throws OverflowException if charId is negative or above 65535; the same
        // id selects the head picture and the battle data that supply the profession and rarity
        // frames.
        string text = GFunction.GetCharHeadPicName(Convert.ToUInt16(charId));
        TBattleCharData battleCharData = GFunction.GetBattleCharData(Convert.ToUInt16(charId));
        GameObjectUtil.SetGobjActive(gameObj.raritySprite.gameObject, true);
        GameObjectUtil.SetGobjActive(gameObj.professionSprite.gameObject, true);
        GameObjectUtil.SetGobjActive(gameObj.mainTexture.gameObject, true);
        gameObj.professionSprite.spriteName = GFunction.GetProfessionPic((byte)battleCharData.occuType);
        gameObj.raritySprite.spriteName = GFunction.GetRarityFrame((byte)battleCharData.rareVal, true);
        // The portrait loads in a coroutine, so it can appear later than the frames set just
        // above.
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(gameObj.mainTexture, text), false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ResetMailScroll()
    {
        // The end marker sits one gap past the last mail and defines the scroll content's extent;
        // InvalidateBounds makes the view measure it again before the drag is reset.
        mMailEndObject.transform.localPosition = mMailOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * mMailList.Count, 0f);
        mMailScrollView.InvalidateBounds();
        // Scroll back to the top. The last argument of NGUI's SetDragAmount selects whether
        // scrollbars are updated, so the second call also syncs them. The forced rebind then fills
        // rows for the new position.
        mMailScrollView.SetDragAmount(0f, 0f, false);
        mMailScrollView.SetDragAmount(0f, 0f, true);
        UpdateMailObject(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateMailScrollObject()
    {
        UpdateMailObject(true);
        // The end marker is placed after the rows are rebound, 200 units down per mail.
        mMailEndObject.transform.localPosition = mMailOriginalStartPos + new Vector3(0f, -200f * (float)mMailList.Count, 0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateMailControlPanel()
    {
        // The delete-mode button stays visible in both states and only its label changes; the
        // confirm button and the write button are never shown together.
        if (mIsDeletingMail)
        {
            GameObjectUtil.SetGobjActive(mMailDeleteModeBtn.gameObject, true);
            mMailDeleteModeBtnText.text = GFunction.GetCommStr(60015);
            GameObjectUtil.SetGobjActive(mMailDeleteConfirmBtn.gameObject, true);
            GameObjectUtil.SetGobjActive(mMailWriteBtn.gameObject, false);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mMailDeleteModeBtn.gameObject, true);
            mMailDeleteModeBtnText.text = GFunction.GetCommStr(60014);
            GameObjectUtil.SetGobjActive(mMailDeleteConfirmBtn.gameObject, false);
            GameObjectUtil.SetGobjActive(mMailWriteBtn.gameObject, true);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ResetMailSelection()
    {
        for (int i = 0; i < mMailList.Count; i++)
        {
            // The entry is copied, changed and written back, because editing a copied value type
            // would not reach the list.
            TextMail value = mMailList[i];
            value.isChecked = false;
            mMailList[i] = value;
        }
        // The selection list is cleared together with the flags so the two do not disagree.
        mMailSelectionList.Clear();
        for (int num = 0; num < mMailObjectAy.Length; num++)
        {
            // Rows on screen are unchecked directly, so the change shows without a forced rebind.
            mMailObjectAy[num].SetCheck(false);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnClickPackageGetSelected(GameObject obj)
    {
        SendGetSelectedPackageProtocol();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnClickPackageGetAll(GameObject obj)
    {
        SendGetAllPackageProtocol();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnLongClickPackageIcon(GameObject obj)
    {
        // The icon's parent object is named with the package index, which is parsed back to find
        // the entry; an index outside mPackageList throws here.
        int index = StringUtil.ToInt(obj.transform.parent.name);
        PackageMail packageMail = mPackageList[index];
        // Only item kind 8 opens a preview on long press: its first item parameter is used as a
        // lucky bag id, and that bag's type and contents go to UI_LuckyBagContent before the
        // preview is shown. Other kinds do nothing.
        if (packageMail.commonData.itemKind == 8)
        {
            TLuckyBagData luckyBagData = GFunction.GetLuckyBagData(Convert.ToUInt16(packageMail.commonData.itemPraAy[0]));
            UI_LuckyBagContent.SetData(luckyBagData.luckyBagType, luckyBagData.luckyBagContentAy);
            MonoSingleton<UI_LuckyBagContent>.Inst.Show(true);
        }
    }
}
