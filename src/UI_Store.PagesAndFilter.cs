/*
 * Handles the store screen's helper Live2D touch reactions, page switching, the coin and crystal
 * tab marks, purchase checks, item availability checks and cached sort settings. A touch picks a
 * talk message, plays its motion and voice, and starts a force-play window. UpdateHelperLive2D
 * subtracts Time.deltaTime, so it expects per-frame calls to count that window down and fire a
 * delayed second voice. SetPage stores the current page, toggles panels and the model, and
 * refreshes the tabs and title through SetPageMarkBtn and ActivePageBtn. SetPageMarkBtn can change
 * the shared mPageMark when the selected tab has no items.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

public partial class UI_Store : UISingleton<UI_Store>
{
	#region # 住人 L2D #
	[MethodImpl(MethodImplOptions.NoInlining)]
    private void OnHelperTouchEvent(int iSensorIdx)
    {
        // Touches are ignored until the greeting has set mIsGreet.
        if (!mIsGreet)
            return;

        // While force-play time remains, a new touch cannot interrupt the running reaction.
        if (mHelperL2DForcePlayTime > 0)
            return;

        mCurrentHelperTalkMessage = GetHelperTalkMessage(iSensorIdx);
        // If both sensorArea and sensorGreet are zero, the touch counts as no match and returns
        // before the motion or timers change.
        if (mCurrentHelperTalkMessage.sensorArea == 0 && mCurrentHelperTalkMessage.sensorGreet == 0)
            return;

        TL2DActionSet actionSet = GFunction.GetL2DActionSetById(mCurrentHelperTalkMessage.actionSetId);

        if (mHelperL2DModel != null)
        {
            mHelperL2DModel.PlayMotionQueue(actionSet);

            // Blush, eye light and yandere values come from the same action set, so the expression
            // matches the queued motion.
            mHelperL2DModel.BlushVal = actionSet.blush;
            mHelperL2DModel.EyeLightVal = actionSet.eyeReflect;
            mHelperL2DModel.YandereVal = actionSet.yandere;
        }

        // This duration blocks further touches until UpdateHelperLive2D counts it down to zero or
        // below.
        mHelperL2DForcePlayTime = mCurrentHelperTalkMessage.forcePlayTime;

        // With voiceId2 set, that voice plays first and a 1-second timer is armed, after which
        // UpdateHelperLive2D plays voiceId; at about 0.016 s per frame that takes roughly 63
        // frames.
        if(mCurrentHelperTalkMessage.voiceId2 != 0)
        {
            mHelperVoice2Timer = 1;
            PlayCurrentHelperLive2DVoice(Convert.ToInt32(mCurrentHelperTalkMessage.voiceId2));
        }
        else if(mCurrentHelperTalkMessage.voiceId != 0)
        {
            // A value of -1 disarms the delayed voice, because UpdateHelperLive2D only counts down
            // while the timer is zero or more.
            mHelperVoice2Timer = -1;
            PlayCurrentHelperLive2DVoice(Convert.ToInt32(mCurrentHelperTalkMessage.voiceId));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateHelperLive2D()
    {
        // Without a model, neither the force-play time nor the voice timer advances.
        if (mHelperL2DModel == null) return;

        if (mHelperL2DForcePlayTime > 0.0f)
        {
            mHelperL2DForcePlayTime -= Time.deltaTime;
        }

        if(mHelperVoice2Timer >= 0)
        {
            mHelperVoice2Timer -= Time.deltaTime;

            // Once the timer crosses below zero, the second voice plays and the timer stays
            // negative, so it fires only once.
            if(mHelperVoice2Timer < 0)
            {
                PlayCurrentHelperLive2DVoice(Convert.ToInt32(mCurrentHelperTalkMessage.voiceId));
            }
        }
    }
	#endregion

	#region # 頁面切換 #
	[MethodImpl(MethodImplOptions.NoInlining)]
    void OpenExpandList(bool isOpen) {
        // The expand list and the product buttons are shown alternately, never together.
        mExpandBtnParent.SetActive(isOpen);
		mProductBtnParent.SetActive(!isOpen);
		if (isOpen)
        {
			// The product list's scroll value is saved before the view resets, so closing the
			// expand list can return to the same spot.
			mProductScrollValue = mProductScrollView.verticalScrollBar.value;
			mProductScrollView.ResetPosition();
		}
		else
        {
			// The view is reset before the saved value is written back, and UpdatePosition then
			// applies it to the content.
			mProductScrollView.ResetPosition();
			mProductScrollView.verticalScrollBar.value = mProductScrollValue;
			mProductScrollView.UpdatePosition();
		}
	}
	#endregion

	#region # 頁面設定
	[MethodImpl(MethodImplOptions.NoInlining)]
    private void SetPage(EStorePage storePage)
    {
        mStorePage = storePage;

        switch (mStorePage)
        {
            case EStorePage.Home:
                mProductParent.SetActive(true);
                // The banner texture is loaded asynchronously only when it has none yet, so later
                // visits to Home reuse it.
                if (mStoreBanner.mainTexture == null)
                {
                    CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mStoreBanner, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(56798)), false);
                }
                if (mLive2DModel != null) mLive2DModel.Visible = true;
                break;
            case EStorePage.Coin:
            case EStorePage.Item:
            case EStorePage.Weapon:
            case EStorePage.Armor:
                // Only these four pages show the coin and crystal tabs; Exchange and Crystal hide
                // the talk panel without touching the tabs.
                GameObjectUtil.SetGobjActive(mTalkPanel, false);
                SetPageMarkBtn(storePage);
                if (mLive2DModel != null) mLive2DModel.Visible = true;
                break;
            case EStorePage.Exchange:
            case EStorePage.Crystal:
                GameObjectUtil.SetGobjActive(mTalkPanel, false);
                if (mLive2DModel != null) mLive2DModel.Visible = true;
                break;
            case EStorePage.Helper:
                GameObjectUtil.SetGobjActive(mTalkPanel, false);
                // The helper page hides the store Live2D model, while every other page shows it.
                if (mLive2DModel != null) mLive2DModel.Visible = false;
                break;
        }

        mBackBtn.SetActive(mStorePage != EStorePage.Home);
        // Sorting is offered only on the Weapon, Armor and Item pages.
        mSortBtn.SetActive(mStorePage == EStorePage.Weapon || mStorePage == EStorePage.Armor || mStorePage == EStorePage.Item);
        string titleStr = GetTitleStr();

        // The title changes only when its text differs, and mIsHideTitleEff skips the change
        // effect for a single call.
        if (mCurTitleStr != titleStr)
        {
            if (mIsHideTitleEff) {
                MonoSingleton<UI_MainBottom>.Inst.changePageTitleNoEff(titleStr);
                mIsHideTitleEff = false;
            }
            else
            {
                MonoSingleton<UI_MainBottom>.Inst.changePageTitle(titleStr, false);
            }

            TweenBackBtn(true, 0f);
            mCurTitleStr = titleStr;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetPageMarkBtn(EStorePage storePage)
    {
        // Every tab is hidden first, so the Coin page ends with no tabs at all.
        for (int i = 0; i < mPageBtn.Length; i++)
        {
            mPageBtn[i].SetActive(false);
        }

        if (storePage == EStorePage.Coin)
        {
            return;
        }

        var coinItem = GetItemList(storePage, EExchange.Coin);
        var crystalItem = GetItemList(storePage, EExchange.Crystal);
        // With coin items, the coin tab sits at x -232 and the crystal tab at x -67; otherwise the
        // crystal tab moves into the -232 slot.
        if (coinItem.Count > 0)
        {
            mPageBtn[0].transform.localPosition = new Vector3(-232f, 445f, 0);
            mPageBtn[1].transform.localPosition = new Vector3(-67f, 445f, 0);
            mPageBtn[0].SetActive(true);
        }
        else
        {
            if (mPageMark == EExchange.Coin)
            {
                mPageMark = EExchange.Crystal;
            }
            mPageBtn[1].transform.localPosition = new Vector3(-232f, 445f, 0);
        }

        // If both lists are empty, the mark moves from Coin to Crystal above and back to Coin
        // here, with no tab shown.
        if (crystalItem.Count > 0)
        {
            mPageBtn[1].SetActive(true);
        }
        else if (mPageMark == EExchange.Crystal)
        {
            mPageMark = EExchange.Coin;
        }

        ActivePageBtn(mPageMark);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ActivePageBtn(EExchange pageMark) {
		// The two states swap the sprite names between the tabs; the label color is the same
		// either way, and other EExchange values change nothing.
		switch (pageMark) {
			case EExchange.Coin:
				mPageLabel[0].color = GConst.CLR_TAB_TEXT;
				mPageSprite[0].spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15196);
				mPageLabel[1].color = GConst.CLR_TAB_TEXT;
				mPageSprite[1].spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15172);
				break;
			case EExchange.Crystal:
				mPageLabel[0].color = GConst.CLR_TAB_TEXT;
				mPageSprite[0].spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15172);
				mPageLabel[1].color = GConst.CLR_TAB_TEXT;
				mPageSprite[1].spriteName = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15196);
				break;
		}
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetChangeGroupBtn()
    {
        // Both group arrows appear only when there is more than one group.
        mNextGroupBtn.SetActive((mGroupIDList.Count > 1));
        mLastGroupBtn.SetActive((mGroupIDList.Count > 1));
    }
	#endregion

	#region # 購買流程
	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool IsConsumeCrystal(byte typeID) {
		ESellProductType type = (ESellProductType)typeID;
		switch (type) {
			case ESellProductType.CrystalCoin:
				return true;
			case ESellProductType.CrystalItem:
				return true;
			case ESellProductType.CrystalWeapon:
				return true;
			case ESellProductType.CrystalArmor:
				return true;
			default:
				return false;
		}
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool CanRecoverAP() {
		// When current AP is already at or above the maximum, a message box explains it and
		// recovery is refused.
		if (GData.mRoleData.nowAct >= GData.mRoleData.maxAct) {
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15025, null);
            return false;
		}
        return true;
    }
	#endregion

	#region # 檢查道具 #
	[MethodImpl(MethodImplOptions.NoInlining)]
    private bool HasTimeLimitItem(EStorePage storePage)
    {
        if (storePage == EStorePage.Exchange)
        {
            // On Exchange, any entry with an OpenYear above zero counts as time-limited.
            foreach (var itemData in GData.mExchangeDataDic)
            {
                var item = itemData.Value;
                if (item.OpenYear <= 0)
                    continue;

                return true;
            }
        }
        else
        {
            int coinConsumeTypeID = GetConsumeTypeID(storePage, EExchange.Coin);
            int crystalConsumeTypeID = GetConsumeTypeID(storePage, EExchange.Crystal);

            foreach (var itemData in GData.mStoreDataDic)
            {
                var item = itemData.Value;
                // Other pages check only entries of either consume type for this page, where an
                // OpenDate year above zero marks a timed item.
                if (item.TypeID != coinConsumeTypeID && item.TypeID != crystalConsumeTypeID)
                    continue;

                if (item.OpenDate.Year <= 0)
                    continue;

                return true;
            }
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool HasStoreItem(EStorePage storePage)
    {
        // Exchange always returns false here.
        if (storePage != EStorePage.Exchange)
        {
            int coinConsumeTypeID = GetConsumeTypeID(storePage, EExchange.Coin);
            int crystalConsumeTypeID = GetConsumeTypeID(storePage, EExchange.Crystal);
            foreach (var itemData in GData.mStoreDataDic)
            {
                var item = itemData.Value;
                if (item.TypeID != coinConsumeTypeID && item.TypeID != crystalConsumeTypeID)
                    continue;

                // A matching entry counts if it has no open date, or if its ProductID is in
                // mProductSaveDic; timed entries missing from that dictionary are skipped.
                if (item.OpenDate.Year <= 0)
                    return true;

                if (GData.mProductSaveDic.ContainsKey(itemData.Value.ProductID))
                    return true;
            }
        }


        return false;
    }

	#endregion

	#region # 排序篩選 #
	[MethodImpl(MethodImplOptions.NoInlining)]
    private void SetSortData(EStorePage storePage) {
        var sortPage = GetSortPageByStorePage(storePage);
        // Sort data is rebuilt from a default save struct and replaces any cached entry for the
        // page.
        var sortData = UI_FilterSortCommon.GetSortData(sortPage, default(TSortFilterDataSave));
        if (mSortDataDic.ContainsKey(storePage) == false) {
            mSortDataDic.Add(storePage, sortData);
        }
        else {
            mSortDataDic[storePage] = sortData;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnSetFilter()
    {
        SetSortData(mStorePage);

        // The list is rebuilt with the new sort data right after it is stored.
        ResetItem(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private ESortPage GetSortPageByStorePage(EStorePage storePage)
    {
        switch (storePage) {
            case EStorePage.Weapon: return ESortPage.Store_Weapon;
            case EStorePage.Armor: return ESortPage.Store_Armor;
            case EStorePage.Coin: return ESortPage.Store_Coin;
            case EStorePage.Item: return ESortPage.Store_Other;
            case EStorePage.Exchange: return ESortPage.Store_Exchange;
        }
		// Crystal, Helper and Home have no sort page, so they are logged and mapped to
		// ESortPage.Test.
		DLog.Log(this, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(56822));
        return ESortPage.Test;
    }
    #endregion
}
