using UnityEngine;
//数値の暗号化
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>戦闘データの項目</summary>
public struct TBattleData{
	/// <summary>ID</summary>
	public ObscuredUShort battleID;
	/// <summary>マップID</summary>
	public ushort[] map;
	/// <summary>モンスター戦のBGM</summary>
	public ushort monsterMusic;
	/// <summary>ボス戦のBGM</summary>
	public ushort bossMusic;
	/// <summary>戦闘開始時に勝率を表示するかどうか</summary>
	public byte showWinProp;
	/// <summary>The monster shown for a wave (StorySetting.mBData)</summary>
	public ushort previewMonsterID;
	/// <summary>The number of monsters in a wave (StorySetting.mBData)</summary>
	public byte badguy;

	/// <summary>
	/// The map array is allocated with five slots so loaders can index it directly; a
	/// default-constructed struct leaves it null instead.
	/// </summary>
	public TBattleData(bool boolFlag){
		// ObscuredUShort accepts a plain integer here through its implicit conversion.
		this.battleID = 0;
		this.map = new ushort[5];
		this.monsterMusic = 0;
		this.bossMusic = 0;
		this.showWinProp = 0;
		this.previewMonsterID = 0;
		this.badguy = 0;
	}
}
