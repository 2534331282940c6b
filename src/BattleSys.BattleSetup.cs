/*
 * Holds the static setup state of BattleSys: mode checks that decide PvE treatment and revive
 * rules, and setters that fill the shared m-prefixed fields before a battle runs. Several methods
 * parse a PacketData by reading fields strictly in sequence, so each Get call must match the
 * sender's layout in type and order, and one extra or missing read shifts every later value.
 * Friend data and battle-start data are persisted through BattleMemory once stored. GetBattleStart
 * resets defaults and then reads battle info and explore buffs from a single packet.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour
{
	/// <summary>
	/// Class mode is not in this list, so it counts as non-PvE here even though isNormalOrClassMode
	/// groups it with Normal.
	/// </summary>
	public static bool isPveMode
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			switch(battleMode)
			{
				case EBattle.Normal:
				case EBattle.Connect:
				case EBattle.ConnectOut:
				case EBattle.Defence:
					return true;
			}
			return false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool isNormalOrClassMode()
	{
		EBattle battleMode = BattleSys.battleMode;
		return battleMode == EBattle.Normal || battleMode == EBattle.Class;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool isStoryStage()
	{
		// Story stages are only recognised in Normal mode; every other mode returns false without
		// looking at the stage ID.
		if (battleMode != EBattle.Normal)
		{
			return false;
		}
		return GFunction.ChkStoryStage(GStageMgr.StageID);
	}

	/// <summary>
	/// The revive brings back support members too (battleLoseContinue rebuilds SupTeam), so it is
	/// offered as a team revive when the team has any.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool isTeamRevive()
	{
		for (int i = 0; i < SupTeam.Length; i++)
		{
			// An Index of -1 marks an empty support slot; any filled slot makes the revive a team
			// revive.
			if ((int)SupTeam[i].Index != -1)
			{
				return true;
			}
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool canReborn()
	{
		// Normal mode outside story stages allows unlimited revives; on a story stage rebornCount
		// < 1 allows exactly one. Connect modes allow it unless winKind is 2, and every other
		// mode, Defence and Class included, never allows it.
		switch (battleMode)
		{
		case EBattle.Normal:
			if (!isStoryStage())
			{
				return true;
			}
			return rebornCount < 1;
		case EBattle.Connect:
		case EBattle.ConnectOut:
			return winKind != 2;
		}
		return false;
	}

	public static List<TBattleWave> battleWave
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return mBattleWave; }
	}
	public static List<ObscuredInt> exploreBuff
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return mExploreBuff; }
	}
	public static List<TPvpInfo> pvpInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return mPvpInfo; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void setBattleField(ushort field, bool isSave)
	{
		// With isSave true, BattleMemory saves the field together with the current friend, so set
		// the friend first if both change.
		mBattleField = field;
		if (isSave)
		{
			BattleMemory.saveBattleFieldAndFriend();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void setBattleFriend(TFriendInfo friendInfo)
	{
		// Unlike setBattleField this never persists; getFriend saves on its own.
		mFriend = friendInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void setBattleID(ushort id, uint sn)
	{
		mBattleData = GFunction.GetBattleData(id);
		mBattleSN = sn;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void setWinKind(byte kind, ushort prop1, ushort prop2)
	{
		mWinKind = kind;
		mWinKindProp = prop1;
		mWinKindProp2 = prop2;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void setTeamIdx(ushort idx)
	{
		mTeamIdx = idx;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void setBattleWave(PacketData loadData)
	{
		// Clearing first makes each call replace the previous waves instead of appending to them.
		mBattleWave.Clear();
		// Layout: an int wave count, then per wave three bytes (boss, dropIdx, prizeRare) and an
		// int monster count, then per monster two bytes (lv, idx) and two ushorts (monsterID,
		// aiID). A wave of 3 monsters takes 4 + 3 × 4 = 16 reads.
		int waveCount = loadData.Get<int>(false);
		for (int waveIdx = 0; waveIdx < waveCount; waveIdx++)
		{
			TBattleWave tBattleWave = new TBattleWave(true);
			tBattleWave.boss = loadData.Get<byte>(false);
			tBattleWave.dropIdx = loadData.Get<byte>(false);
			tBattleWave.prizeRare = loadData.Get<byte>(false);
			int monsterCount = loadData.Get<int>(false);
			for (int monsterIdx = 0; monsterIdx < monsterCount; monsterIdx++)
			{
				TMonsterInfo tMonsterInfo = new TMonsterInfo(true);
				tMonsterInfo.lv = loadData.Get<byte>(false);
				tMonsterInfo.idx = loadData.Get<byte>(false);
				tMonsterInfo.monsterID = loadData.Get<ushort>(false);
				tMonsterInfo.aiID = loadData.Get<ushort>(false);
				tBattleWave.monsterList.Add(tMonsterInfo);
			}
			mBattleWave.Add(tBattleWave);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void setExploreBuff(PacketData loadData)
	{
		getExploreBuff(loadData);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void setEnemyLeaderInfo(ushort enemyPlayerLv, byte pvpAiMode, byte enemyLeaderStand, bool enemyLeaderSkill)
	{
		BattleSys.mEnemyPlayerLv = enemyPlayerLv;
		BattleSys.mPvpAiMode = pvpAiMode;
		BattleSys.mEnemyLeader = enemyLeaderStand;
		BattleSys.mEnemyLeaderSkill = enemyLeaderSkill;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void setPvpInfo(PacketData loadData)
	{
		// Same replace-on-call rule as setBattleWave.
		mPvpInfo.Clear();
		int pvpCount = loadData.Get<int>(false);
		for (int pvpIdx = 0; pvpIdx < pvpCount; pvpIdx++)
		{
			TPvpInfo tPvpInfo = new TPvpInfo(true);
			tPvpInfo.stand = loadData.Get<byte>(false);
			tPvpInfo.charID = loadData.Get<ushort>(false);
			tPvpInfo.lv = loadData.Get<ushort>(false);
			tPvpInfo.breakCount = loadData.Get<byte>(false);
			tPvpInfo.skillOn = loadData.Get<byte>(false);
			// The BattleMemory helpers consume their own part of the stream, so the weapon and
			// attack order must be read before the armor, which takes one equipment block per
			// armor slot.
			tPvpInfo.weapon = BattleMemory.loadBattleEquip(loadData);
			tPvpInfo.atkOrder = BattleMemory.loadAtkOrder(loadData);
			for (int armorIdx = 0; armorIdx < tPvpInfo.armor.Length; armorIdx++)
			{
				tPvpInfo.armor[armorIdx] = BattleMemory.loadBattleEquip(loadData);
			}
			mPvpInfo.Add(tPvpInfo);
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void setWhoStart(bool isMyTeamStart)
	{
		mMyTeamStart = isMyTeamStart;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void sendToGetFriend(uint playerID)
	{
		PacketData packet = new PacketData();
		packet.Push<uint>(playerID, false);
		packet.SendMsg(15, 25, false);
		// The same pair of codes is passed to SendMsg and StartWaitServer.
		GData.mSODSocket.StartWaitServer(15, 25, packet, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void getFriend(PacketData pData)
	{
		mFriend = new TFriendInfo(true);
		// The first byte chooses the layout: nonzero means a player friend with full equipment
		// data, zero means an NPC described by a card ID and an AI ID.
		ushort num = pData.Get<byte>(false);
		if (num != 0)
		{
			mFriend.isNpc = false;
			mFriend.isOpenSkill = pData.Get<byte>(false) == 1;
			mFriend.cardID = pData.Get<ushort>(false);
			mFriend.lv = pData.Get<byte>(false);
			mFriend.breakCount = pData.Get<byte>(false);
			mFriend.skillOn = pData.Get<byte>(false);
			mFriend.atkOrder = GFunction.ByteAryToObscuredByteAry(GFunction.GetWeaponAtkOrderAry(pData.Get<byte>(false)));
			// Six equipment entries follow: index 0 is the weapon and 1 to 5 fill armor[0] to
			// armor[4]. Each has a cardID, a base value, an upgrade level and two enchants.
			for (int num2 = 0; num2 < 6; num2++)
			{
				TEquipInfo tEquipInfo = new TEquipInfo(true);
				tEquipInfo.cardID = pData.Get<ushort>(false);
				tEquipInfo.val = (int)pData.Get<ushort>(false);
				byte upgrade = pData.Get<byte>(false);
				if (num2 == 0)
				{
					// The stored val is the base value plus the level-up bonus for the upgrade;
					// for example, a base of 100 with a bonus of 20 gives 120.
					tEquipInfo.val = (int)tEquipInfo.val + GFunction.GetWeaponLevelUpAtk((ushort)tEquipInfo.cardID, upgrade);
				}
				else
				{
					tEquipInfo.val = (int)tEquipInfo.val + GFunction.GetArmorLevelUpAtk((ushort)tEquipInfo.cardID, upgrade);
				}
				for (int enchantIdx = 0; enchantIdx < 2; enchantIdx++)
				{
					TEnchant tEnchant = new TEnchant(true);
					tEnchant.skillID = pData.Get<ushort>(false);
					tEnchant.value1 = pData.Get<ushort>(false);
					tEnchant.value2 = pData.Get<ushort>(false);
					tEnchant.count = pData.Get<byte>(false);
					tEquipInfo.enchant[enchantIdx] = tEnchant;
				}
				if (num2 == 0)
				{
					mFriend.weapon = tEquipInfo;
					// A weapon cardID of 0 is replaced by the NPC default for the friend's card,
					// and the atkOrder read earlier is overwritten to match it; no packet data is
					// consumed here.
					if ((ushort)mFriend.weapon.cardID == 0)
					{
						mFriend.weapon = GetNpcWeapon((ushort)mFriend.cardID, (ushort)mFriend.weapon.cardID);
						mFriend.atkOrder = GetNpcAtkOrder((ushort)mFriend.weapon.cardID);
					}
				}
				else
				{
					mFriend.armor[num2 - 1] = tEquipInfo;
				}
			}
			ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(790) + mFriend.isOpenSkill
				+ X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + mFriend.cardID
				+ X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + mFriend.lv
				+ X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + mFriend.skillOn
				+ X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + mFriend.weapon.cardID
				+ X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + mFriend.armor[0].cardID
				+ X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + mFriend.armor[1].cardID
				+ X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + mFriend.armor[2].cardID
				+ X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + mFriend.armor[3].cardID
				+ X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + mFriend.armor[4].cardID);
		}
		else
		{
			// NPC friends always get an open skill, skillOn 255 and breakCount 0. The second
			// ushort serves only as the AI ID that supplies the weapon and all five armor pieces.
			mFriend.isNpc = true;
			mFriend.isOpenSkill = true;
			mFriend.skillOn = (byte)255;
			mFriend.cardID = pData.Get<ushort>(false);
			ushort cardID = pData.Get<ushort>(false);
			mFriend.lv = pData.Get<byte>(false);
			mFriend.breakCount = (byte)0;
			TAI tAI = GFunction.GetAIData(cardID);
			mFriend.weapon = GetNpcWeapon((ushort)mFriend.cardID, (ushort)tAI.wpEquip);
			mFriend.atkOrder = GetNpcAtkOrder((ushort)mFriend.weapon.cardID);
			mFriend.armor[0] = GetNpcArmor((ushort)(int)tAI.headEquip);
			mFriend.armor[1] = GetNpcArmor((ushort)(int)tAI.bodyEquip);
			mFriend.armor[2] = GetNpcArmor((ushort)(int)tAI.pantsEquip);
			mFriend.armor[3] = GetNpcArmor((ushort)(int)tAI.handEquip);
			mFriend.armor[4] = GetNpcArmor((ushort)(int)tAI.otherEquip);
			ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(776) + mFriend.cardID + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + cardID + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80) + mFriend.lv);
		}
		// Both branches end here, so the friend is always saved together with the current battle
		// field.
		BattleMemory.saveBattleFieldAndFriend();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void GetBattleStart(PacketData pData)
	{
		// Any saved battle is deleted before the new one is set up.
		BattleMemory.deleteBattle();
		mBattleMode = (int)EBattle.Normal;
		// These fields are static, so the defaults overwrite whatever earlier setters stored; the
		// enemy leader gets the null stand index.
		mTeamIdx = (ushort)GData.mRoleData.BattleTeamUse;
		mEnemyPlayerLv = 1;
		mEnemyLeader = BattleConst.STAND_IDX_NULL;
		mMyTeamStart = true;
		// Battle info and explore buffs come from the same packet in this order, so swapping the
		// calls would misread both.
		getBattleInfo(pData);
		getExploreBuff(pData);
		BattleSet.SetItem();
		// Saving runs last, after the packet is fully read and the items are set.
		BattleMemory.saveBattleStart();
	}
}
