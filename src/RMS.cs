/*
 * Loads named resources as Unity objects, either through Resources or from asset bundles fetched
 * with WWW, using the path table held in RD. The first LoadEx call starts RD.Load once, and every
 * caller waits on mIsLoadOk before resolving a path. In Asset mode, bundle downloads run one at a
 * time under mIsAbLoading, and the most recently fetched bundle is kept so the next request for
 * the same path skips the download. A result goes to endevent and then to ResObj; a failure calls
 * errorevent with 1. ClearUnusedObj releases the kept bundle and cache, and DoClearUnusedObj
 * merges requests that arrive while a pass is running.
 */
#define DEBUG_LEVEL_ERROR

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// RMateriralSys:resources manager
/// </summary>
public class RMS : MonoSingleton<RMS> {
    #region private var

    /// <summary>
    /// mStartLoad makes sure the table load starts only once; mIsLoadOk turns true when it
    /// finishes, and ReLoadRD sets it false again for the length of a reload.
    /// </summary>
    private bool mStartLoad = false;
    private bool mIsLoadOk = false;
    private bool mIsUseWWWCache = false;
    private bool mIsUseObjCache = false;
    /// <summary>
    /// True while a bundle download is in flight; other Asset-mode loads wait until it clears. The
    /// public setter lets outside code reset it.
    /// </summary>
    private bool mIsAbLoading = false;
    private RMSData RD = new RMSData();
    private Dictionary<string, ObjCache> mObjectCacheDic = new Dictionary<string, ObjCache>();
    private ObjCache mNullObjCache;

    public bool IsAbLoading {
        get { return mIsAbLoading; }
        set { mIsAbLoading = value; }
    }

    /// <summary>
    /// Last downloaded bundle and its path. It is swapped out, not added to, so only one bundle is
    /// kept at a time.
    /// </summary>
    private AssetBundle mTempAssetBundle;
    private string mTempAssetBundleName;
    private AssetBundle mLoadedFont;
    private AssetBundle mLoadedUIAT01;

    #endregion

    #region 对外公开方法功能
    //是否存在资源
    public bool ChkResExists(string resName) {
        return RD.ResDataAy().ContainsKey(resName);
    }

    //找到资源路径
    public string FindResPath(string resName) {
        string resPath = string.Empty;
        if (RD.ResDataAy().ContainsKey(resName)) {
            // If the entry's bundle name equals the lowercased resource name, the bundle path
            // alone is returned. Otherwise the name is appended: "Hero" in bundle "hero" gives the
            // bundle path, and "Hero" in bundle "chars" gives bundle path + "/Hero".
            if (RD.ResDataAy()[resName].AstbdlName == resName.ToLower()) {
                resPath = RD.ResDataAy()[resName].GetBundlePath();
            } else {
                resPath = RD.ResDataAy()[resName].GetBundlePath() + "/" + resName;
            }
        } else {
            Debug.LogWarning("此资源可能在安装包内缺少fileAryTpm.txt缺少:" + resName);
        }
        return resPath;
    }

    //查找资源路径
    public string FindBundlePath(string resName) {
        string resPath = string.Empty;
        if (RD.ResDataAy().ContainsKey(resName)) {
            resPath = RD.ResDataAy()[resName].GetBundlePath();
        } else {
            Debug.LogWarning("此资源可能在安装包内缺少fileAryTpm.txt缺少:" + resName);
        }
        return resPath;
    }

    //加载资源
    public void LoadEx(string name, EndEvent endevent) {
        // Runs the coroutine overload without a ResObj, so the result reaches only the callback.
        CoroutineManager.StartCoroutineEx(LoadEx(name, null, endevent), true);
    }

    //加载资源
    public void LoadEx(string name, EndEvent endevent, ErrorEvent errorevent) {
        CoroutineManager.StartCoroutineEx(LoadEx(name, null, endevent, errorevent), true);
    }

    //加载资源
    public IEnumerator LoadEx(string resName, ResObj obj, EndEvent endevent = null, ErrorEvent errorevent = null) {
        string loadResPath = string.Empty;
        Object loadObj;
        ObjCache findCacheObj;
        WWW wwwObj;
        EDataLoadType loadType;

        // Callers that arrive while the first table load is still running skip this block and wait
        // in the loop below.
        if (!mStartLoad) {
            mStartLoad = true;
            yield return StartCoroutine(RD.Load());
            mIsLoadOk = true;
        }

        while (!mIsLoadOk) {
            yield return null;
        }

        loadResPath = string.Empty;
        loadObj = null;
        loadType = GDefine._LoadType;
        // Resources mode yields one frame, then loads synchronously from the resolved path.
        if (loadType == EDataLoadType.Assets_wwwLoad) {
            yield return 0;
            loadResPath = FindResPath(resName);
            // An empty path means the name is not in the table; it is reported as errorevent(1).
            if (loadResPath == string.Empty) {
                if (errorevent != null) {
                    errorevent(1);
                }

                mIsAbLoading = false;
                yield break;
            }

            loadObj = Resources.Load(loadResPath);
        } else if (loadType == EDataLoadType.Asset) {
            loadResPath = FindBundlePath(resName);
            if (loadResPath == string.Empty) {
                if (errorevent != null) {
                    errorevent(1);
                }

                mIsAbLoading = false;
                yield break;
            }

            // Waiting here lets only one download run at a time. After the wait, the object cache
            // is checked first, then the kept bundle, and only then a new download.
            while (mIsAbLoading) {
                yield return null;
            }

            findCacheObj = FindObjData(resName);
            if (findCacheObj.tempObj != null) {
                loadObj = findCacheObj.tempObj;
            } else if (mTempAssetBundle != null && mTempAssetBundleName.Equals(loadResPath)) {
                loadObj = mTempAssetBundle.LoadAsset(resName);
            } else {
                mIsAbLoading = true;
                wwwObj = new WWW(RMSGlobal.GetPkgDataUrl(loadResPath));
                yield return wwwObj;
                if (wwwObj != null) {
                    if (wwwObj.error == null && wwwObj.bytes != null) {
                        // Resources whose names pass the PNG check are decoded from the raw bytes
                        // instead of being opened as a bundle.
                        if (RMSGlobal.ChkIsPNGData(resName)) {
                            loadObj = GetObjFromBytes(wwwObj.bytes, resName, loadResPath);
                        } else if (mTempAssetBundle != null && mTempAssetBundleName.Equals(loadResPath)) {
                            loadObj = mTempAssetBundle.LoadAsset(resName);
                        } else if (wwwObj.assetBundle != null) {
                            loadObj = wwwObj.assetBundle.LoadAsset(resName);
                            // Unload(false) frees the previous bundle but leaves objects already
                            // loaded from it usable.
                            if (mTempAssetBundle != null) {
                                mTempAssetBundle.Unload(false);
                            }

                            mTempAssetBundle = wwwObj.assetBundle;
                            mTempAssetBundleName = loadResPath;
                        }

                        if (mIsUseObjCache) {
                            findCacheObj = new ObjCache(true);
                            findCacheObj.tempObj = loadObj;
                            AddCacheObj(resName, findCacheObj);
                        }
                    }

                    // Disposes the request; the bundle stays referenced through mTempAssetBundle.
                    wwwObj.Dispose();
                }
            }

            // Reached on every Asset-mode path that completes, including cache hits, so waiting
            // loads can proceed.
            mIsAbLoading = false;
        }

        // Covers a null result from any branch. In that case neither endevent nor ResObj is set.
        if (loadObj == null) {
            DLog.LogError(null, "RMS.LoadEx 載入資源失敗:" + loadResPath + "/" + resName, new object[0]);
            mIsAbLoading = false;
            if (errorevent != null) {
                errorevent(1);
            }

            yield break;
        }

        // endevent runs before obj.loadedObj is assigned.
        if (endevent != null) {
            endevent(loadObj);
        }

        if (obj != null) {
            obj.loadedObj = loadObj;
        }
    }

    //重新加载数据
    public IEnumerator ReLoadRD() {
        mIsLoadOk = false;
        yield return StartCoroutine(RD.Load());
        mIsLoadOk = true;
    }

    //初始化加载通用资源
    public IEnumerator PreLoadCommonAB() {
        // Only Asset mode preloads bundles.
        if (GDefine._LoadType != EDataLoadType.Asset) {
            yield break;
        }

        WWW preloadBundleFont = null;
        // The font bundle is fetched only while none is held. The uiat01 bundle is reloaded on
        // every call, and the previous one is unloaded first.
        if (mLoadedFont == null) {
            preloadBundleFont = new WWW(RMSGlobal.GetDataUrl("font/beLvFont01.u3dex"));
            yield return preloadBundleFont;
            if (preloadBundleFont != null) {
                if (preloadBundleFont.error == null && preloadBundleFont.bytes != null) {
                    mLoadedFont = preloadBundleFont.assetBundle;
                }

                preloadBundleFont.Dispose();
            }
        }

        if (mLoadedUIAT01 != null) {
            mLoadedUIAT01.Unload(false);
            mLoadedUIAT01 = null;
        }

        WWW preloadBundleUIAt01 = new WWW(RMSGlobal.GetDataUrl("particle/uiat01.u3dex"));
        yield return preloadBundleUIAt01;
        if (preloadBundleUIAt01 == null) {
            yield break;
        }

        if (preloadBundleUIAt01.error == null && preloadBundleUIAt01.bytes != null) {
            mLoadedUIAT01 = preloadBundleUIAt01.assetBundle;
        }

        preloadBundleUIAt01.Dispose();
    }
    #endregion

    private Object GetObjFromBytes(byte[] bytesAy, string resName, string dataPath) {
        Object loadObj;
        try {
            if (RMSGlobal.ChkIsPNGData(resName)) {
                byte[] byteArray;
                int width, texFormat;
                Texture2D loadTex;
                // The bytes are transformed in place with the key 13, then decompressed. The
                // result starts with a 3-byte header: a UInt16 width and one format byte. The rest
                // is raw pixel data for a square width-by-width texture, so a decompressed length
                // of 3+N gives N data bytes.
                StringUtil.XorBytes(bytesAy, 13);
                ZLibUtil.DeCompress(ref bytesAy);
                byteArray = new byte[bytesAy.Length - 3];
                System.Array.Copy(bytesAy, 3, byteArray, 0, byteArray.Length);
                width = System.BitConverter.ToUInt16(bytesAy, 0);
                texFormat = bytesAy[2];
                loadTex = new Texture2D(width, width, (TextureFormat)texFormat, false);
                loadTex.wrapMode = TextureWrapMode.Clamp;
                loadTex.LoadRawTextureData(byteArray);
                loadTex.Apply();
                loadObj = loadTex;
            } else {
                loadObj = null;
            }
        } catch (Exception ex) {
            Debug.Log("============RMS.GetObjFromBytes 反序列化資料發生錯誤:" + resName + " ==" + ex.ToString());
            loadObj = null;
        }

        return loadObj;
    }

    private void AddCacheObj(string objName, ObjCache cacheObj) {
        // A repeated name replaces the earlier entry, so the last one added wins.
        if (mObjectCacheDic.ContainsKey(objName)) {
            mObjectCacheDic.Remove(objName);
        }

        mObjectCacheDic.Add(objName, cacheObj);
    }

    /// <summary>
    /// Returns a stored entry only when the object cache is enabled and the name is present;
    /// otherwise it returns mNullObjCache.
    /// </summary>
    private ObjCache FindObjData(string name) {
        if (mIsUseObjCache) {
            if (mObjectCacheDic.ContainsKey(name)) {
                return mObjectCacheDic[name];
            }
        }

        return mNullObjCache;
    }

    #region 清理不使用的資料
    //brief 清理不使用的資料
    public IEnumerator ClearUnusedObj() {
        // mIsClearing marks a pass as running. The half-second wait comes before anything is
        // released.
        mIsClearing = true;
        yield return new UnityEngine.WaitForSeconds(0.5f);
        if (mTempAssetBundle != null)
            mTempAssetBundle.Unload(false);
        mTempAssetBundleName = string.Empty;
        var keys = mObjectCacheDic.Keys.GetEnumerator();
        while (keys.MoveNext()) {
            var key = keys.Current;
            var Temp = mObjectCacheDic[key];
            // Each entry is cleared before the dictionary is emptied.
            Temp.Clear();
        }
        mObjectCacheDic.Clear();
        // UnloadUnusedAssets is skipped while GData.mIsOpenUrlPage is set; GC.Collect runs either
        // way.
        if (!GData.mIsOpenUrlPage)
            yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        mIsClearing = false;
        // If a request came in during this pass, exactly one more pass starts afterwards.
        if (mIsNeedClear) {
            mIsNeedClear = false;
            DoClearUnusedObj();
        }
    }
    private bool mIsClearing;
    private bool mIsNeedClear;

    /// <summary>
    /// While a pass runs, any number of calls collapse into a single pending pass.
    /// </summary>
    public void DoClearUnusedObj() {
        if (mIsClearing) {
            mIsNeedClear = true;
            return;
        }
        CoroutineManager.StartCoroutineEx(MonoSingleton<RMS>.Inst.ClearUnusedObj(), false);
    }
    #endregion
}
