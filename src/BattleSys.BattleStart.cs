using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour
{
    /// <summary>
    /// Computes paralysis resistance for fighter idx. An idx below MAX_PEOPLE_NUM selects
    /// BattleTeam, and any other idx is mapped through modelToTeamIdx into EnemyTeam. The result is
    /// always floored and clamped to 0..100.
    /// </summary>
    public static int getCharPalsyResist(byte idx)
    {
        float baseValue;
        float value;
        List<TBuffInfo> aList;
        TBattleCharData data = getBattleCharData(idx);
        // The percentage buffs scale from this base value in the battle char data, not from the
        // current team value. For example, with a base of 40 and buffVal1 of 2500, the step is
        // 2500 * 40 * 0.0001 = 10.
        baseValue = data.palsyResist;
        //타겟 팔시 내성
        value = (idx < BattleConst.MAX_PEOPLE_NUM) ? BattleTeam[idx].palsyResist : EnemyTeam[modelToTeamIdx(idx)].palsyResist;

        // The buff list is copied before it is read, so the loop never walks the live BuffState
        // list directly.
        if (idx < BattleConst.MAX_PEOPLE_NUM)
            aList = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            aList = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        TBuffInfo aTemp;
        for (int i = 0; i < aList.Count; ++i)
        {
            aTemp = aList[i];

            // Only one branch fires per buff entry. Buff 15 also raises shock resistance, and
            // buffs 41, 158 and 208 also affect getCharDisableResist, so a change to any of them
            // belongs in both methods.
            if ((ushort)aTemp.buffID == 13) //마비의 손톱
                value += (ushort)aTemp.buffVal1 * baseValue * 0.0001f; //수치만큼 팔시 내성이 추가된다.
            else if ((ushort)aTemp.buffID == 15) //마비의 부채
                value += (ushort)aTemp.buffVal1 * baseValue * 0.0001f; //수치만큼 팔시 내성이 추가.
            else if ((ushort)aTemp.buffID == 39) //신경이완
                value -= (ushort)aTemp.buffVal1 * baseValue * 0.0001f; //수치만큼 팔시 내성이 감소된다.
            else if ((ushort)aTemp.buffID == 41) //신경견고
                value -= (ushort)aTemp.buffVal1 * baseValue * 0.0001f; //수치만큼 팔시 내성이 감소된다.
            else if ((ushort)aTemp.buffID == 156) //마비의 눈
                value += (ushort)aTemp.buffVal1; //수치만큼 팔시 내성이 추가된다.
            else if ((ushort)aTemp.buffID == 158) //신경의 눈
                value += (ushort)aTemp.buffVal1; //수치만큼 팔시 내성이 추가된다.
            else if ((ushort)aTemp.buffID == 206) //드레인
                value -= (ushort)aTemp.buffVal1; //수치만큼 팔시 내성이 감소된다.
            else if ((ushort)aTemp.buffID == 208) //팔시증가
                value -= (ushort)aTemp.buffVal1; //수치만큼 팔시 내성이 감소된다.
        } //for (int i = 0; i < aList.Count; ++i)

        // The value is floored before clamping, so 99.9 becomes 99, and any negative total returns
        // 0.
        return Mathf.Max(Mathf.Min(Mathf.FloorToInt(value), 100), 0);
    }//public static int getCharPalsyResist(byte idx)

    /// <summary>
    /// This mirrors getCharPalsyResist for shock resistance, with the same team selection, the same
    /// base-scaled and flat buffs, and the same 0..100 clamp.
    /// </summary>
    public static int getCharDisableResist(byte idx)
    {
        float baseValue;
        float value;
        List<TBuffInfo> aList;
        TBattleCharData data = getBattleCharData(idx);
        baseValue = data.disableResist;
        //타겟 감전 내성
        value = (idx < BattleConst.MAX_PEOPLE_NUM) ? BattleTeam[idx].disableResist : EnemyTeam[modelToTeamIdx(idx)].disableResist;

        if (idx < BattleConst.MAX_PEOPLE_NUM)
            aList = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            aList = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        TBuffInfo aTemp;
        for (int i = 0; i < aList.Count; ++i)
        {
            aTemp = aList[i];

            // Buffs 15, 41, 158 and 208 are shared with paralysis resistance, while 14, 40, 157
            // and 207 apply here only.
            if ((ushort)aTemp.buffID == 14) //감전의 갈퀴.
                value += (ushort)aTemp.buffVal1 * baseValue * 0.0001f; //수치만큼 감전 내성이 추가된다.
            else if ((ushort)aTemp.buffID == 15) //마비의 부채
                value += (ushort)aTemp.buffVal1 * baseValue * 0.0001f; //수치만큼 감전 내성이 추가된다.
            else if ((ushort)aTemp.buffID == 40) //신경안정
                value -= (ushort)aTemp.buffVal1 * baseValue * 0.0001f; //수치만큼 감전 내성이 감소된다.
            else if ((ushort)aTemp.buffID == 41) //신경견고
                value -= (ushort)aTemp.buffVal1 * baseValue * 0.0001f; //수치만큼 감전 내성이 감소된다.
            else if ((ushort)aTemp.buffID == 157) //감전의 눈
                value += (ushort)aTemp.buffVal1; //수치만큼 감전 내성이 추가된다.
            else if ((ushort)aTemp.buffID == 158) //신경의 눈
                value += (ushort)aTemp.buffVal1; //수치만큼 감전 내성이 추가된다.
            else if ((ushort)aTemp.buffID == 207) //면역감소
                value -= (ushort)aTemp.buffVal1; //수치만큼 감전 내성이 감소된다.
            else if ((ushort)aTemp.buffID == 208) //팔시증가
                value -= (ushort)aTemp.buffVal1; //수치만큼 감전 내성이 감소된다.
        } //for (int i = 0; i < aList.Count; ++i)

        return Mathf.Max(Mathf.Min(Mathf.FloorToInt(value), 100), 0);
    }//public static int getCharDisableResist(byte idx)

    /// <summary>
    /// Heavy armour is the team value adjusted by buffs 63 and 64. It has a floor of 0 and no upper
    /// cap.
    /// </summary>
    public static int getCharHeavy(byte idx)
    {
        int value;
        List<TBuffInfo> aList;
        //타겟 중장갑 값
        value = (idx < BattleConst.MAX_PEOPLE_NUM) ? BattleTeam[idx].heavy : EnemyTeam[modelToTeamIdx(idx)].heavy;

        if (idx < BattleConst.MAX_PEOPLE_NUM)
            aList = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            aList = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        TBuffInfo aTemp;
        for (int i = 0; i < aList.Count; ++i)
        {
            aTemp = aList[i];

            if ((ushort)aTemp.buffID == 63) //중장갑
                value += (ushort)aTemp.buffVal1; //수치가 추가
            else if ((ushort)aTemp.buffID == 64) //더욱 경량화함
                value -= (ushort)aTemp.buffVal1; //수치만큼 감소
        } //for (int i = 0; i < aList.Count; ++i)

        return Mathf.Max(value, 0);
    }//public static int getCharHeavy(byte idx)

    /// <summary>
    /// Counter damage is the base value adjusted by buffs 24 and 50, then clamped to 0..10000.
    /// </summary>
    public static int getCharDefDamage(byte idx)
    {
        int value;
        List<TBuffInfo> aList;
        //타겟 기본 반격
        value = (idx < BattleConst.MAX_PEOPLE_NUM) ? BattleTeam[idx].defDamage : EnemyTeam[modelToTeamIdx(idx)].defDamage;

        if (idx < BattleConst.MAX_PEOPLE_NUM)
            aList = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            aList = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        TBuffInfo aTemp;
        for (int i = 0; i < aList.Count; ++i)
        {
            aTemp = aList[i];

            if ((ushort)aTemp.buffID == 24) //반격
                value += (ushort)aTemp.buffVal1; //수치만큼 반격 추가
            else if ((ushort)aTemp.buffID == 50) //수동방어 전개
                value -= (ushort)aTemp.buffVal1; //수치만큼 반격 감소
        } //for (int i = 0; i < aList.Count; ++i)

        return Mathf.Max(Mathf.Min(value, 10000), 0);
    }//public static int getCharDefDamage(byte idx)

    /// <summary>
    /// Critical damage is adjusted by buffs 19 and 45.
    /// </summary>
    public static int getCharCriticalDamage(byte idx)
    {
        int value;
        List<TBuffInfo> aList;
        //타겟 치명타 피해증가
        value = (idx < BattleConst.MAX_PEOPLE_NUM) ? (int)BattleTeam[idx].criticalDamage : (int)EnemyTeam[modelToTeamIdx(idx)].criticalDamage;

        if (idx < BattleConst.MAX_PEOPLE_NUM)
            aList = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            aList = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        TBuffInfo aTemp;
        for (int i = 0; i < aList.Count; ++i)
        {
            aTemp = aList[i];

            if ((ushort)aTemp.buffID == 19) //치명타 강화
                value += (ushort)aTemp.buffVal1; //수치만큼 치명타 피해 증가
            else if ((ushort)aTemp.buffID == 45) //적정사거리
                value -= (ushort)aTemp.buffVal1; //수치만큼 치명타 피해 감소
        } //for (int i = 0; i < aList.Count; ++i)

        // The result never drops below 10000, however large the reducing buffs are. For example,
        // 12000 - 5000 returns 10000.
        return Mathf.Max(value, 10000);
    }//public static int getCharCriticalDamage(byte idx)

    /// <summary>
    /// Flying damage follows the same shape as critical damage, with buff 27 raising it and buff 53
    /// lowering it.
    /// </summary>
    public static int getCharFlyDamage(byte idx)
    {
        int value;
        List<TBuffInfo> aList;
        //타겟 비행 내성 관통
        value = (idx < BattleConst.MAX_PEOPLE_NUM) ? (int)BattleTeam[idx].flyDamage : (int)EnemyTeam[modelToTeamIdx(idx)].flyDamage;

        if (idx < BattleConst.MAX_PEOPLE_NUM)
            aList = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            aList = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        TBuffInfo aTemp;
        for (int i = 0; i < aList.Count; ++i)
        {
            aTemp = aList[i];

            if ((ushort)aTemp.buffID == 27)
                value = value + (ushort)aTemp.buffVal1; //수치 만큼 증가
            else if ((ushort)aTemp.buffID == 53)
                value = value - (ushort)aTemp.buffVal1; //수치 만큼 감소
        } //for (int i = 0; i < aList.Count; ++i)

        // As with critical damage, 10000 is the floor and there is no upper cap.
        return Mathf.Max(value, 10000);
    }//public static int getCharFlyDamage(byte idx)

    /// <summary>
    /// Starts a battle. When isRestartBattle() is true, the wave, turns, down time, reborn count
    /// and action power come from BattleMemory. Otherwise they start fresh, with the wave at 1 and
    /// the counters at 0.
    /// </summary>
    public static void BattleStart()
    {
        bool bResult = false;

        ShowBattleLog(Toast.get(eTextCommon.BL_START));

        setBattleBackground();

        mNowWave = (isRestartBattle()) ? BattleMemory.nowWave : 1;
        mTurnNum = (isRestartBattle()) ? BattleMemory.turnNum : 0;
        mTotalTurnNum = (isRestartBattle()) ? BattleMemory.totalTurnNum : 0;

        mMecaCtrlDic.Clear();

        mDownTime = (isRestartBattle()) ? BattleMemory.downTime : (byte)0;
        mRebornCount = (isRestartBattle()) ? BattleMemory.rebornCount : 0;

        mEnemyLossTotalHP = 0;
        mEnemyTurnDamageHP = 0;

        // The connect round, wave and turn markers are reset on every start, including a resumed
        // one.
        ConnectBattle.mLastGetRound = 0;
        ConnectBattle.mLastGetWave = 0;
        ConnectBattle.mLastGetTurn = 0;

        ShowBattleLog(Toast.get(eTextCommon.BL_SEPARATE));

        // A resume restores the team from BattleMemory only when the saved team is non-empty.
        // Otherwise it falls back to a fresh setup with mTeamIdx.
        if (isRestartBattle() && BattleMemory.loadBattleTeam.Count > 0)
        {
            showMyTeamRestart();

            SetActBar(BattleMemory.nowActPower);
        }
        else
        {
            showMyTeam(mTeamIdx);

            // On a fresh start in Class mode, the bar begins at the recovery amount rather than
            // the maximum.
            SetActBar((battleMode == EBattle.Class) ?
                getActPowerRecovery(false) : getMaxActPower(false));
        }

        ShowBattleLog(Toast.get(eTextCommon.BL_SEPARATE));

        bResult = false;

        if (isRestartBattle() && BattleMemory.loadEnemyTeam.Count > 0)
        {
            // The bool returned from the enemy setup chooses between boss and monster music
            // further down.
            bResult = (isPveMode) ?
                showEnemyRestart() : showPvpRestart();

            SetEnemyAct((battleMode == EBattle.Class) ?
                BattleMemory.enemyActPower : getMaxActPower(true));
        }
        else
        {
            bResult = (isPveMode) ?
                showEnemy(nowWave) : showPvp();

            // On a fresh start in Class mode, the enemy begins with 0 action power.
            SetEnemyAct((battleMode == EBattle.Class) ?
                0 : getMaxActPower(true));
        }

        ShowBattleLog(Toast.get(eTextCommon.BL_SEPARATE));

        // UI box and buff refreshes run only after both sides exist, since they read every
        // fighter's state.
        MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_All();
        MonoSingleton<UI_Battle>.Inst.Uiport_UpdateBuffStateAll();

        checkFatalEff();

        checkAllMask();
        setSystemMask();

        if (isPveMode)
            MonoSingleton<AudioSys>.Inst.PlayMusic( (!bResult) ? mBattleData.monsterMusic : mBattleData.bossMusic );
        else
            MonoSingleton<AudioSys>.Inst.PlayMusic(16);

        ShowBattleLog(Toast.get(eTextCommon.BL_SEPARATE));

        // A Connect battle waits on sendBattleSyncStart rather than continuing locally.
        if (battleMode != EBattle.Connect)
            BattleStartContinue();
        else
            ConnectBattle.sendBattleSyncStart();
    }//public static void BattleStart()

    /// <summary> A saved battle of this mode is being resumed from BattleMemory. </summary>
    static bool isRestartBattle()
    {
        return BattleMemory.isSaveBattle(battleMode);
    }
}//public class BattleSys : MonoBehaviour

/// <summary> Battle log texts. </summary>
public enum eTextCommon
{
    BL_START,
    BL_SEPARATE
}

public static class Toast
{
    public static string get(eTextCommon text)
    {
        return text.ToString();
    }
}
