using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices; // 인라인 컴파일러 제한 방지

public partial class BattleSys : MonoBehaviour
{
	//상대 턴 시작
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void enemyTurnStart()
	{
		// Outside connected battles, an empty side ends the battle as a loss before any turn setup
		// runs.
		if (battleMode != EBattle.Connect && isNoMember(false) == true)
		{
			CoroutineManager.StartCoroutineEx(battleLose(false, false), false);
			return;
		}

		// After a loss only the turn-end message is sent, so no enemy state is reset.
		if (mIsLose)
		{
			ConnectBattle.sendTurnEnd(true);
			return;
		}

		// First enemy turn only resets animation and AI state; buffs, heals and action points are
		// left until later turns.
		if (mIsFirstTurn)
		{
			mIsFirstTurn = false;
			for(byte i = (byte)BattleConst.MAX_PEOPLE_NUM; i < (byte)BattleConst.ENEMY_MAX_PEOPLE; ++i)
			{
				if (isCharExist(i) == false)
					continue;

				mMecaCtrlDic[i].ResetCurAtkAniIdx();
				mMecaCtrlDic[i].modAI.turnReset();
			}
		}
		else
		{
			setSystemMask();

			//상대 턴 시작해요.
			for(byte i = 0; i < (byte)BattleConst.ENEMY_MAX_PEOPLE; ++i)
			{
				if (isCharExist(i) == false)
					continue;

				// Slots at or above MAX_PEOPLE_NUM get the per-turn reset, healer heal and
				// hidden-buff pass; lower slots only have buff durations reduced.
				if (i >= (byte)BattleConst.MAX_PEOPLE_NUM)
				{
					if (isPveMode == true)
						mMecaCtrlDic[i].ResetCurAtkAniIdx();
					mCharBattleInfo[modelToInfoIdx(i)].hasAttack = false;
					mCharBattleInfo[modelToInfoIdx(i)].cdCount = (ushort)0;
					mMecaCtrlDic[i].modAI.turnReset();

					checkHealType(i);
					checkHideBuff(i);
				}

				BattleHit.minusBufState(i, (i >= (byte)BattleConst.MAX_PEOPLE_NUM));
			}

			if (isPveMode == false)
			{
				// On turn 2 of a Class battle the enemy action points are set to twice the
				// recovery rather than added, so leftover points are discarded.
				if (battleMode == EBattle.Class && totalTurnNum == 2u)
					SetEnemyAct(2u * getActPowerRecovery(true));
				else
					SetEnemyAct(enemyActPower + getActPowerRecovery(true));
			}

			// Defence is cleared in a second pass, after buffs and action points have been
			// processed for every slot.
			for(byte i = 0; i < (byte)BattleConst.ENEMY_MAX_PEOPLE; ++i)
			{
				if (isCharExist(i) == false)
					continue;

				if (i >= (byte)BattleConst.MAX_PEOPLE_NUM && mCharBattleInfo[modelToInfoIdx(i)].isDefend == true)
					mCharBattleInfo[modelToInfoIdx(i)].isDefend = false;

				// Transparency is recomputed every turn from whether skill effect 58 is active on
				// the character.
				mMecaCtrlDic[i].Transparent = isSkillEffNow(i, new ushort[] { 58 });
				CoroutineManager.StartCoroutineEx(waitUntilActEnd(i), false);
			}
		}

		BattleMemory.saveTurnStart(false);
		CoroutineManager.StartCoroutineEx(waitUntilTurnEffect(true), false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static IEnumerator waitUntilActEnd(byte idx)
	{
		MonoSingleton<UI_Battle>.Inst.UIport_SetCharState(idx);
		
		// In PvE only the UI state is refreshed; the animation wait below never runs.
		if(isPveMode == true)
			yield break;
		
		mMecaCtrlDic[(byte)idx].ResetCurAtkAniIdx();

		if (MonoSingleton<BasicInfo>.Inst.isNoEffAutoSkill)
		{
			MonoSingleton<UI_Battle>.Inst.skillAni_Control(isOn: true);
			mMecaCtrlDic[idx].ResetCurAtkAniIdx();
		}
		
		//공격 ui, 캐릭 애니 재생
		while(true)
		{
			// Waits at least one frame, then until idle and ready both report playing before the
			// skill step begins.
			yield return CoroutineManager.waitForEndOfFrame;
		
			if(mMecaCtrlDic[idx].modAI.IsIdlePlaying() == true &&
			   mMecaCtrlDic[idx].modAI.IsReadyPlaying() == true)
				break;
		}

		if (mCharBattleInfo[modelToInfoIdx(idx)].isAuto == false)
		{
			while(mMecaCtrlDic[idx].modAI.IsSkillPlaying() == false &&
				mMecaCtrlDic[idx].modAI.IsSkillAniEventAfterWhile(MonoSingleton<BasicInfo>.Inst.isEffSpeedFaster) == false)
				yield return CoroutineManager.waitForEndOfFrame;
		
			mMecaCtrlDic[idx].Turn2Skill();
			while(mMecaCtrlDic[idx].modAI.IsSkillPlaying() == true)
			{
				yield return CoroutineManager.waitForEndOfFrame;
				continue;
			}
		}
		else
		{
			while(mMecaCtrlDic[idx].modAI.IsSkillPlaying() == false)
				yield return CoroutineManager.waitForEndOfFrame;
			
			while (true)
			{
				if (mMecaCtrlDic[idx].modAI.IsAniPlaying() == false &&
				    mMecaCtrlDic[idx].modAI.getProgress() >= 0.93f /*93%면 끝이라고 판단*/)
					break;

				yield return CoroutineManager.waitForEndOfFrame;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static IEnumerator waitUntilTurnEffect(bool isEnemy)
	{
		if (isEnemy == true) 
			MonoSingleton<UI_Battle>.Inst.enemyTurnEffect();
		else 
			MonoSingleton<UI_Battle>.Inst.myTurnEffect();

		// The turn banner must disappear before any character starts acting.
		while(MonoSingleton<UI_Battle>.Inst.eff_TurnStart.gameObject.activeSelf == true)
			yield return CoroutineManager.waitForEndOfFrame;

		// The player's round, once on, runs TurnStartCheckRoutine (BattleSys.Routines.cs: the tutorial's lesson 205 battle steps, the mask
		// refresh, the auto turn's check), which nothing started.
		if (isEnemy == false)
			yield return new TurnStartCheckRoutine { isEnemy = false };

		if (isEnemy == true)
		{
			// The loop runs downward from MAX_PEOPLE_NUM - 1 and stops once i drops below
			// ENEMY_MAX_PEOPLE, so it visits that index range in reverse; the bound is checked
			// before each step.
			for(byte i = (byte)(BattleConst.MAX_PEOPLE_NUM - 1); i >= BattleConst.ENEMY_MAX_PEOPLE; --i)
			{
				if (isCharExist(i) == false)
					continue;

				CoroutineManager.StartCoroutineEx(waitUntilActEnd(i));
			}

			if (isPveMode == false) 
				SetEnemyAct(2u * getActPowerRecovery(true));
			else
				SetEnemyAct(2u);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static void checkHealType(byte idx)
	{
		TBattleCharData battleCharData = getBattleCharData(idx);
		if(battleCharData.occuType != EOccupationType.Healer)
			return;

		// Heal is a whole-percent share of max HP, rounded down: with max HP 1234 and a recovery
		// value of 10, the heal is floor(123.4) = 123.
		int healAmount = Mathf.FloorToInt(getCharMaxHp(idx) * 0.01f * (ushort)BattleConst.HP_HEALER_RECOVERY);

		if(idx < (byte)BattleConst.MAX_PEOPLE_NUM)
			SetMyTeamHPBar(idx, (int)BattleTeam[idx].Hp_Now + healAmount);
		else
			SetEnemyHPBar(idx, (int)EnemyTeam[modelToTeamIdx(idx)].Hp_Now + healAmount);

		MonoSingleton<UI_Battle>.Inst.UIport_DamageNumber_Control(idx, 2, healAmount, 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static void checkHideBuff(byte idx)
	{
		// The hidden buff list is copied first, so checkBufEffect can change the team's list
		// without breaking this loop.
		List<TBuffInfo> buffStates = (idx < BattleConst.MAX_PEOPLE_NUM) ? 
			new List<TBuffInfo>(BattleTeam[idx].hideBuffState) : 
			new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].hideBuffState);
		
		for(int i = 0; i < buffStates.Count ; ++i)
		{
			BattleHit.checkBufEffect(idx, buffStates[i]);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IEnumerator actCheckEndTurn(byte idx)
	{
		//턴시작시 연출 보류 상황일 수 있으니 잠시 넣어 놓음.
		yield return CoroutineManager.waitForEndOfFrame;
		//한 턴에 여러번 계산해도 결과는 같음.
		
		//연출 애니메이션 이펙트 다 끝날때 까지 기다림.
		if (MonoSingleton<BasicInfo>.Inst.isSkillEffecting ||
		    MonoSingleton<BasicInfo>.Inst.isDefenceHitEffecting)
		{
			float waitTime = 0;
			// Wait is capped at 5 seconds in 0.25 second steps, so a stuck effect flag cannot
			// block the turn end.
			while (waitTime < 5.0f)
			{
				if (MonoSingleton<BasicInfo>.Inst.isSkillEffecting == false &&
				    MonoSingleton<BasicInfo>.Inst.isDefenceHitEffecting == false)
					break;
		
				yield return CoroutineManager.waitTF025;
				waitTime += 0.25f;
			}
		}
		
		mCharBattleInfo[modelToInfoIdx(idx)].hasAttack = false;
		//한턴 선택행동 타입 초기화
		mMecaCtrlDic[idx].modAI.turnReset();

		if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			ConnectBattle.sendTurnEnd(false);
			if (MonoSingleton<BasicInfo>.Inst.isNoEffAutoSkill)
			{
				MonoSingleton<UI_Battle>.Inst.skillAni_Control(isOn: false);
				// With automatic skill animation off, the turn ends here and no action points are
				// restored.
				yield break;
			}
		}
		
		if(isPveMode == false)
		{
			for(byte i = BattleConst.ENEMY_MAX_PEOPLE; i < BattleConst.MAX_PEOPLE_NUM; ++i)
			{
				BattleHit.minusBufState(i, (i < BattleConst.MAX_PEOPLE_NUM));
			}
		}
		
		// 전투 시작시 연출을 안할 경우 전체 스턴상태이면 턴이 넘길때 마다 무한 에너지가 발생한다.
		// -> 모두 연출을 끝낸 이후에 에너지 회복 하도록 수정 됨 
		if (totalTurnNum == 2u)
		{
			if(isPveMode == false) 
			{
				uint defenceHeel = 0u;
				for(byte i = (byte)(BattleConst.MAX_PEOPLE_NUM - 1); i >= BattleConst.ENEMY_MAX_PEOPLE; --i)
				{
					if (isCharExist(i) == false)
						continue;
				
					//방어시 회복력 추가
					if (mCharBattleInfo[modelToInfoIdx(i)].isDefend == true)
						defenceHeel += BattleConst.ENEMY_DEFENDER_RECOVERY_RATIO_PVP;
				}
				
				uint heel = getActPowerRecovery(true);
				// Defence bonus multiplies the base recovery: with recovery 3 and two defending
				// slots each adding 1, the total is 2*3 + 3*2 = 12.
				SetEnemyAct(2u * heel + (uint)(heel * defenceHeel));
			}
			else 
			{
				//pve 적은 방어관련 추가에너지 회복 없음
				SetEnemyAct(2u);
			}
		}
		else //방어무시 적용을 위한 처리.. 문제 없어야 함
		{
			if(isPveMode == false) 
			{
				uint defenceAdd = 0u;
				for(byte i = (byte)(BattleConst.MAX_PEOPLE_NUM - 1); i >= BattleConst.ENEMY_MAX_PEOPLE; --i)
				{
					if (isCharExist(i) == false)
						continue;
				
					//방어시 회복력 추가
					if (mCharBattleInfo[modelToInfoIdx(i)].isDefend == true)
						defenceAdd += BattleConst.ENEMY_DEFENDER_RECOVERY_RATIO_PVP;
				}
				
				uint heel = getActPowerRecovery(true);
				SetEnemyAct(enemyActPower + heel + (uint)(heel * defenceAdd));
			}
			else 
			{
				//pve 적은 방어관련 추가에너지 회복 없음
				SetEnemyAct(enemyActPower + getActPowerRecovery(true));
			}
		}

		//죽은애한테 쿨타임 체크
		for(byte i = 0; i < BattleConst.MAX_PEOPLE_NUM; ++i)
		{
			// Cooldown counts are cleared for every slot, dead or alive.
			mCharBattleInfo[modelToInfoIdx(i)].cdCount = 0;
		}

		////	방어 취소 처리
		//방어했던 턴이 끝나도 연출하려면 턴 끝나는 체크후 해야함.
		for(byte i = 0; i < BattleConst.MAX_PEOPLE_NUM; ++i)
		{
			//죽은애는 건너 뜀
			if (isCharExist(i) == false)
				continue;
			
			//방어 중이면 방어 연출 기다려서 턴 넘어가도록..
			if (mCharBattleInfo[modelToInfoIdx(i)].isDefend == true) 
				CoroutineManager.StartCoroutineEx(defendCheckEndTurn());
		}

		//	AI 대상 및 타입 변경			컴퓨터 계산하는 동안 체크
		//행동력 회복 뒤에 계산해야 함.

		// 서버 행동력 조정으로 인해 턴 take 할 수 없을 경우 컨트롤 타입 선택 불가능
		if ((enemyActPower == (uint)BattleConst.ENEMY_TOTAL_ACT_P)
		    && (BattleTeam[idx + BattleConst.ENEMY_MAX_PEOPLE].takenTurn == true)) {
			CoroutineManager.StartCoroutineEx(uiCheckEndTurn(idx));
		}
		else {
			if (isPveMode == false) {
				if (battleMode == EBattle.Connect)
					CoroutineManager.StartCoroutineEx(uiCheckEndTurn(idx));
				else
					mMecaCtrlDic[idx].modAI.CheckNextSkillType();
			}
			else {
				//상대 AI
					CoroutineManager.StartCoroutineEx(aiCheckEndTurn());
			}
		}

		if (idx >= BattleConst.ENEMY_MAX_PEOPLE && idx < BattleConst.MAX_PEOPLE_NUM)
		{
			ConnectBattle.RecvReceipt(idx - BattleConst.ENEMY_MAX_PEOPLE);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static IEnumerator uiCheckEndTurn(byte idx = 0)
	{
		bool isWaitingRecv = false;
		while(true)
		{
			isWaitingRecv = false;
			// Waits while this slot's receipt is still listed in mRecvId, checking once per frame.
			for (int recvCnt = 0; recvCnt < ConnectBattle.mRecvId.Count; ++recvCnt)
			{
				if((int)ConnectBattle.mRecvId[recvCnt] == (idx - BattleConst.ENEMY_MAX_PEOPLE))
				{
					isWaitingRecv = true;
					break;
				}
			}
			if (isWaitingRecv == false)
				break;
			yield return CoroutineManager.waitForEndOfFrame;
		}

		// Only turns 0 and 1 choose the next skill type; later turns switch the character to
		// automatic.
		if (totalTurnNum <= 1u)
			mMecaCtrlDic[idx].modAI.CheckNextSkillType();
		else
			BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].isAuto = true;

		ConnectBattle.RecvReceipt(idx - BattleConst.ENEMY_MAX_PEOPLE);
	}

	//	방어 취소 처리		캐릭 구분하지 않고 그냥 그림 날림..
	[MethodImpl(MethodImplOptions.NoInlining)]
	static IEnumerator defendCheckEndTurn()
	{
		//턴 중인 상황에만
		if(mBattleStep == EBattleStep.Turn)
		{
			// The defend pose of the slot at MAX_PEOPLE_NUM decides when every defender's
			// animation is reset.
			while(mCharBattleInfo[modelToInfoIdx((byte)BattleConst.MAX_PEOPLE_NUM)].isDefend == true)
				yield return CoroutineManager.waitForEndOfFrame;
			
			yield return CoroutineManager.waitForEndOfFrame;
			
			for(byte i = 0; i < BattleConst.MAX_PEOPLE_NUM; i++)
			{
				if (isCharExist(i) == false)
					continue;
				
				if (mCharBattleInfo[modelToInfoIdx(i)].isDefend == true)
				{
					if (isPveMode == false)
						mMecaCtrlDic[i].ResetCurAtkAniIdx();
				}
			}
			
			mCharBattleInfo[modelToInfoIdx((byte)BattleConst.MAX_PEOPLE_NUM)].isDefend = false;
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IEnumerator aiCheckEndTurn()
	{
		bool isNext = false;
		isNext = mMecaCtrlDic[BattleConst.MAX_PEOPLE_NUM].modAI.CheckNextSkillType();
		// The next skill type is chosen before the wait; the animation index is reset only when no
		// next skill was found.
		yield return CoroutineManager.waitTF100;
		if(isNext == false)
			mMecaCtrlDic[BattleConst.MAX_PEOPLE_NUM].ResetCurAtkAniIdx();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IEnumerator noMemberCheckEndTurn(bool isEnemy)
	{
		if(isEnemy == false)
		{
			if (isCharExist(BattleConst.MAX_PEOPLE_NUM) == false)
				yield break;
			
			for(byte i = BattleConst.ENEMY_MAX_PEOPLE; i < BattleConst.MAX_PEOPLE_NUM; ++i)
			{
				if(isCharExist(i) == true)
					break;
				
				//한 명도 없음
				if(i == (BattleConst.MAX_PEOPLE_NUM - 1))
				{
					CoroutineManager.StartCoroutineEx(battleLose(false, false));
					//턴 초기화 후 리턴
					yield break;
				}
			}
		}
		else
		{
			if (isCharExist((byte)BattleConst.ENEMY_MAX_PEOPLE) == false)
				yield break;
			
			for(byte i = 0; i < BattleConst.ENEMY_MAX_PEOPLE; ++i)
			{
				if(isCharExist(i) == true)
					break;
				
				//한 명도 없음
				if(i == (BattleConst.ENEMY_MAX_PEOPLE - 1))
				{
					//턴 초기화 후 리턴
					yield break;
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static bool hasFrontStand(byte idx)
	{
		return hasFrontStand(idx, BattleTeam);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static bool hasFrontStand(byte idx, TCharacter_BattleData[] myTeam)
	{
		// Slots at or above ENEMY_MAX_PEOPLE never count as covered.
		if (idx >= (byte)BattleConst.ENEMY_MAX_PEOPLE)
			return false;
		if (isFrontStand(idx) == true)
			return false;

		if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
		{
			// Front-row partner sits half the team size before this slot, so this assumes back-row
			// slots occupy the upper half of the range below MAX_PEOPLE_NUM.
			int frontIdx = idx - (byte)BattleConst.MAX_PEOPLE_NUM / 2;
			return isCharExist(myTeam[frontIdx]);
		}

		switch(idx)
		{
		// Slots 9, 10 and 11 each list the front slots that cover them; 17, 18 and 20 are covered
		// through those slots in turn.
		case 9:
			return (isCharExist((byte)6) || isCharExist((byte)15) || isCharExist((byte)19));
		case 10:
			return (isCharExist((byte)7) || isCharExist((byte)15) || isCharExist((byte)16) || isCharExist((byte)19));
		case 11:
			return (isCharExist((byte)8) || isCharExist((byte)16) || isCharExist((byte)19));
		case 17:
			return (hasFrontStand((byte)9, myTeam) || hasFrontStand((byte)10, myTeam));
		case 18:
			return (hasFrontStand((byte)10, myTeam) || hasFrontStand((byte)11, myTeam));
		case 20:
			return (hasFrontStand((byte)9, myTeam) || hasFrontStand((byte)10, myTeam) || hasFrontStand((byte)11, myTeam));
		default:
			return false;
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	static byte countRange(byte idx1, byte idx2)
	{
		return countRange(idx1, idx2, BattleTeam, EnemyTeam);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static byte countRange(byte idx1, byte idx2, TCharacter_BattleData[] myTeam, TCharacter_BattleData[] enemyTeam)
	{
		// Any index at or above ENEMY_MAX_PEOPLE is out of range; byte.MaxValue acts as an
		// unreachable distance.
		if (idx1 >= (byte)BattleConst.ENEMY_MAX_PEOPLE ||
			idx2 >= (byte)BattleConst.ENEMY_MAX_PEOPLE)
			return byte.MaxValue;

		// True when both indexes fall on the same side of the MAX_PEOPLE_NUM split.
		bool isSameSide = (idx1 < (byte)BattleConst.MAX_PEOPLE_NUM) == (idx2 < (byte)BattleConst.MAX_PEOPLE_NUM);

		if (isFrontStand(idx1) == true)
		{
			if (isSameSide == true)
				return (isFrontStand(idx2) == true) ? (byte)0 : (byte)1;
			if (isFrontStand(idx2) == true)
				return 1;
			// From the front row, an opposing back-row target costs one extra step only while
			// someone stands in front of it.
			return (hasFrontStand(idx2, myTeam) == true) ? (byte)2 : (byte)1;
		}

		if (isSameSide == true)
			return (isBackStand(idx2) == true) ? (byte)0 : (byte)1;

		if (isFrontStand(idx2) == true)
			return (hasFrontStand(idx1, myTeam) == true) ? (byte)2 : (byte)1;

		// Back row to back row starts at 1, adds one if the attacker is covered and one more if
		// the target is covered, giving a range of 1 to 3.
		byte range = (hasFrontStand(idx1, myTeam) == true) ? (byte)2 : (byte)1;
		if (hasFrontStand(idx2, myTeam) == true)
			++range;
		return range;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static bool isInRange(byte idx)
	{
		//	원래 스킬 타겟은 살아 있을때만 설정 가능했지만 , 이속으로 인한 변경으로 살아 있는 캐릭만 타겟을 지정하지 않기로 함.
		return isInRange(idx, (byte)mCharBattleInfo[modelToInfoIdx(idx)].enemyTargetIdx);
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	static bool isInRange(byte myTeamIdx, byte enemyIdx)
	{
		return isInRange(myTeamIdx, enemyIdx, BattleTeam, EnemyTeam);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static bool isInRange(byte myTeamIdx, byte enemyIdx, TCharacter_BattleData[] myTeam, TCharacter_BattleData[] enemyTeam)
	{
		// No one standing there (gone or fallen) is out of reach, as the auto lock's pick needs.
		byte range = countRange(myTeamIdx, enemyIdx, myTeam, enemyTeam);
		if (range == byte.MaxValue || !isCharExist(enemyIdx))
			return false;

		// Skill effect 60 reaches every row, as in the team setting screens.
		if (isSkillEffNow(myTeamIdx, 60) || isHideSkillEff(myTeamIdx, 60))
			return true;

		ushort weaponID = (myTeamIdx < (byte)BattleConst.MAX_PEOPLE_NUM) ? (ushort)myTeam[myTeamIdx].weaponID : (ushort)enemyTeam[modelToTeamIdx(myTeamIdx)].weaponID;
		// The weapon's attack range counts rows, as on the team screens (UI_Friend.GetRangeValue).
		return range <= (byte)GFunction.GetWeaponData(weaponID).atkRange;
	}

	/// <summary> Whether any opponent is within reach. </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isAnyInDistance(byte idx)
	{
		return isAnyInDistance(idx, BattleTeam, EnemyTeam);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool isAnyInDistance(byte idx, TCharacter_BattleData[] myTeam, TCharacter_BattleData[] enemyTeam)
	{
		// Allies look at the enemy stands, enemies at the ally stands.
		bool isEnemy = idx >= (byte)BattleConst.MAX_PEOPLE_NUM;
		byte begin = isEnemy ? (byte)0 : (byte)BattleConst.MAX_PEOPLE_NUM;
		byte end = isEnemy ? (byte)BattleConst.MAX_PEOPLE_NUM : (byte)BattleConst.ENEMY_MAX_PEOPLE;
		for (byte i = begin; i < end; ++i)
		{
			if (isCharExist(i) && isInRange(idx, i, myTeam, enemyTeam))
				return true;
		}
		return false;
	}

	/// <summary> A turn runs whenever the round is not being prepared (StartPrepare). </summary>
	static EBattleStep mBattleStep
	{
		get
		{
			return (MonoSingleton<UI_Battle>.Inst.BattleState == UI_Battle.BattleControlState.StartPrepare) ? EBattleStep.Ready : EBattleStep.Turn;
		}
	}
}

public enum EBattleStep
{
	Ready,
	Turn
}

/// <summary>
/// Battle presentation state: the settings for skill effects and whether an effect is still
/// playing, which the end of a turn waits for.
/// </summary>
public class BasicInfo : MonoSingleton<BasicInfo>
{
	public bool isNoEffAutoSkill;		// auto skills play without their effect
	public bool isEffSpeedFaster;		// skill effects run faster
	public bool isSkillEffecting;		// a skill effect is playing (UI_Battle.UIport_Switch_SkillEffectCheck)
	public bool isDefenceHitEffecting;	// a defence hit effect is playing
}
