/*
 * Runs a defence-event screen with two views. The main panel shows the stage title, hero picture,
 * countdown, AP pips, five guild rank rows and the player's own guild row. The board panel lists
 * either guild ranks or player points. Each public open method stores the defence id and the page
 * to show. It then calls Show at once when the cached board in GData is fresh, or sends a request
 * under a loading effect and shows the screen after the server responds. OnShow then builds the
 * chosen page from GData. Board rows are cloned from hidden templates, kept in mBoardRankObjList
 * and destroyed before every rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

// 防線
public class UI_Defence : UISingleton<UI_Defence> {
	/// <summary>
	/// Vertical spacing of board rows: row n sits 110·n below the template, so row 3 lands at
	/// template y − 330.
	/// </summary>
	private const int BOARD_RANK_OBJ_HIGH = 110;
	/// <summary>
	/// Cache window in seconds, measured against GFunction.GetRealTimeTotalSecs.
	/// </summary>
	private const int BOARD_RANK_REFRESH_TIME = 60;  // 秒
	private const string COLON_SYMBOL = ":";



	#region Main
	/// <summary>
	/// Width of the AP background, indexed by defenceAP − 3 clamped at 0: AP 0 to 3 give 43, AP 4
	/// gives 99, AP 5 gives 154 and AP 6 gives 217.
	/// </summary>
	private readonly int[] MAIN_AP_BAK_SIZE = new int[] { 43, 99, 154, 217 };
	/// <summary>
	/// Y positions of the five main rank rows. Entry 0 is never read because the template row keeps
	/// its own position; clones 1 to 4 use the other entries.
	/// </summary>
	private readonly float[] MAIN_RANK_OBJ_HIGH = new float[] { 0f, -45f, -88f, -131f, -174f };

	private GameObject				mMainObj;
	private UILabel					mMainTitleLabel;
	private UILabel					mMainTimeLabel;
	private GameObject				mMainClickObj;
	private UITexture				mMainTexture;
	private UISprite[]				mMainApSpriteAry;
	private UISprite				mMainApBakSprite;
	/// <summary>
	/// Index 0 is the scene's own OtherRank object; indexes 1 to 4 are copies made in
	/// OnLoadComplete.
	/// </summary>
	private GameObject[]			mMainOtherRankObj;
	private GameObject				mMainSelfRankObj;

	private GameObject				mBoardObj;
	private UILabel					mBoardTitleLabel;
	private UITexture				mBoardGuildTexture;
	private UILabel					mBoardNameLabel;
	private UILabel					mBoardPointLabel;
	private UILabel					mBoardInfoLabel;
	/// <summary>
	/// Hidden templates; the board builders clone one of them for every listed entry.
	/// </summary>
	private GameObject				mBoardOtherRankObj;
	private GameObject				mBoardSelfRankObj;

	/// <summary>
	/// Resolves every child by name once. The page builders dereference these fields without null
	/// checks, so they depend on this having run.
	/// </summary>
	protected override void OnLoadComplete()
	{
		mMainObj		= GameObjectUtil.FindChildGameObjectByName( gameObject, "Main" );

		mMainTitleLabel	= ComponentUtil.GetChildComponentByName<UILabel>( GameObjectUtil.FindChildGameObjectByName( mMainObj, "4070-3928" ), "Label_Title" );

		GameObject battleObj	= GameObjectUtil.FindChildGameObjectByName( mMainObj, "4070-4180-19710" );
		mMainTimeLabel	= ComponentUtil.GetChildComponentByName<UILabel>( battleObj, "Label_Time" );

		// The whole battle panel is the tap target; its handler is bound in openMain, not here.
		mMainClickObj	= battleObj;
		mMainTexture	= ComponentUtil.GetChildComponentByName<UITexture>( GameObjectUtil.FindChildGameObjectByName( mMainClickObj, "Img_Hero" ), "Texture_Hero" );

		GameObject ap_barObj = GameObjectUtil.FindChildGameObjectByName( battleObj, "AP_bar" );

		mMainApSpriteAry	= new UISprite[3];
		for ( int i = 0; i < mMainApSpriteAry.Length; i++ )
		{
			// Finds the three pip sprites named icon_ap1, icon_ap2 and icon_ap3.
			mMainApSpriteAry[i]	= ComponentUtil.GetChildComponentByName<UISprite>( ap_barObj, "icon_ap" + (i+1).ToString() );
		}
		mMainApBakSprite	= ComponentUtil.GetChildComponentByName<UISprite>( ap_barObj, "Sprite_ApBak" );

		GameObject rankObj		= GameObjectUtil.FindChildGameObjectByName( mMainObj, "Record");
		mMainOtherRankObj		= new GameObject[5];
		mMainOtherRankObj[0]	= GameObjectUtil.FindChildGameObjectByName( rankObj, "OtherRank");
		for ( int i = 1; i < mMainOtherRankObj.Length; i++ )
		{
			// Each clone copies the template's parent, scale, x and z, and takes its y from
			// MAIN_RANK_OBJ_HIGH.
			mMainOtherRankObj[i] = Instantiate( mMainOtherRankObj[0] ) as GameObject;
			mMainOtherRankObj[i].transform.parent 			= mMainOtherRankObj[0].transform.parent;
			mMainOtherRankObj[i].transform.localScale		= mMainOtherRankObj[0].transform.localScale;
			mMainOtherRankObj[i].transform.localPosition	= new Vector3( mMainOtherRankObj[0].transform.localPosition.x, MAIN_RANK_OBJ_HIGH[i], mMainOtherRankObj[0].transform.localPosition.z );
		}
		mMainSelfRankObj		= GameObjectUtil.FindChildGameObjectByName( rankObj, "SelfRank" );

		UIEventListener.Get( GameObjectUtil.FindChildGameObjectByName( mMainObj, "Btn_Rank" ) ).onClick		= clickedRankBtn;
		UIEventListener.Get( GameObjectUtil.FindChildGameObjectByName( mMainObj, "Btn_AwardInfo" ) ).onClick	= clickedRewardBtn;
		UIEventListener.Get( GameObjectUtil.FindChildGameObjectByName( mMainObj, "Btn_CapitalInfo" ) ).onClick	= clickedPointBtn;
		UIEventListener.Get( GameObjectUtil.FindChildGameObjectByName( mMainObj, "Btn_Help" ) ).onClick			= clickedHelpBtn;


		// BOARD
		mBoardObj = GameObjectUtil.FindChildGameObjectByName( gameObject, "Board" );

		GameObject countObj = GameObjectUtil.FindChildGameObjectByName( mBoardObj, "1006-2124" );
		mBoardTitleLabel	= ComponentUtil.GetChildComponentByName<UILabel>( GameObjectUtil.FindChildGameObjectByName( countObj, "4000-3928" ), "Label_Title" );
		mBoardGuildTexture	= ComponentUtil.GetChildComponentByName<UITexture>( countObj, "Texture_Guild" );
		mBoardNameLabel		= ComponentUtil.GetChildComponentByName<UILabel>( countObj, "Label_GuildName" );
		mBoardPointLabel	= ComponentUtil.GetChildComponentByName<UILabel>( countObj, "Label_GuidPoint" );
		mBoardInfoLabel		= ComponentUtil.GetChildComponentByName<UILabel>( countObj, "Label_CampDefPoint" );

		rankObj					= GameObjectUtil.FindChildGameObjectByName( mBoardObj, "2024");
		mBoardOtherRankObj		= GameObjectUtil.FindChildGameObjectByName( rankObj, "OtherRank" );
		mBoardSelfRankObj		= GameObjectUtil.FindChildGameObjectByName( rankObj, "SelfRank" );
		// The templates stay inactive so only clones are visible; the builders activate each clone
		// explicitly.
		mBoardOtherRankObj.SetActive( false );
		mBoardSelfRankObj.SetActive( false );
	}
	#endregion	   


	/// <summary>
	/// Serialized so a page can be preset in the inspector; every open method overwrites it before
	/// showing.
	/// </summary>
	[SerializeField]
	private EDefencePage					mOpenPage;

	/// <summary>
	/// Static, so defenceID can be read without an instance, and both values outlive a destroyed
	/// and recreated instance.
	/// </summary>
	private static ushort					mDefenceID;
	/// <summary>
	/// End time in the same seconds as GetRealTimeTotalSecs; the countdown is this minus the
	/// current time.
	/// </summary>
	private static double					mResTime;
	/// <summary>
	/// Cloned board rows owned by this instance; clearBoardRankObj destroys them.
	/// </summary>
	private List<GameObject>				mBoardRankObjList = new List<GameObject>();

	public static ushort defenceID
	{
		get { return mDefenceID; }
	}
	
	#region Static 函式
	/// <summary>
	/// Stops the loading effect started by the open methods, then builds the page chosen in
	/// mOpenPage. Hiding does nothing here.
	/// </summary>
	protected override void OnShow( bool isShow )
	{
		if ( isShow == true )
		{
			QuickLoadingEff.LoadingEnd();

			switch ( mOpenPage )
			{
			case EDefencePage.Main:			openMain();				break;
			case EDefencePage.RankGuild:	openGuildBoard();		break;
			case EDefencePage.RankPerson:	openPersonBoard();		break;
			}
		}
	}

	/// <summary>
	/// Refetches when the cached guild board belongs to another defence, was never loaded (time 0),
	/// or is more than 60 seconds old. With a board time of 1000, a current time of 1061 refetches
	/// and 1060 uses the cache. The main page checks the guild cache because it reads the guild
	/// board too.
	/// </summary>
	public void openDefenceMain( ushort defenceID, double resTime )
	{
		mDefenceID		= defenceID;
		mResTime		= resTime;
		mOpenPage		= EDefencePage.Main;

		if ( defenceID != GData.mDefenceGuildID
			|| GData.mDefenceGuildBoardTime == 0
			|| GFunction.GetRealTimeTotalSecs() > GData.mDefenceGuildBoardTime + BOARD_RANK_REFRESH_TIME )
		{
			QuickLoadingEff.LoadingStart();
			sendToGetGuildRank();

			// The callback shows the screen through the singleton instance.
			GData.mSODSocket.WaitServerResponse( delegate() {
				MonoSingleton<UI_Defence>.Inst.Show( true );
			} );
		}
		else
		{
			Show( true );
		}
	}

	public void openDefenceGuildBoard( ushort defenceID )
	{
		mDefenceID		= defenceID;
		mOpenPage		= EDefencePage.RankGuild;

		// Same freshness test as openDefenceMain, but the guild board page is built on show.
		if ( defenceID != GData.mDefenceGuildID
			|| GData.mDefenceGuildBoardTime == 0
			|| GFunction.GetRealTimeTotalSecs() > GData.mDefenceGuildBoardTime + BOARD_RANK_REFRESH_TIME )
		{
			QuickLoadingEff.LoadingStart();
			sendToGetGuildRank();

			GData.mSODSocket.WaitServerResponse( delegate() {
				MonoSingleton<UI_Defence>.Inst.Show( true );
			} );
		}
		else
		{
			Show( true );
		}
	}

	public void openDefencePersonBoard( ushort defenceID )
	{
		mDefenceID		= defenceID;
		mOpenPage		= EDefencePage.RankPerson;

		// The person board checks its own self-board cache fields and requests player points
		// instead of guild ranks.
		if ( defenceID != GData.mDefenceSelfID
			|| GData.mDefenceSelfBoardTime == 0
			|| GFunction.GetRealTimeTotalSecs() > GData.mDefenceSelfBoardTime + BOARD_RANK_REFRESH_TIME )
		{
			QuickLoadingEff.LoadingStart();
			sendToGetPlayerPoint();

			GData.mSODSocket.WaitServerResponse( delegate() {
				MonoSingleton<UI_Defence>.Inst.Show( true );
			} );
		}
		else
		{
			Show( true );
		}
	}
	#endregion


	#region Unity 函式


	/// <summary>
	/// Refreshes the countdown every frame while the main panel is active. The null check covers
	/// frames before OnLoadComplete has resolved the panel.
	/// </summary>
	void Update()
	{
		if ( mMainObj != null )
		{
			if ( mMainObj.activeSelf == true )
			{
				updateStageResTime();
			}
		}
	}
	#endregion



	#region OPEN_MAIN
	private void openMain()
	{
		// 隱藏其他面板
		mMainObj.SetActive( true );
		mBoardObj.SetActive( false );



		TDefence defenceData				= GFunction.GetDefenceData( mDefenceID );
		
		mMainTitleLabel.text				= GFunction.GetDefenceStageTitle( mDefenceID );
		// Rebinding on every open replaces the previous handler, so only one is ever attached.
		UIEventListener.Get( mMainClickObj ).onClick	= clickBattle;

		string picName						= GFunction.GetAvgCharPicName( defenceData.picID );
		// The hero texture loads asynchronously in a coroutine, so it may appear after the panel.
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture( mMainTexture,  picName ));

		updateDefenceAP();
		updateStageResTime();

		for ( int i = 0; i < mMainOtherRankObj.Length; i++ )
		{
			// Rows beyond the board's length are blanked with rank 0, which shows the placeholder
			// sign, an empty name and 0 points. Main rows get no click handler.
			if ( GData.mDefenceGuildBoard.Count > i )
			{
				setRankObj( mMainOtherRankObj[i], GData.mDefenceGuildBoard[i].rank, GData.mDefenceGuildBoard[i].name, GData.mDefenceGuildBoard[i].point, null );
			}
			else
			{
				setRankObj( mMainOtherRankObj[i], 0, string.Empty, 0, null );
			}
		}

		// The own-guild row reads from guild battle data, not from the board list.
		setRankObj( mMainSelfRankObj, GData.mGuildBattleData.defenceRank, GData.mSelfGuildData.guildName, GData.mGuildBattleData.defenceGuidePoint, null );
	}

	private void updateStageResTime()
	{
		if ( mMainTimeLabel != null )
		{
			double secs					= GFunction.GetRealTimeTotalSecs();
			// Remaining seconds are floored and clamped at 0 before the cast to uint. With
			// mResTime 100.7 and a current time of 40.2, 60 seconds show; after the end, 0 shows.
			mMainTimeLabel.text			= GFunction.GetCommStr( 130005 ) + COLON_SYMBOL + GFunction.GetExtraTime( (uint)System.Math.Max( System.Math.Floor( mResTime - secs ), 0d ) );
		}
	}

	/// <summary>
	/// Ignored while a server request is pending; otherwise offers to buy AP, with buyDefenceAP as
	/// the confirm callback.
	/// </summary>
	private void defenceApEmpty()
	{
		if ( true == GFunction.IsWaitServer() ) return;

		GFunction.CheckAskProduct( EProductType.DefenceAP, buyDefenceAP );
	}

	private void buyDefenceAP()
	{
		// The price comes from store entry 14 and is inserted into text 130012.
		string msg					= string.Format( GFunction.GetCommStr( COMMON_TEXT.TEXT_130012 ), GData.mStoreSaveDic[14].Price );
		GFunction.BuyStoreProduct( EProductType.DefenceAP, msg );
	}
	#endregion




	#region ClickEvent
	/// <summary>
	/// AP is checked before time, so a player with no AP gets the purchase prompt even after the
	/// stage has ended.
	/// </summary>
	private void clickBattle( GameObject obj )
	{
		if ( GData.mGuildBattleData.defenceAP <= 0 )
		{
			defenceApEmpty();
		}
		else if ( GFunction.GetRealTimeTotalSecs() > mResTime )
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg( GFunction.GetCommStr( COMMON_TEXT.TEXT_130011 ) );
		}
		else
		{
			// Opens the friend page through the page system, starting the defend battle for this
			// defence; its close callback destroys that page.
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage( EPage.UI_FriendMain, () => {

                MonoSingleton<UI_Friend>.Inst.OpenFriendDefendBattle( mDefenceID );

			}, delegate() {

				UISingleton<UI_Friend>.CloseAndDestroy();

			});
		}
	}

	private void clickedRankBtn( GameObject obj )
	{
		// Reopens this same UI as the guild board page through the page system; closing it
		// destroys the instance, while the static defence id persists.
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage( EPage.UI_DefenceGuildRank, () => {

            MonoSingleton<UI_Defence>.Inst.openDefenceGuildBoard( mDefenceID );

		}, delegate() {

			MonoSingleton<UI_Defence>.DestroyInst();

		});
	}

	private void clickedRewardBtn( GameObject obj )
	{
		TDefence defenceData			= GFunction.GetDefenceData( mDefenceID );
		ushort rewardID					= defenceData.rewardID;

		// When the reward id is absent from the table, the tap does nothing.
		if ( GData.mDefenceRewardDic.ContainsKey( rewardID ) )
		{
			int i						= GData.mDefenceRewardDic[rewardID].Count - 1;
			var rewardList				= new List<TCommonReward>();

			// Walks the rewards backwards, so with 3 entries the list order is [2], [1], [0].
			for ( ; i >= 0; --i )
			{
				var tmpReward			= new TCommonReward( true );
				TClassReward rewardData	= GData.mDefenceRewardDic[rewardID][i];

				tmpReward.commonItem	= rewardData.commItem;
				tmpReward.getValue		= rewardData.parms;
				
				rewardList.Add( tmpReward );
			}

			MonoSingleton<UI_MainBottom>.Inst.openLvAPage( EPage.UI_CommonRewardList, () => {

                // The second text formats the guild's defence point into DEFENCE_REWARD.
                MonoSingleton<UI_CommonRewardList>.Inst.openCommonRewardList( GFunction.GetCommStr(COMMON_TEXT.ALL_CLEAR_REWARD), string.Format( GFunction.GetCommStr(COMMON_TEXT.DEFENCE_REWARD),GData.mGuildBattleData.defenceGuidePoint), GFunction.GetCommStr(COMMON_TEXT.DEFENCE_END_DESC), rewardList );
			}, delegate() {

                MonoSingleton<UI_CommonRewardList>.DestroyInst();
			});
		}
	}

	private void clickedPointBtn( GameObject obj )
	{
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage( EPage.UI_DefencePersonRank, () => {

			MonoSingleton<UI_Defence>.Inst.openDefencePersonBoard( mDefenceID );

		}, delegate() {

			MonoSingleton<UI_Defence>.DestroyInst();

		});
	}

	private void clickedHelpBtn( GameObject obj )
	{
		MonoSingleton<UI_Help>.Inst.OpenHelp( EHelpType.BATTLE, EHelpShowData.DEFENCE );
	}

	private void openGuildBoard()
	{
		mMainObj.SetActive(false);
		// Shows the board panel and hides the main one; the guild and person boards share every
		// board label.
		mBoardObj.SetActive(true);

		mBoardTitleLabel.text				= GFunction.GetCommStr( 130006 );
		mBoardPointLabel.text				= string.Format ( GFunction.GetCommStr( 130008 ), GData.mGuildBattleData.defenceGuidePoint ).ToString();
		// A rank of 0 or below shows the placeholder sign instead of a number.
		mBoardInfoLabel.text				= string.Format ( GFunction.GetCommStr( 130009 ), (GData.mGuildBattleData.defenceRank <= 0) ? GFunction.GetSignString( SIGN_INDEX.SIGN_6 ) : GData.mGuildBattleData.defenceRank.ToString() );

		mBoardNameLabel.text				= GData.mSelfGuildData.guildName;

		string picName						= GFunction.GetGuildResName( GData.mSelfGuildData.guildPicId );
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture( mBoardGuildTexture,  picName ));

		// Old rows must go first, or rebuilt rows would stack on top of them.
		clearBoardRankObj();

		GameObject rankObj		= null;
		if ( GData.mDefenceGuildBoard.Count > 0 )
		{
			int dummyY			= 0;
			Vector3 dummyVec3	= mBoardOtherRankObj.transform.localPosition;

			for ( int i = 0; i < GData.mDefenceGuildBoard.Count; i++ )
			{
				// Copied to a local each iteration so every row's click lambda opens its own
				// guild.
				int guildID		= GData.mDefenceGuildBoard[i].id;

				// 自己工會
				if ( GData.mDefenceGuildBoard[i].id == GData.mSelfGuildData.guildID )
				{
					// The own guild uses the self template, but parent, scale and position still
					// come from the other template.
					rankObj = Instantiate( mBoardSelfRankObj ) as GameObject;
				}
				else
				{
					rankObj	= Instantiate( mBoardOtherRankObj ) as GameObject;
				}

				rankObj.transform.parent 		= mBoardOtherRankObj.transform.parent;
				rankObj.transform.localScale	= mBoardOtherRankObj.transform.localScale;
				rankObj.transform.localPosition	= new Vector3( dummyVec3.x, dummyVec3.y - (BOARD_RANK_OBJ_HIGH*dummyY), dummyVec3.z );

				// dummyY always equals i here; index is a fresh local, so the lambda captures
				// nothing that changes later.
				int index		= dummyY;
				setRankObj( rankObj, GData.mDefenceGuildBoard[index].rank, GData.mDefenceGuildBoard[index].name, GData.mDefenceGuildBoard[index].point, ( _ ) =>  {
					showGuildInfo( guildID );
				} );
				rankObj.SetActive( true );

				mBoardRankObjList.Add( rankObj );
				dummyY++;
			}
		}
	}

	private void openPersonBoard()
	{
		mMainObj.SetActive(false);
		mBoardObj.SetActive(true);

		mBoardTitleLabel.text				= GFunction.GetCommStr( COMMON_TEXT.TEXT_130007 );
		mBoardPointLabel.text				= string.Format( GFunction.GetCommStr( 130008 ), GData.mGuildBattleData.defenceGuidePoint ).ToString();
		// The info label shows the player's own defence points, where the guild board shows the
		// guild's rank.
		mBoardInfoLabel.text				= string.Format( GFunction.GetCommStr( COMMON_TEXT.TEXT_130010 ), GData.mGuildBattleData.defenceSelfPoint );

		mBoardNameLabel.text				= GData.mSelfGuildData.guildName;

		string picName						= GFunction.GetGuildResName( GData.mSelfGuildData.guildPicId );
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture( mBoardGuildTexture,  picName ));

		clearBoardRankObj();

		GameObject rankObj		= null;
		if ( GData.mDefenceSelfBoard.Count > 0 )
		{
			int dummyY			= 0;
			Vector3 dummyVec3	= mBoardOtherRankObj.transform.localPosition;

			for ( int i = 0; i < GData.mDefenceSelfBoard.Count; i++ )
			{
				// 是自己
				uint playerID				= (uint)GData.mDefenceSelfBoard[i].id;
				// The board id is cast to uint so it can be compared with the login player id.
				if ( playerID == GData.mPlayerLoginInfo.playerID )
				{
					rankObj = Instantiate( mBoardSelfRankObj ) as GameObject;
				}
				else
				{
					rankObj	= Instantiate( mBoardOtherRankObj ) as GameObject;
				}

				rankObj.transform.parent 		= mBoardOtherRankObj.transform.parent;
				rankObj.transform.localScale	= mBoardOtherRankObj.transform.localScale;
				rankObj.transform.localPosition	= new Vector3( dummyVec3.x, dummyVec3.y - (BOARD_RANK_OBJ_HIGH*dummyY), dummyVec3.z );

				int index		= dummyY;
				setRankObj( rankObj, GData.mDefenceSelfBoard[index].rank, GData.mDefenceSelfBoard[index].name, GData.mDefenceSelfBoard[index].point, ( _ ) =>  {
					// Tapping a row asks for that player's main team, captured per iteration like
					// guildID.
					this.sendToAskMainTeamInfo( playerID );
				} );
				rankObj.SetActive( true );

				mBoardRankObjList.Add( rankObj );
				dummyY++;
			}
		}
	}
	#endregion




	#region Set Objs By Data
	/// <summary>
	/// Acts only when the main page is the open one. Pip i shows filled when i &lt; defenceAP; with
	/// AP 2, pips 0 and 1 are filled and pip 2 is empty.
	/// </summary>
	public void updateDefenceAP()
	{
		if ( mOpenPage == EDefencePage.Main )
		{
			int i				= 0;
			for ( ; i < mMainApSpriteAry.Length; i++ )
			{
				if ( i < 3 )
				{
					mMainApSpriteAry[i].spriteName	= ( i >= GData.mGuildBattleData.defenceAP ) ? (SPRITE_NAME.COMMON_AP_POINT_3) : (SPRITE_NAME.COMMON_AP_POINT_2);
					mMainApSpriteAry[i].gameObject.SetActive( true );
				}
				else
				{
					mMainApSpriteAry[i].gameObject.SetActive( i < GData.mGuildBattleData.defenceAP );
				}
			}

			// For example, AP 5 gives index 2 and a width of 154.
			mMainApBakSprite.width	= MAIN_AP_BAK_SIZE[Mathf.Max( GData.mGuildBattleData.defenceAP - 3, 0 )];
		}
	}

	/// <summary>
	/// Fills a rank row by child names. Each child is optional, and a missing one is skipped.
	/// </summary>
	private void setRankObj( GameObject rankObj, int rank, string name, int point, UIEventListener.VoidDelegate clickFunc )
	{
		UISprite rankSprite		= ComponentUtil.GetChildComponentByName<UISprite>( rankObj, "Icon_Rank" );
		UILabel rankLabel		= ComponentUtil.GetChildComponentByName<UILabel>( rankObj, "Label_Rankkeep" );
		UILabel nameLabel		= ComponentUtil.GetChildComponentByName<UILabel>( rankObj, "Label_Name" );
		UILabel pointLabel		= ComponentUtil.GetChildComponentByName<UILabel>( rankObj, "Label_Point" );

		if ( null != rankSprite )
		{
			// Medal icons cover ranks 1 to 5 only.
			if ( rank > 0 && rank <= 5 )
			{
				rankSprite.spriteName = GFunction.GetRankSpriteName( rank );
				rankSprite.gameObject.SetActive( true );
			}
			else
			{
				rankSprite.gameObject.SetActive( false );
			}
		}

		if ( null != rankLabel )
		{
			// Rank 0 or below shows the placeholder, ranks above 3 show the number, and ranks 1 to
			// 3 show only the medal, so ranks 4 and 5 show both.
			if ( rank <= 0 )
			{
				rankLabel.text = GFunction.GetSignString( SIGN_INDEX.SIGN_6 );
			}
			else if ( rank > 3 )
			{
				rankLabel.text = rank.ToString();
			}
			else
			{
				rankLabel.text = string.Empty;
			}
		}

		if ( null != nameLabel )
		{
			nameLabel.text = name;
		}

		if ( null != pointLabel )
		{
			// Renders as the point, a colon, then common string 130003.
			pointLabel.text = point.ToString() + COLON_SYMBOL + GFunction.GetCommStr( 130003 );
		}

		BoxCollider boxCollider = rankObj.GetComponent<BoxCollider>();

		// The handler binds only when the row has a BoxCollider and a handler is given; main rows
		// pass null and keep whatever was bound before.
		if ( null != boxCollider && null != clickFunc )
		{
			UIEventListener.Get( rankObj ).onClick = clickFunc;
		}
	}

	private void clearBoardRankObj()
	{
		// Iterates from the end so removals don't shift the entries not yet visited.
		for ( int i = mBoardRankObjList.Count - 1; i >= 0; i-- )
		{
			GameObject obj					= mBoardRankObjList[i];
			Destroy( obj );
			mBoardRankObjList.Remove( obj );
		}
	}

	private void showGuildInfo( int guildID )
	{
		// Ignores taps while a server request is pending.
		if ( GFunction.IsWaitServer() == true ) return;

		MonoSingleton<UI_GuildInfo>.Inst.openGuildInfo( guildID );
	}
	#endregion




	#region PACKET_FUNCTION
	// 當點擊其他玩家
	private void sendToAskMainTeamInfo( uint playerID )
	{
		// A tap on one's own row builds the team view locally from GData; any other player
		// triggers a request carrying only the player id.
		if ( GFunction.IsWaitServer() == true ) return;

		if ( playerID == GData.mPlayerLoginInfo.playerID )
		{
			byte mainFormationID	= GData.mRoleData.BattleMainTeam;
			List<TTeamInfoData> heroList = GFunction.GetTeamInfoList( mainFormationID );

			MonoSingleton<UI_TeamInfo>.Inst.SetData( GData.BattleTeam[ mainFormationID ].friendIdx, GData.BattleTeam[ mainFormationID ].leaderIdx, heroList );
			MonoSingleton<UI_TeamInfo>.Inst.ShowPlayerTeamInfo( GData.mRoleData.roleName, true, string.Empty, null, true, string.Empty, null );
		}
		else
		{
			PacketData sendPacket		= new PacketData();
			sendPacket.Push( playerID, false ); 
			sendPacket.SendMsg( (byte)NetCmd.CS_HERO_WORD, (byte)CS_HERO_WORD.GET_MAIN_TEAM, false );

			GData.mSODSocket.StartWaitServer( (byte)NetCmd.CS_HERO_WORD, (byte)CS_HERO_WORD.GET_MAIN_TEAM, sendPacket );
		}
	}

	public void getMainTeamInfo( PacketData pData )
	{
		uint playerID			= pData.Get<uint>(false);
		// Both bytes are decremented to zero-based indexes, so 1 becomes 0; a byte of 0 wraps to
		// 255.
		byte mainFormationID	= (byte)(pData.Get<byte>(false) - 1);
		byte friendIdx			= (byte)(pData.Get<byte>(false) - 1);
		List<TTeamInfoData> heroList = GFunction.GetTeamInfoList( friendIdx, pData );

		// FindIndex yields −1 when the player is not on the cached self board, which leaves the
		// name empty.
		int index				= GData.mDefenceSelfBoard.FindIndex(  delegate( TDefenceBoard x ) {

			return ( x.id == (int)playerID );

		} );

		string name				= ( index < 0 ) ? string.Empty : GData.mDefenceSelfBoard[index].name;

		MonoSingleton<UI_TeamInfo>.Inst.SetData( friendIdx, mainFormationID, heroList );
		MonoSingleton<UI_TeamInfo>.Inst.ShowPlayerTeamInfo( name, true, string.Empty, null, true, string.Empty, null );
	}

	/// <summary>
	/// The request carries only the current defence id and waits on the guild-rank command pair.
	/// </summary>
	private void sendToGetGuildRank()
	{
		PacketData sendPacket		= new PacketData();
		sendPacket.Push( mDefenceID, false ); 
		sendPacket.SendMsg( (byte)NetCmd.CS_BATTLE, (byte)CS_BATTLE.BATTLE_DEFENCE_GET_RANK, false );

		GData.mSODSocket.StartWaitServer( (byte)NetCmd.CS_BATTLE, (byte)CS_BATTLE.BATTLE_DEFENCE_GET_RANK, sendPacket );
	}

	/// <summary>
	/// Same shape as sendToGetGuildRank, but for the player-point board.
	/// </summary>
	private void sendToGetPlayerPoint()
	{
		PacketData sendPacket		= new PacketData();
		sendPacket.Push( mDefenceID, false ); 
		sendPacket.SendMsg( (byte)NetCmd.CS_BATTLE, (byte)CS_BATTLE.BATTLE_GET_SELF_DEFENCE_POINT, false );

		GData.mSODSocket.StartWaitServer( (byte)NetCmd.CS_BATTLE, (byte)CS_BATTLE.BATTLE_GET_SELF_DEFENCE_POINT, sendPacket );
	}
	#endregion
}

/// <summary> Common string ids of the defence texts. </summary>
public static class COMMON_TEXT
{
	public const int TEXT_130007 = 130007;
	public const int TEXT_130010 = 130010;
	public const int TEXT_130011 = 130011;
	public const int TEXT_130012 = 130012;
	public const int ALL_CLEAR_REWARD = 130013;
	public const int DEFENCE_REWARD = 130014;
	public const int DEFENCE_END_DESC = 130015;
}

/// <summary> Sprite names of the defence AP points. </summary>
public static class SPRITE_NAME
{
	public const string COMMON_AP_POINT_2 = "common_ap_point_2";	// filled
	public const string COMMON_AP_POINT_3 = "common_ap_point_3";	// empty
}

/// <summary> Signs that GFunction.GetSignString returns. </summary>
public enum SIGN_INDEX
{
	SIGN_6 = 6		// placeholder for a missing rank
}

/// <summary> Main kinds of the defence requests. </summary>
public enum NetCmd : byte
{
	/// <summary>
	/// These bytes are the first argument of SendMsg and StartWaitServer.
	/// </summary>
	CS_HERO_WORD = 15,
	CS_BATTLE = 19
}

/// <summary> Sub kind of the main team request; its reply is SODProtocol.NetMsg_015_026. </summary>
public enum CS_HERO_WORD : byte
{
	GET_MAIN_TEAM = 26
}

/// <summary> Sub kinds of the defence boards: guild ranks (NetMsg_019_003) and player points (NetMsg_019_005). </summary>
public enum CS_BATTLE : byte
{
	BATTLE_DEFENCE_GET_RANK = 3,
	BATTLE_GET_SELF_DEFENCE_POINT = 5
}
