/*
 * Runs a feast screen that shows a Live2D character, a food picture and a talk box with text that
 * types out over time, and lets the player eat once the server allows it. OnLoadComplete finds the
 * widgets and starts the SetUpChar coroutine. That coroutine loads the art and the character, then
 * sets mInitailized, so Update only drives touch, expression and text after loading ends. Touches
 * become sensor indices that GetRandomTalkMessage turns into a message, and OnTouchEvent plays
 * that message. The eat button sends one request, and its reply triggers a time-check request
 * whose reply sets the static mIsAvailable flag and refreshes the button and picture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class UI_Feast : UISingleton<UI_Feast>
{
	/// <summary>
	/// Seconds between revealing two characters of the talk text, so a 40-character line takes
	/// about 3.2 seconds with no delay markers.
	/// </summary>
	private const float MESSAGE_STEP_GAP = 0.080f;

	/// <summary>
	/// Static, so it outlives any one instance; SetState sets it before the screen opens and
	/// OnSendCheckTimeProtocolResult sets it from the server reply.
	/// </summary>
	private static bool mIsAvailable;

	private UITexture mBackground;
	private UITexture mForeground;
	private L2DModel mL2dChar;
	/// <summary>
	/// Counts down while it is zero or more; on crossing below zero UpdateLive2DExpression restores
	/// the default expression and face values.
	/// </summary>
	private float mL2DBlushTimer;
	/// <summary>
	/// While positive, OnTouchEvent ignores new touches, so a message's forcePlayTime cannot be cut
	/// short.
	/// </summary>
	private float mL2DForcePlayTime;
	/// <summary>
	/// While zero or more, UpdateTalkBox counts it down and pauses text stepping; on crossing below
	/// zero it shows the message text and plays the main voice.
	/// </summary>
	private float mVoice2Timer;
	private Camera mLive2DCamera;
	private Camera mLive2DCameraCalc;
	private L2DRender mLive2DRender;
	private Transform mLive2DRoot;
	private L2DTouch mTouch;

	/// <summary>
	/// Set only at the end of SetUpChar; until then Update does nothing, so touches cannot reach a
	/// model or talk data that are still loading.
	/// </summary>
	private bool mInitailized = false;

	private TTalkMessage mCurrentTalkMessage;
	private THometownTalkData mTalkData;
	private string mTalkCharNameCache;
	private string mStringToShow;
	/// <summary>
	/// First character shown in the label; it advances when the label cannot fit the revealed text.
	/// </summary>
	private int mStringNowStartIndex;
	/// <summary>
	/// Exclusive end of the revealed text; stepping stops once it reaches the string length.
	/// </summary>
	private int mStringNowShowIndex;
	private float mStringStepTimer;
	private bool mIsSkipStepping;

	private UILabel mTalkLabel;
	private UILabel mTalkNameLabel;

	private UILabel mInfoLabel;
	private BoxCollider mCloseBtn;
	private BoxCollider mEatBtn;

	protected override void OnLoadComplete()
	{
		// Starts empty so the talk-box code never works on a null string before SetTalkBox runs.
		mStringToShow = string.Empty;
		mCloseBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "CloseButton").GetComponent<BoxCollider>();
		UIEventListener.Get(mCloseBtn.gameObject).onClick = OnClickCloseBtn;

		mLive2DCamera = GameObjectUtil.FindChildGameObjectByName(gameObject, "CameraLive2D").GetComponent<Camera>();
		mLive2DCameraCalc = GameObjectUtil.FindChildGameObjectByName(gameObject, "CameraCalc").GetComponent<Camera>();
		mLive2DRender = mLive2DCamera.gameObject.AddComponent<L2DRender>();
		mTouch = gameObject.AddComponent<L2DTouch>();
		mBackground = GameObjectUtil.FindChildGameObjectByName(gameObject, "Background").GetComponent<UITexture>();
		mForeground = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(gameObject, "Panel_Feast"), "Panel_Foodpic").GetComponent<UITexture>();

		mLive2DRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "Live2DRoot").transform;
		mTalkNameLabel = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(gameObject, "Panel_Feast"), "Panel_Talk"), "Label_Name").GetComponent<UILabel>();
		mTalkLabel = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(gameObject, "Panel_Feast"), "Panel_Talk"), "Label_Talk").GetComponent<UILabel>();
		mInfoLabel = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(gameObject, "Panel_Feast"), "Label_Info").GetComponent<UILabel>();
		mEatBtn = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(gameObject, "Panel_Feast"), "Panel_Foodpic").GetComponent<BoxCollider>();
		UIEventListener.Get(mEatBtn.gameObject).onClick = OnClickEatBtn;
		mInfoLabel.text = GFunction.GetCommStr(60080);

		SetTalkBox(string.Empty, string.Empty);
		// Needs mEatBtn and mForeground found above; it sets the button's collider from the static
		// flag and starts loading the food picture.
		UpdateAvailableState(mIsAvailable);
		CoroutineManager.StartCoroutineEx(SetUpChar(), false);
	}

	protected override void OnShow(bool isShow)
	{
	}

	private void Update()
	{
		if (!mInitailized)
		{
			return;
		}

		UpdateTouch();
		UpdateLive2DExpression();
		UpdateTalkBox();
	}

	private void UpdateTalkBox()
	{
		if (mVoice2Timer >= 0)
		{
			// Time left before the second part of a two-voice message; the text box stays empty
			// until this runs out.
			mVoice2Timer -= Time.deltaTime;
			if (mVoice2Timer < 0)
			{
				string talkDisplayString = GFunction.GetLive2DTalkStr(mCurrentTalkMessage.messageId);
				SetTalkBox(mTalkCharNameCache, talkDisplayString);
				PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId));
			}
			return;
		}

		if (mStringNowShowIndex >= mStringToShow.Length)
		{
			return;
		}

		// The timer keeps its leftover when a step fires late, so the reveal rate holds steady
		// across uneven frames.
		mStringStepTimer -= Time.deltaTime;
		if (mStringStepTimer > 0)
		{
			return;
		}
		mStringStepTimer += MESSAGE_STEP_GAP;
		mStringNowShowIndex++;

		string shownString = mStringToShow.Substring(mStringNowStartIndex, mStringNowShowIndex - mStringNowStartIndex);
		if (mIsSkipStepping)
		{
			mTalkLabel.text = mStringToShow;
		}
		else
		{
			mTalkLabel.text = shownString;
			// A shorter processed text means the label dropped characters that did not fit, so the
			// window moves 15 characters on; for example, revealing 30 characters from start 15
			// shows characters 15 to 29.
			if (mTalkLabel.processedText.Length != shownString.Length)
			{
				mStringNowStartIndex += 15;
				mTalkLabel.text = mStringToShow.Substring(mStringNowStartIndex, mStringNowShowIndex - mStringNowStartIndex);
			}
		}

		// A delay marker starts at the next hidden character: a backslash, one more character, a
		// number, then "\E". With the number 250, the next step waits 0.25 seconds, and the marker
		// is removed from the string so it is never shown.
		if (mStringToShow.IndexOf("\\", mStringNowShowIndex) != mStringNowShowIndex)
		{
			return;
		}
		int endIndex = mStringToShow.IndexOf("\\E", mStringNowShowIndex);
		// IndexOf returns -1 when there is no "\E", so this check also stops on an unclosed
		// marker.
		if (endIndex <= mStringNowShowIndex)
		{
			return;
		}
		int delayTime = 0;
		if (!int.TryParse(mStringToShow.Substring(mStringNowShowIndex + 2, endIndex - mStringNowShowIndex - 2), out delayTime))
		{
			return;
		}
		mStringStepTimer = delayTime / 1000.0f;
		mStringToShow = mStringToShow.Substring(0, mStringNowShowIndex) + mStringToShow.Substring(endIndex + 2);
	}

	private void UpdateTouch()
	{
		if (!mL2dChar)
		{
			return;
		}
		mTouch.ProcessTouches();

		if (mTouch.mCurrentTouch.touchBegan)
		{
			// The calc camera's culling mask doubles as the layer mask for the 2D overlap test
			// below.
			int hitLeftLayer = mLive2DCameraCalc.cullingMask;
			Vector3 touchPosLeft = mLive2DCameraCalc.ScreenToWorldPoint(new Vector3
			(
				mTouch.mCurrentTouch.pos.x,
				mTouch.mCurrentTouch.pos.y,
				0
			));

			// Stops when another UI's collider lies over this point, so touches on widgets from
			// other screens do not reach the character.
			if (!IsUIOnTop(touchPosLeft))
			{
				return;
			}

			Collider2D[] hitChars = Physics2D.OverlapPointAll(new Vector2(touchPosLeft.x, touchPosLeft.y), hitLeftLayer);
			for (int i = 0; i < hitChars.Length; i++)
			{
				GameObject clickedO = hitChars[i].gameObject;
				// Any overlapping collider whose name contains "Live2DModel" swallows the touch
				// before hit areas are checked.
				if (clickedO.name.Contains("Live2DModel"))
					return;
			}

			int touchID = 0;
			if (mL2dChar.GetTouchIndex(mLive2DCameraCalc, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out touchID))
			{
				// Touches on a hit area play area messages only when eating is allowed; otherwise
				// they all go to sensor index 258.
				if (mIsAvailable)
					OnTouchEvent(touchID);
				else
					OnTouchEvent(258);
			}
			else
			{
				Vector3 multipliedElternPos = mLive2DRoot.InverseTransformPoint(touchPosLeft);
				// A touch on no hit area makes the model look at the point, in Live2DRoot local
				// space scaled by 1.5.
				mL2dChar.FocusOn(multipliedElternPos.x * 1.5f, multipliedElternPos.y * 1.5f);
			}
		}
		else if (mTouch.mCurrentTouch.draging)
		{
			int hitLeftLayer = mLive2DCameraCalc.cullingMask;
			Vector3 touchPosLeft = mLive2DCameraCalc.ScreenToWorldPoint(new Vector3
			(
				mTouch.mCurrentTouch.pos.x,
				mTouch.mCurrentTouch.pos.y,
				0
			));

			if (!IsUIOnTop(touchPosLeft))
			{
				return;
			}

			Collider2D[] hitChars = Physics2D.OverlapPointAll(new Vector2(touchPosLeft.x, touchPosLeft.y), hitLeftLayer);
			for (int i = 0; i < hitChars.Length; i++)
			{
				GameObject go = hitChars[i].gameObject;
				if (go.name.Contains("Live2DModel"))
				{
					mL2dChar.SetTrakcing(false, false, false);
					return;
				}
			}

			// While a drag is on no model collider, tracking is on and the model follows the
			// finger; it turns off on such a collider or when the touch ends.
			mL2dChar.SetTrakcing(true, false, false);
			Vector3 multipliedElternPos = mLive2DRoot.InverseTransformPoint(touchPosLeft);
			mL2dChar.FocusOn(multipliedElternPos.x * 1.5f, multipliedElternPos.y * 1.5f);
		}
		else if (mTouch.mCurrentTouch.touchEnded)
		{
			mL2dChar.SetTrakcing(false, false, false);
		}
	}

	private void UpdateLive2DExpression()
	{
		if (!mL2dChar)
		{
			return;
		}
		if (mL2DBlushTimer >= 0)
		{
			mL2DBlushTimer -= Time.deltaTime;
			if (mL2DBlushTimer < 0)
			{
				// The first entry of mExpFilesAy is used as the default expression.
				mL2dChar.PlayExpression(mL2dChar.mExpFilesAy[0].name);
				mL2dChar.BlushVal = 0;
				mL2dChar.EyeLightVal = 1;
				mL2dChar.YandereVal = 0;
			}
		}
		if (mL2DForcePlayTime > 0)
		{
			mL2DForcePlayTime -= Time.deltaTime;
		}
	}

	private TTalkMessage GetRandomTalkMessage(int iSensorIdx)
	{
		// An empty TTalkMessage means no message; OnTouchEvent spots it by sensorArea and
		// sensorGreet both being zero.
		if (mTalkData.charId == 0 || mTalkData.groupId == 0 || mTalkData.messageList == null)
		{
			return new TTalkMessage();
		}
		if (iSensorIdx >= 0x110)
		{
			return new TTalkMessage();
		}

		List<TTalkMessage> messageList = new List<TTalkMessage>();
		// Indices 0x100 to 0x10F pick a WORD_CHECK entry at index minus 0x100 and match messages
		// with FindBySensor2; indices from 0x110 up were refused above.
		if (iSensorIdx >= 0x100)
		{
			ushort sensorCheckPssive = GConst.WORD_CHECK[iSensorIdx - 0x100];
			for (int i = 0; i < mTalkData.messageList.Count; i++)
			{
				if (THometownTalkData.FindBySensor2(mTalkData.messageList[i], sensorCheckPssive))
				{
					messageList.Add(mTalkData.messageList[i]);
				}
			}
		}
		else
		{
			if (iSensorIdx < 0)
			{
				return new TTalkMessage();
			}

			// For indices 0 to 0xFF, the position of the index in sensorAreaIdAy, not the index
			// itself, chooses the DWORD_CHECK entry.
			int areaIdx = -1;
			for (int j = 0; j < mTalkData.sensorAreaIdAy.Length; j++)
			{
				if (mTalkData.sensorAreaIdAy[j] == iSensorIdx)
				{
					areaIdx = j;
					break;
				}
			}
			if (areaIdx < 0 || areaIdx >= GConst.DWORD_CHECK.Length)
			{
				return new TTalkMessage();
			}

			uint sensorCheckDword = GConst.DWORD_CHECK[areaIdx];
			for (int i = 0; i < mTalkData.messageList.Count; i++)
			{
				if (THometownTalkData.FindBySensor(mTalkData.messageList[i], sensorCheckDword))
				{
					messageList.Add(mTalkData.messageList[i]);
				}
			}
		}

		if (messageList.Count != 0)
		{
			// The int overload of Random.Range leaves out its upper bound, so every matching
			// message is equally likely and the index stays in range.
			int randVal = UnityEngine.Random.Range(0, messageList.Count);
			return messageList[randVal];
		}
		else
		{
			return new TTalkMessage();
		}
	}

	private bool IsUIOnTop(Vector3 worldPos)
	{
		// Moves the point from the Live2D camera to the NGUI UI camera through viewport space,
		// then casts a ray forward from z = -100.
		Vector3 mousePos = mLive2DCamera.WorldToViewportPoint(worldPos);
		mousePos = NGUIUtil.CameraFor2DUI.ViewportToWorldPoint(mousePos);
		mousePos.z = -100;
		Ray ray = new Ray(mousePos, Vector3.forward);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100000))
		{
			if (hit.collider.gameObject.transform.IsChildOf(transform))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			// True when nothing is hit or the hit collider is under this screen's transform; false
			// only when another screen's collider is in front.
			return true;
		}
	}

	/// <summary>
	/// Processes the touch event, then perform corresponding behavior
	/// </summary>
	/// <param name="iSensorIdx"></param>
	private void OnTouchEvent(int iSensorIdx)
	{
		if (mL2DForcePlayTime > 0)
		{
			return;
		}
		mCurrentTalkMessage = GetRandomTalkMessage(iSensorIdx);
		if (mCurrentTalkMessage.sensorArea == 0 && mCurrentTalkMessage.sensorGreet == 0)
		{
			return;
		}

		TL2DActionSet actionSet = GFunction.GetL2DActionSetById(mCurrentTalkMessage.actionSetId);
		string talkDisplayString = GFunction.GetLive2DTalkStr(mCurrentTalkMessage.messageId);
		SetTalkBox(mTalkCharNameCache, talkDisplayString);
		if (mL2dChar)
		{
			mL2dChar.PlayMotionQueue(actionSet);
			mL2dChar.BlushVal = actionSet.blush;
			mL2dChar.EyeLightVal = actionSet.eyeReflect;
			mL2dChar.YandereVal = actionSet.yandere;
		}
		// Any expression change arms the reset timer; an eyeReflect of -1 leaves the eye light
		// untouched and sets no timer.
		if (actionSet.blush > 0)
		{
			mL2DBlushTimer = 10.5f;
		}
		if (actionSet.eyeReflect > -1)
		{
			mL2DBlushTimer = 10.5f;
		}
		if (actionSet.yandere > 0)
		{
			mL2DBlushTimer = 10.5f;
		}
		mL2DForcePlayTime = mCurrentTalkMessage.forcePlayTime;

		if (mCurrentTalkMessage.voiceId2 != 0)
		{
			// With a second voice, voiceId2 plays first with an empty text box, and after one
			// second UpdateTalkBox shows the text and plays voiceId. The reset timer gets that
			// extra second, 11.5 seconds instead of 10.5.
			mVoice2Timer = 1;
			PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId2));
			SetTalkBox(mTalkCharNameCache, string.Empty);
			if (actionSet.blush > 0)
			{
				mL2DBlushTimer = 11.5f;
			}
			if (actionSet.eyeReflect > -1)
			{
				mL2DBlushTimer = 11.5f;
			}
			if (actionSet.yandere > 0)
			{
				mL2DBlushTimer = 11.5f;
			}
		}
		else if (mCurrentTalkMessage.voiceId != 0)
		{
			mVoice2Timer = -1;
			PlayCurrentLive2DVoice(Convert.ToInt32(mCurrentTalkMessage.voiceId));
		}
	}

	private void PlayCurrentLive2DVoice(int SoundID)
	{
		if (mL2dChar)
		{
			// Stops any running voice first so two lines never overlap.
			mL2dChar.StopVoice();
			mL2dChar.PlayVoice(SoundID);
		}
	}

	private void SetTalkBox(string iName, string iMsg)
	{
		SetTalkBoxName(iName);
		SetTalkBoxMessage(iMsg);
	}

	private void SetTalkBoxName(string iName)
	{
		mTalkNameLabel.text = iName;
	}

	private void SetTalkBoxMessage(string iMsg)
	{
		// Clears the reveal state so a new message starts typing from its first character.
		mIsSkipStepping = false;
		mStringNowShowIndex = 0;
		mStringNowStartIndex = 0;

		mStringToShow = iMsg.Replace("%ฺ", "[]<>");
		mStringStepTimer = MESSAGE_STEP_GAP;
		mTalkLabel.text = string.Empty;

		// Handles a delay marker at the very start of the message, which the stepping in
		// UpdateTalkBox would not check before revealing the first character.
		if (mStringToShow.IndexOf("\\", mStringNowShowIndex) != mStringNowShowIndex)
		{
			return;
		}
		int endIndex = mStringToShow.IndexOf("\\E", mStringNowShowIndex);
		if (endIndex <= mStringNowShowIndex)
		{
			return;
		}

		int delayTime = 0;
		if (!int.TryParse(mStringToShow.Substring(mStringNowShowIndex + 2, endIndex - mStringNowShowIndex - 2), out delayTime))
		{
			return;
		}
		mStringStepTimer = delayTime / 1000.0f;
		mStringToShow = mStringToShow.Substring(0, mStringNowShowIndex) + mStringToShow.Substring(endIndex + 2);
	}

	private string GetFoodPicName()
	{
		if (!mIsAvailable)
		{
			return string.Empty;
		}
		DateTime curTime = DateTime.UtcNow;
		// The UTC year, month, day and hour summed then taken mod 3 pick one of three pictures,
		// which changes each hour; a sum of 100 gives 100 % 3 = 1, so "Art_Foodpic_2".
		int randomValue = curTime.Year + curTime.Month + curTime.Day + curTime.Hour;
		randomValue %= 3;
		return "Art_Foodpic_" + (randomValue + 1);
	}

	private IEnumerator SetUpChar()
	{
		QuickLoadingEff.LoadingStart();
		ResObj resObj = new ResObj();
		string picName = GFunction.GetBgPicFileName(35);
		yield return GTextureSys.SetTexture(mBackground, picName);

		// The food picture stays hidden until the character has loaded, then it is shown with the
		// rest.
		GameObjectUtil.SetGobjActive(mForeground.gameObject, false);
		picName = GetFoodPicName();
		if (picName != string.Empty)
		{
			yield return GTextureSys.SetTexture(mForeground, picName);
		}
		else
		{
			mForeground.mainTexture = null;
		}

		// process open talk message
		mTalkData = GFunction.GetHometownTalkDataById(256);
		picName = GFunction.GetCharPicName(mTalkData.charId);
		mTalkCharNameCache = GFunction.GetCharName(mTalkData.charId, false);
		yield return MonoSingleton<RMS>.Inst.LoadEx(picName, resObj, null, null);

		// The model is built only when the resource loaded and the character is marked as Live2D;
		// otherwise mL2dChar stays null, and touch and expression updates skip it.
		if (resObj.loadedObj != null && GFunction.ChkCharacterLive2D(mTalkData.charId))
		{
			GameObject charObj = Instantiate(resObj.loadedObj) as GameObject;
			mL2dChar = charObj.GetComponent<L2DModel>();
			yield return mL2dChar.Load(mLive2DRender, true);

			// Changing the parent keeps the world transform, which would alter the local scale, so
			// the prefab's local scale is saved and restored.
			Vector3 originScale = mL2dChar.transform.localScale;
			mL2dChar.transform.parent = mLive2DRoot;
			mL2dChar.transform.localScale = originScale;
			mL2dChar.transform.localPosition = Vector3.zero;
			mL2dChar.transform.localRotation = Quaternion.identity;
			mL2dChar.Visible = true;
		}

		resObj.DelObj();
		GameObjectUtil.SetGobjActive(mForeground.gameObject, true);
		mInitailized = true;
		SetTalkBox(mTalkCharNameCache, string.Empty);
		// The opening message uses sensor 256 when eating is allowed and 257 when it is not.
		if (mIsAvailable)
		{
			OnTouchEvent(256);
		}
		else
		{
			OnTouchEvent(257);
		}
		QuickLoadingEff.LoadingEnd();
	}

	private IEnumerator UpdateFoodPic()
	{
		string foodPicName = GetFoodPicName();
		if (foodPicName == string.Empty)
		{
			mForeground.mainTexture = null;
			yield break;
		}
		yield return GTextureSys.SetTexture(mForeground, foodPicName);
	}

	private void UpdateAvailableState(bool isOn)
	{
		// NGUI clicks need an enabled collider, so this both shows and hides clickability.
		mEatBtn.enabled = isOn;
		CoroutineManager.StartCoroutineEx(UpdateFoodPic(), false);
	}

	private void OnClickCloseBtn(GameObject iGO)
	{
		UI_Feast.CloseAndDestroy();
	}

	private void OnClickEatBtn(GameObject iGO)
	{
		// The button is disabled before sending, so repeated clicks cannot send more requests
		// while the reply is pending.
		mEatBtn.enabled = false;
		SendEatProtocol();
	}

	private void SendEatProtocol()
	{
		PacketData sendPacket = new PacketData();
		sendPacket.SendMsg(9, 2, false);
		GData.mSODSocket.StartWaitServer(9, 2, sendPacket, null);
	}

	public void OnSendEatProtocolResult(byte res, byte val)
	{
		if (res == 0)
		{
			// Reply 0 shows the value from the server in the message; replies 0 and 1 both ask for
			// a time check when the box is closed, and any other reply changes nothing.
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60081), val), (_) => { SendCheckTimeProtocol(); }, new int[0]);
			mEatBtn.enabled = false;
		}
		else if (res == 1)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60082), (_) => { SendCheckTimeProtocol(); }, new int[0]);
			mEatBtn.enabled = false;
		}
	}

	public static void SendCheckTimeProtocol()
	{
		PacketData sendPacket = new PacketData();
		sendPacket.SendMsg(9, 1, false);
		GData.mSODSocket.StartWaitServer(9, 1, sendPacket, null);
	}

	public void OnSendCheckTimeProtocolResult(byte res)
	{
		// Only reply 0 allows eating; this re-enables the button and reloads the food picture for
		// the new state.
		mIsAvailable = res == 0;
		UpdateAvailableState(mIsAvailable);
		if (UISingleton<UI_EventEntrance>.ExistAndVisible)
		{
			MonoSingleton<UI_EventEntrance>.Inst.RefreshList();
		}
	}

	public static void SetState(bool isAvailable)
	{
		mIsAvailable = isAvailable;
	}

	public static bool IsAvailable()
	{
		// Uses local time shifted by the stored server gap, so hour windows follow server time.
		DateTime now = DateTime.Now + GData.mServerClientTimeGap;
		for (int i = 0; i < GData.mDailyApInfoList.Count; i++)
		{
			TDailyApInfo apInfo = GData.mDailyApInfoList[i];
			// Each window includes startHour and excludes endHour, so 12 to 14 covers hours 12 and
			// 13.
			if (now.Hour < apInfo.startHour || now.Hour >= apInfo.endHour)
			{
				continue;
			}
			// The entry whose id equals mDailyApCurrentIdx is skipped; true needs some other entry
			// whose window holds the current hour.
			if (apInfo.id == GData.mDailyApCurrentIdx)
			{
				continue;
			}
			return true;
		}
		return false;
	}
}
