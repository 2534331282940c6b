/*
 * Holds page data (a page, open and close callbacks, a title) and opens the mail window. Show
 * waits for the server update, then switches to the requested open state and refreshes tabs, both
 * scroll lists and any mail view.
 */
using System.Collections;
using UnityEngine;

public struct TPageUnit {
    public EPage Page;
    public System.Action OpenFunc;
    public System.Action CloseFunc;
    public string TitleStr;
    /// <summary>
    /// The bool argument is never read.
    /// </summary>
    public TPageUnit(bool boolFlag) {
        Page = EPage.NONE;
        OpenFunc = null;
        CloseFunc = null;
        TitleStr = string.Empty;
    }
}

// ReSharper disable once CheckNamespace
public partial class UI_Mail : UISingleton<UI_Mail> {
    public enum UIMailState {
        None = 0,
        Package = 1,
        Mail = 2,
        Loading = 3,
        MailContent = 4,
        MailWrite = 5
    }

    IEnumerator Show() {
        // Waits for the server update to finish before anything reads the data.
        yield return StartCoroutine(UpdateDataFromServer());

        UpdateTempData();

        mState = mOpenState;

        UpdateTabDisplay();
        UpdateMailScrollObject();
        UpdatePackageScrollObject();

        if (mState == UIMailState.MailContent) {
            UpdateMailContent();
        }
        else if (mState == UIMailState.MailWrite) {
            UpdateMailWrite();
        }

        mIsDeletingMail = false;

        UpdateMailControlPanel();
        UpdateSharedInfo();
        ResetPackageSelection();
        ResetMailSelection();

        // Scroll positions reset only while no Package or Mail state has been recorded.
        if (mLastState == UIMailState.None) {
            ResetMailScroll();
            ResetPackageScroll();
        }

        // Other states are not stored, so mLastState keeps the last list tab.
        if (mState == UIMailState.Package || mState == UIMailState.Mail) {
            mLastState = mState;
        }
    }
}
