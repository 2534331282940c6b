/*
 * Runs the app's whole lifetime from one object that survives scene loads. Start sets up sockets,
 * data, plugins and Live2D, then starts the DoStart coroutine, which loads the first string
 * tables, picks the servers, downloads the asset list and first pack, and shows the login UI.
 * Entering the game runs DoEnterGame, which downloads resources, fills the GData tables through
 * DoLoadData, and opens either the novice teaching or the home screen. A failure shows a message
 * box whose button calls ReStart or ReEnterGame, and both run ClearWhenReStart first. On resume
 * the game may force a quit, reconnect the socket or run CheckReStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using live2d;

public class Main : MonoBehaviour
{
	/// <summary>
	/// 進入遊戲的類型 0:登入 1:重啟
	/// </summary>
	public int		mEnterKind 		= 0;
	/// <summary>
	/// Assigned in Start, before PluginInit and NormalStart run, so IsInst returns true while they
	/// run. CheckReStart also tests it.
	/// </summary>
	public static Main mInst 		= null;
	/// <summary>
	/// 繼續和離開按鈕
	/// </summary>
	private bool 	mIsQuit 		= false;
	/// <summary>
	/// Stamped on each pause and compared with the clock on resume. Until the first pause it holds
	/// the default DateTime value.
	/// </summary>
	private DateTime mPauseDateTime;
	/// <summary>
	/// True while DoEnterGame runs, so a second call ends at once. Every exit path of that
	/// coroutine clears it, and so does ClearWhenReStart, because a DoEnterGame stopped there never
	/// reaches its own reset.
	/// </summary>
	private bool	mIsDoEnterGame 	= false;

	public static bool IsInst()
	{
		return mInst != null;
	}

	// Use this for initialization
	void Start ()
	{
		// Sockets and data are initialised before the DontDestroyOnLoad calls, which keep
		// GData.mSODSocket and GData.mMFCSocket alive across scene loads together with this
		// object.
		GData.InitSocket();
		GData.InitData();

		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(GData.mSODSocket);
		DontDestroyOnLoad(GData.mMFCSocket);

		// 打包的情況下不顯示
		if (GDefine._Debug)
		{
			// Debug builds run at 60 frames per second and get the DebugGUI component. Other
			// builds are capped at 45.
			Application.targetFrameRate = 60;
			gameObject.AddComponent<DebugGUI>();
		}
		else
		{
			Application.targetFrameRate = 45;
		}

		Input.multiTouchEnabled = false;

		var nowTime = DateTime.Now;
		// Tick count of the launch moment; one tick is 100 nanoseconds.
		GData.mGameStartTick = nowTime.Ticks;

		mInst = this;

		// Live2D.init runs in LibraryInit before NormalStart starts DoStart, and anti-cheat
		// detection starts last.
		PluginInit();
		LibraryInit();
		NormalStart();

		StartCheatDetected();
	}

	void OnDestroy()
	{
		// Releases what Live2D.init set up in LibraryInit. The null checks let both socket
		// disconnects be skipped when a socket was never set.
		Live2D.dispose();

		if (GData.mSODSocket != null) GData.mSODSocket.DisConnect();
		if (GData.mMFCSocket != null) GData.mMFCSocket.DisConnect();
	}

	void OnApplicationPause(bool isPause)
	{
		// 應用程式暫停時處理
		if (isPause)
		{
			mPauseDateTime = DateTime.Now;

			// Stage progress is saved on every pause, and in Asset mode so is the local data list,
			// so both are kept if the process ends while in the background.
			GStageMgr.ChkSaveStage();

			if (GDefine._LoadType == EDataLoadType.Asset)
				RMSDownLoad.SaveLocalDataList();

			GNotification.ScheduleNotification();
			GNotification.ScheduleFeastNotification();

			if (MonoSingleton<UI_Invite>.IsExist)
				MonoSingleton<UI_Invite>.Inst.PauseUniWeb(isPause);
		}
		// 應用程式回復時處理
		else
		{
			// Cancels the notifications that the pause path scheduled.
			GNotification.CancelNotify();

			if (MonoSingleton<UI_Invite>.IsExist)
				MonoSingleton<UI_Invite>.Inst.PauseUniWeb(isPause);

			int sec;

			// Allowed pause length: 5 seconds in debug builds, otherwise 15 * 60 = 900 seconds.
			if (GDefine._Debug)
				sec = 5;
			else
				sec = 15 * 60;

			// The timeout applies only once the tables are loaded and no short loading screen is
			// visible. Before that, a long pause is not checked.
			if (GData.mIsLoaded && !UISingleton<UI_LoadingShort>.ExistAndVisible)
			{
				// Time since the pause stamp. Example: a pause at 10:00:00 and a resume at
				// 10:20:00 give 1200 seconds, which is above 900, so only the quit message is
				// offered. A pause of 600 seconds goes on to DoCheckRestart.
				TimeSpan pauseSpan = new TimeSpan(DateTime.Now.Ticks - mPauseDateTime.Ticks);

				// 暫停過久時，只能離開遊戲
				if (pauseSpan.TotalSeconds > sec)
				{
					MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15068, QuitGame);
					return;
				}
			}

			// While loading, or before the data is loaded, a resume does nothing more.
			if (UISingleton<UI_LoadingShort>.ExistAndVisible || !GData.mIsLoaded)
				return;

			DoCheckRestart();
		}
	}

	/// <summary>
	/// 按Back鍵
	/// </summary>
	void Update()
	{
		// Runs every frame, even while the quit dialog is open, because the mIsQuit check comes
		// after it and after the Live2D clock is set from GData.mGameMSec.
		GFunction.UpdateGameSec(Time.deltaTime);

		// 取得客戶端當下時間
		live2d.UtSystem.setUserTimeMSec(GData.mGameMSec);

		// While the quit confirmation is open, Escape is ignored, so the dialog cannot be stacked.
		// QuitGame or CancelQuit ends that state.
		if (mIsQuit)
			return;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// On the login or downloading screens, Escape only calls CancelQuit, which clears
			// mIsQuit.
			if (MonoSingleton<UI_Login>.IsExist || MonoSingleton<UI_Downloading>.IsExist)
			{
				CancelQuit();
			}
			else
			{
				// Any visible message box is closed first, so the two-button quit confirmation
				// replaces it instead of opening over it.
				if (UISingleton<UI_MsgBox>.ExistAndVisible)
					UISingleton<UI_MsgBox>.CloseAndDestroy();

				mIsQuit = true;
				MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(15067, QuitGame, CancelQuit, true);
			}
		}
	}

	/// <summary>
	/// 平台初始化
	/// </summary>
	private void PluginInit()
	{
		// The controller is optional: if no object of that name is in the scene,
		// GData.mE758Controller is left as it was.
		GameObject go = GameObject.Find("E758SDKController");

		if (go)
		{
			GData.mE758Controller = go.GetComponent<E758SDKController>();
		}

		GAndroidKit.InitAndroidPligin();
		AppsFlyerUtil.InitializeAppsFlyer();
	}

	/// <summary>
	/// Live2D初始化
	/// </summary>
	private void LibraryInit()
	{
		// Start時主程式會先載入Touch特效SubCanvas
		EffectManager.LoadTouchEffect();

		// Paired with Live2D.dispose in OnDestroy.
		Live2D.init();
	}

	/// <summary>
	/// 啟動流程
	/// </summary>
	private IEnumerator DoStart()
	{
		// NeverSleep keeps the screen on during downloads and loading.
		// It is set back to SystemSetting only when the flow reaches its end. On an early
		// break, the screen stays in NeverSleep.
		UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// In Asset mode the common asset bundles are preloaded between a 0.5 second fade-out and a
		// 1 second fade-in, before any table is read.
		if (GDefine._LoadType == EDataLoadType.Asset)
		{
			MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0.5f, null);
			yield return MonoSingleton<RMS>.Inst.PreLoadCommonAB();
			MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 1.0f, null);
		}

		// 開啟載入界面
		QuickLoadingEff.LoadingStart();

		//--- UI 表 ------------------------------
		if (GData.mUIStrDic.Count <= 0)
			yield return GData.LoadStructData<int, TTextData>(GStringTable._UIStrDataName, true, GData.mUIStrDic);

		//--- 通用 -------------------------------
		if (GData.mCommonStrDic.Count <= 0)
			yield return GData.LoadStructData<int, TTextData>(GStringTable._CommonStrDataName, true, GData.mCommonStrDic);

		// Checked after the two string tables and before any server request. With no connection,
		// the only choice offered is a full ReStart.
		if (!IsNetworkReachability())
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(313, ReStart);
			yield break;
		}

		yield return RMSGlobal.LoadDataServerURL();

		DLog.Log(this, "DATA_SERVER_URL: " + RMSGlobal.DATA_SERVER_URL);

		if (GDefine._LoadType == EDataLoadType.Asset)
		{
			yield return GData.mSODSocket.LoadGameServerIP();

			// RMSDownLoad.DownloadStep works as a status shared with RMSDownLoad. Each stage must
			// leave its expected value, here SvrListOk, or the flow stops with a restart message.
			if (RMSDownLoad.DownloadStep != EDownLoadStep.SvrListOk)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(312), ReStart);
				yield break;
			}
		}
		else
		{
			// Without asset loading, the server number and IP come from player prefs. An empty
			// saved IP keeps the GDefine defaults. Otherwise the game and MFC servers both use the
			// saved IP.
			GData.mSODSocket.ServerNO = (ushort)GPlayerPrefs.GSNo;

			// 若存取值存在則使用
			if (GPlayerPrefs.GSIp != string.Empty)
			{
				GDefine.GAME_SERVER_IP = GPlayerPrefs.GSIp;
				GDefine.MFC_SERVER_IP = GDefine.GAME_SERVER_IP;
			}
		}

		DLog.Log(this, "SelectSvrList:" + GDefine.GAME_SERVER_IP);
		DLog.Log(this, "MFC_SERVER_IP:" + GDefine.MFC_SERVER_IP);

		if (GDefine._LoadType == EDataLoadType.Asset)
		{
			// 取得隨意門列表檔(Client對Server╭(╯^╰)╮)
			yield return RMSDownLoad.LoadDataList();

			if (RMSDownLoad.DownloadStep != EDownLoadStep.GetListOver)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(305, ReStart);
				yield break;
			}

			// The first pack downloads only after the data list succeeds, and it must leave the
			// step at DownloadOver.
			yield return RMSDownLoad.DownloadFstPack();

			if (RMSDownLoad.DownloadStep != EDownLoadStep.DownloadOver)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(306, ReStart);
				yield break;
			}
		}

		//--- 戰鬥角色資料 -----------------------
		yield return GData.LoadBattleCharData();

		// This table, along with the battle character, home town talk and L2D action tables, is
		// loaded again in DoLoadData after DoEnterGame's downloads.
		yield return GData.LoadCharStrData();

		//--- 基地劇情表 -------------------------
		yield return GData.LoadHomeTownTalkData();

		//--- L2D坐下換顯示 ----------------------
		yield return GData.LoadL2DActionSet();

		if (GDefine._LoadType == EDataLoadType.Asset)
		{
			// 取得隨意門列表檔(Server對Client(@○∀○@))
			yield return RMSDownLoad.LoadVersion();

			// None offers a restart, and NeedNewVersion sends the player to the app store. Any
			// other step value ends the flow with no message shown.
			if (RMSDownLoad.DownloadStep != EDownLoadStep.VersionOk)
			{
				if (RMSDownLoad.DownloadStep == EDownLoadStep.None)
					MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(311, ReStart);
				else if (RMSDownLoad.DownloadStep == EDownLoadStep.NeedNewVersion)
					MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(109, GFunction.GoToAppStore);

				yield break;
			}

			yield return RMSDownLoad.DownloadResMagData();

			if (RMSDownLoad.DownloadStep != EDownLoadStep.ResMagDLOver)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(308, ReStart);
				yield break;
			}

			// A maintenance message shows with QuitGame as its button, but the flow still goes on
			// to show the login UI below.
			yield return RMSDownLoad.LoadMaintainMsg();

			// 維護訊息
			if (!string.IsNullOrEmpty(GData.mMaintainMsg))
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GData.mMaintainMsg, QuitGame);
		}

		MonoSingleton<UI_Login>.Inst.Show(true);

		QuickLoadingEff.LoadingEnd();
		UnityEngine.Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	/// <summary>
	/// 啟動流程
	/// </summary>
	/// <param name="enterKind">0:登入 其他:重新進入</param>
	private IEnumerator DoEnterGame(int enterKind)
	{
		// Stops a second concurrent entry; see mIsDoEnterGame.
		if (mIsDoEnterGame)
			yield break;

		mIsDoEnterGame = true;
		UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// The white fade-out lasts 1 second and calls UI_Login.CloseLogin. The one-second wait
		// after it matches that length before any download starts.
		MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.FadeOut, 1f, Color.white, UI_Login.CloseLogin, 0);
		yield return new WaitForSeconds(1f);

		if (GDefine._LoadType == EDataLoadType.Asset)
		{
			yield return RMSDownLoad.DownloadResMagData();

			// Each failure here shows a retry message whose button calls ReEnterGame for the same
			// enterKind, and clears mIsDoEnterGame before leaving.
			if (RMSDownLoad.DownloadStep != EDownLoadStep.ResMagDLOver)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(308, ReEnterGame, enterKind);
				mIsDoEnterGame = false;
				yield break;
			}
		}

		// Seeds the step before the download stages: EnterGame if the tables are already loaded,
		// DownloadOver if not. DoLoadData reads it to decide whether to reload.
		if (GData.mIsLoaded)
			RMSDownLoad.DownloadStep = EDownLoadStep.EnterGame;
		else
			RMSDownLoad.DownloadStep = EDownLoadStep.DownloadOver;

		if (GDefine._LoadType == EDataLoadType.Asset)
		{
			// 取得隨意門列表檔(Client對Server╭(╯^╰)╮)
			yield return RMSDownLoad.LoadDataList();

			if (RMSDownLoad.DownloadStep != EDownLoadStep.GetListOver)
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(305, ReEnterGame, enterKind);
				mIsDoEnterGame = false;
				yield break;
			}

			// DoDownLoad chooses between a full and a light download, and the step it leaves
			// decides the branch below.
			yield return DoDownLoad(enterKind);
		}

		// Outside Asset mode nothing overwrites the seeded step, so this branch is always taken.
		// Example: if mIsLoaded is true, the step is EnterGame, DoLoadData exits at its first
		// check and the tables stay as they are. If mIsLoaded is false, the step is DownloadOver
		// and every table loads.
		if (RMSDownLoad.DownloadStep == EDownLoadStep.DownloadOver || RMSDownLoad.DownloadStep == EDownLoadStep.EnterGame)
		{
			yield return DoLoadData();
		}
		else
		{
			// WriteProcError gets message 310; any other step gets 306.
			if (RMSDownLoad.DownloadStep == EDownLoadStep.WriteProcError)
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(310, ReEnterGame, enterKind);
			else
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(306, ReEnterGame, enterKind);

			mIsDoEnterGame = false;
			yield break;
		}

		// The story-mode UI and its background are loaded only when they don't exist yet, so later
		// entries skip them.
		if (!MonoSingleton<UI_AvgMode>.IsExist)
			yield return MonoSingleton<UI_AvgMode>.Inst.LoadUI();

		if (!MonoSingleton<UI_AvgModeBg>.IsExist)
			yield return MonoSingleton<UI_AvgModeBg>.Inst.LoadUI();

		// DoLoadData sets mIsLoaded only as its last load step, so false here means that load did
		// not reach its end.
		if (!GData.mIsLoaded)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(307, ReEnterGame, enterKind);
			mIsDoEnterGame = false;
			yield break;
		}

		QuickLoadingEff.LoadingStart();
		// The quick loading effect starts before the downloading UI is removed.
		UISingleton<UI_Downloading>.CloseAndDestroy();

		yield return new WaitForSeconds(0.8f);

		// Fades in only when CameraEff reports IsNoScreen, so a screen that is already visible is
		// not faded again.
		if (MonoSingleton<CameraEff>.Inst.IsNoScreen)
			MonoSingleton<CameraEff>.Inst.StartEffWithColor(ENewCamEffect.FadeIn, 1f, Color.white, null, 0);

		// Kind 0, a login, waits on the novice teaching UI from Step200_000. Any other kind opens
		// home and checks level-up missions.
		if (enterKind == 0)
		{
			// 新手教學開啟
			yield return MonoSingleton<UI_NoviceTeaching>.Inst.WaitForUiLoading(MonoSingleton<UI_NoviceTeaching>.Inst.Step200_000, -1);
		}
		else
		{
			UI_Login.openHome();
			GMissionMgr.LvUpGetMission();
		}

		UnityEngine.Screen.sleepTimeout = SleepTimeout.SystemSetting;
		mIsDoEnterGame = false;
	}

	/// <summary>
	/// 下載資源檔
	/// </summary>
	private IEnumerator DoDownLoad(int enterKind)
	{
		// Outside Asset mode this does nothing. A full download needs both a re-entry (enterKind
		// not 0) and CheckNoviceCompletion(false) returning true. A login or an unfinished
		// tutorial gets the light download. The local data list is saved after either path.
		if (GDefine._LoadType == EDataLoadType.Asset)
		{
			if (enterKind != 0 && UI_NoviceTeaching.CheckNoviceCompletion(false))
			{
				yield return RMSDownLoad.DownloadFiles();
			}
			else
			{
				yield return RMSDownLoad.DownloadFilesLight();
			}

			RMSDownLoad.SaveLocalDataList();
		}
	}

	/// <summary>
	/// 重新載入資料表
	/// </summary>
	private IEnumerator DoLoadData()
	{
		// Tables already in memory are reloaded only when the step reads DownloadOver at this
		// point. A loaded game seeded with EnterGame that no download changed returns here at
		// once.
		if (GData.mIsLoaded && RMSDownLoad.DownloadStep != EDownLoadStep.DownloadOver)
			yield break;

		// Cleared for the whole load, so the resume handling and DoEnterGame treat the game as
		// unloaded until every table below has returned.
		GData.mIsLoaded = false;

		if (GDefine._LoadType == EDataLoadType.Asset)
			yield return MonoSingleton<RMS>.Inst.PreLoadCommonAB();

		yield return MonoSingleton<UI_Downloading>.Inst.ShowDownloading(10041); // 正在取得載入資料

		//--- 戰鬥角色AI檔(文字部份) -------------
		yield return GData.LoadAIData();

		yield return GData.LoadMapData();

		//--- 道具成長能力表 ---------------------
		yield return GData.LoadItemData();

		yield return GData.LoadSkillData();

		//--- 作戰地圖表 -------------------------
		yield return GData.LoadStageData();

		//--- 等級經驗表 ---------------------
		yield return GData.LoadLvExpData();

		yield return GData.LoadMakerData();

		//--- 轉蛋表(GashaData) ------------------
		yield return GData.LoadGachaData();

		//--- 商店表(Store) ----------------------
		yield return GData.LoadStoreData();

		//--- 強化資料表 -------------------------
		yield return GData.LoadEquipData();

		//--- 公會表 -----------------------------
		yield return GData.LoadGuildData();

		//--- 戰鬥角色戰鬥數值 -------------------
		yield return GData.LoadBattleData();

		yield return GData.LoadBannerData();

		yield return GData.LoadMemoryData();

		//--- Robbery Enemy ------------------
		yield return GData.LoadRobberyData();

		//--- 鍛冶數值表 -------------------------
		yield return GData.LoadForgingData();

		//--- 強化表 -----------------
		yield return GData.LoadEqPriceData();

		//--- 包資料(LuckyBag) -------------------
		yield return GData.LoadPackageData();

		yield return GData.LoadHelpStrData();

		//--- 每週特別活動表(GashaData) ----------
		yield return GData.LoadActivityData();

		//--- 幸運袋管線表(GashaData) ------------
		yield return GData.LoadLuckyBagData();

		//--- 新手教學HomeUI資料 -----------------
		yield return GData.LoadHomeTownData();

		//--- L2D坐下換顯示 ----------------------
		yield return GData.LoadL2DActionSet();

		//--- 交換表 -----------------------------
		yield return GData.LoadExchangeData();

		//--- 跳關劇情表 -------------------------
		yield return GData.LoadStoryCityData();

		yield return GData.LoadSystemSayData();

		yield return GData.LoadCharExceedData();

		//--- 戰鬥角色資料 -----------------------
		yield return GData.LoadBattleCharData();

		//--- 新手教學表 -------------------------
		yield return GData.LoadNoviceTeachData();

		yield return GData.LoadClassRewardData();

		//--- 抽卡圖鑑表 -------------------------
		yield return GData.LoadCardCollectData();

		yield return GData.LoadCardCollectDisplayData();

		//--- 連續登入獎勵表 ---------------------
		yield return GData.LoadLoginRewardData();

		//--- 基地劇情表 -------------------------
		yield return GData.LoadHomeTownTalkData();

		yield return GData.LoadMoraleRoutineData();

		//--- 設施等級 ---------------------
		yield return GData.LoadFacilityLevelData();

		yield return GData.LoadHelpKeywordControl();

		yield return GData.LoadTouchAreaCoordInfo();

		//--- 武器社群 --------------------------
		yield return GData.DownWeaponSkeletonModelData(null);

		//--- 強化成長能力表 ---------------------
		yield return GData.LoadEqiupmentGrowAbleData();

		//--- 防衛報酬表 -------------------------
		yield return GData.LoadDefenceRewardData();

		yield return GData.LoadFrontierRewardData();

		//--- 防衛城市資料(數量固定,不用動態讀取) --
		yield return GData.LoadStructData<ushort, TDefence>(GStringTable._DefenceDataName, true, GData.mDefenceDic);

		//--- 角色重生材料表 ---------------------
		yield return GData.LoadStructData<ushort, TReformData>(GStringTable._ReformDataName, true, GData.mReformDataDic);

		//--- 交換表 -----------------------------
		yield return GData.LoadStructData<ushort, TTwoTextTwoIdUshortData>(GStringTable._EventRewardDataName, true, GData.mEventRewardDic);

		//--- 連線對戰表 -------------------------
		yield return GData.LoadStructData<ushort, TConnectBattle>(GStringTable._ConnectBattleDataName, true, GData.mConnectBattleDic);

		//--- 載入要顯示在載入畫面的角色 ---------
		yield return GData.LoadStructData<byte, TLoadingCharData>(GStringTable._LoadingCharDataName, true, GData.mLoadingCharDataDic);

		//--- 每日AP -----------------------------
		yield return GData.LoadDailyApInfo();

		//--- 裝備成長表 -------------------------
		yield return GData.LoadWeaponEffectData();

		//--- 首周活動表 -------------------------
		yield return GData.LoadFirstWeekBonusInfo();

		//--- 成就任務 ---------------------------
		yield return GData.LoadMissionData();

		//--- 章節關卡 --------------------------
		yield return GData.LoadStageBouns();

		//--- Lv表現 -----------------
		yield return GData.LoadLvPresent();

		yield return GData.LoadRotaryData();

		//--- 課金表 -----------------------------
		yield return GData.LoadPayBagData();

		//--- Live2D會話內容的List -----------------
		yield return GData.LoadL2DSellData();

		yield return GData.LoadCharStrData();

		yield return GData.LoadNpcMessageData();

		yield return GData.LoadExchangeStrData();

		yield return GData.LoadStructData<int, TDemoTextData>(GStringTable._DemoTextDataName, true, GData.mTextDataDic);

		//--- 劇情提示詞文表 ---------------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._TipStrDataName, true, GData.mTipStrDic);

		//--- 金錢表 -----------------------------
		yield return GData.LoadStructData<ushort, TTwoTextData>(GStringTable._ItemStrDataName, true, GData.mItemStrDic);

		//--- 郵件表 -----------------------------
		yield return GData.LoadStructData<ushort, TMailTextData>(GStringTable._MailStrDataName, true, GData.mMailStrDic);

		//--- 轉蛋表 -----------------------------
		yield return GData.LoadStructData<int, TTextData>(GStringTable._GachaStrDataName, true, GData.mGachaStrDic);

		//--- 技能表 -----------------------------
		yield return GData.LoadStructData<ushort, TTwoTextData>(GStringTable._SkillStrDataName, true, GData.mSkillStrDic);

		//--- 通用 -------------------------------
		yield return GData.LoadStructData<int, TTextData>(GStringTable._CommonStrDataName, true, GData.mCommonStrDic);

		//--- 店舖表(Store) ----------------------
		yield return GData.LoadStructData<ushort, TTwoTextData>(GStringTable._StoreStrDataName, true, GData.mStoreStrDic);

		//--- 特效用 -----------------------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._EffectStrDataName, true, GData.mEffectStrDic);

		//--- 城市名稱表 -------------------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._CityStrDataName, true, GData.mCityStrDic);

		//--- 英雄回憶文字 ---------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._MemoryStrDataName, true, GData.mMemoryStrDic);

		//--- 通用(Byte) -------------------------
		yield return GData.LoadStructData<byte, TTextByteIdData>(GStringTable._NpcTeamStrDataName, true, GData.mNpcTeamStrDic);

		//--- 包的分類 ---------------------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._PackageStrDataName, true, GData.mPackageStrDic);

		//--- 髒字表 -----------------------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._DirtyStrDataName, true, GData.mDirtyStrDic);

		//--- 機率表 -----------------------------
		yield return GData.LoadStructData<ushort, TTwoTextData>(GStringTable._ChanceStrDataName, true, GData.mChanceStrDic);

		//--- 關卡名稱表 -------------------------
		yield return GData.LoadStructData<int, TTextData>(GStringTable._StageNameStrDataName, true, GData.mStageNameDic);

		//--- 步驟說明表(GashaData) --------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._LuckyBagStrDataName, true, GData.mLuckyBagStrDic);

		//--- 強化表 -----------------------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._StrengthenStrDataName, true, GData.mStrengthenStrDic);

		//--- 隨機名稱表 -------------------------
		yield return GData.LoadStructData<ushort, TTriStrData>(GStringTable._RandomNameStrDataName, true, GData.mRandomNameStrDic);

		//--- L2D會話資料 ------------------------
		yield return GData.LoadStructData<int, TTextData>(GStringTable._Live2DTalkStrDataName, true, GData.mLive2DTalkStrDic);

		//--- NPC Talk ---------------------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._StageNpcTalkStrDataName, true, GData.mStageNpcTalkStrDic);

		//--- 累績登入獎勵表 ---------------------
		yield return GData.LoadStructData<ushort, TTwoTextData>(GStringTable._SystemSayContentStrataName, true, GData.mSystemSayContentDic);

		//--- 連線對戰表標題表 ----------------------
		yield return GData.LoadStructData<ushort, TTwoTextData>(GStringTable._ConnectBattleStrDataName, true, GData.mConnectBattleStrDic);

		//--- 武器,防具外觀表 -------------------
		yield return GData.LoadStructData<ushort, TTwoTextData>(GStringTable._Weapon_ArmorStrDataName, true, GData.mWeaponStrDic, GData.mArmorStrDic);

		//--- 防衛表 -----------------------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._DefenceStrDataName, true, GData.mDefenceStrDic);

		yield return GData.LoadStructData<int, TTextData>(GStringTable._ActStrDataName, true, GData.mActStrDic);

		//--- 任務條件種類 -----------------------
		yield return GData.LoadStructData<ushort, TTextUshortIdData>(GStringTable._MissionCondKindStrDataName, true, GData.mMissionCondKindStr);

		yield return MonoSingleton<MMS>.Inst.InitData();

		yield return GStageAdvMgr.LoadRes();

		//--- 梅丹佐活動 ---------------------
		yield return EffectPopUpLabel.PreLoadRewardLbl();

		// Set only after every load above has returned. DoEnterGame and the resume handling both
		// depend on it.
		GData.mIsLoaded = true;

		GFunction.SetMapNowPoint();
	}

	/// <summary>
	/// 是否可連線
	/// </summary>
	private bool IsNetworkReachability()
	{
		// 防呆
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;

		// Any reachability other than NotReachable, whether carrier data or local network, counts
		// as connected.
		return true;
	}

	/// <summary>
	/// 重新開始前清除
	/// </summary>
	private void ClearWhenReStart()
	{
		UI_Home.ResetState();
		// Coroutines started through CoroutineManager are stopped before mIsDoEnterGame is
		// cleared, so an older flow cannot run alongside the restarted one.
		CoroutineManager.StopAllCoroutineEx();
		mIsDoEnterGame = false;
		GData.mSODSocket.ForceStopWaitServer();
		GData.mMFCSocket.ForceStopWaitServer();
		NGUIUtil.ClearAllUI();
	}

	/// <summary>
	/// 按離開按鈕，把資料存進快取
	/// </summary>
	public void QuitGame(params int[] unUse)
	{
		// The params int[] signature lets QuitGame be a message box callback; its arguments are
		// ignored. The saves and notifications repeat the pause path, and the zero-length fade-out
		// calls DoQuitGame when it ends.
		GStageMgr.ChkSaveStage();

		GNotification.ScheduleNotification();
		GNotification.ScheduleFeastNotification();

		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0f, DoQuitGame);
	}

	/// <summary>
	/// 退出遊戲
	/// </summary>
	private void DoQuitGame()
	{
		Application.Quit();
	}

	private void CancelQuit(params int[] unUse)
	{
		// Ends the quit confirmation state, so Update handles Escape again.
		mIsQuit = false;
	}

	/// <summary>
	/// 開始啟動流程
	/// </summary>
	private void NormalStart()
	{
		// Called by Start and by ReStart. ReStart clears state first, so the new DoStart does not
		// overlap an old one.
		CoroutineManager.StartCoroutineEx(DoStart(), false);
	}

	/// <summary>
	/// 重試流程
	/// </summary>
	private IEnumerator CheckReStart()
	{
		// Does nothing before Start has run or while the downloading UI exists.
		if (mInst == null || MonoSingleton<UI_Downloading>.IsExist)
			yield break;

		yield return RMSDownLoad.LoadVersion();

		if (RMSDownLoad.DownloadStep != EDownLoadStep.VersionOk)
		{
			// A None step after the version query gets a socket reconnect instead of a message.
			if (RMSDownLoad.DownloadStep == EDownLoadStep.None)
				GData.mSODSocket.SocketReConnect();
			else if (RMSDownLoad.DownloadStep == EDownLoadStep.NeedNewVersion)
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(109, GFunction.GoToAppStore);

			yield break;
		}

		yield return RMSDownLoad.LoadMaintainMsg();

		// 維護訊息
		if (!string.IsNullOrEmpty(GData.mMaintainMsg))
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GData.mMaintainMsg, QuitGame);
		}
		else if (UISingleton<UI_MsgBox>.ExistAndVisible && MonoSingleton<UI_MsgBox>.Inst.BtnNum == 0)
		{
			MonoSingleton<UI_MsgBox>.Inst.CloseMsg();
		}

		// 劇情中或關卡中，只需重連
		if ((MonoSingleton<UI_AvgMode>.IsExist && MonoSingleton<UI_AvgMode>.Inst.IsPlaying) || GStageMgr.StageID != 0)
		{
			GData.mSODSocket.SocketReConnect();
			yield break;
		}

		// Otherwise the data list is fetched again. If downloads are needed, message 10037
		// re-enters with the stored mEnterKind; if not, the socket reconnects.
		yield return RMSDownLoad.LoadDataList();

		if (RMSDownLoad.IsNeedDownload)
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10037, ReEnterGame, mEnterKind);
		else
			GData.mSODSocket.SocketReConnect();
	}

	///<summary>
	/// 判斷只要重連到Server即可，遊戲中途不需重啟遊戲
	///</summary>
	private bool ChkJustReconnect()
	{
		// Login中，只需重連
		if (MonoSingleton<UI_Login>.IsExist)
		{
			return true;
		}

		// 劇情中，教學中，重連不重啟
		if (MonoSingleton<UI_AvgMode>.IsExist && MonoSingleton<UI_AvgMode>.Inst.IsPlaying || MonoSingleton<UI_NoviceTeaching>.IsExist)
		{
			// && binds tighter than ||, so this is true for a story that is playing, or for any
			// existing novice teaching UI whatever the story state.
			return true;
		}

		// In every other case the value comes from GData.mIsNovice.
		return GData.mIsNovice;
	}

	/// <summary>
	/// 重新開始(全部重新來過，清記憶體)
	/// </summary>
	private void ReStart(params int[] unUsed)
	{
		ClearWhenReStart();

		NormalStart();
	}

	/// <summary>
	/// 清除後重新進入遊戲
	/// </summary>
	private void ReEnterGame(params int[] praAy)
	{
		ClearWhenReStart();

		// The first argument is the enter kind. With no arguments it falls back to 1, a re-entry
		// rather than a login.
		if (praAy.Length > 0)
		{
			ChkEnterGame(praAy[0]);
		}
		else
		{
			ChkEnterGame(1);
		}
	}

	/// <summary>
	/// 檢查是否需重試
	/// </summary>
	private void DoCheckRestart()
	{
		// Reached on resume only once the data is loaded and no short loading screen shows.
		// Outside Asset mode, a case that needs more than a reconnect does nothing.
		if (ChkJustReconnect())
		{
			GData.mSODSocket.SocketReConnect();
		}
		else
		{
			if (GDefine._LoadType == EDataLoadType.Asset)
				CoroutineManager.StartCoroutineEx(CheckReStart(), false);
		}
	}

	/// <summary>
	/// 呼叫CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector方法以偵測記憶體外掛異常。
	/// </summary>
	private void StartCheatDetected()
	{
		// Registers GFunction.MemoryCheatDetected as the callback for the anti-cheat detector's
		// detection.
		CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.StartDetection(GFunction.MemoryCheatDetected);
	}

	/// <summary>
	/// E758檢查登入
	/// </summary>
	public void ChkE758Login()
	{
		// Both branches end in OpenLogin, which does a full ReStart. The prefs flag only decides
		// which screen comes first: the novice teaching finish screen or message 10037.
		if (GPlayerPrefs.IsCanIngeritBRIVEDEX)
		{
			MonoSingleton<UI_NoviceTeachingFinish>.Inst.OpenNoviceTeachingFinish(OpenLogin);
		}
		else
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10037, OpenLogin);
		}
	}

	/// <summary>
	/// 進入遊戲準備
	/// </summary>
	public void ChkEnterGame(int aKind)
	{
		// Stored so CheckReStart can later re-enter with the same kind.
		mEnterKind = aKind;
		CoroutineManager.StartCoroutineEx(DoEnterGame(aKind), false);
	}
	#region IN GAME

	/// <summary>
	/// 玩家發生錯誤時，需要重啟遊戲
	/// </summary>
	public void DoRestart(params int[] unused)
	{
		// Public way to run a full restart; params int[] matches the message box callbacks.
		ReStart();
	}
	#endregion

	/// <summary>
	/// Two overloads let both a parameterless callback and an int-array callback restart; both call
	/// ReStart.
	/// </summary>
	private void OpenLogin()
	{
		ReStart();
	}

	private void OpenLogin(int[] unUse)
	{
		ReStart();
	}

	/// <summary>
	/// Starts the stage map scene of mapId; a story scene (isStory) starts at story storyIdx. The
	/// callbacks are those of the scene's end and of its cancel.
	/// </summary>
	public void sceneStart(string sceneName, byte mapId, Action endFunc, Action cancelFunc, int storyIdx, bool isStory)
	{
		MonoSingleton<UI_Map_M>.Inst.OpenMap(mapId);
	}
}
