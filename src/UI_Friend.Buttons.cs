/*
 * Handles the taps, drags and button presses of the friend screen: switching pages, searching by
 * ID, sorting and filtering, answering friend requests, and picking a friend or stage partner.
 * Most handlers return early while mIsListMoving is set, so input is ignored while the list is
 * moving. Server requests are built as a PacketData, sent with a two-part message code, and the
 * socket then waits for a reply under the same code. The remove, cancel and message buttons only
 * store which callback to run and then start CloseBoxTween on the box. The drag handler reuses a
 * fixed set of row objects rather than making one per friend.
 */
using System;
using UnityEngine;
using DG.Tweening;

public partial class UI_Friend : UISingleton<UI_Friend>
{
	/// <summary>
	/// Writes a leading zero byte, then the ID, AI and level in that order, and hands the packet to
	/// BattleSys.getFriend instead of sending it to the server; the push order sets the packet
	/// layout.
	/// </summary>
	private void SendBattleSysNpcData(ushort charId, ushort charAI, byte charLv)
	{
		PacketData packetData = new PacketData();
		packetData.Push((byte)0);
		packetData.Push(charId);
		packetData.Push(charAI);
		packetData.Push(charLv);
		BattleSys.getFriend(packetData);
	}

	private void OnClick_CharacterBox(GameObject aObj)
	{
		TFriendData friend = default(TFriendData);
		if (mIsListMoving)
		{
			return;
		}
		switch (mPage)
		{
		case EFriendPage.FRIEND_LIST:
			friend = FindFriendDataForList(aObj);
			// A pending mFriendCallBack takes the selection once: it is cleared after the call and
			// page 1 is closed, so the next tap opens the message box instead.
			if (mFriendCallBack != null)
			{
				mFriendCallBack(friend);
				mFriendCallBack = null;
				MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
			}
			else
			{
				OpenFriendMessage(EFriendPage.FRIEND_MESSAGE, friend);
			}
			break;
		case EFriendPage.SET_PARTNER:
		{
			ushort charId = default(ushort);
			byte charLv = default(byte);
			ushort charAI = default(ushort);
			// When the stage has its own partner, the tapped row is ignored and the selection
			// becomes that stage NPC with friendId 0; its data goes straight to BattleSys.
			if (ChkStageHasParPartner())
			{
				GFunction.GetStagePartner(mStageId, ref charId, ref charLv, ref charAI);
				friend.friendId = 0u;
				friend.friendLeaderId = charId;
				SendBattleSysNpcData(charId, charAI, charLv);
			}
			else
			{
				friend = FindFriendDataForList(aObj);
			}
			UI_NoviceTeaching.CheckNovice(206, 604);
			mChooseFriendID = friend.friendId;
			mChooseFriendCardID = friend.friendLeaderId;
			// The same check runs again: a stage NPC opens the explore settings at once, while a
			// real friend is requested from the server first.
			if (ChkStageHasParPartner())
			{
				OpenExploreSetting(friend.friendId, friend.friendLeaderId);
			}
			else
			{
				BattleSys.sendToGetFriend(friend.friendId);
			}
			break;
		}
		}
	}

	private void ListOnDragEvent(GameObject aObj, Vector2 mPos)
	{
		float dragY = mPos.y;
		float offsetY = mFriendPanel.clipOffset.y;
		// With 7 or fewer entries every row fits on screen, so rows are never recycled.
		if (mFriendDataList.Count <= 7)
		{
			return;
		}
		if (dragY > 0f)
		{
			// Dragging up past mMoveSpacing per step moves the top row to BOX_SPACING below the
			// last row and fills it with entry mFriendidx + 6. For example, mFriendidx 0 becomes
			// 1, and the row shows entry 7.
			if (mGuestAndFriendCount > mFriendidx && -(offsetY / (float)(mFriendidx + 1)) >= mMoveSpacing)
			{
				mTempObj = mFriendObjList[0];
				mFriendObjList.RemoveAt(0);
				TransformUtil.SetLocalPositionY(mTempObj.friendObj.transform, mFriendObjList[mFriendObjList.Count - 1].friendObj.transform.localPosition.y - BOX_SPACING);
				mFriendObjList.Insert(mFriendObjList.Count, mTempObj);
				mFriendidx++;
				int aObjId = mFriendidx + 7 - 1;
				DoPreSetFriendBoxData(mTempObj, aObjId, mFriendSortData.SortKind);
			}
		}
		else if (0 < mFriendidx && -(offsetY / (float)(mFriendidx + 1)) <= mMoveSpacing)
		{
			// Dragging down does the reverse: the bottom row moves above the top one and shows
			// entry mFriendidx after the decrement.
			mTempObj = mFriendObjList[mFriendObjList.Count - 1];
			mFriendObjList.RemoveAt(mFriendObjList.Count - 1);
			TransformUtil.SetLocalPositionY(mTempObj.friendObj.transform, mFriendObjList[0].friendObj.transform.localPosition.y + BOX_SPACING);
			mFriendObjList.Insert(0, mTempObj);
			mFriendidx--;
			DoPreSetFriendBoxData(mTempObj, mFriendidx, mFriendSortData.SortKind);
		}
	}

	private void B_FriendList()
	{
		if (!mIsListMoving)
		{
			mPage = EFriendPage.FRIEND_LIST;
			ShowUI();
		}
	}

	private void B_FriendCheck()
	{
		if (!mIsListMoving)
		{
			mPage = EFriendPage.FRIEND_CHECK;
			ShowUI();
		}
	}

	private void B_FriendSearch()
	{
		if (!mIsListMoving)
		{
			mPage = EFriendPage.FRIEND_SERACH;
			ShowUI();
		}
	}

	private void B_AddFriendCount()
	{
		if (mIsListMoving)
		{
			return;
		}
		UI_Store.BuyProduct(EProductType.FriendExpand, null, null);
	}

	private void B_FriendInvite()
	{
		PacketData packetData = new PacketData();
		// The invite request carries no body, only the 2/6 code.
		packetData.SendMsg(2, 6);
		GData.mSODSocket.StartWaitServer(2, 6);
	}

	private void B_Search()
	{
		uint aUID = 0u;
		// Only numeric input exactly nine characters long is sent. Your own ID, the wrong length,
		// or non-numeric text all show message 50015.
		if (uint.TryParse(mInputSearchID.value, out aUID))
		{
			if (mInputSearchID.value.Length == 9)
			{
				aUID = GFunction.GetShortId(mInputSearchID.value);
				if (aUID == GData.mPlayerLoginInfo.playerID)
				{
					MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50015), (UI_MsgBox.MsgBoxEvt)delegate
					{
					});
				}
				else
				{
					PacketData packetData = new PacketData();
					packetData.Push(aUID);
					packetData.SendMsg(15, 7);
					GData.mSODSocket.StartWaitServer(15, 7);
				}
			}
			else
			{
				MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50015), (UI_MsgBox.MsgBoxEvt)delegate
				{
				});
			}
		}
		else
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50015), (UI_MsgBox.MsgBoxEvt)delegate
			{
			});
		}
	}

	private void B_Sort()
	{
		if (!mIsListMoving)
		{
			MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(ESortPage.Friend, mFriendSortData, false, UpdateList);
		}
	}

	private void B_Switch()
	{
		FriendItem.EFriendShowType eFriendShowType;
		if (mIsListMoving)
		{
			return;
		}
		if (mFriendObjList.Count > 0)
		{
			// The new type is the first row's type flipped: TypeB when its value is 0, otherwise
			// TypeA. It is then applied to every row so all rows match.
			eFriendShowType = ((mFriendObjList[0].friendObjShowType != 0) ? FriendItem.EFriendShowType.TypeA : FriendItem.EFriendShowType.TypeB);
			for (int i = 0; i < mFriendObjList.Count; i++)
			{
				mFriendObjList[i].SwitchShowType(eFriendShowType, mPage == EFriendPage.FRIEND_LIST || mPage == EFriendPage.SET_PARTNER);
			}
		}
	}

	private void B_AllRefuse()
	{
		// IsWaitServer stops a second request from going out while one is pending. The confirm
		// text includes the count from GData.mChkFriendDataList.
		if (!mIsListMoving && mFriendObjList.Count > 0 && !GFunction.IsWaitServer())
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(50024), GData.mChkFriendDataList.Count), delegate
			{
				PacketData packetData = new PacketData();
				GData.mSODSocket.StartWaitServer(15, 21);
				packetData.SendMsg(15, 21);
			}, null, true);
		}
	}

	private void B_Remove(GameObject aBtn)
	{
		GameObject aObj = null;
		// The button's parent is the row box. The stored callback is the only thing that makes
		// Remove differ from Cancel once the tween ends.
		mFriendRemoveCallBack = mFriendRemoveBtn2EvtCallBack;
		aObj = aBtn.transform.parent.gameObject;
		CloseBoxTween(aObj);
	}

	private void B_Canel(GameObject aBtn)
	{
		GameObject aObj = null;
		mFriendRemoveCallBack = mFriendRemoveBtn1EvtCallBack;
		aObj = aBtn.transform.parent.gameObject;
		CloseBoxTween(aObj);
	}

	private void B_Agree(GameObject aBtn)
	{
		if (mIsListMoving)
		{
			return;
		}
		if (GFunction.IsWaitServer())
		{
			return;
		}
		byte mAnswer = 0;
		uint friendId = 0u;
		GameObject gameObject = aBtn.transform.parent.gameObject;
		TFriendData friend = FindFriendDataForList(gameObject);
		// The row's friendIdx is sent as the answer byte, followed by the friend ID.
		mAnswer = friend.friendIdx;
		friendId = friend.friendId;
		PacketData packetData = new PacketData();
		packetData.Push(mAnswer);
		packetData.Push(friendId);
		packetData.SendMsg(15, 4);
		GData.mSODSocket.StartWaitServer(15, 4);
	}

	private void B_Refuse(GameObject aBtn)
	{
		GameObject gameObject;
		TFriendData aData;
		if (mIsListMoving)
		{
			return;
		}
		gameObject = aBtn.transform.parent.gameObject;
		aData = FindFriendDataForList(gameObject);
		// Refusal goes through RemoveFriend with the FRIEND_REFUSE page, not a direct packet.
		RemoveFriend(EFriendPage.FRIEND_REFUSE, aData);
	}

	private void B_MessageBtnEvt1()
	{
		mFriendMsgCallBack = mFriendMsgBtn1EvtCallBack;
		CloseBoxTween(mFriendMessage);
	}

	private void B_MessageBtnEvt2()
	{
		mFriendMsgCallBack = mFriendMsgBtn2EvtCallBack;
		CloseBoxTween(mFriendMessage);
	}

	private void GoToCharacterInfo(GameObject aObj)
	{
		TFriendData friendData = FindFriendDataForList(aObj);
		PacketData packetData = new PacketData();
		packetData.Push(friendData.friendId);
		packetData.SendMsg(15, 2);
		GData.mSODSocket.StartWaitServer(15, 2);
	}

	private void B_SortOK()
	{
		// Filter i being fully opaque sets bit i of mFilterByteData, and any other alpha clears
		// it. The sort label keeps the text before the first '(', so "Level (High)" shows "Level
		// ".
		for (int i = 0; i < mFilterUI.Length; i++)
		{
			if (mFilterUI[i].alpha == 1f)
			{
				GFunction.SetBit0_7(ref mFilterByteData, i, 1);
				continue;
			}
			GFunction.SetBit0_7(ref mFilterByteData, i, 0);
		}
		UpdateList();
		mSortIndex = mScrollFilter.SelectedIndex;
		string[] array = mSortStrList[mSortIndex].Split('(');
		mSortL.text = array[0];
		GameObjectUtil.SetGobjActive(mSortObj, false);
	}

	private void B_SortClose()
	{
		// Closing makes every filter opaque again but leaves mFilterByteData unchanged until the
		// next OK.
		for (int i = 0; i < mFilterUI.Length; i++)
		{
			mFilterUI[i].alpha = 1f;
		}
		GameObjectUtil.SetGobjActive(mSortObj, false);
	}
}
