using System.Collections.Generic;
using System.ComponentModel;

namespace GalsaNia.WonderlandEditor
{
    /// <summary>
    /// Exclusive editor dropdown of dialogue ids. If no GetValidValues handler is set, the dropdown stays
    /// empty.
    /// </summary>
    public class DialogueFieldConverter : StringConverter
    {
        public static GetValidDialogues GetValidValues;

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
            if (GetValidValues != null)
            {
                values.AddRange(GetValidValues());
            }
            return new StandardValuesCollection(values);
        }
    }
}
