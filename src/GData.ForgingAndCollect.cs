/*
 * Five coroutines fill static lookup tables of GData from binary data assets: equipment growth
 * flags, forging recipes, class rewards, card collection entries and card display settings. Each
 * one creates a PacketData and yields until LoadTextAstData has loaded the asset. It then clears
 * its target tables and reads a count followed by that many fixed-layout records, in stream order.
 * Finally it clears the packet and calls GoNext on the UI_Downloading singleton, so the tables are
 * filled before that call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public partial class GData
{
	public static IEnumerator LoadEqiupmentGrowAbleData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102762));

		// Clearing first makes a reload replace the table rather than merge into it; an empty
		// asset leaves it empty.
		mEquipmentAbleGrow.Clear();
		if (packet.Size > 0)
		{
			int growCnt = packet.Get<int>(false);
			for (int i = 0; i < growCnt; i++)
			{
				TAbleGrow ableGrow = new TAbleGrow(true);
				ableGrow.kindId = packet.Get<byte>(false);
				// One byte is read per slot of growable, so the array length set by the
				// TAbleGrow(true) constructor fixes the record size; a repeated kindId makes
				// Dictionary.Add throw.
				for (int k = 0; k < ableGrow.growable.Length; k++)
				{
					ableGrow.growable[k] = packet.Get<byte>(false);
				}
				mEquipmentAbleGrow.Add(ableGrow.kindId, ableGrow);
			}
		}
		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	public static IEnumerator LoadForgingData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102788));

		mForgingDataDic.Clear();
		mForgingBaseWpDic.Clear();
		if (packet.Size > 0)
		{
			int forgingCnt = packet.Get<int>(false);
			for (int i = 0; i < forgingCnt; i++)
			{
				TForgingData forgeData = new TForgingData(true);
				forgeData = packet.Get<TForgingData>(forgeData, false);
				if (forgeData.mainWpID == 0)
				{
					Debug.LogError(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102818) + i.ToString());
				}
				if (forgeData.baseWpID == 0)
				{
					Debug.LogError(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102884) + forgeData.mainWpID.ToString());
				}
				// A zero or repeated mainWpID is logged and skipped, so the first record for an ID
				// wins and later duplicates add nothing to either table.
				if (mForgingDataDic.ContainsKey(forgeData.mainWpID) || forgeData.mainWpID == 0)
				{
					Debug.LogError(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102948) + forgeData.mainWpID.ToString());
					continue;
				}
				mForgingDataDic.Add(forgeData.mainWpID, forgeData);
				// Builds a reverse index from base weapon to the weapons forged from it, e.g.
				// records (main 11, base 5) and (main 12, base 5) give 5 -> [11, 12].
				if (forgeData.baseWpID != 0)
				{
					if (!mForgingBaseWpDic.ContainsKey(forgeData.baseWpID))
					{
						List<ushort> wpList = new List<ushort>();
						mForgingBaseWpDic.Add(forgeData.baseWpID, wpList);
					}
					mForgingBaseWpDic[forgeData.baseWpID].Add(forgeData.mainWpID);
				}
			}
		}
		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	public static IEnumerator LoadClassRewardData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(103018));

		mClassRewardRank.Clear();
		mClassRewardTop.Clear();
		mClassRewardPoint.Clear();
		mClassRewardPlayTime.Clear();
		if (packet.Size > 0)
		{
			int cntClassReward = packet.Get<int>(false);
			for (int i = 0; i < cntClassReward; i++)
			{
				TClassReward cr = new TClassReward(true);
				// Field order is rankType, an ignored ushort, sheet, parms, then the item; the
				// read on the next line must stay to keep later fields aligned.
				ushort rankType = packet.Get<ushort>(false);
				packet.Get<ushort>(false);
				ushort sheet = packet.Get<ushort>(false);
				cr.parms = packet.Get<ushort>(false);
				TCommItemData item = new TCommItemData(true);
				item = packet.Get<TCommItemData>(item, false);
				cr.commItem = item;
				// Sheet picks the list, and sheet 1 is split by rankType: 100 goes to the top
				// list, 99 to the rank list; sheets other than 1 to 3 are read but dropped.
				switch (sheet)
				{
				case 1:
					if (rankType >= 100)
					{
						mClassRewardTop.Add(cr);
					}
					else
					{
						mClassRewardRank.Add(cr);
					}
					break;
				case 2:
					mClassRewardPoint.Add(cr);
					break;
				case 3:
					mClassRewardPlayTime.Add(cr);
					break;
				}
			}
		}
		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	public static IEnumerator LoadCardCollectData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(103048));

		uint nCardCollectInfoCnt = packet.Get<uint>(false);
		mCardCollectInfoDic.Clear();
		for (int i = 0; i < nCardCollectInfoCnt; i++)
		{
			TCardCollectInfo cardCollectInfo = new TCardCollectInfo(true);
			cardCollectInfo.charId = packet.Get<ushort>(false);
			cardCollectInfo.npcId = packet.Get<ushort>(false);
			cardCollectInfo.idx = packet.Get<byte>(false);
			cardCollectInfo.birth = packet.Get<ushort>(false);
			cardCollectInfo.bgIdx = packet.Get<byte>(false);
			cardCollectInfo.meetAVG = packet.Get<uint>(false);
			// Each record is 42 bytes: 2+2+1+2+1+4 for the header fields plus five unlock slots of
			// 4+1+1.
			for (int k = 0; k < 5; k++)
			{
				cardCollectInfo.unlockInfo[k] = default(TCardCollectUnlockNeed);
				cardCollectInfo.unlockInfo[k].stageId = packet.Get<uint>(false);
				cardCollectInfo.unlockInfo[k].lvNeed = packet.Get<byte>(false);
				cardCollectInfo.unlockInfo[k].kizunaNeed = packet.Get<byte>(false);
			}
			// Keyed by npcId, so a repeated npcId makes Add throw; birth values are appended only
			// once, keeping the list distinct.
			mCardCollectInfoDic.Add(cardCollectInfo.npcId, cardCollectInfo);
			if (!mBirthPlaceList.Contains(cardCollectInfo.birth))
			{
				mBirthPlaceList.Add(cardCollectInfo.birth);
			}
		}
		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	public static IEnumerator LoadCardCollectDisplayData()
	{
		PacketData packet = new PacketData();
		yield return packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(103070));

		uint nCardCollectDisplayInfoCnt = packet.Get<uint>(false);
		mCardCollectDisplayInfoDic.Clear();
		for (int i = 0; i < nCardCollectDisplayInfoCnt; i++)
		{
			TCardCollectDisplayInfo cardCollectDisplayInfo = new TCardCollectDisplayInfo(true);
			cardCollectDisplayInfo.charId = packet.Get<ushort>(false);
			cardCollectDisplayInfo.flagIdx = packet.Get<ushort>(false);
			cardCollectDisplayInfo.isInvisible = packet.Get<byte>(false);
			// A repeated charId is logged and ignored, so the first display record for a character
			// is kept.
			if (!mCardCollectDisplayInfoDic.ContainsKey(cardCollectDisplayInfo.charId))
			{
				mCardCollectDisplayInfoDic.Add(cardCollectDisplayInfo.charId, cardCollectDisplayInfo);
			}
			else
			{
				Debug.Log(cardCollectDisplayInfo.charId + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(103100));
			}
		}
		packet.Clear();
		packet = null;
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}
}
