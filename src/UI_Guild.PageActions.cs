/*
 * Guild screen helpers: coroutines that play the base level-up effect and that hold the apply
 * button or the refresh flags off for three seconds, an entry point that asks the server for guild
 * data and then opens or refreshes a page, and factories that capture a player id or page for
 * later message-box or page callbacks. The static flags mIsNeedGetGuildMemberData and
 * mIsNeedGetApplyListData are shared between the reset coroutines and GetGuildData.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class UI_Guild : UISingleton<UI_Guild>
{
	partial struct UI_ProgressBase
	{
		private IEnumerator PlayBaseLvUpEffect()
		{
			GameObjectUtil.SetGobjActive(baseLvUpEff.gameObject, true);
			baseLvUpEff.Play();
			MonoSingleton<AudioSys>.Inst.PlaySound(SE_LVUP);
			// Skips one frame before polling isPlaying, then hides the effect once it stops.
			yield return null;
			while (baseLvUpEff.isPlaying)
			{
				yield return null;
			}
			GameObjectUtil.SetGobjActive(baseLvUpEff.gameObject, false);
		}
	}

	private IEnumerator LockOpenApply()
	{
		if (mOpenApply != null)
		{
			mOpenApply.isEnabled = false;
		}
		yield return new WaitForSeconds(3f);
		// Checked again after the wait, as mOpenApply may be null by then.
		if (mOpenApply != null)
		{
			mOpenApply.isEnabled = true;
		}
	}

	private static IEnumerator ResetGuildMemberDataFlag()
	{
		// While false, GetGuildData skips request 18/45, so repeat calls within three seconds send
		// nothing.
		mIsNeedGetGuildMemberData = false;
		yield return new WaitForSeconds(3f);
		mIsNeedGetGuildMemberData = true;
	}

	private static IEnumerator ResetApplyListDataFlag()
	{
		mIsNeedGetApplyListData = false;
		yield return new WaitForSeconds(3f);
		mIsNeedGetApplyListData = true;
	}

	public static void OpenPage(bool isGoGuild = true)
	{
		CoroutineManager.StartCoroutineEx(GetGuildData(isGoGuild));
	}

	public static IEnumerator GetGuildData(bool isGoGuild = true)
	{
		UI_Guild.mIsGoGuildPage = isGoGuild;
		// The loop below yields each frame until no server reply is pending, so the branches see
		// fresh data.
		if (mIsNeedGetGuildMemberData)
		{
			PacketData guildData = new PacketData();
			guildData.SendMsg(18, 45, false);
			GData.mSODSocket.StartWaitServer(18, 45);
		}
		while (GFunction.IsWaitServer())
		{
			yield return true;
		}
		// With this flag set, guildId is sent as 18/31 and the reply opens the home page instead
		// of the guild page.
		if (mIsNeedGetSelfGuildData)
		{
			PacketData p = new PacketData();
			p.Push(GData.mRoleData.guildId);
			p.SendMsg(18, 31, false);
			GData.mSODSocket.StartWaitServer(18, 31, p, delegate
			{
				MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.HOME, delegate
				{
					MonoSingleton<UI_Home>.Inst.Show(true);
				}, UISingleton<UI_Home>.CloseAndDestroy, GFunction.GetHometownNameByStageClear(), true, 1);
			});
		}
		else if (MonoSingleton<UI_Guild>.IsExist)
		{
			MonoSingleton<UI_Guild>.Inst.SetUI(EGuildPage.MAIN);
			MonoSingleton<UI_Guild>.Inst.SetMain();
		}
		else
		{
			MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.GUILD, delegate
			{
				MonoSingleton<UI_Guild>.Inst.Show(true);
			}, delegate
			{
				UISingleton<UI_Guild>.CloseAndDestroy();
			}, string.Empty, true, 1);
		}
	}

	private void SetMessageEditUI(bool isOpen)
	{
		GameObjectUtil.SetGobjActive(mMessageEditUI, isOpen);
	}

	private UI_MsgBox.MsgBoxEvt RefuseApplyMemberEvt(uint playerId)
	{
		return delegate
		{
			SendServerRefuseMember(playerId);
			// The applicant is dropped locally; the list is redrawn if others remain, otherwise
			// the view goes back.
			GData.mGuildApplyMemberDataList.Remove(playerId);
			if (GData.mGuildApplyMemberDataList.Count > 0)
			{
				SetList();
			}
			else
			{
				BackUI();
			}
		};
	}

	private UI_MsgBox.MsgBoxEvt ApplyMemberEvt(uint playerId)
	{
		return delegate
		{
			SendServerApplyMember(playerId);
		};
	}

	private UI_MsgBox.MsgBoxEvt KickMemberEvt(uint playerId, TGuildMemberData memberdata)
	{
		return delegate
		{
			// Kicking needs a second confirmation showing the member's name before the request is
			// sent.
			MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(50136), memberdata.playerName), delegate
			{
				SendServerOutMember(playerId);
			}, null, true);
		};
	}

	private UI_MsgBox.MsgBoxEvt AddFriendEvt(uint playerId)
	{
		return delegate
		{
			SendServerAddFriend(playerId);
		};
	}

	private void SetContributionUI(bool isOpen)
	{
		GameObjectUtil.SetGobjActive(mContributionUI, isOpen);
	}

	private Action ShowPageAction(EGuildPage showPage)
	{
		return delegate
		{
			// Differs from ShowListPageAction only in calling SetBase instead of SetList after
			// switching.
			SetUI(showPage);
			SetBase();
		};
	}

	private Action ShowListPageAction(EGuildPage showPage)
	{
		return delegate
		{
			SetUI(showPage);
			SetList();
		};
	}

	private Action SetPageAction(EGuildPage showPage)
	{
		return delegate
		{
			SetUI(showPage);
		};
	}

	private Action BackPageAction()
	{
		return delegate
		{
			BackUI();
		};
	}

	private void OpenGuildMemberCountUI(bool isShow)
	{
		GameObjectUtil.SetGobjActive(((Component)mMask).gameObject, isShow);
	}

	private UI_MsgBox.MsgBoxEvt SetJobEvt(TGuildMemberData data, byte rank)
	{
		return delegate
		{
			SendServerSetJob(data.playerId, rank);
		};
	}
}
