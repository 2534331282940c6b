/*
 * Works out the result of one skill or item hit, and drives a unit's hit, down and heal reactions
 * through coroutines. damageFunc builds a TDamageInfo in a fixed order: base attack against
 * defence, critical, combo, flying, defending, fatal, class affinity, race bonus buffs, then
 * life-drain and proc buffs, and finally floors the numbers. An index below
 * BattleConst.MAX_PEOPLE_NUM is read from BattleTeam, and a higher one is read from EnemyTeam
 * through modelToTeamIdx. The coroutines check rebirth before the unit controller reacts, and
 * checkDownEnd clears onHitCheck once the fall is over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleHit : MonoBehaviour {
    /// <summary>
    /// Rolls random numbers in a fixed order, so inserting or reordering a roll changes later
    /// outcomes. Kinds 1 and 65 need at least three skillPar entries. Kinds 1 and 31 also read
    /// skillPar[3].
    /// </summary>
    public static TDamageInfo damageFunc ( int skillID, byte sourceIdx, byte targetIdx, bool isFatal, bool isTargetOnStage ) {
        //뎀지 계산 프로세스( 계산 후 나온 최종 수치는 TDamageInfo 오브젝트에 저장된다 )

        float dmg = 0.0f, heal = 0.0f;
        TDamageInfo damageInfo = new TDamageInfo( true ); //<데미지 관련 정보를 담은 오브젝트
        // 1 is the plain hit colour. It is later changed to 3 on a critical, or to 4 or 5 on a
        // flying target.
        damageInfo.hitColor = 1;
        int atk = 0, def = 0;             //<공격자 ATK, 방어자 DEF 값
        float defRate = 0.0f;

        ushort skillKindID = 0;
        ObscuredUShort[] skillPar = { };

        // Items are looked up by skillID in the item table instead of the skill table.
        if ( sourceIdx != BattleConst.STAND_IDX_ITEM ) {
            TSkill skillDB = GFunction.GetSkillData( skillID );
            skillKindID = (ushort)skillDB.skillEffID;
            skillPar = skillDB.skillPar;
        }
        else {
            TItem itemDB = GFunction.GetItemData( skillID );
            skillKindID = (ushort)itemDB.skillEffID;
            skillPar = itemDB.skillPar;
        }

        //---공격/방어 구하기---
        if ( skillKindID == 1 || skillKindID == 65 ) {
            if ( sourceIdx == BattleConst.STAND_IDX_ITEM ) { //아이템일시
                atk = 0;
            }
            else {
                atk = BattleSys.getCharAtk( sourceIdx );
            }
            // The +1 lets skillPar[1] itself be drawn when Next excludes its upper bound. An
            // item's attack is only this random part.
            atk += GData.mRandomSeed.Next( (ushort)skillPar[ 0 ], (ushort)skillPar[ 1 ] + 1 );

            def = 0;
            if ( isTargetOnStage ) {
                def = BattleSys.getCharDef( targetIdx );
            }
            else {
                // A target that is not on stage is a support member at targetIdx minus
                // MAX_PEOPLE_NUM, and its defence is computed from level, rarity and break count.
                TBattleCharData targetCharData = GFunction.GetBattleCharData( (ushort)BattleSys.SupTeam[ targetIdx - BattleConst.MAX_PEOPLE_NUM ].CardId );

                //------방어력 구하기----
                def = (int)GFunction.GetCharDef( targetCharData.def, (int)BattleSys.SupTeam[ targetIdx - BattleConst.MAX_PEOPLE_NUM ].Level, (byte)targetCharData.rareVal, (byte)BattleSys.SupTeam[ targetIdx - BattleConst.MAX_PEOPLE_NUM ].BreakCount );
            }

            // Example: def 300 against a level 30 attacker gives 300 / (300 + 150 + 150) = 0.5.
            // The rate stays below 1 and rises with def.
            defRate = def / ( (float)def + (float)( BattleSys.getCharLv( sourceIdx ) * 5 ) + 150f );
            // skillPar[2] is a percentage. For example, atk 1000, skillPar[2] 150 and defRate 0.5
            // give 1000 × 1.5 × 0.5 = 750.
            dmg = atk * ( (ushort)skillPar[ 2 ] * 0.01f ) * ( 1f - defRate );

            //---크리티컬---
            int critical = 0;
            if ( sourceIdx != BattleConst.STAND_IDX_ITEM ) {
                critical = BattleSys.getCharCritical( sourceIdx );
            }
            // critical is out of 10000, so 2500 is a 25% chance. For an item, critical stays 0 and
            // no critical can occur.
            if ( GData.mRandomSeed.Next( 0, 10000 ) < critical ) {
                damageInfo.hitColor = 3;
                // Critical damage is also in ten-thousandths: 15000 multiplies damage by 1.5.
                dmg *= BattleSys.getCharCriticalDamage( sourceIdx ) * 0.0001f;
            }
        }
        else if ( skillKindID == 31 ) {
            // Kind 31 takes a flat random value with no attack, defence or critical.
            dmg = GData.mRandomSeed.Next( (ushort)skillPar[ 0 ], (ushort)skillPar[ 1 ] + 1 );
        }

        if ( isTargetOnStage ) {
            //---콤보보정---
            int comMod = MonoSingleton<UI_Battle>.Inst.UIport_ComboCountGet();

            // Fever is tested first, so when both thresholds are reached only its multiplier
            // applies. comboUp keeps the multiplier as a percentage, so 1.5 is stored as 150.
            if ( comMod >= BattleConst.COMBO_FEVER ) {
                damageInfo.comboUp = (int)( (float)BattleConst.COMBO_FEVER_UP * 100f );
                dmg *= (float)BattleConst.COMBO_FEVER_UP;
            }
            else if ( comMod >= BattleConst.COMBO_BURST ) {
                damageInfo.comboUp = (int)( (float)BattleConst.COMBO_BURST_UP * 100f );
                dmg *= (float)BattleConst.COMBO_BURST_UP;
            }

            //---비행---
            if ( BattleSys.mMecaCtrlDic[ targetIdx ].isOnFly == true ) {
                // While effect 62 is active or hidden on the target, the flying bonus and its
                // colour change are skipped.
                if ( BattleSys.isSkillEffNow( targetIdx, new ushort[] { 62 } ) == false && BattleSys.isHideSkillEff( targetIdx, new ushort[] { 62 } ) == false ) {
                    if ( damageInfo.hitColor == 3 ) {
                        damageInfo.hitColor = 5;
                    }
                    else {
                        damageInfo.hitColor = 4;
                    }
                    dmg *= BattleSys.getCharFlyDamage( sourceIdx ) * 0.0001f;
                }
            }

            //---방어중---
            if ( (bool)BattleSys.mCharBattleInfo[ BattleSys.modelToInfoIdx( targetIdx ) ].isDefend == true ) {
                // Example: a defend value of 3000 leaves 1 − 0.3 = 70% of the damage.
                dmg *= 1f - BattleSys.getCharDefDamage( targetIdx ) * 0.0001f;
            }

            //---버티기---
            if ( isFatal == true ) {
                if ( skillKindID == 1 || skillKindID == 31 ) {
                    // Only kinds 1 and 31 take the attacker's bfDamageUp multiplier on a fatal
                    // hit, and only when the target is on stage.
                    dmg *= (float)BattleSys.mCharBattleInfo[ BattleSys.modelToInfoIdx( sourceIdx ) ].bfDamageUp;
                }
            }
        }

        if ( sourceIdx != BattleConst.STAND_IDX_ITEM ) {
            List<TBuffInfo> sorceBuffList = new List<TBuffInfo>();

            //---속성 상성---
            byte atkOccu = BattleSys.getAtkOccuType( sourceIdx );
            TBattleCharData targetCharData = BattleSys.getBattleCharData( targetIdx );
            byte defOccu = (byte)targetCharData.occuType;

            // Advantage runs in a cycle of 1 over 3, 3 over 4, 4 over 2 and 2 over 1. The reverse
            // pairs get OCCU_DAMAGE_DOWN, and any other pair keeps occuKind and damage unchanged.
            if ( ( atkOccu == 1 && defOccu == 3 ) || ( atkOccu == 3 && defOccu == 4 ) ||
                 ( atkOccu == 4 && defOccu == 2 ) || ( atkOccu == 2 && defOccu == 1 ) ) {
                damageInfo.occuKind = 2;
                dmg *= (float)BattleConst.OCCU_DAMAGE_UP;
            }
            else if ( ( atkOccu == 3 && defOccu == 1 ) || ( atkOccu == 4 && defOccu == 3 ) ||
                      ( atkOccu == 2 && defOccu == 4 ) || ( atkOccu == 1 && defOccu == 2 ) ) {
                damageInfo.occuKind = 1;
                dmg *= (float)BattleConst.OCCU_DAMAGE_DOWN;
            }

            //---종족 특효 (버프)---
            if ( sourceIdx < BattleConst.MAX_PEOPLE_NUM ) {
                sorceBuffList = BattleSys.BattleTeam[ sourceIdx ].BuffState.FindAll( x => x.buffID == 21 );
            }
            else {
                sorceBuffList = BattleSys.EnemyTeam[ BattleSys.modelToTeamIdx( sourceIdx ) ].BuffState.FindAll( x => x.buffID == 21 );
            }

            for ( int j_Loop = 0; j_Loop < sorceBuffList.Count; j_Loop++ ) {
                if ( (byte)targetCharData.race == (ushort)sorceBuffList[ j_Loop ].buffVal2 ) {
                    // Each matching buff compounds on the running damage, so two buffs of 1000
                    // give 1.1 × 1.1 = 1.21 times.
                    dmg = dmg + dmg * (ushort)sorceBuffList[ j_Loop ].buffVal1 * 0.0001f;
                }
            }

            //---종족 특효 (히든 버프)---
            if ( sourceIdx < BattleConst.MAX_PEOPLE_NUM ) {
                sorceBuffList = BattleSys.BattleTeam[ sourceIdx ].hideBuffState.FindAll( x => x.buffID == 21 );
            }
            else {
                sorceBuffList = BattleSys.EnemyTeam[ BattleSys.modelToTeamIdx( sourceIdx ) ].hideBuffState.FindAll( x => x.buffID == 21 );
            }

            for ( int j_Loop = 0; j_Loop < sorceBuffList.Count; j_Loop++ ) {
                if ( (byte)targetCharData.race == (ushort)sorceBuffList[ j_Loop ].buffVal2 ) {
                    dmg = dmg + dmg * (ushort)sorceBuffList[ j_Loop ].buffVal1 * 0.0001f;
                }
            }

            //---흡혈---
            if ( skillKindID == 1 || skillKindID == 31 ) {
                // The drain uses the damage after every multiplier above, with skillPar[3] as a
                // percentage of it.
                heal += dmg * (ushort)skillPar[ 3 ] * 0.01f;
            }

            //---특수 효과 (버프)---
            if ( sourceIdx < BattleConst.MAX_PEOPLE_NUM ) {
                // The loop walks a copy, so the list being iterated stays fixed even if the team's
                // BuffState changes while onBuff runs.
                sorceBuffList = new List<TBuffInfo>( BattleSys.BattleTeam[ sourceIdx ].BuffState );
            }
            else {
                sorceBuffList = new List<TBuffInfo>( BattleSys.EnemyTeam[ BattleSys.modelToTeamIdx( sourceIdx ) ].BuffState );
            }

            for ( int j_Loop = 0; j_Loop < sorceBuffList.Count; j_Loop++ ) {
                ushort buffID = (ushort)sorceBuffList[ j_Loop ].buffID;

                if ( buffID == 70 ) {
                    // buffVal1 is a percent chance. On success, the skill named by buffVal2 is
                    // applied to the target only when its effect counts as a buff skill.
                    if ( GData.mRandomSeed.Next( 0, 100 ) < (ushort)sorceBuffList[ j_Loop ].buffVal1 ) {
                        TSkill buffSkill = GFunction.GetSkillData( (ushort)sorceBuffList[ j_Loop ].buffVal2 );
                        if ( BattleSys.isBuffSkill( (ushort)buffSkill.skillEffID ) ) {
                            onBuff( (ushort)sorceBuffList[ j_Loop ].buffVal2, sourceIdx, targetIdx, true, 0 );
                        }
                    }
                }
                else if ( buffID == 93 ) {
                    if ( skillKindID == 1 || skillKindID == 31 ) {
                        // Unlike skillPar[3], buffVal1 here is in ten-thousandths of the damage.
                        heal = heal + dmg * (ushort)sorceBuffList[ j_Loop ].buffVal1 * 0.0001f;
                    }
                }
            }

            //---특수 효과 (히든 버프)---
            if ( sourceIdx < BattleConst.MAX_PEOPLE_NUM ) {
                sorceBuffList = new List<TBuffInfo>( BattleSys.BattleTeam[ sourceIdx ].hideBuffState );
            }
            else {
                sorceBuffList = new List<TBuffInfo>( BattleSys.EnemyTeam[ BattleSys.modelToTeamIdx( sourceIdx ) ].hideBuffState );
            }

            for ( int j_Loop = 0; j_Loop < sorceBuffList.Count; j_Loop++ ) {
                ushort buffID = (ushort)sorceBuffList[ j_Loop ].buffID;

                if ( buffID == 70 ) {
                    if ( GData.mRandomSeed.Next( 0, 100 ) < (ushort)sorceBuffList[ j_Loop ].buffVal1 ) {
                        TSkill buffSkill = GFunction.GetSkillData( (ushort)sorceBuffList[ j_Loop ].buffVal2 );
                        if ( BattleSys.isBuffSkill( (ushort)buffSkill.skillEffID ) ) {
                            onBuff( (ushort)sorceBuffList[ j_Loop ].buffVal2, sourceIdx, targetIdx, true, 0 );
                        }
                    }
                }
                else if ( buffID == 93 ) {
                    if ( skillKindID == 1 || skillKindID == 31 ) {
                        heal = heal + dmg * (ushort)sorceBuffList[ j_Loop ].buffVal1 * 0.0001f;
                    }
                }
            }
        }

        if ( skillKindID == 65 ) {
            // Kind 65 never heals, even though drain buffs may have added to heal above. A heal
            // from an item source also stays 0, since heal is only added in the non-item branch.
            heal = 0f;
        }

        damageInfo.heal = Mathf.Max( 0, Mathf.FloorToInt( heal ) );
        // Every hit deals at least 1, including kinds that leave dmg at 0.
        damageInfo.damage = Mathf.Max( 1, Mathf.FloorToInt( dmg ) ); //< Mathf.FloorToInt 소숫점 밑을 버림

        return damageInfo;
    }




    public static IEnumerator onHitCheck ( byte idx ) {
        // Rebirth is started before the controller reacts, as long as the unit has rebirths left.
        if ( BattleSys.mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].remainRebirth > 0 ) { //남은 부활
            BattleSys.setCharReborn( idx ); //부활
        }

        // Waiting one frame makes the controller's onHit run on the next frame, after any rebirth
        // set above.
        yield return null;

        BattleSys.mMecaCtrlDic[ idx ].onHit( idx );
    }

    public static IEnumerator onDown ( byte idx ) {
        if ( BattleSys.mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].remainRebirth > 0 ) { //남은 부활
            BattleSys.setCharReborn( idx ); //부활
        }

        yield return null;

        // Follows the same sequence as onHitCheck, but ends with the controller's down handling.
        BattleSys.mMecaCtrlDic[ idx ].onDown( idx );
    }

    /// <summary>
    /// Coroutine: the unit falls once no attack aimed at it is still running. A fallen enemy may
    /// split into a new one (checkSplit); otherwise it shows its drop. onHitCheck is cleared for
    /// idx, and the battle end is checked once the unit's side has no member left.
    /// </summary>
    internal static IEnumerator checkDownEnd ( byte idx ) {
        // The unit stays up while attacks on it are still counted, or while it is flying, and is
        // re-checked every frame.
        do {
            yield return null;
        }
        while ( BattleSys.getDownWaitCount( idx ) > 0 || BattleSys.mMecaCtrlDic[ idx ].isOnFly );

        if ( idx >= BattleConst.MAX_PEOPLE_NUM ) {
            checkSplit( idx );
            // If the split left a unit at this index, only onHitCheck is cleared and the down
            // sequence is abandoned.
            if ( BattleSys.isCharExist( idx ) ) {
                BattleSys.mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].onHitCheck = null;
                yield break;
            }
        }

        // isOnDown stays true until the Down animation finishes below.
        BattleSys.mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].isOnDown = true;
        BattleSys.playDieSound( idx );
        closeAllStatusEffect( idx );
        BattleSys.mMecaCtrlDic[ idx ].Play( ESkillAnimation.Down );
        BattleSys.mMecaCtrlDic[ idx ].boxColliderSwitch = false;

        if ( idx < BattleConst.MAX_PEOPLE_NUM ) {
            MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_One( idx );
        }
        else {
            MonoSingleton<UI_Battle>.Inst.UIport_EnemyHpBarRemove_One( idx );
            // The drop box is shown only for the enemy chosen as mDropIdx, with mPrize as its
            // content.
            if ( BattleSys.mDropIdx == idx ) {
                MonoSingleton<UI_Battle>.Inst.UIport_DropItemBox( idx, (byte)BattleSys.mPrize );
            }
        }

        do {
            yield return null;
        }
        while ( BattleSys.mMecaCtrlDic[ idx ].IsPlaying() );

        BattleSys.mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].isOnDown = false;
        BattleSys.mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].onHitCheck = null;
        // The argument selects the enemy side for indices at or above MAX_PEOPLE_NUM, and the
        // player side otherwise.
        if ( BattleSys.isNoMember( idx >= BattleConst.MAX_PEOPLE_NUM ) ) {
            yield return BattleSys.checkBattleEnd( idx >= BattleConst.MAX_PEOPLE_NUM );
        }
    }

    public static void onHeal ( byte targetIdx, byte sourceIdx, int skillID, bool isFatal, UInt16 hitSound ) {

        // The heal amount is added onto Hp_Now, and the result is passed to the HP bar setter.
        int v_heal = healFunc( skillID, sourceIdx, targetIdx, isFatal, true );

        if ( 0 < hitSound ) {
            MonoSingleton<AudioSys>.Inst.PlaySound( (int)hitSound );
        }

        if ( targetIdx < BattleConst.MAX_PEOPLE_NUM ) {
            BattleSys.SetMyTeamHPBar( targetIdx, (int)BattleSys.BattleTeam[ targetIdx ].Hp_Now + v_heal );

            // Hp_Now is read again after the bar is set. If it is still zero or below, the unit is
            // reborn.
            if ( (int)BattleSys.BattleTeam[ targetIdx ].Hp_Now <= 0 ) {
                BattleSys.setCharReborn( targetIdx ); //부활
            }
        }
        else {
            BattleSys.SetEnemyHPBar( targetIdx, (int)BattleSys.EnemyTeam[ BattleSys.modelToTeamIdx( targetIdx ) ].Hp_Now + v_heal );

            if ( (int)BattleSys.EnemyTeam[ BattleSys.modelToTeamIdx( targetIdx ) ].Hp_Now <= 0 ) {
                BattleSys.setCharReborn( targetIdx ); //부활
            }
        }

        // Kind 2 is passed so the number is shown as a heal rather than as damage.
        MonoSingleton<UI_Battle>.Inst.UIport_DamageNumber_Control( targetIdx, 2, v_heal, 0 );
    }
}
