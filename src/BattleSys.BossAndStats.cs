/*
 * Answers battle queries about units addressed by a byte slot index: slots below MAX_PEOPLE_NUM
 * read BattleTeam directly, and higher slots are mapped through modelToTeamIdx into EnemyTeam. The
 * stat getters rebuild HP, attack and defence on every call from a base stat scaled by level,
 * rarity and break count, then add buffs on top of the team's stored value. The boss helpers find
 * the first living boss of the current PVE wave and drive the battle UI's boss bar. The readiness
 * check gates the special skill on the skill gauge, the side's action power, blocking buffs and
 * range.
 */
#pragma warning disable 0168, 0219, 1578, 1633, 0162, 0414

#region 

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Stopwatch = System.Diagnostics.Stopwatch;
using UnityEngine;

#endregion

public partial class BattleSys : MonoBehaviour
{
    #region 

    /// <summary>
    /// Checks run cheapest first and any failure returns false at once, so a dead or missing unit
    /// never reaches the dictionary or team lookups below.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    public static bool isCharCanFatal( byte idx , bool isCheckAI = true )
    {
        TFatalConsume fatal;

        if ( !isCharExist( idx ) ) /* dead or null */
            return false;

        // Passing false skips the AI test, so a unit whose AI is on in mode 2 can still be judged
        // ready.
        if ( isCheckAI ) {

            var chkObj = mMecaCtrlDic[ idx ].modAI;

            if ( chkObj.isAiOn && chkObj.aiMode == 2 )
                return false;
        }

        fatal = getFatalSkillID( idx );

        if ( idx < BattleConst.MAX_PEOPLE_NUM ) {

            if ( BattleTeam[ idx ].Skill_Now < BattleTeam[ idx ].Skill_Max )
                return false;

            // Player slots spend the shared nowActPower pool and enemy slots spend enemyActPower;
            // the skill's consumeVal is truncated to a byte before the comparison.
            if ( nowActPower < (byte)fatal.consumeVal )
                return false; /* consume not enough */

        } else { //對方

            var o_idx = modelToTeamIdx( idx );

            if ( EnemyTeam[ o_idx ].Skill_Now < EnemyTeam[ o_idx ].Skill_Max )
                return false;

            if ( enemyActPower < (byte)fatal.consumeVal )
                return false; /* consume not enough */
        }

        // A unit holding any of buffs 59, 67 or 68 cannot use the skill even with a full gauge;
        // these three IDs are also in isStatusBuffID's set.
        if ( isSkillEffNow( idx , 59 , 67 , 68 ) )
            return false;

        // Only skills flagged by isCheckDistSkill need a unit in distance; the others pass
        // regardless of positions.
        if ( isCheckDistSkill( (ushort)fatal.skillID ) && !isAnyInDistance( idx ) )
            return false; /* at least one units on distance */

        return true;
    }

    #endregion

    #region 
   
    /// <summary>
    /// Scans one side's slot range, enemies from MAX_PEOPLE_NUM up to ENEMY_MAX_PEOPLE and players
    /// from 0 up to MAX_PEOPLE_NUM, and skips empty slots, so a side with no units counts as idle.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    private static bool isAllCharIdle( bool isEnemy )
    {
        byte j;
        byte k;
        byte k_max;
        Vector3 E_ObjVec;
        Vector3 H_ObjVec;

        if ( isEnemy ) {
            j = (byte)BattleConst.MAX_PEOPLE_NUM;
            k_max = (byte)BattleConst.ENEMY_MAX_PEOPLE;
        } else {
            j = 0;
            k_max = (byte)BattleConst.MAX_PEOPLE_NUM;
        }
        for ( k = j ; k < k_max ; k++ ) {
            if ( !mMecaCtrlDic.ContainsKey( k ) )
                continue;

            if ( mMecaCtrlDic[ k ].IsOnMove ) //CheckMove
                return false;

            if ( mMecaCtrlDic[ k ].IsPlaying() ) //CheckAniState
                return false;

            if ( mMecaCtrlDic[ k ].isOnFly )
                return false;

            H_ObjVec = mMecaCtrlDic[ k ].Position;

            // A unit counts as idle only if x and y are each within DIST_ERR_RANGE of its
            // mOriginPos entry; z is not checked.
            if ( Mathf.Abs( H_ObjVec.x - mOriginPos[ k ].x ) > (float)BattleConst.DIST_ERR_RANGE )
                return false;

            E_ObjVec = mMecaCtrlDic[ k ].Position;

            if ( Mathf.Abs( E_ObjVec.y - mOriginPos[ k ].y ) > (float)BattleConst.DIST_ERR_RANGE )
                return false;
        }
        return true;
    }
    #endregion

    #region 

    /// <summary>
    /// Tests a copy of the unit's visible buff list against the given IDs and returns true on the
    /// first buff whose ID is listed; with no IDs passed it always returns false.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    public static bool isSkillEffNow( byte idx , params ushort [] skillEffID )
    {
        List <TBuffInfo> buffGroup;
        if ( idx < (byte)BattleConst.MAX_PEOPLE_NUM ) {
            buffGroup = new List <TBuffInfo>( BattleTeam[ idx ].BuffState );

        } else {
            var o_idx = modelToTeamIdx( idx );
            buffGroup = new List <TBuffInfo>( EnemyTeam[ o_idx ].BuffState );
        }

        int i;
        for ( i = 0 ; i < buffGroup.Count ; i++ )
            if ( Array.Exists( skillEffID , _E => _E == (ushort)buffGroup[ i ].buffID ) )
                return true;

        return false;
    }

    #endregion

    #region 

    /// <summary>
    /// Same test as isSkillEffNow, but over hideBuffState instead of BuffState.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    public static bool isHideSkillEff( byte idx , params ushort [] skillEffID )
    {
        List <TBuffInfo> buffGroup;
        if ( idx < (byte)BattleConst.MAX_PEOPLE_NUM ) {
            buffGroup = new List <TBuffInfo>( BattleTeam[ idx ].hideBuffState );

        } else {
            var o_idx = modelToTeamIdx( idx );
            buffGroup = new List <TBuffInfo>( EnemyTeam[ o_idx ].hideBuffState );
        }

        int i;
        for ( i = 0 ; i < buffGroup.Count ; i++ )
            if ( Array.Exists( skillEffID , _E => _E == (ushort)buffGroup[ i ].buffID ) )
                return true;

        return false;
    }

    #endregion

    #region 

    /// <summary>
    /// True for exactly six buff IDs: 30, 54, 59, 67, 68 and 79.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    public static bool isStatusBuffID( ushort buffID )
    {
        if ( buffID == 67 ) return true;
        if ( buffID == 68 ) return true;
        if ( buffID == 30 ) return true;
        if ( buffID == 54 ) return true;
        if ( buffID == 59 ) return true;
        if ( buffID == 79 ) return true;
        return false;
    }
    #endregion

    #region 

    /// <summary>
    /// If no boss is found the bar is closed. If the bar already shows a slot that is still a
    /// living boss, it is left alone; otherwise it is switched to the boss found.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    private static void setBossBar()
    {
        byte boss;

        if ( ( boss = getBossIdx() ) == (byte)BattleConst.STAND_IDX_NULL ) {
            MonoSingleton<UI_Battle>.Inst.BossStateClose();

            return;
        }

        // This check keeps the bar on its current boss when several bosses are alive, instead of
        // jumping to the lowest slot each call.
        if ( isCharBoss( MonoSingleton<UI_Battle>.Inst.BossState_NowIndex ) == true ) {

            if ( isCharExist( MonoSingleton<UI_Battle>.Inst.BossState_NowIndex ) == true ) {
                return;
            }
        }

        MonoSingleton<UI_Battle>.Inst.Info_BossState_DataSet_forciblyChange( boss , false );
    }

    /// <summary>
    /// Returns STAND_IDX_NULL outside PVE, when the current wave has no boss flag, or when no
    /// living enemy slot is a boss; otherwise it returns the lowest such slot.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    private static byte getBossIdx()
    {
        byte j;

        if ( !isPveMode ) 
            return (byte)BattleConst.STAND_IDX_NULL;

        // nowWave counts from 1, so wave 1 reads mBattleWave[0].
        TBattleWave wave = mBattleWave[ (int)nowWave - 1 ];

        if ( (byte)wave.boss != 0 ) {

            j = BattleConst.MAX_PEOPLE_NUM;
            for ( ; j < BattleConst.ENEMY_MAX_PEOPLE ; j++ ) {
                if ( isCharExist( j ) ) {
                    if ( isCharBoss( j ) ) {
                        return j;
                    }
                }
            }
        }

        return (byte)BattleConst.STAND_IDX_NULL;
    }

    /// <summary>
    /// Player slots and slots at or above ENEMY_MAX_PEOPLE return false before the enemy lookup, so
    /// the mapping is used only for valid enemy slots.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    private static bool isCharBoss( byte idx )
    {
        if ( idx < (byte)BattleConst.MAX_PEOPLE_NUM || idx >= (byte)BattleConst.ENEMY_MAX_PEOPLE )
            return false;

        var o_idx = modelToTeamIdx( idx );
        return EnemyTeam[ o_idx ].IsBoss;
    }

    #endregion
    #region StandChar
    /// <summary>
    /// The item slot reports level 1 and has no team entry.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    public static int getCharLv( byte idx )
    {
        if ( idx == BattleConst.STAND_IDX_ITEM )
            return 1;

        if ( idx < BattleConst.MAX_PEOPLE_NUM )
            return BattleTeam[ idx ].Level;
        var o_idx = modelToTeamIdx( idx );

        return EnemyTeam[ o_idx ].Level;
    }

    /// <summary>
    /// The item slot has no break count, so 0 is returned.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    private static byte getCharBreak( byte idx )
    {
        if ( idx == BattleConst.STAND_IDX_ITEM )
            return 0;

        if ( idx < BattleConst.MAX_PEOPLE_NUM )
            return BattleTeam[ idx ].BreakCount;
        var o_idx = modelToTeamIdx( idx );

        return EnemyTeam[ o_idx ].BreakCount;
    }

    /// <summary>
    /// The base HP from level, rarity and break is used only to scale percentage buffs; the running
    /// total starts from the stored Hp_Max.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    public static int getCharMaxHp( byte idx )
    {
        var chkObj = getBattleCharData( idx );
        float chk_BaseHp;
        float chk_HpMax;

        chk_BaseHp = (float)GFunction.GetCharHp( chkObj.hp , getCharLv( idx ) , (byte)chkObj.rareVal , getCharBreak( idx ) );
        chk_HpMax = idx < (byte)BattleConst.MAX_PEOPLE_NUM ? (int)BattleTeam[ idx ].Hp_Max : (int)EnemyTeam[ modelToTeamIdx( idx ) ].Hp_Max;

        List <TBuffInfo> state;
        if ( idx < (byte)BattleConst.MAX_PEOPLE_NUM )
            state = new List <TBuffInfo>( BattleTeam[ idx ].BuffState );
        else state = new List <TBuffInfo>( EnemyTeam[ modelToTeamIdx( idx ) ].BuffState );

        int i;
        // Buffs 3 and 29 add or remove buffVal1 ten-thousandths of base HP, and 159 and 209 add or
        // remove buffVal1 flat. With base 2000, Hp_Max 2400 and buff 3 at 1500, the result is 2400
        // + 0.15 × 2000 = 2700.
        for ( i = 0 ; i < state.Count ; i++ ) {
            var s = state[ i ];
            if ( (ushort)s.buffID == 3 )
                chk_HpMax += (ushort)s.buffVal1 * 0.0001f * chk_BaseHp;

            if ( (ushort)s.buffID == 29 )
                chk_HpMax -= (ushort)s.buffVal1 * 0.0001f * chk_BaseHp;

            if ( (ushort)s.buffID == 159 )
                chk_HpMax += (ushort)s.buffVal1;

            if ( (ushort)s.buffID == 209 )
                chk_HpMax -= (ushort)s.buffVal1;
        }

        // The result is floored and never falls below 1, even when reductions exceed the total.
        return Mathf.Max( Mathf.FloorToInt( chk_HpMax ) , 1 );
    }

    /// <summary>
    /// Percentage buffs 6 and 32 and flat buffs 150 and 200 work as in getCharMaxHp. Units of
    /// occuType 1 then gain extra attack that grows as their HP falls.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    public static int getCharAtk( byte idx )
    {
        var chkObj = getBattleCharData( idx );
        float chk_BaseAtk;
        float chk_atk;

        int rate;

        chk_BaseAtk = (float)GFunction.GetCharAtk( chkObj.atk , getCharLv( idx ) , (byte)chkObj.rareVal , getCharBreak( idx ) );
        chk_atk = idx < (byte)BattleConst.MAX_PEOPLE_NUM ? (int)BattleTeam[ idx ].atk : (int)EnemyTeam[ modelToTeamIdx( idx ) ].atk;

        List <TBuffInfo> state;
        if ( idx < (byte)BattleConst.MAX_PEOPLE_NUM )
            state = new List <TBuffInfo>( BattleTeam[ idx ].BuffState );
        else state = new List <TBuffInfo>( EnemyTeam[ modelToTeamIdx( idx ) ].BuffState );

        int i;

        for ( i = 0 ; i < state.Count ; i++ ) {
            var s = state[ i ];
            if ( (ushort)s.buffID == 6 )
                chk_atk += (ushort)s.buffVal1 * chk_BaseAtk * 0.0001f;

            if ( (ushort)s.buffID == 32 )
                chk_atk -= (ushort)s.buffVal1 * chk_BaseAtk * 0.0001f;

            if ( (ushort)s.buffID == 150 )
                chk_atk += (ushort)s.buffVal1;

            if ( (ushort)s.buffID == 200 )
                chk_atk -= (ushort)s.buffVal1;
        }

        if ( (byte)chkObj.occuType == 1 ) {
            float maxHP = getCharMaxHp( idx );
            float nowHP = idx < BattleConst.MAX_PEOPLE_NUM ? (int)BattleTeam[ idx ].Hp_Now : (int)EnemyTeam[ modelToTeamIdx( idx ) ].Hp_Now;

            // The first term uses integer division. With a range of 10 at 35% HP, rate = 10 −
            // ceil(3.5) = 6, so attack gains ATK_WARRIOR_UP × 6 percent of base attack. At full HP
            // the rate is 0.
            rate = 100 / (ushort)BattleConst.ATK_WARRIOR_RANGE - Mathf.CeilToInt(
                           nowHP / maxHP * 100f / (ushort)BattleConst.ATK_WARRIOR_RANGE );
            chk_atk += chk_BaseAtk * 0.01f * ( (ushort)BattleConst.ATK_WARRIOR_UP * rate );
        }

        return Mathf.Max( Mathf.FloorToInt( chk_atk ) , 1 );
    }

    /// <summary>
    /// Defence uses the same pattern with percentage buffs 7 and 33 and flat buffs 151 and 201, and
    /// is floored with a minimum of 1.
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    public static int getCharDef( byte idx )
    {
        var chkObj = getBattleCharData( idx );
        float chk_BaseDef;
        float chk_def;

        chk_BaseDef = (float)GFunction.GetCharDef( chkObj.def , getCharLv( idx ) , (byte)chkObj.rareVal , getCharBreak( idx ) );
        chk_def = idx < (byte)BattleConst.MAX_PEOPLE_NUM ? (int)BattleTeam[ idx ].def : (int)EnemyTeam[ modelToTeamIdx( idx ) ].def;

        List <TBuffInfo> state;
        if ( idx < (byte)BattleConst.MAX_PEOPLE_NUM )
            state = new List <TBuffInfo>( BattleTeam[ idx ].BuffState );
        else state = new List <TBuffInfo>( EnemyTeam[ modelToTeamIdx( idx ) ].BuffState );

        int i;
        for ( i = 0 ; i < state.Count ; i++ ) {
            var s = state[ i ];
            if ( (ushort)s.buffID == 7 )
                chk_def += (ushort)s.buffVal1 * chk_BaseDef * 0.0001f;

            if ( (ushort)s.buffID == 33 )
                chk_def -= (ushort)s.buffVal1 * chk_BaseDef * 0.0001f;

            if ( (ushort)s.buffID == 151 )
                chk_def += (ushort)s.buffVal1;

            if ( (ushort)s.buffID == 201 )
                chk_def -= (ushort)s.buffVal1;
        }

        return Mathf.Max( Mathf.FloorToInt( chk_def ) , 1 );
    }

    #endregion
}
