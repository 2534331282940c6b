/*
 * Runs one battle unit's automatic turn. Update polls every frame and, once the battle state, the
 * unit's flags and its animation controller allow it, acts after a random wait held in mLimitSec
 * and mCountSec. Mode 1 acts from a data-driven action table: getQualityAndCheckSkill marks the
 * entries whose conditions hold and sums their priorities, randomChooseAct makes a weighted pick,
 * and actionMode carries it out through BattleSys. Modes 2 to 5 follow fixed rules inside Update
 * instead. Setting mCountSec to -1 stops polling until resetTime, usually called through
 * turnReset, sets it back to 0.
 */
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class AI : MonoBehaviour
{
	/// <summary>
	/// Elapsed wait, advanced by GFunction.ChkTimeOut against mLimitSec. A negative value makes
	/// Update return at once.
	/// </summary>
	private float mCountSec;

	private ObscuredFloat mLimitSec;

	/// <summary>
	/// Actions allowed per turn in modes 0 and 1, taken from the AI data's actTimes. mAtkNowCount
	/// counts the actions spent this turn.
	/// </summary>
	private ObscuredUShort mAtkMaxCount;

	private ObscuredUShort mAtkNowCount;

	private ObscuredBool mIsAiOn;

	private ObscuredBool mIsActionDone;

	/// <summary>
	/// Parsed from the GameObject name. Values below BattleConst.MAX_PEOPLE_NUM belong to the own
	/// team; values at or above it are enemies.
	/// </summary>
	private ObscuredByte mStandIdx;

	private ObscuredUShort mAIIdx;

	private TActDetermine[] mActArray;

	/// <summary>
	/// Sum of the priorities of the entries that passed the last check. It is the upper bound of
	/// the draw in randomChooseAct.
	/// </summary>
	private ObscuredInt mQuality;

	/// <summary>
	/// One bit per table index. mHasUseSkill is never cleared by turnReset, so conditions 5 to 7
	/// let an entry fire only once. mTurnUseSkill is cleared every turn. mCanUseSkill marks the
	/// entries that passed the latest check.
	/// </summary>
	private ObscuredByte mHasUseSkill;

	private ObscuredByte mTurnUseSkill;

	private ObscuredByte mCanUseSkill;

	private ObscuredByte mAIMode;

	/// <summary>
	/// resetTime adds NextDouble times the MAX value to the MIN value. Own-team waits therefore
	/// fall in [0.05, 1.55) seconds and enemy waits in [0.05, 0.75).
	/// </summary>
	private static readonly ObscuredFloat MY_TEAM_MIN_TIME = 0.05f;

	private static readonly ObscuredFloat MY_TEAM_MAX_TIME = 1.5f;

	private static readonly ObscuredFloat ENEMY_MIN_TIME = 0.05f;

	private static readonly ObscuredFloat ENEMY_MAX_TIME = 0.7f;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private byte GetTeamIdx()
	{
		return BattleSys.modelToTeamIdx(mStandIdx);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private byte GetInfoIdx()
	{
		return BattleSys.modelToInfoIdx(mStandIdx);
	}

	public bool isAiOn
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mIsAiOn;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mIsAiOn = value;
		}
	}

	public byte aiMode
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mAIMode;
		}
	}

	public bool isAIActDone
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// In modes 2 to 5, completion is only the flag set from outside through setAIActDone.
			// Unknown modes always count as done.
			switch (aiMode)
			{
			case 0:
			case 1:
				return mAtkNowCount >= mAtkMaxCount;
			case 2:
			case 3:
			case 4:
			case 5:
				return mIsActionDone;
			default:
				return true;
			}
		}
	}

	public bool setAIActDone
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mIsActionDone = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		// The object name must be numeric, and the index is narrowed to a byte.
		mStandIdx = (byte)StringUtil.ToInt(base.gameObject.name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void setAIMode(byte selectMode, ushort aiID = 0)
	{
		mAIMode = selectMode;
		// Only modes 0 and 1 load an action table. Enemy units switch their AI on here, while
		// own-team units keep isAiOn as their caller set it.
		if (aiMode == 0 || aiMode == 1)
		{
			setAIIndex(aiID);
		}
		if (mStandIdx >= BattleConst.MAX_PEOPLE_NUM)
		{
			isAiOn = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void setAIIndex(ushort idx)
	{
		// The assignment also stores idx in mAIIdx. actTimes is narrowed to a byte.
		TAI aIData = GFunction.GetAIData(mAIIdx = idx);
		mAtkMaxCount = (byte)aIData.actTimes;
		mActArray = aIData.skillEft;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void getQualityAndCheckSkill()
	{
		mQuality = 0;
		mCanUseSkill = 0;
		for (int i = 0; i < mActArray.Length; i++)
		{
			// Pattern 2 entries are passed over while effect 67 is active on this unit.
			if ((ushort)mActArray[i].actPattern == 2 && BattleSys.isSkillEffNow(mStandIdx, (ushort)67))
			{
				continue;
			}
			// A priority-255 entry not yet used this turn whose condition holds overrides
			// everything else. The mask keeps only its bit and mQuality becomes 255, so the draw
			// must pick it. If that entry was already used this turn, it falls through and simply
			// adds 255.
			if ((byte)mActArray[i].actPriority == 255 && GFunction.GetBit0_7(mTurnUseSkill, i) == 0 && checkActCondition(i))
			{
				mQuality = (byte)mActArray[i].actPriority;
				mCanUseSkill = 0;
				GFunction.SetObscuredBit0_7(ref mCanUseSkill, i, 1);
				return;
			}
			if (checkActCondition(i))
			{
				// Example: passing priorities 30 and 50 give mQuality 80 with bits 0 and 1 set.
				mQuality += (byte)mActArray[i].actPriority;
				GFunction.SetObscuredBit0_7(ref mCanUseSkill, i, 1);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool checkActCondition(int idx)
	{
		// Condition 1 always holds. Condition 2 needs the turn number to equal actPar. Condition 3
		// needs the HP ratio at or below actPar percent, and condition 4 needs the skill gauge
		// ratio at or above it; both apply only in mode 1. Conditions 5 to 7 repeat 2 to 4 but
		// only for an entry never picked before. Example: actPar 30 with 250 of 1000 HP gives
		// 0.25, which is at or below 0.30, so the condition holds. Unknown codes return false.
		switch ((ushort)mActArray[idx].actCondition)
		{
		case 1:
			return true;
		case 2:
			if (BattleSys.turnNum == (byte)mActArray[idx].actPar)
			{
				return true;
			}
			break;
		case 3:
			if (aiMode == 1 && (float)(int)BattleSys.EnemyTeam[GetTeamIdx()].Hp_Now / (float)BattleSys.getCharMaxHp(mStandIdx) <= (byte)mActArray[idx].actPar * 0.01)
			{
				return true;
			}
			break;
		case 4:
			if (aiMode == 1 && (float)(int)BattleSys.EnemyTeam[GetTeamIdx()].Skill_Now / (float)(int)BattleSys.EnemyTeam[GetTeamIdx()].Skill_Max >= (byte)mActArray[idx].actPar * 0.01)
			{
				return true;
			}
			break;
		case 5:
			if (GFunction.GetBit0_7(mHasUseSkill, idx) == 0 && BattleSys.turnNum == (byte)mActArray[idx].actPar)
			{
				return true;
			}
			break;
		case 6:
			if (aiMode == 1 && GFunction.GetBit0_7(mHasUseSkill, idx) == 0 && (float)(int)BattleSys.EnemyTeam[GetTeamIdx()].Hp_Now / (float)BattleSys.getCharMaxHp(mStandIdx) <= (byte)mActArray[idx].actPar / 100f)
			{
				return true;
			}
			break;
		case 7:
			if (aiMode == 1 && GFunction.GetBit0_7(mHasUseSkill, idx) == 0 && (float)(int)BattleSys.EnemyTeam[GetTeamIdx()].Skill_Now / (float)(int)BattleSys.EnemyTeam[GetTeamIdx()].Skill_Max >= (byte)mActArray[idx].actPar / 100f)
			{
				return true;
			}
			break;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void startAction()
	{
		// While effect 68 or 59 is active, the unit forfeits its remaining actions: the count
		// jumps to the maximum and the end-of-turn check starts.
		if (BattleSys.isSkillEffNow(mStandIdx, (ushort)68, (ushort)59))
		{
			mAtkNowCount = mAtkMaxCount;
			CoroutineManager.StartCoroutineEx(BattleSys.aiCheckEndTurn(), false);
			return;
		}
		getQualityAndCheckSkill();
		// When no entry passed, the end-of-turn check starts without an action being counted.
		if ((byte)mCanUseSkill == 0)
		{
			BattleSys.ShowBattleLog(mStandIdx + "沒有適合行動的模式");
			CoroutineManager.StartCoroutineEx(BattleSys.aiCheckEndTurn(), false);
			return;
		}
		// Repeated calls after the last action of the turn do nothing.
		if (isAIActDone)
		{
			return;
		}
		// A result equal to the table length means no pick. Only a valid index is logged, and
		// actionMode handles the rest.
		ushort actMode = randomChooseAct();
		if (actMode < mActArray.Length)
		{
			BattleSys.ShowBattleLog(mStandIdx + "選擇行動：" + actMode + "、" + mActArray[actMode].actPattern);
		}
		if (BattleSys.battleMode == EBattle.Connect && BattleSys.isNeedRandAct)
		{
			// Before acting locally, the choice is sent together with the 1-based number of this
			// action in the turn.
			ConnectBattle.sendEnemyActMode(mStandIdx, (byte)(mAtkNowCount + 1), actMode);
		}
		actionMode(actMode);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void actionMode(ushort myChoice)
	{
		// An out-of-range index, whether from a failed draw or from doAction, ends the turn check
		// and spends no action.
		if (myChoice >= mActArray.Length)
		{
			BattleSys.ShowBattleLogWarning("全部行動都不符合條件!");
			CoroutineManager.StartCoroutineEx(BattleSys.aiCheckEndTurn(), false);
			return;
		}
		// The action is counted before the member check, so with no members in a connected battle
		// it is spent but nothing plays.
		mAtkNowCount++;
		if (BattleSys.battleMode == EBattle.Connect && BattleSys.isNoMember(false))
		{
			return;
		}
		// Pattern 1 is a normal attack and 2 is FatalSkill. Pattern 3 defends and ends the unit's
		// turn. Pattern 4 skips: it plays the next queued enemy action when there is one, and
		// otherwise starts the end-of-turn check. Patterns 10 to 14 map to special skill indices 0
		// to 4. Any other pattern only counts the action.
		switch ((ushort)mActArray[myChoice].actPattern)
		{
		case 1:
			BattleSys.enemyAttack(mStandIdx, mActArray[myChoice].actTarget);
			break;
		case 2:
			BattleSys.FatalSkill(mStandIdx, true, mActArray[myChoice].actTarget);
			break;
		case 3:
			BattleSys.Defend(mStandIdx);
			mAtkNowCount = mAtkMaxCount;
			CoroutineManager.StartCoroutineEx(BattleSys.aiCheckEndTurn(), false);
			break;
		case 4:
			mCountSec = mLimitSec;
			if (BattleSys.battleMode == EBattle.Connect && !BattleSys.isNeedRandAct && mStandIdx >= BattleConst.MAX_PEOPLE_NUM && ConnectBattle.mEnemyActionQueue[BattleSys.modelToTeamIdx(mStandIdx)].Count > 0)
			{
				ConnectBattle.enemyDoNextAction(mStandIdx);
			}
			else
			{
				CoroutineManager.StartCoroutineEx(BattleSys.aiCheckEndTurn(), false);
			}
			break;
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
			BattleSys.SpecialSkill(mStandIdx, (ushort)(mActArray[myChoice].actPattern - 10), true, mActArray[myChoice].actTarget);
			break;
		default:
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private ushort randomChooseAct()
	{
		// Weighted draw. target lies in 1..mQuality, and the running sum over the marked entries
		// stops at the first one that reaches it. Example: with priorities 30 and 50, targets 1 to
		// 30 pick entry 0 and targets 31 to 80 pick entry 1.
		int target = GData.mRandomSeed.Next(1, (int)mQuality + 1);
		uint sum = 0u;
		for (ushort i = 0; i < mActArray.Length; i++)
		{
			if (GFunction.GetBit0_7(mCanUseSkill, i) != 1)
			{
				continue;
			}
			sum += (byte)mActArray[i].actPriority;
			if (sum >= target)
			{
				// The chosen entry is recorded both for the whole battle and for this turn.
				GFunction.SetObscuredBit0_7(ref mHasUseSkill, i, 1);
				GFunction.SetObscuredBit0_7(ref mTurnUseSkill, i, 1);
				return i;
			}
		}
		return (ushort)mActArray.Length;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void turnReset()
	{
		// Clears the per-turn counters only, so once-only entries in mHasUseSkill stay spent.
		mAtkNowCount = 0;
		mIsActionDone = false;
		mTurnUseSkill = 0;
		resetTime();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void resetTime()
	{
		if (mStandIdx < BattleConst.MAX_PEOPLE_NUM)
		{
			// Example: NextDouble 0.5 gives 0.05 + 0.75 = 0.8 seconds for the own team and 0.05 +
			// 0.35 = 0.4 seconds for an enemy. Resetting mCountSec to 0 also re-arms Update.
			mLimitSec = (float)((double)MY_TEAM_MIN_TIME + GData.mRandomSeed.NextDouble() * (double)MY_TEAM_MAX_TIME);
		}
		else
		{
			mLimitSec = (float)((double)ENEMY_MIN_TIME + GData.mRandomSeed.NextDouble() * (double)ENEMY_MAX_TIME);
		}
		mCountSec = 0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void doAction(ushort mode)
	{
		// Runs a given table index with no condition check, draw or mask marking. The index is
		// bounds-checked in actionMode.
		actionMode(mode);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		if (mCountSec < 0f)
		{
			return;
		}
		if (BattleSys.isClickPause || !isAiOn || !BattleSys.isCharExist(mStandIdx))
		{
			return;
		}
		if (BattleSys.battleMode == EBattle.Connect)
		{
			// In connected battles, the unit also waits while attack buffs are being sent or
			// applied, or after a turn end has been sent.
			if (MonoSingleton<UI_Battle>.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time && (bool)ConnectBattle.mIsSendAtkBuff)
			{
				return;
			}
			if ((bool)ConnectBattle.mIsAtkBuffPhase || (byte)ConnectBattle.mIsSendTurnEnd != 0)
			{
				return;
			}
		}
		// The unit never starts an action while it is defending, casting, animating, moving or
		// flying.
		if ((bool)BattleSys.mCharBattleInfo[GetInfoIdx()].isDefend || (bool)BattleSys.mCharBattleInfo[GetInfoIdx()].isOnFatalSkill || (bool)BattleSys.mCharBattleInfo[GetInfoIdx()].isOnSpecialSkill)
		{
			return;
		}
		if (BattleSys.mMecaCtrlDic[mStandIdx].IsPlaying() || BattleSys.mMecaCtrlDic[mStandIdx].IsOnMove || BattleSys.mMecaCtrlDic[mStandIdx].isOnFly)
		{
			return;
		}
		if (BattleSys.isAtkBtnLock)
		{
			return;
		}
		switch (aiMode)
		{
		case 1:
			// When the timer expires, setting -1 stops polling until the next resetTime, so
			// startAction runs once per wait.
			if (MonoSingleton<UI_Battle>.Inst.BattleState == UI_Battle.BattleControlState.Enemy_Round && !isAIActDone && GFunction.ChkTimeOut(ref mCountSec, Time.deltaTime, mLimitSec))
			{
				mCountSec = -1f;
				startAction();
			}
			break;
		case 2:
			if (MonoSingleton<UI_Battle>.Inst.BattleState == UI_Battle.BattleControlState.Rire_Time && !isAIActDone && GFunction.ChkTimeOut(ref mCountSec, Time.deltaTime, mLimitSec))
			{
				// Keeping mCountSec at mLimitSec rather than -1 lets Update keep checking while
				// the attack cooldown is still running. Own-team units read BattleTeam, and
				// enemies read EnemyTeam.
				mCountSec = mLimitSec;
				if ((float)(mStandIdx < BattleConst.MAX_PEOPLE_NUM ? BattleSys.BattleTeam[(byte)mStandIdx] : BattleSys.EnemyTeam[GetTeamIdx()]).Attack_Cd_Now <= 0f)
				{
					mCountSec = -1f;
					MonoSingleton<UI_Battle>.Inst.OnClick_CharacterBox_Attack(mStandIdx, true);
				}
			}
			break;
		case 3:
			if (MonoSingleton<UI_Battle>.Inst.BattleState == UI_Battle.BattleControlState.Enemy_Round && !isAIActDone && GFunction.ChkTimeOut(ref mCountSec, Time.deltaTime, mLimitSec))
			{
				mCountSec = mLimitSec;
				// Fatal skill is tried first and a normal attack second. When the matching lock is
				// on, the timer is still stopped, so nothing happens until the next reset.
				if (BattleSys.isCharCanFatal(mStandIdx, true))
				{
					mCountSec = -1f;
					if (!BattleSys.isOnLockFatalSkill(mStandIdx, true))
					{
						BattleSys.FatalSkill(mStandIdx, true, 0);
					}
				}
				else if ((float)BattleSys.EnemyTeam[GetTeamIdx()].Attack_Cd_Now <= 0f)
				{
					mCountSec = -1f;
					if (!BattleSys.isOnLockAtk(mStandIdx, true))
					{
						BattleSys.Attack(mStandIdx);
					}
				}
			}
			break;
		case 4:
			if (MonoSingleton<UI_Battle>.Inst.BattleState == UI_Battle.BattleControlState.Enemy_Round && !isAIActDone && GFunction.ChkTimeOut(ref mCountSec, Time.deltaTime, mLimitSec))
			{
				mCountSec = mLimitSec;
				// Example: 20 of 100 action power gives 0.2, and 2 members give (10 + 20) * 0.01 =
				// 0.3. Because 0.2 < 0.3, a unit that has not attacked defends on 70 of 100 draws.
				float actPowerRate = (float)BattleSys.enemyActPower / (float)BattleSys.getMaxActPower(true);
				float memberRate = (10 + 10 * BattleSys.getMemberNum(true)) * 0.01f;
				int defendRand = GData.mRandomSeed.Next(0, 100);
				if (!(bool)BattleSys.mCharBattleInfo[GetInfoIdx()].hasAttack && actPowerRate < memberRate && defendRand < 70)
				{
					mCountSec = -1f;
					if (!BattleSys.isOnLockDefend(mStandIdx, true))
					{
						BattleSys.Defend(mStandIdx);
					}
				}
				else if (BattleSys.isCharCanFatal(mStandIdx, true))
				{
					mCountSec = -1f;
					if (!BattleSys.isOnLockFatalSkill(mStandIdx, true))
					{
						BattleSys.FatalSkill(mStandIdx, true, 0);
					}
				}
				else if ((float)BattleSys.EnemyTeam[GetTeamIdx()].Attack_Cd_Now <= 0f)
				{
					mCountSec = -1f;
					if (!BattleSys.isOnLockAtk(mStandIdx, true))
					{
						BattleSys.Attack(mStandIdx);
					}
				}
			}
			break;
		case 5:
			if (MonoSingleton<UI_Battle>.Inst.BattleState == UI_Battle.BattleControlState.Enemy_Round && !isAIActDone && GFunction.ChkTimeOut(ref mCountSec, Time.deltaTime, mLimitSec))
			{
				mCountSec = mLimitSec;
				int frontDefendRand = GData.mRandomSeed.Next(0, 100);
				// A front-standing unit that has not attacked defends on 70 of 100 draws;
				// otherwise it falls through to fatal skill, then attack.
				if (!(bool)BattleSys.mCharBattleInfo[GetInfoIdx()].hasAttack && BattleSys.isFrontStand(mStandIdx) && frontDefendRand < 70)
				{
					mCountSec = -1f;
					if (!BattleSys.isOnLockDefend(mStandIdx, true))
					{
						BattleSys.Defend(mStandIdx);
					}
				}
				else if (BattleSys.isCharCanFatal(mStandIdx, true))
				{
					mCountSec = -1f;
					if (!BattleSys.isOnLockFatalSkill(mStandIdx, true))
					{
						BattleSys.FatalSkill(mStandIdx, true, 0);
					}
				}
				else if ((float)BattleSys.EnemyTeam[GetTeamIdx()].Attack_Cd_Now <= 0f)
				{
					mCountSec = -1f;
					if (!BattleSys.isOnLockAtk(mStandIdx, true))
					{
						BattleSys.Attack(mStandIdx);
					}
				}
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Picks what the unit may use this turn; false when nothing can be used.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CheckNextSkillType()
	{
		// This also overwrites mQuality and mCanUseSkill, which a later randomChooseAct reads.
		getQualityAndCheckSkill();
		return (byte)mCanUseSkill != 0;
	}

	/// <summary>
	/// The model rests in an idle-like pose (MecanimController.IsPlaying is false for those).
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsIdlePlaying()
	{
		return !BattleSys.mMecaCtrlDic[mStandIdx].IsPlaying();
	}

	/// <summary>
	/// The model stands ready: it is neither moving nor flying.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsReadyPlaying()
	{
		MecanimController ctrl = BattleSys.mMecaCtrlDic[mStandIdx];
		return !ctrl.IsOnMove && !ctrl.isOnFly;
	}

	/// <summary>
	/// An attack, ability or skill animation is playing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsSkillPlaying()
	{
		MecanimController ctrl = BattleSys.mMecaCtrlDic[mStandIdx];
		return ctrl.IsPlaying() && ctrl.CurrentPlaySkill >= ESkillAnimation.Attack_1;
	}

	/// <summary>
	/// The skill now playing has passed its middle, or its first quarter when effects run faster.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsSkillAniEventAfterWhile(bool isFaster)
	{
		// Example: progress 0.3 returns true when isFaster is set and false otherwise.
		return IsSkillPlaying() && getProgress() >= (isFaster ? 0.25f : 0.5f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsAniPlaying()
	{
		// The inverse of IsIdlePlaying.
		return BattleSys.mMecaCtrlDic[mStandIdx].IsPlaying();
	}

	/// <summary>
	/// How far the animation now playing has come, from 0 to 1.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public float getProgress()
	{
		return BattleSys.mMecaCtrlDic[mStandIdx].skillProgress;
	}
}
