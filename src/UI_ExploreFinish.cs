/*
 * Shows an exploration reward item and lets a touch close the panel once the reveal effect has
 * played. OpenExploreFinish stores the reward and shows the panel. When the item's fade-in tween
 * ends, the particle effect turns on, and after the effect's duration closing is enabled. A touch
 * then goes through UI_Meet, whose callback fades the panel out, reopens the map and destroys the
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ExploreFinish : UISingleton<UI_ExploreFinish>
{
	private GameObject mItemObj;
	private GameObject mEffObj;

	private TweenScale mTouchTweenScale;
	private TweenColor mTouchTweenColor;
	private TweenAlpha mUITweenAlpha;

	private float mEffTime;

	private bool mIsCanClose = false;

	private TCommItemData mItemReward;

	private void OnOpenGetEff()
	{
		GameObjectUtil.SetGobjActive(mEffObj, true);
		// If no ParticleSystem was found, mEffTime stays 0 and closing is enabled almost at once.
		Invoke("OnEnableClose", mEffTime);
	}

	private void OnEnableClose()
	{
		mIsCanClose = true;
		mTouchTweenScale.PlayForward();
	}

	private void OnTouchScaleEnd()
	{
		mTouchTweenColor.PlayForward();
	}

	private void OnCloseEnd()
	{
		CoroutineManager.StartCoroutineEx(GStageMgr.OpenMapM(true), false);
		UI_ExploreFinish.CloseAndDestroy();
	}

	private void SetItem()
	{
		GFunction.SetReward(mItemObj, mItemReward, true, false, false, false, false);
	}

	private void BtnCloseClick()
	{
		if (mIsCanClose)
		{
			List<TCommItemData> list = new List<TCommItemData>();
			list.Add(mItemReward);
			// The panel's own fade-out starts only when UI_Meet calls OnClose back.
			MonoSingleton<UI_Meet>.Inst.Meet(EMeetType.ExploFiin, OnClose, list);
		}
	}

	private void OnClose()
	{
		if (mIsCanClose)
		{
			mUITweenAlpha.PlayForward();
			// Clearing the flag stops a repeated touch or callback from restarting the fade and
			// running OnCloseEnd again.
			mIsCanClose = false;
		}
	}

	protected override void OnLoadComplete()
	{
		mUITweenAlpha = ComponentUtil.GetComponent<TweenAlpha>(ResName + "/" + ResName);
		mUITweenAlpha.SetOnFinished(OnCloseEnd);
		mItemObj = GameObject.Find(ResName + "/GetItem/Item/Item");
		TweenAlpha itemTweenAlpha = ComponentUtil.GetComponent<TweenAlpha>(ResName + "/GetItem");
		itemTweenAlpha.SetOnFinished(OnOpenGetEff);
		mEffObj = GameObject.Find(ResName + "/GetItem/Item/Part");
		GameObjectUtil.SetGobjActive(mEffObj, false);
		ParticleSystem component = mEffObj.GetComponent<ParticleSystem>();
		if (component != null)
		{
			mEffTime = component.duration;
		}
		GameObject gameObject = GameObject.Find(ResName + "/GetItem/Item/Share");
		if (gameObject != null)
		{
			mTouchTweenScale = gameObject.GetComponent<TweenScale>();
			mTouchTweenScale.SetOnFinished(OnTouchScaleEnd);
		}
		gameObject = GameObject.Find(ResName + "/GetItem/Item/ShareLight");
		if (gameObject != null)
		{
			mTouchTweenColor = gameObject.GetComponent<TweenColor>();
		}
		AddBtnEvent(ResName + "/Touch", "BtnCloseClick", 0);
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			SetItem();
			GFunction.PlayBoxOpenSound();
			MonoSingleton<AudioSys>.Inst.PlayMusic(23);
		}
		else
		{
			UI_NoviceTeaching.CheckNovice(206, 608);
		}
	}

	public void OpenExploreFinish(TCommItemData itemReward)
	{
		// Builds a new reward from kind, rarity and the first two itemPraAy entries rather than
		// keeping the caller's object.
		mItemReward = new TCommItemData(true);
		mItemReward.itemKind = itemReward.itemKind;
		mItemReward.itemRarity = itemReward.itemRarity;
		mItemReward.itemPraAy[0] = itemReward.itemPraAy[0];
		mItemReward.itemPraAy[1] = itemReward.itemPraAy[1];
		Show(true);
	}
}
