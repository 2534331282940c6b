/*
 * Builds a scrolling list of rotary rewards for one event, in four tiers, each headed by a title
 * sprite. The event id is stored through the static SetEventId and read once when OnLoadComplete
 * runs, so it must be set before that. Spacing is measured from objects already placed in the
 * scroll area, and those objects are then hidden or destroyed. Items are taken from four GData
 * dictionaries filtered by the event id, and each is cloned from a reward template at a running
 * cursor position. The scroll view is reset once every clone is in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RotaryReward : UISingleton<UI_RotaryReward>
{
	/// <summary>
	/// Static, so it can be set before any instance exists and is shared by all. Zero means no
	/// event and hides the panel.
	/// </summary>
	static private ushort mEventId = 0;

	/// <summary>
	/// Local position of the title template, where the first tier title is placed.
	/// </summary>
	private Vector3 mPanelStart;
	/// <summary>
	/// Offset from a title to the first reward under it; the next two fields are the other two
	/// steps the layout cursor takes.
	/// </summary>
	private Vector3 mGapTitleToReward;
	private Vector3 mGapRewardToReward;
	private Vector3 mGapRewardToTitle;

	private GameObject mTitleTemplate;
	private GameObject mRewardTemplate;
	
	protected override void OnLoadComplete()
	{
		// All four objects sit under game_panel_rotary > scroll_primary > mask_primary, which also
		// holds the UIScrollView reset at the end, so every clone gets that same parent.
		mTitleTemplate = GameObjectUtil.FindChildGameObjectByName(
			GameObjectUtil.FindChildGameObjectByName(
				GameObjectUtil.FindChildGameObjectByName(
					GameObjectUtil.FindChildGameObjectByName(this.gameObject,"game_panel_rotary"),"scroll_primary"),"mask_primary"),"rotary_title");
		
		mRewardTemplate = GameObjectUtil.FindChildGameObjectByName(
			GameObjectUtil.FindChildGameObjectByName(
				GameObjectUtil.FindChildGameObjectByName(
					GameObjectUtil.FindChildGameObjectByName(this.gameObject,"game_panel_rotary"),"scroll_primary"),"mask_primary"),"reward_4");

		GameObject mNextTitle = GameObjectUtil.FindChildGameObjectByName(
			GameObjectUtil.FindChildGameObjectByName(
				GameObjectUtil.FindChildGameObjectByName(
					GameObjectUtil.FindChildGameObjectByName(this.gameObject,"game_panel_rotary"),"scroll_primary"),"mask_primary"),"rotary_title_next");

		GameObject mNextReward = GameObjectUtil.FindChildGameObjectByName(
			GameObjectUtil.FindChildGameObjectByName(
				GameObjectUtil.FindChildGameObjectByName(
					GameObjectUtil.FindChildGameObjectByName(this.gameObject,"game_panel_rotary"),"scroll_primary"),"mask_primary"),"reward_next");

		// Gaps are differences of local positions in the shared parent. For example, with title
		// y=0, reward_4 y=-50, reward_next y=-110 and rotary_title_next y=-170, the gaps are -50,
		// -60 and -60.
		mPanelStart = mTitleTemplate.transform.localPosition;
		mGapTitleToReward = mRewardTemplate.transform.localPosition-mTitleTemplate.transform.localPosition;
		mGapRewardToReward = mNextReward.transform.localPosition-mRewardTemplate.transform.localPosition;
		mGapRewardToTitle = mNextTitle.transform.localPosition-mNextReward.transform.localPosition;

		// The two templates are kept for cloning but hidden. The "next" objects exist only for
		// measuring and are destroyed after their positions have been read.
		GameObjectUtil.SetGobjActive(mTitleTemplate, false);
		GameObjectUtil.SetGobjActive(mRewardTemplate, false);
		GameObject.Destroy(mNextTitle);
		GameObject.Destroy(mNextReward);

		// With no event id, the whole panel is hidden and nothing is built; the templates are
		// already hidden by this point.
		if(mEventId==0)
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(this.gameObject,"game_panel_rotary"), false);
			return;
		}

		// A returned record whose eventId is 0 is treated as no data for this event.
		TRotaryData refData = GFunction.GetRotaryData(mEventId);
		if(refData.eventId==0)
		{
			GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(this.gameObject,"game_panel_rotary"), false);
			return;
		}

		// Each of the four passes keeps only the entries of this event. Order follows Dictionary
		// enumeration, which is not promised to be sorted by key.
		List<TRotaryItemData> m_collectionCountryItemDatas = new List<TRotaryItemData>();
		Dictionary<byte,TRotaryItemData>.Enumerator enume1 = GData.mRotaryItemDic_First.GetEnumerator();
		while(enume1.MoveNext())
		{
			var keyValue = enume1.Current;

			if(keyValue.Value.eventId!=mEventId)
			{
				continue;
			}
			
			m_collectionCountryItemDatas.Add(keyValue.Value);
		}

		List<TRotaryItemData> m_collectionPartyItemDatas = new List<TRotaryItemData>();
		Dictionary<byte,TRotaryItemData>.Enumerator enume2 = GData.mRotaryItemDic_Second.GetEnumerator();
		while(enume2.MoveNext())
		{
			var keyValue = enume2.Current;
			
			if(keyValue.Value.eventId!=mEventId)
			{
				continue;
			}
			
			m_collectionPartyItemDatas.Add(keyValue.Value);
		}

		List<TRotaryItemData> m_collectionCharacterItemDatas = new List<TRotaryItemData>();
		Dictionary<byte,TRotaryItemData>.Enumerator enume3 = GData.mRotaryItemDic_Third.GetEnumerator();
		while(enume3.MoveNext())
		{
			var keyValue = enume3.Current;
			
			if(keyValue.Value.eventId!=mEventId)
			{
				continue;
			}
			
			m_collectionCharacterItemDatas.Add(keyValue.Value);
		}

		List<TRotaryItemData> m_collectionNormalItemDatas = new List<TRotaryItemData>();
		Dictionary<byte,TRotaryItemData>.Enumerator enume4 = GData.mRotaryItemDic_Normal.GetEnumerator();
		while(enume4.MoveNext())
		{
			var keyValue = enume4.Current;
			
			if(keyValue.Value.eventId!=mEventId)
			{
				continue;
			}
			
			m_collectionNormalItemDatas.Add(keyValue.Value);
		}

		// Running layout cursor: every title and item after the first title moves it by one
		// measured gap.
		Vector3 mCurPos = mPanelStart;

		// first tier
		GameObject mTitle1 = GameObject.Instantiate(mTitleTemplate) as GameObject;
		// Assigning transform.parent keeps the world transform, which can change local values, so
		// local scale and rotation are copied again from the template afterwards.
		mTitle1.transform.parent = mTitleTemplate.transform.parent;
		mTitle1.transform.localScale = mTitleTemplate.transform.localScale;
		mTitle1.transform.localRotation = mTitleTemplate.transform.localRotation;
		// Each tier reuses the same title template and only swaps its sprite name.
		GameObjectUtil.FindChildGameObjectByName(mTitle1,"sprite").GetComponent<UISprite>().spriteName = "rotary_title_first";
		mTitle1.transform.localPosition = mPanelStart;
		GameObjectUtil.SetGobjActive(mTitle1, true);

		// If a tier has no items, the cursor stays on its title, so the next title lands one
		// reward-to-title gap below that title.
		for(int i=0;i<m_collectionCountryItemDatas.Count;++i)
		{
			GameObject mItem = GameObject.Instantiate(mRewardTemplate) as GameObject;
			mItem.transform.parent = mRewardTemplate.transform.parent;
			mItem.transform.localScale = mRewardTemplate.transform.localScale;
			mItem.transform.localRotation = mRewardTemplate.transform.localRotation;
			TRotaryItemData itemData = m_collectionCountryItemDatas[i];
			GFunction.SetReward(mItem, itemData.itemData, true, false, true, false, false);
			// The first item uses the title-to-reward gap and later items the reward-to-reward
			// gap. With the sample gaps, items fall at y=-50, -110, -170.
			if(i==0)
			{
				mCurPos += mGapTitleToReward;
			}
			else
			{
				mCurPos += mGapRewardToReward;
			}
			mItem.transform.localPosition = mCurPos;
			GameObjectUtil.SetGobjActive(mItem, true);
			// Only the last item of each tier has its spark effect child switched off.
			if(i==m_collectionCountryItemDatas.Count-1)
			{
				GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mItem,"gemSparkEffect(Clone)"), false);
			}
		}

		// second tier
		GameObject mTitle2 = GameObject.Instantiate(mTitleTemplate) as GameObject;
		mTitle2.transform.parent = mTitleTemplate.transform.parent;
		mTitle2.transform.localScale = mTitleTemplate.transform.localScale;
		mTitle2.transform.localRotation = mTitleTemplate.transform.localRotation;
		GameObjectUtil.FindChildGameObjectByName(mTitle2,"sprite").GetComponent<UISprite>().spriteName = "rotary_title_second";
		// The second title sits one reward-to-title gap after the cursor: with two tier-one items
		// at y=-50 and -110, that is y=-170.
		mCurPos += mGapRewardToTitle;
		mTitle2.transform.localPosition = mCurPos;
		GameObjectUtil.SetGobjActive(mTitle2, true);

		for(int i=0;i<m_collectionPartyItemDatas.Count;++i)
		{
			GameObject mItem = GameObject.Instantiate(mRewardTemplate) as GameObject;
			mItem.transform.parent = mRewardTemplate.transform.parent;
			mItem.transform.localScale = mRewardTemplate.transform.localScale;
			mItem.transform.localRotation = mRewardTemplate.transform.localRotation;
			TRotaryItemData itemData = m_collectionPartyItemDatas[i];
			GFunction.SetReward(mItem, itemData.itemData, true, false, true, false, false);
			if(i==0)
			{
				mCurPos += mGapTitleToReward;
			}
			else
			{
				mCurPos += mGapRewardToReward;
			}
			mItem.transform.localPosition = mCurPos;
			GameObjectUtil.SetGobjActive(mItem, true);
			if(i==m_collectionPartyItemDatas.Count-1)
			{
				GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mItem,"gemSparkEffect(Clone)"), false);
			}
		}

		// third tier
		GameObject mTitle3 = GameObject.Instantiate(mTitleTemplate) as GameObject;
		mTitle3.transform.parent = mTitleTemplate.transform.parent;
		mTitle3.transform.localScale = mTitleTemplate.transform.localScale;
		mTitle3.transform.localRotation = mTitleTemplate.transform.localRotation;
		GameObjectUtil.FindChildGameObjectByName(mTitle3,"sprite").GetComponent<UISprite>().spriteName = "rotary_title_third";
		// The third title is placed the same way, relative to the last item of tier two or to its
		// title if that tier is empty.
		mCurPos += mGapRewardToTitle;
		mTitle3.transform.localPosition = mCurPos;
		GameObjectUtil.SetGobjActive(mTitle3, true);

		for(int i=0;i<m_collectionCharacterItemDatas.Count;++i)
		{
			GameObject mItem = GameObject.Instantiate(mRewardTemplate) as GameObject;
			mItem.transform.parent = mRewardTemplate.transform.parent;
			mItem.transform.localScale = mRewardTemplate.transform.localScale;
			mItem.transform.localRotation = mRewardTemplate.transform.localRotation;
			TRotaryItemData itemData = m_collectionCharacterItemDatas[i];
			GFunction.SetReward(mItem, itemData.itemData, true, false, true, false, false);
			if(i==0)
			{
				mCurPos += mGapTitleToReward;
			}
			else
			{
				mCurPos += mGapRewardToReward;
			}
			mItem.transform.localPosition = mCurPos;
			GameObjectUtil.SetGobjActive(mItem, true);
			if(i==m_collectionCharacterItemDatas.Count-1)
			{
				GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mItem,"gemSparkEffect(Clone)"), false);
			}
		}

		// normal tier
		GameObject mTitle4 = GameObject.Instantiate(mTitleTemplate) as GameObject;
		mTitle4.transform.parent = mTitleTemplate.transform.parent;
		mTitle4.transform.localScale = mTitleTemplate.transform.localScale;
		mTitle4.transform.localRotation = mTitleTemplate.transform.localRotation;
		GameObjectUtil.FindChildGameObjectByName(mTitle4,"sprite").GetComponent<UISprite>().spriteName = "rotary_title_normal";
		// The normal tier is built last, under its own title, using the same cursor rules.
		mCurPos += mGapRewardToTitle;
		mTitle4.transform.localPosition = mCurPos;
		GameObjectUtil.SetGobjActive(mTitle4, true);

		for(int i=0;i<m_collectionNormalItemDatas.Count;++i)
		{
			GameObject mItem = GameObject.Instantiate(mRewardTemplate) as GameObject;
			mItem.transform.parent = mRewardTemplate.transform.parent;
			mItem.transform.localScale = mRewardTemplate.transform.localScale;
			mItem.transform.localRotation = mRewardTemplate.transform.localRotation;
			TRotaryItemData itemData = m_collectionNormalItemDatas[i];
			GFunction.SetReward(mItem, itemData.itemData, true, false, true, false, false);
			if(i==0)
			{
				mCurPos += mGapTitleToReward;
			}
			else
			{
				mCurPos += mGapRewardToReward;
			}
			mItem.transform.localPosition = mCurPos;
			GameObjectUtil.SetGobjActive(mItem, true);
			if(i==m_collectionNormalItemDatas.Count-1)
			{
				GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mItem,"gemSparkEffect(Clone)"), false);
			}
		}

		// Bounds are invalidated because children were added after the view last measured its
		// content. The two SetDragAmount calls then move it back to its start position, the second
		// with its final argument true.
		UIScrollView mScrollView = GameObjectUtil.FindChildGameObjectByName(
			GameObjectUtil.FindChildGameObjectByName(
				GameObjectUtil.FindChildGameObjectByName(this.gameObject,"game_panel_rotary"),"scroll_primary"),"mask_primary").GetComponent<UIScrollView>();
		mScrollView.InvalidateBounds();
		mScrollView.SetDragAmount(0f, 0f, false);
		mScrollView.SetDragAmount(0f, 0f, true);
	}

	/// <summary>
	/// Nothing happens on show; the list is built only in OnLoadComplete, so changing the event id
	/// later does not rebuild it.
	/// </summary>
	protected override void OnShow(bool isShow)
	{
	}

	/// <summary>
	/// Only stores the id. It takes effect at the next OnLoadComplete, and a value of 0 hides the
	/// panel there.
	/// </summary>
	static public void SetEventId(ushort eventId)
	{
		mEventId = eventId;
	}
}
