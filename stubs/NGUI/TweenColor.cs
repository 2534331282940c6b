// Stand-in for NGUI's TweenColor: tweens the color of the widget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;

	UIWidget widget
	{
		get
		{
			if (mWidget == null)
			{
				UIWidget[] ws = GetComponents<UIWidget>();
				mWidget = ws.Length > 0 ? ws[0] : null;
			}
			return mWidget;
		}
	}

	protected override void SetFromToCurrent()
	{
		if (widget != null) from = to = widget.color;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (widget != null) widget.color = from + (to - from) * factor;
	}
}
