/*
 * Shows the rewards from lucky bags and package bags, one opened bag at a time, with staged tween
 * animations. Static methods fill three parallel lists that act as a first-in, first-out queue of
 * bag contents, open states and picture ids. When the page is shown, UpdateDisplay takes the head
 * of that queue into static display state and starts either the single-item reveal or the timed
 * coroutine for up to ten items. Each click on the back panel goes through UI_Meet, whose callback
 * OnMeetEnd first skips a running animation to its end, then on a later click shows the next
 * queued bag or closes the page once the queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All queue and display data is held in static fields, so it outlives the page instance that
/// CloseAndDestroy removes.
/// </summary>
public class UI_LuckyBag : UISingleton<UI_LuckyBag>
{
	/// <summary>
	/// Chooses the display path: LuckyBag reveals one item under the open root, LuckyPackageBag
	/// lays out up to ten items in the settlement root, and None shows nothing.
	/// </summary>
	public enum EUILuckyBagState
	{
		None,
		LuckyBag,
		LuckyPackageBag
	}
	/// <summary>
	/// Because this is a struct, its methods change mIsStarted only when called on an array element
	/// or field directly, never on a local copy.
	/// </summary>
	private struct _LuckyBagIcon
	{
		public GameObject rootObject;

		public UISprite rarityFrame;

		public TweenScale rarityTween;

		public GameObject cardRoot;

		public TweenAlpha cardRootTween;

		public UITexture mainTexture;

		public TweenAlpha mainTextureTween;

		public UISprite profession;

		public TweenScale professionTween;

		public GameObject otherRoot;

		public TweenAlpha otherRootTween;

		public UISprite mainSprite;

		public UILabel nameLabel;

		public TweenAlpha nameLabelTween;

		public UILabel numLabel;

		public TweenAlpha numLabelTween;

		/// <summary>
		/// Set by PlayTween and SampleTween and cleared by ResetTween; IsTweenFinished needs it so
		/// that a tween that was never played does not count as finished.
		/// </summary>
		private bool mIsStarted;

		/// <summary>
		/// The texture and profession sprite are looked up under the card root, and the main sprite
		/// under the other root, so the prefab must keep that nesting.
		/// </summary>
		public _LuckyBagIcon(GameObject rootObj)
		{
			this.rootObject = rootObj;
			this.rarityFrame = GameObjectUtil.FindChildGameObjectByName(rootObject, "Chr_RarityFrame").GetComponent<UISprite>();
			this.rarityTween = this.rarityFrame.GetComponent<TweenScale>();
			this.cardRoot = GameObjectUtil.FindChildGameObjectByName(rootObj, "Chr_root");
			this.cardRootTween = this.cardRoot.GetComponent<TweenAlpha>();
			this.mainTexture = GameObjectUtil.FindChildGameObjectByName(cardRoot, "Chr_Texture").GetComponent<UITexture>();
			this.mainTextureTween = this.mainTexture.GetComponent<TweenAlpha>();
			this.profession = GameObjectUtil.FindChildGameObjectByName(cardRoot, "Chr_Profession_texture").GetComponent<UISprite>();
			this.professionTween = this.profession.GetComponent<TweenScale>();
			this.otherRoot = GameObjectUtil.FindChildGameObjectByName(rootObj, "other_texture");
			this.otherRootTween = this.otherRoot.GetComponent<TweenAlpha>();
			this.mainSprite = GameObjectUtil.FindChildGameObjectByName(otherRoot, "other_texture_2").GetComponent<UISprite>();
			this.nameLabel = GameObjectUtil.FindChildGameObjectByName(rootObject, "name_label").GetComponent<UILabel>();
			this.nameLabelTween = this.nameLabel.GetComponent<TweenAlpha>();
			this.numLabel = GameObjectUtil.FindChildGameObjectByName(rootObject, "num_label").GetComponent<UILabel>();
			this.numLabelTween = this.numLabel.GetComponent<TweenAlpha>();
			this.mIsStarted = false;
		}

		/// <summary>
		/// Each tween is disabled before it is rewound, so nothing advances until PlayTween is
		/// called.
		/// </summary>
		public void ResetTween()
		{
			this.rarityTween.enabled = false;
			this.cardRootTween.enabled = false;
			this.mainTextureTween.enabled = false;
			this.professionTween.enabled = false;
			this.otherRootTween.enabled = false;
			this.nameLabelTween.enabled = false;
			this.numLabelTween.enabled = false;
			this.rarityTween.ResetToBeginning();
			this.cardRootTween.ResetToBeginning();
			this.mainTextureTween.ResetToBeginning();
			this.professionTween.ResetToBeginning();
			this.otherRootTween.ResetToBeginning();
			this.nameLabelTween.ResetToBeginning();
			this.numLabelTween.ResetToBeginning();
			this.mIsStarted = false;
		}

		public void PlayTween()
		{
			this.rarityTween.PlayForward();
			this.cardRootTween.PlayForward();
			this.mainTextureTween.PlayForward();
			this.professionTween.PlayForward();
			this.otherRootTween.PlayForward();
			this.nameLabelTween.PlayForward();
			this.numLabelTween.PlayForward();
			this.mIsStarted = true;
		}

		/// <summary>
		/// Jumps every tween to the given factor and stops it; with 1 this shows the end state at
		/// once and makes IsTweenFinished return true.
		/// </summary>
		public void SampleTween(float factor)
		{
			this.rarityTween.Sample(factor, true);
			this.cardRootTween.Sample(factor, true);
			this.mainTextureTween.Sample(factor, true);
			this.professionTween.Sample(factor, true);
			this.otherRootTween.Sample(factor, true);
			this.nameLabelTween.Sample(factor, true);
			this.numLabelTween.Sample(factor, true);
			this.rarityTween.enabled = false;
			this.cardRootTween.enabled = false;
			this.mainTextureTween.enabled = false;
			this.professionTween.enabled = false;
			this.otherRootTween.enabled = false;
			this.nameLabelTween.enabled = false;
			this.numLabelTween.enabled = false;
			this.mIsStarted = true;
		}

		public bool IsTweenStarted()
		{
			return this.mIsStarted;
		}

		public bool IsTweenFinished()
		{
			return this.mIsStarted && !this.numLabelTween.enabled;
		}
	}

	private const string REWARD_SPRITE_NAME = "UIw_08";

	private const string BONUS_SPRITE_NAME = "UIw_21";

	private static bool mIsBonus;

	/// <summary>
	/// A jagged table in which row j holds the j + 1 slot positions read from the group named
	/// chr_group(j + 1).
	/// </summary>
	private Vector3[][] mIconPositionAy;

	private static UI_LuckyBag.EUILuckyBagState mOpenState;

	/// <summary>
	/// This list, mOpenStateList and mPicIdList are kept in step: every AddData call appends one
	/// entry to each, and UpdateDisplay removes index 0 from all three together.
	/// </summary>
	private static List<TCommItemData[]> mBagContentList = new List<TCommItemData[]>();

	private static List<UI_LuckyBag.EUILuckyBagState> mOpenStateList = new List<UI_LuckyBag.EUILuckyBagState>();

	/// <summary>
	/// Holds the contents of the bag on screen. The LuckyBag path writes only slot 0; the package
	/// path overwrites all ten slots.
	/// </summary>
	private static TCommItemData[] mBagContent = new TCommItemData[10];

	private static int mPicId = 0;

	private static List<int> mPicIdList = new List<int>();

	/// <summary>
	/// Set when a click skips the animation, so the package coroutine stops at its next check
	/// instead of replaying steps.
	/// </summary>
	private bool isProcessFinished;

	private List<TCommItemData> mCurDisplayItemList;

	private GameObject mSettlementRoot;

	private UI_LuckyBag._LuckyBagIcon[] mIconObjectAy;

	private GameObject mOpenRoot;

	private UI_LuckyBag._LuckyBagIcon mIconObject;

	private GameObject mMask;

	private GameObject mPackageEffect;

	private GameObject mPackageEffect2;

	private GameObject mPackageEffect3;

	private BoxCollider mClickPanel;

	private TweenAlpha mSpriteTween;

	private TweenScale mTouchScreenTween;

	private TweenAlpha mOpenGetTween1;

	private TweenPosition mOpenGetTween2;

	private UISprite mTitleSprite;

	protected override void OnLoadComplete()
	{
		this.mSettlementRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "SettlementRoot");
		this.mMask = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Mask");
		this.mOpenRoot = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Main");
		this.mTitleSprite = ComponentUtil.GetChildComponentByName<UISprite>(base.gameObject, "Title_sprite");
		this.mPackageEffect = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "interface_suitcaseA");
		this.mPackageEffect2 = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "interface_suitcaseB");
		this.mPackageEffect3 = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "interface_suitcaseC");
		this.mClickPanel = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Back_panel").GetComponent<BoxCollider>();
		this.mTouchScreenTween = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Touch_screen").GetComponent<TweenScale>();
		this.mSpriteTween = GameObjectUtil.FindChildGameObjectByName(this.mOpenRoot, "Get").GetComponent<TweenAlpha>();
		this.mOpenGetTween1 = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(this.mOpenRoot, "name"), "Label").GetComponent<TweenAlpha>();
		this.mOpenGetTween2 = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(this.mOpenRoot, "name"), "Label").GetComponent<TweenPosition>();
		this.mIconObject = new UI_LuckyBag._LuckyBagIcon(GameObjectUtil.FindChildGameObjectByName(this.mOpenRoot.gameObject, "Chr_Bg"));
		// The ten icon slots are named chr_point1 to chr_point10 under the settlement root.
		this.mIconObjectAy = new UI_LuckyBag._LuckyBagIcon[10];
		for (int i = 0; i < 10; i++)
		{
			GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(this.mSettlementRoot, "chr_point" + (i + 1));
			this.mIconObjectAy[i] = new UI_LuckyBag._LuckyBagIcon(gameObject);
		}
		this.mIconPositionAy = new Vector3[10][];
		for (int j = 0; j < 10; j++)
		{
			this.mIconPositionAy[j] = new Vector3[j + 1];
		}
		// For a bag with three items, row 2 holds the three positions from chr_group3, which
		// UpdateSettlementDisplay indexes by the last filled slot.
		for (int j = 0; j < 10; j++)
		{
			GameObject pointGroup = GameObjectUtil.FindChildGameObjectByName(this.mSettlementRoot, "chr_group" + (j + 1));
			for (int k = 0; k < j + 1; k++)
			{
				this.mIconPositionAy[j][k] = GameObjectUtil.FindChildGameObjectByName(pointGroup, "chr_point" + (k + 1)).transform.localPosition;
			}
		}
		UIEventListener.Get(this.mClickPanel.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickBackPanel);
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			this.UpdateDisplay();
		}
		else
		{
			UI_NoviceTeaching.CheckFirstTimeTeach(TeachProcess.TypeID.Process_Reward, TeachProcess.ActionID.Action_Reward_ShowLuckyBar, new object[0]);
		}
	}

	private void ResetTween()
	{
		for (int i = 0; i < 10; i++)
		{
			this.mIconObjectAy[i].ResetTween();
		}
		this.mIconObject.ResetTween();
		this.mTouchScreenTween.ResetToBeginning();
		this.mTouchScreenTween.enabled = false;
		this.mSpriteTween.ResetToBeginning();
		this.mSpriteTween.enabled = false;
		this.mOpenGetTween1.ResetToBeginning();
		this.mOpenGetTween1.enabled = false;
		this.mOpenGetTween2.ResetToBeginning();
		this.mOpenGetTween2.enabled = false;
	}

	private new void PlayTween()
	{
		this.mSpriteTween.PlayForward();
		this.mTouchScreenTween.PlayForward();
		this.mOpenGetTween1.PlayForward();
		this.mOpenGetTween2.PlayForward();
	}

	private void FastForwardTween()
	{
		this.mSpriteTween.Sample(1f, true);
		this.mSpriteTween.enabled = false;
		this.mOpenGetTween1.Sample(1f, true);
		this.mOpenGetTween1.enabled = false;
		this.mOpenGetTween2.Sample(1f, true);
		this.mOpenGetTween2.enabled = false;
		this.mTouchScreenTween.Sample(1f, true);
		this.mTouchScreenTween.enabled = false;
	}

	private void UpdateDisplay()
	{
		// Rewinds every tween first, so a second bag shown on the same page begins its animation
		// from the start.
		this.ResetTween();
		this.mTitleSprite.spriteName = ((!UI_LuckyBag.mIsBonus) ? "UIw_08" : "UIw_21");
		// With an empty queue, the static state from the last bag is left as it is, so that bag is
		// shown again; with mOpenState still None, nothing is started.
		if (UI_LuckyBag.mBagContentList.Count > 0)
		{
			if (UI_LuckyBag.mOpenStateList[0] == UI_LuckyBag.EUILuckyBagState.LuckyBag)
			{
				UI_LuckyBag.mBagContent[0] = UI_LuckyBag.mBagContentList[0][0].Clone();
				UI_LuckyBag.mOpenState = UI_LuckyBag.EUILuckyBagState.LuckyBag;
				UI_LuckyBag.mPicId = UI_LuckyBag.mPicIdList[0];
			}
			else if (UI_LuckyBag.mOpenStateList[0] == UI_LuckyBag.EUILuckyBagState.LuckyPackageBag)
			{
				for (int i = 0; i < 10; i++)
				{
					UI_LuckyBag.mBagContent[i] = UI_LuckyBag.mBagContentList[0][i].Clone();
				}
				UI_LuckyBag.mOpenState = UI_LuckyBag.EUILuckyBagState.LuckyPackageBag;
				UI_LuckyBag.mPicId = UI_LuckyBag.mPicIdList[0];
			}
			if (this.mCurDisplayItemList != null)
			{
				this.mCurDisplayItemList.Clear();
			}
			// Built from all ten slots of mBagContent; this list is what UI_Meet receives on a
			// click.
			this.mCurDisplayItemList = new List<TCommItemData>(UI_LuckyBag.mBagContent);
			UI_LuckyBag.mBagContentList[0] = null;
			UI_LuckyBag.mBagContentList.RemoveAt(0);
			UI_LuckyBag.mOpenStateList.RemoveAt(0);
			UI_LuckyBag.mPicIdList.RemoveAt(0);
		}
		UI_LuckyBag.EUILuckyBagState openState = UI_LuckyBag.mOpenState;
		if (openState == UI_LuckyBag.EUILuckyBagState.LuckyBag)
		{
			GameObjectUtil.SetGobjActive(this.mSettlementRoot, false);
			GameObjectUtil.SetGobjActive(this.mMask, true);
			GameObjectUtil.SetGobjActive(this.mOpenRoot, false);
			GameObjectUtil.SetGobjActive(this.mIconObject.rootObject, false);
			this.mClickPanel.enabled = true;
			this.isProcessFinished = false;
			GameObjectUtil.SetGobjActive(this.mPackageEffect, false);
			GameObjectUtil.SetGobjActive(this.mPackageEffect2, false);
			GameObjectUtil.SetGobjActive(this.mPackageEffect3, false);
			this.UpdateOpenDisplay();
			// Runs at once, with no delay, unlike the package path below.
			this.OpenLuckyBagCoroutine();
		}
		else if (openState == UI_LuckyBag.EUILuckyBagState.LuckyPackageBag)
		{
			GameObjectUtil.SetGobjActive(this.mSettlementRoot, false);
			GameObjectUtil.SetGobjActive(this.mMask, true);
			GameObjectUtil.SetGobjActive(this.mOpenRoot, false);
			this.mClickPanel.enabled = true;
			this.isProcessFinished = false;
			GameObjectUtil.SetGobjActive(this.mPackageEffect, false);
			GameObjectUtil.SetGobjActive(this.mPackageEffect2, false);
			GameObjectUtil.SetGobjActive(this.mPackageEffect3, false);
			this.UpdateSettlementDisplay();
			CoroutineManager.StartCoroutineEx(this.OpenLuckyPackageBagCoroutine(), false);
		}
	}

	private void UpdateOpenDisplay()
	{
		GFunction.SetReward(this.mIconObject.rootObject, UI_LuckyBag.mBagContent[0], true, false, false, false, false);
	}

	private void UpdateSettlementDisplay()
	{
		// num ends as the index of the last item before the first slot whose itemKind is 0 or
		// less. For example, items of kinds 2, 5, 1 followed by a 0 give num = 2. If slot 0 is
		// already empty, num stays -1 and the layout is left untouched.
		int num = -1;
		for (int j = 0; j < 10; j++)
		{
			if (UI_LuckyBag.mBagContent[j].itemKind <= 0)
			{
				break;
			}
			num++;
		}
		if (num < 0)
		{
			return;
		}
		for (int k = 0; k < num + 1; k++)
		{
			GFunction.SetReward(this.mIconObjectAy[k].rootObject, UI_LuckyBag.mBagContent[k], true, false, false, false, false);
			GameObjectUtil.SetGobjActive(this.mIconObjectAy[k].rootObject, true);
			// Places each visible icon using the row for num + 1 items, so the items are arranged
			// by how many there are.
			this.mIconObjectAy[k].rootObject.transform.localPosition = this.mIconPositionAy[num][k];
		}
		// Hides the unused slots, so icons from an earlier, larger bag do not stay visible.
		for (int l = num + 1; l < 10; l++)
		{
			GameObjectUtil.SetGobjActive(this.mIconObjectAy[l].rootObject, false);
		}
	}

	/// <summary>
	/// Only the queue is emptied; mBagContent, mOpenState and mPicId keep the bag last shown.
	/// </summary>
	public static void ResetData()
	{
		for (int i = 0; i < UI_LuckyBag.mBagContentList.Count; i++)
		{
			UI_LuckyBag.mBagContentList[i] = null;
		}
		UI_LuckyBag.mBagContentList.Clear();
		UI_LuckyBag.mOpenStateList.Clear();
		UI_LuckyBag.mPicIdList.Clear();
	}

	/// <summary>
	/// Queues a single item with picture id 0, so no package effect is chosen for it.
	/// </summary>
	public static void AddData(TCommItemData bagContent)
	{
		TCommItemData[] array = new TCommItemData[1];
		array[0] = bagContent.Clone();
		UI_LuckyBag.mBagContentList.Add(array);
		UI_LuckyBag.mOpenStateList.Add(UI_LuckyBag.EUILuckyBagState.LuckyBag);
		UI_LuckyBag.mPicIdList.Add(0);
	}

	public static void AddData(TCommItemData[] bagContent, int picId)
	{
		// Needs bagContent to have at least ten entries; each one is cloned, so the caller's array
		// can be reused afterwards.
		TCommItemData[] array = new TCommItemData[10];
		for (int i = 0; i < 10; i++)
		{
			array[i] = bagContent[i].Clone();
		}
		UI_LuckyBag.mBagContentList.Add(array);
		UI_LuckyBag.mPicIdList.Add(picId);
		UI_LuckyBag.mOpenStateList.Add(UI_LuckyBag.EUILuckyBagState.LuckyPackageBag);
	}

	/// <summary>
	/// Read on the next UpdateDisplay, where true chooses the bonus title sprite and false the
	/// reward one.
	/// </summary>
	public static void SetTitle(bool isBonus)
	{
		UI_LuckyBag.mIsBonus = isBonus;
	}

	private void OpenLuckyBagCoroutine()
	{
		GameObjectUtil.SetGobjActive(this.mOpenRoot, true);
		GameObjectUtil.SetGobjActive(this.mIconObject.rootObject, true);
		this.mIconObject.PlayTween();
		this.PlayTween();
		MonoSingleton<AudioSys>.Inst.PlaySound(8);
	}

	private IEnumerator OpenLuckyPackageBagCoroutine()
	{
		// Only picture ids 3, 4 and 5 turn on one of the three package effects; any other id plays
		// the sequence with none of them.
		int picId = UI_LuckyBag.mPicId;
		switch (picId)
		{
		case 3:
			GameObjectUtil.SetGobjActive(this.mPackageEffect, true);
			break;
		case 4:
			GameObjectUtil.SetGobjActive(this.mPackageEffect2, true);
			break;
		case 5:
			GameObjectUtil.SetGobjActive(this.mPackageEffect3, true);
			break;
		}
		yield return new WaitForSeconds(0.5f);
		// A click during the wait has already shown the end state through OnMeetEnd, so the
		// coroutine exits here instead of reopening the effects.
		if (this.isProcessFinished)
		{
			yield break;
		}
		MonoSingleton<AudioSys>.Inst.PlaySound(7);
		yield return new WaitForSeconds(0.8f);
		if (this.isProcessFinished)
		{
			yield break;
		}
		GameObjectUtil.SetGobjActive(this.mPackageEffect, false);
		GameObjectUtil.SetGobjActive(this.mPackageEffect2, false);
		GameObjectUtil.SetGobjActive(this.mPackageEffect3, false);
		GameObjectUtil.SetGobjActive(this.mSettlementRoot, true);
		for (int k = 0; k < 10; k++)
		{
			this.mIconObjectAy[k].PlayTween();
		}
		MonoSingleton<AudioSys>.Inst.PlaySound(8);
		// After this last wait there is no isProcessFinished check, so the touch-screen prompt
		// tween is played even after a skip.
		yield return new WaitForSeconds(0.5f);
		this.mTouchScreenTween.PlayForward();
	}

	private void OnClickBackPanel(GameObject obj)
	{
		// OnMeetEnd runs only through the UI_Meet callback, so every effect of this click depends
		// on UI_Meet calling it back.
		MonoSingleton<UI_Meet>.Inst.Meet(EMeetType.LuckyBag, new Action(this.OnMeetEnd), this.mCurDisplayItemList);
	}

	private void OnMeetEnd()
	{
		UI_LuckyBag.EUILuckyBagState openState = UI_LuckyBag.mOpenState;
		if (openState == UI_LuckyBag.EUILuckyBagState.LuckyBag)
		{
			// The first click while the reveal is still running jumps it to its end state. Only a
			// later click, once the tween reports finished, moves to the next bag or closes the
			// page.
			if (!this.mIconObject.IsTweenFinished())
			{
				this.mIconObject.SampleTween(1f);
				this.FastForwardTween();
				this.isProcessFinished = true;
			}
			else if (UI_LuckyBag.mBagContentList.Count <= 0)
			{
				UISingleton<UI_LuckyBag>.CloseAndDestroy();
			}
			else
			{
				this.UpdateDisplay();
			}
		}
		else if (openState == UI_LuckyBag.EUILuckyBagState.LuckyPackageBag)
		{
			// Slot 0 stands for all ten slots, since every slot's tweens are started or sampled
			// together.
			if (!this.mIconObjectAy[0].IsTweenFinished())
			{
				GameObjectUtil.SetGobjActive(this.mPackageEffect, false);
				GameObjectUtil.SetGobjActive(this.mPackageEffect2, false);
				GameObjectUtil.SetGobjActive(this.mPackageEffect3, false);
				GameObjectUtil.SetGobjActive(this.mSettlementRoot, true);
				// Samples all ten slots, including hidden ones, and turns off the package effects,
				// so the result matches what the coroutine would show at its end.
				for (int k = 0; k < 10; k++)
				{
					this.mIconObjectAy[k].SampleTween(1f);
				}
				this.FastForwardTween();
				this.isProcessFinished = true;
			}
			else if (UI_LuckyBag.mBagContentList.Count <= 0)
			{
				UISingleton<UI_LuckyBag>.CloseAndDestroy();
			}
			else
			{
				this.UpdateDisplay();
			}
		}
	}
}

/// <summary>
/// First-time teaching ids that the lucky bag page reports to UI_NoviceTeaching when it is hidden;
/// no teaching chapter is numbered 0, so the report starts no step.
/// </summary>
public static class TeachProcess
{
	public static class TypeID
	{
		/// <summary>
		/// Both ids are passed by UI_LuckyBag.OnShow when the page is hidden.
		/// </summary>
		public const int Process_Reward = 0;
	}

	public static class ActionID
	{
		public const int Action_Reward_ShowLuckyBar = 0;
	}
}
