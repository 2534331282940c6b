/*
 * Drives a tutorial sequence as a step machine over the shared fields mCurrentData and
 * mCurrentStep, covering data ids 210, 211 and 214. Each handler acts only when both the data id
 * and the step code match its own. It then advances the step, toggles the input mask, hides the
 * panels and usually starts the data's next step display. Step codes are 1000, plus 100 for each
 * id above 210, plus the sub-step, so Step211_004 expects 1100 + 4 = 1104 and Step214_003 expects
 * 1400 + 3 = 1403. Handlers that set mNextStepFunction name the handler that follows; id 210 hands
 * over to 211, and 211 ends by closing the UI.
 */
using DG.Tweening;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_NoviceTeaching : UISingleton<UI_NoviceTeaching>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step210_011(params object[] objList)
	{
		// The double guard makes a call that arrives out of order, or while another data id is
		// loaded, do nothing.
		if (mCurrentData.id == 210 && mCurrentStep == 1011)
		{
			mCurrentStep = 1012;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
			StartDataStep();
			mNextStepFunction = Step210_012;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step210_012(params object[] objList)
	{
		if (mCurrentData.id == 210 && mCurrentStep == 1012)
		{
			// Switches to data 211 and sets step 1104 before calling Step211_004 directly, so that
			// handler's guard passes at once and Step211_000 through Step211_003 are skipped on
			// this route.
			SetData(GData.mNoviceTeachData[211]);
			mCurrentStep = 1104;
			mCurrentSubStep = 1;
			Step211_004();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_000(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1100)
		{
			mCurrentStep = 1101;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_001(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1101)
		{
			mCurrentStep = 1102;
			// Every handler in this file that turns mMaskBlock on also skips StartDataStep, so no
			// new step display starts while the mask is shown.
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_002(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1102)
		{
			mCurrentStep = 1103;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
			HideAll();
			// CenterOnLeftMenu0_3 runs only when the home UI exists and is visible; otherwise the
			// step still advances and starts.
			if (UISingleton<UI_Home>.ExistAndVisible)
			{
				MonoSingleton<UI_Home>.Inst.CenterOnLeftMenu0_3();
			}
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_003(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1103)
		{
			mCurrentStep = 1104;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_004(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1104)
		{
			mCurrentStep = 1105;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_005(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1105)
		{
			mCurrentStep = 1106;
			HideAll();
			StartDataStep();
			// Records Step211_006 as the next handler; its guard expects the 1106 set just above.
			mNextStepFunction = Step211_006;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_006(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1106)
		{
			mCurrentStep = 1107;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_007(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1107)
		{
			mCurrentStep = 1108;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_008(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1108)
		{
			mCurrentStep = 1109;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_009(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1109)
		{
			mCurrentStep = 1110;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_010(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1110)
		{
			mCurrentStep = 1111;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_011(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1111)
		{
			mCurrentStep = 1112;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
			HideAll();
			StartDataStep();
			mNextStepFunction = Step211_012;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_012(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1112)
		{
			mCurrentStep = 1113;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_013(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1113)
		{
			mCurrentStep = 1114;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_014(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1114)
		{
			mCurrentStep = 1115;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_015(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1115)
		{
			// Sets novice flag index 8 and advances to 1116 with no mask, hide or StartDataStep
			// call; Step211_016 then hides the mask and starts the last display.
			GFunction.SetNoviceFlagAtIdx(8, true);
			mCurrentStep = 1116;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_016(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1116)
		{
			mCurrentStep = 1117;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, false);
			StartDataStep();
			mNextStepFunction = Step211_017;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step211_017(params object[] objList)
	{
		if (mCurrentData.id == 211 && mCurrentStep == 1117)
		{
			// With the step reset to 0, no handler here can match again, since every guard expects
			// a code of 1011 or more.
			mCurrentData = default(TNoviceTeachData);
			mCurrentStep = 0;
			// Clears the first-time flag before the tutorial UI is closed and destroyed.
			GData.mIsInFirstTime = false;
			UISingleton<UI_NoviceTeaching>.CloseAndDestroy();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_000(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1400)
		{
			// Jumps from 1400 straight to 1403, bypassing Step214_001 and Step214_002, and names
			// Step214_003 as the next handler, whose guard then matches.
			mCurrentStep = 1403;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step214_003;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_001(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1401)
		{
			mCurrentStep = 1402;
			HideAll();
			StartDataStep();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_002(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1402)
		{
			mCurrentStep = 1403;
			GameObjectUtil.SetGobjActive(mMaskBlock.gameObject, true);
			HideAll();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_003(params object[] objList)
	{
		// Entered after Step214_000 or Step214_002, since both leave the step at 1403.
		if (mCurrentData.id == 214 && mCurrentStep == 1403)
		{
			mCurrentStep = 1404;
			HideAll();
			StartDataStep();
			mNextStepFunction = Step214_004;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Step214_004(params object[] objList)
	{
		if (mCurrentData.id == 214 && mCurrentStep == 1404)
		{
			// No handler in this file expects 1405 and none is named as next, so the id 214
			// sequence stops advancing here.
			mCurrentStep = 1405;
			HideAll();
			StartDataStep();
		}
	}
}
