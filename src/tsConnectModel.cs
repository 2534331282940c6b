/*
 * Data structs for a connected battle: each player holds a list of enemy hits, and each hit holds
 * the buffs it gained. IDs, counters and flags use Obscured types from the anti-cheat library.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 戦闘用ストラクチャー(戦闘侵入時に、Net上から一気に受け取る)
/// </summary>
public struct TConnectBattlePlayer
{
	public ObscuredUInt playerID;
	public ushort headPicID;
	public ushort weaponID;
	public string playerName;
	public byte modelIdx;
	public int colorKind;
	public ObscuredBool isConnect;
	public ObscuredBool isLose;
	public ObscuredBool isGetAtkBuff;
	public List<TConnectBattleEnemyHit> enemyHitInfo;

	/// <summary>
	/// The bool argument is not read; this constructor, unlike default, gives a non-null empty hit
	/// list, colorKind 1 and isConnect true.
	/// </summary>
	public TConnectBattlePlayer(bool boolFlag)
	{
		playerID = 0;
		headPicID = 0;
		weaponID = 0;
		playerName = string.Empty;
		modelIdx = 0;
		colorKind = 1;
		isConnect = true;
		isLose = false;
		isGetAtkBuff = false;

		this.enemyHitInfo = new List<TConnectBattleEnemyHit>();
	}
}

/// <summary>
/// プレイヤー敵の当たり判定定義
/// </summary>
public struct TConnectBattleEnemyHit
{
	public ObscuredByte stand;  // 0:前衛 / 1:後衛
	public ObscuredInt hpChangeValue;
	public List<TBuffInfo> getBuff;  // 取得したバフが格納される

	/// <summary>
	/// The argument is unused; this gives getBuff a non-null empty list.
	/// </summary>
	public TConnectBattleEnemyHit(bool boolFlag)
	{
		this.stand = 0;
		this.hpChangeValue = 0;
		this.getBuff = new List<TBuffInfo>();
	}
}

public struct TEnemyAction
{
	public ObscuredByte actTime;
	public ObscuredUShort actMode;
	/// <summary>
	/// Sets both fields to zero, matching default(TEnemyAction).
	/// </summary>
	public TEnemyAction(bool boolFlag)
	{
		this.actTime = 0;
		this.actMode = 0;
	}
}
