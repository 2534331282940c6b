/*
 * Shows map points and hint markers on the map UI. IsPointOpen decides whether a point is open
 * from story progress, stage clears or a stored state. ChkBackPointState resets points whose
 * prerequisite back point has no state yet. SetHint reuses pooled hint objects for points in state
 * 2, placing and labelling each one. SetStoryHint places mStoryHint at the current story city, and
 * SetStoryHintArrow then reads that position to pin an arrow to the view edge when the hint is off
 * screen.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;



public partial class UI_Map_M : UISingleton<UI_Map_M>
{
	/// <summary>
	/// Holds one point's pivot position, scene object, id, state byte, event kind and name label.
	/// SetHint and SetStoryHint read these fields from the entries of mMapPointList.
	/// </summary>
	private struct MapPoint
	{
		public enum EPointEvent
		{
			Normal,
			Battle,
			NewStore,
			MapStore,
			Story,
			Treasure,
			Explore
		};

		/// <summary>
		/// Chains to this() so the struct's auto-properties are all assigned before their setters
		/// run in the body.
		/// </summary>
		public  MapPoint( Vector2 pPos, GameObject pObj, ushort pID, byte pState, EPointEvent pEvent, UILabel pName ) : this() {
			PivotPos = pPos;
			PointObject = pObj;
			PointId = pID;
			PointState = pState;
			this.pEvent = pEvent;
			PointNameL = pName;
		}

		public Vector2 PivotPos { get; set; }
		public GameObject PointObject { get; set; }
		public ushort PointId { get; set; }
		public byte PointState { get; set; }
		public EPointEvent pEvent { get; set; }
		public UILabel PointNameL { get; set; }
	}

	/// <summary>
	/// Keeps a pooled hint object together with its sprite and AP label, so reuse needs no new
	/// child lookups.
	/// </summary>
	private struct HintData {
		public GameObject hintObj { get; set; }
		public UISprite hintS { get; set; }
		public UILabel apCostL { get; set; }
	}

	/// <summary>
	/// Checks run in order: pCond 3 uses only story clear; otherwise an id found in mStageDic needs
	/// a full stage clear. For example, pCond 0 with an id outside mStageDic and a stored state of
	/// 1 returns true.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	bool IsPointOpen(ushort pointID, int pCond=0) {
		if( pCond == 3 ) {
			//ストーリーの進行度が開放されているか
			return GFunction.ChkStoryStageIsClear(pointID);
		}
		if( GData.mStageDic.ContainsKey(pointID) ) {
			//一度倒しているか
			return GFunction.ChkStageAllClear(pointID);
		}

		// Used for ids that neither the story check nor the stage dictionary handles.
		return (byte)GData.mMapPointState[pointID] == 1;
	}
	
	/// <summary>
	/// Only entries whose map matches mCurMapId change; the state of every other map is left as it
	/// was.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	void ChkBackPointState() {
		foreach( var data in mMapData ) {
			//表示マップ以外は処理なし
			if( GFunction.GetMapID(data.Key) != mCurMapId ) {
				continue;
			}

			TMapPointData pointData = data.Value;
			// Only back ids above 1000 count as prerequisites. For example, BackPointId 1005 with
			// mPointState[1005] at 0 sets this point's state to 0.
			if( pointData.BackPointId <= 1000 ) {
				continue;
			}
			if( mPointState[pointData.BackPointId] > 0 ) {
				continue;
			}

            mPointState[data.Key] = 0;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void SetHint() {
		// Hides every pooled hint first, so hints for points no longer in state 2 stay hidden
		// after this pass.
		foreach( var hint in mHintList ) {
			GameObjectUtil.SetGobjActive(hint.hintObj, false);
		}

		int index = 0;
		foreach( var point in mMapPointList ) {
			if( point.PointState != 2 ) {
				continue;
			}

			// index counts only state-2 points, so the pool grows only when this pass needs more
			// hints than it already holds.
			if( mHintList.Count < index+1 ) {
				HintData newHintData = default(HintData);
				GameObject hintObj = GameObject.Instantiate(mHintSampleObj);
				UILabel costAPLabel = GameObjectUtil.FindChildGameObjectByName(hintObj, "LbApCost").GetComponent<UILabel>();
				UISprite hintSprite = hintObj.GetComponent<UISprite>();

				TransformUtil.SetParent(hintObj, mHint);	//親設定
				newHintData.hintObj = hintObj.gameObject;
				newHintData.apCostL = costAPLabel;
				newHintData.hintS = hintSprite;
				mHintList.Add(newHintData);

				// A drag that starts on a hint calls OnDragUpdateStoryPos; the delta is not used.
				UIEventListener.Get(newHintData.hintObj).onDrag += delegate (GameObject go, Vector2 delta) {
					OnDragUpdateStoryPos();
				};
				AddBtnEvent(newHintData.hintObj, "OnClickHint", 0);
			}

			HintData curHostiData = mHintList[index];
			// Lifts the hint by half its sprite height. For example, a height of 40 adds 20 to y.
			float halfHeight = curHostiData.hintS.localSize.y/2;
			Vector3 pos = point.PivotPos;
			pos.y += halfHeight;					//ヒントをUIから少し浮かして元結わえつけないようにする

			GameObjectUtil.SetGobjActive(curHostiData.hintObj, true);

			//ヒントのポイント消費AP
			int costAP = mMapData[point.PointId].CostAP;
			// With the bonus on, the cost is scaled by apBouns percent and rounded up, e.g. cost
			// 15 at 50 gives ceil(7.5)=8, shown as "AP8". Without it the number has no prefix.
			if( ChkApBouns() ) {
				var mData = GData.mStageBounsDic[GData.mNowStageBounsId];
				int CalMinusAP = (int)Mathf.Ceil( costAP * (mData.apBouns / 100f) );
				curHostiData.apCostL.text = "AP" + CalMinusAP.ToString();
			} else {
				curHostiData.apCostL.text = costAP.ToString();
			}

			// Gives the hint the same name as its point object.
			curHostiData.hintObj.name = point.PointObject.name;

			switch( point.pEvent ) {
				//バトル
				case EPointState.EPointEvent.Battle:
				curHostiData.hintS.spriteName = "ef_hint_point_02";
				break;

				//探索
				case EPointState.EPointEvent.Explore:
				// Explore points use a different sprite depending on whether the stage has a map.
				if( GFunction.ChkStageHasMap(point.PointId) ) {
					curHostiData.hintS.spriteName = "ef_hint_point_04";
				} else {
					curHostiData.hintS.spriteName = "ef_hint_point_02";
				}
				break;

				//宝箱
				case EPointState.EPointEvent.Treasure:
				curHostiData.hintS.spriteName = "ef_hint_point_05";
				// Clears the AP text set above, so treasure hints show no cost.
				curHostiData.apCostL.text = string.Empty;
				break;

				case EPointState.EPointEvent.Non:
				curHostiData.hintS.spriteName = "ef_hint_point_01";
				break;
			}

			//位置が変わった場合は再表示演出
			if( pos != curHostiData.hintObj.transform.localPosition ) {
				curHostiData.hintObj.transform.localPosition = pos;
				curHostiData.hintObj.transform.localScale = Vector3.zero;
				DOTweentUtil.LocalSize(curHostiData.hintObj.transform, 1f, 0.1f, Ease.Linear, null, 0f);
			}

			++index;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void SetStoryHint() {
		EPointState hintMapPointData = default(EPointState);
		int cityID = GFunction.GetCityIdForStageId(GData.mNowStoryStageID);
		byte destMapID = GFunction.GetMapID(cityID);

		// True whenever a previous story stage id above 0 is stored.
		mIsShowNextStoryMsg = mBeforeStoryStageId > 0;

		// The last point whose id matches the city wins; if none matches, the default value stays
		// and is used below.
		foreach( var mapPointData in mMapPointList ) {
			if( mapPointData.PointId != cityID ) {
				continue;
			}

			hintMapPointData = mapPointData;
		}

		if( GData.mStoryCityDic.ContainsKey((ushort)GData.mNowStoryStageID) == false ) {
			GameObjectUtil.SetGobjActive(mStoryHint, false);
			return;
		}

		//表示マップ以外はヒントを出さない
		if( destMapID != mCurMapId ) {
			GameObjectUtil.SetGobjActive(mStoryHint, false);
			return;
		}

		// Parents the hint under the point so the local position (0, name label parent's y) is in
		// the point's space. It is then moved under the current map object with its scale reset to
		// 1.
		TransformUtil.SetParent(mStoryHint, hintMapPointData.PointObject);
		GameObjectUtil.SetGobjActive(mStoryHint, true);
		Vector3 namePos = hintMapPointData.PointNameL.transform.parent.transform.localPosition;
		Vector2 pos = new Vector2(0, namePos.y);
		mStoryHint.transform.localPosition = (Vector3)pos;
		TransformUtil.SetParent(mStoryHint, mMapObjDic[mCurMapId]);
		mStoryHint.transform.localScale = new Vector3(1 , 1, 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void SetStoryHintArrow() {
		//表示サイズ内
		if( ChkStoyrHintPosInView() ) {
			GameObjectUtil.SetGobjActive(mStoryHintEff, false);
			return;
		}
		GameObjectUtil.SetGobjActive(mStoryHintEff, true);

		Vector2 hintPos = mStoryHint.transform.localPosition;
		hintPos.y += 66;

		Vector2 leftUpPos = default(Vector2);
		Vector2 rightUpPos = default(Vector2);
		Vector2 leftDownPos = default(Vector2);
		Vector2 rightDownPos = default(Vector2);
		GetStoyrHintPosInView(ref leftUpPos, ref rightUpPos, ref leftDownPos, ref rightDownPos);

		float effX = 0;
		float effY = 0;
		Vector2 curGridPosOffset = mCurPanel.clipOffset;
		Vector2 viewRange = STORY_VIEW_RANGE;

		// Caches, on the first call, the angle from the view center to its top-left corner;
		// mMaxDegreeH is its complement.
		if( mMaxDegreeW == 0 ) {
			Vector2 leftUpOffset = new Vector2(curGridPosOffset.x - viewRange.x / 2, curGridPosOffset.y + viewRange.y / 2);
			mMaxDegreeW = GetDegreeForTwoVector(curGridPosOffset, leftUpOffset);
		}
		if( mMaxDegreeH == 0 ) {
			mMaxDegreeH = 90 - mMaxDegreeW;
		}

		float degree = GetDegreeForTwoVector(curGridPosOffset, hintPos);
		float tanDegree = Mathf.Tan(degree * Mathf.Deg2Rad);
		float otherDegree = 90 - degree;
		float tanOtherDegree = Mathf.Tan(otherDegree * Mathf.Deg2Rad);
		float arrowDegree = 0;

		//左右の端
		if( (int)hintPos.x <= (int)(curGridPosOffset.x - viewRange.x / 2) && (int)otherDegree >= (int)mMaxDegreeH ) {
			effX = leftUpPos.x;
		} else if( hintPos.x >= curGridPosOffset.x + viewRange.x / 2 && (int)otherDegree >= (int)mMaxDegreeH ) {
			effX = rightUpPos.x;
		}

		//上下の端
		if( (int)hintPos.y >= (int)(curGridPosOffset.y + viewRange.y / 2) && (int)degree >= (int)mMaxDegreeW ) {
			effY = leftUpPos.y;
		} else if( (int)hintPos.y <= (int)(curGridPosOffset.y - viewRange.y / 2) && (int)degree >= (int)mMaxDegreeW ) {
			effY = leftDownPos.y;
		}

		//左上
		if( curGridPosOffset.x > hintPos.x && curGridPosOffset.y < hintPos.y ) {
			arrowDegree = HALF_DEGREE - degree;
		//右上
		} else if( curGridPosOffset.x < hintPos.x && curGridPosOffset.y < hintPos.y ) {
			arrowDegree = degree;
		//左下
		} else if( curGridPosOffset.x > hintPos.x && curGridPosOffset.y > hintPos.y ) {
			arrowDegree = HALF_DEGREE + degree;
		//右下
		} else if( curGridPosOffset.x < hintPos.x && curGridPosOffset.y > hintPos.y ) {
			arrowDegree = -degree;
		}

		//左右の枠に沿って移動
		if( effY < leftUpPos.y && effY > leftDownPos.y ) {
			Vector2 sidePos = new Vector2(curGridPosOffset.x - viewRange.x / 2, curGridPosOffset.y);
			float y = Vector2.Distance(curGridPosOffset, sidePos) * tanDegree;
			if( curGridPosOffset.y < hintPos.y ) {
				effY = y;
			} else {
				effY = -y;
			}
		}

		//上下の枠に沿って移動
		if( effX > leftUpPos.x && effX < rightUpPos.x ) {
			Vector2 upPos = new Vector2(curGridPosOffset.x, curGridPosOffset.y + viewRange.y / 2);
			float x = Vector2.Distance(curGridPosOffset, upPos) * tanOtherDegree;
			if( curGridPosOffset.x < hintPos.x ) {
				effX = x;
			} else {
				effX = -x;
			}
		}

		mStoryHintArrow.transform.localEulerAngles = new Vector3(0, 0, arrowDegree);
		mStoryHintEff.transform.localPosition = new Vector3(effX, effY, 0);
	}
}
