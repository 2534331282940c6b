/*
 * Gathers the friend screen's scene objects and components by child name into UI_Friend fields,
 * and binds each named button to the handler of the same name. FindParts works page by page from
 * the screen's root. Many lookups start from an object found a step earlier, such as a page, the
 * scroll view or a button, so those steps must keep their order. The sort panel's grid list is
 * added and initialized here, and all eight filter widgets share one handler.
 */
using UnityEngine;

public partial class UI_Friend : UISingleton<UI_Friend>
{
	/// <summary>
	/// Finds the screen's parts by their fields' names (the prefab set them): the main page, the list
	/// page with the two row samples, the search page, the message and remove boxes (their buttons
	/// direct children, as B_Remove and B_Canel close their parent) and the sort panel. Each button is
	/// named after its B_ handler and bound to it.
	/// </summary>
	private void FindParts()
	{
		// The pages, the message and remove boxes, the mask and the sort panel are all searched
		// from the screen's own object.
		GameObject root = gameObject;
		mFriendUI = GameObjectUtil.FindChildGameObjectByName(root, "FriendUI");
		mCheckCount = GameObjectUtil.FindChildGameObjectByName(mFriendUI, "CheckCount");
		// The unread-invite label is searched only inside CheckCount, not on the whole main page.
		mUnreadInviteCountLabel = ComponentUtil.GetChildComponentByName<UILabel>(mCheckCount, "UnreadInviteCount");
		Bind(mFriendUI, "B_FriendList", "B_FriendCheck", "B_FriendSearch", "B_FriendInvite");

		mFriendList = GameObjectUtil.FindChildGameObjectByName(root, "FriendList");
		mScrollView = ComponentUtil.GetChildComponentByName<UIScrollView>(mFriendList, "ScrollView");
		// The panel is read from the scroll view's own object rather than searched by name.
		mFriendPanel = mScrollView.GetComponent<UIPanel>();
		// ListObj and BottomObj are searched inside the scroll view, so they scroll with it.
		mListObj = GameObjectUtil.FindChildGameObjectByName(mScrollView.gameObject, "ListObj");
		mBottomObj = GameObjectUtil.FindChildGameObjectByName(mListObj, "BottomObj");
		mFriendSample = GameObjectUtil.FindChildGameObjectByName(mFriendList, "FriendSample");
		mFriendCheckSample = GameObjectUtil.FindChildGameObjectByName(mFriendList, "FriendCheckSample");
		// A row's backgrounds stand in one container, which the boxes' cards hide (FriendItem.SetType).
		GameObjectUtil.FindChildGameObjectByName(mFriendSample, "Bak/GuestBak");
		mFriendCountLabel = ComponentUtil.GetChildComponentByName<UILabel>(mFriendList, "FriendCount");
		mAddfriendcount = GameObjectUtil.FindChildGameObjectByName(mFriendList, "B_AddFriendCount");
		Bind(mFriendList, "B_AddFriendCount", "B_Sort", "B_Switch", "B_AllRefuse");
		mSortBtn = ComponentUtil.GetChildComponentByName<UIButton>(mFriendList, "B_Sort");
		mSortL = ComponentUtil.GetChildComponentByName<UILabel>(mSortBtn.gameObject, "SortL");
		mSwitchBtn = ComponentUtil.GetChildComponentByName<UIButton>(mFriendList, "B_Switch");
		// Both buttons' labels are named Label, so each search starts from its own button to get
		// the right one.
		mSwitchBtnLabel = ComponentUtil.GetChildComponentByName<UILabel>(mSwitchBtn.gameObject, "Label");
		mAllRefuseBtn = ComponentUtil.GetChildComponentByName<UIButton>(mFriendList, "B_AllRefuse");
		mBtnLabel = ComponentUtil.GetChildComponentByName<UILabel>(mAllRefuseBtn.gameObject, "Label");

		mFriendSearch = GameObjectUtil.FindChildGameObjectByName(root, "FriendSearch");
		mInputSearchID = ComponentUtil.GetChildComponentByName<UIInput>(mFriendSearch, "InputSearchID");
		mSelfIdLabel = ComponentUtil.GetChildComponentByName<UILabel>(mFriendSearch, "SelfId");
		Bind(mFriendSearch, "B_Search");

		// FriendId is searched from the root rather than from a page.
		mFriendIdLabel = ComponentUtil.GetChildComponentByName<UILabel>(root, "FriendId");
		mFriendMessage = GameObjectUtil.FindChildGameObjectByName(root, "FriendMessage");
		mFriendMessagePanel = mFriendMessage.GetComponent<UIPanel>();
		mFriendMessageParent = GameObjectUtil.FindChildGameObjectByName(mFriendMessage, "FriendMessageParent");
		Bind(mFriendMessage, "B_MessageBtnEvt1", "B_MessageBtnEvt2");
		// Bind returns nothing, so each button is looked up again by name to reach its label.
		mMessageBtn1L = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(mFriendMessage, "B_MessageBtnEvt1"), "Label");
		mMessageBtn2L = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(mFriendMessage, "B_MessageBtnEvt2"), "Label");

		mRemoveCheck = GameObjectUtil.FindChildGameObjectByName(root, "RemoveCheck");
		mFriendRemovePanel = mRemoveCheck.GetComponent<UIPanel>();
		mRemoveCheckParent = GameObjectUtil.FindChildGameObjectByName(mRemoveCheck, "RemoveCheckParent");
		mRemoveMessageLabel = ComponentUtil.GetChildComponentByName<UILabel>(mRemoveCheck, "RemoveMessage");
		Bind(mRemoveCheck, "B_Canel", "B_Remove");
		// As in the message box, the two button labels are found through their buttons.
		mRemoveBtn1L = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(mRemoveCheck, "B_Canel"), "Label");
		mRemoveBtn2L = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(mRemoveCheck, "B_Remove"), "Label");

		mMask = GameObjectUtil.FindChildGameObjectByName(root, "Mask");
		mSortObj = GameObjectUtil.FindChildGameObjectByName(root, "SortObj");
		// The grid list is added at run time, and Initialize runs right after, before anything
		// else uses it.
		mScrollFilter = GameObjectUtil.FindChildGameObjectByName(mSortObj, "ScrollFilter").AddComponent<Com_GridScrollList>();
		mScrollFilter.Initialize();
		Bind(mSortObj, "B_SortOK", "B_SortClose");
		// The filter buttons are named by their index (B_SelectFilter reads it): one a bit of the filter byte.
		mFilterUI = new UIWidget[8];
		GameObject filter = GameObjectUtil.FindChildGameObjectByName(mSortObj, "Filter");
		for (int i = 0; i < mFilterUI.Length; i++)
		{
			// The widget names run "0" to "7", matching i.
			mFilterUI[i] = ComponentUtil.GetChildComponentByName<UIWidget>(filter, i.ToString());
			AddBtnEvent(mFilterUI[i].gameObject, "B_SelectFilter");
		}
	}

	/// <summary>
	/// Each name is both the child to search for under parent and the handler name passed to
	/// AddBtnEvent. A name that appears twice is bound twice.
	/// </summary>
	private void Bind(GameObject parent, params string[] buttons)
	{
		foreach (string button in buttons)
			AddBtnEvent(GameObjectUtil.FindChildGameObjectByName(parent, button), button);
	}
}
