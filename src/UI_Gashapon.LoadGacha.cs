/*
 * Fills the gacha scroll panel either with a home page of pool entries or with one pool's draw
 * board, and sends recruit requests. RefreshGacha picks the view: an mCurGachaID of 65535 means
 * the home page, and any other value loads that pool. Both loaders first call RecycleGacha to
 * return the old objects to mGachaQueue, mStepQueue, mTargetQueue and mOrderQueue, then clear
 * mGachaList. They take instances from a queue, creating one from a template only when that queue
 * is empty. Each instance is wrapped in a TGacha, filled and added to mGachaList. ConfirmGacha,
 * DoRecurit and ConfirmBuyTicket send message 14/2 with a pool ID and a byte code, then wait for
 * the server.
 */
using UnityEngine;
using System.Collections.Generic; //使用List<T>列表

public partial class UI_Gashapon: UISingleton<UI_Gashapon>
{
	#region 活动卡池
	/// <summary>
	/// Builds one TGacha per home entry that passes the filters, with num as its slot index. A
	/// later call recycles these through RecycleGacha.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void LoadHomePage(System.DateTime dateTime)															//加载首页
	{
		RecycleGacha();																						//回收卡池
		mGachaList.Clear();																					//卡池列表归零
		GameObject obj;                                                         							//模板实例名
		int num = 0;                                                            							//模板实例数
		TGacha gacha;																						//卡池
		// While the rookie recruit teaching step is active, only the newbie entry is built in slot
		// 0. The method then returns early, so the panel clip and scroll reset at the end are
		// skipped.
		if(UI_NoviceTeaching.CheckStep(EMissionStep.GachaRookie, -1) > 0)									//新手招募卡池教程检查
		{
			//********************************************1、新手卡池**********************************************
			if(mGachaQueue.Count <= 0)																		//卡池队列不足时
			{
				// At most one instance is created, and it is enqueued and then dequeued at once.
				// The queue therefore works as a free list that only grows when it runs dry.
				obj = GameObject.Instantiate(mGachaTemplate);												//实例化一个模板
				obj.transform.parent = mGachaPanel.gameObject.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.one;
				obj.transform.localRotation = Quaternion.identity;
				mGachaQueue.Enqueue(obj);																	//放入卡池队列
			}
			obj = mGachaQueue.Dequeue();																	//取出卡池实例
			gacha = new TGacha(obj);																		//实例化卡池
			// num is still 0 here, so the entry takes the first slot and the height returned by
			// GetGachaFrameHeight(0).
			gacha.SetFrontPage(UI_NoviceTeaching.SetupNewbieGachaHome(), num, GetGachaFrameHeight(num), true, false);	//设置卡池显示内容
			mGachaList.Add(gacha);
			//********************************************1、新手卡池**********************************************
			return;
		}
		// Both lists are filled for every entry before the display loop, so the filters see every
		// open pool whatever the dictionary order. For example, a permanent entry with URLID 5 is
		// hidden whenever any timed entry with URLID 5 is open, even if that timed entry comes
		// later.
		BetterList<ushort> onlinesaveList = new BetterList<ushort>();										//卡池保存表现服务器时间是否在卡池首页期限内
		BetterList<ushort> onlinemachineList = new BetterList<ushort>();									//卡池机器表现服务器时间是否在卡池首页期限内
		foreach(var item in GData.mGachaHomeDic)															//遍历卡池首页模板数据
		{
			SetOnlineList(ref onlinesaveList, ref onlinemachineList, item.Value, dateTime);					//设置首页在线列表
		}
		var gachaHomeItor = GData.mGachaHomeDic.GetEnumerator();											//模板字典枚举器实例化
		while(gachaHomeItor.MoveNext())																		//遍历卡池首页模板
		{
			// An instance is made sure of before the filters run. If the entry is then skipped,
			// the spare stays in the queue for the next entry or for a later reload.
			if(mGachaQueue.Count <= 0)																		//卡池队列不足时
			{
				obj = GameObject.Instantiate(mGachaTemplate);												//实例化一个模板
				obj.transform.parent = mGachaPanel.gameObject.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.one;
				obj.transform.localRotation = Quaternion.identity;
				mGachaQueue.Enqueue(obj);																	//放入卡池队列
			}
			TGachaHome gachaHome = gachaHomeItor.Current.Value;												//卡池首页模板
			if(gachaHome.GachaMachineID > 0)																//有卡池机器
			{
				// A stored open year of 0 marks a permanent pool. Such a pool gives way to an open
				// timed pool with the same URLID. A timed pool is shown only if SetOnlineList
				// found its machine open at dateTime.
				if(gachaHome.OpenDate.Year == 0)															//没有开始时间	常驻卡池
				{
					if(onlinesaveList.Contains(gachaHome.URLID))											//同一保存ID有在线的限时卡池
					{
						continue;
					}
				}
				else if(!onlinemachineList.Contains(gachaHome.GachaMachineID))								//限时卡池不在在线列表
				{
					continue;
				}
			}
			// The entry with home ID 1 and no machine is the rookie pool. It is shown only when
			// mIsRookie is set, hire times are nonzero and the remaining time is positive.
			if(gachaHome.GachaHomeID == 1 && gachaHome.GachaMachineID == 0)								//新手卡池
			{
				if(!mIsRookie || mRookieHireTimes == 0 || mRookieRemainTime <= 0)							//新手卡池不可用时不显示
				{
					continue;
				}
			}
			obj = mGachaQueue.Dequeue();																	//取出卡池实例
			gacha = new TGacha(obj);																		//实例化卡池
			TGachaMachine gachaMachine = GFunction.GetGachaMachine(gachaHome.GachaMachineID);				//获取卡池机器
			if(gachaHome.GachaMachineID > 0)
			{
				// Order buttons are built only for entries that have a machine, and the fourth
				// argument of SetFrontPage is true only for these. The last argument is true when
				// the machine's SaleType is 4.
				SetOrderList(gachaMachine, gacha, obj);														//设置卡池订单列表
				gacha.SetFrontPage(gachaHome, num, GetGachaFrameHeight(num), true, gachaMachine.SaleType == 4);	//设置卡池显示内容
			}
			else
			{
				gacha.SetFrontPage(gachaHome, num, GetGachaFrameHeight(num), false, gachaMachine.SaleType == 4);	//设置卡池显示内容
			}
			mGachaList.Add(gacha);
			// num counts only the entries that are shown, so slot indices and frame heights stay
			// contiguous when entries are skipped.
			num++;
		}
		// The clip offset, clip region, panel position and scrollbar are all reset so that the
		// rebuilt list starts at the top. UpdateScrollbars then applies the new scrollbar value.
		mGachaPanel.clipOffset = Vector2.zero;																//设置卡池面板裁剪偏移
		mGachaPanel.baseClipRegion = mGachaClipRegion;														//设置卡池面板裁剪区域
		mGachaPanel.transform.localPosition = Vector3.zero;													//重置卡池面板位置
		mGachaScrollView.verticalScrollBar.value = 0;														//设置卡池滚动控件垂直滚动条值
		mGachaScrollView.UpdateScrollbars();																//更新卡池滚动控件滚动条
	}

	/// <summary>
	/// Only entries with a machine, a nonzero URLID and a nonzero open year count as timed. Each
	/// stored year is added to 2000, and times keep only the hour, with minutes and seconds set to
	/// 0. The window includes the open time but not the close time. For example, with open hour 10
	/// and close hour 12 on the same day, 10:00 counts and 12:00 does not.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void SetOnlineList(
		ref BetterList<ushort> onlinesaveList,
		ref BetterList<ushort> onlinemachineList,
		TGachaHome gachaHome,
		System.DateTime dateTime)																			//设置在线列表
	{
		var nowTime = dateTime;																				//现在时间
		int year;																							//年
		if(gachaHome.GachaMachineID > 0
			&& gachaHome.URLID > 0
			&& gachaHome.OpenDate.Year > 0)																	//开始时间有值	限时卡池
		{
			year = 2000 + (int)gachaHome.OpenDate.Year;														//开始年
			System.DateTime openTime = new System.DateTime(													//实例化卡池开始时间
				year, 
				(int)gachaHome.OpenDate.Month, 
				(int)gachaHome.OpenDate.Day, 
				(int)gachaHome.OpenDate.Hour, 
				0, 0);
			year = 2000 + (int)gachaHome.CloseDate.Year;													//结束年
			System.DateTime closeTime = new System.DateTime(												//实例化卡池结束时间
				year, 
				(int)gachaHome.CloseDate.Month, 
				(int)gachaHome.CloseDate.Day, 
				(int)gachaHome.CloseDate.Hour, 
				0, 0);
			if(nowTime >= openTime														
				&& nowTime < closeTime)																		//现在时间大于等于开放时间且现在时间小于结束时间
			{
				// The Contains checks keep each ID in a list once, even when several open entries
				// share it.
				if(!onlinesaveList.Contains(gachaHome.URLID))												//卡池保存独立ID未加入在线列表
				{
					onlinesaveList.Add(gachaHome.URLID);													//添加进卡池独立保存链表
				}
				if(!onlinemachineList.Contains(gachaHome.GachaMachineID))									//卡池机器未加入在线列表
				{
					onlinemachineList.Add(gachaHome.GachaMachineID);										//添加进卡池机器链表
				}
			}
		}
	}

	/// <summary>
	/// Returns at once when the machine takes no order tickets, and in that case OrderList is not
	/// cleared. For each ticket kind, the pool's own saved count wins over the role's shared count,
	/// so at most one normal and one rare order are added. For example, a saved normal count of 0
	/// with a role count of 3 adds a PublicNormal order for 3.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void SetOrderList(TGachaMachine gachaMachine, TGacha tGacha, GameObject gachaObj)						//设置卡池订单列表
	{
		if(gachaMachine.OrderTicketUsable <= 0)																//卡池不可使用订单
		{
			return;
		}
		TGachaSave gachaSave = GFunction.GetGachaSave(gachaMachine.GachaID);
		tGacha.OrderList.Clear();
		if(gachaSave.NormalOrderTicket > 0)
		{
			InitOrder(tGacha.OrderList, gachaObj.transform, ERecuritType.PrivateNormal, gachaSave.NormalOrderTicket, gachaMachine);	//初始化订单
		}
		else if(GData.mRoleData.NormalOrderTicket > 0)
		{
			InitOrder(tGacha.OrderList, gachaObj.transform, ERecuritType.PublicNormal, GData.mRoleData.NormalOrderTicket, gachaMachine);	//初始化订单
		}
		if(gachaSave.RareOrderTicket > 0)
		{
			InitOrder(tGacha.OrderList, gachaObj.transform, ERecuritType.PrivateRare, gachaSave.RareOrderTicket, gachaMachine);			//初始化订单
		}
		else if(GData.mRoleData.RareOrderTicket > 0)
		{
			InitOrder(tGacha.OrderList, gachaObj.transform, ERecuritType.PublicRare, GData.mRoleData.RareOrderTicket, gachaMachine);		//初始化订单
		}
	}
	#endregion

	#region 物品抽取
	/// <summary>
	/// If the current pool has no data or its ID is 0, the ID is set to the home marker 65535 and a
	/// server time request is sent. The method returns without touching the panel.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void LoadGacha(TGachaMachine gachaMachine)																//加载抽取
	{
		if(!GFunction.HasGachaData(mCurGachaID) || mCurGachaID == 0)										//当前卡池数据不存在
		{
			mCurGachaID = 65535;																			//回到首页
			AskServerTime();																				//请求服务器时间
			return;
		}
		RecycleGacha();																						//回收卡池

		GameObject obj;                             
		mGachaList.Clear();																					//卡池列表归零
		if(mGachaQueue.Count <= 0)																			//卡池队列不足时
		{
			obj = GameObject.Instantiate(mGachaTemplate);													//实例化一个模板
			obj.transform.parent = mGachaPanel.gameObject.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.one;
			obj.transform.localRotation = Quaternion.identity;
			mGachaQueue.Enqueue(obj);																		//放入卡池队列
		}
		obj = mGachaQueue.Dequeue();																		//取出卡池实例
		TGacha newGacha = new TGacha(obj);																	//实例化卡池
		// Orders are set before SetGacha, on the same pool instance.
		SetOrderList(gachaMachine, newGacha, obj);															//设置卡池订单列表
		newGacha.SetGacha(gachaMachine);																	//设置抽卡板
		mGachaList.Add(newGacha);

		GameObject stepObj;																					//步骤实例
		// Each step and target object created here is parented under this pool's instance.
		for(int step = 0; step < gachaMachine.StepNum; step++)												//遍历抽取步骤
		{
			if(mStepQueue.Count <= 0)																		//步骤队列不足时
			{
				stepObj = GameObject.Instantiate(mStepTemplate);											//实例化一个步骤模板
				stepObj.transform.parent = obj.transform;
				stepObj.transform.localScale = Vector3.one;
				stepObj.transform.localPosition = Vector3.one;
				stepObj.transform.localRotation = Quaternion.identity;
				mStepQueue.Enqueue(stepObj);																//放入步骤队列
			}
			stepObj = mStepQueue.Dequeue();																	//取出步骤实例
			newGacha.SetStep(stepObj, step, gachaMachine);													//设置抽取步骤显示
		}

		// The loop reads CardAry[i] for i below TargetNum, so CardAry must hold at least TargetNum
		// cards.
		TTarget[] targetAry = new TTarget[gachaMachine.TargetNum];											//设置靶子数组
		GameObject targetObj;																				//靶子实例
		for(int i = 0; i < targetAry.Length; i++)															//遍历靶子
		{
			if(mTargetQueue.Count <= 0)																		//靶子队列不足时
			{
				targetObj = GameObject.Instantiate(mTargetTemplate);										//实例化一个靶子模板
				targetObj.transform.parent = obj.transform;
				targetObj.transform.localScale = Vector3.one;
				targetObj.transform.localPosition = Vector3.one;
				targetObj.transform.localRotation = Quaternion.identity;
				mTargetQueue.Enqueue(targetObj);															//放入靶子队列
			}
			targetObj = mTargetQueue.Dequeue();																//取出靶子实例
			targetAry[i] = new TTarget(targetObj);
			targetAry[i].SetTarget(gachaMachine.CardAry[i]);												//设置靶子卡牌
		}
		newGacha.SetTarget(gachaMachine, targetAry);														//设置靶子显示

		mGachaPanel.clipOffset = Vector2.zero;																//设置卡池面板裁剪偏移
		mGachaPanel.baseClipRegion = mGachaClipRegion;														//设置卡池面板裁剪区域
		mGachaPanel.transform.localPosition = Vector3.zero;													//重置卡池面板位置
		mGachaScrollView.verticalScrollBar.value = 0;														//设置卡池滚动控件垂直滚动条值
		mGachaScrollView.UpdateScrollbars();																//更新卡池滚动控件滚动条
	}
	#endregion

	#region 新招募活动
	/// <summary>
	/// The stage prerequisite and the storage are checked first. When ConsumeType is 2 and
	/// mHasFreeHire is 0, the request is sent at once. Otherwise the consume check must pass, and
	/// then a two-button box calls DoRecurit with the same praAy on confirm.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void ConfirmGacha(ushort gachaID, ERecuritType recuritType)												//确定卡池
	{
		TGachaMachine gachaMachine = GFunction.GetGachaMachine(gachaID);									//获取卡池机器
		int[] praAy;
		int stageFlag = (int)gachaMachine.StageFin;															//条件
		if(!IsStageClear(stageFlag))																		//达成前置条件
		{
			return;
		}
		if(!IsStorageEnough(gachaMachine, recuritType))
		{
			return;
		}
		praAy = new int[]{gachaID, (int)recuritType};
		if(gachaMachine.ConsumeType == 2 && mHasFreeHire == 0)												//免费抽取且消耗种类为免费一次
		{
			DoRecurit(praAy);
		}
		else
		{
			if(!IsConsumeEnough(gachaMachine, recuritType))													//满足消耗条件
			{
				return;
			}
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg							//确认招募
				(GetRecuritMsg(gachaID, recuritType), DoRecurit, null, true, praAy);							//消息框文字
		}
	}
	/// <summary>
	/// praAy[0] is sent as the ushort pool ID and praAy[1] as a byte. StartWaitServer waits with
	/// the same 14/2 codes, and mHireGachaID records the pool for the mission manager.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void DoRecurit(params int[] praAy)
	{
		GData.ClearLuckyBagCache();
		PacketData pak = new PacketData();
		pak.Push((ushort)praAy[0], false);									//卡池编号
		pak.Push((byte)praAy[1], false);									//订单编号
		pak.SendMsg(14, 2, false);
		GData.mSODSocket.StartWaitServer((byte)14, (byte)2, pak, null);
		GMissionMgr.mHireGachaID = praAy[0];
	}

	/// <summary>
	/// Sends the same packet layout as DoRecurit. Before that, praAy[3] is checked as the crystal
	/// amount, and the method returns if crystals are short.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void ConfirmBuyTicket(params int[] praAy)
	{
		if(!GFunction.IsCrystalEnough((uint)praAy[3],
			null, null))														//检测水晶是否充足
		{
			return;
		}
		GData.ClearLuckyBagCache();
		PacketData pak = new PacketData();
		pak.Push((ushort)praAy[0], false);									//机器ID
		pak.Push((byte)praAy[1], false);									//票据ID
		pak.SendMsg(14, 2, false);
		GData.mSODSocket.StartWaitServer((byte)14, (byte)2, pak, null);
		GMissionMgr.mHireGachaID = praAy[0];
	}
	#endregion

	#region 通用方法
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void RecycleGacha()																						//回收卡池
	{
		// Every shown pool goes back to its queue with its steps, targets and orders; the order
		// copies made for the button row are destroyed.
		for(int i = 0; i < mGachaList.Count; i++)
		{
			TGacha gacha = mGachaList[i];
			gacha.RecoverName();
			// Step slots can be empty and are null-checked, but target and order entries are
			// dequeued without a check.
			for(int j = 0; j < gacha.StepAy.Length; j++)
			{
				if(gacha.StepAy[j].StepObj != null)
				{
					gacha.StepAy[j].StepObj.SetActive(false);
					mStepQueue.Enqueue(gacha.StepAy[j].StepObj);
				}
			}
			for(int j = 0; j < gacha.TargetAy.Length; j++)
			{
				gacha.TargetAy[j].TargetObj.SetActive(false);
				mTargetQueue.Enqueue(gacha.TargetAy[j].TargetObj);
			}
			for(int j = 0; j < gacha.OrderList.Count; j++)
			{
				gacha.OrderList[j].OrderObj.SetActive(false);
				mOrderQueue.Enqueue(gacha.OrderList[j].OrderObj);
			}
			// These extra objects are destroyed rather than queued, so the next load creates them
			// again.
			for(int j = 0; j < gacha.TempObj.Length; j++)
			{
				if(gacha.TempObj[j] != null)
				{
					Destroy(gacha.TempObj[j]);
				}
			}
			gacha.GachaObj.SetActive(false);
			mGachaQueue.Enqueue(gacha.GachaObj);
		}
	}

	/// <summary>
	/// 65535 is the home marker that LoadGacha also sets. dateTime is used only for the home page's
	/// open-pool check.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void RefreshGacha(System.DateTime dateTime)																//刷新卡池
	{
		if(mCurGachaID != 65535)																			//不是首页
		{
			LoadGacha(GFunction.GetGachaMachine(mCurGachaID));												//加载当前卡池
		}
		else																								//首页
		{		
			LoadHomePage(dateTime);																			//加载首页
		}
	}
	#endregion

}
