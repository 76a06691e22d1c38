/*
 * Editor string converter that offers a fixed dropdown of entity identifiers. The list starts with
 * "park_extension" and then appends the "identifier" column of nine tables, in the order shown,
 * read through the static ExcelFieldConverter.GetValidValues delegate. When that delegate is not
 * set, only "park_extension" is offered. Duplicates across tables are kept.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GalsaNia.WonderlandEditor
{
    public class EntityConverter : StringConverter
    {
        /// <summary>
        /// Returning true for both supported and exclusive means the property grid shows a dropdown
        /// and accepts only the listed values.
        /// </summary>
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
            var values = new List<string>();
            values.Add("park_extension");
            // The delegate is checked again before each table, so a table is skipped only when the
            // delegate is null; while it stays null, all nine tables are skipped.
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("villagers", "identifier"));
            }
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("material_supplier", "identifier"));
            }
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("building", "identifier"));
            }
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("decoration", "identifier"));
            }
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("animals", "identifier"));
            }
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("plants", "identifier"));
            }
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("enclosures", "identifier"));
            }
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("containers", "identifier"));
            }
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("fishing_spots", "identifier"));
            }
            return new StandardValuesCollection(values);
        }
    }
}
