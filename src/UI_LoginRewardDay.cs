/*
 * Shows a login-reward calendar, seven days per page. openLoginRewardDay stores a mode and shows
 * the window. openWindow then picks the day (dequeued from GData in mode 1), highlights its page
 * and has setReward clone a hidden template into seven reward slots. setRewardObj styles each slot
 * by comparing its day with mRewardIdx. OK opens a tip panel in modes 1 and 3 and destroys the
 * window otherwise; while the tip is active, page and OK clicks are ignored.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class UI_LoginRewardDay : UISingleton<UI_LoginRewardDay>
{
	/* FIELDS */
	readonly Vector2[] OBJ_POS = new Vector2[7] { new Vector2(-231f, 0f), new Vector2(-154f, 0f),
		new Vector2(-77f, 0f), new Vector2(0f, 0f), new Vector2(77f, 0f),
		new Vector2(154f, 0f), new Vector2(231f, 0f) };
	readonly string BACK_OPEN = "MENU_00_button05";
	readonly string BACK_CLOSE = "MENU_00_button06";
	// from window object
	GameObject[] mPageObj = new GameObject[(GData.mLoginRewardList.Count + 6) / 7];   // a page of seven days
	UILabel mDayLabel;
	GameObject mRewardObj;
	GameObject mTipObj;
	/// <summary>
	/// 1 dequeues a day and animates its box, and clickPage turns 1 into 3. With 1 or 3, OK opens
	/// the tip; with any other value, OK closes the window.
	/// </summary>
	int mOpenMode;
	byte mRewardIdx;
	List<GameObject> mRewardObjList = new List<GameObject>();

	/* METHODS */
	void openWindow()
    {
        if (mOpenMode == 1)
            GData.mLoginRewardDayGet = GData.mLoginRewardDay.Dequeue();

        // In other modes, the day stored by the last dequeue in GData.mLoginRewardDayGet is shown
        // again.
        mRewardIdx = GData.mLoginRewardDayGet;
        mDayLabel.text = string.Format(GFunction.GetCommStr(70001), mRewardIdx);

        // Days are 1-based, so day 8 gives (8 - 1) / 7 = 1 and the second page is highlighted and
        // filled, while day 7 stays on page 0.
        for (int i = 0; i < mPageObj.Length; ++i)
            setPage(mPageObj[i], (mRewardIdx - 1) / 7 == i);

        setReward((mRewardIdx - 1) / 7);

        // 출석보상함 열기
        if (mOpenMode == 1)
            MonoSingleton<AudioSys>.Inst.PlaySound(8);
    }

	void setPage(GameObject obj, bool isOpen)
	{
		var back = obj.GetChildComponentByName<UISprite>("Back");
		if (back != null)
			back.spriteName = isOpen ? BACK_OPEN : BACK_CLOSE;
	}

	void clearRewardObjList()
	{
		// Walks backwards so that removing the current entry never shifts an entry not yet
		// visited.
		for (int i = mRewardObjList.Count - 1; i >= 0; --i)
		{
			var obj = mRewardObjList[i];

			mRewardObjList.Remove(obj);

			Destroy(obj);
		}
	}

	void setReward(int page)
    {
        clearRewardObjList();

        for (byte i = 0; i < (byte)7; ++i)
        {
            // Days are numbered from one across pages, so page 1 holds days 8 to 14.
            byte rewardIdx = (byte)(page * 7 + 1 + i);

            GameObject obj = Instantiate(mRewardObj);

            obj.transform.parent = mRewardObj.transform.parent;
            obj.transform.localPosition = OBJ_POS[i];
            obj.transform.localScale = Vector3.one;

            setRewardObj(obj, rewardIdx);

            obj.SetActive(true);

            mRewardObjList.Add(obj);
        }
    }

	void setRewardObj(GameObject obj, byte rewardIdx)
	{
		var nameLabel = obj.GetChildComponentByName<UILabel>("nameLbl");
		var frame = obj.GetChildComponentByName<UISprite>("frameSpr");
		var boxObj = GameObjectUtil.FindChildGameObjectByName(obj, "boxObj");

		var reward = GFunction.GetLoginRewardDay(rewardIdx);

		GFunction.SetReward(obj, reward.item, true, false, false, false, false);

		if (nameLabel != null)
			nameLabel.text = rewardIdx.ToString();

		// Every seventh day (7, 14, 21...) gets the legend-rarity frame.
		if (frame != null && rewardIdx % 7 == 0)
			frame.spriteName = GFunction.GetRarityFrame((int)eITEM_RARITY.LEGEND, false);

		if (boxObj == null)
			return;

		// Later days hide the box. The current day in mode 1 shows it and restarts its scale and
		// alpha tweens. Earlier days, and the current day in other modes, show it with both tweens
		// turned off.
		if (mRewardIdx < rewardIdx)
		{
			boxObj.SetActive(false);
		}
		else if (rewardIdx == mRewardIdx && mOpenMode == 1)
		{
			boxObj.SetActive(true);

			// for tween effect
			var thisDayBox = boxObj.GetComponent<TweenScale>();
			if (thisDayBox != null)
			{
				thisDayBox.enabled = true;
				thisDayBox.ResetToBeginning();
			}

			var thisDayGlow = boxObj.GetComponent<TweenAlpha>();
			if (thisDayGlow != null)
			{
				thisDayGlow.enabled = true;
				thisDayGlow.ResetToBeginning();
			}
		}
		else
		{
			boxObj.SetActive(true);

			var endDayBox = boxObj.GetComponent<TweenScale>();
			if (endDayBox != null)
				endDayBox.enabled = false;

			var endDayGlow = boxObj.GetComponent<TweenAlpha>();
			if (endDayGlow != null)
				endDayGlow.enabled = false;
		}
	}

	void openTipWindow()
	{
		// Shows the current day's reward, not the page being viewed, with the second boolean flag
		// set, unlike the page slots.
		var obj = GameObjectUtil.FindChildGameObjectByName(mTipObj, "rewardObj");

		var reward = GFunction.GetLoginRewardDay(mRewardIdx);

		if (obj != null)
			GFunction.SetReward(obj, reward.item, true, true, false, false, false);

		mTipObj.SetActive(true); // 타운화면 터치 배경 역할
	}

	void clickPage(int page)
    {
        if (mTipObj.activeSelf)
            return;

        for (int i = 0; i < mPageObj.Length; ++i)
            setPage(mPageObj[i], i == page);

        // After another page is viewed, mode 3 still lets OK open the tip, but rebuilds no longer
        // restart the current day's tweens.
        if (mOpenMode == 1)
            mOpenMode = 3;

        setReward(page);
    }

	void clickOkBtn(GameObject obj)
	{
		if (mTipObj.activeSelf)
			return;

		if (mOpenMode == 1 || mOpenMode == 3)
			openTipWindow();
		else
			MonoSingleton<UI_LoginRewardDay>.DestroyInst();
    }

	void clickTipOk(GameObject obj)
	{
		GFunction.checkLoginReward();
	}

	protected override void OnLoadComplete()
	{
		var page = GameObjectUtil.FindChildGameObjectByName(gameObject, "Page");
		for (int i = 0; i < mPageObj.Length; ++i)
		{
			// The loop variable is copied so that each click handler keeps its own page number
			// instead of sharing i.
			int idx = i;

			mPageObj[idx] = GameObjectUtil.FindChildGameObjectByName(page, "page" + idx.ToString());

			UIEventListener.Get(mPageObj[idx]).onClick = (GameObject a) => clickPage(idx);
		}

		mDayLabel = gameObject.GetChildComponentByName<UILabel>("Txt_title");
		mRewardObj = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(gameObject, "window"), "rewardObj");
		mRewardObj.SetActive(false);

		mTipObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "tip_Obj");

		mTipObj.SetActive(false);

		var okBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "Ok");
		UIEventListener.Get(okBtn).onClick = new UIEventListener.VoidDelegate(clickOkBtn);

		var tip = GameObjectUtil.FindChildGameObjectByName(mTipObj, "tip_okBtn");
		UIEventListener.Get(tip).onClick = new UIEventListener.VoidDelegate(clickTipOk);
	}

	protected override void OnShow(bool isShow)
    {
        if (isShow)
            openWindow();
    }

	/* EXTERNALLY INVOKED */
	public void openLoginRewardDay(int openMode)
    {
        mOpenMode = openMode;
        Show(true);
    }
}

public enum eITEM_RARITY
{
    // The highest rarity that GFunction.GetRarityFrame knows (1 to 6).
    LEGEND = 6,
}
