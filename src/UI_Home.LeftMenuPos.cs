/*
 * Drives the per-frame slide animations of the two left-hand menus (menu 0 and menu 1) of the home
 * UI. Each method reads a state code and a countdown timer. State 1 slides the back panel and
 * buttons out by MENU_HIDE_POS with InQuad, state 3 slides them back to their stored original
 * positions with OutQuad, and any other state does nothing. The timer drops by Time.deltaTime each
 * frame, and a tween starts only on the frame its normalized start point is crossed, so buttons
 * leave one after another, each started at most once. When the timer goes negative, the state
 * moves to 2 or 0, LockMenu(false) is called, and follow-up work runs: hiding one menu opens the
 * other menu or the main menu, and showing ends with tutorial checks and a one-time full-bag
 * prompt.
 */
using UnityEngine;
using DG.Tweening;

public partial class UI_Home : UISingleton<UI_Home>
{
    #region Left Menu Display
    /// <summary>
    /// 更新左侧菜单0的位置
    /// </summary>
    void UpdateLeftMenu0Pos()
    {
        // A negative state means no slide is in progress, so the whole update is skipped.
        if (mMenu0State < 0)
        {
            return;
        }

        switch (mMenu0State)
        {
            // State 1 is hiding. t is normalized progress before this frame's step and t_1 is
            // progress after it (0 at the start, 1 when the timer reaches zero). A tween fires
            // only when its threshold lies in (t, t_1], so it starts once however large or small
            // the frames are.
            case 1:
                if (mMenu0SlideTimer >= 0)
                {
                    float t = (MENU_DISPLAY_TRANSITION_TIME - mMenu0SlideTimer) / MENU_DISPLAY_TRANSITION_TIME;
                    mMenu0SlideTimer -= Time.deltaTime;
                    float t_1 = (MENU_DISPLAY_TRANSITION_TIME - mMenu0SlideTimer) / MENU_DISPLAY_TRANSITION_TIME;

                    // The back panel starts on the frame progress first rises above zero, which
                    // needs the timer to have started at or above MENU_DISPLAY_TRANSITION_TIME.
                    if (t <= 0 && t_1 > 0)
                    {
                        mLeftMenuBackTween = DOTweentUtil.LocalMove(
                            mLeftMenuBackPanel.transform,
                            mLeftMenuOriginalPosAy[0] + MENU_HIDE_POS,
                            MENU_DISPLAY_TRANSITION_TIME_2, Ease.InQuad);
                    }

                    // With a start index, buttons 0..mStartTweenIndex leave together on the first
                    // frame and the rest follow one delay step apart. For example, index 2 moves
                    // buttons 0 to 2 at once, button 3 after one MENU_DISPLAY_DELAY_TIME, and
                    // button 4 after two.
                    if (mStartTweenIndex >= 0)
                    {
                        for (int i = 0; i <= mStartTweenIndex; i++)
                        {
                            if (t <= 0 && t_1 > 0)
                            {
                                mLeftMenu0TweenAy[i] = DOTweentUtil.LocalMove(
                                    mLeftMenu0ButtonAy[i].transform,
                                    mLeftMenu0OriginalPosAy[i] + MENU_HIDE_POS,
                                    MENU_DISPLAY_TRANSITION_TIME_2, Ease.InQuad);
                            }
                        }

                        for (int j = mStartTweenIndex + 1; j < mLeftMenu0ButtonAy.Length; j++)
                        {
                            // The delay is expressed as a fraction of the transition so it can be
                            // compared with t. A button whose fraction is never crossed before the
                            // timer goes negative never starts its tween.
                            float delay = (j - mStartTweenIndex) * MENU_DISPLAY_DELAY_TIME / MENU_DISPLAY_TRANSITION_TIME;
                            if (t <= delay && t_1 > delay)
                            {
                                mLeftMenu0TweenAy[j] = DOTweentUtil.LocalMove(
                                    mLeftMenu0ButtonAy[j].transform,
                                    mLeftMenu0OriginalPosAy[j] + MENU_HIDE_POS,
                                    MENU_DISPLAY_TRANSITION_TIME_2, Ease.InQuad);
                            }
                        }
                    }
                    else
                    {
                        // Without a start index, every button is staggered, with button i starting
                        // after i+1 delay steps. So even button 0 waits one step after the back
                        // panel.
                        for (int i = 0; i < mLeftMenu0ButtonAy.Length; i++)
                        {
                            float delay = (i + 1) * MENU_DISPLAY_DELAY_TIME / MENU_DISPLAY_TRANSITION_TIME;
                            if (t <= delay && t_1 > delay)
                            {
                                mLeftMenu0TweenAy[i] = DOTweentUtil.LocalMove(
                                    mLeftMenu0ButtonAy[i].transform,
                                    mLeftMenu0OriginalPosAy[i] + MENU_HIDE_POS,
                                    MENU_DISPLAY_TRANSITION_TIME_2, Ease.InQuad);
                            }
                        }
                    }
                }
                else
                {
                    // Hiding is finished. State 2 marks menu 0 as hidden and the menu lock is
                    // released. A remembered selection opens menu 1; with no selection the main
                    // menu is shown instead.
                    mMenu0State = 2;
                    LockMenu(false);

                    if (mCurrentSelection0 != -1)
                    {
                        SetLeftMenu1Display(true, -1);
                    }
                    else
                    {
                        SetLeftMenuMainDisplay(true, -1);
                    }
                }
                break;
            // State 3 is showing. It uses the same crossing scheme as state 1, but targets the
            // original positions with OutQuad and always staggers every button starting from one
            // delay step.
            case 3:
                if (mMenu0SlideTimer >= 0)
                {
                    float t = (MENU_DISPLAY_TRANSITION_TIME - mMenu0SlideTimer) / MENU_DISPLAY_TRANSITION_TIME;
                    mMenu0SlideTimer -= Time.deltaTime;
                    float t_1 = (MENU_DISPLAY_TRANSITION_TIME - mMenu0SlideTimer) / MENU_DISPLAY_TRANSITION_TIME;

                    if (t <= 0 && t_1 > 0)
                    {
                        mLeftMenuBackTween = DOTweentUtil.LocalMove(
                            mLeftMenuBackPanel.transform,
                            mLeftMenuOriginalPosAy[0],
                            MENU_DISPLAY_TRANSITION_TIME_2, Ease.OutQuad);
                    }

                    // The loop bound comes from mLeftMenu0SpriteAy, while the button, position and
                    // tween arrays are indexed, so those arrays must be at least that long.
                    for (int i = 0; i < mLeftMenu0SpriteAy.Length; i++)
                    {
                        float delay = (i + 1) * MENU_DISPLAY_DELAY_TIME / MENU_DISPLAY_TRANSITION_TIME;
                        if (t <= delay && t_1 > delay)
                        {
                            mLeftMenu0TweenAy[i] = DOTweentUtil.LocalMove(
                                mLeftMenu0ButtonAy[i].transform,
                                mLeftMenu0OriginalPosAy[i],
                                MENU_DISPLAY_TRANSITION_TIME_2, Ease.OutQuad);
                        }
                    }
                }
                else
                {
                    // Showing is finished and state 0 is idle. What follows depends on tutorial
                    // mode first, then on the active scene.
                    mMenu0State = 0;
                    LockMenu(false);

                    if (GData.mIsNovice)
                    {
                        // Because && short-circuits, the 204/404 check runs only when the 203/303
                        // check returns false. The 203/313 check runs only when both return false.
                        if (!UI_NoviceTeaching.CheckNovice(203, 303) && !UI_NoviceTeaching.CheckNovice(204, 404))
                        {
                            UI_NoviceTeaching.CheckNovice(203, 313);
                        }
                    }
                    else if (GetActiveScene() == EHomeScene.Laboratory)
                    {
                        // The step-1102 teach for 211 runs only when teach 210 is complete and the
                        // first-time flag is still set.
                        if (UI_NoviceTeaching.CheckFirstTimeTeachCompletion(210) && GData.mIsInFirstTime)
                        {
                            UI_NoviceTeaching.CheckFirstTimeTeach(211, 1102);
                        }
                    }
                    else if (GetActiveScene() == EHomeScene.ExploreTeam)
                    {
                        // The search timer label is visible only while a search has started.
                        // Facility state [1,1] is set to 0 in that case and to 1 otherwise.
                        GameObjectUtil.SetGobjActive(mSearchTimeL.gameObject, GFunction.ChkIsStartSearch());
                        if (GFunction.ChkIsStartSearch())
                        {
                            FACILITY_FUNTION_ACTIVE_STATE[1, 1] = 0;
                        }
                        else
                        {
                            FACILITY_FUNTION_ACTIVE_STATE[1, 1] = 1;
                        }
                        // The return value is not used here.
                        UI_NoviceTeaching.CheckFirstTimeTeachCompletion(213);
                    }

                    // The reminder flag is set whether or not the message was shown. So the prompt
                    // appears at most once until GData.PlayerPackageReminder is reset, and a count
                    // that passes 180 later gets no prompt.
                    if (mIsCheckPackage)
                    {
                        if (GData.PlayerPackageCount > 180 && !GData.PlayerPackageReminder)
                        {
                            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60098, OnLeftMenu0BagFullMsg);
                        }
                        GData.PlayerPackageReminder = true;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 更新左侧菜单1的位置
    /// </summary>
    void UpdateLeftMenu1Pos()
    {
        // A negative menu 1 state means no slide is in progress.
        if (mMenu1State < 0)
        {
            return;
        }

        switch (mMenu1State)
        {
            // Menu 1 hiding uses the same progress crossing and start-index stagger as menu 0,
            // driven by mStartTweenIndex1, and also slides the morale panel.
            case 1:
                if (mMenu1SlideTimer >= 0)
                {
                    float t = (MENU_DISPLAY_TRANSITION_TIME - mMenu1SlideTimer) / MENU_DISPLAY_TRANSITION_TIME;
                    mMenu1SlideTimer -= Time.deltaTime;
                    float t_1 = (MENU_DISPLAY_TRANSITION_TIME - mMenu1SlideTimer) / MENU_DISPLAY_TRANSITION_TIME;

                    if (t <= 0 && t_1 > 0)
                    {
                        mLeftMenuBackTween = DOTweentUtil.LocalMove(
                            mLeftMenuBackPanel.transform,
                            mLeftMenuOriginalPosAy[0] + MENU_HIDE_POS,
                            MENU_DISPLAY_TRANSITION_TIME_2, Ease.InQuad);
                    }

                    if (mStartTweenIndex1 >= 0)
                    {
                        for (int i = 0; i <= mStartTweenIndex1; i++)
                        {
                            if (t <= 0 && t_1 > 0)
                            {
                                mLeftMenu1TweenAy[i] = DOTweentUtil.LocalMove(
                                    mLeftMenu1ButtonAy[i].transform,
                                    mLeftMenu1OriginalPosAy[i] + MENU_HIDE_POS,
                                    MENU_DISPLAY_TRANSITION_TIME_2, Ease.InQuad);
                            }
                        }

                        for (int j = mStartTweenIndex1 + 1; j < mLeftMenu1ButtonAy.Length; j++)
                        {
                            float delay = (j - mStartTweenIndex1) * MENU_DISPLAY_DELAY_TIME / MENU_DISPLAY_TRANSITION_TIME;
                            if (t <= delay && t_1 > delay)
                            {
                                mLeftMenu1TweenAy[j] = DOTweentUtil.LocalMove(
                                    mLeftMenu1ButtonAy[j].transform,
                                    mLeftMenu1OriginalPosAy[j] + MENU_HIDE_POS,
                                    MENU_DISPLAY_TRANSITION_TIME_2, Ease.InQuad);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < mLeftMenu1ButtonAy.Length; i++)
                        {
                            float delay = (i + 1) * MENU_DISPLAY_DELAY_TIME / MENU_DISPLAY_TRANSITION_TIME;
                            if (t <= delay && t_1 > delay)
                            {
                                mLeftMenu1TweenAy[i] = DOTweentUtil.LocalMove(
                                    mLeftMenu1ButtonAy[i].transform,
                                    mLeftMenu1OriginalPosAy[i] + MENU_HIDE_POS,
                                    MENU_DISPLAY_TRANSITION_TIME_2, Ease.InQuad);
                            }
                        }
                    }

                    //士气
                    if (t <= 1 && t_1 > 1)
                    {
                        // The morale panel starts when progress crosses 1, which is the frame the
                        // timer drops below zero, just before the next frame takes the completion
                        // branch.
                        mMoraleTween = DOTweentUtil.LocalMove(
                            mMoraleRoot.transform,
                            mMoraleOriginalPos + MENU_HIDE_POS,
                            MENU_DISPLAY_TRANSITION_TIME_2, Ease.InQuad);
                    }
                }
                else
                {
                    // Menu 1 is hidden. With a selection in the Morale scene, the skinship start
                    // effect coroutine runs. With no selection, menu 0 slides back in. A selection
                    // in any other scene triggers nothing further.
                    mMenu1State = 2;
                    LockMenu(false);

                    if (mCurrentSelection1 != -1)
                    {
                        if (GetActiveScene() == EHomeScene.Morale)
                        {
                            CoroutineManager.StartCoroutineEx(PlaySkinshipStartEffect(), false);
                        }
                    }
                    else
                    {
                        SetLeftMenu0Display(true, -1);
                    }
                }
                break;
            // Menu 1 showing returns the back panel, the buttons and the morale panel to their
            // stored positions using the same crossing timing.
            case 3:
                if (mMenu1SlideTimer >= 0)
                {
                    float t = (MENU_DISPLAY_TRANSITION_TIME - mMenu1SlideTimer) / MENU_DISPLAY_TRANSITION_TIME;
                    mMenu1SlideTimer -= Time.deltaTime;
                    float t_1 = (MENU_DISPLAY_TRANSITION_TIME - mMenu1SlideTimer) / MENU_DISPLAY_TRANSITION_TIME;

                    if (t <= 0 && t_1 > 0)
                    {
                        mLeftMenuBackTween = DOTweentUtil.LocalMove(
                            mLeftMenuBackPanel.transform,
                            mLeftMenuOriginalPosAy[0],
                            MENU_DISPLAY_TRANSITION_TIME_2, Ease.OutQuad);
                    }

                    // As with menu 0, the loop bound comes from the sprite array while the button,
                    // position and tween arrays are indexed.
                    for (int i = 0; i < mLeftMenu1SpriteAy.Length; i++)
                    {
                        float delay = (i + 1) * MENU_DISPLAY_DELAY_TIME / MENU_DISPLAY_TRANSITION_TIME;
                        if (t <= delay && t_1 > delay)
                        {
                            mLeftMenu1TweenAy[i] = DOTweentUtil.LocalMove(
                                mLeftMenu1ButtonAy[i].transform,
                                mLeftMenu1OriginalPosAy[i],
                                MENU_DISPLAY_TRANSITION_TIME_2, Ease.OutQuad);
                        }
                    }

                    //士气
                    if (t <= 1 && t_1 > 1)
                    {
                        // The morale panel returns to mMoraleOriginalPos on the last animation
                        // frame.
                        mMoraleTween = DOTweentUtil.LocalMove(
                            mMoraleRoot.transform,
                            mMoraleOriginalPos,
                            MENU_DISPLAY_TRANSITION_TIME_2, Ease.OutQuad);
                    }
                }
                else
                {
                    // Menu 1 is shown and idle. RankWar opens the class main view and checks
                    // first-time teaching 215; Morale checks 218.
                    mMenu1State = 0;
                    LockMenu(false);

                    if (GetActiveScene() == EHomeScene.RankWar)
                    {
                        openCloseClassMain(true);
                        UI_NoviceTeaching.CheckFirstTimeTeachCompletion(215);
                    }
                    else if (GetActiveScene() == EHomeScene.Morale)
                    {
                        UI_NoviceTeaching.CheckFirstTimeTeachCompletion(218);
                    }

                    // This is the same one-time full-bag prompt as menu 0, except the message
                    // button calls OnLeftMenu1BagFullMsg.
                    if (mIsCheckPackage)
                    {
                        if (GData.PlayerPackageCount > 180 && !GData.PlayerPackageReminder)
                        {
                            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60098, OnLeftMenu1BagFullMsg);
                        }
                        GData.PlayerPackageReminder = true;
                    }
                }
                break;
        }
    }
    #endregion
}
