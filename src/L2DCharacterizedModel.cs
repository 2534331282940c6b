/*
 * Tracks how a character reacts to touch, driving either a Live2D model (mModel) or a T2D model
 * (mT2DModel) as selected by mIsT2D. Init must run first: it creates the history and cooldown
 * dictionaries with one sensor record per sensor id of the active model, caches the quadrant of
 * the character coordinate, seeds happiness and shyness, and creates then disables the sweet point
 * collider. Each frame Update advances the timers, plays queued motions or random idles, updates
 * the sweet point and lets a lifted skirt fall back. The value a touch adds is the product of a
 * distance factor, a brush or touch factor and a quadrant base value, all read from
 * GData.mTouchAreaCoordInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public partial class L2DCharacterizedModel : MonoBehaviour
{
	#region Constant
	private const int TouchArea_None					= -1;
	private const int TouchArea_Head					= 0;
	private const int TouchArea_Mouse					= 1;
	private const int TouchArea_Face					= 2;
	private const int TouchArea_Chest					= 3;
	private const int TouchArea_Belly					= 4;
	private const int TouchArea_Groin					= 5;
	private const int TouchArea_Leg_R					= 6;
	private const int TouchArea_Leg_L					= 7;
	private const int TouchArea_Neck					= 8;
	private const int TouchArea_Shoulder_R				= 9;
	private const int TouchArea_Shoulder_L				= 10;
	private const int TouchArea_UpperArm_R				= 11;
	private const int TouchArea_UpperArm_L				= 12;
	private const int TouchArea_LowerArm_R				= 13;
	private const int TouchArea_LowerArm_L				= 14;
	private const int TouchArea_Hand_R					= 15;
	private const int TouchArea_Hand_L					= 16;
	private const int TouchArea_Skirt					= 25;

	private const int TouchArea_PositiveObject_Start	= 51;
	private const int TouchArea_PositiveObject_End		= 99;
	private const int TouchArea_NegativeObject_Start	= 101;
	private const int TouchArea_NegativeObject_End		= 150;
	
	private const float CPOSE_CHANGE_TIME_MIN			= 2.0f;
	private const float CPOSE_CHANGE_TIME_MAX			= 5.0f;
	private const float SINGLE_GROUP_ADD_VALUE_MAX		= 30.0f;
	private const float VALUE_REACH_MAX_COOLDOWN		= 8.0f;
	private const float VALUE_REACH_MAX_FACTOR			= 0.33f;

	private const float SWEET_POINT_GENERATE_TIME_MIN	= 7.0f;
	private const float SWEET_POINT_GENERATE_TIME_MAX	= 10.0f;

	/// <summary>
	/// Inspector-tunable skirt physics; with the default 0 gravity the fall speed never changes.
	/// </summary>
	public float SKIRT_GRAVITY = 0.0f;
	public float SKIRT_UP_SPEED_MAX = 0.0f;
	#endregion
	
	#region Field
	public bool mIsT2D = false;
	public T2DModel mT2DModel;
	public L2DModel mModel;
	
	private float mPoseChangeTimer = 0.0f;
	private float mPoseChangeStartTime = 0.0f;
	private float mExpTimer = 0.0f;
	public GameObject mExpEfParent = null;
	public Camera mLive2DCamera = null;
	
	private float mActionTimer			= 0.0f;
	private int mNextAct				= 0;
	private int mNextEmo				= 0;
	private int mNextActA				= 0;
	private int mNextEmoA				= 0;
	private float mNextActionTime		= 0.0f;
	private bool mIsInteraptable		= false;
	
	private float mHeadDownTimer		= 0.0f;
	private bool mIsAlreadyHeadDown		= false;
	private float mLoockedToTimer		= 0.0f;
	private bool mIsAlreadyLooked		= false;
	
	private CircleCollider2D mSweetPoint	= null;
	private float mSweetPointTimer			= 0.0f;
	private float mSweetPointGenerateTimer	= 0.0f;
	
	private int mReferenceId				= -1;
	private Vector3 mRelativePos			= Vector3.zero;
	#endregion

	#region State
	private float mNoTouchTime					= 0.0f;
	private Vector2 mCharacterType				= Vector2.zero;
	private int mQuadrantCache					= 0;
	private float mSatisfyValue					= 0.0f;
	private float mLastAdd						= 0.0f;
	private List<STouchConfig> mTouchHistory	= null;
	private Dictionary<int, SensorRecord> mSensorHistory = null;
	
	private float mHappy						= 0.0f;
	private float mShy							= 0.0f;
	private float mInternalTimer				= 0.0f;
	private Dictionary<int, CacheValueInfo> mTouchCooldownDic = null;

	public bool mIsSkirt						= false;
	private float mSkirtVal						= 0.0f;
	private float mCurrentSpeed					= 0.0f;
	private bool mIsUpskirt						= false;
	private bool mIsDragSkirt					= false;
	
	/// <summary>
	/// Clamped to 0..100, but Init and Clear write the field directly and bypass the clamp.
	/// </summary>
	public float SatisfyValue
	{
		set { mSatisfyValue = Mathf.Clamp(value, 0.0f, 100.0f); }
		get { return mSatisfyValue; }
	}
	public float LastAdd
	{
		get { return mLastAdd; }
	}
	public SkinshipAiState CurrentState
	{
		// SUCC only once the value reaches the clamp ceiling of 100.
		get { return mSatisfyValue >= 100.0f ? SkinshipAiState.SUCC : SkinshipAiState.NONE; }
	}

	public void Clear()
	{
		OnEndSkinship();
		mSatisfyValue = 0.0f;
	}

	/// <summary>
	/// Kept within -100..100 by the setter.
	/// </summary>
	private float mHappiness
	{
		set { mHappy = Mathf.Clamp(value, -100.0f, 100.0f); }
		get { return mHappy; }
	}
	/// <summary>
	/// Shyness is clamped to -100..100 and, for Live2D only, mirrored to the blush as shy/100, so
	/// 50 gives 0.5 and -100 gives -1.
	/// </summary>
	private float mShyness
	{
		set 
		{
			mShy = Mathf.Clamp(value, -100.0f, 100.0f);
			if(mIsT2D == false)
			{
				mModel.BlushVal = mShy * 0.01f;
			}
		}
		get { return mShy; }
	}
	
	/// <summary>
	/// Dictionary.Add throws if the active model's sensor list repeats a sensorId, so ids must be
	/// unique.
	/// </summary>
	public void Init(Vector2 coord)
	{
		mTouchHistory		= new List<STouchConfig>();
		mSensorHistory		= new Dictionary<int, SensorRecord>();
		mTouchCooldownDic	= new Dictionary<int, CacheValueInfo>();
		if(mIsT2D == true)
		{
			for(int i = 0; i < mT2DModel.mSensorList.Count; ++i)
			{
				SensorRecord tInfo = new SensorRecord(true);
				mSensorHistory.Add(mT2DModel.mSensorList[i].sensorId, tInfo);
			}
		}
		else
		{
			for(int i = 0; i < mModel.mSensorList.Count; ++i)
			{
				SensorRecord tInfo = new SensorRecord(true);
				mSensorHistory.Add(mModel.mSensorList[i].sensorId, tInfo);
			}
		}
		mCharacterType			= coord;
		mQuadrantCache			= CalcQuadrant(mCharacterType);
		mHappiness				= -30.0f;
		mShyness				= 0.0f;
		mHeadDownTimer			= -1.0f;
		mLoockedToTimer			= -1.0f;
		mSatisfyValue			= 0.0f;
		if(mIsT2D == false)
		{
			mModel.BlushVal = mShy * 0.01f;
		}
		mInternalTimer			= 0.0f;

		// LoadSweetPoint only builds the collider when none exists, so repeated Init calls reuse
		// it.
		LoadSweetPoint();
		DisableSweetPoint();
	}
	#endregion
	
	#region Preload
	public IEnumerator PreloadResource()
	{
		yield return null;
	}
	#endregion
	
	#region Driving Method
	/// <summary>
	/// Adds a child trigger CircleCollider2D on the "SweetPointLayer" layer at the local origin;
	/// its radius depends on the model type, 0.1 for Live2D and 400 for T2D.
	/// </summary>
	public void LoadSweetPoint()
	{
		if(mSweetPoint == null)
		{
			GameObject tSweetPoint		= new GameObject("SweetPoint");
			tSweetPoint.transform.parent = this.transform;
			
			tSweetPoint.layer			= LayerMask.NameToLayer("SweetPointLayer");
			tSweetPoint.transform.localPosition = Vector3.zero;

			mSweetPoint				= tSweetPoint.AddComponent<CircleCollider2D>();
			if(mIsT2D == false)
			{
				mSweetPoint.radius	= 0.1f;
			}
			else
			{
				mSweetPoint.radius	= 400.0f;
			}
			mSweetPoint.transform.localScale = Vector3.one;
			mSweetPoint.isTrigger				= true;
		}
	}
	#region Update Ver.2
	protected virtual void Update()
	{
		mInternalTimer += Time.deltaTime;
		mNoTouchTime += Time.deltaTime;
		UpdatePoseTimer();
		UpdateSweetPoint();
		UpdateSkirt();
	}
	private void UpdatePoseTimer()
	{
		// T2D models only count down the expression timer and skip all head, look, action and idle
		// handling.
		if(mIsT2D)
		{
			if(mExpTimer >= 0.0f)
			{
				mExpTimer -= Time.deltaTime;
			}
			return;
		}

		// A negative timer means inactive; Init sets -1 so nothing counts down until a timer is
		// armed.
		if(mHeadDownTimer >= 0.0f)
		{
			mHeadDownTimer -= Time.deltaTime;
		}

		if(mLoockedToTimer >= 0.0f)
		{
			mLoockedToTimer -= Time.deltaTime;
			// Tracking is reconfigured exactly once, on the frame the look timer crosses below
			// zero.
			if(mLoockedToTimer < 0.0f)
			{
				mModel.SetTrackingTime(200, 1000);
				mModel.SetTrakcing(false, true, true);
			}
		}

		// When the action timer expires, the queued motion ids are played. If any id was non-zero,
		// the timer is re-armed with mNextActionTime. The queue is then reset to zeros and
		// mNextActionTime to -1, so the next expiry plays an empty queue, does not re-arm, and
		// hands control to the idle branch.
		if(mActionTimer >= 0.0f)
		{
			mActionTimer -= Time.deltaTime;
			if(mActionTimer < 0.0f)
			{
				mModel.PlayMotionQueue(mNextAct, mNextEmo, mNextActA, mNextEmoA, 0);
				if(mNextAct != 0 || mNextEmo != 0 || mNextActA != 0 || mNextEmoA != 0)
				{
					mActionTimer = mNextActionTime;
				}
				mNextAct  = 0;
				mNextEmo  = 0;
				mNextActA = 0;
				mNextEmoA = 0;
				mNextActionTime = -1.0f;
				mIsInteraptable = true;
			}
		}
		else
		{
			// The pose timer is reset to a random 2..5 but fires only at -CPOSE_CHANGE_TIME_MAX,
			// so a start of 3 waits 3 + 5 = 8 seconds before the next random idle.
			mPoseChangeTimer -= Time.deltaTime;
			if(mPoseChangeTimer <= -CPOSE_CHANGE_TIME_MAX)
			{
				mModel.PlayRandomIdle();
				mPoseChangeStartTime	= Random.Range(CPOSE_CHANGE_TIME_MIN, CPOSE_CHANGE_TIME_MAX);
				mPoseChangeTimer 		= mPoseChangeStartTime;
			}
		}
	}
	/// <summary>
	/// While mIsUpskirt is set, speed grows by SKIRT_GRAVITY per second and is subtracted from the
	/// skirt value each frame. A negative speed raises the skirt. At the cap of 10 the speed is
	/// damped to 30%, and at 0 the motion stops and mIsUpskirt is cleared.
	/// </summary>
	private void UpdateSkirt()
	{
		if(mIsUpskirt)
		{
			float tNextVal = 0.0f;
			mCurrentSpeed += SKIRT_GRAVITY * Time.deltaTime;
			tNextVal = mCurrentSpeed;
			
			mSkirtVal -= tNextVal;
			if(mSkirtVal >= 10f)
			{
				mSkirtVal = 10f;
				mCurrentSpeed *= 0.3f;
			}
			else if(mSkirtVal <= 0.0f)
			{
				mSkirtVal = 0.0f;
				mCurrentSpeed = 0.0f;
				mIsUpskirt = false;
			}
			
			mModel.SkirtUpVal = mSkirtVal;
		}
	}
	#endregion
	#endregion
	
	#region Get Methods
	/// <summary>
	/// An unknown area or a TouchType other than Brush or Touch yields 0. The distance factor can
	/// be negative, which makes the added value negative.
	/// </summary>
	private float GetAddValue(int areaId, TouchType type)
	{
		float tDistanceFactor	= CalcFactor(areaId);
		float tAreaFactor		= 0.0f;
		
		switch(type)
		{
		case TouchType.Brush:
			tAreaFactor		= GetBrushFactor(areaId);
			break;
		case TouchType.Touch:
			tAreaFactor		= GetTouchFactor(areaId);
			break;
		default:
			tAreaFactor		= 0.0f;
			break;
		}
		
		float tBaseValue		= GetBaseValue(areaId);
		return tDistanceFactor * tAreaFactor * tBaseValue;
	}
	/// <summary>
	/// The base value is indexed by the quadrant cached in Init, so changing mCharacterType without
	/// recalculating mQuadrantCache mixes data from two quadrants.
	/// </summary>
	private float GetBaseValue(int areaId)
	{
		if(!GData.mTouchAreaCoordInfo.ContainsKey(areaId))
		{
			return 0.0f;
		}
		return GData.mTouchAreaCoordInfo[areaId].baseValue[mQuadrantCache];
	}
	private float GetBrushFactor(int areaId)
	{
		if(!GData.mTouchAreaCoordInfo.ContainsKey(areaId))
		{
			return 0.0f;
		}
		return GData.mTouchAreaCoordInfo[areaId].brushFactor;
	}
	private float GetTouchFactor(int areaId)
	{
		if(!GData.mTouchAreaCoordInfo.ContainsKey(areaId))
		{
			return 0.0f;
		}
		return GData.mTouchAreaCoordInfo[areaId].touchFactor;
	}
	/// <summary>
	/// Computes (800 - d²) / 800 from the distance between the character coordinate and the area's
	/// coordinate for the current quadrant. For example, d = 0 gives 1, d = 20 gives 0.5, and any d
	/// beyond about 28.28 gives a negative factor.
	/// </summary>
	private float CalcFactor(int areaId)
	{
		if(!GData.mTouchAreaCoordInfo.ContainsKey(areaId))
		{
			return 0.0f;
		}
		TTouchAreaCoordInfo tInfo = GData.mTouchAreaCoordInfo[areaId];
		float tDis = Vector2.Distance(mCharacterType, tInfo.coord[mQuadrantCache]);
		return (800.0f - Mathf.Pow(tDis, 2.0f)) / 800.0f;
	}
	
	/// <summary>
	/// A zero coordinate counts as positive, so (0, 0) maps to 0 and (-1, 0) maps to 1; the
	/// quadrants run counter-clockwise from 0 to 3.
	/// </summary>
	private int CalcQuadrant(Vector2 coord)
	{
		if(coord.x >= 0.0f)
		{
			if(coord.y >= 0.0f)
			{
				return 0;
			}
			else
			{
				return 3;
			}
		}
		else
		{
			if(coord.y >= 0.0f)
			{
				return 1;
			}
			else
			{
				return 2;
			}
		}
	}
	
	/// <summary>
	/// Chest and groin always react when they are configured. Any other area reacts when its
	/// coordinate shares the sign of x or of y with the character. Mathf.Sign returns 1 for 0, so a
	/// zero axis matches any positive one. For example, character (3, -2) against area (-1, -5)
	/// matches on y.
	/// </summary>
	private bool IsReact(int areaId)
	{
		if(!GData.mTouchAreaCoordInfo.ContainsKey(areaId)) return false;
		if(areaId == TouchArea_Chest || areaId == TouchArea_Groin) return true;
		TTouchAreaCoordInfo tInfo = GData.mTouchAreaCoordInfo[areaId];
		bool xSame1 = Mathf.Sign(mCharacterType.x) == Mathf.Sign(tInfo.coord[mQuadrantCache].x);
		if(xSame1) return true;
		bool ySame1 = Mathf.Sign(mCharacterType.y) == Mathf.Sign(tInfo.coord[mQuadrantCache].y);
		if(ySame1) return true;
		return false;
	}
	/// <summary>
	/// Delegates to whichever model is active.
	/// </summary>
	private bool IsSensorPartExist(int areaId)
	{
		if(mIsT2D == false)
		{
			return mModel.IsSensorPartExist(areaId);
		}
		return mT2DModel.IsSensorPartExist(areaId);
	}
	/// <summary>
	/// Scans every SensorArea member for a matching integer value and falls back to SensorArea.None
	/// when none matches.
	/// </summary>
	private SensorArea GetSensorAreaById(int id)
	{
		SensorArea tSensorArea = SensorArea.None;
		foreach(SensorArea tEnumMember in System.Enum.GetValues(typeof(SensorArea)))
		{
			if((int)tEnumMember == id)
			{
				tSensorArea		= tEnumMember;
				break;
			}
		}
		return tSensorArea;
	}
	#endregion
}
