/*
 * Shows one character at a time through this camera, either as a Live2D model drawn into the
 * camera's target texture or as a plain texture. LoadChar loads a character's asset by ID and
 * stores it in one of two dictionaries. SetTexture or SetCharVisible then chooses which one is
 * shown, hides the previous model and records it in mNowShowChar. Each frame, Update handles
 * touches, counts down the forced action and plays a delayed voice, and each of these steps runs
 * only if ChkNowModel passes. A touch on a hit area picks a talk message, plays its motion and
 * voice, and blocks further touches until mL2DPlayTime runs out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Com_L2DCamera : MonoBehaviour
{
    /// <summary>
    /// Taken from the camera in Start; SetTexture hands it to the UI texture whenever a Live2D
    /// character is shown.
    /// </summary>
    RenderTexture mRenderTexture;
    GameObject mCamObj;
    Transform mCamTrans;
    Camera mCam;

    L2DRender mL2DRender;
    L2DTouch mL2DTouch;

    /// <summary>
    /// Holds Live2D characters only; other characters go to mCharPngDic, and LoadChar skips an ID
    /// found in either dictionary.
    /// </summary>
    Dictionary<UInt16, L2DModel> mL2DModelDic;
    Dictionary<UInt16, Texture> mCharPngDic;

    THometownTalkData mTalkData;
    TTalkMessage mCurrentTalkMessage;
   
    /// <summary>
    /// Seconds left of the current touch action; while positive, OnTouchEvent ignores touches, and
    /// when it reaches zero UpdateActL2D resets the expression.
    /// </summary>
    float mL2DPlayTime;
    /// <summary>
    /// Countdown to playing the message's first voice after voiceId2; any negative value means
    /// nothing is pending.
    /// </summary>
    float mVoice2Time;

    UInt16 mNowShowChar;

    public static Com_L2DCamera mInst;

    // Use this for initialization
    void Start()
    {
        mCharPngDic = new Dictionary<ushort, Texture>();
        mCamTrans = transform;
        mCamObj = gameObject;
        mL2DRender = gameObject.AddComponent<L2DRender>();
        mInst = this;
        // The camera starts inactive until Show(true) is called.
        GameObjectUtil.SetGobjActive(mCamObj, false);
        mCam = GetComponent<Camera>();
        mRenderTexture = mCam.targetTexture;
        mL2DTouch = mCamObj.AddComponent<L2DTouch>();
        mL2DModelDic = new Dictionary<ushort, L2DModel>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTouchL2D();
        UpdateActL2D();
        UpdateVoiceL2D();
    }


    /// <summary>
    /// Returns true only for a shown character that has a loaded, visible model, which keeps the
    /// per-frame steps away from missing or PNG characters.
    /// </summary>
    private bool ChkNowModel()
    {
        if (!mL2DModelDic.ContainsKey(mNowShowChar))
            return false;

        if (mL2DModelDic[mNowShowChar] == null)
            return false;

        if (!mL2DModelDic[mNowShowChar].Loaded)
            return false;

        if (!mL2DModelDic[mNowShowChar].Visible)
            return false;

        return true;
    }


    private void UpdateTouchL2D()
    {
        Vector3 TargetVec;

        if (ChkNowModel())
        {
            mL2DTouch.ProcessTouches();


            int touchId = 0;

            // Screen position goes to world space and then to camera-local space, where the models
            // sit at the local origin, so FocusOn gets model-relative coordinates.
            TargetVec = mCam.ScreenToWorldPoint(new Vector3(mL2DTouch.mCurrentTouch.pos.x, mL2DTouch.mCurrentTouch.pos.y, 0));
            TargetVec = mCamTrans.InverseTransformPoint(TargetVec);


            if (mL2DTouch.mCurrentTouch.touchBegan)
            {
                // A hit area triggers a talk event; a miss makes the model look toward the touch,
                // scaled by 1.5.
                if (mL2DModelDic[mNowShowChar].GetTouchIndex(mCam, mL2DTouch.mCurrentTouch.pos.x, mL2DTouch.mCurrentTouch.pos.y, out touchId))
                    OnTouchEvent(touchId);
                else
                    mL2DModelDic[mNowShowChar].FocusOn(TargetVec.x * 1.5f, TargetVec.y * 1.5f);
            }
            else if (mL2DTouch.mCurrentTouch.draging)
            {
                // While dragging, tracking is on and the gaze follows the finger with a 0.1 upward
                // offset; tracking is switched off when the touch ends.
                mL2DModelDic[mNowShowChar].SetTrakcing(true, false, false);
                mL2DModelDic[mNowShowChar].FocusOn(TargetVec.x * 1.5f, TargetVec.y * 1.5f + 0.1f);
            }
            else if (mL2DTouch.mCurrentTouch.touchEnded)
            {
                mL2DModelDic[mNowShowChar].SetTrakcing(false, false, false);
            }
        }
    }


    private void UpdateActL2D()
    {
        if (ChkNowModel() && mL2DPlayTime > 0f)
        {
            mL2DPlayTime -= Time.deltaTime;
        
            // Runs once when the timer crosses zero, e.g. forcePlayTime 3 resets after about 3
            // seconds of frames: first expression, blush 0, eye light 1, yandere 0.
            if (mL2DPlayTime <= 0f)
            {
                mL2DModelDic[mNowShowChar].PlayExpression(mL2DModelDic[mNowShowChar].mExpFilesAy[0].name);
                mL2DModelDic[mNowShowChar].BlushVal = 0f;
                mL2DModelDic[mNowShowChar].EyeLightVal = 1f;
                mL2DModelDic[mNowShowChar].YandereVal = 0f;
            }
        }
    }

    private void UpdateVoiceL2D()
    {
        if (ChkNowModel())
        {
            if (mVoice2Time >= 0f)
            {
                mVoice2Time -= Time.deltaTime;
                // With mVoice2Time set to 1 by OnTouchEvent, this fires about one second after
                // voiceId2 started; the value then stays negative, so voiceId plays once.
                if (mVoice2Time < 0f)
                {
                    PlayCurrentLive2DVoice((int)mCurrentTalkMessage.voiceId);
                }
            }
        }
    }


    private void OnTouchEvent(int touchIdx)
    {
        if (mL2DPlayTime > 0f)
            return;

        mCurrentTalkMessage = GetRandomTalkMessage(touchIdx);

        // Empty messages, such as the default returned by GetRandomTalkMessage, play nothing and
        // leave mL2DPlayTime unchanged.
        if (mCurrentTalkMessage.sensorArea == 0 && mCurrentTalkMessage.sensorGreet == 0)
            return;

        TL2DActionSet l2dactionset = GFunction.GetL2DActionSetById(mCurrentTalkMessage.actionSetId);


        if (mL2DModelDic[mNowShowChar] != null)
        {
            mL2DModelDic[mNowShowChar].PlayMotionQueue(l2dactionset);
            mL2DModelDic[mNowShowChar].BlushVal = l2dactionset.blush;
            mL2DModelDic[mNowShowChar].EyeLightVal = l2dactionset.eyeReflect;
            mL2DModelDic[mNowShowChar].YandereVal = l2dactionset.yandere;
            mL2DPlayTime = mCurrentTalkMessage.forcePlayTime;
        }

        // voiceId2 plays first and voiceId follows after one second; without voiceId2, voiceId
        // plays at once and no delayed voice is queued.
        if (mCurrentTalkMessage.voiceId2 != 0)
        {
            mVoice2Time = 1f;
            PlayCurrentLive2DVoice((int)mCurrentTalkMessage.voiceId2);
        }
        else if (mCurrentTalkMessage.voiceId != 0)
        {
            mVoice2Time = -1f;
            PlayCurrentLive2DVoice((int)mCurrentTalkMessage.voiceId);
        }
    }

    private void PlayCurrentLive2DVoice(int soundID)
    {
        if (ChkNowModel())
        {
            mL2DModelDic[mNowShowChar].StopVoice();

            mL2DModelDic[mNowShowChar].PlayVoice(soundID);
        }
    }

    private TTalkMessage GetRandomTalkMessage(int touchIdx)
    {
        uint sample = 0;
        ushort actorType = 0;
        int sensorIdx = -1;
        int charIdx;

        // Indices of 32 or more yield an empty message; a negative index asks for a random message
        // with sample 0.
        if (touchIdx >= 32)
            return default(TTalkMessage);

        if (touchIdx < 0)
            return mTalkData.GetSensorRndMsg(actorType, sample);

        // The touch index is looked up in sensorAreaIdAy, and its position picks the DWORD_CHECK
        // entry passed as the sample, e.g. position 2 gives DWORD_CHECK[2].
        for(charIdx = 0; charIdx < mTalkData.sensorAreaIdAy.Length; charIdx++)
        {
            if (mTalkData.sensorAreaIdAy[charIdx] == touchIdx)
            {
                sensorIdx = charIdx;
                break;
            }
        }

        if (sensorIdx < 0 || sensorIdx >= GConst.DWORD_CHECK.Length)
            return default(TTalkMessage);

        sample = GConst.DWORD_CHECK[sensorIdx];

        return mTalkData.GetSensorRndMsg(actorType, sample);
    }

    public void Init()
    {

    }

    public IEnumerator LoadChar(UInt16 charID, bool canTouch = false)
    {
        if (mL2DModelDic.ContainsKey(charID))
            yield break;

        if (mCharPngDic.ContainsKey(charID))
            yield break;

        string charName = GFunction.GetCharPicName(charID);

        ResObj res = new ResObj();
        yield return RMS.Inst.LoadEx(charName, res);

        if (res.loadedObj == null)
            yield break;

        // A character without Live2D keeps the loaded object as a Texture and is finished here.
        if(!GFunction.ChkCharacterLive2D(charID))
        {
            mCharPngDic.Add(charID, res.loadedObj as Texture);
            yield break;
        }

        GameObject l2dGobj = GameObject.Instantiate(res.loadedObj) as GameObject;

        L2DModel tL2DModel = l2dGobj.GetComponent<L2DModel>();

        // Talk data is only set here when canTouch is true; SetCharVisible also sets it.
        if (canTouch)
        {
            TBattleCharData charData = GFunction.GetBattleCharData(charID);
            mTalkData = GFunction.GetHometownTalkDataById(charData.live2DActionId);
        }

        // The model is parented under the camera at the origin and hidden only after its load
        // finishes, and only then is it added to the dictionary.
        yield return tL2DModel.Load(mL2DRender, true);

        l2dGobj.transform.parent = mCamTrans;
        l2dGobj.transform.localPosition = new Vector3(0, 0, 0);

        tL2DModel.Visible = false;

        mL2DModelDic.Add(charID, tL2DModel);
    }

    public void SetTexture(UITexture uiTex, UInt16 charID)
    {
        // An ID of 0 means nothing is shown yet, so there is nothing to hide.
        if (mNowShowChar != 0 && mNowShowChar != charID)
        {
            if (mL2DModelDic.ContainsKey(mNowShowChar))
                mL2DModelDic[mNowShowChar].Visible = false;
        }


        // A PNG character gets its texture directly, while a Live2D character is made visible and
        // the UI shows the camera's render texture.
        if (!mL2DModelDic.ContainsKey(charID))
        {
            if (mCharPngDic.ContainsKey(charID))
            {
                uiTex.mainTexture = mCharPngDic[charID];
                mNowShowChar = charID;
            }
        }
        else
        {
            mL2DModelDic[charID].Visible = true;
            uiTex.mainTexture = mRenderTexture;
            mNowShowChar = charID;
        }
    }

    public void Show(bool isShow)
    {
        GameObjectUtil.SetGobjActive(mCamObj, isShow);
    }

    /// <summary>
    /// Unlike SetTexture, this only switches Live2D models, and it also reloads the talk data used
    /// for touch messages.
    /// </summary>
    public void SetCharVisible(UInt16 charID)
    {
        if (mNowShowChar != 0 && mNowShowChar != charID)
        {
            if( mL2DModelDic.ContainsKey( mNowShowChar) )
                mL2DModelDic[mNowShowChar].Visible = false;
        }

        if(mL2DModelDic.ContainsKey(charID))
        {
            mL2DModelDic[charID].Visible = true;

            mNowShowChar = charID;

            TBattleCharData charData = GFunction.GetBattleCharData(charID);
            mTalkData = GFunction.GetHometownTalkDataById(charData.live2DActionId);
        }
    }

    /// <summary>
    /// Every model is unloaded and destroyed, so LoadChar will load it again; mNowShowChar is left
    /// as is, so ChkNowModel fails until a loaded model is shown.
    /// </summary>
    public void Clear()
    {
        mCharPngDic.Clear();
        foreach(var to in mL2DModelDic.Values)
        {
            to.UnLoad();
            Destroy(to.gameObject);
        }
        mL2DModelDic.Clear();
    }
	
}
