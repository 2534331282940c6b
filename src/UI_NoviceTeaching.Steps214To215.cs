/*
 * Advances the novice tutorial through the steps of teaching entries 214 and 215, with one handler
 * per step. Each handler acts only when both mCurrentData.id and mCurrentStep match its own pair,
 * so a call that arrives out of order, or for another entry, changes nothing. On a match, the
 * handler writes the next step number and calls HideAll. It usually runs StartDataStep for the new
 * step, and sometimes stores the following handler in mNextStepFunction. Some steps switch
 * mMaskBlock on or off, and Step214_020 ends entry 214 by clearing the shared state and closing
 * the singleton.
 */
using System.Runtime.CompilerServices;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_005(params object[] objList)
	{
		// For example, a call arriving while mCurrentStep is 1406 fails this check and does
		// nothing, because only Step214_006 accepts that value.
		if (mCurrentData.id == 214 && mCurrentStep == 1405)
		{
			mCurrentStep = 1406;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_006(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1406)
		{
			mCurrentStep = 1407;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_007(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1407)
		{
			mCurrentStep = 1408;
			HideAll();
			StartDataStep();
			// This is stored after StartDataStep, so it replaces whatever mNextStepFunction holds
			// at that point. Step214_008 and Step214_009 chain the same way, while Step214_010
			// stores no successor.
			mNextStepFunction = Step214_008;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_008(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1408)
		{
			mCurrentStep = 1409;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step214_009;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_009(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1409)
		{
			mCurrentStep = 1410;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step214_010;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_010(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1410)
		{
			mCurrentStep = 1411;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_011(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1411)
		{
			// 141101 is a sub-step between 1411 and 1412 that only Step214_011_1 accepts. Neither
			// this handler nor that one calls StartDataStep.
			mCurrentStep = 141101;
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_011_1(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 141101)
		{
			mCurrentStep = 1412;
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_012(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1412)
		{
			mCurrentStep = 1413;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_013(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1413)
		{
			mCurrentStep = 1414;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_014(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1414)
		{
			// Sets flag index 10 through GFunction once entry 214 reaches step 1414, and no
			// handler here clears it.
			GFunction.SetNoviceFlagAtIdx(10, true);
			mCurrentStep = 1415;
			// The mask turned on here stays active until Step214_015 switches it off.
			GameObjectUtil.SetGobjActive(((UnityEngine.Component)mMaskBlock).gameObject, true);
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_015(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1415)
		{
			// The step goes from 1415 straight to 1418, so the next guard that matches is the one
			// in Step214_018.
			mCurrentStep = 1418;
			GameObjectUtil.SetGobjActive(((UnityEngine.Component)mMaskBlock).gameObject, false);
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_016(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1416)
		{
			mCurrentStep = 1417;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_017(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1417)
		{
			mCurrentStep = 1418;
			// Step214_018 deactivates this mask when it leaves step 1418.
			GameObjectUtil.SetGobjActive(((UnityEngine.Component)mMaskBlock).gameObject, true);
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_018(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1418)
		{
			mCurrentStep = 1419;
			// Both paths into 1418 end with the mask off once this step moves on to 1419.
			GameObjectUtil.SetGobjActive(((UnityEngine.Component)mMaskBlock).gameObject, false);
			HideAll();
			StartDataStep();
			mNextStepFunction = Step214_019;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_019(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1419)
		{
			mCurrentStep = 1420;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step214_020;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_020(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1420)
		{
			GameObjectUtil.SetGobjActive(((UnityEngine.Component)mMaskBlock).gameObject, true);
			// Clears the current entry and resets the step to 0 before closing, so the step chain
			// of entry 214 stops here and none of its step values can match again.
			mCurrentData = default(TNoviceTeachData);
			mCurrentStep = 0;
			// The first-time flag is cleared only at this final step, not at any earlier point in
			// entry 214.
			GData.mIsInFirstTime = false;
			// Closing and destroying the singleton comes last, after the shared state has been
			// reset.
			UISingleton<UI_NoviceTeaching>.CloseAndDestroy();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step215_000(params object[] objList)
	{
		if (mCurrentData.id == 215 && mCurrentStep == 1500)
		{
			// Entry 215 starts at step 1500. Handlers 000 to 002 and 005 to 007 each store their
			// successor, while 003 and 004 store none.
			mCurrentStep = 1501;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step215_001;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step215_001(params object[] objList)
	{
		if (mCurrentData.id == 215 && mCurrentStep == 1501)
		{
			mCurrentStep = 1502;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step215_002;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step215_002(params object[] objList)
	{
		if (mCurrentData.id == 215 && mCurrentStep == 1502)
		{
			mCurrentStep = 1503;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step215_003;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step215_003(params object[] objList)
	{
		if (mCurrentData.id == 215 && mCurrentStep == 1503)
		{
			mCurrentStep = 1504;
			HideAll();
			// Unlike its neighbours, this step runs StartDataStep but leaves mNextStepFunction as
			// it is.
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step215_004(params object[] objList)
	{
		if (mCurrentData.id == 215 && mCurrentStep == 1504)
		{
			mCurrentStep = 1505;
			// As in Step214_014, this activates mMaskBlock and calls HideAll without
			// StartDataStep. Step215_005 moves on without switching the mask off.
			GameObjectUtil.SetGobjActive(((UnityEngine.Component)mMaskBlock).gameObject, true);
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step215_005(params object[] objList)
	{
		if (mCurrentData.id == 215 && mCurrentStep == 1505)
		{
			mCurrentStep = 1506;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step215_006;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step215_006(params object[] objList)
	{
		if (mCurrentData.id == 215 && mCurrentStep == 1506)
		{
			mCurrentStep = 1507;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step215_007;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step215_007(params object[] objList)
	{
		if (mCurrentData.id == 215 && mCurrentStep == 1507)
		{
			mCurrentStep = 1508;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step215_008;
		}
	}
}
