/*
 * Reorders and refreshes the lists UI_Bag2 keeps for its bags. TopData and TopBoxSpecial move
 * selected, equipped, team-member or special entries to the front of the weapon, armor, character
 * or other-item list, chosen by mBagKind and mBagState. UpdateCardLock and SelectDataRemoveLock
 * copy lock flags from the global records that GFunction looks up, then redraw one box or every
 * box. IsRange decides whether a character passes the front-row check, using its weapon's range
 * and effect lookups that CheckCharSkill, GetSkillEftList and GetSkillList chain together.
 * TopPageS_OneShow replaces the page indicator with a single text label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
	private void TopData()
	{
        // Pinning only happens in sort mode 1; in any other mode the lists keep the order they
        // already have.
        if (this.mCardSort != 1)
        {
            return;
        }
        switch (this.mBagKind)
        {
            case E_BagKind.EquipmentBag_Atk:
                switch (this.mBagState)
                {
                    // In these weapon-processing states only the selected weapon is pinned, and
                    // the method returns at the first match. If no weapon is selected (-1) or it
                    // is not in the bag, the order stays unchanged.
                    case UI_Bag2.E_BagState.EqEnhance:
                    case UI_Bag2.E_BagState.WpRecast:
                    case UI_Bag2.E_BagState.EqReform:
                    case UI_Bag2.E_BagState.WpForging:
                    case UI_Bag2.E_BagState.WpReorder:
                        if (UI_Bag2.EqSelWpIdx != -1)
                        {
                            for (int i = 0; i < this.mEquipWeaponBag.Count; i++)
                            {
                                TWeaponData tWeaponData = this.mEquipWeaponBag[i];
                                if ((int)tWeaponData.Index == UI_Bag2.EqSelWpIdx)
                                {
                                    this.mEquipWeaponBag.Remove(tWeaponData);
                                    this.mEquipWeaponBag.Insert(0, tWeaponData);
                                    return;
                                }
                            }
                        }
                        return;
                    default:
                        {
                            // Removing at num shifts later entries left, and inserting at 0 shifts
                            // them right again, so num++ still reaches the next unvisited entry.
                            // Each equipped entry lands at the front in turn, so equipped items
                            // end up reversed: [A(eq), B, C(eq)] becomes [A,B,C] and then [C,A,B].
                            int num = 0;
                            while (num < this.mEquipWeaponBag.Count)
                            {
                                TWeaponData item = this.mEquipWeaponBag[num];
                                // An entry with a User_Index other than -1 counts as equipped by
                                // someone and is pinned.
                                if (item.User_Index != -1)
                                {
                                    this.mEquipWeaponBag.Remove(item);
                                    this.mEquipWeaponBag.Insert(0, item);
                                }
                                num++;
                            }
                            return;
                        }
                }

            case E_BagKind.EquipmentBag_Def:
                // The armor bag follows the same rules as the weapon bag, but only enhance and
                // reform pin the selected piece. Every other state pins all equipped armor, again
                // in reversed order.
                if (this.mBagState == UI_Bag2.E_BagState.EqEnhance || this.mBagState == UI_Bag2.E_BagState.EqReform)
                {
                    if (UI_Bag2.EqSelArIdx != -1)
                    {
                        for (int k = 0; k < this.mEquipDefBag.Count; k++)
                        {
                            TArmorData tArmorData2 = this.mEquipDefBag[k];
                            if ((int)tArmorData2.Index == UI_Bag2.EqSelArIdx)
                            {
                                this.mEquipDefBag.Remove(tArmorData2);
                                this.mEquipDefBag.Insert(0, tArmorData2);
                                return;
                            }
                        }
                    }
                    return;
                }
                for (int j = 0; j < this.mEquipDefBag.Count; j++)
                {
                    TArmorData tArmorData = this.mEquipDefBag[j];
                    if (tArmorData.User_Index != -1)
                    {
                        this.mEquipDefBag.Remove(tArmorData);
                        this.mEquipDefBag.Insert(0, tArmorData);
                    }
                }
                return;

            case E_BagKind.CharacterBag:
                {
                    List<TCharacterData> list = new List<TCharacterData>();
                    // In battle-setting states the members come from the team being edited, not
                    // from the team in use.
                    if (this.mBagState == UI_Bag2.E_BagState.CharBattleSetting || this.mBagState == UI_Bag2.E_BagState.CharExploreBattleSetting)
                    {
                        int[] charIdx = this.mBattleSettingTeam.charIdx;
                        int num2 = 0;
                        while (num2 < charIdx.Length)
                        {
                            short index = (short)charIdx[num2];
                            // Empty slots (-1) and characters missing from the current bag are
                            // skipped, so the list holds only members that can actually be moved.
                            if (index != -1 && this.mCharacterBag.Contains(GFunction.FindCharacterByIndex(index)))
                            {
                                list.Add(GFunction.FindCharacterByIndex(index));
                            }
                            num2++;
                        }
                    }
                    else
                    {
                        // Reads the first 10 slots of the team currently in use.
                        for (int l = 0; l < 10; l++)
                        {
                            int index2 = (int)GData.BattleTeam[(int)GData.mRoleData.BattleTeamUse].charIdx[l];
                            if (this.mCharacterBag.Contains(GFunction.FindCharacterByIndex(index2)) && index2 != -1)
                            {
                                list.Add(GFunction.FindCharacterByIndex(index2));
                            }
                        }
                    }
                    // Walking the list from its end and inserting each member at 0 keeps the
                    // team's slot order at the top. With list [X,Y], Y moves first and then X,
                    // giving [X,Y,...].
                    for (int m = 0; m < list.Count; m++)
                    {
                        this.mCharacterBag.Remove(list[list.Count - 1 - m]);
                        this.mCharacterBag.Insert(0, list[list.Count - 1 - m]);
                    }
                    return;
                }
            default:
                return;
        }
	}

	/// <summary>
	/// Pins one special entry in the other-item bag, and only while the battle-choose state is
	/// active.
	/// </summary>
	private void TopBoxSpecial()
	{
        switch (this.mBagKind)
        {
            case E_BagKind.OtherItemBag:
                {
                    if (this.mBagState != UI_Bag2.E_BagState.WAO_BattleChoose)
                    {
                        return;
                    }
                    // If no entry has Index -2, item keeps the value from new TItemData(true). The
                    // move below happens only when that value's Index is not -1.
                    TItemData item = new TItemData(true);
                    for (int num = 0; num < this.mOtherBag.Count; num++)
                    {
                        TItemData item3 = this.mOtherBag[num];
                        if ((int)item3.Index == -2)
                        {
                            item = this.mOtherBag[num];
                            break;
                        }
                    }
                    if ((int)item.Index != -1)
                    {
                        this.mOtherBag.Remove(item);
                        this.mOtherBag.Insert(0, item);
                    }
                    return;
                }
            default:
                return;
        }
	}

    /// <summary>
    /// Copies the current lock flag from the global record onto the bag entry at boxindex, then
    /// redraws the box that shows that entry.
    /// </summary>
    private void UpdateCardLock(int boxindex)
    {
        switch (this.mBagKind)
        {
            case E_BagKind.EquipmentBag_Atk:
                {
                    TWeaponData tWeaponData = this.mEquipWeaponBag[boxindex];
                    int num = (int)tWeaponData.Index;
                    TWeaponData other = GFunction.FindWeaponByIndex(num);
                    // An EquipmentID of 0 from the lookup means no record was found, so the bag
                    // entry keeps its old lock flag.
                    if (other.EquipmentID != 0)
                    {
                        tWeaponData.Lock = other.Lock;
                        // The updated entry is written back to the same slot so the list holds the
                        // new lock value.
                        this.mEquipWeaponBag[boxindex] = tWeaponData;
                    }
                    break;
                }
            case E_BagKind.EquipmentBag_Def:
                {
                    TArmorData tArmorData = this.mEquipDefBag[boxindex];
                    int num2 = (int)tArmorData.Index;
                    TArmorData tArmorData2 = GFunction.FindEquipmentByIndex(num2);
                    if (tArmorData2.EquipmentID != 0)
                    {
                        tArmorData.Lock = tArmorData2.Lock;
                        this.mEquipDefBag[boxindex] = tArmorData;
                    }
                    break;
                }
            case E_BagKind.CharacterBag:
                {
                    TCharacterData tCharacterData = this.mCharacterBag[boxindex];
                    int num3 = (int)tCharacterData.Index;
                    TCharacterData tCharacterData2 = GFunction.FindCharacterByIndex(num3);
                    if (tCharacterData2.CardID != 0)
                    {
                        tCharacterData.Lock = tCharacterData2.Lock;
                        this.mCharacterBag[boxindex] = tCharacterData;
                    }
                    break;
                }
            default:
                break;
        }
        // A box's GameObject name holds the bag index it displays. Only the first box whose name
        // parses to boxindex is redrawn.
        for (int i = 0; i < this.mBoxObject.Count; i++)
        {
            if (StringUtil.ToInt(this.mBoxObject[i].name) == boxindex)
            {
                Box_UpdateBoxDataP(this.mBoxObject[i]);
                return;
            }
        }
	}

	/// <summary>
	/// Drops locked items from the current multi-selection so that locked cards can't go into an
	/// operation.
	/// </summary>
	private void SelectDataRemoveLock()
	{
		bool flag = false;
		// Going backwards keeps the indexes still to visit valid after an element is removed.
		for (int i = this.mSelectIndex.Count - 1; i >= 0; i--)
		{
			switch (this.mBagKind)
			{
			case E_BagKind.EquipmentBag_Atk:
			{
				TWeaponData tWeaponData = GFunction.FindWeaponByIndex(this.mSelectIndex[i]);
				if (tWeaponData.Lock)
				{
					this.mSelectIndex.Remove(this.mSelectIndex[i]);
					flag = true;
				}
				break;
			}
			case E_BagKind.EquipmentBag_Def:
			{
				TArmorData tArmorData = GFunction.FindEquipmentByIndex(this.mSelectIndex[i]);
				if (tArmorData.Lock)
				{
					this.mSelectIndex.Remove(this.mSelectIndex[i]);
					flag = true;
				}
				break;
			}
			case E_BagKind.CharacterBag:
			{
				TCharacterData tCharacterData = GFunction.FindCharacterByIndex(this.mSelectIndex[i]);
				if (tCharacterData.Lock)
				{
					this.mSelectIndex.Remove(this.mSelectIndex[i]);
					flag = true;
				}
				break;
			}
			default:
                break;
			}
		}
		// The boxes are redrawn only if something was deselected, so their selection marks match
		// mSelectIndex.
		if (flag)
		{
			Box_UpdateDataAllBox();
		}
	}

	/// <summary>
	/// Returns the Index of every character in the bag, in display order.
	/// </summary>
	private List<int> GetCharacterBagIndexList()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < this.mCharacterBag.Count; i++)
		{
			list.Add((int)this.mCharacterBag[i].Index);
		}
		return list;
	}

	/// <summary>
	/// When the front-row check is off, every character passes. Otherwise a character passes if any
	/// one of several conditions holds, tested in order.
	/// </summary>
	private bool IsRange(int charIdx)
	{
		if (!this.mIsChkFrontRow)
		{
			return true;
		}
		TCharacterData tCharacterData = GFunction.FindCharacterByIndex(charIdx);
		// Slot 0 of EquipmentIndex is read as the weapon slot. If nothing valid is equipped there
		// (EquipmentID 0 or less), the character's default weapon wpID is used instead.
		TWeaponData tWeaponData = GFunction.FindWeaponByIndex((int)tCharacterData.EquipmentIndex[0]);
		TWeapon weaponData;
		if (tWeaponData.EquipmentID > 0)
		{
			weaponData = GFunction.GetWeaponData((ushort)tWeaponData.EquipmentID);
		}
		else
		{
			TBattleCharData battleCharData = GFunction.GetBattleCharData((ushort)tCharacterData.CardID);
			weaponData = GFunction.GetWeaponData((ushort)battleCharData.wpID);
		}
		// A range above 1 passes at once, without looking at any effects.
		if ((int)weaponData.atkRange > 1)
		{
			return true;
		}
		TEquipEft[] equipEft = weaponData.equipEft;
		for (int i = 0; i < equipEft.Length; i++)
		{
			TEquipEft tEquipEft = equipEft[i];
			// Effect 60 on the weapon passes, and the same effect ID is checked on the character's
			// own skills next.
			if ((int)tEquipEft.skillEftID == 60)
			{
				return true;
			}
		}
		if (this.CheckCharSkill(charIdx, 60))
		{
			return true;
		}
		// The leader-skill and friend-skill flags do not depend on this character, so when either
		// is set every character passes the check.
		if (this.mChkLeaderSkillEff)
		{
			return true;
		}
		if (this.mChkFriendSkillEff)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Searches all unlocked skills in the character's battle data. Each skill is expanded into its
	/// effect entries first, so effect IDs inside composite skills are also found.
	/// </summary>
	private bool CheckCharSkill(int charIdx, ushort eftID)
	{
		TCharacterData tCharacterData = GFunction.FindCharacterByIndex(charIdx);
		TBattleCharData tBattleCharData = tCharacterData.BattleData();
		TSkillUnlock[] skillID = tBattleCharData.charSkill;
		for (int i = 0; i < skillID.Length; i++)
		{
			TSkillUnlock tSkillUnlock = skillID[i];
			int skillID2 = (int)tSkillUnlock.skillID;
			List<TEquipEft> list = this.GetSkillEftList((ushort)skillID2);
			foreach (TEquipEft tEquipEft in list)
			{
				if ((int)tEquipEft.skillEftID == (int)eftID)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Builds one TEquipEft per skill that GetSkillList yields, copying that skill's effect ID and
	/// parameter array.
	/// </summary>
	private List<TEquipEft> GetSkillEftList(ushort skillID)
	{
        TEquipEft tEquipEft;
        List<TEquipEft> list = new List<TEquipEft>();
		List<int> skillList = this.GetSkillList((int)skillID);
		for (int i = 0; i < skillList.Count; i++)
		{
			TSkill skillData = GFunction.GetSkillData(skillList[i]);
			tEquipEft = default(TEquipEft);
			TEquipEft item = tEquipEft;
			item.skillEftID = skillData.skillEffID;
			item.parms = skillData.skillPar;
			tEquipEft = item;
			list.Add(tEquipEft);
		}
		return list;
	}

	/// <summary>
	/// A skill with effect ID 254 is read as a container whose skillPar holds sub-skill IDs, ending
	/// at the first 0. For skillPar [12,15,0,7] the result is [12,15]. Any other skill returns just
	/// itself. Sub-skills are not expanded again.
	/// </summary>
	private List<int> GetSkillList(int skillID)
	{
		List<int> list = new List<int>();
		TSkill skillData = GFunction.GetSkillData(skillID);
		int skillEffID = (int)skillData.skillEffID;
		if (skillEffID == 254)
		{
			for (int i = 0; i < skillData.skillPar.Length; i++)
			{
				skillID = (int)skillData.skillPar[i];
				if ((int)skillID == 0)
				{
					break;
				}
				list.Add((int)skillID);
			}
		}
		else
		{
			list.Add(skillID);
		}
		return list;
	}

	/// <summary>
	/// Hides every child of TopPageS and shows only TopPageS_Change at the first page position,
	/// with its first child label set to Text in white.
	/// </summary>
	private void TopPageS_OneShow(string Text)
	{
		TransformUtil.SetChildActive(this.TopPageS, false);
		GameObjectUtil.SetGobjActive(this.TopPageS_Change, true);
		this.TopPageS_Change.GetComponentInChildren<UILabel>().text = Text;
		this.TopPageS_Change.GetComponentInChildren<UILabel>().color = Color.white;
		this.TopPageS_Change.transform.localPosition = this.PagePos[0];
	}
}
