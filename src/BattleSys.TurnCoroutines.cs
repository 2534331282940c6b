/*
 * These coroutines close out a battle turn. Each one exits early while a mind, bomb or attack-buff
 * phase, a pause, a wave change or another end-of-turn check is running. Otherwise it sets
 * mIsCheckEndTurn as a guard and waits frame by frame until skill exchanges and model changes
 * settle. It then runs the mind skill check and then the bomb skill check, and clears the guard.
 * Connect battles then only send a network message, while other modes resolve a defeat, a wave end
 * or the next round start.
 */
using System.Collections;
using UnityEngine;

public partial class BattleSys : MonoBehaviour
{
	//--------------------------------------------
	// コマンドの処理列挙

	static IEnumerator CoStandByTurn(){
		if(BattleHit.mIsMindPhase || BattleHit.mIsBombPhase || ConnectBattle.mIsAtkBuffPhase)
			yield break;

		if(isNoMember(false) || isNoMember(true))
			yield break;

		if(mIsClickPause || mIsCheckEndTurn || mIsChangeWave)
			yield break;

		if(BattleHit.mIsMindPhase || BattleHit.mIsBombPhase)
			yield break;

		mIsCheckEndTurn = true;

		do{
			yield return null;
		}while(isAnyMemberActioning(false) || isAnyMemberActioning(true) || (byte)BattleHit.mSkillExchangeCount > 0 || mIsChangeModelPhase);

		// Runs only once no member on either side is acting; the following loop waits again for
		// both sides to stop acting.
		AllDashBack();

		do{
			yield return null;
		}while(isAnyMemberActioning(false) || isAnyMemberActioning(true));

		// 精神スキル
		yield return BattleHit.checkSkillMind((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound == 0);

		// 爆発スキル
		yield return BattleHit.checkSkillBomb((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound == 0);

		mIsCheckEndTurn = false;

		BattleSys.ShowBattleLog("プレーヤーフェイズ");

		// Connect battles return before the defeat and wave checks: a nonzero OneWhoFirstRound
		// sends a turn end, and zero sends the attack buff.
		if(battleMode == EBattle.Connect){
			// コネクト対戦の場合のみここをとおる
			if((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound != 0){
				ConnectBattle.sendTurnEnd(true);
			}else{
				ConnectBattle.sendAttackBuff();
			}
			yield break;
		}

		if(isNoMember(false)){
			// The first argument is true only for winKind 7 on the last wave; for example, nowWave
			// 3 with maxWave 3 gives true.
			yield return battleLose(winKind == 7 && !(nowWave < maxWave), false);
		}else if(isNoMember(true)){
			yield return waveEnd();
		}else{
			// OneWhoFirstRound 0 starts round side 1, and any other value starts side 0.
			MonoSingleton<UI_Battle>.Inst.UIport_SetRoundStart((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound != 0 ? 0 : 1);
		}
	}

	static IEnumerator CoCheckTurnEnd(){
		if(BattleHit.mIsMindPhase || BattleHit.mIsBombPhase || ConnectBattle.mIsAtkBuffPhase)
			yield break;

		// With OneWhoFirstRound 1, completion is checked on the true side and false goes to the
		// skill checks; the else branch swaps both sides.
		if((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound == 1){
			if(!isAllMemberActDone(true, 255))
				yield break;

			if(mIsClickPause || mIsCheckEndTurn || mIsChangeWave || BattleHit.mIsMindPhase || BattleHit.mIsBombPhase)
				yield break;

			mIsCheckEndTurn = true;

			do{
				yield return null;
			}while((byte)BattleHit.mSkillExchangeCount > 0 || mIsChangeModelPhase);

			// 精神スキル
			yield return BattleHit.checkSkillMind(false);

			// 爆発スキル
			yield return BattleHit.checkSkillBomb(false);

			mIsCheckEndTurn = false;

			if(battleMode == EBattle.Connect){
				ConnectBattle.sendTurnEnd(true);
				yield break;
			}

			if(isNoMember(false)){
				yield return battleLose(winKind == 7 && !(nowWave < maxWave), false);
			}else if(isNoMember(true)){
				yield return waveEnd();
			}else{
				MonoSingleton<UI_Battle>.Inst.UIport_SetRoundStart(0);
			}
		}else{
			if(!isAllMemberActDone(false, 255))
				yield break;

			if(mIsClickPause || mIsCheckEndTurn || mIsChangeWave || BattleHit.mIsMindPhase || BattleHit.mIsBombPhase)
				yield break;

			mIsCheckEndTurn = true;

			do{
				yield return null;
			}while((byte)BattleHit.mSkillExchangeCount > 0 || mIsChangeModelPhase);

			// 精神スキル
			yield return BattleHit.checkSkillMind(true);

			// 爆発スキル
			yield return BattleHit.checkSkillBomb(true);

			mIsCheckEndTurn = false;

			if(battleMode == EBattle.Connect){
				ConnectBattle.sendAttackBuff();
				yield break;
			}

			if(isNoMember(false)){
				yield return battleLose(winKind == 7 && !(nowWave < maxWave), false);
			}else if(isNoMember(true)){
				yield return waveEnd();
			}else{
				MonoSingleton<UI_Battle>.Inst.UIport_SetRoundStart(1);
			}
		}
	}

	/// <summary>
	/// Does the same as the OneWhoFirstRound 1 branch of CoCheckTurnEnd, but does nothing for any
	/// other value.
	/// </summary>
	IEnumerator CoCheckSecondTurnEnd(){
		if(BattleHit.mIsMindPhase || BattleHit.mIsBombPhase || ConnectBattle.mIsAtkBuffPhase)
			yield break;

		if((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound != 1)
			yield break;

		if(!isAllMemberActDone(true, 255))
			yield break;

		if(mIsClickPause || mIsCheckEndTurn || mIsChangeWave || BattleHit.mIsMindPhase || BattleHit.mIsBombPhase)
			yield break;

		mIsCheckEndTurn = true;

		do{
			yield return null;
		}while((byte)BattleHit.mSkillExchangeCount > 0 || mIsChangeModelPhase);

		// 精神スキル
		yield return BattleHit.checkSkillMind(false);

		// 爆発スキル
		yield return BattleHit.checkSkillBomb(false);

		mIsCheckEndTurn = false;

		if(battleMode == EBattle.Connect){
			ConnectBattle.sendTurnEnd(true);
			yield break;
		}

		if(isNoMember(false)){
			yield return battleLose(winKind == 7 && !(nowWave < maxWave), false);
		}else if(isNoMember(true)){
			yield return waveEnd();
		}else{
			MonoSingleton<UI_Battle>.Inst.UIport_SetRoundStart(0);
		}
	}
}
