using UnityEngine;

/// <summary>
/// Engine helpers shared by the screens.
/// </summary>
public static class U3DUtils
{
	/// <summary>
	/// Puts every renderer under the object on the named layer, so that the camera drawing that layer shows it.
	/// </summary>
	public static void SetRendererLayer(GameObject gobj, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		foreach (Renderer renderer in gobj.GetComponentsInChildren<Renderer>(true))
		{
			renderer.gameObject.layer = layer;
		}
	}
}
