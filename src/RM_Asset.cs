/*
 * Defines the records a resource manager uses to find asset bundles and hold loaded objects.
 * RMSData maps string keys to ResData entries, and each entry builds a bundle path from a folder
 * and a bundle name. The coroutine Load chooses its source from GDefine._LoadType: a config file
 * under streaming assets, a local data path, or a server URL. The bytes it gets go through
 * StringUtil.XorBytes with XOR_BYTE, then are read as UTF-8 JSON and decoded into that dictionary.
 * ObjCache and ResObj hold a reference to a loaded Unity object so it can be dropped later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

[Serializable]
public struct ObjCache
{
    public int useNum;
    public UnityEngine.Object tempObj;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ObjCache(bool boolFlag)
    {
        useNum = 0;
        tempObj = null;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Clear()
    {
        tempObj = null;
    }
}

public class ResObj
{
    private UnityEngine.Object _loadObj;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ResObj() 
    { 
    }

    public UnityEngine.Object loadedObj 
    { 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return _loadObj; } 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { _loadObj = value; } 
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DelObj()
    {
        // Unity's overloaded == also treats a destroyed object as null, so a destroyed object
        // skips the assignment.
        if (loadedObj == null)
        {
            return;
        }
        loadedObj = null;
    }
}

[Serializable]
public class ResData
{
    private string Astbdl;

    private string _FolderPath;

    public string AstbdlName
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return Astbdl; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { Astbdl = value; }
    }

    public string FolderPath
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return _FolderPath; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { _FolderPath = value; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string GetBundlePath()
    {
        // For example, FolderPath "ui" and AstbdlName "main" give "ui/main", and an empty
        // FolderPath gives just "main". A null FolderPath is not equal to string.Empty, so it
        // gives "/main".
        return FolderPath == string.Empty ? AstbdlName : FolderPath + "/" + AstbdlName;
    }
}

[Serializable]
public class RMSData
{
    /// <summary>
    /// This stays null until one of the Load methods assigns it, and each load replaces the whole
    /// dictionary.
    /// </summary>
    private Dictionary<string, ResData> ResDataList;

    private const byte XOR_BYTE = 134;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Dictionary<string, ResData> ResDataAy()
    {
        return ResDataList;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AddData(string key, ResData data)
    {
        try
        {
            if (!ResDataList.ContainsKey(key))
            {
                ResDataList.Add(key, data);
            }
            else
            {
                Debug.LogWarning("Already Has  ResDataList : " + key);
            }
        }
        catch
        {
            Debug.LogError("AddData error Key : " + key);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public System.Collections.IEnumerator Load()
    {
        byte[] bytes = null;
        string loadpath;

        if (GDefine._LoadType == EDataLoadType.StreamingAssets)
        {
            loadpath = Application.streamingAssetsPath + "/" + RMSGlobal.RESMAGDATA_FILE + ".conf";
            if (loadpath.Contains("://"))
            {
                WWW loadWww = new WWW(loadpath);
                // The coroutine pauses here until the request completes. An error leaves bytes
                // null, and the null check below ends the load.
                yield return loadWww;
                if (loadWww != null)
                {
                    if (loadWww.error == null)
                    {
                        bytes = loadWww.bytes;
                    }
                    loadWww.Dispose();
                }
                if (bytes == null)
                {
                    DLog.Log(null, "本地未发现配置文件 使用服务器下载流");
                    yield break;
                }
            }
            else
            {
                try
                {
                    bytes = File.ReadAllBytes(loadpath);
                }
                catch
                {
                    DLog.Log(null, "本地未发现配置文件 使用服务器下载流");
                    yield break;
                }
            }
        }
        else if (GDefine._LoadType == EDataLoadType.Asset)
        {
            loadpath = RMSGlobal.GetDataPath(RMSGlobal.RESMAGDATA_FILE);
            if (loadpath.Contains("://"))
            {
                WWW assetWww = new WWW(loadpath);
                yield return assetWww;
                if (assetWww != null)
                {
                    if (assetWww.error == null)
                    {
                        bytes = assetWww.bytes;
                    }
                    assetWww.Dispose();
                }
                if (bytes == null)
                {
                    DLog.Log(null, "读取本地配置文件失败");
                    yield break;
                }
            }
            else
            {
                try
                {
                    bytes = File.ReadAllBytes(loadpath);
                }
                catch
                {
                    DLog.Log(null, "读取本地配置文件失败");
                    yield break;
                }
            }
        }
        else
        {
            // If the request has an error, bytes stays null and the check after this branch ends
            // the coroutine without logging.
            string url = RMSGlobal.GetDataServerUrl(RMSGlobal.RESMAGDATA_FILE, (long)0);
            WWW serverWww = new WWW(url);
            yield return serverWww;
            if (serverWww != null)
            {
                if (serverWww.error == null)
                {
                    bytes = serverWww.bytes;
                    if (bytes == null)
                    {
                        DLog.Log(null, "从服务器下载配置文件失败");
                        yield break;
                    }
                }
                serverWww.Dispose();
            }
        }

        if (bytes == null)
        {
            yield break;
        }

        // The bytes are changed in place before decoding. The same step with the same constant is
        // repeated in Load(string), so both paths read the same file format.
        StringUtil.XorBytes(bytes, XOR_BYTE);

        using (MemoryStream ms = new MemoryStream(bytes))
        {
            using (StreamReader sr = new StreamReader(ms, Encoding.UTF8))
            {
                string json = sr.ReadToEnd();
                // Decoding replaces the whole dictionary, so entries added earlier with AddData
                // are dropped.
                ResDataList = Tiny.Json.Decode<Dictionary<string, ResData>>(json);
                sr.Close();
            }
            ms.Close();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Load(string loadpath)
    {
        // OpenOrCreate creates an empty file when the path does not exist. Zero bytes are then
        // read, and an empty string is passed to the decoder.
        FileStream fs = new FileStream(loadpath, FileMode.OpenOrCreate);
        BinaryReader br = new BinaryReader(fs, Encoding.UTF8);
        byte[] bytes;
        bytes = br.ReadBytes((int)br.BaseStream.Length);
        StringUtil.XorBytes(bytes, XOR_BYTE);
        MemoryStream ms = new MemoryStream(bytes);
        StreamReader sr = new StreamReader(ms, Encoding.UTF8);
        string json = sr.ReadToEnd();
        ResDataList = Tiny.Json.Decode<Dictionary<string, ResData>>(json);
        sr.Close();
        ms.Close();
        br.Close();
        fs.Close();
    }
}
