/*
 * Builds the screen for one tutorial step from mCurrentData.stepData[mCurrentSubStep]: which arrow
 * variant shows, the talk box, which mask layers cover the screen, and, for stepType 2, a paged
 * popup of up to five images. OnMoveEnd keeps that popup's left and right buttons in step with the
 * scroll position. For stepTypes 0 and 1, each target path is resolved in the 2D UI hierarchy,
 * falling back to the adventure stage, and SetMaskRect lifts the object above the mask. Every lift
 * is recorded in mRestoreList and undone by ResetMaskRect, which HideAll and UpdateStepUiDisplay
 * (for stepTypes 0 to 3) call before anything new is lifted. OnMaskClickEvent moves on to the next
 * step for stepTypes 0, 2 and 3.
 */
#define DEBUG_LEVEL_WARN

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
    /// <summary>
    /// Finds the page the scroll view is nearest after a drag and shows only the buttons that can
    /// still move. With one page or none, the buttons stay as UpdateStepUiDisplay left them, which
    /// is both hidden.
    /// </summary>
    void OnMoveEnd()
    {
        if (mCount <= 1)
        {
            return;
        }

        Vector3 pos = mInfoScrollView.transform.localPosition;
        // t is the scroll progress, 0 at the first page. Pages sit at multiples of scale, so with
        // mCount 3 they are at 0, 0.5 and 1.
        float t = -pos.x / (mInfoScrollView.bounds.max.x + mInfoScrollView.bounds.min.x);
        float scale = (1f / (mCount - 1));
        // w starts at 1, so a page is picked only when t lies less than 1 from it. If no page is,
        // index stays -1 and falls into the first-page case below.
        float w = 1f;
        int index = -1;

        // For example, with mCount 3 and t 0.6 the distances are 0.6, 0.1 and 0.4, so index is 1
        // and both buttons show.
        for (int i = 0; i < mCount; i++)
        {
            if (Mathf.Abs(scale * i - t) < w)
            {
                w = Mathf.Abs(scale * i - t);
                index = i;
            }
        }

        if (index <= 0)
        {
            GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, false);
            GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, true);
        }
        else if (index < mCount - 1)
        {
            GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, true);
            GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, true);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, true);
            GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, false);
        }
    }

    /// <summary>
    /// Closes every tutorial overlay and returns lifted targets to their own panel depth and order.
    /// </summary>
    public void HideAll()
    {
        GameObjectUtil.SetGobjActive(mInfoRoot, false);
        SetTalkboxDisplay(false, Vector3.zero, string.Empty);

        ResetMaskRect();
        
        SetArrowSlideDisplay(false, 0f, 0f, 0f);
        GameObjectUtil.SetGobjActive(mMaskAll.gameObject, false);
        SetArrowDisplay(false, 0f, 0f, 0f);
        GameObjectUtil.SetGobjActive(mMaskClear.gameObject, false);

        GameObjectUtil.SetGobjActive(mArrowFatalRoot, false);
        GameObjectUtil.SetGobjActive(mArrowDefRoot, false);
        SetArrow3Display(false, 0f, 0f, 0f);
        GameObjectUtil.SetGobjActive(mArrowRoot2, false);

        GameObjectUtil.SetGobjActive(mMaskAllAdv, false);
        GameObjectUtil.SetGobjActive(mMaskBlockAdv, false);
    }

	void UpdateStepUiDisplay()
	{
		bool bAdvTarget = false;

		// arrowType 1, 2 and 3 each show one arrow variant and hide the other two. Any other value
		// hides all three.
		switch (mCurrentData.stepData[mCurrentSubStep].arrowType)
		{
			case 1:
				SetArrowDisplay(true, mCurrentData.stepData[mCurrentSubStep].arrowDirection, mCurrentData.stepData[mCurrentSubStep].arrowPosX , mCurrentData.stepData[mCurrentSubStep].arrowPosY );
				SetArrowSlideDisplay(false, 0f, 0f, 0f);
				SetArrow3Display(false, 0f, 0f, 0f);
				break;

			case 2:
				SetArrowDisplay(false, 0f, 0f, 0f);
				SetArrow3Display(false, 0f, 0f, 0f);
				SetArrowSlideDisplay(true, mCurrentData.stepData[mCurrentSubStep].arrowDirection, mCurrentData.stepData[mCurrentSubStep].arrowPosX , mCurrentData.stepData[mCurrentSubStep].arrowPosY);
				break;

			case 3:
				SetArrow3Display(true, mCurrentData.stepData[mCurrentSubStep].arrowDirection, mCurrentData.stepData[mCurrentSubStep].arrowPosX , mCurrentData.stepData[mCurrentSubStep].arrowPosY );
				SetArrowSlideDisplay(false, 0f, 0f, 0f);
				SetArrowDisplay(false, 0f, 0f, 0f);
				break;

			default:
				SetArrowDisplay(false, 0f, 0f, 0f);
				SetArrowSlideDisplay(false, 0f, 0f, 0f);
				SetArrow3Display(false, 0f, 0f, 0f);
				break;
		}

		// A talk index of 0 means no talk box. Otherwise the index is converted to int and looked
		// up through GFunction.GetText, and tifaPos becomes the y of the box position.
		if (mCurrentTalkIndex != 0)
		{
			SetTalkboxDisplay(true, new Vector3(0,mCurrentData.stepData[mCurrentSubStep].tifaPos), GFunction.GetText(Convert.ToInt32(mCurrentTalkIndex)));
		}
		else
		{
			SetTalkboxDisplay(false, Vector3.zero, string.Empty);
		}

		byte byteStepType = mCurrentData.stepData[mCurrentSubStep].stepType;

		// Only stepTypes 0 and 1 break out to the mask loop below. Types 2 and 3 return after
		// their own setup, and any other value returns with the masks left unchanged.
		switch (byteStepType)
		{
			case 0:
				GameObjectUtil.SetGobjActive(mMaskClear.gameObject, true);
				GameObjectUtil.SetGobjActive(mMaskAll.gameObject, true);
				GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false); 
				GameObjectUtil.SetGobjActive(mMaskAllAdv, false);
				GameObjectUtil.SetGobjActive(mMaskBlockAdv, false);
				ResetMaskRect();
				break;

			case 1:
				GameObjectUtil.SetGobjActive(mMaskClear.gameObject, false);
				GameObjectUtil.SetGobjActive(mMaskAll.gameObject, true);
				GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false); 
				GameObjectUtil.SetGobjActive(mMaskAllAdv, false);
				GameObjectUtil.SetGobjActive(mMaskBlockAdv, false);
				ResetMaskRect();
				break;

			case 2:
				GameObjectUtil.SetGobjActive(mMaskClear.gameObject, false);
				GameObjectUtil.SetGobjActive(mMaskAll.gameObject, true);
				GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
				GameObjectUtil.SetGobjActive(mMaskAllAdv, false);
				GameObjectUtil.SetGobjActive(mMaskBlockAdv, false);
				ResetMaskRect();

				//Info popup
				{
					GameObjectUtil.SetGobjActive(mInfoRoot, true);
					mCount = 0;

					// Non-empty names are packed into the first mCount slots as children of the
					// scroll view, 600 units apart at y 63. For example, names a, empty, b give
					// slot 0 at x 0 and slot 1 at x 600, with mCount 2. The loop reads five names
					// and five slots, so both arrays need at least five entries.
					for (int i = 0; i < 5; i++)
					{
						if (mCurrentData.stepData[mCurrentSubStep].targetName[i] != string.Empty)
						{
							GameObjectUtil.SetGobjActive(mInfoTextureAy[mCount].gameObject, true);
							mInfoTextureAy[mCount].gameObject.transform.parent = mInfoScrollView.transform;
							mInfoTextureAy[mCount].transform.localPosition = new Vector3(mCount * 600 + 0, 63);
							CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mInfoTextureAy[mCount], mCurrentData.stepData[mCurrentSubStep].targetName[i]), false);
							mCount++;
						}
						else
						{
							GameObjectUtil.SetGobjActive(mInfoTextureAy[i].gameObject, false);
							mInfoTextureAy[i].gameObject.transform.parent = mInfoScrollView.transform.parent;
						}
					}

					// Slots past the last filled one are hidden and moved back out of the scroll
					// view, so they no longer sit among the scrolled pages.
					for (int i = mCount; i < 5; i++)
					{
						GameObjectUtil.SetGobjActive(mInfoTextureAy[i].gameObject, false);
						mInfoTextureAy[i].gameObject.transform.parent = mInfoScrollView.transform.parent;
					}

					// Resetting after re-parenting puts the view back at the first page. That
					// matches the buttons set next: left hidden, and right shown only when there
					// is a second page.
					mInfoScrollView.ResetPosition();

					if (mCount > 1)
					{
						GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, false);
						GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, true);
					}
					else
					{
						GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, false);
						GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, false);
					}
				}
				return;

			case 3:
				GameObjectUtil.SetGobjActive(mMaskClear.gameObject, true);
				GameObjectUtil.SetGobjActive(mMaskAll.gameObject, false);
				GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false); 
				ResetMaskRect();
				GameObjectUtil.SetGobjActive(mInfoRoot, false);
				GameObjectUtil.SetGobjActive(mMaskAllAdv, false);
				GameObjectUtil.SetGobjActive(mMaskBlockAdv, false);
				return;

			default:
				return;
		}

		//Mask
		for( int a = 0; a < mCurrentData.stepData[ mCurrentSubStep ].targetName.Length; ++a )
		{
			if( mCurrentData.stepData[ mCurrentSubStep ].targetName[ a ] == string.Empty )
			{
				// mask가 필요 없는 step일 경우..
				continue;
			}

			// Each name is a '/'-separated child path, walked one name at a time from the 2D UI
			// camera object.
			string[]	targetName = mCurrentData.stepData[ mCurrentSubStep ].targetName[ a ].Split( '/' );

			GameObject target = NGUIUtil.CameraFor2DUI.gameObject;

			for( int b = 0; b < targetName.Length; ++ b )
			{
				target = GameObjectUtil.FindChildGameObjectByName( target, targetName[ b ] );
				if( target == null )
				{
					break;
				}
			}

			// If the UI path fails, the same path is tried from the GStageAdvMgr instance when one
			// exists. bAdvTarget is declared outside the loop, so once one target is found there,
			// it stays true for later targets too.
			if( target == null && GStageAdvMgr.mInst != null )
			{
				bAdvTarget = true;
				target = GStageAdvMgr.mInst.gameObject;

				for( int b = 0; b < targetName.Length; ++ b )
				{
					target = GameObjectUtil.FindChildGameObjectByName( target, targetName[ b ] );
					if( target == null )
					{
						break;
					}
				}
			}

			// A missing target is logged and skipped, so the step's other targets are still
			// lifted.
			if( target == null )
			{
				DLog.Log(null, "타겟을 찾을수 없습니다 : " + mCurrentData.stepData[ mCurrentSubStep ].targetName[ a ]); // 오류
				continue;
			}

			SetMaskRect( target );

			// For stage targets, the adventure mask pair takes the place of mMaskAll.
			if( bAdvTarget == true )
			{
				GameObjectUtil.SetGobjActive(mMaskAllAdv, true);
				GameObjectUtil.SetGobjActive(mMaskBlockAdv, true);
				GameObjectUtil.SetGobjActive(mMaskAll.gameObject, false);
			}
		}
	}
    /// <summary>
    /// A mask click advances the tutorial for stepTypes 0 and 3. StepType 2 also closes the image
    /// popup first. A click during stepType 1, or any other type, does nothing here.
    /// </summary>
    void OnMaskClickEvent( GameObject obj )
    {
        if (3 == mCurrentData.stepData[mCurrentSubStep].stepType || 0 == mCurrentData.stepData[mCurrentSubStep].stepType)
        {
            NextDataStep();
        }
        else if (2 == mCurrentData.stepData[mCurrentSubStep].stepType)
        {
            GameObjectUtil.SetGobjActive(mInfoRoot, false);
            NextDataStep();
        }
    }

    /// <summary>
    /// Lifts a step target above the mask: the target's panel (a new one when it has none) is drawn
    /// just over the mask's panel. Each change is kept in mRestoreList for ResetMaskRect.
    /// </summary>
    void SetMaskRect( GameObject target )
    {
        STEP_NEW_INTO info = new STEP_NEW_INTO();
        UIPanel panel = target.GetComponent<UIPanel>();
        // mIsNewPanel decides what ResetMaskRect does later: a panel added here is destroyed, and
        // an existing one gets its saved depth and order back.
        info.mIsNewPanel = ( panel == null );
        if( info.mIsNewPanel )
        {
            panel = target.AddComponent<UIPanel>();
        }
        info.mPanelSave = panel;
        info.mObjSave = target;
        info.mOriginalDepth = panel.depth;
        info.mOriginalOrder = panel.sortingOrder;

        UIPanel maskPanel = mMaskAll.GetComponentInParent<UIPanel>();
        // The target gets one depth above the mask's panel with the same sortingOrder. For
        // example, a mask depth of 10 gives the target depth 11, drawing it over the mask.
        panel.depth = maskPanel.depth + 1;
        panel.sortingOrder = maskPanel.sortingOrder;
        mRestoreList.Add( info );
    }

    void ResetMaskRect()
    {
        // Undoes every record in list order, then empties the list so a second call does nothing.
        for( int i = 0; i < mRestoreList.Count; ++i )
        {
            STEP_NEW_INTO info = mRestoreList[ i ];
            // The target may have gone with its screen.
            if( info.mPanelSave == null )
            {
                continue;
            }
            if( info.mIsNewPanel )
            {
                // Destroying the component removes only the added UIPanel, leaving the target
                // object in place.
                UnityEngine.Object.Destroy( info.mPanelSave );
            }
            else
            {
                info.mPanelSave.depth = info.mOriginalDepth;
                info.mPanelSave.sortingOrder = info.mOriginalOrder;
            }
        }
        mRestoreList.Clear();
    }

    /// <summary>
    /// Waits 2.5 seconds, then starts GStageMgr.WaitAPAndEnterStage with the stage id and 0 through
    /// CoroutineManager, and yields on what that call returns.
    /// </summary>
    public static IEnumerator WaitAPAndEnterStage(int stageID)
    {
        yield return new WaitForSeconds(2.5f);

        yield return CoroutineManager.StartCoroutineEx(GStageMgr.WaitAPAndEnterStage(stageID, 0), false);
    }

    public static void StartStage()
    {
    }
} 
