/*
 * Advisor contract with a settable Unlocked flag and read-only equippable combat data.
 */
using GalsaNia.Quatatia.Modules.Combat;

namespace GalsaNia.Quatatia.Modules.Advisor
{
    public interface IAdvisor
    {
        bool Unlocked { get; set; }
        
        IEquippableCombatantData CombatData { get; }
    }
}
