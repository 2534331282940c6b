/*
 * Part of the stage exploration manager: it checks map bounds and tile walkability, reads and sets
 * the player's two resources, handles a tap on the map, writes collected items into an outgoing
 * packet, and keeps the positive and negative buff lists. A tap in TrigEvt must pass the resource,
 * turn and movement gates; it then either goes through ChkTrigEvent, which deducts move costs
 * before moving the player, or recenters the view. Buffs are added in two steps: SetTempBuff
 * stages mTempBuff, then AddBuff appends it only when the IDs match. Expired buffs stay in the
 * lists until RefreshBuff runs with mIsNeedRefreshBuff set.
 */
using System.Collections.Generic;

using UnityEngine;

public partial class GStageAdvMgr : MonoBehaviour
{
	#region 关卡常用接口

	/// <summary>
	/// 判断某位置坐标是否在地图范围内
	/// </summary>
	/// <param name="posX">x坐标</param>
	/// <param name="posY">y坐标</param>
	public bool ChkMapPos(int posX, int posY)
	{
		// Valid coordinates are 0..MapWidth-1 and 0..MapHeight-1; on a 10x8 map, (9,7) passes
		// while (10,0) and (0,-1) fail.
		if (posX < 0 || posY < 0 || posY >= mStageMap.MapHeight || posX >= mStageMap.MapWidth)
			return false;

		return true;
	}


	/// <summary>
	/// 判断NPC是否可移动
	/// </summary>
	/// <param name="posX">X.</param>
	/// <param name="posY">y.</param>
	public bool ChkNpcCanWalk(int posX, int posY)
	{
		//可走性
		int evtIdx = GStageMgr.mStageStepData.GetEvtCompIdx(posX, posY);
		string chkKeyStr = GFunction.GetKeyStr(posX, posY, 0);
		// Event component indices 1 to 99 block the tile outright; 0 and values of 100 or more
		// fall through to the checks below.
		if (evtIdx > 0 && evtIdx < 100)
			return false;

		//物件是否已被触发 被隐藏则可通过
		if (mEvtCompDic.ContainsKey(chkKeyStr))
		{
			// A registered event component alone decides the result: the tile is walkable only
			// once the component is hidden, and NPCs on that tile are never checked.
			return !mEvtCompDic[chkKeyStr].Visible;
		}

		// Any visible NPC standing on the tile blocks it; hidden NPCs are ignored.
		for (int i = 0; i < mEvtNpcList.Count; i++)
		{
			if (posX != mEvtNpcList[i].NowPos.pX || posY != mEvtNpcList[i].NowPos.pY)
				continue;

			if (!mEvtNpcList[i].Visible)
				continue;

			return false;
		}

		return true;
	}
	#endregion

	#region 关卡资源

	public void AddRes(int resFood, int resWater)
	{
		CheckedAddRes(resFood, resWater, true);
	}

	public void FullRes(int resKind)
	{
		// Sets the resource to its bonus-adjusted maximum and refreshes the explore UI so the new
		// value shows at once.
		mRoleStageData.resNowAy[resKind] = GStageMgr.GetResMaxBonus(resKind);
		MonoSingleton<UI_Explore>.Inst.UpdateUI();
	}

	public void SetResNow(int resKind, int setVal)
	{
		CheckedSetResNow(resKind, setVal);
	}

	public void SetMoveCost(int resKind, int setVal)
	{
		CheckedSetMoveCost(resKind, setVal);
	}


	/// <summary>
	/// 检查资源是否足够
	/// </summary>
	/// <param name="isShowMsg">是否显示提示消息.</param>
	public bool ChkResEnough(bool isShowMsg = false)
	{
		// Resource kinds 0 and 1 are checked in order, and the second is not checked when the
		// first fails.
		if (!ChkRes(isShowMsg, 0))
			return false;

		if (!ChkRes(isShowMsg, 1))
			return false;

		return true;
	}

	/// <summary>
	/// 获得某种资源的的当前值
	/// </summary>
	public int GetResNow(EResKind resKind)
	{
		// An out-of-range kind reads as 0 instead of throwing.
		if (GFunction.ChkIdxInAyRange((int)resKind, mRoleStageData.resNowAy))
			return (int)mRoleStageData.resNowAy[(int)resKind];
		else
			return 0;
	}

	/// <summary>
	/// 获得某种资源的的最大值（玩家自身）
	/// </summary>
	public int GetResMax(EResKind resKind)
	{
		// Only kinds 0 and 1 have a maximum; any other kind gets 0, which GetResPercent turns into
		// 0.
		if ((int)resKind < 2)
		{
			return GStageMgr.GetResMaxBonus((int)resKind);
		}

		return 0;
	}

	/// <summary>
	/// 某种资源的比例
	/// </summary>
	public float GetResPercent(EResKind resKind)
	{
		if (GetResMax(resKind) != 0)
		{
			// The float cast avoids integer division; for example, 30 of 120 gives 0.25 rather
			// than 0.
			return (float)GetResNow(resKind) / GetResMax(resKind);
		}

		return 0;
	}

	#endregion

	#region 关卡事件（客户端测试-可断点调试）
	/// <summary>
	/// 触发点击事件
	/// </summary>
	/// <param name="posX">点击处X坐标</param>
	/// <param name="posY">点击处Y坐标</param>
	public void TrigEvt(int posX, int posY)
	{
		// Every gate returns before the UI is locked, so a rejected tap leaves the UI usable.
		if (!ChkResEnough(true))
			return; //资源不足中断操作

		if (!IsPlayerTurn)
			return;

		if (mPlayer.IsOnMove)
			return;

		//新手关卡指引
		if (GData.mIsNovice)
		{
			DLog.Log(null, "指引关卡不容许点击快速跳过!");

			if (!UI_NoviceTeaching.CheckNovice(205, 524)
				&& !UI_NoviceTeaching.CheckNovice(205, 528) //进入关卡战斗教学
				&& !UI_NoviceTeaching.CheckNovice(205, 205042)) //开始进入探索拖拽
			{
				UI_NoviceTeaching.CheckNovice(205, 205051); //将关卡终点至于视野中心
			}
		}

		// In the recenter branch below, UnLock is passed as the completion callback of
		// MoveViewPos.
		MonoSingleton<UI_Explore>.Inst.Lock();

		//可移动判断
		if (mPlayer.IsInPathRange(posX, posY))
		{
			ChkTrigEvent(posX, posY);
			return;
		}

		//快速跳过
		if (GDefine._Debug && mQuickMode)
		{
			PlayerShowPathRange(false);
			PlayCharTransmission(0, posX, posY);
			return;
		}

		// A tap outside the reachable range only recenters the camera on the player.
		mStageMap.MoveViewPos(mPlayer.NowPos.pX, mPlayer.NowPos.pY, MonoSingleton<UI_Explore>.Inst.UnLock);
	}

	/// <summary>
	/// 检查点击处的触发事件
	/// </summary>
	/// <param name="posX">点击处X坐标</param>
	/// <param name="posY">点击处Y坐标</param>
	public void ChkTrigEvent(int posX, int posY)
	{
		UpdateBuffTurn(); //更新Buff回合
		ChkCheat(); //作弊修正
		DelMoveCost(); //扣除移动消耗
		// Costs are read after DelMoveCost, and the position is read before ProcPlayerMove, so the
		// deduction effect plays on the tile the player leaves.
		mStageMap.PlayDelRes(mPlayer.NowPos.pX, mPlayer.NowPos.pY, GetMoveCost(0), GetMoveCost(1));
		PlayerShowPathRange(false);

		ProcPlayerMove(posX, posY); //处理角色移动
	}

	/// <summary>
	/// 添加获得物品
	/// </summary>
	/// <param name="selIdx">选项id</param>
	/// <param name="itemData">物品数据</param>
	public void AddGotItemFromSel(TEvtItemData itemData, int selIdx)
	{
		// The player position is truncated to bytes, and the final flag is true when
		// itemData.isAdd is 0.
		AddGotItem((byte)mPlayer.NowPos.pX, (byte)mPlayer.NowPos.pY, itemData.rewardItem, -1, selIdx, (itemData.isAdd == 0));
	}

	/// <summary>
	/// 返回物品获取消息总数
	/// </summary>
	public int PushItemGotMsg(PacketData sendMsg)
	{
		List<int> gotItemXList = new List<int>();
		List<int> gotItemYList = new List<int>();
		List<int> gotRewardList = new List<int>();

		// Each collected item lands in exactly one group: a set event index wins over a set
		// selection index, and items with neither go to the position-only group.
		for (int i = 0; i < mItemGotList.Count; i++)
		{
			var chkGotData = mItemGotList[i];
			if (chkGotData.evtIdx != -1)
			{
				gotItemYList.Add(i);
			}
			else if (chkGotData.selIdx != -1)
			{
				gotRewardList.Add(i);
			}
			else
			{
				gotItemXList.Add(i);
			}

		}

		// Packet layout: a byte count followed by posX and posY per item; a byte count followed by
		// a ushort evtIdx+1 per item; then a byte count followed by posX, posY and byte selIdx+1
		// per item. Each count is cast to byte.
		sendMsg.Push((byte)gotItemXList.Count, false);
		for (int i = 0; i < gotItemXList.Count; i++)
		{
			var idx = gotItemXList[i];
			var itemData = mItemGotList[idx];
			sendMsg.Push(itemData.posX, false);
			sendMsg.Push(itemData.posY, false);
		}

		sendMsg.Push((byte)gotItemYList.Count, false);
		for (int i = 0; i < gotItemYList.Count; i++)
		{
			var idx = gotItemYList[i];
			var itemData = mItemGotList[idx];
			sendMsg.Push((ushort)(itemData.evtIdx + 1), false);
		}

		sendMsg.Push((byte)gotRewardList.Count, false);
		for (int i = 0; i < gotRewardList.Count; i++)
		{
			var idx = gotRewardList[i];
			var itemData = mItemGotList[idx];
			sendMsg.Push(itemData.posX, false);
			sendMsg.Push(itemData.posY, false);
			sendMsg.Push((byte)(itemData.selIdx + 1), false);
		}

		// Returns the number of items across all three groups, not the number of bytes pushed.
		return mItemGotList.Count;
	}
	#endregion

	#region Buff管理

	/// <summary>
	///  增加或者移除Buff需要调用此方法统合刷新
	/// </summary>
	public void RefreshBuff()
	{
		// A buff counts as expired once mNowTurn is 0 or below.
		if (mIsNeedRefreshBuff)
		{
			List<int> chkDelList = new List<int>();
			for (int i = 0; i < mBuffList.Count; i++)
			{
				if (mBuffList[i].mNowTurn > 0)
					continue;

				chkDelList.Add(i);
			}

			// Indices are removed from highest to lowest so that no removal shifts one still
			// pending; with indices 1 and 3, index 3 goes first and index 1 stays valid.
			for (int i = chkDelList.Count - 1; i >= 0; i--)
			{
				mBuffList.RemoveAt(chkDelList[i]);
			}
			chkDelList.Clear();

			for (int i = 0; i < mDeBuffList.Count; i++)
			{
				if (mDeBuffList[i].mNowTurn > 0)
					continue;

				chkDelList.Add(i);
			}

			for (int i = chkDelList.Count - 1; i >= 0; i--)
			{
				mDeBuffList.RemoveAt(chkDelList[i]);
			}
		}

		// The flag is cleared whether or not a sweep ran.
		mIsNeedRefreshBuff = false;
	}

	/// <summary>
	/// 获得某状态的技能ID
	/// </summary>
	/// <param name="buffIdx">Buff下标.</param>
	/// <param name="isGood">是否为增益Buff.</param>
	public ushort GetBuffIDByIdx(int buffIdx, bool isGood)
	{
		BetterList<TStageBuff> nowShowAy = null;
		if (isGood)
		{
			nowShowAy = mBuffList;
		}
		else
		{
			nowShowAy = mDeBuffList;
		}
		// An invalid index or an empty list yields 0.
		if (GFunction.ChkIdxInBetterList(buffIdx, nowShowAy))
		{
			return (ushort)nowShowAy[buffIdx].mBuffSkillID;
		}

		return 0;
	}

	/// <summary>
	/// 获得某状态的参与计数
	/// </summary>
	/// <param name="buffIdx">Buff下标.</param>
	/// <param name="isGood">是否为增益Buff.</param>
	public int GetBuffNowTurnByIdx(int buffIdx, bool isGood)
	{
		if (isGood)
		{
			if (GFunction.ChkIdxInBetterList(buffIdx, mBuffList))
			{
				return mBuffList[buffIdx].mNowTurn;
			}
		}
		else
		{
			if (GFunction.ChkIdxInBetterList(buffIdx, mDeBuffList))
			{
				return mDeBuffList[buffIdx].mNowTurn;
			}
		}

		return 0;
	}

	/// <summary>
	/// 直接将某Buff从记录的Buff状态中移除
	/// </summary>
	/// <param name="buffIdx">BuffIdx.</param>
	/// <param name="isGood">是否增益.</param>
	public void RemoveBuff(int buffIdx, bool isGood)
	{
		if (isGood)
		{
			// Unlike the getters above, the index is not range-checked here.
			mBuffList.RemoveAt(buffIdx);
		}
		else
		{
			mDeBuffList.RemoveAt(buffIdx);
		}
	}

	/// <summary>
	/// 增加Buff（已经做去重处理）
	/// </summary>
	public void AddBuff(ushort buffID, bool isGood)
	{
		//Buff 去重
		if (ChkSameIDBuff(buffID, isGood))
		{
			// When a buff with the same ID already exists, ChkAddBuffToDo still runs, but nothing
			// is appended.
			ChkAddBuffToDo();
			return;
		}

		if (buffID == 0)
			return;

		// Only the buff staged by SetTempBuff with this same ID is committed; any other ID is
		// dropped silently.
		if (buffID != mTempBuff.mBuffSkillID)
			return;

		ChkAddBuffToDo();

		//新增Buff
		if (isGood)
		{
			mBuffList.Add(mTempBuff);
		}
		else
		{
			mDeBuffList.Add(mTempBuff);
		}
	}

	/// <summary>
	/// 添加Buff根据同效果buff状态直接叠加回合数
	/// </summary>
	public int ChkSameEffBuff(ushort buffID, bool isGood)
	{
		var tempSkill = GFunction.GetSkillData(buffID);
		TSkill skill;
		if ((ushort)tempSkill.skillID == 0)
			return -1;

		BetterList<TStageBuff> tempBuffAy = mDeBuffList;
		if (isGood)
		{
			tempBuffAy = mBuffList;
		}

		for (int i = 0; i < tempBuffAy.Count; i++)
		{
			// Returns the index of the first unexpired buff that has a different ID but shares the
			// skill effect ID. It returns -1 when no such buff exists or when the new skill is
			// unknown.
			if (tempBuffAy[i].mNowTurn <= 0)
				continue;

			if (tempBuffAy[i].mBuffSkillID == buffID)
				continue;

			skill = GFunction.GetSkillData(tempBuffAy[i].mBuffSkillID);
			if ((ushort)skill.skillID == 0)
				continue;
			if ((ushort)skill.skillEffID != (ushort)tempSkill.skillEffID) //相同特效
				continue;

			return i;
		}

		return -1;
	}

	/// <summary>
	/// 增加Buff试做临时数据
	/// </summary>
	public void SetTempBuff(int buffID, int selIdx = -1)
	{
		// Buffs that last zero turns are not staged, so the previous mTempBuff remains.
		if (GFunction.GetStageBuffTurn((ushort)buffID) == 0)
			return;

		mTempBuff = new TStageBuff();
		mTempBuff.mBuffSkillID = buffID;
		mTempBuff.mSkillEffID = GFunction.GetStageBuffEffID((ushort)buffID);
		mTempBuff.mNowTurn = (byte)GFunction.GetStageBuffTurn((ushort)buffID);
		// The maximum turn count starts equal to the remaining turns, and the player's tile is
		// recorded as byte coordinates.
		mTempBuff.mMaxTurn = mTempBuff.mNowTurn;
		mTempBuff.mSelIdx = selIdx;
		mTempBuff.posX = (byte)mPlayer.NowPos.pX;
		mTempBuff.posY = (byte)mPlayer.NowPos.pY;
	}

	#endregion
}
