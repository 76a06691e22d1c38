using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalsaNia.Animations.Config
{
    /// <summary>
    /// Properties of a config by key; values are kept as strings and converted on each read.
    /// </summary>
    public class PropertyCollection : Dictionary<string, Property>
    {
        /// <summary>
        /// Missing, empty or unconvertible values give the default; numbers are read with the
        /// invariant culture ("1.5").
        /// </summary>
        public T GetProperty<T>(string key, T defaultValue = default(T))
        {
            Property property;
            if (!TryGetValue(key, out property) || property == null || string.IsNullOrEmpty(property.Value))
                return defaultValue;

            try
            {
                return (T)Convert.ChangeType(property.Value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
            catch (InvalidCastException)
            {
                return defaultValue;
            }
            catch (OverflowException)
            {
                return defaultValue;
            }
        }
    }
}
