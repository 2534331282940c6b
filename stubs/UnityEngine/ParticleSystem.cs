// Stand-in for UnityEngine.ParticleSystem: play state and timing, no particles are simulated.
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
		}

		private bool mPlaying;
		private float mTime;
		private float mStamp;
		private Particle[] mParticles = new Particle[0];

		// The engine's defaults for a new system.
		public float duration { get { return 5f; } }
		public int maxParticles { get; set; } = 1000;
		public float startSize { get; set; } = 1f;
		public float playbackSpeed { get; set; } = 1f;

		// Seconds into the cycle; the system does not loop, so it stops at the end of its duration.
		public float time
		{
			get { return mPlaying ? Math.Min(mTime + (Time.time - mStamp) * playbackSpeed, duration) : mTime; }
			set { mTime = value; mStamp = Time.time; }
		}

		public bool isPlaying { get { return mPlaying && time < duration; } }

		public void Play()
		{
			if (isPlaying)
				return;
			// A finished cycle starts over; a paused one goes on.
			if (mPlaying)
				mTime = 0f;
			mStamp = Time.time;
			mPlaying = true;
		}

		public void Pause()
		{
			mTime = time;
			mPlaying = false;
		}

		public void Stop()
		{
			mPlaying = false;
			mTime = 0f;
		}

		// The particles are those last given to SetParticles. A null array counts as empty, as the
		// engine reads its size as 0.
		public int GetParticles(Particle[] particles)
		{
			particles = particles ?? new Particle[0];
			int count = Math.Min(particles.Length, mParticles.Length);
			Array.Copy(mParticles, particles, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			particles = particles ?? new Particle[0];
			mParticles = new Particle[Math.Min(size, particles.Length)];
			Array.Copy(particles, mParticles, mParticles.Length);
		}

		// Emitted particles start at the system's origin, up to maxParticles in all.
		public void Emit(int count)
		{
			int size = Math.Min(mParticles.Length + Math.Max(count, 0), maxParticles);
			Particle[] particles = new Particle[Math.Max(size, mParticles.Length)];
			Array.Copy(mParticles, particles, mParticles.Length);
			mParticles = particles;
		}

		public void Clear()
		{
			mParticles = new Particle[0];
		}
	}
}
