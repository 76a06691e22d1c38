/*
 * Upgradable object with a string id, an upgrade stage, and ApplyBoni taking a VOUpgrade.
 */
namespace GalsaNia.Quatatia.Modules.Upgrades
{
    public interface IUpgradable
    {
        string Id { get; }
        void ApplyBoni(VOUpgrade upgrade);
        int UpgradeStage { get; }
    }
}
