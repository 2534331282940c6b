/*
 * Reads battle-start packets for the connect battle and team defence modes, and sends their end
 * and start messages. Both start handlers reset the shared static battle state, then call
 * getBattleInfo to read the wave and monster list from the same packet, then call
 * BattleSet.SetItem. The fields must be read in exactly the order the server writes them, because
 * every Get consumes the stream in sequence. getNpcTeamInfo and getPvpInfo fill mPvpInfo with
 * enemy members and equipment, and the leader checks in both rely on mEnemyLeader having been
 * reset first.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

public partial class BattleSys : MonoBehaviour
{
	// Network

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void getConnectBattleStart(PacketData pData)
	{
		byte modelIdx = 0;
		byte playerNum = 0; // 유저수
		int i = 0; // for 구간
		TConnectBattlePlayer hBattlePlayer;
		TBattleCharData pCharData;

		// 전투 기본 정보
		mIsLose = false;
		mBattleMode = 4;
		mTeamIdx = (ushort)GData.mRoleData.BattleTeamUse;

		mEnemyPlayerLv = 1;
		mEnemyLeader = BattleConst.STAND_IDX_NULL;
		mMyTeamStart = true;

		mBattleField = 0;

		// 던전:메인/이벤트 공용 버프 초기화
		mExploreBuff.Clear();

		// The first UInt32 of the packet is compared with the local player ID, so only the player
		// whose ID matches gets mIsNeedRandAct set.
		mIsNeedRandAct = (pData.Get<UInt32>() == GData.mPlayerLoginInfo.playerID);

		ConnectBattle.mColorKind = GFunction.getColorKind(GData.mPlayerLoginInfo.playerID);
		// Model indices are handed out from 100 in arrival order, so the first other player gets
		// 100 and the second gets 101.
		modelIdx = 100;
		ConnectBattle.mPlayerInfo.Clear();

		playerNum = pData.Get<byte>();

		for (i = 0; i < playerNum; ++i)
		{
			hBattlePlayer = new TConnectBattlePlayer(true);

			// All four fields are read before the self and duplicate checks, so skipped entries
			// still consume their bytes and the stream stays aligned.
			hBattlePlayer.playerID = pData.Get<UInt32>();
			hBattlePlayer.headPicID = pData.Get<UInt16>();
			hBattlePlayer.weaponID = pData.Get<UInt16>();
			hBattlePlayer.playerName = pData.Get<string>();

			// color 정보
			hBattlePlayer.colorKind = GFunction.getColorKind((uint)hBattlePlayer.playerID);

			if ((uint)hBattlePlayer.playerID == GData.mPlayerLoginInfo.playerID)
				continue;

			// A weapon ID of zero means none was sent, so the default weapon of the character
			// looked up by headPicID is used instead.
			if (hBattlePlayer.weaponID == 0)
			{
				pCharData = GFunction.GetBattleCharData(hBattlePlayer.headPicID);
				hBattlePlayer.weaponID = (UInt16)pCharData.wpID;
			}

			// If a player ID repeats, the first entry is kept and no model index is used up for
			// the duplicate.
			if (!ConnectBattle.mPlayerInfo.ContainsKey(hBattlePlayer.playerID))
			{
				hBattlePlayer.modelIdx = modelIdx;
				modelIdx++;
				ConnectBattle.mPlayerInfo.Add(hBattlePlayer.playerID, hBattlePlayer);
			}
		}

		// 전투화면 정보
		getBattleInfo(pData);

		// This must run after getBattleInfo, which has by then filled the battle data and waves.
		BattleSet.SetItem();
	}

	// 전투 종료
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void sendConnectBattleEnd(bool isWin)
	{
		PacketData sendData = new PacketData(true);
		// The result is sent as a single byte: 1 for a win, 0 otherwise.
		sendData.Push<byte>((isWin) ? (byte)1 : (byte)0);
		sendData.SendMsg((int)ePacketProtocolCash.ConnectBattle, (int)ePacketBattleKind.ConnectBattleEnd);
	}

	// 팀 방어시작
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void sendDefenceStart(UInt16 defenceID, byte useTeamIdx)
	{	// 세션이 서버에 접속 가능한 상태인지 체크
		// If a reply is still pending, nothing is sent and no second wait is registered.
		if(GFunction.IsWaitServer())
			return;

		PacketData sendData = new PacketData();
		// 보스idx
		sendData.Push<UInt16>(defenceID);
		// 사용 팀
		sendData.Push<byte>(useTeamIdx);

		sendData.SendMsg((int)ePacketProtocolCash.Battle, (int)ePacketBattleKind.GetDefenceStart);
		// A wait is registered for the reply under the same main and sub kind used to send.
		GData.mSODSocket.StartWaitServer((byte)ePacketProtocolCash.Battle, (byte)ePacketBattleKind.GetDefenceStart, sendData, null);
	}

	// 팀 방어 시작
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void getDefenceStart(PacketData pData)
	{
		mBattleMode = 6;

		mTeamIdx = (ushort)GData.mRoleData.BattleTeamUse;

		mEnemyPlayerLv = 1;
		mEnemyLeader = BattleConst.STAND_IDX_NULL;

		mMyTeamStart = true;
		mBattleField = 0;

		// 던전:메인/이벤트 공용 버프 초기화
		mExploreBuff.Clear();

		// 전투화면 정보
		getBattleInfo(pData);

		BattleSet.SetItem();
	}

	// 팀 방어 해제
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void sendDefenceEnd(int point)
	{
		// 방어종료시설정
		// 전투 시작 전 각 길드의 방어 포인트
		UI_DefenceFinish.setDefenceFinishBeforeBattle(GData.mGuildBattleData.defenceGuidePoint, GData.mGuildBattleData.defenceSelfPoint);

		// Mission
		GMissionMgr.UpdateMissionCond(EMissionCond.DefendWarPerDamage, 0, (uint)point);
		// The same point value feeds both mission conditions.
		GMissionMgr.UpdateMissionCond(EMissionCond.DefendWarDamage, 0, (uint)point);

		PacketData sendData = new PacketData();
		sendData.Push<int>(point);
		sendData.Push<UInt16>(UI_Defence.defenceID);

		sendData.SendMsg((int)ePacketProtocolCash.Battle, (int)ePacketBattleKind.DefenceEnd);
		GData.mSODSocket.StartWaitServer((byte)ePacketProtocolCash.Battle, (byte)ePacketBattleKind.DefenceEnd, sendData, null);
	}

	// 전투 데이터 받기
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void getBattleInfo(PacketData pData)
	{
		UInt16 battleID = pData.Get<UInt16>();
		mBattleData = GFunction.GetBattleData(battleID);
		mBattleSN = pData.Get<UInt32>();

		mWinKind = pData.Get<byte>();			// 승패타입
		mWinKindProp = pData.Get<UInt16>();
		mWinKindProp2 = pData.Get<UInt16>();

		if ((byte)mWinKind == 6)
		{
			mWinKindProp2 = (UInt16)((UInt16)mWinKindProp2 + (byte)BattleConst.MAX_PEOPLE_NUM - 1);
		}

		mMaxWave = (byte)pData.Get<byte>();		// 웨이브 수

		// 웨이브 몬스터 셋팅
		mBattleWave.Clear();
		for (int i = 0; i < maxWave; ++i)
		{
			// 웨이브 데이터 생성
			TBattleWave hBattleWave = new TBattleWave(true);
			hBattleWave.monsterList.Clear();

			// The monster count arrives as a single byte, so a wave holds at most 255 monsters.
			UInt16 monsterNum = pData.Get<byte>();

			// 몬스터 셋팅
			for (int monsterIdx = 0; monsterIdx < monsterNum; ++monsterIdx)
			{
				TMonsterInfo hMonsterInfo = new TMonsterInfo(true);

				hMonsterInfo.idx = enemyByteToModIdx(pData.Get<byte>());
				hMonsterInfo.monsterID = pData.Get<UInt16>(); // acMonsterID
				hMonsterInfo.lv = pData.Get<byte>();          // 레벨
				hMonsterInfo.aiID = pData.Get<UInt16>();      // acAIType

				hBattleWave.monsterList.Add(hMonsterInfo);
			}

			hBattleWave.boss = pData.Get<byte>();        // 보스 여부

			hBattleWave.dropIdx = pData.Get<byte>();
			// A drop index of zero means no drop, and in that case the prize rarity byte is not
			// present in the packet.
			if ((byte)hBattleWave.dropIdx > 0)
			{
				hBattleWave.dropIdx = (byte)((byte)hBattleWave.dropIdx + (byte)BattleConst.MAX_PEOPLE_NUM - 1); // 몬스터 위치(아군들 기준 보정)
				hBattleWave.prizeRare = pData.Get<byte>();   // 획득 아이템 등급
			}
			else
				hBattleWave.dropIdx = BattleConst.STAND_IDX_NULL;

			mBattleWave.Add(hBattleWave);
		}
	}

	// 장비 정보 받기
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void getNpcTeamInfo(PacketData pData)
	{
		mEnemyLeaderSkill = false;
		mPvpInfo.Clear();

		// Exactly six NPC records are always read, and each one consumes its char ID, AI ID and
		// stand byte even when the slot is empty.
		for (int cnt = 0; cnt < 6; ++cnt)
		{
			TPvpInfo hPvpInfo = new TPvpInfo(true);

			hPvpInfo.charID = pData.Get<UInt16>();

			TAI aiData = GFunction.GetAIData(pData.Get<UInt16>());

			// The weapon comes from the AI's weapon equipment, and the attack order is derived
			// from the resolved weapon's card ID.
			hPvpInfo.weapon = GetNpcWeapon((UInt16)hPvpInfo.charID, (UInt16)aiData.wpEquip);
			hPvpInfo.atkOrder = GetNpcAtkOrder((UInt16)hPvpInfo.weapon.cardID);

			// Armor slots 0 to 4 hold head, body, pants, hand and other equipment, in that order.
			hPvpInfo.armor[0] = GetNpcArmor((UInt16)aiData.headEquip);
			hPvpInfo.armor[1] = GetNpcArmor((UInt16)aiData.bodyEquip);
			hPvpInfo.armor[2] = GetNpcArmor((UInt16)aiData.pantsEquip);
			hPvpInfo.armor[3] = GetNpcArmor((UInt16)aiData.handEquip);
			hPvpInfo.armor[4] = GetNpcArmor((UInt16)aiData.otherEquip);

			hPvpInfo.stand = (byte)(pData.Get<byte>() + (byte)BattleConst.MAX_PEOPLE_NUM - 1);

			hPvpInfo.lv = mEnemyPlayerLv;
			hPvpInfo.breakCount = 0;
			hPvpInfo.skillOn = 255;

			// An empty slot is skipped only after its bytes are read, so later records stay
			// aligned.
			if ((UInt16)hPvpInfo.charID == 0)
				continue;

			// The first non-empty NPC becomes the leader only while mEnemyLeader is still unset,
			// which the start handlers guarantee by resetting it.
			if ((byte)mEnemyLeader == (byte)BattleConst.STAND_IDX_NULL)
			{
				mEnemyLeader = hPvpInfo.stand;
				mEnemyLeaderSkill = true;
			}
			mPvpInfo.Add(hPvpInfo);

			ShowBattleLog("#NPC => charID : " + hPvpInfo.charID + " : " + aiData.patternID + " : " + hPvpInfo.lv);
		}
	}

	// 부대 정보 받기
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void getPvpInfo(PacketData pData)
	{
		byte memberCount = 0;
		byte equipCount = 0;   // 서버에서 받을 장착개수
		byte slotKind = 0;
		byte upgradeLv = 0;

		mEnemyLeaderSkill = false;
		memberCount = pData.Get<byte>();
		mPvpInfo.Clear();

		// 부대 정보
		for (int memberIdx = 0; memberIdx < memberCount; ++memberIdx)
		{
			TPvpInfo hPvpInfo = new TPvpInfo(true);

			hPvpInfo.stand = (byte)(pData.Get<byte>() + (byte)BattleConst.MAX_PEOPLE_NUM - 1);
			hPvpInfo.charID = pData.Get<UInt16>();
			hPvpInfo.lv = pData.Get<UInt16>();
			hPvpInfo.skillOn = pData.Get<byte>();
			hPvpInfo.breakCount = pData.Get<byte>();

			hPvpInfo.atkOrder = GFunction.ByteAryToObscuredByteAry(GFunction.GetWeaponAtkOrderAry(pData.Get<byte>()));

			// 단장인경우
			if ((byte)hPvpInfo.stand == (byte)mEnemyLeader && GFunction.GetBit0_7((byte)hPvpInfo.skillOn, 0) == 1)
			{
				mEnemyLeaderSkill = true;
			}

			equipCount = pData.Get<byte>();

			// 장비 정보
			for (int equipIdx = 0; equipIdx < equipCount; ++equipIdx)
			{
				TEquipInfo hEquip = new TEquipInfo(true);

				slotKind = pData.Get<byte>();
				hEquip.cardID = pData.Get<UInt16>();
				hEquip.val = pData.Get<UInt16>();
				upgradeLv = pData.Get<byte>();

				// Slot kind 1 is the weapon; the received value gets that item's level-up bonus
				// for upgradeLv added on top.
				if (slotKind == 1)
					hEquip.val = (int)hEquip.val + GFunction.GetWeaponLevelUpAtk((UInt16)hEquip.cardID, upgradeLv);
				else
					hEquip.val = (int)hEquip.val + GFunction.GetArmorLevelUpAtk((UInt16)hEquip.cardID, upgradeLv);

				// 인챈트 정보
				for (int i = 0; i < 2; ++i)
				{
					TEnchant hEnchant = new TEnchant(true);

					hEnchant.skillID = pData.Get<UInt16>();
					hEnchant.value1 = pData.Get<UInt16>();
					hEnchant.value2 = pData.Get<UInt16>();
					hEnchant.count = pData.Get<byte>();

					hEquip.enchant[i] = hEnchant;
				}

				if (slotKind == 1)
					hPvpInfo.weapon = hEquip;
				else
					hPvpInfo.armor[slotKind - 2] = hEquip;
			}

			ShowBattleLog("#PVP => " + hPvpInfo.stand + " : " + hPvpInfo.charID + " : " + hPvpInfo.lv + " : " + hPvpInfo.skillOn
				+ " : " + hPvpInfo.weapon.cardID
				+ " : " + hPvpInfo.armor[0].cardID + " : " + hPvpInfo.armor[1].cardID + " : " + hPvpInfo.armor[2].cardID
				+ " : " + hPvpInfo.armor[3].cardID + " : " + hPvpInfo.armor[4].cardID);

			// If no weapon card arrived, an NPC weapon is resolved from the character with card ID
			// 0, and the attack order is rebuilt to match it.
			if ((UInt16)hPvpInfo.weapon.cardID == 0)
			{
				hPvpInfo.weapon = GetNpcWeapon((UInt16)hPvpInfo.charID, (UInt16)hPvpInfo.weapon.cardID);
				hPvpInfo.atkOrder = GetNpcAtkOrder((UInt16)hPvpInfo.weapon.cardID);
			}

			mPvpInfo.Add(hPvpInfo);
		}
	}
}

/// <summary> Main kinds of the battle messages. </summary>
public enum ePacketProtocolCash : byte
{
	Battle = 19,
	ConnectBattle = 120
}

/// <summary> Sub kinds of the battle messages (SODProtocol.NetMsg_019_*, NetMsg_120_014). </summary>
public enum ePacketBattleKind : byte
{
	/// <summary>
	/// These sub kinds are sent with the Battle main kind, while ConnectBattleEnd is sent with
	/// ConnectBattle.
	/// </summary>
	GetDefenceStart = 1,
	DefenceEnd = 2,
	ConnectBattleEnd = 14
}
