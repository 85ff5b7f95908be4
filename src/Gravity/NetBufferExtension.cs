/*
 * Serializes values into Lidgren buffers when their type is known only at runtime. The static
 * constructor scans Lidgren's message types and this class's own public static methods by name and
 * signature, building four type-to-method tables that WriteBoxedObject and ReadBoxedObject
 * consult, with enums sent as Int32. On top of that sit ushort-count-prefixed collections and
 * dictionaries in three flavours: boxed primitives, BSON-encoded objects, and IMessage values that
 * serialize themselves. Each delta variant writes removals, then additions (and, for message
 * dictionaries, updates), and its reader must consume the sections in exactly that order.
 */
using Lidgren.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Gravity
{
    public static partial class NetBufferExtension
    {
        /// <summary>
        /// Keyed by the value type a Lidgren method reads or writes, e.g. typeof(int); filled once
        /// in the static constructor and only read afterwards.
        /// </summary>
        private static readonly Dictionary<Type, MethodInfo> readMethods;
        private static readonly Dictionary<Type, MethodInfo> writeMethods;
        private static readonly Dictionary<Type, MethodInfo> readExtensionMethods;
        private static readonly Dictionary<Type, MethodInfo> writeExtensionMethods;

        static NetBufferExtension()
        {
            // Write/Read methods
            readMethods = new Dictionary<Type, MethodInfo>();
            foreach (var method in typeof(NetIncomingMessage).GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                // A reader qualifies only if its name suffix equals the CLR name of its return
                // type. ReadInt32 returning Int32 is kept under typeof(int), while a method named
                // ReadFloat returning Single would be skipped because "Float" differs from
                // "Single". When two methods qualify for one type, the later one in GetMethods
                // order wins.
                if (method.GetParameters().Length == 0 &&
                    method.Name.StartsWith("Read", StringComparison.InvariantCulture) &&
                    method.Name.Substring(4) == method.ReturnType.Name)
                {
                    readMethods[method.ReturnType] = method;
                }
            }

            writeMethods = new Dictionary<Type, MethodInfo>();
            foreach (var method in typeof(NetOutgoingMessage).GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                // Every public one-parameter Write overload is keyed by its parameter type;
                // overloads taking extra arguments such as a bit count are ignored.
                if (method.Name.Equals("Write", StringComparison.InvariantCulture))
                {
                    var parameters = method.GetParameters();
                    if (parameters.Length == 1)
                        writeMethods[parameters[0].ParameterType] = method;
                }
            }

            var type = typeof(NetBufferExtension);

            // Extension methods read
            readExtensionMethods = new Dictionary<Type, MethodInfo>();
            // Only public static methods with a single NetBuffer parameter are considered, so
            // private helpers like LoadBson and two-parameter readers like ReadObject are
            // excluded. Generic readers fail the name test too, since ReadCollection<T> returns
            // ICollection`1, not Collection.
            foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public))
            {
                var parameters = method.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType == typeof(NetBuffer) &&
                    method.Name.StartsWith("Read", StringComparison.InvariantCulture) &&
                    method.Name.Substring(4) == method.ReturnType.Name)
                {
                    readExtensionMethods[method.ReturnType] = method;
                }
            }

            // Extension methods write
            writeExtensionMethods = new Dictionary<Type, MethodInfo>();
            // Picks up the extension Write overloads in any part of this partial class, keyed by
            // their second parameter; WriteObject, WriteCollection and similar names do not match
            // the exact name "Write".
            foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public))
            {
                if (method.Name.Equals("Write", StringComparison.InvariantCulture))
                {
                    var parameters = method.GetParameters();
                    if (parameters.Length == 2 && parameters[0].ParameterType == typeof(NetBuffer))
                        writeExtensionMethods[parameters[1].ParameterType] = method;
                }
            }
        }

        /// <summary>
        /// A type counts as serializable only when both directions come from the same pair of
        /// tables. A type with a one-parameter Write overload but no matching parameterless Read
        /// method returns false, and enums return false here even though the boxed methods handle
        /// them.
        /// </summary>
        public static bool IsSerializableType(Type type)
        {
            if (writeMethods.ContainsKey(type) && readMethods.ContainsKey(type))
                return true;
            if (writeExtensionMethods.ContainsKey(type) && readExtensionMethods.ContainsKey(type))
                return true;

            return false;
        }

        /// <summary>
        /// The layout is a ushort byte count followed by the BSON bytes; a null result is sent as
        /// count 0, and anything over 65535 bytes throws before the buffer is touched.
        /// </summary>
        private static void WriteBson(NetBuffer buffer, object obj)
        {
            var data = JsonExtension.ToBson(obj);
            if (data == null)
            {
                buffer.Write((ushort)0);
                return;
            }
            if (data.Length > ushort.MaxValue)
                throw new ArgumentException("Object exceed max size");

            buffer.Write((ushort)data.Length);
            buffer.Write(data);
        }

        private static byte[] LoadBson(NetBuffer buffer)
        {
            // Count 0 maps back to null, mirroring the null case in WriteBson.
            int length = buffer.ReadUInt16();
            if (length == 0)
                return null;

            return buffer.ReadBytes(length);
        }

        /// <summary>
        /// Sends two strings: first the type's full name plus its assembly's simple name, which
        /// Type.GetType can resolve on the receiver, then the object as JSON. wrapper.obj must not
        /// be null, since GetType is called on it.
        /// </summary>
        public static void Write(this NetBuffer buffer, ObjectWrapper wrapper)
        {
            var type = wrapper.obj.GetType();
            string typeStr = string.Format("{0}, {1}", type.FullName, type.Assembly.GetName().Name);
            buffer.Write(typeStr);

            string objStr = wrapper.obj.ToJson();
            buffer.Write(objStr);
        }

        public static ObjectWrapper ReadObjectWrapper(this NetBuffer buffer)
        {
            // Only the game's own types and those the buffer reads directly are taken from a peer.
            var type = Type.GetType(buffer.ReadString());
            if (type != null && type.Assembly != typeof(ObjectWrapper).Assembly && !IsSerializableType(type))
                throw new ArgumentException("Type not allowed in object wrapper");
            // The second string is the JSON text, parsed as the resolved type; the two reads must
            // stay in the order Write(ObjectWrapper) produced them.
            return new ObjectWrapper(buffer.ReadString().FromJson(type));
        }

        private static void WriteEnum(this NetBuffer buffer, object value)
        {
            // Enums always travel as a 32-bit integer regardless of their underlying type;
            // Convert.ToInt32 throws OverflowException if a value does not fit in Int32.
            buffer.Write(Convert.ToInt32(value));
        }

        private static object ReadEnum(this NetBuffer buffer, Type type)
        {
            return Enum.ToObject(type, buffer.ReadInt32());
        }

        public static void WriteBoxedObject(this NetBuffer buffer, object value)
        {
            // Dispatch uses the runtime type of value, so a null value throws a
            // NullReferenceException here, and each derived type needs its own table entry.
            var type = value.GetType();
            if (type.IsEnum)
            {
                WriteEnum(buffer, value);
                return;
            }

            MethodInfo method;
            // Lidgren methods are invoked on the buffer itself; extension methods are static, so
            // the buffer is passed as their first argument.
            if (writeMethods.TryGetValue(type, out method))
                method.Invoke(buffer, new[] { value });
            else if (writeExtensionMethods.TryGetValue(type, out method))
                method.Invoke(null, new[] { buffer, value });
            else
                throw new ArgumentException("Failed to find write method for type " + type);
        }

        public static object ReadBoxedObject(this NetBuffer buffer, Type type)
        {
            // Reading dispatches on the type the caller asks for, not on anything in the stream,
            // so it must equal the writer's runtime type. An int written boxed takes 4 bytes;
            // reading it back as long would consume 8 and misalign every later field.
            if (type.IsEnum)
                return ReadEnum(buffer, type);

            MethodInfo method;
            if (readMethods.TryGetValue(type, out method))
                return method.Invoke(buffer, null);
            else if (readExtensionMethods.TryGetValue(type, out method))
                return method.Invoke(null, new object[] { buffer });
            else
                throw new ArgumentException("Failed to find read method for type " + type);
        }

        public static T ReadBoxedObject<T>(this NetBuffer buffer)
        {
            return (T)buffer.ReadBoxedObject(typeof(T));
        }

        public static void WritePrimitiveCollection<T>(this NetBuffer buffer, ICollection<T> collection)
        {
            // The count is a ushort, so at most 65535 items; a null collection is not accepted
            // here, unlike WriteCollection.
            if (collection.Count > ushort.MaxValue)
                throw new ArgumentException("Count exceed max value");
            buffer.Write((ushort)collection.Count);
            foreach (var item in collection)
                buffer.WriteBoxedObject(item);
        }

        public static void ReadPrimitiveCollection<T>(this NetBuffer buffer, ICollection<T> collection)
        {
            int count = buffer.ReadUInt16();
            // The target is cleared before filling, so its previous contents are replaced rather
            // than merged.
            collection.Clear();
            for (int i = 0; i < count; ++i)
            {
                var item = buffer.ReadBoxedObject<T>();
                collection.Add(item);
            }
        }

        public static ICollection<T> ReadPrimitiveCollection<T>(this NetBuffer buffer)
        {
            var collection = new List<T>();
            buffer.ReadPrimitiveCollection(collection);
            return collection;
        }

        public static void WritePrimitiveDictionary<K, V>(this NetBuffer buffer, IDictionary<K, V> dictionary)
        {
            if (dictionary.Count > ushort.MaxValue)
                throw new ArgumentException("Count exceed max value");
            buffer.Write((ushort)dictionary.Count);
            foreach (var pair in dictionary)
            {
                buffer.WriteBoxedObject(pair.Key);
                buffer.WriteBoxedObject(pair.Value);
            }
        }

        public static void ReadPrimitiveDictionary<K, V>(this NetBuffer buffer, IDictionary<K, V> dictionary)
        {
            int count = buffer.ReadUInt16();
            dictionary.Clear();
            for (int i = 0; i < count; ++i)
            {
                var key = buffer.ReadBoxedObject<K>();
                var value = buffer.ReadBoxedObject<V>();
                dictionary.Add(key, value);
            }
        }

        public static IDictionary<K, V> ReadPrimitiveDictionary<K, V>(this NetBuffer buffer)
        {
            var dictionary = new Dictionary<K, V>();
            buffer.ReadPrimitiveDictionary(dictionary);
            return dictionary;
        }

        public static void WritePrimitiveCollectionDelta<T>(this NetBuffer writer,
            ICollection<T> newCollection, ICollection<T> oldCollection)
            where T : System.IComparable<T>, IEquatable<T>
        {
            var itemsToRemove = new List<T>();
            var itemsToAdd = new List<T>();
            // SyncCollection receives two empty lists to fill; the reader expects the removal list
            // first and the addition list second, both written as primitive collections.
            SyncCollection(newCollection, oldCollection, false, itemsToAdd, itemsToRemove);

            writer.WritePrimitiveCollection(itemsToRemove);
            writer.WritePrimitiveCollection(itemsToAdd);
        }

        public static void ReadPrimitiveCollectionDelta<T>(this NetBuffer reader,
            ICollection<T> collection) where T : System.IComparable<T>, IEquatable<T>
        {
            var itemsToRemove = reader.ReadPrimitiveCollection<T>();
            var itemsToAdd = reader.ReadPrimitiveCollection<T>();

            // Removals are applied before additions, so an item listed in both sections ends up in
            // the collection; each Remove drops at most one matching element.
            foreach (var item in itemsToRemove)
                collection.Remove(item);
            foreach (var item in itemsToAdd)
                collection.Add(item);
        }

        public static void WritePrimitiveDictionaryDelta<K, V>(this NetBuffer writer,
            IDictionary<K, V> newDictionary, IDictionary<K, V> oldDictionary)
            where K : System.IComparable<K> where V : IEquatable<V>
        {
            var keyCollectionToRemove = new List<K>();
            var dictionaryToAdd = new Dictionary<K, V>();
            SyncDictionary(newDictionary, oldDictionary, false, dictionaryToAdd, keyCollectionToRemove);

            writer.WritePrimitiveCollection(keyCollectionToRemove);
            writer.WritePrimitiveDictionary(dictionaryToAdd);
        }

        public static void ReadPrimitiveDictionaryDelta<K, V>(this NetBuffer reader,
            IDictionary<K, V> dictionary) where K : System.IComparable<K> where V : IEquatable<V>
        {
            var keyCollectionToRemove = reader.ReadPrimitiveCollection<K>();
            var dictionaryToAdd = reader.ReadPrimitiveDictionary<K, V>();

            foreach (var key in keyCollectionToRemove)
                dictionary.Remove(key);
            // For a Dictionary target, adding a key that is still present throws
            // ArgumentException, so an added key must be absent after the removals.
            foreach (var pair in dictionaryToAdd)
                dictionary.Add(pair);
        }

        public static void Write(this NetBuffer buffer, DateTime dateTime)
        {
            // ToBinary packs the DateTime's Kind together with its ticks into one Int64, which
            // FromBinary restores.
            buffer.Write(dateTime.ToBinary());
        }

        public static DateTime ReadDateTime(this NetBuffer buffer)
        {
            return DateTime.FromBinary(buffer.ReadInt64());
        }

        public static void Write(this NetBuffer buffer, TimeSpan timeSpan)
        {
            // Sent as its raw Int64 tick count.
            buffer.Write(timeSpan.Ticks);
        }

        public static TimeSpan ReadTimeSpan(this NetBuffer buffer)
        {
            return new TimeSpan(buffer.ReadInt64());
        }

        public static void WriteObject(this NetBuffer buffer, object obj)
        {
            // Objects of any type are encoded through BSON rather than the boxed tables, limited
            // to 65535 bytes each.
            WriteBson(buffer, obj);
        }

        public static object ReadObject(this NetBuffer buffer, Type type)
        {
            return LoadBson(buffer).FromBson(type);
        }

        public static T ReadObject<T>(this NetBuffer buffer)
        {
            return (T)buffer.ReadObject(typeof(T));
        }

        public static void WriteCollection<T>(this NetBuffer buffer, ICollection<T> collection)
        {
            // A null collection is written as count 0, so the reader receives an empty collection
            // rather than null.
            if (collection == null)
            {
                buffer.Write((ushort)0);
                return;
            }
            if (collection.Count > ushort.MaxValue)
                throw new ArgumentException("Count exceed max value");

            buffer.Write((ushort)collection.Count);
            foreach (var item in collection)
                buffer.WriteObject(item);
        }

        public static void ReadCollection<T>(this NetBuffer buffer, ICollection<T> collection)
        {
            int count = buffer.ReadUInt16();
            collection.Clear();
            for (int i = 0; i < count; ++i)
            {
                var item = buffer.ReadObject<T>();
                collection.Add(item);
            }
        }

        public static ICollection<T> ReadCollection<T>(this NetBuffer buffer)
        {
            var collection = new List<T>();
            buffer.ReadCollection(collection);
            return collection;
        }

        public static void WriteCollectionDelta<T>(this NetBuffer writer, 
            ICollection<T> newCollection, ICollection<T> oldCollection)
            where T : System.IComparable<T>, IEquatable<T>
        {
            var itemsToRemove = new List<T>();
            var itemsToAdd = new List<T>();
            SyncCollection(newCollection, oldCollection, true, itemsToAdd, itemsToRemove);

            // The section order matches the primitive delta, but every item is BSON-encoded, which
            // changes the byte layout, so reader and writer must use the matching pair.
            writer.WriteCollection(itemsToRemove);
            writer.WriteCollection(itemsToAdd);
        }

        public static void ReadCollectionDelta<T>(this NetBuffer reader, 
            ICollection<T> collection) where T : System.IComparable<T>, IEquatable<T>
        {
            var itemsToRemove = reader.ReadCollection<T>();
            var itemsToAdd = reader.ReadCollection<T>();

            foreach (var item in itemsToRemove)
                collection.Remove(item);
            foreach (var item in itemsToAdd)
                collection.Add(item);
        }


        public static void WriteDictionary<K, V>(this NetBuffer buffer, IDictionary<K, V> dictionary)
        {
            if (dictionary == null)
            {
                buffer.Write((ushort)0);
                return;
            }
            if (dictionary.Count > ushort.MaxValue)
                throw new ArgumentException("Count exceed max value");

            buffer.Write((ushort)dictionary.Count);
            foreach (var pair in dictionary)
            {
                buffer.WriteBoxedObject(pair.Key);
                // Keys use the boxed tables while values are BSON-encoded, so K must be a type
                // WriteBoxedObject can handle.
                buffer.WriteObject(pair.Value);
            }
        }

        public static void ReadDictionary<K, V>(this NetBuffer buffer, IDictionary<K, V> dictionary)
        {
            int count = buffer.ReadUInt16();
            dictionary.Clear();
            for (int i = 0; i < count; ++i)
            {
                var key = buffer.ReadBoxedObject<K>();
                var value = buffer.ReadObject<V>();
                dictionary.Add(key, value);
            }
        }

        public static IDictionary<K, V> ReadDictionary<K, V>(this NetBuffer buffer)
        {
            var dictionary = new Dictionary<K, V>();
            buffer.ReadDictionary(dictionary);
            return dictionary;
        }

        public static void WriteDictionaryDelta<K, V>(this NetBuffer writer,
            IDictionary<K, V> newDictionary, IDictionary<K, V> oldDictionary)
            where K : System.IComparable<K> where V : IEquatable<V>
        {
            var keyCollectionToRemove = new List<K>();
            var dictionaryToAdd = new Dictionary<K, V>();
            SyncDictionary(newDictionary, oldDictionary, true, dictionaryToAdd, keyCollectionToRemove);

            // Removed keys go as a primitive collection and additions as a BSON-valued dictionary;
            // ReadDictionaryDelta reads them back in that order.
            writer.WritePrimitiveCollection(keyCollectionToRemove);
            writer.WriteDictionary(dictionaryToAdd);
        }

        public static void ReadDictionaryDelta<K, V>(this NetBuffer reader,
            IDictionary<K, V> dictionary) where K : System.IComparable<K> where V : IEquatable<V>
        {
            var keyCollectionToRemove = reader.ReadPrimitiveCollection<K>();
            var dictionaryToAdd = reader.ReadDictionary<K, V>();

            foreach (var key in keyCollectionToRemove)
                dictionary.Remove(key);
            foreach (var pair in dictionaryToAdd)
                dictionary.Add(pair);
        }

        public static void WriteMessage(this NetBuffer buffer, IMessage message)
        {
            // The message writes its own fields; ReadMessage fills an existing instance, so both
            // sides must agree on the field order inside Serialize and Deserialize.
            message.Serialize(buffer);
        }

        public static void ReadMessage(this NetBuffer buffer, IMessage message)
        {
            message.Deserialize(buffer);
        }

        public static void WriteMessageCollection<T>(this NetBuffer buffer, ICollection<T> collection)
            where T : IMessage
        {
            if (collection.Count > ushort.MaxValue)
                throw new ArgumentException("Count exceed max value");
            buffer.Write((ushort)collection.Count);
            foreach (var item in collection)
                buffer.WriteMessage(item);
        }

        public static void ReadMessageCollection<T>(this NetBuffer buffer, ICollection<T> collection)
            where T : IMessage, new()
        {
            var count = buffer.ReadUInt16();
            collection.Clear();
            for (int i = 0; i < count; ++i)
            {
                // Each element is a fresh instance from the parameterless constructor, then filled
                // from the stream.
                var item = new T();
                buffer.ReadMessage(item);
                collection.Add(item);
            }
        }

        public static void WriteMessageDictionary<K, V>(this NetBuffer buffer, IDictionary<K, V> collection)
            where V : IMessage
        {
            if (collection.Count > ushort.MaxValue)
                throw new ArgumentException("Count exceed max value");
            buffer.Write((ushort)collection.Count);
            foreach (var pair in collection)
            {
                buffer.WriteBoxedObject(pair.Key);
                buffer.WriteMessage(pair.Value);
            }
        }

        public static void ReadMessageDictionary<K, V>(this NetBuffer buffer, IDictionary<K, V> dictionary)
            where V : IMessage, new()
        {
            var count = buffer.ReadUInt16();
            dictionary.Clear();
            for (int i = 0; i < count; ++i)
            {
                var key = buffer.ReadBoxedObject<K>();
                var value = new V();
                buffer.ReadMessage(value);
                dictionary.Add(key, value);
            }
        }

        public static void PopulateMessageDictionary<K, V>(this NetBuffer buffer, IDictionary<K, V> dictionary)
            where V : IMessage
        {
            // Unlike ReadMessageDictionary, nothing is cleared or created: each key must already
            // exist, and the stream is read into that existing value. An unknown key throws,
            // leaving the entries read before it already updated.
            int count = buffer.ReadUInt16();
            for (int i = 0; i < count; ++i)
            {
                K key = buffer.ReadBoxedObject<K>();
                V value;
                if (!dictionary.TryGetValue(key, out value))
                    throw new ArgumentException("Invalid key " + key);
                buffer.ReadMessage(value);
            }
        }

        public static void WriteMessageDictionaryDelta<K, V>(this NetBuffer writer, 
            IDictionary<K, V> newDictionary, IDictionary<K, V> oldDictionary)
            where K : System.IComparable<K> where V : IMessage, IMarkable
        {
            var keyCollectionToRemove = new List<K>();
            var dictionaryToAdd = new Dictionary<K, V>();
            var dictionaryToUpdate = new Dictionary<K, V>();
            // Three sections follow: removed keys, added entries written in full, and updated
            // entries; the same WriteMessageDictionary layout serves both of the last two.
            SyncMessageDictionary(newDictionary, oldDictionary, dictionaryToAdd, 
                keyCollectionToRemove, dictionaryToUpdate);

            writer.WritePrimitiveCollection(keyCollectionToRemove);
            writer.WriteMessageDictionary(dictionaryToAdd);
            writer.WriteMessageDictionary(dictionaryToUpdate);
        }

        public static void ReadMessageDictionaryDelta<K, V>(this NetBuffer reader, 
            IDictionary<K, V> dictionary) where K : System.IComparable<K> where V : IMessage, IMarkable, new()
        {
            var keysToRemove = new List<K>();
            // Removals are applied as soon as they are read, before the added entries are decoded.
            reader.ReadPrimitiveCollection(keysToRemove);

            foreach (var key in keysToRemove)
                dictionary.Remove(key);

            var dictionaryToAdd = new Dictionary<K, V>();
            reader.ReadMessageDictionary(dictionaryToAdd);
            foreach (var pair in dictionaryToAdd)
                dictionary.Add(pair);

            // Updates are read last and straight into the dictionary, which by now holds the added
            // entries too; each update key must be present, otherwise PopulateMessageDictionary
            // throws.
            reader.PopulateMessageDictionary(dictionary);
        }
    }
}
