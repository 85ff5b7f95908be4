/*
 * Property-level marker holding one name string, set at construction and read back through
 * AttributeName.
 */
using System;

namespace Gravity
{
	[AttributeUsage(AttributeTargets.Property)]
	public class MarkablePropertyAttribute : Attribute
	{
		private string attributeName;

		public string AttributeName
		{
			get { return attributeName; }
		}

		public MarkablePropertyAttribute(string attributeName)
		{
			this.attributeName = attributeName;
		}
	}
}
