/*
 * Builds and runs a help screen that lists help groups as expandable buttons and shows one entry's
 * title, text and optional top and bottom pictures. OpenHelp or OpenAvgHelp stores the mode and
 * the target, then Show(true) reaches OnShow, which calls InitUI, InitData and SetHelpUI in that
 * order. InitUI moves the shared list, info and background objects under the Normal or Battle
 * root. InitData fills mShowData from GData.mHelpDataDic. SetHelpUI either clones one button per
 * group with keyword-filtered child buttons, or in AVG mode goes straight to SetContent. Button
 * names carry the data indices that OpenChild and OpenInfo parse back on click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Help提示控制
/// </summary>
public class UI_Help : UISingleton<UI_Help>
{
	//==============================================
	private struct HelpChildButton
	{
		/// <summary>
		/// GameObject of one cloned child button; HelpButton.GetChildBtn returns it so a click
		/// event can be attached.
		/// </summary>
		public GameObject btnObj;
		public UILabel btnLabel;

		//set
		public HelpChildButton(GameObject aObj) {
			// The label is found by the child name "Label" under the clone, so the sample child
			// button must contain such a child.
			btnObj = aObj;
			btnLabel = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "Label");
		}

		//設定btn label
		public void SetBtnData(string titleStr) {
			// Called only through HelpButton.SetChildBtnData, after SetChildBtn has filled this
			// slot.
			btnLabel.text = titleStr;
		}
	}

	/// <summary>
	/// One group button plus its child buttons. Copies of this struct still share childBtnList and
	/// the referenced Unity objects, so edits made through a copy reach the stored entry.
	/// </summary>
	private struct HelpButton
	{
		/// <summary>
		/// Number of children that passed ChkKeywordControl, which is not always the group's full
		/// child count.
		/// </summary>
		public int childLen;
		public GameObject btnObj;
		/// <summary>
		/// Parent of the child buttons; OpenChild shows it and tweens it to expand or collapse the
		/// group.
		/// </summary>
		public GameObject childTabel;
		private UISprite childOpenS;
		private UILabel btnLabel;
		/// <summary>
		/// Indexed by the filtered position cIdx, not by the position in THelp.childDataAy.
		/// </summary>
		private HelpChildButton[] childBtnList;

		//set
		public HelpButton(GameObject aObj, int cLen) {
			btnObj = aObj;
			childLen = cLen;
			btnLabel = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "Label");
			childOpenS = ComponentUtil.GetChildComponentByName<UISprite>(aObj, "Icon");
			childTabel = GameObjectUtil.FindChildGameObjectByName(aObj, "childTabel");
			// Slots start empty; SetChildBtn must fill index cIdx before SetChildBtnData or
			// GetChildBtn use it, and cIdx must stay below childLen.
			childBtnList = new HelpChildButton[childLen];
		}

		//設定btn label
		public void SetBtnData(string titleStr) {
			btnLabel.text = titleStr;
		}

		//設定子btn
		public void SetChildBtn(GameObject cObj, int cIdx) {
			// Builds a temporary value only to look up the label, then copies both fields into the
			// array slot so the shared array holds them.
			HelpChildButton obj = new HelpChildButton(cObj);
			childBtnList[cIdx].btnObj = obj.btnObj;
			childBtnList[cIdx].btnLabel = obj.btnLabel;
		}

		//設定子btn名稱
		public void SetChildBtnData(int cIdx, string titleStr) {
			// cIdx is the filtered index, matching the order in which SetChildBtn was called.
			childBtnList[cIdx].SetBtnData(titleStr);
		}

		//設定node開/合狀態
		public void SetBtnState(bool isOpen) {
			// Only switches the icon sprite; showing or hiding childTabel is done by the caller.
			if (isOpen) {
				childOpenS.spriteName = "x_on";
			} else {
				childOpenS.spriteName = "x_off";
			}
		}

		//取得子項數量
		public int GetChildBtnCount() {
			// Equals childLen; SetHelpData hides the group button when it is 0.
			return childBtnList.Length;
		}

		//取得子項
		public GameObject GetChildBtn(int childIdx) {
			return childBtnList[childIdx].btnObj;
		}

		//取得子項文字
		public UILabel GetChildLabel(int childIdx) {
			return childBtnList[childIdx].btnLabel;
		}
	}

	//==============================================
	private const int INT_BIT_LEN = 32;
	/// <summary>
	/// Vertical gap between child buttons; SetHelpUI places the child at filtered index n at -(70 *
	/// n) - 45.
	/// </summary>
	private const float BOX_SPACING = 70f;
	private const string BTN_OPEN = "UIp_003c";
	private const string BTN_CLOSE = "UIp_003b";

	private EHelpType mOpenType;
	private EHelpShowData mHelpShowData;
	private UITable mTabel;
	private GameObject mInfo;

	private GameObject mSampleBtn;
	private GameObject mSampleChildBtn;

	private GameObject mScrollBar;
	private GameObject mBak;
	private GameObject mBakFrame;
	private GameObject mBattleHelp;
	private GameObject mNormalHelp;
	private BoxCollider mDragBox;

	private UIPanel mListPanel;
	private UIPanel mInfoPanel;
	private UILabel mShowInfoL;
	private UILabel mTitleL;
	private UITexture mTopT;
	private UITexture mBottomT;

	/// <summary>
	/// Set only in the BATTLE and NORMAL branch of SetHelpUI and used by SetHelpData as the button
	/// count.
	/// </summary>
	private int mHelpBtnCount;
	/// <summary>
	/// Target group and child ids for AVG mode, set by either OpenAvgHelp overload.
	/// </summary>
	private ushort mGroupId;
	private ushort mChildId;
	/// <summary>
	/// True while an expand or collapse tween runs; OpenChild ignores clicks and Update repositions
	/// the table every frame during that time.
	/// </summary>
	private bool mIsMoveTabel;

	//button
	private List<HelpButton> mHelpBtnList = new List<HelpButton>();
	//顯示資料
	private List<THelp> mShowData = new List<THelp>();
	//狀態
	private List<bool> mNormalIsOpenState = new List<bool>();

	//一般說明Panel大小 (x, y, z, w) = (center.x, center.y, width, height)
	readonly Vector4 DEFAULT_PANEL_SIZE = new Vector4(0, 0, 736, 436);
	//戰鬥/AVG中說明Panel大小
	readonly Vector4 BATTLE_PANEL_SIZE = new Vector4(0, 0, 736, 473);
	//戰鬥/AVG中說明Panel offset
	readonly Vector2 BATTLE_PANEL_OFFSET = new Vector2(0, 110);
	//戰鬥/AVG中說明Panel位置
	readonly Vector2 BATTLE_PANEL_POS = new Vector2(0, -86);
	//戰鬥/AVG中說明Panel補足位置(10像素隔線)
	readonly Vector2 BATTLE_DRAGBOX_CENTER = new Vector2(0, 532.5f);
	//戰鬥/AVG時，拖放區域大小
	readonly Vector2 AVG_DRAGBOX_SIZE = new Vector2(191f, 1065f);
	//底圖初始位置
	readonly Vector2 BOTTOM_DEFAULT_POS = new Vector2(0, -121.7f);
	//文字初始位置
	readonly Vector2 INFO_DEFAULT_POS = new Vector2(-313f, -80f);
	//文字panel偏移
	readonly Vector2 INFO_PANEL_OFFSET = new Vector2(0, 0);

	/// <summary>
	/// 關鍵字篩選
	/// </summary>
	/// <returns>true / false</returns>
	private bool ChkKeywordControl(THelpChildData cData) {
		// A child with no entry in mHelpKeywordControl is always shown. Otherwise it is shown when
		// the story-stage check passes and mNowStoryStageID is greater than the stored value, or
		// when the all-clear check passes for that value.
		if (GData.mHelpKeywordControl.ContainsKey (cData.childId)) {
			if (GFunction.ChkStoryStage(GData.mHelpKeywordControl[cData.childId])) {
				if ((int)GData.mNowStoryStageID > GData.mHelpKeywordControl [cData.childId]) {
					return true;
				}
			}
			if (GFunction.ChkStageAllClear(GData.mHelpKeywordControl[cData.childId])) {
				return true;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// SetHelpUI
	/// </summary>
	private void SetHelpUI() {
		// BATTLE and NORMAL build the browsable list; AVG skips the list and opens one entry
		// directly.
		if (mOpenType == EHelpType.BATTLE || mOpenType == EHelpType.NORMAL) {
			mHelpBtnCount = mShowData.Count;

			// Each group button is named by its index i, which OpenChild parses back to find its
			// HelpButton and open state.
			for (int i = 0; i < mHelpBtnCount; i++) {
				GameObject btnObj = CreateObj(mSampleBtn, mTabel.gameObject, i.ToString(), 0f);
				THelp helpData = mShowData[i];
				THelpChildData[] childData = helpData.childDataAy;

				//子項數量
				int childCount = 0;
				// First pass counts the visible children so the HelpButton array can be sized
				// before any child is created.
				for (int j = 0; j < childData.Length; j++) {
					if (ChkKeywordControl(childData[j])) {
						childCount++;
					}
				}
				// Added in the same order as mShowData, so index i matches in mShowData,
				// mHelpBtnList and mNormalIsOpenState.
				mHelpBtnList.Add(new HelpButton(btnObj, childCount));
				// HelpButton is a struct, so this is a copy. Writes still reach the stored entry only
				// because childBtnList is an array that both share.
				HelpButton btnData = mHelpBtnList[i];
				AddBtnEvent(btnData.btnObj, "OpenChild", 0);

				//子項按鈕
				int cIdx = 0;
				for (int j = 0; j < childData.Length; j++) {
					if (ChkKeywordControl(childData[j])) {
						// The name joins i with j, the unfiltered position in childDataAy, so
						// OpenInfo and SetContent read the right THelpChildData. The Y position
						// uses the filtered cIdx, e.g. cIdx 2 gives -(70 * 2) - 45 = -185.
						GameObject childBtnObj = CreateObj(mSampleChildBtn, btnData.childTabel, i + "_" + j, - (BOX_SPACING * cIdx) - 45f);
						btnData.SetChildBtn(childBtnObj, cIdx);
						// The child table starts hidden so every group begins collapsed; OpenChild
						// shows it.
						GameObjectUtil.SetGobjActive(btnData.childTabel, false);
						AddBtnEvent(btnData.GetChildBtn(cIdx), "OpenInfo", 0);
						cIdx++;
					}
				}
			}
			// The samples are hidden only after all cloning is done, since a clone copies the
			// active state of its source.
			GameObjectUtil.SetGobjActive(mSampleBtn, false);
			GameObjectUtil.SetGobjActive(mSampleChildBtn, false);
			SetHelpData();
		} else if (mOpenType == EHelpType.AVG) {
			// Both indices stay 0 when no group or child id matches, so the first entry is shown.
			int mainIdx = 0;
			int childIdx = 0;
			//尋找對應的group與child
			for (int k = 0; k < mShowData.Count; k++) {
				THelp k_helpData = mShowData[k];
				THelpChildData[] k_childData = k_helpData.childDataAy;
				if (k_helpData.groupId == mGroupId) {
					mainIdx = k;
				}
				for (int l = 0; l < k_childData.Length; l++) {
					if (k_childData[l].childId == mChildId) {
						childIdx = l;
					}
				}
			}
			GameObjectUtil.SetGobjActive(mSampleBtn, false);
			GameObjectUtil.SetGobjActive(mSampleChildBtn, false);
			// Runs SetContent as a coroutine because it waits for texture loading.
			CoroutineManager.StartCoroutineEx(SetContent(mainIdx, childIdx), false);
		}
	}

	/// <summary>
	/// 新增物件
	/// </summary>
	/// <param name="mObj">新增物件</param>
	/// <param name="parentObj">新增父物件</param>
	/// <param name="idx">物件名稱</param>
	/// <param name="posY">座標</param>
	private GameObject CreateObj(GameObject mObj, GameObject parentObj, string idx, float posY) {
		// The clone is reparented and its local position set, so only the Y offset depends on the
		// caller; X and Z are reset to 0.
		GameObject newObj = GameObject.Instantiate(mObj);
		TransformUtil.SetParent(newObj, parentObj);
		newObj.transform.localPosition = new Vector3(0, posY, 0);
		newObj.name = idx.ToString();
		return newObj;
	}

	/// <summary>
	/// 資料初始化
	/// </summary>
	private void SetHelpData() {
		// Fills labels only; the button objects already exist from SetHelpUI.
		for (int i = 0; i < mHelpBtnCount; i++) {
			
			THelp helpData = mShowData[i];
			THelpChildData[] childData = helpData.childDataAy;
			HelpButton btnData = mHelpBtnList[i];

			btnData.SetBtnData(helpData.groupStr);

			// Child titles are written with the same filter and order used to create them, so
			// filtered index cIdx points at the same child here.
			if (btnData.GetChildBtnCount() > 0) {
				int cIdx = 0;
				for (int j = 0; j < childData.Length; j++) {
					if (ChkKeywordControl(childData[j])) {
						btnData.SetChildBtnData(cIdx, childData[j].titleStr);
						cIdx++;
					}
				}
			} else {
				// A group whose children are all filtered out is hidden instead of showing an
				// empty expander.
				GameObjectUtil.SetGobjActive(btnData.btnObj, false);
			}
		}

		//開/合狀態初始化
		if (mNormalIsOpenState.Count <= 0) {
			// The open states are filled only when the list is empty. Every group starts closed
			// and gets the x_off icon if it has children.
			for (int j = 0; j < mHelpBtnCount; j++) {
				HelpButton j_btnData = mHelpBtnList[j];
				mNormalIsOpenState.Add(false);
				if (j_btnData.GetChildBtnCount() > 0) {
					j_btnData.SetBtnState(mNormalIsOpenState[j]);
				}
			}
		}
		// Lays out the table after labels and hidden buttons change its contents.
		mTabel.Reposition();
	}

	/// <summary>
	/// SetContent
	/// </summary>
	private IEnumerator SetContent(int mainIdx, int childIdx) {
		float text_y;
		float bottom_y;

		THelp helpData = mShowData[mainIdx];
		THelpChildData[] childData = helpData.childDataAy;

		// The list is hidden while one entry is shown; BackUI shows it again.
		GameObjectUtil.SetGobjActive(mListPanel.gameObject, false);

		// >> top
		if (childData[childIdx].topPicName != string.Empty) {
			// Waits for the texture load before reading mainTexture, so the size below reflects
			// the loaded image.
			yield return GTextureSys.SetTexture(mTopT, childData[childIdx].topPicName);
			//是否有圖片
			if (mTopT.mainTexture != null) {
				// The widget takes the texture's native pixel size.
				mTopT.height = mTopT.mainTexture.height;
				mTopT.width = mTopT.mainTexture.width;
			} else {
				// A failed or missing load collapses the picture to 0 so it takes no space in the
				// layout below.
				mTopT.height = 0;
				mTopT.width = 0;
			}
		} else {
			mTopT.mainTexture = null;
			mTopT.height = 0;
			mTopT.width = 0;
		}

		// >> bottom
		if (childData[childIdx].bottomPicName != string.Empty) {
			yield return GTextureSys.SetTexture(mBottomT, childData[childIdx].bottomPicName);
			//是否有圖片
			if (mBottomT.mainTexture != null) {
				mBottomT.height = mBottomT.mainTexture.height;
				mBottomT.width = mBottomT.mainTexture.width;
			} else {
				mBottomT.height = 0;
				mBottomT.width = 0;
			}
		} else {
			mBottomT.mainTexture = null;
			mBottomT.height = 0;
			mBottomT.width = 0;
		}

		// >> text
		mInfoPanel.clipOffset = INFO_PANEL_OFFSET;
		// The info panel's position and clip offset are reset so a new entry starts at the top
		// rather than where the last one was scrolled.
		mInfoPanel.transform.localPosition = Vector2.zero;
		GameObjectUtil.SetGobjActive(mBakFrame, true);
		GameObjectUtil.SetGobjActive(mInfo, true);

		// title + text
		mTitleL.text = childData[childIdx].titleStr;
		mShowInfoL.text = childData[childIdx].contentStr;

		// Positions are reset to their defaults first, because the offsets below are computed from
		// the current position and would otherwise pile up on each open.
		mShowInfoL.transform.localPosition = INFO_DEFAULT_POS;
		mBottomT.transform.localPosition = BOTTOM_DEFAULT_POS;

		// The text sits below the top picture plus a 10 gap; e.g. a 200-high picture gives -80 -
		// 210 = -290.
		text_y = mShowInfoL.transform.localPosition.y - (mTopT.height + 10f);
		mShowInfoL.transform.localPosition = new Vector3 (mShowInfoL.transform.localPosition.x, text_y);

		// printedSize is read after the text is set, so the bottom picture sits 20 below the
		// rendered text; e.g. text at -290 and 300 high gives -610.
		bottom_y = mShowInfoL.transform.localPosition.y - (mShowInfoL.printedSize.y + 20f);
		mBottomT.transform.localPosition = new Vector3 (0, bottom_y);
	}

	/// <summary>
	/// Initialize the UI.
	/// </summary>
	protected override void OnLoadComplete() {
		// Every reference is looked up by child object name, so renaming those objects in the
		// prefab breaks these lookups.
		mListPanel = ComponentUtil.GetChildComponentByName<UIPanel>(this.gameObject, "pnlHelp");
		mTabel = ComponentUtil.GetChildComponentByName<UITable>(mListPanel.gameObject, "TabelA");
		mScrollBar = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "ScrollBar");
		mSampleBtn = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "SampleBtn");
		mSampleChildBtn = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "SampleChildBtn");
		mDragBox = ComponentUtil.GetChildComponentByName<BoxCollider>(this.gameObject, "DragBox");
		mBak = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Bak");
		mBakFrame = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "BakFrame");
		mNormalHelp = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Normal");
		mBattleHelp = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Battle");
		// Only the Battle root's close button is wired here; it goes through BackUI, which behaves
		// by mode.
		GameObject aBtn = GameObjectUtil.FindChildGameObjectByName(mBattleHelp, "CloseBtn");
		AddBtnEvent(aBtn, "BackBtnEvt", 0);

		mInfo = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Info");
		mInfoPanel = ComponentUtil.GetChildComponentByName<UIPanel>(mInfo, "Panel");
		mShowInfoL = ComponentUtil.GetChildComponentByName<UILabel>(mInfo, "Text");
		mTitleL = ComponentUtil.GetChildComponentByName<UILabel>(mInfo, "Title");
		mTopT = ComponentUtil.GetChildComponentByName<UITexture>(mInfo, "TopPic");
		mBottomT = ComponentUtil.GetChildComponentByName<UITexture>(mInfo, "BottomPic");
	}

	/// <summary>
	/// Shows the UI.
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	protected override void OnShow(bool isShow) {
		// InitUI must run first to place the panels, and InitData before SetHelpUI, because
		// SetHelpUI reads mShowData.
		if (isShow) {
			//build好UI
			InitUI();
			//產生、增減版面
			InitData();
			//按鈕Data
			SetHelpUI();
		}
	}


	/// <summary>
	/// 初始化
	/// </summary>
	private void InitUI() {
		GameObject parentObj = null;

		// NORMAL and BATTLE/AVG share one set of objects and differ only in their parent root,
		// clip region, depth, sorting order and drag box.
		switch (mOpenType) {
		case EHelpType.NORMAL:
			parentObj = mNormalHelp;
			//初始化list面板大小
			mListPanel.baseClipRegion = DEFAULT_PANEL_SIZE;
			//初始化面板深度
			mListPanel.depth = 6;
			//初始化list面板的畫圖順序
			mListPanel.sortingOrder = 92;
			mInfoPanel.sortingOrder = 92;
			break;
		case EHelpType.BATTLE:
		case EHelpType.AVG:
			parentObj = mBattleHelp;
			//調整位置與Size
			mListPanel.baseClipRegion = BATTLE_PANEL_SIZE;
			// BATTLE and AVG move the list panel, shift its clip and resize the drag area to fit
			// the taller battle layout.
			mListPanel.clipOffset = BATTLE_PANEL_OFFSET;
			mListPanel.transform.localPosition = BATTLE_PANEL_POS;
			mListPanel.depth = 1003;
			mListPanel.sortingOrder = 1002;
			//初始化infoPanel深度
			mInfoPanel.sortingOrder = 1002;
			mDragBox.size = AVG_DRAGBOX_SIZE;
			mDragBox.center = BATTLE_DRAGBOX_CENTER;
			break;
		}
		// Only the root for the current mode is active, so the other mode's frame stays hidden.
		GameObjectUtil.SetGobjActive(mBattleHelp, (mOpenType == EHelpType.BATTLE || mOpenType == EHelpType.AVG));
		GameObjectUtil.SetGobjActive(mNormalHelp, mOpenType == EHelpType.NORMAL);

		//將Help加入新父物件
		TransformUtil.SetParent(mListPanel.gameObject, parentObj);
		// Each shared object is reparented under the chosen root.
		TransformUtil.SetParent(mScrollBar, parentObj);
		TransformUtil.SetParent(mBak, parentObj);
		TransformUtil.SetParent(mInfo, parentObj);
		TransformUtil.SetParent(mDragBox.gameObject, parentObj);
		TransformUtil.SetParent(mBakFrame, parentObj);

		// Scales are forced back to 1 after reparenting, so no scale carries over from the
		// previous parent.
		mListPanel.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		mBak.transform.localScale = new Vector3(1f, 1f, 1f);
		mInfo.transform.localScale = new Vector3(1f, 1f, 1f);
		mScrollBar.transform.localScale = new Vector3(1f, 1f, 1f);
		mDragBox.transform.localScale = new Vector3(1f, 1f, 1f);
		mBakFrame.transform.localScale = new Vector3(1f, 1f, 1f);

		GameObjectUtil.SetGobjActive(mBak, (mOpenType == EHelpType.BATTLE || mOpenType == EHelpType.AVG));
		// The info view, scroll bar and frame start hidden and appear only when an entry is
		// opened.
		GameObjectUtil.SetGobjActive(mInfo, false);
		GameObjectUtil.SetGobjActive(mScrollBar, false);
		GameObjectUtil.SetGobjActive(mBakFrame, false);
	}

	/// <summary>
	/// 資料初始化
	/// </summary>
	private void InitData() {
		if (mOpenType == EHelpType.BATTLE || mOpenType == EHelpType.NORMAL || mOpenType == EHelpType.AVG) {
			//全部顯示
			if ((int)mHelpShowData == 0) {
				// A filter value of 0 means every group, added in the dictionary's enumeration
				// order, which then sets the button order.
				foreach (KeyValuePair<ushort, THelp> data in GData.mHelpDataDic) {
					mShowData.Add(data.Value);
				}
				return;
			}
		} else if (mOpenType != EHelpType.AVG) {
			return;
		}

		//依位元篩選顯示資料
		int allShowCode = (int)mHelpShowData;
		// For other filter values, each of the 32 bit positions i that GFunction.GetBit0_n reports
		// as 1 adds the entry with key i + 1. For example, positions 0 and 2 add keys 1 and 3, and
		// keys missing from the dictionary are skipped.
		byte[] byteAry = BitConverter.GetBytes(allShowCode);

		for (int i = 0; i < INT_BIT_LEN; i++) {
			int isShow = GFunction.GetBit0_n(byteAry, i);
			if (isShow == 1) {
				ushort key = (ushort)(i + 1);// GData中id是從1開始的
				if (GData.mHelpDataDic.ContainsKey(key)) {
					mShowData.Add(GData.mHelpDataDic[key]);
				}
			}
		}
	}

	/// <summary>
	/// 返回按鈕事件
	/// </summary>
	private void BackBtnEvt() {
		// The close button handler; all mode handling is in BackUI.
		BackUI();
	}

	/// <summary>
	/// BackBtnEvt
	/// </summary>
	private void BackUI() {
		// NORMAL hands the title bar to UI_MainBottom if it is shown, else to UI_Menu. The first
		// callback returns from an entry to the list, and the second leaves the page through
		// closeLvAPage(1) or BackToMenu.
		if (mOpenType == EHelpType.NORMAL) {
			if (UISingleton<UI_MainBottom>.ExistAndVisible) {
				MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(31805), true, () => {
					GameObjectUtil.SetGobjActive(mListPanel.gameObject, true);
					GameObjectUtil.SetGobjActive(mBakFrame, false);
					GameObjectUtil.SetGobjActive(mInfo, false);
				}, () => {
					MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
				}
				);
			} else {
				MonoSingleton<UI_Menu>.Inst.OpenTitlePage(GFunction.GetCommStr(31805), () => {
					GameObjectUtil.SetGobjActive(mListPanel.gameObject, true);
					GameObjectUtil.SetGobjActive(mBakFrame, false);
					GameObjectUtil.SetGobjActive(mInfo, false);
				}, () => {
					MonoSingleton<UI_Menu>.Inst.BackToMenu();
				}
				);
			}
		} else if (mOpenType == EHelpType.BATTLE) {
			// In BATTLE, back from an entry returns to the list, and back from the list closes the
			// help.
			if (mListPanel.gameObject.activeSelf) {
				CloseHelp();
			} else {
				GameObjectUtil.SetGobjActive(mBakFrame, false);
				GameObjectUtil.SetGobjActive(mListPanel.gameObject, true);
				GameObjectUtil.SetGobjActive(mInfo, false);
			}
		} else if (mOpenType == EHelpType.AVG) {
			// AVG opens straight to one entry with no list, so back always closes.
			CloseHelp();
		}
	}

	/// <summary>
	/// child open function.
	/// </summary>
	/// <param name="aBtn">A button.</param>
	private void OpenChild(GameObject aBtn) {
		// Clicks during a running tween are dropped, so one group cannot start a second tween
		// before the first finishes.
		if (mIsMoveTabel) {
			return;
		}

		int idx = 0;
		// The group button's name is its index, as set in SetHelpUI; a name that does not parse is
		// ignored.
		bool isopen = int.TryParse(aBtn.name, out idx);
		if (!isopen) {
			return;
		}

		float endvalue;
		// The target Y size is chosen from the state before it flips: 0 collapses an open group, 1
		// expands a closed one.
		if (mNormalIsOpenState[idx]) {
			endvalue = 0f;
		} else {
			endvalue = 1f;
		}
		// isopen is true on this path, so this marks a tween as running.
		mIsMoveTabel = isopen;

		HelpButton tabel = mHelpBtnList[idx];
		// The child table is shown before the tween in both directions, so a collapse is seen
		// shrinking.
		GameObjectUtil.SetGobjActive(tabel.childTabel, isopen);
		// The state flips right away so the icon changes at the start of the tween.
		mNormalIsOpenState[idx] = !mNormalIsOpenState[idx];
		tabel.SetBtnState(mNormalIsOpenState[idx]);

		// Tweens the child table's Y size to endvalue over 0.25 seconds with linear easing; the
		// callback runs when it ends.
		DOTweentUtil.LocalSizeY(tabel.childTabel.transform, endvalue, 0.25f, Ease.Linear, () => {
			mIsMoveTabel = false;
			// Hides the child table after a collapse, since a table sized to 0 would still be
			// active.
			GameObjectUtil.SetGobjActive(mHelpBtnList[idx].childTabel, mNormalIsOpenState[idx]);

			if (mNormalIsOpenState[idx]) {
				mNormalIsOpenState[idx] = isopen;
			} else {
				mNormalIsOpenState[idx] = !isopen;
			}
			// A final layout pass after the per-frame repositioning in Update stops.
			mTabel.Reposition();
		}, 0f);

	}

	/// <summary>
	/// Opens the info.
	/// </summary>
	/// <param name="aBtn">A button.</param>
	private void OpenInfo(GameObject aBtn) {
		int mainidx = 0;
		int childidx = 0;

		// Child button names are "i_j": i is the index into mShowData and j the unfiltered index
		// into that group's childDataAy.
		string[] list = aBtn.name.Split('_');

		if (int.TryParse(list[0], out mainidx)) {
			if (!int.TryParse(list[1], out childidx)) {
				return;
			}

			// In NORMAL the title bar is switched first; its first callback loads the entry and
			// its second routes back through BackUI.
			if (mOpenType == EHelpType.NORMAL) {
				if (UISingleton<UI_MainBottom>.ExistAndVisible) {
					MonoSingleton<UI_MainBottom>.Inst.changePageTitle(GFunction.GetCommStr(31805), true, () => {
						CoroutineManager.StartCoroutineEx(SetContent(mainidx, childidx), false);
					}, () => {
						BackUI();
					});
				} else {
					MonoSingleton<UI_Menu>.Inst.OpenTitlePage(GFunction.GetCommStr(31805), () => {
						CoroutineManager.StartCoroutineEx(SetContent(mainidx, childidx), false);
					}, () => {
						BackUI();
					}
					);
				}
			} else {
				// BATTLE and AVG load the entry at once with no title change.
				CoroutineManager.StartCoroutineEx(SetContent(mainidx, childidx), false);
			}
		}
	}

	//======================================================
	//public function
	//======================================================
	/// <summary>
	/// 開啟一般Help
	/// </summary>
	/// <param name="openType">開啟模式</param>
	/// <param name="showData">顯示哪些資訊</param>
	public void OpenHelp(EHelpType openType, EHelpShowData showData) {
		// The mode and filter must be set before Show(true), because OnShow reads them right away.
		mOpenType = openType;
		mHelpShowData = showData;
		Show(true);
	}

	/// <summary>
	/// 戰鬥AVG帶入GroupIndex 與 ChildIndex
	/// </summary>
	/// <param name="groupId">Group id</param>
	/// <param name="titleId">Child id</param>
	public void OpenAvgHelp(ushort groupId, ushort titleId) {
		// mHelpShowData is not set here, so InitData uses whatever filter value the field already
		// holds.
		mOpenType = EHelpType.AVG;
		mGroupId = groupId;
		mChildId = titleId;
		Show(true);
	}

	/// <summary>
	/// 戰鬥AVG帶入關鍵字
	/// </summary>
	/// <param name="keywordsID">關鍵字 => group = 0 child = 5 "0_5"</param>
	public void OpenAvgHelp(string keywordsID) {
		// Expects "group_child", e.g. "0_5" sets group 0 and child 5.
		string[] keywordsAy = keywordsID.Split('_');
		if (ushort.TryParse(keywordsAy[0], out mGroupId)) {
			if (!ushort.TryParse(keywordsAy[1], out mChildId)) {
				// TryParse writes straight into mGroupId and mChildId, so a failed parse changes
				// them before the help is closed.
				CloseHelp();
				return;
			}
			mOpenType = EHelpType.AVG;
			Show(true);
		} else {
			CloseHelp();
			return;
		}
	}

	/// <summary>
	/// CloseHelp
	/// </summary>
	public void CloseHelp() {
		// Closing goes through CloseAndDestroy.
		CloseAndDestroy();
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update() {
		// While a group tweens, the table is laid out every frame so the rows below follow the
		// changing child table.
		if (mIsMoveTabel) {
			mTabel.Reposition();
		}
	}
}
