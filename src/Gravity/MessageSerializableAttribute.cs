/*
 * Parameterless property marker with no data; only its presence matters.
 */
using System;

namespace Gravity
{
	[AttributeUsage(AttributeTargets.Property)]
	public class MessageSerializableAttribute : Attribute
	{
		public MessageSerializableAttribute()
		{

		}
	}
}
