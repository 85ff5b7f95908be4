/*
 * Holds an int as value XOR key, with a random key per instance that is drawn on each implicit
 * conversion from int. XOR with the same key undoes itself, so Encrypt and Decrypt do identical
 * work. Json.NET serializes both private fields, keeping the pair consistent.
 */
using System;

namespace Gravity
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		[Newtonsoft.Json.JsonProperty]
		private int value;
		[Newtonsoft.Json.JsonProperty]
		private int key;

		private ObscuredInt(int value, int key)
		{
			this.value = value;
			this.key = key;
		}

		// --------------------------------------------------------------------------------------------

		private int InternalDecrypt()
		{
			return Decrypt(value, key);
		}

		/// <summary>
		/// Example: 5 ^ 3 = 6 is stored; Decrypt gives 6 ^ 3 = 5. XOR never overflows.
		/// </summary>
		public static int Encrypt(int value, int key)
		{
			return value ^ key;
		}

		public static int Decrypt(int value, int key)
		{
			return value ^ key;
		}

		public static int GetRandomKey()
		{
			return ObscuredTypeUtility.GetRandomKeyInt32();
		}

		#region [C#] Other Implementations

		/// <inheritdoc />
		public override string ToString()                    { return this.InternalDecrypt().ToString(); }

		/// <inheritdoc />
		public bool Equals(ObscuredInt other)   
		{ 
			// The same number converted twice gets two keys and two stored values, so the fallback
			// decrypts both sides. This makes equal numbers compare equal, consistent with the
			// decrypted GetHashCode.
			return (this.value == other.value && this.key == other.key) || InternalDecrypt() == other.InternalDecrypt();
		}

		/// <inheritdoc />
		public override bool Equals(object              obj) { return (obj is ObscuredInt) && Equals((ObscuredInt)obj); }
		/// <inheritdoc />
		public override int  GetHashCode()                   { return this.InternalDecrypt().GetHashCode(); }

		#endregion

		// --------------------------------------------------------------------------------------------
		#region Implicit operators

		public static implicit operator ObscuredInt(int value)                                      { int key = GetRandomKey(); return new ObscuredInt(Encrypt(value, key), key); }

		public static implicit operator int(ObscuredInt value)                                      { return value.InternalDecrypt(); }

		#endregion
	}
}
