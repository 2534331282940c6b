/*
 * Support code for a novice tutorial, keyed on a static tutorial id and step that CheckStep
 * compares against expected values. Battle hooks use that check to keep units alive and to return
 * special-attack bonuses only at chosen steps. The preset and remove methods fill and clear slots
 * 2 to 8 of the current battle team and reset the item bag. The start methods send a request
 * packet that also carries buffered messages, then wait for the server's reply.
 */
using System;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
	/// <summary>
	/// Returns -1 outside novice mode, 0 when another tutorial is running, 1 when the tutorial
	/// matches but the step differs, and 2 when both match. Callers pass step -1 and test "&gt; 0"
	/// to ask only whether the tutorial id matches.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int CheckStep(int id, int step)
	{
		if (!GData.mIsNovice)
		{
			return -1;
		}
		if (mCurrentData.id != id)
		{
			return 0;
		}
		if (mCurrentStep != step)
		{
			return 1;
		}
		return 2;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void PresetNoviceTeamMemberData()
	{
		// Each call puts a fixed card in team slot idx and stores it at bag index idx+1, so slots
		// 2 to 8 use bag indices 3 to 9.
		PresetTeamMemberData(2, 10023);
		PresetTeamMemberData(3, 30068);
		PresetTeamMemberData(4, 10024);
		PresetTeamMemberData(5, 10022);
		PresetTeamMemberData(6, 10005);
		PresetTeamMemberData(7, 10016);
		PresetTeamMemberData(8, 10017);
		// The bag is emptied first, so the single item at order 0, index 1 is the only item
		// afterwards.
		GData.PlayerItemBag.Clear();
		TItemData titemData = new TItemData(true);
		titemData.ItemId = 1;
		titemData.BagOrder = 0;
		titemData.BagIndex = 1;
		titemData.ItemCount = 1;
		titemData.Index = GFunction.GetCardIndex((byte)titemData.BagOrder, (byte)titemData.BagIndex);
		GFunction.Bag_AddItemData(titemData);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void PresetTeamMemberData(byte idx, ushort charID)
	{
		TCharacterData tcharacterData = new TCharacterData(true);
		tcharacterData.CardID = (ObscuredUShort)charID;
		tcharacterData.Level = 10;
		tcharacterData.Exp = 0U;
		TBattleCharData battleCharData = GFunction.GetBattleCharData(charID);
		tcharacterData.life = (ObscuredByte)battleCharData.lifeVal;
		tcharacterData.BagOrder = 0;
		// For example, slot 2 maps to bag index 3. RemoveTeamMemberData derives the same index
		// from idx alone.
		tcharacterData.BagIndex = (byte)(idx + 1);
		tcharacterData.Index = GFunction.GetCardIndex((byte)tcharacterData.BagOrder, (byte)tcharacterData.BagIndex);
		GFunction.Bag_AddCharacterData(tcharacterData);
		// The card index is written into the team chosen by BattleSys.teamIdx, so that value must
		// already point at the intended team.
		GData.BattleTeam[(int)BattleSys.teamIdx].charIdx[(int)idx] = tcharacterData.Index;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void RemoveNoviceTeamMemberData()
	{
		// Removal does not use charID; only the slot number decides what is removed.
		RemoveTeamMemberData(2, 10023);
		RemoveTeamMemberData(3, 30068);
		RemoveTeamMemberData(4, 10022);
		RemoveTeamMemberData(5, 10024);
		RemoveTeamMemberData(6, 10005);
		RemoveTeamMemberData(7, 10016);
		RemoveTeamMemberData(8, 10017);
		GData.PlayerItemBag.Clear();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void RemoveTeamMemberData(byte idx, ushort charID)
	{
		int index = GFunction.GetCardIndex(0, (byte)(idx + 1));
		GFunction.Bag_RemoveCharacterData(index);
		// The slot is set back to -1 after its card leaves the bag.
		GData.BattleTeam[(int)BattleSys.teamIdx].charIdx[(int)idx] = -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TGachaMachine SetupNewbieGachaMachine()
	{
		return GFunction.GetGachaMachine(10500);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TGachaHome SetupNewbieGachaHome()
	{
		TGachaHome tgachaHome = new TGachaHome(true);
		tgachaHome.GachaHomeID = 1;
		tgachaHome.GachaMachineID = 10500;
		tgachaHome.BannerName = "바나나 부끄럽";
		tgachaHome.GachaNameID = 2;
		tgachaHome.ContentID = 100;
		tgachaHome.URLID = 0;
		tgachaHome.OpenDate = new TDate(true);
		tgachaHome.CloseDate = new TDate(true);
		return tgachaHome;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TCharacterData GetNewbieTeamData(int idx)
	{
		TCharacterData result = new TCharacterData(true);
		result.CardID = 10023;
		result.Level = 1;
		result.life = 1;
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ushort GetNewbieTeamWeaponId(int idx)
	{
		return (ushort)GFunction.GetBattleCharData(10023).wpID;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void StartBattle()
	{
		// The step is reset to 0 before the request, so step checks read 0 until the tutorial
		// advances again.
		mCurrentStep = 0;
		PacketData packetData = new PacketData();
		packetData.Push<ushort>(34);
		packetData.Push<byte>(2);
		packetData.Push(1U);
		// Buffered messages are appended to this packet, and the whole packet is then sent. The
		// wait uses the same 7/10 pair as the send.
		GStageAdvMgr.mInst.PushBuffMsg(packetData);
		packetData.SendMsg(7, 10, false);
		GData.mSODSocket.StartWaitServer(7, 10, packetData, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void StartExplore()
	{
		PacketData packetData = new PacketData();
		packetData.Push<ushort>(35);
		packetData.Push<byte>(2);
		packetData.Push(2U);
		GStageAdvMgr.mInst.PushBuffMsg(packetData);
		packetData.SendMsg(7, 10, false);
		GData.mSODSocket.StartWaitServer(7, 10, packetData, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SendNoviceFlag(byte flag, byte flag2 = 255)
	{
		// The step is stored locally before sending. flag2 defaults to 255 when the caller gives
		// only one flag.
		GData.mNoviceStep = flag;
		PacketData packetData = new PacketData();
		packetData.Push(flag);
		packetData.Push(flag2);
		packetData.SendMsg(7, 1, false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void CheckLockHp(byte idx)
	{
		if (!GData.mIsNovice)
		{
			return;
		}
		// An idx below 6 is read as a player slot in BattleTeam. Any other idx is converted
		// through modelToTeamIdx and looked up in EnemyTeam.
		if (idx < 6)
		{
			// Any step of the first battle qualifies, as do three exact steps. HP at or below 0 is
			// then raised to 1, so the unit survives.
			if (UI_NoviceTeaching.CheckStep(FirstBattle, -1) > 0 || UI_NoviceTeaching.CheckStep(205, 205040) == 2 || UI_NoviceTeaching.CheckStep(205, 205050) == 2 || UI_NoviceTeaching.CheckStep(206, 607) == 2)
			{
				if (BattleSys.BattleTeam[idx].Hp_Now <= 0)
				{
					BattleSys.BattleTeam[idx].Hp_Now = 1;
				}
			}
		}
		else if (UI_NoviceTeaching.CheckStep(205, 205054) == 2 || UI_NoviceTeaching.CheckStep(205, 205056) == 2)
		{
			if (BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(idx)].Hp_Now <= 0)
			{
				BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(idx)].Hp_Now = 1;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetNoviceAddSpAtk()
	{
		// Within tutorial 201, steps 201005 to 201011 return 7, step 20 returns 50 and step 162
		// returns 100. Every other step, and any other tutorial, returns -1.
		if (UI_NoviceTeaching.CheckStep(201, -1) > 0)
		{
			int mCurrentStep = UI_NoviceTeaching.mCurrentStep;
			int num = mCurrentStep;
			switch (num)
			{
			case 201005:
			case 201006:
			case 201007:
			case 201008:
			case 201009:
			case 201010:
			case 201011:
				return 7;
			default:
				if (num != 20)
				{
					if (num != 162)
					{
						return -1;
					}
					return 100;
				}
				break;
			}
			return 50;
		}
		return -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetNoviceAddSpHit()
	{
		if (UI_NoviceTeaching.CheckStep(FirstBattle, -1) <= 0)
		{
			return -1;
		}
		// Only step 9 of the first battle returns 20. For example, step 8 returns -1.
		if (UI_NoviceTeaching.mCurrentStep == 9)
		{
			return 20;
		}
		return -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void CheckLockHpFirstTime(byte idx)
	{
		// The rule is the same as in CheckLockHp, but it uses the first-time flag and the
		// first-time step check, and it covers player slots only.
		if (GData.mIsInFirstTime && idx < 6 && UI_NoviceTeaching.CheckFirstTimeTeachStep(214, -1) > 0 && BattleSys.BattleTeam[idx].Hp_Now <= 0)
		{
			BattleSys.BattleTeam[idx].Hp_Now = 1;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetNoviceNoApExceptionStr()
	{
		// With no tutorial instance, the result is empty. Only steps 1, 522 and 607 return the
		// shared message text.
		if (!MonoSingleton<UI_NoviceTeaching>.IsExist)
		{
			return string.Empty;
		}
		int mCurrentStep = UI_NoviceTeaching.mCurrentStep;
		int num = mCurrentStep;
		if (num == 1 || num == 522 || num == 607)
		{
			return GFunction.GetCommStr(60114);
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DoNoviceNoApException()
	{
		int mCurrentStep = UI_NoviceTeaching.mCurrentStep;
		// Step 607 rewinds to step 605, moves the sub-step back by one and shows the mask before
		// the coroutine starts. Steps 1 and 522 only start the coroutine. Any other step does
		// nothing.
		if (mCurrentStep != 1)
		{
			if (mCurrentStep != 522)
			{
				if (mCurrentStep == 607)
				{
					UI_NoviceTeaching.mCurrentStep = 605;
					UI_NoviceTeaching.mCurrentSubStep--;
					GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
					CoroutineManager.StartCoroutineEx(this.DoNoviceNoApExceptionCoroutine(), false);
				}
			}
			else
			{
				CoroutineManager.StartCoroutineEx(this.DoNoviceNoApExceptionCoroutine(), false);
			}
		}
		else
		{
			CoroutineManager.StartCoroutineEx(this.DoNoviceNoApExceptionCoroutine(), false);
		}
	}
}
