using System.Collections.Generic;
using System.ComponentModel;

namespace GalsaNia.WonderlandEditor
{
    /// <summary>
    /// Exclusive editor dropdown of a dialogue's initial owner. "none" comes first and leaves the
    /// dialogue without an owner; villager identifiers follow when a GetValidValues handler is set.
    /// </summary>
    public class OwnerConverter : StringConverter
    {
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
            values.Add("none");
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("villagers", "identifier"));
            }
            return new StandardValuesCollection(values);
        }
    }
}
