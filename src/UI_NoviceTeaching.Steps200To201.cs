/*
 * Runs the first part of the novice tutorial as a chain of guarded step handlers that share the
 * static mCurrentStep counter and mCurrentData. Each handler acts only when the counter holds the
 * value its predecessor wrote, then writes the next value, so a call that arrives out of order or
 * twice does nothing. A handler either calls StartDataStep to show the next tutorial data step,
 * often after storing a follow-up handler in mNextStepFunction, or turns on mMaskBlock and calls
 * HideAll while it waits for outside events such as the server reply or battle progress. The
 * first-battle handlers use counter values 201005 to 201011 and do not check mCurrentData.id.
 */
using UnityEngine;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
	public void Step200_002(params object[] objList)
	{
		// 102 is the only value Step200_003 accepts, so the flow cannot move on until this method
		// has run.
		UI_NoviceTeaching.mCurrentStep = 102;
		SendNoviceFlag(1, byte.MaxValue);
		CoroutineManager.StartCoroutineEx(MonoSingleton<UI_AvgMode>.Inst.PlayAvg(101, EAvgType.Normal, false), false);
	}

	public void Step200_003(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 102)
		{
			return;
		}
		// Resetting to 0 meets the guard of Step201_000, which is called directly and proceeds
		// only when the counter is 0 and mCurrentData.id is 201.
		UI_NoviceTeaching.mCurrentStep = 0;
		SetData(GData.mNoviceTeachData[201]);
		this.Step201_000(new object[0]);
	}

	public void Step201_000(params object[] objList)
	{
		// Moves the counter to 1, the value Step201_001 expects, then starts the loading effect
		// and requests stage 1 with battle team 0.
		if (UI_NoviceTeaching.mCurrentStep == 0 && UI_NoviceTeaching.mCurrentData.id == 201)
		{
			UI_NoviceTeaching.mCurrentStep = 1;
			QuickLoadingEff.LoadingStart();
			UI_ExploreSetting.mGotoStage = 1;
			GData.mRoleData.BattleTeamUse = 0;
			// A new player's story stage is the first (no message of the server sets it), so
			// GetStageState finds stage 1 when the 7/6 reply enters it.
			GData.mNowStoryStageID = 1;
			// BattleTeamUse was just set to 0, so the byte sent here is 1.
			byte value = (byte)(GData.mRoleData.BattleTeamUse + 1);
			// The request carries, in order, an int 1, a uint 0 and that byte; it is sent as
			// message 7/6, and the same packet is handed to StartWaitServer with 7/6.
			PacketData packetData = new PacketData();
			packetData.Push<int>(1, false);
			packetData.Push<uint>(0U, false);
			packetData.Push<byte>(value, false);
			packetData.SendMsg(7, 6, false);
			GData.mSODSocket.StartWaitServer(7, 6, packetData, null);
		}
	}

	private void Step201_001(params object[] objList)
	{
		// Steps 1 and 2 each show a data step and chain the next handler through
		// mNextStepFunction.
		if (UI_NoviceTeaching.mCurrentStep != 1 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 2;
		UI_NoviceTeaching.mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step201_002);
		this.StartDataStep();
	}

	private void Step201_002(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 2 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 3;
		UI_NoviceTeaching.mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step201_003);
		this.StartDataStep();
	}

	private void Step201_003(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 3 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 4;
		// Clearing mNextStepFunction chains nothing to the step shown now, so the flow stays at 4
		// until Step201_004 is called.
		UI_NoviceTeaching.mNextStepFunction = null;
		this.StartDataStep();
	}

	private void Step201_004(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 4 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		// Jumps to 201005, the only value StepFirstBattle_005 accepts; the mask stays on and the
		// panels stay hidden until that handler runs.
		UI_NoviceTeaching.mCurrentStep = 201005;
		GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
		this.HideAll();
	}

	private void StepFirstBattle_005(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 201005)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 201006;
		GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, false);
		// The battle stays paused while this data step is shown and is resumed by
		// StepFirstBattle_006.
		BattleSys.pauseOn();
		this.StartDataStep();
	}

	private void StepFirstBattle_006(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 201006)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 201007;
		GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
		BattleSys.pauseOff();
		this.HideAll();
	}

	private void StepFirstBattle_007(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 201007)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 201008;
		// objList[0] must be a boxed float; an empty list or another boxed type throws before the
		// coroutine starts, and the counter is already 201008 by then.
		CoroutineManager.StartCoroutineEx(this.Step803_000((float)objList[0]), false);
	}

	private void StepFirstBattle_008(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 201008)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 201009;
		GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
		BattleSys.pauseOff();
		this.HideAll();
	}

	private void StepFirstBattle_009(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 201009)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 201010;
		GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, false);
		// mNextStepFunction is assigned only after StartDataStep has returned.
		this.StartDataStep();
		UI_NoviceTeaching.mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.StepFirstBattle_010);
	}

	private void StepFirstBattle_010(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep == 201010)
		{
			UI_NoviceTeaching.mCurrentStep = 201011;
			this.HideAll();
		}
	}

	private void Step201_005(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 201011 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		// Returns from the battle range to the small step numbers; this is reached only after
		// StepFirstBattle_010 has set 201011.
		UI_NoviceTeaching.mCurrentStep = 6;
		UI_NoviceTeaching.mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step201_006);
		GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, false);
		this.StartDataStep();
	}

	public void Step201_006(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 6 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 7;
		this.StartDataStep();
		GameObjectUtil.SetGobjActive(this.mArrowDefRoot, true);
	}

	public void Step201_007(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 7 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 8;
		GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
		this.HideAll();
	}

	public void Step201_008(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 8 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		// This handler only advances the counter; Step201_009 then sets it to 11, so no handler
		// here waits on 10.
		UI_NoviceTeaching.mCurrentStep = 9;
	}

	public void Step201_009(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 9 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		UI_NoviceTeaching.mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step201_011);
		GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, false);
		UI_NoviceTeaching.mCurrentStep = 11;
		this.StartDataStep();
	}

	public void Step201_011(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep == 11 && UI_NoviceTeaching.mCurrentData.id == 201)
		{
			UI_NoviceTeaching.mCurrentStep = 12;
			UI_NoviceTeaching.mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step201_012);
			this.StartDataStep();
		}
	}

	public void Step201_012(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep == 12 && UI_NoviceTeaching.mCurrentData.id == 201)
		{
			UI_NoviceTeaching.mCurrentStep = 13;
			UI_NoviceTeaching.mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step201_013);
			this.StartDataStep();
		}
	}

	public void Step201_013(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep == 13 && UI_NoviceTeaching.mCurrentData.id == 201)
		{
			UI_NoviceTeaching.mCurrentStep = 14;
			this.StartDataStep();
		}
	}

	private void Step201_014(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 14 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 15;
		this.StartDataStep();
	}

	private void Step201_015(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 15 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 16;
		this.StartDataStep();
	}

	public void Step201_016(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 16 || UI_NoviceTeaching.mCurrentData.id != 201)
		{
			return;
		}
		// 161 and 162 are sub-steps between 16 and 17, handled by Step201_0161 and Step201_0162.
		UI_NoviceTeaching.mCurrentStep = 161;
		this.StartDataStep();
	}

	public void Step201_0161(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep == 161 && UI_NoviceTeaching.mCurrentData.id == 201)
		{
			// Nothing is chained after this step; the mask stays on until Step201_0162 turns it
			// off.
			UI_NoviceTeaching.mNextStepFunction = null;
			UI_NoviceTeaching.mCurrentStep = 162;
			GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, true);
			this.HideAll();
		}
	}

	private void Step201_0162(params object[] objList)
	{
		// Unlike most handlers for data 201, this one does not check mCurrentData.id.
		if (UI_NoviceTeaching.mCurrentStep != 162)
		{
			return;
		}
		UI_NoviceTeaching.mCurrentStep = 17;
		GameObjectUtil.SetGobjActive(this.mMaskBlock.gameObject, false);
		UI_NoviceTeaching.mNextStepFunction = new UI_NoviceTeaching.StepFunction(this.Step201_017);
		this.StartDataStep();
	}

	private void Step201_0163(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep != 163)
		{
			return;
		}
	}

	public void Step201_017(params object[] objList)
	{
		if (UI_NoviceTeaching.mCurrentStep == 17 && UI_NoviceTeaching.mCurrentData.id == 201)
		{
			UI_NoviceTeaching.mCurrentStep = 18;
			this.StartDataStep();
			GameObjectUtil.SetGobjActive(this.mArrowFatalRoot, true);
		}
	}
}
