/*
 * Handles the home screen's show and hide, resets its per-visit state, picks backgrounds and
 * Live2D models for each home scene, and chooses random talk lines for a touched sensor.
 * Initialize clears selections and timers to -1, then starts the InitHome coroutine. The static
 * mStateSave is shared by all instances and is set through ResetState and SetState.
 * GetRandomTalkMessage and IsHaveEasterEgg filter the current mTalkData.messageList using sensor
 * words or masks from GConst.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home>
{
	public override void Show(bool isShow)
	{
		// When hiding, the current model's voice fades to zero over 0.5 seconds before the base
		// hide runs.
		if (!isShow && mLive2DCurrent != null)
		{
			mLive2DCurrent.FadeVoice(0f, 0.5f);
		}
		base.Show(isShow);
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			MonoSingleton<AudioSys>.Inst.PlayMusic(2);
		}
		else if (UI_Infirmary.ExistAndVisible)
		{
			MonoSingleton<UI_Infirmary>.Inst.CloseInfirmary();
		}
	}

	private void Initialize()
	{
		// A value of -1 means no selection. For the timers, -1f means not running, since SetHomeBg
		// treats any value below 0f as inactive.
		mCurrentSelection = -1;
		mCurrentSelection0 = -1;
		mCurrentSelection1 = -1;
		mStartTweenIndex = -1;
		mStartTweenIndex1 = -1;
		mLastScene = EHomeScene.None;
		mNowScene = EHomeScene.None;
		mMenuLocked = false;
		mBackgroundOutTimer = -1f;
		mBackgroundInTimer = -1f;
		mVoice2Timer = -1f;
		mMenuDisplayTimer = -1f;
		mMenu0SlideTimer = -1f;
		mMenu1SlideTimer = -1f;
		mL2DForcePlayTime = -1f;
		mCharSlideInTimer = -1f;
		mCharSlideOutTimer = -1f;
		mTalkDisplayTimer = -1f;
		mL2DBlushTimer = -1f;
		OppaiContinueTouchCount = 0;
		mCurrentTalkMessage = default(TTalkMessage);
		SetTalkBoxDisplay(false, 0f);
		ResetLeftMenu();
		// The coroutine starts only after every field above has been reset. It receives the
		// hometown id returned by GFunction.GetHometownIdByStageClear.
		CoroutineManager.StartCoroutineEx(InitHome(GFunction.GetHometownIdByStageClear()), false);
	}

	public static void ResetState()
	{
		// These fields are static, so the reset applies to every instance. mMoraleChar is replaced
		// with a new object, not cleared in place.
		mStateSave = EHomeScene.None;
		mMoraleChar = new TCharacterData(true);
	}

	public static void SetState(EHomeScene scene)
	{
		mStateSave = scene;
	}

	/// <summary>
	/// This is a reverse lookup by value. A key of 0 is treated as not found, so a model stored
	/// under key 0 is never removed.
	/// </summary>
	private void TryRemoveModelFromDic(L2DModel model)
	{
		if (!mL2DDic.ContainsValue(model))
		{
			return;
		}
		ushort key = 0;
		foreach (KeyValuePair<ushort, L2DModel> item in mL2DDic)
		{
			if (item.Value == model)
			{
				key = item.Key;
				break;
			}
		}
		if (key != 0)
		{
			mL2DDic.Remove(key);
		}
	}

	/// <summary>
	/// If the scene's character is already in mL2DDic, that loaded model becomes the scene's model.
	/// Otherwise the field keeps its old value. In the Main scene, a nonzero helper index makes the
	/// helper's group take precedence over the main group.
	/// </summary>
	private void CheckDuplicateL2DModel(EHomeScene scene)
	{
		switch (scene)
		{
		case EHomeScene.None:
		case EHomeScene.Main:
			if (GData.mCurrentHelperIdx != 0)
			{
				TL2DSellData l2DSellDataBySaveIdx = GFunction.GetL2DSellDataBySaveIdx(GData.mCurrentHelperIdx);
				THometownTalkData helperTalkData = GFunction.GetHometownTalkDataById(l2DSellDataBySaveIdx.groupId);
				if (mL2DDic.ContainsKey(helperTalkData.charId))
				{
					mLive2DModelMain = mL2DDic[helperTalkData.charId];
				}
			}
			else
			{
				THometownTalkData mainTalkData = GFunction.GetHometownTalkDataById(mHomeData.mainMenuL2DGroup);
				if (mL2DDic.ContainsKey(mainTalkData.charId))
				{
					mLive2DModelMain = mL2DDic[mainTalkData.charId];
				}
			}
			break;
		case EHomeScene.Lounge:
		{
			THometownTalkData loungeTalkData = GFunction.GetHometownTalkDataById(mHomeData.loungeL2DGroup);
			if (mL2DDic.ContainsKey(loungeTalkData.charId))
			{
				mLive2DModelLounge = mL2DDic[loungeTalkData.charId];
			}
			break;
		}
		case EHomeScene.Laboratory:
		{
			THometownTalkData laboratoryTalkData = GFunction.GetHometownTalkDataById(mHomeData.laboratoryL2DGroup);
			if (mL2DDic.ContainsKey(laboratoryTalkData.charId))
			{
				mLive2DModelLaboratory = mL2DDic[laboratoryTalkData.charId];
			}
			break;
		}
		case EHomeScene.Infirmary:
		{
			THometownTalkData infirmaryTalkData = GFunction.GetHometownTalkDataById(mHomeData.infirmaryL2DGroup);
			if (mL2DDic.ContainsKey(infirmaryTalkData.charId))
			{
				mLive2DModelInfirmary = mL2DDic[infirmaryTalkData.charId];
			}
			break;
		}
		case EHomeScene.InfoCenter:
		case EHomeScene.ConquerWar:
		case EHomeScene.RankWar:
		case EHomeScene.ExploreTeam:
		case EHomeScene.BountyMission:
		{
			THometownTalkData infoCenterTalkData = GFunction.GetHometownTalkDataById(mHomeData.infoCenterL2DGroup);
			if (mL2DDic.ContainsKey(infoCenterTalkData.charId))
			{
				mLive2DModelInfoCenter = mL2DDic[infoCenterTalkData.charId];
			}
			break;
		}
		}
	}

	private void SetHomeBg(EHomeScene iScene)
	{
		// On the first transition there is no last scene, so the fade-out starts at full length.
		// If a fade-in is partway done, the fade-out takes over its remaining time. For example,
		// an in-timer at 0.2 becomes an out-timer of 0.2. A fade-out that is already running is
		// left unchanged.
		if (mLastScene == default(EHomeScene))
		{
			mBackgroundOutTimer = MENU_DISPLAY_TRANSITION_TIME;
		}
		else if (mBackgroundOutTimer < 0f)
		{
			if (mBackgroundInTimer >= 0f)
			{
				mBackgroundOutTimer = mBackgroundInTimer;
				mBackgroundInTimer = -1f;
			}
			else
			{
				mBackgroundOutTimer = MENU_DISPLAY_TRANSITION_TIME;
			}
		}
	}

	private void SetHomeBgTexture(EHomeScene iScene)
	{
		switch (iScene)
		{
		case EHomeScene.Main:
			mBackground.mainTexture = mMainBg;
			break;
		case EHomeScene.Lounge:
		case EHomeScene.Morale:
			mBackground.mainTexture = mLoungeBg;
			break;
		case EHomeScene.InfoCenter:
		case EHomeScene.ConquerWar:
		case EHomeScene.RankWar:
		case EHomeScene.ExploreTeam:
		case EHomeScene.BountyMission:
			mBackground.mainTexture = mInfoCenterBg;
			break;
		case EHomeScene.Laboratory:
			mBackground.mainTexture = mLaboratoryBg;
			break;
		case EHomeScene.Infirmary:
			mBackground.mainTexture = mInfirmaryBg;
			break;
		case EHomeScene.MailRoom:
		case EHomeScene.None:
			// MailRoom and None clear the texture. Scenes not listed here leave the texture
			// unchanged.
			mBackground.mainTexture = null;
			break;
		}
	}

	private bool IsHaveEasterEgg()
	{
		for (int i = 0; i < mTalkData.messageList.Count; i++)
		{
			// WORD_CHECK[1] is the same word GetRandomTalkMessage uses for sensor index 257.
			ushort cWORD_CHECK = GConst.WORD_CHECK[1];
			if (THometownTalkData.FindBySensor2(mTalkData.messageList[i], cWORD_CHECK))
			{
				return true;
			}
		}
		return false;
	}

	internal TTalkMessage GetRandomTalkMessage(int iSensorIdx)
	{
		TTalkMessage result = default(TTalkMessage);
		if (mTalkData.charId == 0 || mTalkData.groupId == 0 || mTalkData.messageList == null)
		{
			return result;
		}
		// Indices 256 to 271 select WORD_CHECK[index - 256], so 258 uses WORD_CHECK[2]. Indices 0
		// to 255 use the sensor area table instead. Any other index returns the default message.
		if (iSensorIdx >= 272)
		{
			return result;
		}
		if (iSensorIdx >= 256)
		{
			ushort sensorWord = GConst.WORD_CHECK[iSensorIdx - 256];
			List<TTalkMessage> list = new List<TTalkMessage>();
			for (int j = 0; j < mTalkData.messageList.Count; j++)
			{
				if (THometownTalkData.FindBySensor2(mTalkData.messageList[j], sensorWord))
				{
					list.Add(mTalkData.messageList[j]);
				}
			}
			if (list.Count != 0)
			{
				// The upper bound of Random.Range is exclusive for ints, so each matching message
				// is equally likely.
				int index2 = UnityEngine.Random.Range(0, list.Count);
				result = list[index2];
			}
			return result;
		}
		if (iSensorIdx < 0)
		{
			return result;
		}
		int areaIdx = -1;
		// The position of the sensor id in sensorAreaIdAy selects the DWORD_CHECK mask, not the id
		// itself.
		for (int i = 0; i < mTalkData.sensorAreaIdAy.Length; i++)
		{
			if (mTalkData.sensorAreaIdAy[i] == iSensorIdx)
			{
				areaIdx = i;
				break;
			}
		}
		if (areaIdx < 0 || areaIdx >= GConst.DWORD_CHECK.Length)
		{
			return result;
		}
		uint sensorMask = GConst.DWORD_CHECK[areaIdx];
		List<TTalkMessage> list2 = new List<TTalkMessage>();
		for (int k = 0; k < mTalkData.messageList.Count; k++)
		{
			if (THometownTalkData.FindBySensor(mTalkData.messageList[k], sensorMask))
			{
				list2.Add(mTalkData.messageList[k]);
			}
		}
		if (list2.Count != 0)
		{
			int index = UnityEngine.Random.Range(0, list2.Count);
			result = list2[index];
		}
		return result;
	}

	private bool IsUIOnTop(Vector3 worldPos)
	{
		// The point is projected from the Live2D camera through viewport space into the NGUI
		// camera's world space. A ray is then cast forward from z = -100.
		Vector3 vector = mLive2DCamera.WorldToViewportPoint(worldPos);
		vector = NGUIUtil.CameraFor2DUI.ViewportToWorldPoint(vector);
		vector.z = -100f;
		Ray ray = new Ray(vector, Vector3.forward);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 100000f))
		{
			if (hitInfo.collider.gameObject.transform.IsChildOf(base.transform))
			{
				return true;
			}
			DLog.Log(this, "yyou gameobject touched :" + hitInfo.collider.gameObject.name);
			return false;
		}
		// If nothing is hit, the result is true. The result is false only when the ray hits an
		// object outside this UI's hierarchy.
		return true;
	}

	public void BackToMain()
	{
		if (GetActiveScene() != EHomeScene.Main)
		{
			// The scene is cleared first, and then the back-button handler runs with no sender.
			SetNowScene(EHomeScene.None);
			OnClickMenuBack(null);
		}
	}
}
