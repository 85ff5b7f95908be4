using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Raised with the sender and the name of the changed property; a null or empty name means
    /// every property may have changed.
    /// </summary>
    public interface INotifyPropertyChanged
    {
        event Action<object, string> PropertyChanged;
    }
}
