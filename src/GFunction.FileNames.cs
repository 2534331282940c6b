/*
 * Sets or clears single bits in bytes, ObscuredByte values, ints and byte arrays, counts set bits
 * in a byte array, and builds resource name strings for music, sound, effects, backgrounds,
 * character pictures, equipment and reward icons. The bit setters change their ref argument in
 * place, and SetBit0_n turns a flat bit index into a byte and bit pair before handing off to
 * SetBit0_7. The name builders join fixed prefixes with zero-padded IDs or with model and picture
 * IDs looked up through other GFunction methods. GetRewardPicName picks which of those builders to
 * use from an item kind.
 */
using System;
using System.Runtime.CompilerServices;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
public partial class GFunction
{
	/// <summary>
	/// Reads the ObscuredByte as an int, applies a one-bit mask, and writes a new value back
	/// through the ref. For example, with value 5, setting bit 1 gives 5|2=7, and clearing bit 0
	/// gives 5&amp;254=4.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetObscuredBit0_7(ref ObscuredByte byteData, int bitIdx, int setValue)
	{
		// Indices outside 0..7 return early and leave the value unchanged.
		if (bitIdx < 0 || bitIdx > 7)
		{
			return;
		}
		// Any positive setValue sets the bit; zero or a negative value clears it.
		if (setValue > 0)
		{
			switch (bitIdx)
			{
			case 0:
				byteData = (ObscuredByte)((byte)((int)byteData | 1));
				break;
			case 1:
				byteData = (ObscuredByte)((byte)((int)byteData | 2));
				break;
			case 2:
				byteData = (ObscuredByte)((byte)((int)byteData | 4));
				break;
			case 3:
				byteData = (ObscuredByte)((byte)((int)byteData | 8));
				break;
			case 4:
				byteData = (ObscuredByte)((byte)((int)byteData | 16));
				break;
			case 5:
				byteData = (ObscuredByte)((byte)((int)byteData | 32));
				break;
			case 6:
				byteData = (ObscuredByte)((byte)((int)byteData | 64));
				break;
			case 7:
				byteData = (ObscuredByte)((byte)((int)byteData | 128));
				break;
			}
		}
		else
		{
			// Each clear mask is 255 minus the bit's value, so 254 keeps every bit except bit 0.
			switch (bitIdx)
			{
			case 0:
				byteData = (ObscuredByte)((byte)((int)byteData & 254));
				break;
			case 1:
				byteData = (ObscuredByte)((byte)((int)byteData & 253));
				break;
			case 2:
				byteData = (ObscuredByte)((byte)((int)byteData & 251));
				break;
			case 3:
				byteData = (ObscuredByte)((byte)((int)byteData & 247));
				break;
			case 4:
				byteData = (ObscuredByte)((byte)((int)byteData & 239));
				break;
			case 5:
				byteData = (ObscuredByte)((byte)((int)byteData & 223));
				break;
			case 6:
				byteData = (ObscuredByte)((byte)((int)byteData & 191));
				break;
			case 7:
				byteData = (ObscuredByte)((byte)((int)byteData & 127));
				break;
			}
		}
	}

	/// <summary>
	/// This method has no explicit range check. Indices outside 0..15 match no case and change
	/// nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetBit0_15(ref int ushortData, int bitIdx, int setValue)
	{
		// OR only adds the chosen bit, so bits above 15 stay as they were.
		if (setValue > 0)
		{
			switch (bitIdx)
			{
			case 0:
				ushortData = (ushortData | 1);
				break;
			case 1:
				ushortData = (ushortData | 2);
				break;
			case 2:
				ushortData = (ushortData | 4);
				break;
			case 3:
				ushortData = (ushortData | 8);
				break;
			case 4:
				ushortData = (ushortData | 16);
				break;
			case 5:
				ushortData = (ushortData | 32);
				break;
			case 6:
				ushortData = (ushortData | 64);
				break;
			case 7:
				ushortData = (ushortData | 128);
				break;
			case 8:
				ushortData = (ushortData | 256);
				break;
			case 9:
				ushortData = (ushortData | 512);
				break;
			case 10:
				ushortData = (ushortData | 1024);
				break;
			case 11:
				ushortData = (ushortData | 2048);
				break;
			case 12:
				ushortData = (ushortData | 4096);
				break;
			case 13:
				ushortData = (ushortData | 8192);
				break;
			case 14:
				ushortData = (ushortData | 16384);
				break;
			case 15:
				ushortData = (ushortData | 32768);
				break;
			}
		}
		else
		{
			// The clear masks are 16-bit values, so clearing also zeroes every bit above 15. For
			// example, 65537 with bit 3 cleared becomes 65537&65527=1.
			switch (bitIdx)
			{
			case 0:
				ushortData = (ushortData & 65534);
				break;
			case 1:
				ushortData = (ushortData & 65533);
				break;
			case 2:
				ushortData = (ushortData & 65531);
				break;
			case 3:
				ushortData = (ushortData & 65527);
				break;
			case 4:
				ushortData = (ushortData & 65519);
				break;
			case 5:
				ushortData = (ushortData & 65503);
				break;
			case 6:
				ushortData = (ushortData & 65471);
				break;
			case 7:
				ushortData = (ushortData & 65407);
				break;
			case 8:
				ushortData = (ushortData & 65279);
				break;
			case 9:
				ushortData = (ushortData & 65023);
				break;
			case 10:
				ushortData = (ushortData & 64511);
				break;
			case 11:
				ushortData = (ushortData & 63487);
				break;
			case 12:
				ushortData = (ushortData & 61439);
				break;
			case 13:
				ushortData = (ushortData & 57343);
				break;
			case 14:
				ushortData = (ushortData & 49151);
				break;
			case 15:
				ushortData = (ushortData & 32767);
				break;
			}
		}
	}

	/// <summary>
	/// Bit 0 is the lowest bit of byte 0. For example, bitIdx 11 maps to byte 11/8=1, bit 11%8=3. A
	/// negative index, or one that points past the last byte, is ignored.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetBit0_n(ref byte[] byteDataAy, int bitIdx, int markValue)
	{
		if (bitIdx < 0)
		{
			return;
		}
		int num = bitIdx / 8;
		if (num >= byteDataAy.Length)
		{
			return;
		}
		int bitIdx2 = bitIdx % 8;
		// The array element is passed by ref, so the change lands directly in the array.
		GFunction.SetBit0_7(ref byteDataAy[num], bitIdx2, markValue);
	}

	/// <summary>
	/// Counts set bits across all bytes. Each x &amp;= x-1 step clears the lowest set bit, so the
	/// loop runs once per set bit. For example, 11 goes to 10, then 8, then 0, giving 3. Eight
	/// iterations are always enough for a byte.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetValueBitCount0_n(byte[] byteDataAy)
	{
		int num = 0;
		for (int i = 0; i < byteDataAy.Length; i++)
		{
			// Zero bytes must be skipped because the inner loop increments the count before it
			// checks for zero, so a zero byte would add 1.
			if (byteDataAy[i] > 0)
			{
				int num2 = (int)byteDataAy[i];
				for (int j = 0; j < 8; j++)
				{
					num2 &= num2 - 1;
					num++;
					if (num2 == 0)
					{
						break;
					}
				}
			}
		}
		return num;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetBGMFileName(int bgmID)
	{
		// D5 pads to at least five digits, so 42 gives "BGM/bgm_00042". Longer numbers are not
		// cut.
		return string.Format("BGM/bgm_{0:D5}", bgmID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetSoundFileName(int seID)
	{
		// No padding is applied, so 7 gives "SE/se_7".
		return "SE/se_" + seID.ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetParticleEffName(int effID)
	{
		// D1 only guarantees one digit, so 3 gives "FX_3" and 12 gives "FX_12".
		return string.Format("FX_{0:D1}", effID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetParticleEffName(string effName)
	{
		return "FX_" + effName;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetOverwriteEffName(string effName, TWeaponEffectData effectData)
	{
		// Names are expected to look like "ref_p1_p2_rest". For example, "5_010_020_a", matched to
		// an entry with referenceParam 5, overwriteParam1 7 and overwriteParam2 0, gives
		// "5_007_020_a".
		string[] array = effName.Split(new char[]
		{
			'_'
		});
		byte b;
		// Names with fewer than four parts, or whose first part is not a number from 0 to 255,
		// come back unchanged.
		if (array.Length < 4 || !byte.TryParse(array[0], out b))
		{
			return effName;
		}
		int i = 0;
		while (i < effectData.data.Count)
		{
			// Only the first entry whose referenceParam matches is used. If nothing matches, the
			// original name is returned.
			if (b == effectData.data[i].referenceParam)
			{
				TWeaponEffectSubData twweaponEffectSubData = effectData.data[i];
				// A zero overwrite value means keep the existing part. Any other value replaces
				// it, padded to three digits.
				if (twweaponEffectSubData.overwriteParam1 != 0)
				{
					array[1] = string.Format("{0:D3}", effectData.data[i].overwriteParam1);
				}
				twweaponEffectSubData = effectData.data[i];
				if (twweaponEffectSubData.overwriteParam2 != 0)
				{
					array[2] = string.Format("{0:D3}", effectData.data[i].overwriteParam2);
				}
				// Only the first four parts are rebuilt, so anything after the fourth underscore
				// is dropped.
				return array[0] + "_" + array[1] + "_" + array[2] + "_" + array[3];
			}
			else
			{
				i++;
			}
		}
		return effName;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetAvgFileName(int avgID)
	{
		return string.Format("A_{0:D4}", avgID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetAvgItemName(int picID)
	{
		return string.Format("action_{0:D3}", picID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetBgPicFileName(int picID)
	{
		// Zero or negative IDs fall back to "bg_0001". For example, 12 gives "bg_0012".
		if (picID > 0)
		{
			return string.Format("bg_{0:D4}", picID);
		}
		return string.Format("bg_{0:D4}", 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetSystemSayBanner(string picID)
	{
		return picID;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetCharPicName(ushort charID)
	{
		// Live2D characters get the "live_chr_" prefix. All others use the static picture prefix
		// with the same model ID.
		if (GFunction.ChkCharacterLive2D(charID))
		{
			return "live_chr_" + GFunction.GetCharModelID(charID);
		}
		return "chr_" + GFunction.GetCharModelID(charID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetT2DCharPicName(ushort charID)
	{
		if (GFunction.ChkCharacterLive2D(charID))
		{
			return "live_chr_" + GFunction.GetCharModelID(charID);
		}
		// Differs from GetCharPicName only in the non-Live2D prefix.
		return "t2d_chr_" + GFunction.GetCharModelID(charID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetAvgCharPicName(ushort charID)
	{
		// Always uses the static "chr_" name, whether or not the character is Live2D.
		return "chr_" + GFunction.GetCharModelID(charID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetRewardPicName(int itemKind, int param1, bool param2)
	{
		string result;
		// Kinds 1, 2, 8 and 12 share one format keyed by the kind. Kinds 5, 6, 14 and 15 treat
		// param1 as an ID. Any other kind yields an empty string.
		switch (itemKind)
		{
		case 1:
		case 2:
		case 8:
		case 12:
			result = string.Format(GConst.REWARD_PIC_STR, itemKind);
			break;
		case 5:
			// Convert.ToUInt16 throws OverflowException if param1 is negative or above 65535.
			result = GFunction.GetCharHeadPicName(Convert.ToUInt16(param1));
			break;
		case 6:
			result = GFunction.GetItemHeadPicName(Convert.ToUInt16(param1));
			break;
		case 14:
			result = GFunction.GetWeaponHeadPicName(Convert.ToUInt16(param1));
			break;
		case 15:
			result = GFunction.GetArmorHeadPicName(Convert.ToUInt16(param1));
			break;
		default:
			result = string.Empty;
			break;
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetCharHeadPicNameByNpcId(ushort npcId)
	{
		// Uses the NPC ID directly rather than looking up a model ID.
		return "chr_" + npcId.ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetCharHeadPicName(ushort charID)
	{
		// ID 0 gets a fixed default portrait instead of a model lookup.
		if (charID == 0)
		{
			return "common_portrait_sol_01_n";
		}
		return "chr_" + GFunction.GetCharModelID(charID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetWeaponHeadPicName(ushort cardID)
	{
		TWeapon weaponData = GFunction.GetWeaponData(cardID);
		// Weapons and armor share the "common_equipment_" prefix and differ only by modelID.
		return "common_equipment_" + weaponData.modelID;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetArmorHeadPicName(ushort cardID)
	{
		TArmor armorData = GFunction.GetArmorData(cardID);
		return "common_equipment_" + armorData.modelID;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetBigAttackPicture(ushort cardID)
	{
		TBattleCharData battleCharData = GFunction.GetBattleCharData(cardID);
		// The picture and its text share the battle data's picID and differ only by prefix.
		return "chr_" + battleCharData.picID;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetBigAttackText(ushort cardID)
	{
		TBattleCharData battleCharData = GFunction.GetBattleCharData(cardID);
		return "txt_" + battleCharData.picID;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetSkillTypePic1(byte skilltype)
	{
		// Skill types 1 to 5 map to element icons. Any other value returns an empty string.
		switch (skilltype)
		{
		case 1:
			return "icon_skill_elementtype_dan";
		case 2:
			return "icon_skill_elementtype_heal";
		case 3:
			return "icon_skill_elementtype_setup";
		case 4:
			return "icon_skill_elementtype_battle";
		case 5:
			return "icon_skill_elementtype_special";
		}
		return string.Empty;
	}
}
