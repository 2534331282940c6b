/*
 * Runs the show and hide transitions for the home screen's left menus: a row of main panels, two
 * rows of sub-menu buttons (menu 0 and menu 1) and a shared back panel. ResetLeftMenu puts every
 * element at its original position plus MENU_HIDE_POS and sets the state codes, so the main menu
 * starts at 0 and both sub-menus at 2. The Set...Display methods kill any running tweens, set a
 * state code and load a timer with MENU_DISPLAY_TRANSITION_TIME. These methods never move anything
 * over time; they only set the start pose and flags.
 */
using UnityEngine;
using DG.Tweening;

public partial class UI_Home : UISingleton<UI_Home>
{
	private void ResetLeftMenu()
	{
		mMenuState = 0;
		mMenuDisplayTimer = 0f;
		for (int i = 0; i < mLeftMenuPanelAy.Length; i++)
		{
			mLeftMenuPanelAy[i].transform.localPosition = mLeftMenuOriginalPosAy[i] + MENU_HIDE_POS;
			mLeftMenuPanelAy[i].transform.localRotation = Quaternion.Euler(MENU_SHOW_ROT);
			mLeftMenuPanelAy[i].transform.localScale = Vector3.one;
			GameObjectUtil.SetGobjActive(mLeftMenuPanelAy[i].gameObject, true);
		}
		mMenu0State = 2;
		mMenu0SlideTimer = 0f;
		mLeftMenu0Panel.ResetPosition();
		for (int j = 0; j < mLeftMenu0SpriteAy.Length; j++)
		{
			mLeftMenu0ButtonAy[j].transform.localPosition = mLeftMenu0OriginalPosAy[j] + MENU_HIDE_POS;
			mLeftMenu0ButtonAy[j].transform.localRotation = Quaternion.Euler(MENU_SHOW_ROT);
			mLeftMenu0ButtonAy[j].transform.localScale = Vector3.one;
			GameObjectUtil.SetGobjActive(mLeftMenu0ButtonAy[j].gameObject, true);
		}
		mMenu1State = 2;
		mMenu1SlideTimer = 0f;
		mLeftMenu1Panel.ResetPosition();
		for (int k = 0; k < mLeftMenu1SpriteAy.Length; k++)
		{
			mLeftMenu1ButtonAy[k].transform.localPosition = mLeftMenu1OriginalPosAy[k] + MENU_HIDE_POS;
			mLeftMenu1ButtonAy[k].transform.localRotation = Quaternion.Euler(MENU_SHOW_ROT);
			mLeftMenu1ButtonAy[k].transform.localScale = Vector3.one;
			GameObjectUtil.SetGobjActive(mLeftMenu1ButtonAy[k].gameObject, true);
		}
		// The back panel has no stored position of its own and uses main panel 0's original
		// position as its base.
		mLeftMenuBackPanel.transform.localPosition = mLeftMenuOriginalPosAy[0] + MENU_HIDE_POS;
		mLeftMenuBackPanel.transform.localRotation = Quaternion.Euler(MENU_SHOW_ROT);
		mLeftMenuBackPanel.transform.localScale = Vector3.one;
		GameObjectUtil.SetGobjActive(mLeftMenuBackPanel.gameObject, true);
		openCloseClassMain(false);
		GameObjectUtil.SetGobjActive(mSearchTimeL.gameObject, false);
		mMoraleRoot.transform.localPosition = mMoraleOriginalPos + MENU_HIDE_POS;
		GameObjectUtil.SetGobjActive(mMoraleRoot, false);
		GameObjectUtil.SetGobjActive(mSkinshipMask, false);
		UpdateActiveStateColor();
		UpdateBtnNames();
	}

	/// <summary>
	/// iSelection is used only on the hide path, where it is stored in mCurrentSelection;
	/// SetLeftMenu0Display later reads that value to choose which sub-menu buttons to show.
	/// </summary>
	private void SetLeftMenuMainDisplay(bool iShow, int iSelection)
	{
		if (iShow)
		{
			// The login reward request goes out only when no server reply is pending and the
			// novice, login-reward-check and first-time flags are all false.
			if (!GFunction.IsWaitServer() && !GData.mIsNovice && !GData.mIsCheckLoginReward && !GData.mIsInFirstTime)
			{
				GFunction.sendLoginReward();
			}
			mMenuDisplayTimer = MENU_DISPLAY_TRANSITION_TIME;
			mMenuState = 3;
			for (int i = 0; i < mLeftMenuPanelAy.Length; i++)
			{
				// The old tween is killed before the transform is reset so that it cannot keep
				// writing over the new start pose.
				if (mLeftMenuTweenAy[i] != null)
				{
					mLeftMenuTweenAy[i].Kill();
				}
				mLeftMenuPanelAy[i].transform.localPosition = mLeftMenuOriginalPosAy[i] + MENU_HIDE_POS;
				mLeftMenuPanelAy[i].transform.localRotation = Quaternion.Euler(MENU_SHOW_ROT);
				mLeftMenuPanelAy[i].transform.localScale = Vector3.one;
				GameObjectUtil.SetGobjActive(mLeftMenuPanelAy[i].gameObject, true);
			}
			UpdateActiveStateColor();
			UpdateBtnNames();
			return;
		}
		// The hide path locks the menu and leaves the panel positions as they are, so the panels
		// leave from wherever they currently sit.
		LockMenu(true);
		mCurrentSelection = iSelection;
		mMenuDisplayTimer = MENU_DISPLAY_TRANSITION_TIME;
		mMenuState = 1;
		for (int j = 0; j < mLeftMenuPanelAy.Length; j++)
		{
			if (mLeftMenuTweenAy[j] != null)
			{
				mLeftMenuTweenAy[j].Kill();
			}
			mLeftMenuPanelAy[j].transform.localRotation = Quaternion.Euler(MENU_SHOW_ROT);
			mLeftMenuPanelAy[j].transform.localScale = Vector3.one;
			GameObjectUtil.SetGobjActive(mLeftMenuPanelAy[j].gameObject, true);
		}
	}

	private void SetLeftMenu0Display(bool iShow, int iSelection)
	{
		if (iShow)
		{
			if (!GFunction.IsWaitServer() && !GData.mIsNovice && !GData.mIsCheckLoginReward && !GData.mIsInFirstTime)
			{
				GFunction.sendLoginReward();
			}
			mMenu0SlideTimer = MENU_DISPLAY_TRANSITION_TIME;
			mMenu0State = 3;
			for (int i = 0; i < mLeftMenu0SpriteAy.Length; i++)
			{
				if (mLeftMenu0TweenAy[i] != null)
				{
					mLeftMenu0TweenAy[i].Kill();
				}
				mLeftMenu0ButtonAy[i].transform.localPosition = mLeftMenu0OriginalPosAy[i] + MENU_HIDE_POS;
				mLeftMenu0ButtonAy[i].transform.localRotation = Quaternion.Euler(MENU_SHOW_ROT);
				GameObjectUtil.SetGobjActive(mLeftMenu0ButtonAy[i].gameObject, true);
			}
			if (mLeftMenuBackTween != null)
			{
				mLeftMenuBackTween.Kill();
			}
			mLeftMenuBackPanel.transform.localPosition = mLeftMenuOriginalPosAy[0] + MENU_HIDE_POS;
			mLeftMenuBackPanel.transform.localRotation = Quaternion.Euler(MENU_SHOW_ROT);
			GameObjectUtil.SetGobjActive(mLeftMenuBackPanel.gameObject, true);
			mLeftMenuBackLabel.text = GFunction.GetCommStr(BACKBUTTON_NAME);
			int iActiveCount = 0;
			// Rows 0 to 4 of FACILITY_FUNTION_ACTIVE_STATE are indexed by the current selection,
			// and a value of 0 or 1 shows the button. For a row of 0, 1, 2, buttons 0 and 1 are
			// shown and button 2 is hidden. Any other selection hides every button.
			if (mCurrentSelection >= 0 && mCurrentSelection < 5)
			{
				for (int j = 0; j < mLeftMenu0SpriteAy.Length; j++)
				{
					byte iActionState = FACILITY_FUNTION_ACTIVE_STATE[mCurrentSelection, j];
					if (iActionState == 0 || iActionState == 1)
					{
						GameObjectUtil.SetGobjActive(mLeftMenu0ButtonAy[j].gameObject, true);
						iActiveCount++;
					}
					else
					{
						GameObjectUtil.SetGobjActive(mLeftMenu0ButtonAy[j].gameObject, false);
					}
				}
			}
			else
			{
				for (int k = 0; k < mLeftMenu0SpriteAy.Length; k++)
				{
					GameObjectUtil.SetGobjActive(mLeftMenu0ButtonAy[k].gameObject, false);
				}
			}
			// Bounds are recomputed after the buttons are switched on or off, then the drag amount
			// is set to zero twice, first with the last argument false and then with it true.
			mLeftMenu0Panel.InvalidateBounds();
			mLeftMenu0Panel.SetDragAmount(0f, 0f, false);
			mLeftMenu0Panel.SetDragAmount(0f, 0f, true);
			// Scrolling is enabled only when at least four buttons are visible and the player is
			// not a novice; with three visible, the panel stays fixed.
			if (iActiveCount >= 4)
			{
				if (GData.mIsNovice)
				{
					mLeftMenu0Panel.enabled = false;
				}
				else
				{
					mLeftMenu0Panel.enabled = true;
				}
			}
			else
			{
				mLeftMenu0Panel.enabled = false;
			}
			UpdateActiveStateColor();
			UpdateBtnNames();
			return;
		}
		LockMenu(true);
		mMenu0SlideTimer = MENU_DISPLAY_TRANSITION_TIME;
		mMenu0State = 1;
		mStartTweenIndex = -1;
		for (int i = 0; i < mLeftMenu0SpriteAy.Length; i++)
		{
			if (mLeftMenu0TweenAy[i] != null)
			{
				mLeftMenu0TweenAy[i].Kill();
			}
			mLeftMenu0ButtonAy[i].transform.localRotation = Quaternion.Euler(MENU_SHOW_ROT);
			// This is the offset from the button's sprite to the back panel, expressed in the
			// button's local space. The loop keeps the last index whose y is below 50, or -1 if
			// none is.
			Vector3 localPosition = mLeftMenu0ButtonAy[i].transform.InverseTransformVector(mLeftMenuBackPanel.transform.position - mLeftMenu0SpriteAy[i].transform.position);
			if (localPosition.y < 50f)
			{
				mStartTweenIndex = i;
			}
		}
		if (mLeftMenuBackTween != null)
		{
			mLeftMenuBackTween.Kill();
		}
		mLeftMenuBackPanel.transform.localRotation = Quaternion.Euler(MENU_SHOW_ROT);
		GameObjectUtil.SetGobjActive(mLeftMenuBackPanel.gameObject, true);
		// The search time label is hidden while the sub-menu is leaving.
		GameObjectUtil.SetGobjActive(mSearchTimeL.gameObject, false);
	}
}
