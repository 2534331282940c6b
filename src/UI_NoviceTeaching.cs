/*
 * Drives an on-screen tutorial overlay: it finds its talk box, arrows, masks and a five-page
 * picture viewer in the loaded UI hierarchy, then shows, hides and positions them on request. The
 * tutorial data and step cursors are static fields, so step state belongs to the class rather than
 * to one instance. SetData must run before StartDataStep, which moves to the next sub-step and
 * resets the talk and picture cursors. NextDataStep then walks the talk index up to the sub-step's
 * end index and hands control to mNextStepFunction. The picture viewer keeps its left and right
 * buttons in step with whichever page the scroll view centers on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
    public const int FirstBattle = 201;

    #region  ### [NO.01]------------------Object------------------
    public bool mIsItemUsed = false;

    private const float LERP_TIME_FACTOR = 0.25f;

    #region 對話框相關
    private UnityEngine.GameObject mTalkBoxRoot;
    private UILabel mTalkBoxContentLabel;
    private UITexture mTalkBoxContentTexture;
    #endregion

    /// <summary>
    /// OnLoadComplete looks these up by child name; of them, only mArrowRoot, mArrowSlideRoot and
    /// mArrowRoot3 have setters here that move and rotate them.
    /// </summary>
    private UIPanel mAllArrowRoot;
    private UnityEngine.GameObject mArrowRoot;
    private UnityEngine.GameObject mArrowRoot2;
    private UnityEngine.GameObject mArrowRoot3;
    private UnityEngine.GameObject mArrowSlideRoot;
    private UnityEngine.GameObject mArrowFatalRoot;
    private UnityEngine.GameObject mArrowDefRoot;
    private UnityEngine.GameObject mSkillTypeRoot;

    #region 截掩相關
    /// <summary>
    /// Clicks on mMaskClear go to OnMaskClickEvent, and mMaskBlock is hidden when loading finishes.
    /// </summary>
    private UnityEngine.BoxCollider mMaskAll;
    private UnityEngine.BoxCollider mMaskClear;
    private UnityEngine.BoxCollider mMaskBlock;
    private UnityEngine.GameObject mMaskAllAdv;
    private UnityEngine.GameObject mMaskBlockAdv;
    #endregion

    #region 圖[相關
    private UnityEngine.GameObject mInfoRoot;
    private UnityEngine.BoxCollider mInfoCloseBtn;
    private UnityEngine.BoxCollider mInfoLeftBtn;
    private UnityEngine.BoxCollider mInfoRightBtn;
    private UIScrollView mInfoScrollView;
    /// <summary>
    /// OnCenter sets this whenever the scroll view centers a child, and the arrow handlers read it
    /// to learn which page they move from; while it matches no page, those handlers do nothing.
    /// </summary>
    private UnityEngine.GameObject mInfoScrollViewCurrentTarget;
    /// <summary>
    /// Holds exactly five pages, InfoPanel0 to InfoPanel4; navigation scans this array to turn the
    /// centered object into an index.
    /// </summary>
    private UITexture[] mInfoTextureAy;
    #endregion

    private bool mIsInitialized = false;

    /// <summary>
    /// Created empty in OnLoadComplete.
    /// </summary>
    private List<STEP_NEW_INTO> mRestoreList = null;
    #endregion

    #region  ### [NO.02]------------------Static------------------

    /// <summary>
    /// SetData is static, so the data and cursors can be set without an instance.
    /// </summary>
    public static TNoviceTeachData mCurrentData;
    public static int mCurrentStep;
    /// <summary>
    /// -1 means no sub-step has started; StartDataStep increments before use, so the first sub-step
    /// read is index 0.
    /// </summary>
    public static int mCurrentSubStep;
    public static uint mCurrentTalkIndex;
    public static int mCurrentPictureIndex;
    /// <summary>
    /// Called with an empty argument array once the talk index leaves the current sub-step's range,
    /// so it must be assigned before NextDataStep gets there.
    /// </summary>
    public static StepFunction mNextStepFunction;
    public static string mNameCache;
    private static Action sShowHomeAgain;

    #endregion

    #region  ### [NO.03]------------------To do------------------

    /// <summary>
    /// Number of usable picture pages; button visibility and navigation are bounded by this, not by
    /// the five-element array length.
    /// </summary>
    private int mCount;
    #endregion

    #region  ### [NO.04]------------------Method------------------

    /// <summary>
    /// dir is a Z-axis angle in degrees and the position is local to the parent with Z forced to 0;
    /// hiding leaves the previous transform as it was.
    /// </summary>
    public void SetArrowDisplay(bool show, float dir = 0f, float posX = 0f, float posY = 0f)
    {
        GameObjectUtil.SetGobjActive(mArrowRoot, show);
        if (show)
        {
            mArrowRoot.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, dir));
            mArrowRoot.transform.localPosition = new Vector3(posX, posY, 0);
        }
    }

    /// <summary>
    /// Same pattern as SetArrowDisplay, applied to the slide arrow.
    /// </summary>
    public void SetArrowSlideDisplay(bool show, float dir = 0f, float posX = 0f, float posY = 0f)
    {
        GameObjectUtil.SetGobjActive(mArrowSlideRoot, show);
        if (show)
        {
            mArrowSlideRoot.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, dir));
            mArrowSlideRoot.transform.localPosition = new Vector3(posX, posY, 0);
        }
    }

    /// <summary>
    /// Same pattern as SetArrowDisplay, applied to the third arrow.
    /// </summary>
    public void SetArrow3Display(bool show, float dir = 0f, float posX = 0f, float posY = 0f)
    {
        GameObjectUtil.SetGobjActive(mArrowRoot3, show);
        if (show)
        {
            mArrowRoot3.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, dir));
            mArrowRoot3.transform.localPosition = new Vector3(posX, posY, 0);
        }
    }

    /// <summary>
    /// pos must be passed even when hiding but is ignored then; the label text is only replaced
    /// while showing, so a hidden box keeps its last message.
    /// </summary>
    public void SetTalkboxDisplay(bool show, Vector3 pos, string msg = "")
    {
        GameObjectUtil.SetGobjActive(mTalkBoxRoot, show);
        if (show)
        {
            mTalkBoxContentLabel.text = msg;
            mTalkBoxRoot.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Ignored with one page or fewer. Finds the centered page's index, steps back one and
    /// recenters there; e.g. with mCount 3 and page 1 centered, the index becomes 0, the left
    /// button hides and the right stays shown.
    /// </summary>
    private void OnLeftBtnClickEvent(GameObject obj)
    {
        if (mCount > 1)
        {
            int tIndex = -1;
            for (int z = 0; z < mInfoTextureAy.Length; z++)
            {
                if (mInfoTextureAy[z].gameObject == mInfoScrollViewCurrentTarget)
                {
                    tIndex = z;
                    break;
                }
            }
            // Returns when nothing is centered yet or the centered object is not one of the pages.
            if (tIndex == -1)
            {
                return;
            }
            tIndex--;
            // From the first page the index drops to -1, so no recentering happens, though the
            // buttons below still update (left hidden, right shown).
            if (tIndex >= 0 && tIndex < mCount)
            {
                mInfoScrollView.centerOnChild.CenterOn(mInfoTextureAy[tIndex].transform);
            }
            if (tIndex > 0)
            {
                GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, true);
            }
            else
            {
                GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, false);
            }
            if (tIndex < mCount - 1)
            {
                GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, true);
            }
            else
            {
                GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Mirrors the left handler: from the last usable page (index mCount - 1) the index becomes
    /// mCount, centering is skipped and the right button hides.
    /// </summary>
    private void OnRightBtnClickEvent(GameObject obj)
    {
        if (mCount > 1)
        {
            int tIndex = -1;
            for (int z = 0; z < mInfoTextureAy.Length; z++)
            {
                if (mInfoTextureAy[z].gameObject == mInfoScrollViewCurrentTarget)
                {
                    tIndex = z;
                    break;
                }
            }
            if (tIndex == -1)
            {
                return;
            }
            tIndex++;
            if (tIndex >= 0 && tIndex < mCount)
            {
                mInfoScrollView.centerOnChild.CenterOn(mInfoTextureAy[tIndex].transform);
            }
            if (tIndex > 0)
            {
                GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, true);
            }
            else
            {
                GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, false);
            }
            if (tIndex < mCount - 1)
            {
                GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, true);
            }
            else
            {
                GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Hooked to the center-on-child component in OnLoadComplete; records the centered page, shows
    /// the left button unless it is page 0 and the right button unless the index is mCount - 1 or
    /// higher.
    /// </summary>
    private void OnCenter(GameObject obj)
    {
        mInfoScrollViewCurrentTarget = obj;
        int tIndex = -1;
        for (int z = 0; z < mInfoTextureAy.Length; z++)
        {
            if (mInfoTextureAy[z].gameObject == obj)
            {
                tIndex = z;
                break;
            }
        }
        if (tIndex == -1)
        {
            return;
        }
        if (tIndex > 0)
        {
            GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, true);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mInfoLeftBtn.gameObject, false);
        }
        if (tIndex < mCount - 1)
        {
            GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, true);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mInfoRightBtn.gameObject, false);
        }
    }
    #endregion

    /// <summary>
    /// Resolves every widget by child name, so the prefab's names must match these strings; it then
    /// wires the click and center handlers, calls HideAll and only after that marks the UI
    /// initialized.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mTalkBoxRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "TalkBoxRoot");
        mTalkBoxContentLabel = GameObjectUtil.FindChildGameObjectByName(mTalkBoxRoot, "ContentLabel").GetComponent<UILabel>();
        mTalkBoxContentTexture = GameObjectUtil.FindChildGameObjectByName(mTalkBoxRoot, "ArrowUpTips").GetComponent<UITexture>();
        GameObjectUtil.SetGobjActive(mTalkBoxContentTexture.gameObject, false);

        mAllArrowRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "AllArrowRoot").GetComponent<UIPanel>();
        mArrowRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ArrowRoot");
        mArrowRoot2 = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ArrowRoot2");
        mArrowRoot3 = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ArrowRoot3");
        mArrowSlideRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "arrowSlideRoot");
        mArrowFatalRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "arrowFatalRoot");
        mArrowDefRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "arrowDefRoot");

        mMaskAll = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "MaskAll").GetComponent<UnityEngine.BoxCollider>();
        mMaskClear = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "MaskClear").GetComponent<UnityEngine.BoxCollider>();
        mMaskBlock = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "MaskBlock").GetComponent<UnityEngine.BoxCollider>();
        mMaskAllAdv = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "AdvMaskAll");
        mMaskBlockAdv = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "AdvMaskBlock");
        mMaskAllAdv.transform.position = new Vector3(2000f, 1000.266f, 0f);

        mSkillTypeRoot = GameObjectUtil.FindChildGameObjectByName(mTalkBoxRoot, "SkillTypeRoot");
        GameObjectUtil.SetGobjActive(mSkillTypeRoot, false);

        mInfoRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "InfoRoot");
        mInfoCloseBtn = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "bgWhiteClose").GetComponent<UnityEngine.BoxCollider>();
        mInfoLeftBtn = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "ButtonLeft").GetComponent<UnityEngine.BoxCollider>();
        mInfoRightBtn = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "ButtonRight").GetComponent<UnityEngine.BoxCollider>();

        mInfoScrollView = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "InfoList"), "ScrollView").GetComponent<UIScrollView>();
        // The component is fetched from the scroll view's own object and stored on it so the arrow
        // handlers can call CenterOn through mInfoScrollView.
        mInfoScrollView.centerOnChild = mInfoScrollView.GetComponent<UICenterOnChild>();
        mInfoScrollView.centerOnChild.onCenter += OnCenter;
        // Expects five InfoPanel children named InfoPanel0 through InfoPanel4.
        mInfoTextureAy = new UITexture[5];
        for (int i = 0; i < 5; i++)
        {
            mInfoTextureAy[i] = GameObjectUtil.FindChildGameObjectByName(mInfoScrollView.gameObject, "InfoPanel" + i).GetComponent<UITexture>();
        }

        // The close button and the clear mask share one handler, OnMaskClickEvent.
        UIEventListener.Get(mInfoCloseBtn.gameObject).onClick = OnMaskClickEvent;
        UIEventListener.Get(mMaskClear.gameObject).onClick = OnMaskClickEvent;
        UIEventListener.Get(mInfoLeftBtn.gameObject).onClick = OnLeftBtnClickEvent;
        UIEventListener.Get(mInfoRightBtn.gameObject).onClick = OnRightBtnClickEvent;

        mRestoreList = new List<STEP_NEW_INTO>();
        GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
        HideAll();

        mIsInitialized = true;
    }

    /// <summary>
    /// Stores data.Clone() and resets the sub-step cursor to -1, so the next StartDataStep begins
    /// at sub-step 0.
    /// </summary>
    public static void SetData(TNoviceTeachData data)
    {
        mCurrentData = data.Clone();
        mCurrentSubStep = -1;
    }

    /// <summary>
    /// Showing changes nothing here; hiding calls HideAll.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
        }
        else
        {
            HideAll();
        }
    }

    /// <summary>
    /// 引导开始
    /// </summary>
    private void StartDataStep()
    {
        // Stops at the last sub-step; e.g. with three sub-steps, once mCurrentSubStep is 2,
        // further calls return without changing anything.
        if (mCurrentSubStep >= mCurrentData.stepData.Length - 1)
        {
            return;
        }
        mCurrentSubStep++;
        // The talk index restarts at the new sub-step's talkStartIdx and the picture index at 0
        // before the display is refreshed.
        mCurrentTalkIndex = mCurrentData.stepData[mCurrentSubStep].talkStartIdx;
        mCurrentPictureIndex = 0;
        UpdateStepUiDisplay();
    }

    private void NextDataStep()
    {
        // Advances only while talkStartIdx <= index < talkEndIdx; e.g. with start 4 and end 6 the
        // index goes 4, 5, 6, and the call made at 6 runs mNextStepFunction instead. Requires
        // StartDataStep to have run so mCurrentSubStep is not -1.
        if (mCurrentTalkIndex < mCurrentData.stepData[mCurrentSubStep].talkStartIdx
            || mCurrentTalkIndex >= mCurrentData.stepData[mCurrentSubStep].talkEndIdx)
        {
            mNextStepFunction(new object[0]);
            return;
        }
        mCurrentTalkIndex++;
        UpdateStepUiDisplay();
    }

    private void OnDragStart()
    {
    }
}
