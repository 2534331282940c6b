// Stand-in for CodeStage Anti-Cheat's ObscuredByte: a byte kept XOR-encrypted in memory.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredByte : IFormattable, IEquatable<ObscuredByte>
	{
		/// <summary>
		/// Unlike the library, the stub has no SetNewCryptoKey or GetEncrypted, so the key cannot
		/// change and the encrypted value cannot be read.
		/// </summary>
		private static byte cryptoKey = 173;

		// A default struct holds key 0 and hidden 0, which decrypts to 0.
		private byte currentCryptoKey;
		private byte hiddenValue;
		// Plain copy kept only while the detector runs; 0 means "not tracked".
		private byte fakeValue;

		private ObscuredByte(byte value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = (byte)(value ^ cryptoKey);
			fakeValue = ObscuredCheatingDetector.IsRunning ? value : (byte)0;
		}

		private byte InternalDecrypt()
		{
			byte value = (byte)(hiddenValue ^ currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunning && fakeValue != 0 && value != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredByte && Equals((ObscuredByte)obj);
		}

		public bool Equals(ObscuredByte obj)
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

		public static implicit operator ObscuredByte(byte value)
		{
			return new ObscuredByte(value);
		}

		public static implicit operator byte(ObscuredByte value)
		{
			return value.InternalDecrypt();
		}

		public static ObscuredByte operator ++(ObscuredByte input)
		{
			return new ObscuredByte((byte)(input.InternalDecrypt() + 1));
		}

		public static ObscuredByte operator --(ObscuredByte input)
		{
			return new ObscuredByte((byte)(input.InternalDecrypt() - 1));
		}
	}
}
