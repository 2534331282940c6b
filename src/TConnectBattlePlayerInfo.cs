/*
 * Holds one player's state in a connected battle. The constructor ignores its flag and sets
 * defaults: level 1 instead of 0, an empty name instead of null, not ready, and not host.
 */
using System.Runtime.CompilerServices;

public struct TConnectBattlePlayerInfo
{
	public uint playerID;

	public byte playerLv;

	public ushort cardID;

	public string playerName;

	public int damage;

	public int colorKind;

	public bool isReady;

	public bool isHost;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TConnectBattlePlayerInfo(bool boolFlag)
	{
		playerID = 0u;
		playerLv = 1;
		cardID = 0;
		playerName = string.Empty;
		damage = 0;
		colorKind = 0;
		isReady = false;
		isHost = false;
	}
}
