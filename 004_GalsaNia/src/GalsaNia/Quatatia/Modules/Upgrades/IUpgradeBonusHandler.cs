/*
 * Internal handler that applies one VOUpgradeBonusTemplate.
 */
namespace GalsaNia.Quatatia.Modules.Upgrades
{
    internal interface IUpgradeBonusHandler
    {
        void ApplyBonus(VOUpgradeBonusTemplate bonus);
    }
}
