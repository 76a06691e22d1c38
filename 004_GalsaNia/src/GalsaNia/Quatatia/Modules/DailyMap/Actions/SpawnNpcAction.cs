/*
 * Daily-map action whose villager_id refers to an identifier in the "villagers" table.
 */
using System.ComponentModel;
using GalsaNia.WonderlandEditor;

namespace GalsaNia.Quatatia.Modules.DailyMap.Actions
{
    public class SpawnNpcAction : VODailyMapAction
    {
        [TypeConverter(typeof(ExcelFieldConverter))]
        [ExcelField("villagers", "identifier")]
        public string villager_id { get; set; }
    }
}
