// Stand-in for NGUI's UIDraggableCamera: the root whose content bounds limit the camera drag.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public Transform rootForBounds;
}
