/*
 * Stores one stage step's map, partner, move-cost and reward settings, plus the editable lists of
 * random battles, reward boxes, main and static event components and stage events. Deletes mostly
 * swap the last entry into the freed slot, so order is not kept; only DelMainEvtComp shifts
 * entries. Events are linked to static components by index through their block lists, so DelEvent
 * and DelStaticEvtComp keep those indexes in step. As a struct, these methods must run on the
 * stored value: Array.Resize assigns a new array, so copies keep the old ones.
 */
using System.Runtime.CompilerServices;

public struct TStageStepData
{
	public int advMapID;

	public ushort partnerCharID;

	public byte partnerLevel;

	public ushort partnerAI;

	public byte terrianType;

	public byte[] reservedAy;

	public TCommItemData[] stepRewardAy;

	public int advBgID;

	public ushort[] mapMoveCostAy;

	public ushort[] mapMoveQuotaAy;

	public ushort specialEvtGrpID;

	public TStageBattle[] rndBattleAy;

	public TCommItemData[] rndRewardBoxAy;

	public TStageEvtComp[] mainEvtCompAy;

	public TStageEvtComp[] stageEvtCompAy;

	public TBasicMapEvt[] stageEventAy;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TStageStepData(bool boolFlag)
	{
		// Each list starts empty except mainEvtCompAy, which holds one compType 4 entry.
		advMapID = 0;
		advBgID = 0;
		mapMoveCostAy = new ushort[2];
		mapMoveQuotaAy = new ushort[2];
		partnerCharID = 0;
		partnerLevel = 0;
		partnerAI = 0;
		terrianType = 0;
		reservedAy = new byte[8];
		stepRewardAy = new TCommItemData[0];
		specialEvtGrpID = 0;
		rndBattleAy = new TStageBattle[0];
		rndRewardBoxAy = new TCommItemData[0];
		mainEvtCompAy = new TStageEvtComp[1];
		mainEvtCompAy[0] = new TStageEvtComp(boolFlag: true);
		mainEvtCompAy[0].compType = 4;
		mainEvtCompAy[0].SetPraValAy(3);
		stageEvtCompAy = new TStageEvtComp[0];
		stageEventAy = new TBasicMapEvt[0];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResetMapEvtComp()
	{
		// Rebuilds the main list as two compType 4 entries, the second at posX 1, then resets
		// static components and drops every event.
		mainEvtCompAy = new TStageEvtComp[2];
		mainEvtCompAy[0] = new TStageEvtComp(boolFlag: true);
		mainEvtCompAy[0].compType = 4;
		mainEvtCompAy[0].SetPraValAy(3);
		mainEvtCompAy[1] = new TStageEvtComp(boolFlag: true);
		mainEvtCompAy[1].compType = 4;
		mainEvtCompAy[1].SetPraValAy(3);
		mainEvtCompAy[1].posX = 1;
		ClearStaticEvtComp();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddMainEvtComp(int chkIdx)
	{
		// Grows by one only when chkIdx is not yet a valid index and fewer than 12 exist; e.g.
		// length 3 with chkIdx 7 adds a single entry, giving 4, not 8.
		if (mainEvtCompAy.Length > chkIdx || mainEvtCompAy.Length >= 12)
		{
			return;
		}
		System.Array.Resize(ref mainEvtCompAy, mainEvtCompAy.Length + 1);
		int lastIdx = mainEvtCompAy.Length - 1;
		mainEvtCompAy[lastIdx] = new TStageEvtComp(boolFlag: true);
		mainEvtCompAy[lastIdx].compType = 4;
		mainEvtCompAy[lastIdx].SetPraValAy(3);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DelMainEvtComp(int aIdx)
	{
		if (!GFunction.ChkIdxInAyRange(aIdx, mainEvtCompAy))
		{
			return;
		}
		// Shifts later entries down so order is kept: removing 1 from [A,B,C] gives [A,C].
		for (int i = aIdx; i < mainEvtCompAy.Length - 1; i++)
		{
			mainEvtCompAy[i] = mainEvtCompAy[i + 1];
		}
		System.Array.Resize(ref mainEvtCompAy, mainEvtCompAy.Length - 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetRndBattle(int battleNum)
	{
		// Values of 10 or more, or equal to the current count, are ignored; shrinking drops the
		// tail, and new slots keep TStageBattle's default value.
		if (battleNum == rndBattleAy.Length || battleNum >= 10)
		{
			return;
		}
		System.Array.Resize(ref rndBattleAy, battleNum);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DelRndBattle(int aIdx)
	{
		if (!GFunction.ChkIdxInAyRange(aIdx, rndBattleAy))
		{
			return;
		}
		// Swap-remove: deleting 0 from [A,B,C] gives [C,B].
		rndBattleAy[aIdx] = rndBattleAy[rndBattleAy.Length - 1];
		System.Array.Resize(ref rndBattleAy, rndBattleAy.Length - 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetRndRewardBox(int boxNum)
	{
		// The old length is captured first so only slots added by growing are constructed;
		// shrinking skips the loop.
		int oldLength = rndRewardBoxAy.Length;
		if (boxNum == rndRewardBoxAy.Length || boxNum >= 10)
		{
			return;
		}
		System.Array.Resize(ref rndRewardBoxAy, boxNum);
		for (int i = oldLength; i < rndRewardBoxAy.Length; i++)
		{
			rndRewardBoxAy[i] = new TCommItemData(boolFlag: true);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DelRndRewardBox(int aIdx)
	{
		if (!GFunction.ChkIdxInAyRange(aIdx, rndRewardBoxAy))
		{
			return;
		}
		rndRewardBoxAy[aIdx] = rndRewardBoxAy[rndRewardBoxAy.Length - 1];
		System.Array.Resize(ref rndRewardBoxAy, rndRewardBoxAy.Length - 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddStaticEvtComp()
	{
		// Capped at 10; new static entries get compType 1 and blockFlag 2.
		if (stageEvtCompAy.Length >= 10)
		{
			return;
		}
		System.Array.Resize(ref stageEvtCompAy, stageEvtCompAy.Length + 1);
		int lastIdx = stageEvtCompAy.Length - 1;
		stageEvtCompAy[lastIdx] = new TStageEvtComp(boolFlag: true);
		stageEvtCompAy[lastIdx].compType = 1;
		stageEvtCompAy[lastIdx].blockFlag = 2;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DelStaticEvtComp(int aIdx)
	{
		if (!GFunction.ChkIdxInAyRange(aIdx, stageEvtCompAy))
		{
			return;
		}
		// Deletes every event this component's blocks point to; each DelEvent repoints references
		// in all static components, this one included, before the component is swap-removed.
		for (int stateIdx = 0; stateIdx < stageEvtCompAy[aIdx].compStateAy.Length; stateIdx++)
		{
			for (int blockIdx = 0; blockIdx < stageEvtCompAy[aIdx].compStateAy[stateIdx].blockEvtIdxAy.Length; blockIdx++)
			{
				DelEvent(stageEvtCompAy[aIdx].compStateAy[stateIdx].blockEvtIdxAy[blockIdx].evtIdx);
			}
		}
		stageEvtCompAy[aIdx] = stageEvtCompAy[stageEvtCompAy.Length - 1];
		System.Array.Resize(ref stageEvtCompAy, stageEvtCompAy.Length - 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearStaticEvtComp()
	{
		// Leaves one compType 5 entry at posX 255, and drops the events along with the static
		// components.
		stageEvtCompAy = new TStageEvtComp[1];
		stageEvtCompAy[0] = new TStageEvtComp(boolFlag: true);
		stageEvtCompAy[0].compType = 5;
		stageEvtCompAy[0].posX = byte.MaxValue;
		ClearEvent();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetEvtCompIdx(int posX, int posY)
	{
		// Main entries are searched first and win on a shared position; a static match returns its
		// index plus 100, e.g. 2 gives 102, and no match gives -1. AddMainEvtComp stops at 12
		// entries, so its main results stay below 100.
		for (int i = 0; i < mainEvtCompAy.Length; i++)
		{
			if (mainEvtCompAy[i].posX == posX && mainEvtCompAy[i].posY == posY)
			{
				return i;
			}
		}
		for (int j = 0; j < stageEvtCompAy.Length; j++)
		{
			if (stageEvtCompAy[j].posX == posX && stageEvtCompAy[j].posY == posY)
			{
				return j + 100;
			}
		}
		return -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddStepReward()
	{
		// At most 5 step rewards.
		if (stepRewardAy.Length >= 5)
		{
			return;
		}
		System.Array.Resize(ref stepRewardAy, stepRewardAy.Length + 1);
		stepRewardAy[stepRewardAy.Length - 1] = new TCommItemData(boolFlag: true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DelStepReward(int itemIdx)
	{
		if (stepRewardAy.Length <= 0 || !GFunction.ChkIdxInAyRange(itemIdx, stepRewardAy))
		{
			return;
		}
		stepRewardAy[itemIdx] = stepRewardAy[stepRewardAy.Length - 1];
		System.Array.Resize(ref stepRewardAy, stepRewardAy.Length - 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddEvent()
	{
		// The 65535 cap keeps every event index within the ushort used by block references.
		if (stageEventAy.Length >= 65535)
		{
			return;
		}
		System.Array.Resize(ref stageEventAy, stageEventAy.Length + 1);
		stageEventAy[stageEventAy.Length - 1] = new TBasicMapEvt(boolFlag: true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DelEvent(int evtIdx)
	{
		// After the swap, block references to the old last index are repointed: with 5 events,
		// deleting 1 moves event 4 into slot 1 and references to 4 become 1. An out-of-range index
		// leaves movedIdx at -1, which no ushort matches, so nothing changes.
		int movedIdx = -1;
		if (GFunction.ChkIdxInAyRange(evtIdx, stageEventAy))
		{
			movedIdx = stageEventAy.Length - 1;
			stageEventAy[evtIdx] = stageEventAy[stageEventAy.Length - 1];
			System.Array.Resize(ref stageEventAy, stageEventAy.Length - 1);
		}
		for (int compIdx = 0; compIdx < stageEvtCompAy.Length; compIdx++)
		{
			for (int stateIdx = 0; stateIdx < stageEvtCompAy[compIdx].compStateAy.Length; stateIdx++)
			{
				for (int blockIdx = 0; blockIdx < stageEvtCompAy[compIdx].compStateAy[stateIdx].blockEvtIdxAy.Length; blockIdx++)
				{
					if (stageEvtCompAy[compIdx].compStateAy[stateIdx].blockEvtIdxAy[blockIdx].evtIdx == movedIdx)
					{
						stageEvtCompAy[compIdx].compStateAy[stateIdx].blockEvtIdxAy[blockIdx].evtIdx = (ushort)evtIdx;
					}
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearEvent()
	{
		stageEventAy = new TBasicMapEvt[0];
	}
}
