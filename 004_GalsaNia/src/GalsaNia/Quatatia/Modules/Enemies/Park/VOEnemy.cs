/*
 * Deserialised park enemy: the combatants of the encounter, what winning grants, and a Defeated
 * flag that has no JSON key mapping.
 */
using System.Linq;
using GalsaNia.Quatatia.Modules.Combat.Entities;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Enemies.Park
{
    public class VOEnemy : VOParkObject
    {
        public VOEnemy()
        {
        }



        [JsonProperty("combat_data")]
        public VOEnemyCombatantData[] CombatData { get; set; }

        [JsonProperty("victory_info")]
        public VOVictoryInfo VictoryInfo { get; set; }

        public bool Defeated { get; set; }

        /// <summary>
        /// Uses the first combatant's template id; First throws if CombatData is null or empty.
        /// </summary>
        public override string TemplateId
        {
            get
            {
                return CombatData.First().EnemyTemplateId;
            }
        }
    }
}
