/*
 * Runs the store's helper page: it rebuilds the helper list from GData, keeps a pool of clickable
 * head icons in step with that list, and shows one selected helper's Live2D model and price.
 * RefreshHelper rebuilds the data before the icons and the selection, because both read
 * mHelperDisplayData. A purchase records the page, sends the sell data to the server and, on
 * response, asks for the owned helpers again. Model loading is guarded by mIsLoadingHelper so only
 * one load routine starts at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Store : UISingleton<UI_Store>
{
	public void SendBuyHelperProtocol(TL2DSellData data)
	{
		// Recorded before sending so that a later RefreshHelper, which calls SetPage(mStorePage),
		// comes back to the helper page.
		this.mStorePage = UI_Store.EStorePage.Helper;
		// Five fields are pushed in a fixed order, so any change here must match what the server
		// reads.
		PacketData packetData = new PacketData();
		packetData.Push(data.sellId);
		packetData.Push(data.sellCurrency);
		packetData.Push(data.param1);
		packetData.Push(data.param2);
		packetData.Push(data.param3);
		packetData.SendMsg(14, 31);
		GData.mSODSocket.StartWaitServer(14, 31, packetData, null);
		// WaitForServerResponse receives OnSendBuyHelperProtocolResult as its callback.
		CoroutineManager.StartCoroutineEx(WaitForServerResponse(this.OnSendBuyHelperProtocolResult));
	}

	public void OnSendBuyHelperProtocolResult()
	{
		// Clears the flag that OnClickHelperIcon sets, then requests the owned list again.
		this.mIsGreet = false;
		this.AskHelper();
	}

	public void OnSendBuyHelperProtocolSuccess()
	{
		UI_MsgBox.Inst.ShowOneBtnMsg(60126, null, new int[0]);
	}

	public void OnSendBuyHelperProtocolFail()
	{
		UI_MsgBox.Inst.ShowOneBtnMsg(56758, this.OnBuyHelperFailMsg, new int[0]);
	}

	private void OnBuyHelperFailMsg(params int[] praAy)
	{
		// As on the set-helper screen, a failed purchase asks for the owned list again.
		this.AskHelperPreserved();
	}

	public void SetCurrentDisplayHelperIndex(int idx)
	{
		// With no entries the method returns before touching the index or the model.
		if (this.mHelperDisplayData.Count <= 0)
		{
			return;
		}
		// Wraps around: with 3 entries, -1 becomes 2 and 3 becomes 0. Any index above the end goes
		// to 0, not to its remainder.
		if (idx < 0)
		{
			idx = this.mHelperDisplayData.Count - 1;
		}
		else if (idx >= this.mHelperDisplayData.Count)
		{
			idx = 0;
		}
		this.mCurrentHelperDisplayIndex = idx;
		UI_Store.SortingInfo szInfo = this.mHelperDisplayData[this.mCurrentHelperDisplayIndex];
		this.mHelperTalkData = GFunction.GetHometownTalkDataById(szInfo.sellDataCache.groupId);
		this.LoadHelperL2D(this.mHelperTalkData, this.mHelperTalkData.charId);
		// Walks every pooled icon, hidden ones included, so only the icon at idx stays selected.
		for (int i = 0; i < this.mHelperIconObjectList.Count; i++)
		{
			UI_Store.HelperIcon taInfo = this.mHelperIconObjectList[i];
			if (idx == i)
			{
				taInfo.SetSelectState(true);
			}
			else
			{
				taInfo.SetSelectState(false);
			}
		}
		if (szInfo.isBought)
		{
			GameObjectUtil.SetGobjActive(this.mBuyHelperBtn.gameObject, false);
			GameObjectUtil.SetGobjActive(this.mBuyPriceRoot.gameObject, false);
		}
		else
		{
			GameObjectUtil.SetGobjActive(this.mBuyHelperBtn.gameObject, true);
			GameObjectUtil.SetGobjActive(this.mBuyPriceRoot.gameObject, true);
			// A discountPrice of zero means no discount and shows param3 alone. Otherwise discount
			// 80 and param3 100 give the coloured "80" followed by a white "/ 100".
			if (szInfo.sellDataCache.discountPrice == 0U)
			{
				this.mBuyPriceText.text = szInfo.sellDataCache.param3.ToString();
			}
			else
			{
				UILabel uilabel = this.mBuyPriceText;
				uilabel.text = string.Concat(new string[]
				{
					"[",
					GConst.COLOR_AY[1],
					"]",
					szInfo.sellDataCache.discountPrice.ToString(),
					" [FFFFFF]/ ",
					szInfo.sellDataCache.param3.ToString()
				});
			}
		}
	}

	public void OnClickHelperIcon(GameObject obj)
	{
		for (int i = 0; i < this.mHelperIconObjectList.Count; i++)
		{
			UI_Store.HelperIcon taInfo = this.mHelperIconObjectList[i];
			// Matching is by GameObject reference. The icon's list position is its display index
			// because UpdateHelperIconList keeps both lists aligned.
			if (taInfo.iconObj == obj)
			{
				this.mIsGreet = true;
				this.SetCurrentDisplayHelperIndex(i);
				break;
			}
		}
	}

	public void RefreshHelper()
	{
		this.RefreshHelperData();
		this.SetPage(this.mStorePage);
		this.mProductParent.SetActive(false);
		GameObjectUtil.SetGobjActive(this.mHelperParent, true);
		this.UpdateHelperIconList();
		// The kept index is wrapped against the rebuilt list, so it falls to 0 if the list shrank
		// below it.
		this.SetCurrentDisplayHelperIndex(this.mCurrentHelperDisplayIndex);
	}

	private void RefreshHelperData()
	{
		this.mHelperDisplayData = new List<UI_Store.SortingInfo>();
		for (int i = 0; i < GData.mL2DHelperInStoreList.Count; i++)
		{
			ushort iSellID = GData.mL2DHelperInStoreList[i];
			TL2DSellData l2DSellData = GFunction.GetL2DSellData(iSellID);
			// An entry whose sellId is 0 is skipped, so display indices count only valid sell
			// records.
			if (l2DSellData.sellId != 0)
			{
				UI_Store.SortingInfo item = default(UI_Store.SortingInfo);
				// Ownership is read from the bit at saveIdx - 1, so saveIdx 3 tests bit 2.
				if (GFunction.GetBit0_n(GData.mL2DHelperPreservedFlag, (int)(l2DSellData.saveIdx - 1)) == 1)
				{
					item.isBought = true;
				}
				else
				{
					item.isBought = false;
				}
				item.sellDataCache = l2DSellData;
				this.mHelperDisplayData.Add(item);
			}
		}
	}

	private void UpdateHelperIconList()
	{
		if (this.mHelperIconObjectList.Count < this.mHelperDisplayData.Count)
		{
			// The first pooled icon serves as the template, so the list must already hold at least
			// one icon.
			UI_Store.HelperIcon taInfo = this.mHelperIconObjectList[0];
			for (int k = this.mHelperIconObjectList.Count; k < this.mHelperDisplayData.Count; k++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(taInfo.iconObj);
				gameObject.transform.parent = taInfo.iconObj.transform.parent;
				// Each clone is spaced 150 units along x from the template, so k = 2 sits 300
				// units to its right.
				gameObject.transform.localPosition = taInfo.iconObj.transform.localPosition + new Vector3(150f * (float)k, 0f, 0f);
				gameObject.transform.localRotation = taInfo.iconObj.transform.localRotation;
				gameObject.transform.localScale = taInfo.iconObj.transform.localScale;
				UI_Store.HelperIcon item = default(UI_Store.HelperIcon);
				item.iconObj = gameObject;
				this.mHelperIconObjectList.Add(item);
				UIEventListener.Get(gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickHelperIcon);
			}
		}
		for (int i = 0; i < this.mHelperDisplayData.Count; i++)
		{
			UI_Store.HelperIcon taInfo2 = this.mHelperIconObjectList[i];
			GameObjectUtil.SetGobjActive(taInfo2.iconObj, true);
			UI_Store.SortingInfo szInfo = this.mHelperDisplayData[i];
			if (szInfo.isBought)
			{
				taInfo2.SetMaskState(true, GFunction.GetCommStr(60128));
			}
			else
			{
				taInfo2.SetMaskState(false, string.Empty);
			}
			THometownTalkData hometownTalkDataById = GFunction.GetHometownTalkDataById(szInfo.sellDataCache.groupId);
			GFunction.SetCharHead(taInfo2.iconObj, hometownTalkDataById.charId, false, true);
		}
		// Surplus icons are hidden, not destroyed, so a later, longer list can use them again.
		int count = this.mHelperDisplayData.Count;
		if (count < this.mHelperIconObjectList.Count)
		{
			for (int j = count; j < this.mHelperIconObjectList.Count; j++)
			{
				UI_Store.HelperIcon taInfo3 = this.mHelperIconObjectList[j];
				GameObjectUtil.SetGobjActive(taInfo3.iconObj, false);
			}
		}
	}

	private void LoadHelperL2D(THometownTalkData talkData, ushort iCharId)
	{
		if (!this.mIsLoadingHelper)
		{
			CoroutineManager.StartCoroutineEx(this.LoadHelperL2DRoutine(talkData, iCharId));
		}
		else
		{
			// While a load runs, a new request only sets the reload flag instead of starting a
			// second routine.
			this.mIsHelperL2DneedReload = true;
		}
	}

	private void OnBuyHelperClose()
	{
		// The model is unloaded only when no load is running. The reload flag below is cleared in
		// every case, which drops a pending reload.
		if (!this.mIsLoadingHelper)
		{
			if (this.mHelperL2DModel)
			{
				this.StopCurrentHelperLive2DVoice();
				CoroutineManager.StartCoroutineEx(this.mHelperL2DModel.SafeUnLoadAndDestroy());
				this.mHelperL2DModel = null;
				this.mCurrentHelperLive2DModelName = string.Empty;
			}
		}
		this.mIsHelperL2DneedReload = false;
	}

	private void PlayCurrentHelperLive2DVoice(int SoundID)
	{
		if (this.mHelperL2DModel)
		{
			// Stopping first keeps two voices from overlapping.
			this.mHelperL2DModel.StopVoice();
			this.mHelperL2DModel.PlayVoice(SoundID);
		}
	}

	private void StopCurrentHelperLive2DVoice()
	{
		if (this.mHelperL2DModel)
		{
			this.mHelperL2DModel.StopVoice();
			this.mHelperVoice2Timer = -1f;
		}
	}

	private TTalkMessage GetHelperTalkMessage(int sensorIdx)
	{
		TTalkMessage result = default(TTalkMessage);
		if (this.mHelperTalkData.charId <= 0 || this.mHelperTalkData.groupId <= 0)
		{
			return result;
		}
		if (this.mHelperTalkData.messageList == null)
		{
			return result;
		}
		// Sensor indices from 272 upward match nothing. Indices 256 to 271 use GConst.WORD_CHECK,
		// and lower ones use an area lookup.
		if (sensorIdx >= 272)
		{
			return result;
		}
		List<TTalkMessage> list = new List<TTalkMessage>();
		if (sensorIdx >= 256)
		{
			// For example, sensorIdx 258 reads WORD_CHECK[2].
			ushort wOffst = GConst.WORD_CHECK[sensorIdx - 256];
			for (int i = 0; i < this.mHelperTalkData.messageList.Count; i++)
			{
				if (THometownTalkData.FindBySensor2(this.mHelperTalkData.messageList[i], wOffst))
				{
					list.Add(this.mHelperTalkData.messageList[i]);
				}
			}
		}
		else if (sensorIdx >= 0)
		{
			int index = -1;
			// Finds the position of sensorIdx within sensorAreaIdAy. That position, not the sensor
			// id, selects the DWORD_CHECK mask.
			for (int k = 0; k < this.mHelperTalkData.sensorAreaIdAy.Length; k++)
			{
				if (this.mHelperTalkData.sensorAreaIdAy[k] == sensorIdx)
				{
					index = k;
					break;
				}
			}
			if (index >= 0 && index < GConst.DWORD_CHECK.Length)
			{
				uint num = GConst.DWORD_CHECK[index];
				for (int l = 0; l < this.mHelperTalkData.messageList.Count; l++)
				{
					if (THometownTalkData.FindBySensor(this.mHelperTalkData.messageList[l], num))
					{
						list.Add(this.mHelperTalkData.messageList[l]);
					}
				}
			}
		}
		// Picks one match at random, since Range's upper bound is exclusive. With no matches, a
		// negative sensorIdx included, the default message is returned.
		if (list.Count > 0)
		{
			int index2 = UnityEngine.Random.Range(0, list.Count);
			result = list[index2];
		}
		return result;
	}
}
