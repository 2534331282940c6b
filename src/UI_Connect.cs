/*
 * Shows a connection-wait overlay that several callers can hold open at once, each adding its ID
 * to a shared counter. Its label appears one second after showing, and from 20 seconds on, every 5
 * seconds, the overlay closes itself if neither socket is waiting for the server.
 */
using UnityEngine;

public class UI_Connect : UISingleton<UI_Connect>
{
	private const int CONNECTEFF_DELAY = 1;

	private GameObject mLblObj;

	/// <summary>
	/// Sum of the IDs of open requests; CloseUI(byte) subtracts, and the overlay closes at zero or
	/// below.
	/// </summary>
	private int mWhoOpen;

	private float mChkTime;

	private uint mOpenTime;

	private uint mLblTime;

	private void Update()
	{
		if (mLblTime > 0 && GFunction.ChkTimeOut(mLblTime, 1))
		{
			// Zeroed so the label is shown only once per opening.
			mLblTime = 0u;
			ShowLbl();
		}
		if (mOpenTime > 0 && GFunction.ChkTimeOut(mOpenTime, 20) && GFunction.ChkTimeOut(ref mChkTime, Time.deltaTime, 5f))
		{
			ChkConnectWait();
		}
	}

	private void ChkConnectWait()
	{
		if (!GData.mMFCSocket.IsWaitServer && !GData.mSODSocket.IsWaitServer)
		{
			CloseUI();
		}
	}

	private void ShowLbl()
	{
		GameObjectUtil.SetGobjActive(mLblObj, true);
	}

	protected override void OnLoadComplete()
	{
		mLblObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17082));
	}

	protected override void OnShow(bool isShow)
	{
		if (!isShow)
		{
			return;
		}
		// Rounded up to whole seconds so the uint timestamps match ChkTimeOut's second-based
		// checks.
		mOpenTime = (uint)Mathf.CeilToInt((float)GData.mGameSec);
		mLblTime = mOpenTime;
		GameObjectUtil.SetGobjActive(mLblObj, false);
	}

	public void OpenUI(byte aID)
	{
		mWhoOpen += aID;
		if (!Visible)
		{
			Show(true);
		}
	}

	public void CloseUI(byte aID)
	{
		mWhoOpen -= aID;
		if (mWhoOpen <= 0)
		{
			CloseUI();
		}
	}

	public void CloseUI()
	{
		if (Visible)
		{
			Show(false);
		}
		mWhoOpen = 0;
	}

	public bool IsRealShow
	{
		get
		{
			// True only after the label delay has passed, not just while the overlay is visible.
			return Visible && mLblObj.activeInHierarchy;
		}
	}
}
