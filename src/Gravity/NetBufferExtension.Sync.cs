/*
 * The delta side of NetBufferExtension: compares a live collection with the copy kept from the last
 * write, fills the lists of what to send, and brings the copy up to date. Removed means in the copy
 * only; added means new, or (dictionaries) a key whose value changed, which is then also removed
 * first, because the readers remove before they add. Lists come sorted, so a delta is repeatable.
 * cloneItems keeps JSON copies of objects in the copy, so later changes made in place still show.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gravity
{
	public static partial class NetBufferExtension
	{
		public static void SyncCollection<T>(ICollection<T> newCollection, ICollection<T> oldCollection,
			bool cloneItems, List<T> itemsToAdd, List<T> itemsToRemove)
			where T : IComparable<T>, IEquatable<T>
		{
			itemsToRemove.AddRange(oldCollection.Where(x => !newCollection.Contains(x)).OrderBy(x => x));
			itemsToAdd.AddRange(newCollection.Where(x => !oldCollection.Contains(x)).OrderBy(x => x));

			foreach (var item in itemsToRemove)
				oldCollection.Remove(item);
			foreach (var item in itemsToAdd)
				oldCollection.Add(Copy(item, cloneItems));
		}

		public static void SyncDictionary<K, V>(IDictionary<K, V> newDictionary, IDictionary<K, V> oldDictionary,
			bool cloneValues, Dictionary<K, V> dictionaryToAdd, List<K> keysToRemove)
			where K : IComparable<K> where V : IEquatable<V>
		{
			foreach (var key in newDictionary.Keys.OrderBy(x => x))
			{
				V oldValue, value = newDictionary[key];
				bool found = oldDictionary.TryGetValue(key, out oldValue);
				if (found && EqualityComparer<V>.Default.Equals(value, oldValue))
					continue;
				if (found)
					keysToRemove.Add(key);
				dictionaryToAdd.Add(key, value);
				oldDictionary[key] = Copy(value, cloneValues);
			}

			foreach (var key in oldDictionary.Keys.Where(x => !newDictionary.ContainsKey(x)).ToList())
			{
				keysToRemove.Add(key);
				oldDictionary.Remove(key);
			}
			keysToRemove.Sort();
		}

		/// <summary>
		/// Messages are kept by reference: a key whose value is another instance is removed and added
		/// again, an added message is marked wholly dirty so the reader's new instance gets every field,
		/// and a kept message goes to dictionaryToUpdate only while it has dirty fields.
		/// </summary>
		public static void SyncMessageDictionary<K, V>(IDictionary<K, V> newDictionary, IDictionary<K, V> oldDictionary,
			Dictionary<K, V> dictionaryToAdd, List<K> keysToRemove, Dictionary<K, V> dictionaryToUpdate)
			where K : IComparable<K> where V : IMessage, IMarkable
		{
			foreach (var key in newDictionary.Keys.OrderBy(x => x))
			{
				V oldValue, value = newDictionary[key];
				bool found = oldDictionary.TryGetValue(key, out oldValue);
				if (found && ReferenceEquals(value, oldValue))
				{
					if (value.DirtyFlags != 0)
						dictionaryToUpdate.Add(key, value);
					continue;
				}
				if (found)
					keysToRemove.Add(key);
				value.DirtyFlags = -1;
				dictionaryToAdd.Add(key, value);
				oldDictionary[key] = value;
			}

			foreach (var key in oldDictionary.Keys.Where(x => !newDictionary.ContainsKey(x)).ToList())
			{
				keysToRemove.Add(key);
				oldDictionary.Remove(key);
			}
			keysToRemove.Sort();
		}

		private static T Copy<T>(T value, bool clone)
		{
			return clone && value != null ? (T)value.ToJson().FromJson(value.GetType()) : value;
		}
	}
}
