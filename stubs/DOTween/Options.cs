// Stand-in for DOTween's plug-in options (DG.Tweening.Plugins.Options.StringOptions, FloatOptions, VectorOptions).
namespace DG.Tweening.Plugins.Options
{
	public struct StringOptions
	{
		internal bool richTextEnabled;
		internal ScrambleMode scrambleMode;
		internal char[] scrambledChars;
	}

	public struct FloatOptions
	{
	}

	public struct VectorOptions
	{
		// 0 moves every axis; 1, 2, 3 move only x, y or z.
		internal int axis;
	}
}
