/*
 * Runs scripted skill-sequence objects frame by frame, each tied to a primary MecanimController
 * held in slot 0 of its controller array. New plays wait in a buffer and join the playing list at
 * the start of the next Update. Update advances the unpaused entries. LateUpdate runs their late
 * step and then removes every entry flagged as stopped, including entries whose primary controller
 * has become null. Stop, pause and resume all find their entries by that primary controller.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class FatalSkillSys : MonoSingleton<FatalSkillSys>
{
	public const int EVENT_TYPE_ANIMATION = 1;

	public const int EVENT_TYPE_EFFECT = 2;

	public const int EVENT_TYPE_MOVETO = 3;

	public const int EVENT_TYPE_ACTION = 4;

	public const int EVENT_TYPE_MOVEANIMATION = 5;

	public const int EVENT_TYPE_SOUND = 6;

	public const int EVENT_TYPE_DISPLAY = 7;

	public const int EVENT_TYPE_FACE = 8;

	public const int EVENT_TYPE_CAMERA_SHAKE = 9;

	public const int EVENT_TYPE_DISPLAY_WEAPON = 10;

	public const int EVENT_TYPE_CAMERA_MOVE = 11;

	public const int EVENT_TYPE_FACING = 13;

	public const int EVENT_TYPE_CONDITION_TIME_JUMP = 14;

	public const int EVENT_TYPE_DISPLAY_SHADOW = 15;

	public const int EVENT_SET_DEPTH = 16;

	public const int EVENT_TYPE_MOVE_WEAPON = 17;

	public const int EVENT_TYPE_SET_WEAPON_DEPTH = 18;

	public const int EVENT_TYPE_SET_PARTS_DEPTH = 19;

	public const string FATALSKILL_DATA_HEAD = "FATALSKILLDATA_";

	public const string FATALSKILL_DATA_PATH = "Resources\\BinaryData\\BattleData\\";

	public const string FATALSKILL_DATA_NAME = "FatalSkill.bytes";

	public const int RESERVED_ACTOR_NUM = 100;

	/// <summary>
	/// Objects queued by PlayFatalSkill wait here until the next Update moves them into
	/// mCurrentPlayingList.
	/// </summary>
	private List<TFatalSkillObject> mAddingBuffer;

	private List<TFatalSkillObject> mCurrentPlayingList;

	protected override void Init()
	{
		base.Init();
		Initialize();
	}

	public void Initialize()
	{
		mCurrentPlayingList = new List<TFatalSkillObject>();
		mAddingBuffer = new List<TFatalSkillObject>();
	}

	/// <summary>
	/// Stops animation on every non-null controller of the playing objects only, not the buffered
	/// ones, then clears both lists and destroys the singleton instance.
	/// </summary>
	public void Release()
	{
		for (int i = 0; i < mCurrentPlayingList.Count; i++)
		{
			for (int j = 0; j < mCurrentPlayingList[i].mecaControllers.Length; j++)
			{
				if (mCurrentPlayingList[i].mecaControllers[j] != null)
				{
					mCurrentPlayingList[i].mecaControllers[j].StopAnimation();
				}
			}
		}
		mAddingBuffer.Clear();
		mCurrentPlayingList.Clear();
		MonoSingleton<FatalSkillSys>.DestroyInst();
	}

	public void PlayFatalSkill(TFatalSkillObject iObject)
	{
		// Flags entries on the same primary controller whose embed level is at least this object's
		// level. For example, a new level-1 object leaves a playing level-0 object running, while
		// a new level-0 object stops both level-0 and level-1 entries.
		StopAllByMecanim(iObject.mecaControllers[0], iObject.embedLevel);
		iObject.isStopped = false;
		// Clearing isStopped and resetting before queuing lets a previously stopped object be
		// played again from its start.
		iObject.Reset();
		mAddingBuffer.Add(iObject);
	}

	private void Update()
	{
		// Moving the buffer first means an object queued during the last frame gets its first
		// Update now.
		for (int j = 0; j < mAddingBuffer.Count; j++)
		{
			mCurrentPlayingList.Add(mAddingBuffer[j]);
		}
		mAddingBuffer.Clear();
		for (int i = 0; i < mCurrentPlayingList.Count; i++)
		{
			// A destroyed Unity controller compares equal to null here, so its entry is flagged
			// and later removed in LateUpdate.
			if (mCurrentPlayingList[i].mecaControllers[0] == null)
			{
				mCurrentPlayingList[i].isStopped = true;
				continue;
			}
			if (mCurrentPlayingList[i].isStopped)
			{
				continue;
			}
			if (!mCurrentPlayingList[i].isPaused)
			{
				mCurrentPlayingList[i].Update();
			}
		}
	}

	private void LateUpdate()
	{
		for (int i = 0; i < mCurrentPlayingList.Count; i++)
		{
			if (!(mCurrentPlayingList[i].mecaControllers[0] == null))
			{
				if (!mCurrentPlayingList[i].isStopped)
				{
					if (!mCurrentPlayingList[i].isPaused)
					{
						mCurrentPlayingList[i].LateUpdate();
					}
					continue;
				}
			}
			mCurrentPlayingList[i].isStopped = true;
		}
		// Removal happens only here, so flagged entries stay in the list until the end of the
		// frame.
		mCurrentPlayingList.RemoveAll(IsStopped);
	}

	private bool IsStopped(TFatalSkillObject iObject)
	{
		return iObject.isStopped;
	}

	public void StopAllByMecanim(MecanimController iController, int iLevel)
	{
		for (int i = 0; i < mCurrentPlayingList.Count; i++)
		{
			if (mCurrentPlayingList[i].embedLevel < iLevel)
			{
				continue;
			}
			if (mCurrentPlayingList[i].mecaControllers[0] == iController)
			{
				mCurrentPlayingList[i].isStopped = true;
			}
		}
		// Flagged buffer entries still move to the playing list on the next Update, are skipped,
		// and then removed in LateUpdate.
		for (int j = 0; j < mAddingBuffer.Count; j++)
		{
			if (mAddingBuffer[j].embedLevel < iLevel)
			{
				continue;
			}
			if (mAddingBuffer[j].mecaControllers[0] == iController)
			{
				mAddingBuffer[j].isStopped = true;
			}
		}
	}

	/// <summary>
	/// Sets isPaused, which makes Update and LateUpdate skip the entry. It also pauses the
	/// secondary controllers from index 1 onward, but not the primary controller. Buffered objects
	/// are not affected.
	/// </summary>
	public void PuaseAllByMecanim(MecanimController iController)
	{
		for (int i = 0; i < mCurrentPlayingList.Count; i++)
		{
			if (!(mCurrentPlayingList[i].mecaControllers[0] == iController))
			{
				continue;
			}
			mCurrentPlayingList[i].isPaused = true;
			for (int j = 1; j < mCurrentPlayingList[i].mecaControllers.Length; j++)
			{
				if (mCurrentPlayingList[i].mecaControllers[j] != null)
				{
					mCurrentPlayingList[i].mecaControllers[j].Pause(true);
				}
			}
		}
	}

	public void ResumeAllByMecanim(MecanimController iController)
	{
		for (int i = 0; i < mCurrentPlayingList.Count; i++)
		{
			if (!(mCurrentPlayingList[i].mecaControllers[0] == iController))
			{
				continue;
			}
			mCurrentPlayingList[i].isPaused = false;
			for (int j = 1; j < mCurrentPlayingList[i].mecaControllers.Length; j++)
			{
				if (mCurrentPlayingList[i].mecaControllers[j] != null)
				{
					mCurrentPlayingList[i].mecaControllers[j].PauseOff(true);
				}
			}
		}
	}

	/// <summary>
	/// Gives the display label for an event type. Type 12 has a label but no constant, and any
	/// unlisted value falls to the default label.
	/// </summary>
	public static string EventTypeStr(int iType)
	{
		switch (iType)
		{
		case 0:
			return "停止";
		case 1:
			return "アニメ";
		case 2:
			return "エフェクト表示";
		case 3:
			return "移動";
		case 4:
			return "アクション";
		case 5:
			return "移動アニメ";
		case 6:
			return "サウンド";
		case 7:
			return "非表示";
		case 8:
			return "表情";
		case 9:
			return "カメラ振動";
		case 10:
			return "武器表示";
		case 11:
			return "カメラ移動";
		case 12:
			return "UI非表示";
		case 13:
			return "方向";
		case 14:
			return "武器合わせ";
		case 15:
			return "影非表示";
		case 16:
			return "深度設定";
		case 17:
			return "武器移動";
		case 18:
			return "武器深度";
		case 19:
			return "パーツ深度";
		default:
			return "エラー";
		}
	}

	public int GetObjectCount()
	{
		return mCurrentPlayingList.Count;
	}

	public int GetObjectCount2()
	{
		return mAddingBuffer.Count;
	}

	public static void SetupFatalObjControllerReference(TFatalSkillObject obj, MecanimController source)
	{
		obj.mecaControllers[0] = source;
		// Only a stand index from 0 to 11 gets a slot. A source outside that range is kept in slot
		// 0 alone.
		if (source.StandPosIdx >= 0 && source.StandPosIdx < 12)
		{
			obj.mecaControllersByStand[(int)source.StandPosIdx] = source;
		}
		if (!MonoSingleton<UI_Battle>.IsExist)
		{
			return;
		}
		// Fills each stand slot that has an entry in BattleSys.mMecaCtrlDic. This can overwrite
		// the slot just set from source.
		for (int i = 0; i < 12; i++)
		{
			if (BattleSys.mMecaCtrlDic.ContainsKey((ObscuredByte)System.Convert.ToByte(i)))
			{
				obj.mecaControllersByStand[i] = BattleSys.mMecaCtrlDic[(ObscuredByte)System.Convert.ToByte(i)];
			}
		}
	}
}
