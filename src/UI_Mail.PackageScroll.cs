/*
 * Runs the package list of the mail window as a recycled scroll list, in which a small pool of
 * slot objects in mPackageObjectAy is moved and rebound to entries of mPackageList as the scroll
 * view moves. While a package drag is flagged, Update calls UpdatePackageObject without forcing.
 * After the list changes, ResetPackageScroll or UpdatePackageScrollObject force a full rebind and
 * move the end marker so the scroll bounds match the list length. Each slot records its bound list
 * index in currentIndex, and mPackageCurrentStartIndex holds the first visible row, so unforced
 * calls touch only changed slots. The rest fills the header count, tab badges and receive panel,
 * clears package selection, and turns time spans into short strings looked up by id.
 */
using System;
using UnityEngine;

public partial class UI_Mail : UISingleton<UI_Mail>
{
    #region 선물패키지 스크롤 최적화

    /// <summary>
    /// Lays out the pooled package slots for the current scroll offset. The first visible row comes
    /// from the scroll view's local y, rounded to an int, divided by 200 with truncation and
    /// clamped at 0. For example, y = -250 gives -1 and then 0, and y = 1650 gives 8. An unforced
    /// call whose start row has not changed returns at once, which keeps per-frame polling cheap.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UpdatePackageObject(bool forceUpdate = false)
    {
        Vector3 scrollPos = mPackageScrollView.transform.localPosition;
        int packageStartIdx = Convert.ToInt32(scrollPos.y) / 200;
        packageStartIdx = Mathf.Max(0, packageStartIdx);

        if (packageStartIdx == mPackageCurrentStartIndex && !forceUpdate)
        {
            return;
        }

        // In this branch the start row is kept at least six rows short of the end, so no slot is
        // ever hidden here.
        if (mPackageList.Count > 6)
        {
            // If the start row is past the last full page, an unforced call returns without
            // storing it, which leaves the last layout in place. A forced call pulls the start
            // back instead: with 10 entries, a start of 5 becomes 4, and rows 4 to 9 are shown.
            if (packageStartIdx + 6 > mPackageList.Count)
            {
                if (!forceUpdate)
                {
                    return;
                }

                packageStartIdx = mPackageList.Count - 6;
            }

            mPackageCurrentStartIndex = packageStartIdx;
            // Slots are used as a ring. The first loop fills slots from remainder upward with the
            // start row and the rows after it. The second loop fills the slots below remainder
            // with the rows that follow. With six slots, list index i lands in slot i % 6; for a
            // start of 8, slots 2 to 5 get rows 8 to 11 and slots 0 and 1 get rows 12 and 13.
            int remainder = packageStartIdx % 6;

            int startSlotIdx = remainder;
            while (startSlotIdx < mPackageObjectAy.Length)
            {
                int targetIndex = startSlotIdx + packageStartIdx - remainder;
                // Only a slot whose bound index differs is rebound. Moving the start from 8 to 9
                // changes slot 2 alone, from row 8 to row 14, while the other slots keep their
                // content and position.
                if (mPackageObjectAy[startSlotIdx].currentIndex != targetIndex || forceUpdate)
                {
                    GameObjectUtil.SetGobjActive(mPackageObjectAy[startSlotIdx].rootObject, true);
                    // Each slot is placed MAIL_OBJECT_GAP times its row index away from the first
                    // row's position, so the content moves through a fixed pool of objects.
                    mPackageObjectAy[startSlotIdx].rootObject.transform.localPosition = mPackageOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * (float)targetIndex, 0f);
                    mPackageObjectAy[startSlotIdx].currentIndex = targetIndex;

                    PackageMail tempPackage = mPackageList[targetIndex];
                    mPackageObjectAy[startSlotIdx].contentLabel.text = tempPackage.contents;
                    mPackageObjectAy[startSlotIdx].rootObject.name = targetIndex.ToString();
                    mPackageObjectAy[startSlotIdx].SetCheck(tempPackage.isChecked);

                    // In this branch a package that never expires hides its time label entirely.
                    if (tempPackage.isNoExpire)
                    {
                        GameObjectUtil.SetGobjActive(mPackageObjectAy[startSlotIdx].timeLabel.gameObject, false);
                    }
                    else
                    {
                        GameObjectUtil.SetGobjActive(mPackageObjectAy[startSlotIdx].timeLabel.gameObject, true);
                        mPackageObjectAy[startSlotIdx].timeLabel.text = GetExpireTimeString(tempPackage.expireTime);
                    }

                    UpdatePackageIconObject(mPackageObjectAy[startSlotIdx], tempPackage.commonData);
                }
                ++startSlotIdx;
            }

            int endSlotIdx = 0;
            while (endSlotIdx < remainder)
            {
                // These are the rows right after the last high slot. For a start of 8, slot 0 gets
                // 0 + 8 + 6 - 2 = 12.
                int targetIndex = endSlotIdx + packageStartIdx + 6 - remainder;
                if (mPackageObjectAy[endSlotIdx].currentIndex != targetIndex || forceUpdate)
                {
                    GameObjectUtil.SetGobjActive(mPackageObjectAy[endSlotIdx].rootObject, true);
                    mPackageObjectAy[endSlotIdx].rootObject.transform.localPosition = mPackageOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * (float)targetIndex, 0f);
                    mPackageObjectAy[endSlotIdx].currentIndex = targetIndex;

                    PackageMail tempPackage = mPackageList[targetIndex];
                    mPackageObjectAy[endSlotIdx].contentLabel.text = tempPackage.contents;
                    mPackageObjectAy[endSlotIdx].rootObject.name = targetIndex.ToString();
                    mPackageObjectAy[endSlotIdx].SetCheck(tempPackage.isChecked);

                    if (tempPackage.isNoExpire)
                    {
                        GameObjectUtil.SetGobjActive(mPackageObjectAy[endSlotIdx].timeLabel.gameObject, false);
                    }
                    else
                    {
                        GameObjectUtil.SetGobjActive(mPackageObjectAy[endSlotIdx].timeLabel.gameObject, true);
                        mPackageObjectAy[endSlotIdx].timeLabel.text = GetExpireTimeString(tempPackage.expireTime);
                    }

                    UpdatePackageIconObject(mPackageObjectAy[endSlotIdx], tempPackage.commonData);
                }
                ++endSlotIdx;
            }
        }
        else
        {
            // With six or fewer entries no clamp is applied and the same ring mapping is used, but
            // slots past the end of the list are hidden. A never-expiring entry here keeps its
            // time label and shows common string 60118.
            mPackageCurrentStartIndex = packageStartIdx;
            int remainder = packageStartIdx % 6;

            int idx = remainder;
            while (idx < mPackageObjectAy.Length)
            {
                int targetIndex = idx + packageStartIdx - remainder;
                if (mPackageObjectAy[idx].currentIndex != targetIndex || forceUpdate)
                {
                    // Position and currentIndex are stored even for a slot about to be hidden. A
                    // later unforced call therefore skips that slot until its target changes.
                    mPackageObjectAy[idx].rootObject.transform.localPosition = mPackageOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * (float)targetIndex, 0f);
                    mPackageObjectAy[idx].currentIndex = targetIndex;

                    if (targetIndex < mPackageList.Count)
                    {
                        GameObjectUtil.SetGobjActive(mPackageObjectAy[idx].rootObject, true);

                        PackageMail tempPackage = mPackageList[targetIndex];
                        mPackageObjectAy[idx].contentLabel.text = tempPackage.contents;
                        mPackageObjectAy[idx].rootObject.name = targetIndex.ToString();
                        mPackageObjectAy[idx].SetCheck(tempPackage.isChecked);
                        GameObjectUtil.SetGobjActive(mPackageObjectAy[idx].timeLabel.gameObject, true);

                        if (tempPackage.isNoExpire)
                        {
                            mPackageObjectAy[idx].timeLabel.text = GFunction.GetCommStr(60118);
                        }
                        else
                        {
                            mPackageObjectAy[idx].timeLabel.text = GetExpireTimeString(tempPackage.expireTime);
                        }

                        UpdatePackageIconObject(mPackageObjectAy[idx], tempPackage.commonData);
                    }
                    else
                    {
                        GameObjectUtil.SetGobjActive(mPackageObjectAy[idx].rootObject, false);
                    }
                }
                ++idx;
            }

            int wrapIdx = 0;
            while (wrapIdx < remainder)
            {
                int targetIndex = wrapIdx + packageStartIdx + 6 - remainder;
                if (mPackageObjectAy[wrapIdx].currentIndex != targetIndex || forceUpdate)
                {
                    mPackageObjectAy[wrapIdx].rootObject.transform.localPosition = mPackageOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * (float)targetIndex, 0f);
                    mPackageObjectAy[wrapIdx].currentIndex = targetIndex;

                    if (targetIndex < mPackageList.Count)
                    {
                        GameObjectUtil.SetGobjActive(mPackageObjectAy[wrapIdx].rootObject, true);

                        PackageMail tempPackage = mPackageList[targetIndex];
                        mPackageObjectAy[wrapIdx].contentLabel.text = tempPackage.contents;
                        mPackageObjectAy[wrapIdx].rootObject.name = targetIndex.ToString();
                        mPackageObjectAy[wrapIdx].SetCheck(tempPackage.isChecked);
                        GameObjectUtil.SetGobjActive(mPackageObjectAy[wrapIdx].timeLabel.gameObject, true);

                        if (tempPackage.isNoExpire)
                        {
                            mPackageObjectAy[wrapIdx].timeLabel.text = GFunction.GetCommStr(60118);
                        }
                        else
                        {
                            mPackageObjectAy[wrapIdx].timeLabel.text = GetExpireTimeString(tempPackage.expireTime);
                        }

                        UpdatePackageIconObject(mPackageObjectAy[wrapIdx], tempPackage.commonData);
                    }
                    else
                    {
                        GameObjectUtil.SetGobjActive(mPackageObjectAy[wrapIdx].rootObject, false);
                    }
                }
                ++wrapIdx;
            }
        }
    }
    
    /// <summary>
    /// 패키지 아이콘 오브젝트 업데이트
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UpdatePackageIconObject(UI_Mail.PackageObject gameObj, TCommItemData data)
    {
        // GFunction.SetReward receives the slot root and the item data. The scope marker is then
        // set on only when itemKind equals 8 and off for any other kind, so a reused slot never
        // keeps the previous entry's marker.
        GFunction.SetReward(gameObj.rootObject, data, true, false, false, false, false);

        if (data.itemKind == 8)
        {
            gameObj.SetScope(true);
        }
        else
        {
            gameObj.SetScope(false);
        }
    }

    #endregion

    #region 선물패키지 초기화 및 기능

    /// <summary>
    /// 패키지 스크롤 리셋
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void ResetPackageScroll()
    {
        // The end marker sits at row Count, just past the last row, so after InvalidateBounds the
        // scroll bounds span every entry. For example, 12 entries place it 12 gaps from the start
        // position.
        mPackageEndObject.transform.localPosition = mPackageOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * (float)mPackageList.Count, 0f);
        mPackageScrollView.InvalidateBounds();
        // The drag amount is set to zero twice, once with the last flag false and once with it
        // true. This returns the view to its start before the forced rebind reads its position.
        mPackageScrollView.SetDragAmount(0f, 0f, false);
        mPackageScrollView.SetDragAmount(0f, 0f, true);
        // The call is forced so every slot is rebound even when the start row is unchanged,
        // because the list contents may differ.
        UpdatePackageObject(true);
    }
    
    /// <summary>
    /// 패키지 스크롤 오브젝트 업데이트
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UpdatePackageScrollObject()
    {
        // Unlike ResetPackageScroll, this keeps the current scroll offset and does not invalidate
        // bounds. It rebinds every slot and then moves the end marker to match the new count.
        UpdatePackageObject(true);
        mPackageEndObject.transform.localPosition = mPackageOriginalStartPos + new Vector3(0f, MAIL_OBJECT_GAP * (float)mPackageList.Count, 0f);
    }
    
    /// <summary>
    /// 공유 정보 UI 업데이트
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UpdateSharedInfo()
    {
        // The header shows the current list's size over a fixed 200, joined by a looked-up
        // separator string. In the Loading state a looked-up string replaces the count, and any
        // other state leaves the text unchanged.
        switch (mState)
        {
            case UI_Mail.UIMailState.Mail:
                mMailCountText.text = mMailList.Count.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1760) + 200.ToString();
                break;
            case UI_Mail.UIMailState.Loading:
                mMailCountText.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49434) + 200.ToString();
                break;
            case UI_Mail.UIMailState.Package:
                mMailCountText.text = mPackageList.Count.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1760) + 200.ToString();
                break;
        }
    }

    /// <summary>
    /// Tab badges: packages waiting and mails unread, each hidden at zero.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateTabHint()
    {
        // Each label's text is written even when its badge is hidden, so the label is already
        // current when the count turns positive.
        GameObjectUtil.SetGobjActive(mTabPackageHint, GData.PlayerPackageCount > 0);
        mTabPackageHintLabel.text = GData.PlayerPackageCount.ToString();
        GameObjectUtil.SetGobjActive(mTabMailHint, GData.PlayerUnreadMailCount > 0);
        mTabMailHintLabel.text = GData.PlayerUnreadMailCount.ToString();
    }
    
    /// <summary>
    /// 패키지 수령 패널 업데이트
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UpdatePackageReceivePanel()
    {
        // Each bag line is made of a UI label, the bag's current count, the separator string and
        // the bag's maximum. The button line formats the number of selected packages and appends
        // the separator and a fixed 10.
        mPackageCardCount.text = GFunction.GetUIStr(1031) + GData.PlayerCharacterBag.Count.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1760) + GData.PlayerCharacterBagCountMax.ToString();
        mPackageWeaponCount.text = GFunction.GetUIStr(1032) + GData.PlayerWeaponBag.Count.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1760) + GData.PlayerWeaponBagCountMax.ToString();
        mPackageEquipCount.text = GFunction.GetUIStr(1033) + GData.PlayerEquipmentBag.Count.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1760) + GData.PlayerEquipmentBagCountMax.ToString();
        mPackageGetSelectedBtnCountText.text = string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49442), mPackageSelectionList.Count.ToString()) + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1760) + 10;
    }
    
    /// <summary>
    /// 패키지 선택 초기화
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void ResetPackageSelection()
    {
        // Selection is cleared in three places: the selection list with its per-type counters,
        // every pooled slot's check mark, and each list entry's isChecked flag. Clearing all three
        // means a later rebind cannot restore an old check.
        mPackageSelectionList.Clear();
        mPackageSelectionCardNum = 0;
        mPackageSelectionWeaponNum = 0;
        mPackageSelectionEquipNum = 0;

        int i = 0;
        while (i < mPackageObjectAy.Length)
        {
            mPackageObjectAy[i].SetCheck(false);
            ++i;
        }

        int idx = 0;
        while (idx < mPackageList.Count)
        {
            // Each entry is read, changed and stored back through the indexer, so the list itself
            // ends with isChecked false on every entry.
            PackageMail tPackage = mPackageList[idx];
            tPackage.isChecked = false;
            mPackageList[idx] = tPackage;
            ++idx;
        }

        // The panel is refreshed so the selected count now reads zero.
        UpdatePackageReceivePanel();
    }

    #endregion

    #region 앱 라이프사이클 및 기타 메서드

    /// <summary>
    /// 현재 우편함 상태 반환
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public UI_Mail.UIMailState GetCurrentState()
    {
        return mState;
    }
    
    #endregion

    #region 시간 관련 유틸리티 함수

    /// <summary>
    /// 타임스팬으로 시간 문자열 반환
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private string GetTimeString(TimeSpan timespan)
    {
        // The span is sorted by size: under an hour it shows minutes, under a day hours, and under
        // 30 days days, while 30 days or more gives one fixed string. Convert.ToInt32 rounds to
        // the nearest integer, with halves going to the even value. So 90 minutes is 1.5 hours and
        // prints 2, 150 minutes is 2.5 hours and also prints 2, and 59.6 minutes stays in the
        // minute case but prints 60.
        if (timespan.TotalHours < 1.0)
        {
            int iMinute = Convert.ToInt32(timespan.TotalMinutes);
            return iMinute.ToString() + GFunction.GetCommStr(60016);
        }

        if (timespan.TotalDays < 1.0)
        {
            int iHours = Convert.ToInt32(timespan.TotalHours);
            return iHours.ToString() + GFunction.GetCommStr(60017);
        }

        if (timespan.TotalDays < 30.0)
        {
            int iDays = Convert.ToInt32(timespan.TotalDays);
            return iDays.ToString() + GFunction.GetCommStr(60018);
        }

        return GFunction.GetCommStr(60019);
    }
    
    /// <summary>
    /// 만료 기간 문자열 반환
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private string GetExpireTimeString(TimeSpan timespan)
    {
        // A negative span, meaning the entry has already expired, gives an empty label, and a span
        // under a minute gives a fixed string. Longer spans fill a format string with the rounded
        // minutes, hours or days, and days have no upper cap; 36 hours is 1.5 days and formats as
        // 2.
        if (timespan.TotalSeconds < 0.0)
        {
            return string.Empty;
        }

        if (timespan.TotalMinutes < 1.0)
        {
            return GFunction.GetCommStr(60076);
        }

        if (timespan.TotalHours < 1.0)
        {
            return string.Format(GFunction.GetCommStr(60073), Convert.ToInt32(timespan.TotalMinutes));
        }

        if (timespan.TotalDays < 1.0)
        {
            return string.Format(GFunction.GetCommStr(60074), Convert.ToInt32(timespan.TotalHours));
        }

        return string.Format(GFunction.GetCommStr(60075), Convert.ToInt32(timespan.TotalDays));
    }

    #endregion

    #region Unity 메서드

    /// <summary>
    /// 매 프레임마다 호출되는 업데이트
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void Update()
    {
        // Nothing runs before mIsInitialized is set. After that, each frame with a drag flag set
        // relays out the matching list with an unforced call, which returns early unless the first
        // visible row changed.
        if (!mIsInitialized)
        {
            return;
        }

        if (mIsPackageDragging)
        {
            UpdatePackageObject(false);
        }

        if (mIsMailDragging)
        {
            UpdateMailObject(false);
        }
    }
    #endregion
}
