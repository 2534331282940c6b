// Stand-in for CodeStage Anti-Cheat's ObscuredUShort: a ushort kept XOR-encrypted in memory.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredUShort : IFormattable, IEquatable<ObscuredUShort>
	{
		/// <summary>
		/// As with ObscuredByte, the stub lacks the library's SetNewCryptoKey and GetEncrypted, so
		/// every value uses this one static key.
		/// </summary>
		private static ushort cryptoKey = 4391;

		// A default struct holds key 0 and hidden 0, which decrypts to 0.
		private ushort currentCryptoKey;
		private ushort hiddenValue;
		// Plain copy kept only while the detector runs; 0 means "not tracked".
		private ushort fakeValue;

		private ObscuredUShort(ushort value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = (ushort)(value ^ cryptoKey);
			fakeValue = ObscuredCheatingDetector.IsRunning ? value : (ushort)0;
		}

		private ushort InternalDecrypt()
		{
			ushort value = (ushort)(hiddenValue ^ currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunning && fakeValue != 0 && value != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredUShort && Equals((ObscuredUShort)obj);
		}

		public bool Equals(ObscuredUShort obj)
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

		public static implicit operator ObscuredUShort(ushort value)
		{
			return new ObscuredUShort(value);
		}

		public static implicit operator ushort(ObscuredUShort value)
		{
			return value.InternalDecrypt();
		}

		public static ObscuredUShort operator ++(ObscuredUShort input)
		{
			return new ObscuredUShort((ushort)(input.InternalDecrypt() + 1));
		}

		public static ObscuredUShort operator --(ObscuredUShort input)
		{
			return new ObscuredUShort((ushort)(input.InternalDecrypt() - 1));
		}
	}
}
