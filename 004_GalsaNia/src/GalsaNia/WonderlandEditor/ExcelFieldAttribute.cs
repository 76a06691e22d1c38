/*
 * Links editor fields or properties to a table and column, and supplies their allowed values as an
 * exclusive dropdown. ExcelFieldConverter reads the ExcelFieldAttribute of the property being
 * edited and asks the static GetValidValues delegate for the values in that table and column.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace GalsaNia.WonderlandEditor
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ExcelFieldAttribute : Attribute
    {
        public string ColumnName { get; private set; }
        public string TableId { get; private set; }

        public ExcelFieldAttribute(string tableId, string columnName) { 
            TableId = tableId;
            ColumnName = columnName;
        }

    }

    public class ExcelFieldConverter : StringConverter
    {
        /// <summary>
        /// Static, shared by every converter in the editor. While it is null, every dropdown here
        /// is empty.
        /// </summary>
        public static GetValidValues GetValidValues;

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The context must carry a PropertyDescriptor. When GetValidValues is set, the
            // property must also have ExcelFieldAttribute, because the attribute is dereferenced.
            var attribute = (ExcelFieldAttribute)context.PropertyDescriptor.Attributes[typeof(ExcelFieldAttribute)];
            var values = new System.Collections.Generic.List<string>();
            if (GetValidValues != null)
            {
                values = GetValidValues(attribute.TableId, attribute.ColumnName).ToList();
            }
            return new StandardValuesCollection(values);
        }
    }
}
