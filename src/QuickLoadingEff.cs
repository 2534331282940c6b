/*
 * Static helpers that show and hide the short loading screen. In LoadingClear they keep it up
 * while unused resources are cleared, then run a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class QuickLoadingEff {
    /// <summary>
    /// Only one callback is kept, so a second LoadingClear before ClearProc ends replaces it.
    /// </summary>
    private static Action mEndFunc;

    static IEnumerator ClearProc() {
        yield return RMS.Inst.ClearUnusedObj();
        
        if (mEndFunc != null) {
            mEndFunc();
        }

        // Cleared after the call so a later ClearProc does not run it again.
        mEndFunc = null;

        UI_LoadingShort.Inst.OpenUI(false);
    }

    public static void LoadingEnd () {
        if (UI_LoadingShort.IsExist) {
            UI_LoadingShort.Inst.OpenUI (false);
        }
    }


    public static void LoadingStart() {
        if (!UI_LoadingShort.Inst.Visible) {
            UI_LoadingShort.Inst.OpenUI(true);
        }
    }


    public static void LoadingClear(Action endFunc) {
        if (!UI_LoadingShort.Inst.Visible) {
            UI_LoadingShort.Inst.OpenUI(true);
        }
        mEndFunc = endFunc;

        CoroutineManager.StartCoroutineEx(ClearProc(), false);
    }

    public static bool NowIsLoading {
        get {
            return UI_LoadingShort.mIsLoading;
        }
    }

    public static void SetProgress(float progressVal) {
        UI_LoadingShort.Inst.mProgress = progressVal;
    }
}
