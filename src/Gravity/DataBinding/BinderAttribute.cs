using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Marks a component that binds view data through a data context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BinderAttribute : Attribute
    {
    }
}
