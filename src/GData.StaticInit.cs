/*
 * Sets up the starting state for the static side of GData when the type is first used. It covers
 * three groups: keyed game-data tables, text tables, and the player and session fields.
 * Collections start empty, counters and ids start at zero, and flags start false. Several tick and
 * time fields start at -1 instead of 0. Fixed-size arrays are sized here, but their entries are
 * not filled. Nothing is loaded here, so every table reads as empty until other code fills it.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GData
{
	/// <summary>
	/// Static constructor: the runtime runs it once, before the first access to any static member
	/// of GData. If it throws, every later use of the type fails with a
	/// TypeInitializationException, so each line below must not fail.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static GData()
	{
		Abv9LVGLme6DnuTi2C.QG1JNMDDCVMQeEY2Tq.jja();

		// Game-data tables are keyed by int, ushort, byte or uint depending on the table, so a
		// lookup must pass a key of the matching type. A ushort id given to an int-keyed table,
		// for example, does not compile without a conversion.
		mStageDic = new Dictionary<int, TStageData>();
		mCharAniDataDic = new Dictionary<ushort, TCharAniData>();
		mBattleCharDic = new Dictionary<ushort, TBattleCharData>();
		mCharExceedDic = new Dictionary<ushort, TCharExceed>();
		mSkillDic = new Dictionary<ushort, TSkill>();
		mWeaponDic = new Dictionary<int, TWeapon>();
		mArmorDic = new Dictionary<int, TArmor>();
		mItemDic = new Dictionary<int, TItem>();
		mMatItemDic = new Dictionary<int, TMatItem>();
		mSpItemDic = new Dictionary<int, TSpItem>();
		mPlusItemDic = new Dictionary<int, TPlusItem>();
		mTrafficDic = new Dictionary<int, TTraffic>();
		mRobItemDic = new Dictionary<int, TRobItem>();
		mAIDic = new Dictionary<ushort, TAI>();
		mPlayerLvDic = new Dictionary<ushort, TPlayerLvData>();
		mCharLvDic = new Dictionary<ushort, TCharLvData>();
		mCharExpDic = new Dictionary<ushort, TCharExpData>();
		mBattleDic = new Dictionary<ushort, TBattleData>();
		mFatalSkillDict = new Dictionary<int, TFatalSkillData>();
		mHometownData = new Dictionary<ushort, THometownData>();
		mHometownTalkData = new Dictionary<ushort, THometownTalkData>();
		mL2DActionSetData = new Dictionary<ushort, TL2DActionSet>();
		mTouchAreaCoordInfo = new Dictionary<int, TTouchAreaCoordInfo>();
		mCharSkillDataDic = new Dictionary<int, TCharSkillData>();
		mWeaponSkeletonDic = new Dictionary<byte, byte>();
		mMapDic = new Dictionary<byte, TMapData>();
		mGachaHomeDic = new Dictionary<ushort, TGachaHome>();
		mGachaMachineDic = new Dictionary<ushort, TGachaMachine>();
		mGachaStepDic = new Dictionary<uint, TGachaStep>();
		mStoreDataDic = new Dictionary<ushort, TStoreData>();
		mExchangeDataDic = new Dictionary<ushort, TExchangeData>();
		mLoginRewardList = new List<ushort>();
		mEventRewardDic = new Dictionary<ushort, TTwoTextTwoIdUshortData>();
		mPackageDic = new Dictionary<ushort, TPackage>();
		mLuckyBagDic = new Dictionary<ushort, TLuckyBagData>();
		mStoryCityDic = new Dictionary<ushort, ushort>();
		mWeaponEffectDic = new Dictionary<ushort, TWeaponEffectData>();
		mNoviceTeachData = new Dictionary<ushort, TNoviceTeachData>();
		mFacilityLevelDataDic = new Dictionary<byte, TFacilityLevelData>();
		mSystemSayOutBunner = new Dictionary<byte, TSystemSay_OutBanner>();
		mSystemSayTextBunner = new Dictionary<byte, TSystemSay_TextBanner>();
		mMoraleRoutineDataDic = new Dictionary<int, TChatRoutineData>();
		mEquipmentAbleGrow = new Dictionary<byte, TAbleGrow>();
		mDailyApInfoList = new List<TDailyApInfo>();
		mStageBounsDic = new Dictionary<ushort, TStageBouns>();
		mStageKindItemBounsDic = new Dictionary<ushort, byte>();
		mStageItemBounsDic = new Dictionary<ushort, List<int>>();
		mLvPresentDataDic = new Dictionary<byte, List<TLvPresent>>();
		mPayBagDic = new Dictionary<byte, TPayBag>();
		mMaker_Weapon = new List<TMakerData>();
		mMaker_Armor = new List<TMakerData>();
		mMaker_Other = new List<TMakerData>();
		// These price tables are zero-length arrays rather than null. Loops and Length checks over
		// them see no entries, and do not throw, until the arrays are replaced.
		mEqEnhancePriceAy = new uint[0];
		mEqRecastPriceAy = new TEqProcessingPrice[0];
		mEqReformPriceAy = new TEqProcessingPrice[0];
		mReformDataDic = new Dictionary<ushort, TReformData>();
		mForgingDataDic = new Dictionary<ushort, TForgingData>();
		mForgingBaseWpDic = new Dictionary<ushort, List<ushort>>();
		mClassRewardRank = new List<TClassReward>();
		mClassRewardTop = new List<TClassReward>();
		mClassRewardPoint = new List<TClassReward>();
		mClassRewardPlayTime = new List<TClassReward>();
		mCardCollectInfoDic = new Dictionary<ushort, TCardCollectInfo>();
		mCardCollectDisplayInfoDic = new Dictionary<ushort, TCardCollectDisplayInfo>();
		mRobberyDic = new Dictionary<ushort, TRobbery>();
		mConnectBattleDic = new Dictionary<ushort, TConnectBattle>();
		mHelpKeywordControl = new Dictionary<ushort, int>();
		mActStageDic = new Dictionary<int, TActStageData>();
		mBannerData = new List<TBannerData>();
		mLoadingCharDataDic = new Dictionary<byte, TLoadingCharData>();
		mGuildFacilityDataDic = new Dictionary<byte, TGuildFacilityData>();
		// The four guild thresholds start at zero. Code that compares a level or an amount against
		// them passes trivially until real values are assigned.
		mGuildOpenLv = 0;
		mGuildCreateLv = 0;
		mGuildCreateMoney = 0;
		mGuildContribution = 0;
		mMemoryDataDic = new Dictionary<byte, TMemoryData>();
		mDefenceDic = new Dictionary<ushort, TDefence>();
		mDefenceRewardDic = new Dictionary<ushort, List<TClassReward>>();
		mMissionDataDic = new Dictionary<ushort, TMissionData>();

		// Text tables are grouped by record shape. The int-keyed tables hold TTextData, and the
		// byte and ushort tables hold the id-carrying or two-text records, so each must be filled
		// and read with its own key type.
		mUIStrDic = new Dictionary<int, TTextData>();
		mGachaStrDic = new Dictionary<int, TTextData>();
		mCommonStrDic = new Dictionary<int, TTextData>();
		mStageNameDic = new Dictionary<int, TTextData>();
		mLive2DTalkStrDic = new Dictionary<int, TTextData>();
		mActStrDic = new Dictionary<int, TTextData>();
		mNpcTeamStrDic = new Dictionary<byte, TTextByteIdData>();
		mTipStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mCityStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mDirtyStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mMemoryStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mEffectStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mPackageStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mLuckyBagStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mStrengthenStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mExchangeItemStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mStageNpcTalkStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mExchangeGroupStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mDefenceStrDic = new Dictionary<ushort, TTextUshortIdData>();
		mItemStrDic = new Dictionary<ushort, TTwoTextData>();
		mSkillStrDic = new Dictionary<ushort, TTwoTextData>();
		mArmorStrDic = new Dictionary<ushort, TTwoTextData>();
		mStoreStrDic = new Dictionary<ushort, TTwoTextData>();
		mWeaponStrDic = new Dictionary<ushort, TTwoTextData>();
		mChanceStrDic = new Dictionary<ushort, TTwoTextData>();
		mCollectStrDic = new Dictionary<ushort, TTwoTextData>();
		mExchangeNameStrDic = new Dictionary<ushort, TTwoTextData>();
		mConnectBattleStrDic = new Dictionary<ushort, TTwoTextData>();
		mSystemSayContentDic = new Dictionary<ushort, TTwoTextData>();
		mRandomNameStrDic = new Dictionary<ushort, TTriStrData>();
		mHelpDataDic = new Dictionary<ushort, THelp>();
		mTextDataDic = new Dictionary<int, TDemoTextData>();
		mCharStrDic = new Dictionary<ushort, TCharStrData>();
		mMailStrDic = new Dictionary<ushort, TMailTextData>();
		mNpcMessageDic = new Dictionary<int, TNpcMessageData>();
		mIllustratorList = new List<string>();
		mVocalList = new List<string>();
		mBirthPlaceList = new List<ushort>();
		mHometownDataList = new List<THometownData>();
		mMissionCondKindStr = new Dictionary<ushort, TTextUshortIdData>();

		// These player records are built here through their constructors, taking true, instead of
		// being left unset. Code that reads their members right after startup therefore has an
		// object to read.
		mRoleData = new TRoleData(true);
		mRoleAccuData = new TRoleAccuData(true);
		mMoneyEvtAccuData = new TMoneyEvtAccuData(true);
		mPvpData = new TPvpData(true);
		mGuildBattleData = new TGuildBattleData(true);
		mIsLoginServer = false;
		mIsLoaded = false;
		mIsCheckLoginReward = false;
		mIsOpenUrlPage = false;
		// The game clock fields all start at zero, as a long millisecond count, a double second
		// count and a long start tick.
		mGameMSec = 0L;
		mGameSec = 0d;
		mGameStartTick = 0L;
		mUIMaskCount = 0;
		mIsNovice = false;
		mNoviceStep = 0;
		mIsInFirstTime = false;
		mFirstTimeHintFlag = 0;

		PlayerCharacterBag = new List<TCharacterData>();
		PlayerEquipmentBag = new List<TArmorData>();
		PlayerWeaponBag = new List<TWeaponData>();
		PlayerItemBag = new List<TItemData>();
		// Six battle-item slots. Only the array is created here; its entries are never constructed
		// in this method.
		PlayerBattleItemBag = new TBattleItemData[6];
		mPlayerRobMatItem = new Dictionary<ushort, int>();
		// Five team slots, each with its ten character slots (the team push 5/1 fills them). The
		// explore team is built separately below and is not one of these five.
		BattleTeam = new TBattleTeam[5];
		for (int i = 0; i < BattleTeam.Length; i++)
			BattleTeam[i] = new TBattleTeam(true);
		mExploreBattleTeam = new TBattleTeam(true);
		// The explore team's reply (8/10) fills six of the ten slots: the others start empty (-1), as
		// its empty slots are, so the search's life check does not count them as cards.
		System.Array.Fill(mExploreBattleTeam.charIdx, -1);
		mTeamUseFriendCardID = 0;
		mFriendDataList = new List<TFriendData>();
		mChkFriendDataList = new List<TFriendData>();
		mParnterDataList = new List<TFriendData>();
		// Starts at -1, a value no real DateTime tick count takes, unlike the zero counters around
		// it.
		mStaticChkPantnerTicks = -1L;
		mUnreadFriendInviteCount = 0;
		mPlayerCharBagBuyCount = 0;
		mPlayerWeaponBagBuyCount = 0;
		mPlayerArmorBagBuyCount = 0;
		mPlayerItemBagBuyCount = 0;
		PlayerPackageBox = new List<TPackageMail>();
		PlayerMailBox = new List<TTextMail>();
		LuckyBagPrizeCache = new List<TLuckyBagOpenData>();
		mLoginRewardDayGet = 0;
		// Both login-reward queues start empty, so dequeuing before they are filled throws
		// InvalidOperationException.
		mLoginRewardDay = new Queue<byte>();
		mLoginRewardEvent = new Queue<ushort>();
		PlayerPackageCount = 0;
		PlayerMailCount = 0;
		PlayerUnreadMailCount = 0;
		PlayerPackageReminder = false;

		// Four facility levels, each paired with a change flag. All start at level 0 with no
		// change pending.
		LoungeLevelChange = false;
		LoungeLevel = 0;
		InfoCenterLevelChange = false;
		InfoCenterLevel = 0;
		LaboratoryLevelChange = false;
		LaboratoryLevel = 0;
		InfirmaryLevelChange = false;
		InfirmaryLevel = 0;

		mPlayerCollectData = new Dictionary<ushort, TCardCollectData>();
		mMoraleCount = 0;
		mMoraleCountPurchased = 0;
		mStageUnlockHintList = new List<StoryHintContent>();
		// Fifty display bytes, all zero.
		mPlayerCollectDisplayData = new byte[50];
		mPlayerLoginInfo = new TPlayerLoginInfo(true);
		mNowStoryStageID = 0;
		mNowStoryStageStat = (byte)0;
		// Keys and values here are the anti-cheat library's obscured types, which keep the stored
		// value masked in memory. Lookups use ObscuredInt keys, and the same pattern appears for
		// map point states below.
		mStageStatDic = new Dictionary<ObscuredInt, ObscuredByte>();
		mStageList = new List<int>();
		mActStageTime = new Dictionary<int, int>();
		mActStageTimeTicks = 0L;
		// DateTime.Now.Ticks is a long, so the unchecked cast keeps only its low 32 bits. The seed
		// therefore depends on the exact start time and may be negative, which Random's seeded
		// constructor accepts.
		mRandomSeed = new Random((int)DateTime.Now.Ticks);
		mMapPointState = new Dictionary<ObscuredUShort, ObscuredByte>();
		mGachaSaveDic = new Dictionary<ushort, TGachaSave>();
		mStoreSaveDic = new Dictionary<ushort, TStoreSave>();
		mProductSaveDic = new Dictionary<ushort, TProductSave>();
		mExchangeSaveDic = new Dictionary<ushort, TExchangeSave>();
		mGachaFlag = 0;
		mRookieRemainTime = 0d;
		// The search timers and search start tick start at -1, so they differ from any real
		// elapsed time or tick value.
		mExploreTeamSearchTime = -1d;
		mNowSearchTime = -1d;
		mSearchStartTicks = -1L;
		mSearchTeamTimesChk = 0;
		mIsShowHint = true;
		mChkInfirmaryTime = -1;
		mInfirmaryDataList = new Dictionary<int, TInfirmaryData>();
		// Four message bytes, and beside them four chat-list slots. The array is created, but each
		// List<TChatData> element stays null until code assigns one, so reading a slot first
		// throws on member access.
		mRealMsgAy = new byte[4];
		mChatDataListAy = new List<TChatData>[4];
		mPlayerNameCacheDic = new Dictionary<uint, string>();

		// Fixed id memberships, with 38 ids in the first list and 28 alone in the second. An id in
		// neither list matches neither, and Contains scans each list in order.
		mSkillMillionCount = new List<ushort>
		{
			3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 17, 19, 24, 25, 27, 29, 30,
			32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 43, 45, 50, 51, 55, 78, 79, 92, 93
		};
		mSkillHundredCount = new List<ushort> { 28 };

		mInviteCode = string.Empty;
		mInviteCount = 0;
		mInviteLv20Count = 0;
		mConnectBattleEasy = new List<ushort>();
		mConnectBattleNormal = new List<ushort>();
		mConnectBattleHard = new List<ushort>();
		mTFightTeamDataDic = new Dictionary<int, TFightTeamData>();
		mConnectBattleCheckCounter = 0d;
		mConnectRoomID = 0;
		mConnectStageID = 0;
		// Four member-info slots, sized but not filled.
		mConnectMemberInfo = new TConnectBattlePlayerInfo[4];
		mPlayerRankList = new List<TRankBoard>();

		mGuildMemberDataList = new Dictionary<uint, TGuildMemberData>();
		mGuildApplyMemberDataList = new Dictionary<uint, TGuildMemberData>();
		mSearchGuildDataList = new List<TGuildData>();
		mCheckGuildDataList = new List<TGuildData>();
		// The player's own guild record is constructed, and its refresh tick starts at -1.
		mSelfGuildData = new TGuildData(true);
		mStaticSelfGuildDataTicks = -1L;
		mIsNewApply = false;
		mDefenceGuildID = 0;
		mDefenceGuildBoardTime = 0d;
		mDefenceGuildBoard = new List<TDefenceBoard>();
		mDefenceSelfID = 0;
		mDefenceSelfBoardTime = 0d;
		mDefenceSelfBoard = new List<TDefenceBoard>();

		// Frontier event state starts closed, at zero point and rank, with an empty date string.
		// The reward and rank lists start empty.
		mIsFrontierOpen = false;
		mFrontierActID = 0;
		mFrontierNowPoint = 0;
		mFrontierNowRank = 0;
		mFrontierRankSN = 0;
		mFrontierDateTime = string.Empty;
		mFPointRewardList = new List<TFrontierReward>();
		mFRankRewardList = new List<TFrontierReward>();
		mFPlayerRankList = new List<TFrontierPlayerRank>();

		// One event table plus four separate prize tables keyed by byte. Each starts empty and is
		// filled on its own.
		mRotaryEventDic = new Dictionary<ushort, TRotaryData>();
		mRotaryItemDic_First = new Dictionary<byte, TRotaryItemData>();
		mRotaryItemDic_Second = new Dictionary<byte, TRotaryItemData>();
		mRotaryItemDic_Third = new Dictionary<byte, TRotaryItemData>();
		mRotaryItemDic_Normal = new Dictionary<byte, TRotaryItemData>();
		mRotaryBroadcastStr = string.Empty;

		mFirstWeekBonusStep = 0;
		// Unlike the other time fields, this one starts at the current UTC time instead of a zero
		// value. Comparisons against it behave as if the time had just been reached.
		mNextFirstWeekBonusTime = DateTime.UtcNow;
		mFirstWeekBonusInfoDic = new Dictionary<byte, TFirstWeekBonusInfo>();
		// A default TimeSpan is zero, so no server and client clock gap is applied until it is
		// set.
		mServerClientTimeGap = default(TimeSpan);
		mDailyApCurrentIdx = 0;
		mDailyEndTimeUNIX = 0U;
		mTimeDailyEndTimeUNIX = 0U;
		// Mission storage has 100 mark bytes and 20, 10 and 8 mission slots. Only the arrays
		// exist, not the entries in them.
		mMissionMark = new byte[100];
		mMissionAy = new TMission[20];
		mTimeMissionAy = new TMission[10];
		mDailyMissionAy = new TMission[8];
		mDailyClearNum = 0;
		mIsNewMission = false;
		mHasMissionDone = 0;
		mIsE758Account = false;
		mNowStageBounsId = 0;
		mNowStageItemBounsId = 0;

		// Four money-event slots, with the event closed, no hint shown and no pay bag chosen. The
		// pay-bag tick and show time start at -1.
		mMoneyEvtDataAy = new TMoneyEvent[4];
		mMoneyEvtOpenStat = 0;
		mIsMoneyEvtHint = 0;
		mNowPayBagId = 0;
		mNowPayBagTime = 0U;
		mIsBuyPayBag = false;
		mIsShowPayBag = false;
		mPayBagTimeTicks = -1L;
		mNowPayBagShowTime = -1.0;
		mNowLvPresent = 0;
		mIsBuyLvPresent = false;
		mMaintainMsg = string.Empty;

		mL2DSellDic = new Dictionary<ushort, TL2DSellData>();
		mL2DHelperFullList = new List<byte>();
		mL2DHelperSavdIdxDic = new Dictionary<byte, ushort>();
		mL2DHelperInStoreList = new List<ushort>();
		// Twenty-five flag bytes, all zero. The helper index starts at 0, and the helper lists and
		// dictionaries start empty.
		mL2DHelperPreservedFlag = new byte[25];
		mCurrentHelperIdx = 0;
	}
}
