/*
 * Plays a scripted visual-novel scene loaded into mTempAvgData. PlayAvg loads the data and
 * preloads its assets, then DoPlay shows the UI and runs the first event. Each tap goes through
 * NextStepClick to Next and DoAvgEff, which runs the event at mAvgNowStep. Talk events clone a
 * chat bubble and reveal its text one symbol per timed FixedUpdate tick, and a tap during typing
 * finishes the line instead of advancing. Effect events lock taps and then either advance through
 * CommGoNext, directly or from a tween callback, or leave the step where it is. Stopping and
 * switching scenes both destroy the bubbles, clear preloaded assets and hide the UI in a
 * coroutine; switching then loads and plays the new scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UI_AvgMode : UISingleton<UI_AvgMode>
{
#region 常量
	const float NEW_CHAT_TOP_SHIFT = 133;
	/// <summary>
	/// Top-anchor offset given to the previous bubble so that it sits against the Anchor child of
	/// the newest bubble.
	/// </summary>
	const int CHAT_ANCHOR_ABS = -6;
	/// <summary>
	/// Seconds between revealed symbols; every new typed line and every finished line go back to
	/// this value.
	/// </summary>
	const float TALK_DEFAULT_CPS = 0.05f;
	/// <summary>
	/// Help group passed to UI_Help when a numeric link key inside chat text is tapped.
	/// </summary>
	const ushort AVG_HELP_GROUP_ID = 32;
	/// <summary>
	/// Actor numbers from this value up map to entries of mTempAvgData.actorAy, with 10 being index
	/// 0; lower numbers are fixed roles.
	/// </summary>
	const int ACTOR_S_ID1 = 10;
	/// <summary>
	/// Seconds after each Next during which NextStepClick ignores taps, so one fast double tap
	/// cannot run two events.
	/// </summary>
	const float BTN_NEXT_LOCK_TICK = 0.3f;

#endregion
#region 变量
	/// <summary>
	/// Holds the current scene's data; it is cleared and refilled by GData.LoadAvgData before each
	/// play and read by every event step.
	/// </summary>
	TAvgData mTempAvgData = new TAvgData();

	/// <summary>
	/// Index into avgEventAy of the event that the next tap runs; GoToEvent and CommGoNext move it.
	/// </summary>
	int mAvgNowStep = 0;
	/// <summary>
	/// Offset from a Talk event's first text ID; the event ends once the first ID plus this offset
	/// passes its last ID.
	/// </summary>
	int mAvgNowSubStep = 0;

	/// <summary>
	/// Holds the text still being revealed. A non-empty value means typing is in progress, which
	/// both FixedUpdate and NextStepClick test.
	/// </summary>
	string mTalkText = string.Empty;
	int mTalkNowPage = 0;

	/// <summary>
	/// Time accumulated toward the next reveal, compared against mTextDisplaySpeed.
	/// </summary>
	float mTextDisplayTick = 0f;
	float mTextDisplaySpeed = 0.02f;
	/// <summary>
	/// Position in mTalkText of the next symbol to reveal, and the position of the next '{' where a
	/// speed tag is parsed.
	/// </summary>
	int mTalkTextIdx = 0;
	int mNextSpeedTextIdx = 0;

	bool mIsPlaying = false;
	bool mIsStoping = false;
	bool mIsLoadingData = false;

	/// <summary>
	/// Choice picked in the current Select event, or -1 while none is picked; it is read on the tap
	/// after the choice to find the jump target.
	/// </summary>
	int mSelID = -1;

	UIScrollView mDragPanChat = null;
	GameObject mDragPanChatObj = null;
	GameObject mTempGObjChat = null;
	GameObject mNowGObjChat = null;
	GameObject mNextGObjChat = null;
	GameObject mNowGObjMask = null;
	GameObject mNextGObjMask = null;
	GameObject mGObjName = null;
	UILabel mLblChat = null;
	UILabel mLblTalkerName = null;
	/// <summary>
	/// Every bubble cloned for this scene, destroyed on stop or scene change.
	/// </summary>
	BetterList<GameObject> mChatGObjList = new BetterList<GameObject>();

	/// <summary>
	/// One effect slot per actor position; ParticleEffect sends index 0 to the background instead
	/// of using slot 0 here.
	/// </summary>
	EffectPos[] mEffPosAy = new EffectPos[Com_AvgActorController.mActorPosAy.Length];
	GameObject mGObjPanSelect = null;
	GameObject[] mGobjBtnSelAy = new GameObject[GConst.MAX_SELECT_NUM];
	UILabel[] mLblSelAy = new UILabel[GConst.MAX_SELECT_NUM];
	UITexture mImgSpecial = null;
	UIWidget mNextTalkEff = null;
	EAvgType mAvgType;

	/// <summary>
	/// Set by Lock and checked by NextStepClick; cleared by UnLock and ShakeEnd.
	/// </summary>
	bool mNextClickLock = false;
	float mBtnNextLockTick = 0f;

	/// <summary>
	/// Voice that is still playing, so that a new voice event can stop it first.
	/// </summary>
	SoundBox mPlayingVoice = null;
#endregion
	#region mono
	/// <summary>
	/// Reveals at most one symbol per fixed step, once mTextDisplaySpeed seconds have built up;
	/// Time.deltaTime inside FixedUpdate is the fixed step length.
	/// </summary>
	void FixedUpdate()
	{
		if (mLblChat != null && mTalkText != string.Empty)
			if (GFunction.ChkTimeOut(ref mTextDisplayTick, Time.deltaTime, mTextDisplaySpeed))
				UpdateTalk();
	}

	void Update()
	{
		// Counts the post-Next tap lock down to zero and clamps it there.
		if (mBtnNextLockTick > 0)
		{
			mBtnNextLockTick -= Time.deltaTime;
			if (mBtnNextLockTick <= 0) mBtnNextLockTick = 0;
		}
	}
	#endregion
	#region private

	/// <summary>
	/// True when the text at mTalkTextIdx is a backslash followed by 'n', the two-character
	/// line-break escape. The bounds check keeps a trailing backslash from reading past the end.
	/// </summary>
	bool ChkEolSymbol()
	{
		//"\n"转义字符只能在lua表格里用，如果要在表格代码里设置转义，16进制形式为\x0A，8进制形式为\012，用其它字符替代。
		if (mTalkTextIdx + 1 < mTalkText.Length)
			if (mTalkText[mTalkTextIdx] == '\\')
				if (mTalkText[mTalkTextIdx + 1] == 'n')
					return true;
		return false;
	}
	/// <summary>
	/// 如果是换行符就返回2，如果是符号就返回符号长度，如果不是符号就返回1
	/// </summary>
	/// <returns></returns>
	int ParseSymbol()
	{
		int nextIdx;

		if(ChkEolSymbol()) return 2;			//换行符

		// NGUIText.ParseSymbol moves nextIdx past a markup symbol, so a whole tag is revealed in
		// one tick instead of appearing as raw characters.
		nextIdx = mTalkTextIdx;
		if(NGUIText.ParseSymbol(mTalkText, ref nextIdx))
			return nextIdx - mTalkTextIdx;

		return 1;
	}

	/// <summary>
	/// Parses a speed tag at mTalkTextIdx of the form {key=N}. For "{s=20}X..." the closing brace
	/// is at 5, so the seven characters "{s=20}X" are taken and the inner "s=20" gives N = 20. The
	/// reveal interval becomes 1/20 = 0.05 s, and those seven characters are removed from the text.
	/// </summary>
	void ChkTextDisplaySpeed()
	{
		const string MY_CHANGE_DEMO_SYM = "{";
		const string MY_CHANGE_DEMO_END_SYM = "}";
		
		string tLastParseText;
		string tSpeedText;
		int tShowSleepTime;

		tLastParseText = mTalkText.Substring(mTalkTextIdx);
		// Remaining text of six characters or fewer is not parsed as a tag.
		if(tLastParseText.Length>6)
		{
			tSpeedText = tLastParseText.Substring(0,1);
			
			if(tSpeedText == MY_CHANGE_DEMO_SYM)
			{
				// Without a closing brace the text is left as it is.
				if(tLastParseText.IndexOf(MY_CHANGE_DEMO_END_SYM) <= 0)
					return;
				
				tSpeedText = tLastParseText.Substring(0, tLastParseText.IndexOf(MY_CHANGE_DEMO_END_SYM)+2);
				string t = tSpeedText.Trim().Substring(1,tSpeedText.Length-3);
				string[] szAy = t.Split('=');
				
				if(szAy.Length == 2)
				{
					if(!int.TryParse(szAy[1],out tShowSleepTime))
						return;
					// Zero or negative N would give no usable interval, so such tags stay in the
					// text.
					if(tShowSleepTime <= 0)
						return;
					
					mTextDisplaySpeed = 1f/tShowSleepTime;
					mTalkText = mTalkText.Remove(mTalkTextIdx,tSpeedText.Length);		//都不换行的
				}
			}
		}
		
		// Searches for the next '{' from the start of the whole text; -1 means there are no more
		// tags, and mTalkTextIdx never equals -1.
		mNextSpeedTextIdx = mTalkText.IndexOf(MY_CHANGE_DEMO_SYM);
	}
	
	/// <summary>
	/// Called on each reveal tick, and with isEndUpdate true when a tap cuts typing short. While
	/// the label lags behind mTalkText, it appends one symbol, parsing a speed tag first if one
	/// starts there. Once they match, or when forced, it shows the processed full text, ends
	/// typing, shows the continue indicator and restores the default interval.
	/// </summary>
	void UpdateTalk(bool isEndUpdate = false)
	{
		int textIdx;
		
		if(mLblChat.text != mTalkText && !isEndUpdate)
		{
			// Guards Substring when the index has run past the text.
			if(mTalkTextIdx >= mTalkText.Length) return;
			
			if(mNextSpeedTextIdx == mTalkTextIdx)
			{
				ChkTextDisplaySpeed();
			}
			
			textIdx = ParseSymbol();
			mLblChat.text += mTalkText.Substring(mTalkTextIdx, textIdx);
			mTalkTextIdx += textIdx;
			return;
		}
		
		mTalkText = GFunction.GetAndClearParseText(mTalkText);
		mLblChat.text = mTalkText;
		// Emptying mTalkText ends typing: FixedUpdate stops calling this method, and the next tap
		// advances instead of finishing the line.
		mTalkText = string.Empty;
		
		// The continue indicator, hidden by GetNextTalkLabel, appears only now that the line is
		// complete.
		mNextTalkEff.alpha = 1f;
		
		mTextDisplaySpeed = TALK_DEFAULT_CPS;
	}

	/// <summary>
	/// Clones the hidden template bubble into the scroll view for a new line. The bubble made on
	/// the previous call becomes the current one; its mask is shown and its top is anchored to the
	/// new bubble's Anchor child, so older lines stack against newer ones. Child lookups use full
	/// paths, which the name Chat_Idx=N keeps distinct, where N is the list count before the add.
	/// </summary>
	void GetNextTalkLabel()
	{
		Transform tTopTF;
		UIWidget tWidg;

		// On the first bubble there is no previous one to shift.
		if(mChatGObjList.Count > 0)
		{
			mNowGObjChat = mNextGObjChat;
			mNowGObjMask = mNextGObjMask;
		}

		mNextGObjChat = Object.Instantiate(mTempGObjChat) as GameObject;
		mNextGObjChat.transform.parent = mDragPanChat.transform;
		mNextGObjChat.name = "Chat_Idx=" + mChatGObjList.Count;
		mNextGObjChat.transform.localScale = Vector3.one;
		mNextGObjChat.transform.localPosition = mTempGObjChat.transform.localPosition;
		GameObjectUtil.SetGobjActive(mNextGObjChat, true);
		
		mNextGObjMask = GameObject.Find(ResName + "/" + mNextGObjChat.name + "/Mask");
		GameObjectUtil.SetGobjActive(mNextGObjMask, false);

		mLblChat = ComponentUtil.GetComponent<UILabel>(ResName + "/" + mNextGObjChat.name + "/Label");
		
		AddBtnEvent(mLblChat.gameObject, "BtnLabelChatClick");

		mGObjName = GameObject.Find(ResName + "/" + mNextGObjChat.name + "/ImgText");
		mLblTalkerName = ComponentUtil.GetComponent<UILabel>(ResName + "/" + mNextGObjChat.name + "/LevNum");
		mLblChat.text = string.Empty;
		mLblTalkerName.text = string.Empty;
		
		tTopTF = GameObject.Find(ResName + "/" + mNextGObjChat.name + "/Anchor").transform;
		
		// The indicator stays hidden until UpdateTalk finishes the line, but it follows the newest
		// bubble.
		mNextTalkEff.alpha = 0f;
		mNextTalkEff.topAnchor.target = tTopTF;
		mNextTalkEff.ResetAndUpdateAnchors();
		
		if(mNowGObjChat != null)
		{
			GameObjectUtil.SetGobjActive(mNowGObjMask, true);
			
			tWidg = mNowGObjChat.GetComponent<UIWidget>();
			tWidg.topAnchor.target = tTopTF;
			tWidg.topAnchor.absolute = CHAT_ANCHOR_ABS;
			tWidg.ResetAndUpdateAnchors();
		}
		
		mDragPanChat.ResetPosition();
		
		mChatGObjList.Add(mNextGObjChat);
	}

	/// <summary>
	/// Shake and Shock balloons lock taps, disable the scroll view and add or reuse a VibrateEff on
	/// it. ShakeEnd is passed as the end callback and clears the lock and re-enables the scroll
	/// view. Other kinds need nothing.
	/// </summary>
	void SetTalkBallon(EAvgBallonKind balKind)
	{
		switch (balKind)
		{
			case EAvgBallonKind.Shake:
			case EAvgBallonKind.Shock:        //震动
				//震动对话框的时候，屏幕暂时不能点击
				Lock();
				((Behaviour)mDragPanChat).enabled = false;
				VibrateEff tVibrateEff = NGUITools.AddMissingComponent<VibrateEff>(mDragPanChatObj);
				tVibrateEff.SetParamsForGObj();
				tVibrateEff.SetShakeDuration(0f, 5f, ShakeEnd, 0);
				break;
			default:
				break;
		}

	}

	/// <summary>
	/// Matches the shake end callback signature; its int is ignored.
	/// </summary>
	public void ShakeEnd(int unUse)
	{
		mNextClickLock = false;
		((Behaviour)mDragPanChat).enabled = true;
	}
	
	/// <summary>
	/// 最后的schema，所有schema会转调这个
	/// </summary>
	void Talk(string textStr, int talkActor, int showNameID = 0, bool isInstant = false, int textIDDemo = 0)
	{
		ushort charId;
		
		// Actor numbers of 10 and up become character IDs from actorAy; lower numbers pass through
		// unchanged, so GetParseText receives the actor number itself.
		charId = (ushort)GetActorCharID(talkActor);
		
		GetNextTalkLabel();
		
		mTalkText = GFunction.GetParseText(textStr, charId);
		
		// Actor 2 is the inner monologue, also used by AvgSelect for the chosen line, and it is
		// wrapped in a different colour from other speakers.
		if(talkActor == 2)											//主角内心独白
		{
			mTalkText = GConst.COLOR_AY[12] + mTalkText + GConst.DEF_SHOW_COLOR;
		}
		else
		{
			mTalkText = GConst.COLOR_AY[13] + mTalkText + GConst.DEF_SHOW_COLOR;
		}

		// Instant text goes to the label whole while mTalkText stays set, so the next reveal tick
		// finds them equal and finishes the line at once.
		if(isInstant)
		{
			mLblChat.text = mTalkText;
		}
		else
		{
			mLblChat.text = string.Empty;
			mTalkTextIdx = 0;
			
			mNextSpeedTextIdx = 0;
			mTextDisplaySpeed = TALK_DEFAULT_CPS;
		}
		
		// Actor 0 is narration, so the name plate is hidden.
		if(talkActor == 0)
		{
			mLblTalkerName.text = string.Empty;
			GameObjectUtil.SetGobjActive(mGObjName, false);
		}
		else
		{
			mLblTalkerName.text = GetActorName(talkActor, showNameID);
			GameObjectUtil.SetGobjActive(mGObjName, true);
		}
		
		// Passes the talk time looked up by text ID to the background UI; AvgSelect leaves the ID
		// at 0.
		MonoSingleton<UI_AvgModeBg>.Inst.SetPeopleTalk(talkActor,GFunction.GetTalkTimeDemo(textIDDemo));
	}
	
	/// <summary>
	/// Clears the reference when the voice ends, so a later voice event does not try to stop a
	/// finished one.
	/// </summary>
	void OnVoiceStop()
	{
		mPlayingVoice = null;
	}

	/// <summary>
	/// Runs the event at mAvgNowStep, or stops the scene once the index leaves avgEventAy. Each
	/// effect type reads its parameter array differently. Cases that call CommGoNext advance and
	/// run the next event at once, so several instant events chain through one tap. Cases that only
	/// Lock leave the step unchanged with taps locked.
	/// </summary>
	void DoAvgEff()
	{
		EAvgEffType tAvgType;
		int[] tParamAy;
		string tText;
		string[] tPageText;
		
		if(!ChkAvgNowStep())
		{
			DoStop();
			return;
		}
		
		tAvgType = (EAvgEffType)mTempAvgData.avgEventAy[mAvgNowStep].effID;
		
		tParamAy = mTempAvgData.avgEventAy[mAvgNowStep].praAy;
		
		tText = string.Empty;

		switch(tAvgType)
		{
		case EAvgEffType.None:
			break;
		case EAvgEffType.ChangeAvg:
			Lock();
			// Fades out first; DoChangeAvg receives the new scene ID through the fade callback.
			MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0f, DoChangeAvg, tParamAy[0]);
			break;
		case EAvgEffType.Talk:
			// Params are [0] actor, [1] balloon kind, [2] first text ID, [3] last text ID and [4]
			// name ID. With [2] = 100, [3] = 101 and text 100 split into two pages, taps show 100
			// page 0, 100 page 1, then 101, and only then does mAvgNowStep move on.
			tText = GFunction.GetText(tParamAy[2] + mAvgNowSubStep);
			tPageText = GFunction.GetPageText(tText);

			// Single-page text is passed whole rather than taken from the page array.
			if(tPageText.Length == 1)
				Talk(tText, tParamAy[0], tParamAy[4], false, tParamAy[2] + mAvgNowSubStep);
			else
				Talk(tPageText[mTalkNowPage], tParamAy[0], tParamAy[4], false, tParamAy[2] + mAvgNowSubStep);
			
			SetTalkBallon((EAvgBallonKind)tParamAy[1]);
			
			mTalkNowPage ++;
			if(mTalkNowPage >= tPageText.Length)
			{
				mTalkNowPage = 0;
				mAvgNowSubStep ++;
				
				if(tParamAy[2] + mAvgNowSubStep > tParamAy[3])
				{
					mAvgNowSubStep = 0;
					mAvgNowStep ++;
				}
			}
			
			UnLock();
			break;
		case EAvgEffType.Movement:
			Lock();
			MonoSingleton<UI_AvgModeBg>.Inst.SetPeopleMovement(tParamAy[0], tParamAy[1], tParamAy[2], tParamAy[3], tParamAy[4]);
			break;
		case EAvgEffType.ChangeBgPic:
			Lock();
			MonoSingleton<UI_AvgModeBg>.Inst.ChangeBgPic(tParamAy[0], tParamAy[1]);
			break;
		case EAvgEffType.SpecialPic:
			Lock();
			
			// ID 0 fades the special picture out; any other ID sets its preloaded texture and
			// fades it in over 0.2 s. Both advance when the tween completes.
			if(tParamAy[0] != 0)
			{
				mImgSpecial.alpha = 0f;
				mImgSpecial.mainTexture 
					 = RMSPreLoadMgr.GetResObj(GFunction.GetAvgItemName(tParamAy[0])) as Texture;
				DOTweentUtil.FadeAlpha(mImgSpecial, 1f, 0.2f, 0f, Ease.Linear, CommGoNext);
			}
			else
			{
				DOTweentUtil.FadeAlpha(mImgSpecial, 0f, 0.2f, 0f, Ease.Linear, CommGoNext);
			}
			break;
		case EAvgEffType.Select:
			// Each choice takes two visits. The first visit shows [0] buttons labelled by text IDs
			// at [1], [3], and so on. After AvgSelect stores the pick, the next tap jumps to the
			// event ID at pick*2+2; for example, pick 1 reads [4]. The pick is cleared either way.
			if(mSelID==-1)
			{
				ShowAvgSelect(tParamAy[0]);
			}
			else
			{
				int ptr;
				ptr = mSelID*2+2;
				if(GFunction.ChkIdxInAyRange<int>(ptr, tParamAy))
					GoToEvent(tParamAy[ptr]);
				mSelID = -1;
			}			
			break;
		case EAvgEffType.GoToEvent:
			GoToEvent(tParamAy[0]);
			break;
		case EAvgEffType.ParticleEffect:
			Lock();
			// [0] is the slot and [1] the effect. Slot 0 plays on the background; for other slots,
			// effect 0 ends that slot's effect and any other ID plays it. Out-of-range slots are
			// skipped, but the step still advances.
			if(GFunction.ChkIdxInAyRange<EffectPos>(tParamAy[0], mEffPosAy))
			{
				if(tParamAy[0] == 0)
					MonoSingleton<UI_AvgModeBg>.Inst.PlayParticleEff(tParamAy[1]);
				else if(tParamAy[1] == 0)
					mEffPosAy[tParamAy[0]].EndEff();
				else
					mEffPosAy[tParamAy[0]].PlayEff(tParamAy[1]);
			}
			CommGoNext();
			break;
		case EAvgEffType.SoundEffect:
			Lock();
			// A voice replaces the one still playing; other sounds simply play.
			if(GFunction.ChkSEVoice(tParamAy[0]))
			{
				if(mPlayingVoice != null)
					mPlayingVoice.StopSound();
				mPlayingVoice = MonoSingleton<AudioSys>.Inst.PlayL2DVoice(tParamAy[0], OnVoiceStop);
			}
			else
			{
				MonoSingleton<AudioSys>.Inst.PlaySound(tParamAy[0]);
			}
			CommGoNext();
			break;
		case EAvgEffType.ShowActor:
			//立绘
			Lock();
			MonoSingleton<UI_AvgModeBg>.Inst.SetPeopleShow(tParamAy[0], tParamAy[1], tParamAy[2]);
			break;
		case EAvgEffType.Emotion:
			Lock();
			MonoSingleton<UI_AvgModeBg>.Inst.SetPeopleEmotion(tParamAy);
			CommGoNext();
			break;
		case EAvgEffType.ChangeBgm:
			Lock();
			MonoSingleton<AudioSys>.Inst.PlayMusic(tParamAy[0]);
			CommGoNext();
			break;
		case EAvgEffType.CameraEff:
			Lock();
			MonoSingleton<UI_AvgModeBg>.Inst.PlayCameraEff(tParamAy);
			break;
		case EAvgEffType.L2DSpParts:
			Lock();
			MonoSingleton<UI_AvgModeBg>.Inst.SetL2DPeopleSpParts(tParamAy[0], tParamAy[1], tParamAy[2]);
			CommGoNext();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Resets playback to the first event, with the select panel and special picture hidden.
	/// </summary>
	void DoInit()
	{
		mIsPlaying = true;
		mIsStoping = false;

		// The first background is only put up: the script has not started, so nothing advances it.
		MonoSingleton<UI_AvgModeBg>.Inst.DoChangeBgPic(mTempAvgData.initBgPicID);
		mAvgNowStep = 0;
		mAvgNowSubStep = 0;
		
		mTalkNowPage = 0;
		ShowAvgSelect(0);
		mImgSpecial.alpha = 0f;
	}

	/// <summary>
	/// Order matters: DoInit must reset the step and set mIsPlaying before Next, because Next
	/// refuses to run while mIsPlaying is false.
	/// </summary>
	void DoPlay()
	{
		//先显示背景图
		MonoSingleton<UI_AvgModeBg>.Inst.Show(true);
		Show(true);

		DoInit();
	    Next();
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0f, null);
	}

	void DoStop()
	{
		CoroutineManager.StartCoroutineEx(DoUnLoad());
	}

	/// <summary>
	/// Returns control to whatever started the scene, chosen by the mAvgType given to PlayAvg. Most
	/// branches end the loading overlay that DoUnLoad started; StageStory instead hands on to
	/// GStageMgr.
	/// </summary>
	void DoAvgEndToDo()
	{
		switch(mAvgType)
		{
			case EAvgType.Normal:
				if(GData.mIsNovice)
				{
					if(!UI_NoviceTeaching.CheckNovice(-1, 100))
						UI_NoviceTeaching.CheckNovice(-1, 102);
				}
				else
				{
					QuickLoadingEff.LoadingEnd();
				}
				break;
			case EAvgType.Meet:
				QuickLoadingEff.LoadingEnd();
				if(MonoSingleton<UI_Meet>.IsExist)
				{
					MonoSingleton<UI_Meet>.Inst.OnAvgEnd();
				}
				break;
			case EAvgType.Memory:
				QuickLoadingEff.LoadingEnd();
				if(MonoSingleton<UI_Memories>.IsExist)
				{
					MonoSingleton<UI_Memories>.Inst.OnAvgEnd();
				}
				break;
			case EAvgType.StageStory:
				GStageMgr.DoProc();
				break;
			case EAvgType.CollectReplay:
				QuickLoadingEff.LoadingEnd();
				if(MonoSingleton<UI_CharacterInfomation>.IsExist)
				{
					MonoSingleton<UI_CharacterInfomation>.Inst.OnAvgEnd();
				}
				break;
			default:
				break;
		}
	}

	void DoChangeAvg(int avgID)
	{
		CoroutineManager.StartCoroutineEx(DoChangeToNewAvg(avgID));
	}

    /// <summary>
    /// Tears down the current scene like DoUnLoad but keeps mIsPlaying and mAvgType, then loads,
    /// preloads and plays the new scene. mIsStoping blocks Next for the whole switch.
    /// </summary>
    IEnumerator DoChangeToNewAvg(int avgID)
	{
		QuickLoadingEff.LoadingStart();
		mIsStoping = true;
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0f, null);
		RMSPreLoadMgr.ClearResObjs();
		
		for (int i = 0; i < mChatGObjList.Count; ++i) 
			Object.Destroy(mChatGObjList[i]);
		mChatGObjList.Clear();
		
		MonoSingleton<UI_AvgModeBg>.Inst.Close();
		Show(false);
		MonoSingleton<AudioSys>.Inst.StopAllSound();
		
		yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();

		mTempAvgData.Clear();
		yield return GData.LoadAvgData(avgID, mTempAvgData);

		yield return DoPreLoad();

		mIsStoping = false;
		DoPlay();
		QuickLoadingEff.LoadingEnd();
	}
	
	/// <summary>
	/// mIsLoadingData stays true for the whole preload, which makes Next ignore taps and PlayAvg
	/// refuse another scene. It starts the opening music and loads every actor and the opening
	/// background. It then walks all events and preloads each background, special picture and
	/// particle effect that is not already cached.
	/// </summary>
	IEnumerator DoPreLoad()
	{
		mIsLoadingData = true;
		
		if(mTempAvgData.initBgmID != 0)
		{
			MonoSingleton<AudioSys>.Inst.PlayMusic((int)mTempAvgData.initBgmID);
		}
		
		for(int i=0; i<mTempAvgData.actorAy.Length; ++i)
		{
			yield return MonoSingleton<UI_AvgModeBg>.Inst.PreLoadActor(mTempAvgData.actorAy[i]);
		}
		
		//显示背景贴图
		yield return RMSPreLoadMgr.PreLoadObj(GFunction.GetBgPicFileName(mTempAvgData.initBgPicID));
		
		for(int i=0; i<mTempAvgData.avgEventAy.Length; ++i)
		{
			if(mTempAvgData.avgEventAy[i].effID == (int)EAvgEffType.ChangeBgPic)
			{
				if(RMSPreLoadMgr.ChkResObj(GFunction.GetBgPicFileName(mTempAvgData.avgEventAy[i].praAy[0])))
					continue;
				
				yield return RMSPreLoadMgr.PreLoadObj(GFunction.GetBgPicFileName(mTempAvgData.avgEventAy[i].praAy[0]));
			}
			else if(mTempAvgData.avgEventAy[i].effID == (int)EAvgEffType.SpecialPic)
			{
				if(mTempAvgData.avgEventAy[i].praAy[0] == 0) continue;
				if(RMSPreLoadMgr.ChkResObj(GFunction.GetAvgItemName(mTempAvgData.avgEventAy[i].praAy[0])))
					continue;
				yield return RMSPreLoadMgr.PreLoadObj(GFunction.GetAvgItemName(mTempAvgData.avgEventAy[i].praAy[0]));
			}
			else
			{
				switch((EAvgEffType)mTempAvgData.avgEventAy[i].effID)
				{
					case EAvgEffType.ParticleEffect:
					// Here continue moves on to the next event in the for loop, not just out of
					// the switch.
					if(mTempAvgData.avgEventAy[i].praAy[1] == 0) continue;
					if(RMSPreLoadMgr.ChkResObj(GFunction.GetParticleEffName(mTempAvgData.avgEventAy[i].praAy[1])))
						continue;
					yield return RMSPreLoadMgr.PreLoadObj(GFunction.GetParticleEffName(mTempAvgData.avgEventAy[i].praAy[1]));
					break;
					
					default:
					break;
				}
			}
		}
		
		mIsLoadingData = false;
	}
	
	/// <summary>
	/// Clears mIsPlaying only after unused objects are released, then runs the end action for the
	/// scene type.
	/// </summary>
	IEnumerator DoUnLoad()
	{
		QuickLoadingEff.LoadingStart();
		mIsStoping = true;
		RMSPreLoadMgr.ClearResObjs();
		
		for (int i = 0; i < mChatGObjList.Count; ++i) 
			Object.Destroy(mChatGObjList[i]);
		mChatGObjList.Clear();
		
		MonoSingleton<UI_AvgModeBg>.Inst.Close();
		Show(false);
		MonoSingleton<AudioSys>.Inst.StopAllSound();
		
		yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();
		
		mIsStoping = false;
		mIsPlaying = false;
		DoAvgEndToDo();
	}

	#region 逻辑操作

	/// <summary>
	/// Ignored while a server reply is awaited, during preload, before play or while stopping;
	/// otherwise it starts the tap lock and runs the current event.
	/// </summary>
	void Next()
	{
		if(GFunction.IsWaitServer()) return;
		if(mIsLoadingData) return;
		if(!mIsPlaying) return;
		if(mIsStoping) return;
	    
		mBtnNextLockTick = BTN_NEXT_LOCK_TICK;
		DoAvgEff();

	}

	void GoToEvent(int evtID)
	{
		// Event IDs count from 1: ID 5 runs avgEventAy[4].
		mAvgNowStep = evtID - 1;
		DoAvgEff();
	}

	/// <summary>
	/// A selNum of 0, or no current event, only hides the panel. Otherwise, if the current event is
	/// Select, it shows the first selNum buttons, labelled from the odd parameter entries; with
	/// selNum 2, the labels come from [1] and [3].
	/// </summary>
	void ShowAvgSelect(int selNum)
	{
		int tAvgType;
		int[] tParam;
		
		if(selNum == 0 || !ChkAvgNowStep())
		{
			GameObjectUtil.SetGobjActive(mGObjPanSelect, false);
			return;
		}

		mSelID = -1;
		
		tAvgType = mTempAvgData.avgEventAy[mAvgNowStep].effID;
		tParam = mTempAvgData.avgEventAy[mAvgNowStep].praAy;
		
		if(tAvgType != (int)EAvgEffType.Select) return;
		
		GameObjectUtil.SetGobjActive(mGObjPanSelect, true);
		
		for(int i = 0; i < mGobjBtnSelAy.Length; ++i)
		{
			GameObjectUtil.SetGobjActive(mGobjBtnSelAy[i], i < selNum);
			
			if(i < selNum)
				mLblSelAy[i].text = GFunction.GetText(tParam[i*2 + 1]);
		}
	}

	/// <summary>
	/// Hides the buttons, records the pick for the next visit of the Select event, reopens taps and
	/// shows the picked label instantly as inner monologue.
	/// </summary>
	void AvgSelect(int selID)
	{
		int tAvgType;

		ShowAvgSelect(0);
		
		if(!ChkAvgNowStep()) return; 
		
		mSelID = selID;
	    
		tAvgType = mTempAvgData.avgEventAy[mAvgNowStep].effID;
		if(tAvgType != (int)EAvgEffType.Select) return;
		
		UnLock();
		
		//内心独白
		Talk(mLblSelAy[selID].text, 2, 0, true);
	}
	#endregion

	#region 工具

	/// <summary>
	/// Actor 0 has no name and 1 gets the player role name when role data exists. Actor 2 gets the
	/// monologue mark and 3 to 9 an unknown-name mark. From 10 up, showNameID is used when
	/// non-zero, otherwise the character from actorAy.
	/// </summary>
	public string GetActorName(int actorID, int showNameID=0)
	{
		string Str = string.Empty;

		switch(actorID)
		{
			case 0:
				Str = string.Empty;
				break;
			case 1:
			    if (GData.mRoleData != null)
			    {
			        Str = GData.mRoleData.roleName;
			    }				
			    break;
			case 2:
				Str = "……";
				break;
			default:
				if(actorID >= ACTOR_S_ID1)
				{
					if(showNameID != 0)
						Str = GFunction.GetCharName((ushort)showNameID);
					else
						Str = GFunction.GetCharName((ushort)GetActorCharID(actorID));
				}
				else
				{
					Str = "？？？";
				}

				break;
		}

		return Str;
	}

	/// <summary>
	/// 从avg角色引索变成表格角色id
	/// </summary>
	/// <param name="actorID"></param>
	/// <returns>不属于表格角色就返回参数值</returns>
	int GetActorCharID(int actorID)
	{
		// With actorAy {201, 305}, actor 11 gives 305. Below 10 the number is returned as is; from
		// 10 up but outside actorAy, the index after subtracting 10 is returned, so actor 15 gives
		// 5.
		if(actorID >= ACTOR_S_ID1)
		{
			actorID -= ACTOR_S_ID1;
			if(GFunction.ChkIdxInAyRange<ushort>(actorID, mTempAvgData.actorAy))
				return mTempAvgData.actorAy[actorID];
		}
		
		return actorID;
	}
	
	/// <summary>
	/// False once mAvgNowStep leaves avgEventAy, which DoAvgEff treats as the end of the scene.
	/// </summary>
	bool ChkAvgNowStep()
	{
		return GFunction.ChkIdxInAyRange<TAvgEvent>(mAvgNowStep, mTempAvgData.avgEventAy);
	}
	#endregion
	#endregion

	#region 事件
	/// <summary>
	/// 表格初始化
	/// </summary>
	protected override void OnLoadComplete()
	{
		// Caches UI references by path once the prefab is loaded; the chat node found here is only
		// a template, hidden and then cloned for each line.
		AddBtnEvent(ResName + "/SkipBTN", "BtnSkipClick");
		AddBtnEvent(ResName + "/SkipBTN2", "BtnSkipClick");
		AddBtnEvent(ResName + "/NextStepBtn", "NextStepClick");

		mDragPanChat = ComponentUtil.GetComponent<UIScrollView>(ResName + "/TalkBackgroundImage");
		mDragPanChatObj = mDragPanChat.gameObject;

		mTempGObjChat = GameObject.Find(ResName + "/ChatNode");
		mGObjName = GameObject.Find(ResName + "/ChatNode/ImgText");
		mLblChat = ComponentUtil.GetComponent<UILabel>(ResName + "/ChatNode/Label");
		mLblTalkerName = ComponentUtil.GetComponent<UILabel>(ResName + "/LocationText");
		GameObjectUtil.SetGobjActive(mTempGObjChat, false);

		mNextTalkEff = ComponentUtil.GetComponent<UIWidget>(ResName + "/final_effect_1222_1/UI_zhujiemian_backgroung_1018_sudu");

		for(int i = 0; i < mEffPosAy.Length; ++i)
		{
			mEffPosAy[i] = ComponentUtil.GetComponent<EffectPos>(ResName + "/Effects/Layer0 (" + i);
		}

		mGObjPanSelect = GameObject.Find(ResName + "/SelectPanel");

		for(int i = 0; i < mGobjBtnSelAy.Length; ++i)
		{
			mGobjBtnSelAy[i] = GameObjectUtil.FindChildGameObjectByName(mGObjPanSelect, "Choices_Node" + i);
			mLblSelAy[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/SelectPanel/Choices_Node" + i + "/SelectText");
			
			// All choice buttons share one handler, which tells them apart by their place in
			// mGobjBtnSelAy.
			AddBtnEvent(mGobjBtnSelAy[i], "BtnSelectClick", 0);
		}

		mImgSpecial = ComponentUtil.GetComponent<UITexture>(ResName + "/Effects/Image");
	}

	/// <summary>
	/// Refuses while a preload is running. Otherwise it loads and preloads the scene behind the
	/// loading overlay, then plays at once, or from UI_Chapter's callback when mIsPlayChapter is
	/// set.
	/// </summary>
	public IEnumerator PlayAvg(ushort avgID, EAvgType avgType, bool mIsPlayChapter = false)
	{
		if(IsLoadingAvg) yield break;
		
		QuickLoadingEff.LoadingStart();
		mAvgType = avgType;
		
		mTempAvgData.Clear();
		yield return GData.LoadAvgData(avgID, mTempAvgData);
		
		yield return DoPreLoad();
		
		if(mIsPlayChapter)
		{
			MonoSingleton<UI_Chapter>.Inst.OpenUI(DoPlay);
		}
		else
		{
			DoPlay();
		}
		
		QuickLoadingEff.LoadingEnd();
	}

	public void StopAvg()
	{
		DoStop();
	}

	void BtnSkipClick()
	{
		DoStop();
	}

	/// <summary>
	/// Taps are ignored during camera effects, while locked, and for 0.3 s after each Next. A tap
	/// during typing finishes the line; otherwise it runs the next event.
	/// </summary>
	void NextStepClick()
	{
		if(MonoSingleton<CameraEff>.Inst.IsEffing) return;
		if(mNextClickLock) return;
		if(mBtnNextLockTick > 0) return;
		
		if(mTalkText != string.Empty)
		{
			UpdateTalk(true);
			return;
		}
		else
		{
			Next();
		}
	}

	void BtnSelectClick(GameObject gObj)
	{
		// The buttons are Choices_Node0, 1, ... (no '_' before the number): a choice is its button's place.
		AvgSelect(System.Array.IndexOf(mGobjBtnSelAy, gObj));
	}
	
	
	/// <summary>
	/// A tap on chat text looks for a link key under the touch point. A positive numeric key opens
	/// that entry of the help group; anything else, including no key or 0, counts as an ordinary
	/// tap.
	/// </summary>
	void BtnLabelChatClick(GameObject gObj)
	{
		ushort selID = 0;
		string szStr;

		UILabel tUILabel = gObj.GetComponent<UILabel>();
		if(tUILabel != null)
		{
			szStr = tUILabel.GetKeyAtPosition(UICamera.lastWorldPosition);
		}
		else
		{
			NextStepClick();
			return;
		}

		if(ushort.TryParse(szStr,out selID))
		{
			if(selID > 0)
				MonoSingleton<UI_Help>.Inst.OpenAvgHelp(AVG_HELP_GROUP_ID, selID);
			else
				NextStepClick();
		}
		else
		{
			NextStepClick();
		}
	}
	#endregion
	
	
	public bool IsLoadingAvg
	{
		get{ return mIsLoadingData;}
	}
	
	public bool IsPlaying
	{
		get{ return mIsPlaying;}
	}
	
	/// <summary>
	/// Overload for callbacks that pass an int; the value is ignored.
	/// </summary>
	public void CommGoNext(int unUse)
	{
		CommGoNext();
	}

	/// <summary>
	/// Moves to the next event and runs it immediately.
	/// </summary>
	public void CommGoNext()
	{
		mAvgNowStep ++;
		DoAvgEff();
	}
	
	public void Lock()
	{
		mNextClickLock = true;
	}
	
	public void UnLock()
	{
		mNextClickLock = false;
	}
}
