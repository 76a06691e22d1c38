/*
 * Template data for a park enemy type, mapped from snake_case JSON keys. It holds skill ids, base
 * combat stats, maximum energy, the minimum battle level and how many of this enemy may appear in
 * one encounter.
 */
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Enemies.Park
{
    [JsonObject]
    [System.Serializable]
    public class VOEnemyTemplate : VOParkObjectTemplate
    {
        public VOEnemyTemplate()
        {
        }

 
        [JsonProperty("skills")]
        public MongoId[] Skills { get; set; }

        [JsonProperty("stats")]
        public CombatStat[] BaseStats { get; set; }

        [JsonProperty("max_energy")]
        public int MaxEnergy { get; set; }
    
        [JsonProperty("min_battle_level")]
        public int MinBattleLevel { get; set; }

        [JsonProperty("max_amount_in_encounter")]
        public int MaxInEncounter { get; set; }
    }
}
