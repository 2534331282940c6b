/*
 * Moves the player's figure across the map, keeps the scrolling map panel following it through
 * NGUI's SpringPanel, and reports the point it reaches to the server. CharacterMove1 tweens the
 * figure along road points and snaps it onto any other point. CharacterMove advances one frame
 * step per call and must be called each frame until arrival. Both record the reached point in
 * GData.mMapDic, and the snapping paths also store it in GPlayerPrefs. SetCharacter places the
 * figure once loading ends and sets mIsWaitingForClick, which CheckFacilityLevel polls until the
 * notice callback clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class UI_Map_M : UISingleton<UI_Map_M>
{
#region Logic
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void CharacterMove1(Vector2 tPos)
	{
		// The last point whose pivot equals tPos wins; if none matches, curPoint keeps its default
		// value.
		EPointState curPoint = default(EPointState);
		foreach (EPointState point in mMapPointList)
		{
			if (point.PivotPos != tPos)
				continue;
			curPoint = point;
		}
		Vector2 pos = this.mCharObj.transform.localPosition;
		Vector2 scale = this.mCharObj.transform.localScale;
		// Road points get an animated walk; any other point type puts the figure there at once.
		bool isRoute = curPoint.pType == EPointState.EPointType.RoadPoint;

		if(isRoute)
		{
			// Target to the right gives scale.x = -1 and to the left gives 1; equal x keeps the
			// current facing.
			if (pos.x < tPos.x)
			{
				scale.x = -1.0f;
			}
			else if (pos.x > tPos.x)
			{
				scale.x = 1.0f;
			}
			this.mCharObj.transform.localScale = scale;
			this.mModelController.Play(ESkillAnimation.Walk);
			// The pan aims at the destination, not at the figure, so it runs alongside the walk
			// instead of trailing it.
			SpringPanel.Begin(this.mMapObjDic[mCurMapId], -this.GetMoveTarget(this.mCurPanel, tPos), 3, null, null);
			this.mIsWalking = true;

			// With SpendTime, a walk from (0,0) to (300,150) lasts 450/300 = 1.5 seconds; the
			// callback records the point and clears mIsWalking, and this branch writes nothing to
			// GPlayerPrefs.
			DOTweentUtil.LocalMove(this.mCharObj, tPos, this.SpendTime(this.mCharObj.transform.localPosition, tPos), delegate
			{
				GData.mMapDic[mCurMapId].SetNowPointId(curPoint.PointId);
				mIsOpenPoint = false;
				this.mIsWalking = false;
			});
		}
		else
		{
			if (pos.x < tPos.x)
			{
				scale.x = -1.0f;
			}
			else if (pos.x > tPos.x)
			{
				scale.x = 1.0f;
			}
			this.mCharObj.transform.localScale = scale;
			this.mCharObj.transform.localPosition = tPos;

			this.mModelController.Play(ESkillAnimation.Idle);
			mIsOpenPoint = false;
			GData.mMapDic[mCurMapId].SetNowPointId(curPoint.PointId);
			GPlayerPrefs.SetPointId(mCurMapId, curPoint.PointId);
			// Recentres the panel on the new position; the empty delegate is passed as the update
			// callback.
			SpringCurrentPanel(null, delegate
			{
			});
			// Passes false here, while GetPoint passes true for the same check.
			this.ChkStage(curPoint.PointId, false);
		}
	}
	
	/// <summary>
	/// Each call moves the figure one frame's step, so arrival comes only from repeated per-frame
	/// calls; mIsOpenPoint skips the walk and snaps straight to tPos.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void CharacterMove(Vector2 tPos)
	{
		EPointState curPoint = default(EPointState);
		foreach (EPointState point in mMapPointList)
		{
			if (point.PivotPos != tPos)
				continue;
			curPoint = point;
		}
		Vector2 pos = this.mCharObj.transform.localPosition;
		Vector2 scale = this.mCharObj.transform.localScale;
		Vector2 tDir = tPos - pos;

		if (this.mIsOpenPoint)
		{
			if (pos.x < tPos.x)
			{
				scale.x = -1.0f;
			}
			else if (pos.x > tPos.x)
			{
				scale.x = 1.0f;
			}
			this.mCharObj.transform.localScale = scale;
			this.mCharObj.transform.localPosition = tPos;

			this.mModelController.Play(ESkillAnimation.Idle);
			this.mIsOpenPoint = false;
			GData.mMapDic[mCurMapId].SetNowPointId(curPoint.PointId);
			GPlayerPrefs.SetPointId(mCurMapId, curPoint.PointId);
			SendServer(curPoint.PointId, 0);
		}
		else
		{
			// Normalising makes the step length WALK_SPEED * Time.deltaTime no matter how far away
			// the target is.
			tDir.Normalize();

			// Direction and arrival are judged on x alone; y is never tested. When pos.x equals
			// tPos.x the else branch runs, and its pos.x <= tPos.x test is usually already true
			// after that first step.
			if (pos.x < tPos.x)
			{
				scale.x = -1.0f;
				this.mCharObj.transform.localScale = scale;
				this.mCharObj.transform.Translate(tDir * WALK_SPEED * Time.deltaTime);

				pos = this.mCharObj.transform.localPosition;
				// Arrival means x has reached or passed the target, so the last step can overshoot
				// slightly, and the figure is not snapped back.
				if (pos.x >= tPos.x)
				{
					this.mModelController.Play(ESkillAnimation.Idle);
					this.mIsOpenPoint = false;
					GData.mMapDic[mCurMapId].SetNowPointId(curPoint.PointId);
					GPlayerPrefs.SetPointId(mCurMapId, curPoint.PointId);
					SendServer(curPoint.PointId, 0);
				}
			}
			else
			{
				scale.x = 1.0f;
				this.mCharObj.transform.localScale = scale;
				this.mCharObj.transform.Translate(tDir * WALK_SPEED * Time.deltaTime);

				pos = this.mCharObj.transform.localPosition;
				if (pos.x <= tPos.x)
				{
					this.mModelController.Play(ESkillAnimation.Idle);
					this.mIsOpenPoint = false;
					GData.mMapDic[mCurMapId].SetNowPointId(curPoint.PointId);
					GPlayerPrefs.SetPointId(mCurMapId, curPoint.PointId);
					SendServer(curPoint.PointId, 0);
				}
			}
		}

		// Runs on every call, re-aiming the pan at the figure with UpdateStoryHintArrow2 as the
		// per-update callback.
		this.SpringCurrentPanel(null, UpdateStoryHintArrow2);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void SpringCurrentPanel(SpringPanel.OnFinished onFinishEvt = null, SpringPanel.OnUpdate onUpdate = null)
	{
		// The while works as a one-pass guard: it does nothing when the panel or the figure is
		// missing.
		while (this.mCurPanel)
		{
			if (!this.mCharObj)
				break;

			SpringPanel.Begin(this.mMapObjDic[mCurMapId], -this.GetMoveTarget(this.mCurPanel, this.mCharObj.transform.localPosition), 3, onFinishEvt, onUpdate);
			break;
		}
	}
	
	/// <summary>
	/// Same as the overload above, but springs to an explicit targetPos instead of the figure's
	/// position.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void SpringCurrentPanel(Vector3 targetPos, SpringPanel.OnFinished onFinishEvt = null, SpringPanel.OnUpdate onUpdate = null)
	{
		while (this.mCurPanel)
		{
			if (!this.mCharObj)
				break;

			SpringPanel.Begin(this.mMapObjDic[mCurMapId], -this.GetMoveTarget(this.mCurPanel, targetPos), 3, onFinishEvt, onUpdate);
			break;
		}
	}
	
	/// <summary>
	/// Temporarily sets clipOffset as if the panel were centred on targetMove, asks how far the
	/// content bounds must shift to stay in view, and adds that shift. It then restores clipOffset
	/// from the panel's real position. Example: a target of (100,-40.6) with an offset of (0,10)
	/// gives (100,-30.6), rounded to (100,-31). Callers negate the result to get the panel
	/// position.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private Vector2 GetMoveTarget(UIPanel mapPanel, Vector3 targetMove)
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(mapPanel.transform, mapPanel.transform);
		mapPanel.clipOffset = new Vector2(-1 * targetMove.x, -1 * targetMove.y);
		Vector3 co = mapPanel.CalculateConstrainOffset(b.min, b.max);
		Vector3 target = targetMove + co;
		target.x = Mathf.Round(target.x);
		target.y = Mathf.Round(target.y);
		mapPanel.clipOffset = new Vector2(-mapPanel.transform.localPosition.x, -mapPanel.transform.localPosition.y);
		return new Vector2(target.x, target.y);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void SendServer(ushort pointID, byte isAuto, bool isReconnect = false)
	{
		PacketData data;
		// mIsFirstSendServer is indexed by mCurMapId - 1, so map ids here start at 1.
		if (mIsFirstSendServer[mCurMapId - 1])
			mNowPoint = pointID;

		// Active-city points send message (16,0) carrying the id as an int; other points send
		// (7,5) with the isAuto byte followed by the ushort id.
		if (GFunction.ChkIsActCity(pointID))
		{
			data = new PacketData();
			data.Push((int)pointID);
			data.SendMsg(16, 0, false);

			// On reconnect, the packet is passed to StartWaitServer as well.
			if (isReconnect)
			{
				GData.mSODSocket.StartWaitServer(16, 0, data, null);
			}
			else
			{
				GData.mSODSocket.StartWaitServer(16, 0);
			}
		}
		else
		{
			data = new PacketData();
			data.Push(isAuto);
			data.Push(pointID);
			data.SendMsg(7, 5, false);

			if (isReconnect)
			{
				GData.mSODSocket.StartWaitServer(7, 5, data, null);
			}
			else
			{
				GData.mSODSocket.StartWaitServer(7, 5);
			}
		}
	}

	/// <summary>
	/// Sends message (16,20) with an empty body and waits for the reply.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void SendServerFrontier()
	{
		PacketData data = new PacketData();
		data.SendMsg(16, 20);
		GData.mSODSocket.StartWaitServer(16, 20);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void GetPoint(int pointID)
	{
		// Only ids below 10000 go to ChkStage.
		if( pointID < 10000 )
			this.ChkStage((ushort)pointID, true);
	}

	/// <summary>
	/// Waits one frame and does nothing else.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private IEnumerator PlayOpenEff(MapPoint aPoint)
	{
		yield return 0;
	}

	// The map panel is idle while no spring is moving it.
	private bool IsIdlePanel
	{
		get { return mSpringPanel == null || !mSpringPanel.enabled; }
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private IEnumerator SetCharacter()
	{
		// Returns without placing the figure while the panel is still springing.
		if(!IsIdlePanel)
			yield break;

		// CheckFacilityLevel waits on this flag until the notice callback clears it.
		mIsWaitingForClick = true;
		// The map's id is looked up through mMapDic twice, and its first point is the default
		// start.
		TMapPointData point = GData.mMapDic[GData.mMapDic[mCurMapId].MapId].MapPoint[0];
		// With no stored point (0), the figure starts on the current map's first point.
		if (mNowPoint <= 0)
			mNowPoint = point.PointId;
		// The leader's model loads and the screen shows first, so the figure goes on the drawn map.
		yield return LoadLeaderCharacter();
		// Polls once per frame until IsLoaded turns true.
		while (!IsLoaded)
			yield return null;
		// The frontier map's own figure and info go on the loaded screen.
		if (ChkIsFrontierMap())
			yield return LoadFrontierCharacter();

		this.mCharObj.transform.localPosition = GetBackPointPos((ushort)mNowPoint);
		SpringCurrentPanel();
		// Tutorial mode leaves the model's current animation alone.
		if( IsTutorial() == false )
			this.mModelController.Play(ESkillAnimation.Idle);
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private IEnumerator LoadFrontierMap()
	{
		// Asks for frontier data only when map 3's highest opened id equals its maximum; the
		// coroutine ends at once either way.
		if (GData.mMapDic[3].MaxOpenId == GData.mMapDic[3].GetMapMaxId())
		{
			this.SendServerFrontier();
		}
		yield break;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private float SpendTime(Vector3 pFrom, Vector3 pTo)
	{
		// Uses Manhattan distance at 300 units per second: from (0,0) to (-150,-150) gives 300/300
		// = 1 second.
		return (Mathf.Abs(pTo.x - pFrom.x) + Mathf.Abs(pTo.y - pFrom.y)) / 300;
	}
	
	/// <summary>
	/// Walks the figure to a point whose open requirement is the current point, using
	/// mGetOpenRequireId (point id to required point id).
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void AutoMove()
	{
		ushort nowPoint = GData.mMapDic[mCurMapId].NowPointId;
		EPointState tMover = default(EPointState);
		ushort tBiggest = 0;
		GameObjectUtil.SetGobjActive(mMask, false);
		foreach (EPointState point in this.mMapPointList)
		{
			foreach (KeyValuePair<ushort, int> aPoint in this.mGetOpenRequireId)
			{
				// tBiggest becomes the key of each entry whose requirement matches, and the last
				// matching point in the list becomes the mover.
				if (nowPoint != aPoint.Value)
					continue;

				tBiggest = aPoint.Key;

				if (point.PointId != tBiggest)
					continue;

				tMover = point;
			}
		}
		// Only a mover with id 1000 or more that is also a road point walks; otherwise the only
		// effect is the hidden mask.
		if (tMover.PointId >= 1000)
		{
			if (EPointState.EPointType.RoadPoint == tMover.pType)
			{
				Vector2 pos = this.mCharObj.transform.localPosition;
				Vector2 scale = this.mCharObj.transform.localScale;
				if (pos.x < tMover.PivotPos.x)
				{
					scale.x = -1.0f;
				}
				else if (pos.x > tMover.PivotPos.x)
				{
					scale.x = 1.0f;
				}
				this.mCharObj.transform.localScale = scale;
				this.mModelController.Play(ESkillAnimation.Walk);
				SpringPanel.Begin(this.mMapObjDic[mCurMapId], -this.GetMoveTarget(this.mCurPanel, tMover.PivotPos), 3, null, null);
				this.mIsWalking = true;
				DOTweentUtil.LocalMove(this.mCharObj, tMover.PivotPos, SpendTime(this.mCharObj.transform.localPosition, tMover.PivotPos), delegate
				{
					GData.mMapDic[mCurMapId].SetNowPointId(tMover.PointId);
					this.mIsWalking = false;
					GameObjectUtil.SetGobjActive(mMask, false);
				});
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private IEnumerator CheckFacilityLevel()
	{
		// The notice sequence runs as its own coroutine, and its callback clears
		// mIsWaitingForClick.
		MsgBoxUI.ChkFacilityLvMsg(this.OnFacilityLevelMsgChecked);

		// If the flag is already false, the loop is skipped and _isPopup is cleared straight away.
		while (this.mIsWaitingForClick)
			yield return 0;

		ConfigData.GetInstance()._isPopup = false;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void OnFacilityLevelMsgChecked(params int[] praAy)
	{
		this.mIsWaitingForClick = false;
	}
#endregion

#region Template
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static void SwitchMap(byte mapID)
	{
		// Asks UI_MainBottom to open the AUTO page: the first delegate opens the chosen map, and
		// the second unlocks the screen and destroys this UI only when no popup is showing.
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage
		(
			EPage.AUTO,
			delegate
			{
				MonoSingleton<UI_Map_M>.Inst.OpenMap(mapID);
			},
			() =>
			{
				if( ConfigData.GetInstance()._isPopup == false )
				{
					MonoSingleton<UI_MainBottom>.Inst.ScreenLock(false);
					UISingleton<UI_Map_M>.CloseAndDestroy();
				}
			},
			GFunction.GetMapName(mapID),
			true,
			1
		);
	}
#endregion

	// The facility level-up notices, shown one after another (MapOpenProcess); onChecked runs once
	// they are all closed.
	static class MsgBoxUI
	{
		public static void ChkFacilityLvMsg(UI_MsgBox.MsgBoxEvt onChecked)
		{
			// Runs through CoroutineManager rather than this UI's own coroutines.
			CoroutineManager.StartCoroutineEx(ShowFacilityLvMsg(onChecked), false);
		}

		static IEnumerator ShowFacilityLvMsg(UI_MsgBox.MsgBoxEvt onChecked)
		{
			// onChecked is called with no arguments, after MapOpenProcess has run to the end.
			yield return MonoSingleton<UI_Map_M>.Inst.MapOpenProcess();
			onChecked();
		}
	}

	// Whether a notice popup is up over the map; the map switch waits for it to close.
	class ConfigData
	{
		/// <summary>
		/// Created on the first GetInstance call and then shared by every caller.
		/// </summary>
		private static ConfigData mInst;

		public bool _isPopup;

		public static ConfigData GetInstance()
		{
			if (mInst == null)
				mInst = new ConfigData();
			return mInst;
		}
	}
}
