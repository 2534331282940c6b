/*
 * Holds the team and range checks of the exploration setup screen. SetTeam sizes the team array,
 * picks the active team number, then builds and places the team objects. After that it either
 * prepares connected-battle members and stops, or wires drag input and sets up items, buttons and
 * the team label. The range checks decide whether a back-row unit or the friend unit can attack:
 * each walks weapon range, weapon effects, the unit's own skills, both leader-slot skills and
 * finally whether the front slot is empty. Every skill lookup goes through GetSkillEftList, which
 * expands compound skills into single effects, and static fields keep the chosen team, items and
 * battle mode between screen instances.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public partial class UI_ExploreSetting : UISingleton<UI_ExploreSetting>
{
	private const int TEAM_OBJ_NUMBER		= 2;
	private const int TEAM_FRIEND_NUMBER	= 9;
	private const int TEAM_OBJ_SPACING		= 610;
	private const float TWEEN_SPEED			= 7.0f;
	private const float DRAG_TEAM_MOVECOUNT	= 175;

	/// <summary>
	/// Prefixes in NGUI label markup, prepended to label text to switch its colour.
	/// </summary>
	private const string MAIN_LEADER_COLOR_STR	= "[c][FFF799FF]";
	private const string ORI_COLOR_STR			= "[c][D2FEFEFF]";
	private const string LEADER_STR				= "Leader ";
	private const string FRIEND_STR				= "Guest ";
	private const string DEFAULT_RARE_STR		= "00_Ns";
	private const string ITEM_COUNT_STR			= "X{0}";
	private const string COST_AP_STR			= "AP - {0}";	

	/// <summary>
	/// One entry per team object, sized by SetTeam to mTeamObjNumber and indexed by team number.
	/// </summary>
	private TTeam[] mTeam;
	// DataCenter
	private GameObject mSwitchTeamLBtn;
	private GameObject mSwitchTeamRBtn;
	private GameObject mTeamList;
	private GameObject mOpenBattleSettingBtn;

	private GameObject mTeamSampleObj;
	private GameObject mDragbox;

	private UILabel mNowTeamNumL;
	private UILabel mSkillTitle;
	private UILabel mSkillText;
	private UILabel mFriendSkillTitle;
	private UILabel mFriendSkillText;

	private Tweener mMoveTween;
	/// <summary>
	/// Index of the shown team, used both into mTeam and into GData.BattleTeam, so it must stay
	/// below mTeam.Length.
	/// </summary>
	private int mNowTeamNumber	= 1;
	/// <summary>
	/// mLeader and mFriend are slot positions within a team's charIdx array; slots 3 to 5 are
	/// treated as the back row, whose front slot is three lower.
	/// </summary>
	private int mLeader			= 0;
	private int mFriend			= 0;
	private int mCreateMemberCount	= 0;		// 小隊成員創建數量
	private int mTeamObjNumber	= TEAM_OBJ_NUMBER;
	private float mDragMoveCount= 0;							// 拖曳判斷
	private uint mFriendId		= 0;							// 好友ID
	private ushort mFriendCardId= 0;							// 好友卡片ID
	private bool mIsTeamMoving	= false;
	/// <summary>
	/// Indexed by team number; ChkRangeEnough reads the entry for the current team.
	/// </summary>
	private bool[] mIsFriendRangeEnough;						// 好友射程是否足夠
	private string mLeaderStr;	// 備份可用文字 防止未用亂掉

	/// <summary>
	/// With two team objects these come to x = 610, -610 and 1220; the integer math runs before
	/// conversion to float.
	/// </summary>
	private readonly Vector3 START_POS	= new Vector3(  610 * TEAM_OBJ_NUMBER / 2, 0, 0 );
	private readonly Vector3 END_POS	= new Vector3( -610 * TEAM_OBJ_NUMBER / 2, 0, 0 );
	private readonly Vector3 RESTART_POS= new Vector3( 610 * TEAM_OBJ_NUMBER / 2 + 610, 0, 0 );

	private readonly Color ORI_EFFECT_COLOR		= new Color(0,255,220,0.25f);
	private readonly Color MAIN_EFFECT_COLOR	= new Color(201,255,90,0.25f);

	/// <summary>
	/// Kept across screen instances; -1 means no saved team, so SetTeam falls back to the role's
	/// BattleTeamUse.
	/// </summary>
	private static int mSaveTeamNum		= -1;
	// 選擇的好友ID
	public static uint mChooseFriendId;
	//////////////////////////////////////////////////

	// ItemSetting
	private TItem[] mItem;
	private TBattleItemData[] mItemData;	// 局部變數 方便保存與使用
	private GameObject mAddItem;
	private GameObject mDragObj;
	private GameObject mItemCloseBtn;
	private Camera mMainCamera;
	private TItem mDragItem;
    private static int [] mRecordChageItem = new int[6];				// 紀錄使用道具
	private static int mStaticItemIdx = -1;							// 靜態索引
	private static TBattleItemData[] mStaticItemData = new TBattleItemData[6] ;					// 靜態 局部變數 記錄值

	private string mTempNameAndCount;
	private bool mIsGoToItemBag		= false;
	////////////////////////////////////////////////////
	//StageSetting
	private GameObject mItemSetting;
	private GameObject mMaskBak;
	private GameObject mSetItemBtn;
	private GameObject mStartStageBtn;
	private GameObject mStageInfoBtn;
	private UILabel mCostAPL;
	private UILabel mStartL;

	// StageInfo
	private int mStageId;
	private byte mLvLimit;
	private string mRoomMsg;
	private string mRoomPw;

	private int mPlayerId= 0;
	private int mRoomSN	= 0;

	//聯機用
	private bool mIsRoomMaster	= false;
	private bool mIsDefend		= false;
	//////////////////////////
	// 強制進入戰場
	public bool mIsEnterStage = false;
	public static bool mIsSelf	= true;		// 是否是單人挑戰	true = 是
	public static bool mIsConnectBattle	= false;	// 是否是連線戰
	public static bool mIsChkConnectBattleMember = false;	// 判斷是否連線角色正面
	public static int mGotoStage		= 0;	// 進入關卡所需 索引值記錄

	#region 小隊位置設定
	private void SetTeam()
	{
		// Replaces the TEAM_OBJ_NUMBER default, so the array holds five teams and valid team
		// numbers are 0 to 4.
		mTeamObjNumber = 5;		// 戦闘時に必要なユニット数をセット

		// 連線且非單人挑戰時只使用一個小隊
		if( mIsChkConnectBattleMember && !mIsSelf )
			mTeamObjNumber = 1;

		mTeam = new TTeam[mTeamObjNumber];

		#region 設定預設小隊 Set Default Team
		{
            //当前小队的编号
			if( mSaveTeamNum >= 0 )
				mNowTeamNumber	= mSaveTeamNum;
            else
                mNowTeamNumber = GData.mRoleData.BattleTeamUse;

			// A connected battle that is not solo has only one team object, so the number is
			// forced to 0 to stay inside mTeam.
			if( mIsChkConnectBattleMember && !mIsSelf )
				mNowTeamNumber = 0;
		}
		#endregion

		SetTeamObj( mNowTeamNumber );
		InitTeamPos();
		// Must come after SetTeamObj and InitTeamPos, which set up the team object whose leader
		// label is read here.
		mLeaderStr = mTeam[mNowTeamNumber].leaderL.text;
		SetSkillText( mNowTeamNumber );

		// 連線時顯示自己有角色正面ICON 主角一定要在
		if( mIsChkConnectBattleMember )
		{
			if( mIsSelf )
				PreSetTeamData( mNowTeamNumber );
			else
				SetFightTeamMemberData();		//将小队成员放到集合
			// Connected-battle setup ends here, so drag handlers, item data, button state and the
			// team number label are not set up in that mode.
			return;
		}

		#region 添加事件
		{
            //当小队产生拖动时
			UIEventListener.Get(mDragbox).onDrag	 = OnDragTeam;
			UIEventListener.Get(mDragbox).onDragEnd	+= OnDragTeamEnd;
		}	
		#endregion

        //初始化小队
		#region 初始化
		{	
			PreSetTeamData(		mNowTeamNumber	);
            SetItemData();
			ChkMainBtnState(); // 檢測主按鈕狀態
			SetTeamNumLebal(	mNowTeamNumber	);
		}
		#endregion
	}
	#endregion


	#region 判斷小隊敵人與好友武器手指射程是否足夠
	/// <summary>
	/// 判斷小隊敵人與好友武器手指射程是否足夠
	/// </summary>
	/// <param name="teamNum"></param>
	/// <returns></returns>
	private bool ChkFriendRange( int teamNum )
	{
		// 沒有好友卡片不需要判斷
		if( mFriendCardId <= 0 )
			return true;

		// Friend slots 0 to 2 are the front row and need no check; for slots 3 to 5 the slot in
		// front is mFriend - 3, e.g. mFriend 4 checks slot 1 at the end.
		if( mFriend < 3 )
			return true;

		// When the friend card has no weapon ID, the weapon comes from the card's default battle
		// data instead.
		TFriendData fCard	= GFunction.GetFriendDataFromId( mFriendId );
		TWeapon fWeapon;

		// 武器ID為零代表無使用武器卡
		if( fCard.wpID > 0 )
		{
			fWeapon	= GFunction.GetWeaponData( fCard.wpID );
		}
		else
		{
			// 武器ID為零單獨抓取角色資料
			TBattleCharData cData = GFunction.GetBattleCharData( mFriendCardId );
			// 取得武器資料
			fWeapon	= GFunction.GetWeaponData( (ushort)cData.wpID );
		}

		// 武器手指判斷
		if( (byte)fWeapon.atkRange > 1 )
			return true;	// 射程大於1不需要判斷

		// 武器技能判斷
		TEquipEft[] fEft = fWeapon.equipEft;
		// Returns on the first matching effect; an empty effect array falls through to the skill
		// checks.
		for( int i = 0; i < fEft.Length; i++ )
		{
			TEquipEft sEft = fEft[i];
			// 技能射程判斷技能編號為60
			if( (ushort)sEft.skillEftID == 60 )
				return true;
		}

		// 好友角色技能判斷
		if( CheckCharSkill(  mFriendCardId, 60, fCard.isOpenSkill) )
			return true;
		
		// 好友為助戰，取得主角技能判斷
		if( CheckLeaderSkill(GData.BattleTeam[teamNum].charIdx[mLeader], 60 ) )
			return true;

		// 取得好友位置的隊長技能判斷
		if( CheckLeaderSkill(GData.BattleTeam[teamNum].charIdx[mFriend], 60 ) )
			return true;

		// 前方位置沒有角色
		if( GData.BattleTeam[teamNum].charIdx[mFriend - 3] == -1 )
			return true;

		// Reached only for a back-row friend with range 1, no range effect from the weapon, its
		// own skills or either leader-slot skill, and a unit standing in front.
		return false;
	}
	#endregion

	#region 判斷角色正面射程是否足夠
	/// <summary>
	/// 判斷正面射程是否足夠
	/// </summary>
	/// <param name="charIdx"></param>
	/// <param name="standIdx"></param>
	/// <param name="teamNum"></param>
	/// <returns></returns>
	private bool isInRange( int charIdx, short standIdx, int teamNum )
	{
		// An index of 0 or below is treated as an empty slot.
		if( charIdx <= 0 )
			return true;	// 沒有角色的情況直接回傳 true

		// 前排或超出範圍的位置不需要判斷
		if( standIdx < 3 || standIdx > 5 )
			return true;

		// The weapon comes from the character's first equipment slot; an equipment ID of 0 means
		// none is equipped, so the card's default weapon is used.
		TCharacterData cdCharData	= GFunction.FindCharacterByIndex( charIdx );
		TWeaponData cdWeaponData	= GFunction.FindWeaponByIndex( (int)cdCharData.EquipmentIndex[0] );
		TWeapon weapon;
		if( (ushort)cdWeaponData.EquipmentID > 0 )
		{
			weapon = GFunction.GetWeaponData( (ushort)cdWeaponData.EquipmentID );
		}
		else
		{
			TBattleCharData cData = GFunction.GetBattleCharData( (ushort)cdCharData.CardID );
			// 取得武器資料
			weapon = GFunction.GetWeaponData( (ushort)cData.wpID );
		}

		// 사거리 판별
		if( (byte)weapon.atkRange > 1 )
			return true;	// 射程大於1不需要判斷

		// 武器技能判斷
		TEquipEft[] fEft = weapon.equipEft;
		for( int i = 0; i < fEft.Length; i++ )
		{
			TEquipEft sEft = fEft[i];
			// 技能射程判斷技能編號為60
			if( (ushort)sEft.skillEftID == 60 )
				return true;
		}
		// 角色技能判斷
		if( CheckCharSkill( charIdx, 60) )
			return true;

		// 取得主角技能判斷
		if( CheckLeaderSkill(GData.BattleTeam[teamNum].charIdx[mLeader], 60 ) )
			return true;

		// 取得好友技能判斷
		if( CheckLeaderSkill(GData.BattleTeam[teamNum].charIdx[mFriend], 60 ) )
			return true;

		// 前方位置沒有角色
		if( GData.BattleTeam[teamNum].charIdx[standIdx - 3] == -1 )
			return true;
		
		// Example: a unit in slot 4 with range 1, no range effect anywhere and a unit in slot 1
		// fails the check.
		return false;
	}
	#endregion

	#region 判斷角色卡技能
	/// <summary>
	/// 判斷角色卡技能
	/// </summary>
	/// <param name="charIdx"></param>
	/// <param name="eftID"></param>
	/// <returns></returns>
	private bool CheckCharSkill( int charIdx, ushort eftID )
	{
		// This overload takes a character index and judges unlocks by stage progress; isInRange
		// reaches it because a non-constant int cannot convert implicitly to ushort.
		TCharacterData cData = GFunction.FindCharacterByIndex( charIdx );
		TBattleCharData battleData = cData.BattleData();

		TSkillUnlock[] skill = battleData.charSkill;
		
		for( int i = 0; i < skill.Length; i++ )
		{
			// A skill counts when its stageID is 0 or that stage is fully cleared; it is then
			// expanded into effects and searched for eftID.
			TSkillUnlock so = skill[i];
			// 技能依靠關卡開放要判斷關卡，不依靠關卡因素的直接開放
			if( GFunction.ChkStageAllClear( (int)(uint)so.stageID ) || (uint)so.stageID == 0 )
			{
				List<TEquipEft> seList = GetSkillEftList( (ushort)so.skillID );

				foreach( TEquipEft se in seList )
				{
					if( (ushort)se.skillEftID == eftID )
						return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 判斷角色卡技能 好友
	/// </summary>
	/// <param name="cardId"></param>
	/// <param name="eftID"></param>
	/// <param name="skillOpen"></param>
	/// <returns></returns>
	private bool CheckCharSkill( ushort cardId, ushort eftID, byte skillOpen = 0 )
	{
		// Friend overload: unlock state comes from the skillOpen flags rather than stage progress,
		// one flag per skill in order.
		TBattleCharData bcData = GFunction.GetBattleCharData( cardId );

		TSkillUnlock[] skill = bcData.charSkill;
		int openLv = 1;
		int isOpen;

		for( int i = 0; i < skill.Length; i++ )
		{
			TSkillUnlock so = skill[i];
			// openLv starts at 1 and grows with i, so skill i reads flag position i + 1.
			isOpen = GFunction.GetBit0_7( skillOpen, openLv );
			if( isOpen == 1 )			// 技能已開放
			{				
				List<TEquipEft> seList = GetSkillEftList( (ushort)so.skillID );
				
				foreach( TEquipEft se in seList )
				{
					if( (ushort)se.skillEftID == eftID )
						return true;
				}

			}

			openLv++;
		}

		return false;
	}
	#endregion

	#region 判斷主角技能
	/// <summary>
	/// 判斷主角技能
	/// </summary>
	/// <param name="charIdx"></param>
	/// <param name="eftID"></param>
	/// <returns></returns>
	private bool CheckLeaderSkill( int charIdx, ushort eftID )
	{
		// Only the single leader skill is examined, after expansion through GetSkillEftList.
		TCharacterData cData = GFunction.FindCharacterByIndex( charIdx );
		TBattleCharData battleData = cData.BattleData();

		TSkillUnlock lSkill = battleData.leaderSkill;
		List<TEquipEft> lEftList = GetSkillEftList( (ushort)lSkill.skillID );

		foreach( TEquipEft sEft in lEftList )
		{
			if( (ushort)sEft.skillEftID == eftID )
				return true;
		}

		return false;
	}
	#endregion

	#region 判定是否死亡
	/// <summary>
	/// 判定是否死亡
	/// </summary>
	/// <param name="charIdx"></param>
	/// <returns></returns>
	private bool ChkLifeIsDead( int charIdx )
	{
		// Index 5 is reported alive without looking up any character.
		if( charIdx == 5 )
			return false;	// 回傳假 不為死亡		

		TCharacterData crData = GFunction.FindCharacterByIndex( charIdx );
		// A life of 0 counts as dead, which blocks the sortie.
		if( (byte)crData.life > 0 )
			return false;	// 回傳不為死亡

		// 角色生命為 0 不得出征
		return true;		// 回傳真 為死亡
	}
	#endregion

	#region 判斷射程是否足夠
	/// <summary>
	/// 判斷射程是否足夠
	/// </summary>
	/// <returns></returns>
	private bool ChkRangeEnough()
	{
		// 判斷射程
		int i = 0;
		while( true )
		{
			// Every member of the current team must have isEnoughRange set; the first one without
			// it returns false.
			if(i < mTeam[mNowTeamNumber].teamMember.Length)
			{
				if( mTeam[mNowTeamNumber].teamMember[i].isEnoughRange )			// 成員射程足夠
					i++;
				else															// 只要一位射程不足就不得出征
					return false;
			}
			else
				break;
		}

		// 判斷好友射程是否足夠
		if( !mIsFriendRangeEnough[mNowTeamNumber] )
			return false;

		// True only when all members and the friend entry for this team have enough range.
		return true;
	}
	#endregion

	#region 判定職業職正
	/// <summary>
	/// 判定職業職正
	/// </summary>
	/// <param name="cData"></param>
	/// <returns></returns>
	private bool ChkMemberClass( TBattleCharData cData )
	{	
		// Connected modes never match a class restriction.
		if( mIsChkConnectBattleMember )	// 判斷連線角色時回傳假值
			return false;

		if( mIsConnectBattle )
			return false;		// 連線戰回傳假值

		// Bits 0 to 5 of the stage's classLimitFlag are read in order: bit 0 set returns false at
		// once, otherwise bit n set together with occuType n returns true. Example: bits 2 and 4
		// set with occuType 4 pass over i = 2 and return true at i = 4.
		for( int i = 0; i < 6; i++ )
		{
			if( i == 0 )	// 全部職正
			{
				if( GFunction.GetBit0_7( GData.mStageDic[mStageId].classLimitFlag, i ) == 1 )
					return false;
			}
			else			// 特定職正
			{
				if( GFunction.GetBit0_7( GData.mStageDic[mStageId].classLimitFlag, i ) == 1 && (byte)cData.occuType == i )
					return true;
			}
		}

		// No flag matched, which includes a flag of 0.
		return false;
	}
	#endregion

	#region 取得技能單元
	/// <summary>
	/// 取得技能單元 完全技能因素考量過後會取得多個技能EFT數值
	/// </summary>
	/// <param name="skillID"></param>
	/// <returns></returns>
	private List<TEquipEft> GetSkillEftList( ushort skillID )
	{
		// Each expanded skill yields one effect carrying that skill's effect ID and parameters; a
		// new list is built on every call.
		List<TEquipEft> newList = new List<TEquipEft>();

		List<int> skillList = GetSkillList( skillID );

		for( int i = 0; i < skillList.Count; i++ )
		{
			TSkill skill	= GFunction.GetSkillData( skillList[i] );
			TEquipEft newEft = new TEquipEft();
			newEft.skillEftID	= skill.skillEffID;
			newEft.parms		= skill.skillPar;
			newList.Add( newEft );
		}
		return newList;
	}

	/// <summary>
	/// 取得所有技能
	/// </summary>
	/// <param name="skillID"></param>
	/// <returns></returns>
	private List<int> GetSkillList( int skillID )
	{
		List<int> returnList = new List<int>();

		TSkill sData	= GFunction.GetSkillData( skillID );
		// A compound skill lists its member skill IDs in skillPar, ended by the first 0; e.g.
		// skillPar {12, 40, 0, 7} gives [12, 40]. Members are added as they are, with no further
		// expansion.
		if( (ushort)sData.skillEffID == 254 )		// 複數技能的EFT為254
		{
			for( int i = 0; i < sData.skillPar.Length; i++ )
			{
				if( (ushort)sData.skillPar[i] == 0 )
					break;
				// 特別注意此處 skillPar 顯示技能編號
				returnList.Add( (int)(ushort)sData.skillPar[i] );
			}
		}
		else
			returnList.Add( skillID );

		// A plain skill yields a one-item list holding its own ID.
		return returnList;
	}
	#endregion
}
