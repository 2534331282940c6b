// Stand-in for NGUI's TweenRotation: tweens the local rotation of its object between two sets of Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void SetFromToCurrent()
	{
		from = to = transform.localEulerAngles;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(Lerp(from, to, factor));
	}
}
