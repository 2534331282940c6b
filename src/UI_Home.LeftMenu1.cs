/*
 * Drives the home screen's left menus: it slides the second sub menu in or out, locks menu input,
 * dims facilities that are not open, names buttons by room, and refreshes the first week bonus,
 * first charge, gift box and chat badges. Showing or hiding records a restarted slide timer and a
 * state code in mMenu1SlideTimer and mMenu1State, and hiding locks input through LockMenu first.
 * The bonus methods call each other by server time, which is local UTC plus
 * GData.mServerClientTimeGap. Colours and availability come from FACILITY_ACTIVE_STATE and
 * FACILITY_FUNTION_ACTIVE_STATE, where a byte of 1 means open.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using DG.Tweening;

public partial class UI_Home : UISingleton<UI_Home> {
    /// <summary>
    /// Every array indexed in these loops must be at least as long as mLeftMenu1SpriteAy, since
    /// that length bounds each loop.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	private void SetLeftMenu1Display(bool iShow, int iSelection = -1) {
		if (iShow)
		{
			// The login reward request goes out only when no server reply is pending and the
			// player is past the novice, first-time and already-checked stages.
			if (!GFunction.IsWaitServer() && !GData.mIsNovice && !GData.mIsCheckLoginReward && !GData.mIsInFirstTime)
			{
				GFunction.sendLoginReward();
			}
			mMenu1SlideTimer = MENU_DISPLAY_TRANSITION_TIME;
			// State 3 marks a show and 1 a hide; both restart the slide timer at the full
			// transition time.
			mMenu1State = 3;
			for (int i = 0; i < mLeftMenu1SpriteAy.Length; i++)
			{
				if (mLeftMenu1TweenAy[i] != null)
				{
					// Killing without completing leaves each tween where it stopped, so the
					// position set next starts from a known place.
					DG.Tweening.TweenExtensions.Kill(mLeftMenu1TweenAy[i], false);
				}
				mLeftMenu1ButtonAy[i].transform.localPosition = mLeftMenu1OriginalPosAy[i] + MENU_HIDE_POS;
				mLeftMenu1ButtonAy[i].transform.localRotation = UnityEngine.Quaternion.Euler(MENU_SHOW_ROT);
				GameObjectUtil.SetGobjActive(mLeftMenu1ButtonAy[i].gameObject, true);
			}
			if (mLeftMenuBackTween != null)
			{
				DG.Tweening.TweenExtensions.Kill(mLeftMenuBackTween, false);
			}
			mLeftMenuBackPanel.transform.localPosition = mLeftMenuOriginalPosAy[0] + MENU_HIDE_POS;
			mLeftMenuBackPanel.transform.localRotation = UnityEngine.Quaternion.Euler(MENU_SHOW_ROT);
			GameObjectUtil.SetGobjActive(mLeftMenuBackPanel.gameObject, true);
			mLeftMenuBackLabel.text = GFunction.GetCommStr(BACKBUTTON_NAME);
			if (mMoraleTween != null)
			{
				DG.Tweening.TweenExtensions.Kill(mMoraleTween, false);
			}
			mMoraleRoot.transform.localPosition = mMoraleOriginalPos + MENU_HIDE_POS;
			// This second pass turns every button off again after placing it, so the buttons end
			// hidden at their offset positions.
			for (int j = 0; j < mLeftMenu1SpriteAy.Length; j++)
			{
				GameObjectUtil.SetGobjActive(mLeftMenu1ButtonAy[j].gameObject, false);
			}
			mLeftMenu1Panel.ResetPosition();
			mLeftMenu1Panel.enabled = false;
			// Colours and names are refreshed for whichever room is active now.
			UpdateActiveStateColor();
			UpdateBtnNames();
		}
		else
		{
			// Input is locked before the hide starts, so no button can be pressed mid slide.
			LockMenu(true);
			mMenu1SlideTimer = MENU_DISPLAY_TRANSITION_TIME;
			mMenu1State = 1;
			// -1 stays only if no sprite qualifies. The loop overwrites the index, so it ends as
			// the highest one whose offset to the back panel, in the button's local space, has y
			// under 50: offsets of 120, 70, 30 and -10 give 3.
			mStartTweenIndex1 = -1;
			for (int k = 0; k < mLeftMenu1SpriteAy.Length; k++)
			{
				if (mLeftMenu1TweenAy[k] != null)
				{
					DG.Tweening.TweenExtensions.Kill(mLeftMenu1TweenAy[k], false);
				}
				mLeftMenu1ButtonAy[k].transform.localRotation = UnityEngine.Quaternion.Euler(MENU_SHOW_ROT);
				UnityEngine.Vector3 vector = mLeftMenu1ButtonAy[k].transform.InverseTransformVector(mLeftMenuBackPanel.transform.position - mLeftMenu1SpriteAy[k].transform.position);
				if (vector.y < 50f)
				{
					mStartTweenIndex1 = k;
				}
			}
			if (mLeftMenuBackTween != null)
			{
				DG.Tweening.TweenExtensions.Kill(mLeftMenuBackTween, false);
			}
			mLeftMenuBackPanel.transform.localRotation = UnityEngine.Quaternion.Euler(MENU_SHOW_ROT);
			GameObjectUtil.SetGobjActive(mLeftMenuBackPanel.gameObject, true);
			openCloseClassMain(false);
			if (mMoraleTween != null)
			{
				DG.Tweening.TweenExtensions.Kill(mMoraleTween, false);
			}
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LockMenu(bool iLock)
	{
		mMenuLocked = iLock;
		if (mMenuLocked)
		{
			for (int i = 0; i < mLeftMenuColliderAy.Length; i++)
			{
				mLeftMenuColliderAy[i].enabled = false;
			}
			for (int j = 0; j < mLeftMenu0ColliderAy.Length; j++)
			{
				mLeftMenu0ColliderAy[j].enabled = false;
			}
			for (int k = 0; k < mLeftMenu1ColliderAy.Length; k++)
			{
				mLeftMenu1ColliderAy[k].enabled = false;
			}
			mLeftMenu0BackPanel.enabled = false;
			mLeftMenu1BackPanel.enabled = false;
			mLeftMenuBackCollider.enabled = false;
		}
		else
		{
			for (int l = 0; l < mLeftMenuColliderAy.Length; l++)
			{
				mLeftMenuColliderAy[l].enabled = true;
			}
			for (int m = 0; m < mLeftMenu0ColliderAy.Length; m++)
			{
				mLeftMenu0ColliderAy[m].enabled = true;
			}
			for (int n = 0; n < mLeftMenu1ColliderAy.Length; n++)
			{
				mLeftMenu1ColliderAy[n].enabled = true;
			}
			mLeftMenu0BackPanel.enabled = true;
			mLeftMenu1BackPanel.enabled = true;
			mLeftMenuBackCollider.enabled = true;
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateActiveStateColor()
	{
		// A state of 1 draws a facility at full colour; any other value dims it to half grey with
		// a muted label. FACILITY_ACTIVE_STATE needs an entry for each panel.
		for (int i = 0; i < mLeftMenuPanelAy.Length; i++)
		{
			byte b = FACILITY_ACTIVE_STATE[i];
			if (b == 1)
			{
				mLeftMenuPanelAy[i].defaultColor = new UnityEngine.Color(1f, 1f, 1f);
				mLeftMenuSpriteAy[i].color = new UnityEngine.Color(1f, 1f, 1f);
				mLeftMenuIconAy[i].color = new UnityEngine.Color(1f, 1f, 1f);
				mLeftMenuLabelAy[i].color = new UnityEngine.Color(0.824f, 0.996f, 0.996f);
			}
			else
			{
				mLeftMenuPanelAy[i].defaultColor = new UnityEngine.Color(0.5f, 0.5f, 0.5f);
				mLeftMenuSpriteAy[i].color = new UnityEngine.Color(0.5f, 0.5f, 0.5f);
				mLeftMenuIconAy[i].color = new UnityEngine.Color(0.5f, 0.5f, 0.5f);
				mLeftMenuLabelAy[i].color = new UnityEngine.Color(0.51f, 0.63f, 0.63f);
			}
		}
		// Sub menu entries use the selected facility's row; with no selection in 0..4 their
		// colours are left as they were.
		if (mCurrentSelection >= 0 && mCurrentSelection < 5)
		{
			for (int m = 0; m < mLeftMenu0SpriteAy.Length; m++)
			{
				byte b5 = FACILITY_FUNTION_ACTIVE_STATE[mCurrentSelection, m];
				if (b5 == 1)
				{
					mLeftMenu0ButtonAy[m].defaultColor = new UnityEngine.Color(1f, 1f, 1f);
					mLeftMenu0SpriteAy[m].color = new UnityEngine.Color(1f, 1f, 1f);
					mLeftMenu0LabelAy[m].color = new UnityEngine.Color(0.824f, 0.996f, 0.996f);
				}
				else
				{
					mLeftMenu0ButtonAy[m].defaultColor = new UnityEngine.Color(0.5f, 0.5f, 0.5f);
					mLeftMenu0SpriteAy[m].color = new UnityEngine.Color(0.5f, 0.5f, 0.5f);
					mLeftMenu0LabelAy[m].color = new UnityEngine.Color(0.51f, 0.63f, 0.63f);
				}
			}
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateFirstWeekBonusTime()
	{
		// The loop body runs once, and the breaks only end it early.
		while (true)
		{
			if (mIsUpdateFirstWeekBonus)
			{
				DateTime dateTime = DateTime.UtcNow + GData.mServerClientTimeGap;
				TimeSpan timeSpan = GData.mNextFirstWeekBonusTime - dateTime;
				// Past the reset time, UpdateFirstWeekBonus takes its claim branch, which does not
				// call back here, so the two methods do not recurse.
				if (dateTime >= GData.mNextFirstWeekBonusTime)
				{
					UpdateFirstWeekBonus();
					break;
				}
				// A remaining span of 1 day 3 hours takes the day form; 5 hours takes the hour
				// form.
				if (timeSpan.Days > 0)
				{
					mFirstWeekBonusHintLabel.text = string.Format("BONUS_RESET_TIME", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				}
				else
				{
					mFirstWeekBonusHintLabel.text = string.Format("BONUS_RESET_TIME_HOUR", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				}
			}
			break;
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateFirstWeekBonus()
	{
		// Novices only lose the show flag; the button's visibility is left as it is.
		if (GData.mIsNovice)
		{
			mIsShowFirstWeekBonus = false;
			return;
		}
		// At step 7 the bonus is over, so the countdown stops and the button is hidden.
		if (GData.mFirstWeekBonusStep >= 7)
		{
			mIsUpdateFirstWeekBonus = false;
			mIsShowFirstWeekBonus = false;
			GameObjectUtil.SetGobjActive(mFirstWeekBonusBtn.gameObject, false);
			return;
		}
		mIsShowFirstWeekBonus = true;
		DateTime dateTime = DateTime.UtcNow + GData.mServerClientTimeGap;
		// Once the reset time has passed, the claim view replaces the countdown.
		if (dateTime >= GData.mNextFirstWeekBonusTime)
		{
			mIsUpdateFirstWeekBonus = false;
			GameObjectUtil.SetGobjActive(mFirstWeekBonusHint, true);
			GameObjectUtil.SetGobjActive(mFirstWeekBonusHintLabel.gameObject, false);
			GameObjectUtil.SetGobjActive(mFirstWeekBonusBox1, false);
			GameObjectUtil.SetGobjActive(mFirstWeekBonusBox2, true);
		}
		else
		{
			// The flag is set before the call, because UpdateFirstWeekBonusTime does nothing while
			// it is false.
			mIsUpdateFirstWeekBonus = true;
			GameObjectUtil.SetGobjActive(mFirstWeekBonusHint, false);
			GameObjectUtil.SetGobjActive(mFirstWeekBonusHintLabel.gameObject, true);
			GameObjectUtil.SetGobjActive(mFirstWeekBonusBox1, true);
			GameObjectUtil.SetGobjActive(mFirstWeekBonusBox2, false);
			UpdateFirstWeekBonusTime();
		}
		// Days left are 7 minus the step: step 2 shows 5.
		mFirstWeekBonusDayLabel.text = (7 - GData.mFirstWeekBonusStep).ToString();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateFirstCharge()
	{
		GameObjectUtil.SetGobjActive(mBtnFirstChargeObj, GFunction.ChkShowFirstChargeBtn());
		GameObjectUtil.SetGobjActive(mFirstChargeHintObj, GFunction.ChkShowFirstChargeHint());
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private int IsFacilityActive(EHomeScene iScene, int iIndex)
	{
		// The main menu reads the facility state of panel iIndex; each facility reads its row of
		// FACILITY_FUNTION_ACTIVE_STATE, in the panel order of mCurrentSelection.
		switch (iScene)
		{
		case EHomeScene.None:
		case EHomeScene.Main:
			// None is treated as the main screen.
			return FACILITY_ACTIVE_STATE[iIndex];
		case EHomeScene.Lounge:
			return FACILITY_FUNTION_ACTIVE_STATE[0, iIndex];
		case EHomeScene.InfoCenter:
		// InfoCenter and ExploreTeam share row 1.
		case EHomeScene.ExploreTeam:
			return FACILITY_FUNTION_ACTIVE_STATE[1, iIndex];
		case EHomeScene.Laboratory:
			return FACILITY_FUNTION_ACTIVE_STATE[2, iIndex];
		case EHomeScene.Infirmary:
			return FACILITY_FUNTION_ACTIVE_STATE[3, iIndex];
		default:
			// A room that a panel's sub menu opens (conquer war, rank war, bounty mission, morale)
			// is as open as the entry it was opened from.
			if (mCurrentSelection >= 0 && mCurrentSelection < 5 && mCurrentSelection0 >= 0 && mCurrentSelection0 < 6)
				return FACILITY_FUNTION_ACTIVE_STATE[mCurrentSelection, mCurrentSelection0];
			// Outside those ranges the room counts as closed.
			return 0;
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private string GetFacilityName(EHomeScene iScene)
	{
		// The main screen's name comes from stage progress. Each room's name id is the base plus
		// its enum value, so a value of 3 reads FACILITY_NAME_UISTR + 3.
		if (iScene == EHomeScene.None || iScene == EHomeScene.Main)
		{
			return GFunction.GetHometownNameByStageClear();
		}
		return GFunction.GetUIStr(FACILITY_NAME_UISTR + (int)iScene);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetExtraMenuDisplay(EHomeScene iScene)
	{
		// The morale block and its help button belong to the morale room, the team battle AP to the
		// bounty mission.
		GameObjectUtil.SetGobjActive(mMoraleRoot, iScene == EHomeScene.Morale);
		// Even in the morale room, the help button stays hidden while a skinship is in progress.
		GameObjectUtil.SetGobjActive(mSkinshipHelpBtn.gameObject, iScene == EHomeScene.Morale && !mIsInSkinship);
		openCloseConnectBattle(iScene == EHomeScene.BountyMission);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateExtraMenu()
	{
		// This reapplies the extra blocks for the room now shown.
		SetExtraMenuDisplay(mNowScene);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateBtnNames()
	{
		// Sub menu names are UI strings numbered by room and button: base + scene * 10 + button.
		int iScene = (int)GetActiveScene();
		for (int i = 0; i < mLeftMenu0LabelAy.Length; i++)
		{
			// Scene 2, button 3 reads MENU0_NAME_UISTR + 23. Ids stay apart only while a menu has
			// no more than 10 buttons.
			mLeftMenu0LabelAy[i].text = GFunction.GetUIStr(MENU0_NAME_UISTR + iScene * 10 + i);
		}
		for (int j = 0; j < mLeftMenu1LabelAy.Length; j++)
		{
			mLeftMenu1LabelAy[j].text = GFunction.GetUIStr(MENU1_NAME_UISTR + iScene * 10 + j);
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateHint()
	{
		// The gift box counts unread mail and packages, as the bottom menu does; novices do not see it.
		int count = GData.PlayerUnreadMailCount + GData.PlayerPackageCount;
		GameObjectUtil.SetGobjActive(mGiftBoxCollider.gameObject, !GData.mIsNovice);
		GameObjectUtil.SetGobjActive(mGiftBoxHint, count > 0);
		// The badge is hidden at 0, and above 99 it reads 99+.
		mGiftBoxHintLabel.text = (count < 100) ? count.ToString() : "99+";
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateMsgNum()
	{
		// The chat badge shares the team fight screen's update, applied to this screen's objects.
		UI_TeamFightSetting.UpdateMsgNum(mChatHintObj, mChatMsgObj, mMsgNumLabel);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateEventEntry()
	{
		// Novices do not see the event entry.
		GameObjectUtil.SetGobjActive(mEventEntryBtn.gameObject, !GData.mIsNovice);
	}
}
