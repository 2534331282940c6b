// Stand-in for NGUI's UIDragObject: the transform that dragging this object moves.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public Transform target;

	void OnDrag(Vector2 delta)
	{
		if (enabled && target != null) target.localPosition = target.localPosition + (Vector3)delta;
	}
}
