/*
 * Describes one owned character card as a value type: its identity, growth, equipment slots and
 * storage position. Stats, names and pictures are not stored; they are looked up on demand from
 * GFunction and GData by CardID. Derived stats combine the base battle record with this copy's
 * Level and Rank, and SkillState packs the unlocked skills into bit flags. Build it with the
 * boolFlag constructor rather than default, because Copy relies on EquipmentIndex being allocated.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

public struct TCharacterData
{
	public ObscuredUShort CardID;									// 캐릭터 ID
	public uint SN;													// 시리얼 넘버
	public ObscuredUShort Level;									// 캐릭터 렙
	public uint Exp;												// 캐릭터 경험치
	public ObscuredByte Rank;										// 캐릭터 랭크
	public ObscuredByte life;										// 캐릭터 수명
	public bool Lock;
	public byte Morale;												// 캐릭터 모럴
	public string SpriteName;										// 스프라이트 이름 - 메모리축소
	public ObscuredInt[] EquipmentIndex;							// 장비 인덱스
	public ObscuredInt Index;										// 인덱스
	public ObscuredByte BagOrder;									// 장비 보관리 박스
	public ObscuredByte BagIndex;									// 장비 보관함


	/// <summary>
	/// The parameter is ignored. It only lets the struct have a constructor that sets non-zero
	/// defaults: six equipment slots and Index at -1, and BagIndex at 255.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TCharacterData(bool boolFlag)
	{	

		CardID = 0;
		SN = 0;
		Level = 0;
		Exp = 0;
		Rank = 0;
		life = 0;
		Lock = false;
		Morale = 0;
		SpriteName = string.Empty;
		EquipmentIndex = new ObscuredInt[] { -1, -1, -1, -1, -1, -1 };
		Index = -1;
		BagOrder = 0;
		BagIndex = 255;
	}
	/// <summary>The character's id: its card id.</summary>
	public ushort ID
	{
		get { return CardID; }
	}

	/// <summary>
	/// Reads the static battle record for CardID. Each stat property below calls it again, so
	/// nothing is cached between reads.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TBattleCharData BattleData()
	{
		return GFunction.GetBattleCharData(CardID);
	}
	public string Name
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return GFunction.GetCharName(CardID, false);
		}
	}
	/// <summary>
	/// A character lying in the infirmary is not "live" and cannot be sent there again.
	/// </summary>
	public E_LifeState LifeState
	{
		get
		{
			// The infirmary lookup is keyed by Index, not by CardID.
			return GData.mInfirmaryDataList.ContainsKey(Index) ? E_LifeState.LIFE_STATE_ENUM_INFIRMARY : E_LifeState.LIFE_STATE_ENUM_LIVE;
		}
	}
	/// <summary>
	/// 합각화 스프라이트 이름 - 280 * 500
	/// </summary>
	public string AvgSprite
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return GFunction.GetCharPicName(CardID);
		}
	}
	public uint CharHp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			TBattleCharData batData = BattleData();
			// Combines the record's base hp with this copy's Level, the record's rarity narrowed
			// to a byte, and Rank.
			return  GFunction.GetCharHp(batData.hp, Level, (byte)batData.rareVal, Rank);
		}
	}
	public uint CharAtk
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			TBattleCharData batData = BattleData();
			return GFunction.GetCharAtk(batData.atk, Level, (byte)batData.rareVal, Rank);
		}
	}

	public uint CharDef
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			TBattleCharData batData = BattleData();
			return GFunction.GetCharAtk(batData.def, Level, (byte)batData.rareVal, Rank);
		}
	}
	
	public uint CharHeal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			TBattleCharData batData = BattleData();
			return GFunction.GetCharAtk(batData.heal, Level, (byte)batData.rareVal, Rank);
		}
	}

	public byte SkillState
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Bit 0 marks the leader skill and bit i+1 marks character skill i. A skill is counted
			// only if its id is non-zero and its unlock stage is 0 or fully cleared according to
			// ChkStageAllClear.
			byte ableBit = 0;
			TBattleCharData dat = this.BattleData();
			int unlockID;

			if ((ushort)dat.leaderSkill.skillID > 0)
			{
				if ((uint)dat.leaderSkill.stageID == 0 || GFunction.ChkStageAllClear((int)(uint)dat.leaderSkill.stageID))
				{
					GFunction.SetBit0_7(ref ableBit, 0, 1);
				}
			}

			for (int i = 0; i < dat.charSkill.Length; i++)
			{
				if ((ushort)dat.charSkill[i].skillID > 0)
				{
					unlockID = (int)(uint)dat.charSkill[i].stageID;
					if (unlockID == 0 || GFunction.ChkStageAllClear(unlockID))
					{
						GFunction.SetBit0_7(ref ableBit, i + 1, 1);
					}
				}
			}

            return ableBit;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
	public TCharStrData StringData()
	{
		// A CardID missing from mCharStrDic yields a fresh default record instead of throwing.
		if (GData.mCharStrDic.ContainsKey(CardID))
		{
			return GData.mCharStrDic[CardID];
		}
		else
		{
			return new TCharStrData(true);
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TCharacterData Copy()
	{
		// Starting from the constructor gives the copy its own six-slot EquipmentIndex array. The
		// CopyTo below then copies slot values instead of sharing the array, which plain struct
		// assignment would do.
		TCharacterData tD = new TCharacterData(true);
		tD.CardID = CardID;
		tD.SN = SN;
		tD.Level = Level;
		tD.Exp = Exp;
		tD.Rank = Rank;
		tD.life = life;
		tD.Lock = Lock;
		tD.Morale = Morale;
		tD.SpriteName = SpriteName;
		EquipmentIndex.CopyTo(tD.EquipmentIndex, 0);
		tD.Index = Index;
		tD.BagOrder = BagOrder;
		tD.BagIndex = BagIndex;

		return tD;
	}
}

public enum E_LifeState : ushort
{
	LIFE_STATE_ENUM_LIVE,
	LIFE_STATE_ENUM_INFIRMARY
}
