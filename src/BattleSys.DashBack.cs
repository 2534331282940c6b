/*
 * Returns fighters to their starting spots after a fatal skill, a special skill, a normal attack
 * or a timeout, and runs the combo-based burst mode. Each finish handler sets the fighter idle and
 * clears its skill flag. It then either runs the next queued enemy action in Connect battles or
 * starts actCheckEndTurn. AllDashBack sends every existing fighter home, and WaitDashBackRoutine
 * holds back those still moving, flying or animating until dashBackFunc can run. setBFMode,
 * setBFCountOn and getBFDamageUp share mBFMode, mBFCount and mBFCharNum, read alongside the combo
 * count that UI_Battle reports.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class BattleSys : MonoBehaviour
{
  /// <summary>
  /// Runs when a fighter finishes dashing back from a fatal skill; it restores the background and
  /// idles the fighter before any turn logic runs.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void OnFatalDashBack(byte idx)
  {
    UI_NoviceTeaching.CheckNovice(201, 19, new object[0]);
    BattleSys.BackgroundColorReturn(idx);
    BattleSys.setCharIdle(idx);
    // Enemies (index at or above MAX_PEOPLE_NUM) always get their AI timer reset, players only
    // when their AI is on; short-circuit evaluation means the AI flag is read only for players.
    if ((int) idx >= (int) BattleConst.MAX_PEOPLE_NUM || BattleSys.mMecaCtrlDic[(ObscuredByte) idx].modAI.isAiOn)
      BattleSys.mMecaCtrlDic[(ObscuredByte) idx].modAI.resetTime();
    // The fatal flag is cleared before setBFCountOn scans the same side, so this fighter no longer
    // counts as still busy there.
    BattleSys.mCharBattleInfo[(int) BattleSys.modelToInfoIdx(idx)].isOnFatalSkill = (ObscuredBool) false;
    if ((int) idx < (int) BattleConst.MAX_PEOPLE_NUM && !BattleSys.isNoMember(true))
      BattleSys.checkAllMask(idx);
    if (BattleSys.bfMode)
      BattleSys.setBFCountOn(idx);
    // In Connect battles an enemy with queued actions goes straight to its next action and
    // returns, so actCheckEndTurn is skipped for that enemy.
    if (BattleSys.battleMode == EBattle.Connect && !BattleSys.isNeedRandAct && (int) idx >= (int) BattleConst.MAX_PEOPLE_NUM && ConnectBattle.mEnemyActionQueue[(int) BattleSys.modelToTeamIdx(idx)].Count > 0)
    {
      ConnectBattle.enemyDoNextAction(idx);
      return;
    }
    BattleSys.ShowBattleLog(idx.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1316));
    CoroutineManager.StartCoroutineEx(BattleSys.actCheckEndTurn(idx), false);
  }

  /// <summary>
  /// Same finish path as OnFatalDashBack but for special skills: no novice check, no background
  /// restore and no burst counting.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void OnSpecialDashBack(byte idx)
  {
    BattleSys.setCharIdle(idx);
    if ((int) idx >= (int) BattleConst.MAX_PEOPLE_NUM || BattleSys.mMecaCtrlDic[(ObscuredByte) idx].modAI.isAiOn)
      BattleSys.mMecaCtrlDic[(ObscuredByte) idx].modAI.resetTime();
    BattleSys.mCharBattleInfo[(int) BattleSys.modelToInfoIdx(idx)].isOnSpecialSkill = (ObscuredBool) false;
    if ((int) idx < (int) BattleConst.MAX_PEOPLE_NUM && !BattleSys.isNoMember(true))
      BattleSys.checkAllMask(idx);
    if (BattleSys.battleMode == EBattle.Connect && !BattleSys.isNeedRandAct && (int) idx >= (int) BattleConst.MAX_PEOPLE_NUM && ConnectBattle.mEnemyActionQueue[(int) BattleSys.modelToTeamIdx(idx)].Count > 0)
    {
      ConnectBattle.enemyDoNextAction(idx);
      return;
    }
    BattleSys.ShowBattleLog(idx.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1344));
    CoroutineManager.StartCoroutineEx(BattleSys.actCheckEndTurn(idx), false);
  }

  /// <summary>
  /// Loops over indices 0 up to ENEMY_MAX_PEOPLE, which covers both sides, because enemy indices
  /// start at MAX_PEOPLE_NUM.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AllDashBack()
  {
    for (byte idx = 0; (int) idx < (int) BattleConst.ENEMY_MAX_PEOPLE; ++idx)
    {
      if (!BattleSys.isCharExist(idx))
        continue;
      // The action lock is cleared first so the fighter is free to be moved, whether the dash
      // happens now or after waiting.
      BattleSys.resetActionLock(idx);
      MecanimController ctrl = BattleSys.mMecaCtrlDic[(ObscuredByte) idx];
      if (ctrl.IsOnMove || ctrl.isOnFly || ctrl.IsPlaying())
        CoroutineManager.StartCoroutineEx(BattleSys.waitDashBack(idx), false);
      else
        BattleSys.dashBackFunc(idx);
    }
  }

  /// <summary>
  /// Wraps a hand-built enumerator; argIdx is the value its Run routine reads.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  [DebuggerHidden]
  private static IEnumerator waitDashBack(byte idx)
  {
    WaitDashBackRoutine routine = new WaitDashBackRoutine();
    routine.idx = idx;
    routine.argIdx = idx;
    return (IEnumerator) routine;
  }

  /// <summary>
  /// A fighter within DIST_ERR_RANGE of its origin on both x and y is only set idle, since it is
  /// already home.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void dashBackFunc(byte standIdx)
  {
    Vector3 pos = BattleSys.mMecaCtrlDic[(ObscuredByte) standIdx].Position;
    if ((double) Mathf.Abs(pos.x - BattleSys.mOriginPos[(int) standIdx].x) <= (double) BattleConst.DIST_ERR_RANGE)
    {
      pos = BattleSys.mMecaCtrlDic[(ObscuredByte) standIdx].Position;
      if ((double) Mathf.Abs(pos.y - BattleSys.mOriginPos[(int) standIdx].y) <= (double) BattleConst.DIST_ERR_RANGE)
      {
        BattleSys.setCharIdle(standIdx);
        return;
      }
    }
    BattleSys.mCharBattleInfo[(int) BattleSys.modelToInfoIdx(standIdx)].dashTargetIdx = (ObscuredByte) standIdx;
    pos = BattleSys.mMecaCtrlDic[(ObscuredByte) standIdx].Position;
    bool dashTo;
    // The dash direction is picked from the fighter's side. A player at x=2 with origin x=5
    // satisfies 2 <= 5 and uses SkillDashTo. An enemy uses SkillDashTo when its x is at or beyond
    // its origin x.
    if ((int) standIdx < (int) BattleConst.MAX_PEOPLE_NUM)
      dashTo = (double) pos.x <= (double) BattleSys.mOriginPos[(int) standIdx].x;
    else
      dashTo = (double) pos.x >= (double) BattleSys.mOriginPos[(int) standIdx].x;
    // Both dash calls get setCharIdle as their finish callback, along with the stored origin
    // position and depth.
    if (dashTo)
      BattleSys.mMecaCtrlDic[(ObscuredByte) standIdx].SkillDashTo(new Action<byte>(BattleSys.setCharIdle), (Vector3) BattleSys.mOriginPos[(int) standIdx], BattleSys.mOriginDepth[(int) standIdx]);
    else
      BattleSys.mMecaCtrlDic[(ObscuredByte) standIdx].SkillDashBack(new Action<byte>(BattleSys.setCharIdle), (Vector3) BattleSys.mOriginPos[(int) standIdx], BattleSys.mOriginDepth[(int) standIdx]);
  }

  /// <summary>
  /// Resets the attack animation index before idling, then leaves the rest of the cleanup to the
  /// OnAtkEndReset coroutine.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void OnAtkDashBack(byte idx)
  {
    BattleSys.mMecaCtrlDic[(ObscuredByte) idx].ResetCurAtkAniIdx();
    BattleSys.setCharIdle(idx);
    CoroutineManager.StartCoroutineEx(BattleSys.OnAtkEndReset(idx), false);
    if (GData.mIsNovice)
      UI_NoviceTeaching.CheckNovice(201, 201009, new object[0]);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void onTimeoutDashBack(byte idx)
  {
    // A timed-out dash clears both the attack and dash flags so the fighter is not left marked
    // busy.
    BattleSys.setCharIdle(idx);
    BattleSys.mCharBattleInfo[(int) BattleSys.modelToInfoIdx(idx)].isOnAttack = (ObscuredBool) false;
    BattleSys.mCharBattleInfo[(int) BattleSys.modelToInfoIdx(idx)].isOnDash = (ObscuredBool) false;
    AI modAI = BattleSys.mMecaCtrlDic[(ObscuredByte) idx].modAI;
    // When aiMode is 0 or 1 the handler stops here and does not start the end-turn check.
    if (modAI.aiMode == 1 || modAI.aiMode == 0)
      return;
    BattleSys.ShowBattleLog(idx.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1374));
    CoroutineManager.StartCoroutineEx(BattleSys.actCheckEndTurn(idx), false);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static bool ChkDashCenter(byte idx)
  {
    return BattleSys.ChkDashable(idx, (Vector3) BattleSys.mCenterPos);
  }

  /// <summary>
  /// Returns true when the fighter is farther than DIST_ERR_RANGE from targetPos on either axis.
  /// This is the opposite of the at-home test in dashBackFunc.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static bool ChkDashable(byte idx, Vector3 targetPos)
  {
    float distX = Mathf.Abs(targetPos.x - BattleSys.mMecaCtrlDic[(ObscuredByte) idx].Position.x);
    float distY = Mathf.Abs(targetPos.y - BattleSys.mMecaCtrlDic[(ObscuredByte) idx].Position.y);
    return (double) distX > (double) BattleConst.DIST_ERR_RANGE || (double) distY > (double) BattleConst.DIST_ERR_RANGE;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void setBFMode(bool isOpen)
  {
    // Both branches set mBFCount to -1 and restart the character box max-skill display; closing
    // also sets mBFCharNum to 0 and turns off the rush mode UI.
    if (isOpen)
    {
      BattleSys.mBFMode = (ObscuredBool) true;
      BattleSys.mBFCount = -1f;
      MonoSingleton<UI_Battle>.Inst.UIport_ComboRunChange(false);
      BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1404));
      MonoSingleton<UI_Battle>.Inst.UI_port_CharacterBoxMaxSkillReStart();
    }
    else
    {
      BattleSys.mBFMode = (ObscuredBool) false;
      BattleSys.mBFCount = -1f;
      BattleSys.mBFCharNum = (ObscuredByte) (byte) 0;
      MonoSingleton<UI_Battle>.Inst.UIport_RushModeControl(false, true);
      BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1436));
      MonoSingleton<UI_Battle>.Inst.UI_port_CharacterBoxMaxSkillReStart();
    }
  }

  /// <summary>
  /// Starts the burst count at 0 only if no other fighter on the same side as idx still has
  /// isOnFatalSkill set; otherwise it returns with nothing changed.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void setBFCountOn(byte idx)
  {
    bool isPlayer = (int) idx < (int) BattleConst.MAX_PEOPLE_NUM;
    // Players cover indices 0 up to MAX_PEOPLE_NUM and enemies cover MAX_PEOPLE_NUM up to
    // ENEMY_MAX_PEOPLE, both with the end excluded.
    byte start = isPlayer ? (byte) 0 : (byte) BattleConst.MAX_PEOPLE_NUM;
    byte end = isPlayer ? (byte) BattleConst.MAX_PEOPLE_NUM : (byte) BattleConst.ENEMY_MAX_PEOPLE;
    for (byte i = start; i < end; ++i)
    {
      if ((bool) BattleSys.mCharBattleInfo[(int) BattleSys.modelToInfoIdx(i)].isOnFatalSkill && i != idx)
        return;
    }
    BattleSys.mBFCount = 0.0f;
    MonoSingleton<UI_Battle>.Inst.UIport_ComboRunChange(true);
    BattleSys.ShowBattleLog(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1470));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static bool isBFCanOpen(bool isEnemy, byte expect = 255)
  {
    // Burst can open once the UI combo count reaches FATAL_BURST.
    return (int) MonoSingleton<UI_Battle>.Inst.UIport_ComboCountGet() >= (int) BattleConst.FATAL_BURST;
  }

  /// <summary>
  /// Returns 1 when no characters are counted or the combo is below FATAL_BURST. At FATAL_FEVER or
  /// more it reads FEVER_DAMAGE_UP, and otherwise BURST_DAMAGE_UP, at index charNum-1 capped to the
  /// last entry. For example, charNum 3 with a two-entry table reads index 1.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static float getBFDamageUp()
  {
    int charNum = (int) BattleSys.mBFCharNum;
    if (charNum <= 0)
      return 1f;
    int combo = (int) MonoSingleton<UI_Battle>.Inst.UIport_ComboCountGet();
    if (combo < (int) BattleConst.FATAL_BURST)
      return 1f;
    if (combo >= (int) BattleConst.FATAL_FEVER)
    {
      if (charNum <= BattleConst.FEVER_DAMAGE_UP.Length)
        return (float) BattleConst.FEVER_DAMAGE_UP[charNum - 1];
      return (float) BattleConst.FEVER_DAMAGE_UP[BattleConst.FEVER_DAMAGE_UP.Length - 1];
    }
    if (charNum <= BattleConst.BURST_DAMAGE_UP.Length)
      return (float) BattleConst.BURST_DAMAGE_UP[charNum - 1];
    return (float) BattleConst.BURST_DAMAGE_UP[BattleConst.BURST_DAMAGE_UP.Length - 1];
  }

  /// <summary>
  /// The routine of waitDashBack: the fighter dashes back once it has stopped moving, flying and
  /// playing.
  /// </summary>
  private sealed class WaitDashBackRoutine : IEnumerator
  {
    public byte idx;
    public byte argIdx;
    private IEnumerator mRoutine;

    /// <summary>
    /// Current is null until the first MoveNext creates the inner routine.
    /// </summary>
    public object Current
    {
      get { return mRoutine != null ? mRoutine.Current : null; }
    }

    public bool MoveNext()
    {
      if (mRoutine == null)
        mRoutine = Run(argIdx);
      return mRoutine.MoveNext();
    }

    public void Reset()
    {
      // Resetting is not supported, so a finished wait cannot be restarted.
      throw new NotSupportedException();
    }

    private static IEnumerator Run(byte idx)
    {
      // The do-while yields at least one frame before checking, then keeps waiting while the
      // fighter exists and is moving, flying or playing.
      do
      {
        yield return null;
      }
      while (BattleSys.isCharExist(idx) && (BattleSys.mMecaCtrlDic[(ObscuredByte) idx].IsOnMove || BattleSys.mMecaCtrlDic[(ObscuredByte) idx].isOnFly || BattleSys.mMecaCtrlDic[(ObscuredByte) idx].IsPlaying()));
      // Existence is checked again because the fighter may have been removed while the routine
      // waited.
      if (BattleSys.isCharExist(idx))
        BattleSys.dashBackFunc(idx);
    }
  }
}
