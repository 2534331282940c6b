/*
 * Drives the store screen's Live2D character interaction. UpdateTouch hit-tests a touch and maps
 * it to a sensor index, and OnTouchEvent then picks a random matching talk message through
 * GetTalkMessage and starts its motion, expression values and voice. UpdateTalkBox reveals the
 * talk text one character at a time and hides the box when time runs out, while
 * UpdateLive2DExpression counts down the blush and force-play timers that OnTouchEvent sets. These
 * per-frame methods share timer fields that go negative to mean idle, and each advances by
 * Time.deltaTime. AskHelper and AskHelperPreserved chain two server requests for helper data.
 */
#region Using Namespace
using System.Collections.Generic;
using System;
using UnityEngine;
#endregion

public partial class UI_Store : UISingleton<UI_Store>
{
    private void UpdateTalkBox()
    {
        string fristString = "", _strPrecessed = "";
        int tmpIndex = 0, waitMilliseconds = 0;

        // A negative display timer means no talk is active, so nothing is stepped.
        if (mTalkDisplayTimer < 0f)
            return;

        // OnTouchEvent sets this to 1 second when a message has a second voice, with the box
        // hidden. When it runs out, the box is shown and the main voice starts. Returning here
        // keeps the text from stepping during that delay.
        if (mVoice2Timer >= 0f)
        {
            mVoice2Timer -= Time.deltaTime;
            if (mVoice2Timer < 0f)
            {
                SetTalkBoxDisplay(true, 0f);
                PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId));
            }
            return;
        }

        mTalkDisplayTimer -= Time.deltaTime;

        // Once every character is shown, the timer drains 6 times as fast (1 + 5) after the voice
        // stops. For example, 3 seconds left become about 0.5 seconds.
        if (mStringNowShowIndex >= mStringToShow.Length)
        {
            if (!IsCurrentLive2DTalking())
                mTalkDisplayTimer -= Time.deltaTime * 5f;
            if (mTalkDisplayTimer < 0f)
                SetTalkBoxDisplay(false, 0f);
            return;
        }

        // This allows at most one new character per MESSAGE_STEP_GAP. Adding the gap rather than
        // assigning it keeps any overshoot from the previous frame.
        mStringStepTimer -= Time.deltaTime;

        if (mStringStepTimer > 0f)
            return;

        //Text更新
        mStringStepTimer += MESSAGE_STEP_GAP;

        ++mStringNowShowIndex;
        // The visible text is a window from mStringNowStartIndex up to the new show index.
        fristString = mStringToShow.Substring(mStringNowStartIndex, mStringNowShowIndex - mStringNowStartIndex);

        if (mIsSkipStepping)
        {
            mTalkPanelWord.text = mStringToShow;
        }
        else
        {
            mTalkPanelWord.text = fristString;

            _strPrecessed = mTalkPanelWord.processedText;
            // When the label's processed text differs in length from the substring it was given,
            // the window start moves forward 15 characters, dropping earlier text from view.
            if (_strPrecessed.Length != fristString.Length)
            {
                mStringNowStartIndex += 15;
                mTalkPanelWord.text = mStringToShow.Substring(mStringNowStartIndex, mStringNowShowIndex - mStringNowStartIndex);
            }
        }

        // A timed pause is only handled when GFunction.Line_String starts exactly at the current
        // index.
        if (mStringToShow.IndexOf(GFunction.Line_String, mStringNowShowIndex) != mStringNowShowIndex)
            return;

        tmpIndex = mStringToShow.IndexOf("***", mStringNowShowIndex);
        if (tmpIndex <= mStringNowShowIndex)
            return;

        // The wait value is read from two characters past the current index up to the "***". If it
        // is not an integer, the text plays on with no pause.
        if (!int.TryParse(mStringToShow.Substring(mStringNowShowIndex + 2, tmpIndex - mStringNowShowIndex - 2), out waitMilliseconds))
            return;

        mStringStepTimer = waitMilliseconds / 1000f;
        // The wait becomes the next step delay. The string is spliced at the current index,
        // removing text from there up to tmpIndex + 2.
        mStringToShow = mStringToShow.Substring(0, mStringNowShowIndex) + mStringToShow.Substring(tmpIndex + 2);
    }

    private TTalkMessage GetTalkMessage(int sensorIdx)
    {
        // A default message is returned when nothing matches; OnTouchEvent treats a message whose
        // sensorArea and sensorGreet are both zero as no match.
        TTalkMessage retMessage = default(TTalkMessage);

        if (mTalkData.charId <= 0 || mTalkData.groupId <= 0)
            return retMessage;
        if (mTalkData.messageList == null)
            return retMessage;
        if (sensorIdx >= 272)
            return retMessage;

        List<TTalkMessage> possibleTalkMessageList = new List<TTalkMessage>();

        // Indexes 256 to 271 select a WORD_CHECK entry; for example, 258 uses WORD_CHECK[2] and
        // matches with FindBySensor2.
        if (sensorIdx >= 256)
        {
            ushort check = GConst.WORD_CHECK[sensorIdx - 256];

            for (int j = 0; j < mTalkData.messageList.Count; ++j)
            {
                if (THometownTalkData.FindBySensor2(mTalkData.messageList[j], check))
                {
                    possibleTalkMessageList.Add(mTalkData.messageList[j]);
                }
            }
        }
        else if (sensorIdx >= 0)
        {
            // Indexes 0 to 255 are looked up in sensorAreaIdAy, and the position found there
            // selects the DWORD_CHECK value. A negative index or one that is not listed yields no
            // candidates.
            int areaIdx = -1;
            for (int j = 0; j < mTalkData.sensorAreaIdAy.Length; ++j)
            {
                if (mTalkData.sensorAreaIdAy[j] == sensorIdx)
                {
                    areaIdx = j;
                    break;
                }
            }

            if (areaIdx >= 0 && areaIdx < GConst.DWORD_CHECK.Length)
            {
                uint check = GConst.DWORD_CHECK[areaIdx];

                for (int j = 0; j < mTalkData.messageList.Count; ++j)
                {
                    if (THometownTalkData.FindBySensor(mTalkData.messageList[j], check))
                    {
                        possibleTalkMessageList.Add(mTalkData.messageList[j]);
                    }
                }
            }
        }

        if (possibleTalkMessageList.Count > 0)
        {
            // Range with int bounds excludes the upper bound, so each candidate is equally likely.
            int randomIndex = UnityEngine.Random.Range(0, possibleTalkMessageList.Count);
            retMessage = possibleTalkMessageList[randomIndex];
        }
        return retMessage;
    }

    private void OnTouchEvent(int iSensorIdx)
    {
        TL2DActionSet targetActionSet;
        string fullTalkStr;

        // Touches are ignored until UpdateLive2DExpression has counted the force-play time down to
        // zero.
        if (mL2DForcePlayTime > 0f)
            return;

        mCurrentTalkMessage = GetTalkMessage(iSensorIdx);
        if (mCurrentTalkMessage.sensorArea == 0u && mCurrentTalkMessage.sensorGreet == 0)
            return;

        targetActionSet = GFunction.GetL2DActionSetById(mCurrentTalkMessage.actionSetId);
        fullTalkStr = GFunction.GetLive2DTalkStr(mCurrentTalkMessage.messageId);

        SetTalkBox(mTalkCharName, fullTalkStr);

        if (mLive2DModel != null)
        {
            mLive2DModel.PlayMotionQueue(targetActionSet);					//モーション実行
            mLive2DModel.BlushVal = targetActionSet.blush;
            mLive2DModel.EyeLightVal = targetActionSet.eyeReflect;
            mLive2DModel.YandereVal = targetActionSet.yandere;
        }

        // Any non-neutral expression value starts the blush timer, so UpdateLive2DExpression
        // restores neutral values after TALK_DISPLAY_TIME.
        if (targetActionSet.blush > 0f || targetActionSet.eyeReflect > -1f || targetActionSet.yandere > 0f)
        {
            mL2DBlushTimer = TALK_DISPLAY_TIME;
        }

        mL2DForcePlayTime = mCurrentTalkMessage.forcePlayTime;

        if (mCurrentTalkMessage.voiceId2 != 0u)
        {
            mVoice2Timer = 1f;
            // The display timer must be non-negative, or UpdateTalkBox returns before it counts
            // down the second-voice delay.
            mTalkDisplayTimer = TALK_DISPLAY_TIME;
            SetTalkBoxDisplay(false, 0f);
            PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId2));
        }
        else if (mCurrentTalkMessage.voiceId != 0u)
        {
            mVoice2Timer = -1f;
            SetTalkBoxDisplay(true, 0f);
            PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId));					//ボイス再生
            return;
        }

        // This is reached for second-voice messages, which stay hidden until the delay ends, and
        // for messages with no voice.
        SetTalkBoxDisplay(false, 0f);
    }

    private void UpdateTouch()
    {
        if (mLive2DModel == null)
            return;

        mTouch.ProcessTouches();

        if (mTouch.mCurrentTouch.touchBegan)
        {
            // Colliders on the camera's culling-mask layers are checked; any whose name contains
            // "TouchBlock" swallows the touch.
            int cullingMask = mLive2DCamera.cullingMask;
            Vector3 worldPoint = mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0f));
            Collider2D[] array2 = Physics2D.OverlapPointAll(new Vector2(worldPoint.x, worldPoint.y), cullingMask);
            for (int i = 0; i < array2.Length; i++)
            {
                GameObject gameObject = array2[i].gameObject;
                if (gameObject.name.Contains("TouchBlock"))
                {
                    return;
                }
            }

            int selectLive2DIdx = 0;
            if (mLive2DModel.GetTouchIndex(mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out selectLive2DIdx))
            {
                OnTouchEvent(selectLive2DIdx);
            }
            else
            {
                // A touch that misses every sensor makes the model look toward the point, using
                // model-local coordinates scaled by 1.5.
                Vector3 vector2 = mLive2DRoot.InverseTransformPoint(worldPoint);
                mLive2DModel.FocusOn(vector2.x * 1.5f, vector2.y * 1.5f);
            }
        }
        else if (mTouch.mCurrentTouch.draging)
        {
            int cullingMask = mLive2DCamera.cullingMask;
            Vector3 worldPoint = mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0f));
            Collider2D[] array = Physics2D.OverlapPointAll(new Vector2(worldPoint.x, worldPoint.y), cullingMask);
            for (int i = 0; i < array.Length; i++)
            {
                GameObject gameObject = array[i].gameObject;
                if (gameObject.name.Contains("TouchBlock"))
                {
                    // Dragging over a blocker turns tracking off instead of moving the focus.
                    mLive2DModel.SetTrakcing(false, false, false);
                    return;
                }
            }

            mLive2DModel.SetTrakcing(true, false, false);
            Vector3 vector3 = mLive2DRoot.InverseTransformPoint(worldPoint);
            mLive2DModel.FocusOn(vector3.x * 1.5f, vector3.y * 1.5f);
        }
        else if (mTouch.mCurrentTouch.touchEnded)
        {
            mLive2DModel.SetTrakcing(false, false, false);
        }
    }

    private void UpdateLive2DExpression()
    {
        if (mLive2DModel == null)
            return;
        if (mL2DBlushTimer >= 0f)
        {
            mL2DBlushTimer -= Time.deltaTime;
            // When the timer crosses zero, the first expression file is replayed and blush, eye
            // light and yandere are reset to 0, 1 and 0.
            if (mL2DBlushTimer < 0f)
            {
                mLive2DModel.PlayExpression(mLive2DModel.mExpFilesAy[0].name);
                mLive2DModel.BlushVal = 0f;
                mLive2DModel.EyeLightVal = 1f;
                mLive2DModel.YandereVal = 0f;
            }
        }
        if (mL2DForcePlayTime > 0f)
        {
            mL2DForcePlayTime -= Time.deltaTime;
        }
    }

    private void PlayCurrentLive2DVoice(int SoundID)
    {
        if (mLive2DModel != null)
        {
            // The current voice is stopped first so that two voices never overlap.
            mLive2DModel.StopVoice();
            mLive2DModel.PlayVoice(SoundID);
        }
    }

    private void StopCurrentLive2DVoice()
    {
        if (mLive2DModel != null)
        {
            mLive2DModel.StopVoice();
            // This also cancels a pending second-voice switch in UpdateTalkBox.
            mVoice2Timer = -1f;
        }
    }

    private bool IsCurrentLive2DTalking()
    {
        return mLive2DModel != null && mLive2DModel.IsTalking();
    }

    /// <summary>
    /// フラグをチェックしてターンボタンを設定する関数
    /// </summary>
    private void CheckRotary()
    {
        // Bit 4 of playerFlag2 hides the RotaryMark child; otherwise it is shown.
        if (GFunction.GetFlagAtIdx(GData.mRoleData.playerFlag2, 4))
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mRotaryBtn.gameObject, "RotaryMark"), false);
        }
        else
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mRotaryBtn.gameObject, "RotaryMark"), true);
        }
    }

    public void AskHelper()//助手请求数据
    {
        PacketData request;
        mStorePage = EStorePage.Helper;
        request = new PacketData();
        // Request 14/30 is sent and awaited first; AskHelperPreserved is passed to
        // WaitForServerResponse so the 14/32 request follows it.
        request.SendMsg(14, 30, false);
        GData.mSODSocket.StartWaitServer(14, 30, request, null);
        CoroutineManager.StartCoroutineEx(WaitForServerResponse(AskHelperPreserved), false);
    }

    public void AskHelperPreserved()
    {
        PacketData request;
        request = new PacketData();
        request.SendMsg(14, 32, false);
        GData.mSODSocket.StartWaitServer(14, 32, request, null);
        // The second step passes RefreshHelper to WaitForServerResponse.
        CoroutineManager.StartCoroutineEx(WaitForServerResponse(RefreshHelper), false);
    }
}
