/*
 * Keeps a double in memory only as its 64-bit IEEE pattern XOR-ed with a random long key per
 * instance. An explicit-layout union lets the same eight bytes be viewed as double or long.
 * Converting from double draws a key and scrambles the bits; converting back XORs again and
 * reinterprets them. Json.NET writes the long view and the key, so deserialized values decrypt to
 * the same double.
 */
using System;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace Gravity
{
	/// <summary>
	/// Encrypted <c>double</c> wrapper. Provides automatic encryption and decryption.
	/// </summary>
	[Serializable]
	public struct ObscuredDouble : IEquatable<ObscuredDouble>
	{
		/// <summary>
		/// Only LongValue is serialized, because DoubleValue is marked JsonIgnore on the
		/// overlapping field.
		/// </summary>
		[JsonProperty]
		DoubleLongUnion value;
		[JsonProperty]
		long                key;

		[StructLayout(LayoutKind.Explicit)]
		public struct DoubleLongUnion
		{
			[FieldOffset(0)]
			[JsonIgnore]
			public         double DoubleValue;

			[FieldOffset(0)]
			public long LongValue;
		}

		private ObscuredDouble(long value, long key)
		{
			DoubleLongUnion union = new DoubleLongUnion();
			union.LongValue = value;

			this.value = union;
			this.key   = key;
		}

		// --------------------------------------------------------------------------------------------

		private double InternalDecrypt()
		{
			return Decrypt(this.value.LongValue, this.key);
		}

		/// <summary>
		/// Example: 1.0 has bits 0x3FF0000000000000. With key 0xFF the stored long is
		/// 0x3FF00000000000FF, and Decrypt XORs back to 1.0.
		/// </summary>
		public static long     Encrypt(double value, long key)
		{
			DoubleLongUnion union = new DoubleLongUnion();
			union.DoubleValue = value;
			return union.LongValue ^ key;
		}

		public static double Decrypt(long value, long key)
		{
			DoubleLongUnion union = new DoubleLongUnion();
			union.LongValue = value ^ key;
			return union.DoubleValue;
		}

		public static long GetRandomKey()
		{
			return ObscuredTypeUtility.GetRandomKeyInt64();
		}
		
		// --------------------------------------------------------------------------------------------

		// --------------------------------------------------------------------------------------------
		#region [C#] Other Implementations

		/// <inheritdoc />
		public override string ToString()                    { return this.InternalDecrypt().ToString(); }

		/// <inheritdoc />
		public          bool   Equals(ObscuredDouble other)    
		{ 
			// Identical bits and key match at once. Otherwise the decrypted doubles are compared,
			// so NaN under differing keys compares unequal.
			return (this.value.LongValue == other.value.LongValue && this.key == other.key) || InternalDecrypt() == other.InternalDecrypt();
		}

		/// <inheritdoc />
		public override bool Equals(object                obj) { return (obj is ObscuredDouble) && Equals((ObscuredDouble)obj); }
		/// <inheritdoc />
		public override int  GetHashCode()                     { return this.InternalDecrypt().GetHashCode(); }

		#endregion


		// --------------------------------------------------------------------------------------------
		#region Implicit operators

		public static implicit operator ObscuredDouble(double value)                                  { long key = GetRandomKey(); return new ObscuredDouble(Encrypt(value, key), key); }

		public static implicit operator double(ObscuredDouble value)                                  { return value.InternalDecrypt(); }

		#endregion
	}
}
