// Stand-in for the UniWebView plugin's UniWebViewHelper: the screen size in pixels.
using UnityEngine;

public class UniWebViewHelper
{
	public static int screenHeight
	{
		get { return Screen.height; }
	}

	public static int screenWidth
	{
		get { return Screen.width; }
	}
}
