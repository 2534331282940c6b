/*
 * Drives a pre-stage setup screen where the player picks a team and fills six item slots. The
 * OpenExploreSetting, OpenDefendBattleSetting, OpenConnectBattleSetting and
 * ChkConnectBattleMemberSetting entry points each store the stage, friend and mode flags in shared
 * fields, then call Show(true). OnLoadComplete binds the child objects, builds the six item slots
 * and hooks up their click and drag handlers. StartStage and ChkMemberState read those stored
 * fields later. CloseExploreSetting keeps static item data only while mIsGoToItemBag is set, then
 * destroys the screen.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public partial class UI_ExploreSetting : UISingleton<UI_ExploreSetting>
{
	#region Event
	[MethodImpl(MethodImplOptions.NoInlining)]
	void CardTriggerDragEnd(TItem dragItem)
	{
		// mDragItem is the floating card that follows the pointer; with no texture on it, nothing
		// was picked up, so the slot is left as it is.
		if (mDragItem.cardT.mainTexture==null)return;
		// Gives the texture back to the slot the drag started from and turns its rarity sprite and
		// background on again.
		dragItem.cardT.mainTexture=mDragItem.cardT.mainTexture;
		dragItem.rareS.enabled=true;
		GameObjectUtil.SetGobjActive(dragItem.bak,true);

		// Both strings start empty because C# requires ref arguments to be assigned before the
		// call.
		string tempCount=string.Empty;
		string tempName=string.Empty;
		LoadTempCountAndName(ref tempName,ref tempCount);
		dragItem.itemCount.text=tempCount;
		dragItem.itemName.text=tempName;

		// Clearing the floating card's texture also makes the guard at the top return early for
		// any later drag end that picked nothing up.
		mDragItem.cardT.mainTexture=null;
		// The floating card is moved far off screen to (10000,10000) and then deactivated.
		mDragItem.cardObj.transform.localPosition=new Vector3(10000,10000,0);
		GameObjectUtil.SetGobjActive(mDragItem.cardObj,false);

		// Dropping the card on the mask background, rather than back on a slot, removes the item
		// from that slot.
		GameObject obj=GetHitObj();
		if (obj==mMaskBak)
		{
			// The text after the first underscore in the card name is a 1-based slot number: a
			// suffix of 3 gives CanelItem the index 2. A suffix that is not a number fails
			// TryParse, and nothing is removed.
			string[] s=dragItem.cardObj.name.Split(new char[]{'_'});
			int cnt=0;
			if (int.TryParse(s[1],out cnt))
				CanelItem(dragItem,cnt-1);
		}
	}
	#endregion

	#region Process
	#region OpenItemSetting
	[MethodImpl(MethodImplOptions.NoInlining)]
	void OnOpenItemComplete()
	{
		UI_NoviceTeaching.CheckNovice(205,512);
	}
	#endregion

	#region StageInfo
	[MethodImpl(MethodImplOptions.NoInlining)]
	void StageInfo()
	{
		MonoSingleton<UI_StageInfo>.Inst.OpenStageInfo(mStageId);
	}
	#endregion

	#region StartStage
	[MethodImpl(MethodImplOptions.NoInlining)]
	void StartStage()
	{
		// Presses are ignored while a server reply is pending or once the stage is being entered,
		// so repeated taps cannot start twice.
		if (GFunction.IsWaitServer())return;
		else if (mIsEnterStage)return;
		// The argument is true only in plain explore mode, when neither the connect-battle flag
		// nor the defend flag is set.
		ChkTeamState(!mIsConnectBattle && !mIsDefend);
	}
	#endregion
	#endregion

	#region Method:	ChkConnectBattleMemberSetting
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ChkMemberState()
	{
		// Goes through the ten member slots of the current team, skipping the friend slot and any
		// empty slot, where the index is 0 or less.
		for (int i=0; i<10; i++)
		{
			if (i==mFriend)
				continue;
			if (GData.BattleTeam[mNowTeamNumber].charIdx[i]<=0)
				continue;

			// A dead member gets the StateBar shown with state string 50067; otherwise the bar is
			// hidden for now.
			if (ChkLifeIsDead(GData.BattleTeam[mNowTeamNumber].charIdx[i]))
			{
				GameObjectUtil.SetGobjActive(mTeam[mNowTeamNumber].teamMember[i].StateBar,true);
				mTeam[mNowTeamNumber].teamMember[i].SetStateStr(50067);
			}
			else
				GameObjectUtil.SetGobjActive(mTeam[mNowTeamNumber].teamMember[i].StateBar,false);

			// The infirmary check runs after the dead check, and its else branch only hides StateBar
			// when the member is not dead, so the dead state stays shown.
			if (GFunction.ChkIsInInfirmary(GData.BattleTeam[mNowTeamNumber].charIdx[i]))
			{
				GameObjectUtil.SetGobjActive(mTeam[mNowTeamNumber].teamMember[i].StateBar,true);
				mTeam[mNowTeamNumber].teamMember[i].SetStateStr(50062);
			}
			else if (!ChkLifeIsDead(GData.BattleTeam[mNowTeamNumber].charIdx[i]))
				GameObjectUtil.SetGobjActive(mTeam[mNowTeamNumber].teamMember[i].StateBar,false);
		}
	}

	/// <summary>
	/// Unlike OpenConnectBattleSetting, this sets mIsChkConnectBattleMember to true. For another
	/// player, the friend data comes from mTFightTeamDataDic under playerId, which must exist as a
	/// key, and mLeader keeps its previous value. The main bottom button is switched to the
	/// leave-room action before the screen is shown.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ChkConnectBattleMemberSetting(bool isSelfPlayer,uint friendId,ushort friendCardId,int playerId)
	{
		mIsConnectBattle=true;
		mIsChkConnectBattleMember=true;
		mIsSelf=isSelfPlayer;
		mPlayerId=playerId;
		if (isSelfPlayer)
		{
			mFriendCardId=friendCardId;
			mFriendId=friendId;
			mChooseFriendId=mFriendId;
			mFriend=GData.BattleTeam[mNowTeamNumber].friendIdx;
			mLeader=GData.BattleTeam[mNowTeamNumber].leaderIdx;
		}
		else
		{
			TFightTeamData data=GData.mTFightTeamDataDic[playerId];
			mFriend=data.friendIdx;
			mFriendId=(uint)data.firndID;
			mFriendCardId=data.firnedCardId;
		}
		MonoSingleton<UI_MainBottom>.Inst.setClickMainButtonAction(false, UI_TeamFightWaiting.sendLeaveRoom);
		Show(true);
	}
	#endregion

	#region Method:	OpenExploreSetting(Normal)
	/// <summary>
	/// Stores the room details and room-master flag and turns on connect-battle mode. mIsDefend is
	/// not changed here.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OpenConnectBattleSetting(bool isRoomMaster, uint friendId, ushort friendCardId, int stageId=0, int roomSN=0,byte lvLimit=0,string roomMsg="",string roomPw="")
	{
		GFunction.CheckInfirmaryState();
		mFriendCardId=friendCardId;
		mFriendId=friendId;
		mChooseFriendId=mFriendId;
		mStageId=stageId;
		mLvLimit=lvLimit;
		mRoomSN=roomSN;
		mRoomMsg=roomMsg;
		mRoomPw=roomPw;
		mIsRoomMaster=isRoomMaster;
		mIsConnectBattle=true;
		mIsChkConnectBattleMember=false;
		mFriend=GData.BattleTeam[mNowTeamNumber].friendIdx;
		mLeader=GData.BattleTeam[mNowTeamNumber].leaderIdx;
		Show(true);
	}

	/// <summary>
	/// The only opener here that sets mIsDefend to true, which makes StartStage pass false to
	/// ChkTeamState.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OpenDefendBattleSetting( int stageId, uint friendId, ushort friendCardId)
	{
		GFunction.CheckInfirmaryState();
		mFriendCardId=friendCardId;
		mFriendId=friendId;
		mChooseFriendId=mFriendId;
		mStageId=stageId;
		mIsConnectBattle=false;
		mIsChkConnectBattleMember=false;
		mIsDefend=true;
		mFriend=GData.BattleTeam[mNowTeamNumber].friendIdx;
		mLeader=GData.BattleTeam[mNowTeamNumber].leaderIdx;
		Show(true);
	}

	/// <summary>
	/// Same setup as the defend opener, but it leaves mIsDefend untouched and clears both
	/// connect-battle flags.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OpenExploreSetting(int stageId, uint friendId, ushort friendCardId)
	{
		GFunction.CheckInfirmaryState();
		mFriendCardId=friendCardId;
		mFriendId=friendId;
		mChooseFriendId=mFriendId;
		mStageId=stageId;
		mIsConnectBattle=false;
		mIsChkConnectBattleMember=false;
		mFriend=GData.BattleTeam[mNowTeamNumber].friendIdx;
		mLeader=GData.BattleTeam[mNowTeamNumber].leaderIdx;
		Show(true);
	}
	#endregion

	#region Close / Clear
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CloseExploreSetting()
	{
		// Static item data survives the close only when mIsGoToItemBag is set. StageInfo is closed
		// first if it is visible, and then this screen is destroyed.
		if (!mIsGoToItemBag)
			ClearStaticItemData();
		if (UISingleton<UI_StageInfo>.ExistAndVisible)
			UISingleton<UI_StageInfo>.CloseAndDestroy();
		UISingleton<UI_ExploreSetting>.CloseAndDestroy();
	}
	#endregion

	#region Clear Static
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ClearStaticData()
	{
		// Resets the saved team number to -1. Being static, mSaveTeamNum is not reset when the
		// screen instance is destroyed.
		mSaveTeamNum=-1;
	}
	#endregion

	#region Load Complete
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnLoadComplete()
	{
		// The per-team arrays are sized to GData.BattleTeam. The item arrays are fixed at six,
		// matching the slot loop below.
		mTeam=new TTeam[GData.BattleTeam.Length];
		mIsFriendRangeEnough=new bool[GData.BattleTeam.Length];
		mItem=new TItem[6];
		mItemData=new TBattleItemData[6];
		mMainCamera=GameObject.Find(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22056)).GetComponent<Camera>();
		mStageInfoBtn=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38536));
		mStartStageBtn=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38552));
		mSetItemBtn=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38580));
		mItemSetting=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38602));
		mItemCloseBtn=GameObjectUtil.FindChildGameObjectByName(mItemSetting,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38628));
		mMaskBak=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15690));
		mStartL=GameObjectUtil.FindChildGameObjectByName(mStartStageBtn,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22738)).GetComponent<UILabel>();
		mCostAPL=GameObjectUtil.FindChildGameObjectByName(mStartStageBtn,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38640)).GetComponent<UILabel>();
		mTeamSampleObj=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22558));
		// The team sample object is looked up and then kept inactive.
		GameObjectUtil.SetGobjActive(mTeamSampleObj, false);
		mSwitchTeamLBtn=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21924));
		mSwitchTeamRBtn=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21930));
		mNowTeamNumL=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22090)).GetComponent<UILabel>();
		mTeamList=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22134));
		mOpenBattleSettingBtn=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38648));

		mSkillTitle=GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22276)).GetComponent<UILabel>();
		// The two skill panels have their text label looked up by the same child name under
		// different parents, so each parent must be found first.
		GameObject skill=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20466));
		mSkillText=GameObjectUtil.FindChildGameObjectByName(skill, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17082)).GetComponent<UILabel>();
		mFriendSkillTitle=GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38678)).GetComponent<UILabel>();
		GameObject p2skill=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38704));
		mFriendSkillText=GameObjectUtil.FindChildGameObjectByName(p2skill, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17082)).GetComponent<UILabel>();
		mDragbox=GameObjectUtil.FindChildGameObjectByName(base.gameObject,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22418));

		AddBtnEvent(mSwitchTeamLBtn, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22574), 0);
		AddBtnEvent(mSwitchTeamRBtn, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22574), 0);

		mAddItem=GameObjectUtil.FindChildGameObjectByName(mItemSetting,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38728));
		mDragObj=GameObjectUtil.FindChildGameObjectByName(mItemSetting,X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38750));

		for (int i=0; i<6; i++)
		{
			// Each slot object is found by a shared base name plus the 1-based suffix i+1.
			GameObject target=GameObjectUtil.FindChildGameObjectByName(mItemSetting, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38776)+(i+1));
			TItem item=new TItem(target);
			mItem[i]=item;
			// A click on a slot card is sent, by method-name string, to
			// CardTriggerButtonClickEvent.
			AddBtnEvent(mItem[i].cardObj, "CardTriggerButtonClickEvent", 0);
			// The lambdas capture item, which is declared inside the loop body, so each handler is
			// bound to its own slot and not to the last one.
			UIEventListener.Get(item.cardObj).onDrag+=(go,delta)=>CardTriggerDragMove(item);
			UIEventListener.Get(item.cardObj).onDragStart+=go=>CardTriggerDragStart(item);
			UIEventListener.Get(item.cardObj).onDragEnd+=go=>CardTriggerDragEnd(item);
		}

		AddBtnEvent(mAddItem, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38822), 0);
		AddBtnEvent(mOpenBattleSettingBtn, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38840), 0);
		AddBtnEvent(mSetItemBtn, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38878), 0);
		AddBtnEvent(mStageInfoBtn, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38898), 0);
		AddBtnEvent(mStartStageBtn, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38920), 0);
		AddBtnEvent(mItemCloseBtn, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38944), 0);
	}
	#endregion
}
