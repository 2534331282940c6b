/*
 * Coroutines that decide what follows once a side has finished acting: wait out pending skill
 * exchanges, model changes and skill bombs, then lose, win, hand off to the connected battle, or
 * load the next wave. checkBattleEnd leads to battleLose, ConnectBattle.sendAttackBuff or waveEnd,
 * and waveEnd leads to nextWave, ConnectBattle.waitForWin or battleWin. Shared static flags
 * (mIsCheckEndTurn, mIsChangeWave) keep a second call from starting while one is already waiting.
 * changeModelSeq runs a model change and then charges its action-power cost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour
{
    public static IEnumerator checkBattleEnd(bool isEnemy)
    {
        // The whole check is skipped while the connected battle's attack-buff phase is running.
        if (ConnectBattle.mIsAtkBuffPhase)
            yield break;

        if (isEnemy)
        {
            ShowBattleLog(

                BattleConst.DEBUG_BATTLELOG_TAG +
                !isAnyMemberActioning(true) +
                "|" +
                !mIsClickPause +
                "|" +
                !mIsCheckEndTurn +
                "|" +
                !mIsChangeWave +
                "|" +
                !BattleHit.mIsMindPhase +
                "|" +
                !BattleHit.mIsBombPhase

                );

            // Any busy state cancels this check outright rather than waiting for it to clear.
            if (isAnyMemberActioning(true)
                || mIsClickPause
                || mIsCheckEndTurn
                || mIsChangeWave
                || BattleHit.mIsMindPhase
                || BattleHit.mIsBombPhase)
            {
                yield break;
            }

            // Raised before the first yield so that another call arriving during the waits below
            // exits at the guard above; it is lowered only after the skill bomb check finishes.
            mIsCheckEndTurn = true;

            // do-while always yields at least one frame, even when no exchange or model change is
            // pending.
            do
            {
                yield return null;
            }
            while (BattleHit.mSkillExchangeCount > 0 || mIsChangeModelPhase);

            yield return BattleHit.checkSkillBomb(true);

            mIsCheckEndTurn = false;

            if (isNoMember(false))
            {
                // The first argument is true only when winKind is 7 and the last wave has been
                // reached, e.g. nowWave 3 with maxWave 3 gives true, while nowWave 2 gives false.
                yield return battleLose(winKind == 7 && !(nowWave < maxWave), false);
            }
            else if (battleMode == EBattle.Connect)
            {
                // In Connect mode the check ends here instead of going through waveEnd.
                ConnectBattle.sendAttackBuff();
            }
            else
            {
                yield return waveEnd();
            }
        }
        else
        {
            ShowBattleLog(

                BattleConst.DEBUG_BATTLELOG_TAG +
                !isAnyMemberActioning(false) +
                "|" +
                !mIsClickPause +
                "|" +
                !mIsCheckEndTurn +
                "|" +
                !mIsChangeWave +
                "|" +
                !BattleHit.mIsMindPhase +
                "|" +
                !BattleHit.mIsBombPhase

                );

            if (isAnyMemberActioning(false)
                || mIsClickPause
                || mIsCheckEndTurn
                || mIsChangeWave
                || BattleHit.mIsMindPhase
                || BattleHit.mIsBombPhase)
            {
                yield break;
            }

            mIsCheckEndTurn = true;

            do
            {
                yield return null;
            }
            while (BattleHit.mSkillExchangeCount > 0 || mIsChangeModelPhase);

            yield return BattleHit.checkSkillBomb(true);

            mIsCheckEndTurn = false;

            yield return battleLose(winKind == 7 && !(nowWave < maxWave), false);
        }
    }

	//=====================================================================================================

    public static IEnumerator waveEnd()
    {
        // With nowWave 2 and maxWave 3 in PvE, this loads wave 3; on wave 3 it falls through to
        // the win paths.
        if (isPveMode && nowWave < maxWave)
        {
            yield return nextWave();
            yield break;
        }

        if (battleMode == EBattle.Connect || battleMode == EBattle.ConnectOut)
        {
            ConnectBattle.waitForWin();
            yield break;
        }

        yield return battleWin();
    }

	//=====================================================================================================

    public static IEnumerator nextWave()
    {
        ShowBattleLog("");

        // Stops a second wave change while one is in progress; the flag is cleared only at the end
        // of this coroutine.
        if (mIsChangeWave)
            yield break;

        ShowBattleLog("");

        mIsChangeWave = true;

        do
        {
            yield return null;
        }
        while (isAnyMemberActioning(false) || isAnyMemberActioning(true) || mIsChangeModelPhase);

        setSystemMask();

        // Walks model slots from MAX_PEOPLE_NUM up to ENEMY_MAX_PEOPLE, clearing the EnemyTeam and
        // mCharBattleInfo entries of each slot that has a controller before removing its model.
        for (byte i = (byte)BattleConst.MAX_PEOPLE_NUM; i < (byte)BattleConst.ENEMY_MAX_PEOPLE; ++i)
        {
            if (mMecaCtrlDic.ContainsKey(i) == false)
                continue;

            EnemyTeam[modelToTeamIdx(i)] = new TCharacter_BattleData(true);
            mCharBattleInfo[modelToInfoIdx(i)] = new TCharBattleInfo(true);
            removeModel(i);
        }

        ShowBattleLog("" + nowWave + "" + maxWave + "");

        AllDashBack();

        do
        {
            yield return null;
        }
        while (isAnyMemberActioning(false) || isAnyMemberActioning(true));

        ShowBattleLog("");

        // The wave counter advances and the turn count restarts only after every member has
        // stopped moving.
        mNowWave++;
        mTurnNum = 0u;

        bool isBoss = showEnemy(nowWave);

        // Runs autoLockEnemy for each slot below MAX_PEOPLE_NUM once the new wave has been shown.
        for (byte i = 0; i < (byte)BattleConst.MAX_PEOPLE_NUM; ++i)
        {
            autoLockEnemy(i, false);
        }

        if (isPveMode)
            MonoSingleton<AudioSys>.Inst.PlayMusic((int)(isBoss == false ? mBattleData.monsterMusic : mBattleData.bossMusic));
        else
            MonoSingleton<AudioSys>.Inst.PlayMusic(16);

        MonoSingleton<UI_Battle>.Inst.BossStateClose();
        MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound = 0;
        MonoSingleton<UI_Battle>.Inst.UIport_WaveControl(isBoss);

        mIsChangeWave = false;
    }

	//=====================================================================================================

    public static IEnumerator changeModelSeq(List<byte> changeModelList, TCharacter_BattleData[] oldBattleTeam, bool isChange)
    {
        yield return startModelChange(changeModelList, oldBattleTeam);

        if (isChange)
        {
            // Passes current action power minus the change cost, e.g. 10 with a cost of 3 gives 7;
            // no cost is charged when isChange is false.
            SetActBar(nowActPower - getChangePowCost());
            checkAllMask();
        }
    }
}
