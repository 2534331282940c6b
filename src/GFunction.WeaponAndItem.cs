/*
 * Static lookup and formatting helpers that read game tables held in GData and return display
 * values for weapons, armour, items, skills, effects, page titles and hometowns. Most lookups
 * follow one pattern: check the dictionary key, then return the entry, or an empty record, zero or
 * an empty string when it is missing. Team summaries are built either from the local battle team
 * or by reading a packet in a fixed field order. Skill, item and reform effect text is assembled
 * from effect templates by GetEffectParseStr and GetEffectStr, and the numeric parameters are
 * substituted with string.Format.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class GFunction
{
	/// <summary>
	/// Builds summaries for the six slots of a local battle team, skipping the friend slot and
	/// empty slots marked -1. Each weapon id comes from the character's first equipment index.
	/// Stats are cast to ushort, so values above 65535 wrap around.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<TTeamInfoData> GetTeamInfoList(byte teamIdx)
	{
		List<TTeamInfoData> teamInfoList = new List<TTeamInfoData>();
		for (byte i = 0; i < 6; i++)
		{
			if (i != GData.BattleTeam[teamIdx].friendIdx && GData.BattleTeam[teamIdx].charIdx[i] != -1)
			{
				TCharacterData characterByIndex = GFunction.FindCharacterByIndex(GData.BattleTeam[teamIdx].charIdx[i]);
				TTeamInfoData item = new TTeamInfoData(true)
				{
					cardIdx = i,
					cardId = (ushort)characterByIndex.CardID,
					cardLv = (ushort)characterByIndex.Level,
					cardHp = (ushort)characterByIndex.CharHp,
					cardAtk = (ushort)characterByIndex.CharAtk,
					cardDef = (ushort)characterByIndex.CharDef,
					cardHeal = (ushort)characterByIndex.CharHeal,
					cardSkillState = characterByIndex.SkillState,
					cardWpId = (ushort)GFunction.FindWeaponByIndex((int)characterByIndex.EquipmentIndex[0]).EquipmentID,
					breakcount = (byte)characterByIndex.Rank
				};
				teamInfoList.Add(item);
			}
		}
		return teamInfoList;
	}

	/// <summary>
	/// Reads exactly five member records from the packet, with the fields in the order below; that
	/// order must match what the sender wrote. The slot index skips over friendIdx: with friendIdx
	/// 2, the records get slots 0, 1, 3, 4 and 5.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<TTeamInfoData> GetTeamInfoList(byte friendIdx, PacketData pData)
	{
		List<TTeamInfoData> teamInfoList = new List<TTeamInfoData>();
		for (byte i = 0; i < 5; i++)
		{
			TTeamInfoData tTeamInfoData = new TTeamInfoData(true);
			tTeamInfoData.cardIdx = ((i < friendIdx) ? i : (byte)(i + 1));
			tTeamInfoData.cardId = pData.Get<ushort>(false);
			tTeamInfoData.cardLv = pData.Get<ushort>(false);
			tTeamInfoData.cardHp = pData.Get<ushort>(false);
			tTeamInfoData.cardAtk = pData.Get<ushort>(false);
			tTeamInfoData.cardDef = pData.Get<ushort>(false);
			tTeamInfoData.cardHeal = pData.Get<ushort>(false);
			tTeamInfoData.cardSkillState = pData.Get<byte>(false);
			tTeamInfoData.cardWpId = pData.Get<ushort>(false);
			tTeamInfoData.breakcount = pData.Get<byte>(false);
			// Records with cardId 0 are still read in full, which keeps the packet position
			// correct, but they are not added to the list.
			if (tTeamInfoData.cardId > 0)
			{
				teamInfoList.Add(tTeamInfoData);
			}
		}
		return teamInfoList;
	}

	/// <summary>
	/// Appends the model id as decimal text to a stored string prefix.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetWeaponResName(int modelID)
	{
		return X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8120) + modelID;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TWeapon GetWeaponData(int weaponID)
	{
		// When the id is missing, this returns a freshly constructed empty record rather than
		// null, so callers can read its fields without a null check.
		if (GData.mWeaponDic.ContainsKey(weaponID))
		{
			return GData.mWeaponDic[weaponID];
		}
		return new TWeapon(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TWeaponEffectData GetWeaponEffectData(ushort weaponId)
	{
		if (GData.mWeaponEffectDic.ContainsKey(weaponId))
		{
			return GData.mWeaponEffectDic[weaponId];
		}
		return new TWeaponEffectData(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ushort GetWeaponModelID(int weaponID)
	{
		if (GData.mWeaponDic.ContainsKey(weaponID))
		{
			return GData.mWeaponDic[weaponID].modelID;
		}
		return 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetInitialEquipID(ushort charID)
	{
		// Falls back to 0 when the character id has no battle data.
		if (GData.mBattleCharDic.ContainsKey(charID))
		{
			return (ushort)GData.mBattleCharDic[charID].wpID;
		}
		return 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ushort GetCharWeaponID(ushort charID, int wpIndex)
	{
		// A negative index means the character has no inventory weapon, so its default weapon id
		// from battle data is used; otherwise the id of the inventory weapon at that index is
		// used.
		if (wpIndex <= -1)
		{
			TBattleCharData battleCharData = GFunction.GetBattleCharData(charID);
			return (ushort)battleCharData.wpID;
		}
		TWeaponData weaponData = GFunction.FindWeaponByIndex(wpIndex);
		TWeapon weapon = weaponData.WeaponData;
		return (ushort)weapon.weaponID;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static EWeaponType GetCharWeaponType(ushort charID)
	{
		if (GData.mBattleCharDic.ContainsKey(charID))
		{
			return (EWeaponType)(byte)GData.mBattleCharDic[charID].wpType;
		}
		return EWeaponType.None;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte GetWeaponSkeletonRule(byte iType)
	{
		if (GData.mWeaponSkeletonDic.ContainsKey(iType))
		{
			return GData.mWeaponSkeletonDic[iType];
		}
		return 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetWeaponName(int weaponID)
	{
		// The id is cast to ushort for the key, so ids above 65535 wrap around to a lower key.
		if (GData.mWeaponStrDic.ContainsKey((ushort)weaponID))
		{
			return GData.mWeaponStrDic[(ushort)weaponID].textStr1;
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetWeaponLevelUpAtk(ushort weaponID, byte level)
	{
		// A missing weapon passes the growth kind and value of the empty record to
		// GetEquipmentAbleGrow.
		TWeapon weaponData = GFunction.GetWeaponData((int)weaponID);
		return GFunction.GetEquipmentAbleGrow((byte)weaponData.powerUpGrowKind, (ushort)weaponData.powerUpVal, level);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] GetWeaponAtkOrderAry(byte orderVal)
	{
		// Splits orderVal into three base-3 digits, most significant first, and adds 1 to each.
		// For example, 14 gives 14/9=1 then 2, remainder 5; 5/3=1 then 2, remainder 2; the last
		// digit is 3, so the result is {2,2,3}. Values 0 to 26 give digits from 1 to 3, while 27
		// makes the first digit 4.
		byte[] array = new byte[3];
		int num = (int)orderVal;
		array[0] = (byte)(num / 9 + 1);
		num %= 9;
		array[1] = (byte)(num / 3 + 1);
		num %= 3;
		array[2] = (byte)(num + 1);
		return array;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] GetWeaponAtkOrderFromID(ushort weaponID)
	{
		TWeapon weaponData = GFunction.GetWeaponData((int)weaponID);
		List<byte> list = new List<byte>();
		int i = 0;
		// Zero entries are skipped rather than ending the scan, so non-zero ids that come after a
		// zero are still collected in their order.
		while (i < weaponData.atkID.Length)
		{
			if ((byte)weaponData.atkID[i] > 0)
			{
				list.Add((byte)weaponData.atkID[i]);
			}
			i++;
		}
		return list.ToArray();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TArmor GetArmorData(int armorID)
	{
		if (GData.mArmorDic.ContainsKey(armorID))
		{
			return GData.mArmorDic[armorID];
		}
		return new TArmor(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetArmorName(int armorID)
	{
		if (GData.mArmorStrDic.ContainsKey((ushort)armorID))
		{
			return GData.mArmorStrDic[(ushort)armorID].textStr1;
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetArmorLevelUpAtk(ushort armorID, byte level)
	{
		// Uses the same growth calculation as weapons, but with the armour's growth kind and
		// value.
		TArmor armorData = GFunction.GetArmorData((int)armorID);
		return GFunction.GetEquipmentAbleGrow((byte)armorData.powerUpGrowKind, (ushort)armorData.powerUpVal, level);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetItemName(int itemID)
	{
		if (GData.mItemStrDic.ContainsKey((ushort)itemID))
		{
			return GData.mItemStrDic[(ushort)itemID].textStr1;
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetItemInfo(int itemID)
	{
		if (GData.mItemStrDic.ContainsKey((ushort)itemID))
		{
			// The item description is textStr2; GetItemName uses textStr1 from the same entry.
			return GData.mItemStrDic[(ushort)itemID].textStr2;
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TItemData GetItemDatabyCardID(ushort itemID)
	{
		// No table is read here; the result is an empty record with only ItemId set.
		return new TItemData(true)
		{
			ItemId = (int)itemID
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Color GetColorFromRGB(int rgbVal)
	{
		// The low byte is red, the next byte green and the third byte blue; for example, 0x0000FF
		// gives pure red. The three-argument Color constructor sets alpha to 1.
		float num = (float)(rgbVal & 255) / 255f;
		float num2 = (float)(rgbVal >> 8 & 255) / 255f;
		float num3 = (float)(rgbVal >> 16 & 255) / 255f;
		return new Color(num, num2, num3);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetRGBFromColor(Color clrVal)
	{
		// This is the inverse packing of GetColorFromRGB, with blue ending in the high byte and
		// red in the low byte. Each component is truncated rather than rounded, and nothing clamps
		// a component to 0..1 before it is shifted.
		int num = 0;
		num = (num << 8) + (int)(clrVal.b * 255f);
		num = (num << 8) + (int)(clrVal.g * 255f);
		return (num << 8) + (int)(clrVal.r * 255f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string getPageTitle(EPage page)
	{
		EPage ePage = page;
		switch (ePage)
		{
		case EPage.GLOBAL:
			return GFunction.GetCommStr(30000);
		case EPage.SHOP:
			// The shop title comes from the store UI itself while that UI exists and is visible;
			// otherwise a fixed common string is used.
			if (UISingleton<UI_Store>.ExistAndVisible)
			{
				return MonoSingleton<UI_Store>.Inst.GetTitleStr();
			}
			return GFunction.GetCommStr(30001);
		case EPage.HIRE:
			return GFunction.GetCommStr(15001);
		case EPage.MENU:
			return GFunction.GetCommStr(30002);
		case EPage.COLLECT:
			return GFunction.GetCommStr(30005);
		case EPage.FRIEND:
			return GFunction.GetCommStr(30006);
		case EPage.MAIL:
			return GFunction.GetCommStr(30008);
		case EPage.SETTING:
			return GFunction.GetCommStr(30009);
		case EPage.BAG_CHARACTER:
			return GFunction.GetCommStr(31101);
		case EPage.BATTLE_SETTING:
			return GFunction.GetCommStr(31102);
		case EPage.CHARACTER_INFO:
			return GFunction.GetCommStr(30010);
		case EPage.BAG_SELECT_CHARACTER:
			return GFunction.GetCommStr(30017);
		case EPage.BAG_SELECT_WEAPON:
			return GFunction.GetCommStr(30011);
		case EPage.BAG_SELECT_ARMOR:
			return GFunction.GetCommStr(30012);
		case EPage.BAG_SELECT_ITEM:
			return GFunction.GetCommStr(30014);
		case EPage.BAG_ALL_ITEM:
			return GFunction.GetCommStr(31305);
		case EPage.BAG_SELL_CHARACTER:
			return GFunction.GetCommStr(31106);
		case EPage.BAG_SELL_WAO:
			return GFunction.GetCommStr(31306);
		case EPage.BAG_SELECT_MORALE:
			return GFunction.GetCommStr(60044);
		case EPage.SET_PARTNER:
			return GFunction.GetCommStr(30013);
		case EPage.CHARACTER_STRENGTHEN:
			return GFunction.GetCommStr(30015);
		case EPage.CHARACTER_STARUP:
			return GFunction.GetCommStr(30016);
		case EPage.MAIL_CONTENT:
		case EPage.MAIL_WRITE:
			return GFunction.GetCommStr(30008);
		case EPage.FRIEND_SELECT_MAIL_WRITE:
			return GFunction.GetCommStr(31710);
		case EPage.EQUIP_ENHANCE:
			return GFunction.GetCommStr(10014);
		case EPage.BAG_SELECT_EQUIP:
			return GFunction.GetCommStr(10015);
		case EPage.EQUIP_MACHINING:
			return GFunction.GetCommStr(10018);
		case EPage.BAG_SELECT_WEAPONSEL:
			return GFunction.GetCommStr(10019);
		case EPage.EQUIP_FORGING:
			return GFunction.GetCommStr(10025);
		case EPage.EQUIP_FORGINGSEL:
			return GFunction.GetCommStr(10026);
		case EPage.PVP_CLASS_CHALLENGE:
			return GFunction.GetCommStr(30018);
		case EPage.PVP_CLASS_REWARD_MENU:
			return GFunction.GetCommStr(31803);
		case EPage.PVP_CLASS_REWARD_LIST:
			return GFunction.GetCommStr(31803);
		case EPage.PVP_CLASS_RANK_BOARD:
			return GFunction.GetCommStr(31804);
		case EPage.PVP_CLASS_ENTERANCE:
			return GFunction.GetCommStr(31203);
		case EPage.PVP_REPORT:
			return GFunction.GetCommStr(31802);
		case EPage.PVP_ROBBERY:
			return GFunction.GetCommStr(31820);
		case EPage.PLAYER_INFO:
			return GFunction.GetCommStr(92001);
		case EPage.HELP:
			return GFunction.GetCommStr(31805);
		case EPage.Maker:
			return GFunction.GetCommStr(31301);
		case EPage.SERIALCODE:
			return GFunction.GetCommStr(31824);
		case EPage.CONNECT_BATTLE_OPEN:
			return GFunction.GetCommStr(30019);
		case EPage.CONNECT_BATTLE_SEARCH:
			return GFunction.GetCommStr(30020);
		case EPage.CONNECT_BATTLE_JOIN:
			return GFunction.GetCommStr(30023);
		case EPage.CONNECT_SELECT_STAGE:
			return GFunction.GetCommStr(30021);
		case EPage.CONNECT_WAIT_MEMBER:
			return GFunction.GetCommStr(30022);
		case EPage.INVITE:
			return GFunction.GetCommStr(30024);
		case EPage.QUEST:
			return GFunction.GetCommStr(15063);
		case EPage.GUILD:
		case EPage.GUILDNENU:
			return GFunction.GetCommStr(50167);
		case EPage.MEMORY:
			// This is the only case that reads from the UI string table instead of the common
			// string table.
			return GFunction.GetUIStr(8030);
		case EPage.DEFENCE_MAP:
		case EPage.DEFENCE_STAGE:
			return GFunction.GetCommStr(30025);
		case EPage.DEFENCE_RANK_GUILD:
			return GFunction.GetCommStr(30026);
		case EPage.DEFENCE_RANK_PLAYER:
			return GFunction.GetCommStr(30027);
		case EPage.EVENT_ENTRANCE:
			return GFunction.GetCommStr(60097);
		case EPage.MISSION:
			return GFunction.GetCommStr(10050);
		case EPage.ROLLET:
			return GFunction.GetCommStr(60116);
		case EPage.ROLLETREWARD:
			return GFunction.GetCommStr(60117);
		case EPage.LV_PRESENT:
			return GFunction.GetCommStr(30028);
		case EPage.SET_HELPER:
			return GFunction.GetCommStr(60122);
		case EPage.FRONTIER_INFO:
			return GFunction.GetCommStr(50186);
		}
		// Pages without a case fall back to the enum member's name.
		return page.ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TL2DActionSet GetL2DActionSetById(ushort iId)
	{
		// A missing id yields the type's default value, not a constructed empty record as the
		// weapon lookups return.
		if (GData.mL2DActionSetData.ContainsKey(iId))
		{
			return GData.mL2DActionSetData[iId];
		}
		return default(TL2DActionSet);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static THometownData GetHometownDataById(ushort iId)
	{
		if (GData.mHometownData.ContainsKey(iId))
		{
			return GData.mHometownData[iId];
		}
		return default(THometownData);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ushort GetHometownIdByStageClear()
	{
		ushort num = 0;
		// Scans the whole list, and the last entry in list order whose unlock stage is fully
		// cleared wins. If no entry qualifies, the result stays 0.
		for (int i = 0; i < GData.mHometownDataList.Count; i++)
		{
			THometownData tHometownData = GData.mHometownDataList[i];
			if (GFunction.ChkStageAllClear(Convert.ToInt32(tHometownData.unlockStage)))
			{
				num = tHometownData.homeId;
			}
		}
		return num;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetHometownNameByStageClear()
	{
		ushort num = 0;
		// Uses the same selection as GetHometownIdByStageClear, then resolves the chosen id to a
		// city name.
		for (int i = 0; i < GData.mHometownDataList.Count; i++)
		{
			THometownData tHometownData = GData.mHometownDataList[i];
			if (GFunction.ChkStageAllClear(Convert.ToInt32(tHometownData.unlockStage)))
			{
				num = tHometownData.homeId;
			}
		}
		return GFunction.GetCityNameStr(num);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static THometownTalkData GetHometownTalkDataById(ushort iId)
	{
		if (GData.mHometownTalkData.ContainsKey(iId))
		{
			return GData.mHometownTalkData[iId];
		}
		return default(THometownTalkData);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetSkillIntroNameStr(ushort skillId)
	{
		if (GData.mSkillStrDic.ContainsKey(skillId))
		{
			return GData.mSkillStrDic[skillId].textStr1;
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetSkillIntroTextStr(ushort skillId)
	{
		if (GData.mSkillStrDic.ContainsKey(skillId))
		{
			return GData.mSkillStrDic[skillId].textStr2;
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetSkillEffectStr(ushort skillID)
	{
		// Returns an empty string when the skill lookup gives id 0, which is what happens when the
		// id is missing.
		TSkill skillData = GFunction.GetSkillData(skillID);
		List<ushort> list = new List<ushort>();
		string text = string.Empty;
		if ((ushort)skillData.skillID == 0)
		{
			return text;
		}
		// Effect 254 lists other skill ids in its parameters, read up to the first zero. For
		// example, parameters {12, 15, 0} produce the effect of skill 12, a stored separator, then
		// the effect of skill 15.
		if ((ushort)skillData.skillEffID == 254)
		{
			for (int i = 0; i < skillData.skillPar.Length; i++)
			{
				if ((ushort)skillData.skillPar[i] == 0)
				{
					break;
				}
				list.Add((ushort)skillData.skillPar[i]);
			}
		}
		else
		{
			list.Add(skillID);
		}
		for (int i = 0; i < list.Count; i++)
		{
			// Each listed skill is parsed through GetEffectParseStr, so a listed skill that itself
			// has effect 254 is not expanded further.
			skillData = GFunction.GetSkillData(list[i]);
			text += GFunction.GetEffectParseStr((ushort)skillData.skillEffID, skillData.skillPar);
			if (i < list.Count - 1)
			{
				// The separator goes only between entries and never after the last one.
				text += X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8128);
			}
		}
		return text;
	}

	/// <summary>
	/// An item's effect lines; effect 254 lists other skills by id in its parameters, as for skills.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string[] GetItemEffectStr(ushort itemID)
	{
		TItem item = GFunction.GetItemData(itemID);
		List<string> list = new List<string>();
		if ((ushort)item.skillEffID == 254)
		{
			// Each parameter up to the first zero is a skill id, and each produces its own line
			// through GetSkillEffectStr.
			for (int i = 0; i < item.skillPar.Length && (ushort)item.skillPar[i] != 0; i++)
			{
				list.Add(GFunction.GetSkillEffectStr((ushort)item.skillPar[i]));
			}
		}
		else if ((ushort)item.skillEffID != 0)
		{
			list.Add(GFunction.GetEffectParseStr((ushort)item.skillEffID, item.skillPar));
		}
		return list.ToArray();
	}

	/// <summary>
	/// The effects of a reform, joined by the separator, with the given values in {0}, {1}, ...
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetReformEffectStr(ushort reformID, string separator, params ushort[] praAy)
	{
		TReformData reformData = GFunction.GetReformData(reformID);
		string text = string.Empty;
		// Joins effect templates until the first zero id, with the separator placed only between
		// non-empty accumulated text.
		for (int i = 0; i < reformData.effGrp0.Length && reformData.effGrp0[i] != 0; i++)
		{
			if (text != string.Empty)
			{
				text += separator;
			}
			text += GFunction.GetEffectStr(reformData.effGrp0[i]);
		}
		// The values are boxed into an object array because a ushort array cannot bind to the
		// params object array; it would be passed as a single argument instead. A placeholder
		// whose index is beyond the given values makes string.Format throw.
		object[] args = new object[praAy.Length];
		for (int i = 0; i < praAy.Length; i++)
		{
			args[i] = praAy[i];
		}
		return string.Format(text, args);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetEffectParseStr(ushort effID, params ObscuredUShort[] praAy)
	{
		// Indexes 0 to 2 of praAy are read whenever a template exists, so callers must pass at
		// least three parameters.
		string text = GFunction.GetEffectStr(effID);
		if (text != string.Empty)
		{
			float single = (float)praAy[0];
			float single1 = (float)praAy[1];
			// When the first two parameters are equal, a stored fragment is removed from the
			// template.
			if ((ushort)praAy[0] == (ushort)praAy[1])
			{
				text = text.Replace(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(7654), string.Empty);
			}
			// If the third parameter is non-zero, a stored marker is removed; otherwise everything
			// from the first '#' onward is dropped.
			if ((ushort)praAy[2] != 0)
			{
				text = text.Replace(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(7666), string.Empty);
			}
			else
			{
				text = text.Split(new char[] { '#' })[0];
			}
			// When the template contains a stored marker, the first two values are divided by 100
			// and two stored substitutions are applied; for example, 150 becomes 1.5.
			if (text.IndexOf(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8134)) >= 0)
			{
				single /= 100f;
				single1 /= 100f;
				text = text.Replace(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8140), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8150));
				text = text.Replace(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8170), X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8180));
			}
			// The first two values, possibly scaled, fill {0} and {1}, and the third parameter
			// fills {2}.
			return string.Format(text, single, single1, praAy[2]);
		}
		return string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetEffectStr(ushort effID)
	{
		// An unknown effect id gives an empty template, which GetEffectParseStr turns into an
		// empty result.
		if (GData.mEffectStrDic.ContainsKey(effID))
		{
			return GData.mEffectStrDic[effID].textStr;
		}
		return string.Empty;
	}
}
