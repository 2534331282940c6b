public partial class BattleSys : UnityEngine.MonoBehaviour {

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static System.Collections.Generic.List<ushort> spLowTarget( byte[] member , bool checkHide , byte except , byte checkDistStand ) {
		// Holds the chosen member index, with -1 meaning none chosen yet; a short fits every byte
		// index as well as that sentinel.
		short lowestIdx = -1;
		for( byte tBaseCount = 0; (tBaseCount) < ( member.Length); tBaseCount = (byte)( tBaseCount + 1)) {
			if( isCharExist( member[ tBaseCount])) {
				if( except == member[ tBaseCount]) {
					continue;
				}
				// Passing STAND_IDX_NULL as checkDistStand turns the range test off, so every
				// living member counts regardless of distance.
				if( checkDistStand != BattleConst.STAND_IDX_NULL && !isInRange( checkDistStand , member[ tBaseCount])) {
					continue;
				}
				if( checkHide && isSkillEffNow( member[ tBaseCount] , new ushort[]{ 58})) {
					continue;
				}
				// The first member that passes the filters is taken outright, so it never has to
				// be compared against an empty choice.
				if( lowestIdx < 0) {
					lowestIdx = member[ tBaseCount];
				}
				else
				if( member[ tBaseCount] >= BattleConst.MAX_PEOPLE_NUM) {
					byte newTeamIdx = modelToTeamIdx( member[ tBaseCount]);
					byte lowTeamIdx = modelToTeamIdx( (byte)lowestIdx);
					// Compares the fraction Skill_Now / Skill_Max; for example 20/100 = 0.2
					// replaces 30/100 = 0.3, while an equal fraction keeps the earlier member
					// because the test is strict.
					if( (float)( EnemyTeam[ newTeamIdx].Skill_Now) / EnemyTeam[ newTeamIdx].Skill_Max < (float)( EnemyTeam[ lowTeamIdx].Skill_Now) / EnemyTeam[ lowTeamIdx].Skill_Max) {
						lowestIdx = member[ tBaseCount];
					}
				}
				else {
					if( ( float)( BattleTeam[ member[ tBaseCount]].Skill_Now) / BattleTeam[ member[ tBaseCount]].Skill_Max < ( float)( BattleTeam[ lowestIdx].Skill_Now) / BattleTeam[ lowestIdx].Skill_Max) {
						lowestIdx = member[ tBaseCount];
					}
				}
			}
		}
		// No member passed the filters, so the caller gets an empty list rather than a list
		// holding a sentinel.
		if( lowestIdx < 0) {
			return( new System.Collections.Generic.List<ushort>());
		}
		System.Collections.Generic.List<ushort> result = new System.Collections.Generic.List<ushort>();
		result.Add( (ushort)lowestIdx);
		return( result);
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static System.Collections.Generic.List<ushort> spHighTarget( byte[] member , bool checkHide , byte except , byte checkDistStand) {
		// Uses the shared rate search on skill energy (isHp false) and keeps the highest fraction
		// (isHigh true).
		return( rateTarget( member , checkHide , except , checkDistStand , false , true));
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static System.Collections.Generic.List<ushort> hpLowTarget( byte[] member , bool checkHide) {
		// Both except and checkDistStand are given STAND_IDX_NULL, so no member is excluded by
		// identity and no range test is applied.
		return( rateTarget( member , checkHide , BattleConst.STAND_IDX_NULL , BattleConst.STAND_IDX_NULL , true , false));
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static System.Collections.Generic.List<ushort> hpLowTarget( byte[] member , bool checkHide , byte except , byte checkDistStand) {
		return( rateTarget( member , checkHide , except , checkDistStand , true , false));
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static System.Collections.Generic.List<ushort> hpHighTarget( byte[] member , bool checkHide) {
		// The same lookup as hpLowTarget without exclusion or range, but keeping the highest HP
		// fraction.
		return( rateTarget( member , checkHide , BattleConst.STAND_IDX_NULL , BattleConst.STAND_IDX_NULL , true , true));
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static System.Collections.Generic.List<ushort> hpHighTarget( byte[] member , bool checkHide , byte except , byte checkDistStand) {
		return( rateTarget( member , checkHide , except , checkDistStand , true , true));
	}

	/// <summary> The one member with the highest or lowest HP (or SP) rate; ties keep the earliest, as in spLowTarget. </summary>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static System.Collections.Generic.List<ushort> rateTarget( byte[] member , bool checkHide , byte except , byte checkDistStand , bool isHp , bool isHigh) {
		short bestIdx = -1;
		float bestRate = 0f;
		for( byte tBaseCount = 0; (tBaseCount) < ( member.Length); tBaseCount = (byte)( tBaseCount + 1)) {
			if( !isTargetable( member[ tBaseCount] , checkHide , except , checkDistStand)) {
				continue;
			}
			byte idx = member[ tBaseCount];
			// Members at or above MAX_PEOPLE_NUM are enemies and are looked up through
			// modelToTeamIdx; lower indices index BattleTeam directly.
			TCharacter_BattleData data = ( idx >= BattleConst.MAX_PEOPLE_NUM) ? EnemyTeam[ modelToTeamIdx( idx)] : BattleTeam[ idx];
			// HP is divided by getCharMaxHp(idx) and skill energy by Skill_Max; for example 300 of
			// 1000 HP gives 0.3, which a low search prefers over 0.5.
			float rate = isHp ? ( float)( data.Hp_Now) / getCharMaxHp( idx) : ( float)( data.Skill_Now) / data.Skill_Max;
			// bestIdx < 0 accepts the first targetable member unconditionally, so the starting
			// bestRate of 0 never decides the result.
			if( bestIdx < 0 || ( isHigh ? rate > bestRate : rate < bestRate)) {
				bestIdx = idx;
				bestRate = rate;
			}
		}
		System.Collections.Generic.List<ushort> result = new System.Collections.Generic.List<ushort>();
		// The result holds at most one index and is empty when no member passed isTargetable.
		if( bestIdx >= 0) {
			result.Add( (ushort)bestIdx);
		}
		return( result);
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static System.Collections.Generic.List<ushort> professionTarget( byte occuType , byte[] member , bool checkHide , byte except , byte checkDistStand) {
		// Each candidate's occuType from getBattleCharData is cast to byte and compared with the
		// requested occuType.
		return( matchTarget( member , checkHide , except , checkDistStand , ( byte m) => { return( (byte)getBattleCharData( m).occuType == occuType);}));
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static System.Collections.Generic.List<ushort> standTarget( byte stand , byte[] member , bool checkHide , byte except , byte checkDistStand) {
		// A member matches only when its own index equals stand, so the result holds that member
		// or nothing unless the array repeats it.
		return( matchTarget( member , checkHide , except , checkDistStand , ( byte m) => { return( m == stand);}));
	}

	/// <summary> Column 0 is the front stands, 1 the back stands. </summary>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static System.Collections.Generic.List<ushort> columnTarget( int column , byte[] member , bool checkHide , byte except , byte checkDistStand) {
		// Any column other than 0 is treated as the back stands.
		return( matchTarget( member , checkHide , except , checkDistStand , ( byte m) => { return( ( column == 0) ? isFrontStand( m) : isBackStand( m));}));
	}

	/// <summary> Row 0 is the upper stands, 1 the middle, 2 the lower. </summary>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static System.Collections.Generic.List<ushort> rowTarget( int row , byte[] member , bool checkHide , byte except , byte checkDistStand) {
		// Any row other than 0 or 1 falls through to the lower stands.
		return( matchTarget( member , checkHide , except , checkDistStand , ( byte m) => { return( ( row == 0) ? isUpStand( m) : ( ( row == 1) ? isMidStand( m) : isDownStand( m)));}));
	}

	/// <summary> Every targetable member that matches, in random order. </summary>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static System.Collections.Generic.List<ushort> matchTarget( byte[] member , bool checkHide , byte except , byte checkDistStand , System.Predicate<byte> match) {
		System.Collections.Generic.List<ushort> candidates = new System.Collections.Generic.List<ushort>();
		for( int ii = 0; ii < member.Length; ii++) {
			// Members are filtered first by isTargetable and only then by the caller's predicate,
			// so the predicate never sees dead, excluded, out-of-range or hidden members.
			if( isTargetable( member[ ii] , checkHide , except , checkDistStand) && match( member[ ii])) {
				candidates.Add( member[ ii]);
			}
		}
		// Asking randPick for all candidates returns every match, only shuffled.
		return( randPick( candidates , candidates.Count));
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static System.Collections.Generic.List<ushort> randGetTarget( byte[] member , int num , bool checkHide) {
		// The short overload disables both the exclusion and the range filter by passing
		// STAND_IDX_NULL for each.
		return( randGetTarget( member , num , checkHide , BattleConst.STAND_IDX_NULL , BattleConst.STAND_IDX_NULL));
	}

	/// <summary> Up to num different living members, picked at random. </summary>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static System.Collections.Generic.List<ushort> randGetTarget( byte[] member , int num , bool checkHide , byte except , byte checkDistStand) {
		// An always-true predicate makes matchTarget return every targetable member; randPick then
		// keeps the first num of that shuffled list, and returns fewer when fewer exist.
		return( randPick( matchTarget( member , checkHide , except , checkDistStand , ( byte m) => { return( true);}) , num));
	}

	/// <summary> Up to num different fallen members, picked at random. </summary>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static System.Collections.Generic.List<ushort> randGetDead( byte[] member , int num) {
		// Only isCharDead decides here; the hide, exclusion and range filters used for living
		// targets do not apply.
		System.Collections.Generic.List<ushort> candidates = new System.Collections.Generic.List<ushort>();
		for( int ii = 0; ii < member.Length; ii++) {
			if( isCharDead( member[ ii])) {
				candidates.Add( member[ ii]);
			}
		}
		return( randPick( candidates , num));
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static byte randGetTargetEnergy( bool isEnemy) {
		// STAND_IDX_NULL as except means no member of the side is skipped.
		return( randGetTargetEnergy( BattleConst.STAND_IDX_NULL , isEnemy));
	}

	/// <summary> A random living member of the side whose skill energy is not full, other than except; STAND_IDX_NULL when there is none. </summary>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static byte randGetTargetEnergy( byte except , bool isEnemy) {
		System.Collections.Generic.List<ushort> candidates = new System.Collections.Generic.List<ushort>();
		// The member list comes from getMemberList for the chosen side rather than from a
		// caller-supplied array.
		System.Collections.Generic.List<byte> member = getMemberList( isEnemy);
		for( int ii = 0; ii < member.Count; ii++) {
			if( !isCharExist( member[ ii]) || member[ ii] == except) {
				continue;
			}
			// The isEnemy flag, not the index, decides which team array is read, so the list from
			// getMemberList and the flag must describe the same side.
			TCharacter_BattleData data = isEnemy ? EnemyTeam[ modelToTeamIdx( member[ ii])] : BattleTeam[ member[ ii]];
			// Only members strictly below Skill_Max qualify; a member at or above the maximum
			// cannot take more energy.
			if( data.Skill_Now < data.Skill_Max) {
				candidates.Add( member[ ii]);
			}
		}
		System.Collections.Generic.List<ushort> result = randPick( candidates , 1);
		// The chosen index is narrowed back to byte; an empty candidate list yields
		// STAND_IDX_NULL, which dropCrystal checks before granting energy.
		return( ( result.Count > 0) ? (byte)result[ 0] : (byte)BattleConst.STAND_IDX_NULL);
	}

	/// <summary> The filters of spLowTarget: alive, not except, in range of checkDistStand (STAND_IDX_NULL turns that off), and with checkHide not under effect 58. </summary>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static bool isTargetable( byte member , bool checkHide , byte except , byte checkDistStand) {
		if( !isCharExist( member) || except == member) {
			return( false);
		}
		if( checkDistStand != BattleConst.STAND_IDX_NULL && !isInRange( checkDistStand , member)) {
			return( false);
		}
		// The new array holds the single effect ID 58, and the test runs only when checkHide is
		// set.
		return( !( checkHide && isSkillEffNow( member , new ushort[]{ 58})));
	}

	/// <summary> Takes up to num entries out of candidates at random. </summary>
	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static System.Collections.Generic.List<ushort> randPick( System.Collections.Generic.List<ushort> candidates , int num) {
		System.Collections.Generic.List<ushort> result = new System.Collections.Generic.List<ushort>();
		// Stops at num picks or when candidates run out, so num larger than the list, or zero or
		// negative, is handled without error.
		while( result.Count < num && candidates.Count > 0) {
			int r = GData.mRandomSeed.Next( 0 , candidates.Count);
			result.Add( candidates[ r]);
			// Picked entries are removed from the caller's list, so no index is chosen twice and
			// the passed list is emptied by as many picks as were made.
			candidates.RemoveAt( r);
		}
		return( result);
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void clickAIBtn( byte aiMode) {
		// In novice mode the requested mode is ignored and forced to 0, which turns the AI off.
		mAIKind = (byte)((GData.mIsNovice) ? 0 : aiMode);
		// Any mode above 0 switches AI on for every ally slot; mode 2 additionally speeds game
		// time to 1.4.
		aiOnOff( ( aiKind > 0));
		if( aiKind == 2) {
			UnityEngine.Time.timeScale = 1.4f;
		}
		else {
			UnityEngine.Time.timeScale = 1f;
		}
		MonoSingleton<UI_Battle>.Inst.UIport_AutoBattle( aiKind);
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static void aiOnOff( bool isOn) {
		// Only indices below MAX_PEOPLE_NUM, the player's side, are switched here.
		for( byte ii = 0; (ii) < ( BattleConst.MAX_PEOPLE_NUM); ii++) {
			aiOnOff( isOn , ii);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void aiOnOff( bool isOn , byte idx) {
		if( !isCharExist( idx)) {
			return;
		}
		AI ai = mMecaCtrlDic[ idx].modAI;
		// Returning when the state is unchanged keeps resetTime from running on repeated clicks of
		// the same mode.
		if( ai.isAiOn == isOn) {
			return;
		}
		ai.resetTime();
		ai.isAiOn = isOn;
		// Turning AI on clears the act-done flag so the AI acts again; turning it off marks it
		// done.
		ai.setAIActDone = !isOn;
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void insertToAtkCmdInfo( byte sourceIdx , byte targetIdx , int skillID) {
		TAtkCmdInfo newKey = default( TAtkCmdInfo);
		newKey.sourceIdx = sourceIdx;
		newKey.targetIdx = targetIdx;
		newKey.skillID = skillID;
		// A key is the triple of source, target and skill; an existing triple is kept and its
		// value reset to zero.
		if( !mAtkCmdInfo.ContainsKey( newKey)) {
			mAtkCmdInfo.Add( newKey , (ushort)0);
		}
		else {
			mAtkCmdInfo[ newKey] = (ushort)0;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void deleteFromAtkCmdInfo( byte source) {
		// Enumeration runs over a copy because removing entries from a Dictionary while
		// enumerating it invalidates the enumerator; removals go to mAtkCmdInfo itself.
		System.Collections.Generic.Dictionary<TAtkCmdInfo , CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort> dic = new System.Collections.Generic.Dictionary<TAtkCmdInfo , CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort>( mAtkCmdInfo);
		System.Collections.Generic.Dictionary<TAtkCmdInfo , CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort>.Enumerator RNTEMP_Enum;
		RNTEMP_Enum = dic.GetEnumerator();
		while( RNTEMP_Enum.MoveNext()) {
			System.Collections.Generic.KeyValuePair<TAtkCmdInfo , CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort> p;
			p = RNTEMP_Enum.Current;
			TAtkCmdInfo ttt = p.Key;
			// Every command issued by source is removed, whatever its target or skill.
			if( ttt.sourceIdx != source) {
				continue;
			}
			mAtkCmdInfo.Remove( p.Key);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static bool checkAtkCmdInfo( byte source , byte target) {
		System.Collections.Generic.Dictionary<TAtkCmdInfo , CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort>.Enumerator RNTEMP_Enum;
		RNTEMP_Enum = mAtkCmdInfo.GetEnumerator();
		while( RNTEMP_Enum.MoveNext()) {
			System.Collections.Generic.KeyValuePair<TAtkCmdInfo , CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort> p;
			p = RNTEMP_Enum.Current;
			TAtkCmdInfo ttt = p.Key;
			// Any skill counts; the method reports whether source has at least one recorded
			// command against target.
			if( ttt.sourceIdx == source) {
				if( ttt.targetIdx == target) {
					return( true);
				}
			}
		}
		return( false);
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void checkAllMask() {
		for( byte ii = 0; (ii) < ( BattleConst.MAX_PEOPLE_NUM); ii++) {
			checkAllMask( ii);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void checkAllMask( byte idx) {
		if( !isCharExist( idx)) {
			return;
		}
		// The states are checked in priority order, and the first that applies sets the box state
		// and returns; effects 68 or 59 set state 6 ahead of every other check.
		if( isSkillEffNow( idx , new ushort[]{ 68 , 59})) {
			MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet( idx , 6);
			return;
		}
		// A defending character's box is left in whatever state it already had.
		if( mCharBattleInfo[ modelToInfoIdx( idx)].isDefend) {
			return;
		}
		bool isDistSkill = isCheckDistSkill( (ushort)( mCharBattleInfo[ modelToInfoIdx( idx)].skill.skillID));
		// checkAutoLock runs for every existing, non-defending character before the range test,
		// whichever way that test goes.
		checkAutoLock( idx , isDistSkill);
		// Only distance skills need the target in range; an out-of-range distance skill shows
		// state 2.
		if( isDistSkill && !isInRange( idx)) {
			MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet( idx , 2);
			return;
		}
		// Enough action power for the current skill's consumeVal shows 0 unless a fatal or special
		// skill, a click pause, or the mind or bomb phase is active, each of which shows 7; too
		// little power shows 5.
		if( nowActPower >= mCharBattleInfo[ modelToInfoIdx( idx)].skill.consumeVal) {
			if( mCharBattleInfo[ modelToInfoIdx( idx)].isOnFatalSkill) {
				MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet( idx , 7);
				return;
			}
			if( mCharBattleInfo[ modelToInfoIdx( idx)].isOnSpecialSkill) {
				MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet( idx , 7);
				return;
			}
			if( mIsClickPause) {
				MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet( idx , 7);
				return;
			}
			if( BattleHit.mIsMindPhase) {
				MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet( idx , 7);
				return;
			}
			if( BattleHit.mIsBombPhase) {
				MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet( idx , 7);
				return;
			}
			MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet( idx , 0);
			return;
		}
		else {
			MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet( idx , 5);
			return;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void setSystemMask() {
		for( byte ii = 0; (ii) < ( BattleConst.MAX_PEOPLE_NUM); ii++) {
			setSystemMask( ii);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void setSystemMask( byte idx) {
		if( !isCharExist( idx)) {
			return;
		}
		// Only a DIE main state changes the box, setting state 7; every other state is left as it
		// is.
		if( BattleTeam[ idx].MainState == MainStateKind_Battle.DIE) {
			MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet( idx , 7);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void dropCrystal( byte dropCharIdx , byte getCharIdx , byte hitCount) {
		// The number of crystals is rolled once from the UI combo count and hitCount, then each
		// crystal is routed separately.
		int tGetCrystalNum = getCrystalNum( getCharIdx , MonoSingleton<UI_Battle>.Inst.UIport_ComboCountGet() , hitCount);
		if( tGetCrystalNum <= 0) {
			return;
		}
		for( int i = 0; i < tGetCrystalNum; i++) {
			byte toGetCharIdx = (byte)BattleConst.STAND_IDX_NULL;
			// Crystals credited to STAND_IDX_ITEM go to a random ally with room for energy.
			if( getCharIdx == BattleConst.STAND_IDX_ITEM) {
				toGetCharIdx = randGetTargetEnergy( false);
			}
			else
			if( getCharIdx >= BattleConst.MAX_PEOPLE_NUM) {
				// A receiver whose energy is already full passes the crystal to a random non-full
				// member of its own side other than itself.
				toGetCharIdx = ( EnemyTeam[ modelToTeamIdx( getCharIdx)].Skill_Now >= EnemyTeam[ modelToTeamIdx( getCharIdx)].Skill_Max) ? randGetTargetEnergy( getCharIdx , true) : getCharIdx;
			}
			else {
				toGetCharIdx = ( BattleTeam[ getCharIdx].Skill_Now >= BattleTeam[ getCharIdx].Skill_Max) ? randGetTargetEnergy( getCharIdx , false) : getCharIdx;
			}
			if( toGetCharIdx != BattleConst.STAND_IDX_NULL) {
				if( toGetCharIdx >= BattleConst.MAX_PEOPLE_NUM) {
					// Enemies gain energy without a drop animation; allies get the UI drop from
					// dropCharIdx before their energy is raised by SP_PLUS_GET_CRYSTAL.
					SetEnemySkill( toGetCharIdx , EnemyTeam[ modelToTeamIdx( toGetCharIdx)].Skill_Now + ( ushort)BattleConst.SP_PLUS_GET_CRYSTAL);
				}
				else {
					MonoSingleton<UI_Battle>.Inst.UIport_DropCrystal( dropCharIdx , toGetCharIdx);
					SetMyTeamSkill( toGetCharIdx , BattleTeam[ toGetCharIdx].Skill_Now + ( ushort)BattleConst.SP_PLUS_GET_CRYSTAL);
				}
			}
			// After the gain, a receiver that can now use its fatal skill and whose AI is on but
			// finished has its AI restarted, so it acts on the new energy.
			if( !isCharCanFatal( toGetCharIdx , true)) {
				continue;
			}
			AI tAI = mMecaCtrlDic[ toGetCharIdx].modAI;
			if( tAI.isAiOn && tAI.isAIActDone) {
				tAI.setAIActDone = false;
				tAI.resetTime();
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static int getCrystalNum( byte getCharIdx , int countNum , byte hitCount) {
		// Novice mode never drops crystals.
		if( GData.mIsNovice) {
			return( 0);
		}
		int crystalNum = 0;
		int percent = 0;
		// The division is integer division before FloorToInt, and the result selects a
		// CRYSTAL_PROPERTY row; a combo of 25 gives 24 / 10 = 2, and a combo of 0 gives -1 / 10 =
		// 0 by truncation.
		percent = UnityEngine.Mathf.FloorToInt( ( countNum - 1) / 10);
		// The row index is clamped to the table, so long combos all use the last row.
		percent = UnityEngine.Mathf.Max( UnityEngine.Mathf.Min( percent , BattleConst.CRYSTAL_PROPERTY.Length - 1) , 0);
		int buffVal = 0;
		if( getCharIdx != BattleConst.STAND_IDX_ITEM) {
			System.Collections.Generic.List<TBuffInfo> tBuffInfo;
			if( getCharIdx >= BattleConst.MAX_PEOPLE_NUM) {
				// The buffVal1 values of buff 135 in BuffState and buff 58 in hideBuffState are
				// summed; they raise only the second roll.
				tBuffInfo = EnemyTeam[ modelToTeamIdx( getCharIdx)].BuffState.FindAll( ( TBuffInfo obj) => { return( obj.buffID == 135);});
			}
			else {
				tBuffInfo = BattleTeam[ getCharIdx].BuffState.FindAll( ( TBuffInfo obj) => { return( obj.buffID == 135);});
			}
			for( int p = 0; p < tBuffInfo.Count; p++) {
				buffVal += (ushort)tBuffInfo[ p].buffVal1;
			}
			if( getCharIdx >= BattleConst.MAX_PEOPLE_NUM) {
				tBuffInfo = EnemyTeam[ modelToTeamIdx( getCharIdx)].hideBuffState.FindAll( ( TBuffInfo obj) => { return( obj.buffID == 58);});
			}
			else {
				tBuffInfo = BattleTeam[ getCharIdx].hideBuffState.FindAll( ( TBuffInfo obj) => { return( obj.buffID == 58);});
			}
			for( int p = 0; p < tBuffInfo.Count; p++) {
				buffVal += (ushort)tBuffInfo[ p].buffVal1;
			}
		}
		// Each entry of the chosen row is an independent roll on a scale of 10000, and each
		// success adds one crystal.
		for( int i = 0; i < BattleConst.CRYSTAL_PROPERTY[ percent].Length; i++) {
			int r = GData.mRandomSeed.Next( 0 , 10000);
			int prob = (short)( BattleConst.CRYSTAL_PROPERTY[ percent][ i]) + ( ( i != 1) ? 0 : buffVal);
			// Spreading the chance over hitCount rounds up; a chance of 3000 with hitCount 4
			// becomes 750, a 7.5 percent roll.
			prob = UnityEngine.Mathf.CeilToInt( ( float)( prob) / hitCount);
			if( r < prob) {
				crystalNum += 1;
			}
		}
		return( crystalNum);
	}

	[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static System.Collections.Generic.List<ushort> getBufCheckID( ushort itemID) {
		System.Collections.Generic.List<ushort> newBufCheckID = new System.Collections.Generic.List<ushort>();
		TItem mItemData = GFunction.GetItemData( itemID);
		// Only items whose skill effect is 90 contribute; every other item yields an empty list.
		if( (ushort)( mItemData.skillEffID) == 90) {
			for( int jj = 0; (jj) < ( mItemData.skillPar.Length); jj++) {
				// Zero parameters are skipped and repeats are kept once, so the list holds
				// distinct non-zero IDs in first-seen order.
				if( (ushort)( mItemData.skillPar[ jj]) != 0) {
					if( !newBufCheckID.Contains( (ushort)( mItemData.skillPar[ jj]))) {
						newBufCheckID.Add( ( ushort)(mItemData.skillPar[ jj]));
					}
				}
			}
		}
		return( newBufCheckID);
	}
}

/// <summary> TCharacter_BattleData.MainState values tested by name (see Com_Battle_CharacterBox.MaskControl). </summary>
public static class MainStateKind_Battle
{
	/// <summary>
	/// setSystemMask compares BattleTeam[idx].MainState against this value to set state 7 on the
	/// character box.
	/// </summary>
	public const int DIE = 4;
}
