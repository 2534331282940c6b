// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: playback state without sound output.
using System;

namespace UnityEngine
{
	public enum AudioType
	{
		UNKNOWN = 0,
		MPEG = 13
	}

	public sealed class AudioClip : Object
	{
		internal static AudioClip Blank(string name)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			return clip;
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		private bool mPlaying;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;
		public float time { get; set; }

		// The clips hold no sound, so one that does not loop is over as soon as it starts.
		public bool isPlaying { get { return mPlaying && clip != null && loop; } }

		public void Play() { mPlaying = true; }

		public void Pause() { mPlaying = false; }

		public void Stop()
		{
			mPlaying = false;
			time = 0f;
		}

		// No sound is mixed, so the output is silence.
		public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
	}
}
