using System;
using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// The named binding sources of the running game. It exists from the first access, before any
    /// scene object. A path "Name.Property..." resolved from the manager starts at the source
    /// registered under Name, and PropertyChanged(Name) tells bindings that it was added or removed.
    /// </summary>
    public class BindingManager : INotifyPropertyChanged
    {
        private static readonly BindingManager instance = new BindingManager();
        public static BindingManager Instance { get { return instance; } }

        private readonly Dictionary<string, object> sources = new Dictionary<string, object>();

        public event Action<object, string> PropertyChanged;

        /// <summary>
        /// Registers source under name, replacing an earlier source of that name.
        /// </summary>
        public void AddSource(object source, string name)
        {
            sources[name] = source;
            OnPropertyChanged(name);
        }

        /// <summary>
        /// Removes every name under which this instance is registered.
        /// </summary>
        public void RemoveSource(object source)
        {
            var names = new List<string>();
            foreach (var pair in sources)
            {
                if (ReferenceEquals(pair.Value, source))
                {
                    names.Add(pair.Key);
                }
            }
            foreach (var name in names)
            {
                sources.Remove(name);
                OnPropertyChanged(name);
            }
        }

        public object GetSource(string name)
        {
            object source;
            sources.TryGetValue(name, out source);
            return source;
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, name);
            }
        }
    }
}
