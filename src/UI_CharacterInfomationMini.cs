/*
 * Shows a compact character detail panel with tabs for stats, skills, intro text and resistances.
 * Beside the tabs it shows a touchable Live2D or T2D portrait and a small battle scene that
 * previews skill animations. Callers first store a character through one of the static SetData
 * overloads. OnLoadComplete binds and clones the widgets once; each OnShow(true) then restores the
 * last tab, fills every label in SetCharInfo and starts coroutines that load the portrait,
 * background and preview models. Update routes touches into OnTouchEvent, which picks a random
 * talk message and drives motion, expression and voice through shared timers that the Update
 * helpers count down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton panel. Static fields hold what SetData stores, so the data is available to whichever
/// instance is shown next.
/// </summary>
public class UI_CharacterInfomationMini : UISingleton<UI_CharacterInfomationMini>
{
	/// <summary>
	/// Tab identifiers, starting at 1. Only File, Skill and Intro have their own tab sprite.
	/// Resistance is opened from a button on the File page and reuses tab index 0.
	/// </summary>
	public enum EInfoPage
	{
		File = 1,
		Skill,
		Intro,
		Resistance
	}

	/// <summary>
	/// Invoked from OnClickCloseBtn before the panel is destroyed. Both virtual-character SetData
	/// overloads set it to null.
	/// </summary>
	private static System.Action mOnCloseCallback;
	/// <summary>
	/// Static, so the last chosen tab survives closing and reopening. OnShow restores it, LoadL2D
	/// reads it to decide portrait visibility, and ResetPageState puts it back to File.
	/// </summary>
	private static EInfoPage mLastPage = EInfoPage.File;

	/// <summary>
	/// Character shown by the next OnShow, set only through SetData. LoadL2D and LoadPreviewChar
	/// read it again after loading to detect that a newer character arrived meanwhile.
	/// </summary>
	private static TCharacterData mData;
	/// <summary>
	/// Filled in OnLoadComplete from the prefab: the active style comes from tab 0 and the inactive
	/// style from tab 1.
	/// </summary>
	private Color mActiveLabelColor;
	private Color mInactiveLabelColor;
	private string mActiveTabSpriteName;
	private string mInactiveTabSpriteName;

	/// <summary>
	/// Display name that replaces the card name only when isVirtualData is true and the string is
	/// not empty.
	/// </summary>
	private static string mVirtualDataName;
	/// <summary>
	/// Equipment for virtual characters. SetCharInfo passes these to GetCharEquipBonus instead of
	/// letting it read the character's own equipment.
	/// </summary>
	private static TWeaponData mWeaponData;
	private static TArmorData mHeadData;
	private static TArmorData mBodyData;
	private static TArmorData mPantsData;
	private static TArmorData mHandData;
	private static TArmorData mAccData;
	/// <summary>
	/// True after either virtual SetData overload and false after the TCharacterData overload.
	/// SetCharInfo uses it to choose the name source and the bonus source.
	/// </summary>
	private static bool isVirtualData;

	/// <summary>
	/// Back button plus four mask colliders around the panel, all wired to OnClickCloseBtn.
	/// </summary>
	private BoxCollider        mCloseBtn               = null;
	private BoxCollider        mMaskL                  = null;
	private BoxCollider        mMaskR                  = null;
	private BoxCollider        mMaskT                  = null;
	private BoxCollider        mMaskB                  = null;
	/// <summary>
	/// mLive2DCamera hosts the L2DRender. mLive2DCameraCalc does the screen-to-world conversion and
	/// supplies the layer mask for hit tests in the touch handlers.
	/// </summary>
	private Camera             mLive2DCamera           = null;
	private Camera             mLive2DCameraCalc       = null;
	private L2DRender          mLive2DRender           = null;
	private Transform          mLive2DRoot             = null;
	/// <summary>
	/// LoadL2D creates at most one of mLive2DModel and mTouch2DModel per load, choosing by
	/// GFunction.ChkCharacterLive2D. Most portrait code branches on which one is set.
	/// </summary>
	private L2DModel           mLive2DModel            = null;
	private T2DModel           mTouch2DModel           = null;
	private L2DTouch           mTouch                  = null;
	private UITexture          mBackground             = null;
	/// <summary>
	/// Talk data for the loaded character. A groupId of 0 means none was found, and SetCharL2D then
	/// loads nothing.
	/// </summary>
	private THometownTalkData  mTalkData               = default(THometownTalkData);
	/// <summary>
	/// True while LoadL2D runs; UpdateTouch ignores input during that time.
	/// </summary>
	private bool               mIsLoading              = false;
	/// <summary>
	/// Keeps LoadPreviewChar from running twice at once.
	/// </summary>
	private bool               mIsLoadingChar          = false;
	/// <summary>
	/// Seconds until the reaction expression is reset; a negative value means no reaction is
	/// active. Sensor 0 touches are counted only while this is non-negative.
	/// </summary>
	private float              mL2DBlushTimer          = 0;
	/// <summary>
	/// While positive, OnTouchEvent ignores new touches so the current reaction can finish. Taken
	/// from the message's forcePlayTime.
	/// </summary>
	private float              mL2DForcePlayTime       = 0;
	/// <summary>
	/// Delay in seconds before the primary voiceId plays after voiceId2. A negative value means no
	/// follow-up voice is pending.
	/// </summary>
	private float              mVoice2Timer            = 0;
	/// <summary>
	/// Message of the latest reaction. UpdateLive2DTalk reads its voiceId when mVoice2Timer runs
	/// out.
	/// </summary>
	private TTalkMessage       mCurrentTalkMessage;
	private UITexture          mL2DSceneTexture;

	/// <summary>
	/// Counts sensor 0 touches made while a reaction expression is active. At 3 it resets and may
	/// switch the reaction to sensor 17.
	/// </summary>
	private int OppaiContinueTouchCount;

	/// <summary>
	/// Three tab sprites and their labels, indexed 0 File, 1 Skill, 2 Intro.
	/// </summary>
	private UISprite[]         mTabAy                  = null;
	private UILabel[]          mTabTextAy              = null;

	private GameObject         mInfoRoot               = null;
	private UILabel            mName                   = null;
	private UISprite           mClassSprite            = null;
	private UILabel            mClassValue             = null;
	private UISprite           mWeaponSprite           = null;
	private UILabel            mWeaponValue            = null;
	private UILabel            mLvValue                = null;
	private UILabel            mHpValue                = null;
	private UILabel            mHpValuePlus            = null;
	private UILabel            mStrValue               = null;
	private UILabel            mStrValuePlus           = null;
	private UILabel            mDefValue               = null;
	private UILabel            mDefValuePlus           = null;
	private UILabel            mHealValue              = null;
	private UILabel            mHealValuePlus          = null;
	private UILabel            mCritValue              = null;
	private UILabel            mCritValuePlus          = null;
	/// <summary>
	/// Template star, hidden after OnLoadComplete. mStarAy holds ten clones of it that SetCharInfo
	/// positions by rarity.
	/// </summary>
	private UISprite           mStarOriginal           = null;
	private UISprite[]         mStarAy                 = null;
	private UIButton           mPage0SubBtn0           = null;
	/// <summary>
	/// Five marks: the first Rank of them use sprite kl and the rest use kl2.
	/// </summary>
	private UISprite[]         mLimitBreakAy           = null;
	private GameObject         mResistRoot             = null;
	private UILabel            mResistFireValue        = null;
	private UILabel            mResistIceValue         = null;
	private UILabel            mResistControlValue     = null;
	private UILabel            mResistFearValue        = null;
	private UILabel            mResistParalysisValue   = null;
	private UILabel            mResistDisabledValue    = null;
	private UIButton           mPage1SubBtn0           = null;

	private GameObject         mSkillRoot              = null;
	private UIScrollView       mSkillScrollView        = null;
	/// <summary>
	/// Four slots: 0 to 2 for the consume skills and 3 for the special skill. Slot 0 is the prefab
	/// widget; 1 to 3 are clones.
	/// </summary>
	private UILabel[]          mSkillNameAy            = null;
	private UILabel[]          mSkillTextAy            = null;
	private UILabel[]          mSkillTypeAy            = null;
	private UIButton[]         mSkillTypeBtnAy         = null;
	private UILabel[]          mSkillBpTextAy          = null;
	private UILabel[]          mSkillConsumeTextAy     = null;
	/// <summary>
	/// Five slots: the leader skill first, then the character skills.
	/// </summary>
	private UILabel[]          mSkillNameAy2           = null;
	private UILabel[]          mSkillTextAy2           = null;
	private UILabel[]          mSkillTypeAy2           = null;
	private UISprite[]         mSkillTypeSpriteAy      = null;
	private GameObject         mSkillPreviewRoot       = null;
	private UIPanel            mSkillPreviewCharStand  = null;
	private UIPanel            mSkillPreviewTargetStand= null;
	private MecanimController  mSkillPreviewChar       = null;
	private MecanimController  mSkillPreviewTarget     = null;
	/// <summary>
	/// Stand positions captured from the prefab before the stands are moved to zero. They are used
	/// as model positions and as the attack target position.
	/// </summary>
	private Vector3            mSkillPreviewCharOriginalPos;
	private Vector3            mSkillPreviewTargetOriginalPos;
	private UITexture          mSkillPreviewSceneTexture = null;
	private Camera             mSkillPreviewSceneCamera = null;

	private GameObject         mIntroRoot         = null;
	private UIScrollView       mIntroScrollView   = null;
	private UILabel            mIntroText         = null;
	private UILabel            mIntroDesigner     = null;
	private UILabel            mIntroCV           = null;
	private UISprite           mIntroSplitLine    = null;

	/// <summary>
	/// Set at the end of OnLoadComplete; Update does nothing until then.
	/// </summary>
	private bool               mInitailized       = false;
	/// <summary>
	/// Local position of the first skill name widget, where the stacked skill layout starts.
	/// </summary>
	private Vector3            mSkillInfoStartPos;

	public GameObject SkillPreviewRoot { get { return mSkillPreviewRoot; } }

	/// <summary>
	/// Hides the other three pages before showing the chosen one. File, Intro and Resistance all
	/// toggle the shared L2DSceneTexture (and File and Resistance also share tab 0), so the show
	/// call has to come last or a later hide would switch them off again. The Skill page swaps the
	/// portrait for the battle preview; the other pages show the portrait and hide the preview.
	/// </summary>
	private void SetPage(EInfoPage iPage)
	{
		mLastPage = iPage;

		switch(iPage)
		{
			case EInfoPage.File:
				SetPageDisplay(EInfoPage.Skill, false);
				SetPageDisplay(EInfoPage.Intro, false);
				SetPageDisplay(EInfoPage.Resistance, false);

				SetPageDisplay(EInfoPage.File, true);
				SetLive2DDisplay(true);
				SetPreviewCharDisplay(false);
				break;
			case EInfoPage.Skill:
				SetPageDisplay(EInfoPage.File, false);
				SetPageDisplay(EInfoPage.Intro, false);
				SetPageDisplay(EInfoPage.Resistance, false);

				SetPageDisplay(EInfoPage.Skill, true);
				SetLive2DDisplay(false);
				SetPreviewCharDisplay(true);
				break;
			case EInfoPage.Intro:
				SetPageDisplay(EInfoPage.File, false);
				SetPageDisplay(EInfoPage.Skill, false);
				SetPageDisplay(EInfoPage.Resistance, false);

				SetPageDisplay(EInfoPage.Intro, true);
				SetLive2DDisplay(true);
				SetPreviewCharDisplay(false);
				break;
			case EInfoPage.Resistance:
				SetPageDisplay(EInfoPage.File, false);
				SetPageDisplay(EInfoPage.Skill, false);
				SetPageDisplay(EInfoPage.Intro, false);

				SetPageDisplay(EInfoPage.Resistance, true);
				SetLive2DDisplay(true);
				SetPreviewCharDisplay(false);
				break;
		}
	}

	/// <summary>
	/// Toggles one page root, its tab sprite and label colour, and its scene texture. File and
	/// Resistance both write tab 0, so the tab ends up active only because SetPage makes the show
	/// call last.
	/// </summary>
	void SetPageDisplay(EInfoPage iPage, bool iShow)
	{
		switch(iPage)
		{
			case EInfoPage.File:
				GameObjectUtil.SetGobjActive(mInfoRoot, iShow);
				mTabAy[0].spriteName = iShow ? mActiveTabSpriteName : mInactiveTabSpriteName;
				mTabTextAy[0].color = iShow ? mActiveLabelColor : mInactiveLabelColor;
				GameObjectUtil.SetGobjActive(mL2DSceneTexture.gameObject, iShow);
				break;
			case EInfoPage.Skill:
				GameObjectUtil.SetGobjActive(mSkillRoot, iShow);
				mTabAy[1].spriteName = iShow ? mActiveTabSpriteName : mInactiveTabSpriteName;
				mTabTextAy[1].color = iShow ? mActiveLabelColor : mInactiveLabelColor;
				// The battle scene texture and its camera are active only while the Skill page is
				// shown.
				GameObjectUtil.SetGobjActive(mSkillPreviewSceneTexture.gameObject, iShow);
				GameObjectUtil.SetGobjActive(mSkillPreviewSceneCamera.gameObject, iShow);
				break;
			case EInfoPage.Intro:
				GameObjectUtil.SetGobjActive(mIntroRoot, iShow);
				mTabAy[2].spriteName = iShow ? mActiveTabSpriteName : mInactiveTabSpriteName;
				mTabTextAy[2].color = iShow ? mActiveLabelColor : mInactiveLabelColor;
				GameObjectUtil.SetGobjActive(mL2DSceneTexture.gameObject, iShow);
				break;
			case EInfoPage.Resistance:
				GameObjectUtil.SetGobjActive(mResistRoot, iShow);
				mTabAy[0].spriteName = iShow ? mActiveTabSpriteName : mInactiveTabSpriteName;
				mTabTextAy[0].color = iShow ? mActiveLabelColor : mInactiveLabelColor;
				GameObjectUtil.SetGobjActive(mL2DSceneTexture.gameObject, iShow);
				break;
		}
	}

	/// <summary>
	/// The close callback runs before CloseAndDestroy; the tutorial check with its fixed arguments
	/// runs after.
	/// </summary>
	private void OnClickCloseBtn(GameObject iGO)
	{
		if(mOnCloseCallback != null)
			mOnCloseCallback();
		CloseAndDestroy();
		UI_NoviceTeaching.CheckNovice(202, 208);
	}

	private void OnClickFileBtn(GameObject iGO)
	{
		SetPage(EInfoPage.File);
	}

	private void OnClickSkillBtn(GameObject iGO)
	{
		SetPage(EInfoPage.Skill);
	}

	private void OnClickIntroBtn(GameObject iGO)
	{
		SetPage(EInfoPage.Intro);
	}

	private void OnClickResistanceBtn(GameObject iGO)
	{
		SetPage(EInfoPage.Resistance);
	}

	/// <summary>
	/// Sensor 19 is only tried when the stored life value, cast to byte, is below the battle data's
	/// lifeVal. OnTouchEvent additionally requires IsHaveEasterEgg(3).
	/// </summary>
	private void OnClickCardiograph(GameObject iGO)
	{
		if((byte)mData.life < mData.BattleData().lifeVal)
			OnTouchEvent(19);
	}

	/// <summary>
	/// Resets the preview character to its start position, its 180 degree facing and visibility, so
	/// every click restarts from the same pose. The clicked button is matched by slot: slots 0 to 2
	/// play Attack_1 to Attack_3 and slot 3 plays Skill_1. Slots are filled in order of the
	/// non-empty consume skills, so a slot number need not equal the skill's position in
	/// skillConsumeAy.
	/// </summary>
	private void OnClickSkillPreviewBtn(GameObject iGO)
	{
		if(mSkillPreviewChar == null)
			return;
		mSkillPreviewChar.StopAllTween();
		mSkillPreviewChar.PositionLocal = mSkillPreviewCharOriginalPos;
		mSkillPreviewChar.Rotation = new Vector3(0.0f, 180.0f, 0.0f);
		mSkillPreviewChar.Visible = true;

		if(iGO == mSkillTypeBtnAy[0].gameObject)
		{
			mSkillPreviewChar.PlayPreview(ESkillAnimation.Attack_1, mSkillPreviewTargetOriginalPos, mSkillPreviewTarget, OnSkillPreviewEnd);
		}
		else if(iGO == mSkillTypeBtnAy[1].gameObject)
		{
			mSkillPreviewChar.PlayPreview(ESkillAnimation.Attack_2, mSkillPreviewTargetOriginalPos, mSkillPreviewTarget, OnSkillPreviewEnd);
		}
		else if(iGO == mSkillTypeBtnAy[2].gameObject)
		{
			mSkillPreviewChar.PlayPreview(ESkillAnimation.Attack_3, mSkillPreviewTargetOriginalPos, mSkillPreviewTarget, OnSkillPreviewEnd);
		}
		else if(iGO == mSkillTypeBtnAy[3].gameObject)
		{
			mSkillPreviewChar.PlayPreview(ESkillAnimation.Skill_1, mSkillPreviewTargetOriginalPos, mSkillPreviewTarget, OnSkillPreviewEnd);
		}
	}

	/// <summary>
	/// Passed to PlayPreview as its completion callback; returns the character to BattleIdle.
	/// </summary>
	private void OnSkillPreviewEnd()
	{
		if(mSkillPreviewChar == null)
			return;
		mSkillPreviewChar.Play(ESkillAnimation.BattleIdle);
	}

	/// <summary>
	/// Turns a sensor index into a reaction: picks a random message, plays its motion queue and
	/// expression values on the Live2D model, arms the expression timer and plays voice. Example:
	/// touches on sensor 0 while mL2DBlushTimer is non-negative raise the counter to 1, 2, 3. The
	/// touch that reaches 3 is replaced by sensor 17 if IsHaveEasterEgg(1) holds, and the counter
	/// resets either way.
	/// </summary>
	private void OnTouchEvent(int iSensorIdx)
	{
		// A running forced reaction swallows every touch, including sensor 0 touches that would
		// otherwise be counted.
		if(mL2DForcePlayTime > 0)
			return;

		if(iSensorIdx == 0 && mL2DBlushTimer >= 0)
		{
			OppaiContinueTouchCount++;
		}

		if(OppaiContinueTouchCount >= 3)
		{
			if(IsHaveEasterEgg(1))
			{
				iSensorIdx = 17;
			}
			OppaiContinueTouchCount = 0;
		}

		// Sensors 18 and 19 are only served when IsHaveEasterEgg confirms that a matching message
		// exists, so they return early otherwise.
		if(iSensorIdx == 18)
		{
			if(!IsHaveEasterEgg(2))
			{
				return;
			}
		}

		if(iSensorIdx == 19)
		{
			if(!IsHaveEasterEgg(3))
			{
				return;
			}
		}

		mCurrentTalkMessage = GetRandomTalkMessage(iSensorIdx);
		// GetRandomTalkMessage returns default(TTalkMessage) when nothing matches, with both
		// fields zero, which stops the reaction here.
		if(mCurrentTalkMessage.sensorArea == 0 && mCurrentTalkMessage.sensorGreet == 0)
			return;

		TL2DActionSet tL2DActionSet = GFunction.GetL2DActionSetById(mCurrentTalkMessage.actionSetId);
		// Motion and expression values apply only to the Live2D model. A T2D model gets voice
		// only.
		if(mLive2DModel)
		{
			mLive2DModel.PlayMotionQueue(tL2DActionSet);
			mLive2DModel.BlushVal = tL2DActionSet.blush;
			mLive2DModel.EyeLightVal = tL2DActionSet.eyeReflect;
			mLive2DModel.YandereVal = tL2DActionSet.yandere;
		}

		// Any non-neutral value arms the reset timer: blush above 0, eyeReflect above -1 or
		// yandere above 0.
		if(tL2DActionSet.blush > 0f || tL2DActionSet.eyeReflect > -1f || tL2DActionSet.yandere > 0f)
		{
			mL2DBlushTimer = 10.5f;
		}

		mL2DForcePlayTime = mCurrentTalkMessage.forcePlayTime;

		// With voiceId2 set, it plays first and voiceId follows one second later through
		// UpdateLive2DTalk, and the expression is held one second longer (11.5 instead of 10.5).
		// Otherwise voiceId plays at once and any pending follow-up is cancelled.
		if(mCurrentTalkMessage.voiceId2 != 0)
		{
			mVoice2Timer = 1f;
			PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId2));

			if(tL2DActionSet.blush > 0f || tL2DActionSet.eyeReflect > -1f || tL2DActionSet.yandere > 0f)
			{
				mL2DBlushTimer = 11.5f;
			}
		}
		else if(mCurrentTalkMessage.voiceId != 0)
		{
			mVoice2Timer = -1f;
			PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId));
		}
	}

	/// <summary>
	/// Reports whether any message matches the second-sensor value WORD_CHECK[iIndex]. Returns
	/// false for an empty message list.
	/// </summary>
	private bool IsHaveEasterEgg(int iIndex)
	{
		for(int i = 0; i < mTalkData.messageList.Count; i++)
		{
			ushort value = GConst.WORD_CHECK[iIndex];
			if(THometownTalkData.FindBySensor2(mTalkData.messageList[i], value))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Handles two index ranges. Indices 256 to 271 select WORD_CHECK[iSensorIdx - 256] and match
	/// with FindBySensor2. Indices 0 to 255 are looked up in sensorAreaIdAy, and the position found
	/// selects a DWORD_CHECK mask matched with FindBySensor. Example: with sensorAreaIdAy {5, 19},
	/// sensor 19 sits at position 1, so DWORD_CHECK[1] is used.
	/// </summary>
	private TTalkMessage GetRandomTalkMessage(int iSensorIdx)
	{
		// Missing talk data, an out-of-range index, an unknown sensor or no matching message all
		// return default(TTalkMessage), which OnTouchEvent treats as no reaction.
		if(mTalkData.charId == 0)
			return default(TTalkMessage);

		if(mTalkData.groupId == 0)
			return default(TTalkMessage);

		if(mTalkData.messageList == null)
			return default(TTalkMessage);

		if(iSensorIdx >= 272)
			return default(TTalkMessage);

		if(iSensorIdx >= 256)
		{
			ushort sensor2 = GConst.WORD_CHECK[iSensorIdx - 256];
			List<TTalkMessage> list = new List<TTalkMessage>();
			for(int i = 0; i < mTalkData.messageList.Count; i++)
			{
				if(THometownTalkData.FindBySensor2(mTalkData.messageList[i], sensor2))
				{
					list.Add(mTalkData.messageList[i]);
				}
			}

			if(list.Count != 0)
			{
				// Integer Random.Range excludes its upper bound, so each collected message can be
				// picked.
				int index = UnityEngine.Random.Range(0, list.Count);
				return list[index];
			}

			return default(TTalkMessage);
		}

		if(iSensorIdx < 0)
			return default(TTalkMessage);

		int sensorIdx = -1;
		for(int i = 0; i < mTalkData.sensorAreaIdAy.Length; i++)
		{
			if(mTalkData.sensorAreaIdAy[i] == iSensorIdx)
			{
				sensorIdx = i;
				break;
			}
		}

		// Also rejects a sensor position that lies past the end of DWORD_CHECK.
		if(sensorIdx < 0 || sensorIdx >= GConst.DWORD_CHECK.Length)
		{
			return default(TTalkMessage);
		}

		uint sensor = GConst.DWORD_CHECK[sensorIdx];
		List<TTalkMessage> sensorList = new List<TTalkMessage>();
		for(int j = 0; j < mTalkData.messageList.Count; j++)
		{
			if(THometownTalkData.FindBySensor(mTalkData.messageList[j], sensor))
			{
				sensorList.Add(mTalkData.messageList[j]);
			}
		}

		if(sensorList.Count != 0)
		{
			int index = UnityEngine.Random.Range(0, sensorList.Count);
			return sensorList[index];
		}

		return default(TTalkMessage);
	}

	/// <summary>
	/// Stops the current voice first so two voices never overlap. The Live2D model takes precedence
	/// when both models exist.
	/// </summary>
	private void PlayCurrentLive2DVoice(int SoundID)
	{
		if(mLive2DModel)
		{
			mLive2DModel.StopVoice();
			mLive2DModel.PlayVoice(SoundID);
		}
		else if(mTouch2DModel)
		{
			mTouch2DModel.StopVoice();
			mTouch2DModel.PlayVoice(SoundID);
		}
	}

	/// <summary>
	/// Changes visibility only when it differs from the current state, so repeated calls do not
	/// fade the voice again. Both directions cancel a pending second voice, and hiding fades the
	/// Live2D voice to 0 over 0.5 seconds. A T2D model is toggled through its GameObject instead.
	/// </summary>
	private void SetLive2DDisplay(bool iShow)
	{
		if(mLive2DModel)
		{
			if(mLive2DModel.Visible != iShow)
			{
				if(iShow)
				{
					mVoice2Timer = -1;
					mLive2DModel.Visible = iShow;
				}
				else
				{
					mVoice2Timer = -1;
					mLive2DModel.FadeVoice(0, 0.5f);
					mLive2DModel.Visible = iShow;
				}
			}
		}
		else if(mTouch2DModel)
		{
			if(mTouch2DModel.gameObject.activeSelf != iShow)
			{
				mVoice2Timer = -1;
				GameObjectUtil.SetGobjActive(mTouch2DModel.gameObject, iShow);
			}
		}
	}

	/// <summary>
	/// Returns early when the root already matches, so repeated SetPage calls do not restart the
	/// Ready pose. Showing resets the position and the 180 degree facing and plays Ready; hiding
	/// stops the animation and tweens.
	/// </summary>
	private void SetPreviewCharDisplay(bool iShow)
	{
		if(mSkillPreviewRoot.activeSelf == iShow)
			return;

		GameObjectUtil.SetGobjActive(mSkillPreviewRoot, iShow);

		// The root still toggles while the preview model is not yet loaded; only the model
		// handling is skipped.
		if(!mSkillPreviewChar)
			return;

		if(iShow == true)
		{
			mSkillPreviewChar.StopAllTween();
			mSkillPreviewChar.PositionLocal = mSkillPreviewCharOriginalPos;
			mSkillPreviewChar.Rotation = new Vector3(0.0f, 180.0f, 0.0f);
			mSkillPreviewChar.Play(ESkillAnimation.Ready);
		}
		else
		{
			mSkillPreviewChar.StopAnimation();
			mSkillPreviewChar.StopAllTween();
		}
	}

	/// <summary>
	/// Builds a packet of seven groups, each a byte bag order, a byte bag index and a ushort id.
	/// The first group is the character, then EquipmentIndex 0 as a weapon and indices 1 to 5 as
	/// armor. An index of -1 writes a group of zeros, so every packet carries all seven groups. The
	/// packet is sent with SendMsg(5, 2) and then handed to StartWaitServer.
	/// </summary>
	private static void SendChangeEquipment()
	{
		PacketData packetData = new PacketData();
		packetData.Push((byte)mData.BagOrder, false);
		packetData.Push((byte)mData.BagIndex, false);
		packetData.Push((ushort)mData.CardID, false);

		if ((int)mData.EquipmentIndex[0] == -1)
		{
			packetData.Push((byte)0, false);
			packetData.Push((byte)0, false);
			packetData.Push((ushort)0, false);
		}
		else
		{
			TWeaponData tWeaponData = GFunction.FindWeaponByIndex((int)mData.EquipmentIndex[0]);
			packetData.Push((byte)tWeaponData.BagOrder, false);
			packetData.Push((byte)tWeaponData.BagIndex, false);
			packetData.Push((ushort)tWeaponData.EquipmentID, false);
		}

		if ((int)mData.EquipmentIndex[1] == -1)
		{
			packetData.Push((byte)0, false);
			packetData.Push((byte)0, false);
			packetData.Push((ushort)0, false);
		}
		else
		{
			TArmorData tArmorData = GFunction.FindEquipmentByIndex((int)mData.EquipmentIndex[1]);
			packetData.Push((byte)tArmorData.BagOrder, false);
			packetData.Push((byte)tArmorData.BagIndex, false);
			packetData.Push((ushort)tArmorData.EquipmentID, false);
		}

		if ((int)mData.EquipmentIndex[2] == -1)
		{
			packetData.Push((byte)0, false);
			packetData.Push((byte)0, false);
			packetData.Push((ushort)0, false);
		}
		else
		{
			TArmorData tArmorData2 = GFunction.FindEquipmentByIndex((int)mData.EquipmentIndex[2]);
			packetData.Push((byte)tArmorData2.BagOrder, false);
			packetData.Push((byte)tArmorData2.BagIndex, false);
			packetData.Push((ushort)tArmorData2.EquipmentID, false);
		}

		if ((int)mData.EquipmentIndex[3] == -1)
		{
			packetData.Push((byte)0, false);
			packetData.Push((byte)0, false);
			packetData.Push((ushort)0, false);
		}
		else
		{
			TArmorData tArmorData3 = GFunction.FindEquipmentByIndex((int)mData.EquipmentIndex[3]);
			packetData.Push((byte)tArmorData3.BagOrder, false);
			packetData.Push((byte)tArmorData3.BagIndex, false);
			packetData.Push((ushort)tArmorData3.EquipmentID, false);
		}

		if ((int)mData.EquipmentIndex[4] == -1)
		{
			packetData.Push((byte)0, false);
			packetData.Push((byte)0, false);
			packetData.Push((ushort)0, false);
		}
		else
		{
			TArmorData tArmorData4 = GFunction.FindEquipmentByIndex((int)mData.EquipmentIndex[4]);
			packetData.Push((byte)tArmorData4.BagOrder, false);
			packetData.Push((byte)tArmorData4.BagIndex, false);
			packetData.Push((ushort)tArmorData4.EquipmentID, false);
		}

		if ((int)mData.EquipmentIndex[5] == -1)
		{
			packetData.Push((byte)0, false);
			packetData.Push((byte)0, false);
			packetData.Push((ushort)0, false);
		}
		else
		{
			TArmorData tArmorData5 = GFunction.FindEquipmentByIndex((int)mData.EquipmentIndex[5]);
			packetData.Push((byte)tArmorData5.BagOrder, false);
			packetData.Push((byte)tArmorData5.BagIndex, false);
			packetData.Push((ushort)tArmorData5.EquipmentID, false);
		}

		packetData.SendMsg(5, 2, false);
		GData.mSODSocket.StartWaitServer(5, 5, packetData, null);
	}

	/// <summary>
	/// Fills every page for one character in a single pass, so switching tabs later needs no
	/// refresh. Stats come from GFunction formulas using level, rarity and rank. Equipment bonuses
	/// appear in separate percentage labels that stay hidden when zero.
	/// </summary>
	private void SetCharInfo(TCharacterData iData)
	{
		TBattleCharData tBD = iData.BattleData();

		mClassValue.text   = GFunction.GetCharacterProfessionStr((byte)tBD.occuType);
		mClassSprite.spriteName = GFunction.GetProfessionPic2((byte)tBD.occuType);
		// The weapon type is divided by 10 before lookup; for example 23 becomes kind 2.
		mWeaponValue.text  = GFunction.GetWeaponKindString_L((byte)((byte)tBD.wpType / 10));
		mWeaponSprite.spriteName = GFunction.GetWeaponSpriteString((byte)((byte)tBD.wpType / 10));

		// Example: level 40, rank 2 and a level cap of 60 give "Lv.40/+60 ". With rank 0 the plus
		// sign and the trailing space are dropped.
		mLvValue.text	   = "Lv." + iData.Level.ToString() + "/" + (((byte)iData.Rank <= 0) ? string.Empty : "+") + GFunction.GetCharLevelMax((byte)tBD.rareVal, (byte)iData.Rank).ToString() + (((byte)iData.Rank <= 0) ? string.Empty : " ");

		mHpValue.text 		  = GFunction.GetCharHp(tBD.hp,   (ushort)iData.Level, (byte)tBD.rareVal, (byte)iData.Rank).ToString();
		mStrValue.text        = GFunction.GetCharAtk(tBD.atk,   (ushort)iData.Level, (byte)tBD.rareVal, (byte)iData.Rank).ToString();
		mDefValue.text        = GFunction.GetCharDef(tBD.def,   (ushort)iData.Level, (byte)tBD.rareVal, (byte)iData.Rank).ToString();
		mHealValue.text 	  = GFunction.GetCharHeal(tBD.heal,  (ushort)iData.Level, (byte)tBD.rareVal, (byte)iData.Rank).ToString();
		mCritValue.text       = tBD.critical.ToString();

		// Virtual characters take their bonus from the equipment stored by SetData; real ones let
		// GetCharEquipBonus read their own equipment.
		TBonusStats BS = default(TBonusStats);
		if(isVirtualData == true)
		{
			GFunction.GetCharEquipBonus(iData, mWeaponData, new TArmorData[] { mHeadData, mBodyData, mPantsData, mHandData, mAccData }, ref BS);
		}
		else
		{
			GFunction.GetCharEquipBonus(iData, ref BS);
		}

		int plusAtk           = BS.atk;
		if(plusAtk != 0)
		{
			GameObjectUtil.SetGobjActive(mStrValuePlus.gameObject, true);
			mStrValuePlus.text = "+" + plusAtk + "%";
		}
		else
		{
			GameObjectUtil.SetGobjActive(mStrValuePlus.gameObject, false);
		}

		int plusDef 		  = BS.def;
		if(plusDef != 0)
		{
			GameObjectUtil.SetGobjActive(mDefValuePlus.gameObject, true);
			mDefValuePlus.text = "+" + plusDef + "%";
		}
		else
		{
			GameObjectUtil.SetGobjActive(mDefValuePlus.gameObject, false);
		}

		int plusHp            = BS.hp;
		if(plusHp != 0)
		{
			GameObjectUtil.SetGobjActive(mHpValuePlus.gameObject, true);
			mHpValuePlus.text = "+" + plusHp + "%";
		}
		else
		{
			GameObjectUtil.SetGobjActive(mHpValuePlus.gameObject, false);
		}

		int plusHeal          = BS.heal;
		if(plusHeal != 0)
		{
			GameObjectUtil.SetGobjActive(mHealValuePlus.gameObject, true);
			mHealValuePlus.text   = "+" + plusHeal + "%";
		}
		else
		{
			GameObjectUtil.SetGobjActive(mHealValuePlus.gameObject, false);
		}

		// The crit bonus is divided by 100 and floored: 250 shows as +2%, while 99 gives 0 and
		// hides the label.
		int plusCrit          = Mathf.FloorToInt(BS.crit / 100.0f);
		if(plusCrit != 0)
		{
			GameObjectUtil.SetGobjActive(mCritValuePlus.gameObject, true);
			mCritValuePlus.text = "+" + plusCrit + "%";
		}
		else
		{
			GameObjectUtil.SetGobjActive(mCritValuePlus.gameObject, false);
		}

		// Stars are centred on the template with a spacing of 36. Odd counts get an extra offset
		// of 23: rare 3 gives offsets -13, 23 and 59, while rare 4 gives -72, -36, 0 and 36. Fewer
		// than six stars use sprite kj3; six or more use kj.
		int rare = (byte)tBD.rareVal;
		if(rare % 2 != 0)
		{
			int half = (rare - 1) / 2;
			for(int i = 0; i < rare; i++)
			{
				mStarAy[i].transform.localPosition = mStarOriginal.transform.localPosition + (i - half) * new Vector3(36, 0, 0) + new Vector3(23, 0, 0);
				GameObjectUtil.SetGobjActive(mStarAy[i].gameObject, true);
				mStarAy[i].spriteName = (rare < 6) ? "kj3" : "kj";
			}
		}
		else
		{
			int half = rare / 2;
			for(int i = 0; i < rare; i++)
			{
				mStarAy[i].transform.localPosition = mStarOriginal.transform.localPosition + (i - half) * new Vector3(36, 0, 0);
				GameObjectUtil.SetGobjActive(mStarAy[i].gameObject, true);
				mStarAy[i].spriteName = (rare < 6) ? "kj3" : "kj";
			}
		}

		// Stars beyond the rarity count are hidden, so a lower-rarity character does not keep
		// stars from the previous one.
		for(int i = rare; i < mStarAy.Length; i++)
		{
			GameObjectUtil.SetGobjActive(mStarAy[i].gameObject, false);
		}

		// Limit-break marks fill from the left: the first Rank marks get kl and the rest of the
		// five get kl2.
		for(int i = 0; i < (byte)mData.Rank; i++)
		{
			mLimitBreakAy[i].spriteName = "kl";
		}

		for(int i = (byte)mData.Rank; i < 5; i++)
		{
			mLimitBreakAy[i].spriteName = "kl2";
		}

		mResistFireValue.text      = tBD.fireResist.ToString();
		mResistIceValue.text       = tBD.coldResist.ToString();
		mResistControlValue.text   = tBD.mindResist.ToString();
		mResistFearValue.text      = tBD.fearResist.ToString();
		mResistParalysisValue.text = tBD.palsyResist.ToString();
		mResistDisabledValue.text  = tBD.disableResist.ToString();

		// Skill widgets are stacked downward from mSkillInfoStartPos. Each text sits its name's
		// height plus 7 below the name, and the next entry starts the text's height plus 34 below
		// the text. Example: start y 0, name height 30 and text height 60 give text y -37 and next
		// entry y -131.
		int n = 0;
		Vector3 skillPos = mSkillInfoStartPos;
		for(int r = 0; r < tBD.skillConsumeAy.Length; r++)
		{
			// Empty skill IDs are skipped without using a slot, but the type label still numbers
			// skills by position, r + 1.
			if((ushort)tBD.skillConsumeAy[r].skillID == 0)
				continue;

			mSkillNameAy[n].text			  = GFunction.GetSkillIntroNameStr((ushort)tBD.skillConsumeAy[r].skillID);
			mSkillTextAy[n].text 				  = GFunction.GetSkillIntroTextStr((ushort)tBD.skillConsumeAy[r].skillID);
			mSkillTypeAy[n].text 				  = GFunction.GetCommStr(20061) + (r + 1).ToString();
			mSkillConsumeTextAy[n].text		  = tBD.skillConsumeAy[r].consumeVal.ToString();
			mSkillTypeSpriteAy[n].spriteName  = GFunction.GetSkillTypePic1((byte)tBD.skillConsumeAy[r].skillType);

			mSkillNameAy[n].transform.localPosition	  = skillPos;
			mSkillTextAy[n].transform.localPosition		  = skillPos + new Vector3(0, -mSkillNameAy[n].height - 7, 0);
			mSkillTypeBtnAy[n].transform.localPosition	  = skillPos + new Vector3(-105, 5, 0);
			mSkillBpTextAy[n].transform.localPosition = skillPos + new Vector3(340, 0, 0);
			mSkillConsumeTextAy[n].transform.localPosition  = skillPos + new Vector3(366, 0, 0);
			mSkillTypeSpriteAy[n].transform.localPosition   = skillPos + new Vector3(245, 4, 0);

			GameObjectUtil.SetGobjActive(mSkillNameAy[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillTextAy[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillTypeBtnAy[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillBpTextAy[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillConsumeTextAy[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillTypeSpriteAy[n].gameObject, true);

			skillPos = mSkillTextAy[n].transform.localPosition + new Vector3(0, -mSkillTextAy[n].height - 34, 0);
			n++;
		}

		// Hides the unused slots among the first three so widgets from a previous character do not
		// linger.
		for(int i = n; i < 3; i++)
		{
			GameObjectUtil.SetGobjActive(mSkillNameAy[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillTextAy[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillTypeBtnAy[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillBpTextAy[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillConsumeTextAy[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillTypeSpriteAy[i].gameObject, false);
		}

		// Slot 3 is reserved for the special skill and continues the same stack below the consume
		// skills. It has no type sprite.
		n = 3;
		if((ushort)tBD.spSkillID.skillID != 0)
		{
			mSkillNameAy[n].text		  = GFunction.GetSkillIntroNameStr((ushort)tBD.spSkillID.skillID);
			mSkillTextAy[n].text   		  = GFunction.GetSkillIntroTextStr((ushort)tBD.spSkillID.skillID);
			mSkillTypeAy[n].text		  = GFunction.GetCommStr(20062);
			mSkillConsumeTextAy[n].text   = tBD.spSkillID.consumeVal.ToString();

			mSkillNameAy[n].transform.localPosition	  = skillPos;
			mSkillTextAy[n].transform.localPosition		  = skillPos + new Vector3(0, -mSkillNameAy[n].height - 7, 0);
			mSkillTypeBtnAy[n].transform.localPosition	  = skillPos + new Vector3(-105, 5, 0);
			mSkillBpTextAy[n].transform.localPosition = skillPos + new Vector3(340, 0, 0);
			mSkillConsumeTextAy[n].transform.localPosition  = skillPos + new Vector3(366, 0, 0);

			GameObjectUtil.SetGobjActive(mSkillNameAy[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillTextAy[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillTypeBtnAy[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillBpTextAy[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillConsumeTextAy[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillTypeSpriteAy[n].gameObject, false);

			skillPos = mSkillTextAy[n].transform.localPosition + new Vector3(0, -mSkillTextAy[n].height - 34, 0);
			n++;
		}

		for(int i = n; i < 4; i++)
		{
			GameObjectUtil.SetGobjActive(mSkillNameAy[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillTextAy[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillTypeBtnAy[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillBpTextAy[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillConsumeTextAy[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillTypeSpriteAy[i].gameObject, false);
		}

		// The leader skill takes the first secondary slot when present. Character skills follow
		// from the next free slot, labelled u + 1, and continue the same vertical stack.
		n = 0;
		if((ushort)tBD.leaderSkill.skillID != 0)
		{
			mSkillNameAy2[n].text		  = GFunction.GetSkillIntroNameStr((ushort)tBD.leaderSkill.skillID);
			mSkillTextAy2[n].text 	  = GFunction.GetSkillIntroTextStr((ushort)tBD.leaderSkill.skillID);
			mSkillTypeAy2[n].text		  = GFunction.GetCommStr(20064);

			mSkillNameAy2[n].transform.localPosition = skillPos;
			mSkillTextAy2[n].transform.localPosition = skillPos + new Vector3(0, -mSkillNameAy2[n].height - 7, 0);
			mSkillTypeAy2[n].transform.localPosition = skillPos + new Vector3(-105, 5, 0);

			GameObjectUtil.SetGobjActive(mSkillNameAy2[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillTextAy2[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillTypeAy2[n].gameObject, true);

			skillPos = mSkillTextAy2[n].transform.localPosition + new Vector3(0, -mSkillTextAy2[n].height - 34, 0);
			n++;
		}

		for(int u = 0; u < tBD.charSkill.Length; u++)
		{
			if((ushort)tBD.charSkill[u].skillID == 0)
				continue;

			mSkillNameAy2[n].text = GFunction.GetSkillIntroNameStr((ushort)tBD.charSkill[u].skillID);
			mSkillTextAy2[n].text = GFunction.GetSkillIntroTextStr((ushort)tBD.charSkill[u].skillID);
			mSkillTypeAy2[n].text = GFunction.GetCommStr(20065) + (u + 1).ToString();

			mSkillNameAy2[n].transform.localPosition = skillPos;
			mSkillTextAy2[n].transform.localPosition = skillPos + new Vector3(0, -mSkillNameAy2[n].height - 7, 0);
			mSkillTypeAy2[n].transform.localPosition = skillPos + new Vector3(-105, 5, 0);

			GameObjectUtil.SetGobjActive(mSkillNameAy2[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillTextAy2[n].gameObject, true);
			GameObjectUtil.SetGobjActive(mSkillTypeAy2[n].gameObject, true);

			skillPos = mSkillTextAy2[n].transform.localPosition + new Vector3(0, -mSkillTextAy2[n].height - 34, 0);
			n++;
		}

		for(int i = n; i < 5; i++)
		{
			GameObjectUtil.SetGobjActive(mSkillNameAy2[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillTextAy2[i].gameObject, false);
			GameObjectUtil.SetGobjActive(mSkillTypeAy2[i].gameObject, false);
		}

		// Scroll views are reset to the top so a new character does not open partway down the
		// previous list.
		mSkillScrollView.verticalScrollBar.value = 0;
		UIPanel skillPanel = mSkillScrollView.GetComponent<UIPanel>();
		skillPanel.clipOffset = new Vector2(skillPanel.clipOffset.x, 0f);
		mSkillScrollView.transform.localPosition = new Vector3(mSkillScrollView.transform.localPosition.x, 0f, mSkillScrollView.transform.localPosition.z);

		if(isVirtualData == true && mVirtualDataName != string.Empty)
		{
			mName.text = mVirtualDataName;
		}
		else
		{
			mName.text = GFunction.GetCharName((ushort)iData.CardID, false);
		}

		TCharStrData strData = iData.StringData();
		mIntroText.text       = strData.charInfo;
		mIntroDesigner.text   = GFunction.GetCommStr(20015) + "：" + strData.illustName;
		mIntroCV.text         = GFunction.GetCommStr(20016) + "：" + strData.vocalName;
		// Intro layout: the split line sits the text's height plus 18 below the text. Designer and
		// CV share the next row, the split line's height plus 18 lower; the designer's x is set to
		// 0 while the CV keeps the split line's x.
		mIntroSplitLine.transform.localPosition = mIntroText.transform.localPosition + new Vector3(0, -mIntroText.height - 18, 0);
		mIntroDesigner.transform.localPosition  = new Vector3(0, mIntroSplitLine.transform.localPosition.y, 0) + new Vector3(0, -mIntroSplitLine.height - 18, 0);
		mIntroCV.transform.localPosition        = mIntroSplitLine.transform.localPosition + new Vector3(0, -mIntroSplitLine.height - 18, 0);

		mIntroScrollView.verticalScrollBar.value = 0;
		mIntroScrollView.transform.localPosition = new Vector3(mSkillScrollView.transform.localPosition.x, 0f, mSkillScrollView.transform.localPosition.z);
		UIPanel introPanel = mIntroScrollView.GetComponent<UIPanel>();
		introPanel.clipOffset = new Vector2(introPanel.clipOffset.x, 0f);
	}

	/// <summary>
	/// Unloads whichever portrait exists before loading a new one, then looks up talk data by the
	/// character's live2DActionId. With groupId 0 nothing else loads, leaving no portrait and no
	/// new background. Otherwise the portrait and background load in separate coroutines.
	/// </summary>
	private void SetCharL2D(ushort iCharId)
	{
		if(mLive2DModel)
		{
			mLive2DModel.StopVoice();
			// Unloading continues in its own coroutine, while the field is cleared at once so
			// later code stops using the old model.
			CoroutineManager.StartCoroutineEx(mLive2DModel.SafeUnLoadAndDestroy(), false);
			mLive2DModel = null;
		}

		if(mTouch2DModel)
		{
			mTouch2DModel.UnLoad();
			Destroy(mTouch2DModel.gameObject);
			mTouch2DModel = null;
		}

		TBattleCharData tBattleCharData = GFunction.GetBattleCharData(iCharId);
		mTalkData = GFunction.GetHometownTalkDataById(tBattleCharData.live2DActionId);
		if(mTalkData.groupId == 0)
			return;

		CoroutineManager.StartCoroutineEx(LoadL2D(mTalkData), false);
		CoroutineManager.StartCoroutineEx(LoadBg(), false);
	}

	/// <summary>
	/// Does nothing while a preview load is running. LoadPreviewChar rechecks mData when it
	/// finishes and reloads if the character changed.
	/// </summary>
	private void SetCharPreview()
	{
		if(mIsLoadingChar == false)
		{
			CoroutineManager.StartCoroutineEx(LoadPreviewChar(), false);
		}
	}

	/// <summary>
	/// Clones the talk data up front to remember which group this run loads. After loading,
	/// portrait visibility follows mLastPage, since the tab may have changed during the wait. If
	/// SetCharL2D replaced mTalkData meanwhile, the group IDs differ, so this run hides its result
	/// and starts again for the current mData.
	/// </summary>
	private IEnumerator LoadL2D(THometownTalkData talkData)
	{
		mIsLoading = true;

		THometownTalkData talkData2 = talkData.Clone();

		ResObj resObj = new ResObj();
		// The same resource name is used for both portrait kinds; only the component added
		// afterwards differs.
		string vibratoPicName = GFunction.GetT2DCharPicName(talkData.charId);

		yield return MonoSingleton<RMS>.Inst.LoadEx(vibratoPicName, resObj, null, null);

		if(GFunction.ChkCharacterLive2D(talkData.charId))
		{
			if(resObj.loadedObj != null)
			{
				GameObject go = Instantiate(resObj.loadedObj) as GameObject;
				mLive2DModel = go.GetComponent<L2DModel>();

				// The model is loaded before being moved under mLive2DRoot. Its prefab scale is
				// saved first and restored afterwards, because reparenting through
				// transform.parent keeps world scale, not local scale.
				yield return mLive2DModel.Load(mLive2DRender, true);

				Vector3 localScale = mLive2DModel.transform.localScale;
				mLive2DModel.transform.parent = mLive2DRoot;
				mLive2DModel.transform.localScale = localScale;
				mLive2DModel.transform.localPosition = Vector3.zero;
				mLive2DModel.transform.localRotation = Quaternion.identity;
				GameObjectUtil.SetGobjActive(mLive2DModel.gameObject, true);
			}

			// The loaded resource is released once the instance exists, whether or not anything
			// was loaded.
			resObj.DelObj();
			resObj = null;
		}
		else
		{
			if(resObj.loadedObj != null)
			{
				GameObject go = Instantiate(resObj.loadedObj) as GameObject;
				// T2D models are built by adding the component to the instantiated object and
				// loading it by character ID. Scale 0.00025 and y -0.09 then place it inside the
				// Live2D root.
				mTouch2DModel = go.AddComponent<T2DModel>();
				mTouch2DModel.transform.parent = mLive2DRoot;
				mTouch2DModel.gameObject.layer = LayerMask.NameToLayer("Default");

				yield return mTouch2DModel.Load(talkData2.charId);

				mTouch2DModel.gameObject.layer = LayerMask.NameToLayer("Default");
				mTouch2DModel.transform.localScale = new Vector3(0.00025f, 0.00025f, 0.00025f);
				mTouch2DModel.transform.localPosition = new Vector3(0, -0.09f, 0);
				mTouch2DModel.transform.localRotation = Quaternion.identity;
				GameObjectUtil.SetGobjActive(mTouch2DModel.gameObject, true);
			}

			resObj.DelObj();
			resObj = null;
		}

		switch(mLastPage)
		{
		case EInfoPage.File:
			SetLive2DDisplay(true);
			break;
		case EInfoPage.Intro:
			SetLive2DDisplay(true);
			break;
		case EInfoPage.Resistance:
			SetLive2DDisplay(true);
			break;
		case EInfoPage.Skill:
			SetLive2DDisplay(false);
			break;
		}

		mIsLoading = false;

		if(talkData2.groupId != mTalkData.groupId)
		{
			SetLive2DDisplay(false);
			SetCharL2D((ushort)mData.CardID);
		}
	}

	/// <summary>
	/// The background texture is chosen by the character's bornCity. The resource handle is
	/// released in both outcomes.
	/// </summary>
	private IEnumerator LoadBg()
	{
		ResObj resObj = new ResObj();
		string BGTexturePath = GFunction.GetBgPicFileName(mData.BattleData().bornCity);
		yield return MonoSingleton<RMS>.Inst.LoadEx(BGTexturePath, resObj, null, null);

		if(resObj.loadedObj != null)
		{
			mBackground.mainTexture = resObj.loadedObj as Texture;
			resObj.DelObj();
			resObj = null;
		}
		else
		{
			resObj.DelObj();
		}
	}

	private IEnumerator LoadPreviewChar()
	{
		mIsLoadingChar = true;

		// Snapshot of mData, so a SetData call made during the asynchronous wait can be detected
		// at the end.
		TCharacterData mData2 = UI_CharacterInfomationMini.mData;

		if(mSkillPreviewChar != null)
		{
			Destroy(mSkillPreviewChar.gameObject);
		}

		// Weapon model: the equipped weapon's EquipmentID when slot 0 holds an index, otherwise
		// the battle data's default wpID.
		ushort equipId = 0;
		if ((int)mData2.EquipmentIndex [0] > -1) {
			TWeaponData tWeaponData = GFunction.FindWeaponByIndex ((int)mData2.EquipmentIndex [0]);
			equipId = (ushort)tWeaponData.EquipmentID;
		}
		else
		{
			TBattleCharData tbattleCharData = mData2.BattleData();
			equipId = (ushort)tbattleCharData.wpID;
		}

		// Model assets are preloaded and awaited before either model is created.
		MonoSingleton<MMS>.Inst.PreLoadAsync((ushort)mData2.CardID, equipId);
		yield return MonoSingleton<MMS>.Inst.WaitPreLoadAsync();

		TModelInfo tmodelInfo = new TModelInfo ((ushort)mData2.CardID, equipId, mSkillPreviewCharStand.gameObject, mSkillPreviewCharOriginalPos, Vector3.zero, Vector3.one, null, null);
		tmodelInfo.mWorldTransform = mSkillPreviewRoot.transform;
		tmodelInfo.mSyncSortOrder = true;
		mSkillPreviewChar = MonoSingleton<MMS>.Inst.InitNewInGameModel(tmodelInfo);

		if(mSkillPreviewChar != null)
		{
			mSkillPreviewChar.mMoveRelativePoint.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
			mSkillPreviewChar.Play(ESkillAnimation.Ready);
		}

		if(mSkillPreviewTarget != null)
		{
			Destroy(mSkillPreviewTarget.gameObject);
		}

		// The target is a second copy of the same character on the target stand, hidden and given
		// stand index 7. PlayPreview receives it as the attack target.
		TModelInfo tmodelInfo2 = new TModelInfo ((ushort)mData2.CardID, equipId, mSkillPreviewTargetStand.gameObject, mSkillPreviewTargetOriginalPos, Vector3.zero, Vector3.one, null, null);
		tmodelInfo2.mWorldTransform = mSkillPreviewRoot.transform;
		tmodelInfo2.mSyncSortOrder = true;
		mSkillPreviewTarget = MonoSingleton<MMS>.Inst.InitNewInGameModel(tmodelInfo2);

		if(mSkillPreviewTarget != null)
		{
			mSkillPreviewTarget.StandPosIdx = 7;
			mSkillPreviewTarget.ShowModel(false);
		}

		mIsLoadingChar = false;

		// Reloads if the panel is still visible and the character changed while this run was
		// loading.
		if(Visible && (ushort)mData.CardID != (ushort)mData2.CardID)
		{
			SetCharPreview();
		}
	}

	/// <summary>
	/// Runs touch handling for both portrait kinds, then counts down the expression and voice
	/// timers. Nothing runs until OnLoadComplete has finished.
	/// </summary>
	private void Update()
	{
		if(mInitailized == false)
			return;

		UpdateTouch();
		UpdateTouch2D();
		UpdateLive2DExpression();
		UpdateLive2DTalk();
	}

	/// <summary>
	/// Reacts only when a touch begins on the active T2D model. Any collider under the point whose
	/// name contains BaseMesh blocks the touch; otherwise the model maps the point to a sensor
	/// index that is passed to OnTouchEvent.
	/// </summary>
	private void UpdateTouch2D()
	{
		int screenPlaneMask;
		Vector3 screenToWorldPoint;
		Collider2D[] array;
		int i;
		GameObject gameObject;
		int voiceID = 0;

		if(!mTouch2DModel || !mTouch2DModel.gameObject.activeSelf)
			return;

		mTouch.ProcessTouches();

		if(!mTouch.mCurrentTouch.touchBegan)
			return;

		screenPlaneMask = mLive2DCameraCalc.cullingMask;
		screenToWorldPoint = mLive2DCameraCalc.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0f));
		array = Physics2D.OverlapPointAll(new Vector2(screenToWorldPoint.x, screenToWorldPoint.y), screenPlaneMask);
		for(i = 0; i < array.Length; i++)
		{
			gameObject = array[i].gameObject;
			if(gameObject.name.Contains("BaseMesh"))
			{
				return;
			}
		}

		if(mTouch2DModel.GetTouchIndex(mLive2DCameraCalc, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out voiceID))
		{
			OnTouchEvent(voiceID);
		}
	}

	/// <summary>
	/// Live2D input. A tap on a sensor triggers its reaction; a tap elsewhere turns the gaze to the
	/// point with a 10% chance of a sensor 18 reaction. Dragging keeps the gaze tracking the finger
	/// until it crosses a BaseMesh collider, and lifting the finger stops tracking.
	/// </summary>
	private void UpdateTouch()
	{
		int screenPlaneMask;
		Vector3 screenToWorldPoint;
		Vector3 locPos;
		Collider2D[] array;
		Collider2D[] array2;
		int j;
		GameObject gameObject;
		int i;
		GameObject gameObject2;

		if(!mLive2DModel || !mLive2DModel.Visible || mIsLoading)
			return;

		mTouch.ProcessTouches();

		if(mTouch.mCurrentTouch.touchBegan)
		{
			screenPlaneMask = mLive2DCameraCalc.cullingMask;
			screenToWorldPoint = mLive2DCameraCalc.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0f));
			array = Physics2D.OverlapPointAll(new Vector2(screenToWorldPoint.x, screenToWorldPoint.y), screenPlaneMask);
			for(j = 0; j < array.Length; j++)
			{
				gameObject = array[j].gameObject;
				if(gameObject.name.Contains("BaseMesh"))
				{
					return;
				}
			}

			int voiceID;
			if(mLive2DModel.GetTouchIndex(mLive2DCameraCalc, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out voiceID))
			{
				OnTouchEvent(voiceID);
			}
			else
			{
				// Root-local coordinates are scaled by 1.5 before FocusOn; while dragging, 0.1 is
				// also added to y.
				locPos = mLive2DRoot.InverseTransformPoint(screenToWorldPoint);
				mLive2DModel.FocusOn(locPos.x * 1.5f, locPos.y * 1.5f);
				if(UnityEngine.Random.value < 0.1f)
				{
					OnTouchEvent(18);
				}
			}
		}
		else if(mTouch.mCurrentTouch.draging)
		{
			int num2 = mLive2DCameraCalc.cullingMask;
			Vector3 vector2 = mLive2DCameraCalc.ScreenToWorldPoint(new Vector3(mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, 0f));
			array2 = Physics2D.OverlapPointAll(new Vector2(vector2.x, vector2.y), num2);
			for(i = 0; i < array2.Length; i++)
			{
				gameObject2 = array2[i].gameObject;
				if(gameObject2.name.Contains("BaseMesh"))
				{
					mLive2DModel.SetTrakcing(false, false, false);
					return;
				}
			}

			mLive2DModel.SetTrakcing(true, false, false);
			locPos = mLive2DRoot.InverseTransformPoint(vector2);
			mLive2DModel.FocusOn(locPos.x * 1.5f, locPos.y * 1.5f + 0.1f);
		}
		else if(mTouch.mCurrentTouch.touchEnded)
		{
			mLive2DModel.SetTrakcing(false, false, false);
		}
	}

	/// <summary>
	/// When mL2DBlushTimer drops below zero, the model returns to its first expression file with
	/// blush 0, eye light 1 and yandere 0. The touch counter resets too, so counted sensor 0
	/// touches must fall within one reaction window. The forced-play timer is counted down here as
	/// well.
	/// </summary>
	private void UpdateLive2DExpression()
	{
		if(!mLive2DModel)
			return;

		if(mL2DBlushTimer >= 0)
		{
			mL2DBlushTimer -= Time.deltaTime;
			if(mL2DBlushTimer < 0)
			{
				OppaiContinueTouchCount = 0;
				mLive2DModel.PlayExpression(mLive2DModel.mExpFilesAy[0].name);
				mLive2DModel.BlushVal = 0;
				mLive2DModel.EyeLightVal = 1;
				mLive2DModel.YandereVal = 0;
			}
		}

		if(mL2DForcePlayTime > 0)
		{
			mL2DForcePlayTime -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Once the one-second mVoice2Timer delay runs out, plays the current message's voiceId as the
	/// follow-up voice.
	/// </summary>
	private void UpdateLive2DTalk()
	{
		if(!mLive2DModel && !mTouch2DModel)
			return;

		if(mVoice2Timer >= 0)
		{
			mVoice2Timer -= Time.deltaTime;
			if(mVoice2Timer < 0)
			{
				PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId));
			}
		}
	}

	/// <summary>
	/// Binds all widgets by child name, wires click handlers and clones repeated widgets from
	/// prefab templates. mInitailized is set last so Update waits for all of it.
	/// </summary>
	protected override void OnLoadComplete()
	{
		int i = 0;
		mCloseBtn        = GameObjectUtil.FindChildGameObjectByName(gameObject, "BackBtn").GetComponent<BoxCollider>();
		mMaskL           = GameObjectUtil.FindChildGameObjectByName(gameObject, "MaskL").GetComponent<BoxCollider>();
		mMaskR           = GameObjectUtil.FindChildGameObjectByName(gameObject, "MaskR").GetComponent<BoxCollider>();
		mMaskT           = GameObjectUtil.FindChildGameObjectByName(gameObject, "MaskT").GetComponent<BoxCollider>();
		mMaskB           = GameObjectUtil.FindChildGameObjectByName(gameObject, "MaskB").GetComponent<BoxCollider>();

		UIEventListener.Get(mCloseBtn.gameObject).onClick = OnClickCloseBtn;
		UIEventListener.Get(mMaskL.gameObject).onClick = OnClickCloseBtn;
		UIEventListener.Get(mMaskR.gameObject).onClick = OnClickCloseBtn;
		UIEventListener.Get(mMaskT.gameObject).onClick = OnClickCloseBtn;
		UIEventListener.Get(mMaskB.gameObject).onClick = OnClickCloseBtn;

		mLive2DCamera    = GameObjectUtil.FindChildGameObjectByName(gameObject, "Live2DCam").GetComponent<Camera>();
		mLive2DCameraCalc= GameObjectUtil.FindChildGameObjectByName(gameObject, "Live2DCamCalc").GetComponent<Camera>();
		mLive2DRender    = mLive2DCamera.gameObject.AddComponent<L2DRender>();
		mTouch = gameObject.AddComponent<L2DTouch>();
		mBackground      = GameObjectUtil.FindChildGameObjectByName(gameObject, "Background").GetComponent<UITexture>();
		mLive2DRoot      = GameObjectUtil.FindChildGameObjectByName(gameObject, "Role").transform;
		mL2DSceneTexture = GameObjectUtil.FindChildGameObjectByName(gameObject, "L2DSceneTexture").GetComponent<UITexture>();

		mTabAy		= new UISprite[3];
		mTabTextAy	= new UILabel[3];
		for(i = 0; i < 3; ++i)
		{
			mTabAy[i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "BtnTab0" + (i + 1).ToString()).GetComponent<UISprite>();
			mTabTextAy[i] = GameObjectUtil.FindChildGameObjectByName(mTabAy[i].gameObject, "Label").GetComponent<UILabel>();
		}

		// Tab styles are read from the prefab, so tab 0 must be authored in its active look and
		// tab 1 in its inactive look.
		mActiveLabelColor = mTabTextAy[0].color;
		mInactiveLabelColor = mTabTextAy[1].color;
		mActiveTabSpriteName = mTabAy[0].spriteName;
		mInactiveTabSpriteName = mTabAy[1].spriteName;

		UIEventListener.Get(mTabAy[0].gameObject).onClick = OnClickFileBtn;
		UIEventListener.Get(mTabAy[1].gameObject).onClick = OnClickSkillBtn;
		UIEventListener.Get(mTabAy[2].gameObject).onClick = OnClickIntroBtn;

		mInfoRoot        = GameObjectUtil.FindChildGameObjectByName(gameObject, "Info");
		mName            = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "Name").GetComponent<UILabel>();
		mClassValue      = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "ClassValue").GetComponent<UILabel>();
		mClassSprite     = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "Class").GetComponent<UISprite>();
		mWeaponValue     = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "WeaponValue").GetComponent<UILabel>();
		mWeaponSprite    = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "Weapon").GetComponent<UISprite>();
		mLvValue         = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "LevelValue").GetComponent<UILabel>();
		mHpValue         = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "HpValue").GetComponent<UILabel>();
		mHpValuePlus     = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "HpValuePlus").GetComponent<UILabel>();
		mStrValue        = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "StrValue").GetComponent<UILabel>();
		mStrValuePlus    = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "StrValuePlus").GetComponent<UILabel>();
		mDefValue        = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "DefValue").GetComponent<UILabel>();
		mDefValuePlus    = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "DefValuePlus").GetComponent<UILabel>();
		mHealValue       = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "HealValue").GetComponent<UILabel>();
		mHealValuePlus   = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "HealValuePlus").GetComponent<UILabel>();
		mCritValue       = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "CritValue").GetComponent<UILabel>();
		mCritValuePlus   = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "CritValuePlus").GetComponent<UILabel>();
		mStarOriginal    = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "SplitLine").GetComponent<UISprite>();
		// Ten star clones share the template's parent and scale. SetCharInfo positions and enables
		// as many as the rarity needs.
		mStarAy          = new UISprite[10];
		for(i = 0; i < 10; i++)
		{
			mStarAy[i] = Instantiate(mStarOriginal.gameObject).GetComponent<UISprite>();
			mStarAy[i].transform.parent = mStarOriginal.transform.parent;
			mStarAy[i].transform.localScale = mStarOriginal.transform.localScale;
		}
		GameObjectUtil.SetGobjActive(mStarOriginal.gameObject, false);

		mLimitBreakAy    = new UISprite[5];
		for(i = 0; i < 5; i++)
			mLimitBreakAy[i] = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "LimitBreakRoot"), "LimitBreak" + (i + 1).ToString()).GetComponent<UISprite>();

		mPage0SubBtn0    = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "ResistanceButton").GetComponent<UIButton>();
		// The Resistance page is opened from a button on the File page and returns to File through
		// a button of the same name on its own page.
		UIEventListener.Get(mPage0SubBtn0.gameObject).onClick = OnClickResistanceBtn;

		mResistRoot           = GameObjectUtil.FindChildGameObjectByName(gameObject, "Resist");
		mResistFireValue      = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "FireValue").GetComponent<UILabel>();
		mResistIceValue       = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "IceValue").GetComponent<UILabel>();
		mResistControlValue   = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "ControlValue").GetComponent<UILabel>();
		mResistFearValue      = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "FearValue").GetComponent<UILabel>();
		mResistParalysisValue = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "ParalysisValue").GetComponent<UILabel>();
		mResistDisabledValue  = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "DisabledValue").GetComponent<UILabel>();
		mPage1SubBtn0         = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "ResistanceButton").GetComponent<UIButton>();
		UIEventListener.Get(mPage1SubBtn0.gameObject).onClick = OnClickFileBtn;

		mSkillRoot         = GameObjectUtil.FindChildGameObjectByName(gameObject, "Skill");
		mSkillScrollView   = GameObjectUtil.FindChildGameObjectByName(mSkillRoot.gameObject, "ScrollView").GetComponent<UIScrollView>();
		mSkillPreviewSceneTexture   = GameObjectUtil.FindChildGameObjectByName(gameObject, "BattleScene").GetComponent<UITexture>();
		mSkillPreviewSceneCamera    = GameObjectUtil.FindChildGameObjectByName(gameObject, "BSCamera").GetComponent<Camera>();

		mSkillNameAy       = new UILabel[4];
		mSkillTextAy       = new UILabel[4];
		mSkillTypeBtnAy    = new UIButton[4];
		mSkillTypeAy       = new UILabel[4];
		mSkillConsumeTextAy= new UILabel[4];
		mSkillBpTextAy     = new UILabel[4];
		mSkillTypeSpriteAy = new UISprite[4];

		mSkillNameAy[0]     = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "SkillName").GetComponent<UILabel>();
		mSkillTextAy[0]     = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "Text").GetComponent<UILabel>();
		mSkillTypeBtnAy[0]  = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "ResistanceButton").GetComponent<UIButton>();
		mSkillTypeAy[0]     = GameObjectUtil.FindChildGameObjectByName(mSkillTypeBtnAy[0].gameObject, "SkillType").GetComponent<UILabel>();
		mSkillConsumeTextAy[0] = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "Consume").GetComponent<UILabel>();
		mSkillBpTextAy[0]   = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "BP").GetComponent<UILabel>();
		mSkillTypeSpriteAy[0] = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "SkillTypeSprite").GetComponent<UISprite>();

		// Captured before the clones are made. Clones start at the template position and are
		// placed later by SetCharInfo.
		mSkillInfoStartPos = mSkillNameAy[0].transform.localPosition;
		UIEventListener.Get(mSkillTypeBtnAy[0].gameObject).onClick = OnClickSkillPreviewBtn;

		for(i = 1; i < 4; ++i)
		{
			mSkillNameAy[i] = Instantiate(mSkillNameAy[0].gameObject).GetComponent<UILabel>();
			mSkillNameAy[i].transform.parent = mSkillNameAy[0].transform.parent;
			mSkillNameAy[i].transform.localScale = mSkillNameAy[0].transform.localScale;
			mSkillNameAy[i].transform.localPosition = mSkillNameAy[0].transform.localPosition;

			mSkillTextAy[i] = Instantiate(mSkillTextAy[0].gameObject).GetComponent<UILabel>();
			mSkillTextAy[i].transform.parent = mSkillTextAy[0].transform.parent;
			mSkillTextAy[i].transform.localScale = mSkillTextAy[0].transform.localScale;
			mSkillTextAy[i].transform.localPosition = mSkillTextAy[0].transform.localPosition;

			mSkillTypeBtnAy[i] = Instantiate(mSkillTypeBtnAy[0].gameObject).GetComponent<UIButton>();
			mSkillTypeBtnAy[i].transform.parent = mSkillTypeBtnAy[0].transform.parent;
			mSkillTypeBtnAy[i].transform.localScale = mSkillTypeBtnAy[0].transform.localScale;
			mSkillTypeBtnAy[i].transform.localPosition = mSkillTypeBtnAy[0].transform.localPosition;

			mSkillTypeAy[i] = GameObjectUtil.FindChildGameObjectByName(mSkillTypeBtnAy[i].gameObject, "SkillType").GetComponent<UILabel>();
			// Every preview button shares one handler, which tells them apart by comparing the
			// clicked GameObject with each slot.
			UIEventListener.Get(mSkillTypeBtnAy[i].gameObject).onClick = OnClickSkillPreviewBtn;

			mSkillConsumeTextAy[i] = Instantiate(mSkillConsumeTextAy[0].gameObject).GetComponent<UILabel>();
			mSkillConsumeTextAy[i].transform.parent = mSkillConsumeTextAy[0].transform.parent;
			mSkillConsumeTextAy[i].transform.localScale = mSkillConsumeTextAy[0].transform.localScale;
			mSkillConsumeTextAy[i].transform.localPosition = mSkillConsumeTextAy[0].transform.localPosition;

			mSkillBpTextAy[i] = Instantiate(mSkillBpTextAy[0].gameObject).GetComponent<UILabel>();
			mSkillBpTextAy[i].transform.parent = mSkillBpTextAy[0].transform.parent;
			mSkillBpTextAy[i].transform.localScale = mSkillBpTextAy[0].transform.localScale;
			mSkillBpTextAy[i].transform.localPosition = mSkillBpTextAy[0].transform.localPosition;

			mSkillTypeSpriteAy[i] = Instantiate(mSkillTypeSpriteAy[0].gameObject).GetComponent<UISprite>();
			mSkillTypeSpriteAy[i].transform.parent = mSkillTypeSpriteAy[0].transform.parent;
			mSkillTypeSpriteAy[i].transform.localScale = mSkillTypeSpriteAy[0].transform.localScale;
			mSkillTypeSpriteAy[i].transform.localPosition = mSkillTypeSpriteAy[0].transform.localPosition;
		}

		mSkillNameAy2      = new UILabel[5];
		mSkillTextAy2      = new UILabel[5];
		mSkillTypeAy2      = new UILabel[5];

		mSkillNameAy2[0]    = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "SubSkillName").GetComponent<UILabel>();
		mSkillTextAy2[0]    = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "SubIntro").GetComponent<UILabel>();
		mSkillTypeAy2[0]    = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "SubSkillType").GetComponent<UILabel>();

		for(i = 1; i < 5; ++i)
		{
			mSkillNameAy2[i] = Instantiate(mSkillNameAy2[0].gameObject).GetComponent<UILabel>();
			mSkillNameAy2[i].transform.parent = mSkillNameAy2[0].transform.parent;
			mSkillNameAy2[i].transform.localScale = mSkillNameAy2[0].transform.localScale;
			mSkillNameAy2[i].transform.localPosition = mSkillNameAy2[0].transform.localPosition;

			mSkillTextAy2[i] = Instantiate(mSkillTextAy2[0].gameObject).GetComponent<UILabel>();
			mSkillTextAy2[i].transform.parent = mSkillTextAy2[0].transform.parent;
			mSkillTextAy2[i].transform.localScale = mSkillTextAy2[0].transform.localScale;
			mSkillTextAy2[i].transform.localPosition = mSkillTextAy2[0].transform.localPosition;

			mSkillTypeAy2[i] = Instantiate(mSkillTypeAy2[0].gameObject).GetComponent<UILabel>();
			mSkillTypeAy2[i].transform.parent = mSkillTypeAy2[0].transform.parent;
			mSkillTypeAy2[i].transform.localScale = mSkillTypeAy2[0].transform.localScale;
			mSkillTypeAy2[i].transform.localPosition = mSkillTypeAy2[0].transform.localPosition;
		}

		mSkillPreviewRoot           = GameObjectUtil.FindChildGameObjectByName(gameObject, "SkillPrevive");
		mSkillPreviewCharStand      = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mSkillPreviewRoot, "BS"), "Char").GetComponent<UIPanel>();
		mSkillPreviewTargetStand    = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mSkillPreviewRoot, "BS"), "Target").GetComponent<UIPanel>();
		// The stand positions are stored and the stands moved to zero. The stored positions are
		// later given to TModelInfo and PlayPreview.
		mSkillPreviewCharOriginalPos = mSkillPreviewCharStand.transform.localPosition;
		mSkillPreviewTargetOriginalPos = mSkillPreviewTargetStand.transform.localPosition;
		mSkillPreviewCharStand.transform.localPosition = Vector3.zero;
		mSkillPreviewTargetStand.transform.localPosition = Vector3.zero;

		mIntroRoot        = GameObjectUtil.FindChildGameObjectByName(gameObject, "Intro");
		mIntroScrollView  = GameObjectUtil.FindChildGameObjectByName(mIntroRoot.gameObject, "ScrollView").GetComponent<UIScrollView>();
		mIntroText        = GameObjectUtil.FindChildGameObjectByName(mIntroRoot, "Text").GetComponent<UILabel>();
		mIntroDesigner    = GameObjectUtil.FindChildGameObjectByName(mIntroRoot, "Designer").GetComponent<UILabel>();
		mIntroCV          = GameObjectUtil.FindChildGameObjectByName(mIntroRoot, "CV").GetComponent<UILabel>();
		mIntroSplitLine   = GameObjectUtil.FindChildGameObjectByName(mIntroRoot, "SplitLine").GetComponent<UISprite>();

		mInitailized = true;
	}

	/// <summary>
	/// SetData must have been called first, because mData is read directly. The timers reset to -1
	/// so no reaction state carries over from the previous opening. SetPage runs before the
	/// loaders, and LoadL2D reapplies page visibility when its model arrives.
	/// </summary>
	protected override void OnShow(bool isShow)
	{
		if(isShow == true)
		{
			UI_NoviceTeaching.CheckNovice(202, 207);
			mVoice2Timer = -1;
			mL2DBlushTimer = -1;
			mL2DForcePlayTime = -1;
			OppaiContinueTouchCount = 0;
			SetPage(mLastPage);
			SetCharInfo(mData);
			SetCharL2D((ushort)mData.CardID);
			SetCharPreview();
		}
		else
		{
			// Hiding fades voices over 0.5 seconds and destroys the portrait and preview models.
			// mL2DForcePlayTime is left as it is here and reset on the next show.
			mVoice2Timer = -1;
			mL2DBlushTimer = -1;
			OppaiContinueTouchCount = 0;
			if(mLive2DModel)
			{
				mLive2DModel.FadeVoice(0, 0.5f);
				CoroutineManager.StartCoroutineEx(mLive2DModel.SafeUnLoadAndDestroy(), false);
			}
			if(mTouch2DModel)
			{
				mTouch2DModel.FadeVoice(0, 0.5f);
				mTouch2DModel.UnLoad();
				Destroy(mTouch2DModel.gameObject);
			}
			if(mBackground.mainTexture)
			{
				mBackground.mainTexture = null;
			}
			if(mSkillPreviewChar != null)
			{
				Destroy(mSkillPreviewChar.gameObject);
			}
			if(mSkillPreviewTarget != null)
			{
				Destroy(mSkillPreviewTarget.gameObject);
			}
		}
	}

	/// <summary>
	/// Stores iData.Copy() for a real character and keeps the callback for OnClickCloseBtn.
	/// Equipment bonuses are then read from the character itself.
	/// </summary>
	public static void SetData(TCharacterData iData, Action onCloseCallback = null)
	{
		mData = iData.Copy();
		isVirtualData = false;
		mOnCloseCallback = onCloseCallback;
	}

	/// <summary>
	/// Builds a virtual character with equipment constructed with true and no close callback. A
	/// non-empty name replaces the card name.
	/// </summary>
	public static void SetData(ushort cardId, byte level, byte rank, string name = "")
	{
		mData = GFunction.GenerateVirtualCharacterData(cardId, level, 0, rank);
		mOnCloseCallback = null;
		mVirtualDataName = name;
		mWeaponData = new TWeaponData(true);
		mHeadData = new TArmorData(true);
		mBodyData = new TArmorData(true);
		mPantsData = new TArmorData(true);
		mHandData = new TArmorData(true);
		mAccData = new TArmorData(true);
		isVirtualData = true;
	}

	/// <summary>
	/// Like the overload above, but stores clones of the given equipment pieces, which feed the
	/// bonus calculation in SetCharInfo.
	/// </summary>
	public static void SetData(ushort cardId, byte level, byte rank, TWeaponData weapon, TArmorData head, TArmorData body, TArmorData pants, TArmorData hand, TArmorData acc, string name = "")
	{
		mData = GFunction.GenerateVirtualCharacterData(cardId, level, 0, rank);
		mWeaponData = weapon.Clone();
		mHeadData = head.Clone();
		mBodyData = body.Clone();
		mPantsData = pants.Clone();
		mHandData = hand.Clone();
		mAccData = acc.Clone();
		mOnCloseCallback = null;
		mVirtualDataName = name;
		isVirtualData = true;
	}

	/// <summary>
	/// Makes the next OnShow open on the File page.
	/// </summary>
	public static void ResetPageState()
	{
		mLastPage = EInfoPage.File;
	}
}
