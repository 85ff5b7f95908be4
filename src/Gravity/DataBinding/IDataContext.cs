using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Gives the bindings of the binders below it their source; DataContext is the scene component.
    /// </summary>
    public interface IDataContext
    {
        /// <summary>
        /// Setting it binds every binding of the context to the new source.
        /// </summary>
        object Source { get; set; }

        void AddBinding(IBinding binding);
        void AddBinding(List<IBinding> bindings);
        void RemoveBinding(IBinding binding);
        void RemoveBinding(List<IBinding> bindings);
    }
}
