/*
 * Collection<T> sends Add, Insert, indexer set, Remove, RemoveAt and Clear through the four
 * overrides. Each override changes the list through base first and then raises its event. AddRange
 * writes to Items directly and skips them, so a batch raises one Add event instead of one per
 * item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A list that raises CollectionChanged on every change, so list views can follow it.
    /// </summary>
    public class ObservableList<T> : Collection<T>, INotifyCollectionChanged
    {
        public event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;

        /// <summary>
        /// Appends every item and raises a single Add event for them.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            // The input is copied first so it is enumerated only once and the event carries a
            // fixed snapshot. Empty input still raises Add with an empty list.
            var added = new List<T>(items);
            foreach (var item in added)
            {
                Items.Add(item);
            }
            OnCollectionChanged(NotifyCollectionChangedAction.Add, added, null);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, new[] { item }, null);
        }

        protected override void SetItem(int index, T item)
        {
            // The old item is read before base replaces it, because the Replace event needs it.
            T old = this[index];
            base.SetItem(index, item);
            OnCollectionChanged(NotifyCollectionChangedAction.Replace, new[] { item }, new[] { old });
        }

        protected override void RemoveItem(int index)
        {
            // The item is captured before base removes it, because its index no longer holds it
            // afterwards.
            T old = this[index];
            base.RemoveItem(index);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, null, new[] { old });
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, null, null);
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, IList newItems, IList oldItems)
        {
            // A local copy keeps the null check and the call on the same delegate.
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new NotifyCollectionChangedEventArgs(action, newItems, oldItems));
            }
        }
    }
}
