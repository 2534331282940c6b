/*
 * Shows one queued event login reward each time it opens. openEventReward runs when the window is
 * shown. It dequeues an event ID from GData, fills the title and optional background from that
 * event's data, and lays out the rewards of the event's package. The OK button hands control to
 * GFunction.checkLoginReward.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_LoginRewardEvent : UISingleton<UI_LoginRewardEvent>
{
	/* FIELDS */
	readonly Vector2[] OBJ_POS = new Vector2[6] { new Vector2(-209f, 0f), new Vector2(-125f, 0f),
		new Vector2(-41f, 0f), new Vector2(42f, 0f), new Vector2(126f, 0f), new Vector2(210f, 0f)};
	UILabel mTitleLabel;
	UITexture mBgTexture;
	GameObject mRewardObj;
	List<GameObject> mRewardObjList = new List<GameObject>();
	ushort mEventID;

	void clearRewardObjList()
	{
		for (int i = mRewardObjList.Count - 1; i >= 0; --i)
		{
			var obj = mRewardObjList[i];

			mRewardObjList.Remove(obj);

			Destroy(obj);
		}
	}

	void openEventReward()
	{
		mEventID = GData.mLoginRewardEvent.Dequeue();

		var data = GFunction.GetEventRewardData(mEventID);
		
		mTitleLabel.text = data.textStr1;
		
		// An empty texture name hides the background instead of loading one.
		if (data.textStr2 != string.Empty)
		{
			CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mBgTexture, data.textStr2), false);
			mBgTexture.gameObject.SetActive(true);
		}
		else
			mBgTexture.gameObject.SetActive(false);

		var package = GFunction.GetPackageData(data.textID2);

		TCommItemData reward = package.item;

		List<TCommItemData> rewardList = new List<TCommItemData>();

		// A gacha-kind item is expanded into the contents of its lucky bag, whose ID is the item's
		// first parameter. Entries with itemKind 0 are skipped, so a bag of eight with two such
		// entries yields six rewards.
		if (reward.itemKind == (byte)ECommItmKind.GachaItem)
		{
			var luckyBag = GFunction.GetLuckyBagData((ushort)reward.itemPraAy[0]);

			TCommItemData[] rewards = luckyBag.luckyBagContentAy;

			for (int i = 0; i < rewards.Length; ++i)
			{
				if (rewards[i].itemKind > 0)
					rewardList.Add(rewards[i]);
			}
		}
		else
		{
			rewardList.Add(reward);
		}

		// Clones from the previous event are removed before the new set is built.
		clearRewardObjList();

		// OBJ_POS has six slots, so only the first six rewards are shown.
		for (int i = 0; i < Mathf.Min(rewardList.Count, OBJ_POS.Length); ++i)
		{
			// Each clone takes the hidden template's parent, its slot position and unit scale, and
			// is then activated.
			GameObject obj = Instantiate(mRewardObj);

			obj.transform.parent = mRewardObj.transform.parent;
			obj.transform.localPosition = OBJ_POS[i];
			obj.transform.localScale = Vector3.one;

			GFunction.SetReward(obj, rewardList[i], true, false, false, false, false);

			obj.SetActive(true);

			mRewardObjList.Add(obj);
		}

		// 출석보상함 열기
		MonoSingleton<AudioSys>.Inst.PlaySound(8);
	}

	void clickOk(GameObject obj)
	{
		GFunction.checkLoginReward();
	}

	protected override void OnLoadComplete()
	{
		mTitleLabel = gameObject.GetChildComponentByName<UILabel>("titleLabel");
		mBgTexture = gameObject.GetChildComponentByName<UITexture>("labelObj");
		mRewardObj = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(gameObject, "window"), "rewardObj");
		mRewardObj.SetActive(false);

		var okBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "Ok");
		UIEventListener.Get(okBtn).onClick = new UIEventListener.VoidDelegate(clickOk);
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
			openEventReward();
	}
}
