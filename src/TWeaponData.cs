/*
 * Holds one owned equipment item's stored values and derives its name, description, current attack
 * and battle stat bonuses from lookup tables in GData and GFunction. Many fields use ObscuredTypes
 * from the anti-cheat library and are turned into plain values by explicit casts wherever they are
 * read. The bool constructor sizes the three arrays, and Clone copies them element by element into
 * a fresh instance. GetEquipBonusStats gathers the reform effects packed into AddAble and the
 * weapon table's own equipEft list, then sums every recognised effect into a TBonusStats. The ref
 * overload adds that result onto an existing total.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 장비 관련 데이터를 총괄하여 관리하는 구조체
/// </summary>
public struct TWeaponData
{
    /// <summary>
    /// 장비 ID
    /// </summary>
    public ObscuredUShort EquipmentID;

    /// <summary>
    /// 실제 장비 데이터
    /// </summary>
    public TWeapon WeaponData { get { return GFunction.GetWeaponData((ushort)EquipmentID); } }

    /// <summary>
    /// 장비 종류
    /// </summary>
    public int EquipmentKind;

    /// <summary>
    /// Set to 0 by the constructor and copied by Clone; nothing else here reads it.
    /// </summary>
    public uint SN;

    /// <summary>
    /// 등급 (Level)
    /// </summary>
    public ObscuredByte Level;

    /// <summary>
    /// 공격력
    /// </summary>
    public ushort Atk;

    /// <summary>
    /// 현재 공격력
    /// </summary>
    public int NowAtk { get { return (ushort)AtkAdd + GFunction.GetEquipmentAbleGrow((byte)WeaponData.powerUpGrowKind, (ushort)WeaponData.powerUpVal, (byte)Level); } }

    /// <summary>
    /// 공격력 추가 수치
    /// </summary>
    public ObscuredUShort AtkAdd;

    /// <summary>
    /// 잠금 여부
    /// </summary>
    public bool Lock;

    /// <summary>
    /// 인덱스
    /// </summary>
    public ObscuredInt Index;

    /// <summary>
    /// 장비 이름
    /// </summary>
    public string Name { get { return GetWeaponStrData().textStr1; } }

    /// <summary>
    /// 장비 설명
    /// </summary>
    public string Explanation { get { return GetWeaponStrData().textStr2; } }

    /// <summary>
    /// 장비 스프라이트
    /// </summary>
    public string SpriteName;

    /// <summary>
    /// 착용 캐릭터 Index
    /// </summary>
    public int User_Index;

    /// <summary>
    /// 착용여부
    /// </summary>
    public byte HaveUser;

    /// <summary>
    /// 기본장비 스텟
    /// </summary>
    public ushort[] BaseAble;

    /// <summary>
    /// 추가장비 스텟
    /// </summary>
    public ObscuredUShort[] AddAble;

    /// <summary>
    /// BaseAble에서의 본인의 순서
    /// </summary>
    public ObscuredByte AtkOrderVal;

    /// <summary>
    /// 아이템바구니 정리목적으로 쓰임
    /// </summary>
    public ObscuredByte BagOrder;

    /// <summary>
    /// 아이템이 실질적으로 저장된 인덱스
    /// </summary>
    public ObscuredByte BagIndex;

    /// <summary>
    /// Two bytes by default; Clone gives the copy its own array when this one is not null, so
    /// changing the copy's entries leaves the source untouched.
    /// </summary>
    public byte[] recastTimesAy;

    /// <summary>
    /// 생성자
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TWeaponData(bool boolFlag)
    {
        // The bool argument only picks this constructor; every field is assigned because a struct
        // constructor must set all fields before it returns.
        EquipmentID = 0;
        EquipmentKind = 0;
        // User_Index and Index start at -1 and BagIndex at byte.MaxValue, so these defaults differ
        // from what default(TWeaponData) would hold.
        User_Index = -1;
        Level = 0;
        Atk = 0;
        AtkAdd = 0;
        AtkOrderVal = 0;
        BagOrder = 0;
        Lock = false;
        HaveUser = 0;
        Index = -1;
        SpriteName = string.Empty;
        // These sizes (3, 8, 2) set the lengths Clone loops over, and GetEquipBonusStats reads
        // AddAble indices 0 to 6.
        BaseAble = new ushort[3];
        AddAble = new ObscuredUShort[8];
        recastTimesAy = new byte[2];
        BagIndex = byte.MaxValue;
        SN = 0;
    }

    /// <summary>
    /// 장비 문자열 데이터 (이름, 설명)
    /// </summary>
    private TTwoTextData GetWeaponStrData()
    {
        // An ID with no entry falls back to a new TTwoTextData(true), so Name and Explanation read
        // that default instead of throwing KeyNotFoundException.
        if (GData.mWeaponStrDic.ContainsKey((ushort)EquipmentID))
            return GData.mWeaponStrDic[(ushort)EquipmentID];
        return new TTwoTextData(true);
    }

    /// <summary>
    /// 오브젝트 복사를 위한 메서드
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TWeaponData Clone()
    {
        // Starting from the constructor gives the copy its own arrays, so the element copies below
        // share no BaseAble or AddAble storage with the source.
        TWeaponData temp = new TWeaponData(true);

        temp.EquipmentID = EquipmentID;
        temp.Index = Index;
        temp.EquipmentKind = EquipmentKind;
        temp.Level = Level;
        temp.Atk = Atk;
        temp.AtkAdd = AtkAdd;
        temp.Lock = Lock;
        temp.SpriteName = SpriteName;

        temp.User_Index = User_Index;
        temp.HaveUser = HaveUser;

        // Both loops run to the copy's lengths (3 and 8), so the source arrays must have at least
        // that many entries or indexing throws.
        int i = 0;
        for (; i < temp.BaseAble.Length; ++i)
            temp.BaseAble[i] = BaseAble[i];
        for (i = 0; i < temp.AddAble.Length; ++i)
            temp.AddAble[i] = AddAble[i];

        temp.BagOrder = BagOrder;
        temp.BagIndex = BagIndex;
        temp.SN = SN;
        temp.AtkOrderVal = AtkOrderVal;
        temp.recastTimesAy = recastTimesAy != null ? (byte[])recastTimesAy.Clone() : temp.recastTimesAy;
        return temp;
    }

    /// <summary>
    /// 장비를 착용중인 캐릭터가 획득한, 장비로부터 획득한 보너스 스텟 값을 반환
    /// </summary>
    /// <param name="charData">착용중인 캐릭터</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TBonusStats GetEquipBonusStats(TCharacterData charData)
    {
        TBonusStats temp = new TBonusStats();
        // Base stats are the card's table values scaled by the character's Level and Rank and the
        // table rarity; the percentage effects below multiply these bases.
        TBattleCharData CharacterData = GFunction.GetBattleCharData((ushort)charData.CardID);
        byte occuType = (byte)CharacterData.occuType;

        int int_BaseAtk = (int)GFunction.GetCharAtk(CharacterData.atk, (ushort)charData.Level, (byte)CharacterData.rareVal, (byte)charData.Rank);
        int int_BaseDef = (int)GFunction.GetCharAtk(CharacterData.def, (ushort)charData.Level, (byte)CharacterData.rareVal, (byte)charData.Rank);
        int int_BaseHp = (int)GFunction.GetCharAtk(CharacterData.hp, (ushort)charData.Level, (byte)CharacterData.rareVal, (byte)charData.Rank);
        int int_BaseHeal = (int)GFunction.GetCharAtk(CharacterData.heal, (ushort)charData.Level, (byte)CharacterData.rareVal, (byte)charData.Rank);

        // Reading WeaponData once avoids repeating the GFunction lookup that the property does on
        // every access.
        TWeapon ETWpData = WeaponData;
        List<TEquipEft> Prog_EquipEftType = new List<TEquipEft>();

        // 개조 효과
        TReformData reformData = GFunction.GetReformData((ushort)AddAble[0]);
        // AddAble holds two reform slots: [0] and [4] are reform IDs, and [1],[2] and [5],[6] are
        // the values for that reform's two effGrp0 effects; a reformID of 0 makes the slot add
        // nothing.
        if (reformData.reformID != 0)
        {
            Prog_EquipEftType.Add(MakeReformEft((ObscuredUShort)reformData.effGrp0[0], AddAble[1]));
            Prog_EquipEftType.Add(MakeReformEft((ObscuredUShort)reformData.effGrp0[1], AddAble[2]));
        }
        reformData = GFunction.GetReformData((ushort)AddAble[4]);
        if (reformData.reformID != 0)
        {
            Prog_EquipEftType.Add(MakeReformEft((ObscuredUShort)reformData.effGrp0[0], AddAble[5]));
            Prog_EquipEftType.Add(MakeReformEft((ObscuredUShort)reformData.effGrp0[1], AddAble[6]));
        }

        // 장비 효과
        for (int i = 0; i < ETWpData.equipEft.Length; ++i)
        {
            Prog_EquipEftType.Add(ETWpData.equipEft[i]);
        }

        // Reform effects come first, then the weapon's own; order does not change the sum, but
        // each entry draws its own random value.
        for (int i = 0; i < Prog_EquipEftType.Count; ++i)
        {
            TEquipEft equipEft = Prog_EquipEftType[i];
            ushort skillEftID = (ushort)equipEft.skillEftID;
            // Skill effect ID 0 marks an empty effect entry.
            if (skillEftID == 0)
                continue;

            // IDs with no case here fall through the switch and add nothing.
            switch (skillEftID)
            {
                case 3: // HP % 증가
                    // Percentage effects scale by 0.0001, so a roll of 500 on a base HP of 2000
                    // gives FloorToInt(500 * 2000 * 0.0001) = 100.
                    if (IsEftActive(equipEft, occuType, true))
                        temp.hp += Mathf.FloorToInt(GetEftRandomValue(equipEft) * int_BaseHp * 0.0001f);
                    break;
                case 6: // 공격력 % 증가
                    if (IsEftActive(equipEft, occuType, true))
                        temp.atk += Mathf.FloorToInt(GetEftRandomValue(equipEft) * int_BaseAtk * 0.0001f);
                    break;
                case 7: // 방어력 % 증가
                    if (IsEftActive(equipEft, occuType, true))
                        temp.def += Mathf.FloorToInt(GetEftRandomValue(equipEft) * int_BaseDef * 0.0001f);
                    break;
                case 8: // 치명타 증가
                    if (IsEftActive(equipEft, occuType, true))
                        temp.crit += GetEftRandomValue(equipEft);
                    break;
                case 17: // 회복력 % 증가
                    // Heal passes useField false, so parms[9] never decides whether it applies.
                    if (IsEftActive(equipEft, occuType, false))
                        temp.heal += Mathf.FloorToInt(GetEftRandomValue(equipEft) * int_BaseHeal * 0.0001f);
                    break;
                case 29: // HP % 감소
                    // Decrease effects do not call IsEftActive and apply for every class and
                    // field.
                    temp.hp -= Mathf.FloorToInt(GetEftRandomValue(equipEft) * int_BaseHp * 0.0001f);
                    break;
                case 32: // 공격력 % 감소
                    temp.atk -= Mathf.FloorToInt(GetEftRandomValue(equipEft) * int_BaseAtk * 0.0001f);
                    break;
                case 33: // 방어력 % 감소
                    temp.def -= Mathf.FloorToInt(GetEftRandomValue(equipEft) * int_BaseDef * 0.0001f);
                    break;
                case 34: // 치명타 감소
                    // Crit changes use the raw roll with no base scaling, as the flat stat cases
                    // below do.
                    temp.crit -= GetEftRandomValue(equipEft);
                    break;
                case 43: // 회복력 % 감소
                    temp.heal -= Mathf.FloorToInt(GetEftRandomValue(equipEft) * int_BaseHeal * 0.0001f);
                    break;
                case 150: // 공격력 증가
                    temp.atk += GetEftRandomValue(equipEft);
                    break;
                case 151: // 방어력 증가
                    temp.def += GetEftRandomValue(equipEft);
                    break;
                case 159: // HP 증가
                    temp.hp += GetEftRandomValue(equipEft);
                    break;
                case 160: // 회복력 증가
                    temp.heal += GetEftRandomValue(equipEft);
                    break;
                case 200: // 공격력 감소
                    temp.atk -= GetEftRandomValue(equipEft);
                    break;
                case 201: // 방어력 감소
                    temp.def -= GetEftRandomValue(equipEft);
                    break;
                case 209: // HP 감소
                    temp.hp -= GetEftRandomValue(equipEft);
                    break;
                case 210: // 회복력 감소
                    temp.heal -= GetEftRandomValue(equipEft);
                    break;
            }
        }
        return temp;
    }

    /// <summary>
    /// 개조 효과 생성
    /// </summary>
    private static TEquipEft MakeReformEft(ObscuredUShort skillEftID, ObscuredUShort value)
    {
        TEquipEft NewEquipEft = new TEquipEft();
        NewEquipEft.skillEftID = skillEftID;
        // parms[0] and parms[1] both get value, so the roll range collapses to it; parms[3], [4]
        // and [9] are 0, so IsEftActive accepts the effect for any class and field.
        NewEquipEft.parms = new ObscuredUShort[]{value, value, (ObscuredUShort)0,
            (ObscuredUShort)0, (ObscuredUShort)0, (ObscuredUShort)0, (ObscuredUShort)0, (ObscuredUShort)0,
            (ObscuredUShort)0, (ObscuredUShort)0};
        return NewEquipEft;
    }

    /// <summary>
    /// 효과 수치 (parms[0] ~ parms[1] 사이의 랜덤 값)
    /// </summary>
    private static int GetEftRandomValue(TEquipEft equipEft)
    {
        // Each call draws a new value between parms[0] and parms[1], so repeated calls on the same
        // item can give different bonuses unless both bounds are equal; the + 1 lets parms[1]
        // itself be drawn when the upper bound is exclusive.
        return GData.mRandomSeed.Next((ushort)equipEft.parms[0], (ushort)equipEft.parms[1] + 1);
    }

    /// <summary>
    /// 효과 적용 조건 검사 (parms[3], parms[4] : 직업, parms[9] : 전장)
    /// </summary>
    private static bool IsEftActive(TEquipEft equipEft, byte occuType, bool useField)
    {
        // With no class restriction in parms[3] or parms[4], and no field restriction when
        // useField is set, the effect applies; otherwise it is checked against occuType and then
        // the field.
        if ((ushort)equipEft.parms[3] == 0 && (ushort)equipEft.parms[4] == 0 && (!useField || (ushort)equipEft.parms[9] == 0))
            return true;
        // A class match in either slot is enough, so occuType 2 passes with parms[3] = 2 even when
        // parms[9] names another field.
        if ((ushort)equipEft.parms[3] == occuType || (ushort)equipEft.parms[4] == occuType)
            return true;
        // Only a field match is left, and a current battleField of 0 never counts as one.
        return useField && (ushort)equipEft.parms[9] == BattleSys.battleField && BattleSys.battleField != 0;
    }

    /// <summary>
    /// 캐릭터에게 장비의 스탯 보너스 값을 적용
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void GetEquipBonusStats(TCharacterData charData, ref TBonusStats stats)
    {
        // Computes a new bonus with fresh random rolls, then adds it to the caller's running total
        // through the TBonusStats + operator.
        TBonusStats tTmpInfo = GetEquipBonusStats(charData);
        stats = stats + tTmpInfo;
    }
}
