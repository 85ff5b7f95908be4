/*
 * Class-only marker for message code generation. Its two flags have no setters, so the constructor
 * arguments at the point of use fix them, and readers see them only through the read-only
 * properties.
 */
using System;

namespace Gravity
{
	[AttributeUsage(AttributeTargets.Class)]
	public class MessageCodeGenerationAttribute : Attribute
	{
		private bool notifyPropertyChangedEnabled;
		private bool markableEnabled;

		public bool NotifyPropertyChangedEnabled
		{
			get { return notifyPropertyChangedEnabled; }
		}

		public bool MarkableEnabled
		{
			get { return markableEnabled; }
		}

		/// <param name="notifyPropertyChangedEnabled">是否需要通知属性改变 默认不需要</param>
		/// <param name="markableEnabled">是否需要更新标记 默认需要</param>
		public MessageCodeGenerationAttribute(bool notifyPropertyChangedEnabled = false, bool markableEnabled = true)
		{
			this.notifyPropertyChangedEnabled = notifyPropertyChangedEnabled;
			this.markableEnabled = markableEnabled;
		}
	}
}
