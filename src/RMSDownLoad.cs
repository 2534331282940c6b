/*
 * Keeps a saved list of downloaded asset files (path, version, MD5) in line with a server list,
 * using Unity coroutines. LoadDataList fetches an optional light list, the server list and the
 * saved local list, and GetDownloadDataList queues every path whose server version is newer. The
 * public DownloadFiles, DownloadFilesLight and DownloadFstPack pick entries from that queue and
 * pass them to the private DownloadFiles loop, which fetches each file with DownloadFile and
 * writes it in WriteProc on a worker thread. The coroutine and the thread share static fields: the
 * loops poll mNowDownloadPath until it returns to empty, then read mDownloadOk and mDownloadStep.
 * Each success is recorded with UpdateLocalDataList and persisted by SaveLocalDataList.
 */
#define DEBUG_LEVEL_WARN

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;

public partial class RMSDownLoad {
    //ダウンロード用静的データ
    static EDownLoadStep mDownloadStep;
    /// <summary>
    /// Status that callers read; most coroutines here set it on success or failure.
    /// </summary>
    public static EDownLoadStep DownloadStep {get { return mDownloadStep; } set {mDownloadStep = value;}}
    /// <summary>
    /// Saved list keyed by file path, filled from the stored text and raised to the new version
    /// after each successful write.
    /// </summary>
    static Dictionary<string, FileItem> mLocalABDataDic;
    /// <summary>
    /// Server entries newer than the local ones, keyed by path; the public DownloadFiles and
    /// DownloadFilesLight empty it once they have copied what they need.
    /// </summary>
    static Dictionary<string, FileItem> mDownloadABDataDic;
    /// <summary>
    /// Paths named in the light list; only the keys are used, the values are always 0.
    /// </summary>
    static Dictionary<string, byte> mDownloadLightDic;
    /// <summary>
    /// True only after GetDownloadDataList queued something and before an entry point cleared the
    /// queue.
    /// </summary>
    public static bool IsNeedDownload { get { return mDownloadABDataDic.Count > 0; } }
    /// <summary>
    /// Target of the file being fetched or written; non-empty while work is in progress and set
    /// back to empty by WriteProc's finally or by a failed fetch, which is what the waiting loops
    /// poll for.
    /// </summary>
    static string mNowDownloadPath;
    /// <summary>
    /// Bytes handed from the coroutine to the write thread; WriteProc nulls them when it ends.
    /// </summary>
    static byte[] mNowDownloadBytes;
    /// <summary>
    /// Expected MD5 for the current file; an empty value skips the check.
    /// </summary>
    static string mChkMD5;

    /// <summary>
    /// Result of the last write, read by the loops only after mNowDownloadPath is empty again.
    /// </summary>
    static bool mDownloadOk;
    /// <summary>
    /// Set when the file name marks a pack whose entries are unpacked into a folder.
    /// </summary>
    static bool mIsPNG;
    static bool mIsDecompress;

    /// <summary>
    /// Starts in SomeError so nothing reads as finished before a coroutine has run.
    /// </summary>
    static RMSDownLoad() {
        mDownloadStep = EDownLoadStep.SomeError;
        mLocalABDataDic = new Dictionary<string, FileItem>();
        mDownloadABDataDic = new Dictionary<string, FileItem>();
        mDownloadLightDic = new Dictionary<string, byte>();
        mNowDownloadPath = string.Empty;
        mChkMD5 = string.Empty;
        mDownloadOk = false;
        mIsPNG = false;
        mIsDecompress = false;
    }

    static void GetDownloadLightList(string lightList) {
        StringReader sr = new StringReader(lightList);
        string oneData=string.Empty;
        do {
            oneData = sr.ReadLine();
            // ReadLine returns null at the end of the text, which ends the loop; blank lines are
            // skipped.
            if(oneData==null) break;
            if(oneData!=string.Empty) mDownloadLightDic.Add(oneData, 0);
        } while(oneData!=null);
    }
    //データリストへ追加
    static void GetDownloadDataList(string localList, string latestList) {
        // Each line is path, version and MD5 joined by the split string. Lines whose version is
        // not a number are skipped.
        string[] saved = localList.Split(RMSGlobal.SPLIT_STRENDL, StringSplitOptions.RemoveEmptyEntries);
        string[] latest;
        FileItem temp = null;
        FileItem temp2;
        FileItem temp3;

        //セーブされたデータをローカルデータへ追加
        for(int i=0; i<saved.Length;i++) {
            temp = new FileItem(true);
            latest =  saved[i].Split(RMSGlobal.SPLIT_STR, StringSplitOptions.None);
            temp.filePath = latest[0];
            if(!long.TryParse(latest[1], out temp.fileVer))
                continue;
            temp.fileMD5 = latest[2];
            mLocalABDataDic.Add(latest[0], temp);
        }
        //最新のデータリストと比較してダウンロードDicへ追加
        latest = latestList.Split(RMSGlobal.SPLIT_STRENDL, StringSplitOptions.RemoveEmptyEntries);
        for(int i=0; i<latest.Length;i++) {
            string[] tmp1 = latest[i].Split(RMSGlobal.SPLIT_STR, StringSplitOptions.None);
            temp = new FileItem(true);
            if(!long.TryParse(tmp1[1], out temp.fileVer))
                continue;
            temp.fileMD5 = tmp1[2];
            temp.filePath = tmp1[0];

            // Example: local a at version 3, server a at 5 is queued; server a at 3 or lower is
            // skipped. A path missing locally is always queued.
            if(mLocalABDataDic.ContainsKey(tmp1[0])) {
                temp2 = mLocalABDataDic[tmp1[0]];
                //ローカルが同じか新しいバージョンならスキップ
                if(temp2.fileVer >= temp.fileVer)
                    continue;
            }
            //ダウンロードリストに既にある場合は新しい方を残す
            if(mDownloadABDataDic.ContainsKey(tmp1[0])) {
                // When the server list names a path twice the higher version stays: 4 then 6 keeps
                // 6, 6 then 4 keeps 6.
                temp3 = mDownloadABDataDic[tmp1[0]];
                if(temp.fileVer > temp3.fileVer) {
                    mDownloadABDataDic.Remove(tmp1[0]);
                    mDownloadABDataDic.Add(tmp1[0], temp);
                }
            } else {
                mDownloadABDataDic.Add(tmp1[0], temp);
            }
        }
        // Set only when both lists were parsed to the end.
        mDownloadStep = EDownLoadStep.GetListOver;
    }



    //指定のファイルのダウンロード
    static IEnumerator DownloadFiles(List<FileItem> dlList, bool downloadUI=true) {
        // An empty or null list returns without changing the step.
        if(dlList==null || dlList.Count==0) yield break;
        if(downloadUI) {
            // Shows the download dialog and waits until it is visible before fetching.
            yield return MonoSingleton<UI_Downloading>.Inst.ShowDownloading(10040);
            while(!MonoSingleton<UI_Downloading>.Inst.Visible) yield return null;
        } else {
            QuickLoadingEff.LoadingStart();
        }
        float downloadOkCount = 0f;
        for(int i=0; i<dlList.Count;i++) {
            // DownloadFile returns once the write thread is started, so the next line waits for
            // the thread to clear the path.
            yield return DownloadFile(dlList[i].filePath, dlList[i].fileVer, dlList[i].fileMD5);
            //書き込みスレッドの終了待ち
            while(mNowDownloadPath!=string.Empty) yield return null;
            // Progress uses the index before this file counts, so 4 files report 0, 0.25, 0.5 and
            // 0.75.
            downloadOkCount = (float)i/(float)dlList.Count;
            if(downloadUI) MonoSingleton<UI_Downloading>.Inst.GoNext(downloadOkCount);
            else QuickLoadingEff.SetProgress(downloadOkCount);
            if(mDownloadOk) {
                UpdateLocalDataList(dlList[i].filePath, dlList[i].fileVer, dlList[i].fileMD5);
                // Every tenth index (9, 19, ...) saves the list so far and unloads unused assets.
                if((i+1)%10==0) {
                    SaveLocalDataList();
                    yield return UnityEngine.Resources.UnloadUnusedAssets();
                }
            } else {
                // Saves what succeeded so far. Only WriteProcError stops the loop; a fetch or MD5
                // failure moves on to the next file.
                SaveLocalDataList();
                DLog.Log(null, "WriteError: "+ dlList[i].filePath);
                //保存に失敗した場合は中断
                if(RMSDownLoad.mDownloadStep==EDownLoadStep.WriteProcError) yield break;
            }
        }
        // A SomeError set by any file survives the loop; otherwise the run ends as DownloadOver.
        if(RMSDownLoad.mDownloadStep!=EDownLoadStep.SomeError)
            RMSDownLoad.mDownloadStep = EDownLoadStep.DownloadOver;
        mNowDownloadBytes = null;
        //save
        SaveLocalDataList();
        System.GC.Collect();
    }

    //個別指定のダウンロード
    static IEnumerator DownloadFile(string filePath, long fileVer = 0, string fileMD5 = "") {
        // Only .pkg files (PACKAGE_DATA_EXT) are inflated before the MD5 check and the write.
        mIsDecompress = Path.GetExtension(filePath).Equals(RMSGlobal.PACKAGE_DATA_EXT);
        // Resets the per-file flags that WriteProc reads.
        mDownloadOk = false;
        mChkMD5 = fileMD5;
        mIsPNG = false;
        //ファイル保存用の場所を用意しておく
        string pngName = Path.GetFileNameWithoutExtension(filePath);
        // A pack is saved into a folder named after the file without its extension; other files
        // get their parent directory created.
        if(RMSGlobal.ChkIsPNGData(pngName)) {
            mNowDownloadPath = RMSGlobal.GetDLFileSavePath(Path.GetDirectoryName(filePath)+"/"+pngName);
            StringUtil.CheckDirectory(mNowDownloadPath);
            mIsPNG = true;
        } else {
            pngName = string.Empty;
            mNowDownloadPath = RMSGlobal.GetDLFileSavePath(filePath);
            StringUtil.CheckDirectory(Path.GetDirectoryName(mNowDownloadPath));
        }
        // The URL is built from the path and the version.
        WWW www = new WWW(RMSGlobal.GetDataServerUrl(filePath, fileVer));
        yield return www;
        if(www != null && www.error == null) {
            try {
                // Copies the bytes into the shared buffer before disposing the request, then
                // writes them on a separate thread.
                mNowDownloadBytes = new byte[www.bytes.Length];
                www.bytes.CopyTo(mNowDownloadBytes, 0);
                www.Dispose();
                //書き込みは別スレッドで行う
                Thread writeThread = new Thread(new ThreadStart(WriteProc));
                writeThread.Start();
            } catch(Exception we) {
                DLog.Log(null, "WWW.bytes:"+filePath+":"+we.Message);
                // Clearing the path releases the caller's waiting loop even though no thread was
                // started.
                mDownloadStep = EDownLoadStep.SomeError;
                mNowDownloadPath = string.Empty;
            }
        } else {
            DLog.Log(null, "WWW.bytes:"+filePath+":"+www.error);
            mDownloadStep = EDownLoadStep.SomeError;
            mNowDownloadPath = string.Empty;
            if(www != null) www.Dispose();
        }
    }

    //データを書き出す（スレッドないで動作させるよ）
    //のでResourcesクラスは使えません
    static void WriteProc() {
        try {
            if(mIsDecompress) {
                ZLibUtil.DeCompress(ref mNowDownloadBytes);
            }
            // The MD5 is checked only when an expected value was given, as for the magic data file
            // fetched with an empty one.
            if(mChkMD5==string.Empty || StringUtil.ToMD5(mNowDownloadBytes).Equals(mChkMD5)) {
                if(mIsPNG) {
                    int count;
                    string dlFileName;
                    using(MemoryStream wms = new MemoryStream(mNowDownloadBytes)) {
                        using(BinaryReader rd = new BinaryReader(wms)) {
                            // A pack is a run of records: an Int32 byte count, a length-prefixed
                            // name, then that many bytes, each written as folder/name plus the
                            // package extension.
                            while(rd.BaseStream.Position<rd.BaseStream.Length) {
                                count = rd.ReadInt32();
                                dlFileName = rd.ReadString();
                                byte[] entryBytes = rd.ReadBytes(count);
                                string entryPath = mNowDownloadPath+"/"+dlFileName+RMSGlobal.PACKAGE_DATA_EXT;
                                // An entry whose resolved path leaves the folder is skipped and
                                // the rest are still written.
                                if(!IsInsideFolder(mNowDownloadPath, entryPath)) {
                                    DLog.Log(null, "Invalid pack entry:"+mNowDownloadPath+" skip entry");
                                    continue;
                                }
                                File.WriteAllBytes(entryPath, entryBytes);
                            }
                            rd.Close();
                        }
                        wms.Close();
                    }
                } else
                    File.WriteAllBytes(mNowDownloadPath, mNowDownloadBytes);
                // Set only after every write finished without an exception.
                mDownloadOk = true;
            } else {
                mDownloadStep = EDownLoadStep.SomeError;
                DLog.Log(null, "Chk File MD5 Error:"+mNowDownloadPath+"skip dl");
            }
        } catch {
            // Any exception, such as bad compressed data, a cut-off record or a file error,
            // becomes WriteProcError, which stops the DownloadFiles loop.
            mDownloadStep = EDownLoadStep.WriteProcError;
            DLog.Log(null, "WriteProcError:"+mNowDownloadPath+"skip dl");
        } finally {
            // Always cleared, so the polling loops end whatever happened.
            mNowDownloadPath = string.Empty;
            mNowDownloadBytes = null;
        }
    }

    static bool IsInsideFolder(string folder, string path) {
        // The trailing separator keeps a folder /d from matching /d2/x; /d/x resolves under /d/
        // and passes.
        string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        return full.StartsWith(baseFull, StringComparison.Ordinal);
    }

    /// <summary>
    /// Keeps the higher version: an existing 5 with an incoming 5 or 4 is left alone, an incoming 6
    /// replaces it.
    /// </summary>
    static void UpdateLocalDataList(string dataName, long fileVer, string fileMD5) {
        FileItem newData = null;
        FileItem comparison;
        if(mLocalABDataDic.ContainsKey(dataName)) {
            newData = new FileItem(true);
            comparison = mLocalABDataDic[dataName];
            if(comparison.fileVer >= fileVer) return;
            mLocalABDataDic.Remove(dataName);
        } else {
            newData = new FileItem(true);
        }
        newData.filePath = dataName;
        newData.fileVer = fileVer;
        newData.fileMD5 = fileMD5;
        mLocalABDataDic.Add(dataName, newData);
    }

    //ローカルのデータリストを取得してきて辞書を作る
    //そのまま最新のデータリストをダウンロードする
    public static IEnumerator LoadDataList() {
        // Starts as SomeError so any early exit reports failure, and clears both lists before
        // rebuilding them.
        mDownloadStep = EDownLoadStep.SomeError;
        mLocalABDataDic.Clear();
        mDownloadABDataDic.Clear();
        string dlURL;
        WWW mWWW;
        //軽量DLリストは未取得の場合のみ
        if(mDownloadLightDic.Count <= 0) {
            dlURL = RMSGlobal.GetDataServerUrl(RMSGlobal.LIGHT_DATA_FILE_LIST, 0);
            mWWW = new WWW(dlURL);
            yield return mWWW;
            if(mWWW==null || mWWW.error!=null) {
                mDownloadStep = EDownLoadStep.SomeError;
                mNowDownloadPath = string.Empty;
                if(mWWW!=null) {
                    mWWW.Dispose();
                    mWWW = null;
                }
                yield break;
            }
            GetDownloadLightList(mWWW.text);
            mWWW.Dispose();
            mWWW = null;
        }
        //最新のデータリスト
        dlURL = RMSGlobal.GetDataServerUrl(RMSGlobal.ASSET_DATA_FILE_LIST, 0);
        mWWW = new WWW(dlURL);
        yield return mWWW;
        string latestList = string.Empty;
        if(mWWW==null || mWWW.error!=null) {
            mDownloadStep = EDownLoadStep.SomeError;
            mNowDownloadPath = string.Empty;
            if(mWWW!=null) {
                mWWW.Dispose();
                mWWW = null;
            }
            yield break;
        }
        latestList = mWWW.text;
        mWWW.Dispose();
        mWWW = null;
        //前回のそれ
        dlURL = RMSGlobal.GetDataUrl(RMSGlobal.ASSET_DATA_FILE_LIST);
        mWWW = new WWW(dlURL);
        yield return mWWW;
        string localList = string.Empty;
        if(mWWW!=null) {
            if(mWWW.error!=null) mNowDownloadPath = string.Empty;
            else localList = mWWW.text;
            mWWW.Dispose();
            mWWW = null;
        }
        GetDownloadDataList(localList, latestList);
    }
    //指定ダウンロード（AssetBundleダウンロード）
    public static IEnumerator DownloadFiles() {
        // Nothing queued means the game can start.
        if(mDownloadABDataDic.Count<=0) {
            mDownloadStep=EDownLoadStep.EnterGame;
            yield break;
        }
        List<FileItem> downloadList = new List<FileItem>();
        foreach(FileItem ss in mDownloadABDataDic.Values) {
            downloadList.Add(ss);
        }
        // Clearing the queue before downloading makes IsNeedDownload false.
        mDownloadABDataDic.Clear();
        if(downloadList.Count>0)
            yield return DownloadFiles(downloadList);
        else
        {
            mDownloadStep=EDownLoadStep.EnterGame;
        }
        yield break;
    }

    public static IEnumerator DownloadFilesLight() {
        if(mDownloadABDataDic.Count<=0) {
            mDownloadStep=EDownLoadStep.EnterGame;
            yield break;
        }
        List<FileItem> downloadList = new List<FileItem>();
        foreach(FileItem ss in mDownloadABDataDic.Values) {
            // Only light-listed paths are fetched; the others are dropped with the cleared queue
            // until the next LoadDataList.
            if(mDownloadLightDic.ContainsKey(ss.filePath)) {
                downloadList.Add(ss);
            }
        }
        mDownloadABDataDic.Clear();
        if(downloadList.Count>0)
            yield return DownloadFiles(downloadList, true);
        else
        {
            mDownloadStep=EDownLoadStep.EnterGame;
        }
        yield break;
    }
    
    /// <summary>
    /// 基本的なアセットをプレハブのDLを行います
    /// </summary>
    /// <returns></returns>
	public static IEnumerator DownloadFstPack() {
	    // With nothing queued this entry point ends as DownloadOver, and it leaves the queue in
	    // place.
	    if (mDownloadABDataDic.Count <= 0) {
	        mDownloadStep = EDownLoadStep.DownloadOver;
	        yield break;
	    }
	    List<FileItem> downloadList = new List<FileItem> ();
	    //最初にダウンロードするアセットパックから順番にリストを作っていく
	    for (int i = 0; i < RMSGlobal.FIRSTPACK_ABNAME_AY.Length; i++) {
	        if (mDownloadABDataDic.ContainsKey(RMSGlobal.FIRSTPACK_ABNAME_AY[i])) {
	            downloadList.Add(mDownloadABDataDic[RMSGlobal.FIRSTPACK_ABNAME_AY[i]]);
	        }
	    }

	    for (int i = 0; i < RMSGlobal.BASIC_ABNAME_AY.Length; i++) {
	        if (mDownloadABDataDic.ContainsKey(RMSGlobal.BASIC_ABNAME_AY[i])) {
	            downloadList.Add(mDownloadABDataDic[RMSGlobal.BASIC_ABNAME_AY[i]]);
	        }
	    }

	    if (downloadList.Count > 0)
	        yield return DownloadFiles(downloadList, false);
	    else {
	        mDownloadStep = EDownLoadStep.DownloadOver;
	    }
	    yield break;
	}

    /// <summary>
    /// マジック数値の定義ファイルを取得
    /// これは一番最初に必ず取得しておく必要がある
    /// </summary>
    /// <returns></returns>
	public static IEnumerator DownloadResMagData() {
        // Makes sure the save root exists before the first file is written.
        StringUtil.CheckDirectory(RMSGlobal.GetDLFileSavePath(string.Empty));
        yield return DownloadFile(RMSGlobal.RESMAGDATA_FILE, 0, string.Empty);
        //書き込みスレッドの終了待ち
        while(mNowDownloadPath != string.Empty) yield return null;
        if(!mDownloadOk) yield break;
        // Reloads the data only after a successful write, then reports ResMagDLOver.
        yield return MonoSingleton<RMS>.Inst.ReLoadRD();
        mDownloadStep = EDownLoadStep.ResMagDLOver;
	}
    //バージョンの確認ダウンロード
    public static IEnumerator LoadVersion() {
        string dlURL = RMSGlobal.GetDataServerUrl("version.txt", 0);
        WWW mWWW = new WWW(dlURL);
        yield return mWWW;
        if(mWWW.error!=null) {
            mDownloadStep = EDownLoadStep.SomeError;
            mNowDownloadPath = string.Empty;
            mWWW.Dispose();
            yield break;
        }
        // The server text must equal the built-in string exactly; any difference, such as a
        // trailing newline, yields NeedNewVersion.
        if("1.0.7309.19194".Equals(mWWW.text)) {
            mDownloadStep = EDownLoadStep.VersionOk;
        } else {
            mDownloadStep = EDownLoadStep.NeedNewVersion;
        }
        mWWW.Dispose();
    }

    //メンテナンス情報を取得する
    public static IEnumerator LoadMaintainMsg() {
        string dlURL = RMSGlobal.GetDataServerUrl("maintain.txt", 0);
        WWW mWWW = new WWW(dlURL);
        yield return mWWW;
        // A failed or empty fetch leaves GData.mMaintainMsg unchanged and the step untouched.
        if(mWWW.error!=null || string.IsNullOrEmpty(mWWW.text)) {
            mWWW.Dispose();
            yield break;
        }
        GData.mMaintainMsg = mWWW.text;
        mWWW.Dispose();
    }

    public static void SaveLocalDataList() {
        string saveLocalData = string.Empty;
        foreach(string key in mLocalABDataDic.Keys) {
            // Uses the first split strings, the same format GetDownloadDataList reads back.
            saveLocalData = saveLocalData+key+RMSGlobal.SPLIT_STR[0]+mLocalABDataDic[key].fileVer+RMSGlobal.SPLIT_STR[0]+mLocalABDataDic[key].fileMD5+RMSGlobal.SPLIT_STRENDL[0];
        }
        // An empty list writes nothing, so the file already on disk is kept.
        if(saveLocalData!=string.Empty) {
            string localPath = RMSGlobal.GetDLFileSavePath(RMSGlobal.ASSET_DATA_FILE_LIST);
            File.WriteAllText(localPath, saveLocalData);
            saveLocalData=string.Empty;
        } else {
            saveLocalData=string.Empty;
        }
    }
}
