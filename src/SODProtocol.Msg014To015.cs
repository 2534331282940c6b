/*
 * Handles the server's reply packets for helper purchase and selection, helper storage flags at
 * login, and the friend features: profile views, requests, removals, lists, searches, pending
 * invites and partners. Each handler reads fields from the PacketData in sequence with Get, so the
 * order and width of every read must match the packet, and reads whose result is dropped only skip
 * a field. Parsed values go into shared GData state or are passed to UI singletons. Most handlers
 * touch a UI only when it exists or is visible.
 */
#define DEBUG_LEVEL_WARN
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;


#region sod 2 server protocol

public partial class SODProtocol : MonoBehaviour
{
	/// <summary>
	/// Reads a result byte. 0 tells a visible UI_Store the purchase succeeded, 1 to 3 each log a
	/// message and report failure, and any other value is ignored.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	/// <summary>
	/// 도우미 구매 관련 (플레이어가 도우미 구매를 한 결과)
	/// </summary>
	private void NetMsg_014_031(PacketData aMsg)
	{
		byte resID = 0x00;

		resID = aMsg.Get<byte>(false);

		switch ( resID )
		{
		case 0x00:
			if ( UISingleton<UI_Store>.ExistAndVisible )
			{
				MonoSingleton<UI_Store>.Inst.OnSendBuyHelperProtocolSuccess();
			}
			break;
		case 0x01:
			DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(0x10036));
			if ( UISingleton<UI_Store>.ExistAndVisible )
			{
				MonoSingleton<UI_Store>.Inst.OnSendBuyHelperProtocolFail();
			}
			break;
		case 0x02:
			DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(0x1009a));
			if ( UISingleton<UI_Store>.ExistAndVisible )
			{
				MonoSingleton<UI_Store>.Inst.OnSendBuyHelperProtocolFail();
			}
			break;
		case 0x03:
			DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(0x10102));
			if ( UISingleton<UI_Store>.ExistAndVisible )
			{
				MonoSingleton<UI_Store>.Inst.OnSendBuyHelperProtocolFail();
			}
			break;
		}
	}

	/// <summary>
	/// Reads exactly 25 bytes, one per index 0 to 24 of GData.mL2DHelperPreservedFlag, with no
	/// count field in the packet.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	/// <summary>
	/// 게임 접속시 헬퍼 보관상태 정보
	/// </summary>
	private void NetMsg_014_032(PacketData aMsg)
	{
		for ( int i = 0; i < 25; ++i )
		{
			GData.mL2DHelperPreservedFlag[i] = aMsg.Get<byte>(false);
		}
	}

	/// <summary>
	/// On result 0 a second byte follows and is stored as the current helper index before a visible
	/// UI_SetHelper is told of success. Failure codes 1 and 2 read nothing further.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	/// <summary>
	/// set 헬퍼 선택 결과
	/// </summary>
	private void NetMsg_014_033(PacketData aMsg)
	{
		byte resID = 0x00;

		resID = aMsg.Get<byte>(false);

		switch ( resID )
		{
		case 0x00:
			GData.mCurrentHelperIdx = aMsg.Get<byte>(false);
			if ( UISingleton<UI_SetHelper>.ExistAndVisible )
			{
				MonoSingleton<UI_SetHelper>.Inst.OnSetHelperSuccess();
			}
			break;
		case 0x01:
			DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(0x10148));
			if ( UISingleton<UI_SetHelper>.ExistAndVisible )
			{
				MonoSingleton<UI_SetHelper>.Inst.OnSetHelperFail();
			}
			break;
		case 0x02:
			DLog.Log(null, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(0x101a8));
			if ( UISingleton<UI_SetHelper>.ExistAndVisible )
			{
				MonoSingleton<UI_SetHelper>.Inst.OnSetHelperFail();
			}
			break;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void NetMsg_015_000(PacketData aMsg)
	{
	}

	/// <summary>
	/// Builds a friend's character view from a flag, id, weapon and six equipment records, then
	/// opens either the mini info panel or the full character info page.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void NetMsg_015_002(PacketData aMsg)
	{
		byte hasData = 0;
		uint friendId = 0;
		ushort wpID = 0;
		ushort EquipID = 0;
		ushort addStat = 0;
		TWeaponData FriendWeaponData;
		TArmorData[] FriendArmorData = null;
		TArmorData friendArmor;
		byte wpLv = 0;
		byte equipLv = 0;
		byte eleType = 0;
		int armorCount = 0;
		int index = 0;
		string playerName = string.Empty;

		hasData = aMsg.Get<byte>(false);

		// With no data, the packet still carries the uint id, so it is consumed before returning
		// and no UI is shown.
		if ( hasData == 0 )
		{
			aMsg.Get<uint>(false);
			return;
		}

		friendId = aMsg.Get<uint>(false);
		wpID = aMsg.Get<ushort>(false);
		wpLv = aMsg.Get<byte>(false);
		eleType = aMsg.Get<byte>(false);
		// Two bytes after the element type are skipped.
		aMsg.Get<byte>(false);
		aMsg.Get<byte>(false);

		FriendWeaponData = new TWeaponData(true);

		// Five slots for armor because record 0 of the six is the weapon: records 1 to 5 map to
		// indices 0 to 4.
		FriendArmorData = new TArmorData[5];

		// Each record is ushort id, ushort stat, byte level, then two slots of three ushorts and
		// one byte. Assuming 2-byte ushorts, that is 5 + 2 × 7 = 19 bytes per record.
		for ( armorCount = 0; armorCount < 6; ++armorCount )
		{
			EquipID = aMsg.Get<ushort>(false);
			addStat = aMsg.Get<ushort>(false);
			equipLv = aMsg.Get<byte>(false);

			friendArmor = new TArmorData(true);

			if ( armorCount == 0 )
			{
				// 무기 데이터 추가
				FriendWeaponData.EquipmentID = EquipID;
				FriendWeaponData.AtkAdd = addStat;
				FriendWeaponData.Level = equipLv;
			}
			else
			{
				// 방어구 데이터 추가
				friendArmor.EquipmentID = EquipID;
				friendArmor.DefAdd = addStat;
				friendArmor.Level = equipLv;
				FriendArmorData[armorCount - 1] = friendArmor;
			}

			for ( int slot = 0; slot < 2; ++slot )
			{
				// Slot 0 fills AddAble[0..3] and slot 1 fills AddAble[4..7]. The fourth value of
				// each slot is read as a byte.
				index = slot * 4;

				if ( armorCount == 0 )
				{
					FriendWeaponData.AddAble[index] = aMsg.Get<ushort>(false);
					FriendWeaponData.AddAble[index + 1] = aMsg.Get<ushort>(false);
					FriendWeaponData.AddAble[index + 2] = aMsg.Get<ushort>(false);
					FriendWeaponData.AddAble[index + 3] = aMsg.Get<byte>(false);
				}
				else
				{
					friendArmor.AddAble[index] = aMsg.Get<ushort>(false);
					friendArmor.AddAble[index + 1] = aMsg.Get<ushort>(false);
					friendArmor.AddAble[index + 2] = aMsg.Get<ushort>(false);
					friendArmor.AddAble[index + 3] = aMsg.Get<byte>(false);
					// After each slot, the armor array element takes friendArmor's AddAble.
					FriendArmorData[armorCount - 1].AddAble = friendArmor.AddAble;
				}
			}
		}

		TBattleCharData battleCharData = GFunction.GetBattleCharData(wpID);
		playerName = string.Empty;

		// If the character's npcID is not 10001, the name comes from the character by wpID.
		// Otherwise it comes from the friend list when UI_ExploreSetting.mIsSelf is set, else from
		// the player name cache.
		if ( (ushort)battleCharData.npcID != 10001 )
		{
			playerName = GFunction.GetCharName(wpID, false);
		}
		else if ( UI_ExploreSetting.mIsSelf )
		{
			playerName = GFunction.GetFriendName(friendId);
		}
		else
		{
			playerName = GFunction.GetPlayerNameFromCache(friendId, true);
		}

		// The mini panel takes only id, level, element and name. The parsed weapon and armor are
		// used only by the full page in the else branch.
		if ( MonoSingleton<UI_Guild>.IsExist == true || UI_ExploreSetting.mIsChkConnectBattleMember == true )
		{
			UI_CharacterInfomationMini.ResetPageState();
			UI_CharacterInfomationMini.SetData(wpID, wpLv, eleType, playerName);
			MonoSingleton<UI_CharacterInfomationMini>.Inst.Show(true);
		}
		else
		{
			if ( UISingleton<UI_Friend>.ExistAndVisible == true )
			{
				// The friend UI saves its page before the full info page opens.
				MonoSingleton<UI_Friend>.Inst.SavePage();
			}

			UI_CharacterInfomation.ResetPageState();
			UI_CharacterInfomation.SetData(wpID, wpLv, eleType, FriendWeaponData, FriendArmorData[0], FriendArmorData[1], FriendArmorData[2], FriendArmorData[3], FriendArmorData[4], playerName);
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CharInfo, ShowCharInfo, DestroyCharInfo, string.Empty, true, 1);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void NetMsg_015_003(PacketData aMsg)
	{
		// The packet is handed to the friend UI if it exists, else to the guild UI. If neither
		// exists, it is left unread.
		if ( MonoSingleton<UI_Friend>.IsExist == true )
		{
			MonoSingleton<UI_Friend>.Inst.ReciveAddFriend(aMsg);
		}
		else if ( MonoSingleton<UI_Guild>.IsExist == true )
		{
			MonoSingleton<UI_Guild>.Inst.ReciveAddFriend(aMsg);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void NetMsg_015_004(PacketData aMsg)
	{
		SODProtocol.FriendRequestMsg requestInfo = new SODProtocol.FriendRequestMsg();

		byte resID = aMsg.Get<byte>(false);

		requestInfo.playerid = aMsg.Get<uint>(false);

		// The friend-check entry is looked up before the switch because cases 2 and 4 format its
		// friendName into their messages.
		TFriendData checkData = GFunction.GetChkFriendDataFromId(requestInfo.playerid);

		switch ( resID )
		{
		case 0x00:
			// Unlike the other handlers, this case calls UI_Friend.Inst without first checking
			// that it exists.
			MonoSingleton<UI_Friend>.Inst.AgreeOrRefuse(requestInfo.playerid);
			break;

		case 0x01:
			// Cases 1 and 4 attach a callback on requestInfo, which holds the player id, so the
			// follow-up runs when the message box button is pressed. Unlisted result codes do
			// nothing.
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50014), new UI_MsgBox.MsgBoxEvt(requestInfo.OnFriendReceiveCombine));
			break;

		case 0x02:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50009), checkData.friendName));
			break;

		case 0x03:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50010));
			break;

		case 0x04:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50008), checkData.friendName), new UI_MsgBox.MsgBoxEvt(requestInfo.OnFriendCombineReceive));
			break;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	/// <summary>
	/// 삭제된 친구
	/// </summary>
	private void NetMsg_015_005(PacketData aMsg)
	{
		// Skips a leading byte, reads the removed friend's id, then skips a trailing byte.
		aMsg.Get<byte>(false);

		uint friendID = aMsg.Get<uint>(false);

		aMsg.Get<byte>(false);

		// Removes only the first entry with a matching id. An unknown id leaves the list
		// unchanged.
		for ( int i = 0; i < GData.mFriendDataList.Count; ++i )
		{
			if ( GData.mFriendDataList[i].friendId == friendID )
			{
				GData.mFriendDataList.RemoveAt(i);
				break;
			}
		}

		if ( UISingleton<UI_Friend>.ExistAndVisible )
		{
			// The reload receives the removed id.
			MonoSingleton<UI_Friend>.Inst.ReloadList(friendID);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void NetMsg_015_006(PacketData aMsg)
	{
		//플레이어의 친구 리스트를 요청한 경우 결과가 온다

		aMsg.Get<byte>(false);

		// Clearing this flag records that the friend list has now been received.
		UI_Friend.mIsNeedGetFriendList = false;

		// The count is one byte, so at most 255 friends. The list is cleared even when the count
		// is 0.
		byte friendCount = aMsg.Get<byte>(false);

		GData.mFriendDataList.Clear();

		for ( int i = 0; i < friendCount; ++i )
		{
			// friendIdx is 1-based, so the first friend read (i = 0) gets index 1.
			TFriendData friendData = new TFriendData(true);

			// 캐릭터 인덱스
			friendData.friendIdx = (byte)( i + 1 );
			// 친구의 플레이어 Id
			friendData.friendId = aMsg.Get<uint>(false);
			// 친구의 이름		
			friendData.friendName = aMsg.Get<string>(false);
			// 친구 레벨
			friendData.friendLv = aMsg.Get<uint>(false);
			// 마지막 접속시간
			friendData.lastOnline = aMsg.Get<uint>(false);
			// The leader's id is read here as a ushort.
			friendData.friendLeaderId = aMsg.Get<ushort>(false);
			// 리더 캐릭터의 레벨
			friendData.friendLeaderLv = aMsg.Get<ushort>(false);
			// 리더 캐릭터의 체력
			friendData.friendLeaderHp = aMsg.Get<ushort>(false);
			// 리더 캐릭터의 공격력
			friendData.friendLeaderAtk = aMsg.Get<ushort>(false);
			// 리더 캐릭터의 방어력
			friendData.friendLeaderDef = aMsg.Get<ushort>(false);
			// 리더 캐릭터의 회피력
			friendData.friendLeaderHeaf = aMsg.Get<ushort>(false);
			// 스킬사용 유무
			friendData.isOpenSkill = aMsg.Get<byte>(false);
			// 리더캐릭의 웨폰아이디
			friendData.wpID = aMsg.Get<ushort>(false);
			// 차단 카운트
			friendData.breakCount = aMsg.Get<byte>(false);
			// 친구의 메세지
			friendData.friendMessage = aMsg.Get<string>(false);
			// Every entry from this list is given friendType 1.
			friendData.friendType = 1;

			GData.mFriendDataList.Add(friendData);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	/// <summary>
	/// 플레이어 친구 검색 응답
	/// </summary>
	private void NetMsg_015_007(PacketData aMsg)
	{
		// Parsing of the search result is left entirely to the friend UI.
		MonoSingleton<UI_Friend>.Inst.GetSearchFriendData(aMsg);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	/// <summary>
	/// 친구 요청 응답 대기중인 목록
	/// </summary>
	private void NetMsg_015_008(PacketData aMsg)
	{
		// The pending list is cleared before the friend UI parses the packet, so old entries are
		// not kept. The unread invite count is then reset to 0.
		GData.mChkFriendDataList.Clear();

		MonoSingleton<UI_Friend>.Inst.GetChkFriendList(aMsg);

		GData.mUnreadFriendInviteCount = 0;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void NetMsg_015_010(PacketData aMsg)
	{
		// Parsing of the partner list is left entirely to the friend UI.
		MonoSingleton<UI_Friend>.Inst.GetParnterList(aMsg);
	}
}

#endregion
