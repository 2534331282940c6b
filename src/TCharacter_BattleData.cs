using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

/// <summary>
/// Battle-time state of one character. Built only through the bool constructor so that AtkOrder and
/// both buff lists start as empty non-null collections; a default struct leaves them null.
/// </summary>
public struct TCharacter_BattleData
{
	public ObscuredInt Index;					// 인덱스
	public ObscuredUShort CardId;				// 캐릭터 카드 인덱스
	public ObscuredUShort weaponID;				// 캐릭터 무기 인덱스
	public ObscuredByte teamIdx;				// 팀 인덱스
	public string MainSpriteName;				// 캐릭터 스프라이트 이름
	public string MainBodySpriteName;			// 본체 스프라이트 이름 - 비너스 대응 변수
	public ObscuredInt Level;					// 레벨

	/// <summary>
	/// 브레이크 수치(강화?)
	/// </summary>
	public ObscuredByte BreakCount;				// 강화수치
	public ObscuredInt Hp_Now;                  // HP 현재
	public ObscuredInt Hp_Max;                  // HP 최대
	public ObscuredInt Skill_Now;               // 스킬게이지 현재
	public ObscuredInt Skill_Max;               // 스킬게이지 최대
	public ObscuredFloat Attack_Cd_Now;         // 공격 CD 현재
	public ObscuredFloat Attack_Cd_Max;         // 공격 CD 최대
	public ObscuredByte[] AtkOrder;				// 액션 커맨드
	public ObscuredInt MainState;               // 메인 스테이트
	public ObscuredBool IsNpc;                  // NPC 여부
	public ObscuredBool IsBoss;					// 보스 여부
	public List<TBuffInfo> BuffState;			// 버프상태
	public ObscuredInt atk;						// 공격력
	public ObscuredInt def;						// 방어력
	public ObscuredInt heal;					// 회복력
	public ObscuredInt critical;				// 크리티컬 수치
	public ObscuredInt fireResist;				// 화 속성 저항도
	public ObscuredInt coldResist;				// 한 속성 저항도
	public ObscuredInt mindResist;				// 광 속성 저항도
	public ObscuredInt fearResist;				// 공포 저항도
	public ObscuredInt palsyResist;				// 마비 저항도
	public ObscuredInt disableResist;			// 무력 저항도
	public ObscuredInt heavy;					// 중압감
	/// <summary>
	/// Starts at 10000 and is kept in the same 10000-based scale as criticalDamage and flyDamage.
	/// </summary>
	public ObscuredInt defDamage;				// 방어적 데미지 - 기본 10000 부터 시작함.
	public ObscuredInt criticalDamage;			// 크리티컬 데미지
	public ObscuredInt flyDamage;				// 비행 타입일 경우 계산 마디값
	public List<TBuffInfo> hideBuffState;		// 버프상태	
	public bool takenTurn;						// acted in this turn

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TCharacter_BattleData(bool boolFlag)
	{
		// Index -1 marks a slot with no character assigned.
		Index = -1;
		CardId = 0;
		weaponID = 0;
		teamIdx = 0;
		MainSpriteName = string.Empty;
		MainBodySpriteName = string.Empty;
		Level = 1;
		BreakCount = 0;
		// Hp_Now and Hp_Max start at 1, not 0, so a fresh record is not at zero HP before real
		// stats are set.
		Hp_Now = 1;
		Hp_Max = 1;
		Skill_Now = 0;
		Skill_Max = 100;
		Attack_Cd_Now =	0f;
		Attack_Cd_Max = 5f;
		// Three action command slots, all zero until filled.
		AtkOrder = new ObscuredByte[3];
		MainState = 0;
		IsNpc = false;
		IsBoss = false;
		BuffState = new List<TBuffInfo>();

		atk = 0;
		def = 0;
		heal = 0;

		critical = 0;

		fireResist = 0;
		coldResist = 0;
		mindResist = 0;
		fearResist = 0;
		palsyResist = 0;
		disableResist = 0;

		heavy = 0;

		// 10000 is the starting value for this group of damage fields, as the defDamage field
		// comment says.
		defDamage = 10000;
		criticalDamage = 10000;
		flyDamage = 10000;

		hideBuffState = new List<TBuffInfo>();
		takenTurn = false;
	}
};
