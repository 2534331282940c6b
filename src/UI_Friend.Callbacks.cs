/*
 * Handles server replies and UI callbacks for the friend screen. GetParnterList decodes a partner
 * packet into GData.mParnterDataList, placing entries with a nonzero type byte before type-zero
 * ones, then either re-titles the bottom bar or opens the partner page directly. Several handlers
 * slide mListObj out and only clear and redraw the list once that tween ends, handing their
 * context over through small state objects. Static flags such as mIsNeesGetPantnerList decide
 * whether the next open asks the server again or reuses cached data, and ChkPartnerListTime raises
 * that flag once its timestamp is more than 60 seconds old.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Friend : UISingleton<UI_Friend>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetParnterList(PacketData rMsg)
	{
		// Clearing the flag first marks the cache as fresh, so later opens reuse it until
		// ChkPartnerListTime or ReceiveChooseFriend raises the flag again.
		UI_Friend.mIsNeesGetPantnerList = false;
		// A leading count byte is followed by that many entries in a fixed field order; reads must
		// match the sender's order exactly or every later field shifts. A count of 0 adds nothing,
		// but the count and the page still update.
		byte b = rMsg.Get<byte>(false);
		List<TFriendData> list = new List<TFriendData>();
		for (int i = 0; i < (int)b; i++)
		{
			TFriendData item = new TFriendData(true);
			// friendIdx is the 1-based position in the packet, not in the final list; the third
			// entry read gets 3 even if it ends up after entries read later.
			item.friendIdx = (byte)(i + 1);
			item.friendType = rMsg.Get<byte>(false);
			item.isGetFriendPoint = rMsg.Get<byte>(false);
			item.friendId = rMsg.Get<uint>(false);
			item.friendName = rMsg.Get<string>(false);
			item.friendLv = rMsg.Get<uint>(false);
			item.lastOnline = rMsg.Get<uint>(false);
			item.friendLeaderId = rMsg.Get<ushort>(false);
			item.friendLeaderLv = rMsg.Get<ushort>(false);
			item.friendLeaderHp = rMsg.Get<ushort>(false);
			item.friendLeaderAtk = rMsg.Get<ushort>(false);
			item.friendLeaderDef = rMsg.Get<ushort>(false);
			item.friendLeaderHeaf = rMsg.Get<ushort>(false);
			item.isOpenSkill = rMsg.Get<byte>(false);
			item.wpID = rMsg.Get<ushort>(false);
			item.breakCount = rMsg.Get<byte>(false);
			item.friendMessage = rMsg.Get<string>(false);
			// Nonzero types go straight into the shared list, while type-zero entries wait locally
			// and are appended after the loop. For example, types [0,1,0,2] end up ordered 1, 2,
			// 0, 0, with packet order kept within each group.
			if (item.friendType != 0)
			{
				GData.mParnterDataList.Add(item);
			}
			else
			{
				list.Add(item);
			}
		}
		for (int j = 0; j < list.Count; j++)
		{
			GData.mParnterDataList.Add(list[j]);
		}
		// The count covers the whole shared list after the appends, not just this packet's
		// entries.
		this.mFriendCount = GData.mParnterDataList.Count;
		// When a title change is wanted, the partner page opens through the bottom bar's callback;
		// otherwise it opens at once.
		if (this.mIsNeedChangeTitle)
		{
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(30013), true, new Action(this.OnTitleOpenSetPantner), new Action(this.OnTitleOpenSetPantnerBack));
		}
		else
		{
			this.OpenSetPantner();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AgreeOrRefuse(uint friendId = 0u)
	{
		// The state object carries friendId and this to the tween's end callback. With the default
		// 0, only check entries whose friendId is 0 are removed there.
		UI_Friend.AgreeOrRefuseState state = new UI_Friend.AgreeOrRefuseState();
		state.friendId = friendId;
		state.owner = this;
		this.MoveTweenOut(this.mListObj.transform, new TweenCallback(state.OnTweenOut));
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ReloadList(uint friendId = 0u)
	{
		UI_Friend.ReloadListState state = new UI_Friend.ReloadListState();
		state.friendId = friendId;
		state.owner = this;
		// Only the friend list page is redrawn; on any other page the call does nothing.
		if (this.mPage == UI_Friend.EFriendPage.FRIEND_LIST)
		{
			this.MoveTweenOut(this.mListObj.transform, new TweenCallback(state.OnTweenOut));
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ReciveAddFriend(PacketData rMsg)
	{
		// The result code picks the message. The uint after it is read and discarded to keep the
		// packet position, and codes outside 0–7 show nothing.
		byte b = rMsg.Get<byte>(false);
		rMsg.Get<uint>(false);
		switch (b)
		{
		case 0:
			// Most messages fill in the searched player's name from mSearchFriendObj; codes 4 and
			// 6 show fixed text.
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50006), this.mSearchFriendObj.GetName()), new UI_MsgBox.MsgBoxEvt(this.OnEvent_CallBack_InvitedByFriend), new int[0]);
			break;
		case 1:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50007), this.mSearchFriendObj.GetName()), new UI_MsgBox.MsgBoxEvt(this.OnEvent_CallBack_WaitingConfirmFull), new int[0]);
			break;
		case 2:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50008), this.mSearchFriendObj.GetName()), new UI_MsgBox.MsgBoxEvt(this.OnEvent_CallBack_WaitingConfirm), new int[0]);
			break;
		case 3:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50009), this.mSearchFriendObj.GetName()), new UI_MsgBox.MsgBoxEvt(this.OnEvent_CallBack_FriendInvitedAgain), new int[0]);
			break;
		case 4:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50010), new UI_MsgBox.MsgBoxEvt(this.OnEvent_CallBack_FriendMaxCount), new int[0]);
			break;
		case 5:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(50011), this.mSearchFriendObj.GetName()), new UI_MsgBox.MsgBoxEvt(this.OnEvent_CallBack_FriendListFull), new int[0]);
			break;
		case 6:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50012), new UI_MsgBox.MsgBoxEvt(this.OnEvent_CallBack_NetworkError), new int[0]);
			break;
		case 7:
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(50013), new UI_MsgBox.MsgBoxEvt(this.OnEvent_CallBack_PartnerListFull), new int[0]);
			break;
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateUnreadInviteCount()
	{
		// The badge shows only for a positive count, but the label text is set either way, so it
		// reads 0 while hidden.
		if (GData.mUnreadFriendInviteCount > 0)
		{
			GameObjectUtil.SetGobjActive(this.mCheckCount, true);
		}
		else
		{
			GameObjectUtil.SetGobjActive(this.mCheckCount, false);
		}
		this.mUnreadInviteCountLabel.text = GData.mUnreadFriendInviteCount.ToString();
		// The bottom menu hint is refreshed only while that bar exists and is visible.
		if (UISingleton<UI_MainBottom>.ExistAndVisible)
		{
			MonoSingleton<UI_MainBottom>.Inst.updateMenuHint();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateFriendCount()
	{
		// The label joins the current count and the limit returned by GFunction.GetFriendMaxCount
		// for mFriendMaxCount.
		this.mFriendCountLabel.text = this.mFriendCount + "?" + GFunction.GetFriendMaxCount(this.mFriendMaxCount);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ReceiveChooseFriend()
	{
		// Choosing a card other than the one recorded marks the partner list stale, so the next
		// open fetches it again.
		if (this.mChooseFriendCardID != (ushort)BattleSys.friend.cardID)
		{
			UI_Friend.mIsNeesGetPantnerList = true;
		}
		this.OpenExploreSetting(this.mChooseFriendID, (ushort)BattleSys.friend.cardID);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ChkPartnerListTime()
	{
		// A stamp of zero or less means no check is pending, and a raised flag means a fetch is
		// already due; both cases return early.
		if (GData.mStaticChkPantnerTicks <= 0L)
		{
			return;
		}
		if (UI_Friend.mIsNeesGetPantnerList)
		{
			return;
		}
		DateTime now = DateTime.Now;
		// Ticks are 100 ns units. For a stamp set 61 seconds ago, TotalSeconds is 61 > 60, so the
		// stamp becomes -1, which stops further checks until it is set again, and the fetch flag
		// is raised.
		TimeSpan timeSpan = new TimeSpan(now.Ticks - GData.mStaticChkPantnerTicks);
		if (timeSpan.TotalSeconds > 60.0)
		{
			GData.mStaticChkPantnerTicks = -1L;
			UI_Friend.mIsNeesGetPantnerList = true;
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SavePage()
	{
		// The page is kept in a static field, so it outlives this instance; ResetPage sets it back
		// to FRIEND.
		UI_Friend.mSaveFriendPage = this.mPage;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ResetPage()
	{
		UI_Friend.mSaveFriendPage = UI_Friend.EFriendPage.FRIEND;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTweenFriendToListDone()
	{
		// Rows are cleared before reopening so old entries never mix with new ones; on pages other
		// than these two, the list stays empty.
		this.ClearFriendList();
		if (this.mPage == UI_Friend.EFriendPage.FRIEND_LIST)
		{
			this.OpenFriendList();
		}
		else if (this.mPage == UI_Friend.EFriendPage.SET_PARTNER)
		{
			this.OpenSetPantner();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnScrollToUpDone()
	{
		// The same two steps end each of the three scroll moves: the scroll view is enabled again
		// and the moving flag is cleared.
		this.mScrollView.enabled = true;
		this.mIsListMoving = false;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnScrollToDownDone()
	{
		this.mScrollView.enabled = true;
		this.mIsListMoving = false;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnScrollToEndDone()
	{
		this.mScrollView.enabled = true;
		this.mIsListMoving = false;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnSetPantnerBack()
	{
		this.BackFriendUI();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnSetPantnerBackAgain()
	{
		this.BackFriendUI();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnFriendListClosePage()
	{
		MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnFriendListShowUI()
	{
		this.mFriendUI.SetActive(true);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnFriendListClosePageAgain()
	{
		MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnGetParnterListTweenDone()
	{
		// When the list is stale, a request is sent and the title is left alone; GetParnterList
		// then handles the title once the reply arrives.
		if (UI_Friend.mIsNeesGetPantnerList)
		{
			this.SendServerGetParnterList();
			return;
		}
		MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50022), true, new Action(this.OnTitleOpenSetPantner), new Action(this.OnSetPantnerBack));
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnOpenFriendCheckTweenDone()
	{
		// Nothing happens unless a title change is wanted, and that includes any check-list fetch.
		if (!this.mIsNeedChangeTitle)
		{
			return;
		}
		if (UI_Friend.mIsNeedGetFriendChkList)
		{
			this.SendServerGetFriendCheckList();
			return;
		}
		MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50020), true, new Action(this.OnTitleOpenFriendCheck), new Action(this.OnTitleOpenFriendCheckBack));
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnOpenFriendListTweenDone()
	{
		if (this.mIsNeedChangeTitle)
		{
			MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50021), true, new Action(this.OnTitleOpenFriendList), new Action(this.OnTitleOpenFriendListBack));
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnGetFriendListTweenDone()
	{
		// Unlike the partner case, the title changes even when a fetch is sent.
		if (UI_Friend.mIsNeedGetFriendList)
		{
			this.SendServerGetFriendList();
		}
		MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(50022), true, new Action(this.OnTitleOpenFriendList), new Action(this.OnGetFriendListBack));
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnGetFriendListBack()
	{
		this.BackFriendUI();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnFriendPopupClosed()
	{
		// The message popup's callback takes precedence over the remove popup's. After firing, all
		// three fields of that popup are cleared, so a later close won't fire the callback again.
		if (this.mFriendMsgCallBack != null)
		{
			this.mFriendMsgCallBack();
			this.mFriendMsgBtn1EvtCallBack = null;
			this.mFriendMsgBtn2EvtCallBack = null;
			this.mFriendMsgCallBack = null;
		}
		else if (this.mFriendRemoveCallBack != null)
		{
			this.mFriendRemoveCallBack();
			this.mFriendRemoveBtn1EvtCallBack = null;
			this.mFriendRemoveBtn2EvtCallBack = null;
			this.mFriendRemoveCallBack = null;
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClearSearchInput(int[] a)
	{
		// This and the next two handlers do the same thing: each empties the search box when its
		// message box is dismissed.
		this.mInputSearchID.value = string.Empty;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClearSearchInputAgain(int[] a)
	{
		this.mInputSearchID.value = string.Empty;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnClearSearchInputLast(int[] a)
	{
		this.mInputSearchID.value = string.Empty;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnMoveListOut(int[] a)
	{
		this.MoveTweenOut(this.mListObj.transform, new TweenCallback(this.OnTweenFriendToListDone));
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnEmptyMsgBoxEvt(int[] a)
	{
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTitleOpenFriendList()
	{
		this.OpenFriendList();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTitleOpenFriendListBack()
	{
		this.BackFriendUI();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTitleOpenFriendCheck()
	{
		this.OpenFriendCheck();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTitleOpenFriendCheckBack()
	{
		this.BackFriendUI();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTitleOpenSetPantner()
	{
		this.OpenSetPantner();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTitleOpenSetPantnerBack()
	{
		this.BackFriendUI();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEvent_CallBack_InvitedByFriend(int[] a)
	{
		// Every result message, once dismissed on the ADD_PARNTER page, closes and destroys the
		// whole friend UI; on other pages the UI stays open.
		if (this.mPage == UI_Friend.EFriendPage.ADD_PARNTER)
		{
			UISingleton<UI_Friend>.CloseAndDestroy();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEvent_CallBack_WaitingConfirmFull(int[] a)
	{
		if (this.mPage == UI_Friend.EFriendPage.ADD_PARNTER)
		{
			UISingleton<UI_Friend>.CloseAndDestroy();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEvent_CallBack_WaitingConfirm(int[] a)
	{
		if (this.mPage == UI_Friend.EFriendPage.ADD_PARNTER)
		{
			UISingleton<UI_Friend>.CloseAndDestroy();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEvent_CallBack_FriendInvitedAgain(int[] a)
	{
		if (this.mPage == UI_Friend.EFriendPage.ADD_PARNTER)
		{
			UISingleton<UI_Friend>.CloseAndDestroy();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEvent_CallBack_FriendMaxCount(int[] a)
	{
		if (this.mPage == UI_Friend.EFriendPage.ADD_PARNTER)
		{
			UISingleton<UI_Friend>.CloseAndDestroy();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEvent_CallBack_FriendListFull(int[] a)
	{
		if (this.mPage == UI_Friend.EFriendPage.ADD_PARNTER)
		{
			UISingleton<UI_Friend>.CloseAndDestroy();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEvent_CallBack_NetworkError(int[] a)
	{
		if (this.mPage == UI_Friend.EFriendPage.ADD_PARNTER)
		{
			UISingleton<UI_Friend>.CloseAndDestroy();
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEvent_CallBack_PartnerListFull(int[] a)
	{
		if (this.mPage == UI_Friend.EFriendPage.ADD_PARNTER)
		{
			UISingleton<UI_Friend>.CloseAndDestroy();
		}
	}
	/// <summary>
	/// Carries an answered friend request to the end of the list's slide-out: the request leaves
	/// the check list, which is drawn again, and the friend list is asked for anew.
	/// </summary>
	private class AgreeOrRefuseState
	{
		public uint friendId;

		public UI_Friend owner;

		public void OnTweenOut()
		{
			// Every check entry with this id is removed, so duplicates go too; if none match, the
			// list is unchanged.
			GData.mChkFriendDataList.RemoveAll(x => x.friendId == friendId);
			// The friend list is marked stale so its next open asks the server again, while the
			// check page is redrawn from the trimmed cache.
			UI_Friend.mIsNeedGetFriendList = true;
			owner.ClearFriendList();
			owner.OpenFriendCheck();
		}
	}
	/// <summary>
	/// Carries a removed friend to the end of the list's slide-out, where the list is drawn again.
	/// </summary>
	private class ReloadListState
	{
		public uint friendId;

		public UI_Friend owner;

		public void OnTweenOut()
		{
			// Clearing before reopening keeps old rows from staying beside the newly built ones.
			owner.ClearFriendList();
			owner.OpenFriendList();
		}
	}
}
