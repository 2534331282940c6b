/*
 * Declares the friend screen's page and sort enums, its callback delegates, and a coroutine that
 * holds a static flag false for five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class UI_Friend : UISingleton<UI_Friend>
{
	public enum EFriendPage : int
	{
		FRIEND,
		SET_PARTNER,
		FRIEND_SERACH,
		FRIEND_CHECK,
		FRIEND_LIST,
		FRIEND_MESSAGE,
		FRIEND_ADD,
		FRIEND_REMOVE,
		FRIEND_REFUSE,
		ADD_PARNTER,
	}

	public enum EFriendSortType : int
	{
		DEFAULT = 1,
		RARE = 2,
		ATK = 4,
		DEF = 5,
		HEAL = 6,
		HP = 7,
		LV = 8,
		LASTONLINE = 11,
		PLAYERLV = 12,
	}

	internal delegate void SimpleCallback();
	/// <summary>
	/// The body runs only when iterated, such as by StartCoroutine; calling it alone leaves the
	/// flag untouched.
	/// </summary>
	private static IEnumerator DelayFriendCheckListRequest()
	{
		mIsNeedGetFriendChkList = false;
		yield return new WaitForSeconds(5f);
		mIsNeedGetFriendChkList = true;
	}

	public delegate void FriendCallbackEvt(TFriendData fData);
	delegate void CloseCallback();
}
