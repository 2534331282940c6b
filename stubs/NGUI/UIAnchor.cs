// Stand-in for NGUI's UIAnchor: the camera it anchors to (nothing is drawn here).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
