/*
 * Loads one character into a chat scene, as either a Live2D model or a touch 2D model, then plays
 * a queue of timed action steps on it and types its speech into a talk panel one character at a
 * time. Awake caches the camera, the model root and the panel labels. SetChar starts the load
 * coroutine, or records one pending id if a load is already running; the coroutine chains to that
 * id before it clears the loading flag. Update stays idle until a model exists and no load is
 * running, and then each frame advances the talk box and the front action step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatEditorScene : MonoBehaviour
{
    // キャラの発言追加時点からメッセージが消えるまでの時間
    private const float TALK_DISPLAY_TIME = 10.5f;
    // 1文字毎の表示タイマー
    private const float MESSAGE_STEP_GAP = 0.080f;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static ChatEditorScene Inst;

    // Live2D用カメラ
    private Camera mLive2DCamera;
    // レンダラー
    private L2DRender mLive2DRender;

    // Live2Dモデル
    private L2DModel mLive2DModel;
    // 2Dモデル
    private T2DModel mTouch2DModel;
    private L2DTouch mTouch;

    // 2DキャラのRootObj
    private Transform mLive2DRoot;

    /// <summary>
    /// Only index 0 is active. Later steps wait until the front one has played for its time and
    /// been removed.
    /// </summary>
    private List<TActionRoutineItem> mActionRoutine;
    /// <summary>
    /// Seconds the front step has been playing. It returns to 0 when that step is removed or the
    /// queue is reset.
    /// </summary>
    private float mActionRoutineTimer;

    private UISprite mTalkPanel;
    private UILabel mTalkPanelName;
    private UILabel mTalkPanelWord;

    // キャラの発言を消すタイマ
    private float mTalkDisplayTimer;
    private bool mTalkBoxFunction;

    private string mStringToShow;
    /// <summary>
    /// Index of the first character shown in the label. It moves forward when the label can no
    /// longer fit the revealed text.
    /// </summary>
    private int mStringNowStartIndex;
    private int mStringNowShowIndex;
    /// <summary>
    /// Counts down to the next revealed character. SetTalkBoxMessage resets it to MESSAGE_STEP_GAP.
    /// </summary>
    private float mStringStepTimer;

    private bool mIsLoading;
    // ロード中に要求されたキャラ
    private bool mHasPendingChar;
    /// <summary>
    /// Only the latest id requested during a load is kept. Earlier pending ids are overwritten.
    /// </summary>
    private int mPendingCharId;
    private CoroutineManager.CoroutineEx mLoadRoutine;

    // ローディングの完了フラグ
    private bool mInitialized;

    #region -
    /// <summary>
    /// ビルトイン関数
    /// </summary>
    private void Awake()
    {
        mInitialized = false;
        Inst = this;

        mActionRoutine = new List<TActionRoutineItem>();
        mTalkDisplayTimer = -1;
        mLive2DCamera = GameObjectUtil.FindChildGameObjectByName(gameObject, "Live2DCamera").GetComponent<Camera>();
        mLive2DRender = mLive2DCamera.gameObject.AddComponent<L2DRender>();
        mTouch = this.gameObject.AddComponent<L2DTouch>();
        mLive2DRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "Live2DRoot").transform;
        mTalkPanel = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "TalkPanel").GetComponent<UISprite>();
        mTalkPanelName = GameObjectUtil.FindChildGameObjectByName(mTalkPanel.gameObject, "TextName").GetComponent<UILabel>();
        mTalkPanelWord = GameObjectUtil.FindChildGameObjectByName(mTalkPanel.gameObject, "TextTalkB").GetComponent<UILabel>();
        mInitialized = true;
    }

    /// <summary>
    /// Drops any current model, loads the battle character data, then loads the character picture
    /// resource. It builds a Live2D model or a touch 2D model depending on the character's Live2D
    /// check.
    /// </summary>
    private IEnumerator LoadL2D(int charId)
    {
        mIsLoading = true;

        if (mLive2DModel)
        {
            mLive2DModel.StopVoice();
            // The old model unloads in its own coroutine and its reference is cleared at once, so
            // the new load does not wait for the teardown.
            CoroutineManager.StartCoroutineEx(mLive2DModel.SafeUnLoadAndDestroy(), false);
            mLive2DModel = null;
        }
        if (mTouch2DModel)
        {
            mTouch2DModel.UnLoad();
            Destroy(mTouch2DModel.gameObject);
            mTouch2DModel = null;
        }

        var result = GData.LoadBattleCharData();
        yield return result;

        ResObj rob = new ResObj();
        string pp = GFunction.GetT2DCharPicName(Convert.ToUInt16(charId));
        result = RMS.Inst.LoadEx(pp, rob);
        yield return result;

        if (rob.loadedObj != null)
        {
            if (GFunction.ChkCharacterLive2D(Convert.ToUInt16(charId)))
            {
                GameObject live2DModel = GameObject.Instantiate(rob.loadedObj) as GameObject;
                mLive2DModel = live2DModel.GetComponent<L2DModel>();
                result = mLive2DModel.Load(mLive2DRender, true);
                yield return result;

                // Assigning transform.parent keeps world scale and changes localScale, so the
                // prefab's own local scale is saved and restored around the reparenting.
                Vector3 localScale = mLive2DModel.transform.localScale;
                mLive2DModel.transform.parent = this.mLive2DRoot;
                mLive2DModel.transform.localScale = localScale;
                mLive2DModel.transform.localPosition = Vector3.zero;
                mLive2DModel.transform.localRotation = Quaternion.identity;
            }
            else
            {
                GameObject touchModel = GameObject.Instantiate(rob.loadedObj) as GameObject;
                mTouch2DModel = touchModel.AddComponent<T2DModel>();
                mTouch2DModel.transform.parent = this.mLive2DRoot;
                // The layer is set before the load and again after it.
                mTouch2DModel.gameObject.layer = LayerMask.NameToLayer("Default");
                result = mTouch2DModel.Load(Convert.ToUInt16(charId));
                yield return result;

                mTouch2DModel.gameObject.layer = LayerMask.NameToLayer("Default");
                // The touch model gets a fixed tiny scale and a small downward offset under the
                // root, instead of the prefab's values.
                mTouch2DModel.transform.localScale = new Vector3(0.00025f, 0.00025f, 0.00025f);
                mTouch2DModel.transform.localPosition = new Vector3(0f, -0.12f, 0f);
                mTouch2DModel.transform.localRotation = Quaternion.identity;
                GameObjectUtil.SetGobjActive(mTouch2DModel.gameObject, true);
            }
        }

        // The resource holder is released whether or not anything was loaded. A failed load leaves
        // both models null, so Update keeps returning early.
        rob.DelObj();
        rob = null;
        // A queued request starts a fresh load and exits with mIsLoading still true, so Update
        // stays idle until the chain ends. mLoadRoutine now points at the running load, so further
        // SetChar calls are queued again.
        if (mHasPendingChar)
        {
            mHasPendingChar = false;
            mLoadRoutine = CoroutineManager.StartCoroutineEx(LoadL2D(mPendingCharId));
            yield break;
        }
        mIsLoading = false;
    }

    private void Update()
    {
        if (!mInitialized)
        {
            return;
        }
        if (mIsLoading)
        {
            return;
        }
        // Nothing to animate until one of the two models exists.
        if (mLive2DModel == null && mTouch2DModel == null)
        {
            return;
        }
        UpdateTalkBox();
        UpdateActionRoutine();
    }

    private void UpdateTouch()
    {
        if (mActionRoutine.Count > 0 && !mActionRoutine[0].isInteruptible)
        {
            return;
        }
        mTouch.ProcessTouches();
        if (!mTouch.mCurrentTouch.touchBegan)
        {
            return;
        }
        int layerMask = this.mLive2DCamera.cullingMask;
        Vector3 worldPos = this.mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0));
        Debug.DrawLine(worldPos, worldPos + new Vector3(1, 0, 0), Color.red, 1);
        Debug.Log(mTouch.mCurrentTouch.pos + "の世界座標は" + worldPos);
        Collider2D[] hitObjs = Physics2D.OverlapPointAll(new Vector2(worldPos.x, worldPos.y), layerMask);
        for (int i = 0; i < hitObjs.Length; i++)
        {
            GameObject tempGob = hitObjs[i].gameObject;
            if (tempGob.name.Contains("Live2DCamera"))
            {
                return;
            }
        }

        int indexA = 0;
        if (mLive2DModel.GetTouchIndex(mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out indexA))
        {
            SetActionRoutine_StartUp();
        }
    }

    public void UpdateActionRoutine()
    {
        if (mActionRoutine.Count <= 0)
        {
            return;
        }

        TActionRoutineItem ari = mActionRoutine[0];
        // A started step only accumulates time. For example, a step with time 0.5 is removed on
        // the first frame the timer exceeds 0.5, and the next step starts on the following frame.
        if (ari.isPlaying)
        {
            mActionRoutineTimer += Time.deltaTime;
            if (ari.time < mActionRoutineTimer)
            {
                mActionRoutine.RemoveAt(0);
                mActionRoutineTimer = 0;
            }
            return;
        }

        // On the Live2D model, motions play only if any motion or emotion value is nonzero. A
        // voice above 0 plays, -1 stops the current voice, and 0 leaves it untouched.
        if (mLive2DModel != null)
        {
            if (ari.act != 0 || ari.emo != 0 || ari.actA != 0 || ari.emoA != 0)
            {
                mLive2DModel.PlayMotionQueue(ari.act, ari.emo, ari.actA, ari.emoA, 1);
            }
            if (ari.voice > 0)
            {
                mLive2DModel.PlayVoice(ari.voice, ari.voiceStart, ari.voiceVol, ari.voicePitch);
            }
            else if (ari.voice == -1)
            {
                mLive2DModel.StopVoice();
            }
        }
        else if (mTouch2DModel != null)
        {
            if (ari.voice > 0)
            {
                mTouch2DModel.PlayVoice(ari.voice, ari.voiceStart, ari.voiceVol, ari.voicePitch);
            }
            else if (ari.voice == -1)
            {
                mTouch2DModel.StopVoice();
            }
        }

        // The text id, turned into a string, is passed as the message, with an empty speaker name.
        if (ari.textId > 0)
        {
            SetTalkBox(string.Empty, ari.textId.ToString());
            SetTalkBoxDisplay(true);
        }

        // The item is read into a local, so the flag is written back into the list for the next
        // frame to see it as playing.
        ari.isPlaying = true;
        mActionRoutine[0] = ari;
    }

    private void UpdateExpression()
    {
        if (mActionRoutine.Count > 0 && !mActionRoutine[0].isInteruptible)
        {
            return;
        }
    }

    private void UpdateRandomPattern()
    {
        if (mActionRoutine.Count > 0 && !mActionRoutine[0].isInteruptible)
        {
            return;
        }
    }

    private void UpdateTalkBox()
    {
        // Returns when no message is pending, since the timer is negative in that state.
        if (!(mTalkDisplayTimer >= 0))
        {
            return;
        }
        mTalkDisplayTimer -= Time.deltaTime;

        // After the whole message is revealed and no Live2D voice is playing, the timer drains six
        // times faster, 1 plus 5. The 10.5 s default then lasts about 1.75 s.
        if (mStringNowShowIndex >= mStringToShow.Length)
        {
            if (!IsCurrentLive2DTalking())
            {
                mTalkDisplayTimer -= Time.deltaTime * 5f;
            }
            if (mTalkDisplayTimer < 0)
            {
                SetTalkBoxDisplay(false);
            }
            return;
        }

        mStringStepTimer -= Time.deltaTime;
        if (!(mStringStepTimer <= 0))
        {
            return;
        }
        // Adding the gap back, instead of assigning it, carries over leftover time. Still, at most
        // one character is revealed per frame.
        mStringStepTimer += MESSAGE_STEP_GAP;
        mStringNowShowIndex++;

        string shownText = mStringToShow.Substring(mStringNowStartIndex, mStringNowShowIndex - mStringNowStartIndex);
        mTalkPanelWord.text = shownText;
        // If the label reports a processed text of another length than the one assigned, the
        // window start jumps 15 characters forward and the label is refilled, so the earliest text
        // drops out.
        if (mTalkPanelWord.processedText.Length != shownText.Length)
        {
            mStringNowStartIndex += 15;
            mTalkPanelWord.text = mStringToShow.Substring(mStringNowStartIndex, mStringNowShowIndex - mStringNowStartIndex);
        }

        if (mStringToShow.IndexOf("<br>", mStringNowShowIndex) != mStringNowShowIndex)
        {
            return;
        }
        int num = mStringToShow.IndexOf("<wait=", mStringNowShowIndex);
        if (num <= mStringNowShowIndex)
        {
            return;
        }
        int waitMs = 0;
        if (!int.TryParse(mStringToShow.Substring(mStringNowShowIndex + 2, num - mStringNowShowIndex - 2), out waitMs))
        {
            return;
        }
        mStringStepTimer = (float)waitMs / 1000f;
        mStringToShow = mStringToShow.Substring(0, mStringNowShowIndex) + mStringToShow.Substring(num + 2);
    }

    #endregion

    #region  -
    /// <summary>
    /// Clears only the queue. A voice or motion already playing on the model is not stopped here.
    /// </summary>
    private void ResetActionRoutine()
    {
        mActionRoutineTimer = 0;
        mActionRoutine.Clear();
    }

    /// <summary>
    /// 起動時の行動リスト
    /// </summary>
    private void SetActionRoutine_StartUp()
    {
        // Four uninterruptible steps lasting 0.5 + 1 + 1.2 + 3.8 = 6.5 s. Steps with voice 0 leave
        // the previous voice playing.
        TActionRoutineItem ai = default(TActionRoutineItem);

        ResetActionRoutine();

        ai = new TActionRoutineItem(true);
        ai.actA = 6;
        ai.emoA = 13;
        ai.voice = 1000313;
        ai.time = 0.5f;
        ai.isInteruptible = false;
        mActionRoutine.Add(ai);

        ai = new TActionRoutineItem(true);
        ai.actA = 1;
        ai.emoA = 13;
        ai.voice = 0;
        ai.time = 1f;
        ai.isInteruptible = false;
        mActionRoutine.Add(ai);

        ai = new TActionRoutineItem(true);
        ai.actA = 7;
        ai.emoA = 13;
        ai.voice = 1000309;
        ai.time = 1.2f;
        ai.isInteruptible = false;
        mActionRoutine.Add(ai);

        ai = new TActionRoutineItem(true);
        ai.actA = 9;
        ai.emoA = 13;
        ai.voice = 0;
        ai.time = 3.8f;
        ai.isInteruptible = false;
        mActionRoutine.Add(ai);
    }
    #endregion

    #region 数々のターンで役立つ関数
    /// <summary>
    /// ホームうpで自キャラに向けた返事を表示する
    /// </summary>
    private void SetTalkBox(string iName, string iMsg)
    {
        SetTalkBoxName(iName);
        SetTalkBoxMessage(iMsg);
    }

    private void SetTalkBoxName(string iName)
    {
        mTalkPanelName.text = iName;
    }

    private void SetTalkBoxMessage(string iMsg)
    {
        // Restarts the reveal from the beginning, so the first character appears one
        // MESSAGE_STEP_GAP later.
        mStringNowShowIndex = 0;
        mStringNowStartIndex = 0;
        mStringToShow = iMsg.Replace("{LINE_TAG}", "{LINE_BREAK}");
        mStringStepTimer = MESSAGE_STEP_GAP;
        mTalkPanelWord.text = string.Empty;

        if (mStringToShow.IndexOf("<br>", mStringNowShowIndex) != mStringNowShowIndex)
        {
            return;
        }
        int num = mStringToShow.IndexOf("<wait=", mStringNowShowIndex);
        if (num > mStringNowShowIndex)
        {
            int waitMs = 0;
            if (!int.TryParse(mStringToShow.Substring(mStringNowShowIndex + 2, num - mStringNowShowIndex - 2), out waitMs))
            {
                return;
            }
            mStringStepTimer = (float)waitMs / 1000f;
            mStringToShow = mStringToShow.Substring(0, mStringNowShowIndex) + mStringToShow.Substring(num + 2);
        }
    }

    /// <summary>
    /// 指定の秒数、話す相手からのメッセージを表示するかどうかを設定する
    /// </summary>
    private void SetTalkBoxDisplay(bool iShow, float iTimePlus = 0f)
    {
        // While mTalkBoxFunction is false, the panel is forced hidden and the timer is not armed,
        // so UpdateTalkBox stays idle.
        if (!mTalkBoxFunction)
        {
            if (mTalkPanel.gameObject.activeSelf)
            {
                GameObjectUtil.SetGobjActive(mTalkPanel.gameObject, false);
            }
            return;
        }
        if (mTalkPanel.gameObject.activeSelf != iShow)
        {
            GameObjectUtil.SetGobjActive(mTalkPanel.gameObject, iShow);
        }
        if (iShow)
        {
            // Each show restarts the countdown at 10.5 s plus the extra time. Hiding leaves the
            // timer unchanged.
            mTalkDisplayTimer = TALK_DISPLAY_TIME + iTimePlus;
        }
    }
    #endregion

    #region 公開用
    /// <summary>
    /// 指定の行動パターンで再生を行うよう指示する
    /// このメソッドで行動を再生するのは最優先
    /// つまり、再生中でも问答無用で割り込む
    /// 原則、イベント再生時に使用する
    /// </summary>
    public void PlayActionRoutine(TActionRoutineData routineData)
    {
        // Replaces any running routine at once. The queue holds the values returned by Clone, and
        // isPlaying is later set on those entries.
        ResetActionRoutine();
        for (int num = 0; num < routineData.routineItems.Count; num++)
        {
            mActionRoutine.Add(routineData.routineItems[num].Clone());
        }
    }

    /// <summary>
    /// キャラを変更する
    /// </summary>
    public void SetChar(int id)
    {
        // The queue is cleared even when the load is only queued, so old steps never play on the
        // new character.
        ResetActionRoutine();
        if (mLoadRoutine != null && mLoadRoutine.IsRunning)
        {
            mPendingCharId = id;
            mHasPendingChar = true;
            return;
        }
        mHasPendingChar = false;
        mLoadRoutine = CoroutineManager.StartCoroutineEx(LoadL2D(id));
    }

    private bool IsCurrentLive2DTalking()
    {
        // Unity's object truth test is false for a null or destroyed model. The touch model never
        // counts as talking, so its text always takes the faster fade.
        return mLive2DModel && mLive2DModel.IsTalking();
    }

    #endregion
}
