/*
 * Enemy combatant data read from JSON, whose game object id is its enemy template id.
 */
using GalsaNia.Quatatia.Modules.Combat.Skills;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Combat.Entities
{
	public class VOEnemyCombatantData : VOCombatantData
	{
		[JsonProperty("enemy_template_id")]
		public string EnemyTemplateId { get; set; }

		public override string GameObjectId
		{
			get
			{
                return EnemyTemplateId;
			}
			// Assignments are discarded, so GameObjectId always reflects EnemyTemplateId.
			set
			{
			}
		}
	}
}
