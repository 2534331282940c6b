using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 공격 이벤트 처리 클래스.
/// </summary>
public partial class BattleHit : MonoBehaviour {
    static Predicate<TBuffInfo> acj = delegate(TBuffInfo buff) {
        return buff.buffID == 65;
    };

    /// <summary>
    /// The routine objects of checkSkillMind, mindAll, mindParts, mindAttack and checkSkillBomb:
    /// each runs its routine from the values it was given.
    /// </summary>
    private abstract class HitRoutine : IEnumerator {
        private IEnumerator mRoutine;

        protected abstract IEnumerator Create();

        public object Current {
            get { return (mRoutine != null) ? mRoutine.Current : null; }
        }

        public bool MoveNext() {
            if (mRoutine == null)
                mRoutine = Create();
            return mRoutine.MoveNext();
        }

        public void Reset() {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Charmed members (skill effect 59) of one side attack their own side: all of them through
    /// mindAll, or only the charmed ones through mindParts.
    /// </summary>
    private sealed class ag : HitRoutine {
        public bool isEnemy;
        public bool ado;

        protected override IEnumerator Create() {
            return Run(ado);
        }

        private static IEnumerator Run(bool isEnemy) {
            if (mIsMindPhase || mIsBombPhase)
                yield break;

            List<byte> existMember = new List<byte>();
            List<byte> noMindMember = new List<byte>();
            List<byte> member = BattleSys.getMemberList(isEnemy);
            for (int i = 0; i < member.Count; i++) {
                if (!BattleSys.isCharExist(member[i]))
                    continue;
                existMember.Add(member[i]);
                if (!BattleSys.isSkillEffNow(member[i], new ushort[] { 59 }))
                    noMindMember.Add(member[i]);
            }

            if (noMindMember.Count == existMember.Count)
                yield break;

            mIsMindPhase = true;
            BattleSys.ShowBattleLog("MindPhaseStart " + isEnemy);

            if (noMindMember.Count == 0)
                yield return mindAll(isEnemy, existMember);
            else
                yield return mindParts(isEnemy, existMember, noMindMember);
        }
    }

    private sealed class ah : HitRoutine {
        public bool isEnemy;
        public bool aeb;
        public List<byte> existMember;
        public List<byte> aec;

        protected override IEnumerator Create() {
            return mindFirstAttack(aeb, aec);
        }
    }

    private sealed class ai : HitRoutine {
        public bool isEnemy;
        public bool ael;
        public List<byte> existMember;
        public List<byte> noMindMember;
        public List<byte> aem;
        public List<byte> aen;

        protected override IEnumerator Create() {
            return attackAdd(ael, aem, aen);
        }
    }

    private sealed class aj : HitRoutine {
        public byte idx;
        public byte aex;
        public byte[] myTeamMember;
        public byte[] enemyMember;
        public byte[] aey;
        public byte[] aez;

        protected override IEnumerator Create() {
            return skillMindStart(aex, aey, aez);
        }
    }

    private sealed class ak : HitRoutine {
        public bool isEnemy;
        public bool afj;

        protected override IEnumerator Create() {
            return OnBOmbEnd(afj);
        }
    }
}
