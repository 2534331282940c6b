/*
 * Loads a Live2D character from its assets, animates it each frame, draws it when a render
 * component fires its post-render event, and turns chosen drawn parts into 2D trigger colliders
 * for touch. Load runs the loaders in order, sets mIsLoaded, starts an idle motion and an
 * expression, and subscribes ModelPostRender to the render. FixedUpdate updates parameters at most
 * once per frame and sets mIsUpdated, and ModelPostRender draws only after that. When the current
 * main motion finishes or passes its deadline, mPlayMtn and mPlayNextMtnTime decide the next one.
 * Lip sync comes from a looping motion or from the playing voice's volume, as mLipSyncType
 * selects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using live2d;
using live2d.framework;

public class L2DModel : MonoBehaviour
{
	/// <summary>
	/// Ties a sensor number to the draw data index found for it and to the UI_SensorArea component
	/// built for it in LoadSensorArea.
	/// </summary>
	public struct SensorInfo
	{
		public int drawIndex;
		public int sensorId;
		public UI_SensorArea sensorArea;
	}

	/// <summary>
	/// Holds the follow-up that PlayNextMtn starts when the current main motion runs out: playType
	/// 1 replays mainMtnName, and any other value plays a random idle.
	/// </summary>
	private struct PlayMotionVariableStv
	{
		public string mainMtnName;
		public string expMtnName;
		public int playType;
		public int chkTime;

		/// <summary>
		/// The argument is not read; the constructor exists so both names start as empty strings
		/// rather than null, which the string comparisons in PlayNextMtn rely on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayMotionVariableStv(bool boolFlag)
		{
			playType = 0;
			chkTime = 0;
			mainMtnName = string.Empty;
			expMtnName = string.Empty;
		}
	}

	/// <summary>
	/// Selects how UpdateModel drives the mouth: NoSync does nothing, PlayMtn applies the looping
	/// lip-sync motion, and RealTime writes the smoothed voice volume.
	/// </summary>
	private enum eMotionMixType
	{
		NoSync,
		PlayMtn,
		RealTime
	}

	/// <summary>
	/// PlayRandomIdle picks idle numbers from 1 up to this value.
	/// </summary>
	private const int MAX_RNDIDLE_NUM = 3;

	private const float MULTI_SCALE = 2f;

	/// <summary>
	/// Part names whose draw indices LoadSensorArea caches by position; the constructor leaves it
	/// empty.
	/// </summary>
	private readonly string[] SENSOR_PARTS;

	private Live2DModelUnity mLive2DModel;

	private L2DModelMatrix mModelMatrix;

	private L2DRender mModelRender;

	private L2DEyeTrack mEyeFocusTrack;

	private L2DMotionManager mMainMtnManager;

	private L2DMotionManager mExtraMtnManager;

	private L2DMotionManager mLipSyncManager;

	private L2DMotionManager mExpressionManager;

	/// <summary>
	/// Idle and main motions share this dictionary, keyed by asset name, and the first asset loaded
	/// under a name is the one kept.
	/// </summary>
	private Dictionary<string, Live2DMotion> mMotionDic;

	private Dictionary<string, L2DExpressionMotion> mExpressionDic;

	private L2DPhysics mPhysics;

	private L2DPose mPose;

	private Transform mObjTrans;

	private PlayMotionVariableStv mPlayMtn;

	/// <summary>
	/// User time in milliseconds after which UpdateModel moves to the next motion even if the
	/// current one has not finished; zero turns the check off, and PlayMotion sets it.
	/// </summary>
	private long mPlayNextMtnTime;

	/// <summary>
	/// The queued expression that PlayNextMtn has already started, so later passes do not start it
	/// again; PlayMotionQueue clears it.
	/// </summary>
	private string mNowPlayExtName;

	/// <summary>
	/// The last expression PlayExpression started; a request for the same name is ignored.
	/// </summary>
	private string mLastEmoName;

	private L2DAlphaFade mAlphaFade;

	/// <summary>
	/// The base RGB colour, kept so that fades and UpdateClothColor can apply it again.
	/// </summary>
	private Color mTextureClr;

	/// <summary>
	/// This field and the three after it are offsets that UpdateModel adds to model parameters
	/// every update; the property setters limit their ranges.
	/// </summary>
	private float mBlushVal;

	private float mEyeLightVal;

	private float mYandereVal;

	private float mSkirtUpVal;

	private bool mIsLoaded;

	private bool mVisible;

	/// <summary>
	/// Set after the first UpdateModel; ModelPostRender does nothing before then.
	/// </summary>
	private bool mIsUpdated;

	/// <summary>
	/// The frame count of the last update, so that several FixedUpdate calls in one frame run
	/// UpdateModel only once.
	/// </summary>
	private int mLastFrame;

	private SoundBox mPlayingVoice;

	/// <summary>
	/// The smoothed volume from the previous GetLipSyncValue call, used as the base for the next
	/// blend.
	/// </summary>
	private float mLastLipSyncVal;

	private eMotionMixType mLipSyncType;

	/// <summary>
	/// One entry per sensor part found, in ascending sensor number; it is built only when Load is
	/// asked to support touch.
	/// </summary>
	public List<SensorInfo> mSensorList;

	public TextAsset mMocFile;

	public TextAsset mPhysicsFile;

	public TextAsset mPoseFile;

	public TextAsset mLipSyncFile;

	public TextAsset mExtraMtnFile;

	public string[] mTextureFileNameAy;

	public TextAsset[] mIdleMtnFilesAy;

	public TextAsset[] mMainMtnFilesAy;

	public TextAsset[] mExpFilesAy;

	private int[] mDrawIndexCacheAy;

	/// <summary>
	/// This field and the three after it are filled by LoadModel and used by L2DCToLC to map model
	/// canvas points to local collider coordinates.
	/// </summary>
	private float mModelScaleX;

	private float mModelScaleY;

	private float mCanvasX;

	private float mCanvasY;

	/// <summary>
	/// When set, UpdateModel refreshes the colliders every update and UpdateSensorArea draws their
	/// outlines.
	/// </summary>
	public bool DebugLine;

	/// <summary>
	/// Collider priorities are read from the draw order only once, on the first UpdateSensorArea
	/// call.
	/// </summary>
	private bool mIsPrioritySet;

	/// <summary>
	/// Set when sensor number 25 is found.
	/// </summary>
	private bool mIsSkirt;

	/// <summary>Touches find no sensor area while this is off.</summary>
	public bool mCanTouch = true;

	/// <summary>
	/// Set by SetTalkInfo and read by StartTalk and the parameterless PlayVoice.
	/// </summary>
	private TTalkMessage mTalkMessage;

	// The state that the methods read before they set it: no part named apart from the sensors, the
	// motion and expression lists, no queued motion, and the texture's own colour.
	public L2DModel()
	{
		SENSOR_PARTS = new string[0];
		mMotionDic = new Dictionary<string, Live2DMotion>();
		mExpressionDic = new Dictionary<string, L2DExpressionMotion>();
		mPlayMtn = new PlayMotionVariableStv(true);
		mNowPlayExtName = string.Empty;
		mLastEmoName = string.Empty;
		mTextureClr = Color.white;
	}

	/// <summary>
	/// Creates the eye tracker and three of the motion managers, which Load and the play methods
	/// use, so Start must run before Load. The extra-motion manager is created only by
	/// LoadExtraMtn.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void Start()
	{
		mEyeFocusTrack = new L2DEyeTrack();
		mMainMtnManager = new L2DMotionManager();
		mLipSyncManager = new L2DMotionManager();
		mExpressionManager = new L2DMotionManager();
		mObjTrans = base.transform;
	}

	/// <summary>
	/// FixedUpdate can run zero times or several times in one rendered frame; the frame-count check
	/// limits parameter updates to one per frame. A frame with no fixed step gets no update.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void FixedUpdate()
	{
		if (mLive2DModel == null)
		{
			return;
		}
		if (!mIsLoaded)
		{
			return;
		}
		if (!mVisible)
		{
			return;
		}
		int num = Time.frameCount;
		if (mLastFrame == num)
		{
			return;
		}
		mLastFrame = num;
		UpdateModel();
		mIsUpdated = true;
	}

	/// <summary>
	/// Called through the render's mOnPostRenderEvt. A hidden model is not drawn, but its physics
	/// still advance here, because FixedUpdate skips hidden models.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ModelPostRender()
	{
		if (mLive2DModel == null)
		{
			return;
		}
		if (!mIsLoaded)
		{
			return;
		}
		if (!mIsUpdated)
		{
			return;
		}
		if (mVisible)
		{
			DrawModel();
		}
		else
		{
			UpdateModelLight();
		}
	}

	/// <summary>
	/// Unsubscribes so the render no longer calls into this destroyed component.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void OnDestroy()
	{
		if ((UnityEngine.Object)mModelRender != (UnityEngine.Object)null)
		{
			mModelRender.mOnPostRenderEvt -= ModelPostRender;
		}
	}

	/// <summary>
	/// Loads the moc bytes and then each texture, in array order, into the slot with the same
	/// index, reusing one ResObj holder. DelObj is called on it after each setTexture. It then
	/// builds a model matrix of width 1, doubled in x and y and centred on the origin, and caches
	/// its scales and the canvas size for collider mapping.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private IEnumerator LoadModel()
	{
		mLive2DModel = Live2DModelUnity.loadModel(mMocFile.bytes);
		mLive2DModel.init();
		ResObj lobObj = new ResObj();
		for (int i = 0; i < mTextureFileNameAy.Length; i++)
		{
			yield return MonoSingleton<RMS>.Inst.LoadEx(mTextureFileNameAy[i], lobObj, null, null);
			mLive2DModel.setTexture(i, lobObj.loadedObj as Texture2D);
			lobObj.DelObj();
		}
		mModelMatrix = new L2DModelMatrix(mLive2DModel.getCanvasWidth(), mLive2DModel.getCanvasHeight());
		mModelMatrix.setWidth(1f);
		mModelMatrix.multScale(MULTI_SCALE, MULTI_SCALE, -1f);
		mModelMatrix.setCenterPosition(0f, 0f);
		mModelScaleX = mModelMatrix.getScaleX();
		mModelScaleY = mModelMatrix.getScaleY();
		mCanvasX = mLive2DModel.getCanvasWidth();
		mCanvasY = mLive2DModel.getCanvasHeight();
	}

	/// <summary>
	/// Idle motions are loaded before main motions, and names already present are skipped, so a
	/// repeated name or a second load does not make Add throw. Any exception ends the remaining
	/// loads and is swallowed, so motions after a bad file stay missing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LoadMotion()
	{
		Live2DMotion live2DMotion;
		try
		{
			for (int i = 0; i < mIdleMtnFilesAy.Length; i++)
			{
				if (mMotionDic.ContainsKey(mIdleMtnFilesAy[i].name))
				{
					continue;
				}
				live2DMotion = Live2DMotion.loadMotion(mIdleMtnFilesAy[i].bytes);
				mMotionDic.Add(mIdleMtnFilesAy[i].name, live2DMotion);
			}
			for (int num = 0; num < mMainMtnFilesAy.Length; num++)
			{
				if (mMotionDic.ContainsKey(mMainMtnFilesAy[num].name))
				{
					continue;
				}
				live2DMotion = Live2DMotion.loadMotion(mMainMtnFilesAy[num].bytes);
				mMotionDic.Add(mMainMtnFilesAy[num].name, live2DMotion);
			}
			// The lip-sync motion loops and starts right away, but it reaches the model only while
			// mLipSyncType is PlayMtn.
			live2DMotion = Live2DMotion.loadMotion(mLipSyncFile.bytes);
			live2DMotion.setLoop(true);
			mLipSyncManager.startMotion(live2DMotion, false);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Loads each expression asset under its name, skipping names already present; an exception
	/// stops the remaining files without being reported.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LoadExpression()
	{
		try
		{
			for (int num = 0; num < mExpFilesAy.Length; num++)
			{
				if (!mExpressionDic.ContainsKey(mExpFilesAy[num].name))
				{
					mExpressionDic.Add(mExpFilesAy[num].name, L2DExpressionMotion.loadJson(mExpFilesAy[num].bytes));
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// With no physics file, mPhysics keeps its value, which is null on a first load; a failed
	/// parse sets it to null, and the update steps then skip physics.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LoadPhysics()
	{
		try
		{
			if ((UnityEngine.Object)mPhysicsFile != (UnityEngine.Object)null)
			{
				mPhysics = L2DPhysics.load(mPhysicsFile.text.ToCharArray());
			}
		}
		catch
		{
			mPhysics = null;
		}
	}

	/// <summary>
	/// Follows the same rule as LoadPhysics: no file leaves mPose as it is, and a failed load sets
	/// it to null, so UpdateModel skips pose.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LoadPose()
	{
		try
		{
			if ((UnityEngine.Object)mPoseFile != (UnityEngine.Object)null)
			{
				mPose = L2DPose.load(mPoseFile.bytes);
			}
		}
		catch
		{
			mPose = null;
		}
	}

	/// <summary>
	/// Without a file, mExtraMtnManager stays null, and UpdateModel tests for that. Unlike the
	/// other loaders, this one does not catch a load error, so the error propagates out of Load.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LoadExtraMtn()
	{
		if (!((UnityEngine.Object)mExtraMtnFile != (UnityEngine.Object)null))
		{
			return;
		}
		mExtraMtnManager = new L2DMotionManager();
		Live2DMotion live2DMotion = Live2DMotion.loadMotion(mExtraMtnFile.bytes);
		live2DMotion.setLoop(true);
		mExtraMtnManager.startMotion(live2DMotion, false);
	}

	/// <summary>
	/// Tries sensor numbers 0 to 254 against draw data names built from a format string. Each name
	/// that resolves gets a child GameObject with an identity local transform, a trigger
	/// PolygonCollider2D, and a UI_SensorArea whose areaIdx is the number. Numbers that do not
	/// resolve return a negative index and are skipped, so sensor numbers can have gaps.
	/// UpdateSensorArea fills in the collider points later.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LoadSensorArea()
	{
		mDrawIndexCacheAy = new int[SENSOR_PARTS.Length];
		for (int i = 0; i < mDrawIndexCacheAy.Length; i++)
		{
			// Empty names leave their cache slot at 0.
			if (SENSOR_PARTS[i] != string.Empty)
			{
				mDrawIndexCacheAy[i] = mLive2DModel.getDrawDataIndex(SENSOR_PARTS[i]);
			}
		}
		mSensorList = new List<SensorInfo>();
		for (int j = 0; j < 255; j++)
		{
			int num5 = mLive2DModel.getDrawDataIndex(string.Format(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(61092), j));
			if (num5 < 0)
			{
				continue;
			}
			SensorInfo item = default(SensorInfo);
			item.sensorId = j;
			item.drawIndex = num5;
			GameObject gameObject = new GameObject(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(61120) + j);
			gameObject.transform.parent = base.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			PolygonCollider2D polygonCollider2D = gameObject.AddComponent<PolygonCollider2D>();
			polygonCollider2D.isTrigger = true;
			item.sensorArea = polygonCollider2D.gameObject.AddComponent<UI_SensorArea>();
			// Every j is below 255, so it fits in a UInt16.
			item.sensorArea.areaIdx = Convert.ToUInt16(j);
			item.sensorArea.gameObject.layer = LayerMask.NameToLayer(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(2428));
			mSensorList.Add(item);
			if (j == 25)
			{
				mIsSkirt = true;
			}
		}
	}

	/// <summary>
	/// Advances only physics. It runs when the model is hidden or the application is not playing,
	/// so physics keep moving without motions.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateModelLight()
	{
		if (mPhysics != null)
		{
			mPhysics.updateParam(mLive2DModel);
		}
	}

	/// <summary>
	/// Main and extra motions run between loadParam and saveParam, so only their result is kept as
	/// the base that the next update loads. Expressions, the added offsets, eye tracking, physics,
	/// lip sync, pose and fade are applied on top of that base each frame.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateModel()
	{
		if (!mVisible)
		{
			UpdateModelLight();
			return;
		}
		if (!Application.isPlaying)
		{
			UpdateModelLight();
			return;
		}
		// For example, a 5000 ms motion started with chkMSec 2000 gives a deadline 3000 ms after
		// it starts, so its follow-up begins while it is still playing.
		if (mMainMtnManager.isFinished() || (mPlayNextMtnTime != 0L && mPlayNextMtnTime < UtSystem.getUserTimeMSec()))
		{
			PlayNextMtn();
		}
		mLive2DModel.loadParam();
		mMainMtnManager.updateParam(mLive2DModel);
		if (mExtraMtnManager != null)
		{
			mExtraMtnManager.updateParam(mLive2DModel);
		}
		mLive2DModel.saveParam();
		mExpressionManager.updateParam(mLive2DModel);
		// The four offsets are added to the values the motions produced, not written over them.
		mLive2DModel.addToParamFloat(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(61136), mBlushVal);
		mLive2DModel.addToParamFloat(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(61162), mEyeLightVal);
		mLive2DModel.addToParamFloat(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(61196), mYandereVal);
		mLive2DModel.addToParamFloat(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(61226), mSkirtUpVal);
		mEyeFocusTrack.updateParam(mLive2DModel);
		if (mPhysics != null)
		{
			mPhysics.updateParam(mLive2DModel);
		}
		if (mLipSyncType == eMotionMixType.PlayMtn)
		{
			mLipSyncManager.updateParam(mLive2DModel);
		}
		else if (mLipSyncType == eMotionMixType.RealTime)
		{
			// Unlike the offsets above, this writes over the parameter with the voice level.
			mLive2DModel.setParamFloat(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(61258), GetLipSyncValue());
		}
		if (mPose != null)
		{
			mPose.updateParam(mLive2DModel);
		}
		if (mAlphaFade != null && mAlphaFade.IsStart)
		{
			mAlphaFade.UpdateParam(mLive2DModel);
		}
		// update computes the model from its parameters; UpdateSensorArea reads the transformed
		// points only after this step.
		mLive2DModel.update();
		// Without DebugLine, the colliders are refreshed only when touch or position queries call
		// UpdateSensorArea.
		if (DebugLine)
		{
			UpdateSensorArea();
		}
	}

	/// <summary>
	/// Each collider's priority is set once, from its part's draw order, which GetTouchIndex
	/// compares. Each refresh then reads the part's transformed points as x,y pairs. A null result
	/// deactivates the collider; otherwise the collider is activated and its path is replaced with
	/// the mapped points.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateSensorArea()
	{
		if (mLive2DModel == null)
		{
			return;
		}
		if (!mIsPrioritySet)
		{
			for (int p = 0; p < mSensorList.Count; p++)
			{
				int drawOrder = mLive2DModel.getDrawData(mSensorList[p].drawIndex).getDrawOrder(mLive2DModel.getModelContext(), mLive2DModel.getModelContext().getDrawContext(mSensorList[p].drawIndex));
				mSensorList[p].sensorArea.priority = drawOrder;
			}
			mIsPrioritySet = true;
		}
		for (int p = 0; p < mSensorList.Count; p++)
		{
			SensorInfo sensorInfo6 = mSensorList[p];
			float[] transformedPoints = mLive2DModel.getTransformedPoints(sensorInfo6.drawIndex);
			if (transformedPoints == null)
			{
				if (sensorInfo6.sensorArea.gameObject.activeSelf)
				{
					sensorInfo6.sensorArea.gameObject.SetActive(false);
				}
				continue;
			}
			if (!sensorInfo6.sensorArea.gameObject.activeSelf)
			{
				sensorInfo6.sensorArea.gameObject.SetActive(true);
			}
			Vector2[] array = new Vector2[transformedPoints.Length / 2];
			int num = 0;
			for (int i = 0; i < transformedPoints.Length; i += 2)
			{
				// The three negations cancel, so y maps by the same formula as x: (y − canvasY/2)
				// × scaleY. For example, with canvasY 1000 and scaleY 0.002, y 250 gives −0.5.
				array[num] = new Vector2(L2DCToLC(transformedPoints[i], mCanvasX, mModelScaleX), L2DCToLC(0f - transformedPoints[i + 1], 0f - mCanvasY, 0f - mModelScaleY));
				num++;
			}
			(sensorInfo6.sensorArea.GetComponent<Collider2D>() as PolygonCollider2D).points = array;
			if (DebugLine)
			{
				for (int num2 = 0; num2 < array.Length; num2++)
				{
					// The modulo joins the last vertex back to the first, so the drawn outline is
					// closed.
					Debug.DrawLine(base.transform.TransformPoint(new Vector3(array[num2 % array.Length].x, array[num2 % array.Length].y, 0f)), base.transform.TransformPoint(new Vector3(array[(num2 + 1) % array.Length].x, array[(num2 + 1) % array.Length].y, 0f)), Color.red);
				}
			}
		}
	}

	/// <summary>
	/// Copies the 16 model-matrix values by flat index into Unity's column-major indexer, then
	/// multiplies by the object's local-to-world matrix so the drawn model follows this transform.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DrawModel()
	{
		Matrix4x4 localToWorldMatrix = mObjTrans.localToWorldMatrix;
		Matrix4x4 zero = Matrix4x4.identity;
		float[] array = mModelMatrix.getArray();
		for (int i = 0; i < 16; i++)
		{
			zero[i] = array[i];
		}
		mLive2DModel.setMatrix(localToWorldMatrix * zero);
		mLive2DModel.draw();
	}

	/// <summary>
	/// Returns null when no motion was loaded under the name derived from the id.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private Live2DMotion GetActMtn(int actID)
	{
		string l2DActMtnName = GFunction.GetL2DActMtnName(actID);
		if (mMotionDic.ContainsKey(l2DActMtnName))
		{
			return mMotionDic[l2DActMtnName];
		}
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Live2DMotion GetIdleMtn(int idleID)
	{
		string l2DIdleMtnName = GFunction.GetL2DIdleMtnName(idleID);
		if (mMotionDic.ContainsKey(l2DIdleMtnName))
		{
			return mMotionDic[l2DIdleMtnName];
		}
		return null;
	}

	/// <summary>
	/// Returns null when no expression was loaded under the name derived from the id.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private L2DExpressionMotion GetExpMtn(int expID)
	{
		string l2DFaceExpName = GFunction.GetL2DFaceExpName(expID);
		if (mExpressionDic.ContainsKey(l2DFaceExpName))
		{
			return mExpressionDic[l2DFaceExpName];
		}
		return null;
	}

	/// <summary>
	/// Runs from UpdateModel when the main motion finishes or passes its deadline. With playType 1
	/// it replays the queued motion and clears mLastEmoName so an expression can be started again.
	/// The queued expression starts only once per queue, tracked by mNowPlayExtName.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PlayNextMtn()
	{
		if (mPlayMtn.playType != 1)
		{
			PlayRandomIdle();
		}
		else if (mPlayMtn.mainMtnName != string.Empty)
		{
			PlayMotion(mPlayMtn.mainMtnName, mPlayMtn.chkTime);
			mLastEmoName = string.Empty;
		}
		if (mPlayMtn.expMtnName != string.Empty && mNowPlayExtName != mPlayMtn.expMtnName)
		{
			PlayExpression(mPlayMtn.expMtnName);
			mNowPlayExtName = mPlayMtn.expMtnName;
		}
	}

	/// <summary>
	/// Next(65535) % 3 gives 0 to 2, so the idle number is 1 to 3. For example, a draw of 40000
	/// gives 40000 % 3 = 1, which plays idle 2. Nothing plays when no idle files are assigned.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayRandomIdle()
	{
		if (mIdleMtnFilesAy.Length > 0)
		{
			int num = GData.mRandomSeed.Next(ushort.MaxValue) % MAX_RNDIDLE_NUM;
			PlayIdle(num + 1);
		}
	}

	/// <summary>
	/// Returns the main manager's queue id, or -1 when the name is empty or not loaded. With 1000
	/// ms, the follow-up is due one second before the act ends.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private int PlayAct(int actID)
	{
		string l2DActMtnName = GFunction.GetL2DActMtnName(actID);
		if (l2DActMtnName != string.Empty)
		{
			return PlayMotion(l2DActMtnName, 1000);
		}
		return -1;
	}

	/// <summary>
	/// Ends at once when the act could not start, because PlayAct then returns -1; otherwise it
	/// waits one frame at a time until the act finishes.
	/// </summary>
	public IEnumerator PlayMotion2(MorMotionGroup group)
	{
		int queueID = PlayAct((int)group);
		while (queueID >= 0 && !IsActEnd(queueID))
		{
			yield return null;
		}
	}

	/// <summary>
	/// With 2000 ms, the next motion is due two seconds before this idle ends.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void PlayIdle(int idleID)
	{
		string l2DIdleMtnName = GFunction.GetL2DIdleMtnName(idleID);
		if (l2DIdleMtnName != string.Empty)
		{
			PlayMotion(l2DIdleMtnName, 2000);
		}
	}

	/// <summary>
	/// Passed to AudioSys as the voice's stop callback. It also ends PlayMtn lip sync, because it
	/// resets mLipSyncType to NoSync.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnVoiceStop()
	{
		mPlayingVoice = null;
		mLipSyncType = eMotionMixType.NoSync;
	}

	/// <summary>
	/// Blends the new volume with the last value: differences under 0.2 move 20% toward the new
	/// volume, a fall of more than 0.2 moves 30%, and a larger rise moves 80%. So the mouth opens
	/// quickly and closes slowly. For example, last 0.5 and new 0.6 gives 0.52, returned as 5.2;
	/// last 0.1 and new 0.6 gives 0.5. With no voice it returns 0 and keeps the last value.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private float GetLipSyncValue(float scaleVol = 10f)
	{
		float num = 0f;
		float num2 = 0f;
		if (mPlayingVoice == null)
		{
			return 0f;
		}
		num2 = mPlayingVoice.GetCurrentVolume();
		if (Mathf.Abs(mLastLipSyncVal - num2) < 0.2f)
		{
			num = mLastLipSyncVal * 0.8f + num2 * 0.2f;
		}
		else if (mLastLipSyncVal - num2 > 0.2f)
		{
			num = mLastLipSyncVal * 0.7f + num2 * 0.3f;
		}
		else
		{
			num = mLastLipSyncVal * 0.2f + num2 * 0.8f;
		}
		mLastLipSyncVal = num;
		return num * scaleVol;
	}

	/// <summary>
	/// Moves the origin to the canvas centre and scales. For example, 750 on a 1000 canvas with
	/// scale 0.002 gives (750 − 500) × 0.002 = 0.5.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private float L2DCToLC(float iInput, float iCanvasLength, float iScale)
	{
		return (iInput - 0.5f * iCanvasLength) * iScale;
	}

	/// <summary>
	/// Needs LoadSensorArea to have built mSensorList.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsSensorPartExist(int id)
	{
		for (int num = 0; num < mSensorList.Count; num++)
		{
			SensorInfo sensorInfo = mSensorList[num];
			if (sensorInfo.sensorId == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// LoadModel must finish before the other loaders, which use the model. mIsLoaded is set before
	/// the first idle starts, and SetTextureColor runs after mAlphaFade exists, so the colour
	/// reaches both. The render hook comes last, so no draw happens before loading ends. Nothing
	/// updates until Visible is set to true.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual IEnumerator Load(L2DRender l2dRender, bool isNeedTouch = true)
	{
		yield return LoadModel();
		LoadMotion();
		LoadExpression();
		LoadPhysics();
		LoadPose();
		LoadExtraMtn();
		if (isNeedTouch)
		{
			LoadSensorArea();
		}
		mAlphaFade = new L2DAlphaFade();
		mIsLoaded = true;
		PlayRandomIdle();
		PlayEmo(0);
		SetTextureColor(mTextureClr);
		if ((UnityEngine.Object)l2dRender != (UnityEngine.Object)null)
		{
			mModelRender = l2dRender;
			mModelRender.mOnPostRenderEvt += ModelPostRender;
		}
	}

	/// <summary>
	/// Releases the model and drops every loaded part. mIsLoaded is left unchanged; updating and
	/// drawing stop because both check mLive2DModel for null first.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void UnLoad()
	{
		if (mLive2DModel != null)
		{
			mLive2DModel.releaseModel();
		}
		mLive2DModel = null;
		mMainMtnManager = null;
		mExtraMtnManager = null;
		mLipSyncManager = null;
		mExpressionManager = null;
		mMotionDic.Clear();
		mExpressionDic.Clear();
		mPhysics = null;
		mPose = null;
		mAlphaFade = null;
		mDrawIndexCacheAy = null;
		mEyeFocusTrack = null;
	}

	/// <summary>
	/// If Load is still running, it hides the model and waits frame by frame for mIsLoaded, so the
	/// release never runs during loading; if Load never completes, it keeps waiting. Destroying the
	/// GameObject triggers OnDestroy, which unhooks the render, and RMS is then asked to clear
	/// unused objects.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual IEnumerator SafeUnLoadAndDestroy()
	{
		if (!mIsLoaded)
		{
			mVisible = false;
			while (!mIsLoaded)
			{
				yield return true;
			}
		}
		if (mLive2DModel != null)
		{
			mLive2DModel.releaseModel();
		}
		mLive2DModel = null;
		mMainMtnManager = null;
		mExtraMtnManager = null;
		mLipSyncManager = null;
		mExpressionManager = null;
		mMotionDic.Clear();
		mExpressionDic.Clear();
		mPhysics = null;
		mPose = null;
		mAlphaFade = null;
		mDrawIndexCacheAy = null;
		mEyeFocusTrack = null;
		UnityEngine.Object.Destroy(base.gameObject);
		MonoSingleton<RMS>.Inst.DoClearUnusedObj();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayMotionQueue(TL2DActionSet iDataSet)
	{
		int playType = 0;
		// The follow-up is queued as a replay only when both after-values are positive; otherwise
		// the follow-up is a random idle.
		if (iDataSet.actAfter > 0 && iDataSet.emotionAfter > 0)
		{
			playType = 1;
		}
		PlayMotionQueue(iDataSet.act, iDataSet.emotion, iDataSet.actAfter, iDataSet.emotionAfter, playType);
		// The property setters ignore values outside their ranges, so such data keeps the previous
		// values.
		BlushVal = iDataSet.blush;
		EyeLightVal = iDataSet.eyeReflect;
		YandereVal = iDataSet.yandere;
	}

	/// <summary>
	/// Plays the act and its emotion, or the idle and its emotion when actID is 0. It then queues
	/// idleID and idleEmo as the follow-up for when that motion runs out. An idle id with no name
	/// forces playType 0, so a random idle follows instead.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayMotionQueue(int actID, int emoID, int idleID, int idleEmo, int playType)
	{
		if (actID == 0)
		{
			PlayIdle(idleID);
			PlayEmo(idleEmo);
		}
		else
		{
			PlayAct(actID);
			PlayEmo(emoID);
		}
		mPlayMtn.mainMtnName = GFunction.GetL2DIdleMtnName(idleID);
		mPlayMtn.expMtnName = GFunction.GetL2DFaceExpName(idleEmo);
		if (mPlayMtn.mainMtnName == string.Empty)
		{
			mPlayMtn.playType = 0;
		}
		else
		{
			mPlayMtn.playType = playType;
		}
		mPlayMtn.chkTime = 2000;
		mNowPlayExtName = string.Empty;
	}

	/// <summary>
	/// Sets the deadline to now + duration − chkMSec; for example, a 4000 ms motion with chkMSec
	/// 2000 is due in 2000 ms. When chkMSec exceeds the duration, the deadline has already passed,
	/// and the next UpdateModel moves on. It returns the queue id from startMotion, or -1 for an
	/// unknown name.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public int PlayMotion(string mtnName, int chkMSec)
	{
		if (!mMotionDic.ContainsKey(mtnName))
		{
			return -1;
		}
		int durationMSec = mMotionDic[mtnName].getDurationMSec();
		mPlayNextMtnTime = UtSystem.getUserTimeMSec() + durationMSec - chkMSec;
		return mMainMtnManager.startMotion(mMotionDic[mtnName], false);
	}

	/// <summary>
	/// mLastEmoName changes only when an expression actually starts, so an unknown name does not
	/// block a later repeat.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayExpression(string expName)
	{
		if (mLastEmoName == expName)
		{
			return;
		}
		if (!mExpressionDic.ContainsKey(expName))
		{
			return;
		}
		mLastEmoName = expName;
		mExpressionManager.startMotion(mExpressionDic[expName], false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayEmo(int emoID)
	{
		string l2DFaceExpName = GFunction.GetL2DFaceExpName(emoID);
		if (l2DFaceExpName != string.Empty)
		{
			PlayExpression(l2DFaceExpName);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsActEnd(int queueID)
	{
		return mMainMtnManager.isFinished(queueID);
	}

	/// <summary>
	/// The lip-sync mode switches to RealTime only when AudioSys returns a voice.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayVoice(int vcID)
	{
		StopVoice();
		mPlayingVoice = MonoSingleton<AudioSys>.Inst.PlayL2DVoice(vcID, OnVoiceStop);
		if (mPlayingVoice != null)
		{
			mLipSyncType = eMotionMixType.RealTime;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayVoice(int vcID, float time, float vol, float pitch)
	{
		StopVoice();
		mPlayingVoice = MonoSingleton<AudioSys>.Inst.PlayL2DVoice(vcID, time, vol, pitch, OnVoiceStop);
		// This overload sets RealTime even when no voice is returned; GetLipSyncValue then yields
		// 0.
		mLipSyncType = eMotionMixType.RealTime;
	}

	/// <summary>
	/// This leaves mPlayingVoice and mLipSyncType unchanged; only OnVoiceStop resets them.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StopVoice()
	{
		if (mPlayingVoice != null)
		{
			mPlayingVoice.StopSound();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FadeVoice(float endValue, float time)
	{
		if (mPlayingVoice != null)
		{
			mPlayingVoice.Fade(endValue, time);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayTalk()
	{
		// Switches to the looping lip-sync motion that LoadMotion started.
		mLipSyncType = eMotionMixType.PlayMtn;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StopTalk()
	{
		mLipSyncType = eMotionMixType.NoSync;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsTalking()
	{
		return mLipSyncType != eMotionMixType.NoSync;
	}

	/// <summary>
	/// Sets alpha to 0 first so the fade starts from transparent. UpdateModel then drives the fade
	/// while IsStart is true, and SetTextureColor does not overwrite the base colour during that
	/// time.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartFadeIn(Action endFunc, float fadeTime = 0.5f)
	{
		mLive2DModel.getDrawParam().setBaseColor(0f, mTextureClr.r, mTextureClr.g, mTextureClr.b);
		mAlphaFade.StartFadeIn(endFunc, mTextureClr, fadeTime);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartFadeOut(Action endFunc, float fadeTime = 0.5f)
	{
		// Starts from fully opaque in the current colour.
		mLive2DModel.getDrawParam().setBaseColor(1f, mTextureClr.r, mTextureClr.g, mTextureClr.b);
		mAlphaFade.StartFadeOut(endFunc, mTextureClr, fadeTime);
	}

	/// <summary>Applies the model's colour again, so a character newly set on it shows in it.</summary>
	public void UpdateClothColor()
	{
		SetTextureColor(mTextureClr);
	}

	/// <summary>
	/// While a fade runs, the colour is only stored and handed to the fade, so the fade's alpha is
	/// not replaced. Otherwise it is applied at once with alpha 1.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetTextureColor(Color showClr)
	{
		if (mLive2DModel != null && (mAlphaFade == null || !mAlphaFade.IsStart))
		{
			mLive2DModel.getDrawParam().setBaseColor(1f, showClr.r, showClr.g, showClr.b);
		}
		mTextureClr = showClr;
		if (mAlphaFade != null)
		{
			mAlphaFade.SetClr(mTextureClr);
		}
	}

	/// <summary>
	/// Converts the screen point to world space and refreshes the colliders first, so the hit test
	/// uses the current pose. Among the overlapping colliders on the sensor layer that belong to
	/// this model and carry UI_SensorArea, the highest priority wins, and on a tie the first one
	/// found is kept. When touch is disabled or nothing is hit, it returns false with index 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual bool GetTouchIndex(Camera iCamera, float iXPos, float iYPos, out int oIdx)
	{
		int mask = LayerMask.GetMask(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(2428));
		Vector3 zero = iCamera.ScreenToWorldPoint(new Vector3(iXPos, iYPos, 0f));
		UpdateSensorArea();
		Collider2D[] array = Physics2D.OverlapPointAll(new Vector2(zero.x, zero.y), mask);
		int num3 = -1;
		if (mCanTouch && array.Length >= 1)
		{
			int num2 = -1;
			for (int i = 0; i < array.Length; i++)
			{
				GameObject gameObject = array[i].gameObject;
				if (!gameObject.transform.IsChildOf(base.transform))
				{
					continue;
				}
				UI_SensorArea uI_SensorArea = gameObject.GetComponent<UI_SensorArea>();
				if (uI_SensorArea == null)
				{
					continue;
				}
				if (uI_SensorArea.priority > num2)
				{
					num2 = uI_SensorArea.priority;
					num3 = uI_SensorArea.areaIdx;
				}
			}
		}
		if (num3 == -1)
		{
			oIdx = 0;
			return false;
		}
		// areaIdx is always below 255, so the conversion to a byte fits.
		oIdx = Convert.ToByte(num3);
		return true;
	}

	/// <summary>
	/// Refreshes the colliders before reading the world-space bounds; returns the zero vector when
	/// the sensor does not exist.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3 GetSensorCenterPosition(int sensorId)
	{
		for (int num = 0; num < mSensorList.Count; num++)
		{
			SensorInfo sensorInfo = mSensorList[num];
			if (sensorInfo.sensorId != sensorId)
			{
				continue;
			}
			UpdateSensorArea();
			sensorInfo = mSensorList[num];
			Bounds bounds = ((sensorInfo.sensorArea.GetComponent<Collider2D>() as PolygonCollider2D) as Collider2D).bounds;
			return bounds.center;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Returns a zero-size bounds at the origin when the sensor does not exist.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public Bounds GetSensorBounds(int sensorId)
	{
		for (int num = 0; num < mSensorList.Count; num++)
		{
			SensorInfo sensorInfo = mSensorList[num];
			if (sensorInfo.sensorId != sensorId)
			{
				continue;
			}
			UpdateSensorArea();
			sensorInfo = mSensorList[num];
			return ((sensorInfo.sensorArea.GetComponent<Collider2D>() as PolygonCollider2D) as Collider2D).bounds;
		}
		return default(Bounds);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetTrakcing(bool isTracking, bool isSkipBody = false, bool isSkipHead = false)
	{
		mEyeFocusTrack.setEyeTrack(isTracking);
		mEyeFocusTrack.setSkipBody(isSkipBody);
		mEyeFocusTrack.setSkipHead(isSkipHead);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FocusOn(float iX, float iY)
	{
		mEyeFocusTrack.setEyeTrackTarget(iX, iY, mLive2DModel);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetTrackingTime(int moveTime, int stayTime)
	{
		mEyeFocusTrack.setEyeTrackTime(moveTime, stayTime);
	}

	/// <summary>
	/// While hidden, FixedUpdate skips updates entirely and ModelPostRender advances only physics.
	/// </summary>
	public bool Visible
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mVisible;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mVisible = value;
		}
	}

	public bool Loaded
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mIsLoaded;
		}
	}

	/// <summary>
	/// Values outside 0 to 1 are ignored, not clamped.
	/// </summary>
	public float BlushVal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mBlushVal;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			if (value <= 1f && value >= 0f && mBlushVal != value)
			{
				mBlushVal = value;
			}
		}
	}

	/// <summary>
	/// Accepts only values from −1 to 0; anything else is ignored.
	/// </summary>
	public float EyeLightVal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mEyeLightVal;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			if (value <= 0f && value >= -1f && mEyeLightVal != value)
			{
				mEyeLightVal = value;
			}
		}
	}

	/// <summary>
	/// Values outside 0 to 1 are ignored.
	/// </summary>
	public float YandereVal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mYandereVal;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			if (value <= 1f && value >= 0f && mYandereVal != value)
			{
				mYandereVal = value;
			}
		}
	}

	public float SkirtUpVal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mSkirtUpVal;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Clamps instead of ignoring; for example, 12 becomes 10.
			value = Mathf.Clamp(value, 0f, 10f);
			if (mSkirtUpVal != value)
			{
				mSkirtUpVal = value;
			}
		}
	}

	/// <summary>
	/// The world-space centre of sensor 0's collider, refreshed first; the zero vector when that
	/// sensor does not exist.
	/// </summary>
	public Vector3 HeadPos
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			for (int num = 0; num < mSensorList.Count; num++)
			{
				SensorInfo sensorInfo = mSensorList[num];
				if (sensorInfo.sensorId != 0)
				{
					continue;
				}
				UpdateSensorArea();
				SensorInfo sensorInfo2 = mSensorList[num];
				Bounds bounds = ((sensorInfo2.sensorArea.GetComponent<Collider2D>() as PolygonCollider2D) as Collider2D).bounds;
				return bounds.center;
			}
			return Vector3.zero;
		}
	}

	/// <summary>
	/// The same as HeadPos, but for sensor 2.
	/// </summary>
	public Vector3 EyePos
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			for (int num = 0; num < mSensorList.Count; num++)
			{
				SensorInfo sensorInfo = mSensorList[num];
				if (sensorInfo.sensorId != 2)
				{
					continue;
				}
				UpdateSensorArea();
				SensorInfo sensorInfo2 = mSensorList[num];
				Bounds bounds = ((sensorInfo2.sensorArea.GetComponent<Collider2D>() as PolygonCollider2D) as Collider2D).bounds;
				return bounds.center;
			}
			return Vector3.zero;
		}
	}

	public bool IsSkirt
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mIsSkirt;
		}
	}

	/// <summary>Takes the first message of the talk data as the one the model greets with.</summary>
	public void SetTalkInfo(THometownTalkData talkData)
	{
		// A null or empty list leaves a new TTalkMessage in place, so mTalkMessage is not null
		// afterwards.
		mTalkMessage = (talkData.messageList != null && talkData.messageList.Count > 0) ? talkData.messageList[0] : new TTalkMessage();
	}

	public void StayMotion()
	{
		PlayRandomIdle();
	}

	/// <summary>Plays the greeting's action set with lip sync.</summary>
	public void StartTalk()
	{
		// An id of 0 plays no action set; only the lip-sync motion starts.
		if (mTalkMessage.actionSetId != 0)
		{
			PlayMotionQueue(GFunction.GetL2DActionSetById(mTalkMessage.actionSetId));
		}
		PlayTalk();
	}

	public void PlayVoice()
	{
		PlayVoice((int)mTalkMessage.voiceId);
	}
}
