/*
 * Holds the template a production slot is built from: its id, slot type, whether it starts locked
 * and its price. VOProductionSlot copies Id and Locked from it.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Items.Production
{
    [System.Serializable]
    [JsonObject]
    public class VOProductionSlotTemplate
    {
        public VOProductionSlotTemplate()
        {
        }

        public MongoId Id { get; set; }

        public ProductionSlotType Type { get; set; }

        public bool Locked { get; set; }

        public VOPrice Price { get; set; }
    }
}
