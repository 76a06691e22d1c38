/*
 * Holds one value of T and raises ValueChanged after every assignment through Value. GetValue and
 * SetValue expose the same value as object. An implicit conversion lets an Observable<T> be used
 * where a T is expected.
 */
using System;

namespace GalsaNia.Core.DataBinding
{
    public class Observable<T> :IObservable
    {
        private T value;

        public Observable(T initialValue)
        {
            value = initialValue;
        }

        private Action ValueChangedInvoker;

        public event Action ValueChanged
        {
            add { ValueChangedInvoker += value; }
            remove { ValueChangedInvoker -= value; }
        }

        /// <summary>
        /// Re-entrancy guard. If a ValueChanged handler assigns Value again, that nested assignment
        /// returns without storing anything, so the outer value stands and handlers are not invoked
        /// recursively.
        /// </summary>
        private bool isSetting = false;

        public T Value{get
        {
            return value;
        }
        set
        {
            if (isSetting)
                return;
            isSetting = true;
            try
            {
                // No equality check is made, so assigning the same value still raises
                // ValueChanged.
                this.value = value;

                if (ValueChangedInvoker != null)
                    ValueChangedInvoker();
            }
            finally
            {
                isSetting = false;
            }
        }}

        public static implicit operator T(Observable<T> observable)
        {
            return observable.Value;
        }

        #region implementation of IObservable

        public object GetValue()
        {
            return Value;
        }

        public void SetValue(object value)
        {
            // Any object that is not a T makes the cast throw before Value is touched.
            Value = (T) value;
        }

        #endregion
    }
}
