// Stand-in for DOTween's ease functions: maps a time factor 0..1 to an eased factor.
using System;

namespace DG.Tweening
{
	internal static class EaseMath
	{
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return t * (2f - t);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: return 1f - (float)Math.Pow(1f - t, 4);
				case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (float)Math.Pow(1f - t, 4);
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
				case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
				case Ease.OutElastic:
					if (t <= 0f || t >= 1f) return t;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
				// Eases not listed here, such as OutBounce or InOutSine, fall back to linear in
				// this stub, while DOTween gives each one its own curve.
				default: return t;
			}
		}
	}
}
