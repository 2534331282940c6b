/*
 * Holds the state of the friend screen and builds the list of friends to show, after filtering and
 * sorting. SetSort fills the sort picker with sixteen entries, made from eight sort names each
 * paired with two order words. GetSortData copies the given friends into mTempSortList, narrows it
 * with DoFilter and then calls DoSort. Instance fields hold the UI references, callbacks and
 * counters; the static fields keep room data, the saved page and saved callbacks after the
 * instance is gone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 朋友UI
/// </summary>
public partial class UI_Friend : UISingleton<UI_Friend> {

	/// <summary>
	/// 設定需要取得密友清單
	/// </summary>
	static public bool mIsNeedGetFriendList = true;

	/// <summary>
	/// 設定需要取得密友待認證清單
	/// </summary>
	static public bool mIsNeedGetFriendChkList = true;

	/// <summary>
	/// 協力清單
	/// </summary>
	static public bool mIsNeesGetPantnerList = true;

	#region CONST

	/// <summary>
	/// 一頁要顯示幾個朋友
	/// </summary>
	private const int SHOW_BOX_COUNT = 7;
	
	/// <summary>
	/// 排序方式數
	/// </summary>
	private const int SORT_COUNT = 8;
	
	/// <summary>
	/// 間隔
	/// </summary>
	private const float BOX_SPACING = 190f;
	
	/// <summary>
	/// 取得密友待認證名單間隔時間
	/// </summary>
	private const float GET_FRIENDCHECK_SPACING_TIME = 5f;
	
	/// <summary>
	/// 卡片上名字的Lebel的Y座標位置
	/// </summary>
	private const float CARD_NAME_LABEL_POSITION_Y = -45f;
	
	/// <summary>
	/// 卡片上留言的Lebel的Y座標位置
	/// </summary>
	private const float CARD_MESSAGE_LABEL_POSITION_Y = 10f;

	/// <summary>
	/// 密友清單原本Y座標的位子
	/// </summary>
	private const float LIST_ORI_POSITION_Y = 136f;

	/// <summary>
	/// 朋友清單動畫(進)移動的目標座標
	/// </summary>
	private const float LIST_TWEEN_ENTER_POSITION_X = 0f;
	
	/// <summary>
	/// 朋友清單動畫(進、出)移動的目標座標
	/// </summary>
	private const float LIST_TWEEN_OUT_POSITION_X = 1000f;
	
	/// <summary>
	/// 朋友清單動畫移動所需秒數
	/// </summary>
	private const float LIST_TWEEN_SPEED = 0.25f;

	/// <summary>
	/// 顯示好友ID字串
	/// </summary>
	private const string FRIEND_ID_STR = "ID:";
	
	/// <summary>
	/// 顯示朋友數量字串
	/// </summary>
	private const string FRIENT_COUNT_STR = "/";
	
	/// <summary>
	/// 顯示等級字串
	/// </summary>
	private const string LV_STR = "Lv.";

	#endregion

	/// <summary>
	/// 按鈕顏色開啟
	/// </summary>
	private readonly Color OPEN_COLOR = new Color(1f, 1f, 1f, 1f);
	
	/// <summary>
	/// 按鈕顏色關閉
	/// </summary>
	private readonly Color CLOSE_COLOR = new Color(0.35f, 0.35f, 0.35f, 1f);

	private EFriendPage mPage;
	
	private EFriendSortType mFriendSort;

	private GameObject mFriendUI;
	
	private GameObject mFriendList;
	
	private GameObject mFriendSearch;
	
	private GameObject mRemoveCheck;
	
	private GameObject mFriendMessage;
	
	private GameObject mFriendSample;

	private GameObject mFriendCheckSample;

	/// <summary>
	/// 移動物件 (用來讓LIST動畫進、出)
	/// </summary>
	private GameObject mListObj;

	private GameObject mBottomObj;

	private GameObject mFriendMessageParent;

	private GameObject mRemoveCheckParent;
	
	private GameObject mCheckCount;
	
	private GameObject mMask;

	private GameObject mSortObj;
	
	private GameObject mAddfriendcount;

	private UIButton mSortBtn;
	
	private UIButton mSwitchBtn;
	
	private UIButton mAllRefuseBtn;

	//搜尋朋友的按鈕文字
	private UILabel mBtnLabel;
	
	private UILabel mSwitchBtnLabel;

	private UILabel mMessageBtn1L;

	private UILabel mMessageBtn2L;

	private UILabel mRemoveBtn1L;

	private UILabel mRemoveBtn2L;

	/// <summary>
	/// ID顯示文字
	/// </summary>
	private UILabel mFriendIdLabel;
	
	private UILabel mFriendCountLabel;
	
	private UILabel mSelfIdLabel;
	
	private UILabel mUnreadInviteCountLabel;
	
	private UILabel mRemoveMessageLabel;
	
	//等級排序文字顯示
	private UILabel mSortL;
	
	private UIInput mInputSearchID;
	
	private UIWidget[] mFilterUI;
	
	private FriendItem mTempObj;
	
	private FriendItem mSearchFriendObj;
	
	private FriendItem mRemoveFriendObj;
	
	private List<TFriendData> mFriendDataList;
	
	private List<FriendItem> mFriendObjList;
	
	private List<TFriendData> mTempSortList;
	
	private List<string> mSortStrList;
	
	private UIPanel mFriendPanel;
	
	private UIPanel mFriendMessagePanel;
	
	private UIPanel mFriendRemovePanel;

	private SimpleCallback mFriendMsgBtn1EvtCallBack;

	private SimpleCallback mFriendMsgBtn2EvtCallBack;

	private SimpleCallback mFriendRemoveBtn1EvtCallBack;

	private SimpleCallback mFriendRemoveBtn2EvtCallBack;

	private SimpleCallback mFriendMsgCallBack;

	private SimpleCallback mFriendRemoveCallBack;

	private FriendCallbackEvt mFriendCallBack;

	private UIScrollView mScrollView;

	private Com_GridScrollList mScrollFilter;
	
	private TSortFilterDataSave mFriendSortData;
	
	private int mFriendMaxCount;
	
	private int mFriendCount;
	
	private int mGuestCount;
	
	private int mGuestAndFriendCount;
	
	private int mFriendidx;

	private int mSetMessageSortOrder;

	private int mSetMessageDepth;
	
	private int mSetRangeValue;

	private ushort mChooseFriendCardID;
	
	private uint mChooseFriendID;
	
	private uint mAddFriendId;
	
	private float mMoveSpacing;
	
	private bool mIsNeedChangeTitle;

	/// <summary>
	/// 是否正在移動朋友清單
	/// </summary>
	private bool mIsListMoving;

	/// <summary>
	/// 是否顯示區塊遮罩
	/// </summary>
	private bool mIsShowMask;

	private bool mIsListSpacingTime;
	
	private bool mIsDefendBattle;

	#region Room
	/// <summary>
	/// These static room values belong to the class, not to one UI instance, so they outlive any
	/// single opening of the friend screen.
	/// </summary>
	static private bool mIsConnectBattle;

	static private bool mIsRoomMaster;

	static private byte mFilterByteData;

	static private int mSortIndex;

	static private string mStageName;

	static private int mStageId;

	static private int mRoomSN;

	static private byte mLvLimit;

	static private string mRoomMsg;

	static private string mRoomPw;
	#endregion
	
	/// <summary>
	/// 保存原本頁面
	/// </summary>
	static private EFriendPage mSaveFriendPage;

	/// <summary>
	/// The saved callbacks and message box event are static, so they survive with mSaveFriendPage
	/// until code that reads them restores the page.
	/// </summary>
	static private System.Action mSaveCallBack1;

	static private System.Action mSaveCallBack2;

	static private UI_MsgBox.MsgBoxEvt mSaveMsgBoxEvt;

	/// <summary>
	/// 設定排序選項文字
	/// </summary>
	private void SetSort() {
		// The ids of the eight sort names run from 51000 to 51007, and the two order-word ids
		// start right after them at 51008.
		int sortStrId = 51000;
		int orderStrId = 51008;
		for (int i = 0; i < SORT_COUNT; i++) {
			// Entries land at index i * 2 + j, so each sort name is followed by its two order
			// variants. For example, i = 3 and j = 1 joins strings 51003 and 51009 at index 7.
			for (int j = 0; j < 2; j++) {
				string sortStr = GFunction.GetCommStr(sortStrId + i) + GFunction.GetCommStr(orderStrId + j);
				// The list is appended to and never cleared here, so each call adds another 16
				// entries to whatever mSortStrList already holds.
				mSortStrList.Add(sortStr);
			}
		}
		mScrollFilter.SetData(mSortStrList);
	}

	/// <summary>
	/// 取得篩選、排序後的資料
	/// </summary>
	private void GetSortData(List<TFriendData> fData) {
		// The input is copied so DoFilter can swap out mTempSortList without changing the caller's
		// fData list.
		mTempSortList.Clear();
		for (int i = 0; i < fData.Count; i++) {
			mTempSortList.Add(fData[i]);
		}
		// DoFilter replaces mTempSortList with a narrowed list, so it has to run before DoSort for
		// the sort to see only the friends that passed.
		DoFilter();
		DoSort();
	}

	/// <summary>
	/// 依職業、稀有度、武器篩選
	/// </summary>
	private void DoFilter() {
		// With no filter groups saved, mTempSortList is left as the full copy and every friend
		// passes.
		if (mFriendSortData.FilterData.Count == 0) {
			return;
		}
		// Only the first saved filter group is read.
		List<ushort> filterList = mFriendSortData.FilterData[0];
		List<TFriendData> resultList = new List<TFriendData>();
		List<int> occuList = new List<int>();
		List<int> rareList = new List<int>();
		List<int> wpList = new List<int>();

		// Codes below 10 are occupations, 11 to 19 are rarities and 21 and up are weapons, with
		// the ones digit kept for the last two. For example, 13 becomes rarity 3 and 25 becomes
		// weapon 5. The codes 10 and 20 fall into no group and are dropped.
		for (int i = 0; i < filterList.Count; i++) {
			if (filterList[i] < 10) {
				occuList.Add(filterList[i]);
			} else if (filterList[i] > 10 && filterList[i] < 20) {
				rareList.Add(filterList[i] % 10);
			} else if (filterList[i] > 20) {
				wpList.Add(filterList[i] % 10);
			}
		}

		for (int i = 0; i < mTempSortList.Count; i++) {
			TFriendData friendData = mTempSortList[i];
			TBattleCharData charData = GFunction.GetBattleCharData(friendData.friendLeaderId);
			// An empty category places no limit. A friend must match every non-empty category,
			// while any one value within a category is enough.
			if (!occuList.Contains((int)charData.occuType) && occuList.Count > 0) {
				continue;
			}
			if (!rareList.Contains((int)charData.rareVal) && rareList.Count > 0) {
				continue;
			}
			// Integer division lines the weapon type up with the ones digit of the filter code.
			// For example, a wpType of 50 gives 5, which matches the filter code 25.
			if (!wpList.Contains((int)charData.wpType / 10) && wpList.Count > 0) {
				continue;
			}
			resultList.Add(mTempSortList[i]);
		}

		// After the clear, mTempSortList points to the new resultList, so later steps work on the
		// filtered entries only.
		mTempSortList.Clear();
		mTempSortList = resultList;
	}
}
