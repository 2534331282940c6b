/*
 * Holds the client's game-wide state as static fields of the partial class GData: lookup tables
 * keyed by small integer ids, the player's bags, mail, teams and progress, timers, and two
 * sockets. Apart from the three mail and prize lists, mStrTable, mItemStrPath and the constants,
 * no field has an initializer, so each starts null, zero or false and must be assigned before it
 * is read. Strings are reached through the StrTable indexer on mStrTable. PRODUCT_HEAD derives the
 * shared prefix of GDefine.ProductID each time it is read. A few constants name methods for Invoke
 * callbacks, and GROUPS_L2D numbers Live2D groups from 1.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GData
{
	/// <summary>
	/// Each table below maps an id to its record, and the declared key type caps the id range. For
	/// example, a byte key allows only ids 0 to 255, so a table can't take larger ids without
	/// changing that declaration and every caller's key type.
	/// </summary>
	public static Dictionary<int, TStageData> mStageDic;
	public static Dictionary<ushort, TCharAniData> mCharAniDataDic;
	public static Dictionary<ushort, TBattleCharData> mBattleCharDic;
	public static Dictionary<ushort, TCharExceed> mCharExceedDic;
	public static Dictionary<ushort, TSkill> mSkillDic;
	public static Dictionary<int, TWeapon> mWeaponDic;
	public static Dictionary<int, TArmor> mArmorDic;
	public static Dictionary<int, TItem> mItemDic;
	public static Dictionary<int, TMatItem> mMatItemDic;
	public static Dictionary<int, TSpItem> mSpItemDic;
	public static Dictionary<int, TPlusItem> mPlusItemDic;
	public static Dictionary<int, TTraffic> mTrafficDic;
	public static Dictionary<int, TRobItem> mRobItemDic;
	public static Dictionary<ushort, TAI> mAIDic;
	public static Dictionary<ushort, TPlayerLvData> mPlayerLvDic;
	public static Dictionary<ushort, TCharLvData> mCharLvDic;
	public static Dictionary<ushort, TCharExpData> mCharExpDic;
	public static Dictionary<ushort, TBattleData> mBattleDic;
	public static Dictionary<int, TFatalSkillData> mFatalSkillDict;
	public static Dictionary<ushort, THometownData> mHometownData;
	public static Dictionary<ushort, THometownTalkData> mHometownTalkData;
	public static Dictionary<ushort, TL2DActionSet> mL2DActionSetData;
	public static Dictionary<int, TTouchAreaCoordInfo> mTouchAreaCoordInfo;
	public static Dictionary<int, TCharSkillData> mCharSkillDataDic;
	/// <summary>
	/// Both key and value are bytes, so each side holds only 0 to 255.
	/// </summary>
	public static Dictionary<byte, byte> mWeaponSkeletonDic;
	public static Dictionary<byte, TMapData> mMapDic;
	public static Dictionary<ushort, TGachaHome> mGachaHomeDic;
	public static Dictionary<ushort, TGachaMachine> mGachaMachineDic;
	public static Dictionary<uint, TGachaStep> mGachaStepDic;
	public static Dictionary<ushort, TStoreData> mStoreDataDic;
	public static Dictionary<ushort, TExchangeData> mExchangeDataDic;
	/// <summary>
	/// A list rather than a dictionary keeps insertion order and allows duplicates. Looking up a
	/// value with Contains or IndexOf scans it linearly.
	/// </summary>
	public static List<ushort> mLoginRewardList;
	public static Dictionary<ushort, TTwoTextTwoIdUshortData> mEventRewardDic;
	public static Dictionary<ushort, TPackage> mPackageDic;
	public static Dictionary<ushort, TLuckyBagData> mLuckyBagDic;
	public static Dictionary<ushort, ushort> mStoryCityDic;
	public static Dictionary<ushort, TWeaponEffectData> mWeaponEffectDic;
	public static Dictionary<ushort, TNoviceTeachData> mNoviceTeachData;

	public static Dictionary<byte, TFacilityLevelData> mFacilityLevelDataDic;
	public static Dictionary<byte, TSystemSay_OutBanner> mSystemSayOutBunner;
	public static Dictionary<byte, TSystemSay_TextBanner> mSystemSayTextBunner;
	public static Dictionary<int, TChatRoutineData> mMoraleRoutineDataDic;
	public static Dictionary<byte, TAbleGrow> mEquipmentAbleGrow;
	public static List<TDailyApInfo> mDailyApInfoList;

//奖励数据
	public static Dictionary<ushort, TStageBouns> mStageBounsDic;
	/// <summary>
	/// Unlike mStageItemBounsDic below, this holds a single byte per id rather than a list.
	/// </summary>
	public static Dictionary<ushort, byte> mStageKindItemBounsDic;
	/// <summary>
	/// Values are lists, so a present key can still hold an empty list. A caller needs to check
	/// both the key and the list's Count.
	/// </summary>
	public static Dictionary<ushort, List<int>> mStageItemBounsDic;
	public static Dictionary<byte, List<TLvPresent>> mLvPresentDataDic;
	public static Dictionary<byte, TPayBag> mPayBagDic;

	public static List<TMakerData> mMaker_Weapon;
	public static List<TMakerData> mMaker_Armor;
	public static List<TMakerData> mMaker_Other;
	/// <summary>
	/// These arrays have a fixed length once created. An index past the end throws
	/// IndexOutOfRangeException rather than growing the array.
	/// </summary>
	public static uint[] mEqEnhancePriceAy;
	public static TEqProcessingPrice[] mEqRecastPriceAy;
	public static TEqProcessingPrice[] mEqReformPriceAy;
	public static Dictionary<ushort, TReformData> mReformDataDic;
	public static Dictionary<ushort, TForgingData> mForgingDataDic;
	/// <summary>
	/// Each ushort id maps to a list of ushort ids. A missing key and an empty list are different
	/// cases for TryGetValue.
	/// </summary>
	public static Dictionary<ushort, List<ushort>> mForgingBaseWpDic;
//場排名獎勵資料
	public static List<TClassReward> mClassRewardRank;
	public static List<TClassReward> mClassRewardTop;
	public static List<TClassReward> mClassRewardPoint;
	public static List<TClassReward> mClassRewardPlayTime;

	public static Dictionary<ushort, TCardCollectInfo> mCardCollectInfoDic;
	public static Dictionary<ushort, TCardCollectDisplayInfo> mCardCollectDisplayInfoDic;

	public static Dictionary<ushort, TRobbery> mRobberyDic;
	public static Dictionary<ushort, TConnectBattle> mConnectBattleDic;
	public static Dictionary<ushort, int> mHelpKeywordControl;
	public static Dictionary<int, TActStageData> mActStageDic;
	public static List<TBannerData> mBannerData;
	public static Dictionary<byte, TLoadingCharData> mLoadingCharDataDic;
	public static Dictionary<byte, TGuildFacilityData> mGuildFacilityDataDic;
	public static ushort mGuildOpenLv;
	public static ushort mGuildCreateLv;
	public static int mGuildCreateMoney;
	public static int mGuildContribution;
	public static Dictionary<byte, TMemoryData> mMemoryDataDic;
//防衛資料
	public static Dictionary<ushort, TDefence> mDefenceDic;
	public static Dictionary<ushort, List<TClassReward>> mDefenceRewardDic;
	public static Dictionary<ushort, TMissionData> mMissionDataDic;
	public static Dictionary<int, TTextData> mUIStrDic;
	public static Dictionary<int, TTextData> mGachaStrDic;
	public static Dictionary<int, TTextData> mCommonStrDic;
	public static Dictionary<int, TTextData> mStageNameDic;
	public static Dictionary<int, TTextData> mLive2DTalkStrDic;
	public static Dictionary<int, TTextData> mActStrDic;
	public static Dictionary<byte, TTextByteIdData> mNpcTeamStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mTipStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mCityStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mDirtyStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mMemoryStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mEffectStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mPackageStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mLuckyBagStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mStrengthenStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mExchangeItemStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mStageNpcTalkStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mExchangeGroupStrDic;
	public static Dictionary<ushort, TTextUshortIdData> mDefenceStrDic;
	public static Dictionary<ushort, TTwoTextData> mItemStrDic;
	/// <summary>
	/// This is a relative path with forward slashes. Because it is a non-readonly static, it can be
	/// reassigned at run time, and every later reader sees the new value.
	/// </summary>
	public static string mItemStrPath = "BinDataRepo/StructBin/strItem.bin";
	public static Dictionary<ushort, TTwoTextData> mSkillStrDic;
	public static Dictionary<ushort, TTwoTextData> mArmorStrDic;
	public static Dictionary<ushort, TTwoTextData> mStoreStrDic;
	public static Dictionary<ushort, TTwoTextData> mWeaponStrDic;
	public static Dictionary<ushort, TTwoTextData> mChanceStrDic;
	public static Dictionary<ushort, TTwoTextData> mCollectStrDic;
	public static Dictionary<ushort, TTwoTextData> mExchangeNameStrDic;
	public static Dictionary<ushort, TTwoTextData> mConnectBattleStrDic;
	public static Dictionary<ushort, TTwoTextData> mSystemSayContentDic;
	public static Dictionary<ushort, TTriStrData> mRandomNameStrDic;
	public static Dictionary<ushort, THelp> mHelpDataDic;
	public static Dictionary<int, TDemoTextData> mTextDataDic;
	public static Dictionary<ushort, TCharStrData> mCharStrDic;
	public static Dictionary<ushort, TMailTextData> mMailStrDic;
	public static Dictionary<int, TNpcMessageData> mNpcMessageDic;
	public static List<string> mIllustratorList;
	public static List<string> mVocalList;
	public static List<ushort> mBirthPlaceList;
	public static List<THometownData> mHometownDataList;
	public static Dictionary<ushort, TTextUshortIdData> mMissionCondKindStr;

//user info
	public static TRoleData mRoleData;

	/// <summary>The client's hidden strings, by id, through the string accessor.</summary>
	public static readonly StrTable mStrTable = new StrTable();

	/// <summary>
	/// StrTable has no fields, and the indexer is its only member. The single shared instance in
	/// mStrTable therefore serves every caller the same way.
	/// </summary>
	public class StrTable
	{
		public string this[int id]
		{
			// Each read passes the id to X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH and
			// returns that result unchanged. Nothing is cached here, so reading the same id twice
			// makes the call twice.
			get { return X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(id); }
		}
	}
	public static TRoleAccuData mRoleAccuData;
	public static TMoneyEvtAccuData mMoneyEvtAccuData;
	public static TPvpData mPvpData;
	public static TGuildBattleData mGuildBattleData;
	/// <summary>
	/// These flags start false, and nothing in this class sets them.
	/// </summary>
	public static bool mIsLoginServer;
	public static bool mIsLoaded;
	public static bool mIsCheckLoginReward;

	public static bool mIsOpenUrlPage;

	/// <summary>
	/// The three time fields have no link in this class. Assigning one leaves the others as they
	/// were.
	/// </summary>
	public static long mGameMSec;
	public static double mGameSec;
	public static long mGameStartTick;

	public static int mUIMaskCount;
	
	public static bool mIsNovice;
	/// <summary>
	/// As a byte, the step counter runs from 0 to 255.
	/// </summary>
	public static byte mNoviceStep;
// first time
	public static bool mIsInFirstTime;
	public static ushort mFirstTimeHintFlag;

	/// <summary>
	/// The player bags start null. The …CountMax ints below are separate values, so nothing here
	/// stops a list's Count from going past them.
	/// </summary>
	public static List<TCharacterData> PlayerCharacterBag;
	public static List<TArmorData> PlayerEquipmentBag;
	public static List<TWeaponData> PlayerWeaponBag;
	public static List<TItemData> PlayerItemBag;
	/// <summary>
	/// The battle item bag and the team array are arrays, so their length is set when they are
	/// created and does not change.
	/// </summary>
	public static TBattleItemData[] PlayerBattleItemBag;
	public static Dictionary<ushort, int> mPlayerRobMatItem;
	public static TBattleTeam[] BattleTeam;
	public static TBattleTeam mExploreBattleTeam;
	public static ushort mTeamUseFriendCardID;
	public static List<TFriendData> mFriendDataList;
	public static List<TFriendData> mChkFriendDataList;
	public static List<TFriendData> mParnterDataList;
	public static long mStaticChkPantnerTicks;
	public static byte mUnreadFriendInviteCount;

	public static int PlayerCharacterBagCountMax;
	public static int PlayerEquipmentBagCountMax;
	public static int PlayerWeaponBagCountMax;
	public static int PlayerItemBagCountMax;
	public static int CostMax;
	/// <summary>
	/// Purchase counts are bytes, so each holds 0 to 255.
	/// </summary>
	public static byte mPlayerCharBagBuyCount;
	public static byte mPlayerWeaponBagBuyCount;
	public static byte mPlayerArmorBagBuyCount;
	public static byte mPlayerItemBagBuyCount;

	/// <summary>
	/// Unlike most fields here, these three lists are created when the type is first used. Add and
	/// Count work on them before any other setup has run.
	/// </summary>
	public static List<TPackageMail> PlayerPackageBox = new List<TPackageMail>();
	public static List<TTextMail> PlayerMailBox = new List<TTextMail>();
	public static List<TLuckyBagOpenData> LuckyBagPrizeCache = new List<TLuckyBagOpenData>();
	public static byte mLoginRewardDayGet;
	/// <summary>
	/// Queues return items first in, first out. Calling Dequeue on an empty queue throws
	/// InvalidOperationException, so a caller should check Count first.
	/// </summary>
	public static Queue<byte> mLoginRewardDay;
	public static Queue<ushort> mLoginRewardEvent;
	/// <summary>
	/// These counts are stored apart from the mail lists above, not derived from their Count. As
	/// bytes, they are capped at 255.
	/// </summary>
	public static byte PlayerPackageCount;
	public static byte PlayerMailCount;
	public static byte PlayerUnreadMailCount;
	public static bool PlayerPackageReminder;

	public static int PlayerLevel;
	public static float PlayerExp;

	/// <summary>
	/// Each facility has a level byte paired with its own Change bool. Setting a level does not
	/// raise the matching flag by itself.
	/// </summary>
	public static bool LoungeLevelChange;
	public static byte LoungeLevel;
	public static bool InfoCenterLevelChange;
	public static byte InfoCenterLevel;
	public static bool LaboratoryLevelChange;
	public static byte LaboratoryLevel;
	public static bool InfirmaryLevelChange;
	public static byte InfirmaryLevel;

	public static Dictionary<ushort, TCardCollectData> mPlayerCollectData;
	public static ushort mMoraleCount;
	public static ushort mMoraleCountPurchased;

	public static List<StoryHintContent> mStageUnlockHintList;
	public static byte[] mPlayerCollectDisplayData;
	public static TPlayerLoginInfo mPlayerLoginInfo;
	/// <summary>
	/// ObscuredInt and ObscuredByte from CodeStage.AntiCheat keep the value encoded in memory. They
	/// convert implicitly to and from int and byte, so callers can treat them as plain numbers.
	/// </summary>
	public static ObscuredInt mNowStoryStageID;
	public static ObscuredByte mNowStoryStageStat;
	/// <summary>
	/// The keys are ObscuredInt, so lookups use that type's equality and hash code rather than
	/// int's. A plain int key is converted implicitly first.
	/// </summary>
	public static Dictionary<ObscuredInt, ObscuredByte> mStageStatDic;
	public static List<int> mStageList;
	public static Dictionary<int, int> mActStageTime;
	public static long mActStageTimeTicks;
	/// <summary>
	/// The field is written as System.Random because UnityEngine, also imported, has its own Random
	/// class. The short name alone would be ambiguous.
	/// </summary>
	public static System.Random mRandomSeed;
	/// <summary>
	/// This map is keyed by ObscuredUShort, so it follows the same lookup rules as mStageStatDic.
	/// </summary>
	public static Dictionary<ObscuredUShort, ObscuredByte> mMapPointState;
	public static Dictionary<ushort, TGachaSave> mGachaSaveDic;
	public static Dictionary<ushort, TStoreSave> mStoreSaveDic;
	public static Dictionary<ushort, TProductSave> mProductSaveDic;
	/// <summary>
	/// The head that every crystal product id shares; the store reads the character after it as
	/// the product's price digit.
	/// </summary>
	public static string PRODUCT_HEAD
	{
		// Computes the longest common prefix of GDefine.ProductID afresh on every read, with no
		// caching.
		get
		{
			// The array must hold at least one id. An empty array makes the [0] read throw
			// IndexOutOfRangeException.
			string[] productIds = GDefine.ProductID;
			string head = productIds[0];
			// Starts from the first id and trims it against each later id. For example, with
			// "gem_60" and "gem_300" the head shrinks from "gem_60" to "gem_6" to "gem_". A third
			// id "gem_980" then leaves "gem_" unchanged.
			for (int i = 1; i < productIds.Length; i++)
			{
				// The ordinal comparison matches char by char with no culture rules. If the ids
				// share nothing, the head shrinks to the empty string, which every string starts
				// with, so the loop always ends.
				while (!productIds[i].StartsWith(head, StringComparison.Ordinal))
				{
					head = head.Substring(0, head.Length - 1);
				}
			}
			// With a single id the loop never runs, and the whole id comes back as the head.
			return head;
		}
	}
	public static Dictionary<ushort, TExchangeSave> mExchangeSaveDic;
	public static byte mGachaFlag;
	public static double mRookieRemainTime;
	public static double mExploreTeamSearchTime;
	public static double mNowSearchTime;
	public static long mSearchStartTicks;
	public static byte mSearchTeamTimesChk;
	public static bool mIsShowHint;

	public static int mChkInfirmaryTime;
	public static Dictionary<int, TInfirmaryData> mInfirmaryDataList;
	public static byte[] mRealMsgAy;
	/// <summary>
	/// This is an array of lists. Both the array and the list in each slot must be created before
	/// anything is added.
	/// </summary>
	public static List<TChatData>[] mChatDataListAy;
	/// <summary>
	/// Player names are cached by uint key, and nothing here limits or clears the cache.
	/// </summary>
	public static Dictionary<uint, string> mPlayerNameCacheDic;
	public static List<ushort> mSkillMillionCount;
	public static List<ushort> mSkillHundredCount;
	public static string mInviteCode;
	public static byte mInviteCount;
	public static byte mInviteLv20Count;
//combat
	public static List<ushort> mConnectBattleEasy;
	public static List<ushort> mConnectBattleNormal;
	public static List<ushort> mConnectBattleHard;
	public static Dictionary<int, TFightTeamData> mTFightTeamDataDic;
	public static double mConnectBattleCheckCounter;
	public static int mConnectRoomID;
	public static ushort mConnectStageID;
	/// <summary>
	/// Connection members are held in an array, so its length is fixed when it is created.
	/// </summary>
	public static TConnectBattlePlayerInfo[] mConnectMemberInfo;
// rank
	public static DateTime mServerLocalTime;
	public static byte mIsPvPClassOpen;
	public static string mClassOpenDate;
	public static string mClassCloseDate;
	public static List<TRankBoard> mPlayerRankList;
	public static Dictionary<uint, TGuildMemberData> mGuildMemberDataList;
	public static Dictionary<uint, TGuildMemberData> mGuildApplyMemberDataList;
	public static List<TGuildData> mSearchGuildDataList;
	public static List<TGuildData> mCheckGuildDataList;
	public static TGuildData mSelfGuildData;
	public static long mStaticSelfGuildDataTicks;
	public static bool mIsNewApply;
	public static ushort mDefenceGuildID;
	public static double mDefenceGuildBoardTime;
	public static List<TDefenceBoard> mDefenceGuildBoard;
	public static ushort mDefenceSelfID;
	public static double mDefenceSelfBoardTime;
	public static List<TDefenceBoard> mDefenceSelfBoard;

	public static bool mIsFrontierOpen;
	public static int mFrontierActID;
	public static int mFrontierNowPoint;
	public static int mFrontierNowRank;
	public static int mFrontierRankSN;
	public static string mFrontierDateTime;
	public static List<TFrontierReward> mFPointRewardList;
	public static List<TFrontierReward> mFRankRewardList;
	public static List<TFrontierPlayerRank> mFPlayerRankList;

//轉蛋
	public static Dictionary<ushort, TRotaryData> mRotaryEventDic;
	public static Dictionary<byte, TRotaryItemData> mRotaryItemDic_First;
	public static Dictionary<byte, TRotaryItemData> mRotaryItemDic_Second;
	public static Dictionary<byte, TRotaryItemData> mRotaryItemDic_Third;
	public static Dictionary<byte, TRotaryItemData> mRotaryItemDic_Normal;
	public static string mRotaryBroadcastStr;

//週禮包
	public static byte mFirstWeekBonusStep;
	public static DateTime mNextFirstWeekBonusTime;
	public static Dictionary<byte, TFirstWeekBonusInfo> mFirstWeekBonusInfoDic;

	public static TimeSpan mServerClientTimeGap;
	public static byte mDailyApCurrentIdx;
	/// <summary>
	/// These values are held as uint, so they cannot be negative and top out at 4294967295.
	/// </summary>
	public static uint mDailyEndTimeUNIX;
	public static uint mTimeDailyEndTimeUNIX;
	/// <summary>
	/// The mission arrays and the mark bytes are separate arrays. Nothing here keeps their lengths
	/// in step.
	/// </summary>
	public static byte[] mMissionMark;
	public static TMission[] mMissionAy;
	public static TMission[] mTimeMissionAy;
	public static TMission[] mDailyMissionAy;
	public static byte mDailyClearNum;
	public static bool mIsNewMission;
	public static byte mHasMissionDone;

	public static E758SDKController mE758Controller;
	public static bool mIsE758Account;
// stage item bouns
	public static ushort mNowStageBounsId;
	public static ushort mNowStageItemBounsId;
	/// <summary>
	/// The bonus end times start at default(DateTime), so comparing them against any real time
	/// shows them as already past.
	/// </summary>
	public static DateTime mStageBounsOverTime;
	public static DateTime mStageItemBounsOverTime;
// pay
	public static bool mIsPkgBought;
	public static bool mOnDailyReturn;
	public static TMoneyEvent[] mMoneyEvtDataAy;
	public static byte mMoneyEvtOpenStat;
	public static byte mIsMoneyEvtHint;
	public static byte mNowPayBagId;
	public static uint mNowPayBagTime;
	public static bool mIsBuyPayBag;
	public static bool mIsShowPayBag;
	public static long mPayBagTimeTicks;
	/// <summary>
	/// Show time is a double, while the tick count above it is a long. Neither is updated from the
	/// other.
	/// </summary>
	public static double mNowPayBagShowTime;
	// level present
	public static byte mNowLvPresent;
	public static bool mIsBuyLvPresent;

	public static string mMaintainMsg;
	public static Dictionary<ushort, TL2DSellData> mL2DSellDic;
	public static List<byte> mL2DHelperFullList;
	/// <summary>
	/// Helper data is spread over several collections keyed by byte or ushort. Changing one does
	/// not update the others.
	/// </summary>
	public static Dictionary<byte, ushort> mL2DHelperSavdIdxDic;
	public static List<ushort> mL2DHelperInStoreList;
	public static byte[] mL2DHelperPreservedFlag;
	public static byte mCurrentHelperIdx;

	public static SODSocket mSODSocket;
	public static SODSocket mMFCSocket;

	// Names of the GStageAdvMgr methods that its effects call back through Invoke.
	public const string FUNC_DELAY_DO_PROC_EVT_NAME = "DoProcEvt";
	/// <summary>
	/// Unity's MonoBehaviour.Invoke finds a method by its name string. If a target method is
	/// renamed without updating its constant, the call no longer reaches it.
	/// </summary>
	public const string FUNC_DELAY_DO_BATTLE_TRANS = "LoadBattle";
	public const string FUNC_DELAY_BOX_OPEN_SOUND = "PlayBoxOpenSound";
	public const string FUNC_DELAY_DO_BREAK_OBJ_EFF = "RemoveObs";

	// The Live2D groups: ORG, the original group, is group 1 (UI_Home.ReloadRandomL2D takes ORG - 1
	// as its index).
	public enum GROUPS_L2D
	{
		/// <summary>
		/// Starting at 1 means the enum's default value, 0, names no member.
		/// </summary>
		ORG = 1,
	}
}
