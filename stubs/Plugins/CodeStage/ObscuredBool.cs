// Stand-in for CodeStage Anti-Cheat's ObscuredBool: a bool kept XOR-encrypted in memory.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		private static int cryptoKey = 215;

		// A default struct holds key 0 and hidden 0, which decrypts to false.
		private int currentCryptoKey;
		private int hiddenValue;
		// Plain copy kept only while the detector runs.
		private bool fakeValue;
		private bool fakeValueSet;

		private ObscuredBool(bool value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = (value ? 1 : 0) ^ cryptoKey;
			fakeValueSet = ObscuredCheatingDetector.IsRunning;
			fakeValue = fakeValueSet && value;
		}

		private bool InternalDecrypt()
		{
			bool value = (hiddenValue ^ currentCryptoKey) != 0;
			if (ObscuredCheatingDetector.IsRunning && fakeValueSet && value != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredBool && Equals((ObscuredBool)obj);
		}

		public bool Equals(ObscuredBool obj)
		{
			return InternalDecrypt() == obj.InternalDecrypt();
		}

		public override int GetHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}

		public override string ToString()
		{
			return InternalDecrypt().ToString();
		}

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool(value);
		}

		public static implicit operator bool(ObscuredBool value)
		{
			return value.InternalDecrypt();
		}
	}
}
