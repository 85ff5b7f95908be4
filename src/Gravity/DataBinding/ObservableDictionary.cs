/*
 * Wraps a Dictionary and raises CollectionChanged after each successful change, once the inner
 * dictionary already holds the new state. Setting the indexer on an existing key raises Replace
 * with the new and old pairs, and on a new key it raises Add. Removing a present key raises Remove
 * with the old pair, and Clear raises Reset with no items. Reads, lookups, copying and enumeration
 * go straight to the inner dictionary and raise nothing. Each event list is a one-element array or
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A dictionary that raises CollectionChanged on every change, whichever interface the change
    /// comes through; the items of the event are boxed KeyValuePair&lt;K, V&gt;.
    /// </summary>
    public class ObservableDictionary<K, V> : IDictionary<K, V>, INotifyCollectionChanged
    {
        private readonly Dictionary<K, V> dictionary = new Dictionary<K, V>();

        public event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;

        public V this[K key]
        {
            get { return dictionary[key]; }
            set
            {
                V old;
                // The old value is read first so that Replace can report it. A missing key goes
                // through Add, so d["a"] = 1 raises Add (a, 1), and then d["a"] = 2 raises Replace
                // with new (a, 2) and old (a, 1).
                if (dictionary.TryGetValue(key, out old))
                {
                    dictionary[key] = value;
                    OnCollectionChanged(NotifyCollectionChangedAction.Replace, new KeyValuePair<K, V>(key, value), new KeyValuePair<K, V>(key, old));
                }
                else
                {
                    Add(key, value);
                }
            }
        }

        public ICollection<K> Keys { get { return dictionary.Keys; } }
        public ICollection<V> Values { get { return dictionary.Values; } }
        public int Count { get { return dictionary.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(K key, V value)
        {
            // Dictionary.Add throws on a duplicate key before the event line, so a failed add
            // raises nothing.
            dictionary.Add(key, value);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, new KeyValuePair<K, V>(key, value), null);
        }

        public void Add(KeyValuePair<K, V> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Remove(K key)
        {
            V old;
            // A missing key returns false without touching the dictionary or raising an event.
            if (!dictionary.TryGetValue(key, out old))
            {
                return false;
            }
            dictionary.Remove(key);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, null, new KeyValuePair<K, V>(key, old));
            return true;
        }

        public bool Remove(KeyValuePair<K, V> item)
        {
            // Contains compares both the key and the value, so the pair is removed only when the
            // stored value equals item.Value. The event then comes from Remove(key).
            return Contains(item) && Remove(item.Key);
        }

        public void Clear()
        {
            dictionary.Clear();
            // Reset is raised even when the dictionary was already empty.
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, null, null);
        }

        public bool Contains(KeyValuePair<K, V> item)
        {
            return ((ICollection<KeyValuePair<K, V>>)dictionary).Contains(item);
        }

        public bool ContainsKey(K key)
        {
            return dictionary.ContainsKey(key);
        }

        public bool TryGetValue(K key, out V value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        public void CopyTo(KeyValuePair<K, V>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<K, V>>)dictionary).CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, object newItem, object oldItem)
        {
            // The handler is copied to a local, so a handler that unsubscribes between the null
            // check and the call cannot leave a null delegate.
            var handler = CollectionChanged;
            if (handler != null)
            {
                // The pairs arrive boxed, so only the null arguments from the callers produce null
                // lists.
                handler(this, new NotifyCollectionChangedEventArgs(action,
                    newItem == null ? null : new[] { newItem }, oldItem == null ? null : new[] { oldItem }));
            }
        }
    }
}
