using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home>
{
	#region Action Routine Control

	private void UpdateActionRoutine()
	{
		if (mActionRoutine.Count <= 0)
		{
			// if all of the routine has done, return
			return;
		}

		// An item is played on one frame, then timed on later frames; removal happens only once
		// the accumulated time exceeds its time, so an item with time 0 still lasts at least one
		// extra frame.
		if (mActionRoutine[0].isPlaying)
		{
			// the current action is under processing, increment action timer
			mActionRoutineTimer += Time.deltaTime;

			// if the current action is over, remove it and reset the action timer to 0
			if (mActionRoutine[0].time < mActionRoutineTimer)
			{
				// Removing index 0 shifts the next item to the front; it starts on the following
				// frame, not this one.
				mActionRoutine.RemoveAt(0);

				// reset action timer to 0
				mActionRoutineTimer = 0.0f;

				if (mActionRoutine.Count == 0)
				{ // close the talk box at the end of the action routine
					SetTalkBoxDisplay(false, 0.0f);
					OnActionRoutineEnd();
				}
			}
			return;
		}

		TActionRoutineItem action = mActionRoutine[0];

		// play the action
		if (mLive2DModelMorale != null)
		{
			// All four motion ids at 0 means the item changes no motion, so the current motion
			// keeps playing.
			if (action.act != 0 || action.emo != 0 || action.actA != 0 || action.emoA != 0)
			{
				mLive2DModelMorale.PlayMotionQueue(action.act, action.emo, action.actA, action.emoA, 1);
			}

			// A voice above 0 plays that voice, -1 stops the current one, and any other value
			// leaves the voice untouched.
			if (action.voice > 0)
			{
				mLive2DModelMorale.PlayVoice(action.voice, action.voiceStart, action.voiceVol, action.voicePitch);
			}
			else if (action.voice == -1)
			{
				mLive2DModelMorale.StopVoice();
			}
		}
		else if (mTouch2DModelMorale != null)
		{
			if (action.voice > 0)
			{
				mTouch2DModelMorale.PlayVoice(action.voice, action.voiceStart, action.voiceVol, action.voicePitch);
			}
			else if (action.voice == -1)
			{
				mTouch2DModelMorale.StopVoice();
			}
		}

		if (action.textId > 0)
		{ // if the text id param of the action is > 0, display text on talk box
			SetTalkBox(mTalkCharNameCache, GFunction.GetParseText(GFunction.GetLive2DTalkStr(action.textId)));
			SetTalkBoxDisplay(true, 0.0f);
		}

		// set action's isPlaying to true
		action.isPlaying = true;

		// replace the current action with the action set with true isPlaying
		mActionRoutine[0] = action;
	}

	private void OnClickMoraleStartBtn(GameObject obj)
	{
		TFacilityLevel facilityLevelData = GFunction.GetFacilityLevelData(1, GData.LoungeLevel);
		// Sessions used must stay below the daily allowance from the facility level plus the
		// sessions bought, e.g. 3 used with 3 allowed and 1 bought still starts.
		if (GData.mMoraleCount < facilityLevelData.param1 + GData.mMoraleCountPurchased)
		{ // if morale count is enough, start skinship
			// The button is disabled before sending so a second tap cannot send another start
			// request while waiting.
			mMoraleStartBtn.enabled = false;
			GFunction.UI_SetButtonMask(mMoraleStartBtn.gameObject, false);
			SendMoraleStartProtocol();
			MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
		}
		else
		{ // if morale count is not enough, call store info protocol
			RequestStoreInfo();
		}
	}

	private void OnClickMoraleScreenBtn(GameObject obj)
	{
		SetActionRoutineAnchorNextPoint();
	}

	private void OnClickSkinshipHelpBtn(GameObject obj)
	{
		MonoSingleton<UI_Help>.Inst.OpenAvgHelp(6, 603);
	}

	private void RequestStoreInfo()
	{
		PacketData data = new PacketData();

		data.Push((ushort)13);

		data.SendMsg(14, 13);

		// open wait modal to wait for server response
		GData.mSODSocket.StartWaitServer(14, 13, data);

		// Set wait server response action
		GData.mSODSocket.WaitServerResponse(ConfirmRestoreMoraleCount);
	}

	private void ConfirmRestoreMoraleCount()
	{
		if (GData.mStoreSaveDic.ContainsKey((ushort)13))
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(60077), GData.mStoreSaveDic[(ushort)13].Price), CheckCrystalEnough);
		}
		else
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60079));
		}
	}

	private void CheckCrystalEnough(params int[] praAy)
	{
		// This reads the price without checking the key; the send method below checks again before
		// building the packet.
		if (GFunction.IsCrystalEnough(GData.mStoreSaveDic[(ushort)13].Price))
		{
			SendMoraleCountRestoreProtocol(new int[0]);
		}
	}

	private void SendMoraleCountRestoreProtocol(params int[] praAy)
	{
		if (!GData.mStoreSaveDic.ContainsKey((ushort)13))
		{
			return;
		}

		TStoreSave store = GData.mStoreSaveDic[(ushort)13];
		if (!GFunction.IsCrystalEnough(store.Price))
		{
			return;
		}

		PacketData data = new PacketData();

		data.Push((ushort)13);

		data.Push((uint)GData.mStoreSaveDic[(ushort)13].Price);

		data.SendMsg(14, 14);

		GData.mSODSocket.StartWaitServer(14, 14, data);
	}

	public void OnSendMoraleCountRestoreProtocolResult()
	{
		UpdateMoraleCount();

		mMoraleStartBtn.enabled = false;

		GFunction.UI_SetButtonMask(mMoraleStartBtn.gameObject, false);

		SendMoraleStartProtocol();

		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
	}

	/// <summary>Send home controller start skinship protocol to server.</summary>
	private void SendMoraleStartProtocol()
	{
		PacketData data = new PacketData();

		data.Push((byte)mMoraleChar.BagOrder);

		data.Push((byte)mMoraleChar.BagIndex);

		data.Push((ushort)mMoraleChar.CardID);

		data.SendMsg(2, 16);

		GData.mSODSocket.StartWaitServer(2, 16, data);
	}

	private void SendMoraleEndProtocol(byte res)
	{
		// The end result is kept because the server reply carries only a status, and the saved
		// value picks the reaction range.
		mSkinshipResSave = res;

		PacketData data = new PacketData();

		data.Push(res);

		data.Push((byte)mMoraleChar.BagOrder);

		data.Push((byte)mMoraleChar.BagIndex);

		data.Push((ushort)mMoraleChar.CardID);

		data.SendMsg(2, 18);

		GData.mSODSocket.StartWaitServer(2, 18, data);
	}

	public void OnSendMoraleStartProtocolResult(byte res)
	{
		UpdateMoraleCount();

		MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);

		byte stat = res;

		if (stat == 0)
		{
			DoSkinshipStart();

			GMissionMgr.UpdateMissionCond(EMissionCond.CharTalk, 0U, 1U);
		}
		else if (stat == 1)
		{
			mMoraleStartBtn.enabled = false;

			GFunction.UI_SetButtonMask(mMoraleStartBtn.gameObject, false);
		}
	}

	public void OnSendMoraleEndProtocolResult(byte res)
	{
		byte stat = res;

		if (stat == 0)
		{
			if (mSkinshipResSave == 0)
			{
				// A saved result of 0 draws from action sub-groups 1 to 10, a result of 1 from 11
				// to 20; other values play nothing.
				StartActionRoutineRange(1, 10);
			}
			else if (mSkinshipResSave == 1)
			{
				StartActionRoutineRange(11, 20);
			}
		}
		else if (stat == 1)
		{
			OnSkinshipEnd();
		}
	}

	public void StartActionRoutineRange(int min, int max)
	{
		List<TActionRoutineData> actionPool = new List<TActionRoutineData>();

		for (int i = 0; i < mMoraleData.actionList.Count; i++)
		{
			TActionRoutineData act = mMoraleData.actionList[i];
			// Both bounds are inclusive.
			if (act.subGroupId >= min && act.subGroupId <= max)
			{
				actionPool.Add(act);
			}
		}

		// With no matching action, the session still has to be closed, or the screen button and
		// session state stay open.
		if (actionPool.Count == 0)
		{
			UnityEngine.Debug.Log("Can't find action!");

			OnActionRoutineEnd();
			return;
		}

		mMoraleScreenBtn.enabled = true;

		// Random.Range with int arguments excludes the maximum, so the index is always within the
		// pool.
		int rndIdx = UnityEngine.Random.Range(0, actionPool.Count);

		PlayActionRoutine(actionPool[rndIdx]);
	}

	public void StartActionRoutine(int idx)
	{
		mMoraleScreenBtn.enabled = true;

		// Indices at or past the end of the action list end the routine instead of throwing.
		if (idx < mMoraleData.actionList.Count)
		{
			PlayActionRoutine(mMoraleData.actionList[idx]);
		}
		else
		{
			UnityEngine.Debug.Log("can't start action. skinship data id = " + mMoraleData.id + ", acction number = " + idx);

			OnActionRoutineEnd();
		}
	}

	public void OnActionRoutineEnd()
	{
		mMoraleScreenBtn.enabled = false;

		UpdateMoraleInfo();

		ShowStageUnlockHint();

		OnSkinshipEnd();
	}

	private void ShowStageUnlockHint(params int[] praAy)
	{
		if (GData.mStageUnlockHintList.Count > 0)
		{
			MonoSingleton<UI_StoryHint>.Inst.Value_OpenMsg();
		}
	}

	private void SkinshipEffect(Vector3 pos, float add)
	{
		int type;

		// The effect strength is graded by the change: above 3 gives 2, above 0 up to 3 gives 1,
		// from -3 up to 0 gives -1, below -3 gives -2; a change of exactly 0 counts as negative.
		if (add > 0.0f)
		{
			if (add > 3.0f)
			{
				type = 2;
			}
			else
			{
				type = 1;
			}
		}
		else if (add < -3.0f)
		{
			type = -2;
		}
		else
		{
			type = -1;
		}

		HappyEffect(pos, type);
	}

	private void SetActionRoutineAnchorNextPoint()
	{
		// A tap on the screen ends the playing item when it may be cut short; the next one starts
		// on the following frame.
		if (mActionRoutine.Count > 0 && mActionRoutine[0].isPlaying && mActionRoutine[0].isInteruptible)
		{
			mActionRoutineTimer = float.MaxValue;
		}
	}

	public void PlayActionRoutine(TActionRoutineData routineData)
	{
		mActionRoutineTimer = 0.0f;
		mActionRoutine.Clear();

		for (int i = 0; i < routineData.routineItems.Count; i++)
		{
			// Items are cloned so marking them as playing leaves the shared routine data unchanged.
			mActionRoutine.Add(routineData.routineItems[i].Clone());
		}
	}

	private void SetTalkBox(string iName, string iMsg)
	{
		mTalkPanelName.text = iName;

		SetTalkBoxMessage(iMsg);
	}

	public void RefreshMoraleInfo()
	{
		UpdateMoraleInfo();

		UpdateMoraleCount();
	}

	private void UpdateMoraleInfo()
	{
		// Card ID 0 means no morale character is chosen.
		if ((ushort)mMoraleChar.CardID == 0)
		{
			return;
		}

		TCardCollectData collectData = GFunction.GetCardCollectData((ushort)mMoraleChar.BattleData().npcID);

		int kizunaLv = GFunction.GetKizunaLevel(collectData.kizuna);

		int moraleLv = GFunction.GetMoraleLevel(mMoraleChar.Morale);

		mMoraleCharNameLabel.text = mMoraleChar.Name;

		mMoraleKizunaSprite.spriteName = GFunction.GetKizunaSpriteName(kizunaLv);

		mMoraleKizunaLabel.text = GFunction.GetKizunaName(kizunaLv);

		mMoraleMoraleSprite.spriteName = GFunction.GetMoraleSpriteName(moraleLv);

		mMoraleMoraleLabel.text = GFunction.GetMoraleName(moraleLv);
	}

	private void UpdateMoraleCount()
	{
		// Sessions left today: the lounge allowance plus the sessions bought, less those used.
		TFacilityLevel facilityLevelData = GFunction.GetFacilityLevelData(1, GData.LoungeLevel);

		int remain = facilityLevelData.param1 + GData.mMoraleCountPurchased - GData.mMoraleCount;

		mMoraleCountLabel.text = Mathf.Max(0, remain).ToString();
	}

	private void ResetMoraleChar()
	{
		mMoraleChar = new TCharacterData(true);
	}

	#endregion
}
