// Stand-in for CodeStage Anti-Cheat's ObscuredUInt: a uint kept XOR-encrypted in memory.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredUInt : IFormattable, IEquatable<ObscuredUInt>
	{
		private static uint cryptoKey = 482517;

		// A default struct holds key 0 and hidden 0, which decrypts to 0.
		private uint currentCryptoKey;
		private uint hiddenValue;
		// Plain copy kept only while the detector runs; 0 means "not tracked".
		private uint fakeValue;

		private ObscuredUInt(uint value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value ^ cryptoKey;
			fakeValue = ObscuredCheatingDetector.IsRunning ? value : 0u;
		}

		private uint InternalDecrypt()
		{
			uint value = hiddenValue ^ currentCryptoKey;
			if (ObscuredCheatingDetector.IsRunning && fakeValue != 0 && value != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredUInt && Equals((ObscuredUInt)obj);
		}

		public bool Equals(ObscuredUInt obj)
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

		public static implicit operator ObscuredUInt(uint value)
		{
			return new ObscuredUInt(value);
		}

		public static implicit operator uint(ObscuredUInt value)
		{
			return value.InternalDecrypt();
		}

		public static ObscuredUInt operator ++(ObscuredUInt input)
		{
			return new ObscuredUInt(input.InternalDecrypt() + 1);
		}

		// For the code's (int) casts. Casts to wider types (long, float) stay unambiguous only while no
		// other explicit operator is declared.
		public static explicit operator int(ObscuredUInt value)
		{
			return (int)value.InternalDecrypt();
		}
	}
}
