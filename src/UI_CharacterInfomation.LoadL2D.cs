/*
 * Drives the character info screen's slower UI pieces through coroutines: equipment icons, story
 * buttons, the Live2D or touch portrait, the background and the skill-preview models. Each loader
 * has a busy flag that is set before its first frame wait and cleared when its work ends. The
 * portrait, background and preview loaders also have a reload flag: a request made while busy only
 * sets that flag, and the finishing routine starts one more pass, so a burst of requests ends in a
 * single fresh load. Update polls touches and then advances the Live2D expression and talk every
 * frame once the screen is initialized.
 */
using UnityEngine;
using System.Collections;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
	/// <summary>
	/// While icons are loading, a new request is dropped rather than queued, since icon loading has
	/// no reload flag.
	/// </summary>
	void UpdateEquipInfo()
	{
		if (!mIsLoadingIcon)
		{
			CoroutineManager.StartCoroutineEx(UpdateEquipInfoRoutine());
		}
	}

	void UpdateEquipInfoVirtual()
	{
		if (!mIsLoadingIcon)
		{
			CoroutineManager.StartCoroutineEx(UpdateEquipInfoVirtualRoutine());
		}
	}

	private IEnumerator UpdateEquipInfoRoutine()
	{
		mIsLoadingIcon = true;
		// Waits one frame before the icon loader runs.
		yield return null;
		yield return new LoadCurrentEquipIconsRoutine { owner = this };

		mIsLoadingIcon = false;
	}

	private IEnumerator UpdateEquipInfoVirtualRoutine()
	{
		mIsLoadingIcon = true;
		yield return null;

		HardFieldEquipmentUnlockData eqUnlockData = HardDataManager.Instance.GetHardFieldEquipmentUnlockData(
														System.Convert.ToUInt16(mDataList[mCurrentIdx].ID)
													);
		// UpdateEquipIcons draws the equipment's frames, levels and icons.
		yield return UpdateEquipIcons();

		mIsLoadingIcon = false;
	}

	void UpdateStoryInfo()
	{
		// No character is selected at this index, so the story buttons are left as they are.
		if (mDataList.Count <= mCurrentIdx)
		{
			return;
		}

		TCardCollectInfo collectInfo = GFunction.GetCardCollectInfo((ushort)mDataList[mCurrentIdx].BattleData().npcID);

		// i is the slot of the last filled button, and -1 means none is filled yet; the final loop
		// shows slots 0 through i.
		int i = -1;

		TCardCollectDisplayInfo displayInfo = GFunction.GetCardCollectDisplayInfo((ushort)mDataList[mCurrentIdx].CardID);

		// Either of these meetAVG values leaves no meeting button, so the first stage takes slot
		// 0.
		if (collectInfo.meetAVG == 0 || collectInfo.meetAVG == 30000)
		{
			mIsMeet = false;
		}
		else
		{
			mIsMeet = true;

			i++;
			mStoryBtnLabelAy[i].text = GFunction.GetCommStr(60072);

			if (GFunction.IsCardCollected(displayInfo.flagIdx))
			{
				mStoryBtnAy[i].enabled = true;
				mStoryBtnSpriteAy[i].color = mActiveSpriteColor;
				mStoryBtnLabelAy[i].color = mActiveStoryLabelColor;
				GameObjectUtil.SetGobjActive(mStoryBtnArrowAy[i].gameObject, false);

				UIEventListener.Get(mStoryBtnAy[i].gameObject).onClick = OnClickReplayBtn;
			}
			else
			{
				mStoryBtnAy[i].enabled = false;
				mStoryBtnSpriteAy[i].color = mInactiveSpriteColor;
				mStoryBtnLabelAy[i].color = mInactiveStoryLabelColor;
				GameObjectUtil.SetGobjActive(mStoryBtnArrowAy[i].gameObject, false);
			}
		}

		// Only the first stage that cannot be played yet gets a specific handler. For example, if
		// stage A is cleared and stage B lacks level, B gets OnClickLvNoEnough and an uncleared
		// stage C after it keeps OnClickPreStageNotClearBtn.
		bool isBtnStagePreBattle = false;

		for (int j = 0; j < collectInfo.unlockInfo.Length; j++)
		{
			// A stageId of 0 ends the unlock list.
			if (collectInfo.unlockInfo[j].stageId == 0) break;

			TCardCollectData cardData = GFunction.GetCardCollectData((ushort)mDataList[mCurrentIdx].BattleData().npcID);
			// An empty record skips this stage without using a slot.
			if (cardData.npcId == 0) continue;

			i++;
			mStoryBtnLabelAy[i].text = GFunction.GetStageName(System.Convert.ToInt32(collectInfo.unlockInfo[j].stageId));

			bool isKizunaNotEnough = cardData.kizuna < collectInfo.unlockInfo[j].kizunaNeed;
			bool isLvNotEnough = cardData.lv < collectInfo.unlockInfo[j].lvNeed;

			UIEventListener.VoidDelegate onClick = OnClickPreStageNotClearBtn;
			bool isCleared = false;
			bool showArrow = false;

			// The kizuna and level requirements are checked before the clear state, so a stage the
			// character no longer meets the requirements for is never shown as cleared.
			if (isKizunaNotEnough || isLvNotEnough)
			{
				if (!isBtnStagePreBattle)
				{
					if (isKizunaNotEnough && isLvNotEnough)
					{
						onClick = OnClickBothNoEnough;
					}
					else if (isKizunaNotEnough)
					{
						onClick = OnClickKizunaNoEnough;
					}
					else
					{
						onClick = OnClickLvNoEnough;
					}

					isBtnStagePreBattle = true;
				}
			}
			else if (GFunction.ChkStageAllClear(System.Convert.ToInt32(collectInfo.unlockInfo[j].stageId)))
			{
				isCleared = true;
				onClick = OnClickReplayBtn;
			}
			else if (!isBtnStagePreBattle)
			{
				// If the stage's city is open, the button shows an arrow and redirects to the
				// stage; otherwise it reports that the point has not been reached.
				if (!GFunction.ChkIsOpenPointId(GFunction.GetCityIdForStageId(System.Convert.ToInt32(collectInfo.unlockInfo[j].stageId))))
				{
					onClick = OnClickPointNotArriveBtn;
				}
				else
				{
					showArrow = true;
					onClick = OnClickRedirectBtn;
				}

				isBtnStagePreBattle = true;
			}

			mStoryBtnAy[i].enabled = true;
			mStoryBtnSpriteAy[i].color = isCleared ? mActiveSpriteColor : mInactiveSpriteColor;
			mStoryBtnLabelAy[i].color = isCleared ? mActiveStoryLabelColor : mInactiveStoryLabelColor;
			GameObjectUtil.SetGobjActive(mStoryBtnArrowAy[i].gameObject, showArrow);

			UIEventListener mEvent = UIEventListener.Get(mStoryBtnAy[i].gameObject);
			mEvent.onClick = onClick;

			// Buttons are stacked 90 units apart from -311, so slot 2 sits at y = -491.
			mStoryBtnAy[i].transform.localPosition = new Vector3(0.0f, -311.0f - (i * (float)90.0f), 0f);
		}

		// Shows the filled buttons and hides every button after the last filled one, so the button arrays
		// must hold at least unlockInfo.Length + 1 entries: one meeting button plus one per stage.
		for (int k = 0; k < collectInfo.unlockInfo.Length + 1; k++)
		{
			GameObjectUtil.SetGobjActive(mStoryBtnAy[k].gameObject, k <= i);
		}
	}

	void SetCharL2D(ushort iCharId)
	{
		TBattleCharData battleData = GFunction.GetBattleCharData(iCharId);

		// groupId comes from the talk data for the character's live2DActionId.
		mTalkData = GFunction.GetHometownTalkDataById(battleData.live2DActionId);
		// A groupId of 0 means there is no talk data, so any loaded models are unloaded. Nulling
		// the fields right away makes later checks skip them while the unload runs. During a load
		// the unload waits for its reload pass, as a new load does.
		if (mTalkData.groupId == 0)
		{
			if (mIsLoading) { mIsL2DneedReload = true; return; }
			if (mLive2DModel)
			{
				mLive2DModel.StopVoice();
				CoroutineManager.StartCoroutineEx(mLive2DModel.SafeUnLoadAndDestroy());
				mLive2DModel = null;
			}

			if (mTouch2DModel)
			{
				CoroutineManager.StartCoroutineEx(mTouch2DModel.SafeUnLoadAndDestroy());
				mTouch2DModel = null;
			}
			return;
		}

		LoadL2D(mTalkData, iCharId);
	}

	void SetCharPreview()
	{
		// The preview is already loading, so the request only marks one more pass.
		if (mIsLoadingChar) { mIsCharNeedReload = true; return; }

		CoroutineManager.StartCoroutineEx(LoadPreviewChar());
	}

	void LoadL2D(THometownTalkData talkData, ushort iCharId)
	{
		// The talkData and iCharId of a request made during a load are not kept; the reload pass
		// rebuilds them from the current index.
		if (mIsLoading) { mIsL2DneedReload = true; return; }

		CoroutineManager.StartCoroutineEx(LoadL2DRoutine(talkData, iCharId));
	}

	IEnumerator LoadL2DRoutine(THometownTalkData talkData, ushort iCharId)
	{
		mIsLoading = true;
		yield return null;

		// The portrait loader LoadL2DRoutineBody puts the new model in place and clears mIsLoading; a touch
		// portrait has no Live2D model to set up further.
		yield return new LoadL2DRoutineBody { talkData = talkData, iCharId = iCharId, owner = this };
		if (!mLive2DModel)
		{
			yield break;
		}
		// The flag is set again so that requests made during the setup steps below are also
		// deferred.
		mIsLoading = true;

		// Touch stays off until the talk, motion and voice are set up and the render layer is
		// applied.
		mLive2DModel.mCanTouch = false;
		yield return null;

		mLive2DModel.SetTalkInfo(talkData);
		yield return null;

		mLive2DModel.StayMotion();
		yield return null;

		mLive2DModel.StartTalk();
		yield return null;

		mLive2DModel.PlayVoice();
		yield return null;

		yield return null;
		// The render layer is set after two frame waits, once voice playback has started.
		U3DUtils.SetRendererLayer(mLive2DModel.gameObject, "P31UITop");

		mLive2DModel.mCanTouch = true;

		mIsLoading = false;
		yield return null;

		// The reload pass is for the character shown now, whose request set the flag.
		if (mIsL2DneedReload)
		{
			mIsL2DneedReload = false;
			SetCharL2D((ushort)mDataList[mCurrentIdx].CardID);
		}
		yield break;
	}


	void LoadBg()
	{
		if (mIsLoadingBg) { mIsBgNeedReload = true; return; }

		CoroutineManager.StartCoroutineEx(LoadBgRoutine());
	}

	IEnumerator LoadBgRoutine()
	{
		mIsLoadingBg = true;
		yield return null;
		// The background loader LoadBgRoutineBody picks the picture of the character's home city.
		yield return new LoadBgRoutineBody { owner = this };

		mIsLoadingBg = false;
		yield return null;

		if (mIsBgNeedReload)
		{
			mIsBgNeedReload = false;
			// The reload restarts the routine directly, since mIsLoadingBg is already clear.
			CoroutineManager.StartCoroutineEx(LoadBgRoutine());
		}
		yield break;
	}

	IEnumerator LoadPreviewChar()
	{
		mIsLoadingChar = true;
		yield return null;
		// The preview loader LoadPreviewCharRoutine builds the skill-preview caster and target models.
		yield return new LoadPreviewCharRoutine { owner = this };

		mIsLoadingChar = false;

		// Unlike the other loaders, this one checks its reload flag in the same frame it clears
		// the busy flag.
		if (mIsCharNeedReload)
		{
			mIsCharNeedReload = false;
			CoroutineManager.StartCoroutineEx(LoadPreviewChar());
		}
		yield break;
	}

	void Update()
	{
		// Nothing runs until the screen is initialized.
		if (!mInitailized)
		{
			return;
		}

		UpdateTouch();
		UpdateTouch2D();

		UpdateLive2DExpression();
		UpdateLive2DTalk();
	}

	void UpdateTouch2D()
	{
		// Touches on the portrait are handled only while a touch model exists and is active.
		if (!mTouch2DModel || !mTouch2DModel.gameObject.activeSelf)
		{
			return;
		}

		mTouch.ProcessTouches();

		// Only the frame a touch begins counts.
		if (!mTouch.mCurrentTouch.touchBegan)
		{
			return;
		}

		Vector3 pos = mLive2DCamera.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0));

		int mask = LayerMask.GetMask("UI_P31");
		Collider2D[] cols = Physics2D.OverlapPointAll(new Vector2(pos.x, pos.y), mask);

		for (int i = 0; i < cols.Length; i++)
		{
			GameObject go = cols[i].gameObject;

			// Any UI_P31 collider under the touch whose name contains "All" takes the touch, and
			// the model gets no event.
			if (go.name.Contains("All"))
			{
				return;
			}
		}

		int idx = 0;

		// OnTouchEvent runs only when the model reports a touched area, with idx as that area's
		// index.
		if (mTouch2DModel.GetTouchIndex(mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out idx))
		{
			OnTouchEvent(idx);
		}
	}
}
