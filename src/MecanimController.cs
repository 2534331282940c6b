/*
 * Drives one battle character's 2D model. InitModel finds the body's anchors, builds the skill
 * tables and the attack chain, and must run before most other members. Each Play overload builds a
 * TFatalSkillObject and queues it in mSkillObjectBuf; LateUpdate ticks the current object, drops
 * it once stopped, then promotes the queued one, and also holds clips to their end, loop or
 * ping-pong rules by normalized time. Walking, dashing, jumping and flying use DOTween tweens
 * whose end callbacks chain the next step. Pause and PauseOff freeze and resume the animator,
 * tweens, managed effects and skill object together. TCoroutineCall runs a call once its owner's
 * animation ends.
 */
#define DEBUG_LEVEL_WARN

using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class MecanimController : WorldObject2D
{
	private const byte MAXINUM_ATK_TIMES = 3;
	private const byte SIDE_SEPARATE_IDX = 5;
	
	private const float 	DEFAULT_TRANS_DURATION 	= 0.2f;
	
	/// <summary>
	/// Y Euler angles written through Rotation; 180 turns the model round to face the other way.
	/// </summary>
	private const float 	FACE_LEFT 		= 0.0f;
	private const float 	FACE_RIGHT		= 180.0f;
	
	//空中回合起飛高度設定
	private const ushort 	FLY_HIGH_MAX 	= 300;
	/// <summary>
	/// Height gained per unit of flySet's high argument, and the height of the single bounce in
	/// dropEnd; FLY_HIGH_MAX caps every flight and is the divisor of every flight-time formula.
	/// </summary>
	private const ushort	FLY_HIGH_ONE 	= 30;
	/// <summary>
	/// A character above this height when its fall starts bounces once on landing (mFlyJump).
	/// </summary>
	private const ushort 	FLY_HIGH_JUMP 	= 120;
	/// <summary>
	/// Extra height flyContinue adds above the current height.
	/// </summary>
	private const ushort	FLY_HIGH_STOP	= 3;
	
	/// <summary>
	/// Seconds for a rise or fall across the full FLY_HIGH_MAX in flySet; shorter moves scale by
	/// the square root of their share, e.g. rising 75 of 300 takes sqrt(0.25)*0.5 = 0.25 s.
	/// </summary>
	private const float		FLY_UP_TIME = 0.5f;
	private const float		FLY_DOWN_TIME = 0.25f;
	
	/// <summary>
	/// DROP_SPEND_TIME is the full-height fall time used by flyEnd and dropEnd; STOP_SPEND_TIME is
	/// the fixed duration of flyContinue's lift.
	/// </summary>
	private const float		DROP_SPEND_TIME = 1f;
	private const float		STOP_SPEND_TIME = 0.75f;
	
	private const byte DEBUG_LEVEL = 0;
	
	/// <summary>
	/// Multiplies each clip's speed when PlayAnimationClip starts it or PauseOff resumes it; a
	/// change takes effect only at the next of those calls.
	/// </summary>
	public float mMasterAnimationSpeed = 1;
	/// <summary>
	/// When set, a Once skill animation that ends goes back to Idle (OnSkillAnimationEndEvent).
	/// </summary>
	public bool mIsAutoIdle;
	public bool mIsOverrideFace;
	
	/// <summary>
	/// One-shot callbacks: each is cleared before it is invoked, so the callback itself can start a
	/// new walk, dash or move.
	/// </summary>
	private System.Action<Vector3> mMoveCallBack;
	private System.Action<byte> mMoveATKCallBack;
	private TweenCallback mMoveEnd;
	
	//整體透明資訊
	private bool		mIsTransparent = false;
	
	/// <summary>
	/// mIsAnyPause is set by any Pause call, mIsPause only by a character pause; PauseOff clears
	/// the first each time and the second only when asked to.
	/// </summary>
	private bool		mIsPause		= false;
	/// <summary>
	/// Set by MoveTo and cleared when the move tween ends or StopAllTween runs; WalkTo and the
	/// skill dashes ignore requests while it is set.
	/// </summary>
	private bool		mIsOnMove		= false;
	private bool		mIsPlaying		= false;
	/// <summary>
	/// Set by flySet and flyContinue and cleared only when dropEnd finishes the last landing; skill
	/// dashes are refused meanwhile.
	/// </summary>
	private bool		mIsOnFly		= false;
	/// <summary>
	/// Whether the next landing bounces once back up to FLY_HIGH_ONE.
	/// </summary>
	private bool		mFlyJump		= false;
	private bool		mIsAnyPause		= false;
	
	private GameObject	mBody;
	private GameObject	mWeaponObjL;
	private GameObject	mWeaponObjR;
	private GameObject	mWeaponAnchorL;
	private GameObject	mWeaponAnchorR;
	
	/// <summary>
	/// Ten extra anchors whose names take the suffixes 1 to 10; GetEftParent kinds 8 to 17 read
	/// indices 0 to 9.
	/// </summary>
	private GameObject[]mWeaponAnchorOtherAy;
	private GameObject	mHeadAnchor;
	
	private Transform	mHitTransform;
	/// <summary>
	/// Created in InitModel as the parent of status effects; LateUpdate keeps its world rotation at
	/// identity while it has children, so effects do not mirror with facing.
	/// </summary>
	private Transform	mStatusTransform;
	
	private UISprite	mEyesSprite;
	private UISprite	mMouthSprite;
	
	/// <summary>
	/// Holds the HP bar objects; the Rotation setter resets each child's world rotation so the bars
	/// never turn with the body.
	/// </summary>
	private Transform	mHpRoot;
	
	private Animator	mAnimator;
	/// <summary>
	/// The MecanimController on this same GameObject; effects loaded asynchronously are attached to
	/// it.
	/// </summary>
	private MecanimController mMecaminCtrl;
	private RuntimeAnimatorController mOverrideController;
	
	/// <summary>
	/// Effects that Pause and PauseOff freeze and resume with the character.
	/// </summary>
	private List<EffectItem> mManagedEffect;
	
	public UIPanel mPanel;
	public Transform mMoveRelativePoint;
	public Transform mMoveAnimationTrans;
	public Transform mShadowArt;
	public Transform mShadowCode;
	
	private GameObject  mPet;
	
	private Tweener		mAlphaTween;
	private Tweener		mMoveTween;
	private Tweener		mJumpTween;
	private Tweener		mFlyTween;
	/// <summary>
	/// Half the jump duration: the rise and the fall each take this long.
	/// </summary>
	private float		mJumpTime;
	/// <summary>
	/// Predicted duration of the skill object queued last, read through ActionTime.
	/// </summary>
	private float		mPredictActionTime;
	/// <summary>
	/// mCurEndPosIdx, mEndPos and mWalkTime hold the waypoint path of WalkTo between tween
	/// callbacks.
	/// </summary>
	private byte		mCurEndPosIdx;
	/// <summary>
	/// Target height of the current flight; a rising flySet never sets a lower target than this.
	/// </summary>
	private float		mFlyHigh;
	private TWeapon		mEquip;
	private Vector3[]	mEndPos;
	private float		mWalkTime;
	/// <summary>
	/// Original widget depth per part name, recorded on the first SetPartDepth for that name and
	/// removed on reset.
	/// </summary>
	private Dictionary<string, int> mDepthSave;
	/// <summary>
	/// Depth offset SetWeaponDepth has currently added to each weapon's widgets, so the next call
	/// can apply only the difference.
	/// </summary>
	private int			mWeaponDepthL;
	private int			mWeaponDepthR;
	
	private TCharSkillData mCharSkillData;
	private AnimationData mCurrentAnimationData;
	private SkillAnimationData mCurrentSkillAnimationData;
	private ESkillAnimation mCurrentPlaySkill;
	/// <summary>
	/// Skill-table indexes of the attack animations in chain order, rebuilt by UpdateWeapon and
	/// walked by GetNextAtkType.
	/// </summary>
	private BetterList<byte> mAtkAniIdxList = new BetterList<byte>();
	/// <summary>
	/// ItoV maps a skill-table index to an ESkillAnimation value and VtoI maps back; both follow
	/// the order of Enum.GetValues, so the value at position 3 gets index 3.
	/// </summary>
	private Dictionary<byte, byte> mCharSkillDataItoV = new Dictionary<byte, byte>();
	private Dictionary<byte, byte> mCharSkillDataVtoI = new Dictionary<byte, byte>();
	/// <summary>
	/// Predicted duration per skill-table index; entries with no skill data stay 0.
	/// </summary>
	private float[] mCharSkillPredictTimeAy;
	/// <summary>
	/// mSkillObject is the object LateUpdate ticks; mSkillObjectBuf holds a newly queued one until
	/// LateUpdate promotes it.
	/// </summary>
	private TFatalSkillObject mSkillObject;
	private TFatalSkillObject mSkillObjectBuf;
	
	public float ActionTime {
		get {
			return mPredictActionTime;
		}
	}
	
	/// <summary>
	/// Visibility is read from the scale of mMoveAnimationTrans, which ShowModel sets to zero or
	/// one.
	/// </summary>
	public bool Visible{
		get{
			return mMoveAnimationTrans.transform.localScale != Vector3.zero;
		}
		set{
			ShowModel(value);
		}
	}
	
	public bool Transparent{
		get{
			return mIsTransparent;
		}
		// Acts only on a change: true starts the looping fade, false kills it and restores full
		// alpha.
		set{
			if(mIsTransparent == value){
				return;
			}
			else{
				mIsTransparent = value;
				if(value){
					StartTransparent();
				}else{
					StopTransparent();
				}
			}
		}
	}
	
	

	private ushort mCharID;
	public ushort CharID {
		get {
			return mCharID;
		}
	}
	
	private string mModelName;
	public string ModelName {
		get {
			return mModelName;
		}
	}
	

	//目前角色裝備的物品ID
	public int EquipID{
		// The weapon ID is narrowed to ushort before widening to int.
		get{
			return (ushort)mEquip.weaponID;
		}
	}
	
	public Vector3 Rotation {
		get {
			return RootTransform.rotation.eulerAngles;
		}
		set {
			// Rotates the whole character root; the loop below undoes the turn for the HP bars.
			RootTransform.rotation = Quaternion.Euler(value);		
			
			//把自己身上血條cancel掉面向轉動
			if(mHpRoot != null)
			{
				for(int i = 0 ; i < mHpRoot.childCount ; i++)
				{
					mHpRoot.GetChild(i).rotation = Quaternion.identity;
				}
			}
			
		}
	}
	
	public Vector3 Scale {
		get {
			return RootTransform.localScale;
		}
		set {
			RootTransform.localScale = value;
		}
	}
	
	//my body
	public Transform BodyTransform {
		get {
			return mBody.transform;
		}
	}
	
	/// <summary>
	/// Most positioning goes through this transform: mMoveRelativePoint when assigned, otherwise
	/// the body's grandparent.
	/// </summary>
	public Transform RootTransform {
		get {
			if (mMoveRelativePoint != null)
				return mMoveRelativePoint;
			return BodyTransform.parent.parent;
		}
	}
	
	public Transform HitTransform {
		get {
			if (mHitTransform != null)
				return mHitTransform;
			return BodyTransform;
		}
	}
	
	/// <summary>
	/// Falls back to the UIPanel on the root's parent when no panel is assigned.
	/// </summary>
	public UIPanel Panel {
		get {
			if (mPanel != null)
				return mPanel;
			return RootTransform.parent.GetComponent<UIPanel>();
		}
	}

	public GameObject BodyGObj {
		get {
			return mBody;
		}
	}
	
	public GameObject WeaponObjL {
		get {
			return mWeaponObjL;
		}
	}
	
	public GameObject WeaponObjR {
		get {
			return mWeaponObjR;
		}
	}
	
	private byte mCurAtkAniIdx;
	public byte CurAtkAniIdx {
		get {
			return mCurAtkAniIdx;
		}
		set {
			mCurAtkAniIdx = value;
		}
	}
	
	private byte mStandIdx;
	public byte StandPosIdx {
		get {
			return mStandIdx;
		}
		set {
			mStandIdx = value;
		}
	}
	
	private byte mTargetIndex;
	public byte TargetIndex {
		get {
			return mTargetIndex;
		}
		set {
			mTargetIndex = value;
		}
	}
	
	public bool IsOnMove {
		get {
			return mIsOnMove;
		}
	}
	
	/// <summary>
	/// Indexes below 6 are one side and 6 up to STAND_OVER_FIELD the other; indexes past the field
	/// count as side 1. Flipping swaps 1 and 2 throughout, e.g. index 7 gives 2 normally and 1 when
	/// flipped.
	/// </summary>
	public byte CurrentStandSide {
		get {
			if(isflipside)
			{
				if(StandPosIdx < BattleConst.STAND_OVER_FIELD)
				{
					if( StandPosIdx < 6 )
					{
						return 2;
					}else{
						return 1;
					}
				}else{
					return 2;
				}
			}else{
				if(StandPosIdx < BattleConst.STAND_OVER_FIELD)
				{
					if( StandPosIdx < 6 )
					{
						return (byte)1;
					}else{
						return (byte)2;
					}
				}else{
					return (byte)1;
				}
			}
		}
	}
	
	/// <summary>
	/// Indexes below ENEMY_MAX_PEOPLE read the battle's origin table; others read MMS.POS_BACK_AY
	/// shifted by STAND_OVER_FIELD.
	/// </summary>
	public Vector3 OriginalPosByStandPosIdx {
		get {
			if (StandPosIdx < BattleConst.ENEMY_MAX_PEOPLE)
				return BattleSys.mOriginPos[StandPosIdx];
			return MMS.POS_BACK_AY[StandPosIdx - BattleConst.STAND_OVER_FIELD];
		}
	}
	
	/// <summary>
	/// Looked up on each access, so it is null until Shake adds the component.
	/// </summary>
	public VibrateEff vibrateEff {
		get{
			return mBody.GetComponent<VibrateEff>();
		}
	}
	
	public bool isPause {
        get {
          return mIsPause;
        }
    }
    
    public bool isAnyPause {
        get {
          return mIsAnyPause;
        }
    }
    
    public bool isOnFly{
    	get{
    		return mIsOnFly;
    	}
    }
    
    public bool boxColliderSwitch {
    	set {
    		BoxCollider comp = gameObject.GetComponent<BoxCollider>();
    		if (comp != null)
    			comp.enabled = value;
    	}
    }
    
    /// <summary>
    /// True shows the code-drawn shadow and hides the art one, false the reverse; nothing happens
    /// unless both were found. Flight turns it on and the final landing turns it off.
    /// </summary>
    public bool shadowCodeOnOff{
    	set{
    		if(mShadowCode != null && mShadowArt != null){
    			mShadowCode.gameObject.SetActive(value);
    			mShadowArt.gameObject.SetActive(!value);
    		}
    	}
    }
    
    private AI mModAI;
    public AI modAI {
    	get {
    	  return mModAI;
    	}
    	set {
    	  mModAI = value;	
    	}
    }
    
    public OnCollide onCollide{
    	get{
    		return RootTransform.GetComponent<OnCollide>();
    	}
    }
    
    public ESkillAnimation CurrentPlaySkill {
    	get {
    		return mCurrentPlaySkill;
    	}
    }
    
	/// <summary>
	/// Does three jobs in order: keeps the animator clip within its end point and wrap mode,
	/// advances the skill objects, and keeps status effects upright.
	/// </summary>
	void LateUpdate()
	{
		if (mAnimator != null && mCurrentAnimationData.mAniClip != null) {
			var aniStateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
			WrapMode playmode = mCurrentAnimationData.mCurrentWrapMode;
			
			switch (playmode) {
			case WrapMode.Default :
			case WrapMode.Once :
			case WrapMode.ClampForever :
				// Once-style modes freeze at mClipEnd; zeroing mAniSpeed keeps PauseOff from
				// restarting the frozen clip. E.g. with mClipEnd 0.8 the pose holds at 80% of the
				// clip.
				if(aniStateInfo.normalizedTime >= mCurrentAnimationData.mClipEnd)
				{
					mAnimator.speed = 0;
					mCurrentAnimationData.mAniSpeed = 0;
					mCurrentAnimationData.mCurrentNormalizedTime = aniStateInfo.normalizedTime;
				}
				break;
			case WrapMode.Loop :
				if(aniStateInfo.normalizedTime >= mCurrentAnimationData.mClipEnd)
				{
					// Restarts from the beginning of the clip rather than from mClipStart.
					mAnimator.Play(0, -1, 0f);
				}
				mCurrentAnimationData.mCurrentNormalizedTime = aniStateInfo.normalizedTime;
				break;
			case WrapMode.PingPong :
				if(aniStateInfo.normalizedTime >= mCurrentAnimationData.mClipEnd)
				{
					mAnimator.speed = 0;
				}
				// Reverses and restarts once elapsed seconds (normalized time times clip length)
				// reach mTimeSpan; a 2 s clip with a 1 s span turns at normalized time 0.5.
				if (aniStateInfo.normalizedTime * mCurrentAnimationData.mAniClip.length >= mCurrentAnimationData.mTimeSpan) {
					mAnimator.speed = -mAnimator.speed;
					mAnimator.Play(0, -1, 0f);
				}
				break;
			default:
				break;
			}
		}

		// A paused or stopped object is not ticked; a stopped one is dropped so a queued object
		// can take its place.
		if (mSkillObject != null) {
			if (!mSkillObject.isStopped && !mSkillObject.isPaused) {
				mSkillObject.Update();
				mSkillObject.LateUpdate();
			}
			
			if (mSkillObject.isStopped) {
				mSkillObject = null;
			}
		}

		// A queued object replaces the current one even if it still runs, and takes over its pause
		// state; so an object queued this frame gets its first Update on the next frame.
		if (mSkillObjectBuf != null) {
			if (mSkillObject != null) {
				mSkillObjectBuf.isPaused = mSkillObject.isPaused;
				BattleSys.ShowBattleLog(StandPosIdx + " mecacontroller first update wait skillobject " + mSkillObject.animationType.ToString() + " waiting");
			}
			mSkillObject = mSkillObjectBuf;
			mSkillObjectBuf = null;
		}

		if (mStatusTransform) {
			//效果的方向
			if (mStatusTransform.childCount > 0)
				mStatusTransform.rotation = Quaternion.identity;
		}
	}
	
	
	/// <summary>
	/// The code shadow was moved under this object's parent in InitModel, so it is destroyed here
	/// explicitly; StopTransparent ends the alpha tween on the panel.
	/// </summary>
	void OnDestroy() {
		//---------fly effect---------
		if (mFlyEffect != null) {
			Destroy(mFlyEffect.gameObject);
			DelManageEffect(mFlyEffect);
		}
		//----------------dark---------
		if (mShadowCode != null) {
			Destroy(mShadowCode.gameObject);
		}
		 
		StopTransparent();
	}
	
	
	//------ play animation ---------
#region initializations
	private bool SetController()
	{
		mMecaminCtrl = gameObject.GetComponent<MecanimController>();
		if (mMecaminCtrl) {
			mAnimator = mBody.GetComponent<Animator>();
			if (mAnimator) {
				mOverrideController = MMS.mRunTimeCtrl;
				var overrideController = new AnimatorOverrideController();
				overrideController.runtimeAnimatorController = mOverrideController;
				mAnimator.runtimeAnimatorController = overrideController;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Inits the model.
	/// </summary>
	/// <param name="modInfo">modInfo.</param>
	public void InitModel(TModelInfo modInfo, GameObject bodyObj) {
		if(!bodyObj)
		{
			return;
		}

		mWorldTransform = modInfo.mWorldTransform;
		
		mBody 			= bodyObj; 
		rootObj			= gameObject;
		mCharID 		= modInfo.CharID;
		mModelName 		= modInfo.ModelName;
		mBody.name		= mModelName;

		mHpRoot = mBody.transform.FindChild(csString.UI.strMSG_MECA_CONTRA_HP_DATA);
		
		mShadowArt = mBody.transform.FindChild(csString.UI.strMECA_CON_SHADOW_ART);
		mShadowCode = mBody.transform.FindChild(csString.UI.strMECA_CON_SHADOW_CODE);
		// The code shadow becomes a sibling of this object, starts hidden and sits at this
		// object's local position; OnPositionChanged keeps it following.
		if (mShadowCode != null) {
			mShadowCode.parent = gameObject.transform.parent;
			GameObjectUtil.SetGobjActive(mShadowCode.gameObject, false);
			mShadowCode.localScale = Vector3.one;
			mShadowCode.localPosition = transform.localPosition;
		}
		
		if (mShadowArt != null)
		{
			GameObjectUtil.SetGobjActive(mShadowArt.gameObject, true);
		}

		mHitTransform 		= mBody.transform.FindChild(csString.UI.strMSG_MECA_CON_HIT_POS);
		var parent = TransformUtil.GetChildTransByName(mHitTransform, csString.UI.strMSG_MECA_CON_FRONT_POS);
		if (parent == null)
			parent = TransformUtil.GetChildTransByName(mHitTransform, csString.UI.strMSG_MECA_CON_FRONT_POS);
		if (parent == null)
			parent = TransformUtil.GetChildTransByName(mHitTransform, csString.UI.strMSG_MECA_CON_FRONT_POS);

		// A new child under the front anchor found below the hit transform; status effects are
		// parented here.
		mStatusTransform = new GameObject(csString.UI.strMSG_MECA_CONTRA_STATUS_TRANSFORM).transform;
		mStatusTransform.parent   = parent;
		mStatusTransform.localPosition = Vector3.zero;
		mStatusTransform.localScale    = Vector3.one;
		
		mWeaponAnchorOtherAy = new GameObject[10];
		for(int i = 0 ; i < 10 ; i++)
		{
			mWeaponAnchorOtherAy[i] = GameObjectUtil.FindChildGameObjectByName(mBody, string.Format(csString.UI.strMSG_LOCSKIN_WEAPON_ANCHOR, i+1));
		}
		
		mHeadAnchor		= GameObjectUtil.FindChildGameObjectByName(mBody, csString.UI.strMSG_LOCSKIN_TOP);
		
		mEyesSprite		= ComponentUtil.GetChildComponentByName<UISprite>(mBody, csString.UI.strMSG_MECA_CON_EYES_NAME);
		mMouthSprite	= ComponentUtil.GetChildComponentByName<UISprite>(mBody, csString.UI.strMSG_MECA_CON_MOUTH_NAME);

		if (!SetController()) {
			Log(mCharID+" setController fail", LogLevel.AlwaysLog, 2);
		}
		
		if (!SetCharSkillData()) {
			Log(mCharID + " SetCharSkillData", LogLevel.AlwaysLog, 2);
		}
		
		mDepthSave			= new Dictionary<string, int>();
		mManagedEffect		= new List<EffectItem>();
		
		mCurrentAnimationData = new AnimationData(true);
		mCurrentSkillAnimationData = new SkillAnimationData(true);
		
		mIsPlaying		= false;
		mIsPause		= false;
		mIsAnyPause		= false;
		
		UpdateWeapon(modInfo.WeaponID,modInfo.mAtkOrder);

		CheckPet();
	}
#endregion
	
#region char skill animation
	/// <summary>
	/// Rebuilds both index maps from the enum, then predicts each skill's total time from the
	/// character's skill data. Returns false when the character's action ID has no skill data,
	/// leaving the maps built but the predictions at 0.
	/// </summary>
	private bool SetCharSkillData() {
		mCharSkillDataItoV.Clear();
		mCharSkillDataVtoI.Clear();
		
		var skillIdAy = (int[])System.Enum.GetValues(typeof(ESkillAnimation));
		
		for (var i = 0; i < skillIdAy.Length; ++i) {
			mCharSkillDataVtoI.Add((byte)skillIdAy[i], (byte)i);
			mCharSkillDataItoV.Add((byte)i, (byte)skillIdAy[i]);
		}
		
		mCharSkillPredictTimeAy = new float[skillIdAy.Length];
		
		var charData = GFunction.GetBattleCharData(mCharID);
  		if (!GData.mCharSkillDataDic.ContainsKey((ushort)charData.actionID)) {
			Log(":SetCharSkillData no skill data.", LogLevel.AlwaysLog, 1);
			return false;
		}
		
		mCharSkillData = GFunction.GetCharSkillDataById((ushort)charData.actionID);
		
		for (var i = 0; i < skillIdAy.Length; ++i) {
			// Indexes past the end of skillAy keep a predicted time of 0.
			if (mCharSkillData.skillAy == null || mCharSkillData.skillAy.Length <= i) {
				continue;
			}
			
			mCharSkillPredictTimeAy[i] = TFatalSkillObject.PredictTotalTimeSpan(mCharSkillData.skillAy[i]);
		}
		
		return true;
	}
	
	/// <summary>
	/// Takes the skill data as given and rebuilds the index maps only; the predicted times are not
	/// recomputed.
	/// </summary>
	public void SetCharSkillDataForPreview(TCharSkillData iData) {
		mCharSkillData = iData;
		
		mCharSkillDataItoV.Clear();
		mCharSkillDataVtoI.Clear();
		
		var skillIdAy = (int[])System.Enum.GetValues(typeof(ESkillAnimation));
		
		for (var i = 0; i < skillIdAy.Length; ++i) {
			mCharSkillDataVtoI.Add((byte)skillIdAy[i], (byte)i);
			mCharSkillDataItoV.Add((byte)i, (byte)skillIdAy[i]);
		}
	}

	/// <summary>
	/// Raises the animation end event.
	/// </summary>
	/// <param name="iData">I data.</param>
	public void OnSkillAnimationEndEvent(SkillAnimationData iData) { // called by animation event
		// Once: clears the current skill and clip so IsPlaying turns false and LateUpdate stops
		// checking the clip, then optionally returns to Idle. Loop: replays the same type only if
		// it is still the current one, clearing mCurrentPlaySkill first so IsRepeatPlay lets it
		// restart.
		var wrapMode = iData.mWrapMode;
		
		if (wrapMode == WrapMode.Once) {
			mIsPlaying = false;
			mCurrentPlaySkill = ESkillAnimation.None;
			mCurrentAnimationData.mAniClip = null;
			if (mIsAutoIdle) {
				Play(ESkillAnimation.Idle);
			}
		}
		else if (wrapMode == WrapMode.Loop) {
			if (iData.mAnimationType == mCurrentSkillAnimationData.mAnimationType) {
				mCurrentPlaySkill = ESkillAnimation.None;
				mCurrentAnimationData.mAniClip = null;
				Play(iData.mAnimationType);
				
				if (StandPosIdx == 8) {
					Log(mCurrentAnimationData.mCurrentNormalizedTime.ToString(), LogLevel.AlwaysLog, 0);
				}
			}
		}
	}
#endregion	
	
	/// <summary>
	/// Kind 4 prefers the left weapon, then the right; 18 is the head anchor; 8 to 17 are the extra
	/// anchors, e.g. 12 gives index 4, the anchor with suffix 5; 0 to 2 give the root's parent, 3
	/// the root, and any other kind null.
	/// </summary>
	public Transform GetEftParent(int iPosKind) { // 0傷害,1位置,2我方陣型
		switch (iPosKind) {
		case 4:
			if (mWeaponObjL != null) {
				return mWeaponObjL.transform;
			}
			if (mWeaponObjR != null) {
				return mWeaponObjR.transform;
			}
			return null;
		
		case 18:
			return mHeadAnchor.transform;
			
		case 17:
		case 16:
		case 15:
		case 14:
		case 13:
		case 12:
		case 11:
		case 10:
		case 9:
		case 8:
			return mWeaponAnchorOtherAy[iPosKind-8].transform;
			
		case 0:
		case 1:
		case 2:
			return RootTransform.parent;
			
		case 3:
			return RootTransform;

		default:
			return null;
		}
	}
	
	#region relative
	/// <summary>
	/// Offset to pair with GetEftParent's parent: kind 1 is this character's local position and
	/// kind 2 its stand origin, both under the root's parent; other kinds add nothing.
	/// </summary>
	public Vector3 GetEftParentOffset(int iPosKind) { // 0傷害,1位置,2我方陣型
		switch (iPosKind) {	
		case 0:
			return Vector3.zero;
		case 1:
			return PositionLocal;
		case 2:
			return OriginalPosByStandPosIdx;
		case 3:
			return Vector3.zero;
		case 4:
			return Vector3.zero;
		}
		
		return Vector3.zero;
	}
	
	/// <summary>
	/// Side 1 mirrors the offset's x, so an offset of (50,0,0) lands 50 to the other side of the
	/// origin.
	/// </summary>
	public Vector3 GetRelativeOriginalPosition(Vector3 iRelativeOffset) {
		if (CurrentStandSide == 1) {
			iRelativeOffset.x = -iRelativeOffset.x;
		}
		
		//因polish需求in battle to out of battle的設定
		var p = StandPosIdx < BattleConst.STAND_OVER_FIELD ? (Vector3)BattleSys.mOriginPos[StandPosIdx] : MMS.POS_BACK_AY[StandPosIdx - BattleConst.STAND_OVER_FIELD];
		// Uses the field origin below STAND_OVER_FIELD and the back-row table above it.
		return p + iRelativeOffset;
	}
	
	public Vector3 GetRelativePosition(Vector3 iRelativeOffset) {
		if (CurrentStandSide == 1) {
			iRelativeOffset.x = -iRelativeOffset.x;
		}
		
		return Position + iRelativeOffset;
	}
	
	public Vector3 GetRelativeRotation(Vector3 iRotation) {
		if (CurrentStandSide == 1) {
			// Side 1 turns the rotation round: y = -30 becomes 210.
			iRotation.y = Mathf.Abs(iRotation.y) + FACE_RIGHT;
		}
		
		return iRotation;
	}
#endregion
	
	/// <summary>
	/// Kills the move and jump tweens without running OnMoveEnd, so a pending move callback is
	/// dropped; the fly tween is left alone.
	/// </summary>
	public void StopAllTween() {	
		if(mMoveTween != null) mMoveTween.Kill();
		if (mJumpTween != null) mJumpTween.Kill();
		mIsOnMove = false;
	}

#region move
	/// <summary>
	/// Ignored while moving or flying. The dash runs inside a skill object, which calls
	/// OnSkillDashArrival at its end; the callback then receives this character's stand index.
	/// </summary>
	public void SkillDashTo(Action<byte> callback, Vector3 endPos, int depth) {
		if (mIsOnMove) {
			return;
		}
		if(isOnFly){
			Log("char is on fly", LogLevel.AlwaysLog, 0);
			return;
		}

		mMoveATKCallBack = callback;
		Play(ESkillAnimation.Dash, endPos, depth, OnSkillDashArrival);
	}

	public void SkillDashBack(Action<byte> callback, Vector3 endPos, int depth) {
		if (mIsOnMove) {
			return;
		}
		if(isOnFly){
			Log("char is on fly", LogLevel.AlwaysLog, 0);
			return;
		}

		mMoveATKCallBack = callback;
		Play(ESkillAnimation.DashBack, endPos, depth, OnSkillDashArrival);
	}

	private void OnSkillDashArrival() {
		// Idle first, then the side's proper facing, so the character does not stay turned the way
		// it dashed.
		Play(ESkillAnimation.Idle);
		
		//不論如何 每個方位 都必須朝向正確的方向
		Rotation = new Vector3(Rotation.x, (ChkStandSide() ? FACE_RIGHT : FACE_LEFT), Rotation.z);
		
		if (mMoveATKCallBack != null) {
			var callback = mMoveATKCallBack;
			mMoveATKCallBack = null;
			callback(StandPosIdx);
		}
	}
	
	/// <summary>
	/// 左右邊設置方位
	/// </summary>
	private bool ChkStandSide(){
		// True for side 1, which OnSkillDashArrival turns to FACE_RIGHT.
		if( CurrentStandSide == 2 )
		{
			return false;
		}else{
			return true;
		}
	}

	/// <summary>
	/// Walks to.
	/// </summary>
	/// <param name="endPos">End position.</param>
	/// <param name="time">Time.</param>
	/// <param name="callBack">Call back.</param>
	public void WalkTo(float time, Action<Vector3> callBack, params Vector3[] endPos) {
		// Walks the waypoints in order, each leg taking time seconds, so three points at 0.5 s
		// take 1.5 s; the callback gets the last point. Ignored while moving or with no points.
		if (mIsOnMove) {
			return;
		}

		if (endPos.Length == 0) {
			return;
		}

		mMoveCallBack 		= callBack;
		mEndPos 			= endPos;
		mWalkTime			= time;
		mCurEndPosIdx 		= 0;

		DoWalkTo(mEndPos[mCurEndPosIdx], mWalkTime);

	}

	private void DoWalkTo(Vector3 endPos, float time) {
		// Turns toward the target only when x differs; a purely vertical leg keeps the facing.
		// IsRepeatPlay keeps Walk from restarting between legs.
		if (endPos.x != PositionLocal.x) {
			Rotation = new Vector3(Rotation.x,(endPos.x > PositionLocal.x)?FACE_RIGHT:FACE_LEFT, Rotation.z);
			Play(ESkillAnimation.Walk);
		}
		else {
			Play(ESkillAnimation.Walk);
		}

		MoveTo(new TMoveTo(endPos, time), OnWalkArrival);
	}

	private void OnWalkArrival() {
		// The index advances before the check, so after the last leg it equals the path length.
		mCurEndPosIdx += 1;
		
		// The callback gets the final waypoint, and the path state is then reset for the next
		// WalkTo, unless the callback has started that walk itself.
		if (mCurEndPosIdx >= mEndPos.Length) {
			if (mMoveCallBack != null) {
				var callback = mMoveCallBack;
				mMoveCallBack = null;
				callback(mEndPos[mEndPos.Length-1]);
			}
			
			if (!mIsOnMove) {
				mCurEndPosIdx = 0;
				mEndPos = null;
			}

			return;
		}

		DoWalkTo(mEndPos[mCurEndPosIdx], mWalkTime);
	}

	/// <summary>
	/// Moves to.
	/// </summary>
	/// <param name="moveTo">Move to.</param>
	/// <param name="callbackFunc">Callback func.</param>
	public void MoveTo(TMoveTo moveTo, TweenCallback callbackFunc) {
		MoveTo(moveTo, Ease.Linear, callbackFunc, false);
	}

	/// <summary>
	/// Moves x and y with LocalMove and, when isMoveHeight is set, the height with LocalFloat over
	/// the same time and ease. Killing the earlier tween means its OnMoveEnd never runs and its
	/// callback is replaced by the new one.
	/// </summary>
	public void MoveTo(TMoveTo moveTo, Ease easeType, TweenCallback callbackFunc, bool isMoveHeight) {
		if (mMoveTween != null) mMoveTween.Kill();
		
		mMoveEnd = callbackFunc;
		
		mMoveTween = DOTweentUtil.LocalMove(this, new Vector2(moveTo.endPos.x, moveTo.endPos.y)
		                                    , moveTo.spendSecs, easeType, OnMoveEnd);
		
		if(isMoveHeight){
			if (mJumpTween != null) mJumpTween.Kill();
			mJumpTween = DOTweentUtil.LocalFloat(this, moveTo.endPos.z, moveTo.spendSecs, easeType, null);
		}
		
		mIsOnMove = true;
	}

	/// <summary>
	/// The callback is cleared before invoking it because WalkTo's arrival handler calls MoveTo
	/// again from inside it.
	/// </summary>
	private void OnMoveEnd() {
		mIsOnMove = false;
		
		if (mMoveEnd != null) {
			var callback = mMoveEnd;
			mMoveEnd = null;
			callback();
		}
	}

	/// <summary>
	/// Jumps to.
	/// </summary>
	/// <param name="moveTo">Move to.</param>
	/// <param name="jumpPower">Jump power.</param>
	/// <param name="easeType">Ease type.</param>
	/// <param name="callbackFunc">Callback func.</param>
	public void JumpTo(TMoveTo moveTo, float jumpPower, Ease easeType, TweenCallback callbackFunc) {
		// The move runs without height, so the separate arc below is not killed by MoveTo.
		MoveTo(moveTo, easeType, callbackFunc, false);
		JumpTo(moveTo.spendSecs, jumpPower);
	}

	/// <summary>
	/// Rises to height with OutSine in half the time, then OnJumpReachTop falls with InSine in the
	/// other half: 0.6 s and 40 give 0.3 s up to 40 and 0.3 s back to 0.
	/// </summary>
	private void JumpTo(float time, float height) {
		if (mJumpTween != null) mJumpTween.Kill();
		
		mJumpTime = time / 2;
		
		mJumpTween = DOTweentUtil.LocalFloat(this, height, mJumpTime, Ease.OutSine, OnJumpReachTop);
	}

	private void OnJumpReachTop() {
		if (mJumpTween != null) mJumpTween.Kill();
		
		mJumpTween = DOTweentUtil.LocalFloat(this, 0, mJumpTime, Ease.InSine, null);
	}
#endregion
	
	/// <summary>
	/// Returns one chain entry per call, then None once while resetting, so the chain starts over:
	/// for [a, b] the calls give a, b, None, a. mCurAtkAniIdx counts entries already returned.
	/// </summary>
	public ESkillAnimation GetNextAtkType(){
		if(mCurAtkAniIdx < mAtkAniIdxList.Count){
			mCurAtkAniIdx += 1;
			return (ESkillAnimation)( mCharSkillDataItoV[ mAtkAniIdxList[mCurAtkAniIdx-1] ] );
		}
		mCurAtkAniIdx = 0;
		return ESkillAnimation.None;
	}
	
	public void ResetCurAtkAniIdx(){
		mCurAtkAniIdx = 0;
	}
	
	protected override void OnPositionChanged() {
		// The code shadow follows the 2D position without height, so it stays on the ground under
		// a flying character.
		if (mShadowCode != null) 
			mShadowCode.localPosition = Position2DLocal;
	}

	protected override void UpdateSortOrder() {
		mPanel.sortingOrder = mCurrentSortOrder;
	}
	
	#region fly
	/// <summary>
	/// Positive high rises high*30 above the current height, capped at 300 and never below the
	/// current target; e.g. from 0, high 2 gives 60 in sqrt(60/300)*0.5, about 0.22 s, with no
	/// bounce since 60 is not above 120. Otherwise it falls to 0, bouncing if now above 120.
	/// </summary>
	public void flySet(int high){
		float destHigh;
		float flyTime;
		if (mFlyTween != null) {
			mFlyTween.Kill();
			mFlyTween = null;
		}
			
		if(high>0){
			destHigh = Mathf.Max(Mathf.Min(mPosIn3D.z+high*FLY_HIGH_ONE, FLY_HIGH_MAX), 0);
			destHigh = Mathf.Max(destHigh, mFlyHigh);
			mFlyHigh = destHigh;
			mFlyJump = (destHigh>FLY_HIGH_JUMP);
			flyTime=Mathf.Sqrt(Mathf.Abs(destHigh-Position.z)/FLY_HIGH_MAX)*FLY_UP_TIME;
		}else{
			//下墜
			destHigh=0;
			mFlyHigh=0;
			mFlyJump=(Position.z>FLY_HIGH_JUMP);
			flyTime=Mathf.Sqrt(Mathf.Abs(destHigh-Position.z)/FLY_HIGH_MAX)*FLY_DOWN_TIME;
		}
		
		// Both branches mark the flight, show the code shadow and play Float before the tween
		// starts.
		mIsOnFly = true;
		shadowCodeOnOff = true;
		Play(ESkillAnimation.Float);
		
		if(high>0){
			TMoveTo flyTo= new TMoveTo();
			flyTo.endPos=new Vector3(Position.x,Position.y,destHigh);
			flyTo.spendSecs=flyTime;
			flyFunc(flyTo);
		}else{
			TMoveTo dropTo=new TMoveTo();
			dropTo.endPos=new Vector3(Position.x,Position.y,0);
			dropTo.spendSecs=flyTime;
			dropFunc(dropTo);
		}
	}
	/// <summary>
 /// 回合尾飛行設置
 /// </summary>
 public void flyContinue(){
   	if(!isOnFly)
   		return;
   	
   	//先起飛一段
   	float destHigh=UnityEngine.Mathf.Max(UnityEngine.Mathf.Min(Position.z+FLY_HIGH_STOP,FLY_HIGH_MAX),0);
   	if(mFlyHigh>destHigh)
   		return;
   	
		if (mFlyTween != null) {
			mFlyTween.Kill();
			mFlyTween = null;
		}
		
		mFlyHigh=destHigh;
		mFlyJump=(destHigh>FLY_HIGH_JUMP);
		mIsOnFly=true;
		shadowCodeOnOff=true;
		Play(ESkillAnimation.Float);
			
		TMoveTo flyTo= new TMoveTo();
		flyTo.endPos=new Vector3(Position.x,Position.y,destHigh);
		flyTo.spendSecs=STOP_SPEND_TIME;
		flyFunc(flyTo);
   }
   
/// <summary>
   /// 飛行
   /// </summary>
   private void flyFunc(TMoveTo flyTo){
      // Rises with OutQuad; when the rise completes, flyEnd starts the fall.
      mFlyTween = DOTweentUtil.LocalFloat(this, flyTo.endPos.z, flyTo.spendSecs, Ease.OutQuad, flyEnd);
   }
   private void flyEnd(){
     // Fall time is sqrt(height/300) seconds, so 75 takes 0.5 s and a character already on the
     // ground lands at once.
     float duringTime;
     if(Position.z==0)
         duringTime=0;
     else
    	 duringTime=Mathf.Sqrt(Position.z/FLY_HIGH_MAX)*DROP_SPEND_TIME;
    	 
     mFlyHigh=Position.z;
     TMoveTo dropTo=new TMoveTo();
     dropTo.endPos=new Vector3(Position.x,Position.y,0);
     dropTo.spendSecs=duringTime;
     dropFunc(dropTo);
   }
   
   /// <summary>
   /// 大落
   /// </summary>
   private void dropFunc(TMoveTo dropTo){
       // Falls with InQuad; in novice mode the teaching hook is given the fall duration.
       mFlyTween = DOTweentUtil.LocalFloat(this, dropTo.endPos.z, dropTo.spendSecs, Ease.InQuad, dropEnd);
       if( GData.mIsNovice )
         UI_NoviceTeaching.CheckNovice( 201 , 201007 , dropTo.spendSecs);
   }
   private void dropEnd(){
     // A pending bounce rises to 30 in sqrt(30/300), about 0.32 s; that rise ends in flyEnd and a
     // second fall with the bounce cleared, which then lands for good.
     if(mFlyJump){
         mFlyJump=false;
         float duringTime=Mathf.Sqrt((float)FLY_HIGH_ONE/FLY_HIGH_MAX)*DROP_SPEND_TIME;
         mFlyHigh=FLY_HIGH_ONE;
         TMoveTo jumpTo=new TMoveTo();
         jumpTo.endPos=new Vector3(Position.x,Position.y,FLY_HIGH_ONE);
         jumpTo.spendSecs=duringTime;
         flyFunc(jumpTo);
         return;
     }
     
     // Final landing: the battle sets the character idle, the art shadow returns and the flight
     // ends.
     if(BattleSys.isCharExist( mStandIdx )){
       BattleSys.setCharIdle( mStandIdx );
     }
     shadowCodeOnOff=false;
     mIsOnFly=false;
   }
   #endregion
   
   #region Effect
   
   /// <summary>
   /// 操作面板抖動
   /// </summary>
   public void Shake(Action<int> callBack, int praVal)
   {
   	// Adds a VibrateEff if the body has none and shakes for one second, passing praVal back to the
   	// callback.
   	VibrateEff component = NGUITools.AddMissingComponent<VibrateEff>(mBody);
    component.SetParamsForGObj();
    component.SetShakeDuration(1f, 1f, callBack, praVal);
   }
   
   /// <summary>
   /// Updates the weapon.
   /// </summary>
   /// <param name="weaponID">Weapon ID.</param>
   /// <param name="atkOrder">Atk order.</param>
   public void UpdateWeapon(int weaponID, byte[] atkOrder){
   	  // An invalid weapon only removes the weapon models; the attack chain is left as it was.
   	  if( !GFunction.CheckWeaponData( weaponID ) ){
   	  	DelWeapon();
   	  	DLog.Log(this, "[weapon error] weaponID: " + weaponID);
   	  	return;
   	  }
   	  // Both anchors are cleared so ShowWeapon and SetWeapon do not reach the previous weapon's
   	  // anchors.
   	  mWeaponAnchorL = null;
   	  mWeaponAnchorR = null;
   	  mEquip = GFunction.GetWeaponData( weaponID );
   	  // The tens digit of the weapon kind picks the skeleton rule and the anchor suffix, e.g. kind
   	  // 23 gives 2.
   	  var weaponIndex = System.Convert.ToByte((byte)mEquip.weaponKind / 10);
   	  
   	  string weaponAnchorPath;
	  // Rule 0 uses the weapon anchor on the left slot, rule 1 the hand anchor on the right slot,
	  // and rule 2 both, with model IDs modelID*10+1 and modelID*10+2.
	  switch(GFunction.GetWeaponSkeletonRule(weaponIndex)){
	  	case 0:
			  	weaponAnchorPath = string.Format(csString.UI.strMSG_LOCSKIN_WEAPON_ANCHOR, weaponIndex);
			  	mWeaponAnchorL = GameObjectUtil.FindChildGameObjectByName(mBody,weaponAnchorPath);
			  	SetWeaponL( mEquip.modelID );
			break;
		case 1:
				weaponAnchorPath = string.Format(csString.UI.strMSG_LOCSKIN_HAND_ANCHOR, weaponIndex);
				mWeaponAnchorR = GameObjectUtil.FindChildGameObjectByName(mBody,weaponAnchorPath);
			    SetWeaponR( mEquip.modelID );
			break;
		case 2:
				weaponAnchorPath = string.Format(csString.UI.strMSG_LOCSKIN_WEAPON_ANCHOR, weaponIndex);
				mWeaponAnchorL = GameObjectUtil.FindChildGameObjectByName(mBody,weaponAnchorPath);
				SetWeaponL( mEquip.modelID*10+1 );
				weaponAnchorPath = string.Format(csString.UI.strMSG_LOCSKIN_HAND_ANCHOR, weaponIndex);
				mWeaponAnchorR = GameObjectUtil.FindChildGameObjectByName(mBody,weaponAnchorPath);
				SetWeaponR( mEquip.modelID*10+2 );
			break;
		default:
				DLog.Log(this, "[KFM update weapon] unknown skeleton rule");
			break;
	  }
	  
	  // An attack order overrides the weapon's own list; zeros are skipped and value n maps to
	  // Attack_1's table index plus n-1. If Attack_1 sits at index 5, order [1,3,0] gives [5,7].
	  mAtkAniIdxList.Clear();
	  var normalIdx = mCharSkillDataVtoI[(byte)ESkillAnimation.Attack_1];
	  
	  if(atkOrder==null){
	  	for(int i=0;i<mEquip.atkID.Length;i++){
			if((byte)mEquip.atkID[i]==0) continue;
	  		mAtkAniIdxList.Add( System.Convert.ToByte( (byte)mEquip.atkID[i] -1 + normalIdx ) );
	  	}
	  }else{
	    for(int index=0; index < atkOrder.Length;index++){
		   if(atkOrder[index]==0) continue;
	   	   mAtkAniIdxList.Add( System.Convert.ToByte( atkOrder[index] -1 + normalIdx ) );
	   }
	  }

   }

   /// <summary>
   /// Dels the weapon.
   /// </summary>
  public void DelWeapon(){
   	if(mWeaponObjL) GameObject.Destroy(mWeaponObjL);
   	if(mWeaponObjR) GameObject.Destroy(mWeaponObjR);
  }
    /// <summary>
    /// Swaps sides in CurrentStandSide, and SetFlipSide turns the model to match.
    /// </summary>
    bool isflipside = false;
   public void SetFlipSide(bool isflip){
   	isflipside = isflip;
	   // Flipped characters face backward by the raw stand index, ignoring the flag itself.
	   SetFacing(!isflip, true);
   }
   #endregion

	#region Attach
	public void AttachTo(GameObject parentTarget) {
		AttachTo(parentTarget, Vector3.zero);
	}

	
	/// <summary>
	/// A null parent leaves everything unchanged; otherwise the root is reparented and then placed.
	/// </summary>
	public void AttachTo(GameObject parentTarget, Vector3 localPos) {
		if (parentTarget == null) return;
		RootTransform.parent = parentTarget.transform;
		PositionLocal = localPos;
	}

	public void AttachTo(Vector3 localPos, byte dirKind=0) {
		// dirKind 0 faces right and any other value left; x and z rotation are reset to 0.
		PositionLocal = localPos;
		Rotation = new Vector3(0, (dirKind == 0 ? FACE_RIGHT : FACE_LEFT), 0);
	}

	#endregion
	
	#region DataPreview
	/// <summary>
	/// 預覽時播放指定的技能物件
	/// </summary>
	/// <param name="iIdx">技能表索引.</param>
	/// <param name="iObj">要播放的技能物件.</param>
	public void PlayPreview(int iIdx, TFatalSkillObject iObj) {
		// iIdx is a skill-table index, mapped to its animation. The given object is reset and
		// queued like a Play request, but its controller reference is not set here.
		var indexInTable = mCharSkillDataItoV[(byte)iIdx];
		
		mCurrentSkillAnimationData.mAnimationType = (ESkillAnimation)indexInTable;
		mCurrentSkillAnimationData.mWrapMode = WrapMode.Once;
		
		if (IsRepeatPlay(mCurrentSkillAnimationData.mAnimationType)) {
			return;
		}

		iObj.isStopped = false;
		iObj.Reset();
		mSkillObjectBuf = iObj;
		
		mPredictActionTime = iObj.PredictTime;
		
		mCurrentPlaySkill = (ESkillAnimation)indexInTable;
		mIsPlaying = true;
	}
	
	/// <summary>
	/// Plays the animation.
	/// 播放 animator
	/// </summary>
	/// <param name="animationType">Animation type.</param>
	public void Play(ESkillAnimation animationType) {
		// Builds a skill object from this animation's table entry and the weapon's effect data,
		// copies the pause state and queues it. mCurrentPlaySkill and mIsPlaying change at once,
		// so IsRepeatPlay and IsPlaying see the request before LateUpdate starts it.
		if (IsRepeatPlay(animationType)) {
			return;
		}
		
		if (!IsSkillAnimationDataAvailible(animationType)) {
			return;
		}
		
		var indexInTable = mCharSkillDataVtoI[(byte)animationType];

		mCurrentSkillAnimationData.mAnimationType = animationType;
		mCurrentSkillAnimationData.mWrapMode = WrapMode.Once;
		var skillObject = new TFatalSkillObject();
		skillObject.Initialize(mCharSkillData.skillAy[indexInTable], animationType, GFunction.GetWeaponEffectData((ushort)mEquip.weaponID), null);
		skillObject.isPaused = isAnyPause;
		
		FatalSkillSys.SetupFatalObjControllerReference(skillObject, this); // reset mecanim controller reference
		skillObject.isStopped = false;
		skillObject.Reset();
		
		mSkillObjectBuf = skillObject;
		mPredictActionTime = skillObject.PredictTime;
		
		mCurrentPlaySkill = animationType;
		mIsPlaying = true;
	}

	/// <summary>
	/// Same as Play, plus a move: the object gets the destination, the current local position as
	/// start, a target depth and an action for its end; the skill dashes use this.
	/// </summary>
	public void Play(ESkillAnimation animationType, Vector3 iMovePosition, int iDepth, System.Action iEndAction = null) {
		if (IsRepeatPlay(animationType)) {
			return;
		}
		
		if (!IsSkillAnimationDataAvailible(animationType)) {
			return;
		}
		
		var indexInTable = mCharSkillDataVtoI[(byte)animationType];

		mCurrentSkillAnimationData.mAnimationType = animationType;
		mCurrentSkillAnimationData.mWrapMode = WrapMode.Once;
		var skillObject = new TFatalSkillObject();
		skillObject.Initialize(mCharSkillData.skillAy[indexInTable], animationType, GFunction.GetWeaponEffectData((ushort)mEquip.weaponID), null);
		skillObject.isPaused = isAnyPause;
		
		FatalSkillSys.SetupFatalObjControllerReference(skillObject, this); // reset mecanim controller reference
		skillObject.endAction2 = iEndAction;
		skillObject.movePos = iMovePosition;
		skillObject.startPos = transform.localPosition;
		skillObject.targetDepth = iDepth;
		skillObject.isStopped = false;
		skillObject.Reset();
		
		mSkillObjectBuf = skillObject;
		mPredictActionTime = skillObject.PredictTime;
		
		mCurrentPlaySkill = animationType;
		mIsPlaying = true;
	}

	/// <summary>
	/// Attack form: the object also gets the primary and sub targets, the hit effect info, an end
	/// callback taking a byte, its index, the fatal flag and whether to dash.
	/// </summary>
	public void Play(ESkillAnimation animationType, byte iDashTarget, int iSubDashIndex,
					 TSkillEffInfo[] effectInfo, Action<byte> iEndAction = null, byte iIdx = 0, bool isFatal = false, bool iNeedDash = true) {
		if (IsRepeatPlay(animationType)) {
			return;
		}
		
		if (!IsSkillAnimationDataAvailible(animationType)) {
			return;
		}
		
		var indexInTable = mCharSkillDataVtoI[(byte)animationType];
		
		mCurrentSkillAnimationData.mAnimationType = animationType;
		mCurrentSkillAnimationData.mWrapMode = WrapMode.Once;

		var skillObject = new TFatalSkillObject();
		skillObject.Initialize(mCharSkillData.skillAy[indexInTable], animationType, GFunction.GetWeaponEffectData((ushort)mEquip.weaponID), effectInfo);
		skillObject.isPaused = isAnyPause;
		
		FatalSkillSys.SetupFatalObjControllerReference(skillObject, this); // reset mecanim controller reference
		skillObject.primaryTarget = iDashTarget;
		skillObject.targetStandIdx = iSubDashIndex;
		skillObject.endAction = iEndAction;
		skillObject.index = iIdx;
		skillObject.needDash = iNeedDash;
		skillObject.isFatal = isFatal;
		
		skillObject.isStopped = false;
		skillObject.Reset();

		mSkillObjectBuf = skillObject;
		mPredictActionTime = skillObject.PredictTime;

		mCurrentPlaySkill = animationType;
		mIsPlaying = true;
	}

	/// <summary>
	/// 預覽時取得要連動的 mecanimController連結
	/// </summary>
	/// <param name="movePos">target角色的位置.</param>
	/// <param name="targetMecanim">target角色的mecanimController連結 預覽時要注入.</param>
	public void PlayPreview(ESkillAnimation animationType, Vector3 movePos, MecanimController targetMecanim, System.Action iEndAction = null) {
		// Builds a preview with no battle: effect info gets each skill ID once from events of type
		// 2 or 17, plus ID 0, so events 101, 101, 205 give [101, 205, 0].
		if (!IsSkillAnimationDataAvailible(animationType)) {
			return;
		}
		
		var indexInTable = mCharSkillDataVtoI[(byte)animationType];
		
		mCurrentSkillAnimationData.mAnimationType = animationType;
		mCurrentSkillAnimationData.mWrapMode = WrapMode.Once;
		
		TSkillEffInfo[] allEffInfo = new TSkillEffInfo[0];
		
		var totalTargetEffInfoList = new List<int>();
		for (var idx = 0; idx < mCharSkillData.skillAy[indexInTable].eventAy.Length; ++idx) {
			var eventInfo = mCharSkillData.skillAy[indexInTable].eventAy[idx];
			
			if (eventInfo.eventType != 2 && eventInfo.eventType != 17) {
				continue;
			}
			
			if (totalTargetEffInfoList.Contains(eventInfo.skillID)) {
				continue;
			}
			
			totalTargetEffInfoList.Add(eventInfo.skillID);
		}
		totalTargetEffInfoList.Add(0);
		
		allEffInfo = new TSkillEffInfo[totalTargetEffInfoList.Count];
		
		for (var infoIdx = 0; infoIdx < allEffInfo.Length; ++infoIdx) {
			var importEffInfo = new TSkillEffInfo(true);
			importEffInfo.skillID = totalTargetEffInfoList[infoIdx];
			importEffInfo.target = new List<ObscuredByte>();
			
			var skillData = GFunction.GetSkillData((int)importEffInfo.skillID);
			
			// A skill whose effSubject is 1 to 39 targets stand 0 (this character); any other
			// targets stand 7 (the preview target).
			if ((byte)skillData.effSubject > 0 && (byte)skillData.effSubject < 40) {
				importEffInfo.target.Add((byte)0);
			}
			else {
				importEffInfo.target.Add((byte)7);
			}
			
			allEffInfo[infoIdx] = importEffInfo;
		}
		
		var skillObject = new TFatalSkillObject();
		skillObject.InitializeForPreview(mCharSkillData.skillAy[indexInTable], animationType, allEffInfo);
		
		skillObject.mecaControllers[0] = this;
		skillObject.mecaControllersByStand[0] = this;
		skillObject.mecaControllersByStand[7] = targetMecanim;
		skillObject.needDash = true;
		skillObject.movePos = movePos;
		skillObject.endAction2 = iEndAction;
		skillObject.primaryTarget = 7;
		skillObject.weaponEffectData = GFunction.GetWeaponEffectData((ushort)mEquip.weaponID);
		skillObject.isPaused = isAnyPause;
		
		// Overwrites the battle origin table: stands 0 to 5 take this character's position and the
		// rest the move position, so relative positions resolve in the preview.
		for (var i = 0; i < 6; ++i) {
			BattleSys.mOriginPos[i] = PositionLocal;
		}

		for (var i = 6; i < BattleSys.mOriginPos.Length; ++i) {
			BattleSys.mOriginPos[i] = movePos;
		}
		
		// Clearing when stand 7 is already present keeps Add from throwing on a duplicate key.
		if (BattleSys.mMecaCtrlDic.ContainsKey((byte)7)) {
			BattleSys.mMecaCtrlDic.Clear();
		}
		BattleSys.mMecaCtrlDic.Add((byte)7, targetMecanim);
		
		skillObject.isStopped = false;
		skillObject.Reset();
		
		mSkillObjectBuf = skillObject;
		mPredictActionTime = skillObject.PredictTime;
		
		mCurrentPlaySkill = animationType;
		mIsPlaying = true;
	}
	#endregion
	
	public float GetPredictTime(ESkillAnimation animationType) {
		// Throws for an animation missing from the map; past the end of the table it returns 0.
		var indexInTable = mCharSkillDataVtoI[(byte)animationType];

		if (mCharSkillPredictTimeAy.Length > indexInTable) {
			return mCharSkillPredictTimeAy[indexInTable];
		}
		
		return 0f;
	}

	/// <summary>
	/// True only when the animation is in the index map and skillAy has an entry at its index.
	/// </summary>
	public bool IsSkillAnimationDataAvailible(ESkillAnimation animationType) {
		if (!mCharSkillDataVtoI.ContainsKey((byte)animationType)) {
			Log("IsSkillAnimationDataAvailible animation is not in table SkillData", LogLevel.AlwaysLog, 0);
			return false;
		}
		
		var indexInTable = mCharSkillDataVtoI[(byte)animationType];
		
		if (mCharSkillData.skillAy == null) {
			Log("no skill data.", LogLevel.AlwaysLog, 0);
			return false;
		}
		else {
			if (mCharSkillData.skillAy.Length <= indexInTable) {
				Log("entry lack.", LogLevel.AlwaysLog, 0);
				return false;
			}
		}
		
		return true;
	}

#region Unity Animator Supporting
	public void PlayAnimationClip(string iClipName, float iBlendingTime, float iClipStarTime, float iClipEndTime, float iSpeed, WrapMode iWrapMode, float iTimeSpan) {
		// A cached clip plays at once; otherwise RMS loads it, the cache stores it and it plays in
		// the load callback, later. iClipStarTime is a normalized start time.
		AnimationClip clip = MonoSingleton<MMS>.Inst.GetClip(iClipName);

		if (clip == null) {
			MonoSingleton<RMS>.Inst.LoadEx(iClipName, delegate(UnityEngine.Object obj) {
				MonoSingleton<MMS>.Inst.SetClip(iClipName, obj);
				AnimationClip loadedClip = MonoSingleton<MMS>.Inst.GetClip(iClipName);
				PlayAnimationClip(loadedClip, iBlendingTime, iClipStarTime, iClipEndTime, iSpeed, iWrapMode, false, iTimeSpan);
			});
		}
		else {
			PlayAnimationClip(clip, iBlendingTime, iClipStarTime, iClipEndTime, iSpeed, iWrapMode, false, iTimeSpan);
		}
	}
	
	void PlayAnimationClip(AnimationClip aniClip, float blendingTime, float normalizedTime, float iClipEndTime, float iSpeed, WrapMode iWrapMode, bool isMirror, float iTimeSpan) {
		// Start and end are clamped to 0..1, so an end of 1.3 becomes 1. Setting the controller to
		// null and back makes the animator pick up the swapped clip.
		var animatorOverrideController = (AnimatorOverrideController)mAnimator.runtimeAnimatorController;
		
		mCurrentAnimationData.mAniClip = aniClip;
		mCurrentAnimationData.mAniSpeed = iSpeed;
		mCurrentAnimationData.mClipStart = Mathf.Clamp01(normalizedTime);
		mCurrentAnimationData.mClipEnd = Mathf.Clamp01(iClipEndTime);
		mCurrentAnimationData.mCurrentWrapMode = iWrapMode;
		mCurrentAnimationData.mTimeSpan = iTimeSpan;
		mCurrentAnimationData.mCurrentNormalizedTime = normalizedTime;
		
		animatorOverrideController[csString.UI.EMPTY_GAME_OBJECT_NAME] = aniClip;

		//flick it to trigger an update in the animator controller
		mAnimator.runtimeAnimatorController = null;
		mAnimator.runtimeAnimatorController = animatorOverrideController;
		
		// During any pause the clip is set up at speed 0; PauseOff later applies mAniSpeed times
		// the master speed.
		if (mIsAnyPause) {
			mAnimator.speed = 0;
		}
		else {
			mAnimator.speed = iSpeed * mMasterAnimationSpeed;
		}

		mAnimator.Play(0, -1, normalizedTime);
	}
#endregion
	
	/// <summary>
	/// 檢查是否再重複播放
	/// 
	/// Idle,Ready,Defense,Weak,Walk,BattleIdle 不可重複
	/// </summary>
	/// <param name="toPlay">To play.</param>
	private bool IsRepeatPlay(ESkillAnimation toPlay) {
		// Any other current animation, Hit and Dash included, lets the same animation start again.
		Log("MecanimController.mCurrentPlaySkill = " + mCurrentPlaySkill + " " + toPlay, LogLevel.DebugLog, 0);
		
		switch (mCurrentPlaySkill) {
		case ESkillAnimation.Idle:
		case ESkillAnimation.Ready:
		case ESkillAnimation.Defense:
		case ESkillAnimation.Weak:
		case ESkillAnimation.Walk:
		case ESkillAnimation.BattleIdle:
			if (mCurrentPlaySkill == toPlay) {
				Log(toPlay + " is repeat play", LogLevel.DebugLog, 0);
				return true;
			}
			
			break;
		case ESkillAnimation.Hit:
		case ESkillAnimation.Win:
		case ESkillAnimation.Dash:
		case ESkillAnimation.Down:
		case ESkillAnimation.Float:
		case ESkillAnimation.DashBack:
			break;
		}

		return false;
	}
	
	public bool IsPlaying() {
		// Idle-like states, value 0 and Explode count as not playing even while mIsPlaying is set;
		// TCoroutineCall waits on this.
		if (mCurrentPlaySkill == 0
			|| mCurrentPlaySkill == ESkillAnimation.Idle
			|| mCurrentPlaySkill == ESkillAnimation.Ready
			|| mCurrentPlaySkill == ESkillAnimation.Defense
			|| mCurrentPlaySkill == ESkillAnimation.BattleIdle
			|| mCurrentPlaySkill == ESkillAnimation.Walk
			|| mCurrentPlaySkill == ESkillAnimation.Weak
			|| mCurrentPlaySkill == ESkillAnimation.Explode) {
			return false;
		}
		
		return mIsPlaying;
	}
	
#region Controll
	public void StopAnimation() {
		// FatalSkillSys stops every skill object of this controller; clearing the clip stops
		// LateUpdate's clip checks.
		MonoSingleton<FatalSkillSys>.Inst.StopAllByMecanim(this, 0);
		mCurrentPlaySkill = ESkillAnimation.None;
		mCurrentAnimationData.mAniClip = null;
	}
   
   	/// <summary>
   	/// inner preview use
   	/// </summary>
   	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void SetIsPlaying(bool flag){
		mIsPlaying = flag;
	}

	/// <summary>
	/// 暫停
	/// </summary>
	public void Pause(bool isCharPause) {
		// Everything that moves the character freezes; skill objects queued later start paused
		// through isAnyPause.
		mIsAnyPause = true;
		
		if (isCharPause) {
			mIsPause = true;
		}
		
		mAnimator.speed = 0;
		
		for (var i = 0; i < mManagedEffect.Count; ++i) {
			if (mManagedEffect[i]) {
				mManagedEffect[i].Pause(true);
			}
		}

		if (mSkillObject != null) {
			mSkillObject.isPaused = true;
		}
		
		if (mFlyTween != null)
			mFlyTween.Pause();//飛行
		
		if (vibrateEff != null)
			vibrateEff.SetPause(true);//震動
		
		if (mMoveTween != null)
			mMoveTween.Pause();
		
		if (mJumpTween != null)
			mJumpTween.Pause();
	}
	
	/// <summary>
	/// 回復暫停
	/// </summary>
	public void PauseOff(bool isCharPause) {
		// Only tweens not already playing are resumed. The animator resumes at mAniSpeed, so a
		// clip LateUpdate froze at its end stays frozen.
		if (vibrateEff != null)
			vibrateEff.SetPause(false);
		
		if (mFlyTween != null && !mFlyTween.IsPlaying())
			mFlyTween.Play();
		
		if (mMoveTween != null && !mMoveTween.IsPlaying())
			mMoveTween.Play();
			
		if (mJumpTween != null && !mJumpTween.IsPlaying())
			mJumpTween.Play();
		
		if (mSkillObject != null) {
			mSkillObject.isPaused = false;
		}
		
		mAnimator.speed = mCurrentAnimationData.mAniSpeed * mMasterAnimationSpeed;
		
		for (var i = 0; i < mManagedEffect.Count; ++i) {
			if (mManagedEffect[i]) {
				mManagedEffect[i].Pause(false);
			}
		}

		mIsAnyPause = false;

		// A global resume clears mIsAnyPause but leaves a character pause marked in mIsPause.
		if (!isCharPause) {
			return;
		}
		
		mIsPause = false;
	}
#endregion
   #region model
	public void SetFacing(bool isFaceFront,bool ignoreFlipSide = false) {
		// Ignoring flip, stands 6 up to STAND_OVER_FIELD face left when facing front and all
		// others face right; otherwise side 1 faces right and side 2 left when front.
		if (ignoreFlipSide) { // 忽略翻面因素獨自調整
			if (StandPosIdx >= 6 && StandPosIdx < BattleConst.STAND_OVER_FIELD) {
				if (isFaceFront) {
					Rotation = new Vector3(Rotation.x, FACE_LEFT, Rotation.z);
				}
				else {
					Rotation = new Vector3(Rotation.x, FACE_RIGHT, Rotation.z);
				}
			}
			else {
				if (isFaceFront) {
					Rotation = new Vector3(Rotation.x, FACE_RIGHT, Rotation.z);
				}
				else {
					Rotation = new Vector3(Rotation.x, FACE_LEFT, Rotation.z);
				}
			}
			
			return;
		}

		switch (CurrentStandSide) {
			case 1:
				if (isFaceFront) {
					Rotation = new Vector3(Rotation.x, FACE_RIGHT, Rotation.z);
				}
				else {
					Rotation = new Vector3(Rotation.x, FACE_LEFT, Rotation.z);
				}
				
				break;
			case 2:
				if (isFaceFront) {
					Rotation = new Vector3(Rotation.x, FACE_LEFT, Rotation.z);
				}
				else {
					Rotation = new Vector3(Rotation.x, FACE_RIGHT, Rotation.z);
				}
				
				break;
			default:
				break;
		}
	}
   
   public bool isFaceFront() {
      // Side 1 faces front when y is within 1 degree of 180; other sides face front unless it is,
      // so side 2 at y = 0 is front.
      switch(CurrentStandSide){
         case 1:
         if (Mathf.Abs(FACE_RIGHT-Rotation.y)<1) {
            return true;
         }
         break;
		 default:
         if (Mathf.Abs(FACE_RIGHT-Rotation.y)<1) {
            return false;
         }
         return true;
      }
      return false;
   }
   #endregion

	#region show setting
	public void ShowModel(bool iShow) {
		// Hiding sets scale to zero, so the model keeps animating; the status anchor and the pet
		// are toggled with it.
		if (iShow) {
			mMoveAnimationTrans.transform.localScale = Vector3.one;
		}
		else {
			mMoveAnimationTrans.transform.localScale = Vector3.zero;
		}
		
		mStatusTransform.gameObject.SetActive(iShow);
		
		if (mPet != null) GameObjectUtil.SetGobjActive(mPet,iShow);
		
	}
	
	public void ShowWeapon(bool show, int weaponType){
		// Type 0 is the left anchor and 1 the right; other types change nothing.
		switch(weaponType){
		case 0:
			GameObjectUtil.SetGobjActive(mWeaponAnchorL,show);
			break;
		case 1:
			GameObjectUtil.SetGobjActive(mWeaponAnchorR,show);
			break;
		}
	}
	#endregion
   #region depth setting
   /// <summary>
   /// Sets the depth of the part.
   /// </summary>
   /// <param name="name">Name.</param>
   /// <param name="depth">Depth.</param>
	public void SetPartDepth(string name, int depth) {
		// Only the first call per name saves a depth, so a reset returns the first original: 5,
		// set 20, set 30, reset gives 5.
		GameObject gObj = GameObjectUtil.FindChildGameObjectByName(mBody, name);
		if (gObj == null) {
			return;
		}
		
		UIWidget widget = gObj.GetComponent<UIWidget>();
		if (widget == null) 
			return;

		//save org depth
		if (!mDepthSave.ContainsKey(name))
			mDepthSave.Add(name, widget.depth);
		
		widget.depth = depth;
	}
	
   /// <summary>
	/// Resets the depth of the part.
   /// </summary>
   /// <param name="name">Name.</param>
	public void ResetPartsDepth(string name) {
		// Names never set are ignored; a restored name is forgotten, so a later SetPartDepth saves
		// afresh.
		if(!mDepthSave.ContainsKey(name))
			return;
		
		GameObject gObj = GameObjectUtil.FindChildGameObjectByName(mBody, name);
		if (gObj == null) {
			return;
		}
		
		var widget = gObj.GetComponent<UIWidget>();
		if (widget == null) {
			return;
		}
		
		widget.depth = mDepthSave[name];
		mDepthSave.Remove(name);
	}
	
	/// <summary>
	/// Resets the all kfm parts depth.
	/// </summary>
	public void ResetAllPartsDepth() {
		foreach(var jitem in mDepthSave){
			GameObject gObj = GameObjectUtil.FindChildGameObjectByName(mBody, jitem.Key);
			if (gObj == null) {
				return;
			}

			UIWidget widget = gObj.GetComponent<UIWidget>();
			if (widget == null) {
				return;
			}

			widget.depth = jitem.Value;
		}
		
		//全部depth還給原始並將暫存清除
		mDepthSave.Clear();
	}
	
	public void ResetAllDepth(){
		// Depth 0 takes off whatever offset SetWeaponDepth added.
		ResetAllPartsDepth();
		SetWeaponDepth(WEAPON_INDEX.LEFT,0);
		SetWeaponDepth(WEAPON_INDEX.RIGHT,0);
	}
   #endregion

	#region transparent
	/// <summary>
	/// 透明
	/// </summary>
	private void StartTransparent() {
		// Starts a loop in which OnTweenTransparentEnd1 and OnTweenTransparentEnd2 chain each
		// other's tweens until StopTransparent kills mAlphaTween; nothing starts without a panel.
		if (mPanel) {
			mAlphaTween = DOTweentUtil.TweenTransparent(mPanel
														, DEFAULT_TRANS_DURATION
														, 1 , Ease.InOutQuad
														, OnTweenTransparentEnd1);
		}
	}

	/// <summary>
	/// 停止透明
	/// </summary>
	private void StopTransparent() {
		// Killing the tween ends the chain; alpha returns to fully opaque.
		if (mAlphaTween != null) {
			mAlphaTween.Kill();
			mAlphaTween = null;
		}

		if (mPanel) {
			mPanel.alpha = 1.0f;
		}
	}

	private void OnTweenTransparentEnd1() {
		mAlphaTween = DOTweentUtil.TweenTransparent(mPanel
													, 1f
													, 1f , Ease.InOutQuad
													, OnTweenTransparentEnd2);
	}

	private void OnTweenTransparentEnd2() {
		mAlphaTween = DOTweentUtil.TweenTransparent(mPanel
													, DEFAULT_TRANS_DURATION
													, 1f , Ease.InOutQuad
													, OnTweenTransparentEnd1);
	}

	public void AddManageEffect(EffectItem item){
		// The effect gets this controller as manager and follows its pauses from now on.
		mManagedEffect.Add(item);
		item.mManager = this;
	}
	
	public void DelManageEffect(EffectItem item){
		mManagedEffect.Remove(item);
	}
#endregion

#region status effect
	private EffectItem mFlyEffect;
	/// <summary>
	/// Built once and then only shown or hidden. EffectManager is tried first; if it returns
	/// nothing, the effect loads asynchronously and is set up here as a looping effect under the
	/// body, sorted one below it.
	/// </summary>
	public void ShowFlyEffect(bool isShow){
		if (mFlyEffect != null) {
			GameObjectUtil.SetGobjActive(mFlyEffect.gameObject, isShow);
			return;
		}
		
		var eftName = csString.UI.strFLY_START;
		mFlyEffect = EffectManager.PlayEft(eftName, BodyTransform, mWorldTransform, mMecaminCtrl, ERenderLayer.Fly);
		if (mFlyEffect) {
			AddManageEffect(mFlyEffect);
			GameObjectUtil.SetGobjActive(mFlyEffect.gameObject, isShow);
			return;
		}
		
		MonoSingleton<RMS>.Inst.LoadEx(eftName, delegate(UnityEngine.Object obj) {
			if (obj == null) {
				return;
			}
			
			MonoSingleton<MMS>.Inst.SetParticle(eftName, obj);
			GameObject effectObj = UnityEngine.Object.Instantiate(obj) as GameObject;
			mFlyEffect = effectObj.AddComponent<EffectItem>();
			mFlyEffect.Init(true);
			mFlyEffect.mIsLoop = true;
			mFlyEffect.mSyncOrderWithPos = true;
			mFlyEffect.mSortOrderOffset = -1;
			mFlyEffect.mWorldTransform = mWorldTransform;
			
			if (mMecaminCtrl) {
				mMecaminCtrl.Attach(mFlyEffect);
			}
			
			effectObj.transform.parent = BodyTransform;
			effectObj.transform.localScale = Vector3.one;
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localRotation = Quaternion.identity;
			
			mFlyEffect.PositionLocal = effectObj.transform.localPosition;
			AddManageEffect(mFlyEffect);
			GameObjectUtil.SetGobjActive(mFlyEffect.gameObject, isShow);
		});
	}
	
	//狀態效果
	private Dictionary<ushort, EffectItem> mStatusEffectDic = new Dictionary<ushort, EffectItem>();
	public void ShowStatusEffect(ushort statusID, bool isShow){
		// Creates the effect on its first show, synchronously or by loading, then sets it active
		// and hides its paired status.
		if (mStatusTransform == null) {
			DLog.Log(this, "ShowStatusEffect status transform is null");
			return;
		}
		
		if (!mStatusEffectDic.ContainsKey(statusID) && isShow) {
			string effname = GetEffectName(statusID);
			var eftitem = EffectManager.PlayEft(effname, mStatusTransform, mWorldTransform, mMecaminCtrl, ERenderLayer.Shadow);
			
			if (eftitem != null) {
				// Cancels the anchor's height so the effect sits level with the anchor's parent.
				eftitem.transform.localPosition = new Vector3(0f, -mStatusTransform.localPosition.y, 0f);
				AddManageEffect(eftitem);
				mStatusEffectDic.Add(statusID, eftitem);
			}
			else {
				MonoSingleton<RMS>.Inst.LoadEx(effname, delegate(UnityEngine.Object obj) {
					if (obj == null) {
						return;
					}
					
					MonoSingleton<MMS>.Inst.SetParticle(effname, obj);
					GameObject effectObj = UnityEngine.Object.Instantiate(obj) as GameObject;
					var loadedItem = effectObj.AddComponent<EffectItem>();
					loadedItem.Init(true);
					loadedItem.mIsLoop = true;
					loadedItem.mSyncOrderWithPos = true;
					loadedItem.mSortOrderOffset = 0;
					loadedItem.mWorldTransform = mWorldTransform;
					
					if (mMecaminCtrl) {
						mMecaminCtrl.Attach(loadedItem);
					}
					
					effectObj.transform.parent = mStatusTransform;
					effectObj.transform.localScale = Vector3.one;
					effectObj.transform.localPosition = Vector3.zero;
					effectObj.transform.localRotation = Quaternion.identity;
					
					loadedItem.PositionLocal = effectObj.transform.localPosition;
					loadedItem.transform.localPosition = new Vector3(0f, -mStatusTransform.localPosition.y, 0f);
					AddManageEffect(loadedItem);
					mStatusEffectDic.Add(statusID, loadedItem);
					// The load finishes after the SetStatusEffect call below has found nothing, so
					// the state is applied again here.
					SetStatusEffect(statusID, isShow);
				});
			}
		}
		
		//重複設定
		SetStatusEffect(statusID, isShow);
		
		//覆蓋效果
		if (isShow) {
			OverrideEffect(statusID);
		}
	}
	
	/// <summary>
	/// Unlisted status IDs give an empty effect name.
	/// </summary>
	private string GetEffectName(ushort statusID){
		switch(statusID){
		case 68:		return csString.UI.strBIND_COMMON;
		case 30:		return csString.UI.strBLEED_COMMON;
		case 54:		return csString.UI.strDEEPBLEED_COMMON;
		case 59:		return csString.UI.strPOISION_COMMON;
		case 67:		return csString.UI.strWITHER_COMMON;
		case 79:		return csString.UI.strDUST_COMMON;
		default:		return string.Empty;
		}
	}
	
	private Transform GetParentTransform(ushort statusID){
		switch(statusID)
		{
		default:		return null;
		case 68:		
		case 79:		
		case 30:		
		case 54: return mStatusTransform;
		
		case 59:		
		case 67: return HitTransform;
		}
	}
	
	/// <summary>
	/// The statuses form three exclusive pairs, 68 and 79, 30 and 54, 59 and 67; showing one hides
	/// its partner.
	/// </summary>
	private void OverrideEffect(ushort statusID){
		switch(statusID){
		case 68:
			SetStatusEffect(79,false);
			break;
		case 79:
			SetStatusEffect(68,false);
			break;
		case 30:
			SetStatusEffect(54,false);
			break;
		case 54:
			SetStatusEffect(30,false);
			break;
		case 59:
			SetStatusEffect(67,false);
			break;
		case 67:
			SetStatusEffect(59,false);
			break;
		}
	}
	
	private void SetStatusEffect(ushort statusID, bool isShow){
		// Acts only on an effect that exists and whose object is still alive.
		if (mStatusEffectDic.ContainsKey(statusID) && mStatusEffectDic[statusID].gameObject) {
			GameObjectUtil.SetGobjActive(mStatusEffectDic[statusID].gameObject, isShow);
		}
	}
#endregion

#region fakefaces
	public void FaceOff(int eyeID, int mouthID) {
		// A face set elsewhere is kept while mIsOverrideFace is set.
		if(mIsOverrideFace) return;
		ChangeEye(eyeID);
		ChangeMouth(mouthID);
	}
	
	private void ChangeEye(int eyeID){
		// The sprite name is the prefix plus the ID, e.g. eye 3 gives "eye_3"; nothing changes
		// without an eyes sprite or when the atlas lacks that name.
		string newLabel = "";
   		switch(eyeID){
   			default:
   				if(mEyesSprite != null){
   					newLabel = csString.UI.strSYSTEM_STRING_DOT_NAME+eyeID;
   				}else{
   					return;
   				}
   				break;
   		}
   		
   		if(mEyesSprite.atlas.GetSprite(newLabel) == null) return;
   		
   		mEyesSprite.spriteName = newLabel;
	}
	
	private void ChangeMouth(int mouthID){
		// Same rule as ChangeEye for the mouth sprite.
		string newLabel="";
		switch(mouthID){
			default:
				if(mMouthSprite != null){
					newLabel = csString.UI.strSYSTEM_STRING_DOT_MOUTH+mouthID;
				}else{
					return;
				}
				break;
		}
		
		if(mMouthSprite.atlas.GetSprite(newLabel) == null) return;
		
		mMouthSprite.spriteName = newLabel;
	}
#endregion
	private void CheckPet(){
		// The pet becomes a looping managed effect attached to this controller, so it sorts,
		// pauses and hides with the character.
		mPet = GameObjectUtil.FindChildGameObjectByName(mBody, csString.UI.strMSG_MECA_CON_PET);
		if(mPet!=null){
			var petEffect = mPet.AddComponent<EffectItem>();
			petEffect.Init(true);
			petEffect.mSyncOrderWithPos = true;
			petEffect.mWorldTransform = mWorldTransform;
			Attach(petEffect);
			petEffect.mIsLoop = true;
			AddManageEffect(petEffect);
		}
	}

	/// <summary>
	/// The battle settles this character's hit once its animation ends; the running check takes
	/// the place of the one that started it, so a newer hit still stops it.
	/// </summary>
	public void onHit(byte idx) {
		BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].onHitCheck = CoroutineManager.StartCoroutineEx(BattleHit.checkHitEnd(idx), false);
	}

	/// <summary> The battle settles this character's fall once no attack on it is running. </summary>
	public void onDown(byte idx) {
		CoroutineManager.StartCoroutineEx(BattleHit.checkDownEnd(idx), false);
	}

	public GameObject rootObj;			// the model root (this controller's object)
	public TCoroutineCall delayCall;	// the call waiting for the current animation to end

	private void SetWeaponL(int modelID) {
		SetWeapon(ref mWeaponObjL, mWeaponAnchorL, modelID);
	}

	private void SetWeaponR(int modelID) {
		SetWeapon(ref mWeaponObjR, mWeaponAnchorR, modelID);
	}

	/// <summary>
	/// Replaces the weapon model held at anchor with a copy of the loaded one (MMS.SetWeapon).
	/// </summary>
	private void SetWeapon(ref GameObject weaponObj, GameObject anchor, int modelID) {
		// The old model is destroyed even when the anchor is missing, which leaves the slot empty.
		if (weaponObj) GameObject.Destroy(weaponObj);
		weaponObj = null;
		if (anchor == null) return;

		MonoSingleton<MMS>.Inst.SetWeapon(ref weaponObj, modelID);
		if (weaponObj == null) return;

		// The copy sits exactly on the anchor and takes its layer so it renders with the body.
		weaponObj.transform.parent = anchor.transform;
		weaponObj.transform.localPosition = Vector3.zero;
		weaponObj.transform.localRotation = Quaternion.identity;
		weaponObj.transform.localScale = Vector3.one;
		weaponObj.layer = anchor.layer;
	}

	/// <summary>
	/// Moves the widgets of one weapon (WEAPON_INDEX) by depth over their own depth; 0 puts them back.
	/// </summary>
	public void SetWeaponDepth(int weaponIdx, int depth) {
		// Applies only the change from the last offset: 0 to 10 adds 10, then 4 subtracts 6, then
		// 0 subtracts 4, restoring the original. Inactive children are included.
		GameObject weaponObj = (weaponIdx == WEAPON_INDEX.LEFT) ? mWeaponObjL : mWeaponObjR;
		int lastDepth = (weaponIdx == WEAPON_INDEX.LEFT) ? mWeaponDepthL : mWeaponDepthR;
		if (weaponObj != null) {
			foreach (UIWidget widget in weaponObj.GetComponentsInChildren<UIWidget>(true)) {
				widget.depth += depth - lastDepth;
			}
		}
		if (weaponIdx == WEAPON_INDEX.LEFT) mWeaponDepthL = depth;
		else mWeaponDepthR = depth;
	}

	/// <summary>
	/// Plays the animation named by aniName (an ESkillAnimation name); false when the model has none.
	/// Play always plays an animation once, so isOnce only documents the caller's intent.
	/// </summary>
	public bool Play(FName aniName, bool isOnce) {
		// True when the animation is current afterward, which also holds when IsRepeatPlay refused
		// a replay of the running one.
		ESkillAnimation animationType;
		if (!System.Enum.TryParse(aniName.name, out animationType) || !IsSkillAnimationDataAvailible(animationType)) {
			return false;
		}
		Play(animationType);
		return mCurrentPlaySkill == animationType;
	}

	public bool CheckAnimationName(string aniName) {
		// Compares against the enum name of the current skill.
		return mCurrentPlaySkill.ToString() == aniName;
	}

	/// <summary>
	/// Goes on from the ready pose to the next attack animation of the chain.
	/// </summary>
	public void Turn2Skill() {
		// At the chain's end nothing plays, but GetNextAtkType has reset the index, so the next
		// call restarts the chain.
		ESkillAnimation next = GetNextAtkType();
		if (next != ESkillAnimation.None) {
			Play(next);
		}
	}

	/// <summary>
	/// Ends a flight at once: the character falls from where it is (see flyEnd).
	/// </summary>
	public void SetFlyEnd() {
		if (!isOnFly) return;
		// Killing the rise first keeps its own flyEnd from starting a second fall.
		if (mFlyTween != null) {
			mFlyTween.Kill();
			mFlyTween = null;
		}
		flyEnd();
	}

	/// <summary>
	/// Shows another player's hit on this model: the HP change (white damage, green heal) and the
	/// status the hit gave.
	/// </summary>
	public void effectDamageAndStatus(uint playerID, int hpChange, ushort buffID) {
		if (hpChange != 0) {
			// Negative changes are shown as kind 1 and others as kind 2, with the magnitude; the
			// status effect is shown in any case.
			MonoSingleton<UI_Battle>.Inst.UIport_DamageNumber_Control(mStandIdx, (hpChange < 0) ? 1 : 2, Mathf.Abs(hpChange), 0);
		}
		ShowStatusEffect(buffID, true);
	}

	/// <summary>
	/// How far the skill object now playing has come, from 0 to 1; 1 when none plays.
	/// </summary>
	public float skillProgress {
		get {
			// E.g. 0.5 s into a predicted 2 s gives 0.25; a missing object or a zero prediction
			// gives 1.
			if (mSkillObject == null || mSkillObject.PredictTime <= 0f) return 1f;
			return Mathf.Clamp01(mSkillObject.currentTimer / mSkillObject.PredictTime);
		}
	}

	private enum LogLevel : int{
		AlwaysLog = 1,
		DebugLog = 2,
	}
	private void Log(string msg, LogLevel level, int type = 0)
	{
		// Writes only for levels at or below DEBUG_LEVEL, prefixed with the object name and stand
		// index.
		if ( (byte)level <= DEBUG_LEVEL)
			Debug.Log("[MecanimController] " + base.name + " : " + StandPosIdx + " " + msg);
	}
}

/// <summary> The two weapon slots of SetWeaponDepth. </summary>
public static class WEAPON_INDEX
{
	public const int LEFT = 0;
	public const int RIGHT = 1;
}

/// <summary> An animation name (an ESkillAnimation name), as BattleConst.ANI_DEAD. </summary>
public struct FName
{
	public string name;

	public FName(string name)
	{
		this.name = name;
	}
}

/// <summary>
/// A call made once the owner's current animation is over, order frames later, so calls made in
/// one loop run in that loop's order. The call may hold the target's pose through IsPause (its
/// clips stop where they are; its moves, such as the enemies leaving after a win, still run).
/// </summary>
public class TCoroutineCall
{
	private MecanimController mTarget;
	private bool mIsPause;

	public TCoroutineCall(MecanimController owner, Func<MecanimController> getTarget, int order, Action<TCoroutineCall> call)
	{
		// The target is resolved once here and the wait starts at once.
		mTarget = getTarget();
		CoroutineManager.StartCoroutineEx(Run(owner, order, call), false);
	}

	public bool IsPause
	{
		get { return mIsPause; }
		set
		{
			// Pausing sets the target's master animation speed to 0 and resuming to 1;
			// PlayAnimationClip and PauseOff apply it.
			mIsPause = value;
			if (mTarget == null) return;
			mTarget.mMasterAnimationSpeed = value ? 0 : 1;
		}
	}

	private System.Collections.IEnumerator Run(MecanimController owner, int order, Action<TCoroutineCall> call)
	{
		// Waits at least one frame, then until the owner stops playing or is destroyed; a
		// destroyed owner compares equal to null.
		do
		{
			yield return null;
		}
		while (owner != null && owner.IsPlaying());

		// Then waits order more frames, so a call with order 2 runs two frames after one with
		// order 0.
		for (int i = 0; i < order; i++)
			yield return null;

		// A newer call on the same owner replaces this one.
		if (owner != null && owner.delayCall == this && call != null)
			call(this);
	}
}

/// <summary> Child names of the character prefabs and the effects MecanimController uses. </summary>
public static class csString
{
	public static class UI
	{
		public const string strMSG_MECA_CONTRA_HP_DATA = "HpData";
		public const string strMECA_CON_SHADOW_ART = "ShadowArt";
		public const string strMECA_CON_SHADOW_CODE = "ShadowCode";
		public const string strMSG_MECA_CON_HIT_POS = "HitPos";
		public const string strMSG_MECA_CON_FRONT_POS = "FrontPos";
		public const string strMSG_MECA_CONTRA_STATUS_TRANSFORM = "StatusTransform";
		public const string strMSG_LOCSKIN_WEAPON_ANCHOR = "WeaponAnchor{0}";
		public const string strMSG_LOCSKIN_HAND_ANCHOR = "HandAnchor{0}";
		public const string strMSG_LOCSKIN_TOP = "Top";
		public const string strMSG_MECA_CON_EYES_NAME = "Eyes";
		public const string strMSG_MECA_CON_MOUTH_NAME = "Mouth";
		public const string strMSG_MECA_CON_PET = "Pet";
		public const string EMPTY_GAME_OBJECT_NAME = "Empty";
		public const string strSYSTEM_STRING_DOT_NAME = "eye_";
		public const string strSYSTEM_STRING_DOT_MOUTH = "mouth_";
		/// <summary>
		/// Effect names come from BattleConst.
		/// </summary>
		public const string strFLY_START = BattleConst.EFFECT_FLY;
		public const string strBIND_COMMON = BattleConst.EFFECT_FREEZE;
		public const string strBLEED_COMMON = BattleConst.EFFECT_BURN;
		public const string strDEEPBLEED_COMMON = BattleConst.EFFECT_WEAKEN;
		public const string strPOISION_COMMON = BattleConst.EFFECT_CONTROL;
		public const string strWITHER_COMMON = BattleConst.EFFECT_FRIGHTEN;
		public const string strDUST_COMMON = BattleConst.EFFECT_PARALYSE;
	}
}
