using UnityEngine;

/// <summary>
/// Analytics events of the screens: each event is written to the log.
/// </summary>
public class DzSDKMgr
{
	private static DzSDKMgr mInst;

	public static DzSDKMgr GetInstance()
	{
		if (mInst == null)
		{
			mInst = new DzSDKMgr();
		}
		return mInst;
	}

	public void TDAnalysticsEvent(string eventId)
	{
		Debug.Log("TDAnalysticsEvent " + eventId);
	}
}
