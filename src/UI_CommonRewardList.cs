/*
 * Shows a list of rewards with a title and an info text. openCommonRewardList stores the texts and
 * a copy of the reward list, then calls Show(true). OnShow(true) runs openReward, which fills the
 * labels, destroys the rows from the last show, and clones a hidden template row once per reward,
 * stacking the rows downward. OnLoadComplete must run first, because it finds the labels and the
 * template that openReward uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_CommonRewardList : UISingleton<UI_CommonRewardList>
{
	//----------------------------------------------
	// @brief UI管理用メンバ変数関連
	//----------------------------------------------
	#region メンバ変数
	/// <summary>
	/// ﾀｲﾄﾙﾗﾍﾞﾙ
	/// </summary>
	private UILabel mTitleLabel = null;
	
	/// <summary>
	/// 説明文ラベル
	/// </summary>
	private UILabel mInfoLabel = null;

	/// <summary>
	/// 報酬のｵﾌﾞｼﾞｪｸﾄやで
	/// </summary>
	private GameObject mRewardObj = null;

	/// <summary>
	/// 報酬ｵﾌﾞｼﾞｪｸﾄのﾘｽﾄやで
	/// </summary>
	private List<GameObject> mRewardObjList = new List<GameObject>();

	/// <summary>
	/// 初期値ﾀｲﾄﾙ格納ｴﾘｱやで
	/// </summary>
	private string mPageTitle = null;

	/// <summary>
	/// 説明文格納ｴﾘｱやで
	/// </summary>
	private string mInfoText = null;

	/// <summary>
	/// 報酬名ｾﾞﾝﾌｫｰﾏｯﾄ格納ｴﾘｱやで
	/// </summary>
	private string mRewardTitleFormat = null;

	/// <summary>
	/// 報酬ﾘｽﾄやで
	/// </summary>
	private List<TCommonReward> mRewardList = null;
	#endregion

	/// <summary>
	/// 報酬のｵﾌﾞｼﾞｪｸﾄをｸﾘｱするで
	/// </summary>
	private void clearRewardObj()
	{
		// ｲﾝﾃﾞｯｸｽやで
		int index = mRewardObjList.Count - 1;

		// ｵﾌﾞｼﾞｪｸﾄやで
		GameObject obj;

		// ﾙｰﾌﾟややで
		while (index >= 0)
		{
			// The loop walks from the last index down, so removing an entry never shifts the
			// indices that are still to be visited.
			obj = mRewardObjList[index];
			mRewardObjList.Remove(obj);
			Destroy(obj);

			--index;
		}
	}

	/// <summary>
	/// 報酬のｵﾌﾞｼﾞｪｸﾄ開くで
	/// </summary>
	private void openReward()
	{
		// ﾀｲﾄﾙやで
		mTitleLabel.text = mPageTitle;

		// 説明文やで
		mInfoLabel.text = mInfoText;

		// Without this, showing the list again would stack new rows on top of the old clones.
		clearRewardObj();

		//元ﾉﾎﾟｼﾞｼｮﾝ
		Vector3 oldPos = mRewardObj.transform.localPosition;

		GameObject rewardObj;
		UILabel uiLabel;
		GameObject getObj;
		GameObject questionObj;

		for (int i = 0; i < mRewardList.Count; ++i)
		{
			rewardObj = (GameObject)Instantiate(mRewardObj);
			rewardObj.transform.parent = mRewardObj.transform.parent;
			rewardObj.transform.localScale = Vector3.one;
			// Each row sits 175 units below the previous one: for i = 2, y is oldPos.y - 350, with
			// x and z kept.
			rewardObj.transform.localPosition = new Vector3(oldPos.x, oldPos.y - 175 * i, oldPos.z);

			// 報酬名やで
			uiLabel = ComponentUtil.GetChildComponentByName<UILabel>(rewardObj, "TitleLabel");
			if (uiLabel != null)
			{
				// The caller's format gets getValue in its first placeholder, such as {0}.
				uiLabel.text = string.Format(mRewardTitleFormat, mRewardList[i].getValue);
			}

			// 報酬の数量やで
			getObj = GameObjectUtil.FindChildGameObjectByName(rewardObj, "Reward");
			if (getObj != null)
			{
				GFunction.SetReward(getObj, mRewardList[i].commonItem, true, false, false, false, false);
			}

			// ?ﾏｰｸやで
			questionObj = GameObjectUtil.FindChildGameObjectByName(rewardObj, "Question");
			if (questionObj != null)
			{
				// 受け取り済みやで
				questionObj.SetActive(mRewardList[i].isGet);
			}

			// The lambda captures this row's item, so each row opens the detail for its own
			// reward.
			setRewardClick(rewardObj, mRewardList[i].commonItem);

			rewardObj.SetActive(true);

			mRewardObjList.Add(rewardObj);
		}
	}

	/// <summary>
	/// ﾘｽﾄのｸﾘｯｸ設定を行うで
	/// </summary>
	private void setRewardClick(GameObject obj, TCommItemData item)
	{
		// ｸﾘｯｸ時のやで
		switch ((ECommItmKind)item.itemKind)
		{
			// Only these five kinds get a click handler; for any other kind no onClick is assigned
			// here.
			case ECommItmKind.Character:
			case ECommItmKind.Item:
			case ECommItmKind.GachaItem:
			case ECommItmKind.Armor:
			case ECommItmKind.Weapon:
				UIEventListener.Get(obj).onClick = delegate (GameObject go)
				{
					GFunction.OpenRewardDetail(item);
				};
				break;
		}
	}

	/* ------------------------------public

		メンバ関数
	
	--------------------------------*/
	#region メンバ関数

	/// <summary>
	/// ロード直後に実行するで
	/// ここで初期化やで
	/// ＵＩＳｉｎｇｌｅｔｏｎやでー
	/// </summary>
	protected override void OnLoadComplete()
	{
		// ﾍｯﾀﾞｰやで
		GameObject headerObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Component_Dungeon_Header");
		mTitleLabel = ComponentUtil.GetChildComponentByName<UILabel>(
			GameObjectUtil.FindChildGameObjectByName(headerObj, "Normal"), "TitleLabel");

		// 説明文やで
		mInfoLabel = ComponentUtil.GetChildComponentByName<UILabel>(
			GameObjectUtil.FindChildGameObjectByName(gameObject, "Info"), "Label");

		// 報酬やで
		mRewardObj = GameObjectUtil.FindChildGameObjectByName(headerObj, "Reward_bar");
		// The template stays hidden; only its clones are activated in openReward.
		mRewardObj.SetActive(false);
	}

	/// <summary>
	/// 表示の切り替え用
	/// </summary>
	protected override void	OnShow( bool isShow ) 
	{ 
		// Hiding skips the rebuild, and the existing rows stay until the next show clears them.
		if (isShow == false)
		{
			return;
		}
		openReward();
	}

	/// <summary>
	/// 報酬一覧ｵｰﾌﾟﾝやで
	/// </summary>
	public void openCommonRewardList(string pageTitle, string info, string rewardTitleFormat, List<TCommonReward> rewardList)
	{
		mPageTitle = pageTitle;
		mInfoText = info;
		mRewardTitleFormat = rewardTitleFormat;
		// The list is copied, so later adds or removes on the caller's list do not change the
		// rows. The copy is shallow, and a null list throws here.
		mRewardList = new List<TCommonReward>(rewardList);

		// The fields are set before this call because openReward, run from OnShow, reads them.
		Show(true);
	}
	#endregion
}
