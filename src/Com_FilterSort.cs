/*
 * Drives a filter-and-sort popup on a root object. Get attaches or reuses the component. Once per
 * component, it finds a GridAA, takes the direct children named "Filter..." as filter groups, and
 * binds the YesButton and NoButton clicks. OpenFilterSort_Info copies the caller's per-group id
 * lists, highlights the matching entries, presets the sort, keeps the two callbacks and shows the
 * object. Either button runs its callback and then hides the object. Get must run before
 * OpenFilterSort_Info, because only PrepareStart creates the lists it walks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Com_FilterSort : MonoBehaviour {
    /// <summary>
    /// Set on every open and run by the Yes or No button just before the popup hides.
    /// </summary>
    private Action mYesBackFunc;
    private Action mNoBackFunc;

    private GameObject mRootObject;

    /// <summary>
    /// One id list per filter group, in the same order as FilterS; a first entry of 99 means all
    /// entries are selected.
    /// </summary>
    private List<List<ushort>> mFilterData;

    private GridAA SortControl;
    private List<GameObject> FilterS;

    /// <summary>
    /// Calling Get again on the same root returns the same component, and PrepareStart then returns
    /// at once.
    /// </summary>
    public static Com_FilterSort Get(GameObject rootObject) {
        Com_FilterSort sortObj;

        if (rootObject.GetComponent<Com_FilterSort>() == null)
            sortObj = rootObject.AddComponent<Com_FilterSort>();
        else
            sortObj = rootObject.GetComponent<Com_FilterSort>();

        sortObj.mRootObject = rootObject;

        sortObj.PrepareStart();

        return sortObj;
    }

    /// <summary>
    /// Looks up the sort grid and the filter groups (children named "Filter...") under the root
    /// once, and binds the confirm and close buttons.
    /// </summary>
    private void PrepareStart() {
        // SortControl doubles as the prepared flag; if no GridAA is found it stays null, so the
        // lookup and button binding repeat on the next Get.
        if (SortControl != null)
            return;

        // The true argument lets an inactive grid be found.
        SortControl = mRootObject.GetComponentInChildren<GridAA>(true);
        FilterS = new List<GameObject>();
        mFilterData = new List<List<ushort>>();

        // Only direct children are scanned, and their sibling order fixes each group's index in
        // mFilterData and in the lists callers pass in.
        foreach (Transform child in mRootObject.transform) {
            if (child.name.StartsWith("Filter")) {
                FilterS.Add(child.gameObject);
                mFilterData.Add(new List<ushort>());
            }
        }

        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mRootObject, "YesButton")).onClick = Info_SortFilter_Check;
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mRootObject, "NoButton")).onClick = Info_SortFilter_Close;
    }

    /// <summary>
    /// Builds a deep copy, so changes the caller makes to the result do not reach mFilterData.
    /// </summary>
    public List<List<ushort>> GetFilter {
        get {
            var returnFilterData = new List<List<ushort>>();

            for (var i = 0; i < mFilterData.Count; i++) {
                returnFilterData.Add(new List<ushort>());

                for (var j = 0; j < mFilterData[i].Count; j++)
                    returnFilterData[i].Add(mFilterData[i][j]);
            }

            return returnFilterData;
        }
    }

    /// <summary>
    /// Reads the sort number from the selected grid object's name, and returns 0 when there is no
    /// grid.
    /// </summary>
    public int GetSortNum {
        get {
            if (SortControl != null)
                return StringUtil.ToInt(SortControl.SelectObject.name);
            return 0;
        }
    }

    /// <summary>
    /// The copy matters because the non-99 branch stores data[i] itself as mFilterData[i].
    /// filterData needs at least one list per filter group.
    /// </summary>
    public void OpenFilterSort_Info(List<List<ushort>> filterData, int sortNum, Action yesFunc = null, Action noFunc = null) {
        var data = new List<List<ushort>>();

        for (var i = 0; i < filterData.Count; i++) {
            data.Add(new List<ushort>());

            for (var j = 0; j < filterData[i].Count; j++)
                data[i].Add(filterData[i][j]);
        }

        Info_SortFilter_SetPreviousFilter(data);
        // Passed as a string, the same form in which GetSortNum reads it back from an object name.
        SortControl.SetPreviousSort(sortNum.ToString());

        mYesBackFunc = yesFunc;
        mNoBackFunc = noFunc;

        gameObject.SetGobjActive(true);
    }

    private void Info_SortFilter_SetPreviousFilter(List<List<ushort>> data) {
        for (var i = 0; i < FilterS.Count; i++) {
            // Only the first id is checked for 99. With [99], every child is highlighted, and
            // mFilterData gets every child id except the select-all entry.
            if (data[i].Count > 0 && data[i][0] == 99) {
                mFilterData[i].Clear();

                // filter 값이 99(select all filter)일 경우, 모든 filter를 활성 시킨다.
                foreach (Transform child in FilterS[i].transform) {
                    Info_SortFilter_ChoosePrint(true, child.gameObject);

                    // Skips the child named "0", the select-all entry, so only real filter ids are
                    // stored.
                    if (StringUtil.ToInt(child.gameObject.name) != 0)
                        mFilterData[i].Add((ushort)StringUtil.ToInt(child.gameObject.name));
                }
            }
            else {
                // filter 값이 99가 아닐 경우
                mFilterData[i] = data[i];

                // 일단 모든 filter를 비활성화 시킨다.
                foreach (Transform child in FilterS[i].transform)
                    Info_SortFilter_ChoosePrint(false, child.gameObject);

                // data의 filer 들을 세팅한다.
                foreach (var d in mFilterData[i])
                    Info_SortFilter_ChoosePrint(true, GameObjectUtil.FindChildGameObjectByName(FilterS[i], d.ToString()));

                // data의 filter가 꽉찬 filter일 경우 select all filter를 활성화한다.
                // 그래서 data의 수가 select all을 제외한 child 수와 같은지 확인
                if (mFilterData[i].Count == FilterS[i].transform.childCount - 1)
                    Info_SortFilter_ChoosePrint(true, GameObjectUtil.FindChildGameObjectByName(FilterS[i], Misc101.stSelectAllFilter));
            }
        }
    }

    /// <summary>
    /// An off entry keeps its RenderOn sprite but sets its alpha to 0.01, so it shows white at
    /// almost no opacity.
    /// </summary>
    private void Info_SortFilter_ChoosePrint(bool Swi, GameObject TouchObject) {
        if (TouchObject == null)
            return;

        if (Swi) {
            UISprite RenderWhite = GameObjectUtil.FindChildGameObjectByName(TouchObject, Misc101.stRenderOn).GetComponent<UISprite>();
            if (RenderWhite != null)
                RenderWhite.color = Color.white;
        } else {
            UISprite RenderWhite = GameObjectUtil.FindChildGameObjectByName(TouchObject, Misc101.stRenderOn).GetComponent<UISprite>();
            if (RenderWhite != null) {
                Color whiteColor = new Color(1, 1, 1, 0.01f);
                RenderWhite.color = whiteColor;
            }
        }
    }

    /// <summary>
    /// The callback runs while the popup is still active; then this object, the root given to Get,
    /// is hidden.
    /// </summary>
    private void Info_SortFilter_Check(GameObject AA) {
        if (mYesBackFunc != null)
            mYesBackFunc();

        GameObjectUtil.SetGobjActive(gameObject, false);
    }

    private void Info_SortFilter_Close(GameObject AA) {
        if (mNoBackFunc != null)
            mNoBackFunc();

        GameObjectUtil.SetGobjActive(gameObject, false);
    }

    void Start() { }

    /// <summary>
    /// Pressing A opens the popup on this object with group 0 set to ids 1, 4 and 2, group 1 set to
    /// select all, and sort 5.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.A)) {
            var filter = new List<List<ushort>>();

            var testfilterA = new List<ushort>();
            testfilterA.Add(1);
            testfilterA.Add(4);
            testfilterA.Add(2);
            filter.Add(testfilterA);

            var testfilterB = new List<ushort>();
            testfilterB.Add(99);
            filter.Add(testfilterB);

            Get(gameObject).OpenFilterSort_Info(filter, 5);
        }
    }
}

/// <summary>
/// Child names used by the filter popup.
/// </summary>
public static class Misc101 {
    /// <summary>
    /// The "select all" entry of a filter group.
    /// </summary>
    public const string stSelectAllFilter = "0";
    /// <summary>
    /// The highlight sprite of a filter entry.
    /// </summary>
    public const string stRenderOn = "RenderOn";
}
