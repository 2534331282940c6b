/*
 * Maps item, weapon and armor ids to rarity frame sprite names, turns kind codes into text through
 * GetCommStr, and fills skill effect templates with scaled numbers. It also builds random names
 * from GData.mRandomNameStrDic, finds and masks words listed in GData.mDirtyStrDic, and reads text
 * and level tables. Every method is static and keeps no state of its own, reading only GData
 * tables, so those tables must be loaded before any call. Lookups guarded by ContainsKey return
 * string.Empty on a miss, except GetRoleLvUpExp, which returns 1.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public partial class GFunction
{
	/// <summary>
	/// The id range picks the table: below 10000 item data, 10000–19999 material, 20000–24999 sp,
	/// 25000–29999 plus, 30000–34999 traffic, 40000–49999 rob. Ids 35000–39999 and 50000 or above
	/// return string.Empty without a frame. For example, 12000 reads GetMatItemData(12000).rareVal
	/// and passes it to the star set of GetRarityFrame.
	/// </summary>
	public static string GetItemRarityPic(int itemID)
	{
		int rareVal = 0;
		if (itemID < 10000)
		{
			rareVal = GetItemData(itemID).rareVal;
		}
		else if (itemID < 20000)
		{
			rareVal = GetMatItemData(itemID).rareVal;
		}
		else if (itemID < 25000)
		{
			rareVal = GetSpItemData(itemID).rareVal;
		}
		else if (itemID < 30000)
		{
			rareVal = GetPlusItemData(itemID).rareVal;
		}
		else if (itemID < 35000)
		{
			rareVal = GetTrafficData(itemID).rareVal;
		}
		else if (itemID < 40000)
		{
			return string.Empty;
		}
		else if (itemID < 50000)
		{
			rareVal = GetRobItemData(itemID).rareVal;
		}
		else
		{
			return string.Empty;
		}
		return GetRarityFrame(rareVal, true);
	}

	public static string GetWeaponRarityPic(int weaponID)
	{
		// Weapons and armor have no id ranges; the table's rareVal is cast to int and always uses
		// the star set.
		return GetRarityFrame((int)GetWeaponData(weaponID).rareVal, true);
	}

	public static string GetArmorRarityPic(int armorID)
	{
		return GetRarityFrame((int)GetArmorData(armorID).rareVal, true);
	}

	/// <summary>
	/// The frame of a reward cell before a kind with per-id rarity replaces it: the star frame of
	/// the reward's rarity.
	/// </summary>
	public static string GetRarityFrame(byte rewardKind, byte rarityVal, int rewardPra1)
	{
		// Widens the byte rarity and always asks for the star set.
		return GetRarityFrame((int)rarityVal, true);
	}

	/// <summary>
	/// showStar picks one of two sprite sets. In the star set each of 1–6 has its own name; the
	/// other set pairs 1 with 2 and 5 with 6. Any other value, including 0 and 7, falls back to
	/// explore_bg_else_star_ss in both sets. Example: rarity 4 gives explore_bg_else_star_a with
	/// stars and explore_bg_else_round_4star_game without.
	/// </summary>
	public static string GetRarityFrame(int rarityVal, bool showStar)
	{
		if (showStar)
		{
			switch (rarityVal)
			{
			case 1:
				return "explore_bg_else_round_ss";
			case 2:
				return "explore_bg_else_star_s";
			case 3:
				return "explore_bg_else_round_s";
			case 4:
				return "explore_bg_else_star_a";
			case 5:
				return "explore_bg_else_round_4star";
			case 6:
				return "explore_bg_else_star_5star";
			}
			return "explore_bg_else_star_ss";
		}
		else
		{
			switch (rarityVal)
			{
			case 1:
			case 2:
				return "explore_bg_else_star_ss";
			case 3:
				return "explore_bg_else_round_s";
			case 4:
				return "explore_bg_else_round_4star_game";
			case 5:
			case 6:
				return "explore_bg_else_round_5star";
			}
			return "explore_bg_else_star_ss";
		}
	}

	public static string GetEquipmentLevelSp(byte EqLevel)
	{
		// Only levels 1 to 5 give text, ending in the level digit; 0 and anything above 5 give
		// string.Empty.
		if (EqLevel > 0 && EqLevel <= 5)
		{
			return "" + EqLevel;
		}
		return string.Empty;
	}

	public static string GetWeaponAtkOrder(byte Order)
	{
		switch (Order)
		{
		case 1:
			return "";
		case 2:
			return "";
		case 3:
			return "";
		default:
			return string.Empty;
		}
	}

	public static string GetWeaponSpriteString(byte ObjectKind)
	{
		if (ObjectKind < 10)
		{
			return "" + ObjectKind;
		}
		return "" + ObjectKind;
	}

	public static string GetDefSpriteString(byte ObjectKind)
	{
		if (ObjectKind < 10)
		{
			return "" + ObjectKind;
		}
		return "" + ObjectKind;
	}

	public static string GetOtherSpriteString(byte ObjectKind)
	{
		if (ObjectKind < 10)
		{
			return "" + ObjectKind;
		}
		return "" + ObjectKind;
	}

	public static string GetWeaponKindString_L(byte weaponkind)
	{
		string prefix = "";
		if (weaponkind < 10)
		{
			// Concatenates a prefix with the kind's digits, parses the result with
			// StringUtil.ToInt and looks that number up with GetCommStr.
			return GetCommStr(StringUtil.ToInt(prefix + "" + weaponkind));
		}
		return GetCommStr(StringUtil.ToInt(prefix + weaponkind));
	}

	public static string GetWeaponKindString_S(byte weaponkind)
	{
		string prefix = "";
		if (weaponkind < 10)
		{
			return GetCommStr(StringUtil.ToInt(prefix + "" + weaponkind));
		}
		if (weaponkind < 100)
		{
			return GetCommStr(StringUtil.ToInt(prefix + "" + weaponkind));
		}
		return GetCommStr(StringUtil.ToInt(prefix + weaponkind));
	}

	public static string GetDefKindString(byte kind)
	{
		string prefix = "";
		return GetCommStr(StringUtil.ToInt(prefix + kind));
	}

	public static string GetOtherKindString(byte kind)
	{
		string prefix = "";
		return GetCommStr(StringUtil.ToInt(prefix + kind));
	}

	/// <summary>
	/// Starts from the GetEffectStr template and fills placeholders {0}, {1} and {2} with num1,
	/// num2 and num3, scaling the first two for skills listed in the GData count sets.
	/// </summary>
	public static string GetEquipmentSkill(ushort skillID, ushort num1, ushort num2 = 0, ushort num3 = 0, byte printkind = 0)
	{
		string effectStr = GetEffectStr(skillID);
		if (num1 == num2 || num2 == 0)
		{
			effectStr = effectStr.Replace("", string.Empty);
		}
		if (num3 != 0)
		{
			effectStr = effectStr.Replace("", string.Empty);
		}
		else
		{
			// With num3 at 0, only the text before the first '#' is kept.
			effectStr = effectStr.Split(new char[] { '#' })[0];
		}
		// Unscaled result, kept for skills in neither set.
		string result = string.Format(effectStr, num1, num2, num3);
		if (GData.mSkillMillionCount.Contains(skillID))
		{
			if (printkind != 0)
			{
				// Integer division by 10 runs first, then the float division: 1234 becomes 123,
				// then 12.3. With printkind 0, 1234 / 100 gives 12. num3 is never scaled.
				result = string.Format(effectStr, num1 / 10 / 10f, num2 / 10 / 10f, num3);
			}
			else
			{
				result = string.Format(effectStr, num1 / 100, num2 / 100, num3);
			}
		}
		else if (GData.mSkillHundredCount.Contains(skillID))
		{
			if (printkind != 0)
			{
				// 456 gives 45.6 here and 45 in the integer branch below.
				result = string.Format(effectStr, num1 / 10f, num2 / 10f, num3);
			}
			else
			{
				result = string.Format(effectStr, num1 / 10, num2 / 10, num3);
			}
		}
		return result;
	}

	public static string GetBattleBackgroundStr(ushort idA)
	{
		string name = string.Format("", idA);
		return "" + name;
	}

	public static string GetRankSpriteName(int rank)
	{
		switch (rank)
		{
		case 1:
			return "";
		case 2:
			return "";
		case 3:
			return "";
		default:
			return "";
		}
	}

	public static string GetRandomName()
	{
		// Roll 50–99 joins textStr1 and textStr2 from two entries, 0–9 joins textStr1 and
		// textStr3, and 10–49 uses textStr3 alone. Unity's integer Range excludes its maximum, so
		// ids run from 1 to Count - 1, and the two picks are independent and may match.
		int roll = UnityEngine.Random.Range(0, 100);
		if (roll >= 50)
		{
			ushort firstId = Convert.ToUInt16(UnityEngine.Random.Range(1, GData.mRandomNameStrDic.Count));
			ushort secondId = Convert.ToUInt16(UnityEngine.Random.Range(1, GData.mRandomNameStrDic.Count));
			TTriStrData first = GData.mRandomNameStrDic[firstId];
			return first.textStr1 + GData.mRandomNameStrDic[secondId].textStr2;
		}
		if (roll < 10)
		{
			ushort firstId = Convert.ToUInt16(UnityEngine.Random.Range(1, GData.mRandomNameStrDic.Count));
			ushort secondId = Convert.ToUInt16(UnityEngine.Random.Range(1, GData.mRandomNameStrDic.Count));
			TTriStrData first = GData.mRandomNameStrDic[firstId];
			return first.textStr1 + GData.mRandomNameStrDic[secondId].textStr3;
		}
		ushort nameId = Convert.ToUInt16(UnityEngine.Random.Range(1, GData.mRandomNameStrDic.Count));
		return GData.mRandomNameStrDic[nameId].textStr3;
	}

	public static bool ContainsDirtyWord(string sourceStr, bool isName = false)
	{
		// An empty name counts as a hit, while empty chat text does not.
		if (sourceStr == string.Empty)
		{
			return isName;
		}
		// Non-name text is checked only against entries with textID below 10000; names against all
		// ids below 65535.
		ushort idLimit = isName ? (ushort)65535 : (ushort)10000;
		foreach (KeyValuePair<ushort, TTextUshortIdData> pair in GData.mDirtyStrDic)
		{
			TTextUshortIdData word = pair.Value;
			if (word.textID >= idLimit)
			{
				continue;
			}
			// Blank entries are skipped because IndexOf with an empty search string returns 0 and
			// would match every input.
			if (word.textStr == string.Empty)
			{
				continue;
			}
			// Case-insensitive ordinal substring test; the first hit ends the scan.
			if (sourceStr.IndexOf(word.textStr, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same filter as ContainsDirtyWord, but every listed word found is masked throughout the text.
	/// Each replacement changes sourceStr before the next word is tested, so dictionary order can
	/// affect the result.
	/// </summary>
	public static string ReplaceDirtyWord(string sourceStr, bool isName = false)
	{
		if (sourceStr == string.Empty)
		{
			return sourceStr;
		}
		ushort idLimit = isName ? (ushort)65535 : (ushort)10000;
		foreach (KeyValuePair<ushort, TTextUshortIdData> pair in GData.mDirtyStrDic)
		{
			TTextUshortIdData word = pair.Value;
			if (word.textID >= idLimit)
			{
				continue;
			}
			if (word.textStr == string.Empty)
			{
				continue;
			}
			if (sourceStr.IndexOf(word.textStr, StringComparison.OrdinalIgnoreCase) < 0)
			{
				continue;
			}
			string mask = string.Empty;
			for (int i = 0; i < word.textStr.Length; i++)
			{
				// The mask gets one unit per character of the matched word.
				mask += "";
			}
			// Regex.Escape makes the word match literally, and the evaluator returns the mask
			// verbatim, so no '$' substitution is applied to it.
			sourceStr = Regex.Replace(sourceStr, Regex.Escape(word.textStr), m => mask, RegexOptions.IgnoreCase);
		}
		return sourceStr;
	}

	public static string GetNpcTeamStr(byte npcID)
	{
		if (GData.mNpcTeamStrDic.ContainsKey(npcID))
		{
			return GData.mNpcTeamStrDic[npcID].textStr;
		}
		return string.Empty;
	}

	public static Dictionary<byte, string> GetNpcMessageStr(int stageId)
	{
		Dictionary<byte, string> messages = new Dictionary<byte, string>();
		foreach (KeyValuePair<int, TNpcMessageData> pair in GData.mNpcMessageDic)
		{
			if (pair.Value.stageId == stageId)
			{
				// Messages are keyed by stepId; two messages for the same stage with the same
				// stepId make Add throw ArgumentException.
				messages.Add(pair.Value.stepId, pair.Value.textStr);
			}
		}
		return messages;
	}

	public static string GetConnectBattleTitleStr(ushort connectID)
	{
		if (GData.mConnectBattleStrDic.ContainsKey(connectID))
		{
			return GData.mConnectBattleStrDic[connectID].textStr1;
		}
		return string.Empty;
	}

	public static string GetConnectBattleInfoStr(ushort connectID)
	{
		if (GData.mConnectBattleStrDic.ContainsKey(connectID))
		{
			return GData.mConnectBattleStrDic[connectID].textStr2;
		}
		return string.Empty;
	}

	public static string GetDefenceStageTitle(ushort defenceID)
	{
		// The title comes through the defence record's wordID, which keys mDefenceStrDic.
		TDefence defence = GetDefenceData(defenceID);
		ushort wordID = defence.wordID;
		if (GData.mDefenceStrDic.ContainsKey(wordID))
		{
			return GData.mDefenceStrDic[wordID].textStr;
		}
		return string.Empty;
	}

	public static string GetActStr(int strId)
	{
		if (GData.mActStrDic.ContainsKey(strId))
		{
			return GData.mActStrDic[strId].textStr;
		}
		return string.Empty;
	}

	/// <summary>
	/// The icon image name of an event stage (TActStageData.iconName), or empty when the id is not listed.
	/// </summary>
	public static string GetActIconResName(int stageId)
	{
		if (GData.mActStageDic.ContainsKey(stageId))
		{
			return GData.mActStageDic[stageId].iconName;
		}
		return string.Empty;
	}

	/// <summary>
	/// A sign shown in place of a value, e.g. SIGN_6 for a rank that is not set.
	/// </summary>
	public static string GetSignString(SIGN_INDEX signIdx)
	{
		switch (signIdx)
		{
		case SIGN_INDEX.SIGN_6:
			return "-";
		}
		return string.Empty;
	}



	public static string GetEnergyStr(int energyKind)
	{
		switch (energyKind)
		{
		case 1:
			return "";
		case 2:
			// Each kind maps to a fixed GetCommStr id; unknown kinds fall to the default.
			return GetCommStr(90011);
		case 3:
			return GetCommStr(80002);
		case 4:
			return GetCommStr(130017);
		case 5:
			return GetCommStr(10055);
		case 6:
			return GetCommStr(10056);
		default:
			return "";
		}
	}

	public static string GetBagKindStr(int bagKind)
	{
		switch (bagKind)
		{
		case 1:
			return GetCommStr(20024);
		case 2:
			return GetCommStr(20021);
		case 3:
			return GetCommStr(20022);
		case 4:
			return GetCommStr(15020);
		case 5:
			return GetCommStr(30006);
		default:
			return string.Empty;
		}
	}

	public static uint GetRoleLvMax()
	{
		// The count of entries in mPlayerLvDic, not its largest key.
		return (uint)GData.mPlayerLvDic.Count;
	}

	public static uint GetRoleLvUpExp(ushort roleLV)
	{
		if (!GData.mPlayerLvDic.ContainsKey(roleLV))
		{
			// A level missing from the table yields 1 rather than 0.
			return 1u;
		}
		return GData.mPlayerLvDic[roleLV].exp;
	}
}
