/*
 * Runs the battle's per-frame housekeeping. battleSysUpdate checks connect-battle deadlines
 * against real time, counts down the attack lock and BF timer by Time.deltaTime, and sends idle
 * units that have drifted from their origin back with a dash. uiEndTurn locks the end-turn button
 * and starts CoStandByTurn when no guard blocks it. PauseHitRoutine pauses one unit's controller
 * for a set time, then clears that unit's pauseHit slot.
 */
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR

using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class BattleSys : MonoBehaviour
{
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
   public static void battleSysUpdate()          // 유닛 상태 갱신 (수시로 체크)
   {
      // Each ConnectBattle field below is a deadline in real-time seconds, and 0 or less means
      // none is set. Only mLastChatTime is cleared here, so the other timeout calls repeat on
      // every update while their deadline stays positive and past. Example: mWaitTurnEndTime 120.5
      // and now 121.0 calls waitTurnEndTimeout.
      if (battleMode == EBattle.Connect)
      {
         if (ConnectBattle.mWaitBattleStartTime > 0d)
         {
            double now = GFunction.GetRealTimeTotalSecs();
            if (now > ConnectBattle.mWaitBattleStartTime)
            {
               ConnectBattle.waitBattleSyncStartTimeout();
            }
         }
         if (ConnectBattle.mWaitAtkBuffTime > 0d)
         {
            double now = GFunction.GetRealTimeTotalSecs();
            if (now > ConnectBattle.mWaitAtkBuffTime)
            {
               ConnectBattle.waitAtkBuffTimeout();
            }
         }
         if (ConnectBattle.mWaitTurnEndTime > 0d)
         {
            double now = GFunction.GetRealTimeTotalSecs();
            if (now > ConnectBattle.mWaitTurnEndTime)
            {
               ConnectBattle.waitTurnEndTimeout();
            }
         }
         if (ConnectBattle.mLastChatTime > 0d)
         {
            double now = GFunction.GetRealTimeTotalSecs();
            if (now > ConnectBattle.mLastChatTime)
            {
               ConnectBattle.mLastChatTime = 0d;
            }
         }
      }

      // A negative count means the timer is idle, and -1 on timeout stops further ChkTimeOut
      // calls. Because this comes before the click-pause return, the attack lock keeps counting
      // while paused, unlike the BF timer and unit checks below.
      if (mAtkLockCount >= 0f)
      {
         if (GFunction.ChkTimeOut(ref mAtkLockCount, Time.deltaTime, BattleConst.GLOBAL_ATK_LOCK))
         {
            mAtkLockCount = -1f;
         }
      }

      if (mIsClickPause)
      {
         return;
      }

      if (mBFCount >= 0f)
      {
         if (GFunction.ChkTimeOut(ref mBFCount, Time.deltaTime, BattleConst.BF_MODE_OFF_TIME))
         {
            setBFMode(false);
         }
      }

      // 유닛 상태 점검
      for (byte idx = 0; idx < BattleConst.MAX_PEOPLE_NUM; ++idx)
      {
         // mCharBattleInfo is reached through modelToInfoIdx(idx), while mMecaCtrlDic, mOriginPos
         // and mOriginDepth take idx directly. Any non-zero OneWhoFirstRound skips every unit.
         if (!isCharExist(idx))
         {
            continue;
         }
         if ((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound != 0)
         {
            continue;
         }
         if (mCharBattleInfo[modelToInfoIdx(idx)].countTime < 0f)
         {
            continue;
         }
         // ChkTimeOut runs first, so the countdown advances on every frame that gets here. The
         // unit waits only while time remains and isCharCanAct is true, so a unit that cannot act
         // goes straight on.
         if (!GFunction.ChkTimeOut(ref mCharBattleInfo[modelToInfoIdx(idx)].countTime, Time.deltaTime, BattleConst.ATK_DASH_BACK_TIMEOUT) && isCharCanAct(idx))
         {
            continue;
         }
         // Any animation, movement, flight, attack, dash or skill leaves countTime unchanged, so
         // the unit is checked again next frame.
         if (mMecaCtrlDic[idx].IsPlaying())
         {
            continue;
         }
         if (mMecaCtrlDic[idx].IsOnMove)
         {
            continue;
         }
         if (mMecaCtrlDic[idx].isOnFly)
         {
            continue;
         }
         if (mCharBattleInfo[modelToInfoIdx(idx)].isOnAttack)
         {
            continue;
         }
         if (mCharBattleInfo[modelToInfoIdx(idx)].isOnThreeAtk)
         {
            continue;
         }
         if (mCharBattleInfo[modelToInfoIdx(idx)].isOnDash)
         {
            continue;
         }
         if (mCharBattleInfo[modelToInfoIdx(idx)].isOnFatalSkill)
         {
            continue;
         }
         if (mCharBattleInfo[modelToInfoIdx(idx)].isOnSpecialSkill)
         {
            continue;
         }

         // Only x and y are compared, and either axis being off by more than DIST_ERR_RANGE in
         // either direction triggers the dash back. isOnDash is set first, so later frames skip
         // this unit until the flag is cleared.
         Vector3 pos = mMecaCtrlDic[idx].Position;
         if (Mathf.Abs(pos.x - mOriginPos[idx].x) > BattleConst.DIST_ERR_RANGE
            || Mathf.Abs(pos.y - mOriginPos[idx].y) > BattleConst.DIST_ERR_RANGE)
         {
            mCharBattleInfo[modelToInfoIdx(idx)].isOnDash = true;
            mCharBattleInfo[modelToInfoIdx(idx)].dashTargetIdx = idx;
            mMecaCtrlDic[idx].SkillDashBack(onTimeoutDashBack, mOriginPos[idx], mOriginDepth[idx]);
         }
         // countTime becomes -1 whether or not the unit moved, so each armed countdown gives at
         // most one position check.
         mCharBattleInfo[modelToInfoIdx(idx)].countTime = -1f;
      }
   }


   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
   public static void uiEndTurn()
   {
      // Each guard returns without touching mUiLockButton: a lost battle, a pending attack-buff or
      // turn-end send, isNoMember(false) being true, battle state 0, or an already locked button.
      if (mIsLose)
      {
         return;
      }
      if (ConnectBattle.mIsSendAtkBuff)
      {
         return;
      }
      if ((byte)ConnectBattle.mIsSendTurnEnd != 0)
      {
         return;
      }
      if (isNoMember(false))
      {
         return;
      }
      if ((int)MonoSingleton<UI_Battle>.Inst.BattleState == 0)
      {
         return;
      }
      if (mUiLockButton)
      {
         return;
      }

      // The button lock is set before the coroutine starts, so repeated clicks are ignored until
      // the lock is cleared (the next round's newTurnStart). The round ends once every member has
      // stopped acting (CoStandByTurn).
      mUiLockButton = true;
      CoroutineManager.StartCoroutineEx(CoStandByTurn(), false);
   }

   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
   public static void ShowBattleLog(string logMsg)
   {
      // The null first argument passes no context object to DLog.
      DLog.Log(null, logMsg);
   }

   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
   public static void ShowBattleLogWarning(string logMsg)
   {
      DLog.LogWarn(null, logMsg);
   }

   /// <summary>
   /// Coroutine iterator: idx picks the unit and time is the pause length in seconds. state 0
   /// starts, 1 waits, -1 is finished.
   /// </summary>
   private sealed class PauseHitRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
   {
      internal byte idx;
      internal float time;
      internal int state;
      internal object current;

      object System.Collections.Generic.IEnumerator<object>.Current
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         [System.Diagnostics.DebuggerHiddenAttribute]
         get
         {
            return current;
         }
      }

      object System.Collections.IEnumerator.Current
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         [System.Diagnostics.DebuggerHiddenAttribute]
         get
         {
            return current;
         }
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public bool MoveNext()
      {
         switch (state)
         {
            case 0:
               // state becomes -1 before any return, so an early exit leaves the routine finished.
               // A unit without a controller is never paused.
               state = -1;
               if (!mMecaCtrlDic.ContainsKey(idx))
               {
                  return false;
               }
               mMecaCtrlDic[idx].Pause(false);
               // WaitForSeconds counts scaled game time, so a timeScale of 0 stalls the resume.
               current = new WaitForSeconds(time);
               state = 1;
               return true;
            case 1:
               state = -1;
               // idx must still be in mMecaCtrlDic after the wait, since this step does no
               // ContainsKey check. PauseOff is skipped while isPause is set, but pauseHit is
               // cleared either way.
               if (!mMecaCtrlDic[idx].isPause)
               {
                  mMecaCtrlDic[idx].PauseOff(false);
               }
               mCharBattleInfo[modelToInfoIdx(idx)].pauseHit = null;
               return false;
         }
         return false;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Diagnostics.DebuggerHiddenAttribute]
      public void Dispose()
      {
         // Disposing mid-wait only ends the routine; the unit stays paused and pauseHit stays set.
         state = -1;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Diagnostics.DebuggerHiddenAttribute]
      public void Reset()
      {
         // The routine cannot be rewound; a new instance is needed to pause again.
         throw new System.NotSupportedException();
      }
   }

   private sealed partial class IdListRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
   {
      internal byte idx;
      internal System.Collections.Generic.List<ushort> idList;
      internal byte listIdx;
      internal int state;
      internal object current;

      object System.Collections.Generic.IEnumerator<object>.Current
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         [System.Diagnostics.DebuggerHiddenAttribute]
         get
         {
            return current;
         }
      }

      object System.Collections.IEnumerator.Current
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         [System.Diagnostics.DebuggerHiddenAttribute]
         get
         {
            return current;
         }
      }
   }

   // IdListRoutine's steps stand in no file and nothing starts it: it ends at once.
   private sealed partial class IdListRoutine
   {
      /// <summary>
      /// current is never assigned here, so Current returns whatever was last stored, null by
      /// default.
      /// </summary>
      public bool MoveNext()
      {
         state = -1;
         return false;
      }

      [System.Diagnostics.DebuggerHiddenAttribute]
      public void Dispose()
      {
         state = -1;
      }

      [System.Diagnostics.DebuggerHiddenAttribute]
      public void Reset()
      {
         throw new System.NotSupportedException();
      }
   }
}
