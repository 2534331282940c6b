/*
 * Holds the guild screen's event handlers and three nested view helpers that bind NGUI widgets
 * found by child name. The handlers forward to guild server calls, the edit panel or other UI
 * singletons, and two of them cap the guild message input at 120 characters. UI_GuildMember fills
 * one member row from TGuildMemberData, including a coarse "time since last online" label.
 * UI_GuildButton bundles a button with its background sprite, label and callback. UI_ProgressBase
 * shows a facility's level and its current and next values from facilityParm1, and plays a
 * level-up particle effect as a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class UI_Guild : UISingleton<UI_Guild>
{
	private static void HandleOpenWorldMapPage()
	{
		// The guild data time check runs before the GetGuildData(true) coroutine is started, so
		// any check it makes happens ahead of the fetch.
		ChkSelfGuildDataTime();
		CoroutineManager.StartCoroutineEx(UI_Guild.GetGuildData(true), false);
	}

	private static void HandleCloseBottomLvA()
	{
		MonoSingleton<UI_MainBottom>.Inst.closeLvAPage(1);
	}

	private void HandleQuitGuild(int[] a)
	{
		this.SendServerQuitGuild();
	}

	private void HandleDisbandGuild(int[] a)
	{
		this.SendServerDisbandGuild();
	}

	private static void HandleGetIcon()
	{
		UI_WorldMap.sendToGetDefenceIcon();
	}

	private static void HandleCloseWorldMap()
	{
		MonoSingleton<UI_WorldMap>.DestroyInst();
	}

	private void GuildMessageInputEvt(int[] a)
	{
		// Trims the text to its first 120 characters on each input event; for example, a
		// 130-character value becomes Remove(120, 10), which leaves characters 0 to 119.
		if (this.mEditMessageInput.value.Length > 120)
		{
			this.mEditMessageInput.value = this.mEditMessageInput.value.Remove(120, this.mEditMessageInput.value.Length - 120);
		}
	}

	private void HandleAddGuildMessage(int[] a)
	{
		// Applies the same 120-character cap again before adding, so the text stays capped even if
		// no input event ran first.
		if (this.mEditMessageInput.value.Length > 120)
		{
			this.mEditMessageInput.value = this.mEditMessageInput.value.Remove(120, this.mEditMessageInput.value.Length - 120);
		}
	}

	private static void HandleOpenGuild()
	{
		MonoSingleton<UI_Guild>.Inst.Show(true);
	}

	private static void HandleCloseGuild()
	{
		UISingleton<UI_Guild>.CloseAndDestroy();
	}

	private void HandleConfirmInput(int[] a)
	{
		// Confirm resets the guild message before the edit panel closes, while cancel only closes
		// the panel.
		this.ResetGuildMessage();
		this.OpenOrCloseEditUI(false, false);
	}

	private void HandleCancelInput(int[] a)
	{
		this.OpenOrCloseEditUI(false, false);
	}

	private static void HandleRealize(int[] a)
	{
	}

	private static void HandleWarfare(int[] a)
	{
	}

	private static void HandleTroopAss(int[] a)
	{
	}

	private static void HandleSendGuildMessage(int[] a)
	{
	}

	private static void HandleQuitMessage(int[] a)
	{
	}

	private static void HandleApprove(int[] a)
	{
	}

	private static void HandleKickOut(int[] a)
	{
	}

	private static void HandleHire(int[] a)
	{
	}

	/// <summary>
	/// One member row; the constructor looks up its widgets by child name, so the row prefab must
	/// contain children with exactly these names.
	/// </summary>
	private class UI_GuildMember
	{
		public UI_GuildMember(GameObject memberObj)
		{
			this.guildMemberObj = memberObj;
			this.memberMask = GameObjectUtil.FindChildGameObjectByName(memberObj, "Mask");
			this.rarityS = ComponentUtil.GetChildComponentByName<UISprite>(memberObj, "Rarity");
			this.professionS = ComponentUtil.GetChildComponentByName<UISprite>(memberObj, "Profession");
			this.cardLvL = ComponentUtil.GetChildComponentByName<UILabel>(memberObj, "CardLv");
			this.cardPic = ComponentUtil.GetChildComponentByName<UITexture>(memberObj, "CardPic");
			this.memberRank = ComponentUtil.GetChildComponentByName<UILabel>(memberObj, "Rank");
			this.memberPoint = ComponentUtil.GetChildComponentByName<UILabel>(memberObj, "Point");
			this.memberName = ComponentUtil.GetChildComponentByName<UILabel>(memberObj, "Name");
			this.memberLv = ComponentUtil.GetChildComponentByName<UILabel>(memberObj, "Lv");
			this.memberLastOnline = ComponentUtil.GetChildComponentByName<UILabel>(memberObj, "LastOnline");
		}

		public void SetMemberData(TGuildMemberData memberData, UI_Guild.EGuildPage nowPage)
		{
			// playerId is kept so the row can be matched to a player after display.
			this.playerId = memberData.playerId;
			GTextureSys.SetCharHeadTexEX(this.cardPic, memberData.leaderId);
			this.cardLvL.text = "Lv" + memberData.leaderLv;
			this.rarityS.spriteName = GFunction.GetCharacterRarityPic(memberData.leaderId);
			this.professionS.spriteName = GFunction.GetCharacterProfessionPic(memberData.leaderId);
			// Maps guildRank 0, 1 and 2 to the string ids 50143, 50141 and 50142, and any other
			// rank to id 0.
			this.memberRank.text = GFunction.GetCommStr((memberData.guildRank == 0) ? 50143 : ((memberData.guildRank == 1) ? 50141 : ((memberData.guildRank != 2) ? 0 : 50142)));
			this.memberPoint.text = GFunction.GetCommStr(50140) + memberData.guildPoint;
			this.memberName.text = memberData.playerName;
			this.memberLv.text = "Lv" + memberData.playerLv;
			// Shows elapsed time since lastOnline (a Unix time compared with UtcNow) in only its
			// largest unit, using a day, hour or minute suffix string.
			DateTime now = DateTime.UtcNow;
			DateTime dateTime = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(memberData.lastOnline));
			TimeSpan timeSpan = now.Subtract(dateTime);
			// For example, 1 day 5 hours shows "1" plus the day suffix, and 3 hours 40 minutes
			// shows "3" plus the hour suffix.
			if (timeSpan.Days > 0)
			{
				int num = timeSpan.Days;
				this.memberLastOnline.text = num.ToString() + GFunction.GetCommStr(60018);
				return;
			}
			if (timeSpan.Hours > 0)
			{
				int num2 = timeSpan.Hours;
				this.memberLastOnline.text = num2.ToString() + GFunction.GetCommStr(60017);
				return;
			}
			// Reached when Days and Hours are not positive, which includes a lastOnline slightly
			// in the future; for example, a span of -30 minutes gives Minutes = -30, shown as 30.
			int num3 = timeSpan.Minutes;
			if (num3 < 0)
			{
				num3 *= -1;
			}
			// A span under one minute displays as 1 rather than 0.
			if (num3 == 0)
			{
				num3++;
			}
			this.memberLastOnline.text = num3.ToString() + GFunction.GetCommStr(60016);
		}

		public void ShowMemberMask(bool isShow)
		{
			GameObjectUtil.SetGobjActive(this.memberMask, isShow);
		}

		public uint playerId;

		public GameObject guildMemberObj;

		public GameObject memberMask;

		private UISprite rarityS;

		private UISprite professionS;

		private UILabel cardLvL;

		private UITexture cardPic;

		private UILabel memberRank;

		private UILabel memberPoint;

		private UILabel memberName;

		private UILabel memberLv;

		private UILabel memberLastOnline;
	}

	/// <summary>
	/// This is a struct, so a copy holds its own mBtnEvt; setting the callback on a copy does not
	/// change the stored field.
	/// </summary>
	internal struct UI_GuildButton
	{
		public UI_GuildButton(GameObject aParent, string objName)
		{
			this.mBtn = ComponentUtil.GetChildComponentByName<UIButton>(aParent, objName);
			this.mBtnObj = this.mBtn.gameObject;
			this.mBtnBak = ComponentUtil.GetChildComponentByName<UISprite>(this.mBtn.gameObject, "BG");
			this.mBtnLabel = ComponentUtil.GetChildComponentByName<UILabel>(this.mBtn.gameObject, "Label");
			this.mBtnEvt = null;
		}

		public void SetBtnState(bool isOpen)
		{
			// A disabled button gets the "BT5" background sprite, and an enabled one has its
			// sprite name cleared; isEnabled follows the same flag.
			if (!isOpen)
			{
				this.mBtnBak.spriteName = "BT5";
			}
			else
			{
				this.mBtnBak.spriteName = string.Empty;
			}
			this.mBtn.isEnabled = isOpen;
		}

		public void IsShowBtn(bool isShow)
		{
			GameObjectUtil.SetGobjActive(this.mBtn.gameObject, isShow);
		}

		public void SetBtnLabel(string btnStr)
		{
			this.mBtnLabel.text = btnStr;
		}

		public void SetBtnEvent(UI_Guild.myFunc btnAct)
		{
			this.mBtnEvt = btnAct;
		}

		public UIButton mBtn;

		public GameObject mBtnObj;

		private UISprite mBtnBak;

		private UILabel mBtnLabel;

		public UI_Guild.myFunc mBtnEvt;
	}

	private partial struct UI_ProgressBase
	{
		public UI_ProgressBase(GameObject aObj)
		{
			this.baseObj = aObj;
			this.baseNameL = ComponentUtil.GetChildComponentByName<UILabel>(this.baseObj, "Name");
			this.baseInfoL = ComponentUtil.GetChildComponentByName<UILabel>(this.baseObj, "Info");
			this.baseNextInfoL = ComponentUtil.GetChildComponentByName<UILabel>(this.baseObj, "Next");
			this.baseNowValueL = ComponentUtil.GetChildComponentByName<UILabel>(this.baseObj, "Num");
			this.baseNextValueL = ComponentUtil.GetChildComponentByName<UILabel>(this.baseObj, "NextValue");
			this.baseLvUpEff = ComponentUtil.GetChildComponentByName<ParticleSystem>(this.baseObj, "fx_levelup_01");
			this.baseContribution = new UI_Guild.UI_GuildButton(this.baseObj, "BtnUpgrade");
			// The level-up effect starts hidden and is shown only while ShowLvUpEff runs.
			GameObjectUtil.SetGobjActive(this.baseLvUpEff.gameObject, false);
		}

		/// <summary>
		/// buildIdx 1 to 4 selects the base, attack, defence or energy facility level. A level
		/// equal to facilityParm1.Length counts as max, so the upgrade button is hidden and "MAX"
		/// is shown. The level must be from 1 to that length, because it is used as an index after
		/// subtracting 1.
		/// </summary>
		public void SetBaseData(TGuildFacilityData gFacilityData, TGuildData gData, int buildIdx)
		{
			int num = 0;
			if (buildIdx == 1)
			{
				num = gData.guildBaseLv;
				if (num == gFacilityData.facilityParm1.Length)
				{
					this.baseContribution.IsShowBtn(false);
					this.baseNameL.text = GFunction.GetCommStr(GUILD_BASE_STR_ID) + "MAX";
					this.baseNextInfoL.text = string.Empty;
				}
				else
				{
					this.baseNameL.text = GFunction.GetCommStr(GUILD_BASE_STR_ID) + gData.guildBaseLv;
					this.baseNextInfoL.text = "Next: " + gData.guildBaseNeedValue;
				}
				this.baseInfoL.text = GFunction.GetCommStr(GUILD_BASEINFO_STR_ID);
			}
			else if (buildIdx == 2)
			{
				num = gData.guildAtkBaseLv;
				if (num == gFacilityData.facilityParm1.Length)
				{
					this.baseContribution.IsShowBtn(false);
					this.baseNameL.text = GFunction.GetCommStr(GUILD_ATKBASE_STR_ID) + "MAX";
					this.baseNextInfoL.text = string.Empty;
				}
				else
				{
					this.baseNameL.text = GFunction.GetCommStr(GUILD_ATKBASE_STR_ID) + gData.guildAtkBaseLv;
					this.baseNextInfoL.text = "Next: " + gData.guildAtkBaseNeedValue;
				}
				this.baseInfoL.text = GFunction.GetCommStr(GUILD_ATKBASEINFO_STR_ID);
			}
			else if (buildIdx == 3)
			{
				num = gData.guildDefBaseLv;
				if (num == gFacilityData.facilityParm1.Length)
				{
					this.baseContribution.IsShowBtn(false);
					this.baseNameL.text = GFunction.GetCommStr(GUILD_DEFBASE_STR_ID) + "MAX";
					this.baseNextInfoL.text = string.Empty;
				}
				else
				{
					this.baseNameL.text = GFunction.GetCommStr(GUILD_DEFBASE_STR_ID) + gData.guildDefBaseLv;
					this.baseNextInfoL.text = "Next: " + gData.guildDefBaseNeedValue;
				}
				this.baseInfoL.text = GFunction.GetCommStr(GUILD_DEFBASEINFO_STR_ID);
			}
			else if (buildIdx == 4)
			{
				num = gData.guildEnergyBaseLv;
				if (num == gFacilityData.facilityParm1.Length)
				{
					this.baseContribution.IsShowBtn(false);
					this.baseNameL.text = GFunction.GetCommStr(GUILD_ENERGYBASE_STR_ID) + "MAX";
					this.baseNextInfoL.text = string.Empty;
				}
				else
				{
					this.baseNameL.text = GFunction.GetCommStr(GUILD_ENERGYBASE_STR_ID) + gData.guildEnergyBaseLv;
					this.baseNextInfoL.text = "Next: " + gData.guildEnergyBaseNeedValue;
				}
				this.baseInfoL.text = GFunction.GetCommStr(GUILD_ENERGYBASEINFO_STR_ID);
			}
			// Clamps the next index at the last entry. For example, with a length of 5, level 3
			// reads facilityParm1[2] and [3], while level 5 reads [4] for both values and only the
			// current one is shown.
			int nextIdx = (num < gFacilityData.facilityParm1.Length) ? num : (gFacilityData.facilityParm1.Length - 1);
			float num2 = gFacilityData.facilityParm1[num - 1];
			float num3 = gFacilityData.facilityParm1[nextIdx];
			string text = string.Empty;
			string text2 = string.Empty;
			// Facilities other than the base store hundredths of a percent. For example, 250
			// becomes "2.5% → ", while the base shows raw values with the same arrow format.
			if (buildIdx > 1)
			{
				num2 /= 100f;
				num3 /= 100f;
				if (num < gFacilityData.facilityParm1.Length)
				{
					text = num2 + "% → ";
					text2 = num3 + "%";
				}
				else
				{
					text = num2 + "%";
				}
			}
			else if (num < gFacilityData.facilityParm1.Length)
			{
				text = num2 + " → ";
				text2 = num3.ToString();
			}
			else
			{
				text = num2.ToString();
			}
			this.baseNowValueL.text = text;
			this.baseNextValueL.text = text2;
		}

		/// <summary>
		/// Must be started as a coroutine. It plays the effect, yields once per frame while
		/// isPlaying is true, and then hides the effect object again.
		/// </summary>
		public IEnumerator ShowLvUpEff()
		{
			GameObjectUtil.SetGobjActive(this.baseLvUpEff.gameObject, true);
			this.baseLvUpEff.Play();
			while (this.baseLvUpEff.isPlaying)
			{
				yield return null;
			}
			GameObjectUtil.SetGobjActive(this.baseLvUpEff.gameObject, false);
			yield break;
		}

		public GameObject baseObj;

		private UILabel baseNameL;

		private UILabel baseInfoL;

		private UILabel baseNowValueL;

		private UILabel baseNextValueL;

		private UILabel baseNextInfoL;

		private ParticleSystem baseLvUpEff;

		/// <summary>
		/// Struct field; calls such as IsShowBtn act on this stored copy directly.
		/// </summary>
		public UI_Guild.UI_GuildButton baseContribution;
	}
}
