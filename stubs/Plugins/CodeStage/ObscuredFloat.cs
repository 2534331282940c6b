// Stand-in for CodeStage Anti-Cheat's ObscuredFloat: a float whose bits are kept XOR-encrypted in memory.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredFloat : IFormattable, IEquatable<ObscuredFloat>
	{
		private static int cryptoKey = 230021;

		// A default struct holds key 0 and hidden 0, which decrypts to 0f.
		private int currentCryptoKey;
		private int hiddenValue;
		// Plain copy kept only while the detector runs; 0 means "not tracked".
		private float fakeValue;

		private ObscuredFloat(float value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = Encrypt(value, cryptoKey);
			fakeValue = ObscuredCheatingDetector.IsRunning ? value : 0f;
		}

		/// <summary>
		/// The float's bits XORed with the key (ObscuredVector3 keeps each axis this way).
		/// </summary>
		public static int Encrypt(float value, int key)
		{
			return BitConverter.SingleToInt32Bits(value) ^ key;
		}

		public static float Decrypt(int value, int key)
		{
			return BitConverter.Int32BitsToSingle(value ^ key);
		}

		private float InternalDecrypt()
		{
			float value = Decrypt(hiddenValue, currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunning && fakeValue != 0f && !value.Equals(fakeValue))
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
		}

		public bool Equals(ObscuredFloat obj)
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

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat(value);
		}

		public static implicit operator float(ObscuredFloat value)
		{
			return value.InternalDecrypt();
		}
	}
}
