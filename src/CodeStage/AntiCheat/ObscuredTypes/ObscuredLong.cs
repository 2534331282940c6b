namespace CodeStage.AntiCheat.ObscuredTypes
{
	using System;
	using UnityEngine;
	using System.Runtime.CompilerServices;
	using CodeStage.AntiCheat.Detectors;

	/// <summary>
	/// An encrypted <see cref="long"/> value type to help prevent memory scanning cheats.
	/// \n\nUse it the same way you'd use a regular <see cref="long"/>.
	/// </summary>
	[Serializable]
	public struct ObscuredLong : IFormattable, IEquatable<ObscuredLong>
	{
		#region static part
		private static long cryptoKey = 444442;

		#region encrypters and decrypters
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetNewCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long Encrypt(long value)
		{
			return Encrypt(value, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long Decrypt(long value)
		{
			return Decrypt(value, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long Encrypt(long value, long key)
		{
			// A key of 0 means "use the static key", so an instance whose key is 0 still
			// round-trips. XOR is its own inverse: with key 3, 5 encrypts to 6 and 6 decrypts back
			// to 5.
			if (key == 0) return value ^ cryptoKey;
			return value ^ key;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long Decrypt(long value, long key)
		{
			if (key == 0) return value ^ cryptoKey;
			return value ^ key;
		}
		#endregion
		#endregion

		#region instance part
		[SerializeField]
		private long currentCryptoKey;
		[SerializeField]
		private long hiddenValue;
		[SerializeField]
		private long fakeValue;
		[SerializeField]
		private bool inited;

		/// <summary>
		/// Creates encrypted value instance, sets encrypted <see cref="long"/> value
		/// and assign current crypto key.
		/// </summary>
		/// <param name="value">value to encrypt</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private ObscuredLong(long value)
		{
			// The value passed in must already be encrypted with the static key, which is recorded
			// here as this instance's key.
			currentCryptoKey = ObscuredLong.cryptoKey;
			hiddenValue = value;
			// A fake value of 0 turns off the tamper check until something sets it.
			fakeValue = 0;
			inited = true;
		}

		/// <summary>
		/// Re-encrypts value with a new key if this hasn't been done already with current crypto key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyNewCryptoKey()
		{
			if (currentCryptoKey != ObscuredLong.cryptoKey)
			{
				// Decrypt with the old key before replacing currentCryptoKey. Swapping these two
				// lines would decode with the wrong key.
				hiddenValue = Encrypt(InternalDecrypt(), ObscuredLong.cryptoKey);
				currentCryptoKey = ObscuredLong.cryptoKey;
			}
		}

		/// <summary>
		/// Randomizes current crypto key forcing to re-encrypt value with random key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RandomizeCryptoKey()
		{
			// Read the plain value before the key changes, for the same reason as in
			// ApplyNewCryptoKey.
			long value = InternalDecrypt();
			currentCryptoKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			// If the key is 0, Encrypt and Decrypt both fall back to the static key, so the value
			// stays readable.
			hiddenValue = Encrypt(value, currentCryptoKey);
		}

		/// <summary>
		/// Gets encrypted value.
		/// Applies new crypto key if needed.
		/// Could be used to obtain encrypted data for saves.
		/// </summary>
		/// <returns>Encrypted value</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetEncrypted()
		{
			ApplyNewCryptoKey();
			return hiddenValue;
		}

		/// <summary>
		/// Sets encrypted value.
		/// Could be used to apply data from saves and assign encrypted value "from the disk" directly.
		/// </summary>
		/// <param name="encrypted">Encrypted value</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetEncrypted(long encrypted)
		{
			// The value is taken as encrypted with the static key, the key GetEncrypted brings it
			// under, so that key becomes this instance's key.
			hiddenValue = encrypted;
			currentCryptoKey = cryptoKey;
			inited = true;
			if (ObscuredCheatingDetector.IsRunning)
			{
				// Clear the old fake value first. Otherwise InternalDecrypt would compare the new
				// value with the stale one and report cheating.
				fakeValue = 0;
				fakeValue = InternalDecrypt();
			}
		}

		/// <summary>
		/// <para>Decrypts internal value.</para>
		/// 
		/// <para>Also checks current encrypted value and current fake value.</para>
		/// 
		/// <para>If they differs, then current fake value considered cheated.</para>
		/// 
		/// <para>If CheatingDetector isn't running any checks and will just decrypt and return current <see cref="long"/> value.</para>
		/// </summary>
		/// <returns>Decrypted value</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private long InternalDecrypt()
		{
			// A default struct, for example a new field, is set up to hold 0 the first time it is
			// read.
			if (!inited)
			{
				currentCryptoKey = ObscuredLong.cryptoKey;
				hiddenValue = Encrypt(0L);
				fakeValue = 0L;
				inited = true;
			}

			long realValue = Decrypt(hiddenValue, currentCryptoKey);

			// When the fake value is 0 the check is skipped, so a stored real value of 0 is never
			// checked.
			if (ObscuredCheatingDetector.IsRunning && fakeValue != 0 && realValue != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}

			return realValue;
		}
		#endregion

		#region overloads
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			if (!(obj is ObscuredLong)) return false;
			return Equals((ObscuredLong)obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Equals(ObscuredLong obj)
		{
			// With equal keys, equal encrypted values mean equal plain values, so no decryption is
			// needed. This path never calls the cheat detector.
			if (currentCryptoKey == obj.currentCryptoKey && inited == obj.inited)
			{
				return hiddenValue == obj.hiddenValue;
			}
			return (inited ? Decrypt(hiddenValue, currentCryptoKey) : 0L) == (obj.inited ? Decrypt(obj.hiddenValue, obj.currentCryptoKey) : 0L);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}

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
		public string ToString(IFormatProvider provider)
		{
			return InternalDecrypt().ToString(provider);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ToString(string format, IFormatProvider provider)
		{
			return InternalDecrypt().ToString(format, provider);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator ObscuredLong(long value)
		{
			// Encrypt with the static key before building the struct, because the constructor
			// stores its argument as already encrypted.
			ObscuredLong obscured = new ObscuredLong(Encrypt(value));
			if (ObscuredCheatingDetector.IsRunning)
			{
				obscured.fakeValue = value;
			}
			return obscured;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator long(ObscuredLong value)
		{
			return value.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredLong operator ++(ObscuredLong input)
		{
			// The struct is passed by value, so the changed copy is what gets returned. Overflow
			// wraps unless checked arithmetic is enabled.
			long decrypted = input.InternalDecrypt() + 1;
			// Re-encrypt with the instance's own key, not the static one, so the stored key still
			// matches the stored value.
			input.hiddenValue = Encrypt(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunning)
			{
				input.fakeValue = decrypted;
			}
			return input;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredLong operator --(ObscuredLong input)
		{
			long decrypted = input.InternalDecrypt() - 1;
			input.hiddenValue = Encrypt(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunning)
			{
				input.fakeValue = decrypted;
			}
			return input;
		}
		#endregion
	}
}
