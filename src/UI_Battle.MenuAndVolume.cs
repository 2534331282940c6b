/*
 * Runs the battle command menu. Opening it fills four labels from BattleSys: the win-condition
 * text, the current wave, the max wave and the total turn count. The settings panel loads its BGM
 * and SE sliders and ON/OFF labels from AudioSys, and slider changes are written back through
 * DoChangeVol and SetVol. The round-over panel opens only in one battle state. Confirming a
 * character swap packs ten slot states into bytes and passes them to BattleSys.charExchange.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

using Random = UnityEngine.Random;
public partial class UI_Battle : UISingleton<UI_Battle>
{
#region 지휘메뉴 오픈하는 용도
	/// <summary>
	/// Labels are refreshed only when opening. Each label is looked up by child name every time,
	/// and any lookup that returns null is skipped.
	/// </summary>
	void Info_Menu_OpenClose(bool Swi)
	{
		mMenuOpenSwi = Swi;
		GameObjectUtil.SetGobjActive(mMenu_Object, Swi);
		if (Swi)
		{
			UILabel lpUILabel;
			lpUILabel = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(mMenu_Object, "Menu_State"), "Menu_Target");
			UILabel lpUILabel2;
			lpUILabel2 = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(mMenu_Object, "Time_State"), "Time_Round");
			UILabel lpUILabel3;
			lpUILabel3 = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(mMenu_Object, "Menu_State"), "Temp_Round");
			UILabel lpUILabel4;
			lpUILabel4 = ComponentUtil.GetChildComponentByName<UILabel>(GameObjectUtil.FindChildGameObjectByName(mMenu_Object, "Time_State"), "Time_Turn");
			if (lpUILabel != null)
				lpUILabel.text = BattleSys.getWinKindStr();
			if (lpUILabel2 != null)
				lpUILabel2.text = BattleSys.nowWave.ToString();
			if (lpUILabel3 != null)
				lpUILabel3.text = BattleSys.maxWave.ToString();
			if (lpUILabel4 != null)
				lpUILabel4.text = BattleSys.totalTurnNum.ToString();
		}
	}
	#endregion

#region 지휘메뉴에서 창을 닫는 함수
	void Onclick_Menu_Close(GameObject AA)
	{
		Info_Menu_OpenClose(false);
	}
#endregion

#region 지휘메뉴에 있는 설정창을 연다
	void Info_OpenMenu1()
	{
		GameObjectUtil.SetGobjActive(mMenu1_Object, true);

		//BGM초기값
		mMenu1_BGMSlider.GetComponent<UISlider>().value = MonoSingleton<AudioSys>.Inst.BGMVol;

		//SE초기값
		mMenu1_SESlider.GetComponent<UISlider>().value = MonoSingleton<AudioSys>.Inst.SEVol;

		// The label shows OFF only when the volume is exactly 0. Any nonzero value, for example
		// 0.01, shows ON.
		if (MonoSingleton<AudioSys>.Inst.BGMVol == 0)
		{
			mMenu1_BGMSwitch.GetComponentInChildren<UILabel>().text = "OFF";
		}
		else
		{
			mMenu1_BGMSwitch.GetComponentInChildren<UILabel>().text = "ON";
		}

		if (MonoSingleton<AudioSys>.Inst.SEVol == 0)
		{
			mMenu1_SESwitch.GetComponentInChildren<UILabel>().text = "OFF";
		}
		else
		{
			mMenu1_SESwitch.GetComponentInChildren<UILabel>().text = "ON";
		}
	}
#endregion

#region 사운드 함수
	/// <summary>
	/// 사운드toggle
	/// </summary>
	IEnumerator DoChangeVol(GameObject AA)
	{
		float tempvolSize = AA.transform.GetComponent<UISlider>().value;
		bool tempBool;
		// Only a slider object named exactly "Sound_BGM" changes BGM. A slider with any other name
		// changes SE.
		if (AA.name == "Sound_BGM")
		{
			tempBool = true;
		}
		else
		{
			tempBool = false;
		}
		SetVol(tempvolSize, tempBool);
		// The volume is already applied before this wait, so the delay only holds the coroutine
		// open.
		yield return new WaitForSeconds(0.1f);
	}
	/// <summary>
	/// ChangeKind true selects BGM and false selects SE. The label is set from the value read back
	/// out of AudioSys after assignment.
	/// </summary>
	void SetVol(float VolSize, bool ChangeKind)
	{
		if (ChangeKind)
		{
			MonoSingleton<AudioSys>.Inst.BGMVol = VolSize;
			if (MonoSingleton<AudioSys>.Inst.BGMVol == 0)
			{
				mMenu1_BGMSwitch.GetComponentInChildren<UILabel>().text = "OFF";
			}
			else
			{
				mMenu1_BGMSwitch.GetComponentInChildren<UILabel>().text = "ON";
			}
		}
		else
		{
			MonoSingleton<AudioSys>.Inst.SEVol = VolSize;
			if (MonoSingleton<AudioSys>.Inst.SEVol == 0)
			{
				mMenu1_SESwitch.GetComponentInChildren<UILabel>().text = "OFF";
			}
			else
			{
				mMenu1_SESwitch.GetComponentInChildren<UILabel>().text = "ON";
			}
		}
	}
#endregion

#region 지휘창에 있는 라운드종료창을 연다
	void Info_OpenOverRound()
	{
		// In any other battle state the call does nothing.
		if (BattleState == BattleControlState.Rire_Time)
		{
			GameObjectUtil.SetGobjActive(mInfo_OverRound, true);
		}
	}
#endregion

#region 전위로 캐릭터를 보냄
	void Change_SureOnClick(GameObject AA)
	{
		// The array has a fixed length of 10, so mChange_BattleData_Battle needs at least ten
		// entries. Each MainState is narrowed to a byte.
		byte[] MatchState = new byte[10];

		for (int i = 0; i < MatchState.Length; i++)
		{
			MatchState[i] = (byte)mChange_BattleData_Battle[i].MainState;
		}

		BattleSys.charExchange(MatchState);
		GameObjectUtil.SetGobjActive(mInfo_Change, false);

		// After the swap is sent, novice players get a tutorial step check.
		if (GData.mIsNovice)
		{
			UI_NoviceTeaching.CheckNovice(205, 20505502);
		}
	}
	void Change_CloseOnClick(GameObject Object)
	{
		GameObjectUtil.SetGobjActive(mInfo_Change, false);
	}
	bool Change_CheckBox(GameObject A, GameObject B)
	{
		// Returns true whatever the two objects are.
		return true;
	}
#endregion
}
