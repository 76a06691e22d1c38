using System;

namespace GalsaNia.Core.DataBinding
{
    /// <summary>
    /// An observable value read and written without knowing its type; ValueChanged fires after
    /// each write.
    /// </summary>
    public interface IObservable
    {
        event Action ValueChanged;

        object GetValue();
        void SetValue(object value);
    }
}
