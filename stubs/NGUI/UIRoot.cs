// Stand-in for NGUI's UIRoot: the root of the UI and the height, in UI units, that the screen shows.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	// This client's screens are laid out for a 720 x 1280 portrait screen.
	public int manualHeight = 1280;

	public int activeHeight
	{
		get { return manualHeight; }
	}
}
