/*
 * Holds one owned armor item's own values (level, defense bonus, base and added ability slots, bag
 * position) and reads shared armor tables by EquipmentID for its definition, defense growth and
 * texts. GetEquipBonusStats collects effects from reform slots 0 and 4 and from the armor's fixed
 * equipment effects. It then sums randomly rolled flat or per-ten-thousand amounts, chosen by
 * effect ID, into a TBonusStats scaled from the character's base stats. Rolls draw on the shared
 * GData.mRandomSeed, so repeated calls can give different results.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;

public struct TArmorData
{
	public ObscuredUShort EquipmentID;

	public uint SN;

	public ObscuredByte Level;

	public ushort Def;

	public ObscuredUShort DefAdd;

	public bool Lock;

	public ObscuredInt Index;

	public string SpriteName;

	public int User_Index;

	public byte HaveUser;

	public ushort[] BaseAble;

	public ObscuredUShort[] AddAble;

	public ObscuredByte BagOrder;

	public ObscuredByte BagIndex;

	/// <summary>
	/// Sets defaults of -1 for Index and User_Index and 255 for BagIndex, and allocates the 3 base
	/// and 8 added ability slots that Clone and the reform helpers index into.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TArmorData(bool boolFlag)
	{
		EquipmentID = 0;
		SN = 0;
		Level = 0;
		Def = 0;
		DefAdd = 0;
		Lock = false;
		Index = -(1);
		SpriteName = string.Empty;
		User_Index = -(1);
		HaveUser = 0;
		BaseAble = new ushort[3];
		AddAble = new ObscuredUShort[8];
		BagOrder = 0;
		BagIndex = 255;
	}

	public TArmor ArmorData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return GFunction.GetArmorData(EquipmentID);
		}
	}

	public int NowDef
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Current defense is DefAdd plus level growth from the armor's power-up kind and
			// value; Def is not part of the sum.
			return ((ushort)DefAdd + GFunction.GetEquipmentAbleGrow((byte)ArmorData.powerUpGrowKind, (ushort)ArmorData.powerUpVal, Level));
		}
	}

	public string Name
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return StringData().textStr1;
		}
	}

	public string Explanation
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return StringData().textStr2;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private TTwoTextData StringData()
	{
		// An unknown ID yields empty default texts instead of a KeyNotFoundException from the
		// indexer.
		if (GData.mArmorStrDic.ContainsKey(EquipmentID))
		{
			return GData.mArmorStrDic[EquipmentID];
		}
		return new TTwoTextData(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TArmorData Clone()
	{
		// The constructor allocates new arrays, so the copy does not share BaseAble or AddAble
		// with this item as a plain struct copy would. The loops run to the copy's lengths (3 and
		// 8), so shorter source arrays throw.
		TArmorData result = new TArmorData(true);
		int i = 0;
		for (; i < result.BaseAble.Length; i++)
		{
			result.BaseAble[i] = BaseAble[i];
		}
		for (int j = 0; j < result.AddAble.Length; j++)
		{
			result.AddAble[j] = AddAble[j];
		}
		result.EquipmentID = EquipmentID;
		result.SN = SN;
		result.SpriteName = SpriteName;
		result.Index = Index;
		result.User_Index = User_Index;
		result.Lock = Lock;
		result.Def = Def;
		result.DefAdd = DefAdd;
		result.Level = Level;
		result.BagOrder = BagOrder;
		result.HaveUser = HaveUser;
		result.BagIndex = BagIndex;
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TBonusStats GetEquipBonusStats(TCharacterData charData)
	{
		TBonusStats result = default(TBonusStats);
		List<TEquipEft> list = new List<TEquipEft>();
		TBattleCharData battleCharData = GFunction.GetBattleCharData(charData.CardID);
		byte occuType = (byte)battleCharData.occuType;
		int charAtk = (int)GFunction.GetCharAtk(battleCharData.atk, charData.Level, (byte)battleCharData.rareVal, charData.Rank);
		int charHp = (int)GFunction.GetCharAtk(battleCharData.hp, charData.Level, (byte)battleCharData.rareVal, charData.Rank);
		int charDef = (int)GFunction.GetCharAtk(battleCharData.def, charData.Level, (byte)battleCharData.rareVal, charData.Rank);
		int charHeal = (int)GFunction.GetCharAtk(battleCharData.heal, charData.Level, (byte)battleCharData.rareVal, charData.Rank);
		// Each reform slot holds a reform ID and the next two slots hold its values. Slot 0 uses
		// 1–2 and slot 4 uses 5–6.
		AddReformEffects(list, 0);
		AddReformEffects(list, 4);
		TArmor armorData = ArmorData;
		for (int num = 0; num < armorData.equipEft.Length; num++)
		{
			list.Add(armorData.equipEft[num]);
		}
		for (int num2 = 0; num2 < list.Count; num2++)
		{
			TEquipEft tEquipEft = list[num2];
			// For example, case 6 with parms 500–1000 and charAtk 2000 might roll 750, which adds
			// floor(750*2000*0.0001) = 150 atk. Only the increases (3–17) check targets. The
			// reductions and the flat cases 150 and up always apply.
			switch ((ushort)tEquipEft.skillEftID)
			{
			case 3:
				if (IsEffectTarget(tEquipEft, occuType, true))
				{
					result.hp += RollPercent(tEquipEft, charHp);
				}
				break;
			case 6:
				if (IsEffectTarget(tEquipEft, occuType, true))
				{
					result.atk += RollPercent(tEquipEft, charAtk);
				}
				break;
			case 7:
				if (IsEffectTarget(tEquipEft, occuType, true))
				{
					result.def += RollPercent(tEquipEft, charDef);
				}
				break;
			case 8:
				if (IsEffectTarget(tEquipEft, occuType, true))
				{
					result.crit += RollValue(tEquipEft);
				}
				break;
			case 17:
				// Heal passes false, so the battle field parameter is ignored for it.
				if (IsEffectTarget(tEquipEft, occuType, false))
				{
					result.heal += RollPercent(tEquipEft, charHeal);
				}
				break;
			case 29:
				result.hp -= RollPercent(tEquipEft, charHp);
				break;
			case 32:
				result.atk -= RollPercent(tEquipEft, charAtk);
				break;
			case 33:
				result.def -= RollPercent(tEquipEft, charDef);
				break;
			case 34:
				result.crit -= RollValue(tEquipEft);
				break;
			case 43:
				result.heal -= RollPercent(tEquipEft, charHeal);
				break;
			case 150:
				result.atk += RollValue(tEquipEft);
				break;
			case 151:
				result.def += RollValue(tEquipEft);
				break;
			case 159:
				result.hp += RollValue(tEquipEft);
				break;
			case 160:
				result.heal += RollValue(tEquipEft);
				break;
			case 200:
				result.atk -= RollValue(tEquipEft);
				break;
			case 201:
				result.def -= RollValue(tEquipEft);
				break;
			case 209:
				result.hp -= RollValue(tEquipEft);
				break;
			case 210:
				result.heal -= RollValue(tEquipEft);
				break;
			}
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void AddReformEffects(List<TEquipEft> list, int reformSlot)
	{
		TReformData reformData = GFunction.GetReformData((ushort)AddAble[reformSlot]);
		// ID 0 marks an empty reform slot, which adds no effects.
		if (reformData.reformID == 0)
		{
			return;
		}
		TEquipEft firstEft = default(TEquipEft);
		firstEft.skillEftID = (ObscuredUShort)reformData.effGrp0[0];
		firstEft.parms = ReformParms(reformSlot + 1);
		list.Add(firstEft);
		TEquipEft secondEft = default(TEquipEft);
		secondEft.skillEftID = (ObscuredUShort)reformData.effGrp0[1];
		secondEft.parms = ReformParms(reformSlot + 2);
		list.Add(secondEft);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private ObscuredUShort[] ReformParms(int valueSlot)
	{
		// Equal min and max make RollValue return exactly the slot value. Zeros in parms 3, 4 and
		// 9 make IsEffectTarget match every character and field.
		ObscuredUShort[] parms = new ObscuredUShort[10];
		parms[0] = AddAble[valueSlot];
		parms[1] = AddAble[valueSlot];
		for (int i = 2; i < parms.Length; i++)
		{
			parms[i] = (ushort)0;
		}
		return parms;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsEffectTarget(TEquipEft eft, byte occuType, bool checkField)
	{
		// Zero occupation parameters (and a zero field when checkField is true) mean the effect
		// applies to everyone. Otherwise either occupation must match, or the current non-zero
		// battle field must.
		if ((ushort)eft.parms[3] == 0 && (ushort)eft.parms[4] == 0 && (!checkField || (ushort)eft.parms[9] == 0))
		{
			return true;
		}
		if ((ushort)eft.parms[3] == occuType || (ushort)eft.parms[4] == occuType)
		{
			return true;
		}
		return checkField && (ushort)eft.parms[9] == BattleSys.battleField && BattleSys.battleField != 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static int RollValue(TEquipEft eft)
	{
		// Adding 1 lets parms[1] itself be rolled when Next's upper bound is exclusive.
		return GData.mRandomSeed.Next((int)(ushort)eft.parms[0], (ushort)eft.parms[1] + 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static int RollPercent(TEquipEft eft, int baseValue)
	{
		// The roll is in ten-thousandths of baseValue. A roll of 2500 on 400 gives floor(100.0) =
		// 100.
		return Mathf.FloorToInt(RollValue(eft) * baseValue * 0.0001f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetEquipBonusStats(TCharacterData charData, ref TBonusStats stats)
	{
		// Rolls a fresh bonus and adds it onto the caller's accumulated stats.
		TBonusStats equipBonusStats = GetEquipBonusStats (charData);
		stats = stats + equipBonusStats;
	}
}
