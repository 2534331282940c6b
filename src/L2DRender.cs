using System;
using UnityEngine;

/// <summary>
/// Sits on a camera; after the camera renders, the Live2D models added to mOnPostRenderEvt draw.
/// </summary>
public class L2DRender : MonoBehaviour
{
	public event Action mOnPostRenderEvt;

	void OnPostRender()
	{
		if (mOnPostRenderEvt != null)
			mOnPostRenderEvt();
	}
}
