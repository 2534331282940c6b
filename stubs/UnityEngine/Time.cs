// Stand-in for UnityEngine.Time: real time, measured by the player loop (times its clock factor).
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time, s_DeltaTime, s_UnscaledDeltaTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float time { get { return s_Time; } }

		public static float deltaTime { get { return s_DeltaTime; } }

		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

		public static float realtimeSinceStartup { get { return (float)PlayerLoop.Clock(); } }

		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}
	}
}
