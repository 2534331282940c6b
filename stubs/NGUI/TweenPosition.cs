// Stand-in for NGUI's TweenPosition: tweens the local position of its object.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void SetFromToCurrent()
	{
		from = to = transform.localPosition;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Lerp(from, to, factor);
	}
}
