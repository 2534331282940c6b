/*
 * Handles pressing and releasing a member box on the battle team-change screen. On press, it shows
 * a drag picture and masks the slots the member may not enter. On release, it raycasts under the
 * pointer for a drop slot and checks NPC, support and alive rules, plus a trial team check. It
 * then either swaps the two entries in mChange_BattleData_Battle or redraws the original box and
 * shows a numbered tip. Every slot is identified by parsing its GameObject name as an integer
 * index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Battle : UISingleton<UI_Battle>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Change_OnPressBox(GameObject changeObject, bool onPress)
	{
		// This index is shared by mChange_BattleData_Battle, mChange_BattleTeam and
		// mChangeBuffState, so the box names must be numeric and within those arrays.
		int changeIndex = StringUtil.ToInt(changeObject.name);
		if (onPress)
		{
			// While novice step 205/20505501 reports state 2, only slot 6 can be picked up, and
			// presses on any other slot are ignored.
			if (GData.mIsNovice && UI_NoviceTeaching.CheckStep(205, 20505501) == 2 && changeIndex != 6)
			{
				return;
			}
			GameObjectUtil.SetGobjActive(this.mChange_MainPicture, true);
			this.mChange_MainPicture.transform.position = mMainCamera.ScreenToWorldPoint(Input.mousePosition);
			// The drag picture copies the texture of a named child of the pressed box.
			this.mChange_MainPicture.GetComponent<UITexture>().mainTexture = GameObjectUtil.FindChildGameObjectByName(changeObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9348)).GetComponent<UITexture>().mainTexture;
			// The box is emptied while it is dragged, which is why every rejected release calls
			// Change_BoxDataUpdate to redraw it.
			this.Change_BoxDataClean(changeObject, ref this.mChangeBuffState[changeIndex]);
			if (this.mChange_BattleData_Battle[changeIndex].IsNpc)
			{
				// An NPC member is masked out of slots 6 to 9.
				this.Change_MemberChooseMask(new List<byte> { 6, 7, 8, 9 });
			}
			else if (changeIndex >= 6)
			{
				// The loop breaks after the first NPC, so only that one slot is masked.
				List<byte> npcList = new List<byte>();
				for (int i = 0; i < this.mChange_BattleData_Battle.Length; i++)
				{
					if (this.mChange_BattleData_Battle[i].IsNpc)
					{
						npcList.Add((byte)i);
						this.Change_MemberChooseMask(npcList);
						break;
					}
				}
			}
			return;
		}

		// Passing null clears the mask that was set on press.
		this.Change_MemberChooseMask(null);
		GameObjectUtil.SetGobjActive(this.mChange_MainPicture, false);
		Vector3 origin = mMainCamera.ScreenToWorldPoint(Input.mousePosition);
		// The ray starts at z = -5 and runs along +z. Only colliders whose parent is named
		// "PointSet" count as drop slots, and anything else sends the member back.
		origin.z = -5f;
		RaycastHit hit;
		Physics.Raycast(origin, Vector3.forward, out hit);
		if (hit.collider == null || hit.collider.transform.parent.name != "PointSet")
		{
			this.Change_BoxDataUpdate(this.mChange_BattleTeam[changeIndex], ref this.mChangeBuffState[changeIndex], this.mChange_BattleData_Battle[changeIndex], this.mChange_BattleData_Battle, BattleSys.EnemyTeam);
			return;
		}

		int hitIndex = StringUtil.ToInt(hit.collider.name);
		TCharacter_BattleData changeData = this.mChange_BattleData_Battle[changeIndex];
		TCharacter_BattleData hitData = this.mChange_BattleData_Battle[hitIndex];

		// An NPC may not move into or out of a slot where Change_CheckBattleSup returns 1.
		if ((this.mChange_BattleData_Battle[changeIndex].IsNpc && this.Change_CheckBattleSup(hitIndex) == 1)
			|| (this.Change_CheckBattleSup(changeIndex) == 1 && this.mChange_BattleData_Battle[hitIndex].IsNpc))
		{
			this.Change_BoxDataUpdate(this.mChange_BattleTeam[changeIndex], ref this.mChangeBuffState[changeIndex], this.mChange_BattleData_Battle[changeIndex], this.mChange_BattleData_Battle, BattleSys.EnemyTeam);
			this.UIport_TipLable_Ptrint(2, (float)BattleConst.WORD_SHOW_TIME);
			return;
		}

		int changeSup = this.Change_CheckBattleSup(changeIndex);
		int hitSup = this.Change_CheckBattleSup(hitIndex);
		// Both alive always swaps, and both dead never does. If exactly one slot has support 1,
		// the swap is allowed only when the dead member's slot has support 0. For example, with
		// changeSup 0 (alive) and hitSup 1 (dead), canSwap is false. Otherwise, equal supports of
		// 0 or 1 block the swap.
		bool changeAlive = changeData.Hp_Now > 0;
		bool hitAlive = hitData.Hp_Now > 0;
		bool canSwap;
		if (changeAlive && hitAlive)
		{
			canSwap = true;
		}
		else if (!changeAlive && !hitAlive)
		{
			canSwap = false;
		}
		else if ((changeSup == 1 || hitSup == 1) && changeSup != hitSup)
		{
			canSwap = changeAlive ? (hitSup == 0) : (changeSup == 0);
		}
		else
		{
			canSwap = !((changeSup == 0 && hitSup == 0) || (changeSup == 1 && hitSup == 1));
		}

		if (!canSwap)
		{
			this.Change_BoxDataUpdate(this.mChange_BattleTeam[changeIndex], ref this.mChangeBuffState[changeIndex], this.mChange_BattleData_Battle[changeIndex], this.mChange_BattleData_Battle, BattleSys.EnemyTeam);
			// Entries with Index -1 are not treated as dead, so empty slots never trigger the
			// dead-member tips.
			bool changeDead = changeData.Hp_Now <= 0 && changeData.Index != -1;
			bool hitDead = hitData.Hp_Now <= 0 && hitData.Index != -1;
			if (changeDead && hitDead)
			{
				this.UIport_TipLable_Ptrint(4, (float)BattleConst.WORD_SHOW_TIME);
				return;
			}
			if (this.Change_CheckBattleSup(changeIndex) == this.Change_CheckBattleSup(hitIndex)
				&& ((changeData.Hp_Now > 0 && hitDead) || (hitData.Hp_Now > 0 && changeDead)))
			{
				this.UIport_TipLable_Ptrint(6, (float)BattleConst.WORD_SHOW_TIME);
				return;
			}
			if (changeDead && this.Change_CheckBattleSup(hitIndex) == 0 && (hitData.Index == -1 || hitData.Hp_Now > 0))
			{
				this.UIport_TipLable_Ptrint(5, (float)BattleConst.WORD_SHOW_TIME);
				return;
			}
			if (hitDead && this.Change_CheckBattleSup(changeIndex) == 0 && (changeData.Index == -1 || changeData.Hp_Now > 0))
			{
				this.UIport_TipLable_Ptrint(5, (float)BattleConst.WORD_SHOW_TIME);
			}
			return;
		}

		// The swap is tried on a copy first, so a result rejected by BattleSys.isTeamAlive leaves
		// the real array untouched and shows tip 7.
		TCharacter_BattleData[] checkTeam = new TCharacter_BattleData[this.mChange_BattleData_Battle.Length];
		Array.Copy(this.mChange_BattleData_Battle, checkTeam, this.mChange_BattleData_Battle.Length);
		checkTeam[changeIndex] = this.mChange_BattleData_Battle[hitIndex];
		checkTeam[hitIndex] = this.mChange_BattleData_Battle[changeIndex];
		if (!BattleSys.isTeamAlive(checkTeam))
		{
			this.Change_BoxDataUpdate(this.mChange_BattleTeam[changeIndex], ref this.mChangeBuffState[changeIndex], this.mChange_BattleData_Battle[changeIndex], this.mChange_BattleData_Battle, BattleSys.EnemyTeam);
			this.UIport_TipLable_Ptrint(7, (float)BattleConst.WORD_SHOW_TIME);
			return;
		}

		if (GData.mIsNovice)
		{
			// In the novice step, only slot 6 dropped on slot 4 is accepted, and CheckNovice runs
			// only after that swap passes.
			if (UI_NoviceTeaching.CheckStep(205, 20505501) == 2 && (hitIndex != 4 || changeIndex != 6))
			{
				this.Change_BoxDataUpdate(this.mChange_BattleTeam[changeIndex], ref this.mChangeBuffState[changeIndex], this.mChange_BattleData_Battle[changeIndex], this.mChange_BattleData_Battle, BattleSys.EnemyTeam);
				return;
			}
			UI_NoviceTeaching.CheckNovice(205, 20505501);
		}

		MonoSingleton<AudioSys>.Inst.PlaySound(1);
		TCharacter_BattleData swapData = this.mChange_BattleData_Battle[changeIndex];
		this.mChange_BattleData_Battle[changeIndex] = this.mChange_BattleData_Battle[hitIndex];
		this.mChange_BattleData_Battle[hitIndex] = swapData;
		// Both boxes are redrawn after the swap, and the source box is redrawn once more after the
		// target's update.
		this.Change_AutoMemberLeftSet();
		this.Change_BoxDataUpdate(this.mChange_BattleTeam[changeIndex], ref this.mChangeBuffState[changeIndex], this.mChange_BattleData_Battle[changeIndex], this.mChange_BattleData_Battle, BattleSys.EnemyTeam);
		this.Change_BoxDataUpdate(this.mChange_BattleTeam[hitIndex], ref this.mChangeBuffState[hitIndex], this.mChange_BattleData_Battle[hitIndex], this.mChange_BattleData_Battle, BattleSys.EnemyTeam);
		this.Change_BoxDataUpdate(this.mChange_BattleTeam[changeIndex], ref this.mChangeBuffState[changeIndex], this.mChange_BattleData_Battle[changeIndex], this.mChange_BattleData_Battle, BattleSys.EnemyTeam);
	}
}
