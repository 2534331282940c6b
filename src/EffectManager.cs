/*
 * Spawns particle effect prefabs under a parent transform and keeps a small set of reusable touch
 * and drag effects. Each PlayEft resolves an effect name through GFunction.GetParticleEffName and
 * checks MMS for an already loaded object. On a hit the effect is built at once. On a miss, every
 * overload except the one returning EffectItem hands off to a LoadAndPlayEffect variant: it asks
 * RMS to load the object, stores it with MMS.SetParticle, then builds the effect the same way in
 * the load callback. PlayEftEx uses RMSPreLoadMgr as its cache instead of MMS. The touch and drag
 * effects are created once by LoadTouchEffect, kept across scene loads, and shown or hidden
 * through the static fields, so LoadTouchEffect must run before PlayTouchEft or PlayDragEft can
 * show anything.
 */
using UnityEngine;
using System.Collections;



public class EffectManager
{
	#region Status
	/// <summary>
	/// Handle of the delayed hide started by StopDragEft; PlayDragEft stops it, so a drag that
	/// resumes within the delay keeps the drag effect visible.
	/// </summary>
	private static CoroutineManager.CoroutineEx    mOnDragEnd;
	/// <summary>
	/// Touch effect instances filled by LoadTouchEffect and reused in turn by PlayTouchEft;
	/// LoadTouchEffect writes GConst.TOUCH_EFT_NUM slots, so that count must not exceed the array
	/// length of 4.
	/// </summary>
	private static GameObject[]     mTouchEftAy = new GameObject[4];
	private static GameObject       mDragEft    = null;
	/// <summary>
	/// Slot PlayTouchEft uses next; it wraps to 0 once it reaches the array length.
	/// </summary>
	private static int              mCurTouchEftIdx = 0;
	
	
	#endregion
	
	
	#region Play effect on background.

	#region PlayEft 
	/// <summary>
	/// Forwards with zero rotation and second offset, no skill data and the AtkEff layer; the int
	/// sort order goes into the iPosY slot as a float.
	/// </summary>
	public static void PlayEft( int iEffId, Transform iParent, Vector3 iOffset,  bool iFlip, int iSortOrder )
	{
		PlayEft( iEffId, 0, iParent, iOffset, Vector3.zero, Vector3.zero, iFlip, 0, null, (float)iSortOrder, false, string.Empty, Vector3.zero, 0, ERenderLayer.AtkEff );
	}
	
	
	/// <summary>
	/// Passes skill id 0, so the effect gets no EffectInfo.
	/// </summary>
	public static void PlayEft( int iEffId, Transform iParent, Vector3 iOffset, Vector3 iRot, Vector3 iOffset2, bool iFlip, float iPosY, ERenderLayer rLayer)
	{
		PlayEft( iEffId, 0, iParent, iOffset,iRot,  iOffset2, iFlip, 0, null, iPosY, false, string.Empty, Vector3.zero, 0, rLayer);
	}

	/// <summary>
	/// Id-based core: the effect appears now when MMS already holds the object, otherwise only
	/// after LoadAndPlayEffect finishes loading; the caller gets nothing back in either case.
	/// </summary>
	static void PlayEft( int iEffId, ushort iSkillId, Transform iParent, Vector3 iOffset, Vector3 iRot, Vector3 iOffset2, bool iFlip, byte iSourceIdx, System.Collections.Generic.List<byte> iTargetIdx, float iPosY, bool iIsFatalSkill, string onHitEffect, Vector3 onHitEfRot, int onHitSound, ERenderLayer rLayer = ERenderLayer.AtkEff)
	{
		string effectName	= GFunction.GetParticleEffName( iEffId );
		
		UnityEngine.Object obj	= MonoSingleton<MMS>.Inst.GetResObj( effectName );
		if( obj != null )
		{			
			GameObject effGobj  = Object.Instantiate( obj ) as GameObject;
			EffectItem effItem  = effGobj.AddComponent<EffectItem>();
			effItem.Init(true);
			effItem.mSyncOrderWithPos = true;
			// The render layer's enum value becomes the effect's base sort order offset.
			effItem.mSortOrderOffset = (int)rLayer;
			effItem.mWorldTransform = null;
			
			// The parent is set first, and then local scale and position are reset so the object
			// sits at the parent origin; the requested offset goes through
			// EffectItem.PositionLocal rather than the transform.
			effGobj.transform.parent = iParent;
			effGobj.transform.localScale = Vector3.one;
			effGobj.transform.localPosition = Vector3.zero;
			if( iFlip ) 
			{	// Fip
				// Only iOffset is mirrored, not iOffset2: iOffset (1,2,0) and iOffset2 (0.5,0,0)
				// with flip give (-1,2,0)+(0.5,0,0) = (-0.5,2,0).
				iOffset.x = -iOffset.x;
				effItem.PositionLocal	= iOffset + iOffset2;
				
				// Rotation flip 시 단순히 enemy 방향으로만 적용됨.
				iRot.y = Mathf.Abs(iRot.y) + 180f;
				effGobj.transform.localRotation = Quaternion.Euler(iRot);
			}
			else
			{	// No flip
				effItem.PositionLocal	= iOffset + iOffset2;
				effGobj.transform.localRotation = Quaternion.Euler(iRot);
			}
			
			if( iSkillId != 0 ) {
				// Convert.ToUInt16 throws OverflowException for an onHitSound outside 0 to 65535;
				// the on-hit start position is always zero and the last argument is always 0 here.
				effGobj.AddComponent< EffectInfo >().SetEffectInfo( iSkillId, iSourceIdx, iTargetIdx, iIsFatalSkill, System.Convert.ToUInt16( onHitSound ), onHitEffect, Vector3.zero, onHitEfRot, 0 );
			}
		} 
		else 
		{ 
			LoadAndPlayEffect( effectName, iSkillId, iParent, iOffset, iRot, iOffset2, iFlip, iSourceIdx, iTargetIdx, iPosY, iIsFatalSkill, onHitEffect, onHitEfRot, onHitSound, rLayer );
		}
	}

	/// <summary>
	/// Loads resName through RMS; every argument is captured by the callback and applied when the
	/// load completes, mirroring the synchronous branch of the caller.
	/// </summary>
	static void LoadAndPlayEffect(string resName, ushort iSkillId, Transform iParent, Vector3 iOffset, Vector3 iRot, Vector3 iOffset2, bool iFlip, byte iSourceIdx, System.Collections.Generic.List<byte> iTargetIdx, float iPosY, bool iIsFatalSkill, string onHitEffect, Vector3 onHitEfRot, int onHitSound, ERenderLayer rLayer )
	{
		MonoSingleton<RMS>.Inst.LoadEx( resName, delegate( UnityEngine.Object obj ) 
		{
			GameObject effGobj;
			EffectItem effItem;
			if( obj == null ) 
			{
				// A failed load spawns nothing and caches nothing, so the next call tries to load
				// again.
				return;
			}
			// Caching in MMS lets later calls for the same name take the synchronous path.
			MonoSingleton<MMS>.Inst.SetParticle( resName, obj );
			effGobj  = Object.Instantiate( obj ) as GameObject;
			effItem  = effGobj.AddComponent<EffectItem>();
			effItem.Init(true);
			effItem.mSyncOrderWithPos = true;
			effItem.mSortOrderOffset = (int)rLayer;
			effItem.mWorldTransform = null;
			
			effGobj.transform.parent = iParent;
			effGobj.transform.localScale = Vector3.one;
			effGobj.transform.localPosition = Vector3.zero;
			if( iFlip ) {
				iOffset.x = -iOffset.x;
				effItem.PositionLocal	= iOffset + iOffset2;
				
				// Rotation flip 시 단순히 enemy 방향으로만 적용됨.
				iRot.y = Mathf.Abs(iRot.y) + 180f;
				effGobj.transform.localRotation = Quaternion.Euler(iRot);
			}
			else {
				effItem.PositionLocal	= iOffset + iOffset2;
				effGobj.transform.localRotation = Quaternion.Euler(iRot);
			}
			
			if( iSkillId != 0 )
			{
				effGobj.AddComponent< EffectInfo >().SetEffectInfo( iSkillId, iSourceIdx, iTargetIdx, iIsFatalSkill, System.Convert.ToUInt16( onHitSound ), onHitEffect, Vector3.zero, onHitEfRot, 0 );
			}
		});
	}	// PlayEft







	
	
	/// <summary>
	/// Name-based counterpart of the id overload: no world transform, no realParent, zero rotation,
	/// AtkEff layer.
	/// </summary>
	public static void PlayEft( string iEffName, Transform iParent, Vector3 iOffset,  bool iFlip, int iSortOrder )
	{
		PlayEft( iEffName, 0, iParent, null, null, iOffset, Vector3.zero, Vector3.zero, iFlip, 0, null, (float)iSortOrder, false, string.Empty, Vector3.zero, 0, ERenderLayer.AtkEff );
	}
	
	
	public static void PlayEft( string iEffName, Transform iParent, Vector3 iOffset, Vector3 iRot, Vector3 iOffset2, bool iFlip, float iPosY, ERenderLayer rLayer )
	{
		PlayEft( iEffName, 0, iParent, null, null, iOffset,iRot,  iOffset2, iFlip, 0, null, iPosY, false, string.Empty, Vector3.zero, 0, rLayer );
	}
	
	/// <summary>
	/// Same as above, but also sets the effect's world transform and attaches it to realParent.
	/// </summary>
	public static void PlayEft( string iEffName, Transform iParent, Transform world, WorldObject2D realParent, Vector3 iOffset, Vector3 iRot, Vector3 iOffset2, bool iFlip, float iPosY, ERenderLayer rLayer )
	{
		PlayEft( iEffName, 0, iParent, world, realParent, iOffset,iRot,  iOffset2, iFlip, 0, null, iPosY, false, string.Empty, Vector3.zero, 0, rLayer );
	}
	
	/// <summary>
	/// Builds a looping effect with no offset or rotation and returns its EffectItem. Unlike the
	/// other overloads it never loads: it returns null when MMS does not already hold the object,
	/// so callers must check the result.
	/// </summary>
	public static EffectItem PlayEft( string iEffName, Transform iParent, Transform world, WorldObject2D realParent, ERenderLayer rLayer )
	{
		string effectName	= GFunction.GetParticleEffName( iEffName );
		
		UnityEngine.Object obj	= MonoSingleton<MMS>.Inst.GetResObj( effectName );
		if( obj != null )
		{					
			GameObject effGobj  = Object.Instantiate( obj ) as GameObject;
			EffectItem effItem  = effGobj.AddComponent<EffectItem>();
			effItem.Init(true);
			effItem.mSyncOrderWithPos = true;
			effItem.mSortOrderOffset = (int)rLayer;	
			// Only this overload marks the effect as looping.
			effItem.mIsLoop = true;
			effItem.mWorldTransform = world;
			
			// UnityEngine.Object's bool conversion is false for null and for destroyed objects, so
			// a missing realParent is skipped.
			if( realParent  )
				realParent.Attach( effItem );
				
			effGobj.transform.parent 		= iParent;
			effGobj.transform.localScale 	= Vector3.one;
			effGobj.transform.localPosition = Vector3.zero;
			effGobj.transform.localRotation = Quaternion.identity;
			effItem.PositionLocal			= effGobj.transform.localPosition;
			
			return effItem;
		
		} else { 
			return null;
		}
	}
	
	/// <summary>
	/// Name-based core; realParent.Attach runs before the transform is reparented to iParent.
	/// </summary>
	static void PlayEft( string iEffName, ushort iSkillId, Transform iParent, Transform world, WorldObject2D realParent, Vector3 iOffset, Vector3 iRot, Vector3 iOffset2, bool iFlip, byte iSourceIdx, System.Collections.Generic.List<byte> iTargetIdx, float iPosY, bool iIsFatalSkill, string onHitEffect, Vector3 onHitEfRot, int onHitSound, ERenderLayer rLayer = ERenderLayer.AtkEff)
	{
		string effectName	= GFunction.GetParticleEffName( iEffName );
		
		UnityEngine.Object obj	= MonoSingleton<MMS>.Inst.GetResObj( effectName );
		if( obj != null )
		{
			GameObject effGobj  = Object.Instantiate( obj ) as GameObject;
			EffectItem effItem  = effGobj.AddComponent<EffectItem>();
			effItem.Init(true);
			effItem.mSyncOrderWithPos = true;
			effItem.mSortOrderOffset = (int)rLayer;	
			effItem.mWorldTransform = world;
			
			if( realParent  )
				realParent.Attach( effItem );
			
			effGobj.transform.parent = iParent;
			effGobj.transform.localScale = Vector3.one;
			effGobj.transform.localPosition = Vector3.zero;
			if( iFlip ) {
				iOffset.x = -iOffset.x;
				effItem.PositionLocal	= iOffset + iOffset2;
				
				// Rotation flip 시 단순히 enemy 방향으로만 적용됨.
				iRot.y = Mathf.Abs(iRot.y) + 180f;
				effGobj.transform.localRotation = Quaternion.Euler(iRot);
			}
			else {
				effItem.PositionLocal	= iOffset + iOffset2;
				effGobj.transform.localRotation = Quaternion.Euler(iRot);
			}
			
			if( iSkillId != 0 )
			{
				effGobj.AddComponent< EffectInfo >().SetEffectInfo( iSkillId, iSourceIdx, iTargetIdx, iIsFatalSkill, System.Convert.ToUInt16( onHitSound ), onHitEffect, Vector3.zero, onHitEfRot, 0 );
			}
		} else { 
			// On a miss the loader builds the effect the same way once the load finishes, applying
			// the offsets, flip and skill data given here.
			LoadAndPlayEffect( effectName, iSkillId, iParent, world, realParent, iOffset, iRot, iOffset2, iFlip, iSourceIdx, iTargetIdx, iPosY, iIsFatalSkill, onHitEffect, onHitEfRot, onHitSound, rLayer );
		}
	}

	/// <summary>
	/// Same as the id-based loader, plus the world transform and realParent attachment.
	/// </summary>
	static void LoadAndPlayEffect( string resName, ushort iSkillId, Transform iParent, Transform world, WorldObject2D realParent, Vector3 iOffset, Vector3 iRot, Vector3 iOffset2, bool iFlip, byte iSourceIdx, System.Collections.Generic.List<byte> iTargetIdx, float iPosY, bool iIsFatalSkill, string onHitEffect, Vector3 onHitEfRot, int onHitSound, ERenderLayer rLayer )
	{
		MonoSingleton<RMS>.Inst.LoadEx( resName, delegate( UnityEngine.Object obj ) 
		{
			if( obj == null )
				return;
			MonoSingleton<MMS>.Inst.SetParticle( resName, obj );
			
			GameObject effGobj  = Object.Instantiate( obj ) as GameObject;
			EffectItem effItem  = effGobj.AddComponent<EffectItem>();
			effItem.Init(true);
			effItem.mSyncOrderWithPos = true;
			effItem.mSortOrderOffset = (int)rLayer;	
			effItem.mWorldTransform = world;
			
			if( realParent  )
				realParent.Attach( effItem );
			
			effGobj.transform.parent = iParent;
			effGobj.transform.localScale = Vector3.one;
			effGobj.transform.localPosition = Vector3.zero;
			if( iFlip ) {
				iOffset.x = -iOffset.x;
				effItem.PositionLocal	= iOffset + iOffset2;
				
				// Rotation flip 시 단순히 enemy 방향으로만 적용됨.
				iRot.y = Mathf.Abs(iRot.y) + 180f;
				effGobj.transform.localRotation = Quaternion.Euler(iRot);
			}
			else {
				effItem.PositionLocal	= iOffset + iOffset2;
				effGobj.transform.localRotation = Quaternion.Euler(iRot);
			}
			
			if( iSkillId != 0 )
			{
				effGobj.AddComponent< EffectInfo >().SetEffectInfo( iSkillId, iSourceIdx, iTargetIdx, iIsFatalSkill, System.Convert.ToUInt16( onHitSound ), onHitEffect, Vector3.zero, onHitEfRot, 0 );
			}
			
		});
	}	// PlayEft
	
	
	
	
	#endregion //PlayEft
	
	/// <summary>
	/// Playeft.
	/// </summary>
	/// <param name="iInfo">I info.</param> 
	public static void PlayEft( TEffectPlayInfo iInfo )
	{
		// Builds an effect entirely from a TEffectPlayInfo; a cache miss goes to
		// LoadAndPlayEffect(TEffectPlayInfo), which repeats these steps after loading.
		string effectName   = GFunction.GetParticleEffName( iInfo.effectName );
		
		UnityEngine.Object obj  = MonoSingleton<MMS>.Inst.GetResObj( effectName );
		if( obj != null )
		{			
			GameObject effGobj    = Object.Instantiate( obj ) as GameObject;
			EffectItem effItem    = effGobj.AddComponent<EffectItem>();
			effItem.Init( iInfo.isAddPanel );
			// lifeTime can only shorten the timeout Init set: if Init leaves 5, a lifeTime of 2
			// gives 2 and a lifeTime of 10 keeps 5.
			effItem.mTimeOutTime = Mathf.Min( iInfo.lifeTime, effItem.mTimeOutTime );
			effItem.mSyncOrderWithPos   = iInfo.SyncOrder;
			// Adds sortOffset to the layer value; for example, a layer value of 100 and an offset
			// of 3 give 103.
			effItem.mSortOrderOffset    = (int)iInfo.rLayer + iInfo.sortOffset;			
			effItem.mWorldTransform     = iInfo.world;
			
			// A scale of 0 or less keeps the default scale, and a speed of exactly 0 keeps the
			// default speed.
			if( iInfo.scale > 0.0f ) {
				effItem.SetScale( iInfo.scale );
			}
			
			if( iInfo.speed != 0.0f ) {
				effItem.SetSpeed( iInfo.speed );
			}
			if( iInfo.realParent ) iInfo.realParent.Attach( effItem );
			
			effGobj.transform.parent    = iInfo.parent;
			// startScale is used as-is, so a zero vector leaves the effect with zero scale.
			effGobj.transform.localScale    = iInfo.startScale;
			effGobj.transform.localPosition = Vector3.zero;
			// No flip is applied on this path; startPos and startRot must already be mirrored,
			// which GetFlipPosition and GetFlipRotation produce in the same way as the other
			// overloads.
			effItem.PositionLocal				= iInfo.startPos;
			effGobj.transform.localRotation = Quaternion.Euler( iInfo.startRot );
			
			if( iInfo.skillId != 0 ) {
				effGobj.AddComponent< EffectInfo >().SetEffectInfo( iInfo.skillId, iInfo.sourceIdx, iInfo.targetIdxList, iInfo.isFatalSkill, System.Convert.ToUInt16( iInfo.onHitSoundId ), iInfo.onHitEffectName, iInfo.onHitEffectStartPos, iInfo.onHitEffectStartRot, iInfo.freezeTime );
			}
			
			if( iInfo.managerMecanim != null )
				iInfo.managerMecanim.AddManageEffect( effItem );
			
			// posMoveType 1 moves the effect to endPos, 2 jumps it there with jumpHeight, and any
			// other value leaves it where it was placed.
			int posMoveType = iInfo.posMoveType;
			
			if( posMoveType == 1 ) {                        
				effItem.MoveTo( new TMoveTo( iInfo.endPos, iInfo.posEaseTime ), iInfo.posEaseType, true );                     
			} 
			else if( posMoveType == 2 ) {
				effItem.JumpTo( new TMoveTo( iInfo.endPos, iInfo.posEaseTime ), iInfo.jumpHeight, iInfo.posEaseType );
			}
		
		} else { 
			LoadAndPlayEffect( iInfo );
		}
	}	//PlayEft
	
	/// <summary>
	/// Holds the resolved resource name and the play info together so the load callback can read
	/// both.
	/// </summary>
	class LocationInfo
	{
		public string		resname;
		public TEffectPlayInfo iInfo;
	}
	
	/// <summary>
	/// Playeft.
	/// </summary>
	/// <param name="iInfo">I info.</param>
	static void LoadAndPlayEffect( TEffectPlayInfo iInfo )
	{
		LocationInfo info = new LocationInfo();
		info.iInfo   = iInfo;
		// The name is resolved again from iInfo.effectName, so callers pass the raw name, not the
		// resolved one.
		info.resname = GFunction.GetParticleEffName( info.iInfo.effectName );
		
		MonoSingleton<RMS>.Inst.LoadEx( info.resname, delegate( UnityEngine.Object obj ) 
		{
			if (obj == null)
				return;
			// Cached in MMS so later PlayEft(TEffectPlayInfo) calls for this effect build
			// synchronously.
			MonoSingleton<MMS>.Inst.SetParticle( info.resname, obj );
			
			GameObject effGobj    = Object.Instantiate( obj ) as GameObject;
			EffectItem effItem    = effGobj.AddComponent<EffectItem>();
			effItem.Init( info.iInfo.isAddPanel );
			effItem.mTimeOutTime = Mathf.Min( info.iInfo.lifeTime, effItem.mTimeOutTime );			
			effItem.mSyncOrderWithPos   = info.iInfo.SyncOrder;
			effItem.mSortOrderOffset    = (int)info.iInfo.rLayer + info.iInfo.sortOffset;			
			effItem.mWorldTransform     = info.iInfo.world;
			
			if( info.iInfo.scale > 0.0f ) {
				effItem.SetScale( info.iInfo.scale );
			}
			
			if( info.iInfo.speed != 0.0f ) {
				effItem.SetSpeed( info.iInfo.speed );
			}
			if( info.iInfo.realParent ) info.iInfo.realParent.Attach( effItem );
			
			effGobj.transform.parent    = info.iInfo.parent;
			effGobj.transform.localScale    = info.iInfo.startScale;
			effGobj.transform.localPosition = Vector3.zero;
			effItem.PositionLocal				= info.iInfo.startPos;
			effGobj.transform.localRotation = Quaternion.Euler( info.iInfo.startRot );
			
			if( info.iInfo.skillId != 0 ) {
				effGobj.AddComponent< EffectInfo >().SetEffectInfo( info.iInfo.skillId, info.iInfo.sourceIdx, info.iInfo.targetIdxList, info.iInfo.isFatalSkill, System.Convert.ToUInt16( info.iInfo.onHitSoundId ), info.iInfo.onHitEffectName, info.iInfo.onHitEffectStartPos, info.iInfo.onHitEffectStartRot, info.iInfo.freezeTime );
			}
			
			if( info.iInfo.managerMecanim != null )
				info.iInfo.managerMecanim.AddManageEffect( effItem );
			
			int posMoveType = info.iInfo.posMoveType;
			
			if( posMoveType == 1 ) {                        
				effItem.MoveTo( new TMoveTo( info.iInfo.endPos, info.iInfo.posEaseTime ), info.iInfo.posEaseType, true );                     
			} 
			else if( posMoveType == 2 ) {
				effItem.JumpTo( new TMoveTo( info.iInfo.endPos, info.iInfo.posEaseTime ), info.iInfo.jumpHeight, info.iInfo.posEaseType );
			}
		});
	}	
	
	
	/// <summary>
	/// Playeffect.
	/// </summary>
	/// <param name="effId">Eff.</param>
	/// <param name="gObj">G object.</param>
	/// <param name="offSetX">Off set x.</param>	
	public static void PlayEft( int effId, GameObject gObj, float offSetX = 0f, float offSetY = 0f, System.Action<float> callBack = null )
	{
		// Resolves the id to a name and forwards; PlayEftEx itself expects an already resolved
		// name.
		string effectName  = GFunction.GetParticleEffName( effId );
		PlayEftEx( effectName, gObj, offSetX, offSetY, callBack ); 
	}
	
	/// <summary>
	/// Playeffect String.
	/// </summary>
	/// <param name="effID">Eff ID.</param>
	/// <param name="gObj">G object.</param>
	/// <param name="offSetX">Off set x.</param>
	public static void PlayEft( string effID, GameObject gObj, float offSetX = 0f, float offSetY = 0f, System.Action<float> callBack = null )
	{
		string effectName   = GFunction.GetParticleEffName( effID );
		PlayEftEx( effectName, gObj, offSetX, offSetY, callBack );
	}
	
	/// <summary>
	/// Bundles PlayEftEx's arguments for the callback that may run after an asynchronous load.
	/// </summary>
	class EftExInfo
	{
		public string       eftName;
		public GameObject   gObj;
		public float        offSetX;
		public float        offSetY;
		public System.Action<float> callBack;
	}
	
	/// <summary>
	/// Playeffect Ex
	/// </summary>
	/// <param name="eftName">Eft name.</param>
	/// <param name="gObj">G object.</param>
	/// <param name="offSetX">Off set x.</param>
	public static void PlayEftEx( string eftName, GameObject gObj, float offSetX = 0f, float offSetY = 0f, System.Action<float> callBack = null)
	{   
		EftExInfo info = new EftExInfo();
		info.eftName    = eftName;
		info.gObj       = gObj;
		info.offSetX    = offSetX;
		info.offSetY    = offSetY;
		info.callBack   = callBack;
		
		// Looks in RMSPreLoadMgr rather than MMS; on a hit the same callback runs synchronously,
		// on a miss it runs when RMS finishes loading.
		UnityEngine.Object obj	= RMSPreLoadMgr.GetResObj( info.eftName );
		EndEvent lCallBack = (UnityEngine.Object srcObj) => {
			// Runs on both paths, so an object that came from RMSPreLoadMgr is passed to AddResObj
			// again.
			RMSPreLoadMgr.AddResObj(info.eftName, srcObj);
			GameObject effGobj = Object.Instantiate( srcObj ) as  GameObject;
			
			EffectItem effItem = effGobj.AddComponent<EffectItem>();
			effItem.Init( true );
			
			// info.gObj must still exist when the callback runs, which on the load path may be
			// later than this call.
			effGobj.transform.parent        = info.gObj.transform;
			
			effGobj.transform.localPosition     = new Vector3( info.offSetX, info.offSetY, 0f );
			effGobj.transform.localEulerAngles  = Vector3.zero;
			effGobj.transform.localScale        = Vector3.one;
			// The callback gets the duration of the ParticleSystem on the root object only; if the
			// root has none, callBack is never invoked.
			ParticleSystem ps = effGobj.GetComponent< ParticleSystem >();
			if (ps != null)
			{
				if (info.callBack != null)
				{
					info.callBack(ps.duration);
				}

			}
			
		};
		if (obj != null)
		{
			lCallBack(obj);
		}
		else
		{
			MonoSingleton<RMS>.Inst.LoadEx( info.eftName, lCallBack);
		}
		
	}
	
	/// <summary>
	/// Loads the touch and drag effects once at start; they stay hidden until a touch shows them.
	/// </summary>
	public static void LoadTouchEffect()
	{
		// Synchronous Resources.Load; all touch slots share one loaded object.
		Object touchObj = Resources.Load(GConst.EFFECT_PATH + GConst.TOUCH_EFT_FILENAME);
		for (int i = 0; i < GConst.TOUCH_EFT_NUM; i++)
		{
			mTouchEftAy[i] = CreateTouchEft(touchObj);
		}
		mDragEft = CreateTouchEft(Resources.Load(GConst.EFFECT_PATH + GConst.DRAG_EFT_FILENAME));
	}

	/// <summary>
	/// Returns null for a null resource, which leaves that touch slot or the drag effect empty;
	/// otherwise the instance survives scene loads and starts inactive.
	/// </summary>
	static GameObject CreateTouchEft(Object obj)
	{
		if (obj == null)
		{
			return null;
		}
		GameObject eftObj = Object.Instantiate(obj) as GameObject;
		Object.DontDestroyOnLoad(eftObj);
		GameObjectUtil.SetGobjActive(eftObj, false);
		return eftObj;
	}

	public static void PlayTouchEft(Vector3 wPos)
	{
		// Wraps the round-robin index: with 4 slots the effects are used in the order 0, 1, 2, 3,
		// 0.
		if (mCurTouchEftIdx >= mTouchEftAy.Length )
		{       
			mCurTouchEftIdx = 0;
		}
		
		// The index advances only when the slot holds an instance; an empty slot shows nothing.
		if (mTouchEftAy[mCurTouchEftIdx] )   //혹시인스턴스가 없는경우도있을수있으니
		{
			// The drag effect is hidden, and the touch effect is turned off, moved, and turned on
			// again, so it is re-enabled at the new position even if it was still active.
			GameObjectUtil.SetGobjActive(mDragEft, false);
			GameObjectUtil.SetGobjActive(mTouchEftAy[mCurTouchEftIdx], false);          
			// z is forced to 0 whatever the input position.
			mTouchEftAy[mCurTouchEftIdx].transform.position = new Vector3(wPos.x, wPos.y, 0.0f);         
			GameObjectUtil.SetGobjActive(mTouchEftAy[mCurTouchEftIdx], true);           
			mCurTouchEftIdx++;
		} 
	}
	
	public static void PlayDragEft(Vector3 wPos)
	{
		if (mDragEft)
		{
			// Cancels a pending delayed hide before showing the drag effect, so the hide cannot
			// fire during the new drag.
			CoroutineManager.StopCustomCoroutineEx(mOnDragEnd );
			GameObjectUtil.SetGobjActive(mDragEft, true);
			mDragEft.transform.position = new Vector3(wPos.x, wPos.y, 0.0f);
		}
	}
	
	public static void StopDragEft()
	{
		// Hides the drag effect 0.3 seconds later; the handle is kept so PlayDragEft can cancel
		// it.
		mOnDragEnd = CoroutineManager.StartCoroutineEx( FadeDragEft(0.3f), true );        
	}
	
	public static IEnumerator FadeDragEft( float fSecs )
	{       
		yield return new WaitForSeconds( fSecs );
		// The object may have been destroyed during the wait, hence the existence check.
		if (mDragEft )
			GameObjectUtil.SetGobjActive(mDragEft, false);
	}

	public static void EndEft(int effId , GameObject gObj)
	{
		if (gObj != null)
		{
			
			// Unity appends "(Clone)" to instantiated object names, so only effects spawned under
			// this default name are found; just the first match is destroyed.
			string effName = GFunction.GetParticleEffName( effId ) + "(Clone)";
			GameObject fObj = GameObjectUtil.FindChildGameObjectByName(gObj, effName);
			if (fObj != null)
			{
				Object.Destroy(fObj);
			}
		}
	}

	public static bool IsEftPlaying (int effId , GameObject gObj)
	{
		if (gObj != null)
		{
			
			// Same name lookup as EndEft; a match means the effect is still a child of gObj.
			string effName = GFunction.GetParticleEffName( effId ) + "(Clone)";
			GameObject fObj = GameObjectUtil.FindChildGameObjectByName(gObj, effName);
			if (fObj != null)
				return true;
		}
		return false;
	}
	
	#endregion
	
	#region Utility
	/// <summary>
	/// Mirrors only the relative part on flip: absolute (2,0,0), relative (1,1,0) and flip give
	/// (2,0,0)+(-1,1,0) = (1,1,0).
	/// </summary>
	public static Vector3 GetFlipPosition( Vector3 iAbsoluteOffset, Vector3 iRelativeOffset, bool iFlip )
	{
		if( iFlip ) {
			iRelativeOffset.x = -iRelativeOffset.x;
		}
		return iAbsoluteOffset + iRelativeOffset;
	}
		
	
	/// <summary>
	/// Same rotation rule as the flip branches of PlayEft: a y of 30 or -30 both become 210, so the
	/// sign of y is lost.
	/// </summary>
	public static Vector3 GetFlipRotation( Vector3 iRotation, bool iFlip )
	{
		if( iFlip ) {
			// Rotation flip 시 단순히 enemy 방향으로만 적용됨.
			iRotation.y = Mathf.Abs( iRotation.y ) + 180f;
		}		
		return iRotation;
	}
	#endregion
}
