/*
 * Applies one hit from a source unit to a target unit, with units addressed by a byte model index
 * where indices below BattleConst.MAX_PEOPLE_NUM are the player's team and the rest are enemies.
 * playHit decides whether the hit reaction can play, and onDamage uses that result to gate
 * feedback (sound, freeze, effect) and the follow-up coroutines. onDamage always computes damage
 * and updates HP bars, SP, combo and healing. The static phase flags choose which coroutine slot
 * on the target's battle info is stopped and restarted, so a newer hit cancels the coroutine
 * started by an earlier one.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/**
 * 파일 : BattleHit.cs
 * 내용 : 캐릭터 피격에 관련된 함수들.
 */
public partial class BattleHit : MonoBehaviour
{
	// 몰이 가능한 상태 체크
	public static ObscuredBool mIsMindPhase = false;

	// 날림 가능한 상태 체크
	public static ObscuredBool mIsBombPhase = false;

	// 스킬 카운트 체크
	public static ObscuredByte mSkillExchangeCount = 0;

	// [=============]
	// [ Hit Phase 검사 ]
	// [=============]


	// Hit 애니메이션 진입에 대한 제한.
	public static bool playHit(byte idx)
	{
		// 대상이 스킬 연출에 들어가 있을 경우
		ESkillAnimation _skTemp = BattleSys.mMecaCtrlDic[idx].CurrentPlaySkill;

		// A target that is playing a skill, an attack, a dash or a dash-back is not interrupted,
		// and the caller learns this from the false result.
		if (_skTemp == ESkillAnimation.Skill_1)
		{
			return false;
		}

		if (_skTemp == ESkillAnimation.Attack_1)
		{
			return false;
		}

		if (_skTemp == ESkillAnimation.Attack_2)
		{
			return false;
		}

		if (_skTemp == ESkillAnimation.Attack_3)
		{
			return false;
		}

		if (_skTemp == ESkillAnimation.Dash)
		{
			return false;
		}

		if (_skTemp == ESkillAnimation.DashBack)
		{
			return false;
		}

		// Enum arithmetic selects the guard reaction, so that state must sit exactly ten entries
		// after Hit in ESkillAnimation.
		BattleSys.mMecaCtrlDic[idx].Play(
			// Damage or Guard
			ESkillAnimation.Hit + (BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].isDefend ? 10 : 0)
		);
		return true;
	}
	/// <summary>
	/// Calls damageFunc with its final argument set to true to get the damage result. isFatal
	/// suppresses the crystal drop, and freezeTime sets how long the hit pause lasts.
	/// </summary>
	public static void onDamage(
		  byte targetIdx
		, byte sourceIdx
		, int skillID
		, bool isFatal
		, ushort hitSound
		, string hitEffName
		, Vector3 hitEffPos
		, Vector3 hitEffRot
		, float freezeTime = 0)
	{
		// Start
		bool isPlay = playHit(targetIdx);

		// Sound, hit pause and visual effect run only when the reaction animation actually
		// started.
		if (isPlay)
		{
			// 피격 사운드
			BattleSys.playHitSound(targetIdx);

			// 피격 연출 시간 정지
			if (freezeTime > 0)
			{
				// A positive freezeTime pauses both attacker and target for the same time.
				// Otherwise only the target pauses, for a fixed 0.1 seconds.
				BattleSys.pauseHit(sourceIdx, freezeTime);
				BattleSys.pauseHit(targetIdx, freezeTime);
			} else
			{
				BattleSys.pauseHit(targetIdx, 0.1f);
			}

			TWeapon weaponData = GFunction.GetWeaponData(BattleSys.mMecaCtrlDic[sourceIdx].EquipID);

			// Jitters the effect position: X falls in [-25, 25) and Z in [0, 50), with no vertical
			// offset.
			float _random_X = (float)(GData.mRandomSeed.NextDouble() * 50 - 25);
			float _random_Z = (float)(GData.mRandomSeed.NextDouble() * 50);

			// Play Effect
			if (hitEffName != string.Empty)
			{
				// An explicit effect name wins. Otherwise the attacker's weapon effect is used,
				// and with neither, no effect plays.
				EffectManager.PlayEft(hitEffName, BattleSys.mMecaCtrlDic[targetIdx].HitTransform, BattleSys.mMecaCtrlDic[targetIdx].mWorldTransform, BattleSys.mMecaCtrlDic[targetIdx], hitEffPos + new Vector3(_random_X, 0, _random_Z), hitEffRot, Vector3.zero, (targetIdx < BattleConst.MAX_PEOPLE_NUM), BattleSys.mMecaCtrlDic[targetIdx].Position.y, ERenderLayer.HitEff);
			}
			else if (weaponData.effectName != string.Empty)
			{
				EffectManager.PlayEft(weaponData.effectName, BattleSys.mMecaCtrlDic[targetIdx].HitTransform, BattleSys.mMecaCtrlDic[targetIdx].mWorldTransform, BattleSys.mMecaCtrlDic[targetIdx], hitEffPos + new Vector3(_random_X, 0, _random_Z), hitEffRot, Vector3.zero, (targetIdx < BattleConst.MAX_PEOPLE_NUM), BattleSys.mMecaCtrlDic[targetIdx].Position.y, ERenderLayer.HitEff);
			}

			// Sound Play
			if (hitSound > 0)
			{
				// A nonzero hitSound overrides the weapon's own hit sound.
				MonoSingleton<AudioSys>.Inst.PlaySound(hitSound);
			}
			else
			{
				MonoSingleton<AudioSys>.Inst.PlaySound((int)weaponData.hitSound);
			}
		}

		// 데미지 계산
		TDamageInfo damageInfo = damageFunc(skillID, sourceIdx, targetIdx, isFatal, true);

		// PC 가 Enemy 를 공격했을 경우 누적 데미지
		if (sourceIdx < BattleConst.MAX_PEOPLE_NUM && targetIdx >= BattleConst.MAX_PEOPLE_NUM)
		{
			// Only player-on-enemy damage is added to the enemy turn total.
			BattleSys.mEnemyTurnDamageHP += damageInfo.damage;
		}

		// 첫 피격 시 SP 증가
		if (!BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].isFirstHit[sourceIdx])
		{
			// The flag is per target and per attacker, so each attacker grants the target SP only
			// on its first hit.
			BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].isFirstHit[sourceIdx] = true;

			if (targetIdx >= BattleConst.MAX_PEOPLE_NUM)
			{
				BattleSys.SetEnemySkill(targetIdx, BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(targetIdx)].Skill_Now + BattleSys.getSpPlusHit(targetIdx));
			}
			else
			{
				BattleSys.SetMyTeamSkill(targetIdx, BattleSys.BattleTeam[targetIdx].Skill_Now + BattleSys.getSpPlusHit(targetIdx));
			}
		}

		// 격추 동작 중일 경우
		if (BattleSys.mMecaCtrlDic[targetIdx].isOnFly)
		{
			// A target already in the air keeps its flight going instead of dropping.
			BattleSys.mMecaCtrlDic[targetIdx].flyContinue();
		}

		// 콤보 및 코인 드랍
		bool _isCombo = (sourceIdx < BattleConst.MAX_PEOPLE_NUM && targetIdx >= BattleConst.MAX_PEOPLE_NUM)
			|| (!BattleSys.isPveMode && sourceIdx >= BattleConst.MAX_PEOPLE_NUM && targetIdx < BattleConst.MAX_PEOPLE_NUM);
		// Player hits on enemies always count toward the combo. Enemy hits on the player count
		// only outside PvE mode.
		if (_isCombo)
		{
			MonoSingleton<UI_Battle>.Inst.UIport_ComboControl(1, damageInfo.comboUp);

			if (!isFatal)
			{
				// The skill's hitCount is narrowed to a byte before being passed on.
				BattleSys.dropCrystal(targetIdx, sourceIdx, (byte)GFunction.GetSkillData(skillID).hitCount);
			}
		}

		// 대상 Damage 표기
		MonoSingleton<UI_Battle>.Inst.UIport_DamageNumber_Control(targetIdx, damageInfo.hitColor, damageInfo.damage, damageInfo.occuKind);

		// isAlive records whether HP was above zero before the HP bar call, so bombTarget is set
		// only by the hit that moves the target from above zero to zero or below.
		bool isAlive;
		if (targetIdx < BattleConst.MAX_PEOPLE_NUM)
		{
			isAlive = BattleSys.BattleTeam[targetIdx].Hp_Now > 0;

			// HP Bar 갱신
			BattleSys.SetMyTeamHPBar(targetIdx, BattleSys.BattleTeam[targetIdx].Hp_Now - damageInfo.damage);

			// Cancels any coroutine an earlier hit left in the slot the current phase uses, so
			// only one runs per target.
			if (mIsMindPhase || mIsBombPhase)
			{
				CoroutineManager.StopCustomCoroutineEx(BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onMindBombDown);
			}
			else
			{
				CoroutineManager.StopCustomCoroutineEx(BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onHitCheck);
			}

			// Without the hit animation, no follow-up coroutine is started, though the old one has
			// already been stopped.
			if (isPlay)
			{
				if (BattleSys.BattleTeam[targetIdx].Hp_Now > 0)
				{
					// Damage 연출
					if (!mIsMindPhase && !mIsBombPhase)
					{
						// During mind or bomb phases a surviving target gets no hit-check
						// coroutine.
						BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onHitCheck = CoroutineManager.StartCoroutineEx(onHitCheck(targetIdx), false);
					}
				}
				else
				{
					// 이번 피격으로 Hp < 0 상태
					if (isAlive)
					{
						BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].bombTarget = sourceIdx;
					}

					if (mIsMindPhase || mIsBombPhase)
					{
						// The down coroutine is stored in the slot matching the phase, so the next
						// hit's stop call finds it.
						BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onMindBombDown = CoroutineManager.StartCoroutineEx(onDown(targetIdx), false);
					}
					else
					{
						BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onHitCheck = CoroutineManager.StartCoroutineEx(onDown(targetIdx), false);
					}
				}
			}
		}
		else
		{
			// Enemy model indices map to EnemyTeam slots through modelToTeamIdx, while player
			// indices index BattleTeam directly.
			byte charIdx = BattleSys.modelToTeamIdx(targetIdx);
			isAlive = BattleSys.EnemyTeam[charIdx].Hp_Now > 0;

			// HP Bar 갱신
			BattleSys.SetEnemyHPBar(targetIdx, BattleSys.EnemyTeam[charIdx].Hp_Now - damageInfo.damage);

			if (mIsMindPhase || mIsBombPhase)
			{
				CoroutineManager.StopCustomCoroutineEx(BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onMindBombDown);
			}
			else
			{
				CoroutineManager.StopCustomCoroutineEx(BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onHitCheck);
			}

			if (isPlay)
			{
				if (BattleSys.EnemyTeam[charIdx].Hp_Now > 0)
				{
					// Damage 연출
					if (!mIsMindPhase && !mIsBombPhase)
					{
						BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onHitCheck = CoroutineManager.StartCoroutineEx(onHitCheck(targetIdx), false);
					}
				}
				else
				{
					// 이번 피격으로 Hp < 0 상태
					if (isAlive)
					{
						BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].bombTarget = sourceIdx;
					}

					if (mIsMindPhase || mIsBombPhase)
					{
						BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onMindBombDown = CoroutineManager.StartCoroutineEx(onDown(targetIdx), false);
					}
					else
					{
						BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(targetIdx)].onHitCheck = CoroutineManager.StartCoroutineEx(onDown(targetIdx), false);
					}
				}
			}
		}

		// 공격한 대상 HP 회복
		if (damageInfo.heal > 0)
		{
			// Heal numbers appear over the attacker, and its HP bar is raised by the heal amount.
			MonoSingleton<UI_Battle>.Inst.UIport_DamageNumber_Control(sourceIdx, 2, damageInfo.heal, 0);

			if (sourceIdx < BattleConst.MAX_PEOPLE_NUM)
			{
				BattleSys.SetMyTeamHPBar(sourceIdx, BattleSys.BattleTeam[sourceIdx].Hp_Now + damageInfo.heal);
			}
			else
			{
				BattleSys.SetEnemyHPBar(sourceIdx, BattleSys.EnemyTeam[BattleSys.modelToTeamIdx(sourceIdx)].Hp_Now + damageInfo.heal);
			}
		}
	}


}
