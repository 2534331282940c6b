using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Per-character battle state. Its fields use the Obscured types, which keep values encoded in
/// memory and convert implicitly from plain values, so assignments such as false or 0xFF compile.
/// The bool argument is never read. The constructor exists because default(TCharBattleInfo) leaves
/// skillEff, isFirstHit and skill unallocated.
/// </summary>
public struct TCharBattleInfo
{
    public List<TSkillEffInfo> skillEff;               // 스킬 추가효과 list
	public ObscuredByte enemyTargetIdx;                // 타겟
	public ObscuredByte dashTargetIdx;                 // 대쉬 타겟
	public ObscuredUShort dashStand;                   // 대쉬 타겟 위치
	public ObscuredByte bombTarget;                    // 폭퇴 대상
    public ObscuredBool hasAttack;                     // 기타 공격 여부 (echo시 사용)
    public ObscuredBool hasSetCD;                      // (궁극기 CD 스킬)사용시 1회 세팅
    public ObscuredBool isDefend;                      // 방어여부
	public ObscuredBool isOnAttack;                    // 공격중여부
    public ObscuredBool isOnThreeAtk;                  // echo 공격중 여부
    public ObscuredBool isOnDash;                      // 대쉬중여부
	public ObscuredBool isOnFatalSkill;                // 필살기 시청 여부
	public ObscuredBool isOnSpecialSkill;              // 특수기 시청 여부
	public ObscuredBool isOnDown;	                   // 다운 여부
    public ObscuredBool isChangeModel;                 // 3Echo 교체 모델 변경
    public ObscuredBool isAuto;                        // the AI picks the next action
    public ObscuredByte remainRebirth;                 // rebirths left before the unit stays down

    /// <summary>
    /// Sized to 12 by the constructor, so any combo index from 12 up throws.
    /// </summary>
    public ObscuredBool[] isFirstHit;                  // 맞은 콤보 검증에 사용
	public float countTime;				               // 카운팅 시간
	public double hitSoundTime;                        // 카운팅 시간(피격사운드 용)
	
	public ObscuredUShort aiID;                        // 캐릭터 ai ID
    public TSkillConsume skill;                        // 연타시 [0]:3연타화살 [1]:4연타화살
    public ObscuredUShort cdCount;                     // 지속딜 CD 발동 카운트
	public ObscuredFloat bfDamageUp;                   // 지속 딜 증폭  

	public CoroutineManager.CoroutineEx onHitCheck;    // HitCheck 루틴
	public CoroutineManager.CoroutineEx onFlyCheck;    // tb->PinCheck 루틴
	public CoroutineManager.CoroutineEx onMindBombDown;// 폭탄낙하
	public CoroutineManager.CoroutineEx pauseHit;	   // pause 끝날때 까지 피격 체크 지연 
    
	public TCharBattleInfo(bool boolFlag)
	{
        // Each slot is set explicitly so that every entry starts as an encoded false.
        isFirstHit = new ObscuredBool[12];         //echo3 에는 9개가필요함
        for (int i = 0; i < isFirstHit.Length; ++i)
            isFirstHit[i] = false;

        isOnAttack = false;
		isOnDash = false;
		isOnFatalSkill = false;
		isOnSpecialSkill = isOnThreeAtk = false;
        isOnDown = false;
        isDefend = false;
		hasAttack = false;
        hasSetCD = false;
        isChangeModel = false;
        isAuto = false;
        remainRebirth = 0;
        // countTime starts at -1.0 rather than 0, while hitSoundTime starts at 0.
        countTime = -1.0f;
		hitSoundTime = 0.0f;
		onFlyCheck = onHitCheck = null;
        // dashTargetIdx, dashStand and bombTarget start at 0xFF, the byte maximum, but
        // enemyTargetIdx starts at 0. Code that checks these values must treat the two starting
        // values differently.
        enemyTargetIdx = 0; dashTargetIdx = 0xFF;
        dashStand = 0xFF; bombTarget = 0xFF;
        cdCount = 0;
        // bfDamageUp starts at 1.0, not 0, unlike the other numeric fields.
        bfDamageUp = 1.0f;
        skillEff = new List<TSkillEffInfo>();
        // TSkillConsume gets its own flagged constructor here so that its nested state is
        // allocated up front.
        skill = new TSkillConsume(true);
		onMindBombDown = null;
        pauseHit = null;
        aiID = 0;
	}
};

/// <summary>
/// One attack command that links a source index, a target index and a skill.
/// </summary>
public struct TAtkCmdInfo
{
    public ObscuredByte sourceIdx;
    public ObscuredByte targetIdx;
    public ObscuredInt skillID;

    public TAtkCmdInfo(bool boolFlag)
    {
        // Both indices start at 0xFF rather than 0, so a new command points at neither slot 0 nor
        // any other valid-looking index.
        sourceIdx = targetIdx = 0xFF;
        skillID = 0;
    }
};

// 캐릭터 아이템 target 정보
public struct TItemTarget
{
    // 0: xxx, 1: xxx, 2: orange, 3: purple, 4: 결과창 후처리 완료한 경우
    public byte state;
    // 공격시 0,1,2 중 취득이 가능한 자리
    public List<byte> targetIdx;

    /// <summary>
    /// Allocates targetIdx so callers can Add to it at once; the default struct would leave it
    /// null.
    /// </summary>
    public TItemTarget(bool boolFlag)
    {
        state = 0;
        targetIdx = new List<byte>();
    }
};

/// <summary>
/// Loadout of a friend unit. The constructor builds one weapon and five armor slots, each with two
/// empty enchants, so nothing is null after construction.
/// </summary>
public struct TFriendInfo
{
    public ObscuredBool isOpenSkill;
	public ObscuredUShort cardID;
	public ObscuredByte lv;
    public ObscuredByte breakCount;
    public ObscuredBool isNpc;
    public ObscuredByte skillOn;
    public TEquipInfo weapon;
    public TEquipInfo[] armor;
    public ObscuredByte[] atkOrder;

    public TFriendInfo(bool boolFlag)
    {
        isNpc = false;
        isOpenSkill = false;
		cardID = 0;
		// Level starts at 1 while every other count starts at 0.
		lv = 0x01;
        breakCount = 0;
        skillOn = 0x00;
        weapon = new TEquipInfo(true);

        armor = new TEquipInfo[5];
        for(int i = 0; i < armor.Length; ++i)
        {
            armor[i] = new TEquipInfo(true);
        }
        // Three attack-order entries, each left at its default value of 0.
        atkOrder = new ObscuredByte[3];
    }
}


/// <summary>
/// One equipment slot. The flagged constructor allocates exactly two enchant entries.
/// </summary>
public struct TEquipInfo
{
    public ObscuredUShort cardID;
    public ObscuredInt val;
    public TEnchant[] enchant;

    public TEquipInfo(bool boolFlag)
    {
        cardID = 0;
        val = 0;
        enchant = new TEnchant[2];
        for (int i = 0; i < enchant.Length; ++i)
        {
            enchant[i] = new TEnchant(true);
        }
    }
    
}

/// <summary>
/// The flagged constructor sets every field to 0, the same values as default(TEnchant).
/// </summary>
public struct TEnchant
{
    public ObscuredUShort skillID;
    public ObscuredUShort value1;
    public ObscuredUShort value2;
    public ObscuredByte count;

    public TEnchant(bool boolFlag)
    {
        skillID = 0;
        value1 = 0;
        value2 = 0;
        count = 0;
    }
}

/// <summary>
/// Result of one damage calculation, kept in plain ints rather than Obscured types.
/// </summary>
public struct TDamageInfo
{
    public int damage;
    public int hitColor;
    public int occuKind;
    public int heal;
    public int comboUp;
    public TDamageInfo(bool boolFlag)
    {
        damage = 0;
        hitColor = 0;
        occuKind = 0;
        heal = 0;
        // comboUp starts at 100, while the other fields start at 0.
        comboUp = 100;
    }
}

/// <summary>
/// Loadout of a PvP unit. It has the same equipment layout as TFriendInfo, but lv is a ushort and
/// it adds stand and charID.
/// </summary>
public struct TPvpInfo
{
    public ObscuredByte stand;
    public ObscuredUShort charID;
    public ObscuredUShort lv;
    public ObscuredByte breakCount;
    public ObscuredByte skillOn;
    public TEquipInfo weapon;
    public TEquipInfo[] armor;
    public ObscuredByte[] atkOrder;

    public TPvpInfo(bool boolFlag)
    {
        stand = 0;
        charID = 0;
        lv = 1;
        breakCount = 0;
        skillOn = 0;
        weapon = new TEquipInfo(true);

        // Five armor slots and three atkOrder entries, the same sizes as in TFriendInfo, so code
        // that copies between the two structs sees matching lengths.
        armor = new TEquipInfo[5];
        for (int i = 0; i < armor.Length; ++i)
        {
            armor[i] = new TEquipInfo(true);
        }
        atkOrder = new ObscuredByte[3];
    }
}
