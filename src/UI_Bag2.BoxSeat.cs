/*
 * Builds the caption text for each bag slot and recycles slot objects while the bag grid scrolls.
 * Box_SortTextControl picks a value from the character, weapon or defense list by bag kind and
 * sort mode. Box_UpdateBoxSeat wraps slots that pass a vertical window around to the other side,
 * renames them to their new data index, and refreshes them through Box_UpdateBoxDataP. Each slot's
 * name holds the data index it shows.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private string Box_SortTextControl(int BoxIndex)
	{
		// Stays empty for bag kinds or sort modes that no branch handles.
		string result = string.Empty;
		switch (this.mBagKind)
		{
		case E_BagKind.CharacterBag:
		{
			ushort cardID = (ushort)this.mCharacterBag[BoxIndex].CardID;
			// Modes 1 and 8 show the level, while modes 7, 4, 5 and 6 pass selectors 0 to 3 to
			// GetCharData along with level and rank.
			if (this.mCardSort == 1 || this.mCardSort == 8)
			{
				result = this.mCharacterBag[BoxIndex].Level.ToString();
			}
			else if (this.mCardSort == 7)
			{
				result = this.GetCharData(0, GFunction.GetBattleCharData(cardID), (ushort)this.mCharacterBag[BoxIndex].Level, (byte)this.mCharacterBag[BoxIndex].Rank).ToString();
			}
			else if (this.mCardSort == 4)
			{
				result = this.GetCharData(1, GFunction.GetBattleCharData(cardID), (ushort)this.mCharacterBag[BoxIndex].Level, (byte)this.mCharacterBag[BoxIndex].Rank).ToString();
			}
			else if (this.mCardSort == 5)
			{
				result = this.GetCharData(2, GFunction.GetBattleCharData(cardID), (ushort)this.mCharacterBag[BoxIndex].Level, (byte)this.mCharacterBag[BoxIndex].Rank).ToString();
			}
			else if (this.mCardSort == 6)
			{
				result = this.GetCharData(3, GFunction.GetBattleCharData(cardID), (ushort)this.mCharacterBag[BoxIndex].Level, (byte)this.mCharacterBag[BoxIndex].Rank).ToString();
			}
			// In the infirmary state this overrides the value chosen above.
			if (this.mBagState == UI_Bag2.E_BagState.Infirmary)
			{
				TBattleCharData battleChar_Data = this.mCharacterBag[BoxIndex].BattleData();
				// Characters with this npcID get no caption at all in the infirmary.
				if (battleChar_Data.npcID == 10001)
				{
					result = string.Empty;
				}
				else if (this.mCardSort == 1)
				{
					TCharacterData character_DataTable = this.mCharacterBag[BoxIndex];
					string separator = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(1760);
					// Shows the current life and lifeVal joined by a separator, in place of the
					// level.
					result = character_DataTable.life.ToString() + separator + this.mCharacterBag[BoxIndex].BattleData().lifeVal.ToString();
				}
			}
			break;
		}
		case E_BagKind.EquipmentBag_Atk:
			if (this.mCardSort == 4)
			{
				result = this.mEquipWeaponBag[BoxIndex].NowAtk.ToString();
			}
			break;
		case E_BagKind.EquipmentBag_Def:
			if (this.mCardSort == 5)
			{
				result = this.mEquipDefBag[BoxIndex].NowDef.ToString();
			}
			break;
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Box_UpdateBoxSeat()
	{
		// Wrapping runs only when mBoxSortKind is 0.
		if (this.mBoxSortKind != 0)
		{
			return;
		}
		for (int num = 0; num < this.mBoxObject.Count; num++)
		{
			Vector3 localPosition = this.mBoxObject[num].transform.localPosition;
			// With DragBox_ObjectBoxSeat at y 0, a slot above 76.5 moves down 930 and its index
			// rises by 24.
			if (localPosition.y > 0f - this.DragBox_ObjectBoxSeat.transform.localPosition.y + 77.5f - 1f)
			{
				Vector3 vector = this.mBoxObject[num].transform.localPosition;
				vector.y -= 930f;
				GameObject gameObject = this.mBoxObject[num];
				// Parses the index from the name and shifts it by 24, so "6" becomes "30".
				gameObject.name = (StringUtil.ToInt(this.mBoxObject[num].name) + 24f).ToString();
				this.mBoxObject[num].transform.localPosition = vector;
				// A negative index has no data, so the slot is hidden. Otherwise it is shown again
				// unless its "Unable" child is active.
				if (StringUtil.ToInt(this.mBoxObject[num].name) < 0)
				{
					this.Box_BoxSetActive(this.mBoxObject[num], false);
				}
				else if (!GameObjectUtil.FindChildGameObjectByName(this.mBoxObject[num], "Unable").activeSelf)
				{
					this.Box_BoxSetActive(this.mBoxObject[num], true);
				}
				this.Box_UpdateBoxDataP(this.mBoxObject[num]);
			}
			else if (localPosition.y < -750f - this.DragBox_ObjectBoxSeat.transform.localPosition.y - 77.5f + 1f)
			{
				Vector3 localPosition2 = this.mBoxObject[num].transform.localPosition;
				localPosition2.y += 930f;
				GameObject gameObject2 = this.mBoxObject[num];
				gameObject2.name = (StringUtil.ToInt(this.mBoxObject[num].name) - 24f).ToString();
				this.mBoxObject[num].transform.localPosition = localPosition2;
				if (StringUtil.ToInt(this.mBoxObject[num].name) < 0)
				{
					this.Box_BoxSetActive(this.mBoxObject[num], false);
				}
				else if (!GameObjectUtil.FindChildGameObjectByName(this.mBoxObject[num], "Unable").activeSelf)
				{
					this.Box_BoxSetActive(this.mBoxObject[num], true);
				}
				this.Box_UpdateBoxDataP(this.mBoxObject[num]);
			}
		}
	}
}
