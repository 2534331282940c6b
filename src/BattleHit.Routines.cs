/*
 * Runs the battle's mind and bomb steps as objects that keep their arguments in fields and start
 * the real iterator only on the first MoveNext. CheckSkillMindRoutine collects the present members
 * of one side and stops if a mind or bomb phase is already running or if none of them is under
 * skill effect 59. Otherwise it sets mIsMindPhase and yields what mindAll or mindParts returns.
 * The other routines pass their arg fields on to mindFirstAttack, attackAdd, skillMindStart or
 * OnBOmbEnd.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 공격 이벤트 처리 클래스.
/// </summary>
public partial class BattleHit : MonoBehaviour {
    /// <summary>
    /// Matches a buff whose buffID is 65; being static, the one delegate is shared by every
    /// BattleHit.
    /// </summary>
    static Predicate<TBuffInfo> isBuff65 = delegate(TBuffInfo buff) {
        return buff.buffID == 65;
    };

    /// <summary>
    /// The routine objects of checkSkillMind, mindAll, mindParts, mindAttack and checkSkillBomb:
    /// each runs its routine from the values it was given.
    /// </summary>
    private abstract class HitRoutine : IEnumerator {
        /// <summary>
        /// Null until the first MoveNext builds it, so Current returns null before the routine has
        /// started.
        /// </summary>
        private IEnumerator mRoutine;

        protected abstract IEnumerator Create();

        public object Current {
            get { return (mRoutine != null) ? mRoutine.Current : null; }
        }

        /// <summary>
        /// The iterator is created lazily, so argument fields assigned after construction are the
        /// ones Create reads.
        /// </summary>
        public bool MoveNext() {
            if (mRoutine == null)
                mRoutine = Create();
            return mRoutine.MoveNext();
        }

        public void Reset() {
            // Once created, the inner iterator is kept and cannot be rewound, so Reset always
            // throws.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Charmed members (skill effect 59) of one side attack their own side: all of them through
    /// mindAll, or only the charmed ones through mindParts.
    /// </summary>
    private sealed class CheckSkillMindRoutine : HitRoutine {
        public bool isEnemy;
        public bool argIsEnemy;

        /// <summary>
        /// Create reads only the arg fields, so a caller must set argIsEnemy before the first
        /// MoveNext.
        /// </summary>
        protected override IEnumerator Create() {
            return Run(argIsEnemy);
        }

        private static IEnumerator Run(bool isEnemy) {
            // Only one mind or bomb phase runs at a time: if either flag is already set, the
            // routine ends without yielding anything.
            if (mIsMindPhase || mIsBombPhase)
                yield break;

            List<byte> existMember = new List<byte>();
            List<byte> noMindMember = new List<byte>();
            // Members that are not present are skipped entirely, so they count neither as charmed
            // nor as free.
            List<byte> member = BattleSys.getMemberList(isEnemy);
            for (int i = 0; i < member.Count; i++) {
                if (!BattleSys.isCharExist(member[i]))
                    continue;
                existMember.Add(member[i]);
                if (!BattleSys.isSkillEffNow(member[i], new ushort[] { 59 }))
                    noMindMember.Add(member[i]);
            }

            // When every present member is free of effect 59, including when no member is present
            // at all (both counts zero), there is nothing to do and the phase flag stays unset.
            if (noMindMember.Count == existMember.Count)
                yield break;

            mIsMindPhase = true;
            BattleSys.ShowBattleLog("MindPhaseStart " + isEnemy);

            // With no free member the whole side is charmed and mindAll is used; otherwise
            // mindParts gets both lists. For example, 4 present members with 1 free one go to
            // mindParts.
            if (noMindMember.Count == 0)
                yield return mindAll(isEnemy, existMember);
            else
                yield return mindParts(isEnemy, existMember, noMindMember);
        }
    }

    private sealed class MindAllRoutine : HitRoutine {
        public bool isEnemy;
        public bool argIsEnemy;
        public List<byte> existMember;
        public List<byte> argExistMember;

        protected override IEnumerator Create() {
            return mindFirstAttack(argIsEnemy, argExistMember);
        }
    }

    private sealed class MindPartsRoutine : HitRoutine {
        public bool isEnemy;
        public bool argIsEnemy;
        public List<byte> existMember;
        public List<byte> noMindMember;
        public List<byte> argExistMember;
        public List<byte> argNoMindMember;

        protected override IEnumerator Create() {
            return attackAdd(argIsEnemy, argExistMember, argNoMindMember);
        }
    }

    private sealed class MindAttackRoutine : HitRoutine {
        public byte idx;
        public byte argIdx;
        public byte[] myTeamMember;
        public byte[] enemyMember;
        public byte[] argMyTeamMember;
        public byte[] argEnemyMember;

        protected override IEnumerator Create() {
            return skillMindStart(argIdx, argMyTeamMember, argEnemyMember);
        }
    }

    private sealed class CheckSkillBombRoutine : HitRoutine {
        public bool isEnemy;
        public bool argIsEnemy;

        protected override IEnumerator Create() {
            return OnBOmbEnd(argIsEnemy);
        }
    }
}
