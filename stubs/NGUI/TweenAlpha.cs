// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;

	UIRect rect
	{
		get
		{
			if (mRect == null)
			{
				UIRect[] rects = GetComponents<UIRect>();
				mRect = rects.Length > 0 ? rects[0] : null;
			}
			return mRect;
		}
	}

	protected override void SetFromToCurrent()
	{
		if (rect != null) from = to = rect.alpha;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (rect != null) rect.alpha = Lerp(from, to, factor);
	}
}
