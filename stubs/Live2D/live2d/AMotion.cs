// Stand-in for the Live2D runtime's motion base (live2d.AMotion): fade-in and fade-out weights over a motion's play time.
using System;

namespace live2d
{
	public abstract class AMotion
	{
		internal int fadeInMSec = 1000;
		internal int fadeOutMSec = 1000;

		// Length of one play in ms; -1 when the motion has no end (a loop, an expression).
		public virtual int getDurationMSec()
		{
			return -1;
		}

		// Applies the motion at timeMSec after its start, blended in by weight (0..1).
		internal abstract void updateParamExe(ALive2DModel model, long timeMSec, float weight);

		internal static float FadeWeight(long elapsedMSec, int fadeMSec)
		{
			if (fadeMSec <= 0 || elapsedMSec >= fadeMSec) return 1f;
			if (elapsedMSec <= 0) return 0f;
			return 0.5f - 0.5f * (float)Math.Cos(Math.PI * elapsedMSec / fadeMSec);
		}
	}
}
