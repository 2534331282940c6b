/*
 * Prepares a character's skill before it runs. charSkillPreSet expands a skill ID into component
 * skills through getSkillList, then picks targets for each component by its effSubject code and
 * passes them to a preset helper. Each helper filters the candidate members (existing, dead, or in
 * one line of the formation) and records every kept target with insertToAtkCmdInfo. It then
 * appends a TSkillEffInfo to the actor's skillEff list in mCharBattleInfo, except for the item
 * slot. charSkillPreSet replaces that list when it starts and returns the byte result of the
 * component it handled last.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour
{
	/// <summary>
	/// スキル処理の事前設定.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static byte skillPreSetTeam( byte idx,int skillID,byte[] member )
	{
		TSkillEffInfo skillInfo = default(TSkillEffInfo);

		skillInfo = new TSkillEffInfo( true );

		skillInfo.skillID = skillID;

		// Members for which isCharExist is false are skipped; the rest are registered through
		// insertToAtkCmdInfo and added to target in array order.
		for( byte i = 0;i < member.Length;i++ )
		{
			if( isCharExist( member[ i ] ) == false )
			{
				continue;
			}

			insertToAtkCmdInfo( idx,member[ i ],skillID );

			skillInfo.target.Add( member[ i ] );
		}

		// The entry is appended even when no member passed the filter; the item slot skips this
		// step, so only insertToAtkCmdInfo records its targets.
		if( idx != BattleConst.STAND_IDX_ITEM )
		{
			mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].skillEff.Add( skillInfo );
		}

		// The result depends on the input array, not on the kept targets: an empty array gives
		// STAND_IDX_NULL, otherwise member[0] decides, even if that member was skipped above. For
		// example, a first member whose index is at least MAX_PEOPLE_NUM returns 7, otherwise 1.
		if( member.Length <= 0 )
		{
			return BattleConst.STAND_IDX_NULL;
		}

		if( member[ 0 ] >= BattleConst.MAX_PEOPLE_NUM )
		{
			return 7;
		}

    	return 1;
	}

	/// <summary>
	/// スキル処理の事前設定(味方全体対象で死者選択).
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static byte skillPreSetTeamDead( byte idx,int skillID,byte[] member )
	{
		TSkillEffInfo skillInfo = default(TSkillEffInfo);

		skillInfo = new TSkillEffInfo( true );

		skillInfo.skillID = skillID;

		// Same flow as skillPreSetTeam with the filter inverted: only members for which isCharDead
		// is true become targets, and the return rules are identical.
		for( byte i = 0;i < member.Length;i++ )
		{
			if( isCharDead( member[ i ] ) == false )
			{
				continue;
			}

			insertToAtkCmdInfo( idx,member[ i ],skillID );

			skillInfo.target.Add( member[ i ] );
		}

		if( idx != BattleConst.STAND_IDX_ITEM )
		{
			mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].skillEff.Add( skillInfo );
		}

		if( member.Length <= 0 )
		{
			return BattleConst.STAND_IDX_NULL;
		}

		if( member[ 0 ] >= BattleConst.MAX_PEOPLE_NUM )
		{
			return 7;
		}

    	return 1;
	}

	/// <summary>
	/// スキル処理の事前設定(縦配置).
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static byte skillPreSetVertical( byte idx,int skillID,byte[] member,int line )
	{
		TSkillEffInfo skillInfo = default(TSkillEffInfo);
		int task = 0;
		byte i;

		skillInfo = new TSkillEffInfo( true );

		skillInfo.skillID = skillID;

		for( i = 0;i < member.Length;i++ )
		{
			if( member[ i ] / (BattleConst.MAX_PEOPLE_NUM/2) != line ||
				isCharExist( member[ i ] ) == false )
			{
				continue;
			}

			insertToAtkCmdInfo( idx,member[ i ],skillID );

			skillInfo.target.Add( member[ i ] );
		}

		if( idx != BattleConst.STAND_IDX_ITEM )
		{
			mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].skillEff.Add( skillInfo );
		}

		task = line;

		switch( task )
		{
		case 0 :
			return 1;

		case 1 :
			return 4;

		case 2 :
			return 7;

		case 3 :
			return 10;
		}

		return BattleConst.STAND_IDX_NULL;
	}

	/// <summary>
	/// スキル処理の事前設定(横配置).
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static byte skillPreSetHorizontal( byte idx,int skillID,byte[] member ,int line )
	{
		TSkillEffInfo skillInfo = default(TSkillEffInfo);
		int task = 0;

		skillInfo = new TSkillEffInfo( true );

		skillInfo.skillID = skillID;

		for( byte i = 0;i < member.Length;i++ )
		{
			if( member[ i ] % (BattleConst.MAX_PEOPLE_NUM/2) != line ||
				isCharExist( member[ i ] ) == false )
			{
				continue;
			}

			insertToAtkCmdInfo( idx,member[ i ],skillID );

			skillInfo.target.Add( member[ i ] );
		}

		if( idx != BattleConst.STAND_IDX_ITEM )
		{
			mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].skillEff.Add( skillInfo );
		}

		// Here the kept targets, not the input array, decide: if no target was kept, the result is
		// STAND_IDX_NULL.
		if( skillInfo.target.Count <= 0 )
		{
			return BattleConst.STAND_IDX_NULL;
		}

		task = line;

		switch( task )
		{
		case 0 :
			if( (byte)skillInfo.target[ 0 ] >= BattleConst.MAX_PEOPLE_NUM )
			{
				return 6;
			}
			return 0;

		case 1 :
			if( (byte)skillInfo.target[ 0 ] >= BattleConst.MAX_PEOPLE_NUM )
			{
				return 7;
			}
			return 1;

		case 2 :
			if( (byte)skillInfo.target[ 0 ] >= BattleConst.MAX_PEOPLE_NUM )
			{
				return 8;
			}
			return 2;
		}

		return BattleConst.STAND_IDX_NULL;
	}

	/// <summary>
	/// キャラのスキル処理の事前設定.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static byte charSkillPreSet( byte idx,int skillID ,byte[] myTeamMember , byte[] enemyMember )
	{
		byte ret;
		TSkill skillData;
		List<int> skillList = null;
		Dictionary<byte, List<ushort>> target = null;
		bool result;
		int i;
		byte effSubject;

		// Returned unchanged when skillList is empty, since the loop then never runs.
		ret = BattleConst.STAND_IDX_CENTER;
		skillList = getSkillList( skillID );
		// Caches the random pick per effSubject, so component skills sharing a subject code hit
		// the same members instead of drawing again.
		target = new Dictionary<byte, List<ushort>>();
		// Computed once before the loop. It matters only to cases 76 to 78, where a true value
		// skips checkAutoLock and the range check.
		result = isSkillEffNow( idx, new ushort[] { 59 } );
		// Replaces the actor's list, so it ends up holding only the entries the helpers add for
		// this skill's components.
		mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].skillEff = new List<TSkillEffInfo>();

		// Walks the components from last to first, and every case overwrites ret, so the method
		// returns the result for skillList[0].
		i = skillList.Count - 1;

		//スキル処理の事前設定
		while( i >= 0 ){
			skillData = GFunction.GetSkillData( skillList[ i ] );
			effSubject = ( byte )skillData.effSubject;

			switch( effSubject )
			{
			// Cases 1 to 5 draw as many random own-team members as the case number through
			// randGetTarget. Cases 40 to 44 draw 1 to 5 dead members, and 70 to 74 draw 1 to 5
			// enemies with the last argument true.
			case 1:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetTarget( myTeamMember, 1, false ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 2:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetTarget( myTeamMember, 2, false ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 3:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetTarget( myTeamMember, 3, false ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 4:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetTarget( myTeamMember, 4, false ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 5:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetTarget( myTeamMember, 5, false ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			// Cases 6, 45 and 75 skip the cache and pass the whole own-team or enemy array to a
			// team helper.
			case 6:
				ret = skillPreSetTeam( idx, ( ushort ) skillData.skillID, myTeamMember );
				break;

			// The HP-based cases call their selector again for every component and do not use the
			// cache.
			case 10:
				ret = skillPreSetOne( idx, (ushort)skillData.skillID, hpLowTarget( myTeamMember, false ) );
				break;

			case 11:
				ret = skillPreSetOne( idx, (ushort)skillData.skillID, hpHighTarget( myTeamMember, false ) );
				break;

			// The actor itself is the only target; the braces keep listTemp local to this case.
			case 12:
				{
					List<ushort> listTemp = new List<ushort>();
					listTemp.Add( ( ushort ) idx );
					ret = skillPreSetOne( idx, ( ushort ) skillData.skillID, listTemp);
				}
				break;

			case 40:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetDead( myTeamMember, 1 ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 41:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetDead( myTeamMember, 2 ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 42:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetDead( myTeamMember, 3 ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 43:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetDead( myTeamMember, 4 ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 44:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetDead( myTeamMember, 5 ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 45:
				ret = skillPreSetTeamDead( idx, ( ushort ) skillData.skillID, myTeamMember);
				break;

			case 70:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetTarget( enemyMember, 1, true ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 71:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetTarget( enemyMember, 2, true ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 72:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetTarget( enemyMember, 3, true ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 73:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetTarget( enemyMember, 4, true ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 74:
				if( target.ContainsKey( effSubject ) == false )
				{
					target.Add( effSubject, randGetTarget( enemyMember, 5, true ) );
				}

				ret = skillPreSetOne( idx, ( ushort )skillData.skillID, target[ effSubject ] );
				break;

			case 75:
				ret = skillPreSetTeam( idx, ( ushort )skillData.skillID, enemyMember );
				break;

			case 76:
				// When idx is at least MAX_PEOPLE_NUM or result is true, the stored enemyTargetIdx
				// is used directly, and only if it is set. Otherwise checkAutoLock runs first, and
				// the helper is called only when isInRange passes.
				if( idx >= BattleConst.MAX_PEOPLE_NUM || result == true )
				{
					ret = BattleConst.STAND_IDX_NULL;
					if( (byte)mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].enemyTargetIdx != BattleConst.STAND_IDX_NULL )
					{
						ret = skillPreSetVertical( idx,(ushort)skillData.skillID,enemyMember,(byte)mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].enemyTargetIdx / 3 );
					}
					break;
				}

				checkAutoLock( idx, true );

				ret = BattleConst.STAND_IDX_NULL;
				if( isInRange( idx ) == true )
				{
					ret = skillPreSetVertical( idx,(ushort)skillData.skillID,enemyMember,(byte)mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].enemyTargetIdx / 3 );
				}
				break;

			case 77:
				if( idx >= BattleConst.MAX_PEOPLE_NUM || result == true )
				{
					ret = BattleConst.STAND_IDX_NULL;
					if( (byte)mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].enemyTargetIdx != BattleConst.STAND_IDX_NULL ) 
					{
						ret = skillPreSetHorizontal( idx,(ushort)skillData.skillID,enemyMember,(byte)mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].enemyTargetIdx % 3 );
					} 
					break;
				}

				checkAutoLock( idx, true );

				ret = BattleConst.STAND_IDX_NULL;
				if( isInRange( idx ) == true )
				{
					ret = skillPreSetHorizontal( idx,(ushort)skillData.skillID,enemyMember,(byte)mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].enemyTargetIdx % 3 );
				}
				break;

			case 78:
				if( idx >= BattleConst.MAX_PEOPLE_NUM || result == true )
				{
					ret = BattleConst.STAND_IDX_NULL;
					if( (byte)mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].enemyTargetIdx != BattleConst.STAND_IDX_NULL )
					{
						List <ushort> listTemp = new List<ushort>();
						// The stored target index alone becomes the single target passed to
						// skillPreSetOne.
						listTemp.Add( ( ushort )( byte ) mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].enemyTargetIdx );
						ret = skillPreSetOne( idx,(ushort)skillData.skillID, listTemp);
					}
					break;
				}

				checkAutoLock( idx, true );

				ret = BattleConst.STAND_IDX_NULL;
				if( isInRange( idx ) == true )
				{
					List <ushort> listTemp = new List<ushort>();
					listTemp.Add( ( ushort )( byte ) mCharBattleInfo[ BattleSys.modelToInfoIdx( idx ) ].enemyTargetIdx );
					ret = skillPreSetOne( idx,(ushort)skillData.skillID, listTemp);
				}
				break;

			case 79:
				ret = skillPreSetOne( idx, (ushort)skillData.skillID, hpLowTarget( enemyMember, true ) );
				break;

			case 80:
				ret = skillPreSetOne( idx, (ushort)skillData.skillID, hpHighTarget( enemyMember, true ) );
				break;

			// An unknown subject code sets ret to STAND_IDX_NULL, while skillEff entries added for
			// components processed earlier stay in place.
			default:
				ret = BattleConst.STAND_IDX_NULL;
				break;

			}

			i--;
		}

		return ret;
	}

	/// <summary>
	/// リストからデータ取得.
	/// </summary>
	/// <returns>データ一覧</returns>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static List<int> getSkillList( int skillID )
	{
		List<int> skillList = new List<int>();
		TSkill skillData = GFunction.GetSkillData( skillID );

		// Any skillEffID other than 254 yields a one-element list holding skillID itself.
		if( skillData.skillEffID != 254 )
		{
			skillList.Add( skillID );

			return skillList;
		}

		// Otherwise skillPar is read in order up to the first zero or the end of the array; for
		// example, {12, 30, 0, 8} gives {12, 30}. If the first entry is zero, the list is empty.
		for( int i = 0;i < skillData.skillPar.Length;i++ )
		{
			if( skillData.skillPar[ i ] == 0 )
			{
				break;
			}

			skillList.Add( ( int ) skillData.skillPar[ i ] );
		}

		return skillList;
	}
}
