// Stand-in for DOTween's delegates and enums (DG.Tweening.TweenCallback, Ease, ScrambleMode; DG.Tweening.Core.DOGetter/DOSetter).
namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Linear,
		InSine,
		OutSine,
		InQuad,
		OutQuad,
		InOutQuad,
		OutCubic,
		InOutCubic,
		InQuart,
		OutQuart,
		InOutQuart,
		InCirc,
		OutElastic,
		InBack
	}

	public enum ScrambleMode
	{
		None,
		All
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);
}
