// Stand-in for CodeStage Anti-Cheat's ObscuredInt: an int kept XOR-encrypted in memory.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IFormattable, IEquatable<ObscuredInt>
	{
		private static int cryptoKey = 305419;

		// A default struct holds key 0 and hidden 0, which decrypts to 0.
		private int currentCryptoKey;
		private int hiddenValue;
		// Plain copy kept only while the detector runs; 0 means "not tracked".
		private int fakeValue;

		private ObscuredInt(int value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value ^ cryptoKey;
			fakeValue = ObscuredCheatingDetector.IsRunning ? value : 0;
		}

		private int InternalDecrypt()
		{
			int value = hiddenValue ^ currentCryptoKey;
			if (ObscuredCheatingDetector.IsRunning && fakeValue != 0 && value != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredInt && Equals((ObscuredInt)obj);
		}

		public bool Equals(ObscuredInt obj)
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

		public string ToString(string format, IFormatProvider provider)
		{
			return InternalDecrypt().ToString(format, provider);
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.InternalDecrypt();
		}

		/// <summary>
		/// This stub declares only ++, unlike the library's ObscuredInt, which also declares --; a
		/// decrement here goes through the conversion to int, and the result has to be assigned
		/// back.
		/// </summary>
		public static ObscuredInt operator ++(ObscuredInt input)
		{
			return new ObscuredInt(input.InternalDecrypt() + 1);
		}
	}
}
