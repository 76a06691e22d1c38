/*
 * Deserialized advisor data. Combat data comes from the JSON "combat" field and is exposed through
 * IAdvisor as IEquippableCombatantData; Unlocked is a plain flag.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Combat;

namespace GalsaNia.Quatatia.Modules.Advisor
{
	public class VOAdvisor : IAdvisor
	{
		public VOAdvisor()
		{
		}

        [JsonProperty("combat")]    public VOFollowerCombatantData CombatData       { get; set; }
        IEquippableCombatantData IAdvisor.CombatData { get { return CombatData; } }

        public bool Unlocked { get;set; }
	}
}
