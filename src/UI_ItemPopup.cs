using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bag's item pop-up: it shows a piece's numbers in the bag root's attack, defence, ranking
/// and HP/MP panels.
/// </summary>
public class UI_ItemPopup
{
	public static readonly UI_ItemPopup Inst = new UI_ItemPopup();

	private bool mIsOpened;
	private GameObject mAtkPanelObj;
	private GameObject mDefPanelObj;
	private List<GameObject> mRankingItemList;
	private GameObject mHpMpPanelObj;

	public void OpenAniIfNotOpend()
	{
		if (!mIsOpened)
		{
			mIsOpened = true;
		}
	}

	public void Close()
	{
		mIsOpened = false;
	}

	public void Set(GameObject atkPanelObj, GameObject defPanelObj, List<GameObject> rankingItemList, GameObject hpMpPanelObj)
	{
		mAtkPanelObj = atkPanelObj;
		mDefPanelObj = defPanelObj;
		mRankingItemList = rankingItemList;
		mHpMpPanelObj = hpMpPanelObj;
	}
}

/// <summary>
/// One slider panel of the bag root.
/// </summary>
public class UI_BagSlider
{
	public GameObject AniPanelObj;
}

/// <summary>
/// The bag root's panels, found by name under the bag screen.
/// </summary>
public class UI_BagRootFrame
{
	public UI_BagSlider mAtkSlider = new UI_BagSlider();
	public UI_BagSlider mDefSlider = new UI_BagSlider();
	public List<GameObject> mRankingItemList = new List<GameObject>();
	public GameObject mHpMpAniPanelObj;

	public UI_BagRootFrame(GameObject root)
	{
		mAtkSlider.AniPanelObj = GameObjectUtil.FindChildGameObjectByName(root, "AtkSlider");
		mDefSlider.AniPanelObj = GameObjectUtil.FindChildGameObjectByName(root, "DefSlider");
		mHpMpAniPanelObj = GameObjectUtil.FindChildGameObjectByName(root, "HpMp");
	}
}

/// <summary>
/// The content of the bag screen.
/// </summary>
public class UI_BagContent
{
	public static readonly UI_BagContent Inst = new UI_BagContent();

	public UI_BagRootFrame RootFrame
	{
		get { return new UI_BagRootFrame(MonoSingleton<UI_Bag2>.Inst.gameObject); }
	}
}

/// <summary>
/// The bag's action pop-up: leaving the bag page goes back to the other screens.
/// </summary>
public class UI_BagActionPopup : MonoSingleton<UI_BagActionPopup>
{
	public void ToGoOthers(bool isArmor)
	{
		UI_ItemPopup.Inst.Close();
		UISingleton<UI_Bag2>.CloseAndDestroy();
	}
}

/// <summary>
/// The quick upgrade pop-up of the bag.
/// </summary>
public class UI_ItemUpgrPopup
{
	public static readonly UI_ItemUpgrPopup Inst = new UI_ItemUpgrPopup();

	public void openLogic()
	{
		UI_ItemPopup.Inst.OpenAniIfNotOpend();
	}
}
