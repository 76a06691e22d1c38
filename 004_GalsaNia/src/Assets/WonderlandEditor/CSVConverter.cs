/*
 * Type converter that turns a List<string> into one comma-joined string; requests for any other
 * destination type go to the base TypeConverter.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Assets.WonderlandEditor
{
    public class CSVConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var list = value as List<string>;

            if (destinationType == typeof(string))
            {
                // Entries are joined with a bare comma, with no spaces or quoting: ["a", "b"]
                // becomes "a,b".
                return string.Join(",", list.ToArray());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

       
    }

}
