using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Gashapon : UISingleton<UI_Gashapon>
{
	protected override void OnLoadComplete()
	{
		// Starts warming up the electric effect in a coroutine. GachaResult ends the warm-up
		// through EndPreWarm if mIsPreWarm is still set when a result arrives.
		CoroutineManager.StartCoroutineEx(PreWarmElectric("gov_eletirc"), false);
		mUpBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "UpBtn");
		// The handler is given as a method name string, so renaming B_ScrollUp or the other
		// handlers means changing these strings too.
		AddClickEvent(mUpBtn, this, "B_ScrollUp", string.Empty);
		mDownBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "DownBtn");
		AddClickEvent(mDownBtn, this, "B_ScrollDown", string.Empty);
		mHomeBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "HomeBtn");
		AddClickEvent(mHomeBtn, this, "B_FrontPage", string.Empty);
		mPrepaidBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "PrepaidBtn");
		AddClickEvent(mPrepaidBtn, this, "B_Prepaid", string.Empty);
		mBackground = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Background");
		mHintObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "HintBox");
		UILabel component = mHintObj.transform.FindChild("HintLabel").GetComponent<UILabel>();
		component.text = "Hint";
		mBtnTemplate = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BtnTemplate");
		mGachaTemplate = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "GachaTemplate");
		mOrderTemplate = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "OrderTemplate");
		mStepTemplate = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "StepTemplate");
		mTargetTemplate = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "TargetTemplate");
		mResultTemplate = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ResultTemplate");
		// Each template is hidden as soon as it is found, so it does not show on the page itself.
		mBtnTemplate.SetActive(false);
		mGachaTemplate.SetActive(false);
		mOrderTemplate.SetActive(false);
		mStepTemplate.SetActive(false);
		mTargetTemplate.SetActive(false);
		mResultTemplate.SetActive(false);
		mBtnPanel = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "BtnPanel");
		mBtnScrollView = mBtnPanel.GetComponent<UIScrollView>();
		// Starts the button list's scroll bar at zero. SetScrollBtn then runs every time a drag on
		// that list ends.
		mBtnScrollView.verticalScrollBar.value = 0f;
		mBtnScrollView.onDragFinished += SetScrollBtn;
		mGachaPanel = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "GachaPanel").GetComponent<UIPanel>();
		mGachaScrollView = mGachaPanel.GetComponent<UIScrollView>();
		mDragScrollBar = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "DragScrollBar");
		mResultPanel = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "ResultPanel").GetComponent<UIPanel>();
		// The result panel's children are looked up before the panel is deactivated further down.
		mResultContainPanel = GameObjectUtil.FindChildGameObjectByName(mResultPanel.gameObject, "ResultContainPanel").GetComponent<UIPanel>();
		mGetObj = GameObjectUtil.FindChildGameObjectByName(mResultPanel.gameObject, "GetObj");
		mPrizeObj = GameObjectUtil.FindChildGameObjectByName(mResultPanel.gameObject, "PrizeObj");
		mSlideParent = GameObjectUtil.FindChildGameObjectByName(mResultPanel.gameObject, "SlideParent");
		mPrizeParent = GameObjectUtil.FindChildGameObjectByName(mResultPanel.gameObject, "PrizeParent");
		// A tap anywhere on MaskPanel routes to B_ResultOK.
		AddClickEvent(GameObjectUtil.FindChildGameObjectByName(mResultPanel.gameObject, "MaskPanel"), this, "B_ResultOK", string.Empty);
		mResultPanel.gameObject.SetActive(false);
		mTouchResume = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "TouchResume");
		// mTouchResume is bound directly through UIEventListener instead of AddClickEvent. It
		// stays hidden until ShowEletric has waited mElectricTime.
		UIEventListener.Get(mTouchResume).onClick = B_TouchResume;
		mTouchResume.SetActive(false);
		mSkipEletricBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "SkipEletricBtn");
		AddBtnEvent(mSkipEletricBtn, "B_SkipElectric", 0);
		// The skip button stays hidden until ShowEletric turns it on.
		mSkipEletricBtn.SetActive(false);
		CoroutineManager.StartCoroutineEx(RMSPreLoadMgr.PreLoadObj(GFunction.GetSoundFileName(HIT_SOUND_ID)), false);
	}

	/// <summary>
	/// Showing the window does not redraw it directly; it asks for the server time through
	/// RefreshGacha.
	/// </summary>
	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			RefreshGacha();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Stops any warm-up still running and builds the result view from both lists. It then hides
	/// the navigation buttons, scroll bar and panels, and starts the electric animation. rewardList
	/// must not be null, because its Count is read.
	/// </summary>
	public void GachaResult(List<TCharacterData> hireList, List<TCommItemData> rewardList)
	{
		if (mIsPreWarm)
		{
			EndPreWarm();
		}
		MonoSingleton<AudioSys>.Inst.PlayMusic(27);
		// True when at least one reward item came with the hires.
		mHasBonus = rewardList.Count > 0;
		SetResult(hireList, rewardList);
		GameObjectUtil.SetGobjActive(mHomeBtn, false);
		GameObjectUtil.SetGobjActive(mPrepaidBtn, false);
		GameObjectUtil.SetGobjActive(mDragScrollBar, false);
		mUpBtn.SetActive(false);
		mDownBtn.SetActive(false);
		GameObjectUtil.SetGobjActive(mBtnPanel, false);
		GameObjectUtil.SetGobjActive(mResultPanel.gameObject, false);
		GameObjectUtil.SetGobjActive(mGachaPanel.gameObject, false);
		// The shared top and bottom bars are hidden only when they exist and are visible.
		if (UISingleton<UI_MainBottom>.ExistAndVisible)
		{
			MonoSingleton<UI_MainBottom>.Inst.gameObject.SetActive(false);
		}
		if (UISingleton<UI_MainTop>.ExistAndVisible)
		{
			MonoSingleton<UI_MainTop>.Inst.gameObject.SetActive(false);
		}
		// The coroutine handle is kept in mElectricCoroutine.
		mElectricCoroutine = CoroutineManager.StartCoroutineEx(ShowEletric(), false);
	}

	/// <summary>
	/// Plays the electric draw animation with the effect of the best rarity drawn; when it has run
	/// its length the touch area waits for the tap that shows the results.
	/// </summary>
	private System.Collections.IEnumerator ShowEletric()
	{
		// The single highest rarity drawn picks both the effect and the voice.
		byte maxRarity = GetMaxRarity();
		SetEF(maxRarity);
		SetCV(maxRarity);
		// The loop runs to mLeftResume's length, so mRightResume must be at least that long.
		for (int i = 0; i < mLeftResume.Length; i++)
		{
			mLeftResume[i].SetActive(false);
			mRightResume[i].SetActive(false);
		}
		// Resets the effect's x to 0 before showing it.
		TransformUtil.SetLocalPositionX(mGashponEletric.transform, 0f);
		mGashponEletric.SetActive(true);
		mEletricAni.SetActive(true);
		mSkipEletricBtn.SetActive(true);
		yield return new WaitForSeconds(mElectricTime);
		mTouchResume.SetActive(true);
	}

	public void SetGachaID(ushort gachaID)
	{
		mCurGachaID = gachaID;
	}

	/// <summary>
	/// Turns the server's save byte into free-hire and rookie state and stores the prices. It then
	/// rebuilds the buttons and the gacha list for the server's date. rookieRemain is made
	/// absolute: with a current total of 1000 seconds and rookieRemain 3600, mRookieRemainTime
	/// becomes 4600, and UpdateSchedule counts down to it.
	/// </summary>
	public void OnReceiveTimeStamp(uint timeStamp, byte aSave, byte firstPrice, byte secondPrice, byte thirdPrice, uint rookieRemain)
	{
		mRookieRemainTime = GFunction.GetRealTimeTotalSecs() + rookieRemain;
		// Bit 0 of aSave is the free-hire flag.
		mHasFreeHire = (byte)GFunction.GetBit0_7(aSave, 0);
		mRookieHireTimes = 0;
		// A clear bit 1 means the player still counts as a rookie.
		mIsRookie = GFunction.GetBit0_7(aSave, 1) == 0;
		if (mIsRookie)
		{
			// Bits 2, 3 and 7 are read in turn. If bit 2 is 0, three rookie hires remain. If bit 2
			// is 1 and bit 3 is 0, two remain. If bits 2 and 3 are 1 and bit 7 is 0, one remains.
			// Any other result leaves the 0 set above.
			int bit0_7 = GFunction.GetBit0_7(aSave, 2);
			if (bit0_7 == 0)
			{
				mRookieHireTimes = 3;
			}
			else if (bit0_7 == 1)
			{
				bit0_7 = GFunction.GetBit0_7(aSave, 3);
				if (bit0_7 == 0)
				{
					mRookieHireTimes = 2;
				}
				else if (bit0_7 == 1)
				{
					bit0_7 = GFunction.GetBit0_7(aSave, 7);
					if (bit0_7 == 0)
					{
						mRookieHireTimes = 1;
					}
				}
			}
		}
		// The order is reversed: index 0 holds thirdPrice and index 2 holds firstPrice.
		mRookiePrice = new byte[3] { thirdPrice, secondPrice, firstPrice };
		// The buttons are rebuilt after the rookie fields above are set.
		ReloadBtn();
		// timeStamp is read as Unix seconds.
		DateTime curDate = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(timeStamp));
		RefreshGacha(curDate);
		if (GData.mIsNovice)
		{
			// For novices, mGachaList must already hold at least one entry.
			UI_NoviceTeaching.CheckNovice(202, 203, GameObjectUtil.FindChildGameObjectByName(mGachaList[0].GachaObj, "OpenBtn"));
		}
	}

	public void RefreshGacha()
	{
		AskServerTime();
	}

	/// <summary>
	/// Used as a sort comparer; it orders saves ascending by their machine's GachaOrder.
	/// </summary>
	private static int CompareGachaOrder(TGachaSave left, TGachaSave right)
	{
		TGachaMachine gachaMachine = GFunction.GetGachaMachine(left.GachaID);
		return gachaMachine.GachaOrder.CompareTo(GFunction.GetGachaMachine(right.GachaID).GachaOrder);
	}

	public partial class TGacha
	{
		private const float INIT_X = 65f;

		private const float INIT_Y = 445f;

		private const float TARGET_INIT_Y = -480f;

		private const float STEP_INIT_Y = -410f;

		private const float COMP_INIT_Y = -380f;

		private const float REMAIN_GAP = -15f;

		private const int TARGET_RANGE = 200;

		private const int STEP_RANGE = 150;

		private const int GACHA_FRAME_HEIGHT = 760;

		private const int FRONT_FRAME_HEIGHT = 370;

		/// <summary>
		/// The year is written after a literal "20", so TDate.Year must be a two-digit year. Month,
		/// day and hour are printed without zero padding.
		/// </summary>
		private const string SCHEDULE_FORMAT = "20{0}/{1}/{2} {3}:00 ~ 20{4}/{5}/{6} {7}:00";

		private UITexture BannerTexture;

		private UILabel TitleLabel;

		private UILabel ScheduleLabel;

		private UILabel DescriptLabel;

		private UILabel RemainLabel;

		private UISprite RemainSprite;

		private UISprite BackSprite;

		private UISprite FrameSprite;

		private THire[] UpHire;

		private THire[] BottomHire;

		private GameObject RemainObj;

		public bool IsRookie;

		public List<TOrder> OrderList;

		public TStep[] StepAy;

		public TTarget[] TargetAy;

		public GameObject GachaObj;

		public GameObject[] TempObj;

		/// <summary>
		/// Looks up every widget of one gacha entry once. The step, target, temp and order
		/// collections start empty, never null.
		/// </summary>
		public TGacha(GameObject gachaObj)
		{
			GachaObj = gachaObj;
			BannerTexture = GameObjectUtil.FindChildGameObjectByName(gachaObj, "Banner").GetComponent<UITexture>();
			TitleLabel = GameObjectUtil.FindChildGameObjectByName(gachaObj, "Label-Title").GetComponent<UILabel>();
			ScheduleLabel = GameObjectUtil.FindChildGameObjectByName(gachaObj, "Label-Schedule").GetComponent<UILabel>();
			DescriptLabel = GameObjectUtil.FindChildGameObjectByName(gachaObj, "Label-Descript").GetComponent<UILabel>();
			RemainObj = GameObjectUtil.FindChildGameObjectByName(gachaObj, "Remain");
			RemainLabel = GameObjectUtil.FindChildGameObjectByName(RemainObj, "Label-Remain").GetComponent<UILabel>();
			RemainSprite = GameObjectUtil.FindChildGameObjectByName(RemainObj, "Sprite-Remain").GetComponent<UISprite>();
			BackSprite = GameObjectUtil.FindChildGameObjectByName(gachaObj, "Sprite-Back").GetComponent<UISprite>();
			FrameSprite = GameObjectUtil.FindChildGameObjectByName(gachaObj, "Sprite-Frame").GetComponent<UISprite>();
			// The same child names that RecoverName restores.
			UpHire = new THire[2] { new THire(GameObjectUtil.FindChildGameObjectByName(gachaObj, "Up_0")), new THire(GameObjectUtil.FindChildGameObjectByName(gachaObj, "Up_1")) };
			BottomHire = new THire[2] { new THire(GameObjectUtil.FindChildGameObjectByName(gachaObj, "Bottom_0")), new THire(GameObjectUtil.FindChildGameObjectByName(gachaObj, "Bottom_1")) };
			OrderList = new List<TOrder>();
			StepAy = new TStep[0];
			TargetAy = new TTarget[0];
			TempObj = new GameObject[0];
		}

		public int GetFrameHeight()
		{
			return FrameSprite.height;
		}

		/// <summary>
		/// Puts the five children back under the names the constructor searches for.
		/// </summary>
		public void RecoverName()
		{
			UpHire[0].HireObj.name = "Up_0";
			UpHire[1].HireObj.name = "Up_1";
			BottomHire[0].HireObj.name = "Bottom_0";
			BottomHire[1].HireObj.name = "Bottom_1";
			BannerTexture.gameObject.name = "Banner";
		}

		private void SetBanner(string textureName)
		{
			// The texture loads in a coroutine, so the banner can appear after the labels are
			// already filled in.
			CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(BannerTexture, textureName), false);
		}

		private void SetTitle(ushort titleID)
		{
			TitleLabel.text = GFunction.GetGachaStr(titleID);
		}

		/// <summary>
		/// A rookie entry ignores both dates and shows the live countdown instead. A Year of 0 on
		/// either date blanks the schedule.
		/// </summary>
		private void SetSchedule(TDate openDate, TDate closeDate, bool isRookie = false)
		{
			if (isRookie)
			{
				UpdateSchedule();
			}
			else if (openDate.Year != 0 && closeDate.Year != 0)
			{
				ScheduleLabel.text = string.Format(SCHEDULE_FORMAT, openDate.Year, openDate.Month, openDate.Day, openDate.Hour, closeDate.Year, closeDate.Month, closeDate.Day, closeDate.Hour);
			}
			else
			{
				ScheduleLabel.text = string.Empty;
			}
		}

		private void SetDescription(TGachaHome gachaHome, bool isRookie = false)
		{
			// The label's y is COMP_INIT_Y less DateAdjust's value; an adjustment of 30 gives
			// -410.
			TransformUtil.SetLocalPositionY(DescriptLabel.transform, COMP_INIT_Y - DateAdjust(gachaHome.OpenDate, isRookie));
			DescriptLabel.text = GFunction.GetGachaStr(gachaHome.ContentID);
			DescriptLabel.gameObject.SetActive(true);
		}

		public void SetFrontPage(TGachaHome gachaHome, int homeIdx, int totalHeight, bool isValid, bool isStep = false)
		{
			// Each entry sits 50 units lower per home index, plus the height already used. For
			// homeIdx 2 and totalHeight 1000, y = 445 - 100 - 1000 = -655.
			GachaObj.transform.localPosition = new Vector3(INIT_X, INIT_Y - homeIdx * 50 - totalHeight, 0f);
			SetBanner(gachaHome.BannerName);
			SetTitle(gachaHome.GachaNameID);
			// Only the entry with home ID 1 and machine ID 0 can be the rookie entry. It also
			// needs the player to be a rookie with at least one rookie hire left.
			IsRookie = gachaHome.GachaHomeID == 1 && gachaHome.GachaMachineID == 0 && MonoSingleton<UI_Gashapon>.Inst.mIsRookie && MonoSingleton<UI_Gashapon>.Inst.mRookieHireTimes > 0;
			SetSchedule(gachaHome.OpenDate, gachaHome.CloseDate, IsRookie);
			SetDescription(gachaHome, IsRookie);
			RemainObj.SetActive(false);
			SetFrontBtn(gachaHome, isValid, isStep, IsRookie);
			// The object is activated before SetFrontFrame runs.
			GachaObj.SetActive(true);
			SetFrontFrame(gachaHome, isValid, isStep, IsRookie);
		}

		/// <summary>
		/// Shows the time left until mRookieRemainTime. With 4600 stored and a current time of
		/// 1000.5, the label shows GetSimpleTime(3599), the floor of 3599.5. Once the time has
		/// passed, the stored value is set to 0 and zero is shown.
		/// </summary>
		public void UpdateSchedule()
		{
			// Unity's overloaded comparison also treats a destroyed label as null, so the method
			// returns quietly in that case.
			if (!(ScheduleLabel != null))
			{
				return;
			}
			double realTimeTotalSecs = GFunction.GetRealTimeTotalSecs();
			// The format has a single placeholder, which is filled with the formatted remaining
			// time.
			string text = "残" + GFunction.GetCommStr(15017) + "{0}";
			if (MonoSingleton<UI_Gashapon>.Inst.mRookieRemainTime < realTimeTotalSecs)
			{
				MonoSingleton<UI_Gashapon>.Inst.mRookieRemainTime = 0.0;
				ScheduleLabel.text = string.Format(text, GFunction.GetSimpleTime(0u));
			}
			else
			{
				ScheduleLabel.text = string.Format(text, GFunction.GetSimpleTime((uint)Math.Floor(MonoSingleton<UI_Gashapon>.Inst.mRookieRemainTime - realTimeTotalSecs)));
			}
		}
	}
}
