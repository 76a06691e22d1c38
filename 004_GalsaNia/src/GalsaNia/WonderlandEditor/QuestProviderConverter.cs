using System.Collections.Generic;
using System.ComponentModel;

namespace GalsaNia.WonderlandEditor
{
    /// <summary>
    /// Exclusive editor dropdown of task providers: the advisor first, then the villager
    /// identifiers when a GetValidValues handler is set.
    /// </summary>
    public class QuestProviderConverter : StringConverter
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
            values.Add("advisor");
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("villagers", "identifier"));
            }
            return new StandardValuesCollection(values);
        }
    }
}
