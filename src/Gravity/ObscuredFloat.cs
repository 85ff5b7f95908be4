/*
 * Keeps a float in memory only as its IEEE bit pattern XOR-ed with a random per-instance key.
 * Converting from float draws a fresh key, scrambles the bits and stores both parts. Converting
 * back XORs again and reads the bits as a float. The explicit-layout union lets the same four
 * bytes be viewed as float or int without arithmetic. Json.NET writes both the scrambled bits and
 * the key, so a round-tripped value decrypts to the same float.
 */
using System;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace Gravity
{
	/// <summary>
	/// Encrypted <c>float</c> wrapper. Provides automatic encryption and decryption.
	/// </summary>
	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		/// <summary>
		/// JsonIgnore on FloatValue means only IntValue is written for the union, so the two
		/// overlapping views are never both serialized.
		/// </summary>
		[JsonProperty]
		FloatIntUnion value;
		[JsonProperty]
		int                key;

		[StructLayout(LayoutKind.Explicit)]
		public struct FloatIntUnion
		{
			[FieldOffset(0)]
			[JsonIgnore]
			public         float FloatValue;

			[FieldOffset(0)]
			public int IntValue;
		}

		/// <summary>
		/// Takes bits that are already scrambled; only the implicit conversion from float builds
		/// new instances.
		/// </summary>
		private ObscuredFloat(int value, int key)
		{
			FloatIntUnion union = new FloatIntUnion();
			union.IntValue = value;

			this.value = union;
			this.key   = key;
		}

		// --------------------------------------------------------------------------------------------

		private float InternalDecrypt()
		{
			return Decrypt(this.value.IntValue, this.key);
		}

		/// <summary>
		/// Example: 1.0f has bits 0x3F800000. With key 0x0000FFFF the stored int is 0x3F80FFFF.
		/// Decrypt XORs back to 0x3F800000 and reads it as 1.0f.
		/// </summary>
		public static  int        Encrypt(float value, int key)
		{
			FloatIntUnion union = new FloatIntUnion();
			union.FloatValue = value;
			return union.IntValue ^ key;
		}

		public static float Decrypt(int value, int key)
		{
			FloatIntUnion union = new FloatIntUnion();
			union.IntValue = value ^ key;
			return union.FloatValue;
		}

		public static int GetRandomKey()
		{
			return ObscuredTypeUtility.GetRandomKeyInt32();
		}
		
		// --------------------------------------------------------------------------------------------

		// --------------------------------------------------------------------------------------------
		#region [C#] Other Implementations

		/// <inheritdoc />
		public override string ToString()                    { return this.InternalDecrypt().ToString(); }

		/// <inheritdoc />
		public          bool   Equals(ObscuredFloat other)   
		{ 
			// The fast path matches identical bits and key. Otherwise both sides are decrypted and
			// compared as floats. A NaN stored under different keys is therefore unequal, while
			// GetHashCode, also built from the decrypted value, agrees with equality for ordinary
			// numbers.
			return (this.value.IntValue == other.value.IntValue && this.key == other.key) || InternalDecrypt() == other.InternalDecrypt();
		}

		/// <inheritdoc />
		public override bool Equals(object              obj) { return (obj is ObscuredFloat) && Equals((ObscuredFloat)obj); }
		/// <inheritdoc />
		public override int  GetHashCode()                   { return this.InternalDecrypt().GetHashCode(); }

		#endregion


		// --------------------------------------------------------------------------------------------
		#region Operators (allow to use encrypted variable in mathematical and/or comparison operations)

		public static implicit operator ObscuredFloat(float value)                                      { int key = GetRandomKey(); return new ObscuredFloat(Encrypt(value, key), key); }

		/// <summary>
		/// Every read decrypts again; the float is never cached.
		/// </summary>
		public static implicit operator float(ObscuredFloat value)                                      { return value.InternalDecrypt(); }

		#endregion
	}
}
