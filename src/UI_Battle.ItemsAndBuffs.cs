/*
 * Runs the battle screen's item bag and each character's buff icon strip. Opening the bag clears
 * the selection, masks the use button and refreshes its contents. GetUseTarget stores the allowed
 * target indices, and the touch handlers check against them before passing the item use to
 * BattleSys. Buff icons fill a fixed set of sprite slots held in a BuffStateData. If a character
 * has more buffs than slots, PrintControl turns on cycling, and each frame DynamicDisplay counts
 * down a timer while StyleBuff fades the icons and pages to the next row of buffs.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Linq;
using System.Runtime.CompilerServices;

public partial class UI_Battle : UISingleton<UI_Battle>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_ItemDataContentUpdate()
	{
		// Reads the currently selected bag entry, so the selection index must already point at a
		// valid slot.
		TItemData item = BattleSys.mBattleItemBag[mUseItemObject_NowSelectIndex];
		GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(mUseItemObject_Page3, "BattleMenu_ItemDetail");
		GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_OpenItemName").GetComponent<UILabel>().text = item.Name;
		GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_SkillActMinus").GetComponent<UILabel>().text = BattleSys.nowActPower.ToString();
		GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_OpenItemSkillCost").GetComponent<UILabel>().text = GFunction.GetItemData((ushort)item.ItemId).consumeVal.ToString();
		TItem itemData = GFunction.GetItemData((ushort)item.ItemId);
		// Paints the current action power red when it is lower than the item's cost. For example,
		// power 3 with cost 5 gives -2 and shows red. Power 5 with cost 5 stays white.
		if ((int)(BattleSys.nowActPower - (byte)itemData.consumeVal) < 0)
		{
			GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_SkillActMinus").GetComponent<UILabel>().color = Color.red;
		}
		else
		{
			GameObjectUtil.FindChildGameObjectByName(gameObject, "Info_SkillActMinus").GetComponent<UILabel>().color = Color.white;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_UseItemToMember(GameObject AA)
	{
		// The clicked member's GameObject name holds its index as text, and that number is the
		// target index passed on.
		UseItemObject_TouchTargetMember(StringUtil.ToInt(AA.name));
		if (UI_NoviceTeaching.CheckNovice(201, 15))
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private TItemTarget UseItemObject_GetUseTarget(byte Index)
	{
		TItemTarget result = BattleSys.getItemTarget(Index);
		// Keeps the allowed target indices so the touch handlers can reject taps on members
		// outside this list.
		mUseItemObject_TargetMember = result.targetIdx;
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BuffStatePrintClear(ref BuffStateData buffPrint)
	{
		// Stops the cycling in StyleBuff, shows the background object and hides every icon slot.
		buffPrint.BuffStateRunCheck = false;
		if (buffPrint.BuffBackObj != null)
		{
			GameObjectUtil.SetGobjActive(buffPrint.BuffBackObj, true);
		}
		for (int j = 0; j < buffPrint.BuffStateSprite.Count; j++)
		{
			GameObjectUtil.SetGobjActive(buffPrint.BuffStateSprite[j].gameObject, false);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BuffStatePrintControl(TCharacter_BattleData charData, ref BuffStateData buffPrint)
	{
		// Sets every slot active at full alpha first, so a slot that was faded mid-cycle does not
		// stay half transparent.
		BuffStateSpriteReset(ref buffPrint);
		// All buffs fit in the slots, so they are shown once with no paging. The background object
		// stays visible only when the character has no buffs at all.
		if (charData.BuffState.Count <= buffPrint.BuffStateSprite.Count)
		{
			buffPrint.BuffStateRunCheck = false;
			if (buffPrint.BuffBackObj != null)
			{
				GameObjectUtil.SetGobjActive(buffPrint.BuffBackObj, charData.BuffState.Count <= 0);
			}
			for (int i = 0; i < buffPrint.BuffStateSprite.Count; i++)
			{
				if (charData.BuffState.Count <= i)
				{
					GameObjectUtil.SetGobjActive(buffPrint.BuffStateSprite[i].gameObject, false);
					continue;
				}
				GameObjectUtil.SetGobjActive(buffPrint.BuffStateSprite[i].gameObject, true);
				UISprite obj = buffPrint.BuffStateSprite[i];
				TBuffInfo tBuffInfo = charData.BuffState[i];
				obj.spriteName = GFunction.GetBuffPicName((ushort)tBuffInfo.buffID);
			}
			return;
		}
		// More buffs than slots means paging: start at row 0 with a full 2-second timer and let
		// StyleBuff handle the changes. For example, 4 slots and 6 buffs show buffs 0–3 now.
		buffPrint.BuffState_Row = 0;
		buffPrint.BuffState_ChangeTime = 2f;
		buffPrint.BuffStateRunCheck = true;
		if (buffPrint.BuffBackObj != null)
		{
			GameObjectUtil.SetGobjActive(buffPrint.BuffBackObj, false);
		}
		for (int j = 0; j < buffPrint.BuffStateSprite.Count; j++)
		{
			if (j + buffPrint.BuffState_Row * buffPrint.BuffStateSprite.Count >= charData.BuffState.Count)
			{
				GameObjectUtil.SetGobjActive(buffPrint.BuffStateSprite[j].gameObject, false);
				continue;
			}
			GameObjectUtil.SetGobjActive(buffPrint.BuffStateSprite[j].gameObject, true);
			UISprite obj2 = buffPrint.BuffStateSprite[j];
			// A slot's buff index is slot + row × slot count. With 4 slots on row 1, slot 1 shows
			// buff 5.
			TBuffInfo tBuffInfo2 = charData.BuffState[j + buffPrint.BuffState_Row * buffPrint.BuffStateSprite.Count];
			obj2.spriteName = GFunction.GetBuffPicName((ushort)tBuffInfo2.buffID);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BuffState_DynamicDisplay(TCharacter_BattleData charData, ref BuffStateData buffPrint)
	{
		// Counts the page timer down each frame and always uses fade style 2. The caller must
		// invoke this every frame for the paging to advance.
		buffPrint.BuffState_ChangeTime -= Time.deltaTime;
		StyleBuff(2, charData, ref buffPrint);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void StyleBuff(int Style, TCharacter_BattleData charData, ref BuffStateData buffPrint)
	{
		float cycleTime = 2f;
		// Does nothing unless PrintControl turned on cycling, so characters whose buffs all fit
		// never fade.
		if (!buffPrint.BuffStateRunCheck)
		{
			return;
		}
		switch (Style)
		{
		// In every style, once the timer drops below zero it is reset to a full cycle and the next
		// row of buffs is loaded before the alpha is worked out.
		case 0:
			if (buffPrint.BuffState_ChangeTime < 0f)
			{
				buffPrint.BuffState_ChangeTime = cycleTime;
				BuffStateRowChange(charData, ref buffPrint);
			}
			for (int i = 0; i < buffPrint.BuffStateSprite.Count; i++)
			{
				if (!buffPrint.BuffStateSprite[i].gameObject.activeSelf)
				{
					continue;
				}
				Color color = buffPrint.BuffStateSprite[i].color;
				if (buffPrint.BuffState_ChangeTime / cycleTime < Time_BigAttackShow)
				{
					color.a = buffPrint.BuffState_ChangeTime / cycleTime;
				}
				buffPrint.BuffStateSprite[i].color = color;
			}
			break;
		case 1:
			if (buffPrint.BuffState_ChangeTime < 0f)
			{
				buffPrint.BuffState_ChangeTime = cycleTime;
				BuffStateRowChange(charData, ref buffPrint);
			}
			for (int j = 0; j < buffPrint.BuffStateSprite.Count; j++)
			{
				if (!buffPrint.BuffStateSprite[j].gameObject.activeSelf)
				{
					continue;
				}
				Color color2 = buffPrint.BuffStateSprite[j].color;
				color2.a = buffPrint.BuffState_ChangeTime / cycleTime;
				buffPrint.BuffStateSprite[j].color = color2;
			}
			break;
		case 2:
			if (buffPrint.BuffState_ChangeTime < 0f)
			{
				buffPrint.BuffState_ChangeTime = cycleTime;
				BuffStateRowChange(charData, ref buffPrint);
			}
			for (int k = 0; k < buffPrint.BuffStateSprite.Count; k++)
			{
				if (!buffPrint.BuffStateSprite[k].gameObject.activeSelf)
				{
					continue;
				}
				Color color3 = buffPrint.BuffStateSprite[k].color;
				// The ratio r runs from 1 down to 0 over a cycle, giving a fade in and then a fade
				// out. For example, timer 1.5 gives r = 0.75 and alpha 0.5, and timer 0.5 gives r
				// = 0.25 and alpha 0.5.
				if (buffPrint.BuffState_ChangeTime / cycleTime > 0.5f)
				{
					color3.a = (1f - buffPrint.BuffState_ChangeTime / cycleTime) * 2f;
				}
				else
				{
					color3.a = buffPrint.BuffState_ChangeTime / cycleTime * 2f;
				}
				buffPrint.BuffStateSprite[k].color = color3;
			}
			break;
		case 3:
			if (buffPrint.BuffState_ChangeTime < 0f)
			{
				buffPrint.BuffState_ChangeTime = cycleTime;
				BuffStateRowChange(charData, ref buffPrint);
			}
			for (int l = 0; l < buffPrint.BuffStateSprite.Count; l++)
			{
				if (!buffPrint.BuffStateSprite[l].gameObject.activeSelf)
				{
					continue;
				}
				Color color4 = buffPrint.BuffStateSprite[l].color;
				if (buffPrint.BuffState_ChangeTime / cycleTime > 0.5f)
				{
					color4.a = (1f - buffPrint.BuffState_ChangeTime / cycleTime) * 4f;
				}
				else
				{
					color4.a = buffPrint.BuffState_ChangeTime / cycleTime * 2f;
				}
				buffPrint.BuffStateSprite[l].color = color4;
			}
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BuffStateRowChange(TCharacter_BattleData charData, ref BuffStateData buffPrint)
	{
		int spriteCount = buffPrint.BuffStateSprite.Count;
		// Moves on one row, or wraps back to row 0 when the next row would start past the last
		// buff. With 4 slots and 6 buffs, row 0 moves to row 1 because 4 < 6. Row 1 then wraps to
		// row 0 because 8 ≥ 6.
		if ((buffPrint.BuffState_Row + 1) * spriteCount >= charData.BuffState.Count)
		{
			buffPrint.BuffState_Row = 0;
		}
		else
		{
			buffPrint.BuffState_Row++;
		}
		BuffStateSpriteReset(ref buffPrint);
		for (int i = 0; i < buffPrint.BuffStateSprite.Count; i++)
		{
			// On the last, partial row, slots past the final buff are hidden. For example, row 1
			// of 6 buffs in 4 slots hides slots 2 and 3.
			if (i + buffPrint.BuffState_Row * spriteCount >= charData.BuffState.Count)
			{
				GameObjectUtil.SetGobjActive(buffPrint.BuffStateSprite[i].gameObject, false);
				continue;
			}
			GameObjectUtil.SetGobjActive(buffPrint.BuffStateSprite[i].gameObject, true);
			UISprite uISprite = buffPrint.BuffStateSprite[i];
			TBuffInfo tBuffInfo = charData.BuffState[i + buffPrint.BuffState_Row * spriteCount];
			uISprite.spriteName = GFunction.GetBuffPicName((ushort)tBuffInfo.buffID);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BuffStateSpriteReset(ref BuffStateData buffPrint)
	{
		for (int j = 0; j < buffPrint.BuffStateSprite.Count; j++)
		{
			GameObjectUtil.SetGobjActive(buffPrint.BuffStateSprite[j].gameObject, true);
			Color color = buffPrint.BuffStateSprite[j].color;
			// Sets alpha back to fully opaque while keeping the sprite's colour.
			color.a = 1f;
			buffPrint.BuffStateSprite[j].color = color;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_OpenItemBag()
	{
		GameObjectUtil.SetGobjActive(mInfo_UseItemObject, true);
		// -1 means no item is selected yet, and the use button is masked to match.
		mUseItemObject_NowSelectIndex = -1;
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, "OpenBagType_DataInfo"), true);
		ButtonMaskControl(mUseItemObject_UseButton, false);
		GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mInfo_UseItemObject, "OpenBagType_Info"), false);
		GameObjectUtil.SetGobjActive(mUseItemObject_Page3, false);
		UseItemObject_ControlUseIcon();
		UseItemObject_UpdateItemBoxdata();
		UseItemObject_ItemContentReset();
		UseItemObject_CharacterDataUpdate();
		// Reassigns the click handler each time the bag opens instead of adding to it, so the back
		// button never gets duplicate handlers.
		UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mUseItemObject_Page3, "BACK_BTN")).onClick = UseItemObject_ItemBack;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_CloseItemBag(GameObject AA)
	{
		GameObjectUtil.SetGobjActive(mInfo_UseItemObject, false);
		// Leaving the bag during the choosing state hands control to the Rire_Time battle state.
		// In other states only the panel is hidden.
		if (BattleState == BattleControlState.Choose_State)
		{
			BattleStateControl(BattleControlState.Rire_Time);
		}
		if (UI_NoviceTeaching.CheckNovice(201, 16))
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_ControlUseIcon()
	{
		foreach (GameObject mUseItemObject_UseIcon in mUseItemObject_UseIconS)
		{
			GameObjectUtil.SetGobjActive(mUseItemObject_UseIcon, false);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_TouchTargetMember(int MemberIndex)
	{
		if (mUseItemObject_TargetMember.Contains((byte)MemberIndex))
		{
			// A tap on a member outside the stored target list is ignored. This ally path passes 1
			// as the second argument and leaves the bag open.
			BattleSys.useItem((byte)mUseItemObject_NowSelectIndex, 1, (byte)MemberIndex);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_TouchTargetMemberEnemy(int MemberIndex)
	{
		if (!mUseItemObject_TargetMember.Contains((byte)MemberIndex))
		{
			return;
		}
		// The enemy path passes 2 instead and closes the bag after using the item.
		BattleSys.useItem((byte)mUseItemObject_NowSelectIndex, 2, (byte)MemberIndex);
		UseItemObject_CloseItemBag(null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UseItemObject_ItemBack(GameObject AA)
	{
		UseItemObject_CloseItemBag(null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void BossStateControl()
	{
		// More than 6 boss state entries restarts the boss state display with true, and 6 or fewer
		// with false.
		if (mBossState_StateData.Count > 6)
		{
			BossState_ReStart(true);
		}
		else
		{
			BossState_ReStart(false);
		}
	}
}
