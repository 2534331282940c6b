// Stand-in for CodeStage Anti-Cheat's ObscuredCheatingDetector: reports a changed Obscured value through the callback.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
	public class ObscuredCheatingDetector
	{
		private const string LOG_PREFIX = "[ACTk] ";

		/// <summary>
		/// Largest difference between an ObscuredVector3 axis and its plain copy that still counts as equal.
		/// </summary>
		public float vector3Epsilon = 0.1f;

		private Action onCheatingDetected;
		private bool isRunning;

		public static ObscuredCheatingDetector Instance { get; private set; }

		public static bool IsRunning
		{
			get { return Instance != null && Instance.isRunning; }
		}

		/// <summary>
		/// Starts comparing Obscured values with their plain copies; the callback runs once when one differs.
		/// </summary>
		public static ObscuredCheatingDetector StartDetection(Action callback)
		{
			if (Instance == null)
			{
				Instance = new ObscuredCheatingDetector();
			}
			Instance.onCheatingDetected = callback;
			Instance.isRunning = true;
			return Instance;
		}

		public void OnCheatingDetected()
		{
			if (!isRunning)
			{
				return;
			}
			// Detection stops once reported, so each later read of the changed value does not report again.
			isRunning = false;
			Debug.LogWarning(LOG_PREFIX + "Obscured cheating detected.");
			if (onCheatingDetected != null)
			{
				onCheatingDetected();
			}
		}
	}
}
