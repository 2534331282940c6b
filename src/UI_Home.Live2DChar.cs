/*
 * Drives the home screen's Live2D character and its talk box. SetLive2DChar picks the talk group
 * for a scene, caches the speaker's name and then shows the matching model, or hides every model
 * for novices. OnTouchEvent turns a sensor touch into a random talk message: it fills the talk
 * box, plays the motion queue and expression values on mLive2DCurrent, and sets the blush,
 * force-play, second-voice and display timers shared with the rest of the class. Each voice and
 * model call checks mLive2DCurrent for null first. The click handlers close the talk state and
 * then open the mail, event-entry, first-week-bonus, first-charge or pay-bag pages.
 */
using UnityEngine;
using System;

public partial class UI_Home : UISingleton<UI_Home>
{
    #region UI Func

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetTalkBoxMessage(string iMsg)
    {
        // Resets the reveal state so a new message is shown again from index 0 with the default
        // step gap.
        mIsSkipStepping = false;
        mStringNowShowIndex = 0;
        mStringNowStartIndex = 0;

        // Turns the two-character sequence backslash-n from the talk data into a real line break.
        mStringToShow = iMsg.Replace("\\n", "\n");
        mStringStepTimer = MESSAGE_STEP_GAP;
        mTalkPanelWord.text = string.Empty;

        // A wait tag is honoured only at the very start of the message, because
        // mStringNowShowIndex is 0 here.
        if (mStringToShow.IndexOf("[w", mStringNowShowIndex) != mStringNowShowIndex)
        {
            return;
        }

        int tStartIndex0 = mStringToShow.IndexOf("^", mStringNowShowIndex);
        // The caret can never sit at index 0, since that holds the bracket, so this catches only a
        // missing caret (-1).
        if (tStartIndex0 <= mStringNowShowIndex)
        {
            return;
        }

        int tWaitTime = 0;
        // Example: for "[w500^xHi" the caret is at 5, Substring(2, 3) gives "500", the first step
        // waits 0.5 s, and the text becomes "Hi" because the caret and the character after it are
        // cut. If parsing fails, the tag stays in the text and the default gap is kept.
        if (int.TryParse(mStringToShow.Substring(mStringNowShowIndex + 2, tStartIndex0 - mStringNowShowIndex - 2), out tWaitTime))
        {
            mStringStepTimer = tWaitTime / 1000.000000f;
            mStringToShow = mStringToShow.Substring(0, mStringNowShowIndex) + mStringToShow.Substring(tStartIndex0 + 2);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetTalkBoxDisplay(bool iShow, float iTimePlus = 0.000000f)
    {
        // With mTalkBoxFunction off, the panel is forced hidden whatever iShow asks, and the
        // display timer is left as it was.
        if (!mTalkBoxFunction)
        {
            if (mTalkPanel.gameObject.activeSelf)
            {
                GameObjectUtil.SetGobjActive(mTalkPanel.gameObject, false);
            }
        }
        else
        {
            // The active state is changed only when it differs from the requested one.
            if (mTalkPanel.gameObject.activeSelf != iShow)
            {
                GameObjectUtil.SetGobjActive(mTalkPanel.gameObject, iShow);
            }

            if (iShow)
            {
                // Only showing restarts the countdown, with iTimePlus added on top; hiding leaves
                // the timer untouched.
                mTalkDisplayTimer = TALK_DISPLAY_TIME + iTimePlus;
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetLive2DChar(EHomeScene iScene)
    {
        // The easter-egg touch count and any playing voice are cleared before the talk group
        // changes, so neither carries over to another scene.
        OppaiContinueTouchCount = 0;
        StopCurrentLive2DVoice();

        switch(iScene)
        {
        case EHomeScene.Lounge:
            mTalkData = GFunction.GetHometownTalkDataById(mHomeData.loungeL2DGroup);
            break;
        // These four scenes share the info-center talk group.
        case EHomeScene.ConquerWar:
        case EHomeScene.RankWar:
        case EHomeScene.ExploreTeam:
        case EHomeScene.InfoCenter:
            mTalkData = GFunction.GetHometownTalkDataById(mHomeData.infoCenterL2DGroup);
            break;
        case EHomeScene.Infirmary:
            mTalkData = GFunction.GetHometownTalkDataById(mHomeData.infirmaryL2DGroup);
            break;
        case EHomeScene.Laboratory:
            mTalkData = GFunction.GetHometownTalkDataById(mHomeData.laboratoryL2DGroup);
            break;
        // A fresh home opens in None, which shares the main hall's talk group (as in LoadLive2D).
        case EHomeScene.None:
        case EHomeScene.Main:
            // Helper index 0 uses the home data's main-menu group; any other index looks up the
            // sell data saved at that index and uses its group.
            if (GData.mCurrentHelperIdx == 0)
            {
                mTalkData = GFunction.GetHometownTalkDataById(mHomeData.mainMenuL2DGroup);
            }
            else
            {
                TL2DSellData tData = GFunction.GetL2DSellDataBySaveIdx(GData.mCurrentHelperIdx);
                mTalkData = GFunction.GetHometownTalkDataById(tData.groupId);
            }
            break;
        // Other scenes keep the previous mTalkData and cached name and only refresh which model is
        // shown.
        default:
            SetLive2DCharVisibility(iScene);
            return;
        }

        // The cached name is what OnTouchEvent passes to SetTalkBox as the speaker.
        mTalkCharNameCache = GFunction.GetCharName(mTalkData.charId, false);

        SetLive2DCharVisibility(iScene);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetLive2DCharVisibility(EHomeScene iScene)
    {
        if (GData.mIsNovice)
        {
            // Clearing mLive2DCurrent turns the voice, talk and touch-motion calls into no-ops
            // while the player is a novice.
            mLive2DCurrent = null;
            HideAllL2DModel();
        }
        else
        {
            CoroutineManager.StartCoroutineEx(ChangeLive2D(iScene), false);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void HideAllL2DModel()
    {
        if (mLive2DModelMain != null)
        {
            mLive2DModelMain.Visible = false;
        }
        if (mLive2DModelLounge != null)
        {
            mLive2DModelLounge.Visible = false;
        }
        if (mLive2DModelInfoCenter != null)
        {
            mLive2DModelInfoCenter.Visible = false;
        }
        if (mLive2DModelLaboratory != null)
        {
            mLive2DModelLaboratory.Visible = false;
        }
        if (mLive2DModelInfirmary != null)
        {
            mLive2DModelInfirmary.Visible = false;
        }
        if (mLive2DModelMorale != null)
        {
            mLive2DModelMorale.Visible = false;
        }
        if (mTouch2DModelMorale != null)
        {
            // The morale touch model is switched off as a GameObject instead of through a Visible
            // flag.
            GameObjectUtil.SetGobjActive(mTouch2DModelMorale.gameObject, false);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetLive2DCharDisplay(bool iShow)
    {
        // The root snaps to the show or hide position only while no slide in that direction is
        // pending (its timer is 0 or below).
        if (iShow)
        {
            if (mL2DSlideInTime > 0.000000f)
            {
                return;
            }
        }
        else
        {
            if (mL2DSlideOutTime > 0.000000f)
            {
                return;
            }
        }

        mLive2DRoot.localPosition = iShow ? mL2DShowPos : mL2DHidePos;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void PlayCurrentLive2DVoice(Int32 SoundID)
    {
        if (mLive2DCurrent != null)
        {
            // The current voice is stopped first, so two voices never overlap on the model.
            mLive2DCurrent.StopVoice();
            mLive2DCurrent.PlayVoice(SoundID);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void StopCurrentLive2DVoice()
    {
        if (mLive2DCurrent != null)
        {
            mLive2DCurrent.StopVoice();
            // -1 marks that no second voice is pending; it is reset only when a model exists.
            mVoice2Timer = -1.000000f;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private bool IsCurrentLive2DTalking()
    {
        return (mLive2DCurrent != null) && mLive2DCurrent.IsTalking();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void ClickPayBag()
    {
        // Does nothing when the pay bag has not started or is already open and visible.
        if (!GFunction.ChkIsPayBagStart())
        {
            return;
        }

        if (UISingleton<UI_PayBag>.ExistAndVisible)
        {
            return;
        }

        MonoSingleton<UI_PayBag>.Inst.OpenPayBag();
    }
    #endregion

    #region UI Event

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void OnTouchEvent(int iSensorIdx)
    {
        // Touches are ignored while a forced motion still has time left.
        if (mL2DForcePlayTime > 0.000000f)
        {
            return;
        }

        // Sensor 3 counts towards the easter egg only while the blush timer is not negative.
        if (iSensorIdx == 3 && mL2DBlushTimer >= 0.000000f)
        {
            OppaiContinueTouchCount++;
        }

        // Example: the third counted touch brings the count to 3, the sensor becomes 257 if an
        // easter egg is available, and the count goes back to 0 in either case.
        if (OppaiContinueTouchCount >= 3)
        {
            if (IsHaveEasterEgg())
            {
                iSensorIdx = 257;
            }
            OppaiContinueTouchCount = 0;
        }

        mCurrentTalkMessage = GetRandomTalkMessage(iSensorIdx);

        // A message with both sensorArea and sensorGreet at 0 counts as no message, and the touch
        // is dropped.
        if (mCurrentTalkMessage.sensorArea == 0 && mCurrentTalkMessage.sensorGreet == 0)
        {
            return;
        }

        TL2DActionSet tActionSet = GFunction.GetL2DActionSetById(mCurrentTalkMessage.actionSetId);

        string tMessageZH = GFunction.GetLive2DTalkStr(mCurrentTalkMessage.messageId);

        SetTalkBox(mTalkCharNameCache, tMessageZH);

        if (mLive2DCurrent != null)
        {
            mLive2DCurrent.PlayMotionQueue(tActionSet);
            mLive2DCurrent.BlushVal = tActionSet.blush;
            mLive2DCurrent.EyeLightVal = tActionSet.eyeReflect;
            mLive2DCurrent.YandereVal = tActionSet.yandere;
        }

        // Any active expression keeps the blush timer running for the talk display time; for
        // eyeReflect, -1 means off.
        if (tActionSet.blush > 0.000000f)
        {
            mL2DBlushTimer = TALK_DISPLAY_TIME;
        }
        if (tActionSet.eyeReflect > -1.000000f)
        {
            mL2DBlushTimer = TALK_DISPLAY_TIME;
        }
        if (tActionSet.yandere > 0.000000f)
        {
            mL2DBlushTimer = TALK_DISPLAY_TIME;
        }

        mL2DForcePlayTime = mCurrentTalkMessage.forcePlayTime;

        // With a second voice, the talk box stays hidden, mVoice2Timer starts at 1, and the blush
        // timer is stretched by one extra second.
        if (mCurrentTalkMessage.voiceId2 != 0)
        {
            mVoice2Timer = 1.000000f;
            mTalkDisplayTimer = TALK_DISPLAY_TIME;
            SetTalkBoxDisplay(false, 0.000000f);
            PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId2));

            if (tActionSet.blush > 0.000000f)
            {
                mL2DBlushTimer = TALK_DISPLAY_TIME + 1.000000f;
            }
            if (tActionSet.eyeReflect > -1.000000f)
            {
                mL2DBlushTimer = TALK_DISPLAY_TIME + 1.000000f;
            }
            if (tActionSet.yandere > 0.000000f)
            {
                mL2DBlushTimer = TALK_DISPLAY_TIME + 1.000000f;
            }
        }
        else if (mCurrentTalkMessage.voiceId != 0)
        {
            // A single voice shows the talk box at once and clears any pending second voice.
            mVoice2Timer = -1.000000f;
            SetTalkBoxDisplay(true, 0.000000f);
            PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId));
        }
        else
        {
            // Messages without a voice leave the talk box hidden.
            SetTalkBoxDisplay(false, 0.000000f);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void OnClickGiftBox(GameObject iGO)
    {
        // Clicks before the home screen is initialized are ignored.
        if (!mInitailized)
        {
            return;
        }

        // The talk box is hidden and the voice stopped before the mail page opens over the home
        // screen.
        SetTalkBoxDisplay(false, 0.000000f);
        StopCurrentLive2DVoice();

        UI_Mail.ResetState();

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.LvASubPageMail, OnMailPageEnter, OnMailPageLeave);
    }

    /// <summary>
    /// 點擊郵件圖示
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void GoToGiftBox()
    {
        // When the home screen is visible and initialized, the call goes through the instance
        // handler; otherwise the mail page opens with the Direct callbacks, which do not depend on
        // the home instance.
        if (UISingleton<UI_Home>.ExistAndVisible 
            && MonoSingleton<UI_Home>.Inst.mInitailized)
        {
            MonoSingleton<UI_Home>.Inst.OnClickGiftBox(null);
        }
        else
        {
            UI_Mail.ResetState();

            MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.LvASubPageMail, OnMailPageEnterDirect, OnMailPageLeaveDirect);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void OnClickFirstWeekBonus(GameObject iGO)
    {
        // Only sends the check-time request; this handler opens no page itself.
        UI_FirstWeekBonus.SendCheckTimeProtocol();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void OnClickEventEntry(GameObject iGO)
    {
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.LvASubPageEntry, () =>
        {
            // On entry, the helper list is synced and a random voice line is played; the first
            // comma-separated field of the message is the voice id.
            HelperManager.SendSyncListProtocol();

            string tMsg = GFunction.GetL2DRandomMessageWithVoice(15);
            if (tMsg != null)
            {
                string[] tSplit = tMsg.Split(',');
                PlayCurrentLive2DVoice(Convert.ToInt32(tSplit[0]));
            }
        }, () =>
        {
            // On leaving the entry page, its time is sent.
            SubPageEntry.SendTime();
        });
    }

    /// <summary>
    /// 點擊首儲獎勵
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void OnBtnFirstChargeClick(GameObject gObj)
    {
        UI_FirstCharge.OpenUI();
    }
    #endregion
}
