/*
 * Drives a rank-war screen with three panels: reward buttons, three opponent slots, and a
 * scrolling rank board. Only one panel is visible at a time. The challenge and rank-board panels
 * fill from server replies: a send method posts a one-byte request on the class channel, and the
 * matching get method parses the reply and asks UI_MainBottom to open the page, which calls
 * openPvpClass to pick a panel for OnShow. Opponent data and its fetch time are static, so they
 * outlive any instance destroyed through DestroyInst and act as a cache between visits. All rows
 * are drawn through one shared setPlayerInfo routine that uses -1 to mean "leave blank".
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Resources;

public class UI_PvpClass : UISingleton<UI_PvpClass> {
	/// <summary>
	/// Vertical spacing for cloned rank rows: row i is placed 170·i below the template, so row 3
	/// sits 510 lower.
	/// </summary>
	private const int PLAYER_RANK_OBJ_HIGH = 170;
	/// <summary>
	/// Cache lifetime compared with differences of GFunction.GetRealTimeTotalSecs; opponent lists
	/// older than this are fetched again.
	/// </summary>
	private const double REFRESH_PLAYER_COUNT = 300;

	private GameObject mRewardMenuObj; 
	private GameObject mChallengeObj; 
	private GameObject mRankBoardObj; 

	/// <summary>
	/// Zero means no valid cache. It is set when a three-player reply is read and cleared again by
	/// beforeClassBattle.
	/// </summary>
	private static double mLastGetTime = 0;

	/// <summary>
	/// Static so the last opponents survive the instance being destroyed; the placeholders are
	/// shown only if the page opens before any reply.
	/// </summary>
	private static TChallenge mEasyPlayer = new TChallenge(true);
	private static TChallenge mNormalPlayer = new TChallenge(true);
	private static TChallenge mHardPlayer = new TChallenge(true);
	private GameObject mEasyObj; 
	private GameObject mNormalObj; 
	private GameObject mHardObj; 

	private UIScrollBar mRankBoardBar; 
	/// <summary>
	/// Index 0 is the template row found in OnLoadComplete; later entries are clones made by
	/// openRankBoard and kept for reuse.
	/// </summary>
	private List<GameObject> mPlayerRankObj = new List<GameObject>();
	private List<TRankBoard> mPlayerRankList = new List<TRankBoard>();
	/// <summary>
	/// Set by openPvpClass before Show, and read by OnShow to choose the panel.
	/// </summary>
	private EClassPage mClassPage;

	#region reward menu

	private void openRewardMenu(){
		closeAllObj ();
		mRewardMenuObj.SetActive (true);
	}
	
	/// <summary>
	/// Opens a separate reward page on the rank tab; the second callback destroys that page's
	/// instance when UI_MainBottom closes it.
	/// </summary>
	private void clickRankReward(GameObject obj){

		MonoSingleton<UI_MainBottom>.Inst.openLvAPage (EPage.PvpClassReward, delegate() {
			MonoSingleton<UI_PvpClassReward>.Inst.openPvpClassReward(EClassRewardPage.Rank);
		},delegate() {
			MonoSingleton<UI_PvpClassReward>.DestroyInst();
		});
		
	}
	
	/// <summary>
	/// Builds one row per point-reward tier, marking a tier reached when the player's points are at
	/// least its threshold. For example, 120 points against a threshold of 100 gives isGet true.
	/// The list is built before the page opens and captured by the callback.
	/// </summary>
	private void clickPointReward(GameObject obj){
		List<TCommonReward> rewardList;
		TCommonReward reward;

		rewardList = new List<TCommonReward> ();
		for (int i=0; i<GData.mClassRewardPoint.Count; i++) {
			reward = new TCommonReward(true);
			reward.getValue = GData.mClassRewardPoint[i].parms;
			reward.commonItem = GData.mClassRewardPoint[i].commItem;
			reward.isGet = GData.mPvpData.point>=GData.mClassRewardPoint[i].parms;
			rewardList.Add(reward);
		}

		MonoSingleton<UI_MainBottom>.Inst.openLvAPage (EPage.PvpClassReward, delegate() {
			MonoSingleton<UI_CommonRewardList>.Inst.openCommonRewardList(GFunction.GetCommStr(80033), 
			                                                             string.Format(GFunction.GetCommStr(80028),GData.mPvpData.point),
			                                                             GFunction.GetCommStr(80007),rewardList);
		},delegate() {
			MonoSingleton<UI_CommonRewardList>.DestroyInst();
		});
		
	}
	
	/// <summary>
	/// Same as clickPointReward but measured against playVal and the play-count tier table.
	/// </summary>
	private void clickPlayTimeReward(GameObject obj){
		List<TCommonReward> rewardList;
		TCommonReward reward;

		rewardList = new List<TCommonReward> ();
		for (int i=0; i<GData.mClassRewardPlayTime.Count; i++) {
			reward = new TCommonReward(true);
			reward.getValue = GData.mClassRewardPlayTime[i].parms;
			reward.commonItem = GData.mClassRewardPlayTime[i].commItem;
			reward.isGet = GData.mPvpData.playVal>=GData.mClassRewardPlayTime[i].parms;
			rewardList.Add(reward);
		}
		
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage (EPage.PvpClassReward, delegate() {
			MonoSingleton<UI_CommonRewardList>.Inst.openCommonRewardList(GFunction.GetCommStr(80034),
			                                                             string.Format(GFunction.GetCommStr(80029),GData.mPvpData.playVal),
			                                                             GFunction.GetCommStr(80008),rewardList);
		},delegate() {
			MonoSingleton<UI_CommonRewardList>.DestroyInst();
		});
		
	}

	#endregion

	#region challenge menu

	/// <summary>
	/// Uses the cached opponents only if a fetch exists and is no older than REFRESH_PLAYER_COUNT.
	/// Otherwise it sends a request and returns without opening anything; the page then opens from
	/// getChallengeInfo after a valid reply.
	/// </summary>
	public void clickOpenChallenge(){
		if (mLastGetTime == 0
		    || GFunction.GetRealTimeTotalSecs() - mLastGetTime > REFRESH_PLAYER_COUNT) {
			sendChallengeInfo ();
			return;
		}

		MonoSingleton<UI_MainBottom>.Inst.openLvAPage (EPage.PvpClass, delegate() {
			MonoSingleton<UI_PvpClass>.Inst.openPvpClass(EClassPage.Challenge);
		},delegate() {
			MonoSingleton<UI_PvpClass>.DestroyInst();
		});
		
	}
	
	/// <summary>
	/// The single zero byte is the whole request body. The same packet is also handed to
	/// StartWaitServer with the class channel and info sub-id.
	/// </summary>
	private void sendChallengeInfo(){
		PacketData sendMsg;
		
		sendMsg = new PacketData();
		sendMsg.Push<byte>((byte)0);
		
		sendMsg.SendMsg((byte)SockServerMsgID.SOCK_SERVER_CLASS, 
		                (byte)ESubClass.CLASSInfo,false);
		
		GData.mSODSocket.StartWaitServer((byte)SockServerMsgID.SOCK_SERVER_CLASS, 
		                                 (byte)ESubClass.CLASSInfo,sendMsg,null);
	}
	
	/// <summary>
	/// Reads a reply that must list exactly three players. Any other count returns at once, leaving
	/// the cache, its time and the page unchanged.
	/// </summary>
	public void getChallengeInfo(PacketData aMsg){
		byte playCount;
		TChallenge temp;

		playCount = aMsg.Get<byte> ();
		if (playCount != 3) {
			return;
		}

		// Stamped before parsing, so the cache counts as fresh from this moment.
		mLastGetTime = GFunction.GetRealTimeTotalSecs ();
		for (int i=0; i<playCount; i++) {
			temp = new TChallenge(true);
			// Field order per player is id, name, level, card, losses, wins. Losses come before
			// wins here, unlike the rank-board reply.
			temp.playerID = aMsg.Get<int> ();
			temp.name = aMsg.Get<string> ();
			temp.lv = aMsg.Get<ushort> ();
			temp.cardID = aMsg.Get<ushort> ();
			temp.loseVal = aMsg.Get<ushort>();
			temp.winVal = aMsg.Get<ushort> ();
			// Reply order runs hardest first: index 0 fills the hard slot and index 2 fills the
			// easy slot.
			switch(i){
			case 0: mHardPlayer = temp; break;
			case 1: mNormalPlayer = temp; break;
			case 2: mEasyPlayer = temp; break;
			}
		}

		MonoSingleton<UI_MainBottom>.Inst.openLvAPage (EPage.PvpClass, delegate() {
			MonoSingleton<UI_PvpClass>.Inst.openPvpClass(EClassPage.Challenge);
		},delegate() {
			MonoSingleton<UI_PvpClass>.DestroyInst();
		});
	}
	
	/// <summary>
	/// Fills the three fixed slots from the static opponents and binds each slot's click to its own
	/// difficulty handler, then shows the panel.
	/// </summary>
	private void openChallenge(){
		closeAllObj ();

		setPlayerInfo (mEasyObj, mEasyPlayer.cardID,
		              mEasyPlayer.name, (short)mEasyPlayer.lv,
		              mEasyPlayer.winVal, mEasyPlayer.loseVal,
		              clickEasy);
		setPlayerInfo (mNormalObj, mNormalPlayer.cardID,
		              mNormalPlayer.name, (short)mNormalPlayer.lv,
		              mNormalPlayer.winVal, mNormalPlayer.loseVal,
		              clickNormal);
		setPlayerInfo (mHardObj, mHardPlayer.cardID,
		              mHardPlayer.name, (short)mHardPlayer.lv,
		              mHardPlayer.winVal, mHardPlayer.loseVal,
		              clickHard);

		mChallengeObj.SetActive (true);
	}
	
	/// <summary>
	/// Ignored while a server wait is pending, so repeated taps do not start several battles.
	/// </summary>
	private void clickEasy(GameObject obj){
		if (GFunction.IsWaitServer ()) {
			return;
		}

		// Invalidates the cache before starting, so the next clickOpenChallenge fetches fresh
		// opponents.
		beforeClassBattle ();

		BattleSys.sendPvpStart (mEasyPlayer.playerID, 
		                        (byte)EPvpDifficulty.Easy);
	}

	private void clickNormal(GameObject obj){
		if (GFunction.IsWaitServer ()) {
			return;
		}
		
		beforeClassBattle ();
		
		BattleSys.sendPvpStart (mNormalPlayer.playerID, 
		                        (byte)EPvpDifficulty.Normal);
	}
	
	private void clickHard(GameObject obj){
		if (GFunction.IsWaitServer ()) {
			return;
		}
		
		beforeClassBattle ();
		
		BattleSys.sendPvpStart (mHardPlayer.playerID, 
		                        (byte)EPvpDifficulty.Hard);
	}

	/// <summary>
	/// Setting zero matches the first test in clickOpenChallenge, which forces a refetch.
	/// </summary>
	private void beforeClassBattle(){
		mLastGetTime = 0;
	}

	#endregion

	#region rank board menu

	public void sendRankBoardInfo(){
		PacketData sendMsg;
		
		sendMsg = new PacketData();
		sendMsg.Push<byte>((byte)0);
		
		sendMsg.SendMsg((byte)SockServerMsgID.SOCK_SERVER_CLASS, 
		                (byte)ESubClass.CLASSRankData,false);
		
		GData.mSODSocket.StartWaitServer((byte)SockServerMsgID.SOCK_SERVER_CLASS, 
		                                 (byte)ESubClass.CLASSRankData,sendMsg,null);
	}
	
	/// <summary>
	/// Unlike getChallengeInfo, any count is accepted, including zero, which leaves the list empty.
	/// </summary>
	public void getRankBoardInfo(PacketData aMsg){
		byte playCount;
		TRankBoard temp;

		playCount = aMsg.Get<byte> ();
		mPlayerRankList.Clear ();
		for (int i=0; i<playCount; i++) {
			temp = new TRankBoard(true);
			// The leading int is read and discarded only so the following fields are read from the
			// right position.
			aMsg.Get<int> ();
			temp.name = aMsg.Get<string> ();
			temp.cardID = aMsg.Get<ushort> ();
			temp.point = aMsg.Get<int> ();
			temp.winVal = aMsg.Get<ushort> ();
			temp.loseVal = aMsg.Get<ushort> ();

			// Entries are appended after the list is cleared, so each new reply replaces the earlier
			// rows on this instance.
			mPlayerRankList.Add(temp);
		}

		MonoSingleton<UI_MainBottom>.Inst.openLvAPage (EPage.PvpRankBoard, delegate() {
			MonoSingleton<UI_PvpClass>.Inst.openPvpClass(EClassPage.RankBoard);
		},delegate() {
			MonoSingleton<UI_PvpClass>.DestroyInst();
		});
	}

	/// <summary>
	/// Needs the template at mPlayerRankObj[0], so OnLoadComplete must have run first.
	/// </summary>
	private void openRankBoard(){
		closeAllObj ();

		Vector3 oriPos = mPlayerRankObj [0].transform.localPosition;
		Transform parentFrame = mPlayerRankObj [0].transform.parent;
		GameObject obj;

		for (int i=0; i<mPlayerRankList.Count; i++) {
			// Rows are cloned only when the list outgrows them and never removed; extra rows
			// from a longer earlier list are hidden after this loop.
			if(mPlayerRankObj.Count<i+1){
				// A clone copies row 0 as it currently stands and is then re-parented, reset to
				// unit scale and positioned by index.
				obj = GameObject.Instantiate(mPlayerRankObj[0]) as GameObject;
				obj.transform.parent = parentFrame;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = new Vector3(oriPos.x,
				                                          oriPos.y-PLAYER_RANK_OBJ_HIGH*i,
				                                          oriPos.z);
				mPlayerRankObj.Add(obj);
			}
			mPlayerRankObj[i].SetActive(true);

			setPlayerInfo(mPlayerRankObj[i], mPlayerRankList[i].cardID,
			              mPlayerRankList[i].name, mPlayerRankList[i].point, 
			              i+1, 
			              mPlayerRankList[i].winVal,
			              mPlayerRankList[i].loseVal);
		}

		// With three entries and five rows, for example, rows 3 and 4 are hidden.
		for (int i=mPlayerRankList.Count; i<mPlayerRankObj.Count; i++) {
			mPlayerRankObj[i].SetActive(false);
		}

		if(mPlayerRankList.Count<1){
			mPlayerRankObj[0].SetActive(false);
		}

		// Resets the scroll to the top each time the board opens.
		mRankBoardBar.value = 0;
		
		mRankBoardObj.SetActive (true);
	}

	#endregion

	#region util func

	/// <summary>
	/// Challenge form: passes -1 for point and rank, which blanks the point label and hides both
	/// rank outputs.
	/// </summary>
	private void setPlayerInfo(GameObject playerObj, ushort cardID, string name, 
	                           short lv, ushort winVal, ushort loseVal, 
	                           UIEventListener.VoidDelegate clickFunc){

		setPlayerInfo (playerObj, cardID,
		               name, lv,
		               -1, -1,
		               winVal, loseVal,
		               clickFunc);
	}
	/// <summary>
	/// Rank-board form: passes -1 as the level so the level label is blanked, and null so no click
	/// handler is bound.
	/// </summary>
	private void setPlayerInfo(GameObject playerObj, ushort cardID, string name, 
	                           int point, int rank, 
	                           ushort winVal, ushort loseVal){
		setPlayerInfo (playerObj, cardID,
		               name, -1,
		               point, rank,
		               winVal, loseVal,
		               null);
	}

	/// <summary>
	/// Each child is looked up by name, and any that is missing is skipped, so one routine serves
	/// both row layouts.
	/// </summary>
	private void setPlayerInfo(GameObject playerObj, ushort cardID, string name,
	                           short lv,
	                           int point, int rank,
	                           ushort winVal, ushort loseVal, 
	                           UIEventListener.VoidDelegate clickFunc){
		UILabel nameLabel;
		UILabel lvLabel;
		UILabel pointLabel;
		UILabel rankLabel;
		UILabel winLabel;
		UISprite rankSprite;
		GameObject cardObj;
		GameObject frameObj;

		nameLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "LBName");
		if (nameLabel != null) {
			nameLabel.text = name;
		}
		lvLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "LBLv");
		if (lvLabel != null) {
			if(lv < 0){
				lvLabel.text = string.Empty;
			}else{
				lvLabel.text = GFunction.GetCommStr( ECommStrID.Level ) +": "+ lv.ToString();
			}
		}
		pointLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "LBPoint");
		if (pointLabel != null) {
			if(point < 0){
				pointLabel.text = string.Empty;
			}else{
				pointLabel.text = GFunction.GetCommStr( ECommStrID.Point ) +": "+ point.ToString();
			}
		}

		winLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "LBWin");
		if (winLabel != null) {
			winLabel.text = GFunction.GetCommStr( ECommStrID.WinVal ) +": "+ winVal.ToString();
		}
		winLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "LBLose");
		if (winLabel != null) {
			winLabel.text = GFunction.GetCommStr( ECommStrID.LoseVal ) +": "+ loseVal.ToString();
		}

		// The number label is blank for ranks below 4. The sprite below covers ranks 1 to 5, so
		// ranks 4 and 5 show both. For example, rank 2 shows only the sprite, and rank 7 shows
		// only the text "7".
		rankLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "LBRank");
		if (rankLabel != null) {
			if(rank<4){
				rankLabel.text = string.Empty;
			}else{
				rankLabel.text = rank.ToString();
			}
		}
		rankSprite = ComponentUtil.GetChildComponentByName<UISprite>(playerObj, "Sprite");
		if (rankSprite != null) {
			if(rank <= 0 || rank > 5){
				rankSprite.gameObject.SetActive(false);
			}else{
				rankSprite.gameObject.SetActive(true);
				rankSprite.spriteName = GFunction.GetRankSpriteName(rank);
			}
		}

		frameObj = GameObjectUtil.FindChildGameObjectByName (playerObj, "cur_formation");
		if (frameObj != null) {
			setCardInfo(frameObj, cardID);
		}

		// A handler is bound only when one is given, so rows filled without a handler keep
		// whatever onClick they already had.
		if (clickFunc != null) {
			cardObj = GameObjectUtil.FindChildGameObjectByName(playerObj, "close_overlay");
			if(cardObj != null){
				UIEventListener.Get (cardObj).onClick = clickFunc;
			}
		}
	}
	
	/// <summary>
	/// Fills a card frame with the head texture, a rarity frame and a profession icon for the card
	/// id. The card data is looked up separately for each sprite.
	/// </summary>
	private void setCardInfo(GameObject cardObj, ushort cardID){
		TBattleCharData cardData;
		UISprite profession;
		UISprite rarity;
		UITexture header;
		
		header = ComponentUtil.GetChildComponentByName<UITexture>(cardObj, "Header Texture");
		if (header != null) {
			GTextureSys.SetCharHeadTexEX(header, cardID);
		}
		rarity = ComponentUtil.GetChildComponentByName<UISprite>(cardObj, "frame");
		if (rarity != null) {
			// Looked up per sprite; an unknown card (charID 0) leaves the frame's prior sprite unchanged.
			cardData = GFunction.GetBattleCharData( cardID );
			if(cardData != null){
				rarity.spriteName = GFunction.GetRarityFrame((int)cardData.rareVal, true);
			}
		}
		profession = ComponentUtil.GetChildComponentByName<UISprite>(cardObj, "LB_hp");
		if (profession != null) {
			cardData = GFunction.GetBattleCharData( cardID );
			if(cardData != null){
				profession.spriteName = GFunction.GetProfessionPic((byte)cardData.occuType);
			}
		}

	}

	#endregion

	/// <summary>
	/// Caches the three panels and wires the reward buttons once. closeAllObj and the open methods
	/// rely on these fields being set, so this must run before OnShow.
	/// </summary>
	protected override void OnLoadComplete ()
	{
		mRewardMenuObj = GameObjectUtil.FindChildGameObjectByName (base.gameObject, "Reward_Panel");

		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mRewardMenuObj, "RankBoard"))
			.onClick = clickRankReward;
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mRewardMenuObj, "Point"))
			.onClick = clickPointReward;
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mRewardMenuObj, "Play"))
			.onClick = clickPlayTimeReward;

		mChallengeObj = GameObjectUtil.FindChildGameObjectByName (base.gameObject, "Challenge_Panel");
		mEasyObj = GameObjectUtil.FindChildGameObjectByName (mChallengeObj, "Easy_Overlay");
		mNormalObj = GameObjectUtil.FindChildGameObjectByName (mChallengeObj, "Normal_Overlay");
		mHardObj = GameObjectUtil.FindChildGameObjectByName (mChallengeObj, "Hard_Overlay");

		mRankBoardObj = GameObjectUtil.FindChildGameObjectByName (base.gameObject, "RankBoard_Panel");
		mRankBoardBar = ComponentUtil.GetChildComponentByName<UIScrollBar> (mRankBoardObj, "ScrollBar");
		GameObject playerRandBoard = GameObjectUtil.FindChildGameObjectByName (mRankBoardObj, "RankBoardFrame");
		// Becomes the clone template and row 0 of the rank board.
		mPlayerRankObj.Add (GameObjectUtil.FindChildGameObjectByName (playerRandBoard, "OverlayFrame"));
	}

	/// <summary>
	/// Hiding does nothing here. On show, any page value other than the three known ones just hides
	/// all panels.
	/// </summary>
	protected override void OnShow(bool isShow){
		if (!isShow) {
			return;
		}

		switch (mClassPage) {
		case EClassPage.RewardMenu: openRewardMenu(); break;
		case EClassPage.Challenge: openChallenge(); break;
		case EClassPage.RankBoard: openRankBoard(); break;
		default: closeAllObj(); break;
		}
	}

	private void closeAllObj(){
		mRewardMenuObj.SetActive (false);
		mChallengeObj.SetActive (false);
		mRankBoardObj.SetActive (false);
	}

	/// <summary>
	/// The page must be stored before Show so the switch in OnShow sees it.
	/// </summary>
	public void openPvpClass(EClassPage classPage){
		mClassPage = classPage;
		Show (true);
	}

}

/// <summary> Main kind of the class (rank war) messages. </summary>
public enum SockServerMsgID : byte
{
	/// <summary>
	/// Main message id used by both class requests and their waits.
	/// </summary>
	SOCK_SERVER_CLASS = 8
}

/// <summary> Sub kinds of the class messages (SODProtocol.NetMsg_008_002, NetMsg_008_004). </summary>
public enum ESubClass : byte
{
	/// <summary>
	/// Sub-ids pushed with SOCK_SERVER_CLASS: rank board data and opponent info.
	/// </summary>
	CLASSRankData = 2,
	CLASSInfo = 4
}

/// <summary> Opponent choice sent with the class battle start (8/5). </summary>
public enum EPvpDifficulty : byte
{
	/// <summary>
	/// Values 0, 1 and 2 in declaration order; they are cast to byte for BattleSys.sendPvpStart.
	/// </summary>
	Easy,
	Normal,
	Hard
}

/// <summary> Common string ids of the class labels. </summary>
public static class ECommStrID
{
	/// <summary>
	/// Passed to GFunction.GetCommStr to build the "label: value" texts in setPlayerInfo.
	/// </summary>
	public const int Level = 80001;
	public const int Point = 80004;
	public const int WinVal = 80005;
	public const int LoseVal = 80006;
}
