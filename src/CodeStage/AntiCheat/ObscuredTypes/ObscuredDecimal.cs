using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[System.Serializable]
	public struct ObscuredDecimal : System.IFormattable, System.IEquatable<ObscuredDecimal>
	{
		#region for internal use
		/// <summary>
		/// Overlays the 16-byte decimal with two longs and sixteen bytes at fixed offsets, so the
		/// same bits can be XORed as longs and copied out byte by byte. Each byte field must match
		/// its FieldOffset or the round trip breaks.
		/// </summary>
		[StructLayout( LayoutKind.Explicit )]
		private struct DecimalLongBytesUnion
		{
			[FieldOffset(0)]
			public decimal d;
			
			[FieldOffset(0)]
			public long l1;
			[FieldOffset(8)]
			public long l2;
			
			[FieldOffset(0)]
			public byte b1;
			[FieldOffset(1)]
			public byte b2;
			[FieldOffset(2)]
			public byte b3;
			[FieldOffset(3)]
			public byte b4;
			[FieldOffset(4)]
			public byte b5;
			[FieldOffset(5)]
			public byte b6;
			[FieldOffset(6)]
			public byte b7;
			[FieldOffset(7)]
			public byte b8;
			[FieldOffset(8)]
			public byte b9;
			[FieldOffset(9)]
			public byte b10;
			[FieldOffset(10)]
			public byte b11;
			[FieldOffset(11)]
			public byte b12;
			[FieldOffset(12)]
			public byte b13;
			[FieldOffset(13)]
			public byte b14;
			[FieldOffset(14)]
			public byte b15;
			[FieldOffset(15)]
			public byte b16;
		}
		#endregion
		
		/// <summary>
		/// Default static key, shared by every instance that has not had its key randomized.
		/// </summary>
		private static long cryptoKey = 209208L;
		
		private long currentCryptoKey;
		/// <summary>
		/// Always 16 bytes once initialized: the encrypted decimal in layout byte order.
		/// </summary>
		private byte[] hiddenValue;
		/// <summary>
		/// Plain copy used only for tamper checks. A value of 0 means "not tracked".
		/// </summary>
		private decimal fakeValue;

		/// <summary>
		/// False on default(ObscuredDecimal). InternalDecrypt and SetEncrypted set it to true.
		/// </summary>
		private bool inited;

		#region constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		private ObscuredDecimal(byte[] value)
		{
            // The static key is recorded at construction time, matching the one
            // InternalEncrypt(value) has just used.
            currentCryptoKey = cryptoKey;
			hiddenValue = value;
			inited = true;
			fakeValue = 0;
		}
		#endregion

		#region manage cryptography
		/// <summary>
		/// Set's new crypto key for all methods.
		/// </summary>
		/// <param name="newKey">New crypto key to use. Should be greater than 10000.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetNewCryptoKey(long newKey)
		{
			// Existing instances keep their old currentCryptoKey until ApplyNewCryptoKey or
			// GetEncrypted runs on them.
			cryptoKey = newKey;
		}

		/// <summary>
		/// Encrypts decimal with current cryptoKey.
		/// Useful only if you wish to store encrypted value by yourself. Normally you don't need to call this method.
		/// Result value may be passed to Decrypt(decimal value) overload to get initial value back.
		/// Direct use of Encrypt()/Decrypt() with your own key instead of predefined one is strongly not recommended.
		/// </summary>
		/// <param name="value">Value to encrypt.</param>
		/// <returns>Encrypted value.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static decimal Encrypt(decimal value)
		{
			return Encrypt(value, cryptoKey);
		}

		/// <summary>
		/// Encrypts decimal with provided key.
		/// Useful only if you wish to store encrypted value by yourself. Normally you don't need to call this method.
		/// Result value may be passed to Decrypt(decimal value) overload to get initial value back.
		/// Direct use of Encrypt()/Decrypt() with your own key instead of predefined one is strongly not recommended.
		/// </summary>
		/// <param name="value">Value to encrypt.</param>
		/// <param name="key">Key to use for encryption.</param>
		/// <returns>Encrypted value.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static decimal Encrypt(decimal value, long key)
		{
			DecimalLongBytesUnion temp = new DecimalLongBytesUnion();
			temp.d = value;
			
			// XORing both 8-byte halves with the same key covers all 128 bits. Decrypt repeats the
			// same two XORs, so Decrypt(Encrypt(v, k), k) == v for any k.
			temp.l1 = temp.l1 ^ key;
			temp.l2 = temp.l2 ^ key;
			
			return temp.d;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static byte[] InternalEncrypt(decimal value)
		{
			return InternalEncrypt(value, 0L);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static byte[] InternalEncrypt(decimal value, long key)
		{
			// A key of 0 stands for "use the static cryptoKey". That means 0 can never act as a
			// real per-call key here, because XOR with 0 would leave the bytes unchanged.
			if (key == 0L)
			{
				key = cryptoKey;
			}

			DecimalLongBytesUnion temp = new DecimalLongBytesUnion();
			temp.d = value;
			
			temp.l1 = temp.l1 ^ key;
			temp.l2 = temp.l2 ^ key;

			return new[]
			{
				temp.b1,
				temp.b2,
				temp.b3,
				temp.b4,
				temp.b5,
				temp.b6,
				temp.b7,
				temp.b8,
				temp.b9,
				temp.b10,
				temp.b11,
				temp.b12,
				temp.b13,
				temp.b14,
				temp.b15,
				temp.b16,
			};
		}

		/// <summary>
		/// Decrypts decimal with current cryptoKey.
		/// Useful only if you wish to store encrypted value by yourself. Normally you don't need to call this method.
		/// Parameter value may be provided by Encrypt(decimal value) overload.
		/// Direct use of Encrypt()/Decrypt() with your own key instead of predefined one is strongly not recommended.
		/// </summary>
		/// <param name="value">Value to decrypt.</param>
		/// <returns>Decrypted value.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static decimal Decrypt(decimal value)
		{
			return Decrypt(value, cryptoKey);
		}

		/// <summary>
		/// Decrypts decimal with provided key.
		/// Useful only if you wish to store encrypted value by yourself. Normally you don't need to call this method.
		/// Parameter value may be provided by Encrypt(decimal value) overload.
		/// Direct use of Encrypt()/Decrypt() with your own key instead of predefined one is strongly not recommended.
		/// </summary>
		/// <param name="value">Value to decrypt.</param>
		/// <param name="key">Key to use for encryption.</param>
		/// <returns>Decrypted value.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static decimal Decrypt(decimal value, long key)
		{
			DecimalLongBytesUnion temp = new DecimalLongBytesUnion();
			temp.d = value;
			
			temp.l1 = temp.l1 ^ key;
			temp.l2 = temp.l2 ^ key;
			
			return temp.d;
		}

		/// <summary>
		/// Re-encrypts the value with current active crypto key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyNewCryptoKey()
		{
			if (currentCryptoKey != cryptoKey)
            {
            	// The value must be decrypted with the old currentCryptoKey before
            	// currentCryptoKey is overwritten. Swapping the two steps would decrypt with the
            	// new key and return garbage.
            	hiddenValue = InternalEncrypt(InternalDecrypt(), cryptoKey);
            	
                currentCryptoKey = cryptoKey;
            }
		}

		/// <summary>
		/// Generates new cryptoKey for this particular ObscuredDecimal variable.
		/// </summary>
		/// <remarks>Used to add additional fuzziness to encrypted value by changing the key it was encrypted with.</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RandomizeCryptoKey()
		{
			decimal value = InternalDecrypt();
			// A random draw becomes this instance's own key. Only currentCryptoKey changes, not the
			// static cryptoKey, so a later ApplyNewCryptoKey sees the two differ and re-encrypts
			// with the static key.
			currentCryptoKey = Random.Range(int.MinValue, int.MaxValue);
			hiddenValue = InternalEncrypt(value, currentCryptoKey);
		}

		/// <summary>
		/// Getting obscured nature of ObscuredDecimal allows to store encrypted value explicitly and to set it directly for some reason,
		/// for example to save them in unchanged state when using SaveObscured()/LoadObscured() methods.
		/// Use it only if you have strong reason to do so. You'll never need this for usual value savings.
		///
		/// Please note, these methods and properties return inner hidden value as is!
		/// You must handle it wisely or expect random failures there.
		/// </summary>
		/// <returns>Encrypted value.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public decimal GetEncrypted()
		{
			// The key is brought in line with the static cryptoKey first, so the returned bits are
			// always under the key that Decrypt(decimal) uses by default.
			ApplyNewCryptoKey();

			DecimalLongBytesUnion temp = new DecimalLongBytesUnion();
			
			temp.b1 = hiddenValue[0];
			temp.b2 = hiddenValue[1];
			temp.b3 = hiddenValue[2];
			temp.b4 = hiddenValue[3];
			temp.b5 = hiddenValue[4];
			temp.b6 = hiddenValue[5];
			temp.b7 = hiddenValue[6];
			temp.b8 = hiddenValue[7];
			temp.b9 = hiddenValue[8];
			temp.b10 = hiddenValue[9];
			temp.b11 = hiddenValue[10];
			temp.b12 = hiddenValue[11];
			temp.b13 = hiddenValue[12];
			temp.b14 = hiddenValue[13];
			temp.b15 = hiddenValue[14];
			temp.b16 = hiddenValue[15];
            
			return temp.d;
		}

		/// <summary>
		/// Getting obscured nature of ObscuredDecimal allows to store encrypted value explicitly and to set it directly for some reason,
		/// for example to save them in unchanged state when using SaveObscured()/LoadObscured() methods.
		/// Use it only if you have strong reason to do so. You'll never need this for usual value savings.
		///
		/// Please note, these methods and properties return inner hidden value as is!
		/// You must handle it wisely or expect random failures there.
		/// </summary>
		/// <param name="encrypted">Encrypted value to store inside.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetEncrypted(decimal encrypted)
		{
			// The incoming bits are taken as already encrypted with the static cryptoKey, the key
			// GetEncrypted brings them under, so that key becomes this instance's currentCryptoKey.
			inited = true;
			currentCryptoKey = cryptoKey;

			DecimalLongBytesUnion temp = new DecimalLongBytesUnion();
			
			temp.d = encrypted;
			
			hiddenValue = new[]
			{
				temp.b1,
				temp.b2,
				temp.b3,
				temp.b4,
				temp.b5,
				temp.b6,
				temp.b7,
				temp.b8,
				temp.b9,
				temp.b10,
				temp.b11,
				temp.b12,
				temp.b13,
				temp.b14,
				temp.b15,
				temp.b16,
			};
			
			// Without this refresh, an earlier fakeValue would stay in place and differ from the
			// new value on the next read while the detector runs.
			if (ObscuredCheatingDetector.IsRunning)
			{
				// Refreshes the plain copy so the next read does not report the newly set value as
				// tampering; the old copy is cleared first so this read does not compare with it.
				fakeValue = 0;
				fakeValue = InternalDecrypt();
			}
		}
		#endregion

		#region auxiliary methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		private decimal InternalDecrypt()
		{
			// A default(ObscuredDecimal) has a null hiddenValue. It is lazily set up here as an
			// encrypted 0 before any byte is read, which is why every read goes through this
			// method.
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = InternalEncrypt(0.0m);
				fakeValue = 0.0m;
				inited = true;
			}
			
			DecimalLongBytesUnion temp = new DecimalLongBytesUnion();
			
			temp.b1 = hiddenValue[0];
			temp.b2 = hiddenValue[1];
			temp.b3 = hiddenValue[2];
			temp.b4 = hiddenValue[3];
			temp.b5 = hiddenValue[4];
			temp.b6 = hiddenValue[5];
			temp.b7 = hiddenValue[6];
			temp.b8 = hiddenValue[7];
			temp.b9 = hiddenValue[8];
			temp.b10 = hiddenValue[9];
			temp.b11 = hiddenValue[10];
			temp.b12 = hiddenValue[11];
			temp.b13 = hiddenValue[12];
			temp.b14 = hiddenValue[13];
			temp.b15 = hiddenValue[14];
			temp.b16 = hiddenValue[15];
			
			temp.l1 = temp.l1 ^ currentCryptoKey;
			temp.l2 = temp.l2 ^ currentCryptoKey;
			
			decimal decrypted = temp.d;

			// When the detector is not running, fakeValue is not compared at all. That is why
			// writers only store it while IsRunning.
			if (!ObscuredCheatingDetector.IsRunning)
			{
				return decrypted;
			}			
			
			// Tampering is flagged only when fakeValue is nonzero, so a value whose copy is 0 is
			// never checked. A value set while the detector was stopped keeps fakeValue at 0 and
			// is also unchecked.
			if (fakeValue != 0 && decrypted != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			
			return decrypted;
		}
		#endregion

		#region overrides
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return InternalDecrypt().ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ToString(string format)
		{
			return InternalDecrypt().ToString(format);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ToString(System.IFormatProvider provider)
		{
			return InternalDecrypt().ToString(provider);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ToString(string format, System.IFormatProvider provider)
		{
			return InternalDecrypt().ToString(format, provider);
		}
		#endregion

		#region Object
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			return obj is ObscuredDecimal && Equals((ObscuredDecimal)obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Equals(ObscuredDecimal obj)
		{
			// Compares decrypted values, so two instances under different keys are equal when
			// their values are equal.
			return obj.InternalDecrypt().Equals(InternalDecrypt());
		}
		#endregion

		#region GetHashCode
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// The hash comes from the decrypted value, which keeps it consistent with Equals
			// across different keys.
			return InternalDecrypt().GetHashCode();
		}
		#endregion

		#region implicit operators
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator ObscuredDecimal(decimal value)
		{
			ObscuredDecimal obscured;
			
			// Encrypts with the static cryptoKey at the moment of conversion, and the constructor
			// records that key as currentCryptoKey.
			obscured = new ObscuredDecimal(InternalEncrypt(value));
			
			if (ObscuredCheatingDetector.IsRunning)
			{
				obscured.fakeValue = value;
			}
			
			return obscured;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator decimal(ObscuredDecimal value)
		{
			return value.InternalDecrypt();
		}
		#endregion

		#region unary operators (++/--)
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredDecimal operator ++(ObscuredDecimal input)
		{
			// Adding 1 follows decimal arithmetic and throws OverflowException at
			// decimal.MaxValue.
			decimal decrypted = input.InternalDecrypt() + 1;
			// Re-encrypts under the instance's own key, so a randomized key is kept. Because the
			// struct is passed by value, only the returned copy changes.
			input.hiddenValue = InternalEncrypt(decrypted, input.currentCryptoKey);

			if (ObscuredCheatingDetector.IsRunning)
			{
				// Keeps the plain copy in step with the new value so the next read is not flagged.
				input.fakeValue = decrypted;
			}
			
			return input;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredDecimal operator --(ObscuredDecimal input)
		{
			// Subtracting 1 throws OverflowException at decimal.MinValue.
			decimal decrypted = input.InternalDecrypt() - 1;
			input.hiddenValue = InternalEncrypt(decrypted, input.currentCryptoKey);

			if (ObscuredCheatingDetector.IsRunning)
			{
				input.fakeValue = decrypted;
			}
			
			return input;
		}
		#endregion
	}
}
