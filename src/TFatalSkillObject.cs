/*
 * Plays a timed skill sequence. Initialize or InitializeForPreview copies the data's events,
 * attaches matching target lists, orders the events by start time and sets stopTime to the latest
 * end. Each Update advances currentTimer by the frame time and dispatches every event whose start
 * has come, through ProcessEventComand to its handler, pushing stopTime out by the real dispatch
 * time. LateUpdate calls Stop once all events have fired and the timer has passed stopTime or a
 * positive maximumPlayTime. Stop ends the actors' skill animation and runs the end callbacks only
 * when embedLevel is 0.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class TFatalSkillObject
{
	public int fatalSkillId;

	public bool isPaused;

	public bool isStopped;

	public bool isLoop;

	public bool isPreview;

	/// <summary>
	/// Copy of the data's event array whose entries get their target info filled in; eventList
	/// holds the same entries in play order.
	/// </summary>
	private TFatalSkillEvent[] eventAy;

	public float currentTimer;

	/// <summary>
	/// Only ever raised here, never reset, so it keeps a value from any earlier initialization.
	/// </summary>
	private float stopTime;

	public float PredictTime
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get
		{
			return stopTime;
		}
	}

	private List<TFatalSkillEvent> eventList;

	/// <summary>
	/// Count of events already dispatched; since eventList is sorted, these are its first entries.
	/// </summary>
	private int currentEvnetPos;

	// The skill's actors (the caster first) and the models on the twelve stands.
	public MecanimController[] mecaControllers = new MecanimController[12];

	public MecanimController[] mecaControllersByStand = new MecanimController[12];

	public byte index;

	public Action<byte> endAction;

	public Action endAction2;

	public byte primaryTarget;

	public ESkillAnimation animationType;

	public int embedLevel;

	public float maximumPlayTime;

	public int targetStandIdx;

	private bool justJumped;

	public bool needDash;

	public bool isFatal;

	public Vector3 startPos;

	public Vector3 movePos;

	public int targetDepth;

	public TWeaponEffectData weaponEffectData;

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Initialize(TFatalSkillData iData, ESkillAnimation iType, TWeaponEffectData weaponEffect, TSkillEffInfo[] iInfoAy = null)
	{
		fatalSkillId = iData.fatalSkillId;
		animationType = iType;
		isLoop = iData.loop;
		eventAy = new TFatalSkillEvent[iData.eventAy.Length];
		Array.Copy(iData.eventAy, eventAy, iData.eventAy.Length);
		currentTimer = 0f;
		currentEvnetPos = 0;
		isStopped = true;
		eventList = new List<TFatalSkillEvent>();
		for (int i = 0; i < eventAy.Length; i++)
		{
			int skillId = eventAy[i].skillID;
			int infoIdx = -1;
			if (iInfoAy != null)
			{
				for (int j = 0; j < iInfoAy.Length; j++)
				{
					// Takes the first info whose skillID equals the event's; an event with skillID
					// 0 never matches here, unlike in InitializeForPreview.
					if (skillId != 0 && (int)iInfoAy[j].skillID == skillId)
					{
						infoIdx = j;
						break;
					}
				}
				if (infoIdx != -1)
				{
					eventAy[i].effectTargetInfo.skillID = iInfoAy[infoIdx].skillID;
					// The event gets a fresh list filled element by element from the info's
					// targets, replacing any list it had.
					eventAy[i].effectTargetInfo.target = new List<ObscuredByte>();
					for (int k = 0; k < iInfoAy[infoIdx].target.Count; k++)
					{
						eventAy[i].effectTargetInfo.target.Add(iInfoAy[infoIdx].target[k]);
					}
				}
			}
			eventList.Add(eventAy[i]);
			UpdateStopTime(eventAy[i]);
		}
		// Sorted after all adds, so dispatch follows startTime and then eventId.
		eventList.Sort(SortByTime);
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void InitializeForPreview(TFatalSkillData iData, ESkillAnimation iType, TSkillEffInfo[] iInfoAy = null)
	{
		isPreview = true;
		fatalSkillId = iData.fatalSkillId;
		animationType = iType;
		isLoop = iData.loop;
		eventAy = new TFatalSkillEvent[iData.eventAy.Length];
		Array.Copy(iData.eventAy, eventAy, iData.eventAy.Length);
		currentTimer = 0f;
		currentEvnetPos = 0;
		isStopped = true;
		eventList = new List<TFatalSkillEvent>();
		for (int i = 0; i < eventAy.Length; i++)
		{
			int skillId = eventAy[i].skillID;
			int infoIdx = -1;
			if (iInfoAy != null)
			{
				for (int j = 0; j < iInfoAy.Length; j++)
				{
					// No skillID 0 check, so an event with skillID 0 takes an info whose skillID
					// is 0.
					if ((int)iInfoAy[j].skillID == skillId)
					{
						infoIdx = j;
						break;
					}
				}
				if (infoIdx != -1)
				{
					eventAy[i].effectTargetInfo.skillID = iInfoAy[infoIdx].skillID;
					eventAy[i].effectTargetInfo.target = new List<ObscuredByte>();
					for (int k = 0; k < iInfoAy[infoIdx].target.Count; k++)
					{
						eventAy[i].effectTargetInfo.target.Add(iInfoAy[infoIdx].target[k]);
					}
				}
			}
			eventList.Add(eventAy[i]);
			UpdateStopTime(eventAy[i]);
		}
		eventList.Sort(SortByTime);
	}

	/// <summary>
	/// For stop time, these event types count only their start and their timeSpan is ignored.
	/// </summary>
	private static bool IsInstantEvent(int eventType)
	{
		return eventType == 2 || eventType == 6 || eventType == 17 || eventType == 18 || eventType == 19;
	}

	/// <summary>
	/// Raises stopTime to this event's end: the start alone for instant types, start plus timeSpan
	/// otherwise. Example: start 1.0 and span 0.5 give 1.5, unless stopTime is already later.
	/// </summary>
	private void UpdateStopTime(TFatalSkillEvent iEvent)
	{
		if (IsInstantEvent(iEvent.eventType))
		{
			if (iEvent.startTime > stopTime)
			{
				stopTime = iEvent.startTime;
			}
		}
		else if (iEvent.startTime + iEvent.timeSpan > stopTime)
		{
			stopTime = iEvent.startTime + iEvent.timeSpan;
		}
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Reset()
	{
		// Rewinds playback so every event fires again; stopTime and isStopped are left as they
		// are.
		currentTimer = 0f;
		currentEvnetPos = 0;
	}

	/// <summary>
	/// Orders by startTime, then eventId, and returns 0 only when both are equal; List.Sort may
	/// leave such a pair in either order.
	/// </summary>
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public int SortByTime(TFatalSkillEvent iEvent1, TFatalSkillEvent iEvent2)
	{
		if (iEvent1.startTime < iEvent2.startTime)
		{
			return -1;
		}
		if (iEvent1.startTime > iEvent2.startTime)
		{
			return 1;
		}
		if (iEvent1.eventId < iEvent2.eventId)
		{
			return -1;
		}
		if (iEvent1.eventId > iEvent2.eventId)
		{
			return 1;
		}
		return 0;
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Update()
	{
		// Without a caster the sequence is marked stopped and time does not advance.
		if (mecaControllers[0] == null)
		{
			isStopped = true;
			return;
		}
		currentTimer += Time.deltaTime;
		// Future events use continue rather than break; since the list is sorted, once one is
		// still in the future all later ones are too.
		for (int i = currentEvnetPos; i < eventList.Count; i++)
		{
			TFatalSkillEvent tFatalSkillEvent = eventList[i];
			if (tFatalSkillEvent.startTime > currentTimer)
			{
				continue;
			}
			// The caster's depth is reset just before the first event in the list is handled,
			// which happens only when playback starts from position 0.
			if (i == 0)
			{
				mecaControllers[0].ResetAllDepth();
			}
			currentEvnetPos++;
			ProcessEventComand(eventList[i]);
			// stopTime is extended from the actual dispatch time, not the scheduled start.
			// Example: an event with span 1.5, scheduled at 2.0 but dispatched at 2.03, makes
			// stopTime at least 3.53.
			if (IsInstantEvent(eventList[i].eventType))
			{
				if (currentTimer > stopTime)
				{
					stopTime = currentTimer;
				}
			}
			else if (currentTimer + eventList[i].timeSpan > stopTime)
			{
				stopTime = currentTimer + eventList[i].timeSpan;
			}
			if (justJumped)
			{
				justJumped = false;
				// After a jump the scan restarts at the new currentEvnetPos; the loop's i++ then
				// lands on it.
				i = currentEvnetPos - 1;
			}
		}
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void LateUpdate()
	{
		// Nothing stops while events remain undispatched, so maximumPlayTime cannot end playback
		// before the last event fires.
		if (currentEvnetPos < eventList.Count)
		{
			return;
		}
		// A maximumPlayTime of 0 or less disables that limit.
		if (currentTimer > stopTime || (currentTimer > maximumPlayTime && maximumPlayTime > 0f))
		{
			Stop();
		}
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Stop(bool doEndAction = true)
	{
		// A nonzero embedLevel skips the animation end notices and the callbacks and only marks
		// the object stopped.
		if (embedLevel == 0)
		{
			for (int num = 0; num < mecaControllers.Length; num++)
			{
				if (mecaControllers[num] != null)
				{
					SkillAnimationData skillAnimationData = new SkillAnimationData(true);
					skillAnimationData.mAnimationType = animationType;
					// These animation types end in loop mode; every other type ends as a single
					// play.
					if (animationType == ESkillAnimation.Idle || animationType == ESkillAnimation.Ready || animationType == ESkillAnimation.Walk || animationType == ESkillAnimation.Weak || animationType == ESkillAnimation.BattleIdle || animationType == ESkillAnimation.Explode)
					{
						skillAnimationData.mWrapMode = WrapMode.Loop;
					}
					else
					{
						skillAnimationData.mWrapMode = WrapMode.Once;
					}
					mecaControllers[num].OnSkillAnimationEndEvent(skillAnimationData);
				}
			}
			// With false, the actors are still notified but neither callback runs.
			if (doEndAction)
			{
				if (endAction != null)
				{
					endAction(index);
				}
				if (endAction2 != null)
				{
					endAction2();
				}
			}
		}
		isStopped = true;
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void ProcessEventComand(TFatalSkillEvent iEvent)
	{
		int eventType = iEvent.eventType;
		// Maps the numeric eventType to its handler; 12, 16 and any other unlisted value do
		// nothing, though the event still counts as dispatched.
		switch (eventType)
		{
		case 1:
			DoSkillAnimation(iEvent);
			break;
		case 2:
			DoPlayEffect(iEvent);
			break;
		case 3:
			DoMoveTo(iEvent);
			break;
		case 4:
			DoAction(iEvent);
			break;
		case 5:
			DoMoveAnimation(iEvent);
			break;
		case 6:
			DoPlaySound(iEvent);
			break;
		case 7:
			DoDisplayChar(iEvent);
			break;
		case 8:
			DoFaceExpression(iEvent);
			break;
		case 9:
			DoCameraShake(iEvent);
			break;
		case 10:
			DoDisplayWeapon(iEvent);
			break;
		case 11:
			DoCameraMove(iEvent);
			break;
		case 13:
			DoFacing(iEvent);
			break;
		case 14:
			DoConditionTimeJump(iEvent);
			break;
		case 15:
			DoDisplayShadow(iEvent);
			break;
		case 17:
			DoWeaponProjectile(iEvent);
			break;
		case 18:
			DoWeaponDepth(iEvent);
			break;
		case 19:
			DoPartsDepth(iEvent);
			break;
		}
	}
}
