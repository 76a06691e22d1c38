using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GalsaNia.WonderlandEditor
{
    /// <summary>
    /// Exclusive dropdown of special offers. It always starts with ANY_OFFER and always ends with
    /// NONE.
    /// </summary>
    public class SpecialOffersFieldConverter : StringConverter
    {
        public const string ANY_OFFER = "Any";
        public const string NONE = "None";

        public static GetValidSpecialOffers GetValidValues;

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
            // Insert 'Any' without optional product, because its needed out of the box.
            var values = new List<string> { ANY_OFFER };
            // If no handler is set, only "Any" and "None" are offered.
            if (GetValidValues != null)
            {
                values = values.Concat(GetValidValues()).ToList();
            }
            // Insert again as last item, to be able to delete SO references.
            values.Add(NONE);

            return new StandardValuesCollection(values);
        }
    }
}
