/*
 * Vertical picker that stacks UILabel clones SPACING apart below a hidden template and selects one
 * by moving this transform up. Initialize must run first: it creates the label pool and finds the
 * template, and it makes the parent take presses and drags. A drag moves the list freely. On
 * release, Update calls FixHeight each frame, easing toward the nearest entry until it snaps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Com_GridScrollList : MonoBehaviour {
    /// <summary>
    /// Entry i sits at local y = -i * SPACING, so a list height h maps to index h / SPACING.
    /// </summary>
    private const float SPACING = 60f;

    /// <summary>
    /// True while the list is easing toward an entry after release.
    /// </summary>
    private bool mIsDoLerp;

    private List<UILabel> mContentObjectList;
    private int mSelectIndex;
    private int mContentCount;

    private GameObject mContentTemplate;

    /// <summary>
    /// Returns -1 when the list is empty. The setter jumps straight to the entry, with the index
    /// clamped by FixHeight; it passes 0 when empty so the lower bound applies.
    /// </summary>
    public int SelectedIndex {
        get {
            if (mContentCount > 0) return mSelectIndex;
            return -1;
        }
        set {
            if (mContentCount > 0)
                FixHeight(value * SPACING, true);
            else
                FixHeight(0f, true);
        }
    }

    private void DragList(GameObject obj, Vector2 position) {
        // Moves only along y, scaling the drag delta by the world scale.
        gameObject.transform.Translate(0f, position.y * transform.lossyScale.y, 0f);
    }

    private void ClickFunction(GameObject obj, bool mouseClick) {
        // A press stops easing so the drag is not fought; a release starts it.
        if (mouseClick)
            mIsDoLerp = false;
        else
            mIsDoLerp = true;
    }

    /// <summary>
    /// Rounds to the nearest index, with halves going up: 90 / 60 = 1.5 gives index 2, and 80 / 60
    /// = 1.33 gives index 1. The result is then clamped to between 0 and mContentCount - 1.
    /// </summary>
    private void FixHeight(float height, bool instant = false) {
        var pageNavIndex = height / SPACING;
        pageNavIndex = (float)Math.Round(pageNavIndex, 0, MidpointRounding.AwayFromZero);

        if (pageNavIndex <= 0f)
            pageNavIndex = 0f;
        else if (pageNavIndex > mContentCount - 1)
            pageNavIndex = mContentCount - 1;

        if (instant) {
            transform.localPosition = new Vector3(0f, SPACING * pageNavIndex, 0f);
            mIsDoLerp = false;
        }
        else {
            // Each call covers 10% of the remaining gap; going from 0 toward 60 reaches 6, then
            // 11.4, and so on, until it is within 1 unit and snaps.
            transform.localPosition
                = new Vector3(0f, Mathf.Lerp(transform.localPosition.y, SPACING * pageNavIndex, 0.1f), 0f);

            if (Mathf.Abs(transform.localPosition.y - SPACING * pageNavIndex) <= 1f) {
                mIsDoLerp = false;
                transform.localPosition = new Vector3(0f, SPACING * pageNavIndex, 0f);
            }
        }

        // Set on every call, even mid-ease, so SelectedIndex gives the target entry, not the one
        // at the current position.
        mSelectIndex = (int)pageNavIndex;
    }

    /// <summary>
    /// Entry i sits at -i * SPACING, so the negated position is already the exact target, and this
    /// single FixHeight call snaps to index i.
    /// </summary>
    public void OnClick_MoveTarget(GameObject obj) {
        gameObject.transform.localPosition = obj.transform.localPosition * -1;

        FixHeight(gameObject.transform.localPosition.y);
    }

    /// <summary>
    /// Reuses the label pool and grows it by cloning the template. Extra labels are hidden, not
    /// destroyed. Clones start inactive like the template until the loop below activates them.
    /// </summary>
    public void SetData(List<string> content) {
        mContentCount = content.Count;

        if (mContentCount > mContentObjectList.Count) {
            for (var i = mContentObjectList.Count; i < mContentCount; i++) {
                var temp = Instantiate(mContentTemplate);
                // Setting parent keeps the world pose, so the local position, scale and rotation
                // are copied again afterwards.
                temp.transform.parent        = mContentTemplate.transform.parent;
                temp.transform.localPosition = mContentTemplate.transform.localPosition;
                temp.transform.localScale    = mContentTemplate.transform.localScale;
                temp.transform.localRotation = mContentTemplate.transform.localRotation;

                temp.name = i.ToString();
                var contentTxt = temp.GetComponent<UILabel>();

                mContentObjectList.Add(contentTxt);
            }
        }

        for (var i = 0; i < mContentCount; i++)
            mContentObjectList[i].gameObject.SetGobjActive(true);

        for (var i = mContentCount; i < mContentObjectList.Count; i++)
            mContentObjectList[i].gameObject.SetGobjActive(false);

        for (var i = 0; i < mContentCount; i++) {
            mContentObjectList[i].text = content[i];
            mContentObjectList[i].transform.localPosition = new Vector3(0f, i * SPACING * -1f, 0f);
        }
    }

    public void Initialize() {
        transform.localPosition = Vector3.zero;

        mContentObjectList = new List<UILabel>();

        // An NGUI clip region holds width and height in z and w, so the added collider covers the
        // visible panel and lets the parent receive presses and drags.
        var baseClipRegion = transform.parent.GetComponent<UIPanel>().baseClipRegion;
        var clipRegion = new Vector2(baseClipRegion.z, baseClipRegion.w);

        var collider = transform.parent.gameObject.AddComponent<BoxCollider>();
        collider.size = new Vector3(clipRegion.x, clipRegion.y, 1.0f);

        UIEventListener.Get(transform.parent.gameObject).onPress = ClickFunction;
        UIEventListener.Get(transform.parent.gameObject).onDrag = DragList;

        // Needs a child named Content_Template; it is hidden so only its clones show.
        mContentTemplate = GameObjectUtil.FindChildGameObjectByName(gameObject, "Content_Template");

        GameObjectUtil.SetGobjActive(mContentTemplate, false);
    }

    void Update() {
        if (mIsDoLerp)
            FixHeight(transform.localPosition.y);
    }
}
