/*
 * Runs a singleton NGUI window where the player picks filter values and a sort order for one kind
 * of list page, and keeps the confirmed choices per page kind in a static dictionary. Value_OpenUI
 * stores a working copy of the caller's data, and OnShow then calls Prepare_SortSet. That builds
 * one tab per filter category, binds the buttons and paints the saved state. Click handlers edit
 * only the working copy (mNowSaveData). OK writes it into mDic_FilterSortData and runs the
 * callback or closes, while Close leaves the dictionary untouched.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Tab index, filter button dictionary index and FilterData index all refer to the same category.
/// That holds because SetPagePanel appends to mButtonTouchS_Filter and mUI_PagePanelS together, and
/// Filter_SetData pads FilterData to match.
/// </summary>
public class UI_FilterSortCommon : UISingleton<UI_FilterSortCommon>
{
    #region Defined

    /// <summary>
    /// 单页长度
    /// </summary>
    private const float PAGE_LENGH = 160F;

    /// <summary>
    /// 3个按钮放在一起
    /// 1个按钮放在一起
    /// Sort按钮放在一起
    /// </summary>
    private enum ECreatButtonType : int
    {
        /// <summary>
        /// Filter_ThreeInOne and Filter_One share the same two-column grid and parent. Sort_One
        /// uses a three-column grid and is parented under the sort seat.
        /// </summary>
        Filter_ThreeInOne, Filter_One, Sort_One
    }

    #endregion Defined

    /// <summary>
    /// Static, keyed by page kind, so confirmed settings outlive each window instance. Entries are
    /// created either by GetSortData on first request or by the OK button.
    /// </summary>
    public static Dictionary<ESortPage, TSortFilterDataSave> mDic_FilterSortData = new Dictionary<ESortPage, TSortFilterDataSave>();

    /// <summary>
    /// Working copy that every click handler edits. It is written back to mDic_FilterSortData only
    /// in OnClick_OKButton.
    /// </summary>
    private TSortFilterDataSave mNowSaveData;

    /// <summary>
    /// Sort kinds that cannot be chosen on the current page. It stays null until Sort_SetData fills
    /// it from Prepare_SortLockButtonSet, so Sort_ButtonChoose must not run before that.
    /// </summary>
    private List<byte> lockSortButton = null;
    /// <summary>
    /// Index of the visible filter tab, used to index mUI_PagePanelS, mButtonTouchS_Filter and
    /// mNowSaveData.FilterData. It starts at 0, which is why the first tab is selected with the
    /// forced overload.
    /// </summary>
    private byte mNowFilterNum = 0;
    /// <summary>
    /// When true, filter toggles and select-all are ignored. Tab switching and sort choices still
    /// work.
    /// </summary>
    private bool mNowFilterLock = false;
    /// <summary>
    /// Scroll view of the visible tab, or null when that tab's panel has no SF_List child. Drag and
    /// press forwarding is skipped while it is null.
    /// </summary>
    private UIScrollView mNowFilterScrollView = null;
    private ESortPage mNowPageKind;
    /// <summary>
    /// Optional callback run by OK in place of closing the window.
    /// </summary>
    private Action mBackFunc = null;

    private List<TSortPagePanel> mUI_PagePanelS;
    /// <summary>
    /// One dictionary per filter tab, mapping a button's numeric name (a list index or a data id)
    /// to its cached widgets.
    /// </summary>
    private List<Dictionary<UInt16, TSortTextButton>> mButtonTouchS_Filter;
    /// <summary>
    /// Sort buttons keyed by sort kind 1 to 12, filled once in OnLoadComplete.
    /// </summary>
    private Dictionary<Byte, TSortSortButton> mButtonTouchS_Sort;

    #region GameObject

    private GameObject mTarget_PageSeat;
    private GameObject mTarget_PagePanelSeat;
    private GameObject mTarget_SortSeat;

    private GameObject Prefab_TextButton;
    //3个按钮放在一起PagePanel
    private GameObject Prefab_PagePanel;

    //顶上的选择页签
    private GameObject Prefab_PageClone;
    //底下全选,确定,取消
    private GameObject mButton_Clear;
    private GameObject mButton_Ok;
    private GameObject mButton_No;
    //排序方向
    private GameObject mButton_UpSort;
    private GameObject mButton_DownSort;

    //每页过滤
    private GameObject mCharFilterPage;//Character
    private GameObject mWeaponFilterPage;//Weapon
    private GameObject mArmorFilterPage;//Armor
    private GameObject mItemFilterPage;//Item

    //Maker
    private GameObject mWeaponFilterPage_Maker;//Weapon
    private GameObject mArmorFilterPage_Maker;//Armor
    private GameObject mItemFilterPage_Maker;//Item

    #endregion GameObject

    #region Func

    #region Prefab

    /// <summary>
    /// 切出文字按钮的面板
    /// </summary>
    /// <param name="buttonString"></param>
    /// <param name="sortKind"></param>
    /// <returns></returns>
    private GameObject Prefab_CreatTextButtonPanel(List<String> buttonString, ECreatButtonType sortKind, List<UInt16> buttonNum = null)
    {
        // Clones the panel prefab and adds one text button clone per string under its ButtonParent
        // child. Each button's name becomes its key later in Prefab_GetParameterByPanel. When
        // buttonNum is given it must have at least as many entries as buttonString, and names must
        // be unique, because Dictionary.Add throws on a duplicate key.
        GameObject mPagePanel_Ani = GameObject.Instantiate(Prefab_PagePanel) as GameObject;
        GameObject mButtonParent = GameObjectUtil.FindChildGameObjectByName(mPagePanel_Ani, "ButtonParent");
        for (int i = 0; i < buttonString.Count; i++)
        {
            GameObject Button = GameObject.Instantiate(Prefab_TextButton) as GameObject;
            TransformUtil.SetParent(Button, mButtonParent);
            if (buttonNum == null)
            {
                // Without explicit ids the key is the list position, so button 0 stands for
                // buttonString[0].
                Button.name = i.ToString();
            }
            else
            {
                Button.name = buttonNum[i].ToString();
            }
            GameObjectUtil.FindChildGameObjectByName(Button, "TX_Content").GetComponent<UILabel>().text = buttonString[i];

            switch (sortKind)
            {
                case ECreatButtonType.Filter_ThreeInOne:
                    // Two columns 295 apart with rows 80 apart. For example, i = 3 gives column 1
                    // and row 1, so the button lands at (140, 70).
                    Button.transform.localPosition = new Vector3(-155 + (295 * (i % 2)), 150 - (i / 2 * 80), 0);
                    break;

                case ECreatButtonType.Filter_One:
                    Button.transform.localPosition = new Vector3(-155 + (295 * (i % 2)), 150 - (i / 2 * 80), 0);
                    break;

                case ECreatButtonType.Sort_One:
                    // Three columns 180 apart with rows 80 apart. For example, i = 4 gives column
                    // 1 and row 1, so the button lands at (0, 30).
                    Button.transform.localPosition = new Vector3(-180 + (180 * (i % 3)), 110 - (i / 3 * 80), 0);
                    break;
            }

        }

        // Filter panels go under the page panel seat, where PageTabChange shows one at a time.
        // Sort panels go under the sort seat.
        if (sortKind != ECreatButtonType.Sort_One)
        {
            TransformUtil.SetParent(mPagePanel_Ani, mTarget_PagePanelSeat);
        }
        else
        {
            TransformUtil.SetParent(mPagePanel_Ani, mTarget_SortSeat);
        }
        // Resetting position and scale after reparenting places the panel exactly on its seat.
        mPagePanel_Ani.transform.localPosition = Vector3.zero;
        mPagePanel_Ani.transform.localScale = Vector3.one;

        return mPagePanel_Ani;
    }

    /// <summary>
    /// 抓取所有按钮信息
    /// </summary>
    /// <param name="pagePanel"></param>
    /// <returns></returns>
    private Dictionary<UInt16, TSortTextButton> Prefab_GetParameterByPanel(GameObject pagePanel)
    {
        // Builds the key-to-button map for one panel from every direct child of ButtonParent. It
        // also hooks click, drag and press on each button, so drags that start on a button still
        // scroll the list.
        GameObject panelObject = GameObjectUtil.FindChildGameObjectByName(pagePanel, "ButtonParent");

        Dictionary<UInt16, TSortTextButton> mDic_Temp = new Dictionary<ushort, TSortTextButton>();
        foreach (Transform item in panelObject.transform)
        {
            TSortTextButton mTextButton = new TSortTextButton();
            mTextButton.rootObject = item.gameObject;
            mTextButton.SetOjbect();
            // The key is the child's name parsed as a number, matching the name given in
            // Prefab_CreatTextButtonPanel. Any other child under ButtonParent would need a
            // numeric, unique name as well.
            mDic_Temp.Add((UInt16)(StringUtil.ToInt(item.gameObject.name)), mTextButton);

            UIEventListener.Get(mTextButton.rootObject).onClick = OnClick_FilterButton;
            UIEventListener.Get(mTextButton.rootObject).onDrag = OnDrag_FilterButton;
            UIEventListener.Get(mTextButton.rootObject).onPress = OnPress_FilterButton;
        }

        return mDic_Temp;
    }

    #endregion Prefab

    /// <summary>
    /// 文字按钮的选择呈现处理
    /// </summary>
    /// <param name="buttonObject"></param>
    /// <param name="swi"></param>
    private void FilterButtonChooseSet(TSortTextButton buttonObject, bool swi)
    {
        // Buttons with a TX_Content label show selection by swapping the sprite name. Buttons
        // without one (contentLab left null by SetOjbect) show it by turning the Sprite_Choose
        // object on or off.
        if (buttonObject.contentLab != null)
        {
            buttonObject.contentLab.color = GConst.CLR_TAB_TEXT;
            if (swi == true)
            {
                buttonObject.chooseSprite.spriteName = "Button_2_Nomal";
            }
            else
            {
                buttonObject.chooseSprite.spriteName = "Button_2_Off";
            }
        }
        else
        {
            GameObjectUtil.SetGobjActive(buttonObject.chooseSprite.gameObject, swi);
        }
    }

    /// <summary>
    /// 切换页签
    /// </summary>
    /// <param name="pageNum"></param>
    private void PageTabChange(byte pageNum)
    {
        // Tab objects are named by their index (see SetPagePanel), so matching on the name picks
        // the tab at position pageNum. Only that tab's panel stays active.
        foreach (var item in mUI_PagePanelS)
        {
            if (item.rootObject.name == pageNum.ToString())
            {
                mNowFilterNum = pageNum;
                item.pagePanelSprite.spriteName = "Button_2_Nomal";
                GameObjectUtil.SetGobjActive(item.pagePanelObject, true);

            }
            else
            {
                item.pagePanelSprite.spriteName = "Button_2_Off";
                GameObjectUtil.SetGobjActive(item.pagePanelObject, false);
                item.pageName.color = GConst.CLR_TAB_TEXT;
            }
        }

        // The scroll view has to be looked up again after each switch, because drag and press on
        // buttons go to the visible tab's list.
        mNowFilterScrollView = FindFilterScrollView();
    }

    private void SetPagePanel(String pageName, GameObject panelObject)
    {
        // Read the count before adding, so the new tab's index, x offset and name all agree. For
        // example, with two tabs present the new one is named "2" and placed at x = 320.
        float posX = mUI_PagePanelS.Count * PAGE_LENGH;
        // Added before mUI_PagePanelS grows, so both lists get the new entry at the same index.
        mButtonTouchS_Filter.Add(Prefab_GetParameterByPanel(panelObject));

        GameObject mObject = GameObject.Instantiate(Prefab_PageClone) as GameObject;
        TransformUtil.SetParent(mObject, mTarget_PageSeat);
        mObject.transform.localPosition = new Vector3(posX, 0, 0);
        mObject.gameObject.name = mUI_PagePanelS.Count.ToString();

        TSortPagePanel mPagePanel = new TSortPagePanel();
        mPagePanel.rootObject = mObject;
        mPagePanel.SetObject();
        mPagePanel.pageName.text = pageName;
        mPagePanel.pagePanelObject = panelObject;

        UIEventListener.Get(mObject).onClick = OnClick_PageTab;

        mUI_PagePanelS.Add(mPagePanel);
    }

    /// <summary>
    /// 抓取所选择页籤的SF_List
    /// </summary>
    /// <returns></returns>
    private UIScrollView FindFilterScrollView()
    {
        UIScrollView mScroolView = null;
        // Returns null when the visible panel has no SF_List child. Otherwise it returns the
        // UIScrollView that SF_List's UIDragScrollView points at.
        if (GameObjectUtil.FindChildGameObjectByName(mUI_PagePanelS[mNowFilterNum].pagePanelObject, "SF_List") == null)
        {
            return mScroolView;
        }
        else
        {
            mScroolView = GameObjectUtil.FindChildGameObjectByName(mUI_PagePanelS[mNowFilterNum].pagePanelObject, "SF_List").GetComponent<UIDragScrollView>().scrollView;
            return mScroolView;
        }
    }

    /// <summary>
    /// 右边6个小按钮的选择呈现
    /// </summary>
    /// <param name="chooseSortKind"></param>
    private void Sort_ButtonChoose(byte chooseSortKind)
    {
        // Locked kinds are ignored entirely: nothing is highlighted and SortKind is unchanged.
        if (lockSortButton.Contains(chooseSortKind))
        {
            return;
        }

        // Highlights the chosen kind first, so choosing the current kind again still leaves it
        // highlighted.
        Sort_ButtonChooseChange(mButtonTouchS_Sort[chooseSortKind], true);

        if (mNowSaveData.SortKind == chooseSortKind)
        {
            return;
        }
        // Keeps the previous kind so its highlight can be removed after SortKind moves to the new
        // one.
        byte mLastOne = mNowSaveData.SortKind;
        mNowSaveData.SortKind = chooseSortKind;
        Sort_ButtonChooseChange(mButtonTouchS_Sort[mLastOne], false);
    }

    private void Sort_ButtonChooseUpDown(bool swi)
    {
        // true means the up button is the active direction. Exactly one of the two direction
        // buttons shows its back sprite.
        mNowSaveData.SortHS = swi;
        Sort_ButtonUpDownChange(mButton_UpSort, swi);
        Sort_ButtonUpDownChange(mButton_DownSort, !swi);
    }

    private void Sort_ButtonChooseChange(TSortSortButton buttonObject, bool isEnable)
    {
        GameObjectUtil.SetGobjActive(buttonObject.BackSprite.gameObject, isEnable);
    }

    /// <summary>
    /// Active kinds are drawn white. Locked kinds get a label at half of every channel, alpha
    /// included, and a gray sprite.
    /// </summary>
    private void Sort_ButtonColorSet(TSortSortButton buttonObject, bool isEnable)
    {

        if (isEnable == true)
        {
            buttonObject.sortLab.color = Color.white;
            buttonObject.chooseSprite.color = Color.white;
        }
        else
        {
            buttonObject.sortLab.color = Color.white / 2;
            buttonObject.chooseSprite.color = Color.gray;
        }
    }

    /// <summary>
    /// Builds a throwaway TSortSortButton around the given object on every call, so the direction
    /// buttons need the same TX_Tab, ButtonSprite and Sprite_SortChoose children as sort buttons.
    /// Both are always drawn white, and only the back sprite reflects swi.
    /// </summary>
    private void Sort_ButtonUpDownChange(GameObject AA, bool swi)
    {
        TSortSortButton mTempObject = default(TSortSortButton);

        mTempObject.rootObject = AA;
        mTempObject.SetObject();
        mTempObject.sortLab.color = Color.white;
        mTempObject.chooseSprite.color = Color.white;
        GameObjectUtil.SetGobjActive(mTempObject.BackSprite.gameObject, swi);
    }

    /// <summary>
    /// 转换字节型
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private List<byte> ArrayToListByte(byte[] data)
    {
        // Copies the array in order, so the lock list keeps the order it was written in.
        List<byte> tempData = new List<byte>();

        for (int i = 0; i < data.Length; i++)
        {
            tempData.Add(data[i]);
        }
        return tempData;
    }

    /// <summary>
    /// 过滤按鈕设定
    /// </summary>
    /// <param name="data"></param>
    private void Filter_SetData(List<List<UInt16>> data)
    {
        // Repaints every filter tab from data, where data[i] holds the selected keys of tab i.
        // Keys with no matching button on that tab are skipped.
        for (int i = 0; i < mButtonTouchS_Filter.Count; i++)
        {
            foreach (var item in mButtonTouchS_Filter[i].Values)
            {
                FilterButtonChooseSet(item, false);
            }

            // A missing entry for tab i means nothing is selected there.
            if (data.Count > i)
            {
                if (data[i].Count == 0)
                {
                    foreach (var item in mButtonTouchS_Filter[i].Values)
                    {
                        FilterButtonChooseSet(item, false);
                    }
                }
                else
                {
                    for (int j = 0; j < data[i].Count; j++)
                    {
                        if (mButtonTouchS_Filter[i].ContainsKey(data[i][j]))
                        {
                            FilterButtonChooseSet(mButtonTouchS_Filter[i][data[i][j]], true);
                        }
                    }
                }
            }
            else
            {
                List<UInt16> mTempArray = new List<ushort>();
                foreach (var item in mButtonTouchS_Filter[i].Values)
                {
                    FilterButtonChooseSet(item, false);
                }
                // Appends an empty selection so data ends up with at least one list per tab.
                // OnClick_FilterButton and OnClick_AllChooseButton index FilterData by tab number,
                // and this list is mNowSaveData.FilterData itself.
                data.Add(mTempArray);
            }
        }
    }

    /// <summary>
    /// 物种排序
    /// </summary>
    /// <param name="sortKind"></param>
    /// <param name="sortSwi"></param>
    private void Sort_SetData(byte sortKind, bool sortSwi)
    {
        // Locks are recomputed from the current page kind each time the window is prepared.
        lockSortButton = Prepare_SortLockButtonSet(mNowPageKind);

        foreach (var item in mButtonTouchS_Sort.Values)
        {
            Sort_ButtonChooseChange(item, false);
            // A button's name is its sort kind, so locked kinds are dimmed and the rest drawn
            // normally.
            Sort_ButtonColorSet(item, !lockSortButton.Contains((byte)(StringUtil.ToInt(item.rootObject.name))));
        }

        if (mButtonTouchS_Sort.ContainsKey(sortKind))
        {
            Sort_ButtonChooseChange(mButtonTouchS_Sort[sortKind], true);
        }
        else
        {
            // A stored kind outside 1 to 12 falls back to kind 1, in both the working data and the
            // highlight. For example, a saved SortKind of 0 ends up as 1.
            mNowSaveData.SortKind = 1;
            Sort_ButtonChooseChange(mButtonTouchS_Sort[sortKind = 1], true);
        }

        // Direction always comes from the working data.
        Sort_ButtonChooseUpDown(mNowSaveData.SortHS);
    }
    #endregion Func

    #region Public

    /// <summary>
    /// Entry point for opening the window. The fields are set before Show because OnShow(true)
    /// reads mNowPageKind, mNowSaveData and mNowFilterLock through Prepare_SortSet.
    /// </summary>
    public void Value_OpenUI(ESortPage pageKind, TSortFilterDataSave data, bool lockFilter = false, Action backFunc = null)
    {
        // Edits go to the value returned by copy(). The caller's argument is not written back
        // here, and only OK stores a result.
        mNowSaveData = data.copy();
        mNowFilterLock = lockFilter;
        mNowPageKind = pageKind;
        mBackFunc = backFunc;
        Show(true);
    }

    /// <summary>
    /// Returns the saved settings for pageKind. On the first request it stores and returns
    /// defaultData, or, when that has no FilterData, a value built with new
    /// TSortFilterDataSave(true). Once an entry exists, a later defaultData is ignored.
    /// </summary>
    public static TSortFilterDataSave GetSortData(ESortPage pageKind, [Optional] TSortFilterDataSave defaultData)
    {
        TSortFilterDataSave mReturn;
        if (defaultData.FilterData == null)
        {
            defaultData = new TSortFilterDataSave(true);
        }
        mReturn = defaultData;

        if (mDic_FilterSortData.ContainsKey(pageKind))
        {
            return mDic_FilterSortData[pageKind];
        }
        else
        {
            mDic_FilterSortData.Add(pageKind, mReturn);
            return mReturn;
        }
    }

    #endregion Public

    #region Delegate

    #region Button

    /// <summary>
    /// 过滤按钮点击时
    /// </summary>
    /// <param name="AA"></param>
    private void OnClick_FilterButton(GameObject AA)
    {
        // With the filter locked, clicks change neither the view nor the data.
        if (mNowFilterLock == true)
        {
            return;
        }
        UInt16 chooseNum = (ushort)StringUtil.ToInt(AA.name);
        TSortTextButton mTempObject = mButtonTouchS_Filter[mNowFilterNum][(ushort)StringUtil.ToInt(AA.name)];
        // Toggles the key in the visible tab's selection and redraws that one button to match.
        if (mNowSaveData.FilterData[mNowFilterNum].Contains(chooseNum))
        {
            FilterButtonChooseSet(mTempObject, false);
            mNowSaveData.FilterData[mNowFilterNum].Remove(chooseNum);
        }
        else
        {
            FilterButtonChooseSet(mTempObject, true);
            mNowSaveData.FilterData[mNowFilterNum].Add(chooseNum);
        }
    }

    /// <summary>
    /// 按钮处理滚轮溜动
    /// </summary>
    /// <param name="AA"></param>
    private void OnDrag_FilterButton(GameObject AA, Vector2 vec2)
    {
        // Passes drags on a filter button to the tab's scroll view, so the list still scrolls when
        // the drag starts on a button.
        if (mNowFilterScrollView != null)
        {
            mNowFilterScrollView.Drag();
        }
    }

    /// <summary>
    /// 按钮处理滚轮拉动
    /// </summary>
    /// <param name="AA"></param>
    /// <param name="pressed"></param>
    private void OnPress_FilterButton(GameObject AA, bool pressed)
    {
        if (mNowFilterScrollView == null) return;

        UIScrollView drag = mNowFilterScrollView;
        // Notify the widget of the state change
        if (drag)
        {
            // Presses are forwarded only while this component is enabled and its object is active,
            // so the scroll view is not pressed from a hidden window.
            if (!enabled) return;
            if (!NGUITools.GetActive(gameObject)) return;
            drag.Press(pressed);
        }
    }

    /// <summary>
    /// 页籤切换按钮点击时
    /// </summary>
    /// <param name="AA"></param>
    private void OnClick_PageTab(GameObject AA)
    {
        byte mChooseNum;

        mChooseNum = (byte)StringUtil.ToInt(AA.name);
        // Clicking the tab already shown does nothing.
        if (mNowFilterNum == mChooseNum)
        {
            return;
        }
        PageTabChange(mChooseNum);
    }

    /// <summary>
    /// 页籤切换按钮点击时
    /// </summary>
    /// <param name="AA"></param>
    private void OnClick_PageTab(GameObject AA, bool Forcibly)
    {
        byte mChooseNum;

        // Forcibly = true re-applies the current tab. Prepare_SortSet needs this because
        // mNowFilterNum starts at 0: without it, tab 0 would be skipped and no panel shown or
        // scroll view found.
        if (mNowFilterNum == (mChooseNum = (byte)StringUtil.ToInt(AA.name)))
        {
            if (Forcibly == false)
            {
                return;
            }
        }

        PageTabChange(mChooseNum);
    }

    /// <summary>
    /// 全部按鈕的點擊
    /// </summary>
    /// <param name="AA"></param>
    private void OnClick_AllChooseButton(GameObject AA)
    {
        if (mNowFilterLock)
        {
            return;
        }

        // Acts as a select-all toggle for the visible tab. With 5 buttons and 3 selected, all 5
        // become selected; with all 5 selected, the selection is cleared.
        if (mNowSaveData.FilterData[mNowFilterNum].Count == mButtonTouchS_Filter[mNowFilterNum].Count)
        {
            mNowSaveData.FilterData[mNowFilterNum].Clear();
            foreach (var item in mButtonTouchS_Filter[mNowFilterNum].Values)
            {
                FilterButtonChooseSet(item, false);
            }
        }
        else
        {
            // Clearing before adding every key avoids listing a key twice.
            mNowSaveData.FilterData[mNowFilterNum].Clear();
            foreach (var item in mButtonTouchS_Filter[mNowFilterNum].Values)
            {
                FilterButtonChooseSet(item, true);
            }
            foreach (UInt16 item in mButtonTouchS_Filter[mNowFilterNum].Keys)
            {
                mNowSaveData.FilterData[mNowFilterNum].Add(item);
            }
        }
    }

    /// <summary>
    /// 排序按鈕的點擊
    /// </summary>
    /// <param name="AA"></param>
    private void OnClick_SortButton(GameObject AA)
    {
        // The button's name is its sort kind 1 to 12. Sort_ButtonChoose still rejects locked
        // kinds.
        byte mKind = (byte)StringUtil.ToInt(AA.name);
        if (mNowSaveData.SortKind == mKind)
        {
            return;
        }
        Sort_ButtonChoose(mKind);
    }

    /// <summary>
    /// 排序方式點選按鈕
    /// </summary>
    /// <param name="AA"></param>
    private void Onclick_SortUpDown(GameObject AA)
    {
        // The two direction buttons are told apart by object reference. Any other sender is
        // ignored.
        if (AA == mButton_UpSort)
        {
            Sort_ButtonChooseUpDown(true);
        }
        else if (AA == mButton_DownSort)
        {
            Sort_ButtonChooseUpDown(false);
        }
    }

    #endregion Button


    /// <summary>
    /// 确认鍵
    /// </summary>
    /// <param name="AA"></param>
    private void OnClick_OKButton(GameObject AA)
    {
        // Stores the working copy as this page kind's result, replacing any earlier one.
        if (mDic_FilterSortData.ContainsKey(mNowPageKind))
        {
            mDic_FilterSortData[mNowPageKind] = mNowSaveData;
        }
        else
        {
            mDic_FilterSortData.Add(mNowPageKind, mNowSaveData);
        }

        // With a callback, the callback runs and the window is not closed here. Without one, the
        // window closes through the same path as the cancel button.
        if (mBackFunc != null)
        {
            mBackFunc();
        }
        else
        {
            OnClick_CloseButton(null);
        }
    }

    private void OnClick_CloseButton(GameObject AA)
    {
        // Closes without writing mNowSaveData back, so edits made since opening are not stored in
        // mDic_FilterSortData.
        UISingleton<UI_FilterSortCommon>.CloseAndDestroy();
    }
    #endregion Delegate

    #region Override
    /// <summary>
    /// Creates the lists and caches child objects by name. The sort, direction, select-all, OK and
    /// cancel buttons are wired once here. Filter tabs are built later for each page kind in
    /// Prepare_SortSet.
    /// </summary>
    protected override void OnLoadComplete()
    {
        // Tab and filter lists start empty, and each call to SetPagePanel appends one entry to
        // each.
        mUI_PagePanelS = new List<TSortPagePanel>();
        mButtonTouchS_Filter = new List<Dictionary<UInt16, TSortTextButton>>();
        mButtonTouchS_Sort = new Dictionary<Byte, TSortSortButton>();

        mTarget_PageSeat = GameObjectUtil.FindChildGameObjectByName(gameObject, "Target_PageSeat");
        mTarget_PagePanelSeat = GameObjectUtil.FindChildGameObjectByName(gameObject, "Target_PagePanelSeat");
        mTarget_SortSeat = GameObjectUtil.FindChildGameObjectByName(gameObject, "Target_SortSeat");
        Prefab_TextButton = GameObjectUtil.FindChildGameObjectByName(gameObject, "Prefab_TextButton");
        Prefab_PagePanel = GameObjectUtil.FindChildGameObjectByName(gameObject, "Prefab_PagePanel");
        Prefab_PageClone = GameObjectUtil.FindChildGameObjectByName(gameObject, "Prefab_PageClone");
        mButton_Clear = GameObjectUtil.FindChildGameObjectByName(gameObject, "Button_Clear");
        mButton_Ok = GameObjectUtil.FindChildGameObjectByName(gameObject, "Button_Ok");
        mButton_No = GameObjectUtil.FindChildGameObjectByName(gameObject, "Button_No");
        mButton_UpSort = GameObjectUtil.FindChildGameObjectByName(gameObject, "Button_UpSort");
        mButton_DownSort = GameObjectUtil.FindChildGameObjectByName(gameObject, "Button_DownSort");
        mCharFilterPage = GameObjectUtil.FindChildGameObjectByName(gameObject, "CharFilterPage");
        mWeaponFilterPage = GameObjectUtil.FindChildGameObjectByName(gameObject, "WeaponFilterPage");
        mArmorFilterPage = GameObjectUtil.FindChildGameObjectByName(gameObject, "ArmorFilterPage");
        mItemFilterPage = GameObjectUtil.FindChildGameObjectByName(gameObject, "ItemFilterPage");
        mWeaponFilterPage_Maker = GameObjectUtil.FindChildGameObjectByName(gameObject, "WeaponFilterPage_Maker");
        mArmorFilterPage_Maker = GameObjectUtil.FindChildGameObjectByName(gameObject, "ArmorFilterPage_Maker");
        mItemFilterPage_Maker = GameObjectUtil.FindChildGameObjectByName(gameObject, "ItemFilterPage_Maker");

        // The sort buttons are named by their sort kind, 1 to 12, as OnClick_SortButton reads it.
        for (byte i = 1; i <= 12; i++)
        {
            TSortSortButton mSortButton = new TSortSortButton();
            mSortButton.rootObject = GameObjectUtil.FindChildGameObjectByName(mTarget_SortSeat, i.ToString());
            mSortButton.SetObject();
            mButtonTouchS_Sort.Add(i, mSortButton);
            UIEventListener.Get(mSortButton.rootObject).onClick = OnClick_SortButton;
        }
        UIEventListener.Get(mButton_UpSort).onClick = Onclick_SortUpDown;
        UIEventListener.Get(mButton_DownSort).onClick = Onclick_SortUpDown;
        UIEventListener.Get(mButton_Clear).onClick = OnClick_AllChooseButton;
        UIEventListener.Get(mButton_Ok).onClick = OnClick_OKButton;
        UIEventListener.Get(mButton_No).onClick = OnClick_CloseButton;
    }

    /// <summary>
    /// Only showing prepares content. Hiding leaves the built tabs and state as they are.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow == true)
        {
            Prepare_SortSet(mNowPageKind);
        }
    }

    #endregion Override

    /// <summary>
    /// 需要做的先準備
    /// </summary>
    private void Prepare_SortSet(ESortPage pageKind)
    {
        List<String> mBirth;
        int mCountBirth;
        GameObject mObjectBirth;

        List<String> mIllustrator;
        int mCountIl;
        GameObject mObjectIl;

        List<String> mVocal;
        int mCountVo;
        GameObject mObjectVo;

        // The first switch adds at most one category tab, chosen by page kind, using a filter page
        // object already in the window. Kinds it does not list add nothing here.
        switch (pageKind)
        {
            case ESortPage.Character_Collect:
                SetPagePanel(GFunction.GetCommStr(20058), mCharFilterPage);//角色
                break;

            case ESortPage.Bag_Armor_SpeedWear:
            case ESortPage.Bag_Armor_Designation:
            case ESortPage.Bag_Armor_Designation_Filter:
            case ESortPage.Bag_Armor_Nomal:
            case ESortPage.Rob_Armor:
            case ESortPage.Store_Armor:
                SetPagePanel(GFunction.GetCommStr(20022), mArmorFilterPage); // 防護裝備
                break;

            case ESortPage.Bag_Weapon_Designation:
            case ESortPage.Bag_Weapon_Designation_Filter:
            case ESortPage.Bag_Weapon_Nomal:
            case ESortPage.Rob_Weapon:
            case ESortPage.Store_Weapon:
                SetPagePanel(GFunction.GetCommStr(20021), mWeaponFilterPage); // 武器
                break;

            case ESortPage.Bag_Other_Nomal:
            case ESortPage.Bag_Other_Designation:
            case ESortPage.Bag_Other_Designation_Filter:
            case ESortPage.Rob_Other:
            case ESortPage.Store_Other:
                SetPagePanel(GFunction.GetCommStr(20023), mItemFilterPage); // 道具
                break;

            case ESortPage.Friend:
            case ESortPage.Bag_Character_Nomal:
            case ESortPage.Bag_Character_Strengthen1:
            case ESortPage.Bag_Character_Strengthen2:
            case ESortPage.Bag_Character_Evolution:
            case ESortPage.Bag_Character_Designation:
            case ESortPage.Bag_Character_Infirmary:
            case ESortPage.Test:
                SetPagePanel(GFunction.GetCommStr(20058), mCharFilterPage);//角色
                break;
            default:
                break;
        }
        // Maker page kinds get their own filter objects. In the first switch they fall through to
        // default, so they end up with exactly one tab.
        switch (pageKind)
        {
            case ESortPage.Bag_Weapon_Maker:
                SetPagePanel(GFunction.GetCommStr(20021), mWeaponFilterPage_Maker);//武器
                break;
            case ESortPage.Bag_Armor_Maker:
                SetPagePanel(GFunction.GetCommStr(20022), mArmorFilterPage_Maker);//防護裝備
                break;
            case ESortPage.Bag_Other_Maker:
                SetPagePanel(GFunction.GetCommStr(20023), mItemFilterPage_Maker);//道具
                break;

            default:
                break;
        }

        // Only these three kinds also get birthplace, illustrator and voice tabs. Tab order
        // follows the SetPagePanel calls; for Character_Collect that is character 0, birthplace 1,
        // illustrator 2, voice 3, and FilterData is indexed the same way.
        if (pageKind == default(ESortPage) || pageKind == ESortPage.Bag_Character_Nomal || pageKind == ESortPage.Character_Collect)
        {
            mBirth = new List<String>();
            for (mCountBirth = 0; mCountBirth < GData.mBirthPlaceList.Count; mCountBirth++)//生地
            {
                mBirth.Add(GFunction.GetCityNameStr(GData.mBirthPlaceList[mCountBirth]));
            }
            // Birthplace buttons are keyed by the entries of GData.mBirthPlaceList, so saved
            // selections hold those ids. Illustrator and voice buttons are keyed by list position.
            mObjectBirth = Prefab_CreatTextButtonPanel(mBirth, ECreatButtonType.Filter_ThreeInOne, GData.mBirthPlaceList);

            mIllustrator = new List<String>();
            for (mCountIl = 0; mCountIl < GData.mIllustratorList.Count; mCountIl++) //繪師
            {
                mIllustrator.Add(GData.mIllustratorList[mCountIl]);
            }
            mObjectIl = Prefab_CreatTextButtonPanel(mIllustrator, ECreatButtonType.Filter_One);

            mVocal = new List<String>();
            for (mCountVo = 0; mCountVo < GData.mVocalList.Count; mCountVo++)//聲優
            {
                mVocal.Add(GData.mVocalList[mCountVo]);
            }
            mObjectVo = Prefab_CreatTextButtonPanel(mVocal, ECreatButtonType.Filter_One);

            SetPagePanel(GFunction.GetCommStr(60038), mObjectBirth); //產地
            SetPagePanel(GFunction.GetCommStr(20015), mObjectIl);
            SetPagePanel(GFunction.GetCommStr(20016), mObjectVo);
        }

        // Selects tab 0 by force so its panel is shown and the scroll view is found. When no tab
        // was built, nothing is selected.
        if (mUI_PagePanelS.Count > 0)
        {
            OnClick_PageTab(mUI_PagePanelS[0].rootObject, true);
        }
        // Runs after every tab exists, because Filter_SetData pads FilterData to one list per tab.
        Filter_SetData(mNowSaveData.FilterData); //Filter
        Sort_SetData(mNowSaveData.SortKind, mNowSaveData.SortHS); //Sort

    }

    /// <summary>
    /// 准备锁定的排序按钮
    /// </summary>
    /// <returns></returns>
    private List<byte> Prepare_SortLockButtonSet(ESortPage pageKind)
    {
        // Returns the sort kinds (1 to 12) that are disabled for a page kind. Anything not listed
        // locks 9 to 12. For example, Friend locks 3, 9 and 10, leaving the other nine kinds
        // selectable.
        switch (pageKind)
        {
            case ESortPage.Test:
                byte[] mTest = new byte[] { 1, 2, 3, 6, 4 };
                return ArrayToListByte(mTest);

            case ESortPage.Rob_Weapon:
            case ESortPage.Rob_Armor:
            case ESortPage.Rob_Other:
            case ESortPage.Store_Other:
            case ESortPage.Store_Exchange:
                byte[] mStroeBag = new byte[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
                return ArrayToListByte(mStroeBag);
            case ESortPage.Store_Weapon:
                byte[] mStroeWeapon = new byte[] { 3, 5, 6, 7, 8, 9, 10, 11, 12 };
                return ArrayToListByte(mStroeWeapon);
            case ESortPage.Store_Armor:
                byte[] mStroeArmor = new byte[] { 3, 4, 6, 7, 8, 9, 10, 11, 12 };
                return ArrayToListByte(mStroeArmor);

            case ESortPage.Bag_Weapon_Nomal:
            case ESortPage.Bag_Weapon_Designation:
            case ESortPage.Bag_Weapon_Designation_Filter:

                byte[] mBagWeapon = new byte[] { 5, 6, 7, 8, 10, 11, 12 };
                return ArrayToListByte(mBagWeapon);
            case ESortPage.Bag_Weapon_Maker:
                byte[] mMkWeapon = new byte[] { 3, 5, 6, 7, 8, 9, 10, 11, 12 };
                return ArrayToListByte(mMkWeapon);

            case ESortPage.Bag_Armor_Nomal:
            case ESortPage.Bag_Armor_Designation:
            case ESortPage.Bag_Armor_Designation_Filter:
            case ESortPage.Bag_Armor_SpeedWear:
                byte[] mBagArmor = new byte[] { 4, 6, 7, 8, 10, 11, 12 };
                return ArrayToListByte(mBagArmor);
            case ESortPage.Bag_Armor_Maker:
                byte[] mMkArmor = new byte[] { 3, 4, 6, 7, 8, 9, 10, 11, 12 };
                return ArrayToListByte(mMkArmor);

            case ESortPage.Bag_Other_Nomal:
            case ESortPage.Bag_Other_Designation:
            case ESortPage.Bag_Other_Designation_Filter:
                byte[] mBagOther = new byte[] { 4, 5, 6, 7, 8, 9, 10, 11, 12 };
                return ArrayToListByte(mBagOther);
            case ESortPage.Bag_Other_Maker:
                byte[] mMkOther = new byte[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
                return ArrayToListByte(mMkOther);

            case ESortPage.Friend:
                byte[] mFriend = new byte[] { 3, 9, 10 };
                return ArrayToListByte(mFriend);

            case ESortPage.Character_Collect:
                byte[] mColl = new byte[] { 3, 8, 9, 10, 11, 12 };
                return ArrayToListByte(mColl);

            default:
                byte[] mChar = new byte[] { 9, 10, 11, 12 };
                return ArrayToListByte(mChar);
        }
    }

    /// <summary>
    /// Cached widgets of one filter text button, filled by SetOjbect after rootObject is assigned.
    /// </summary>
    private struct TSortTextButton
    {
        /// <summary>
        /// 底层object
        /// </summary>
        public GameObject rootObject;

        /// <summary>
        /// 文字物件
        /// </summary>
        public UILabel contentLab;

        /// <summary>
        /// 选择用图件
        /// </summary>
        public UISprite chooseSprite;

        /// <summary>
        /// 父物件创造出来后进行设定calss内属性
        /// </summary>
        public void SetOjbect()
        {
            // TX_Content is optional. When it is missing, contentLab stays null and
            // FilterButtonChooseSet toggles the choose sprite's object instead. Sprite_Choose must
            // exist.
            if (GameObjectUtil.FindChildGameObjectByName(rootObject, "TX_Content") != null)
            {
                contentLab = GameObjectUtil.FindChildGameObjectByName(rootObject, "TX_Content").GetComponent<UILabel>();
            }
            chooseSprite = GameObjectUtil.FindChildGameObjectByName(rootObject, "Sprite_Choose").GetComponent<UISprite>();
        }
    }

    /// <summary>
    /// Cached widgets of one page tab, plus the filter panel that PageTabChange shows when this tab
    /// is chosen.
    /// </summary>
    private struct TSortPagePanel
    {
        /// <summary>
        /// 底层Object
        /// </summary>
        public GameObject rootObject;

        /// <summary>
        /// 切换页籤名称Label
        /// </summary>
        public UILabel pageName;

        /// <summary>
        /// 分類用Panel Object
        /// </summary>
        public GameObject pagePanelObject;

        /// <summary>
        /// 分类用Panel
        /// </summary>
        public UISprite pagePanelSprite;

        /// <summary>
        /// 父物件创造出来后进行设定calss内属性
        /// </summary>

        public void SetObject()
        {
            // Both TX_Content and ButtonPanel are looked up directly under rootObject, so a tab
            // clone must contain them.
            pageName = GameObjectUtil.FindChildGameObjectByName(rootObject, "TX_Content").GetComponent<UILabel>();
            pagePanelSprite = GameObjectUtil.FindChildGameObjectByName(rootObject, "ButtonPanel").GetComponent<UISprite>();
        }
    }

    /// <summary>
    /// Cached widgets of a sort or direction button. BackSprite's active state marks the selection,
    /// and chooseSprite and sortLab carry the locked coloring.
    /// </summary>
    private struct TSortSortButton
    {
        /// <summary>
        /// 底层Object
        /// </summary>
        public GameObject rootObject;

        /// <summary>
        /// 排序Label
        /// </summary>
        public UILabel sortLab;

        /// <summary>
        /// 用来换颜色的选择用图
        /// </summary>
        public UISprite chooseSprite;

        /// <summary>
        /// 用来显示选择状态的选择用图
        /// </summary>
        public UISprite BackSprite;

        /// <summary>
        /// 父物件创造出来后进行设定calss内属性
        /// </summary>
        public void SetObject()
        {
            // With no rootObject, all three widget fields stay null.
            if (rootObject != null)
            {
                sortLab = GameObjectUtil.FindChildGameObjectByName(rootObject, "TX_Tab").GetComponent<UILabel>();
                chooseSprite = GameObjectUtil.FindChildGameObjectByName(rootObject, "ButtonSprite").GetComponent<UISprite>();
                BackSprite = GameObjectUtil.FindChildGameObjectByName(rootObject, "Sprite_SortChoose").GetComponent<UISprite>();
            }
        }
    }
}
