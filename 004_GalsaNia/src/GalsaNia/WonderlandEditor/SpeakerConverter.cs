/*
 * Editor string converter that offers an exclusive dropdown of speaker names. Nine fixed names
 * come first, followed by the villager identifiers from the shared GetValidValues delegate when
 * that delegate is set.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GalsaNia.WonderlandEditor
{
    public class SpeakerConverter : StringConverter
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
            values.Add("owner");
            values.Add("player");
            values.Add("advisor");
            values.Add("gordak_portal");
            values.Add("sibling_portal");
            values.Add("male_cutscene");
            values.Add("female_cutscene");
            values.Add("player_combat");
            values.Add("advisor_combat");

            // Without a registered delegate, only the nine fixed speakers are listed.
            if (ExcelFieldConverter.GetValidValues != null)
            {
                values.AddRange(ExcelFieldConverter.GetValidValues("villagers", "identifier"));
            }

            return new StandardValuesCollection(values);
        }
    }
}
