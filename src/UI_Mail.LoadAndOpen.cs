/*
 * Sets up and opens the mail screen, which has a package tab and a mail tab. OnLoadComplete finds
 * each child by a name that D75ygOBQH returns for a numeric key, builds two pools of six reusable
 * rows from hidden templates, and creates the empty mail and package lists before setting
 * mIsInitialized. The Open methods choose mOpenState and call Show(true). OnShow(true) then sets
 * mState to Loading, refreshes the tabs and shared info, and starts OnShowCoroutine, keeping the
 * handle so that OnShow(false) can stop it. ResetState clears the static mLastState, so the next
 * default open falls back to the package page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;


public partial class UI_Mail : UISingleton<UI_Mail>
{
	/// <summary>
	/// NoInlining keeps the JIT from inlining this method into its callers. Lookups are scoped by
	/// parent, so the same key can name different children: 22738 is used under the screen root,
	/// each tab, the delete-mode button, the content root, both info objects and the receiver
	/// button.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnLoadComplete()
	{
		mMailCountText = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22738)).GetComponent<UILabel>();
		// The tab is kept as its BoxCollider. Its sprite, its label and its hint are then all
		// reached through that collider's own GameObject.
		mTabButtonPackage = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(23832)).GetComponent<BoxCollider>();
		mTabButtonPackageSprite = mTabButtonPackage.GetComponent<UISprite>();
		mTabButtonPackageLabel = GameObjectUtil.FindChildGameObjectByName(mTabButtonPackage.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22738)).GetComponent<UILabel>();
		mTabBackground = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22746));
		mTabPackageHint = GameObjectUtil.FindChildGameObjectByName(mTabButtonPackage.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(26468));
		// The hint label is searched only under the hint object, so key 17082 reaches the
		// same-named child under each tab separately.
		mTabPackageHintLabel = GameObjectUtil.FindChildGameObjectByName(mTabPackageHint, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17082)).GetComponent<UILabel>();
		UIEventListener.Get(mTabButtonPackage.gameObject).onClick = OnClickTabPackage;

		// The mail tab is built the same way as the package tab, with the same keys for its label,
		// its hint and the hint's label.
		mTabButtonMail = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(24334)).GetComponent<BoxCollider>();
		mTabButtonMailSprite = mTabButtonMail.GetComponent<UISprite>();
		mTabButtonMailLabel = GameObjectUtil.FindChildGameObjectByName(mTabButtonMail.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22738)).GetComponent<UILabel>();
		mTabMailHint = GameObjectUtil.FindChildGameObjectByName(mTabButtonMail.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(26468));
		mTabMailHintLabel = GameObjectUtil.FindChildGameObjectByName(mTabMailHint, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17082)).GetComponent<UILabel>();
		UIEventListener.Get(mTabButtonMail.gameObject).onClick = OnClickTabMail;

		// The tab colours and sprite names are captured from the prefab as authored: the package
		// tab is assumed to start in the active look and the mail tab in the inactive one.
		// Swapping them in the prefab swaps which look means "selected".
		mActiveLabelColor = mTabButtonPackageLabel.color;
		mInactiveLabelColor = mTabButtonMailLabel.color;
		mActiveTabSpriteName = mTabButtonPackageSprite.spriteName;
		mInactiveTabSpriteName = mTabButtonMailSprite.spriteName;

		mMailRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49236));
		// Key 22946 gives the scroll view under mMailRoot; the package side uses the same key
		// under mPackageRoot.
		mMailScrollView = GameObjectUtil.FindChildGameObjectByName(mMailRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22946)).GetComponent<UIScrollView>();
		// With this flag the list cannot be dragged when all rows fit inside the view.
		mMailScrollView.disableDragIfFits = true;
		// The end marker is a child of the scroll view itself, key 22970, found the same way on
		// the package side.
		mMailEndObject = GameObjectUtil.FindChildGameObjectByName(mMailScrollView.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22970));
		mOriginalMailObject = GameObjectUtil.FindChildGameObjectByName(mMailRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49248));
		// The template's local position is kept as the anchor from which row positions are laid
		// out.
		mMailOriginalStartPos = mOriginalMailObject.transform.localPosition;
		// The command panel is key 49272 under mMailRoot; the same key under mPackageRoot gives
		// the package receive panel.
		mMailCommandPanel = GameObjectUtil.FindChildGameObjectByName(mMailRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49272)).GetComponent<UIPanel>();
		// The scroll view reports the start of a drag and the moment it stops moving to these two
		// handlers.
		mMailScrollView.onDragStarted = OnMailDragStart;
		mMailScrollView.onStoppedMoving = OnMailDragEnd;
		// Keys 24344, 24334 and 23832 are searched under the command panel, so 24334 and 23832
		// find these buttons and not the tabs with the same keys found under the screen root.
		mMailDeleteModeBtn = GameObjectUtil.FindChildGameObjectByName(mMailCommandPanel.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(24344)).GetComponent<BoxCollider>();
		mMailDeleteModeBtnText = GameObjectUtil.FindChildGameObjectByName(mMailDeleteModeBtn.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22738)).GetComponent<UILabel>();
		mMailDeleteConfirmBtn = GameObjectUtil.FindChildGameObjectByName(mMailCommandPanel.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(24334)).GetComponent<BoxCollider>();
		mMailWriteBtn = GameObjectUtil.FindChildGameObjectByName(mMailCommandPanel.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(23832)).GetComponent<BoxCollider>();
		UIEventListener.Get(mMailDeleteModeBtn.gameObject).onClick = OnClickMailDeleteMode;
		UIEventListener.Get(mMailDeleteConfirmBtn.gameObject).onClick = OnClickMailDeleteComfirm;
		UIEventListener.Get(mMailWriteBtn.gameObject).onClick = OnClickMailWrite;

		// The list is virtualised: six row objects are reused as the view scrolls instead of one
		// per mail, so the visible row count must not exceed six.
		mMailObjectAy = new MailObject[6];
		for (int i = 0; i < mMailObjectAy.Length; i++)
		{
			// Each clone is reparented under the template's parent and given the template's scale,
			// since the clone loses the template's place in the hierarchy and the scale would
			// otherwise be reset relative to the new parent.
			mMailObjectAy[i] = new MailObject(UnityEngine.Object.Instantiate<GameObject>(mOriginalMailObject));
			mMailObjectAy[i].rootObject.transform.parent = mOriginalMailObject.transform.parent;
			mMailObjectAy[i].rootObject.transform.localScale = mOriginalMailObject.transform.localScale;
			// All six rows share the same icon and content handlers; UIEventListener passes the
			// clicked object, which tells them which row it came from.
			UIEventListener.Get(mMailObjectAy[i].iconObject).onClick = OnClickMailIcon;
			UIEventListener.Get(mMailObjectAy[i].contentObject).onClick = OnClickMailContent;
		}
		// The template is hidden only after all clones are made, so the clones copy its active
		// state; hiding it first would produce inactive rows.
		GameObjectUtil.SetGobjActive(mOriginalMailObject, false);

		mPackageRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49300));
		mPackageReceivePanel = GameObjectUtil.FindChildGameObjectByName(mPackageRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49272)).GetComponent<UIPanel>();
		mOriginalPackageObject = GameObjectUtil.FindChildGameObjectByName(mPackageRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49248));
		// As on the mail side, the template's local position is kept as the starting point for
		// laying out the package rows.
		mPackageOriginalStartPos = mOriginalPackageObject.transform.localPosition;
		mPackageScrollView = GameObjectUtil.FindChildGameObjectByName(mPackageRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22946)).GetComponent<UIScrollView>();
		mPackageScrollView.disableDragIfFits = true;
		mPackageEndObject = GameObjectUtil.FindChildGameObjectByName(mPackageScrollView.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22970));
		mPackageScrollView.onDragStarted = OnPackageDragStart;
		mPackageScrollView.onStoppedMoving = OnPackageDragEnd;
		mPackageGetSelectedBtn = GameObjectUtil.FindChildGameObjectByName(mPackageReceivePanel.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(23832)).GetComponent<BoxCollider>();
		// Key 38640 under the get-selected button gives its count text; under the receive panel,
		// the same key gives the weapon count.
		mPackageGetSelectedBtnCountText = GameObjectUtil.FindChildGameObjectByName(mPackageGetSelectedBtn.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38640)).GetComponent<UILabel>();
		mPackageGetAllBtn = GameObjectUtil.FindChildGameObjectByName(mPackageReceivePanel.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(24334)).GetComponent<BoxCollider>();
		mPackageCardCount = GameObjectUtil.FindChildGameObjectByName(mPackageReceivePanel.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22738)).GetComponent<UILabel>();
		mPackageWeaponCount = GameObjectUtil.FindChildGameObjectByName(mPackageReceivePanel.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38640)).GetComponent<UILabel>();
		// Key 46088 under the receive panel gives the equipment count; the same key under the info
		// objects gives the time label.
		mPackageEquipCount = GameObjectUtil.FindChildGameObjectByName(mPackageReceivePanel.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(46088)).GetComponent<UILabel>();
		UIEventListener.Get(mPackageGetSelectedBtn.gameObject).onClick = OnClickPackageGetSelected;
		UIEventListener.Get(mPackageGetAllBtn.gameObject).onClick = OnClickPackageGetAll;

		// Same six-row pooling as the mail list; package rows also get a long-click handler on the
		// icon in addition to the normal clicks.
		mPackageObjectAy = new PackageObject[6];
		for (int j = 0; j < mPackageObjectAy.Length; j++)
		{
			mPackageObjectAy[j] = new PackageObject(UnityEngine.Object.Instantiate<GameObject>(mOriginalPackageObject));
			mPackageObjectAy[j].rootObject.transform.parent = mOriginalPackageObject.transform.parent;
			mPackageObjectAy[j].rootObject.transform.localScale = mOriginalPackageObject.transform.localScale;
			UIEventListener.Get(mPackageObjectAy[j].iconObject).onClick = OnClickPackageIcon;
			// Package icons use G_EventLongClick's onLongClick, a single event after a long press,
			// alongside the normal click handler.
			G_EventLongClick.Get(mPackageObjectAy[j].iconObject).onLongClick = OnLongClickPackageIcon;
			UIEventListener.Get(mPackageObjectAy[j].contentObject).onClick = OnClickPackageContent;
		}
		// The package template is hidden only after its six clones exist, as on the mail side.
		GameObjectUtil.SetGobjActive(mOriginalPackageObject, false);

		// All five lists start empty on every load; they are filled when the screen is shown.
		mMailList = new List<TextMail>();
		mMailSelectionList = new List<int>();
		mPackageList = new List<PackageMail>();
		mPackageSelectionList = new List<int>();
		mPackageReceivingList = new List<TCommItemData>();

		mMailContentRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49318));
		mMailContentContentLabel = GameObjectUtil.FindChildGameObjectByName(mMailContentRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22738)).GetComponent<UILabel>();
		mMailContentReplyBtn = GameObjectUtil.FindChildGameObjectByName(mMailContentRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(23832)).GetComponent<BoxCollider>();
		mMailContentDeleteBtn = GameObjectUtil.FindChildGameObjectByName(mMailContentRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(24334)).GetComponent<BoxCollider>();
		// infoObject is a local that is reused: here it holds the content page's info block, and
		// further down the write page's.
		GameObject infoObject = GameObjectUtil.FindChildGameObjectByName(mMailContentRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49346));
		mMailContentSourceNameLabel = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22738)).GetComponent<UILabel>();
		mMailContentTitleLabel = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(38640)).GetComponent<UILabel>();
		mMailContentTimeLabel = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(46088)).GetComponent<UILabel>();
		mMailContentRaritySprite = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8924)).GetComponent<UISprite>();
		// Keys 8924, 14866, 9324 and 9348 give the rarity sprite, level label, profession sprite
		// and main texture under whichever info object is passed.
		mMailContentLvText = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14866)).GetComponent<UILabel>();
		// The level label is hidden at load time; it is shown later only if other code turns it
		// on.
		GameObjectUtil.SetGobjActive(mMailContentLvText.gameObject, false);
		mMailContentProfessionSprite = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9324)).GetComponent<UISprite>();
		mMailContentMainTexture = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348)).GetComponent<UITexture>();
		UIEventListener.Get(mMailContentDeleteBtn.gameObject).onClick = OnClickMailContentDeleteBtn;
		UIEventListener.Get(mMailContentReplyBtn.gameObject).onClick = OnClickMailContentReplyBtn;

		mMailWriteRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49370));
		mMailWriteContentText = GameObjectUtil.FindChildGameObjectByName(mMailWriteRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49392)).GetComponent<UIInput>();
		// The local is pointed at the write page's info block, so the lookups that follow search
		// under mMailWriteRoot's key 49346 child.
		infoObject = GameObjectUtil.FindChildGameObjectByName(mMailWriteRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49346));
		// Key 49392 gives the content input under mMailWriteRoot, but the receiver button under
		// the info object.
		mMailWriteReceiverBtn = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49392)).GetComponent<BoxCollider>();
		mMailWriteReceiverText = GameObjectUtil.FindChildGameObjectByName(mMailWriteReceiverBtn.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(22738)).GetComponent<UILabel>();
		mMailWriteTitleText = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(49408)).GetComponent<UIInput>();
		// The title input's BoxCollider is kept separately from the UIInput found on the same
		// object.
		mMailWriteTitleTextCollider = mMailWriteTitleText.GetComponent<BoxCollider>();
		mMailWriteRaritySprite = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8924)).GetComponent<UISprite>();
		mMailWriteLvText = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(14866)).GetComponent<UILabel>();
		// The write page's level label is hidden at load, the same as the content page's.
		GameObjectUtil.SetGobjActive(mMailWriteLvText.gameObject, false);
		mMailWriteProfessionSprite = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9324)).GetComponent<UISprite>();
		mMailWriteMainTexture = GameObjectUtil.FindChildGameObjectByName(infoObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348)).GetComponent<UITexture>();
		mMailWriteSendBtn = GameObjectUtil.FindChildGameObjectByName(mMailWriteRoot, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(23832)).GetComponent<BoxCollider>();
		UIEventListener.Get(mMailWriteSendBtn.gameObject).onClick = OnClickMailWriteSendBtn;
		UIEventListener.Get(mMailWriteReceiverBtn.gameObject).onClick = OnClickMailWriteReceiverBtn;

		// Reply mode starts off and the state starts at None; mIsInitialized is set last so that
		// code checking it sees every field above already assigned.
		mIsReplyMode = false;
		mState = UIMailState.None;
		mIsInitialized = true;
	}

	/// <summary>
	/// Showing starts a fresh loading pass each time. Hiding only stops the coroutine when a handle
	/// exists, so hiding before any show does nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			// mState is set to Loading before the tab and shared-info updates run, so those calls
			// see the Loading state.
			mState = UIMailState.Loading;
			UpdateTabDisplay();
			UpdateSharedInfo();
			// The handle is kept so that hiding the screen can stop the coroutine partway through.
			coroutineHandle = CoroutineManager.StartCoroutineEx(OnShowCoroutine(), false);
		}
		else if (coroutineHandle != null)
		{
			coroutineHandle.Stop();
		}
	}

	/// <summary>
	/// Only the static mLastState is cleared; mState and mOpenState of the current instance are
	/// left as they are.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ResetState()
	{
		mLastState = UIMailState.None;
	}

	/// <summary>
	/// None and Loading both fall back to the package page, because Loading is only the state
	/// OnShow sets while loading. For example, if mLastState is MailWrite, mOpenState becomes
	/// MailWrite; if it is Loading, mOpenState becomes Package.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OpenWithDefaultPage()
	{
		if (mLastState == UIMailState.None || mLastState == UIMailState.Loading)
		{
			mOpenState = UIMailState.Package;
		}
		else
		{
			mOpenState = mLastState;
		}
		Show(true);
	}

	/// <summary>
	/// Unlike OpenWithDefaultPage, this ignores mLastState and always opens the mail content page.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OpenWithMailContentPage()
	{
		mOpenState = UIMailState.MailContent;
		Show(true);
	}

	/// <summary>
	/// This also ignores mLastState and always opens the mail write page.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OpenWithMailWritePage()
	{
		mOpenState = UIMailState.MailWrite;
		Show(true);
	}

	/// <summary>
	/// OnShowCoroutine returns the enumerator from the parameterless Show(), which
	/// CoroutineManager.StartCoroutineEx in OnShow then drives.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private IEnumerator OnShowCoroutine()
	{
		return Show();
	}
}
