/*
 * Property- or field-level marker carrying a Type that is fixed at construction and read back through
 * PropertyType.
 */
using System;

namespace Gravity
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class MessagePropertyTypeAttribute : Attribute
	{
		private Type propertyType;

		public Type PropertyType
		{
			get { return propertyType; }
		}

		public MessagePropertyTypeAttribute(Type type)
		{
			this.propertyType = type;
		}
	}
}
