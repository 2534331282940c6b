/*
 * Refreshes the mail screen and sends requests to claim packages, and holds the state for the
 * package tab, the text-mail tab, mail viewing and mail writing. SendGetAllPackageProtocol goes
 * through mPackageList in order and picks at most MAX_PACKAGE_SELECT packages whose cards, weapons
 * and equipment fit the free bag slots. SendGetSelectedPackageProtocol sends the indices already
 * in mPackageSelectionList. Both requests copy the claimed items into mPackageReceivingList, clear
 * the lucky-bag cache, send message 12/3, register the wait for the server and start
 * WaitForServerResponse. RefreshData switches to Loading and starts OnShowCoroutine, keeping its
 * handle in coroutineHandle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Mail : UISingleton<UI_Mail>
{
	private const int MAIL_OBJECT_COUNT = 6;

	private const float MAIL_OBJECT_GAP = -200f;

	private const int MAX_PACKAGE_COUNT = 200;

	/// <summary>
	/// Caps how many packages one Get All request picks, which keeps the count well inside the
	/// single byte it is sent as.
	/// </summary>
	private const int MAX_PACKAGE_SELECT = 10;

	private const int MAX_MAIL_COUNT = 200;

	private const int MAX_MAIL_SELECT = 10;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshData()
	{
		// The state is set to Loading before the tab and shared info are redrawn and before the
		// show coroutine starts.
		mState = UIMailState.Loading;
		UpdateTabDisplay();
		UpdateSharedInfo();
		coroutineHandle = CoroutineManager.StartCoroutineEx(OnShowCoroutine());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SendGetAllPackageProtocol()
	{
		List<int> list = new List<int>();
		// Free slots per bag. If a bag is already over its maximum this goes negative, so any
		// package that adds that kind fails the fit test.
		int freeCardSlots = GData.PlayerCharacterBagCountMax - GData.PlayerCharacterBag.Count;
		int freeWeaponSlots = GData.PlayerWeaponBagCountMax - GData.PlayerWeaponBag.Count;
		int freeEquipSlots = GData.PlayerEquipmentBagCountMax - GData.PlayerEquipmentBag.Count;
		int cardTotal = 0;
		int weaponTotal = 0;
		int equipTotal = 0;
		for (int i = 0; i < mPackageList.Count; i++)
		{
			// The cap is checked before each package is evaluated, so the scan stops as soon as
			// MAX_PACKAGE_SELECT packages are chosen.
			if (list.Count >= MAX_PACKAGE_SELECT)
			{
				break;
			}
			int cardNum = 0;
			int weaponNum = 0;
			int equipNum = 0;
			UI_Mail.PackageMail packageMail = mPackageList[i];
			byte itemKind = packageMail.commonData.itemKind;
			// Kinds 5, 15 and 14 each take one card, equipment or weapon slot. Kind 8 is a lucky
			// bag, counted from its contents. Any other kind needs no slot and always fits.
			switch (itemKind)
			{
			case 5:
				cardNum++;
				break;
			case 14:
				weaponNum++;
				break;
			case 15:
				equipNum++;
				break;
			case 8:
			{
				TLuckyBagData luckyBagData = GFunction.GetLuckyBagData(Convert.ToUInt16(packageMail.commonData.itemPraAy[0]));
				// Type 0 needs at most one slot per kind, however many entries share that kind.
				// For example, two weapons and one card give weaponNum 1 and cardNum 1.
				if (luckyBagData.luckyBagType == 0)
				{
					bool hasCard = false;
					bool hasWeapon = false;
					bool hasEquip = false;
					// Each lucky bag has 10 content entries. An entry whose itemKind is 0 or less
					// is empty.
					for (int j = 0; j < 10; j++)
					{
						if (luckyBagData.luckyBagContentAy[j].itemKind <= 0)
						{
							continue;
						}
						byte contentKind = luckyBagData.luckyBagContentAy[j].itemKind;
						if (contentKind == 14)
						{
							hasWeapon = true;
						}
						else if (contentKind == 15)
						{
							hasEquip = true;
						}
						else if (contentKind == 5)
						{
							hasCard = true;
						}
					}
					if (hasCard)
					{
						cardNum++;
					}
					if (hasWeapon)
					{
						weaponNum++;
					}
					if (hasEquip)
					{
						equipNum++;
					}
				}
				else if (luckyBagData.luckyBagType == 1)
				{
					for (int j = 0; j < 10; j++)
					{
						if (luckyBagData.luckyBagContentAy[j].itemKind <= 0)
						{
							continue;
						}
						byte contentKind = luckyBagData.luckyBagContentAy[j].itemKind;
						if (contentKind == 14)
						{
							weaponNum++;
						}
						else if (contentKind == 15)
						{
							equipNum++;
						}
						else if (contentKind == 5)
						{
							cardNum++;
						}
					}
				}
				break;
			}
			}
			// The selection is greedy. A package is taken only if all three running totals stay
			// within the free slots, and a package that does not fit does not end the loop. For
			// example, with one free weapon slot, the packages weapon, weapon, card give indices 0
			// and 2.
			if (cardNum + cardTotal <= freeCardSlots && weaponNum + weaponTotal <= freeWeaponSlots && equipNum + equipTotal <= freeEquipSlots)
			{
				cardTotal += cardNum;
				weaponTotal += weaponNum;
				equipTotal += equipNum;
				list.Add(i);
			}
		}
		// If nothing fits, a message box is shown and no request is sent.
		if (list.Count == 0)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60033));
			return;
		}
		// The list is refilled with clones of the claimed items, kept separate from the
		// mPackageList entries.
		mPackageReceivingList.Clear();
		UI_Meet.ClearNewCharList();
		PacketData packetData = new PacketData();
		// The packet holds the count as a byte, then idx as a byte and serialNum as a uint32 for
		// each package. Convert.ToByte throws if idx is above 255.
		packetData.Push(Convert.ToByte(list.Count));
		for (byte b = 0; b < list.Count; b++)
		{
			UI_Mail.PackageMail packageMail2 = mPackageList[list[(int)b]];
			mPackageReceivingList.Add(packageMail2.commonData.Clone());
			packetData.Push(Convert.ToByte(packageMail2.idx));
			packetData.Push(Convert.ToUInt32(packageMail2.serialNum));
		}
		GData.ClearLuckyBagCache();
		packetData.SendMsg(12, 3);
		// The request is sent first, then the wait is registered with the same 12/3 codes and the
		// same packet, then the coroutine waits for the reply.
		GData.mSODSocket.StartWaitServer(12, 3, packetData);
		CoroutineManager.StartCoroutineEx(WaitForServerResponse(null));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SendGetSelectedPackageProtocol()
	{
		// An empty selection returns without any message, unlike the Get All path.
		if (mPackageSelectionList.Count == 0)
		{
			return;
		}
		mPackageReceivingList.Clear();
		UI_Meet.ClearNewCharList();
		PacketData packetData = new PacketData();
		packetData.Push(Convert.ToByte(mPackageSelectionList.Count));
		for (byte b = 0; b < mPackageSelectionList.Count; b++)
		{
			// mPackageSelectionList holds indices into mPackageList, not the mails themselves.
			UI_Mail.PackageMail packageMail = mPackageList[mPackageSelectionList[(int)b]];
			mPackageReceivingList.Add(packageMail.commonData.Clone());
			packetData.Push(Convert.ToByte(packageMail.idx));
			packetData.Push(Convert.ToUInt32(packageMail.serialNum));
		}
		GData.ClearLuckyBagCache();
		packetData.SendMsg(12, 3);
		GData.mSODSocket.StartWaitServer(12, 3, packetData);
		CoroutineManager.StartCoroutineEx(WaitForServerResponse(null));
	}

	private bool mIsInitialized;

	private UI_Mail.UIMailState mState;

	private UI_Mail.UIMailState mOpenState;

	/// <summary>
	/// Static, so its value is shared across instances and lasts beyond any one screen instance.
	/// </summary>
	private static UI_Mail.UIMailState mLastState;

	private Color mActiveLabelColor;

	private Color mInactiveLabelColor;

	private string mActiveTabSpriteName;

	private string mInactiveTabSpriteName;

	private UILabel mMailCountText;

	private UISprite mTabButtonPackageSprite;

	private UILabel mTabButtonPackageLabel;

	private BoxCollider mTabButtonPackage;

	private UISprite mTabButtonMailSprite;

	private UILabel mTabButtonMailLabel;

	private BoxCollider mTabButtonMail;

	private GameObject mTabBackground;

	private GameObject mTabPackageHint;

	private GameObject mTabMailHint;

	private UILabel mTabPackageHintLabel;

	private UILabel mTabMailHintLabel;

	private CoroutineManager.CoroutineEx coroutineHandle;

	private bool mIsPackageDragging;

	private int mPackageCurrentStartIndex;

	private List<UI_Mail.PackageMail> mPackageList;

	private List<int> mPackageSelectionList;

	/// <summary>
	/// Copies of the items in the request most recently sent, filled just before the packet goes
	/// out.
	/// </summary>
	private List<TCommItemData> mPackageReceivingList;

	private int mPackageSelectionCardNum;

	private int mPackageSelectionWeaponNum;

	private int mPackageSelectionEquipNum;

	private Vector3 mPackageOriginalStartPos;

	private GameObject mPackageRoot;

	private UIPanel mPackageReceivePanel;

	private GameObject mOriginalPackageObject;

	private UIScrollView mPackageScrollView;

	private UI_Mail.PackageObject[] mPackageObjectAy;

	private BoxCollider mPackageGetSelectedBtn;

	private UILabel mPackageGetSelectedBtnCountText;

	private BoxCollider mPackageGetAllBtn;

	private GameObject mPackageEndObject;

	private UILabel mPackageCardCount;

	private UILabel mPackageWeaponCount;

	private UILabel mPackageEquipCount;

	private bool mIsMailDragging;

	private int mMailCurrentStartIndex;

	private List<UI_Mail.TextMail> mMailList;

	private List<int> mMailSelectionList;

	private int mMailDeletingCount;

	private Vector3 mMailOriginalStartPos;

	private bool mIsDeletingMail;

	private GameObject mMailRoot;

	private UIPanel mMailCommandPanel;

	private GameObject mOriginalMailObject;

	private UIScrollView mMailScrollView;

	private UI_Mail.MailObject[] mMailObjectAy;

	private BoxCollider mMailDeleteModeBtn;

	private UILabel mMailDeleteModeBtnText;

	private BoxCollider mMailDeleteConfirmBtn;

	private BoxCollider mMailWriteBtn;

	private GameObject mMailEndObject;

	private int mCurrentViewIndex;

	private GameObject mMailContentRoot;

	private UILabel mMailContentContentLabel;

	private BoxCollider mMailContentReplyBtn;

	private BoxCollider mMailContentDeleteBtn;

	private UILabel mMailContentSourceNameLabel;

	private UILabel mMailContentTitleLabel;

	private UILabel mMailContentTimeLabel;

	private UISprite mMailContentRaritySprite;

	private UILabel mMailContentLvText;

	private UISprite mMailContentProfessionSprite;

	private UITexture mMailContentMainTexture;

	private TFriendData mMailWriteReceiverData;

	private GameObject mMailWriteRoot;

	private UIInput mMailWriteContentText;

	private UIInput mMailWriteTitleText;

	private BoxCollider mMailWriteTitleTextCollider;

	private UILabel mMailWriteReceiverText;

	private BoxCollider mMailWriteReceiverBtn;

	private BoxCollider mMailWriteSendBtn;

	private UISprite mMailWriteRaritySprite;

	private UILabel mMailWriteLvText;

	private UISprite mMailWriteProfessionSprite;

	private UITexture mMailWriteMainTexture;

	private bool mIsReplyMode;
}
