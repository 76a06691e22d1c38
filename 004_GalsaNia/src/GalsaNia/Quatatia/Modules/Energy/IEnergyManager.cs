/*
 * Declares energy operations: float amounts for consuming, adding, setting and damage, an int for
 * raising the maximum with alsoRefill defaulting to true, and a bool result from ReceiveDamage.
 */
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Energy
{
    public interface IEnergyManager
    {
        IEnergy EnergyData { get; }
        void ConsumeEnergy(float amount);
        void RefillEnergy();
        void AddEnergy(float amount);
        void AddMaxEnergy(int amount, bool alsoRefill = true);
        void SetEnergy(float amount);
        bool ReceiveDamage(float amount);

        void RequestRefillEnergy();
    }
}
