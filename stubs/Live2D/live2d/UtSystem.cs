// Stand-in for the Live2D runtime's clock (live2d.UtSystem): the user time, set by the game each frame, else real time.
using System;

namespace live2d
{
	public class UtSystem
	{
		static long userTimeMSec = -1L;

		public static long getUserTimeMSec()
		{
			return userTimeMSec >= 0L ? userTimeMSec : Environment.TickCount64;
		}

		public static void setUserTimeMSec(long t)
		{
			userTimeMSec = t;
		}
	}
}
