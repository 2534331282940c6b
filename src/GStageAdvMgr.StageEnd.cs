/*
 * Ends an adventure stage and handles its server traffic. It writes active buffs and debuffs into
 * an outgoing packet, runs the clear and fail sequences, sends item-use requests and handles the
 * replies, and rebuilds the per-block event dictionary from a server list. The clear and fail
 * sequences lock the explore UI, mask the map, play a sound and an effect, and pose the player.
 * Shared state includes mBuffList, mDeBuffList, mAdvBlockEvtDic, mStageMap and mPlayer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class GStageAdvMgr : MonoBehaviour
{
	/// <summary>
	/// True only when a map object exists and its MapID is nonzero.
	/// </summary>
	public bool HasAdvMap
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mStageMap != null && mStageMap.MapID != 0;
		}
	}

	public bool IsPlayerTurn
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Turn value 0 is the player's turn; any other value counts as not the player's turn.
			return mNowTurn == 0;
		}
	}

	public bool IsAddRes
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mIsAddRes;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mIsAddRes = value;
		}
	}

	/// <summary>
	/// Static, so the value is shared by every instance; the getter casts the stored field to bool.
	/// </summary>
	public static bool QuickMode
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return (bool)mQuickMode;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mQuickMode = value;
		}
	}

	/// <summary>
	/// Writes two groups to the packet. The first is a byte count followed by posX, posY for each
	/// entry with no selection. The second is a byte count followed by posX, posY and mSelIdx+1 for
	/// each selected entry. Buffs are gathered before debuffs within each group.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PushBuffMsg(PacketData sendMsg)
	{
		List<TStageBuff> list = new List<TStageBuff>();
		List<TStageBuff> selList = new List<TStageBuff>();
		for (int index = 0; index < mBuffList.Count; index++)
		{
			// Entries with no turns left, or with an effect id of 1000 or more, are left out of
			// the packet.
			if (mBuffList[index].mNowTurn <= 0 || mBuffList[index].mSkillEffID >= 1000)
			{
				continue;
			}
			if (mBuffList[index].mSelIdx != -1)
			{
				selList.Add(mBuffList[index]);
			}
			else
			{
				list.Add(mBuffList[index]);
			}
		}
		for (int num = 0; num < mDeBuffList.Count; num++)
		{
			if (mDeBuffList[num].mNowTurn <= 0 || mDeBuffList[num].mSkillEffID >= 1000)
			{
				continue;
			}
			if (mDeBuffList[num].mSelIdx != -1)
			{
				selList.Add(mDeBuffList[num]);
			}
			else
			{
				list.Add(mDeBuffList[num]);
			}
		}
		// The count is cast to byte, so a list of 256 entries would be written as 0.
		sendMsg.Push((byte)list.Count, false);
		for (int index2 = 0; index2 < list.Count; index2++)
		{
			sendMsg.Push(list[index2].posX, false);
			sendMsg.Push(list[index2].posY, false);
		}
		sendMsg.Push((byte)selList.Count, false);
		for (int index3 = 0; index3 < selList.Count; index3++)
		{
			sendMsg.Push(selList[index3].posX, false);
			sendMsg.Push(selList[index3].posY, false);
			// Sent one-based, so selection index 0 goes out as 1.
			sendMsg.Push((byte)(selList[index3].mSelIdx + 1), false);
		}
		list.Clear();
		selList.Clear();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StageClear()
	{
		mIsFail = false;
		HideAllChar();
		MonoSingleton<UI_BattleFinish>.Inst.SetStageExploreGetItem(mItemGotList);
		mStageMap.MapMask(true);
		PlayerShowPathRange(false);
		MonoSingleton<UI_Explore>.Inst.Lock();
		MonoSingleton<AudioSys>.Inst.PlaySound(22);
		// StageExit is handed to the effect call as its final argument rather than called here.
		EffectManager.PlayEft(14, MonoSingleton<UI_Explore>.Inst.mGObj, 0f, 0f, StageExit);
		mPlayer.mCharCtrl.AttachTo(mStageMap.MapCamObj, new Vector3(0f, -170f, 0f));
		mPlayer.mCharCtrl.Play(ESkillAnimation.Win);
		PacketData sendData = new PacketData();
		// Message 2/26 is sent on clear only when mErrorCount has reached 10 or more.
		if (mErrorCount >= 10)
		{
			sendData.SendMsg(2, 26, true);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StageFail()
	{
		// Only the fail path sets GStageMgr.mIsStageOver in this code.
		GStageMgr.mIsStageOver = true;
		mIsFail = true;
		HideAllChar();
		mStageMap.MapMask(true);
		PlayerShowPathRange(false);
		MonoSingleton<UI_Explore>.Inst.Lock();
		MonoSingleton<AudioSys>.Inst.StopMusic();
		MonoSingleton<AudioSys>.Inst.PlaySound(23);
		EffectManager.PlayEft(22, MonoSingleton<UI_Explore>.Inst.mGObj, 0f, 0f, StageExit);
		mPlayer.mCharCtrl.AttachTo(mStageMap.MapCamObj, new Vector3(0f, -170f, 0f));
		mPlayer.mCharCtrl.Play(ESkillAnimation.Down);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DoProc()
	{
		DoProcEvt();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DelayDoProc(float effTime)
	{
		// The delay never drops below 0.1 seconds; for example, 0 or -1 becomes 0.1. Invoke looks
		// the method up by its name string, so renaming DelayDoProcEvt would break this call.
		if (effTime <= 0.1f)
		{
			effTime = 0.1f;
		}
		Invoke("DelayDoProcEvt", effTime);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SendUseItem(int useIdx)
	{
		// Nothing is sent for an index outside the bag or for an item whose card Index is -1.
		if (!GFunction.ChkIdxInList(useIdx, GData.PlayerItemBag))
		{
			return;
		}
		TItemData data = GData.PlayerItemBag[useIdx];
		int cardIdx = (int)data.Index;
		if (cardIdx == -1)
		{
			return;
		}
		PacketData packData = new PacketData();
		packData.Push(GFunction.GetCardBagOrder(cardIdx), false);
		packData.Push(GFunction.GetCardBagIndex(cardIdx), false);
		packData.Push((ushort)(int)GData.PlayerItemBag[useIdx].ItemId, false);
		// The payload is bag order, bag index, item id as ushort, and then a uint 0. It goes out
		// as message 7/7, and the socket then waits for the matching reply.
		packData.Push(0u, false);
		packData.SendMsg(7, 7, false);
		GData.mSODSocket.StartWaitServer(7, 7);
		mUseItemID = (int)GData.PlayerItemBag[useIdx].ItemId;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ReceiveUseItem(bool aRes)
	{
		// A successful reply applies the item; a failure only shows a one-button message box.
		if (aRes)
		{
			UseItem();
			return;
		}
		MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(13124));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ReceiveAdvEvtList(PacketData aMsg)
	{
		byte count = aMsg.Get<byte>(false);
		// Clear runs before any record is read.
		Clear();
		for (int index = 0; index < count; index++)
		{
			TClientBlockEvt newEvent = new TClientBlockEvt(true);
			int posX = aMsg.Get<byte>(false);
			int posY = aMsg.Get<byte>(false);
			newEvent.evtType = aMsg.Get<byte>(false);
			// Events are keyed by their block position, with layer 0.
			string key = GFunction.GetKeyStr(posX, posY, 0);
			EStageEvtKind eStageEvtKind = (EStageEvtKind)newEvent.evtType;
			switch (eStageEvtKind)
			{
			case EStageEvtKind.SelChance:
				newEvent.praVal1 = aMsg.Get<ushort>(false);
				newEvent.SetItemDataAy(2);
				for (int i = 0; i < newEvent.itemDataAy.Length; i++)
				{
					newEvent.itemDataAy[i].praID = aMsg.Get<ushort>(false);
					newEvent.itemDataAy[i].isAdd = aMsg.Get<byte>(false);
					newEvent.itemDataAy[i].rewardItem = aMsg.Get<TCommItemData>(newEvent.itemDataAy[i].rewardItem, false);
				}
				break;
			case EStageEvtKind.Monster:
				newEvent.battleData.charID = aMsg.Get<ushort>(false);
				newEvent.battleData.npcType = aMsg.Get<byte>(false);
				newEvent.battleData.battleID = aMsg.Get<ushort>(false);
				newEvent.battleData.moveRange = aMsg.Get<byte>(false);
				break;
			case EStageEvtKind.RewardBox:
				newEvent.praVal1 = aMsg.Get<byte>(false);
				newEvent.SetItemDataAy(1);
				newEvent.itemDataAy[0].rewardItem = aMsg.Get<TCommItemData>(newEvent.itemDataAy[0].rewardItem, false);
				break;
			case EStageEvtKind.PlayerPK:
				break;
			case EStageEvtKind.Chance:
				newEvent.praVal1 = aMsg.Get<ushort>(false);
				newEvent.praVal2 = aMsg.Get<byte>(false);
				newEvent.SetItemDataAy(1);
				newEvent.itemDataAy[0].rewardItem = aMsg.Get<TCommItemData>(newEvent.itemDataAy[0].rewardItem, false);
				break;
			// Unrecognised kinds skip the dictionary add.
			default:
				continue;
			}
			// On a duplicate position the first event read is kept.
			if (!mAdvBlockEvtDic.ContainsKey(key))
			{
				mAdvBlockEvtDic.Add(key, newEvent);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ReceiveBattle()
	{
		PlayBattleEff();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SaveStageAdv(EStageSaveState saveState)
	{
		SaveStageAdvData(saveState);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ReadStageAdv()
	{
		return ReadStageAdvData();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static int CompareEvtNpcVisible(Com_StageEvtChar evtNpc1, Com_StageEvtChar evtNpc2)
	{
		// Returns 1 only when the first NPC is hidden and the second is visible; for example,
		// (hidden, visible) gives 1, and every other pair gives 0.
		return (evtNpc1.Visible || !evtNpc2.Visible) ? 0 : 1;
	}
}
