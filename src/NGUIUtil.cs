/*
 * Finds the NGUI camera by its fixed scene path, caches it, and uses it as the shared parent for
 * UI objects. Loaded screens get their anchors pointed at that camera and their labels translated.
 */
using UnityEngine;

public static class NGUIUtil
{
	public const string UICAMERA_NAME = "UI Root (2D)/Camera" ;
	static Camera mCamera = null ;
	static L2DRender mUIL2DRender = null;

	public static void InitUIGameObject<T>(GameObject go) where T : Component  {
		go.transform.parent = CameraFor2DUI.gameObject.transform ;
		go.transform.localPosition = Vector3.zero ;
		go.transform.localScale = Vector3.one ;
	}

	//修正UI摄像机和Root，大小被修改后
	public static void CorrectCamera(GameObject g) {
		var comps = g.GetComponentsInChildren<UIAnchor>();
		foreach (var comp in comps) {
			comp.uiCamera = ComponentUtil.GetComponent<Camera>(UICAMERA_NAME);
		}
	}

	/// <summary>
	/// Destroys every screen: each one is parented under the UI camera by InitUIGameObject.
	/// </summary>
	public static void ClearAllUI() {
		Transform camTrans = CameraFor2DUI.transform;
		for (int i = camTrans.childCount - 1; i >= 0; i--) {
			Object.Destroy(camTrans.GetChild(i).gameObject);
		}
	}

	public static Camera CameraFor2DUI {
		get  
		{
			// Unity's null check also reports a destroyed camera as null, so the camera is looked
			// up again once it has been destroyed.
			if (null == mCamera)
			{
				GameObject myGo = GameObject.Find(UICAMERA_NAME);
				mCamera = myGo.GetComponent<Camera>();
			}
			return mCamera;
		}
	}

	public static L2DRender UIL2DRender {
		get
		{
			// A new L2DRender is added to the camera object whenever the cached one is null,
			// including after it has been destroyed.
			if (null == mUIL2DRender)
			{
				var go = GameObject.Find (UICAMERA_NAME);
				mUIL2DRender = go.AddComponent<L2DRender> ();
			}
			return mUIL2DRender;
		}
	}

	/// <summary>
	/// UI自动翻译.标记为@1@或@0001@,则为@{id}@
	/// </summary>
	/// <param name="g"></param>
	public static void AutoTranslate(GameObject g) {
		// Passing true includes inactive labels, so hidden parts of a screen are translated too.
		var labels = g.GetComponentsInChildren<UILabel>(true);
		NGUITranslateUtil.TranslateLabel(labels);
	}
}
