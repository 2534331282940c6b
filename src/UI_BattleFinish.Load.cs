using System.Collections.Generic;
using UnityEngine;

public partial class UI_BattleFinish : UISingleton<UI_BattleFinish>
{
	/// <summary>
	/// Runs once when the screen's objects are loaded: looks up the children by the fields' names
	/// and binds the touch that moves the pages on.
	/// </summary>
	protected override void OnLoadComplete()
	{
		GameObject root = base.gameObject;
		TouchObject = GameObjectUtil.FindChildGameObjectByName(root, "TouchObject");
		UIEventListener.Get(TouchObject).onClick = OnClick_Touch;
		PageS = GameObjectUtil.FindChildGameObjectByName(root, "PageS");

		// the main page: the player's and the members' experience
		MainPage = GameObjectUtil.FindChildGameObjectByName(PageS, "MainPage");
		CharacterBoxS = GameObjectUtil.FindChildGameObjectByName(MainPage, "CharacterBoxS");
		CharacterBox = new GameObject[(byte)BattleConst.MAX_PEOPLE_NUM - 1];	// one box a member, the friend's slot aside
		for (int i = 0; i < CharacterBox.Length; i++)
		{
			CharacterBox[i] = GameObjectUtil.FindChildGameObjectByName(CharacterBoxS, "CharacterBox" + i);
			Com_BattleFinish_ExpBox box = CharacterBox[i].GetComponent<Com_BattleFinish_ExpBox>();
			box.SetStart();
			box.SetBoxIndex(i);
		}
		mUI_PlayerExpText = ComponentUtil.GetChildComponentByName<UILabel>(MainPage, "PlayerExpText");
		mUI_CharacterExpText = ComponentUtil.GetChildComponentByName<UILabel>(MainPage, "CharacterExpText");
		mUI_PlayerExpBar = ComponentUtil.GetChildComponentByName<UISprite>(MainPage, "PlayerExpBar");
		mPlayerNameText = ComponentUtil.GetChildComponentByName<UILabel>(MainPage, "PlayerNameText");
		mUIDieTip = GameObjectUtil.FindChildGameObjectByName(MainPage, "DieTip");

		// the player's level up
		mPlayerLevelUpEf = GameObjectUtil.FindChildGameObjectByName(PageS, "PlayerLevelUpEf");
		mPlayerLevelUpPage = GameObjectUtil.FindChildGameObjectByName(PageS, "PlayerLevelUpPage");
		mUIPlayerLevel_Old = ComponentUtil.GetChildComponentByName<UILabel>(mPlayerLevelUpPage, "PlayerLevel_Old");
		mUIPlayerLevel_Now = ComponentUtil.GetChildComponentByName<UILabel>(mPlayerLevelUpPage, "PlayerLevel_Now");
		mUIPlayerApMax_Old = ComponentUtil.GetChildComponentByName<UILabel>(mPlayerLevelUpPage, "PlayerApMax_Old");
		mUIPlayerApMax_Now = ComponentUtil.GetChildComponentByName<UILabel>(mPlayerLevelUpPage, "PlayerApMax_Now");
		mUIPlayerFriendMax_Old = ComponentUtil.GetChildComponentByName<UILabel>(mPlayerLevelUpPage, "PlayerFriendMax_Old");
		mUIPlayerFriendMax_New = ComponentUtil.GetChildComponentByName<UILabel>(mPlayerLevelUpPage, "PlayerFriendMax_New");
		mUIPlayerBpMax_Old = ComponentUtil.GetChildComponentByName<UILabel>(mPlayerLevelUpPage, "PlayerBpMax_Old");
		mUIPlayerBpMax_Now = ComponentUtil.GetChildComponentByName<UILabel>(mPlayerLevelUpPage, "PlayerBpMax_Now");
		mUIPlayerFindUp_Old = ComponentUtil.GetChildComponentByName<UILabel>(mPlayerLevelUpPage, "PlayerFindUp_Old");
		mUIPlayerFindUp_Now = ComponentUtil.GetChildComponentByName<UILabel>(mPlayerLevelUpPage, "PlayerFindUp_Now");

		// the items got, their box and their opening effects
		GetItemPage = GameObjectUtil.FindChildGameObjectByName(PageS, "GetItemPage");
		Box_Clone = GameObjectUtil.FindChildGameObjectByName(root, "Box_Clone");
		EFClone = GameObjectUtil.FindChildGameObjectByName(root, "EFClone");
		for (int i = 0; i < Get_10.Length; i++)	// the pooled boxes, one a seat of the largest layout
		{
			GameObject box = GameObjectUtil.FindChildGameObjectByName(GetItemPage, "Box" + i);
			UIEventListener.Get(box).onClick = OnClick_DetailOpen;
			AllBoxS.Add(box);
		}
		mEffBoxAy = new GameObject[7];	// a rarity's effect, rarities 0-6
		for (int i = 0; i < mEffBoxAy.Length; i++)
		{
			mEffBoxAy[i] = GameObjectUtil.FindChildGameObjectByName(EFClone, "EffBox" + i);
		}

		// a stage's clear: its step rewards' boxes and the items got on its map
		mStageClearPage = GameObjectUtil.FindChildGameObjectByName(PageS, "StageClearPage");
		mStageRewardBox = GameObjectUtil.FindChildGameObjectByName(mStageClearPage, "StageRewardBox");
		mStageRewardTrans = mStageRewardBox.transform;
		cStageRewardBoxPos = mStageRewardTrans.localPosition;
		mStageRewardBoxsAy = new StageRewardBoxData[ExploreGet_5.Length];
		for (int i = 0; i < mStageRewardBoxsAy.Length; i++)
		{
			mStageRewardBoxsAy[i] = new StageRewardBoxData(true);
			mStageRewardBoxsAy[i].gObjBox = GameObjectUtil.FindChildGameObjectByName(mStageRewardBox, "Reward" + (i + 1));	// the click reads the index after its six letters
			mStageRewardBoxsAy[i].transBox = mStageRewardBoxsAy[i].gObjBox.transform;
			UIEventListener.Get(mStageRewardBoxsAy[i].gObjBox).onClick = StageRewardBoxClick;
		}
		mStageItemBox = GameObjectUtil.FindChildGameObjectByName(mStageClearPage, "StageItemBox");
		mStageItemTrans = mStageItemBox.transform;
		mStageClickItem = GameObjectUtil.FindChildGameObjectByName(root, "StageClickItem");
		UIEventListener.Get(mStageClickItem).onClick = OnClick_DetailOpen;
		cStageItemLineMax = 5;
		cStageItemStartPos = new Vector2(-240f, 0f);
		cStageItemGap = new Vector2(120f, -120f);
	}
}
