using UnityEngine;

/// <summary>
/// Gets the long click component of an object, adding it when missing, as UIEventListener.Get does
/// for clicks.
/// </summary>
public static class G_EventLongClick
{
	public static Com_LongClick Get(GameObject go)
	{
		Com_LongClick longClick = go.GetComponent<Com_LongClick>();
		if (longClick == null)
		{
			longClick = go.AddComponent<Com_LongClick>();
		}
		return longClick;
	}
}
