/*
 * Skill animations with the explicit values 0 to 6, serialized to JSON by name rather than by
 * number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Combat.Skills
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum CombatSkillAnimation
	{
		MeleeAttack = 0,
		HeavyMeleeAttack = 1,
		AoeMeleeAttack = 2,
		UseItem = 3,
		HealMagic = 4,
		DamageMagic = 5,
		AoeMagicAttack = 6
	}
}
