/*
 * Orders the friend list for display and decides, through two ChkFriendRange overloads, whether a
 * friend card passes a check against the active battle team. DoSort reads keys from mTempSortList
 * and appends entries to mFriendDataList in sorted order; the SET_PARTNER page then gets a further
 * reordering step. GetSkillList expands a skill into component skill IDs, and GetSkillEftList
 * turns those into TEquipEft entries. Both ChkFriendRange overloads look up weapon, equipment
 * effect and skill data through GFunction and read team slots from GData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using UnityEngine;


public partial class UI_Friend : UISingleton<UI_Friend>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DoSort()
    {
      // Parallel key lists: sortValues is reordered, while originalValues keeps each key at the
      // index of its entry in mTempSortList so sorted keys can be mapped back to entries.
      mFriendSort = (UI_Friend.EFriendSortType) mFriendSortData.SortKind;
      List<uint> originalValues = new List<uint>();
      List<uint> sortValues = new List<uint>();
      switch (mFriendSort)
      {
        case UI_Friend.EFriendSortType.PLAYERLV:
          for (int index = 0; index < mTempSortList.Count; ++index)
          {
            sortValues.Add(mTempSortList[index].friendLv);
            originalValues.Add(mTempSortList[index].friendLv);
          }
          break;
        case UI_Friend.EFriendSortType.HP:
          for (int index = 0; index < mTempSortList.Count; ++index)
          {
            sortValues.Add((uint) mTempSortList[index].friendLeaderHp);
            originalValues.Add((uint) mTempSortList[index].friendLeaderHp);
          }
          break;
        case UI_Friend.EFriendSortType.RARE:
          for (int index = 0; index < mTempSortList.Count; ++index)
          {
            // Rarity is not stored on the friend record, so it is looked up from the leader's
            // character data.
            TBattleCharData battleCharData = GFunction.GetBattleCharData(mTempSortList[index].friendLeaderId);
            sortValues.Add((uint) (byte) battleCharData.rareVal);
            originalValues.Add((uint) (byte) battleCharData.rareVal);
          }
          break;
        case UI_Friend.EFriendSortType.DEF:
          for (int index = 0; index < mTempSortList.Count; ++index)
          {
            sortValues.Add((uint) mTempSortList[index].friendLeaderDef);
            originalValues.Add((uint) mTempSortList[index].friendLeaderDef);
          }
          break;
        case UI_Friend.EFriendSortType.HEAL:
          for (int index = 0; index < mTempSortList.Count; ++index)
          {
            sortValues.Add((uint) mTempSortList[index].friendLeaderHeaf);
            originalValues.Add((uint) mTempSortList[index].friendLeaderHeaf);
          }
          break;
        case UI_Friend.EFriendSortType.DEFAULT:
          for (int index = 0; index < mTempSortList.Count; ++index)
          {
            sortValues.Add(mTempSortList[index].lastOnline);
            originalValues.Add(mTempSortList[index].lastOnline);
          }
          break;
        case UI_Friend.EFriendSortType.LV:
          for (int index = 0; index < mTempSortList.Count; ++index)
          {
            sortValues.Add((uint) mTempSortList[index].friendLeaderLv);
            originalValues.Add((uint) mTempSortList[index].friendLeaderLv);
          }
          break;
        case UI_Friend.EFriendSortType.ATK:
          for (int index = 0; index < mTempSortList.Count; ++index)
          {
            sortValues.Add((uint) mTempSortList[index].friendLeaderAtk);
            originalValues.Add((uint) mTempSortList[index].friendLeaderAtk);
          }
          break;
        case UI_Friend.EFriendSortType.LASTONLINE:
          for (int index = 0; index < mTempSortList.Count; ++index)
          {
            sortValues.Add(mTempSortList[index].lastOnline);
            originalValues.Add(mTempSortList[index].lastOnline);
          }
          break;
      }
      // Bubble sort on the keys alone. With SortHS set, a smaller key is swapped behind a larger
      // one, giving descending order; otherwise the order is ascending.
      for (int pass = 0; pass < sortValues.Count; ++pass)
      {
        for (int index = 0; index < sortValues.Count - 1; ++index)
        {
          uint next = sortValues[index + 1];
          bool swap = mFriendSortData.SortHS ? sortValues[index] < next : sortValues[index] > next;
          if (swap)
          {
            sortValues[index + 1] = sortValues[index];
            sortValues[index] = next;
          }
        }
      }
      // Each sorted key is matched to the first unused entry with that key. Skipping entries
      // already in mFriendDataList keeps ties in their original order: keys [5,3,5] sorted
      // descending give [5,5,3], which picks entries 0, 2, then 1.
      for (int sortIndex = 0; sortIndex < mTempSortList.Count; ++sortIndex)
      {
        int index = 0;
        while (originalValues[index] != sortValues[sortIndex] || (mFriendDataList.Count > 0 && mFriendDataList.Contains(mTempSortList[index])))
          ++index;
        mFriendDataList.Add(mTempSortList[index]);
      }
      // Both of these kinds use lastOnline, and the result list is reversed for them, so their
      // final order is the opposite of what SortHS alone gives.
      if (mFriendSort == UI_Friend.EFriendSortType.DEFAULT || mFriendSort == UI_Friend.EFriendSortType.LASTONLINE)
        mFriendDataList.Reverse();
      if (mPage != UI_Friend.EFriendPage.SET_PARTNER)
        return;
      // Moves every friendType 0 entry to the tail and keeps the relative order of both groups.
      // Entries before index never have friendType 0, so Remove takes out the entry at index. The
      // index is stepped back to read the entry that shifted into this slot, and count shrinks so
      // the moved entries are not visited again.
      int count = mFriendDataList.Count;
      for (int index = 0; index < count; ++index)
      {
        if (mFriendDataList[index].friendType == 0)
        {
          TFriendData friendData = mFriendDataList[index];
          mFriendDataList.Add(friendData);
          mFriendDataList.Remove(friendData);
          --index;
          --count;
        }
      }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private List<int> GetSkillList(int skillID)
    {
      List<int> intList = new List<int>();
      TSkill skillData = GFunction.GetSkillData(skillID);
      // A skill with effect ID 254 stands for its parameters, which are read as skill IDs up to
      // the first zero. Any other skill maps to itself.
      if ((ushort) skillData.skillEffID == 254)
      {
        for (int index = 0; index < skillData.skillPar.Length; ++index)
        {
          if ((ushort) skillData.skillPar[index] == 0)
            break;
          intList.Add((int) (ushort) skillData.skillPar[index]);
        }
      }
      else
        intList.Add(skillID);
      return intList;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private List<TEquipEft> GetSkillEftList(ushort skillID)
    {
      // Builds one effect entry per skill from GetSkillList, carrying each skill's effect ID and
      // parameter array.
      TEquipEft tequipEft;
      List<TEquipEft> tequipEftList = new List<TEquipEft>();
      List<int> skillList = this.GetSkillList((int) skillID);
      for (int index = 0; index < skillList.Count; ++index)
      {
        TSkill skillData = GFunction.GetSkillData(skillList[index]);
        tequipEft = new TEquipEft();
        TEquipEft equipEft = tequipEft;
        equipEft.skillEftID = skillData.skillEffID;
        equipEft.parms = skillData.skillPar;
        tequipEft = equipEft;
        tequipEftList.Add(tequipEft);
      }
      return tequipEftList;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool ChkFriendRange(TFriendData friendData)
    {
      // Uses the team selected by BattleTeamUse. An empty leader or a friend slot index below 3
      // passes at once. In both cases no weapon or skill data is read, and the friendIdx - 3 slot
      // read at the end is never reached.
      TBattleTeam tbattleTeam = GData.BattleTeam[(int) GData.mRoleData.BattleTeamUse];
      if (friendData.friendLeaderId <= 0 || tbattleTeam.friendIdx < (byte) 3)
        return true;
      TWeapon weaponData;
      // A weapon ID of zero means the friend's own weapon is not set, so the leader character's
      // default weapon is used instead.
      if (friendData.wpID <= (ushort) 0)
      {
        TBattleCharData battleCharData = GFunction.GetBattleCharData(friendData.friendLeaderId);
        weaponData = GFunction.GetWeaponData((ushort) battleCharData.wpID);
      }
      else
        weaponData = GFunction.GetWeaponData(friendData.wpID);
      // The card passes if any of these holds: the weapon's atkRange is above 1, any weapon effect
      // has ID 60, the card has skill 60, or either team slot's leader skill has ID 60.
      if ((byte) weaponData.atkRange > 1)
        return true;
      TEquipEft[] equipEfts = weaponData.equipEft;
      for (int index = 0; index < equipEfts.Length; ++index)
      {
        if ((ushort) equipEfts[index].skillEftID == 60)
          return true;
      }
      if (this.CheckCharSkill((ushort) friendData.friendLeaderId, (ushort) 60, friendData.isOpenSkill) || this.CheckLeaderSkill(tbattleTeam.charIdx[(int) tbattleTeam.leaderIdx], (ushort) 60) || this.CheckLeaderSkill(tbattleTeam.charIdx[(int) tbattleTeam.friendIdx], (ushort) 60))
        return true;
      // If nothing else passed, the result depends on the slot three below the friend slot; for
      // example, friendIdx 4 checks charIdx[1], and -1 there passes.
      return tbattleTeam.charIdx[(int) tbattleTeam.friendIdx - 3] == -1;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool ChkFriendRange(ushort cardID, ushort wpID)
    {
      TBattleTeam tbattleTeam = GData.BattleTeam[(int) GData.mRoleData.BattleTeamUse];
      if (cardID <= (ushort) 0 || tbattleTeam.friendIdx < (byte) 3)
        return true;
      TWeapon weaponData;
      if (wpID <= (ushort) 0)
      {
        TBattleCharData battleCharData = GFunction.GetBattleCharData(cardID);
        weaponData = GFunction.GetWeaponData((ushort) battleCharData.wpID);
      }
      else
        weaponData = GFunction.GetWeaponData(wpID);
      if ((byte) weaponData.atkRange > 1)
        return true;
      TEquipEft[] equipEfts = weaponData.equipEft;
      for (int index = 0; index < equipEfts.Length; ++index)
      {
        if ((ushort) equipEfts[index].skillEftID == 60)
          return true;
      }
      if (this.CheckCharSkill(cardID, (ushort) 60, 0) || this.CheckLeaderSkill(tbattleTeam.charIdx[(int) tbattleTeam.leaderIdx], (ushort) 60) || this.CheckLeaderSkill(tbattleTeam.charIdx[(int) tbattleTeam.friendIdx], (ushort) 60))
        return true;
      return tbattleTeam.charIdx[(int) tbattleTeam.friendIdx - 3] == -1;
    }
}
