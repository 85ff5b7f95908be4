using System;
using UnityEngine;

namespace Gravity.DataBinding.Converter
{
    /// <summary>
    /// Turns a bound value into the type a view needs.
    /// </summary>
    public interface IValueConverter
    {
        object Convert(object value, Type targetType);
    }

    /// <summary>
    /// Loads the asset named by the value from Resources, for example an icon name to a Sprite.
    /// </summary>
    public class ResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType)
        {
            var name = value as string;
            return string.IsNullOrEmpty(name) ? null : Resources.Load(name, targetType);
        }
    }
}

namespace Gravity.DataBinding
{
    /// <summary>
    /// The value converters of the views by name: every name gives the resource loader, which
    /// turns an icon name into the loaded icon.
    /// </summary>
    public class ValueConverterProvider
    {
        private static readonly ValueConverterProvider instance = new ValueConverterProvider();
        public static ValueConverterProvider Instance { get { return instance; } }

        private readonly Converter.IValueConverter resourceConverter = new Converter.ResourceConverter();

        public Converter.IValueConverter GetValueConverter(string name)
        {
            return resourceConverter;
        }
    }
}
