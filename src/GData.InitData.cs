/*
 * Holds GData's startup data work: it reports the relogin state of two sockets, fills the
 * money-event and chat arrays, and provides coroutines that load binary text assets into lookup
 * tables, scenario data and stage maps. Each loader clears its target, yields until
 * PacketData.LoadTextAstData finishes, then reads values in order with Get<T>, so the read order
 * must match the file layout. Of the loaders here, LoadStructData alone advances the downloading
 * screen when it ends.
 */
#define DEBUG_LEVEL_WARN

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public partial class GData
{
	public static bool IsSODReLogin
	{
		get
		{
			// True only while the socket is logged in and also flagged as a relogin.
			return mSODSocket.NowIsLogin && mSODSocket.IsReLogin;
		}
	}

	public static bool IsMFCReLogin
	{
		get
		{
			return mMFCSocket.NowIsLogin && mMFCSocket.IsReLogin;
		}
	}

	public static void InitData()
	{
		// Puts a fresh entry in every slot, discarding earlier contents.
		for (int i = 0; i < mMoneyEvtDataAy.Length; i++)
		{
			mMoneyEvtDataAy[i] = new TMoneyEvent(true);
		}
		for (int j = 0; j < mChatDataListAy.Length; j++)
		{
			mChatDataListAy[j] = new List<TChatData>();
		}
	}

	/// <summary>
	/// The file is a run of blocks, each an int count followed by that many V records, and block n
	/// fills dataDicAy[n]. Example: with two dictionaries and a file holding 3, r, r, r, 2, r, r,
	/// three records go to the first and two to the second. Reading stops after the last dictionary
	/// even if data remains.
	/// </summary>
	public static IEnumerator LoadStructData<K, V>(string fileName, bool isUTF8, params Dictionary<K, V>[] dataDicAy)
	{
		for (int j = 0; j < dataDicAy.Length; j++)
		{
			if (dataDicAy[j] == null)
			{
				UnityEngine.Debug.LogError(fileName + " : dataDicAy[" + j + "] is NULL. nullのテーブル参照先があります。");
				// Aborting here leaves the earlier dictionaries cleared and skips GoNext.
				yield break;
			}
			dataDicAy[j].Clear();
		}
		PacketData packetData = new PacketData();
		yield return packetData.LoadTextAstData(fileName);
		int num = 0;
		int lvIdx = 0;
		V val2 = default(V);
		if (packetData.Size > 0)
		{
			while (packetData.Index < packetData.Size)
			{
				num = packetData.Get<int>();
				for (int i = 0; i < num; i++)
				{
					val2 = packetData.Get<V>(val2, isUTF8);
					object o = val2;
					Type type = o.GetType();
					FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
					// The key is the first public instance field returned by reflection, unboxed
					// to K; a type mismatch throws InvalidCastException.
					K val = (K)fields[0].GetValue(o);
					if (dataDicAy[lvIdx].ContainsKey(val))
					{
						UnityEngine.Debug.LogError(fileName + " : duplicate key ->  lvIdx:" + (lvIdx + 1) + ", key:" + val + " テーブル参照キーが重複しています。");
						// On a duplicate key, the first record read is kept.
						continue;
					}
					dataDicAy[lvIdx].Add(val, val2);
				}
				lvIdx++;
				if (lvIdx >= dataDicAy.Length)
				{
					break;
				}
			}
		}
		packetData.Clear();
		packetData = null;
		// Runs even when the file was empty, so the download sequence still moves on.
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	public static IEnumerator LoadAvgData(int avgID, TAvgData avgData)
	{
		if (avgData == null)
		{
			UnityEngine.Debug.LogError("LoadAvgData : avgData is null.");
			yield break;
		}
		avgData.Clear();
		string avgFileName = GFunction.GetAvgFileName(avgID);
		PacketData packetData = new PacketData();
		yield return packetData.LoadTextAstData(avgFileName);
		if (packetData.Size > 0)
		{
			ushort eventCount = 0;
			ushort actorCount = 0;
			ushort praCount = 0;
			avgData.avgID = packetData.Get<ushort>();
			avgData.initBgPicID = packetData.Get<ushort>();
			avgData.initBgmID = packetData.Get<ushort>();
			actorCount = packetData.Get<ushort>();
			// Counts over 20 actors or 2000 events abort midway, leaving avgData partly filled.
			if (actorCount > 20)
			{
				DLog.Log(null, "LoadAvgData : actor count exceeds " + 20);
				yield break;
			}
			avgData.SetActorAy(actorCount);
			for (int k = 0; k < actorCount; k++)
			{
				avgData.actorAy[k] = packetData.Get<ushort>();
			}
			eventCount = packetData.Get<ushort>();
			if (eventCount > 2000)
			{
				DLog.Log(null, "LoadAvgData : event count exceeds " + 2000);
				yield break;
			}
			avgData.SetAvgEventAy(eventCount);
			// Each event is eventID, effID, a parameter count, then that many ints.
			for (int i = 0; i < eventCount; i++)
			{
				avgData.avgEventAy[i].eventID = packetData.Get<ushort>();
				avgData.avgEventAy[i].effID = packetData.Get<ushort>();
				praCount = packetData.Get<ushort>();
				avgData.avgEventAy[i].SetPraAy(praCount);
				for (int j = 0; j < praCount; j++)
				{
					avgData.avgEventAy[i].praAy[j] = packetData.Get<int>();
				}
			}
		}
		packetData.Clear();
		packetData = null;
	}

	public static IEnumerator LoadStageMapData(int mapID, TStageMap mapData)
	{
		if (mapData == null)
		{
			UnityEngine.Debug.LogError("LoadStageMapData : mapData is null.");
			yield break;
		}
		mapData.Clear();
		string stageMapFileName = GFunction.GetStageMapFileName(mapID);
		PacketData packetData = new PacketData();
		yield return packetData.LoadTextAstData(stageMapFileName);
		// The map is a header, then three sections with a ushort count each: custom blocks, custom
		// components and obstacles.
		if (packetData.Size > 0)
		{
			int count = 0;
			TMapBlockObj blockObj = new TMapBlockObj(true);
			mapData.mapID = packetData.Get<int>();
			mapData.mapWidth = packetData.Get<byte>();
			mapData.mapHeight = packetData.Get<byte>();
			mapData.defaultBlockGrp = packetData.Get<ushort>();
			count = packetData.Get<ushort>();
			for (int i = 0; i < count; i++)
			{
				blockObj = packetData.Get<TMapBlockObj>(blockObj);
				// Entries are keyed by their position string, and a repeated position keeps the
				// first entry.
				string keyStr = GFunction.GetKeyStr(blockObj.posX, blockObj.posY);
				if (mapData.customBlockDic.ContainsKey(keyStr))
				{
					continue;
				}
				mapData.customBlockDic.Add(keyStr, blockObj);
			}
			count = packetData.Get<ushort>();
			for (int k = 0; k < count; k++)
			{
				blockObj = packetData.Get<TMapBlockObj>(blockObj);
				string keyStr3 = GFunction.GetKeyStr(blockObj.posX, blockObj.posY);
				if (mapData.customCompDic.ContainsKey(keyStr3))
				{
					continue;
				}
				mapData.customCompDic.Add(keyStr3, blockObj);
			}
			TObsObj tObsObj = new TObsObj(true);
			count = packetData.Get<ushort>();
			for (int j = 0; j < count; j++)
			{
				// Obstacles carry only a position, one byte per axis.
				tObsObj.posX = packetData.Get<byte>();
				tObsObj.posY = packetData.Get<byte>();
				string keyStr2 = GFunction.GetKeyStr(tObsObj.posX, tObsObj.posY);
				if (!mapData.obstacleDic.ContainsKey(keyStr2))
				{
					mapData.obstacleDic.Add(keyStr2, tObsObj);
				}
			}
		}
		packetData.Clear();
		packetData = null;
	}
}
