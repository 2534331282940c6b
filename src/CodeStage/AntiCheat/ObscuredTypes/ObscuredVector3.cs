using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Unity serializes the encrypted fields, the key and the flag, so saved scenes and prefabs
	/// never hold the plain vector.
	/// </summary>
	[Serializable]
	public struct ObscuredVector3
	{
		/// <summary>
		/// This key is shared by all instances. Changing it affects new encryptions only; existing
		/// values keep their own key until ApplyNewCryptoKey runs.
		/// </summary>
		private static int cryptoKey = 120207;
		private static readonly Vector3 initialFakeValue = Vector3.zero;
		[SerializeField]
		private int currentCryptoKey;
		[SerializeField]
		private RawEncryptedVector3 hiddenValue;
		[SerializeField]
		private Vector3 fakeValue;
		[SerializeField]
		private bool inited;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ObscuredVector3(RawEncryptedVector3 encrypted)
		{
			// The key used for this encryption is recorded per instance, so a later change to the
			// shared key does not break decryption.
			this.currentCryptoKey = ObscuredVector3.cryptoKey;
			this.hiddenValue = encrypted;
			this.fakeValue = ObscuredVector3.initialFakeValue;
			this.inited = true;
		}

		[Serializable]
		public struct RawEncryptedVector3
		{
			public int x;
			public int y;
			public int z;
		}

		public float x
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				float decrypted = this.InternalDecryptField(this.hiddenValue.x);
				// A fake copy that still equals the initial zero means nothing was recorded, so no
				// report is raised. The gap is compared to the detector's epsilon, for example
				// epsilon 0.1 and fake x 5.0: a decrypted 5.05 passes, while 5.2 is reported.
				if (ObscuredCheatingDetector.IsRunning && !this.fakeValue.Equals(ObscuredVector3.initialFakeValue) && Math.Abs(decrypted - this.fakeValue.x) > ObscuredCheatingDetector.Instance.vector3Epsilon)
				{
					ObscuredCheatingDetector.Instance.OnCheatingDetected();
				}
				return decrypted;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ObscuredCheatingDetector.IsRunning)
				{
					this.fakeValue.x = value;
				}
				this.hiddenValue.x = this.InternalEncryptField(value);
			}
		}

		public float y
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				float decrypted = this.InternalDecryptField(this.hiddenValue.y);
				if (ObscuredCheatingDetector.IsRunning && !this.fakeValue.Equals(ObscuredVector3.initialFakeValue) && Math.Abs(decrypted - this.fakeValue.y) > ObscuredCheatingDetector.Instance.vector3Epsilon)
				{
					ObscuredCheatingDetector.Instance.OnCheatingDetected();
				}
				return decrypted;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ObscuredCheatingDetector.IsRunning)
				{
					this.fakeValue.y = value;
				}
				this.hiddenValue.y = this.InternalEncryptField(value);
			}
		}

		public float z
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				float decrypted = this.InternalDecryptField(this.hiddenValue.z);
				if (ObscuredCheatingDetector.IsRunning && !this.fakeValue.Equals(ObscuredVector3.initialFakeValue) && Math.Abs(decrypted - this.fakeValue.z) > ObscuredCheatingDetector.Instance.vector3Epsilon)
				{
					ObscuredCheatingDetector.Instance.OnCheatingDetected();
				}
				return decrypted;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Each axis is encrypted on its own as a float, so a single axis can change
				// without touching the other two.
				this.hiddenValue.z = this.InternalEncryptField(value);
				if (ObscuredCheatingDetector.IsRunning)
				{
					this.fakeValue.z = value;
				}
			}
		}

		/// <summary>
		/// Represents X, Y or Z axes.
		/// </summary>
		/// <param name="index">0 = x, 1 = y, 2 = z</param>
		public float this[int index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The mapping is 0 to x, 1 to y and 2 to z. Any other index throws.
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default:
						throw new IndexOutOfRangeException("Invalid ObscuredVector3 index!");
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default:
						throw new IndexOutOfRangeException("Invalid ObscuredVector3 index!");
				}
			}
		}

		/// <summary>
		/// Sets new crypto key to encrypt variables.
		/// Once key is changed and new value is set, secret data will be encrypted with the new key.
		/// <see cref="ApplyNewCryptoKey"/>
		/// </summary>
		/// <param name="newKey">Crypto key in a range from Int32.MinValue to Int32.MaxValue</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetNewCryptoKey(int newKey)
		{
			// Only the shared key changes here; no stored value is re-encrypted by this call.
			ObscuredVector3.cryptoKey = newKey;
		}

		#region instance methods
		/// <summary>
		/// Use this method to get underlying encrypted value to save it to PlayerPrefs or any other storage.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RawEncryptedVector3 GetEncrypted()
		{
			// The value is first moved to the shared static key, so the returned data can be read
			// back by Decrypt(value) or SetEncrypted while that key is unchanged.
			this.ApplyNewCryptoKey();
			return this.hiddenValue;
		}

		/// <summary>
		/// Use this method to initialize new ObscuredVector3 variable with already encrypted value.
		/// Handy for loading values from PlayerPrefs, file or any other kind of storage.
		/// </summary>
		/// <param name="encrypted">Encrypted value, obtained from GetEncrypted or Encrypt methods</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetEncrypted(RawEncryptedVector3 encrypted)
		{
			this.inited = true;
			this.hiddenValue = encrypted;
			this.currentCryptoKey = cryptoKey;
			if (ObscuredCheatingDetector.IsRunning)
			{
				// The fake copy is refreshed from the loaded data so later reads compare against
				// the loaded value instead of reporting it as tampering.
				this.fakeValue = Decrypt(encrypted, this.currentCryptoKey);
			}
		}

		/// <summary>
		/// Decrypts value of current ObscuredVector3 and returns result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Vector3 InternalDecrypt()
		{
			// A default struct has all fields zero and inited false. It is lazily turned into a
			// valid encryption of zero under the current static key before any decryption.
			if (!this.inited)
			{
				currentCryptoKey = cryptoKey;
				fakeValue = initialFakeValue;
				hiddenValue = Encrypt(initialFakeValue, cryptoKey);
				inited = true;
			}

			Vector3 decrypted;	
			
			decrypted.x = ObscuredFloat.Decrypt(hiddenValue.x, currentCryptoKey);
			decrypted.y = ObscuredFloat.Decrypt(hiddenValue.y, currentCryptoKey);
			decrypted.z = ObscuredFloat.Decrypt(hiddenValue.z, currentCryptoKey);
			
			// The check is skipped while the fake copy is zero, because a fake copy that was never
			// recorded or was reset stays zero. Without this, every value tracked without the
			// detector would be reported.
			if (ObscuredCheatingDetector.IsRunning && !CompareVectorsWithTolerance(decrypted, this.fakeValue) && !this.fakeValue.Equals(Vector3.zero))
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			
			return decrypted;
		}

		/// <summary>
		/// Compares vectors with a certain degree of tolerance
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CompareVectorsWithTolerance(Vector3 vector1, Vector3 vector2)
		{
			float epsilon = ObscuredCheatingDetector.Instance.vector3Epsilon;
			return
				Math.Abs(vector1.x - vector2.x) < epsilon &&
				Math.Abs(vector1.y - vector2.y) < epsilon &&
				Math.Abs(vector1.z - vector2.z) < epsilon;
		}

		/// <summary>
		/// Decrypts value of the chosen field
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private float InternalDecryptField(int encrypted)
		{
			int key = currentCryptoKey == cryptoKey ? cryptoKey : currentCryptoKey;
			float decrypted = ObscuredFloat.Decrypt(encrypted, key);
			return decrypted;
		}

		/// <summary>
		/// Encrypts value of the chosen field
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int InternalEncryptField(float encrypted)
		{
			int encoded = ObscuredFloat.Encrypt(encrypted, currentCryptoKey);
			
			return encoded;
		}

		/// <summary>
		/// Re-applies new crypto key value.
		/// Obscured variable will be decrypted using old key and encrypted with new one.
		/// If key was NOT changed, nothing will happen.
		/// <see cref="SetNewCryptoKey"/>
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyNewCryptoKey()
		{
			if (this.currentCryptoKey != cryptoKey)
			{
				// Decryption must happen before currentCryptoKey is replaced, since
				// InternalDecrypt reads with currentCryptoKey. Swapping these two steps would
				// decrypt with the new key and produce garbage.
				this.hiddenValue = Encrypt(this.InternalDecrypt(), cryptoKey);
				this.currentCryptoKey = cryptoKey;
			}
		}
		
		/// <summary>
		/// Re-encrypts the value with a randomized crypto key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RandomizeCryptoKey()
		{
			Vector3 decrypted = this.InternalDecrypt();
			// The value is decrypted with the old key before the key changes. The new per-instance
			// key is a random draw and is kept in currentCryptoKey, not in the shared key.
			this.currentCryptoKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			this.hiddenValue = Encrypt(decrypted, this.currentCryptoKey);
		}

		#endregion

		#region static methods

		/// <summary>
		/// Encrypts value using cryptoKey.
		/// </summary>
		/// <returns>encrypted value</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RawEncryptedVector3 Encrypt(Vector3 value)
		{
			return Encrypt(value, 0);
		}

		/// <summary>
		/// Encrypts value using provided key.
		/// </summary>
		/// <param name="key">If key is zero, default cryptoKey will be used</param>
		/// <returns>encrypted value</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RawEncryptedVector3 Encrypt(Vector3 value, int key)
		{
			RawEncryptedVector3 encrypted;
			
			// Zero stands for "use the shared static key", so zero can never be passed as an
			// explicit key here.
			if (key == 0)
			{
				key = cryptoKey;
			}
			encrypted.x = ObscuredFloat.Encrypt(value.x, key);
			encrypted.y = ObscuredFloat.Encrypt(value.y, key);
			encrypted.z = ObscuredFloat.Encrypt(value.z, key);
			
			return encrypted;
		}

		/// <summary>
		/// Decrypts value using cryptoKey.
		/// </summary>
		/// <param name="value">encrypted value, obtained from Encrypt or GetEncrypted method</param>
		/// <returns>decrypted value</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vector3 Decrypt(RawEncryptedVector3 value)
		{
			return Decrypt(value, 0);
		}

		/// <summary>
		/// Decrypts value using provided key.
		/// </summary>
		/// <param name="value">encrypted value, obtained from Encrypt or GetEncrypted method</param>
		/// <param name="key">If key is zero, default cryptoKey will be used</param>
		/// <returns>decrypted value</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vector3 Decrypt(RawEncryptedVector3 value, int key)
		{
			Vector3 decrypted;
			
			// Same rule as Encrypt: a key of zero selects the shared static key.
			if (key == 0)
			{
				key = cryptoKey;
			}
			decrypted.x = ObscuredFloat.Decrypt(value.x, key);
			decrypted.y = ObscuredFloat.Decrypt(value.y, key);
			decrypted.z = ObscuredFloat.Decrypt(value.z, key);
			
			return decrypted;
		}

		#endregion

		#region overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object other)
		{
			if (other is ObscuredVector3)
			{
				return this.InternalDecrypt().Equals(((ObscuredVector3)other).InternalDecrypt());
			}
			return this.InternalDecrypt().Equals(other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// The hash comes from the decrypted vector, so equal values hash alike whatever key
			// each one holds.
			return this.InternalDecrypt().GetHashCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return this.InternalDecrypt().ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ToString(string format)
		{
			return this.InternalDecrypt().ToString(format);
		}

		#endregion

		#region operators

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator ObscuredVector3(Vector3 value)
		{
			// The fake copy is recorded only while the detector runs. Otherwise it stays zero and
			// the tampering checks stay silent for this value.
			ObscuredVector3 dec = new ObscuredVector3(ObscuredVector3.Encrypt(value, ObscuredVector3.cryptoKey));
			if (ObscuredCheatingDetector.IsRunning)
			{
				dec.fakeValue = value;
			}
			return dec;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator Vector3(ObscuredVector3 value)
		{
			// Converting to Vector3 runs the same tampering check as any full decryption.
			return value.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredVector3 operator +(ObscuredVector3 a, ObscuredVector3 b)
		{
			// The plain result is converted back through the implicit operator, so it is encrypted
			// with the shared key and gets a new fake copy when the detector runs.
			return a.InternalDecrypt() + b.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredVector3 operator +(Vector3 a, ObscuredVector3 b)
		{
			return a + b.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredVector3 operator +(ObscuredVector3 a, Vector3 b)
		{
			return a.InternalDecrypt() + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredVector3 operator -(ObscuredVector3 a, ObscuredVector3 b)
		{
			return a.InternalDecrypt() - b.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredVector3 operator -(Vector3 a, ObscuredVector3 b)
		{
			return a - b.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredVector3 operator -(ObscuredVector3 a, Vector3 b)
		{
			return a.InternalDecrypt() - b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredVector3 operator -(ObscuredVector3 a)
		{
			return -a.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredVector3 operator *(ObscuredVector3 a, float d)
		{
			return a.InternalDecrypt() * d;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredVector3 operator *(float d, ObscuredVector3 a)
		{
			return d * a.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ObscuredVector3 operator /(ObscuredVector3 a, float d)
		{
			return a.InternalDecrypt() / d;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(ObscuredVector3 lhs, ObscuredVector3 rhs)
		{
			return lhs.InternalDecrypt() == rhs.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(Vector3 lhs, ObscuredVector3 rhs)
		{
			return lhs == rhs.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(ObscuredVector3 lhs, Vector3 rhs)
		{
			return lhs.InternalDecrypt() == rhs;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(ObscuredVector3 lhs, ObscuredVector3 rhs)
		{
			return lhs.InternalDecrypt() != rhs.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(Vector3 lhs, ObscuredVector3 rhs)
		{
			return lhs != rhs.InternalDecrypt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(ObscuredVector3 lhs, Vector3 rhs)
		{
			return lhs.InternalDecrypt() != rhs;
		}

		#endregion
	}
}
