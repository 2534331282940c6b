/*
 * Lays out and toggles the widgets of one skill row, and drives equipment icon loading through two
 * hand-written enumerators. LoadCurrentEquipIconsRoutine copies the character at the static
 * mCurrentIdx of mDataList. It fills rarity frames and level sprites for six slots right away,
 * then yields the result of GTextureSys.SetTexture once per equipped slot, in the order weapon,
 * head, body, pants, hand, accessory. owner.mIsLoadingIcon is true while those loads run. At the
 * end the copy is compared with the live entry, and the equipment info is rebuilt if it changed.
 * LoadEquipIconsRoutine only forwards each step to the enumerator returned by
 * owner.UpdateEquipIcons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
	/// <summary>
	/// Tears down the UI_Map_M singleton through MonoSingleton.DestroyInst; it touches no state of
	/// this class.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void DestroyMapInst()
	{
		MonoSingleton<UI_Map_M>.DestroyInst();
	}

	/// <summary>
	/// Groups the widgets of one skill row. As a struct it is copied by value, so mSkillIndex
	/// changed on a copy is not seen in the stored entry, while the widget references in both
	/// copies point to the same objects.
	/// </summary>
	private struct SkillInfo
	{
		public UIButton mSkillTypeBtn;
		public UILabel mSkillName;
		public UILabel mSkillText;
		public UILabel mSkillType;
		public UILabel mSkillBpText;
		public UILabel mSkillConsumeText;
		public UILabel mSkillLeaderText;
		public UISprite mSkillTypeSprite;
		public int mSkillIndex;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPos(Vector3 pos)
		{
			// Every widget is placed relative to pos, and the body text sits below the name by the
			// name label's height plus 7. For example, pos (0,0,0) and a name height of 20 put the
			// text at (0,-27,0).
			this.mSkillName.transform.localPosition = pos;
			this.mSkillText.transform.localPosition = pos + new Vector3(0f, -this.mSkillName.height - 7f, 0f);
			// The type button and the leader text get the same offset (-105,5); SetType never
			// shows both at once, so they do not overlap on screen.
			this.mSkillTypeBtn.transform.localPosition = pos + new Vector3(-105f, 5f, 0f);
			this.mSkillBpText.transform.localPosition = pos + new Vector3(340f, 0f, 0f);
			this.mSkillConsumeText.transform.localPosition = pos + new Vector3(366f, 0f, 0f);
			this.mSkillLeaderText.transform.localPosition = pos + new Vector3(-105f, 5f, 0f);
			this.mSkillTypeSprite.transform.localPosition = pos + new Vector3(245f, 4f, 0f);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetType(int type)
		{
			// Type 1 shows everything except the leader text. Type 2 shows name, text and leader
			// text only. Type 3 shows name, text and type button. Type 4 is type 1 without the
			// type sprite. Any other value, including 0, hides the whole row.
			switch (type)
			{
			case 1:
				GameObjectUtil.SetGobjActive(this.mSkillName.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillText.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillTypeBtn.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillBpText.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillConsumeText.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillLeaderText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillTypeSprite.gameObject, true);
				break;
			case 2:
				GameObjectUtil.SetGobjActive(this.mSkillName.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillText.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillTypeBtn.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillBpText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillConsumeText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillLeaderText.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillTypeSprite.gameObject, false);
				break;
			case 3:
				GameObjectUtil.SetGobjActive(this.mSkillName.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillText.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillTypeBtn.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillBpText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillConsumeText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillLeaderText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillTypeSprite.gameObject, false);
				break;
			case 4:
				GameObjectUtil.SetGobjActive(this.mSkillName.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillText.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillTypeBtn.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillBpText.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillConsumeText.gameObject, true);
				GameObjectUtil.SetGobjActive(this.mSkillLeaderText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillTypeSprite.gameObject, false);
				break;
			default:
				GameObjectUtil.SetGobjActive(this.mSkillName.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillTypeBtn.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillBpText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillConsumeText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillLeaderText.gameObject, false);
				GameObjectUtil.SetGobjActive(this.mSkillTypeSprite.gameObject, false);
				break;
			}
		}
	}
	/// <summary>
	/// Hand-written coroutine: each MoveNext resumes at the stage stored in state and runs until
	/// the next texture load or the end.
	/// </summary>
	private sealed class LoadCurrentEquipIconsRoutine : IDisposable, IEnumerator, IEnumerator<object>
	{
		internal TCharacterData charData;
		internal TWeaponData weaponData;
		internal string weaponPic;
		internal TArmorData headData;
		internal string headPic;
		internal TArmorData bodyData;
		internal string bodyPic;
		internal TArmorData pantsData;
		internal string pantsPic;
		internal TArmorData handData;
		internal string handPic;
		internal TArmorData accData;
		internal string accPic;
		/// <summary>
		/// Kept as a field, like the other locals, so the values survive between MoveNext calls.
		/// </summary>
		internal int checkIndex;
		/// <summary>
		/// 0 means not started, 1 to 6 means resume after the load of slot index state-1, and -1
		/// means running or finished.
		/// </summary>
		internal int state;
		internal object current;
		internal UI_CharacterInfomation owner;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LoadCurrentEquipIconsRoutine()
		{
		}
		object IEnumerator<object>.Current
		{
			[MethodImpl(MethodImplOptions.NoInlining), DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		object IEnumerator.Current
		{
			[MethodImpl(MethodImplOptions.NoInlining), DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool MoveNext()
		{
			// state is set to -1 before any work, so a call after the end, or after an exception
			// inside this body, falls through every branch and returns false.
			int num = this.state;
			this.state = -1;
			if (num == 0)
			{
				// When the index is out of range, the routine ends before touching the flag or any
				// widget, so mIsLoadingIcon keeps its previous value.
				if (UI_CharacterInfomation.mDataList.Count <= UI_CharacterInfomation.mCurrentIdx)
				{
					return false;
				}
				this.owner.mIsLoadingIcon = true;
				// A copy is taken so the check at the end can detect equipment changes made to the
				// live entry while the icons were loading.
				this.charData = UI_CharacterInfomation.mDataList[UI_CharacterInfomation.mCurrentIdx].Copy();

				// The rarity frame and the level sprite come from the lookup result even when the
				// slot index is -1; only the picture name depends on that check. Because the level
				// is cast to byte it cannot be negative, so only level 0 hides the level sprite.
				this.weaponData = GFunction.FindWeaponByIndex((int)this.charData.EquipmentIndex[0]);
				this.owner.mEquipWeaponBtnFrame.spriteName = GFunction.GetRarityFrame((int)this.weaponData.WeaponData.rareVal, true);
				if ((byte)this.weaponData.Level <= 0)
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipWeaponClass.gameObject, false);
				}
				else
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipWeaponClass.gameObject, true);
					this.owner.mEquipWeaponClass.spriteName = GFunction.GetEquipmentLevelSp((byte)this.weaponData.Level);
				}
				// An empty name is the default for an empty slot (index -1), and that slot gets no
				// texture load later.
				this.weaponPic = string.Empty;
				if ((int)this.charData.EquipmentIndex[0] != -1)
				{
					this.weaponPic = GFunction.GetWeaponHeadPicName((ushort)this.weaponData.EquipmentID);
				}

				// Slots 1 to 5 repeat the weapon pattern, using FindEquipmentByIndex and
				// GetArmorHeadPicName instead.
				this.headData = GFunction.FindEquipmentByIndex((int)this.charData.EquipmentIndex[1]);
				this.owner.mEquipHeadBtnFrame.spriteName = GFunction.GetRarityFrame((int)this.headData.ArmorData.rareVal, true);
				if ((byte)this.headData.Level <= 0)
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipHeadClass.gameObject, false);
				}
				else
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipHeadClass.gameObject, true);
					this.owner.mEquipHeadClass.spriteName = GFunction.GetEquipmentLevelSp((byte)this.headData.Level);
				}
				this.headPic = string.Empty;
				if ((int)this.charData.EquipmentIndex[1] != -1)
				{
					this.headPic = GFunction.GetArmorHeadPicName((ushort)this.headData.EquipmentID);
				}

				this.bodyData = GFunction.FindEquipmentByIndex((int)this.charData.EquipmentIndex[2]);
				this.owner.mEquipBodyBtnFrame.spriteName = GFunction.GetRarityFrame((int)this.bodyData.ArmorData.rareVal, true);
				if ((byte)this.bodyData.Level <= 0)
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipBodyClass.gameObject, false);
				}
				else
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipBodyClass.gameObject, true);
					this.owner.mEquipBodyClass.spriteName = GFunction.GetEquipmentLevelSp((byte)this.bodyData.Level);
				}
				this.bodyPic = string.Empty;
				if ((int)this.charData.EquipmentIndex[2] != -1)
				{
					this.bodyPic = GFunction.GetArmorHeadPicName((ushort)this.bodyData.EquipmentID);
				}

				this.pantsData = GFunction.FindEquipmentByIndex((int)this.charData.EquipmentIndex[3]);
				this.owner.mEquipPantsBtnFrame.spriteName = GFunction.GetRarityFrame((int)this.pantsData.ArmorData.rareVal, true);
				if ((byte)this.pantsData.Level <= 0)
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipPantsClass.gameObject, false);
				}
				else
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipPantsClass.gameObject, true);
					this.owner.mEquipPantsClass.spriteName = GFunction.GetEquipmentLevelSp((byte)this.pantsData.Level);
				}
				this.pantsPic = string.Empty;
				if ((int)this.charData.EquipmentIndex[3] != -1)
				{
					this.pantsPic = GFunction.GetArmorHeadPicName((ushort)this.pantsData.EquipmentID);
				}

				this.handData = GFunction.FindEquipmentByIndex((int)this.charData.EquipmentIndex[4]);
				this.owner.mEquipHandBtnFrame.spriteName = GFunction.GetRarityFrame((int)this.handData.ArmorData.rareVal, true);
				if ((byte)this.handData.Level <= 0)
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipHandClass.gameObject, false);
				}
				else
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipHandClass.gameObject, true);
					this.owner.mEquipHandClass.spriteName = GFunction.GetEquipmentLevelSp((byte)this.handData.Level);
				}
				this.handPic = string.Empty;
				if ((int)this.charData.EquipmentIndex[4] != -1)
				{
					this.handPic = GFunction.GetArmorHeadPicName((ushort)this.handData.EquipmentID);
				}

				this.accData = GFunction.FindEquipmentByIndex((int)this.charData.EquipmentIndex[5]);
				this.owner.mEquipAccBtnFrame.spriteName = GFunction.GetRarityFrame((int)this.accData.ArmorData.rareVal, true);
				if ((byte)this.accData.Level <= 0)
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipAccClass.gameObject, false);
				}
				else
				{
					GameObjectUtil.SetGobjActive(this.owner.mEquipAccClass.gameObject, true);
					this.owner.mEquipAccClass.spriteName = GFunction.GetEquipmentLevelSp((byte)this.accData.Level);
				}
				this.accPic = string.Empty;
				if ((int)this.charData.EquipmentIndex[5] != -1)
				{
					this.accPic = GFunction.GetArmorHeadPicName((ushort)this.accData.EquipmentID);
				}

				// The synchronous part is done. Each stage below yields SetTexture's return value
				// and records the next stage, or clears the icon and falls through via num when
				// the slot is empty.
				if ((int)this.charData.EquipmentIndex[0] != -1)
				{
					this.current = GTextureSys.SetTexture(this.owner.mEquipWeaponIcon, this.weaponPic);
					this.state = 1;
					return true;
				}
				// Clearing mainTexture keeps an empty slot from showing the icon of a previously
				// displayed character.
				this.owner.mEquipWeaponIcon.mainTexture = null;
				num = 1;
			}
			// Resume point after the weapon load, or the fall-through from an empty weapon slot.
			if (num == 1)
			{
				if ((int)this.charData.EquipmentIndex[1] != -1)
				{
					this.current = GTextureSys.SetTexture(this.owner.mEquipHeadIcon, this.headPic);
					this.state = 2;
					return true;
				}
				this.owner.mEquipHeadIcon.mainTexture = null;
				num = 2;
			}
			if (num == 2)
			{
				if ((int)this.charData.EquipmentIndex[2] != -1)
				{
					this.current = GTextureSys.SetTexture(this.owner.mEquipBodyIcon, this.bodyPic);
					this.state = 3;
					return true;
				}
				this.owner.mEquipBodyIcon.mainTexture = null;
				num = 3;
			}
			if (num == 3)
			{
				if ((int)this.charData.EquipmentIndex[3] != -1)
				{
					this.current = GTextureSys.SetTexture(this.owner.mEquipPantsIcon, this.pantsPic);
					this.state = 4;
					return true;
				}
				this.owner.mEquipPantsIcon.mainTexture = null;
				num = 4;
			}
			if (num == 4)
			{
				if ((int)this.charData.EquipmentIndex[4] != -1)
				{
					this.current = GTextureSys.SetTexture(this.owner.mEquipHandIcon, this.handPic);
					this.state = 5;
					return true;
				}
				this.owner.mEquipHandIcon.mainTexture = null;
				num = 5;
			}
			// The accessory stage is the last yielding one; state 6 leads only to the final check.
			if (num == 5)
			{
				if ((int)this.charData.EquipmentIndex[5] != -1)
				{
					this.current = GTextureSys.SetTexture(this.owner.mEquipAccIcon, this.accPic);
					this.state = 6;
					return true;
				}
				this.owner.mEquipAccIcon.mainTexture = null;
				num = 6;
			}
			if (num == 6)
			{
				// The flag is cleared before the comparison, so UpdateEquipInfo called below sees
				// that no load is in progress.
				this.owner.mIsLoadingIcon = false;
				// The live entry is read again at mCurrentIdx on each pass. A changed index or
				// changed equipment makes any slot differ, which calls UpdateEquipInfo and returns
				// before SetEquipBtnState(true) is reached.
				for (this.checkIndex = 0; this.checkIndex < this.charData.EquipmentIndex.Length; this.checkIndex++)
				{
					TCharacterData latest = UI_CharacterInfomation.mDataList[UI_CharacterInfomation.mCurrentIdx];
					if ((int)this.charData.EquipmentIndex[this.checkIndex] != (int)latest.EquipmentIndex[this.checkIndex])
					{
						this.owner.UpdateEquipInfo();
						return false;
					}
				}
				// Reached only when all slots of the copy still match the live data.
				this.owner.SetEquipBtnState(true);
			}
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining), DebuggerHidden]
		public void Dispose()
		{
			// With state -1, a later MoveNext matches no stage and returns false.
			this.state = -1;
		}
		[MethodImpl(MethodImplOptions.NoInlining), DebuggerHidden]
		public void Reset()
		{
			// Restarting is not supported; a new instance is needed to run the load again.
			throw new NotSupportedException();
		}
	}
	private sealed partial class LoadEquipIconsRoutine : IDisposable, IEnumerator, IEnumerator<object>
	{
		internal TWeaponData weaponData;
		internal TArmorData headData;
		internal TArmorData bodyData;
		internal TArmorData pantsData;
		internal TArmorData handData;
		internal TArmorData accData;
		internal string weaponPic;
		internal string headPic;
		internal string bodyPic;
		internal string pantsPic;
		internal string handPic;
		internal string accPic;
		internal int state;
		internal object current;
		/// <summary>
		/// owner must be assigned before the first MoveNext, because the forwarded body is created
		/// from it.
		/// </summary>
		internal UI_CharacterInfomation owner;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LoadEquipIconsRoutine()
		{
		}
		object IEnumerator<object>.Current
		{
			[MethodImpl(MethodImplOptions.NoInlining), DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		object IEnumerator.Current
		{
			[MethodImpl(MethodImplOptions.NoInlining), DebuggerHidden]
			get
			{
				return this.current;
			}
		}
	}

	// LoadEquipIconsRoutine runs the body of UpdateEquipIcons, whose state it holds.
	private sealed partial class LoadEquipIconsRoutine
	{
		/// <summary>
		/// Created on the first MoveNext and then reused, so every step advances the same
		/// UpdateEquipIcons enumerator.
		/// </summary>
		private IEnumerator body;
		public bool MoveNext()
		{
			if (this.body == null)
			{
				this.body = this.owner.UpdateEquipIcons();
			}
			// The result of the inner enumerator is passed through unchanged, so this routine ends
			// exactly when UpdateEquipIcons ends.
			bool result = this.body.MoveNext();
			// Copied after every step, so both Current getters return whatever the inner
			// enumerator yielded last.
			this.current = this.body.Current;
			return result;
		}
		public void Dispose()
		{
			// Only marks state. body is neither disposed nor cleared, and MoveNext does not read
			// state.
			this.state = -1;
		}
		public void Reset()
		{
			// Restarting is not supported here either; a fresh instance creates a fresh body.
			throw new NotSupportedException();
		}
	}
}
