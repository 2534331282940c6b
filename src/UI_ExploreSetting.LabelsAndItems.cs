/*
 * Sets up the explore screen's labels and item slots. It places the leader and friend markers over
 * team members, fills in and scrolls the leader and friend skill descriptions, and loads, draws
 * and opens the six battle-item slots. Each skill-text setter kills the running scroll tween and
 * resets the text to START_POS before writing new text. It then starts a linear scroll after a
 * one-second delay when the printed width is over 570. Item data comes either straight from the
 * player's battle bag, or from a saved copy with one slot replaced by the item chosen in UI_Bag2.
 * An mStaticItemIdx of -1 picks the first path and is restored after the second.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_ExploreSetting : UISingleton<UI_ExploreSetting>
{
	/// <summary>
	/// aIdx is one-based, so the member read is teamMember[aIdx - 1]. Each call adds half the
	/// rarity sprite's width and height to the label's current position, so repeated calls keep
	/// shifting it. For example, a 100x80 sprite moves the label by (+50, +40).
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void FixLeaderFriendLabelPos(int aIdx, TTeam aTeam)
	{
		Vector3 followLabelPos = new Vector3();

		//フレンドの位置制御
		if (aIdx == mFriend + 1)
		{
			followLabelPos = aTeam.teamFriend.transform.localPosition;

			followLabelPos.x += aTeam.teamMember[aIdx - 1].rareS.localSize.x / 2f;

			//上下位置をラベルの大きさの半分足した所に
			followLabelPos.y += aTeam.teamMember[aIdx - 1].rareS.localSize.y / 2f;

			//位置でセット
			aTeam.teamFriend.transform.localPosition = followLabelPos;
		}

		//リーダーの位置制御
		if (aIdx == mLeader + 1)
		{
			followLabelPos = aTeam.teamLeader.transform.localPosition;

			followLabelPos.x += aTeam.teamMember[aIdx - 1].rareS.localSize.x / 2f;

			//上下位置をラベルの大きさの半分足した所に
			followLabelPos.y += aTeam.teamMember[aIdx - 1].rareS.localSize.y / 2f;

			//位置でセット
			aTeam.teamLeader.transform.localPosition = followLabelPos;
		}
	}

	/// <summary>
	/// Must run before anything indexes charIdx with mLeader, as SetSkillText does first.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateLeaderAndFriend()
	{
		mLeader = GData.BattleTeam[mNowTeamNumber].leaderIdx;
		mFriend = GData.BattleTeam[mNowTeamNumber].friendIdx;
	}

	/// <summary>
	/// Reads the leader from the fight-team data stored under mPlayerId, not from the team
	/// currently on screen, and sets only the leader skill row.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetFightTeamSkillText()
	{
		ushort	skillID;
		string	str;
		string	skillIntro;
		
		TFightTeamData fightDatas = GData.mTFightTeamDataDic[mPlayerId];
		TBattleCharData battleData = GFunction.GetBattleCharData(fightDatas.memberDataAy[fightDatas.leaderIdx].cardId);

		skillID = battleData.leaderSkill.skillID;

		skillIntro = GFunction.GetSkillIntroNameStr(skillID);
		str = GFunction.GetSkillIntroTextStr(skillID);

		// Stopping the old scroll and snapping back to START_POS keeps a previous tween from
		// carrying on with the new text.
		mMoveTween.Kill();
		((Component)mSkillText).transform.localPosition = START_POS;

		//リーダースキルの設置
		mSkillTitle.text = skillIntro;
		mSkillText.text = str;

		//サイズオーバーしているならば、動かす
		Vector2 twSize = mSkillText.printedSize;
		if (twSize.x > 570f)
		{
			MoveSkillText(1f);
		}
	}

	/// <summary>
	/// Fills the leader row and then the friend row. skillID, skillIntro and str are reused, but
	/// the leader text is already assigned before they are overwritten.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetSkillText(int teamNum)
	{
		var skillID			= (ushort)0;
		var str				= string.Empty;
		var skillIntro		= string.Empty;

		UpdateLeaderAndFriend();

		//通常時
		var chData = GFunction.FindCharacterByIndex(GData.BattleTeam[teamNum].charIdx[mLeader]);
		TBattleCharData battleData = chData.BattleData();

		skillID = battleData.leaderSkill.skillID;

		//ステージクリアしていない場合は変更スキルにする
		bool stageClear = GFunction.ChkStageAllClear((int)battleData.leaderSkill.stageID);

		// A stageID of 0 means the skill has no stage condition. Otherwise the full skill is shown
		// only once that stage is all cleared, and until then a fixed message replaces it.
		if (!stageClear && (int)battleData.leaderSkill.stageID != 0)
		{
			skillIntro = $"{UIStringTable.LANG_SKIL_NAME_NORMAL}";
			str = GFunction.GetCommStr(50176);
		}
		else
		{
			skillIntro = $"{UIStringTable.LANG_SKIL_NAME_NORMAL}" + GFunction.GetSkillIntroNameStr(skillID);
			str = GFunction.GetSkillIntroTextStr(skillID);
		}

		mMoveTween.Kill();
		((Component)mSkillText).transform.localPosition = START_POS;

		//リーダースキルの設置
		mSkillTitle.text = skillIntro;
		mSkillText.text = str;
		mSkillTitle.effectColor = MAIN_EFFECT_COLOR;

		//フレンド時
		ushort partnerId = 0;
		byte friendLv = 0;
		ushort freindCardID = 0;

		//フレンド判定
		if (GFunction.ChkIsFriend(mFriendId))
		{
			// For a real friend, the skill of mFriendCardId is shown only when GetBit0_7 on
			// isOpenSkill returns nonzero. Otherwise a placeholder message is shown.
			TFriendData friendData = GFunction.GetFriendDataFromId(mFriendId);

			int enableData = GFunction.GetBit0_7(friendData.isOpenSkill, 0);

			if(enableData != 0)
			{
				var chCardData = GFunction.GetBattleCharData(mFriendCardId);
				skillID = chCardData.leaderSkill.skillID;
				skillIntro = $"{UIStringTable.LANG_UI_exploresetting_2}" + GFunction.GetSkillIntroNameStr(skillID);
				str = GFunction.GetSkillIntroTextStr(skillID);
			}
			else
			{
				skillIntro = $"{UIStringTable.LANG_UI_exploresetting_2}";
				str = GFunction.GetCommStr(50103);
			}
		}
		else
		{
			//ステージIDから、パートナーデータを抽出する
			GFunction.GetStagePartner(mStageId, ref partnerId, ref friendLv, ref freindCardID);

			// With no friend, the stage's own partner is used, and a partnerId of 0 means the
			// stage has none.
			if (partnerId != 0)
			{
				var partnerData = GFunction.GetBattleCharData(partnerId);
				skillID = partnerData.leaderSkill.skillID;
				skillIntro = $"{UIStringTable.LANG_UI_exploresetting_2}" + GFunction.GetSkillIntroNameStr(skillID);
				str = GFunction.GetSkillIntroTextStr(skillID);
			}
			else
			{
				skillIntro = $"{UIStringTable.LANG_UI_exploresetting_2}";
				str = GFunction.GetCommStr(50103);
			}
		}

		mFriendMoveTween.Kill();
		((Component)mFriendSkillText).transform.localPosition = START_POS;
		mFriendSkillTitle.text = skillIntro;

		//スキルテキストの設置
		mFriendSkillText.text = str;

		//サイズオーバーしているならば、動かす
		Vector2 twSize = mSkillText.printedSize;
		if (twSize.x > 570f)
		{
			MoveSkillText(1f);
		}

		twSize = mFriendSkillText.printedSize;
		if (twSize.x > 570f)
		{
			MoveFriendSkillText(1f);
		}
	}
	
	/// <summary>
	/// The target x is the negated RESTART_POS.x minus the printed width, so longer text travels
	/// farther. For example, with RESTART_POS.x at 300 and a width of 800, the target is -1100.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void MoveSkillText(float delaySecs)
	{
		Vector3 targetPos = this.END_POS;

		//次のスキルを表示するために後ろへ
		targetPos.x = -this.RESTART_POS.x - mSkillText.printedSize.x;

		// OnSkillTextFinished runs when the move completes.
		mMoveTween = DOTweentUtil.LocalMove(((Component)mSkillText).transform, targetPos, 7f, delaySecs, Ease.Linear, OnSkillTextFinished);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void MoveFriendSkillText(float delaySecs)
	{
		Vector3 targetPos = this.END_POS;

		//次のスキルを表示するために後ろへ
		targetPos.x = -this.RESTART_POS.x - mFriendSkillText.printedSize.x;

		// The friend scroll keeps its own tween handle, so the leader tween in mMoveTween stays reachable.
		mFriendMoveTween = DOTweentUtil.LocalMove(((Component)mFriendSkillText).transform, targetPos, 7f, delaySecs, Ease.Linear, OnFriendSkillTextMoveComplete);
	}

	/// <summary>
	/// Killed in SetSkillText before the friend text is replaced.
	/// </summary>
	private Tween mFriendMoveTween;

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void InitTeamPos()
	{
		// Shifts the list opposite to the selected team's offset, so a team at x = 1200 puts the
		// list at -1200 and brings that team to the list's origin.
		TransformUtil.SetLocalPositionX(mTeamList.transform, -mTeam[mNowTeamNumber].teamObj.transform.localPosition.x);
	}

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SaveTempCountAndName(string itemName, string itemCount)
	{
		// For example, "Potion" and "3" are stored as "Potion_3".
		mTempNameAndCount = itemName + "_" + itemCount;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LoadTempCountAndName(ref string itemName, ref string itemCount)
	{
		// When nothing is saved, both ref arguments are left as the caller passed them.
		if (mTempNameAndCount != string.Empty)
		{
			string[] str = mTempNameAndCount.Split(new char[]{'_'});
			itemName		= str[0];
			itemCount		= str[1];
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private GameObject GetHitObj()
	{
		RaycastHit raycastHit;
		Ray ray = mMainCamera.ScreenPointToRay(Input.mousePosition);

		// The mask is tested before the item cards, so a click on the open panel's backdrop
		// reports mMaskBak. A hit on anything else, or no hit within 100000 units, returns null.
		if (Physics.Raycast(ray, out raycastHit, 100000f))
		{
			//マスクならば、バックで検知する
			if (((Component)raycastHit.collider).gameObject == mMaskBak)
			{
				return mMaskBak;
			}
			
			TItem[] nowItemAry = mItem;
			for (int idx = 0; idx < nowItemAry.Length; idx++)
			{
				TItem item = nowItemAry[idx];
				if (((Component)raycastHit.collider).gameObject == item.cardObj)
				{
					return item.cardObj;
				}
			}
		}
		return null;
	}

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OpenItem()
	{
		// The slot icons are refreshed while the panel is still at zero scale. The panel then
		// grows to full size over 0.2, and OnOpenItemComplete runs at the end.
		GameObjectUtil.SetGobjActive(mItemSetting, true);
		GameObjectUtil.SetGobjActive(mMaskBak, true);
		SetItemIcon();

		mItemSetting.transform.localScale = Vector3.zero;
		DOTweentUtil.LocalSize(mItemSetting.transform, 1f, 0.2f, Ease.Linear, delegate
		{
			OnOpenItemComplete();
		}, 0f);

		UI_NoviceTeaching.CheckNovice(205, 511);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetItemData()
	{
		//スタティックが-1ならば、初めから
		if (mStaticItemIdx == -1)
		{
			// Copies the first six bag entries and returns without opening the panel.
			for (int i = 0; i < 6; i++)
			{
				mItemData[i] = GData.PlayerBattleItemBag[i];
			}
			return;
		}

		// From here on, mItemData starts from the saved copy and only the slot at mStaticItemIdx
		// takes the item chosen in the bag.
		mItemData = mStaticItemData;

		int changeIdx = -1;
		int bagIdx = -1;
		int count = -1;

		//まず最初のデータを引く
		bagIdx = (int)UI_Bag2.Get_BattleItem.bagIndex;
		// The count is narrowed to byte, so a value above 255 wraps, and 300 becomes 44.
		count = (byte)UI_Bag2.Get_BattleItem.itemCount;

		//選択したアイテムがスタティックと同じならば、中身のみ交換
		for (int i = 0; i < 6; i++)
		{
			if (mStaticItemIdx == i)
			{
				changeIdx = i;
				mItemData[i].bagIndex = bagIdx;
				mItemData[i].itemCount = (byte)count;
				// Marks this slot as changed in mRecordChageItem.
				mRecordChageItem[changeIdx] = 1;
			}
		}

		OpenItem();
		// Resetting to -1 makes the next SetItemData call reload from the player's bag.
		ClearStaticItemData();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetItemIcon()
	{
		for (int i = 0; i < 6; i++)
		{
			//空のデータがあれば、手鏡を消す
			if (mItemData[i].bagIndex == -1)
			{
				mItem[i].cardT.mainTexture = null;
				mItem[i].itemCount.text = string.Empty;
				mItem[i].itemName.text = string.Empty;
				mItem[i].rareS.spriteName = string.Empty;

				GameObjectUtil.SetGobjActive(((Component)mItem[i].itemCount).gameObject, false);
				GameObjectUtil.SetGobjActive(((Component)mItem[i].itemName).gameObject, false);
				GameObjectUtil.SetGobjActive(((Component)mItem[i].rareS).gameObject, false);
			}
			else
			{
				GameObjectUtil.SetGobjActive(((Component)mItem[i].itemCount).gameObject, true);
				GameObjectUtil.SetGobjActive(((Component)mItem[i].itemName).gameObject, true);
				GameObjectUtil.SetGobjActive(((Component)mItem[i].rareS).gameObject, true);

				var items = GFunction.FindItemByIndex((int)mItemData[i].bagIndex);
				int setItemID = (int)items.ItemId;

				GTextureSys.SetItemHeadTexEX(mItem[i].cardT, (ushort)setItemID);

				// LANG_X_X formats the count, so 3 shows as "x3".
				mItem[i].itemCount.text = string.Format($"{UIStringTable.LANG_X_X}", mItemData[i].itemCount);
				mItem[i].itemName.text = GFunction.GetItemName(setItemID);
				mItem[i].rareS.spriteName = GFunction.GetItemRarityPic(setItemID);
			}
		}
	}

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ClearStaticItemData()
	{
		mStaticItemIdx = -1;
	}
}

// Text of the explore setup screen: the opening bracket of a skill title, as UI_BattleSetting
// writes it, and the count shown on an item slot.
static class UIStringTable
{
	/// <summary>
	/// Opens the leader skill title, with the skill name appended when it is shown.
	/// </summary>
	public const string LANG_SKIL_NAME_NORMAL = "[";
	/// <summary>
	/// Opens the friend or partner skill title in the same way.
	/// </summary>
	public const string LANG_UI_exploresetting_2 = "[";
	/// <summary>
	/// The format for an item slot's count, with {0} as the count.
	/// </summary>
	public const string LANG_X_X = "x{0}";
}
