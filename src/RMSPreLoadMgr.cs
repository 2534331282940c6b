/*
 * Preloads named resources one at a time through RMS.LoadEx and keeps each loaded object in a
 * static dictionary keyed by name. Callers queue names with AddLoadImg and run StartPreLoad as a
 * coroutine. GetResObj then serves cached objects, and ClearResObjs drops them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RMSPreLoadMgr
{
	public static Dictionary<string, UnityEngine.Object> mCacheObjDic = new Dictionary<string, UnityEngine.Object>();
	static List<string> mPreLoadList = new List<string>();
	/// <summary>
	/// Queues a resource for StartPreLoad: resName when given, else the path names the resource.
	/// </summary>
	public static void AddLoadImg(string resPath, bool isPreLoad, bool isCache, string resName = "")
	{
		// A non-empty resName wins, and the queue ignores duplicate names.
		string loadName = (resName != string.Empty) ? resName : resPath;
		if (!RMSPreLoadMgr.mPreLoadList.Contains(loadName))
		{
			RMSPreLoadMgr.mPreLoadList.Add(loadName);
		}
	}
	public static IEnumerator StartPreLoad()
	{
		while (RMSPreLoadMgr.mPreLoadList.Count > 0)
		{
			string resName = RMSPreLoadMgr.mPreLoadList[0];
			// Each name is removed before its load yields, so names queued during a load are still
			// picked up by this loop.
			RMSPreLoadMgr.mPreLoadList.RemoveAt(0);
			yield return RMSPreLoadMgr.PreLoadObj(resName);
		}
	}
	public static IEnumerator PreLoadObj(string resName)
	{
		if (RMSPreLoadMgr.ChkResObj(resName))
		{
			yield break;
		}
		ResObj resObj = new ResObj();
		yield return MonoSingleton<RMS>.Inst.LoadEx(resName, resObj, null, null);
		// The cache is checked again after the yield because another load may have stored this
		// name meanwhile, and Dictionary.Add would throw on a duplicate key.
		if (RMSPreLoadMgr.ChkResObj(resName))
		{
			DLog.Log(null, "Already preloaded: " + resName);
		}
		else if (resObj.loadedObj != null)
		{
			RMSPreLoadMgr.mCacheObjDic.Add(resName, resObj.loadedObj);
		}
		else
		{
			DLog.Log(null, resName + " preload failed");
		}
		// DelObj runs in every outcome, after any loaded object has been stored in the cache.
		resObj.DelObj();
	}
	public static UnityEngine.Object GetResObj(string resName)
	{
		// Unknown names give null rather than throwing.
		if (RMSPreLoadMgr.mCacheObjDic.ContainsKey(resName))
		{
			return RMSPreLoadMgr.mCacheObjDic[resName];
		}
		return null;
	}
	public static void AddResObj(string resName, UnityEngine.Object resObj)
	{
		// The first object stored under a name is kept, and later adds of that name are ignored.
		if (RMSPreLoadMgr.ChkResObj(resName))
		{
			return;
		}
		RMSPreLoadMgr.mCacheObjDic.Add(resName, resObj);
	}
	public static void ClearResObjs()
	{
		if (RMSPreLoadMgr.mCacheObjDic != null)
		{
			RMSPreLoadMgr.mCacheObjDic.Clear();
		}
	}
	public static bool ChkResObj(string resName)
	{
		return RMSPreLoadMgr.mCacheObjDic.ContainsKey(resName);
	}
}
