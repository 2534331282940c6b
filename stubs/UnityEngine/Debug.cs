// Stand-in for UnityEngine.Debug: prints one line each to standard output / standard error.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { System.Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { System.Console.Out.WriteLine(message); }
		public static void LogError(object message) { System.Console.Error.WriteLine(message); }
		public static void LogException(System.Exception exception) { System.Console.Error.WriteLine(exception); }
		/// <summary>
		/// DrawLine draws nothing here, where Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
