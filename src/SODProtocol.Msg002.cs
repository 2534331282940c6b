/*
 * Handles the group-2 messages the server sends to this client. Each NetMsg_002_NNN method reads
 * its fields from a PacketData with successive Get<T> calls, so the reads must stay in the order
 * the packet carries them. The values are then stored in static GData state or passed to UI
 * singletons. Several handlers pass a result on only while the matching panel exists and is
 * visible; otherwise only the stored state changes. Timestamps arrive as uint Unix seconds and are
 * converted with GFunction.UnixTimeToSystemDateTime.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using DG.Tweening;

// How many pages the back button closes on a page opened by the server
public static class SwitchOffUI
{
	public static class eTYPE
	{
		/// <summary>
		/// Passed as the last argument of openLvAPage when NetMsg_002_006 opens the invite page.
		/// </summary>
		public const int FORCED = 1;
	}
}

public partial class SODProtocol : MonoBehaviour
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_004(PacketData aMsg)
	{
		GData.mIsCheckLoginReward = true;
		UI_SystemAnnouncement.mHasLogin = false;
		byte day = aMsg.Get<byte>();
		// A day of 0 means no reward: nothing is sent or queued.
		if(day>0)
		{
			// Builds a one-byte request, sends it as 2,5 and hands the same packet to
			// StartWaitServer.
			PacketData data = new PacketData();
			data.Push<byte>(0);
			data.SendMsg(2, 5, false);
			GData.mSODSocket.StartWaitServer(2, 5, data);
			// The count is taken before the Enqueue, so checkLoginReward runs only when the queue
			// was empty. With one day already queued (count 1), the new day just waits its turn.
			int count = GData.mLoginRewardDay.Count;
			GData.mLoginRewardDay.Enqueue(day);
			if(count<=0)
				GFunction.checkLoginReward();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_005(PacketData aMsg)
	{
		GData.mIsCheckLoginReward = true;
		// Both ushorts are always read to keep the packet in order, but only non-zero ones are
		// queued. For example, award 0 and weekAward 12 queues only 12.
		ushort award = aMsg.Get<ushort>();
		if(award>0)
			GData.mLoginRewardEvent.Enqueue(award);
		ushort weekAward = aMsg.Get<ushort>();
		if(weekAward>0)
			GData.mLoginRewardEvent.Enqueue(weekAward);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_006(PacketData aMsg)
	{
        GData.mInviteCount          = aMsg.Get<byte>();
		GData.mInviteLv20Count = aMsg.Get<byte>();
        GData.mInviteCode = aMsg.Get<string>();
		// Any non-zero byte counts as an invite code already entered.
		byte byIsInputInviteCode    = aMsg.Get<byte>();
		UI_Invite.isInputedInviteCode = !(byIsInputInviteCode==0);
		// If the invite page is already showing, only the stored values change; otherwise the page
		// is opened with open and close callbacks.
		if(UISingleton<UI_Invite>.ExistAndVisible)
		{
			return;
		}

		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.eInvite, () => MonoSingleton<UI_Invite>.Inst.OpenInvite(), () => MonoSingleton<UI_Invite>.Inst.CloseInvite(), string.Empty, true, SwitchOffUI.eTYPE.FORCED);
    }
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_007(PacketData aMsg)
	{
        byte messageState = aMsg.Get<byte>();
		// The state is dropped when the serial code panel is not visible.
		if(UISingleton<UI_SerialCode>.ExistAndVisible)
		{
            MonoSingleton<UI_SerialCode>.Inst.UpdateMessageState(messageState);
        }
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_009(PacketData aMsg)
	{
		byte byResult = aMsg.Get<byte>();
		// A result of 0 is passed as true.
		UI_Login.ReIngeritAccount(byResult==0);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_010(PacketData aMsg)
	{
		byte byResult = aMsg.Get<byte>();
        
        // 0 shows the recovered message and 1 shows the already-max message; any other non-zero
        // value shows nothing.
        if (byResult > 0)
        {
			if(byResult==1)
				MonoSingleton<UI_ApAdd>.Inst.showApHasMaxMsg();
			return;
        }

        MonoSingleton<UI_ApAdd>.Inst.showApHasRecoverMsg();
	}
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void NetMsg_002_011(PacketData aMsg) // 扫荡
	{
        byte subType = aMsg.Get<byte>();
        // Subtypes 0 and 1 call RefreshInvite when the box is dismissed, 7 shows a box without a
        // callback, and any other subtype is ignored.
        if (subType == 0) {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50095, new UI_MsgBox.MsgBoxEvt(RefreshInvite), new int[0]);
        }
        else if (subType == 1) {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50097, RefreshInvite, new int[0]);
        }
        else if (subType == 7) {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(50094, null, new int[0]);
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void NetMsg_002_012(PacketData aMsg) // 扫荡选关
	{
        byte byRet = aMsg.Get<byte>();
        // Only a result of 0 continues the battle flow.
        if (byRet == 0)
        {
            BattleSys.battleLoseContinue();
        }
    }
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_013(PacketData aMsg)
	{
		byte sec = aMsg.Get<byte>();
		GData.mFirstWeekBonusStep = aMsg.Get<byte>();
		GData.mNextFirstWeekBonusTime = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(aMsg.Get<uint>()));
		// The gap is server time minus DateTime.UtcNow. For example, a server time 5 s ahead of
		// the client gives +5 s.
		GData.mServerClientTimeGap = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(aMsg.Get<uint>())) - DateTime.UtcNow;
		UI_FirstWeekBonus.OnSendCheckTimeProtocolResult(sec, GData.mFirstWeekBonusStep);
	}
	
	/// <summary>
	/// Collected card.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_014(PacketData aMsg)
	{
		ushort idCard = aMsg.Get<ushort>();
		// The card id is mapped to display info, and that entry's flagIdx is marked collected.
		var ifo = GFunction.GetCardCollectDisplayInfo(idCard);
		GFunction.SetCardCollected(ifo.flagIdx, true);
	}
	/// <summary>
	/// update player's friend data.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_002_015(PacketData aMsg)
    {
		ushort npcId = aMsg.Get<ushort> ();
		byte kizuna = aMsg.Get<byte> ();
		byte lv     = aMsg.Get<byte> ();
		byte origKizuna = 0;
		if (GData.mPlayerCollectData.ContainsKey (npcId)) {
			TCardCollectData collectData = GData.mPlayerCollectData [npcId];
			// Cloned before the edits so ChkForNewStageAppear can compare the old values with the
			// new ones.
			var origCopy = collectData.Clone ();
			collectData.kizuna = kizuna;
			collectData.lv     = lv;
			origKizuna = GData.mPlayerCollectData [npcId].kizuna;
			GData.mPlayerCollectData [npcId] = collectData;
			GFunction.ChkForNewStageAppear (origCopy, collectData);
		} else {
			// A new entry is compared against a default clone and is also flagged as new in
			// UI_Meet.
			TCardCollectData newCollectData = new TCardCollectData ();
			var origCopy = newCollectData.Clone ();
			newCollectData.npcId  = npcId;
			newCollectData.kizuna = kizuna;
			newCollectData.lv     = lv;
			GData.mPlayerCollectData.Add (npcId, newCollectData);
			GFunction.ChkForNewStageAppear (origCopy, newCollectData);
			UI_Meet.SetNewChar(npcId);
		}

		// For a new entry origKizuna stays 0, so a first kizuna of 3 reports 3 as mission
		// progress.
		if (origKizuna != GData.mPlayerCollectData [npcId].kizuna)
		{
			GMissionMgr.UpdateMissionCond(EMissionCond.UPDATE_FRIEND_KIZUNA, (uint)GData.mPlayerCollectData [npcId].kizuna, 1u);
		}
    }
	/// <summary>
	/// Body.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_016(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		// The result is dropped unless the home screen is visible.
		if(UISingleton<UI_Home>.ExistAndVisible)
		{
			MonoSingleton<UI_Home>.Inst.OnSendMoraleStartProtocolResult(result);
		}
	}
	/// <summary>
	/// Body.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_018(PacketData aMsg)
	{
		byte result = aMsg.Get<byte>();
		// Same visibility rule as NetMsg_002_016, for the end result.
		if(UISingleton<UI_Home>.ExistAndVisible)
		{
			MonoSingleton<UI_Home>.Inst.OnSendMoraleEndProtocolResult(result);
		}
	}
	/// <summary>
	/// body.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_017(PacketData aMsg)
    {
		// >>解鎖提示
		byte noticeInfo = aMsg.Get<byte> ();
		// noticeInfo picks a building, and each case reads one more byte for its level. An unknown
		// value reads nothing more.
		switch (noticeInfo) {
		case 1: {
				// The change flag is set only when a previously non-zero level rises. For example,
				// 2→3 sets it, while 0→3 and 3→3 do not. The flag is not cleared here.
				if (GData.LoungeLevel != 0) {
					byte cur_lounge = GData.LoungeLevel;
					GData.LoungeLevel = aMsg.Get<byte>();
					if (GData.LoungeLevel > cur_lounge) {
						GData.LoungeLevelChange = true;
					}
				} else {
					GData.LoungeLevel = aMsg.Get<byte>();
				}
                break;
            }
		case 2: {
				// Same rule as case 1, for the info center level.
				if (GData.InfoCenterLevel != 0) {
					byte cur_info = GData.InfoCenterLevel;
					GData.InfoCenterLevel = aMsg.Get<byte>();
					if (GData.InfoCenterLevel > cur_info) {
						GData.InfoCenterLevelChange = true;
					}
				} else {
					GData.InfoCenterLevel = aMsg.Get<byte>();
				}
                break;
            }
		case 3: {
				// Same rule, for the infirmary level.
				if (GData.InfirmaryLevel != 0) {
					byte cur_infirm = GData.InfirmaryLevel;
					GData.InfirmaryLevel = aMsg.Get<byte>();
					if (GData.InfirmaryLevel > cur_infirm) {
						GData.InfirmaryLevelChange = true;
					}
				} else {
					GData.InfirmaryLevel = aMsg.Get<byte>();
				}
                break;
            }
		case 4: {
				// Same rule, for the laboratory level.
				if (GData.LaboratoryLevel != 0) {
					byte cur_lab = GData.LaboratoryLevel;
					GData.LaboratoryLevel = aMsg.Get<byte>();
					if (GData.LaboratoryLevel > cur_lab) {
						GData.LaboratoryLevelChange = true;
					}
				} else {
					GData.LaboratoryLevel = aMsg.Get<byte>();
				}
                break;
            }
		}
		// <<解鎖提示
    }
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_035(PacketData aMsg)
	{
		uint utcTime = aMsg.Get<uint>();
		// Overwrites the stored server time on each message.
		GData.mServerLocalTime = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(utcTime));
	}

	/// <summary>
	/// Reads an id and end time for each of two bonuses, then a server time. That time refreshes
	/// mServerClientTimeGap in the same way as NetMsg_002_013.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NetMsg_002_036(PacketData aMsg)
	{
		//stageBounsId
		GData.mNowStageBounsId = aMsg.Get<ushort>();
		//mNowStageBounsOverTime utc
		GData.mStageBounsOverTime = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(aMsg.Get<uint>()));
		//stageItemBounsId
		GData.mNowStageItemBounsId = aMsg.Get<ushort>();
		//mStageItemBounsOverTime utc
		GData.mStageItemBounsOverTime = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(aMsg.Get<uint>()));
		//mServerClientTimeGap utc
		GData.mServerClientTimeGap = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(aMsg.Get<uint>()) ) - DateTime.UtcNow;
	}
}
