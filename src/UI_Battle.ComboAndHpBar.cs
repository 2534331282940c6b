/*
 * Drives four parts of the battle HUD: a queue of short character talk popups shown one at a time,
 * the special-attack cut-in, the combo hit counter with its tiered display, and per-member HP
 * bars. Talk entries collect in SimpleAvgTalkSave; PrintSimpleAvg_Check shows the head entry, and
 * PrintSimpleAvg_Close drops it and shows the next. mComboCount grows with each
 * UIport_ComboControl call until UIport_ComboReStart zeroes it. HP bars are held in mEnemyHpS by
 * model index: keys below MAX_PEOPLE_NUM are own team slots, and higher keys are enemies mapped
 * through modelToTeamIdx.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Battle : UISingleton<UI_Battle>
{
	public void SwiObject(bool Swi, GameObject Object)
	{
		GameObjectUtil.SetGobjActive(Object, Swi);
	}
	/// <summary>
	/// Queues the line and shows it at once only when no other line is on screen.
	/// </summary>
	public void UIport_PrintSimpleAvg(int CardId, string Text)
	{
		UI_Battle.NoviceTutorialContent item = new UI_Battle.NoviceTutorialContent(true);
		item.CharHeadId = (ushort)CardId;
		item.ContentText = Text;
		this.SimpleAvgTalkSave.Add(item);
		this.PrintSimpleAvg_Check();
	}
	public void PrintSimpleAvg_Check()
	{
		// An active popup means a line is still showing, so the queue advances only through
		// PrintSimpleAvg_Close.
		if (this.mSimpleAvg_Object.activeSelf)
		{
			return;
		}
		if (this.SimpleAvgTalkSave.Count <= 0)
		{
			return;
		}
		GameObjectUtil.SetGobjActive(this.mSimpleAvg_Object, true);
		// Element 0 stays in the list while it is shown, which lets PrintSimpleAvg_Close remove
		// exactly the displayed entry.
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(this.mSimpleAvg_MainSprite, GFunction.GetCharHeadPicName(this.SimpleAvgTalkSave[0].CharHeadId)), false);
		this.mSimpleAvg_Text.SetText(this.SimpleAvgTalkSave[0].ContentText);
		// Display time is a fixed 1.5 s when the text is not running; otherwise it is Count / 3,
		// so a Count of 9 gives 3.
		if (!this.mSimpleAvg_Text.TextRun)
		{
			this.mSimpleAvgCloseTime = 1.5f;
		}
		else
		{
			this.mSimpleAvgCloseTime = this.mSimpleAvg_Text.Count / 3;
		}
	}
	public void PrintSimpleAvg_Close()
	{
		GameObjectUtil.SetGobjActive(this.mSimpleAvg_Object, false);
		// This guard keeps Close harmless on an empty queue, where it only hides the popup.
		if (this.SimpleAvgTalkSave.Count > 0)
		{
			this.SimpleAvgTalkSave.RemoveAt(0);
		}
		this.PrintSimpleAvg_Check();
	}
	public void UIport_PrintBigAttack(int MemberIndex, byte modeKind, byte fatalNum)
	{
		// Ends any earlier cut-in through PrintBigAttackFinish before the new one is set up.
		this.PrintBigAttackFinish();
		ushort cardId;
		// Indexes below MAX_PEOPLE_NUM are own team slots; higher ones are enemy model indexes
		// that are converted to an EnemyTeam index.
		if (MemberIndex < (int)BattleConst.MAX_PEOPLE_NUM)
		{
			cardId = BattleSys.BattleTeam[MemberIndex].CardId;
		}
		else
		{
			cardId = (ushort)BattleSys.EnemyTeam[(int)BattleSys.modelToTeamIdx((byte)MemberIndex)].CardId;
		}
		string bigAttackPicture = GFunction.GetBigAttackPicture(cardId);
		// fatalNum selects the cut-in variant in mBigAttack_Object, and two named particle
		// children of it supply the timings.
		ParticleSystem childComponentByName2 = ComponentUtil.GetChildComponentByName<ParticleSystem>(this.mBigAttack_Object[(int)fatalNum], X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16522));
		ParticleSystem childComponentByName = ComponentUtil.GetChildComponentByName<ParticleSystem>(this.mBigAttack_Object[(int)fatalNum], X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16534));
		// Lock time falls back to 0.7 s, and print time falls back to lock time, so a variant with
		// neither particle uses 0.7 s for both.
		this.mBigAttackLockTime = (childComponentByName2 != null) ? childComponentByName2.duration : 0.7f;
		this.mBigAttackPrintTime = ((childComponentByName != null) ? childComponentByName.duration : this.mBigAttackLockTime);
		UITexture componentByName = ComponentUtil.GetChildComponentByName<UITexture>(this.mBigAttack_Object[(int)fatalNum], X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15328));
		// The texture and every UITexture beneath it all receive the same character picture.
		UITexture[] componentsInChildren = componentByName.gameObject.GetComponentsInChildren<UITexture>();
		CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(componentByName, bigAttackPicture), false);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(componentsInChildren[i], bigAttackPicture), false);
		}
		GameObjectUtil.SetGobjActive(this.mBigAttackParent, true);
		GameObjectUtil.SetGobjActive(this.mBigAttack_Object[(int)fatalNum], true);
		MonoSingleton<AudioSys>.Inst.PlaySound(108);
		this.PrintBigArrack_Text(cardId);
	}
	private void PrintBigArrack_Text(ushort charId)
	{
		// Turning the object off and then on re-runs its enable-time behaviour for each new
		// cut-in.
		GameObjectUtil.SetGobjActive(this.mBigAttackText_Object, false);
		GameObjectUtil.SetGobjActive(this.mBigAttackText_Object, true);
		TBattleCharData battleCharData = GFunction.GetBattleCharData(charId);
		this.mBigAttack_BigAttackName.text = GFunction.GetSkillIntroNameStr((ushort)battleCharData.spSkillID.skillID);
		// Chain labels are hidden so that the fresh cut-in shows only the skill name.
		if (this.mBigAttack_ChainText1.gameObject.activeSelf)
		{
			GameObjectUtil.SetGobjActive(this.mBigAttack_ChainText1.gameObject, false);
		}
		if (this.mBigAttack_ChainText2.gameObject.activeSelf)
		{
			GameObjectUtil.SetGobjActive(this.mBigAttack_ChainText2.gameObject, false);
		}
	}
	public void UIport_ComboControl(int comboCount, int damageAdd)
	{
		// Adds to the running total, so callers pass the number of hits just gained rather than
		// the total.
		this.mComboCount += comboCount;
		this.mComboContinueCheck = true;
		this.mComboHitTime = 2.5f;
		GameObjectUtil.SetGobjActive(this.Info_Combo.rootObject, true);
		GameObjectUtil.SetGobjActive(this.Info_Combo.HitPanel.gameObject, true);
		// The previous fade is killed so that fade tweens on the panel do not stack.
		if (this.Info_Combo.TweenColor != null)
		{
			this.Info_Combo.TweenColor.Kill(false);
		}
		this.Info_Combo.TweenColor = DOTweentUtil.FadeAlpha(this.Info_Combo.HitPanel, 1f, 0f, 1.5f, Ease.InCirc, null);
		// When mRunCd is false, the fade is built but paused at full alpha.
		if (!this.mRunCd)
		{
			this.Info_Combo.HitPanel.alpha = 1f;
			this.Info_Combo.TweenColor.Pause<Tweener>();
		}
		// Below COMBO_BURST the count uses HitLabel_1, from COMBO_BURST it uses HitLabel_2, and
		// from COMBO_FEVER it uses HitLabel_3. Layout switches only for the first three counts of
		// a tier, such as COMBO_FEVER to COMBO_FEVER+2, because one call can raise the count by
		// more than one. Later counts only update the text.
		if (this.mComboCount >= (int)BattleConst.COMBO_BURST)
		{
			if (this.mComboCount >= (int)BattleConst.COMBO_FEVER)
			{
				if (this.mComboCount < (int)BattleConst.COMBO_FEVER + 3)
				{
					GameObjectUtil.SetGobjActive(this.Info_Combo.BustOn, false);
					GameObjectUtil.SetGobjActive(this.Info_Combo.BustOff, true);
					GameObjectUtil.SetGobjActive(this.Info_Combo.BustHit, false);
					GameObjectUtil.SetGobjActive(this.Info_Combo.FeverOn, true);
					GameObjectUtil.SetGobjActive(this.Info_Combo.HitLabel_2.gameObject.transform.parent.gameObject, false);
					GameObjectUtil.SetGobjActive(this.Info_Combo.HitLabel_3.gameObject.transform.parent.gameObject, true);
				}
				this.Info_Combo.HitLabel_3.text = this.mComboCount.ToString();
				// Toggling the hit effect off and on replays it for every hit.
				GameObjectUtil.SetGobjActive(this.Info_Combo.FerverHit, false);
				GameObjectUtil.SetGobjActive(this.Info_Combo.FerverHit, true);
			}
			else
			{
				if (this.mComboCount < (int)BattleConst.COMBO_BURST + 3)
				{
					GameObjectUtil.SetGobjActive(this.Info_Combo.BustOn, true);
					GameObjectUtil.SetGobjActive(this.Info_Combo.FerverHit, false);
					GameObjectUtil.SetGobjActive(this.Info_Combo.HitLabel_1.gameObject.transform.parent.gameObject, false);
					GameObjectUtil.SetGobjActive(this.Info_Combo.HitLabel_2.gameObject.transform.parent.gameObject, true);
				}
				this.Info_Combo.HitLabel_2.text = this.mComboCount.ToString();
				GameObjectUtil.SetGobjActive(this.Info_Combo.BustHit, false);
				GameObjectUtil.SetGobjActive(this.Info_Combo.BustHit, true);
			}
		}
		else
		{
			// Counts of 0 to 2 clear all tier markers and HitPanel's children, then re-enable the
			// plain label's parent.
			if (this.mComboCount < 3)
			{
				GameObjectUtil.SetGobjActive(this.Info_Combo.BustHit, false);
				GameObjectUtil.SetGobjActive(this.Info_Combo.FerverHit, false);
				GameObjectUtil.SetGobjActive(this.Info_Combo.BustOn, false);
				GameObjectUtil.SetGobjActive(this.Info_Combo.FeverOn, false);
				GameObjectUtil.SetGobjActive(this.Info_Combo.BustOff, false);
				GameObjectUtil.SetGobjActive(this.Info_Combo.FeverOff, false);
				TransformUtil.SetChildActive(this.Info_Combo.HitPanel.gameObject, false);
				GameObjectUtil.SetGobjActive(this.Info_Combo.HitLabel_1.gameObject.transform.parent.gameObject, true);
			}
			this.Info_Combo.HitLabel_1.text = this.mComboCount.ToString();
		}
		// The damage bonus label appears only for values above 100.
		if (damageAdd > 100)
		{
			GameObjectUtil.SetGobjActive(this.Info_Combo.DamageLabel.gameObject, true);
			this.Info_Combo.DamageLabel.text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16548) + damageAdd + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16556);
		}
		else
		{
			GameObjectUtil.SetGobjActive(this.Info_Combo.DamageLabel.gameObject, false);
		}
		// The panel is stretched to four times its width and tweened back over 0.05 s as a hit
		// punch.
		this.Info_Combo.HitPanel.transform.localScale = new Vector3(4f, 1f, 1f);
		this.Info_Combo.HitPanel.transform.DOScaleX(1f, 0.05f);
	}
	public int UIport_ComboCountGet()
	{
		return this.mComboCount;
	}
	public void UIport_ComboReStart()
	{
		GameObjectUtil.SetGobjActive(this.Info_Combo.rootObject, false);
		this.mComboHitTime = 0f;
		this.mComboCount = 0;
		// Hides every child of FB_Seat along with the combo root.
		TransformUtil.SetChildActive(this.Info_Combo.FB_Seat, false);
	}
	public void UIport_EnemyHpBarControl_All(bool isEnemy)
	{
		// A true isEnemy refreshes keys at or above MAX_PEOPLE_NUM; false refreshes the own-team
		// keys.
		foreach (KeyValuePair<byte, UI_Battle.TargetHpInfo> current in this.mEnemyHpS)
		{
			if (isEnemy)
			{
				if (current.Key >= (byte)BattleConst.MAX_PEOPLE_NUM)
				{
					this.UIport_EnemyHpBarControl_One((int)current.Key);
				}
			}
			else if (current.Key < (byte)BattleConst.MAX_PEOPLE_NUM)
			{
				this.UIport_EnemyHpBarControl_One((int)current.Key);
			}
		}
	}
	public void UIport_EnemyHpBarControl_One(int Member)
	{
		if (this.mEnemyHpS.ContainsKey((byte)Member))
		{
			UI_Battle.TargetHpInfo sEnemyHpInfo = this.mEnemyHpS[(byte)Member];
			if (Member >= (int)BattleConst.MAX_PEOPLE_NUM)
			{
				byte b = BattleSys.modelToTeamIdx((byte)Member);
				// Fill is current over max HP, so 250 of 1000 gives 0.25.
				sEnemyHpInfo.hpBar.fillAmount = (float)((int)BattleSys.EnemyTeam[(int)b].Hp_Now) / (float)BattleSys.getCharMaxHp((byte)Member);
				if ((int)BattleSys.EnemyTeam[(int)b].Hp_Now <= 0)
				{
					GameObjectUtil.SetGobjActive(sEnemyHpInfo.rootObject, false);
				}
				// During Enemy_Round, enemy bars are shown for 3 s; outside it they are only
				// updated, and they are hidden at zero HP.
				if (BattleState == UI_Battle.BattleControlState.Enemy_Round)
				{
					GameObjectUtil.SetGobjActive(sEnemyHpInfo.rootObject, true);
					sEnemyHpInfo.componentClass.Set_CloseTime(3f);
				}
			}
			else
			{
				// Own-team bars are always shown for 3 s after an update.
				sEnemyHpInfo.hpBar.fillAmount = (float)((int)BattleSys.BattleTeam[Member].Hp_Now) / (float)BattleSys.getCharMaxHp((byte)Member);
				GameObjectUtil.SetGobjActive(sEnemyHpInfo.rootObject, true);
				sEnemyHpInfo.componentClass.Set_CloseTime(3f);
			}
		}
	}
	public void UIport_EnemyHpBarRemove_One(int Member)
	{
		if (!this.mEnemyHpS.ContainsKey((byte)Member))
		{
			return;
		}
		this.mEnemyHpS.Remove((byte)Member);
	}
	/// <summary>
	/// When two members trade places, the bar entries follow their keys. An entry present under
	/// only one key moves to the other key, entries under both keys are swapped, and nothing
	/// changes if neither key is present.
	/// </summary>
	public void UIport_HpBarSwitch(byte member1, byte member2)
	{
		if (!this.mEnemyHpS.ContainsKey(member1))
		{
			if (!this.mEnemyHpS.ContainsKey(member2))
			{
				return;
			}
			this.mEnemyHpS.Add(member1, this.mEnemyHpS[member2]);
			this.mEnemyHpS.Remove(member2);
		}
		else if (!this.mEnemyHpS.ContainsKey(member2))
		{
			this.mEnemyHpS.Add(member2, this.mEnemyHpS[member1]);
			this.mEnemyHpS.Remove(member1);
		}
		else
		{
			UI_Battle.TargetHpInfo value = this.mEnemyHpS[member1];
			this.mEnemyHpS[member1] = this.mEnemyHpS[member2];
			this.mEnemyHpS[member2] = value;
		}
	}
}
