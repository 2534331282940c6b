using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Store : UISingleton<UI_Store>
{
	internal enum EStorePage
	{
		Home = 0,
		Coin = 1,
		Item = 3,
		Weapon = 5,
		Armor = 7,
		Expand = 9,
		Exchange = 0xA,
		Crystal = 0xB,
		Helper = 0xC
	}

	internal enum ESellProductType
	{
		Crystal = 0,
		CrystalCoin = 1,
		CrystalItem = 3,
		CoinItem = 4,
		CrystalWeapon = 5,
		CoinWeapon = 6,
		CrystalArmor = 7,
		CoinArmor = 8
	}

	internal enum EExchange
	{
		Crystal,
		Coin
	}

	// Sort kinds of the filter window (UI_FilterSortCommon): the store pages unlock 1, 2 and 4 (weapon) or 5 (armor).
	private enum SortDivision
	{
		Normal = 1,
		Rarity = 2,
		ATK = 4,
		DEF = 5
	}

	// Common text ids; the exchange countdown uses the store countdown's prefix.
	private enum ECommTextData
	{
		Exchange_Remain_Time = 15017
	}

	// Store sub ids; 14/19 answers with the exchange countdowns as 14/17 does for the products.
	private enum StoreSubID
	{
		LobbyDataExt = 19
	}

	private struct SortingInfo
	{
		public TL2DSellData sellDataCache;

		public bool isBought;
	}

	private sealed partial class tf : IEnumerator<object>
	{
		internal UI_Store hay;

		internal THometownTalkData talkData;

		internal int hav;

		internal object haw;

		internal string han;

		internal THometownTalkData hao;

		internal THometownTalkData hap;

		internal ResObj haq;

		internal string har;

		internal GameObject has;

		internal Vector3 hat;

		internal THometownTalkData hau;

		object IEnumerator<object>.Current
		{
			get
			{
				return haw;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return haw;
			}
		}

		/// <summary>
		/// Resumable loader: state 0 starts the resource load, 1 instantiates the model, 2 places
		/// it; any other state ends the iteration.
		/// </summary>
		public bool MoveNext()
		{
			int state = hav;
			hav = -1;
			switch (state)
			{
			case 0:
				// Set before any early exit so callers see the load as in progress; every path
				// that finishes clears it again.
				hay.mIsLoadingHelper = true;
				if (talkData.groupId != 0)
				{
					han = GFunction.GetT2DCharPicName(talkData.charId);
					// Same model already shown: skip reloading, but still honour a reload request
					// raised while loading.
					if (hay.mCurrentHelperLive2DModelName == han)
					{
						hay.mIsLoadingHelper = false;
						if (hay.mIsHelperL2DneedReload)
						{
							hay.mIsHelperL2DneedReload = false;
							hao = GFunction.GetHometownTalkDataById(hay.mHelperDisplayData[hay.mCurrentHelperDisplayIndex].sellDataCache.groupId);
							hay.LoadHelperL2D(hao, hao.charId);
						}
						else
						{
							hay.OnHelperTouchEvent(256);
						}
						return false;
					}
				}
				// The old model is released before the new load starts, so at most one helper
				// model is alive at a time.
				if (hay.mHelperL2DModel != null)
				{
					hay.StopCurrentHelperLive2DVoice();
					CoroutineManager.StartCoroutineEx(hay.mHelperL2DModel.SafeUnLoadAndDestroy(), false);
					hay.mHelperL2DModel = null;
					hay.mCurrentHelperLive2DModelName = string.Empty;
				}
				// A zero groupId only clears the current model and loads nothing.
				if (talkData.groupId == 0)
				{
					break;
				}
				hap = talkData.Clone();
				haq = new ResObj();
				har = GFunction.GetT2DCharPicName(hap.charId);
				haw = MonoSingleton<RMS>.Inst.LoadEx(har, haq, (EndEvent)null, (ErrorEvent)null);
				hav = 1;
				return true;
			case 1:
				if (!GFunction.ChkCharacterLive2D(hap.charId))
				{
					break;
				}
				if (haq.loadedObj != null)
				{
					has = UnityEngine.Object.Instantiate(haq.loadedObj) as GameObject;
					hay.mHelperL2DModel = has.GetComponent<L2DModel>();
					haw = hay.mHelperL2DModel.Load(hay.mLive2DRender, true);
					hav = 2;
					return true;
				}
				haq.DelObj();
				haq = null;
				break;
			case 2:
				// Reparenting can change the local scale, so the prefab's scale is saved first and
				// restored after.
				hat = hay.mHelperL2DModel.transform.localScale;
				hay.mHelperL2DModel.transform.parent = hay.mLive2DRoot;
				hay.mHelperL2DModel.transform.localScale = hat;
				hay.mHelperL2DModel.transform.localPosition = new Vector3(-0.3f, 0.3f, 0f);
				hay.mHelperL2DModel.transform.localRotation = Quaternion.identity;
				GameObjectUtil.SetGobjActive(hay.mHelperL2DModel.gameObject, true);
				hay.mCurrentHelperLive2DModelName = har;
				haq.DelObj();
				haq = null;
				break;
			default:
				return false;
			}
			hay.mIsLoadingHelper = false;
			// The page may have changed while loading; a model that finished off the Helper page
			// is unloaded at once.
			if (hay.mStorePage != EStorePage.Helper && hay.mHelperL2DModel != null)
			{
				hay.mHelperL2DModel.Visible = false;
				hay.StopCurrentHelperLive2DVoice();
				CoroutineManager.StartCoroutineEx(hay.mHelperL2DModel.SafeUnLoadAndDestroy(), false);
				hay.mCurrentHelperLive2DModelName = string.Empty;
				hay.mHelperL2DModel = null;
			}
			// A reload request made during loading wins over the touch event and starts a fresh
			// load with the current display entry.
			if (hay.mIsHelperL2DneedReload)
			{
				hay.mIsHelperL2DneedReload = false;
				hau = GFunction.GetHometownTalkDataById(hay.mHelperDisplayData[hay.mCurrentHelperDisplayIndex].sellDataCache.groupId);
				hay.LoadHelperL2D(hau, hau.charId);
			}
			else
			{
				hay.OnHelperTouchEvent(256);
			}
			return false;
		}

		public void Dispose()
		{
			hav = -1;
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	private static IEnumerator WaitForServerResponse(System.Action onResponse)
	{
		return new WaitServerRoutine { onResponse = onResponse };
	}

	private IEnumerator LoadHelperL2DRoutine(THometownTalkData talkData, ushort iCharId)
	{
		return new tf { hay = this, talkData = talkData };
	}

	private sealed class WaitServerRoutine : IEnumerator<object>
	{
		internal System.Action onResponse;

		internal int mState;

		internal object mCurrent;

		object IEnumerator<object>.Current
		{
			get
			{
				return mCurrent;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return mCurrent;
			}
		}

		/// <summary>
		/// Yields once per frame while the server is busy, then runs onResponse exactly once and
		/// stops.
		/// </summary>
		public bool MoveNext()
		{
			int state = mState;
			mState = -1;
			// Both the first call and the waiting state re-check the server; a finished or
			// disposed routine never calls back again.
			if (state != 0 && state != 1)
			{
				return false;
			}
			if (GFunction.IsWaitServer())
			{
				mCurrent = true;
				mState = 1;
				return true;
			}
			if (onResponse != null)
			{
				onResponse();
			}
			return false;
		}

		public void Dispose()
		{
			mState = -1;
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	private sealed class SortParaMatcher
	{
		internal int sortpara;

		internal bool Matches(ushort x)
		{
			return x == sortpara;
		}
	}

	private sealed class BuyProductRequest
	{
		internal EProductType Kind;

		internal System.Action callBack;

		internal System.Action cancelBack;

		internal void Buy()
		{
			UI_Store.BuyProduct(Kind, callBack, cancelBack);
		}
	}
}

// Main message kinds of the game server.
public enum MainProtocol
{
	Store = 14,
	// Friend and partner card details (15/2, SODProtocol NetMsg_015_002).
	TEAM = 15
}
