/*
 * Tracks the player's mission slots, which live in three shared arrays in GData (regular, timed
 * and daily), and reports progress and new-mission requests to the server. Game events enter
 * through the UpdateMissionCond overloads and their helpers. These filter each slot through
 * ChkMissionCond and pack the matching slots as a one-based index, an ID and a value into one
 * message. Server replies come back through the Receive methods, which rebuild the slot arrays or
 * empty one slot, set the cleared bit in GData.mMissionMark and show the reward; LvUpGetMission
 * then asks for fresh regular missions. Completion checks compare a current value, which
 * GetSpecialNowVal may take from other game state, against Condition.Pras[1], and cache the result
 * as per-kind bits in GData.mHasMissionDone.
 */
using System;
using System.Collections.Generic;

public class GMissionMgr
{
	public static int mHireGachaID;

	public static bool mIsTFLeader;

	/// <summary>
	/// Decides whether an event of kind mCond, with parameter praID and value praVal, counts toward
	/// missionID, whose stored progress is nowVal. On success it writes praVal to resVal and
	/// returns true; on failure resVal is left untouched. A Pras[0] of zero accepts any praID. For
	/// the three per-turn damage kinds the event counts only when praVal is at least nowVal, so
	/// nowVal 300 and praVal 250 is rejected. A mission already at or past Pras[1] is always
	/// rejected, so it gets no further updates.
	/// </summary>
	private static bool ChkMissionCond(ushort missionID, uint nowVal, EMissionCond mCond, uint praID, uint praVal, ref uint resVal)
	{
		TMissionData missionData = GMissionMgr.GetMissionData((int)missionID);
		// For an unknown ID, GetMissionData returns a freshly constructed default instead of a
		// table entry, so an ID mismatch means the mission is not in the table.
		if (missionData.ID != missionID)
		{
			return false;
		}
		if (missionData.Condition.kind != (int)mCond)
		{
			return false;
		}
		if (missionData.Condition.Pras[0] != 0u && missionData.Condition.Pras[0] != praID)
		{
			return false;
		}
		EMissionCond condKind = (EMissionCond)missionData.Condition.kind;
		if ((condKind == EMissionCond.TurnDamage || condKind == EMissionCond.TFTurnDamage || condKind == EMissionCond.DefendWarPerDamage) && praVal < nowVal)
		{
			return false;
		}
		if (nowVal >= missionData.Condition.Pras[1])
		{
			return false;
		}
		resVal = praVal;
		return true;
	}

	/// <summary>
	/// Only RoleLV missions are checked here, using the player's current level as the event value.
	/// Because praID is 0, a mission with a nonzero Pras[0] never matches.
	/// </summary>
	private static bool ChkMissionCond(ushort missionID, uint nowVal, ref uint resVal)
	{
		if (missionID <= 0)
		{
			return false;
		}
		TMissionData missionData = GMissionMgr.GetMissionData((int)missionID);
		if ((EMissionCond)missionData.Condition.kind == EMissionCond.RoleLV)
		{
			return GMissionMgr.ChkMissionCond(missionID, nowVal, EMissionCond.RoleLV, 0u, (uint)GData.mRoleData.roleLV, ref resVal);
		}
		return false;
	}

	/// <summary>
	/// Collects eligible IDs below 701, up to the number of empty regular slots, in the
	/// dictionary's enumeration order. It then pairs them with the empty slots in index order and
	/// sends message (6,1). If nothing qualifies, or the pairing falls short, it only refreshes the
	/// mission UI.
	/// </summary>
	public static void LvUpGetMission()
	{
		List<ushort> list = new List<ushort>();
		int num = GMissionMgr.GetMissionEmptyNum();
		int num2 = 0;
		if (num > 0)
		{
			foreach (TMissionData tmissionData in GData.mMissionDataDic.Values)
			{
				if (GMissionMgr.ChkCanGetMission((int)tmissionData.ID) && tmissionData.ID < 701)
				{
					list.Add(tmissionData.ID);
					num2++;
				}
				// The check runs after the add, so with num empty slots at most num IDs are
				// collected.
				if (num2 >= num)
				{
					break;
				}
			}
		}
		if (list.Count <= 0)
		{
			GUIUpdate.UpdateMission();
			return;
		}
		PacketData packetData = new PacketData();
		// Packet layout: a count byte, then for each mission a one-based slot byte and the ushort
		// ID.
		packetData.Push<byte>((byte)list.Count, false);
		num2 = 0;
		for (int num3 = 0; num3 < GData.mMissionAy.Length && num2 < list.Count; num3++)
		{
			if (GData.mMissionAy[num3].mID == 0)
			{
				packetData.Push<byte>((byte)(num3 + 1), false);
				packetData.Push<ushort>(list[num2], false);
				num2++;
			}
		}
		// The count byte already pushed must equal the number of entries that follow, so a
		// shortfall skips the send.
		if (num2 != list.Count)
		{
			GUIUpdate.UpdateMission();
			return;
		}
		packetData.SendMsg(6, 1, false);
	}

	/// <summary>
	/// Bit 7 of mDailyClearNum is a flag, which ReceiveClearMission sets for kind 99, and the low
	/// bits hold the daily clear count. Subtracting 128 above 127 drops the flag, so 131 gives 3.
	/// </summary>
	public static byte GetDailyBonusNowVal()
	{
		if (GData.mDailyClearNum > 127)
		{
			return (byte)(GData.mDailyClearNum - 128);
		}
		return GData.mDailyClearNum;
	}

	/// <summary>
	/// A slot with mID 0 is empty; ReceiveClearMission writes 0 there when it frees a slot.
	/// </summary>
	public static int GetMissionEmptyNum()
	{
		int num = 0;
		for (int i = 0; i < GData.mMissionAy.Length; i++)
		{
			if (GData.mMissionAy[i].mID == 0)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Returns the index of the first empty regular slot, or -1 when every slot is taken.
	/// </summary>
	public static int GetEmptyIdx()
	{
		int result = -1;
		for (int i = 0; i < GData.mMissionAy.Length; i++)
		{
			if (GData.mMissionAy[i].mID == 0)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the regular-slot index holding missionID, or -1. ChkCanGetMission uses this so it
	/// never offers a mission the player already holds.
	/// </summary>
	public static int GetMissionRoleIdx(int missionID)
	{
		int result = -1;
		for (int i = 0; i < GData.mMissionAy.Length; i++)
		{
			if (GData.mMissionAy[i].mID == missionID)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Callers detect a miss by comparing the returned ID with the one they asked for. The ushort
	/// cast wraps larger IDs, so 65537 looks up entry 1.
	/// </summary>
	public static TMissionData GetMissionData(int missionID)
	{
		if (GData.mMissionDataDic.ContainsKey((ushort)missionID))
		{
			return GData.mMissionDataDic[(ushort)missionID];
		}
		return new TMissionData(true);
	}

	/// <summary>
	/// An empty result means no format exists for that kind, and GetMissionCondStr then returns
	/// "error".
	/// </summary>
	public static string GetMissionCondKindStr(int mCond)
	{
		if (GData.mMissionCondKindStr.ContainsKey((ushort)mCond))
		{
			return GData.mMissionCondKindStr[(ushort)mCond].textStr;
		}
		return string.Empty;
	}

	/// <summary>
	/// Builds display text by filling the kind's format string with {0}, a name derived from
	/// Pras[0], and {1}, the target Pras[1]. The name defaults to common string 10052 and is
	/// replaced by a stage, character, item, weapon or other name when Pras[0] is nonzero and the
	/// kind has a case below.
	/// </summary>
	public static string GetMissionCondStr(int missionID)
	{
		TMissionData missionData = GMissionMgr.GetMissionData(missionID);
		string format = string.Empty;
		string str = GFunction.GetCommStr(10052);
		uint num = 0u;
		if (missionData.ID == 0)
		{
			return "error";
		}
		format = GMissionMgr.GetMissionCondKindStr(missionData.Condition.kind);
		if (format == string.Empty)
		{
			return "error";
		}
		// Kind 0 leaves the target at 0 and keeps the default name.
		if (missionData.Condition.kind != 0)
		{
			num = missionData.Condition.Pras[1];
			int num2 = (int)missionData.Condition.Pras[0];
			if (num2 != 0)
			{
				EMissionCond mCond = (EMissionCond)missionData.Condition.kind;
				switch (mCond)
				{
				case EMissionCond.FinStageID:
				case EMissionCond.TFStageID:
				case EMissionCond.TFLeaderStageID:
				case EMissionCond.MainStory:
					str = GFunction.GetStageName(num2);
					break;
				case EMissionCond.FinStageType:
					// Only the values 1 and 2 have their own text; any other value keeps the
					// default name.
					if (num2 == 1)
					{
						str = GFunction.GetCommStr(10053);
					}
					else if (num2 == 2)
					{
						str = GFunction.GetCommStr(10054);
					}
					break;
				case EMissionCond.KillMobID:
				case EMissionCond.TFKillMobID:
					str = GFunction.GetCharName((ushort)num2, false);
					break;
				case EMissionCond.KillMobType:
				case EMissionCond.TFKillMobType:
					str = GFunction.GetCharacterProfessionStr(num2);
					break;
				case EMissionCond.GetItem:
				case EMissionCond.GetMaterial:
				case EMissionCond.GetExploreItem:
				case EMissionCond.GetPlusItem:
				case EMissionCond.GetCarItem:
				case EMissionCond.GetCollectItem:
				case EMissionCond.MakeItemID:
					str = GFunction.GetItemName(num2);
					break;
				case EMissionCond.GetWeapon:
				case EMissionCond.MakeWpID:
					str = GFunction.GetWeaponName(num2);
					break;
				case EMissionCond.GetArmor:
				case EMissionCond.MakeArID:
					str = GFunction.GetArmorName(num2);
					break;
				case EMissionCond.Hire:
					str = GFunction.GetGachaName((ushort)num2);
					break;
				case EMissionCond.BuyEnergy:
					str = GFunction.GetEnergyStr(num2);
					break;
				case EMissionCond.BuyBag:
					str = GFunction.GetBagKindStr(num2);
					break;
				case EMissionCond.CharLoveRank:
					str = GFunction.GetKizunaName(num2);
					break;
				case EMissionCond.RankWarTurnWin:
					str = num2.ToString();
					break;
				}
			}
		}
		string result;
		// string.Format throws FormatException when the format is malformed or refers to an
		// argument beyond the two given; the catch turns that into "error".
		try
		{
			result = string.Format(format, str, num);
		}
		catch
		{
			result = "error";
		}
		return result;
	}

	/// <summary>
	/// For condition kinds whose progress lives in player state rather than in the slot counter,
	/// returns that state; for every other kind it returns nowVal unchanged. chkID is the mission's
	/// Pras[0]. For BuyBag, chkID 1 to 5 picks a purchase counter, and any other value falls back
	/// to nowVal.
	/// </summary>
	public static uint GetSpecialNowVal(int condKind, uint chkID, uint nowVal)
	{
		EMissionCond emissionCond = (EMissionCond)condKind;
		switch (emissionCond)
		{
		case EMissionCond.BuyBag:
			if (chkID == 1u)
			{
				return GData.mPlayerCharBagBuyCount;
			}
			if (chkID == 2u)
			{
				return GData.mPlayerWeaponBagBuyCount;
			}
			if (chkID == 3u)
			{
				return GData.mPlayerArmorBagBuyCount;
			}
			if (chkID == 4u)
			{
				return GData.mPlayerItemBagBuyCount;
			}
			if (chkID == 5u)
			{
				return GData.mRoleData.mFriendExpandCount;
			}
			return nowVal;
		case EMissionCond.MakeOrg:
			return GData.mRoleAccuData.createOrgTimes;
		case EMissionCond.JoinOrg:
			return GData.mRoleAccuData.joinOrgTimes;
		case EMissionCond.AccuOrgSacPt:
			// Guild points count only while the player has a nonzero guildId; otherwise progress
			// reads as 0.
			if (GData.mRoleData.guildId > 0u)
			{
				return GData.mRoleData.guildPoint;
			}
			return 0u;
		case EMissionCond.AccuLoginDays:
			return GData.mRoleAccuData.loginDays;
		case EMissionCond.AccuFriendPt:
			return GData.mRoleAccuData.totalFriendPt;
		case EMissionCond.RoleLV:
			return GData.mRoleData.roleLV;
		case EMissionCond.FriendNum:
			return (uint)GData.mFriendDataList.Count;
		case EMissionCond.MainStory:
			// The value is one below the current story stage ID, so stage 5 gives 4.
			return (uint)((int)GData.mNowStoryStageID - 1);
		case EMissionCond.AccuFinStage:
			return GData.mRoleAccuData.totalStageClear;
		case EMissionCond.InviteCodeNum:
			return GData.mInviteCount;
		case EMissionCond.AccuRobWarNum:
			return GData.mRoleAccuData.RobWarTimes;
		case EMissionCond.AccuRankWarNum:
			return GData.mRoleAccuData.RankWarTimes;
		case EMissionCond.AccuRankWarNoDie:
			return GData.mRoleAccuData.RankWarNoDieTimes;
		case EMissionCond.AccuDefWarNum:
			return GData.mRoleAccuData.DefWarTimes;
		case EMissionCond.AccuFrontierNum:
			return GData.mRoleAccuData.FrontierTimes;
		case EMissionCond.AccuBossWarNum:
			return GData.mRoleAccuData.BossWarTimes;
		case EMissionCond.AccuCharExceed:
			return GData.mRoleAccuData.exceedTimes;
		case EMissionCond.AccuCharRankUP:
			return GData.mRoleAccuData.rankUpTime;
		case EMissionCond.CharCollect:
			// Progress is the number of set bits in the collection display data.
			return (uint)GFunction.GetValueBitCount0_n(GData.mPlayerCollectDisplayData);
		// An unknown stage, or one whose stageFlag has bit 0 set, keeps nowVal. Otherwise the
		// result is 1 when ChkStageAllClear holds and 0 when it does not.
		case EMissionCond.FinStageID:
		{
			TStageData mStageData = GFunction.GetStageData((int)chkID);
			if (mStageData.stageID != chkID)
			{
				return nowVal;
			}
			bool flag = GFunction.GetBit0_7(mStageData.stageFlag, 0) >= 1;
			if (flag)
			{
				return nowVal;
			}
			if (GFunction.ChkStageAllClear((int)chkID))
			{
				return 1u;
			}
			return 0u;
		}
		}
		return nowVal;
	}

	/// <summary>
	/// A mission can be offered only if all of these hold: its ID is in 1..800, it is not already
	/// in a slot, it exists in the table, the player's level is at least Lv, and it is not yet
	/// cleared. Its PreID must also be outside 1..800 or already cleared, so a PreID of 0 imposes
	/// no prerequisite.
	/// </summary>
	public static bool ChkCanGetMission(int missionID)
	{
		if (!GMissionMgr.ChkMissionID(missionID))
		{
			return false;
		}
		TMissionData missionData = GMissionMgr.GetMissionData(missionID);
		if (GMissionMgr.GetMissionRoleIdx(missionID) > -1)
		{
			return false;
		}
		if (missionData.ID != missionID)
		{
			return false;
		}
		if (GData.mRoleData.roleLV < missionData.Lv)
		{
			return false;
		}
		return !GMissionMgr.ChkMissionClearMark(missionID) && (!GMissionMgr.ChkMissionID(missionData.PreID) || GMissionMgr.ChkMissionClearMark(missionData.PreID));
	}

	/// <summary>
	/// IDs 1..800 map onto bits 0..799 of GData.mMissionMark.
	/// </summary>
	public static bool ChkMissionID(int missionID)
	{
		return missionID >= 1 && missionID <= 800;
	}

	/// <summary>
	/// Daily mission IDs start at 1000, and UpdateMissionCond uses this test to filter daily slots.
	/// </summary>
	public static bool ChkDailyMissionID(int missionID)
	{
		return missionID >= 1000;
	}

	public static void SetMissionClearMark(int missionID, int setVal)
	{
		// Mission N uses bit N-1, so mission 1 sets bit 0.
		GFunction.SetBit0_n(ref GData.mMissionMark, missionID - 1, setVal);
	}

	public static bool ChkMissionClearMark(int missionID)
	{
		// An out-of-range ID counts as cleared, which lets an absent prerequisite pass in
		// ChkCanGetMission.
		return !GMissionMgr.ChkMissionID(missionID) || GFunction.GetBit0_n(GData.mMissionMark, missionID - 1) >= 1;
	}

	/// <summary>
	/// mKind 1, 2 and 3 select the regular, timed and daily arrays. A slot is done when its mission
	/// has a nonzero table ID and its effective current value reaches Pras[1]. Any other kind, an
	/// out-of-range index or an unknown mission gives false.
	/// </summary>
	public static bool ChkMissionDone(int mKind, int mIdx)
	{
		uint specialNowVal = 0u;
		if (mKind != 1)
		{
			if (mKind != 2)
			{
				if (mKind == 3)
				{
					if (GFunction.ChkIdxInAyRange<TMission>(mIdx, GData.mDailyMissionAy))
					{
						TMissionData missionData = GMissionMgr.GetMissionData((int)GData.mDailyMissionAy[mIdx].mID);
						if (missionData.ID > 0)
						{
							specialNowVal = GMissionMgr.GetSpecialNowVal((int)missionData.Condition.kind, missionData.Condition.Pras[0], (uint)GData.mDailyMissionAy[mIdx].nowVal);
							return specialNowVal >= missionData.Condition.Pras[1];
						}
					}
				}
			}
			else if (GFunction.ChkIdxInAyRange<TMission>(mIdx, GData.mTimeMissionAy))
			{
				TMissionData missionData2 = GMissionMgr.GetMissionData((int)GData.mTimeMissionAy[mIdx].mID);
				if (missionData2.ID > 0)
				{
					specialNowVal = GMissionMgr.GetSpecialNowVal((int)missionData2.Condition.kind, missionData2.Condition.Pras[0], GData.mTimeMissionAy[mIdx].nowVal);
					return specialNowVal >= missionData2.Condition.Pras[1];
				}
			}
		}
		else if (GFunction.ChkIdxInAyRange<TMission>(mIdx, GData.mMissionAy))
		{
			TMissionData missionData3 = GMissionMgr.GetMissionData((int)GData.mMissionAy[mIdx].mID);
			if (missionData3.ID > 0)
			{
				specialNowVal = GMissionMgr.GetSpecialNowVal((int)missionData3.Condition.kind, missionData3.Condition.Pras[0], GData.mMissionAy[mIdx].nowVal);
				return specialNowVal >= missionData3.Condition.Pras[1];
			}
		}
		return false;
	}

	/// <summary>
	/// Sets the kind's bit in mHasMissionDone once the slot is done. While the bit is already set
	/// it skips the check; ReceiveClearMission clears the bit again.
	/// </summary>
	public static void ChkHasMissionDone(int mKind, int mIdx)
	{
		if (GFunction.GetBit0_7(GData.mHasMissionDone, mKind) <= 0 && GMissionMgr.ChkMissionDone(mKind, mIdx))
		{
			GFunction.SetBit0_7(ref GData.mHasMissionDone, mKind, 1);
		}
	}

	/// <summary>
	/// Rescans only the kinds whose bit is clear and stops at the first done slot in each array. It
	/// returns true if any bit of mHasMissionDone is set, including bits set earlier.
	/// </summary>
	public static bool ChkHasMissionDone()
	{
		if (GFunction.GetBit0_7(GData.mHasMissionDone, 1) <= 0)
		{
			for (int i = 0; i < GData.mMissionAy.Length; i++)
			{
				if (GMissionMgr.ChkMissionDone(1, i))
				{
					GFunction.SetBit0_7(ref GData.mHasMissionDone, 1, 1);
					break;
				}
			}
		}
		if (GFunction.GetBit0_7(GData.mHasMissionDone, 2) <= 0)
		{
			for (int j = 0; j < GData.mTimeMissionAy.Length; j++)
			{
				if (GMissionMgr.ChkMissionDone(2, j))
				{
					GFunction.SetBit0_7(ref GData.mHasMissionDone, 2, 1);
					break;
				}
			}
		}
		if (GFunction.GetBit0_7(GData.mHasMissionDone, 3) <= 0)
		{
			for (int k = 0; k < GData.mDailyMissionAy.Length; k++)
			{
				if (GMissionMgr.ChkMissionDone(3, k))
				{
					GFunction.SetBit0_7(ref GData.mHasMissionDone, 3, 1);
					break;
				}
			}
		}
		return GData.mHasMissionDone > 0;
	}

	/// <summary>
	/// Reports one game event. For the regular, timed and daily arrays in that order it writes a
	/// section: a count byte, then for each match a one-based slot byte, a ushort ID and a uint
	/// value. All three sections are always written, with a count of 0 when empty. Message (6,2) is
	/// sent only when at least one slot matched.
	/// </summary>
	public static void UpdateMissionCond(EMissionCond mCond, uint praID, uint praVal)
	{
		PacketData packetData = new PacketData();
		BetterList<TMissionPack> betterList = new BetterList<TMissionPack>();
		TMissionPack tmissionPack;
		uint num = 0u;
		bool flag = false;
		double nowTimeUnix = GFunction.GetNowTimeUnix();
		for (int i = 0; i < GData.mMissionAy.Length; i++)
		{
			// num is shared across slots, but ChkMissionCond writes it only on success, so each
			// pack gets this event's praVal.
			if (GMissionMgr.ChkMissionID(GData.mMissionAy[i].mID) && GMissionMgr.ChkMissionCond(GData.mMissionAy[i].mID, GData.mMissionAy[i].nowVal, mCond, praID, praVal, ref num))
			{
				tmissionPack = new TMissionPack(true);
				tmissionPack.mIdx = (byte)(i + 1);
				tmissionPack.mID = GData.mMissionAy[i].mID;
				tmissionPack.mVal = num;
				betterList.Add(tmissionPack);
			}
		}
		if (betterList.Count > 0)
		{
			flag = true;
		}
		packetData.Push<byte>((byte)betterList.Count, false);
		for (int j = 0; j < betterList.Count; j++)
		{
			packetData.Push<byte>(betterList[j].mIdx, false);
			packetData.Push<ushort>(betterList[j].mID, false);
			packetData.Push<uint>(betterList[j].mVal, false);
		}
		betterList.Clear();
		for (int k = 0; k < GData.mTimeMissionAy.Length; k++)
		{
			// A timed slot counts only while its endTimeUNIX has not passed.
			if (GMissionMgr.ChkMissionID(GData.mTimeMissionAy[k].mID) && GData.mTimeMissionAy[k].endTimeUNIX >= nowTimeUnix && GMissionMgr.ChkMissionCond(GData.mTimeMissionAy[k].mID, GData.mTimeMissionAy[k].nowVal, mCond, praID, praVal, ref num))
			{
				tmissionPack = new TMissionPack(true);
				tmissionPack.mIdx = (byte)(k + 1);
				tmissionPack.mID = GData.mTimeMissionAy[k].mID;
				tmissionPack.mVal = num;
				betterList.Add(tmissionPack);
			}
		}
		if (betterList.Count > 0)
		{
			flag = true;
		}
		packetData.Push<byte>((byte)betterList.Count, false);
		for (int l = 0; l < betterList.Count; l++)
		{
			packetData.Push<byte>(betterList[l].mIdx, false);
			packetData.Push<ushort>(betterList[l].mID, false);
			packetData.Push<uint>(betterList[l].mVal, false);
		}
		betterList.Clear();
		for (int m = 0; m < GData.mDailyMissionAy.Length; m++)
		{
			// A daily slot needs an ID of 1000 or more and an unexpired mDailyEndTimeUNIX. The
			// first four slots must also be within mTimeDailyEndTimeUNIX.
			if (GMissionMgr.ChkDailyMissionID(GData.mDailyMissionAy[m].mID) && (m >= 4 || GData.mTimeDailyEndTimeUNIX >= nowTimeUnix) && GData.mDailyEndTimeUNIX >= nowTimeUnix && GMissionMgr.ChkMissionCond(GData.mDailyMissionAy[m].mID, GData.mDailyMissionAy[m].nowVal, mCond, praID, praVal, ref num))
			{
				tmissionPack = new TMissionPack(true);
				tmissionPack.mIdx = (byte)(m + 1);
				tmissionPack.mID = GData.mDailyMissionAy[m].mID;
				tmissionPack.mVal = num;
				betterList.Add(tmissionPack);
			}
		}
		if (betterList.Count > 0)
		{
			flag = true;
		}
		packetData.Push<byte>((byte)betterList.Count, false);
		for (int n = 0; n < betterList.Count; n++)
		{
			packetData.Push<byte>(betterList[n].mIdx, false);
			packetData.Push<ushort>(betterList[n].mID, false);
			packetData.Push<uint>(betterList[n].mVal, false);
		}
		betterList.Release();
		if (!flag)
		{
			return;
		}
		packetData.SendMsg(6, 2, true);
	}

	/// <summary>
	/// Ignores charID 0 and characters missing from the battle data. A kill is reported by
	/// profession type and by character ID, each with value 1. Battle modes 4 and 5 also report the
	/// TF variants, and mode 1 reports RankWarKill. Each report sends its own message.
	/// </summary>
	public static void UpdateMissionCondKillMob(ushort charID, int battleMode)
	{
		if (charID <= 0)
		{
			return;
		}
		TBattleCharData battleCharData = GFunction.GetBattleCharData(charID);
		if ((ushort)battleCharData.charID != charID)
		{
			return;
		}
		GMissionMgr.UpdateMissionCond(EMissionCond.KillMobType, (uint)(byte)battleCharData.occuType, 1u);
		GMissionMgr.UpdateMissionCond(EMissionCond.KillMobID, (uint)charID, 1u);
		if (battleMode == 4 || battleMode == 5)
		{
			GMissionMgr.UpdateMissionCond(EMissionCond.TFKillMobType, (uint)(byte)battleCharData.occuType, 1u);
			GMissionMgr.UpdateMissionCond(EMissionCond.TFKillMobID, (uint)charID, 1u);
		}
		if (battleMode == 1)
		{
			GMissionMgr.UpdateMissionCond(EMissionCond.RankWarKill, 0u, 1u);
		}
	}

	/// <summary>
	/// Maps itemKind 1 to 5 onto a get-item condition with the count as the value; any other kind
	/// reports nothing.
	/// </summary>
	public static void UpdateMissionCondItem(int itemID, int itemCount, int itemKind)
	{
		switch (itemKind)
		{
		case 1:
			GMissionMgr.UpdateMissionCond(EMissionCond.GetItem, (uint)itemID, (uint)itemCount);
			return;
		case 2:
			GMissionMgr.UpdateMissionCond(EMissionCond.GetMaterial, (uint)itemID, (uint)itemCount);
			return;
		case 3:
			GMissionMgr.UpdateMissionCond(EMissionCond.GetExploreItem, (uint)itemID, (uint)itemCount);
			return;
		case 4:
			GMissionMgr.UpdateMissionCond(EMissionCond.GetPlusItem, (uint)itemID, (uint)itemCount);
			return;
		case 5:
			GMissionMgr.UpdateMissionCond(EMissionCond.GetCarItem, (uint)itemID, (uint)itemCount);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Reports the damage both as a total and as a per-turn value; ChkMissionCond counts a per-turn
	/// report only when it is not below the stored value.
	/// </summary>
	public static void UpdateMissionCondDamage(int damageVal, int battleMode)
	{
		GMissionMgr.UpdateMissionCond(EMissionCond.Damage, 0u, (uint)damageVal);
		GMissionMgr.UpdateMissionCond(EMissionCond.TurnDamage, 0u, (uint)damageVal);
		if (battleMode == 4 || battleMode == 5)
		{
			GMissionMgr.UpdateMissionCond(EMissionCond.TFDamage, 0u, (uint)damageVal);
			GMissionMgr.UpdateMissionCond(EMissionCond.TFTurnDamage, 0u, (uint)damageVal);
		}
	}

	/// <summary>
	/// Resyncs level-based missions. It uses the same three-section packet as the event overload,
	/// but only RoleLV missions match, with the player's level as the value.
	/// </summary>
	public static void UpdateMissionCond()
	{
		uint num = 0u;
		PacketData packetData = new PacketData();
		TMissionPack tmissionPack;
		bool flag = false;
		BetterList<TMissionPack> betterList = new BetterList<TMissionPack>();
		double nowTimeUnix = GFunction.GetNowTimeUnix();
		for (int i = 0; i < GData.mMissionAy.Length; i++)
		{
			num = 0u;
			if (GMissionMgr.ChkMissionID(GData.mMissionAy[i].mID) && GMissionMgr.ChkMissionCond(GData.mMissionAy[i].mID, GData.mMissionAy[i].nowVal, ref num))
			{
				tmissionPack = new TMissionPack(true);
				tmissionPack.mIdx = (byte)(i + 1);
				tmissionPack.mID = GData.mMissionAy[i].mID;
				tmissionPack.mVal = num;
				betterList.Add(tmissionPack);
			}
		}
		if (betterList.Count > 0)
		{
			flag = true;
		}
		packetData.Push<byte>((byte)betterList.Count, false);
		for (int j = 0; j < betterList.Count; j++)
		{
			packetData.Push<byte>(betterList[j].mIdx, false);
			packetData.Push<ushort>(betterList[j].mID, false);
			packetData.Push<uint>(betterList[j].mVal, false);
		}
		betterList.Clear();
		for (int k = 0; k < GData.mTimeMissionAy.Length; k++)
		{
			num = 0u;
			if (GMissionMgr.ChkMissionID(GData.mTimeMissionAy[k].mID) && GData.mTimeMissionAy[k].endTimeUNIX >= nowTimeUnix && GMissionMgr.ChkMissionCond(GData.mTimeMissionAy[k].mID, GData.mTimeMissionAy[k].nowVal, ref num))
			{
				tmissionPack = new TMissionPack(true);
				tmissionPack.mIdx = (byte)(k + 1);
				tmissionPack.mID = GData.mTimeMissionAy[k].mID;
				tmissionPack.mVal = num;
				betterList.Add(tmissionPack);
			}
		}
		if (betterList.Count > 0)
		{
			flag = true;
		}
		packetData.Push<byte>((byte)betterList.Count, false);
		for (int l = 0; l < betterList.Count; l++)
		{
			packetData.Push<byte>(betterList[l].mIdx, false);
			packetData.Push<ushort>(betterList[l].mID, false);
			packetData.Push<uint>(betterList[l].mVal, false);
		}
		betterList.Clear();
		for (int m = 0; m < GData.mDailyMissionAy.Length; m++)
		{
			num = 0u;
			if (GMissionMgr.ChkMissionID(GData.mDailyMissionAy[m].mID) && (m >= 4 || GData.mTimeDailyEndTimeUNIX >= nowTimeUnix) && GData.mDailyEndTimeUNIX >= nowTimeUnix && GMissionMgr.ChkMissionCond(GData.mDailyMissionAy[m].mID, GData.mDailyMissionAy[m].nowVal, ref num))
			{
				tmissionPack = new TMissionPack(true);
				tmissionPack.mIdx = (byte)(m + 1);
				tmissionPack.mID = GData.mDailyMissionAy[m].mID;
				tmissionPack.mVal = num;
				betterList.Add(tmissionPack);
			}
		}
		if (betterList.Count > 0)
		{
			flag = true;
		}
		packetData.Push<byte>((byte)betterList.Count, false);
		for (int n = 0; n < betterList.Count; n++)
		{
			packetData.Push<byte>(betterList[n].mIdx, false);
			packetData.Push<ushort>(betterList[n].mID, false);
			packetData.Push<uint>(betterList[n].mVal, false);
		}
		betterList.Release();
		if (!flag)
		{
			return;
		}
		packetData.SendMsg(6, 2, false);
	}

	/// <summary>
	/// Handles the server's confirmation that a mission was cleared. For kinds 1 to 3 it empties
	/// the slot and clears that kind's done bit, and a daily clear also bumps mDailyClearNum. It
	/// then sets the clear mark for IDs in range and, if mId is in the table, shows its two prizes.
	/// A regular clear uses LvUpGetMission as the callback, so the freed slot is refilled.
	/// </summary>
	public static void ReceiveClearMission(int mKind, int mIdx, int mId)
	{
		switch (mKind)
		{
		case 1:
			if (GFunction.ChkIdxInAyRange<TMission>(mIdx, GData.mMissionAy))
			{
				GData.mMissionAy[mIdx].mID = 0;
				GData.mMissionAy[mIdx].nowVal = 0u;
				GData.mMissionAy[mIdx].endTimeUNIX = 0.0;
				GData.mMissionAy[mIdx].isNew = false;
				// Clearing the bit makes ChkHasMissionDone rescan this kind.
				GFunction.SetBit0_7(ref GData.mHasMissionDone, mKind, 0);
			}
			break;
		case 2:
			if (GFunction.ChkIdxInAyRange<TMission>(mIdx, GData.mTimeMissionAy))
			{
				GData.mTimeMissionAy[mIdx].mID = 0;
				GData.mTimeMissionAy[mIdx].nowVal = 0u;
				GData.mTimeMissionAy[mIdx].endTimeUNIX = 0.0;
				GData.mTimeMissionAy[mIdx].isNew = false;
				GFunction.SetBit0_7(ref GData.mHasMissionDone, mKind, 0);
			}
			break;
		case 3:
			if (GFunction.ChkIdxInAyRange<TMission>(mIdx, GData.mDailyMissionAy))
			{
				GData.mDailyMissionAy[mIdx].mID = 0;
				GData.mDailyMissionAy[mIdx].nowVal = 0u;
				GData.mDailyMissionAy[mIdx].endTimeUNIX = 0.0;
				GData.mDailyMissionAy[mIdx].isNew = false;
				GFunction.SetBit0_7(ref GData.mHasMissionDone, mKind, 0);
				// This raises the low count that GetDailyBonusNowVal reads back, with bit 7 masked
				// off.
				GData.mDailyClearNum++;
			}
			break;
		default:
			if (mKind == 99)
			{
				// Kind 99 sets the flag bit, shows a fixed reward and returns before any
				// per-mission handling.
				GFunction.SetBit0_7(ref GData.mDailyClearNum, 7, 1);
				UI_Reward.SetReward1(2, 5, 0, 1);
				UI_Reward.SetCallBack(new Action(GUIUpdate.UpdateMission));
				MonoSingleton<UI_Reward>.Inst.Show(true);
				return;
			}
			break;
		}
		// The clear mark is set even when the slot index was out of range.
		if (GMissionMgr.ChkMissionID(mId))
		{
			GMissionMgr.SetMissionClearMark(mId, 1);
		}
		TMissionData missionData = GMissionMgr.GetMissionData(mId);
		// An unknown mission ID gets no reward popup.
		if (missionData.ID != mId)
		{
			return;
		}
		UI_Reward.SetReward1(missionData.PrizeAy[0].itemKind, missionData.PrizeAy[0].itemRarity, missionData.PrizeAy[0].itemPraAy[0], missionData.PrizeAy[0].itemPraAy[1]);
		UI_Reward.SetReward2(missionData.PrizeAy[1].itemKind, missionData.PrizeAy[1].itemRarity, missionData.PrizeAy[1].itemPraAy[0], missionData.PrizeAy[1].itemPraAy[1]);
		if (mKind == 1)
		{
			UI_Reward.SetCallBack(new Action(GMissionMgr.LvUpGetMission));
		}
		else
		{
			UI_Reward.SetCallBack(new Action(GUIUpdate.UpdateMission));
		}
		MonoSingleton<UI_Reward>.Inst.Show(true);
	}

	/// <summary>
	/// Replaces the regular slots with the server's list: a count byte, then for each entry a
	/// one-based slot byte, a ushort ID and a uint value. Every field is read even for a rejected
	/// entry, so the stream stays aligned. A slot byte of 0 becomes -1 and is skipped, as are
	/// out-of-range slots and IDs outside 1..800.
	/// </summary>
	public static void ReceiveMissionData(PacketData aMsg)
	{
		GData.ClearMission();
		byte b = aMsg.Get<byte>(false);
		for (int i = 0; i < (int)b; i++)
		{
			int num = (int)aMsg.Get<byte>(false) - 1;
			ushort num2 = aMsg.Get<ushort>(false);
			uint nowVal = aMsg.Get<uint>(false);
			if (GFunction.ChkIdxInAyRange<TMission>(num, GData.mMissionAy) && GMissionMgr.ChkMissionID((int)num2))
			{
				GData.mMissionAy[num].mID = num2;
				GData.mMissionAy[num].nowVal = nowVal;
			}
		}
	}

	/// <summary>
	/// Each timed entry carries an extra uint end time, stored as a double and compared against
	/// GetNowTimeUnix when progress is reported.
	/// </summary>
	public static void ReceiveTimeMissionData(PacketData aMsg)
	{
		GData.ClearTimeMission();
		byte b = aMsg.Get<byte>(false);
		for (int i = 0; i < (int)b; i++)
		{
			int num = (int)aMsg.Get<byte>(false) - 1;
			ushort num2 = aMsg.Get<ushort>(false);
			uint nowVal = aMsg.Get<uint>(false);
			double endTimeUNIX = (double)aMsg.Get<uint>(false);
			if (GFunction.ChkIdxInAyRange<TMission>(num, GData.mTimeMissionAy) && GMissionMgr.ChkMissionID((int)num2))
			{
				GData.mTimeMissionAy[num].mID = num2;
				GData.mTimeMissionAy[num].nowVal = nowVal;
				GData.mTimeMissionAy[num].endTimeUNIX = endTimeUNIX;
			}
		}
	}

	/// <summary>
	/// A daily entry needs only a nonzero ID. Its end time comes from mDailyEndTimeUNIX rather than
	/// from the packet.
	/// </summary>
	public static void ReceiveDailyMissionData(PacketData aMsg)
	{
		GData.ClearDailyMission();
		byte b = aMsg.Get<byte>(false);
		for (int i = 0; i < (int)b; i++)
		{
			int num = (int)aMsg.Get<byte>(false) - 1;
			ushort num2 = aMsg.Get<ushort>(false);
			uint nowVal = aMsg.Get<uint>(false);
			if (GFunction.ChkIdxInAyRange<TMission>(num, GData.mDailyMissionAy) && num2 > 0)
			{
				GData.mDailyMissionAy[num].mID = num2;
				GData.mDailyMissionAy[num].nowVal = nowVal;
				GData.mDailyMissionAy[num].endTimeUNIX = GData.mDailyEndTimeUNIX;
			}
		}
	}
}
