/*
 * Runs a memories screen with a horizontal strip of chapter banners and a vertical list of episode
 * rows for the centred chapter. Setup in OnLoadComplete works out the highest reachable chapter
 * from story progress, builds banners, fills the rows and slides them in. When a drag or arrow
 * press settles on another chapter, MoveOut slides the rows out, rebuilds them from pooled objects
 * and MoveIn slides them back. Clicking an episode queues AVG ids decoded from a 16-bit mask and
 * plays them one at a time through UI_AvgMode; each OnAvgEnd call plays the next, and the bars and
 * screen return once the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class UI_Memories : UISingleton<UI_Memories>
{
	/// <summary>
	/// Serves both as each row's tween length and as the delay step between rows, so rows move one
	/// after another.
	/// </summary>
	const float MOVE_SECS = 0.1f;
	const float MOVE_OUT_X = -600f;
	/// <summary>
	/// Number of mask bits scanned in SetAVGList, matching the 0 to 15 cases of GetBit0_15.
	/// </summary>
	const int DWORD_LENGTH = 16;

	/// <summary>
	/// Set when a banner drag starts or an arrow is pressed; arrows and episode clicks are ignored
	/// until OnBannerStopped clears it.
	/// </summary>
	bool mIsDraging = false;
	/// <summary>
	/// Stops a second MoveOut from starting while one is running; MoveIn clears it.
	/// </summary>
	bool mIsMoving = false;
	byte mMaxChapterID;
	byte mCurChapterID;
	
	int EpisodeCount
	{
		get
		{
			if (GData.mMemoryDataDic.ContainsKey(mCurChapterID))
				return (GData.mMemoryDataDic[mCurChapterID].EpisodeDataAy.Length);
			
			return 0;
		}
	}

	GameObject mBannerTemplate;
	GameObject mEpisodeTemplate;

	GameObject mRightBtn;
	GameObject mLeftBtn;

	UIScrollView mBannerScrollView;
	UIScrollView mEpisodeScrollView;

	/// <summary>
	/// Pending AVG ids for the clicked episode; index 0 is the one currently playing.
	/// </summary>
	BetterList<ushort> mCurEpisodeAVGList;

	/// <summary>
	/// Chapters without memory data get no banner, so this map can have gaps and the arrow buttons
	/// stop at a gap.
	/// </summary>
	Dictionary<byte, Transform> mBannerDic;
	BetterList<EpisodeItem> mEpisodeList;
	Queue<GameObject> mEpisodeObjQueue;

	void LoadEpisode(TEpisodeData episodedata, int posIdx)
	{
		GameObject go;
		// A pooled row is reused before a new clone is made; only new clones get parented and
		// their transforms reset.
		if (mEpisodeObjQueue.Count > 0)
		{
			go = mEpisodeObjQueue.Dequeue();
		}
		else
		{
			go = Instantiate<GameObject>(mEpisodeTemplate);
			go.transform.parent = mEpisodeScrollView.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.one;
			go.transform.localRotation = Quaternion.identity;
		}

		EpisodeItem re = new EpisodeItem(go);
		re.SetEpisode(episodedata, posIdx);
		mEpisodeList.Add(re);
	}

	void RecycleEpisode()
	{
		// The rows are hidden and kept for reuse by LoadEpisode.
		for (int i = 0; i < mEpisodeList.Count; i++)
		{
			mEpisodeList[i].SetActive(false);
			mEpisodeObjQueue.Enqueue(mEpisodeList[i].EpisodeObject);
		}
		mEpisodeList.Clear();
	}

	void SetEpisodeList(List<TEpisodeData> episodeList)
	{
		RecycleEpisode();

		// Scroll position, clip offset and scrollbar are reset before filling, so a new chapter's
		// list starts from its beginning.
		mEpisodeScrollView.transform.localPosition = Vector3.zero;
		mEpisodeScrollView.panel.clipOffset = Vector2.zero;
		mEpisodeScrollView.verticalScrollBar.value = 0f;

		for (int i = 0; i < episodeList.Count; i++)
		{
			LoadEpisode(episodeList[i], i);
		}

		mEpisodeScrollView.UpdateScrollbars();

		// Right arrow is hidden at mMaxChapterID, left arrow at chapter 1.
		GameObjectUtil.SetGobjActive(mRightBtn, mCurChapterID < mMaxChapterID);
		GameObjectUtil.SetGobjActive(mLeftBtn, mCurChapterID > 1);
	}

	List<TEpisodeData> GetEpisodeList()
	{
		List<TEpisodeData> episodelist = new List<TEpisodeData>();
		if (GData.mMemoryDataDic.ContainsKey(mCurChapterID))
		{
			for (int i = 0; i < GData.mMemoryDataDic[mCurChapterID].EpisodeDataAy.Length; i++)
				episodelist.Add(GData.mMemoryDataDic[mCurChapterID].EpisodeDataAy[i]);
		}

		return episodelist;
	}

	void SetEpisode()
	{
		List<TEpisodeData> episodelist = GetEpisodeList();
		SetEpisodeList(episodelist);
	}

	void LoadBanner(byte chapterID)
	{
		GameObject go;
		// Chapter 1 uses the template object itself and later chapters clone it; if a chapter id
		// is loaded twice, the map keeps the first transform.
		if (chapterID == 1)
		{
			go = mBannerTemplate;
		}
		else
		{
			go = Instantiate<GameObject>(mBannerTemplate);
		}

		go.transform.parent = mBannerScrollView.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.one;
		go.transform.localRotation = Quaternion.identity;

		BannerItem banner = new BannerItem(go);
		banner.SetBanner(chapterID);

		if (!mBannerDic.ContainsKey(chapterID))
		{
			mBannerDic.Add(chapterID, go.transform);
		}
	}

	void SetBannner()
	{
		byte chapterID = 1;
		while (chapterID <= mMaxChapterID)
		{
			if (GData.mMemoryDataDic.ContainsKey(chapterID))
			{
				LoadBanner(chapterID);
			}

			chapterID++;
		}
	}

	void OnAVGEnd()
	{
		if (mCurEpisodeAVGList.Count > 0)
		{
			mCurEpisodeAVGList.RemoveAt(0);
		}
	}

	/// <summary>
	/// Drops the finished head, then plays the next id or restores the UI; with [71, 73], the first
	/// call plays 73 and the second shows the UI.
	/// </summary>
	public void OnAvgEnd()
	{
		if (mCurEpisodeAVGList.Count > 0)
		{
			mCurEpisodeAVGList.RemoveAt(0);
		}

		if (mCurEpisodeAVGList.Count > 0)
		{
			CoroutineManager.StartCoroutineEx(MonoSingleton<UI_AvgMode>.Inst.PlayAvg(mCurEpisodeAVGList[0], EAvgType.Memory, false));
		}
		else
		{
			ShowUI(true);
		}
	}

	/// <summary>
	/// Bit 0 is the most significant bit (32768) and bit 15 the least (1); for 0x8001 only indexes
	/// 0 and 15 return 1. An index outside 0..15 leaves the value unmasked, so any nonzero value
	/// returns 1.
	/// </summary>
	static int GetBit0_15(int ushortData, int bitIdx)
	{
		switch (bitIdx)
		{
			case 0: ushortData &= 32768; break;
			case 1: ushortData &= 16384; break;
			case 2: ushortData &= 8192; break;
			case 3: ushortData &= 4096; break;
			case 4: ushortData &= 2048; break;
			case 5: ushortData &= 1024; break;
			case 6: ushortData &= 512; break;
			case 7: ushortData &= 256; break;
			case 8: ushortData &= 128; break;
			case 9: ushortData &= 64; break;
			case 10: ushortData &= 32; break;
			case 11: ushortData &= 16; break;
			case 12: ushortData &= 8; break;
			case 13: ushortData &= 4; break;
			case 14: ushortData &= 2; break;
			case 15: ushortData &= 1; break;
		}
		
		if (ushortData > 0)
			return (1);
		else
			return (0);
	}

	void SetAVGList(byte episodeid)
	{
		TEpisodeData episodeData = GetEpisodeData(episodeid);
		// An episode id below zero ends the method without queuing anything.
		if (episodeData.EpisodeID < 0)
			return;

		for (int bitIdx = 0; bitIdx < DWORD_LENGTH; bitIdx++)
		{
			if (GetBit0_15(episodeData.AVGBytes, bitIdx) != 1)
				continue;

			// Each id is NameID times 10 plus the bit index plus one; NameID 7 with bit 2 set
			// gives 73. A NameID of 0 gives 0 and no id is queued.
			ushort avgID = (ushort)(episodeData.NameID * 10);
			if (avgID <= 0)
				continue;

			avgID += (ushort)(bitIdx + 1);
			// Duplicates are skipped so each AVG plays once per click.
			if (!mCurEpisodeAVGList.Contains(avgID))
			{
				mCurEpisodeAVGList.Add(avgID);
			}
		}
	}

	string GetMemoryStr(ushort StrID)
	{
		if (GData.mMemoryStrDic.ContainsKey(StrID))
		{
			return (GData.mMemoryStrDic[StrID].textStr);
		}

		return (string.Empty);
	}

	/// <summary>
	/// After chapter 1 the id is lowered by one before indexing: chapter 2, id 3 reads index 2,
	/// while chapter 1, id 3 reads index 3. A missing chapter or out-of-range index returns new
	/// TEpisodeData(true).
	/// </summary>
	TEpisodeData GetEpisodeData(int episodeID)
	{
		if (mCurChapterID > 1)
		{
			episodeID--;
		}

		if (GData.mMemoryDataDic.ContainsKey(mCurChapterID))
		{
			TMemoryData memoryData = GData.mMemoryDataDic[mCurChapterID];
			if (GFunction.ChkIdxInAyRange<TEpisodeData>(episodeID, memoryData.EpisodeDataAy))
				return memoryData.EpisodeDataAy[episodeID];
		}
		
		return new TEpisodeData(true);
	}

	/// <summary>
	/// The running total starts at 1 and adds each chapter's EpisodeNum, and the loop stops at the
	/// first chapter whose total reaches mNowStoryStageID. With EpisodeNum 5 and 5 and stage 8,
	/// totals are 6 then 11, so the maximum is 2. If the stage is never reached, the maximum ends
	/// at the dictionary's count.
	/// </summary>
	void SetMaxChapterID()
	{
		int storyMaxChapterId = 1;
		for (byte i = 1; i <= GData.mMemoryDataDic.Count; i++)
		{
			if (GData.mMemoryDataDic.ContainsKey(i))
			{
				storyMaxChapterId += GData.mMemoryDataDic[i].EpisodeNum;
			}

			mMaxChapterID = i;

			if ((int)GData.mNowStoryStageID <= storyMaxChapterId)
			{
				return;
			}
		}
	}

	void ShowUI(bool isShow)
	{
		MonoSingleton<UI_MainBottom>.Inst.Show(isShow);
		MonoSingleton<UI_MainTop>.Inst.Show(isShow);
		
		Show(isShow);
	}

	/// <summary>
	/// Only centres the neighbour banner; the chapter switch itself happens in OnBannerStopped once
	/// centring finishes.
	/// </summary>
	void B_LeftChapter()
	{
		if (mIsDraging)
			return;

		byte nextChapterID = mCurChapterID;
		if (nextChapterID <= 0)
			return;

		nextChapterID--;
		if (!mBannerDic.ContainsKey(nextChapterID))
			return;

		OnBannerMoving();
		mBannerScrollView.centerOnChild.CenterOn(mBannerDic[nextChapterID]);
	}

	void B_RightChapter()
	{
		if (mIsDraging)
			return;

		byte nextChapterID = mCurChapterID;
		if (nextChapterID >= mMaxChapterID)
			return;

		nextChapterID++;
		if (!mBannerDic.ContainsKey(nextChapterID))
			return;

		OnBannerMoving();
		mBannerScrollView.centerOnChild.CenterOn(mBannerDic[nextChapterID]);
	}

	void OnClickEpisode(GameObject clickObj)
	{
		if (mIsDraging)
			return;

		byte episodeID;
		// The clicked row's object name is read as the episode id, and a name that is not a number
		// is ignored. The UI is hidden only when something will play.
		if (byte.TryParse(clickObj.name, out episodeID))
		{
			mCurEpisodeAVGList.Clear();
			SetAVGList(episodeID);
			if (mCurEpisodeAVGList.Count > 0)
			{
				CoroutineManager.StartCoroutineEx(MonoSingleton<UI_AvgMode>.Inst.PlayAvg(mCurEpisodeAVGList[0], EAvgType.Memory, false));
				ShowUI(false);
			}
		}
	}

	void OnBannerMoving()
	{
		mIsDraging = true;
	}

	/// <summary>
	/// Called by both onStoppedMoving and onFinished; clearing mIsDraging makes the second call do
	/// nothing. The centred banner's name is read as the chapter id.
	/// </summary>
	void OnBannerStopped()
	{
		if (!mIsDraging)
			return;

		byte chapterID;
		if (byte.TryParse(mBannerScrollView.centerOnChild.centeredObject.name, out chapterID) && chapterID != mCurChapterID)
		{
			mCurChapterID = chapterID;
			CoroutineManager.StartCoroutineEx(MoveOut());
		}

		mIsDraging = false;
	}

	/// <summary>
	/// Each row is placed at MOVE_OUT_X and tweened to x 0 with a growing delay; three rows start
	/// at 0, 0.1 and 0.2 seconds.
	/// </summary>
	void MoveIn()
	{
		float time = 0f;
		int cnt = 0;
		while (cnt < mEpisodeList.Count)
		{
			EpisodeItem re = mEpisodeList[cnt];
			Transform go = re.EpisodeObject.transform;

			float posY = go.localPosition.y;
			TransformUtil.SetLocalPositionX(go, MOVE_OUT_X);
			DOTweentUtil.LocalMove(go, new Vector3(0f, posY, 0f), MOVE_SECS, time);

			time += MOVE_SECS;
			cnt++;
		}

		mIsMoving = false;
	}

	IEnumerator MoveOut()
	{
		if (mIsMoving)
			yield break;

		mIsMoving = true;

		float time = 0f;
		int cnt = 0;
		while (cnt < mEpisodeList.Count)
		{
			EpisodeItem re = mEpisodeList[cnt];
			Transform go = re.EpisodeObject.transform;
			float posY = go.localPosition.y;

			DOTweentUtil.LocalMove(go, new Vector3(MOVE_OUT_X, posY, 0f), MOVE_SECS, time);

			time += MOVE_SECS;
			cnt++;
		}

		// Waits for the last row's delay plus its tween (rows times MOVE_SECS) before rebuilding,
		// so rows are not replaced mid-slide.
		yield return new WaitForSeconds(time);

		SetEpisode();
		MoveIn();
	}

	protected override void OnLoadComplete()
	{
		// Collections are created before any lookups because the later setup calls fill them.
		mCurEpisodeAVGList = new BetterList<ushort>();
		mBannerDic = new Dictionary<byte, Transform>();
		mEpisodeList = new BetterList<EpisodeItem>();
		mEpisodeObjQueue = new Queue<GameObject>();

		mBannerScrollView = ComponentUtil.GetChildComponentByName<UIScrollView>(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51206));
		mEpisodeScrollView = ComponentUtil.GetChildComponentByName<UIScrollView>(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51240));
		mBannerScrollView.onDragStarted = OnBannerMoving;
		mBannerScrollView.onStoppedMoving = OnBannerStopped;
		mBannerScrollView.centerOnChild = mBannerScrollView.GetComponent<UICenterOnChild>();
		mBannerScrollView.centerOnChild.onFinished = OnBannerStopped;

		mRightBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51276));
		AddBtnEvent(mRightBtn, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51288), 0);
		mLeftBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51320));
		AddBtnEvent(mLeftBtn, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51332), 0);

		mEpisodeTemplate = GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51362));
		// The template is queued so it becomes the first reused row rather than a clone.
		mEpisodeObjQueue.Enqueue(mEpisodeTemplate);
		mEpisodeTemplate.SetActive(false);

		mBannerTemplate = GameObjectUtil.FindChildGameObjectByName(gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(51396));
		mBannerTemplate.SetActive(false);

		mCurChapterID = 1;
		SetMaxChapterID();
		SetBannner();
		SetEpisode();
		MoveIn();
	}

	protected override void OnShow(bool isShow)
	{
	}
}
