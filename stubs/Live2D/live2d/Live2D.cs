// Stand-in for the Live2D Cubism 2 runtime's entry point (live2d.Live2D): nothing to set up in a headless run.
namespace live2d
{
	public static class Live2D
	{
		public static void init() { }

		public static void dispose() { }
	}
}
