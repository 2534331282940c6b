// Stand-in for NGUI's TweenScale: tweens the local scale of its object.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void SetFromToCurrent()
	{
		from = to = transform.localScale;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Lerp(from, to, factor);
	}
}
