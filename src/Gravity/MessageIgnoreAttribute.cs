/*
 * Parameterless property marker with no data; only its presence on a property matters.
 */
using System;

namespace Gravity
{
	[AttributeUsage(AttributeTargets.Property)]
	public class MessageIgnoreAttribute : Attribute
	{
		public MessageIgnoreAttribute()
		{

		}
	}
}
