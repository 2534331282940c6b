/*
 * Runs a turn-based adventure on a stage map as a Unity component. Each frame it ticks the player
 * and every visible NPC character. It tracks stage buffs and debuffs by their remaining turns, and
 * it finds, hides or removes the event object that the current trigger points to. mNowTrigType is
 * shared state that decides how those lookups work: NPC triggers use mNowNpcIdx into mEvtNpcList,
 * and other triggers use the player's grid cell as a key into mEvtCompDic. StageExit schedules the
 * teardown, which unloads the map, calls Clear and then opens either the stage map or the clear
 * screen, depending on mIsFail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class GStageAdvMgr : MonoBehaviour
{
	private const string GLOBAL_EVT_KEY = "255_0";

	private const int CHECK_PLUS = 9527;

	private Com_StageMap mStageMap;

	private Dictionary<string, TPoint> mWalkedListDic = new Dictionary<string, TPoint>();

	private Com_StageEvtChar mPlayer;

	/// <summary>
	/// Event objects keyed by GFunction.GetKeyStr(x, y, 0) of their grid cell.
	/// </summary>
	private Dictionary<string, Com_StageEvtComp> mEvtCompDic = new Dictionary<string, Com_StageEvtComp>();

	/// <summary>
	/// mNowNpcIdx indexes this list, so removing an entry shifts the index of every later NPC.
	/// </summary>
	private BetterList<Com_StageEvtChar> mEvtNpcList = new BetterList<Com_StageEvtChar>();

	private Dictionary<string, TClientBlockEvt> mAdvBlockEvtDic = new Dictionary<string, TClientBlockEvt>();

	private BetterList<TProcEvt> mProcEvtList = new BetterList<TProcEvt>();

	private int mNowProcEvtIdx;

	/// <summary>
	/// Selects how OnEnable resumes and how the current-event lookup methods find their target.
	/// </summary>
	private EStageEvtCmpType mNowTrigType;

	private int mNowMainEvtIdx;

	private int mNowTurn = 1;

	private int mNowNpcIdx;

	private bool mNeedBackAdv;

	private TPoint mNpcEffTargetPos;

	private bool mPlayerTrigStop;

	private int mExploreBonus;

	private TStageBuff mTempBuff;

	private bool mIsNeedRefreshBuff;

	private ObscuredInt mErrorCount;

	public BetterList<TStageGotReward> mItemGotList;

	public BetterList<TStageBuff> mBuffList;

	public BetterList<TStageBuff> mDeBuffList;

	private bool mIsAddRes;

	private ObscuredInt[] mOldResAy = new ObscuredInt[2];

	private bool mIsFail;

	private TRoleStageData mRoleStageData = new TRoleStageData(true);

	private int mUseItemID;

	private Dictionary<string, string> mPreviewPath;

	private static ObscuredBool mQuickMode = false;

	public static SoundBox mMoveSound = null;

	public static GStageAdvMgr mInst = null;

	private void OnEnable()
	{
		if (HasAdvMap)
		{
			PlayAllCharIdle();
			// When it is not the player's turn, pending event processing resumes after a delay.
			if (!IsPlayerTurn)
			{
				DelayDoProcEvt();
			}
			else if (mNowTrigType == EStageEvtCmpType.MainEvt)
			{
				// A mBattleWinLose of 2 stops the main event chain from advancing here.
				if (GStageMgr.mBattleWinLose != 2)
				{
					// If the next main event is not the goal, the index advances and the next step
					// is invoked by name after GetNexMainEvtTime seconds. A goal event goes
					// straight to delayed processing instead.
					if (GetNextMainEvtKind() != EStageEvtKind.Goal)
					{
						mNowMainEvtIdx++;
						Invoke(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(12502), GetNexMainEvtTime());
					}
					else
					{
						DelayDoProcEvt();
					}
				}
			}
			else if (GStageMgr.mBattleWinLose != 2 && mNowTrigType != EStageEvtCmpType.PlayerPK && mNowTrigType != EStageEvtCmpType.None)
			{
				DelayDoProcEvt();
			}
		}
		if (QuickLoadingEff.NowIsLoading)
		{
			QuickLoadingEff.LoadingEnd();
		}
		GStageMgr.ClearBattleWin();
		// The adventure runs at 1.3 times game speed, and OnDisable restores normal speed.
		Time.timeScale = 1.3f;
	}

	private void OnDisable()
	{
		Time.timeScale = 1f;
	}

	private void Update()
	{
		// Only visible NPCs are ticked, so hidden ones keep their state until they are shown
		// again.
		for (int i = 0; i < mEvtNpcList.Count; i++)
		{
			if (mEvtNpcList[i].Visible)
			{
				mEvtNpcList[i].Update();
			}
		}
		if (mPlayer != null)
		{
			mPlayer.Update();
		}
	}

	/// <summary>
	/// Each call spends one turn. Counts already at 0 stay at 0, and the entry remains in its list:
	/// a buff with 2 turns stays active for two calls and is then skipped by the checks below.
	/// </summary>
	private void UpdateBuffTurn()
	{
		for (int i = 0; i < mBuffList.Count; i++)
		{
			if (mBuffList[i].mNowTurn > 0)
			{
				mBuffList[i].mNowTurn--;
			}
		}
		for (int j = 0; j < mDeBuffList.Count; j++)
		{
			if (mDeBuffList[j].mNowTurn > 0)
			{
				mDeBuffList[j].mNowTurn--;
			}
		}
	}

	/// <summary>
	/// Returns the summed remaining turns of active debuffs with effect 2005, so the result is
	/// nonzero while any of them lasts.
	/// </summary>
	private int ChkPauseMove()
	{
		ushort praVal = 0;
		return ChkHasEffDeBuff(2005, ref praVal);
	}

	/// <summary>
	/// Sums skillPar[0] over the active 2004 buffs. For example, two buffs with parameters 1 and 2
	/// give a bonus of 3.
	/// </summary>
	private int ChkBonusMoveRange()
	{
		ushort praVal = 0;
		if (ChkHasEffBuff(2004, ref praVal) > 0)
		{
			return praVal;
		}
		return 0;
	}

	/// <summary>
	/// Skips entries with skill ID 0 or no turns left. For each match, praVal adds skillPar[0] as a
	/// ushort, wrapping past 65535, and the return value adds the remaining turns; matches with 3
	/// and 1 turns return 4.
	/// </summary>
	private int ChkHasEffBuff(ushort effID, ref ushort praVal)
	{
		int ret = 0;
		praVal = 0;
		for (int a = 0; a < mBuffList.Count; a++)
		{
			if (mBuffList[a].mBuffSkillID == 0 || mBuffList[a].mNowTurn <= 0)
			{
				continue;
			}
			TSkill praSkill = GFunction.GetSkillData(mBuffList[a].mBuffSkillID);
			if ((ushort)praSkill.skillEffID == effID)
			{
				praVal = (ushort)(praVal + (ushort)praSkill.skillPar[0]);
				ret += mBuffList[a].mNowTurn;
			}
		}
		return ret;
	}

	/// <summary>
	/// Same as ChkHasEffBuff, but it reads the debuff list.
	/// </summary>
	private int ChkHasEffDeBuff(ushort effID, ref ushort praVal)
	{
		int ret = 0;
		praVal = 0;
		for (int a = 0; a < mDeBuffList.Count; a++)
		{
			if (mDeBuffList[a].mBuffSkillID == 0 || mDeBuffList[a].mNowTurn <= 0)
			{
				continue;
			}
			TSkill praSkill = GFunction.GetSkillData(mDeBuffList[a].mBuffSkillID);
			if ((ushort)praSkill.skillEffID == effID)
			{
				praVal = (ushort)(praVal + (ushort)praSkill.skillPar[0]);
				ret += mDeBuffList[a].mNowTurn;
			}
		}
		return ret;
	}

	/// <summary>
	/// Only effect 2005 acts at once: it sets the player's idle animation to Weak and replays it.
	/// </summary>
	private void ChkAddBuffToDo()
	{
		int skillEffID = mTempBuff.mSkillEffID;
		if (skillEffID == 2005)
		{
			mPlayer.SetIdleAni(ESkillAnimation.Weak);
			mPlayer.PlayIdleAni();
		}
	}

	/// <summary>
	/// True only for an item of kind 7 whose first parameter maps to a stage buff with effect 2005.
	/// </summary>
	private bool ChkStopBuff(TCommItemData itemData)
	{
		if (itemData.itemKind == 7)
		{
			return GFunction.GetStageBuffEffID((ushort)itemData.itemPraAy[0]) == 2005;
		}
		return false;
	}

	/// <summary>
	/// An ID already in the chosen list gets its turns reset to mMaxTurn instead of a duplicate
	/// entry. False means no entry has that ID.
	/// </summary>
	private bool ChkSameIDBuff(ushort buffID, bool isGood)
	{
		if (isGood)
		{
			for (int a = 0; a < mBuffList.Count; a++)
			{
				if (mBuffList[a].mBuffSkillID == buffID)
				{
					mBuffList[a].mNowTurn = mBuffList[a].mMaxTurn;
					return true;
				}
			}
			return false;
		}
		for (int b = 0; b < mDeBuffList.Count; b++)
		{
			if (mDeBuffList[b].mBuffSkillID == buffID)
			{
				mDeBuffList[b].mNowTurn = mDeBuffList[b].mMaxTurn;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// mNowInAdvMap is cleared immediately, while the teardown runs half a second after the effect
	/// time.
	/// </summary>
	private void StageExit(float effTime)
	{
		Invoke(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(12536), effTime + 0.5f);
		GStageMgr.mNowInAdvMap = false;
	}

	private void StartUnload()
	{
		CoroutineManager.StartCoroutineEx(UnLoadStageMap(), false);
	}

	private IEnumerator UnLoadStageMap()
	{
		// The map and its objects go first; then a cleared stage shows its result and a failed
		// one returns to the stage map.
		ShowMap(false, false);
		mStageMap.UnLoadStageMap();
		Clear();
		// One frame passes between clearing the state and opening the next screen.
		yield return null;
		if (mIsFail)
		{
			yield return GStageMgr.OpenMapM(true);
		}
		else
		{
			GStageMgr.OpenClearUI();
		}
	}

	/// <summary>
	/// Destroys the player's GameObject and clears each event object and NPC before emptying the
	/// collections. It also replaces the resource array and stage data with fresh instances.
	/// </summary>
	private void Clear()
	{
		mWalkedListDic.Clear();
		mAdvBlockEvtDic.Clear();
		mItemGotList.Release();
		mBuffList.Release();
		mDeBuffList.Release();
		mOldResAy = new ObscuredInt[2];
		mRoleStageData = new TRoleStageData(true);
		if (mPlayer != null && mPlayer.mCharCtrl != null)
		{
			UnityEngine.Object.Destroy(mPlayer.mCharCtrl.gameObject);
		}
		mPlayer = null;
		foreach (string key in mEvtCompDic.Keys)
		{
			mEvtCompDic[key].Clear();
		}
		mEvtCompDic.Clear();
		for (int i = 0; i < mEvtNpcList.Count; i++)
		{
			mEvtNpcList[i].Clear();
		}
		mEvtNpcList.Release();
	}

	private void LoadAdvOpenMap()
	{
		ShowMap(true, true);
		MonoSingleton<AudioSys>.Inst.PlaySound(5);
		// LoadAdvEnd is handed to effect 13 as its completion callback.
		EffectManager.PlayEft(13, MonoSingleton<UI_Explore>.Inst.gameObject, 0f, 0f, LoadAdvEnd);
		MonoSingleton<UI_Explore>.Inst.PlayStageNameTween();
	}

	/// <summary>
	/// Falls back to a new TClientBlockEvt(true) when the NPC index is out of range or no object
	/// sits on the player's cell.
	/// </summary>
	private TClientBlockEvt GetNowEvtCompBlockEvt()
	{
		if (mNowTrigType == EStageEvtCmpType.Npc)
		{
			if (GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList))
			{
				return mEvtNpcList[mNowNpcIdx].BlkEvt;
			}
			return new TClientBlockEvt(true);
		}
		TPoint tPoint = mPlayer.NowPos;
		TPoint nowPos = mPlayer.NowPos;
		string key = GFunction.GetKeyStr((int)tPoint.pX, (int)nowPos.pY, 0);
		if (mEvtCompDic.ContainsKey(key))
		{
			return mEvtCompDic[key].BlkEvt;
		}
		return new TClientBlockEvt(true);
	}

	/// <summary>
	/// For an NPC trigger, the NPC dies and leaves the list only when it shares the player's cell.
	/// For other triggers except None, the object at posX, posY fades out and is removed; the
	/// default of -1, -1 acts only if that key exists.
	/// </summary>
	private void RemoveNowEvtComp(int posX = -1, int posY = -1)
	{
		if (mNowTrigType == EStageEvtCmpType.Npc)
		{
			if (!GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList))
			{
				return;
			}
			if (mPlayer.NowPos == mEvtNpcList[mNowNpcIdx].NowPos)
			{
				mEvtNpcList[mNowNpcIdx].Dead();
				mEvtNpcList.RemoveAt(mNowNpcIdx);
			}
			return;
		}
		if (mNowTrigType == EStageEvtCmpType.None)
		{
			return;
		}
		string key = GFunction.GetKeyStr(posX, posY, 0);
		if (mEvtCompDic.ContainsKey(key))
		{
			mEvtCompDic[key].FadeVisible(false, null);
			mEvtCompDic.Remove(key);
		}
	}

	/// <summary>
	/// Uses the same target selection as GetNowEvtCompBlockEvt and reports false when no target is
	/// found.
	/// </summary>
	private bool IsNowEvtCompVisible()
	{
		if (mNowTrigType == EStageEvtCmpType.Npc)
		{
			if (GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList))
			{
				return mEvtNpcList[mNowNpcIdx].Visible;
			}
			return false;
		}
		TPoint tPoint = mPlayer.NowPos;
		TPoint nowPos = mPlayer.NowPos;
		string key = GFunction.GetKeyStr((int)tPoint.pX, (int)nowPos.pY, 0);
		if (!mEvtCompDic.ContainsKey(key))
		{
			return false;
		}
		return mEvtCompDic[key].Visible;
	}

	private bool IsEvtCompVisible(int posX, int posY)
	{
		string key = GFunction.GetKeyStr(posX, posY, 0);
		return mEvtCompDic.ContainsKey(key) && mEvtCompDic[key].Visible;
	}

	/// <summary>
	/// NPCs are searched before grid objects, so an NPC wins when both share an ID. With chkGlobal
	/// set, ID 100 returns null without any search.
	/// </summary>
	private Com_StageEvtComp GetCompByID(int aID, bool chkGlobal = false)
	{
		if (chkGlobal && aID == 100)
		{
			return null;
		}
		for (int a = 0; a < mEvtNpcList.Count; a++)
		{
			if (mEvtNpcList[a].ID == aID)
			{
				return mEvtNpcList[a];
			}
		}
		foreach (Com_StageEvtComp current in mEvtCompDic.Values)
		{
			if (current.ID == aID)
			{
				return current;
			}
		}
		return null;
	}
}
