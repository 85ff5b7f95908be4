/*
 * Produces obscuring keys, as int or long, from the hash codes of newly created GUIDs.
 */
using System;

namespace Gravity
{
	public static class ObscuredTypeUtility
	{
		public static long GetRandomKeyInt64()
		{
			int high = Guid.NewGuid().GetHashCode();
			int low = Guid.NewGuid().GetHashCode();
			return high | low;
		}

		public static int GetRandomKeyInt32()
		{
			return Guid.NewGuid().GetHashCode();
		}
	}
}
