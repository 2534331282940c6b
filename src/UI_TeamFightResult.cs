/*
 * Lists the rooms found by a connect-battle search and lets the player join one.
 * getConnectBattleResult reads the room records from a packet into a static list and opens the
 * page; showing the page calls openResult, which clones a hidden template row for each record, up
 * to ten. A row's cancel button selects its record, asks for a password if the room is locked,
 * then sendCheckCanJoin sends the join request. afterCheckCanJoin reads the same selection and
 * password to store the stage and open the friend page.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_TeamFightResult : UISingleton<UI_TeamFightResult>
{
        /// <summary>
        /// Vertical gap in local units between rows: row i sits 420 * i below the template, so row
        /// 3 is 1260 lower.
        /// </summary>
        private const int RESULT_OBJ_HIGH = 420;

	private GameObject mPasswordWindow;
	private UIInput mPasswordLabel;

	private GameObject mResultObj;
	/// <summary>
	/// The slot count caps how many rows are built; records past the tenth are read but never
	/// shown.
	/// </summary>
	private GameObject[] mResultObjAry = new GameObject[10];	// rooms shown per search


	private int mResultSelect;
	/// <summary>
	/// Zero means no password; afterCheckCanJoin turns it into an empty string.
	/// </summary>
	private int mPassword;

	/// <summary>
	/// Static, so getConnectBattleResult can fill it before the page is shown and the rows are
	/// built from it.
	/// </summary>
	private static List<TConnectBattleSearchResult> mResultData = new List<TConnectBattleSearchResult>();


	private void openPassword()
	{
		mPassword = 0;
		mPasswordLabel.value = string.Empty;
		// Starts at zero scale so the tween below grows the window to full size over 0.2 seconds.
		mPasswordWindow.transform.localScale = Vector3.zero;
		mPasswordWindow.SetActive(true);
		DOTweentUtil.LocalSize(mPasswordWindow.transform, 0, 1, 0.2f, DG.Tweening.Ease.OutQuad);
	}

	private void clickPasswordOk(GameObject obj)
	{
		// The window closes whether or not the input turns out valid.
		DOTweentUtil.LocalSize(mPasswordWindow.transform, 1, 0, 0.2f, DG.Tweening.Ease.InQuad, delegate()
		{
			mPasswordWindow.SetActive(false);
		});

		// Only 1 to 99999 is accepted; "123" is sent, while "abc", "0" or "100000" show message
		// 110002 and send nothing.
		if (int.TryParse(mPasswordLabel.value, out mPassword) == false)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110002);
			return;
		}
		if (mPassword <= 0)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110002);
			return;
		}
		if (mPassword >= 100000)
		{
			MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(110002);
			return;
		}

		sendCheckCanJoin();
	}

	private void clickPasswordCancel(GameObject obj)
	{
		// Cleared so a cancelled entry is not sent with a later request.
		mPassword = 0;
		DOTweentUtil.LocalSize(mPasswordWindow.transform, 1, 0, 0.2f, DG.Tweening.Ease.InQuad, delegate()
		{
			mPasswordWindow.SetActive(false);
		});
	}


	private void setResultObj(int dataIdx, ushort cardID, string playerName, ushort playerLv, bool isLock, ushort stageID, int roomID, ushort roomNum, string message)
	{
		GameObject obj = mResultObjAry[dataIdx];

		if (obj == null)
		{
			return;
		}

		GameObject lockObj = GameObjectUtil.FindChildGameObjectByName(obj, "Lock");

		if (lockObj != null)
		{
			lockObj.SetActive(isLock);
		}

		UILabel uiLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "qiTaPlayer/TitleBG_Sp_2/typeLabel");
		if (uiLabel != null)
		{
			// The stage's ten-thousands digit picks the type text: 20015 / 10000 = 2 gives string
			// 110010, and results outside 1 to 3 leave the label blank.
			switch (stageID / 10000)
			{
				case 1:
					uiLabel.text = GFunction.GetCommStr(110009);
					break;
				case 2:
					uiLabel.text = GFunction.GetCommStr(110010);
					break;
				case 3:
					uiLabel.text = GFunction.GetCommStr(110011);
					break;
				default:
					uiLabel.text = string.Empty;
					break;
			}
		}

		UILabel playerLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "qiTaPlayer/TitleBG/playerName");
		UILabel titleLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "qiTaPlayer/TitleBG_Sp_2/titleLabel");
		UILabel roomLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "qiTaPlayer/TitleBG_Sp_2/weiZhi/Label");
		UILabel roomNumLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "qiTaPlayer/TitleBG_Sp_2/fangJian/Label");
		UILabel massageLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "qiTaPlayer/queDingArea/Label");
		UILabel levelLabel = ComponentUtil.GetChildComponentByName<UILabel>(obj, "qiTaPlayer/TitleBG/Level");

		GameObject hero = GameObjectUtil.FindChildGameObjectByName(obj, "qiTaPlayer/icon");

		GameObject okBtn = GameObjectUtil.FindChildGameObjectByName(obj, "qiTaPlayer/QueDingQueDing");
		GameObject cancelBtn = GameObjectUtil.FindChildGameObjectByName(obj, "qiTaPlayer/QueDingCancel");


		if (playerLabel != null)
		{
			playerLabel.text = playerName;
		}

		if (titleLabel != null)
		{
			titleLabel.text = GFunction.GetConnectBattleTitleStr(stageID);
		}


		if (levelLabel != null)
		{
			levelLabel.text = GFunction.GetCommStr(110008) + playerLv;
		}

		if (hero != null)
		{
			GFunction.SetCharHead(hero, cardID);
		}

		if (roomLabel != null)
		{
			roomLabel.text = roomID.ToString();
		}

		if (roomNumLabel != null)
		{
			roomNumLabel.text = string.Format(GFunction.GetCommStr(110013), roomNum);
		}


		if (okBtn != null)
		{
			// The confirm button only opens the stage's target view; joining goes through the
			// cancel button below.
			UIEventListener.Get(okBtn).onClick = (_okbtn) =>
			{
				MonoSingleton<UI_TeamFightTarget>.Inst.openForView(stageID);
			};
		}

		if (cancelBtn != null)
		{
			int dataIndex = dataIdx;
			UIEventListener.Get(cancelBtn).onClick = (_cancelBtn) =>
			{
				// Each handler carries its own row index, which matches the record's position in
				// mResultData.
				clickResultObj(dataIndex);
			};
		}

		if (massageLabel != null)
		{
			massageLabel.text = message;
		}
	}

	private void clickResultObj(int dataIdx)
	{
		mResultSelect = dataIdx;
		// Rows are built in list order, so the row index is also the record index.
		TConnectBattleSearchResult searchResult = mResultData[dataIdx];

		if (searchResult.isLock > 0)
		{
			openPassword();
		}
		else
		{
			sendCheckCanJoin();
		}
	}

	private void clearResultObjAry()
	{
		for (int i = 0; i < mResultObjAry.Length; ++i)
		{
			if (mResultObjAry[i] != null)
			{
				Destroy(mResultObjAry[i]);
				mResultObjAry[i] = null;
			}
		}
	}

	private void openResult()
	{
		// Old clones are destroyed first so that reopening the page does not stack rows twice.
		clearResultObjAry();
		Vector3 initPos = mResultObj.transform.localPosition;

		for (int i = 0; i < mResultData.Count; ++i)
		{
			// Stops at the tenth record because there are only ten slots.
			if (i >= mResultObjAry.Length)
			{
				return;
			}

			mResultObjAry[i] = Instantiate(mResultObj);

			// Sharing the template's parent keeps the clone in the same local space as the
			// template's position.
			mResultObjAry[i].transform.parent = mResultObj.transform.parent;
			mResultObjAry[i].transform.localScale = Vector3.one;
			mResultObjAry[i].transform.localPosition = new Vector3(initPos.x, initPos.y - RESULT_OBJ_HIGH * i, initPos.z);

			setResultObj(i, mResultData[i].hostHeadID, mResultData[i].hostName, mResultData[i].hostLv,
						 mResultData[i].isLock > 0, mResultData[i].battleID, mResultData[i].roomID,
						 mResultData[i].nowNum, mResultData[i].message);

			// Clones of the hidden template start inactive and are shown only once filled.
			mResultObjAry[i].SetActive(true);
		}
	}

	protected override void OnLoadComplete()
	{
		// The template is found through ModelScale, then FightResult_bg, and kept hidden as the
		// source for clones.
		mResultObj = GameObjectUtil.FindChildGameObjectByName(
						GameObjectUtil.FindChildGameObjectByName(
							GameObjectUtil.FindChildGameObjectByName(
								base.gameObject, "ModelScale"), "FightResult_bg"), "ResultObj");
		mResultObj.SetActive(false);

		for (int i = 0; i < mResultObjAry.Length; ++i)
		{
			mResultObjAry[i] = null;
		}

		mPasswordWindow = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "PassWordWindow");
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mPasswordWindow, "QueDingQueDing")).onClick = clickPasswordOk;
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mPasswordWindow, "QueDingCancel")).onClick = clickPasswordCancel;
		mPasswordLabel = ComponentUtil.GetChildComponentByName<UIInput>(mPasswordWindow, "PassWordLabel");

		mPasswordWindow.SetActive(false);
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			// Rows are rebuilt on every show from the current list.
			openResult();
		}
	}

	public void getConnectBattleResult(byte len, PacketData pData)
	{
		// Each field is read in the packet's order; changing one read shifts every field after it.
		mResultData.Clear();
		for (int i = 0; i < len; ++i)
		{
			TConnectBattleSearchResult data = new TConnectBattleSearchResult(true);
			data.roomID = pData.Get<int>();
			data.battleID = pData.Get<ushort>();
			data.hostID = pData.Get<int>();
			data.hostName = pData.Get<string>();
			data.hostLv = pData.Get<byte>();
			data.hostHeadID = pData.Get<ushort>();
			data.nowNum = pData.Get<byte>();
			data.limitLv = pData.Get<byte>();
			data.isLock = pData.Get<byte>();
			data.message = pData.Get<string>();

			mResultData.Add(data);
		}

		// The first callback shows this page; the second destroys this instance when the page is
		// left.
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.ConnectBattleResult, () =>
		    {
			    MonoSingleton<UI_TeamFightResult>.Inst.Show();
			},
			() =>
			{
				MonoSingleton<UI_TeamFightResult>.DestroyInst();
			});
	}

	private void sendCheckCanJoin()
	{
		// A request is not sent while an earlier one is still waiting for the server.
		if (GFunction.IsWaitServer())
		{
			return;
		}
		PacketData pData = new PacketData(true);
		// Sends the room ID and the password as text; a room without a password sends "0".
		pData.Push<int>(mResultData[mResultSelect].roomID);
		pData.Push<string>(mPassword.ToString());
		pData.SendMsg(120, 4);
		// Registers message 120/4 as the reply being waited for, which blocks further requests at
		// the check above.
		GData.mMFCSocket.StartWaitServer(120, 4, pData, null);
	}

	public void afterCheckCanJoin()
	{
		// A negative selection means no room was chosen, so nothing is opened.
		if (mResultSelect < 0)
		{
			return;
		}

		string pwstr;
		if (mPassword == 0)
		{
			pwstr = string.Empty;
		}
		else
		{
			pwstr = mPassword.ToString();
		}

		UI_Friend.ChkPartnerListTime();
		// The room's stage, for the waiting room and the stage missions.
		GData.mConnectStageID = mResultData[mResultSelect].battleID;

		// The friend page receives the room ID, the stage and the password string captured above,
		// then opens its connect-battle view.
		MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Friend, () =>
		    {
			    UI_Friend.SetConnectBattleData(false, mResultData[mResultSelect].roomID,
			                                   mResultData[mResultSelect].battleID, 0,
			                                   string.Empty, pwstr);
			    MonoSingleton<UI_Friend>.Inst.OpenFriendConnectBattle();
			},
			() =>
			{
				UISingleton<UI_Friend>.CloseAndDestroy();
			});
	}
}
