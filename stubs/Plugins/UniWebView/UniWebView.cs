// Stand-in for the UniWebView plugin's UniWebView component, as on a desktop player: no native web view opens, calls are logged.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	private const string LOG_PREFIX = "UniWebView: ";

	public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	/// <summary>
	/// Asked for the view's margins from the screen edges when the view is shown.
	/// </summary>
	public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

	public string url { get; set; }

	public bool immersiveMode { get; set; }

	public bool backButtonEnable { get; set; }

	public void Load()
	{
		Debug.Log(LOG_PREFIX + "Load " + url);
	}

	public void Show()
	{
		string placed = string.Empty;
		if (InsetsForScreenOreitation != null)
		{
			UniWebViewOrientation orientation = Screen.width > Screen.height ? UniWebViewOrientation.LandScape : UniWebViewOrientation.Portrait;
			UniWebViewEdgeInsets insets = InsetsForScreenOreitation(this, orientation);
			placed = " insets " + insets.top + "," + insets.left + "," + insets.bottom + "," + insets.right;
		}
		Debug.Log(LOG_PREFIX + "Show " + url + placed);
	}

	public void Hide()
	{
		Debug.Log(LOG_PREFIX + "Hide");
	}

	public void Stop()
	{
		Debug.Log(LOG_PREFIX + "Stop");
	}

	public void CleanCache()
	{
		Debug.Log(LOG_PREFIX + "CleanCache");
	}

	public void CleanCookie(string key)
	{
		Debug.Log(LOG_PREFIX + "CleanCookie " + key);
	}
}
