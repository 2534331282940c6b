// Stand-in for CodeStage Anti-Cheat's ObscuredDouble: a double whose bits are kept XOR-encrypted in memory.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredDouble : IFormattable, IEquatable<ObscuredDouble>
	{
		private static long cryptoKey = 230021L;

		// A default struct holds key 0 and hidden 0, which decrypts to 0d.
		private long currentCryptoKey;
		private long hiddenValue;
		// Plain copy kept only while the detector runs; 0 means "not tracked".
		private double fakeValue;

		private ObscuredDouble(double value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = BitConverter.DoubleToInt64Bits(value) ^ cryptoKey;
			fakeValue = ObscuredCheatingDetector.IsRunning ? value : 0d;
		}

		private double InternalDecrypt()
		{
			double value = BitConverter.Int64BitsToDouble(hiddenValue ^ currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunning && fakeValue != 0d && !value.Equals(fakeValue))
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredDouble && Equals((ObscuredDouble)obj);
		}

		public bool Equals(ObscuredDouble obj)
		{
			return InternalDecrypt().Equals(obj.InternalDecrypt());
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

		public static implicit operator ObscuredDouble(double value)
		{
			return new ObscuredDouble(value);
		}

		public static implicit operator double(ObscuredDouble value)
		{
			return value.InternalDecrypt();
		}
	}
}
