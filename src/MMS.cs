/*
 * Caches the character models, weapons, animation clips and particle effects used by battle and
 * preview scenes, and builds animated model instances from that cache. Every loaded resource lives
 * in mSourceDataDic under its resource name, with a load state and the loaded object, while
 * per-kind name lists record which names PartialRelease and the Clear methods may delete. The
 * asynchronous path has two steps: the PreLoad*Async methods only queue names, then
 * WaitPreLoadAsync sorts the queue by bundle path, starts every load and polls until the shared
 * counter mNeeded reaches zero. The coroutine path (LoadModel, LoadSimpleModel and the PreLoad
 * coroutines) loads each missing dependency in turn through LoadSourceDataSync, then
 * InitNewInGameModel instantiates the cached model. InitData loads the motion and skill tables and
 * the two animator controllers that are held in static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MMS : MonoSingleton<MMS>
{
	/// <summary>
	/// IsHuman treats any id below this as human: 59999 gives true, 60000 gives false.
	/// </summary>
	private const ushort CHAR_ID_HUMAN = 60000;
	private const ushort MAX_PARTICLE_ANIMA_NUM = 50;
	/// <summary>
	/// Cap on tracked controllers. RemoveMecanimDicContent deletes every entry at enumeration index
	/// 30 or higher.
	/// </summary>
	private const ushort MAX_MECANIM_WEAPON_NUM = 30;
	
	/// <summary>
	/// Cache keyed by resource name. An entry is created before its load finishes, so its presence
	/// alone does not mean the object is usable; mObjCount is the instance count that DelMecanimObj
	/// decrements.
	/// </summary>
	private Dictionary<string, SourceData> mSourceDataDic;
	/// <summary>
	/// These per-kind lists are appended in load order, so RemoveStringListContent treats their
	/// front entries as the oldest and removes those first.
	/// </summary>
	private List<string>                   mWeaponObjNameList;
	private List<string>                   mParticleObjNameList;
	private List<string>                   mClipObjNameList;
	private List<string>                   mModelObjNameList;
	/// <summary>
	/// Names gathered by the PreLoad*Async methods. SortAndPreLoad starts their loads, and
	/// WaitPreLoadAsync empties the list after the loads complete.
	/// </summary>
	private List<string>                   mLoadQueue;
	/// <summary>
	/// Keyed by the controller's instance id truncated to ushort.
	/// </summary>
	private Dictionary<ushort, MecanimController> mCMControllerDic;
	
	public static readonly Vector3[] POS_FIELD_AY = new Vector3[]
	{
		new Vector3(-170.0f,  150.0f),
		new Vector3(-170.0f,    0.0f),
		new Vector3(-170.0f, -160.0f),
		new Vector3(-270.0f,  170.0f),
		new Vector3(-270.0f,   20.0f),
		new Vector3(-270.0f, -140.0f),
		new Vector3( 170.0f,  150.0f),
		new Vector3( 170.0f,    0.0f),
		new Vector3( 170.0f, -160.0f),
		new Vector3( 270.0f,  170.0f),
		new Vector3( 270.0f,   20.0f),
		new Vector3( 270.0f, -140.0f),
		new Vector3( 220.0f,  160.0f),
		new Vector3( 220.0f,   10.0f),
		new Vector3( 220.0f, -150.0f),
		new Vector3( 170.0f,   75.0f),
		new Vector3( 170.0f,  -80.0f),
		new Vector3( 270.0f,   95.0f),
		new Vector3( 270.0f,  -60.0f),
		new Vector3( 170.0f,    0.0f),
		new Vector3( 270.0f,   20.0f),
		new Vector3( 220.0f,   85.0f),
		new Vector3( 220.0f,  -70.0f),
		new Vector3( 220.0f,   10.0f)
	};
	
	public static readonly Vector3[] POS_BACK_AY = new Vector3[]
	{
		new Vector3(-770.0f, 10),
		new Vector3(-770.0f, 10),
		new Vector3(-770.0f, 10)
	};
	
	/// <summary> Where the shared battle particles are found. </summary>
	public const string E_PATH_DEFAULT = "particle/";

	/// <summary>
	/// Holds the controller most recently built by InitNewInGameModel. Clear resets it.
	/// </summary>
	public static MecanimController mLoadedCtrl    = null;
	/// <summary>
	/// Set by LoadAnimatorController. InitData reloads both controllers when either of them is
	/// null.
	/// </summary>
	public static RuntimeAnimatorController mRunTimeCtrl = null;
	public static RuntimeAnimatorController mParentCtrl = null;

	/// <summary>
	/// Returns the runtime type name, which here is "MMS".
	/// </summary>
	public override string ResName
	{ get { return GetType().ToString(); } }
	
	/// <summary>
	/// Count of outstanding asynchronous loads. SortAndPreLoad sets it to the queue length, each
	/// load callback decrements it, and WaitPreLoadAsync polls it.
	/// </summary>
	public static int mNeeded = 0;

	/// <summary>
	/// Every container field stays null until this runs, so calling any cache method first would
	/// throw.
	/// </summary>
	protected override void Init()
	{
		mSourceDataDic = new Dictionary<string, SourceData>();
		mWeaponObjNameList = new List<string>();
		mParticleObjNameList = new List<string>();
		mClipObjNameList = new List<string>();
		mModelObjNameList = new List<string>();
		mLoadQueue = new List<string>();
		mCMControllerDic = new Dictionary<ushort, MecanimController>();
	}
	
	public static bool IsHuman(int charID)
	{ return charID < CHAR_ID_HUMAN; }
	
	// 載入 drive mecanim controller
	public IEnumerator InitData()
	{
		// A filled motion table means the data was already loaded, so only the animator controllers
		// are reloaded if they were cleared, then one frame is yielded.
		if(GData.mCharAniDataDic.Count > 0)
		{
			if(mRunTimeCtrl == null || mParentCtrl == null)
				yield return LoadAnimatorController();
			yield return 0;
			yield break;
		}

		// The fresh path loads the motion table, then the skill data, then the controllers, in
		// that order. Unlike the early-return branch, it yields no extra frame at the end.
		yield return GData.LoadMotionData();
		yield return GData.DownCharSkillData(null);
		yield return LoadAnimatorController();
	}
	
	// 清除所有物件
	public void Clear()
	{
		// Nulling the static controllers makes the next InitData call reload them.
		mLoadedCtrl = null;
		mRunTimeCtrl = null;
		mParentCtrl = null;
		
		// Controllers are cleared first because ClearMecanimDic decrements counts on cache entries
		// that must still exist. The per-kind clears then delete their listed names, and
		// ClearSourceData removes whatever is left, including models.
		ClearMecanimDic();
		ClearWeaponSource();
		ClearClipSource();
		ClearParticleSource();
		ClearSourceData();
	}

	// 釋放資源和記憶體
	public void Release()
	{
		Clear();
		// The singleton instance is destroyed after its caches are emptied, and a collection is
		// then forced to reclaim what was freed.
		MonoSingleton<MMS>.DestroyInst();
		System.GC.Collect();
	}
	
	// 清除陣列節點
	void RemoveStringListContent(ref List<string> sourceList, int maxCount, int needCount)
	{
		// Acts only when the list is longer than maxCount, and then deletes the first (Count -
		// needCount) names. Example: 40 names with max 30 and need 15 removes 25 and keeps the
		// last 15. Exactly 30 names removes nothing.
		if(sourceList.Count > maxCount)
		{
			// The loop indexes the original list and removes names from a copy, so the indices it
			// reads never shift while entries are deleted.
			List<string> nameList = new List<string>(sourceList);
			int clearNum = sourceList.Count - needCount;
			for(int i = 0; i < clearNum; ++i)
			{
				DelSourceData(sourceList[i]);
				nameList.Remove(sourceList[i]);
			}
			
			sourceList.Clear();
			// The parameter is passed by ref so the caller's field is rebound to the trimmed copy.
			sourceList = nameList;
		}
	}
	
	// 清除陣列節點
	void RemoveMecanimDicContent()
	{
		MecanimController tmpMC;
		if(mCMControllerDic.Count > MAX_MECANIM_WEAPON_NUM)
		{
			int clearIdx = 0;
			// The keys are copied into a list first because DelMecanimObj removes entries from
			// mCMControllerDic, and that cannot happen while the dictionary itself is being
			// enumerated.
			List<ushort> idxList = new List<ushort>();

			// 創建刪除陣列
			foreach(var key in mCMControllerDic.Keys)
			{
				if(!idxList.Contains(key))
					idxList.Add(key);
			}

			// 最後一筆資料陣列位置
			clearIdx = idxList.Count - 1;
			// Walks backward from the last key down to index 30. With 35 entries, indices 34 to 30
			// are deleted and 30 entries remain.
			for(int i = clearIdx; i >= MAX_MECANIM_WEAPON_NUM; --i)
			{
				mCMControllerDic.TryGetValue(idxList[i], out tmpMC);
				// DelMecanimObj removes the dictionary entry, decrements the model's count and
				// destroys the controller's GameObject.
				DelMecanimObj(ref tmpMC);
			}
		}
	}
	
	// 部分釋放資源
	public void PartialRelease(bool isHalf = false)
	{
		// The half mode trims models and weapons to 15 and particles and clips to 25 once they
		// pass their caps. The full mode trims only down to the caps themselves (30 or 50).
		if(isHalf)
		{
			RemoveStringListContent(ref mModelObjNameList,    30, 15);
			RemoveStringListContent(ref mWeaponObjNameList,   30, 15);
			RemoveStringListContent(ref mParticleObjNameList, 50, 25);
			RemoveStringListContent(ref mClipObjNameList,     50, 25);
		}
		else
		{
			RemoveStringListContent(ref mModelObjNameList,    30, 30);
			RemoveStringListContent(ref mWeaponObjNameList,   30, 30);
			RemoveStringListContent(ref mParticleObjNameList, 50, 50);
			RemoveStringListContent(ref mClipObjNameList,     50, 50);
		}
		
		RemoveMecanimDicContent();

		System.GC.Collect();
	}

	// 取出指定的 clip
	public AnimationClip GetClip(string clipName)
	{
		// A clip that is still loading or that failed returns null, the same as an unknown name.
		if(mSourceDataDic.ContainsKey(clipName)
			&& mSourceDataDic[clipName].mLoadState == ELoadState.Done)
		{
			return (AnimationClip)mSourceDataDic[clipName].mSourceObj.loadedObj;
		}

		return null;
	}

	// 設置指定的 clip
	public void SetClip(string clipName, UnityEngine.Object unityObject)
	{
		// Registers an object that is already loaded, as if its load had finished. AddSourceData
		// ignores a null object.
		AddSourceData(clipName, unityObject, mClipObjNameList);
	}
	
	// 設置指定的 weapon
	public void SetWeapon(ref GameObject wpObj, int modelID)
	{
		string resName = GFunction.GetWeaponResName(modelID);
		// wpObj is left unchanged unless the weapon is cached and Done. It is passed by ref so the
		// caller receives the new instance. This lookup uses the plain model id, never the id*10+1
		// or id*10+2 form.
		if(mSourceDataDic.ContainsKey(resName)
			&& mSourceDataDic[resName].mLoadState == ELoadState.Done)
		{
			wpObj = (GameObject)GameObject.Instantiate(mSourceDataDic[resName].mSourceObj.loadedObj);
		}
	} 

	// 設置指定的 particle
	public void SetParticle(string effName, UnityEngine.Object unityObject)
	{
		AddSourceData(effName, unityObject, mParticleObjNameList);
	}
	
	// LoadAsync 載入 weapon 資源
	void PreLoadWeaponAsync(TWeapon weaponData)
	{
		string resName = string.Empty;
		// A model id of zero or less means there is no weapon model to load.
		if(weaponData.modelID <= 0)
			return;

		// 載入武器
		byte kind = Convert.ToByte((int)weaponData.weaponKind / 10);
		byte rule = GFunction.GetWeaponSkeletonRule(kind);
		// Skeleton rule 2 loads two resources with ids modelID*10+1 and modelID*10+2. For example,
		// modelID 15 loads 151 and 152.
		if(rule == 2)
		{
			resName = GFunction.GetWeaponResName(weaponData.modelID*10 + 1);
			// Without fullCheck, any existing entry counts as present, even one that is still
			// loading or that failed.
			if(!HasSourceData(resName))
			{
				LoadSourceDataAnonymous(resName, mWeaponObjNameList);
			}
			resName = GFunction.GetWeaponResName(weaponData.modelID*10 + 2);
			if(!HasSourceData(resName))
			{
				LoadSourceDataAnonymous(resName, mWeaponObjNameList);
			}
		}
		else
		{
			resName = GFunction.GetWeaponResName(weaponData.modelID);
			if(!HasSourceData(resName))
			{
				LoadSourceDataAnonymous(resName, mWeaponObjNameList);
			}
		}
		
		// 熱武器特效
		if(GFunction.CheckParticleEffID(weaponData.effectName))
		{
			resName = GFunction.GetParticleEffName(weaponData.effectName);
			if(!HasSourceData(resName))
			{
				// On this path the weapon's effect is recorded in the weapon list, so
				// ClearWeaponSource and the weapon trim are what remove it.
				LoadSourceDataAnonymous(resName, mWeaponObjNameList);
			}
		}
	}

	// LoadAsync 載入 clip 資源
	void PreLoadClipAsync(TCharSkillData skillData)
	{
		if(skillData.skillAy == null)
			return;

		for(int skillNum = 0; skillNum < skillData.skillAy.Length; skillNum++)
		{
			if(skillData.skillAy[skillNum].eventAy == null)
				continue;

			for(int eventNum = 0; eventNum < skillData.skillAy[skillNum].eventAy.Length; eventNum++)
			{
				var skillEvent = skillData.skillAy[skillNum].eventAy[eventNum];
				// Only events of type 1 or 5 are read for a clip name.
				if(skillEvent.eventType != 1 && skillEvent.eventType != 5)
					continue;

				if(!HasSourceData(skillEvent.clipName))
					LoadSourceDataAnonymous(skillEvent.clipName, mClipObjNameList);
			}
		}
	}
	
	// LoadAsync 載入 ParticleSkillEvent 資源
	void PreLoadParticleAsync(TCharSkillData skillData, ushort weaponId)
	{
		string resName = string.Empty;
		// The weapon's effect data is fetched up front because effects marked overwritable have
		// their names mapped through it.
		TWeaponEffectData weapEffData = GFunction.GetWeaponEffectData(weaponId);
		if(skillData.skillAy == null)
			return;

		for(int skillNum = 0; skillNum < skillData.skillAy.Length; skillNum++)
		{
			if(skillData.skillAy[skillNum].eventAy == null)
				continue;

			for(int eventNum = 0; eventNum < skillData.skillAy[skillNum].eventAy.Length; eventNum++)
			{
				var skillEvent = skillData.skillAy[skillNum].eventAy[eventNum];
				if(skillEvent.eventType != 2)
					continue;

				if(GFunction.CheckParticleEffID(skillEvent.effectName))
				{
					// An overwritable effect name is passed through GetOverwriteEffName with the
					// weapon effect data before the resource name is built. Otherwise the event's
					// own name is used.
					if(skillEvent.isEffectOverwritable)
						resName = GFunction.GetParticleEffName(GFunction.GetOverwriteEffName(skillEvent.effectName, weapEffData));
					else
						resName = GFunction.GetParticleEffName(skillEvent.effectName);

					if(!HasSourceData(resName))
						LoadSourceDataAnonymous(resName, mParticleObjNameList);
				}

				if(GFunction.CheckParticleEffID(skillEvent.onHitEffectName))
				{
					if(skillEvent.isOnHitEffectOverwritable)
						resName = GFunction.GetParticleEffName(GFunction.GetOverwriteEffName(skillEvent.onHitEffectName, weapEffData));
					else
						resName = GFunction.GetParticleEffName(skillEvent.onHitEffectName);

					if(!HasSourceData(resName))
						LoadSourceDataAnonymous(resName, mParticleObjNameList);
				}
			}
		}
	}
	
	// LoadAsync 載入 CharModel 資源
	void PreLoadModelAsync(TModelInfo modelInfo)
	{
		// Model names go only to mModelObjNameList, which PartialRelease trims at 30 entries.
		if(!HasSourceData(modelInfo.ModelName))
		{
			LoadSourceDataAnonymous(modelInfo.ModelName, mModelObjNameList);
		}
	}

	public void PreLoadItemEffectAsync(ushort itemID)
	{
		string resName = string.Empty;
		TItem itemData = GFunction.GetItemData(itemID);
		// An item id of zero or less is treated as no item found.
		if(itemData.itemID <= 0)
			return;

		if(!GFunction.CheckParticleEffID(itemData.effectID))
			return;

		resName = GFunction.GetParticleEffName(itemData.effectID);
		if(!HasSourceData(resName))
			LoadSourceDataAnonymous(resName, mParticleObjNameList);
	}

	public void PreLoadParticleAsync(string effStr)
	{
		if(!GFunction.CheckParticleEffID(effStr))
			return;

		string resName = GFunction.GetParticleEffName(effStr);
		if(!HasSourceData(resName))
			LoadSourceDataAnonymous(resName, mParticleObjNameList);
	}

	// 讀取戰鬥角色需要各種資源
	public void PreLoadAsync(ushort charID, ushort weaponID)
	{
		// Only queues names for the weapon, its effect, the skill clips and the model; nothing
		// loads until WaitPreLoadAsync runs. Skill particle effects are not queued here.
		TWeapon       weaponData = GFunction.GetWeaponData(weaponID);
		PreLoadWeaponAsync(weaponData);

		TBattleCharData    battleCharData = GFunction.GetBattleCharData(charID);
		TCharSkillData skillData = GFunction.GetCharSkillDataById((ushort)battleCharData.actionID);
		PreLoadClipAsync(skillData);

		// No parent is given because this info is used only to resolve ModelName.
		TModelInfo    modelInfo = new TModelInfo(charID, weaponID, null);
		PreLoadModelAsync(modelInfo);
	}
	
	void SortAndPreLoad()
	{
		// Ordered by the bundle path each name resolves to, so names from the same bundle are
		// requested next to each other.
		mLoadQueue.Sort((resName1, resName2) => {
			string path1 = MonoSingleton<RMS>.Inst.FindBundlePath(resName1);
			string path2 = MonoSingleton<RMS>.Inst.FindBundlePath(resName2);
			return path1.CompareTo(path2);
		});

		// The counter is set before any load starts, so every callback decrements from the full
		// total.
		mNeeded = mLoadQueue.Count;
		DLog.Log(this, "============= Start Load.....Needed = " + mNeeded);

		if(UISingleton<UI_LoadingLong>.ExistAndVisible)
			MonoSingleton<UI_LoadingLong>.Inst.mNeedNum = mNeeded;

		for(int i = 0; i < mLoadQueue.Count; i++)
		{
			// All loads are started in one pass without waiting; their callbacks arrive later and
			// lower mNeeded.
			LoadSourceDataAsync(mLoadQueue[i]);
		}
	}

	public IEnumerator WaitPreLoadAsync()
	{
		// After starting the loads, one frame is yielded, then the loop polls once per frame. With
		// an empty queue, mNeeded is 0 and the loop is skipped.
		SortAndPreLoad();
		yield return null;

		while(mNeeded > 0)
		{
			yield return null;
		}

		mLoadQueue.Clear();
	}
	
	/// <summary>
	/// Coroutine version of the weapon preload. Its fullCheck lookups treat Loading and Error
	/// entries as missing, so those resources are requested again.
	/// </summary>
	IEnumerator PreLoadWeapon(TWeapon weaponData)
	{
		ResObj resObj = new ResObj();
		string resName = string.Empty;
		
		if(weaponData.modelID > 0)
		{
			// 載入武器
			byte kind = Convert.ToByte((int)weaponData.weaponKind / 10);
			byte rule = GFunction.GetWeaponSkeletonRule(kind);
			if(rule == 2)
			{
				resName = GFunction.GetWeaponResName(weaponData.modelID*10 + 1);
				// fullCheck requires a non-null object and the Done state. A failed entry is
				// reloaded through the same dictionary entry, because NewSourceData returns the
				// existing one.
				if(!HasSourceData(resName, true))
					yield return LoadSourceDataSync(resName, mWeaponObjNameList);

				resName = GFunction.GetWeaponResName(weaponData.modelID*10 + 2);
				if(!HasSourceData(resName, true))
					yield return LoadSourceDataSync(resName, mWeaponObjNameList);
			}
			else
			{
				resName = GFunction.GetWeaponResName(weaponData.modelID);
				if(!HasSourceData(resName, true))
					yield return LoadSourceDataSync(resName, mWeaponObjNameList);
			}

			// 熱武器特效
			if(GFunction.CheckParticleEffID(weaponData.effectName))
			{
				resName = GFunction.GetParticleEffName(weaponData.effectName);
				if(!HasSourceData(resName, true))
					yield return LoadSourceDataSync(resName, mParticleObjNameList);
			}
		}

		resObj.DelObj();
	}
	
	IEnumerator PreLoadClip(TCharSkillData skillData)
	{
		ResObj resObj = new ResObj();
		string resName = string.Empty;
		if(skillData.skillAy != null)
		{
			for(int skillNum = 0; skillNum < skillData.skillAy.Length; skillNum++)
			{
				if(skillData.skillAy[skillNum].eventAy == null)
					continue;

				for(int eventNum = 0; eventNum < skillData.skillAy[skillNum].eventAy.Length; eventNum++)
				{
					var skillEvent = skillData.skillAy[skillNum].eventAy[eventNum];
					if(skillEvent.eventType != 1 && skillEvent.eventType != 5)
						continue;

					resName = skillEvent.clipName;
					if(!HasSourceData(resName, true))
						yield return LoadSourceDataSync(resName, mClipObjNameList);
				}
			}
		}

		resObj.DelObj();
	}
	
	/// <summary>
	/// Unlike PreLoadParticleAsync, the effect names here are never mapped through the weapon's
	/// overwrite data.
	/// </summary>
	IEnumerator PreLoadEffect(TCharSkillData skillData)
	{
		ResObj resObj = new ResObj();
		string resName = string.Empty;
		if(skillData.skillAy != null)
		{
			for(int skillNum = 0; skillNum < skillData.skillAy.Length; skillNum++)
			{
				if(skillData.skillAy[skillNum].eventAy == null)
					continue;

				for(int eventNum = 0; eventNum < skillData.skillAy[skillNum].eventAy.Length; eventNum++)
				{
					var skillEvent = skillData.skillAy[skillNum].eventAy[eventNum];
					if(skillEvent.eventType != 2)
						continue;

					if(GFunction.CheckParticleEffID(skillEvent.effectName))
					{
						resName = GFunction.GetParticleEffName(skillEvent.effectName);
						if(!HasSourceData(resName, true))
							yield return LoadSourceDataSync(resName, mParticleObjNameList);
					}

					if(GFunction.CheckParticleEffID(skillEvent.onHitEffectName))
					{
						resName = GFunction.GetParticleEffName(skillEvent.onHitEffectName);
						if(!HasSourceData(resName, true))
							yield return LoadSourceDataSync(resName, mParticleObjNameList);
					}
				}
			}
		}

		resObj.DelObj();
	}
	
	/// <summary>
	/// The model is cached but not added to mModelObjNameList, so the per-kind trims never remove
	/// it. A failed load marks the entry Error and reports null through SysAction.
	/// </summary>
	IEnumerator PreLoadModel(TModelInfo modelInfo)
	{
		ResObj resObj = new ResObj();
		string resName = modelInfo.ModelName;
		if(!HasSourceData(resName, true))
		{
			SourceData resData = NewSourceData(modelInfo.ModelName);
			yield return MonoSingleton<RMS>.Inst.LoadEx(modelInfo.ModelName, resObj);
			if(resObj.loadedObj != null)
			{
				resData.mLoadState = ELoadState.Done;
				resData.mSourceObj.loadedObj = resObj.loadedObj;
			}
			else
			{
				resData.mLoadState = ELoadState.Error;
				if(modelInfo.SysAction != null)
				{ modelInfo.SysAction(null); }
			}
		}

		resObj.DelObj();
	}
	
	public IEnumerator LoadAnimatorController()
	{
		ResObj resObj = new ResObj();
		// The same ResObj receives both loads, so each cast reads the object from the load just
		// before it.
		yield return MonoSingleton<RMS>.Inst.LoadEx(ResPath.GetController("RunTime"), resObj);
		mRunTimeCtrl = (RuntimeAnimatorController)resObj.loadedObj;

		yield return MonoSingleton<RMS>.Inst.LoadEx(ResPath.GetController("DriveMecanim"), resObj);
		mParentCtrl = (RuntimeAnimatorController)resObj.loadedObj;

		resObj.DelObj();
	}
	
	public IEnumerator LoadModel(ushort charID, ushort weaponID, GameObject parentTarget, Action<MecanimController> sysAct)
	{
		TModelInfo modInfo = new TModelInfo(charID, weaponID, parentTarget, sysAct);
		yield return LoadModel(modInfo);
	}
	
	/// <summary>
	/// Loads the model and all its dependencies with isPreLoad set, so no instance is built and no
	/// callback fires on success.
	/// </summary>
	public IEnumerator PreLoadModel(ushort charID, ushort weaponID)
	{
		TModelInfo modInfo = new TModelInfo(charID, weaponID, null);
		yield return LoadModel(modInfo, true);
	}

	public IEnumerator LoadModel(TModelInfo modInfo, bool isPreLoad = false)
	{
		// An empty model name is rejected before any dependency loads, and the callback receives
		// null.
		if(string.IsNullOrEmpty(modInfo.ModelName))
		{
			Debug.LogWarning("MMS.LoadModel() Retry >> ");
			if(modInfo.SysAction != null)
			{ modInfo.SysAction(null); }

			yield break;
		}

		ResObj resObj = new ResObj();
		string resName = string.Empty;

		// 載入武器
		TWeapon weaponData = GFunction.GetWeaponData(modInfo.WeaponID);
		if(weaponData.modelID > 0)
		{
			byte kind = Convert.ToByte((int)weaponData.weaponKind / 10);
			byte rule = GFunction.GetWeaponSkeletonRule(kind);
			if(rule == 2)
			{
				resName = GFunction.GetWeaponResName(weaponData.modelID*10 + 1);
				if(!HasSourceData(resName, true))
					yield return LoadSourceDataSync(resName, mWeaponObjNameList);

				resName = GFunction.GetWeaponResName(weaponData.modelID*10 + 2);
				if(!HasSourceData(resName, true))
					yield return LoadSourceDataSync(resName, mWeaponObjNameList);
			}
			else
			{
				resName = GFunction.GetWeaponResName(weaponData.modelID);
				if(!HasSourceData(resName, true))
					yield return LoadSourceDataSync(resName, mWeaponObjNameList);
			}
		}

		// 熱武器特效
		if(GFunction.CheckParticleEffID(weaponData.effectName))
		{
			resName = GFunction.GetParticleEffName(weaponData.effectName);
			if(!HasSourceData(resName, true))
				yield return LoadSourceDataSync(resName, mParticleObjNameList);
		}

		// 技能動作與特效
		TBattleCharData battleCharData = GFunction.GetBattleCharData(modInfo.CharID);
		TCharSkillData skillData = GFunction.GetCharSkillDataById((ushort)battleCharData.actionID);
		if(skillData.skillAy != null)
		{
			for(int skillNum = 0; skillNum < skillData.skillAy.Length; skillNum++)
			{
				if(skillData.skillAy[skillNum].eventAy == null)
					continue;

				for(int eventNum = 0; eventNum < skillData.skillAy[skillNum].eventAy.Length; eventNum++)
				{
					var skillEvent = skillData.skillAy[skillNum].eventAy[eventNum];
					// Type 1 and 5 events load a clip and skip the effect checks. Only type 2
					// events go on to load particles.
					if(skillEvent.eventType == 1 || skillEvent.eventType == 5)
					{
						resName = skillEvent.clipName;
						if(!HasSourceData(resName, true))
							yield return LoadSourceDataSync(resName, mClipObjNameList);
						continue;
					}

					if(skillEvent.eventType != 2)
						continue;

					if(GFunction.CheckParticleEffID(skillEvent.effectName))
					{
						resName = GFunction.GetParticleEffName(skillEvent.effectName);
						if(!HasSourceData(resName, true))
							yield return LoadSourceDataSync(resName, mParticleObjNameList);
					}

					if(GFunction.CheckParticleEffID(skillEvent.onHitEffectName))
					{
						resName = GFunction.GetParticleEffName(skillEvent.onHitEffectName);
						if(!HasSourceData(resName, true))
							yield return LoadSourceDataSync(resName, mParticleObjNameList);
					}
				}
			}
		}

		// 角色模型
		resName = modInfo.ModelName;
		// Without fullCheck, an entry in any state sends the call down this branch instead of
		// starting a second load.
		if(HasSourceData(resName))
		{
			// In preload mode, an existing entry means the work is finished and no instance is
			// built.
			if(!isPreLoad)
			{
				SourceData resData = GetSourceData(resName);
				switch(resData.mLoadState)
				{
				case ELoadState.Loading:
					// Waits exactly one frame. If the load has still not reached Done by then,
					// InitNewInGameModel reports null through SysAction.
					yield return null;
					InitNewInGameModel(modInfo);
					yield break;
				// A failed model is not retried here; the caller receives null.
				case ELoadState.Error:
					if(modInfo.SysAction != null)
					{ modInfo.SysAction(null); }
					yield break;
				case ELoadState.Done:
					InitNewInGameModel(modInfo);
					yield break;
				}
			}
		}
		else
		{
			// The entry is created before the load, so another call that checks HasSourceData
			// during the wait takes the existing-entry branch.
			SourceData resData = NewSourceData(modInfo.ModelName);
			yield return MonoSingleton<RMS>.Inst.LoadEx(modInfo.ModelName, resObj);
			if(resObj.loadedObj != null)
			{
				resData.mLoadState = ELoadState.Done;
				resData.mSourceObj.loadedObj = resObj.loadedObj;
				if(!isPreLoad)
					InitNewInGameModel(modInfo);
			}
			else
			{
				resData.mLoadState = ELoadState.Error;
				if(modInfo.SysAction != null)
				{ modInfo.SysAction(null); }
			}
		}

		resObj.DelObj();
	}

	/// <summary>
	/// Unlike LoadModel, this checks the model name only after the weapon and clips load, loads no
	/// particle effects, and by default (allClip false) skips every clip whose name lacks "_es".
	/// </summary>
	public IEnumerator LoadSimpleModel(ushort charID, ushort weaponID, GameObject parentTarget = null, bool allClip = false, bool isPreLoad = false, Action<MecanimController> sysAct = null)
	{
		TModelInfo modInfo = new TModelInfo(charID, weaponID, parentTarget, sysAct);
		string resName = string.Empty;

		// 載入武器
		TWeapon weaponData = GFunction.GetWeaponData(weaponID);
		if(weaponData.modelID > 0)
		{
			byte kind = Convert.ToByte((int)weaponData.weaponKind / 10);
			byte rule = GFunction.GetWeaponSkeletonRule(kind);
			if(rule == 2)
			{
				resName = GFunction.GetWeaponResName(weaponData.modelID*10 + 1);
				if(!HasSourceData(resName, true))
					yield return LoadSourceDataSync(resName, mWeaponObjNameList);

				resName = GFunction.GetWeaponResName(weaponData.modelID*10 + 2);
				if(!HasSourceData(resName, true))
					yield return LoadSourceDataSync(resName, mWeaponObjNameList);
			}
			else
			{
				resName = GFunction.GetWeaponResName(weaponData.modelID);
				if(!HasSourceData(resName, true))
					yield return LoadSourceDataSync(resName, mWeaponObjNameList);
			}
		}

		// 技能動作
		TBattleCharData battleCharData = GFunction.GetBattleCharData(charID);
		TCharSkillData skillData = GFunction.GetCharSkillDataById((ushort)battleCharData.actionID);
		if(skillData.skillAy != null)
		{
			for(int skillNum = 0; skillNum < skillData.skillAy.Length; skillNum++)
			{
				if(skillData.skillAy[skillNum].eventAy == null)
					continue;

				for(int eventNum = 0; eventNum < skillData.skillAy[skillNum].eventAy.Length; eventNum++)
				{
					var skillEvent = skillData.skillAy[skillNum].eventAy[eventNum];
					if(skillEvent.eventType != 1 && skillEvent.eventType != 5)
						continue;

					resName = skillEvent.clipName;
					if(!allClip && !resName.Contains("_es"))
						continue;

					if(!HasSourceData(resName, true))
						yield return LoadSourceDataSync(skillEvent.clipName, mClipObjNameList);
				}
			}
		}

		if(string.IsNullOrEmpty(modInfo.ModelName))
		{
			Debug.LogWarning("MMS.LoadModel() Retry >> ");
			if(modInfo.SysAction != null)
			{ modInfo.SysAction(null); }

			yield break;
		}

		// 角色模型
		ResObj resObj = new ResObj();
		if(HasSourceData(modInfo.ModelName))
		{
			if(!isPreLoad)
			{
				SourceData resData = GetSourceData(modInfo.ModelName);
				switch(resData.mLoadState)
				{
				case ELoadState.Loading:
					yield return null;
					InitNewInGameModel(modInfo);
					yield break;
				case ELoadState.Error:
					if(modInfo.SysAction != null)
					{ modInfo.SysAction(null); }
					yield break;
				case ELoadState.Done:
					InitNewInGameModel(modInfo);
					yield break;
				}
			}
		}
		else
		{
			SourceData resData = NewSourceData(modInfo.ModelName);
			yield return MonoSingleton<RMS>.Inst.LoadEx(modInfo.ModelName, resObj);
			if(resObj.loadedObj != null)
			{
				resData.mLoadState = ELoadState.Done;
				resData.mSourceObj.loadedObj = resObj.loadedObj;
				if(!isPreLoad)
					InitNewInGameModel(modInfo);
			}
			else
			{
				resData.mLoadState = ELoadState.Error;
				if(modInfo.SysAction != null)
				{ modInfo.SysAction(null); }
			}
		}

		resObj.DelObj();
	}
	
	// 預覽 Drive Clip 角色動作
	public IEnumerator PreLoadPreviewClip(TCharSkillData iSkillData)
	{
		ResObj resObj = new ResObj();
		string resName = string.Empty;
		if(iSkillData.skillAy != null)
		{
			for(int iSkillNum = 0; iSkillNum < iSkillData.skillAy.Length; iSkillNum++)
			{
				if(iSkillData.skillAy[iSkillNum].eventAy == null)
					continue;

				for(int iEventNum = 0; iEventNum < iSkillData.skillAy[iSkillNum].eventAy.Length; iEventNum++)
				{
					var skillEvent = iSkillData.skillAy[iSkillNum].eventAy[iEventNum];
					if(skillEvent.eventType != 1 && skillEvent.eventType != 5)
						continue;

					resName = skillEvent.clipName;
					if(!HasSourceData(resName, true))
						yield return LoadSourceDataSync(resName, mClipObjNameList);
				}
			}
		}

		resObj.DelObj();
	}
	
	// 預覽 Drive Clip 角色動作
	public IEnumerator PreLoadPreviewClip(string resname)
	{
		// Loads the single named clip into the clip list unless it is already Done.
		if(!HasSourceData(resname, true))
		{
			yield return LoadSourceDataSync(resname, mClipObjNameList);
		}
	}
	
	// 預覽 致死技能特效
	public IEnumerator PreLoadFatalSkillPreviewEft(TCharSkillData iSkillData)
	{
		string resName, hitName;
		for(int iSkillNum = 0; iSkillNum < iSkillData.skillAy.Length; iSkillNum++)
		{
			for(byte iEventNum = 0; iEventNum < iSkillData.skillAy[iSkillNum].eventAy.Length; iEventNum++)
			{
				var skillEvent = iSkillData.skillAy[iSkillNum].eventAy[iEventNum];
				if(skillEvent.eventType != 2)
					continue;

				if(GFunction.CheckParticleEffID(skillEvent.effectName))
				{
					resName = GFunction.GetParticleEffName(skillEvent.effectName);
					if(!HasSourceData(resName, true))
						yield return LoadSourceDataSync(resName, mParticleObjNameList);
				}

				if(GFunction.CheckParticleEffID(skillEvent.onHitEffectName))
				{
					hitName = GFunction.GetParticleEffName(skillEvent.onHitEffectName);
					if(!HasSourceData(hitName, true))
						yield return LoadSourceDataSync(hitName, mParticleObjNameList);
				}
			}
		}
	}

	/// <summary>
	/// Builds the hierarchy parent, then root, then the SKEL.NAME node, then the character, all on
	/// the UI layer. It returns null and calls SysAction(null) when the model is missing or not
	/// Done. ParentTarget must be non-null; the preload paths never reach this method.
	/// </summary>
	public MecanimController InitNewInGameModel(TModelInfo modInfo)
	{
		SourceData resData = GetSourceData(modInfo.ModelName);
		if(resData == null)
		{
			if(modInfo.SysAction != null)							modInfo.SysAction(null);
			DLog.Log(this, modInfo.ModelName + ">> Model Not Found");
			return null;
		}

		if(resData.mLoadState != ELoadState.Done || resData.mSourceObj.loadedObj == null)
		{
			if(modInfo.SysAction != null)							modInfo.SysAction(null);
			DLog.Log(this, modInfo.ModelName + ">> Model Not Found");
			return null;
		}

		GameObject rootTarget = new GameObject("_NZY_RootTarget_69");
		rootTarget.layer = LayerMask.NameToLayer("UI");
		rootTarget.transform.parent = modInfo.ParentTarget.transform;
		// Only the root takes the requested rotation. The inner node is reset to identity so the
		// character's pose stays relative to the root.
		rootTarget.transform.localRotation = Quaternion.Euler(modInfo.Rotation);
		rootTarget.transform.localScale = Vector3.one;

		GameObject animTarget = new GameObject(SKEL.NAME);
		animTarget.layer = LayerMask.NameToLayer("UI");
		animTarget.transform.parent = rootTarget.transform;
		animTarget.transform.localPosition = Vector3.zero;
		animTarget.transform.localRotation = Quaternion.identity;
		animTarget.transform.localScale = Vector3.one;

		GameObject charObj = GameObject.Instantiate(resData.mSourceObj.loadedObj) as GameObject;
		// The controller and the UIWidget go on the root, not on the character.
		MecanimController mecanimCtrl = rootTarget.AddComponent<MecanimController>();
		rootTarget.AddComponent<UIWidget>();
		mecanimCtrl.InitModel(modInfo, charObj);

		// Assigning transform.parent keeps the world transform, which can alter localScale. The
		// original local scale is saved here and restored after the move.
		Vector3 scale = charObj.transform.localScale;
		charObj.transform.parent = animTarget.transform;
		charObj.transform.localPosition = Vector3.zero;
		charObj.transform.localRotation = Quaternion.identity;
		charObj.transform.localScale = scale;

		// The controller animates the inner node and measures its movement relative to the root.
		mecanimCtrl.mMoveAnimationTrans = animTarget.transform;
		mecanimCtrl.mMoveRelativePoint  = rootTarget.transform;
		// GetComponent returns null when the parent has no UIPanel.
		mecanimCtrl.mPanel = modInfo.ParentTarget.transform.GetComponent<UIPanel>();
		mecanimCtrl.mSyncOrderWithPos = modInfo.mSyncSortOrder;
		mecanimCtrl.PositionLocal     = modInfo.Position;
		mLoadedCtrl = mecanimCtrl;
		// The callback fires only after the controller is fully wired and set as mLoadedCtrl.
		if(modInfo.SysAction != null)							modInfo.SysAction(mecanimCtrl);
		return mecanimCtrl;
	}
	
	// 取出資源物件
	SourceData GetSourceData(string resName)
	{
		if(mSourceDataDic.ContainsKey(resName))
		{ return mSourceDataDic[resName]; }
		return null;
	}
	
	// 創建新的資源物件
	SourceData NewSourceData(string resName)
	{
		// Get-or-create. An existing entry, including one marked Error, is returned as it is and
		// overwritten by the load that follows.
		if(GetSourceData(resName) == null)
		{
			mSourceDataDic.Add(resName, new SourceData());
		}
		
		return mSourceDataDic[resName];
	}
	
	// 取出資源物件
	public UnityEngine.Object GetResObj(string resName)
	{
		SourceData obj;
		if((obj = GetSourceData(resName)) != null)
		{
			// Unity's bool conversion makes a destroyed object return null here, just like a
			// missing one. Unknown names are logged and also return null.
			if(obj.mSourceObj.loadedObj)										return obj.mSourceObj.loadedObj;
			return null;
		}

		DLog.Log(this, @"Please Make Sure~~~ Why '" + resName);
		return null;
	}
	
	// 確認資源物件是否已經讀取
	public bool HasSourceData(string resName, bool fullCheck = false)
	{
		// With fullCheck false, any entry counts. With fullCheck true, the entry needs a non-null
		// object and the Done state, so a Loading entry or an Error entry returns false.
		if(!mSourceDataDic.ContainsKey(resName))
			return false;

		if(!fullCheck)
			return true;

		if(mSourceDataDic[resName].mSourceObj.loadedObj == null)
			return false;

		return mSourceDataDic[resName].mLoadState == ELoadState.Done;
	}
	
	// 清除指定路徑讀取的資源物件
	public void ClearSourceData()
	{
		foreach(string key in mSourceDataDic.Keys)
		{
			// Each entry's object is released before the dictionary is emptied.
			mSourceDataDic[key].mSourceObj.DelObj();
			mSourceDataDic[key].mSourceObj = null;
		}
		
		mSourceDataDic.Clear();
	}
	
	// 手動將讀取到記憶體中的資源物件登記
	void AddSourceData(string resName, UnityEngine.Object unityObject, List<string> nameList)
	{
		// A null object is ignored, so no entry is created. Otherwise the name is marked Done and
		// added to nameList only once.
		if(unityObject == null)
			return;

		SourceData resObj = NewSourceData(resName);
		resObj.mLoadState                  = ELoadState.Done;
		resObj.mSourceObj.loadedObj        = unityObject;
		
		if(nameList != null && !nameList.Contains(resName))
		{ nameList.Add(resName); }
	}
	
	// 移除資源物件
	void DelSourceData(string resName)
	{
		// Unknown names are a no-op. An entry in any state is released and removed.
		if(HasSourceData(resName))
		{
			mSourceDataDic[resName].mSourceObj.DelObj();
			mSourceDataDic[resName].mSourceObj = null;
			mSourceDataDic.Remove(resName);
		}
	}
	
	// 讀取相對應的資源
	void LoadSourceDataAsync(string resName)
	{
		MonoSingleton<RMS>.Inst.LoadEx(resName, new EndEvent(
			(UnityEngine.Object obj) => {

				// The cache entry is created only inside the success callback, so a load that
				// reports through ErrorEvent leaves no entry, while a null result leaves one
				// marked Error.
				SourceData resObj = NewSourceData(resName);
				
				if(obj == null)
				{
					resObj.mLoadState = ELoadState.Error;
				}
				else
				{
					resObj.mLoadState                = ELoadState.Done;
					resObj.mSourceObj.loadedObj      = obj;
				}

				// Each callback path lowers the counter once; this is what ends the polling loop
				// in WaitPreLoadAsync.
				mNeeded--;
			}
		), new ErrorEvent(
			(int kind) => {
				mNeeded--;
			}
		));
	}

	// 將 LoadQueue 讀取到的原 NAME 讀取
	void LoadSourceDataAnonymous(string resName, List<string> nameList)
	{
		// A null or empty name is ignored. A name is queued only the first time it enters its kind
		// list, so a listed name is not queued again until that list drops it. A null list queues
		// nothing.
		if(string.IsNullOrEmpty(resName))
			return;

		if(nameList != null && !nameList.Contains(resName))
		{
			nameList.Add(resName);

			if(!mLoadQueue.Contains(resName))
			{ mLoadQueue.Add(resName); }
		}
	}
	
	// 讀取相對應的資源
	IEnumerator LoadSourceDataSync(string resname , List<string> nameList)
	{
		ResObj resObj = new ResObj();
		// The entry exists while the load runs. On failure it stays, marked Error, and its name is
		// not added to nameList, so the per-kind clears skip it.
		SourceData resData = NewSourceData(resname);
		yield return MonoSingleton<RMS>.Inst.LoadEx(resname, resObj);

		if(resObj.loadedObj == null)
		{
			resData.mLoadState = ELoadState.Error;
			DLog.Log(this, resname + "MMS.LoadSourceDataSync().Failed2.");
			yield break;
		}

		resData.mLoadState               = ELoadState.Done;
		resData.mSourceObj.loadedObj      = resObj.loadedObj;
		if(!nameList.Contains(resname))
			nameList.Add(resname);
	}
	
	// 增加戦鬥角色物件確認
	void AddMecanimObj(MecanimController mecanimCtrl)
	{
		// Counts only instances whose model is cached with a loaded object. The instance id is
		// truncated to ushort, so ids that share their low 16 bits map to one key, and the later
		// one is ignored.
		string resName = GFunction.GetCharModelName(mecanimCtrl.CharID);
		if(!mSourceDataDic.ContainsKey(resName))
		{
			DLog.Log(this, resName + " 先清除");
			return;
		}

		if(mSourceDataDic[resName].mSourceObj.loadedObj == null)
		{
			DLog.Log(this, resName + " 先清除");
			return;
		}

		ushort instID = (ushort)mecanimCtrl.GetInstanceID();
		if(mCMControllerDic.ContainsKey(instID))
			return;

		mSourceDataDic[resName].mObjCount ++;
		mCMControllerDic.Add(instID, mecanimCtrl);
	}
	
	// 移除戦鬥角色物件確認
	public void DelMecanimObj(ref MecanimController mecanimCtrl)
	{
		// Unity's null check also returns early for a destroyed controller. When the model's count
		// drops to zero or below, its cache entry is deleted.
		if(!mecanimCtrl)
			return;

		ushort instID = (ushort)mecanimCtrl.GetInstanceID();
		if(mCMControllerDic.ContainsKey(instID)) mCMControllerDic.Remove(instID);

		if(mSourceDataDic.ContainsKey(mecanimCtrl.ModelName))
		{
			if(--mSourceDataDic[mecanimCtrl.ModelName].mObjCount <= 0)
			{ DelSourceData(mecanimCtrl.ModelName); }
		}

		// Destroy is deferred by Unity until the end of the frame.
		UnityEngine.Object.Destroy(mecanimCtrl.gameObject);
	}
	
	// 清除戦鬥角色物件
	public void ClearMecanimDic()
	{
		string resName;
		// Counts are decremented here, but cache entries are never deleted. Clear relies on the
		// ClearSourceData call that follows to remove them.
		foreach(var key in mCMControllerDic.Keys)
		{
			resName = GFunction.GetCharModelName(mCMControllerDic[key].CharID);
			if(mSourceDataDic.ContainsKey(resName))
			{
				mSourceDataDic[resName].mObjCount --;
			}

			UnityEngine.Object.Destroy(mCMControllerDic[key].gameObject);
		}

		mCMControllerDic.Clear();
	}
	
	// 清除武器
	public void ClearWeaponSource()
	{
		// DelSourceData skips names that are no longer cached, so stale names in the list are
		// harmless.
		foreach(string resName in mWeaponObjNameList)
		{
			DelSourceData(resName);
		}
		
		mWeaponObjNameList.Clear();
	}
	
	// 清除角色 clip
	public void ClearClipSource()
	{
		// Removes every clip listed as loaded, including clips registered through SetClip.
		foreach(string resName in mClipObjNameList)
		{
			DelSourceData(resName);
		}
		
		mClipObjNameList.Clear();
	}
	
	// 清除角色特效
	public void ClearParticleSource()
	{
		// Removes every listed particle, including those added by SetParticle and item effects.
		foreach(string resName in mParticleObjNameList)
		{
			DelSourceData(resName);
		}
		
		mParticleObjNameList.Clear();
	}
}

/// <summary> Resource names built by the model system. </summary>
public static class ResPath
{
	public static string GetController(string name)
	{
		// Inserts the controller name, such as "RunTime" or "DriveMecanim", into the
		// GConst.CONTROLLER_NAME format.
		return string.Format(GConst.CONTROLLER_NAME, name);
	}
}

/// <summary> The animation node between a model's root and its character. </summary>
public static class SKEL
{
	/// <summary>
	/// Name given to the inner animation node that InitNewInGameModel creates between the root and
	/// the character.
	/// </summary>
	public const string NAME = "Skeleton";
}
