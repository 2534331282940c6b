// Stand-in for CodeStage Anti-Cheat's ObscuredShort: a short kept XOR-encrypted in memory.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredShort : IFormattable, IEquatable<ObscuredShort>
	{
		private static short cryptoKey = 2173;

		// A default struct holds key 0 and hidden 0, which decrypts to 0.
		private short currentCryptoKey;
		private short hiddenValue;
		// Plain copy kept only while the detector runs; 0 means "not tracked".
		private short fakeValue;

		private ObscuredShort(short value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = (short)(value ^ cryptoKey);
			fakeValue = ObscuredCheatingDetector.IsRunning ? value : (short)0;
		}

		private short InternalDecrypt()
		{
			short value = (short)(hiddenValue ^ currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunning && fakeValue != 0 && value != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredShort && Equals((ObscuredShort)obj);
		}

		public bool Equals(ObscuredShort obj)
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

		public static implicit operator ObscuredShort(short value)
		{
			return new ObscuredShort(value);
		}

		public static implicit operator short(ObscuredShort value)
		{
			return value.InternalDecrypt();
		}
	}
}
