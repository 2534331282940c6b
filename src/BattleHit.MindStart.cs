/*
 * Coroutines that sequence a side's attack phases: the opening mind wave, later follow-up waves, a
 * single character's skill attack chain and the bomb phase. Each wave starts its attackers through
 * mindAttackPreSet one per frame. It passes each attacker the opposing members and the teammates
 * not acting in that wave, then polls BattleSys.isAnyMemberActioning until the side is idle. The
 * static flags mIsMindPhase and mIsBombPhase are shared state: the waves clear the mind flag when
 * they finish, and the bomb phase will not start while either flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//行動、命中、効果演出管理クラス
public partial class BattleHit : MonoBehaviour
{
    //攻撃のマインド初回
    private static IEnumerator mindFirstAttack(bool isEnemy, List<byte> existMember)
    {
        byte[] _standS = BattleSys.getMemberList(!isEnemy).ToArray();

        // Picks half the living members, rounded up, for the first wave. For example, 5 members
        // gives 5 / 2.0 = 2.5, which ceils to 3 attackers.
        List<ushort> _mindTarget = BattleSys.randGetTarget(existMember.ToArray(), (ushort)Mathf.CeilToInt(existMember.Count / 2.0f), false);

        List<byte> _remainMember = BattleSys.getMemberList(isEnemy);

        // Takes the picked attackers out of the team list, so each attacker receives only the
        // teammates that are not acting.
        for (byte _i = 0; _i < _mindTarget.Count; _i++)
        {
            if (_remainMember.Contains((byte)_mindTarget[_i]))
            {
                _remainMember.Remove((byte)_mindTarget[_i]);
            }
        }

        for (byte _j = 0; _j < _mindTarget.Count; _j++)
        {
            mindAttackPreSet((byte)_mindTarget[_j], _standS, _remainMember.ToArray());

            // Starts one attacker per frame.
            yield return new WaitForEndOfFrame();
        }

        // Waits at least one frame, then keeps waiting until no member of this side is still
        // acting.
        do
        {
            yield return null;
        }
        while (BattleSys.isAnyMemberActioning(isEnemy));

        // Walks backwards so that removing a member no longer present does not shift entries still
        // to be checked. existMember is the caller's list, so the caller sees the pruning.
        for (int _i = existMember.Count - 1; _i >= 0; _i--)
        {
            if (!BattleSys.isCharExist(existMember[_i]))
            {
                existMember.Remove(existMember[_i]);
            }
        }

        // Rebuilt from the current team so deaths in the first wave are reflected. The survivors
        // who were not picked first are then removed, because they are the second-wave candidates.
        _remainMember = BattleSys.getMemberList(isEnemy);

        for (byte _i = 0; _i < existMember.Count; _i++)
        {
            if (_mindTarget.Contains(existMember[_i]))
            {
                continue;
            }

            if (_remainMember.Contains(existMember[_i]))
            {
                _remainMember.Remove(existMember[_i]);
            }
        }

        for (byte _i = 0; _i < existMember.Count; _i++)
        {
            if (_mindTarget.Contains(existMember[_i]))
            {
                continue;
            }

            // Among the survivors not picked first, only members with skill effect 59 active
            // attack in the second wave, one per frame.
            if (BattleSys.isSkillEffNow(existMember[_i], new ushort[] { 59 }))
            {
                mindAttackPreSet(existMember[_i], _standS, _remainMember.ToArray());

                yield return new WaitForEndOfFrame();
            }
        }

        do
        {
            yield return null;
        }
        while (BattleSys.isAnyMemberActioning(isEnemy));

        // Clearing this flag lets OnBOmbEnd run again.
        mIsMindPhase = false;

        BattleSys.ShowBattleLog("MindPhaseEnd " + isEnemy);
    }
    //スキル攻撃中の追加攻撃
    private static IEnumerator attackAdd(bool isEnemy, List<byte> existMember, List<byte> noMindMember)
    {
        byte[] _standS = BattleSys.getMemberList(!isEnemy).ToArray();

        List<byte> _remainMember = BattleSys.getMemberList(isEnemy);

        // Every existing member not in noMindMember acts, and each of them receives the team list
        // with all of those actors removed.
        for (byte _i = 0; _i < existMember.Count; _i++)
        {
            if (noMindMember.Contains(existMember[_i]))
            {
                continue;
            }

            if (_remainMember.Contains(existMember[_i]))
            {
                _remainMember.Remove(existMember[_i]);
            }
        }

        for (byte _i = 0; _i < existMember.Count; _i++)
        {
            if (noMindMember.Contains(existMember[_i]))
            {
                continue;
            }

            mindAttackPreSet(existMember[_i], _standS, _remainMember.ToArray());

            yield return new WaitForEndOfFrame();
        }

        do
        {
            yield return null;
        }
        while (BattleSys.isAnyMemberActioning(isEnemy));

        mIsMindPhase = false;

        BattleSys.ShowBattleLog("MindPhaseEnd " + isEnemy);
    }

    //攻撃スキルの行動開始。各自独自の移動処理等
    private static IEnumerator skillMindStart(byte idx, byte[] myTeamMember, byte[] enemyMember)
    {
        TSkill _skDat = GFunction.GetSkillData((ushort)BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].skill.skillID);
        // dashPos 1 dashes once here, before the chain starts; values 2 and 3 dash before each
        // attack inside the loop.
        byte _depthCode = (byte)_skDat.dashPos;

        if (_depthCode == 1)
        {
            // Dashes to the centre's x position while keeping the origin y, z and depth. On
            // arrival, the callback idles the character and flips its side.
            BattleSys.mMecaCtrlDic[idx].SkillDashTo((stand) =>
            {
                BattleSys.setCharIdle(stand);
                BattleSys.mMecaCtrlDic[stand].SetFlipSide(true);
            }, new Vector3(BattleSys.mCenterPos.x, BattleSys.mOriginPos[idx].y, BattleSys.mOriginPos[idx].z), BattleSys.mOriginDepth[idx]);
        }

        do
        {
            yield return null;
        }
        while (BattleSys.mMecaCtrlDic[idx].IsPlaying() || BattleSys.mMecaCtrlDic[idx].IsOnMove || BattleSys.mMecaCtrlDic[idx].isOnFly);

        TBattleCharData _charDat = BattleSys.getBattleCharData(idx);
        // A Guard runs the whole attack chain twice; every other type runs it once.
        int _rpt = _charDat.occuType == EOccupationType.Guard ? 2 : 1;

        // Set once before the chain starts and not cleared in this coroutine.
        BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].isOnThreeAtk = true;

        for (int _i = 0; _i < _rpt; _i++)
        {
            // Each pass performs one attack of the chain, and the chain ends when the attack
            // animation index returns to 0.
            do
            {
                BattleSys.deleteFromAtkCmdInfo(idx);
                BattleSys.resetFirstHit(idx);
                BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].hasSetCD = false;

                // The skill is re-read through getAtkID on every pass, so it can differ from the
                // skill that chose the opening dash.
                TSkill _skData = GFunction.GetSkillData((ushort)BattleSys.getAtkID(idx).skillID);

                byte _myX = BattleSys.charSkillPreSet(idx, (ushort)_skData.skillID, myTeamMember, enemyMember);

                // With no target, the character returns to its origin, or ends directly if that
                // dash is not possible. The yield break then ends the whole coroutine, including
                // any remaining Guard repeat.
                if (_myX == BattleConst.STAND_IDX_NULL)
                {
                    BattleSys.mMecaCtrlDic[idx].ResetCurAtkAniIdx();

                    //原点に戻る移動
                    if (!BattleSys.ChkDashable(idx, BattleSys.mOriginPos[idx]))
                    {
                        skillMindEnd(idx);
                    }
                    else
                    {
                        BattleSys.mMecaCtrlDic[idx].SkillDashBack(skillMindEnd, BattleSys.mOriginPos[idx], BattleSys.mOriginDepth[idx]);
                    }

                    yield break;
                }

                BattleSys.ShowBattleLog(idx.ToString() + "_" + BattleSys.mMecaCtrlDic[idx].CurAtkAniIdx);

                BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].isOnAttack = true;

                // The cooldown flag is set only on the final attack of the last repeat, so a
                // Guard's first run never sets it.
                if (BattleSys.isNotNextAtk(idx, BattleSys.mMecaCtrlDic[idx].CurAtkAniIdx) && _i == _rpt - 1)
                {
                    BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].hasSetCD = true;
                }

                if ((byte)_skData.dashPos == 2)
                {
                    BattleSys.DashToFront(idx, _myX, skillMindDashEndBeforeAtk);
                }
                else if ((byte)_skData.dashPos == 3 && BattleSys.ChkDashCenter(idx))
                {
                    BattleSys.DashToCenter(idx, skillMindDashEndBeforeAtk);
                }
                else
                {
                    skillMindDashEndBeforeAtk(idx);
                }

                //対象が攻撃中で無ければ
                do
                {
                    // Waits until isOnAttack, set above, has been cleared and the animation has
                    // stopped before the next attack.
                    yield return null;
                }
                while (BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(idx)].isOnAttack || BattleSys.mMecaCtrlDic[idx].IsPlaying());
            }
            while (BattleSys.mMecaCtrlDic[idx].CurAtkAniIdx != 0);
        }
    }

    //攻撃スキルの爆弾演出
    private static IEnumerator OnBOmbEnd(bool isEnemy)
    {
        // Returns immediately while a mind wave or another bomb phase is running, so at most one
        // bomb phase runs at a time.
        if (mIsMindPhase)
        {
            yield break;
        }

        if (mIsBombPhase)
        {
            yield break;
        }

        BattleSys.ShowBattleLog("BombPhaseEnd " + isEnemy);

        mIsBombPhase = true;

        // Allies use indices 0 up to MAX_PEOPLE_NUM; enemies use MAX_PEOPLE_NUM up to
        // ENEMY_MAX_PEOPLE.
        byte _startIdx = !isEnemy ? (byte)0 : (byte)BattleConst.MAX_PEOPLE_NUM;
        byte _maxIdx = (byte)(!isEnemy ? BattleConst.MAX_PEOPLE_NUM : BattleConst.ENEMY_MAX_PEOPLE);

        for (byte _i = _startIdx; _i < _maxIdx; _i++)
        {
            if (isCharBomb(_i))
            {
                skillBombDash(_i);
            }
        }

        do
        {
            // The bomb flag stays set until neither side has an acting member.
            yield return null;
        }
        while (BattleSys.isAnyMemberActioning(isEnemy) || BattleSys.isAnyMemberActioning(!isEnemy));

        mIsBombPhase = false;
    }
}
