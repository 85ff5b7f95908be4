using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Path resolution shared by Binding and by whoever reads a bound value by path.
    /// </summary>
    public static partial class BindingUtility
    {
        private const BindingFlags MemberFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The value at a dotted path from source, resolved as Binding resolves it: each step is a
        /// source name (on BindingManager), an index (on a list) or a public property or field;
        /// null when a step is missing. ResolvePath(BindingManager.Instance, "Startup.Progress")
        /// reads the Progress of the source registered as "Startup".
        /// </summary>
        public static object ResolvePath(object source, string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                foreach (var segment in path.Split('.'))
                {
                    if (source == null)
                    {
                        return null;
                    }
                    source = GetValue(source, segment);
                }
            }
            return source;
        }

        /// <summary>
        /// One step of a path; null when obj has no such step.
        /// </summary>
        public static object GetValue(object obj, string name)
        {
            var manager = obj as BindingManager;
            if (manager != null)
            {
                return manager.GetSource(name);
            }
            var list = obj as IList;
            int index;
            if (list != null && int.TryParse(name, out index))
            {
                return index >= 0 && index < list.Count ? list[index] : null;
            }
            var property = FindProperty(obj.GetType(), name);
            if (property != null)
            {
                return property.CanRead ? property.GetValue(obj, null) : null;
            }
            var field = FindField(obj.GetType(), name);
            return field != null ? field.GetValue(obj) : null;
        }

        /// <summary>
        /// Writes value, converted to the member's type, into the property or field name of obj.
        /// </summary>
        public static void SetValue(object obj, string name, object value)
        {
            var property = FindProperty(obj.GetType(), name);
            if (property != null)
            {
                property.SetValue(obj, ConvertValue(value, property.PropertyType), null);
                return;
            }
            var field = FindField(obj.GetType(), name);
            if (field != null)
            {
                field.SetValue(obj, ConvertValue(value, field.FieldType));
            }
        }

        /// <summary>
        /// Simple conversions: null to the default value, numbers and enums to one another,
        /// anything to string.
        /// </summary>
        public static object ConvertValue(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
            }
            if (type == typeof(string))
            {
                return value.ToString();
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The most derived public property of that name (a derived class may hide one).
        /// </summary>
        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, MemberFlags);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            return null;
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name, MemberFlags);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }
    }
}
