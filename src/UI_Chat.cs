/*
 * Runs a four-page chat window in which each page shows its list from GData.mChatDataListAy
 * through a fixed pool of 36 row objects, which UpdateChatObject rebinds as the scroll view moves;
 * the sticker panel works the same way with a pool of 20 objects laid out four to a row.
 * OnLoadComplete must run first: it finds the widgets, builds both pools, starts the sticker
 * preload and sets mIsInitialized, which Update checks before doing any scrolling work. Outgoing
 * messages and local notices are both built into mTempChatData, and AddMyMsg stores that entry in
 * the shared list. Page changes go through SetPage, which restyles the tabs, swaps the channel or
 * receiver input, and moves the list to its top or bottom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class UI_Chat : UISingleton<UI_Chat>
{
    /// <summary>
    /// Size of the row pool: only this many row objects exist, whatever the list length, and
    /// UpdateChatObject recycles them as the list scrolls.
    /// </summary>
    private const Int32 CHAT_OBJECT_COUNT = 36;
    /// <summary>
    /// A list at or under this count is shown from its top; a longer one is scrolled to its bottom
    /// by ResetChatPanel and UpdateChatPanel.
    /// </summary>
    private const Int32 CHAT_SHOW_COUNT = 32;
    /// <summary>
    /// Vertical distance between rows; row n sits at mChatObjInitPosY - 25 * n, and
    /// UpdateChatObject divides by it to find the first visible row.
    /// </summary>
    private const float CHAT_OBJECT_GAP = 25;

    /// <summary>
    /// Sticker cell size; a sticker's x is its column times 166, and its y is its row times -144,
    /// before the fixed offsets in UpdateStickerObj.
    /// </summary>
    private const Int32 STICKER_HEIGHT = 144;
    private const Int32 STICKER_WIDTH = 166;

    /// <summary>
    /// Minimum number of rows used for the sticker scroll extent, so a short sticker list still
    /// gets an end marker three rows down.
    /// </summary>
    private const int MAX_ROW_COUNT = 3;
    /// <summary>
    /// The sticker pool covers 5 rows of 4, which is why STICKER_COUNT is 20; UpdateStickerObj
    /// relies on 20 = 4 * 5 when it maps slots to sticker indices.
    /// </summary>
    private const Int32 STICKER_PER_ROW = 4;
    private const Int32 STICKER_ROW_COUNT = 5;
    private const Int32 STICKER_COUNT = 20;

    private EChatPage mChatPage = EChatPage.All;
    /// <summary>
    /// Lobby channel; OnLoadComplete overwrites it from GPlayerPrefs.ChannelID, and only
    /// OnChangeChannel changes it afterwards.
    /// </summary>
    private ushort mChannelID = 1;
    private UIInput mChannelInput;
    private UILabel mChannelCountLabel;

    /// <summary>
    /// Player ID of the private-message target; 0 means none, and HasReceiver refuses to send on
    /// the private page while it is 0.
    /// </summary>
    private UInt32 mReceiverID;
    private UIInput mSubjectInput;

    private GameObject[] mLockObj = new GameObject[4];   // one a chat page (EChatPage)
    private GameObject[] mPageHint = new GameObject[4];
    private UILabel[] mPageLabel = new UILabel[4];
    private UISprite[] mPageSprite = new UISprite[4];

    private UILabel mAllSwitchLabel;
    private UILabel mGuildSwitchLabel;

    private GameObject mConfigObj;
    private EFilterType mFilterType;

    /// <summary>
    /// True from the scroll view's drag start until it stops moving, so Update rebinds rows every
    /// frame during a drag and its momentum.
    /// </summary>
    private bool mIsDragging = false;

    /// <summary>
    /// Data index of the first row the pool was last bound from; UpdateChatObject skips rebinding
    /// while the computed start index matches it.
    /// </summary>
    private Int32 mCurrentStartIndex = 0;
    private UIPanel mChatPanel;
    private UIScrollView mChatScrollView;
    private bool mIsInitialized = false;

    /// <summary>
    /// Y of the template row, the position of data index 0; all row positions count down from it.
    /// </summary>
    private float mChatObjInitPosY;
    private GameObject mChatTemplate;
    private GameObject mChatEndObject;
    /// <summary>
    /// Ring buffer of rows: slot i always holds a data index n with n % 36 == i, so scrolling by
    /// one row rebinds only one slot.
    /// </summary>
    private ChatItem[] mChatObjAy;

    /// <summary>
    /// Set by ShowSticker; while true, Update refreshes the sticker pool every frame and OnTween
    /// keeps the sticker scroll view in place.
    /// </summary>
    private bool mIsStickerON = false;

    private Vector3 mInputObjInitPos;
    private UIInput mChatInput;
    private GameObject mInputObj;

    /// <summary>
    /// The running move tween of the input area, kept so ShowSticker can kill it before starting
    /// the opposite move.
    /// </summary>
    private Tweener mStickerTweener;

    /// <summary>
    /// Scratch entry for the message being sent or the notice being shown; AddMyMsg adds it to the
    /// shared list at most once.
    /// </summary>
    private TChatData mTempChatData;

    /// <summary>
    /// Y of the top edge of the sticker panel's visible area, set in OnLoadComplete; sticker and
    /// marker positions are offset by it.
    /// </summary>
    private float mTopOffset;
    /// <summary>
    /// Number of sticker rows, rounded up from the sticker count (13 stickers give 4 rows).
    /// </summary>
    private Int32 mCurrentRowCount;
    /// <summary>
    /// First sticker row the pool was last bound from; SetupScrollView sets it to -1 so no real row
    /// can match it before the first forced update.
    /// </summary>
    private Int32 mCurrentStartRow = 0;
    private GameObject mChatMaskObject;
    private GameObject mScrollStartObject;
    private GameObject mScrollEndObject;
    private UIScrollView mStickerScrollView;
    private StickerItem[] mStickerObjAy;
    /// <summary>
    /// Sticker resource names in order; entry k holds the name for ID k + 1, the same +1 that
    /// SetChat and SetSticker use to load a texture.
    /// </summary>
    private List<String> mStickerList = new List<String>();

    /// <summary>
    /// Wire value of the current page: the page's index plus one, sent as the first packet field
    /// and compared with the channel kind in UpdateChatPanel.
    /// </summary>
    private Byte ChannelKind
    {
        get { return (Byte)((Byte)mChatPage + 1); }
    }

    /// <summary>
    /// The shared list for the current page, read through on every access, so changing mChatPage
    /// switches the list that every method below reads.
    /// </summary>
    private List<TChatData> mChatDataList
    {
        get { return GData.mChatDataListAy[(Int32)mChatPage]; }
    }

    /// <summary>
    /// Does nothing until OnLoadComplete has found the widgets; the per-frame rebinding reads the
    /// pools and scroll views it sets up.
    /// </summary>
    private void Update()
    {
        if (mIsInitialized == false)
            return;

        if (mIsDragging)
            UpdateChatObject();

        if (mIsStickerON)
            UpdateStickerObj();
    }

    /// <summary>
    /// Puts the chat panel back at its origin with no clip offset.
    /// </summary>
    private void SetChatPanel()
    {
        mChatPanel.clipOffset = Vector2.zero;
        mChatPanel.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Places the end marker at the last row so the scroll view's bounds cover the whole list, then
    /// jumps to the top or the bottom and rebinds every row.
    /// </summary>
    private void ResetChatPanel()
    {
        // With 40 entries the marker lands at mChatObjInitPosY - 975; with an empty list it lands
        // one gap above the template.
        TransformUtil.SetLocalPositionY(mChatEndObject.transform, mChatObjInitPosY - CHAT_OBJECT_GAP * (mChatDataList.Count - 1));
        // Bounds must be recomputed after moving the marker, or the drag amount below would be
        // measured against the old list length.
        mChatScrollView.InvalidateBounds();

        Single percentRate;
        // Up to 32 entries stay at the top (amount 0); more entries scroll to the bottom (amount
        // 1).
        if (mChatDataList.Count <= CHAT_SHOW_COUNT)
            percentRate = 0;
        else
            percentRate = 1;

        // The first call moves the content only; the second repeats it and also refreshes the
        // scrollbars.
        mChatScrollView.SetDragAmount(0, percentRate, false);
        mChatScrollView.SetDragAmount(0, percentRate, true);
        // Forced, because the scroll position may not change when the list's content or page has,
        // and an unforced update would then skip every slot.
        UpdateChatObject(true);
        mChatScrollView.UpdateScrollbars();
    }

    /// <summary>
    /// Builds the pool of 36 copies of the template row, then hides the template so only pool rows
    /// are seen.
    /// </summary>
    private void InitChatObj()
    {
        mChatObjAy = new ChatItem[CHAT_OBJECT_COUNT];
        for (Int32 i = 0; i < mChatObjAy.Length; i++)
        {
            mChatObjAy[i] = new ChatItem(mChatTemplate);
        }
        GameObjectUtil.SetGobjActive(mChatTemplate, false);
    }

    private void OnDragStart()
    {
        mIsDragging = true;
    }

    private void OnDragEnd()
    {
        mIsDragging = false;
    }

    /// <summary>
    /// Maps the scroll position to a start index and rebinds pool slots so that each slot shows the
    /// one data index in the visible window that is congruent to its slot number mod 36.
    /// </summary>
    private void UpdateChatObject(bool forceUpdate = false)
    {
        // A scroll y of 260 gives 260 / 25 = 10, less one for a spare row above, so start index 9;
        // the result is never below 0.
        Int32 tempStartIndex = Convert.ToInt32(mChatScrollView.transform.localPosition.y) / (Int32)CHAT_OBJECT_GAP;
        tempStartIndex = Mathf.Max(0, tempStartIndex - 1);
        // Nothing to do when the window has not moved, unless the caller forces a rebind after the
        // data changed.
        if (mCurrentStartIndex == tempStartIndex && forceUpdate == false)
            return;

        Int32 tempOffset;
        Int32 tempIndex;
        // When the whole list fits in the pool every index in the window is bound, and slots past
        // the end of the list are hidden instead.
        if (mChatDataList.Count <= CHAT_OBJECT_COUNT)
        {
            mCurrentStartIndex = tempStartIndex;
            // With start 9, offset 9: slots 9 to 35 take indices 9 to 35, and slots 0 to 8 take 36
            // to 44.
            tempOffset = tempStartIndex % CHAT_OBJECT_COUNT;
            for (Int32 i = tempOffset; i < mChatObjAy.Length; i++)
            {
                // The index is set here before SetChat, which then reads it from CurrentIndex
                // because no index argument is passed.
                tempIndex = i + tempStartIndex - tempOffset;
                if (mChatObjAy[i].CurrentIndex == tempIndex && forceUpdate == false)
                    continue;

                mChatObjAy[i].CurrentIndex = tempIndex;
                if (mChatObjAy[i].CurrentIndex < mChatDataList.Count)
                    mChatObjAy[i].SetChat(mChatPage, mChatObjInitPosY - CHAT_OBJECT_GAP * tempIndex);
                else
                    mChatObjAy[i].ShowChatObj(false);
            }

            for (Int32 i = 0; i < tempOffset; i++)
            {
                // Slots before the offset wrap to the next lap of 36, so slot i shows start + 36 -
                // offset + i.
                tempIndex = i + tempStartIndex + CHAT_OBJECT_COUNT - tempOffset;
                if (mChatObjAy[i].CurrentIndex == tempIndex && forceUpdate == false)
                    continue;

                mChatObjAy[i].CurrentIndex = tempIndex;
                if (mChatObjAy[i].CurrentIndex < mChatDataList.Count)
                    mChatObjAy[i].SetChat(mChatPage, mChatObjInitPosY - CHAT_OBJECT_GAP * tempIndex);
                else
                    mChatObjAy[i].ShowChatObj(false);
            }

            return;
        }

        // The window would run past the list's end; a drag just leaves the last 36 rows bound, and
        // a forced update pins the window to them.
        if (tempStartIndex + CHAT_OBJECT_COUNT > mChatDataList.Count)
        {
            if (forceUpdate == false)
                return;

            // With 50 entries and start 20, the start becomes 50 - 36 = 14, so indices 14 to 49
            // are bound.
            tempStartIndex = mChatDataList.Count - CHAT_OBJECT_COUNT;
        }

        mCurrentStartIndex = tempStartIndex;
        // Same slot mapping as the short-list case; every index in the window exists here, so no
        // slot is hidden.
        tempOffset = tempStartIndex % CHAT_OBJECT_COUNT;
        for (Int32 i = tempOffset; i < mChatObjAy.Length; i++)
        {
            tempIndex = i + tempStartIndex - tempOffset;
            if (mChatObjAy[i].CurrentIndex == tempIndex && forceUpdate == false)
                continue;

            mChatObjAy[i].SetChat(mChatPage, mChatObjInitPosY - CHAT_OBJECT_GAP * tempIndex, tempIndex);
        }

        for (Int32 i = 0; i < tempOffset; i++)
        {
            tempIndex = i + tempStartIndex + CHAT_OBJECT_COUNT - tempOffset;
            if (mChatObjAy[i].CurrentIndex == tempIndex && forceUpdate == false)
                continue;

            mChatObjAy[i].SetChat(mChatPage, mChatObjInitPosY - CHAT_OBJECT_GAP * tempIndex, tempIndex);
        }
    }

    /// <summary>
    /// Styles all four tabs against the selected page; with isReset, also recomputes each other
    /// tab's unread hint from the shared lists.
    /// </summary>
    private void SetTab(EChatPage chatType, bool isReset)
    {
        for (Int32 i = 0; i < mPageLabel.Length; i++)
        {
            if (i == (Int32)chatType)
            {
                mPageLabel[i].color = GConst.CLR_TAB_TEXT;
                mPageSprite[i].spriteName = SU_etc.ICON_TAB_ON;
                GameObjectUtil.SetGobjActive(mPageHint[i], false);
                continue;
            }

            // The guild tab is greyed when the player is in no guild, and the fight tab when the
            // team fight waiting screen is not visible.
            bool isLocked = (i == 2 && GFunction.ChkIsInGuild() == false) || (i == 3 && UI_TeamFightWaiting.ExistAndVisible == false);
            mPageLabel[i].color = isLocked ? GConst.CLR_NOSELTAB_TEXT : GConst.CLR_TAB_TEXT;
            mPageSprite[i].spriteName = SU_etc.ICON_TAB_OFF;

            // Without a reset the hints are left as they are, so hints lit by UpdateChatPanel
            // survive a plain tab switch.
            if (isReset == false)
                continue;

            GameObjectUtil.SetGobjActive(mPageHint[i], false);
            // A greyed fight tab keeps its hint hidden and its list is not scanned.
            if (i == 3 && UI_TeamFightWaiting.ExistAndVisible == false)
                continue;

            // Scans from the last entry backwards and stops at the first unread one; a page with
            // no entries or none unread keeps its hint off.
            for (Int32 chatDataCount = GData.mChatDataListAy[i].Count - 1; chatDataCount >= 0; chatDataCount--)
            {
                TChatData chatData = GData.mChatDataListAy[i][chatDataCount];
                if (chatData.isRead == false)
                {
                    GameObjectUtil.SetGobjActive(mPageHint[i], true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Shows the input the page needs: the channel number on the lobby page, the receiver's name on
    /// the private page, and neither on the guild or fight page.
    /// </summary>
    private void SetChannel(EChatPage chatPage)
    {
        switch (chatPage)
        {
            case EChatPage.All:
                {
                    mChannelInput.value = mChannelID.ToString();
                    GameObjectUtil.SetGobjActive(mChannelInput.gameObject, true);
                    GameObjectUtil.SetGobjActive(mSubjectInput.gameObject, false);
                    break;
                }
            case EChatPage.Private:
                {
                    mSubjectInput.value = GFunction.GetPlayerNameFromCache(mReceiverID, false);
                    GameObjectUtil.SetGobjActive(mChannelInput.gameObject, false);
                    GameObjectUtil.SetGobjActive(mSubjectInput.gameObject, true);
                    break;
                }
            case EChatPage.Guild:
                {
                    GameObjectUtil.SetGobjActive(mChannelInput.gameObject, false);
                    GameObjectUtil.SetGobjActive(mSubjectInput.gameObject, false);
                    break;
                }
            case EChatPage.Fight:
                {
                    GameObjectUtil.SetGobjActive(mChannelInput.gameObject, false);
                    GameObjectUtil.SetGobjActive(mSubjectInput.gameObject, false);
                    break;
                }
        }
    }

    /// <summary>
    /// Writes the two filter labels from the stored filter flags; called on show and after
    /// UpdateFilter.
    /// </summary>
    private void SetFilter()
    {
        mAllSwitchLabel.text = (GPlayerPrefs.IsLobbyFilterOFF) ? "켜짐" : "꺼짐";
        mGuildSwitchLabel.text = (GPlayerPrefs.IsGuildFilterOFF) ? "켜짐" : "꺼짐";
    }

    /// <summary>
    /// Changes page and rebuilds the list; without isReset, choosing the page already shown does
    /// nothing.
    /// </summary>
    private void SetPage(EChatPage chatPage, bool isReset = false)
    {
        if (isReset == false && mChatPage == chatPage)
            return;

        // Set first, because the tab, input and list steps after it all read mChatPage or
        // mChatDataList.
        mChatPage = chatPage;
        SetTab(mChatPage, isReset);
        SetChannel(mChatPage);
        ResetChatPanel();
    }

    /// <summary>
    /// Runs every frame of the input-area tween; while the panel is opening, it re-measures the
    /// sticker scroll view and restores its drag amount from the scrollbar, so the stickers keep
    /// their scroll place as the panel moves.
    /// </summary>
    private void OnTween()
    {
        if (mIsStickerON == false)
            return;

        mStickerScrollView.InvalidateBounds();
        mStickerScrollView.SetDragAmount(0, mStickerScrollView.verticalScrollBar.value, false);
        mStickerScrollView.SetDragAmount(0, mStickerScrollView.verticalScrollBar.value, true);
    }

    /// <summary>
    /// Opens or closes the sticker panel: the mask is shown with the panel, and the input area
    /// slides to y 235 when open or back to its start y when closed, over 0.3 seconds.
    /// </summary>
    private void ShowSticker(bool isShow)
    {
        mIsStickerON = isShow;
        GameObjectUtil.SetGobjActive(mChatMaskObject, mIsStickerON);

        // Killing the old tween stops an open and a close from moving the input area at the same
        // time.
        if (mStickerTweener != null)
        {
            mStickerTweener.Kill();
        }

        mStickerTweener = mInputObj.transform.DOLocalMoveY((mIsStickerON == false) ? mInputObjInitPos.y : 235f, 0.3f).OnUpdate(OnTween);
    }

    /// <summary>
    /// Sizes the sticker scroll area to the sticker list and binds the first rows; PreLoadSticker
    /// calls it once every name is in mStickerList.
    /// </summary>
    private void SetupScrollView()
    {
        mCurrentStartRow = -1;

        Int32 totalStickerCount = mStickerList.Count;
        // Rounds up: 12 stickers give 3 rows, 13 give 4.
        mCurrentRowCount = (totalStickerCount / STICKER_PER_ROW) + ((totalStickerCount % STICKER_PER_ROW > 0) ? 1 : 0);

        mScrollStartObject.transform.localPosition = new Vector3(0, mTopOffset);
        // The end marker sits at least 3 rows down: 2 rows still place it at -432 + mTopOffset,
        // and 6 rows at -864 + mTopOffset.
        mScrollEndObject.transform.localPosition = new Vector3(0, (Mathf.Max(mCurrentRowCount, MAX_ROW_COUNT) * -STICKER_HEIGHT) + mTopOffset);

        // The forced bind comes before ResetPosition so the scroll view is reset against stickers
        // already in place.
        UpdateStickerObj(true);
        mStickerScrollView.ResetPosition();
    }

    /// <summary>
    /// The sticker version of UpdateChatObject: finds the first visible row from the scroll
    /// position and rebinds the 20 slots so each slot holds a sticker index congruent to it mod 20.
    /// </summary>
    private void UpdateStickerObj(bool forceUpdate = false)
    {
        // A scroll y of 300 gives floor(300 / 144) = row 2; negative positions clamp to row 0.
        Int32 tempStartRow = Mathf.FloorToInt(mStickerScrollView.transform.localPosition.y / STICKER_HEIGHT);
        tempStartRow = Mathf.Max(0, tempStartRow);
        if (mCurrentStartRow == tempStartRow && forceUpdate == false)
            return;

        // When all rows fit in 5, a pool bound from row 0 is left alone unless forced.
        if (mCurrentRowCount <= STICKER_ROW_COUNT)
        {
            if (mCurrentStartRow == 0 && forceUpdate == false)
                return;
        }
        else if (tempStartRow + STICKER_ROW_COUNT > mCurrentRowCount)
        {
            // Near the end, a scroll leaves the last 5 rows bound and a forced update pins the
            // window to them; 7 rows give start row 2.
            if (forceUpdate == false)
                return;

            tempStartRow = mCurrentRowCount - STICKER_ROW_COUNT;
        }

        mCurrentStartRow = tempStartRow;

        // Start row 2 gives item 8 and slot offset 8, so slots 8 to 19 show stickers 8 to 19 and
        // slots 0 to 7 show 20 to 27.
        Int32 itemCount = mCurrentStartRow * STICKER_PER_ROW;
        Int32 tempStartIndex = itemCount % STICKER_COUNT;
        Int32 tempCurrentIndex;

        for (Int32 i = tempStartIndex; i < mStickerObjAy.Length; i++)
        {
            tempCurrentIndex = i + itemCount - tempStartIndex;
            if (mStickerObjAy[i].CurrentIndex == tempCurrentIndex && forceUpdate == false)
                continue;

            // Index 5 is column 1, row 1: x = 166 - 249 = -83 and y = -144 - 72 + mTopOffset.
            // Indices past the list hide their slot.
            mStickerObjAy[i].SetSticker(tempCurrentIndex, new Vector3((tempCurrentIndex % STICKER_PER_ROW) * STICKER_WIDTH - 249f, tempCurrentIndex / STICKER_PER_ROW * -STICKER_HEIGHT - 72f + mTopOffset), tempCurrentIndex < mStickerList.Count);
        }

        for (Int32 i = 0; i < tempStartIndex; i++)
        {
            // Slots before the offset wrap to the next lap of 20 stickers.
            tempCurrentIndex = i + itemCount + STICKER_COUNT - tempStartIndex;
            if (mStickerObjAy[i].CurrentIndex == tempCurrentIndex && forceUpdate == false)
                continue;

            mStickerObjAy[i].SetSticker(tempCurrentIndex, new Vector3((tempCurrentIndex % STICKER_PER_ROW) * STICKER_WIDTH - 249f, tempCurrentIndex / STICKER_PER_ROW * -STICKER_HEIGHT - 72f + mTopOffset), tempCurrentIndex < mStickerList.Count);
        }
    }

    /// <summary>
    /// Fills mStickerList with the names for IDs 1 to stickerCount, loading each resource not yet
    /// present one at a time, then lays out the sticker panel.
    /// </summary>
    private IEnumerator PreLoadSticker(Int32 stickerCount)
    {
        mStickerList.Clear();
        for (Byte i = 1; i <= stickerCount; i++)
        {
            String stickerName = GFunction.GetStickerName(i);
            mStickerList.Add(stickerName);

            // Names already loaded skip the wait, so only missing resources cost a yield.
            if (RMSPreLoadMgr.ChkResObj(stickerName) == true)
                continue;

            yield return RMSPreLoadMgr.PreLoadObj(stickerName);
        }

        // This last yield puts SetupScrollView at least one yield after the start; OnLoadComplete
        // starts this coroutine before it finds the sticker scroll view, pool and top offset that
        // SetupScrollView reads.
        yield return null;
        SetupScrollView();
    }

    /// <summary>
    /// Sends a text or sticker message for the current page and fills mTempChatData with the
    /// matching local entry; stickerID 255 means no sticker, the value SetChat checks for.
    /// </summary>
    private void SenMsg(EMsgKind msgKind, Byte stickerID = 255)
    {
        PacketData pacData = new PacketData(true);
        EChatPage tempChatPage = mChatPage;

        // Filled alongside the packet so the stored entry matches what was sent; sending alone
        // does not add it to the list.
        mTempChatData = new TChatData(true);
        mTempChatData.SpekerID = GData.mPlayerLoginInfo.playerID;
        mTempChatData.ChannelKind = ChannelKind;

        // Packet order: channel kind, the receiver ID on the private page only, the message kind,
        // then the text or the sticker ID.
        pacData.Push(ChannelKind);
        switch (tempChatPage)
        {
            case EChatPage.All:
                {
                    mTempChatData.ChannelID = mChannelID;
                    mTempChatData.SpekerName = GData.mRoleData.roleName;
                    break;
                }
            case EChatPage.Private:
                {
                    mTempChatData.ReceiverID = mReceiverID;
                    mTempChatData.SpekerName = GFunction.GetPlayerNameFromCache(mReceiverID, true);
                    // On the private page the entry's speaker name is the receiver's name, which
                    // is what SetChat shows for one's own whisper.
                    pacData.Push(mReceiverID);
                    break;
                }
            case EChatPage.Guild:
            case EChatPage.Fight:
                {
                    mTempChatData.SpekerName = GData.mRoleData.roleName;
                    break;
                }
        }

        pacData.Push((Byte)msgKind);
        if (msgKind == EMsgKind.TextMsg)
        {
            // Newlines are removed and dirty words replaced before both storing and sending, so
            // the stored text is the sent text.
            mTempChatData.ContentStr = GFunction.ReplaceDirtyWord(mChatInput.value.Replace("\n", string.Empty));
            pacData.Push(mTempChatData.ContentStr);
        }
        else if (msgKind == EMsgKind.Sticker)
        {
            mTempChatData.StickerID = stickerID;
            pacData.Push(stickerID);
        }

        // Request 110/1; the response is routed to OnServerResponse.
        pacData.SendMsg(110, 1, false);
        GData.mMFCSocket.StartWaitServer(110, 1, pacData, null);
        GData.mMFCSocket.WaitServerResponse(OnServerResponse);
    }

    /// <summary>
    /// Builds a notice entry in mTempChatData, its speaker name taken from a common string, and
    /// adds it to the list unless addMsg is false.
    /// </summary>
    private void SetNotifiyMsg(ENotifyKind notifyKind, String contentStr, bool addMsg = true)
    {
        mTempChatData = new TChatData(true);

        Int32 strIndex = 0;
        switch (notifyKind)
        {
            case ENotifyKind.AllNotify:
            case ENotifyKind.PrivateNotify:
            case ENotifyKind.Guild:
            case ENotifyKind.Fight:
                {
                    // The four channel notice kinds share one speaker label; their value is stored
                    // as the channel kind, which matches because callers pass the page index plus
                    // one.
                    strIndex = 15019;
                    mTempChatData.ChannelKind = (Byte)notifyKind;
                    break;
                }
            case ENotifyKind.System:
                {
                    // System notices use their own speaker label and leave the channel kind as
                    // TChatData(true) sets it.
                    strIndex = 15047;
                    break;
                }
        }

        mTempChatData.SpekerName = GFunction.GetCommStr(strIndex);
        mTempChatData.ContentStr = contentStr;

        // AddMyMsg also clears the chat input and closes the sticker panel.
        if (addMsg)
        {
            AddMyMsg();
        }
    }

    /// <summary>
    /// Checks the current page can take a message; on failure posts a notice on that page and
    /// returns false. The lobby page always passes.
    /// </summary>
    private bool HasReceiver()
    {
        switch (mChatPage)
        {
            case EChatPage.Private:
                {
                    // Needs both a receiver ID and a name in the receiver box.
                    if (mReceiverID <= 0 || mSubjectInput.value == String.Empty)
                    {
                        SetNotifiyMsg(ENotifyKind.PrivateNotify, GFunction.GetUIStr(8028));
                        return false;
                    }
                    break;
                }
            case EChatPage.Guild:
                {
                    if (GFunction.ChkIsInGuild() == false)
                    {
                        SetNotifiyMsg(ENotifyKind.Guild, GFunction.GetCommStr(15064));
                        return false;
                    }
                    break;
                }
            case EChatPage.Fight:
                {
                    if (UI_TeamFightWaiting.ExistAndVisible == false)
                    {
                        SetNotifiyMsg(ENotifyKind.Fight, GFunction.GetCommStr(15042));
                        return false;
                    }
                    break;
                }
        }

        return true;
    }

    /// <summary>
    /// Drops the first 8 and last 3 characters: a 20-character name yields characters 8 to 16.
    /// Names shorter than 11 characters make Substring throw.
    /// </summary>
    private String GetName(String sourceName)
    {
        Int32 endCount = sourceName.Length - 11;
        String resultName = sourceName.Substring(8, endCount);
        return resultName;
    }

    private void B_Back()
    {
        UI_MainBottom.Inst.closeLvBPage();
    }

    private void B_OpenConfig()
    {
        mConfigObj.SetActive(true);
    }

    private void B_CloseConfig()
    {
        mConfigObj.SetActive(false);
    }

    private void B_LobbyFliter()
    {
        // The type is remembered so UpdateFilter knows which flag to flip.
        mFilterType = EFilterType.Lobby;
        GPlayerPrefs.IsLobbyFilterOFF = !GPlayerPrefs.IsLobbyFilterOFF;
        GFunction.SendChatFilter(mFilterType);
    }

    private void B_GuildFliter()
    {
        mFilterType = EFilterType.Guild;
        GPlayerPrefs.IsGuildFilterOFF = !GPlayerPrefs.IsGuildFilterOFF;
        GFunction.SendChatFilter(mFilterType);
    }

    private void B_Page0()
    {
        SetPage(EChatPage.All);
    }

    private void B_Page1()
    {
        SetPage(EChatPage.Private);
    }

    /// <summary>
    /// The guild tab does nothing while the player is in no guild, matching its greyed style in
    /// SetTab.
    /// </summary>
    private void B_Page2()
    {
        if (GFunction.ChkIsInGuild() == false)
            return;

        SetPage(EChatPage.Guild);
    }

    private void B_Page3()
    {
        // The fight tab does nothing unless the team fight waiting screen is visible.
        if (UI_TeamFightWaiting.ExistAndVisible == false)
            return;

        SetPage(EChatPage.Fight);
    }

    /// <summary>
    /// Applies a channel typed into the channel box on the lobby page; the box is deselected on
    /// every page.
    /// </summary>
    private void B_ChangeChannel()
    {
        if (mChatPage == EChatPage.All)
        {
            ushort tempChannelID;
            // Accepts 0 to 100; "101", "-1" or text give a notice and restore the box to the
            // current channel.
            if (!ushort.TryParse(mChannelInput.value, out tempChannelID) || tempChannelID > 100)
            {
                SetNotifiyMsg(ENotifyKind.AllNotify, GFunction.GetCommStr(15041));
                mChannelInput.value = mChannelID.ToString();
            }
            else if (mChannelID == tempChannelID)
            {
                // Choosing the current channel only repeats the channel notice.
                SetNotifiyMsg(ENotifyKind.AllNotify, string.Format(GFunction.GetCommStr(15045), tempChannelID));
                mChannelInput.value = mChannelID.ToString();
            }
            else
            {
                // The notice is built but not added, and the channel is not changed until the
                // server answers request 110/3.
                SetNotifiyMsg(ENotifyKind.AllNotify, string.Format(GFunction.GetCommStr(15045), tempChannelID), false);

                PacketData pacData = new PacketData(true);
                pacData.Push(tempChannelID);
                pacData.SendMsg(110, 3, false);
                GData.mMFCSocket.StartWaitServer(110, 3, pacData, null);
                GData.mMFCSocket.WaitServerResponse(OnChangeChannel);
            }
        }

        // Deselecting ends editing even when nothing was applied.
        mChannelInput.isSelected = false;
    }

    private void B_ChangeSubject()
    {
        if (mChatPage == EChatPage.Private)
        {
            // The typed name is turned into a player ID; 0 means no such player.
            UInt32 tempReceiverKey = GFunction.GetShortId(mSubjectInput.value);
            if (tempReceiverKey <= 0)
            {
                SetNotifiyMsg(ENotifyKind.PrivateNotify, GFunction.GetUIStr(8028));
                // A failed lookup restores the previous receiver's name.
                mSubjectInput.value = GFunction.GetPlayerNameFromCache(mReceiverID, true);
            }
            else
            {
                mReceiverID = tempReceiverKey;
                mSubjectInput.value = GFunction.GetPlayerNameFromCache(tempReceiverKey, true);
            }
        }

        mSubjectInput.isSelected = false;
    }

    /// <summary>
    /// Sends the chat box text after checks: an empty box gives a notice on the current page, and a
    /// failed HasReceiver sends nothing.
    /// </summary>
    private void B_SendMsg()
    {
        if (mChatInput.value == String.Empty)
        {
            SetNotifiyMsg((ENotifyKind)((Byte)mChatPage + 1), GFunction.GetCommStr(15053));
            return;
        }

        // This exact text clears the current page's list and redraws it instead of being sent.
        if (mChatInput.value == "클라이언트 에러 테스트")
        {
            mChatDataList.Clear();
            ResetChatPanel();
            return;
        }

        if (HasReceiver() == false)
            return;

        SenMsg(EMsgKind.TextMsg);
    }

    private void B_Sticker(GameObject gObj)
    {
        ShowSticker(!mIsStickerON);
    }

    /// <summary>
    /// Clicking a name makes that player the whisper target; SetChat names each name label after
    /// the player ID to target, so the ID is read back from the object's name.
    /// </summary>
    private void B_ClickPlayer(GameObject gObj)
    {
        if (UInt32.TryParse(gObj.name, out UInt32 tempReceiverKey) == false)
            return;

        // An ID of 0 and the player's own ID are ignored.
        if (tempReceiverKey <= 0)
            return;

        if (GFunction.IsMe(tempReceiverKey))
            return;

        mReceiverID = tempReceiverKey;
        // Switching pages lets SetChannel fill the receiver box; on the private page the box is
        // updated directly.
        if (mChatPage != EChatPage.Private)
        {
            SetPage(EChatPage.Private);
            return;
        }

        mSubjectInput.value = GFunction.GetPlayerNameFromCache(mReceiverID, true);
    }

    /// <summary>
    /// A long press on a name opens the friend window for that player; the same ID checks as a
    /// click apply.
    /// </summary>
    private void B_LongClickPlayer(GameObject gObj)
    {
        if (UInt32.TryParse(gObj.name, out UInt32 tempShortKey) == false)
            return;

        if (tempShortKey <= 0)
            return;

        if (GFunction.IsMe(tempShortKey))
            return;

        UI_Friend.Inst.OpenFriend(UI_Friend.EFriendPage.ADD_PARNTER, tempShortKey, 103, 153, true);
    }

    /// <summary>
    /// A sticker slot's object name is its list index, set by SetSticker, and is sent as the
    /// sticker ID; SetChat later loads the name for ID + 1, the same entry as PreLoadSticker's
    /// list.
    /// </summary>
    private void B_SendSticker(GameObject gObj)
    {
        if (Byte.TryParse(gObj.name, out Byte tempStickerID) == false)
            return;

        if (HasReceiver() == false)
            return;

        SenMsg(EMsgKind.Sticker, tempStickerID);
    }

    private void OnServerResponse()
    {
    }

    /// <summary>
    /// On the server's answer, reads the channel box again and stores it in the field and the saved
    /// preferences.
    /// </summary>
    private void OnChangeChannel()
    {
        ushort tempChannelID;
        if (ushort.TryParse(mChannelInput.value, out tempChannelID))
        {
            mChannelID = tempChannelID;
            GPlayerPrefs.ChannelID = mChannelID;
        }

        // Rewrites the box from the field, so "007" is shown as "7" and an unparsable entry is
        // replaced by the kept channel.
        mChannelInput.value = mChannelID.ToString();
    }

    /// <summary>
    /// One-time setup: finds each widget by child name, wires buttons and inputs, builds the row
    /// and sticker pools, starts the sticker preload, and sets mIsInitialized.
    /// </summary>
    protected override void OnLoadComplete()
    {
        GameObject tempObject;
        for (Int32 i = 0; i < mPageLabel.Length; ++i)
        {
            tempObject = GameObjectUtil.FindChildGameObjectByName(gameObject, "PopupPage" + i);
            AddClickEvent(tempObject, this, "B_Page" + i, string.Empty);

            mLockObj[i] = GameObjectUtil.FindChildGameObjectByName(tempObject, "ibtn_lock_" + i);
            mLockObj[i].SetActive(false);

            mPageLabel[i] = GameObjectUtil.FindChildGameObjectByName(tempObject, "PageLabel_" + i).GetComponent<UILabel>();
            mPageSprite[i] = GameObjectUtil.FindChildGameObjectByName(tempObject, "ctn_channel_" + i).GetComponent<UISprite>();
            mPageHint[i] = GameObjectUtil.FindChildGameObjectByName(tempObject, "PageHint_" + i);
        }

        mConfigObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Config");
        AddClickEvent(gameObject, this, "B_OpenConfig", "B_OpenConfig");
        AddClickEvent(gameObject, this, "B_CloseConfig", "B_CloseConfig");
        AddClickEvent(gameObject, this, "B_ClosePopup", "B_ClickPopupOff");
        AddClickEvent(gameObject, this, "B_GuildFliter", "B_GuildFliter");

        mAllSwitchLabel = GameObjectUtil.FindChildGameObjectByName(mConfigObj, "LobbyFliterLabel").GetComponent<UILabel>();
        mGuildSwitchLabel = GameObjectUtil.FindChildGameObjectByName(mConfigObj, "GuildFliterLabel").GetComponent<UILabel>();
        mConfigObj.SetActive(false);

        AddClickEvent(gameObject, this, "B_Back", "Back");

        mChatPanel = GameObjectUtil.FindChildGameObjectByName(gameObject, "Container").GetComponent<UIPanel>();
        mChatScrollView = mChatPanel.gameObject.GetComponent<UIScrollView>();
        mChatScrollView.onDragStarted = OnDragStart;
        mChatScrollView.onStoppedMoving = OnDragEnd;

        mChatTemplate = GameObjectUtil.FindChildGameObjectByName(gameObject, "ChatListTemplate_01");
        mChatEndObject = GameObjectUtil.FindChildGameObjectByName(gameObject, "ChatEnd");
        // Read before InitChatObj hides the template; every row's position is counted from it.
        mChatObjInitPosY = mChatTemplate.transform.localPosition.y;
        InitChatObj();

        mChannelInput = GameObjectUtil.FindChildGameObjectByName(gameObject, "ChannelNumber").GetComponent<UIInput>();
        mChannelCountLabel = GameObjectUtil.FindChildGameObjectByName(gameObject, "ChannelMaxCount").GetComponent<UILabel>();
        // The label shows the same maximum of 100 that B_ChangeChannel enforces.
        mChannelCountLabel.text = "/" + 100;
        mChannelInput.onSubmit.Add(new EventDelegate(this, "B_ChangeChannel"));

        mSubjectInput = GameObjectUtil.FindChildGameObjectByName(gameObject, "SubjectInput").GetComponent<UIInput>();
        mSubjectInput.onSubmit.Add(new EventDelegate(this, "B_ChangeSubject"));

        mInputObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "InputObj");
        mInputObjInitPos = mInputObj.transform.localPosition;
        mChatInput = GameObjectUtil.FindChildGameObjectByName(mInputObj, "ChatInput").GetComponent<UIInput>();
        AddClickEvent(mInputObj, this, "B_SendMsg", "B_SendMsg");
        AddClickEvent(mInputObj, this, "B_Sticker", "B_Sticker");

        // Defaults to 12 stickers; the first child's name, when present, sets the count, and a
        // name that is not a number sets it to 0 because TryParse writes 0 on failure.
        Int32 tempStickerCount = 12;
        GameObject tempCountObject = GameObjectUtil.FindChildGameObjectByName(gameObject, "ChatChanne");
        if (tempCountObject)
        {
            List<GameObject> tempObjList = TransformUtil.GetAllChild(tempCountObject, false);
            if (tempObjList.Count > 0)
            {
                Int32.TryParse(tempObjList[0].name, out tempStickerCount);
            }
        }
        // Started here, before the sticker scroll view and pool below are found; PreLoadSticker's
        // last yield lets this method finish first.
        CoroutineManager.StartCoroutineEx(PreLoadSticker(tempStickerCount), false);

        mStickerScrollView = GameObjectUtil.FindChildGameObjectByName(mInputObj, "StickerScrollView").GetComponent<UIScrollView>();
        mChatMaskObject = GameObjectUtil.FindChildGameObjectByName(mInputObj, "ChatMask");
        UIEventListener.Get(mChatMaskObject).onClick = B_Sticker;
        GameObjectUtil.SetGobjActive(mChatMaskObject, mIsStickerON);

        mStickerObjAy = new StickerItem[STICKER_COUNT];
        // The template is slot 0 and 19 copies share its parent and scale; every slot sends its
        // sticker on click.
        mStickerObjAy[0] = new StickerItem(GameObjectUtil.FindChildGameObjectByName(mInputObj, "StickerTemplate"));
        UIEventListener.Get(mStickerObjAy[0].StickerObj).onClick = B_SendSticker;
        for (Int32 i = 1; i < mStickerObjAy.Length; i++)
        {
            mStickerObjAy[i] = new StickerItem(Instantiate(mStickerObjAy[0].StickerObj));
            mStickerObjAy[i].StickerObj.transform.parent = mStickerObjAy[0].StickerObj.transform.parent;
            mStickerObjAy[i].StickerObj.transform.localScale = mStickerObjAy[0].StickerObj.transform.localScale;
            UIEventListener.Get(mStickerObjAy[i].StickerObj).onClick = B_SendSticker;
        }

        mScrollStartObject = GameObjectUtil.FindChildGameObjectByName(mStickerScrollView.gameObject, "ScrollStart");
        mScrollEndObject = GameObjectUtil.FindChildGameObjectByName(mStickerScrollView.gameObject, "ScrollEnd");
        // Top of the visible area: half the clip height plus the clip center y, less the soft
        // edge; height 400, center -20 and softness 10 give 170.
        mTopOffset = (mStickerScrollView.panel.finalClipRegion.w / 2) + mStickerScrollView.panel.finalClipRegion.y - mStickerScrollView.panel.clipSoftness.y;

        // From here Update starts its per-frame scrolling work.
        mIsInitialized = true;
        mChannelID = (ushort)GPlayerPrefs.ChannelID;
    }

    /// <summary>
    /// Each time the window is shown, refreshes the filter labels and forces a rebuild of the
    /// current page, its tabs and hints.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow == false)
            return;

        SetFilter();
        SetPage(mChatPage, true);
    }

    // The chat page's open and close, called by the page that opens it (the home screen's chat button).
    public void OpenPage()
    {
        Show(true);
    }

    /// <summary>
    /// Closes the window and destroys it.
    /// </summary>
    public void ClosePage()
    {
        CloseAndDestroy();
    }

    /// <summary>
    /// Called when a message arrives for a channel kind: another page only gets its unread hint
    /// lit, and the current page has its list extended and scrolled.
    /// </summary>
    public void UpdateChatPanel(Int32 channelKind)
    {
        if (channelKind != ChannelKind)
        {
            // Channel kind is the page index plus one, so kind 3 lights the hint of page 2.
            GameObjectUtil.SetGobjActive(mPageHint[channelKind - 1], true);
            return;
        }

        // Same end-marker and drag steps as ResetChatPanel, so a list over 32 entries jumps to the
        // bottom on each new message.
        TransformUtil.SetLocalPositionY(mChatEndObject.transform, mChatObjInitPosY - CHAT_OBJECT_GAP * (mChatDataList.Count - 1));
        mChatScrollView.InvalidateBounds();

        Single percentRate;
        if (mChatDataList.Count <= CHAT_SHOW_COUNT)
            percentRate = 0;
        else
            percentRate = 1;

        mChatScrollView.SetDragAmount(0, percentRate, false);
        mChatScrollView.SetDragAmount(0, percentRate, true);
        UpdateChatObject(true);
    }

    /// <summary>
    /// Stores mTempChatData in the shared list once, clears the chat box and closes the sticker
    /// panel.
    /// </summary>
    public void AddMyMsg()
    {
        // The read flag marks the entry as already added, so a second call on the same entry does
        // not add a duplicate.
        if (mTempChatData.isRead == false)
        {
            mTempChatData.isRead = true;
            GFunction.AddChatData(mTempChatData);
        }

        mChatInput.value = string.Empty;
        ShowSticker(false);
    }

    /// <summary>
    /// Shows contentStr as a notice on the current page.
    /// </summary>
    public void AddFailMsg(String contentStr)
    {
        SetNotifiyMsg((ENotifyKind)((Byte)mChatPage + 1), contentStr);
    }

    /// <summary>
    /// Flips the flag for whichever filter was toggled last and refreshes the labels.
    /// </summary>
    public void UpdateFilter()
    {
        if (mFilterType == EFilterType.Guild)
        {
            GPlayerPrefs.IsGuildFilterOFF = !GPlayerPrefs.IsGuildFilterOFF;
        }
        else if (mFilterType == EFilterType.Lobby)
        {
            GPlayerPrefs.IsLobbyFilterOFF = !GPlayerPrefs.IsLobbyFilterOFF;
        }

        SetFilter();
    }

    /// <summary>
    /// Refreshes the receiver box on the private page once a name can be read from the cache.
    /// </summary>
    public void UpdatePlayerName()
    {
        if (mChatPage != EChatPage.Private)
            return;

        mSubjectInput.value = GFunction.GetPlayerNameFromCache(mReceiverID, true);
    }

    private partial class ChatItem
    {
        private UILabel ContentLabel;
        private UILabel NameLabel;
        private UITexture SticketTexture;
        private BoxCollider Collider;

        /// <summary>
        /// Data index this row is bound to; each row object is also named with it.
        /// </summary>
        public Int32 CurrentIndex;
        public GameObject ChatObj;

        /// <summary>
        /// Each row is a copy of the template, placed under the template's parent.
        /// </summary>
        public ChatItem(GameObject chatTemplate)
        {
            ChatObj = UnityEngine.Object.Instantiate(chatTemplate);
            ChatObj.transform.parent = chatTemplate.transform.parent;
            ChatObj.transform.localScale = chatTemplate.transform.localScale;
            ContentLabel = GameObjectUtil.FindChildGameObjectByName(ChatObj, "Content").GetComponent<UILabel>();
            NameLabel = GameObjectUtil.FindChildGameObjectByName(ChatObj, "Name").GetComponent<UILabel>();
            SticketTexture = GameObjectUtil.FindChildGameObjectByName(ChatObj, "Sticker").GetComponent<UITexture>();
            Collider = ChatObj.GetComponent<BoxCollider>();
        }

        /// <summary>
        /// Binds the row to entry CurrentIndex of the page's list, placed at posY; an index of -1
        /// keeps the current index.
        /// </summary>
        public void SetChat(EChatPage chatPage, float posY, Int32 curIdx = -1)
        {
            if (curIdx > -1)
                CurrentIndex = curIdx;

            // The entry must exist, so callers bind only indices below the list length.
            TChatData tempChatData = GData.mChatDataListAy[(Int32)chatPage][CurrentIndex];
            ChatObj.name = CurrentIndex.ToString();
            TransformUtil.SetLocalPositionY(ChatObj.transform, posY);

            // Handlers are set again on every bind; each click reads the ID from the label's
            // object name at that time.
            G_EventLongClick.Get(NameLabel.gameObject).onLongClick = MonoSingleton<UI_Chat>.Inst.B_LongClickPlayer;
            UIEventListener.Get(NameLabel.gameObject).onClick = MonoSingleton<UI_Chat>.Inst.B_ClickPlayer;

            // A row is a sticker when it has a sticker ID other than 255 and empty text; the
            // texture loads by coroutine from the name for ID + 1.
            if (tempChatData.StickerID != 255 && tempChatData.ContentStr.Equals(String.Empty))
            {
                CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(SticketTexture, GFunction.GetStickerName((Byte)(tempChatData.StickerID + 1))), false);
            }
            else
            {
                SticketTexture.mainTexture = null;
            }

            // Kind 2 is the private page; in one's own whisper the receiver is shown and targeted
            // instead of the speaker.
            bool isMyWhisper = tempChatData.ChannelKind - 1 == 1 && GFunction.IsMe(tempChatData.SpekerID);
            // A missing name is filled from the player cache and kept when the entry is stored
            // back below.
            if (tempChatData.SpekerName == String.Empty)
            {
                if (isMyWhisper)
                    tempChatData.SpekerName = GFunction.GetPlayerNameFromCache(tempChatData.ReceiverID, true);
                else
                    tempChatData.SpekerName = GFunction.GetPlayerNameFromCache(tempChatData.SpekerID, true);
            }

            if (isMyWhisper)
            {
                NameLabel.gameObject.name = tempChatData.ReceiverID.ToString();
                NameLabel.text = GConst.CHAT_WHISPER + string.Format("{0}", tempChatData.SpekerName);
            }
            else
            {
                NameLabel.gameObject.name = tempChatData.SpekerID.ToString();
                NameLabel.text = string.Format("{0}", tempChatData.SpekerName);
            }

            ContentLabel.text = tempChatData.ContentStr;

            // An empty entry gets blank labels and no collider, so it takes no clicks.
            if (tempChatData.IsEmpty())
            {
                NameLabel.text = String.Empty;
                ContentLabel.text = String.Empty;
                Collider.enabled = false;
            }
            else
            {
                // Speaker 0 is drawn as a system line: name and text together in the name label,
                // both in the system color.
                if (tempChatData.SpekerID == 0)
                {
                    NameLabel.color = GConst.SYSTEM_MSG_COLOR;
                    ContentLabel.color = GConst.SYSTEM_MSG_COLOR;
                    NameLabel.text = "[" + tempChatData.SpekerName + "] " + tempChatData.ContentStr;
                    ContentLabel.text = String.Empty;
                }
                else if (tempChatData.ChannelKind > 0)
                {
                    // Channel kind minus one gives the page; on the private page one's own
                    // messages and other players' take different colors.
                    switch ((EChatPage)(tempChatData.ChannelKind - 1))
                    {
                        case EChatPage.All:
                        case EChatPage.Guild:
                        case EChatPage.Fight:
                            {
                                NameLabel.color = GConst.ENABLE_COLOR;
                                ContentLabel.color = GConst.ENABLE_COLOR;
                                break;
                            }
                        case EChatPage.Private:
                            {
                                if (GFunction.IsMe(tempChatData.SpekerID))
                                {
                                    NameLabel.color = GConst.TO_PLAYER_MSG_COLOR;
                                    ContentLabel.color = GConst.TO_PLAYER_MSG_COLOR;
                                }
                                else
                                {
                                    NameLabel.color = GConst.PLAYER_MSG_COLOR;
                                    ContentLabel.color = GConst.PLAYER_MSG_COLOR;
                                }
                                break;
                            }
                    }
                }

                Collider.enabled = true;
            }

            // The entry is stored back into the list, so the read flag and any filled-in name are
            // kept; SetTab's hint scan reads that flag.
            tempChatData.isRead = true;
            GData.mChatDataListAy[(Int32)chatPage][CurrentIndex] = tempChatData;
            ShowChatObj(true);
        }

        /// <summary>
        /// Shows or hides the row object.
        /// </summary>
        public void ShowChatObj(bool isShow)
        {
            GameObjectUtil.SetGobjActive(ChatObj, isShow);
        }
    }

    private partial class StickerItem
    {
        /// <summary>
        /// Sticker index this slot shows; only SetSticker with isShow true changes it, so a hidden
        /// slot keeps its last index.
        /// </summary>
        public Int32 CurrentIndex;

        public GameObject StickerObj;
        private UITexture SticketTexture;

        public StickerItem(GameObject stickerObj)
        {
            StickerObj = stickerObj;
            SticketTexture = StickerObj.GetComponent<UITexture>();
        }

        /// <summary>
        /// Shows the slot as sticker curIdx at newPos and loads its texture for curIdx + 1; with
        /// isShow false it only hides the slot.
        /// </summary>
        public void SetSticker(Int32 curIdx, Vector3 newPos, bool isShow)
        {
            if (isShow)
            {
                CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(SticketTexture, GFunction.GetStickerName((Byte)(curIdx + 1))), false);
                CurrentIndex = curIdx;
                StickerObj.name = CurrentIndex.ToString();
                StickerObj.transform.localPosition = newPos;
            }

            Show(isShow);
        }

        private void Show(bool isShow)
        {
            GameObjectUtil.SetGobjActive(StickerObj, isShow);
        }
    }

    // The tab sprites, the pair the store's page tabs swap (selected, not selected).
    private static class SU_etc
    {
        /// <summary>
        /// Resolved once, when the class is first used; SetTab assigns these as the selected and
        /// unselected tab sprites.
        /// </summary>
        public static readonly string ICON_TAB_ON = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15196);
        public static readonly string ICON_TAB_OFF = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15172);
    }
}
