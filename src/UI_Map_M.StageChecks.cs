/*
 * Drives map-screen checks for the current map (mCurMapId): it places the event hint on the active
 * city, counts the enterable stages of each city, tests the story hint against a box around the
 * panel's clip offset, and places the character model. Stage availability flows through
 * ChkStageState, which drops excluded kinds and fully cleared stages, then hands each open
 * condition to ChkStageCond or ChkhasChar. InitCharacter first repairs the stored current point,
 * then positions and swaps the model, and ends by springing the panel with lock-release and
 * arrow-update callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public partial class UI_Map_M : UISingleton<UI_Map_M>
{
	/// <summary>
	/// If several points share the active city id the last one wins; if none match, actPoint stays
	/// default with a null PointObject and the hint is left as it was. After reparenting, the scale
	/// is reset to 1 and the hint sits at x 0, at the height of the parent of the point's name
	/// label.
	/// </summary>
	private void SetEventHint()
	{
		UI_Map_M.EPointState actPoint = default(UI_Map_M.EPointState);
		int actCityId = GFunction.GetActCityId(this.mCurMapId);
		foreach (UI_Map_M.EPointState point in this.mMapPointList)
		{
			if (point.PointId == actCityId)
			{
				actPoint = point;
			}
		}
		if (this.mEventHint == null)
		{
			return;
		}
		if (actPoint.PointObject != null)
		{
			TransformUtil.SetParent(this.mEventHint, actPoint.PointObject);
			this.mEventHint.transform.localScale = new Vector3(1f, 1f, 1f);
			GameObjectUtil.SetGobjActive(this.mEventHint, true);
			Vector3 localPosition = actPoint.PointNameL.transform.parent.transform.localPosition;
			float y = localPosition.y;
			Vector2 v = new Vector2(0f, y);
			this.mEventHint.transform.localPosition = v;
		}
	}

	/// <summary>
	/// Rebuilds mCityStageCountDic from scratch. Only city points on the current map get an entry,
	/// including a count of 0. A PointId repeated in mMapPointList would make Add throw.
	/// </summary>
	private void SetStageCountHint()
	{
		this.mCityStageCountDic.Clear();
		foreach (UI_Map_M.EPointState point in this.mMapPointList)
		{
			if (GFunction.ChkIsCity(point.PointId))
			{
				ushort pointId = point.PointId;
				List<int> list = new List<int>();
				if (GFunction.GetMapID(pointId) == this.mCurMapId)
				{
					foreach (KeyValuePair<int, TStageData> keyValuePair in GData.mStageDic)
					{
						int item = keyValuePair.Key;
						if (!GFunction.ChkStageID(item))
						{
							continue;
						}
						if (GFunction.GetCityIdForStageId(item) != pointId)
						{
							continue;
						}
						if (this.ChkStageState(item))
						{
							list.Add(item);
						}
					}
					this.mCityStageCountDic.Add(pointId, list.Count);
				}
			}
		}
	}

	/// <summary>
	/// A single condition decides alone: type 0 opens, 1 defers to ChkStageCond, 2 to ChkhasChar,
	/// and any other type closes. With several conditions, every type 1 and type 2 entry must pass
	/// and other types are ignored. For example, [1, 2] needs both checks.
	/// </summary>
	private bool ChkStageState(int stageId)
	{
		TStageData stageData = GFunction.GetStageData(stageId);
		// A stage kind whose mSkipStageKind slot holds 1 is never counted.
		if (this.mSkipStageKind[(int)stageData.stageKind] == 1)
		{
			return false;
		}
		TStageCondData[] array = stageData.openCondAy;
		if (GFunction.ChkStageAllClear(stageId))
		{
			return false;
		}
		if (array.Length <= 1)
		{
			if (array.Length == 0)
			{
				// Reached only for an uncleared stage, so a stage with no conditions counts as
				// open.
				return !GFunction.ChkStageAllClear(stageId);
			}
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].openCond == 0)
				{
					return true;
				}
				if (array[i].openCond == 1)
				{
					return this.ChkStageCond(stageId);
				}
				if (array[i].openCond == 2)
				{
					return this.ChkhasChar(stageId);
				}
			}
			return false;
		}
		for (int j = 0; j < array.Length; j++)
		{
			if (array[j].openCond == 1)
			{
				if (!this.ChkStageCond(stageId))
				{
					return false;
				}
			}
			else if (array[j].openCond == 2)
			{
				if (!this.ChkhasChar(stageId))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Checks every type 2 entry, not one in particular. The first parameter above 1000 that passes
	/// IsCollectStageUnlocked returns true, and parameters at or below 1000 are skipped.
	/// </summary>
	private bool ChkhasChar(int stageId)
	{
		TStageCondData[] array = GData.mStageDic[stageId].openCondAy;
		for (int i = 0; i < array.Length; i++)
		{
			TStageCondData stageCondData = array[i];
			if (stageCondData.openCond != 2)
			{
				continue;
			}
			int[] array3 = stageCondData.openPraAy;
			for (int j = 0; j < array3.Length; j++)
			{
				int num = array3[j];
				if (num > 1000 && GFunction.IsCollectStageUnlocked((ushort)num, (uint)stageId))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Each positive parameter is a stage id, and any one of them that ChkStageAllClear accepts is
	/// enough, so the list works as an OR. Zero and negative entries are skipped.
	/// </summary>
	private bool ChkStageCond(int stageId)
	{
		TStageCondData[] array = GData.mStageDic[stageId].openCondAy;
		for (int i = 0; i < array.Length; i++)
		{
			TStageCondData stageCondData = array[i];
			if (stageCondData.openCond != 1)
			{
				continue;
			}
			int[] array3 = stageCondData.openPraAy;
			for (int j = 0; j < array3.Length; j++)
			{
				int num = array3[j];
				if (num > 0 && GFunction.ChkStageAllClear(num))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true at once when the story stage lies on another map. Otherwise the box is centred
	/// on clipOffset with size STORY_VIEW_RANGE, and the hint is tested 66 units above its
	/// position. Example: offset (0,0) and range (800,600) give x in (-400,400) and y in
	/// (-300,300); a hint at (100,250) tests at y 316 and is outside. The comparisons are strict,
	/// so a hint on an edge counts as outside.
	/// </summary>
	private bool ChkStoyrHintPosInView()
	{
		int cityId = GFunction.GetCityIdForStageId((int)GData.mNowStoryStageID);
		byte mapID = GFunction.GetMapID(cityId);
		if (mapID != this.mCurMapId)
		{
			return true;
		}
		Vector2 vector = this.STORY_VIEW_RANGE;
		Vector2 clipOffset = this.mCurPanel.clipOffset;
		Vector2 hintPos = this.mStoryHint.transform.localPosition;
		hintPos.y = hintPos.y + 66f;
		Vector2 topLeft = new Vector2(clipOffset.x - vector.x / 2f, clipOffset.y + vector.y / 2f);
		Vector2 topRight = new Vector2(clipOffset.x + vector.x / 2f, clipOffset.y + vector.y / 2f);
		Vector2 bottomLeft = new Vector2(clipOffset.x - vector.x / 2f, clipOffset.y - vector.y / 2f);
		Vector2 bottomRight = new Vector2(clipOffset.x + vector.x / 2f, clipOffset.y - vector.y / 2f);
		return hintPos.x > topLeft.x && hintPos.y < topLeft.y
			&& hintPos.x < topRight.x && hintPos.y < topRight.y
			&& hintPos.x > bottomLeft.x && hintPos.y > bottomLeft.y
			&& hintPos.x < bottomRight.x && hintPos.y > bottomRight.y;
	}

	// The four corners of the story hint's view box, the box ChkStoyrHintPosInView tests.
	private void GetStoyrHintPosInView(ref Vector2 leftUp, ref Vector2 rightUp, ref Vector2 leftDown, ref Vector2 rightDown)
	{
		// Same corners as the test in ChkStoyrHintPosInView, without its 66-unit lift of the hint.
		Vector2 range = this.STORY_VIEW_RANGE;
		Vector2 clipOffset = this.mCurPanel.clipOffset;
		leftUp = new Vector2(clipOffset.x - range.x / 2f, clipOffset.y + range.y / 2f);
		rightUp = new Vector2(clipOffset.x + range.x / 2f, clipOffset.y + range.y / 2f);
		leftDown = new Vector2(clipOffset.x - range.x / 2f, clipOffset.y - range.y / 2f);
		rightDown = new Vector2(clipOffset.x + range.x / 2f, clipOffset.y - range.y / 2f);
	}

	/// <summary>
	/// Each of these three wrappers returns its helper's enumerator unchanged, so starting the
	/// coroutine runs that helper.
	/// </summary>
	[DebuggerHidden]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private IEnumerator WaitLock()
	{
		return ScreenLockWait();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[DebuggerHidden]
	private IEnumerator WaitFastClickLock()
	{
		return ReleaseLockDelay();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[DebuggerHidden]
	private IEnumerator AskServer()
	{
		return SendFirstPointAndWait();
	}

	private void AskStageBouns()
	{
		PacketData packetData = new PacketData();
		// The send and the wait use the same pair of codes; keep them matched.
		packetData.SendMsg(2, 36, false);
		GData.mSODSocket.StartWaitServer(2, 36);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void InitCharacter(ushort charID = 0)
	{
		// Only one step back is taken: if the back point also has a state other than 1, it stays
		// current.
		if (this.mPointState[GData.mMapDic[this.mCurMapId].NowPointId] != 1)
		{
			TMapData tmapData = GData.mMapDic[this.mCurMapId];
			TMapPointData tmapPointData = this.mMapData[GData.mMapDic[this.mCurMapId].NowPointId];
			tmapData.SetNowPointId(tmapPointData.BackPointId);
		}
		if (GData.mMapDic[this.mCurMapId].NowPointId < 1)
		{
			TMapData tmapData2 = GData.mMapDic[this.mCurMapId];
			TMapPointData firstPoint = GData.mMapDic[this.mCurMapId].MapPoint[0];
			tmapData2.SetNowPointId(firstPoint.PointId);
		}
		ushort nowPointId = 0;
		int index = 0;
		int firstIndex = 0;
		// firstIndex is set only if the first map point comes before or at the current point in
		// the list, since the loop stops at the current point.
		foreach (UI_Map_M.EPointState point in this.mMapPointList)
		{
			if (point.PointId == GData.mMapDic[this.mCurMapId].MapPoint[0].PointId)
			{
				firstIndex = index;
			}
			if (point.PointId == GData.mMapDic[this.mCurMapId].NowPointId)
			{
				nowPointId = point.PointId;
				break;
			}
			index++;
		}
		Vector3 vector;
		if (this.mPointState[nowPointId] != 1)
		{
			vector = this.mMapPointList[firstIndex].PivotPos;
		}
		else
		{
			vector = this.mMapPointList[index].PivotPos;
		}
		this.mCharObj.transform.localPosition = vector;
		// Requesting the charID already loaded returns early, which also skips the panel spring at
		// the end.
		if (charID > 0 && this.mCharObj)
		{
			if (this.mModelController)
			{
				if (this.mModelController.CharID == charID)
				{
					return;
				}
				// The old model is destroyed before the new one is requested; PlayIdle stores the
				// replacement once it arrives.
				UnityEngine.Object.Destroy(this.mModelController.gameObject);
			}
			int leaderIdx = GData.BattleTeam[(int)GData.mRoleData.BattleTeamUse].leaderIdx;
			TCharacterData charData = GFunction.FindCharacterByIndex(GData.BattleTeam[(int)GData.mRoleData.BattleTeamUse].charIdx[leaderIdx]);
			TWeaponData weaponData = GFunction.FindWeaponByIndex((int)charData.EquipmentIndex[0]);
			ushort weaponUID = (ushort)weaponData.EquipmentID;
			// A leader with no equipped weapon id falls back to the weapon id from its battle
			// data.
			if (weaponUID <= 0)
			{
				TBattleCharData tbattleCharData = charData.BattleData();
				weaponUID = (ushort)tbattleCharData.wpID;
			}
			TModelInfo tmodelInfo = new TModelInfo(charID, weaponUID, this.mCharObj, new Action<MecanimController>(this.PlayIdle), null);
			MonoSingleton<MMS>.Inst.InitNewInGameModel(tmodelInfo);
		}
		this.SpringCurrentPanel(new SpringPanel.OnFinished(this.ReleaseBattleReturnLock), new SpringPanel.OnUpdate(this.UpdateStoryHintArrow1));
	}

	private void PlayIdle(MecanimController mecaCtrl)
	{
		// A missing controller is logged, and mModelController keeps its previous value.
		if (!mecaCtrl)
		{
			DLog.Log(this, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(25706), new object[0]);
			return;
		}
		this.mModelController = mecaCtrl;
		this.mModelController.Play(ESkillAnimation.Idle);
	}

	private Vector2 GetBackPointPos(ushort aId)
	{
		// The last matching point wins. An unknown id gives the default PivotPos, and z is dropped
		// in the conversion to Vector2.
		UI_Map_M.EPointState qf = default(UI_Map_M.EPointState);
		foreach (UI_Map_M.EPointState qf2 in this.mMapPointList)
		{
			if (qf2.PointId == aId)
			{
				qf = qf2;
			}
		}
		return qf.PivotPos;
	}
}
