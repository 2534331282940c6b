/*
 * Holds the store window's nested types: page and product enums, sort and text ids, and two
 * coroutines written by hand as enumerator state machines. LoadHelperL2DRoutine builds
 * LoadHelperL2DEnumerator, which loads the helper character's Live2D model in up to three steps.
 * It reads and writes the owner's shared fields mIsLoadingHelper, mCurrentHelperLive2DModelName,
 * mHelperL2DModel and mIsHelperL2DneedReload. WaitForServerResponse builds WaitServerRoutine,
 * which polls GFunction.IsWaitServer and runs a callback once that check turns false.
 * SortParaMatcher and BuyProductRequest each hold values so that one comparison or one purchase
 * can be passed on as a delegate.
 */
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

	/// <summary>
	/// Pairs a product's sell data with a bought flag; the helper loader reads
	/// sellDataCache.groupId from the mHelperDisplayData entries.
	/// </summary>
	private struct SortingInfo
	{
		public TL2DSellData sellDataCache;

		public bool isBought;
	}

	private sealed partial class LoadHelperL2DEnumerator : IEnumerator<object>
	{
		internal UI_Store mOwner;

		internal THometownTalkData talkData;

		/// <summary>
		/// 0 means not started, 1 means waiting on the resource load, 2 means waiting on the
		/// model's Load, and -1 means finished.
		/// </summary>
		internal int mState;

		internal object mCurrent;

		internal string mPicName;

		internal THometownTalkData mReloadTalkData;

		internal THometownTalkData mTalkDataCopy;

		internal ResObj mResObj;

		internal string mLoadPicName;

		internal GameObject mModelObj;

		internal Vector3 mLocalScale;

		internal THometownTalkData mFinalReloadTalkData;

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

		public bool MoveNext()
		{
			// Setting -1 before the switch means any call after the routine ends, or after
			// Dispose, falls to default and returns false.
			int state = mState;
			mState = -1;
			switch (state)
			{
			case 0:
				mOwner.mIsLoadingHelper = true;
				if (talkData.groupId != 0)
				{
					mPicName = GFunction.GetT2DCharPicName(talkData.charId);
					// When the requested character's model is already loaded, nothing is unloaded;
					// the routine only serves a pending reload for the displayed entry or calls
					// OnHelperTouchEvent(256).
					if (mOwner.mCurrentHelperLive2DModelName == mPicName)
					{
						mOwner.mIsLoadingHelper = false;
						if (mOwner.mIsHelperL2DneedReload)
						{
							mOwner.mIsHelperL2DneedReload = false;
							mReloadTalkData = GFunction.GetHometownTalkDataById(mOwner.mHelperDisplayData[mOwner.mCurrentHelperDisplayIndex].sellDataCache.groupId);
							mOwner.LoadHelperL2D(mReloadTalkData, mReloadTalkData.charId);
						}
						else
						{
							mOwner.OnHelperTouchEvent(256);
						}
						return false;
					}
				}
				if (mOwner.mHelperL2DModel != null)
				{
					mOwner.StopCurrentHelperLive2DVoice();
					CoroutineManager.StartCoroutineEx(mOwner.mHelperL2DModel.SafeUnLoadAndDestroy(), false);
					mOwner.mHelperL2DModel = null;
					mOwner.mCurrentHelperLive2DModelName = string.Empty;
				}
				// A groupId of 0 clears the current model and loads nothing.
				if (talkData.groupId == 0)
				{
					break;
				}
				// The clone keeps the character id fixed across the yields, even if the caller's
				// object changes.
				mTalkDataCopy = talkData.Clone();
				mResObj = new ResObj();
				mLoadPicName = GFunction.GetT2DCharPicName(mTalkDataCopy.charId);
				// Yields the RMS load request; the next call resumes at case 1 once it completes.
				mCurrent = MonoSingleton<RMS>.Inst.LoadEx(mLoadPicName, mResObj, (EndEvent)null, (ErrorEvent)null);
				mState = 1;
				return true;
			case 1:
				// A character that fails ChkCharacterLive2D ends the load without a model.
				if (!GFunction.ChkCharacterLive2D(mTalkDataCopy.charId))
				{
					break;
				}
				if (mResObj.loadedObj != null)
				{
					mModelObj = UnityEngine.Object.Instantiate(mResObj.loadedObj) as GameObject;
					mOwner.mHelperL2DModel = mModelObj.GetComponent<L2DModel>();
					mCurrent = mOwner.mHelperL2DModel.Load(mOwner.mLive2DRender, true);
					mState = 2;
					return true;
				}
				mResObj.DelObj();
				mResObj = null;
				break;
			case 2:
				// Assigning parent keeps world scale and so changes localScale; the saved value is
				// restored right after.
				mLocalScale = mOwner.mHelperL2DModel.transform.localScale;
				mOwner.mHelperL2DModel.transform.parent = mOwner.mLive2DRoot;
				mOwner.mHelperL2DModel.transform.localScale = mLocalScale;
				mOwner.mHelperL2DModel.transform.localPosition = new Vector3(-0.3f, 0.3f, 0f);
				mOwner.mHelperL2DModel.transform.localRotation = Quaternion.identity;
				GameObjectUtil.SetGobjActive(mOwner.mHelperL2DModel.gameObject, true);
				// The name is set only after the model is placed, so the early exit in case 0
				// matches only a finished model.
				mOwner.mCurrentHelperLive2DModelName = mLoadPicName;
				mResObj.DelObj();
				mResObj = null;
				break;
			default:
				return false;
			}
			// All load paths end here; a model that finished loading after the user left the
			// Helper page is unloaded at once.
			mOwner.mIsLoadingHelper = false;
			if (mOwner.mStorePage != EStorePage.Helper && mOwner.mHelperL2DModel != null)
			{
				mOwner.mHelperL2DModel.Visible = false;
				mOwner.StopCurrentHelperLive2DVoice();
				CoroutineManager.StartCoroutineEx(mOwner.mHelperL2DModel.SafeUnLoadAndDestroy(), false);
				mOwner.mCurrentHelperLive2DModelName = string.Empty;
				mOwner.mHelperL2DModel = null;
			}
			// A reload requested during loading starts a new load for the entry at
			// mCurrentHelperDisplayIndex.
			if (mOwner.mIsHelperL2DneedReload)
			{
				mOwner.mIsHelperL2DneedReload = false;
				mFinalReloadTalkData = GFunction.GetHometownTalkDataById(mOwner.mHelperDisplayData[mOwner.mCurrentHelperDisplayIndex].sellDataCache.groupId);
				mOwner.LoadHelperL2D(mFinalReloadTalkData, mFinalReloadTalkData.charId);
			}
			else
			{
				mOwner.OnHelperTouchEvent(256);
			}
			return false;
		}

		public void Dispose()
		{
			mState = -1;
		}

		public void Reset()
		{
			// To run again, build a new instance with LoadHelperL2DRoutine.
			throw new NotSupportedException();
		}
	}

	private static IEnumerator WaitForServerResponse(System.Action onResponse)
	{
		// Yields true each frame while GFunction.IsWaitServer() holds, then calls onResponse once
		// and ends.
		return new WaitServerRoutine { onResponse = onResponse };
	}

	private IEnumerator LoadHelperL2DRoutine(THometownTalkData talkData, ushort iCharId)
	{
		return new LoadHelperL2DEnumerator { mOwner = this, talkData = talkData };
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

		public bool MoveNext()
		{
			int state = mState;
			mState = -1;
			// Only states 0 (first call) and 1 (still waiting) poll again; any other state ends
			// the routine.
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

	/// <summary>
	/// Holds an int sort value for comparison with ushort entries; with sortpara 4, Matches(4) is
	/// true and Matches(5) is false.
	/// </summary>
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

		/// <summary>
		/// Forwards the stored kind and callbacks to the static BuyProduct, so a purchase can be
		/// passed as a parameterless action.
		/// </summary>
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
