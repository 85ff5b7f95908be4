/*
 * Static helpers for GUID and random-number creation, property access by dotted path, method
 * lookup and swapping two values. The three property helpers walk a path the same way. They split
 * it on '.' and resolve each segment with Type.GetProperty on the declared PropertyType of the
 * previous segment. A path therefore follows declared types, not runtime types: a property that
 * exists only on a derived runtime type is not found.
 */
using System;
using System.Reflection;

namespace Gravity
{
	public static class Utility
	{
		/// <inheritdoc cref="Guid.NewGuid" />
		public static Guid GenerateGuid()
		{
			return Guid.NewGuid();
		}

		public static string GenerateGuidString()
		{
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Fills four bytes from the cryptographic generator and reinterprets them as an int, so
		/// any int, including negatives, can come back.
		/// </summary>
		public static int GenerateRandomInt32()
		{
			var bytes = new byte[4];

			using (var generator = new System.Security.Cryptography.RNGCryptoServiceProvider())
				generator.GetBytes(bytes);

			return BitConverter.ToInt32(bytes, 0);
		}

		/// <summary>
		/// Resolves each segment in turn and returns the PropertyInfo of the last one. If any
		/// segment has no matching public property, it returns null. No instance is needed, so null
		/// intermediate values never matter here.
		/// </summary>
		public static PropertyInfo FindProperty(Type type, string propertyName)
		{
			var names = propertyName.Split('.');

			PropertyInfo prop = null;
			foreach (var name in names)
			{
				prop = type.GetProperty(name);
				if (prop == null)
				{
					return null;
				}

				type = prop.PropertyType;
			}

			return prop;
		}

		/// <summary>
		/// Once an intermediate value is null, the walk still checks the remaining names against
		/// declared types but stops reading values. For "A.B", a null A gives null, yet a
		/// misspelled B still throws.
		/// </summary>
		public static object GetPropertyValue(object obj, string propertyName)
		{
			if (obj == null)
			{
				throw new ArgumentNullException($"obj is null");
			}

			if (string.IsNullOrEmpty(propertyName))
			{
				throw new ArgumentNullException($"propertyName is null");
			}

			var names = propertyName.Split('.');

			object result = obj;
			Type type = obj.GetType();
			foreach (var name in names)
			{
				var prop = type.GetProperty(name);
				if (prop == null)
				{
					throw new ArgumentException(string.Format("Failed to find property {0} in {1}", propertyName, obj));
				}

				if (result != null)
				{
					result = prop.GetValue(result, null);
				}

				type = prop.PropertyType;
			}

			return result;
		}

		/// <summary>
		/// owner trails one step behind current, so after the loop it holds the owner of the final
		/// property. For "A.B.C" with A.B null, owner is null and the method returns false without
		/// setting anything. The loop also reads the final property's getter once before the set.
		/// </summary>
		public static bool SetPropertyValue(object obj, string propertyName, object value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException($"obj is null");
			}

			if (string.IsNullOrEmpty(propertyName))
			{
				throw new ArgumentNullException($"propertyName is null");
			}

			var names = propertyName.Split('.');

			Type type = obj.GetType();
			object current = obj;
			object owner = null;

			PropertyInfo prop = null;
			foreach (var name in names)
			{
				prop = type.GetProperty(name);
				if (prop == null)
				{
					throw new ArgumentException(string.Format("Failed to find property {0} in {1}", propertyName, obj));
				}

				owner = current;
				if (current != null)
				{
					current = prop.GetValue(current, null);
				}

				type = prop.PropertyType;
			}

			if (owner == null)
			{
				return false;
			}

			prop.SetValue(owner, value, null);

			return true;
		}

		public static MethodInfo GetMethod(Type type, string name)
		{
			// Finds public and non-public instance methods only; static methods are not matched.
			return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
		}

		public static void Swap<T>(ref T lhs, ref T rhs)
		{
			T temp = lhs;
			lhs = rhs;
			rhs = temp;
		}
	}
}
