/*
 * Helpers that work on the shared GData state for store purchases, exchange records, owned-item
 * counts, text lookups and player ID formatting. A purchase runs from CheckBuyProduct to
 * CheckAskProduct, which requests the product's store record from the server unless one is already
 * saved. It then goes to ConfirmBuyProduct, which takes the price and can show a confirm box, and
 * on to BuyProduct, which sends the buy message or offers the crystal store when realMoney is too
 * low. The update methods create exchange saves in GData.mExchangeSaveDic on demand. Text lookups
 * return an empty string for an unknown ID, and player IDs convert between a nine-digit long form,
 * a spaced display form and a short number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class GFunction
{
	#region Common

	/// <summary>
	/// Runs callBack at once, during this call, when a store save exists; otherwise the callback
	/// runs later from a coroutine, after the request is sent.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void CheckAskProduct(EProductType productType, Action callBack = null)
	{
		//已有存档直接回调
		if (HasStoreSave(productType))
			callBack?.Invoke();
		else
		{
			PacketData packetData = new PacketData();
			// The request carries only the product type, narrowed to a ushort.
			packetData.Push<ushort>((ushort)productType, false);
			packetData.SendMsg(14, 13, false);
			// Message 14/13 is both sent and registered with StartWaitServer using the same
			// packet.
			GData.mSODSocket.StartWaitServer(14, 13, packetData, null);
			if (callBack != null)
				CoroutineManager.StartCoroutineEx(WaitForServerResponse(() => callBack()), false);
		}
	}

	//商店购买的显示信息
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void ShowOpenStoreMessage(string msgStr, EEntryType entryType, Action callBack, Action cancelEvt)
	{
		// Both buttons hide the shared message box themselves before doing anything else.
		MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(msgStr,
			(int[] i) =>
			{
				// The message box is hidden before the jump, so it does not stay over the
				// store screen.
				MonoSingleton<UI_MsgBox>.Inst.gameObject.SetActive(false);
				UI_Store.OpenStore(entryType, callBack);
			},
			(int[] i) =>
			{
				MonoSingleton<UI_MsgBox>.Inst.gameObject.SetActive(false);
				// cancelEvt may be null, so the cancel button then only closes the box.
				cancelEvt?.Invoke();
			}, true, new int[0]);
	}

	//检测购买
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void CheckBuyProduct(uint needNum, Action callBack, Action cancelEvt, EProductType productType, string confirmMsg)
	{
		//检测消耗道具
		if (productType != EProductType.All)
		{
			//检测物品够不够
			CheckAskProduct(productType, () =>
			{
				// For EProductType.All no branch runs, so neither callBack nor cancelEvt is
				// invoked.
				ConfirmBuyProduct(productType, callBack, cancelEvt, confirmMsg);
			});
		}
	}

	//确认购买
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void ConfirmBuyProduct(EProductType productType, Action callBack, Action cancelEvt,
		string confirmMsg, uint productPrice = 0)
	{
		//未指定价格则取存档价格
		if (productPrice <= 0)
		{
			// Price is a uint, so the check above only passes on 0; the record comes from
			// GetStoreSave, which CheckAskProduct has tried to fill first.
			TStoreSave storeSave = GetStoreSave(productType);
			productPrice = storeSave.Price;
		}
		//显示购买提示
		if (confirmMsg != string.Empty)
		{
			// Passing string.Empty skips the box and buys at once; cancelling the box runs no
			// callback, because cancelEvt only reaches BuyProduct.
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(confirmMsg, (int[] i) =>
			{
				BuyProduct(productType, productPrice, callBack, cancelEvt);
			}, (int[] i) => { }, true, new int[0]);
		}
		//直接购买
		else
		{
			BuyProduct(productType, productPrice, callBack, cancelEvt);
		}
	}

	/// <summary>
	/// Compares realMoney with the price and sends the purchase only when the player can pay;
	/// callBack only follows a sent request.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void BuyProduct(EProductType productType, uint productPrice, Action callBack, Action cancelEvt)
	{
		// Example: realMoney 50 and price 80 show the shortage box, and no packet is sent.
		if (GData.mRoleData.realMoney < productPrice)
		{
			//元晶不足
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(
				string.Format(GetCommStr(15005), GetCommStr(2), GetCommStr(2)),
				(int[] i) =>
				{
					// The confirm button leads to the Crystal store entry, and the original
					// purchase is not retried afterwards.
					UI_Store.OpenStore(EEntryType.Crystal, null);
				}, (int[] i) =>
				{
					cancelEvt?.Invoke();
				}, true, new int[0]);
		}
		else
		{
			// Field order in the packet is product type (ushort) then price (uint).
			PacketData packetData = new PacketData();
			//购买id
			packetData.Push<ushort>((ushort)productType, false);
			//购买花费
			packetData.Push<uint>(productPrice, false);
			packetData.SendMsg(14, 14, false);
			// Message 14/14 follows the same send-then-wait pattern as the 14/13 query above.
			GData.mSODSocket.StartWaitServer(14, 14, packetData, null);
			CoroutineManager.StartCoroutineEx(WaitForServerResponse(() =>
					{
						callBack?.Invoke();
					}
				), false
			);
		}
	}

	//等待服务器回复
	[MethodImpl(MethodImplOptions.NoInlining)]
	static IEnumerator WaitForServerResponse(Action onResponse)
	{
		// The condition tests only the delegate given to this coroutine, and the callback runs
		// when that condition holds.
		yield return new WaitUntil(() => onResponse != null);
		onResponse();
	}

	//更新兑换票的兑换数量数据
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateExchangedNum(ushort exchangeID, byte exchangedNum)
	{
		//取出存档，不存在则新建
		TExchangeSave dat = GetExchangeSave(exchangeID);
		//赋值兑换数量
		dat.ExchangeNum = exchangedNum;
		//更新数据
		if (!GData.mExchangeSaveDic.ContainsKey(exchangeID))
			GData.mExchangeSaveDic.Add(dat.ExchangeID, dat);
		else
			GData.mExchangeSaveDic[exchangeID] = dat;
	}

	//更新兑换票的兑换即将结束倒计时数据
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateExchangeSecs(ushort exchangeID, uint timeSecs)
	{
		//取出存档，不存在则新建
		TExchangeSave dat = GetExchangeSave(exchangeID);
		//赋值倒计时数据
		dat.Secs = timeSecs;
		//更新数据
		if (!GData.mExchangeSaveDic.ContainsKey(exchangeID))
			GData.mExchangeSaveDic.Add(dat.ExchangeID, dat);
		else
			GData.mExchangeSaveDic[exchangeID] = dat;
	}

	//兑换票存档
	//检测兑换票存档（默认一直记录下去，可根据后续需求删除存档）
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool HasExchangeSave(ushort exchangeID)
	{
		// True only when a save was stored through one of the update methods, which add entries
		// and never remove them.
		if (GData.mExchangeSaveDic.ContainsKey(exchangeID))
			return true;

		return false;
	}

	//得到兑换票存档
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TExchangeSave GetExchangeSave(ushort exchangeID)
	{
		// A missing ID yields a new TExchangeSave for that ID that is not added to the dictionary;
		// callers that need it kept must write it back.
		if (GData.mExchangeSaveDic.ContainsKey(exchangeID))
			return GData.mExchangeSaveDic[exchangeID];
		else
			return new TExchangeSave(exchangeID);
	}

	//物品（兑换）=============================================================
	//得到兑换数据
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TExchangeData GetExchangeData(ushort exchangeID)
	{
		// The fallback record is built fresh on each call and never stored.
		if (GData.mExchangeDataDic.ContainsKey(exchangeID))
			return GData.mExchangeDataDic[exchangeID];
		else
			return new TExchangeData(true);
	}

	//得到兑换组描述
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetExchangeGroupStr(ushort exchangeID)
	{
		if (GData.mExchangeGroupStrDic.ContainsKey(exchangeID))
			return GData.mExchangeGroupStrDic[exchangeID].textStr;
		else
			return string.Empty;
	}

	//得到兑换物描述
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetExchangeItemStr(ushort exchangeID)
	{
		if (GData.mExchangeItemStrDic.ContainsKey(exchangeID))
			return GData.mExchangeItemStrDic[exchangeID].textStr;
		else
			return string.Empty;
	}

	//兑换名称
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetExchangeName(int exchangeKind)
	{
		// exchangeKind is narrowed to ushort, so values above 65535 wrap before the lookup.
		if (GData.mExchangeNameStrDic.ContainsKey((ushort)exchangeKind))
			return GData.mExchangeNameStrDic[(ushort)exchangeKind].textStr1;
		else
			return string.Empty;
	}

	//收藏
	//得到图鉴名称
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetCollectName(ushort collectID)
	{
		return GData.mCollectStrDic.ContainsKey(collectID) ? GData.mCollectStrDic[collectID].textStr1 : string.Empty;
	}

	//得到图鉴描述
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetCollectStr(ushort collectID)
	{
		return GData.mCollectStrDic.ContainsKey(collectID) ? GData.mCollectStrDic[collectID].textStr2 : string.Empty;
	}

	//得到间色石图标
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetCollectIcon(ushort crystalID)
	{
		// Reads the same textStr2 field as GetCollectStr for the given ID.
		return GData.mCollectStrDic.ContainsKey(crystalID) ? GData.mCollectStrDic[crystalID].textStr2 : string.Empty;
	}

	//检测是否拥有足够的
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static uint GetCommItemPossessValue(TCommItemData commItemData)
	{
		//获取指定对象的拥有量
		switch ((ECommItmKind)commItemData.itemKind)
		{
			//货币
			case ECommItmKind.Coin: return GData.mRoleData.gameCoin;
			case ECommItmKind.Money: return GData.mRoleData.realMoney;
			//资源
			case ECommItmKind.Item:
				// For items, itemPraAy[0] holds the item ID, and the count comes from the bag
				// search result.
				TItemData itemData = GFunction.SearchItemInBagByItemID((ushort)(commItemData.itemPraAy[0]));
				return (uint)itemData.ItemCount;
			//秩序
			case ECommItmKind.PublicOrder:
				//公共兵票
				if (commItemData.itemPraAy[0] == 1)
					return GData.mRoleData.NormalOrderTicket;
				//公共军票
				else if (commItemData.itemPraAy[0] == 2)
					return GData.mRoleData.RareOrderTicket;
				else
					return 0;
			case ECommItmKind.PrivateNormalOrder:
				// For private tickets, itemPraAy[0] picks the gacha pool whose save holds the
				// count.
				TGachaSave gachaSave = GFunction.GetGachaSave((ushort)commItemData.itemPraAy[0]);
				return gachaSave.NormalOrderTicket;
			case ECommItmKind.PrivateRareOrder:
				TGachaSave gachaSave2 = GFunction.GetGachaSave((ushort)commItemData.itemPraAy[0]);
				return gachaSave2.RareOrderTicket;
			case ECommItmKind.Heraldic:
				// Medal slots 1 to 3 map to Medal1 to Medal3; any other value gives 0.
				if (commItemData.itemPraAy[0] == 1)
					return GData.mRoleData.Medal1;
				else if (commItemData.itemPraAy[0] == 2)
					return GData.mRoleData.Medal2;
				else if (commItemData.itemPraAy[0] == 3)
					return GData.mRoleData.Medal3;
				else
					return 0;
			//卡池券
			case ECommItmKind.GachaTicket:
				TGachaSave gachaSaveDat = GFunction.GetGachaSave((ushort)commItemData.itemPraAy[0]);
				return gachaSaveDat.Ticket;
			//体力球
			case ECommItmKind.EnergyCharge:
			//轮盘抽选券
			case ECommItmKind.GambleBox:
			//武器
			case ECommItmKind.Weapon:
			//防具
			case ECommItmKind.Armor:
			//护符
			case ECommItmKind.LuckyChar:
			//经验部分
			case ECommItmKind.PlayerExp:
			//居城副产物
			case ECommItmKind.BasicRes:
			//角色相关
			case ECommItmKind.Character:
			// Kinds listed with default have no tracked amount here and fall through to the 0
			// below.
			default: break;
			//友情点
			case ECommItmKind.FriendPoint:
				return GData.mRoleData.FriendPoint;
			//探索点
			case ECommItmKind.SearchPoint:
				return GData.mRoleData.searchPoint;
		}

		return 0;
	}

	//得到物品名称
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetCommItemName(TCommItemData commItemData)
	{
		switch ((ECommItmKind)commItemData.itemKind)
		{
			//货币
			case ECommItmKind.Coin:
			case ECommItmKind.Money:
			//友情点
			case ECommItmKind.FriendPoint:
				// Coin, Money and FriendPoint use the kind value itself as the common-string ID.
				return GetCommStr(commItemData.itemKind);
			//资源
			case ECommItmKind.Item:
				return GetItemName(commItemData.itemPraAy[0]);
			//秩序
			case ECommItmKind.PublicOrder:
				//公共兵票
				if (commItemData.itemPraAy[0] == 1)
					return string.Format(GetCommStr(15011), string.Empty);
				//公共军票
				else if (commItemData.itemPraAy[0] == 2)
					return string.Format(GetCommStr(15012), string.Empty);
				else
					return string.Empty;
			case ECommItmKind.PrivateNormalOrder:
				//个人兵票
				return string.Format(GetCommStr(15011), GetGachaStr(commItemData.itemPraAy[0]));
			case ECommItmKind.PrivateRareOrder:
				//个人军票
				return string.Format(GetCommStr(15012), GetGachaStr(commItemData.itemPraAy[0]));
			case ECommItmKind.Heraldic:
				// Heraldic items have no name text, so reward lines for them show only the amount.
				return string.Empty;
			//卡池券
			case ECommItmKind.GachaTicket:
				// The pool name comes first and common string 15004 is appended after it.
				return GetGachaStr(commItemData.itemPraAy[0]) + GetCommStr(15004);
			//体力球
			case ECommItmKind.EnergyCharge:
			//轮盘抽选券
			case ECommItmKind.GambleBox:
			//武器
			case ECommItmKind.Weapon:
			//防具
			case ECommItmKind.Armor:
			//护符
			case ECommItmKind.LuckyChar:
			//探索点
			case ECommItmKind.SearchPoint:
			//经验部分
			case ECommItmKind.PlayerExp:
			//居城副产物
			case ECommItmKind.BasicRes:
			//角色相关
			case ECommItmKind.Character:
			default: break;
		}

		return string.Empty;
	}

	// The stat line of a reward taken away: its name and the amount lost.
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetMinusRewardStr(int itemKind, int itemPra1, int itemPra2)
	{
		// A temporary item record is built only to reuse GetCommItemName; itemPra1 is the ID or
		// slot and itemPra2 the amount.
		TCommItemData commItemData = new TCommItemData(true);
		commItemData.itemKind = (byte)itemKind;
		commItemData.itemPraAy[0] = itemPra1;
		commItemData.itemPraAy[1] = itemPra2;
		// Example: a removed amount of 5 appends " -5" to the name.
		return GetCommItemName(commItemData) + " -" + itemPra2;
	}

	//检测道具数量
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CheckCommItemPossessEnough(TCommItemData commItemData, int num = 1)
	{
		// itemPraAy[1] is the amount per unit; with 3 and num 2 the player must own at least 6.
		return (GetCommItemPossessValue(commItemData)) >= commItemData.itemPraAy[1] * num;
	}

	#endregion

	#region 邮箱

	//邮箱==============================================================
	//得到邮箱标题
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetMailTitleStr(ushort strID)
	{
		return GData.mMailStrDic.ContainsKey(strID) ? GData.mMailStrDic[strID].textStr1 : string.Empty;
	}

	//得到邮箱内容
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetMailContentStr(ushort strID)
	{
		return GData.mMailStrDic.ContainsKey(strID) ? GData.mMailStrDic[strID].textStr2 : string.Empty;
	}

	//邮箱发信人头像
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ushort GetMailSourceCharId(ushort strID)
    {
        // Returns 0 when the mail string ID is unknown.
        return GData.mMailStrDic.ContainsKey(strID) ? GData.mMailStrDic[strID].charId : (ushort)0;
    }

	//幸运券====================================================
	//得到幸运券标题
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetLuckyBagTitleStr(ushort bagId)
	{
		return GData.mLuckyBagStrDic.ContainsKey(bagId) ? GData.mLuckyBagStrDic[bagId].textStr : string.Empty;
	}

	//角色id
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetLongId()
	{
		// Builds the current player's nine-digit ID from login data.
		return GetLongId(GData.mPlayerLoginInfo.playerID, (uint)GData.mPlayerLoginInfo.serverGroupID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static uint GetShortId(string idStr)
	{
		// Only strings longer than nine characters lose their spaces, so the 11-character display
		// form is accepted while shorter spaced input fails to parse.
		if (idStr.Length > 9)
			idStr = idStr.Replace(" ", string.Empty);

		if (!uint.TryParse(idStr, out _))
			return 0;

		// Anything other than nine digits gives 0, as does text that is not a number.
		if (idStr.Length != 9)
			return 0;

		// Example: "050 001 234" becomes "050001234", and dropping the two group digits leaves
		// 1234.
		return uint.Parse(idStr.Remove(0, 2));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetLongId(uint playerId, uint gsgroupId)
	{
		string returnStr = string.Empty;
		string gorupIdStr = string.Empty;
		string playerIdStr = string.Empty;
		// Nine digits in total: the group part takes at least two and the player part fills the
		// rest.
		int bitnum = 9;
		int playerIdLength = 0;
		// Single-digit groups get a leading zero: 5 gives "05", while 12 stays "12".
		if (gsgroupId > 9)
			gorupIdStr = gsgroupId.ToString();
		else
			gorupIdStr = ("0" + gsgroupId);
		bitnum -= gorupIdStr.Length;

		// A negative value when playerId is too long means no padding, and the result is then
		// longer than nine characters.
		playerIdLength = bitnum - playerId.ToString().Length;

		for (int i = 0; i < playerIdLength; i++)
		{
			if (playerIdStr.Length + playerId.ToString().Length > bitnum)
				break;
			playerIdStr += "0";
		}

		// Example: group 5 and player 1234 give "05" plus "0001234", so "050001234".
		playerIdStr += playerId.ToString();

		returnStr = gorupIdStr + playerIdStr;

		return returnStr;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string SwitchLongIdFormat(string idStr)
	{
		// Needs at least six characters; "050001234" becomes "050 001 234", because the second
		// insert counts the first space.
		idStr = idStr.Insert(3, " ");
		idStr = idStr.Insert(7, " ");
		return idStr;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetFriendMaxCountForLevel(int Level = 0)
	{
		ushort lv = (ushort)Level;
		int result = default;

		// The dictionary indexer throws if the level has no entry, including the default level 0.
		TPlayerLvData tPlayerLvData = GData.mPlayerLvDic[lv];
		result = tPlayerLvData.friendMax;

		// Each friend-list expansion adds 5; a base of 20 with two expansions gives 30.
		result += GData.mRoleData.mFriendExpandCount * 5;

		return result;
	}

	#endregion
}
