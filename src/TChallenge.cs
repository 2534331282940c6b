/*
 * Two data structs hold a player's challenge entry and rank-board entry; each constructor sets
 * default field values and does not read its bool argument.
 */
using UnityEngine;
using DG.Tweening;
using System;

public struct TChallenge
{
	public int playerID;
	public string name;
	public ushort lv;
	public ushort cardID;
	public ushort winVal;
	public ushort loseVal;

	public TChallenge(bool boolFlag)
	{
		playerID = 0;
		name = string.Empty;
		// Level starts at 1, while every other field starts at zero or empty.
		lv = 1;
		cardID = 0;
		winVal = 0;
		loseVal = 0;
	}
}

public struct TRankBoard
{
	public UInt32 playerID;
	public string name;
	public ushort cardID;
	public int point;
	public ushort winVal;
	public ushort loseVal;

	public TRankBoard(bool boolFlag)
	{
		playerID = 0;
		name = string.Empty;
		cardID = 0;
		point = 0;
		winVal = 0;
		loseVal = 0;
	}
}
