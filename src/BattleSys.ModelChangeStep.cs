/*
 * Coroutine that swaps character models in two waves, waiting for isChangeModel to clear after
 * each, then runs checkAllMask and restores touch input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour
{
	private static IEnumerator modelChangeStep(List<byte> changeModelList, TCharacter_BattleData[] oldBattleTeam)
	{
		// Re-entry guard: a call made while a change is running ends at once and leaves the flag
		// set.
		if (BattleSys.mIsChangeModelPhase == true)
		{
			yield break;
		}
		BattleSys.mIsChangeModelPhase = true;
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(false);
		for (int i = 0; i < changeModelList.Count; i++)
		{
			// The boolean tells step one whether the slot's old occupant still had HP.
			CoroutineManager.StartCoroutineEx(modelChangeStep1(changeModelList[i], (int)oldBattleTeam[changeModelList[i]].Hp_Now > 0), false);
		}
		do
		{
			yield return null;
		}
		while (isChangeModel());

		for (int i = 0; i < changeModelList.Count; i++)
		{
			if ((int)BattleSys.BattleTeam[changeModelList[i]].Index > -1)
			{
				modelChangeStep2(changeModelList[i], (ushort)BattleSys.BattleTeam[changeModelList[i]].CardId, (ushort)BattleSys.BattleTeam[changeModelList[i]].weaponID, GFunction.ObscuredByteAryToByteAry(BattleSys.BattleTeam[changeModelList[i]].AtkOrder));
			}
			else
			{
				// A negative Index marks an empty slot, so step two gets zero ids and no attack
				// order.
				modelChangeStep2(changeModelList[i], 0, 0, null);
			}
		}
		do
		{
			yield return null;
		}
		while (isChangeModel());

		checkAllMask();
		MonoSingleton<UI_Battle>.Inst.UIport_CloseTouch(true);
		BattleSys.mIsChangeModelPhase = false;
	}
}
