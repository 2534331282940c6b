// Stand-in for the Live2D runtime's motion player (live2d.MotionQueueManager): plays motions over time, fading out the ones replaced.
using System;
using System.Collections.Generic;

namespace live2d
{
	public class MotionQueueManager
	{
		class Entry
		{
			internal AMotion motion;
			internal int no;
			internal long startTime;
			internal long fadeOutStart = -1L;
		}

		static int nextNo;
		readonly List<Entry> entries = new List<Entry>();

		// Starts a motion now; the ones already playing fade out over their fade-out time.
		public int startMotion(AMotion motion, bool autoDelete)
		{
			if (motion == null) return -1;
			long now = UtSystem.getUserTimeMSec();
			foreach (Entry e in entries)
				if (e.fadeOutStart < 0L) e.fadeOutStart = now;
			Entry entry = new Entry();
			entry.motion = motion;
			entry.no = ++nextNo;
			entry.startTime = now;
			entries.Add(entry);
			return entry.no;
		}

		// Applies every playing motion to the model; returns whether any did.
		public bool updateParam(ALive2DModel model)
		{
			long now = UtSystem.getUserTimeMSec();
			bool updated = false;
			foreach (Entry e in entries.ToArray())
			{
				if (EndedAt(e, now))
				{
					entries.Remove(e);
					continue;
				}
				long elapsed = now - e.startTime;
				int duration = e.motion.getDurationMSec();
				// Fades in after the start, and out before the end or after being replaced.
				float weight = AMotion.FadeWeight(elapsed, e.motion.fadeInMSec);
				if (duration >= 0)
					weight *= AMotion.FadeWeight(duration - elapsed, e.motion.fadeOutMSec);
				if (e.fadeOutStart >= 0L)
					weight *= 1f - AMotion.FadeWeight(now - e.fadeOutStart, e.motion.fadeOutMSec);
				e.motion.updateParamExe(model, elapsed, weight);
				updated = true;
			}
			return updated;
		}

		public bool isFinished()
		{
			long now = UtSystem.getUserTimeMSec();
			foreach (Entry e in entries)
				if (!EndedAt(e, now)) return false;
			return true;
		}

		public bool isFinished(int motionQueueEntNo)
		{
			long now = UtSystem.getUserTimeMSec();
			foreach (Entry e in entries)
				if (e.no == motionQueueEntNo) return EndedAt(e, now);
			return true;
		}

		static bool EndedAt(Entry e, long now)
		{
			int duration = e.motion.getDurationMSec();
			if (duration >= 0 && now - e.startTime >= duration) return true;
			return e.fadeOutStart >= 0L && now - e.fadeOutStart >= e.motion.fadeOutMSec;
		}
	}
}
