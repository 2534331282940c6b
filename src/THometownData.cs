/*
 * One home entry: its ID, the stage that unlocks it, and a pair of values per living area (main
 * menu, lounge, infirmary, laboratory, info center, store list), namely an L2DGroup ID and a
 * background ID. The bool constructor sets the ID and stage fields to zero.
 */
using UnityEngine;

/// <summary>自宅データの項目</summary>
public struct THometownData{
	/// <summary>自宅ID</summary>
	public ushort	homeId;
	/// <summary>解禁ステージ</summary>
	public uint		unlockStage;

	// 生活の場
	public ushort	mainMenuL2DGroup;
	/// <summary>
	/// Each Bg field pairs with the L2DGroup field just above it for the same area.
	/// </summary>
	public ushort	mainMenuBg;
	public ushort	loungeL2DGroup;
	public ushort	loungeBg;
	public ushort	infirmaryL2DGroup;
	public ushort	infirmaryBg;
	public ushort	laboratoryL2DGroup;
	public ushort	laboratoryBg;
	public ushort	infoCenterL2DGroup;
	public ushort	infoCenterBg;

	//ストア一覧画面の背景ID
	public ushort	inStoreL2DGroup;
	/// <summary>
	/// Background paired with inStoreL2DGroup for the store list screen.
	/// </summary>
	public ushort	inStoreBg;

	public int[]	data;

	/// <summary>初期化</summary>
	public THometownData(bool boolFlag){
		this.homeId = 0;
		this.unlockStage = 0;
		this.mainMenuL2DGroup = 0;
		this.mainMenuBg = 0;
		this.loungeL2DGroup = 0;
		this.loungeBg = 0;
		this.infirmaryL2DGroup = 0;
		this.infirmaryBg = 0;
		this.laboratoryL2DGroup = 0;
		this.laboratoryBg = 0;
		this.infoCenterL2DGroup = 0;
		this.infoCenterBg = 0;
		this.inStoreL2DGroup = 0;
		this.inStoreBg = 0;
	}
}
