/*
 * Daily-map action whose barricade_id refers to an identifier in the "barricades" table.
 */
using System.ComponentModel;
using GalsaNia.WonderlandEditor;

namespace GalsaNia.Quatatia.Modules.DailyMap.Actions
{
    public class SpawnBarricadeAction : VODailyMapAction
    {
        [TypeConverter(typeof(ExcelFieldConverter))]
        [ExcelField("barricades", "identifier")]
        public string barricade_id { get; set; }
    }
}
