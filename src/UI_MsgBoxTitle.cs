/*
 * Shows a modal box with a title and either a plain message or a character card, with one or two
 * buttons. Each public Show method stores its strings, callbacks and layout flags in fields and
 * then calls Show(true). OnShow reads those fields through SetUI and scales the box up. A button
 * press copies its stored callback into mCallBack and scales the box down. Only when that tween
 * completes does CloseUI hide the box and invoke the pending callback once.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using DG.Tweening;

public class UI_MsgBoxTitle : UISingleton<UI_MsgBoxTitle>
{
	/// <summary>
	/// This class always invokes these callbacks with an empty array.
	/// </summary>
	public delegate void MsgBoxEvt(params int[] praAy);

	private UILabel mTitleL;

	private UILabel mMsgL;

	private GameObject mLeftBtn;

	private GameObject mRightBtn;

	private GameObject mCharPic;

	private MsgBoxEvt mCallBackLeft;

	private MsgBoxEvt mCallBackRight;

	/// <summary>
	/// Holds the callback chosen by the last button press until the close tween finishes; the left
	/// button carries the "no" callback and the right button the "yes" callback.
	/// </summary>
	private MsgBoxEvt mCallBack;

	private string mTitleStr;

	private string mMsgStr;

	/// <summary>
	/// Read only when mIsShowCharPic is true; the other Show methods leave it stale, which is
	/// harmless because the flag hides the card.
	/// </summary>
	private ushort mCardId;

	private bool mIsTwoBtn;

	private bool mIsShowCharPic;

	/// <summary>
	/// Looks up its child components on each construction, and SetUI builds a new one on every
	/// show.
	/// </summary>
	private struct CharBox
	{
		private UILabel msgL;

		private UISprite rarityS;

		private UISprite professionS;

		private UITexture mainPicture;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CharBox(GameObject aObj)
		{
			msgL = ComponentUtil.GetChildComponentByName<UILabel>(aObj, "Msg_label");
			rarityS = ComponentUtil.GetChildComponentByName<UISprite>(aObj, "Rarity_sprite");
			professionS = ComponentUtil.GetChildComponentByName<UISprite>(aObj, "Profession_sprite");
			mainPicture = ComponentUtil.GetChildComponentByName<UITexture>(aObj, "Main_texture");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetBoxData(string showMsgStr, ushort charID)
		{
			msgL.text = showMsgStr;
			rarityS.spriteName = GFunction.GetCharacterRarityPic(charID);
			professionS.spriteName = GFunction.GetCharacterProfessionPic(charID);
			GTextureSys.SetCharHeadTexEX(mainPicture, charID);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OpenBoxTween()
	{
		DOTweentUtil.LocalSize(base.gameObject.transform, 1f, 0.1f, Ease.Linear, null, 0f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CloseBoxTween()
	{
		// Passing OnCloseTweenComplete delays CloseUI until the scale reaches 0 after 0.1 seconds,
		// so the callback runs only once the box has shrunk.
		DOTweentUtil.LocalSize(base.gameObject.transform, 0f, 0.1f, Ease.Linear, OnCloseTweenComplete, 0f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CloseUI()
	{
		Show(false);
		if (mCallBack != null)
		{
			mCallBack(new int[0]);
			// Cleared after the call so the same choice cannot fire twice.
			mCallBack = null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetUI()
	{
		mTitleL.text = mTitleStr;
		// The card replaces the plain message label, so exactly one of the two is active at a
		// time.
		if (mIsShowCharPic)
		{
			GameObjectUtil.SetGobjActive(mCharPic, true);
			GameObjectUtil.SetGobjActive(((Component)mMsgL).gameObject, false);
			CharBox val = new CharBox(mCharPic);
			val.SetBoxData(mMsgStr, mCardId);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mCharPic, false);
			GameObjectUtil.SetGobjActive(((Component)mMsgL).gameObject, true);
			mMsgL.text = mMsgStr;
		}
		// Only the left button is toggled; the right button stays available in both modes and
		// carries the "yes" callback.
		if (mIsTwoBtn)
		{
			mLeftBtn.SetActive(true);
		}
		else
		{
			mLeftBtn.SetActive(false);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LeftBtnEvt()
	{
		mCallBack = mCallBackLeft;
		CloseBoxTween();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void RightBtnEvt()
	{
		mCallBack = mCallBackRight;
		CloseBoxTween();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnLoadComplete()
	{
		mLeftBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "btn_char_decide");
		mRightBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "btn_skipping");
		mCharPic = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "PopUp_command_message");
		mTitleL = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, "Title_label");
		mMsgL = ComponentUtil.GetChildComponentByName<UILabel>(base.gameObject, "Msg_label");
		// The handlers are given by name as strings, so renaming LeftBtnEvt or RightBtnEvt also
		// requires changing these strings.
		AddBtnEvent(mLeftBtn, "LeftBtnEvt", 0);
		AddBtnEvent(mRightBtn, "RightBtnEvt", 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnShow(bool isShow)
	{
		// Hiding needs no work here, because closing runs through the tween and CloseUI.
		if (isShow)
		{
			SetUI();
			OpenBoxTween();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ShowOneBtnMsg(int titleCommStrId, int msgCommStrId, MsgBoxEvt yesCallbackEvt = null)
	{
		mTitleStr = GFunction.GetCommStr(titleCommStrId);
		mMsgStr = GFunction.GetCommStr(msgCommStrId);
		mCallBackRight = yesCallbackEvt;
		// In one-button mode the left button is hidden, so its callback is nulled to drop any
		// callback left over from an earlier two-button box.
		mCallBackLeft = null;
		mIsShowCharPic = false;
		mIsTwoBtn = false;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ShowTitleMsgBox(string titleStr, string msgStr, MsgBoxEvt yesCallbackEvt = null, MsgBoxEvt noCallbackEvt = null)
	{
		mTitleStr = titleStr;
		mMsgStr = msgStr;
		mCallBackRight = yesCallbackEvt;
		mCallBackLeft = noCallbackEvt;
		mIsShowCharPic = false;
		mIsTwoBtn = true;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ShowTitleMsgBox(int titleCommStrId, int msgCommStrId, MsgBoxEvt yesCallbackEvt = null, MsgBoxEvt noCallbackEvt = null)
	{
		mTitleStr = GFunction.GetCommStr(titleCommStrId);
		mMsgStr = GFunction.GetCommStr(msgCommStrId);
		mCallBackRight = yesCallbackEvt;
		mCallBackLeft = noCallbackEvt;
		mIsShowCharPic = false;
		mIsTwoBtn = true;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ShowCharPicTitleMsgBox(string titleStr, string msgStr, ushort cardId, MsgBoxEvt yesCallbackEvt = null, MsgBoxEvt noCallbackEvt = null)
	{
		mTitleStr = titleStr;
		mMsgStr = msgStr;
		mCardId = cardId;
		mIsShowCharPic = true;
		mCallBackRight = yesCallbackEvt;
		mCallBackLeft = noCallbackEvt;
		mIsTwoBtn = true;
		Show(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnCloseTweenComplete()
	{
		CloseUI();
	}
}
