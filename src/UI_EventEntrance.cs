/*
 * Builds the event entrance screen: one top banner plus a scrolling column of event banners, each
 * of which opens a different event screen when tapped. Each time the screen is shown or refreshed,
 * SetBannerInfo rebuilds the static banner descriptions from game state and picks the top banner.
 * SetupBannerList then runs as a coroutine that loads each texture, grows a reusable pool of row
 * objects cloned from a template, and sets hints and click handlers by functionType. It relies on
 * the child references and the pool list that OnLoadComplete creates, so OnLoadComplete has to run
 * before the first show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_EventEntrance	:	UISingleton<UI_EventEntrance>
{
	#region Struct
	/// <summary>
	/// Cached references for one cloned banner row; the methods switch its three badge slots on and
	/// off.
	/// </summary>
	private struct BannerRow
	{
		public GameObject mObj;
		public UITexture mMainTexture;
		public UISprite mHint;
		public UISprite mHint2;
		public GameObject mHint3;
		
		/// <summary>
		/// mHint is a single sprite that is swapped between the new and limited-time icons, so a
		/// row can show only one of the two at a time.
		/// </summary>
		public void SetHintNew()
		{
			GameObjectUtil.SetGobjActive(mHint.gameObject, true);
			mHint.spriteName = "common_icon_new_01";
		}

		public void SetHintLimitTime()
		{
			GameObjectUtil.SetGobjActive(mHint.gameObject, true);
			mHint.spriteName = "common_icon_limit_01";
		}

		public void SetHintOff()
		{
			GameObjectUtil.SetGobjActive(mHint.gameObject, false);
		}

		public void SetHint2FeastOn()
		{
			GameObjectUtil.SetGobjActive(mHint2.gameObject, true);
			mHint2.spriteName = "common_icon_feast_active_01";
		}

		public void SetHint2Off()
		{
			GameObjectUtil.SetGobjActive(mHint2.gameObject, false);
		}

		public void SetHint3On()
		{
			GameObjectUtil.SetGobjActive(mHint3, true);
		}

		public void SetHint3Off()
		{
			GameObjectUtil.SetGobjActive(mHint3, false);
		}
	}

	/// <summary>
	/// Describes one banner; functionType selects both the click handler and the badge logic in
	/// SetupBannerList, and sortPriority orders the list from high to low.
	/// </summary>
	public struct TEventEntranceBanner
	{
		public byte functionType;
		public string textureName;
		public bool isNew;
		public bool isLimitTime;
		public byte sortPriority;
		public bool isEnable;
	}
#endregion
	#region Field
	/// <summary>
	/// Row i is placed at BANNER_START_POS + BANNER_GAP * i, so row 3 sits at y = -435.
	/// </summary>
	private readonly Vector3 BANNER_GAP = new Vector3(0f, -145f, 0f);
	private readonly Vector3 BANNER_START_POS = new Vector3(0f, 0f, 0f);
	private Vector3 mTopBannerOriginalPos;
	/// <summary>
	/// These three are static, so they are shared by every instance and are overwritten by each
	/// SetBannerInfo call.
	/// </summary>
	public static bool mIsTopBanner = false;
	public static TEventEntranceBanner mTopBannerInfo = new TEventEntranceBanner();
	public static List<TEventEntranceBanner> mBannerInfoList = new List<TEventEntranceBanner>();
	private GameObject mBannerListRoot;
	private UIScrollView mBannerScrollView;
	/// <summary>
	/// Pool of rows that only grows; after setup, entry i shows mBannerInfoList[i].
	/// </summary>
	private List<BannerRow> mBannerList;
	private GameObject mBannerTemplate;
	private UITexture mTopBannerTexture;
	/// <summary>
	/// When true at the end of SetupBannerList, the coroutine calls RefreshList, which clears it
	/// before rebuilding.
	/// </summary>
	private bool mNeedRefresh;
	#endregion
	#region MonoBehavior
	protected override void OnLoadComplete()
	{
		mBannerListRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "BannerList");
		mBannerTemplate = GameObjectUtil.FindChildGameObjectByName(gameObject, "BannerTemplate");
		// Rows are later parented to this UIList object, so the scroll view moves them all
		// together.
		mBannerScrollView = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mBannerListRoot, "Banner_Scroll View"), "UIList").GetComponent<UIScrollView>();
		mTopBannerTexture = GameObjectUtil.FindChildGameObjectByName(gameObject, "Texture").GetComponent<UITexture>();
		mBannerList = new List<BannerRow>();
		mTopBannerOriginalPos = mTopBannerTexture.transform.localPosition;
	}

	IEnumerator SetupBannerList()
	{
		// The scroll view stays hidden while rows are rebuilt and is shown again once every row is
		// set up.
		GameObjectUtil.SetGobjActive(mBannerScrollView.gameObject, false);

		if(mIsTopBanner)
		{
			// The top banner is hidden and not clickable while its texture loads; its collider
			// comes back only if isEnable is set.
			mTopBannerTexture.gameObject.GetComponent<BoxCollider>().enabled = false;
			GameObjectUtil.SetGobjActive(mTopBannerTexture.gameObject, false);

			yield return GTextureSys.SetTexture(mTopBannerTexture, mTopBannerInfo.textureName);

			// Only types 1, 2, 3 and 9 attach a handler here; SetBannerInfo only ever gives the
			// top banner type 3 or 9.
			switch(mTopBannerInfo.functionType)
			{
			case 1:
				UIEventListener.Get(mTopBannerTexture.gameObject).onClick = OnClickBannerFuctionType_1;
				break;
			case 2:
				UIEventListener.Get(mTopBannerTexture.gameObject).onClick = OnClickBannerFuctionType_2;
				break;
			case 3:
				UIEventListener.Get(mTopBannerTexture.gameObject).onClick = OnClickBannerFuctionType_3;
				break;
			case 9:
				UIEventListener.Get(mTopBannerTexture.gameObject).onClick = OnClickBannerFuctionType_9;
				break;
			}

			if(mTopBannerInfo.isEnable)
			{
				mTopBannerTexture.gameObject.GetComponent<BoxCollider>().enabled = true;
			}

			GameObjectUtil.SetGobjActive(mTopBannerTexture.gameObject, true);
		}

		// Starts at the current pool size, so only the missing rows are created: with 4 pooled
		// rows and 6 banners, Banner4 and Banner5 are added.
		for(int i = mBannerList.Count; i<mBannerInfoList.Count; i++)
		{
			BannerRow banner = new BannerRow();
			banner.mObj = Instantiate(mBannerTemplate) as GameObject;
			banner.mObj.transform.parent = mBannerScrollView.transform;
			banner.mObj.transform.localPosition = BANNER_START_POS + BANNER_GAP * i;
			banner.mObj.transform.localScale = Vector3.one;
			banner.mObj.name = "Banner" + i;

			banner.mMainTexture = GameObjectUtil.FindChildGameObjectByName(banner.mObj, "Texture").GetComponent<UITexture>();
			banner.mHint = GameObjectUtil.FindChildGameObjectByName(banner.mObj, "Hint").GetComponent<UISprite>();
			banner.mHint2 = GameObjectUtil.FindChildGameObjectByName(banner.mObj, "Hint2").GetComponent<UISprite>();
			banner.mHint3 = GameObjectUtil.FindChildGameObjectByName(banner.mObj, "MoneyEvtHint");

			mBannerList.Add(banner);
		}

		// Each texture load is awaited in turn, so the rows fill in one after another.
		for(int i = 0; i<mBannerInfoList.Count; i++)
		{
			BannerRow banner = mBannerList[i];

			yield return GTextureSys.SetTexture(banner.mMainTexture, mBannerInfoList[i].textureName);

			GameObjectUtil.SetGobjActive(banner.mObj, true);

			// The new badge takes precedence over the limited-time badge.
			if(mBannerInfoList[i].isNew)
				banner.SetHintNew();
			else if(mBannerInfoList[i].isLimitTime)
				banner.SetHintLimitTime();
			else
				banner.SetHintOff();

			switch (mBannerInfoList[i].functionType)
			{
			case 1:
				UIEventListener.Get(banner.mObj).onClick = OnClickBannerFuctionType_1;
				// For the mission banner, the third badge shows when a mission is reported done.
				if(GMissionMgr.ChkHasMissionDone())
				{
					banner.SetHint3On();
				}
				else
				{
					banner.SetHint3Off();
				}
				break;
			case 2:
				// The feast badge can only appear from story stage 10, the same stage gate that
				// OnClickBannerFuctionType_2 checks.
				if ((int)GData.mNowStoryStageID >= 10)
				{
					if(UI_Feast.IsAvailable())
					{
						banner.SetHint2FeastOn();
					}
					else
					{
						banner.SetHint2Off();
					}
				}
				else
				{
					banner.SetHint2Off();
				}
				UIEventListener.Get(banner.mObj).onClick = OnClickBannerFuctionType_2;
				break;
			case 3:
				UIEventListener.Get(banner.mObj).onClick = OnClickBannerFuctionType_3;
				break;
			case 4:
				UIEventListener.Get(banner.mObj).onClick = OnClickBannerFuctionType_4;
				// Types 4, 5, 6 and 7 read bits 0, 1, 3 and 2 of mIsMoneyEvtHint, the same bit per
				// type that SetBannerInfo reads from mMoneyEvtOpenStat.
				if(GFunction.GetBit0_7(GData.mIsMoneyEvtHint, 0) > 0)
				{
					banner.SetHint3On();
				}
				else
				{
					banner.SetHint3Off();
				}
				break;
			case 5:
				UIEventListener.Get(banner.mObj).onClick = OnClickBannerFuctionType_5;
				if(GFunction.GetBit0_7(GData.mIsMoneyEvtHint, 1) > 0)
				{
					banner.SetHint3On();
				}
				else
				{
					banner.SetHint3Off();
				}
				break;
			case 6:
				UIEventListener.Get(banner.mObj).onClick = OnClickBannerFuctionType_6;
				if(GFunction.GetBit0_7(GData.mIsMoneyEvtHint, 3) > 0)
				{
					banner.SetHint3On();
				}
				else
				{
					banner.SetHint3Off();
				}
				break;
			case 7:
				UIEventListener.Get(banner.mObj).onClick = OnClickBannerFuctionType_7;
				if (GFunction.GetBit0_7(GData.mIsMoneyEvtHint, 2) > 0)
				{
					banner.SetHint3On();
				}
				else
				{
					banner.SetHint3Off();
				}
				break;
			case 8:
				UIEventListener.Get(banner.mObj).onClick = OnClickBannerFuctionType_8;
				break;
			case 9:
				UIEventListener.Get(mTopBannerTexture.gameObject).onClick = OnClickBannerFuctionType_9;
				break;
			}

			// A disabled banner stays visible but loses its collider and is tinted.
			if(mBannerInfoList[i].isEnable)
			{
				banner.mObj.GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				banner.mObj.GetComponent<BoxCollider>().enabled = false;
				banner.mMainTexture.color = GConst.DISABLE_COLOR_2;
			}

			GameObjectUtil.SetGobjActive(banner.mObj, true);
			// BannerRow is a struct, so the local variable is a copy. Writing it back keeps the pool
			// entry and the list in step.
			mBannerList[i] = banner;
		}

		// Pooled rows past the current banner count are hidden rather than destroyed, so a later,
		// longer list can reuse them.
		for(int i=mBannerInfoList.Count; i<mBannerList.Count; i++)
		{
			GameObjectUtil.SetGobjActive(mBannerList[i].mObj, false);
		}

		GameObjectUtil.SetGobjActive(mBannerScrollView.gameObject, true);
		// Resets the scroll position to the start, once with the last argument false and once with
		// it true.
		mBannerScrollView.SetDragAmount(0f, 0f, false);
		mBannerScrollView.SetDragAmount(0f, 0f, true);

		if(mNeedRefresh)
		{
			RefreshList();
		}
	}

	/// <summary>
	/// Showing the screen rebuilds the data and the rows; hiding it leaves everything as it is.
	/// </summary>
	protected override void OnShow(bool isShow)
	{
		if(isShow)
		{
			SetBannerInfo();
			// Setup runs as a coroutine because it yields on each texture load.
			CoroutineManager.StartCoroutineEx(SetupBannerList());
		}
	}
#endregion
	#region InstanceMethod
	public void RefreshList()
	{
		mNeedRefresh = false;
		SetBannerInfo();
		CoroutineManager.StartCoroutineEx(SetupBannerList());
	}

	void SetBannerInfo()
	{
		// The list is rebuilt from scratch on each call; the mission and gacha banners are always
		// added.
		mBannerInfoList.Clear();

		//미션
		var banner = new TEventEntranceBanner();
		banner.textureName = "tx_banner_missionevent";
		banner.functionType = 1;
		banner.isEnable = true;
		banner.isLimitTime = false;
		banner.isNew = GData.mIsNewMission;
		banner.sortPriority = 20;
		mBannerInfoList.Add(banner);

		banner = new TEventEntranceBanner();
		banner.textureName = "tx_banner_gachaevent2";
		banner.functionType = 2;
		banner.isEnable = true;
		banner.isLimitTime = false;
		banner.isNew = false;
		banner.sortPriority = 10;
		mBannerInfoList.Add(banner);

		// treasureOpen gates the level-present banner and the four money-event banners, and each
		// money-event banner also needs its own bit in mMoneyEvtOpenStat.
		if (GData.mPlayerLoginInfo.treasureOpen)
		{
			banner = new TEventEntranceBanner();
			banner.textureName = "tx_banner_lvp";
			banner.functionType = 8;
			banner.isEnable = true;
			banner.isLimitTime = false;
			banner.isNew = GFunction.ChkIsGetLvPresent();
			banner.sortPriority = 11;
			mBannerInfoList.Add(banner);

			if(GFunction.GetBit0_7(GData.mMoneyEvtOpenStat, 0) >= 1)
			{
				banner = new TEventEntranceBanner();
				banner.textureName = "tx_banner_limitedshopevent";
				banner.functionType = 4;
				banner.isEnable = true;
				banner.isLimitTime = true;
				banner.isNew = false;
				banner.sortPriority = 40;
				mBannerInfoList.Add(banner);
			}

			if(GFunction.GetBit0_7(GData.mMoneyEvtOpenStat, 1) >= 1)
			{
				banner = new TEventEntranceBanner();
				banner.textureName = "tx_banner_moneyevent";
				banner.functionType = 5;
				banner.isEnable = true;
				banner.isLimitTime = true;
				banner.isNew = false;
				banner.sortPriority = 60;
				mBannerInfoList.Add(banner);
			}

			if(GFunction.GetBit0_7(GData.mMoneyEvtOpenStat, 3) >= 1)
			{
				banner = new TEventEntranceBanner();
				banner.textureName = "tx_banner_tourney";
				banner.functionType = 6;
				banner.isEnable = true;
				banner.isLimitTime = true;
				banner.isNew = false;
				banner.sortPriority = 50;
				mBannerInfoList.Add(banner);
			}

			if(GFunction.GetBit0_7(GData.mMoneyEvtOpenStat, 2) >= 1)
			{
				banner = new TEventEntranceBanner();
				banner.textureName = "tx_banner_losingreward";
				banner.functionType = 7;
				banner.isEnable = true;
				banner.isLimitTime = true;
				banner.isNew = false;
				banner.sortPriority = 30;
				mBannerInfoList.Add(banner);
			}
		}

		bool isGachaTopBanner = false;
		// The gacha top banner needs rookie time left and bit 1 of mGachaFlag clear. It is then
		// chosen when bit 2 reads 0, or bit 2 reads 1 and bit 3 reads 0, or bits 2 and 3 read 1
		// and bit 7 reads 0. For example, bits 2 and 3 set with bit 7 clear picks it; otherwise
		// the booster-pack banner is used.
		if (GData.mRookieRemainTime > 0 && GFunction.GetBit0_7(GData.mGachaFlag, 1) == 0)
		{
			int openState = GFunction.GetBit0_7(GData.mGachaFlag, 2);
			if(openState == 0)
			{
				isGachaTopBanner = true;
			}
			else if(openState == 1)
			{
				openState = GFunction.GetBit0_7(GData.mGachaFlag, 3);
				if(openState == 0)
				{
					isGachaTopBanner = true;
				}
				else if(openState == 1)
				{
					openState = GFunction.GetBit0_7(GData.mGachaFlag, 7);
					if(openState == 0)
					{
						isGachaTopBanner = true;
					}
				}
			}
		}

		// Recreated on each call, so no field carries over from an earlier top banner;
		// mIsTopBanner is always set true here.
		mTopBannerInfo = new TEventEntranceBanner();
		if(isGachaTopBanner)
		{
			mTopBannerInfo.textureName = "tx_banner_gachaevent";
			mTopBannerInfo.functionType = 3;
		}
		else
		{
			mTopBannerInfo.textureName = "tx_banner_boosterpack";
			mTopBannerInfo.functionType = 9;
		}
		mTopBannerInfo.isEnable = true;
		mTopBannerInfo.isLimitTime = false;
		mTopBannerInfo.isNew = false;
		mTopBannerInfo.sortPriority = 0;
		mIsTopBanner = true;

		// Sorts descending by priority; with every banner present the order is 60, 50, 40, 30, 20,
		// 11, 10, i.e. money, tourney, limited shop, losing reward, mission, level present, gacha.
		mBannerInfoList.Sort((x, y) => y.sortPriority.CompareTo(x.sortPriority));
	}
#endregion
	#region ButtonEvent
	private void OnClickBannerFuctionType_1(GameObject obj)
	{
		UI_Mission.OpenUI();
	}

	/// <summary>
	/// Below story stage 10, the player gets a one-button message box instead of the feast time
	/// check.
	/// </summary>
	private void OnClickBannerFuctionType_2(GameObject obj)
	{
		if((int)GData.mNowStoryStageID >= 10)
		{
			UI_Feast.SendCheckTimeProtocol();
		}
		else
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60067));
		}
	}
	
	private void OnClickBannerFuctionType_3(GameObject obj)
	{
		var self = MonoSingleton<UI_MainBottom>.Inst;
		// The main bottom bar opens the gashapon page with a callback that shows it and one that
		// closes and destroys it.
		self.openLvAPage(EPage.Gashapon, () => { MonoSingleton<UI_Gashapon>.Inst.Show(); }, () => { UISingleton<UI_Gashapon>.CloseAndDestroy(); });
	}

	/// <summary>
	/// The four money-event banners pass different arguments: types 4, 5, 6 and 7 pass 1, 2, 4 and
	/// 3.
	/// </summary>
	private void OnClickBannerFuctionType_4(GameObject obj)
	{
		UI_MoneyEvent.OpenUI(1);
	}

	private void OnClickBannerFuctionType_5(GameObject obj)
	{
		UI_MoneyEvent.OpenUI(2);
	}

	private void OnClickBannerFuctionType_6(GameObject obj)
	{
		UI_MoneyEvent.OpenUI(4);
	}

	private void OnClickBannerFuctionType_7(GameObject obj)
	{
		UI_MoneyEvent.OpenUI(3);
	}

	private void OnClickBannerFuctionType_8(GameObject obj)
	{
		var self = MonoSingleton<UI_MainBottom>.Inst;
		// Opens the level-present page with the current purchase flag and level-present state, and
		// destroys it when the page closes.
		self.openLvBPage(EPage.LvPresent, () => { MonoSingleton<UI_LvPresent>.Inst.OpenLvPresent(GData.mIsBuyLvPresent, GData.mNowLvPresent); }, () => { UISingleton<UI_LvPresent>.CloseAndDestroy(); });
	}

	private void OnClickBannerFuctionType_9(GameObject obj)
	{
		// The booster-pack top banner opens the store at its crystal entry.
		UI_Store.OpenStore(EEntryType.Crystal, null);
	}
#endregion
}
