/*
 * Gives each UI panel a local z inside a band chosen by its kind, where a lower z counts as nearer
 * the top. UpdateUILayer gathers all panels of the same kind, and ArrangeLayer puts this one an
 * interval in front of the frontmost of them. If that would cross the band's top, the other panels
 * are packed again from the band's bottom first. This runs on Start, on re-enable, on a change of
 * kind, and on a click after focus was elsewhere.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UILayer : MonoBehaviour {
    /// <summary>
    /// The bands are Top -50 to -30, Normal -30 to 30 and Bottom 30 to 50, with panels spaced
    /// EDITOR_INTERVAL apart inside them.
    /// </summary>
    public const float	TOPMOST			= -50.0f;
    public const float	BOTTOM			= 50.0f;
    private const float	TOP_KIND_TOP	= TOPMOST;
    private const float	TOP_KIND_BOTTOM	= -30.0f;
    private const float	NORMAL_KIND_TOP	= TOP_KIND_BOTTOM;
    private const float	NORMAL_KIND_BOTTOM=	BOTTOM - 20;
    private const float	BOTTOM_KIND_TOP	= NORMAL_KIND_BOTTOM;
    private const float	BOTTOM_KIND_BOTTOM=	BOTTOM;
    public const float EDITOR_TOP		= -2f;
    public const float EDITOR_BOTTOM	= 2f;
    public const float EDITOR_INTERVAL	= 4f;

    public const float LABEL_LAYER	= -1f;
    public const float TIP_LAYER	= -1.5f;

    public enum LayerKind {
        Normal,
        Bottom,
        Top,
    }

    public LayerKind	mPK;

    private bool mIsStarted = false;
    private bool mIsLastFocus = false;

    private void Start() {
        UpdateUILayer();
        mIsStarted = true;
    }

    /// <summary>
    /// OnEnable runs before Start on the first activation, so mIsStarted leaves that first layout
    /// to Start.
    /// </summary>
    private void OnEnable() {
        if (!mIsStarted) {
            return;
        }
        UpdateUILayer();
    }

    private void Update() {
        if (!Input.GetMouseButtonDown(0)) {
            return;
        }
        // Only the first click after clicking elsewhere raises the panel. Repeated clicks inside
        // it don't reshuffle, and clicks that hit nothing leave the focus flag unchanged.
        Transform lastHit = UICamera.lastHit.transform;
        if (lastHit == null) {
            return;
        }
        if (!lastHit.IsChildOf(gameObject.transform)) {
            mIsLastFocus = false;
            return;
        }
        if (!mIsLastFocus) {
            UpdateUILayer();
        }
        mIsLastFocus = true;
    }

    private float Z {
        get {
            return gameObject.transform.localPosition.z;
        }
        set {
            gameObject.transform.localPosition = new Vector3(
                gameObject.transform.localPosition.x,
                gameObject.transform.localPosition.y, value);
        }
    }

    public LayerKind Kind {
        get {
            return mPK;
        }
        set {
            // Assigning mPK directly skips re-layering; only this setter applies the new band.
            if (value == mPK) {
                return;
            }
            mPK = value;
            UpdateUILayer();
        }
    }

    private void UpdateUILayer() {
        UILayer[] layers = null;
        // The result includes this panel, so a count of one means it is alone in its kind.
        layers = UnityEngine.Object.FindObjectsOfType(typeof(UILayer)) as UILayer[];
        layers = Array.FindAll(layers, IsSameKind);
        switch (Kind) {
        case LayerKind.Normal:
            ArrangeLayer(layers, NORMAL_KIND_TOP, NORMAL_KIND_BOTTOM);
            break;
        case LayerKind.Bottom:
            ArrangeLayer(layers, BOTTOM_KIND_TOP, BOTTOM_KIND_BOTTOM);
            break;
        case LayerKind.Top:
            ArrangeLayer(layers, TOP_KIND_TOP, TOP_KIND_BOTTOM);
            break;
        default:
            break;
        }
    }

    private void ArrangeLayer(UILayer[] layers, float top, float min) {
        if (layers.Length == 1) {
            // When alone, the panel sits one interval in front of the band's bottom, for example
            // at 26 for Normal.
            Z = min - EDITOR_INTERVAL;
            return;
        }
        List<UILayer> ls = new List<UILayer>(layers);
        ls.Remove(this);
        // Sorting by ascending z puts the frontmost other panel at ls[0].
        ls.Sort(sLayerComparison);
        UILayer a = ls[0];
        if (a.Z - EDITOR_INTERVAL > top) {
            Z = a.Z - EDITOR_INTERVAL;
            return;
        }
        float z = min;
        // Repacking from the largest z keeps the existing order. Normal then fits 13 other panels
        // at 26, 22 and down to -22 plus this one, while Top and Bottom fit 3 others plus this
        // one.
        for (int i = ls.Count - 1; i >= 0; i--) {
            z -= EDITOR_INTERVAL;
            ls[i].Z = z;
        }
        a = ls[0];
        if (a.Z - EDITOR_INTERVAL > top) {
            Z = a.Z - EDITOR_INTERVAL;
        }
        else {
            Debug.LogError("There's to much UI in: " + gameObject.name);
            // If even a packed band is full, this panel shares its z with the frontmost panel.
            Z = a.Z;
        }
    }

    private bool IsSameKind(UILayer a) {
        return a.Kind == Kind;
    }

    private static System.Comparison<UILayer> sLayerComparison = CompareLayer;
    private static int CompareLayer(UILayer a, UILayer b) {
        if (a.Z < b.Z) {
            return -1;
        }
        if (a.Z == b.Z) {
            return 0;
        }
        return 1;
    }
}
