/*
 * Runs the client side of a connected multiplayer battle: it packs outgoing battle messages,
 * parses incoming ones and keeps the static state they share, such as per-player flags,
 * accumulated enemy hits, per-enemy action queues and wait deadlines. A round flows from addHitHp
 * and addHitBuff into sendAttackBuff. getAttackBuff or getCheckAtkBuff mark players as received,
 * and once every connected player is in, showAtkBuffFunc plays the effects, clears that state and
 * calls sendTurnEnd. getTurnEnd then applies the enemy HP and buffs it receives, and changeTurn
 * starts the next round. Deadlines are absolute real-time seconds, and 0 means nothing is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

//============================================================
// 概   要：連結バトル（＜ローカルでの＞＜クラス名は仮名＞）
//------------------------------------------------------------
// スクリプト名     ： ConnectBattle.cs
//============================================================
public class ConnectBattle : MonoBehaviour
{
	
	// 定数
	private static readonly ObscuredInt BATTLE_START_WAIT_TIMEOUT = 20;		// バトル開始同期を待つ時間
	/// <summary>
	/// Seconds added to the current real time to form mWaitAtkBuffTime; sendAttackBuff also adds
	/// the wave time when this client has already lost, while waitAtkBuffTimeout adds only this
	/// value.
	/// </summary>
	public static readonly ObscuredInt ATK_BUFF_WAIT_TIMEOUT = 20;	// 攻撃バフのメンバー選択を待つ時間
    public static readonly ObscuredInt TURN_END_WAIT_TIMEOUT = 20;	// ターンエンドを待つ時間
    private static readonly ObscuredInt CHAT_CD_TIME = 3;			// チャット送信の冷却時間(秒)

	// 定数


	// 変数
    public static int mColorKind = 0;       // 自キャラのカラーを保持
	/// <summary>
	/// Holds the real-time second at which the cooldown ends (send time plus CHAT_CD_TIME), not the
	/// send time itself; sendBattleChat sends nothing while this is above 0.
	/// </summary>
	public static double mLastChatTime = 0;	// 最後にチャット送信した時間
    /// <summary>
    /// Absolute deadline. 0 means no sync is pending, which lets getBattleSyncStart ignore a second
    /// reply and lets setConnectBattleOut choose its recovery path.
    /// </summary>
    public static double mWaitBattleStartTime = 0;		// バトル開始同期を待っている時間
	/// <summary>
	/// Absolute deadline set by sendAttackBuff and waitAtkBuffTimeout. getCheckAtkBuff and
	/// setAtkBuffAllGet reset it to 0.
	/// </summary>
	public static double mWaitAtkBuffTime = 0;			// 攻撃バフのメンバー選択を待っている時間
    /// <summary>
    /// Absolute deadline set by sendTurnEnd and waitTurnEndTimeout. getTurnEnd and
    /// setConnectBattleOut reset it to 0.
    /// </summary>
    public static double mWaitTurnEndTime = 0;			// ターンエンドを待っている時間
	public static ObscuredBool mIsAtkBuffPhase = false;	// 攻撃バフフェーズかどうか
    public static ObscuredBool mIsSendAtkBuff = false;	// 攻撃バフを送ったかどうか
    /// <summary>
    /// 0 means no turn end has been sent. sendTurnEnd stores 1 when this client runs enemy actions
    /// and 2 otherwise, and it blocks a repeat only at the value matching the current role.
    /// </summary>
    public static ObscuredByte mIsSendTurnEnd = 0;		// ターンエンドを送ったかどうか
    /// <summary>
    /// Set by getConnectBattleWin and getConnectBattleLose; after that getTurnEnd drops every turn
    /// end it receives.
    /// </summary>
    public static ObscuredBool mIsConnectBattleFinish = false;	// Finishが返ってきているか

	// プレイヤー情報(連結バトル自体に関与する情報)
	public static Dictionary<ObscuredUInt, TConnectBattlePlayer> mPlayerInfo = new Dictionary<ObscuredUInt, TConnectBattlePlayer>();
	// 受けた被弾情報
	public static Dictionary<ObscuredByte, TConnectBattleEnemyHit> mHitInfo = new Dictionary<ObscuredByte, TConnectBattleEnemyHit>();
	// 敵行動待ちキュー
	public static Queue<TEnemyAction>[] mEnemyActionQueue = new Queue<TEnemyAction>[BattleConst.MAX_PEOPLE_NUM];

	// Enemy slots (0-based) whose action the other side has not acknowledged yet.
	public static List<int> mRecvId = new List<int>();

	// 前回受け取ったターンエンド情報
	public static ObscuredByte   mLastGetRound = 0;
	/// <summary>
	/// Together with mLastGetRound and mLastGetTurn, lets getTurnEnd drop a turn end whose round,
	/// wave and turn all equal the previous one.
	/// </summary>
	public static ObscuredByte   mLastGetWave = 0;
	public static ObscuredUShort mLastGetTurn = 0;

	// 入手経験値量
	private static ObscuredInt mCharExp = 0;
	/// <summary>
	/// Filled by getConnectBattleWin; connectBattleReturn passes both exp values to the finish
	/// screen when a won battle ends by disconnection.
	/// </summary>
	private static ObscuredInt mPlayerExp = 0;
	public static int charExp { get{return mCharExp;} }
	public static int playerExp { get{return mPlayerExp;} }
	
	/// <summary>
	/// Counts every entry in mPlayerInfo, including players that are disconnected or defeated.
	/// </summary>
	public static int mPlayerNum
	{
		get{ return mPlayerInfo.Count; }
	}
	// 変数
	
	
	// 連結バトル
	//
    /// <summary>
    /// 誰かが切断したときの処理
    /// </summary>
    public static void getPlayerDisconnect(uint playerID, int hostID, int needRandActID)
    {
        // A disconnect notice about this client itself is ignored.
        if (playerID == GData.mPlayerLoginInfo.playerID)
        {
            return;
        }

		if (mPlayerInfo.ContainsKey(playerID))
		{
	        // プレイヤー情報更新
	        TConnectBattlePlayer player = mPlayerInfo[playerID];
	        // The entry is read, changed and written back under the same key; every update to
	        // mPlayerInfo in this class follows that pattern.
	        player.isConnect = false;
			mPlayerInfo[playerID] = player;

			if (UISingleton<UI_Battle>.ExistAndVisible)
			{
		        // システムログ表示(○○さんが通信エラーにより退出しました)
		        string text = string.Format( GFunction.GetCommStr( 111005 ), player.playerName );
		        MonoSingleton<UI_Battle>.Inst.UIport_SystemLabel(text, BattleConst.WORD_SHOW_TIME);
			}
		}
		
		// The notice also names the player who now runs enemy actions. This runs even when the
		// departed player is unknown.
		checkNeedRandAct(needRandActID);
		
		// The departed player may have been the last one this client was waiting on.
		// checkAllPlayerGetAtkBuff skips disconnected players, so the attack buff phase can start
		// now.
		if (MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound == 0)
		{
			if (mIsSendAtkBuff && mIsAtkBuffPhase == false)
			{
				// 全員分来ているかどうか
				if (checkAllPlayerGetAtkBuff())
				{
					showAtkBuff();
				}
			}
		}

        // isAllPlayerLose is true only if this client has lost as well. In that case the
        // enemy-action owner reports the battle end as a loss.
        if (isAllPlayerLose())
        {
            if (BattleSys.isNeedRandAct)
            {
                BattleSys.sendConnectBattleEnd(false);
            }
        }
	}
	
	
    
    /// <summary>
    /// 連結バトルで、全プレイヤーのダメージランキングを受け取ったときの処理
    /// </summary>
    public static void getConnectBattleDamageRank(PacketData pData)
    {
        // 全プレイヤーのダメージ情報を取得
        byte userNum = pData.Get<byte>();
        // Packet layout: a byte count, then for each player a uint id and an int damage.
        for (byte i = 0; i < userNum; i++)
        {
			uint uID = pData.Get<uint>();
            int dam = pData.Get<int>();

            // プレイヤー情報のプレイヤーID一致するものを検索
            int idx = System.Array.FindIndex(GData.mConnectMemberInfo, x => x.playerID == uID);
            // Ids that are not in mConnectMemberInfo are still read, so the packet position stays
            // aligned for the next entry.
            if (idx >= 0)
            {
            	GData.mConnectMemberInfo[idx].damage = dam;
            }
        }
    }
    
    
    
    /// <summary>
    /// 連結バトルで、勝ったときの処理
    /// </summary>
    public static void getConnectBattleWin(PacketData pData)
    {
        // Marks the battle as finished, so later turn end packets are dropped by getTurnEnd.
        mIsConnectBattleFinish = true;
        MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(false);

        // 報酬情報
        mCharExp = pData.Get<int>();
        // The read order must match the packet: character exp, player exp, alive characters, then
        // items.
        mPlayerExp = pData.Get<int>();

        // キャラ情報
        byte aliveNum = pData.Get<byte>();
        int charIdx;
		byte idx;
        List<TCharacterData> charList = new List<TCharacterData>();
        for (int i = 0; i < aliveNum; i++)
        {
            // Slots arrive 1-based. For example, slot 1 becomes index 0 into the active battle
            // team, whose charIdx then locates the card in the card bag.
            idx = (byte)(pData.Get<byte>() - 1);
            charIdx = GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[idx];

            // カードバッグから該当のカード情報を取得
            charList.Add( GFunction.SocketGet_CharacterCard(pData, GFunction.GetCardBagOrder(charIdx), GFunction.GetCardBagIndex(charIdx))) ;
        }

		// 獲得アイテム情報
		byte itemNum = pData.Get<byte>();
		List<TCommItemData> getItems = new List<TCommItemData>();
        for (int i = 0; i < itemNum; i++)
        {
			// Each item is a kind byte, a rarity byte and two int parameters.
			TCommItemData tempItemData = new TCommItemData(true);
			tempItemData.itemKind = pData.Get<byte>();
			tempItemData.itemRarity = pData.Get<byte>();
			tempItemData.itemPraAy[0] = pData.Get<int>();
			tempItemData.itemPraAy[1] = pData.Get<int>();
			getItems.Add(tempItemData);
		}

		// The result data is handed to UI_BattleFinish before the win coroutine starts.
		UI_BattleFinish.BattleTeamMemberDataUpdate(charList);
		UI_BattleFinish.GetAllItemData(getItems);
        CoroutineManager.StartCoroutineEx(BattleSys.battleWin(), false);
	}
    
    
    
    /// <summary>
    /// 連結バトルで、負けたときの処理
    /// </summary>
    public static void getConnectBattleLose(byte res)
    {
        mIsConnectBattleFinish = true;

        // A nonzero result clears the wave change flag and plays the full lose sequence. A result
        // of 0 goes straight to the lose end.
        if (res != 0)
        {
            BattleSys.mIsChangeWave = false;
            CoroutineManager.StartCoroutineEx(BattleSys.battleLose(false, true), false);
        }else{
            CoroutineManager.StartCoroutineEx(BattleSys.battleLoseEnd(false,false), false);
        }
    }
    
    
    
    /// <summary>
    /// 攻撃バフのメンバー選択完了の通知
    /// </summary>
    public static void sendAttackBuff()
    {
        PacketData pData;

        // Set before the packet goes out, because checkAllPlayerGetAtkBuff returns false while
        // this flag is false, both below and when later replies arrive.
        mIsSendAtkBuff = true;
        // Example: at real time 100 with the timeout of 20 and no loss, the wait ends at 120. When
        // this client has already lost, the wave time is added on top.
        mWaitAtkBuffTime = GFunction.GetRealTimeTotalSecs() + ATK_BUFF_WAIT_TIMEOUT + (BattleSys.mIsLose ? BattleSys.getBattleWaveTime(true) : 0);
        MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(true);

        // パケット作成
        pData = new PacketData(true);
        // Layout: a count byte, then per hit enemy a 1-based enemy slot, a sign byte, the absolute
        // HP change and a buff list of four 16-bit values each.
        pData.Push<byte>((byte)mHitInfo.Count);
		foreach(KeyValuePair<ObscuredByte, TConnectBattleEnemyHit> dam in mHitInfo){
		    // Stands count the allies first. If MAX_PEOPLE_NUM were 3, stand 3 would be sent as
		    // slot 1, and getAttackBuff maps it back to 3.
		    pData.Push<byte>((byte)(dam.Value.stand - BattleConst.MAX_PEOPLE_NUM + 1));
		    // The sign is 0 for a decrease or no change and 1 for an increase. For example, -250
		    // is sent as sign 0 with 250, and +80 as sign 1 with 80.
		    pData.Push<byte>((int)dam.Value.hpChangeValue <= 0 ? (byte)0 : (byte)1);
			pData.Push<int>(System.Math.Abs((int)dam.Value.hpChangeValue));
		    pData.Push<byte>((byte)dam.Value.getBuff.Count);
		    for (int i = 0; i < dam.Value.getBuff.Count; i++)
		    {
		        pData.Push<ushort>((ushort)dam.Value.getBuff[i].buffID);
		        pData.Push<ushort>((ushort)dam.Value.getBuff[i].buffVal1);
		        pData.Push<ushort>((ushort)dam.Value.getBuff[i].buffVal2);
		        // buffTurn passes through short, so a negative turn count keeps its bit pattern;
		        // getAttackBuff reads it back as short.
		        pData.Push<ushort>((ushort)(short)dam.Value.getBuff[i].buffTurn);
		    }
		}
		pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.ENEMY_DAMAGE);
        // Waits for the ATK_BUFF reply; waitAtkBuffTimeout asks for the status if the deadline
        // passes.
        GData.mMFCSocket.StartWaitServer((byte)SOCKET_SENDTYPE.BATTLE, (byte)(BATTLE_RECVTYPE.ATK_BUFF));

        // 全員分来ているかどうか
        if (checkAllPlayerGetAtkBuff())
        {
            // If every other connected player's hits arrived before this send, the phase starts
            // immediately.
            showAtkBuff();
        }
	}
	
	
	
	/// <summary>
	/// 攻撃バフのメンバー選択完了の通知を受け取ったときの処理
	/// </summary>
	public static void getAttackBuff(PacketData pData)
	{
		uint playerID = pData.Get<uint>();
        TConnectBattlePlayer player;
        byte hpNum;
        byte sign;
        int hpVal;
		int buffNum;
		TConnectBattleEnemyHit hitInfo;
		
		// An unknown sender is logged and the rest of the packet is left unread.
		if (mPlayerInfo.ContainsKey(playerID))
		{
	        player = mPlayerInfo[playerID];
		}
		else
		{
			Debug.LogWarning("not found player!!" + playerID);
			return;
		}
		// The received hits replace any earlier list for that player; they are not added to it.
		player.isGetAtkBuff = true;
		player.enemyHitInfo = new List<TConnectBattleEnemyHit>();
		
		hpNum = pData.Get<byte>();
        for (int j = 0; j < hpNum; j++)
        {
			hitInfo = new TConnectBattleEnemyHit(true);
			// Slots arrive 1-based and are turned back into stands, the reverse of sendAttackBuff.
			hitInfo.stand = (byte)(pData.Get<byte>() - 1 + BattleConst.MAX_PEOPLE_NUM);
			sign = pData.Get<byte>();
			hpVal = pData.Get<int>();
        	// A sign of 0 restores a decrease: sign 0 with 250 gives -250.
        	hitInfo.hpChangeValue = (sign <= 0 ? 0-hpVal : hpVal);
	        buffNum = pData.Get<byte>();      // 付与したバフの数
	        for (int i = 0; i < buffNum; i++)
	        {
	            TBuffInfo buff = new TBuffInfo(true);
	            buff.buffID = pData.Get<ushort>();
	            buff.buffVal1 = pData.Get<ushort>();
	            buff.buffVal2 = pData.Get<ushort>();
	            buff.buffTurn = pData.Get<short>();
	            hitInfo.getBuff.Add(buff);
	        }

			player.enemyHitInfo.Add(hitInfo);
		}
		// Written back only after the whole list is built, then the completeness check runs.
		mPlayerInfo[playerID] = player;

		// 全員分来ているかどうか
		if (checkAllPlayerGetAtkBuff())
		{
			showAtkBuff();
		}
	}
	
	
	
	/// <summary>
	/// ターンエンドの通知
	/// </summary>
	public static void sendTurnEnd(bool isEnemy)
	{
		byte teamIdx;
		byte enemyNum;
		byte i;
		int j;
        TBuffInfo buff;

		// Repeat guard: an enemy-action owner is blocked only at 1 and any other client only at 2.
		// A client that sent as a non-owner and later becomes the owner can therefore send once
		// more, and checkNeedRandAct relies on this.
		if (BattleSys.mIsNeedRandAct)
		{
			if (mIsSendTurnEnd == 1)
			{
				return;
			}
		}
		else if (mIsSendTurnEnd == 2)
		{
			return;
		}

		MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(true);
		mIsSendTurnEnd = (byte)(BattleSys.mIsNeedRandAct ? 1 : 2);
		// Same deadline rule as in sendAttackBuff: now plus the timeout, plus the wave time after
		// this client has lost.
		mWaitTurnEndTime = GFunction.GetRealTimeTotalSecs() + TURN_END_WAIT_TIMEOUT + (BattleSys.mIsLose ? BattleSys.getBattleWaveTime(true) : 0);

		PacketData pData = new PacketData(true);
		// Layout: a leading 0 byte, the isEnemy flag, the wave, the total turn, the enemy count,
		// then per enemy a 1-based team index, current and max HP and its buff list.
		pData.Push<byte>(0);
        pData.Push<byte>(isEnemy == false ? (byte)0 : (byte)1);
		pData.Push<byte>((byte)BattleSys.nowWave);
        pData.Push<ushort>((ushort)BattleSys.totalTurnNum);

		// 敵の数
		enemyNum = 0;
		// Stands from MAX_PEOPLE_NUM up to ENEMY_MAX_PEOPLE are enemies. Dead ones count too, and
		// the second loop uses the same test, so the count matches the entries written.
		for (i = BattleConst.MAX_PEOPLE_NUM; i < BattleConst.ENEMY_MAX_PEOPLE; i++)
		{
			if (BattleSys.isCharExist(i) || BattleSys.isCharDead(i))
			{
				enemyNum++;
			}
		}
		pData.Push<byte>(enemyNum);

		// 敵の情報
		for (i = BattleConst.MAX_PEOPLE_NUM; i < BattleConst.ENEMY_MAX_PEOPLE; i++)
		{
			if (!BattleSys.isCharExist(i) && !BattleSys.isCharDead(i))
			{
				continue;
			}

			teamIdx = BattleSys.modelToTeamIdx( i );
			pData.Push<byte>((byte)(teamIdx + 1));
	        pData.Push<int>(BattleSys.EnemyTeam[teamIdx].Hp_Now);
	        pData.Push<int>(BattleSys.EnemyTeam[teamIdx].Hp_Max);
	        pData.Push<byte>((byte)BattleSys.EnemyTeam[teamIdx].BuffState.Count);
	        for (j = 0; j < BattleSys.EnemyTeam[teamIdx].BuffState.Count; j++)
	        {
	            buff = BattleSys.EnemyTeam[teamIdx].BuffState[j];
	            pData.Push<ushort>((ushort)buff.buffID);
	            pData.Push<ushort>((ushort)buff.buffVal1);
	            pData.Push<ushort>((ushort)buff.buffVal2);
	            // buffTurn is pushed as short here and as ushort in sendAttackBuff; both carry the
	            // same 16 bits.
	            pData.Push<short>((short)buff.buffTurn);
	        }
		}

		pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.ROUND_END);

		// Waits for the TURN_END reply; waitTurnEndTimeout resends a check if the deadline passes.
		GData.mMFCSocket.StartWaitServer((byte)SOCKET_SENDTYPE.BATTLE, (byte)(BATTLE_RECVTYPE.TURN_END));
	}
	
	
	
	/// <summary>
	/// ターンエンドの通知を受け取ったときの処理
	/// </summary>
	public static void getTurnEnd(PacketData pData)
	{

		byte    round      = 0;
        byte    wave       = 0;
        ushort  turn       = 0;

        int     teamIdx    = 0;
        byte    model      = 0;

        byte    turnCount  = 0;
        int     i          = 0;
            
        TBuffInfo tb;

		// After a win or a loss, no more rounds are applied; only the wait indicator is cleared.
		if (mIsConnectBattleFinish)
		{
			MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(false);
			return;
		}

		// The deadline is cleared before the repeat check, so a repeated packet still stops the
		// turn end timeout.
		mWaitTurnEndTime = 0;

		// 自分のデータ
        round      = pData.Get<byte>();
        wave       = pData.Get<byte>();
        turn       = pData.Get<ushort>();
        BattleSys.ShowBattleLog("Round" + round + ", Wave" + wave + ", Now" + BattleSys.mNowWave + ", Turn" + turn + ", Now" + BattleSys.mTotalTurnNum);
        // A turn end whose round, wave and turn all equal the last one is logged as a warning and
        // dropped before any HP or buff is touched.
        if (round == mLastGetRound && wave == mLastGetWave && turn == (ushort)mLastGetTurn)
        {
            BattleSys.ShowBattleLogWarning("Round" + round + ", Wave" + wave + ", Now" + BattleSys.mNowWave + ", Turn" + turn + ", Now" + BattleSys.mTotalTurnNum);
            return;
		}
        
        mLastGetRound = round;
        mLastGetWave  = wave ;
        mLastGetTurn  = turn ;

        // The received wave and turn overwrite the local counters.
        BattleSys.mNowWave = (byte)mLastGetWave;
        BattleSys.mTotalTurnNum = (byte)mLastGetTurn;

		// HP情報
        turnCount  = pData.Get<byte>();
        for (i = 0; i < turnCount; i++)
        {
            // Team indexes arrive 1-based. An out-of-range index still has both HP ints read,
            // which keeps the packet aligned.
            teamIdx = pData.Get<byte>() - 1;
            if (teamIdx < 0 || teamIdx >= BattleSys.EnemyTeam.Length)
            {
                pData.Get<int>();
                pData.Get<int>();
                continue;
            }
            BattleSys.EnemyTeam[teamIdx].Hp_Now = pData.Get<int>();
            BattleSys.EnemyTeam[teamIdx].Hp_Max = pData.Get<int>();
            model = (byte)(teamIdx + BattleConst.MAX_PEOPLE_NUM);
            // Status effects on the model are cleared here and shown again from the buff list
            // below.
            if (BattleSys.mMecaCtrlDic.ContainsKey(model))
            {
                BattleHit.closeAllStatusEffect(model);
            }
		}

		// Every buff list is replaced, not merged, so an enemy missing from the packet ends up
		// with no buffs.
		for (i = 0; i < BattleSys.EnemyTeam.Length; i++)
		{
			BattleSys.EnemyTeam[i].BuffState = new List<TBuffInfo>();
		}

		// バフ情報
        turnCount  = pData.Get<byte>();
        for (i = 0; i < turnCount; i++)
        {
            teamIdx = pData.Get<byte>() - 1;
			tb = new TBuffInfo(true);
			tb.buffID     = pData.Get<ushort>();
			tb.buffVal1   = pData.Get<ushort>();
			tb.buffVal2   = pData.Get<ushort>();
			tb.buffTurn   = pData.Get<short>();
			// All four buff fields are read before the range check, so a skipped entry keeps the
			// packet aligned. Buffs on enemies at 0 HP or below are dropped.
			if (teamIdx < 0 || teamIdx >= BattleSys.EnemyTeam.Length)
			{
				continue;
			}
			if (BattleSys.EnemyTeam[teamIdx].Hp_Now <= 0)
			{
				continue;
			}
			BattleSys.EnemyTeam[teamIdx].BuffState.Add(tb);
            model = (byte)(teamIdx + BattleConst.MAX_PEOPLE_NUM);
            // Only buff ids that isStatusBuffID accepts get a visible effect, and only on enemies
            // that have a model.
            if (BattleSys.isStatusBuffID(tb.buffID) && BattleSys.mMecaCtrlDic.ContainsKey(model))
            {
                BattleSys.mMecaCtrlDic[model].ShowStatusEffect(tb.buffID, true);
            }
		}
        
        // HP and buffs are applied before changeTurn runs, so its dead checks see the new values.
        CoroutineManager.StartCoroutineEx(changeTurn(), false);
	}
	
	
	
	/// <summary>
	/// エネミーのアクションモード変更を通知する
	/// </summary>
	public static void sendEnemyActMode(byte stand, byte actTime, ushort actMode)
	{

		PacketData pData = new PacketData(true);
		// The stand is sent as a 1-based enemy slot; getEnemyActMode reverses this.
		pData.Push<byte>((byte)(stand - BattleConst.MAX_PEOPLE_NUM + 1));
        pData.Push<byte>(actTime);
        pData.Push<ushort>(actMode);
		
		pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.ENEMY_ACTION_MODE);
	}
	
	
	
	/// <summary>
	/// エネミーのアクションモード変更を受け取る
	/// </summary>
	public static void getEnemyActMode(PacketData pData)
	{
		byte stand;
		byte actTime;
		ushort actMode;
	
		// Applied only when OneWhoFirstRound is 1 and this client has sent no turn end yet;
		// otherwise the packet is ignored unread.
		if ((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound != 1)
		{
			return;
		}

		if (mIsSendTurnEnd != 0)
		{
			return;
		}

		stand = (byte)(pData.Get<byte>() - 1 + BattleConst.MAX_PEOPLE_NUM);
        actTime = pData.Get<byte>();
		actMode = pData.Get<ushort>();
		
		// Runs the action now or queues it behind the enemy's current skill.
		enemyWaitAction(stand, new TEnemyAction(){actTime = actTime, actMode = actMode});
	}
	
	
	
	/// <summary>
	/// 味方チームの全滅を通知する
	/// </summary>
	public static void sendMyTeamGameOver()
	{
		// Set before sending, so isAllPlayerLose and the turn end deadlines treat this client as
		// lost.
		BattleSys.mIsLose = true;
		
		PacketData pData = new PacketData(true);

		pData.Push<byte>(0);		// 敗北したチームのインデックス(今は未使用)
		
		pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.GAME_OVER);

		GData.mMFCSocket.StartWaitServer((byte)SOCKET_SENDTYPE.BATTLE, (byte)(BATTLE_RECVTYPE.GAME_OVER));
	}
	
	
	
	/// <summary>
	/// メンバー全滅の通知を受け取ったときの処理
	/// </summary>
	public static void getMemberGameOver(uint playerID, int needRandActID)
	{
        TConnectBattlePlayer player;
        
		if (mPlayerInfo.ContainsKey(playerID))
		{
	        player = mPlayerInfo[playerID];
	        player.isLose = true;
			mPlayerInfo[playerID] = player;

	        if (UISingleton<UI_Battle>.ExistAndVisible)
	        {
	            // システムログ表示(○○さんは全滅しました)
	            string text = string.Format( GFunction.GetCommStr(111004), player.playerName );

				MonoSingleton<UI_Battle>.Inst.UIport_SystemLabel(text, BattleConst.WORD_SHOW_TIME);        	
	        }
		}
		
		// Runs even for unknown players, so ownership of enemy actions can still move.
		checkNeedRandAct(needRandActID);
	}
	
	
	
	/// <summary>
	/// アイテム使用リクエストを送る
	/// </summary>
	public static void sendUseItem()
	{
		PacketData pData; 
		
		byte[] useItem = BattleSys.getUseItem().ToArray();
		
		// Unlike the other sends, this one builds PacketData without the true argument and waits
		// on mSODSocket, passing the packet along.
		pData = new PacketData(); 

		// バトルSN
		pData.Push<uint>(BattleSys.battleSN);

		// 使用アイテム情報作成
		pData.Push<byte>((byte)useItem.Length);	// 使用アイテムの数
		for (int i = 0; i < useItem.Length; i++)
		{
			// Bag indexes are sent 1-based. Each is followed by its remaining count, cut down to a
			// byte.
			pData.Push<byte>((byte)(useItem[i]+1));
			pData.Push<byte>((byte)BattleSys.mBattleItemBag[useItem[i]].ItemCount);	// 残り使用回数
		}

		// 送信
		pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.ITEM_USE);
		GData.mSODSocket.StartWaitServer((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.ITEM_USE, pData);
	}
	
	
	
	/// <summary>
	/// 「ウェーブ」「ターン」を送る
	/// </summary>
	private static void sendCheckTurnEnd(byte waveNum, ushort turnNum)
	{
		// Sent by waitTurnEndTimeout with the current wave and total turn.
		PacketData pData = new PacketData(true);
        pData.Push<byte>(waveNum);
        pData.Push<ushort>(turnNum);

		pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.CHECK_TURN_END);
	}
	
	
	
    /// <summary>
    /// バトル開始同期
    /// </summary>
    public static void sendBattleSyncStart()
    {
        PacketData pData;

		// Touch stays closed and the wait indicator stays visible until getBattleSyncStart opens
		// them again.
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(false);
		MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(true);
        mWaitBattleStartTime = GFunction.GetRealTimeTotalSecs() + BATTLE_START_WAIT_TIMEOUT;

        pData = new PacketData(true);
	    pData.Push<byte>(0);
        pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.BATTLE_SYNC_START);

        // バトル開始同期待受
        GData.mMFCSocket.StartWaitServer((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_RECVTYPE.BATTLE_SYNC_START);
    }
    


    /// <summary>
    /// バトル開始同期を受け取ったとき
    /// </summary>
    public static void getBattleSyncStart()
    {
        // A deadline of 0 means the sync was already handled. This stops a late reply after a
        // timeout or disconnect from continuing the battle start twice.
        if (mWaitBattleStartTime == 0)
        {
            return;
        }
        mWaitBattleStartTime = 0;

        MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(false);

        MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(true);

        BattleSys.BattleStartContinue();
    }
    
    
    
	/// <summary>
	/// 攻撃バフのメンバー選択状況確認依頼を送る
	/// </summary>
	private static void sendCheckAtkBuff()
	{
		PacketData pData;
		
		// 依頼文作成
		pData = new PacketData(true); 
		pData.Push<byte>(0);
			
		// 送信
		pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.CHECK_ATTACK_BUFF);
	}
	
	

	/// <summary>
	/// 攻撃バフのメンバー選択状況確認を受け取った処理
	/// </summary>
	public static void getCheckAtkBuff(PacketData pData)
	{
        byte              playerCount;      // 戦闘人数
        uint              playerID;
        TConnectBattlePlayer player;        // プレイヤー情報(加工前)

        byte              hitCount;
        byte              sign;
        int               hpVal;            // ダメージ量

        Dictionary<ObscuredUInt, TConnectBattlePlayer> playerInfoTmp;
		List<TConnectBattleEnemyHit> bufftmp;
		
        mWaitAtkBuffTime = 0;
        // A copy of all known players; each player named in the reply is removed from it, so what
        // remains are the players the reply left out.
        playerInfoTmp = new Dictionary<ObscuredUInt, TConnectBattlePlayer>(mPlayerInfo);
        playerCount = pData.Get<byte>();
		
        for (int i = 0; i < playerCount; i++)
        {
            playerID = pData.Get<uint>();
            hitCount = pData.Get<byte>();
            bufftmp = new List<TConnectBattleEnemyHit>();
            // Hits here carry no buff list. Every entry is read, including those for players that
            // are skipped, so the packet stays aligned.
            for (int k = 0; k < hitCount; k++)
            {
				TConnectBattleEnemyHit tb = new TConnectBattleEnemyHit(true);
				tb.stand = (byte)(pData.Get<byte>() - 1 + BattleConst.MAX_PEOPLE_NUM);
                sign = pData.Get<byte>();
                hpVal = pData.Get<int>();
                tb.hpChangeValue = (sign <= 0 ? 0-hpVal : hpVal);
				bufftmp.Add(tb);
            }

            // 自分とロストしているプレイヤー、受け取り済みのプレイヤーは更新しない
            if (playerID != GData.mPlayerLoginInfo.playerID
                && mPlayerInfo.ContainsKey(playerID)
                && mPlayerInfo[playerID].isGetAtkBuff == false)
            {
                player = mPlayerInfo[playerID];
                player.isGetAtkBuff = true;
                player.enemyHitInfo = new List<TConnectBattleEnemyHit>(bufftmp);
                mPlayerInfo[playerID] = player;
            }

            // Removal happens for every listed id, including this client and players already
            // received.
            if (playerInfoTmp.ContainsKey(playerID))
            {
                playerInfoTmp.Remove(playerID);
            }
        }

        // 確認結果に含まれなかったプレイヤーは被弾なしで受け取り済みとする
        foreach (KeyValuePair<ObscuredUInt, TConnectBattlePlayer> item in playerInfoTmp)
        {
            // Players left out of the reply are marked received with no hits. Players that were
            // already received keep their hits.
            if (item.Value.isGetAtkBuff)
            {
                continue;
            }
            player = item.Value;
            player.isGetAtkBuff = true;
            player.enemyHitInfo = new List<TConnectBattleEnemyHit>();
            mPlayerInfo[item.Key] = player;
        }

        // データチェックも終わったので攻撃バフフェーズへ移行
        showAtkBuff();
	}


	/// <summary>
	/// チャット送信
	/// </summary>
	public static void sendBattleChat(ushort chatID)
	{
		// Cooldown: nothing is sent until mLastChatTime returns to 0.
		if (mLastChatTime > 0)
		{
			return;
		}
		if (!UISingleton<UI_Battle>.ExistAndVisible)
		{
			return;
		}
		
		PacketData pData = new PacketData(true);
        pData.Push<ushort>(chatID);
		pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.BATTLE_CHAT);

		// Example: a message sent at 50 seconds stores 53.
		mLastChatTime = GFunction.GetRealTimeTotalSecs() + CHAT_CD_TIME;
		
		// This client's own message is shown locally right away, with its role name and
		// mColorKind.
		MonoSingleton<UI_Battle>.Inst.UIport_ShowChatMsg( GData.mRoleData.roleName , mColorKind , chatID );
	}
	
	
	
	/// <summary>
	/// チャット受信
	/// </summary>
	public static void getBattleChat(uint playerID, ushort chatID)
	{
		if (!UISingleton<UI_Battle>.ExistAndVisible)
		{
			return;
		}
		// Chat from an unknown player is dropped, because its name and color come from
		// mPlayerInfo.
		if (!mPlayerInfo.ContainsKey(playerID))
		{
			return;
		}

		MonoSingleton<UI_Battle>.Inst.UIport_ShowChatMsg(mPlayerInfo[playerID].playerName, mPlayerInfo[playerID].colorKind, chatID);
	}
	
	
	
	/// <summary>
	/// 選択リクエストを送りアイコンを選択する
	/// </summary>
	public static void sendConnectLock(byte standIdx)
	{
		PacketData pData;
		
		pData = new PacketData(true); 
		pData.Push<byte>(standIdx);
		pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.ON_CONNECT_LOCK);
	}
	
	
	
	/// <summary>
	/// 選択リクエストを受け取りアイコンを選択する
	/// </summary>
	public static void getConnectLock(uint playerID, byte standIdx)
	{
        if (UISingleton<UI_Battle>.ExistAndVisible)
        {
			// The lock colour comes from the sender's mPlayerInfo entry, so locks from unknown
			// players are dropped.
			if (!mPlayerInfo.ContainsKey(playerID))
			{
				return;
			}
			MonoSingleton<UI_Battle>.Inst.UIport_ConnectLock(mPlayerInfo[playerID].colorKind, standIdx);
        }
	}
	
	
	
	/// <summary>
	/// 【処理】アニメーション変更関数
	/// 【機能】
	/// ・通信バトルにてターンエンド受け取り後に、
	/// 　敵の当たり判定と死亡した敵のアニメーションを切り替え、次のラウンドへ進める
	/// </summary>
	private static IEnumerator changeTurn()
	{
        byte i;

		// Living enemies get their colliders back. Enemies dead at this point lose them, and
		// switch to Down if they were in Ready, Weak or Defense.
		for (i = BattleConst.MAX_PEOPLE_NUM; i < BattleConst.ENEMY_MAX_PEOPLE; i++)
        {
            if (BattleSys.isCharExist(i))
            {
                BattleSys.mMecaCtrlDic[i].boxColliderSwitch = true;
            }

			if (BattleSys.isCharDead(i))
            {
				// デバフで死んだケース
                BattleSys.mMecaCtrlDic[i].boxColliderSwitch = false;
                if (BattleSys.mMecaCtrlDic[i].CurrentPlaySkill == ESkillAnimation.Ready ||
                    BattleSys.mMecaCtrlDic[i].CurrentPlaySkill == ESkillAnimation.Weak ||
                    BattleSys.mMecaCtrlDic[i].CurrentPlaySkill == ESkillAnimation.Defense)
                {
                    BattleSys.mMecaCtrlDic[i].Play(ESkillAnimation.Down);
                }
            }
        }

        MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(false);

        // Waits until the battle UI leaves StartPrepare before deciding how the round ends.
        while (MonoSingleton<UI_Battle>.Inst.BattleState == UI_Battle.BattleControlState.StartPrepare)
        {
            yield return null;
        }

        // isAllPlayerLose is true only when this client has lost as well, so this branch ends the
        // coroutine without a new round.
        if (ConnectBattle.isAllPlayerLose())
        {
            if (BattleSys.mIsLose)
            {
                yield break;
            }
            BattleSys.mIsChangeWave = false;
            yield return BattleSys.battleLose(BattleSys.winKind == 7 && !(BattleSys.nowWave < BattleSys.maxWave), false);
            yield break;
        }

        // isNoMember(true) ends the wave instead of starting a new round.
        if (BattleSys.isNoMember(true))
        {
            BattleSys.mIsChangeWave = false;
            yield return BattleSys.waveEnd();
            yield break;
        }

        if (BattleSys.battleMode == EBattle.Connect)
        {
            // In Connect mode the flag is 1 only when the last received round is 0, for example at
            // the first round; otherwise OneWhoFirstRound decides it.
            MonoSingleton<UI_Battle>.Inst.UIport_SetRoundStart(ConnectBattle.mLastGetRound == 0 ? 1 : 0);   //本来ラウンド表記は1から表示
        }
        else
        {
            MonoSingleton<UI_Battle>.Inst.UIport_SetRoundStart(MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound == 0 ? 1 : 0);   //本来ラウンド表記は1から表示
        }
	}
	
	
	
	/// <summary>
	/// 被弾したHPを加算する
	/// </summary>
	public static void addHitHp(byte stand, int value)
	{
		TConnectBattleEnemyHit hit;

		// Only enemy stands are recorded; ally stands below MAX_PEOPLE_NUM are ignored.
		if (stand < BattleConst.MAX_PEOPLE_NUM)
		{
			return;
		}

		// Changes add up per stand until showAtkBuffFunc replaces the dictionary. For example,
		// -100 then -50 gives -150.
		if (mHitInfo.ContainsKey(stand))
		{
			hit = mHitInfo[stand];
			hit.hpChangeValue = hit.hpChangeValue + value;
			mHitInfo[stand] = hit;
		}
		else
		{
			hit = new TConnectBattleEnemyHit(true);
			hit.stand = stand;
			hit.hpChangeValue = value;
			mHitInfo.Add(stand, hit);
		}
	}
	
	
	
	/// <summary>
	/// 付与したバフを追加する(同じバフは上書き)
	/// </summary>
	public static void addHitBuff(byte stand, TBuffInfo buff)
	{
		TConnectBattleEnemyHit hit;

		if (stand < BattleConst.MAX_PEOPLE_NUM)
		{
			return;
		}

		if (mHitInfo.ContainsKey(stand))
		{
			hit = mHitInfo[stand];
			// A buff with the same id replaces the older one, so each stand keeps at most one
			// entry per buff id.
			hit.getBuff.RemoveAll(x => x.buffID == buff.buffID);
			hit.getBuff.Add(buff);
			mHitInfo[stand] = hit;
		}
		else
		{
			hit = new TConnectBattleEnemyHit(true);
			hit.stand = stand;
			hit.getBuff.Add(buff);
			mHitInfo.Add(stand, hit);
		}
	}
	
	
	
	/// <summary>
	/// 敵の行動を自分が担当するかどうかの確認
	/// </summary>
	public static void checkNeedRandAct(int needRandActID)
	{
		// needRandActID names the player who now runs enemy actions; every other client returns
		// here.
		if (GData.mPlayerLoginInfo.playerID != needRandActID)
		{
			return;
		}

		setNeedRandAct();

		if (BattleSys.battleMode != EBattle.Connect)
		{
			return;
		}
		// If this client already sent its turn end as a non-owner (state 2), it sends again as
		// owner, which sendTurnEnd allows because owners are blocked only at 1.
		if (mIsSendTurnEnd != 2)
		{
			return;
		}

		BattleSys.ShowBattleLog("checkNeedRandAct");
		sendTurnEnd((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound == 1);
	}
	
	
	
	/// <summary>
	/// 敵の行動を自分が担当する設定
	/// </summary>
	private static void setNeedRandAct()
	{
		byte i;
		AI ai;

		BattleSys.mIsNeedRandAct = true;

		// Every enemy stand that has a model is switched to AI mode 1, using the AI id from its
		// battle info.
		for (i = BattleConst.MAX_PEOPLE_NUM; i < BattleConst.ENEMY_MAX_PEOPLE; i++)
		{
			if (!BattleSys.mMecaCtrlDic.ContainsKey(i))
			{
				continue;
			}

			ai = BattleSys.mMecaCtrlDic[i].modAI;
			ai.setAIMode(1, (ushort)BattleSys.mCharBattleInfo[BattleSys.modelToInfoIdx(i)].aiID);

			// AI timers are reset only for living enemies, and only when OneWhoFirstRound is 1.
			if ((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound == 1 && BattleSys.isCharExist(i))
			{
				ai.resetTime();
			}
		}
	}
	
	
	
	/// <summary>
	/// 敵の行動を実行する(実行できない場合はキューに入れる)
	/// </summary>
	private static void enemyWaitAction(byte stand, TEnemyAction act)
	{
		byte teamIdx = BattleSys.modelToTeamIdx(stand);
		byte infoIdx = BattleSys.modelToInfoIdx(stand);

		// An action waits if the enemy is busy with a three-attack, fatal or special skill. It
		// also waits while earlier actions are still queued, which keeps actions in arrival order;
		// enemyDoNextAction plays them one at a time.
		if (BattleSys.mCharBattleInfo[infoIdx].isOnThreeAtk
			|| BattleSys.mCharBattleInfo[infoIdx].isOnFatalSkill
			|| BattleSys.mCharBattleInfo[infoIdx].isOnSpecialSkill
			|| mEnemyActionQueue[teamIdx].Count > 0)
		{
			mEnemyActionQueue[teamIdx].Enqueue(act);
		}
		else
		{
			BattleSys.mMecaCtrlDic[stand].modAI.doAction(act.actMode);
		}
	}
	
	
	
	/// <summary>
	/// キューに入っている敵の次の行動を実行する
	/// </summary>
	public static void enemyDoNextAction(byte stand)
	{
		byte teamIdx = BattleSys.modelToTeamIdx(stand);

		// An empty queue does nothing; otherwise exactly one action is taken per call.
		if (mEnemyActionQueue[teamIdx].Count <= 0)
		{
			return;
		}

		TEnemyAction act = mEnemyActionQueue[teamIdx].Dequeue();
		BattleSys.mMecaCtrlDic[stand].modAI.doAction(act.actMode);
	}
	
	
	
	/// <summary>
	/// プレイヤー情報の取得
	/// </summary>
	public static TConnectBattlePlayer getPlayerInfo(uint playerID)
	{
		if (mPlayerInfo.ContainsKey(playerID))
		{
			return mPlayerInfo[playerID];
		}
		// An unknown id gets a freshly constructed default player, not null.
		return new TConnectBattlePlayer(true);
	}
	
	
	
	// Reset-----------------------------------------------------------------
	public static void setConnectBattleOut(){
        // Battle mode goes to Off, this client takes over enemy actions, and the pending wait is
        // resolved locally. The checks run in this order: battle start, attack buffs, turn end,
        // then an already lost battle.
        BattleSys.mBattleMode = (int)EBattle.Off;
        mIsSendAtkBuff = false;
        
        if (UISingleton<UI_Battle>.ExistAndVisible)
        {
            MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(true);
            MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(false);
	        MonoSingleton<UI_Battle>.Inst.UIport_SystemLabel( GFunction.GetCommStr(111014), BattleConst.WORD_SHOW_TIME);
		}

        setNeedRandAct();

        if (mWaitBattleStartTime > 0)
        {           
            // Clears the deadline and continues the battle start as if the sync had arrived.
            getBattleSyncStart();
        }else if (mWaitAtkBuffTime > 0)
        {
            // Treats every player as received and starts the attack buff phase without waiting.
            setAtkBuffAllGet();
        }else if (mWaitTurnEndTime > 0)
        {
            mWaitTurnEndTime = 0;
            CoroutineManager.StartCoroutineEx(changeTurn(), false);
        }else if (BattleSys.mIsLose)
        {
            // The same last-wave test as in changeTurn: true only for winKind 7 once nowWave has
            // reached maxWave.
            bool isLastWave = BattleSys.winKind == 7 && BattleSys.nowWave >= BattleSys.maxWave;
            CoroutineManager.StartCoroutineEx(BattleSys.battleLoseEnd(isLastWave, false), false);
        }
	}
	
	
	
	
    /// <summary>
    /// 連結バトル終了処理(戦闘後画面へ移行)
    /// </summary>
    public static void connectBattleReturn(bool isWin, bool isConnectOut)
    {
        // 処理順に注意
        if (isWin)
        {
            if (isConnectOut)
            {
                // When a won battle ends by disconnection, the finish screen is filled directly
                // with the exp from getConnectBattleWin; otherwise the ranking screen opens.
                MonoSingleton<UI_BattleFinish>.Inst.Value_SetBattleFinishData(BattleSys.teamIdx, mCharExp, mPlayerExp, 1, 3);
            }
            else
            {
                MonoSingleton<UI_TeamFightRanking>.Inst.openTeamFightRanking(isWin);
            }
        }
        else
        {
            // On a loss, the battle UI is destroyed before anything else opens.
            MonoSingleton<UI_Battle>.DestroyInst();

            if (isConnectOut)
            {
            	returnHome(isConnectOut);
            }
            else
            {
                MonoSingleton<UI_TeamFightRanking>.Inst.openTeamFightRanking(isWin);
            }
        }
    }
    
    
    /// <summary>
    /// ホームへ戻る
    /// </summary>
    public static void returnHome(bool isConnectOut)
    {
        PacketData pData;
        if (MonoSingleton<UI_CharacterInfomationMini>.IsExist)
        {
            UISingleton<UI_CharacterInfomationMini>.CloseAndDestroy();
        }

        // A normal return goes back through the waiting screen with no packet; only a dropped
        // connection sends LEAVE_CONNECT_BATTLE.
        if (isConnectOut == false)
        {
			UI_TeamFightWaiting.connectBattleReturn();
			return;
        }

        // No leave request is sent while another server wait is running.
        if (GFunction.IsWaitServer())
        {
            return;
        }

        pData = new PacketData(true);
        pData.Push<byte>(0);
        pData.SendMsg((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.LEAVE_CONNECT_BATTLE);
        GData.mMFCSocket.StartWaitServer((byte)SOCKET_SENDTYPE.BATTLE, (byte)BATTLE_SENDTYPE.LEAVE_CONNECT_BATTLE, pData);
    }
	
	public static IEnumerator LoadBattleStart()
	{
		if(UISingleton<UI_MainBottom>.ExistAndVisible)
		{
			MonoSingleton<UI_MainBottom>.Inst.ScreenLock(true);
		}
		
		if(UISingleton<UI_MainTop>.ExistAndVisible)
		{
			// The do-while waits at least one frame, then keeps waiting while the top UI's AP
			// action runs.
			do
			{
				yield return null;
			} while(MonoSingleton<UI_MainTop>.Inst.isAPAction);
		}
		
		// closeMain is called whether or not the bottom UI was visible above.
		MonoSingleton<UI_MainBottom>.Inst.closeMain();
		yield return BattleSys.LoadBattle(false);
	}

    /// <summary>
    /// どのプレイヤーも死んでたらtrue
    /// </summary>
    /// <returns></returns>
    private static bool isAllPlayerLose()
    {
        Dictionary<ObscuredUInt, TConnectBattlePlayer> info;
		
		// False whenever this client itself has not lost, whatever the other players' state.
		if(BattleSys.mIsLose == false)
		{
			return false;
		}
		
        // foreach中にmPlayerInfoを変更しないように一時的に別の変数へ逃がす
        info = new Dictionary<ObscuredUInt, TConnectBattlePlayer>(mPlayerInfo);

        foreach (KeyValuePair<ObscuredUInt, TConnectBattlePlayer> item in info)
        {
            // Disconnected players are skipped, so a dictionary with no connected players counts
            // as all lost.
            if (item.Value.isConnect == false)
            {
                continue;
            }

            if (item.Value.isLose == false)
            {
                return false;
            }
        }

        return true;
    }
    
    
    /// <summary>
    /// 攻撃バフ受け取りフラグをリセット
    /// </summary>
    public static void resetPlayerAtkBuff()
    {
        Dictionary<ObscuredUInt, TConnectBattlePlayer> info;
        TConnectBattlePlayer player;
        
        // foreach中にmPlayerInfoを変更しないように一時的に別の変数へ逃がす
        info = new Dictionary<ObscuredUInt, TConnectBattlePlayer>(mPlayerInfo);

        // Clears the received flag and the hits for every player, connected or not.
        foreach (KeyValuePair<ObscuredUInt, TConnectBattlePlayer> item in info)
        {
            player = item.Value;
            player.isGetAtkBuff = false;
            player.enemyHitInfo = new List<TConnectBattleEnemyHit>();
            mPlayerInfo[item.Key] = player;
        }
    }

	/// <summary>
	/// 攻撃バフのメンバー選択が終わったプレイヤーの情報が揃ったかどうか
	/// </summary>
    private static bool checkAllPlayerGetAtkBuff()
    {
        Dictionary<ObscuredUInt, TConnectBattlePlayer> info;
        TConnectBattlePlayer me;

        // Until this client has sent its own hits, replies from others are only stored.
        if (mIsSendAtkBuff == false)
        {
            // 送っていない状態では来ていても命令フェーズへ移行させない
            return false;
        }
        
        // foreach中にmPlayerInfoを変更しないように一時的に別の変数へ逃がす
        info = new Dictionary<ObscuredUInt, TConnectBattlePlayer>(mPlayerInfo);

        // Returns true when every connected player is marked received, and also when no player is
        // connected.
        foreach (KeyValuePair<ObscuredUInt, TConnectBattlePlayer> item in info)
        {
            // ロストしてるプレイヤーはチェックしない
            if (item.Value.isConnect == false)
            {
                continue;
            }
            
            me = item.Value;
            if (me.isGetAtkBuff == false)
            {
                return false;
            }
        }

        return true;
        
    }

	/// <summary>
	/// 攻撃バフの演出前の準備
	/// </summary>
    private static void showAtkBuff()
    {
        BattleSys.ShowBattleLog("showAtkBuff");
		// The phase runs as a coroutine, so callers return at once.
		CoroutineManager.StartCoroutineEx(showAtkBuffFunc(), false);
    }

	/// <summary>
	/// 攻撃バフの演出
	/// </summary>
	private static IEnumerator showAtkBuffFunc()
	{
        int i;
        int j;

        Dictionary<ObscuredUInt, TConnectBattlePlayer> playerInfoTmp;
        TConnectBattlePlayer player;

        ObscuredByte       stand;       // キャラクターモデル

        MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(true);
        // Waits for the cut-in; UI_Procatalog clears AP_SkillCutIn after CUT_IN_TIME.
        MonoSingleton<UI_Procatalog>.Inst.ShowSkillCutIn(MonoSingleton<UI_Battle>.Inst.BattleStageData.battleBgType);
        do
        {
            yield return null;
        } while (MonoSingleton<UI_Procatalog>.Inst.AP_SkillCutIn);
        // The default start animation runs alongside the hit effects below.
        CoroutineManager.StartCoroutineEx(BattleSys.BattleStartDefaultAnim(), false);

        playerInfoTmp = new Dictionary<ObscuredUInt, TConnectBattlePlayer>(mPlayerInfo);
        foreach (KeyValuePair<ObscuredUInt, TConnectBattlePlayer> item in playerInfoTmp)
        {
            player = item.Value;
            for (i = 0; i < player.enemyHitInfo.Count; i++)
            {
                stand = player.enemyHitInfo[i].stand;
                // モデル作成時に作られていないものは無視
				if (!BattleSys.mMecaCtrlDic.ContainsKey(stand))
				{
					continue;
				}
                for (j = 0; j < player.enemyHitInfo[i].getBuff.Count; j++)
                {
                    // One effect call per buff, carrying the player's HP change each time, so a
                    // hit without buffs shows nothing here.
                    BattleSys.mMecaCtrlDic[stand].effectDamageAndStatus(player.playerID, (int)player.enemyHitInfo[i].hpChangeValue, player.enemyHitInfo[i].getBuff[j].buffID);
                }
            }
        }

        // Waits one second, then keeps waiting while the first recorded hit enemy still plays the
        // damaged animation. With no recorded hits, that check is skipped.
        yield return new WaitForSeconds(1);
        do
        {
            yield return null;
        } while (ConnectBattle.mHitInfo.Count > 0 && BattleSys.mMecaCtrlDic[ConnectBattle.mHitInfo.First().Key].CheckAnimationName( AniData.SKILL_ANI_DAMAGED ));

        // Enemies whose dead animation is playing are passed to StandModel.
        for (i = 0; i < BattleConst.ENEMY_MAX_PEOPLE; i++)
        {
            // Only the stands that hold a model, as in the loop above.
            if (BattleSys.mMecaCtrlDic.ContainsKey((ObscuredByte)i) && BattleSys.mMecaCtrlDic[(ObscuredByte)i].CheckAnimationName(AniData.SKILL_ANI_DEAD) == true)
            {
                BattleSys.StandModel(ref BattleSys.mMecaCtrlDic[(ObscuredByte)i].rootObj);
            }
        }

        // Hit totals and player flags are cleared before sendTurnEnd, so the next round starts
        // from empty totals.
        mHitInfo = new Dictionary<ObscuredByte, TConnectBattleEnemyHit>();
        resetPlayerAtkBuff();

        // Both flags drop before the turn end goes out, so a disconnect after this point no longer
        // waits on attack buffs.
        mIsSendAtkBuff = false;
        mIsAtkBuffPhase = false;
        MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(false);

        sendTurnEnd(false);
    }
    
    
    /// <summary>
    /// The action of an enemy slot has been acknowledged, so nothing waits on it any more.
    /// </summary>
    public static void RecvReceipt(int enemyIdx)
    {
        // List.Remove drops only the first matching slot and does nothing if the slot is absent.
        mRecvId.Remove(enemyIdx);
    }

    public static void waitAtkBuffTimeout()
    {
        BattleSys.ShowBattleLogWarning("WAIT TIMEOUT ATK BUFF");

        // Moves the deadline out by the plain timeout, without wave time, and asks for the status;
        // getCheckAtkBuff then fills in the missing players.
        mWaitAtkBuffTime = GFunction.GetRealTimeTotalSecs() + ATK_BUFF_WAIT_TIMEOUT;
        sendCheckAtkBuff();
    }
    
	/// <summary>
	/// RECVタイムアウト(ダメージ未送信？)
	/// </summary>
    private static void setAtkBuffAllGet()
    {
        Dictionary<ObscuredUInt, TConnectBattlePlayer> info;
        TConnectBattlePlayer player;

        // Marks every player, connected or not, as received while keeping any hits already stored,
        // then starts the phase.
        mWaitAtkBuffTime = 0;
        
        // foreach中にmPlayerInfoを変更しないように一時的に別の変数へ逃がす
        info = new Dictionary<ObscuredUInt, TConnectBattlePlayer>(mPlayerInfo);
        foreach (KeyValuePair<ObscuredUInt, TConnectBattlePlayer> item in info)
        {
            player = item.Value;
            player.isGetAtkBuff = true;
            mPlayerInfo[item.Key] = player;
		}

        showAtkBuff();
    }


    public static void waitTurnEndTimeout()
	{
        BattleSys.ShowBattleLogWarning("WAIT TIMEOUT TURN END");

        // Moves the deadline out again and asks for the current wave and turn, so a lost turn end
        // can be requested repeatedly.
        mWaitTurnEndTime = GFunction.GetRealTimeTotalSecs() + TURN_END_WAIT_TIMEOUT;
        sendCheckTurnEnd((byte)BattleSys.nowWave, (ushort)BattleSys.totalTurnNum);
    }

    public static void waitBattleSyncStartTimeout()
    {
        BattleSys.ShowBattleLogWarning("WAIT TIMEOUT BATTLE START SYNC");
        // On timeout, the battle continues as if the sync had arrived.
        getBattleSyncStart();
	}
	
    /// <summary>
    /// 味方が全滅したときの処理
    /// </summary>
    public static void afterMyTeamDead()
    {
		// This client stops running enemy actions once its own team is wiped.
		BattleSys.mIsNeedRandAct = false;
        BattleSys.AllDashBack();
        MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(true);

        // When OneWhoFirstRound is not 0, an enemy-side turn end is sent straight away. Otherwise
        // this client's hits are sent first if they have not been.
        if ((int)MonoSingleton<UI_Battle>.Inst.OneWhoFirstRound != 0)
        {
            sendTurnEnd(true);
        }else{
            if (mIsSendAtkBuff == false)
            {
				sendAttackBuff();
            }

	        if (mIsAtkBuffPhase == true)
	        {
	            // A turn end is sent here only if none has been sent in this round.
	            if (mIsSendTurnEnd == 0)
	            {
					sendTurnEnd(false);
	            }
	        }
        }
    }
    
	/// <summary>
	/// Win時の終了待ち
	/// </summary>
	public static void waitForWin()
	{
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(false);
		MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(true);
		// Only the enemy-action owner reports the battle end; the others just lock input and wait.
		if (BattleSys.isNeedRandAct)
		{
            BattleSys.sendConnectBattleEnd(true);
		}
	}

	/// <summary>
	/// Lose時の終了待ち
	/// </summary>
	public static void waitForLose()
	{
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(false);
        MonoSingleton<UI_Battle>.Inst.UIport_SystemWaitTime(true);
        if (BattleSys.isNeedRandAct)
        {
            BattleSys.sendConnectBattleEnd(false);
        }
	}
}

/// <summary> Main kind of the connected battle messages. </summary>
public enum SOCKET_SENDTYPE : byte
{
	BATTLE = 120
}

/// <summary> Sub kinds this client sends; ITEM_USE goes to the game server, the rest to MFC. </summary>
public enum BATTLE_SENDTYPE : byte
{
	/// <summary>
	/// These are the sub kinds on the wire, so both sides must use the same values.
	/// </summary>
	CHECK_TURN_END = 17,
	ENEMY_ACTION_MODE = 20,
	GAME_OVER = 21,
	ITEM_USE = 23,
	ROUND_END = 24,
	ENEMY_DAMAGE = 25,
	BATTLE_SYNC_START = 26,
	CHECK_ATTACK_BUFF = 27,
	BATTLE_CHAT = 33,
	LEAVE_CONNECT_BATTLE = 34,
	ON_CONNECT_LOCK = 35
}

/// <summary> Sub kinds of the MFC replies waited for (MFCProtocol.NetMsg_120_*). </summary>
public enum BATTLE_RECVTYPE : byte
{
	/// <summary>
	/// GAME_OVER and BATTLE_SYNC_START use the same values as their send kinds; ATK_BUFF and
	/// TURN_END differ from ENEMY_DAMAGE and ROUND_END, whose replies they are.
	/// </summary>
	ATK_BUFF = 16,
	TURN_END = 18,
	GAME_OVER = 21,
	BATTLE_SYNC_START = 26
}

/// <summary> Animation names as MecanimController.CheckAnimationName takes them. </summary>
public static class AniData
{
	public const string SKILL_ANI_DAMAGED = "Hit";
	public const string SKILL_ANI_DEAD = BattleConst.ANI_DEAD;
}

/// <summary>
/// The cut-in played before the attack buffs of a connected battle are shown; AP_SkillCutIn
/// stays set until it is over.
/// </summary>
public class UI_Procatalog : MonoSingleton<UI_Procatalog>
{
	private const float CUT_IN_TIME = 1f;

	/// <summary>
	/// Polled each frame by showAtkBuffFunc, which keeps waiting while this is true.
	/// </summary>
	public bool AP_SkillCutIn;

	public ushort mBgType;

	public void ShowSkillCutIn(ushort bgType)
	{
		mBgType = bgType;
		AP_SkillCutIn = true;
		StartCoroutine(PlaySkillCutIn());
	}

	private IEnumerator PlaySkillCutIn()
	{
		// WaitForSeconds follows Time.timeScale, so a paused game also holds the cut-in flag.
		yield return new WaitForSeconds(CUT_IN_TIME);
		AP_SkillCutIn = false;
	}
}
