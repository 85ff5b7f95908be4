using System;
using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Connects a dotted path (property names, list indexes, source names under BindingManager)
    /// from a source to a property or field of a target. It follows PropertyChanged and
    /// CollectionChanged of every object on the path, so it binds when the path appears later
    /// and re-reads when a step of it changes. OneWay writes the value into the target (which may
    /// be write-only); OneWayToSource writes the target's value into the source.
    /// </summary>
    public class Binding : IBinding
    {
        public enum BindingMode
        {
            OneWay,
            OneWayToSource,
        }

        [Flags]
        public enum ControlFlags
        {
            None = 0,
            /// <summary> On unbinding, sets the target to its default value. </summary>
            ResetTargetValue = 1,
            /// <summary> On unbinding, sets the source property to its default value. </summary>
            ResetSourceValue = 2,
        }

        private readonly string[] segments;
        private readonly object target;
        private readonly string targetProperty;
        private readonly BindingMode mode;
        private readonly List<Action> unsubscribers = new List<Action>();
        private object source;
        /// <summary> The object that holds the last step of the path (the source for an empty path). </summary>
        private object owner;
        private bool refreshPending;

        public ControlFlags Flags { get; set; }
        public bool IsBound { get; private set; }

        public Binding(string path, object target, string targetProperty, BindingMode mode = BindingMode.OneWay)
        {
            this.segments = string.IsNullOrEmpty(path) ? new string[0] : path.Split('.');
            this.target = target;
            this.targetProperty = targetProperty;
            this.mode = mode;
        }

        public void Bind(object source)
        {
            this.source = source;
            Resolve();
        }

        public void Unbind()
        {
            Bind(null);
        }

        public void RefreshAfterBind()
        {
            if (refreshPending)
            {
                refreshPending = false;
                Refresh();
            }
        }

        private void Resolve()
        {
            foreach (var unsubscribe in unsubscribers)
            {
                unsubscribe();
            }
            unsubscribers.Clear();

            int last = segments.Length - 1;
            object obj = source;
            for (int i = 0; obj != null && i < last; i++)
            {
                Follow(obj, segments[i]);
                obj = BindingUtility.GetValue(obj, segments[i]);
            }
            if (obj == null)
            {
                if (IsBound)
                {
                    IsBound = false;
                    if ((Flags & ControlFlags.ResetTargetValue) != 0)
                    {
                        BindingUtility.SetValue(target, targetProperty, null);
                    }
                    if ((Flags & ControlFlags.ResetSourceValue) != 0 && last >= 0)
                    {
                        BindingUtility.SetValue(owner, segments[last], null);
                    }
                }
                owner = null;
                return;
            }
            if (last >= 0 && mode == BindingMode.OneWay)
            {
                Follow(obj, segments[last]);
            }
            owner = obj;
            IsBound = true;
            refreshPending = true;
            Refresh();
        }

        private void Refresh()
        {
            if (!IsBound)
            {
                return;
            }
            int last = segments.Length - 1;
            if (mode == BindingMode.OneWayToSource)
            {
                BindingUtility.SetValue(owner, segments[last], BindingUtility.GetValue(target, targetProperty));
            }
            else
            {
                BindingUtility.SetValue(target, targetProperty, last < 0 ? owner : BindingUtility.GetValue(owner, segments[last]));
            }
        }

        /// <summary>
        /// Resolves again when obj reports a change of the step named segment (or of everything).
        /// </summary>
        private void Follow(object obj, string segment)
        {
            var notifier = obj as INotifyPropertyChanged;
            if (notifier != null)
            {
                Action<object, string> onChanged = (sender, name) =>
                {
                    if (string.IsNullOrEmpty(name) || name == segment)
                    {
                        Resolve();
                    }
                };
                notifier.PropertyChanged += onChanged;
                unsubscribers.Add(() => notifier.PropertyChanged -= onChanged);
            }
            var collection = obj as INotifyCollectionChanged;
            if (collection != null)
            {
                Action<object, NotifyCollectionChangedEventArgs> onCollectionChanged = (sender, args) => Resolve();
                collection.CollectionChanged += onCollectionChanged;
                unsubscribers.Add(() => collection.CollectionChanged -= onCollectionChanged);
            }
        }
    }
}
