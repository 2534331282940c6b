/*
 * Runs three battle coroutines as hand-written enumerators: one sets a unit idle once it stops,
 * one checks the start of a turn, and one resolves the end of a turn. Each keeps its position in
 * `state`, yields `current` (null or a nested routine from BattleSys or BattleHit), and reads or
 * sets static battle flags on BattleSys, BattleHit and ConnectBattle. CheckEndTurnRoutine raises
 * `BattleSys.mIsCheckEndTurn` while it runs and lowers it in its last step, so a second run
 * started meanwhile returns at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public partial class BattleSys : MonoBehaviour
{
	private sealed partial class SetIdleWhenStillRoutine : IEnumerator, IDisposable, IEnumerator<object>
	{
		/// <summary>
		/// State 0 yields null and moves to 1. State 1 yields null again on every step while the
		/// unit at idx is playing, moving or flying, and calls setCharIdle only on the first step
		/// where all three are false.
		/// </summary>
		public bool MoveNext()
		{
			uint num = (uint)state;
			// Setting -1 before the switch means a throw inside a step leaves the routine
			// finished; each branch that yields writes its next state back.
			state = -1;
			switch (num)
			{
			case 0U:
				break;
			case 1U:
				if (BattleSys.mMecaCtrlDic[idx].IsPlaying() || BattleSys.mMecaCtrlDic[idx].IsOnMove || BattleSys.mMecaCtrlDic[idx].isOnFly)
				{
					break;
				}
				BattleSys.setCharIdle(idx);
				state = -1;
				return false;
			// Covers -1, the value after finishing or Dispose, so a further MoveNext just returns
			// false.
			default:
				return false;
			}
			current = null;
			state = 1;
			return true;
		}

		[DebuggerHidden]
		public void Dispose()
		{
			state = -1;
		}

		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}
	// The fields and Current that SetIdleWhenStillRoutine's MoveNext uses.
	private sealed partial class SetIdleWhenStillRoutine
	{
		internal int state;

		internal object current;

		internal byte idx;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}
	}

	private sealed class TurnStartCheckRoutine : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal bool isEnemy;

		internal int state;

		internal object current;

		internal bool argIsEnemy;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		/// <summary>
		/// Polls one step at a time until BattleState is non-zero, then takes one of three
		/// branches. States 2, 3 and 4 have no case, so the step after yielding a nested routine
		/// falls to default and ends.
		/// </summary>
		public bool MoveNext()
		{
			uint num = (uint)state;
			state = -1;
			switch (num)
			{
			case 0U:
				break;
			case 1U:
				if (MonoSingleton<UI_Battle>.Inst.BattleState == 0)
				{
					break;
				}
				// Enemy side: in PvE it yields aiCheckEndTurn, otherwise defendCheckEndTurn.
				if (isEnemy)
				{
					if (BattleSys.isPveMode)
					{
						current = BattleSys.aiCheckEndTurn();
						state = 2;
						return true;
					}
					current = BattleSys.defendCheckEndTurn();
					state = 3;
					return true;
				}
				if (GData.mIsNovice && !UI_NoviceTeaching.CheckNovice(205, 530001, new object[0]))
				{
					bool noviceStepShown = UI_NoviceTeaching.CheckNovice(205, 205037, new object[0])
						|| UI_NoviceTeaching.CheckNovice(205, 205043, new object[0])
						|| UI_NoviceTeaching.CheckNovice(205, 205048, new object[0])
						|| UI_NoviceTeaching.CheckNovice(205, 205052, new object[0])
						|| UI_NoviceTeaching.CheckNovice(205, 205054, new object[0]);
				}
				// Player side: after checkAllMask, defendCheckEndTurn runs only under isClickAI or
				// Class or Robbery mode; in every other case the routine ends without yielding.
				BattleSys.checkAllMask();
				if (BattleSys.isClickAI || BattleSys.battleMode == EBattle.Class || BattleSys.battleMode == EBattle.Robbery)
				{
					current = BattleSys.defendCheckEndTurn();
					state = 4;
					return true;
				}
				return false;
			default:
				return false;
			}
			current = null;
			state = 1;
			return true;
		}

		[DebuggerHidden]
		public void Dispose()
		{
			state = -1;
		}

		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	private sealed class CheckEndTurnRoutine : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal byte idx;

		internal int state;

		internal object current;

		internal byte argIdx;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		/// <summary>
		/// OneWhoFirstRound picks the path. A value of 1 runs states 1 to 3, which check members
		/// with true and finish with UIport_SetRoundStart(0). Any other value runs states 6 to 9,
		/// which check with false, dash everyone back and finish with UIport_SetRoundStart(1).
		/// </summary>
		public bool MoveNext()
		{
			uint num = (uint)state;
			state = -1;
			switch (num)
			{
			case 0U:
				// Ends at once if a mind, bomb or attack-buff phase is already under way.
				if (BattleHit.mIsMindPhase || BattleHit.mIsBombPhase || ConnectBattle.mIsAtkBuffPhase)
				{
					return false;
				}
				if ((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound == 1)
				{
					BattleSys.ShowBattleLog(string.Concat(new object[]
					{
						idx,
						X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(101034),
						BattleSys.isAllMemberActDone(true, idx),
						X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80),
						!BattleSys.mIsClickPause,
						X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80),
						!BattleSys.mIsCheckEndTurn,
						X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80),
						!BattleSys.mIsChangeWave,
						X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80),
						!BattleHit.mIsMindPhase,
						X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80),
						!BattleHit.mIsBombPhase
					}));
					if (!BattleSys.isAllMemberActDone(true, idx) || BattleSys.mIsClickPause || BattleSys.mIsCheckEndTurn || BattleSys.mIsChangeWave || BattleHit.mIsMindPhase || BattleHit.mIsBombPhase)
					{
						return false;
					}
					// Later calls then return false at the mIsCheckEndTurn check until state 3 or
					// 9 clears it.
					BattleSys.mIsCheckEndTurn = true;
					current = null;
					state = 1;
					return true;
				}
				BattleSys.ShowBattleLog(string.Concat(new object[]
				{
					idx,
					X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(101034),
					BattleSys.isAllMemberActDone(false, idx),
					X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80),
					!BattleSys.mIsClickPause,
					X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80),
					!BattleSys.mIsCheckEndTurn,
					X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80),
					!BattleSys.mIsChangeWave,
					X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80),
					!BattleHit.mIsMindPhase,
					X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(80),
					!BattleHit.mIsBombPhase
				}));
				if (!BattleSys.isAllMemberActDone(false, idx) || BattleSys.mIsClickPause || BattleSys.mIsCheckEndTurn || BattleSys.mIsChangeWave || BattleHit.mIsMindPhase || BattleHit.mIsBombPhase)
				{
					return false;
				}
				BattleSys.mIsCheckEndTurn = true;
				current = null;
				state = 6;
				return true;
			case 1U:
				// Waits a step at a time while skill exchanges are pending or a model change is
				// running.
				if (BattleHit.mSkillExchangeCount > 0 || BattleSys.mIsChangeModelPhase)
				{
					current = null;
					state = 1;
					return true;
				}
				// Mind checks run before bomb checks; each is yielded as a nested routine.
				current = BattleHit.checkSkillMind(false);
				state = 2;
				return true;
			case 2U:
				current = BattleHit.checkSkillBomb(false);
				state = 3;
				return true;
			case 3U:
				// The flag is cleared before the outcome is chosen. Connect mode hands the turn
				// end to ConnectBattle and stops. Otherwise an empty false side loses, an empty
				// true side ends the wave, and only when both sides have members does the next
				// round start.
				BattleSys.mIsCheckEndTurn = false;
				if (BattleSys.battleMode == EBattle.Connect)
				{
					ConnectBattle.sendTurnEnd(true);
					return false;
				}
				if (BattleSys.isNoMember(false))
				{
					// The first argument is true only for winKind 7 on or past the last wave: with
					// maxWave 3, nowWave 3 gives true and nowWave 2 gives false.
					current = BattleSys.battleLose(BattleSys.winKind == 7 && BattleSys.nowWave >= BattleSys.maxWave, false);
					state = 4;
					return true;
				}
				if (BattleSys.isNoMember(true))
				{
					current = BattleSys.waveEnd();
					state = 5;
					return true;
				}
				MonoSingleton<UI_Battle>.Inst.UIport_SetRoundStart(0);
				return false;
			case 6U:
				if (BattleHit.mSkillExchangeCount > 0 || BattleSys.mIsChangeModelPhase)
				{
					current = null;
					state = 6;
					return true;
				}
				// Yields once after AllDashBack so that state 7 starts its polling on the next
				// step.
				BattleSys.AllDashBack();
				current = null;
				state = 7;
				return true;
			case 7U:
				// Polls until no member on either side is still acting.
				if (BattleSys.isAnyMemberActioning(false) || BattleSys.isAnyMemberActioning(true))
				{
					current = null;
					state = 7;
					return true;
				}
				current = BattleHit.checkSkillMind(true);
				state = 8;
				return true;
			case 8U:
				current = BattleHit.checkSkillBomb(true);
				state = 9;
				return true;
			case 9U:
				// Same outcome order as state 3, except that Connect mode sends the attack buff
				// instead of the turn end.
				BattleSys.mIsCheckEndTurn = false;
				BattleSys.ShowBattleLog(idx + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(101060));
				if (BattleSys.battleMode == EBattle.Connect)
				{
					ConnectBattle.sendAttackBuff();
					return false;
				}
				if (BattleSys.isNoMember(false))
				{
					current = BattleSys.battleLose(BattleSys.winKind == 7 && BattleSys.nowWave >= BattleSys.maxWave, false);
					state = 10;
					return true;
				}
				if (BattleSys.isNoMember(true))
				{
					current = BattleSys.waveEnd();
					state = 11;
					return true;
				}
				MonoSingleton<UI_Battle>.Inst.UIport_SetRoundStart(1);
				return false;
			default:
				return false;
			}
		}

		[DebuggerHidden]
		public void Dispose()
		{
			state = -1;
		}

		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	private sealed partial class bj : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal int state;

		internal object current;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}
	}

	// bj's steps stand in no file and nothing starts it: it ends at once.
	private sealed partial class bj
	{
		public bool MoveNext()
		{
			state = -1;
			return false;
		}

		[DebuggerHidden]
		public void Dispose()
		{
			state = -1;
		}

		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}
}
