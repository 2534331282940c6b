/*
 * Shows queued story hints one at a time. Value_OpenMsg copies GData.mStageUnlockHintList into the
 * static MsgA queue, clears the source list and shows the window. OnShow then starts OpenStoryMsg,
 * which prints the first entry, removes it and binds the touch mask to show the next. Once the
 * queue is empty, it runs the back callback and closes. OnLoadComplete must have found the child
 * objects before the first message prints.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_StoryHint : UISingleton<UI_StoryHint>
{
	private struct Story_CharHeadBox
	{
		public GameObject RootObject;

		public UITexture CharHeadTexture;

		public UISprite RarityFrame;

		/// <summary>
		/// This is called on the mStory_CharHeadBox field itself, so its assignments stick; calling
		/// it on a copy of the struct would lose them.
		/// </summary>
		public void SetObject()
		{
			if (RootObject == null)
			{
				return;
			}
			CharHeadTexture = GameObjectUtil.FindChildGameObjectByName(RootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348)).GetComponent<UITexture>();
			RarityFrame = GameObjectUtil.FindChildGameObjectByName(RootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8924)).GetComponent<UISprite>();
		}
	}

	public static List<StoryHintContent> MsgA = new List<StoryHintContent>();

	private System.Action mBackFunction;

	private GameObject mTouchMask;

	private Story_CharHeadBox mStory_CharHeadBox;

	private UILabel mStory_Content;

	private void OpenStoryMsg(byte MsgKind = 1)
	{
		// Only kind 1 is handled; other kinds return without showing or closing anything.
		if (MsgKind != 1)
		{
			return;
		}
		if (MsgA.Count <= 0)
		{
			if (mBackFunction != null)
			{
				mBackFunction();
			}
			CloseAndDestroy();
			return;
		}
		PrintStoryMsg(mStory_CharHeadBox, MsgA[0].charId, MsgA[0].content);
		MsgA.RemoveAt(0);
		// Each call replaces the click handler instead of adding one, so each click moves forward
		// exactly one message.
		UIEventListener.Get(mTouchMask).onClick = delegate
		{
			OpenStoryMsg(MsgKind);
		};
	}

	protected override void OnLoadComplete()
	{
		GameObject gobj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51052));
		mStory_CharHeadBox.RootObject = GameObjectUtil.FindChildGameObjectByName(gobj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(13376));
		mStory_CharHeadBox.SetObject();
		mStory_Content = GameObjectUtil.FindChildGameObjectByName(gobj, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(18254)).GetComponent<UILabel>();
		mTouchMask = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(58328));
	}

	private void PrintStoryMsg(Story_CharHeadBox rootObject, ushort CharId, string Content)
	{
		GTextureSys.SetCharHeadTexEX(rootObject.CharHeadTexture, CharId);
		rootObject.RarityFrame.spriteName = GFunction.GetCharacterRarityPic(CharId);
		mStory_Content.text = Content;
	}

	public void Value_OpenMsg(System.Action backFunction = null)
	{
		mBackFunction = backFunction;
		// Clearing first drops entries left over from an earlier open.
		MsgA.Clear();
		foreach (StoryHintContent current in GData.mStageUnlockHintList)
		{
			MsgA.Add(current);
		}
		Show(true);
		// MsgA holds its own references, so clearing the source list does not empty the queue
		// being shown.
		GData.mStageUnlockHintList.Clear();
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			OpenStoryMsg();
		}
	}
}
