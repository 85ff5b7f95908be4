/*
 * The long counterpart of ObscuredInt: value XOR key stored per instance, a fresh key on each
 * conversion from long, and both fields serialized by Json.NET.
 */
using System;

namespace Gravity
{
	[Serializable]
	public struct ObscuredLong : IEquatable<ObscuredLong>
	{
		[Newtonsoft.Json.JsonProperty]
		private long value;
		[Newtonsoft.Json.JsonProperty]
		private long key;

		private ObscuredLong(long value, long key)
		{
			this.value = value;
			this.key = key;
		}

		// --------------------------------------------------------------------------------------------

		private long InternalDecrypt()
		{
			return Decrypt(value, key);
		}

		/// <summary>
		/// Example: 10 ^ 6 = 12 is stored, and 12 ^ 6 = 10 restores it; XOR works on all 64 bits
		/// with no overflow.
		/// </summary>
		public static long Encrypt(long value, long key)
		{
			return value ^ key;
		}

		public static long Decrypt(long value, long key)
		{
			return value ^ key;
		}

		public static long GetRandomKey()
		{
			// Takes its key from the 64-bit helper in ObscuredTypeUtility.
			return ObscuredTypeUtility.GetRandomKeyInt64();
		}

		// --------------------------------------------------------------------------------------------
		#region [C#] Other Implementations

		/// <inheritdoc />
		public override string ToString()                    { return this.InternalDecrypt().ToString(); }

		/// <inheritdoc />
		public bool Equals(ObscuredLong other)   
		{ 
			// Different keys for the same number make the stored fields differ, so equality falls
			// back to comparing decrypted longs.
			return (this.value == other.value && this.key == other.key) || InternalDecrypt() == other.InternalDecrypt();
		}

		/// <inheritdoc />
		public override bool Equals(object              obj) { return (obj is ObscuredLong) && Equals((ObscuredLong)obj); }
		/// <inheritdoc />
		public override int  GetHashCode()                   { return this.InternalDecrypt().GetHashCode(); }

		#endregion

		// --------------------------------------------------------------------------------------------
		#region Implicit operators

		public static implicit operator ObscuredLong(long value)                                    { long key = GetRandomKey(); return new ObscuredLong(Encrypt(value, key), key); }

		public static implicit operator long(ObscuredLong value)                                    { return value.InternalDecrypt(); }

		#endregion
	}
}
