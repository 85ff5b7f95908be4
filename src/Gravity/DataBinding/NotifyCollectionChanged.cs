using System;
using System.Collections;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Clear() of the observable collections raises Reset; Clear names the same event for
    /// handlers that switch on it.
    /// </summary>
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Move,
        Reset,
        Clear = Reset,
    }

    public class NotifyCollectionChangedEventArgs
    {
        public NotifyCollectionChangedAction Action { get; private set; }
        public IList NewItems { get; private set; }
        public IList OldItems { get; private set; }

        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList newItems, IList oldItems)
        {
            Action = action;
            NewItems = newItems;
            OldItems = oldItems;
        }
    }

    /// <summary>
    /// Implemented by ObservableList and ObservableDictionary, so a binding can follow a path
    /// through an index without knowing the item type.
    /// </summary>
    public interface INotifyCollectionChanged
    {
        event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;
    }
}
